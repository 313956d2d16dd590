/*
 * Node of a parts list tree under a sales line: each item holds an item number, variation and
 * quantity, and nests further items in Items, which starts empty.
 */
using System.Collections.Generic;

namespace jalteza.Common.Import.Models
{
    public class SalesDocumentLinePartsListItem
    {
        public SalesDocumentLinePartsListItem(string itemNumber, int variationId, decimal quantity)
        {
            this.ItemNumber = itemNumber;
            this.VariationId = variationId;
            this.Quantity = quantity;
            this.Items = new List<SalesDocumentLinePartsListItem>();
        }

        public string     ItemNumber { get; }

        public int        VariationId { get; }

        public decimal    Quantity { get; }

        public IList<SalesDocumentLinePartsListItem> Items { get; }
    }
}
