// Stands in for the ERP SDK (Sagede.OfficeLine.Data*): generic data access on the stand-in database connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Sagede.Core.Tools;
using Sagede.OfficeLine.Data.Entities.Main;

namespace Sagede.OfficeLine.Data
{
    /// <summary>Reasons why an entity could not be saved.</summary>
    public enum DataAccessReasonForFailure
    {
        None = 0,

        /// <summary>The database refused the statement.</summary>
        DatabaseError = 1,
    }

    /// <summary>Sort direction of an order-by parameter.</summary>
    public enum OrderByParameterType
    {
        Ascending = 0,
        Descending = 1,
    }

    /// <summary>A range clause (field between from and to).</summary>
    public class ClauseParameter
    {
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
        public void AddOrderByParameter(string field, OrderByParameterType type) => OrderBy.Add(new KeyValuePair<string, OrderByParameterType>(field, type));
    }

    /// <summary>A command with parameters on the client's connection.</summary>
    public interface IGenericCommand
    {
        /// <summary>The statement with the parameter values filled in (for messages).</summary>
        string DynamicSql { get; }
        string CommandText { get; set; }
        void AppendInParameter(string name, Type type, object value);
        void AppendInParameter(string name, Type type, int size, object value);
        int ExecuteNonQuery();
    }

    /// <summary>The client's connection with nested transactions.</summary>
    public interface IGenericConnection
    {
        /// <summary>True when an inner level rolled back and the outermost must roll back too.</summary>
        bool PendingRollback { get; }

        /// <summary>The nesting depth of open transactions.</summary>
        int TransactionLevel { get; }
        void BeginTransaction();

        /// <summary>Commits one level.</summary>
        void CommitTransaction();

        /// <summary>Rolls back one level.</summary>
        void RollbackTransaction();
        IGenericCommand CreateSqlStringCommand();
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

        public IGenericConnection GenericConnection => Connection;

        /// <summary>The ADO.NET connection (same connection).</summary>
        public IGenericConnection ConnectionAdoNet => Connection;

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
        public string GetString(string field, string table, string where, string defaultValue) => _connection.Value(defaultValue, Sql(field, table, where));

        /// <summary>Reads a short; 0 when no row.</summary>
        public short GetInt16(string field, string table, string where) => _connection.Value((short)0, Sql(field, table, where));

        /// <summary>Reads an int; default when no row.</summary>
        public int GetInt32(string field, string table, string where, int defaultValue) => _connection.Value(defaultValue, Sql(field, table, where));

        private static string Sql(string field, string table, string where) =>
            "SELECT TOP 1 " + field + " FROM " + table + (string.IsNullOrWhiteSpace(where) ? string.Empty : " WHERE " + where);
    }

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

        /// <summary>
        /// Runs <paramref name="body"/> in a transaction: committed when it returns true, rolled back when it returns false
        /// or the database refuses a statement, whose message then goes into <paramref name="errors"/>.
        /// </summary>
        internal bool InTransaction(Sagede.OfficeLine.Shared.ErrorCollection errors, Func<bool> body)
        {
            BeginTransaction();
            try
            {
                var done = body();
                EndLevel(!done);
                return done;
            }
            catch (DbException ex)
            {
                RollbackTransaction();
                errors.Add(ex.Message);
                return false;
            }
        }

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
            parameter.ParameterName = ParameterName(name);
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        internal static string ParameterName(string name) => name.StartsWith("@", StringComparison.Ordinal) ? name : "@" + name;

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

        internal T Value<T>(T fallback, string sql, params object[] args)
        {
            var value = Scalar(sql, args);
            return value == null || value is DBNull ? fallback : (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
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

        internal HashSet<string> Columns(string table)
        {
            if (!_columns.TryGetValue(table, out var columns))
            {
                columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (var command = Command("SELECT * FROM " + table + " WHERE 1 = 0"))
                using (var reader = command.ExecuteReader())
                {
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        columns.Add(reader.GetName(i));
                    }
                }

                _columns[table] = columns;
            }

            return columns;
        }

        /// <summary>The next number of a counter of the client, drawn as the ERP does through its procedure spSysTan.</summary>
        internal int NextTan(string counter, short mandant)
        {
            using (var command = Command("spSysTan"))
            {
                command.CommandType = CommandType.StoredProcedure;
                AddParameter(command, "@Table", counter);
                AddParameter(command, "@Mandant", mandant);
                AddParameter(command, "@Increment", 1);
                var tan = command.CreateParameter();
                tan.ParameterName = "@Tan";
                tan.Direction = ParameterDirection.Output;
                command.Parameters.Add(tan);
                command.ExecuteNonQuery();
                return Convert.ToInt32(tan.Value, CultureInfo.InvariantCulture);
            }
        }

        internal int NextId(string table, string column, short mandant)
        {
            var where = Columns(table).Contains("Mandant") ? " WHERE Mandant = @p0" : string.Empty;
            return Convert.ToInt32(Scalar("SELECT ISNULL(MAX(" + column + "), 0) + 1 FROM " + table + where, mandant), CultureInfo.InvariantCulture);
        }

        internal List<Dictionary<string, object>> Rows(QueryParameterList query, string table)
        {
            var columns = Columns(table);
            var args = new List<object>();
            var where = new List<string>();
            foreach (var clause in query.Clauses)
            {
                where.Add(clause.Field + (clause.To == null ? " = @p" + args.Count : " BETWEEN @p" + args.Count + " AND @p" + (args.Count + 1)));
                args.Add(clause.From);
                if (clause.To != null)
                {
                    args.Add(clause.To);
                }
            }

            var order = query.OrderBy.Where(o => columns.Contains(o.Key))
                .Select(o => o.Key + (o.Value == OrderByParameterType.Descending ? " DESC" : string.Empty)).ToList();
            return Rows("SELECT * FROM " + table + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : string.Empty)
                + (order.Count > 0 ? " ORDER BY " + string.Join(", ", order) : string.Empty), args.ToArray());
        }

