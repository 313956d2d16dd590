/*
 * Purchase document line that adds a per-line delivery date; the date is not nullable, so when
 * unset it stays DateTime.MinValue.
 */
using System;

namespace jalteza.Common.Import.Models
{
    public class PurchaseDocumentLineData : DocumentLineData
    {
        public PurchaseDocumentLineData(string itemNumber, int variationId, decimal quantity, decimal unitPrice)
            : base(itemNumber, variationId, quantity, unitPrice)
        {
        }

        /// <summary>
        /// Gets or sets the delivery date
        /// </summary>
        public DateTime DeliveryDate { get; set; }
    }
}
