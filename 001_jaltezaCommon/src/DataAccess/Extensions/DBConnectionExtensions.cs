using jalteza.Common.DataAccess.Repositories;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq.Expressions;

namespace jalteza.Common.DataAccess.Extensions
{
    /// <summary>
    /// Each call opens a DataAccessClientContext on the given connection for that single operation
    /// and disposes it before returning.
    /// </summary>
    public static class DBConnectionExtensions
    {
        /// <summary>
        /// Id of a client used for creating a DataAccessClientContext.
        /// Used by this class in situations where we don't need the Id.
        /// </summary>
        private const short DummyClientId = 0;

        #region Lookup
        /// <summary>
        /// Queries if a specified item exists.
        /// </summary>
        /// <param name="fieldName">
        /// Expression to select a field (and table) from which to get the value.
        /// For example: 'u.Billing + u.Delivery'
        /// </param>
        /// <param name="tableName">
        /// Expression to specify the table (and join operations).
        /// For example: 'E11UserData u LEFT JOIN E11Finance f ON f.FinanceGroup = u.FinanceGroup'
        /// </param>
        /// <param name="condition">
        /// Expression to specify a search condition, like in a WHERE-clause.
        /// For example: 'u.Id=123'
        /// </param>
        /// <returns>
        /// True, if the entity exists; otherwise false.
        /// </returns>
        public static bool LookupExists(this DbConnection dbConnection, string fieldName, string tableName, string condition)
        {
            // The lookups check for a null connection up front. The select and save methods below
            // do not check it here.
            if (dbConnection == null)
                throw new ArgumentNullException("dbConnection");

            // The fieldName, tableName and condition strings are passed on unchanged. Callers must
            // not build them from outside input.
            using (var scope = new DataAccessClientContext(DummyClientId, dbConnection))
            {
                return scope.DataContext.LookupExists(fieldName, tableName, condition);
            }
        }

        /// <summary>
        /// Retrieves a specified value from table. Returns the first row if more than one row is returned by the query.
        /// </summary>
        /// <param name="fieldName">
        /// Expression to select a field (and table) from which to get the value.
        /// For example: 'u.Billing + u.Delivery'
        /// </param>
        /// <param name="tableName">
        /// Expression to specify the table (and join operations).
        /// For example: 'E11UserData u LEFT JOIN E11Finance f ON f.FinanceGroup = u.FinanceGroup'
        /// </param>
        /// <param name="condition">
        /// Expression to specify a search condition, like in a WHERE-clause.
        /// For example: 'u.Id=123'
        /// </param>
        /// <returns>
        /// A 32 bit integer value, if the entity exists; otherwise 0.
        /// </returns>
        public static int LookupInt32(this DbConnection dbConnection, string fieldName, string tableName, string condition)
        {
            // As the documentation says, a missing row gives 0 rather than throwing.
            if (dbConnection == null)
                throw new ArgumentNullException("dbConnection");

            using (var scope = new DataAccessClientContext(DummyClientId, dbConnection))
            {
                return scope.DataContext.LookupInt32(fieldName, tableName, condition);
            }
        }

        /// <summary>
        /// Retrieves a specified value from table. Returns the first row if more than one row is returned by the query.
        /// </summary>
        /// <param name="fieldName">
        /// Expression to select a field (and table) from which to get the value.
        /// For example: 'u.Billing + u.Delivery'
        /// </param>
        /// <param name="tableName">
        /// Expression to specify the table (and join operations).
        /// For example: 'E11UserData u LEFT JOIN E11Finance f ON f.FinanceGroup = u.FinanceGroup'
        /// </param>
        /// <param name="condition">
        /// Expression to specify a search condition, like in a WHERE-clause.
        /// For example: 'u.Id=123'
        /// </param>
        /// <returns>
        /// A decimal value, if the entity exists; otherwise the Default(K) value.
        /// </returns>
        public static decimal LookupDecimal(this DbConnection dbConnection, string fieldName, string tableName, string condition)
        {
            if (dbConnection == null)
                throw new ArgumentNullException("dbConnection");

            using (var scope = new DataAccessClientContext(DummyClientId, dbConnection))
            {
                return scope.DataContext.LookupDecimal(fieldName, tableName, condition);
            }
        }

