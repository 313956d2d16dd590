/*
 * Runs a caller's action or function against a service taken from the IoC container of a fresh
 * OfficeLineClientContext, built for the given Mandant, module and logging source and optionally a
 * caller's event log. Each public overload creates and disposes the context around one private
 * Execute, which resolves TArgument and invokes the delegate. Exceptions from resolving or running
 * the delegate are logged to the context's event log and are not rethrown, so the caller never
 * sees them.
 */
using System;
using jalteza.Common;
using jalteza.Common.Events;
using jalteza.OfficeLine.Common.Properties;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Interop90;

namespace jalteza.OfficeLine.Common.Interop
{
    public static class ClientExtensions
    {
        #region Methoden

        #region Execute: void/Action

        public static void Execute<TArgument>(this Mandant client, Modules moduleId, string loggingSource, Action<TArgument> action)
        {
            using (var clientContext = new OfficeLineClientContext(client.GetRealObject, moduleId, loggingSource))
            {
                Execute(clientContext, action);
            }
        }

        public static void Execute<TArgument>(this Mandant client, Modules moduleId, string loggingSource, IEventLog eventLog, Action<TArgument> action)
        {
            using (var clientContext = new OfficeLineClientContext(client.GetRealObject, moduleId, loggingSource, eventLog))
            {
                Execute(clientContext, action);
            }
        }

        /// <summary>
        /// Only the resolve and the invoke sit inside the try; a failure while building or
        /// disposing the context in the public overloads is not caught here.
        /// </summary>
        private static void Execute<TArgument>(IClientContext clientContext, Action<TArgument> action)
        {
            try
            {
                action.Invoke(clientContext.IocContainer.Resolve<TArgument>());
            }
            catch (Exception exception)
            {
                clientContext.EventLog.LogError(string.Empty, string.Format(Resources.ActionExecutionUnexpectedException, exception.Message), exception);
            }
        }

        #endregion

        #region Execute: TResult/Func

        public static TResult Execute<TArgument, TResult>(this Mandant client, Modules moduleId, string loggingSource, Func<TArgument, TResult> function)
        {
            using (var clientContext = new OfficeLineClientContext(client.GetRealObject, moduleId, loggingSource))
            {
                return Execute(clientContext, function);
            }
        }

        public static TResult Execute<TArgument, TResult>(this Mandant client, Modules moduleId, string loggingSource, IEventLog eventLog, Func<TArgument, TResult> function)
        {
            using (var clientContext = new OfficeLineClientContext(client.GetRealObject, moduleId, loggingSource, eventLog))
            {
                return Execute(clientContext, function);
            }
        }

        private static TReturn Execute<TArgument, TReturn>(IClientContext clientContext, Func<TArgument, TReturn> function)
        {
            try
            {
                return function.Invoke(clientContext.IocContainer.Resolve<TArgument>());
            }
            catch (Exception exception)
            {
                clientContext.EventLog.LogError(string.Empty, string.Format(Resources.ActionExecutionUnexpectedException, exception.Message), exception);
                // On failure the caller gets default(TReturn), such as null for a reference type
                // or 0 for an int, which it cannot tell apart from a real result with that value.
                return default(TReturn);
            }
        }

        #endregion

        #endregion
    }
}
