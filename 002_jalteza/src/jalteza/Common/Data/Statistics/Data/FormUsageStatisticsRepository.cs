/*
 * Keeps a per-day count of how often each user of a client opens each form, and deletes counts
 * older than a cutoff date.
 */
using jalteza.Common.Data.Statistics.Entities;
using jalteza.Common.Statistics.Data;
using System;

namespace jalteza.Common.Data.Statistics.Data
{
    class FormUsageStatisticsRepository : IFormUsageStatisticsRepository
    {
        private readonly IClientContext _clientContext;

        public FormUsageStatisticsRepository(IClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        /// <inheritdoc />
        public void Increase(string formName)
        {
            // Uses today's date without a time part, so every call on the same day matches the
            // same row.
            DateTime accessDate = DateTime.Today;
            FormUsageStatisticsDto entity = _clientContext.DataContext.GetResult<FormUsageStatisticsDto>(e =>
                e.ClientId == _clientContext.ClientId
                && e.FormName == formName
                && e.AccessDate == accessDate
                && e.UserName == _clientContext.UserName);
            // With no row yet for this client, form, day and user, a new row starts at 1.
            // Otherwise the stored count is incremented and written back, e.g. a third opening
            // today turns 2 into 3.
            if (entity == null)
            {
                entity = new FormUsageStatisticsDto
                {
                    ClientId = _clientContext.ClientId,
                    FormName = formName,
                    AccessDate = accessDate,
                    UserName = _clientContext.UserName,
                    Count = 1,
                };

                _clientContext.DataContext.Insert(entity);
            }
            else
            {
                entity.Count++;
                _clientContext.DataContext.Update(entity);
            }
        }

        /// <inheritdoc />
        public void TrimStatisticsOlderThan(DateTime lastCreationDate)
        {
            // Removes rows whose access date is strictly before the cutoff. Rows dated on the
            // cutoff day itself are kept.
            _clientContext.DataContext.DirectDelete<FormUsageStatisticsDto>(e => e.AccessDate < lastCreationDate);
        }
        
    }
}
