/*
 * Status codes for a mail send attempt: success, invalid input values, an async send already
 * running, disposal, and connection, authentication, SMTP or recipient failures.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Mail
{
    [ComVisible(true)]
    public enum MailSendStatusCode
    {
        /// <summary>
        /// None is the zero value, so an unset status reads as None, not Success.
        /// </summary>
        None,
        Success,
        InvalidFromValue,
        InvalidToValue,
        InvalidAttachmentValue,
        InvalidMessage,
        RecipientsMissing,
        SendAsyncCallInProgress,
        InvalidHostValue,
        InvalidPortValue,
        DisposedException,
        ServerConnectionFailed,
        ServerAuthenticationFailed,
        SmtpException,
        FailedRecipientsException
    }
}
