/*
 * Exercises the job layer's event log, data issues, settings, e-mail profiles, usage and process
 * statistics, configured hooks and service tasks against the database of a JobFixture. Each test
 * opens the fixture in a using block and reaches the code either through f.Resolve or by building
 * a manager over f.Context. It drives the public calls, then checks the effect by querying the
 * tables directly with f.Scalar. The asserts expect identity values to start at 1 (event IDs 1 and
 * 2, e-mail profile 1), so each test relies on its fixture starting with empty tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteza.Common;
using jalteza.Common.CommonMethod;
using jalteza.Common.Configuration;
using jalteza.Common.DataAccess;
using jalteza.Common.Events;
using jalteza.Common.Events.Data;
using jalteza.Common.Events.Model;
using jalteza.Common.Mail;
using jalteza.Common.Statistics.Data;
using jalteza.Common.Statistics.Model;
using jalteza.Common.Tasks;
using jalteza.Common.Tasks.Model;
using Xunit;

namespace jalteza.Tests.Jobs
{
    using DataIssue = jalteza.Common.Events.Model.DataIssue;

    /// <summary>A configured common method (extension hook): records that it ran in the context's parameter.</summary>
    public class RecordingCommonMethod : CommonMethodBase
    {
        /// <inheritdoc />
        public override void Execute(ref CommonMethodContext context) => ((List<string>)context.Parameter).Add("ran");
    }

    /// <summary>J09, J13, J16, J17, J24–J26, J28: logging, settings, statistics, hooks and tasks.</summary>
    public class LoggingAndSettingsTests
    {
        [Fact]
        public void J09_EventLog_WritesEventRowThroughPlatformEvents()
        {
            using (var f = new JobFixture())
            {
                // LogError writes the first event row, which gets ID 1. The next write through
                // IPlatformEvents gets ID 2, which is why the assert expects 2 and why the
                // LogError row is queried by ID 1.
                f.Context.EventLog.LogError("Src", "Ref-1", "went wrong", new InvalidOperationException("boom"));
                var id = f.Resolve<IPlatformEvents>().WriteEvent(EventLogSeverityType.Hint, "Src", "Ref-2", "note", Modules.CUSTOM);
                Assert.Equal(2, id);
                // The client and reference filters make this also check that LogError stored the
                // fixture's client and the reference passed in, not only the description.
                Assert.Equal("went wrong", f.Scalar("SELECT Description FROM LBSysEvents WHERE ID = 1 AND Mandant = @m AND Reference = 'Ref-1'", "@m", JobFixture.Client));
                // Contains only requires the exception's message to appear somewhere in the stored
                // column.
                Assert.Contains("boom", (string)f.Scalar("SELECT ExceptionMessage FROM LBSysEvents WHERE ID = 1"));
                Assert.Equal("jalteza.Tests", f.Scalar("SELECT Namespace FROM LBSysEvents WHERE ID = 1"));   // the caller, not the logging classes
                Assert.Equal("note", f.Scalar("SELECT Description FROM LBSysEvents WHERE ID = @id", "@id", id));
            }
        }

        [Fact]
        public void J13_DataIssues_UpsertCountsListAndDelete()
        {
            using (var f = new JobFixture())
            {
                var repo = f.Resolve<IDataIssueRepository>();
                var key = new InternalReferenceKey();
                key.Add("Beleg", "4711");
                // Both upserts use the same client, module, category and key, so they address one
                // issue. The second replaces description and severity and raises UpdateCount from
                // 0 to 1, as the asserts below show.
                repo.UpdateOrInsert(new DataIssue(JobFixture.Client, Modules.None, "Price", key, "Preis") { Description = "no price" });
                repo.UpdateOrInsert(new DataIssue(JobFixture.Client, Modules.None, "Price", key, "Preis") { Description = "still no price", Severity = SeverityType.Warning });
                var issue = repo.GetAllIssues(Modules.None, key).Single();
                Assert.Equal("still no price", issue.Description);
                Assert.Equal(1, issue.UpdateCount);
                Assert.Equal(SeverityType.Warning, issue.Severity);
                // Deleting by client, module and key must also remove the issue's key-part rows,
                // which the count of LBSysDataIssuesParts checks.
                repo.Delete(JobFixture.Client, Modules.None, key);
                Assert.Null(repo.GetIssue(Modules.None, "Price", key));
                Assert.Equal(0, f.Scalar("SELECT COUNT(*) FROM LBSysDataIssuesParts"));

                // The COM manager keeps key parts of every type: {Order: 100} deletes order 100's issue, not order 300's.
                foreach (var order in new[] { "100", "300" })
                    repo.UpdateOrInsert(new DataIssue(JobFixture.Client, Modules.None, "Price", new InternalReferenceKey(new Dictionary<string, string> { ["Order"] = order }), "Preis"));
                // The key is built with AddLong, so the numeric 100 has to match the key part
                // stored as the string "100".
                var comKey = new jalteza.Common.Interop.Collections.Dictionary();
                comKey.AddLong("Order", 100);
                // The interop manager takes the client wrapped for interop, built on the fixture's
                // own connection so that it sees the rows inserted above.
                var client = new Sagede.OfficeLine.Interop90.Mandant(new Sagede.OfficeLine.Engine.Mandant(JobFixture.Client, "tester", f.Connection));
                new jalteza.OfficeLine.Common.Interop.DataIssueManager().DeleteByCategoryAndReferenceKey(client, Modules.None, "Price", comKey);
                // Listing by category with a null key returns every remaining issue. The single
                // survivor's key serialises as ;Order:="300";.
                Assert.Equal(";Order:=\"300\";", repo.GetAllIssues(Modules.None, new List<string> { "Price" }, null).Single().InternalReferenceKey.ToString());
            }
        }

        [Fact]
        public void J16_Settings_ClientAndGlobalAreSeparate()
        {
            using (var f = new JobFixture())
            {
                var settings = new SettingsManager(f.Context);
                // The order client, global, client shows two things: the global write leaves the
                // client row alone, and a second client write replaces the first (-1 becomes 1).
                settings.SetClientSetting(SettingId.ModuleActive, Modules.None, "-1");
                settings.SetGlobalSetting(SettingId.ModuleActive, Modules.None, "0");
                settings.SetClientSetting(SettingId.ModuleActive, Modules.None, "1");
                Assert.Equal("1", settings.GetClientSetting(SettingId.ModuleActive, Modules.None));
                Assert.Equal("0", settings.GetGlobalSetting(SettingId.ModuleActive, Modules.None));
                // A setting that was never written reads back as null.
                Assert.Null(settings.GetClientSetting(SettingId.AllowUpdate, Modules.None));
            }
        }

        [Fact]
        public void J17_EmailProfile_ReadsProfileOfClient()
        {
            using (var f = new JobFixture())
            {
                // SslAktiv and Authentifizierung hold -1 for true. The BCC column holds several
                // addresses separated by semicolons.
                f.Exec("INSERT INTO LBSysEmailProfile (Mandant, Bezeichnung, SmtpServer, SmtpPort, SslAktiv, Authentifizierung, Benutzername, Absenderadresse, BccAdresse) " +
                       "VALUES (@m, 'Main', 'smtp.example.org', 587, -1, -1, 'user', 'shop@example.org', 'a@example.org;b@example.org')", "@m", JobFixture.Client);
                // ID 1 is the row just inserted into the empty profile table.
                var profile = f.Resolve<IEmailProfileRepository>().Get(1);
                Assert.Equal("smtp.example.org", profile.SmtpServer);
                Assert.Equal(587, profile.SmtpPort);
                Assert.True(profile.SslActive);
                // The repository splits the BCC text at the semicolons into an array in stored
                // order.
                Assert.Equal(new[] { "a@example.org", "b@example.org" }, profile.BccAddresses);
            }
        }

        [Fact]
        public void J24_FormUsage_IncreasesCountAndTrims()
        {
            using (var f = new JobFixture())
            {
                var repo = f.Resolve<IFormUsageStatisticsRepository>();
                // Two increases for the same form must add up to 2. Summing keeps the check valid
                // whether increases update one row or add rows.
                repo.Increase("Orders");
                repo.Increase("Orders");
                Assert.Equal(2, Convert.ToInt32(f.Scalar("SELECT SUM(Count) FROM LBSysFormUsageStatistics WHERE FormName = 'Orders'")));
                // A cutoff of tomorrow lies after today's rows, so trimming removes all of them
                // and the count drops to 0.
                repo.TrimStatisticsOlderThan(DateTime.Today.AddDays(1));
                Assert.Equal(0, Convert.ToInt32(f.Scalar("SELECT COUNT(*) FROM LBSysFormUsageStatistics")));
            }
        }

        [Fact]
        public void J25_ProcessStatistics_InsertsRowWithModule()
        {
            // The row itself names no module. The fixture is opened for Modules.CUSTOM, and the
            // stored Module column is expected to hold that module's text, Kundenanpassung.
            using (var f = new JobFixture(Modules.CUSTOM))
            {
                f.Resolve<IProcessStatisticsRepository>().Insert(new ProcessStatisticsRow { Task = "Import", Step = "Orders", Key1 = "K", Total = 5, Success = 4 });
                Assert.Equal("Kundenanpassung", f.Scalar("SELECT Module FROM LBSysProcessStatistics WHERE Task = 'Import' AND Total = 5 AND Success = 4"));
            }
        }

        [Fact]
        public void J26_CommonMethods_RunsConfiguredHook()
        {
            using (var f = new JobFixture())
            {
                // Configures RecordingCommonMethod for token Order, property Save and method After
                // on the NET platform. Its full type name is passed as a parameter so the loader
                // resolves this test class.
                f.Exec("INSERT INTO LBSysCommonMethods (Token, Property, Method, [Index], TypeName, AssemblyName, Plattform) VALUES ('Order', 'Save', 'After', 0, @t, 'jalteza.Tests.dll', 'NET')",
                    "@t", typeof(RecordingCommonMethod).FullName);
                // The manager is scoped to token Order and method After. Delete is registered, but
                // no configured row matches it, so Get returns null for it.
                var manager = new CommonMethodManager(f.Context, "Order", "After");
                manager.Register("Save");
                manager.Register("Delete");
                Assert.Null(manager.Get("Delete"));
                // The list passed as the parameter is where RecordingCommonMethod adds "ran".
                var context = new CommonMethodContext(f.Connection, JobFixture.Client, false, new List<string>());
                var error = (string)null;
                // Execute returns whether the hook succeeded and sets error otherwise. Error is
                // passed as the assert message so a failure shows its reason.
                Assert.True(manager.Get("Save").Execute(ref context, ref error), error);
                Assert.Equal(new[] { "ran" }, (List<string>)context.Parameter);
                // A context without a parameter and no matching routine still succeeds.
                var emptyContext = new CommonMethodContext(f.Connection, JobFixture.Client, false, null);
                Assert.True(new CommonMethodsHandler(f.Context).ExecCommonMethod(ref emptyContext, "Order", "After", "Delete", ref error), error);
            }
        }

        [Fact]
        public void J28_ServiceTasks_SyncReadAndDelete()
        {
            using (var f = new JobFixture())
            {
                var repo = f.Resolve<IServiceTaskRepository>();
                var task = new ServiceTask { ProcessorId = 2, Module = Modules.CUSTOM, Description = "Nightly", IntervalMinutes = 60, TypeName = "T", MethodName = "Run",
                    MethodArguments = new Dictionary<string, string> { ["days"] = "3" } };
                // The first sync inserts the task and assigns task.Id, which is used further down.
                // The second sync of the same task updates that row instead of adding one, so
                // Single finds exactly one task.
                Assert.True(repo.SyncTask(task));
                task.Description = "Nightly 2";
                Assert.True(repo.SyncTask(task));
                var read = repo.GetTasksOfModule(Modules.CUSTOM).Single();
                Assert.Equal("Nightly 2", read.Description);
                // Method arguments survive the round trip as a dictionary keyed by argument name.
                Assert.Equal("3", read.MethodArguments["days"]);
                // Processor ids come back as a set, and only processor 2 has a task.
                Assert.Equal(new HashSet<int> { 2 }, repo.GetProcessorIds());
                // After DeleteTask succeeds, GetTask for the same Id returns null.
                Assert.True(repo.DeleteTask(task.Id.Value));
                Assert.Null(repo.GetTask(task.Id.Value));
            }
        }
    }
}
