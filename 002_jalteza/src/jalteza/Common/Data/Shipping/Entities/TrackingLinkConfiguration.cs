/*
 * Maps one row of LBSysTrackingLinks: a tracking URL template chosen per client by tracking number
 * prefix, language and country of delivery. TrackingLinkRepository ranks matching rows by these
 * key columns.
 */
namespace jalteza.Common.Data.Shipping.Entities
{
    using Common.Data.Attributes;

    [Table("LBSysTrackingLinks")]
    internal class TrackingLinkConfiguration
    {
        [Column("Mandant")]
        [Key]
        public short ClientId { get; set; }

        [Column("TrackingNumberPrefix")]
        [Key]
        public string TrackingNumberPrefix { get; set; }

        [Column("Language")]
        [Key]
        public string Language { get; set; }

        /// <summary>
        /// In the search query, '*' here marks a row valid for any country, just as '-1' in
        /// Language marks a row valid for any language.
        /// </summary>
        [Column("CountryOfDelivery")]
        [Key]
        public string CountryOfDelivery { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("TrackingLink")]
        public string TrackingLink { get; set; }
    }
}
