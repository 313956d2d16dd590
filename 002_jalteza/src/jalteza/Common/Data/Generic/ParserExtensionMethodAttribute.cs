using System;

namespace jalteza.Common.Data.Generic
{
    /// <summary>
    /// Marks a method of an <see cref="ExpressionParser"/> that handles expressions of the given
    /// type before the default handling; lower orders are tried first, and null means "not handled".
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal class ParserExtensionMethodAttribute : Attribute
    {
        /// <summary>
        /// Initializes the attribute.
        /// </summary>
        public ParserExtensionMethodAttribute(Type expressionType, int order)
        {
            ExpressionType = expressionType;
            Order = order;
        }

        /// <summary>The expression class the method handles, e.g. <see cref="System.Linq.Expressions.BinaryExpression"/>.</summary>
        public Type ExpressionType { get; }

        /// <summary>The order in which the extension methods are tried.</summary>
        public int Order { get; }
    }
}
