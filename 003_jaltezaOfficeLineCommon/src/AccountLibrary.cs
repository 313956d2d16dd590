/*
 * Finds, creates and saves current accounts for the client in the context. To create an account,
 * it fills a new item from the address, the payment condition and the taxation rules. It then
 * waits for an exclusive per-client "Kontokorrent" semaphore, generates a free account number and
 * saves the account while holding the lock. Account numbers are a preset prefix plus a zero-padded
 * suffix. The search starts at the last used suffix for each preset and length, taken from an
 * in-memory cache or else from a repository, and skips occupied and logged suffixes. Failures are
 * written to the event log and reported as null or false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;
using jalteza.OfficeLine.Common.Client;
using jalteza.OfficeLine.Common.Data;
using jalteza.OfficeLine.Common.Documents;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Data.Entities.Main;

namespace jalteza.OfficeLine.Common
{
    [ComVisible(false)]
    public class AccountLibrary : IDisposable
    {
        /// <summary>
        /// Supplies the client id, entity access, the database connection, the multi-user service
        /// and the event log used by every method here.
        /// </summary>
        private readonly IOfficeLineClientContext _clientContext;

        private const string EventlogSource = "AccountLibrary";
        private readonly ICustomerRepository _customerRepository;
        private readonly IClientDetailsProvider _clientDetailsProvider;
        private readonly ILastCreatedKtoSuffixRepository _lastCreatedKtoSuffixRepository;

        /// <summary>
        /// Resolves the three repositories from the client context's container and passes them to
        /// the injection constructor.
        /// </summary>
        public AccountLibrary(IOfficeLineClientContext clientContext)
            : this(clientContext,
                clientContext.IocContainer.Resolve<ICustomerRepository>(),
                clientContext.IocContainer.Resolve<IClientDetailsProvider>(),
                clientContext.IocContainer.Resolve<ILastCreatedKtoSuffixRepository>())
        {
        }

        // cache last created suffix for each preset
        private readonly Dictionary<Tuple<string, int>, long> _lastCreatedSuffix = new Dictionary<Tuple<string, int>, long>();


        [InjectionConstructor]
        public AccountLibrary(IOfficeLineClientContext clientContext, ICustomerRepository customerRepository, IClientDetailsProvider clientDetailsProvider, ILastCreatedKtoSuffixRepository lastCreatedKtoSuffixRepository)
        {
            // Only the client context is checked; the repositories may be null and would fail only
            // when first used.
            if (clientContext == null)
                throw new ArgumentNullException(nameof(clientContext));

            _clientContext = clientContext;
            _customerRepository = customerRepository;
            _clientDetailsProvider = clientDetailsProvider;
            _lastCreatedKtoSuffixRepository = lastCreatedKtoSuffixRepository;
        }

        #region AccountHolder

        public KontokorrentItem GetAccount(string accountId)
        {
            if (accountId == null)
                throw new ArgumentNullException(nameof(accountId));

            return _clientContext.Client.MainDevice.Entities.Kontokorrent.GetItem(accountId, _clientContext.ClientId);
        }

        public List<string> GetAccountList(int addressId)
        {
            return GetAccountList(addressId, AccountTypes.None);
        }

        /// <summary>
        /// With AccountTypes.None all accounts of the address for this client are returned;
        /// otherwise only accounts of kind D (Debitor) or K. The list is empty when nothing
        /// matches.
        /// </summary>
        public List<string> GetAccountList(int addressId, AccountTypes accountType)
        {
            var accountList = new List<string>();

            // Opens the shared connection for the duration of the query.
            using (new OpenConnectionContainer(_clientContext.DbConnection))
            {
                using (var command = _clientContext.DbConnection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"
SELECT Kto
FROM KHKKontokorrent WITH(READUNCOMMITTED)
WHERE   Mandant = @Mandant
    AND Adresse = @AddressId
";
                    if (accountType != AccountTypes.None)
                    {
                        // The filter is added only for a concrete type, while the parameter below
                        // is always appended.
                        command.CommandText += "    AND KtoArt = @AccountType";
                    }

                    command.AppendInt16Parameter("Mandant", _clientContext.ClientId);
                    command.AppendInt32Parameter("AddressId", addressId);
                    command.AppendAnsiStringParameter("AccountType", 1, accountType == AccountTypes.Debitor ? "D" : "K");

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            accountList.Add(reader.GetString("Kto"));
                        }
                    }
                }
            }

            return accountList;
        }

        #region Taxation

        /// <summary>
        /// Derives the taxation type from the delivery country of the account's address. If that
        /// country equals the client's own country code, the result is home country. If it is
        /// listed in KHKLieferschwellen for the client, or is EL, the result is EU. Anything else
        /// becomes export.
        /// </summary>
        private void SetTaxation(KontokorrentItem account)
        {
            var countryDestination = _clientContext.Client.MainDevice.Entities.Adressen.GetItem(account.AdresseValue, _clientContext.ClientId).LieferLand;
            var countryDelivery = countryDestination;


            if (countryDestination == _clientContext.Client.PropertyManager.PropertiesAllUsers.Laenderkennzeichen)
            {
                account.Besteuerung = (short)TaxationType.HomeCountry;
                return;
            }

            // Greece is checked under the code EL when the client's delivery-threshold table uses
            // that code. For example, "GR" with an EL row becomes "EL" and then takes the EU
            // branch.
            if ((countryDelivery == "GR") && _clientContext.DataContext.LookupExists("Land", "KHKLieferschwellen", $"Mandant={_clientContext.ClientId} AND Land='EL'"))
            {
                countryDelivery = "EL";
            }

            // EL is accepted without a lookup. Other codes have single quotes doubled because the
            // value is placed into the filter text as a literal.
            if ((countryDelivery == "EL") || _clientContext.DataContext.LookupExists("Land", "KHKLieferschwellen", $"Mandant={_clientContext.ClientId} AND Land='{countryDelivery?.Replace("'", "''")}'"))
            {
                // An existing EU-with-VAT-number setting is kept, and EULand is then left
                // unchanged.
                if (account.Besteuerung == (short)TaxationType.EuWithVatNumber)
                    return;

                account.Besteuerung = (short)TaxationType.EuWithoutVatNumber;
                account.EULand = countryDelivery;
                return;
            }

            account.Besteuerung = (short)TaxationType.Export;
        }

        /// <summary>
        /// Copies the payment terms of the named condition onto the account. A null name or an
        /// unknown condition leaves the account untouched.
        /// </summary>
        public void SetPaymentCondition(KontokorrentItem account, string paymentCondition)
        {
            if (paymentCondition == null)
            {
                return;
            }

            var zkItem = _clientContext.Client.MainDevice.Entities.Zahlungskonditionen.GetItem(paymentCondition);
            if (zkItem == null)
            {
                return;
            }

            account.Zahlungskond = zkItem.Zahlungskond;
            account.Inkassoart = zkItem.Inkassoart;
            account.Nettobedingung = zkItem.Nettobedingung;
            account.Skontobedingung1 = zkItem.Skontobedingung1;
            account.Skontobedingung2 = zkItem.Skontobedingung2;
            account.Skontoprozent1 = zkItem.Skontoprozent1;
            account.Skontoprozent2 = zkItem.Skontoprozent2;
        }

        #endregion

        public KontokorrentItem CreateDefaultAccount(int addressId, AccountTypes accountType, string presetAutomaticCustomerCreation)
        {
            return CreateDefaultAccount(addressId, accountType, presetAutomaticCustomerCreation, null);
        }

        /// <summary>
        /// The account is built in memory first; it is only saved after a number has been obtained
        /// under the semaphore. It returns the saved account, or null for AccountTypes.None, when
        /// no number is available, on a save error or on any exception.
        /// </summary>
        public KontokorrentItem CreateDefaultAccount(int addressId, AccountTypes accountType, string presetAutomaticCustomerCreation, string paymentCondition)
        {
            if (accountType == AccountTypes.None)
                return null;

            var account = _clientContext.Client.MainDevice.Entities.Kontokorrent.CreateItem();
            account.Mandant = _clientContext.ClientId;
            account.KtoArt = accountType == AccountTypes.Debitor ? "D" : "K";
            account.Adresse = addressId;
            account.KtoTyp = 0;
            account.Sammelkto = 0;

            // Fails with an exception, caught below, only if the address lookup returns null.
            account.Matchcode = _clientContext.Client.MainDevice.Entities.Adressen.GetItem(addressId, _clientContext.ClientId).Matchcode;
            account.WKz = _clientContext.Client.WaehrungsManager.GetEigenwaehrung(-1).Wkz;
            SetPaymentCondition(account, paymentCondition);
            SetTaxation(account);

            try
            {
                var clientIdString = _clientContext.ClientId.ToString();

                DebugLogging(nameof(CreateDefaultAccount), account, account.Adresse, string.Format(Properties.Resources.AccountLibraryCreateDefaultAccountState_AquireSemaphoreDebugMessage, "Kontokorrent." + clientIdString));

                // The exclusive lock per client serialises number generation and saving across
                // users, so two sessions cannot pick and save the same free suffix.
                var semaphore = _clientContext.Client.MultiUserServiceMain.AquireSemaphore("Kontokorrent", clientIdString, Sagede.Core.MultiUser.SemaphoreLockMode.Exclusive);
                int semaphoreFailedOccurredCount = 0;
                var stopwatch = System.Diagnostics.Stopwatch.StartNew();

                // Retries until the lock is obtained, with no upper limit. The debug message is
                // written about once per elapsed second, at 0, 1, 2 … seconds, because the counter
                // must be exceeded by the elapsed time before the next log.
                while (semaphore.Failed)
                {
                    if (stopwatch.Elapsed.TotalSeconds > semaphoreFailedOccurredCount)
                    {
                        semaphoreFailedOccurredCount++;

                        DebugLogging(nameof(CreateDefaultAccount), account, account.Adresse, string.Format(Properties.Resources.AccountLibraryCreateDefaultAccountState_SemaphoreFailedDebugMessage, "Kontokorrent." + clientIdString));
                    }

                    semaphore = _clientContext.Client.MultiUserServiceMain.AquireSemaphore("Kontokorrent", clientIdString, Sagede.Core.MultiUser.SemaphoreLockMode.Exclusive);
                }

                if (!semaphore.Failed)
                {
                    stopwatch.Stop();

                    DebugLogging(nameof(CreateDefaultAccount), account, account.Adresse, string.Format(Properties.Resources.AccountLibraryCreateDefaultAccountState_SemaphoreSuccessDebugMessage, "Kontokorrent." + clientIdString));

                    // Disposing the semaphore releases the lock when leaving, including the early
                    // returns inside.
                    using (semaphore)
                    {
                        account.Kto = GetNewKontokorrentId(accountType, presetAutomaticCustomerCreation);
                        if (!string.IsNullOrEmpty(account.Kto))
                        {

                            // Taxation is recomputed before saving, so the earlier SetTaxation
                            // result is applied again.
                            var createAccountError = TryUpdateAccount(account, true);
                            if (createAccountError == null)
                            {
                                return account;
                            }

                            _clientContext.EventLog.LogError(EventlogSource, nameof(CreateDefaultAccount), createAccountError.Item1, createAccountError.Item2);
                            return null;
                        }
                    }

                    // Reached only when no account number could be generated; the method then
                    // returns null.
                    DebugLogging(nameof(CreateDefaultAccount), account, account.Adresse, string.Format(Properties.Resources.AccountLibraryCreateDefaultAccountState_SemaphoreDisposedDebugMessage, "Kontokorrent." + clientIdString));
                }
            }
            catch (Exception ex)
            {
                _clientContext.EventLog.LogError(EventlogSource, nameof(CreateDefaultAccount), ex);
            }

            return null;
        }

        private void DebugLogging(string source, object reference, int? referenceId, string stateMessage)
        {
            _clientContext.EventLog.LogDebug(source, $"{reference.GetType().Name}: {referenceId}", $"Status: {stateMessage}.");
        }

        /// <summary>
        /// Recomputes taxation before saving.
        /// </summary>
        public bool UpdateAccount(KontokorrentItem account)
        {
            return UpdateAccount(account, true);
        }

        public bool UpdateAccount(KontokorrentItem account, bool updateTaxation)
        {
            var error = TryUpdateAccount(account, updateTaxation);
            if (error == null)
            {
                return true;
            }

            _clientContext.EventLog.LogError(EventlogSource, nameof(UpdateAccount), error.Item1, error.Item2);
            return false;
        }

        /// <summary>
        /// Returns null on success. On failure it returns a message with the failure reason name,
        /// plus the exception text on a new line when present, and the exception. The inner
        /// exception is preferred over the outer one.
        /// </summary>
        protected internal virtual Tuple<string, Exception> TryUpdateAccount(KontokorrentItem account, bool updateTaxation)
        {
            if (account == null)
                throw new ArgumentNullException(nameof(account));

            if (updateTaxation)
            {
                SetTaxation(account);
            }

            var result = account.TrySave();

            if (result.IsSucceeded)
                return null;

            var reasonForFailure = Enum.GetName(typeof(DataAccessReasonForFailure), result.ReasonForFailure);
            var exception = result.ExceptionOccurred?.InnerException ?? result.ExceptionOccurred;

            return Tuple.Create(string.Format(Properties.Resources.AccountLibraryCreateAccountError, reasonForFailure + (exception == null ? string.Empty : "\r\n" + exception.Message)), exception);
        }

        /// <summary>
        /// Returns the next free account number for the preset, or null when the type is None, the
        /// preset is empty, the format is incomplete or the preset is invalid. It also returns null
        /// when every candidate range is full. The chosen suffix is stored as the last used one
        /// before returning.
        /// </summary>
        public string GetNewKontokorrentId(AccountTypes accountType, String presetAutomaticCustomerCreation)
        {
            if (accountType == AccountTypes.None)
                return null;

            if (string.IsNullOrEmpty(presetAutomaticCustomerCreation))
            {
                //we don't need a error message here, because this method is executed according to user settings. otherwise the user 
                // would get an error message, if the automatic customer creation is switched off.
                return null;
            }

            var accountFormat = _clientDetailsProvider.GetClientAccountFormat(accountType);

            if (accountFormat.Mask == null || accountFormat.Presets == null)
            {
                //should not happen - it should be validated by the client details provider
                _clientContext.EventLog.LogError(EventlogSource, nameof(GetNewKontokorrentId), string.Format(CultureInfo.InvariantCulture, Properties.Resources.AccountLibraryFormatTemplateError));
                return null;
            }

            // "*" means try every configured preset in order. Any other value must start with one
            // of the presets.
            var customPreset = presetAutomaticCustomerCreation == "*";
            if (!customPreset && !accountFormat.Presets.Any(presetAutomaticCustomerCreation.StartsWith))
            {
                //this error should be already handled by the client details provider. 
                _clientContext.EventLog.LogError(EventlogSource, nameof(GetNewKontokorrentId), string.Format(CultureInfo.InvariantCulture, Properties.Resources.AccountLibraryInvalidPresetError));
                return null;
            }

            // The total length is the mask length plus one. For example, a mask of length 5 gives
            // accounts of 6 characters.
            var ktoLength = accountFormat.Mask.Length + 1;
            var min = string.Empty;
            var max = string.Empty;

            foreach (var localPreset in accountFormat.Presets)
            {
                if (!customPreset && !presetAutomaticCustomerCreation.StartsWith(localPreset))
                {
                    continue;
                }

                // For a specific preset, the value itself minus any "*" becomes the prefix, so
                // "10*" matching preset "1" yields prefix "10".
                var preset = customPreset ? localPreset : presetAutomaticCustomerCreation.Replace("*", "");

                // min comes from the first matching preset and max from the last one tried; both
                // only feed the out-of-range error message.
                if (string.IsNullOrEmpty(min))
                {
                    min = MinKto(preset, ktoLength);
                }
                max = MaxKto(preset, ktoLength);

                // get last used minimum suffix for this preset that is available
                var suffix = GetNextAvailableAccountSuffix(preset, ktoLength);
                if (suffix.HasValue)
                {
                    var account = Kto(preset, ktoLength, suffix.Value);
                    SetLastUsedAccountSuffix(preset, ktoLength, suffix.Value);
                    return account;
                }
            }

            _clientContext.EventLog.LogError(EventlogSource, nameof(GetNewKontokorrentId), string.Format(CultureInfo.InvariantCulture, Properties.Resources.AccountLibraryNumberOutOfRangeError, min, max));

            return null;
        }

        /// <summary>
        /// Scans from the last used suffix, inclusive, up to the largest suffix that fits. It skips
        /// suffixes already used by accounts and those returned as logged, and returns the first
        /// free one or null. For example, with preset "10", length 6 and last suffix 41, it fetches
        /// occupied suffixes between "100041" and "109999" in one call. It then checks each
        /// candidate's logged suffixes one by one.
        /// </summary>
        private long? GetNextAvailableAccountSuffix(string preset, int ktoLength)
        {
            var min = Kto(preset, ktoLength, GetLastUsedAccountSuffix(preset, ktoLength));
            var max = MaxKto(preset, ktoLength);

            var occupiedSuffixes = _customerRepository.GetExistingAccountSuffixes(preset, ktoLength, min, max);

            for (var i = GetLastUsedAccountSuffix(preset, ktoLength); i <= MaxSuffix(preset, ktoLength); i++)
            {
                if (occupiedSuffixes.Contains(i))
                    continue;

                var account = Kto(preset, ktoLength, i);
                var loggedSuffixes = _customerRepository.GetLoggedAccountSuffixes(preset, ktoLength, account, account);

                if (loggedSuffixes.Contains(i))
                    continue;

                return i;
            }

            return null;
        }

        /// <summary>
        /// The cache wins over the repository, so a value set in this instance is reused without a
        /// database round trip.
        /// </summary>
        private long GetLastUsedAccountSuffix(string preset, int ktoLength)
        {
            Tuple<string, int> key = Tuple.Create(preset, ktoLength);
            if (!_lastCreatedSuffix.ContainsKey(key))
            {
                // start at last created suffix in database
                return _lastCreatedKtoSuffixRepository.GetLatest(preset, ktoLength);
            }

            // start at last created suffix cached
            return _lastCreatedSuffix[key];
        }

        /// <summary>
        /// Updates the cache and the repository together so the next search in any instance starts
        /// from this suffix.
        /// </summary>
        private void SetLastUsedAccountSuffix(string preset, int ktoLength, long suffix)
        {
            Tuple<string, int> key = Tuple.Create(preset, ktoLength);
            _lastCreatedSuffix[key] = suffix;
            _lastCreatedKtoSuffixRepository.SetLatest(preset, ktoLength, suffix);
        }

        private long MinSuffix()
        {
            return 0;
        }

        /// <summary>
        /// The suffix gets all positions after the prefix. For example, length 6 and preset "10"
        /// give 10^4 − 1 = 9999.
        /// </summary>
        private long MaxSuffix(string preset, int ktoLength)
        {
            return (long)Math.Pow(10, ktoLength - preset.Length) - 1;
        }

        private string MinKto(string preset, int ktoLength)
        {
            return Kto(preset, ktoLength, MinSuffix());
        }

        private string MaxKto(string preset, int ktoLength)
        {
            return Kto(preset, ktoLength, MaxSuffix(preset, ktoLength));
        }

        /// <summary>
        /// Pads the suffix with leading zeros to fill the length. For example, ("10", 6, 42) gives
        /// "100042".
        /// </summary>
        private string Kto(string preset, int ktoLength, long suffix)
        {
            return preset + suffix.ToString().PadLeft(ktoLength - preset.Length, '0');
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Nothing is held that needs release; the overridable Dispose(bool) is empty here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
