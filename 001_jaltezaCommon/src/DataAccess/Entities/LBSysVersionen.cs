/*
 * Internal entity for one row of LBSysVersionen. Only ID carries the Key attribute, so the other
 * columns are plain data.
 */
using jalteza.Common.DataAccess.Attributes;
using jalteza.Common.DataAccess.Interfaces;
using System;

namespace jalteza.Common.DataAccess.Entities
{
    [Table("LBSysVersionen")]
    internal class LBSysVersionen : IEntity
    {
        [Column("ModulID")]
        public short ModulID { get; set; }

        [Column("Bezeichnung")]
        public string Description { get; set; }

        [Column("Version")]
        public string Version { get; set; }

        [Column("CD")]
        public DateTime CD { get; set; }

        [Column("Hostname")]
        public string Hostname { get; set; }

        [Key]
        [Column("ID")]
        public int ID { get; set; }

        /// <summary>
        /// Date is nullable, unlike CD, so a row can lack a Datum value.
        /// </summary>
        [Column("Datum")]
        public DateTime? Date { get; set; }
    }
}
