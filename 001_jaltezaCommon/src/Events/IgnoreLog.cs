namespace jalteza.Common.Events
{
    /// <summary>
    /// This class implements an event log, which discards all occurring events.
    /// </summary>
    public class IgnoreLog : EventLogBase
    {
        /// <inheritdoc />
        protected override void AddEntry(LogEntry entry)
        {
            // Ignore
        }
    }
}
