/*
 * Sales variant of the document loader, which builds sales headers, lines, additions and discounts
 * from the rows the base class reads. It also records processing results in the sales import
 * tables. While the header is built, the customer is loaded through the account repository using
 * the CustomerId column. The invoice address is then copied from that customer's postal address
 * rather than read from the header row. Lines are built from the four basic values only, with no
 * extra columns.
 */
using System.Data.Common;
using jalteza.Common.DataAccess.Extensions;
using jalteza.Common.Import.Data;
using jalteza.Common.Import.Models;

namespace jalteza.OfficeLine.Common.Import.Data
{
    internal abstract class ImportSalesDocumentRepository : ImportDocumentRepository<SalesDocumentData, SalesDocumentLineData, SalesDocumentDiscount, SalesDocumentAddition, SalesDocumentAdditions>, IImportSalesDocumentRepository
    {
        /// <summary>
        /// Needed here for the generic connection that the update methods use.
        /// </summary>
        private readonly IOfficeLineClientContext _clientContext;
        private readonly IImportAccountRepository _importAccountRepository;

        protected ImportSalesDocumentRepository(IOfficeLineClientContext clientContext, IImportAccountRepository importAccountRepository)
            : base(clientContext)
        {
            _clientContext = clientContext;
            _importAccountRepository = importAccountRepository;
        }

        /// <summary>
        /// Flags the sales import header as processed and stores the ids of the created document
        /// and business case. The integers are formatted directly into the SQL text.
        /// </summary>
        public void SetDocumentProcessed(int id, int documentId, int businessCaseId)
        {
            _clientContext.Client.MainDevice.GenericConnection
                .ExecuteNonQuery($@"
UPDATE LBSysImportSalesDocument SET
  SYS_Processed = 1,
  SYS_DocumentId = {documentId},
  SYS_BusinessCaseId = {businessCaseId}
WHERE Id = {id}
");
        }

        /// <summary>
        /// Links an import line row to the document line that was created from it.
        /// </summary>
        public void SetLineDocumentLineId(int id, int lineId)
        {
            _clientContext.Client.MainDevice.GenericConnection
                .ExecuteNonQuery($@"
UPDATE LBSysImportSalesDocumentLine SET
  SYS_LineId = {lineId}
WHERE Id = {id}
");
        }

        protected override SalesDocumentData CreateDocumentFromReader(DbDataReader reader)
        {
            // IsPlatformSale, HasNetPrice and UseStandardShippingCosts are read with GetBoolean,
            // unlike the nullable string columns read with GetNullableString.
            var data = new SalesDocumentData(reader.GetString("DocumentType"),
                    _importAccountRepository.Get(reader.GetInt32("CustomerId")),
                    reader.GetString("CurrencyCode"),
                    reader.GetNullableString("PaymentCondition"),
                    reader.GetBoolean("IsPlatformSale"))
                    {
                        CustomerGroup = reader.GetNullableString("CustomerGroup"),
                        InvoiceRecipient = reader.GetNullableString("InvoiceRecipient"),
                        HasNetPrice = reader.GetBoolean("HasNetPrice"),
                        UseStandardShippingCosts = reader.GetBoolean("UseStandardShippingCosts")
                    };

            // Copies each field of the invoice address from data.Customer.PostalAddress. Any
            // exception here reaches the catch in the base Get, which logs it and returns null.
            data.InvoiceAddress.Salutation = data.Customer.PostalAddress.Salutation;
            data.InvoiceAddress.Name1 = data.Customer.PostalAddress.Name1;
            data.InvoiceAddress.Name2 = data.Customer.PostalAddress.Name2;
            data.InvoiceAddress.Street = data.Customer.PostalAddress.Street;
            data.InvoiceAddress.HouseNumber = data.Customer.PostalAddress.HouseNumber;
            data.InvoiceAddress.PostalAddition = data.Customer.PostalAddress.PostalAddition;
            data.InvoiceAddress.PostalCode = data.Customer.PostalAddress.PostalCode;
            data.InvoiceAddress.City = data.Customer.PostalAddress.City;
            data.InvoiceAddress.CountryCode = data.Customer.PostalAddress.CountryCode;

            return data;
        }

        protected override SalesDocumentLineData CreateDocumentLineData(string itemNumber, int variationId, decimal quantity, decimal unitPrice, DbDataReader reader)
        {
            // The reader is not used, so sales lines carry only the values passed in plus what the
            // base class sets afterwards.
            return new SalesDocumentLineData(itemNumber, variationId, quantity, unitPrice);
        }

        protected override SalesDocumentAddition CreateDocumentAddition(int additionId, decimal amount)
        {
            return new SalesDocumentAddition(additionId, amount);
        }

        protected override SalesDocumentDiscount CreatePercentageDocumentDiscount(string description, decimal percentage)
        {
            return SalesDocumentDiscount.GetPercentagedDiscount(description, percentage);
        }

        protected override SalesDocumentDiscount CreateAbsoluteDocumentDiscount(string description, decimal amount)
        {
            return SalesDocumentDiscount.GetAbsoluteDiscount(description, amount);
        }
    }
}
