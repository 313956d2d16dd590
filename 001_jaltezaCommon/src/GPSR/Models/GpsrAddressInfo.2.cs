namespace jalteza.Common.GPSR.Models
{
    /// <summary>
    /// Read-only value object containing all necessary GPSR address information for a single address.
    /// </summary>
    public class GpsrAddressInfo
    {
        /// <summary>
        /// The values are set only here; the properties have no setters, so an instance cannot
        /// change after construction.
        /// </summary>
        public GpsrAddressInfo(int id, string name, string postCode, string city, string street, string country)
        {
            // Number of the address record.
            Id = id;
            // Name of the address.
            Name = name;
            // Postal code of the address.
            PostCode = postCode;
            // City of the address.
            City = city;
            // Street of the address.
            Street = street;
            // Country of the address.
            Country = country;
        }

        /// <summary>
        /// Key of the address record.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Name on the address.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Postal code.
        /// </summary>
        public string PostCode { get; }

        /// <summary>
        /// City name.
        /// </summary>
        public string City { get; }

        /// <summary>
        /// Street.
        /// </summary>
        public string Street { get; }

        /// <summary>
        /// Country.
        /// </summary>
        public string Country { get; }
    }
}
