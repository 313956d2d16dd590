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
        DocumentSaveError,

        /// <summary>Same as <see cref="DocumentSaveError"/>.</summary>
        GeneralFailure = DocumentSaveError,

        /// <summary>Same as <see cref="DocumentValidationError"/>.</summary>
        ValidationFailure = DocumentValidationError,

        /// <summary>Same as <see cref="DocumentCalculationError"/>.</summary>
        CalculationError = DocumentCalculationError,

        /// <summary>Same as <see cref="DocumentSavingCanceledByExtension"/>.</summary>
        CancelledByExtension = DocumentSavingCanceledByExtension
    };
}
