namespace jalteza.OfficeLine.Common.Data
{
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using jalteza.Common.DataAccess;
	using jalteza.Common.DataAccess.Extensions;

	/// <summary>
	/// Reads customer accounts of the client: their tax details and the numeric suffixes of the
	/// account numbers in use.
	/// </summary>
	internal class CustomerRepository : ICustomerRepository
	{
		private readonly IOfficeLineClientContext _clientContext;

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomerRepository"/> class.
		/// </summary>
		public CustomerRepository(IOfficeLineClientContext clientContext)
		{
			_clientContext = clientContext;
		}

		/// <inheritdoc />
		public CustomerTaxDetails GetTaxDetails(string customerNumber)
		{
			var account = _clientContext.Client.MainDevice.Entities.Kontokorrent.GetItem(customerNumber, _clientContext.ClientId);
			if (account == null)
			{
				return null;
			}

			return new CustomerTaxDetails
			{
				CustomerNumber = account.Kto,
				EuCountryCode = account.EULand,
				EuTaxId = account.EUUStID,
				HasNetPrice = !account.Preiskennzeichen,
				Taxiation = account.Besteuerung
			};
		}

		/// <inheritdoc />
		public HashSet<long> GetExistingAccountSuffixes(string preset, int ktoLength, string startKto, string endKto)
		{
			return GetSuffixes("SELECT Kto FROM KHKKontokorrent WHERE Mandant=@ClientId AND Kto>=@StartKto AND Kto<=@EndKto",
				reader => reader.GetNullableString("Kto"), preset, ktoLength, startKto, endKto);
		}

		/// <inheritdoc />
		public HashSet<long> GetLoggedAccountSuffixes(string preset, int ktoLength, string startKto, string endKto)
		{
			// The suffixes handed out before and recorded per preset and length count as logged.
			preset = preset ?? string.Empty;
			return GetSuffixes("SELECT Suffix FROM LBSysLastCreatedKtoSuffix WHERE Mandant=@ClientId AND Preset=@Preset AND KtoLength=@KtoLength",
				reader => preset + reader.GetInt64("Suffix").ToString().PadLeft(ktoLength - preset.Length, '0'),
				preset, ktoLength, startKto, endKto);
		}

		/// <summary>
		/// Runs the query and keeps the numeric part after the preset of every account number
		/// (read from a row by <paramref name="readKto"/>) that has the preset, the length and lies
		/// in the range.
		/// </summary>
		private HashSet<long> GetSuffixes(string query, Func<DbDataReader, string> readKto, string preset, int ktoLength, string startKto, string endKto)
		{
			var result = new HashSet<long>();
			preset = preset ?? string.Empty;
			using (new OpenConnectionContainer(_clientContext.DbConnection))
			using (DbCommand command = _clientContext.DbConnection.CreateCommand())
			{
				command.CommandText = query;
				command.AppendInt16Parameter("ClientId", _clientContext.ClientId);
				command.AppendStringParameter("Preset", preset);
				command.AppendInt32Parameter("KtoLength", ktoLength);
				command.AppendStringParameter("StartKto", startKto);
				command.AppendStringParameter("EndKto", endKto);
				using (DbDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						string kto = readKto(reader);
						if (kto != null && kto.Length == ktoLength && kto.StartsWith(preset)
							&& string.CompareOrdinal(kto, startKto) >= 0 && string.CompareOrdinal(kto, endKto) <= 0
							&& long.TryParse(kto.Substring(preset.Length), out long suffix))
						{
							result.Add(suffix);
						}
					}
				}
			}
			return result;
		}
	}
}
