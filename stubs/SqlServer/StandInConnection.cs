// Stands in for Microsoft SQL Server: the connection (System.Data.SqlClient.SqlConnection's role),
// over a SQLite database file through Mono.Data.Sqlite, with TransactionScope enlistment.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Transactions;
using IsolationLevel = System.Data.IsolationLevel;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>Error raised by the stand-in database (the role of SqlException).</summary>
    public sealed class StandInException : DbException
    {
        /// <summary>Creates the exception.</summary>
        public StandInException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A T-SQL speaking connection to a SQLite database file; connection string "Data Source=&lt;file&gt;".</summary>
    public sealed class StandInConnection : DbConnection
    {
        private string _connectionString = "";
        private string _file;
        private SqliteConnection _inner;
        private ConnectionState _state = ConnectionState.Closed;
        private Transaction _enlisted;
        private SqliteTransaction _enlistedTx;
        private bool _closePending;

        static StandInConnection() => StandInFunctions.Register();

        /// <summary>Creates a closed connection without a connection string.</summary>
        public StandInConnection() { }

        /// <summary>Creates a closed connection for "Data Source=&lt;file&gt;" (":memory:" for in-memory).</summary>
        public StandInConnection(string connectionString) { ConnectionString = connectionString; }

        internal SqliteConnection Inner => _inner;
        internal SqliteTransaction InnerTransaction => _enlistedTx ?? (CurrentTransaction?.IsActive == true ? CurrentTransaction.Inner : null);
        internal StandInTransaction CurrentTransaction;
        internal object LastIdentity;

        /// <inheritdoc />
        public override string ConnectionString
        {
            get => _connectionString;
            set
            {
                _connectionString = value ?? "";
                // Only the data source keys below are read, and any other keyword is accepted and
                // ignored, where SqlConnection rejects an unknown keyword with ArgumentException.
                var b = new DbConnectionStringBuilder { ConnectionString = _connectionString };
                _file = null;
                foreach (var key in new[] { "Data Source", "DataSource", "Server", "Filename", "AttachDbFilename" })
                    if (b.TryGetValue(key, out var v)) { _file = Convert.ToString(v); break; }
            }
        }

        /// <summary>True for an in-memory database (it lives as long as this object is not disposed).</summary>
        public bool IsInMemory => string.IsNullOrEmpty(_file) || _file == ":memory:";

        /// <inheritdoc />
        public override string Database => "main";

        /// <inheritdoc />
        public override string DataSource => _file;

        /// <inheritdoc />
        public override string ServerVersion => "15.00.2000 (SQLite " + (_inner?.ServerVersion ?? "") + ")";

        /// <inheritdoc />
        public override ConnectionState State => _state;

        /// <inheritdoc />
        public override void ChangeDatabase(string databaseName) { }

        /// <inheritdoc />
        public override void Open()
        {
            if (_state == ConnectionState.Open) throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            if (_inner == null)
            {
                // A missing or empty data source opens an in-memory SQLite database here, while
                // SqlConnection throws InvalidOperationException when opened without a connection
                // string.
                var path = IsInMemory ? ":memory:" : _file;
                _inner = new SqliteConnection("Data Source=" + path + ";Version=3;Pooling=False;Enlist=N");
                _inner.Open();
                using (var cmd = _inner.CreateCommand())
                {
                    cmd.CommandText = (IsInMemory ? "" : "PRAGMA journal_mode=WAL;") + "PRAGMA busy_timeout=15000; PRAGMA foreign_keys=ON;";
                    cmd.ExecuteNonQuery();
                }
            }
            _closePending = false;
            _state = ConnectionState.Open;
            // This enlists in the ambient transaction on every open, with no Enlist keyword to
            // turn it off as SqlConnection has.
            if (Transaction.Current != null && _enlisted == null) EnlistTransaction(Transaction.Current);
        }

        /// <inheritdoc />
        public override void Close()
        {
            if (_state == ConnectionState.Closed) return;
            _state = ConnectionState.Closed;
            if (CurrentTransaction?.IsActive == true) CurrentTransaction.Rollback();
            if (_enlisted != null) { _closePending = true; return; }
            if (!IsInMemory) CloseInner();
        }

        private void CloseInner()
        {
            _inner?.Dispose();
            _inner = null;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                if (_enlisted == null) CloseInner();
            }
            base.Dispose(disposing);
        }

        /// <summary>Joins an ambient System.Transactions transaction as a local SQLite transaction.</summary>
        public override void EnlistTransaction(Transaction transaction)
        {
            if (transaction == null || ReferenceEquals(transaction, _enlisted)) return;
            if (_enlisted != null) throw new InvalidOperationException("The connection is already enlisted in another transaction.");
            if (_inner == null) throw new InvalidOperationException("The connection must be open to enlist.");
            _enlistedTx = _inner.BeginTransaction();
            _enlisted = transaction;
            transaction.EnlistVolatile(new Enlistment(this), EnlistmentOptions.None);
        }

        private void EndEnlistment(bool commit)
        {
            try
            {
                if (_enlistedTx != null)
                {
                    if (commit) _enlistedTx.Commit(); else _enlistedTx.Rollback();
                }
            }
            finally
            {
                _enlistedTx = null;
                _enlisted = null;
                if (_closePending && !IsInMemory) CloseInner();
                _closePending = false;
            }
        }

        private sealed class Enlistment : IEnlistmentNotification
        {
            private readonly StandInConnection _c;
            public Enlistment(StandInConnection c) { _c = c; }
            public void Prepare(PreparingEnlistment e) => e.Prepared();
            public void Commit(System.Transactions.Enlistment e) { _c.EndEnlistment(true); e.Done(); }
            public void Rollback(System.Transactions.Enlistment e) { _c.EndEnlistment(false); e.Done(); }
            public void InDoubt(System.Transactions.Enlistment e) { _c.EndEnlistment(false); e.Done(); }
        }

        /// <inheritdoc />
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (_state != ConnectionState.Open) throw new InvalidOperationException("BeginTransaction requires an open connection.");
            if (InnerTransaction != null) throw new InvalidOperationException("SqlConnection does not support parallel transactions.");
            // The isolation level is only stored and reported back. The SQLite transaction is
            // begun without it, unlike SqlConnection, which applies it on the server.
            CurrentTransaction = new StandInTransaction(this, _inner.BeginTransaction(), isolationLevel);
            return CurrentTransaction;
        }

        /// <inheritdoc />
        protected override DbCommand CreateDbCommand() => new StandInCommand { Connection = this };

        /// <summary>Runs a T-SQL script (batches separated by GO lines).</summary>
        public void ExecuteScript(string script)
        {
            foreach (var batch in TSqlText.SplitGo(script))
                new StandInExecutor(this, null).RunBatch(batch);
        }
    }

    /// <summary>A local transaction on a stand-in connection.</summary>
    public sealed class StandInTransaction : DbTransaction
    {
        private readonly StandInConnection _connection;
        private readonly IsolationLevel _level;

        internal StandInTransaction(StandInConnection connection, SqliteTransaction inner, IsolationLevel level)
        {
            _connection = connection;
            Inner = inner;
            _level = level;
        }

        internal SqliteTransaction Inner { get; private set; }
        internal bool IsActive => Inner != null;

        /// <inheritdoc />
        public override IsolationLevel IsolationLevel => _level;

        /// <inheritdoc />
        protected override DbConnection DbConnection => _connection;

        /// <inheritdoc />
        public override void Commit()
        {
            if (Inner == null) throw new InvalidOperationException("This SqlTransaction has completed; it is no longer usable.");
            Inner.Commit();
            Inner = null;
        }

        /// <inheritdoc />
        public override void Rollback()
        {
            if (Inner == null) throw new InvalidOperationException("This SqlTransaction has completed; it is no longer usable.");
            Inner.Rollback();
            Inner = null;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && Inner != null) Rollback();
            base.Dispose(disposing);
        }
    }

    /// <summary>Creates stand-in databases with the ERP and add-on schema.</summary>
    public static class StandInDatabase
    {
        /// <summary>The connection string for a database file (":memory:" or null for in-memory).</summary>
        public static string ConnectionStringFor(string file) => "Data Source=" + (string.IsNullOrEmpty(file) ? ":memory:" : file);

        /// <summary>Creates a new database (replacing an existing file) with the ERP tables and the add-on's tables; returns it open.</summary>
        public static StandInConnection Create(string file)
        {
            if (!string.IsNullOrEmpty(file) && file != ":memory:")
                foreach (var f in new[] { file, file + "-wal", file + "-shm", file + "-journal" })
                    if (File.Exists(f)) File.Delete(f);
            var c = new StandInConnection(ConnectionStringFor(file));
            c.Open();
            ApplySchema(c);
            return c;
        }

        /// <summary>Opens a database file, creating it with the schema when it does not exist yet.</summary>
        public static StandInConnection OpenOrCreate(string file)
        {
            if (string.IsNullOrEmpty(file) || file == ":memory:" || !File.Exists(file)) return Create(file);
            var c = new StandInConnection(ConnectionStringFor(file));
            c.Open();
            return c;
        }

        /// <summary>Runs the embedded schema scripts (ErpTables.sql, then sql/*.sql in name order) on an open connection.</summary>
        public static void ApplySchema(StandInConnection connection)
        {
            var asm = typeof(StandInDatabase).Assembly;
            var names = asm.GetManifestResourceNames();
            foreach (var n in names.Where(x => x.StartsWith("SqlServerStandIn.Erp.", StringComparison.Ordinal)).OrderBy(x => x, StringComparer.Ordinal)
                .Concat(names.Where(x => x.StartsWith("SqlServerStandIn.AddOn.", StringComparison.Ordinal)).OrderBy(x => x, StringComparer.Ordinal)))
            {
                using (var s = asm.GetManifestResourceStream(n))
                using (var r = new StreamReader(s))
                    connection.ExecuteScript(r.ReadToEnd());
            }
        }
    }
}
