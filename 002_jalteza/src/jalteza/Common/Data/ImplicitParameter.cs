using jalteza.Common.Data.Extensions;
using VelnoMex.Data.Contracts;

namespace jalteza.Common.Data
{
    /// <summary>
    /// A parameter value whose SQL type is taken from a table column when the command is built.
    /// </summary>
    public class ImplicitParameter : IParameterTypeWrapper
    {
        /// <summary>
        /// Initializes the parameter for the column of the table.
        /// </summary>
        public ImplicitParameter(string tableName, string columnName, object value)
        {
            TableName = tableName;
            ColumnName = columnName;
            Value = value;
        }

        /// <summary>The table name.</summary>
        public string TableName { get; }

        /// <summary>The column name.</summary>
        public string ColumnName { get; }

        /// <summary>The value.</summary>
        public object Value { get; }

        /// <summary>
        /// Turns the parameter into an explicit one with the column's type.
        /// </summary>
        public ExplicitParameter ResolveImplicitParameter(IColumnMetadataRepository columnMetadataRepository)
        {
            return DbCommandExtensions.ResolveImplicitParameter(this, columnMetadataRepository);
        }
    }
}
