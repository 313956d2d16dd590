/*
 * Returns the display name of a License value to COM callers.
 */
using jalteza.Common.Licensing;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop.License
{
    [ComVisible(true)]
    [Guid("BDB2A487-8E42-468E-9FCF-CD6BA4E29FFC")]
    public interface ILicenseDetailsProvider
    {
        /// <summary>
        /// Qualified as Licensing.License because License alone resolves to the enclosing
        /// namespace.
        /// </summary>
        [DispId(1)]
        string GetLicenseDisplayName(
            Licensing.License license);
    }
}
