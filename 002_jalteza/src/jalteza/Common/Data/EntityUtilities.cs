/*
 * Resolves table and column names for entity types and for property expressions by reading
 * TableAttribute and ColumnAttribute. For a column with no attribute, the member's own name is
 * used.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using jalteza.Common.Data.Attributes;
using jalteza.Common.Data.Interfaces;

namespace jalteza.Common.Data
{
    internal class EntityUtilities
    {
        /// <summary>
        /// Tries to get the table and column name for the given property.
        /// </summary>
        /// <typeparam name="TEntity">The type of the entity.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="propertyExpression">The property expression.</param>
        public static bool TryGetTableAndColumn<TEntity, TProperty>(Expression<Func<TEntity, TProperty>> propertyExpression, out string tableName, out string columnName)
            where TEntity : IEntity
        {
            tableName = null;
            columnName = null;

            // With no TableAttribute on the entity, the method returns false and columnName stays
            // null; the expression is not inspected.
            if (TryGetTable<TEntity>(out tableName) == false)
                return false;

            var memberExpression = propertyExpression.Body as MemberExpression;

            // Checks whether property is nullable value type
            if (memberExpression == null)
            {
                // A conversion wraps the member access in a UnaryExpression, for example e =>
                // (object)e.Id or a conversion to a nullable type, so the member is taken from its
                // operand.
                var unaryExpression = propertyExpression.Body as UnaryExpression;
                if (unaryExpression != null)
                    memberExpression = unaryExpression.Operand as MemberExpression;
            }

            // Any other body, such as a method call or a constant, throws instead of returning
            // false.
            if (memberExpression?.Member == null)
                throw new Exception("Invalid MemberExpression!");

            MemberInfo memberInfo = memberExpression.Member;
            columnName = memberInfo.Name;

            // SingleOrDefault throws if more than one ColumnAttribute is found, inherited ones
            // included. With none, the member name is kept.
            var columnAttribute = memberInfo.GetCustomAttributes(typeof(ColumnAttribute), true).SingleOrDefault() as ColumnAttribute;
            if (columnAttribute != null)
                columnName = columnAttribute.Name;

            return true;
        }

        /// <summary>
        /// Returns the Name of the single TableAttribute on TEntity, inherited attributes included,
        /// or false with a null name when there is none. More than one match throws.
        /// </summary>
        public static bool TryGetTable<TEntity>(out string tableName)
            where TEntity : IEntity
        {
            tableName = null;
            var tableAttribute = typeof(TEntity).GetCustomAttributes(typeof(TableAttribute), true).SingleOrDefault() as TableAttribute;
            if (tableAttribute == null)
                return false;

            tableName = tableAttribute.Name;
            return true;
        }
    }
}
