/*
 * Looks up the account number string for a supplier id.
 */
namespace jalteza.Common.Import.Data
{
    public interface IImportSupplierRepository
    {
        string GetAccountNumber(int supplierId);
    }
}
