/*
 * Entity for one eco fee row of the LBSysArtikelEcoGebuehren table, with each property bound to a
 * named column.
 */
using jalteza.Common.Data.Attributes;

namespace jalteza.Common.Data.Eco.Entities
{
    [Table("LBSysArtikelEcoGebuehren")]
    internal class EcoFee
    {
        /// <summary>
        /// Client, item, variation, country and Uid together form the composite key, so one item
        /// variation can carry several fees per country, one per Uid.
        /// </summary>
        [Key]
        [Column("Mandant")]
        public short ClientId { get; set; }

        [Key]
        [Column("Artikelnummer")]
        public string ItemNumber { get; set; }

        [Key]
        [Column("AuspraegungId")]
        public int VariationId { get; set; }

        [Key]
        [Column("Land")]
        public string Country { get; set; }

        [Key]
        [Column("Uid")]
        public string Uid { get; set; }

        [Column("UidTyp")]
        public string UidType { get; set; }

        [Column("Waehrung")]
        public string Currency { get; set; }

        /// <summary>
        /// The net fee is nullable, while GrossFee is not.
        /// </summary>
        [Column("EcoGebuehrNetto")]
        public decimal? NetFee { get; set; }

        [Column("EcoGebuehrBrutto")]
        public decimal GrossFee { get; set; }
    }
}
