/*
 * Maps one row of the data-issue table. Four Key-marked columns together identify an issue:
 * client, module, internal category and internal reference key. The remaining columns hold the
 * visible category, reference type, reference, description, severity, the creation and last-update
 * times, and an update count.
 */
using jalteza.Common.Data.Attributes;
using jalteza.Common.Data.Interfaces;
using System;

namespace jalteza.Common.Data.Events
{

    [Table("LBSysDataIssues")]

    internal class DataIssueEntity : IEntity
    {

        [Key]
        [Column("ClientId")]
        public short ClientId { get; set; }

        [Key]
        [Column("ModuleId")]
        public int ModuleId { get; set; }

        [Key()]
        [Column("InternalCategory")]
        public String InternalCategory { get; set; }

        [Key()]
        [Column("InternalReferenceKey")]
        public String InternalReferenceKey { get; set; }

        [Column("Category")]
        public String Category { get; set; }

        [Column("ReferenceType")]
        public String ReferenceType { get; set; }

        [Column("Reference")]
        public String Reference { get; set; }

        [Column("Description")]
        public String Description { get; set; }

        [Column("CreationDate")]

        public DateTime CreationDate { get; set; }

        [Column("LastUpdateDate")]
        public DateTime LastUpdateDate { get; set; }

        /// <summary>
        /// UpdateCount is the only property marked Computed; every other property is a plain mapped
        /// column.
        /// </summary>
        [Computed]
        [Column("UpdateCount")]
        public Int32 UpdateCount { get; set; }

        [Column("Severity")]
        public String Severity { get; set; }
    }
}
