using System;
using System.Data.Common;

namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// A container that provides a open <see cref="DbConnection"/> if the given connection was opened.
    /// </summary>
    public class OpenConnectionContainer : IDisposable
    {
        private readonly DbConnection _dbConnection;
        /// <summary>
        /// Records whether the caller had already opened the connection, so Dispose closes only a
        /// connection opened here.
        /// </summary>
        private readonly bool _wasOpen;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenConnectionContainer"/>.
        /// </summary>
        /// <param name="dbConnection">The <see cref="DbConnection"/>.</param>
        public OpenConnectionContainer(DbConnection dbConnection)
        {
            _dbConnection = dbConnection;

            // Any state other than Open leads to Open().
            if (_dbConnection.State == System.Data.ConnectionState.Open)
            {
                _wasOpen = true;
            }
            else
            {
                _dbConnection.Open();
            }
        }

        /// <summary>
        /// Creates a new <see cref="DbConnection"/> that is associated with the given connection.
        /// </summary>
        /// <returns>A new <see cref="DbConnection"/> instance that is associated with the given connection.</returns>
        public DbCommand CreateCommand()
        {
            // Commands use the shared connection; the container does not track or dispose them.
            return _dbConnection.CreateCommand();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
        }

        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }

            if (disposing)
            {
                // A connection the caller had open stays open after Dispose.
                if (!_wasOpen && _dbConnection != null && _dbConnection.State != System.Data.ConnectionState.Closed)
                    _dbConnection.Close();
            }

            _disposed = true;
        }
    }
}
