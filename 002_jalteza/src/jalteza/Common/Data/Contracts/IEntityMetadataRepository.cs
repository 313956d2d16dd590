/*
 * Contract that yields the EntityMetadata describing a given entity type.
 */
using System;
using jalteza.Common.Data.Metadata;

namespace jalteza.Common.Data.Contracts
{
    public interface IEntityMetadataRepository
    {
        EntityMetadata GetEntityMetaInformation(Type entityType);
    }
}
