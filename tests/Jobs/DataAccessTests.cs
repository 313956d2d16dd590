/*
 * Runs the data-access layer against the database built by JobFixture for client 123, using
 * LogoRow on the LBSysLogos table. J03 drives the DataContext through insert, lambda and
 * anonymous-object queries, full and partial updates, scalar lookups, paging and delete. J04
 * repeats the cycle through connection extension methods that take the client number explicitly.
 * J05 reads column facts and consecutive identifiers through IDatabaseUtilities, and J06 runs a
 * parameterised query into a DataTable. Each test builds and disposes its own fixture.
 */
using System.Collections.Generic;
using System.Linq;
using jalteza.Common.Data;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Attributes;
using jalteza.Common.DataAccess.Extensions;
using jalteza.Common.DataAccess.Interfaces;
using Xunit;

namespace jalteza.Tests.Jobs
{
    /// <summary>A caller's entity on the add-on's logo table (identity key).</summary>
    [Table("LBSysLogos")]
    public class LogoRow : IEntity
    {
        /// <summary>
        /// ID is the identity key; Insert writes the generated value back into Id.
        /// </summary>
        [Key, Column("ID")] public int Id { get; set; }
        [Column("Mandant")] public short ClientId { get; set; }
        [Column("Typ")] public short Type { get; set; }
        [Column("Bezeichnung")] public string Description { get; set; }
        [Column("Dateipfad")] public string FilePath { get; set; }
    }

    /// <summary>J03–J06: generic data access, schema inspection and DataTable queries.</summary>
    public class DataAccessTests
    {
        [Fact]
        public void J03_DataContext_CrudLookupsAndPaging()
        {
            using (var f = new JobFixture())
            {
                var db = f.Context.DataContext;
                var a = new LogoRow { ClientId = JobFixture.Client, Type = 1, Description = "A", FilePath = "a.png" };
                var b = new LogoRow { ClientId = JobFixture.Client, Type = 2, Description = "B", FilePath = "b.png" };
                Assert.True(db.Insert(a));
                Assert.True(db.Insert(b));
                // The identities start at 1 here, so the two rows get 1 and 2.
                Assert.Equal(new[] { 1, 2 }, new[] { a.Id, b.Id });

                Assert.Equal("B", db.GetResult<LogoRow>(l => l.Id == b.Id).Description);
                Assert.Equal(2, db.GetResultList<LogoRow>(l => l.ClientId == JobFixture.Client).Count);
                // Anonymous-object filters name database columns such as Typ and Mandant, while
                // lambda filters and SQL parameters use property names.
                Assert.Equal("a.png", db.GetResult<LogoRow>(new { Typ = 1 }).FilePath);
                // GetSelectCommand returns the entity's SELECT, to which a WHERE on @Type is
                // appended.
                Assert.Single(db.GetResultList<LogoRow>(db.GetSelectCommand<LogoRow>() + " WHERE Typ = @Type", new { Type = 2 }));

                a.Description = "A2";
                Assert.True(db.Update(a));
                b.Description = "ignored";
                b.FilePath = "b2.png";
                // Only FilePath is written, so the changed Description is not saved and B stays in
                // the database.
                Assert.True(db.UpdateFields(b, new[] { nameof(LogoRow.FilePath) }));
                var reread = db.GetResultList<LogoRow>(new { Mandant = JobFixture.Client }).OrderBy(l => l.Id).ToList();
                Assert.Equal(new[] { "A2", "B" }, reread.Select(l => l.Description));
                Assert.Equal("b2.png", reread[1].FilePath);

                // Lookups take a column expression, a table and raw WHERE text, so values go in as
                // literals here.
                Assert.True(db.LookupExists("ID", "LBSysLogos", "Bezeichnung = 'A2'"));
                Assert.Equal(2, db.LookupInt32("COUNT(*)", "LBSysLogos", "Mandant = " + JobFixture.Client));
                Assert.Equal("b2.png", db.LookupString("Dateipfad", "LBSysLogos", "ID = " + b.Id));

                var page = db.GetResultList<LogoRow>(new { Mandant = JobFixture.Client }, new PagingParameter(2, 1));
                Assert.Equal("B", page.Result.Single().Description);

                Assert.True(db.Delete(a));
                // The scalar is converted to long so the comparison holds whatever integer type
                // COUNT returns.
                Assert.Equal(1L, System.Convert.ToInt64(f.Scalar("SELECT COUNT(*) FROM LBSysLogos")));
            }
        }

