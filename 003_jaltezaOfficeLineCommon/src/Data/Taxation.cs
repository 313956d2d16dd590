/*
 * Entity classes mapped to tables: per-client taxation overrides keyed by origin country, and tax
 * codes that carry a predecessor code, a variation and a validity date. The nullable taxation
 * columns are optional values that the tax calculation uses only when they are set.
 */
using System;
using jalteza.Common.Data;
using jalteza.Common.Data.Attributes;
using jalteza.Common.Data.Interfaces;

namespace jalteza.OfficeLine.Common.Data
{
    [Table("LBSysEuSteuernummer")]
    public class CustomTaxation
    {
        /// <summary>
        /// Together with CountryOfOrigin this forms a composite key, so each client has at most one
        /// override row per origin country.
        /// </summary>
        [Key]
        [Column("Mandant")]
        public short ClientId { get; set; }

        [Key]
        [Column("Herkunftsland")]
        public string CountryOfOrigin { get; set; }

        [Column("BesteuerungEUohneUStIDNachMandantenland")]
        public short? EuB2CHomeCountryTaxation { get; set; }

        [Column("BesteuerungEUUStID")]
        public short? EuB2BTaxation { get; set; }

        [Column("BesteuerungInlandB2C")]
        public short? HomeCountryB2CTaxation { get; set; }

        [Column("BesteuerungInlandB2B")]
        public short? HomeCountryB2BTaxation { get; set; }
    }

    [Table("KHKSteuertabelle")]
    public class TaxCode : IEntity
    {
        [Key]
        [Column("Steuercode")]
        public short Code { get; set; }

        [Column("Bezeichnung")]
        public string Description { get; set; }

        [Column("GueltigAb")]
        public DateTime? ValidSince { get; set; }

        [Column("AltBuchenAuf")]
        public short? OldBookingCode { get; set; }

        [Column("AltBuchenVariante")]
        public short? OldBookingVariation { get; set; }

        [Column("ZM")]
        public short RecapitulativeStatementStatus { get; set; }

        /// <summary>
        /// Declared virtual and unmapped here so that the internal subclass can override it with a
        /// column mapping.
        /// </summary>
        [NotMapped]
        public virtual bool ReuseThisCode { get; set; }

        [NotMapped]
        public virtual DateTime? ReuseThisCodeSince { get; set; }
    }

    /// <summary>
    /// Maps the reuse flag and the reuse date to table columns, which the base type leaves
    /// unmapped.
    /// </summary>
    internal class TaxCodeWithReuse : TaxCode
    {
        [Column("ErneutVerwenden")]
        public override bool ReuseThisCode { get; set; }

        [Column("ErneutGueltigAb")]
        public override DateTime? ReuseThisCodeSince { get; set; }
    }
}
