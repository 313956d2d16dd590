/*
 * Reads and updates a document's print records, each call keyed by document id and department
 * type: fetching records within a printing state range, releasing to the next waiting, marking as
 * printed and creating records for a printing process.
 */
using jalteza.OfficeLine.Common.Printing;
using jalteza.OfficeLine.Common.Repository;
using Sagede.OfficeLine.Data.Engine;
using Sagede.OfficeLine.Data.Entities.Main;
using System.Collections;
using System.Collections.Generic;
using System.Transactions;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    internal interface IDocumentPrintRecordRepository
    {
        /// <summary>
        /// minPrintingState and maxPrintingState bound the states fetched by the numeric order of
        /// PrintingState.
        /// </summary>
        IList<DruckbelegeKennzeichenItem> GetRecords(int documentId, Erfassungsart departmentType, PrintingState minPrintingState, PrintingState maxPrintingState);

        void ReleaseDocumentsToNextWaiting(int documentId, Erfassungsart departmentType);

        void SetStateAsPrinted(int documentId, Erfassungsart departmentType, short id, short printingIndex, string reportName);

        void CreateNewDocumentPrintRecords(int documentId, Erfassungsart departmentType, int printingProcessId, int copyFactor);

    }
}
