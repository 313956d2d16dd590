namespace jalteza.OfficeLine.Common.Data
{
	/// <summary>
	/// Defines an interface for a repository for last created suffixes
	/// </summary>
	public interface ILastCreatedKtoSuffixRepository
	{
		/// <summary>
		/// Gets the latest suffix for a given preset and kto length.
		/// </summary>
		/// <param name="preset">The preset.</param>
		/// <param name="ktoLength">The kto length.</param>
		/// <returns>0 if no data could be found, otherwise > 0</returns>
		long GetLatest(string preset, int ktoLength);

		/// <summary>
		/// Sets the latest suffix, by updating the LBSysLastCreatedKtoSuffix object 
		/// </summary>
		/// <param name="preset">The customer preset.</param>
		/// <param name="ktoLength">The kto length.</param>
		/// <param name="suffix">The suffix.</param>
		void SetLatest(string preset, int ktoLength, long suffix);
	}
}
