using System;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Sql;
using VelnoMex.Data.Metadata;
using VelnoMex.Data.OfficeLine.Metadata;

namespace jalteza.Common.Data.OfficeLine
{
    /// <summary>
    /// Column metadata of the ERP database. Flag columns are recognised by their user-defined
    /// (alias) type over smallint, named in <see cref="FlagUserTypes"/>; they become
    /// <see cref="KhkBooleanColumn"/>s (true stored as -1). Plain smallint columns stay
    /// <see cref="Int16Column"/>s, which the legacy parser and parameter utilities treat the same way.
    /// </summary>
    internal class OfficeLineColumnMetadataProvider : SqlColumnMetadataRepository
    {
        /// <summary>
        /// The user type names of the ERP's 16-bit flag columns.
        /// </summary>
        internal static readonly string[] FlagUserTypes = { "KHKBoolean", "KHKBool" };

        /// <summary>
        /// Initializes the provider.
        /// </summary>
        public OfficeLineColumnMetadataProvider(IDbConnectionFactory dbConnectionFactory) : base(dbConnectionFactory)
        {
        }

        /// <summary>
        /// Adds the ERP's flag user types, which the catalogue query reports as UserType.
        /// </summary>
        protected override void OnCreateMappings(Action<string, Func<ColumnMetadataRow, ColumnMetadata>> addMappingAction)
        {
            foreach (var userType in FlagUserTypes)
                addMappingAction(userType, MapKhkBooleanColumn);
        }

        private static ColumnMetadata MapKhkBooleanColumn(ColumnMetadataRow row)
        {
            return new KhkBooleanColumn(row.SchemaName, row.TableName, row.ColumnName, row.SystemType,
                row.Precision, row.Scale, row.IsIdentity, row.IsNullable, row.DefaultValue);
        }
    }
}
