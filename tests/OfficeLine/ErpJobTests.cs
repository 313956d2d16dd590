/*
 * Tests several ERP add-on jobs end to end through their interop entry points, each against its
 * own freshly created database filled only with the rows the test needs. Every fact seeds tables
 * through ErpDb.Exec or SetProperty, calls one interop class with the host's COM client object,
 * and then reads the resulting rows back with ErpDb.Scalar. ErpDb builds both client objects over
 * its connection: the engine client for engine calls and contexts, and its interop wrapper for the
 * COM classes. MarkingCommonMethod is a configured hook whose only effect is a value the test can
 * check.
 */
using System;
using jalteza.Common;
using jalteza.OfficeLine.Common;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;
using Xunit;
using Interop = jalteza.OfficeLine.Common.Interop;
using Modules = jalteza.Common.Modules;

namespace jalteza.Tests.OfficeLine
{
    /// <summary>
    /// ERP jobs through their COM classes, each on a fresh stand-in database with its own rows.
    /// </summary>
    public sealed class ErpJobTests : IDisposable
    {
        private const short ClientId = 7;
        /// <summary>
        /// xUnit creates a new instance of the class for each fact, so each test gets its own
        /// database, which Dispose releases afterwards.
        /// </summary>
        private readonly ErpDb _db = new ErpDb(ClientId);

        [Fact]
        public void SetModuleVersionAndDate_InsertsThenUpdatesTheHostRow()
        {
            // Initialize must run with the interop client before any other call on Utilities in
            // this test.
            var utilities = new Interop.Utilities();
            utilities.Initialize(_db.Mandant);
            var first = new DateTime(2024, 3, 1, 8, 0, 0);
            var second = new DateTime(2024, 5, 17, 10, 30, 0);

            // Both calls use the same module and host, so the second call has to update the row
            // written by the first rather than add another.
            utilities.SetModuleVersionAndDate(Modules.LBAbfBasis, "1.2.3", first);
            utilities.SetModuleVersionAndDate(Modules.LBAbfBasis, "1.2.4", second);

            const string where = " FROM LBSysVersionen WHERE ModulID = @mod AND Bezeichnung = 'Addin' AND Hostname = @host";
            // The filter pins the row to this module, the 'Addin' label and the current machine
            // name, which is the host the calls record.
            Assert.Equal(1L, Convert.ToInt64(_db.Scalar("SELECT COUNT(*)" + where, "@mod", (short)Modules.LBAbfBasis, "@host", Environment.MachineName)));
            Assert.Equal("1.2.4", _db.Scalar("SELECT Version" + where, "@mod", (short)Modules.LBAbfBasis, "@host", Environment.MachineName));
            // The second argument is DateTime.MinValue, and the assertion expects the date from
            // the second call, which shows the getter reads back the updated row.
            Assert.Equal(second, utilities.GetModuleVersion(Modules.LBAbfBasis, DateTime.MinValue));
        }

        [Fact]
        public void ExecuteCommonMethod_RunsTheConfiguredHookOnTheParameterBag()
        {
            // The hook's file is found as "<shared folder>\<assembly>"; under Mono the test run sets
            // MONO_IOMAP (tests/test.runsettings) so that the backslash is a separator.
            _db.Exec("INSERT INTO LBSysCommonMethods (Token, Property, Method, [Index], TypeName, AssemblyName, Plattform) VALUES ('Beleg', 'Speichern', 'Nach', 0, @t, 'jalteza.Tests.dll', 'NET')",
                "@t", typeof(MarkingCommonMethod).FullName);
            // The bag is passed by ref, and after the call the hook's value is read from it, so
            // the call has to hand the same underlying bag to the hook.
            var bag = new Sagede.OfficeLine.Interop90.ParameterBag();
            string error = null;

            // The arguments come in the order token, method, property, while the seeded row stores
            // Property 'Speichern' and Method 'Nach'. The error text is passed as the assertion
            // message, so a failure shows the reason.
            Assert.True(new Interop.CommonMethodsHandler().ExecuteCommonMethod("Beleg", "Nach", "Speichern", _db.Mandant, ref bag, ref error), error);
            // The hook stores mandant.Id under "RanFor", so finding ClientId here proves the
            // configured type was loaded and run for this client.
            Assert.Equal(ClientId, bag.GetRealObject.ObjectValues["RanFor"]);
        }

