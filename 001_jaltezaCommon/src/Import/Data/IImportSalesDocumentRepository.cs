/*
 * Loads sales document import data by id and records the created document, business case and line
 * ids.
 */
using jalteza.Common.Import.Models;

namespace jalteza.Common.Import.Data
{
    public interface IImportSalesDocumentRepository
    {
        SalesDocumentData Get(int id);

        void SetDocumentProcessed(int id, int documentId, int businessCaseId);

        void SetLineDocumentLineId(int id, int lineId);
    }
}
