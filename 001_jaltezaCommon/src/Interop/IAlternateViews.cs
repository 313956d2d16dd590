/*
 * Lets COM callers add mail body content, each piece paired with its MIME type.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("DBB2B1E6-7B18-4142-92CB-BA116088CDDF")]
    public interface IAlternateViews
    {
        [DispId(1)]
        void Add(string content, string mimeType);
    }
}
