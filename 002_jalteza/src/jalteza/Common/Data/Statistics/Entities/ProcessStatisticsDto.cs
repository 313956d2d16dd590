/*
 * Describes one row of LBSysProcessStatistics: the module, task and step that ran, the user, up to
 * six free key strings, and total and successful counts.
 */
using jalteza.Common.Data.Attributes;
using System;

namespace jalteza.Common.Data.Statistics.Entities
{
    [Table("LBSysProcessStatistics")]
    class ProcessStatisticsDto
    {
        /// <summary>
        /// Id and Module have internal setters, so only code inside this assembly, such as
        /// ProcessStatisticsRepository.Insert, can set them.
        /// </summary>
        [Column("Id")]
        [Key]
        public int Id { get; internal set; }

        [Column("Module")]
        public string Module { get; internal set; }

        [Column("Task")]
        public string Task { get; set; }

        [Column("Step")]
        public string Step { get; set; }

        [Column("User")]
        public string UserName { get; set; }

        [Column("Key1")]
        public string Key1 { get; set; }

        [Column("Key2")]
        public string Key2 { get; set; }

        [Column("Key3")]
        public string Key3 { get; set; }

        [Column("Key4")]
        public string Key4 { get; set; }

        [Column("Key5")]
        public string Key5 { get; set; }

        [Column("Key6")]
        public string Key6 { get; set; }

        [Column("Total")]
        public int Total { get; set; }

        [Column("Success")]
        public int Success { get; set; }

        /// <summary>
        /// Marked Computed and left out of the row mapping. TrimStatisticsOlderThan filters on this
        /// column.
        /// </summary>
        [Column("CD")]
        [Computed]
        public DateTime CreationDate { get; set; }

    }
}
