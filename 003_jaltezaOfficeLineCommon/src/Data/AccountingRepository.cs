/*
 * Serves the accounting lookups of one client through queries that a subclass supplies as SQL
 * text. Most public methods go through Scalar, which wraps the client connection in an
 * OpenConnectionContainer, builds the command with CreateCommand so @ClientId is already bound,
 * lets the caller append its parameters and turns DBNull into null, so each caller can fall back
 * to 0, null or a ledger account. The open item is read with two fixed queries, main row then
 * sub-items, inside one container. A new booking session first draws its id through the database
 * utilities and then runs the subclass's insert with that id.
 */
namespace jalteza.OfficeLine.Common.Data
{
	using System;
	using System.Data.Common;
	using jalteza.Common.DataAccess;
	using jalteza.Common.DataAccess.Extensions;
	using Sagede.OfficeLine.Data.Entities.Main;
	using Sagede.OfficeLine.Engine;

	/// <summary>
	/// Runs the accounting queries that a subclass supplies for its database on the client's
	/// connection; every value goes in as a parameter.
	/// </summary>
	internal abstract class AccountingRepository : IAccountingRepository
	{
		private readonly IOfficeLineClientContext _clientContext;
		/// <summary>
		/// Used only by CreateBookingSession, to draw the new session id for BookingSessionTable
		/// and the client.
		/// </summary>
		private readonly IDatabaseUtilities _databaseUtilities;

		/// <summary>
		/// Initializes a new instance of the <see cref="AccountingRepository"/> class.
		/// </summary>
		protected AccountingRepository(IOfficeLineClientContext clientContext, IDatabaseUtilities databaseUtilities)
		{
			_clientContext = clientContext;
			_databaseUtilities = databaseUtilities;
		}

		/// <summary>
		/// Gets the table of the booking sessions (its TAN counter numbers new sessions).
		/// </summary>
		protected abstract string BookingSessionTable { get; }

		protected abstract string GetAccountTaxiationQuery();

		/// <summary>
		/// Its first column is compared with "D" and "K"; any other value, including a non-string
		/// one, becomes a ledger account.
		/// </summary>
		protected abstract string GetAccountTypeQuery();

		protected abstract string GetBookingSessionIdQuery();

		protected abstract string GetCreateBookingSessionIdCommand();

		protected abstract string GetTaxiationTypeQuery();

		protected abstract string GetTaxRateQuery();

		protected abstract string GetTaxSuggestQuery();

		protected abstract string GetAccountCurrencyQuery();

		/// <inheritdoc />
		public short GetAccountTaxiation(string accountNumber)
		{
			// No row or NULL gives boxed 0, which converts to 0; a value outside the short range
			// makes Convert.ToInt16 throw OverflowException.
			return Convert.ToInt16(Scalar(GetAccountTaxiationQuery(), c => c.AppendStringParameter("AccountNumber", accountNumber)) ?? 0);
		}

		/// <inheritdoc />
		public KontoType GetAccountType(string accountNumber)
		{
			// KtoArt is "D" for customers and "K" for suppliers; anything else is a ledger account.
			switch (Scalar(GetAccountTypeQuery(), c => c.AppendStringParameter("AccountNumber", accountNumber)) as string)
			{
				// A NULL or non-string first column makes the as-cast yield null, which matches no
				// case and ends in the default branch.
				case "D":
					return KontoType.Debitor;
				case "K":
					return KontoType.Kreditor;
				default:
					return KontoType.Sachkonto;
			}
		}

