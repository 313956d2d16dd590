/*
 * Tests client settings, tax determination, fee and payment bookings, split-invoice balancing and
 * a few accounting helpers against a per-test database for client 9. Each test inserts only the
 * rows it needs through _db. It then resolves the service from the context's IoC container, or
 * builds it on the context, and checks the outcome by reading back the tables the service wrote.
 * The context is opened in the constructor, so every test finds it ready. Dispose releases the
 * context first and the database second, the reverse of creation order.
 */
using System;
using jalteza.Common;
using jalteza.OfficeLine.Common;
using jalteza.OfficeLine.Common.Client;
using jalteza.OfficeLine.Common.Financial;
using Xunit;
using Modules = jalteza.Common.Modules;

namespace jalteza.Tests.OfficeLine
{
    /// <summary>
    /// Accounting and client jobs (J23, J49, J50, J51, J52, J54, J55), each on a fresh stand-in database with its own rows.
    /// </summary>
    public sealed class AccountingJobTests : IDisposable
    {
        private const short ClientId = 9;
        /// <summary>
        /// xUnit builds a new instance of the class for each fact, so every test starts from an
        /// empty database of its own.
        /// </summary>
        private readonly ErpDb _db = new ErpDb(ClientId);
        private readonly OfficeLineClientContext _context;

        public AccountingJobTests()
        {
            // The context is opened for the LBReweBasis module; every resolve and service call in
            // the tests goes through it.
            _context = _db.Context(Modules.LBReweBasis);
        }

        [Fact]
        public void ClientIsConnected_IsTrueOnlyWhenTheClientsFirstSettingAnswers()
        {
            // Nothing has been written yet, so the first check sees no client settings at all.
            var utilities = new Utilities();
            Assert.False(utilities.ClientIsConnected(_context));

            // Property 1 is the only row added between the two checks, so its presence alone turns
            // the answer from false to true.
            _db.SetProperty(1, "Testmandant");
            Assert.True(utilities.ClientIsConnected(_context));
        }

        [Fact]
        public void ClientDetails_ReadCountryFormatCurrencyAndActiveOrderConfirmationTypes()
        {
            // Properties 101, 102 and 103 back the country code, the currency and the account
            // format that the provider reads below.
            _db.SetProperty(101, "AT");
            _db.SetProperty(102, "CHF");
            // The format string holds two key/value parts: "Mask" gives the mask 999999 and
            // "Presets" is split on ';' into D and E.
            _db.SetProperty(103, "\"Mask\":=\"999999\"; \"Presets\":=\"D;E\"");
            const string types = "INSERT INTO KHKVKBelegarten (Kennzeichen, Aktiv, Richtung, IstAngebot, IstLieferschein, IstRechnung, IstAuftragsbestaetigung, Belegart) VALUES ";
            // VAB and VAA are active (-1) order confirmations. VAX is an order confirmation but
            // inactive (0), and VFR is active but flagged as an invoice, not a confirmation.
            _db.Exec(types + "('VAB', -1, 1, 0, 0, 0, -1, 1), ('VAA', -1, 1, 0, 0, 0, -1, 1), ('VAX', 0, 1, 0, 0, 0, -1, 1), ('VFR', -1, 1, 0, 0, -1, 0, 1)");
            // The provider is resolved after the rows exist; all of its answers come from the
            // properties and types inserted above.
            var provider = _context.IocContainer.Resolve<IClientDetailsProvider>();

            Assert.Equal("AT", provider.GetClientCountryCode());
            Assert.Equal("CHF", provider.GetClientCurrency(new DateTime(2026, 3, 1)));
            // The format is asked for debtor accounts; property 103 is the only format row
            // present.
            var format = provider.GetClientAccountFormat(AccountTypes.Debitor);
            Assert.Equal("999999", format.Mask);
            Assert.Equal(new[] { "D", "E" }, format.Presets);
            // Only active order confirmations, sorted by code; the inactive one and the invoice type are left out.
            Assert.Equal(new[] { "VAA", "VAB" }, provider.GetOrderConfirmationDocumentTypes());
        }

