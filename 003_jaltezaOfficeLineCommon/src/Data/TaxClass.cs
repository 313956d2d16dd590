using jalteza.Common.Data.Attributes;
using jalteza.Common.Data.Interfaces;

namespace jalteza.OfficeLine.Common.Data
{
    /// <summary>
    /// The tax code of a tax class for deliveries into a country ("*" is the client country).
    /// </summary>
    [Table("KHKSteuerklassenLaender")]
    public class TaxClass : IEntity
    {
        /// <summary>
        /// Gets or sets the country code.
        /// </summary>
        [Key]
        [Column("Land")]
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets or sets the tax class.
        /// </summary>
        [Key]
        [Column("Steuerklasse")]
        public short ClassId { get; set; }

        /// <summary>
        /// Gets or sets the tax code for deliveries.
        /// </summary>
        [Column("SteuercodeLieferung")]
        public short? DeliveryTaxCode { get; set; }
    }
}
