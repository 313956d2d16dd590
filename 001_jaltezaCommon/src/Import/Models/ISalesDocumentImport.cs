/*
 * Imports sales document data and returns a result; UseTransaction is a settable flag.
 */
using jalteza.Common.Import.Models;

namespace jalteza.Common.Import.Models
{
    public interface ISalesDocumentImport
    {
        bool UseTransaction { get; set; }

        SalesDocumentImportResult Import(SalesDocumentData documentData);
    }
}
