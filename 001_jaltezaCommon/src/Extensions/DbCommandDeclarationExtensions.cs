using System;
using System.Data;
using System.Data.Common;

namespace jalteza.Common.Extensions
{
    /// <summary>
    /// Declares command parameters without a value; they are filled later with SetParameterValue.
    /// </summary>
    public static class DbCommandDeclarationExtensions
    {
        public static DbParameter AppendInt16Parameter(this DbCommand command, string name)
        {
            return Declare(command, name, DbType.Int16, 0);
        }

        public static DbParameter AppendInt32Parameter(this DbCommand command, string name)
        {
            return Declare(command, name, DbType.Int32, 0);
        }

        public static DbParameter AppendStringParameter(this DbCommand command, string name)
        {
            return Declare(command, name, DbType.String, 0);
        }

        public static DbParameter AppendStringParameter(this DbCommand command, string name, int size)
        {
            return Declare(command, name, DbType.String, size);
        }

        public static DbParameter AppendDecimalParameter(this DbCommand command, string name)
        {
            return Declare(command, name, DbType.Decimal, 0);
        }

        public static DbParameter AppendDateParameter(this DbCommand command, string name)
        {
            return Declare(command, name, DbType.DateTime, 0);
        }

        /// <summary>
        /// Adds an input parameter of the given type (and size, when above 0) holding DBNull.
        /// </summary>
        private static DbParameter Declare(DbCommand command, string name, DbType dbType, int size)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = DBNull.Value;
            if (size > 0)
                parameter.Size = size;

            command.Parameters.Add(parameter);
            return parameter;
        }
    }
}
