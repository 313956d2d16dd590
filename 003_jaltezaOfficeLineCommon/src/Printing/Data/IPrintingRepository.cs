/*
 * Reads printing configuration: whether extended printing is enabled, default and PDF print
 * processes with their documents and report names, and the PrintingInfo for a document by print
 * document or report name.
 */
using jalteza.Common;
using jalteza.Common.Data.Extensions.DataReaderExtensions;
using jalteza.Common.Data.Extensions.DataSourceFactoryExtensions;
using jalteza.OfficeLine.Common.Data.Repository;
using jalteza.OfficeLine.Common.Printing.Data.Resources;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Shared;
using Sagede.OfficeLine.Shared.DataAccess;
using System.Collections.Generic;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    internal interface IPrintingRepository
    {
        bool IsExtendedPrintingEnabled { get; }

        IList<string> GetDefaultPrintingProcessPrintDocuments(int documentId, bool isVk);

        /// <summary>
        /// Returns int?, so callers must handle null.
        /// </summary>
        int? GetDefaultPrintProcessId(int documentId, bool isVk);

        IList<string> GetPdfPrintProcessPrintDocuments(int printProcess);

        IList<string> GetReportNamesForPrintProcess(int printProcess);

        PrintingInfo GetPrintingInfo(int documentId, string printDocument, bool isVk);

        PrintingInfo GetPrintingInfoForReportName(int documentId, string reportName, bool isVk);
    }
}
