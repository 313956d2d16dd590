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
        DocumentSaveError,

        /// <summary>Same as <see cref="DocumentSaveError"/>.</summary>
        GeneralError = DocumentSaveError,

        /// <summary>Same as <see cref="DocumentValidationError"/>.</summary>
        ValidationError = DocumentValidationError,

        /// <summary>Same as <see cref="DocumentCalculationError"/>.</summary>
        CalculationError = DocumentCalculationError,

        /// <summary>Same as <see cref="DocumentSavingCanceledByExtension"/>.</summary>
        Cancelled = DocumentSavingCanceledByExtension
    };
}
