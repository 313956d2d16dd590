/*
 * Persists shipping records through an abstract repository whose subclasses supply the SQL text
 * and the lookups for existing rows. The constructor builds one insert command and one update
 * command on the client context's connection, and every Save call reuses them, overwriting their
 * parameter values. Save first looks for an existing row by package identcode, optionally narrowed
 * by client and document, then runs the update if it finds one and the insert if not. Reads go
 * through the client context's data context and are mapped from entities to models by the mapping
 * engine.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Transactions;
using AutoMapper;
using jalteza.Common.Data.Extensions;
using jalteza.Common.Data.Shipping.Entities;
using jalteza.Common.DataAccess;
using jalteza.Common.Extensions;
using jalteza.Common.Shipping.Data;
using jalteza.Common.Shipping.Model;
using ShippingInfoModel = jalteza.Common.Shipping.Model.ShippingInfo;
using ShippingInfoEntity = jalteza.Common.Data.Shipping.Entities.ShippingInfo;

namespace jalteza.Common.Data.Shipping.Data
{
    internal abstract class ShippingInfoRepository : IShippingInfoRepository, IDisposable
    {
        private readonly IMappingEngine _mappingEngine;
        /// <summary>
        /// Created once in the constructor and cleared by Dispose, so Save must not run after
        /// disposal.
        /// </summary>
        private DbCommand _insertCommand;
        private DbCommand _updateCommand;

        /// <summary>
        /// PrepareInsertCommand and PrepareUpdateCommand call the abstract GetInsertCommand and
        /// GetUpdateCommand from here, before any derived constructor body has run, so overrides
        /// must not depend on state that a derived constructor sets.
        /// </summary>
        protected ShippingInfoRepository(IClientContext clientContext, IMappingEngine mappingEngine)
        {
            _mappingEngine = mappingEngine;
            ClientContext = clientContext;

            PrepareInsertCommand();
            PrepareUpdateCommand();
        }

        protected IClientContext ClientContext { get; }

        /// <summary>
        /// Read through ClientContext on each use, while the prepared commands stay bound to the
        /// connection returned when they were created.
        /// </summary>
        private DbConnection DbConnection => ClientContext.DbConnection;

        private void PrepareInsertCommand()
        {
            _insertCommand = DbConnection.CreateCommand();
            _insertCommand.CommandType = CommandType.Text;
            _insertCommand.CommandText = GetInsertCommand();

            AddParametersToCommand(_insertCommand);
        }

        private void PrepareUpdateCommand()
        {
            _updateCommand = DbConnection.CreateCommand();
            _updateCommand.CommandType = CommandType.Text;
            _updateCommand.CommandText = GetUpdateCommand();

            AddParametersToCommand(_updateCommand);
            // Id comes after the shared parameters, so the SQL from GetUpdateCommand carries all
            // twenty shared values plus the key of the row to change.
            _updateCommand.AppendInt32Parameter("Id");
        }

        /// <summary>
        /// The string sizes declared here match the Left lengths in SetParameterValues, for example
        /// 64 for AddressLine3 and Street and 50 for most other text. Memo is the only string
        /// declared without a size.
        /// </summary>
        private static void AddParametersToCommand(DbCommand command)
        {
            command.AppendInt16Parameter("ClientId");
            command.AppendStringParameter("PackageIdentcode", 50);
            command.AppendInt32Parameter("DocumentId");
            command.AppendStringParameter("Shipper", 50);
            command.AppendDecimalParameter("Weight");
            command.AppendDecimalParameter("ShippingCosts");
            command.AppendDecimalParameter("CashOnDeliveryAmount");
            command.AppendDateParameter("ShippingDate");
            command.AppendDateParameter("ShippingTime");
            command.AppendStringParameter("AddressLine1", 50);
            command.AppendStringParameter("AddressLine2", 50);
            command.AppendStringParameter("AddressLine3", 64);
            command.AppendStringParameter("Street", 64);
            command.AppendStringParameter("HouseNumber", 50);
            command.AppendStringParameter("Country", 50);
            command.AppendStringParameter("PostalCode", 50);
            command.AppendStringParameter("City", 50);
            command.AppendInt16Parameter("DailyClosed");
            command.AppendStringParameter("Memo");
            command.AppendStringParameter("ReturnId", 50);
        }

        protected abstract string GetInsertCommand();

        protected abstract string GetUpdateCommand();

        protected abstract int LookupAutoId(string packageIdentcode);

        protected abstract int LookupAutoId(string packageIdentcode, short clientId, int documentId);

        public IList<ShippingInfoModel> GetByDocumentId(int documentId)
        {
            // Rows are limited to the context's own ClientId as well as the document, so another
            // client's shipments for the same document number are not returned.
            var shippingInfoEntities =
                ClientContext.DataContext.GetResultList<ShippingInfoEntity>(
                    si => si.ClientId == ClientContext.ClientId && si.DocumentId == documentId);

            var shippingInfoModels = _mappingEngine.Map<IEnumerable<ShippingInfoEntity>, IEnumerable<ShippingInfoModel>>(shippingInfoEntities);

            return shippingInfoModels.ToList();
        }

        public ShippingInfoModel Get(int id)
        {
            // Unlike GetByDocumentId, this filters only by AutoId and not by ClientId.
            var shippingInfoEntity = ClientContext.DataContext.GetResult<ShippingInfoEntity>(si => si.AutoId == id);

            return shippingInfoEntity != null ? _mappingEngine.Map<ShippingInfoEntity, ShippingInfoModel>(shippingInfoEntity) : null;
        }

        public void Save(ShippingInfoModel shippingInfo)
        {
            if (shippingInfo == null)
            {
                throw new ArgumentNullException("shippingInfo");
            }

            // A null result means no matching row was found, or the model has no PackageIdentcode,
            // and either case sends the record to the insert branch.
            var foundId = TryFindPackageDataId(shippingInfo);

            if (foundId.HasValue)
            {
                // The model's Id is overwritten with the found row's id, so a caller that passes
                // an Id of its own still updates the row matched by identcode.
                shippingInfo.Id = foundId.Value;
                SetParameterValues(_updateCommand, shippingInfo);
                _updateCommand.SetParameterValue("Id", shippingInfo.Id);
                using (new OpenConnectionContainer(DbConnection))
                {
                    _updateCommand.ExecuteNonQuery();
                }
            }
            else
            {
                SetParameterValues(_insertCommand, shippingInfo);
                using (new OpenConnectionContainer(DbConnection))
                {
                    int newId;
                    // The new Id is taken only when the scalar's text parses as an int. Otherwise
                    // shippingInfo.Id keeps its previous value.
                    if (int.TryParse(_insertCommand.ExecuteScalar()?.ToString(), out newId))
                    {
                        shippingInfo.Id = newId;
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both commands. It sets only the twenty shared parameters, so the update's Id
        /// is set separately by Save.
        /// </summary>
        private static void SetParameterValues(DbCommand command, ShippingInfoModel data)
        {
            command.SetParameterValue("ClientId", data.ClientId);
            command.SetParameterValue("PackageIdentcode", data.PackageIdentcode.Left(50));
            command.SetParameterValue("DocumentId", data.DocumentId);
            command.SetParameterValue("Shipper", data.Shipper.Left(50));
            command.SetParameterValue("Weight", data.Weight);
            command.SetParameterValue("ShippingCosts", data.ShippingCosts);
            command.SetParameterValue("CashOnDeliveryAmount", data.CashOnDeliveryAmount);
            command.SetParameterValue("ShippingDate", data.ShippingDate);
            command.SetParameterValue("ShippingTime", data.ShippingTime);
            command.SetParameterValue("AddressLine1", data.AddressLine1.Left(50));
            command.SetParameterValue("AddressLine2", data.AddressLine2.Left(50));
            command.SetParameterValue("AddressLine3", data.AddressLine3.Left(64));
            command.SetParameterValue("Street", data.Street.Left(64));
            command.SetParameterValue("HouseNumber", data.HouseNumber.Left(50));
            command.SetParameterValue("Country", data.Country.Left(50));
            command.SetParameterValue("PostalCode", data.PostalCode.Left(50));
            command.SetParameterValue("City", data.City.Left(50));
            // The flag is stored as a number, with true written as -1 and false as 0.
            command.SetParameterValue("DailyClosed", data.DailyClosed ? -1 : 0);
            command.SetParameterValue("Memo", data.Memo);
            command.SetParameterValue("ReturnId", data.ReturnId.Left(50));
        }

        protected virtual int? TryFindPackageDataId(ShippingInfoModel data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (data.PackageIdentcode == null)
            {
                return null;
            }

            int foundId;
            // A ClientId of 0 or a missing DocumentId falls back to matching on the identcode
            // alone. For example, ClientId 5 with DocumentId 12 uses the three-argument lookup,
            // while ClientId 0 with DocumentId 12 ignores both values.
            if (data.ClientId == 0 || data.DocumentId == null)
            {
                foundId = LookupAutoId(data.PackageIdentcode);
            }
            else
            {
                foundId = LookupAutoId(data.PackageIdentcode, data.ClientId, data.DocumentId.Value);
            }

            // Subclasses return int.MinValue to mean not found, and it becomes null here. Any
            // other value, including 0 or a negative number, counts as a found id.
            return foundId != int.MinValue ? (int?)foundId : null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each command is set to null after disposal, so a second Dispose call skips it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_insertCommand != null)
                {
                    _insertCommand.Dispose();
                    _insertCommand = null;
                }

                if (_updateCommand != null)
                {
                    _updateCommand.Dispose();
                    _updateCommand = null;
                }
            }
        }
    }
}