        [Fact]
        public void CalculateTaxation_TaxesADeliveryInsideAForeignWarehouseCountryWithThatCountrysCodesValidAtTheDate()
        {
            // Client country D (default); goods stored in AT and delivered within AT to a customer without VAT id; the client is registered in AT.
            _db.Exec("INSERT INTO KHKKontokorrent (Mandant, Kto, KtoArt, Adresse) VALUES (@m, 'D10001', 'D', 1)", "@m", ClientId);
            // The client has a VAT id whose origin country is AT, which the taxation check needs
            // for the warehouse country.
            _db.Exec("INSERT INTO LBSysEuSteuernummer (Mandant, Herkunftsland, UStID) VALUES (@m, 'AT', 'ATU12345678')", "@m", ClientId);
            // AT has rows for tax classes 1 to 3, and '*' has a row for class 1 only. The expected
            // class 1 code is 20, not 1, so the AT rows take precedence here.
            _db.Exec("INSERT INTO KHKSteuerklassenLaender (Land, Steuerklasse, SteuercodeLieferung) VALUES ('AT', 1, 20), ('AT', 2, 21), ('AT', 3, 23), ('*', 1, 1)");
            // Code 21 only starts after the booking date, so its predecessor 22 is used; code 23 starts on it and is used.
            _db.Exec("INSERT INTO KHKSteuertabelle (Steuercode, GueltigAb, AltBuchenAuf, AltBuchenVariante) VALUES (20, NULL, NULL, NULL), (21, @d, 22, 2), (22, NULL, NULL, NULL), (23, @t, 24, 2), (24, NULL, NULL, NULL)",
                "@d", DateTime.Today.AddYears(1), "@t", DateTime.Today);
            // The tax manager comes from the container, so it reads the same client rows.
            var taxManager = _context.IocContainer.Resolve<jalteza.OfficeLine.Common.Documents.ITaxManager>();

            // The two country arguments are both AT, giving a delivery that starts and ends in the
            // warehouse country, and D10001 is the customer account inserted above.
            var result = taxManager.CalculateTaxation("AT", "1010", "D10001", false, false, "AT");

            Assert.Equal((short)1, result.Taxiation);   // home-country taxation (of the warehouse country)
            Assert.True(result.HasToSetManualTaxCodes);
            // The map has one entry per AT tax class: class 1 keeps 20 (no start date), class 2
            // falls back to 22, and class 3 keeps 23.
            Assert.Equal(new System.Collections.Generic.Dictionary<short, short> { [1] = 20, [2] = 22, [3] = 23 }, result.TaxCodeOfTaxClass);
            // EuCountry stays null in this case, where both countries given are AT.
            Assert.Null(result.EuCountry);
        }

        [Fact]
        public void FeesBooking_PostsTheNegativeFeeFromTheFeesAccountToTheBankAccountInAnOwnSession()
        {
            // Bank account 1200 carries EUR and fees account 4970 has no currency; both are active
            // (-1).
            _db.Exec("INSERT INTO KHKSachkonten (Mandant, SaKto, WKz, Aktiv) VALUES (@m, '1200', 'EUR', -1), (@m, '4970', NULL, -1)", "@m", ClientId);
            // The Accounting service is built directly on the context rather than resolved.
            var accounting = new Accounting(_context);

            // The journal is 3, the document number 4711 and the booking date 10 March 2026. The
            // period is year * 1000 + month, 2026 * 1000 + 3 = 2026003, as the queries below
            // expect.
            Assert.True(accounting.FeesBooking("tester", 3, "4711", new DateTime(2026, 3, 10), "Gebuehren", "Kontogebuehr", "Memo", -5.5m, "EUR", "1200", "4970", false));

            // A negative amount swaps the sides: debit on the fees account, credit on the bank account, amount unsigned.
            const string row = "SELECT Kto FROM KHKBuchungsjournal WHERE Mandant = @m AND SollHaben = @sh AND Betrag = 5.5 AND Journal = 3 AND Periode = 2026003 AND Belegnummer = 4711";
            // The fees account 4970 is found on side S for 5.5, even though the amount passed was
            // -5.5.
            Assert.Equal("4970", _db.Scalar(row, "@m", ClientId, "@sh", "S"));
            Assert.Equal("1200", _db.Scalar(row, "@m", ClientId, "@sh", "H"));
            // Exactly one session row with this name, user and period shows the booking opened its
            // own session.
            Assert.Equal(1L, Convert.ToInt64(_db.Scalar("SELECT COUNT(*) FROM KHKBuchungserfassungSitzungen WHERE Mandant = @m AND Periode = 2026003 AND Bezeichnung = 'Gebuehren' AND Benutzer = 'tester'", "@m", ClientId)));
        }

