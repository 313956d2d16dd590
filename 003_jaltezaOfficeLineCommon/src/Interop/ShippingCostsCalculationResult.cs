using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    /// <summary>
    /// Represents the shipping cost calculation result.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F7E04732-0A7F-4E2D-BBA3-4DD85C1BF488")]
    public class ShippingCostsCalculationResult : IShippingCostsCalculationResult
    {
        /// <summary>
        /// Gets or sets the carrier.
        /// </summary>
        /// <value>The carrier.</value>
        public string Carrier { get; set; }

        /// <summary>
        /// Gets or sets the delivery condition.
        /// </summary>
        /// <value>The delivery condition.</value>
        public string DeliveryCondition { get; set; }

        /// <summary>
        /// Gets or sets the addition id.
        /// </summary>
        /// <value>The addition id.</value>
        public int AdditionId { get; set; }

        /// <summary>
        /// Gets or sets the max forwarding class.
        /// </summary>
        /// <value>The max forwarding class.</value>
        public int MaxForwardingClass { get; set; }

        /// <summary>
        /// Gets or sets the total forwarding charges.
        /// </summary>
        /// <value>The total forwarding charges.</value>
        public decimal TotalForwardingCharges { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the document contains eBay sales positions.
        /// </summary>
        /// <value><c>true</c> if the document contains eBay positions; otherwise, <c>false</c>.</value>
        public bool HasEbaySalesPositions { get; set; }
    }
}
