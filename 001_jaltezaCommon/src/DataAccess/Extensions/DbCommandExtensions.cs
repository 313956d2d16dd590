using System;
using System.Data.Common;

namespace jalteza.Common.DataAccess.Extensions
{
    /// <summary>
    /// Provides extension methods for DbCommand to simplify working with commands.
    /// </summary>
    public static class DbCommandExtensions
    {
        #region Parameter Appenders
        /// <summary>
        /// Appends a boolean parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendBooleanParameter(this DbCommand command, string name, bool? value)
        {
            // Every input appender goes through one helper, so a null argument is always sent as
            // DBNull.Value.
            return CreateAndAddParamter(command, name, System.Data.DbType.Boolean, value);
        }

        /// <summary>
        /// Appends a string parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendStringParameter(this DbCommand command, string name, string value)
        {
            return CreateAndAddParamter(command, name, System.Data.DbType.String, value);
        }

        /// <summary>
        /// Appends an ANSI (non-Unicode) string parameter to the end of the DbCommand's
        /// parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendAnsiStringParameter(this DbCommand command, string name, string value)
        {
            return CreateAndAddParamter(command, name, System.Data.DbType.AnsiString, value);
        }

        /// <summary>
        /// Appends a string parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="size">Parameter max string length.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendStringParameter(this DbCommand command, string name, int size, string value)
        {
            // Size is set after the value, once the parameter has already been added to the
            // command. The value itself is not shortened here.
            var param = CreateAndAddParamter(command, name, System.Data.DbType.String, value);
            param.Size = size;

            return param;
        }

        /// <summary>
        /// Appends an ANSI (non-Unicode) string parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="size">Parameter max string length.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendAnsiStringParameter(this DbCommand command, string name, int size, string value)
        {
            var param = CreateAndAddParamter(command, name, System.Data.DbType.AnsiString, value);
            param.Size = size;

            return param;
        }

        /// <summary>
        /// Appends an integer (32 bit) parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendInt32Parameter(this DbCommand command, string name, int? value)
        {
            return CreateAndAddParamter(command, name, System.Data.DbType.Int32, value);
        }

        /// <summary>
        /// Appends an big integer (64 bit) parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendInt64Parameter(this DbCommand command, string name, long? value)
        {
            return CreateAndAddParamter(command, name, System.Data.DbType.Int64, value);
        }

        /// <summary>
        /// Appends an small integer (16 bit) parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendInt16Parameter(this DbCommand command, string name, short? value)
        {
            return CreateAndAddParamter(command, name, System.Data.DbType.Int16, value);
        }

        /// <summary>
        /// Appends a date parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendDateParameter(this DbCommand command, string name, DateTime? value)
        {
            return CreateAndAddParamter(command, name, System.Data.DbType.DateTime, value);
        }

        /// <summary>
        /// Appends a decimal parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendDecimalParameter(this DbCommand command, string name, decimal? value)
        {
            return CreateAndAddParamter(command, name, System.Data.DbType.Decimal, value);
        }

        /// <summary>
        /// Appends a money parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendCurrencyParameter(this DbCommand command, string name, decimal? value)
        {
            return CreateAndAddParamter(command, name, System.Data.DbType.Currency, value);
        }

        /// <summary>
        /// Appends a double parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter object value, can be null.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendDoubleParameter(this DbCommand command, string name, double? value)
        {
            return CreateAndAddParamter(command, name, System.Data.DbType.Double, value);
        }

        /// <summary>
        /// Shared builder for input parameters. The parameter is created by the command, so its
        /// provider type matches the command's provider.
        /// </summary>
        private static DbParameter CreateAndAddParamter(this DbCommand command, string name, System.Data.DbType dbType, Object value)
        {
            // create parameter
            DbParameter param = command.CreateParameter();
            param.Direction = System.Data.ParameterDirection.Input;
            param.ParameterName = name;
            param.DbType = dbType;

            // ADO.NET does not send a parameter whose Value is a null reference, so null is
            // replaced with DBNull.Value to pass SQL NULL.
            if (value == null)
            {
                param.Value = DBNull.Value;
            }
            else
            {
                param.Value = value;
            }

            // add param to command
            command.Parameters.Add(param);

            return param;
        }
        #endregion

        #region OUTPUT parameters
        /// <summary>
        /// Appends an OUTPUT integer (32 bit) parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendInt32OutputParameter(this DbCommand command, string name)
        {
            return CreateOutputParamter(command, name, System.Data.DbType.Int32);
        }

        /// <summary>
        /// Output parameters get no Value. The provider fills it in after the command has run.
        /// </summary>
        private static DbParameter CreateOutputParamter(this DbCommand command, string name, System.Data.DbType dbType)
        {
            // create parameter
            DbParameter param = command.CreateParameter();
            param.Direction = System.Data.ParameterDirection.Output;
            param.ParameterName = name;
            param.DbType = dbType;

            // add param to command
            command.Parameters.Add(param);

            return param;
        }
        #endregion

        #region RETURN parameters
        /// <summary>
        /// Appends a RETURN integer (32 bit) parameter to the end of the DbCommand's parameter collection.
        /// </summary>
        /// <param name="command">Command object to which the parameter is added.</param>
        /// <param name="name">Parameter name.</param>
        /// <returns>Created parameter</returns>
        public static DbParameter AppendInt32ReturnParameter(this DbCommand command, string name)
        {
            return CreateReturnParamter(command, name, System.Data.DbType.Int32);
        }

        /// <summary>
        /// At most one ReturnValue parameter makes sense per command. The name only serves to look
        /// the parameter up later.
        /// </summary>
        private static DbParameter CreateReturnParamter(this DbCommand command, string name, System.Data.DbType dbType)
        {
            // create parameter
            DbParameter param = command.CreateParameter();
            param.Direction = System.Data.ParameterDirection.ReturnValue;
            param.ParameterName = name;
            param.DbType = dbType;

            // add param to command
            command.Parameters.Add(param);

            return param;
        }
        #endregion

        #region SetParameterValue
        /// <summary>
        /// Set the <see cref="DbParameter.Value"/> by name.
        /// Convert null into DBNull.Value.
        /// </summary>
        /// <param name="command">DbCommand</param>
        /// <param name="name">The 'ParamterName' property of the DbParamter.</param>
        /// <param name="value">Can be null.</param>
        public static void SetParameterValue(this DbCommand command, string name, string value)
        {
            // An unknown parameter name makes the indexer throw. Nothing is added for a missing
            // name.
            if (command == null)
                throw new ArgumentNullException("command");

            if (value == null)
                command.Parameters[name].Value = DBNull.Value;    // Null handling
            else
                command.Parameters[name].Value = value;
        }

        /// <summary>
        /// Set the value of a parameter.
        /// </summary>
        /// <param name="command">DbCommand</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter value.</param>
        public static void SetParameterValue<T>(this DbCommand command, string name, T value) where T : struct
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // The struct is boxed as it is. The existing parameter's DbType is not changed to
            // match it.
            command.Parameters[name].Value = value;
        }

        /// <summary>
        /// Set the value of a 'nullable' parameter.
        /// </summary>
        /// <param name="command">DbComman</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="value">Parameter value.</param>
        public static void SetParameterValue<T>(this DbCommand command, string name, T? value) where T : struct
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // HasValue is tested here because boxing an empty nullable gives a null reference.
            // Without this test SQL NULL would not be sent.
            if (value.HasValue)
                SetParameterValue<T>(command, name, value.Value);
            else
                command.Parameters[name].Value = DBNull.Value;    // Null handling
        }
        #endregion
    }
}
