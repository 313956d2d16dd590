using System;
using System.Linq;
using Sagede.OfficeLine.Wawi.Tools;
using jalteza.Common;

namespace jalteza.OfficeLine.Common.Printing
{
    using System;

    using Sagede.OfficeLine.Wawi.Tools;

    /// <summary>
    /// Holds information about a report
    /// </summary>
    public class Report
    {
        readonly Erfassungsart _departmentType;

        /// <summary>
        /// Ctor for a new report Class
        /// </summary>
        /// <param name="departmentType"></param>
        /// <param name="variation">Can be "DirectPrint" or the default report name (containing "ESR" for Swiss documents)</param>
        /// <param name="reportDescription"></param>
        /// <param name="partnerName"></param>
        /// <param name="solutionName"></param>
        public Report(Erfassungsart departmentType, string variation, string reportDescription, string partnerName, string solutionName)
        {
            // The department type is kept only to derive the report prefix when the variation has
            // none.
            _departmentType = departmentType;
            Variation = variation;
            ReportDescription = reportDescription;
            PartnerName = partnerName;
            SolutionName = solutionName;
        }

        /// <summary>
        /// Gets the VESR mode for this individual sales invoice report.
        /// </summary>
        public string VesrMode
        {
            get
            {
                // the name should start with the vesr mode, so we return the string that is before "ESR" (case insensitive)
                if (!this.Variation.ToUpper().Contains("ESR"))
                {
                    // Variations without "ESR" have no VESR mode, so callers get an empty string
                    // rather than null.
                    return string.Empty;
                }

                // without instance extension method of Left in the .NET Framework 4
                return StringExtensions.Left(this.Variation, this.Variation.IndexOf("ESR", StringComparison.OrdinalIgnoreCase));
            }
        }

        public string ReportDescription
        {
            get;
            set;
        }

        public string Variation
        {
            get;
        }

        /// <summary>The name of the partner, that provided the report.</summary>
        public string PartnerName
        {
            get;
        }

        /// <summary>The name of the program that were the report is from.</summary>
        public string SolutionName
        {
            get;
        }

        public override string ToString()
        {
            string variation;
            // The "ESR" check ignores case, so names such as "esr" or "VesrBoxed" take this branch
            // too.
            if (Variation.ToUpper().Contains("ESR"))
            {
                // Every ESR variation becomes a fixed name, for example "RechnungVESRboxed", so
                // partner and solution decide which file is used, not the exact variation text.
                variation = "VESR";

                if (Variation.ToUpper().Contains("RECHNUNG"))
                {
                    variation = "Rechnung" + variation;
                }

                if (Variation.ToUpper().Contains("BOXED"))
                {
                    variation += "boxed";
                }
            }
            else
            {
                variation = Variation;
            }

            // Example: prefix "rptVK", variation "Lieferschein", partner "P", solution "S" give
            // "rptVKLieferschein.P.S".
            return GetReportPrefix() + variation + "." + PartnerName + "." + SolutionName;
        }

        /// <summary>
        /// Returns the report prefix, if there is one. If the reports name already includes one, an empty string is returned.
        /// </summary>
        /// <returns></returns>
        public string GetReportPrefix()
        {
            // Names that already start with "rpt", in any case, carry their own prefix; adding the
            // department prefix would double it.
            if (Variation.StartsWith("rpt", StringComparison.InvariantCultureIgnoreCase))
            {
                return string.Empty;
            }

            return _departmentType.GetReportPrefix();
        }
    }
}
