/*
 * Maps one row of LBSysLogos, keyed by Id together with ClientId. LogoRepository turns the integer
 * Type into a LogoType.
 */
using jalteza.Common.Data.Attributes;
namespace jalteza.Common.Data.Logos.Entities
{
    [Table("LBSysLogos")]
    internal class LogoEntity
    {
        [Column("ID"), Key]
        public int Id { get; set; }

        [Column("Mandant"), Key]
        public int ClientId { get; set; }

        [Column("Typ")]
        public int Type { get; set; }

        [Column("Bezeichnung")]
        public string Description { get; set; }

        [Column("Dateipfad")]
        public string FilePath { get; set; }
    }
}
