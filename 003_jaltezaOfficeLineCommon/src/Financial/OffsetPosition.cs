/*
 * Immutable input for one offset line: account, open item number and signed amount, which
 * OfficeLineOffsetEngine copies into a Verrechnung position.
 */
namespace jalteza.OfficeLine.Common.Financial
{
    internal sealed class OffsetPosition
    {
        public OffsetPosition(string accountId, string openItemNumber, decimal amount)
        {
            AccountId = accountId;
            OpenItemNumber = openItemNumber;
            Amount = amount;
        }

        public string AccountId { get; }

        public string OpenItemNumber { get; }

        public decimal Amount { get; }
    }
}
