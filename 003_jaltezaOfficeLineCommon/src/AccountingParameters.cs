namespace jalteza.OfficeLine.Common
{
    using System;
    using jalteza.Common.Accounting;
    using jalteza.OfficeLine.Common.Properties;

    /// <summary>
    /// Stellt Parameter für eine Buchung bereit.
    /// </summary>
    public class AccountingParameters
    {
        // Wir erlauben auch die Verwendung der veralteten Properties, aber Convertieren sie zwangsweise in die neubauten.
#pragma warning disable 618, 612
        bool _legacyBookOnCurrentPeriod;
        /// <summary>
        /// Backing fields for the obsolete boolean setters; both are kept so the combined result
        /// can be worked out again after each set.
        /// </summary>
        bool _legacyBookOnLastOpenPeriod;
#pragma warning restore 618, 612

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="AccountingParameters"/>-Klasse.
        /// </summary>
        /// <param name="user">Benutzername.</param>
        /// <param name="journal">Journal.</param>
        /// <param name="bookingDate">Buchungsdatum.</param>
        /// <param name="bookingSessionName">Buchungsstapelname.</param>
        /// <param name="accountNumber">Kontonummer des Kontos für diese Belegzeile.</param>
        /// <param name="contraAccountNumber">Gegenkontonummer.</param>
        /// <param name="bookingText">Buchungstext.</param>
        /// <param name="bookingMemo">Buchungsmemo.</param>
        /// <param name="amount">Betrag.</param>
        /// <param name="currency">Währung.</param>
        public AccountingParameters(
            string user,
            short journal,
            DateTime bookingDate,
            string bookingSessionName,
            string accountNumber,
            string contraAccountNumber,
            string bookingText,
            string bookingMemo,
            decimal amount,
            string currency) : this(user, journal, bookingDate, bookingSessionName, accountNumber, contraAccountNumber, bookingText, bookingMemo, amount, currency, new BookingAssignmentOptions(amount, currency))
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="AccountingParameters"/>-Klasse.
        /// </summary>
        /// <param name="user">Benutzername.</param>
        /// <param name="journal">Journal.</param>
        /// <param name="bookingDate">Buchungsdatum.</param>
        /// <param name="bookingSessionName">Buchungsstapelname.</param>
        /// <param name="accountNumber">Kontonummer des Kontos für diese Belegzeile.</param>
        /// <param name="contraAccountNumber">Gegenkontonummer.</param>
        /// <param name="bookingText">Buchungstext.</param>
        /// <param name="bookingMemo">Buchungsmemo.</param>
        /// <param name="amount">Betrag.</param>
        /// <param name="currency">Währung.</param>
        /// <param name="openItemAssignmentOptions">Optionen für die OP-Zuordnung.</param>
        public AccountingParameters(
            string user,
            short journal,
            DateTime bookingDate,
            string bookingSessionName,
            string accountNumber,
            string contraAccountNumber,
            string bookingText,
            string bookingMemo,
            decimal amount,
            string currency,
            BookingAssignmentOptions openItemAssignmentOptions)
        {
            // Null checks come first for all strings, so a null always gives ArgumentNullException
            // before any empty-value check runs.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (bookingSessionName == null)
            {
                throw new ArgumentNullException("bookingSessionName");
            }

            if (accountNumber == null)
            {
                throw new ArgumentNullException("accountNumber");
            }

            if (contraAccountNumber == null)
            {
                throw new ArgumentNullException("contraAccountNumber");
            }

            if (bookingText == null)
            {
                throw new ArgumentNullException("bookingText");
            }

            if (bookingMemo == null)
            {
                throw new ArgumentNullException("bookingMemo");
            }

            if (currency == null)
            {
                throw new ArgumentNullException("currency");
            }

            // Only the exact empty string is refused; whitespace such as " " passes every check
            // here.
            if (user == string.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.StringEmptyArgumentException,
                        "user"));
            }

            // Journal 0 is refused; negative values pass.
            if (journal == 0)
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.IntegerArgumentException,
                        "journal"));
            }

            if (bookingSessionName == string.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.StringEmptyArgumentException,
                        "bookingSessionName"));
            }

            if (accountNumber == string.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.StringEmptyArgumentException,
                        "accountNumber"));
            }

            if (contraAccountNumber == string.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.StringEmptyArgumentException,
                        "contraAccountNumber"));
            }

            if (bookingText == string.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.StringEmptyArgumentException,
                        "bookingText"));
            }

            if (bookingMemo == string.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.StringEmptyArgumentException,
                        "bookingMemo"));
            }

            // A zero amount is refused; negative amounts pass, so the sign is left to the caller.
            if (amount == decimal.Zero)
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.DecimalArgumentException,
                        "amount"));
            }

            if (currency == string.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.StringEmptyArgumentException,
                        "currency"));
            }

            // Only the required values are set here; AmountInOwnCurrency stays null,
            // DocumentNumber null, the boolean flags false and the period option its default until
            // the caller sets them.
            this.User = user;
            this.Journal = journal;
            this.BookingDate = bookingDate;
            this.BookingSessionName = bookingSessionName;
            this.BookingText = bookingText;
            this.BookingMemo = bookingMemo;
            this.Amount = amount;
            this.Currency = currency;
            // The options object is not checked for null. The shorter constructor always builds
            // one from the same amount and currency, so the two values match by default.
            this.OpenItemAssignmentOptions = openItemAssignmentOptions;
            this.AccountNumber = accountNumber;
            this.ContraAccountNumber = contraAccountNumber;
        }

        /// <summary>
        /// Benutzername.
        /// </summary>
        public string User { get; private set; }

        /// <summary>
        /// Journal.
        /// </summary>
        public short Journal { get; private set; }

        /// <summary>
        /// Buchungsdatum.
        /// </summary>
        public DateTime BookingDate { get; private set; }

        /// <summary>
        /// Buchungsstapelname.
        /// </summary>
        public string BookingSessionName { get; private set; }

        /// <summary>
        /// Kontonummer, zu der gebucht wird.
        /// </summary>
        public string AccountNumber { get; private set; }

        /// <summary>
        /// Gegenkontonummer.
        /// </summary>
        public string ContraAccountNumber { get; private set; }

        /// <summary>
        /// Buchungstext.
        /// </summary>
        public string BookingText { get; private set; }

        /// <summary>
        /// Buchungsmemo.
        /// </summary>
        public string BookingMemo { get; private set; }

        /// <summary>
        /// Betrag.
        /// </summary>
        public decimal Amount { get; private set; }

        /// <summary>
        /// Währung.
        /// </summary>
        public string Currency { get; private set; }

        /// <summary>
        /// Betrag in Mandantenwährung.
        /// </summary>
        public decimal? AmountInOwnCurrency { get; set; }

        /// <summary>
        /// Belegnummer.
        /// </summary>
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Ob der Versuch einer OP-Zuordnung unternommen werden soll.
        /// </summary>
        public bool TryOpenItemAssignment { get; set; }

        /// <summary>
        /// Kontrolliert die OP-Zuordnung.
        /// </summary>
        public BookingAssignmentOptions OpenItemAssignmentOptions { get; private set; }

        /// <summary>
        /// Kennzeichnet, dass diese Buchung die Anfangszahlung (Ausgleichen) darstellt.
        /// </summary>
        public bool IsInitialPayment { get; set; }

        /// <summary>
        /// <b>*** ERSETZT DURCH DIE NEUE EIGENSCHAFT <see cref="BookToDifferentPeriodIfBookingPeriodIsLocked"/> (MIT ANDEREM WERTETYP, FLAGS-ENUM)! ***</b>
        /// Wenn das Datum der Buchungsperiode gesperrt ist, wird auf die aktuelle Periode abgestellt.
        /// </summary>
        [Obsolete("Ersetzt durch BookToDifferentPeriodIfBookingPeriodIsLocked (Flags-Enum).", error: true)]
        public bool BookOnCurrentPeriodIfBookingPeriodIsLocked
        {
            // Returns the stored flag, not a value read back from the new enum property, so a
            // later direct write to the enum is not reflected here.
            get { return _legacyBookOnCurrentPeriod; }
            set
            {
                _legacyBookOnCurrentPeriod = value;
                // Every write works out the enum again from both legacy flags, so the order in
                // which the two are set does not change the result.
                ApplyLegacyPeriodOptions();
            }
        }

        /// <summary>
        /// <b>*** ERSETZT DURCH DIE NEUE EIGENSCHAFT <see cref="BookToDifferentPeriodIfBookingPeriodIsLocked"/> (MIT ANDEREM WERTETYP, FLAGS-ENUM)! ***</b>
        /// Wenn das Datum der Buchungsperiode gesperrt ist, wird auf die letzte offene Periode abgestellt.
        /// </summary>
        [Obsolete("Ersetzt durch BookToDifferentPeriodIfBookingPeriodIsLocked (Flags-Enum).", error: true)]
        public bool BookOnLastOpenPeriodIfBookingPeriodIsLocked
        {
            get { return _legacyBookOnLastOpenPeriod; }
            set
            {
                _legacyBookOnLastOpenPeriod = value;
                // Setting this to false after the other flag was set to true gives ToCurrent, not
                // No.
                ApplyLegacyPeriodOptions();
            }
        }

        /// <summary>
        /// Ob, bei gesperrter Buchungsperiode, auf eine andere Periode gebucht werden darf, und wenn dann auf welche.
        /// </summary>
        public BookToDifferentPeriod BookToDifferentPeriodIfBookingPeriodIsLocked { get; set; }

        /// <summary>
        /// Last-open beats current: with both legacy flags true the result is ToLastOpen. With both
        /// false the result is No, which overwrites any value set directly on the new property.
        /// </summary>
        private void ApplyLegacyPeriodOptions()
        {
            if (this._legacyBookOnLastOpenPeriod)
            {
                this.BookToDifferentPeriodIfBookingPeriodIsLocked = BookToDifferentPeriod.ToLastOpen;
            }
            else if (this._legacyBookOnCurrentPeriod)
            {
                this.BookToDifferentPeriodIfBookingPeriodIsLocked = BookToDifferentPeriod.ToCurrent;
            }
            else
            {
                this.BookToDifferentPeriodIfBookingPeriodIsLocked = BookToDifferentPeriod.No;
            }
        }
    }
}
