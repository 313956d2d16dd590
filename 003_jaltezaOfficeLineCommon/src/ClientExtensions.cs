namespace jalteza.OfficeLine.Common
{
    using System;
    using jalteza.Common;
    using jalteza.Common.Events;
    using jalteza.Common.Licensing;
    using jalteza.OfficeLine.Common.Properties;
    using Sagede.OfficeLine.Engine;

    /// <summary>
    /// Each ExecuteTask overload opens a client context, runs the task inside it and disposes the
    /// context afterwards, even when the task throws.
    /// </summary>
    public static class ClientExtensions
    {
        /// <summary>
        /// Führt ihre Aufgabe mit dem OfficeLine-Client aus.
        /// </summary>
        /// <param name="client">Die zu verwendende Mandanten-Instanz.</param>
        /// <param name="moduleId"><see cref="Modules"/>.</param>
        /// <param name="loggingSource">Art der Programmteile, für welche die Ereignisse protokolliert werden.</param>
        /// <param name="taskAction">Die auszuführenden Aufgabenschritte.</param>
        public static bool ExecuteTask(
            this Mandant client,
            Modules moduleId,
            string loggingSource,
            Action<IOfficeLineClientContext> taskAction)
        {
            // The context lives only for this call; taskAction must not keep it beyond the return.
            using (var clientContext = new OfficeLineClientContext(client, moduleId, loggingSource))
            {
                return ExecutePerInstanceTask(clientContext, taskAction);
            }
        }

        /// <summary>
        /// Führt ihre Aufgabe mit dem OfficeLine-Client aus.
        /// </summary>
        /// <param name="client">Die zu verwendende Mandanten-Instanz.</param>
        /// <param name="moduleId"><see cref="Modules"/>.</param>
        /// <param name="license">Die für die Ausführung der Aufgabenschritte anzufordernden Lizenzen.</param>
        /// <param name="loggingSource">Art der Programmteile, für welche die Ereignisse protokolliert werden.</param>
        /// <param name="taskAction">Die auszuführenden Aufgabenschritte.</param>
        public static bool ExecuteTask(
            this Mandant client,
            Modules moduleId,
            License license,
            string loggingSource,
            Action<IOfficeLineClientContext> taskAction)
        {
            // Same as the overload without a licence, but the task runs only if the licence check
            // passes.
            using (var clientContext = new OfficeLineClientContext(client, moduleId, loggingSource))
            {
                return ExecuteTaskAfterLicenseCheck(clientContext, license, taskAction);
            }
        }

        /// <summary>
        /// Führt ihre Aufgabe mit dem OfficeLine-Client aus.
        /// </summary>
        /// <param name="client">Die zu verwendende Mandanten-Instanz.</param>
        /// <param name="moduleId"><see cref="Modules"/>.</param>
        /// <param name="loggingSource">Art der Programmteile, für welche die Ereignisse protokolliert werden.</param>
        /// <param name="eventLog">Die zu verwendende Ereignisprotokollinstanz.</param>
        /// <param name="taskAction">Die auszuführenden Aufgabenschritte.</param>
        public static bool ExecuteTask(
            this Mandant client,
            Modules moduleId,
            string loggingSource,
            IEventLog eventLog,
            Action<IOfficeLineClientContext> taskAction)
        {
            // Takes the caller's event log instead of the one the context would choose on its own.
            using (var clientContext = new OfficeLineClientContext(client, moduleId, loggingSource, eventLog))
            {
                return ExecutePerInstanceTask(clientContext, taskAction);
            }
        }

        /// <summary>
        /// Führt ihre Aufgabe mit dem OfficeLine-Client aus.
        /// </summary>
        /// <param name="client">Die zu verwendende Mandanten-Instanz.</param>
        /// <param name="moduleId"><see cref="Modules"/>.</param>
        /// <param name="license">Die für die Ausführung der Aufgabenschritte anzufordernden Lizenzen.</param>
        /// <param name="loggingSource">Art der Programmteile, für welche die Ereignisse protokolliert werden.</param>
        /// <param name="eventLog">Die zu verwendende Ereignisprotokollinstanz.</param>
        /// <param name="taskAction">Die auszuführenden Aufgabenschritte.</param>
        public static bool ExecuteTask(
            this Mandant client,
            Modules moduleId,
            License license,
            string loggingSource,
            IEventLog eventLog,
            Action<IOfficeLineClientContext> taskAction)
        {
            using (var clientContext = new OfficeLineClientContext(client, moduleId, loggingSource, eventLog))
            {
                return ExecuteTaskAfterLicenseCheck(clientContext, license, taskAction);
            }
        }

        /// <summary>
        /// Returns false when the licence check fails, without running the task.
        /// </summary>
        private static bool ExecuteTaskAfterLicenseCheck(
            IOfficeLineClientContext clientContext,
            License license,
            Action<IOfficeLineClientContext> taskAction)
        {
            // The second argument is passed as true; what the context does with it, such as
            // reporting a failed check, is decided inside CheckLicense.
            if (clientContext.CheckLicense(license, true))
            {
                return ExecutePerInstanceTask(clientContext, taskAction);
            }

            return false;
        }

        /// <summary>
        /// Every exception from the task is caught and logged, never rethrown, so the result is
        /// always true.
        /// </summary>
        private static bool ExecutePerInstanceTask(
            IOfficeLineClientContext clientContext,
            Action<IOfficeLineClientContext> taskAction)
        {
            try
            {
                taskAction(clientContext);
            }
            catch (Exception e)
            {
                // Empty first argument; the message is built from the resource text with the
                // exception message as placeholder {0}, and the exception is logged with it.
                clientContext.EventLog.LogError(
                    string.Empty,
                    string.Format(
                        Resources.TaskExecutionUnexpectedException,
                        e.Message),
                    e);
            }

            // Runs after both success and a logged failure, so every run that reaches this point
            // ends with a finished entry.
            clientContext.EventLog.LogTaskFinished();
            return true;
        }
    }
}
