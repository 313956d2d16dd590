/*
 * Static helpers for an Office Line client context. They run a SQL text query into a DataTable
 * with a numbered InternalId column, insert the first row of a DataTable into a table, read
 * installation paths from the registry and convert amounts into the system currency. They also
 * read localized texts from LBSysStrings, falling back to the client language and to a default
 * that is written back. Several helpers log failures to the context's event log, or swallow them,
 * and return null, false or a default; InsertTableRow lets its exceptions propagate.
 * ClientIsConnected is the only instance method.
 */
using jalteza.Common;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;
using jalteza.Common.Utilities;
using jalteza.OfficeLine.Common.Properties;
using System;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common
{
    [ComVisible(false)]
    public class Utilities
    {
        /// <summary>
        /// Returns the result for a select-statement in a <see cref="DataTable"/>
        /// </summary>
        /// <param name="clientContext">The client context.</param>
		/// <param name="sqlCommand">The string representation of an sql-statment.</param>
		/// <returns><see cref="DataTable"/> which contains the result of the sql-command.</returns>
        public static DataTable GetResultDataTable(IOfficeLineClientContext clientContext, Sagede.OfficeLine.Data.IGenericCommand sqlCommand)
        {
            // Any failure while opening, executing or mapping is logged with the SQL text and the
            // exception message, and null is returned, so callers must check for null.
            try
            {
                // The reader is fully consumed inside this scope, before the
                // OpenConnectionContainer is disposed.
                using (new OpenConnectionContainer(clientContext.DbConnection))
                {
                    using (var sqlHelperCommand = clientContext.DbConnection.CreateCommand())
                    {
                        sqlHelperCommand.CommandType = CommandType.Text;
                        // Only the command's DynamicSql text is used; it runs as plain text with
                        // no parameters added.
                        sqlHelperCommand.CommandText = sqlCommand.DynamicSql;
                        using (var dbDataReader = sqlHelperCommand.ExecuteReader())
                        {
                            return MapReaderToTable(dbDataReader);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                clientContext.EventLog.LogError("GetResultDataTable", string.Format(Resources.MessageDatabaseQueryError, GetGenericCommandErrorMessage(sqlCommand.DynamicSql, exception)), exception);
                return null;
            }
        }

        private static DataTable MapReaderToTable(System.Data.Common.DbDataReader reader)
        {
            // Columns are created from the reader's names and field types before Load, so the
            // table mirrors the query's columns and types even for an empty result.
            var table = new DataTable();
            try
            {
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(new DataColumn(reader.GetName(i), reader.GetFieldType(i)));
                }

                table.Load(reader);

                // InternalId numbers the rows from 1 in load order, so three rows get 1, 2 and 3.
                // If the query already returns an InternalId column, Add throws
                // DuplicateNameException, the table is disposed and GetResultDataTable logs the
                // error and returns null.
                var column = new DataColumn();
                try
                {
                    column.DataType = typeof(int);
                    column.ColumnName = "InternalId";
                    table.Columns.Add(column);

                    for (var i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i]["InternalId"] = i + 1;
                    }

                    return table;
                }
                catch
                {
                    // Disposes whatever was built before rethrowing, since the caller never
                    // receives the object when this fails.
                    column.Dispose();
                    throw;
                }
            }
            catch
            {
                table.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Gets the registry path to the Office Line root directory.
        /// </summary>
        /// <returns>The registry path to the Office Line root directory.</returns>
        public static string GetOfficeLinePath()
        {
            var path = (string)RegistryManager.GetValue(OperatingSystemManager.GetSystemType() == SystemTypes.Wow64 ? @"HKEY_LOCAL_MACHINE\SOFTWARE\Sage\Office Line\9.0" : @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Sage\Office Line\9.0", "Root");
            // Trailing backslashes are removed so that GetOfficeLineSharedPath can append
            // "\Shared" with exactly one separator.
            return path.TrimEnd('\\');
        }

        /// <summary>
        /// Gets the registry path to the Office Line shared directory.
        /// </summary>
        /// <returns>The registry path to the Office Line shared directory.</returns>
        public static string GetOfficeLineSharedPath()
        {
            return GetOfficeLinePath() + @"\Shared";
        }

        public bool ClientIsConnected(OfficeLineClientContext clientContext)
        {
            try
            {
                // Any exception, such as a failed connection, is treated as not connected and
                // returns false without logging.
                var lookupResult = clientContext.DbConnection.LookupExists("Wert", "KHKMandanten", string.Format("Mandant = {0} AND Eigenschaft = 1", clientContext.ClientId));
                return lookupResult;
            }
            catch
            {
                return false;
            }
        }

        private static void LogError(IOfficeLineClientContext clientContext, string reference, string description, Exception exception)
        {
            // Thin wrapper used by GetString to write an error to the context's event log;
            // exception may be null.
            clientContext.EventLog.LogError(reference, description, exception);
        }

        public static void InsertTableRow(OfficeLineClientContext clientContext, string tablename, DataTable table, System.Collections.Generic.List<string> exclusionList)
        {
            // Column names and @-placeholders are collected here with a leading ", " that is cut
            // off with Substring(2) when the statement is built.
            string strArgumentFields = "";
            string strValueFields = "";

            using (new OpenConnectionContainer(clientContext.DbConnection))
            {
                using (var cmd = clientContext.DbConnection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    foreach (DataColumn column in table.Columns)
                    {
                        // exclusionList must not be null; columns named in it are left out of the
                        // INSERT.
                        if (!exclusionList.Contains(column.ColumnName))
                        {
                            // Comparing the parameter count before and after the type switch shows
                            // whether this column got a parameter.
                            var parameterCount = cmd.Parameters.Count;

                            // Only the first row is inserted, and a table without rows throws
                            // here. The parameter type follows the runtime type of the value, not
                            // the column's DataType. A DBNull value, or any type not handled
                            // below, adds no parameter, so that column is dropped from the
                            // statement.
                            var type = table.Rows[0][column.ColumnName].GetType();

                            if (type == typeof(string))
                            {
                                cmd.AppendStringParameter(column.ColumnName, Converter.ToString(table.Rows[0][column.ColumnName]));
                            }
                            else if (type == typeof(short))
                            {
                                cmd.AppendInt16Parameter(column.ColumnName, Converter.ToInt16(table.Rows[0][column.ColumnName]));
                            }
                            else if (type == typeof(int))
                            {
                                cmd.AppendInt32Parameter(column.ColumnName, Converter.ToInt32(table.Rows[0][column.ColumnName]));
                            }
                            else if (type == typeof(long))
                            {
                                cmd.AppendInt64Parameter(column.ColumnName, Convert.ToInt64(table.Rows[0][column.ColumnName]));
                            }
                            else if (type == typeof(bool))
                            {
                                cmd.AppendBooleanParameter(column.ColumnName, Converter.ToBoolean(table.Rows[0][column.ColumnName]));
                            }
                            else if (type == typeof(DateTime))
                            {
                                cmd.AppendDateParameter(column.ColumnName, Converter.ToDateTime(table.Rows[0][column.ColumnName]));
                            }
                            else if (type == typeof(decimal))
                            {
                                cmd.AppendDecimalParameter(column.ColumnName, Converter.ToDecimal(table.Rows[0][column.ColumnName]));
                            }
                            else if (type == typeof(double))
                            {
                                cmd.AppendDoubleParameter(column.ColumnName, Converter.ToDouble(table.Rows[0][column.ColumnName]));
                            }

                            // Name and placeholder are appended together so both lists keep the
                            // same order; for example, string column A and int column B give (A,
                            // B) VALUES (@A, @B).
                            if (cmd.Parameters.Count > parameterCount)
                            {
                                strArgumentFields += ", " + column.ColumnName;
                                strValueFields += ", @" + column.ColumnName;
                            }
                        }
                    }

                    // If no column produced a parameter, both lists are empty and Substring(2)
                    // throws ArgumentOutOfRangeException before anything is executed.
                    cmd.CommandText = "INSERT INTO " + tablename + " (" + strArgumentFields.Substring(2) + ") VALUES (" + strValueFields.Substring(2) + ")";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Maps a bool to an integer: false gives 0 and true gives -1, not 1.
        /// </summary>
        public static int GetKHKBoolean(bool value)
        {
            if (!value)
            {
                return 0;
            }

            return -1;
        }

        public static string GetGenericCommandErrorMessage(string dynamicSql, Exception exception)
        {
            // A null SQL text becomes empty so the result is never null; the message is the SQL
            // followed by a new line and the exception message.
            if (dynamicSql == null)
            {
                dynamicSql = string.Empty;
            }

            if (exception != null)
            {
                dynamicSql += Environment.NewLine + exception.Message;
            }

            return dynamicSql;
        }

        public static string GetUpdateRecordsetErrorMessage(string dynamicSql, Exception exception)
        {
            // Works like GetGenericCommandErrorMessage but also appends the message of one level
            // of inner exception when present; deeper inner exceptions are not included.
            if (dynamicSql == null)
            {
                dynamicSql = string.Empty;
            }

            if (exception != null)
            {
                dynamicSql += Environment.NewLine + exception.Message;
                if (exception.InnerException != null)
                {
                    dynamicSql += Environment.NewLine + exception.InnerException.Message;
                }
            }

            return dynamicSql;
        }

        /// <summary>
        /// Convert the the passed value to the system exchange rate based on the passed exchange rate date.
        /// </summary>
        /// <param name="clientContext">The client context.</param>
        /// <param name="value">The value that should be converted.</param>
        /// <param name="currencyCode">The foreign currency code.</param>
        /// <param name="exchangeRateDate">The date of the exchange rate.</param>
        /// <returns>The <see cref="Nullable{Decimal}"/> with the converted value, which is <c code="null"/> if an error occured.</returns>
        public static Nullable<decimal> ConvertToEigenwaehrung(IOfficeLineClientContext clientContext, Nullable<decimal> value, string currencyCode, DateTime exchangeRateDate)
        {
            // A null amount returns null without touching the period or currency managers.
            if (!value.HasValue)
            {
                return null;
            }

            // The period is taken from the exchange-rate date within that date's year. This call
            // and IsEigenwaehrung run outside the try, so their exceptions reach the caller
            // instead of being logged.
            int period = clientContext.Client.PeriodenManager.PeriodeCurrent(exchangeRateDate, exchangeRateDate.Year).Value;
            if (clientContext.Client.WaehrungsManager.IsEigenwaehrung(currencyCode, period))
            {
                // An amount that is already in the system currency for that period is returned
                // unchanged.
                return value;
            }

            Nullable<decimal> result = null;
            try
            {
                var currency = clientContext.Client.WaehrungsManager.GetWaehrung(currencyCode);
                // The rate is read for this client and period and passed explicitly to the
                // conversion.
                double rate = currency.GetRate(clientContext.Client.Id, period);
                result = clientContext.Client.WaehrungsManager.ConvertToEigenwaehrung(value.Value, currency, rate, period);
            }
            catch (Sagede.OfficeLine.Engine.WaehrungNotFoundException exception)
            {
                // The missing-currency case is caught first and logged with the currency code; a
                // general OfficeLineException is then reported as a missing rate for the code and
                // period.
                clientContext.EventLog.LogError("ConvertToEigenwaehrung", string.Format(CultureInfo.InvariantCulture, Resources.MessageCurrencyUndefined, currencyCode), exception);
            }
            catch (Sagede.OfficeLine.Shared.OfficeLineException exception)
            {
                clientContext.EventLog.LogError("ConvertToEigenwaehrung", string.Format(CultureInfo.InvariantCulture, Resources.MessagePeriodRateMissing, currencyCode, period), exception);
            }
            catch (Exception exception)
            {
                clientContext.EventLog.LogError("ConvertToEigenwaehrung", exception.Message, exception);
            }

            // A null result means either a null input or a conversion error that has already been
            // logged.
            return result;
        }

        public static string GetString(IOfficeLineClientContext clientContext, Modules modulId, int textId, string language, string defaultValue)
        {
            string value;

            try
            {
                // The language is placed inside quotes after doubling any single quote, so d'x
                // becomes d''x, and the module is written as its integer value. An empty string is
                // passed as the result for a missing row.
                value = clientContext.DbConnection.LookupString("Text", "LBSysStrings", string.Format("ModulId={0} AND TextId={1} AND Mandant={2} AND Sprache='{3}'", (int)modulId, textId, clientContext.ClientId, EscapeSqlLiteral(language)), string.Empty);
                using (var propertyManager = clientContext.IocContainer.Resolve<PropertyManager>())
                {
                    // Falls back to the client language only when the requested language differs
                    // from it; the miss is logged with the default text and the language before
                    // the second lookup.
                    if (value == string.Empty && language != propertyManager.GetClientProperty<string>(MandantenEigenschaft.Mandantensprache))
                    {
                        LogError(clientContext, "GetString", "Der Text zur Text //" + defaultValue + "// war nicht in der Sprache //" + language + "// vorhanden!", null);

                        value = clientContext.DbConnection.LookupString("Text", "LBSysStrings",
                            string.Format("ModulId={0}", (int)modulId) +
                            string.Format(" AND TextId={0}", textId) +
                            string.Format(" AND Mandant={0}", clientContext.ClientId) +
                            " AND Sprache='" + EscapeSqlLiteral(propertyManager.GetClientProperty<string>(MandantenEigenschaft.Mandantensprache)) + "'", string.Empty);
                    }

                    //Hier werden auch Leerstrings (Besonderheit: keine Texte) gleich nachgetragen, dies sollte dann nur einmalig gesehen werden können (Performance)
                    if (value == string.Empty)
                    {
                        // Writes defaultValue under the client language, not the requested one, so
                        // the next lookup in the client language finds a row. A failed insert is
                        // logged and does not change the returned value.
                        try
                        {
                            //insert new sysstring
                            using (new OpenConnectionContainer(clientContext.DbConnection))
                            {
                                using (var cmd = clientContext.DbConnection.CreateCommand())
                                {
                                    cmd.CommandType = CommandType.Text;
                                    cmd.CommandText = "INSERT INTO LBSysStrings (ModulId, TextId, Mandant,Sprache,Text) VALUES (@ModulId, @TextId, @Mandant,@Sprache,@Text)";

                                    cmd.AppendInt32Parameter("ModulId", (int)modulId);
                                    cmd.AppendInt32Parameter("TextId", textId);
                                    cmd.AppendInt16Parameter("Mandant", clientContext.ClientId);
                                    // The language is passed as an ANSI string limited to three
                                    // characters.
                                    cmd.AppendAnsiStringParameter("Sprache", 3, propertyManager.GetClientProperty<string>(MandantenEigenschaft.Mandantensprache));
                                    cmd.AppendAnsiStringParameter("Text", defaultValue);

                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            clientContext.EventLog.LogError("GetString", string.Format("Beim Erstellen des Eintrags für ModulId {0}, TextId {1}, Mandant {2} ist ein Fehler aufgetreten.", modulId, textId, clientContext.ClientId), exception);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure in the lookups or the property manager is logged with the default
                // text and the language, and the default is then used.
                LogError(clientContext, "GetString", string.Format(Resources.StringResourceNotFound, defaultValue, language), exception);
                value = string.Empty;
            }

            // An empty result is replaced by defaultValue, whether the text was not found, stored
            // empty or lost to an error; a missing text with default "Total" returns "Total".
            if (value == string.Empty)
            {
                value = defaultValue;
            }

            return value;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so the value can be embedded in a quoted SQL literal; null
            // stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
