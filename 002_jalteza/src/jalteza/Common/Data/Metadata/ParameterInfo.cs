using jalteza.Common.DataAccess;
using VelnoMex.Data.Metadata;

namespace jalteza.Common.Data.Metadata
{
    /// <summary>
    /// A named command parameter with its value, the column it filters (null: not mapped) and the
    /// comparison to use in a WHERE clause.
    /// </summary>
    public class ParameterInfo
    {
        /// <summary>
        /// Initializes a parameter that is not bound to a column.
        /// </summary>
        public ParameterInfo(string name, object value) : this(name, value, null)
        {
        }

        /// <summary>
        /// Initializes a parameter for a column.
        /// </summary>
        public ParameterInfo(string name, object value, ColumnMetadata columnMetadata,
            ComparisonOperator comparisonOperator = ComparisonOperator.EqualTo)
        {
            Name = name;
            Value = value;
            ColumnMetadata = columnMetadata;
            ComparisonOperator = comparisonOperator;
        }

        /// <summary>The parameter name without "@".</summary>
        public string Name { get; }

        /// <summary>The value.</summary>
        public object Value { get; }

        /// <summary>The column, or null when the parameter is not mapped.</summary>
        public ColumnMetadata ColumnMetadata { get; }

        /// <summary>The comparison in a WHERE clause.</summary>
        public ComparisonOperator ComparisonOperator { get; }
    }
}
