/*
 * Base for repositories that load balance items for open-invoice balancing. Each public method
 * reads the excluded customer groups from the platform property, asks the subclass for the SQL
 * text built from them, and runs that text with the client id and journal as parameters. The three
 * loads differ only in the query text a subclass supplies.
 */
using System.Collections.Generic;
using jalteza.Common;

namespace jalteza.OfficeLine.Common.Financial.Data
{
    internal abstract class OpenInvoiceBalanceItemRepository : IOpenInvoiceBalanceItemRepository
    {
        private readonly IClientContext _clientContext;

        protected OpenInvoiceBalanceItemRepository(IClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        public IList<BalanceItem> GetOpenInvoicesByEqualAmounts(short journal)
        {
            var excludedCustomerGroups = GetExcludedCustomerGroups();
            // The anonymous object supplies parameters named ClientId and Journal, so every
            // subclass query must use exactly those names.
            return _clientContext.DataContext.GetResultList<BalanceItem>(
                GetOpenInvoicesByEqualAmountsQuery(excludedCustomerGroups),
                new { ClientId = _clientContext.ClientId, Journal = journal });
        }

        public IList<BalanceItem> GetOpenInvoicesWithZeroBalance(short journal)
        {
            var excludedCustomerGroups = GetExcludedCustomerGroups();
            return _clientContext.DataContext.GetResultList<BalanceItem>(
                GetOpenInvoicesWithZeroBalanceQuery(excludedCustomerGroups),
                new { ClientId = _clientContext.ClientId, Journal = journal });
        }

        public IList<BalanceItem> GetSplitPaymentBalanceItems(short journal)
        {
            var excludedCustomerGroups = GetExcludedCustomerGroups();
            return _clientContext.DataContext.GetResultList<BalanceItem>(
                GetSplitPaymentBalanceItemsQuery(excludedCustomerGroups),
                new { ClientId = _clientContext.ClientId, Journal = journal });
        }

        protected abstract string GetOpenInvoicesByEqualAmountsQuery(IReadOnlyCollection<string> excludedCustomerGroups);

        protected abstract string GetOpenInvoicesWithZeroBalanceQuery(IReadOnlyCollection<string> excludedCustomerGroups);

        protected abstract string GetSplitPaymentBalanceItemsQuery(IReadOnlyCollection<string> excludedCustomerGroups);

        /// <summary>
        /// Splits the semicolon-separated property value and drops empty entries; for example
        /// "A;;B;" gives A and B. A null or empty value gives an empty array, so subclasses never
        /// receive null.
        /// </summary>
        private IReadOnlyCollection<string> GetExcludedCustomerGroups()
        {
            var excludedCustomerGroups = _clientContext.PropertyManager.Plattform.OpenInvoiceExcludedCustomerGroups;

            return string.IsNullOrEmpty(excludedCustomerGroups)
                ? System.Array.Empty<string>()
                : excludedCustomerGroups.Split(new[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
