/*
 * Inserts process statistics rows and trims those older than a given cutoff date.
 */
using jalteza.Common.Statistics.Model;
using System;

namespace jalteza.Common.Statistics.Data
{
    public interface IProcessStatisticsRepository
    {
        void Insert(ProcessStatisticsRow row);
        void TrimStatisticsOlderThan(DateTime lastCreationDate);
    }
}