        /// <summary>
        /// Retrieves a specified value from table. Returns the first row if more than one row is returned by the query.
        /// </summary>
        /// <param name="fieldName">
        /// Expression to select a field (and table) from which to get the value.
        /// For example: 'u.Billing + u.Delivery'
        /// </param>
        /// <param name="tableName">
        /// Expression to specify the table (and join operations).
        /// For example: 'E11UserData u LEFT JOIN E11Finance f ON f.FinanceGroup = u.FinanceGroup'
        /// </param>
        /// <param name="condition">
        /// Expression to specify a search condition, like in a WHERE-clause.
        /// For example: 'u.Id=123'
        /// </param>
        /// <returns>
        /// A 16 bit integer value, if the entity exists; othewise 0.
        /// </returns>
        public static short LookupInt16(this DbConnection dbConnection, string fieldName, string tableName, string condition)
        {
            if (dbConnection == null)
                throw new ArgumentNullException("dbConnection");

            using (var scope = new DataAccessClientContext(DummyClientId, dbConnection))
            {
                return scope.DataContext.LookupInt16(fieldName, tableName, condition);
            }
        }

        /// <summary>
        /// Retrieves a specified value from table. Returns the first row if more than one row is returned by the query.
        /// </summary>
        /// <param name="fieldName">
        /// Expression to select a field (and table) from which to get the value.
        /// For example: 'u.Billing + u.Delivery'
        /// </param>
        /// <param name="tableName">
        /// Expression to specify the table (and join operations).
        /// For example: 'E11UserData u LEFT JOIN E11Finance f ON f.FinanceGroup = u.FinanceGroup'
        /// </param>
        /// <param name="condition">
        /// Expression to specify a search condition, like in a WHERE-clause.
        /// For example: 'u.Id=123'
        /// </param>
        /// <returns>
        /// A string value, if the entity exists; othewise null.
        /// </returns>
        public static string LookupString(this DbConnection dbConnection, string fieldName, string tableName, string condition)
        {
            if (dbConnection == null)
                throw new ArgumentNullException("dbConnection");

            using (var scope = new DataAccessClientContext(DummyClientId, dbConnection))
            {
                return scope.DataContext.LookupString(fieldName, tableName, condition);
            }
        }

        /// <summary>
        /// Retrieves a specified value from table. Returns the first row if more than one row is returned by the query.
        /// </summary>
        /// <param name="fieldName">
        /// Expression to select a field (and table) from which to get the value.
        /// For example: 'u.Billing + u.Delivery'
        /// </param>
        /// <param name="tableName">
        /// Expression to specify the table (and join operations).
        /// For example: 'E11UserData u LEFT JOIN E11Finance f ON f.FinanceGroup = u.FinanceGroup'
        /// </param>
        /// <param name="condition">
        /// Expression to specify a search condition, like in a WHERE-clause.
        /// For example: 'u.Id=123'
        /// </param>
        /// <param name="defaultValue">
        /// Default value to be returned if no record took for given condition.
        /// </param>
        /// <returns>
        /// A string value, if the entity exists; othewise null.
        /// </returns>
        public static string LookupString(this DbConnection dbConnection, string fieldName, string tableName, string condition, string defaultValue)
        {
            // defaultValue is returned in place of null when no row matches the condition.
            if (dbConnection == null)
                throw new ArgumentNullException("dbConnection");

            using (var scope = new DataAccessClientContext(DummyClientId, dbConnection))
            {
                return scope.DataContext.LookupString(fieldName, tableName, condition, defaultValue);
            }
        }

