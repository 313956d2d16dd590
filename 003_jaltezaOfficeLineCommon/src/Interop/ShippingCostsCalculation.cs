/*
 * Exposes the shipping cost calculation to COM callers. The Interop90 client and document are
 * unwrapped to engine objects, the engine calculation runs inside a temporary client context, and
 * its result is copied into a COM-visible result object.
 */
using jalteza.Common;
using jalteza.Common.Shipping.Model;
using Sagede.OfficeLine.Interop90;
using Sagede.OfficeLine.Wawi.BelegEngine.Interop90;
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    /// <summary>
    /// Represents the shipping cost calculation.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("DA8178CB-C477-4D9E-855E-1B935134EF1C")]
    public class ShippingCostsCalculation : IShippingCostsCalculation
    {
        /// <summary>
        /// Calculates the forwarding charges and the carrier for the specified document.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        public ShippingCostsCalculationResult CalculateForDocument(Mandant client, AbfBeleg document)
        {
            // GetRealObject yields the engine objects that the engine-side calculation works on.
            var engineClient = client.GetRealObject;
            var belegDocument = document.GetRealObject;

            var calculation = new jalteza.OfficeLine.Common.ShippingCostsCalculation();
            jalteza.OfficeLine.Common.ShippingCostsCalculationResult result;

            // No context name is passed here, unlike the other interop wrappers.
            using (var clientContext = new OfficeLineClientContext(engineClient, Modules.OfficeLine, null))
            {
                // The result is captured inside the using block. The context is disposed once the
                // calculation finishes, and only the captured values are used afterwards.
                result = calculation.CalculateForDocument(clientContext, belegDocument);
            }

            // Each of the six result fields is copied one by one, so the COM caller never holds
            // the engine result object.
            return new ShippingCostsCalculationResult
            {
                AdditionId = result.AdditionId,
                Carrier = result.Carrier,
                DeliveryCondition = result.DeliveryCondition,
                HasEbaySalesPositions = result.HasEbaySalesPositions,
                MaxForwardingClass = result.MaxForwardingClass,
                TotalForwardingCharges = result.TotalForwardingCharges
            };
        }
    }
}
