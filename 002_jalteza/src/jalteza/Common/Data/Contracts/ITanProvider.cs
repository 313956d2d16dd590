/*
 * Internal contract producing a statement string from an entity type and its metadata.
 */
using System;

using jalteza.Common.Data.Metadata;

namespace jalteza.Common.Data.Contracts
{
    internal interface ITanProvider {
        string CreateTanStatement(Type entityType, EntityMetadata entityMetadata);
    }
}
