namespace jalteza.OfficeLine.Common
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines the event log severity enumeration
	/// </summary>
	[ComVisible(true)]
	public enum EventLogSeverityType
	{
		/// <summary>
		/// An event
		/// </summary>
		Event = 0,

		/// <summary>
		/// An error
		/// </summary>
		Error = 1,

		/// <summary>
		/// A hint
		/// </summary>
		Hint = 2,
	}
}
