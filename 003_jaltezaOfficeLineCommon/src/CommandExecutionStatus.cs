namespace jalteza.OfficeLine.Common
{
	/// <summary>
	/// Defines the command execution status enumeration
	/// </summary>
	public enum CommandExecutionStatus
	{
		/// <summary>
		/// No status
		/// </summary>
		None = 0,

		/// <summary>
		/// The command succeeded
		/// </summary>
		Success = 1,

		/// <summary>
		/// The command failed
		/// </summary>
		Error = 2,
	}
}