        [Fact]
        public void J04_ConnectionExtensions_InsertReadUpdateDelete()
        {
            using (var f = new JobFixture())
            {
                var c = f.Connection;
                var row = new LogoRow { ClientId = JobFixture.Client, Type = 3, Description = "C", FilePath = "c.png" };
                // Each extension call takes the client number as its first argument.
                Assert.True(c.Insert(JobFixture.Client, row));
                Assert.Equal("c.png", c.GetResult<LogoRow>(JobFixture.Client, l => l.Description == "C").FilePath);
                row.FilePath = "c2.png";
                Assert.True(c.Update(JobFixture.Client, row));
                Assert.Equal("c2.png", c.LookupString("Dateipfad", "LBSysLogos", "Typ = 3"));
                // ExecuteScalar<int> hands back the COUNT result as int.
                Assert.Equal(1, c.ExecuteScalar<int>(JobFixture.Client, "SELECT COUNT(*) FROM LBSysLogos WHERE Typ = @Typ", new { Typ = 3 }));
                Assert.True(c.Delete(JobFixture.Client, row));
                Assert.False(c.LookupExists("ID", "LBSysLogos", "Typ = 3"));
            }
        }

        [Fact]
        public void J05_DatabaseUtilities_SchemaAndIdentifier()
        {
            using (var f = new JobFixture())
            {
                var u = f.Resolve<IDatabaseUtilities>();
                Assert.True(u.TableExists("LBSysEvents"));
                Assert.False(u.TableExists("LBNoSuchTable"));
                Assert.True(u.TableFieldExists("LBSysEvents", "Source"));
                Assert.False(u.TableFieldExists("LBSysEvents", "NoSuchColumn"));
                Assert.Equal(255, u.GetColumnMaxLength("LBSysEvents", "Source"));
                Assert.Equal("nvarchar", u.GetColumnType("LBSysEvents", "Source"));
                Assert.Equal(18, u.GetColumnPrecision("LBSysShippingBox", "Length"));
                Assert.Equal(2, u.GetColumnScale("LBSysShippingBox", "Length"));
                // GetIdentifier hands out a new number per call for the table and client, so two
                // calls differ by one.
                var first = u.GetIdentifier("LBSysBatches", JobFixture.Client);
                Assert.Equal(first + 1, u.GetIdentifier("LBSysBatches", JobFixture.Client));
            }
        }

        [Fact]
        public void J06_GetDataTable_RunsQueryWithParameters()
        {
            using (var f = new JobFixture())
            {
                // Exec takes the SQL followed by name and value pairs for its parameters.
                f.Exec("INSERT INTO LBSysLogos (Mandant, Typ, Bezeichnung) VALUES (@m, 1, @d)", "@m", JobFixture.Client, "@d", "x");
                f.Exec("INSERT INTO LBSysLogos (Mandant, Typ, Bezeichnung) VALUES (@m, 2, @d)", "@m", JobFixture.Client, "@d", "y");
                var table = f.Resolve<IGetDataTable>().GetDataTable("SELECT Bezeichnung FROM LBSysLogos WHERE Typ = @Typ", new { Typ = 2 });
                // The rows are cast to DataRow for LINQ's Single, which also asserts that only the
                // Typ 2 row came back.
                Assert.Equal("y", (string)table.Rows.Cast<System.Data.DataRow>().Single()["Bezeichnung"]);
            }
        }
    }
}
