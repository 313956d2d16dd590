using jalteza.Common;
using jalteza.Common.Licensing;
using jalteza.OfficeLine.Common;
using System;
using System.Runtime.InteropServices;
using Mandant = Sagede.OfficeLine.Interop90.Mandant;
using Result = jalteza.OfficeLine.Common.Interop.Result;

namespace jalteza.OfficeLine.Common.Interop
{
    /// <summary>
    /// Represents the license handler.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("42e58dc1-2c6e-4a46-8b06-011ab1135081")]
    public class LicenseHandler : ILicenseHandler
    {
        /// <summary>
        /// COM needs a public parameterless constructor; the class holds no state and every call
        /// forwards to the common licence handler.
        /// </summary>
        public LicenseHandler()
        {
        }
        
        /// <summary>
        /// Checks the licenses.
        /// </summary>
        /// <param name="mandant">The mandant.</param>
        /// <param name="modulId">The modul id.</param>
        /// <param name="licenseId">The license id.</param>
        /// <param name="isBatchjob">Whether it is a batchjob.</param>
        public Result CheckLicense(Mandant mandant, Modules modulId, License licenseId, bool isBatchjob)
        {
            // Wraps the common result so COM callers get a visible Result whose properties read
            // and write the wrapped object.
            return new Result(jalteza.OfficeLine.Common.LicenseHandler.CheckLicense(mandant.GetRealObject, modulId, licenseId, isBatchjob));
        }

        /// <summary>
        /// Gets the license information.
        /// </summary>
        /// <param name="mandant">The mandant.</param>
        /// <returns></returns>
        public string GetLicenseInformation(Mandant mandant)
        {
            // Each call unwraps the interop client and passes it on, so a null mandant fails here
            // before the common handler runs.
            return jalteza.OfficeLine.Common.LicenseHandler.GetLicenseInformation(mandant.GetRealObject);
        }

        /// <summary>
        /// Updates the license.
        /// </summary>
        /// <param name="mandant">The mandant.</param>
        /// <returns></returns>
        public string UpdateLicense(Mandant mandant)
        {
            // Returns whatever text the common handler produces; this wrapper does not change or
            // check it.
            return jalteza.OfficeLine.Common.LicenseHandler.UpdateLicense(mandant.GetRealObject);
        }

        /// <summary>
        /// Releases a license.
        /// </summary>
        public void ReleaseClient()
        {
            // Takes no client, so it acts on the state of the common handler rather than on one
            // client.
            jalteza.OfficeLine.Common.LicenseHandler.ReleaseClient();
        }
    }
}
