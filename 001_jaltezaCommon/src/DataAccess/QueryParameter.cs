namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// Defines a query parameter.
    /// </summary>
    public class QueryParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParameter"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="comparisonOperator">The comparison operator.</param>
        public QueryParameter(string name, object value, ComparisonOperator comparisonOperator = ComparisonOperator.EqualTo)
        {
            // Stored without validation. Value may be null, and the operator defaults to EqualTo
            // when omitted.
            Name = name;
            Value = value;
            ComparisonOperator = comparisonOperator;
        }

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <value>The property name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        /// <value>The property value.</value>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the comparison operator of the value.
        /// </summary>
        /// <value>The comparison operator.</value>
        public ComparisonOperator ComparisonOperator { get; set; }
    }
}
