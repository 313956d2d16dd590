/*
 * Writes one event row to LBSysEvents and returns the identity of the new row. First, the name and
 * version of the calling assembly are read. For a DataAccessClientContext, that name can also
 * override the module the caller passed. If the lookup throws, the exception goes to the event log
 * and the insert still runs, with an empty namespace and version. The insert uses the DbConnection
 * and DatabaseUtilities from the base class. Each text value is cut with Left to its column's
 * length, which GetColumnMaxLength looks up again on every call.
 */
namespace jalteza.Common.Data.Sql
{
    using jalteza.Common.DataAccess;
    using jalteza.Common.DataAccess.Extensions;
    using jalteza.Common.Events;
    using System;
    using System.Data;
    using System.Data.Common;

    internal class PlatformEvents : Data.PlatformEvents
    {
        public PlatformEvents(IClientContext clientContext, jalteza.Common.DataAccess.IDatabaseUtilities databaseUtilities)
        : base(clientContext, databaseUtilities)
        {
        }

        /// <summary>
        /// Returns the id from SCOPE_IDENTITY, or 0 when the scalar does not come back as a
        /// decimal.
        /// </summary>
        public override int WriteEvent(EventLogSeverityType type, string source, string reference, string description, Modules module, string stackTrace, string exceptionMessage)
        {
            // Both start empty so the insert has values for Namespace and Version even if the
            // assembly lookup fails.
            var version = string.Empty;
            var nameSpace = string.Empty;
            try
            {
                var callingAssembly = GetCallingAssembly();
                version = callingAssembly.GetName().Version.ToString();
                nameSpace = callingAssembly.GetName().Name;
                // The module is rewritten only for this context type. In other contexts the
                // caller's module is stored unchanged.
                if (this.ClientContext is DataAccessClientContext)
                {
                    // The checks run in order and the first keyword found wins. For example, a
                    // lowercased name containing both "ebay" and "shop" gives EBAY, because "ebay"
                    // is tested before "shop". If no keyword matches, the passed module is kept.
                    if (nameSpace.ToLower().Contains("custom"))
                    {
                        module = Modules.CUSTOM;
                    }
                    else if (nameSpace.ToLower().Contains("ebay"))
                    {
                        module = Modules.EBAY;
                    }
                    else if (nameSpace.ToLower().Contains("amazon"))
                    {
                        module = Modules.AMAZON;
                    }
                    else if (nameSpace.ToLower().Contains("psp"))
                    {
                        module = Modules.PSP;
                    }
                    else if (nameSpace.ToLower().Contains("meinpaket"))
                    {
                        module = Modules.MEINPAKET;
                    }
                    else if (nameSpace.ToLower().Contains("basis"))
                    {
                        module = Modules.BASE;
                    }
                    else if (nameSpace.ToLower().Contains("return"))
                    {
                        module = Modules.RETOURE;
                    }
                    else if (nameSpace.ToLower().Contains("mailmanagement"))
                    {
                        module = Modules.MAILMANAGEMENT;
                    }
                    else if (nameSpace.ToLower().Contains("sml"))
                    {
                        module = Modules.SML;
                    }
                    else if (nameSpace.ToLower().Contains("motors"))
                    {
                        module = Modules.MOTORS;
                    }
                    else if (nameSpace.ToLower().Contains("etikettendruck"))
                    {
                        module = Modules.ETIKETTENDRUCK;
                    }
                    else if (nameSpace.ToLower().Contains("shop"))
                    {
                        module = Modules.SHOP;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown. The module may already be changed, and
                // the version or namespace may already be set, depending on where the throw
                // happened.
                EventLog.WriteToEventLog(ex);
            }

            using (new OpenConnectionContainer(this.DbConnection))
            {
                using (var cmd = this.DbConnection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // SELECT SCOPE_IDENTITY() returns the identity created by this INSERT in the
                    // same scope. SQL Server returns it as a numeric value, so it arrives as a
                    // decimal.
                    cmd.CommandText = $"INSERT INTO LBSysEvents(Mandant, Type, Time, Modul, Source, Reference, Description, StackTrace, ExceptionMessage, Namespace, Version) VALUES (@Mandant,@Type,@Time,@Modul,@Source,@Reference,@Description, @StackTrace, @ExceptionMessage, @Namespace, @Version); SELECT SCOPE_IDENTITY()";
                    cmd.AppendInt32Parameter("Mandant", (int)ClientContext.ClientId);
                    cmd.AppendInt32Parameter("Type", Convert.ToInt32(type));
                    // The local time of the process is stored, not UTC.
                    cmd.AppendDateParameter("Time", DateTime.Now);
                    // The module enum becomes its name through Converter.GetModuleName before it
                    // is cut to the column length.
                    cmd.AppendAnsiStringParameter("Modul", Common.Converter.GetModuleName(module).Left(this.DatabaseUtilities.GetColumnMaxLength("LBSysEvents", "Modul")));
                    cmd.AppendAnsiStringParameter("Source", source.Left(this.DatabaseUtilities.GetColumnMaxLength("LBSysEvents", "Source")));
                    cmd.AppendAnsiStringParameter("Reference", reference.Left(this.DatabaseUtilities.GetColumnMaxLength("LBSysEvents", "Reference")));
                    cmd.AppendAnsiStringParameter("Description", description.Left(this.DatabaseUtilities.GetColumnMaxLength("LBSysEvents", "Description")));
                    cmd.AppendAnsiStringParameter("StackTrace", stackTrace.Left(this.DatabaseUtilities.GetColumnMaxLength("LBSysEvents", "StackTrace")));
                    cmd.AppendAnsiStringParameter("ExceptionMessage", exceptionMessage.Left(this.DatabaseUtilities.GetColumnMaxLength("LBSysEvents", "ExceptionMessage")));
                    cmd.AppendAnsiStringParameter("Namespace", nameSpace.Left(this.DatabaseUtilities.GetColumnMaxLength("LBSysEvents", "Namespace")));
                    cmd.AppendAnsiStringParameter("Version", version.Left(this.DatabaseUtilities.GetColumnMaxLength("LBSysEvents", "Version")));
                    // The "as decimal?" cast yields null for DBNull or any non-decimal result.
                    // GetValueOrDefault turns that null into 0 before the cast to int.
                    return (int)(cmd.ExecuteScalar() as decimal?).GetValueOrDefault();
                }
            }
        }
    }
}
