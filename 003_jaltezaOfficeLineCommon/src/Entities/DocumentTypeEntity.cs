namespace jalteza.OfficeLine.Common.Entities
{
	using jalteza.Common.DataAccess.Attributes;
	using jalteza.Common.DataAccess.Interfaces;

	/// <summary>
	/// A sales document type (the flags are -1/0)
	/// </summary>
	[Table("KHKVKBelegarten")]
	internal class DocumentTypeEntity : IEntity
	{
		/// <summary>
		/// Gets or sets the document code
		/// </summary>
		[Key]
		[Column("Kennzeichen")]
		public string DocumentCode { get; set; }

		/// <summary>
		/// Gets or sets whether the type is active
		/// </summary>
		[Column("Aktiv")]
		public short IsActive { get; set; }

		/// <summary>
		/// Gets or sets the direction
		/// </summary>
		[Column("Richtung")]
		public short Direction { get; set; }

		/// <summary>
		/// Gets or sets whether the type is an offer
		/// </summary>
		[Column("IstAngebot")]
		public short IsOffer { get; set; }

		/// <summary>
		/// Gets or sets whether the type is a delivery note
		/// </summary>
		[Column("IstLieferschein")]
		public short IsDeliveryNote { get; set; }

		/// <summary>
		/// Gets or sets whether the type is an invoice
		/// </summary>
		[Column("IstRechnung")]
		public short IsInvoice { get; set; }

		/// <summary>
		/// Gets or sets whether the type is an order confirmation
		/// </summary>
		[Column("IstAuftragsbestaetigung")]
		public short IsOrderConfirmation { get; set; }

		/// <summary>
		/// Gets or sets the document kind
		/// </summary>
		[Column("Belegart")]
		public short DocumentKind { get; set; }
	}
}
