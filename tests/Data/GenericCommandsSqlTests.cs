/*
 * Asserts the exact SQL text the shared LegacyGenericCommands produces for TestEntity, so any
 * change to quoting, aliasing, spacing or column order fails these tests. SELECT lists
 * schema-qualified columns aliased to property names, WHERE clauses built from lambdas use
 * table-qualified columns, and update and delete filter on schema-qualified keys.
 */
using System.Linq;
using jalteza.Common.Data.Exceptions;
using Xunit;
using static jalteza.Tests.Data.DataLayerFixture;

namespace jalteza.Tests.Data
{
    public class GenericCommandsSqlTests
    {
        [Fact]
        public void SelectWithLambdaFilter()
        {
            // Extra is not selected, Mandant is aliased back to ClientId, and the read uses
            // WITH(ReadUncommitted).
            Assert.Equal("SELECT [dbo].[LBTest].[Id] AS [Id],[dbo].[LBTest].[Mandant] AS [ClientId],[dbo].[LBTest].[Name] AS [Name]," +
                         "[dbo].[LBTest].[Active] AS [Active],[dbo].[LBTest].[Changed] AS [Changed] FROM [LBTest] WITH(ReadUncommitted)",
                Commands.GetCachedSelectCommand(typeof(TestEntity)));
            // ClientId is compared through a CAST to INT and the bool property against -1.
            Assert.Equal("WHERE (CAST([LBTest].[Mandant] AS INT) = 1 AND [LBTest].[Active] = -1)",
                Commands.GetWhereClause<TestEntity>(e => e.ClientId == 1 && e.Active));
        }

        [Fact]
        public void InsertDrawsTheTanAndSkipsComputedColumns()
        {
            var sql = Commands.GetInsertCommand(new TestEntity());
            // The key comes from spSysTan for LBTest, and the VALUES list then reads it from
            // @NewId.
            Assert.Contains("EXEC spSysTan @Table = 'LBTest', @Mandant = @ClientId, @Increment = 1, @Tan = @NewTan OUTPUT;", sql);
            // Changed is computed and so missing from the column list.
            Assert.Contains("INSERT INTO [LBTest]([Id],[Mandant],[Name],[Active])", sql);
            Assert.Contains("VALUES ((SELECT TOP 1 Id FROM @NewId),@ClientId,@Name,@Active);", sql);
        }

        [Fact]
        public void UpdateAndDeleteFilterByKeys()
        {
            // Keys appear only in the WHERE, never in SET, and the computed Changed is not
            // written.
            Assert.Equal("UPDATE [LBTest] SET [Name]=@Name,[Active]=@Active WHERE [dbo].[LBTest].[Id]=@Id AND [dbo].[LBTest].[Mandant]=@ClientId",
                Commands.GetUpdateCommand(new TestEntity()));
            Assert.Equal("DELETE [LBTest] WHERE [dbo].[LBTest].[Id]=@Id AND [dbo].[LBTest].[Mandant]=@ClientId",
                Commands.GetDeleteCommand(typeof(TestEntity)));
        }

        [Fact]
        public void ParametersCarryLegacyFlagsAndColumns()
        {
            var metadata = MetadataRepository.GetEntityMetaInformation(typeof(TestEntity));
            var update = ParameterInfoUtilities.GetParameterInfosForUpdate(new TestEntity { Id = 7, Active = true }, metadata);
            // Values follow the column order Id, Mandant, Name, Active: the unset ClientId gives
            // (short)0, the null Name stays null and true becomes -1.
            Assert.Equal(new object[] { 7, (short)0, null, -1 }, update.Select(p => p.Value));
            Assert.All(update, p => Assert.NotNull(p.ColumnMetadata));
        }

        [Fact]
        public void EntityWithoutTableIsRefused()
        {
            var exception = Assert.Throws<EntityException>(() => Commands.GetSelectCommand(typeof(UnmappedEntity)));
            Assert.Equal(EntityException.EntityExceptionType.NoMetadata, exception.ExceptionType);
        }
    }
}
