/*
 * Internal entity for one row of LBSysEinstellungen. Id, Module and ClientId together form the
 * key, and the Column attributes map these English property names to the German columns.
 */
using jalteza.Common.DataAccess.Attributes;
using jalteza.Common.DataAccess.Interfaces;

namespace jalteza.Common.DataAccess.Entities
{
    /// <summary>
    /// Entity for dbo.LBSysEinstellungen
    /// </summary>
    [Table("LBSysEinstellungen")]
    internal class LBSysEinstellungen: IEntity
    {
        [Key]
        [Column("Id")]
        public int Id { get; set; }

        [Key]
        [Column("Modul")]
        public short Module { get; set; }

        [Key]
        [Column("Mandant")]
        public short ClientId { get; set; }

        [Column("Bezeichnung")]
        public string Description { get; set; }

        [Column("Wert")]
        public string Value { get; set; }

        /// <summary>
        /// DataType is stored as an int next to Value, which this class holds only as a string.
        /// </summary>
        [Column("Datentyp")]
        public System.Int32 DataType { get; set; }
    }
}
