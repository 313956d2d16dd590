/*
 * Static helpers that copy a data reader into a DataTable, split and join delimited strings, read
 * module names and prefixes from attributes on Modules fields, and rewrite number and argument
 * strings. The module name lookups use reflection and fall back from display name to name to
 * member name. EnsureCurrentCultureNumberFormat spots numbers written with invariant separators
 * and rewrites them for the thread's culture.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace jalteza.Common
{
    [ComVisible(false)]
    public static class Converter
    {
        #region Methods

        /// <summary>
        /// Columns come from the reader's field names and types, then every remaining row is read,
        /// which leaves the reader at its end but open. On any failure the table is disposed and
        /// the exception rethrown.
        /// </summary>
        public static DataTable DbDataReaderToDataTable(this DbDataReader reader)
        {
            var dataTable = new DataTable();

            try
            {
                var i = 0;

                while (i < reader.FieldCount)
                {
                    var aType = reader.GetFieldType(i);
                    var aColumn = new DataColumn(reader.GetName(i), aType);

                    dataTable.Columns.Add(aColumn);
                    i++;
                }

                while (reader.Read())
                {
                    var row = dataTable.NewRow();

                    for (i = 0; i < reader.FieldCount; i++)
                    {
                        row[i] = reader[i];
                    }

                    dataTable.Rows.Add(row);
                }
            }
            catch
            {
                dataTable.Dispose();

                throw;
            }

            return dataTable;
        }

        /// <summary>
        /// This keeps the first occurrence of each piece in order, including empty pieces:
        /// "a;b;a;;" with ";" gives a, b and an empty string.
        /// </summary>
        public static List<string> String2ListOfString(string value, string separator)
        {
            var valueBuffer = value.Split(new[] { separator }, StringSplitOptions.None);
            var returnValue = new List<string>();

            for (var i = 0; i <= valueBuffer.Length - 1; i++)
            {
                if (returnValue.Contains(valueBuffer[i]) == false)
                {
                    returnValue.Add(valueBuffer[i]);
                }
            }
            return returnValue;
        }

        [SuppressMessage("jalteza.Usage", "LB0001:NoEmptyCatchBlockRule", Justification = "we want to ignore all exceptions here")]
        public static List<int> String2ListOfInteger(string value, string separator)
        {
            var valueBuffer = value.Split(new[] { separator }, StringSplitOptions.None);
            var returnValue = new List<int>();

            for (var i = 0; i <= valueBuffer.Length - 1; i++)
            {
                try
                {
                    if (returnValue.Contains(Convert.ToInt32(valueBuffer[i])) == false)
                    {
                        returnValue.Add(Convert.ToInt32(valueBuffer[i]));
                    }
                }
                catch (Exception)
                {
                    // ignore any parsing error
                }
            }
            return returnValue;
        }

        public static string ListOfStringsToString(List<string> list, string separator)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (separator == null)
            {
                throw new ArgumentNullException("separator");
            }

            var valueBuffer = string.Empty;

            foreach (var value in list)
            {
                // The separator is added only once the buffer has text, so leading empty entries
                // vanish: with ";" the list "", "a", "", "b" gives "a;;b".
                if (valueBuffer.Length != 0)
                {
                    valueBuffer += separator;
                }

                valueBuffer += value;
            }

            return valueBuffer;
        }

        public static string GetModuleName(Modules module)
        {
            return
                module.GetType()
                    .GetField(module.ToString())
                    .GetCustomAttributes(typeof(ModuleNameAttribute), false)
                    .Cast<ModuleNameAttribute>()
                    .FirstOrDefault()?.Name ?? module.ToString();
        }

        /// <summary>
        /// The fallback goes through GetModuleName, so the order is display name, then module name,
        /// then member name.
        /// </summary>
        public static string GetModuleDisplayName(this Modules module)
        {
            return
                module.GetType()
                    .GetField(module.ToString())
                    .GetCustomAttributes(typeof(ModuleDisplayNameAttribute), false)
                    .Cast<ModuleDisplayNameAttribute>()
                    .FirstOrDefault()?.DisplayName ?? GetModuleName(module);
        }

        /// <summary>
        /// This returns null when the field has no ConnectMethodPrefixAttribute; there is no
        /// fallback.
        /// </summary>
        public static string GetConnectMethodPrefix(Modules module)
        {
            return
                module.GetType()
                    .GetField(module.ToString())
                    .GetCustomAttributes(typeof(ConnectMethodPrefixAttribute), false)
                    .Cast<ConnectMethodPrefixAttribute>()
                    .FirstOrDefault()?.Prefix;
        }

        #endregion

        #region Static Helpers

        internal static bool IsNumberWithDigits(Type type)
        {
            return (type == typeof(decimal) || type == typeof(double) || type == typeof(float));
        }

        /// <summary>
        /// In a culture with "." as group separator and "," as decimal separator, "12.5" matches
        /// and becomes "12,5". "1.234", with three digits after the point, does not match and stays
        /// unchanged.
        /// </summary>
        internal static string EnsureCurrentCultureNumberFormat(string number)
        {
            var currentCultureNumberFormat
                = Thread.CurrentThread.CurrentCulture.NumberFormat;

            return IsInvariantCultureNumber(number, currentCultureNumberFormat)
                ? ChangeGroupAndDecimalSeparatorChars(number, currentCultureNumberFormat)
                : number;
        }

        private static bool IsInvariantCultureNumber(
            string number, NumberFormatInfo currentNumberFormat)
        {
            if (string.IsNullOrEmpty(number))
            {
                return false;
            }
            // The pattern matches the current group separator followed by one or two, or four or
            // more, digits and then a non-digit or the end of the string.
            var searchRegex = String.Format(@"\{0}(\d{{1,2}}|\d{{4,}})([^\d]|$)",
                                            currentNumberFormat.NumberGroupSeparator);
            var isInvariantCultureNumber
                = Regex.Match(number, searchRegex, RegexOptions.Singleline).Success;
            return isInvariantCultureNumber;
        }

        private static string ChangeGroupAndDecimalSeparatorChars(
            string number, NumberFormatInfo currentNumberFormat)
        {
            var invariantNumberFormat = NumberFormatInfo.InvariantInfo;

            // Each invariant "," becomes the first character of the current group separator, and
            // each invariant "." becomes the first character of the current decimal separator. All
            // other characters stay as they are.
            return new string(number.Select(
                c => c.ToString() == invariantNumberFormat.NumberGroupSeparator
                         ? currentNumberFormat.NumberGroupSeparator[0]
                         : c.ToString() == invariantNumberFormat.NumberDecimalSeparator
                               ? currentNumberFormat.NumberDecimalSeparator[0]
                               : c).ToArray());
        }

        /// <summary>
        /// The result is null for an empty string or a null type. Otherwise each ";" piece goes
        /// through Convert.ChangeType, so int with "1;2;3" gives int[] {1, 2, 3}, and a single
        /// unconvertible piece makes the whole call throw.
        /// </summary>
        internal static object SplitStringIntoValueArray(Type arrayElementType, string stringValue)
        {
            object returnValue = null;

            if (!string.IsNullOrEmpty(stringValue) && (arrayElementType != null))
            {
                var stringArray = stringValue.Split(';');

                var array = Array.CreateInstance(arrayElementType, stringArray.Length);

                stringArray.Select(s => Convert.ChangeType(s, arrayElementType)).ToArray().CopyTo(array, 0);

                returnValue = array;
            }

            return returnValue;
        }

        /// <summary>
        /// "a=1; b = 2;c;=x;d=e=f" gives a→1 and b→2. Pieces without exactly one "=" or with a
        /// blank key are dropped, and keys and values are trimmed. A key that repeats after
        /// trimming makes ToDictionary throw ArgumentException.
        /// </summary>
        public static Dictionary<string, string> SplitMethodArguments(this string methodArguments)
        {
            if (string.IsNullOrWhiteSpace(methodArguments))
            {
                return new Dictionary<string, string>();
            }

            return methodArguments
                .Split(';')
                .Select(keyValuePair => keyValuePair.Split('='))
                .Where(keyValuePairParts => keyValuePairParts.Length == 2 && !String.IsNullOrWhiteSpace(keyValuePairParts[0]))
                .ToDictionary(
                    keyValuePairParts => keyValuePairParts[0].Trim(), keyValuePairParts => keyValuePairParts[1].Trim());
        }

        #endregion
    }
}
