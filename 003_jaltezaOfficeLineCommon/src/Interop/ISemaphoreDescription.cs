/*
 * A COM view of a semaphore's Name and Atom, which Initialize sets up from a client id and type,
 * method and assembly names.
 */
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("68233F9E-08E5-4597-8687-9B2086201585")]
    public interface ISemaphoreDescription
    {
        /// <summary>
        /// DispId 0 makes Name the COM default member.
        /// </summary>
        [DispId(0)]
        string Name { get; }

        [DispId(1)]
        string Atom { get; }

        [DispId(2)]
        void Initialize(short clientId, string typeName, string methodName, string assemblyName);

    }
}
