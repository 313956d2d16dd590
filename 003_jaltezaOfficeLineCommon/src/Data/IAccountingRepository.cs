namespace jalteza.OfficeLine.Common.Data
{
	using Sagede.OfficeLine.Data.Entities.Main;
	using Sagede.OfficeLine.Engine;

	/// <summary>
	/// Defines an repository interface for accounting logic
	/// </summary>
	public interface IAccountingRepository
	{
		/// <summary>
		/// Gets the VAT deduction flag of an account
		/// </summary>
		/// <param name="accountNumber">The account number</param>
		/// <returns>The value of the VAT deduction flag</returns>
		short GetAccountTaxiation(string accountNumber);

		/// <summary>
		/// Gets the type of the account
		/// </summary>
		/// <param name="accountNumber">The account number</param>
		/// <returns>The account type</returns>
		KontoType GetAccountType(string accountNumber);

		/// <summary>
		/// Retrieves the main item of an open invoice
		/// </summary>
		/// <param name="accountNumber">The account number</param>
		/// <param name="openInvoiceNumber">The open invoice number</param>
		/// <returns>The main item of the open invoice</returns>
		OpHauptsatzItem GetOpenInvoiceMainItem(string accountNumber, string openInvoiceNumber);

		/// <summary>
		/// Gets the booking session identifier
		/// </summary>
		/// <param name="period">The period</param>
		/// <param name="userName">The username</param>
		/// <param name="sessionName">The session name</param>
		/// <returns>An identifier</returns>
		int? GetBookingSessionId(int period, string userName, string sessionName);

		/// <summary>
		/// Creates a booking session and returns the identifier
		/// </summary>
		/// <param name="period">The period</param>
		/// <param name="userName">The username</param>
		/// <param name="sessionName">The session name</param>
		/// <param name="bookingDate">The booking date</param>
		/// <param name="journal">The journal</param>
		/// <returns>An identifier</returns>
		int CreateBookingSession(
			int period,
			string userName,
			string sessionName,
			System.DateTime bookingDate,
			short journal);

		/// <summary>
		/// Gets the tax type for the given tax code
		/// </summary>
		/// <param name="taxiationCode">The tax code</param>
		/// <returns>The tax type</returns>
		short GetTaxiationType(short taxiationCode);

		/// <summary>
		/// Gets the tax rate for the given tax code
		/// </summary>
		/// <param name="taxiationCode">The tax code</param>
		/// <returns>The tax rate</returns>
		decimal GetTaxRate(short taxiationCode);

		/// <summary>
		/// Gets the suggested tax code
		/// </summary>
		/// <param name="debitType">The debit type</param>
		/// <param name="creditType">The credit type</param>
		/// <returns>The tax code suggestion</returns>
		string GetTaxSuggest(string debitType, string creditType);

		/// <summary>
		/// Gets the currency for the given account
		/// </summary>
		/// <param name="accountNumber">The account number</param>
		/// <returns>The currency</returns>
		string GetAccountCurrency(string accountNumber);

		/// <summary>
		/// Gets the <see cref="ZahlungskonditionenItem"/> instance for the given payment condition
		/// </summary>
		/// <param name="paymentCondition">The payment condition</param>
		/// <returns>The <see cref="ZahlungskonditionenItem"/> instance</returns>
		ZahlungskonditionenItem GetPaymentConditionItem(string paymentCondition);
	}
}
