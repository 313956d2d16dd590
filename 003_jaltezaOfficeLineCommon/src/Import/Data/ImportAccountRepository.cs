/*
 * Loads one import-account row into an AccountData model and marks import rows as processed,
 * leaving all SQL text to derived classes through abstract members. Get runs the subclass query on
 * the client context's DbConnection with Id and ClientId parameters, then hands the first row to
 * Map, which builds the model column by column. Both SetProcessed overloads first ask the subclass
 * whether the row is already processed, then run their update through the main device's generic
 * connection.
 */
using System;
using System.Data.Common;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;
using jalteza.Common.Import.Data;
using jalteza.Common.Import.Models;
using Sagede.OfficeLine.Data;

namespace jalteza.OfficeLine.Common.Import.Data
{
    internal abstract class ImportAccountRepository : ImportRepository, IImportAccountRepository
    {
        private readonly IOfficeLineClientContext _clientContext;

        protected ImportAccountRepository(IOfficeLineClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        /// <summary>
        /// Must return SQL that takes the Id and ClientId parameters and yields every column name
        /// Map reads, from AddressGroup through HasNetPrice.
        /// </summary>
        protected abstract string GetCompleteAccountDataQueryCommand();
        
        public AccountData Get(int id)
        {
            // The container's scope encloses the command and the reader, so it ends only after the
            // row has been mapped.
            using (new OpenConnectionContainer(_clientContext.DbConnection))
            {
                using (var command = _clientContext.DbConnection.CreateCommand())
                {
                    command.CommandText = GetCompleteAccountDataQueryCommand();

                    command.AppendInt32Parameter("Id", id);
                    command.AppendInt16Parameter("ClientId", _clientContext.ClientId);

                    // SingleRow lets the provider stop after the first row; when nothing matches,
                    // Read returns false and Get returns null rather than throwing.
                    using (var reader = command.ExecuteReader(System.Data.CommandBehavior.SingleRow))
                    {
                        return reader.Read() ? Map(reader) : null;
                    }
                }
            }
        }

        /// <summary>
        /// Columns passed to the AccountData constructor are read with GetString, all others with
        /// the GetNullable readers.
        /// </summary>
        private static AccountData Map(DbDataReader reader)
        {
            // EInvoiceCreditNote is stored as text: only the exact value "1" gives true, while
            // "0", "true" or null all give false.
            var
                accountData =
                    new AccountData(reader.GetString("AddressGroup"), reader.GetString("AccountGroup"),
                        reader.GetString("Matchcode"), reader.GetString("Name1"), reader.GetString("Street"),
                        reader.GetString("CountryCode"), reader.GetString("PostalCode"), reader.GetString("City"))
                    {
                        Id = reader.GetInt32("Id"),
                        AddressId = reader.GetNullableInt32("AddressNumber"),
                        AccountNumber = reader.GetNullableString("AccountNumber"),
                        AccountNumberPreset = reader.GetNullableString("AccountNumberPreset"),
                        Language = reader.GetNullableString("Language"),
                        EUTaxId = reader.GetNullableString("EuTaxId"),
                        Phone = reader.GetNullableString("Phone"),
                        FaxNumber = reader.GetNullableString("FaxNumber"),
                        Mobile = reader.GetNullableString("Mobile"),
                        EmailAddress = reader.GetNullableString("EmailAddress"),
                        PaymentCondition = reader.GetNullableString("PaymentCondition"),
                        IsPartialShipmentAllowed = reader.GetNullableBoolean("IsPartialShipmentAllowed"),
                        PriceList = reader.GetNullableInt32("PriceList"),
                        DiscountList = reader.GetNullableInt32("DiscountList"),
                        SalesRepresentative = reader.GetNullableString("SalesRepresentative"),
                        CurrencyCode = reader.GetNullableString("CurrencyCode"),
                        EInvoiceType = reader.GetNullableInt16("EInvoiceType"),
                        EInvoiceOutput = reader.GetNullableInt16("EInvoiceOutput"),
                        EInvoiceRoutingId = reader.GetNullableString("EInvoiceRoutingId"),
                        InvoiceTypeCH = reader.GetNullableInt16("InvoiceTypeCH"),
                        EInvoiceBank = reader.GetNullableString("EInvoiceBank"),
                        EInvoiceCustomerId = reader.GetNullableString("EInvoiceCustomerId"),
                        EInvoiceCreditNote = reader.GetNullableString("EInvoiceCreditNote") == "1"
                    };
            // PostalAddress is used directly, so the AccountData constructor has to leave it set.
            accountData.PostalAddress.Salutation = reader.GetNullableString("Salutation");
            accountData.PostalAddress.Name2 = reader.GetNullableString("Name2");
            accountData.PostalAddress.HouseNumber = reader.GetNullableString("HouseNumber");
            accountData.PostalAddress.PostalAddition = reader.GetNullableString("PostalAddition");

            // Read as a non-nullable Boolean, unlike IsPartialShipmentAllowed above.
            accountData.HasNetPrice = reader.GetBoolean("HasNetPrice");

            // User fields come from the same row through the base class helper.
            MapUserFields(reader, accountData.UserFields);

            return accountData;
        }

        /// <summary>
        /// Checked before each update, so a row already marked processed is left untouched and the
        /// values written the first time stay.
        /// </summary>
        protected abstract bool IsImportAccountProcessed(int id, IOfficeLineClientContext clientContext);
        
        public void SetProcessed(int id)
        {
            if (IsImportAccountProcessed(id, _clientContext))
                return;

            // The update uses the main device's generic connection, not DbConnection; the cast
            // throws InvalidCastException when MainDevice is not a GenericDevice.
            var command = ((GenericDevice) _clientContext.Client.MainDevice).GenericConnection.CreateSqlStringCommand();
            command.CommandText = GetSetProcessedCommand();
            command.AppendInParameter("Id", typeof (Int32), id);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The returned SQL must accept the single Id parameter.
        /// </summary>
        protected abstract string GetSetProcessedCommand();

        public void SetProcessed(int id, int usedAddressNumber, string usedAccountNumber)
        {
            if (IsImportAccountProcessed(id, _clientContext))
                return;

            var command = ((GenericDevice) _clientContext.Client.MainDevice).GenericConnection.CreateSqlStringCommand();
            command.CommandText = GetSetProcessedAndAddressAndAccountCommand();
            command.AppendInParameter("Id", typeof (Int32), id);
            command.AppendInParameter("UsedAddressNumber", typeof (Int32), usedAddressNumber);
            // The account number parameter is declared with a size of 20.
            command.AppendInParameter("UsedAccountNumber", typeof (String), 20, usedAccountNumber);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The returned SQL must accept Id, UsedAddressNumber and UsedAccountNumber.
        /// </summary>
        protected abstract string GetSetProcessedAndAddressAndAccountCommand();
    }
}
