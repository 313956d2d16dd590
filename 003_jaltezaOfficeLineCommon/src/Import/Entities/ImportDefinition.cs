/*
 * Maps one row of LBSysImportDefinitions, holding a client's import settings such as delimiter,
 * decimal separator, date patterns, header flag, offset and encoding.
 */
using jalteza.Common.DataAccess.Attributes;

namespace jalteza.OfficeLine.Common.Import.Entities
{
    [Table("LBSysImportDefinitions")]
    internal class ImportDefinition
    {
        /// <summary>
        /// DefinitionId and ClientId together form the key, so the same definition id can exist
        /// once per client.
        /// </summary>
        [Key]
        [Column("DefinitionID")]
        public int DefinitionId { get; set; }

        [Key]
        [Column("Mandant")]
        public short ClientId { get; set; }

        [Column("ModuleID")]
        public short ModuleId { get; set; }

        [Column("Description")]
        public string Description { get; set; }
        
        [Column("GroupName")]
        public string GroupName { get; set; }

        /// <summary>
        /// Separators, patterns and encoding stay raw strings here; nothing in this class parses
        /// them.
        /// </summary>
        [Column("Delimiter")]
        public string Delimiter { get; set; }

        [Column("DecimalSeparator")]
        public string DecimalSeparator { get; set; }

        [Column("ShortDatePattern")]
        public string ShortDatePattern { get; set; }

        [Column("LongDatePattern")]
        public string LongDatePattern { get; set; }

        [Column("HasHeader")]
        public bool HasHeader { get; set; }

        [Column("Offset")]
        public int Offset { get; set; }

        [Column("IsEditable")]
        public bool IsEditable { get; set; }

        [Column("Encoding")]
        public string Encoding { get; set; }
    }
}
