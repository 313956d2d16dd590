using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using jalteza.Common.Data.Caching;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Extensions;
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Data.Metadata;
using jalteza.Common.DataAccess;
using jalteza.DataIssue.Resources;
using VelnoMex.Data.BusinessModelInterfaces;
using VelnoMex.Data.Contracts;

namespace jalteza.Common.Data.Generic
{
    abstract class GenericCommands : IGenericCommands
    {
        protected static string EventLogSource = "GenericCommands";

        protected readonly IParameterInfoUtilities ParameterInfoUtilities;
        private readonly IDbConnectionFactory _dbConnectionFactory;
        private readonly IColumnMetadataRepository _columnMetadataRepository;
        private readonly IEntityMapper _entityMapper;

        /// <summary>
        /// Buffer for the ICommand which will be executed at the first time
        /// </summary>
        private static ICache<string> _commandsCache = CacheFactory.CreateInMemoryCache<string>();

        /// <summary>
        /// Default constructor for the IGenericCommands repository
        /// </summary>
        /// <param name="dbConnectionFactory"></param>
        /// <param name="logger"></param>
        /// <param name="entityMetadataRepository"></param>
        /// <param name="columnMetadataRepository"></param>
        /// <param name="parameterInfoUtilities"></param>
        /// <param name="entityMapper"></param>
        protected GenericCommands(IDbConnectionFactory dbConnectionFactory, ILogger logger, IEntityMetadataRepository entityMetadataRepository, IColumnMetadataRepository columnMetadataRepository, IParameterInfoUtilities parameterInfoUtilities, IEntityMapper entityMapper)
        {
            _dbConnectionFactory = dbConnectionFactory;
            Logger = logger;
            EntityMetadataRepository = entityMetadataRepository;
            _columnMetadataRepository = columnMetadataRepository;
            ParameterInfoUtilities = parameterInfoUtilities;
            _entityMapper = entityMapper;
        }

        protected ILogger Logger { get; }
        protected IEntityMetadataRepository EntityMetadataRepository { get; }

        internal void ClearCache()
        {
            // Swaps in a new empty cache rather than clearing entries. Commands built afterwards
            // are rebuilt on first use.
            _commandsCache = CacheFactory.CreateInMemoryCache<string>();
        }

        #region Command Builders

        protected internal abstract string GetDirectDeleteCommand(Type entityType);

        protected internal abstract string GetDirectUpdateCommand(Type entityType, object fieldsToUpdate);

        protected internal abstract string GetSelectCommand(Type entityType);

        protected internal abstract string GetInsertCommand<TEntity>(TEntity entity);

        protected internal abstract string GetUpdateCommand<TEntity>(TEntity entity);

        protected internal abstract string GetUpdateCommand<TEntity>(TEntity entity, List<MappedPropertyMetadata> propertiesToUpdate);

        protected internal abstract string GetBulkUpdateCommand<TEntity>(TEntity entity);

        protected internal abstract string GetDeleteCommand(Type entityType);

        protected internal abstract string GetWhereClause(List<ParameterInfo> parameterInfos);

        protected internal abstract string GetWhereClause<T>(Expression<Func<T, bool>> expression) where T : class;

        protected internal abstract string GetPagingClause(PagingParameter pagingParameter, Type entityType);

        protected abstract string GetParameterName(MappedPropertyMetadata propertyMetadata, bool useParameterNameNumbering = false);

        #endregion Command Builders

        #region IGenericCommands Members

        /// <summary>
        /// Get a result by selectCommand and optional parameters.
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="selectCommand">SELECT query command</param>
        /// <param name="parameterValues">Optional parameters</param>
        /// <returns>First item of the result or NULL</returns>
        public T GetResult<T>(string selectCommand, object parameterValues) where T : class
        {
            // Loads every matching row and returns the first. The SQL itself is not limited.
            return GetResultList<T>(selectCommand, parameterValues).FirstOrDefault();
        }

        /// <summary>
        /// Get a list with values via selectCommand and optional parameters.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="selectCommand"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        public IList<T> GetResultList<T>(string selectCommand, object parameterValues) where T : class
        {
            return GetResultList<T>(selectCommand, ParameterInfoUtilities.GetParameterInfos(EntityMetadataRepository, typeof(T), parameterValues));
        }

