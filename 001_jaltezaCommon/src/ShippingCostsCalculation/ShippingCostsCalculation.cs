/*
 * Turns a shipping cost request into one result item per matching shipping class detail row.
 * Calculate validates client and currency, reduces the items to totals and to one main plus any
 * secondary shipping classes, resolves the destination region, and searches details for the main
 * class. For each detail found, CreateShippingCostsAdditions runs one more search per secondary
 * class to get that class's per-item addition. CalculateShippingCosts then adds those additions to
 * the detail's price, so every result item costs one extra search per secondary class.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using jalteza.Common.DataAccess.Extensions;
using Microsoft.Practices.Unity;

namespace jalteza.Common.ShippingCostsCalculation
{
    [ComVisible(false)]
    public class ShippingCostsCalculation
    {
        private readonly IClientContext _clientContext;
        private readonly IShippingClassDetailsSearch _detailsSearch;
        private readonly RegionRepository _regionRepository;

        /// <summary>
        /// Lets the search and the region repository be supplied directly; _clientContext stays
        /// null with this constructor.
        /// </summary>
        internal ShippingCostsCalculation(IShippingClassDetailsSearch detailsSearch, RegionRepository regionRepository)
        {
            _detailsSearch = detailsSearch;
            _regionRepository = regionRepository;
        }

        public ShippingCostsCalculation(IClientContext clientContext)
        {
            _clientContext = clientContext;
            _detailsSearch = new ShippingClassDetailsSearch(clientContext.DbConnection);
            _regionRepository = clientContext.IocContainer.Resolve<RegionRepository>();
        }

        public CalculationResult Calculate(CalculationRequest request)
        {
            ValidateRequest(request.ClientId, request.CurrencyCode);
            CalculationCriteria calculationCriteria = CreateCalculationCriteria(request);

            var items = _detailsSearch.FindMatchingShippingClassDetails(calculationCriteria)
                .Select(d => new
                {
                    d,
                    additions = CreateShippingCostsAdditions(calculationCriteria, d)
                }).Select(a => new CalculationResultItem
                {
                    PaymentCondition = a.d.PaymentCondition,
                    Shipper = a.d.Shipper,
                    ShippingType = a.d.ShippingType,
                    AdditionId = a.d.AdditionId,
                    ShippingCosts = CalculateShippingCosts(calculationCriteria, a.d, a.additions),
                    IsDefault = a.d.IsDefault,
                    ShippingCostsFirstItem = a.d.Price,
                    ShippingCostsAdditions = a.additions
                })
                .ToList();

            return new CalculationResult(items);
        }

        internal static void ValidateRequest(short clientId, string currencyCode)
        {
            // A client id of 0 is rejected as not set; an empty currency code raises
            // ArgumentNullException just like a null one.
            if (clientId == 0)
            {
                throw new ArgumentOutOfRangeException("clientId", Properties.Resources.ShippingCostsClientIdNotSetError);
            }

            if (string.IsNullOrEmpty(currencyCode))
            {
                throw new ArgumentNullException("currencyCode", "Die Währung " + Properties.Resources.ArgumentException_StringEmpty);
            }
        }

        private CalculationCriteria CreateCalculationCriteria(CalculationRequest request)
        {
            // Totals cover every item, whatever its shipping class, and are passed to the query at
            // every search level.
            decimal totalAmount = request.Items.Sum(i => i.Quantity * i.UnitPrice);
            decimal totalWeight = request.Items.Sum(i => i.Quantity * i.Weight);
            // Groups by shipping class id in descending order, so the highest id becomes the main
            // class and the rest, still descending, become secondary classes. Example: items in
            // class 3 with quantity 2, class 5 with quantity 1 and class 3 with quantity 1 give
            // main class 5 with quantity 1 and secondary class 3 with quantity 3. An empty item
            // list leaves no main class.
            var shippingClassData = request.Items
                .GroupBy(item => item.ShippingClass)
                .OrderByDescending(shippingClass => shippingClass.Key)
                .Select(shippingClass => new ShippingClassSearchCriteria(shippingClass.Key, shippingClass.Sum(s => s.Quantity)))
                .ToList();

            var mainShippingClass = shippingClassData.FirstOrDefault();

            return new CalculationCriteria(
                request.ClientId,
                request.CurrencyCode,
                totalAmount,
                totalWeight,
                CreateRegion(request.ShippingCountryCode, request.ShippingPostalCode),
                request.CustomerGroup,
                request.PaymentCondition,
                mainShippingClass,
                shippingClassData.Skip(1).ToList())
            { SearchForRegionInFirstLevel = request.SearchForShippingRegionInFirstLevelSearch, IgnorePaymentCondition = request.IgnorePaymentCondition };
        }

        private System.Collections.Generic.ICollection<CalculationResultItemShippingCostsAddition>
            CreateShippingCostsAdditions(CalculationCriteria calculationCriteria,
            ShippingClassDetailData shippingClassDetail)
        {
            // The first entry belongs to the main class and takes its per-item addition straight
            // from the detail itself.
            var additions = new System.Collections.Generic.List<CalculationResultItemShippingCostsAddition>
                                {
                                    new CalculationResultItemShippingCostsAddition
                                        {
                                            ShippingClass = calculationCriteria.MainShippingClass.Id,
                                            ShippingCostAddition = shippingClassDetail.AdditionPerItem
                                        }
                                };

            // Each secondary class gets its own criteria with no further secondary classes, the
            // detail's payment condition where it has one (else the request's) and the same region
            // flag; IgnorePaymentCondition is not set in this initializer.
            additions.AddRange(calculationCriteria.SecondaryShippingClasses
                .Select(secondaryShippingClass => new
                {
                    secondaryShippingClass,
                    secondaryShippingClassCriteria = new CalculationCriteria(
                        calculationCriteria.ClientId,
                        calculationCriteria.CurrencyCode,
                        calculationCriteria.TotalAmount,
                        calculationCriteria.TotalWeight,
                        calculationCriteria.ShippingRegion,
                        calculationCriteria.CustomerGroup,
                        shippingClassDetail.PaymentCondition ?? calculationCriteria.PaymentCondition,
                        secondaryShippingClass,
                        new ShippingClassSearchCriteria[0])
                    {
                        SearchForRegionInFirstLevel = calculationCriteria.SearchForRegionInFirstLevel,
                    }
                })
                .Select(a => new CalculationResultItemShippingCostsAddition
                {
                    ShippingClass = a.secondaryShippingClass.Id,
                    ShippingCostAddition = FindBestMatchingAdditionAmount(a.secondaryShippingClassCriteria,
                        shippingClassDetail.Shipper, shippingClassDetail.ShippingType)
                }));

            return additions;
        }

        private static decimal CalculateShippingCosts(CalculationCriteria calculationCriteria,
                                       ShippingClassDetailData shippingClassDetail,
                                       System.Collections.Generic.ICollection<CalculationResultItemShippingCostsAddition> shippingCostsAdditions)
        {
            // The first item of the main class costs Price, every further one AdditionPerItem, and
            // each secondary item its class's addition. Example: Price 5, AdditionPerItem 1.5 and
            // main quantity 3 give 5 + 2 × 1.5 = 8; a secondary class with addition 2 and quantity
            // 3 adds 6, for 14.
            decimal shippingCosts = shippingClassDetail.Price +
                                    (calculationCriteria.MainShippingClass.Quantity - 1) *
                                    shippingClassDetail.AdditionPerItem;
            foreach (ShippingClassSearchCriteria secondaryShippingClass in calculationCriteria.SecondaryShippingClasses)
            {
                // First finds an entry because CreateShippingCostsAdditions made one for every
                // secondary class id, and grouping keeps those ids unique.
                CalculationResultItemShippingCostsAddition addition =
                    shippingCostsAdditions.First(candidate => candidate.ShippingClass == secondaryShippingClass.Id);
                shippingCosts += addition.ShippingCostAddition*secondaryShippingClass.Quantity;
            }
            return shippingCosts;
        }

        private decimal FindBestMatchingAdditionAmount(CalculationCriteria calculationCriteria,
                                                       string shipper, string shippingType)
        {
            ShippingClassDetailCollection shippingClassDetailData = _detailsSearch.FindMatchingShippingClassDetails(calculationCriteria);
            if (shippingClassDetailData == null)
            {
                return 0m;
            }

            // Prefers the row with the same shipper and shipping type as the main detail, compared
            // ordinally with two nulls counting as equal. Failing that it takes the default row,
            // and it gives 0 when neither exists.
            ShippingClassDetailData result = shippingClassDetailData
                .FirstOrDefault(d => string.Equals(d.Shipper, shipper) && string.Equals(d.ShippingType, shippingType));

            if (result == null)
            {
                result = shippingClassDetailData.FirstOrDefault(d => d.IsDefault);
            }

            return result == null ? 0m : result.AdditionPerItem;
        }

        private Region CreateRegion(string shippingCountry, string shippingPostalCode)
        {
            // A postal code range match wins over a country-wide region; with neither, the Region
            // is built from the country code with IsRegion false.
            string regionCode = _regionRepository.GetRegionByPostalCode(shippingCountry, shippingPostalCode) ??
                                _regionRepository.GetRegionByWithoutPostalCode(shippingCountry);

            if (regionCode != null)
            {
                return new Region(true, regionCode);
            }
            return new Region(false, shippingCountry);
        }
    }
}
