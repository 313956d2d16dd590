/*
 * Builds the WHERE text by recursive descent over the lambda's tree, and every node passes through
 * the protected ParseExpression. For each node, the derived class's extension methods are tried
 * first, in order. Next, any subtree that does not read a lambda parameter is evaluated in memory
 * and handed to ParseObject as one literal. Only what remains is split into binary, unary, column
 * and method-call nodes. An ExpressionMetaData context travels down with each operand, so the
 * dialect can format a literal for the column opposite it. The entity metadata is fetched once per
 * call and passed to every step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Extensions;
using jalteza.Common.Data.Metadata;

namespace jalteza.Common.Data.Generic
{
    /// <summary>
    /// Turns a filter lambda into the text of a WHERE condition. Sub-expressions that do not depend
    /// on the lambda parameter are evaluated in memory and written as literals; the derived class
    /// supplies the dialect (literals, operators, fields, LIKE) and may add extension methods
    /// marked with <see cref="ParserExtensionMethodAttribute"/>.
    /// </summary>
    internal abstract class ExpressionParser
    {
        /// <summary>
        /// Results of these operators stay bare, while every other binary node (AND, OR,
        /// arithmetic) is wrapped in parentheses. For example, x =&gt; x.A == 1 || x.B == 2 gives
        /// one bracketed pair around two bare comparisons, so the tree's grouping survives whatever
        /// precedence the dialect has.
        /// </summary>
        private static readonly ExpressionType[] ComparisonTypes =
        {
            ExpressionType.Equal, ExpressionType.NotEqual, ExpressionType.LessThan, ExpressionType.LessThanOrEqual,
            ExpressionType.GreaterThan, ExpressionType.GreaterThanOrEqual
        };

        /// <summary>
        /// Each pair is a derived-class method and its attribute. The attribute's ExpressionType
        /// names the node class the method handles, and its Order sets the order in which the
        /// methods are tried.
        /// </summary>
        private readonly List<(MethodInfo Method, ParserExtensionMethodAttribute Attribute)> _extensionMethods;

        /// <summary>
        /// Initializes the parser and collects the extension methods of the derived class.
        /// </summary>
        protected ExpressionParser(IEntityMetadataRepository entityMetadataRepository)
        {
            EntityMetadataRepository = entityMetadataRepository;
            // GetType() is the runtime derived class, so its own public and non-public instance
            // methods are scanned. Attributes are looked up with inherit true, so an override of a
            // marked method still counts.
            _extensionMethods = GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(m => (Method: m, Attribute: m.GetCustomAttribute<ParserExtensionMethodAttribute>(true)))
                .Where(m => m.Attribute != null)
                .OrderBy(m => m.Attribute.Order)
                .ToList();
        }

        /// <summary>The metadata source for the entity types.</summary>
        protected IEntityMetadataRepository EntityMetadataRepository { get; }

        /// <summary>
        /// The WHERE condition (without "WHERE") for the filter.
        /// </summary>
        public string ParseExpression<T>(Expression<Func<T, bool>> expression)
        {
            var entityMetadata = EntityMetadataRepository.GetEntityMetaInformation(typeof(T));
            // The lambda's own parameters decide which subtrees are columns. The null context
            // marks the body as a condition, so x => x.Active alone becomes a comparison with
            // true.
            return ParseExpression(expression.Body, null, expression.Parameters, entityMetadata);
        }

        #region Dialect

        /// <summary>
        /// This overload formats a value computed by EvaluateExpression, Error flag included. The
        /// raw-value overload below serves the fixed true/false literals and the elements of In.
        /// </summary>
        protected abstract string ParseObject(ExpressionEvaluationResult value, ExpressionMetaData expressionMetadata,
            ICollection<ParameterExpression> parameterExpressions, EntityMetadata entityMetadata);

        protected abstract string ParseObject(object value, ExpressionMetaData expressionMetadata,
            ICollection<ParameterExpression> parameterExpressions, EntityMetadata entityMetadata);

        protected abstract string ParseNot(string formattedValue);

        protected abstract string ParseExpressionType(ExpressionType expressionType, ExpressionMetaData leftMetaData,
            ExpressionMetaData rightMetaData, EntityMetadata entityMetadata);

        protected abstract string GetDatabaseField(Type baseType, MemberInfo info);

        protected abstract string ParseConversion(Type originType, Type targetType, string formattedValue);

        protected abstract string ParseNegation(string formattedValue);

        protected abstract string ParseLike(MethodCallExpression value);

        protected abstract string ParseLikeLeft(MethodCallExpression value);

        protected abstract string ParseLikeRight(MethodCallExpression value);

        #endregion

        /// <summary>
        /// Parses one node; <paramref name="expressionMetadata"/> is its context (null at the top).
        /// </summary>
        protected string ParseExpression(Expression expression, ExpressionMetaData expressionMetadata,
            ICollection<ParameterExpression> parameterExpressions, EntityMetadata entityMetadata)
        {
            // Each matching method gets the four arguments in one array. A string result is final;
            // any other result passes the node on.
            foreach (var method in _extensionMethods.Where(m => m.Attribute.ExpressionType.IsInstanceOfType(expression)).Select(m => m.Method))
            {
                var arguments = new object[] { expression, expressionMetadata, parameterExpressions, entityMetadata };
                if (method.Invoke(this, arguments) is string result)
                    return result;
                // Invoke writes ref and out arguments back into the array. A method that takes the
                // context by ref can therefore swap it for the next method and for the built-in
                // handling.
                expressionMetadata = (ExpressionMetaData)arguments[1];
            }

            // Whatever does not depend on the entity row is computed beforehand.
            if (!DependsOnParameter(expression, parameterExpressions))
                return ParseObject(EvaluateExpression(expression), expressionMetadata, parameterExpressions, entityMetadata);

            // Only nodes that read the parameter get here. Anything else, such as a conditional or
            // a member of a computed value, throws.
            switch (expression)
            {
                case BinaryExpression binary:
                    return ParseBinary(binary, parameterExpressions, entityMetadata);
                case UnaryExpression unary:
                    return ParseUnary(unary, parameterExpressions, entityMetadata);
                // The guard admits member chains rooted in the parameter. ParseMember then rejects
                // chains longer than one step, such as x.Address.City.
                case MemberExpression member when IsParameterExpression(member, parameterExpressions):
                    return ParseMember(member, expressionMetadata, parameterExpressions, entityMetadata);
                case MethodCallExpression call:
                    return ParseMethodCall(call, parameterExpressions, entityMetadata);
                default:
                    throw new NotSupportedException($"Ausdruck \"{expression}\" wird nicht unterstützt");
            }
        }

        private string ParseBinary(BinaryExpression binary, ICollection<ParameterExpression> parameterExpressions,
            EntityMetadata entityMetadata)
        {
            var isLogical = binary.NodeType == ExpressionType.AndAlso || binary.NodeType == ExpressionType.OrElse;
            // Both sides being constant cannot happen here, because such a node was already
            // evaluated whole before the switch.
            if (isLogical && (TryShortCircuit(binary, binary.Left, binary.Right, parameterExpressions, entityMetadata, out var shortCircuited) ||
                              TryShortCircuit(binary, binary.Right, binary.Left, parameterExpressions, entityMetadata, out shortCircuited)))
                return shortCircuited;

            // Each operand gets the other side as its context, so a literal is formatted for the
            // column it is compared with.
            var leftMetaData = new ExpressionMetaData(binary.Left, binary.NodeType);
            var rightMetaData = new ExpressionMetaData(binary.Right, binary.NodeType);
            // Example: in x => x.Qty > limit with limit = 5, x.Qty becomes a column. Then limit,
            // which reads no parameter, goes to ParseObject(5) with x.Qty and GreaterThan as its
            // context.
            var text = ParseExpression(binary.Left, rightMetaData, parameterExpressions, entityMetadata) +
                       ParseExpressionType(binary.NodeType, leftMetaData, rightMetaData, entityMetadata) +
                       ParseExpression(binary.Right, leftMetaData, parameterExpressions, entityMetadata);

            return ComparisonTypes.Contains(binary.NodeType) ? text : "(" + text + ")";
        }

        /// <summary>
        /// A constant operand of AND/OR decides the result or drops out, as in C#: false AND x is
        /// never true, true AND x is x.
        /// </summary>
        private bool TryShortCircuit(BinaryExpression binary, Expression constant, Expression other,
            ICollection<ParameterExpression> parameterExpressions, EntityMetadata entityMetadata, out string result)
        {
            result = null;
            if (DependsOnParameter(constant, parameterExpressions))
                return false;
            var evaluation = EvaluateExpression(constant);
            // A failed evaluation, or a result that is not a bool (such as null), falls back to
            // normal parsing.
            if (evaluation.Error || !(evaluation.Value is bool value))
                return false;

            // AndAlso is decided by false, OrElse by true. Trace: flag && x.Id == 3 with flag
            // false gives the false literal. With flag true, the result is the text of x.Id == 3
            // alone, parsed with no context and no added parentheses.
            var decides = binary.NodeType == ExpressionType.AndAlso ? !value : value;
            result = decides
                ? ParseObject(value, null, parameterExpressions, entityMetadata)
                : ParseExpression(other, null, parameterExpressions, entityMetadata);
            return true;
        }

        private string ParseUnary(UnaryExpression unary, ICollection<ParameterExpression> parameterExpressions,
            EntityMetadata entityMetadata)
        {
            // Each operand is its own context, tagged with this node's type. Under Not, a bare
            // bool column still counts as a condition, so !x.Active negates the comparison with
            // true; under Convert it stays a plain field.
            string Operand() => ParseExpression(unary.Operand, new ExpressionMetaData(unary.Operand, unary.NodeType), parameterExpressions, entityMetadata);

            switch (unary.NodeType)
            {
                case ExpressionType.Not:
                    return ParseNot(Operand());
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    // The dialect gets the operand's type and the target type (for example int and
                    // long for (long)x.Qty) to decide whether and how to cast.
                    return ParseConversion(unary.Operand.Type, unary.Type, Operand());
                case ExpressionType.Negate:
                case ExpressionType.NegateChecked:
                    return ParseNegation(Operand());
                default:
                    throw new NotSupportedException($"ExpressionType \"{unary.NodeType}\" wird nicht unterstützt");
            }
        }

        /// <summary>
        /// A column; a bare boolean column used as a condition (x =&gt; x.Active) is compared with
        /// true.
        /// </summary>
        private string ParseMember(MemberExpression member, ExpressionMetaData expressionMetadata,
            ICollection<ParameterExpression> parameterExpressions, EntityMetadata entityMetadata)
        {
            if (!(member.Expression is ParameterExpression parameter))
                throw new NotSupportedException($"Nur direkte Eigenschaften des Parameters werden unterstützt: \"{member}\"");

            // The entity type and the property give the column text. Null or empty means the
            // property has no column.
            var field = GetDatabaseField(parameter.Type, member.Member);
            if (string.IsNullOrEmpty(field))
                throw new NotSupportedException($"Die Eigenschaft \"{member.Member.Name}\" ist keiner Spalte zugeordnet");

            // A null context covers the body itself and an operand kept by a short-circuit. In x
            // => x.Active == false the context is Equal, so the field stays bare. In x => x.Active
            // && x.Id > 0 it is AndAlso, so Active becomes a comparison with true.
            var isCondition = expressionMetadata == null || expressionMetadata.ConcatenatedType == ExpressionType.AndAlso ||
                              expressionMetadata.ConcatenatedType == ExpressionType.OrElse ||
                              expressionMetadata.ConcatenatedType == ExpressionType.Not;
            if (member.Type == typeof(bool) && isCondition)
                return field + " = " + ParseObject(true, new ExpressionMetaData(member, ExpressionType.Equal), parameterExpressions, entityMetadata);

            return field;
        }

        private string ParseMethodCall(MethodCallExpression call, ICollection<ParameterExpression> parameterExpressions,
            EntityMetadata entityMetadata)
        {
            // Calls that read no parameter were already evaluated, so only calls that read one
            // reach this check. Of those, only the four ExpressionParserExtensions methods are
            // known.
            if (call.Method.DeclaringType != typeof(ExpressionParserExtensions))
                throw new NotSupportedException($"Methode \"{call.Method.Name}\" wird nicht unterstützt");

            switch (call.Method.Name)
            {
                case nameof(ExpressionParserExtensions.Like):
                    return ParseLike(call);
                case nameof(ExpressionParserExtensions.LikeLeft):
                    return ParseLikeLeft(call);
                case nameof(ExpressionParserExtensions.LikeRight):
                    return ParseLikeRight(call);
                case nameof(ExpressionParserExtensions.In):
                    return ParseIn(call, parameterExpressions, entityMetadata);
                default:
                    throw new NotSupportedException($"Methode \"{call.Method.Name}\" wird nicht unterstützt");
            }
        }

        /// <summary>
        /// x.Col.In(1, 2) or x.Col.In(list) becomes [T].[Col] IN (1, 2); an empty or null list
        /// matches nothing.
        /// </summary>
        private string ParseIn(MethodCallExpression call, ICollection<ParameterExpression> parameterExpressions,
            EntityMetadata entityMetadata)
        {
            // In is a static extension method, so Arguments[0] is the column and Arguments[1] is
            // the value list (a params array included). The list is evaluated in memory, so it
            // must not read the parameter.
            var column = call.Arguments[0];
            var values = EvaluateExpression(call.Arguments[1]);
            if (values.Error)
                throw new ArgumentException($"Das angegebene Argument \"{call.Arguments[1]}\" ist ungültig!");

            var columnMetaData = new ExpressionMetaData(column, ExpressionType.Equal);
            // Every element is formatted with the column and Equal as its context, as if compared
            // with the column one by one. A null list leaves literals null.
            var literals = ((IEnumerable)values.Value)?.Cast<object>()
                .Select(v => ParseObject(v, columnMetaData, parameterExpressions, entityMetadata)).ToList();
            if (literals == null || literals.Count == 0)
                return ParseObject(false, null, parameterExpressions, entityMetadata);

            // The column keeps the Equal context, so a bool column here stays a bare field instead
            // of becoming a comparison with true.
            return ParseExpression(column, columnMetaData, parameterExpressions, entityMetadata) +
                   " IN (" + string.Join(", ", literals) + ")";
        }

        /// <summary>
        /// True when the expression is a member chain (conversions aside) rooted in a lambda
        /// parameter, i.e. a column of the entity.
        /// </summary>
        protected bool IsParameterExpression(Expression expression, ICollection<ParameterExpression> parameterExpressions)
        {
            // Conversions are stripped from the outside only, then the chain is walked to its
            // root: (long)x.Address.Zip ends at x. A start that is not a member gives null and so
            // false. The root must be one of this lambda's parameters; a nested lambda's parameter
            // does not count.
            Expression current = GetUnWrappedMemberExpression(expression);
            while (current is MemberExpression member)
                current = member.Expression;
            return current is ParameterExpression parameter && parameterExpressions.Contains(parameter);
        }

        /// <summary>
        /// The member expression under any conversions, or null.
        /// </summary>
        protected MemberExpression GetUnWrappedMemberExpression(Expression expression)
        {
            // Only Convert and ConvertChecked are peeled off. Any other unary node stops the loop
            // and yields null.
            while (expression is UnaryExpression unary &&
                   (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                expression = unary.Operand;
            return expression as MemberExpression;
        }

        /// <summary>
        /// Computes the value of a sub-expression; Error is set when it cannot be computed, e.g.
        /// because it reads the lambda parameter.
        /// </summary>
        protected ExpressionEvaluationResult EvaluateExpression(Expression expression)
        {
            try
            {
                // A constant is read directly. Any other node is boxed to object and compiled into
                // a parameterless lambda that runs at once. A node that reads a lambda parameter
                // cannot compile and throws, and so does code that fails when it runs.
                var value = expression is ConstantExpression constant
                    ? constant.Value
                    : Expression.Lambda<Func<object>>(Expression.Convert(expression, typeof(object))).Compile()();
                return new ExpressionEvaluationResult { Value = value };
            }
            catch (Exception)
            {
                // Every exception becomes the same Error flag, so callers cannot tell a parameter
                // reference from a failing computation.
                return new ExpressionEvaluationResult { Error = true };
            }
        }

        private static bool DependsOnParameter(Expression expression, ICollection<ParameterExpression> parameterExpressions)
        {
            var finder = new ParameterFinder(parameterExpressions);
            finder.Visit(expression);
            return finder.Found;
        }

        private class ParameterFinder : ExpressionVisitor
        {
            private readonly ICollection<ParameterExpression> _parameters;

            public ParameterFinder(ICollection<ParameterExpression> parameters)
            {
                _parameters = parameters;
            }

            public bool Found { get; private set; }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // |= keeps a hit once found, and the visitor still walks the rest of the tree.
                // Parameters of nested lambdas are not in the set and are ignored.
                Found |= _parameters.Contains(node);
                return node;
            }
        }
    }
}
