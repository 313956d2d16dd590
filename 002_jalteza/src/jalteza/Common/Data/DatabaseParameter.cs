/*
 * Holds a parameter's bare name, the dialect prefix used in SQL text, and a function that adds a
 * typed parameter to a command. One object gives both the SQL name and the added parameter, and
 * can add an index suffix so the same parameter can be used several times in one command.
 */
using System.Data.Common;

namespace jalteza.Common.Data
{
    internal class DatabaseParameter<TValue>
    {
        private readonly string _dialectParameterNamePrefix;
        private readonly System.Func<DbCommand, string, TValue, DbParameter> _appendFunc;

        internal DatabaseParameter(string name, string dialectParameterNamePrefix,
            System.Func<DbCommand, string, TValue, DbParameter> appendFunc)
        {
            _dialectParameterNamePrefix = dialectParameterNamePrefix;
            _appendFunc = appendFunc;
            Name = name;
        }

        public string Name { get; }

        public string SqlName => _dialectParameterNamePrefix + Name;

        public string NameWithIndex(int parameterIndex)
        {
            // The index is appended with no separator, so "Id" and 2 give "Id2". That keeps
            // SqlNameWithIndex and AppendToCommandWithIndex in step for the same index.
            return Name + parameterIndex;
        }

        public string SqlNameWithIndex(int parameterIndex)
        {
            return _dialectParameterNamePrefix + NameWithIndex(parameterIndex);
        }

        public DbParameter AppendToCommand(DbCommand command, TValue paramterValue)
        {
            return _appendFunc(command, Name, paramterValue);
        }

        public DbParameter AppendToCommandWithIndex(DbCommand command, int parameterIndex, TValue paramterValue)
        {
            return _appendFunc(command, NameWithIndex(parameterIndex), paramterValue);
        }
    }
}
