namespace jalteza.OfficeLine.Common.Documents
{
	/// <summary>
	/// Defines the taxatation type enumeration
	/// </summary>
	internal enum TaxationType : short
	{
		/// <summary>
		/// Export
		/// </summary>
		Export,

		/// <summary>
		/// Home country
		/// </summary>
		HomeCountry,

		/// <summary>
		/// EU with VAT number
		/// </summary>
		EuWithVatNumber,

		/// <summary>
		/// EU without VAT number
		/// </summary>
		EuWithoutVatNumber
	}
}
