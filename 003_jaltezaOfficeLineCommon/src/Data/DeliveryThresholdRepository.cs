/*
 * Answers per-country questions for the current client. The string lookups go through ReadString,
 * which opens the client connection, builds the command with @ClientId and @CountryCode via
 * CreateCommand and returns the first value as a string or null. The threshold row is read
 * directly with an extra @CountryOfOrigin, and the custom taxation goes through the data context.
 */
namespace jalteza.OfficeLine.Common.Data
{
	using System.Data.Common;
	using jalteza.Common.DataAccess;
	using jalteza.Common.DataAccess.Extensions;

	/// <summary>
	/// Reads the EU delivery thresholds of the client (KHKLieferschwellen) and its own taxation
	/// per country of origin (LBSysEuSteuernummer).
	/// </summary>
	internal class DeliveryThresholdRepository : IDeliveryThresholdRepository
	{
		private readonly IOfficeLineClientContext _clientContext;

		/// <summary>
		/// Initializes a new instance of the <see cref="DeliveryThresholdRepository"/> class.
		/// </summary>
		public DeliveryThresholdRepository(IOfficeLineClientContext clientContext)
		{
			_clientContext = clientContext;
		}

		/// <inheritdoc />
		public bool IsEuForeignCountryCode(string countryCode)
		{
			// Only the existence of a row counts: any KHKLieferschwellen entry of the client for
			// this country, whatever its origin, gives true.
			return ReadString("SELECT Land FROM KHKLieferschwellen WHERE Mandant=@ClientId AND Land=@CountryCode", countryCode) != null;
		}

		/// <inheritdoc />
		public EuDeliveryThreshold GetEuDeliveryThreshold(string deliveryCountry, string countryOfOrigin)
		{
			// Delivery country and origin must both match; with no matching row the method returns
			// null.
			using (new OpenConnectionContainer(_clientContext.DbConnection))
			using (DbCommand command = CreateCommand("SELECT Land, Ueberschritten FROM KHKLieferschwellen WHERE Mandant=@ClientId AND Land=@CountryCode AND Herkunftsland=@CountryOfOrigin", deliveryCountry))
			{
				command.AppendStringParameter("CountryOfOrigin", countryOfOrigin);
				using (DbDataReader reader = command.ExecuteReader())
				{
					if (!reader.Read())
					{
						return null;
					}

					return new EuDeliveryThreshold
					{
						DeliveryCountry = reader.GetString("Land"),
						ThresholdExceeded = reader.GetBoolean("Ueberschritten")
					};
				}
			}
		}

		/// <inheritdoc />
		public string GetEuTaxId(string countryCode)
		{
			// Same table and filter as GetEuTaxNumber; only the UStID column is read.
			return ReadString("SELECT UStID FROM LBSysEuSteuernummer WHERE Mandant=@ClientId AND Herkunftsland=@CountryCode", countryCode);
		}

		/// <inheritdoc />
		public string GetEuTaxNumber(string countryCode)
		{
			return ReadString("SELECT Steuernummer FROM LBSysEuSteuernummer WHERE Mandant=@ClientId AND Herkunftsland=@CountryCode", countryCode);
		}

		/// <inheritdoc />
		public CustomTaxation GetCustomTaxation(string countryCode)
		{
			// No SQL text here: the anonymous object's ClientId and CountryOfOrigin select the
			// CustomTaxation row through the data context.
			return _clientContext.DataContext.GetResult<CustomTaxation>(new { ClientId = _clientContext.ClientId, CountryOfOrigin = countryCode });
		}

		private DbCommand CreateCommand(string query, string countryCode)
		{
			DbCommand command = _clientContext.DbConnection.CreateCommand();
			command.CommandText = query;
			command.AppendInt16Parameter("ClientId", _clientContext.ClientId);
			command.AppendStringParameter("CountryCode", countryCode);
			return command;
		}

		/// <summary>
		/// The first column of the first row as a string, or null.
		/// </summary>
		private string ReadString(string query, string countryCode)
		{
			using (new OpenConnectionContainer(_clientContext.DbConnection))
			using (DbCommand command = CreateCommand(query, countryCode))
			{
				// The as-cast maps no row, NULL and any non-string value to null.
				return command.ExecuteScalar() as string;
			}
		}
	}
}
