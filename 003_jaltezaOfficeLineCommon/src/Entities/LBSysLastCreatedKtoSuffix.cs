/*
 * Maps a row of the LBSysLastCreatedKtoSuffix table, holding the last account-number suffix
 * recorded for a client, preset and account-number length.
 */
using System;

namespace jalteza.OfficeLine.Common.Entities
{
	[jalteza.Common.Data.Attributes.Table("LBSysLastCreatedKtoSuffix")]
	public class LBSysLastCreatedKtoSuffix
	{
		/// <summary>
		/// ClientId, Preset and KtoLength are all marked as keys, so together they identify one
		/// Suffix value.
		/// </summary>
		[jalteza.Common.Data.Attributes.Key]
		[jalteza.Common.Data.Attributes.Column("Mandant")]
		public short ClientId { get; set; }

		[jalteza.Common.Data.Attributes.Key]
		[jalteza.Common.Data.Attributes.Column("Preset")]
		public string Preset { get; set; }

		[jalteza.Common.Data.Attributes.Key]
		[jalteza.Common.Data.Attributes.Column("KtoLength")]
		public int KtoLength { get; set; }

		[jalteza.Common.Data.Attributes.Column("Suffix")]
		public Int64 Suffix { get; set; }
	}
}
