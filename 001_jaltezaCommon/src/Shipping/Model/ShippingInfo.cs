using System;

namespace jalteza.Common.Shipping.Model
{
    /// <summary>
    /// A parcel record: the shipment of a document with its tracking number and address.
    /// </summary>
    public class ShippingInfo
    {
        /// <summary>
        /// The record's key; set when it is saved.
        /// </summary>
        public int Id { get; set; }

        public short ClientId { get; set; }

        public string PackageIdentcode { get; set; }

        public int? DocumentId { get; set; }

        public string Shipper { get; set; }

        public decimal? Weight { get; set; }

        public decimal? ShippingCosts { get; set; }

        public decimal? CashOnDeliveryAmount { get; set; }

        public DateTime? ShippingDate { get; set; }

        public DateTime? ShippingTime { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string AddressLine3 { get; set; }

        public string Street { get; set; }

        public string HouseNumber { get; set; }

        public string Country { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public bool DailyClosed { get; set; }

        public string Memo { get; set; }

        public string ReturnId { get; set; }
    }
}
