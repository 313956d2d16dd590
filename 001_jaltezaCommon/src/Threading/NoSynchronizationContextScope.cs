using System;
using System.Threading;

namespace jalteza.Common.Threading
{
    /// <summary>
    /// Clears the current synchronisation context until disposed, so awaits inside the scope do not
    /// resume on the caller's context.
    /// </summary>
    public static class NoSynchronizationContextScope
    {
        /// <summary>
        /// Clears the context; disposing the result restores it.
        /// </summary>
        public static IDisposable Enter()
        {
            var scope = new Scope(SynchronizationContext.Current);
            SynchronizationContext.SetSynchronizationContext(null);
            return scope;
        }

        private sealed class Scope : IDisposable
        {
            private readonly SynchronizationContext _synchronizationContext;

            public Scope(SynchronizationContext synchronizationContext)
            {
                _synchronizationContext = synchronizationContext;
            }

            public void Dispose()
            {
                SynchronizationContext.SetSynchronizationContext(_synchronizationContext);
            }
        }
    }
}
