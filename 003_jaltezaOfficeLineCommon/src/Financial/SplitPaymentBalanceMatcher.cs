/*
 * Finds invoices that were split into several open items sharing a base number and are settled by
 * exactly one payment of the same total. Items are grouped by account and currency. Within each
 * group, invoice-only rows are clustered by the part of the open item number before the first dot.
 * A cluster is returned together with its payment only when its net total (amount minus cash
 * discount) is unique among the clusters and exactly one payment row matches it.
 */
using System.Collections.Generic;
using System.Linq;

namespace jalteza.OfficeLine.Common.Financial
{
    internal static class SplitPaymentBalanceMatcher
    {
        public static IList<IList<BalanceItem>> FindOffsettableGroups(IEnumerable<BalanceItem> openItems)
        {
            var groups = new List<IList<BalanceItem>>();

            var groupedByAccount = openItems
                .GroupBy(item => new { AccountId = item.AccountId, Currency = item.Currency });

            foreach (var group in groupedByAccount)
            {
                // Rows that carry both an invoice and a payment amount fit neither list and are
                // ignored.
                var invoiceItems = group.Where(item => item.InvoiceAmount > decimal.Zero && item.PaymentAmount == decimal.Zero)
                    .ToList();

                var paymentItems = group.Where(item => item.PaymentAmount > decimal.Zero && item.InvoiceAmount == decimal.Zero)
                    .ToList();

                if (invoiceItems.Count == 0 || paymentItems.Count == 0)
                {
                    continue;
                }

                // Clusters of a single item are dropped, so an invoice that was not split is never
                // matched here.
                var invoiceGroups = invoiceItems
                    .GroupBy(item => GetBaseOpenItemNumber(item.InvoiceOpenItemNumber))
                    .Where(invoiceGroup => invoiceGroup.Count() > 1)
                    .Select(invoiceGroup => new
                    {
                        Total = invoiceGroup.Sum(item => item.InvoiceAmount - item.CashDiscount),
                        Items = invoiceGroup.ToList(),
                    })
                    .ToList();

                foreach (var invoiceGroup in invoiceGroups)
                {
                    var payments = paymentItems.Where(payment => payment.PaymentAmount == invoiceGroup.Total).ToList();
                    var otherGroups = invoiceGroups.Where(otherGroup => otherGroup.Total == invoiceGroup.Total).ToList();

                    // otherGroups always contains the cluster itself, so a count of 1 means no
                    // other cluster has the same total. Two clusters with equal totals, or two
                    // payments of that amount, leave all of them unbooked.
                    if (otherGroups.Count != 1 || payments.Count != 1)
                    {
                        continue;
                    }

                    var offsettableGroup = new List<BalanceItem>(invoiceGroup.Items) { payments[0] };
                    groups.Add(offsettableGroup);
                }
            }

            return groups;
        }

        public static string GetBaseOpenItemNumber(string openItemNumber)
        {
            if (string.IsNullOrEmpty(openItemNumber))
            {
                return openItemNumber;
            }

            // For example "R100.1" and "R100.2" both give "R100"; a number without a dot is its
            // own base, and a null or empty number is returned unchanged.
            var separatorIndex = openItemNumber.IndexOf('.');

            return separatorIndex < 0
                ? openItemNumber
                : openItemNumber.Substring(0, separatorIndex);
        }
    }
}
