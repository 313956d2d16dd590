/*
 * Builds a new TEntity from the current row of a DbDataReader by copying each column whose name
 * equals a property name. Map chooses the property list: the supplied metadata, or one made by
 * reflection over the type's public properties. MapProperties does the copying. Each value may
 * first pass through a column-specific conversion, then always goes through
 * ConvertToCompatibleType before it is set.
 */
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Extensions;
using jalteza.Common.Data.Metadata;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace jalteza.Common.Data.Generic
{
    internal class EntityMapper : IEntityMapper
    {
        public TEntity Map<TEntity>(DbDataReader reader, EntityMetadata entityMetadata)
        {
            // When entityMetadata is null, every property is treated as not mapped, so no column
            // conversion runs and only ConvertToCompatibleType adapts the values.
            var entityProperties = entityMetadata?.Properties ?? CreateNotMappedProperties<TEntity>();

            return MapProperties<TEntity>(reader, entityProperties);
        }

        public TEntity MapProperties<TEntity>(DbDataReader reader, IEnumerable<PropertyMetadata> entityProperties)
        {
            // TEntity needs a public parameterless constructor, because Activator.CreateInstance
            // throws without one.
            var entity = Activator.CreateInstance<TEntity>();
            var readerFieldNames = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();

            // List.Contains compares names exactly and case-sensitively. Properties with no
            // matching column keep their default values.
            foreach (var property in entityProperties.Where(p => readerFieldNames.Contains(p.PropertyName)))
            {
                var value = reader.GetValue(property.PropertyName);

                // A null or DBNull value also counts as a type mismatch, so the column conversion
                // receives those values too.
                if (property is MappedPropertyMetadata mappedPropertyMetadata && value?.GetType() != property.PropertyType)
                {
                    value = mappedPropertyMetadata.Column.DbValueToPropertyValue(value);
                }

                value = ConvertToCompatibleType(value, property.PropertyType);

                property.SetValue(entity, value);
            }

            return entity;
        }

        private static IEnumerable<PropertyMetadata> CreateNotMappedProperties<TEntity>()
        {
            return typeof(TEntity).GetProperties()
                .Select(property => new NotMappedPropertyMetadata(property));
        }

        /// <summary>
        /// Example: a long 5 bound for an int? property unwraps to int, is not an int, and
        /// IConvertible.ToType returns int 5. DBNull becomes null, enums are targeted through their
        /// underlying type, and values that already fit or are not IConvertible come back
        /// unchanged.
        /// </summary>
        internal static object ConvertToCompatibleType(object value, Type destinationType)
        {
            if (value == DBNull.Value)
            {
                value = null;
            }

            if (destinationType.IsNullable())
            {
                destinationType = destinationType.GetTypeOfNullable();
            }

            if (destinationType.IsEnum)
            {
                destinationType = Enum.GetUnderlyingType(destinationType);
            }

            if (value != null && !destinationType.IsInstanceOfType(value) && value is IConvertible convertible)
            {
                return convertible.ToType(destinationType, null);
            }

            return value;
        }
    }
}