        [Fact]
        public void CalculateForDocument_PricesMainClassPerItemPlusSecondaryClassAddition()
        {
            // A3 is in shipping class 3 and A1 in class 1, so A3 sets the main class and A1 is the
            // secondary one.
            _db.Exec("INSERT INTO KHKArtikel (Mandant, Artikelnummer, USER_Versandklasse) VALUES (@m, 'A3', 3), (@m, 'A1', 1)", "@m", ClientId);
            const string rates = "INSERT INTO LBVersandklassenZuordnung (Mandant, Versandklasse, Land, Versand, Lieferbedingung, Preis, Zusatzkosten, ZuschlagID, IstStandard) VALUES ";
            // Class 3 has three rows: D/DHL/STD (4.90, 1.00, addition 12), a D/UPS/EXP row flagged
            // as standard that matches neither the document's carrier nor its condition, and a
            // catch-all row with no country priced at 99. Class 1's D/DHL/STD row supplies the
            // 0.50 extra charge per secondary item; its 3.00 price does not appear in the expected
            // total.
            _db.Exec(rates + "(@m, '3', 'D', 'DHL', 'STD', 4.90, 1.00, 12, 0), (@m, '3', 'D', 'UPS', 'EXP', 9.90, 2.00, 13, -1), (@m, '3', NULL, 'DHL', 'STD', 99, 9, 14, 0), "
                           + "(@m, '1', 'D', 'DHL', 'STD', 3.00, 0.50, 15, 0)", "@m", ClientId);
            // Country D, carrier DHL and condition STD are the keys the rate rows above are
            // matched against.
            var document = new Beleg(_db.Client, Erfassungsart.Verkauf) { Wkz = "EUR", A1Land = "D", A1Postleitzahl = "10115", Versand = "DHL", Lieferbedingung = "STD" };
            document.Positionen.Add(new BelegPosition(document) { Positionstyp = Positionstyp.Artikel, Artikelnummer = "A3", Menge = 2, Gesamtpreis = 40, VKGesamtgewicht = 4 });
            document.Positionen.Add(new BelegPosition(document) { Positionstyp = Positionstyp.Artikel, Artikelnummer = "A1", Menge = 1, Gesamtpreis = 10, VKGesamtgewicht = 1 });

            // The engine document is wrapped in the interop document type because that is what the
            // COM entry point takes.
            var result = new Interop.ShippingCostsCalculation().CalculateForDocument(_db.Mandant, new Sagede.OfficeLine.Wawi.BelegEngine.Interop90.AbfBeleg(document));

            // Region 'D' beats the catch-all row; DHL/STD matches the document: 4.90 + (2-1) * 1.00 + 1 * 0.50.
            Assert.Equal(6.40m, result.TotalForwardingCharges);
            Assert.Equal("DHL", result.Carrier);
            Assert.Equal("STD", result.DeliveryCondition);
            // The addition id 12 comes from the chosen class-3 row, not from the class-1 row's 15.
            Assert.Equal(12, result.AdditionId);
            // This is the larger of the two items' classes, 3 and 1.
            Assert.Equal(3, result.MaxForwardingClass);
            Assert.False(result.HasEbaySalesPositions);
        }

