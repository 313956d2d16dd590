/*
 * Extends the framework SMTP client so that sending reports outcomes as status values instead of
 * exceptions. Constructors set host, port, SSL and optional credentials through Initialize. Each
 * overload that builds a message calls InitMessage, which validates and fills recipients,
 * attachments, sender and subject and stops at the first problem. The overload then adds the body
 * or alternate views and hands the message to Send(MailMessage), which calls the base send and
 * maps each caught exception to a MailSendStatusCode. Overloads that take the recipients first
 * return only the code, while those that take the sender first return the full status with its
 * description.
 */
namespace jalteza.Common.Mail
{
    #region

    using System;
    using System.Net;
    using System.Net.Mail;
    using System.Text;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    #endregion


    /// <summary>
    /// Represents a Microsoft SMTP client
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    [ComVisible(false)]
    public class SmtpClient : System.Net.Mail.SmtpClient, IMailSystem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmtpClient"/> class.
        /// </summary>
        protected SmtpClient()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmtpClient"/> class.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="enableSsl"></param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="useAuthentication"></param>
        public SmtpClient(string host, int port, bool enableSsl, string user, string password, bool useAuthentication)
        {
            // Both public constructors route through Initialize, so defaults and the credential
            // rule apply the same way to each.
            Initialize(host, port, enableSsl, user, password, useAuthentication);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmtpClient"/> class.
        /// </summary>
        /// <param name="emailProfile">The email profile.</param>
        public SmtpClient(EmailProfile emailProfile)
        {
            // SmtpPort may be null. GetValueOrDefault turns that into 0, which Initialize then
            // replaces with 25.
            Initialize(emailProfile.SmtpServer, emailProfile.SmtpPort.GetValueOrDefault(), emailProfile.SslActive, emailProfile.UserName, emailProfile.Password, emailProfile.UseAuthentification);
        }

        /// <summary>
        /// Initializes the specified host.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="enableSsl"></param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="useAuthentication"></param>
        protected void Initialize(string host, int port, bool enableSsl, string user, string password, bool useAuthentication)
        {
            // Without a user name, authentication is switched off even when it was requested, so
            // no credentials are set.
            if (string.IsNullOrEmpty(user)) useAuthentication = false;
            // A null or empty host keeps whatever Host the base class already holds.
            if (!string.IsNullOrEmpty(host)) Host = host;
            // Port 0 counts as unset and falls back to 25, the standard SMTP port. For example, a
            // profile with no port ends up on 25, while 587 is kept as given.
            Port = port == 0 ? 25 : port;
            EnableSsl = enableSsl;
            // When authentication is off, Credentials is left at the base class value.
            if (useAuthentication)
            {
                Credentials = new NetworkCredential(user, password);
            }
        }

        /// <summary>
        /// Translates the base class's exceptions into status values. Exception types not caught
        /// below still reach the caller.
        /// </summary>
        public MailSendStatus Send(MailMessage message)
        {
            try
            {
                base.Send(message);
            }
            catch (ArgumentNullException err)
            {
                // The three ArgumentNullException cases are told apart by inspecting the message.
                // A null message is checked first, then a null sender, and anything else is
                // reported as a To problem.
                if (message == null)
                {
                    return new MailSendStatus
                    {
                        Code = MailSendStatusCode.InvalidMessage,
                        ErrorDescription = err.Message
                    };
                }
                if (message.From == null)
                {
                    return new MailSendStatus
                    {
                        Code = MailSendStatusCode.InvalidFromValue,
                        ErrorDescription = err.Message
                    };
                }
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.InvalidToValue,
                    ErrorDescription = err.Message
                };
            }
            catch (ArgumentOutOfRangeException err)
            {
                // The base class uses this exception when To, CC and Bcc are all empty.
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.RecipientsMissing,
                    ErrorDescription = err.Message
                };
            }
            catch (ObjectDisposedException err)
            {
                // Sending on a disposed client is reported as a status instead of being thrown.
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.DisposedException,
                    ErrorDescription = err.Message
                };
            }
            catch (InvalidOperationException err)
            {
                // InvalidOperationException covers several setup problems, so the host is checked
                // first and then the port. Any other cause is reported as an asynchronous send
                // already in progress.
                if (String.IsNullOrEmpty(Host))
                {
                    return new MailSendStatus
                    {
                        Code = MailSendStatusCode.InvalidHostValue,
                        ErrorDescription = err.Message
                    };
                }
                if (Port == default(int))
                {
                    return new MailSendStatus
                    {
                        Code = MailSendStatusCode.InvalidPortValue,
                        ErrorDescription = err.Message
                    };
                }
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.SendAsyncCallInProgress,
                    ErrorDescription = err.Message
                };
            }
            catch (SmtpFailedRecipientsException err)
            {
                // Must stay before the SmtpException handler because this type derives from it;
                // the compiler rejects the reverse order.
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.FailedRecipientsException,
                    ErrorDescription = err.Message
                };
            }
            catch (SmtpException err)
            {
                // Only two server status codes get their own value; every other code becomes the
                // generic SmtpException value.
                switch (err.StatusCode)
                {
                    case SmtpStatusCode.ServiceNotAvailable:
                        return new MailSendStatus
                        {
                            Code = MailSendStatusCode.ServerConnectionFailed,
                            ErrorDescription = err.Message
                        };
                    case SmtpStatusCode.ClientNotPermitted:
                        return new MailSendStatus
                        {
                            Code = MailSendStatusCode.ServerAuthenticationFailed,
                            ErrorDescription = err.Message
                        };
                    default:
                        return new MailSendStatus
                        {
                            Code = MailSendStatusCode.SmtpException,
                            ErrorDescription = err.Message
                        };
                }
            }

            // Reached only when the base send returned without throwing.
            return new MailSendStatus { Code = MailSendStatusCode.Success };
        }

        /// <summary>
        /// Sends the specified to.
        /// </summary>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="from">From.</param>
        /// <param name="displayName"></param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="body">The body.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="isBodyHtml">if set to <c>true</c> [is body HTML].</param>
        /// <param name="encoding">The encoding.</param>
        public MailSendStatusCode Send(string[] to, string[] cc, string[] bcc, string from, string displayName, string[] attachments, string body, string subject, bool isBodyHtml, Encoding encoding)
        {
            // When validation fails, only the code is passed on, and the description built by
            // InitMessage is discarded.
            MailSendStatus result = InitMessage(to, cc, bcc, from, displayName, attachments, subject, encoding, out var message);
            if (result.Code != MailSendStatusCode.Success) return result.Code;
            // Disposing the message also disposes the attachments and views it holds, releasing
            // any files opened by InitMessage.
            using (MailMessage msg = message)
            {
                msg.IsBodyHtml = isBodyHtml;
                msg.BodyEncoding = encoding;
                msg.Body = body;
                result = Send(msg);
            }

            return result.Code;
        }

        /// <summary>
        /// Sends the specified to.
        /// </summary>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="from">From.</param>
        /// <param name="displayName"></param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="body">The body.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="isBodyHtml">if set to <c>true</c> [is body HTML].</param>
        public MailSendStatusCode Send(string[] to, string[] cc, string[] bcc, string from, string displayName, string[] attachments, string body, string subject, bool isBodyHtml)
        {
            // Encoding.Default, the platform's default encoding, is used for the body, the subject
            // and the sender's display name.
            return Send(to, cc, bcc, from, displayName, attachments, body, subject, isBodyHtml, Encoding.Default);
        }

        /// <summary>
        /// Sends the specified to.
        /// </summary>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="from">From.</param>
        /// <param name="displayName"></param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="body">The body.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="encoding">The encoding.</param>
        public MailSendStatusCode Send(string[] to, string[] cc, string[] bcc, string from, string displayName, string[] attachments, AlternateViews body, string subject, Encoding encoding)
        {
            // A null view set is rejected before any message is built, and only the code is
            // returned.
            if (body == null) return MailSendStatusCode.InvalidMessage;

            MailSendStatus result = InitMessage(to, cc, bcc, from, displayName, attachments, subject, encoding, out var message);
            if (result.Code != MailSendStatusCode.Success) return result.Code;

            using (MailMessage msg = message)
            {
                foreach (KeyValuePair<string, string> keyValuePair in body.Views)
                {
                    // Each entry becomes one alternate view, with the key as the media type and
                    // the value as the content. For example, a text/html key with markup as its
                    // value yields an HTML view in the given encoding.
                    msg.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(keyValuePair.Value, encoding, keyValuePair.Key));
                }

                result = Send(msg);
            }

            return result.Code;
        }

        /// <summary>
        /// Sends the specified to.
        /// </summary>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="from">From.</param>
        /// <param name="displayName"></param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="body">The body.</param>
        /// <param name="subject">The subject.</param>
        public MailSendStatusCode Send(string[] to, string[] cc, string[] bcc, string from, string displayName, string[] attachments, AlternateViews body, string subject)
        {
            return Send(to, cc, bcc, from, displayName, attachments, body, subject, Encoding.Default);
        }

        /// <summary>
        /// Sends the specified to.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="displayName"></param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="body">The body.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="isBodyHtml">if set to <c>true</c> [is body HTML].</param>
        /// <param name="encoding">The encoding.</param>
        public MailSendStatus Send(string from, string[] to, string[] cc, string[] bcc, string displayName, string[] attachments, string body, string subject, bool isBodyHtml, Encoding encoding)
        {
            // Same steps as the code-returning overload, but the caller receives the full status,
            // including the InitMessage description.
            MailSendStatus result = InitMessage(to, cc, bcc, from, displayName, attachments, subject, encoding, out var message);
            if (result.Code != MailSendStatusCode.Success) return result;
            using (MailMessage msg = message)
            {
                msg.IsBodyHtml = isBodyHtml;
                msg.BodyEncoding = encoding;
                msg.Body = body;
                // Returning inside the using block still disposes the message after Send
                // completes.
                return Send(msg);
            }
        }

        public MailSendStatus Send(string from, string[] to, string[] cc, string[] bcc, string displayName, Attachment attachment, string body, string subject, bool isBodyHtml, Encoding encoding)
        {
            // An empty file list is passed so that InitMessage attaches no files; the supplied
            // Attachment object is added afterwards.
            MailSendStatus result = InitMessage(to, cc, bcc, from, displayName, new string[0], subject, encoding, out var message);
            if (result.Code != MailSendStatusCode.Success) return result;
            using (MailMessage msg = message)
            {
                // The caller's attachment becomes part of the message and is disposed together
                // with it when the using block ends.
                msg.Attachments.Add(attachment);
                msg.IsBodyHtml = isBodyHtml;
                msg.BodyEncoding = encoding;
                msg.Body = body;
                return Send(msg);
            }
        }

        /// <summary>
        /// Sends the specified to.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="displayName"></param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="body">The body.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="isBodyHtml">if set to <c>true</c> [is body HTML].</param>
        public MailSendStatus Send(string from, string[] to, string[] cc, string[] bcc, string displayName, string[] attachments, string body, string subject, bool isBodyHtml)
        {
            return Send(from, to, cc, bcc, displayName, attachments, body, subject, isBodyHtml, Encoding.Default);
        }

        /// <summary>
        /// Sends the specified to.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="displayName"></param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="body">The body.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="encoding">The encoding.</param>
        public MailSendStatus Send(string from, string[] to, string[] cc, string[] bcc, string displayName, string[] attachments, AlternateViews body, string subject, Encoding encoding)
        {
            // Unlike the code-returning variant, this one also supplies a description with the
            // status.
            if (body == null)
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.InvalidMessage,
                    ErrorDescription = "Body darf nicht leer sein"
                };
            MailSendStatus result = InitMessage(to, cc, bcc, from, displayName, attachments, subject, encoding, out var message);
            if (result.Code != MailSendStatusCode.Success) return result;
            using (MailMessage msg = message)
            {
                foreach (KeyValuePair<string, string> keyValuePair in body.Views)
                {
                    msg.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(keyValuePair.Value, encoding, keyValuePair.Key));
                }

                return Send(msg);
            }
        }

        /// <summary>
        /// Sends the specified to.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="displayName"></param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="body">The body.</param>
        /// <param name="subject">The subject.</param>
        public MailSendStatus Send(string from, string[] to, string[] cc, string[] bcc, string displayName, string[] attachments, AlternateViews body, string subject)
        {
            return Send(from, to, cc, bcc, displayName, attachments, body, subject, Encoding.Default);
        }

        /// <summary>
        /// Inits the message.
        /// </summary>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="from">From.</param>
        /// <param name="displayName"></param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="encoding">The encoding.</param>
        /// <param name="message">The message.</param>
        private static MailSendStatus InitMessage(string[] to, string[] cc, string[] bcc, string from, string displayName, string[] attachments, string subject, Encoding encoding, out MailMessage message)
        {
            // The out parameter must be assigned on every return path. It stays null for the
            // checks that run before the MailMessage is created.
            message = null;

            // Checks run in a fixed order (null To, empty From, empty Subject, empty To), and the
            // first failure is returned.
            if (to == null)
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.InvalidToValue,
                    ErrorDescription = "Parameter 'To' darf nicht leer sein"
                };

            if (from.Length == 0)
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.InvalidFromValue,
                    ErrorDescription = "Parameter 'From' darf nicht leer sein"
                };

            if (subject.Length == 0)
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.InvalidMessage,
                    ErrorDescription = "Parameter 'Subject' darf nicht leer sein"
                };

            // The empty-To check comes after the From and Subject checks. So a call with an empty
            // To array and an empty subject reports the subject problem.
            if (to.Length == 0)
                return new MailSendStatus
                {
                    Code = MailSendStatusCode.InvalidToValue,
                    ErrorDescription = "Parameter 'To' darf nicht leer sein"
                };

            message = new MailMessage();
            try
            {
                foreach (string recipient in to)
                {
                    // Empty entries are skipped rather than rejected. An array with one empty and
                    // one valid entry adds one recipient, and an array holding only empty strings
                    // passes without adding any.
                    if (recipient.Length != 0)
                    {
                        message.To.Add(recipient);
                    }
                }
            }
            catch (FormatException err)
            {
                // Only a FormatException from a malformed address is mapped here, whereas the Bcc
                // and CC loops below map any exception.
                return new MailSendStatus { Code = MailSendStatusCode.InvalidMessage, ErrorDescription = "Parameter To: " + Environment.NewLine + err.Message };
            }

            try
            {
                foreach (string recipient in bcc)
                {
                    if (recipient.Length != 0)
                    {
                        message.Bcc.Add(recipient);
                    }
                }
            }
            catch (Exception err)
            {
                return new MailSendStatus { Code = MailSendStatusCode.InvalidMessage, ErrorDescription = "Parameter Bcc: " + Environment.NewLine + err.Message };
            }

            try
            {
                foreach (string recipient in cc)
                {
                    if (recipient.Length != 0)
                    {
                        message.CC.Add(recipient);
                    }
                }
            }
            catch (Exception err)
            {
                return new MailSendStatus { Code = MailSendStatusCode.InvalidMessage, ErrorDescription = "Parameter CC: " + Environment.NewLine + err.Message };
            }

            // Each non-empty entry is treated as a file path and opened as an attachment. A
            // missing file stops processing with InvalidAttachmentValue, and attachments added
            // before it remain on the message.
            foreach (string attachement in attachments)
            {
                if (attachement.Length != 0)
                {
                    try
                    {
                        // Creating the Attachment opens the file; only FileNotFoundException
                        // becomes a status, and other I/O errors propagate.
                        Attachment att = new Attachment(attachement);
                        message.Attachments.Add(att);
                    }
                    catch (System.IO.FileNotFoundException err)
                    {
                        return new MailSendStatus { Code = MailSendStatusCode.InvalidAttachmentValue, ErrorDescription = err.Message };
                    }
                }
            }

            try
            {
                // The sender is set after recipients and attachments, so their errors are reported
                // first. The encoding applies to the display name.
                message.From = new MailAddress(@from, displayName, encoding);
            }
            catch (FormatException err)
            {
                return new MailSendStatus { Code = MailSendStatusCode.InvalidMessage, ErrorDescription = "Parameter From: " + Environment.NewLine + err.Message };
            }
            catch (Exception err)
            {
                return new MailSendStatus { Code = MailSendStatusCode.InvalidMessage, ErrorDescription = "Parameter From: " + Environment.NewLine + err.Message };
            }

            // Line breaks are removed before assignment because MailMessage rejects a subject that
            // contains them.
            message.Subject = subject.RemoveLineBreaks();
            message.SubjectEncoding = encoding;

            return new MailSendStatus { Code = MailSendStatusCode.Success };
        }
    }
}
