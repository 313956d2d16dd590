// Stands in for Microsoft SQL Server: command, parameters and data reader (the roles of SqlCommand,
// SqlParameter(Collection) and SqlDataReader) over the stand-in executor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace SqlServerStandIn
{
    /// <summary>A T-SQL command on a <see cref="StandInConnection"/>.</summary>
    public sealed class StandInCommand : DbCommand
    {
        private readonly StandInParameterCollection _parameters = new StandInParameterCollection();
        private StandInConnection _connection;

        /// <inheritdoc />
        public override string CommandText { get; set; } = "";

        /// <inheritdoc />
        public override int CommandTimeout { get; set; } = 30;

        /// <inheritdoc />
        public override CommandType CommandType { get; set; } = CommandType.Text;

        /// <inheritdoc />
        public override bool DesignTimeVisible { get; set; }

        /// <inheritdoc />
        public override UpdateRowSource UpdatedRowSource { get; set; }

        /// <inheritdoc />
        protected override DbConnection DbConnection
        {
            get => _connection;
            set => _connection = (StandInConnection)value;
        }

        /// <inheritdoc />
        protected override DbParameterCollection DbParameterCollection => _parameters;

        /// <inheritdoc />
        protected override DbTransaction DbTransaction { get; set; }

        /// <inheritdoc />
        public override void Cancel() { }

        /// <inheritdoc />
        public override void Prepare() { }

        /// <inheritdoc />
        protected override DbParameter CreateDbParameter() => new StandInParameter();

        /// <summary>
        /// Unlike SqlCommand, this runs without checking the Transaction property against a pending
        /// local transaction on the connection, and never applies CommandTimeout. Its error always
        /// names ExecuteReader, whichever Execute method called it, where SqlClient names the
        /// calling method.
        /// </summary>
        private StandInExecutor Run()
        {
            if (_connection == null || _connection.State != ConnectionState.Open)
                throw new InvalidOperationException("ExecuteReader requires an open and available Connection. The connection's current state is closed.");
            var executor = new StandInExecutor(_connection, _parameters.Items);
            if (CommandType == CommandType.StoredProcedure) executor.RunProcedureCommand(CommandText);
            else
            {
                executor.RunBatch(CommandText);
                foreach (var p in _parameters.Items.Where(p => p.Direction == ParameterDirection.ReturnValue)) p.Value = executor.ReturnValue;
            }
            return executor;
        }

        /// <inheritdoc />
        public override int ExecuteNonQuery() => Run().RowsAffected;

        /// <inheritdoc />
        public override object ExecuteScalar()
        {
            var rs = Run().Results.FirstOrDefault();
            return rs != null && rs.Rows.Count > 0 && rs.Names.Length > 0 ? rs.Rows[0][0] : null;
        }

        /// <inheritdoc />
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var executor = Run();
            var reader = new StandInDataReader(executor.Results, executor.RowsAffected);
            // Only CloseConnection is honoured here. SchemaOnly, KeyInfo, SingleResult, SingleRow
            // and SequentialAccess are ignored, and every materialised result is returned, whereas
            // SqlClient acts on them (SchemaOnly, for example, returns no rows).
            if ((behavior & CommandBehavior.CloseConnection) != 0) reader.Closing += () => _connection.Close();
            return reader;
        }
    }

    /// <summary>A command parameter; names are matched with or without '@', case-insensitively.</summary>
    public sealed class StandInParameter : DbParameter
    {
        private DbType? _dbType;

        /// <summary>Creates an empty parameter.</summary>
        public StandInParameter() { }

        /// <inheritdoc />
        public override DbType DbType
        {
            get => _dbType ?? Infer(Value);
            set => _dbType = value;
        }

        /// <inheritdoc />
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        /// <inheritdoc />
        public override bool IsNullable { get; set; }

        /// <inheritdoc />
        public override string ParameterName { get; set; } = "";

        /// <inheritdoc />
        public override int Size { get; set; }

        /// <inheritdoc />
        public override string SourceColumn { get; set; } = "";

        /// <inheritdoc />
        public override bool SourceColumnNullMapping { get; set; }

        /// <inheritdoc />
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        /// <inheritdoc />
        public override object Value { get; set; }

        /// <inheritdoc />
        public override void ResetDbType() => _dbType = null;

        /// <summary>
        /// Unmatched types fall back to String. So a float, TimeSpan or DateTimeOffset value gets
        /// String here, where SqlParameter infers Single, Time or DateTimeOffset.
        /// </summary>
        private static DbType Infer(object v)
        {
            switch (v)
            {
                case int _: return DbType.Int32;
                case short _: return DbType.Int16;
                case long _: return DbType.Int64;
                case byte _: return DbType.Byte;
                case bool _: return DbType.Boolean;
                case decimal _: return DbType.Decimal;
                case double _: return DbType.Double;
                case DateTime _: return DbType.DateTime;
                case Guid _: return DbType.Guid;
                case byte[] _: return DbType.Binary;
                default: return DbType.String;
            }
        }
    }

    /// <summary>The parameters of a <see cref="StandInCommand"/>.</summary>
    public sealed class StandInParameterCollection : DbParameterCollection
    {
        internal readonly List<StandInParameter> Items = new List<StandInParameter>();

        private static string Key(string name) => (name ?? "").TrimStart('@');

        /// <inheritdoc />
        public override int Count => Items.Count;

        /// <inheritdoc />
        public override object SyncRoot => Items;

        /// <inheritdoc />
        public override bool IsFixedSize => false;

        /// <inheritdoc />
        public override bool IsReadOnly => false;

        /// <inheritdoc />
        public override bool IsSynchronized => false;

        /// <inheritdoc />
        public override int Add(object value) { Items.Add((StandInParameter)value); return Items.Count - 1; }

        /// <inheritdoc />
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }

        /// <inheritdoc />
        public override void Clear() => Items.Clear();

        /// <inheritdoc />
        public override bool Contains(object value) => Items.Contains(value as StandInParameter);

        /// <inheritdoc />
        public override bool Contains(string value) => IndexOf(value) >= 0;

        /// <inheritdoc />
        public override void CopyTo(Array array, int index) => ((ICollection)Items).CopyTo(array, index);

        /// <inheritdoc />
        public override IEnumerator GetEnumerator() => Items.GetEnumerator();

        /// <inheritdoc />
        protected override DbParameter GetParameter(int index) => Items[index];

        /// <inheritdoc />
        protected override DbParameter GetParameter(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0) throw new IndexOutOfRangeException("An SqlParameter with ParameterName '" + parameterName + "' is not contained by this SqlParameterCollection.");
            return Items[i];
        }

        /// <inheritdoc />
        public override int IndexOf(object value) => Items.IndexOf(value as StandInParameter);

        /// <inheritdoc />
        public override int IndexOf(string parameterName) =>
            Items.FindIndex(p => string.Equals(Key(p.ParameterName), Key(parameterName), StringComparison.OrdinalIgnoreCase));

        /// <inheritdoc />
        public override void Insert(int index, object value) => Items.Insert(index, (StandInParameter)value);

        /// <inheritdoc />
        public override void Remove(object value) => Items.Remove(value as StandInParameter);

        /// <inheritdoc />
        public override void RemoveAt(int index) => Items.RemoveAt(index);

        /// <inheritdoc />
        public override void RemoveAt(string parameterName) => Items.RemoveAt(IndexOf(parameterName));

        /// <inheritdoc />
        protected override void SetParameter(int index, DbParameter value) => Items[index] = (StandInParameter)value;

        /// <inheritdoc />
        protected override void SetParameter(string parameterName, DbParameter value) => Items[IndexOf(parameterName)] = (StandInParameter)value;
    }

    /// <summary>Reader over the materialised result sets of a command.</summary>
    public sealed class StandInDataReader : DbDataReader
    {
        private readonly List<ResultSet> _sets;
        private readonly int _recordsAffected;
        private int _set;
        private int _row = -1;
        private bool _closed;

        internal event Action Closing;

        internal StandInDataReader(List<ResultSet> sets, int recordsAffected)
        {
            _sets = sets;
            _recordsAffected = recordsAffected;
        }

        private ResultSet Current => _set < _sets.Count ? _sets[_set] : null;

        private object[] Row
        {
            get
            {
                if (Current == null || _row < 0 || _row >= Current.Rows.Count) throw new InvalidOperationException("Invalid attempt to read when no data is present.");
                return Current.Rows[_row];
            }
        }

        /// <inheritdoc />
        public override int Depth => 0;

        /// <inheritdoc />
        public override int FieldCount => Current?.Names.Length ?? 0;

        /// <inheritdoc />
        public override bool HasRows => Current != null && Current.Rows.Count > 0;

        /// <inheritdoc />
        public override bool IsClosed => _closed;

        /// <inheritdoc />
        public override int RecordsAffected => _recordsAffected;

        /// <inheritdoc />
        public override object this[int ordinal] => GetValue(ordinal);

        /// <inheritdoc />
        public override object this[string name] => GetValue(GetOrdinal(name));

        /// <inheritdoc />
        public override void Close()
        {
            if (_closed) return;
            // The flag only reports state and raises Closing. Read, NextResult and the getters
            // keep working after Close, whereas SqlDataReader throws InvalidOperationException
            // once closed.
            _closed = true;
            Closing?.Invoke();
        }

        /// <inheritdoc />
        public override bool NextResult()
        {
            if (_set >= _sets.Count) return false;
            _set++;
            _row = -1;
            return _set < _sets.Count;
        }

        /// <inheritdoc />
        public override bool Read()
        {
            if (Current == null) return false;
            if (_row < Current.Rows.Count) _row++;
            return _row < Current.Rows.Count;
        }

        /// <inheritdoc />
        public override string GetName(int ordinal) => Current.Names[ordinal];

        /// <inheritdoc />
        public override int GetOrdinal(string name)
        {
            var names = Current?.Names ?? new string[0];
            int i = Array.IndexOf(names, name);
            if (i < 0) i = Array.FindIndex(names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new IndexOutOfRangeException(name);
            return i;
        }

        /// <inheritdoc />
        public override string GetDataTypeName(int ordinal) => Current.TypeNames[ordinal];

        /// <inheritdoc />
        public override Type GetFieldType(int ordinal) => Current.Types[ordinal];

        /// <inheritdoc />
        public override object GetValue(int ordinal) => Row[ordinal];

        /// <inheritdoc />
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            Array.Copy(Row, values, n);
            return n;
        }

        /// <inheritdoc />
        public override bool IsDBNull(int ordinal) => Row[ordinal] is DBNull;

        private T Get<T>(int ordinal)
        {
            var v = Row[ordinal];
            if (v is DBNull) throw new InvalidCastException("Data is Null. This method or property cannot be called on Null values.");
            var declared = Current.Declared[ordinal];
            if (declared != null && declared != typeof(T))
                throw new InvalidCastException("Unable to cast object of type '" + declared.FullName + "' to type '" + typeof(T).FullName + "'.");
            return v is T t ? t : (T)SqlTypes.ToClr(v, typeof(T));
        }

        /// <inheritdoc />
        public override bool GetBoolean(int ordinal) => Get<bool>(ordinal);

        /// <inheritdoc />
        public override byte GetByte(int ordinal) => Get<byte>(ordinal);

        /// <inheritdoc />
        public override char GetChar(int ordinal) => GetString(ordinal)[0];

        /// <inheritdoc />
        public override DateTime GetDateTime(int ordinal) => Get<DateTime>(ordinal);

        /// <inheritdoc />
        public override decimal GetDecimal(int ordinal) => Get<decimal>(ordinal);

        /// <inheritdoc />
        public override double GetDouble(int ordinal) => Get<double>(ordinal);

        /// <inheritdoc />
        public override float GetFloat(int ordinal) => Get<float>(ordinal);

        /// <inheritdoc />
        public override Guid GetGuid(int ordinal) => Get<Guid>(ordinal);

        /// <inheritdoc />
        public override short GetInt16(int ordinal) => Get<short>(ordinal);

        /// <inheritdoc />
        public override int GetInt32(int ordinal) => Get<int>(ordinal);

        /// <inheritdoc />
        public override long GetInt64(int ordinal) => Get<long>(ordinal);

        /// <inheritdoc />
        public override string GetString(int ordinal) => Get<string>(ordinal);

        /// <inheritdoc />
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var b = Get<byte[]>(ordinal);
            if (buffer == null) return b.Length;
            int n = (int)Math.Max(0, Math.Min(length, b.Length - dataOffset));
            Array.Copy(b, dataOffset, buffer, bufferOffset, n);
            return n;
        }

        /// <inheritdoc />
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var s = GetString(ordinal);
            if (buffer == null) return s.Length;
            int n = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }

        /// <inheritdoc />
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        /// <inheritdoc />
        public override DataTable GetSchemaTable()
        {
            if (Current == null) return null;
            var t = new DataTable("SchemaTable") { Locale = CultureInfo.InvariantCulture };
            foreach (var col in ("ColumnName:s ColumnOrdinal:i ColumnSize:i NumericPrecision:h NumericScale:h IsUnique:b IsKey:b BaseServerName:s BaseCatalogName:s BaseColumnName:s " +
                "BaseSchemaName:s BaseTableName:s DataType:t AllowDBNull:b ProviderType:i IsAliased:b IsExpression:b IsIdentity:b IsAutoIncrement:b IsRowVersion:b IsHidden:b IsLong:b IsReadOnly:b DataTypeName:s").Split(' '))
            {
                var nt = col.Split(':');
                t.Columns.Add(nt[0], nt[1] == "s" ? typeof(string) : nt[1] == "i" ? typeof(int) : nt[1] == "h" ? typeof(short) : nt[1] == "b" ? typeof(bool) : typeof(Type));
            }
            for (int i = 0; i < FieldCount; i++)
            {
                // Every row gets ColumnSize -1, AllowDBNull true, ProviderType 0, null precision,
                // scale and base names, and false key and identity flags. The table also has fewer
                // columns than SqlDataReader's schema table, which fills these from server
                // metadata.
                t.Rows.Add(Current.Names[i], i, -1, DBNull.Value, DBNull.Value, false, false, DBNull.Value, DBNull.Value, Current.Names[i], DBNull.Value, DBNull.Value,
                    Current.Types[i], true, 0, false, false, false, false, false, false, false, false, Current.TypeNames[i]);
            }
            return t;
        }
    }
}
