namespace jalteza.OfficeLine.Common.Entities
{
	using jalteza.Common.DataAccess.Attributes;
	using jalteza.Common.DataAccess.Interfaces;

	/// <summary>
	/// A document overview email setup
	/// </summary>
	[Table("LBSysSetupEMailBeleguebersicht")]
	internal class LBSysSetupEMailBeleguebersicht : IEntity
	{
		/// <summary>
		/// Gets or sets the client id (OfficeLine Mandant)
		/// </summary>
		[Key]
		[Column("Mandant")]
		public short ClientId { get; set; }

		/// <summary>
		/// Gets or sets the language code
		/// </summary>
		[Key]
		[Column("Sprache")]
		public string Language { get; set; }

		/// <summary>
		/// Gets or sets the id
		/// </summary>
		[Key]
		[Column("ID")]
		public int ID { get; set; }

		/// <summary>
		/// Gets or sets a descripton
		/// </summary>
		[Column("Bezeichnung")]
		public string Description { get; set; }
	}
}
