/*
 * Builds and caches mapping metadata for entity classes that carry a Table attribute with a name.
 * GetEntityMetaInformation returns null for any other type; otherwise it caches, under the type's
 * full name, the result of LoadEntityMetaInformation. That result combines the table metadata with
 * a property list. To build the list, each public property is matched case-insensitively to a
 * column from the column repository, then dynamic entries are appended for columns whose names
 * match regex patterns placed on a DynamicFields property. The attribute readers are virtual, so
 * subclasses can change how names, keys and flags are found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using jalteza.Common.Data.Attributes;
using jalteza.Common.Data.Caching;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Extensions;
using jalteza.Common.Data.Metadata;
using VelnoMex.Data.Contracts;
using VelnoMex.Data.Metadata;

namespace jalteza.Common.Data.Generic
{
    internal class EntityMetadataRepository : IEntityMetadataRepository
    {
        private readonly ITableMetadataRepository _tableMetadataRepository;
        private readonly IColumnMetadataRepository _columnMetadataRepository;
        /// <summary>
        /// Created in the constructor, so Dispose releases it; the two injected repositories are
        /// not disposed here.
        /// </summary>
        private readonly ICache<EntityMetadata> _entityMetadataCache;

        private bool _isDisposed;

        public EntityMetadataRepository(ITableMetadataRepository tableMetadataRepository, IColumnMetadataRepository columnMetadataRepository)
        {
            _tableMetadataRepository = tableMetadataRepository;
            _columnMetadataRepository = columnMetadataRepository;
            _entityMetadataCache = CacheFactory.CreateInMemoryCache<EntityMetadata>();
        }

        public EntityMetadata GetEntityMetaInformation(Type entityType)
        {
            // The table-name check comes before the cache lookup, so types without a table name
            // are never loaded or cached and simply yield null.
            return GetTableName(entityType) != null
                ? _entityMetadataCache.GetOrAdd(entityType.FullName ?? string.Empty,
                    _ => LoadEntityMetaInformation(entityType))
                : null;
        }

        protected internal virtual EntityMetadata LoadEntityMetaInformation(Type entityType)
        {
            // ToList forces the lazy CreateProperties iterator here, so column metadata is fetched
            // once per load rather than on each later enumeration.
            return new EntityMetadata(
                _tableMetadataRepository.GetTableMetadata(GetTableName(entityType), GetSchemaName(entityType)),
                CreateProperties(entityType).ToList());
        }

        /// <summary>
        /// Iterator: nothing, including the column lookup, runs until enumeration. Each public
        /// property yields exactly one entry (not mapped, fixed, or no-metadata). Dynamic entries
        /// then follow, chosen from all columns, including ones already matched by a fixed
        /// property.
        /// </summary>
        protected internal virtual IEnumerable<PropertyMetadata> CreateProperties(Type entityType)
        {
            var tableSchema = GetSchemaName(entityType);
            var tableName = GetTableName(entityType);

            var columnMetadata = LoadColumnMetaInformation(tableSchema, tableName);

            foreach (var property in entityType.GetProperties())
                yield return PropertyShouldNotBeMapped(property) ? 
                    CreateNotMappedProperty(property) : 
                    TryGetFixedProperty(property, columnMetadata);

            foreach (var dynamicPropertyMetadata in GetDynamicPropertyMetaInformations(entityType, columnMetadata))
                yield return dynamicPropertyMetadata;
        }

        protected internal virtual IDictionary<string, ColumnMetadata> LoadColumnMetaInformation(string tableSchema,
            string tableName)
        {
            // Keys compare case-insensitively, so two columns whose names differ only in case make
            // ToDictionary throw an ArgumentException.
            return _columnMetadataRepository.GetColumnMetadata(tableName, tableSchema)
                .ToDictionary(c => c.ColumnName, c => c, StringComparer.InvariantCultureIgnoreCase);
        }

        private PropertyMetadata TryGetFixedProperty(PropertyInfo propertyInfo, IDictionary<string, ColumnMetadata> columnMetadatas)
        {
            // The Column attribute name wins, else the property name; e.g. property CustomerId
            // with no attribute finds a column named customerid.
            var meta = GetColumnMetadata(columnMetadatas, GetColumnNameOrDefault(propertyInfo));
            
            // A property without a matching column still appears, as a no-metadata entry, rather
            // than being dropped.
            return meta != null
                ? new FixedPropertyMetadata(propertyInfo, meta, IsKeyProperty(propertyInfo), IsComputedProperty(propertyInfo), IsTanGeneratedProperty(propertyInfo), GetTanKey(propertyInfo)) 
                : CreateNoMetadataProperty(propertyInfo);
        }

        internal static NotMappedPropertyMetadata CreateNotMappedProperty(PropertyInfo propertyInfo)
        {
            return new NotMappedPropertyMetadata(propertyInfo);
        }

        private static PropertyMetadata CreateNoMetadataProperty(PropertyInfo propertyInfo)
        {
            return new NoMetadataPropertyMetadata(propertyInfo);
        }

        protected virtual string GetSchemaName(Type entityType)
        {
            return entityType.GetAttribute<TableAttribute>()?.Schema;
        }

        protected virtual string GetTableName(Type entityType)
        {
            return entityType.GetAttribute<TableAttribute>()?.Name;
        }

        protected virtual bool PropertyShouldNotBeMapped(PropertyInfo propertyInfo)
        {
            // && binds tighter than ||. A property is excluded if it has NotMapped, or if it is
            // the DynamicFields property of a type implementing ISupportDynamicFields.
            return propertyInfo.HasAttribute<NotMappedAttribute>() 
                || typeof(jalteza.Common.Data.Interfaces.ISupportDynamicFields).IsAssignableFrom(propertyInfo.DeclaringType) 
                && propertyInfo.Name == nameof(jalteza.Common.Data.Interfaces.ISupportDynamicFields.DynamicFields);
        }

        private string GetColumnNameOrDefault(PropertyInfo propertyInfo)
        {
            return GetColumnName(propertyInfo) ?? propertyInfo.Name;
        }

        protected virtual string GetColumnName(PropertyInfo propertyInfo)
        {
            return propertyInfo.GetAttribute<ColumnAttribute>()?.Name;
        }

        protected virtual bool IsKeyProperty(PropertyInfo propertyInfo)
        {
            return propertyInfo.HasAttribute<KeyAttribute>();
        }

        protected virtual bool IsComputedProperty(PropertyInfo propertyInfo)
        {
            return propertyInfo.HasAttribute<ComputedAttribute>();
        }

        protected virtual bool IsTanGeneratedProperty(PropertyInfo propertyInfo)
        {
            return propertyInfo.HasAttribute<TanAttribute>();
        }

        protected virtual string GetTanKey(PropertyInfo propertyInfo)
        {
            return propertyInfo.GetAttribute<TanAttribute>()?.Name;
        }

        private IEnumerable<DynamicPropertyMetadata> GetDynamicPropertyMetaInformations(Type entityType, IDictionary<string, ColumnMetadata> columnMetadatas)
        {
            // Empty when the type does not implement ISupportDynamicFields or its DynamicFields
            // property has no filter attributes; then no dynamic entries are produced.
            var filterPatterns = GetDynamicFieldsFilterPatterns(GetDynamicFieldsProperty(entityType)).ToList();
            if (filterPatterns.Count == 0)
                return Enumerable.Empty<DynamicPropertyMetadata>();

            // A column is included if any pattern matches. Regex.IsMatch is unanchored, so pattern
            // Extra matches column MyExtraField unless the pattern itself uses ^ or $.
            return columnMetadatas.Values
                .Where(meta => filterPatterns.Any(pattern => IsDynamicFieldsFilterFullfilled(meta, pattern)))
                .Select(meta => CreateDynamicProperty(meta.ColumnName, meta.ClrType, meta));           
        }

        private PropertyInfo GetDynamicFieldsProperty(Type entityType)
        {
            // Returns null for types outside the interface, which GetDynamicFieldsFilterPatterns
            // turns into an empty pattern list.
            return typeof(jalteza.Common.Data.Interfaces.ISupportDynamicFields).IsAssignableFrom(entityType)
                ? entityType.GetProperty(nameof(jalteza.Common.Data.Interfaces.ISupportDynamicFields.DynamicFields))
                : null;
        }

        private IEnumerable<string> GetDynamicFieldsFilterPatterns(PropertyInfo dynamicFieldsProperty)
        {
            return dynamicFieldsProperty == null
                ? Enumerable.Empty<string>()
                : dynamicFieldsProperty
                    .GetCustomAttributes(typeof(DynamicFieldsFilterAttribute), true)
                    .Cast<DynamicFieldsFilterAttribute>()
                    .Select(a => a.ColumnNamePattern);
        }

        private static bool IsDynamicFieldsFilterFullfilled(ColumnMetadata column, string pattern)
        {
            return Regex.IsMatch(column.ColumnName, pattern);
        }

        protected virtual DynamicPropertyMetadata CreateDynamicProperty(string propertyName, Type propertyType,
            ColumnMetadata columnMetadata)
        {
            return new DynamicPropertyMetadata(propertyName, propertyType, columnMetadata);
        }

        private static ColumnMetadata GetColumnMetadata(IDictionary<string, ColumnMetadata> columnMetaInformations, string columnName)
        {
            // A missing key leaves result null, which TryGetFixedProperty turns into a no-metadata
            // property.
            columnMetaInformations.TryGetValue(columnName, out var result);
            return result;
        }

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            // The flag is set before any release, so repeated Dispose calls do nothing; with
            // disposing false no managed object is touched.
            _isDisposed = true;

            if (!disposing)
                return;

            _entityMetadataCache?.Dispose();
        }

        #endregion
    }
}
