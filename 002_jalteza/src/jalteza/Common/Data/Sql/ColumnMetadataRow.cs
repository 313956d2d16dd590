/*
 * Carries one row of the catalogue query as immutable values: each property is get-only and set
 * once by the constructor, so a row can be handed to the mapping functions of
 * SqlColumnMetadataRepository subclasses without being changed.
 */
namespace jalteza.Common.Data.Sql
{
    /// <summary>
    /// One row of the column catalogue query of <see cref="SqlColumnMetadataRepository"/>.
    /// </summary>
    internal class ColumnMetadataRow
    {
        /// <summary>
        /// Initializes the row.
        /// </summary>
        public ColumnMetadataRow(string schemaName, string tableName, string columnName, string userType,
            string systemType, byte precision, byte scale, bool isIdentity, bool isNullable,
            int? characterMaxLength, string defaultValue)
        {
            SchemaName = schemaName;
            TableName = tableName;
            ColumnName = columnName;
            UserType = userType;
            SystemType = systemType;
            Precision = precision;
            Scale = scale;
            IsIdentity = isIdentity;
            IsNullable = isNullable;
            CharacterMaxLength = characterMaxLength;
            DefaultValue = defaultValue;
        }

        public string SchemaName { get; }
        public string TableName { get; }
        public string ColumnName { get; }
        /// <summary>
        /// The flag-column mapping of the ERP provider copies every value of the row into the new
        /// column except this one and CharacterMaxLength.
        /// </summary>
        public string UserType { get; }
        public string SystemType { get; }
        public byte Precision { get; }
        public byte Scale { get; }
        public bool IsIdentity { get; }
        public bool IsNullable { get; }
        public int? CharacterMaxLength { get; }
        public string DefaultValue { get; }
    }
}
