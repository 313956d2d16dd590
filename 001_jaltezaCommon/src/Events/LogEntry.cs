using System;

namespace jalteza.Common.Events
{
    /// <summary>
    /// Holds information of a single event of the event log, specific to a module.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class LogEntry
    {
        /// <summary>
        /// Creates a new instance of the <see cref="LogEntry" /> class.
        /// </summary>
        /// <param name="type">The event type.</param>
        /// <param name="source">The source, e.g. which application has issued the entry.</param>
        /// <param name="reference">The reference, such as a B-Konfiguration number.</param>
        /// <param name="description">A detailed description of the event.</param>
        public LogEntry(EventLogSeverityType type, string source, string reference, string description)
            : this(type, source, reference, description, null, null)
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="LogEntry" /> class.
        /// </summary>
        /// <param name="type">The event type.</param>
        /// <param name="source">The source, e.g. which application has issued the entry.</param>
        /// <param name="reference">The reference, such as a B-Konfiguration number.</param>
        /// <param name="description">A detailed description of the event.</param>
        /// <param name="stackTrace">The stacktrace of the entry.</param>
        /// <param name="exceptionMessage">The exception message of the entry.</param>
        public LogEntry(EventLogSeverityType type, string source, string reference, string description, string stackTrace, string exceptionMessage)
        {
            // Every value is stored as given; null texts stay null and get no default.
            Type = type;
            Source = source;
            Reference = reference;
            Description = description;
            StackTrace = stackTrace;
            ExceptionMessage = exceptionMessage;
            // Local time at construction, not at persistence, and without an offset. The private
            // setters keep all values fixed after construction.
            Timestamp = DateTime.Now;
        }

        /// <summary>
        /// Gets the event type.
        /// </summary>
        public EventLogSeverityType Type { get; private set; }
        /// <summary>
        /// Gets the source, e.g. which application has issued the entry.
        /// </summary>
        public string Source { get; private set; }
        /// <summary>
        /// Gets the reference, such as a B-Konfiguration number.
        /// </summary>
        public string Reference { get; private set; }
        /// <summary>
        /// Gets a detailed description of the event.
        /// </summary>
        public string Description { get; private set; }
        /// <summary>
        /// Gets the stacktrace of the entry.
        /// </summary>
        public string StackTrace { get; private set; }
        /// <summary>
        /// Gets the exception message of the entry.
        /// </summary>
        public string ExceptionMessage { get; private set; }
        /// <summary>
        /// Gets the timestamp of the entry.
        /// </summary>
        public DateTime Timestamp { get; private set; }
    }
}
