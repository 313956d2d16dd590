using System;

namespace jalteza.Common.Shipping.Model
{
    /// <summary>
    /// A tracking link template. Its placeholders: {0} the tracking number (for returns the return
    /// id), {1} the postal code, {2} the country.
    /// </summary>
    public class TrackingLinkTemplate
    {
        public TrackingLinkTemplate(string description, string trackingLink)
        {
            Description = description;
            TrackingLink = trackingLink;
        }

        public string Description { get; }

        public string TrackingLink { get; }

        /// <summary>
        /// The link that tracks the shipment.
        /// </summary>
        public string GetShippingTrackingUrl(ShippingInfo shippingInfo)
        {
            return Fill(shippingInfo?.PackageIdentcode, shippingInfo);
        }

        /// <summary>
        /// The link that tracks the shipment's return.
        /// </summary>
        public string GetReturnTrackingUrl(ShippingInfo shippingInfo)
        {
            return Fill(shippingInfo?.ReturnId, shippingInfo);
        }

        private string Fill(string trackingNumber, ShippingInfo shippingInfo)
        {
            if (string.IsNullOrEmpty(TrackingLink) || string.IsNullOrEmpty(trackingNumber))
            {
                return null;
            }

            return string.Format(TrackingLink, Uri.EscapeDataString(trackingNumber),
                Uri.EscapeDataString(shippingInfo.PostalCode ?? string.Empty), Uri.EscapeDataString(shippingInfo.Country ?? string.Empty));
        }
    }
}
