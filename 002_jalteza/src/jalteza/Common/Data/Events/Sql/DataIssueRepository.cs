/*
 * SQL Server dialect of the data-issue repository: it passes the "@" parameter prefix to the base
 * class and builds the command text the base class runs. Each builder takes the number of internal
 * reference key parts and emits one indexed parameter reference, join or insert per part. This
 * keeps the text in line with the per-part values the base class binds. Parameter names come from
 * the base class's shared DatabaseParameter fields, so the SQL text and the bound values use the
 * same names.
 */
using System;
using System.Linq;
using jalteza.Common.DataAccess;
using jalteza.Common.Events.Data;
using jalteza.Common.Mapping;
using AutoMapper;

namespace jalteza.Common.Data.Events.Sql
{
    internal class DataIssueRepository : Events.DataIssueRepository
    {
        private const string DialectParameterNamePrefix = "@";

        public DataIssueRepository(
            IClientContext clientContext, 
            IMappingEngine mappingEngine)
            : base(clientContext, mappingEngine, DialectParameterNamePrefix)
        {
        }

        protected override string GetUpdateOrInsertCommand(int internalReferencePartsCount)
        {
            // Upserts in one batch: it UPDATEs by client, module, internal category and serialized
            // key, and if no row matched it INSERTs the issue and its key-part rows. Category is
            // written only on insert, and UpdateCount stops at int.MaxValue instead of
            // overflowing.
            return $@"
UPDATE LBSysDataIssues SET
    ReferenceType = {ReferenceTypeParameter.SqlName},
    Reference = {ReferenceParameter.SqlName},
    Description = {DescriptionParameter.SqlName},
    LastUpdateDate = {NowParameter.SqlName},
    UpdateCount = IIF(UpdateCount >= {int.MaxValue}, UpdateCount, UpdateCount + 1),
    Severity = {SeverityParameter.SqlName}
WHERE   ClientId = {ClientIdParameter.SqlName}
    AND ModuleId = {ModuleIdParameter.SqlName}
    AND InternalCategory = {InternalCategoryParameter.SqlName}
    AND InternalReferenceKey = {InternalReferenceKeyParameter.SqlName}

IF @@ROWCOUNT = 0
BEGIN
    INSERT INTO LBSysDataIssues(ClientId, ModuleId, InternalCategory, InternalReferenceKey, Category, ReferenceType, Reference, Description, CreationDate, LastUpdateDate, Severity)
    VALUES ({ClientIdParameter.SqlName}, {ModuleIdParameter.SqlName}, {InternalCategoryParameter.SqlName}, {InternalReferenceKeyParameter.SqlName}, {CategoryParameter.SqlName}, {ReferenceTypeParameter.SqlName}, {ReferenceParameter.SqlName}, {DescriptionParameter.SqlName}, {NowParameter.SqlName}, {NowParameter.SqlName}, {SeverityParameter.SqlName})
    {GetReferencePartsInserts(internalReferencePartsCount)}
END
";
        }

        private string GetReferencePartsInserts(int referencePartsCount)
        {
            return ConcatStringsForReferenceParts(referencePartsCount, i => $@"
INSERT INTO LBSysDataIssuesParts ([ClientId], [ModuleId], [InternalCategory], [InternalReferenceKey], [KeyPart])
VALUES ({ClientIdParameter.SqlName}, {ModuleIdParameter.SqlName}, {InternalCategoryParameter.SqlName}, {InternalReferenceKeyParameter.SqlName}, {InternalReferenceKeyParameter.SqlNameWithIndex(i)})
");
        }

        protected override string GetDeleteCommand(int internalReferencePartsCount)
        {
            // Each part adds an aliased join to LBSysDataIssuesParts and a KeyPart condition.
            // Parts A and B therefore delete only issues with part rows for both A and B; with
            // zero parts only client and module are matched.
            return $@"
DELETE LBSysDataIssues
FROM LBSysDataIssues WITH(ReadUncommitted)
{GetReferencePartsJoins(internalReferencePartsCount)}
WHERE   LBSysDataIssues.ClientId = {ClientIdParameter.SqlName}
    AND LBSysDataIssues.ModuleId = {ModuleIdParameter.SqlName}
{GetReferencePartsConditions(internalReferencePartsCount)}
";
        }

        private static string GetReferencePartsJoins(int referencePartsCount)
        {
            string PartsJoin(int i)
            {
                return $@"INNER JOIN LBSysDataIssuesParts AS LBSysDataIssuesParts{i} WITH(ReadUncommitted)
    ON  LBSysDataIssuesParts{i}.ClientId = LBSysDataIssues.ClientId
    AND LBSysDataIssuesParts{i}.ModuleId = LBSysDataIssues.ModuleId
    AND LBSysDataIssuesParts{i}.InternalCategory = LBSysDataIssues.InternalCategory
    AND LBSysDataIssuesParts{i}.InternalReferenceKey = LBSysDataIssues.InternalReferenceKey
";
            }

            return ConcatStringsForReferenceParts(referencePartsCount, PartsJoin);
        }

        private string GetReferencePartsConditions(int referencePartsCount)
        {
            return ConcatStringsForReferenceParts(referencePartsCount, i => $@"    AND LBSysDataIssuesParts{i}.KeyPart = {InternalReferenceKeyParameter.SqlNameWithIndex(i)}
");
        }

        protected override string GetDeleteWithCategoryCommand(int internalReferencePartsCount)
        {
            // The category condition is appended after the delete text, whose WHERE clause ends
            // with the part conditions, so it extends that WHERE with AND.
            return $@"{GetDeleteCommand(internalReferencePartsCount)}    AND LBSysDataIssues.InternalCategory = {InternalCategoryParameter.SqlName}";
        }

        private static string ConcatStringsForReferenceParts(int referencePartsCount, Func<int, string> partStringFunc)
        {
            // A count of 0 gives an empty string, adding no joins, conditions or part inserts.
            var stringParts = Enumerable.Range(0, referencePartsCount).Select(i => partStringFunc(i));

            return string.Join(string.Empty, stringParts);
        }
    }
}
