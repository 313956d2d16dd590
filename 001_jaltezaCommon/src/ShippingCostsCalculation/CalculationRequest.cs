/*
 * Collects the caller's input for a shipping cost calculation: client, currency, destination
 * country and postal code, customer group, payment condition and the order lines.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace jalteza.Common.ShippingCostsCalculation
{
    [ComVisible(false)]
    public class CalculationRequest
    {
        public CalculationRequest()
        {
            // First-level region search defaults to enabled. Items is created here and has a
            // private setter, so callers fill this list rather than replace it.
            SearchForShippingRegionInFirstLevelSearch = true;
            Items = new List<CalculationRequestItem>();
        }

        public short ClientId { get; set; }

        public string CurrencyCode { get; set; }

        public bool SearchForShippingRegionInFirstLevelSearch { get; set; }

        public string ShippingCountryCode { get; set; }

        public string ShippingPostalCode { get; set; }

        public string CustomerGroup { get; set; }
        
        public string PaymentCondition { get; set; }

        public ICollection<CalculationRequestItem> Items { get; private set; }

        public bool IgnorePaymentCondition { get; set; }
    }
}
