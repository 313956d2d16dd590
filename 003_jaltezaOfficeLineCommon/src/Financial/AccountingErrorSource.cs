namespace jalteza.OfficeLine.Common.Financial
{
	/// <summary>
	/// Defines the accounting error source enumeration
	/// </summary>
	public enum AccountingErrorSource
	{
		/// <summary>
		/// Any database error
		/// </summary>
		DatabaseError,

		/// <summary>
		/// A validation errors for a booking item occurred
		/// </summary>
		AccountValidationFailed,

		/// <summary>
		/// Period is locked error
		/// </summary>
		PeriodIsLocked,

		/// <summary>
		/// Open invoice not found for a (Amazon refund => creates offset booking)
		/// </summary>
		SkipBecauseOfMissingOpenInvoice,

		/// <summary>
		/// Payment condition not found for booking
		/// </summary>
		PaymentConditionNotFound,

		/// <summary>
		/// The storing the offset transaction failed.
		/// </summary>
		SaveTransactionFailed
	}
}