        /// <summary>
        /// Retrieves a specified value from table. Returns the first row if more than one row is returned by the query.
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="fieldName">
        /// Expression to select a field (and table) from which to get the value.
        /// For example: 'u.Billing + u.Delivery'
        /// </param>
        /// <param name="tableName">
        /// Expression to specify the table (and join operations).
        /// For example: 'E11UserData u LEFT JOIN E11Finance f ON f.FinanceGroup = u.FinanceGroup'
        /// </param>
        /// <param name="condition">
        /// Expression to specify a search condition, like in a WHERE-clause.
        /// For example: 'u.Id=123'
        /// </param>
        /// <returns>
        /// A generic value, if the entity exists; othewise the Default(K) value.
        /// </returns>
        public static T Lookup<T>(this DbConnection dbConnection, string fieldName, string tableName, string condition, T defaultValue)
        {
            // defaultValue is returned when no row matches, so it also fixes the result for a
            // missing row.
            if (dbConnection == null)
                throw new ArgumentNullException("dbConnection");

            using (var scope = new DataAccessClientContext(DummyClientId, dbConnection))
            {
                return scope.DataContext.Lookup<T>(fieldName, tableName, condition, defaultValue);
            }
        }
        #endregion

        #region Select
        #region GetResult (single instance)
        /// <summary>
        /// Returns a single instance of type T specified by SQL select command and parameter values.
        /// If select command returns more than one entity only the first instance is returned.
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="selectCommand">
        /// A SQL SELECT command using a common SELECT statement.
        /// </param>
        /// <param name="parameterValues">
        /// Parameter values for the where clauses. Example:
        /// <code>
        /// var parameterValues = new {Id1 = 1, Id2 = 2};
        /// var result = dataContext.GetResult(Clients[Client._Default)], 
        ///                                    "SELECT * FROM E11Users WHERE OldId = @Id1 AND DefaultUser = @Id2", 
        ///                                    parameterValues);
        /// </code>
        /// </param>
        /// <returns>An instance of the entity type specified in 'T'.</returns>
        public static T GetResult<T>(this DbConnection dbConnection, short clientId, string selectCommand, object parameterValues) where T : class
        {
            // clientId decides which client's data the context works on. These methods pass it on
            // unchanged.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResult<T>(selectCommand, parameterValues);
            }
        }

