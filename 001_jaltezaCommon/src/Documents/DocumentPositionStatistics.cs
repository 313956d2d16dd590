/*
 * Plain data holder with decimal conversion and cost-price figures for one document position,
 * identified by DocumentPositionId.
 */
namespace jalteza.Common.Documents
{
    public class DocumentPositionStatistics
    {
        public virtual int DocumentPositionId { get; set; }

        public decimal ConversionGross { get; set; }

        public decimal ConversionNet { get; set; }

        public decimal LastCostPrice { get; set; }

        public decimal MeanCostPrice { get; set; }

        public decimal ImputedCostPrice { get; set; }
    }
}
