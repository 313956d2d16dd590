using System.Linq.Expressions;

namespace jalteza.Common.Data.Generic
{
    /// <summary>
    /// Context of an operand while parsing: the expression on the other side of the operator (a
    /// literal is formatted for that column) and the operator that joins them.
    /// </summary>
    internal class ExpressionMetaData
    {
        /// <summary>
        /// Initializes the context.
        /// </summary>
        public ExpressionMetaData(Expression dependentExpression, ExpressionType concatenatedType)
        {
            DependentExpression = dependentExpression;
            ConcatenatedType = concatenatedType;
        }

        /// <summary>The expression on the other side of the operator.</summary>
        public Expression DependentExpression { get; }

        /// <summary>The operator that joins the operand with the other side.</summary>
        public ExpressionType ConcatenatedType { get; }
    }
}
