/*
 * Builds tracking links for COM callers from a client and a shipping info id, one link for the
 * outbound shipment and one for the return, each returned as a string.
 */
using jalteza.Common;
using jalteza.Common.Licensing;
using jalteza.Common.Logging;
using jalteza.LicenseServiceClient;
using jalteza.OfficeLine.Common.Objects;
using jalteza.OfficeLine.Common.Properties;
using jalteza.OfficeLine.Common.Shipping;
using Sagede.OfficeLine.Interop90;
using System;
using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Data.Entities.Main;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("9213E18E-7B14-440B-ABFE-D73B57A34FE2")]
    public interface IShippingInfoManager
    {
        [DispId(1)]
        string GetShippingTrackingLink(Mandant client, int shippingInfoId);

        [DispId(2)]
        string GetReturnTrackingLink(Mandant client, int shippingInfoId);
    }
}