        /// <summary>
        /// Get a result by selectCommand and optional parameters.
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="selectCommand">SELECT query command</param>
        /// <param name="parameterValues">Optional parameters</param>
        /// <returns>First item of the result or NULL</returns>
        public T GetResult<T>(string selectCommand, Dictionary<string, object> parameterValues)
            where T : class
        {
            return GetResultList<T>(selectCommand, parameterValues).FirstOrDefault();
        }

        /// <summary>
        /// Get a list with values via selectCommand and optional parameters.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="selectCommand"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        public IList<T> GetResultList<T>(string selectCommand, Dictionary<string, object> parameterValues)
            where T : class
        {
            // A null dictionary becomes an empty list, so the query runs with no parameters.
            return GetResultList<T>(selectCommand, parameterValues?.Select(p => new ParameterInfo(p.Key, p.Value)).ToList() ?? new List<ParameterInfo>());
        }

        /// <summary>
        /// Returns a list of entities of the specified type mapped from the result of the passed selectCommand, which filters results by the passed in parameterValues.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="selectCommand"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        public IList<T> GetResultList<T>(string selectCommand, List<ParameterInfo> parameterValues) where T : class
        {
            if (selectCommand == null)
                throw new ArgumentNullException(nameof(selectCommand));

            //Open connection witch use the current transaction from the pool
            using (var container = _dbConnectionFactory.CreateContainer())
                //Create Command witch use the current transaction from the pool
                using (var command = container.CreateCommand())
                {
                    //Build command
                    command.CommandType = CommandType.Text;
                    command.CommandText = selectCommand;

                    AppendParameters(command, parameterValues);
                    //get results
                    return GetEntitySequence<T>(command).ToList();
                }
        }

        /// <summary>
        /// A lazy iterator. It must be fully consumed while the command's connection is still open.
        /// </summary>
        private IEnumerable<TEntity> GetEntitySequence<TEntity>(DbCommand command) where TEntity : class
        {
            EntityMetadata entityMetadata = EntityMetadataRepository.GetEntityMetaInformation(typeof(TEntity));
            //create reader
            using (var reader = command.ExecuteReader(CommandBehavior.SingleResult))
            {
                //Wait for data
                while (reader.Read())
                    yield return _entityMapper.Map<TEntity>(reader, entityMetadata);
            }
        }

        /// <summary>
        /// Get list of items where parameterValues are see as where lamba expression withe AND operator
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="parameterValues">Optional key/value pair collection, defines the where condition (AND) with EQUAL operator.</param>
        /// <returns>IList with results or from type T</returns>
        public IList<T> GetResultList<T>(Dictionary<string, object> parameterValues) where T : class
        {
            return GetResultList<T>(parameterValues, null);
        }

        /// <summary>
        /// Get list of items where parameterValues are see as where lamba expression withe AND operator and limits the return count defined by paging parameter 
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="parameterValues">Optional key/value pair collection, defines the where condition (AND) with EQUAL operator.</param>
        /// <param name="pagingParameter">Paging parameters OffSet = first item return is offet+1 and PageSize for page size</param>
        /// <returns>IList with results or from type T</returns>
        public IList<T> GetResultList<T>(Dictionary<string, object> parameterValues, PagingParameter pagingParameter) where T : class
        {
            var parameterInfos = ParameterInfoUtilities.GetParameterInfos(EntityMetadataRepository, typeof(T), parameterValues);
            // ReSharper disable once PossibleNullReferenceException
            return GetResultList<T>(GetSelectCommand(typeof(T), parameterInfos) + " " + GetWhereClause(parameterInfos) + " " + GetPagingClause(pagingParameter, typeof(T)), parameterInfos);
        }

        /// <summary>
        /// Get list of items where parameterValues are see as where lamba expression withe AND operator
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="parameterValues">Optional key/value pair collection, defines the where condition (AND) with EQUAL operator.</param>
        /// <returns>IList with results or from type T</returns>
        public IList<T> GetResultList<T>(object parameterValues) where T : class
        {
            return GetResultList<T>(parameterValues, null);
        }

