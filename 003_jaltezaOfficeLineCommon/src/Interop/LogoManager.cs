/*
 * Lists every LogoType value, each wrapped in a LogoTypeDescription, as an array that COM callers
 * can consume.
 */
using jalteza.Common.Logos.Model;
using jalteza.Common.Properties;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("0E0135AF-FCD2-4F46-9BD2-F60A3E868303")]
    public class LogoManager : ILogoManager
    {
        public LogoTypeDescription[] GetLogoTypeDescriptions()
        {
            // GetEnumValues returns an untyped Array, so OfType casts its items. OrderBy then
            // sorts them by the enum's underlying value.
            return typeof(LogoType).GetEnumValues()
                .OfType<LogoType>()
                .OrderBy(logoType => logoType)
                .Select(logoType => new LogoTypeDescription(logoType))
                .ToArray();
        }
    }
}
