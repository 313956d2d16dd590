/*
 * Finds a tracking link template for a tracking number and language; the overload that adds the
 * delivery country replaces the obsolete one.
 */
using System;
using jalteza.Common.Shipping.Model;

namespace jalteza.Common.Shipping.Data
{
    public interface ITrackingLinkRepository
    {
        [Obsolete("Erweiterung von Search um Parameter countryOfDelivery (Lieferland) verfügbar.")]
        TrackingLinkTemplate Search(string trackingNumber, string language);
        TrackingLinkTemplate Search(string trackingNumber, string language, string countryOfDelivery);
    }
}
