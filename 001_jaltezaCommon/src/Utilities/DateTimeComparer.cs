/*
 * Picks the earlier or later of two nullable DateTime values, where a missing value never wins
 * over a present one. Min and Max both delegate to DirectComparison with an operator from the
 * private enum.
 */
using System;

namespace jalteza.Common.Utilities
{
    public static class DateTimeComparer
    {
        #region Min/Max

        public static DateTime? Min(DateTime? dateTimeOne, DateTime? dateTimeTwo)
        {
            return DirectComparison(dateTimeOne, dateTimeTwo, ComparisonOperator.LessThan);
        }

        public static DateTime? Max(DateTime? dateTimeOne, DateTime? dateTimeTwo)
        {
            return DirectComparison(dateTimeOne, dateTimeTwo, ComparisonOperator.GreaterThan);
        }
        #endregion

        #region HelpMethods

        private static DateTime? DirectComparison(DateTime? dateTimeOne, DateTime? dateTimeTwo, ComparisonOperator comparisonOperator)
        {
            bool useDateTimeOne;
            // If either side is null the other is returned, so null results only when both are
            // null; for example, Min(null, t) gives t.
            if(!dateTimeOne.HasValue || !dateTimeTwo.HasValue)
                return dateTimeOne ?? dateTimeTwo;
            switch (comparisonOperator)
            {
                case ComparisonOperator.GreaterThan:
                    useDateTimeOne = dateTimeOne > dateTimeTwo;
                    break;
                case ComparisonOperator.LessThan:
                    useDateTimeOne = dateTimeOne < dateTimeTwo;
                    break;
                default:
                    // Reached only when a value outside the two enum members is passed.
                    throw new ArgumentOutOfRangeException("comparisonOperator", comparisonOperator,
                        string.Format("ComparisonOperator {0} is not implemented.", comparisonOperator));
            }
            // Equal values fail both strict comparisons, so a tie returns dateTimeTwo.
            return useDateTimeOne ? dateTimeOne : dateTimeTwo;
        }
        #endregion



        private enum ComparisonOperator
        {
            GreaterThan,
            LessThan
        }
    }
}
