/*
 * Adds a DataAccessClientContext for client 123 to the base fixture; Resolve reaches the context's
 * IoC container, and Dispose releases the context before the base fixture.
 */
using jalteza.Common;
using jalteza.Common.DataAccess;

namespace jalteza.Tests.Jobs
{
    /// <summary>A fresh stand-in database and a <see cref="DataAccessClientContext"/> over it.</summary>
    internal sealed class JobFixture : StandInDb
    {
        public const short Client = 123;

        public DataAccessClientContext Context { get; }

        public JobFixture(Modules module = Modules.None)
            : base("jobs-")
        {
            Context = new DataAccessClientContext(Client, Connection, module);
        }

        public T Resolve<T>() => Context.IocContainer.Resolve<T>();

        public override void Dispose()
        {
            // The context is disposed first because it was built over the base fixture's
            // Connection.
            Context.Dispose();
            base.Dispose();
        }
    }
}
