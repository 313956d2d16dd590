/*
 * Declares the generic data-access surface used through the data context. It covers reads that
 * return one entity or a list, selected by raw SQL, by a parameter object or dictionary, or by a
 * predicate expression, some of them paged. It also covers raw non-query and scalar execution, and
 * entity-level insert, update, upsert, bulk update and delete. Set-based delete and update by
 * predicate complete it. Every entity type parameter T is constrained to reference types.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using jalteza.Common.Data.Metadata;
using jalteza.Common.DataAccess;

namespace jalteza.Common.Data.Contracts
{
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    internal interface IGenericCommands
    {
        /// <summary>
        /// Each query shape comes in two parameter forms: an object whose members supply the
        /// values, and a name-to-value dictionary.
        /// </summary>
        T GetResult<T>(string selectCommand, object parameterValues)
            where T : class;

        IList<T> GetResultList<T>(string selectCommand, object parameterValues)
            where T : class;

        T GetResult<T>(string selectCommand, Dictionary<string, object> parameterValues)
            where T : class;

        IList<T> GetResultList<T>(string selectCommand, Dictionary<string, object> parameterValues)
            where T : class;

        /// <summary>
        /// Overloads without SQL text select by entity type alone, filtered by the given values or
        /// predicate.
        /// </summary>
        IList<T> GetResultList<T>(Dictionary<string, object> parameterValues)
            where T : class;

        IList<T> GetResultList<T>(Dictionary<string, object> parameterValues, PagingParameter pagingParameter)
            where T : class;

        IList<T> GetResultList<T>(object parameterValues)
            where T : class;

        IList<T> GetResultList<T>(object parameterValues, PagingParameter pagingParameter)
            where T : class;

        IList<T> GetResultList<T>(Expression<Func<T, bool>> whereExpression)
            where T : class;
        IList<T> GetResultList<T>(Expression<Func<T, bool>> whereExpression, PagingParameter pagingParameter)
            where T : class;

        T GetResult<T>(Dictionary<string, object> parameterValues) where T : class;

        T GetResult<T>(Expression<Func<T, bool>> whereExpression) where T : class;

        T GetResult<T>(object parameterValues) where T : class;

        int ExecuteNonQuery(string sql, object parameterValues);

        int ExecuteNonQuery(string sql, Dictionary<string, object> parameterValues);

        TResult ExecuteScalar<TResult>(string sql, object parameterValues);

        bool UpdateOrInsert<T>(T entity) where T : class;

        bool Insert<T>(T entity) where T : class;

        bool Update<T>(T entity) where T : class;

        bool Update<T>(T entity, MappedPropertyMetadata[] propertiesToUpdate) where T : class;

        /// <summary>
        /// Bulk update takes the entities together with a batch size and reports success as a bool.
        /// </summary>
        bool UpdateBulk<T>(IEnumerable<T> entities, int batchSize) where T : class;

        bool Delete<T>(T entity) where T : class;

        string GetCachedSelectCommand(Type entityType);

        int DirectDelete<T>(Expression<Func<T, bool>> whereExpression) where T : class;
        int DirectUpdate<T>(object fieldsToUpdate, Expression<Func<T, bool>> whereExpression) where T : class;
    }
}
