namespace jalteza.OfficeLine.Common.Data
{
	/// <summary>
	/// Defines an repository interface for addition logic
	/// </summary>
	public interface IAdditionRepository
	{
		/// <summary>
		/// Gets information about a otherwise inaccessible styled addition, e.g.,
		/// addition No 57 “EU ohne UStid”
		/// </summary>
		/// <param name="additionId">The Zuschlag identifier</param>
		/// <returns>An <see cref="AdditionInfo"/> instance</returns>
		AdditionInfo GetAdditionInfo(int additionId);
	}
}
