/*
 * Immutable bundle of everything a tax determination needs: the client, origin and delivery
 * countries, the customer's tax details, and flags for platform sales, the OSS procedure and
 * always treating EU customers as having no VAT number. All values are fixed in the constructor.
 */
using jalteza.OfficeLine.Common.Data;

namespace jalteza.OfficeLine.Common.Documents
{
    internal class TaxationCalculationInput
    {
        public TaxationCalculationInput(Country clientCountry, Country countryOfOrigin, Country deliveryCountry, CustomerTaxDetails customer, bool isSoldOverPlatform, bool useOssProcedure, bool alwaysEuWithoutVatNumber)
        {
            this.ClientCountry = clientCountry;
            this.CountryOfOrigin = countryOfOrigin;
            this.DeliveryCountry = deliveryCountry;
            this.Customer = customer;
            this.IsSoldOverPlatform = isSoldOverPlatform;
            this.UseOssProcedure = useOssProcedure;
            this.AlwaysEuWithoutVatNumber = alwaysEuWithoutVatNumber;
        }

        public Country ClientCountry { get; }

        public Country CountryOfOrigin { get; }

        public Country DeliveryCountry { get; }

        public CustomerTaxDetails Customer { get; }

        public bool IsSoldOverPlatform { get; }

        public bool UseOssProcedure { get; }

        public bool AlwaysEuWithoutVatNumber { get; }

        /// <summary>
        /// Derived from origin and delivery alone, so the client country plays no part.
        /// </summary>
        public bool IsInnerCountryDelivery {  get { return this.CountryOfOrigin == this.DeliveryCountry; } }
    }
}
