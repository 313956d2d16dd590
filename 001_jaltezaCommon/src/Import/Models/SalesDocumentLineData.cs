using System.Collections.Generic;

namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Sales line with an optional parts list.
    /// </summary>
    public class SalesDocumentLineData : DocumentLineData
    {
        public SalesDocumentLineData(string itemNumber, int variationId, decimal quantity, decimal unitPrice)
            : base(itemNumber, variationId, quantity, unitPrice)
        {
        }

        /// <summary>
        /// Gets or sets the document line part list items
        /// </summary>
        public IList<SalesDocumentLinePartsListItem> PartsList { get; } = new List<SalesDocumentLinePartsListItem>();
    }
}
