// Stands in for Microsoft SQL Server: the T-SQL built-in functions SQLite lacks, registered with
// Mono.Data.Sqlite (GETDATE, DATEADD, DATEDIFF, CHARINDEX, CHECKSUM, LEN, LEFT, RIGHT, NEWID, T-SQL LIKE, …),
// and SUM in System.Decimal over SQLite's own.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>Registers the T-SQL functions with SQLite (once per process).</summary>
    internal static class StandInFunctions
    {
        /// <summary>Registers all functions; the connection's static constructor calls it once.</summary>
        public static void Register()
        {
            foreach (var t in typeof(StandInFunctions).GetNestedTypes(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                if (typeof(SqliteFunction).IsAssignableFrom(t)) SqliteFunction.RegisterFunction(t);
        }

        private static bool IsNull(object o) => o == null || o is DBNull;

        private static DateTime? Date(object o)
        {
            if (IsNull(o)) return null;
            if (o is DateTime d) return d;
            if (o is string s && SqlTypes.TryParseDate(s, out var p)) return p;
            if (o is long || o is double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(o, CultureInfo.InvariantCulture));
            return null;
        }

        private static string Part(object o)
        {
            switch (Convert.ToString(o, CultureInfo.InvariantCulture).Trim().ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "y";
                case "qq": case "q": case "quarter": return "q";
                case "mm": case "m": case "month": return "m";
                case "dy": case "y": case "dayofyear": return "dy";
                case "dd": case "d": case "day": return "d";
                case "wk": case "ww": case "week": return "wk";
                case "dw": case "w": case "weekday": return "dw";
                case "hh": case "hour": return "h";
                case "mi": case "n": case "minute": return "mi";
                case "ss": case "s": case "second": return "s";
                case "ms": case "millisecond": return "ms";
                default: return "d";
            }
        }

        [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        private sealed class GetDate : SqliteFunction { public override object Invoke(object[] a) => SqlTypes.FormatDate(DateTime.Now); }

        [SqliteFunction(Name = "DATEADD", Arguments = 3, FuncType = FunctionType.Scalar)]
        private sealed class DateAdd : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                var d = Date(a[2]);
                if (d == null || IsNull(a[1])) return DBNull.Value;
                var n = Convert.ToDouble(a[1], CultureInfo.InvariantCulture);
                int i = (int)n;
                DateTime r;
                switch (Part(a[0]))
                {
                    case "y": r = d.Value.AddYears(i); break;
                    case "q": r = d.Value.AddMonths(3 * i); break;
                    case "m": r = d.Value.AddMonths(i); break;
                    case "wk": r = d.Value.AddDays(7 * i); break;
                    case "h": r = d.Value.AddHours(i); break;
                    case "mi": r = d.Value.AddMinutes(i); break;
                    case "s": r = d.Value.AddSeconds(i); break;
                    case "ms": r = d.Value.AddMilliseconds(i); break;
                    default: r = d.Value.AddDays(i); break;
                }
                return SqlTypes.FormatDate(r);
            }
        }

        [SqliteFunction(Name = "DATEDIFF", Arguments = 3, FuncType = FunctionType.Scalar)]
        private sealed class DateDiff : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                var x = Date(a[1]);
                var y = Date(a[2]);
                if (x == null || y == null) return DBNull.Value;
                DateTime s = x.Value, e = y.Value;
                switch (Part(a[0]))
                {
                    case "y": return (long)(e.Year - s.Year);
                    case "q": return (long)((e.Year - s.Year) * 4 + (e.Month - 1) / 3 - (s.Month - 1) / 3);
                    case "m": return (long)((e.Year - s.Year) * 12 + e.Month - s.Month);
                    case "wk": return (long)((e.Date - s.Date).Days + (int)s.DayOfWeek - (int)e.DayOfWeek) / 7;
                    case "h": return (long)(new DateTime(e.Year, e.Month, e.Day, e.Hour, 0, 0) - new DateTime(s.Year, s.Month, s.Day, s.Hour, 0, 0)).TotalHours;
                    case "mi": return (long)(e.AddSeconds(-e.Second).AddMilliseconds(-e.Millisecond) - s.AddSeconds(-s.Second).AddMilliseconds(-s.Millisecond)).TotalMinutes;
                    case "s": return (long)(e.AddMilliseconds(-e.Millisecond) - s.AddMilliseconds(-s.Millisecond)).TotalSeconds;
                    case "ms": return (long)(e - s).TotalMilliseconds;
                    default: return (long)(e.Date - s.Date).TotalDays;
                }
            }
        }

        [SqliteFunction(Name = "CHARINDEX", Arguments = -1, FuncType = FunctionType.Scalar)]
        private sealed class CharIndex : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                // An empty search string matches at the start position here, so CHARINDEX('',
                // 'abc') gives 1, whereas SQL Server returns 0.
                if (a.Length < 2 || IsNull(a[0]) || IsNull(a[1])) return DBNull.Value;
                string find = Convert.ToString(a[0], CultureInfo.InvariantCulture), s = Convert.ToString(a[1], CultureInfo.InvariantCulture);
                int start = a.Length > 2 && !IsNull(a[2]) ? Math.Max(1, Convert.ToInt32(a[2], CultureInfo.InvariantCulture)) : 1;
                if (start > s.Length) return 0L;
                return (long)(s.IndexOf(find, start - 1, StringComparison.OrdinalIgnoreCase) + 1);
            }
        }

        [SqliteFunction(Name = "CHECKSUM", Arguments = -1, FuncType = FunctionType.Scalar)]
        private sealed class Checksum : SqliteFunction
        {
            /// <summary>
            /// The result is an FNV-style mix of each argument's text, upper-cased and with
            /// trailing spaces dropped. It does not reproduce SQL Server's CHECKSUM numbers, so
            /// only values computed here compare meaningfully with each other.
            /// </summary>
            public override object Invoke(object[] a)
            {
                unchecked
                {
                    int h = 17;
                    foreach (var v in a)
                    {
                        int x = 0;
                        if (!IsNull(v))
                        {
                            var s = v is string str ? str.TrimEnd().ToUpperInvariant() : Convert.ToString(v, CultureInfo.InvariantCulture);
                            uint f = 2166136261;
                            foreach (var c in Encoding.UTF8.GetBytes(s)) f = (f ^ c) * 16777619;
                            x = (int)f;
                        }
                        h = (h << 4) ^ (int)((uint)h >> 28) ^ x;
                    }
                    return (long)h;
                }
            }
        }

        [SqliteFunction(Name = "sa_len", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class Len : SqliteFunction
        {
            public override object Invoke(object[] a) => IsNull(a[0]) ? (object)DBNull.Value : (long)Convert.ToString(a[0], CultureInfo.InvariantCulture).TrimEnd(' ').Length;
        }

        [SqliteFunction(Name = "sa_left", Arguments = 2, FuncType = FunctionType.Scalar)]
        private sealed class Left : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (IsNull(a[0]) || IsNull(a[1])) return DBNull.Value;
                var s = Convert.ToString(a[0], CultureInfo.InvariantCulture);
                // A negative length is clamped to 0 and gives an empty string; SQL Server's LEFT
                // and RIGHT raise an invalid-length error instead.
                int n = Math.Max(0, Convert.ToInt32(a[1], CultureInfo.InvariantCulture));
                return s.Length <= n ? s : s.Substring(0, n);
            }
        }

        [SqliteFunction(Name = "sa_right", Arguments = 2, FuncType = FunctionType.Scalar)]
        private sealed class Right : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (IsNull(a[0]) || IsNull(a[1])) return DBNull.Value;
                var s = Convert.ToString(a[0], CultureInfo.InvariantCulture);
                int n = Math.Max(0, Convert.ToInt32(a[1], CultureInfo.InvariantCulture));
                return s.Length <= n ? s : s.Substring(s.Length - n);
            }
        }

        [SqliteFunction(Name = "NEWID", Arguments = 0, FuncType = FunctionType.Scalar)]
        private sealed class NewId : SqliteFunction { public override object Invoke(object[] a) => Guid.NewGuid().ToString("D"); }

        [SqliteFunction(Name = "sa_objhash", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class ObjHash : SqliteFunction
        {
            public override object Invoke(object[] a) => IsNull(a[0]) ? (object)DBNull.Value : (long)ObjectId(Convert.ToString(a[0], CultureInfo.InvariantCulture));
        }

        /// <summary>SUM as SQL Server adds MONEY/DECIMAL: exactly, in System.Decimal; a sum of integers stays an integer.</summary>
        [SqliteFunction(Name = "SUM", Arguments = 1, FuncType = FunctionType.Aggregate)]
        private sealed class Sum : SqliteFunction
        {
            private sealed class Total { public decimal Value; public bool IsReal; }

            public override void Step(object[] a, int stepNumber, ref object contextData)
            {
                if (IsNull(a[0])) return;
                var total = (Total)(contextData ?? (contextData = new Total()));
                total.IsReal |= !(a[0] is long);
                // Strings that parse as numbers are added and other strings add 0, whereas SQL
                // Server rejects SUM over character data.
                total.Value += a[0] is double d ? (decimal)d : a[0] is long l ? l
                    : decimal.TryParse(Convert.ToString(a[0], CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out var m) ? m : 0m;
            }

            /// <summary>
            /// A sum with any non-integer input comes back as double, not the decimal SQL Server
            /// returns. An all-integer sum stays a 64-bit long, where SQL Server's SUM over int
            /// fails once it leaves the int range.
            /// </summary>
            public override object Final(object contextData) =>
                contextData is Total t ? (t.IsReal ? (object)(double)t.Value : (long)t.Value) : DBNull.Value;
        }

        /// <summary>A REAL value rounded to the money scale (4 places), other values unchanged: the rewriter compares arithmetic over amounts with it.</summary>
        [SqliteFunction(Name = "sa_money", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class Money : SqliteFunction
        {
            public override object Invoke(object[] a) =>
                a[0] is double d && Math.Abs(d) < 7.9e27 ? (double)Math.Round((decimal)d, 4, MidpointRounding.AwayFromZero) : a[0];
        }

        /// <summary>The object id the stand-in catalog gives a name ("[dbo].[T]", "dbo.T" and "T" are the same object).</summary>
        public static int ObjectId(string name)
        {
            var s = name.Replace("[", "").Replace("]", "").Replace("\"", "").Trim();
            int dot = s.LastIndexOf('.');
            // Only the part after the last dot counts, so same-named objects in different schemas
            // share one id here, unlike SQL Server's OBJECT_ID. The ids are hashes and do not
            // match SQL Server's.
            if (dot >= 0) s = s.Substring(dot + 1);
            s = s.ToLowerInvariant();
            unchecked
            {
                uint h = 2166136261;
                foreach (var c in s) h = (h ^ c) * 16777619;
                int r = (int)(h & 0x7FFFFFFF);
                return r == 0 ? 1 : r;
            }
        }

        private static readonly ConcurrentDictionary<string, Regex> _likeCache = new ConcurrentDictionary<string, Regex>();

        /// <summary>T-SQL LIKE (case-insensitive, with [..] classes) as a regular expression.</summary>
        public static Regex LikeRegex(string pattern, string escape)
        {
            return _likeCache.GetOrAdd(pattern + "\u0001" + escape, _ =>
            {
                var sb = new StringBuilder("^");
                for (int i = 0; i < pattern.Length; i++)
                {
                    char c = pattern[i];
                    if (escape != null && escape.Length == 1 && c == escape[0] && i + 1 < pattern.Length) { sb.Append(Regex.Escape(pattern[++i].ToString())); continue; }
                    if (c == '%') sb.Append(".*");
                    else if (c == '_') sb.Append('.');
                    else if (c == '[')
                    {
                        int e = pattern.IndexOf(']', i + 1);
                        if (e <= i + 1) { sb.Append("\\["); continue; }
                        var body = pattern.Substring(i + 1, e - i - 1);
                        bool neg = body.StartsWith("^", StringComparison.Ordinal);
                        if (neg) body = body.Substring(1);
                        sb.Append('[').Append(neg ? "^" : "").Append(body.Replace("\\", "\\\\").Replace("[", "\\[")).Append(']');
                        i = e;
                    }
                    else sb.Append(Regex.Escape(c.ToString()));
                }
                sb.Append('$');
                return new Regex(sb.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            });
        }

        [SqliteFunction(Name = "like", Arguments = 2, FuncType = FunctionType.Scalar)]
        private sealed class Like2 : SqliteFunction
        {
            public override object Invoke(object[] a) =>
                IsNull(a[0]) || IsNull(a[1]) ? (object)DBNull.Value : LikeRegex(Convert.ToString(a[0], CultureInfo.InvariantCulture), null).IsMatch(Convert.ToString(a[1], CultureInfo.InvariantCulture)) ? 1L : 0L;
        }

        [SqliteFunction(Name = "like", Arguments = 3, FuncType = FunctionType.Scalar)]
        private sealed class Like3 : SqliteFunction
        {
            public override object Invoke(object[] a) =>
                IsNull(a[0]) || IsNull(a[1]) ? (object)DBNull.Value : LikeRegex(Convert.ToString(a[0], CultureInfo.InvariantCulture), Convert.ToString(a[2], CultureInfo.InvariantCulture)).IsMatch(Convert.ToString(a[1], CultureInfo.InvariantCulture)) ? 1L : 0L;
        }
    }
}
