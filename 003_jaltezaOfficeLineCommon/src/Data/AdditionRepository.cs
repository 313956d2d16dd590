/*
 * Looks up one addition of the current client by id in KHKZuschlagsarten and maps its row to
 * AdditionInfo, or gives null when none matches.
 */
namespace jalteza.OfficeLine.Common.Data
{
	using System.Data.Common;
	using jalteza.Common.DataAccess;
	using jalteza.Common.DataAccess.Extensions;

	/// <summary>
	/// Reads the additions (surcharges) of the client.
	/// </summary>
	internal class AdditionRepository : IAdditionRepository
	{
		private readonly IOfficeLineClientContext _clientContext;

		/// <summary>
		/// Initializes a new instance of the <see cref="AdditionRepository"/> class.
		/// </summary>
		public AdditionRepository(IOfficeLineClientContext clientContext)
		{
			_clientContext = clientContext;
		}

		/// <inheritdoc />
		public AdditionInfo GetAdditionInfo(int additionId)
		{
			// The container wraps only this one query; @ClientId is bound as Int16 and @AdditionId
			// as Int32.
			using (new OpenConnectionContainer(_clientContext.DbConnection))
			using (DbCommand command = _clientContext.DbConnection.CreateCommand())
			{
				command.CommandText = "SELECT ZuschlagID, Zuschlagsart, Kontocode, Sachkonto FROM KHKZuschlagsarten WHERE Mandant=@ClientId AND ZuschlagID=@AdditionId";
				command.AppendInt16Parameter("ClientId", _clientContext.ClientId);
				command.AppendInt32Parameter("AdditionId", additionId);
				using (DbDataReader reader = command.ExecuteReader())
				{
					if (!reader.Read())
					{
						// An unknown id for this client gives null rather than an exception.
						return null;
					}

					// Only the id is read as non-null; the three text columns may be NULL and then
					// stay null.
					return new AdditionInfo
					{
						AdditionId = reader.GetInt32("ZuschlagID"),
						AdditionType = reader.GetNullableString("Zuschlagsart"),
						ProceedsCode = reader.GetNullableString("Kontocode"),
						ImpersonalAccount = reader.GetNullableString("Sachkonto")
					};
				}
			}
		}
	}
}
