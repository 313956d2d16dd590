/*
 * Picks the shipping class detail rows for an order's main shipping class by trying a fixed
 * cascade of database queries, from most to least specific, and stopping at the first one that
 * returns any rows. Each TryFind method first checks whether its level can apply to the criteria.
 * If it can, it builds a ShippingClassQuery through the repository and fixes region, customer
 * group and payment condition to either a value, any non-null value or no value, then runs it. A
 * level that finds no rows hands back null, so the cascade moves on. When no level matches, or
 * there is no main shipping class, the result is an empty collection rather than null.
 */
using System.Data.Common;

namespace jalteza.Common.ShippingCostsCalculation
{
    internal class ShippingClassDetailsSearch : IShippingClassDetailsSearch
    {
        /// <summary>
        /// Passed to every query this search creates.
        /// </summary>
        private readonly DbConnection _connection;

        public ShippingClassDetailsSearch(DbConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Each access calls GetInstance; the instance returned is what creates the query objects.
        /// </summary>
        private static ShippingClassRepository ShippingClassRepository
        {
            get { return ShippingClassRepository.GetInstance(); }
        }

        public ShippingClassDetailCollection FindMatchingShippingClassDetails(CalculationCriteria calculationCriteria)
        {
            var result = new ShippingClassDetailCollection();

            // CreateCalculationCriteria leaves this null when the request has no items; with no
            // main class nothing can be searched, so an empty collection comes back.
            if (calculationCriteria.MainShippingClass == null)
            {
                return result;
            }
            
            // The first level depends on the flag: set, rows must match both the region and the
            // customer group; unset, rows must have no region but the customer group. Either way a
            // customer group must be given, or the level is skipped.
            if (calculationCriteria.SearchForRegionInFirstLevel)
            {
                if (TryFindByCurrencyRegionPaymentConditionCustomerGroup(
                    calculationCriteria, calculationCriteria.MainShippingClass, out result))
                {
                    return result;
                }
            }
            else
            {
                if (TryFindByCurrencyPaymentConditionCustomerGroup(
                    calculationCriteria, calculationCriteria.MainShippingClass, out result))
                {
                    return result;
                }
            }

            // The remaining levels run in this order: region with payment condition, payment
            // condition only, region only, currency only, all with customer group unset. Each is
            // tried only if the earlier ones produced no rows, so more specific rows win over
            // general ones.
            if (TryFindByCurrencyRegionPaymentCondition(
                calculationCriteria, calculationCriteria.MainShippingClass, out result))
            {
                return result;
            }

            if (TryFindByCurrencyPaymentCondition(
                calculationCriteria, calculationCriteria.MainShippingClass, out result))
            {
                return result;
            }

            if (TryFindByCurrencyRegion(
                calculationCriteria, calculationCriteria.MainShippingClass, out result))
            {
                return result;
            }

            if (TryFindByCurrency(
                calculationCriteria, calculationCriteria.MainShippingClass, out result))
            {
                return result;
            }

            // A failed attempt sets result to null through the out parameter, so a fresh empty
            // collection is returned instead of result.
            return new ShippingClassDetailCollection();
        }

        /// <summary>
        /// Needs both a region code and a customer group. As in the other payment-condition levels,
        /// a null payment condition in the criteria lets rows with any non-null payment condition
        /// match, and each such row carries its own condition; with IgnorePaymentCondition set the
        /// payment condition filter is not added at all.
        /// </summary>
        private bool TryFindByCurrencyRegionPaymentConditionCustomerGroup(
            CalculationCriteria calculationCriteria, ShippingClassSearchCriteria shippingClassInput,
            out ShippingClassDetailCollection shippingClassData)
        {
            if (calculationCriteria.ShippingRegion.RegionCode == null || calculationCriteria.CustomerGroup == null)
            {
                shippingClassData = null;
                return false;
            }

            ShippingClassQuery query = ShippingClassRepository.CreateQuery(_connection, calculationCriteria.ClientId,
                shippingClassInput.Id, calculationCriteria.CurrencyCode, shippingClassInput.Quantity,
                calculationCriteria.TotalAmount, calculationCriteria.TotalWeight);
            query.IgnorePaymentCondition = calculationCriteria.IgnorePaymentCondition;
            // The region is matched by the string form of ShippingRegion, not by RegionCode
            // directly.
            query.Region.Is(calculationCriteria.ShippingRegion.ToString())
                .CustomerGroup.Is(calculationCriteria.CustomerGroup);
            if (calculationCriteria.PaymentCondition == null)
            {
                query.PaymentCondition.IsSet();
            }
            else
            {
                query.PaymentCondition.Is(calculationCriteria.PaymentCondition);
            }
            return ShippingClassRepository.TryExecuteQuery(query, out shippingClassData);
        }

        /// <summary>
        /// Matches rows without any region but with the customer group, so it also applies when the
        /// address resolved to no region code.
        /// </summary>
        private bool TryFindByCurrencyPaymentConditionCustomerGroup(
            CalculationCriteria calculationCriteria, ShippingClassSearchCriteria shippingClassInput,
            out ShippingClassDetailCollection shippingClassData)
        {
            if (calculationCriteria.CustomerGroup == null)
            {
                shippingClassData = null;
                return false;
            }

            ShippingClassQuery query = ShippingClassRepository.CreateQuery(_connection, calculationCriteria.ClientId,
                shippingClassInput.Id, calculationCriteria.CurrencyCode, shippingClassInput.Quantity,
                calculationCriteria.TotalAmount, calculationCriteria.TotalWeight);
            query.IgnorePaymentCondition = calculationCriteria.IgnorePaymentCondition;
            query.Region.IsNotSet().CustomerGroup.Is(calculationCriteria.CustomerGroup);
            if (calculationCriteria.PaymentCondition == null)
            {
                query.PaymentCondition.IsSet();
            }
            else
            {
                query.PaymentCondition.Is(calculationCriteria.PaymentCondition);
            }
            return ShippingClassRepository.TryExecuteQuery(query, out shippingClassData);
        }

        private bool TryFindByCurrencyRegionPaymentCondition(
            CalculationCriteria calculationCriteria, ShippingClassSearchCriteria shippingClassInput,
            out ShippingClassDetailCollection shippingClassData)
        {
            // Customer-group rows are excluded from here on, so a row bound to a customer group
            // can only match at the first level.
            if (calculationCriteria.ShippingRegion.RegionCode == null)
            {
                shippingClassData = null;
                return false;
            }

            ShippingClassQuery query = ShippingClassRepository.CreateQuery(_connection, calculationCriteria.ClientId,
                shippingClassInput.Id, calculationCriteria.CurrencyCode, shippingClassInput.Quantity,
                calculationCriteria.TotalAmount, calculationCriteria.TotalWeight);
            query.IgnorePaymentCondition = calculationCriteria.IgnorePaymentCondition;
            query.Region.Is(calculationCriteria.ShippingRegion.ToString()).CustomerGroup.IsNotSet();
            if (calculationCriteria.PaymentCondition == null)
            {
                query.PaymentCondition.IsSet();
            }
            else
            {
                query.PaymentCondition.Is(calculationCriteria.PaymentCondition);
            }
            return ShippingClassRepository.TryExecuteQuery(query, out shippingClassData);
        }

        private bool TryFindByCurrencyPaymentCondition(
            CalculationCriteria calculationCriteria, ShippingClassSearchCriteria shippingClassInput,
            out ShippingClassDetailCollection shippingClassData)
        {
            // Skipped when the address resolved to a region, so rows without a region are reached
            // here only for country-only addresses; the customer-group level above has no such
            // check.
            if (calculationCriteria.ShippingRegion.IsRegion)
            {
                shippingClassData = null;
                return false;
            }

            ShippingClassQuery query = ShippingClassRepository.CreateQuery(_connection, calculationCriteria.ClientId,
                shippingClassInput.Id, calculationCriteria.CurrencyCode, shippingClassInput.Quantity,
                calculationCriteria.TotalAmount, calculationCriteria.TotalWeight);
            query.IgnorePaymentCondition = calculationCriteria.IgnorePaymentCondition;
            query.Region.IsNotSet().CustomerGroup.IsNotSet();
            if (calculationCriteria.PaymentCondition == null)
            {
                query.PaymentCondition.IsSet();
            }
            else
            {
                query.PaymentCondition.Is(calculationCriteria.PaymentCondition);
            }
            return ShippingClassRepository.TryExecuteQuery(query, out shippingClassData);
        }

        private bool TryFindByCurrencyRegion(
            CalculationCriteria calculationCriteria, ShippingClassSearchCriteria shippingClassInput,
            out ShippingClassDetailCollection shippingClassData)
        {
            if (calculationCriteria.ShippingRegion.RegionCode == null)
            {
                shippingClassData = null;
                return false;
            }

            ShippingClassQuery query = ShippingClassRepository.CreateQuery(_connection, calculationCriteria.ClientId,
                shippingClassInput.Id, calculationCriteria.CurrencyCode, shippingClassInput.Quantity,
                calculationCriteria.TotalAmount, calculationCriteria.TotalWeight);
            query.IgnorePaymentCondition = calculationCriteria.IgnorePaymentCondition;
            // Requires rows without a payment condition; with IgnorePaymentCondition set,
            // CreateQueryCommand drops that filter and rows with any payment condition match too.
            query.Region.Is(calculationCriteria.ShippingRegion.ToString()).PaymentCondition.IsNotSet()
                .CustomerGroup.IsNotSet();
            return ShippingClassRepository.TryExecuteQuery(query, out shippingClassData);
        }

        private bool TryFindByCurrency(
            CalculationCriteria calculationCriteria, ShippingClassSearchCriteria shippingClassInput,
            out ShippingClassDetailCollection shippingClassData)
        {
            // Like TryFindByCurrencyPaymentCondition this is skipped for a resolved region, so
            // such an address that matched nothing above ends with an empty collection.
            if (calculationCriteria.ShippingRegion.IsRegion)
            {
                shippingClassData = null;
                return false;
            }

            ShippingClassQuery query = ShippingClassRepository.CreateQuery(_connection, calculationCriteria.ClientId,
                shippingClassInput.Id, calculationCriteria.CurrencyCode, shippingClassInput.Quantity,
                calculationCriteria.TotalAmount, calculationCriteria.TotalWeight);
            query.IgnorePaymentCondition = calculationCriteria.IgnorePaymentCondition;
            // The most general level: only the values given to CreateQuery constrain the rows.
            query.Region.IsNotSet().PaymentCondition.IsNotSet().CustomerGroup.IsNotSet();
            return ShippingClassRepository.TryExecuteQuery(query, out shippingClassData);
        }
    }
}
