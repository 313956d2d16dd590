/*
 * Contract for building an entity from a DbDataReader row, using either whole entity metadata or a
 * given property list.
 */
using System.Collections.Generic;
using System.Data.Common;
using jalteza.Common.Data.Metadata;

namespace jalteza.Common.Data.Contracts
{
    public interface IEntityMapper
    {
        TEntity Map<TEntity>(DbDataReader reader, EntityMetadata entityMetadata);

        TEntity MapProperties<TEntity>(DbDataReader reader, IEnumerable<PropertyMetadata> entityProperties);
    }
}
