/*
 * Provides a client context that works directly on a SQL Server connection rather than through ERP
 * services. The constructor opens the main connection at once. The event log and the client id
 * come from factories that run on first access, and their results are cached. ERP-specific calls
 * throw NotSupportedException, and PropertyManager is null. CreateCopy builds a sibling context
 * with its own connection: the logging-source variant also opens a separate logging connection and
 * hands it to IPlatformEvents, while the logger variant shares the caller's logger without owning
 * it. Dispose releases the connections and, when this context owns it and it was created, the
 * event log.
 */
using jalteza.Common.CommonMethod.Interfaces;
using jalteza.Common.DataAccess;
using jalteza.Common.Events;
using jalteza.Common.Licensing;
using jalteza.Common.Mail;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Data.SqlClient;

namespace jalteza.Common
{
    internal sealed class NoErpClientContext: ClientContext
    {
        private readonly string _connectionString;
        private readonly Func<IClientContext, short> _clientIdFactory;
        private readonly Lazy<IEventLog> _eventLogLazy;
        private readonly Lazy<short> _clientIdLazy;
        private DbConnection _loggingConnection;
        private bool _ownsEventLog = true;

        /// <summary>
        /// Without a client id factory, reading ClientId throws NotSupportedException, and copies
        /// inherit that factory and behave the same way.
        /// </summary>
        public NoErpClientContext(Modules module, string connectionString, string assemblyPath, Func<IClientContext, IEventLog> eventLogFactory)
            : this(module, connectionString, assemblyPath, eventLogFactory, c => throw new NotSupportedException())
        {
        }

        public NoErpClientContext(
            Modules module,
            string connectionString,
            string assemblyPath,
            Func<IClientContext, IEventLog> eventLogFactory,
            Func<IClientContext, short> clientIdFactory)
            : base(module)
        {
            _connectionString = connectionString;
            // Opening here makes a bad connection string fail the constructor. The connection
            // belongs to this context and is closed in Dispose.
            DbConnection = CreateOpenConnection();
            AssemblyPath = assemblyPath;
            // The factory receives this context but runs only on the first EventLog read, after
            // construction has finished.
            _eventLogLazy = new Lazy<IEventLog>(() => eventLogFactory(this));
            _clientIdFactory = clientIdFactory;
            _clientIdLazy = new Lazy<short>(() => _clientIdFactory(this));
        }

        /// <summary>
        /// On failure the half-made connection is disposed before the exception is rethrown, so the
        /// caller gets either an open connection or the exception.
        /// </summary>
        private DbConnection CreateOpenConnection()
        {
            SqlConnection result = null;
            try
            {
                result = new SqlConnection(_connectionString);
                result.Open();
            }
            catch
            {
                result?.Dispose();
                throw;
            }
            return result;
        }

        public override short ClientId
        {
            get
            {
                return _clientIdLazy.Value;
            }
        }

        public override DbConnection DbConnection { get; }

        public override IEventLog EventLog
        {
            get
            {
                return _eventLogLazy.Value;
            }
            protected set
            {
                // drop this, because it is a lazy and the backend field is never used
            }
        }

        public override ClientPropertyManager PropertyManager
        {
            get
            {
                // This is always null here, so code using this context must not rely on a property
                // manager.
                return null;
            }
        }

        public override string AssemblyPath { get; }

        public override bool CheckLicense(License license, bool isBatchJob)
        {
            throw new NotSupportedException();
        }

        public override IClientContext CreateCopy(Modules module, string loggingSource)
        {
            // Each copy opens its own main connection, and its logging connection is opened only
            // when the copy first reads EventLog.
            return new NoErpClientContext(
                module,
                _connectionString,
                AssemblyPath,
                (c) => CreateEventLogForCopy(c as NoErpClientContext, loggingSource),
                _clientIdFactory);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        private static IEventLog CreateEventLogForCopy(NoErpClientContext clientContext, string loggingSource)
        {
            if (clientContext == null)
            {
                throw new ArgumentNullException(nameof(clientContext));
            }

            clientContext._loggingConnection = clientContext.CreateOpenConnection();
            clientContext.IocContainer.Resolve<IPlatformEvents>().DbConnection = clientContext._loggingConnection;

            var result = new EventLog(clientContext) { Source = loggingSource };
            return result;
        }

        /// <summary>
        /// The given logger is shared and not owned, so Dispose on the copy leaves it undisposed.
        /// </summary>
        public override IClientContext CreateCopy(Modules module, IEventLog logger)
        {
            // The copy still opens and disposes its own database connection; only the logger is
            // shared.
            return new NoErpClientContext(module, _connectionString, AssemblyPath, (_) => logger, _clientIdFactory) { _ownsEventLog = false };
        }

        public override IErpCommonMethodResult ExecuteErpCommonMethod(string token, string method, string property, Dictionary<string, object> parameters)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first, then both connections are closed. The event log is
            // disposed only if this context owns it and it was created, so a lazy log that was
            // never read is not built just to be disposed.
            base.Dispose(disposing);

            if (disposing)
            {
                if (DbConnection != null)
                {
                    DbConnection.Dispose();
                }

                if (_loggingConnection != null)
                {
                    _loggingConnection.Dispose();
                    _loggingConnection = null;
                }

                if (_ownsEventLog && _eventLogLazy.IsValueCreated)
                {
                    (_eventLogLazy.Value as IDisposable)?.Dispose();
                }
            }
        }
    }
}
