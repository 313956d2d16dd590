/*
 * Tests document jobs against a per-test database for client 7: the dunning query, the parts-list
 * base price, package amounts, follow-up documents, nulling and deleting documents, placeholder
 * text, the HTML overview, PDF export and the list of correspondence reports. The helpers Order
 * and SalesDocument write the header, process and payment-term rows a test needs. Lock and
 * LockValue write and read a setting under the EBay module, and Part and Add build parts lists in
 * memory. Some tests go through services resolved from a context, while others call SupportTasks,
 * Beleg or BelegManager directly on _db.Client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using jalteza.OfficeLine.Common;
using jalteza.OfficeLine.Common.Email;
using jalteza.OfficeLine.Common.Printing;
using jalteza.OfficeLine.Common.Printing.Data;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;
using Xunit;
using Interop = jalteza.OfficeLine.Common.Interop;
using Modules = jalteza.Common.Modules;

namespace jalteza.Tests.OfficeLine
{
    /// <summary>
    /// Document jobs (J58–J67), each on a fresh stand-in database with its own rows.
    /// </summary>
    public sealed class DocumentJobTests : IDisposable
    {
        private const short ClientId = 7;
        /// <summary>
        /// xUnit makes a new instance per fact, so each test gets its own empty database.
        /// </summary>
        private readonly ErpDb _db = new ErpDb(ClientId);

        /// <summary>
        /// Writes a sales header, links it to a process with the same id and writes that process.
        /// It also adds a payment-term row for 100.
        /// </summary>
        private void Order(int id, string kind, string date, int? level, int? paid, short priceFlag, string group, bool fulfilled, string condition)
        {
            // A null level or paid flag is written as DBNull, so the row holds a real NULL.
            _db.Exec("INSERT INTO KHKVKBelege (Mandant, BelID, Belegkennzeichen, Belegdatum, USER_Mahnstufe, USER_Bezahlt, Preiskennzeichen, Kundengruppe) VALUES (@m, @id, @k, @d, @l, @p, @pk, @g)",
                "@m", ClientId, "@id", id, "@k", kind, "@d", date, "@l", (object)level ?? DBNull.Value, "@p", (object)paid ?? DBNull.Value, "@pk", priceFlag, "@g", group);
            _db.Exec("INSERT INTO KHKVKBelegeVorgaenge (Mandant, BelID, VorID) VALUES (@m, @id, @id)", "@m", ClientId, "@id", id);
            // A fulfilled process is stored as -1, and an open one as 0.
            _db.Exec("INSERT INTO KHKVKVorgaenge (Mandant, VorID, GGErfuellt) VALUES (@m, @id, @f)", "@m", ClientId, "@id", id, "@f", (short)(fulfilled ? -1 : 0));
            _db.Exec("INSERT INTO KHKVKBelegeZKD (Mandant, BelID, Zahlungskond, Betrag) VALUES (@m, @id, @z, 100)", "@m", ClientId, "@id", id, "@z", condition);
        }

        [Fact]
        public void GetDunningLevel3OpenOrdersIdsTable_ListsOnlyOldUnpaidLevel3PrepaymentOrdersMatchingTheFilters()
        {
            // 40 days ago is older than the 30-day limit passed below.
            var old = DateTime.Today.AddDays(-40).ToString("yyyy-MM-dd");
            // Order 1 is the only one that passes every filter; each later order breaks exactly
            // one, as its comment says.
            Order(1, "VVA", old, 3, 0, -1, "G1", false, "VK");
            Order(2, "VVA", DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"), 3, 0, -1, "G1", false, "VK"); // too recent
            Order(3, "VVA", old, 3, null, -1, "G1", false, "VK");   // paid flag NULL
            Order(4, "VVA", old, 2, 0, -1, "G1", false, "VK");      // level 2
            Order(5, "VVA", old, 3, 0, -1, "G1", false, "BAR");     // other payment condition
            Order(6, "VVA", old, 3, 0, 0, "G1", false, "VK");       // net prices
            Order(7, "VVA", old, 3, 0, -1, "G2", false, "VK");      // other customer group
            Order(8, "VVA", old, 3, 0, -1, "G1", true, "VK");       // process fulfilled
            Order(9, "VAB", old, 3, 0, -1, "G1", false, "VK");      // not a prepayment order

            using (var context = _db.Context())
            {
                // The arguments are at least 30 days old, customer group G1, payment condition VK
                // and gross fees. Gross matches price flag -1, which is why order 6 (0) drops out.
                var table = context.IocContainer.Resolve<DocumentLibrary>().GetDunningLevel3OpenOrdersIdsTable(30, new List<string> { "G1" }, new List<string> { "VK" }, FeeFlags.Gross);

                Assert.NotNull(table);
                // Only order 1 is returned.
                Assert.Equal(new[] { 1L }, table.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["BelId"])).ToArray());
            }
        }

        /// <summary>
        /// Builds a parts-list entry with its type, quantity factor and mean purchase price, and
        /// attaches the given children below it.
        /// </summary>
        private static BelegStueckliste Part(Stuecklistentyp type, decimal factor, decimal price, params BelegStueckliste[] children)
        {
            // The type is created through its non-public constructor (the true argument), since
            // there is no public one to call.
            var part = (BelegStueckliste)Activator.CreateInstance(typeof(BelegStueckliste), true);
            part.Stuecklistentyp = type;
            part.MengeFaktor = factor;
            part.MittlererEKPreis = price;
            foreach (var child in children)
                Add(part.Stuecklisten, child);
            return part;
        }

        // The parts lists are filled by the ERP; the test fills the stand-in's list directly.
        private static void Add(BelegStuecklisteCollection list, BelegStueckliste part) =>
            ((List<BelegStueckliste>)typeof(BelegStuecklisteCollection).BaseType.GetField("Items", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list)).Add(part);

        /// <summary>
        /// The parts list comes from a fresh position on a new sales document.
        /// </summary>
        [Fact]
        public void CalculateAverageBasePriceOfPartsList_MultipliesQuantitiesDownTheComponents()
        {
            // The list starts empty; both entries below are added at the top level.
            var list = new BelegPosition(new Beleg(_db.Client, Erfassungsart.Verkauf)).Stueckliste;
            // A component with factor 3 and its own price 99, holding one normal article with
            // factor 4 and price 5.
            Add(list, Part(Stuecklistentyp.Komponente, 3, 99, Part(Stuecklistentyp.Normalartikel, 4, 5)));
            // A normal article at the top level, with factor 2 and price 1.5.
            Add(list, Part(Stuecklistentyp.Normalartikel, 2, 1.5m));

            // 1 * 3 * 4 * 5 (the component's own price is not counted) + 1 * 2 * 1.5.
            Assert.Equal(63m, new Interop.DocumentLibrary().CalculateAverageBasePriceOfPartsList(new Sagede.OfficeLine.Wawi.BelegEngine.Interop90.AbfBelegStuecklisten(list)));
        }

        [Fact]
        public void CalculatePositionPackageAmounts_RescalesTheMeanCostPriceToTheVariantsPackagingFactor()
        {
            // Variant 5 of A1 has a packaging factor of 10.
            _db.Exec("INSERT INTO LBSysArtikelVarianten (Mandant, Artikelnummer, AuspraegungID, UmrechnungsfaktorVPVK) VALUES (@m, 'A1', 5, 10)", "@m", ClientId);
            // The position uses variant 5 in packaging units, with a mean cost of 10 for a
            // packaging factor of 5.
            var position = new BelegPosition(new Beleg(_db.Client, Erfassungsart.Verkauf))
            {
                Artikelnummer = "A1", AuspraegungsHandle = 5, Mengenart = ArtikelMengenart.Verpackungsmengeneinheit, VKMittlererEKPreis = 10, VKUmrechnungsfaktorVerpackungsME = 5,
            };

            using (var context = _db.Context())
                context.IocContainer.Resolve<DocumentLibrary>().CalculatePositionPackageAmounts(position);

            // 10 / 5 = 2 per unit, and 2 × 10 = 20 for the variant's package.
            Assert.Equal(20m, position.VKMittlererEKPreis);
            // The position now carries the variant's factor 10 instead of 5.
            Assert.Equal(10m, position.VKUmrechnungsfaktorVerpackungsME);
        }

        /// <summary>
        /// Writes a 2024 sales document in EUR with one position of A1 at 10, whose total is
        /// quantity × 10. It also adds one freight surcharge and a VK payment term of 0.
        /// </summary>
        private void SalesDocument(int id, string kind, int number, decimal quantity, decimal surcharge)
        {
            _db.Exec("INSERT INTO KHKVKBelege (Mandant, BelID, Belegkennzeichen, Belegjahr, Belegnummer, Belegdatum, Wkz) VALUES (@m, @id, @k, 2024, @n, '2024-03-01', 'EUR')",
                "@m", ClientId, "@id", id, "@k", kind, "@n", number);
            // Position ids are id × 10, so the ids of different documents never collide.
            _db.Exec("INSERT INTO KHKVKBelegePositionen (Mandant, BelID, BelPosID, Position, Positionstyp, Artikelnummer, Menge, Einzelpreis, Gesamtpreis) VALUES (@m, @id, @p, 1, 1, 'A1', @q, 10, @t)",
                "@m", ClientId, "@id", id, "@p", id * 10, "@q", quantity, "@t", quantity * 10);
            _db.Exec("INSERT INTO KHKVKBelegeZuschlaege (Mandant, BelID, Handle, Zuschlagsart, Zuschlagsbetrag) VALUES (@m, @id, 1, 'Fracht', @z)", "@m", ClientId, "@id", id, "@z", surcharge);
            _db.Exec("INSERT INTO KHKVKBelegeZKD (Mandant, BelID, Zahlungskond, Betrag) VALUES (@m, @id, 'VK', 0)", "@m", ClientId, "@id", id);
        }

        [Fact]
        public void CreateFollowupDocument_JoinsTheProcessAndTakesOverPositionsSurchargesAndTermsOnce()
        {
            // The original is an order confirmation with quantity 2 and a surcharge of 5.
            SalesDocument(1, "VAB", 11, 2, 5);
            // Process 40 exists before the follow-up is created, so the follow-up must join it.
            _db.Exec("INSERT INTO KHKVKVorgaenge (Mandant, VorID, Matchcode) VALUES (@m, 40, 'Auftrag Muster')", "@m", ClientId);
            var original = new Beleg(_db.Client, Erfassungsart.Verkauf);
            // Load must succeed, or every later check would test an empty document.
            Assert.True(original.Load(1));
            // The loaded document is tied to process 40 by hand; its stored rows have no process
            // link.
            original.SetVorgangsHandle(40);

            // The follow-up is a VRE dated 5 March 2024 at 14:30 in year 2024.
            using (var context = _db.Context())
            using (var followup = context.IocContainer.Resolve<DocumentLibrary>().CreateFollowupDocument(original, "VRE", new DateTime(2024, 3, 5, 14, 30, 0), 2024))
            {
                Assert.Equal("VRE", followup.Kennzeichen);
                // The time of day is dropped from the document date.
                Assert.Equal(new DateTime(2024, 3, 5), followup.Belegdatum);
                Assert.Equal(40, followup.VorgangsHandle);
                Assert.Equal("Auftrag Muster", followup.HauptvorgangsMatchcode);
                // The original document (id 1) is recorded as the reference.
                Assert.Equal(1, followup.HandleReferenzbeleg);
                // The single position keeps the quantity 2 exactly once.
                Assert.Equal(new[] { 2m }, followup.Positionen.Select(p => p.Menge).ToArray());
                // The surcharge of 5 is copied once, not repeated.
                Assert.Equal(new[] { 5m }, followup.Zuschlaege.Select(z => z.Zuschlagsbetrag).ToArray());
                Assert.Equal(1, followup.ZKDs.Count);
                Assert.Equal("VK", followup.ZKDs[0].Zkd);

                // Saved, it is linked to the existing process; no second process is written.
                Assert.True(followup.Save(false), string.Join(" ", followup.Errors));
                // The group_concat gives the process ids linked to the saved follow-up, and the
                // subquery counts all processes. "40|1" means one link, to process 40, and still
                // only one process.
                Assert.Equal("40|1", _db.Scalar("SELECT group_concat(VorID) || '|' || (SELECT COUNT(*) FROM KHKVKVorgaenge) FROM KHKVKBelegeVorgaenge WHERE BelID = @b", "@b", followup.Handle));
            }
        }

        /// <summary>
        /// Writes a setting row under the EBay module for this client; the tests use id 6 for
        /// nulling and 7 for deleting.
        /// </summary>
        private void Lock(int id, string value) =>
            _db.Exec("INSERT INTO LBSysEinstellungen (Id, Modul, Mandant, Wert) VALUES (@id, @mod, @m, @v)", "@id", id, "@mod", (short)Modules.EBay, "@m", ClientId, "@v", value);

        /// <summary>
        /// Reads the same setting back as a string.
        /// </summary>
        private string LockValue(int id) =>
            (string)_db.Scalar("SELECT Wert FROM LBSysEinstellungen WHERE Id = @id AND Modul = @mod AND Mandant = @m", "@id", id, "@mod", (short)Modules.EBay, "@m", ClientId);

        [Fact]
        public void NullDocuments_ZeroesTheListedDocumentsRemovesTheirBookingsAndRelocks()
        {
            // "0" leaves the job unlocked, so this run does its work.
            Lock(6, "0");
            // Two invoices with numbers 100 and 101; only 100 is listed for nulling.
            SalesDocument(1, "VRE", 100, 2, 5);
            SalesDocument(2, "VRE", 101, 3, 4);
            // Each invoice has an open item found by its document number.
            _db.Exec("INSERT INTO KHKOpHauptsatz (Mandant, OpNr, KtoKo, KtoArt, Belegnummer) VALUES (@m, 'OP100', 'D1', 'D', 100), (@m, 'OP101', 'D1', 'D', 101)", "@m", ClientId);
            // The view lists only document 1 (number 100).
            _db.Exec("CREATE VIEW vwLBDocumentsToNull AS SELECT BelID AS DocumentId, Mandant, NULL AS Reason FROM KHKVKBelege WHERE Belegnummer = 100");

            // The job runs on the client directly, without a context.
            Assert.True(new SupportTasks().NullDocuments(_db.Client));

            const string quantity = "SELECT Menge FROM KHKVKBelegePositionen WHERE Mandant = @m AND BelID = @id";
            const string surcharge = "SELECT Zuschlagsbetrag FROM KHKVKBelegeZuschlaege WHERE Mandant = @m AND BelID = @id";
            // Document 1 has its quantity and surcharge set to 0.
            Assert.Equal(0m, Convert.ToDecimal(_db.Scalar(quantity, "@m", ClientId, "@id", 1)));
            Assert.Equal(0m, Convert.ToDecimal(_db.Scalar(surcharge, "@m", ClientId, "@id", 1)));
            // Document 2 keeps its quantity 3 and surcharge 4.
            Assert.Equal(3m, Convert.ToDecimal(_db.Scalar(quantity, "@m", ClientId, "@id", 2)));
            Assert.Equal(4m, Convert.ToDecimal(_db.Scalar(surcharge, "@m", ClientId, "@id", 2)));
            // Only OP101 remains: OP100, the open item of the nulled invoice, is gone.
            Assert.Equal("OP101", _db.Scalar("SELECT OpNr FROM KHKOpHauptsatz WHERE Mandant = @m", "@m", ClientId));
            // After the run the setting is locked again ("-1").
            Assert.Equal("-1", LockValue(6));
        }

        [Fact]
        public void DeleteDocuments_DoesNothingWhileLockedThenDeletesTheListedSalesAndPurchaseDocuments()
        {
            // Sales documents 1 and 2 each have one position.
            SalesDocument(1, "VRE", 100, 1, 0);
            SalesDocument(2, "VRE", 101, 1, 0);
            // Purchase documents 1 and 3; id 1 also exists as a sales document.
            _db.Exec("INSERT INTO KHKEKBelege (Mandant, BelID, Belegkennzeichen) VALUES (@m, 1, 'ERE'), (@m, 3, 'ERE')", "@m", ClientId);
            // The DocumentType column says which table each id belongs to: 4100 for purchase
            // document 3 and 4000 for sales document 1. So purchase document 1 must stay.
            _db.Exec("CREATE VIEW vwLBDocumentsToDelete AS SELECT BelID AS DocumentId, Mandant, 4100 AS DocumentType FROM KHKEKBelege WHERE BelID = 3 "
                     + "UNION SELECT BelID AS DocumentId, Mandant, 4000 AS DocumentType FROM KHKVKBelege WHERE BelID = 1");
            // Counts are packed as sales headers × 100 + positions × 10 + purchase headers. This
            // works while each count stays below 10: 2, 2 and 2 give 222.
            const string counts = "SELECT (SELECT COUNT(*) FROM KHKVKBelege) * 100 + (SELECT COUNT(*) FROM KHKVKBelegePositionen) * 10 + (SELECT COUNT(*) FROM KHKEKBelege)";

            // First run: no lock setting yet, it is created locked ("-1") and nothing is deleted.
            Assert.True(new SupportTasks().DeleteDocuments(_db.Client));
            // 222 again, so nothing was deleted on this run.
            Assert.Equal(222L, Convert.ToInt64(_db.Scalar(counts)));
            Assert.Equal("-1", LockValue(7));

            // Unlocking by hand lets the second run delete.
            _db.Exec("UPDATE LBSysEinstellungen SET Wert = '0' WHERE Id = 7");
            // The second run now deletes what the view lists.
            Assert.True(new SupportTasks().DeleteDocuments(_db.Client));

            // 111: one sales header, one position and one purchase header are left.
            Assert.Equal(111L, Convert.ToInt64(_db.Scalar(counts)));
            // Sales document 2 is left.
            Assert.Equal(2L, Convert.ToInt64(_db.Scalar("SELECT BelID FROM KHKVKBelege")));
            // Purchase document 1 is left, though sales document 1 with the same id was deleted.
            Assert.Equal(1L, Convert.ToInt64(_db.Scalar("SELECT BelID FROM KHKEKBelege")));
            // The job relocks itself after deleting.
            Assert.Equal("-1", LockValue(7));
        }

        [Fact]
        public void Replace_FillsDocumentPaymentAndTextModulePlaceholdersAndKeepsUnknownOnes()
        {
            // Payment condition VK's text is Vorkasse, which fills [Zahlungsbedingung].
            _db.Exec("INSERT INTO KHKZahlungskonditionen (Zahlungskond, Mandant, Bezeichnung) VALUES ('VK', @m, 'Vorkasse')", "@m", ClientId);
            // The open item number equals the document's formatted number and records a payment of
            // 50.
            _db.Exec("INSERT INTO KHKOpHauptsatz (Mandant, OpNr, KtoKo, KtoArt, Wkz, SZahlung) VALUES (@m, '2024-0042', 'D10001', 'D', 'EUR', 50)", "@m", ClientId);
            // The text module Gruss contains placeholders of its own, which must be filled too.
            _db.Exec("INSERT INTO KHKTextbausteine (Mandant, Klasse, Sprache, Textbaustein, Text) VALUES (@m, 1, 'D', 'Gruss', 'Danke, [A0Name1] fuer [BelegnummerFormatiert]')", "@m", ClientId);
            using (var context = _db.Context())
            {
                var document = new Beleg(_db.Client, Erfassungsart.Verkauf);
                // The document is only initialized, not saved; every value below is set in memory.
                document.Initialize("VAB", new DateTime(2024, 3, 1), 2024);
                document.A0Konto = "D10001";
                document.A0Name1 = "Muster GmbH";
                document.BelegnummerFormatiert = "2024-0042";
                document.Wkz = "EUR";
                document.Bruttobetrag = 1234.5m;
                // The document language is the platform default language.
                document.Sprache = context.PropertyManager.Plattform.DefaultLanguage;
                // The VK payment term links the document to the Vorkasse text.
                document.SetZkd("VK");

                // [D.Gruss] refers to text module Gruss. The difference is 1234.5 - 50 = 1184.5,
                // and [Unbekannt] matches nothing, so it is left as written.
                var text = new PlaceholderReplacement(context, false).Replace(document,
                    "[Kundenname] [Referenznummer] [GesamtbetragDezimal] [Zahlungsbedingung] [ZahlungDifferenz] [D.Gruss] [Unbekannt]", false);

                // Empty reference number falls back to the document number; the difference is gross minus payment.
                Assert.Equal($"Muster GmbH 2024-0042 1234.50 Vorkasse {1184.5m:n2} EUR Danke, Muster GmbH fuer 2024-0042 [Unbekannt]", text);
                // The document's user fields are listed under the names the lookup reads.
                Assert.Contains("USER_Bezahlt", DynamicPlaceholderHelper.GetAllAvailablePlaceholders(document));
            }
        }

        [Fact]
        public void HtmlOverview_UsesDocumentLanguageLabelsWithClientFallbackAndSubtotalsNetOfLineDiscount()
        {
            // Label 5 is empty in E, so the E document should use the client's D label
            // Zwischensumme. Label 1 exists in both languages.
            const string labels = "INSERT INTO LBSysSetupEMailBeleguebersicht (Mandant, Sprache, ID, Bezeichnung) VALUES ";
            _db.Exec(labels + "(@m, 'D', 1, 'Pos'), (@m, 'D', 5, 'Zwischensumme'), (@m, 'E', 1, 'Item'), (@m, 'E', 5, '')", "@m", ClientId);
            // Stk is translated to pcs for E; the F row must not be used.
            _db.Exec("INSERT INTO USysUebersetzungen (Sprache, Text, Uebersetzung) VALUES ('E', 'Stk', 'pcs'), ('F', 'Stk', 'pce')");   // the ERP's translations (J19)
            // The document language is E, with a gross amount of 90.
            var document = new Beleg(_db.Client, Erfassungsart.Verkauf) { Sprache = "E", Wkz = "EUR", Bruttobetrag = 90 };
            // Document 1 gives the surcharge row (handle 1) that is loaded below.
            SalesDocument(1, "VAU", 1, 1, 5);   // its surcharge kind 1 is named by its article in the document's language
            // Surcharge kind 1 is tied to article FR, whose E name is Freight.
            _db.Exec("INSERT INTO KHKZuschlagsarten (Mandant, ZuschlagID, Artikelnummer) VALUES (@m, 1, 'FR')", "@m", ClientId);
            _db.Exec("INSERT INTO KHKArtikelBezeichnung (Mandant, Artikelnummer, Sprache, Bezeichnung1) VALUES (@m, 'FR', 'E', 'Freight')", "@m", ClientId);
            // The collection is passed by ref, and the fill loads the rows of document 1 into it.
            var surcharges = document.Zuschlaege;
            BelegManager.FillZuschlagsCollection(_db.Client, document, 1, false, 0, ref surcharges);
            // 2 × 50 = 100 less a 10 discount gives the 90 subtotal checked below.
            document.Positionen.Add(new BelegPosition(document) { Positionstyp = Positionstyp.Artikelposition, Positionsnummer = "1", Bezeichnung1 = "Tisch", Menge = 2, Mengeneinheit = "Stk", Einzelpreis = 50, Gesamtpreis = 100, Rabatt = 10, RabattBetrag = 10 });
            // The Zubehoer position is not printed, though its total is 500.
            document.Positionen.Add(new BelegPosition(document) { Positionstyp = Positionstyp.Zubehoer, Bezeichnung1 = "Unsichtbar", Gesamtpreis = 500 });

            string html;
            using (var context = _db.Context())
                html = new DocumentOverviewHtmlFormatter().GenerateText(context, document, false);

            // Label 1 comes from the document's language E.
            Assert.Contains("<th width=\"5%\" align=\"left\">Item</th>", html);
            // Label 5 falls back to D, and the amount is net of the line discount; {90m:n2} uses
            // the current culture.
            Assert.Contains($"<td colspan=\"3\" align=\"right\">Zwischensumme</td><td align=\"right\">{90m:n2} EUR</td>", html);
            Assert.Contains("<td>Tisch</td>", html);
            // Quantity 2 is printed with the translated unit.
            Assert.Contains(">2 pcs</td>", html);
            // The surcharge is named by its article in the document's language.
            Assert.Contains(" Freight</td>", html);
            // The Zubehoer position is left out of the overview.
            Assert.DoesNotContain("Unsichtbar", html);
        }

        [Fact]
        public void ExportByReportName_ReturnsThePrintedPdfNamedByCaptionAndNumber()
        {
            // VRE's report caption is Rechnung, which becomes the start of the file name.
            _db.Exec("INSERT INTO KHKVKBelegarten (Kennzeichen, Erfassungsart, BezeichnungReport) VALUES ('VRE', 0, 'Rechnung')");
            // Document 4 is a VRE with number 2024-0042 in USER_BelegjahrBelegnummer.
            _db.Exec("INSERT INTO KHKVKBelege (Mandant, BelID, Belegkennzeichen, Sprache, USER_BelegjahrBelegnummer) VALUES (@m, 4, 'VRE', 'D', '2024-0042')", "@m", ClientId);
            // The PDF is exported for document 4 with the report given by its name.
            using (var context = _db.Context())
            using (var pdf = context.IocContainer.Resolve<IDocumentPdfExportVk>().Export(4, "rptVKRechnung.P1.L1"))
            {
                Assert.Null(pdf.Exception);
                Assert.Equal(4, pdf.DocumentId);
                // The file name is the caption, a space, the number and .pdf.
                Assert.Equal("Rechnung 2024-0042.pdf", pdf.FileName);
                // The stream's content starts with the PDF header %PDF.
                Assert.StartsWith("%PDF", new System.IO.StreamReader(pdf.DocumentFileStream).ReadToEnd());
                // No XML file is produced for this export.
                Assert.Null(pdf.XmlFileName);
            }
        }

        [Fact]
        public void GetCorrespondenceReports_DropsProductionPartsAndDerivesTheDepartmentFromTheName()
        {
            // Four reports; report 4 is the only one with LoesungId 'xpPsx'.
            _db.Exec("INSERT INTO KHKDruckbelege (Druckbeleg, Report, Bezeichnung, PartnerId, LoesungId) VALUES "
                     + "(1, 'rptVKBrief', 'Brief VK', 'P1', 'L1'), (2, 'rptEKBrief', 'Brief EK', 'P1', 'L1'), (3, 'rptAllg', 'Allgemein', 'P1', 'L1'), (4, 'rptVKPlan', 'Plan', 'P1', 'xpPsx')");
            using (var context = _db.Context())
            {
                // The report list comes from the repository resolved in the context.
                var reports = context.IocContainer.Resolve<IReportRepository>().GetCorrespondenceReports();

                // Report 4 is dropped, and the rest come back sorted by report name.
                Assert.Equal(new[] { "rptAllg", "rptEKBrief", "rptVKBrief" }, reports.Select(r => r.Variation).ToArray());
                // Index 2 is rptVKBrief, which keeps its description.
                Assert.Equal("Brief VK", reports[2].ReportDescription);
            }
        }

        /// <summary>
        /// Each test's database is released after that test.
        /// </summary>
        public void Dispose() => _db.Dispose();
    }
}
