/*
 * Imports account data as either a customer or a supplier, returning an import result.
 */
using jalteza.Common.Import.Models;

namespace jalteza.Common.Import.Models
{
    public interface IAccountImport
    {
        AccountImportResult ImportCustomer(AccountData accountData);
        AccountImportResult ImportSupplier(AccountData accountData);
    }
}
