/*
 * Internal contract for building lists of ParameterInfo from parameter values. The values can come
 * from an untyped object, from an entity type resolved through a metadata repository, or be
 * matched against given EntityMetadata, with separate delete, entity, insert and update variants.
 */
using System;
using System.Collections.Generic;

using jalteza.Common.Data.Metadata;

using ParameterInfo = jalteza.Common.Data.Metadata.ParameterInfo;

namespace jalteza.Common.Data.Contracts
{
    internal interface IParameterInfoUtilities {
        List<ParameterInfo> ConvertToParameterInfos(object parameterValues);

        List<ParameterInfo> GetParameterInfos<TParameterValues>(
            IEntityMetadataRepository entityMetadataRepository, Type entityType, TParameterValues parameterValues);

        List<ParameterInfo> GetParameterInfosForDelete<T>(T parameterValues, EntityMetadata entityMetadata);

        List<ParameterInfo> GetParameterInfosForEntity<T>(T parameterValues, EntityMetadata entityMetadata);

        List<ParameterInfo> GetParameterInfosForInsert<T>(T parameterValues, EntityMetadata entityMetadata);

        List<ParameterInfo> GetParameterInfosForUpdate<T>(T parameterValues, EntityMetadata entityMetadata);

        /// <summary>
        /// Builds EntityMetadata from an entity, its metadata and the properties to update, for an
        /// update limited to those fields.
        /// </summary>
        EntityMetadata CreateEntityMetadataForFieldsOnlyUpdate<T>(T entity, EntityMetadata entityMetadata,
            MappedPropertyMetadata[] propertiesToUpdate);
    }
}
