using System.Collections.Generic;
using System.Data.Common;

namespace jalteza.Common.DataAccess.Extensions
{
	/// <summary>
	/// Provides extension methods for DbDataReader to simplify working with result sets.
	/// </summary>
    public static class DbReaderExtensions
    {
		#region INT16
		/// <summary>
		/// Get an integer (16 bit) value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>Integer value.</returns>
		public static short GetInt16(this DbDataReader reader, string name)
		{
			// GetOrdinal throws IndexOutOfRangeException for an unknown column name.
			return reader.GetInt16(reader.GetOrdinal(name));
		}

		/// <summary>
		/// Gets a 'nullable' integer (16 bit) value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>Integer value or null.</returns>
		public static short? GetNullableInt16(this DbDataReader reader, string name)
		{
			// Checking IsDBNull first matters because the typed reader getters throw on SQL NULL.
			return reader.IsDBNull(name) ? (short?)null : reader.GetInt16(name);
		}
		#endregion

		#region INT32
		/// <summary>
		/// Get an integer (32 bit) value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>Integer value.</returns>
		public static int GetInt32(this DbDataReader reader, string name)
		{
			return reader.GetInt32(reader.GetOrdinal(name));
		}

		/// <summary>
		/// Gets a 'nullable' integer (32 bit) value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>Integer value or null.</returns>
		public static int? GetNullableInt32(this DbDataReader reader, string name)
		{
			return reader.IsDBNull(name) ? (int?)null : reader.GetInt32(name);
		}
		#endregion

		#region INT64
		/// <summary>
		/// Get an integer (64 bit) value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>Integer value.</returns>
		public static long GetInt64(this DbDataReader reader, string name)
		{
			return reader.GetInt64(reader.GetOrdinal(name));
		}

		/// <summary>
		/// Gets a 'nullable' integer (64 bit) value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>Integer value or null.</returns>
		public static long? GetNullableInt64(this DbDataReader reader, string name)
		{
			return reader.IsDBNull(name) ? (long?)null : reader.GetInt64(name);
		}
		#endregion

		#region STRING
		/// <summary>
		/// Get a string value for the specified column name
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A string value for the specified column.</returns>
		public static string GetString(this DbDataReader reader, string name)
		{
			return reader.GetString(reader.GetOrdinal(name));
		}

		/// <summary>
		/// Get a 'nullable' string value for the specified column.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A string value or null for the specified column.</returns>
		public static string GetNullableString(this DbDataReader reader, string name)
		{
			return reader.IsDBNull(name) ? null : reader.GetString(name);
		}
		#endregion

		#region Double
		/// <summary>
		/// Get an double value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A double value.</returns>
		public static double GetDouble(this DbDataReader reader, string name)
		{
			return reader.GetDouble(reader.GetOrdinal(name));
		}

		/// <summary>
		/// Get a 'nullable' double value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A 'nullable' double value.</returns>
		public static double? GetNullableDouble(this DbDataReader reader, string name)
		{
			// This calls the by-name overload directly and gives the same result as the other
			// nullable getters.
			return reader.IsDBNull(name) ? (double?)null : GetDouble(reader, name);
		}
		#endregion

		#region DECIMAL
		/// <summary>
		/// Get a decimal value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A decimal value</returns>
		public static decimal GetDecimal(this DbDataReader reader, string name)
		{
			return reader.GetDecimal(reader.GetOrdinal(name));
		}

		/// <summary>
		/// Get a 'nullable' decimal value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A 'nullable' decimal value.</returns>
		public static decimal? GetNullableDecimal(this DbDataReader reader, string name)
		{
			return reader.IsDBNull(name) ? (decimal?)null : reader.GetDecimal(name);
		}
		#endregion

		#region IsDBNull
		/// <summary>
		/// Check whether the specified field is NULL or NOT, resolves the field name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>Returns true, if the field's value is null.</returns>
		public static bool IsDBNull(this DbDataReader reader, string name)
		{
			return reader.IsDBNull(reader.GetOrdinal(name));
		}
		#endregion

		#region BOOLEAN
		/// <summary>
		/// Get a boolean value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A boolean value.</returns>
		public static bool GetBoolean(this DbDataReader reader, string name)
		{
			// bool, short and int columns are all accepted. Any other non-null type falls through
			// to GetInt32, where it may throw. The ordinal is looked up again on each access.
			if (reader[reader.GetOrdinal(name)].GetType() == typeof(bool))
				return reader.GetBoolean(reader.GetOrdinal(name));
			if (reader[reader.GetOrdinal(name)].GetType() == typeof(short))
				return reader.GetInt16(reader.GetOrdinal(name)) != 0;
			// Any nonzero int counts as true.
			return reader.GetInt32(reader.GetOrdinal(name)) != 0;
		}

		/// <summary>
		/// Get a 'nullable' boolean value for the specified column name.
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A 'nullable' boolean value.</returns>
		public static bool? GetNullableBoolean(this DbDataReader reader, string name)
		{
			return reader.IsDBNull(name) ? (bool?)null : reader.GetBoolean(name);
		}
		#endregion

		#region DateTime
		/// <summary>
		/// Get a datetime value for the specified column name
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A datetime value.</returns>
		public static System.DateTime GetDateTime(this DbDataReader reader, string name)
		{
			return reader.GetDateTime(reader.GetOrdinal(name));
		}

		/// <summary>
		/// Get a 'nullable' datetime value for the specified column name
		/// </summary>
		/// <param name="reader">An IDataReader object.</param>
		/// <param name="name">Field name in 'reader'.</param>
		/// <returns>A 'nullable' datetime value or null.</returns>
		public static System.DateTime? GetNullableDateTime(this DbDataReader reader, string name)
		{
			return reader.IsDBNull(name) ? (System.DateTime?)null : reader.GetDateTime(name);
		}
		#endregion

        #region AsEnumerable
        /// <summary>
        /// Provides a wrapper around DbDataReader to process the data as an IEnumerable.
        /// This allows using techniques like Linq against data result sets.
        /// </summary>
        public static IEnumerable<DataReaderRow> AsEnumerable(this DbDataReader reader)
        {
            // The reader is disposed when enumeration finishes, or when the consumer stops early
            // and disposes the enumerator. An enumeration abandoned without disposal leaves the
            // reader open.
            using (reader)
            {
                // Built once per result set, so every row shares one map.
                var nameLookup = BuildColumnNameDictionary(reader);
                // The sequence is lazy and can be enumerated only once, because the reader is
                // forward-only.
                while (reader.Read())
                    yield return new DataReaderRow(reader, nameLookup);
            }
        } 
        #endregion

        #region ContainsColumn
        public static bool ContainsColumn(this DbDataReader reader, string columnName)
        {
            // The map is rebuilt on every call, which costs time in proportion to FieldCount.
            var nameLookup = BuildColumnNameDictionary(reader);
            return nameLookup.ContainsKey(columnName);
        }
        #endregion

        private static Dictionary<string, int> BuildColumnNameDictionary(DbDataReader reader)
        {
            // Column names are compared without regard to case. When result columns share a name,
            // the first column's ordinal is kept.
            var map = new Dictionary<string, int>(reader.FieldCount, System.StringComparer.CurrentCultureIgnoreCase);
            for (int i = 0; i < reader.FieldCount; i++)
                if (!map.ContainsKey(reader.GetName(i)))
                    map.Add(reader.GetName(i), i);

            return map;
        }
    }
}