        [Fact]
        public void Booking_AssignsThePaymentToTheInvoiceWithTheClosestAmountByReference()
        {
            // 1590 is the temporary account passed as the counter account; the payment should end
            // up on a customer instead.
            _db.Exec("INSERT INTO KHKSachkonten (Mandant, SaKto, WKz, Aktiv) VALUES (@m, '1200', 'EUR', -1), (@m, '1590', NULL, -1)", "@m", ClientId);
            _db.Exec("INSERT INTO KHKKontokorrent (Mandant, Kto, KtoArt, Adresse) VALUES (@m, 'D10001', 'D', 1), (@m, 'D10002', 'D', 2)", "@m", ClientId);
            // VFR is marked for transfer to accounting (-1), which makes its invoices candidates
            // for matching.
            _db.Exec("INSERT INTO KHKVKBelegarten (Kennzeichen, MitFibuUebergabe, FibuUebergabeMode) VALUES ('VFR', -1, 0)");
            // Two invoices carry the payment's reference: 98 (gap 2) and 120 (gap 20) for a payment of 100.
            foreach (var (id, account, gross) in new[] { (1, "D10001", 98m), (2, "D10002", 120m) })
            {
                // Both invoice headers carry the reference RE-777, so the reference alone cannot
                // decide between them.
                _db.Exec("INSERT INTO KHKVKBelege (Mandant, BelID, Belegkennzeichen, Belegjahr, Belegnummer, Belegdatum, Rechnungsempfaenger, Referenznummer, Wkz, Bruttobetrag) "
                         + "VALUES (@m, @id, 'VFR', 2026, @id, @d, @a, 'RE-777', 'EUR', @b)", "@m", ClientId, "@id", id, "@d", DateTime.Now, "@a", account, "@b", gross);
                // Each invoice gets payment term Z14 for its full gross amount.
                _db.Exec("INSERT INTO KHKVKBelegeZKD (Mandant, BelID, Zahlungskond, Betrag) VALUES (@m, @id, 'Z14', @b)", "@m", ClientId, "@id", id, "@b", gross);
                // The open items are numbered 2026-1 and 2026-2 and sit on each invoice's own
                // customer account.
                _db.Exec("INSERT INTO KHKOpHauptsatz (Mandant, OpNr, KtoKo, KtoArt, Wkz, Zahlungskond, SRechnung) VALUES (@m, @op, @a, 'D', 'EUR', 'Z14', @b)",
                    "@m", ClientId, "@op", "2026-" + id, "@a", account, "@b", gross);
            }

            // The payment of 100 goes from bank 1200 against reference RE-777. Gaps are |100 - 98|
            // = 2 and |100 - 120| = 20, so the first invoice wins.
            Assert.True(new Accounting(_context).Booking("tester", 1, "RE-777", new DateTime(2026, 3, 12), "Zahlungen", "Zahlung", "Memo", 100m, "EUR", "1200", "1590", false));

            // The bank account is debited and the closer invoice's recipient credited (not the temporary account).
            const string row = "SELECT Kto FROM KHKBuchungsjournal WHERE Mandant = @m AND SollHaben = @sh AND Betrag = 100";
            Assert.Equal("1200", _db.Scalar(row, "@m", ClientId, "@sh", "S"));
            // The credit side names D10001, the first invoice's recipient, instead of the
            // temporary account 1590.
            Assert.Equal("D10001", _db.Scalar(row, "@m", ClientId, "@sh", "H"));
        }

