namespace jalteza.OfficeLine.Common.Financial
{
	/// <summary>
	/// Defines an interface for handling open invoices
	/// </summary>
	public interface IOpenInvoiceBalancing
	{
		/// <summary>
		/// Handles open invoices per account. 
		/// </summary>
		/// <param name="initBookingDate">The intial booking date.</param>
		/// <param name="journal">The journal.</param>
		/// <param name="documentNumber">The document number.</param>
		/// <param name="bookingMemo">The booking memo.</param>
		/// <returns>The count of handled transactions and documents as one item.</returns>
		int HandleOpenInvoicesByEqualAmounts(System.DateTime initBookingDate, short journal, string documentNumber, string bookingMemo);

		/// <summary>
		/// Handles open invoices per account by their outstanding amounts net balance of zero.
		/// </summary>
		/// <param name="initBookingDate">The init booking date.</param>
		/// <param name="journal">The journal.</param>
		/// <param name="documentNumber">The document number.</param>
		/// <param name="bookingMemo">The booking memo.</param>
		/// <returns>The count of handled transactions and documents as one item.</returns>
		int HandleOpenInvoicesWithZeroBalance(System.DateTime initBookingDate, short journal, string documentNumber, string bookingMemo);

		/// <summary>
		/// Handles the open invoices per account that originates from a PayPal split payment.
		/// Verifies that refund/credit note records are only compenstated if the accompanied open invoive's
		/// document is still open. 
		/// </summary>
		/// <param name="initBookingDate">The init booking date.</param>
		/// <param name="journal">The journal.</param>
		/// <param name="documentNumber">The document number.</param>
		/// <param name="bookingMemo">The booking memo.</param>
		/// <returns>The count of handled transactions and documents as one item.</returns>
		int HandleSplitPaymentOpenInvoices(System.DateTime initBookingDate, short journal, string documentNumber, string bookingMemo);
	}
}
