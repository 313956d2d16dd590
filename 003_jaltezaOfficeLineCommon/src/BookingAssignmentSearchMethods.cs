namespace jalteza.OfficeLine.Common
{
	/// <summary>
	/// Defines the search methods used to assign bookings
	/// </summary>
	[System.Flags]
	public enum BookingAssignmentSearchMethods
	{
		/// <summary>
		/// No search method
		/// </summary>
		None = 0,

		/// <summary>
		/// Searches invoices by payment reference and reference number
		/// </summary>
		InvoiceWithZahlungsreferenzAndReferenznummer = 1,

		/// <summary>
		/// Searches orders by payment reference and reference number
		/// </summary>
		OrderWithZahlungsreferenzAndReferenznummer = 2,

		/// <summary>
		/// Searches orders by document number
		/// </summary>
		OrderWithBelegnummer = 4,

		/// <summary>
		/// Searches orders by email
		/// </summary>
		OrderWithEmail = 8,

		/// <summary>
		/// Searches open invoices by document number
		/// </summary>
		OpenInvoiceWithBelegnummer = 16,

		/// <summary>
		/// Searches open invoices by email
		/// </summary>
		OpenInvoiceWithEmail = 32,

		/// <summary>
		/// Searches orders by payment reference and reference number, ignoring the business case
		/// </summary>
		OrderIgnoreBusinessCaseWithZahlungsreferenzAndReferenznummer = 64,

		/// <summary>
		/// Searches invoices by search term inputs
		/// </summary>
		InvoiceWithSearchTermInputs = 128,

		/// <summary>
		/// Custom search
		/// </summary>
		CustomSearch = 1073741824,
	}
}
