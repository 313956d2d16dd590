using System.IO;
using System.Text.RegularExpressions;
using jalteza.Common.Import.Models;
using Microsoft.VisualBasic.FileIO;

namespace jalteza.Common.Import
{
    // neccessary because of netframework nonconformity
    // https://stackoverflow.com/questions/30735327/textfieldparser-chokes-on-text-in-double-quotes-immediately-followed-by-a-new-li
    internal class CsvNormalizer
    {
        public static TextReader Normalize(TextReader input, ImportDefinition importDefinition)
        {
            var normalizionString = EncodeFieldWithStartingOrEndingDoubleQuotes(input.ReadToEnd(), importDefinition.Delimiter);
            return new StringReader(normalizionString);
        }

        /// <summary>
        /// Turns a doubled quote at the start or end of a field into three quotes, so
        /// TextFieldParser reads it as an escaped quote next to the field's own quote.
        /// </summary>
        internal static string EncodeFieldWithStartingOrEndingDoubleQuotes(string text, string delimiter)
        {
            string delim = Regex.Escape(delimiter);
            RegexOptions options = RegexOptions.Singleline;
            /*double quotes which appear at the begining of a line, or coming after a delimiter.Field value is "" [empty, no space]*/
            string findBegining = string.Format("(?<=^|[\r\n{0}])(\"\")(?!$|[\r\n{0}\"])", delim);
            text = Regex.Replace(text, findBegining, "\"\"\"", options);
            /*double quotes something like:-  ","asas"","""" ,""werwrwr" */   
            string findEndOf = string.Format("(?<!^|[\\r\\n{0}\"])\"\"(?=$|[\\r\\n{0}])", delim);
            text = Regex.Replace(text, findEndOf, "\"\"\"", options);

            return text;
        }
    }
}
