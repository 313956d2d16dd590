/*
 * Adds LogTaskFinished, which writes an event entry with an empty reference and an empty
 * description.
 */
using jalteza.Common.Events;

namespace jalteza.Common
{
    public static class EventLogExtensions
    {
        public static void LogTaskFinished(this IEventLog eventLog)
        {
            eventLog.LogEvent(string.Empty, string.Empty);
        }
    }
}
