using System.Runtime.InteropServices;
using jalteza.Common.Events;

namespace jalteza.Common.Mail
{
    /// <summary>
    /// Mail transport settings for the event log's notification mails.
    /// </summary>
    [ComVisible(false)]
    public class Settings
    {
        public Settings(EventLogMailSeverityCode mailSeverityCode, string smtpSenderAddress, string smtpServer, string recipientAddress,
            string smtpBccAddress, string smtpUser, string smtpPassword, bool smtpAuthentification)
        {
            MailSeverityCode = mailSeverityCode;
            SmtpSenderAddress = smtpSenderAddress;
            SmtpServer = smtpServer;
            RecipientAddress = recipientAddress;
            SmtpBCCAddress = smtpBccAddress;
            SmtpUser = smtpUser;
            SmtpPassword = smtpPassword;
            SmtpAuthentification = smtpAuthentification;
        }

        /// <summary>
        /// Which entries trigger a notification mail.
        /// </summary>
        public EventLogMailSeverityCode MailSeverityCode { get; }

        public string SmtpSenderAddress { get; }

        public string SmtpServer { get; }

        /// <summary>
        /// Recipients, separated by ';'.
        /// </summary>
        public string RecipientAddress { get; }

        /// <summary>
        /// Blind copy recipients, separated by ';'; may be null.
        /// </summary>
        public string SmtpBCCAddress { get; }

        public string SmtpUser { get; }

        public string SmtpPassword { get; }

        public bool SmtpAuthentification { get; }

        public int Port { get; set; }

        public bool EnbableSsl { get; set; }

        public string SenderDisplayName { get; set; }
    }
}
