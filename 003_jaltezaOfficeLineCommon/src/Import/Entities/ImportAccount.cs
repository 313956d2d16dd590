/*
 * Maps the LBSysImportCustomer table's key and its SYS_ columns holding the processed flag and the
 * address and account numbers used.
 */
using jalteza.Common.DataAccess.Attributes;

namespace jalteza.OfficeLine.Common.Import.Entities
{
    [Table("LBSysImportCustomer")]
    internal class ImportAccount
    {
        [Key]
        [Column("Id")]
        public int Id { get; set; }

        [Column("SYS_AddressNumber")]
        public int? UsedAddressNumber { get; set; }

        [Column("SYS_AccountNumber")]
        public string UsedAccountNumber { get; set; }

        [Column("SYS_Processed")]
        public bool IsProcessed { get; set; }
    }
}
