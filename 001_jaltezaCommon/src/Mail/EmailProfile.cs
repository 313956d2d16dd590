using System.Runtime.InteropServices;
using jalteza.Common.Models;

namespace jalteza.Common.Mail
{
    /// <summary>
    /// A stored SMTP profile of a client: server, credentials and sender.
    /// </summary>
    [ComVisible(false)]
    public class EmailProfile : IModel
    {
        public int Id { get; set; }

        public short ClientId { get; set; }

        public string Description { get; set; }

        public string SmtpServer { get; set; }

        /// <summary>
        /// Null when no port is stored; the SMTP client then uses port 25.
        /// </summary>
        public int? SmtpPort { get; set; }

        public bool SslActive { get; set; }

        public bool UseAuthentification { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string SenderAddress { get; set; }

        public string SenderDisplayName { get; set; }

        /// <summary>
        /// Blind copy recipients; may be null.
        /// </summary>
        public string[] BccAddresses { get; set; }
    }
}
