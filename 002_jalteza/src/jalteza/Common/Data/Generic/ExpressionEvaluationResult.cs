/*
 * Carries the outcome of an expression evaluation: a flag marking failure and the value produced.
 */
using System.Linq.Expressions;
using jalteza.Common.Data.Attributes;
using jalteza.Common.Data.Extensions;
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Data.Logging;
using jalteza.Common.Data.Metadata;

namespace jalteza.Common.Data.Generic
{
    internal class ExpressionEvaluationResult
    {
        public bool Error { get; set; }

        public object Value { get; set; }
    }
}
