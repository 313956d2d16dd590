/*
 * Internal search that returns shipping class details matching the given calculation criteria.
 */
namespace jalteza.Common.ShippingCostsCalculation
{
    internal interface IShippingClassDetailsSearch
    {
        ShippingClassDetailCollection FindMatchingShippingClassDetails(CalculationCriteria calculationCriteria);
    }
}
