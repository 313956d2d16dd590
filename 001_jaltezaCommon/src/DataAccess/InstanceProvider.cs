using System.Collections.Generic;
using jalteza.Common.Assembly;

namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// Provider für Datenzugriffsklassen auf Grundlage des aktiven <see cref="Implementation"/>.
    /// </summary>
    internal class InstanceProvider
    {
        /// <summary>
        /// Keyed by implementation, then by the full name of the requested type. Instances live as
        /// long as the process and are shared by all callers.
        /// </summary>
        private static readonly Dictionary<Implementation, Dictionary<string, object>> cache = new Dictionary<Implementation, Dictionary<string, object>>();

        /// <summary>
        /// Liefert eine Datenzugriffsklasse anhand des Klassenmuster-Parameters und dem im aktuellen Mandantenkontext hinterlegten Implementierungstyp.
        /// <seealso cref="Implementation"/>
        /// </summary>
        /// <typeparam name="T">Das gesuchte Klassentemplate, z.B. Order.</typeparam>
        /// <returns>Die Instanz des gesuchten Klassentemplates.</returns>
        internal static T GetInstance<T>()
        {
            var baseTypeName = typeof (T).FullName;
            // The implementation type is loaded from the same assembly file as T.
            var baseAssemblyName = typeof(T).Assembly.Location;
            var typeName = GetDefaultTypeName(baseTypeName);
            var assemblyName = baseAssemblyName;
            // Always Sql, so the cache has only one outer entry.
            var implementation = Implementation.Sql;

            // Checking and adding under one lock means concurrent first calls create at most one
            // instance per type.
            lock (cache)
            {
                if(!cache.ContainsKey(implementation))
                    cache.Add(implementation, new Dictionary<string, object>());

                if (!cache[implementation].ContainsKey(baseTypeName))
                {
                    object obj = AssemblyHelper.GetInstance<T>(typeName, assemblyName);
                    if (obj == null)
                    {
                        // A failed load is not cached, so each call tries again.
                        return default(T);
                    }
                    cache[implementation].Add(baseTypeName, (T)obj);
                }

                // Entries are only added, never removed or replaced; reading under the same lock
                // keeps a concurrent add for another type from corrupting the lookup.
                return (T)cache[implementation][baseTypeName];
            }
        }

        /// <summary>
        /// Inserts "Sql" before the last name segment. For example, "jalteza.Orders.Order" becomes
        /// "jalteza.Orders.Sql.Order".
        /// </summary>
        private static string GetDefaultTypeName(string baseTypeName)
        {
            string sTypeName = string.Empty;
            string[] classInheritenceParts = baseTypeName.Split('.');

            for (var i = 0; i < classInheritenceParts.Length; i++)
            {
                if (i != classInheritenceParts.Length - 1)
                {
                    sTypeName = sTypeName + "." + classInheritenceParts[i];
                }
                else
                {
                    sTypeName = sTypeName + ".Sql." + classInheritenceParts[i];
                }

                // Removes the leading '.' left by the first append.
                sTypeName = sTypeName.Trim('.');
            }
            return sTypeName;
        }
    }
}
