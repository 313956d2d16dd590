// Stands in for Microsoft SQL Server: runs a T-SQL batch statement by statement on SQLite —
// variables, table variables, IF/BEGIN…END, EXEC, OUTPUT … INTO, @@ROWCOUNT, SCOPE_IDENTITY() —
// and materialises every result set with the CLR types SQL Server would hand back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>One materialised result set.</summary>
    internal sealed class ResultSet
    {
        public string[] Names;
        public Type[] Types;
        public string[] TypeNames;

        /// <summary>CLR type of each column's declared type (null for expressions): the typed getters check it as SqlDataReader does.</summary>
        public Type[] Declared;
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>Executes T-SQL batches and stored procedure calls for one command.</summary>
    internal sealed class StandInExecutor
    {
        private readonly StandInConnection _conn;
        private readonly IList<StandInParameter> _params;
        private readonly Dictionary<string, object> _vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _tableVars = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private long _rowCount;
        private bool _returned;

        /// <summary>Result sets in order.</summary>
        public List<ResultSet> Results = new List<ResultSet>();

        /// <summary>Rows touched by INSERT/UPDATE/DELETE, or -1.</summary>
        public int RowsAffected = -1;

        /// <summary>RETURN value of the batch or procedure.</summary>
        public int ReturnValue;

        public StandInExecutor(StandInConnection conn, IList<StandInParameter> parameters)
        {
            _conn = conn;
            _params = parameters ?? new List<StandInParameter>();
        }

        public SqliteConnection Inner => _conn.Inner;

        /// <summary>Runs a T-SQL batch.</summary>
        public void RunBatch(string text)
        {
            try
            {
                RunNodes(TSqlText.Parse(TSqlText.Tokenize(text)));
            }
            finally
            {
                foreach (var tv in _tableVars.Values) RunRaw("DROP TABLE IF EXISTS temp.[" + tv + "]");
                _tableVars.Clear();
            }
        }

        /// <summary>Runs CommandType.StoredProcedure: arguments from the parameters, outputs and return value back into them.</summary>
        public void RunProcedureCommand(string name)
        {
            var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var outputs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in _params.Where(p => p.Direction == System.Data.ParameterDirection.Input || p.Direction == System.Data.ParameterDirection.InputOutput))
                args[p.ParameterName.TrimStart('@')] = p.Value ?? DBNull.Value;
            ReturnValue = StandInCatalog.RunProcedure(this, name, args, outputs);
            foreach (var p in _params)
            {
                if (p.Direction == System.Data.ParameterDirection.ReturnValue) p.Value = ReturnValue;
                else if (p.Direction != System.Data.ParameterDirection.Input && outputs.TryGetValue(p.ParameterName.TrimStart('@'), out var v)) p.Value = v;
            }
        }

        private void RunNodes(IEnumerable<SqlNode> nodes)
        {
            foreach (var n in nodes)
            {
                if (_returned) return;
                switch (n)
                {
                    case StmtNode s: ExecStmt(s.Toks); break;
                    case IfNode f:
                        var cond = new List<Tok> { Tok.W("CASE"), Tok.W("WHEN"), Tok.S("(") };
                        cond.AddRange(f.Cond);
                        cond.AddRange(new[] { Tok.S(")"), Tok.W("THEN"), Tok.Num1, Tok.W("ELSE"), Tok.Num0, Tok.W("END") });
                        var v = EvalScalar(cond);
                        if (Convert.ToInt64(v, CultureInfo.InvariantCulture) == 1) RunNodes(new[] { f.Then });
                        else if (f.Else != null) RunNodes(new[] { f.Else });
                        break;
                    case BlockNode b:
                        if (b.Catch == null) RunNodes(b.Items);
                        else
                        {
                            try { RunNodes(b.Items); }
                            catch (Exception) { RunNodes(b.Catch.Items); }
                        }
                        break;
                }
            }
        }

        private void ExecStmt(List<Tok> toks)
        {
            if (toks.Count == 0) return;
            var head = toks[0].Text.ToUpperInvariant();
            switch (head)
            {
                case "DECLARE": Declare(toks); return;
                case "SET":
                    // Only a plain "SET @var = expr" has an effect here. SET NOCOUNT ON and other
                    // options are ignored, so affected-row counts are still reported. Compound
                    // forms such as SET @x += 1 are also silently dropped, whereas SQL Server
                    // honours both.
                    if (toks.Count > 2 && toks[1].Kind == TokKind.Var && toks[2].IsSym("=")) Assign(toks[1].Text, EvalScalar(toks.Skip(3).ToList()));
                    return;
                // PRINT is a no-op here, whereas SQL Server sends the text to the client as an
                // informational message (SqlConnection.InfoMessage).
                case "PRINT": return;
                case "RETURN":
                    ReturnValue = toks.Count > 1 ? Convert.ToInt32(EvalScalar(toks.Skip(1).ToList()), CultureInfo.InvariantCulture) : 0;
                    _returned = true;
                    return;
                case "EXEC":
                case "EXECUTE": Exec(toks); return;
                case "BEGIN": RunRaw("SAVEPOINT sa_tx"); return;
                // COMMIT or ROLLBACK with no open transaction is swallowed here, while SQL Server
                // raises an error for each.
                case "COMMIT": TryRaw("RELEASE sa_tx"); return;
                // This only goes back to the latest fixed-name savepoint, so after nested BEGIN
                // TRAN the outer work survives. SQL Server's ROLLBACK undoes the whole outermost
                // transaction.
                case "ROLLBACK": TryRaw("ROLLBACK TO sa_tx"); TryRaw("RELEASE sa_tx"); return;
                // Every RAISERROR and THROW aborts, with the first string literal as the message.
                // Severity, state and substitution arguments are ignored, so a low-severity
                // RAISERROR that SQL Server only reports as information stops the batch here. An
                // argument-less THROW in CATCH gives the text "RAISERROR" instead of rethrowing
                // the caught error.
                case "RAISERROR":
                case "THROW":
                    var msg = toks.FirstOrDefault(t => t.Kind == TokKind.Str);
                    throw new StandInException(msg?.StrValue ?? "RAISERROR");
                // TRUNCATE becomes a plain DELETE, so an AUTOINCREMENT counter is not reset,
                // whereas SQL Server's TRUNCATE TABLE reseeds the identity column.
                case "TRUNCATE":
                    ExecStmt(new List<Tok> { Tok.W("DELETE"), Tok.W("FROM") }.Concat(toks.Skip(2)).ToList());
                    return;
            }
            if (_tableVars.Count > 0) toks = toks.Select(t => t.Kind == TokKind.Var && _tableVars.TryGetValue(t.Text.Substring(1), out var tv) ? Tok.B(tv) : t).ToList();
            if (head == "CREATE" && toks.Count > 2 && (toks[1].IsWord("TABLE") || (toks[2].IsWord("TABLE") && (toks[1].IsWord("TEMP") || toks[1].IsWord("TEMPORARY")))))
            {
                var rw = TSqlRewriter.Rewrite(toks, out _);
                int nameIdx = rw.FindIndex(t => t.IsWord("TABLE")) + 1;
                RunNonQuery(TSqlRewriter.RewriteCreateTable(rw, rw[nameIdx].Name.StartsWith("#", StringComparison.Ordinal) || toks[1].IsWord("TEMP") || toks[1].IsWord("TEMPORARY")));
                return;
            }
            if (head == "INSERT" || head == "UPDATE" || head == "DELETE")
            {
                int o = TSqlRewriter.FindTop(toks, 1, "OUTPUT");
                if (o > 0) { ExecOutput(toks, o, head); return; }
            }
            List<string> assignVars = null;
            Type[] forced = null;
            if (head == "SELECT") toks = AnalyzeSelect(toks, out assignVars, out forced);
            var sql = TSqlRewriter.Rewrite(toks, out bool catalog);
            if (catalog) StandInCatalog.Refresh(Inner);
            if (head == "SELECT" || head == "WITH" || head == "VALUES" || TSqlRewriter.FindTop(sql, 0, "RETURNING") >= 0)
            {
                var rs = RunQuery(sql, forced);
                _rowCount = rs.Rows.Count;
                if (assignVars == null) { Results.Add(rs); return; }
                if (rs.Rows.Count > 0)
                    for (int i = 0; i < assignVars.Count; i++) Assign(assignVars[i], rs.Rows[rs.Rows.Count - 1][i]);
                return;
            }
            int n = RunNonQuery(sql);
            if (head == "INSERT" || head == "UPDATE" || head == "DELETE" || head == "MERGE")
            {
                _rowCount = n;
                AddRowsAffected(n);
                if (head == "INSERT" && n > 0) NoteIdentity(toks);
            }
        }

        private void NoteIdentity(List<Tok> toks)
        {
            int i = toks.Count > 1 && toks[1].IsWord("INTO") ? 2 : 1;
            while (i + 2 < toks.Count && toks[i + 1].IsSym(".")) i += 2;
            if (i >= toks.Count) return;
            var q = Query("SELECT sql LIKE '%AUTOINCREMENT%', last_insert_rowid() FROM main.sqlite_master WHERE type = 'table' AND name = @n",
                new Dictionary<string, object> { ["n"] = toks[i].Name }, null);
            if (q.Rows.Count > 0 && Convert.ToInt64(q.Rows[0][0], CultureInfo.InvariantCulture) == 1) _conn.LastIdentity = q.Rows[0][1];
        }

        private void ExecOutput(List<Tok> toks, int o, string head)
        {
            int end = TSqlRewriter.FindTop(toks, o + 1, "INTO", "VALUES", "SELECT", "DEFAULT", "FROM", "WHERE", "EXEC");
            if (end < 0) end = toks.Count;
            var items = new List<Tok>();
            for (int j = o + 1; j < end; j++)
            {
                // The INSERTED/DELETED prefixes are stripped, and SQLite's RETURNING reports the
                // row after the change. So DELETED.col in an UPDATE yields the new value here,
                // whereas SQL Server yields the value from before the update.
                if ((toks[j].IsWord("INSERTED") || toks[j].IsWord("DELETED")) && j + 1 < end && toks[j + 1].IsSym(".")) { j++; continue; }
                items.Add(toks[j]);
            }
            Tok target = null;
            List<Tok> cols = null;
            int after = end;
            if (end < toks.Count && toks[end].IsWord("INTO"))
            {
                target = toks[end + 1];
                after = end + 2;
                if (after < toks.Count && toks[after].IsSym("("))
                {
                    int m = TSqlText.Match(toks, after);
                    cols = toks.GetRange(after, m - after + 1);
                    after = m + 1;
                }
            }
            var stmt = toks.Take(o).Concat(toks.Skip(after)).ToList();
            var sql = TSqlRewriter.Rewrite(stmt, out _);
            sql.Add(Tok.W("RETURNING"));
            sql.AddRange(items);
            var rs = RunQuery(sql, null);
            _rowCount = rs.Rows.Count;
            AddRowsAffected(rs.Rows.Count);
            if (head == "INSERT" && rs.Rows.Count > 0) NoteIdentity(stmt);
            if (target == null) { Results.Add(rs); return; }
            foreach (var row in rs.Rows)
            {
                var ins = new List<Tok> { Tok.W("INSERT"), Tok.W("INTO"), target };
                if (cols != null) ins.AddRange(cols);
                ins.Add(Tok.W("VALUES"));
                ins.Add(Tok.S("("));
                var values = new Dictionary<string, object>();
                for (int i = 0; i < row.Length; i++)
                {
                    if (i > 0) ins.Add(Tok.S(","));
                    ins.Add(new Tok(TokKind.Var, "@sa_out" + i));
                    _vars["sa_out" + i] = row[i];
                }
                ins.Add(Tok.S(")"));
                RunNonQuery(ins);
            }
        }

        /// <summary>Removes "@v =" assignments from a SELECT list and works out forced result types (CAST, SCOPE_IDENTITY, GETDATE…).</summary>
        private static List<Tok> AnalyzeSelect(List<Tok> toks, out List<string> assignVars, out Type[] forced)
        {
            assignVars = null;
            forced = null;
            int i = 1;
            if (i < toks.Count && (toks[i].IsWord("DISTINCT") || toks[i].IsWord("ALL"))) i++;
            if (i < toks.Count && toks[i].IsWord("TOP"))
            {
                i = toks[i + 1].IsSym("(") ? TSqlText.Match(toks, i + 1) + 1 : i + 2;
                if (i < toks.Count && toks[i].IsWord("PERCENT")) i++;
            }
            int end = TSqlRewriter.FindTop(toks, i, "FROM", "WHERE", "UNION", "ORDER", "GROUP", "INTO", "EXCEPT");
            if (end < 0) end = toks.Count;
            var items = TSqlText.SplitCommas(toks, i, end);
            if (items.Any(it => it.Any(t => t.IsSym("*")) || it.Count == 0)) return toks;
            forced = new Type[items.Count];
            bool assigning = items[0].Count > 1 && items[0][0].Kind == TokKind.Var && items[0][1].IsSym("=");
            if (assigning) assignVars = new List<string>();
            var outList = toks.Take(i).ToList();
            for (int k = 0; k < items.Count; k++)
            {
                var it = items[k];
                if (assigning && it.Count > 1 && it[0].Kind == TokKind.Var && it[1].IsSym("="))
                {
                    assignVars.Add(it[0].Text);
                    it = it.Skip(2).ToList();
                }
                if (k > 0) outList.Add(Tok.S(","));
                outList.AddRange(it);
                var expr = it;
                int asIdx = TSqlRewriter.FindTop(it, 0, "AS");
                if (asIdx > 0) expr = it.Take(asIdx).ToList();
                else if (it.Count > 1 && it[it.Count - 1].IsName && !it[it.Count - 2].IsSym(".") && !it[it.Count - 1].IsWord("END")) expr = it.Take(it.Count - 1).ToList();
                forced[k] = ForcedType(expr);
            }
            outList.AddRange(toks.Skip(end));
            return outList;
        }

        private static Type ForcedType(List<Tok> e)
        {
            if (e.Count == 0) return null;
            var f = e[0];
            if (f.Kind == TokKind.Var && (f.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase) || f.Text.Equals("@sa_identity", StringComparison.OrdinalIgnoreCase))) return typeof(decimal);
            if (f.Kind != TokKind.Word || e.Count < 3 || !e[1].IsSym("(") || TSqlText.Match(e, 1) != e.Count - 1) return null;
            switch (f.Text.ToUpperInvariant())
            {
                case "SCOPE_IDENTITY": return typeof(decimal);
                case "GETDATE": case "GETUTCDATE": case "SYSDATETIME": case "DATEADD": return typeof(DateTime);
                case "NEWID": return typeof(Guid);
                case "CONVERT": return SqlTypes.ClrType(e[2].Name);
                case "CAST":
                    int asIdx = TSqlText.CastAs(e, 2, e.Count - 1);
                    return asIdx > 0 ? SqlTypes.ClrType(e[asIdx + 1].Name) : null;
                default: return null;
            }
        }

        private void Declare(List<Tok> toks)
        {
            foreach (var part in TSqlText.SplitCommas(toks, 1, toks.Count))
            {
                if (part.Count < 2 || part[0].Kind != TokKind.Var) continue;
                var name = part[0].Text.Substring(1);
                int k = part[1].IsWord("AS") ? 2 : 1;
                if (part[k].IsWord("TABLE"))
                {
                    var table = "sa_tv_" + name;
                    RunRaw("DROP TABLE IF EXISTS temp.[" + table + "]");
                    var ddl = new List<Tok> { Tok.W("CREATE"), Tok.W("TABLE"), Tok.B(table) };
                    ddl.AddRange(part.Skip(k + 1));
                    RunNonQuery(TSqlRewriter.RewriteCreateTable(TSqlRewriter.Rewrite(ddl, out _), true));
                    _tableVars[name] = table;
                    continue;
                }
                int eq = part.FindIndex(t => t.IsSym("="));
                _vars[name] = eq > 0 ? EvalScalar(part.Skip(eq + 1).ToList()) : DBNull.Value;
            }
        }

        private void Assign(string varText, object value)
        {
            var name = varText.TrimStart('@');
            if (_vars.ContainsKey(name)) { _vars[name] = value; return; }
            var p = FindParam(name);
            if (p == null) throw new StandInException("Must declare the scalar variable \"@" + name + "\".");
            p.Value = value;
        }

        private void Exec(List<Tok> toks)
        {
            int i = 1;
            if (toks.Count > 1 && toks[1].IsSym("("))
            {
                RunChild(EvalScalar(toks.GetRange(2, TSqlText.Match(toks, 1) - 2)), Enumerable.Empty<KeyValuePair<string, object>>());
                return;
            }
            string retVar = null;
            if (toks.Count > 2 && toks[1].Kind == TokKind.Var && toks[2].IsSym("=")) { retVar = toks[1].Text; i = 3; }
            string name = toks[i].Name;
            while (i + 2 < toks.Count && toks[i + 1].IsSym(".")) { i += 2; name = toks[i].Name; }
            var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var outputs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var outVars = new List<(string Key, string Var)>();
            int pos = 0;
            foreach (var a in i + 1 < toks.Count ? TSqlText.SplitCommas(toks, i + 1, toks.Count) : new List<List<Tok>>())
            {
                var arg = a;
                string key = "#" + pos;
                if (arg.Count > 2 && arg[0].Kind == TokKind.Var && arg[1].IsSym("=")) { key = arg[0].Text.Substring(1); arg = arg.Skip(2).ToList(); }
                bool isOut = arg.Count > 1 && (arg[arg.Count - 1].IsWord("OUTPUT") || arg[arg.Count - 1].IsWord("OUT"));
                if (isOut) { arg = arg.Take(arg.Count - 1).ToList(); outVars.Add((key, arg[0].Text)); }
                args[key] = EvalScalar(arg);
                pos++;
            }
            // sp_executesql runs the text with the named arguments but ignores the
            // parameter-definition string and passes no OUTPUT values back. SQL Server returns
            // sp_executesql OUTPUT parameters to the caller.
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                RunChild(args["#0"], args.Where(x => !x.Key.StartsWith("#", StringComparison.Ordinal)));
                return;
            }
            int ret = StandInCatalog.RunProcedure(this, name, args, outputs);
            foreach (var ov in outVars)
                if (outputs.TryGetValue(ov.Key, out var v)) Assign(ov.Var, v);
            if (retVar != null) Assign(retVar, ret);
        }

        /// <summary>Runs dynamic SQL as a batch of its own with <paramref name="vars"/>; its results and affected rows count here.</summary>
        private void RunChild(object text, IEnumerable<KeyValuePair<string, object>> vars)
        {
            var child = new StandInExecutor(_conn, null) { Results = Results };
            foreach (var kv in vars) child._vars[kv.Key] = kv.Value;
            child.RunBatch(Convert.ToString(text, CultureInfo.InvariantCulture));
            if (child.RowsAffected >= 0) AddRowsAffected(child.RowsAffected);
        }

        private void AddRowsAffected(int n) => RowsAffected = Math.Max(RowsAffected, 0) + n;

        private StandInParameter FindParam(string name) =>
            _params.FirstOrDefault(x => string.Equals(x.ParameterName.TrimStart('@'), name, StringComparison.OrdinalIgnoreCase));

        private object EvalScalar(List<Tok> expr)
        {
            if (expr.Count == 1 && expr[0].Kind == TokKind.Var) return Resolve(expr[0].Text.Substring(1));
            var toks = new List<Tok> { Tok.W("SELECT") };
            toks.AddRange(expr);
            var sql = TSqlRewriter.Rewrite(toks, out bool catalog);
            if (catalog) StandInCatalog.Refresh(Inner);
            var rs = RunQuery(sql, null);
            return rs.Rows.Count > 0 ? rs.Rows[0][0] : DBNull.Value;
        }

        private object Resolve(string key)
        {
            if (key.Equals("sa_identity", StringComparison.OrdinalIgnoreCase)) return _conn.LastIdentity ?? DBNull.Value;
            if (key.Equals("sa_rowcount", StringComparison.OrdinalIgnoreCase)) return _rowCount;
            if (_vars.TryGetValue(key, out var v)) return v;
            var p = FindParam(key);
            if (p != null) return p.Value ?? DBNull.Value;
            throw new StandInException("Must declare the scalar variable \"@" + key + "\".");
        }

        private SqliteCommand Prepare(List<Tok> sql)
        {
            var cmd = Inner.CreateCommand();
            if (_conn.InnerTransaction != null) cmd.Transaction = _conn.InnerTransaction;
            var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var outToks = new List<Tok>(sql.Count);
            foreach (var t in sql)
            {
                if (t.Kind != TokKind.Var) { outToks.Add(t); continue; }
                var key = t.Text.Substring(1);
                if (!names.TryGetValue(key, out var pn))
                {
                    pn = "@p" + names.Count;
                    names[key] = pn;
                    cmd.Parameters.Add(new SqliteParameter(pn, SqlTypes.ToStore(Resolve(key))));
                }
                outToks.Add(new Tok(TokKind.Var, pn));
            }
            cmd.CommandText = TSqlText.Join(outToks);
            return cmd;
        }

        private int RunNonQuery(List<Tok> sql)
        {
            using (var cmd = Prepare(sql)) return Wrap(cmd, c => c.ExecuteNonQuery());
        }

        private void RunRaw(string sql)
        {
            using (var cmd = Inner.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        private void TryRaw(string sql)
        {
            try { RunRaw(sql); } catch (SqliteException) { }
        }

        private static T Wrap<T>(SqliteCommand cmd, Func<SqliteCommand, T> f)
        {
            try { return f(cmd); }
            catch (SqliteException e) { throw new StandInException(e.Message + " [SQL: " + cmd.CommandText + "]", e); }
        }

        private ResultSet RunQuery(List<Tok> sql, Type[] forced)
        {
            using (var cmd = Prepare(sql)) return Wrap(cmd, c => Read(c, forced));
        }

        /// <summary>Runs SQLite SQL with named parameters (for the stand-in's own statements).</summary>
        public ResultSet Query(string sqliteSql, Dictionary<string, object> args, Type[] forced)
        {
            using (var cmd = Inner.CreateCommand())
            {
                cmd.CommandText = sqliteSql;
                if (_conn.InnerTransaction != null) cmd.Transaction = _conn.InnerTransaction;
                foreach (var kv in args) cmd.Parameters.Add(new SqliteParameter("@" + kv.Key, SqlTypes.ToStore(kv.Value)));
                return Wrap(cmd, c => Read(c, forced));
            }
        }

        private static ResultSet Read(SqliteCommand cmd, Type[] forced)
        {
            using (var r = cmd.ExecuteReader())
            {
                int n = r.FieldCount;
                var rs = new ResultSet { Names = new string[n], Types = new Type[n], TypeNames = new string[n], Declared = new Type[n] };
                var declared = new Type[n];
                var scale = new int[n];
                for (int i = 0; i < n; i++)
                {
                    rs.Names[i] = r.GetName(i) ?? "";
                    string decl;
                    try { decl = r.GetDataTypeName(i) ?? ""; } catch (Exception) { decl = ""; }
                    if (decl.Length == 0 && !System.Text.RegularExpressions.Regex.IsMatch(rs.Names[i], @"^[\p{L}_#][\p{L}\p{N}_#$@]*$")) rs.Names[i] = "";
                    rs.Declared[i] = SqlTypes.ClrType(decl);
                    scale[i] = SqlTypes.Scale(decl);
                    declared[i] = forced != null && i < forced.Length && forced[i] != null ? forced[i] : rs.Declared[i];
                    rs.TypeNames[i] = decl.Length > 0 ? SqlTypes.Base(decl) : null;
                }
                while (r.Read())
                {
                    var row = new object[n];
                    for (int i = 0; i < n; i++)
                    {
                        object v;
                        try { v = r.GetValue(i); }
                        catch (Exception)
                        {
                            try { v = r.GetString(i); } catch (Exception) { v = DBNull.Value; }
                        }
                        // With no declared or forced type, an integer that fits becomes int and
                        // any finite REAL becomes decimal. So a float expression that SQL Server
                        // would return as double comes back as decimal here.
                        if (declared[i] != null)
                        {
                            v = SqlTypes.ToClr(v, declared[i]);
                            if (v is decimal m && scale[i] >= 0) v = Math.Round(m, scale[i], MidpointRounding.AwayFromZero);
                        }
                        else if (v is long l && l >= int.MinValue && l <= int.MaxValue) v = (int)l;
                        else if (v is double d && !double.IsInfinity(d) && !double.IsNaN(d) && Math.Abs(d) < 7.9e27) v = (decimal)d;
                        else if (v is string s && SqlTypes.LooksLikeDate(s) && SqlTypes.TryParseDate(s, out var dt)) v = dt;
                        row[i] = v;
                    }
                    rs.Rows.Add(row);
                }
                for (int i = 0; i < n; i++)
                {
                    rs.Types[i] = declared[i] ?? rs.Rows.Select(x => x[i]).FirstOrDefault(x => !(x is DBNull))?.GetType() ?? typeof(string);
                    if (rs.TypeNames[i] == null) rs.TypeNames[i] = TypeName(rs.Types[i]);
                }
                return rs;
            }
        }

        private static string TypeName(Type t) =>
            t == typeof(int) ? "int" : t == typeof(long) ? "bigint" : t == typeof(short) ? "smallint" : t == typeof(byte) ? "tinyint" : t == typeof(bool) ? "bit"
            : t == typeof(decimal) ? "decimal" : t == typeof(double) ? "float" : t == typeof(DateTime) ? "datetime" : t == typeof(Guid) ? "uniqueidentifier"
            : t == typeof(byte[]) ? "varbinary" : "nvarchar";
    }
}