        [Fact]
        public void Booking_TakesTheInvoicesCashDiscountWithinItsDeadlineAndSettlesIt()
        {
            _db.Exec("INSERT INTO KHKSachkonten (Mandant, SaKto, WKz, Aktiv) VALUES (@m, '1200', 'EUR', -1), (@m, '1590', NULL, -1)", "@m", ClientId);
            _db.Exec("INSERT INTO KHKKontokorrent (Mandant, Kto, KtoArt, Adresse) VALUES (@m, 'D10001', 'D', 1)", "@m", ClientId);
            // As in the previous test, VFR is marked for transfer to accounting so its invoice can
            // be matched.
            _db.Exec("INSERT INTO KHKVKBelegarten (Kennzeichen, MitFibuUebergabe, FibuUebergabeMode) VALUES ('VFR', -1, 0)");
            // Only one invoice carries RE-778, so this test is about the discount, not about
            // choosing an invoice.
            _db.Exec("INSERT INTO KHKVKBelege (Mandant, BelID, Belegkennzeichen, Belegjahr, Belegnummer, Belegdatum, Rechnungsempfaenger, Referenznummer, Wkz, Bruttobetrag) "
                     + "VALUES (@m, 1, 'VFR', 2026, 1, @d, 'D10001', 'RE-778', 'EUR', 119)", "@m", ClientId, "@d", DateTime.Now);
            _db.Exec("INSERT INTO KHKVKBelegeZKD (Mandant, BelID, Zahlungskond, Betrag) VALUES (@m, 1, 'Z14', 119)", "@m", ClientId);
            // 2 % discount until 15.03.; the payment of 116.62 on 12.03. is within the deadline.
            _db.Exec("INSERT INTO KHKOpHauptsatz (Mandant, OpNr, KtoKo, KtoArt, Wkz, Zahlungskond, SRechnung, Skontoprozent1, SkontoFaelligkeit1) "
                     + "VALUES (@m, '2026-1', 'D10001', 'D', 'EUR', 'Z14', 119, 2, @f)", "@m", ClientId, "@f", new DateTime(2026, 3, 15));

            // 2 % of 119 is 2.38, and 119 - 2.38 = 116.62, exactly the payment. The payment date
            // of 12 March is before the 15 March deadline.
            Assert.True(new Accounting(_context).Booking("tester", 1, "RE-778", new DateTime(2026, 3, 12), "Zahlungen", "Zahlung", "Memo", 116.62m, "EUR", "1200", "1590", false));

            const string item = " FROM KHKOpHauptsatz WHERE Mandant = @m AND OpNr = '2026-1'";
            // The discount actually taken is written to the open item.
            Assert.Equal(2.38m, Convert.ToDecimal(_db.Scalar("SELECT SSkonto" + item, "@m", ClientId)));
            // -1 marks the open item as settled: payment plus discount cover the full 119.
            Assert.Equal(-1, Convert.ToInt32(_db.Scalar("SELECT IstAusgebucht" + item, "@m", ClientId)));
        }

