/*
 * Returns a read-only list of eco fees for an item number, variation and country.
 */
using System.Collections.Generic;
using jalteza.Common.Eco.Models;

namespace jalteza.Common.Eco.Data
{
    public interface IEcoFeeRepository
    {
        IReadOnlyList<EcoFee> FindEcoFees(string itemNumber, int variationId, string country);
    }
}
