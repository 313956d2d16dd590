/*
 * Addition type for purchase documents; it adds nothing to DocumentAddition beyond its own type.
 */
namespace jalteza.Common.Import.Models
{
    public class PurchaseDocumentAddition : DocumentAddition
    {
        public PurchaseDocumentAddition(int additionId, decimal amount)
            : base(additionId, amount)
        {
        }
    }
}
