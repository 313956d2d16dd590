namespace jalteza.OfficeLine.Common.Data
{
	using System.Collections.Generic;

	/// <summary>
	/// Defines an repository interface for customers.
	/// </summary>
	public interface ICustomerRepository
	{
		/// <summary>
		/// Gets the tax details for a customer
		/// </summary>
		/// <param name="customerNumber">The customers number</param>
		/// <returns>An <see cref="CustomerTaxDetails"/> instance</returns>
		CustomerTaxDetails GetTaxDetails(string customerNumber);

		/// <summary>
		/// Gets a list of all used customer suffixes for a given preset and a start- 
		/// and end-customernumber (without suffix). E.g. 999999-0001 to 999999-9999:
		/// "999999-55", "999999-66", "999999-99".
		/// </summary>
		/// <param name="preset">The customer preset like "999999"</param>
		/// <param name="ktoLength">The total length of the account number</param>
		/// <param name="startKto">The lowest account number with preset, e.g. "999999-0001"</param>
		/// <param name="endKto">The highest account number with preset, e.g. "999999-9999"</param>
		/// <returns>A <see cref="HashSet{Int64}"/> instance of all used suffixes.</returns>
		HashSet<long> GetExistingAccountSuffixes(string preset, int ktoLength, string startKto, string endKto);

		/// <summary>
		/// Gets a list of all logged customer suffixes for a given preset and a start- 
		/// and end-customernumber (without suffix). E.g. 999999-0001 to 999999-9999.
		/// </summary>
		/// <param name="preset">The customer preset like "999999"</param>
		/// <param name="ktoLength">The total length of the account number</param>
		/// <param name="startKto">The lowest account number with preset, e.g. "999999-0001"</param>
		/// <param name="endKto">The highest account number with preset, e.g. "999999-9999"</param>
		/// <returns>A <see cref="HashSet{Int64}"/> instance of all logged suffixes.</returns>
		HashSet<long> GetLoggedAccountSuffixes(string preset, int ktoLength, string startKto, string endKto);
	}
}
