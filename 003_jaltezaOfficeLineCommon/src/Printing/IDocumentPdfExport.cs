/*
 * Holds the DocumentState enum for a document's print progress and the obsolete PDF export
 * interface, whose members return DocumentPdf objects, either directly or as tasks, for a whole
 * print process or for one print document or report.
 */
using jalteza.Common.Logging;
using jalteza.OfficeLine.Common.Data.Repository;
using jalteza.OfficeLine.Common.Helper;
using Sagede.OfficeLine.Shared;
using System;
using System.Collections.Generic;
using jalteza.Common.Printing.Pdf;
using System.Windows;
using Sagede.OfficeLine.Interop90;
using System.Threading.Tasks;
using jalteza.OfficeLine.Common.Printing.Data;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing
{
    /// <summary>
    /// Backed by short, so casts to and from it use the short values 0 to 2.
    /// </summary>
    internal enum DocumentState : short
    {
        InProgress                                  = 0,
        WaitingForPrintingRelease                   = 1,
        Printed                                     = 2,
    }

    /// <summary>
    /// Without a true error flag, code using it still builds; it can move to IDocumentPdfExportVk,
    /// which has the same members.
    /// </summary>
    [Obsolete("IDocumentPdfExport wurde in Ek und Vk aufgeteilt. Für die bisherige Verwendung muss IDocumentPdfExportVk genutzt werden.")]
    public interface IDocumentPdfExport
    {
        IList<DocumentPdf> ExportPrintDocuments(int documentId);

        IList<DocumentPdf> ExportPrintDocuments(int documentId, int? pdfPrintProcess);

        DocumentPdf Export(int documentId, string printDocument);

        Task<DocumentPdf> ExportAsync(int documentId, string printDocument);

        DocumentPdf Export(PrintingInfo printingInfo);

        Task<DocumentPdf> ExportByReportNameAsync(int documentId, string reportName);
    }
}
