// Stands in for the ERP SDK (Sagede.Core.*): only what the add-on calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Sagede.Core.Data
{
    /// <summary>Element of a data container tree.</summary>
    public interface IDataContainerElement
    {
    }

    /// <summary>Name/value property bag behind SData contracts.</summary>
    public class DataContainer : IDataContainerElement
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public DataContainer()
        {
        }

        /// <summary>Creates a container copying the values of another container.</summary>
        public DataContainer(IDataContainerElement element)
        {
            if (element is DataContainer other)
            {
                foreach (var pair in other._values)
                {
                    _values[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>Gets or sets a value by name.</summary>
        public object this[string name]
        {
            get => _values.TryGetValue(name, out var value) ? value : null;
            set => _values[name] = value;
        }

        /// <summary>Gets a value converted to <typeparamref name="T"/>, default when missing.</summary>
        public T GetValue<T>(string name)
        {
            var value = this[name];
            if (value == null || value is DBNull)
            {
                return default(T);
            }

            if (value is T typed)
            {
                return typed;
            }

            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>Gets a child element, creating it when missing.</summary>
        public T GetChild<T>(string name) where T : class, IDataContainerElement, new()
        {
            if (!(this[name] is T child))
            {
                child = new T();
                this[name] = child;
            }

            return child;
        }
        public void SetChild(string name, IDataContainerElement child) => this[name] = child;
    }

    /// <summary>A list of data containers.</summary>
    public class DataContainerSet<T> : List<T>, IDataContainerElement
    {
    }
}

namespace Sagede.Core.Expressions
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_CoreExpressions
    {
    }
}

namespace Sagede.Core.MultiUser
{
    /// <summary>Lock modes of a semaphore.</summary>
    public enum SemaphoreLockMode
    {
        Shared = 0,
        Exclusive = 1,
    }

    /// <summary>Hands out named multi-user locks (process-wide lock table).</summary>
    public class MultiUserService
    {
        private readonly string _user;

        internal MultiUserService(string user) => _user = user;

        /// <summary>Tries to take the lock <paramref name="name"/>/<paramref name="atom"/>; check <see cref="Semaphore.Failed"/>.</summary>
        public Semaphore AquireSemaphore(string name, string atom, SemaphoreLockMode mode)
        {
            var semaphore = new Semaphore(name + "|" + atom, mode, _user);
            semaphore.Retry();
            return semaphore;
        }
    }

    /// <summary>A named lock; released on dispose.</summary>
    public class Semaphore : IDisposable
    {
        private static readonly Dictionary<string, List<Semaphore>> _locks = new Dictionary<string, List<Semaphore>>(StringComparer.OrdinalIgnoreCase);
        private readonly string _key;
        private readonly SemaphoreLockMode _mode;
        private readonly string _user;
        private DateTime _since;
        private bool _held;

        internal Semaphore(string key, SemaphoreLockMode mode, string user)
        {
            _key = key;
            _mode = mode;
            _user = user;
            Failed = true;
        }

        /// <summary>True while the lock is not granted.</summary>
        public bool Failed { get; private set; }

        /// <summary>Who holds the lock (when <see cref="Failed"/>).</summary>
        public string LockDescription { get; private set; }

        /// <summary>Tries again to take the lock.</summary>
        public void Retry()
        {
            lock (_locks)
            {
                if (_held)
                {
                    Failed = false;
                    return;
                }

                if (!_locks.TryGetValue(_key, out var holders))
                {
                    holders = new List<Semaphore>();
                    _locks[_key] = holders;
                }

                var blocker = holders.FirstOrDefault(h => h._mode == SemaphoreLockMode.Exclusive || _mode == SemaphoreLockMode.Exclusive);
                if (blocker != null)
                {
                    Failed = true;
                    LockDescription = $"'{_key}' is locked by {blocker._user} since {blocker._since:G}";
                    return;
                }

                _since = DateTime.Now;
                holders.Add(this);
                _held = true;
                Failed = false;
                LockDescription = null;
            }
        }

        public void Dispose()
        {
            lock (_locks)
            {
                if (_held && _locks.TryGetValue(_key, out var holders))
                {
                    holders.Remove(this);
                    if (holders.Count == 0)
                    {
                        _locks.Remove(_key);
                    }
                }

                _held = false;
            }
        }
    }
}

namespace Sagede.Core.Tools
{
    public static class BitOperations
    {
        /// <summary>Sets or clears bit <paramref name="bit"/> of <paramref name="value"/>.</summary>
        public static int SetBit(int value, int bit, bool on) => on ? value | (1 << bit) : value & ~(1 << bit);
    }

    /// <summary>Calendar week after DIN 1355 / ISO 8601.</summary>
    public class CalendarWeekDIN1355
    {
        private readonly int _year;
        private readonly int _week;

        private CalendarWeekDIN1355(int year, int week)
        {
            _year = year;
            _week = week;
        }

        /// <summary>The week of a date.</summary>
        public static CalendarWeekDIN1355 FromDate(DateTime date)
        {
            var day = (int)date.DayOfWeek;
            var thursday = date.Date.AddDays(3 - ((day + 6) % 7));
            var week = (thursday.DayOfYear - 1) / 7 + 1;
            return new CalendarWeekDIN1355(thursday.Year, week);
        }

        /// <summary>The week as number yyyyww.</summary>
        public int ToInt32 => _year * 100 + _week;
    }

    /// <summary>Tolerant conversions of database values.</summary>
    public static class ConversionHelper
    {
        private static bool IsNull(object value) => value == null || value is DBNull || (value is string s && s.Length == 0);

        /// <summary>Empty string to null.</summary>
        public static string EmptyStringToNull(string value) => string.IsNullOrEmpty(value) ? null : value;

        /// <summary>To boolean (numbers: non-zero is true).</summary>
        public static bool ToBoolean(object value)
        {
            if (IsNull(value))
            {
                return false;
            }

            if (value is bool b)
            {
                return b;
            }

            if (value is string s && bool.TryParse(s, out var parsed))
            {
                return parsed;
            }

            return ToDecimal(value) != 0m;
        }

        /// <summary>To date, <see cref="DateTime.MinValue"/> when null.</summary>
        public static DateTime ToDateTime(object value) => IsNull(value) ? DateTime.MinValue : Convert.ToDateTime(value, CultureInfo.CurrentCulture);

        /// <summary>To the database boolean (-1 true, 0 false).</summary>
        public static short ToDBBoolean(object value) => ToBoolean(value) ? (short)-1 : (short)0;
        public static decimal ToDecimal(object value) => ToDecimal(value, false);

        /// <summary>To decimal, optionally parsing invariant.</summary>
        public static decimal ToDecimal(object value, bool useInvariantCulture) => IsNull(value) ? 0m : Convert.ToDecimal(value, Culture(useInvariantCulture));
        public static double ToDouble(object value) => ToDouble(value, false);

        /// <summary>To double, optionally parsing invariant.</summary>
        public static double ToDouble(object value, bool useInvariantCulture) => IsNull(value) ? 0d : Convert.ToDouble(value, Culture(useInvariantCulture));
        public static short ToInt16(object value) => IsNull(value) ? (short)0 : value is bool b ? (short)(b ? -1 : 0) : Convert.ToInt16(value, CultureInfo.CurrentCulture);
        public static int ToInt32(object value) => IsNull(value) ? 0 : value is bool b ? (b ? -1 : 0) : Convert.ToInt32(value, CultureInfo.CurrentCulture);
        public static float ToSingle(object value) => ToSingle(value, false);

        /// <summary>To float, optionally parsing invariant.</summary>
        public static float ToSingle(object value, bool useInvariantCulture) => IsNull(value) ? 0f : Convert.ToSingle(value, Culture(useInvariantCulture));

        /// <summary>To string, empty when null.</summary>
        public static string ToString(object value) => ToString(value, false);

        /// <summary>To string, optionally formatting invariant.</summary>
        public static string ToString(object value, bool useInvariantCulture) =>
            value == null || value is DBNull ? string.Empty : Convert.ToString(value, Culture(useInvariantCulture));

        private static CultureInfo Culture(bool invariant) => invariant ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
    }

    public static class DateTimeHelper
    {
        /// <summary>The "no date" sentinel.</summary>
        public static readonly DateTime NullDate = new DateTime(1899, 12, 30);
    }

    /// <summary>Event arguments carrying a value.</summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value) => Value = value;

        public T Value { get; set; }
    }

    public static class FileNameApi
    {
        /// <summary>Removes characters that are not allowed in file names.</summary>
        public static string FileNameRemoveChars(string name)
        {
            if (name == null)
            {
                return null;
            }

            var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToArray();
            return new string(name.Where(c => !invalid.Contains(c)).ToArray());
        }
    }

    public static class SqlStrings
    {
        /// <summary>Quotes a string as a T-SQL Unicode literal (N'…', quotes doubled); null gives NULL.</summary>
        public static string ToSqlString(this string value) => value == null ? "NULL" : "N'" + value.Replace("'", "''") + "'";
    }
}
