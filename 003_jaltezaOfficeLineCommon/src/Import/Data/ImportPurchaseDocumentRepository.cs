/*
 * Purchase variant of the document loader, which supplies factories that build purchase headers,
 * lines, additions and discounts from the rows the base class reads. It also writes processing
 * results back into the purchase import tables. While the header is built, the SupplierId column
 * is resolved to an account number through the supplier repository.
 */
using System.Data.Common;
using jalteza.Common.DataAccess.Extensions;
using jalteza.Common.Import.Data;
using jalteza.Common.Import.Models;

namespace jalteza.OfficeLine.Common.Import.Data
{
    internal abstract class ImportPurchaseDocumentRepository : ImportDocumentRepository<PurchaseDocumentData, PurchaseDocumentLineData, PurchaseDocumentDiscount, PurchaseDocumentAddition, PurchaseDocumentAdditions>, IImportPurchaseDocumentRepository
    {
        /// <summary>
        /// Kept alongside the base class's private copy because the update methods need the
        /// client's generic connection.
        /// </summary>
        private readonly IOfficeLineClientContext _clientContext;
        private readonly IImportSupplierRepository _importSupplierRepository;

        protected ImportPurchaseDocumentRepository(IOfficeLineClientContext clientContext, IImportSupplierRepository importSupplierRepository)
            : base(clientContext)
        {
            _clientContext = clientContext;
            _importSupplierRepository = importSupplierRepository;
        }

        /// <summary>
        /// Marks the import header row as processed and stores the ids of the created document and
        /// business case. The integers are formatted straight into the SQL text.
        /// </summary>
        public void SetDocumentProcessed(int id, int documentId, int businessCaseId)
        {
            _clientContext.Client.MainDevice.GenericConnection
                .ExecuteNonQuery($@"
UPDATE LBSysImportPurchaseDocument SET
  SYS_Processed = 1,
  SYS_DocumentId = {documentId},
  SYS_BusinessCaseId = {businessCaseId}
WHERE Id = {id}
");
        }

        /// <summary>
        /// Stores the id of the created document line on the matching import line row.
        /// </summary>
        public void SetLineDocumentLineId(int id, int lineId)
        {
            _clientContext.Client.MainDevice.GenericConnection
                .ExecuteNonQuery($@"
UPDATE LBSysImportPurchaseDocumentLine SET
  SYS_LineId = {lineId}
WHERE Id = {id}
");
        }

        protected override PurchaseDocumentData CreateDocumentFromReader(DbDataReader reader)
        {
            // The supplier account number is null when the supplier repository finds no matching
            // supplier.
            return new PurchaseDocumentData(reader.GetString("DocumentType"),
                    _importSupplierRepository.GetAccountNumber(reader.GetInt32("SupplierId")),
                    reader.GetString("CurrencyCode"),
                    reader.GetNullableString("PaymentCondition"))
                    {
                        // The header delivery date may be null, whereas each line's DeliveryDate
                        // is read as a non-null date.
                        DeliveryDate = reader.GetNullableDateTime("DeliveryDate")
                    };
        }

        protected override PurchaseDocumentLineData CreateDocumentLineData(string itemNumber, int variationId, decimal quantity, decimal unitPrice, DbDataReader reader)
        {
            return new PurchaseDocumentLineData(itemNumber, variationId, quantity, unitPrice)
                    {
                        DeliveryDate = reader.GetDateTime("DeliveryDate")
                    };
        }

        protected override PurchaseDocumentAddition CreateDocumentAddition(int additionId, decimal amount)
        {
            return new PurchaseDocumentAddition(additionId, amount);
        }

        protected override PurchaseDocumentDiscount CreatePercentageDocumentDiscount(string description, decimal percentage)
        {
            return PurchaseDocumentDiscount.GetPercentagedDiscount(description, percentage);
        }

        protected override PurchaseDocumentDiscount CreateAbsoluteDocumentDiscount(string description, decimal amount)
        {
            return PurchaseDocumentDiscount.GetAbsoluteDiscount(description, amount);
        }
    }
}
