/*
 * Wraps the calculated shipping cost rows, storing the sequence exactly as passed, without a null
 * check.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace jalteza.Common.ShippingCostsCalculation
{
    [ComVisible(false)]
    public class CalculationResult
    {
        public CalculationResult(IEnumerable<CalculationResultItem> rows)
        {
            Rows = rows;
        }

        public IEnumerable<CalculationResultItem> Rows { get; private set; }
    }
}
