using jalteza.Common.Printing.Pdf;
using jalteza.OfficeLine.Common.Printing.Data;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Interop90;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing
{
    /// <summary>
    /// Aufbau angelehnt an Sagede.OfficeLine.Wawi.Tools.Procedures.DocumentPdfProcedures. Liefert die für das VK existierenden Dokumente an Sagede.OfficeLine.HighFrequency.Data.AmazonDocumentPdfProvider zurück
    /// Weiterhin wird die nun im VK angestoßene Generierung der HighFrequency Pdf Eigenschaften angestoßen.
    /// </summary>
    public interface IDocumentPdfExportVk
    {
        IList<DocumentPdf> ExportPrintDocuments(int documentId);

        /// <summary>
        /// An overload that takes a nullable pdfPrintProcess.
        /// </summary>
        IList<DocumentPdf> ExportPrintDocuments(int documentId, int? pdfPrintProcess);

        DocumentPdf Export(int documentId, string printDocument);

        Task<DocumentPdf> ExportAsync(int documentId, string printDocument);

        DocumentPdf Export(PrintingInfo printingInfo);

        Task<DocumentPdf> ExportByReportNameAsync(int documentId, string reportName);
    }
}
