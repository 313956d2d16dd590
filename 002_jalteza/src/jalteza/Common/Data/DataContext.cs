/*
 * Gives callers one data-access facade per client. Single-value lookups are answered here by
 * building a SELECT TOP 1 statement on the client's own DbConnection. Entity reads, inserts,
 * updates, deletes and raw SQL calls are passed on to IGenericCommands. Partial updates are
 * resolved here first: the mapped properties come from IEntityMetadataRepository, the requested or
 * excluded names are checked against them, and only the matching subset is handed on. The "or
 * insert" variants try that update and fall back to a full insert when it returns false, and the
 * dictionary variants first build a fresh entity from the given values.
 */
namespace jalteza.Common.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using jalteza.Common.Data.Extensions;
    using jalteza.Common.Data.Metadata;
    using jalteza.Common.DataAccess;
    using Contracts;
    using Microsoft.Practices.Unity;
    using Properties;

    public class DataContext : IDataContext
    {
        /// <summary>
        /// Receives every entity and raw-SQL call that is not a lookup; this class adds only list
        /// materialization and paging wrappers around its results.
        /// </summary>
        private readonly IGenericCommands _genericCommands;
        /// <summary>
        /// Supplies the mapped-property lists used to validate field names and to build entities
        /// from dictionaries.
        /// </summary>
        private readonly IEntityMetadataRepository _entityMetadataRepository;

        /// <summary>
        /// Used when only a client context is at hand: the other two dependencies are resolved from
        /// that client's IoC container, so its registrations decide which implementations run.
        /// </summary>
        public DataContext(IClientContext clientContext)
            : this(
                clientContext,
                clientContext.IocContainer.Resolve<IGenericCommands>(),
                clientContext.IocContainer.Resolve<IEntityMetadataRepository>())
        {
        }

        /// <summary>
        /// The attribute makes Unity build the class through this constructor, so the container
        /// supplies all three dependencies directly.
        /// </summary>
        [InjectionConstructor]
        internal DataContext(
            IClientContext clientContext,
            IGenericCommands genericCommands,
            IEntityMetadataRepository entityMetadataRepository)
        {
            ClientContext = clientContext;
            _genericCommands = genericCommands;
            _entityMetadataRepository = entityMetadataRepository;
        }

        public IClientContext ClientContext { get; private set; }

        /// <summary>
        /// Reports whether at least one row matches condition by selecting the constant 0 and
        /// checking whether the reader yields a row, so a matching row still counts when all its
        /// columns are NULL.
        /// </summary>
        public bool LookupExists(string fieldName, string tableName, string condition)
        {
            using (new OpenConnectionContainer(ClientContext.DbConnection))
            {
                using (DbCommand command = CreateLookupCommand("0", tableName, condition))
                {
                    using (DbDataReader dataReader = command.ExecuteReader())
                    {
                        return dataReader.Read();
                    }
                }
            }
        }

        /// <summary>
        /// A missing row or a NULL value comes back as 0, through ConvertLookupValue.
        /// </summary>
        public Int32 LookupInt32(String fieldName, String tableName, String condition)
        {
            return Lookup<Int32>(fieldName, tableName, condition);
        }

        public Int16 LookupInt16(String fieldName, String tableName, String condition)
        {
            return Lookup<Int16>(fieldName, tableName, condition);
        }

        public Decimal LookupDecimal(String fieldName, String tableName, String condition)
        {
            return Lookup<Decimal>(fieldName, tableName, condition);
        }

        /// <summary>
        /// A missing row or a NULL value comes back as null.
        /// </summary>
        public String LookupString(String fieldName, String tableName, String condition)
        {
            return Lookup<String>(fieldName, tableName, condition);
        }

        public String LookupString(String fieldName, String tableName, String condition, String defaultValue)
        {
            return Lookup<String>(fieldName, tableName, condition, defaultValue);
        }

        /// <summary>
        /// Conversions applied when the scalar's runtime type differs from the requested one. A
        /// requested type absent from this table yields default(T) instead of a conversion.
        /// Narrowing can throw: a value of 40000 read for LookupInt16 raises OverflowException.
        /// </summary>
        private static readonly IDictionary<Type, Func<IConvertible, object>> SupportedLookupConvertions =
            new Dictionary<Type, Func<IConvertible, object>>
            {
                { typeof(Int32), c => c.ToInt32(null) },
                { typeof(Int16), c => c.ToInt16(null) },
                { typeof(Decimal), c => c.ToDecimal(null) },
                { typeof(String), c => c.ToString(null) }
            };

        private T Lookup<T>(String fieldName, String tableName, String condition)
        {
            return ConvertLookupValue<T>(Lookup(fieldName, tableName, condition));
        }

        /// <summary>
        /// Example: the database returns a long 7 for LookupInt32. It is not an Int32 but it is
        /// IConvertible, so the Int32 converter gives 7. A null from a missing row or NULL value
        /// falls to the default branch, giving 0 for numbers and null for String.
        /// </summary>
        private static T ConvertLookupValue<T>(object value)
        {
            switch (value)
            {
                case T tValue:
                    return tValue;
                case IConvertible convertibleValue:
                    return SupportedLookupConvertions.TryGetValue(typeof(T), out var converter) ?
                        (T)converter(convertibleValue) :
                        default;
                default:
                    return default;
            }
        }

        /// <summary>
        /// Unlike the private Lookup&lt;T&gt;, the value is cast directly rather than converted, so
        /// a non-null result must already have type T; only a missing row or a NULL value yields
        /// defaultValue.
        /// </summary>
        public T Lookup<T>(String fieldName, String tableName, String condition, T defaultValue)
        {
            return (T)(Lookup(fieldName, tableName, condition) ?? (object)defaultValue);
        }

        /// <summary>
        /// ExecuteScalar returns null when no row matches and DBNull.Value when the first column is
        /// NULL; both become null here, so callers cannot tell the two cases apart.
        /// </summary>
        private Object Lookup(String fieldName, String tableName, String condition)
        {
            using (var con = new OpenConnectionContainer(ClientContext.DbConnection))
            using (DbCommand command = CreateLookupCommand(fieldName, tableName, condition))
            {
                object o = command.ExecuteScalar();

                return o == DBNull.Value ? null : o;
            }
        }

        /// <summary>
        /// Builds the text by concatenation: fieldName Name, tableName Kunden and condition Id = 5
        /// give SELECT TOP 1 Name FROM Kunden WHERE Id = 5. Each argument is inserted as written
        /// and must already be a valid SQL fragment. The caller owns and disposes the returned
        /// command.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        private DbCommand CreateLookupCommand(String fieldName, String tableName, String condition)
        {
            // All three parts are required, because concatenating a null would leave a gap in the
            // SQL text.
            if (fieldName == null)
            {
                throw new ArgumentNullException("fieldName");
            }
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }

            DbCommand command = ClientContext.DbConnection.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT TOP 1 " + fieldName + " FROM " + tableName + " WHERE " + condition;

            return command;
        }

        public T GetResult<T>(String selectCommand, Dictionary<string, object> parameterValues) where T : class
        {
            return _genericCommands.GetResult<T>(selectCommand, parameterValues);
        }

        public T GetResult<T>(String selectCommand, object parameterValues) where T : class
        {
            return _genericCommands.GetResult<T>(selectCommand, parameterValues);
        }

        public T GetResult<T>(Expression<Func<T, bool>> whereExpression) where T : class
        {
            return _genericCommands.GetResult<T>(whereExpression);
        }

        public T GetResult<T>(Dictionary<string, object> parameterValues) where T : class
        {
            return _genericCommands.GetResult<T>(parameterValues);
        }

        public T GetResult<T>(object parameterValues) where T : class
        {
            return _genericCommands.GetResult<T>(parameterValues);
        }

        /// <summary>
        /// The cast makes overload resolution pick the object-parameter GetResult of the command
        /// layer, so the list is passed on as a plain object.
        /// </summary>
        public T GetResult<T>(List<QueryParameter> parameterValues) where T : class
        {
            return _genericCommands.GetResult<T>((object)parameterValues);
        }

        /// <summary>
        /// ToList copies whatever sequence the command layer returns into a new List, so callers
        /// always get a materialized list.
        /// </summary>
        public List<T> GetResultList<T>(String selectCommand, Dictionary<string, object> parameterValues) where T : class
        {
            return _genericCommands.GetResultList<T>(selectCommand, parameterValues).ToList();
        }

        public List<T> GetResultList<T>(String selectCommand, object parameterValues) where T : class
        {
            return _genericCommands.GetResultList<T>(selectCommand, parameterValues).ToList();
        }

        public List<T> GetResultList<T>(Dictionary<string, object> parameterValues) where T : class
        {
            return _genericCommands.GetResultList<T>(parameterValues).ToList();
        }

        /// <summary>
        /// PagedResult pairs the fetched page with the same paging parameter that was used to
        /// request it.
        /// </summary>
        public PagedResult<T> GetResultList<T>(Dictionary<string, object> parameterValues, PagingParameter pagingParameter) where T : class
        {
            return new PagedResult<T>(_genericCommands.GetResultList<T>(parameterValues, pagingParameter).ToList(), pagingParameter);
        }

        public List<T> GetResultList<T>(Expression<Func<T, bool>> whereExpression) where T : class
        {
            return _genericCommands.GetResultList<T>(whereExpression).ToList();
        }

        public PagedResult<T> GetResultList<T>(Expression<Func<T, bool>> whereExpression, PagingParameter pagingParameter) where T : class
        {
            return new PagedResult<T>(_genericCommands.GetResultList<T>(whereExpression, pagingParameter).ToList(), pagingParameter);
        }

        public List<T> GetResultList<T>(object parameterValues) where T : class
        {
            return _genericCommands.GetResultList<T>(parameterValues).ToList();
        }

        public PagedResult<T> GetResultList<T>(object parameterValues, PagingParameter pagingParameter) where T : class
        {
            return new PagedResult<T>(_genericCommands.GetResultList<T>(parameterValues, pagingParameter).ToList(), pagingParameter);
        }

        public List<T> GetResultList<T>(List<QueryParameter> parameterValues) where T : class
        {
            return _genericCommands.GetResultList<T>((object)parameterValues).ToList();
        }

        public PagedResult<T> GetResultList<T>(List<QueryParameter> parameterValues, PagingParameter pagingParameter) where T : class
        {
            return new PagedResult<T>(_genericCommands.GetResultList<T>((object)parameterValues, pagingParameter).ToList(), pagingParameter);
        }

        public bool Insert<T>(T entity) where T : class
        {
            return _genericCommands.Insert(entity);
        }

        public bool Update<T>(T entity) where T : class
        {
            return _genericCommands.Update(entity);
        }

        /// <summary>
        /// Only the property names of fieldsToUpdateObject matter and their values are ignored; for
        /// example, new { Name = 1, City = 2 } selects Name and City.
        /// </summary>
        public bool UpdateFields<T>(T entity, object fieldsToUpdateObject) where T : class
        {
            var fieldsToUpdate = fieldsToUpdateObject.GetType().GetProperties().Select(p => p.Name);

            return UpdateFields(entity, fieldsToUpdate);
        }

        public bool UpdateFields<T>(T entity, IEnumerable<string> fieldsToUpdate) where T : class
        {
            // Materialized once because both the validation and the filter below enumerate it.
            var fieldsToUpdateList = fieldsToUpdate.ToList();

            EntityMetadata entityMetadata = _entityMetadataRepository.GetEntityMetaInformation(typeof(T));

            // Throws ArgumentException before anything is written if any name is not a mapped
            // property.
            ValidateEntityFields<T>(entityMetadata, fieldsToUpdateList);

            // Matching uses property names, not column names, and is case-sensitive. The metadata
            // order is kept, not the caller's order.
            var mappedProperties = entityMetadata.MappedProperties.Where(ep => fieldsToUpdateList.Contains(ep.PropertyName)).ToArray();

            return _genericCommands.Update(entity, mappedProperties);
        }

        public bool UpdateFields<T>(Dictionary<string, Object> fieldValues)
            where T : class, new()
        {
            // CreateEntity leaves key properties out of fieldsToUpdate, so keys are set on the
            // entity but are not in the update list.
            T entity = CreateEntity<T>(fieldValues, out var fieldsToUpdate);

            return UpdateFields(entity, fieldsToUpdate);
        }

        public bool UpdateExcludeFields<T>(T entity, object excludedFieldsObject) where T : class
        {
            var excludedFields = excludedFieldsObject.GetType().GetProperties().Select(p => p.Name);

            return UpdateExcludeFields(entity, excludedFields);
        }

        public bool UpdateExcludeFields<T>(T entity, IEnumerable<string> excludedFields) where T : class
        {
            var excludedFieldsList = excludedFields.ToList();

            EntityMetadata entityMetadata = _entityMetadataRepository.GetEntityMetaInformation(typeof(T));

            // Excluded names must also exist, so an unknown name throws instead of being ignored.
            ValidateEntityFields<T>(entityMetadata, excludedFieldsList);

            // Every mapped property that is not named is written, including key properties unless
            // the caller excludes them.
            var mappedProperties = entityMetadata.MappedProperties.Where(ep => !excludedFieldsList.Contains(ep.PropertyName)).ToArray();

            return _genericCommands.Update(entity, mappedProperties);
        }

        public bool UpdateOrInsert<T>(T entity) where T : class
        {
            return _genericCommands.UpdateOrInsert(entity);
        }

        public bool UpdateFieldsOrInsert<T>(T entity, object fieldsToUpdateObject) where T : class
        {
            // The || short-circuits: Insert runs only when the update returns false, and a
            // validation exception from UpdateFields propagates with no insert. The insert writes
            // the whole entity, not just the chosen fields.
            return UpdateFields(entity, fieldsToUpdateObject) || _genericCommands.Insert(entity);
        }

        public bool UpdateFieldsOrInsert<T>(T entity, IEnumerable<string> fieldsToUpdate) where T : class
        {
            return UpdateFields(entity, fieldsToUpdate) || _genericCommands.Insert(entity);
        }

        public bool UpdateFieldsOrInsert<T>(Dictionary<string, Object> fieldValues) where T : class, new()
        {
            // Hands the built entity and its non-key field list to the IEnumerable overload, which
            // updates first and inserts only if that returns false.
            T entity = CreateEntity<T>(fieldValues, out var fieldsToUpdate);

            return UpdateFieldsOrInsert(entity, fieldsToUpdate);
        }

        /// <summary>
        /// Builds a new T from fieldValues and reports which non-key properties were set.
        /// </summary>
        private T CreateEntity<T>(Dictionary<string, Object> fieldValues, out List<string> fieldsToUpdate)
            where T : class, new()
        {
            var entity = new T();

            EntityMetadata entityMetadata = _entityMetadataRepository.GetEntityMetaInformation(typeof(T));

            fieldsToUpdate = new List<String>();

            bool clientIdAlreadySet = false;
            foreach(var fieldValue in fieldValues)
            {
                // Each key is matched against property names first and only then against column
                // names, so a key that equals one property's name and another property's column
                // name goes to the first.
                var mappedProperty = 
                    entityMetadata.MappedProperties.FirstOrDefault(mP => mP.PropertyName == fieldValue.Key) ??
                    entityMetadata.MappedProperties.FirstOrDefault(mP => mP.Column.ColumnName == fieldValue.Key);

                if (mappedProperty == null)
                {
                    throw new ArgumentException(
                        string.Format(Resources.FieldNotFound, fieldValue.Key));
                }

                if (!mappedProperty.IsKey)
                {
                    fieldsToUpdate.Add(mappedProperty.PropertyName);
                }
                // A client id supplied by the caller suppresses the automatic fill below, even
                // when its value is null.
                if (mappedProperty.Column.ColumnName == ClientIdFieldName)
                {
                    clientIdAlreadySet = true;
                }

                // Convert.ChangeType cannot target Nullable<T>, so the underlying type is used: an
                // int? property given the string "42" receives the Int32 42. Null skips
                // conversion, and a value that cannot be converted throws.
                var targetType = Nullable.GetUnderlyingType(mappedProperty.PropertyType) ?? mappedProperty.PropertyType;
                var convertedValue = fieldValue.Value == null ? null : Convert.ChangeType(fieldValue.Value, targetType);
                mappedProperty.SetValue(entity, convertedValue);
            }

            // The id comes from ClientContext.ClientId and is not added to fieldsToUpdate.
            if (!clientIdAlreadySet)
            {
                TrySetClientId(entity, entityMetadata);
            }

            return entity;
        }

        /// <summary>
        /// Compared against column names, not property names, to find the client id field.
        /// </summary>
        private const string ClientIdFieldName = "Mandant";
        private void TrySetClientId (object dto, EntityMetadata entityMetaData)
        {
            // Entities without a column of that name are left unchanged.
            var clientIdMetaData = entityMetaData.MappedProperties.FirstOrDefault(p => p.Column.ColumnName == ClientIdFieldName);
            if (clientIdMetaData != null)
            {
                clientIdMetaData.SetValue(dto, ClientContext.ClientId);
            }
        }

        public bool UpdateExcludeFieldsOrInsert<T>(T entity, object excludedFieldsObject) where T : class
        {
            return UpdateExcludeFields(entity, excludedFieldsObject) || _genericCommands.Insert(entity);
        }

        public bool UpdateExcludeFieldsOrInsert<T>(T entity, IEnumerable<string> excludedFields) where T : class
        {
            return UpdateExcludeFields(entity, excludedFields) || _genericCommands.Insert(entity);
        }

        public bool UpdateBulk<T>(IEnumerable<T> entities, int batchSize) where T : class
        {
            return _genericCommands.UpdateBulk(entities, batchSize);
        }

        public bool Delete<T>(T entity) where T : class
        {
            return _genericCommands.Delete(entity);
        }

        /// <summary>
        /// Takes only a predicate instead of an entity and returns the Int32 that the command layer
        /// reports.
        /// </summary>
        public Int32 DirectDelete<T>(Expression<Func<T, bool>> whereExpression) where T : class
        {
            return _genericCommands.DirectDelete(whereExpression);
        }

        public Int32 DirectUpdate<T>(object fieldsToUpdate, Expression<Func<T, bool>> whereExpression)
            where T : class
        {
            return _genericCommands.DirectUpdate(fieldsToUpdate, whereExpression);
        }

        /// <summary>
        /// Returns the command layer's cached SELECT text for TEntity, looked up by its Type.
        /// </summary>
        public string GetSelectCommand<TEntity>() where TEntity : class
        {
            return _genericCommands.GetCachedSelectCommand(typeof(TEntity));
        }

        public int ExecuteNonQuery(string sql, Dictionary<string, object> parameterValues)
        {
            return _genericCommands.ExecuteNonQuery(sql, parameterValues);
        }

        public int ExecuteNonQuery(string sql, object parameterValues)
        {
            return _genericCommands.ExecuteNonQuery(sql, parameterValues);
        }

        public TResult ExecuteScalar<TResult>(string sql, Dictionary<string, object> parameterValues)
        {
            return _genericCommands.ExecuteScalar<TResult>(sql, parameterValues);
        }

        public TResult ExecuteScalar<TResult>(string sql, object parameterValues)
        {
            return _genericCommands.ExecuteScalar<TResult>(sql, parameterValues);
        }

        /// <summary>
        /// Compares by property name. The exception lists every unknown name, joined by ', ', and
        /// gives fieldsList as the parameter name.
        /// </summary>
        private void ValidateEntityFields<T> (EntityMetadata entityMetadata, IList<string> fieldsList)
        {
            var existingProperties = entityMetadata.MappedProperties.Select(p => p.PropertyName).ToList();
            var notFoundFields = fieldsList.Where(f => !existingProperties.Contains(f)).ToList();

            if (notFoundFields.Count > 0)
            {
                throw new ArgumentException(
                    "Der Typ '" +
                    typeof(T).FullName +
                    "' definiert die zu aktualisierende(n) Eigenschaft(en) '" +
                    string.Join("', '", notFoundFields) +
                    "' nicht.",
                    nameof(fieldsList));
            }
        }
    }
}
