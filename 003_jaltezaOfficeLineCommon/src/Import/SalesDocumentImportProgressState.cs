/*
 * Orders the steps of a sales document import as values 0 to 7, running from setup through
 * customer, document and commit to the transfer to accounting.
 */
using jalteza.Common.Import.Models;
using Sagede.OfficeLine.Wawi.BelegEngine;
using System;

namespace jalteza.OfficeLine.Common.Import
{
    internal enum SalesDocumentImportProgressState
    {
        Initialized                  = 0,
        TransactionInitialized       = 1,
        CustomerProcessed            = 2,
        DocumentProcessed            = 3,
        DocumentImportDataProcessed  = 4,
        Committed                    = 5,
        TransactionDisposed          = 6,
        TransferredToAccounting      = 7,
        
        /// <summary>
        /// Finally, Exception and Completed sit apart at 100, 500 and 999, so any numeric
        /// comparison places them beyond every step.
        /// </summary>
        Finally                      = 100,

        Exception                    = 500,

        Completed                    = 999,
    }
}
