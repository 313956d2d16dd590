/*
 * Reads client properties for COM callers as a string, a bool or an int; each method takes,
 * alongside the client and the property, a default of its own result type.
 */
using System;
using System.Runtime.InteropServices;
using Sagede.OfficeLine.Interop90;
using jalteza.OfficeLine.Common.Properties;
using jalteza.Common.Logging;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("80D8A7AF-6A57-4C4F-95CC-D4203475D06E")]
    public interface IPropertyManager
    {
        [DispId(1)]
        string GetProperty(Mandant client, jalteza.Common.ClientProperty clientProperty, string defaultValue);

        [DispId(2)]
        bool GetBooleanProperty(Mandant client, jalteza.Common.ClientProperty clientProperty, bool defaultValue);

        [DispId(3)]
        int GetInt32Property(Mandant client, jalteza.Common.ClientProperty clientProperty, int defaultValue);
    }
}
