using System.Runtime.InteropServices;

namespace jalteza.Common.Utilities
{
    [ComVisible(false)]
    public class OperatingSystemManager
    {
        public static SystemTypes GetSystemType()
        {
            // Without the Wow6432Node key the system is x86; with it, a 64-bit process gives x64
            // and a 32-bit process Wow64.
            if (RegistryManager.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node", "", string.Empty) == null)
            {
                return SystemTypes.x86;
            }
            else
            {
                return System.Environment.Is64BitProcess ? SystemTypes.x64 : SystemTypes.Wow64;
            }
        }

    }
}
