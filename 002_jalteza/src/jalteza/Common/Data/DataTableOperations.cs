/*
 * Runs a text query on the client's DbConnection and loads all result rows into a new DataTable.
 * Both the object-parameter interface method and the public dictionary overload use one shared
 * routine.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using jalteza.Common.Data.Extensions;
using jalteza.Common.DataAccess;

namespace jalteza.Common.Data
{
    internal class DataTableOperations : IGetDataTable
    {
        private readonly IClientContext _clientContext;

        public DataTableOperations(IClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        /// <summary>
        /// Explicit implementation, so this object overload can only be reached through
        /// IGetDataTable.
        /// </summary>
        DataTable IGetDataTable.GetDataTable(String query, object parameterValues)
        {
            return GetTable(query, parameterValues);
        }

        public DataTable GetDataTable(String query, Dictionary<string, object> parameterValues)
        {
            return GetTable(query, parameterValues);
        }

        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        private DataTable GetTable(String query, Object parameterValues)
        {
            try
            {
                using (new OpenConnectionContainer(_clientContext.DbConnection))
                using (var command = _clientContext.DbConnection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = query;

                    if (parameterValues != null)
                    {
                        // The type test sends dictionaries to the dictionary overload of
                        // AppendParameters and any other non-null object to the object overload;
                        // null adds no parameters.
                        if (parameterValues is Dictionary<string, object>)
                        {
                            command.AppendParameters(parameterValues as Dictionary<string, object>);
                        }
                        else
                        {
                            command.AppendParameters(parameterValues);
                        }
                    }

                    using (var reader = command.ExecuteReader())
                    {
                        var result = new DataTable();
                        // If Load fails, the partly filled table is disposed before the exception
                        // moves on, so only a fully loaded table leaves this method.
                        try
                        {
                            result.Load(reader);
                        }
                        catch
                        {
                            result.Dispose();
                            throw;
                        }

                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including connection and parameter errors, is rethrown as a plain
                // Exception whose message is the original ex.ToString(), so callers get that text
                // rather than the original exception type.
                throw new Exception(ex.ToString());
            }
        }

    }
}
