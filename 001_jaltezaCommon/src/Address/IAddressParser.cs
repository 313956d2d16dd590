/*
 * Declares a country-aware parser that splits street-and-number text, plus three parse outcome
 * codes.
 */
namespace jalteza.Common.Address
{
    public interface IAddressParser
    {
        ParsedStreet ParseStreetAndNumber(string streetAndNumber, string country);
    }

    public enum ParseState
    {
        Success = 0,
        Failure = 1,
        CountryNotSupported = 2
    }
}
