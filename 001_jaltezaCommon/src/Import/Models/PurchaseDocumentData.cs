using System;

namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Purchase document bound to a supplier account number, which cannot be changed after
    /// construction.
    /// </summary>
    public class PurchaseDocumentData : DocumentData<PurchaseDocumentLineData, PurchaseDocumentDiscount, PurchaseDocumentAddition, PurchaseDocumentAdditions>
    {
        public PurchaseDocumentData(string documentType, string accountNumber, string currencyCode, string paymentCondition)
            : base(documentType, currencyCode, paymentCondition)
        {
            // No validation is done; a null account number is stored as is.
            this.AccountNumber = accountNumber;
        }

        /// <summary>
        /// Gets or sets the account number
        /// </summary>
        public string    AccountNumber { get; }
        /// <summary>
        /// Gets or sets the delivery date
        /// </summary>
        public DateTime? DeliveryDate { get; set; }
    }
}
