namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Outcome of a sales document import; each failure names the step that stopped it.
    /// </summary>
    public enum SalesDocumentImportResultState
    {
        Success,
        AddressImportFailed,
        AccountImportFailed,
        DocumentSavingCanceledByExtension,
        DocumentCalculationError,
        DocumentValidationError,
        DocumentSaveError
    };
}
