/*
 * Maps an LBSysImportPurchaseDocument row's key, processed flag and the nullable document and
 * business case ids recorded for it.
 */
using jalteza.Common.DataAccess.Attributes;

namespace jalteza.OfficeLine.Common.Import.Entities
{
    [Table("LBSysImportPurchaseDocument")]
    internal class ImportPurchaseDocument
    {
        [Key]
        [Column("Id")]
        public int Id { get; set; }

        [Column("SYS_Processed")]
        public bool IsProcessed { get; set; }

        [Column("SYS_DocumentId")]
        public int? UsedDocumentId { get; set; }

        [Column("SYS_BusinessCaseId")]
        public int? UsedBusinessCaseId { get; set; }
    }
}
