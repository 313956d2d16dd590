/*
 * Rounds decimals with midpoints away from zero, so 2.5 becomes 3 and -2.345 at two digits becomes
 * -2.35.
 */
using System;

namespace jalteza.Common
{
    public static class DecimalExtensions
    {
        public static decimal CommercialRound(this decimal value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static decimal CommercialRound(this decimal value)
        {
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }
    }
}
