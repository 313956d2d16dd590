/*
 * Returns the logo type descriptions to COM callers as an array, a form that COM marshalling can
 * carry.
 */
using Sagede.OfficeLine.Interop90;
using jalteza.Common.Logging;
using System;
using System.Runtime.InteropServices;
using jalteza.Common.Logos.Model;
using jalteza.Common.Logos;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("D07A7D61-1497-453F-BA30-5E0A124BB356")]
    public interface ILogoManager
    {
        [DispId(1)]
        LogoTypeDescription[] GetLogoTypeDescriptions();
    }
}
