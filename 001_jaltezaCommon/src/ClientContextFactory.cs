/*
 * Creates client contexts: both overloads pass their arguments unchanged to a new
 * NoErpClientContext and return it typed as IClientContext, so callers never name the concrete
 * class.
 */
using jalteza.Common.Events;
using System;

namespace jalteza.Common
{
    public static class ClientContextFactory
    {
        public static IClientContext Create(Modules module,
            string connectionString,
            string assemblyPath,
            Func<IClientContext, IEventLog> eventLogFactory)
        {
            return new NoErpClientContext(module, connectionString, assemblyPath, eventLogFactory);
        }

        /// <summary>
        /// Differs only by also forwarding clientIdFactory to the constructor.
        /// </summary>
        public static IClientContext Create(Modules module,
            string connectionString,
            string assemblyPath,
            Func<IClientContext, IEventLog> eventLogFactory,
            Func<IClientContext, short> clientIdFactory)
        {
            return new NoErpClientContext(module, connectionString, assemblyPath, eventLogFactory, clientIdFactory);
        }
    }
}
