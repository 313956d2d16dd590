/*
 * Contract for a connection source that exposes data source and database names and creates
 * OpenConnectionContainer instances.
 */
using System.Diagnostics.CodeAnalysis;
using jalteza.Common.DataAccess;

namespace jalteza.Common.Data.Contracts
{
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    internal interface IDbConnectionFactory
    {
        OpenConnectionContainer CreateContainer();

        string DataSource { get; }

        string Database { get; }
    }
}
