namespace jalteza.OfficeLine.Common.Data
{
	/// <summary>
	/// Defines the repository interface for delivery thresholds
	/// </summary>
	public interface IDeliveryThresholdRepository
	{
		/// <summary>
		/// Checks if country is in EU after cutting of geographical names behind a ";",
		/// e.g. "DK;Dänemark" will return false.
		/// </summary>
		/// <param name="countryCode">The country code</param>
		/// <returns>A boolean value</returns>
		bool IsEuForeignCountryCode(string countryCode);

		/// <summary>
		/// Returns the delivery threshold values from LB-Nummernvergabe/Verkaufsregelung
		/// </summary>
		/// <param name="deliveryCountry">The delivery country</param>
		/// <param name="countryOfOrigin">The country of origin</param>
		/// <returns>The <see cref="EuDeliveryThreshold"/> object</returns>
		EuDeliveryThreshold GetEuDeliveryThreshold(string deliveryCountry, string countryOfOrigin);

		/// <summary>
		/// Gets the own EU tax id
		/// </summary>
		/// <param name="countryCode">The country code</param>
		/// <returns>The tax id</returns>
		string GetEuTaxId(string countryCode);

		/// <summary>
		/// Gets the own EU tax number
		/// </summary>
		/// <param name="countryCode">The country code</param>
		/// <returns>The tax number</returns>
		string GetEuTaxNumber(string countryCode);

		/// <summary>
		/// Returns the custom taxation details, e.g., only used in Great Britain.
		/// </summary>
		/// <param name="countryCode">The country code</param>
		/// <returns>A  <see cref="CustomTaxation"/> instance.</returns>
		CustomTaxation GetCustomTaxation(string countryCode);
	}
}
