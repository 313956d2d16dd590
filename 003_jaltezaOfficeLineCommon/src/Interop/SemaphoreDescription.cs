using System;
using System.Runtime.InteropServices;
using jalteza.OfficeLine.Common.Tasks;

namespace jalteza.OfficeLine.Common.Interop
{
    /// <summary>
    /// Represents a semaphore description.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3CB15EBB-F61B-44D3-8311-93890634B09E")]
    public class SemaphoreDescription : ISemaphoreDescription
    {
        /// <summary>
        /// Stays null until Initialize runs; reading Name or Atom before then fails.
        /// </summary>
        private jalteza.OfficeLine.Common.Tasks.SemaphoreDescription _innerDescription;

        public SemaphoreDescription()
        {
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name => _innerDescription.Name;

        /// <summary>
        /// Gets the atom.
        /// </summary>
        /// <value>The atom.</value>
        public string Atom => _innerDescription.Atom;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="clientId">The client id.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="assemblyName">Name of the assembly.</param>
        public void Initialize(short clientId, string typeName, string methodName, string assemblyName)
        {
            // Replaces any earlier description, so calling Initialize again points the wrapper at
            // a new task job and client.
            _innerDescription = jalteza.OfficeLine.Common.Tasks.SemaphoreDescription.CreateForTaskJobAndClient(clientId, typeName, methodName, assemblyName);
        }
    }
}
