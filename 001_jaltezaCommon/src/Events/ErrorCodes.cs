namespace jalteza.Common.Events
{
    /// <summary>
    /// Codes for errors
    /// </summary>
    public enum ErrorCodes
    {
        /// <summary>
        /// No error
        /// </summary>
        None = 0,

        /// <summary>
        /// Custom error, error occured in ERP or server process
        /// </summary>
        Custom = 1,

        /// <summary>
        /// Error occured during SQL execution
        /// </summary>
        SqlException = 2,

        /// <summary>
        /// Error occured during remote call
        /// </summary>
        ApiException = 3,

        /// <summary>
        /// Error occured in application, which was not handled
        /// </summary>
        SystemException = 4,
    }

    /// <summary>
    /// Severity codes for Eventlog entries send by e-mail
    /// </summary>
    public enum EventLogMailSeverityCode
    {
        /// <summary>
        /// No mail sended
        /// </summary>
        NoMail = 0,

        /// <summary>
        /// All types of events
        /// </summary>
        AllEvents = 1,

        /// <summary>
        /// Error and Hints
        /// </summary>
        HintAndError = 2,

        /// <summary>
        /// Only error messages
        /// </summary>
        OnlyError = 3
    }
}
