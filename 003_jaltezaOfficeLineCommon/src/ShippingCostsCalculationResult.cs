/*
 * Holds the outcome of the shipping cost calculation: the chosen carrier, delivery condition,
 * addition ID, total charges, highest shipping class and whether eBay sales lines were present.
 */
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common
{
  [ComVisible(false)]
  public class ShippingCostsCalculationResult
  {
    public string Carrier { get; set; }

    
    public string DeliveryCondition { get; set; }
    
    
    public int AdditionId { get; set; }

    
    public int MaxForwardingClass { get; set; }

    
    public decimal TotalForwardingCharges { get; set; }
    
    public bool HasEbaySalesPositions { get; set; }
  }
}
