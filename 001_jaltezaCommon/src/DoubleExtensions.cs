/*
 * Rounds doubles with midpoints away from zero, unlike Math.Round's default to-even rule.
 */
using System;

namespace jalteza.Common
{
    public static class DoubleExtensions
    {
        public static double CommercialRound(this double value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static double CommercialRound(this double value)
        {
            // Example: 2.5 gives 3, -2.5 gives -3.
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }
    }
}