        [Fact]
        public void HandleSplitPaymentOpenInvoices_OffsetsASplitInvoiceAgainstItsSinglePaymentOnly()
        {
            // D1: 4711.1 (60) + 4711.2 (40 less 2 discount) = 98, one payment of 98. D2: 5000.1 + 5000.2 = 50, two payments of 50 (ambiguous).
            _db.Exec("INSERT INTO KHKOpHauptsatz (Mandant, OpNr, KtoKo, KtoArt, Wkz, Adresse, Journal, OpDatum, SRechnung, SZahlung, SSkonto) VALUES "
                     + "(@m, '4711.1', 'D1', 'D', 'EUR', 1, 1, '2026-11-02', 60, 0, 0), (@m, '4711.2', 'D1', 'D', 'EUR', 1, 1, '2026-11-03', 40, 0, 2), "
                     + "(@m, 'Z1', 'D1', 'D', 'EUR', 1, 1, '2026-11-20', 0, 98, 0), (@m, '5000.1', 'D2', 'D', 'EUR', 2, 1, '2026-11-02', 30, 0, 0), "
                     + "(@m, '5000.2', 'D2', 'D', 'EUR', 2, 1, '2026-11-02', 20, 0, 0), (@m, 'Z2', 'D2', 'D', 'EUR', 2, 1, '2026-11-20', 0, 50, 0), "
                     + "(@m, 'Z3', 'D2', 'D', 'EUR', 2, 1, '2026-11-21', 0, 50, 0)", "@m", ClientId);
            // The balancing service is resolved from the container and reads the open items
            // inserted above.
            var balancing = _context.IocContainer.Resolve<IOpenInvoiceBalancing>();

            // The arguments are the cut-off date 1 December 2026, journal 1 and the texts for the
            // offsetting entry. The result 1 counts only the D1 split invoice as offset.
            Assert.Equal(1, balancing.HandleSplitPaymentOpenInvoices(new DateTime(2026, 12, 1), 1, "AUSGL-2", "Split"));

            const string open = "SELECT COUNT(*) FROM KHKOpHauptsatz WHERE Mandant = @m AND KtoKo = @k AND IstAusgebucht = 0";
            // All three D1 rows are settled: 60 + 40 - 2 discount = 98, which equals payment Z1.
            Assert.Equal(0L, Convert.ToInt64(_db.Scalar(open, "@m", ClientId, "@k", "D1")));
            // D2's four rows stay open: the two parts sum to 50, but both Z2 and Z3 pay 50, so no
            // single payment can be chosen.
            Assert.Equal(4L, Convert.ToInt64(_db.Scalar(open, "@m", ClientId, "@k", "D2")));
        }

        [Fact]
        public void AccountingHelpers_PostingsCheckEquilibriumFlagAndHomeCurrencyConversion()
        {
            // One journal row for account type S, account 1200, is what the existence check below
            // finds.
            _db.Exec("INSERT INTO KHKBuchungsjournal (Mandant, Journal, Periode, KtoArt, Kto, SollHaben, Betrag) VALUES (@m, 1, 2026003, 'S', '1200', 'S', 10)", "@m", ClientId);
            // VFR's equilibrium value is 2. The VLS row (0) shows the lookup is per document type.
            _db.Exec("INSERT INTO KHKVKBelegarten (Kennzeichen, Gleichgewichtsstatistik) VALUES ('VFR', 2), ('VLS', 0)");
            // Only period 2026001 has a USD rate, so a March date (period 2026003) must reach back
            // to it.
            _db.Exec("INSERT INTO KHKWaehrungskurse (Mandant, Wkz, Periode, Kurs) VALUES (@m, 'USD', 2026001, 1.25)", "@m", ClientId);
            var library = _context.IocContainer.Resolve<DocumentLibrary>();

            // 1200 has a journal row and 1300 has none, so the two calls should differ.
            Assert.True(library.FinancialAccountConversionExists("S", "1200"));
            Assert.False(library.FinancialAccountConversionExists("S", "1300"));
            Assert.Equal((short)2, library.GetImpactOnEquilibrium("VFR"));

            // The own currency comes back unchanged; USD uses the latest rate up to the date's period (100 / 1.25).
            Assert.Equal(100m, Utilities.ConvertToEigenwaehrung(_context, 100m, "EUR", new DateTime(2026, 3, 5)));
            // 100 / 1.25 = 80.
            Assert.Equal(80m, Utilities.ConvertToEigenwaehrung(_context, 100m, "USD", new DateTime(2026, 3, 5)));
            // XYZ has no rate at all, so the conversion gives null rather than a number.
            Assert.Null(Utilities.ConvertToEigenwaehrung(_context, 100m, "XYZ", new DateTime(2026, 3, 5)));
        }

        /// <summary>
        /// xUnit calls Dispose after each fact, so every test's context and database are released.
        /// </summary>
        public void Dispose()
        {
            // The context is released before the database it was opened on.
            _context.Dispose();
            _db.Dispose();
        }
    }
}
