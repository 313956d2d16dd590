/*
 * Loads import purchase document data by id and writes back processing results: document and
 * business case ids, or a line id.
 */
using jalteza.Common.Import.Models;

namespace jalteza.Common.Import.Data
{
    /// <summary>
    /// Repository for handling data-import-purchase documents.
    /// </summary>
    public interface IImportPurchaseDocumentRepository
    {
        PurchaseDocumentData Get(int id);

        void SetDocumentProcessed(int id, int documentId, int businessCaseId);

        void SetLineDocumentLineId(int id, int lineId);
    }
}
