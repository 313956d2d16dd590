/*
 * Splits one street line into street name and house number with a regular expression chosen by
 * country code. ParseStreetAndNumber validates the input and gets the pattern from
 * GetStreetParsingRegex. It then matches the pattern against the trimmed text and reads the named
 * groups street and nr. A failed result keeps the untrimmed input as Street and leaves Number
 * unset.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace jalteza.Common.Address
{
    internal class AddressParser : IAddressParser
    {
        /// <summary>
        /// The lazy street group stops at the first digit, and the number takes the rest:
        /// "Hauptstraße 12a" gives street "Hauptstraße" and nr "12a".
        /// </summary>
        private const string HouseNumberAfterStreetNameRegex = @"(?<street>.*?)\s*(?<nr>\d+.*)";
        /// <summary>
        /// The first branch takes a leading number ("10 Downing Street" gives nr "10"). The second
        /// takes a trailing number after a non-digit, so "Downing Street 10" also parses.
        /// </summary>
        private const string HouseNumberBeforeStreetNameRegex = @"(?:(?<nr>\d+)\s*(?<street>.*))|(?:(?<street>.*\D)\s*(?<nr>\d+.*))";
        /// <summary>
        /// Anchored at both ends, so a match covers the whole trimmed text. The street branch needs
        /// a non-digit before the final number, so "123 Main St" falls through to the number-first
        /// branch.
        /// </summary>
        private const string UsRegex = @"(?:^(?<street>\d*[^\d].*)\s+(?<nr>\d+.*)$)|(?:^(?<nr>\d+\S*)\s+(?<street>.+)$)";
        private readonly Dictionary<string, string> _streetParsingRegex = new Dictionary<string, string>
        {
            { "de", HouseNumberAfterStreetNameRegex },
            { "at", HouseNumberAfterStreetNameRegex },
            { "fr", HouseNumberBeforeStreetNameRegex },
            { "be", HouseNumberAfterStreetNameRegex },
            { "nl", HouseNumberAfterStreetNameRegex },
            { "ch", HouseNumberAfterStreetNameRegex },
            { "it", HouseNumberAfterStreetNameRegex },
            { "es", HouseNumberAfterStreetNameRegex },
            { "dk", HouseNumberAfterStreetNameRegex },
            { "se", HouseNumberAfterStreetNameRegex },
            { "fi", HouseNumberAfterStreetNameRegex },
            { "pl", HouseNumberAfterStreetNameRegex },
            { "cz", HouseNumberAfterStreetNameRegex },
            { "sk", HouseNumberAfterStreetNameRegex },
            { "lu", HouseNumberBeforeStreetNameRegex },
            { "no", HouseNumberAfterStreetNameRegex },
            { "ie", HouseNumberBeforeStreetNameRegex },
            { "gb", HouseNumberBeforeStreetNameRegex },
            { "ru", HouseNumberAfterStreetNameRegex },
            { "us", UsRegex }
        };

        /// <summary>
        /// Lowering the code makes the lookup case-insensitive, so "DE" finds "de". An unknown code
        /// yields null.
        /// </summary>
        private string GetStreetParsingRegex(string country)
        {
            var key = country.ToLowerInvariant();

            return _streetParsingRegex.ContainsKey(key)
                ? _streetParsingRegex[key]
                : null;
        }

        public ParsedStreet ParseStreetAndNumber(string streetAndNumber, string country)
        {
            // This check runs first, so a null country throws even when the street is blank.
            if (country == null) throw new ArgumentNullException("country");

            if (string.IsNullOrWhiteSpace(streetAndNumber))
            {
                return GetFailure(streetAndNumber, ParseState.Failure);
            }

            var parsingRegex = GetStreetParsingRegex(country);

            if (parsingRegex == null)
            {
                return GetFailure(streetAndNumber, ParseState.CountryNotSupported);
            }

            var trimmedStreet = streetAndNumber.Trim();
            var match = Regex.Match(trimmedStreet, parsingRegex);

            // Every pattern needs at least one digit, so a zero length means no match.
            if (match.Length > 0)
            {
                var streetMatch = match.Groups["street"].Value.Trim();
                var numberMatch = match.Groups["nr"].Value.Trim();

                // Only the unanchored patterns can match part of the text, for example when a line
                // break stops '.'.
                if (match.Value != trimmedStreet)
                {
                    /* This catches the situation that the match is a subset of the original string
                    * => return the original string as street together with the matched number
                    */
                    return new ParsedStreet
                    {
                        State = ParseState.Success,
                        Street = trimmedStreet,
                        Number = numberMatch
                    };
                }

                // An empty street falls through to Failure: with "de", the input "12 Main" gives
                // an empty street.
                if (!string.IsNullOrEmpty(streetMatch))
                {
                    return new ParsedStreet
                    {
                        State = ParseState.Success,
                        Street = streetMatch,
                        Number = numberMatch
                    };
                }
            }

            return GetFailure(streetAndNumber, ParseState.Failure);
        }

        private static ParsedStreet GetFailure(string street, ParseState state)
        {
            return new ParsedStreet {Street = street, State = state};
        }
    }
}
