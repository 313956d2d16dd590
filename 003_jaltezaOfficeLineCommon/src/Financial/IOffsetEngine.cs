 namespace jalteza.OfficeLine.Common.Financial
{
	using System;
	using System.Collections.Generic;
	using jalteza.Common;
	using LbDataAccess = jalteza.Common.DataAccess;
	using LbEntities = jalteza.Common.DataAccess.Entities;
	using Sagede.OfficeLine.Data.Entities.Main;
	using Sagede.OfficeLine.Shared.Workflows;
	using static System.FormattableString;

	/// <summary>
	/// Use case for offset postings inside the OfficeLine data model.
	/// </summary>
	internal interface IOffsetEngine
	{
		/// <summary>
		/// Offsets two given accounts based on the given positions.
		/// </summary>
		/// <param name="initBookingDate">Booking date initially is the document date of the open invoice's main item. May be relocated (to an open period) <see cref="DateExtension.SetStartOfDay"/></param>
		/// <param name="documentDate">The document date <see cref="DateExtension.SetStartOfDay"/></param>
		/// <param name="journal">Journal is the total of <see cref="OpHauptsatzItem.Journal"/> and <see cref="OpPositionItem.Journal"/></param>
		/// <param name="documentNumber">A string or empty.</param>
		/// <param name="bookingMemo">A string or empty.</param>
		/// <param name="addressId">The address (account) to be offset against.</param>
		/// <param name="positions">The postings and amounts to be offset. The minimum count is one.</param>
		/// <param name="error">Error details.</param>
		/// <returns>True if offsetting succeeded, otherwise false.</returns>
		/// <exception cref="OfficeLineException"></exception>
		bool TryOffset(
			System.DateTime initBookingDate,
			System.DateTime documentDate,
			short journal,
			string documentNumber,
			string bookingMemo,
			int addressId,
			IReadOnlyCollection<OffsetPosition> positions,
			out string error);
	}
}
