/*
 * Imports purchase document data and returns a result; UseTransaction is a settable flag.
 */
using jalteza.Common.Import.Models;

namespace jalteza.Common.Import.Models
{
    public interface IPurchaseDocumentImport
    {
        bool UseTransaction { get; set; }

        PurchaseDocumentImportResult Import(PurchaseDocumentData documentData);
    }
}
