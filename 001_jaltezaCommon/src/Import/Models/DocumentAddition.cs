/*
 * Immutable pair of an addition id and its amount; DocumentAdditions rejects two entries with the
 * same id.
 */
namespace jalteza.Common.Import.Models
{
    public class DocumentAddition
    {
        public DocumentAddition(int additionId, decimal amount)
        {
            this.AdditionId = additionId;
            this.Amount = amount;
        }

        public int AdditionId { get; }

        public decimal Amount { get; }
    }
}
