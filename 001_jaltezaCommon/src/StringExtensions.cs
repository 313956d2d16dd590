using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace jalteza.Common
{
    [ComVisible(false)]
    public static class StringExtensions               
    {
        /// <summary>
        /// Return a substring determined by its number of characters
        /// from a string beginning from the left. 
        /// </summary>
        /// <param name="s">original string</param>
        /// <param name="length">length of the new substring</param>
        /// <returns>New string with a length given by the second parameter 
        /// (or a string shorter than the length of the original string if
        /// the length of the former is less than the second parameter.</returns>
        public static string Left(this string s, int length)
        {
            // A null string passes through unchanged before the length is checked, so null never
            // throws.
            if (s == null)
            {
                return s;
            }
            if (length < 1)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            if (s.Length <= length)
            {
                return s;
            }
            return s.Substring(0, length);
        }

        /// <summary>
        /// Return a substring determined by its number of characters
        /// from a string beginning from the right. 
        /// </summary>
        /// <param name="s">original string</param>
        /// <param name="length">length of the new substring</param>
        /// <returns>New string whith a length given by the second parameter 
        /// (or a string shorter than the length of the original string if
        /// the length of the former is less than the second parameter.</returns>       
        public static string Right(this string s, int length)
        {
            if (s == null)
            {
                return s;
            }
            if (length < 1)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            if (s.Length <= length)
            {
                return s;
            }
            return s.Substring(s.Length - length, length);
        }

        /// <summary>
        /// Return a string or null if the string is an empty string
        /// </summary>        
        /// <param name="s">original string</param>                
        public static string EmptyToNull(this string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                return s;
            }
            return null;
        }

        /// <summary>
        /// Convert oldstyle jalteza khklog format to bool
        /// </summary>        
        /// <param name="s">original string</param>                
        /// <returns>Returns true if the given string parses to a non-zero integer</returns>
        public static bool ConvertKhkBool(this string s)
        {
            var convertValue = 0;

            // Text that is not an integer, null included, gives false.
            return int.TryParse(s, out convertValue) && (convertValue != 0);
        }

        /// <summary>
        /// Trim string with null support (Returns empty strings instead of nulls)
        /// </summary>     
        public static string TrimNullable(this string s)
        {
            if (s == null)
            {
                s = string.Empty;
            }
            return s.Trim();
        }

        /// <summary>
        /// Trims white space and ASCII null characters from both ends; null stays null.
        /// </summary>
        public static string TrimWhiteSpaceAndAsciiNull(this string s)
        {
            if (s == null)
            {
                return null;
            }

            int start = 0, end = s.Length;
            while (start < end && (char.IsWhiteSpace(s[start]) || s[start] == '\0')) start++;
            while (end > start && (char.IsWhiteSpace(s[end - 1]) || s[end - 1] == '\0')) end--;
            return s.Substring(start, end - start);
        }

        /// <summary>
        /// Remove diacritics (aka. accents) from any unicode string, changing characters with accents into non-accented equivalents, leaving other characters as-is.
        /// </summary>
        public static string WithoutNonSpacingMarks(this string text, params char[] exceptions)
        {
            // Decomposing first splits accents into separate marks, which are dropped unless
            // listed in exceptions; recomposing restores the other characters.
            var formD = text.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();

            foreach (var ch in formD)
            {
                if ((CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                    || exceptions.Contains(ch))
                {
                    sb.Append(ch);
                }
            }

            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        public static TEnum ParseOrDefault<TEnum>(this string s, TEnum defaultValue, bool ignoreCase = false)
            where TEnum : struct
        {
            // The struct constraint cannot limit TEnum to enums, so this is checked at run time.
            if(!typeof(TEnum).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");

            }

            TEnum result;
            if(!Enum.TryParse(s, ignoreCase, out result))
            {
                return defaultValue;
            }

            return result;            
        }

        /// <summary>
        /// Quotes the cell when it contains the separator, a quote or a line break, and doubles
        /// inner quotes: a"b gives "a""b". A null string throws.
        /// </summary>
        public static string ToCsvCell(this string str, string separator = ",")
        {
            if(str.Contains(separator) || str.Contains("\"") || str.Contains("\r") || str.Contains("\n"))
            {
                var sb = new StringBuilder();
                sb.Append("\"");
                foreach (var nextChar in str)
                {
                    sb.Append(nextChar);
                    if (nextChar == '"')
                        sb.Append("\"");
                }
                sb.Append("\"");

                return sb.ToString();
            }
            return str;
        }
        /// <summary>
        /// Removes leading and trailing spaces and collapses multiple spaces into a single one.
        /// </summary>
        /// <param name="str">String from which to remove the spaces.</param>
        /// <returns>String got from input argument but with single spaces between its words.</returns>
        public static string TrimAndRemoveMultipleWhiteSpaces(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            var returnValue = string.Empty;
            // Only spaces are collapsed; tabs and line breaks stay.
            foreach(var inputPart in str.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries))
            {
                if (string.IsNullOrEmpty(returnValue))
                {
                    returnValue = inputPart;
                }
                else
                {
                    returnValue = returnValue + " " + inputPart;
                }
            }

            return returnValue;
        }

        public static string RemoveLineBreaks(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }
    }
}
