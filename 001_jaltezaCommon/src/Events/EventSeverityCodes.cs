namespace jalteza.Common.Events
{
    /// <summary>
    /// Bedeutung der Fehlermeldungen
    /// </summary>
    public enum EventSeverityCodes
    {
        /// <summary>
        /// Keine Meldung
        /// </summary>
        None = 0,

        /// <summary>
        /// Keiner Fehler, nur Information
        /// </summary>
        Information = 1,

        /// <summary>
        /// Eine Warnung
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Systemwarnung
        /// </summary>
        SystemWarning = 3,

        /// <summary>
        /// Fehlermeldung: System reagiert normal, aber der Prozess/Aufrg kann nicht fortgesetzt werden
        /// </summary>
        Error = 4,

        /// <summary>
        /// Sytem reagiert nicht korrektm
        /// </summary>
        SystemError = 5,

        /// <summary>
        /// Ausführung des ERP-Programm hat Probleme
        /// </summary>
        FatalError = 6
    }
}
