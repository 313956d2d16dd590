/*
 * Lets callers read DbDataReader columns by name instead of by ordinal. Each getter resolves the
 * name with GetOrdinal and then calls the reader's typed getter. The Nullable variants return null
 * when the column holds DBNull. AsEnumerable turns the reader into a lazy sequence of
 * DataReaderRow objects, all sharing one name-to-ordinal dictionary, and disposes the reader once
 * enumeration ends.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DataReaderRow = jalteza.Common.DataAccess.Extensions.DataReaderRow;

namespace jalteza.Common.Data.Extensions
{
    public static class DbReaderExtensions
    {
        public static byte GetByte(this DbDataReader reader, string name)
        {
            return reader.GetByte(reader.GetOrdinal(name));
        }

        public static short GetInt16(this DbDataReader reader, string name)
        {
            return reader.GetInt16(reader.GetOrdinal(name));
        }

        public static short? GetNullableInt16(this DbDataReader reader, string name)
        {
            // For a non-null value GetOrdinal runs twice, once for the null check and once for the
            // read; the same pattern repeats in the other Nullable getters except GetNullableGuid.
            return reader.IsDBNull(reader.GetOrdinal(name)) ? (short?)null : reader.GetInt16(reader.GetOrdinal(name));
        }

        public static int GetInt32(this DbDataReader reader, string name)
        {
            return reader.GetInt32(reader.GetOrdinal(name));
        }

        public static int? GetNullableInt32(this DbDataReader reader, string name)
        {
            return reader.IsDBNull(reader.GetOrdinal(name)) ? (int?)null : reader.GetInt32(reader.GetOrdinal(name));
        }

        public static long GetInt64(this DbDataReader reader, string name)
        {
            return reader.GetInt64(reader.GetOrdinal(name));
        }

        public static long? GetNullableInt64(this DbDataReader reader, string name)
        {
            return reader.IsDBNull(reader.GetOrdinal(name)) ? (long?)null : reader.GetInt64(reader.GetOrdinal(name));
        }

        public static string GetString(this DbDataReader reader, string name)
        {
            return reader.GetString(reader.GetOrdinal(name));
        }

        public static string GetNullableString(this DbDataReader reader, string name)
        {
            return reader.IsDBNull(reader.GetOrdinal(name)) ? null : reader.GetString(reader.GetOrdinal(name));
        }

        public static decimal GetDecimal(this DbDataReader reader, string name)
        {
            return reader.GetDecimal(reader.GetOrdinal(name));
        }

        public static decimal? GetNullableDecimal(this DbDataReader reader, string name)
        {
            return reader.IsDBNull(reader.GetOrdinal(name)) ? (decimal?)null : reader.GetDecimal(reader.GetOrdinal(name));
        }

        public static bool IsDBNull(this DbDataReader reader, string name)
        {
            return reader.IsDBNull(reader.GetOrdinal(name));
        }

        /// <summary>
        /// Accepts flags stored as a boolean or as an integer. A Boolean value is returned as is,
        /// an Int16 is true when it is non-zero, and anything else goes to GetInt32, so an int 2
        /// yields true and 0 yields false. A DBNull value also falls through to GetInt32, so
        /// nullable columns should use GetNullableBoolean.
        /// </summary>
        public static bool GetBoolean(this DbDataReader reader, string name)
        {
            if (reader[reader.GetOrdinal(name)].GetType() == Type.GetType("System.Boolean"))
            {
                return reader.GetBoolean(reader.GetOrdinal(name));
            }
            if (reader[reader.GetOrdinal(name)].GetType() == Type.GetType("System.Int16"))
            {
                return reader.GetInt16(reader.GetOrdinal(name)) != 0;
            }

            return reader.GetInt32(reader.GetOrdinal(name)) != 0;
        }

        public static bool? GetNullableBoolean(this DbDataReader reader, string name)
        {
            // Calls the name-based GetBoolean above, so nullable flags get the same Boolean, Int16
            // and Int32 handling.
            return reader.IsDBNull(reader.GetOrdinal(name)) ? (bool?)null : reader.GetBoolean(name);
        }

        public static DateTime GetDateTime(this DbDataReader reader, string name)
        {
            return reader.GetDateTime(reader.GetOrdinal(name));
        }

        public static DateTime? GetNullableDateTime(this DbDataReader reader, string name)
        {
            return reader.IsDBNull(reader.GetOrdinal(name)) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal(name));
        }

        public static Guid GetGuid(this DbDataReader reader, string name)
        {
            return reader.GetGuid(reader.GetOrdinal(name));
        }

        public static Guid? GetNullableGuid(this DbDataReader reader, string name)
        {
            var ordinal = reader.GetOrdinal(name);
            // The ordinal is resolved once here and reused for both the null check and the read.
            return reader.IsDBNull(ordinal) ? (Guid?)null : reader.GetGuid(ordinal);
        }

        internal static object GetValue(this DbDataReader reader, string name)
        {
            return reader.GetValue(reader.GetOrdinal(name));
        }

        /// <summary>
        /// As an iterator, this body starts running only at the first MoveNext. The using block
        /// disposes the reader when the foreach finishes or when the enumerator is disposed early,
        /// not when AsEnumerable returns.
        /// </summary>
        public static IEnumerable<DataReaderRow> AsEnumerable(this DbDataReader reader)
        {
            using (reader)
            {
                // Built once, before the first Read, and passed to every row together with the
                // same reader.
                var nameLookup = BuildColumnNameDictionary(reader);
                while (reader.Read())
                    yield return new DataReaderRow(reader, nameLookup);
            }
        }

        private static Dictionary<string, int> BuildColumnNameDictionary(DbDataReader reader)
        {
            // Names are compared without regard to case. When result columns share a name, the
            // first column's ordinal is kept.
            var lookup = new Dictionary<string, int>(reader.FieldCount, StringComparer.CurrentCultureIgnoreCase);
            // Example: columns Id, Name, ID give the lookup {Id: 0, Name: 1}, so asking for "ID"
            // yields column 0.
            for (int index = 0; index < reader.FieldCount; index++)
                if (!lookup.ContainsKey(reader.GetName(index)))
                    lookup.Add(reader.GetName(index), index);
            return lookup;
        }
    }
}