        [Fact]
        public void GetShippingTrackingLink_FillsTheLongestMatchingPrefixTemplate()
        {
            // SCOPE_IDENTITY returns a decimal, so the id is converted before it is passed to the
            // link lookup.
            var id = Convert.ToInt32(_db.Scalar("INSERT INTO LBVLogVersanddaten (Mandant, PaketID, Empf_Land, Empf_PLZ) VALUES (@m, '00340123', 'DE', '10115'); SELECT SCOPE_IDENTITY();", "@m", ClientId));
            // All three prefixes match the package id 00340123. The longest, 00340, is restricted
            // to country AT, while the recipient is DE, so the 0034 template for DE is the one
            // that must win, ahead of the shorter generic 003 row.
            _db.Exec("INSERT INTO LBSysTrackingLinks (Mandant, TrackingNumberPrefix, Language, CountryOfDelivery, TrackingLink) VALUES "
                     + "(@m, '003', '-1', '*', 'https://generic.example/{0}'), (@m, '0034', 'D', 'DE', 'https://track.example/?id={0}&zip={1}&c={2}'), "
                     + "(@m, '00340', 'D', 'AT', 'https://other-country.example/{0}')", "@m", ClientId);

            // The winning template's three placeholders are filled with the package id, the
            // recipient's postal code and the recipient's country, in that order.
            Assert.Equal("https://track.example/?id=00340123&zip=10115&c=DE", new Interop.ShippingInfoManager().GetShippingTrackingLink(_db.Mandant, id));
        }

        [Fact]
        public void CreateDefaultAccount_TakesNextFreeNumberAfterLastSuffixAndSavesTheAccount()
        {
            // Address 5 delivers to FR.
            _db.Exec("INSERT INTO KHKAdressen (Mandant, Adresse, Matchcode, LieferLand) VALUES (@m, 5, 'Muster', 'FR')", "@m", ClientId);
            // This delivery-threshold row for FR from origin D is marked exceeded (-1), and the
            // account's Besteuerung is checked against this setup further down.
            _db.Exec("INSERT INTO KHKLieferschwellen (Mandant, Land, Herkunftsland, Ueberschritten) VALUES (@m, 'FR', 'D', -1)", "@m", ClientId);
            // The last suffix logged for preset D at length 6 (the preset letter plus five digits)
            // is 41, so the search for a free number starts after it.
            _db.Exec("INSERT INTO LBSysLastCreatedKtoSuffix (Mandant, Preset, KtoLength, Suffix) VALUES (@m, 'D', 6, 41)", "@m", ClientId);
            // D00042 already exists, so suffix 42 is skipped and 43 is the first free number.
            _db.Exec("INSERT INTO KHKKontokorrent (Mandant, Kto, KtoArt, Adresse) VALUES (@m, 'D00042', 'D', 1)", "@m", ClientId);
            var library = new Interop.AccountLibrary();
            library.Initialize(_db.Mandant);

            // Default customer format: mask of 5 + preset "D"; 41 is logged, 42 is taken.
            Assert.Equal("D00043", library.CreateDefaultAccount(5, AccountTypes.Debitor, "D"));

            const string row = "SELECT {0} FROM KHKKontokorrent WHERE Mandant = @m AND Kto = 'D00043'";
            Assert.Equal("D", _db.Scalar(string.Format(row, "KtoArt"), "@m", ClientId));
            Assert.Equal(5L, Convert.ToInt64(_db.Scalar(string.Format(row, "Adresse"), "@m", ClientId)));
            Assert.Equal(3L, Convert.ToInt64(_db.Scalar(string.Format(row, "Besteuerung"), "@m", ClientId)));
            // After the account is saved, the logged suffix moves forward to the number actually
            // used.
            Assert.Equal(43L, Convert.ToInt64(_db.Scalar("SELECT Suffix FROM LBSysLastCreatedKtoSuffix WHERE Mandant = @m AND Preset = 'D' AND KtoLength = 6", "@m", ClientId)));
        }

