/*
 * Contract for reading the column metadata of a table by name, with the schema optional and null
 * when omitted.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using VelnoMex.Data.Metadata;

namespace VelnoMex.Data.Contracts
{
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    public interface IColumnMetadataRepository
    {
        ICollection<ColumnMetadata> GetColumnMetadata(string tableName, string tableSchema = null);
    }
}
