/*
 * Reuses the shared DocumentPdfExport behavior unchanged, differing only by reporting IsVk as
 * false to the base class.
 */
using jalteza.OfficeLine.Common.Printing.Data;

namespace jalteza.OfficeLine.Common.Printing
{
    internal class DocumentPdfExportEk : DocumentPdfExport, IDocumentPdfExportEk
    {
        protected override bool IsVk
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Adds no setup of its own; both dependencies go straight to the base constructor.
        /// </summary>
        public DocumentPdfExportEk(IOfficeLineClientContext clientContext, IPrintingRepository printingRepository) : base(clientContext, printingRepository)
        {
        }
    }
}
