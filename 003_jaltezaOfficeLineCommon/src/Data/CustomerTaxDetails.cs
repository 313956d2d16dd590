namespace jalteza.OfficeLine.Common.Data
{
    /// <summary>
    /// The tax details of a customer account that the tax determination needs.
    /// </summary>
    public class CustomerTaxDetails
    {
        /// <summary>
        /// Gets or sets the account number (Kto).
        /// </summary>
        public string CustomerNumber { get; set; }

        /// <summary>
        /// Gets or sets the EU country code of the customer (EULand).
        /// </summary>
        public string EuCountryCode { get; set; }

        /// <summary>
        /// Gets or sets the EU VAT id of the customer (EUUStID).
        /// </summary>
        public string EuTaxId { get; set; }

        /// <summary>
        /// Gets or sets whether the customer gets net prices.
        /// </summary>
        public bool HasNetPrice { get; set; }

        /// <summary>
        /// Gets or sets the taxation of the account (Besteuerung).
        /// </summary>
        public short Taxiation { get; set; }

        /// <summary>
        /// Gets or sets whether the EU VAT id was found to be invalid.
        /// </summary>
        public bool EuTaxIdIsInvalid { get; set; }
    }
}
