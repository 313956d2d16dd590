namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Outcome of an account import; address failure is reported separately from account failure.
    /// </summary>
    public enum AccountImportResultState
    {
        Success,
        AddressImportFailed,
        AccountImportFailed,

        /// <summary>Same as <see cref="AddressImportFailed"/>.</summary>
        AddressCreationFailed = AddressImportFailed,

        /// <summary>Same as <see cref="AccountImportFailed"/>.</summary>
        AccountCreationFailed = AccountImportFailed
    };
}
