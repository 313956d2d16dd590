/*
 * Maps one row of the LBSysEmailProfile table to a client's SMTP sending settings, with each
 * property's Column attribute naming its table column. EmailProfileRepository reads rows of this
 * shape and maps them to the EmailProfile model.
 */
namespace jalteza.Common.Data.Mail
{
    using Attributes;
    using Interfaces;

    [Table("LBSysEmailProfile")]
    internal class EmailProfileDto : IEntity
    {
        /// <summary>
        /// Id and ClientId both carry Key, so a profile is identified by the pair; the repository
        /// filters on both.
        /// </summary>
        [Key]
        [Column("Id")]
        public int Id { get; set; }

        [Key]
        [Column("Mandant")]
        public short ClientId { get; set; }

        [Column("Bezeichnung")]
        public string Description { get; set; }

        [Column("SmtpServer")]
        public string SmtpServer { get; set; }

        [Column("SmtpPort")]
        public int? SmtpPort { get; set; }

        [Column("SslAktiv")]
        public bool SslActive { get; set; }

        [Column("Authentifizierung")]
        public bool UseAuthentification { get; set; }

        [Column("Benutzername")]
        public string UserName { get; set; }

        [Column("Passwort")]
        public string Password { get; set; }

        [Column("Absenderadresse")]
        public string SenderAddress { get; set; }

        [Column("Anzeigename")]
        public string SenderDisplayName { get; set; }

        /// <summary>
        /// All BCC addresses are held in one string, which the repository splits on ';' and ','
        /// into separate entries.
        /// </summary>
        [Column("BccAdresse")]
        public string BccAddresses { get; set; }
    }
}
