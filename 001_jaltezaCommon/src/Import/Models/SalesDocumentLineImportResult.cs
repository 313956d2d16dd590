/*
 * Line import result fixed to SalesDocumentLineData, for the line list of
 * SalesDocumentImportResult.
 */
namespace jalteza.Common.Import.Models
{
    public class SalesDocumentLineImportResult : DocumentLineImportResult<SalesDocumentLineData>
    {
        public SalesDocumentLineImportResult(SalesDocumentLineData importedLine, int lineId, int businessCaseLineId)
            : base(importedLine, lineId, businessCaseLineId)
        {
        }
    }
}
