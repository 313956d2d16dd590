/*
 * Where event log entries go: nowhere, SQL, or the Windows event log.
 */
namespace jalteza.Common.Events
{
    public enum EventLogTargets
    {
        None,
        Sql,
        WindowsEventLog
    }
}
