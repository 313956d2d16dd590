/*
 * Component-wise arithmetic on decimal triples. Add sums matching items and Multiply scales each
 * item, so (1, 2, 3) times 2 gives (2, 4, 6).
 */
using System;

namespace jalteza.Common
{
    public static class TupleExtensions
    {
        public static Tuple<decimal, decimal, decimal> Add(this Tuple<decimal, decimal, decimal> x, Tuple<decimal, decimal, decimal> y)
        {
            return Tuple.Create(x.Item1 + y.Item1, x.Item2 + y.Item2, x.Item3 + y.Item3);
        }

        public static Tuple<decimal, decimal, decimal> Multiply(this Tuple<decimal, decimal, decimal> x, decimal factor)
        {
            return Tuple.Create(x.Item1 * factor, x.Item2 * factor, x.Item3 * factor);
        }
    }
}
