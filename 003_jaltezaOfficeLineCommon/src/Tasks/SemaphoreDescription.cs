/*
 * Builds the name and atom pair that identifies a semaphore for one task method. The name is
 * "assembly:type.method", so assembly A, type T and method M give "A:T.M". The atom narrows the
 * lock either to a client id or to the client's dataset name, so the same task can be locked per
 * client or per database.
 */
using jalteza.Common.Utilities;
using Sagede.OfficeLine.Engine;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Tasks
{
    [ComVisible(false)]
    public class SemaphoreDescription
    {
        private SemaphoreDescription(string name, string atom)
        {
            this.Name = name;
            this.Atom = atom;
        }

        public string Atom { get; set; }

        public string Name { get; set; }

        private static string CreateName(string typeName, string methodName, string assemblyName)
        {
            return assemblyName + ":" + typeName + "." + methodName;
        }

        internal static SemaphoreDescription CreateForTaskJobAndClient(short clientId, string typeName, string methodName, string assemblyName)
        {
            return new SemaphoreDescription(CreateName(typeName, methodName, assemblyName), clientId.ToString());
        }

        internal static SemaphoreDescription CreateForTaskJobAndDatabase(Mandant client, string typeName, string methodName, string assemblyName)
        {
            return new SemaphoreDescription(CreateName(typeName, methodName, assemblyName), client.DatasetName);
        }
    }
}