        /// <summary>
        /// Get list of items where parameterValues are see as where lamba expression withe AND operator and limits the return count defined by paging parameter 
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="parameterValues">Optional key/value pair collection, defines the where condition (AND) with EQUAL operator.</param>
        /// <param name="pagingParameter">Paging parameters OffSet = first item return is offet+1 and PageSize for page size</param>
        /// <returns>IList with results or from type T</returns>
        public IList<T> GetResultList<T>(object parameterValues, PagingParameter pagingParameter) where T : class
        {
            var parameterInfos = ParameterInfoUtilities.GetParameterInfos(EntityMetadataRepository, typeof(T), parameterValues);
            // ReSharper disable once PossibleNullReferenceException
            return GetResultList<T>(GetSelectCommand(typeof(T), parameterInfos) + " " + GetWhereClause(parameterInfos) + " " + GetPagingClause(pagingParameter, typeof(T)), parameterInfos);
        }

        /// <summary>
        /// Get list where lambda expression is used as where clause
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="whereExpression">Lambda where expression</param>
        /// <returns>List with entities of type T</returns>
        public IList<T> GetResultList<T>(Expression<Func<T, bool>> whereExpression) where T : class
        {
            return GetResultList<T>(whereExpression, null);
        }

        /// <summary>
        /// Get list where lambda expression is used as where clause and stops the value collection with paging
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="whereExpression">Lambda where expression</param>
        /// <param name="pagingParameter">Paging parameters OffSet = first item return is offet+1 and PageSize for page size</param>
        /// <returns>List with entities of type T</returns>
        public IList<T> GetResultList<T>(Expression<Func<T, bool>> whereExpression, PagingParameter pagingParameter) where T : class
        {
            // The expression is turned into SQL text. The parameter list is empty, so values live
            // in the clause itself.
            return GetResultList<T>(GetCachedSelectCommand(typeof(T))
                                    + " " + GetWhereClause(whereExpression)
                                    + " " + GetPagingClause(pagingParameter, typeof(T)),
                new List<ParameterInfo>());
        }

        /// <summary>
        /// Standard get result list.
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="parameterValues">Optional key/value pair collection, defines the where condition (AND) with EQUAL operator.</param>
        /// <returns>First entity or NULL</returns>
        public virtual T GetResult<T>(Dictionary<string, object> parameterValues) where T : class
        {
            return GetResultList<T>(parameterValues).FirstOrDefault();
        }

        /// <summary>
        /// Get first result by lambda where clause
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="whereExpression"></param>
        /// <returns></returns>
        public T GetResult<T>(Expression<Func<T, bool>> whereExpression) where T : class
        {
            return GetResultList<T>(GetCachedSelectCommand(typeof(T)) + " " + GetWhereClause(whereExpression), new List<ParameterInfo>())
                .FirstOrDefault();
        }

        /// <summary>
        /// Standard get result list.
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="parameterValues">Optional key/value pair collection, defines the where condition (AND) with EQUAL operator.</param>
        /// <returns>First entity or NULL</returns>
        public T GetResult<T>(object parameterValues) where T : class
        {
            var parameterInfos = ParameterInfoUtilities.GetParameterInfos(EntityMetadataRepository, typeof(T), parameterValues);
            // ReSharper disable once PossibleNullReferenceException
            return GetResultList<T>(GetSelectCommand(typeof(T), parameterInfos) + " " + GetWhereClause(parameterInfos), parameterInfos).FirstOrDefault();
        }

        /// <summary>
        /// Virtual so subclasses can vary the SELECT by the given parameters. By default it ignores
        /// them and uses the cached command.
        /// </summary>
        protected virtual string GetSelectCommand(Type entityType, List<ParameterInfo> parameterInfos)
        {
            return GetCachedSelectCommand(entityType);
        }

        public string GetCachedSelectCommand(Type entityType)
        {
            try
            {
                // The factory runs only on a cache miss, so GetSelectCommand is built once per key
                // until ClearCache replaces the cache.
                return _commandsCache.GetOrAdd(GetSelectCacheName(entityType), key => GetSelectCommand(entityType));
            }
            catch (Exception e)
            {
                Logger.LogError(EventLogSource, nameof(GetCachedSelectCommand), $"Entity: {entityType}", e);
                throw;
            }
        }

        /// <summary>
        /// Delete directly in table via whereClause
        /// </summary>
        public int DirectDelete<T>(Expression<Func<T, bool>> whereExpression) where T : class
        {
            if (whereExpression == null)
                throw new ArgumentNullException(nameof(whereExpression));

            var whereClause = GetWhereClause(whereExpression);

            // The WHERE clause is appended with no separator. The direct delete command text must
            // end so the two join correctly.
            var sql = GetDirectDeleteCommand(typeof(T)) + whereClause;
            // The null cast picks the dictionary overload, which turns null into an empty
            // parameter list.
            return ExecuteNonQuery(sql, (Dictionary<string, object>)null);
        }