        [Fact]
        public void CalculatePrepayment_FlagsOrdersPaidUnderpaidAndOverpaidByPrepaymentsBookedWithinTolerances()
        {
            _db.SetProperty(367161102, "VK;VK2");   // prepaid payment conditions
            _db.SetProperty(367161108, "2");        // underpayment tolerance
            _db.SetProperty(367161109, "3");        // overpayment tolerance
            // Account 1200 in EUR and account 1590 are the two ledger accounts passed to each
            // Booking call below.
            _db.Exec("INSERT INTO KHKSachkonten (Mandant, SaKto, WKz, Aktiv) VALUES (@m, '1200', 'EUR', -1), (@m, '1590', NULL, -1)", "@m", ClientId);
            // D10001 is the invoice recipient on every seeded order.
            _db.Exec("INSERT INTO KHKKontokorrent (Mandant, Kto, KtoArt, Adresse) VALUES (@m, 'D10001', 'D', 1)", "@m", ClientId);
            // VK and VK2 are the conditions listed as prepaid above. BAR is not in that list.
            _db.Exec("INSERT INTO KHKZahlungskonditionen (Zahlungskond, Mandant) VALUES ('VK', @m), ('VK2', @m), ('BAR', @m)", "@m", ClientId);
            // Order id, price flag (0 = net, tolerance not applied without a tax-free addition), payment.
            var orders = new[] { (1, 1, 98m), (2, 1, 97m), (3, 1, 104m), (4, 0, 99m) };
            // The context opened for LBReweBasis covers the whole foreach, with no braces, and is
            // shared by all four bookings.
            using (var context = _db.Context(Modules.LBReweBasis))
            foreach (var (id, priceFlag, paid) in orders)
            {
                // The same string is stored as USER_BelegjahrBelegnummer and used both as the
                // search term and as a booking reference, which is how each payment finds its own
                // order.
                var op = "2026-" + id;
                _db.Exec("INSERT INTO KHKVKVorgaenge (Mandant, VorID, GGErfuellt) VALUES (@m, @id, 0)", "@m", ClientId, "@id", id);
                _db.Exec("INSERT INTO KHKVKBelegeVorgaenge (Mandant, BelID, VorID) VALUES (@m, @id, @id)", "@m", ClientId, "@id", id);
                // All four orders have a Bruttobetrag of 100 and differ only in their price flag.
                _db.Exec("INSERT INTO KHKVKBelege (Mandant, BelID, Belegkennzeichen, Belegjahr, Belegnummer, Rechnungsempfaenger, Wkz, Bruttobetrag, Preiskennzeichen, SaveStatus, USER_BelegjahrBelegnummer) "
                    + "VALUES (@m, @id, 'VVA', 2026, @id, 'D10001', 'EUR', 100, @pk, 2, @op)", "@m", ClientId, "@id", id, "@pk", (short)priceFlag, "@op", op);
                // VK 60 plus VK2 40 make 100. The BAR row of 500 uses a condition outside the
                // prepaid list.
                _db.Exec("INSERT INTO KHKVKBelegeZKD (Mandant, BelID, Zahlungskond, Betrag) VALUES (@m, @id, 'VK', 60), (@m, @id, 'VK2', 40), (@m, @id, 'BAR', 500)", "@m", ClientId, "@id", id);
                // The prepayment is booked (J51) to the order found by its number, which opens its open item.
                var search = new BookingAssignmentOptions(paid, "EUR") { SearchForOrderWithBelegnummer = true, BelegnummerSearchTerm = op, UnderpaymentTolerance = 5, OverpaymentTolerance = 5 };
                Assert.True(new Accounting(context).Booking("tester", 1, op, new DateTime(2026, 3, 12), "Zahlungen", "Anzahlung", "Memo", paid, "EUR", "1200", "1590", true, op, null, search,
                    jalteza.Common.Accounting.BookToDifferentPeriod.No));
            }
            var utilities = new Interop.Utilities();
            utilities.Initialize(_db.Mandant);

            // A single call classifies every seeded order and writes the result into USER_Bezahlt.
            Assert.True(utilities.CalculatePrepayment());

            // Prepaid amount 100: 98 lies within [98, 103] (paid), 97 below (underpaid), 104 above
            // (overpaid); the net order gets no tolerance, so 99 is underpaid.
            foreach (var (id, expected) in new[] { (1, 1L), (2, 2L), (3, 3L), (4, 2L) })
                Assert.Equal(expected, Convert.ToInt64(_db.Scalar("SELECT USER_Bezahlt FROM KHKVKBelege WHERE Mandant = @m AND BelID = @id", "@m", ClientId, "@id", id)));
        }

