/*
 * Extends the base entity metadata lookup so that entities marked with the data-access attributes
 * still map. Each override asks the base class first and falls back to reading the matching
 * attribute from the type or property. Name lookups fall back only when the base returns null.
 * Flag checks OR the two results, so either source can set a flag but neither can clear it.
 */
using System;
using System.Reflection;
using VelnoMex.Data.Contracts;
using jalteza.Common.Data.Extensions;
using jalteza.Common.Data.Generic;
using jalteza.Common.DataAccess.Attributes;

namespace jalteza.Common.Data.Legacy
{
    internal class LegacyEntityMetadataRepository : EntityMetadataRepository
    {
        public LegacyEntityMetadataRepository(ITableMetadataRepository tableMetadataRepository, IColumnMetadataRepository columnMetadataRepository) : base(tableMetadataRepository, columnMetadataRepository)
        {
        }

        protected override string GetTableName(Type entityType)
        {
            // Because of ??, an empty-string name from the base is kept, and the attribute is read
            // only on null.
            return base.GetTableName(entityType) ?? GetTableNameByDataAccess(entityType);
        }

        private static string GetTableNameByDataAccess(Type entityType)
        {
            return entityType.GetAttribute<TableAttribute>()?.Name;
        }

        protected override bool PropertyShouldNotBeMapped(PropertyInfo propertyInfo)
        {
            return base.PropertyShouldNotBeMapped(propertyInfo) || PropertyShouldNotBeMappedByDataAccess(propertyInfo);
        }

        private static bool PropertyShouldNotBeMappedByDataAccess(PropertyInfo propertyInfo)
        {
            return propertyInfo.HasAttribute<NotMappedAttribute>();
        }

        protected override string GetColumnName(PropertyInfo propertyInfo)
        {
            // Brackets are trimmed after the fallback, so names from both sources are cleaned; for
            // example "[Order Date]" becomes "Order Date", and a null name stays null.
            return CleanUpColumnName(base.GetColumnName(propertyInfo) ?? GetColumnNameByDataAccess(propertyInfo));
        }

        private static string GetColumnNameByDataAccess(PropertyInfo propertyInfo)
        {
            return propertyInfo.GetAttribute<ColumnAttribute>()?.Name;
        }

        private static string CleanUpColumnName(string columnName)
        {
            // Every leading '[' and trailing ']' is removed, so "[[Id]]" gives "Id", while inner
            // brackets stay; ?. skips both calls on null.
            return columnName?.TrimStart('[').TrimEnd(']');
        }

        protected override bool IsKeyProperty(PropertyInfo propertyInfo)
        {
            return base.IsKeyProperty(propertyInfo) || IsKeyPropertyByDataAccess(propertyInfo);
        }

        private static bool IsKeyPropertyByDataAccess(PropertyInfo propertyInfo)
        {
            return propertyInfo.HasAttribute<KeyAttribute>();
        }

        protected override bool IsComputedProperty(PropertyInfo propertyInfo)
        {
            return base.IsComputedProperty(propertyInfo) || IsComputedPropertyByDataAccess(propertyInfo);
        }

        private static bool IsComputedPropertyByDataAccess(PropertyInfo propertyInfo)
        {
            return propertyInfo.HasAttribute<ComputedAttribute>();
        }

        protected override bool IsTanGeneratedProperty(PropertyInfo propertyInfo)
        {
            return base.IsTanGeneratedProperty(propertyInfo) || IsTanGeneratedPropertyByDataAccess(propertyInfo);
        }

        /// <summary>
        /// The same attribute both flags the property here and supplies its key through its Name in
        /// GetTanKeyByDataAccess.
        /// </summary>
        private static bool IsTanGeneratedPropertyByDataAccess(PropertyInfo propertyInfo)
        {
            return propertyInfo.HasAttribute<TanAttribute>();
        }

        protected override string GetTanKey(PropertyInfo propertyInfo)
        {
            return base.GetTanKey(propertyInfo) ?? GetTanKeyByDataAccess(propertyInfo);
        }

        private static string GetTanKeyByDataAccess(PropertyInfo propertyInfo)
        {
            return propertyInfo.GetAttribute<TanAttribute>()?.Name;
        }
    }
}
