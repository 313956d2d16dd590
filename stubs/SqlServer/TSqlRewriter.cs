// Stands in for Microsoft SQL Server: rewrites the T-SQL idioms of one statement into SQL that
// SQLite understands (hints, TOP, OFFSET/FETCH, ISNULL, '+' concatenation, dbo., catalog names,
// UPDATE/DELETE joins, DDL types, arithmetic compared at the money scale). String literals are never touched.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    /// <summary>Token-level T-SQL → SQLite rewrite rules.</summary>
    internal static class TSqlRewriter
    {
        private static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "NOLOCK", "READUNCOMMITTED", "READCOMMITTED", "READPAST", "ROWLOCK", "PAGLOCK", "TABLOCK", "TABLOCKX", "UPDLOCK",
            "XLOCK", "HOLDLOCK", "NOWAIT", "SERIALIZABLE", "REPEATABLEREAD", "READCOMMITTEDLOCK", "FASTFIRSTROW", "NOEXPAND", "FORCESEEK"
        };

        private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "IN", "ON", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER",
            "GROUP", "ORDER", "BY", "HAVING", "UNION", "ALL", "AS", "IS", "NULL", "LIKE", "BETWEEN", "CASE", "WHEN", "THEN", "ELSE",
            "END", "EXISTS", "SET", "VALUES", "INTO", "WITH", "DISTINCT", "TOP", "ASC", "DESC", "LIMIT", "OFFSET", "EXCEPT", "INTERSECT",
            "RETURNING", "OUTPUT", "ESCAPE", "COLLATE", "USING", "NATURAL", "APPLY"
        };

        private static readonly HashSet<string> Comparisons = new HashSet<string> { "=", "<>", "!=", "<", ">", "<=", ">=" };

        private static readonly HashSet<string> Arithmetic = new HashSet<string> { "+", "-", "*", "/" };

        private static readonly HashSet<string> StringFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "sa_left", "sa_right", "substr", "substring", "upper", "lower", "ltrim", "rtrim", "trim", "replace", "replicate", "space", "str"
        };

        /// <summary>Rewrites one T-SQL statement's tokens for SQLite.</summary>
        public static List<Tok> Rewrite(List<Tok> input, out bool needsCatalog)
        {
            var t = new List<Tok>(input);
            needsCatalog = false;
            bool isDdl = t.Count > 0 && (t[0].IsWord("CREATE") || t[0].IsWord("ALTER"));
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                // {ts '..'} / {d '..'} ODBC literals
                if (k.IsSym("{") && i + 3 < t.Count && t[i + 2].Kind == TokKind.Str && t[i + 3].IsSym("}"))
                {
                    var v = t[i + 2].StrValue;
                    t.RemoveRange(i, 4);
                    t.Insert(i, Tok.Lit(v.EndsWith(".000") ? v.Substring(0, v.Length - 4) : v));
                    continue;
                }
                // dbo. / [dbo].
                if (k.IsName && string.Equals(k.Name, "dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].IsSym("."))
                {
                    t.RemoveRange(i, 2);
                    i--;
                    continue;
                }
                // sys.X / INFORMATION_SCHEMA.X
                if (k.IsName && i + 2 < t.Count && t[i + 1].IsSym(".") && t[i + 2].IsName &&
                    (string.Equals(k.Name, "sys", StringComparison.OrdinalIgnoreCase) || string.Equals(k.Name, "INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)))
                {
                    var obj = t[i + 2].Name.ToLowerInvariant();
                    var repl = (k.Name.Equals("sys", StringComparison.OrdinalIgnoreCase) ? "sa_sys_" : "sa_is_") + obj;
                    t.RemoveRange(i, 3);
                    t.Insert(i, Tok.W(repl));
                    bool hasAlias = i + 1 < t.Count && (t[i + 1].IsWord("AS") || (t[i + 1].IsName && !Keywords.Contains(t[i + 1].Text)) || t[i + 1].IsSym("."));
                    if (!hasAlias) { t.Insert(i + 1, Tok.W("AS")); t.Insert(i + 2, Tok.B(obj)); }
                    needsCatalog = true;
                    continue;
                }
                // table hints: WITH(NOLOCK) / (READUNCOMMITTED); only a parenthesis that opens with a hint is matched
                if (k.IsSym("(") && i + 1 < t.Count && (t[i + 1].IsSym(",") || (t[i + 1].Kind == TokKind.Word && Hints.Contains(t[i + 1].Text))))
                {
                    int close = TSqlText.Match(t, i);
                    if (close > i + 1 && Enumerable.Range(i + 1, close - i - 1).All(j => t[j].IsSym(",") || (t[j].Kind == TokKind.Word && Hints.Contains(t[j].Text))))
                    {
                        // Table hints are dropped, so this stub changes no locking or isolation
                        // for them. SQL Server honors them: NOLOCK or READUNCOMMITTED lets a read
                        // see uncommitted rows, and UPDLOCK or HOLDLOCK hold locks.
                        int from = i > 0 && t[i - 1].IsWord("WITH") ? i - 1 : i;
                        t.RemoveRange(from, close - from + 1);
                        i = from - 1;
                        continue;
                    }
                }
                if (isDdl && (k.IsWord("CLUSTERED") || k.IsWord("NONCLUSTERED"))) { t.RemoveAt(i); i--; continue; }
                if (k.IsWord("CURRENT_TIMESTAMP")) { t[i] = Tok.W("GETDATE"); t.Insert(i + 1, Tok.S("(")); t.Insert(i + 2, Tok.S(")")); continue; }
                if (k.Kind == TokKind.Var)
                {
                    // @@ERROR and @@TRANCOUNT become the fixed value 0 in this stub. In SQL
                    // Server, @@ERROR gives the error number of the last statement and @@TRANCOUNT
                    // the count of open transactions.
                    var up = k.Text.ToUpperInvariant();
                    if (up == "@@IDENTITY") t[i] = new Tok(TokKind.Var, "@sa_identity");
                    else if (up == "@@ROWCOUNT") t[i] = new Tok(TokKind.Var, "@sa_rowcount");
                    else if (up == "@@ERROR" || up == "@@TRANCOUNT") t[i] = new Tok(TokKind.Num, "0");
                    continue;
                }
                if (k.Kind == TokKind.Word && i + 1 < t.Count && t[i + 1].IsSym("("))
                    RewriteFunction(t, i, isDdl, ref needsCatalog);
            }
            RewriteTop(t);
            RewriteOffsetFetch(t);
            RewritePlus(t);
            if (!isDdl) RewriteAmountComparisons(t);
            if (t.Count > 0 && t[0].IsWord("DELETE")) t = RewriteDelete(t);
            else if (t.Count > 0 && t[0].IsWord("UPDATE")) t = RewriteUpdate(t);
            else if (t.Count > 1 && t[0].IsWord("INSERT") && !t[1].IsWord("INTO")) t.Insert(1, Tok.W("INTO"));
            return t;
        }

        private static void RewriteFunction(List<Tok> t, int i, bool isDdl, ref bool needsCatalog)
        {
            string f = t[i].Text.ToUpperInvariant();
            int close = TSqlText.Match(t, i + 1);
            if (close < 0) return;
            switch (f)
            {
                case "ISNULL": t[i] = Tok.W("IFNULL"); break;
                case "LEN": t[i] = Tok.W("sa_len"); break;
                case "LEFT": t[i] = Tok.W("sa_left"); break;
                case "RIGHT": t[i] = Tok.W("sa_right"); break;
                case "SUBSTRING": t[i] = Tok.W("substr"); break;
                case "GETDATE":
                case "SYSDATETIME":
                    if (isDdl) { t.RemoveRange(i, close - i + 1); t.InsertRange(i, TSqlText.Tokenize("strftime('%Y-%m-%d %H:%M:%f','now','localtime')")); }
                    else t[i] = Tok.W("GETDATE");
                    break;
                case "SCOPE_IDENTITY":
                    t.RemoveRange(i, close - i + 1);
                    t.Insert(i, new Tok(TokKind.Var, "@sa_identity"));
                    break;
                case "DATEADD":
                case "DATEDIFF":
                case "DATEPART":
                case "DATENAME":
                    if (t[i + 2].Kind == TokKind.Word && t[i + 3].IsSym(",")) t[i + 2] = Tok.Lit(t[i + 2].Text);
                    break;
                case "CONVERT":
                {
                    var args = TSqlText.SplitCommas(t, i + 2, close);
                    if (args.Count < 2) break;
                    var repl = new List<Tok> { Tok.W("CAST"), Tok.S("(") };
                    repl.AddRange(args[1]);
                    repl.Add(Tok.W("AS"));
                    repl.AddRange(args[0]);
                    repl.Add(Tok.S(")"));
                    t.RemoveRange(i, close - i + 1);
                    t.InsertRange(i, repl);
                    RewriteFunction(t, i, isDdl, ref needsCatalog);
                    break;
                }
                case "CAST":
                {
                    int asIdx = TSqlText.CastAs(t, i + 2, close);
                    if (asIdx < 0) break;
                    var sqliteType = SqlTypes.CastTarget(t[asIdx + 1].Name);
                    t.RemoveRange(asIdx + 1, close - asIdx - 1);
                    t.Insert(asIdx + 1, Tok.W(sqliteType));
                    break;
                }
                case "OBJECT_ID":
                {
                    var args = TSqlText.SplitCommas(t, i + 2, close);
                    var repl = TSqlText.Tokenize("( SELECT object_id FROM sa_sys_objects WHERE object_id = sa_objhash (");
                    repl.AddRange(args[0]);
                    repl.AddRange(TSqlText.Tokenize(") )"));
                    t.RemoveRange(i, close - i + 1);
                    t.InsertRange(i, repl);
                    needsCatalog = true;
                    break;
                }
                case "COLUMNPROPERTY":
                {
                    var args = TSqlText.SplitCommas(t, i + 2, close);
                    if (args.Count != 3) break;
                    var repl = TSqlText.Tokenize("( SELECT CASE lower (");
                    repl.AddRange(args[2]);
                    repl.AddRange(TSqlText.Tokenize(") WHEN 'charmaxlen' THEN sa_cp.charmaxlen WHEN 'allowsnull' THEN sa_cp.is_nullable WHEN 'isidentity' THEN sa_cp.is_identity " +
                        "WHEN 'precision' THEN sa_cp.precision WHEN 'scale' THEN sa_cp.scale ELSE NULL END FROM sa_sys_columns AS sa_cp WHERE sa_cp.object_id = ("));
                    repl.AddRange(args[0]);
                    repl.AddRange(TSqlText.Tokenize(") AND sa_cp.name = ("));
                    repl.AddRange(args[1]);
                    repl.AddRange(TSqlText.Tokenize(") )"));
                    t.RemoveRange(i, close - i + 1);
                    t.InsertRange(i, repl);
                    needsCatalog = true;
                    break;
                }
            }
        }

        /// <summary>SELECT [DISTINCT] TOP n … → SELECT [DISTINCT] … LIMIT n at the end of that SELECT.</summary>
        private static void RewriteTop(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].IsWord("TOP") || i == 0) continue;
                int sel = t[i - 1].IsWord("DISTINCT") || t[i - 1].IsWord("ALL") ? i - 2 : i - 1;
                if (sel < 0 || !t[sel].IsWord("SELECT")) continue;
                List<Tok> arg;
                int argEnd;
                if (t[i + 1].IsSym("(")) { argEnd = TSqlText.Match(t, i + 1); arg = t.GetRange(i + 1, argEnd - i); }
                else { argEnd = i + 1; arg = new List<Tok> { t[i + 1] }; }
                // PERCENT is dropped, so TOP 10 PERCENT here gives LIMIT 10, at most 10 rows. SQL
                // Server returns 10 percent of the result rows instead.
                if (argEnd + 1 < t.Count && t[argEnd + 1].IsWord("PERCENT")) argEnd++;
                // WITH TIES is dropped, so rows that tie with the last kept row on the ORDER BY
                // values are cut off. SQL Server returns those tied rows as well.
                if (argEnd + 2 < t.Count && t[argEnd + 1].IsWord("WITH") && t[argEnd + 2].IsWord("TIES")) argEnd += 2;
                t.RemoveRange(i, argEnd - i + 1);
                int depth = 0, end = t.Count;
                for (int j = sel; j < t.Count; j++)
                {
                    if (t[j].IsSym("(")) depth++;
                    else if (t[j].IsSym(")") && --depth < 0) { end = j; break; }
                    else if (depth == 0 && j > sel && (t[j].IsWord("UNION") || t[j].IsWord("EXCEPT") || t[j].IsWord("INTERSECT") || t[j].IsWord("RETURNING"))) { end = j; break; }
                }
                t.Insert(end, Tok.W("LIMIT"));
                t.InsertRange(end + 1, arg);
            }
        }

        /// <summary>OFFSET n ROWS FETCH NEXT m ROWS ONLY → LIMIT m OFFSET n.</summary>
        private static void RewriteOffsetFetch(List<Tok> t)
        {
            for (int i = 0; i + 2 < t.Count; i++)
            {
                if (!t[i].IsWord("OFFSET") || !(t[i + 2].IsWord("ROWS") || t[i + 2].IsWord("ROW"))) continue;
                var n = t[i + 1];
                int end = i + 3;
                Tok m = Tok.S("-1");
                if (end + 4 < t.Count + 1 && end < t.Count && t[end].IsWord("FETCH"))
                {
                    m = t[end + 2];
                    end += 5;
                }
                t.RemoveRange(i, end - i);
                t.InsertRange(i, new[] { Tok.W("LIMIT"), m, Tok.W("OFFSET"), n });
            }
        }

        /// <summary>In a '+' chain holding a string operand, every '+' becomes '||'.</summary>
        private static void RewritePlus(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].IsSym("+")) continue;
                var pluses = new List<int> { i };
                var operands = new List<(int, int)>();
                int ls = OperandStart(t, i - 1);
                if (ls < 0) continue;
                operands.Add((ls, i - 1));
                while (ls > 0 && t[ls - 1].IsSym("+"))
                {
                    int s2 = OperandStart(t, ls - 2);
                    if (s2 < 0) break;
                    pluses.Add(ls - 1);
                    operands.Add((s2, ls - 2));
                    ls = s2;
                }
                int p = i;
                while (true)
                {
                    int re = OperandEnd(t, p + 1);
                    if (re < 0) break;
                    operands.Add((p + 1, re));
                    if (re + 1 < t.Count && t[re + 1].IsSym("+")) { p = re + 1; pluses.Add(p); } else break;
                }
                if (operands.Any(o => IsStringy(t, o.Item1, o.Item2)))
                    foreach (var pi in pluses) t[pi] = Tok.S("||");
                i = pluses.Max();
            }
        }

        /// <summary>
        /// An arithmetic operand of a comparison ("SUM(a)-SUM(b)=0") is compared at the money scale through sa_money, since SQL Server
        /// computes MONEY/DECIMAL exactly where SQLite's REAL arithmetic leaves a remainder. The assignments of an UPDATE's SET list stay.
        /// </summary>
        private static void RewriteAmountComparisons(List<Tok> t)
        {
            var skip = new HashSet<Tok>();
            int set = t.Count > 0 && t[0].IsWord("UPDATE") ? FindTop(t, 1, "SET") : -1;
            if (set > 0)
            {
                int end = FindTop(t, set, "FROM", "WHERE", "OUTPUT");
                if (end < 0) end = t.Count;
                foreach (var assignment in TSqlText.SplitCommas(t, set + 1, end)) skip.Add(assignment.FirstOrDefault(x => x.IsSym("=")));
            }
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Kind != TokKind.Sym || !Comparisons.Contains(t[i].Text) || skip.Contains(t[i])) continue;
                int end = ArithmeticEnd(t, i + 1);
                if (end > 0) { t.Insert(end + 1, Tok.S(")")); t.InsertRange(i + 1, new[] { Tok.W("sa_money"), Tok.S("(") }); }
                int start = ArithmeticStart(t, i - 1);
                if (start >= 0) { t.Insert(i, Tok.S(")")); t.InsertRange(start, new[] { Tok.W("sa_money"), Tok.S("(") }); i += 3; }
            }
        }

        private static int ArithmeticEnd(List<Tok> t, int s)
        {
            int e = OperandEnd(t, s), operators = 0;
            while (e >= 0 && e + 2 < t.Count && t[e + 1].Kind == TokKind.Sym && Arithmetic.Contains(t[e + 1].Text) && OperandEnd(t, e + 2) is int next && next >= 0) { e = next; operators++; }
            return operators > 0 ? e : -1;
        }

        private static int ArithmeticStart(List<Tok> t, int e)
        {
            int s = OperandStart(t, e), operators = 0;
            while (s >= 2 && t[s - 1].Kind == TokKind.Sym && Arithmetic.Contains(t[s - 1].Text) && OperandStart(t, s - 2) is int previous && previous >= 0) { s = previous; operators++; }
            return operators > 0 ? s : -1;
        }

        private static bool IsStringy(List<Tok> t, int s, int e)
        {
            if (s == e) return t[s].Kind == TokKind.Str;
            if (t[s].Kind == TokKind.Word && StringFunctions.Contains(t[s].Text)) return true;
            if (t[s].IsWord("CAST") && e - 1 > s && t[e - 1].IsWord("TEXT")) return true;
            for (int j = s; j <= e; j++) if (t[j].IsSym("||")) return true;
            return false;
        }

        private static int OperandStart(List<Tok> t, int e)
        {
            if (e < 0) return -1;
            var k = t[e];
            if (k.IsSym(")"))
            {
                int depth = 0;
                for (int j = e; j >= 0; j--)
                {
                    if (t[j].IsSym(")")) depth++;
                    else if (t[j].IsSym("(") && --depth == 0)
                        return j > 0 && t[j - 1].Kind == TokKind.Word && !Keywords.Contains(t[j - 1].Text) ? j - 1 : j;
                }
                return -1;
            }
            if (k.Kind == TokKind.Str || k.Kind == TokKind.Num || k.Kind == TokKind.Var) return e;
            if (k.IsName && !Keywords.Contains(k.Text))
            {
                int s = e;
                while (s >= 2 && t[s - 1].IsSym(".") && t[s - 2].IsName) s -= 2;
                return s;
            }
            return -1;
        }

        private static int OperandEnd(List<Tok> t, int s)
        {
            if (s >= t.Count) return -1;
            var k = t[s];
            if (k.IsSym("(")) return TSqlText.Match(t, s);
            if (k.Kind == TokKind.Str || k.Kind == TokKind.Num || k.Kind == TokKind.Var) return s;
            if (k.IsName && !Keywords.Contains(k.Text))
            {
                if (s + 1 < t.Count && t[s + 1].IsSym("(")) return TSqlText.Match(t, s + 1);
                int e = s;
                while (e + 2 < t.Count && t[e + 1].IsSym(".") && t[e + 2].IsName) e += 2;
                return e;
            }
            return -1;
        }

        /// <summary>The index of the first of <paramref name="words"/> outside parentheses from <paramref name="from"/> on; -1 when missing.</summary>
        internal static int FindTop(List<Tok> t, int from, params string[] words)
        {
            int depth = 0;
            for (int i = from; i < t.Count; i++)
            {
                if (t[i].IsSym("(")) depth++;
                else if (t[i].IsSym(")")) depth--;
                else if (depth == 0 && words.Any(t[i].IsWord)) return i;
            }
            return -1;
        }

        /// <summary>Finds the table behind <paramref name="target"/> (table name or alias) in a FROM clause.</summary>
        private static string ResolveTarget(List<Tok> t, int fromIdx, string target, out string reference)
        {
            reference = null;
            int depth = 0;
            for (int i = fromIdx; i < t.Count; i++)
            {
                if (t[i].IsSym("(")) { depth++; continue; }
                if (t[i].IsSym(")")) { depth--; continue; }
                if (depth != 0 || !(t[i].IsWord("FROM") || t[i].IsWord("JOIN") || t[i].IsSym(","))) continue;
                int j = i + 1;
                if (j >= t.Count || !t[j].IsName) continue;
                while (j + 2 < t.Count && t[j + 1].IsSym(".") && t[j + 2].IsName) j += 2;
                string table = t[j].Name;
                string alias = null;
                int a = j + 1;
                if (a < t.Count && t[a].IsWord("AS")) a++;
                if (a < t.Count && t[a].IsName && !Keywords.Contains(t[a].Text)) alias = t[a].Name;
                if (string.Equals(alias, target, StringComparison.OrdinalIgnoreCase) || (alias == null && string.Equals(table, target, StringComparison.OrdinalIgnoreCase)))
                {
                    reference = alias ?? table;
                    return table;
                }
            }
            return null;
        }

        /// <summary>DELETE t WHERE → DELETE FROM t WHERE; DELETE a FROM a JOIN … → DELETE FROM t WHERE rowid IN (SELECT a.rowid FROM …).</summary>
        private static List<Tok> RewriteDelete(List<Tok> t)
        {
            int i = 1;
            if (i < t.Count && t[i].IsWord("FROM")) i++;
            if (i >= t.Count || !t[i].IsName) return t;
            while (i + 2 < t.Count && t[i + 1].IsSym(".") && t[i + 2].IsName) i += 2;
            var target = t[i].Name;
            int next = i + 1;
            if (next < t.Count && t[next].IsWord("FROM"))
            {
                var table = ResolveTarget(t, next, target, out var reference);
                if (table == null) return t;
                var res = new List<Tok> { Tok.W("DELETE"), Tok.W("FROM"), Tok.B(table) };
                AddRowidIn(res, reference, t.Skip(next));
                return res;
            }
            if (!t[1].IsWord("FROM")) t.Insert(1, Tok.W("FROM"));
            return t;
        }

        /// <summary>Appends WHERE rowid IN (SELECT reference.rowid FROM …): the rows of the target that the joined FROM clause selects.</summary>
        private static void AddRowidIn(List<Tok> res, string reference, IEnumerable<Tok> from)
        {
            res.AddRange(new[] { Tok.W("WHERE"), Tok.W("rowid"), Tok.W("IN"), Tok.S("("), Tok.W("SELECT"), Tok.B(reference), Tok.S("."), Tok.W("rowid") });
            res.AddRange(from);
            res.Add(Tok.S(")"));
        }

        /// <summary>UPDATE x SET … FROM … JOIN x … → an UPDATE SQLite accepts.</summary>
        private static List<Tok> RewriteUpdate(List<Tok> t)
        {
            int setIdx = FindTop(t, 1, "SET");
            if (setIdx < 0) return t;
            int fromIdx = FindTop(t, setIdx, "FROM");
            if (fromIdx < 0) return t;
            var target = t[setIdx - 1].Name;
            var table = ResolveTarget(t, fromIdx, target, out var reference);
            if (table == null) return t;
            var assigns = TSqlText.SplitCommas(t, setIdx + 1, fromIdx);
            bool constant = true;
            foreach (var a in assigns)
            {
                int eq = a.FindIndex(x => x.IsSym("="));
                if (eq > 1) a.RemoveRange(0, eq - 1); // strip alias.
                for (int j = eq + 1; j < a.Count; j++)
                    if (a[j].IsName && !Keywords.Contains(a[j].Text) && !(j + 1 < a.Count && a[j + 1].IsSym("("))) constant = false;
            }
            var setPart = new List<Tok>();
            foreach (var a in assigns) { if (setPart.Count > 0) setPart.Add(Tok.S(",")); setPart.AddRange(a); }
            var res = new List<Tok> { Tok.W("UPDATE"), Tok.B(table) };
            if (constant)
            {
                res.Add(Tok.W("SET"));
                res.AddRange(setPart);
                AddRowidIn(res, reference, t.Skip(fromIdx));
                return res;
            }
            int whereIdx = FindTop(t, fromIdx, "WHERE");
            res.AddRange(new[] { Tok.W("AS"), Tok.W("sa_u"), Tok.W("SET") });
            res.AddRange(setPart);
            res.AddRange(t.Skip(fromIdx).Take((whereIdx < 0 ? t.Count : whereIdx) - fromIdx));
            res.AddRange(new[] { Tok.W("WHERE"), Tok.W("sa_u"), Tok.S("."), Tok.W("rowid"), Tok.S("="), Tok.B(reference), Tok.S("."), Tok.W("rowid") });
            if (whereIdx >= 0)
            {
                res.AddRange(new[] { Tok.W("AND"), Tok.S("(") });
                res.AddRange(t.Skip(whereIdx + 1));
                res.Add(Tok.S(")"));
            }
            return res;
        }

        /// <summary>Rewrites a CREATE TABLE (column list) for SQLite: IDENTITY → INTEGER PRIMARY KEY AUTOINCREMENT, (MAX) → (-1), text columns COLLATE NOCASE.</summary>
        public static List<Tok> RewriteCreateTable(List<Tok> t, bool temp)
        {
            int open = t.FindIndex(x => x.IsSym("("));
            if (open < 0) return t;
            int close = TSqlText.Match(t, open);
            var defs = TSqlText.SplitCommas(t, open + 1, close);
            string identity = null;
            var outDefs = new List<List<Tok>>();
            foreach (var d0 in defs)
            {
                var d = d0.Where(x => !x.IsWord("CLUSTERED") && !x.IsWord("NONCLUSTERED")).ToList();
                if (d.Count == 0) continue;
                if (d[0].IsWord("CONSTRAINT") || d[0].IsWord("PRIMARY") || d[0].IsWord("UNIQUE") || d[0].IsWord("FOREIGN") || d[0].IsWord("CHECK") || d[0].IsWord("INDEX"))
                {
                    int w = d.FindIndex(x => x.IsWord("WITH"));
                    if (w > 0) d.RemoveRange(w, d.Count - w);
                    outDefs.Add(d);
                    continue;
                }
                var col = new List<Tok> { d[0] };
                int k = 1;
                string typeName = k < d.Count ? d[k].Name : "";
                var typeToks = new List<Tok>();
                if (k < d.Count && d[k].IsName && !d[k].IsWord("IDENTITY"))
                {
                    typeToks.Add(d[k++]);
                    if (k < d.Count && d[k].IsSym("("))
                    {
                        int m = TSqlText.Match(d, k);
                        for (int j = k; j <= m; j++) typeToks.Add(d[j].IsWord("MAX") ? Tok.S("-1") : d[j]);
                        k = m + 1;
                    }
                }
                bool isIdentity = false, hasCollate = false;
                var rest = new List<Tok>();
                for (; k < d.Count; k++)
                {
                    if (d[k].IsWord("IDENTITY"))
                    {
                        isIdentity = true;
                        // The seed and increment of IDENTITY(seed, increment) are skipped, so
                        // AUTOINCREMENT numbers a new table from 1 upward. SQL Server starts at
                        // the seed and steps by the increment.
                        if (k + 1 < d.Count && d[k + 1].IsSym("(")) k = TSqlText.Match(d, k + 1);
                        continue;
                    }
                    if (d[k].IsWord("ROWGUIDCOL")) continue;
                    if (d[k].IsWord("NOT") && k + 2 < d.Count && d[k + 1].IsWord("FOR") && d[k + 2].IsWord("REPLICATION")) { k += 2; continue; }
                    // Any named collation is replaced by NOCASE, so a column declared with a
                    // case-sensitive collation compares case-insensitively here. SQL Server
                    // compares it by the named collation.
                    if (d[k].IsWord("COLLATE") && k + 1 < d.Count) { rest.Add(d[k]); rest.Add(Tok.W("NOCASE")); k++; hasCollate = true; continue; }
                    rest.Add(d[k]);
                }
                if (isIdentity)
                {
                    identity = d[0].Name;
                    col.AddRange(new[] { Tok.W("INTEGER"), Tok.W("PRIMARY"), Tok.W("KEY"), Tok.W("AUTOINCREMENT") });
                    int pk = rest.FindIndex(x => x.IsWord("PRIMARY"));
                    if (pk >= 0) rest.RemoveRange(pk, 2);
                }
                else
                {
                    col.AddRange(typeToks);
                    // amounts are declared "MONEY REAL": SQLite keeps them REAL even when whole, so their aggregates read back as decimal
                    if (SqlTypes.ClrType(typeName) == typeof(decimal)) col.Insert(2, Tok.W("REAL"));
                    if (!hasCollate && SqlTypes.IsText(typeName)) { rest.Add(Tok.W("COLLATE")); rest.Add(Tok.W("NOCASE")); }
                }
                col.AddRange(rest);
                outDefs.Add(col);
            }
            if (identity != null)
            {
                foreach (var d in outDefs)
                {
                    int pk = d.FindIndex(x => x.IsWord("PRIMARY"));
                    if (pk < 0 || d[0].Name == identity && d.Count > 1 && d[1].IsWord("INTEGER")) continue;
                    int po = d.FindIndex(pk, x => x.IsSym("("));
                    var cols = TSqlText.SplitCommas(d, po + 1, TSqlText.Match(d, po));
                    if (cols.Count == 1 && string.Equals(cols[0][0].Name, identity, StringComparison.OrdinalIgnoreCase)) d.Clear();
                    else { d[pk] = Tok.W("UNIQUE"); d.RemoveAt(pk + 1); }
                }
            }
            var res = new List<Tok>();
            res.Add(Tok.W("CREATE"));
            if (temp) res.Add(Tok.W("TEMP"));
            for (int j = 1; j < open; j++)
            {
                if (t[j].IsWord("TEMP") || t[j].IsWord("TEMPORARY")) continue;
                res.Add(t[j]);
            }
            res.Add(Tok.S("("));
            bool firstDef = true;
            foreach (var d in outDefs.Where(x => x.Count > 0))
            {
                if (!firstDef) res.Add(Tok.S(","));
                res.AddRange(d);
                firstDef = false;
            }
            res.Add(Tok.S(")"));
            return res;
        }
    }
}
