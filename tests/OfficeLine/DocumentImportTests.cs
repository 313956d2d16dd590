/*
 * Tests the import of staged sales and purchase documents into the document tables, and two
 * DataTable helpers. Each test writes staging rows (LBSysImport...) and any master data they refer
 * to, then opens a context for that test alone. It loads the staged record through its repository
 * and passes it to the import service. The import's result, the created document rows and the SYS_
 * marks written back to the staging tables are then checked. Tests cover the normal path, a
 * rollback when the customer account fails, surcharge handling with standard shipping costs, and
 * line delivery dates on purchase documents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using jalteza.Common.Import.Data;
using jalteza.Common.Import.Models;
using jalteza.OfficeLine.Common;
using Xunit;
using Modules = jalteza.Common.Modules;

namespace jalteza.Tests.OfficeLine
{
    /// <summary>
    /// Document import jobs (J72, J73) through their IoC entries and the DataTable helpers (J06), each on a fresh stand-in database.
    /// </summary>
    public sealed class DocumentImportTests : IDisposable
    {
        private const short ClientId = 11;
        /// <summary>
        /// xUnit creates a new instance per fact, so each test gets its own empty database; Dispose
        /// releases it.
        /// </summary>
        private readonly ErpDb _db = new ErpDb(ClientId);

        private object Q(string sql, params object[] nameValues) => _db.Scalar(sql, nameValues);

        [Fact]
        public void SalesDocumentImport_CreatesCustomerDocumentAndPositionsAndMarksStagedRows()
        {
            // SCOPE_IDENTITY() returns the new staging Id. The customer has an account number
            // preset 'D' but no account number, so one is assigned from the preset (D00000 below).
            var customer = Convert.ToInt32(Q("INSERT INTO LBSysImportCustomer (Mandant, AddressGroup, AccountGroup, AccountNumberPreset, Matchcode, Name1, Street, HouseNumber, CountryCode, PostalCode, City, "
                + "CurrencyCode, HasNetPrice) VALUES (@m, 'A1', 'G1', 'D', 'Muster', 'Muster GmbH', 'Hauptstr.', '5', 'D', '10115', 'Berlin', 'EUR', 1); SELECT SCOPE_IDENTITY();", "@m", ClientId));
            // Both articles are tax class 1 and match the staged lines' item numbers.
            _db.Exec("INSERT INTO KHKArtikel (Mandant, Artikelnummer, Bezeichnung1, Steuerklasse) VALUES (@m, 'A1', 'Apfel', 1), (@m, 'B2', 'Birne', 1)", "@m", ClientId);
            // CustomerId is stored as text, so the customer's numeric Id is passed as a string.
            var id = Convert.ToInt32(Q("INSERT INTO LBSysImportSalesDocument (Mandant, CustomerId, CustomerGroup, CurrencyCode, DocumentDate, DocumentMatchcode, DocumentType, HasNetPrice, IsPlatformSale, "
                + "PaymentCondition, ReferenceNumber, Shipper, ShippingType, ShippingName1, ShippingStreet, ShippingHouseNumber, ShippingPostalCode, ShippingCity, ShippingCountryCode, UseStandardShippingCosts) "
                + "VALUES (@m, @c, 'G2', 'EUR', @d, 'Shop 4711', 'VAU', 1, 0, 'VK', 'R-4711', 'DHL', 'STD', 'Erika Muster', 'Nebenweg', '7', '20095', 'Hamburg', 'D', 0); SELECT SCOPE_IDENTITY();",
                "@m", ClientId, "@c", customer.ToString(), "@d", new DateTime(2024, 5, 6, 13, 20, 0)));
            // The first line is 2 × 10.50 = 21 and the second 1 × 4 = 4; these are the totals
            // checked below.
            _db.Exec("INSERT INTO LBSysImportSalesDocumentLine (OrderId, ItemNumber, VariationId, Quantity, UnitPrice) VALUES (@o, 'A1', 0, 2, 10.50), (@o, 'B2', 0, 1, 4)", "@o", id);
            // A 5 % (IsPercentaged -1) document discount is staged along with the lines.
            _db.Exec("INSERT INTO LBSysImportSalesDocumentDiscount (OrderId, Description, AmountOrPercentage, IsPercentaged) VALUES (@o, 'Treue', 5, -1)", "@o", id);

            // The context is opened per test, after all staging rows exist, and disposed at the
            // end of the block.
            using (var context = _db.Context())
            {
                // The repository reads the staged header by Id; the import takes that data, not
                // the Id.
                var data = context.IocContainer.Resolve<IImportSalesDocumentRepository>().Get(id);
                var result = context.IocContainer.Resolve<ISalesDocumentImport>().Import(data);   // the 001 contract

                // On failure the message carries the import's error text and exception, so the
                // cause shows in the test output.
                Assert.True(result.ResultState == SalesDocumentImportResultState.Success, result.ErrorMessage + " " + result.Exception);
                // The preset D plus a zero-padded running number gives D00000 for the first
                // account created.
                Assert.Equal("D00000", result.AccountNumber);
                // The new document's id is used in every header query below.
                var doc = result.DocumentId;
                const string header = "SELECT {0} FROM KHKVKBelege WHERE Mandant = @m AND BelID = @b";
                Assert.Equal("VAU", Q(string.Format(header, "Belegkennzeichen"), "@m", ClientId, "@b", doc));
                Assert.Equal(new DateTime(2024, 5, 6), Convert.ToDateTime(Q(string.Format(header, "Belegdatum"), "@m", ClientId, "@b", doc)));   // time of day dropped
                Assert.Equal((long)result.AddressId, Convert.ToInt64(Q(string.Format(header, "A0AdressNr"), "@m", ClientId, "@b", doc)));  // the imported customer's address
                Assert.Equal(0L, Convert.ToInt64(Q(string.Format(header, "Preiskennzeichen"), "@m", ClientId, "@b", doc)));        // HasNetPrice: no gross prices
                Assert.Equal("R-4711", Q(string.Format(header, "Referenznummer"), "@m", ClientId, "@b", doc));
                Assert.NotEqual(0, result.BusinessCaseId);   // a process of its own, stored with the document
                Assert.Equal((long)result.BusinessCaseId, Convert.ToInt64(Q(string.Format(header, "VorID"), "@m", ClientId, "@b", doc)));
                // The new process is written and linked as the payment search joins it (J52).
                Assert.Equal("Shop 4711", Q("SELECT v.Matchcode FROM KHKVKBelegeVorgaenge bv JOIN KHKVKVorgaenge v ON v.Mandant = bv.Mandant AND v.VorID = bv.VorID AND v.GGErfuellt = 0 WHERE bv.Mandant = @m AND bv.BelID = @b AND bv.VorID = @v",
                    "@m", ClientId, "@b", doc, "@v", result.BusinessCaseId));
                // The new document starts unpaid (0).
                Assert.Equal(0L, Convert.ToInt64(Q(string.Format(header, "USER_Bezahlt"), "@m", ClientId, "@b", doc)));
                // The staged PaymentCondition VK becomes the document's payment term.
                Assert.Equal("VK", Q("SELECT Zahlungskond FROM KHKVKBelegeZKD WHERE Mandant = @m AND BelID = @b", "@m", ClientId, "@b", doc));
                // One position per staged line, in order, with quantity and unit price; the line discount is cleared.
                Assert.Equal("A1|2.0|10.5|21.0|0.0;B2|1.0|4.0|4.0|0.0", Q("SELECT group_concat(Artikelnummer || '|' || CAST(Menge AS REAL) || '|' || CAST(Einzelpreis AS REAL) || '|' || CAST(Gesamtpreis AS REAL) || '|' || CAST(Rabatt AS REAL), ';') FROM "
                    + "(SELECT * FROM KHKVKBelegePositionen WHERE Mandant = @m AND BelID = @b ORDER BY Position)", "@m", ClientId, "@b", doc));
                // Staged header, lines and customer are marked with the ids of what was created.
                Assert.Equal(1L, Convert.ToInt64(Q("SELECT COUNT(*) FROM LBSysImportSalesDocument WHERE Id = @id AND SYS_Processed = 1 AND SYS_DocumentId = @b AND SYS_BusinessCaseId = @v", "@id", id, "@b", doc, "@v", result.BusinessCaseId)));
                // One result line per staged line.
                Assert.Equal(2, result.Lines.Count);
                // Each staged line must point, through SYS_LineId, to a position of this document
                // with the same item number.
                foreach (var line in result.Lines)
                    Assert.Equal(1L, Convert.ToInt64(Q("SELECT COUNT(*) FROM LBSysImportSalesDocumentLine l JOIN KHKVKBelegePositionen p ON p.BelPosID = l.SYS_LineId AND p.BelID = @b AND p.Artikelnummer = l.ItemNumber WHERE l.Id = @l",
                        "@b", doc, "@l", line.ImportedLine.Id.Value)));
                // The staged customer is marked processed and gets the account number that was
                // created for it.
                Assert.Equal(1L, Convert.ToInt64(Q("SELECT COUNT(*) FROM LBSysImportCustomer WHERE Id = @id AND SYS_Processed = 1 AND SYS_AccountNumber = 'D00000'", "@id", customer)));
            }
        }

        [Fact]
        public void SalesDocumentImport_StopsWithTheCustomersAccountFailureAndRollsBackEverything()
        {
            // AccountNumber is given explicitly as D99999 and there is no preset, so the import
            // must use that account.
            var customer = Convert.ToInt32(Q("INSERT INTO LBSysImportCustomer (Mandant, AddressGroup, AccountGroup, AccountNumber, Matchcode, Name1, Street, CountryCode, PostalCode, City, HasNetPrice) "
                + "VALUES (@m, '', '', 'D99999', 'M', 'N', 'S', 'D', '1', 'O', 1); SELECT SCOPE_IDENTITY();", "@m", ClientId));
            // The header has no lines; the import fails before it would reach them.
            var id = Convert.ToInt32(Q("INSERT INTO LBSysImportSalesDocument (Mandant, CustomerId, CurrencyCode, DocumentDate, DocumentType, HasNetPrice, IsPlatformSale, UseStandardShippingCosts) "
                + "VALUES (@m, @c, 'EUR', @d, 'VAU', 1, 0, 0); SELECT SCOPE_IDENTITY();", "@m", ClientId, "@c", customer.ToString(), "@d", new DateTime(2024, 5, 6)));
            using (var context = _db.Context())
            {
                // The repository call and the import are chained, as in the first test.
                var result = context.IocContainer.Resolve<ISalesDocumentImport>().Import(context.IocContainer.Resolve<IImportSalesDocumentRepository>().Get(id));

                // Account D99999 does not exist: the customer's address, the document and the staging marks are all rolled back.
                Assert.Equal(SalesDocumentImportResultState.AccountImportFailed, result.ResultState);
                // The four counts are added together. Any leftover address, document, or processed
                // mark on either staging table would make the sum non-zero.
                Assert.Equal(0L, Convert.ToInt64(Q("SELECT (SELECT COUNT(*) FROM KHKAdressen) + (SELECT COUNT(*) FROM KHKVKBelege) + (SELECT SUM(SYS_Processed) FROM LBSysImportSalesDocument) + (SELECT SUM(SYS_Processed) FROM LBSysImportCustomer)")));
            }
        }

        [Fact]
        public void SalesDocumentImport_WithStandardShippingCostsKeepsTheImportsOwnSurchargeAlone()
        {
            // This customer has preset D, so account creation succeeds and only the surcharge
            // handling is tested.
            var customer = Convert.ToInt32(Q("INSERT INTO LBSysImportCustomer (Mandant, AddressGroup, AccountGroup, AccountNumberPreset, Matchcode, Name1, Street, CountryCode, PostalCode, City, HasNetPrice) "
                + "VALUES (@m, 'A1', 'G1', 'D', 'M', 'N', 'S', 'D', '10115', 'Berlin', 1); SELECT SCOPE_IDENTITY();", "@m", ClientId));
            // Article A1 has shipping class 1, which links it to the shipping table row below.
            _db.Exec("INSERT INTO KHKArtikel (Mandant, Artikelnummer, Bezeichnung1, Steuerklasse, USER_Versandklasse) VALUES (@m, 'A1', 'Apfel', 1, 1)", "@m", ClientId);
            // The row for shipping class '1' matches the document's country D, shipper DHL and
            // type STD. It is the standard (-1) entry, priced 4.90 and tied to surcharge 12.
            _db.Exec("INSERT INTO LBVersandklassenZuordnung (Mandant, Versandklasse, Land, Versand, Lieferbedingung, Preis, Zusatzkosten, ZuschlagID, IstStandard) VALUES (@m, '1', 'D', 'DHL', 'STD', 4.90, 0, 12, -1)", "@m", ClientId);
            // Both surcharge ids exist, so either one could be written to the document.
            _db.Exec("INSERT INTO KHKZuschlagsarten (Mandant, ZuschlagID, Bezeichnung) VALUES (@m, 12, 'Versand'), (@m, 20, 'Expressversand')", "@m", ClientId);
            // UseStandardShippingCosts is 1 here, unlike the other tests.
            var id = Convert.ToInt32(Q("INSERT INTO LBSysImportSalesDocument (Mandant, CustomerId, CurrencyCode, DocumentDate, DocumentType, HasNetPrice, IsPlatformSale, Shipper, ShippingType, ShippingCountryCode, ShippingPostalCode, "
                + "UseStandardShippingCosts) VALUES (@m, @c, 'EUR', @d, 'VAU', 1, 0, 'DHL', 'STD', 'D', '10115', 1); SELECT SCOPE_IDENTITY();", "@m", ClientId, "@c", customer.ToString(), "@d", new DateTime(2024, 5, 6)));
            _db.Exec("INSERT INTO LBSysImportSalesDocumentLine (OrderId, ItemNumber, VariationId, Quantity, UnitPrice) VALUES (@o, 'A1', 0, 1, 10)", "@o", id);
            // The import brings its own surcharge 20 at 9.90.
            _db.Exec("INSERT INTO LBSysImportSalesDocumentAddition (OrderId, AdditionId, Amount) VALUES (@o, 20, 9.90)", "@o", id);

            using (var context = _db.Context())
            {
                var result = context.IocContainer.Resolve<ISalesDocumentImport>().Import(context.IocContainer.Resolve<IImportSalesDocumentRepository>().Get(id));

                // The import itself must succeed before the surcharges are checked.
                Assert.True(result.ResultState == SalesDocumentImportResultState.Success, result.ErrorMessage + " " + result.Exception);
                // The shipping table's surcharge 12 would charge shipping a second time.
                Assert.Equal("20", Convert.ToString(Q("SELECT group_concat(Handle) FROM KHKVKBelegeZuschlaege WHERE Mandant = @m AND BelID = @b", "@m", ClientId, "@b", result.DocumentId)));
            }
        }

        [Fact]
        public void PurchaseDocumentImport_CreatesDocumentForStagedSupplierWithLineDeliveryDates()
        {
            // Address 3 belongs to the supplier, delivering from D.
            _db.Exec("INSERT INTO KHKAdressen (Mandant, Adresse, Name1, LieferLand) VALUES (@m, 3, 'Lieferant AG', 'D')", "@m", ClientId);
            // Supplier account K70001 is linked to address 3.
            _db.Exec("INSERT INTO KHKKontokorrent (Mandant, Kto, KtoArt, Adresse) VALUES (@m, 'K70001', 'K', 3)", "@m", ClientId);
            _db.Exec("INSERT INTO KHKArtikel (Mandant, Artikelnummer, Bezeichnung1, Steuerklasse) VALUES (@m, 'A1', 'Apfel', 1), (@m, 'B2', 'Birne', 1)", "@m", ClientId);
            // The staged supplier only names the existing account; no new account is expected.
            var supplier = Convert.ToInt32(Q("INSERT INTO LBSysImportSupplier (Mandant, AccountNumber) VALUES (@m, 'K70001'); SELECT SCOPE_IDENTITY();", "@m", ClientId));
            // The header sets no delivery date, so the lines' dates are the only source.
            var id = Convert.ToInt32(Q("INSERT INTO LBSysImportPurchaseDocument (Mandant, SupplierId, CurrencyCode, DocumentDate, DocumentMatchcode, DocumentType, PaymentCondition, ReferenceNumber, "
                + "ShippingName1, ShippingCity) VALUES (@m, @s, 'EUR', @d, 'Bestellung 9', 'EBE', 'EK', 'B-9', 'Lager', 'Berlin'); SELECT SCOPE_IDENTITY();",
                "@m", ClientId, "@s", supplier.ToString(), "@d", new DateTime(2024, 5, 2)));
            // The line dates are 10 May and 3 May; the later one is expected on the header.
            _db.Exec("INSERT INTO LBSysImportPurchaseDocumentLine (OrderId, ItemNumber, VariationId, Quantity, UnitPrice, DeliveryDate) VALUES (@o, 'A1', 0, 10, 1.20, @d1), (@o, 'B2', 0, 5, 2, @d2)",
                "@o", id, "@d1", new DateTime(2024, 5, 10), "@d2", new DateTime(2024, 5, 3));

            using (var context = _db.Context())
            {
                var data = context.IocContainer.Resolve<IImportPurchaseDocumentRepository>().Get(id);
                // The purchase import is resolved through its full namespace.
                var result = context.IocContainer.Resolve<jalteza.OfficeLine.Common.Import.IPurchaseDocumentImport>().Import(data);

                Assert.True(result.ResultState == PurchaseDocumentImportResultState.Success, result.ErrorMessage + " " + result.Exception);
                var doc = result.DocumentId;
                const string header = "SELECT {0} FROM KHKEKBelege WHERE Mandant = @m AND BelID = @b";
                Assert.Equal("EBE", Q(string.Format(header, "Belegkennzeichen"), "@m", ClientId, "@b", doc));
                // No header delivery date: the latest line date is used.
                Assert.Equal(new DateTime(2024, 5, 10), Convert.ToDateTime(Q(string.Format(header, "Liefertermin"), "@m", ClientId, "@b", doc)));
                // Totals are 10 × 1.20 = 12 and 5 × 2 = 10. Each position keeps its own delivery
                // date, in the staged order.
                Assert.Equal("A1|10.0|12.0|2024-05-10;B2|5.0|10.0|2024-05-03", Q("SELECT group_concat(Artikelnummer || '|' || CAST(Menge AS REAL) || '|' || CAST(Gesamtpreis AS REAL) || '|' || substr(Liefertermin, 1, 10), ';') FROM "
                    + "(SELECT * FROM KHKEKBelegePositionen WHERE Mandant = @m AND BelID = @b ORDER BY Position)", "@m", ClientId, "@b", doc));
                // The staged header is marked processed with the id of the new purchase document.
                Assert.Equal(1L, Convert.ToInt64(Q("SELECT COUNT(*) FROM LBSysImportPurchaseDocument WHERE Id = @id AND SYS_Processed = 1 AND SYS_DocumentId = @b", "@id", id, "@b", doc)));
                // Both staged lines of this order are linked to a position with the same item
                // number.
                Assert.Equal(2L, Convert.ToInt64(Q("SELECT COUNT(*) FROM LBSysImportPurchaseDocumentLine l JOIN KHKEKBelegePositionen p ON p.BelPosID = l.SYS_LineId AND p.BelID = @b AND p.Artikelnummer = l.ItemNumber WHERE l.OrderId = @id",
                    "@b", doc, "@id", id)));
            }
        }

        [Fact]
        public void ResultDataTableAndInsertTableRow_ReadRowsWithRunningIdAndCopyARowWithNullsBack()
        {
            // Typ 1 has two rows, Kopf with a NULL path and Fuss with f.png; the Typ 2 row must
            // not be selected.
            _db.Exec("INSERT INTO LBSysLogos (Mandant, Typ, Bezeichnung, Dateipfad) VALUES (@m, 1, 'Kopf', NULL), (@m, 2, 'Fremd', 'x.png'), (@m, 1, 'Fuss', 'f.png')", "@m", ClientId);
            using (var context = _db.Context())
            {
                // The command is built on the database's own connection, outside the context.
                var command = _db.Client.MainDevice.GenericConnection.CreateSqlStringCommand();
                // ORDER BY ID keeps insertion order, so Kopf comes before Fuss.
                command.CommandText = "SELECT Mandant, Typ, Bezeichnung, Dateipfad FROM LBSysLogos WHERE Mandant = @m AND Typ = @t ORDER BY ID";
                command.AppendInParameter("@m", typeof(short), ClientId);
                command.AppendInParameter("@t", typeof(short), 1);

                // The returned table has an extra InternalId column counting from 1 in row order.
                var table = Utilities.GetResultDataTable(context, command);

                // Kopf gets InternalId 1 and Fuss gets 2.
                Assert.Equal(new[] { "Kopf|1", "Fuss|2" }, table.Rows.Cast<DataRow>().Select(r => r["Bezeichnung"] + "|" + r["InternalId"]));
                // A broken statement is logged and gives null.
                command.CommandText = "SELECT Nope FROM LBSysLogos";
                // The broken statement is run on the same command object, so the earlier table is
                // still usable afterwards.
                Assert.Null(Utilities.GetResultDataTable(context, command));

                // Only the first row is inserted; InternalId is excluded and the NULL path is left out.
                table.Rows[0]["Bezeichnung"] = "Kopie";
                // Only the first row, now "Kopie", is written back, and InternalId is kept out of
                // the insert because it is not a table column.
                Utilities.InsertTableRow(context, "LBSysLogos", table, new List<string> { "InternalId" });

                // The copy keeps type 1 and a NULL path.
                Assert.Equal(1L, Convert.ToInt64(Q("SELECT COUNT(*) FROM LBSysLogos WHERE Mandant = @m AND Typ = 1 AND Bezeichnung = 'Kopie' AND Dateipfad IS NULL", "@m", ClientId)));
                // Three rows were inserted at the start, and one copy gives 4, so the second row
                // of the table was not inserted.
                Assert.Equal(4L, Convert.ToInt64(Q("SELECT COUNT(*) FROM LBSysLogos")));
            }
        }

        /// <summary>
        /// Each test's database is released after that test.
        /// </summary>
        public void Dispose() => _db.Dispose();
    }
}