        /// <summary>
        /// Direct update in table via whereClause
        /// </summary>
        public int DirectUpdate<T>(object fieldsToUpdate, Expression<Func<T, bool>> whereExpression) where T : class
        {
            if (fieldsToUpdate == null)
                throw new ArgumentNullException(nameof(fieldsToUpdate));
            // A value with no public properties would produce an update with nothing to set, so it
            // is rejected up front.
            if (!fieldsToUpdate.GetType().GetProperties().Any())
                throw new ArgumentException("fieldsToUpdate enthält keine Properties");

            if (whereExpression == null)
                throw new ArgumentNullException(nameof(whereExpression));

            var whereClause = GetWhereClause(whereExpression);

            var sql = GetDirectUpdateCommand(typeof(T), fieldsToUpdate) + whereClause;
            // Parameters come from the field values. Expression where clauses pass no parameters,
            // so the clause text must hold its own values.
            return ExecuteNonQuery(sql, ParameterInfoUtilities.GetParameterInfosForUpdate(fieldsToUpdate, EntityMetadataRepository.GetEntityMetaInformation(typeof(T))));
        }

        #region Changing Getters

        private string GetCachedInsertCommand<TEntity>(TEntity entity)
        {
            try
            {
                return _commandsCache.GetOrAdd(GetInsertCacheName(entity), key => GetInsertCommand(entity));
            }
            catch (Exception e)
            {
                Logger.LogError(EventLogSource, nameof(GetCachedInsertCommand), $"Entity: {entity.GetType()}", e);
                throw;
            }
        }

        protected string GetCachedUpdateCommand<TEntity>(TEntity entity)
        {
            try
            {
                return _commandsCache.GetOrAdd(GetUpdateCacheName(entity), key => GetUpdateCommand(entity));
            }
            catch (Exception e)
            {
                Logger.LogError(EventLogSource, nameof(GetCachedUpdateCommand), $"Entity: {entity.GetType()}", e);
                throw;
            }
        }

        protected string GetCachedDeleteCommand(Type entityType)
        {
            try
            {
                return _commandsCache.GetOrAdd(GetDeleteCacheName(entityType), key => GetDeleteCommand(entityType));
            }
            catch (Exception e)
            {
                Logger.LogError(EventLogSource, nameof(GetCachedUpdateCommand), $"Entity: {entityType}", e);
                throw;
            }
        }

        #endregion Changing Getters

        #region Changing Methods

        /// <summary>
        /// Execute a sql command directly in database with respets to the current transactionscope.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql, object parameterValues)
        {
            return ExecuteNonQuery(sql, ParameterInfoUtilities.ConvertToParameterInfos(parameterValues));
        }

        /// <summary>
        /// Execute a sql command directly in database with respets to the current transactionscope.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql, Dictionary<string, object> parameterValues)
        {
            return ExecuteNonQuery(sql, parameterValues?.Select(p => new ParameterInfo(p.Key, p.Value)).ToList() ?? new List<ParameterInfo>());
        }

        /// <summary>
        /// Execute a sql command directly in database with respets to the current transactionscope.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        protected internal virtual int ExecuteNonQuery(string sql, List<ParameterInfo> parameterValues)
        {
            if (sql == null)
                throw new ArgumentNullException(nameof(sql));

            try
            {
                //Open connection witch use the current transaction from the pool
                using (var container = _dbConnectionFactory.CreateContainer())
                    //Create Command witch use the current transaction from the pool
                    using (var command = container.CreateCommand())
                    {
                        //Build command
                        command.CommandType = CommandType.Text;
                        command.CommandText = sql;

                        AppendParameters(command, parameterValues);
                        return command.ExecuteNonQuery();
                    }
            }
            catch (Exception ex)
            {
                // Logged with the full exception text and then rethrown unchanged.
                Logger.LogError(EventLogSource, nameof(ExecuteNonQuery), ex.ToString(), ex);
                throw;
            }
        }

        /// <summary>
        /// Update the entity, or insert it if the update did not succeed
        /// </summary>
        public bool UpdateOrInsert<T>(T entity) where T : class
        {
            // Update returns false when no command exists or no row matched. Insert then runs, and
            // it always returns true, so the final false is reached only if Insert returns false.
            if (Update(entity))
                return true;
            if (Insert(entity))
                return true;
            return false;
        }

