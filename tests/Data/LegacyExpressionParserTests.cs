/*
 * Feeds lambda filters over TestEntity to the shared LegacyExpressionParser and compares the
 * produced SQL text. Cases pairs each filter with its expected output for the theory. The cases
 * cover OR and comparisons, quote doubling in Unicode literals, In, Like with wildcard escaping,
 * bools as -1 and 0, null comparisons turned into IS NULL or IS NOT NULL, and a null captured in a
 * field that folds the condition to 1 = 1.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using jalteza.Common.Data.Extensions;
using Xunit;
using static jalteza.Tests.Data.DataLayerFixture;

namespace jalteza.Tests.Data
{
    public class LegacyExpressionParserTests
    {
        /// <summary>
        /// A null held in a field, so the parser meets a member value rather than a null constant.
        /// </summary>
        private static readonly string NoName = null;

        /// <summary>
        /// Like wraps the pattern in % and escapes its own % and _ in brackets, so '5%_' becomes
        /// '%5[%][_]%'; string equality uses N'' literals while Like does not.
        /// </summary>
        public static IEnumerable<object[]> Cases() => new[]
        {
            Case(e => e.Id > 5 || e.Id <= -2, "([LBTest].[Id] > 5 OR [LBTest].[Id] <= -2)"),
            Case(e => e.Name == "O'Brien", "[LBTest].[Name] = N'O''Brien'"),
            Case(e => e.Id.In(1, 2), "[LBTest].[Id] IN (1, 2)"),
            Case(e => e.Name.In(new List<string> { "a", "b" }), "[LBTest].[Name] IN (N'a', N'b')"),
            Case(e => e.Name.Like("5%_"), "[LBTest].[Name] LIKE '%5[%][_]%'"),
            Case(e => e.Active, "[LBTest].[Active] = -1"),
            Case(e => !e.Active, "NOT ([LBTest].[Active] = -1)"),
            Case(e => e.Active == false, "[LBTest].[Active] = 0"),
            Case(e => e.Name == NoName, "[LBTest].[Name] IS NULL"),
            Case(e => null != e.Changed, "[LBTest].[Changed] IS NOT NULL"),
            Case(e => NoName == null || e.Name == NoName, "1 = 1")
        };

        /// <summary>
        /// Takes the lambda as an expression tree, not a delegate, so the parser can walk it.
        /// </summary>
        private static object[] Case(Expression<Func<TestEntity, bool>> filter, string sql) => new object[] { filter, sql };

        [Theory]
        [MemberData(nameof(Cases))]
        public void TranslatesLambdaToSql(Expression<Func<TestEntity, bool>> filter, string sql)
        {
            Assert.Equal(sql, Parser.ParseExpression(filter));
        }

        [Fact]
        public void UnmappedPropertyIsRejected()
        {
            // Extra is NotMapped, so the parser refuses to translate it.
            Assert.Throws<NotSupportedException>(() => Parser.ParseExpression<TestEntity>(e => e.Extra == "x"));
        }
    }
}
