/*
 * Pairs each log call with a Message for a Response. Every method writes to the IEventLog at its
 * own level and then returns a Message whose text is the description followed by the reference in
 * parentheses. The exception overloads add the exception message on a new line, and debug entries
 * produce Event-type messages. TryGetBufferedLogEntries exposes entries only for an InMemoryLog.
 */
using jalteza.Common.Events;
using System;
using System.Linq;

namespace jalteza.Common.Response
{
    public static class EventLogExtensions
    {
        static string FormatMessage(string reference, string description)
        {
            // For example, reference "Import" and description "File missing" give "File missing
            // (Import)".
            return description + " (" + reference + ")";
        }

        public static Message LogErrorAndCreateMessage(this IEventLog eventLog, string reference, string description)
        {
            eventLog.LogError(reference, description);
            return new Message(FormatMessage(reference, description), MessageTypes.Error);
        }

        public static Message LogErrorAndCreateMessage(this IEventLog eventLog, string reference, string description, Exception exception)
        {
            eventLog.LogError(reference, description, exception);
            // The exception must not be null, because its Message is read to build the second
            // line.
            return new Message(string.Join(Environment.NewLine, FormatMessage(reference, description), exception.Message), MessageTypes.Error);
        }

        public static Message LogErrorAndCreateMessage(this IEventLog eventLog, string reference, string description, string stackTrace, string exceptionMessage)
        {
            eventLog.LogError(reference, description, stackTrace, exceptionMessage);
            return new Message(string.Join(Environment.NewLine, FormatMessage(reference, description), exceptionMessage), MessageTypes.Error);
        }

        public static Message LogHintAndCreateMessage(this IEventLog eventLog, string reference, string description)
        {
            eventLog.LogHint(reference, description);
            return new Message(FormatMessage(reference, description), MessageTypes.Hint);
        }

        public static Message LogEventAndCreateMessage(this IEventLog eventLog, string reference, string description)
        {
            eventLog.LogEvent(reference, description);
            return new Message(FormatMessage(reference, description), MessageTypes.Event);
        }

        public static Message LogDebugAndCreateMessage(this IEventLog eventLog, string reference, string description)
        {
            eventLog.LogDebug(reference, description);
            return new Message(FormatMessage(reference, description), MessageTypes.Event);
        }

        /// <summary>
        /// This returns null for any log other than InMemoryLog. ToArray gives a snapshot that
        /// later log entries do not change.
        /// </summary>
        public static LogEntry[] TryGetBufferedLogEntries(this IEventLog eventLog)
        {
            var log = eventLog as InMemoryLog;
            if(log == null)
            {
                return null;
            }

            return log.Entries.ToArray();
        }
    }
}
