/*
 * Turns LINQ expression trees over mapped entities into SQL Server condition text by overriding
 * the hooks of ExpressionParser and adding two handlers tagged with ParserExtensionMethod for
 * coalesce and null comparisons. Constant values are written inline as SQL literals, not as
 * parameters. Each operand is parsed with an ExpressionMetaData that names the opposite operand
 * and the operator joining them, so a literal can look up the column it is compared with. That
 * column metadata, found through the entity metadata, decides the N prefix, whether equality
 * becomes LIKE on legacy text columns and how a boolean true is written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Generic;
using jalteza.Common.Data.Metadata;
using VelnoMex.Data.Metadata;

namespace jalteza.Common.Data.Sql
{
    internal class SqlExpressionParser :
        ExpressionParser
    {
        /// <summary>
        /// NumberFormatInfo built this way ignores the current thread culture and has '.' as
        /// separator, so 3.5 is written as 3.5 and never as 3,5.
        /// </summary>
        private static readonly NumberFormatInfo SqlNumberFormatInfo = new NumberFormatInfo
            { NumberDecimalSeparator = "." };

        public SqlExpressionParser(
            IEntityMetadataRepository entityMetadataRepository) :
            base(entityMetadataRepository)
        {
        }

        /// <summary>
        /// When evaluation fails, an empty string is returned instead of an exception. Otherwise
        /// the evaluated value goes to the object overload with the same context.
        /// </summary>
        protected override string ParseObject(ExpressionEvaluationResult value,
            ExpressionMetaData expressionMetadata,
            ICollection<ParameterExpression> parameterExpressions,
            EntityMetadata entityMetadata)
        {
            if (!value.Error)
            {
                return ParseObject(value.Value, expressionMetadata,
                    parameterExpressions, entityMetadata);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Finds the column of the member a literal is compared with. It gives null unless the
        /// dependent expression is itself a MemberExpression. The member name may match either the
        /// column name or the property name, and the first mapped property that matches wins.
        /// </summary>
        private static VelnoMex.Data.Metadata.ColumnMetadata GetColumnMetadata(
            ExpressionMetaData expressionMetadata,
            EntityMetadata entityMetadata)
        {
            var expr = expressionMetadata?.DependentExpression as MemberExpression;

            if (expr == null)
                return null;

            string columnName = expr.Member.Name;


            var columnMetadata = entityMetadata.MappedProperties.FirstOrDefault(
                    p => p.Column.ColumnName == columnName || p.PropertyName == columnName);

            return columnMetadata?.Column;
        }

        private static bool IsUnicodeStringProperty(
            ExpressionMetaData expressionMetadata,
            EntityMetadata entityMetadata)
        {
            return GetColumnMetadata(expressionMetadata, entityMetadata) is
                UnicodeTextColumn;
        }

        private static bool IsLegacyTextProperty(
            ExpressionMetaData expressionMetadata,
            EntityMetadata entityMetadata)
        {
            // Only a TextColumn carries the legacy flag. Any other column type, or no column at
            // all, counts as not legacy.
            var columnMetadata = (GetColumnMetadata(expressionMetadata, entityMetadata) as TextColumn);
            return columnMetadata != null && columnMetadata.IsLegacyTextColumn;
        }

        /// <summary>
        /// Writes a CLR value as an SQL literal. For strings and booleans, the metadata of the
        /// opposite operand picks the exact form.
        /// </summary>
        protected override string ParseObject(object value,
            ExpressionMetaData expressionMetadata,
            ICollection<ParameterExpression> parameterExpressions,
            EntityMetadata entityMetadata)
        {
            switch (value)
            {
                case string stringValue:
                {
                    string prefix = string.Empty;

                    // Unicode columns get N'...' literals.
                    if (IsUnicodeStringProperty(expressionMetadata, entityMetadata))
                    { 
                        prefix = "N";
                    }
                
                    // Legacy text columns compare equality with LIKE, so the literal is escaped
                    // for LIKE there.
                    bool isLikeComparison = expressionMetadata?.ConcatenatedType == ExpressionType.Equal &&
                                            IsLegacyTextProperty(expressionMetadata, entityMetadata);

                    // Example: O'Brien becomes 'O''Brien'. Compared for equality with a legacy
                    // text column, a_b becomes 'a[_]b' so that LIKE matches it exactly.
                    return prefix + "'" + EscapeString(stringValue, isLikeComparison) + "'";
                }
                case Guid guidValue:
                    // Guid.ToString() with no format gives the hyphenated 32-digit form, quoted as
                    // a string literal.
                    return $"'{guidValue}'";
                case int integerValue:
                case long longValue:
                case short shortValue:
                    return $"{value}";
                case bool boolValue:
                    // A boolean's form depends on where it stands: a stand-alone condition, a
                    // false value or a true compared with an entity column.
                    return GetBoolValue(boolValue, expressionMetadata, parameterExpressions, entityMetadata);
                case DateTime dateValue:
                    // ODBC timestamp escape in invariant culture. Fractional seconds are dropped
                    // by the format.
                    return "{ts '" + dateValue.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'}";
                case double doubleValue:
                    return doubleValue.ToString("", SqlNumberFormatInfo) ?? "";
                case decimal decimalValue:
                    return decimalValue.ToString("", SqlNumberFormatInfo) ?? "";
                case null:
                    // Null becomes the keyword NULL. Comparisons with null are turned into IS / IS
                    // NOT by ParseCheckForNull.
                    return "NULL";
                default:
                    // Any other type, such as float, byte or DateTimeOffset, throws.
                    throw new NotSupportedException($"Wert des Typs \"{value.GetType().FullName}\" wird nicht unterstützt");
            }
        }
        
        /// <summary>
        /// With no metadata, or when IsParameterExpression is false for the dependent expression
        /// and the operator is AND or OR, the bool is a condition on its own and needs a full
        /// predicate. Otherwise false is 0, and true needs the column of the entity member it is
        /// compared with.
        /// </summary>
        private string GetBoolValue(bool value, ExpressionMetaData metaData,
            ICollection<ParameterExpression> parameterExpressions,
            EntityMetadata entityMetadata)
        {
            if (metaData == null || (!IsParameterExpression(metaData.DependentExpression, parameterExpressions) &&
                                     (metaData.ConcatenatedType == ExpressionType.AndAlso ||
                                      metaData.ConcatenatedType == ExpressionType.OrElse)))
            {
                // SQL Server has no boolean literal usable as a condition, so a constant true or
                // false is written as a comparison that always or never holds.
                return value ? "1 = 1" : "1 = 2";
            }

            if (!value)
            {
                return "0";
            }


            Type entityType = null;
            MemberInfo entityMember = null;
            
            // Sonderbehandlung für wenn attribute == true gemacht wird.
            // deswegen wird überprüft ob linke member expression ein
            // Nullable type ist und rechts ein true liegt, wenn 
            // das der fall ist wird es als 1 geparsed
            var binaryExpression = metaData.DependentExpression as BinaryExpression;
            // Coalesce case: the value was compared against entity.attribute ?? false or false ??
            // entity.attribute, so the member is taken from whichever side IsParameterExpression
            // accepts.
            if (binaryExpression != null &&
                metaData.DependentExpression.NodeType == ExpressionType.Coalesce)
            {
                // Hier wird überprüft ob die linke member expression der parameter expression entspricht oder nicht
                // wird benötigt da ein ausdruck in dieser form haben kann:
                // entity.attribute ?? false => linke member expression ist der param
                // false ?? entity.attribute => rechte member expression ist der param
                if (IsParameterExpression(binaryExpression.Left,
                    parameterExpressions))
                {
                    // These casts require the side to be a member accessed directly on the lambda
                    // parameter, such as x.Flag. Any other shape throws InvalidCastException.
                    entityType = ((ParameterExpression)((MemberExpression)binaryExpression.Left).Expression).Type;
                    entityMember = ((MemberExpression)binaryExpression.Left).Member;
                }
                else if (IsParameterExpression(binaryExpression.Right,
                    parameterExpressions))
                {
                    entityType = ((ParameterExpression)((MemberExpression)binaryExpression.Right).Expression).Type;
                    entityMember = ((MemberExpression)binaryExpression.Right).Member;
                }
            }
            else if (GetUnWrappedMemberExpression(metaData.DependentExpression) != null &&
                     IsParameterExpression(metaData.DependentExpression, parameterExpressions))
            {
                entityType = ((ParameterExpression)GetUnWrappedMemberExpression(metaData.DependentExpression).Expression)
                    .Type;
                entityMember = GetUnWrappedMemberExpression(metaData.DependentExpression).Member;
            }
            else
                throw new ArgumentException();

            return GetBoolValueForCompareWithEntity(value, entityType,
                entityMember, entityMetadata);
        }

        private string GetBoolValueForCompareWithEntity(bool value, Type entityType,
            MemberInfo entityMember, EntityMetadata entityMetadata)
        {
            // Unlike GetColumnMetadata, this lookup matches on the property name only, so a column
            // name given as the member name is not found here and throws.
            var propertyMetadata = entityMetadata?.MappedProperties.FirstOrDefault(p => p.PropertyName == entityMember.Name);

            if (propertyMetadata == null)
            {
                throw new ArgumentException($"Es wurden keine Metainformationen zur Spalte \"{entityMember.Name}\" in der Tabelle \"{entityType.Name}\" gefunden.");
            }

            return GetBoolValueForCompareWithEntity(value, propertyMetadata);
        }

        /// <summary>
        /// Virtual so that a derived parser can write true differently. Here true becomes the
        /// column's database value for true, converted to an int. For example, a converter
        /// returning 1 gives "1". Any non-boolean column throws.
        /// </summary>
        protected virtual string GetBoolValueForCompareWithEntity(bool value,
            MappedPropertyMetadata propertyMetadata)
        {
            if (!value)
            {
                return "0";
            }

            if (propertyMetadata.Column is BooleanColumn)
            {
                return Convert.ToInt32(propertyMetadata.Column.PropertyValueToDbValue(true)).ToString();
            }

            throw new NotSupportedException(string.Format("Der DataType \"{0}\" ist nicht unterstützt",
                propertyMetadata.Column.DbType));
        }

        /// <summary>
        /// Quotes are always doubled. For LIKE, the characters [, % and _ are each wrapped in
        /// brackets. [ is handled first so the brackets added for % and _ are not escaped again.
        /// Example: 50%_[x] becomes 50[%][_][[]x]. A ] needs no escape outside a bracket class.
        /// </summary>
        private static string EscapeString(string value, bool isLikeSearchString)
        {
            value = value.Replace("'", "''");

            if (isLikeSearchString)
            {
                value = value.Replace("[", "[[]");
                value = value.Replace("%", "[%]");
                value = value.Replace("_", "[_]");
            }

            return value;
        }

        /// <summary>
        /// The parentheses keep the negated operand whole, for example NOT (a OR b) and not NOT a
        /// OR b.
        /// </summary>
        protected override string ParseNot(string formattedValue)
        {
            return "NOT (" + formattedValue + ")";
        }

        /// <summary>
        /// Handles the ?? operator. Any other node type gets null, meaning this method writes no
        /// text for it.
        /// </summary>
        [ParserExtensionMethod(typeof(BinaryExpression), 1)]
        protected string ParseIsNull(BinaryExpression expression,
            ref ExpressionMetaData expressionMetadata,
            ICollection<ParameterExpression> parameterExpressions,
            EntityMetadata entityMetadata)
        {
            if (expression.NodeType != ExpressionType.Coalesce)
                return null;

            // Each side is parsed with the other side as its context, so the fallback literal can
            // see the column. Example: x.Flag ?? false gives ISNULL([T].[Flag], 0), because false
            // next to a coalesce is written as 0.
            if (IsParameterExpression(expression.Left, parameterExpressions))
            {
                var newMetadata = new ExpressionMetaData(expression.Left, expression.NodeType);

                return "ISNULL(" +
                       ParseExpression(expression.Left,
                           new ExpressionMetaData(expression.Right, expression.NodeType),
                           parameterExpressions,
                           entityMetadata)
                       + ", " +
                       ParseExpression(expression.Right, newMetadata, parameterExpressions, entityMetadata) +
                       ")";
            }
            else
            {
                // Otherwise the whole coalesce is evaluated as a constant and written as a
                // literal, with the left operand as context.
                return ParseObject(EvaluateExpression(expression),
                    new ExpressionMetaData(expression.Left, expression.NodeType), parameterExpressions, entityMetadata);
            }
        }

        /// <summary>
        /// Tells whether an operand can be computed without the lambda parameter. A member chain is
        /// followed to its root: x.Name and x.A.B are false, while local.Value is true. Only unary
        /// and binary children are visited, so method calls, constants and other nodes count as
        /// evaluable.
        /// </summary>
        private bool CanEvaluate(Expression expression,
            ICollection<ParameterExpression> parameterExpressions)
        {
            if (expression is MemberExpression memberExpression)
            {
                if (memberExpression.Expression is MemberExpression)
                {
                    return CanEvaluate(memberExpression.Expression, parameterExpressions);
                }

                if (parameterExpressions.Contains(memberExpression.Expression))
                {
                    return false;
                }
            }

            var childExpressions = new List<Expression>();

            switch (expression)
            {
                case UnaryExpression unary:
                    childExpressions.Add(unary.Operand);
                    break;
                case BinaryExpression binary:
                    childExpressions.Add(binary.Left);
                    childExpressions.Add(binary.Right);
                    break;
            }

            // All over an empty list is true, so leaf nodes with no parameter access pass.
            return childExpressions.All(e => CanEvaluate(e, parameterExpressions));
        }

        /// <summary>
        /// A call to ExpressionParserExtensions.In is counted as non-null without evaluating it.
        /// Any other operand is evaluated, and both an error and a non-null value count as "not
        /// null".
        /// </summary>
        private bool EvaluatesToErrorOrValueNotNull(Expression expression)
        {
            if (expression is MethodCallExpression methodCallExpression &&
                methodCallExpression.Method.DeclaringType.Name == "ExpressionParserExtensions" &&
                methodCallExpression.Method.Name == "In")
            {
                return true;
            }

            var evalResult = EvaluateExpression(expression);

            return evalResult.Error || evalResult.Value != null;
        }

        /// <summary>
        /// Writes comparisons with a null value as IS / IS NOT. It declines with null unless at
        /// least one side can be evaluated without the parameter and evaluates to null.
        /// </summary>
        [ParserExtensionMethod(typeof(BinaryExpression), 2)]
        protected string ParseCheckForNull(BinaryExpression expression,
            ExpressionMetaData expressionMetadata,
            ICollection<ParameterExpression> parameterExpressions,
            EntityMetadata entityMetadata)
        {
            // IS NULL / IS NOT NULL Checks

            // SQL Server 2000 erlaubt kein WHERE x = NULL ! Es muss WHERE x IS NULL stehen

            if (!(CanEvaluate(expression.Right, parameterExpressions) && !EvaluatesToErrorOrValueNotNull(expression.Right)) &&
               !(CanEvaluate(expression.Left, parameterExpressions) && !EvaluatesToErrorOrValueNotNull(expression.Left)))
                return null;
            
            // Comparing with null through an ordering operator, such as x.Value > null, has no IS
            // form and throws.
            if (expression.NodeType != ExpressionType.Equal &&
                expression.NodeType != ExpressionType.NotEqual)
            {
                throw new NotSupportedException("Ein Vergleich mit \"null\" kann nur mit dem \"==\" oder \"!=\" Operator vorgenommen werden!");
            }
            
            string check = string.Empty;

            if (expression.NodeType == ExpressionType.Equal)
                check = "IS";

            if (expression.NodeType == ExpressionType.NotEqual)
                check = "IS NOT";
            
            // The parameter side always comes first. Both x.Name == null and null == x.Name give
            // [T].[Name] IS NULL, with the null side written as NULL by ParseObject.
            if (!IsParameterExpression(expression.Right, parameterExpressions))
            {
                return ParseExpression(expression.Left,
                           new ExpressionMetaData(expression.Right, expression.NodeType),
                           parameterExpressions, entityMetadata) +
                       " " + check + " " +
                       ParseExpression(expression.Right,
                           new ExpressionMetaData(expression.Left, expression.NodeType),
                           parameterExpressions, entityMetadata);
            }
            else
            {
                return ParseExpression(expression.Right,
                           new ExpressionMetaData(expression.Left, expression.NodeType), 
                           parameterExpressions, entityMetadata) 
                       + " " + check + " " +
                       ParseExpression(expression.Left, 
                           new ExpressionMetaData(expression.Right, expression.NodeType),
                           parameterExpressions, entityMetadata);
            }
        }

        /// <summary>
        /// Maps a .NET operator to its SQL token, padded with spaces so that operands can be joined
        /// by plain concatenation.
        /// </summary>
        protected override string ParseExpressionType(ExpressionType expressionType, ExpressionMetaData leftMetaData, ExpressionMetaData rightMetaData, EntityMetadata entityMetadata)
        {
            string expr;

            switch (expressionType)
            {
                case ExpressionType.AndAlso:
                    expr = "AND";
                    break;
                case ExpressionType.OrElse:
                    expr = "OR";
                    break;
                case ExpressionType.Add:
                    expr = "+";
                    break;
                case ExpressionType.Subtract:
                    expr = "-";
                    break;
                case ExpressionType.Multiply:
                    expr = "*";
                    break;
                case ExpressionType.Divide:
                    expr = "/";
                    break;
                case ExpressionType.Modulo:
                    expr = "%";
                    break;
                case ExpressionType.Equal:

                    // Legacy text columns do not support =, so equality becomes LIKE there.
                    // ParseObject escapes the compared literal to keep it an exact match.
                    if (IsLegacyTextProperty(leftMetaData, entityMetadata) || IsLegacyTextProperty(rightMetaData, entityMetadata))
                        expr = " LIKE ";
                    else
                        expr = "=";

                    break;
                case ExpressionType.GreaterThan:
                    expr = ">";
                    break;
                case ExpressionType.LessThan:
                    expr = "<";
                    break;
                case ExpressionType.GreaterThanOrEqual:
                    expr = ">=";
                    break;
                case ExpressionType.LessThanOrEqual:
                    expr = "<=";
                    break;
                case ExpressionType.NotEqual:
                    expr = "<>";
                    break;
                default:
                    // Operators with no mapping here, such as ExclusiveOr or Power, throw.
                    throw new NotSupportedException(string.Format("ExpressionType \"{0}\" wird nicht unterstützt", expressionType));
            }

            return " " + expr + " ";
        }

        /// <summary>
        /// Writes a mapped property as a bracketed, table-qualified column, so the column with name
        /// Id on table Orders gives [Orders].[Id]. A property with no mapping, or a type with no
        /// metadata, gives an empty string.
        /// </summary>
        protected override string GetDatabaseField(Type baseType, MemberInfo info)
        {
            var entityMetadata = EntityMetadataRepository.GetEntityMetaInformation(baseType);

            var columnMetadata = entityMetadata?.MappedProperties.FirstOrDefault(p => p.PropertyName == info.Name);

            if (columnMetadata != null)
            {
                return "[" + entityMetadata.TableName + "].[" + columnMetadata.Column.ColumnName + "]";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes a .NET conversion as an SQL CAST. A conversion to the nullable form of the same
        /// type, such as int to int?, writes nothing. A nullable target is otherwise cast to its
        /// underlying type.
        /// </summary>
        protected override string ParseConversion(Type originType, Type targetType,
            string formattedValue)
        {
            Type resultType = Nullable.GetUnderlyingType(targetType);

            string expr;

            if (resultType != null)
            {
                if (originType == resultType)
                {
                    return formattedValue;
                }
            }
            else
            {
                resultType = targetType;
            }

            if (resultType == typeof(int))
            {
                expr = "CAST(" + formattedValue + " AS INT)";
            }
            else if (resultType == typeof(double))
            {
                // double and decimal are both cast to MONEY, so x cast to double gives CAST(x AS
                // MONEY).
                expr = "CAST(" + formattedValue + " AS MONEY)";
            }
            else if (resultType == typeof(short))
            {
                expr = "CAST(" + formattedValue + " AS SMALLINT)";
            }
            else if (resultType == typeof(string))
            {
                // VARCHAR(MAX), since the length of the SQL text being cast (a column name, say)
                // says nothing of the length of its values.
                expr = string.Format("CAST({0} AS VARCHAR(MAX))", formattedValue);
            }
            else if (resultType == typeof(decimal))
            {
                expr = "CAST(" + formattedValue + " AS MONEY)";
            }
            else if (resultType == typeof(Guid))
            {
                expr = "CAST(" + formattedValue + " AS UNIQUEIDENTIFIER)";
            }
            else
            {
                // Targets such as long, bool or DateTime have no mapping and throw.
                throw new NotSupportedException(string.Format("Nicht unterstützte Konvertierung: {0} -> {1}", originType, resultType));
            }

            return expr;
        }

        protected override string ParseNegation(string formattedValue)
        {
            // The parentheses keep the whole operand negated: a - b gives -(a - b).
            return "-(" + formattedValue + ")";
        }

        /// <summary>
        /// Substring search. The value may appear anywhere in the column.
        /// </summary>
        protected override string ParseLike(MethodCallExpression value)
        {
            return GetLikeExpression(value, "{0} LIKE '%{1}%'");
        }

        /// <summary>
        /// Prefix search. The column must start with the value.
        /// </summary>
        protected override string ParseLikeLeft(MethodCallExpression value)
        {
            return GetLikeExpression(value, "{0} LIKE '{1}%'");
        }

        /// <summary>
        /// Suffix search. The column must end with the value.
        /// </summary>
        protected override string ParseLikeRight(MethodCallExpression value)
        {
            return GetLikeExpression(value, "{0} LIKE '%{1}'");
        }

        /// <summary>
        /// The first argument must be a member accessed directly on the lambda parameter, or the
        /// casts throw. The second argument is evaluated on the client and must yield a string.
        /// Example: a prefix search on x.Name with a%b gives [T].[Name] LIKE 'a[%]b%'.
        /// </summary>
        private string GetLikeExpression(MethodCallExpression expression,
            string likePattern)
        {
            var expValue = EvaluateExpression(expression.Arguments[1]);

            var exp = (ParameterExpression)((MemberExpression)expression.Arguments[0]).Expression;

            string dbExp = GetDatabaseField(exp.Type,
                ((MemberExpression)expression.Arguments[0]).Member);

            // An argument that cannot be evaluated without the lambda parameter is rejected here.
            if (expValue.Error)
                throw new ArgumentException(string.Format("Das angegebene Argument \"{0}\" ist ungültig!",
                    expression.Arguments[1]));

            string value = (string)expValue.Value;

            // The value is escaped both as a literal and as a LIKE pattern, so only the % signs in
            // the pattern act as wildcards. No N prefix is added.
            value = EscapeString(value, true);

            return string.Format(likePattern, dbExp, value);
        }
    }
}
