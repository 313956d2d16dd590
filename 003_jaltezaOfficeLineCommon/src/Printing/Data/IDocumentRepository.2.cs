/*
 * Reads document info as a raw data row and writes a document's last printing process and printed
 * state; every call is keyed by document id and department type except
 * IsDocumentSalesClosingInvoice.
 */
using jalteza.Common.Logging;
using jalteza.OfficeLine.Common.Repository;
using Sagede.OfficeLine.Data.Engine;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Shared;
using Sagede.OfficeLine.Shared.DataAccess;
using jalteza.Common.Data.Extensions.DataSourceFactoryExtensions;
using jalteza.OfficeLine.Common.Data.Repository;
using jalteza.OfficeLine.Common.Property;
using jalteza.OfficeLine.Common.Printing.Data.RepositoryExtensions;
using jalteza.OfficeLine.Common.Printing.Data.Entities;
using jalteza.OfficeLine.Common.Helper;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    internal interface IDocumentRepository
    {
        jalteza.Common.Data.Extensions.DataReaderRow GetDocumentInfo(int documentId, Erfassungsart departmentType);

        /// <summary>
        /// Takes a department type and a document type string rather than a document id, so it
        /// classifies a type, not one document.
        /// </summary>
        bool IsDocumentSalesClosingInvoice(Erfassungsart departmentType, string documentType);
        
        void SetLastPrintingProcess(int documentId, Erfassungsart departmentType, int printingProcessId);

        void SetPrintedState(int documentId, Erfassungsart departmentType);
    }
}
