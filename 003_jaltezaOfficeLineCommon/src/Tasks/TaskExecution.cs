/*
 * Runs a task method by reflection while holding two exclusive multi-user semaphores keyed by the
 * task's assembly, type and method. ExecuteTaskWithConcurrencyCheck converts the client and waits
 * for the database-wide lock. It then tries the client lock once; if that fails, it logs the lock
 * and returns false. ExecuteTask either passes only the client to the method or, when arguments
 * are given, parses them into a name-to-value map, picks the overload whose parameter names match
 * and converts each value to its parameter type. Each helper reports errors through the supplied
 * logging action before rethrowing.
 */
using jalteza.Common;
using jalteza.Common.Events;
using jalteza.OfficeLine.Common.Tasks;
using jalteza.OfficeLine.Common.Properties;
using Sagede.Core.MultiUser;
using Sagede.OfficeLine.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using jalteza.Common.Utilities;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Tasks
{
    [ComVisible(false)]
    public class TaskExecution
    {
        /// <summary>
        /// Dictionary key under which the client object is added to the parsed arguments; GetMethod
        /// and ConvertArgumentsToParameters treat this key specially.
        /// </summary>
        private const string ClientParameterName = "client";
        public bool ExecuteTaskWithConcurrencyCheck(Type type, object target, string methodName, string typeName, string assemblyName, object client, Modules module)
        {
            // Overload without arguments; the null argument string makes ExecuteTask call the task
            // with the client as its only argument.
            return ExecuteTaskWithConcurrencyCheck(type, target, methodName, typeName, assemblyName, client, module, methodArguments: null);
        }

        public bool ExecuteTaskWithConcurrencyCheck(Type type, object target, string methodName, string typeName, string assemblyName, object client, Modules module, string methodArguments)
        {
            Mandant clientBase = ConvertClient(client);

            // The context exists here only to provide the event log used below when logging locks
            // and task errors.
            using (var officeLineContext = new OfficeLineClientContext(clientBase, default(Modules), "ExecuteTaskWithConcurrencyCheck"))
            {

                var semaphoreJobDatabase = SemaphoreDescription.CreateForTaskJobAndDatabase(clientBase, typeName, methodName, assemblyName);
                using (var semaphoreJobDatabaseLock = clientBase.MultiUserServiceMain.AquireSemaphore(semaphoreJobDatabase.Name, semaphoreJobDatabase.Atom,
                       SemaphoreLockMode.Exclusive))
                {
                    // The database lock is awaited without limit, retrying once per second until
                    // it succeeds; only after that is the client lock tried.
                    while (semaphoreJobDatabaseLock.Failed)
                    {
                        Thread.Sleep(1000);
                        semaphoreJobDatabaseLock.Retry();
                    }

                    var semaphoreJobClient = SemaphoreDescription.CreateForTaskJobAndClient(clientBase.Id, typeName, methodName, assemblyName);
                    using (var semaphoreJobClientLock = clientBase.MultiUserServiceMain.AquireSemaphore(semaphoreJobClient.Name, semaphoreJobClient.Atom,
                           SemaphoreLockMode.Exclusive))
                    {
                        var logger = new Logger();
                        var eventLog = officeLineContext.EventLog;
                        // The client lock gets a single attempt: if another holder has it, the
                        // task is skipped, the lock is logged and false is returned.
                        if (!semaphoreJobClientLock.Failed)
                        {

                            // Both locks stay held until the task returns, because the using
                            // blocks release them only after ExecuteTask finishes.
                            return ExecuteTask(type, target, methodName, clientBase, methodArguments,
                                (description, exception) => { logger.LogTaskException(eventLog, typeName, methodName, description, exception); });
                        }
                        else
                        {
                            logger.LogLockedTask(eventLog, typeName, methodName, semaphoreJobClientLock);
                            return false;
                        }
                    }
                }
            }
        }

        private Mandant ConvertClient(object client)
        {
            // Interop Mandant wrappers are unwrapped to the engine Mandant; any other object is
            // cast directly, so an object of another type throws InvalidCastException.
            if (client is Sagede.OfficeLine.Interop90.Mandant interopClient)
            {
                return interopClient.GetRealObject;
            }

            return (Mandant)client;
        }

        internal static bool ExecuteTask(Type type, object target, string methodName, object client, string methodArguments,
            Action<string, Exception> logErrorAction)
        {
            // Without arguments the method is found by name alone and must accept the client as
            // its single argument.
            if (string.IsNullOrWhiteSpace(methodArguments))
            {
                // The task's return value is cast to bool, so a task method that returns anything
                // else throws InvalidCastException.
                return (bool)type.InvokeMember(methodName, BindingFlags.InvokeMethod, null, target, new object[] { client });
            }

            var taskParameters = ParseArguments(methodArguments, logErrorAction);
            // Add throws if the parsed arguments already contain a key named client.
            taskParameters.Add(ClientParameterName, client);
            var taskMethodInfo = GetMethod(type, methodName, taskParameters, logErrorAction);
            var taskParametersValues = ConvertToParameters(taskMethodInfo, taskParameters, logErrorAction);

            return (bool)taskMethodInfo.Invoke(target, taskParametersValues);
        }

        private static Dictionary<string, object> ParseArguments(string methodArguments, Action<string, Exception> logErrorAction)
        {
            try
            {
                var parametersAsKeyValue = jalteza.Common.Converter.SplitMethodArguments(methodArguments);
                // ToDictionary throws on duplicate argument names; that exception is logged
                // together with the raw argument string and then rethrown.
                var parameters = parametersAsKeyValue.ToDictionary(keyValuePair => keyValuePair.Key, keyValuePair => (object)keyValuePair.Value);

                return parameters;
            }
            catch (Exception ex)
            {
                logErrorAction.Invoke(
                    string.Format(
                        Resources.TaskExecutionParseArgumentsExceptionErrorMessage,
                        methodArguments), ex);

                throw;
            }
        }

        private static MethodInfo GetMethod(Type type, string methodName, Dictionary<string, object> arguments,
            Action<string, Exception> logErrorAction)
        {
            try
            {
                // A candidate must have this name and exactly as many parameters as there are
                // arguments, counting the client. Its parameter names, leaving out Mandant
                // parameters, must equal the argument keys other than client. For example, keys a,
                // b and client match M(Mandant client, int a, string b) but not M(int a, string
                // b). The first match wins.
                var method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(methodInfo => methodInfo.Name == methodName)
                    .Where(methodInfo => methodInfo.GetParameters().Length == arguments.Count)
                    .Where(methodInfo => methodInfo.GetParameters()
                        .Where(parameterInfo => parameterInfo.ParameterType != typeof(Mandant))
                        .Select(parameterInfo => parameterInfo.Name).ToHashSet().SetEquals(
                            arguments
                                .Where(argument => argument.Key != ClientParameterName)
                                .ToDictionary(keyValuePair => keyValuePair.Key, keyValuePair => keyValuePair.Value)
                                .Keys
                        ))
                    .FirstOrDefault();

                if (method == null)
                {
                    // Raised when no overload matches, so that the catch below logs the argument
                    // names before rethrowing.
                    throw new MissingMethodException();
                }

                return method;
            }
            catch (Exception ex)
            {
                var parameterNames = GetParameterNamesForLogging(arguments);
                logErrorAction.Invoke(
                    string.Format(
                    Resources.TaskExecutionGetMethodExceptionErrorMessage,
                    parameterNames), ex);

                throw;
            }
        }

        private static string GetParameterNamesForLogging(Dictionary<string, object> arguments)
        {
            return arguments == null ? null : string.Join(", ", arguments.Keys);
        }

        private static object[] ConvertToParameters(MethodInfo method, Dictionary<string, object> arguments, Action<string, Exception> logErrorAction)
        {
            try
            {
                return ConvertArgumentsToParameters(method.GetParameters(), arguments);
            }
            catch (Exception ex)
            {
                var parameterNames = GetParameterNamesForLogging(arguments);
                logErrorAction.Invoke(
                    string.Format(
                        Resources.TaskExecutionConvertToParametersExceptionErrorMessage,
                        parameterNames), ex);

                throw;
            }
        }

        private static object[] ConvertArgumentsToParameters(ParameterInfo[] methodParameters, Dictionary<string, object> arguments)
        {
            var result = new object[methodParameters.Length];

            for (int i = 0; i < methodParameters.Length; i++)
            {
                var taskMethodParameter = methodParameters[i];

                // A Mandant parameter takes the client value whatever its name; any other
                // parameter is looked up by its own name, which throws KeyNotFoundException if
                // that name is missing.
                var taskMethodParameterValueToConvert = taskMethodParameter.ParameterType == typeof(Mandant)
                    ? arguments.FirstOrDefault(arg =>
                        arg.Key == ClientParameterName).Value
                    : arguments[taskMethodParameter.Name];

                // Each value is converted to the declared parameter type, so "5" for an int
                // parameter becomes 5; a value already of the target type passes through
                // unchanged.
                result[i] = Convert.ChangeType(taskMethodParameterValueToConvert, taskMethodParameter.ParameterType);
            }

            return result;
        }
    }
}
