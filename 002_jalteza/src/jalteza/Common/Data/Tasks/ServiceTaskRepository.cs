/*
 * Reads, writes and deletes the current client's scheduled service task records, converting
 * between ServiceTaskEntity rows and ServiceTask models through the mapping engine. Writes go
 * through SyncTask, which gives a task without an id the next free id and stamps the client id
 * before an update-or-insert inside a transaction. Every delete overload ends in one private
 * method that removes a set of distinct ids. AddMapping defines the custom conversions the Map
 * calls rely on.
 */
using jalteza.Common.Data.Extensions;
using jalteza.Common.Mapping;
using jalteza.Common.Tasks;
using jalteza.Common.Tasks.Model;
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace jalteza.Common.Data.Tasks
{
    class ServiceTaskRepository : RepositoryBase<ServiceTask, ServiceTaskEntity>, IServiceTaskRepository
    {
        /// <inheritdoc />
        public ServiceTaskRepository(IClientContext clientContext, IMappingEngine mappingEngine) : base(clientContext, mappingEngine)
        {
        }

        /// <inheritdoc />
        public ServiceTask GetTask(int id)
        {
            // Filters by client and id together, so an id belonging to another client yields null.
            ServiceTaskEntity entity = ClientContext.DataContext.GetResult<ServiceTaskEntity>(new
            {
                ClientId = ClientContext.ClientId,
                Id = id
            });

            return entity == null 
                ? null 
                : MappingEngine.Map<ServiceTaskEntity, ServiceTask>(entity);
        }

        /// <inheritdoc />
        public List<ServiceTask> GetTasksOfModule(Modules module)
        {
            return GetTasksOfModule((int)module);
        }

        /// <inheritdoc />
        public List<ServiceTask> GetTasksOfModule(int moduleId)
        {
            List<ServiceTaskEntity> entities = ClientContext.DataContext.GetResultList<ServiceTaskEntity>(new
            {
                ClientId = ClientContext.ClientId,
                ModuleId = moduleId,
            });

            return MappingEngine.Map<List<ServiceTaskEntity>, List<ServiceTask>>(entities);
        }

        /// <inheritdoc />
        public bool DeleteTask(ServiceTask serviceTask)
        {
            // A task without an id throws ArgumentNullException here, before anything is deleted.
            int[] taskIds = GetValidTaskIds(serviceTask.Id);

            return DeleteTasks(taskIds);
        }

        /// <summary>
        /// Deletes a task of the task list.
        /// </summary>
        /// <param name="taskId">Id of the task to delete</param>
        /// <returns><b>true</b> if the tasks where deleted.</returns>
        public bool DeleteTask(int taskId)
        {
            return DeleteTasks(new[] {taskId});
        }

        /// <inheritdoc />
        public bool DeleteTasks(List<ServiceTask> serviceTasks)
        {
            // If any task in the list lacks an id, the whole call throws and nothing is deleted.
            int[] taskIds = GetValidTaskIds(serviceTasks
                .Select(serviceTask => serviceTask.Id)
                .ToArray());

            return DeleteTasks(taskIds);
        }

        /// <inheritdoc />
        public bool DeleteTasks(IEnumerable<int> taskIds)
        {
            return DeleteTasks(taskIds.ToArray());
        }

        /// <summary>
        /// Gets an array of valid task IDs or fails hard.
        /// </summary>
        /// <param name="taskIds">Task IDs</param>
        /// <returns>Valid task IDs</returns>
        /// <exception cref="ArgumentNullException">Thrown if missing or invalid ID.</exception>
        private static int[] GetValidTaskIds(params int?[] taskIds)
        {
            // Each null id throws with the parameter name "Id". Non-null ids are unwrapped in
            // their original order.
            return taskIds
                .Select(id => id ?? throw new ArgumentNullException(nameof(ServiceTask.Id)))
                .ToArray();
        }

        private bool DeleteTasks(params int[] taskIds)
        {
            // Duplicates collapse, e.g. {4, 4, 7} becomes {4, 7}, so two deleted rows are
            // expected.
            HashSet<int> uniqueTaskIds = taskIds.ToHashSet();

            // Compares the deleted-row count from DirectDelete with the number of distinct ids. If
            // fewer rows are deleted, e.g. because one id no longer exists, the result is false
            // even though the other rows are gone.
            return ClientContext.DataContext.DirectDelete<ServiceTaskEntity>(
                entity => entity.Id.In(uniqueTaskIds)) == uniqueTaskIds.Count;
        }

        /// <inheritdoc />
        public bool SyncTask(ServiceTask serviceTask)
        {
            // The id lookup and the write share one transaction. Leaving the scope without
            // Complete, as on a failed write, rolls it back.
            using (TransactionScope transactionScope = new TransactionScope())
            {
                // Enlists the client's connection so its commands run inside the ambient
                // transaction created above.
                ClientContext.DbConnection.EnlistTransaction(Transaction.Current);
                if (!serviceTask.Id.HasValue)
                {
                    // Writes the new id into the caller's object, e.g. MAX(BatchID) 41 gives 42.
                    // The object keeps that id even if the write then fails.
                    serviceTask.Id = GetNextId();
                }
                ServiceTaskEntity entity = MappingEngine.Map<ServiceTask, ServiceTaskEntity>(serviceTask);
                // The model-to-entity map ignores ClientId, so it is set here from the context.
                entity.ClientId = ClientContext.ClientId;
                if (ClientContext.DataContext.UpdateOrInsert(entity))
                {
                    transactionScope.Complete();
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the next ID to bue used. This is just "MAX(Id) + 1".
        /// </summary>
        /// <returns>The new ID</returns>
        internal int GetNextId()
        {
            return GetMaxId() + 1;
        }

        /// <summary>
        /// Get the maximum ID in use.
        /// </summary>
        /// <returns>The maximum ID in use</returns>
        internal int GetMaxId()
        {
            // The condition 1 = 1 places no filter on the lookup, so the maximum covers the whole
            // table rather than only the current client.
            return ClientContext.DataContext.Lookup<int>("MAX(BatchID)", "LBSysBatches", "1 = 1", 0);
        }

        /// <inheritdoc />
        public HashSet<int> GetProcessorIds()
        {
            var entities = ClientContext.DataContext.GetResultList<ServiceTaskEntity>(new
            {
                ClientId = ClientContext.ClientId,
            });

            // Collects the processor numbers of all this client's tasks, with repeats collapsing
            // into one entry each.
            return entities
                .Select(entity => entity.ProcessorId)
                .OrderBy(pid => pid)
                .ToHashSet();
        }

        public static void AddMapping(ModuleProfile moduleProfile)
        {
            // Entity to model: a blank host or method type becomes None. A module id becomes a
            // Modules value only when the enum defines it; any other id maps to null rather than
            // an undefined enum value.
            moduleProfile.CreateMap<ServiceTaskEntity, ServiceTask>()
                .ForMember(d => d.ProcessHost, o =>
                    o.MapFrom<ProcessHost>(s => string.IsNullOrWhiteSpace(s.ProcessHost)
                        ? ProcessHost.None
                        : s.ProcessHost.FromDatabaseValue<ProcessHost>()))
                .ForMember(d => d.Module, o =>
                    o.MapFrom<Modules?>(s =>
                        s.ModuleId != null && typeof(Modules).IsEnumDefined(s.ModuleId)
                            ? (Modules?) s.ModuleId.Value
                            : null))
                .ForMember(d => d.MethodType, o =>
                    o.MapFrom<MethodType>(s => 
                        string.IsNullOrWhiteSpace(s.MethodType) 
                            ? MethodType.None 
                            : s.MethodType.FromDatabaseValue<MethodType>()))
                .ForMember(d => d.MethodArguments, o =>
                    o.MapFrom(s => 
                        s.MethodArguments.SplitMethodArguments()));

            // Model to entity: ClientId is left for SyncTask to set, a None host is stored as an
            // empty string, and a None method type as null. Arguments become key=value pairs
            // joined by semicolons with blank keys dropped, e.g. {a: 1, b: 2} gives "a=1;b=2". A
            // null or empty argument collection is stored as null.
            moduleProfile.CreateMap<ServiceTask, ServiceTaskEntity>()
                .ForMember(d => d.ClientId, o => o.Ignore())
                .ForMember(d => d.ProcessHost, o =>
                    o.MapFrom(s =>
                        s.ProcessHost == ProcessHost.None 
                            ? "" 
                            : s.ProcessHost.ToDatabaseValue()))
                .ForMember(d => d.ModuleId, o =>
                    o.MapFrom(s => (int?)s.Module))
                .ForMember(d => d.MethodType, o => 
                    o.MapFrom(s => 
                        s.MethodType == MethodType.None 
                        ? null 
                        : s.MethodType.ToDatabaseValue()))
                .ForMember(d => d.MethodArguments, o => 
                    o.MapFrom(s => 
                        s.MethodArguments == null || s.MethodArguments.Count == 0 
                        ? null 
                        : string.Join(";", s.MethodArguments
                            .Where(keyValuePair => !string.IsNullOrWhiteSpace(keyValuePair.Key))
                            .Select(keyValuePair => keyValuePair.Key + "=" + keyValuePair.Value))));
        }

    }
}
