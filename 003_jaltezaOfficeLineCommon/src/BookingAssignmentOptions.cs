/*
 * Holds the inputs for assigning a booking: amount and currency, search terms, flags choosing
 * which searches to run, an optional custom search hook, payment tolerances and fallback settings.
 * It has no behaviour beyond its constructor, and callers set the remaining properties themselves.
 */
using Sagede.OfficeLine.Engine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common
{
    [ComVisible(false)]
    public class BookingAssignmentOptions
    {
        public BookingAssignmentOptions(decimal amount, string currency)
        {
            Amount = amount;
            Currency = currency;
            // Only FallbackSettings is created here, so it is non-null after construction unless
            // reassigned later; SearchTermInputs and the other reference-typed properties start as
            // null.
            FallbackSettings = new FallbackOptions();
        }

        public bool SkipIfIssentAssignable { get; set; }

        // General options
        public decimal Amount { get; set; }

        public string Currency { get; set; }

        public string ZahlungsreferenzAndReferenznummerSearchTerm { get; set; }

        public bool UseFuzzyReferenceNumberSearch { get; set; }

        public string BelegnummerSearchTerm { get; set; }

        public string EmailSearchTerm { get; set; }

        public string AlternativEmailSearchTerm { get; set; }

        public List<string> SearchTermInputs { get; set; }

        public bool SearchForInvoiceWithZahlungsreferenzAndReferenznummer { get; set; }

        public bool SearchForOrderWithZahlungsreferenzAndReferenznummer { get; set; }

        public bool SearchForOrderIgnoreBusinessCaseWithZahlungsreferenzAndReferenznummer { get; set; }

        public bool SearchForOrderWithBelegnummer { get; set; }

        public bool SearchForOrderWithEmail { get; set; }

        public bool SearchForOpenInvoiceWithBelegnummer { get; set; }

        public bool SearchForOpenInvoiceWithEmail { get; set; }

        public bool SearchForInvoiceBySearchTermInputs { get; set; }

        public object CustomSearchState { get; set; }

        /// <summary>
        /// The callback receives this same options object, so a value placed in CustomSearchState
        /// can be read from inside it.
        /// </summary>
        public Func<Mandant, BookingAssignmentOptions, BookingAssignmentSearchResult> CustomSearchCallback { get; set; }

        public string PaymentCodition { get; set; }

        public decimal UnderpaymentTolerance { get; set; }

        public decimal OverpaymentTolerance { get; set; }

        public FallbackOptions FallbackSettings { get; set; }

        /// <summary>
        /// Groups the fallback values, and all three of its strings start as null.
        /// </summary>
        public class FallbackOptions
        {
            public string ContraAccountId { get; set; }

            public string CostCenter { get; set; }

            public string CostUnit { get; set; }
        }
    }
}
