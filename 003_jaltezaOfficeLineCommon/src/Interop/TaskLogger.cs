using System.Runtime.InteropServices;
using jalteza.Common;
using jalteza.OfficeLine.Common.Tasks;
using Sagede.OfficeLine.Interop90;

namespace jalteza.OfficeLine.Common.Interop
{
    /// <summary>
    /// Logger which writes LBLogs entries for OfficeLine tasks/jobs.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("537248D6-40A1-417F-87B9-B3132299AA1E")]
    public class TaskLogger : ITaskLogger
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskLogger"/> class.
        /// </summary>
        public TaskLogger()
        {
            // One inner logger is created per wrapper and reused for every call.
            _innerLogger = new jalteza.OfficeLine.Common.Tasks.Logger();
        }

        /// <summary>
        /// Logs an already locked entry.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="typeName">Name of the type containing the task.</param>
        /// <param name="methodName">Name of the task.</param>
        /// <param name="semaphore">The semaphore.</param>
        public void LogLockedTask(Mandant client, string typeName, string methodName, Semaphore semaphore, Modules module)
        {
            using (var clientContext = new OfficeLineClientContext(client.GetRealObject, module, "LogLockedTasks"))
            {
                // Writes to the event log of this context, which is disposed after the call.
                _innerLogger.LogLockedTask(clientContext.EventLog, typeName, methodName, semaphore.GetRealObject);
            }
        }

        #region Fields

        private readonly jalteza.OfficeLine.Common.Tasks.Logger _innerLogger;

        #endregion
    }
}
