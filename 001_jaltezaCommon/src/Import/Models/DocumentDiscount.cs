/*
 * Immutable discount with a description and either a fixed amount or a percentage, chosen by
 * IsPercentaged; the constructor is protected, so only derived types create one.
 */
namespace jalteza.Common.Import.Models
{
    public class DocumentDiscount
    {
        protected DocumentDiscount(string description, bool isPercentaged, decimal? amount = null, decimal? percentage = null)
        {
            this.IsPercentaged = isPercentaged;
            this.Description = description;
            this.Amount = amount;
            this.Percentage = percentage;
        }

        public string Description { get; }

        public bool IsPercentaged { get; }

        public decimal? Amount { get; }

        public decimal? Percentage { get; }
    }
}
