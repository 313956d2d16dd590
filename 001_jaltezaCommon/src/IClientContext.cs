using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.InteropServices;
using jalteza.Common.CommonMethod.Interfaces;
using jalteza.Common.DataAccess;
using jalteza.Common.Events;
using jalteza.Common.Licensing;
using jalteza.Common.Composition;

namespace jalteza.Common
{
    /// <summary>
    /// This interface defines the base operations for a client context.
    /// These include creation of a copy and executing common methods.
    /// Also it declares a method for a license check.
    /// </summary>
    [ComVisible(false)]
    public interface IClientContext : IDisposable
    {
        /// <summary>
        /// Working context for one tenant, user and module. It owns disposable resources, so the
        /// context that creates one must dispose it.
        /// </summary>
        short ClientId { get; }

        string UserName { get; }

        DbConnection DbConnection { get; }

        IDataContext DataContext { get; }
        
        IEventLog EventLog { get; }

        /// <summary>
        /// Reads per-tenant values keyed by ClientProperty.
        /// </summary>
        ClientPropertyManager PropertyManager { get; }

        IIocContainer IocContainer { get; }

        string AssemblyPath { get; }

        bool CheckLicense(License license, bool isBatchJob);

        IErpCommonMethodResult ExecuteErpCommonMethod(string token, string method, string property, Dictionary<string, object> parameters);

        ICommonMethodResult ExecuteCommonMethod(string token, string method, string property, bool cancelable, object parameter);

        Modules ModuleId { get; }

        /// <summary>
        /// Gives a context for another module on the same tenant. Each copy is itself disposable
        /// and must be disposed separately.
        /// </summary>
        IClientContext CreateCopy(Modules module, string loggingSource);

        IClientContext CreateCopy(Modules module, IEventLog logger);
    }
}
