/*
 * A read-only COM view of a logo type: its LogoType value together with a name and a display name.
 */
using System;
using System.Runtime.InteropServices;
using jalteza.Common.Logos.Model;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("33EF8130-F9D9-48F9-BFA8-00062ED1D5A0")]
    public interface ILogoTypeDescription
    {
        LogoType LogoType { get; }

        string Name { get; }

        string DisplayName { get; }

    }
}
