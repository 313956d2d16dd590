/*
 * Tests the add-on's task, licence, item data, address and import code, each fact against its own
 * fresh database built by ErpDb. Some facts call static helpers or interop entry points directly.
 * Others open a client context and resolve repositories and libraries from its IoC container, then
 * check the rows written or the values mapped. The task tests use the engine's semaphores to
 * simulate a lock held by another run, and SampleTask records which overload the reflection-based
 * runner picked. The placeholder test switches the current culture to invariant for its formatting
 * checks and always restores it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using jalteza.Common.GPSR.Data;
using jalteza.Common.Import.Data;
using jalteza.Common.Import.Models;
using jalteza.Common.Licensing;
using jalteza.OfficeLine.Common;
using jalteza.OfficeLine.Common.Tasks;
using Sagede.Core.MultiUser;
using Xunit;
using Interop = jalteza.OfficeLine.Common.Interop;
using Modules = jalteza.Common.Modules;

namespace jalteza.Tests.OfficeLine
{
    /// <summary>
    /// Task, licence, item, address and import jobs through their entries, each on a fresh stand-in database.
    /// </summary>
    public sealed class ImportItemAndTaskJobTests : IDisposable
    {
        /// <summary>
        /// This client id differs from the other test class's, and every seeded row and filter uses
        /// it.
        /// </summary>
        private const short ClientId = 9;
        private readonly ErpDb _db = new ErpDb(ClientId);

        /// <summary>
        /// COUNT(*) comes back as an int, so the result is widened to long for the assertions.
        /// nameValues alternates parameter names and values, as ErpDb.Scalar expects.
        /// </summary>
        private long Count(string sql, params object[] nameValues) => Convert.ToInt64(_db.Scalar(sql, nameValues));

        [Fact]
        public void ValidateColumnList_TrueOnlyWhenEveryNameIsAColumnIgnoringCase()
        {
            var table = new DataTable();
            table.Columns.Add("Artikelnummer");
            table.Columns.Add("Menge");
            var row = table.NewRow();

            // "artikelnummer" matches the column "Artikelnummer", so the name comparison ignores
            // case.
            Assert.True(Database.ValidateDataTableColumnList(table, new[] { "artikelnummer", "Menge" }));
            // "Preis" is not a column, so the whole list is rejected even though "Menge" is one.
            Assert.False(Database.ValidateDataRowColumnList(row, new List<string> { "Menge", "Preis" }));
            // An empty list has no missing name and is accepted.
            Assert.True(Database.ValidateDataRowColumnList(row, new string[0]));
        }

        [Fact]
        public void LogLockedTask_WritesTheLockDescriptionAsTaskExecutionError()
        {
            // Both semaphores use the same name and atom in exclusive mode, so the second
            // acquisition fails while the first is held. The using blocks release both when the
            // test ends.
            using (var holder = _db.Client.MultiUserServiceMain.AquireSemaphore("A:T.M", "9", SemaphoreLockMode.Exclusive))
            using (var blocked = _db.Client.MultiUserServiceMain.AquireSemaphore("A:T.M", "9", SemaphoreLockMode.Exclusive))
            {
                Assert.True(blocked.Failed);
                // The task "T" and method "M" become the event's Reference "T.M", and the failed
                // semaphore supplies the description to log.
                new Interop.TaskLogger().LogLockedTask(_db.Mandant, "T", "M", new Sagede.OfficeLine.Interop90.Semaphore(blocked), Modules.LBAbfBasis);

                const string where = " FROM LBSysEvents WHERE Mandant = @m AND Type = 1 AND Source = 'TaskExecution' AND Reference = 'T.M'";
                Assert.Equal(1L, Count("SELECT COUNT(*)" + where, "@m", ClientId));
                Assert.Equal(blocked.LockDescription, _db.Scalar("SELECT Description" + where, "@m", ClientId));
                Assert.Equal("Plattform", _db.Scalar("SELECT Modul" + where, "@m", ClientId));   // the module passed in
            }
        }

        [Fact]
        public void ExecuteTaskWithConcurrencyCheck_RunsWithParsedArgumentsOrSkipsAndLogsWhenClientLockIsHeld()
        {
            var task = new SampleTask();
            var execution = new TaskExecution();

            // Arguments "limit=5" plus the client select the overload (client, limit); the host's COM client is converted.
            Assert.True(execution.ExecuteTaskWithConcurrencyCheck(typeof(SampleTask), task, nameof(SampleTask.Run), "T", "A", _db.Mandant, Modules.LBAbfBasis, "limit=5"));
            // A single entry shows the run happened once and took the two-argument overload.
            Assert.Equal(new[] { "limit=5" }, task.Calls);

            // The client lock is name "A:T.Run" with the client id as atom; held, the run is skipped and logged.
            using (_db.Client.MultiUserServiceMain.AquireSemaphore("A:T.Run", ClientId.ToString(), SemaphoreLockMode.Exclusive))
            {
                // No arguments are given this time, so only the lock decides the outcome. The call
                // returns false without invoking Run.
                Assert.False(execution.ExecuteTaskWithConcurrencyCheck(typeof(SampleTask), task, nameof(SampleTask.Run), "T", "A", _db.Mandant, Modules.LBAbfBasis));
            }

            // The count is still one, so the skipped run never reached the task.
            Assert.Single(task.Calls);
            // The skip is logged once as an error event under the task and method names.
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM LBSysEvents WHERE Mandant = @m AND Type = 1 AND Source = 'TaskExecution' AND Reference = 'T.Run'", "@m", ClientId));
        }

        [Fact]
        public void ExecuteTaskWithLicense_RefusesWithoutRunningTheTask()
        {
            var ran = false;

            // The database has no licences (see the next fact), so the licence check refuses and
            // the delegate must never run.
            Assert.False(_db.Client.ExecuteTask(Modules.LBAbfBasis, License.Plattform, "test", ctx =>
            {
                ran = true;
                _db.Exec("INSERT INTO LBSysStock (Mandant, Artikelnummer, AuspraegungID, Bestand) VALUES (@m, 'X', 0, 1)", "@m", ClientId);
            }));

            Assert.False(ran);
            // This counts all rows in LBSysStock without a client filter, so any insert by the
            // delegate would show up here.
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM LBSysStock"));
            // Only the refusal is logged; no task-finished entry follows.
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM LBSysEvents"));
            // The single event is the error from the licence check.
            Assert.Equal("CheckLicense", _db.Scalar("SELECT Reference FROM LBSysEvents WHERE Type = 1"));
        }

        [Fact]
        public void LicenseStatus_NoLicenceIsListedOrActive()
        {
            using (var context = _db.Context())
            {
                // A fresh database has no licence rows, so the list is empty and the platform
                // licence is reported inactive.
                Assert.Empty(context.GetAllLicenses());
                Assert.False(context.IsLicenseActive(License.Plattform));
            }
        }

        [Fact]
        public void GpsrAddresses_ReturnTheVariantsAddressWithAChecksumThatFollowsAddressChanges()
        {
            _db.Exec("INSERT INTO KHKAdressen (Mandant, Adresse, Name1, LieferOrt) VALUES (@m, 11, 'Hersteller GmbH', 'Ulm')", "@m", ClientId);
            // The variant points to manufacturer address 11, which exists, and importer address
            // 12, which does not. The responsible-person column is left unset.
            _db.Exec("INSERT INTO KHKArtikelVarianten (Mandant, Artikelnummer, AuspraegungID, USER_HerstellerAdressId, USER_ImporteurAdressId) VALUES (@m, 'A1', 3, 11, 12)", "@m", ClientId);
            using (var context = _db.Context())
            {
                var repository = context.IocContainer.Resolve<IGpsrAddressRepository>();

                var manufacturer = repository.GetManufacturerAddress("A1", 3);
                Assert.Equal(11, manufacturer.AddressId);
                // The checksum delivered with the address must equal the one computed directly for
                // the same address id.
                Assert.Equal(repository.GetChecksumFromAddress(11), manufacturer.Checksum);
                // Address 12 does not exist, and the responsible person is not set: the inner join gives no row.
                Assert.Null(repository.GetImporterAddress("A1", 3));
                Assert.Null(repository.GetResponsiblePersonAddress("A1", 3));

                _db.Exec("UPDATE KHKAdressen SET LieferOrt = 'Bonn' WHERE Mandant = @m AND Adresse = 11", "@m", ClientId);
                // Only LieferOrt changed, and the checksum changes with it, so that column is part
                // of what it covers.
                Assert.NotEqual(manufacturer.Checksum, repository.GetChecksumFromAddress(11));
            }
        }

        [Fact]
        public void Placeholder_FillsItemColumnsAndScaledPriceListPrices()
        {
            // PreiseinheitVK 2 and factor 3 drive the price scaling checked below.
            _db.Exec("INSERT INTO KHKArtikel (Mandant, Artikelnummer, Bezeichnung1, PreiseinheitVK, UmrechnungsfaktorVPVK) VALUES (@m, 'A1', 'Tasse', 2, 3)", "@m", ClientId);
            _db.Exec("INSERT INTO KHKArtikelVarianten (Mandant, Artikelnummer, AuspraegungID) VALUES (@m, 'A1', 1), (@m, 'A1', 2)", "@m", ClientId);
            // Only variant 2 has its own factor, 4. Variant 1 falls back to the item's factor.
            _db.Exec("INSERT INTO LBSysArtikelVarianten (Mandant, Artikelnummer, AuspraegungID, UmrechnungsfaktorVPVK) VALUES (@m, 'A1', 2, 4)", "@m", ClientId);
            _db.Exec("INSERT INTO KHKPreislisten (Mandant, ID, Bezeichnung) VALUES (@m, 1, 'Shop')", "@m", ClientId);
            _db.Exec("INSERT INTO KHKPreislistenArtikel (Mandant, ListeID, Artikelnummer, AuspraegungID, AbMenge, Einzelpreis) VALUES "
                     + "(@m, 1, 'A1', 1, 0, 12.50), (@m, 1, 'A1', 2, 0, 12.50), (@m, 1, 'A1', 2, 10, 1)", "@m", ClientId);
            _db.SetProperty(367161476, "https://img.example/");   // server path of image 13
            _db.Exec("INSERT INTO KHKGruppen (Typ, Gruppe, Mandant) VALUES (2, 'D', @m)", "@m", ClientId);
            _db.Exec("INSERT INTO LBSysArtikelOnlinebezeichnung (Mandant, Artikelnummer, AuspraegungId, Sprache, Bild13) VALUES (@m, 'A1', 1, 'D', 'a1.jpg')", "@m", ClientId);
            // The sort values 1 and 2 match the order of the labels in the expected text.
            _db.Exec("INSERT INTO KHKVariantenAuspraegungen (Mandant, AuspraegungID, Auspraegung1, Sortierung1) VALUES (@m, 1, 'Rot', 1), (@m, 2, 'Blau', 2)", "@m", ClientId);
            // Only variant 1 has an E translation.
            _db.Exec("INSERT INTO KHKVariantenAuspraegungenTexte (Mandant, AuspraegungID, Sprache, Auspraegung1) VALUES (@m, 1, 'E', 'Red')", "@m", ClientId);
            var culture = CultureInfo.CurrentCulture;
            // With the invariant culture, prices are formatted with a decimal point. The finally
            // block restores the caller's culture so other tests are not affected.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                using (var context = _db.Context())
                {
                    var placeholder = new Placeholder(context);

                    // An unknown field such as [Artikel.Fehlt] is left unchanged in the output.
                    Assert.Equal("Tasse A1 [Artikel.Fehlt]", placeholder.ReplaceArtikel("[Artikel.Bezeichnung1] [Artikel.Artikelnummer] [Artikel.Fehlt]", "A1"));
                    // Price * factor / 10^(PreiseinheitVK-1): the item's factor 3 without a variant factor, else the variant's 4; AbMenge 10 is ignored.
                    Assert.Equal("3.75", placeholder.ReplacePreislistenArtikel("[PreislistenArtikel.Shop]", "A1", 1));
                    // Variant 2: 12.50 * 4 / 10 = 5.00.
                    Assert.Equal("5.00", placeholder.ReplacePreislistenArtikel("[PreislistenArtikel.Shop]", "A1", 2));
                    // Image 13 takes its configured server path as images 1-12 do.
                    Assert.Equal("https://img.example/a1.jpg", placeholder.ReplaceBilderUrls("[ArtikelOnlinebezeichnungD.Bild13Url]", "A1", 1));
                    // In another language a variant without its translation keeps its base label.
                    Assert.Equal("Red, Blau", placeholder.ReplaceArtikelVariantenBezeichnung("[VariantenBezeichnungE.Auspraegung1]", "A1", 0, "E"));
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AddressLibrary_CreatesNumbersSavesAndReadsBackAnAddress()
        {
            // Address 40 is the only existing one, so the new address is expected to get 41.
            _db.Exec("INSERT INTO KHKAdressen (Mandant, Adresse, Name1) VALUES (@m, 40, 'Alt')", "@m", ClientId);
            using (var context = _db.Context())
            {
                var library = context.IocContainer.Resolve<AddressLibrary>();
                var address = library.CreateDefaultAddress();
                address.Name1 = "Neu AG";
                address.LieferOrt = "Kiel";

                // The number is assigned when the address is saved, which is why address.Adresse
                // is checked after this call.
                Assert.True(library.UpdateAddress(address));

                Assert.Equal(41, address.Adresse);
                var read = library.GetAddress(41);
                Assert.Equal("Neu AG", read.Name1);
                Assert.Equal("Kiel", read.LieferOrt);
                // The client id is filled from the context's client, not set by the test.
                Assert.Equal(ClientId, read.Mandant);
            }
        }

        [Fact]
        public void GetDefinition_MapsTheClientsDefinitionAndItsColumnsOrThrowsWhenMissing()
        {
            // Definition 5 belongs to client 9, and its HasHeader value -1 maps to true.
            // Definition 6 belongs to client 1.
            _db.Exec("INSERT INTO LBSysImportDefinitions (DefinitionID, Mandant, Delimiter, DecimalSeparator, HasHeader, Offset, Encoding) VALUES (5, @m, ';', ',', -1, 2, 'utf-8'), (6, 1, ',', '.', 0, 0, NULL)", "@m", ClientId);
            // The 'Other' column row is stored for client 1, so it must not appear among
            // definition 5's columns.
            _db.Exec("INSERT INTO LBSysImportDefinitionsColumns (DefinitionID, Mandant, Sort, PropertyName) VALUES (5, @m, 1, 'Name1'), (5, @m, 2, 'City'), (5, 1, 3, 'Other')", "@m", ClientId);
            using (var context = _db.Context())
            {
                var repository = context.IocContainer.Resolve<IImportDefinitionRepository>();

                var definition = repository.GetDefinition(5);

                Assert.Equal(";", definition.Delimiter);
                Assert.Equal(",", definition.DecimalSeparator);
                Assert.True(definition.HasHeader);
                Assert.Equal(2, definition.Offset);
                Assert.Equal("utf-8", definition.Encoding.WebName);
                // The names are sorted before comparing, so only the set of columns is checked,
                // not their order.
                Assert.Equal(new[] { "City", "Name1" }, definition.Columns.Select(c => c.PropertyName).OrderBy(n => n));
                // Definition 6 belongs to another client.
                Assert.Throws<jalteza.Common.Import.Exceptions.DefinitionNotFoundException>(() => repository.GetDefinition(6));
            }
        }

        [Fact]
        public void ImportCustomer_CreatesAddressAndAccountAndMarksTheStagedRow()
        {
            // Name1 has leading, trailing and repeated spaces, which the import is expected to
            // normalise to "Muster GmbH".
            var id = Convert.ToInt32(_db.Scalar("INSERT INTO LBSysImportCustomer (Mandant, AddressGroup, AccountGroup, AccountNumberPreset, Matchcode, Name1, Street, HouseNumber, CountryCode, PostalCode, City, "
                + "CurrencyCode, HasNetPrice) VALUES (@m, 'A1', 'G1', 'D', 'Muster', ' Muster   GmbH ', 'Hauptstr.', '5', 'D', '10115', 'Berlin', 'EUR', 1); SELECT SCOPE_IDENTITY();", "@m", ClientId));
            using (var context = _db.Context())
            {
                var staged = context.IocContainer.Resolve<IImportAccountRepository>().Get(id);

                var result = context.IocContainer.Resolve<jalteza.OfficeLine.Common.Import.IAccountImport>().ImportCustomer(staged);

                Assert.Equal(AccountImportResultState.Success, result.ResultState);
                // The database has no other addresses, so the first address number is 1.
                Assert.Equal(1, result.AddressId);
                // No suffix logged for preset "D" and mask 99999: the scan starts at suffix 0.
                Assert.Equal("D00000", result.AccountNumber);
                const string address = "SELECT {0} FROM KHKAdressen WHERE Mandant = @m AND Adresse = 1";
                Assert.Equal("Muster GmbH", _db.Scalar(string.Format(address, "Name1"), "@m", ClientId));
                // Street and house number are joined with a single space.
                Assert.Equal("Hauptstr. 5", _db.Scalar(string.Format(address, "LieferStrasse"), "@m", ClientId));
                Assert.Equal("D", _db.Scalar(string.Format(address, "Sprache"), "@m", ClientId));   // client default language
                Assert.Equal("G1", _db.Scalar("SELECT Gruppe FROM KHKKontokorrent WHERE Mandant = @m AND Kto = 'D00000' AND KtoArt = 'D' AND Adresse = 1", "@m", ClientId));
                // The staged row records that it was processed, plus the address and account
                // numbers it produced.
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM LBSysImportCustomer WHERE Id = @id AND SYS_Processed = 1 AND SYS_AddressNumber = 1 AND SYS_AccountNumber = 'D00000'", "@id", id));

                // Only the eight constructor columns are required: a row without currency code is read too.
                var other = Convert.ToInt32(_db.Scalar("INSERT INTO LBSysImportCustomer (Mandant, AddressGroup, AccountGroup, Matchcode, Name1, Street, CountryCode, PostalCode, City, HasNetPrice) "
                    + "VALUES (@m, '', '', 'M', 'N', 'S', 'D', '1', 'O', 0); SELECT SCOPE_IDENTITY();", "@m", ClientId));
                // The missing currency column is read as null rather than causing an error.
                Assert.Null(context.IocContainer.Resolve<IImportAccountRepository>().Get(other).CurrencyCode);
            }
        }

        public void Dispose() => _db.Dispose();
    }

    /// <summary>A scheduled task as the task runner calls it by reflection.</summary>
    public class SampleTask
    {
        /// <summary>
        /// Each Run overload appends a marker here, so a test can tell which overload the runner
        /// called.
        /// </summary>
        public List<string> Calls { get; } = new List<string>();

        public bool Run(Sagede.OfficeLine.Engine.Mandant client)
        {
            Calls.Add("client");
            return true;
        }

        public bool Run(Sagede.OfficeLine.Engine.Mandant client, int limit)
        {
            Calls.Add("limit=" + limit);
            return true;
        }
    }
}
