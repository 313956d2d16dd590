namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Account to insert or update. The constructor fills the required address parts and sets
    /// EnforcePostalAddressUpdate to true, so updating the address of an existing account is the
    /// default unless it is switched off.
    /// </summary>
    public class AccountData
    {
        public AccountData(string addressGroup, string accountGroup, string matchcode, string name1, string street, string countryCode, string postalCode, string city)
        {
            this.AddressGroup = addressGroup;
            this.AccountGroup = accountGroup;
            this.Matchcode = matchcode;

            // The PostalAddress reference itself is read-only, but its fields stay settable
            // afterwards.
            this.PostalAddress = new PostalAddress
            {
                Name1 = name1,
                Street = street,
                CountryCode = countryCode,
                PostalCode = postalCode,
                City = city
            };

            this.UserFields = new UserFields();

            this.EnforcePostalAddressUpdate = true;
        }

        /// <summary>
        /// Gets or sets the address id (if account exists update, else insert)
        /// </summary>
        public int? Id { get; set; }
        /// <summary>
        /// Gets or sets address group code
        /// </summary>
        public string       AddressGroup { get; set; }
        /// <summary>
        /// Gets or sets address id (if set, account update will be performed)
        /// </summary>
        public int?         AddressId { get; set; }
        /// <summary>
        /// Gets or sets custom account number
        /// </summary>
        public string       AccountNumber { get; set; }
        /// <summary>
        /// Gets or sets account number preset (will be overwritten if custom account number is defined)
        /// </summary>
        public string       AccountNumberPreset { get; set; }
        /// <summary>
        /// Gets or sets account group code
        /// </summary>
        public string       AccountGroup { get; set; }
        /// <summary>
        /// Gets or sets matchcode
        /// </summary>
        public string       Matchcode { get; set; }
        /// <summary>
        /// Gets or sets language code
        /// </summary>
        public string       Language { get; set; }
        /// <summary>
        /// Gets or sets european tax id
        /// </summary>
        public string       EUTaxId { get; set; }
        /// <summary>
        /// Gets or sets euro tax id removal flag (Entfernen verhindern)
        /// </summary>
        public bool         EUTaxIdCanBeRemoved { get; set; }
        /// <summary>
        /// Gets or sets phone number
        /// </summary>
        public string       Phone { get; set; }
        /// <summary>
        /// Gets or sets fax number
        /// </summary>
        public string       FaxNumber { get; set; }
        /// <summary>
        /// Gets or sets mobile number
        /// </summary>
        public string       Mobile { get; set; }
        /// <summary>
        /// Gets or sets email address
        /// </summary>
        public string       EmailAddress { get; set; }
        /// <summary>
        /// Gets or sets value indicating whether an exist email address can be partially overwritten
        /// </summary>
        public bool         EnforceEmailAddressOverride { get; set; }
        /// <summary>
        /// Gets the account address
        /// </summary>
        public PostalAddress PostalAddress { get; }
        /// <summary>
        /// Gets or sets value indicating whether to update the address for existing accounts
        /// </summary>
        public bool         EnforcePostalAddressUpdate { get; set; }
        /// <summary>
        /// Gets or sets the payment condition code
        /// </summary>
        public string       PaymentCondition { get; set; }
        /// <summary>
        /// Gets or sets value indicating whether a partial shipment is allowed
        /// </summary>
        public bool?        IsPartialShipmentAllowed { get; set; }
        /// <summary>
        /// Gets or sets value indicating whether net prices shall be used
        /// </summary>
        public bool         HasNetPrice { get; set; }
        /// <summary>
        /// Gets or sets the price list id
        /// </summary>
        public int?         PriceList { get; set; }
        /// <summary>
        /// Gets or sets the discount list id
        /// </summary>
        public int?         DiscountList { get; set; }
        /// <summary>
        /// Gets or sets the sales representative code
        /// </summary>
        public string       SalesRepresentative { get; set; }
        /// <summary>
        /// Gets or sets the currency code
        /// </summary>
        public string       CurrencyCode { get; set; }
        /// <summary>
        /// Gets or sets the einvoice type
        /// </summary>
        public short?       EInvoiceType { get; set; }
        /// <summary>
        /// Gets or sets the einvoice output method
        /// </summary>
        public short?       EInvoiceOutput { get; set; }
        /// <summary>
        /// Gets or sets the einvoice routing id
        /// </summary>
        public string       EInvoiceRoutingId { get; set; }
        /// <summary>
        /// Gets or sets the CH invoice type
        /// </summary>
        public short?       InvoiceTypeCH { get; set; }
        /// <summary>
        /// Gets or sets the einvoice bank
        /// </summary>
        public string       EInvoiceBank { get; set; }
        /// <summary>
        /// Gets or sets the einvoice customer id
        /// </summary>
        public string       EInvoiceCustomerId { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether an einvoice credit note shall be created instead of a standard einvoice
        /// </summary>
        public bool         EInvoiceCreditNote { get; set; }
        /// <summary>
        /// Gets or sets the userfields
        /// </summary>
        public UserFields   UserFields { get; }
    }
}
