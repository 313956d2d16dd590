/*
 * Exposes SMTP mail sending to COM. Initialize takes the host, port, SSL flag, user, password and
 * whether to authenticate, and the Send overloads take the message itself. The overloads vary in
 * three ways: a string body with an HTML flag or an AlternateViews body; an optional encoding; and
 * whether from leads the parameter list and a MailSendStatus object is returned instead of a bare
 * code.
 */
using jalteza.Common.Mail;
using System.Collections;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("B2C7A595-F6E6-437A-B602-8A95A9C1FE5A")]
    public interface ISmtpClient
    {
        [DispId(1)]
        void Initialize(
            string host,
            int port,
            bool enableSsl,
            string user,
            string password,
            bool useAuthentication);

        /// <summary>
        /// COM has no method overloading, so late-bound callers reach each Send through its own
        /// DispId.
        /// </summary>
        [DispId(2)]
        MailSendStatusCode Send(
            ArrayList to,
            ArrayList cc,
            ArrayList bcc,
            string from,
            string displayName,
            ArrayList attachments,
            string body,
            string subject,
            bool isBodyHtml);

        /// <summary>
        /// Same as DispId 2, plus an explicit encoding.
        /// </summary>
        [DispId(3)]
        MailSendStatusCode Send(
            ArrayList to,
            ArrayList cc,
            ArrayList bcc,
            string from,
            string displayName,
            ArrayList attachments,
            string body,
            string subject,
            bool isBodyHtml,
            MailSendEncoding encoding);

        /// <summary>
        /// The body comes as AlternateViews, so no HTML flag is passed.
        /// </summary>
        [DispId(4)]
        MailSendStatusCode Send(
            ArrayList to,
            ArrayList cc,
            ArrayList bcc,
            string from,
            string displayName,
            ArrayList attachments,
            AlternateViews body,
            string subject);

        [DispId(5)]
        MailSendStatusCode Send(
            ArrayList to,
            ArrayList cc,
            ArrayList bcc,
            string from,
            string displayName,
            ArrayList attachments,
            AlternateViews body,
            string subject,
            MailSendEncoding encoding);

        /// <summary>
        /// Differs from DispId 2 only in parameter order, with from first. In C#, passing a string
        /// first selects this overload and returns a MailSendStatus rather than a
        /// MailSendStatusCode.
        /// </summary>
        [DispId(6)]
        MailSendStatus Send(
            string from,
            ArrayList to,
            ArrayList cc,
            ArrayList bcc,
            string displayName,
            ArrayList attachments,
            string body,
            string subject,
            bool isBodyHtml);

        [DispId(7)]
        MailSendStatus Send(
            string from,
            ArrayList to,
            ArrayList cc,
            ArrayList bcc,
            string displayName,
            ArrayList attachments,
            string body,
            string subject,
            bool isBodyHtml,
            MailSendEncoding encoding);

        [DispId(8)]
        MailSendStatus Send(
            string from,
            ArrayList to,
            ArrayList cc,
            ArrayList bcc,
            string displayName,
            ArrayList attachments,
            AlternateViews body,
            string subject);

        [DispId(9)]
        MailSendStatus Send(
            string from,
            ArrayList to,
            ArrayList cc,
            ArrayList bcc,
            string displayName,
            ArrayList attachments,
            AlternateViews body,
            string subject,
            MailSendEncoding encoding);
    }
}
