/*
 * COM-visible event log severities; Verbose sits below Event at minus one.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Events
{
    [ComVisible(true)]
    public enum EventLogSeverityType
    {
        Verbose = -1,
        Event = 0,
        Error = 1,
        Hint = 2
    }
}
