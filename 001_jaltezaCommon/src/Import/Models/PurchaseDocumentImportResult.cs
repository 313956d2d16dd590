/*
 * Outcome of importing one PurchaseDocumentData, created only through its static factories because
 * the constructor is private. A failure result carries the failed step as its state and a message.
 * Depending on the overload, it can also carry the exception and, in the longest one, the document
 * and business case ids already assigned. A failure result's Lines stay null. The success result
 * copies the line results into a read-only list.
 */
using System.Collections.Generic;
using System.Linq;

namespace jalteza.Common.Import.Models
{
    public class PurchaseDocumentImportResult : DocumentImportResult<PurchaseDocumentData, PurchaseDocumentLineImportResult, PurchaseDocumentLineData>
    {
        private PurchaseDocumentImportResult(PurchaseDocumentImportResultState resultState, PurchaseDocumentData importedDocument)
            : base(importedDocument)
        {
            this.ResultState = resultState;
        }

        public PurchaseDocumentImportResultState ResultState { get; set; }

        public static PurchaseDocumentImportResult CreateFailureResult(PurchaseDocumentImportResultState failedStep, PurchaseDocumentData importedDocument, string errorMessage)
        {
            return new PurchaseDocumentImportResult(failedStep, importedDocument) { ErrorMessage = errorMessage };
        }

        public static PurchaseDocumentImportResult CreateFailureResult(PurchaseDocumentImportResultState failedStep, PurchaseDocumentData importedDocument, string errorMessage, System.Exception exception)
        {
            return new PurchaseDocumentImportResult(failedStep, importedDocument) { ErrorMessage = errorMessage, Exception = exception };
        }

        public static PurchaseDocumentImportResult CreateFailureResult(PurchaseDocumentImportResultState failedStep, PurchaseDocumentData importedDocument, string errorMessage, System.Exception exception, int documentId, int businessCaseId)
        {
            return new PurchaseDocumentImportResult(failedStep, importedDocument) { ErrorMessage = errorMessage, Exception = exception, DocumentId = documentId, BusinessCaseId = businessCaseId };
        }

        public static PurchaseDocumentImportResult CreateSuccessResult(PurchaseDocumentData importedDocument, int documentId, int businessCaseId, IEnumerable<PurchaseDocumentLineImportResult> lines)
        {
            return new PurchaseDocumentImportResult(PurchaseDocumentImportResultState.Success, importedDocument)
            {
                DocumentId = documentId,
                BusinessCaseId = businessCaseId,
                Lines = lines?.ToList().AsReadOnly()
            };
        }

    }
}
