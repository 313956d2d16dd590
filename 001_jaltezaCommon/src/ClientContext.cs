namespace jalteza.Common
{
    using jalteza.Common.CommonMethod;
    using jalteza.Common.CommonMethod.Interfaces;
    using jalteza.Common.Composition;
    using jalteza.Common.DataAccess;
    using jalteza.Common.Events;
    using jalteza.Common.Licensing;
    using System;
    using System.Collections.Generic;
    using System.Data.Common;

    /// <summary>
    /// An abstract client contect
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class ClientContext : IClientContext, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// The ioc container lazy
        /// </summary>
        private readonly Lazy<IIocContainer> _iocContainerLazy;

        /// <summary>
        /// The data context lazy
        /// </summary>
        private Lazy<IDataContext> _dataContextLazy;

        /// <summary>
        /// Wird auf True gesetzt, sobald der Container freigegeben wird, um doppelte Freigabe zu vermeiden.
        /// </summary>
        private bool _disposed;

        #endregion Private Fields

        #region Implements

        /// <summary>
        /// Gibt die Client-ID zurück
        /// </summary>
        public abstract short ClientId { get; }

        /// <summary>
        /// Gibt den Benutzernnamen zurück
        /// </summary>
        public virtual string UserName => null;

        /// <summary>
        /// Gibt die Datenbankverbindung zurück
        /// </summary>
        public abstract DbConnection DbConnection { get; }

        /// <summary>
        /// Gibt eine Referenz auf den Eventlogger zurück
        /// </summary>
        public abstract IEventLog EventLog { get; protected set; }

        /// <summary>
        /// Gibt eine Refrenz auf den Property-Manager zurück
        /// </summary>
        public abstract ClientPropertyManager PropertyManager { get; }

        /// <summary>
        /// The <see cref="IDataContext"/>
        /// </summary>
        public IDataContext DataContext => _dataContextLazy.Value;

        /// <summary>
        /// The <see cref="IIocContainer"/>
        /// </summary>
        public IIocContainer IocContainer => _iocContainerLazy.Value;

        /// <summary>
        /// Gibt den Pfad der ausführbaren Datei zurück
        /// </summary>
        public abstract string AssemblyPath { get; }

        #endregion Implements

        #region Public Methods

        /// <summary>
        /// Returns true if the given license is valid for this client
        /// </summary>
        /// <param name="license"></param>
        /// <returns></returns>
        public abstract bool CheckLicense(License license, bool isBatchJob);

        /// <summary>
        /// Executes an ERP common method immidetly
        /// </summary>
        /// <param name="token">Tokenname in der .xml</param>
        /// <param name="method">Der Methodenname</param>
        /// <param name="property">Der Propertyname</param>
        /// <param name="parameters">Parameter</param>
        /// <returns><see cref="IErpCommonMethodResult"/></returns>
        public abstract IErpCommonMethodResult ExecuteErpCommonMethod(string token, string method, string property, Dictionary<string, object> parameters);

        /// <summary>
        /// Executes a common method immediately
        /// </summary>
        /// <param name="token">The token name in the .xml</param>
        /// <param name="method">The method name</param>
        /// <param name="property">The property name</param>
        /// <param name="cancelable">Set this to true if the command can be canceled</param>
        /// <param name="parameter">A optional anonymous parameter or class that contains the parameters</param>
        /// <returns><see cref="ICommonMethodResult"/></returns>
        public ICommonMethodResult ExecuteCommonMethod(string token, string method, string property, bool cancelable, object parameter)
        {
            // A fresh context is built for every call, so cancel state from one call never carries
            // into the next.
            var context = new CommonMethodContext(DbConnection, ClientId, cancelable, parameter);

            // Stays null unless the handler writes a message.
            string message = null;
            // The handler may replace the context and fill the message through the ref arguments,
            // so both are read only after it returns.
            var success = new CommonMethodsHandler(this)
                        .ExecCommonMethod(ref context, token, method, property, AssemblyPath, ref message);

            // Cancelable and Cancel come from the context after execution, so they report the
            // handler's final state. The caller's own parameter object is handed back unchanged as
            // a reference.
            return new CommonMethodResult()
            {
                HasError = !success,
                Message = message,
                Parameter = parameter,
                Cancelable = context.Cancelable,
                Cancel = context.Cancel
            };
        }

        /// <summary>
        /// Creates a copy of the current client context
        /// </summary>
        /// <param name="module">The <see cref="Modules"/></param>
        /// <param name="loggingSource">A string indicating the source of the logging entries written to database</param>
        /// <returns><see cref="IClientContext"/></returns>
        public abstract IClientContext CreateCopy(Modules module, string loggingSource);

        /// <summary>
        /// Creates a copy of the current client context
        /// </summary>
        /// <param name="module">The <see cref="Modules"/></param>
        /// <param name="logger">An external logger</param>
        /// <returns></returns>
        public abstract IClientContext CreateCopy(Modules module, IEventLog logger);

        #endregion Public Methods

        #region Protected Constructors

        /// <summary>
        /// Initializes new instance of the <see cref="ClientContext"/> class.
        /// </summary>
        protected ClientContext(Modules module)
        {
            // Both lazies capture this but run nothing here. The container factory and the resolve
            // happen on first access, after derived constructors have finished. The data context
            // resolves through IocContainer, so its first access also creates the container. Lazy
            // defaults to thread-safe creation, so concurrent first access yields one instance.
            ModuleId = module;

            // Create ioc container
            _iocContainerLazy = new Lazy<IIocContainer>(() => IocFactory.GetIocContainer(this));

            // Data Context vorbereiten
            _dataContextLazy = new Lazy<IDataContext>(() => IocContainer.Resolve<IDataContext>());
        }

        /// <summary>
        /// Gibt die Modul-ID zurück
        /// </summary>
        public Modules ModuleId { get; }

        #endregion Protected Constructors

        #region IDisposable

        /// <inheritdoc/>
        public void Dispose()
        {
            // Passing true releases managed objects such as the container.
            Dispose(true);
            // After a full dispose, a finalizer has nothing left to do, so finalization is
            // skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The dispose method that does the actual work of freeing all unmanaged resources
        /// used by the object.
        /// </summary>
        /// <param name="disposing">Wenn true können auch managed objects freigegeben werden, wenn false wurde der Destruktor aufgerufen</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so the container is released at most once.
            if (_disposed)
                return;

            // The flag is set before any cleanup, so a call that fails partway is not retried by a
            // later call.
            _disposed = true;

            // A false value means the call comes from finalization, where managed objects like the
            // container must not be touched.
            if (!disposing)
                return;

            // Container freigeben
            IocContainer?.Dispose();
        }

        #endregion IDisposable
    } // class
} // namespace
