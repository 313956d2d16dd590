/*
 * Gives COM callers license checks per client, module and license, plus license information and
 * license updates returned as strings; ReleaseClient takes no client and returns nothing.
 */
using jalteza.Common.Licensing;
using jalteza.Common.Logging;
using jalteza.LicenseServiceClient;
using jalteza.OfficeLine.Common.Objects;
using Sagede.OfficeLine.Interop90;
using System;
using System.Runtime.InteropServices;
using jalteza.Common;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("3dba8fdf-ad13-44f9-81e3-65c525c95802")]
    public interface ILicenseHandler
    {
        [DispId(1)]
        Result CheckLicense(Mandant mandant, Modules modulId, License licenseId, bool isBatchjob);

        [DispId(2)]
        string GetLicenseInformation(Mandant mandant);

        [DispId(3)]
        string UpdateLicense(Mandant mandant);

        [DispId(4)]
        void ReleaseClient();

    }
}
