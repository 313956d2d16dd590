/*
 * Adapts the client context's event log to ILogger by forwarding each LogError call with its
 * arguments unchanged. EventLog is read from the context on every call and is never stored.
 */
using jalteza.Common.Data.Contracts;
using System;

namespace jalteza.Common.Data.Integration
{
    internal class ClientContextLoggerWrapper : ILogger
    {
        private readonly IClientContext _clientContext;

        public ClientContextLoggerWrapper(IClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        public void LogError(string source, string reference, string description, Exception exception)
        {
            _clientContext.EventLog.LogError(source, reference, description, exception);
        }
    }
}
