using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Transactions;
using jalteza.Common.Composition;
using jalteza.Common.Cryptography;
using jalteza.Common.DbEntities;
using jalteza.Common.Events.Model;

namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// Main data-access interface of a client database. It offers raw SQL, lookups, typed queries
    /// and writes, and it is hidden from COM.
    /// </summary>
    [ComVisible(false)]
    public interface IDataContext
    {
        /// <summary>
        /// Context of the current client. The entity operations below work on the data of this
        /// client.
        /// </summary>
        IClientContext ClientContext { get; }

        /// <summary>
        ///   Check if data exists in the database.
        /// </summary>
        /// <param name = "fieldName">Field to look up.</param>
        /// <param name = "tableName">Table to look up in.</param>
        /// <param name = "condition">Condition for the lookup.</param>
        /// <returns>True if data exits.</returns>
        bool LookupExists(string fieldName, string tableName, string condition);

        /// <summary>
        ///   Examines the database for an integer.
        /// </summary>
        /// <param name = "fieldName">Field to look up.</param>
        /// <param name = "tableName">Table to look up in.</param>
        /// <param name = "condition">Condition for the lookup.</param>
        /// <returns>An integer.</returns>
        int LookupInt32(string fieldName, string tableName, string condition);

        /// <summary>
        ///   Examines the database for an integer.
        /// </summary>
        /// <param name = "fieldName">Field to look up.</param>
        /// <param name = "tableName">Table to look up in.</param>
        /// <param name = "condition">Condition for the lookup.</param>
        /// <returns>An integer.</returns>
        short LookupInt16(string fieldName, string tableName, string condition);

        /// <summary>
        ///   Examines the database for a decimal number.
        /// </summary>
        /// <param name = "fieldName">Field to look up.</param>
        /// <param name = "tableName">Table to look up in.</param>
        /// <param name = "condition">Condition for the lookup.</param>
        /// <returns>A decimal number.</returns>
        decimal LookupDecimal(string fieldName, string tableName, string condition);

        /// <summary>
        ///   Examines the database for a string.
        /// </summary>
        /// <param name = "fieldName">Field to look up.</param>
        /// <param name = "tableName">Table to look up in.</param>
        /// <param name = "condition">Condition for the lookup.</param>
        /// <returns>A string.</returns>
        string LookupString(string fieldName, string tableName, string condition);

        /// <summary>
        ///   Examines the database for a string.
        /// </summary>
        /// <param name = "fieldName">Field to look up.</param>
        /// <param name = "tableName">Table to look up in.</param>
        /// <param name = "condition">Condition for the lookup.</param>
        /// <param name = "defaultValue">Value to be returned if not record is returned form the data base.</param>
        /// <returns>A string.</returns>
        string LookupString(string fieldName, string tableName, string condition, string defaultValue);

        /// <summary>
        ///   Examines the database for a value of type <typeref name = "T" />.
        /// </summary>
        /// <param name = "fieldName">Field to look up.</param>
        /// <param name = "tableName">Table to look up in.</param>
        /// <param name = "condition">Condition for the lookup.</param>
        /// <param name = "defaultValue">Value to be returned if not record is returned form the data base.</param>
        /// <returns>A string.</returns>
        T Lookup<T>(string fieldName, string tableName, string condition, T defaultValue = default(T));

        /// <summary>
        ///   Gets one record from the database and transfer it to a data transfer object if exists.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "selectCommand">SQL command to be executed.</param>
        /// <param name = "parameterValues">Data transfer object containing the parameter values.</param>
        /// <returns>Data transfer object or null if there is no record in the data reader.</returns>
        T GetResult<T>(string selectCommand, Dictionary<string, object> parameterValues) where T : class;

        /// <summary>
        ///   Gets one record from the database and transfer it to a data transfer object if exists.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "selectCommand">SQL command to be executed.</param>
        /// <param name = "parameterValues">Data transfer object containing the parameter values.</param>
        /// <returns>Data transfer object or null if there is no record in the data reader.</returns>
        T GetResult<T>(string selectCommand, object parameterValues) where T : class;

        /// <summary>
        ///   Finds a T satisfying the specified predicate.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "whereExpression">The predicate.</param>
        /// <returns>Value found or <see langword = "null" /> if no value was found.</returns>
        T GetResult<T>(Expression<System.Func<T, bool>> whereExpression) where T : class;

        /// <summary>
        ///   Gets one record from the database and transfer it to a data transfer object if exists.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "parameterValues">Data transfer object containing the parameter values.</param>
        /// <returns>Data transfer object or null if there is no record in the data reader.</returns>
        T GetResult<T>(Dictionary<string, object> parameterValues) where T : class;

        /// <summary>
        /// Overload that takes the parameters as an object whose property names match the column
        /// names, for example an anonymous object such as new { Id = 5 }. It returns null if no
        /// record matches.
        /// </summary>
        T GetResult<T>(object parameterValues) where T : class;

        /// <summary>
        /// Gets one record from the database and transfer it to a data transfer object if exists.
        /// </summary>
        /// <typeparam name="T">Type of the data transfer object.</typeparam>
        /// <param name="parameterValues">List of QueryParameters containing the parameter values.</param>
        /// <returns>Data transfer object or null if there is no record in the data reader.</returns>
        T GetResult<T>(List<QueryParameter> parameterValues) where T : class;

        /// <summary>
        ///   Gets all records from the database and transfer them to a list of data transfer objects.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "selectCommand">SQL command to be executed.</param>
        /// <param name = "parameterValues">Data transfer object containing the parameter values.</param>
        /// <returns>List of data transfer objects or an empty list if there is no record in the data reader.</returns>
        List<T> GetResultList<T>(string selectCommand, Dictionary<string, object> parameterValues) where T : class;

        /// <summary>
        ///   Gets all records from the database and transfer them to a list of data transfer objects.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "selectCommand">SQL command to be executed.</param>
        /// <param name = "parameterValues">Data transfer object containing the parameter values.</param>
        /// <returns>List of data transfer objects or an empty list if there is no record in the data reader.</returns>
        List<T> GetResultList<T>(string selectCommand, object parameterValues) where T : class;

        /// <summary>
        ///   Gets all records from the database and transfer them to a list of data transfer objects.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "parameterValues">Data transfer object containing the parameter values.</param>
        /// <returns>List of data transfer objects or an empty list if there is no record in the data reader.</returns>
        List<T> GetResultList<T>(Dictionary<string, object> parameterValues) where T : class;

        /// <summary>
        ///   Gets all records from the database and transfer them to a list of data transfer objects.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "parameterValues">Data transfer object containing the parameter values.</param>
        /// <param name = "pagingParameter">Data transfer object containing the parameter values for paging.</param>
        /// <returns>List of data transfer objects or an empty list if there is no record in the data reader.</returns>
        PagedResult<T> GetResultList<T>(Dictionary<string, object> parameterValues,
                                        PagingParameter pagingParameter) where T : class;

        /// <summary>
        ///   Returns all elements that satisfy the condition.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "whereExpression">A function to test each element for a condition.</param>
        /// <returns>Data transfer objects or an empty list if there is no record in the data reader.</returns>
        List<T> GetResultList<T>(Expression<System.Func<T, bool>> whereExpression) where T : class;

        /// <summary>
        ///   Returns all elements that satisfy the condition.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "whereExpression">A function to test each element for a condition.</param>
        /// <param name = "pagingParameter">Data transfer object containing the parameter values for paging.</param>
        /// <returns>List of data transfer objects or an empty list if there is no record in the data reader.</returns>
        PagedResult<T> GetResultList<T>(Expression<System.Func<T, bool>> whereExpression,
                                        PagingParameter pagingParameter) where T : class;

        /// <summary>
        ///   Gets all records from the database and transfer them to a list of data transfer objects.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "parameterValues">Data transfer object containing the parameter values.</param>
        /// <returns>List of data transfer objects or an empty list if there is no record in the data reader.</returns>
        List<T> GetResultList<T>(object parameterValues) where T : class;

        /// <summary>
        ///   Gets all records from the database and transfer them to a list of data transfer objects.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "parameterValues">Data transfer object containing the parameter values.</param>
        /// <param name = "pagingParameter">Data transfer object containing the parameter values for paging.</param>
        /// <returns>List of data transfer objects or an empty list if there is no record in the data reader.</returns>
        PagedResult<T> GetResultList<T>(object parameterValues, PagingParameter pagingParameter) where T : class;

        /// <summary>
        /// Gets all records from the database and transfer them to a list of data transfer objects.
        /// </summary>
        /// <typeparam name="T">Type of the data transfer object.</typeparam>
        /// <param name="parameterValues">List of QueryParameters containing the parameter values.</param>
        /// <returns>List of data transfer objects or an empty list if there is no record in the data reader.</returns>
        List<T> GetResultList<T>(List<QueryParameter> parameterValues) where T : class;

        /// <summary>
        /// Gets all records from the database and transfer them to a list of data transfer objects.
        /// </summary>
        /// <typeparam name="T">Type of the data transfer object.</typeparam>
        /// <param name="parameterValues">List of QueryParameters containing the parameter values.</param>
        /// <param name="pagingParameter">Data transfer object containing the parameter values for paging.</param>
        /// <returns>List of data transfer objects or an empty list if there is no record in the data reader.</returns>
        PagedResult<T> GetResultList<T>(List<QueryParameter> parameterValues, PagingParameter pagingParameter) where T : class;

        /// <summary>
        ///   Inserts a new data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be inserted.</param>
        /// <returns><see langword = "true" /> if the row is inserted, <see langword = "false" /> otherwise.</returns>
        bool Insert<T>(T entity) where T : class;

        /// <summary>
        ///   Updates a modified data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated.</param>
        /// <returns><see langword = "true" /> if the row is updated, <see langword = "false" /> otherwise.</returns>
        /// <remarks>System properties are updated automatically.</remarks>
        bool Update<T>(T entity) where T : class;

        /// <summary>
        ///   Updates a specified set of fields of a modified data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated.</param>
        /// <param name = "fieldsToUpdateObject">Anonymous object containing the field names.</param>
        /// <returns><see langword = "true" /> if the row is updated, <see langword = "false" /> otherwise.</returns>
        /// <remarks>System properties are updated automatically.</remarks>
        bool UpdateFields<T>(T entity, object fieldsToUpdateObject) where T : class;

        /// <summary>
        ///   Updates a specified set of fields of a modified data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated.</param>
        /// <param name = "fieldsToUpdate">List of field names.</param>
        /// <returns><see langword = "true" /> if the row is updated, <see langword = "false" /> otherwise.</returns>
        /// <remarks>System properties are updated automatically.</remarks>
        bool UpdateFields<T>(T entity, IEnumerable<string> fieldsToUpdate) where T : class;

        /// <summary>
        ///   Updates a specified set of fields of a data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "fieldValues">The fields to update.</param>
        /// <returns><see langword = "true" /> if a row was updated, <see langword = "false" /> otherwise.</returns>
        bool UpdateFields<T>(Dictionary<string, object> fieldValues) where T : class, new();

        /// <summary>
        ///   Updates a modified data transfer object in the database, with excemption of a set of listed fields.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated.</param>
        /// <param name = "excludedFieldsObject">Anonymous object containing the excluded field names.</param>
        /// <returns><see langword = "true" /> if the row is updated, <see langword = "false" /> otherwise.</returns>
        /// <remarks>System properties are updated automatically.</remarks>
        bool UpdateExcludeFields<T>(T entity, object excludedFieldsObject) where T : class;

        /// <summary>
        ///   Updates a modified data transfer object in the database, with excemption of a set of listed fields.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated.</param>
        /// <param name = "excludedFields">List of field names to exclude.</param>
        /// <returns><see langword = "true" /> if the row is updated, <see langword = "false" /> otherwise.</returns>
        /// <remarks>System properties are updated automatically.</remarks>
        bool UpdateExcludeFields<T>(T entity, IEnumerable<string> excludedFields) where T : class;

        /// <summary>
        ///   Updates if a record exists or inserts a new data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated or inserted.</param>
        /// <returns><see langword = "true" /> if success, <see langword = "false" /> otherwise.</returns>
        bool UpdateOrInsert<T>(T entity) where T : class;

        /// <summary>
        ///   Updates or inserts a modified data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated or inserted.</param>
        /// <param name = "fieldsToUpdateObject">Anonymous object containing the field names to be updated.</param>
        /// <returns><see langword = "true" /> if success, <see langword = "false" /> otherwise.</returns>
        /// <remarks>System properties are updated automatically.</remarks>
        bool UpdateFieldsOrInsert<T>(T entity, object fieldsToUpdateObject) where T : class;

        /// <summary>
        ///   Updates or inserts a specified set of fields of a modified data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated or inserted.</param>
        /// <param name = "fieldsToUpdate">List of field names to update.</param>
        /// <returns><see langword = "true" /> if success, <see langword = "false" /> otherwise.</returns>
        /// <remarks>System properties are updated automatically.</remarks>
        bool UpdateFieldsOrInsert<T>(T entity, IEnumerable<string> fieldsToUpdate) where T : class;

        /// <summary>
        ///   Updates or inserts a specified set of fields of a data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "fieldValues">Dictionary containing fields to update or insert.</param>
        /// <returns><see langword = "true" /> if a row was updated, <see langword = "false" /> otherwise.</returns>
        bool UpdateFieldsOrInsert<T>(Dictionary<string, object> fieldValues) where T : class, new();

        /// <summary>
        ///   Updates a modified data transfer object in the database, with excemption of a set of listed fields.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated or inserted.</param>
        /// <param name = "excludedFieldsObject">Anonymous object containing the excluded field names.</param>
        /// <returns><see langword = "true" /> if success, <see langword = "false" /> otherwise.</returns>
        bool UpdateExcludeFieldsOrInsert<T>(T entity, object excludedFieldsObject) where T : class;

        /// <summary>
        ///   Updates a modified data transfer object in the database, with excemption of a set of listed fields.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entity">Data transfer object containing the values to be updated or inserted.</param>
        /// <param name = "excludedFields">The excluded field names.</param>
        /// <returns><see langword = "true" /> if success, <see langword = "false" /> otherwise.</returns>
        bool UpdateExcludeFieldsOrInsert<T>(T entity, IEnumerable<string> excludedFields) where T : class;


        /// <summary>
        ///   Updates a modified data transfer object in the database.
        /// </summary>
        /// <typeparam name = "T">Type of the data transfer object.</typeparam>
        /// <param name = "entities">Data transfer objects containing the values to be updated.</param>
        /// <param name="batchSize">Batchsize of the updated entities</param>
        /// <returns><see langword = "true" /> if addtional entities are containing and all rows updated, <see langword = "false" /> if it is the last batch or not all rows could be updated.</returns>
        /// <remarks>System properties are updated automatically.</remarks>
        bool UpdateBulk<T>(IEnumerable<T> entities, int batchSize) where T : class;

        /// <summary>
        ///   Deletes a data transfer object from the database.
        /// </summary>
        /// <param name = "entity">Data transfer object containing the values for the delete operation.</param>
        /// <returns>True if a record in the data base was deleted.</returns>
        /// <remarks>
        ///   Data transfer objects created by this library contain primary keys which are used as parameters, to other have additionally to provide theme externally.
        /// </remarks>
        bool Delete<T>(T entity) where T : class;

        #region DirectDML
        /// <summary>
        /// Deletes all entities in the database that match the specified filter expression.
        /// </summary>
        /// <typeparam name="T">Type of the data transfer object.</typeparam>
        /// <param name="whereExpression">Filter expression to choose which entities should be deleted</param>
        /// <returns>The number of affected rows.</returns>
        int DirectDelete<T>(Expression<System.Func<T, bool>> whereExpression) where T : class;

        /// <summary>
        /// Updates an entity in the database without fetching it first from the database. The result is exactly 
        /// the same as running an UPDATE SQL statement. This method cannot be used to update the primary key of the 
        /// entity.
        /// 
        /// An expression matching the one passed as the whereExpression parameter will NOT be available in the 
        /// OnUpdating and OnUpdated methods.
        /// </summary>
        /// <param name="fieldsToUpdate">Fields to update. Either a dictionary with fieldName/fieldValue pairs or an anonymous Type where
        ///                              with the field name and value is specifed like: new { fieldName = value }</param>
        /// <param name="whereExpression">Filter expression to choose which entities should be updated.</param>
        /// <returns>The number of affected rows.</returns>
        int DirectUpdate<T>(object fieldsToUpdate, Expression<System.Func<T, bool>> whereExpression) where T : class;
        #endregion DirectDML

        /// <summary>
        ///   Gets the select command of an entity type.
        /// </summary>
        /// <typeparam name="TEntity">Type of the data transfer object.</typeparam>
        /// <returns>The select command.</returns>
        string GetSelectCommand<TEntity>() where TEntity : class;

        /// <summary>
        ///   Executes a SQL command without result set.
        /// </summary>
        /// <param name="sql">SQL command to be executed.</param>
        /// <param name="parameterValues">Dictionary containing the parameter values.</param>
        /// <returns>The number of affected rows.</returns>
        int ExecuteNonQuery(string sql, Dictionary<string, object> parameterValues);

        /// <summary>
        ///   Executes a SQL command without result set.
        /// </summary>
        /// <param name="sql">SQL command to be executed.</param>
        /// <param name="parameterValues">Data transfer object containing the parameter values.</param>
        /// <returns>The number of affected rows.</returns>
        int ExecuteNonQuery(string sql, object parameterValues);

        /// <summary>
        ///   Executes a SQL command and returns the first column of the first row.
        /// </summary>
        /// <typeparam name="TResult">Type of the result.</typeparam>
        /// <param name="sql">SQL command to be executed.</param>
        /// <param name="parameterValues">Dictionary containing the parameter values.</param>
        /// <returns>The scalar result.</returns>
        TResult ExecuteScalar<TResult>(string sql, Dictionary<string, object> parameterValues);

        /// <summary>
        ///   Executes a SQL command and returns the first column of the first row.
        /// </summary>
        /// <typeparam name="TResult">Type of the result.</typeparam>
        /// <param name="sql">SQL command to be executed.</param>
        /// <param name="parameterValues">Data transfer object containing the parameter values.</param>
        /// <returns>The scalar result.</returns>
        TResult ExecuteScalar<TResult>(string sql, object parameterValues);
    }
}
