/*
 * Holds one calculated shipping option: payment condition, shipper, shipping type, costs,
 * first-item costs, a default flag and per-class cost additions.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace jalteza.Common.ShippingCostsCalculation
{
    [ComVisible(false)]
    public class CalculationResultItem
    {
        public CalculationResultItem()
        {
            // The additions list is created here so a new item starts with an empty list; the
            // public setter can still replace it.
            ShippingCostsAdditions = new List<CalculationResultItemShippingCostsAddition>();
        }

        public string PaymentCondition { get; set; }

        public string Shipper { get; set; }

        public string ShippingType { get; set; }

        public decimal ShippingCosts { get; set; }

        public int AdditionId { get; set; }

        public bool IsDefault { get; set; }

        public decimal ShippingCostsFirstItem { get; set; }

        public ICollection<CalculationResultItemShippingCostsAddition> ShippingCostsAdditions { get; set; }
    }
}
