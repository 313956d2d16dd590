/*
 * Builds DatabaseParameter objects for each supported value type by pairing a name and dialect
 * prefix with the matching DbCommandExtensions append method. Value types are nullable, so callers
 * can pass null through to the append method. The string overloads that take a size capture it in
 * a closure, so each later append uses that fixed size. No command is touched here; parameters are
 * only added when AppendToCommand or AppendToCommandWithIndex is called.
 */
using System;
using jalteza.Common.Data.Extensions;

namespace jalteza.Common.Data
{
    internal static class DatabaseParameterFactory
    {
        /// <summary>
        /// Each factory method differs only in the value type and the append method it binds; the
        /// name and prefix are stored unchanged.
        /// </summary>
        public static DatabaseParameter<bool?> CreateBooleanParameter(string name, string dialectParameterNamePrefix)
        {
            return new DatabaseParameter<bool?>(name, dialectParameterNamePrefix, DbCommandExtensions.AppendBooleanParameter);
        }

        public static DatabaseParameter<short?> CreateInt16Parameter(string name, string dialectParameterNamePrefix)
        {
            return new DatabaseParameter<short?>(name, dialectParameterNamePrefix, DbCommandExtensions.AppendInt16Parameter);
        }

        public static DatabaseParameter<int?> CreateInt32Parameter(string name, string dialectParameterNamePrefix)
        {
            return new DatabaseParameter<int?>(name, dialectParameterNamePrefix, DbCommandExtensions.AppendInt32Parameter);
        }

        public static DatabaseParameter<long?> CreateInt64Parameter(string name, string dialectParameterNamePrefix)
        {
            return new DatabaseParameter<long?>(name, dialectParameterNamePrefix, DbCommandExtensions.AppendInt64Parameter);
        }

        /// <summary>
        /// Currency values are carried as decimal?, the same CLR type that CurrencyColumn reports
        /// for its values.
        /// </summary>
        public static DatabaseParameter<decimal?> CreateCurrencyParameter(string name, string dialectParameterNamePrefix)
        {
            return new DatabaseParameter<decimal?>(name, dialectParameterNamePrefix, DbCommandExtensions.AppendCurrencyParameter);
        }

        /// <summary>
        /// Identifier values are carried as Guid?, which matches the CLR type reported by
        /// GuidColumn.
        /// </summary>
        public static DatabaseParameter<Guid?> CreateGuidParameter(string name, string dialectParameterNamePrefix)
        {
            return new DatabaseParameter<Guid?>(name, dialectParameterNamePrefix, DbCommandExtensions.AppendGuidParameter);
        }

        public static DatabaseParameter<DateTime?> CreateDateTimeParameter(string name, string dialectParameterNamePrefix)
        {
            // The DateTime? value is bound to AppendDateParameter; that extension method decides
            // which database type the added parameter gets.
            return new DatabaseParameter<DateTime?>(name, dialectParameterNamePrefix, DbCommandExtensions.AppendDateParameter);
        }

        public static DatabaseParameter<string> CreateStringParameter(string name, string dialectParameterNamePrefix)
        {
            // This overload binds the append method that takes no size argument, so the name and
            // value are the only inputs at append time.
            return new DatabaseParameter<string>(name, dialectParameterNamePrefix, DbCommandExtensions.AppendStringParameter);
        }

        public static DatabaseParameter<string> CreateStringParameter(string name, string dialectParameterNamePrefix, int size)
        {
            // The size is captured once, when the object is created. Every later append, with or
            // without an index, passes that same size together with the name and value supplied at
            // run time.
            return new DatabaseParameter<string>(name, dialectParameterNamePrefix, 
                (command, parameterName, parameterValue) => DbCommandExtensions.AppendStringParameter(command, parameterName, size, parameterValue));

        }

        public static DatabaseParameter<string> CreateAnsiStringParameter(string name, string dialectParameterNamePrefix)
        {
            return new DatabaseParameter<string>(name, dialectParameterNamePrefix, DbCommandExtensions.AppendAnsiStringParameter);
        }
        
        public static DatabaseParameter<string> CreateAnsiStringParameter(string name, string dialectParameterNamePrefix, int size)
        {
            // Like the sized Unicode variant, the size is fixed at creation and reused by every
            // append, but the call goes to the ANSI string method.
            return new DatabaseParameter<string>(name, dialectParameterNamePrefix, 
                (command, parameterName, parameterValue) => DbCommandExtensions.AppendAnsiStringParameter(command, parameterName, size, parameterValue));

        }
    }
}
