/*
 * Record of one shipping option for a shipping class: payment condition, price, per-item addition,
 * shipper, shipping type, addition id and default flag, all set once in the constructor.
 */
namespace jalteza.Common.ShippingCostsCalculation
{
    internal class ShippingClassDetailData
    {
        public ShippingClassDetailData(string paymentCondition, decimal price, decimal additionPerItem, string shipper, string shippingType, int additionId, bool isDefault)
        {
            PaymentCondition = paymentCondition;
            Price = price;
            AdditionPerItem = additionPerItem;
            Shipper = shipper;
            ShippingType = shippingType;
            AdditionId = additionId;
            IsDefault = isDefault;
        }

        /// <summary>
        /// Private setters keep each value fixed after construction, since no member of the class
        /// assigns them again.
        /// </summary>
        public string PaymentCondition { get; private set; }

        public decimal Price { get; private set; }

        public decimal AdditionPerItem { get; private set; }

        public string Shipper { get; private set; }

        public string ShippingType { get; private set; }

        public int AdditionId { get; private set; }

        public bool IsDefault { get; private set; }
    }
}
