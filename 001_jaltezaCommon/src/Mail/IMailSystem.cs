using System;
using System.Net.Mail;

namespace jalteza.Common.Mail
{
    /// <summary>
    /// Interface defining the SMTP mail system.
    /// </summary>
    public interface IMailSystem : IDisposable
    {
        /// <summary>
        /// Failures come back as a status code rather than only as thrown exceptions.
        /// </summary>
        MailSendStatus Send(MailMessage message);
    }
}
