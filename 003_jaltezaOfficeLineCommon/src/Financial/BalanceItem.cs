/*
 * Holds one row returned by the open-invoice balancing queries: account, address, currency and the
 * invoice and payment open items with their amounts and dates.
 */
using System;

namespace jalteza.OfficeLine.Common.Financial
{
    internal class BalanceItem
    {
        public string AccountId { get; set; }
        public int AddressId { get; set; }
        public decimal InvoiceAmount { get; set; }
        public DateTime InvoiceOpenItemDate { get; set; }
        public string InvoiceOpenItemNumber { get; set; }
        public string Currency { get; set; }
        public decimal PaymentAmount { get; set; }
        public DateTime PaymentOpenItemDate { get; set; }
        public string PaymentOpenItemNumber { get; set; }
        /// <summary>
        /// Subtracted together with PaymentAmount from InvoiceAmount when OpenInvoiceBalancing
        /// works out the amount to book.
        /// </summary>
        public decimal CashDiscount { get; set; }
    }
}
