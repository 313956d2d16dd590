using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace jalteza.Common.Events
{
    /// <summary>
    /// This class implements an event log, which stores its entries in memory instead of in a database.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class InMemoryLog : EventLogBase
    {
        private readonly List<LogEntry> _entries;
        /// <summary>
        /// The parameterless constructor passes a predicate that keeps every entry.
        /// </summary>
        private readonly Func<LogEntry, bool> _predicate;
        /// <summary>
        /// Creates a new instance of the <see cref="InMemoryLog" /> class.
        /// </summary>
        public InMemoryLog() : this(_ => true) { }

        /// <summary>
        /// Creates a new instance of the <see cref="InMemoryLog" /> class, which stores all <see cref="LogEntry">entrie</see>
        /// that match the specified <paramref name="predicate"/>.
        /// </summary>
        /// <param name="predicate">Indicates the <see cref="LogEntry">entrie</see> to store.</param>
        public InMemoryLog(Func<LogEntry, bool> predicate)
        {
            _entries = new List<LogEntry>();
            // The predicate is not checked for null here and is called on every AddEntry.
            _predicate = predicate;
        }

        /// <inheritdoc />
        protected override void AddEntry(LogEntry entry)
        {
            // Runs after the base class verbose gate, so a verbose entry is stored only if
            // IsVerboseLoggingEnabled is set and the predicate matches.
            if (_predicate(entry)) _entries.Add(entry);
        }

        /// <summary>
        /// Returns all stored entries.
        /// </summary>
        public ReadOnlyCollection<LogEntry> Entries
        {
            // This is a read-only view of the live list, not a snapshot. Later additions and Reset
            // show through it.
            get { return _entries.AsReadOnly(); }
        }

        /// <summary>
        /// Removes all stored log entries.
        /// </summary>
        public void Reset()
        {
            _entries.Clear();
        }

        /// <summary>
        /// Returns or sets a Boolean value defining if verbose logging is activated.
        /// </summary>
        public bool IsVerboseLoggingEnabled { get; set; }

        /// <summary>
        /// Returns a Boolean value defining if current client has activated verbose logging.
        /// </summary>
        protected override bool GetVerboseLoggingEnabled()
        {
            // Replaces the settings lookup of the base class, so this log never needs a client
            // context. It defaults to false.
            return IsVerboseLoggingEnabled;
        }
    }
}
