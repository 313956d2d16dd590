/*
 * Loads one imported document into a typed model shared by the sales and purchase loaders,
 * together with its lines, additions and discounts. Get drives the sequence. It reads the header
 * row first and, only if one exists, runs three more queries keyed by that header's Id to fill
 * Lines, Additions and Discounts. Derived classes supply the SQL text for each query and the
 * factories that build the type-specific objects. This class fills the common columns and the
 * USER_ fields. Each query runs in its own ReadCommitted transaction scope on the client context's
 * connection.
 */
using System;
using System.Transactions;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;
using jalteza.Common.Import.Models;
using jalteza.OfficeLine.Common.Properties;

namespace jalteza.OfficeLine.Common.Import.Data
{
    /// <summary>
    /// Generic over the document, line, discount and addition types so that one loading routine
    /// serves both the sales and the purchase document models. TDocumentAdditions must have a
    /// parameterless constructor.
    /// </summary>
    internal abstract class ImportDocumentRepository<TDocumentData, TDocumentLineData, TDocumentDiscount, TDocumentAddition, TDocumentAdditions> : ImportRepository
        where TDocumentData : DocumentData<TDocumentLineData, TDocumentDiscount, TDocumentAddition, TDocumentAdditions>
        where TDocumentLineData: DocumentLineData
        where TDocumentDiscount : DocumentDiscount
        where TDocumentAddition : DocumentAddition
        where TDocumentAdditions : DocumentAdditions<TDocumentAddition>, new()
    {
        /// <summary>
        /// Supplies the connection used by every query and the event log used when Get fails.
        /// </summary>
        private readonly IOfficeLineClientContext _clientContext;

        protected ImportDocumentRepository(IOfficeLineClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        /// <summary>
        /// Must select the header row through a parameter named Id and return the columns read in
        /// MapReaderToSalesDocument, plus any the subclass factory reads.
        /// </summary>
        protected abstract string GetCompleteDocumentDataQueryCommand();

        protected abstract TDocumentData CreateDocumentFromReader(System.Data.Common.DbDataReader reader);

        /// <summary>
        /// The line, addition and discount queries all receive the header's Id through a parameter
        /// named OrderId.
        /// </summary>
        protected abstract string GetDocumentPositionDataQueryCommand();

        /// <summary>
        /// Receives the reader positioned on the current line row, so an implementation can read
        /// extra columns of its own.
        /// </summary>
        protected abstract TDocumentLineData CreateDocumentLineData(string itemNumber, int variationId, decimal quantity, decimal unitPrice, System.Data.Common.DbDataReader reader);

        protected abstract string GetDocumentAdditionsDataQueryCommand();

        protected abstract TDocumentAddition CreateDocumentAddition(int additionId, decimal amount);

        protected abstract string GetDocumentDiscountDataQueryCommand();

        protected abstract TDocumentDiscount CreatePercentageDocumentDiscount(string description, decimal percentage);

        protected abstract TDocumentDiscount CreateAbsoluteDocumentDiscount(string description, decimal amount);

        /// <summary>
        /// Returns null both when no header row matches and when any step throws. Failures are
        /// logged with the id and not rethrown, so callers cannot tell the two cases apart. A
        /// partly filled document is never returned, because an exception in a later load skips the
        /// return.
        /// </summary>
        public TDocumentData Get(int id)
        {
            try
            {
                var document = LoadDocument(id);

                if (document == null)
                {
                    return null;
                }

                // These loads run after the header because their queries are keyed by document.Id,
                // which MapReaderToSalesDocument has just set.
                LoadDocumentPositions(document);
                LoadDocumentAdditions(document);
                LoadDocumentDiscounts(document);

                return document;
            }
            catch (Exception ex)
            {
                // Logs the id in the message and passes the exception along, then falls through to
                // the final return null.
                _clientContext.EventLog.LogError(string.Format("Belegzeile {0}", id), "Belegermittlung: " + Resources.ImportDocumentRepository_GetFailed, ex);
            }

            return null;
        }

        /// <summary>
        /// Reads at most one header row and returns null if the query yields none.
        /// </summary>
        private TDocumentData LoadDocument(int id)
        {
            TDocumentData document;

            using (new OpenConnectionContainer(_clientContext.DbConnection))
            {
                // TransactionScopeOption.Required joins an ambient transaction if one exists and
                // otherwise starts a new one. Enlisting the connection ties the command to that
                // transaction, and Complete lets the scope commit when it is disposed.
                using (var t = CreateNewReadCommittedTransactionScope())
                {
                    _clientContext.DbConnection.EnlistTransaction(Transaction.Current);

                    using (var cmd = _clientContext.DbConnection.CreateCommand())
                    {
                        cmd.CommandText = GetCompleteDocumentDataQueryCommand();

                        cmd.AppendInt32Parameter("Id", id);

                        // With SingleRow, only the first row is considered even if the query
                        // matches several.
                        using (var result = cmd.ExecuteReader(System.Data.CommandBehavior.SingleRow))
                        {
                            // Read returns false on an empty result, which gives a null document.
                            document = result.Read() ? MapReaderToSalesDocument(result) : null;
                        }
                    }

                    t.Complete();
                }
            }

            return document;
        }

        /// <summary>
        /// The subclass factory builds the object from its own columns first. The shared fields are
        /// assigned afterwards, so they replace anything the factory set for the same properties.
        /// </summary>
        private TDocumentData MapReaderToSalesDocument(System.Data.Common.DbDataReader reader)
        {
            var data = CreateDocumentFromReader(reader);

            data.Id = reader.GetInt32("Id");
            data.DocumentMatchcode = reader.GetNullableString("DocumentMatchcode");
            // .Date drops the time of day, so a value of 14:30 on some day becomes midnight of
            // that day.
            data.DocumentDate = reader.GetDateTime("DocumentDate").Date;
            data.Language = reader.GetNullableString("Language");
            data.ReferenceNumber = reader.GetNullableString("ReferenceNumber");
            data.ReferenceMark = reader.GetNullableString("ReferenceMark");
            data.ForeignCurrencyRate = reader.GetNullableDouble("ForeignCurrencyRate");
            data.CompanyCode = reader.GetNullableInt16("CompanyCode");
            data.Shipper = reader.GetNullableString("Shipper");
            data.ShippingType = reader.GetNullableString("ShippingType");
            data.Memo = reader.GetNullableString("Memo");

            // The shipping address is taken from the flat Shipping* columns of the same header
            // row.
            data.ShippingAddress.Salutation = reader.GetNullableString("ShippingSalutation");
            data.ShippingAddress.Name1 = reader.GetNullableString("ShippingName1");
            data.ShippingAddress.Name2 = reader.GetNullableString("ShippingName2");
            data.ShippingAddress.Street = reader.GetNullableString("ShippingStreet");
            data.ShippingAddress.HouseNumber = reader.GetNullableString("ShippingHouseNumber");
            data.ShippingAddress.PostalAddition = reader.GetNullableString("ShippingPostalAddition");
            data.ShippingAddress.PostalCode = reader.GetNullableString("ShippingPostalCode");
            data.ShippingAddress.City = reader.GetNullableString("ShippingCity");
            data.ShippingAddress.CountryCode = reader.GetNullableString("ShippingCountryCode");

            // Runs last, after the fixed fields, and copies every USER_-prefixed column of the
            // header row.
            MapUserFields(reader, data.UserFields);

            return data;
        }

        private void LoadDocumentPositions(TDocumentData document)
        {
            using (new OpenConnectionContainer(_clientContext.DbConnection))
            {
                using (var t = CreateNewReadCommittedTransactionScope())
                {
                    _clientContext.DbConnection.EnlistTransaction(Transaction.Current);

                    using (var cmd = _clientContext.DbConnection.CreateCommand())
                    {
                        cmd.CommandText = GetDocumentPositionDataQueryCommand();

                        // GetValueOrDefault would yield 0 for a null Id, but here Id has already
                        // been set from the header row.
                        cmd.AppendInt32Parameter("OrderId", document.Id.GetValueOrDefault());

                        // With SingleResult, only the first result set returned by the query is
                        // read.
                        using (var result = cmd.ExecuteReader(System.Data.CommandBehavior.SingleResult))
                        {
                            MapReaderToDocumentPositions(result, document);
                        }
                    }

                    t.Complete();
                }
            }
        }

        private void MapReaderToDocumentPositions(System.Data.Common.DbDataReader reader, TDocumentData document)
        {
            // Each row becomes one line, appended in the order the query returns the rows. A query
            // with no rows leaves Lines as the document factory created it.
            while (reader.Read())
            {
                var itemNumber = reader.GetString("ItemNumber");
                var variationId = reader.GetInt32("VariationId");
                var quantity = reader.GetDecimal("Quantity");
                var unitPrice = reader.GetDecimal("UnitPrice");

                // The four basic values are read before the factory call. Id, LongDescription and
                // the USER_ fields are set after it.
                var line = CreateDocumentLineData(itemNumber, variationId, quantity, unitPrice, reader);

                line.Id = reader.GetInt32("Id");
                line.LongDescription = reader.GetNullableString("LongDescription");

                // Line user fields come from the line row's own USER_ columns, separate from the
                // header's.
                MapUserFields(reader, line.UserFields);

                document.Lines.Add(line);
            }
        }

        private void LoadDocumentAdditions(TDocumentData document)
        {
            using (new OpenConnectionContainer(_clientContext.DbConnection))
            {
                using (var t = CreateNewReadCommittedTransactionScope())
                {
                    _clientContext.DbConnection.EnlistTransaction(Transaction.Current);

                    using (var cmd = _clientContext.DbConnection.CreateCommand())
                    {
                        cmd.CommandText = GetDocumentAdditionsDataQueryCommand();

                        cmd.AppendInt32Parameter("OrderId", document.Id.GetValueOrDefault());

                        using (var result = cmd.ExecuteReader(System.Data.CommandBehavior.SingleResult))
                        {
                            MapReaderToDocumentAdditions(result, document);
                        }
                    }

                    t.Complete();
                }
            }
        }

        /// <summary>
        /// Builds one addition per row from AdditionId and Amount only, appended in query order.
        /// </summary>
        private void MapReaderToDocumentAdditions(System.Data.Common.DbDataReader reader, TDocumentData document)
        {
            while (reader.Read())
            {
                var additionId = reader.GetInt32("AdditionId");
                var amount = reader.GetDecimal("Amount");

                var addition = CreateDocumentAddition(additionId, amount);

                document.Additions.Add(addition);
            }
        }

        private void LoadDocumentDiscounts(TDocumentData document)
        {
            using (new OpenConnectionContainer(_clientContext.DbConnection))
            {
                using (var t = CreateNewReadCommittedTransactionScope())
                {
                    _clientContext.DbConnection.EnlistTransaction(Transaction.Current);

                    using (var cmd = _clientContext.DbConnection.CreateCommand())
                    {
                        cmd.CommandText = GetDocumentDiscountDataQueryCommand();

                        cmd.AppendInt32Parameter("OrderId", document.Id.GetValueOrDefault());

                        using (var result = cmd.ExecuteReader(System.Data.CommandBehavior.SingleResult))
                        {
                            MapReaderToDocumentDiscounts(result, document);
                        }
                    }

                    t.Complete();
                }
            }
        }

        private void MapReaderToDocumentDiscounts(System.Data.Common.DbDataReader reader, TDocumentData document)
        {
            while (reader.Read())
            {
                // IsPercentaged decides how AmountOrPercentage is read. With true and 5 the result
                // is a 5 percent discount; with false and 5 it is an absolute amount of 5.
                var discount = reader.GetBoolean("IsPercentaged")
                    ? CreatePercentageDocumentDiscount(reader.GetString("Description"), reader.GetDecimal("AmountOrPercentage"))
                    : CreateAbsoluteDocumentDiscount(reader.GetString("Description"), reader.GetDecimal("AmountOrPercentage"));

                document.Discounts.Add(discount);
            }
        }

        /// <summary>
        /// Used by every load step. ReadCommitted sets the transaction's isolation level, though
        /// the query text itself can override it with table hints.
        /// </summary>
        private static TransactionScope CreateNewReadCommittedTransactionScope()
        {
            return new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted });
        }
    }
}
