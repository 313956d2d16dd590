/*
 * Drives the interop classes the way the ERP host does: each one is created, given the client
 * object of an ErpDb, and called. Results are checked against rows the test seeded or read back
 * with SQL. xUnit creates a new class instance per test, so every test gets its own ErpDb field,
 * and Dispose releases it afterwards.
 */
using System;
using jalteza.Common;
using jalteza.Common.Licensing;
using Xunit;
using Interop = jalteza.OfficeLine.Common.Interop;

namespace jalteza.Tests.OfficeLine
{
    /// <summary>
    /// The COM classes as the ERP host calls them: created, initialised with the client object
    /// over a fresh stand-in database, then called.
    /// </summary>
    public sealed class InteropEntryTests : IDisposable
    {
        /// <summary>
        /// Every seeded row and query uses this client number. The form usage assert expects the
        /// rows under this user name.
        /// </summary>
        private const short ClientId = 7;
        private const string User = "tester";

        private readonly ErpDb _db = new ErpDb(ClientId);
        [Fact]
        public void GetString_ReturnsTheStoredText()
        {
            // Seeds a text for module LBAbfBasis, text 4711 and language E, so GetString returns
            // it instead of the default given as its last argument.
            _db.Exec("INSERT INTO LBSysStrings (Mandant, ModulId, TextId, Sprache, Text) VALUES (@m, @mod, @id, @lang, @text)",
                "@m", ClientId, "@mod", (short)Modules.LBAbfBasis, "@id", 4711, "@lang", "E", "@text", "Stored text");
            var utilities = new Interop.Utilities();
            utilities.Initialize(_db.Mandant);

            Assert.Equal("Stored text", utilities.GetString(_db.Mandant, Modules.LBAbfBasis, 4711, "E", "Default text"));
        }

        [Fact]
        public void PropertyManager_ReadsTheClientPropertyFromKhkMandanten()
        {
            // The property row is stored for year 0. GetProperty must return its value rather than
            // the fallback "none".
            _db.Exec("INSERT INTO KHKMandanten (Mandant, Jahr, Eigenschaft, Wert) VALUES (@m, 0, @p, @v)",
                "@m", ClientId, "@p", 367161457, "@v", "https://licences.example/endpoint");

            Assert.Equal("https://licences.example/endpoint",
                new Interop.PropertyManager().GetProperty(_db.Mandant, ClientProperty.LicenseHandlerEndpoint, "none"));

            // The PayPal offset for transactions that cannot be assigned is not the general one.
            _db.Exec("INSERT INTO KHKMandanten (Mandant, Jahr, Eigenschaft, Wert) VALUES (@m, 0, 367161260, '1440'), (@m, 0, 367161274, '15')", "@m", ClientId);
            using (var context = _db.Context())
            {
                Assert.Equal(15, new jalteza.OfficeLine.Common.PropertyManager(context).GetClientProperty<int>(jalteza.OfficeLine.Common.MandantenEigenschaft.PspPayPalTimeOffsetBookingForNotAssignableTransactions));
            }
        }

        [Fact]
        public void TableFieldExists_AnswersFromTheCatalog()
        {
            var utilities = new Interop.Utilities();
            // TableFieldExists takes no client argument, so it relies on the client passed to
            // Initialize.
            utilities.Initialize(_db.Mandant);

            Assert.True(utilities.TableFieldExists("LBSysStrings", "TextId"));
            Assert.False(utilities.TableFieldExists("LBSysStrings", "NoSuchColumn"));
        }

        [Fact]
        public void ReportFormUsage_CountsPerUserAndDay()
        {
            var manager = new Interop.FormUsageManager();
            // Two reports by the same user on the same day land in one row whose Count is 2, as
            // the single-row select expects.
            manager.ReportFormUsage(_db.Mandant, "OrderForm");
            manager.ReportFormUsage(_db.Mandant, "OrderForm");

            Assert.Equal(2L, Convert.ToInt64(_db.Scalar("SELECT Count FROM LBSysFormUsageStatistics WHERE Mandant = @m AND FormName = @f AND UserName = @u",
                "@m", ClientId, "@f", "OrderForm", "@u", User)));
        }

        [Fact]
        public void CheckLicense_AnswersNotLicensed()
        {
            // No licence rows are seeded, so the check fails. The message asserts require the
            // not-active text and exclude a could-not text.
            var result = new Interop.LicenseHandler().CheckLicense(_db.Mandant, Modules.LBAbfBasis, License.Plattform, true);

            Assert.False(result.Success);
            Assert.Contains("nicht aktiv", result.ErrorMessage);
            Assert.DoesNotContain("could not", result.ErrorMessage);
        }

        /// <summary>
        /// Runs after each test and releases that test's database.
        /// </summary>
        public void Dispose() => _db.Dispose();
    }
}
