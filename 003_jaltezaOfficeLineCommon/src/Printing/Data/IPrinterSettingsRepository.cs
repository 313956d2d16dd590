/*
 * Looks up the printer settings for a report and document type on a given host name, so the result
 * can differ from host to host.
 */
using jalteza.Common.Logging;
using jalteza.OfficeLine.Common.Repository;
using Sagede.OfficeLine.Data.Engine;
using Sagede.OfficeLine.Engine;
using jalteza.Common.Data.Extensions.DataSourceFactoryExtensions;
using Sagede.OfficeLine.Shared.DataAccess;
using Sagede.OfficeLine.Shared;
using jalteza.OfficeLine.Common.Data.Repository;
using jalteza.OfficeLine.Common.Printing.Data.RepositoryExtensions;
using jalteza.OfficeLine.Common.Printing.Data.Entities;
using Microsoft.Practices.Unity;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    internal interface IPrinterSettingsRepository
    {
        Printer GetPrinterSettings(string report, string documentType, string hostName);
    }
}
