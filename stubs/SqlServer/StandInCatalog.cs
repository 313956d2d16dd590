// Stands in for Microsoft SQL Server: its catalog (sys.* and INFORMATION_SCHEMA.*), computed at query
// time from SQLite's own catalog of the real tables, and the ERP stored procedures the code calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>Builds the catalog views as TEMP tables and runs the stored procedures.</summary>
    internal static class StandInCatalog
    {
        private const string Ddl = @"
DROP TABLE IF EXISTS temp.sa_sys_objects; DROP TABLE IF EXISTS temp.sa_sys_tables; DROP TABLE IF EXISTS temp.sa_sys_views;
DROP TABLE IF EXISTS temp.sa_sys_schemas; DROP TABLE IF EXISTS temp.sa_sys_types; DROP TABLE IF EXISTS temp.sa_sys_columns;
DROP TABLE IF EXISTS temp.sa_sys_default_constraints; DROP TABLE IF EXISTS temp.sa_is_tables; DROP TABLE IF EXISTS temp.sa_is_views;
DROP TABLE IF EXISTS temp.sa_is_columns; DROP TABLE IF EXISTS temp.sa_sys_change_tracking_tables;
CREATE TEMP TABLE sa_sys_objects(object_id INT, name NVARCHAR(128) COLLATE NOCASE, schema_id INT, parent_object_id INT, type CHAR(2), type_desc NVARCHAR(60));
CREATE TEMP TABLE sa_sys_tables(object_id INT, name NVARCHAR(128) COLLATE NOCASE, schema_id INT, type CHAR(2), type_desc NVARCHAR(60));
CREATE TEMP TABLE sa_sys_views(object_id INT, name NVARCHAR(128) COLLATE NOCASE, schema_id INT, type CHAR(2), type_desc NVARCHAR(60));
CREATE TEMP TABLE sa_sys_schemas(schema_id INT, name NVARCHAR(128) COLLATE NOCASE, principal_id INT);
CREATE TEMP TABLE sa_sys_types(name NVARCHAR(128) COLLATE NOCASE, system_type_id TINYINT, user_type_id INT, schema_id INT, max_length SMALLINT, precision TINYINT, scale TINYINT, is_nullable BIT, is_user_defined BIT);
CREATE TEMP TABLE sa_sys_columns(object_id INT, name NVARCHAR(128) COLLATE NOCASE, column_id INT, system_type_id TINYINT, user_type_id INT, max_length SMALLINT, precision TINYINT, scale TINYINT, is_nullable BIT, is_identity BIT, is_computed BIT, default_object_id INT, collation_name NVARCHAR(128), charmaxlen INT);
CREATE TEMP TABLE sa_sys_default_constraints(object_id INT, name NVARCHAR(128) COLLATE NOCASE, schema_id INT, parent_object_id INT, parent_column_id INT, type CHAR(2), definition NVARCHAR(4000));
-- No table of the stand-in is change-tracked, so this view stays empty.
CREATE TEMP TABLE sa_sys_change_tracking_tables(object_id INT, is_track_columns_updated_on BIT, min_valid_version BIGINT, begin_version BIGINT, cleanup_version BIGINT);
CREATE TEMP TABLE sa_is_tables(TABLE_CATALOG NVARCHAR(128), TABLE_SCHEMA NVARCHAR(128) COLLATE NOCASE, TABLE_NAME NVARCHAR(128) COLLATE NOCASE, TABLE_TYPE VARCHAR(10));
CREATE TEMP TABLE sa_is_views(TABLE_CATALOG NVARCHAR(128), TABLE_SCHEMA NVARCHAR(128) COLLATE NOCASE, TABLE_NAME NVARCHAR(128) COLLATE NOCASE, VIEW_DEFINITION NVARCHAR(4000), CHECK_OPTION VARCHAR(7), IS_UPDATABLE VARCHAR(2));
CREATE TEMP TABLE sa_is_columns(TABLE_CATALOG NVARCHAR(128), TABLE_SCHEMA NVARCHAR(128) COLLATE NOCASE, TABLE_NAME NVARCHAR(128) COLLATE NOCASE, COLUMN_NAME NVARCHAR(128) COLLATE NOCASE, ORDINAL_POSITION INT, COLUMN_DEFAULT NVARCHAR(4000), IS_NULLABLE VARCHAR(3), DATA_TYPE NVARCHAR(128), CHARACTER_MAXIMUM_LENGTH INT, NUMERIC_PRECISION TINYINT, NUMERIC_SCALE INT);";

        private static void Exec(SqliteConnection c, string sql, params object[] args)
        {
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                for (int i = 0; i < args.Length; i++) cmd.Parameters.Add(new SqliteParameter("@p" + i, args[i] ?? DBNull.Value));
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Rebuilds the catalog TEMP tables from sqlite_master and PRAGMA table_info.</summary>
        public static void Refresh(SqliteConnection c)
        {
            // The catalog views here are snapshots filled by this call, so they show later table
            // changes only after Refresh runs again, unlike SQL Server, whose catalog views always
            // show current metadata.
            Exec(c, Ddl);
            // Only three schemas exist in this stub, while a SQL Server database also has guest
            // and the fixed db_ role schemas.
            Exec(c, "INSERT INTO sa_sys_schemas VALUES (1, 'dbo', 1), (4, 'sys', 4), (3, 'INFORMATION_SCHEMA', 3)");
            foreach (var t in SqlTypes.Catalog)
                Exec(c, "INSERT INTO sa_sys_types VALUES (@p0, @p1, @p1, 4, @p2, @p3, @p4, 1, 0)", t.Name, t.Id, t.MaxLength, t.Precision, t.Scale);
            Exec(c, "INSERT INTO sa_sys_types VALUES ('sysname', 231, 256, 4, 256, 0, 0, 0, 0)");
            var objects = new List<(string Type, string Name, string Sql)>();
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = "SELECT type, name, sql FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!' ORDER BY name";
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) objects.Add((r.GetString(0), r.GetString(1), r.IsDBNull(2) ? "" : r.GetString(2)));
            }
            foreach (var o in objects)
            {
                bool isView = o.Type == "view";
                int id = StandInFunctions.ObjectId(o.Name);
                // sys.objects here holds only table, view and default-constraint rows with a few
                // columns, while SQL Server also lists primary key and other constraint objects
                // and has columns such as create_date and is_ms_shipped.
                Exec(c, "INSERT INTO sa_sys_objects VALUES (@p0, @p1, 1, 0, @p2, @p3)", id, o.Name, isView ? "V" : "U", isView ? "VIEW" : "USER_TABLE");
                Exec(c, isView ? "INSERT INTO sa_sys_views VALUES (@p0, @p1, 1, 'V', 'VIEW')" : "INSERT INTO sa_sys_tables VALUES (@p0, @p1, 1, 'U', 'USER_TABLE')", id, o.Name);
                // TABLE_CATALOG is the fixed 'main', where SQL Server gives the database name.
                Exec(c, "INSERT INTO sa_is_tables VALUES ('main', 'dbo', @p0, @p1)", o.Name, isView ? "VIEW" : "BASE TABLE");
                if (isView) Exec(c, "INSERT INTO sa_is_views VALUES ('main', 'dbo', @p0, @p1, 'NONE', 'NO')", o.Name, o.Sql);
                bool autoinc = o.Sql.IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0;
                var cols = new List<object[]>();
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = "SELECT cid, name, type, \"notnull\", dflt_value, pk FROM pragma_table_info(@p0)";
                    cmd.Parameters.Add(new SqliteParameter("@p0", o.Name));
                    using (var r = cmd.ExecuteReader())
                        while (r.Read()) cols.Add(new object[] { Convert.ToInt32(r.GetValue(0)), r.GetString(1), r.IsDBNull(2) ? "" : r.GetString(2), Convert.ToInt32(r.GetValue(3)), r.IsDBNull(4) ? null : r.GetString(4), Convert.ToInt32(r.GetValue(5)) });
                }
                foreach (var col in cols)
                {
                    string name = (string)col[1], declared = (string)col[2], dflt = (string)col[4];
                    bool identity = autoinc && (int)col[5] == 1 && declared.Equals("INTEGER", StringComparison.OrdinalIgnoreCase);
                    var baseType = SqlTypes.Base(declared);
                    if (baseType.Length == 0) baseType = "nvarchar";
                    var facts = SqlTypes.Catalog.FirstOrDefault(x => x.Name == baseType);
                    if (facts.Name == null) { baseType = "nvarchar"; facts = SqlTypes.Catalog.First(x => x.Name == "nvarchar"); }
                    var args = SqlTypes.Args(declared);
                    int maxLength = facts.MaxLength, precision = facts.Precision, scale = facts.Scale;
                    int? charMax = null;
                    bool isChar = SqlTypes.IsText(baseType) || baseType == "varbinary" || baseType == "binary";
                    if (isChar)
                    {
                        int len = args.Length > 0 ? args[0] : (baseType == "text" ? int.MaxValue : baseType == "ntext" ? 1073741823 : SqlTypes.Base(declared).Length == 0 ? -1 : 1);
                        charMax = len;
                        maxLength = len < 0 ? -1 : baseType == "nvarchar" || baseType == "nchar" ? Math.Min(len * 2, 8000) : baseType == "text" || baseType == "ntext" ? 16 : Math.Min(len, 8000);
                    }
                    else if ((baseType == "decimal" || baseType == "numeric"))
                    {
                        precision = args.Length > 0 ? args[0] : 18;
                        scale = args.Length > 1 ? args[1] : 0;
                        maxLength = precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;
                    }
                    int defaultId = 0;
                    if (dflt != null)
                    {
                        // The constraint name here is built from table and column names alone,
                        // while SQL Server's generated default names end in a hexadecimal suffix.
                        defaultId = StandInFunctions.ObjectId("DF__" + o.Name + "__" + name);
                        var def = dflt.IndexOf("strftime(", StringComparison.OrdinalIgnoreCase) >= 0 || dflt.IndexOf("datetime(", StringComparison.OrdinalIgnoreCase) >= 0 ? "(getdate())"
                            : double.TryParse(dflt.Trim('(', ')'), NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? "((" + dflt.Trim('(', ')') + "))" : "(" + dflt + ")";
                        Exec(c, "INSERT INTO sa_sys_default_constraints VALUES (@p0, @p1, 1, @p2, @p3, 'D', @p4)", defaultId, "DF__" + o.Name + "__" + name, id, (int)col[0] + 1, def);
                        Exec(c, "INSERT INTO sa_sys_objects VALUES (@p0, @p1, 1, @p2, 'D', 'DEFAULT_CONSTRAINT')", defaultId, "DF__" + o.Name + "__" + name, id);
                    }
                    bool nullable = (int)col[3] == 0 && !identity && (int)col[5] == 0;
                    Exec(c, "INSERT INTO sa_sys_columns VALUES (@p0, @p1, @p2, @p3, @p3, @p4, @p5, @p6, @p7, @p8, 0, @p9, @p10, @p11)",
                        id, name, (int)col[0] + 1, facts.Id, maxLength, precision, scale, nullable ? 1 : 0, identity ? 1 : 0, defaultId,
                        isChar && baseType != "varbinary" && baseType != "binary" ? "Latin1_General_CI_AS" : null, (object)charMax);
                    // COLUMN_DEFAULT wraps the SQLite default in one pair of parentheses, without
                    // the rewriting used for sys.default_constraints, whereas SQL Server shows the
                    // same text in both; this view also has fewer columns than SQL Server's, such
                    // as no CHARACTER_OCTET_LENGTH or COLLATION_NAME.
                    Exec(c, "INSERT INTO sa_is_columns VALUES ('main', 'dbo', @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                        o.Name, name, (int)col[0] + 1, dflt == null ? null : "(" + dflt + ")", nullable ? "YES" : "NO", baseType, (object)charMax,
                        isChar ? null : (object)precision, isChar ? null : (object)scale);
                }
            }
        }

        /// <summary>Runs an ERP stored procedure; fills output arguments and returns the RETURN value.</summary>
        public static int RunProcedure(StandInExecutor executor, string name, Dictionary<string, object> args, Dictionary<string, object> outputs)
        {
            var n = name.Replace("[", "").Replace("]", "");
            n = n.Substring(n.LastIndexOf('.') + 1).ToLowerInvariant();
            object Arg(string key, int pos)
            {
                if (args.TryGetValue(key, out var v)) return v;
                return args.TryGetValue("#" + pos, out v) ? v : DBNull.Value;
            }
            switch (n)
            {
                case "spsystan":
                {
                    // Next number of a counter (number range) per client and key, kept in USysTan.
                    var table = Arg("table", 0);
                    var client = Arg("mandant", 1);
                    var inc = Arg("increment", 2);
                    if (inc is DBNull) inc = 1L;
                    var c = executor.Inner;
                    using (var cmd = c.CreateCommand())
                    {
                        cmd.CommandText = "UPDATE USysTan SET Tan = Tan + @i WHERE Mandant = @m AND Tabelle = @t";
                        cmd.Parameters.Add(new SqliteParameter("@i", SqlTypes.ToStore(inc)));
                        cmd.Parameters.Add(new SqliteParameter("@m", SqlTypes.ToStore(client)));
                        cmd.Parameters.Add(new SqliteParameter("@t", SqlTypes.ToStore(table)));
                        if (cmd.ExecuteNonQuery() == 0)
                        {
                            cmd.CommandText = "INSERT INTO USysTan (Mandant, Tabelle, Tan) VALUES (@m, @t, @i)";
                            cmd.ExecuteNonQuery();
                        }
                        cmd.CommandText = "SELECT Tan FROM USysTan WHERE Mandant = @m AND Tabelle = @t";
                        outputs["tan"] = Convert.ToInt32(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
                        outputs["#3"] = outputs["tan"];
                    }
                    return 0;
                }
                case "spfibukontenumsatz":
                {
                    // Account turnover (debit, credit, balance) from the booking journal; RETURN 1 when the account has turnover.
                    var rs = executor.Query("SELECT CAST(@m AS INT) AS Mandant, @a AS KtoArt, @k AS Kto, COUNT(*) AS Anzahl, " +
                        "IFNULL(SUM(CASE WHEN SollHaben = 'S' THEN Betrag ELSE 0 END), 0) AS Soll, IFNULL(SUM(CASE WHEN SollHaben = 'H' THEN Betrag ELSE 0 END), 0) AS Haben, " +
                        "IFNULL(SUM(CASE WHEN SollHaben = 'S' THEN Betrag ELSE -Betrag END), 0) AS Saldo FROM KHKBuchungsjournal WHERE Mandant = @m AND KtoArt = @a AND Kto = @k",
                        new Dictionary<string, object> { ["m"] = Arg("mandant", 0), ["a"] = Arg("ktoart", 1), ["k"] = Arg("kto", 2) },
                        new Type[] { typeof(short), typeof(string), typeof(string), typeof(int), typeof(decimal), typeof(decimal), typeof(decimal) });
                    executor.Results.Add(rs);
                    return Convert.ToInt32(rs.Rows[0][3], CultureInfo.InvariantCulture) > 0 ? 1 : 0;
                }
                default:
                    throw new StandInException("Could not find stored procedure '" + name + "'.");
            }
        }
    }
}
