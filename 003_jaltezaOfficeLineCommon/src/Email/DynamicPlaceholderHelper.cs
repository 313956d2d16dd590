/*
 * Resolves email template placeholders against the values of an order document. The static
 * constructor runs once and builds two sets: the fixed placeholder names, and a reflection map of
 * Beleg's readable public instance properties with simple types, minus those fixed names.
 * TryResolveDynamicPlaceholder looks in the property map first and then in the document's user
 * fields whose names start with "USER_". GetAllAvailablePlaceholders returns the fixed names,
 * property names and user field names as one sorted list.
 */
using Sagede.OfficeLine.Wawi.BelegEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace jalteza.OfficeLine.Common.Email
{
    public static class DynamicPlaceholderHelper
    {
        /// <summary>
        /// Alle öffentlichen Eigenschaften der Klasse Beleg, die folgende Datentypen besitzen: Boolean, Byte, SByte, Int16, Int32, DateTime, String, Decimal
        /// </summary>
        private static readonly Dictionary<string, PropertyInfo> BelegProperties;
        
        /// <summary>
        /// Static Fields aus dem Email Generator die nicht bei den dynamic Feldern auftauchen sollen
        /// </summary>
        private static readonly HashSet<string> StaticPlaceholderNames;

        static DynamicPlaceholderHelper()
        {
            // Any Beleg property whose name is in this set is left out of BelegProperties, so it
            // never resolves through reflection.
            StaticPlaceholderNames = new HashSet<string>()
            {
                "Ansprache", "Kundennummer", "Belegdatum", "Belegnummer", "Liefertermin", "Referenznummer",
                "Referenzzeichen", "GrundText", "Kundenname", "KundenEMail", "Paketnummer", "Tracking-Link",
                "Zahlungsbedingung", "Valutadatum", "Rechnungsadresse", "Lieferadresse", "Kopftext", "Fußtext",
                "Belegübersicht", "Gesamtbetrag", "GesamtBetragDezimal", "WährungskennzeichenBeleg",
                "GesamtbetragEigenwährung", "GesamtbetragEigenwährungDezimal", "WährungskennzeichenEigenwährungMandant",
                "Lieferbedingung", "Versand", "ZahlungDatum", "ZahlungBetrag", "ZahlungDifferenz", "Zahlungsinformation"
            };

            {
                var belegProperties = typeof(Beleg).GetProperties(BindingFlags.Public | BindingFlags.Instance);

                    // Property names are matched case-sensitively here and in the dictionary
                    // below, which uses the default string comparer.
                    var filteredProperties =
                        new List<string>(belegProperties
                            .Where(prop => prop.CanRead && CheckDataType(prop.PropertyType) && !StaticPlaceholderNames.Contains(prop.Name))
                            .Select(p => p.Name));

                BelegProperties =
                    belegProperties
                       .Where(p => filteredProperties.Contains(p.Name))
                       .ToDictionary(p => p.Name, p => p);
            }
        }

        /// <summary>
        /// IsPrimitive also accepts types such as long, char, double and float, while nullable
        /// types like int? fail every test and are excluded.
        /// </summary>
        private static bool CheckDataType(Type type)
        {
            return type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal);
        }
   
        /// <summary>
        /// The key must match a property name exactly in case, and a property wins over a user
        /// field of the same name; a null key throws from TryGetValue.
        /// </summary>
        public static bool TryResolveDynamicPlaceholder(Beleg beleg, string key, out string value)
        {
            value = null;

            if (BelegProperties.TryGetValue(key, out var prop))
            {
                // A property whose value is null still returns true, with a null value.
                var raw = prop.GetValue(beleg);
                value = raw?.ToString();
                return true;
            }

            // The prefix check is case-sensitive, so "user_X" is never looked up among the user
            // fields.
            if (key.StartsWith("USER_"))
            {
                if (beleg.UserProperties.Contains(key))
                {
                    // Convert.ToString turns a null field value into an empty string.
                    value = Convert.ToString(beleg.UserProperties[key].Value);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With a null document, only the fixed names and property names are returned. Duplicates
        /// are removed ignoring case, keeping the first spelling in the order fixed, property, user
        /// field, and the result is sorted with the default culture-aware comparer.
        /// </summary>
        public static IEnumerable<string> GetAllAvailablePlaceholders(Beleg beleg)
        {
            var belegPlaceholders = BelegProperties.Keys;
            var staticPlaceholders = StaticPlaceholderNames;

            var userPlaceholderNames = new List<string>();

            if (beleg?.UserProperties != null)
            {
                foreach (var userDefinedField in beleg.UserProperties)
                {
                    if (string.IsNullOrWhiteSpace(userDefinedField.Name))
                    {
                        continue;
                    }
                    userPlaceholderNames.Add(userDefinedField.Name);
                }
            }

            return staticPlaceholders
                .Concat(belegPlaceholders)
                .Concat(userPlaceholderNames)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(x => x)
                .ToList();
        }
    }
}
