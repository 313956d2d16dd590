/*
 * Builds the list of correspondence reports available to the current client from the report
 * provider. A part is kept when its country is ANY or matches the client's country, and its
 * package id does not contain PPS. Parts replaced by another part are then dropped, and each
 * remaining part is mapped to a Report, ordered by name.
 */
using System;
using System.Linq;
using Sagede.OfficeLine.ControlCenter.Shared;
using Sagede.OfficeLine.Engine;
using Sagede.Shared.RealTimeData.Common;
using Sagede.Core.Expressions;
using Sagede.OfficeLine.Shared.RealTimeData;
using Sagede.OfficeLine.Wawi.Tools;
using ApplicationContext = Sagede.Shared.RealTimeData.Common.ApplicationContext;
using Enumerations = Sagede.Shared.RealTimeData.Common.Enumerations;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    internal class ReportRepository : IReportRepository
    {
        private readonly IOfficeLineClientContext _clientContext;

        public ReportRepository(IOfficeLineClientContext clientContext)
        {
            this._clientContext = clientContext;
        }

        public System.Collections.Generic.IList<Report> GetCorrespondenceReports()
        {
            var applicationContext = new OfficeLineConnectionInfo(
                this._clientContext.Client,
                "Abf",
                "Application",
                string.Empty,
                Enumerations.PartType.Correspondence);

            var reportParts = new ReportProvider()
                .GetCorrespondence(null, applicationContext)
                .Where(reportPart => reportPart.Country == Country.ANY ||
                                     reportPart.Country.IntegerValue == ((MandantBase)this._clientContext.Client).CountryId)
                .Where(IsNotFromProduction)
                .ToList();

            // ToUpper makes the PPS check case-insensitive. A part with a null PackageId would
            // throw here.
            bool IsNotFromProduction(ReportPart reportPart) => !reportPart.PackageId.ToUpper().Contains("PPS");

            this.RemoveReplacedParts(reportParts);

            // The department type comes from the name prefix: "rptVK" gives Verkauf, "rptEK" gives
            // Einkauf, anything else SelectionAll.
            return reportParts
                .Select(reportPart => new Report(
                    reportPart.Name.StartsWith("rptVK", StringComparison.InvariantCultureIgnoreCase) ? Erfassungsart.Verkauf :
                        reportPart.Name.StartsWith("rptEK", StringComparison.InvariantCultureIgnoreCase) ? Erfassungsart.Einkauf : Erfassungsart.SelectionAll,
                    reportPart.Name,
                    reportPart.Title,
                    reportPart.PartnerId,
                    reportPart.PackageId))
                .OrderBy(report => report.Variation)
                .ToList();
        }

        /// <summary>
        /// Removes a part when another part has the same name and names the first part's package as
        /// its AppendToPackageId. For example, part A (name N, package P) is dropped if part B has
        /// name N and AppendToPackageId P, and B stays. The candidates are copied with ToList
        /// first, because removing from a List while enumerating it throws
        /// InvalidOperationException.
        /// </summary>
        private void RemoveReplacedParts(System.Collections.Generic.List<ReportPart> reportParts)
        {
            foreach (var reportToRemove in reportParts.Where(report => reportParts.Any(other =>
                Equals(report.Name, other.Name) && Equals(report.PackageId, other.AppendToPackageId))).ToList())
            {
                reportParts.Remove(reportToRemove);
            }
        }
    }
}
