namespace jalteza.OfficeLine.Common.Data
{
	using System.Collections.Generic;

	/// <summary>
	/// Defines the repository interface for tax classes
	/// </summary>
	public interface ITaxClassRepository
	{
		/// <summary>
		/// Gets tax classes for given country code
		/// </summary>
		/// <param name="countryCode">The country code</param>
		/// <returns>A list of tax codes</returns>
		IEnumerable<TaxClass> GetTaxClasses(string countryCode);

		/// <summary>
		/// Gets the code for the tax code
		/// </summary>
		/// <param name="code">The tax code</param>
		/// <returns>The tax code</returns>
		TaxCode GetTaxCode(short code);

		/// <summary>
		/// Gets tax codes for a given code array
		/// </summary>
		/// <param name="taxCodes">The tax code array</param>
		/// <returns>An array with the tax codes</returns>
		IEnumerable<TaxCode> GetTaxCodes(short[] taxCodes);
	}
}