        /// <summary>
        /// Execute insert and set identity to entity
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <returns>True always</returns>
        public bool Insert<T>(T entity) where T : class
        {
            var entityMetadata = EntityMetadataRepository.GetEntityMetaInformation(entity.GetType());
            //Build Command
            var insertCommand = GetCachedInsertCommand(entity);
            //Create Parameterlist for the command
            var parameterInfos = ParameterInfoUtilities.GetParameterInfosForInsert(entity, entityMetadata);
            //Get identity as scalar result
            var identity = ExecuteScalar<int?>(insertCommand, parameterInfos);

            // The first property that is either TAN-generated or an identity column receives the
            // scalar result. If the insert yields DBNull, it is set to null.
            var tanProperty = entityMetadata.MappedProperties.FirstOrDefault(p => p.IsTanGenerated || p.Column.IsIdentity);
            tanProperty?.SetValue(entity, identity);

            return true;
        }

        /// <summary>
        /// Execute an update if sql is defined else return false without any action
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Update<T>(T entity) where T : class
        {
            var updateCommand = GetCachedUpdateCommand(entity);
            //Keine Werte zum Updaten - no update required
            if (updateCommand == null)
                return false;

            var entityMetadata = EntityMetadataRepository.GetEntityMetaInformation(entity.GetType());

            var updatedDataRowsCount = ExecuteNonQuery(updateCommand, ParameterInfoUtilities.GetParameterInfosForUpdate(entity, entityMetadata));
            return WasUpdateSuccessful(entity, entityMetadata, updatedDataRowsCount);
        }

        /// <summary>
        /// Execute an update of the given properties
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <param name="propertiesToUpdate"></param>
        /// <returns></returns>
        public virtual bool Update<T>(T entity, MappedPropertyMetadata[] propertiesToUpdate) where T : class
        {
            // Built fresh on every call and not cached, since the column subset can differ each
            // time.
            var updateCommand = GetUpdateCommand(entity, new List<MappedPropertyMetadata>(propertiesToUpdate));

            var entityMetadata = EntityMetadataRepository.GetEntityMetaInformation(entity.GetType());

            // Parameters come from metadata limited to the chosen properties, so they match the
            // subset command. The change check still uses the full metadata.
            var fieldsOnlyUpdateMetadata = ParameterInfoUtilities.CreateEntityMetadataForFieldsOnlyUpdate(entity, entityMetadata, propertiesToUpdate);

            var parameterInfos = ParameterInfoUtilities.GetParameterInfosForUpdate(entity, fieldsOnlyUpdateMetadata);

            var updatedDataRowsCount = ExecuteNonQuery(updateCommand, parameterInfos);
            return WasUpdateSuccessful(entity, entityMetadata, updatedDataRowsCount);
        }

        private bool WasUpdateSuccessful<T>(T entity, EntityMetadata entityMetadata, int updatedDataRowsCount)
            where T : class
        {
            // Exactly one row counts as success. Any other count falls through, including more
            // than one row.
            if (updatedDataRowsCount == 1)
                return true;

            //row has been updated meanwhile
            if (EntityRequiresChangeCheckingUpdates(entityMetadata) && updatedDataRowsCount == 0)
            {
                var entityType = entity.GetType();
                // The lookup filters only by the key properties' current values on the entity.
                // Keys missing on the runtime type are passed as null.
                return GetResult<T>(entityMetadata.Properties.Keys().ToDictionary(p => p.PropertyName, p => entityType.GetProperty(p.PropertyName)?.GetValue(entity))) != null;
            }
            return false;
        }

        protected bool EntityRequiresChangeCheckingUpdates(EntityMetadata entityMetadata)
        {
            // Both flags are required. A tracked table without a timestamp column gets no re-check
            // after a zero-row update.
            return entityMetadata.TableIsChangeTracked && entityMetadata.Table.HasTimestampColumn;
        }

