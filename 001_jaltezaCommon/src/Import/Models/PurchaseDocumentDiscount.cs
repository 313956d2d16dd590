/*
 * Purchase discount made through two factories. The absolute one sets IsPercentaged false and
 * fills Amount, leaving Percentage null; the percentaged one sets IsPercentaged true and fills
 * Percentage, leaving Amount null. The constructor is protected, so outside code goes through the
 * factories.
 */
namespace jalteza.Common.Import.Models
{
    public class PurchaseDocumentDiscount : DocumentDiscount
    {
        protected PurchaseDocumentDiscount(string description, bool isPercentaged, decimal? amount = null, decimal? percentage = null)
            : base(description, isPercentaged, amount, percentage)
        {
        }

        public static PurchaseDocumentDiscount GetAbsoluteDiscount(string description, decimal amount)
        {
            return new PurchaseDocumentDiscount(description, false, amount);
        }

        public static PurchaseDocumentDiscount GetPercentagedDiscount(string description, decimal percentage)
        {
            return new PurchaseDocumentDiscount(description, true, percentage: percentage);
        }
    }
}
