/*
 * Holds one shipping class id with the summed quantity of the request items in that class.
 */
namespace jalteza.Common.ShippingCostsCalculation
{
    internal class ShippingClassSearchCriteria
    {
        public ShippingClassSearchCriteria(int id, decimal quantity)
        {
            Id = id;
            Quantity = quantity;
        }

        public int Id { get; private set; }
        public decimal Quantity { get; private set; }
    }
}
