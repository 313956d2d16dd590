namespace jalteza.OfficeLine.Common.Documents
{
	using jalteza.OfficeLine.Common.Data.Mapping;
	using Sagede.OfficeLine.Data.Entities.Main;
	using Sagede.OfficeLine.Wawi.BelegEngine;

	/// <summary>
	/// Defines an interface for a manager for tax related logic
	/// </summary>
	public interface ITaxManager
	{
		/// <summary>
		/// Adds the correct tax code to the given document based on LBs legal tax configuration.
		/// </summary>
		/// <param name="document">The document to add the tax code to.</param>
		/// <param name="isSoldOverPlatform">whether the document was sold over a platform (eBay, Amazon) or not (web shop, LB import) </param>
		/// <param name="usesGrossPrices">Whether prices are treated as gross prices. (null will take the default value)</param>
		/// <param name="alwaysEuWithoutUStId">If always 'EU without Uid' should be used. (null will take the default value)</param>
		/// <returns>The passed document with the taxation code</returns>
		Beleg SetTaxForDocument(Beleg document, bool isSoldOverPlatform, bool? usesGrossPrices = null, bool? alwaysEuWithoutUStId = false);

		/// <summary>
		/// Gets the taxiation calculation for a delivery country, a customer and a postal code
		/// </summary>
		/// <param name="deliveryCountry">The delivery country</param>
		/// <param name="deliveryPostalCode">The delivery postal code</param>
		/// <param name="customerNumber">The customer number</param>
		/// <param name="isSoldOverPlatform">The sold over platform</param>
		/// <param name="alwaysEuWithoutUStId">That there is no EU without UStId</param>
		/// <param name="countryOfOrigin">The country of origin</param>
		/// <returns>A <see cref="TaxiationCalculation"/> instance</returns>
		TaxiationCalculation CalculateTaxation(
			string deliveryCountry,
			string deliveryPostalCode,
			string customerNumber,
			bool isSoldOverPlatform,
			bool? alwaysEuWithoutUStId = false,
			string countryOfOrigin = null);

		/// <summary>
		/// Gets the taxiation calculation for a delivery country, a customer, a given customer entity and a postal code
		/// </summary>
		/// <param name="deliveryCountry">The delivery country</param>
		/// <param name="deliveryPostalCode">The delivery postal code</param>
		/// <param name="customer">The customer</param>
		/// <param name="isSoldOverPlatform">The sold over platform</param>
		/// <param name="alwaysEuWithoutUStId">The always EU without UTSID</param>
		/// <param name="countryOfOrigin">The country of origin</param>
		/// <returns>A <see cref="TaxiationCalculation"/> instance</returns>
		TaxiationCalculation CalculateTaxation(
			string deliveryCountry,
			string deliveryPostalCode,
			KontokorrentItem customer,
			bool isSoldOverPlatform,
			bool? alwaysEuWithoutUStId = false,
			string countryOfOrigin = null);

		/// <summary>
		/// Sets fallback taxation for foreign country customer without valid USt-ID.
		/// It is taxed with local VAT rate, the documents tax code is changed to the respecitve home country tax code.
		/// </summary>
		/// <param name="document">The document to modify.</param>
		/// <param name="isSoldOverPlatform">whether the document was sold over a platform (eBay, Amazon) or not (web shop, LB import) </param>
		/// <returns>A <see cref="Beleg"/> instance as the taxed customer document</returns>
		[System.Obsolete("Usecase is Obsolete")]
		Beleg SetTaxForInvalidCustomVatNumber(Beleg document, bool isSoldOverPlatform);

		/// <summary>
		/// Sets tax for the given document
		/// </summary>
		/// <param name="document">The document</param>
		/// <param name="hatBruttoPreis">Flag indicating whether the document has gross prices</param>
		/// <param name="alwaysEuWithoutUStId">The always EU without UTSID</param>
		/// <returns>A <see cref="Beleg"/> instance</returns>
		[System.Obsolete("Usecase is Obsolete")]
		Beleg SetTax(Beleg document, bool? hatBruttoPreis = null, bool? alwaysEuWithoutUStId = false);

		/// <summary>
		/// Calculates taxation.
		/// USt-Id, EU tax, etc. is calculated for the passed country/customer from the customer data under consideration of
		/// the AlwaysEUWithoutUStId setting
		/// (which - if true - always taxes with EU tax rate without evaluating the customer's USt-Id).
		/// </summary>
		/// <param name="deliveryCountry">The delivery country.</param>
		/// <param name="customerNumber">The customer number.</param>
		/// <param name="alwaysEuWithoutUStId">The setting whether to use alwaysEUWithoutUStId tax (null will take the default value).</param>
		/// <param name="countryOfOrigin">The country of article origin.</param>
		/// <returns>An instance of <see cref="TaxiationCalculation"/> because of the two results (customer resp. host country).</returns>
		[System.Obsolete("Use the method CalculateTaxation with postalCode and isSoldOverPlatform.")]
		TaxiationCalculation CalculateTaxiation(string deliveryCountry, string customerNumber, bool? alwaysEuWithoutUStId = false, string countryOfOrigin = null);

		/// <summary>
		/// Calculates taxation.
		/// USt-Id, EU tax, etc. is calculated for the passed country/customer from the customer data under consideration of
		/// the AlwaysEUWithoutUStId setting
		/// (which - if true - always taxes with EU tax rate without evaluating the customer's USt-Id).
		/// </summary>
		/// <param name="deliveryCountry">The delivery country.</param>
		/// <param name="customer">The <see cref="KontokorrentItem"/> instance of the customer.</param>
		/// <param name="alwaysEuWithoutUStId">The setting whether to use alwaysEUWithoutUStId tax (null will take the default value).</param>
		/// <param name="countryOfOrigin">The country of article origin.</param>
		/// <returns>An instance of <see cref="TaxiationCalculation"/> because of the two results (customer resp. host country).</returns>
		[System.Obsolete("Use the method CalculateTaxation with postalCode and isSoldOverPlatform.")]
		TaxiationCalculation CalculateTaxiation(string deliveryCountry, KontokorrentItem customer, bool? alwaysEuWithoutUStId = false, string countryOfOrigin = null);

		/// <summary>
		/// Sets fallback taxation for foreign country customer without valid USt-ID.
		/// It is taxed with local VAT rate, the documents tax code is changed to the respecitve home country tax code.
		/// </summary>
		/// <param name="document">The document to modify.</param>
		/// <returns>A <see cref="Beleg"/> instance as the taxed customer document</returns>
		[System.Obsolete("Use the overload with isSoldOverPlatform")]
		Beleg SetTaxForInvalidCustomVatNumber(Beleg document);
	}
}
