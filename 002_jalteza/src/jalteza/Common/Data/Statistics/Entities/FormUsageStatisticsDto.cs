using jalteza.Common.DataAccess.Attributes;
using System;

namespace jalteza.Common.Data.Statistics.Entities
{
    /// <summary>
    /// One row per client, form, day and user, holding that day's call count.
    /// </summary>
    [Table("LBSysFormUsageStatistics")]
    class FormUsageStatisticsDto
    {
        [Column("Id")]
        [Key]
        public int Id { get; set; }

        /// <summary> Mandant </summary>
        [Column("Mandant")]
        public short ClientId { get; set; }

        /// <summary> Formularname </summary>
        [Column("FormName")]
        public string FormName { get; set; }

        /// <summary> Aufrufdatum </summary>
        [Column("Date")]
        public DateTime AccessDate { get; set; }

        /// <summary> Benutzername </summary>
        [Column("UserName")]
        public string UserName { get; set; }

        /// <summary> Anzahl Aufrufe </summary>
        [Column("Count")]
        public int Count { get; set; }
    }
}
