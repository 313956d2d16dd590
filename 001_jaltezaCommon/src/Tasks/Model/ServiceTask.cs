using System;
using System.Collections.Generic;
using jalteza.Common.Models;

namespace jalteza.Common.Tasks.Model
{
    /// <summary>
    /// A task definition the task service or the application server runs.
    /// </summary>
    public class ServiceTask : IModel
    {
        /// <summary>
        /// Null until the task is saved for the first time.
        /// </summary>
        public int? Id { get; set; }

        public int ProcessorId { get; set; }

        public ProcessHost ProcessHost { get; set; }

        public Modules? Module { get; set; }

        public string Description { get; set; }

        public string Command { get; set; }

        public int? IntervalMinutes { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public string AssemblyName { get; set; }

        public string TypeName { get; set; }

        public MethodType MethodType { get; set; }

        public string MethodName { get; set; }

        public Dictionary<string, string> MethodArguments { get; set; }
    }
}
