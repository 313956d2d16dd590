/*
 * Resolves a supplier id to its account number by looking the supplier up within the current
 * client, and yields null when the lookup returns no supplier.
 */
using jalteza.Common.Import.Data;
using jalteza.OfficeLine.Common.Import.Entities;

namespace jalteza.OfficeLine.Common.Import.Data
{
    internal class ImportSupplierRepository : IImportSupplierRepository
    {
        private readonly IOfficeLineClientContext _clientContext;

        public ImportSupplierRepository(IOfficeLineClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        public string GetAccountNumber(int supplierId)
        {
            // Filters on both the context's ClientId and the id, so a supplier belonging to
            // another client is not found.
            var supplier = _clientContext.DataContext.GetResult<ImportSupplier>(s=>s.ClientId == _clientContext.ClientId && s.Id == supplierId);

            return supplier?.AccountNumber;
        }
    }
}