		/// <inheritdoc />
		public OpHauptsatzItem GetOpenInvoiceMainItem(string accountNumber, string openInvoiceNumber)
		{
			// Both the main-row query and the sub-item query run inside this one container on the
			// client connection.
			using (new OpenConnectionContainer(_clientContext.DbConnection))
			{
				OpHauptsatzItem item;
				// @ClientId is bound by CreateCommand; only the first matching row is read, by
				// column name.
				using (DbCommand command = CreateCommand("SELECT * FROM KHKOpHauptsatz WHERE Mandant=@ClientId AND KtoKo=@AccountNumber AND OpNr=@OpenInvoiceNumber"))
				{
					command.AppendStringParameter("AccountNumber", accountNumber);
					command.AppendStringParameter("OpenInvoiceNumber", openInvoiceNumber);
					using (DbDataReader reader = command.ExecuteReader())
					{
						// Returning here, before the sub-item query, is what keeps item from being
						// used unassigned further down.
						if (!reader.Read())
						{
							return null;
						}

						// The nullable members keep NULL, their ...Value counterparts read it as the default.
						item = new OpHauptsatzItem
						{
							OpNr = reader.GetString("OpNr"),
							KtoKo = reader.GetString("KtoKo"),
							IstAnzahlung = (reader.GetNullableInt16("IstAnzahlung") ?? 0) != 0,
							OpDatumValue = reader.GetNullableDateTime("OpDatum") ?? DateTime.MinValue,
							FaelligkeitValue = reader.GetNullableDateTime("Faelligkeit") ?? DateTime.MinValue,
							SkontoFaelligkeit1 = reader.GetNullableDateTime("SkontoFaelligkeit1"),
							SkontoFaelligkeit2 = reader.GetNullableDateTime("SkontoFaelligkeit2"),
							ZahlungskondValue = reader.GetNullableString("Zahlungskond"),
							InkassoartValue = reader.GetNullableString("Inkassoart"),
							NettobedingungValue = reader.GetNullableInt16("Nettobedingung") ?? 0,
							Skontobedingung1Value = reader.GetNullableInt16("Skontobedingung1") ?? 0,
							Skontobedingung2Value = reader.GetNullableInt16("Skontobedingung2") ?? 0,
							Skontoprozent1 = reader.GetNullableDecimal("Skontoprozent1"),
							Skontoprozent2 = reader.GetNullableDecimal("Skontoprozent2"),
							Steuercode = reader.GetNullableInt16("Steuercode"),
							Mahnstufe = reader.GetNullableInt16("Mahnstufe"),
							SRechnung = reader.GetNullableDecimal("SRechnung"),
							SZahlungValue = reader.GetNullableDecimal("SZahlung") ?? 0,
							SSkontoValue = reader.GetNullableDecimal("SSkonto") ?? 0
						};
						// These five are set after the initializer because they copy nullable
						// members that the initializer has just filled.
						item.SkontoFaelligkeit1Value = item.SkontoFaelligkeit1 ?? DateTime.MinValue;
						item.SkontoFaelligkeit2Value = item.SkontoFaelligkeit2 ?? DateTime.MinValue;
						item.Skontoprozent1Value = item.Skontoprozent1 ?? 0;
						item.Skontoprozent2Value = item.Skontoprozent2 ?? 0;
						item.SRechnungValue = item.SRechnung ?? 0;
					}
				}

				// The sub-items of the open item: its payments and other movements.
				using (DbCommand command = CreateCommand("SELECT IstZahlung, Zahlung FROM KHKOpNebensatz WHERE Mandant=@ClientId AND KtoKo=@AccountNumber AND OpNr=@OpenInvoiceNumber"))
				{
					// Same account and open item number as the main row, so the sub-rows are the
					// ones of that item.
					command.AppendStringParameter("AccountNumber", accountNumber);
					command.AppendStringParameter("OpenInvoiceNumber", openInvoiceNumber);
					using (DbDataReader reader = command.ExecuteReader())
					{
						// Every sub-row is added in reader order; a NULL IstZahlung counts as
						// false and a NULL Zahlung as 0.
						while (reader.Read())
						{
							item.RelatedOpNebensatz.Add(new OpNebensatzItem
							{
								IstZahlung = (reader.GetNullableInt16("IstZahlung") ?? 0) != 0,
								ZahlungValue = reader.GetNullableDecimal("Zahlung") ?? 0
							});
						}
					}
				}

				return item;
			}
		}

		/// <inheritdoc />
		public int? GetBookingSessionId(int period, string userName, string sessionName)
		{
			// No row or NULL yields null instead of 0, so a caller can tell a missing session from
			// id 0.
			object value = Scalar(GetBookingSessionIdQuery(), c =>
			{
				c.AppendInt32Parameter("Period", period);
				c.AppendStringParameter("UserName", userName);
				c.AppendStringParameter("Description", sessionName);
			});
			return value == null ? (int?)null : Convert.ToInt32(value);
		}

