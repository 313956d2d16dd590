/*
 * Maps one column entry of an import definition, tying a sort position to a property name.
 */
using jalteza.Common.DataAccess.Attributes;

namespace jalteza.OfficeLine.Common.Import.Entities
{
    [Table("LBSysImportDefinitionsColumns")]
    internal class ImportDefinitionColumn
    {
        /// <summary>
        /// The key spans DefinitionId, ClientId and Sort, so each position appears once per
        /// definition and client.
        /// </summary>
        [Key]
        [Column("DefinitionID")]
        public int DefinitionId { get; set; }

        [Key]
        [Column("Mandant")]
        public short ClientId { get; set; }

        [Key]
        [Column("Sort")]
        public short Sort { get; set; }

        [Column("PropertyName")]
        public string PropertyName { get; set; }

        [Column("Description")]
        public string Description { get; set; }
    }
}
