/*
 * Mutable set of address strings, all null until set; AccountData fills one in its constructor,
 * and DocumentData keeps separate instances for invoice and shipping.
 */
namespace jalteza.Common.Import.Models
{
    public class PostalAddress
    {
        public string Salutation { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string PostalAddition { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string CompanyName { get; set; }
    }
}
