namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Outcome of a purchase document import; each failure names the step that stopped it.
    /// </summary>
    public enum PurchaseDocumentImportResultState
    {
        Success,
        AddressImportFailed,
        SupplierImportFailed,
        DocumentSavingCanceledByExtension,
        DocumentCalculationError,
        DocumentValidationError,
        DocumentSaveError
    };
}
