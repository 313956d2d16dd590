using jalteza.Common.Import.Models;

namespace jalteza.OfficeLine.Common.Import
{
    /// <summary>
    /// Extends the shared account import contract with an overload that controls the transaction
    /// and the processed marker.
    /// </summary>
    public interface IAccountImport : jalteza.Common.Import.Models.IAccountImport
    {
        /// <summary>
        /// Imports customer data
        /// </summary>
        /// <param name="accountData">The customer data to be imported</param>
        /// <param name="useTransaction">Whether or not to use a transaction</param>
        /// <param name="markDataAsProcessed">Whether or not to mark the data as processed. Only valid when using <paramref name="useTransaction" />.</param>
        jalteza.Common.Import.Models.AccountImportResult ImportCustomer(jalteza.Common.Import.Models.AccountData accountData, bool useTransaction, bool markDataAsProcessed);
    }
}
