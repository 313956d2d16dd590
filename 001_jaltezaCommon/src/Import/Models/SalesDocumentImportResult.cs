/*
 * Outcome of importing one SalesDocumentData, created only through static factories because the
 * constructor is private. Besides the base document data, it reports the customer's address id and
 * account number, which only the success factory sets. Failure results keep those and Lines null.
 * They carry the failed step as state with a message and, depending on the overload, the exception
 * and the document and business case ids already assigned.
 */
using System.Collections.Generic;
using System.Linq;

namespace jalteza.Common.Import.Models
{
    public class SalesDocumentImportResult : DocumentImportResult<SalesDocumentData, SalesDocumentLineImportResult, SalesDocumentLineData>
    {
        private SalesDocumentImportResult(SalesDocumentImportResultState resultState, SalesDocumentData importedDocument)
            : base(importedDocument)
        {
            this.ResultState = resultState;
        }

        /// <summary>
        /// The setter is public, so whoever holds the result can change the state after a factory
        /// created it.
        /// </summary>
        public SalesDocumentImportResultState ResultState { get; set; }

        /// <summary>
        /// This hides the base Lines property and stores its value there, so reading the result
        /// through the base type gives the same lines.
        /// </summary>
        public new IList<SalesDocumentLineImportResult> Lines
        {
            get { return base.Lines; }
            private set { base.Lines = value; }
        }

        public int? AddressId { get; protected set; }

        public string AccountNumber { get; protected set; }

        public static SalesDocumentImportResult CreateSuccessResult(SalesDocumentData importedDocument, int addressId, string accountNumber, int documentId, int businessCaseId, IEnumerable<SalesDocumentLineImportResult> lines)
        {
            return new SalesDocumentImportResult(SalesDocumentImportResultState.Success, importedDocument)
            {
                AddressId = addressId,
                AccountNumber = accountNumber,
                DocumentId = documentId,
                BusinessCaseId = businessCaseId,
                Lines = lines.ToList().AsReadOnly()
            };
        }

        public static SalesDocumentImportResult CreateFailureResult(SalesDocumentImportResultState failedStep, SalesDocumentData importedDocument, string errorMessage)
        {
            return new SalesDocumentImportResult(failedStep, importedDocument) { ErrorMessage = errorMessage };
        }

        public static SalesDocumentImportResult CreateFailureResult(SalesDocumentImportResultState failedStep, SalesDocumentData importedDocument, string errorMessage, System.Exception exception)
        {
            return new SalesDocumentImportResult(failedStep, importedDocument) { ErrorMessage = errorMessage, Exception = exception };
        }

        public static SalesDocumentImportResult CreateFailureResult(SalesDocumentImportResultState failedStep, SalesDocumentData importedDocument, string errorMessage, System.Exception exception, int documentId, int businessCaseId)
        {
            return new SalesDocumentImportResult(failedStep, importedDocument) { ErrorMessage = errorMessage, Exception = exception, DocumentId = documentId, BusinessCaseId = businessCaseId };
        }
    }
}
