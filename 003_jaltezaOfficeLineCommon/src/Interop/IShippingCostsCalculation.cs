/*
 * Calculates shipping costs for one document of a client and hands the outcome to COM callers as a
 * ShippingCostsCalculationResult.
 */
using jalteza.OfficeLine.Common.Objects;
using Sagede.OfficeLine.Interop90;
using System;
using System.Runtime.InteropServices;
using jalteza.Common.Logging;
using jalteza.OfficeLine.Common.Shipping;
using Sagede.OfficeLine.Wawi.BelegEngine.Interop90;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Data.Entities.Main;
using jalteza.OfficeLine.Common.Extensions;
using jalteza.OfficeLine.Common.Helper;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("FB0374E3-5AD5-4B5C-A77B-87D93488D0E9")]
    public interface IShippingCostsCalculation
    {
        [DispId(1)]
        ShippingCostsCalculationResult CalculateForDocument(Mandant client, AbfBeleg document);
    }
}
