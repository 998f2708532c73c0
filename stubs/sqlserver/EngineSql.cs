// Stand-in for Microsoft SQL Server (see README): T-SQL tokens, the rewrite of T-SQL text into SQLite,
// and the T-SQL functions and conversions SQLite lacks (one SQLite function "tsql", called as tsql('name', args...)).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    enum K { Word, QId, Str, Num, Var, Op, End }

    class Tok { public K K; public string T, U = ""; }

    static class Lexer
    {
        public static List<Tok> Lex(string s)
        {
            var r = new List<Tok>();
            int i = 0, n = s.Length;
            while (true)
            {
                while (i < n && char.IsWhiteSpace(s[i])) i++;
                if (i >= n) break;
                char c = s[i], d = i + 1 < n ? s[i + 1] : '\0';
                int st = i;
                if (c == '-' && d == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && d == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
                if (c == '\'' || ((c == 'N' || c == 'n') && d == '\'')) { i += c == '\'' ? 1 : 2; r.Add(new Tok { K = K.Str, T = Quoted(s, ref i, '\'') }); continue; }
                if (c == '[' || c == '"') { i++; r.Add(new Tok { K = K.QId, T = Quoted(s, ref i, c == '[' ? ']' : '"') }); continue; }
                // Numbers are read as digits and dots only, so 1E5 and 0x1F each lex as a number
                // followed by a word in this stub. SQL Server reads each of them as one float or
                // binary constant.
                if (char.IsDigit(c) || (c == '.' && char.IsDigit(d)))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    r.Add(new Tok { K = K.Num, T = s.Substring(st, i - st) });
                }
                else if (c == '@' || c == '_' || c == '#' || char.IsLetter(c))
                {
                    for (i++; i < n && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0); ) i++;
                    string w = s.Substring(st, i - st);
                    r.Add(new Tok { K = c == '@' ? K.Var : K.Word, T = w, U = w.ToUpperInvariant() });
                }
                else
                {
                    string two = i + 1 < n ? s.Substring(i, 2) : "";
                    // Compound assignments such as += and -=, and the comparisons !< and !>, come
                    // out here as two one-character tokens. SQL Server reads each of them as a
                    // single operator.
                    bool op2 = two == "<=" || two == ">=" || two == "<>" || two == "!=";
                    r.Add(new Tok { K = K.Op, T = op2 ? two : c.ToString() });
                    i += op2 ? 2 : 1;
                }
            }
            r.Add(new Tok { K = K.End, T = "" });
            return r;
        }

        static string Quoted(string s, ref int i, char q)
        {
            var sb = new StringBuilder();
            for (; i < s.Length; i++)
            {
                if (s[i] != q) sb.Append(s[i]);
                else if (i + 1 < s.Length && s[i + 1] == q) sb.Append(s[++i]);
                else { i++; return sb.ToString(); }
            }
            throw new SqlFailure("Unclosed quotation mark after the character string '" + sb + "'.", 105);
        }
    }

    /// <summary>Walks the tokens of one batch: finds ranges, and rewrites T-SQL ranges into SQLite text,
    /// collecting the values of the variables it reads as SQLite parameters (@p0, @p1, ...).</summary>
    class Rw
    {
        public readonly List<Tok> tk;
        readonly Session S;
        public readonly List<KeyValuePair<string, object>> Ps = new List<KeyValuePair<string, object>>();
        public string Last;   // the object name Name() read last

        public Rw(List<Tok> t, Session s) { tk = t; S = s; }

        static HashSet<string> Set(string s) { return new HashSet<string>(s.Split(' ')); }
        static readonly HashSet<string> Kw = Set("SELECT FROM WHERE AND OR NOT IN IS LIKE BETWEEN EXISTS AS ON JOIN INNER LEFT RIGHT OUTER FULL CROSS GROUP BY ORDER HAVING UNION ALL DISTINCT TOP ASC DESC INSERT INTO VALUES UPDATE SET DELETE WHEN THEN ELSE END CREATE TABLE VIEW DROP ALTER ADD PRIMARY KEY DEFAULT CONSTRAINT WITH OVER PARTITION ESCAPE COLLATE UNIQUE REFERENCES FOREIGN CHECK INDEX EXCEPT INTERSECT OFFSET ROWS FETCH PERCENT APPLY");
        static readonly string[] Cmp = { "=", "<", ">", "<=", ">=", "<>", "!=" };
        public const string Now = "strftime('%Y-%m-%d %H:%M:%S','now','localtime')";

        public Tok T(int i) { return i >= 0 && i < tk.Count ? tk[i] : tk[tk.Count - 1]; }
        public string U(int i) { var t = T(i); return t.K == K.Word ? t.U : ""; }
        public bool Op(int i, string o) { var t = T(i); return t.K == K.Op && t.T == o; }
        public bool End(int i) { return T(i).K == K.End; }
        public static SqlFailure Syntax(Tok t) { return new SqlFailure("Incorrect syntax near " + (t.K == K.End ? "the end of the batch." : "'" + t.T + "'."), 102); }

        public int Match(int i)
        {
            for (int d = 0; !End(i); i++) if (Op(i, "(")) d++; else if (Op(i, ")") && --d == 0) return i;
            throw new SqlFailure("Incorrect syntax: a '(' is not closed.", 102);
        }
        public int MatchCase(int i)
        {
            for (int d = 0; !End(i); i++) if (U(i) == "CASE") d++; else if (U(i) == "END" && --d == 0) return i;
            throw new SqlFailure("Incorrect syntax: CASE without END.", 102);
        }
        public int Skip(int i) { return Op(i, "(") ? Match(i) + 1 : U(i) == "CASE" ? MatchCase(i) + 1 : i + 1; }
        public int Find(int s, int e, Func<int, bool> f) { for (int i = s; i < e; i = Skip(i)) if (f(i)) return i; return e; }
        public int FindKw(int s, int e, params string[] k) { return Find(s, e, i => k.Contains(U(i))); }
        /// <summary>Splits [s, e) at the commas outside parentheses and CASE.</summary>
        public List<int[]> Split(int s, int e)
        {
            var r = new List<int[]>();
            for (int a = s; a < e; )
            {
                int c = Find(a, e, i => Op(i, ","));
                r.Add(new[] { a, c });
                a = c + 1;
            }
            return r;
        }
        public string Text(int s, int e)
        {
            var sb = new StringBuilder();
            for (int i = s; i < e; i++) { if (i > s && T(i).K == K.Word && T(i - 1).K == K.Word) sb.Append(' '); sb.Append(T(i).T); }
            return sb.ToString();
        }
        public string Text(int[] g) { return Text(g[0], g[1]); }

        public static string Q(string id) { return "\"" + id.Replace("\"", "\"\"") + "\""; }
        public static string Lit(string s) { return "'" + s.Replace("'", "''") + "'"; }
        static string Id(Tok t) { return t.K == K.QId ? Q(t.T) : t.T; }
        public string Bind(object v) { string n = "@p" + Ps.Count; Ps.Add(new KeyValuePair<string, object>(n, v ?? DBNull.Value)); return n; }

        bool IsOperand(int i)
        {
            var t = T(i);
            switch (t.K)
            {
                case K.Str: case K.Num: case K.Var: case K.QId: return true;
                case K.Op: return t.T == "(" || t.T == "-" || t.T == "+" || t.T == "~";
                case K.Word: return !Kw.Contains(t.U) || ((t.U == "LEFT" || t.U == "RIGHT") && Op(i + 1, "("));
            }
            return false;
        }

        /// <summary>Rewrites the tokens [s, e) into SQLite text.</summary>
        public string Seq(int s, int e)
        {
            var sb = new StringBuilder();
            string limit = null;
            for (int i = s; i < e; )
            {
                if (U(i) == "TOP")
                {
                    int j = i + 1, k = Op(j, "(") ? Match(j) + 1 : j + 1;
                    limit = Op(j, "(") ? Seq(j + 1, k - 1) : Seq(j, k);
                    i = k;
                    // With PERCENT the limit is dropped, so TOP n PERCENT returns every row in
                    // this stub. SQL Server returns that share of the rows.
                    if (U(i) == "PERCENT") { limit = null; i++; }
                    continue;
                }
                string p = IsOperand(i) ? Add(ref i, e) : tk[i++].T;
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(p);
            }
            if (limit != null) sb.Append(" LIMIT ").Append(limit);
            return sb.ToString();
        }

        // binary '+' becomes tsql('add', a, b): it concatenates when a side is text and adds otherwise
        string Add(ref int i, int e)
        {
            string l = Mul(ref i, e);
            while (i < e && T(i).K == K.Op && T(i).T.Length == 1 && "+-&|^".Contains(T(i).T) && i + 1 < e && IsOperand(i + 1))
            {
                string o = tk[i++].T, r = Mul(ref i, e);
                l = o == "+" ? "tsql('add'," + l + "," + r + ")" : "(" + l + " " + o + " " + r + ")";
            }
            return l;
        }
        string Mul(ref int i, int e)
        {
            string l = Unary(ref i, e);
            while (i < e && (Op(i, "*") || Op(i, "/") || Op(i, "%")) && i + 1 < e && IsOperand(i + 1))
            {
                string o = tk[i++].T;
                l = l + " " + o + " " + Unary(ref i, e);
            }
            return l;
        }
        string Unary(ref int i, int e)
        {
            if (Op(i, "-") || Op(i, "~")) { string o = tk[i++].T; return o + " " + Unary(ref i, e); }
            if (Op(i, "+")) { i++; return Unary(ref i, e); }
            return Prim(ref i, e);
        }
        string Prim(ref int i, int e)
        {
            var t = tk[i];
            switch (t.K)
            {
                case K.Num: i++; return t.T;
                case K.Str: i++; return Lit(DateCtx(i - 1) ? NormDate(t.T) : t.T);
                case K.Var: i++; return VarRef(t.T, i - 1);
                case K.Op:
                    if (t.T != "(") { i++; return t.T; }
                    int c = Match(i); string x = Seq(i + 1, c); i = c + 1;
                    return "(" + x + ")";
            }
            if (t.U == "CASE") { int c = MatchCase(i); string x = Seq(i + 1, c); i = c + 1; return "CASE " + x + " END"; }
            if (t.K == K.Word && Op(i + 1, "(")) return Func(ref i);
            return Name(ref i);
        }

        /// <summary>A dotted name, without its dbo schema (and the database, which must be the current one).</summary>
        public string Name(ref int i)
        {
            var p = new List<Tok> { tk[i++] };
            while (Op(i, "."))
            {
                i++;
                if (Op(i, ".")) { p.Add(new Tok { K = K.Word, T = "" }); continue; }
                if (End(i)) break;
                p.Add(tk[i++]);
            }
            Func<Tok, bool> schema = x => x.T.Equals("dbo", StringComparison.OrdinalIgnoreCase) || x.T == "";
            if (p.Count >= 2 && schema(p[0])) p.RemoveAt(0);
            else if (p.Count >= 3 && schema(p[1]))
            {
                if (!p[0].T.Equals(S.Database, StringComparison.OrdinalIgnoreCase))
                    throw new SqlFailure("This stand-in for SQL Server reads objects of the current database only: USE [" + p[0].T + "] first.", 50000);
                p.RemoveRange(0, 2);
            }
            Last = p[0].T;
            return string.Join(".", p.Select(x => x.K == K.Op ? x.T : Id(x)));
        }

        public string VarRef(string name, int at)
        {
            string u = name.ToUpperInvariant();
            if (u.StartsWith("@@"))
            {
                if (u == "@@IDENTITY") return Bind(S.LastId);
                if (u == "@@ROWCOUNT") return Bind(S.RowCount);
                // Only @@IDENTITY and @@ROWCOUNT are known here. Any other @@ name, such as
                // @@ERROR or @@VERSION, fails as an undeclared variable, while SQL Server returns
                // its value.
                throw new SqlFailure("Must declare the scalar variable \"" + name + "\".", 137);
            }
            var v = S.Var(name);
            object val = v.Val;
            if (val is string && at >= 0 && DateCtx(at)) val = NormDate((string)val);
            string p = Bind(Fn.Db(val));
            char f = Fn.Fam(v.Type);
            // a typed SQLite expression, so that comparing it with a string converts the string (as T-SQL does)
            return f == 'i' || f == 'b' ? "CAST(" + p + " AS INTEGER)" : f == 'f' || f == 'm' ? "CAST(" + p + " AS REAL)" : p;
        }

        static string NormDate(string s) { DateTime d; return Fn.TryDate(s, out d) ? Fn.Canon(d) : s; }

        bool IsCmp(int i) { var t = T(i); return t.K == K.Op && Cmp.Contains(t.T); }
        /// <summary>Is the string at j compared with something that is (or may be) a date column?</summary>
        bool DateCtx(int j)
        {
            int o;
            if (j > 0 && IsCmp(j - 1)) o = j - 2;
            else if (IsCmp(j + 1)) o = j + 2;
            else if (U(j - 1) == "BETWEEN") o = j - 2;
            else if (U(j - 1) == "AND" && U(j - 3) == "BETWEEN") o = j - 4;
            else return false;
            var t = T(o);
            return (t.K != K.Word && t.K != K.QId) || S.IsDateCol(t.T) != false;
        }

        static string F(string f, params string[] a) { return "tsql('" + f + "'" + string.Concat(a.Select(x => "," + x)) + ")"; }

        string Func(ref int i)
        {
            string n = tk[i].U, raw = tk[i].T;
            int o = i + 1, c = Match(o);
            var a = Split(o + 1, c);
            i = c + 1;
            Func<int, string> A = k => k < a.Count ? Seq(a[k][0], a[k][1]) : "NULL";
            string[] all = a.Select(x => Seq(x[0], x[1])).ToArray();
            string r;
            switch (n)
            {
                case "CAST": { int x = FindKw(o + 1, c, "AS"); r = F("convert", Lit(Text(x + 1, c)), Seq(o + 1, x), "NULL"); break; }
                case "CONVERT": r = F("convert", Lit(Text(a[0])), A(1), A(2)); break;
                case "DATEDIFF": case "DATEADD": case "DATEPART": case "DATENAME":
                    all[0] = Lit(Text(a[0])); r = F(n.ToLowerInvariant(), all); break;
                case "YEAR": case "MONTH": case "DAY": r = F("datepart", Lit(n), A(0)); break;
                case "GETDATE": r = Now; break;
                case "SCOPE_IDENTITY": r = Bind(S.LastId); break;
                case "ISNULL": r = "ifnull(" + A(0) + "," + A(1) + ")"; break;
                // SQLite substr counts a negative start from the end of the string, so
                // SUBSTRING('abc', -1, 3) gives 'c' here. SQL Server starts before the first
                // character and gives 'a'.
                case "SUBSTRING": r = "substr(" + A(0) + "," + A(1) + "," + A(2) + ")"; break;
                case "LEN": case "CHARINDEX": case "QUOTENAME": case "REPLACE": r = F(n.ToLowerInvariant(), all); break;
                default: r = raw + "(" + string.Join(",", all) + ")"; break;
            }
            if (U(i) == "OVER" && Op(i + 1, "(")) { int c2 = Match(i + 1); r += " OVER (" + Seq(i + 2, c2) + ")"; i = c2 + 1; }
            return r;
        }

        // ---- the select list of a SELECT: assignments, column names and the types of expressions
        public class Item { public string Name, Var; public Type Hint; public bool Star, Assign; public int S, E; }
        public int ListE;
        public int[] TopR;

        public List<Item> Items(int s, int e)
        {
            int i = s + 1;
            if (U(i) == "ALL" || U(i) == "DISTINCT") i++;
            if (U(i) == "TOP")
            {
                int j = i + 1, k = Op(j, "(") ? Match(j) + 1 : j + 1;
                TopR = Op(j, "(") ? new[] { j + 1, k - 1 } : new[] { j, k };
                i = k;
                if (U(i) == "PERCENT") { TopR = null; i++; }
            }
            ListE = FindKw(i, e, "FROM", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "INTO", "EXCEPT", "INTERSECT", "OPTION");
            var r = new List<Item>();
            foreach (var g in Split(i, ListE))
            {
                int a = g[0], b = g[1];
                var it = new Item { S = a, E = b };
                r.Add(it);
                if (T(a).K == K.Var && Op(a + 1, "=")) { it.Assign = true; it.Var = T(a).T; it.S = a + 2; continue; }
                var l = T(b - 1);
                if (b - a >= 2 && (l.K == K.QId || l.K == K.Str || (l.K == K.Word && !Kw.Contains(l.U) && l.U != "NULL")))
                {
                    if (U(b - 2) == "AS") { it.Name = l.T; b -= 2; }
                    else if (T(b - 2).K != K.Op || T(b - 2).T == ")") { it.Name = l.T; b--; }
                }
                bool col = true;
                for (int k = a; k < b; k++)
                {
                    var t = T(k);
                    bool ok = (k - a) % 2 == 1 ? Op(k, ".") : t.K == K.QId || (t.K == K.Word && !Kw.Contains(t.U) && t.U != "NULL" && !Op(k + 1, "(")) || Op(k, "*");
                    if (!ok) col = false;
                    if (Op(k, "*")) it.Star = true;
                }
                if (!col) { it.Star = false; if (it.Name == null) it.Name = ""; it.Hint = Hint(a, b); }
            }
            return r;
        }

        Type Hint(int a, int b)
        {
            var t = T(a);
            if (b - a == 1)
            {
                if (t.K == K.Str) return typeof(string);
                if (t.K == K.Num) { long n; return long.TryParse(t.T, out n) && n <= int.MaxValue ? typeof(int) : typeof(decimal); }
                if (t.K == K.Var) return t.U == "@@IDENTITY" ? typeof(decimal) : t.U == "@@ROWCOUNT" ? typeof(int) : t.U.StartsWith("@@") ? null : Fn.Clr(S.Var(t.T).Type);
                return null;
            }
            if (b - a == 2 && Op(a, "-") && T(a + 1).K == K.Num) return Hint(a + 1, b);
            if (t.K != K.Word || !Op(a + 1, "(")) return null;
            int c = Match(a + 1), k = c + 1;
            if (U(k) == "OVER" && Op(k + 1, "(")) k = Match(k + 1) + 1;
            if (k != b) return null;
            switch (t.U)
            {
                case "COUNT": case "DATEDIFF": case "DATEPART": case "YEAR": case "MONTH": case "DAY": case "LEN": case "CHARINDEX": return typeof(int);
                case "ROW_NUMBER": case "RANK": case "DENSE_RANK": return typeof(long);
                case "GETDATE": case "DATEADD": return typeof(DateTime);
                case "SCOPE_IDENTITY": return typeof(decimal);
                case "DATENAME": case "QUOTENAME": case "REPLACE": case "SUBSTRING": case "LTRIM": case "RTRIM": case "UPPER": case "LOWER": return typeof(string);
                case "CAST": return Fn.Clr(Text(FindKw(a + 2, c, "AS") + 1, c));
                case "CONVERT": return Fn.Clr(Text(Split(a + 2, c)[0]));
                case "ISNULL": case "COALESCE": { var g = Split(a + 2, c); return g.Count > 0 ? Hint(g[0][0], g[0][1]) : null; }
            }
            return null;
        }
    }

    [SqliteFunction(Name = "tsql", Arguments = -1, FuncType = FunctionType.Scalar)]
    class TsqlFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            // an exception must be returned, not thrown, through SQLite; the number travels in the message
            try { return Fn.Call(args); }
            catch (SqlFailure f) { return new Exception("[" + f.Number + "]" + f.Message); }
            catch (Exception x) { return new Exception(x.Message); }
        }
    }

    /// <summary>T-SQL types, conversions, dates and functions. Values in SQLite are long, double, string,
    /// byte[] or DBNull; dates are text 'yyyy-MM-dd HH:mm:ss'.</summary>
    static class Fn
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly DateTime Zero = new DateTime(1900, 1, 1);

        public static string Base(string t)
        {
            t = (t ?? "").Trim().ToLowerInvariant();
            if (t.StartsWith("tsql_")) t = t.Substring(5);
            int p = t.IndexOf('(');
            return (p >= 0 ? t.Substring(0, p) : t).Trim();
        }
        static int[] Args(string t)
        {
            int p = t.IndexOf('(');
            if (p < 0) return new int[0];
            return t.Substring(p + 1).TrimEnd(')', ' ').Split(',').Select(x => { int n; x = x.Trim(); return x.ToLowerInvariant() == "max" ? -1 : int.TryParse(x, out n) ? n : 0; }).ToArray();
        }
        /// <summary>i integer, b bit, f float, m decimal, d date, x binary, s text, ? unknown</summary>
        const string Fams = " int:i integer:i smallint:i tinyint:i bigint:i bit:b float:f real:f decimal:m numeric:m money:m date:d datetime:d datetime2:d smalldatetime:d image:x varbinary:x binary:x";
        public static char Fam(string t)
        {
            string b = Base(t);
            int k = Fams.IndexOf(" " + b + ":");
            // Types missing from the list, such as uniqueidentifier, time or xml, fall into the
            // text family here. They get none of the checks or conversions that SQL Server gives
            // them.
            return b == "" ? '?' : k < 0 ? 's' : Fams[k + b.Length + 2];
        }
        public static Type Clr(string t)
        {
            char f = Fam(t);
            return f == 'i' ? (Base(t) == "bigint" ? typeof(long) : typeof(int)) : f == 'b' ? typeof(bool) : f == 'f' ? typeof(double) : f == 'm' ? typeof(decimal)
                : f == 'd' ? typeof(DateTime) : f == 'x' ? typeof(byte[]) : f == 's' ? typeof(string) : null;
        }
        /// <summary>The T-SQL type of a parameter value.</summary>
        public static string SqlType(object v)
        {
            if (v is int || v is short) return "int";
            if (v is long) return "bigint";
            if (v is bool) return "bit";
            if (v is double || v is float) return "float";
            if (v is decimal) return "decimal(38,10)";
            if (v is DateTime) return "datetime";
            if (v is byte[]) return "varbinary(max)";
            return v == null || v is DBNull ? "" : "nvarchar(max)";
        }

        /// <summary>A CLR value as SQLite stores it.</summary>
        public static object Db(object v)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (v is bool) return (bool)v ? 1L : 0L;
            if (v is int || v is long || v is short || v is byte) return Convert.ToInt64(v);
            if (v is double || v is float || v is decimal) return Convert.ToDouble(v);
            if (v is DateTime) return Canon((DateTime)v);
            if (v is string || v is byte[]) return v;
            return v.ToString();
        }

        public static string Str(object v)
        {
            if (v is string) return (string)v;
            if (v is double) return ((double)v).ToString("R", Inv);
            if (v is byte[]) return Encoding.UTF8.GetString((byte[])v);
            if (v is DateTime) return Canon((DateTime)v);
            return Convert.ToString(v, Inv);
        }
        public static long Long(object v, string type)
        {
            if (v is long) return (long)v;
            if (v is double) return (long)Math.Truncate((double)v);
            string s = Str(v).Trim();
            long n;
            if (s == "") return 0;
            if (long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out n)) return n;
            if (IsCanon(s)) return (long)Math.Round((Date(s) - Zero).TotalDays);
            throw new SqlFailure("Conversion failed when converting the varchar value '" + s + "' to data type " + type + ".", 245);
        }
        public static double Dbl(object v)
        {
            if (v is long) return (long)v;
            if (v is double) return (double)v;
            string s = Str(v).Trim();
            double d;
            if (s == "") return 0;
            if (double.TryParse(s, NumberStyles.Float, Inv, out d)) return d;
            throw new SqlFailure("Error converting data type varchar to numeric.", 8114);
        }
        public static DateTime Date(object v)
        {
            if (v is long || v is double) return Zero.AddDays(Convert.ToDouble(v));
            string s = Str(v).Trim();
            DateTime d;
            if (s == "") return Zero;
            if (TryDate(s, out d) || (s.Length == 8 && DateTime.TryParseExact(s, "yyyyMMdd", Inv, DateTimeStyles.None, out d))) return d;
            throw new SqlFailure("Conversion failed when converting date and/or time from character string.", 241);
        }

        static readonly Regex DateRe = new Regex(@"^(?:(?<y>\d{4})[-/.](?<m>\d{1,2})[-/.](?<d>\d{1,2})|(?<m>\d{1,2})[-/.](?<d>\d{1,2})[-/.](?<y>\d{4}))"
            + @"(?:(?:\s+|T)(?<h>\d{1,2}):(?<n>\d{1,2})(?::(?<s>\d{1,2})(?:\.\d{1,7})?)?\s*(?<ap>[AaPp][Mm])?)?$");
        static readonly Regex CanonRe = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}$");
        public static bool IsCanon(string s) { return s != null && s.Length == 19 && CanonRe.IsMatch(s); }
        public static string Canon(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss", Inv); }
        /// <summary>The date literals the pages write: yyyy-M-d, yyyy/M/d, M/d/yyyy, with an optional time (and AM/PM).</summary>
        public static bool TryDate(string s, out DateTime d)
        {
            d = default(DateTime);
            var m = DateRe.Match(s.Trim());
            if (!m.Success) return false;
            int y = I(m, "y"), mo = I(m, "m"), dd = I(m, "d"), h = I(m, "h"), mi = I(m, "n"), se = I(m, "s");
            // A first number above 12 is taken as the day, so '13/1/2020' reads as 13 January
            // here. SQL Server under DATEFORMAT mdy rejects that string.
            if (mo > 12 && dd <= 12) { int t = mo; mo = dd; dd = t; }   // d/M/yyyy
            string ap = m.Groups["ap"].Value.ToUpperInvariant();
            if (ap == "PM" && h < 12) h += 12; else if (ap == "AM" && h == 12) h = 0;
            if (y < 1 || mo < 1 || mo > 12 || dd < 1 || dd > DateTime.DaysInMonth(y, mo) || h > 23 || mi > 59 || se > 59) return false;
            d = new DateTime(y, mo, dd, h, mi, se);
            return true;
        }
        static int I(Match m, string g) { return m.Groups[g].Success ? int.Parse(m.Groups[g].Value, Inv) : 0; }

        /// <summary>CONVERT / CAST (and the conversion of values written to typed columns and variables).
        /// defLen: the length of a character type given without one; fmt: format dates as CONVERT does.</summary>
        public static object Conv(object v, string type, object style, int defLen, bool fmt)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            int[] a = Args(type);
            string b = Base(type);
            switch (Fam(type))
            {
                // There is no range check, so converting 3000000000 to int, or 300 to tinyint,
                // gives the number unchanged here. SQL Server raises an arithmetic overflow.
                case 'i': return Long(v, b);
                case 'b':
                    {
                        string s = (v as string ?? "").Trim().ToLowerInvariant();
                        return s == "true" ? 1L : s == "false" ? 0L : Dbl(v) != 0 ? 1L : 0L;
                    }
                case 'f': return Dbl(v);
                // Decimal values pass through double and only their scale is applied. Digits
                // beyond double precision are lost, and a value too large for the declared
                // precision, such as 12345 as decimal(3,0), passes. SQL Server keeps up to 38
                // exact digits and raises an overflow.
                case 'm': return Math.Round(Dbl(v), a.Length > 1 ? a[1] : b.Contains("money") ? 4 : 0, MidpointRounding.AwayFromZero);
                // Dates are kept as text to whole seconds, so the fractional seconds of datetime
                // and datetime2 are dropped here. DATEPART(ms) of a stored date gives 0, and style
                // 121 shows .000, whereas SQL Server keeps the fraction.
                case 'd': { DateTime d = Date(v); return Canon(b == "date" ? d.Date : d); }
                case 'x': return v is byte[] ? v : Encoding.UTF8.GetBytes(Str(v));
                case 's':
                    {
                        string s = fmt && IsCanon(v as string) ? FmtDate(Date(v), style) : Str(v);
                        int len = a.Length > 0 ? a[0] : defLen;
                        if (len > 0 && s.Length > len) s = s.Substring(0, len);
                        if (len > 0 && (b == "char" || b == "nchar")) s = s.PadRight(len);
                        return s;
                    }
            }
            return v;
        }
        static readonly Dictionary<int, string> Styles = new Dictionary<int, string> {
            { 101, "MM/dd/yyyy" }, { 102, "yyyy.MM.dd" }, { 108, "HH:mm:ss" }, { 111, "yyyy/MM/dd" }, { 112, "yyyyMMdd" },
            { 20, "yyyy-MM-dd HH:mm:ss" }, { 120, "yyyy-MM-dd HH:mm:ss" }, { 121, "yyyy-MM-dd HH:mm:ss.fff" }, { 23, "yyyy-MM-dd" } };
        static string FmtDate(DateTime d, object style)
        {
            string f;
            int st = style == null || style is DBNull ? 0 : (int)Long(style, "int");
            // A style missing from the table, such as 103 or 104, falls back to the style 0 layout
            // here. SQL Server gives each such style its own format.
            if (Styles.TryGetValue(st, out f)) return d.ToString(f, Inv);
            int h = d.Hour % 12 == 0 ? 12 : d.Hour % 12;   // 0 / 100: 'Mon dd yyyy hh:miAM'
            return string.Format(Inv, "{0} {1,2} {2} {3,2}:{4:00}{5}", d.ToString("MMM", Inv), d.Day, d.Year, h, d.Minute, d.Hour < 12 ? "AM" : "PM");
        }

        /// <summary>A value SQLite gave back, as the CLR type of its result column (DBNull when it does not convert).</summary>
        public static object Out(object v, Type t)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            try
            {
                if (t == typeof(string)) return Str(v);
                if (t == typeof(int)) return checked((int)Long(v, "int"));
                if (t == typeof(long)) return Long(v, "bigint");
                if (t == typeof(bool)) { var s = v as string; return s != null ? s.Trim() == "1" || s.Trim().ToLowerInvariant() == "true" : Dbl(v) != 0; }
                if (t == typeof(double)) return Dbl(v);
                if (t == typeof(decimal)) return v is string ? decimal.Parse(((string)v).Trim(), NumberStyles.Float, Inv) : Convert.ToDecimal(v);
                if (t == typeof(DateTime)) return Date(v);
                if (t == typeof(byte[])) return v is byte[] ? v : Encoding.UTF8.GetBytes(Str(v));
            }
            catch (Exception) { }
            return DBNull.Value;
        }
        /// <summary>A value assigned to a variable of the given T-SQL type (its CLR value).</summary>
        public static object ToVar(object v, string type)
        {
            if (Fam(type) == '?') return v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue ? (object)(int)(long)v : v;
            return Out(Conv(v, type, null, 1, false), Clr(type));
        }

        public static SqlFailure Map(Exception x)
        {
            string m = x.Message;
            int k = m.LastIndexOf('\n');
            if (k >= 0) m = m.Substring(k + 1);
            Match g;
            if ((g = Regex.Match(m, @"^\[(\d+)\](.*)$")).Success) return new SqlFailure(g.Groups[2].Value, int.Parse(g.Groups[1].Value));
            if ((g = Regex.Match(m, "^no such table: (?:main\\.)?(.*)$")).Success) return new SqlFailure("Invalid object name '" + g.Groups[1].Value + "'.", 208);
            if ((g = Regex.Match(m, "^no such column: (.*)$")).Success) return new SqlFailure("Invalid column name '" + g.Groups[1].Value + "'.", 207);
            if ((g = Regex.Match(m, @"^UNIQUE constraint failed: ([^.]+)\.")).Success) return new SqlFailure("Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key in object 'dbo." + g.Groups[1].Value + "'.", 2627);
            if ((g = Regex.Match(m, @"^NOT NULL constraint failed: ([^.]+)\.(.*)$")).Success) return new SqlFailure("Cannot insert the value NULL into column '" + g.Groups[2].Value + "', table '" + g.Groups[1].Value + "'; column does not allow nulls. INSERT fails.", 515);
            if ((g = Regex.Match(m, @"^(?:table|view|index) (.*) already exists$")).Success) return new SqlFailure("There is already an object named '" + g.Groups[1].Value.Trim('"') + "' in the database.", 2714);
            if ((g = Regex.Match(m, "^near \"(.*)\": syntax error$")).Success) return new SqlFailure("Incorrect syntax near '" + g.Groups[1].Value + "'.", 102);
            return new SqlFailure(m, 50000);
        }

        // ---- the functions behind tsql('name', ...)
        public static object Call(object[] a)
        {
            string f = (string)a[0];
            Func<int, object> A = k => k < a.Length ? a[k] : DBNull.Value;
            switch (f)
            {
                case "add": return Add(A(1), A(2));
                case "convert": return Conv(A(2), Str(A(1)), A(3), 30, true);
            }
            for (int k = 1; k < a.Length; k++) if (a[k] is DBNull) return DBNull.Value;
            switch (f)
            {
                case "datediff": return DateDiff(Part(a[1]), Date(a[2]), Date(a[3]));
                case "dateadd": return Canon(DateAdd(Part(a[1]), Long(a[2], "int"), Date(a[3])));
                case "datepart": return (long)DatePart(Part(a[1]), Date(a[2]));
                case "datename":
                    {
                        string p = Part(a[1]); DateTime d = Date(a[2]);
                        return p == "m" ? Inv.DateTimeFormat.GetMonthName(d.Month) : p == "dw" ? d.DayOfWeek.ToString() : DatePart(p, d).ToString(Inv);
                    }
                case "len": return (long)Str(a[1]).TrimEnd(' ').Length;
                case "charindex":
                    {
                        string n = Str(a[1]), h = Str(a[2]);
                        int st = a.Length > 3 ? (int)Math.Max(1, Long(a[3], "int")) - 1 : 0;
                        return n == "" || st > h.Length ? 0L : (long)(h.IndexOf(n, st, StringComparison.OrdinalIgnoreCase) + 1);
                    }
                case "quotename":
                    {
                        string s = Str(a[1]), q = a.Length > 2 ? Str(a[2]) : "[", c = q == "[" || q == "]" ? "]" : q;
                        if (s.Length > 128 || (c != "]" && c != "'" && c != "\"")) return DBNull.Value;
                        return (c == "]" ? "[" : c) + s.Replace(c, c + c) + c;
                    }
                case "replace":
                    {
                        string s = Str(a[1]), x = Str(a[2]);
                        return x == "" ? s : Regex.Replace(s, Regex.Escape(x), Str(a[3]).Replace("$", "$$"), RegexOptions.IgnoreCase);
                    }
            }
            throw new SqlFailure("'" + f + "' is not a recognized built-in function name.", 195);
        }

        static object Add(object a, object b)
        {
            if (a is DBNull || b is DBNull) return DBNull.Value;
            bool sa = a is string, sb = b is string;
            if (sa && (b is long || b is double) && IsCanon((string)a)) return Canon(Date(a).AddDays(Convert.ToDouble(b)));
            if (sb && (a is long || a is double) && IsCanon((string)b)) return Canon(Date(b).AddDays(Convert.ToDouble(a)));
            // When either side is text the values are concatenated, so '1' + 2 gives '12' here.
            // SQL Server converts the text to int and gives 3.
            if (sa || sb) return Str(a) + Str(b);
            if (a is long && b is long) return (long)a + (long)b;
            return Dbl(a) + Dbl(b);
        }

        static string Part(object p)
        {
            switch (Str(p).Trim().ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "y";
                case "quarter": case "qq": case "q": return "q";
                case "month": case "mm": case "m": return "m";
                case "dayofyear": case "dy": case "y": return "dy";
                case "day": case "dd": case "d": return "d";
                case "week": case "wk": case "ww": return "wk";
                case "weekday": case "dw": case "w": return "dw";
                case "hour": case "hh": return "h";
                case "minute": case "mi": case "n": return "mi";
                case "second": case "ss": case "s": return "s";
                case "millisecond": case "ms": return "ms";
            }
            throw new SqlFailure("'" + Str(p) + "' is not a recognized datepart option.", 155);
        }
        static int DatePart(string p, DateTime d)
        {
            switch (p)
            {
                case "y": return d.Year;
                case "q": return (d.Month - 1) / 3 + 1;
                case "m": return d.Month;
                case "dy": return d.DayOfYear;
                case "d": return d.Day;
                case "wk": return (d.DayOfYear - 1 + (int)new DateTime(d.Year, 1, 1).DayOfWeek) / 7 + 1;
                // Weekday and week numbers are fixed to a Sunday-first week here. SQL Server
                // shifts them with SET DATEFIRST.
                case "dw": return (int)d.DayOfWeek + 1;
                case "h": return d.Hour;
                case "mi": return d.Minute;
                case "s": return d.Second;
                default: return d.Millisecond;
            }
        }
        // DATEDIFF counts the boundaries crossed between a and b
        static long DateDiff(string p, DateTime a, DateTime b)
        {
            switch (p)
            {
                case "y": return b.Year - a.Year;
                case "q": return b.Year * 4 + (b.Month - 1) / 3 - a.Year * 4 - (a.Month - 1) / 3;
                case "m": return b.Year * 12 + b.Month - a.Year * 12 - a.Month;
                case "dy": case "d": case "dw": return (long)(b.Date - a.Date).TotalDays;
                case "wk": return (long)(b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).TotalDays / 7;
                case "h": return (long)(Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour)).TotalHours;
                case "mi": return (long)(Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)).TotalMinutes;
                case "s": return (long)(Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)).TotalSeconds;
                default: return (long)(b - a).TotalMilliseconds;
            }
        }
        static DateTime Trunc(DateTime d, long unit) { return new DateTime(d.Ticks - d.Ticks % unit); }
        static DateTime DateAdd(string p, long n, DateTime d)
        {
            switch (p)
            {
                case "y": return d.AddYears((int)n);
                case "q": return d.AddMonths((int)n * 3);
                case "m": return d.AddMonths((int)n);
                case "wk": return d.AddDays(7 * n);
                case "h": return d.AddHours(n);
                case "mi": return d.AddMinutes(n);
                case "s": return d.AddSeconds(n);
                case "ms": return d.AddMilliseconds(n);
                default: return d.AddDays(n);
            }
        }
    }
}
