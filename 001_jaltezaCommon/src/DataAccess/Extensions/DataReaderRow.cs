using System;
using System.Collections.Generic;
using System.Data.Common;

namespace jalteza.Common.DataAccess.Extensions
{
    /// <summary>
    /// Represents a row of data from a DbDataReader.
    /// </summary>
    public class DataReaderRow
    {
        /// <summary>
        /// Holds one row's values copied out of the reader, so the row stays readable after the
        /// reader has moved on to the next row or has been closed.
        /// </summary>
        private readonly object[] values;
        /// <summary>
        /// Column name to position map, shared by every row that comes from the same reader. It is
        /// never copied per row, so changing it would affect all of those rows.
        /// </summary>
        private readonly Dictionary<string, int> nameLookup;

        /// <summary>
        /// Copies every field of the reader's current row at once. The reader must already be
        /// positioned on a row by a successful Read call.
        /// </summary>
        internal DataReaderRow(DbDataReader reader, Dictionary<string, int> nameLookup)
        {
            values = new object[reader.FieldCount];
            // GetValues fills the array with DBNull.Value for SQL NULL columns, and IsDBNull
            // relies on that.
            reader.GetValues(values);
            this.nameLookup = nameLookup;
        }

        /// <summary>
        /// Constructs a new DataReaderRow.
        /// </summary>
        /// <param name="values">Values in the row.</param>
        /// <param name="nameLookup">
        /// Dictionary mapping column names to their positions.
        /// </param>
        public DataReaderRow(object[] values, Dictionary<string, int> nameLookup)
        {
            // The array and the map are kept by reference. The caller must not change them later,
            // and the map must point into this array's bounds.
            this.values = values;
            this.nameLookup = nameLookup;
        }

