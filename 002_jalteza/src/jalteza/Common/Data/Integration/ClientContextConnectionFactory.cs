/*
 * Presents the client context's database connection as a connection factory. It parses the
 * connection string once, at construction, to report the server and database names.
 */
using jalteza.Common.Data.Contracts;
using jalteza.Common.DataAccess;
using System.Data.SqlClient;

// ReSharper disable once CheckNamespace
namespace jalteza.Common.Data.Integration
{
    internal class ClientContextConnectionFactory : IDbConnectionFactory
    {
        private readonly IClientContext _clientContext;

        public ClientContextConnectionFactory(IClientContext clientContext)
        {
            _clientContext = clientContext;

            var builder = new SqlConnectionStringBuilder(_clientContext.DbConnection.ConnectionString);

            DataSource = builder.DataSource;
            Database = builder.InitialCatalog;
        }

        /// <summary>
        /// Each call passes the context's existing DbConnection to a new container.
        /// </summary>
        public OpenConnectionContainer CreateContainer()
        {
            return new OpenConnectionContainer(_clientContext.DbConnection);
        }

        public string DataSource { get; }
        public string Database { get; }
    }
}
