/*
 * Holds the inputs of one shipping cost lookup: client, currency, order totals, destination
 * region, customer group, payment condition and the shipping classes to search. The constructor
 * turns empty strings into null so that "not given" has a single value, while two flags stay
 * settable after construction.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace jalteza.Common.ShippingCostsCalculation
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Layer difference")]
    internal class CalculationCriteria
    {
        public CalculationCriteria(short clientId, string currencyCode, decimal totalAmount, decimal totalWeight, Region shippingRegion, string customerGroup, string paymentCondition, ShippingClassSearchCriteria mainShippingClass, IEnumerable<ShippingClassSearchCriteria> secondaryShippingClasses)
        {
            ClientId = clientId;
            // An empty currency code is stored as null, so "" and null are treated alike; customer
            // group and payment condition below follow the same rule.
            CurrencyCode = string.IsNullOrEmpty(currencyCode) ? null : currencyCode;
            TotalAmount = totalAmount;
            TotalWeight = totalWeight;
            // First-level region search starts enabled, and callers may switch it off afterwards
            // through the public setter.
            SearchForRegionInFirstLevel = true;
            ShippingRegion = shippingRegion;
            CustomerGroup = string.IsNullOrEmpty(customerGroup) ? null : customerGroup;
            PaymentCondition = string.IsNullOrEmpty(paymentCondition) ? null : paymentCondition;
            MainShippingClass = mainShippingClass;
            SecondaryShippingClasses = secondaryShippingClasses;
        }

        public short ClientId { get; private set; }

        public string CurrencyCode { get; private set; }

        public decimal TotalAmount { get; private set; }
        
        public decimal TotalWeight { get; private set; }

        public bool SearchForRegionInFirstLevel { get; set; }

        public Region ShippingRegion { get; private set; }

        public string CustomerGroup { get; private set; }

        public string PaymentCondition { get; private set; }

        public ShippingClassSearchCriteria MainShippingClass { get; private set; }

        public IEnumerable<ShippingClassSearchCriteria> SecondaryShippingClasses { get; private set; }

        /// <summary>
        /// The constructor does not set this, so it stays false until a caller sets it.
        /// </summary>
        public bool IgnorePaymentCondition { get; set; }
    }
}
