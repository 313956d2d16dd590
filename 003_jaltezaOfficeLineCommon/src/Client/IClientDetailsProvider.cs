namespace jalteza.OfficeLine.Common.Client
{
	using System.Collections.Generic;
	using Sagede.OfficeLine.Engine;

	/// <summary>
	/// Defines an interface for a provider for client details
	/// </summary>
	public interface IClientDetailsProvider
	{
		/// <summary>
		/// Gets a value that indicates whether the channels OSS procedure is used or not
		/// </summary>
		bool UseOssProcedure { get; }

		/// <summary>
		/// Gets the country code of the client
		/// </summary>
		/// <returns>A string that represents the country code</returns>
		string GetClientCountryCode();

		/// <summary>
		/// Gets a value that indicates whether the country of the client
		/// is part of the european union
		/// </summary>
		/// <returns>A boolean value</returns>
		bool ClientCountryIsInEu();

		/// <summary>
		/// Gets the OfficeLine account format for the client and a given account type
		/// </summary>
		/// <param name="accountType">The account type</param>
		/// <returns>An <see cref="AccountFormat"/> instance</returns>
		AccountFormat GetClientAccountFormat(AccountTypes accountType);

		/// <summary>
		/// Gets the client's currency
		/// </summary>
		/// <param name="bookingDate">A optional <see cref="DateTime"/>, default is today</param>
		/// <returns>The client's currency for the given date</returns>
		string GetClientCurrency(System.DateTime? bookingDate = null);

		/// <summary>
		/// Gets the client's input tax
		/// </summary>
		/// <param name="bookingDate">A optional <see cref="DateTime"/>, default is today</param>
		/// <returns>The client's input tax for the given date</returns>
		Umsatzsteuer GetClientInputTax(System.DateTime? bookingDate = null);

		/// <summary>
		/// Gets a list of configured document tpyes used for order confirmation documents
		/// </summary>
		/// <returns>List of configured order confirmation document types</returns>
		List<string> GetOrderConfirmationDocumentTypes();
	}
}
