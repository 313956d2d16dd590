/*
 * Contract for looking up one table's metadata by table and schema name.
 */
using VelnoMex.Data.Metadata;

namespace VelnoMex.Data.Contracts
{
    internal interface ITableMetadataRepository
    {
        TableMetadata GetTableMetadata(string tableName, string schemaName);
    }
}
