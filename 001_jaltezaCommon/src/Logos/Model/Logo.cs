namespace jalteza.Common.Logos.Model
{

    #region

    using jalteza.Common.Models;

    #endregion


    /// <summary>
    /// An image file with a type and a description, shared by item logos.
    /// </summary>
    public class Logo : IModel
    {
        #region Properties

        public int Id { get; set; }

        /// <summary>
        /// Kopfbild | Fussbild
        /// </summary>
        public LogoType Type { get; set; }

        /// <summary>
        /// Bezeichnung des Logos
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Pfad zur Datei
        /// </summary>
        public string FilePath { get; set; }

        #endregion Properties
    }
}
