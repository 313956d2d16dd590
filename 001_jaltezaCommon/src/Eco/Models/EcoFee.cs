namespace jalteza.Common.Eco.Models
{
    /// <summary>
    /// Class EcoFee
    /// </summary>
    public class EcoFee
    {
        /// <summary>
        /// Gets the item number.
        /// </summary>
        /// <value>The item number.</value>
        public string ItemNumber { get; internal set; }

        /// <summary>
        /// Gets the variation id.
        /// </summary>
        /// <value>The variation id.</value>
        public int VariationId { get; internal set; }

        /// <summary>
        /// Gets the country.
        /// </summary>
        /// <value>The country.</value>
        public string Country { get; internal set; }

        /// <summary>
        /// Gets the uid.
        /// </summary>
        /// <value>The uid.</value>
        public string Uid { get; internal set; }

        /// <summary>
        /// Gets the type of the uid.
        /// </summary>
        /// <value>The type of the uid.</value>
        public UidType UidType { get; internal set; }

        /// <summary>
        /// Gets the currency.
        /// </summary>
        /// <value>The currency.</value>
        public string Currency { get; internal set; }

        /// <summary>
        /// Gets the net fee.
        /// </summary>
        /// <value>The net fee.</value>
        public decimal? NetFee { get; internal set; }

        /// <summary>
        /// Gets the gross fee.
        /// </summary>
        /// <value>The gross fee.</value>
        public decimal GrossFee { get; internal set; }
    }
}
