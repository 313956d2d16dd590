/*
 * Counts form usage per form name and trims entries older than a cutoff.
 */
using System;

namespace jalteza.Common.Statistics.Data
{
    public interface IFormUsageStatisticsRepository
    {
        void Increase(string formName);
        void TrimStatisticsOlderThan(DateTime lastCreationDate);
    }
}
