/*
 * Maps one row of LBVLogVersanddaten, a shipment record holding the package code, document,
 * carrier, weight, costs, shipping date and time, recipient address and return id. Its property
 * names match the parameter names in the insert and update commands of the Sql
 * ShippingInfoRepository, so renaming a property here means keeping those commands in step.
 */
namespace jalteza.Common.Data.Shipping.Entities
{
    using System;

    using Common.Data.Attributes;
    using Common.Data.Interfaces;

    [Table("LBVLogVersanddaten")]
    internal class ShippingInfo : IEntity
    {
        /// <summary>
        /// No property of this class carries Key. The update command finds rows by AutoID and
        /// Mandant instead.
        /// </summary>
        [Column("AutoID")]
        public int AutoId { get; set; }

        [Column("Mandant")]
        public short ClientId { get; set; }

        /// <summary>
        /// ID is a separate column from AutoID, and neither SQL command writes it.
        /// </summary>
        [Column("ID")]
        public int Id { get; set; }

        [Column("PaketID")]
        public string PackageIdentcode { get; set; }

        [Column("BelID")]
        public int? DocumentId { get; set; }

        [Column("Frachtfuehrer")]
        public string Shipper { get; set; }

        [Column("Gewicht")]
        public decimal? Weight { get; set; }

        [Column("Versandkosten")]
        public decimal? ShippingCosts { get; set; }

        [Column("Nachnahmebetrag")]
        public decimal? CashOnDeliveryAmount { get; set; }

        /// <summary>
        /// Date and time are kept in two separate columns, Versanddatum and Versanduhrzeit, each
        /// typed as DateTime.
        /// </summary>
        [Column("Versanddatum")]
        public DateTime? ShippingDate { get; set; }

        [Column("Versanduhrzeit")]
        public DateTime? ShippingTime { get; set; }

        [Column("Empf_Adr_01")]
        public string AddressLine1 { get; set; }

        [Column("Empf_Adr_02")]
        public string AddressLine2 { get; set; }

        [Column("Empf_Adr_03")]
        public string AddressLine3 { get; set; }

        [Column("Empf_Strasse")]
        public string Street { get; set; }

        [Column("Empf_HNR")]
        public string HouseNumber { get; set; }

        [Column("Empf_Land")]
        public string Country { get; set; }

        [Column("Empf_PLZ")]
        public string PostalCode { get; set; }

        [Column("Empf_Ort")]
        public string City { get; set; }

        [Column("Tagesabschluss")]
        public bool DailyClosed { get; set; }

        [Column("Memo")]
        public string Memo { get; set; }

        /// <summary>
        /// The return id is held as a string, unlike the numeric DocumentId.
        /// </summary>
        [Column("RetoureId")]
        public string ReturnId { get; set; }
    }
}
