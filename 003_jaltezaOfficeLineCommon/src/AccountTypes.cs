namespace jalteza.OfficeLine.Common
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines the account type enumeration
	/// </summary>
	[ComVisible(true)]
	public enum AccountTypes
	{
		/// <summary>
		/// No account type
		/// </summary>
		None = 0,

		/// <summary>
		/// Debitor account
		/// </summary>
		Debitor = 1,

		/// <summary>
		/// Creditor account
		/// </summary>
		Creditor = 2,
	}
}
