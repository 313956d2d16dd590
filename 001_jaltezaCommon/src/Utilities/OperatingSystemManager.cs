using System.Runtime.InteropServices;

namespace jalteza.Common.Utilities
{
    [ComVisible(false)]
    public class OperatingSystemManager
    {
        public static SystemTypes GetSystemType()
        {
            // Classifies the system as x64 when the Wow6432Node key exists, otherwise as x86.
            if (RegistryManager.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node", "") == null)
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
