/*
 * Writes task-execution failures to an event log as errors, with the source TaskExecution and the
 * reference "type.method". A locked task is logged with the semaphore's lock description, and an
 * exception is logged with the caller's description and the exception. The context-based overload
 * forwards to the context's EventLog.
 */
using jalteza.Common.Events;
using Sagede.Core.MultiUser;
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Tasks
{
    [ComVisible(false)]
    public class Logger
    {
        public void LogLockedTask(IEventLog eventLog, string typeName, string methodName, Semaphore semaphore)
        {
            eventLog.LogError("TaskExecution", typeName + "." + methodName, semaphore.LockDescription);
        }

        public void LogTaskException(IEventLog eventLog, string typeName, string methodName, string description, Exception exception)
        {
            eventLog.LogError("TaskExecution", typeName + "." + methodName, description, exception);
        }

        [Obsolete("Aufruf per EventLog des ClientContext notwendig.")]
        public void LogLockedTask(IOfficeLineClientContext clientContext, string typeName, string methodName, Semaphore semaphore)
        {
            LogLockedTask(clientContext.EventLog, typeName, methodName, semaphore);
        }
    }
}
