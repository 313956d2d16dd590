/*
 * Creates objects by reflection from assemblies on disk. GetInstance loads one assembly, resolves
 * a named type, checks that it is assignable to T and instantiates it. GetInstances scans a
 * directory with several file patterns and instantiates each non-abstract type that implements
 * interface T. Load and construction errors do not escape: they are written through EventLog, and
 * the caller gets default(T) or the instances collected so far.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using jalteza.Common.Events;
using jalteza.Common.Properties;
using EventLog = jalteza.Common.Events.EventLog;

namespace jalteza.Common.Assembly
{
    [ComVisible(false)]
    public class AssemblyHelper
    {
        /// <summary>
        /// Arguments are checked for null before empty. Every later failure logs and returns
        /// default(T), which is null for reference types, so callers must test the result.
        /// </summary>
        public static T GetInstance<T>(string className, string assemblyPath)
        {
            if (className == null)
            {
                throw new ArgumentNullException("className");
            }

            if (assemblyPath == null)
            {
                throw new ArgumentNullException("assemblyPath");
            }

            if (className.Length == 0)
            {
                throw new ArgumentException(Resources.ArgumentException_StringEmpty);
            }

            if (assemblyPath.Length == 0)
            {
                throw new ArgumentException(Resources.ArgumentException_StringEmpty);
            }

            System.Reflection.Assembly assembly;
            try
            {
                assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception ex)
            {
                EventLog.WriteToEventLog(ex);

                return default(T);
            }
            

            Type type;
            try
            {
                type = assembly.GetType(className);
            }
            catch (Exception ex)
            {
                EventLog.WriteToEventLog(ex);

                return default(T);
            }

            // Assembly.GetType returns null for an unknown name instead of throwing, so className
            // must be the full namespace-qualified name.
            if (type == null)
            {
                EventLog.WriteToEventLog(
                    string.Format(Resources.TargetTypeCreationError, className), EventLogEntryType.Error);

                return default(T);
            }
						
            // Checked before construction, so a wrong type is reported here rather than failing in
            // the cast below.
            if (typeof(T).IsAssignableFrom(type) == false)
            {
                EventLog.WriteToEventLog(
                    string.Format(Resources.BaseTypeWrong, type.FullName, typeof(T).Name), EventLogEntryType.Error);

                return default(T);
            }
						
            T instance;

            try
            {
                // Needs a public parameterless constructor; otherwise CreateInstance throws and
                // the exception is logged.
                instance = (T)assembly.CreateInstance(type.FullName);
            }
            catch(Exception ex)
            {
                EventLog.WriteToEventLog(ex);

                return default(T);
            }

            return instance;
        }

        /// <summary>
        /// Only types that list T among their interfaces are matched, so T is expected to be an
        /// interface. Each matched type needs a public parameterless constructor for
        /// Activator.CreateInstance.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching necessary, previous method call on erroneous assembly.")]		
		public static IEnumerable<T> GetInstances<T>(string path, IEnumerable<string> assemblySearchPatterns)
		{
            var instances = new List<T>();

            try
            {
                foreach (string assemblySearchPattern in assemblySearchPatterns)
                {
                    // A file matched by more than one pattern is processed again, which yields a
                    // second instance of each of its types.
                    foreach (string assemblyFile in Directory.GetFiles(path, assemblySearchPattern))
                    {
                        try
                        {
                            // The query is lazy, so GetTypes, the filters and the constructors all
                            // run inside AddRange. A constructor that throws is logged and only
                            // the rest of that file is skipped.
                            var assemblyInstances = System.Reflection.Assembly.LoadFrom(assemblyFile)
                                .GetTypes()
                                .Where(type => !type.IsAbstract)
                                .Where(type => type.GetInterfaces().Contains(typeof(T)))
                                .Select(type => (T)Activator.CreateInstance(type));

                            instances.AddRange(assemblyInstances);
                        }
                        catch (ReflectionTypeLoadException ex)
                        {
                            // LoaderExceptions hold the individual causes, so they are logged in
                            // detail instead of the general message.
                            WriteToEventLog(assemblyFile, ex);
                        }
                        catch (Exception ex)
                        {
                            EventLog.WriteToEventLog(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when Directory.GetFiles fails, for example on a missing directory, or
                // when the pattern list is null. Instances from earlier files are still returned.
                EventLog.WriteToEventLog(ex);
            }

            return instances;
		}

        /// <summary>
        /// Joins each loader exception message on its own line under the file name, so one log
        /// entry lists all load failures.
        /// </summary>
        private static void WriteToEventLog(string fileName, ReflectionTypeLoadException ex)
        {
            var builder = new StringBuilder();
            foreach (Exception exception in ex.LoaderExceptions)
            {
                builder.AppendFormat("{0}\n", exception.Message);
            }

            EventLog.WriteToEventLog("TypeLoadException in " + fileName + ":" + Environment.NewLine + Environment.NewLine + builder.ToString(), EventLogEntryType.Error);
        }
    }
}
