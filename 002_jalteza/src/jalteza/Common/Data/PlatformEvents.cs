/*
 * Base class for writing event log entries. Subclasses implement the seven-argument WriteEvent,
 * and the shorter overloads all feed into it. The Exception overload splits an exception into its
 * stack trace and message, or passes nulls when there is none. DbConnection uses an explicitly
 * assigned connection if there is one, and otherwise the client context's connection.
 * GetCallingAssembly lets subclasses find which assembly requested the event.
 */
using jalteza.Common.DataAccess;
using jalteza.Common.Events;
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace jalteza.Common.Data
{
    abstract class PlatformEvents : IPlatformEvents
    {
        protected readonly IDatabaseUtilities DatabaseUtilities;
        private DbConnection _dbConnection;

        protected PlatformEvents(IClientContext clientContext, IDatabaseUtilities databaseUtilities)
        {
            ClientContext = clientContext;
            DatabaseUtilities = databaseUtilities;
        }

        protected IClientContext ClientContext { get; }

        /// <summary>
        /// Reading falls back to ClientContext.DbConnection whenever no connection has been
        /// assigned, so assigning null restores that fallback.
        /// </summary>
        public DbConnection DbConnection
        {
            get => _dbConnection ?? ClientContext.DbConnection;
            set => _dbConnection = value;
        }

        public abstract int WriteEvent(EventLogSeverityType type, string source, string reference, string description,
            Modules module, string stackTrace, string exceptionMessage);

        public int WriteEvent(EventLogSeverityType type, string source, string reference, string description,
            Modules module)
        {
            // The null binds to the Exception overload, since that is the only six-argument one.
            // That overload then writes a null stack trace and message.
            return WriteEvent(type, source, reference, description, module, null);
        }

        public int WriteEvent(EventLogSeverityType type, string source, string reference, string description,
            Modules module, Exception ex)
        {
            // With an exception, its StackTrace and Message fill the last two arguments. Without
            // one, both are null.
            return ex != null
                ? WriteEvent(type, source, reference, description, module, ex.StackTrace, ex.Message)
                : WriteEvent(type, source, reference, description, module, null, null);
        }


        /// <summary>
        /// Get assembly of calling code
        /// </summary>
        /// <returns>The calling assembly.</returns>
        /// <remarks>
        /// Partly taken from:
        ///  - https://stackoverflow.com/a/1237394/3377960
        ///  - https://stackoverflow.com/a/15251429/3377960
        /// and upgraded to compile with our C# version (without type inference generic params)
        /// </remarks>
        protected System.Reflection.Assembly GetCallingAssembly()
        {
            // Walks the current call stack from the innermost frame outward. It drops frames whose
            // method has no reflected type, and frames belonging to the logging types listed
            // below. It returns the assembly of the first remaining frame, or null if none
            // remains, so the result points at the code that asked for the event rather than the
            // logging layer.
            return new StackTrace().GetFrames()
                .Select(frame => 
                    new { frame, method = frame.GetMethod() })
                .Select(a =>
                    new { a.frame, a.method, fullName = a.method.ReflectedType?.FullName })
                .Where(a =>
                    a.fullName != null &&
                    a.fullName != "jalteza.Common.DataAccess.PlatformEvents" &&
                    a.fullName != "jalteza.Common.Data.PlatformEvents" &&      //base class .Net 4.8
                    a.fullName != "jalteza.Common.Data.Sql.PlatformEvents" &&  // .Net 5.0
                    a.fullName != "jalteza.Common.Events.EventLog" &&          // .Net 5.0 extension class
                    a.fullName != "jalteza.Common.Events.EventLogBase" &&
                    a.fullName != "jalteza.Common.EventLogExtensions" &&
                    a.fullName != "jalteza.Common.Response.EventLogExtensions")
                .Select(a => a.method)
                .Select(m => m.ReflectedType?.Assembly)
                .FirstOrDefault();
        }
    }
}
