using System.ComponentModel;

namespace jalteza.Common.Configuration
{
    /// <summary>
    /// Interne Systemsettings.
    /// </summary>
    public enum SettingId
    {
        /// <summary>
        /// Datenbankversion.
        /// </summary>
        [Description("Datenbankversion")]
        DatabaseVersion = 1,

        /// <summary>
        /// Modul ist aktiv.
        /// </summary>
        [Description("Modul aktiv")]
        ModuleActive = 2,

        /// <summary>
        /// Aktualisierung ist erlaubt.
        /// </summary>
        [Description("Aktualisierung zulassen")]
        AllowUpdate = 3,

        /// <summary>
        /// Aktualisierung ist gesperrt.
        /// </summary>
        [Description("Updatesperre")]
        UpdateLock = 4,

        /// <summary>
        /// Ausführliches Logging.
        /// </summary>
        [Description("Verbose Logging")]
        VerboseLogging = 5,

        /// <summary>
        /// Null Dokumente sperren.
        /// </summary>
        [Description("NullDocuments Sperre")]
        NullDocuments = 6,

        /// <summary>
        /// The lock of the null documents task (the same setting as <see cref="NullDocuments"/>).
        /// </summary>
        NullDocumentsLock = NullDocuments,

        /// <summary>
        /// Löschen von Dokumenten sperren.
        /// </summary>
        [Description("Delete Documents Sperre")]
        DeleteDocumentsLock = 7,
        
        /// <summary>
        /// Produktdaten der amazon-Connect-Plugins wurden im Datenbankupdate auf das neue JSON-Format konvertiert.
        /// </summary>
        [Description("Amazon Produktdaten JSON-konvertiert")]
        AmazonProductDataJsonConverted = 8,

        /// <summary>
        /// Templates der amazon-Connect-Plugins wurden im Datenbankupdate auf das neue JSON-Format konvertiert.
        /// </summary>
        [Description("Amazon Connect-Templates JSON-konvertiert")]
        AmazonProductDataConnectTemplatesJsonConverted = 9,
    }
}
