/*
 * Represents a country by its code and an optional postal code, and derives the code used for
 * taxation from them. The constructor maps the tax code EL back to GR. TaxationCountryCode maps GR
 * to EL, and maps a GB code with a postal code starting with BT to XI. Equality and hashing
 * compare both the stored code and the derived taxation code.
 */
using System;

namespace jalteza.OfficeLine.Common.Documents
{
    internal class Country : IEquatable<Country>
    {
        /// <summary>
        /// Declared above the static instances because static initializers run in textual order,
        /// and the constructor already uses this comparer while creating Greece.
        /// </summary>
        public static readonly StringComparer CountryComparer = StringComparer.OrdinalIgnoreCase;
        public static readonly Country Greece = new Country(Country.CountryCode_Greece);
        public static readonly Country UkWithoutNorthIreland = new Country(Country.CountryCode_UnitedKingdom);
        public static readonly Country NorthIreland = new Country(Country.CountryCode_UnitedKingdom, NorthIrelandPostalCodePrefix);

        private const string CountryCode_Greece = "GR";
        private const string CountryCode_UnitedKingdom = "GB";

        private const string TaxCode_Greece = "EL";
        private const string TaxCode_NorthIreland = "XI";

        private const string NorthIrelandPostalCodePrefix = "BT";

        private readonly string _postalCode;

        public Country(string countryCode)
        {
            // The comparison ignores case, so new Country("el") stores GR, while "gr" is kept
            // exactly as given.
            CountryCode = CountryComparer.Equals(countryCode, TaxCode_Greece) ? CountryCode_Greece : countryCode;
        }

        public Country(string countryCode, string postalCode) : this(countryCode)
        {
            _postalCode = postalCode;
        }

        public string CountryCode { get; }

        public string TaxationCountryCode
        {
            get
            {
                // Example: Country("gb", "bt1") yields XI, while Country("GB") without a postal
                // code yields GB.
                if (IsNorthIreland)
                {
                    return TaxCode_NorthIreland;
                }

                if (CountryComparer.Equals(CountryCode, CountryCode_Greece))
                {
                    return TaxCode_Greece;
                }

                return CountryCode;
            }
        }

        private bool IsNorthIreland => CountryIsUk() && IsNorthIrishPostalCode();

        private bool CountryIsUk()
        {
            return CountryComparer.Equals(CountryCode, CountryCode_UnitedKingdom);
        }

        private bool IsNorthIrishPostalCode()
        {
            // A null postal code counts as not Northern Irish.
            return _postalCode?.StartsWith(NorthIrelandPostalCodePrefix, StringComparison.OrdinalIgnoreCase) ?? false;
        }

        #region Equality members

        public bool Equals(Country other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Uses the case-sensitive string operator, so codes that differ only in case are
            // unequal; GetHashCode hashes the same two values so the two methods stay consistent.
            return TaxationCountryCode == other.TaxationCountryCode && CountryCode == other.CountryCode;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type check makes Country.Equals(object) return false for an instance of a
            // derived type.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((Country)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((TaxationCountryCode != null ? TaxationCountryCode.GetHashCode() : 0) * 397) ^ (CountryCode != null ? CountryCode.GetHashCode() : 0);
            }
        }

        public static bool operator ==(Country x, Country y)
        {
            // Delegates to object.Equals, which handles null and reference identity before calling
            // the virtual Equals(object).
            return Equals(x, y);
        }

        public static bool operator !=(Country x, Country y)
        {
            return !Equals(x, y);
        }

        #endregion
    }
}
