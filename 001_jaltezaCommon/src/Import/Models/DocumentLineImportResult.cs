/*
 * Immutable link between one submitted document line and the two ids it received on import: the
 * line id and the business case line id.
 */
namespace jalteza.Common.Import.Models
{
    public class DocumentLineImportResult<TDocumentLineData>
        where TDocumentLineData : DocumentLineData
    {
        public DocumentLineImportResult(TDocumentLineData importedLine, int lineId, int businessCaseLineId)
        {
            this.ImportedLine = importedLine;
            this.LineId = lineId;
            this.BusinessCaseLineId = businessCaseLineId;
        }

        public TDocumentLineData ImportedLine { get; }

        public int               LineId { get; }

        public int               BusinessCaseLineId { get; }
    }
}
