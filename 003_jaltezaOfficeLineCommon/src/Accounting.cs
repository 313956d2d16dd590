/*
 * Posts one bank-side booking into the OfficeLine ledger and reports whether it was saved. The
 * public Booking, FeesBooking and Book entry points all pack their arguments into an
 * AccountingParameters and funnel into BookWithDetailedResult. That method checks both account
 * numbers, picks an open period, and finds or creates a booking session. It then builds a
 * Transaktion and either ties the payment to an open item (with cash discount) or books it against
 * a contra account with tax and cost accounting. It sets the debit and credit side from the sign
 * of the amount and runs registered common-method hooks before and after the save.
 */
using System;
using System.Linq;
using jalteza.Common;
using jalteza.OfficeLine.Common.Data;
using jalteza.OfficeLine.Common.Financial;
using jalteza.OfficeLine.Common.Properties;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Rewe.Buchungsautomat;
using Sagede.OfficeLine.Shared;
using BookToDifferentPeriod = jalteza.Common.Accounting.BookToDifferentPeriod;
using Environment = System.Environment;

namespace jalteza.OfficeLine.Common
{
    /// <summary>
    /// Holds no booking state between calls: each booking builds its own transaction, so one
    /// instance can post many bookings in a row as long as its client context stays valid.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Accounting
    {
        /// <summary>
        /// Token under which the BeforeSave and AfterSave common-method hooks are looked up in
        /// CMEntry_Booking.
        /// </summary>
        private const string Token = "jalteza.OfficeLine.Common";
        /// <summary>
        /// Evaluates to "Booking"; used both as the hook method name and as the source name for
        /// logged booking errors.
        /// </summary>
        private const string Method = nameof(Booking);
        private readonly IOfficeLineClientContext _clientContext;
        /// <summary>
        /// Supplies session, account, tax and open-item data from the database; only the client
        /// context is null-checked, so this and the search below are taken as given.
        /// </summary>
        private readonly IAccountingRepository _accountingRepository;
        private readonly BookingAssignmentSearch _bookingAssignmentSearch;

        /// <summary>
        /// Resolves the repository and the open-item search from the client context's IoC container
        /// and hands them to the injection constructor.
        /// </summary>
        public Accounting(IOfficeLineClientContext clientContext)
            : this(
                clientContext, clientContext.IocContainer.Resolve<IAccountingRepository>(),
                clientContext.IocContainer.Resolve<BookingAssignmentSearch>())
        {
        }

        /// <summary>
        /// Marks this constructor as the one Unity uses when it builds the class itself.
        /// </summary>
        [InjectionConstructor]
        public Accounting(
            IOfficeLineClientContext clientContext, IAccountingRepository accountingRepository,
            BookingAssignmentSearch bookingAssignmentSearch)
        {
            _clientContext = clientContext ?? throw new ArgumentNullException(nameof(clientContext));
            _accountingRepository = accountingRepository;
            _bookingAssignmentSearch = bookingAssignmentSearch;
        }

        /// <summary>
        /// Read from the client on every access rather than cached, so it always reflects the
        /// client's current period manager.
        /// </summary>
        private PeriodenManager PeriodenManager => _clientContext.Client.PeriodenManager;

        /// <summary>
        /// Simple payment booking that tries to match an open invoice whose payment reference or
        /// reference number equals paymentReference; the same value also becomes the document
        /// number. The period fallback is left at the parameters' default.
        /// </summary>
        public bool Booking(
            string user, short journal, string paymentReference, DateTime documentDate,
            string bookingSessionName, string bookingText, string bookingMemo, decimal amount,
            string wKz, string saKto, string saKtoDurchlauf, bool isInitialPayment)
        {
            // Search options carry the amount and currency so the open-item search can compare
            // them with candidate invoices.
            var bookingAssignmentOptions = new BookingAssignmentOptions(amount, wKz)
            {
                SearchForInvoiceWithZahlungsreferenzAndReferenznummer = true,
                ZahlungsreferenzAndReferenznummerSearchTerm = paymentReference,
            };

            var accountingParameters = new AccountingParameters(
                user, journal, documentDate, bookingSessionName, saKto,
                saKtoDurchlauf, bookingText, bookingMemo, amount, wKz, bookingAssignmentOptions)
            {
                DocumentNumber = paymentReference,
                IsInitialPayment = isInitialPayment,
                TryOpenItemAssignment = true,
            };

            return Book(accountingParameters);
        }

        /// <summary>
        /// Legacy overload with a single "book on current period" flag; it translates that flag
        /// into the BookToDifferentPeriod value and delegates to the current overload.
        /// </summary>
        [Obsolete("Ersetzt durch Überladung mit Parameter bookToDifferentPeriodIfBookingPeriodIsLocked.", false)]
        public bool Booking(
            string user, short journal, string paymentReference, DateTime documentDate,
            string bookingSessionName, string bookingText, string bookingMemo,
            decimal amount, string wKz, string saKto, string saKtoDurchlauf, bool isInitialPayment,
            string belegNummer, decimal? amountOwnCurrency, BookingAssignmentOptions assignmentOptions,
            bool bookOnCurrentPeriodIfBookingPeriodIsLocked)
        {
            var bookToPeriod = MapLegacyBookOnPeriodOptions(false, bookOnCurrentPeriodIfBookingPeriodIsLocked);
            return Booking(
                user, journal, paymentReference, documentDate, bookingSessionName, bookingText, bookingMemo,
                amount, wKz, saKto, saKtoDurchlauf, isInitialPayment, belegNummer, amountOwnCurrency, assignmentOptions,
                bookToPeriod);
        }

        /// <summary>
        /// Legacy overload with two flags; when both are true, the last-open-period option wins
        /// over the current-period one, as MapLegacyBookOnPeriodOptions checks it first.
        /// </summary>
        [Obsolete("Ersetzt durch Überladung mit Parameter bookToDifferentPeriodIfBookingPeriodIsLocked.", false)]
        public bool Booking(
            string user, short journal, string paymentReference,
            DateTime documentDate, string bookingSessionName, string bookingText, string bookingMemo,
            decimal amount, string wKz, string saKto, string saKtoDurchlauf, bool isInitialPayment, string belegNummer,
            decimal? amountOwnCurrency, BookingAssignmentOptions assignmentOptions,
            bool bookOnCurrentPeriodIfBookingPeriodIsLocked, bool bookOnLastOpenPeriodIfBookingPeriodIsLocked)
        {
            var bookOnCurrent = bookOnCurrentPeriodIfBookingPeriodIsLocked;
            var bookToPeriod = MapLegacyBookOnPeriodOptions(bookOnLastOpenPeriodIfBookingPeriodIsLocked, bookOnCurrent);
            return Booking(
                user, journal, paymentReference, documentDate, bookingSessionName, bookingText, bookingMemo, amount, wKz, saKto, saKtoDurchlauf, isInitialPayment, belegNummer, amountOwnCurrency, assignmentOptions, bookToPeriod);
        }

        /// <summary>
        /// Turns the old boolean pair into one enum value, with onLastOpen taking priority: (true,
        /// true) gives NextOpenPeriod, (false, true) gives Current, and (false, false) gives No.
        /// </summary>
        private static BookToDifferentPeriod MapLegacyBookOnPeriodOptions(bool onLastOpen = false, bool onCurrent = false)
        {
            if (onLastOpen)
            {
                return BookToDifferentPeriod.NextOpenPeriod;
            }
            
            if (onCurrent)
            {
                return BookToDifferentPeriod.Current;
            }
            
            return BookToDifferentPeriod.No;
        }

        /// <summary>
        /// Full payment booking: the caller supplies its own assignment options, the document
        /// number, an optional amount in own currency and the locked-period fallback. Open-item
        /// assignment is always attempted.
        /// </summary>
        public bool Booking(
            string user, short journal, string paymentReference,
            DateTime documentDate, string bookingSessionName, string bookingText, string bookingMemo,
            decimal amount, string wKz, string saKto, string saKtoDurchlauf, bool isInitialPayment, string belegNummer,
            decimal? amountOwnCurrency, BookingAssignmentOptions assignmentOptions,
            BookToDifferentPeriod bookToDifferentPeriodIfBookingPeriodIsLocked)
        {
            // paymentReference is not passed on here; the open-item search uses whatever term is
            // set in assignmentOptions.
            var accountingParameters = new AccountingParameters(
                user, journal, documentDate, bookingSessionName, saKto, saKtoDurchlauf, bookingText, bookingMemo, amount,
                wKz, assignmentOptions)
            {
                AmountInOwnCurrency = amountOwnCurrency,
                DocumentNumber = belegNummer,
                IsInitialPayment = isInitialPayment,
                TryOpenItemAssignment = true,
                BookToDifferentPeriodIfBookingPeriodIsLocked = bookToDifferentPeriodIfBookingPeriodIsLocked,
            };

            return Book(accountingParameters);
        }

        /// <summary>
        /// Fee booking between saKto and saKtoFees. It does not set TryOpenItemAssignment or
        /// assignment options, so it depends on the AccountingParameters defaults for those.
        /// </summary>
        public bool FeesBooking(
            string user, short journal, string paymentReference, DateTime documentDate,
            string bookingSessionName,
            string bookingText, string bookingMemo, decimal amount, string wKz, string saKto, string saKtoFees,
            bool isInitialPayment)
        {
            var accountingParameters = new AccountingParameters(
                user, journal, documentDate, bookingSessionName, saKto, saKtoFees, bookingText, bookingMemo, amount, wKz)
            {
                DocumentNumber = paymentReference,
                IsInitialPayment = isInitialPayment,
            };

            return Book(accountingParameters);
        }

        /// <summary>
        /// Legacy fee overload with one period flag; it maps the flag and delegates to the
        /// BookToDifferentPeriod overload.
        /// </summary>
        [Obsolete("Ersetzt durch Überladung mit Parameter bookToDifferentPeriodIfBookingPeriodIsLocked.", false)]
        public bool FeesBooking(
            string user, short journal, string paymentReference,
            DateTime documentDate, string bookingSessionName, string bookingText,
            string bookingMemo,
            decimal amount, string wKz, string saKto, string saKtoFees, bool isInitialPayment, string belegNummer,
            decimal? amountOwnCurrency, bool bookOnCurrentPeriodIfBookingPeriodIsLocked)
        {
            var bookToPeriod = MapLegacyBookOnPeriodOptions(false, bookOnCurrentPeriodIfBookingPeriodIsLocked);
            return FeesBooking(
                user, journal, paymentReference, documentDate, bookingSessionName, bookingText, bookingMemo, amount, wKz,
                saKto, saKtoFees, isInitialPayment, belegNummer, amountOwnCurrency, bookToPeriod);
        }

        /// <summary>
        /// Legacy fee overload with two period flags; the last-open flag wins when both are set.
        /// </summary>
        [Obsolete("Ersetzt durch Überladung mit Parameter bookToDifferentPeriodIfBookingPeriodIsLocked.", false)]
        public bool FeesBooking(
            string user, short journal, string paymentReference,
            DateTime documentDate, string bookingSessionName, string bookingText,
            string bookingMemo,
            decimal amount, string wKz, string saKto, string saKtoFees, bool isInitialPayment, string belegNummer,
            decimal? amountOwnCurrency, bool bookOnCurrentPeriodIfBookingPeriodIsLocked, bool bookOnLastOpenPeriodIfBookingPeriodIsLocked)
        {
            var bookOnCurrent = bookOnCurrentPeriodIfBookingPeriodIsLocked;
            var bookToPeriod = MapLegacyBookOnPeriodOptions(bookOnLastOpenPeriodIfBookingPeriodIsLocked, bookOnCurrent);
            return FeesBooking(
                user, journal, paymentReference, documentDate, bookingSessionName, bookingText, bookingMemo,
                amount, wKz, saKto, saKtoFees, isInitialPayment, belegNummer, amountOwnCurrency, bookToPeriod);
        }

        /// <summary>
        /// Current fee overload; like the simple one it books straight between the two accounts,
        /// with no open-item options given.
        /// </summary>
        public bool FeesBooking(
            string user, short journal, string paymentReference, DateTime documentDate,
            string bookingSessionName, string bookingText,
            string bookingMemo, decimal amount, string wKz, string saKto, string saKtoFees, bool isInitialPayment,
            string belegNummer, decimal? amountOwnCurrency,
            BookToDifferentPeriod bookToDifferentPeriodIfBookingPeriodIsLocked)
        {
            var accountingParameters = new AccountingParameters(
                user, journal, documentDate, bookingSessionName, saKto, saKtoFees, bookingText, bookingMemo, amount, wKz)
            {
                AmountInOwnCurrency = amountOwnCurrency,
                DocumentNumber = belegNummer,
                IsInitialPayment = isInitialPayment,
                BookToDifferentPeriodIfBookingPeriodIsLocked = bookToDifferentPeriodIfBookingPeriodIsLocked,
            };

            return Book(accountingParameters);
        }

        /// <summary>
        /// Boolean wrapper around BookWithDetailedResult for callers that only need success or
        /// failure.
        /// </summary>
        public bool Book(AccountingParameters parameters)
        {
            var result = BookWithDetailedResult(parameters);
            if (result.SuccessfulBooked)
            {
                return true;
            }

            // Every failure path in BookWithDetailedResult returns a result whose Error is set, so
            // the description is logged under the "Booking" source before false is returned.
            _clientContext.EventLog.LogError(Method, result.Error.Description);
            return false;
        }

        /// <summary>
        /// Runs the whole booking pipeline and returns the first failure it meets, or a result
        /// carrying the saved transaction's return value. A null result from a helper means "no
        /// error"; once the transaction exists, the result also carries any open-item search
        /// outcome.
        /// </summary>
        public AccountingResult BookWithDetailedResult(AccountingParameters parameters)
        {
            // Account validation comes first so that no session is created and no period is looked
            // up for a booking that can never be posted.
            var result = AreImpersonalAccountsValid(parameters.Currency, parameters.AccountNumber, parameters.ContraAccountNumber);
            if (result != null)
            {
                return result;
            }

            // GetPeriod signals failure by returning PeriodenWert.Empty together with an error
            // result; any other period is usable.
            var (periodResult, period) = GetPeriod(parameters.BookingDate, parameters.BookToDifferentPeriodIfBookingPeriodIsLocked);
            if (period == PeriodenWert.Empty)
            {
                return periodResult;
            }

            // The session is looked up or created in the chosen period, which may differ from the
            // period of the booking date when a fallback applied.
            var (sessionError, sessionId) = GetSessionId(parameters, period.Value);
            if (sessionError != null)
            {
                return sessionError;
            }

            // Creates the transaction with the absolute amount; the sign of the amount is applied
            // only later, by choosing which side the bank account goes on.
            var transaction = CreateAndInitializeTransaction(parameters, sessionId, period);
            // Must run after the transaction exists, because it writes the own-currency amount
            // onto its Buchung.
            SetAmountInOwnCurrency(transaction.Buchung, parameters.Amount, parameters.Currency, parameters.AmountInOwnCurrency, period);

            var bankAccount = _clientContext.Client.KontenManager.GetKonto(parameters.AccountNumber, (short)AccountType.Bank); // Wird Bankkonto für Zahlung benötigt
            Konto otherBookAccount; // Konto auf der anderen Seite der Buchung
            // With open-item assignment, the other side is the customer or supplier account of the
            // matched item; otherwise it is the contra account or a fallback account.
            if (parameters.TryOpenItemAssignment)
            {
                var openItemSearchResult = SearchForOpenItem(parameters.OpenItemAssignmentOptions);
                // A hit without a payment condition counts as not found, because the open-item
                // position cannot be built without one.
                var openItemSearchWasSuccessful = openItemSearchResult.Found && !string.IsNullOrEmpty(openItemSearchResult.PaymentCondition);
                // When the options ask to skip unmatched payments, nothing is booked, and the
                // session and transaction created so far are not saved.
                if (!openItemSearchWasSuccessful && parameters.OpenItemAssignmentOptions.SkipIfIssentAssignable)
                {
                    return FailBySkipByMissingOpenInvoice(parameters.BookingSessionName);
                }

                // On a match, the account type comes from the repository so that the account is
                // loaded as the right kind of account, not as a bank account.
                if (openItemSearchWasSuccessful)
                {
                    otherBookAccount = _clientContext.Client.KontenManager.GetKonto(
                        openItemSearchResult.AccountId, (short)_accountingRepository.GetAccountType(openItemSearchResult.AccountId));
                    
                    // SetOpenItemAssignment returns null on success, which is replaced by an empty
                    // result so the search result can be attached in both cases.
                    result = SetOpenItemAssignment(
                        transaction.Buchung, parameters, period, otherBookAccount, openItemSearchResult) ?? new AccountingResult();
                    // Attached before the error check so that even a failed assignment reports
                    // which invoice was found.
                    result.SetOpenItemSearchResult(openItemSearchResult);
                    if (result.Error != null)
                    {
                        return result;
                    }
                }
                else
                {
                    // No match and no skip: the booking goes to a temporary item account with tax
                    // and cost accounting, as in the direct branch.
                    otherBookAccount = SetTemporaryItemAccount(transaction, bankAccount, parameters.ContraAccountNumber, parameters.Amount, parameters.OpenItemAssignmentOptions);
                    result = new AccountingResult();
                }
            }
            else
            {
                // Direct booking to the contra account; it is loaded with the bank account type
                // just like the bank side.
                otherBookAccount = _clientContext.Client.KontenManager.GetKonto(parameters.ContraAccountNumber, (short)AccountType.Bank);
                // SetTax must run before SetCostAccounting, because the cost amount is the booking
                // amount minus the tax amount set here.
                SetTax(bankAccount, otherBookAccount, transaction.Buchung, parameters.Amount);
                SetCostAccounting(transaction.Buchung, parameters.Amount, otherBookAccount, otherBookAccount.Kostenstelle, otherBookAccount.Kostentraeger);

                result = new AccountingResult();
            }

            // A negative amount puts the bank on the credit side and the other account on the
            // debit side. A positive amount does the reverse; zero is treated as positive.
            if (parameters.Amount < 0)
            {
                transaction.Buchung.KontoSoll = otherBookAccount;
                transaction.Buchung.KontoHaben = bankAccount;
            }
            else
            {
                transaction.Buchung.KontoSoll = bankAccount;
                transaction.Buchung.KontoHaben = otherBookAccount;
            }

            // The hook runs after both sides are set, so it can change any part of the finished
            // transaction before it is saved.
            CMEntry_Booking(ref transaction, parameters.OpenItemAssignmentOptions, "BeforeSave");

            // Update returns 0 on failure; any other value counts as success and is stored in the
            // result.
            var saveResult = transaction.Update(true);
            if (saveResult == 0)
            {
                // When the client has collected error messages, their summary is added to the
                // failure text; otherwise only the session name and document number are reported.
                if (_clientContext.Client.ApplicationStateInfo.Errors.Any())
                {
                    return FailByFailedBooking(
                        result, parameters.BookingSessionName, transaction.Buchung.BelegNummer,
                        _clientContext.Client.ApplicationStateInfo.GetDescriptionSummary());
                }

                return FailByFailedBooking(result, parameters.BookingSessionName, transaction.Buchung.BelegNummer);
            }

            // Runs only after a successful save; a hook that fails is logged but does not turn the
            // booking into a failure.
            CMEntry_Booking(ref transaction, parameters.OpenItemAssignmentOptions, "AfterSave");
            result.Success(saveResult);
            return result;
        }

        /// <summary>
        /// Turns the matched open item into an open-item position on the booking and sets its
        /// attributes and cash discount. It returns an error result only when neither the open item
        /// nor its payment condition can be loaded.
        /// </summary>
        private AccountingResult SetOpenItemAssignment(
            Buchung booking,
            AccountingParameters parameters, PeriodenWert period, Konto debitorAccount, BookingAssignmentSearchResult openItemSearchResult)
        {
            // Written back into the caller's options object, so the BeforeSave and AfterSave hooks
            // see the payment condition that was used.
            parameters.OpenItemAssignmentOptions.PaymentCodition = openItemSearchResult.PaymentCondition;
            
            // Must happen before GetOpenItemAdjustment, whose payment-condition branch picks the
            // tax code from this taxation value.
            debitorAccount.Besteuerung = _accountingRepository.GetAccountTaxiation(debitorAccount.Kontonummer);
            booking.AdressHandle = debitorAccount.Adresse;
            var (error, position) = GetOpenItemAdjustment(booking, parameters, period.Value, debitorAccount, openItemSearchResult);
            if (error != null)
            {
                return error;
            }
            
            // The open-item data and generated tax code attributes are needed for the position
            // added above to be processed on save.
            booking.ActivateAttribute(Transaktion.BuchungsEigenschaften.OPDaten);
            booking.ActivateAttribute(Transaktion.BuchungsEigenschaften.GeneriertenSteuercode);
            // Set for a negative amount on a debtor account and for a positive amount on a
            // creditor account; all other combinations leave the attribute off.
            if (parameters.Amount < 0 && debitorAccount.Typ == (short)AccountType.Debitor)
            {
                booking.ActivateAttribute(Transaktion.BuchungsEigenschaften.RueckgaengigeRundung);
            }
            
            if (parameters.Amount > 0 && debitorAccount.Typ == (short)AccountType.Creditor)
            {
                booking.ActivateAttribute(Transaktion.BuchungsEigenschaften.RueckgaengigeRundung);
            }

            // Runs last because it adjusts the SkontoBetrag of the position that
            // GetOpenItemAdjustment just created.
            SetCashDiscount(booking, position, openItemSearchResult);
            return null;
        }

        /// <summary>
        /// Computes an automatic cash discount for the position only when the invoice has a gross
        /// amount, the discount date (plus grace days) has not passed, and SZahlungValue and
        /// SSkontoValue sum to zero. Example: invoice 1000, 2 % gives 20; a payment of 980 gives
        /// SkontoBetrag 20, a payment of 975 gives 25, and a payment of 900 is rejected below when
        /// the tolerance is 10.
        /// </summary>
        private void SetCashDiscount(Buchung booking, OPPosition position, BookingAssignmentSearchResult openItemSearchResult)
        {
            var item = _accountingRepository.GetOpenInvoiceMainItem(openItemSearchResult.AccountId, openItemSearchResult.OpenInvoiceNumber);
            if (item is null)
            {
                return;
            }
            
            // Earlier payments found on the item's sub-entries reduce what this payment has to
            // cover.
            var alreadyPaid = item.RelatedOpNebensatz.Where(item => item.IstZahlung).Sum(item => item.ZahlungValue);
            var currentRestbetrag = position.Betrag - alreadyPaid;
            
            // Equals the invoice amount only when the payment and discount values sum to zero,
            // which the check below requires.
            var currentAutoSkontoBetrag = item.SRechnungValue - item.SZahlungValue - item.SSkontoValue;
            var cashDiscountPercent = GetCashDiscountPercent(item, booking.BuchungsDatum);

            // A non-positive invoice amount, earlier payment or discount values, or no discount in
            // force each mean no automatic discount is set.
            if (item.SRechnungValue <= 0 ||
                currentAutoSkontoBetrag != item.SRechnungValue ||
                cashDiscountPercent <= 0)
            {
                return;
            }

            var currency = _clientContext.Client.WaehrungsManager.GetWaehrung(booking.Wkz);
            // Discount is computed on the full invoice amount and rounded with the currency's cash
            // rounding.
            var newAutoSkontoBetrag = currency.RoundCash(item.SRechnungValue * cashDiscountPercent / 100);
            // Upper limit for the gap between invoice and payment: the regular discount plus the
            // larger of the two grace tolerances.
            var newMaxAutoSkontoBetrag = GetCashDiscountAmountMax(item, currency, newAutoSkontoBetrag);

            //Sonderregelung für Differenzrundung
            if (item.SRechnung.HasValue && item.SRechnung.Value > currentRestbetrag + newMaxAutoSkontoBetrag)
            {
                // If the payment leaves more than the maximum gap open, the payment is treated as
                // partial and no discount is set.
                return;
            }

            // When the payment is short by more than the regular discount but within tolerance,
            // the whole shortfall is booked as discount; for example, invoice 1000 and payment 975
            // give 25.
            if (item.SRechnungValue - newAutoSkontoBetrag > currentRestbetrag)
            {
                position.SkontoBetrag = item.SRechnungValue - currentRestbetrag;
            }
            else
            {
                position.SkontoBetrag = newAutoSkontoBetrag;
            }

            booking.ActivateAttribute(Transaktion.BuchungsEigenschaften.AutomatischeSkontoberechnung);
        }

        /// <summary>
        /// Returns the first discount percentage whose due date plus the grace days is on or after
        /// the booking date. Example: due date 10th, 3 grace days, booking on the 12th gives
        /// Skontoprozent1; if neither date qualifies, it returns zero.
        /// </summary>
        private decimal GetCashDiscountPercent(OpHauptsatzItem mainItem, DateTime bookingDate)
        {
            var daysToLateAcceptanceMax =
                _clientContext.Client.PropertyManager.PropertiesAllUsers.KulanzMaxTageBeiSkontoabzug;

            // Tier 1 is tried first, so when both tiers qualify the first percentage wins.
            if (mainItem.SkontoFaelligkeit1 != null)
            {
                if (mainItem.SkontoFaelligkeit1.Value.AddDays(daysToLateAcceptanceMax) >= bookingDate)
                {
                    return mainItem.Skontoprozent1Value;
                }
            }

            if (mainItem.SkontoFaelligkeit2 != null)
            {
                if (mainItem.SkontoFaelligkeit2.Value.AddDays(daysToLateAcceptanceMax) >= bookingDate)
                {
                    return mainItem.Skontoprozent2Value;
                }
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Adds the larger of the two grace limits to the document discount. Example: invoice 1000,
        /// 1 % and 5 give 10 ≥ 5, so discount + 10; with a limit of 20 instead, 10 &lt; 20 gives
        /// discount + 20.
        /// </summary>
        private decimal GetCashDiscountAmountMax(OpHauptsatzItem mainItem, Waehrung currency, decimal cashDiscountDocument)
        {
            var percentMax = _clientContext.Client.PropertyManager.PropertiesAllUsers.KulanzMaxProzenzsatzBeiSkontoabzug;
            var amountMax = _clientContext.Client.PropertyManager.PropertiesAllUsers.KulanzMaxBetragBeiSkontoabzug;
            // The fixed amount is used unrounded, while the percentage amount is cash-rounded in
            // the currency.
            if (mainItem.SRechnungValue * percentMax / 100 < amountMax)
            {
                return cashDiscountDocument + amountMax;
            }

            return cashDiscountDocument + currency.RoundCash(mainItem.SRechnungValue * percentMax / 100);
        }

        /// <summary>
        /// Books an unmatched payment against the fallback contra account from the options, or
        /// against the given contra account when no fallback is set. Tax and cost accounting are
        /// set with the fallback cost center and cost unit.
        /// </summary>
        private Konto SetTemporaryItemAccount(
            Transaktion transaction, Konto bankAccount, string temporaryItemAccountNumber, decimal amount, BookingAssignmentOptions assignmentOptions)
        {
            // An empty or null fallback ContraAccountId means the parameter's contra account is
            // used.
            var accountId = string.IsNullOrEmpty(assignmentOptions.FallbackSettings.ContraAccountId) ? temporaryItemAccountNumber : assignmentOptions.FallbackSettings.ContraAccountId;
            var contraAccount = _clientContext.Client.KontenManager.GetKonto(accountId, (short)AccountType.Bank);
            SetTax(bankAccount, contraAccount, transaction.Buchung, amount);
            SetCostAccounting(transaction.Buchung, amount, contraAccount, assignmentOptions.FallbackSettings.CostCenter, assignmentOptions.FallbackSettings.CostUnit);
            return contraAccount;
        }

        /// <summary>
        /// Builds a new booking with the header fields filled in; accounts, tax, open items and
        /// attributes are added later by the caller.
        /// </summary>
        private Transaktion CreateAndInitializeTransaction(AccountingParameters parameters, int sessionId, PeriodenWert period)
        {
            var transaction = new Transaktion(_clientContext.Client);
            // AddNew must come before any Buchung property is set, since it prepares the booking
            // that these properties write to.
            transaction.AddNew();
            transaction.Buchung.SitzungsHandle = sessionId;
            transaction.Buchung.Status = (short)Buchung.EintragsStatus.manuellBestaetigt;
            transaction.Buchung.Journal = parameters.Journal;
            transaction.Buchung.Periode = period.Value;
            transaction.Buchung.BuchungsDatum = parameters.BookingDate;
            transaction.Buchung.BelegDatum = parameters.BookingDate;
            transaction.Buchung.BuchungsText = parameters.BookingText;
            // The document number goes through Left(20) before it is stored on the booking.
            transaction.Buchung.BelegNummer = parameters.DocumentNumber.Left(20);
            transaction.Buchung.BuchungsMemo = parameters.BookingMemo;
            // Stored as an absolute value; the caller encodes the direction by choosing debit and
            // credit accounts.
            transaction.Buchung.BuchungsBetrag = Math.Abs(parameters.Amount);
            transaction.Buchung.Wkz = parameters.Currency;
            // Attributes are cleared here, before any helper activates its own, so every booking
            // starts from an empty attribute set.
            transaction.Buchung.ClearAttribute();
            return transaction;
        }

        /// <summary>
        /// Sets the own-currency amount only for a foreign currency in the booking period. An
        /// explicit amount is used as its absolute value; otherwise the accounting exchange rate is
        /// applied.
        /// </summary>
        private void SetAmountInOwnCurrency(Buchung booking, decimal amount, string currency, decimal? ownCurrencyAmount, PeriodenWert period)
        {
            // For the client's own currency nothing is set, and any given ownCurrencyAmount is
            // ignored.
            if (!_clientContext.Client.WaehrungsManager.IsFremdwaehrung(currency, period.Value))
            {
                return;
            }

            if (ownCurrencyAmount != null)
            {
                booking.BuchungsBetragEW = Math.Abs((decimal)ownCurrencyAmount);
                return;
            }

            var exchangeRate = _clientContext.Client.WaehrungsManager.GetWaehrung(currency)
                .UmrechnungskursZurEigenwaehrung(_clientContext.ClientId, period.Value, WaehrungskursTyp.Buchhaltung);

            // Math.Round here uses banker's rounding to two decimals; for example, |−150| ×
            // 1.08333 = 162.4995, which becomes 162.50.
            booking.BuchungsBetragEW = Math.Round(Math.Abs(amount) * (decimal)exchangeRate, 2);
        }
        
        /// <summary>
        /// Returns the booking date's period if it is open. Otherwise, depending on the flags, it
        /// tries the next open period and then the period of today, and falls back to a
        /// locked-period error with PeriodenWert.Empty.
        /// </summary>
        private (AccountingResult, PeriodenWert) GetPeriod(DateTime documentDate, BookToDifferentPeriod bookToDifferentPeriodIfBookingPeriodIsLocked)
        {
            var period = PeriodenManager.Perioden.Date2Periode(documentDate);
            if (!PeriodenManager.Perioden.IsPeriodeLocked(period))
            {
                return (null, period);
            }
            
            // With No, a locked period fails at once and no other period is tried.
            if (bookToDifferentPeriodIfBookingPeriodIsLocked == BookToDifferentPeriod.No)
            {
                return (FailByLockedPeriod(period.Value), PeriodenWert.Empty);
            }

            var now = DateTime.Now;
            // The enum is tested with HasFlag, so a value holding both NextOpenPeriod and Current
            // tries the next open period first and then the current one.
            if (bookToDifferentPeriodIfBookingPeriodIsLocked.HasFlag(BookToDifferentPeriod.NextOpenPeriod))
            {
                var nextOpenPeriod = FindNextOpenPeriod(documentDate, now, PeriodenManager.Perioden);
                if (nextOpenPeriod != PeriodenWert.Empty)
                {
                    return (null, nextOpenPeriod);
                }
            }
            
            // The current period replaces the original one, so if it is also locked, the error
            // below names the current period rather than the booking date's.
            if (bookToDifferentPeriodIfBookingPeriodIsLocked.HasFlag(BookToDifferentPeriod.Current))
            {
                period = PeriodenManager.Perioden.Date2Periode(now);
                if (!PeriodenManager.Perioden.IsPeriodeLocked(period))
                {
                    return (null, period);
                }
            }

            // Reached when no fallback is allowed or every allowed fallback is locked.
            return (FailByLockedPeriod(period.Value), PeriodenWert.Empty);
        }

        /// <summary>
        /// Scans month by month from a start date up to now and returns the first unlocked period,
        /// or PeriodenWert.Empty. It never looks at periods after now.
        /// </summary>
        internal static PeriodenWert FindNextOpenPeriod(DateTime bookingDate, DateTime now, PeriodenCollection perioden)
        {
            // When the booking date is more than one calendar year back, the scan starts on 1
            // January of last year; otherwise it starts one month after the booking date.
            var nextPeriodDate = now.Year - bookingDate.Year > 1 ? new DateTime(now.Year - 1, 1, 1) : bookingDate.AddMonths(1);
            // Pulls a date that lies in the current month but after now back to now, so the
            // current month is still checked. Example: booking on the 20th and now the 10th of the
            // next month gives a start of the 20th, which is clamped to now.
            void EnsureMaxNextPeriodDate()
            {
                if (nextPeriodDate > now && nextPeriodDate.Year == now.Year && nextPeriodDate.Month == now.Month)
                {
                    nextPeriodDate = now;
                }
            }
            
            EnsureMaxNextPeriodDate();
            // Each step adds one month; the clamp keeps the last step inside the current month
            // before the loop ends.
            while (nextPeriodDate <= now)
            {
                var alternativePeriod = perioden.Date2Periode(nextPeriodDate);
                if (!perioden.IsPeriodeLocked(alternativePeriod))
                {
                    return alternativePeriod;
                }

                nextPeriodDate = nextPeriodDate.AddMonths(1);
                EnsureMaxNextPeriodDate();
            }

            return PeriodenWert.Empty;
        }

        /// <summary>
        /// Returns the handle of the user's session with this name in the period, creating it when
        /// none exists. Any exception from the repository becomes a DatabaseError result with
        /// handle 0.
        /// </summary>
        internal Tuple<AccountingResult, int> GetSessionId(AccountingParameters parameters, int period)
        {
            try
            {
                var sessionEntry = _accountingRepository.GetBookingSessionId(period, parameters.User, parameters.BookingSessionName);
                // A null lookup result means no session exists; the new session takes its date and
                // journal from the booking parameters.
                var sessionId = sessionEntry ??
                                _accountingRepository.CreateBookingSession(
                                    period, parameters.User, parameters.BookingSessionName, parameters.BookingDate,
                                    parameters.Journal);

                return new Tuple<AccountingResult, int>(null, sessionId);
            }
            catch
            {
                return new Tuple<AccountingResult, int>(FailByDatabaseError(), 0);
            }
        }

        /// <summary>
        /// Runs the common method registered under Token, "Booking" and the given step name,
        /// passing the transaction and options in a ParameterBag. The transaction is read back
        /// afterwards, so a hook may replace it.
        /// </summary>
        private void CMEntry_Booking(
            ref Transaktion transaction, BookingAssignmentOptions assignmentOptions, string property)
        {
            // Without a registered method, the bag is not built and the transaction stays as it
            // is.
            if (!CommonMethodsHandler.ExistsCommonMethod(_clientContext, Token, Method, property))
            {
                return;
            }

            string message = string.Empty;
            ParameterBag parameterBag = new ParameterBag();
            parameterBag.ObjectValues["Transaktion"] = transaction;
            parameterBag.ObjectValues["BookingAssignmentOptions"] = assignmentOptions;

            // A failed hook is only logged with its message; the booking goes on either way.
            if (!CommonMethodsHandler.ExecuteCommonMethod(Token, Method, property, _clientContext, ref parameterBag, ref message))
            {
                _clientContext.EventLog.LogError(Method, property, message);
            }

            // This cast assumes the hook left a Transaktion under the same key.
            transaction = (Transaktion)parameterBag.ObjectValues["Transaktion"];
        }

        /// <summary>
        /// Sets tax type, calculation, rate, code and amount from the contra account's tax code; a
        /// negative code leaves tax untouched.
        /// </summary>
        private void SetTax(Konto bankAccount, Konto contraAccount, Buchung booking, decimal amount)
        {
            // Steuerung findet nicht statt
            if (contraAccount.Steuercode < 0)
            {
                return;
            }

            // The tax type must be set first, since SetAttributes later reads SteuerArt to pick
            // the tax-position attributes.
            SetTaxType(bankAccount, contraAccount, booking, amount);

            booking.SteuerBerechnung = _accountingRepository.GetTaxiationType(contraAccount.Steuercode);
            booking.SteuerSatz = _accountingRepository.GetTaxRate(contraAccount.Steuercode);
            booking.SteuerCode = contraAccount.Steuercode;

            // Steuerbetrag ermitteln
            var umsatzSteuer = _clientContext.Client.UmsatzsteuerManager.GetUmsatzsteuer(booking.SteuerCode, booking.Wkz, false);
            // The tax is taken out of the gross booking amount, so BuchungsBetrag stays gross and
            // SteuerBetrag is the share included in it.
            booking.SteuerBetrag = umsatzSteuer.GetSteuerBrutto(booking.BuchungsBetrag, booking.Periode);
        }

        /// <summary>
        /// Asks the repository for a tax type with the debit-side account type first. For a
        /// negative amount the contra account is on the debit side, so the arguments are swapped;
        /// "VS" and "VH" are the respective defaults.
        /// </summary>
        private void SetTaxType(Konto bankAccount, Konto contraAccount, Buchung booking, decimal amount)
        {
            string steuerArt;
            if (amount < 0)
            {
                steuerArt = _accountingRepository.GetTaxSuggest(contraAccount.Art, bankAccount.Art);
                if (string.IsNullOrEmpty(steuerArt))
                {
                    steuerArt = "VS";
                }
            }
            else
            {
                steuerArt = _accountingRepository.GetTaxSuggest(bankAccount.Art, contraAccount.Art);
                if (string.IsNullOrEmpty(steuerArt))
                {
                    steuerArt = "VH";
                }
            }

            booking.SteuerArt = steuerArt;
        }

        private void SetCostAccounting(Buchung booking, decimal amount, Konto contraAccount, string costCenter, string costUnit)
        {
            // Cost information is activated even when the account does not take part in cost
            // accounting; then only the attributes are set.
            booking.ActivateAttribute(Transaktion.BuchungsEigenschaften.KostenInformationen);

            if (contraAccount.TeilnahmeKostenrechnung)
            {
                Kostenbuchung costBooking;
                // The cost entry goes on the contra account's side: debit for a negative amount,
                // credit otherwise. The input side attribute is the opposite one.
                if (amount < 0)
                {
                    costBooking = booking.KostenBuchungenSoll.Add();
                    booking.ActivateAttribute(Transaktion.BuchungsEigenschaften.EingabeHaben);
                }
                else 
                {
                    costBooking = booking.KostenBuchungenHaben.Add();
                    booking.ActivateAttribute(Transaktion.BuchungsEigenschaften.EingabeSoll);
                }
                
                // Cost center lookup order is the given value, then the account's own cost center,
                // then the period's fixed cost-center account; cost unit follows the same order
                // below.
                if (string.IsNullOrEmpty(costCenter))
                {
                    costCenter = contraAccount.Kostenstelle;
                }

                if (string.IsNullOrEmpty(costCenter))
                {
                    costCenter = _clientContext.Client.FestkontenManager.GetFestkonto((short)Sagede.OfficeLine.Data.Entities.Main.Festkonten.Kostenstelle, booking.Periode).Kontonummer;
                }
                costBooking.KostenstellenNummer = costCenter;

                if (string.IsNullOrEmpty(costUnit))
                {
                    costUnit = contraAccount.Kostentraeger;
                }

                if (string.IsNullOrEmpty(costUnit))
                {
                    costUnit = _clientContext.Client.FestkontenManager.GetFestkonto((short)Sagede.OfficeLine.Data.Entities.Main.Festkonten.Kostentraeger, booking.Periode).Kontonummer;
                }
                costBooking.KostentraegerNummer = costUnit;
                // Net cost amount, for example 119 gross with 19 tax gives 100; tax must already
                // be set or the gross amount is used.
                costBooking.Betrag = booking.BuchungsBetrag - booking.SteuerBetrag;
            }

            // Also runs for accounts outside cost accounting, so the tax-position attributes are
            // always derived from SteuerArt.
            SetAttributes(booking);
        }

        /// <summary>
        /// Resets the five tax-position attributes and then activates those named by SteuerArt. The
        /// first character picks sales tax (U) or input tax (V), and the second picks credit (H) or
        /// debit (S); "VH" activates Vorsteuer and Haben.
        /// </summary>
        private static void SetAttributes(Buchung booking)
        {
            // Deactivating first keeps attributes from an earlier SteuerArt from staying on after
            // it changes.
            booking.DeactivateAttribute(Transaktion.BuchungsMimik.IstUStBuchungsposition);
            booking.DeactivateAttribute(Transaktion.BuchungsMimik.IstHabenSteuerposition);
            booking.DeactivateAttribute(Transaktion.BuchungsMimik.IstSollSteuerposition);
            booking.DeactivateAttribute(Transaktion.BuchungsMimik.IstUStEinBuchungsposition);
            booking.DeactivateAttribute(Transaktion.BuchungsMimik.IstVorsteuerBuchungsposition);

            var steuerArt = booking.SteuerArt.Left(1);
            switch (steuerArt)
            {
                case ("U"):
                    booking.ActivateAttribute(Transaktion.BuchungsMimik.IstUStBuchungsposition);
                    break;
                case ("V"):
                    booking.ActivateAttribute(Transaktion.BuchungsMimik.IstVorsteuerBuchungsposition);
                    break;
            }

            // A one-character tax type has no side letter, so no debit or credit attribute is set.
            if (booking.SteuerArt.Length <= 1)
            {
                return;
            }

            steuerArt = booking.SteuerArt.Substring(1, 1);
            switch (steuerArt)
            {
                case ("H"):
                    booking.ActivateAttribute(Transaktion.BuchungsMimik.IstHabenSteuerposition);
                    break;
                case ("S"):
                    booking.ActivateAttribute(Transaktion.BuchungsMimik.IstSollSteuerposition);
                    break;
            }
        }

        /// <summary>
        /// Public check of a debit and credit account pair for a currency; logs the combined
        /// message and returns false when the check fails.
        /// </summary>
        public bool ValidateImpersonalAccounts(string currency, string debitAccountNumber, string creditAccountNumber)
        {
            var result = AreImpersonalAccountsValid(currency, debitAccountNumber, creditAccountNumber);
            if (result == null)
            {
                return true;
            }

            _clientContext.EventLog.LogError(nameof(ValidateImpersonalAccounts), result.Error.Description);
            return false;
        }

        /// <summary>
        /// Returns null when both accounts are usable and an error result otherwise; the same check
        /// is run first in BookWithDetailedResult.
        /// </summary>
        private AccountingResult AreImpersonalAccountsValid(string currency, string debitAccountNumber, string creditAccountNumber)
        {
            // Identical numbers fail at once, including both being null, and the per-account
            // checks are skipped.
            if (debitAccountNumber == creditAccountNumber)
            {
                return FailBySameAccountNumbers(debitAccountNumber);
            }

            // Messages for both accounts are joined with line breaks, so two bad accounts give a
            // two-line message; an empty join yields null through FailByAccountValidation.
            return FailByAccountValidation(
                string.Join(
                    Environment.NewLine,
                    new[] { debitAccountNumber, creditAccountNumber }
                        .Select(accountNumber => new { accountNumber, message = ValidateImpersonalAccount(currency, accountNumber) })
                        .Where(a => a.message != null)
                        .Select(a => a.message)));
        }

        /// <summary>
        /// Returns an error message or null. A null currency from the repository means the account
        /// is not valid; an empty currency accepts any booking currency; any other value must match
        /// exactly.
        /// </summary>
        private string ValidateImpersonalAccount(string currency, string accountNumber)
        {
            var wKzskto = _accountingRepository.GetAccountCurrency(accountNumber);
            if (wKzskto is null)
            {
                return string.Format(Resources.MessageSaKtoInValid, accountNumber);
            }

            // string.Equals compares ordinally and case-sensitively, so currency codes that differ
            // only in case are rejected.
            if (wKzskto != string.Empty && !string.Equals(wKzskto, currency))
            {
                return string.Format(Resources.MessageWKzInvalid, currency, accountNumber);
            }

            return null;
        }

        private BookingAssignmentSearchResult SearchForOpenItem(BookingAssignmentOptions assignmentOptions)
        {
            return _bookingAssignmentSearch.Search(assignmentOptions);
        }

        /// <summary>
        /// Adds an open-item position for the payment. When the invoice's main item exists, its
        /// terms are copied; otherwise a new item is built from the payment condition with due
        /// dates counted from the booking date. If neither exists, it returns an error.
        /// </summary>
        internal Tuple<AccountingResult, OPPosition> GetOpenItemAdjustment(
            Buchung booking, AccountingParameters parameters, int periodValue,
            Konto bankAccountAgainst, BookingAssignmentSearchResult openItemSearchResult)
        {
            var mainItem = _accountingRepository.GetOpenInvoiceMainItem(
                bankAccountAgainst.Kontonummer, openItemSearchResult.OpenInvoiceNumber);

            // Existing invoice: the due dates, payment terms, tax code and dunning level come from
            // the stored item; only the amount comes from the payment.
            if (mainItem is not null)
            {
                var position = booking.OPPositionen.Add();
                position.OPNummer = mainItem.OpNr;
                position.IstAnzahlung = mainItem.IstAnzahlung;
                position.Betrag = Math.Abs(parameters.Amount);
                position.OPDatum = mainItem.OpDatumValue;
                position.Faelligkeit = mainItem.FaelligkeitValue;
                position.SkontoFaelligkeit1 = mainItem.SkontoFaelligkeit1Value;
                position.SkontoFaelligkeit2 = mainItem.SkontoFaelligkeit2Value;
                position.KontoTyp = bankAccountAgainst.Typ;
                position.Zahlungskondition.Schluessel = mainItem.ZahlungskondValue;
                position.Zahlungskondition.Inkassoart = mainItem.InkassoartValue;
                position.Zahlungskondition.Nettobedingung = mainItem.NettobedingungValue;
                position.Zahlungskondition.Skontobedingung1 = mainItem.Skontobedingung1Value;
                position.Zahlungskondition.Skontobedingung2 = mainItem.Skontobedingung2Value;
                position.Zahlungskondition.Skontoprozent1 = mainItem.Skontoprozent1 ?? 0;
                position.Zahlungskondition.Skontoprozent2 = mainItem.Skontoprozent2 ?? 0;
                position.KontokorrentNummer = mainItem.KtoKo;
                position.SteuerCode = mainItem.Steuercode ?? 0;
                position.Mahnstufe = mainItem.Mahnstufe ?? 0;
                position.Memo = openItemSearchResult.OpenInvoiceAssignmentMemo;

                return new Tuple<AccountingResult, OPPosition>(null, position);
            }
            
            // No stored item: the found invoice number and payment condition define a new open
            // item on this account.
            var paymentConditionItem = _accountingRepository.GetPaymentConditionItem(openItemSearchResult.PaymentCondition);
            if (paymentConditionItem is not null)
            {
                var position = booking.OPPositionen.Add();
                position.OPNummer = openItemSearchResult.OpenInvoiceNumber;
                position.Betrag = Math.Abs(parameters.Amount);
                position.IstAnzahlung = parameters.IsInitialPayment;
                position.KontoTyp = bankAccountAgainst.Typ;
                position.Zahlungskondition.Schluessel = openItemSearchResult.PaymentCondition;
                position.Zahlungskondition.Inkassoart = paymentConditionItem.Inkassoart;
                position.Zahlungskondition.Nettobedingung = paymentConditionItem.Nettobedingung;
                position.Zahlungskondition.Skontobedingung1 = paymentConditionItem.Skontobedingung1;
                position.Zahlungskondition.Skontobedingung2 = paymentConditionItem.Skontobedingung2;
                position.Zahlungskondition.Skontoprozent1 = paymentConditionItem.Skontoprozent1 ?? 0;
                position.Zahlungskondition.Skontoprozent2 = paymentConditionItem.Skontoprozent2 ?? 0;
                position.OPDatum = parameters.BookingDate;
                // Net and discount due dates are computed from the booking date and the payment
                // condition's terms.
                position.Faelligkeit = OpFaelligkeit.CalcFaelligkeit(parameters.BookingDate, position.Zahlungskondition.Nettobedingung);
                position.SkontoFaelligkeit1 = OpFaelligkeit.CalcFaelligkeit(
                    parameters.BookingDate, position.Zahlungskondition.Skontobedingung1);
                position.SkontoFaelligkeit2 = OpFaelligkeit.CalcFaelligkeit(
                    parameters.BookingDate, position.Zahlungskondition.Skontobedingung2);
                position.KontokorrentNummer = bankAccountAgainst.Kontonummer;
                // Debtor accounts get output tax and all other types input tax, combined with the
                // account's taxation mode and country for the period.
                var umsatzsteuerType = bankAccountAgainst.Typ == (short)AccountType.Debitor ? UmsatzsteuerType.Ausgabesteuer : UmsatzsteuerType.Eingabesteuer;
                position.SteuerCode = _clientContext.Client.UmsatzsteuerManager.Umsatzsteuerklassen.GetSteuercode(umsatzsteuerType, 
                    (UmsatzsteuerMode)(short)bankAccountAgainst.Besteuerung, bankAccountAgainst.Land, Umsatzsteuer.STEUERART_STEUER, periodValue);
                position.Memo = openItemSearchResult.OpenInvoiceAssignmentMemo;
                return new Tuple<AccountingResult, OPPosition>(null, position);
            }

            // The failure names the session and the payment condition that could not be found.
            return new Tuple<AccountingResult, OPPosition>(
                FailByMissingPaymentCondition(parameters.BookingSessionName, openItemSearchResult.PaymentCondition), null);
        }

        /// <summary>
        /// Used when unmatched payments are to be skipped; the message names the booking session.
        /// </summary>
        private static AccountingResult FailBySkipByMissingOpenInvoice(string bookingSessionName)
        {
            return AccountingResult.Failure(AccountingErrorSource.SkipBecauseOfMissingOpenInvoice,
                string.Format(Resources.MessageBookingSkippedBecauseOfMissingOpenInvoice, bookingSessionName));
        }

        private static AccountingResult FailByLockedPeriod(int period)
        {
            return AccountingResult.Failure(
                AccountingErrorSource.PeriodIsLocked, string.Format(Resources.MessagePeriodLocked, period));
        }

        private static AccountingResult FailByDatabaseError()
        {
            return AccountingResult.Failure(AccountingErrorSource.DatabaseError, Resources.MessageDatabaseError);
        }

        private static AccountingResult FailBySameAccountNumbers(string accountNumber)
        {
            return AccountingResult.Failure(
                AccountingErrorSource.AccountValidationFailed,
                string.Format(Resources.MessageSaKtosNotDifferent, accountNumber));
        }

        /// <summary>
        /// Turns an empty message into null, which callers read as "validation passed".
        /// </summary>
        private static AccountingResult FailByAccountValidation(string errorMessage)
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return AccountingResult.Failure(AccountingErrorSource.AccountValidationFailed, errorMessage);
            }

            return null;
        }

        private static AccountingResult FailByMissingPaymentCondition(string bookingSessionName, string paymentCondition)
        {
            return AccountingResult.Failure(
                AccountingErrorSource.PaymentConditionNotFound,
                string.Format(Resources.MessageZKDError, bookingSessionName, paymentCondition));
        }

        /// <summary>
        /// Adds the save error to the existing result instead of creating a new one, so the
        /// attached open-item search result is kept.
        /// </summary>
        private static AccountingResult FailByFailedBooking(
            AccountingResult result, string bookingSessionName, string documentNumber)
        {
            result.Fail(
                AccountingErrorSource.SaveTransactionFailed,
                string.Format(Resources.MessageBookingSessionError, bookingSessionName, documentNumber));
            return result;
        }

        /// <summary>
        /// Same as above but with the client's error summary included in the message.
        /// </summary>
        private static AccountingResult FailByFailedBooking(
            AccountingResult result, string bookingSessionName, string documentNumber, string description)
        {
            result.Fail(
                AccountingErrorSource.SaveTransactionFailed,
                string.Format(Resources.MessageTransactionSaveError, bookingSessionName, documentNumber, description));
            return result;
        }
    }
}
