/*
 * Wraps a value as an ImplicitParameter that names a table and column. The table and column come
 * either as strings or from an entity property expression resolved by
 * EntityUtilities.TryGetTableAndColumn. The expression form throws an exception naming the entity
 * type when they cannot be resolved.
 */
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Data.Metadata;
using System;
using System.Linq.Expressions;

namespace jalteza.Common.Data.Extensions
{
    public static class GenericExtensions
    {
       
        public static IParameterTypeWrapper ToColumnParameter<TEntity>(this Object value, Expression<Func<TEntity, object>> entityProperty) where TEntity : IEntity
        {
            string tableName, columnName;

            if (EntityUtilities.TryGetTableAndColumn(entityProperty, out tableName, out columnName))
                return value.ToColumnParameter(tableName, columnName);

            throw new System.Exception("Fehler beim Ermitteln der Tabelle von " + typeof(TEntity).Name);
        }

        public static IParameterTypeWrapper ToColumnParameter(this Object value, string tableName, string columnName)
        {
            return new ImplicitParameter(tableName, columnName, value);
        }


    }


}
