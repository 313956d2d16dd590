/*
 * Builds the legacy SQL-generation stack once, as static fields, over an in-memory column
 * catalogue, so the data tests can produce SQL text without a database. Catalogue answers both
 * table and column metadata queries. Any table name gets plain table metadata, but only LBTest
 * gets columns, whose names match TestEntity's mapped properties, with Mandant standing for
 * ClientId. The fields depend on one another in declaration order: the parser and the commands
 * take MetadataRepository, so it has to be initialised first. TestEntity and UnmappedEntity are
 * the entity types the tests feed through this stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteza.Common.Data.Attributes;
using jalteza.Common.Data.Generic;
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Data.Legacy;
using jalteza.Common.Data.OfficeLine;
using VelnoMex.Data.Contracts;
using VelnoMex.Data.Metadata;

namespace jalteza.Tests.Data
{
    /// <summary>
    /// An entity of the add-on's kind: table, renamed key column, legacy 16-bit flag, computed column.
    /// </summary>
    [Table("LBTest")]
    public class TestEntity : IEntity
    {
        /// <summary>
        /// Key whose value the insert SQL draws through spSysTan for LBTest, as the Tan attribute
        /// names that table.
        /// </summary>
        [Key, Tan("LBTest")] public int Id { get; set; }
        /// <summary>
        /// Second key, mapped to column Mandant; generated SQL uses the bracketed column name and
        /// the property name as parameter.
        /// </summary>
        [Key, Column("Mandant")] public short ClientId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Stored in a smallint column; the SQL tests expect true as -1 and false as 0.
        /// </summary>
        public bool Active { get; set; }
        /// <summary>
        /// Computed, so it is left out of the insert and update column lists while still being
        /// selected.
        /// </summary>
        [Computed] public DateTime? Changed { get; set; }
        /// <summary>
        /// NotMapped, so it is not selected, and filtering on it throws NotSupportedException.
        /// </summary>
        [NotMapped] public string Extra { get; set; }
    }

    /// <summary>An entity without [Table].</summary>
    public class UnmappedEntity
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// The generic commands as the container composes them (ModuleInit), over an in-memory catalogue
    /// instead of the database; only SQL building is used, so no connection is needed.
    /// </summary>
    internal static class DataLayerFixture
    {
        private class Catalogue : ITableMetadataRepository, IColumnMetadataRepository
        {
            public TableMetadata GetTableMetadata(string tableName, string schemaName) =>
                new TableMetadata(schemaName, tableName, false, false);

            /// <summary>
            /// Active is declared smallint for a bool property, the pairing under which the tests
            /// expect -1 and 0; any other table gets no columns.
            /// </summary>
            public ICollection<ColumnMetadata> GetColumnMetadata(string tableName, string tableSchema = null) =>
                tableName != "LBTest" ? new List<ColumnMetadata>() : new List<ColumnMetadata>
                {
                    new Int32Column("dbo", tableName, "Id", "int", 10, 0, false, false, null),
                    new Int16Column("dbo", tableName, "Mandant", "smallint", 5, 0, false, false, null),
                    new UnicodeTextColumn("dbo", tableName, "Name", "nvarchar", false, true, false, 50, null),
                    new Int16Column("dbo", tableName, "Active", "smallint", 5, 0, false, false, null),
                    new DateTimeColumn("dbo", tableName, "Changed", "datetime", 23, 3, false, true, null)
                };
        }

        public static readonly LegacyEntityMetadataRepository MetadataRepository =
            new LegacyEntityMetadataRepository(new Catalogue(), new Catalogue());

        public static readonly LegacyExpressionParser Parser = new LegacyExpressionParser(MetadataRepository);

        public static readonly LegacyParameterInfoUtilities ParameterInfoUtilities = new LegacyParameterInfoUtilities();

        /// <summary>
        /// Shares MetadataRepository, ParameterInfoUtilities and Parser with the static fields, so
        /// tests that call those directly see the same metadata the commands use.
        /// </summary>
        public static readonly LegacyGenericCommands Commands = new LegacyGenericCommands(null, null, MetadataRepository,
            new Catalogue(), ParameterInfoUtilities, new OfficeLineTanProvider(), new EntityMapper(), Parser);
    }
}
