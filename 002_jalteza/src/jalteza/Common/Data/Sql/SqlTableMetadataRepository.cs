using System;
using jalteza.Common.Data.Caching;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Extensions;
using VelnoMex.Data.Contracts;
using VelnoMex.Data.Metadata;

namespace jalteza.Common.Data.Sql
{
    /// <summary>
    /// Reads from the SQL Server catalogue whether a table or view has a timestamp column and
    /// whether change tracking is on for it; results are cached for ten minutes, like the columns.
    /// </summary>
    internal class SqlTableMetadataRepository : ITableMetadataRepository
    {
        private static readonly ICache<TableMetadata> TableMetadataCache = new MemoryCache<TableMetadata>(TimeSpan.FromMinutes(10));

        private readonly IDbConnectionFactory _dbConnectionFactory;

        /// <summary>
        /// Initializes the repository.
        /// </summary>
        public SqlTableMetadataRepository(IDbConnectionFactory dbConnectionFactory)
        {
            _dbConnectionFactory = dbConnectionFactory;
        }

        /// <summary>
        /// A table that does not exist gives metadata without timestamp and change tracking.
        /// </summary>
        public TableMetadata GetTableMetadata(string tableName, string schemaName)
        {
            var tableKey = schemaName != null ? $"{schemaName}.{tableName}" : tableName;
            return TableMetadataCache.GetOrAdd(tableKey, _ => LoadTableMetadata(tableName, schemaName));
        }

        private TableMetadata LoadTableMetadata(string tableName, string schemaName)
        {
            using (var dbConnectionContainer = _dbConnectionFactory.CreateContainer())
            using (var command = dbConnectionContainer.CreateCommand())
            {
                command.CommandText = @"SELECT
CAST(CASE WHEN EXISTS(SELECT 1 FROM sys.columns AS cols
 INNER JOIN sys.types AS systemTypes ON systemTypes.user_type_id = cols.system_type_id
 WHERE cols.object_id = OBJECT_ID(@TableFullName) AND systemTypes.name = 'timestamp') THEN 1 ELSE 0 END AS BIT) AS HasTimestampColumn
,CAST(CASE WHEN EXISTS(SELECT 1 FROM sys.change_tracking_tables AS ct
 WHERE ct.object_id = OBJECT_ID(@TableFullName)) THEN 1 ELSE 0 END AS BIT) AS IsChangeTracked";
                command.AppendStringParameter("TableFullName", 256, schemaName != null ? $"[{schemaName}].[{tableName}]" : tableName);

                using (var reader = command.ExecuteReader())
                {
                    var found = reader.Read();
                    return new TableMetadata(schemaName, tableName,
                        found && Convert.ToBoolean(reader["HasTimestampColumn"]),
                        found && Convert.ToBoolean(reader["IsChangeTracked"]));
                }
            }
        }
    }
}
