/*
 * Supplies the SQL Server text for the import account repository. It includes a header query on
 * LBSysImportCustomer filtered by id and client, a processed check, and two updates that set the
 * processed flag, one of them also storing the address and account numbers used.
 */
namespace jalteza.OfficeLine.Common.Import.Data.Sql
{
    internal class SqlImportAccountRepository : ImportAccountRepository
    {
        public SqlImportAccountRepository(IOfficeLineClientContext clientContext)
            : base(clientContext)
        {
        }

        protected override string GetCompleteAccountDataQueryCommand()
        {
            // The ReadUncommitted hint lets this query see rows that have not been committed yet.
            return @"
SELECT *
FROM LBSysImportCustomer WITH(ReadUncommitted)
WHERE   Id = @Id
    AND Mandant = @ClientId
";
        }

        protected override bool IsImportAccountProcessed(int id, IOfficeLineClientContext clientContext)
        {
            // Matches only on Id and a nonzero SYS_Processed, without the Mandant filter that the
            // select query applies.
            return clientContext.DataContext.LookupExists("0", "LBSysImportCustomer WITH(ReadUncommitted)", $"Id = {id} AND SYS_Processed <> 0");
        }

        protected override string GetSetProcessedCommand()
        {
            return @"
UPDATE LBSysImportCustomer SET
  SYS_Processed = 1
WHERE Id = @Id
";
        }

        protected override string GetSetProcessedAndAddressAndAccountCommand()
        {
            return @"
UPDATE LBSysImportCustomer SET
  SYS_Processed = 1,
  SYS_AddressNumber = @UsedAddressNumber,
  SYS_AccountNumber = @UsedAccountNumber
WHERE Id = @Id
";
        }
    }
}
