/*
 * Pairs a shipping class with the extra shipping cost added for it.
 */
namespace jalteza.Common.ShippingCostsCalculation
{
    public class CalculationResultItemShippingCostsAddition
    {
        public int ShippingClass { get; set; }

        public decimal ShippingCostAddition { get; set; }
    }
}
