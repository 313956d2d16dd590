/*
 * Builds tracking URLs for a stored shipping record on behalf of COM callers. Both methods follow
 * the same path through client.Execute: resolve the shipping info and tracking link repositories,
 * load the record by id, find a matching tracking link, then ask it for either the shipment URL or
 * the return URL.
 */
using jalteza.Common;
using jalteza.Common.Shipping.Data;
using jalteza.OfficeLine.Common;
using System;
using System.Runtime.InteropServices;
using ClientExtensions = jalteza.OfficeLine.Common.ClientExtensions;
using Mandant = Sagede.OfficeLine.Interop90.Mandant;

namespace jalteza.OfficeLine.Common.Interop
{
    [Guid("6A68BBBB-6A09-4119-979A-158265BACD41")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ShippingInfoManager : IShippingInfoManager
    {
        public string GetShippingTrackingLink(Mandant client, int shippingInfoId)
        {
            // The string the lambda returns is the method's result, and null is passed through
            // unchanged.
            return client.Execute<IClientContext, string>(Modules.OfficeLine, "GetTrackingLink", clientContext =>
            {
                var shippingInfoRepository = clientContext.IocContainer.Resolve<IShippingInfoRepository>();
                var trackingLinkRepository = clientContext.IocContainer.Resolve<ITrackingLinkRepository>();
                var shippingInfo = shippingInfoRepository.Get(shippingInfoId);

                // An unknown shipping info id ends the call with null before any tracking link
                // lookup.
                if (shippingInfo == null)
                {
                    return null;
                }

                // The link is searched by the package ident code, the platform's default language
                // and the shipment's country.
                var trackingLink = trackingLinkRepository.Search(shippingInfo.PackageIdentcode, clientContext.PropertyManager.Plattform.DefaultLanguage, shippingInfo.Country);

                // When no tracking link matches, the null-conditional yields null instead of
                // throwing.
                return trackingLink?.GetShippingTrackingUrl(shippingInfo);
            });
        }

        public string GetReturnTrackingLink(Mandant client, int shippingInfoId)
        {
            // This method repeats GetShippingTrackingLink step for step and differs only in the
            // URL method called at the end.
            return client.Execute<IClientContext, string>(Modules.OfficeLine, "GetReturnTrackingLink", clientContext =>
            {
                var shippingInfoRepository = clientContext.IocContainer.Resolve<IShippingInfoRepository>();
                var trackingLinkRepository = clientContext.IocContainer.Resolve<ITrackingLinkRepository>();
                var shippingInfo = shippingInfoRepository.Get(shippingInfoId);

                if (shippingInfo == null)
                {
                    return null;
                }

                var trackingLink = trackingLinkRepository.Search(shippingInfo.PackageIdentcode, clientContext.PropertyManager.Plattform.DefaultLanguage, shippingInfo.Country);

                // Builds the return URL from the same link and shipping record; it is null when no
                // link matched.
                return trackingLink?.GetReturnTrackingUrl(shippingInfo);
            });
        }
    }
}
