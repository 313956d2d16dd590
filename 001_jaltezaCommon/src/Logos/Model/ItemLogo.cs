namespace jalteza.Common.Logos.Model
{
    #region

    using jalteza.Common.Models;

    #endregion

    /// <summary>
    /// Kopf- oder Fussbilder eines Artikels
    /// </summary>
    public class ItemLogo : IModel
    {
        /// <summary>
        /// Identifier of this record.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Logo
        /// </summary>
        public Logo Logo { get; set; }

        /// <summary>
        /// Artikelnummer
        /// </summary>
        public string ItemNumber { get; set; }
        /// <summary>
        /// Used together with the item number, country code and language code to pick which logo
        /// applies.
        /// </summary>
        public int VariationId { get; set; }
        /// <summary>
        /// Ländercode
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// Sprache Code
        /// </summary>
        public string LanguageCode { get; set; }
    }
}
