namespace jalteza.OfficeLine.Common.Documents
{
	/// <summary>
	/// Defines the persistence result enumeration
	/// </summary>
	public enum PersistenceResult
	{
		/// <summary>
		/// The document was persisted
		/// </summary>
		Success = 0,

		/// <summary>
		/// The calculation failed
		/// </summary>
		CalculationError = 1,

		/// <summary>
		/// The validation failed
		/// </summary>
		ValidationError = 2,

		/// <summary>
		/// The saving failed
		/// </summary>
		SaveError = 3,

		/// <summary>
		/// An unknown error occurred
		/// </summary>
		UnknownError = 4,
	}
}
