using System;
using System.Data.Common;
using System.IO;
using jalteza.Common.CommonMethod.Interfaces;
using jalteza.Common.Composition;
using jalteza.Common.Events;
using jalteza.Common.Licensing;

namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// Eine Mandantenverbindung, die von <see cref="IClientContext"/> erbt und für einfache Datenbankzugriffe innerhalb der Datenzugriffschicht erstellt wird.
    /// </summary>
    public sealed class DataAccessClientContext : ClientContext
    {
        /// <summary>
        /// True only while _eventLog is the log created in the constructor. Assigning a log through
        /// the setter leaves its ownership with the caller.
        /// </summary>
        private bool _ownesEventLog;
        private IEventLog _eventLog;
        
        /// <summary>
        /// Ursprungspfad der <see cref="IClientContext"/>. Für <see cref="DataAccessClientContext"/> im Grunde unerheblich, da keine
        /// Techniken verwendet werden, die auf einen Installationspfad angewiesen sind.
        /// </summary>
        public override string AssemblyPath
        {
            get
            {
                // A test path set on IocFactory takes precedence over the folder of this assembly.
                return IocFactory.TestAssemblyPath ?? Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
        }

        /// <summary>
        /// Gibt die Debitorennummer des Mandanten zurück.
        /// </summary>
        public override short ClientId { get; }

        /// <summary>
        /// Gibt die Datenbankverbindung des neuen Mandanten zurück.
        /// </summary>
        public override DbConnection DbConnection { get; }

        /// <summary>
        /// Gets the <see cref="IEventLog"/> of the current <see cref="ClientContext"/>.
        /// </summary>
        public override IEventLog EventLog
        {
            get
            {
                return _eventLog;
            }
            protected set
            {
                // Disposes the previous log only if this context created it; a log assigned from
                // outside is never disposed here.
                if (_ownesEventLog)
                {
                    (_eventLog as IDisposable)?.Dispose();
                }
                _eventLog = value;
                _ownesEventLog = false;
            }
        }

        /// <summary>
        /// Gets the <see cref="ClientPropertyManager"/> of the current <see cref="ClientContext"/>.
        /// </summary>
        public override ClientPropertyManager PropertyManager
        {
            get
            {
                // This context has no property manager; callers get null.
                return null;
            }
        }

        private bool _disposed;

        /// <summary>
        /// Konstruktor zum Aufbau einer Mandantenumgebung.
        /// </summary>
        /// <param name="clientId">Die Mandantennummer</param>
        /// <param name="connection">Die zu verwendende Datenbankverbindung</param>
        public DataAccessClientContext(short clientId, DbConnection connection) : this(clientId, connection, Modules.None)
        {
        }

        /// <inheritdoc cref="DataAccessClientContext.DataAccessClientContext(short,System.Data.Common.DbConnection)"/>
        /// <param name="clientId">Die Mandantennummer</param>
        /// <param name="connection">Die zu verwendende Datenbankverbindung</param>
        /// <param name="module"><see cref="Modules"/></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",Justification = "EventLog wird im Destructor mittels .Dispose bereinigt - CA überprüft wohl nur IDisposable Interfaces.")]
        public DataAccessClientContext(short clientId, DbConnection connection, Modules module)
            : base(module)
        {
            // Must be set before the EventLog is created, because its constructor copies ClientId
            // and DbConnection from this context.
            ClientId = clientId;
            DbConnection = connection;
            
            // Init log
            _eventLog = new EventLog(this, null);
            // The log created above gets no mail settings, so it never mails. Marking it owned
            // lets Dispose and the setter release it.
            _ownesEventLog = true;
        }

        /// <inheritdoc cref="ClientContext.CheckLicense"/>
        public override bool CheckLicense(License license, bool isBatchJob)
        {
            // This context does not support license checks or ERP methods; these calls always
            // throw.
            throw new InvalidOperationException();
        }

        /// <inheritdoc cref="ClientContext.ExecuteErpCommonMethod"/>
        public override IErpCommonMethodResult ExecuteErpCommonMethod(string token, string method, string property, System.Collections.Generic.Dictionary<string, object> parameters)
        {
            throw new InvalidOperationException();
        }
        /// <inheritdoc />
        public override IClientContext CreateCopy(Modules module, string loggingSource)
        {
            throw new NotSupportedException("Die Klasse DataAccessClientContext unterstützt das Erstellen von Kopien nicht.");
        }

        /// <inheritdoc />
        public override IClientContext CreateCopy(Modules module, IEventLog logger)
        {
            throw new NotSupportedException("Die Klasse DataAccessClientContext unterstützt das Erstellen von Kopien nicht.");
        }

        /// <inheritdoc cref="IDisposable.Dispose"/>
        protected override void Dispose(bool disposing)
        {
            // Runs on every call, repeated ones included, because it comes before the _disposed
            // check.
            base.Dispose(disposing);

            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // The log is released only on an explicit Dispose, and only if this context created
            // it.
            if (disposing && _ownesEventLog)
            {
                (_eventLog as IDisposable)?.Dispose();
            }
        }
    }
}
