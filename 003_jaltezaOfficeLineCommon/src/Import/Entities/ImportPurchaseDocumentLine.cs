/*
 * Maps an LBSysImportPurchaseDocumentLine row by its Id together with the nullable line id stored
 * for it.
 */
using jalteza.Common.DataAccess.Attributes;

namespace jalteza.OfficeLine.Common.Import.Entities
{
    [Table("LBSysImportPurchaseDocumentLine")]
    internal class ImportPurchaseDocumentLine
    {
        [Key]
        [Column("Id")]
        public int Id { get; set; }

        [Column("SYS_LineId")]
        public int? LineId { get; set; }
    }
}
