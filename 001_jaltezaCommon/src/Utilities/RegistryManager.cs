using System.Runtime.InteropServices;


namespace jalteza.Common.Utilities
{
    /// <summary>
    /// Thin wrapper over Microsoft.Win32.Registry.GetValue.
    /// </summary>
    [ComVisible(false)]
    public class RegistryManager
    {
        /// <summary>
        /// Liest den Wert des Keys aus der Registry.
        /// </summary>
        /// <param name="path">Eintrag z.B. "HKEY_LOCAL_MACHINE\SOFTWARE".</param>
        /// <param name="name">Name des Keys /Value.</param>
        /// <returns>Liefert null wenn der Key nicht vorhanden ist.</returns>
        public static object GetValue(string path, string name)
        {
            return GetValue(path, name, null);
        }

        /// <summary>
        /// Liest den Wert des Keys aus der Registry.
        /// </summary>
        /// <param name="path">Eintrag z.B. "HKEY_LOCAL_MACHINE\SOFTWARE".</param>
        /// <param name="name">Name des Keys /Value.</param>
        /// <param name="defaultValue">Default-Value wen denn Eintrag in der Registry nicht gefunden wird.</param>
        public static object GetValue(string path, string name, object defaultValue)
        {
            // The path must start with a valid hive name such as HKEY_LOCAL_MACHINE, or
            // ArgumentException is thrown. Returns null when the key is missing, and defaultValue
            // when the key exists but the value does not.
            return Microsoft.Win32.Registry.GetValue(path, name, defaultValue);
        }
    }
}
