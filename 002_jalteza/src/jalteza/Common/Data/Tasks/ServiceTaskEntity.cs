using jalteza.Common.Data.Attributes;
using jalteza.Common.Data.Interfaces;
using System;

namespace jalteza.Common.Data.Tasks
{
    /// <summary>
    /// Maps one row of the batch table; the Method* columns describe what to invoke, stored as
    /// strings and converted by the repository mapping.
    /// </summary>
    [Table("LBSysBatches")]
    class ServiceTaskEntity : IEntity
    {
        /// <summary> BatchID </summary>
        [Key]
        [Column("BatchID")]
        public int Id { get; set; }

        /// <summary> Prozessornummer </summary>
        [Column("Prozessor")]
        public int ProcessorId { get; set; }

        /// <summary> Rechnername </summary>
        [Column("ProcessHost")]
        public string ProcessHost { get; set; }

        /// <summary> Mandant </summary>
        [Column("Mandant")]
        public short? ClientId { get; set; }

        /// <summary> Module ID </summary>
        [Column("ModulID")]
        public int? ModuleId { get; set; }

        /// <summary> Bezeichnung </summary>
        [Column("Bezeichnung")]
        public string Description { get; set; }

        /// <summary> Kommando </summary>
        [Column("Command")]
        public string Command { get; set; }

        /// <summary> Wiederholungsintervall in Minuten </summary>
        [Column("IntervallMin")]
        public int? IntervalMinutes { get; set; }

        /// <summary> Startzeit des Jobs </summary>
        [Column("StartZeit")]
        public DateTime? StartTime { get; set; }

        /// <summary> Endzeit des Jobs </summary>
        [Column("EndZeit")]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Type, method and arguments are kept as raw strings; arguments are a ';'-separated list
        /// of key=value pairs.
        /// </summary>
        [Column("AssemblyName")]
        public string AssemblyName { get; set; }

        [Column("TypeName")]
        public string TypeName { get; set; }

        [Column("MethodType")]
        public string MethodType { get; set; }

        [Column("MethodName")]
        public string MethodName { get; set; }

        [Column("MethodArguments")]
        public string MethodArguments { get; set; }
    }
}
