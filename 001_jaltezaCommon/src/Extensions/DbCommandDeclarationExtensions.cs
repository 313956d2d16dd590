/*
 * Declares command parameters by name, optionally with a string size, and hands each one on with a
 * null value to the matching appender of DbCommandExtensions, returning the parameter that
 * appender creates. Because the value is left empty here, a caller declares the parameter once and
 * fills it later.
 */
using System.Data.Common;
using Appenders = jalteza.Common.DataAccess.Extensions.DbCommandExtensions;

namespace jalteza.Common.Extensions
{
    /// <summary>
    /// Declares command parameters without a value (DBNull); they are filled later with
    /// SetParameterValue. Each hands on to the appender of the same type with no value.
    /// </summary>
    public static class DbCommandDeclarationExtensions
    {
        public static DbParameter AppendInt16Parameter(this DbCommand command, string name)
        {
            // The alias names DbCommandExtensions directly, so each call goes to that class's
            // three- or four-argument appender and not to an overload in this class.
            return Appenders.AppendInt16Parameter(command, name, null);
        }

        public static DbParameter AppendInt32Parameter(this DbCommand command, string name)
        {
            return Appenders.AppendInt32Parameter(command, name, null);
        }

        public static DbParameter AppendStringParameter(this DbCommand command, string name)
        {
            return Appenders.AppendStringParameter(command, name, null);
        }

        /// <summary>
        /// The size is passed on unchanged; only the value is left out.
        /// </summary>
        public static DbParameter AppendStringParameter(this DbCommand command, string name, int size)
        {
            return Appenders.AppendStringParameter(command, name, size, null);
        }

        public static DbParameter AppendDecimalParameter(this DbCommand command, string name)
        {
            return Appenders.AppendDecimalParameter(command, name, null);
        }

        public static DbParameter AppendDateParameter(this DbCommand command, string name)
        {
            return Appenders.AppendDateParameter(command, name, null);
        }
    }
}
