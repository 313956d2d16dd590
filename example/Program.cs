using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using SqlServerStandIn;

namespace HostExample
{
    /// <summary>
    /// Does the ERP host's part: opens the client's database, builds the host's client object,
    /// creates a COM class by its full name, initialises it with the client object and calls a
    /// method with the given arguments.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 4 || !short.TryParse(args[1], out short clientId))
            {
                Console.Error.WriteLine("usage: HostExample.exe <database file> <client id> <full class name> <method> [arguments...]");
                return 2;
            }

            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            // In the host the jalteza DLLs lie in the ERP's shared folder, which the code finds in the
            // Windows registry; here they lie beside this program.
            jalteza.Common.Composition.IocFactory.TestAssemblyPath = folder;
            Type type = Directory.GetFiles(folder, "jalteza.*.dll")
                .Select(file => Assembly.LoadFrom(file).GetType(args[2], false))
                .FirstOrDefault(t => t != null);
            if (type == null)
            {
                Console.Error.WriteLine("unknown class: " + args[2]);
                return 1;
            }

            string[] values = args.Skip(4).ToArray();
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == args[3] && m.GetParameters().Count(p => !IsClientObject(p.ParameterType)) == values.Length);
            if (method == null)
            {
                Console.Error.WriteLine("unknown method: " + args[3] + " with " + values.Length + " argument(s) in " + type.FullName);
                return 1;
            }

            using (StandInConnection connection = StandInDatabase.OpenOrCreate(args[0]))
            {
                var client = new Sagede.OfficeLine.Engine.Mandant(clientId, Environment.UserName, connection);
                var mandant = new Sagede.OfficeLine.Interop90.Mandant(client);

                object instance = Activator.CreateInstance(type);
                type.GetMethod("Initialize", new[] { typeof(Sagede.OfficeLine.Interop90.Mandant) })?.Invoke(instance, new object[] { mandant });

                int next = 0;
                object[] arguments = method.GetParameters()
                    .Select(p => IsClientObject(p.ParameterType) ? (p.ParameterType.IsInstanceOfType(mandant) ? mandant : (object)client) : Convert(values[next++], p.ParameterType))
                    .ToArray();
                Print(method.Invoke(instance, arguments));
            }

            return 0;
        }

        private static bool IsClientObject(Type type)
        {
            return type == typeof(Sagede.OfficeLine.Interop90.Mandant) || type == typeof(Sagede.OfficeLine.Engine.Mandant);
        }

        /// <summary>
        /// Numbers and dates in the invariant culture, booleans as true/false, enums by name.
        /// </summary>
        private static object Convert(string value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                return Enum.Parse(target, value, true);
            }

            return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A plain value on one line; a result object with one line per public property.
        /// </summary>
        private static void Print(object result)
        {
            if (result == null || result is string || result.GetType().IsPrimitive || result.GetType().IsEnum || result is decimal)
            {
                Console.WriteLine(result ?? "(null)");
                return;
            }

            foreach (PropertyInfo property in result.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
            {
                object value = property.GetValue(result);
                Console.WriteLine(property.Name + ": " + (value is IEnumerable items && !(value is string) ? string.Join(", ", items.Cast<object>()) : value));
            }
        }
    }
}