        [Fact]
        public void IsPaymentDifferenceAddtionTaxFree_FollowsTheTaxClassOfTheAdditionsItem()
        {
            // The configured addition is 9, which points to item ZD.
            _db.SetProperty(367161117, "9");        // payment-difference addition id
            // Addition 8 and its item ZT are not configured, so ZT's tax class must not affect the
            // result.
            _db.Exec("INSERT INTO KHKZuschlagsarten (Mandant, ZuschlagID, Artikelnummer) VALUES (@m, 9, 'ZD'), (@m, 8, 'ZT')", "@m", ClientId);
            // ZD has tax class 0, which the first assertion expects to count as tax-free.
            _db.Exec("INSERT INTO KHKArtikel (Mandant, Artikelnummer, Steuerklasse) VALUES (@m, 'ZD', 0), (@m, 'ZT', 1)", "@m", ClientId);
            var library = new Interop.DocumentLibrary();

            Assert.True(library.IsPaymentDifferenceAddtionTaxFree(_db.Mandant));

            // Changing only ZD's tax class flips the result, which shows the check reads the
            // current row on each call.
            _db.Exec("UPDATE KHKArtikel SET Steuerklasse = 1 WHERE Mandant = @m AND Artikelnummer = 'ZD'", "@m", ClientId);
            Assert.False(library.IsPaymentDifferenceAddtionTaxFree(_db.Mandant));
        }

        /// <summary>
        /// Called by xUnit after each fact, so every test's database is released even when an
        /// assertion fails.
        /// </summary>
        public void Dispose() => _db.Dispose();
    }

    /// <summary>A hook as the ERP's common methods configure it: it marks the parameter bag.</summary>
    public class MarkingCommonMethod : CommonMethodBase
    {
        /// <summary>
        /// The parameter bag is passed by ref, and the value is written into it in place so the
        /// caller can read it after the hook returns.
        /// </summary>
        public override void Execute(Sagede.OfficeLine.Engine.Mandant mandant, ref Sagede.OfficeLine.Shared.ParameterBag parameterBag)
        {
            parameterBag.ObjectValues["RanFor"] = mandant.Id;
        }
    }

    /// <summary>A fresh stand-in database with the client objects the host passes in.</summary>
    internal sealed class ErpDb : StandInDb
    {
        /// <summary>
        /// This is kept only so SetProperty can scope its rows to the client.
        /// </summary>
        private readonly short _clientId;

        public ErpDb(short clientId)
            : base("erpjobs-")
        {
            _clientId = clientId;
            // The engine client is built over the base class's connection for user "tester". It
            // has to exist before the interop wrapper on the next line, which takes it as input.
            Client = new Sagede.OfficeLine.Engine.Mandant(clientId, "tester", Connection);
            Mandant = new Sagede.OfficeLine.Interop90.Mandant(Client);
        }

        public Sagede.OfficeLine.Engine.Mandant Client { get; }
        public Sagede.OfficeLine.Interop90.Mandant Mandant { get; }

        /// <summary>A client context of the add-on over the client, as a job opens it.</summary>
        public OfficeLineClientContext Context(Modules module = Modules.LBAbfBasis) => new OfficeLineClientContext(Client, module, "test");

        /// <summary>
        /// This always inserts a new client property row with Jahr 0. It never updates an existing
        /// one, so each test sets a property at most once.
        /// </summary>
        public void SetProperty(int property, string value) =>
            Exec("INSERT INTO KHKMandanten (Mandant, Jahr, Eigenschaft, Wert) VALUES (@m, 0, @p, @v)", "@m", _clientId, "@p", property, "@v", value);
    }
}
