/*
 * Builds a postal address block for emails, either as HTML with encoded text and "<br />" breaks
 * or as plain text with Environment.NewLine breaks. The base class holds the whole layout in
 * GenerateText, and each subclass supplies only its line break and, for HTML, the encoding.
 */
using System.Text;
using System.Web;

namespace jalteza.OfficeLine.Common.Email
{
    internal class AddressHtmlFormatter : BaseAddressFormatter
    {
        protected override string NewLine => "<br />";

        /// <summary>
        /// Encodes each part so that characters such as &lt; or &amp; show literally in the mail
        /// body.
        /// </summary>
        protected override string EncodeText(string text) => HttpUtility.HtmlEncode(text);
    }

    internal class AddressTextFormatter : BaseAddressFormatter
    {
        /// <summary>
        /// Keeps the default EncodeText, so plain-text parts are written unchanged.
        /// </summary>
        protected override string NewLine => System.Environment.NewLine;
    }

    internal abstract class BaseAddressFormatter
    {
        protected abstract string NewLine { get; }

        public virtual string GenerateText(string title, string name1,  string name2, string addition, string street, string zipCode, string city, string country)
        {
            StringBuilder builder = new StringBuilder();

            // A null or empty part is skipped together with its line break, so no blank lines
            // appear for missing fields.
            if (!string.IsNullOrEmpty(title))
            {
                builder.Append(EncodeText(title));
                builder.Append(NewLine);
            }

            if (!string.IsNullOrEmpty(name1))
            {
                builder.Append(EncodeText(name1));                
                builder.Append(NewLine);
            }

            if (!string.IsNullOrEmpty(name2))
            {
                builder.Append(EncodeText(name2));
                builder.Append(NewLine);
            }

            if (!string.IsNullOrEmpty(addition))
            {
                builder.Append(EncodeText(addition));
                builder.Append(NewLine);
            }

            if (!string.IsNullOrEmpty(street))
            {
                builder.Append(EncodeText(street));
                builder.Append(NewLine);
            }

            // Postcode and city share one line joined by a space; for example, "12345" and "Town"
            // give "12345 Town<br />" in HTML.
            if (!string.IsNullOrEmpty(zipCode))
            {
                builder.Append(EncodeText(zipCode));
                builder.Append(" ");
            }

            if (!string.IsNullOrEmpty(city))
            {
                builder.Append(EncodeText(city));
                builder.Append(NewLine);
            }
            else
            {
                // The break is written even without a city, so a postcode-only line is still
                // closed, and an address with neither postcode nor city gets an empty line here.
                builder.Append(NewLine);
            }

            if (!string.IsNullOrEmpty(country))
            {
                builder.Append(EncodeText(country));
                builder.Append(NewLine);
            }

            return builder.ToString();
        }

        protected virtual string EncodeText(string text) => text;
    }
}
