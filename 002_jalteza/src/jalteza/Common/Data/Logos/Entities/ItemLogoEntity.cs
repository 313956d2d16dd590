/*
 * Maps one row of LBSysArtikelLogos, keyed by Id together with ClientId. LogoId refers to a
 * LogoEntity Id. In ItemLogoRepository, VariationId 0 and "*" in CountryCode or LanguageCode act
 * as wildcards.
 */
using jalteza.Common.Data.Attributes;
namespace jalteza.Common.Data.Logos.Entities
{
    [Table("LBSysArtikelLogos")]
    internal class ItemLogoEntity
    {
        [Column("ID"), Key]
        public int Id { get; set; }

        [Column("Mandant"), Key]
        public int ClientId { get; set; }

        [Column("Artikelnummer")]
        public string ItemNumber { get; set; }

        [Column("AuspraegungId")]
        public int VariationId { get; set; }

        [Column("Land")]
        public string CountryCode { get; set; }

        [Column("Sprache")]
        public string LanguageCode { get; set; }

        [Column("LogoID")]
        public int LogoId { get; set; }
    }
}
