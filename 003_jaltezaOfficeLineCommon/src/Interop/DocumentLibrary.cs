/*
 * COM-visible wrapper that unwraps Interop90 objects to their engine counterparts via
 * GetRealObject and forwards each call to the engine-side DocumentLibrary.
 */
using jalteza.Common;
using jalteza.OfficeLine.Common;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.BelegEngine.Interop90;
using System;
using System.Runtime.InteropServices;
using Mandant = Sagede.OfficeLine.Interop90.Mandant;

namespace jalteza.OfficeLine.Common.Interop
{
    [Guid("72C221CB-CC59-4419-92F4-71BF4B1BF027")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class DocumentLibrary : IDocumentLibrary
    {
        public decimal CalculateAverageBasePriceOfPartsList(AbfBelegStuecklisten partsList)
        {
            // The unwrapped parts list is passed straight to the static average base price
            // calculation. Its result is returned unchanged.
            return jalteza.OfficeLine.Common.DocumentLibrary.GetListOfItemsAverageBasePrice(1, partsList.GetRealObject);
        }

        public bool IsPaymentDifferenceAddtionTaxFree(Mandant client)
        {
            // The work is handed to client.Execute with the engine DocumentLibrary type, the
            // OfficeLine module and a context name, and the lambda's bool is returned as is.
            return client.Execute<jalteza.OfficeLine.Common.DocumentLibrary, bool>(Modules.OfficeLine, "DocumentLibrary", documentLibrary => documentLibrary.IsPaymentDifferenceAdditionTaxFree());
        }
    }
}
