namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Sales document for a customer account. The four-argument constructor marks it as not a
    /// platform sale.
    /// </summary>
    public class SalesDocumentData : DocumentData<SalesDocumentLineData, SalesDocumentDiscount, SalesDocumentAddition, SalesDocumentAdditions>
    {
        public SalesDocumentData(string documentType, AccountData customer, string currencyCode, string paymentCondition)
            : this (documentType, customer, currencyCode, paymentCondition, false)
        {
        }

        public SalesDocumentData(string documentType, AccountData customer, string currencyCode, string paymentCondition, bool isPlatformSale)
            : base(documentType, currencyCode, paymentCondition)
        {
            // The customer is stored by reference without a null check.
            this.Customer = customer;
            this.IsPlatformSale = isPlatformSale;
        }

        /// <summary>
        /// Gets or sets customer address
        /// </summary>
        public AccountData Customer { get; }
        
        /// <summary>
        /// Gets value indicating whether this is a platform sale
        /// </summary>
        public bool IsPlatformSale { get; }
        
        /// <summary>
        /// Gets or sets customer group
        /// </summary>
        public string CustomerGroup { get; set; }
        /// <summary>
        /// Gets or sets invoice recipient
        /// </summary>
        public string InvoiceRecipient { get; set; }
        /// <summary>
        /// Gets or sets value indicating whether net prices shall be used
        /// </summary>
        public bool HasNetPrice { get; set; }
        /// <summary>
        /// Gets or sets value indicating whether standard shipping costs shall be used (for quick and dirty documents)
        /// </summary>
        public bool UseStandardShippingCosts { get; set; }
        /// <summary>
        /// Gets the state or province
        /// </summary>
        public string StateOrProvince => this.UserFields.GetFieldValue<string>("A0StateOrProvince");
        /// <summary>
        /// Gets the country of origin
        /// </summary>
        public string CountryOfOrigin => this.UserFields.GetFieldValue<string>("Herkunftsland");
    }
}
