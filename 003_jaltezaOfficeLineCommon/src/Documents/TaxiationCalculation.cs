/*
 * Result of a tax determination: EU tax id and country, a taxation code, and an optional map from
 * tax class to tax code.
 */
using System.Collections.Generic;
using Sagede.OfficeLine.Wawi.BelegEngine;

namespace jalteza.OfficeLine.Common.Documents
{
    public class TaxiationCalculation
    {
        public string EuTaxId { get; set; }
        public string EuCountry { get; set; }
        public short Taxiation { get; set; }
        /// <summary>
        /// True whenever a map has been assigned, even an empty one; it is false only when the map
        /// is null.
        /// </summary>
        public bool HasToSetManualTaxCodes { get { return TaxCodeOfTaxClass != null; } }
        public Dictionary<short, short> TaxCodeOfTaxClass { get; set; }
    }
}
