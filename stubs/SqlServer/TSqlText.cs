// Stands in for Microsoft SQL Server: tokenizer and statement splitter for the T-SQL the code sends,
// so that the stand-in can rewrite it for SQLite without touching string literals.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Kinds of T-SQL tokens.</summary>
    internal enum TokKind { Word, Bracket, Quoted, Str, Num, Var, Sym }

    /// <summary>One significant T-SQL token (whitespace and comments are dropped).</summary>
    internal sealed class Tok
    {
        public readonly TokKind Kind;
        public readonly string Text;

        public Tok(TokKind kind, string text) { Kind = kind; Text = text; }

        /// <summary>Identifier name without brackets or quotes.</summary>
        public string Name => Kind == TokKind.Bracket ? Text.Substring(1, Text.Length - 2).Replace("]]", "]")
            : Kind == TokKind.Quoted ? Text.Substring(1, Text.Length - 2).Replace("\"\"", "\"") : Text;

        /// <summary>String literal value without quotes.</summary>
        public string StrValue => Text.Substring(1, Text.Length - 2).Replace("''", "'");

        public bool IsWord(string w) => Kind == TokKind.Word && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
        public bool IsSym(string s) => Kind == TokKind.Sym && Text == s;
        public bool IsName => Kind == TokKind.Word || Kind == TokKind.Bracket || Kind == TokKind.Quoted;
        public override string ToString() => Text;

        public static Tok W(string t) => new Tok(TokKind.Word, t);
        public static Tok Num1 => new Tok(TokKind.Num, "1");
        public static Tok Num0 => new Tok(TokKind.Num, "0");
        public static Tok S(string t) => new Tok(TokKind.Sym, t);
        public static Tok Lit(string value) => new Tok(TokKind.Str, "'" + value.Replace("'", "''") + "'");
        public static Tok B(string name) => new Tok(TokKind.Bracket, "[" + name.Replace("]", "]]") + "]");
    }

    /// <summary>A parsed batch node: a plain statement, IF, or BEGIN…END block.</summary>
    internal abstract class SqlNode { }

    internal sealed class StmtNode : SqlNode { public List<Tok> Toks; }

    internal sealed class IfNode : SqlNode { public List<Tok> Cond; public SqlNode Then; public SqlNode Else; }

    internal sealed class BlockNode : SqlNode { public List<SqlNode> Items = new List<SqlNode>(); public BlockNode Catch; }

    /// <summary>Tokenizer and batch parser for T-SQL.</summary>
    internal static class TSqlText
    {
        private static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "IF", "BEGIN", "ELSE", "DECLARE", "EXEC", "EXECUTE", "PRINT", "RETURN", "CREATE", "DROP", "ALTER", "TRUNCATE",
            "COMMIT", "ROLLBACK", "INSERT", "UPDATE", "DELETE", "MERGE", "SET", "SELECT", "GO", "END", "RAISERROR", "THROW"
        };

        /// <summary>Splits T-SQL text into significant tokens; N'..' becomes '..', $n becomes n, comments vanish.</summary>
        public static List<Tok> Tokenize(string s)
        {
            var list = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2;
                    continue;
                }
                // The N prefix is dropped, so N'abc' becomes the plain string token 'abc'; SQL
                // Server types N'...' as nvarchar and a literal without N as varchar.
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
                if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    int j = i + 1;
                    while (j < n) { if (s[j] == close) { if (j + 1 < n && s[j + 1] == close) { j += 2; continue; } break; } j++; }
                    list.Add(new Tok(c == '\'' ? TokKind.Str : c == '[' ? TokKind.Bracket : TokKind.Quoted, s.Substring(i, Math.Min(j + 1, n) - i)));
                    i = j + 1;
                    continue;
                }
                if (c == '@')
                {
                    int j = i + 1;
                    while (j < n && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '@' || s[j] == '#' || s[j] == '$')) j++;
                    list.Add(new Tok(TokKind.Var, s.Substring(i, j - i)));
                    i = j;
                    continue;
                }
                if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    int j = i + 2;
                    while (j < n && Uri.IsHexDigit(s[j])) j++;
                    // A binary constant such as 0x1F comes out as the token X'1F', SQLite's blob
                    // form, where SQL Server reads 0x1F as a varbinary constant.
                    list.Add(new Tok(TokKind.Num, "X'" + s.Substring(i + 2, j - i - 2) + "'"));
                    i = j;
                    continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])) || (c == '$' && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '.')))
                {
                    // A money constant like $12.50 starts after the $, so it becomes the plain
                    // number 12.50; SQL Server gives a $ constant the money type.
                    int start = c == '$' ? i + 1 : i;
                    int j = start;
                    while (j < n && (char.IsDigit(s[j]) || s[j] == '.')) j++;
                    if (j < n && (s[j] == 'e' || s[j] == 'E') && j + 1 < n && (char.IsDigit(s[j + 1]) || ((s[j + 1] == '-' || s[j + 1] == '+') && j + 2 < n && char.IsDigit(s[j + 2]))))
                    {
                        j += 2;
                        while (j < n && char.IsDigit(s[j])) j++;
                    }
                    list.Add(new Tok(TokKind.Num, s.Substring(start, j - start)));
                    i = j;
                    continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    int j = i + 1;
                    while (j < n && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '#' || s[j] == '$' || s[j] == '@')) j++;
                    var word = s.Substring(i, j - i);
                    list.Add(word[0] == '#' ? Tok.B(word) : new Tok(TokKind.Word, word));
                    i = j;
                    continue;
                }
                if (i + 1 < n)
                {
                    var two = s.Substring(i, 2);
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "!<" || two == "!>" || two == "||")
                    {
                        list.Add(Tok.S(two == "!<" ? ">=" : two == "!>" ? "<=" : two));
                        i += 2;
                        continue;
                    }
                }
                list.Add(Tok.S(c.ToString()));
                i++;
            }
            return list;
        }

        /// <summary>Joins tokens back into SQL text (single spaces between tokens).</summary>
        public static string Join(IEnumerable<Tok> toks)
        {
            var sb = new StringBuilder();
            foreach (var t in toks)
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(t.Text);
            }
            return sb.ToString();
        }

        /// <summary>Index of the last AS outside parentheses between <paramref name="from"/> and <paramref name="to"/> (a CAST's type), or -1.</summary>
        public static int CastAs(List<Tok> t, int from, int to)
        {
            int asIdx = -1, depth = 0;
            for (int j = from; j < to; j++)
            {
                if (t[j].IsSym("(")) depth++;
                else if (t[j].IsSym(")")) depth--;
                else if (depth == 0 && t[j].IsWord("AS")) asIdx = j;
            }
            return asIdx;
        }

        /// <summary>Index of the parenthesis matching the one at <paramref name="open"/>, or -1.</summary>
        public static int Match(List<Tok> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].IsSym("(")) depth++;
                else if (t[i].IsSym(")") && --depth == 0) return i;
            }
            return -1;
        }

        /// <summary>Splits a token range at top-level commas.</summary>
        public static List<List<Tok>> SplitCommas(List<Tok> t, int from, int to)
        {
            var res = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0;
            for (int i = from; i < to; i++)
            {
                if (t[i].IsSym("(")) depth++;
                else if (t[i].IsSym(")")) depth--;
                if (depth == 0 && t[i].IsSym(",")) { res.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(t[i]);
            }
            if (cur.Count > 0 || res.Count > 0) res.Add(cur);
            return res;
        }

        /// <summary>Splits a script on lines that hold only GO.</summary>
        public static IEnumerable<string> SplitGo(string script)
        {
            var sb = new StringBuilder();
            foreach (var line in script.Replace("\r\n", "\n").Split('\n'))
            {
                // Only a line holding GO alone splits the script; a line such as GO 5 stays in the
                // batch text, whereas sqlcmd and SSMS read the number as a repeat count.
                if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
                {
                    yield return sb.ToString();
                    sb.Clear();
                }
                else sb.Append(line).Append('\n');
            }
            if (sb.ToString().Trim().Length > 0) yield return sb.ToString();
        }

        /// <summary>Parses a token list into batch nodes.</summary>
        public static List<SqlNode> Parse(List<Tok> t)
        {
            int i = 0;
            return ParseList(t, ref i, false);
        }

        private static List<SqlNode> ParseList(List<Tok> t, ref int i, bool untilEnd)
        {
            var list = new List<SqlNode>();
            while (i < t.Count)
            {
                if (t[i].IsSym(";")) { i++; continue; }
                // A GO token inside a batch is skipped like a semicolon; SQL Server itself rejects
                // GO sent inside a batch, since GO is a client tool's separator.
                if (t[i].IsWord("GO")) { i++; continue; }
                if (untilEnd && t[i].IsWord("END")) return list;
                list.Add(ParseStmt(t, ref i));
            }
            return list;
        }

        private static SqlNode ParseStmt(List<Tok> t, ref int i)
        {
            while (i < t.Count && t[i].IsSym(";")) i++;
            if (i >= t.Count) return new BlockNode();
            var first = t[i];
            if (first.IsWord("IF"))
            {
                i++;
                var cond = new List<Tok>();
                int depth = 0;
                while (i < t.Count)
                {
                    if (t[i].IsSym("(")) depth++;
                    else if (t[i].IsSym(")")) depth--;
                    else if (depth == 0 && t[i].Kind == TokKind.Word && Starters.Contains(t[i].Text) && !t[i].IsWord("END") && !t[i].IsWord("ELSE")) break;
                    cond.Add(t[i++]);
                }
                var node = new IfNode { Cond = cond, Then = ParseStmt(t, ref i) };
                int k = i;
                while (k < t.Count && t[k].IsSym(";")) k++;
                if (k < t.Count && t[k].IsWord("ELSE")) { i = k + 1; node.Else = ParseStmt(t, ref i); }
                return node;
            }
            if (first.IsWord("BEGIN") && !(i + 1 < t.Count && (t[i + 1].IsWord("TRAN") || t[i + 1].IsWord("TRANSACTION") || t[i + 1].IsWord("DISTRIBUTED"))))
            {
                i++;
                bool isTry = i < t.Count && t[i].IsWord("TRY");
                if (isTry) i++;
                var block = new BlockNode();
                block.Items = ParseList(t, ref i, true);
                if (i < t.Count) i++; // END
                if (isTry)
                {
                    if (i < t.Count && t[i].IsWord("TRY")) i++;
                    if (i + 1 < t.Count && t[i].IsWord("BEGIN") && t[i + 1].IsWord("CATCH"))
                    {
                        i += 2;
                        block.Catch = new BlockNode { Items = ParseList(t, ref i, true) };
                        if (i < t.Count) i++;
                        if (i < t.Count && t[i].IsWord("CATCH")) i++;
                    }
                }
                return block;
            }
            var stmt = new List<Tok> { first };
            string head = first.Text.ToUpperInvariant();
            i++;
            int d = 0, caseDepth = 0;
            bool seenValues = false, seenSelect = head == "SELECT";
            while (i < t.Count)
            {
                var tk = t[i];
                if (tk.IsSym("(")) d++;
                else if (tk.IsSym(")")) d--;
                else if (tk.IsSym(";") && d == 0) { i++; break; }
                else if (tk.Kind == TokKind.Word)
                {
                    if (tk.IsWord("CASE")) caseDepth++;
                    else if (tk.IsWord("END") && caseDepth > 0) caseDepth--;
                    else if (d == 0 && caseDepth == 0 && Starters.Contains(tk.Text) && !Continues(tk, head, stmt[stmt.Count - 1], seenValues, seenSelect)) break;
                    if (tk.IsWord("VALUES")) seenValues = true;
                    if (tk.IsWord("SELECT")) seenSelect = true;
                }
                stmt.Add(tk);
                i++;
            }
            return new StmtNode { Toks = stmt };
        }

        private static bool Continues(Tok tk, string head, Tok prev, bool seenValues, bool seenSelect)
        {
            string w = tk.Text.ToUpperInvariant();
            if (prev.IsWord("ON") || prev.IsWord("FOR")) return w == "DELETE" || w == "UPDATE";
            switch (w)
            {
                case "SELECT":
                    if (prev.IsWord("UNION") || prev.IsWord("ALL") || prev.IsWord("EXCEPT") || prev.IsWord("INTERSECT")) return true;
                    if (head == "INSERT") return !seenValues && !seenSelect;
                    return head == "CREATE" || head == "WITH" || head == "ALTER";
                case "SET":
                    return head == "UPDATE" || head == "ALTER";
                case "EXEC":
                case "EXECUTE":
                    return head == "INSERT" && !seenValues && !seenSelect;
                default:
                    return false;
            }
        }
    }
}
