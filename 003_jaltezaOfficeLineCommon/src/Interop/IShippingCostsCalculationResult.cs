/*
 * A COM view of a shipping cost result: carrier, delivery condition, addition id, highest
 * forwarding class, total forwarding charges and a HasEbaySalesPositions flag.
 */
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("3989B524-EEB2-4208-A907-A4B431AFAD63")]
    public interface IShippingCostsCalculationResult
    {
        [DispId(1)]
        string Carrier { get; set; }

        [DispId(2)]
        string DeliveryCondition { get; set; }

        [DispId(3)]
        int AdditionId { get; set; }

        [DispId(4)]
        int MaxForwardingClass { get; set; }

        [DispId(5)]
        decimal TotalForwardingCharges
        {
            // Both accessors marshal as COM Currency, so the charges keep only four decimal places
            // in either direction.
            [return: MarshalAs(UnmanagedType.Currency)]
            get;
            [param: MarshalAs(UnmanagedType.Currency)]
            set;
        }

        [DispId(6)]
        bool HasEbaySalesPositions { get; set; }

    }
}
