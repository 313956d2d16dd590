/*
 * Abstract data access contract deriving from Base<RegionRepository> that maps a country code,
 * with or without a postal code, to a region string supplied by subclasses.
 */
using System.Diagnostics.CodeAnalysis;
using jalteza.Common.DataAccess;

namespace jalteza.Common.ShippingCostsCalculation
{
    internal abstract class RegionRepository : Base<RegionRepository>
    {
        public abstract string GetRegionByPostalCode(string countryCode, string postalCode);

        [SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Region")]
        [SuppressMessage("Naming", "DC-NA032")]
        public abstract string GetRegionByWithoutPostalCode(string countryCode);
    }
}
