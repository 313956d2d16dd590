/*
 * Imports one customer or supplier record into the address and account tables, creating or
 * updating each as the input asks. ImportAccount runs CreateOrUpdateAddress and then
 * CreateOrUpdateAccount in that order, because the account step reads the saved address from the
 * shared ImportProgressData. Either step stops the run by putting a failure result into
 * ImportProgressData.ErrorResult. When asked, the whole import runs inside one ADO.NET
 * transaction, which is committed only on success and rolled back otherwise. Only successful
 * customer imports are marked as processed in the import repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sagede.Core.Tools;
using Sagede.OfficeLine.Data.Entities;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Engine.Libraries.Main;
using jalteza.Common;
using jalteza.Common.Import.Data;
using jalteza.Common.Import.Models;
using jalteza.OfficeLine.Common.Documents;
using jalteza.OfficeLine.Common.Properties;
using jalteza.OfficeLine.Common.Tapi;
using Microsoft.Practices.Unity;
using AccountTypes = Sagede.OfficeLine.Shared.AccountTypes;
using jalteza.OfficeLine.Common.IO.Libraries.Main;

namespace jalteza.OfficeLine.Common.Import
{
    /// <summary>
    /// Serves both import interfaces with one implementation; every public entry point ends in
    /// ImportAccount.
    /// </summary>
    internal class AccountImport : IAccountImport, jalteza.Common.Import.Models.IAccountImport
    {
        private readonly IOfficeLineClientContext _clientContext;
        private readonly AddressLibrary _addressLibrary;
        private readonly AccountLibrary _accountLibrary;
        private readonly ITaxManager _taxManager;
        private readonly IImportAccountRepository _importAccountRepository;
        /// <summary>
        /// Supplies column metadata so that account user fields can be checked against the address
        /// and account tables before they are copied.
        /// </summary>
        private readonly VelnoMex.Data.Contracts.IColumnMetadataRepository _columnMetadataRepository;

        public AccountImport(IOfficeLineClientContext clientContext, AddressLibrary addressLibrary,
            AccountLibrary accountLibrary, ITaxManager taxManager, IImportAccountRepository importAccountRepository,
            VelnoMex.Data.Contracts.IColumnMetadataRepository columnMetadataRepository)
        {
            _clientContext = clientContext;
            _addressLibrary = addressLibrary;
            _accountLibrary = accountLibrary;
            _taxManager = taxManager;
            _importAccountRepository = importAccountRepository;
            _columnMetadataRepository = columnMetadataRepository;
        }

        public AccountImportResult ImportCustomer(AccountData accountData)
        {
            return ImportCustomer(accountData, true, true);
        }

        public AccountImportResult ImportSupplier(AccountData accountData)
        {
            return ImportAccount(accountData, AccountTypes.Creditor, true, true);
        }

        public AccountImportResult ImportCustomer(AccountData accountData, bool useTransaction,
            bool markDataAsProcessed)
        {
            return ImportAccount(accountData, AccountTypes.Debitor, useTransaction, markDataAsProcessed);
        }

        /// <summary>
        /// With useTransaction false no transaction is begun, committed or rolled back here, so the
        /// caller controls it.
        /// </summary>
        private AccountImportResult ImportAccount(AccountData accountData, AccountTypes accountType,
            bool useTransaction, bool markDataAsProcessed)
        {
            // Set only just before the success return, so an early failure return or an exception
            // leaves it false and the finally block rolls back.
            var transactionSuccessful = false;

            if (useTransaction)
                _clientContext.Client.MainDevice.ConnectionAdoNet.BeginTransaction();

            try
            {
                var progressData = new ImportProgressData(accountData);

                // Must run first: CreateOrUpdateAccount reads progressData.Address, which this
                // step sets only when saving the address succeeds.
                CreateOrUpdateAddress(progressData);
                if (progressData.ErrorResult != null)
                    return progressData.ErrorResult;

                CreateOrUpdateAccount(progressData, accountType);
                if (progressData.ErrorResult != null)
                    return progressData.ErrorResult;

                var result = AccountImportResult.CreateSuccessResult(accountData, progressData.Address.Adresse,
                    progressData.Account.Kto);

                // Suppliers are never marked, whatever markDataAsProcessed says.
                if (markDataAsProcessed && accountType == AccountTypes.Debitor)
                    MarkImportAsProcessed(result);

                transactionSuccessful = true;
                return result;
            }
            finally
            {
                // Runs on every exit, including the early returns of failure results, so a saved
                // address is rolled back when the account step fails.
                if (useTransaction)
                {
                    if (transactionSuccessful)
                        _clientContext.Client.MainDevice.ConnectionAdoNet.CommitTransaction();
                    else
                        _clientContext.Client.MainDevice.ConnectionAdoNet.RollbackTransaction();
                }
            }
        }

        private void CreateOrUpdateAddress(ImportProgressData progressData)
        {
            var accountData = progressData.AccountData;

            AdressenItem address;
            // Without an AddressId a new address is built; otherwise the existing one is loaded
            // and changed in place.
            if (!accountData.AddressId.HasValue)
            {
                address = _addressLibrary.CreateDefaultAddress();

                // set default values
                address.Erstkontakt = DateTime.Today;
                address.Sprache = accountData.Language;
                address.EMail = accountData.EmailAddress.TrimWhiteSpaceAndAsciiNull();
                address.Gruppe = accountData.AddressGroup;
            }
            else
            {
                address = _addressLibrary.GetAddress(accountData.AddressId.Value);

                if (address == null)
                {
                    progressData.ErrorResult = AccountImportResult.CreateFailureResult(
                        AccountImportResultState.AddressCreationFailed, accountData,
                        string.Format(Resources.AccountImport_AddressNotFoundError,
                            accountData.AddressId.Value));
                    return;
                }

                // && binds tighter than ||, so the stored EMail is replaced when it is empty or
                // has no "@", or when the override flag is set and the incoming address is
                // non-empty and has an "@". Example: stored "x@y" with the flag unset stays as it
                // is.
                if (string.IsNullOrEmpty(address.EMail) || !address.EMail.Contains("@")
                    || accountData.EnforceEmailAddressOverride
                    && !string.IsNullOrEmpty(accountData.EmailAddress) && accountData.EmailAddress.Contains("@"))
                    address.EMail = accountData.EmailAddress;
            }

            // Postal fields are written for new addresses always, but for existing ones only when
            // EnforcePostalAddressUpdate is set.
            if (!accountData.AddressId.HasValue || accountData.EnforcePostalAddressUpdate)
            {
                address.Anrede = accountData.PostalAddress.Salutation.TrimAndRemoveMultipleWhiteSpaces();
                address.Name1 = accountData.PostalAddress.Name1.TrimAndRemoveMultipleWhiteSpaces();
                address.Name2 = accountData.PostalAddress.Name2.TrimAndRemoveMultipleWhiteSpaces();
                address.LieferStrasse =
                    (accountData.PostalAddress.Street + " " + accountData.PostalAddress.HouseNumber)
                    .TrimAndRemoveMultipleWhiteSpaces();
                address.LieferZusatz = accountData.PostalAddress.PostalAddition.TrimAndRemoveMultipleWhiteSpaces();
                address.LieferLand = accountData.PostalAddress.CountryCode.TrimAndRemoveMultipleWhiteSpaces();
                address.LieferPLZ = accountData.PostalAddress.PostalCode.TrimAndRemoveMultipleWhiteSpaces();
                address.LieferOrt = accountData.PostalAddress.City.TrimAndRemoveMultipleWhiteSpaces()
                    .TrimAndRemoveMultipleWhiteSpaces();
                // An explicit Matchcode wins; otherwise it is built from the values just set, e.g.
                // Name1 "A" and LieferOrt "B" give "A, B".
                address.Matchcode = accountData.Matchcode ??
                                    (address.Name1 + ", " + address.LieferOrt).TrimAndRemoveMultipleWhiteSpaces();
            }

            // Phone, fax and mobile are overwritten on every import, new or existing address
            // alike.
            address.Telefon = accountData.Phone.TrimAndRemoveMultipleWhiteSpaces();
            address.Telefax = accountData.FaxNumber.TrimAndRemoveMultipleWhiteSpaces();
            address.Mobilfunk = accountData.Mobile.TrimAndRemoveMultipleWhiteSpaces();

            // Address user fields are copied unfiltered; only the account step runs them through
            // AccountImportUserFieldFilter.
            SetUserFields(accountData.UserFields, address.UserDefinedFields);

            EnsureLanguage(address);
            // Runs after EnsureLanguage so that a language taken from the client properties is
            // also cut to three characters.
            NormalizeAddressFieldLength(address);

            // A null return means the save succeeded; otherwise Item1 and Item2 are passed on into
            // the failure result.
            var errorResult = _addressLibrary.TryUpdateAddress(address);
            if (errorResult == null)
            {
                progressData.Address = address;
                return;
            }

            progressData.ErrorResult = AccountImportResult.CreateFailureResult(
                AccountImportResultState.AddressCreationFailed, accountData, errorResult.Item1, errorResult.Item2);
        }

        private static void SetUserFields(UserFields sourceUserFields, UserDefinedFieldValueCollection targetUserFields)
        {
            sourceUserFields.CopyTo(targetUserFields);
        }

        private void EnsureLanguage(AdressenItem address)
        {
            if (string.IsNullOrEmpty(address.Sprache))
            {
                address.Sprache = _clientContext.Client.PropertyManager.PropertiesAllUsers.Sprache;
            }
        }

        private static void NormalizeAddressFieldLength(AdressenItem address)
        {
            address.Sprache = address.Sprache.Left(3);

            address.EMail = address.EMail.TrimWhiteSpaceAndAsciiNull().Left(255);

            address.Gruppe = address.Gruppe.Left(10);

            address.Anrede = address.Anrede.Left(50);
            address.Name1 = address.Name1.Left(50);
            address.Name2 = address.Name2.Left(50);
            address.LieferStrasse = address.LieferStrasse.TrimWhiteSpaceAndAsciiNull().Left(64);
            address.LieferZusatz = address.LieferZusatz.Left(64);
            address.LieferLand = address.LieferLand.Left(3);
            address.LieferPLZ = address.LieferPLZ.Left(24);
            address.LieferOrt = address.LieferOrt.Left(40);
            address.Telefon = address.Telefon.TrimWhiteSpaceAndAsciiNull().Left(32);
            address.Mobilfunk = address.Mobilfunk.Left(32);
            address.Matchcode = address.Matchcode.Left(50);
        }

        /// <summary>
        /// Depends on progressData.Address being set, since both the new account's address number
        /// and the matchcode of an existing account come from it.
        /// </summary>
        private void CreateOrUpdateAccount(ImportProgressData progressData, AccountTypes accountType)
        {
            KontokorrentItem account;

            var accountData = progressData.AccountData;
            // A null AccountNumber means a new account; the explicit AccountNumberPreset is used
            // before the preset read from the client properties.
            if (accountData.AccountNumber == null)
            {
                // create new account with automatic account number from number ranges
                account = _accountLibrary.CreateDefaultAccount(
                    progressData.Address.Adresse,
                    accountType,
                    accountData.AccountNumberPreset ?? OfficeLineGetAccountNumberPreset(accountType),
                    accountData.PaymentCondition);

                if (account == null)
                {
                    progressData.ErrorResult = AccountImportResult.CreateFailureResult(
                        AccountImportResultState.AccountCreationFailed,
                        accountData, Resources.AccountImport_AccountCreationFailed);
                    return;
                }
            }
            else
            {
                // update existing account
                account = _accountLibrary.GetAccount(accountData.AccountNumber);

                if (account == null)
                {
                    progressData.ErrorResult = AccountImportResult.CreateFailureResult(
                        AccountImportResultState.AccountCreationFailed,
                        accountData, string.Format(Resources.AccountImport_AccountNotFoundError,
                            accountData.AccountNumber));
                    return;
                }

                // The address matchcode is copied first, so a non-empty Matchcode in the input
                // replaces it on the next line.
                account.Matchcode = progressData.Address.Matchcode;
            }

            // The string overload of SetIfNewValueIsNotNull is chosen here, so an empty string
            // also leaves the value untouched.
            SetIfNewValueIsNotNull(accountData.Matchcode, m => account.Matchcode = m);
            // true gives -1, false gives 0, and null leaves Teillieferungen unchanged.
            SetIfNewValueIsNotNull(accountData.IsPartialShipmentAllowed, b => account.Teillieferungen =
                b.GetValueOrDefault() ? (short)-1 : (short)0);

            // Written on every import, unlike the optional fields around it.
            account.Preiskennzeichen = !accountData.HasNetPrice;

            // Gruppe and WKz are overwritten even when the input holds null.
            account.Gruppe = accountData.AccountGroup;

            SetIfNewValueIsNotNull(accountData.PriceList, pl => account.Preisliste = pl.GetValueOrDefault());
            SetIfNewValueIsNotNull(accountData.DiscountList, dl => account.Rabattliste = dl.GetValueOrDefault());
            SetIfNewValueIsNotNull(accountData.SalesRepresentative, sr => account.Vertreter = sr);
            account.WKz = accountData.CurrencyCode;

            // Passes the saved address's LieferLand and LieferPLZ to the tax step.
            SetTaxationInformation(account, accountData.EUTaxId, accountData.EUTaxIdCanBeRemoved,
                progressData.Address.LieferLand, progressData.Address.LieferPLZ);

            SetIfNewValueIsNotNull(accountData.EInvoiceType, eType => account.ERechnungTyp = eType);
            SetIfNewValueIsNotNull(accountData.EInvoiceRoutingId, eRouting => account.LeitwegID = eRouting);
            SetIfNewValueIsNotNull(accountData.InvoiceTypeCH, invoiceTypeCh => account.RechnungTypCH = invoiceTypeCh);

            // Set through reflection by property name, so these values are skipped silently when
            // the account type has no such writable property.
            SetIfPropertyExistsAndValueNotNull(account, "ERechnungAusgabe", accountData.EInvoiceOutput);
            SetIfPropertyExistsAndValueNotNull(account, "ERechnungHausbank", accountData.EInvoiceBank);
            SetIfPropertyExistsAndValueNotNull(account, "ERechnungKundenId", accountData.EInvoiceCustomerId);
            SetIfPropertyExistsAndValueNotNull(account, "ERechnungGutschriftverfahren", accountData.EInvoiceCreditNote);

            // Fields whose column conflicts between the address and account tables are dropped and
            // logged before copying.
            SetUserFields(AccountImportUserFieldFilter.GetImportable(accountData.UserFields,
                    _columnMetadataRepository, _clientContext.EventLog), account.UserDefinedFields);

            NormalizeAccountFieldLength(account);

            // As with the address, a null return means success and a non-null tuple becomes the
            // failure result.
            var errorResult = _accountLibrary.TryUpdateAccount(account, false);
            if (errorResult == null)
            {
                progressData.Account = account;
                return;
            }

            progressData.ErrorResult = AccountImportResult.CreateFailureResult(
                AccountImportResultState.AccountCreationFailed,
                accountData, errorResult.Item1, errorResult.Item2);
        }

        /// <summary>
        /// Suppliers parse the supplier number format; all other types use the stored customer
        /// preset as it is when BelegerfassungAltNeu is 0, and parse the customer number format
        /// otherwise.
        /// </summary>
        private string OfficeLineGetAccountNumberPreset(AccountTypes accountType)
        {
            switch (accountType)
            {
                case AccountTypes.Creditor:
                    return ParsePresetFromNumberFormat(_clientContext.Client.PropertyManager.PropertiesAllUsers.FormatierungLieferant);

                default:
                    if (_clientContext.Client.PropertyManager.PropertiesAllUsers.BelegerfassungAltNeu == 0)
                    {
                        return _clientContext.Client.PropertyManager.PropertiesAllUsers.AuftragsbearbeitungPresetKundenanlage;
                    }
                    return ParsePresetFromNumberFormat(_clientContext.Client.PropertyManager.PropertiesAllUsers.FormatierungKunde);
            }
        }

        /// <summary>
        /// Returns null when auto preset is off or when PresetNewEntry is missing. Example:
        /// 'UseAutoPreset:="1" PresetNewEntry:=""' gives "*", and 'UseAutoPreset:="0"' gives null.
        /// </summary>
        internal static string ParsePresetFromNumberFormat(string numberFormatString)
        {
            if (!IsAutoPresetActive(numberFormatString))
            {
                return null;
            }

            var presetNewEntry = ParseParameterValue(numberFormatString, "PresetNewEntry");
            return presetNewEntry == String.Empty ? "*" : presetNewEntry;
        }

        private static bool IsAutoPresetActive(string numberFormatString)
        {
            // A missing UseAutoPreset parameter yields null, which is not "0", so auto preset
            // counts as active.
            return ParseParameterValue(numberFormatString, "UseAutoPreset") != "0";
        }

        private static string ParseParameterValue(string text, string parameterName)
        {
            // Matches name:="value", where the value may hold neither spaces nor quotes; group 1
            // is the value and may be empty.
            var m = System.Text.RegularExpressions.Regex.Match(text, @"\b" + parameterName + @":=""([^ ""]*)""");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>
        /// With euTaxIdCanBeSetToNull set, an empty incoming id clears the stored one; without it,
        /// an empty id leaves the stored one as it was.
        /// </summary>
        private void SetTaxationInformation(KontokorrentItem account, string euTaxId, bool euTaxIdCanBeSetToNull,
            string deliveryCountry, string deliveryPostalCode)
        {
            if (string.IsNullOrEmpty(euTaxId) && euTaxIdCanBeSetToNull)
                account.EUUStID = null;
            else
                SetIfNewValueIsNotNull(euTaxId, id => account.EUUStID = id);

            // EULand is taken from the delivery country only when the account ends up with a tax
            // id.
            if (!string.IsNullOrEmpty(account.EUUStID))
                SetIfNewValueIsNotNull(deliveryCountry, euCountry => account.EULand = euCountry);

            // Runs last and is handed the account with these values already set; its result then
            // overwrites Besteuerung, EULand and EUUStID.
            SetTaxation(account, deliveryCountry, deliveryPostalCode);
        }

        /// <summary>
        /// Treats null and empty as "no new value".
        /// </summary>
        private static void SetIfNewValueIsNotNull(string value, Action<string> setterAction)
        {
            if (!string.IsNullOrEmpty(value))
                setterAction(value);
        }

        /// <summary>
        /// Used for nullable values and non-string types; only null is skipped here.
        /// </summary>
        private static void SetIfNewValueIsNotNull<T>(T value, Action<T> setterAction)
        {
            if (value != null)
                setterAction(value);
        }

        /// <summary>
        /// Does nothing when the value is null, when the property is missing, or when it has no
        /// setter.
        /// </summary>
        private static void SetIfPropertyExistsAndValueNotNull<T>(object target, string propertyName, T value)
        {
            if (value != null)
            {
                var property = target.GetType().GetProperty(propertyName);
                if (property != null && property.CanWrite) property.SetValue(target, value);
            }
        }

        /// <summary>
        /// The tax manager's result is final for these three fields, so it replaces whatever
        /// SetTaxationInformation wrote before.
        /// </summary>
        private void SetTaxation(KontokorrentItem account, string deliveryCountry, string deliveryPostalCode)
        {
            var result = _taxManager.CalculateTaxation(deliveryCountry, deliveryPostalCode, account, false);
            account.Besteuerung = result.Taxiation;
            account.EULand = result.EuCountry;
            account.EUUStID = result.EuTaxId;
        }

        /// <summary>
        /// Caps Matchcode at 50, Gruppe at 10 and WKz at 3 characters with Left before the account
        /// is saved.
        /// </summary>
        private static void NormalizeAccountFieldLength(KontokorrentItem account)
        {
            account.Matchcode = account.Matchcode.Left(50);

            account.Gruppe = account.Gruppe.Left(10);

            account.WKz = account.WKz.Left(3);
        }

        /// <summary>
        /// Returns without marking when the imported record has no Id; an address id of null is
        /// passed as 0.
        /// </summary>
        private void MarkImportAsProcessed(AccountImportResult accountImportResult)
        {
            if (!accountImportResult.ImportedAccount.Id.HasValue)
                return;

            if (accountImportResult.ResultState == AccountImportResultState.Success)
                _importAccountRepository.SetProcessed(
                    accountImportResult.ImportedAccount.Id.Value,
                    accountImportResult.AddressId.GetValueOrDefault(),
                    accountImportResult.AccountNumber);
            else
                _importAccountRepository.SetProcessed(accountImportResult.ImportedAccount.Id.Value);
        }

        /// <summary>
        /// Carries the input, the saved address and account, and the first failure between steps; a
        /// non-null ErrorResult ends the import.
        /// </summary>
        internal class ImportProgressData
        {
            public ImportProgressData(AccountData accountData)
            {
                AccountData = accountData;
            }

            public AccountData AccountData { get; }
            public AdressenItem Address { get; set; }
            public KontokorrentItem Account { get; set; }
            public AccountImportResult ErrorResult { get; set; }
        }
    }
}
