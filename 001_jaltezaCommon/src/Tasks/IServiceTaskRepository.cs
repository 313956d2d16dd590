/*
 * Loads, syncs and deletes service tasks by id or per module, given as a Modules value or integer
 * id; changes report a bool, and processor ids come back without duplicates.
 */
using jalteza.Common.Tasks.Model;
using System.Collections.Generic;

namespace jalteza.Common.Tasks
{
    public interface IServiceTaskRepository
    {
        ServiceTask GetTask(int id);
        List<ServiceTask> GetTasksOfModule(Modules module);
        List<ServiceTask> GetTasksOfModule(int moduleId);
        bool SyncTask(ServiceTask serviceTask);
        bool DeleteTask(ServiceTask serviceTask);
        bool DeleteTask(int taskId);
        bool DeleteTasks(List<ServiceTask> serviceTasks);
        bool DeleteTasks(IEnumerable<int> taskIds);
        HashSet<int> GetProcessorIds();
    }
}