        internal static IEnumerable<PropertyInfo> Mapped(Type type) => type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(p => p.GetIndexParameters().Length == 0);

        internal static T Fill<T>(Dictionary<string, object> row) => Assign((T)Activator.CreateInstance(typeof(T), true), row, Mapped(typeof(T)));

        internal static T Assign<T>(T item, Dictionary<string, object> row, IEnumerable<PropertyInfo> properties)
        {
            foreach (var property in properties)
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

        internal static object[] KeyValues(object item, string[] keys) =>
            keys.Select(k => ToDb(Mapped(item.GetType()).First(p => p.Name == k).GetValue(item))).ToArray();

        /// <summary>Saves the stored (auto-implemented) properties of an entity; computed ones such as aliases are left out.</summary>
        internal void Save(string table, object item, string[] keys, bool insert) =>
            Save(table, Mapped(item.GetType()).Where(p => p.GetMethod?.IsDefined(typeof(CompilerGeneratedAttribute), false) == true)
                .ToDictionary(p => p.Name, p => p.GetValue(item), StringComparer.OrdinalIgnoreCase), keys, insert);

        /// <summary>
        /// Inserts or updates a row. A value without a column is left out while unset (null or the type's default); a set one
        /// goes into the statement, so that the database rejects it and the gap shows.
        /// </summary>
        internal void Save(string table, IDictionary<string, object> values, string[] keys, bool insert)
        {
            var columns = Columns(table);
            var names = values.Keys.Where(n => columns.Contains(n) || !(values[n] == null || values[n] is DBNull
                || (values[n].GetType().IsValueType && values[n].Equals(Activator.CreateInstance(values[n].GetType()))))).ToList();
            if (insert)
            {
                Execute("INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES ("
                    + string.Join(", ", names.Select((n, i) => "@p" + i)) + ")", names.Select(n => ToDb(values[n])).ToArray());
                return;
            }

            var set = names.Where(n => !keys.Contains(n, StringComparer.OrdinalIgnoreCase)).ToList();
            var all = set.Concat(keys).Select(n => ToDb(values[n])).ToArray();
            Execute("UPDATE " + table + " SET " + string.Join(", ", set.Select((n, i) => n + " = @p" + i))
                + " WHERE " + KeyWhere(keys, set.Count), all);
        }

        internal void Delete(string table, object item, string[] keys) =>
            Execute("DELETE FROM " + table + " WHERE " + KeyWhere(keys), KeyValues(item, keys));

        /// <summary>The key condition "k1 = @pN AND k2 = @pN+1 …", its parameters numbered from <paramref name="first"/>.</summary>
        internal static string KeyWhere(IEnumerable<string> keys, int first = 0) => string.Join(" AND ", keys.Select((k, i) => k + " = @p" + (first + i)));

        internal static object ToDb(object value) => value is bool b ? (object)(short)(b ? -1 : 0) : value is Enum e ? Convert.ToInt32(e, CultureInfo.InvariantCulture) : value;
    }

    internal sealed class StandInCommand : IGenericCommand
    {
        private readonly StandInConnection _connection;
        private readonly List<KeyValuePair<string, object>> _parameters = new List<KeyValuePair<string, object>>();

        internal StandInCommand(StandInConnection connection) => _connection = connection;

        public string CommandText { get; set; }

        public string DynamicSql => _parameters.OrderByDescending(p => p.Key.Length)
            .Aggregate(CommandText ?? string.Empty, (sql, p) => sql.Replace(StandInConnection.ParameterName(p.Key), Literal(p.Value)));

        public void AppendInParameter(string name, Type type, object value) => _parameters.Add(new KeyValuePair<string, object>(name, value));

        public void AppendInParameter(string name, Type type, int size, object value) => AppendInParameter(name, type, value);

        public int ExecuteNonQuery()
        {
            using (var command = _connection.Command(CommandText))
            {
                foreach (var parameter in _parameters)
                {
                    StandInConnection.AddParameter(command, parameter.Key, parameter.Value);
                }

                return command.ExecuteNonQuery();
            }
        }

        private static string Literal(object value)
        {
            switch (value)
            {
                case null:
                case string _:
                    return ((string)value).ToSqlString();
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
        Deutschland = 0,
        Österreich = 1,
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
