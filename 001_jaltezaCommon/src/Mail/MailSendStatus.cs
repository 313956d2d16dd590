using System.Runtime.InteropServices;

namespace jalteza.Common.Mail
{
    /// <summary>
    /// The outcome of sending a mail: a status code and, on failure, a description.
    /// </summary>
    [ComVisible(false)]
    public class MailSendStatus
    {
        /// <summary>
        /// The status code of the send attempt.
        /// </summary>
        public MailSendStatusCode Code { get; set; }

        /// <summary>
        /// The error text when the mail could not be sent.
        /// </summary>
        public string ErrorDescription { get; set; }
    }
}
