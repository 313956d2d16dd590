/*
 * Base for document import outcomes, holding the submitted document, the assigned document and
 * business case ids, per-line results and failure details. Derived types set everything except the
 * document; until they do, DocumentId and BusinessCaseId are 0 and Lines is null.
 */
using System;
using System.Collections.Generic;

namespace jalteza.Common.Import.Models
{
    public abstract class DocumentImportResult<TDocumentData, TDocumentLineImportResult, TDocumentLineData>
        where TDocumentLineImportResult : DocumentLineImportResult<TDocumentLineData>
        where TDocumentLineData : DocumentLineData
    {
        protected DocumentImportResult(TDocumentData importedDocument)
        {
            this.ImportedDocument = importedDocument;
        }

        public TDocumentData ImportedDocument { get; }

        public int DocumentId { get; protected set; }

        public int BusinessCaseId { get; protected set; }

        public IList<TDocumentLineImportResult> Lines { get; protected set; }

        public string ErrorMessage { get; protected set; }

        public Exception Exception { get; protected set; }
    }
}
