/*
 * Offers COM callers an average base price over a parts list and a per-client check of whether
 * payment difference additions are tax free.
 */
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.BelegEngine.Interop90;
using System.Runtime.InteropServices;
using System;
using Sagede.OfficeLine.Interop90;
using jalteza.OfficeLine.Common.Repository;
using jalteza.OfficeLine.Common.Financial;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Data.Entities.Main;
using jalteza.OfficeLine.Common.Rewe.Buchungsautomat;
using jalteza.Common.Logging;
using jalteza.OfficeLine.Common.Helper;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("F4B958FE-9E73-460F-81CC-6A5D466A94F8")]
    public interface IDocumentLibrary
    {
        /// <summary>
        /// Marshalled as COM Currency, a fixed-point type holding four decimal places, so a decimal
        /// with more fractional digits loses precision on its way to the caller.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal CalculateAverageBasePriceOfPartsList(AbfBelegStuecklisten partsList);

        bool IsPaymentDifferenceAddtionTaxFree(Mandant client);
    }    
}
