/*
 * Stores caller-supplied process statistics rows as ProcessStatisticsDto records, filling in
 * module and user from the client context. It also removes records older than a cutoff by their
 * creation date.
 */
using jalteza.Common.Data.Statistics.Entities;
using jalteza.Common.Statistics.Data;
using jalteza.Common.Statistics.Model;
using AutoMapper;
using System;

namespace jalteza.Common.Data.Statistics.Data
{
    class ProcessStatisticsRepository : IProcessStatisticsRepository
    {
        private readonly IClientContext _clientContext;

        private readonly IMappingEngine _mappingEngine;

        /// <summary>
        /// Id, Module, UserName and CreationDate are excluded from the row mapping. Insert sets
        /// module and user itself, while Id and the computed CreationDate are never copied from the
        /// row.
        /// </summary>
        public static void AddMapping(IMappingExpression<ProcessStatisticsRow, ProcessStatisticsDto> expression)
        {
            expression
                .ForMember(s => s.Id, c => c.Ignore())
                .ForMember(s => s.Module, c => c.Ignore())
                .ForMember(s => s.UserName, c => c.Ignore())
                .ForMember(s => s.CreationDate, c => c.Ignore());
        }

        public ProcessStatisticsRepository(IClientContext clientContext, IMappingEngine mappingEngine)
        {
            _clientContext = clientContext;
            _mappingEngine = mappingEngine;
        }

        /// <inheritdoc />
        public void Insert(ProcessStatisticsRow row)
        {
            // Copies the remaining fields, such as task, step, the six keys and the counts, from
            // the caller's row.
            ProcessStatisticsDto dto = _mappingEngine.Map<ProcessStatisticsRow, ProcessStatisticsDto>(row);
            // Explicitly ignored in above mapping
            dto.Module = _clientContext.ModuleId.GetModuleDisplayName();
            dto.UserName = _clientContext.UserName;
            
            _clientContext.DataContext.Insert(dto);
        }

        /// <inheritdoc />
        public void TrimStatisticsOlderThan(DateTime lastCreationDate)
        {
            // Deletes records created strictly before the cutoff.
            _clientContext.DataContext.DirectDelete<ProcessStatisticsDto>(row => row.CreationDate < lastCreationDate);
        }
    }
}
