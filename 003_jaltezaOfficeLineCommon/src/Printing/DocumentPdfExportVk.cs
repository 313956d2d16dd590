using jalteza.OfficeLine.Common.Printing.Data;

namespace jalteza.OfficeLine.Common.Printing
{
    internal class DocumentPdfExportVk : DocumentPdfExport, IDocumentPdfExportVk
    {
        /// <summary>
        /// The sales counterpart of <see cref="DocumentPdfExportEk"/>: true marks documents as sales-side.
        /// </summary>
        protected override bool IsVk
        {
            get
            {
                return true;
            }
        }

        public DocumentPdfExportVk(IOfficeLineClientContext clientContext, IPrintingRepository printingRepository) : base(clientContext, printingRepository)
        {
        }
    }
}