        /// <summary>
        /// BulkUpdate of a table - not in 100% hard SQL like a MSSQL BULK UPDATE, but save
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entities"></param>
        /// <param name="batchSize"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        public bool UpdateBulk<T>(IEnumerable<T> entities, int batchSize)
            where T : class
        {
            // Materialised once so the empty check and the chunking don't enumerate the source
            // twice.
            var entityList = entities.ToList();
            if (entityList.Count == 0)
                return true;

            try
            {
                EntityMetadata metadata = EntityMetadataRepository.GetEntityMetaInformation(typeof(T));
                //Open connection witch use the current transaction from the pool
                using (var connectionContainer = _dbConnectionFactory.CreateContainer())
                {
                    //Create new Chunks from the list
                    foreach (var chunk in entityList.Chunk(batchSize))
                    {
                        //Create Command witch use the current transaction from the pool
                        using (var command = connectionContainer.CreateCommand())
                        {
                            var sqlCommands = new StringBuilder();

                            // The counter restarts at zero for every chunk because each chunk gets
                            // its own command and parameter set. Numbers only need to be unique
                            // within one command.
                            int i = 0;
                            foreach (var entity in chunk)
                            {
                                // A null command for any entity stops the whole call with false.
                                // Chunks sent before this one have already been executed and are
                                // not undone here.
                                string sqlCommand = GetBulkUpdateCommand(entity);
                                if (sqlCommand == null)
                                    return false;
                                // Each bulk update text is a format string whose placeholder takes
                                // the entity's position i in the chunk. Parameters get the same
                                // "_i" suffix, so statements and parameters in one batch don't
                                // collide. For example, the third entity becomes "_2".
                                sqlCommands.AppendFormat(sqlCommand, i);
                                sqlCommands.Append(";");
                                AppendParameters(command, ParameterInfoUtilities.GetParameterInfosForUpdate(entity, metadata)
                                    .Select(c => new ParameterInfo($"{c.Name}_{i}", c.Value, c.ColumnMetadata)).ToList());
                                i++;
                            }
                            //Build command
                            command.CommandType = CommandType.Text;
                            //Execute sql
                            command.CommandText = sqlCommands.ToString();
                            // The row count is not checked. Bulk updates get no per-row change
                            // check, unlike Update.
                            command.ExecuteNonQuery();
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // The error path reads the metadata again to name the table in the log.
                Logger.LogError(EventLogSource, nameof(UpdateBulk), $"Table: {EntityMetadataRepository.GetEntityMetaInformation(typeof(T)).TableName}", e);
                throw;
            }
            return true;
        }

        /// <summary>
        /// Execute a delete if sql is defined else return false without any action
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Delete<T>(T entity) where T : class
        {
            var deleteCommand = GetCachedDeleteCommand(entity.GetType());
            //no delete command - nothing to delete
            if (deleteCommand == null)
                return false;

            // True only when exactly one row was deleted. Zero or several rows both give false.
            return ExecuteNonQuery(deleteCommand, ParameterInfoUtilities.GetParameterInfosForDelete(entity, EntityMetadataRepository.GetEntityMetaInformation(typeof(T)))) == 1;
        }

        #endregion Changing Methods

        #endregion IGenericCommands Members

        #region Caching Utilities

        private string GetSelectCacheName(Type entityType)
        {
            return $"SELECT_{GetCacheName(entityType)}";
        }

        private static string GetInsertCacheName<TEntity>(TEntity entity)
        {
            return $"INSERT_{GetCacheName(entity)}";
        }

        private static string GetUpdateCacheName<TEntity>(TEntity entity)
        {
            return $"UPDATE_{GetCacheName(entity)}";
        }

        private string GetDeleteCacheName(Type entityType)
        {
            return $"DELETE_{GetCacheName(entityType)}";
        }

        private string GetCacheName(Type entityType)
        {
            if (!typeof(ISupportDynamicFields).IsAssignableFrom(entityType))
                return entityType.FullName;
            // ReSharper disable once PossibleNullReferenceException
            var entityMetadata = EntityMetadataRepository.GetEntityMetaInformation(entityType);

            // For dynamic-field types the key includes the metadata's dynamic column names in
            // their given order, lower-cased. Types whose dynamic columns differ therefore never
            // share a cached SELECT.
            return entityType.FullName + "_" + string.Join("_", entityMetadata.DynamicProperties.Select(p => p.Column.ColumnName.ToLower()));
        }

        private static string GetCacheName<TEntity>(TEntity entity)
        {
            string fieldKeys = string.Empty;

            // The instance's dynamic field names are sorted and lower-cased. Two entities with the
            // same fields in any order or case share one cached command, while a different field
            // set builds a new one.
            if (entity is ISupportDynamicFields dynamicEntity)
                fieldKeys = "_" + string.Join("_", dynamicEntity.DynamicFields.Keys.Select(k => k.ToLower()).OrderBy(k => k));

            // The runtime type of the entity forms the key, so entities of different derived types
            // never share an entry, whatever generic argument the call used.
            return (entity?.GetType() ?? typeof(TEntity)).FullName + fieldKeys;
        }

        #endregion Caching Utilities

        #region Basic Command Methods

        /// <summary>
        /// Call a scalar query
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="sql"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        public TResult ExecuteScalar<TResult>(string sql, List<ParameterInfo> parameterValues)
        {
            if (sql == null)
                throw new ArgumentNullException(nameof(sql));

            try
            {
                //Open connection witch use the current transaction from the pool
                using (var container = _dbConnectionFactory.CreateContainer())
                    //Create Command witch use the current transaction from the pool
                    using (var command = container.CreateCommand())
                    {
                        //Build command
                        command.CommandType = CommandType.Text;
                        command.CommandText = sql;

                        AppendParameters(command, parameterValues);
                        //Execute sql
                        object result = command.ExecuteScalar();
                        // DBNull maps to default(TResult). A null result with no rows is cast
                        // directly, which yields null for reference and nullable types.
                        if (result == DBNull.Value)
                            return default;

                        // A plain unboxing cast with no conversion. The database type must match
                        // TResult exactly, so a bigint read as int? throws.
                        return (TResult)result;
                    }
            }
            catch (Exception e)
            {
                Logger.LogError(EventLogSource, nameof(ExecuteScalar), e.ToString(), e);
                throw;
            }
        }

        /// <summary>
        /// Call a scalar query
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="sql"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        public TResult ExecuteScalar<TResult>(string sql, object parameterValues)
        {
            List<ParameterInfo> parameterInfos = ParameterInfoUtilities.ConvertToParameterInfos(parameterValues);
            return ExecuteScalar<TResult>(sql, parameterInfos);
        }

        /// <summary>
        /// Append parameters to <see cref="DbCommand"/>
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameterValues"></param>
        internal void AppendParameters(DbCommand command, List<ParameterInfo> parameterValues)
        {
            // A null list adds no parameters. The command then runs as plain text.
            if (parameterValues == null)
                return;

            foreach (var parameter in parameterValues)
            {
                // A wrapped value supplies its own parameter definition. Otherwise column
                // metadata, when present, shapes the parameter, and a bare value is used as a last
                // resort.
                if (!HandleWrappedParameters(parameter.Value, out ExplicitParameter explicitParameter))
                {
                    explicitParameter = parameter.ColumnMetadata != null 
                        ? parameter.ColumnMetadata.CreateExplicitParameter(parameter.Value) 
                        : new ExplicitParameter(parameter.Value);
                }

                AppendExplicitParameter(command, parameter, explicitParameter);
            }
        }
        protected virtual void AppendExplicitParameter(DbCommand command, ParameterInfo parameter, ExplicitParameter explicitParameter)
        {
            command.AppendExplicitParameter(parameter.Name, explicitParameter);
        }

        /// <summary>
        /// obtains an <paramref name="explicitParameter"/> from a <paramref name="parameterValue"/> that implements <see cref="IParameterTypeWrapper" /> 
        /// </summary>
        /// <param name="parameterValue"></param>
        /// <param name="explicitParameter"></param>
        /// <returns>Returns true if a parameter value is supported wrapper type otherwise returns false.</returns>
        private bool HandleWrappedParameters(object parameterValue, out ExplicitParameter explicitParameter)
        {
            explicitParameter = null;
            if (!IsParameterTypeWrapper(parameterValue))
                return false;
            switch (parameterValue)
            {
                case ImplicitParameter implicitParameter:
                    // Implicit parameters are resolved against column metadata at the moment they
                    // are appended.
                    explicitParameter = implicitParameter.ResolveImplicitParameter(_columnMetadataRepository);
                    return true;
                case ExplicitParameter explicitParameter2:
                    explicitParameter = explicitParameter2;
                    return true;
                default:
                    // Only ImplicitParameter and ExplicitParameter are supported wrappers. Any
                    // other wrapper type fails the whole command.
                    throw new Exception($"Unbekannter {nameof(IParameterTypeWrapper)} {parameterValue.GetType()}.");
            }
        }

        protected virtual bool IsParameterTypeWrapper(object parameterValue)
        {
            return parameterValue is IParameterTypeWrapper;
        }

        #endregion Basic Command Methods
    }
}
