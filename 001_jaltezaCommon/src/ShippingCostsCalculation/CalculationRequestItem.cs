/*
 * Describes one order line by shipping class, quantity, weight and unit price.
 */
namespace jalteza.Common.ShippingCostsCalculation
{
    public class CalculationRequestItem
    {
        public int ShippingClass { get; set; }

        public decimal Quantity { get; set; }

        public decimal Weight { get; set; }

        public decimal UnitPrice { get; set; }
    }
}
