/*
 * Sales discount made only through its two factories, since the constructor is private. The
 * absolute factory fills Amount with IsPercentaged false, and the percentaged one fills Percentage
 * with IsPercentaged true; the unused value stays null.
 */
namespace jalteza.Common.Import.Models
{
    public class SalesDocumentDiscount : DocumentDiscount
    {
        private SalesDocumentDiscount(string description, bool isPercentaged, decimal? amount = null, decimal? percentage = null)
            : base(description, isPercentaged, amount, percentage)
        {
        }

        public static SalesDocumentDiscount GetAbsoluteDiscount(string description, decimal amount)
        {
            return new SalesDocumentDiscount(description, false, amount);
        }

        public static SalesDocumentDiscount GetPercentagedDiscount(string description, decimal percentage)
        {
            return new SalesDocumentDiscount(description, true, percentage: percentage);
        }
    }
}
