// Stands in for the ERP SDK (Sagede.OfficeLine.Data*): generic data access on the stand-in database connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Sagede.OfficeLine.Data.Entities.Main;

namespace Sagede.OfficeLine.Data
{
    /// <summary>Reasons why an entity could not be saved.</summary>
    public enum DataAccessReasonForFailure
    {
        /// <summary>No failure.</summary>
        None = 0,

        /// <summary>The database refused the statement.</summary>
        DatabaseError = 1,
    }

    /// <summary>Sort direction of an order-by parameter.</summary>
    public enum OrderByParameterType
    {
        /// <summary>Ascending.</summary>
        Ascending = 0,

        /// <summary>Descending.</summary>
        Descending = 1,
    }

    /// <summary>A range clause (field between from and to).</summary>
    public class ClauseParameter
    {
        /// <summary>Creates the range clause.</summary>
        public ClauseParameter(string field, object from, object to)
        {
            Field = field;
            From = from;
            To = to;
        }

        internal string Field { get; }

        internal object From { get; }

        internal object To { get; }
    }

    /// <summary>Filter and order of an entity list.</summary>
    public class QueryParameterList
    {
        internal readonly List<ClauseParameter> Clauses = new List<ClauseParameter>();
        internal readonly List<KeyValuePair<string, OrderByParameterType>> OrderBy = new List<KeyValuePair<string, OrderByParameterType>>();

        /// <summary>Adds an equality clause.</summary>
        public void AddClauseParameter(string field, object value) => Clauses.Add(new ClauseParameter(field, value, null));

        /// <summary>Adds a range clause.</summary>
        public void AddClauseParameter(ClauseParameter parameter) => Clauses.Add(parameter);

        /// <summary>Adds an ascending order.</summary>
        public void AddOrderByParameter(string field) => AddOrderByParameter(field, OrderByParameterType.Ascending);

        /// <summary>Adds an order.</summary>
        public void AddOrderByParameter(string field, OrderByParameterType type) => OrderBy.Add(new KeyValuePair<string, OrderByParameterType>(field, type));
    }

    /// <summary>A command with parameters on the client's connection.</summary>
    public interface IGenericCommand
    {
        /// <summary>The statement with the parameter values filled in (for messages).</summary>
        string DynamicSql { get; }

        /// <summary>The statement text.</summary>
        string CommandText { get; set; }

        /// <summary>Adds an input parameter.</summary>
        void AppendInParameter(string name, Type type, object value);

        /// <summary>Adds an input parameter with a size.</summary>
        void AppendInParameter(string name, Type type, int size, object value);

        /// <summary>Runs the statement.</summary>
        int ExecuteNonQuery();
    }

    /// <summary>The client's connection with nested transactions.</summary>
    public interface IGenericConnection
    {
        /// <summary>True when an inner level rolled back and the outermost must roll back too.</summary>
        bool PendingRollback { get; }

        /// <summary>The nesting depth of open transactions.</summary>
        int TransactionLevel { get; }

        /// <summary>Opens a (nested) transaction.</summary>
        void BeginTransaction();

        /// <summary>Commits one level.</summary>
        void CommitTransaction();

        /// <summary>Rolls back one level.</summary>
        void RollbackTransaction();

        /// <summary>Creates a SQL command.</summary>
        IGenericCommand CreateSqlStringCommand();

        /// <summary>Runs a statement.</summary>
        int ExecuteNonQuery(string sql);
    }

    /// <summary>A database device: connection, lookups.</summary>
    public class GenericDevice
    {
        internal GenericDevice(StandInConnection connection)
        {
            Connection = connection;
            Lookup = new GenericLookup(connection);
        }

        internal StandInConnection Connection { get; }

        /// <summary>The generic connection.</summary>
        public IGenericConnection GenericConnection => Connection;

        /// <summary>The ADO.NET connection (same connection).</summary>
        public IGenericConnection ConnectionAdoNet => Connection;

