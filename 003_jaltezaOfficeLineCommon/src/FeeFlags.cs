namespace jalteza.OfficeLine.Common
{
	/// <summary>
	/// Defines the fee flags enumeration
	/// </summary>
	public enum FeeFlags
	{
		/// <summary>
		/// No flag
		/// </summary>
		None = 0,

		/// <summary>
		/// Gross fee
		/// </summary>
		Gross = 1,

		/// <summary>
		/// Net fee
		/// </summary>
		Net = 2,
	}
}
