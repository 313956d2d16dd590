/*
 * Routes every logging call through one filter and hands the entries that pass to a subclass. The
 * LogError, LogHint, LogEvent and LogDebug overloads that omit a source fill it from the Source
 * property, and each then reaches the private AddEntry with a fixed severity. That method drops
 * Verbose entries unless verbose logging is on, wraps the rest in a LogEntry and passes it to the
 * abstract AddEntry(LogEntry), which decides where entries go. Whether verbose logging is on is
 * read from a module set that is loaded once from the settings table and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteza.Common.Configuration;
using jalteza.Common.DataAccess.Entities;

namespace jalteza.Common.Events
{
    /// <summary>
    /// Base class for EventLog implementations
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class EventLogBase : IEventLog
    {
        /// <summary>
        /// Null when the parameterless constructor was used, which turns verbose logging off in the
        /// base check.
        /// </summary>
        private readonly IClientContext _clientContext;
        /// <summary>
        /// Static, so one set serves every instance in the process, whatever its client context. It
        /// is filled from the DataContext of whichever instance checks first and is not reloaded
        /// afterwards.
        /// </summary>
        private static HashSet<Modules> _verboseLoggingEnabledModules;
        private static readonly Object VerboseLoggingLock = new Object();

        /// <summary>
        /// Sets up a new instance of the EventLogBase class.
        /// </summary>
        protected EventLogBase()
        {
        }

        /// <summary>
        /// Sets up a new instance of the EventLogBase class.
        /// </summary>
        /// <param name="clientContext">Das <see cref="IClientContext"/> Objekt, welches die Verbindungsinformationen enthält.</param>
        protected EventLogBase(IClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        /// <summary>
        /// Defines the default value for the <see cref="Entities.LBEvent"/> property Source.
        /// </summary>
        public string Source { get; set; }

        /// <inheritdoc/>
        public void LogError(string reference, string description)
        {
            LogError(Source, reference, description);
        }

        /// <inheritdoc/>
        public void LogError(string source, string reference, string description)
        {
            LogError(source, reference, description, null, null);
        }

        /// <inheritdoc/>
        public void LogError(string reference, string description, Exception exception)
        {
            LogError(Source, reference, description, exception);
        }

        /// <inheritdoc/>
        public void LogError(string source, string reference, string description, Exception exception)
        {
            // With a null exception, both trailing values become null. Otherwise the exception's
            // StackTrace goes into the stack trace slot and its full ToString() into the exception
            // message slot.
            LogError(source, reference, description, exception == null ? null : exception.StackTrace, exception == null ? null : exception.ToString());
        }

        /// <inheritdoc/>
        public void LogError(string reference, string description, string stackTrace, string exceptionMessage)
        {
            LogError(Source, reference, description, stackTrace, exceptionMessage);
        }

        /// <inheritdoc/>
        public void LogError(string source, string reference, string description, string stackTrace, string exceptionMessage)
        {
            AddEntry(EventLogSeverityType.Error, source, reference, description, stackTrace, exceptionMessage);
        }

        /// <inheritdoc/>
        public void LogHint(string reference, string description)
        {
            LogHint(Source, reference, description);
        }

        /// <inheritdoc/>
        public void LogHint(string source, string reference, string description)
        {
            AddEntry(EventLogSeverityType.Hint, source, reference, description);
        }

        /// <inheritdoc/>
        public void LogEvent(string reference, string description)
        {
            LogEvent(Source, reference, description);
        }

        /// <inheritdoc/>
        public void LogEvent(string source, string reference, string description)
        {
            AddEntry(EventLogSeverityType.Event, source, reference, description);
        }

        /// <inheritdoc/>
        public void LogDebug(string reference, string description)
        {
            LogDebug(Source, reference, description);
        }

        /// <inheritdoc/>
        public void LogDebug(string source, string reference, string description)
        {
            AddEntry(EventLogSeverityType.Verbose, source, reference, description);
        }

        private void AddEntry(EventLogSeverityType entryType, string source, string reference, string description)
        {
            AddEntry(entryType, source, reference, description, null, null);
        }

        private void AddEntry(EventLogSeverityType entryType, string source, string reference, string description, string stackTrace, string exceptionMessage)
        {
            // The check runs before a LogEntry is built, so a subclass never receives a suppressed
            // Verbose entry.
            if (entryType == EventLogSeverityType.Verbose &&
                !GetVerboseLoggingEnabled())
            {
                return;
            }
            var entry = new LogEntry(entryType, source, reference, description, stackTrace, exceptionMessage);
            AddEntry(entry);
        }

        /// <summary>
        /// Protected method to add a log entry. This method must be overriden.
        /// </summary>
        protected abstract void AddEntry(LogEntry entry);

        /// <summary>
        /// Returns a Boolean value defining if current client has activated verbose logging.
        /// </summary>
        protected virtual bool GetVerboseLoggingEnabled()
        {
            // Checked first so that the settings query, which needs the context's DataContext, is
            // never attempted without a context.
            if (_clientContext == null)
            {
                return false;
            }
            // Double-checked locking: the unlocked test avoids taking the lock after the first
            // load, and the second test inside the lock stops two threads that both saw null from
            // loading twice.
            if (_verboseLoggingEnabledModules == null)
            {
                lock (VerboseLoggingLock)
                {
                    if (_verboseLoggingEnabledModules == null)
                    {
                        _verboseLoggingEnabledModules = LoadVerboseLoggingModules();
                    }
                }
            }

            // Membership uses this instance's own ModuleId, so two logs for different modules can
            // give different answers from the same shared set.
            return _verboseLoggingEnabledModules.Contains(_clientContext.ModuleId);
        }

        private HashSet<Modules> LoadVerboseLoggingModules()
        {
            // Keeps only setting rows whose Id is the VerboseLogging setting and whose Value is
            // exactly "-1", then casts each row's Module number to Modules. Duplicate modules
            // collapse in the HashSet.
            return new HashSet<Modules>(_clientContext.DataContext.GetResultList<LBSysEinstellungen>(e => e.Id == (int)SettingId.VerboseLogging && e.Value == "-1").Select(e => (Modules)e.Module));
        }
    }
}
