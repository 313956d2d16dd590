using System.Linq;
using System.Runtime.InteropServices;

namespace jalteza.Common.Mail
{
    /// <summary>
    /// Enum MailSendEncoding values taken from: csharp language reference\system\text\encoding members
    /// </summary>
    [ComVisible(true)]
    public enum MailSendEncoding
    {
        /// <summary>
        /// None is zero and matches no code page; the other values equal .NET code page numbers.
        /// </summary>
        None,
        ASCII = 20127,
        UTF7 = 65000,
        UTF8 = 65001,
        UTF16 = 1200,
        UTF32 = 12000,

    }
}
