/*
 * Stores a destination code plus a flag saying whether it is a region.
 */
namespace jalteza.Common.ShippingCostsCalculation
{
    internal struct Region
    {
        public Region(bool isRegion, string regionCode)
            : this()
        {
            IsRegion = isRegion;
            RegionCode = regionCode;
        }

        public bool IsRegion { get; set; }

        public string RegionCode { get; set; }

        public override string ToString()
        {
            // For example, IsRegion true with code "AB" yields "*AB", and false yields "AB".
            return IsRegion ? "*" + RegionCode : RegionCode;
        }
    }
}
