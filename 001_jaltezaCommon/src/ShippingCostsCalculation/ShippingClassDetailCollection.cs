/*
 * Keeps a list of shipping class detail entries, unique by payment condition, shipper and shipping
 * type, and exposes it for counting and enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace jalteza.Common.ShippingCostsCalculation
{
    internal class ShippingClassDetailCollection : IEnumerable<ShippingClassDetailData>
    {
        private readonly List<ShippingClassDetailData> details;

        public ShippingClassDetailCollection()
        {
            details = new List<ShippingClassDetailData>();
        }

        public int Count
        {
            get { return details.Count; }
        }

        public void AddDetail(string paymentCondition, decimal price, decimal additionPerItem, string shipper, string shippingType, int additionId, bool isDefault)
        {
            // An entry whose payment condition, shipper and shipping type all equal an existing
            // entry's under current-culture comparison is dropped without notice, so the first one
            // added wins and the later price, addition and default flag are ignored.
            if (details.Exists(d => 
                    string.Equals(d.PaymentCondition, paymentCondition, StringComparison.CurrentCulture) && 
                    string.Equals(d.Shipper, shipper, StringComparison.CurrentCulture) && 
                    string.Equals(d.ShippingType, shippingType, StringComparison.CurrentCulture)))
                return;
            details.Add(new ShippingClassDetailData(paymentCondition, price, additionPerItem, shipper, shippingType, additionId, isDefault));
        }

        public IEnumerator<ShippingClassDetailData> GetEnumerator()
        {
            return details.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
