/*
 * Declares lookups of open-invoice balance items for one journal, by equal amounts, by zero
 * balance and for split payments, each returning a list.
 */
using System.Collections.Generic;

namespace jalteza.OfficeLine.Common.Financial.Data
{
    internal interface IOpenInvoiceBalanceItemRepository
    {
        IList<BalanceItem> GetOpenInvoicesByEqualAmounts(short journal);
        IList<BalanceItem> GetOpenInvoicesWithZeroBalance(short journal);
        IList<BalanceItem> GetSplitPaymentBalanceItems(short journal);

    }
}
