/*
 * Exposes to COM a single string-to-string method, Encrypt64.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("039B5F42-F147-4C44-A2DE-789D2B685F35")]
    public interface IMD5
    {
        [DispId(1)]
        string Encrypt64(
            string value);
    }
}
