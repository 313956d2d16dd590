namespace jalteza.OfficeLine.Common
{
	/// <summary>
	/// Defines the text alignment enumeration
	/// </summary>
	internal enum TextAlignment
	{
		/// <summary>
		/// Left aligned
		/// </summary>
		Left = 0,

		/// <summary>
		/// Right aligned
		/// </summary>
		Right = 1,
	}
}
