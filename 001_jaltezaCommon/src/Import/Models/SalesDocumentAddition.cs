/*
 * Addition type for sales documents; it adds nothing to DocumentAddition beyond its own type.
 */
namespace jalteza.Common.Import.Models
{
    public class SalesDocumentAddition : DocumentAddition
    {
        public SalesDocumentAddition(int additionId, decimal amount)
            : base(additionId, amount)
        {
        }
    }
}
