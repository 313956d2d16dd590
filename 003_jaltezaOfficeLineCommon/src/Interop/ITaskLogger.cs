/*
 * Records for COM callers that a task, given by type and method name, was locked by a semaphore,
 * tagged with its client and module.
 */
using jalteza.Common;
using jalteza.Common.Logging;
using jalteza.OfficeLine.Common.Extensions;
using Sagede.OfficeLine.Interop90;
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("74D34BDB-3EBD-4EC0-8825-6C7BB9E1D24E")]
    public interface ITaskLogger
    {
        void LogLockedTask(Mandant client, string typeName, string methodName, Semaphore semaphore, Modules module);
    }
}
