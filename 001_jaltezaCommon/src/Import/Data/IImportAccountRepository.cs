using jalteza.Common.Import.Models;

namespace jalteza.Common.Import.Data
{
    /// <summary>
    /// Repository for handling data-import accounts.
    /// </summary>
    public interface IImportAccountRepository
    {
        /// <summary>
        /// Loads one import account record by its id.
        /// </summary>
        AccountData Get(int id);

        /// <summary>
        /// Marks the record as processed.
        /// </summary>
        void SetProcessed(int id);

        /// <summary>
        /// Marks the record as processed and stores the address number and account number that were
        /// used.
        /// </summary>
        void SetProcessed(int id, int usedAddressNumber, string usedAccountNumber);
    }
}