        /// <summary>Single-value lookups.</summary>
        public GenericLookup Lookup { get; }
    }

    /// <summary>Single-value SELECT lookups (field, table, where).</summary>
    public class GenericLookup
    {
        private readonly StandInConnection _connection;

        internal GenericLookup(StandInConnection connection) => _connection = connection;

        /// <summary>Reads a string; null when no row.</summary>
        public string GetString(string field, string table, string where) => GetString(field, table, where, null);

        /// <summary>Reads a string; default when no row or NULL.</summary>
        public string GetString(string field, string table, string where, string defaultValue)
        {
            var value = Get(field, table, where);
            return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Reads a short; 0 when no row.</summary>
        public short GetInt16(string field, string table, string where)
        {
            var value = Get(field, table, where);
            return value == null ? (short)0 : Convert.ToInt16(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Reads an int; default when no row.</summary>
        public int GetInt32(string field, string table, string where, int defaultValue)
        {
            var value = Get(field, table, where);
            return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        private object Get(string field, string table, string where)
        {
            var sql = "SELECT TOP 1 " + field + " FROM " + table + (string.IsNullOrWhiteSpace(where) ? string.Empty : " WHERE " + where);
            var value = _connection.Scalar(sql);
            return value is DBNull ? null : value;
        }
    }

    /// <summary>The stand-in's connection wrapper: nested transactions and parameterised SQL on a <see cref="DbConnection"/>.</summary>
    internal sealed class StandInConnection : IGenericConnection
    {
        private readonly Dictionary<string, HashSet<string>> _columns = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        private DbTransaction _transaction;

        internal StandInConnection(DbConnection connection)
        {
            Db = connection ?? throw new ArgumentNullException(nameof(connection));
            if (Db.State != ConnectionState.Open)
            {
                Db.Open();
            }
        }

        internal DbConnection Db { get; }

        public bool PendingRollback { get; private set; }

        public int TransactionLevel { get; private set; }

        public void BeginTransaction()
        {
            if (TransactionLevel == 0)
            {
                _transaction = Db.BeginTransaction();
                PendingRollback = false;
            }

            TransactionLevel++;
        }

        public void CommitTransaction() => EndLevel(false);

        public void RollbackTransaction() => EndLevel(true);

        public IGenericCommand CreateSqlStringCommand() => new StandInCommand(this);

        public int ExecuteNonQuery(string sql) => Execute(sql);

        private void EndLevel(bool rollback)
        {
            if (TransactionLevel == 0)
            {
                return;
            }

            PendingRollback |= rollback;
            TransactionLevel--;
            if (TransactionLevel == 0)
            {
                if (PendingRollback)
                {
                    _transaction.Rollback();
                }
                else
                {
                    _transaction.Commit();
                }

                _transaction.Dispose();
                _transaction = null;
                PendingRollback = false;
            }
        }

        internal DbCommand Command(string sql, params object[] args)
        {
            var command = Db.CreateCommand();
            command.CommandText = sql;
            command.Transaction = _transaction;
            for (var i = 0; i < args.Length; i++)
            {
                AddParameter(command, "@p" + i, args[i]);
            }

            return command;
        }

        internal static void AddParameter(DbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name.StartsWith("@", StringComparison.Ordinal) ? name : "@" + name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        internal int Execute(string sql, params object[] args)
        {
            using (var command = Command(sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        internal object Scalar(string sql, params object[] args)
        {
            using (var command = Command(sql, args))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>Scalar that gives <paramref name="fallback"/> when the table/column is missing or no row exists.</summary>
        internal T Try<T>(T fallback, string sql, params object[] args)
        {
            try
            {
                var value = Scalar(sql, args);
                if (value == null || value is DBNull)
                {
                    return fallback;
                }

                var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (DbException)
            {
                return fallback;
            }
        }

        internal List<Dictionary<string, object>> Rows(string sql, params object[] args)
        {
            var rows = new List<Dictionary<string, object>>();
            using (var command = Command(sql, args))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    }

                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>The columns of a table (empty when the table does not exist).</summary>
        internal HashSet<string> Columns(string table)
        {
            if (_columns.TryGetValue(table, out var known))
            {
                return known;
            }

            var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (var command = Command("SELECT * FROM " + table + " WHERE 1 = 0"))
                using (var reader = command.ExecuteReader())
                {
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        columns.Add(reader.GetName(i));
                    }
                }
            }
            catch (DbException)
            {
                return columns;
            }

            _columns[table] = columns;
            return columns;
        }

        /// <summary>Creates a table the ERP schema script does not contain (the stand-in's own bookkeeping).</summary>
        internal void Ensure(string table, string columnsDdl)
        {
            if (Columns(table).Count == 0)
            {
                Execute("CREATE TABLE " + table + " (" + columnsDdl + ")");
                _columns.Remove(table);
            }
        }

        /// <summary>Next free number of an int column (MAX + 1).</summary>
        internal int NextId(string table, string column, short mandant)
        {
            var where = Columns(table).Contains("Mandant") ? " WHERE Mandant = @p0" : string.Empty;
            return Convert.ToInt32(Scalar("SELECT ISNULL(MAX(" + column + "), 0) + 1 FROM " + table + where, mandant), CultureInfo.InvariantCulture);
        }

        /// <summary>Reads rows into new objects (properties matched by column name).</summary>
        internal List<T> Load<T>(string table, QueryParameterList query)
        {
            var columns = Columns(table);
            var args = new List<object>();
            var where = new List<string>();
            foreach (var clause in query.Clauses)
            {
                if (clause.To == null)
                {
                    where.Add(clause.Field + " = @p" + args.Count);
                    args.Add(clause.From);
                }
                else
                {
                    where.Add(clause.Field + " BETWEEN @p" + args.Count + " AND @p" + (args.Count + 1));
                    args.Add(clause.From);
                    args.Add(clause.To);
                }
            }

            var order = query.OrderBy.Where(o => columns.Contains(o.Key))
                .Select(o => o.Key + (o.Value == OrderByParameterType.Descending ? " DESC" : string.Empty)).ToList();
            var sql = "SELECT * FROM " + table + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : string.Empty)
                + (order.Count > 0 ? " ORDER BY " + string.Join(", ", order) : string.Empty);
            return Rows(sql, args.ToArray()).Select(Fill<T>).ToList();
        }

        /// <summary>Reads the first row matching key columns (null when none).</summary>
        internal T LoadOne<T>(string table, string[] keys, object[] values) where T : class
        {
            var sql = "SELECT TOP 1 * FROM " + table + " WHERE " + string.Join(" AND ", keys.Select((k, i) => k + " = @p" + i));
            var rows = Rows(sql, values);
            return rows.Count == 0 ? null : Fill<T>(rows[0]);
        }

        internal static T Fill<T>(Dictionary<string, object> row)
        {
            var item = (T)Activator.CreateInstance(typeof(T), true);
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanWrite && row.TryGetValue(property.Name, out var value) && value != null)
                {
                    property.SetValue(item, ConvertTo(value, property.PropertyType));
                }
            }

            return item;
        }

        internal static object ConvertTo(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }

            if (target == typeof(bool))
            {
                return value is bool b ? b : Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0m;
            }

            if (target.IsEnum)
            {
                return Enum.ToObject(target, Convert.ToInt32(value, CultureInfo.InvariantCulture));
            }

            return target.IsInstanceOfType(value) ? value : Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>Inserts or updates the properties of <paramref name="item"/> that are columns of the table.</summary>
        internal void Save(string table, object item, string[] keys, bool insert)
        {
            var columns = Columns(table);
            var values = item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && columns.Contains(p.Name))
                .ToDictionary(p => p.Name, p => ToDb(p.GetValue(item)), StringComparer.OrdinalIgnoreCase);
            var names = values.Keys.ToList();
            var args = names.Select(n => values[n]).ToArray();
            if (insert)
            {
                Execute("INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES ("
                    + string.Join(", ", names.Select((n, i) => "@p" + i)) + ")", args);
                return;
            }

            var set = names.Where(n => !keys.Contains(n, StringComparer.OrdinalIgnoreCase)).ToList();
            var all = set.Select(n => values[n]).Concat(keys.Select(k => values[k])).ToArray();
            Execute("UPDATE " + table + " SET " + string.Join(", ", set.Select((n, i) => n + " = @p" + i))
                + " WHERE " + string.Join(" AND ", keys.Select((k, i) => k + " = @p" + (set.Count + i))), all);
        }

        internal void Delete(string table, object item, string[] keys)
        {
            var args = keys.Select(k => ToDb(item.GetType().GetProperty(k).GetValue(item))).ToArray();
            Execute("DELETE FROM " + table + " WHERE " + string.Join(" AND ", keys.Select((k, i) => k + " = @p" + i)), args);
        }

        private static object ToDb(object value) => value is bool b ? (object)(short)(b ? -1 : 0) : value is Enum e ? Convert.ToInt32(e, CultureInfo.InvariantCulture) : value;
    }

    /// <summary>The stand-in's command: parameters are added as <see cref="DbParameter"/>s.</summary>
    internal sealed class StandInCommand : IGenericCommand
    {
        private readonly StandInConnection _connection;
        private readonly List<KeyValuePair<string, object>> _parameters = new List<KeyValuePair<string, object>>();

        internal StandInCommand(StandInConnection connection) => _connection = connection;

        public string CommandText { get; set; }

        public string DynamicSql => _parameters.OrderByDescending(p => p.Key.Length)
            .Aggregate(CommandText ?? string.Empty, (sql, p) => sql.Replace(Name(p.Key), Literal(p.Value)));

        public void AppendInParameter(string name, Type type, object value) => _parameters.Add(new KeyValuePair<string, object>(name, value));

        public void AppendInParameter(string name, Type type, int size, object value) => AppendInParameter(name, type, value);

        public int ExecuteNonQuery()
        {
            using (var command = _connection.Command(CommandText))
            {
                foreach (var parameter in _parameters)
                {
                    StandInConnection.AddParameter(command, Name(parameter.Key), parameter.Value);
                }

                return command.ExecuteNonQuery();
            }
        }

        private static string Name(string name) => name.StartsWith("@", StringComparison.Ordinal) ? name : "@" + name;

        private static string Literal(object value)
        {
            switch (value)
            {
                case null:
                    return "NULL";
                case string s:
                    return "N'" + s.Replace("'", "''") + "'";
                case DateTime d:
                    return "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                case bool b:
                    return b ? "1" : "0";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}

namespace Sagede.OfficeLine.Data.Devices.Main
{
    /// <summary>Country ids of the ERP.</summary>
    public enum LandId
    {
        /// <summary>Germany.</summary>
        Deutschland = 0,

        /// <summary>Austria.</summary>
        Österreich = 1,

        /// <summary>Switzerland.</summary>
        Schweiz = 2,
    }

    /// <summary>The client's main database device.</summary>
    public class MainDevice : GenericDevice
    {
        internal MainDevice(StandInConnection connection, short mandant)
            : base(connection)
        {
            Entities = new MainEntities(connection, mandant);
        }

        /// <summary>The entity tables.</summary>
        public MainEntities Entities { get; }
    }
}

namespace Sagede.OfficeLine.Data.Devices.Main.Devices.Sql.StoredProcedures
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_StoredProcedures
    {
    }
}

namespace Sagede.OfficeLine.Data.Engine
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_DataEngine
    {
    }
}

namespace Sagede.OfficeLine.Data.Main
{
    /// <summary>The client table (only its name is used).</summary>
    public class KHKMandanten
    {
    }
}
