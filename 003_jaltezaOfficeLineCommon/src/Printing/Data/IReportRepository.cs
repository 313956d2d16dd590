/*
 * Lists correspondence reports; it is public, unlike the other printing repositories here.
 */
using jalteza.Common.Data.Extensions.DataSourceFactoryExtensions;
using jalteza.OfficeLine.Common.Data.Repository;
using jalteza.OfficeLine.Common.Printing.Data.Entities;
using System.Collections.Generic;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    public interface IReportRepository
    {
        IList<Report> GetCorrespondenceReports();
    }
}
