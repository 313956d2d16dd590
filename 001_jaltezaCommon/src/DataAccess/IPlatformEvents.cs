using System;
using System.Data.Common;
using jalteza.Common.Events;

namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// Writes event log entries to the database, optionally over a connection that is shared with
    /// the caller.
    /// </summary>
    public interface IPlatformEvents
    {
        /// <summary>
        /// Optional DbConnection that is used when writing to the database.
        ///
        /// If no connection is assigned a new connection is used.
        /// </summary>
        DbConnection DbConnection { get; set; }

        /// <summary>
        /// Returns an int for the written entry.
        /// </summary>
        int WriteEvent(EventLogSeverityType type, string source, string reference, string description, Modules module);

        /// <summary>
        /// The message and stack trace are taken from the exception.
        /// </summary>
        int WriteEvent(EventLogSeverityType type, string source, string reference, string description, Modules module, Exception ex);
        
        /// <summary>
        /// Overload for callers that already have the exception text as strings, for example from
        /// another process.
        /// </summary>
        int WriteEvent(EventLogSeverityType type, string source, string reference, string description, Modules module, string stackTrace, string exceptionMessage);
    }
}
