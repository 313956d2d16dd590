/*
 * Line import result fixed to PurchaseDocumentLineData, for the line list of
 * PurchaseDocumentImportResult.
 */
namespace jalteza.Common.Import.Models
{
    public class PurchaseDocumentLineImportResult : DocumentLineImportResult<PurchaseDocumentLineData>
    {
        public PurchaseDocumentLineImportResult(PurchaseDocumentLineData importedLine, int lineId, int businessCaseLineId)
            : base(importedLine, lineId, businessCaseLineId)
        {
        }
    }
}
