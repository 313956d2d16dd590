/*
 * Supplies In, Like, LikeLeft and LikeRight as predicates that also run directly in memory. Run
 * that way, In is a membership test that returns false for a null collection. The Like methods are
 * substring, prefix and suffix tests that return false for a null value.
 */
using System.Collections.Generic;
using System.Linq;

namespace jalteza.Common.Data.Extensions
{
    public static class ExpressionParserExtensions
    {
        #region In

        public static bool In(this int value, IEnumerable<int> collection)
        {
            if (collection == null)
                return false;

            return collection.Contains(value);
        }

        public static bool In(this short value, IEnumerable<short> collection)
        {
            if (collection == null)
                return false;

            return collection.Contains(value);
        }

        /// <summary>
        /// Contains uses double.Equals, so a NaN value matches a NaN element here even though NaN
        /// == NaN is false.
        /// </summary>
        public static bool In(this double value, IEnumerable<double> collection)
        {
            if (collection == null)
                return false;

            return collection.Contains(value);
        }

        public static bool In(this decimal value, IEnumerable<decimal> collection)
        {
            if (collection == null)
                return false;

            return collection.Contains(value);
        }

        /// <summary>
        /// Comparison is case-sensitive and ordinal; a null value matches a null element in the
        /// collection.
        /// </summary>
        public static bool In(this string value, IEnumerable<string> collection)
        {
            if (collection == null)
                return false;

            return collection.Contains(value);
        }

        /// <summary>
        /// True when the value is one of <paramref name="values"/>; the parser writes SQL IN (...).
        /// </summary>
        public static bool In(this int value, params int[] values)
        {
            // The cast selects the IEnumerable overload. Without it, the call would bind to this
            // params overload again and recurse forever. A null array yields false.
            return In(value, (IEnumerable<int>)values);
        }

        /// <summary>
        /// True when the value is one of <paramref name="values"/>; the parser writes SQL IN (...).
        /// </summary>
        public static bool In(this string value, params string[] values)
        {
            return In(value, (IEnumerable<string>)values);
        }

        #endregion

        #region Like

        /// <summary>
        /// An empty match returns true for any non-null value, while a null match makes Contains
        /// throw ArgumentNullException.
        /// </summary>
        public static bool Like(this string value, string match)
        {
            if(value == null)
            { 
                return false;
            }

            return value.Contains(match);
        }

        /// <summary>
        /// Like-Left
        /// </summary>
        public static bool LikeLeft(this string  value, string match)
        {
            if (value == null)
            {
                return false;
            }
            // StartsWith and EndsWith with a string argument compare using the current culture,
            // whereas Contains in Like compares ordinally.
            return value.StartsWith(match);
        }

        /// <summary>
        /// Like-Right
        /// </summary>
        public static bool LikeRight(this string value, string match)
        {
            if (value == null)
            {
                return false;
            }
            return value.EndsWith(match);
        }

        #endregion

    }
}