		/// <inheritdoc />
		public int CreateBookingSession(int period, string userName, string sessionName, DateTime bookingDate, short journal)
		{
			// The id is drawn before the connection container opens; if the insert below throws,
			// the exception propagates and this id is never returned.
			int sessionId = _databaseUtilities.GetIdentifier(BookingSessionTable, _clientContext.ClientId);
			using (new OpenConnectionContainer(_clientContext.DbConnection))
			using (DbCommand command = CreateCommand(GetCreateBookingSessionIdCommand()))
			{
				command.AppendInt32Parameter("SessionId", sessionId);
				// Type, DocumentNumber and Dialog are always written as 0.
				command.AppendInt16Parameter("Type", 0);
				command.AppendInt32Parameter("Period", period);
				command.AppendStringParameter("UserName", userName);
				command.AppendStringParameter("Description", sessionName);
				command.AppendDateParameter("BookingDate", bookingDate);
				command.AppendInt32Parameter("DocumentNumber", 0);
				command.AppendInt16Parameter("Journal", journal);
				command.AppendInt16Parameter("Dialog", 0);
				// @Date takes the local clock at the time of the call, while @BookingDate is the
				// caller's value.
				command.AppendDateParameter("Date", DateTime.Now);
				command.ExecuteNonQuery();
			}
			return sessionId;
		}

		/// <inheritdoc />
		public short GetTaxiationType(short taxiationCode)
		{
			return Convert.ToInt16(Scalar(GetTaxiationTypeQuery(), c => c.AppendInt16Parameter("TaxiationCode", taxiationCode)) ?? 0);
		}

		/// <inheritdoc />
		public decimal GetTaxRate(short taxiationCode)
		{
			// No row or NULL falls back to 0m; Convert.ToDecimal also accepts other numeric column
			// types.
			return Convert.ToDecimal(Scalar(GetTaxRateQuery(), c => c.AppendInt16Parameter("TaxiationCode", taxiationCode)) ?? 0m);
		}

		/// <inheritdoc />
		public string GetTaxSuggest(string debitType, string creditType)
		{
			// The null-conditional ToString keeps null for no row or NULL and turns any other
			// value into text.
			return Scalar(GetTaxSuggestQuery(), c =>
			{
				c.AppendStringParameter("DebitType", debitType);
				c.AppendStringParameter("CreditType", creditType);
			})?.ToString();
		}

		/// <inheritdoc />
		public string GetAccountCurrency(string accountNumber)
		{
			// Unlike GetTaxSuggest, a non-string first column is returned as null here.
			return Scalar(GetAccountCurrencyQuery(), c => c.AppendStringParameter("AccountNumber", accountNumber)) as string;
		}

		/// <inheritdoc />
		public ZahlungskonditionenItem GetPaymentConditionItem(string paymentCondition)
		{
			// Read through the ERP entities of the client's main device, not through
			// CreateCommand.
			return _clientContext.Client.MainDevice.Entities.Zahlungskonditionen.GetItem(paymentCondition);
		}

		/// <summary>
		/// A command on the client's connection with the @ClientId parameter already bound.
		/// </summary>
		private DbCommand CreateCommand(string commandText)
		{
			// The caller owns and disposes the command and must open the connection; every caller
			// here does this inside an OpenConnectionContainer.
			DbCommand command = _clientContext.DbConnection.CreateCommand();
			command.CommandText = commandText;
			command.AppendInt16Parameter("ClientId", _clientContext.ClientId);
			return command;
		}

		/// <summary>
		/// The first column of the first row, or null when there is no row or the value is NULL.
		/// </summary>
		private object Scalar(string query, Action<DbCommand> addParameters)
		{
			using (new OpenConnectionContainer(_clientContext.DbConnection))
			using (DbCommand command = CreateCommand(query))
			{
				addParameters(command);
				object value = command.ExecuteScalar();
				// ExecuteScalar gives null when there is no row; DBNull is mapped to null as well,
				// so callers need only one ?? fallback.
				return value == DBNull.Value ? null : value;
			}
		}
	}
}
