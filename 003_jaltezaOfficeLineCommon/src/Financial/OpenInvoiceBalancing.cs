/*
 * Runs three automatic balancing procedures over open customer items, books each match through the
 * offset engine and returns how many offsets succeeded. Each procedure loads balance items for a
 * journal from the repository. Equal amounts books one invoice and payment pair per row, zero
 * balance books each account-and-currency group as one offset, and split payment books the groups
 * found by SplitPaymentBalanceMatcher. Zero-amount items are skipped and failed offsets are
 * recorded as data issues instead of being thrown. The returned count is of rows or groups booked,
 * not of open items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteza.OfficeLine.Common.Financial.Data;
using jalteza.OfficeLine.Common.Properties;
using Category = jalteza.DataIssue.Resources.Category;
using ReferenceType = jalteza.DataIssue.Resources.ReferenceType;

namespace jalteza.OfficeLine.Common.Financial
{
    internal class OpenInvoiceBalancing : IOpenInvoiceBalancing
    {
        private readonly IOfficeLineClientContext _clientContext;
        private readonly IOpenInvoiceBalanceItemRepository _balanceItemRepository;
        private readonly jalteza.Common.Events.Data.IDataIssueRepository _dataIssueRepository;
        private readonly IOffsetEngine _offsetEngine;

        public OpenInvoiceBalancing(IOfficeLineClientContext clientContext, IOpenInvoiceBalanceItemRepository balanceItemRepository, jalteza.Common.Events.Data.IDataIssueRepository dataIssueRepository, IOffsetEngine offsetEngine)
        {
            _clientContext = clientContext;
            _balanceItemRepository = balanceItemRepository;
            _dataIssueRepository = dataIssueRepository;
            _offsetEngine = offsetEngine;
        }

        /// <summary>
        /// Rows that are skipped or fail are reported as data issues and do not stop the loop, so
        /// later rows are still processed.
        /// </summary>
        public int HandleOpenInvoicesByEqualAmounts(DateTime initBookingDate, short journal, string documentNumber, string bookingMemo)
        {
            var balanceItems = _balanceItemRepository.GetOpenInvoicesByEqualAmounts(journal);

            var handledOpenInvoices = 0;
            foreach (var balanceItem in balanceItems)
            {
                if (ProcessBalanceItem(initBookingDate, journal, documentNumber, bookingMemo, balanceItem))
                {
                    handledOpenInvoices++;
                }
            }

            return handledOpenInvoices;
        }

        private bool ProcessBalanceItem(DateTime initBookingDate, short journal, string documentNumber, string bookingMemo, BalanceItem balanceItem)
        {
            // A zero on either side would make one of the two positions zero, so the row is
            // reported and not booked.
            if (balanceItem.InvoiceAmount == decimal.Zero || balanceItem.PaymentAmount == decimal.Zero)
            {
                WriteDataIssue(
                    Category.OpenInvoiceBalancing,
                    Resources.OpenInvoiceBalancing_ProcedureEqualAmounts,
                    balanceItem.AccountId,
                    balanceItem.InvoiceOpenItemNumber,
                    journal,
                    Resources.OpenInvoiceBalancing_ZeroAmountSkipped);

                return false;
            }

            // The payment is negated so the two positions cancel: an invoice of 100 and a payment
            // of 100 become +100 and -100. Cash discount is not applied in this procedure.
            var offsetPositions = new[]
            {
                new OffsetPosition(balanceItem.AccountId, balanceItem.InvoiceOpenItemNumber, balanceItem.InvoiceAmount),
                new OffsetPosition(balanceItem.AccountId, balanceItem.PaymentOpenItemNumber, balanceItem.PaymentAmount * decimal.MinusOne),
            };

            // The later of the two open item dates becomes the document date; the engine may still
            // move it when its period is missing or locked.
            var documentDate = GetMaxDate(balanceItem.InvoiceOpenItemDate, balanceItem.PaymentOpenItemDate);
            if (_offsetEngine.TryOffset(initBookingDate, documentDate, journal, documentNumber, bookingMemo, balanceItem.AddressId, offsetPositions, out var error))
            {
                return true;
            }

            WriteDataIssue(
                Category.OpenInvoiceBalancingWarnings,
                Resources.OpenInvoiceBalancing_ProcedureEqualAmounts,
                balanceItem.AccountId,
                balanceItem.InvoiceOpenItemNumber,
                journal,
                string.Format(Resources.OpenInvoiceBalancing_OffsetFailed, error));

            return false;

        }

        public int HandleOpenInvoicesWithZeroBalance(DateTime initBookingDate, short journal, string documentNumber, string bookingMemo)
        {
            var balanceItems = _balanceItemRepository.GetOpenInvoicesWithZeroBalance(journal);

            // Grouping by account and currency keeps items in different currencies out of a single
            // offset.
            var customerAccountGroups = balanceItems
                .GroupBy(i => new { AccountId = i.AccountId, Currency = i.Currency })
                .ToList();

            var handledOpenInvoices = 0;
            foreach (var customerAccountGroup in customerAccountGroups)
            {
                // One offset is made per group, so a group of three items that books successfully
                // adds one to the count.
                if (!TryOffsetBalanceGroup(initBookingDate, journal, documentNumber, bookingMemo, customerAccountGroup.ToList(), Resources.OpenInvoiceBalancing_ProcedureZeroBalance))
                {
                    continue;
                }

                handledOpenInvoices++;
            }

            return handledOpenInvoices;
        }

        public int HandleSplitPaymentOpenInvoices(DateTime initBookingDate, short journal, string documentNumber, string bookingMemo)
        {
            var balanceItems = _balanceItemRepository.GetSplitPaymentBalanceItems(journal);
            // Only groups the matcher accepts are booked; any other split-payment row is left open
            // without a data issue.
            var offsettableGroups = SplitPaymentBalanceMatcher.FindOffsettableGroups(balanceItems);

            var handledOpenInvoices = 0;
            foreach (var balanceGroup in offsettableGroups)
            {
                if (!TryOffsetBalanceGroup(initBookingDate, journal, documentNumber, bookingMemo, balanceGroup, Resources.OpenInvoiceBalancing_ProcedureSplitPayment))
                {
                    continue;
                }

                handledOpenInvoices++;
            }

            return handledOpenInvoices;
        }

        private bool TryOffsetBalanceGroup(DateTime initBookingDate, short journal, string documentNumber, string bookingMemo, IList<BalanceItem> balanceItems, string procedure)
        {
            // Zero-amount items are dropped and reported while the rest of the group is still
            // booked; a group with nothing left returns false without trying an offset.
            var bookableItems = GetBookableItems(balanceItems, journal, procedure);
            if (bookableItems.Count == 0)
            {
                return false;
            }

            // Each item is booked with its remaining amount: an invoice row of 100 with cash
            // discount 2 gives 98, and a payment-only row of 98 gives -98, so the group nets to
            // zero.
            var offsetPositions = bookableItems
                .Select(item => new OffsetPosition(item.AccountId, item.InvoiceOpenItemNumber, GetCalculatedAmount(item)))
                .ToList();

            // Only invoice dates decide the document date, and the address of the last bookable
            // item is used for the whole offset.
            var documentDate = bookableItems.Max(item => item.InvoiceOpenItemDate);
            var customerAccountId = bookableItems.Last().AccountId;
            // Joining the numbers lets a single warning name every open item in the group.
            var openItemNumbers = string.Join(", ", bookableItems.Select(item => item.InvoiceOpenItemNumber));

            if (_offsetEngine.TryOffset(initBookingDate, documentDate, journal, documentNumber, bookingMemo, bookableItems.Last().AddressId, offsetPositions, out var error))
            {
                return true;
            }

            WriteDataIssue(
                Category.OpenInvoiceBalancingWarnings,
                procedure,
                customerAccountId,
                openItemNumbers,
                journal,
                string.Format(Resources.OpenInvoiceBalancing_OffsetFailed, error));

            return false;
        }

        private IList<BalanceItem> GetBookableItems(IEnumerable<BalanceItem> balanceItems, short journal, string procedure)
        {
            var bookableItems = new List<BalanceItem>();
            foreach (var balanceItem in balanceItems)
            {
                // Uses the same remaining amount as the booking, so an item that is already
                // settled, such as 50 minus 48 minus 2, is skipped.
                if (GetCalculatedAmount(balanceItem) == decimal.Zero)
                {
                    WriteDataIssue(
                        Category.OpenInvoiceBalancing,
                        procedure,
                        balanceItem.AccountId,
                        balanceItem.InvoiceOpenItemNumber,
                        journal,
                        Resources.OpenInvoiceBalancing_ZeroAmountSkipped);

                    continue;
                }

                bookableItems.Add(balanceItem);
            }

            return bookableItems;
        }

        private static decimal GetCalculatedAmount(BalanceItem item)
        {
            return item.InvoiceAmount - item.PaymentAmount - item.CashDiscount;
        }

        private static DateTime GetMaxDate(DateTime firstDate, DateTime secondDate)
        {
            return DateTime.Compare(firstDate, secondDate) > 0
                ? firstDate
                : secondDate;
        }

        private void WriteDataIssue(Category category, string procedure, string accountId, string openItemNumber, short journal, string message)
        {
            // Account and journal are always part of the key, and a null account becomes an empty
            // string; the open item number is added only when present.
            var reference = new jalteza.Common.Events.Model.InternalReferenceKey
            {
                { "Kontokorrent", accountId ?? string.Empty },
                { "Journal", journal.ToString() },
            };

            if (!string.IsNullOrEmpty(openItemNumber))
            {
                reference.Add("OpNr", openItemNumber);
            }

            // Without an open item number, both the details text and Reference fall back to the
            // account alone.
            var details = string.IsNullOrEmpty(openItemNumber)
                ? string.Format(Resources.OpenInvoiceBalancing_ReferenceInfoAccount, accountId)
                : string.Format(Resources.OpenInvoiceBalancing_ReferenceInfoAccountAndOpenItem, accountId, openItemNumber);

            var dataIssue = new jalteza.Common.Events.Model.DataIssue(_clientContext.ClientId, _clientContext.ModuleId, category, reference)
            {
                ReferenceType = ReferenceType.OpenItem,
                Reference = string.IsNullOrEmpty(openItemNumber) ? accountId : openItemNumber,
                Description = string.Format(Resources.OpenInvoiceBalancing_DataIssueDescription, procedure, message, details),
            };

            _dataIssueRepository.UpdateOrInsert(dataIssue);
        }
    }
}
