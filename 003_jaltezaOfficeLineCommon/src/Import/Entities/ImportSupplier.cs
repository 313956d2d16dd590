/*
 * Maps LBSysImportSupplier rows by Id; unlike the definition tables, ClientId here is an ordinary
 * column, not part of the key.
 */
using jalteza.Common.DataAccess.Attributes;

namespace jalteza.OfficeLine.Common.Import.Entities
{
    [Table("LBSysImportSupplier")]
    internal class ImportSupplier
    {
        [Key]
        [Column("Id")]
        public int Id { get; set; }

        [Column("Mandant")]
        public short ClientId { get; set; }

        [Column("AccountNumber")]
        public string AccountNumber { get; set; }
    }
}
