using System;
using System.IO;
using jalteza.Common;
using jalteza.Common.Composition;
using jalteza.Common.Licensing;
using SqlServerStandIn;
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
        private const short ClientId = 7;
        private const string User = "tester";

        private readonly string _file = Path.Combine(Path.GetTempPath(), "officeline-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly StandInConnection _connection;
        private readonly Sagede.OfficeLine.Interop90.Mandant _mandant;

        public InteropEntryTests()
        {
            IocFactory.TestAssemblyPath = Path.GetDirectoryName(new Uri(typeof(InteropEntryTests).Assembly.CodeBase).LocalPath);
            _connection = StandInDatabase.Create(_file);
            _mandant = new Sagede.OfficeLine.Interop90.Mandant(new Sagede.OfficeLine.Engine.Mandant(ClientId, User, _connection));
        }

        [Fact]
        public void GetString_ReturnsTheStoredText()
        {
            Exec("INSERT INTO LBSysStrings (Mandant, ModulId, TextId, Sprache, Text) VALUES (@m, @mod, @id, @lang, @text)",
                "@m", ClientId, "@mod", (short)Modules.LBAbfBasis, "@id", 4711, "@lang", "E", "@text", "Stored text");
            var utilities = new Interop.Utilities();
            utilities.Initialize(_mandant);

            Assert.Equal("Stored text", utilities.GetString(_mandant, Modules.LBAbfBasis, 4711, "E", "Default text"));
        }

        [Fact]
        public void PropertyManager_ReadsTheClientPropertyFromKhkMandanten()
        {
            Exec("INSERT INTO KHKMandanten (Mandant, Jahr, Eigenschaft, Wert) VALUES (@m, 0, @p, @v)",
                "@m", ClientId, "@p", 367161457, "@v", "https://licences.example/endpoint");

            Assert.Equal("https://licences.example/endpoint",
                new Interop.PropertyManager().GetProperty(_mandant, ClientProperty.LicenseHandlerEndpoint, "none"));
        }

        [Fact]
        public void TableFieldExists_AnswersFromTheCatalog()
        {
            var utilities = new Interop.Utilities();
            utilities.Initialize(_mandant);

            Assert.True(utilities.TableFieldExists("LBSysStrings", "TextId"));
            Assert.False(utilities.TableFieldExists("LBSysStrings", "NoSuchColumn"));
        }

        [Fact]
        public void ReportFormUsage_CountsPerUserAndDay()
        {
            var manager = new Interop.FormUsageManager();
            manager.ReportFormUsage(_mandant, "OrderForm");
            manager.ReportFormUsage(_mandant, "OrderForm");

            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT Count FROM LBSysFormUsageStatistics WHERE Mandant = @m AND FormName = @f AND UserName = @u",
                "@m", ClientId, "@f", "OrderForm", "@u", User)));
        }

        [Fact]
        public void CheckLicense_AnswersNotLicensed()
        {
            var result = new Interop.LicenseHandler().CheckLicense(_mandant, Modules.LBAbfBasis, License.Plattform, true);

            Assert.False(result.Success);
            Assert.Contains("nicht aktiv", result.ErrorMessage);
            Assert.DoesNotContain("could not", result.ErrorMessage);
        }

        public void Dispose()
        {
            _connection.Dispose();
            foreach (var f in new[] { _file, _file + "-wal", _file + "-shm", _file + "-journal" })
                if (File.Exists(f)) File.Delete(f);
        }

        private int Exec(string sql, params object[] nameValues)
        {
            using (var cmd = Command(sql, nameValues))
                return cmd.ExecuteNonQuery();
        }

        private object Scalar(string sql, params object[] nameValues)
        {
            using (var cmd = Command(sql, nameValues))
                return cmd.ExecuteScalar();
        }

        private System.Data.Common.DbCommand Command(string sql, object[] nameValues)
        {
            var cmd = _connection.CreateCommand();
            cmd.CommandText = sql;
            for (var i = 0; i < nameValues.Length; i += 2)
            {
                var p = cmd.CreateParameter();
                p.ParameterName = (string)nameValues[i];
                p.Value = nameValues[i + 1];
                cmd.Parameters.Add(p);
            }
            return cmd;
        }
    }
}
