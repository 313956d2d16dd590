// Stands in for Microsoft SQL Server: SQL Server's data types (CLR mapping, catalog facts) and the
// value conversions between CLR values and what SQLite stores.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>SQL Server type facts and value conversion.</summary>
    internal static class SqlTypes
    {
        private static readonly Regex DateText = new Regex(@"^\d{4}-\d{2}-\d{2}( \d{2}:\d{2}(:\d{2}(\.\d+)?)?)?$", RegexOptions.Compiled);

        private static readonly string[] DateFormats =
        {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyyMMdd", "yyyyMMdd HH:mm:ss"
        };

        /// <summary>Base type name of a declared type ("NVARCHAR(50)" → "nvarchar").</summary>
        public static string Base(string declared)
        {
            if (string.IsNullOrEmpty(declared)) return "";
            var s = declared.Trim().ToLowerInvariant();
            int p = s.IndexOf('(');
            if (p >= 0) s = s.Substring(0, p).Trim();
            p = s.IndexOf(' ');
            if (p >= 0) s = s.Substring(0, p); // "MONEY REAL": amounts as the stand-in declares them (TSqlRewriter.RewriteCreateTable)
            s = s.Trim('[', ']');
            // Only INTEGER is folded onto int; other T-SQL synonyms that SQL Server accepts, such
            // as DEC or DOUBLE PRECISION, keep their own base name here ("dec", "double"), and
            // ClrType then returns null for them.
            return s == "integer" ? "int" : s;
        }

        /// <summary>Arguments of a declared type ("DECIMAL(18,4)" → [18, 4]; MAX → -1).</summary>
        public static int[] Args(string declared)
        {
            if (string.IsNullOrEmpty(declared)) return new int[0];
            int p = declared.IndexOf('('), q = declared.LastIndexOf(')');
            if (p < 0 || q < p) return new int[0];
            var parts = declared.Substring(p + 1, q - p - 1).Split(',');
            var res = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                res[i] = parts[i].Trim().Equals("MAX", StringComparison.OrdinalIgnoreCase) ? -1 : int.TryParse(parts[i].Trim(), out var v) ? v : 0;
            return res;
        }

        /// <summary>Decimal places of a declared MONEY/DECIMAL/NUMERIC type ("DECIMAL(18,4)" → 4, MONEY → 4), -1 for other types.</summary>
        public static int Scale(string declared)
        {
            if (ClrType(declared) != typeof(decimal)) return -1;
            var args = Args(declared);
            return args.Length > 1 ? args[1] : Base(declared).EndsWith("money", StringComparison.Ordinal) ? 4 : 0;
        }

        /// <summary>True for character types.</summary>
        public static bool IsText(string declared)
        {
            switch (Base(declared))
            {
                case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "sysname": case "xml": return true;
                default: return false;
            }
        }

        /// <summary>SQLite type to use in CAST for a T-SQL type name.</summary>
        public static string CastTarget(string typeName)
        {
            var clr = ClrType(typeName);
            if (clr == typeof(int) || clr == typeof(short) || clr == typeof(byte) || clr == typeof(long) || clr == typeof(bool)) return "INTEGER";
            if (clr == typeof(decimal)) return "NUMERIC";
            if (clr == typeof(double) || clr == typeof(float)) return "REAL";
            if (clr == typeof(byte[])) return "BLOB";
            return "TEXT";
        }

        /// <summary>CLR type SQL Server hands back for a declared type, or null when unknown.</summary>
        public static Type ClrType(string declared)
        {
            switch (Base(declared))
            {
                case "int": return typeof(int);
                case "smallint": return typeof(short);
                case "tinyint": return typeof(byte);
                case "bigint": return typeof(long);
                case "bit": return typeof(bool);
                case "money": case "smallmoney": case "decimal": case "numeric": return typeof(decimal);
                case "float": return typeof(double);
                case "real": return typeof(float);
                case "datetime": case "smalldatetime": case "date": case "datetime2": return typeof(DateTime);
                case "uniqueidentifier": return typeof(Guid);
                case "varbinary": case "binary": case "image": case "timestamp": case "rowversion": case "blob": return typeof(byte[]);
                // TIME gives string here, whereas SQL Server's ADO.NET client returns TimeSpan for
                // time columns; DATETIMEOFFSET and SQL_VARIANT, which SQL Server supports, reach
                // the default and give null.
                case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "sysname": case "xml": case "time": return typeof(string);
                default: return null;
            }
        }

        /// <summary>Converts a CLR parameter value into what SQLite stores.</summary>
        public static object ToStore(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case DBNull _: return v;
                case bool b: return b ? 1L : 0L;
                case DateTime d: return FormatDate(d);
                // The offset is dropped and only the local DateTime part is stored, unlike SQL
                // Server's datetimeoffset, which keeps the offset with the value.
                case DateTimeOffset o: return FormatDate(o.DateTime);
                case Guid g: return g.ToString("D");
                // Decimals become double, so only about 15 to 17 significant digits survive, while
                // SQL Server keeps DECIMAL values exactly up to 38 digits.
                case decimal m: return (double)m;
                case char c: return c.ToString();
                case TimeSpan ts: return ts.ToString("c");
                case Enum e: return Convert.ToInt64(e, CultureInfo.InvariantCulture);
                case byte _: case sbyte _: case short _: case ushort _: case int _: case uint _: return Convert.ToInt64(v, CultureInfo.InvariantCulture);
                default: return v;
            }
        }

        /// <summary>Date text as the stand-in stores it (milliseconds only when present).</summary>
        public static string FormatDate(DateTime d) =>
            d.ToString(d.Millisecond != 0 ? "yyyy-MM-dd HH:mm:ss.fff" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>Parses stored date text.</summary>
        public static bool TryParseDate(string s, out DateTime d) =>
            DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ||
            DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);

        /// <summary>True when text looks like a stored date.</summary>
        public static bool LooksLikeDate(string s) => DateText.IsMatch(s);

        /// <summary>Converts a value read from SQLite to the CLR type SQL Server would give; returns the value unchanged if it cannot.</summary>
        public static object ToClr(object v, Type target)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (target == null || target.IsInstanceOfType(v)) return v;
            try
            {
                if (target == typeof(Guid))
                    return v is byte[] b && b.Length == 16 ? new Guid(b) : Guid.Parse(Convert.ToString(v, CultureInfo.InvariantCulture));
                if (target == typeof(DateTime))
                    return v is string s && TryParseDate(s, out var d) ? d : v is double od ? DateTime.FromOADate(od) : v;
                if (target == typeof(bool))
                    return v is string bs ? (bs == "1" || bs.Equals("true", StringComparison.OrdinalIgnoreCase) || bs == "-1") : Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
                if (target == typeof(byte[]))
                    return v is string ts ? System.Text.Encoding.UTF8.GetBytes(ts) : v;
                if (target == typeof(string))
                    return v is byte[] bb ? System.Text.Encoding.UTF8.GetString(bb) : Convert.ToString(v, CultureInfo.InvariantCulture);
                if (target == typeof(decimal) && v is double dd) return (decimal)dd;
                return Convert.ChangeType(v, target, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return v;
            }
        }

        /// <summary>SQL Server catalog facts per type: system_type_id, max_length, precision, scale.</summary>
        public static readonly (string Name, int Id, int MaxLength, int Precision, int Scale)[] Catalog =
        {
            ("image", 34, 16, 0, 0), ("text", 35, 16, 0, 0), ("uniqueidentifier", 36, 16, 0, 0), ("date", 40, 3, 10, 0),
            ("time", 41, 5, 16, 7), ("datetime2", 42, 8, 27, 7), ("tinyint", 48, 1, 3, 0), ("smallint", 52, 2, 5, 0),
            ("int", 56, 4, 10, 0), ("smalldatetime", 58, 4, 16, 0), ("real", 59, 4, 24, 0), ("money", 60, 8, 19, 4),
            ("datetime", 61, 8, 23, 3), ("float", 62, 8, 53, 0), ("ntext", 99, 16, 0, 0), ("bit", 104, 1, 1, 0),
            ("decimal", 106, 17, 38, 38), ("numeric", 108, 17, 38, 38), ("smallmoney", 122, 4, 10, 4), ("bigint", 127, 8, 19, 0),
            ("varbinary", 165, 8000, 0, 0), ("varchar", 167, 8000, 0, 0), ("binary", 173, 8000, 0, 0), ("char", 175, 8000, 0, 0),
            ("timestamp", 189, 8, 0, 0), ("nvarchar", 231, 8000, 0, 0), ("nchar", 239, 8000, 0, 0), ("xml", 241, -1, 0, 0)
        };
    }
}
