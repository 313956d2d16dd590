using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace jalteza.Common.Mail
{
    /// <summary>
    /// The alternative bodies of a mail, one content per media type.
    /// </summary>
    [ComVisible(false)]
    public class AlternateViews
    {
        private readonly Dictionary<string, string> _views = new Dictionary<string, string>();

        /// <summary>
        /// The views: key is the media type, value the content.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Views => _views;

        /// <summary>
        /// Adds a content for a media type; a second content for the same type replaces the first.
        /// </summary>
        public void Add(string content, string mimeType)
        {
            _views[mimeType] = content;
        }
    }
}