        /// <summary>
        /// Returns a single instance of type T specified by SQL select command and parameter values.
        /// If select command returns more than one entity only the first instance is returned.
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="selectCommand">
        /// A SQL SELECT command using a common SELECT statement.
        /// </param>
        /// <param name="parameterValues">
        /// Parameter values for the where clauses. Example:
        /// <code>
        /// var parameterValues = new Dictionary<string, object>
        /// {
        ///     { "Id1", 1 },
        ///     { "Id2", 2 }
        /// };
        /// var result = dataContext.GetResult(Clients[Client._Default)],
        ///                                    "SELECT * FROM E11Users WHERE OldId = @Id1 AND DefaultUser = @Id2", 
        ///                                    parameterValues);
        /// </code>
        /// </param>
        /// <returns>An instance of the entity type specified in 'T'.</returns>
        public static T GetResult<T>(this DbConnection dbConnection, short clientId, string selectCommand, Dictionary<string, object> parameterValues) where T : class
        {
            // Dictionary keys are parameter names without the leading '@', as in the example
            // above.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResult<T>(selectCommand, parameterValues);
            }
        }

        /// <summary>
        /// Returns a single instance of type T specified by a where expression.
        /// If where expression returns more than one entity only the first instance is returned.
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="whereExpression">
        /// Where expression using via a lambda expression tree. Example:
        /// <code>
        /// var whereExpression = new Expression{(p => p.Column1 = someType1 and p.Column2 = someType2)};
        /// </code>
        /// </param>
        /// <returns>An instance of the entity type specified in 'T'.</returns>
        public static T GetResult<T>(this DbConnection dbConnection, short clientId, Expression<Func<T, bool>> whereExpression) where T : class
        {
            // The expression tree is translated by the data context. Constructs it does not
            // support fail there, not here.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResult<T>(whereExpression);
            }
        }

        /// <summary>
        /// Returns a single instance of type T based on parameter values.
        /// If more than one entity is found for the where paramters, only the first instance is returned.
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="parameterValues">
        /// Dictionary of values. Example:
        /// <code>
        /// // Select value of ID by using 'OldId' instead
        /// var parameterValues = new Dictionary<string, object>
        /// {
        ///     { "OldId", 1 }
        /// };
        /// </code>
        /// </param>
        /// <returns>An instance of the entity type specified in 'T'.</returns>
        public static T GetResult<T>(this DbConnection dbConnection, short clientId, Dictionary<string, object> parameterValues) where T : class
        {
            // Keys name entity properties, each of which is matched by equality.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResult<T>(parameterValues);
            }
        }

        /// <summary>
        /// Returns a single instance of type T based on key values in <paramref name="parameterValues"/>.
        /// The names of properties that represents the table's keys are extrapolated from the *Attribute
        /// <paramref name="parameterValues"/> can be an instance of type T or an anonymous type
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="parameterValues">
        /// Object with values. Example:
        /// <code>
        /// var e11User = new E11User() { Id = 1 };
        /// or
        /// var e11User = new { Id = 1 };
        /// </code>
        /// </param>
        /// <returns>An instance of the entity type specified in 'T'.</returns>
        public static T GetResult<T>(this DbConnection dbConnection, short clientId, object parameterValues) where T : class
        {
            // An anonymous object or an instance of T is accepted. Its key-attributed properties
            // choose the row.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResult<T>(parameterValues);
            }
        }
        #endregion

        #region GetResultList (multiple instances)
        /// <summary>
        /// Returns a list of enitities of type T according to select command and 
        /// where parameters.
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="selectCommand">
        /// A SQL SELECT command using a common SELECT statement.
        /// </param>
        /// <param name="parameterValues">
        /// Parameter values for the where clauses. Example:
        /// <code>
        /// var parameterValues = new {Id1 = 1, Id2 = 2};
        /// var result = dataContext.GetResultList(Clients[Client._Default)], 
        ///                                        "SELECT * FROM E11Users WHERE Discriminator = @Id1 OR Discriminator = @Id2", 
        ///                                        parameterValues);
        /// </code>
        /// </param>
        /// <returns>A list of entities of type specified in 'T'.</returns>
        public static List<T> GetResultList<T>(this DbConnection dbConnection, short clientId, string selectCommand, object parameterValues) where T : class
        {
            // The result list comes from the data context. This wrapper adds no paging or limit.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResultList<T>(selectCommand, parameterValues);
            }
        }

        /// <summary>
        /// Returns a list of enitities of type T according to select command and 
        /// where parameter values.
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="selectCommand">
        /// A SQL SELECT command using a common SELECT statement.
        /// </param>
        /// <param name="parameterValues">
        /// Parameter values for the where clauses. Example:
        /// <code>
        /// var parameterValues = new Dictionary<string, object>
        /// {
        /// 	{ "Id1", 1 },
        ///     { "Id2", 2 }
        /// } ;
        /// var result = dataContext.GetResultList(Clients[Client._Default)], 
        ///                                    "SELECT * FROM E11Users WHERE Discriminator = @Id1 OR Discriminator = @Id2", 
        ///                                    parameterValues);
        /// </code>
        /// </param>
        /// <returns>A list of entities of type specified in 'T'.</returns>
        public static List<T> GetResultList<T>(this DbConnection dbConnection, short clientId, string selectCommand, Dictionary<string, object> parameterValues) where T : class
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResultList<T>(selectCommand, parameterValues);
            }
        }

        /// <summary>
        /// Returns a list of enitities of type T based on parameter values.
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="parameterValues">
        /// Dictionary of values. Example:
        /// <code>
        /// // Select value of ID by using 'Discriminator' instead
        /// var parameterValues = new Dictionary<string, object>
        /// {
        ///     { "Discriminator", 1 }
        /// };
        /// </code>
        /// </param>
        /// <returns>A list of entities specified in 'T'.</returns>
        public static List<T> GetResultList<T>(this DbConnection dbConnection, short clientId, Dictionary<string, object> parameterValues) where T : class
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResultList<T>(parameterValues);
            }
        }

        /// <summary>
        /// Returns a list of enitities of type T according to where expression.
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="whereExpression">
        /// Where expression using via a lambda expression tree. Example:
        /// <code>
        /// var whereExpression = new Expression{(p => (p.Column1 = someType1) OR (p.Column2 = someType2))};
        /// </code>
        /// </param>
        /// <returns>A list of entities specified in 'T'.</returns>
        public static List<T> GetResultList<T>(this DbConnection dbConnection, short clientId, Expression<Func<T, bool>> whereExpression) where T : class
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResultList<T>(whereExpression);
            }
        }

        /// <summary>
        /// Returns a list of enitities of type T based on <paramref name="parameterValues"/>.
        /// The names of properties that represents the table's keys are extrapolated from the *Attribute
        /// <paramref name="parameterValues"/> can be an instance of type T or an anonymous type
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="parameterValues">
        /// Object with values. Example:
        /// <code>
        /// var parameterValues = new E11User() { UserGroup = 1 };
        /// or
        /// var parameterValues = new { UserGroup = 1 };
        /// </code>
        /// </param>
        /// <returns>A list of entities specified in 'T'.</returns>
        public static List<T> GetResultList<T>(this DbConnection dbConnection, short clientId, object parameterValues) where T : class
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.GetResultList<T>(parameterValues);
            }
        }
        #endregion
        #endregion

        #region Save (CRUD)
        /// <summary>
        /// Inserts a record in the specified table defined by <typeparamref name="T"/>.
        /// Properties are matched against *Attributes
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="entity">Object with values. Can be an instance of <typeparamref name="T"/> or anonymous type.</param>
        /// <returns>
        /// True, if the insert was successful, false otherwise.
        /// </returns>
        public static bool Insert<T>(this DbConnection dbConnection, short clientId, T entity) where T : class
        {
            // The context is disposed after each call. Separate calls therefore do not share the
            // context's state.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.Insert<T>(entity);
            }
        }

        /// <summary>
        /// Updates a record in the specified table defined by <typeparamref name="T"/>.
        /// Properties are extrapolated from *Attributes
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="entity">Object with values. Can be an instance of <typeparamref name="T"/> or anonymous type.</param>
        /// <returns>
        /// True, if the update was successful, false otherwise.
        /// </returns>
        public static bool Update<T>(this DbConnection dbConnection, short clientId, T entity) where T : class
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.Update<T>(entity);
            }
        }

        /// <summary>
        /// Updates a record in the specified table defined by <typeparamref name="T"/>.
        /// Properties are extrapolated from *Attributes
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="entity">Object with values. Can be an instance of <typeparamref name="T"/> or anonymous type.</param>
        /// <returns>
        /// True, if the insert/update was successful, false otherwise.
        /// </returns>
        public static bool UpdateOrInsert<T>(this DbConnection dbConnection, short clientId, T entity) where T : class
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                // Whether to update or insert is decided inside the data context, not here.
                return scope.DataContext.UpdateOrInsert<T>(entity);
            }
        }

        /// <summary>
        /// Deletes a record in the specified table defined by <typeparamref name="T"/>.
        /// Properties are extrapolated from *Attributes
        /// </summary>
        /// <typeparam name="T">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="entity">Object with values. Can be an instance of <typeparamref name="T"/> or anonymous type.</param>
        /// <returns>
        /// True, if the delete was successful, false otherwise.
        /// </returns>
        public static bool Delete<T>(this DbConnection dbConnection, short clientId, T entity) where T : class
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                // The key properties of the entity choose which row is deleted.
                return scope.DataContext.Delete<T>(entity);
            }
        }

        /// <summary>
        /// Updates <paramref name="entities"/> in a batch operation.
        /// </summary>
        public static bool UpdateBulk<T>(this DbConnection dbConnection, short clientId, IEnumerable<T> entities, int batchSize) where T : class
        {
            // batchSize is passed on unchanged, and any check on its range is left to the data
            // context.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.UpdateBulk<T>(entities, batchSize);
            }
        }
        #endregion

        #region ADO.NET Helpers
        /// <summary>
        /// Builds a select command using type <typeparamref name="TEntity"/>.
        /// </summary>
        /// <typeparam name="TEntity">Entity Type</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <returns>
        /// The select command.
        /// </returns>
        public static string GetSelectCommand<TEntity>(this DbConnection dbConnection, short clientId) where TEntity : class
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                // The text of the command depends on the mapping attributes of TEntity and on the
                // client context.
                return scope.DataContext.GetSelectCommand<TEntity>();
            }
        }

        /// <summary>
        /// Runs SQL statement against db connection.
        /// </summary>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="sql">SQL statement to execute.</param>
        /// <param name="parameterValues">Parameter object values. Example:
        /// <code>
        /// var table1Name = "M01Table1";
        /// var parameterValues = new Dictionary<string, object>{ { "TableName", table1Name } };
        /// </code>
        /// </param>
        /// <returns>
        /// Number of affected rows.
        /// </returns>
        public static int ExecuteNonQuery(this DbConnection dbConnection, short clientId, string sql, Dictionary<string, object> parameterValues)
        {
            // Returns the number of affected rows as reported by the provider.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.ExecuteNonQuery(sql, parameterValues);
            }
        }

        /// <summary>
        /// Runs SQL statement against db connection.
        /// </summary>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="sql">SQL statement to execute.</param>
        /// <param name="parameterValues">Parameter object values. Example:
        /// <code>
        /// var table1Name = "M01Table1";
        /// var parameterValues = new {TableName = table1Name};
        /// </code>
        /// </param>
        /// <returns>
        /// Number of affected rows.
        /// </returns>
        public static int ExecuteNonQuery(this DbConnection dbConnection, short clientId, string sql, object parameterValues)
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.ExecuteNonQuery(sql, parameterValues);
            }
        }

        /// <summary>
        /// Runs SQL statement against db connection.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="sql">SQL statement to execute.</param>
        /// <param name="parameterValues">Parameter object values. Example:
        /// <code>
        /// var table1Name = "M01Table1";
        /// var parameterValues = new {TableName = table1Name};
        /// </code>
        /// </param>
        /// <returns>The first column of the first row of the result set.</returns>
        public static TResult ExecuteScalar<TResult>(this DbConnection dbConnection, short clientId, string sql, object parameterValues)
        {
            // The result type is handled by the data context. An empty result goes back through
            // the same path.
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.ExecuteScalar<TResult>(sql, parameterValues);
            }
        }

        /// <summary>
        /// Runs SQL statement against db connection.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="clientId">ID of the client.</param>
        /// <param name="sql">SQL statement to execute.</param>
        /// <param name="parameterValues">Parameter object values. Example:
        /// <code>
        /// var table1Name = "M01Table1";
        /// var parameterValues = new Dictionary<string, object>{ { "TableName", table1Name } };
        /// </code>
        /// </param>
        /// <returns>The first column of the first row of the result set.</returns>
        public static TResult ExecuteScalar<TResult>(this DbConnection dbConnection, short clientId, string sql, Dictionary<string, object> parameterValues)
        {
            using (var scope = new DataAccessClientContext(clientId, dbConnection))
            {
                return scope.DataContext.ExecuteScalar<TResult>(sql, parameterValues);
            }
        }
        #endregion
    }
}
