namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Outcome of an account import; address failure is reported separately from account failure.
    /// </summary>
    public enum AccountImportResultState
    {
        Success,
        AddressImportFailed,
        AccountImportFailed
    };
}