        /// <summary>
        /// Gets the value of the specified column as a Boolean.
        /// </summary>
        /// <param name="index">The column index.</param>
        public bool GetBoolean(int index)
        {
            // Integer columns are accepted as flags: any nonzero short or int reads as true, so 0
            // gives false and 1 or -1 give true. Any other type must already be a bool, or the
            // cast throws.
            var value = values[index];
            if (value is short)
                return ((short)value) != 0;
            if (value is int)
                return ((int)value) != 0;
            return (bool)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a Boolean.
        /// </summary>
        /// <param name="name">The column name.</param>
        public bool GetBoolean(string name)
        {
            return GetBoolean(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a DateTime.
        /// </summary>
        /// <param name="index">The column index.</param>
        public DateTime GetDateTime(int index)
        {
            // Each typed getter is a plain unboxing cast. The stored type must match exactly, so
            // an int column read through GetInt64 throws InvalidCastException, and so does a
            // DBNull value.
            return (DateTime)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a DateTime.
        /// </summary>
        /// <param name="name">The column name.</param>
        public DateTime GetDateTime(string name)
        {
            return GetDateTime(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a Decimal.
        /// </summary>
        /// <param name="index">The column index.</param>
        public decimal GetDecimal(int index)
        {
            return (decimal)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a Decimal.
        /// </summary>
        /// <param name="name">The column name.</param>
        public decimal GetDecimal(string name)
        {
            return GetDecimal(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a Double.
        /// </summary>
        /// <param name="index">The column index.</param>
        public double GetDouble(int index)
        {
            return (double)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a Double.
        /// </summary>
        /// <param name="name">The column name.</param>
        public double GetDouble(string name)
        {
            return GetDouble(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a Single.
        /// </summary>
        /// <param name="index">The column index.</param>
        public float GetFloat(int index)
        {
            return (float)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a Single.
        /// </summary>
        /// <param name="name">The column name.</param>
        public float GetFloat(string name)
        {
            return GetFloat(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a Guid.
        /// </summary>
        /// <param name="index">The column index.</param>
        public Guid GetGuid(int index)
        {
            return (Guid)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a Guid.
        /// </summary>
        /// <param name="name">The column name.</param>
        public Guid GetGuid(string name)
        {
            return GetGuid(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 16-bit signed integer.
        /// </summary>
        /// <param name="index">The column index.</param>
        public short GetInt16(int index)
        {
            return (short)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a 16-bit signed integer.
        /// </summary>
        /// <param name="name">The column name.</param>
        public short GetInt16(string name)
        {
            return GetInt16(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 32-bit signed integer.
        /// </summary>
        /// <param name="index">The column index.</param>
        public int GetInt32(int index)
        {
            return (int)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a 32-bit signed integer.
        /// </summary>
        /// <param name="name">The column name.</param>
        public int GetInt32(string name)
        {
            return GetInt32(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 64-bit signed integer.
        /// </summary>
        /// <param name="index">The column index.</param>
        public long GetInt64(int index)
        {
            return (long)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a 64-bit signed integer.
        /// </summary>
        /// <param name="name">The column name.</param>
        public long GetInt64(string name)
        {
            return GetInt64(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a string.
        /// </summary>
        /// <param name="index">The column index.</param>
        public string GetString(int index)
        {
            // A DBNull value is not a string, so this cast throws on SQL NULL. Use
            // GetNullableString for columns that allow null.
            return (string)values[index];
        }

        /// <summary>
        /// Gets the value of the specified column as a string.
        /// </summary>
        /// <param name="name">The column name.</param>
        public string GetString(string name)
        {
            return GetString(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets a value that indicates whether the column contains null values.
        /// </summary>
        /// <param name="index">The column index.</param>
        public bool IsDBNull(int index)
        {
            // Only DBNull.Value counts as null here. A plain null reference in an array passed to
            // the public constructor is not detected.
            return values[index] == DBNull.Value;
        }

        /// <summary>
        /// Gets a value that indicates whether the column contains null values.
        /// </summary>
        /// <param name="name">The column name.</param>
        public bool IsDBNull(string name)
        {
            return IsDBNull(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Boolean.
        /// </summary>
        /// <param name="index">The column index.</param>
        public bool? GetNullableBoolean(int index)
        {
            // The nullable getters check for DBNull first. Only after that do they use the strict
            // casts above, so a value of the wrong type still throws.
            return IsDBNull(index) ? (bool?)null : GetBoolean(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Boolean.
        /// </summary>
        /// <param name="name">The column name.</param>
        public bool? GetNullableBoolean(string name)
        {
            return GetNullableBoolean(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' DateTime.
        /// </summary>
        /// <param name="index">The column index.</param>
        public DateTime? GetNullableDateTime(int index)
        {
            return IsDBNull(index) ? (DateTime?)null : GetDateTime(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' DateTime.
        /// </summary>
        /// <param name="name">The column name.</param>
        public DateTime? GetNullableDateTime(string name)
        {
            return GetNullableDateTime(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Decimal.
        /// </summary>
        /// <param name="index">The column index.</param>
        public decimal? GetNullableDecimal(int index)
        {
            return IsDBNull(index) ? (decimal?)null : GetDecimal(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Decimal.
        /// </summary>
        /// <param name="name">The column name.</param>
        public decimal? GetNullableDecimal(string name)
        {
            return GetNullableDecimal(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Double.
        /// </summary>
        /// <param name="index">The column index.</param>
        public double? GetNullableDouble(int index)
        {
            return IsDBNull(index) ? (double?)null : GetDouble(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Double.
        /// </summary>
        /// <param name="name">The column name.</param>
        public double? GetNullableDouble(string name)
        {
            return GetNullableDouble(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Single.
        /// </summary>
        /// <param name="index">The column index.</param>
        public float? GetNullableFloat(int index)
        {
            return IsDBNull(index) ? (float?)null : GetFloat(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Single.
        /// </summary>
        /// <param name="name">The column name.</param>
        public float? GetNullableFloat(string name)
        {
            return GetNullableFloat(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Guid.
        /// </summary>
        /// <param name="index">The column index.</param>
        public Guid? GetNullableGuid(int index)
        {
            return IsDBNull(index) ? (Guid?)null : GetGuid(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' Guid.
        /// </summary>
        /// <param name="name">The column name.</param>
        public Guid? GetNullableGuid(string name)
        {
            return GetNullableGuid(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' 16-bit signed integer.
        /// </summary>
        /// <param name="index">The column index.</param>
        public short? GetNullableInt16(int index)
        {
            return IsDBNull(index) ? (short?)null : GetInt16(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' 16-bit signed integer.
        /// </summary>
        /// <param name="name">The column name.</param>
        public short? GetNullableInt16(string name)
        {
            return GetNullableInt16(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' 32-bit signed integer.
        /// </summary>
        /// <param name="index">The column index.</param>
        public int? GetNullableInt32(int index)
        {
            return IsDBNull(index) ? (int?)null : GetInt32(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' 32-bit signed integer.
        /// </summary>
        /// <param name="name">The column name.</param>
        public int? GetNullableInt32(string name)
        {
            return GetNullableInt32(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' 64-bit signed integer.
        /// </summary>
        /// <param name="index">The column index.</param>
        public long? GetNullableInt64(int index)
        {
            return IsDBNull(index) ? (long?)null : GetInt64(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' 64-bit signed integer.
        /// </summary>
        /// <param name="name">The column name.</param>
        public long? GetNullableInt64(string name)
        {
            return GetNullableInt64(GetColumnIndex(name));
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' string.
        /// </summary>
        /// <param name="index">The column index.</param>
        public string GetNullableString(int index)
        {
            return IsDBNull(index) ? null : GetString(index);
        }

        /// <summary>
        /// Gets the value of the specified column as a 'nullable' string.
        /// </summary>
        /// <param name="name">The column name.</param>
        public string GetNullableString(string name)
        {
            return GetNullableString(GetColumnIndex(name));
        }

        /// <summary>
        /// The lookup is case-insensitive when the map comes from the reader extensions. An unknown
        /// name throws KeyNotFoundException rather than returning a default value.
        /// </summary>
        private int GetColumnIndex(string columnName)
        {
            return nameLookup[columnName];
        }
    }
}
