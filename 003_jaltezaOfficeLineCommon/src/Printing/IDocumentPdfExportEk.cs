/*
 * Has the same six members as IDocumentPdfExport and IDocumentPdfExportVk, for the Ek side:
 * print-process exports return lists, while single exports take a print document, a report name or
 * a PrintingInfo.
 */
using jalteza.Common.Printing.Pdf;
using jalteza.OfficeLine.Common.Printing.Data;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Interop90;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing
{
    public interface IDocumentPdfExportEk
    {
        IList<DocumentPdf> ExportPrintDocuments(int documentId);

        IList<DocumentPdf> ExportPrintDocuments(int documentId, int? pdfPrintProcess);

        DocumentPdf Export(int documentId, string printDocument);

        Task<DocumentPdf> ExportAsync(int documentId, string printDocument);

        DocumentPdf Export(PrintingInfo printingInfo);

        Task<DocumentPdf> ExportByReportNameAsync(int documentId, string reportName);
    }
}
