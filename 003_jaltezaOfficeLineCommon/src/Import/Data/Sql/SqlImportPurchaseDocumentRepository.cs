/*
 * Supplies the SQL Server query text that the inherited purchase-document import logic runs. One
 * query reads the document header by @Id, and three read its lines, additions and discounts by
 * @OrderId. Each query returns every column of its table and uses the READPAST hint, so rows
 * locked by another transaction are skipped instead of waited on.
 */
using System.Data.SqlClient;
using Sagede.OfficeLine.Engine;

namespace jalteza.OfficeLine.Common.Import.Data.Sql
{
    internal class SqlImportPurchaseDocumentRepository : ImportPurchaseDocumentRepository
    {
        public SqlImportPurchaseDocumentRepository(IOfficeLineClientContext clientContext,
                                                   global::jalteza.Common.Import.Data.IImportSupplierRepository importSupplierRepository)
        : base(clientContext, importSupplierRepository)
        {
        }

        protected override string GetCompleteDocumentDataQueryCommand()
        {
            // A header row that is locked at read time yields no row here rather than blocking the
            // import.
            return "SELECT * FROM LBSysImportPurchaseDocument WITH(ReadPast) WHERE Id = @Id";
        }

        protected override string GetDocumentPositionDataQueryCommand()
        {
            return "SELECT * FROM LBSysImportPurchaseDocumentLine WITH(ReadPast) WHERE OrderId = @OrderId";
        }

        protected override string GetDocumentAdditionsDataQueryCommand()
        {
            return "SELECT * FROM LBSysImportPurchaseDocumentAddition WITH(ReadPast) WHERE OrderId = @OrderId";
        }

        protected override string GetDocumentDiscountDataQueryCommand()
        {
            return "SELECT * FROM LBSysImportPurchaseDocumentDiscount WITH(ReadPast) WHERE OrderId = @OrderId";
        }
    }
}
