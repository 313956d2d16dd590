namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// Operators for building filter conditions; the Like variants do pattern matching and the
    /// others compare values.
    /// </summary>
    public enum ComparisonOperator
    {
        /// <summary>
        /// Same as the SQL = operator.
        /// </summary>
        EqualTo,
        /// <summary>
        /// Same as the SQL &lt;&gt; operator.
        /// </summary>
        NotEqualTo,
        /// <summary>
        /// Same as the SQL &lt; operator.
        /// </summary>
        LessThan,
        /// <summary>
        /// Same as the SQL &lt;= operator.
        /// </summary>
        LessThanOrEqualTo,
        /// <summary>
        /// Same as the SQL &gt; operator.
        /// </summary>
        GreaterThan,
        /// <summary>
        /// Same as the SQL &gt;= operator.
        /// </summary>
        GreaterThanOrEqualTo,
        /// <summary>
        /// Pattern match that uses wildcards in the value.
        /// </summary>
        Like,
        /// <summary>
        /// Negated pattern match.
        /// </summary>
        NotLike,
        /// <summary>
        /// Matches values that begin with the operand.
        /// </summary>
        StartsWith,
        /// <summary>
        /// Matches values that do not begin with the operand.
        /// </summary>
        NotStartsWith,
        /// <summary>
        /// Matches values that end with the operand.
        /// </summary>
        EndsWith,
        /// <summary>
        /// Matches values that do not end with the operand.
        /// </summary>
        NotEndsWith,

        /// <summary>Same as <see cref="EqualTo"/>.</summary>
        Equal = EqualTo,

        /// <summary>Same as <see cref="NotEqualTo"/>.</summary>
        NotEqual = NotEqualTo,

        /// <summary>Same as <see cref="Like"/>.</summary>
        Contains = Like,

        /// <summary>Same as <see cref="NotLike"/>.</summary>
        DoesNotContain = NotLike,

        /// <summary>Same as <see cref="NotStartsWith"/>.</summary>
        DoesNotStartWith = NotStartsWith,

        /// <summary>Same as <see cref="NotEndsWith"/>.</summary>
        DoesNotEndWith = NotEndsWith
    }
}
