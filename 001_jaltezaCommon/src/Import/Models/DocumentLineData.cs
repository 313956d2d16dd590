namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// The item, variation, quantity and price are fixed per line; the other members can be set
    /// later.
    /// </summary>
    public class DocumentLineData
    {
        public DocumentLineData(string itemNumber, int variationId, decimal quantity, decimal unitPrice)
        {
            this.ItemNumber = itemNumber;
            this.VariationId = variationId;
            this.Quantity = quantity;
            this.UnitPrice = unitPrice;

            // UserFields starts empty with case-insensitive keys.
            this.UserFields = new UserFields();
        }

        /// <summary>
        /// Gets or sets the document line id
        /// </summary>
        public int?       Id { get; set; }
        /// <summary>
        /// Gets or sets the item number (Artikelnummer)
        /// </summary>
        public string     ItemNumber { get; }
        /// <summary>
        /// Gets or sets the variation id (Artikelvariante)
        /// </summary>
        public int        VariationId { get; }
        /// <summary>
        /// Gets or sets the quantity (Menge)
        /// </summary>
        public decimal    Quantity { get; }
        /// <summary>
        /// Gets or sets the unit price (Einzelpreis)
        /// </summary>
        public decimal    UnitPrice { get; }
        /// <summary>
        /// Gets or sets the long description (Langtext)
        /// </summary>
        public string     LongDescription { get; set; }
        /// <summary>
        /// Gets or sets the userfields
        /// </summary>
        public UserFields UserFields { get; }
        /// <summary>
        /// Gets or sets a custom object
        /// </summary>
        public object     Tag { get; set; }
    }
}
