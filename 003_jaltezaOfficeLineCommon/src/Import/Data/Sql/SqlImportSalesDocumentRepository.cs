/*
 * Mirrors the purchase repository for sales documents. The inherited import logic gets SQL text
 * that reads a sales header by @Id and its lines, additions and discounts by @OrderId. The base
 * class is given an account repository rather than a supplier repository.
 */
using System.Data.SqlClient;
using Sagede.OfficeLine.Engine;

namespace jalteza.OfficeLine.Common.Import.Data.Sql
{
    internal class SqlImportSalesDocumentRepository : ImportSalesDocumentRepository
    {
        public SqlImportSalesDocumentRepository(IOfficeLineClientContext clientContext,
                                                global::jalteza.Common.Import.Data.IImportAccountRepository importAccountRepository)
        : base(clientContext, importAccountRepository)
        {
        }

        protected override string GetCompleteDocumentDataQueryCommand()
        {
            return "SELECT * FROM LBSysImportSalesDocument WITH(ReadPast) WHERE Id = @Id";
        }

        protected override string GetDocumentPositionDataQueryCommand()
        {
            // Because of READPAST, a locked line row is left out of the result, so a document can
            // load with fewer lines than it has.
            return "SELECT * FROM LBSysImportSalesDocumentLine WITH(ReadPast) WHERE OrderId = @OrderId";
        }

        protected override string GetDocumentAdditionsDataQueryCommand()
        {
            return "SELECT * FROM LBSysImportSalesDocumentAddition WITH(ReadPast) WHERE OrderId = @OrderId";
        }

        protected override string GetDocumentDiscountDataQueryCommand()
        {
            return "SELECT * FROM LBSysImportSalesDocumentDiscount WITH(ReadPast) WHERE OrderId = @OrderId";
        }
    }
}
