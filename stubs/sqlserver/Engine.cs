// Stand-in for Microsoft SQL Server (see README): the T-SQL engine. Logins and databases (one SQLite file per
// database in the data directory; master.db holds logins, database users and role members), and sessions that
// run T-SQL batches: control flow and variables here, each statement rewritten into SQLite by EngineSql.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public class Engine
    {
        /// <summary>
        /// Execute holds this lock for a whole batch, so in this stub one session's batch blocks
        /// every other session until it ends, unlike SQL Server, which runs sessions concurrently.
        /// </summary>
        internal readonly object Sync = new object();   // one statement at a time, over all connections
        readonly string dir, admin;
        readonly Dictionary<string, string> dbs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, SqliteConnection> conns = new Dictionary<string, SqliteConnection>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Dictionary<string, bool>> dateCols = new Dictionary<string, Dictionary<string, bool>>(StringComparer.OrdinalIgnoreCase);
        const string M = "master";

        public Engine(string dataDir, string adminLogin, string adminPassword)
        {
            dir = dataDir;
            admin = adminLogin ?? "sa";
            Directory.CreateDirectory(dir);
            SqliteFunction.RegisterFunction(typeof(TsqlFunction));
            dbs[M] = M;
            foreach (string s in new[] {
                "CREATE TABLE IF NOT EXISTS sys_logins(name tsql_sysname PRIMARY KEY COLLATE NOCASE, password tsql_nvarchar(128), createdate tsql_datetime DEFAULT (" + Rw.Now + "))",
                "CREATE TABLE IF NOT EXISTS sys_databases(name tsql_sysname PRIMARY KEY COLLATE NOCASE)",
                "CREATE TABLE IF NOT EXISTS sys_users(db tsql_sysname COLLATE NOCASE, name tsql_sysname COLLATE NOCASE, login tsql_sysname COLLATE NOCASE, role tsql_sysname, PRIMARY KEY (db, name))",
                "CREATE VIEW IF NOT EXISTS syslogins AS SELECT name AS loginname, name, createdate, 'master' AS dbname FROM sys_logins",
                "INSERT OR IGNORE INTO sys_databases(name) VALUES ('master')" })
                Run(M, s);
            // The admin login is rewritten on every start with the given password, replacing any
            // password set for it before, which SQL Server never does.
            Run(M, "INSERT OR REPLACE INTO sys_logins(name, password) VALUES (@a0, @a1)", admin, Hash(adminPassword ?? ""));
            foreach (var r in Rows(M, "SELECT name FROM sys_databases")) dbs[(string)r[0]] = (string)r[0];
        }

        public bool CheckLogin(string login, string password)
        {
            lock (Sync) return Rows(M, "SELECT 1 FROM sys_logins WHERE name = @a0 AND password = @a1", login ?? "", Hash(password ?? "")).Count > 0;
        }

        public Session Open(string login, string database)
        {
            lock (Sync)
            {
                string db = DbName(string.IsNullOrEmpty(database) ? M : database);
                if (db == null || !HasAccess(login, db))
                    throw new SqlFailure("Cannot open database \"" + database + "\" requested by the login. The login failed.", 4060);
                return new Session(this, login, db);
            }
        }

        internal static string Hash(string pw)
        {
            using (var h = SHA256.Create()) return BitConverter.ToString(h.ComputeHash(Encoding.UTF8.GetBytes(pw))).Replace("-", "");
        }
        internal string DbName(string n) { string r; return n != null && dbs.TryGetValue(n, out r) ? r : null; }
        internal bool IsAdmin(string login) { return string.Equals(login, admin, StringComparison.OrdinalIgnoreCase); }
        internal bool HasAccess(string login, string db)
        {
            return db.Equals(M, StringComparison.OrdinalIgnoreCase) || IsAdmin(login) || Rows(M, "SELECT 1 FROM sys_users WHERE db = @a0 AND login = @a1", db, login ?? "").Count > 0;
        }

        internal SqliteConnection Conn(string db)
        {
            SqliteConnection c;
            if (conns.TryGetValue(db, out c)) return c;
            string name = DbName(db);
            if (name == null) throw new SqlFailure("Database '" + db + "' does not exist. Make sure that the name is entered correctly.", 911);
            c = new SqliteConnection("Data Source=" + FileOf(name));
            c.Open();
            using (var cmd = new SqliteCommand("PRAGMA journal_mode=WAL; PRAGMA synchronous=NORMAL;", c)) cmd.ExecuteNonQuery();
            return conns[name] = c;
        }
        string FileOf(string db)
        {
            var sb = new StringBuilder();
            foreach (char ch in db.ToLowerInvariant()) sb.Append(char.IsLetterOrDigit(ch) || ch == '-' ? ch : '_');
            return Path.Combine(dir, sb + ".db");
        }
        SqliteCommand Cmd(string db, string sql, object[] a)
        {
            var c = new SqliteCommand(sql, Conn(db));
            for (int i = 0; i < a.Length; i++) c.Parameters.Add(new SqliteParameter("@a" + i, a[i] ?? DBNull.Value));
            return c;
        }
        internal int Run(string db, string sql, params object[] a) { using (var c = Cmd(db, sql, a)) return c.ExecuteNonQuery(); }
        internal List<object[]> Rows(string db, string sql, params object[] a)
        {
            var r = new List<object[]>();
            using (var c = Cmd(db, sql, a))
            using (var rd = c.ExecuteReader())
                while (rd.Read()) { var o = new object[rd.FieldCount]; rd.GetValues(o); r.Add(o); }
            return r;
        }
        internal bool Exists(string table, string where, params object[] a) { return Rows(M, "SELECT 1 FROM " + table + " WHERE " + where, a).Count > 0; }

        internal void CreateDatabase(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new SqlFailure("Incorrect syntax near 'DATABASE'.", 102);
            if (DbName(name) != null) throw new SqlFailure("Database '" + name + "' already exists. Choose a different database name.", 1801);
            DeleteFiles(name);
            Run(M, "INSERT INTO sys_databases(name) VALUES (@a0)", name);
            dbs[name] = name;
            Conn(name);
        }
        internal void DropDatabase(string name)
        {
            string db = DbName(name);
            if (db == null) throw new SqlFailure("Cannot drop the database '" + name + "', because it does not exist or you do not have permission.", 3701);
            if (db.Equals(M, StringComparison.OrdinalIgnoreCase)) throw new SqlFailure("Cannot drop the database 'master' because it is a system database.", 3708);
            SqliteConnection c;
            // The connection is closed and the database dropped even while sessions still use it.
            // SQL Server refuses that with error 3702; here those sessions get error 911 on their
            // next statement.
            if (conns.TryGetValue(db, out c)) { c.Close(); c.Dispose(); conns.Remove(db); }
            dbs.Remove(db);
            DeleteFiles(db);
            Run(M, "DELETE FROM sys_databases WHERE name = @a0", db);
            Run(M, "DELETE FROM sys_users WHERE db = @a0", db);
            SchemaChanged();
        }
        void DeleteFiles(string db) { foreach (string x in new[] { "", "-wal", "-shm", "-journal" }) File.Delete(FileOf(db) + x); }

        internal void SchemaChanged() { dateCols.Clear(); }
        internal List<KeyValuePair<string, string>> Cols(string db, string table)
        {
            return Rows(db, "PRAGMA table_info(" + Rw.Q(table) + ")").Select(r => new KeyValuePair<string, string>((string)r[1], Convert.ToString(r[2]))).ToList();
        }
        /// <summary>true: a date column of that name exists in db; false: only other columns have it; null: none.</summary>
        internal bool? IsDateCol(string db, string col)
        {
            Dictionary<string, bool> m;
            if (!dateCols.TryGetValue(db, out m))
            {
                m = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                foreach (var t in Rows(db, "SELECT name FROM sqlite_master WHERE type IN ('table','view')"))
                {
                    try { foreach (var c in Cols(db, (string)t[0])) { bool o; m[c.Key] = (m.TryGetValue(c.Key, out o) && o) || Fn.Fam(c.Value) == 'd'; } }
                    catch (SqliteException) { }
                }
                dateCols[db] = m;
            }
            bool r;
            return m.TryGetValue(col, out r) ? r : (bool?)null;
        }
    }

    class Var { public string Type; public object Val; }
    class St { public int Kind, S, E; public List<St> Body; public St Then, Else; }   // Kind: 0 statement, 1 BEGIN..END, 2 IF

    public class Session : IDisposable
    {
        readonly Engine E;
        internal readonly string Login;
        readonly string home;
        public string Database { get; private set; }
        internal object LastId = DBNull.Value;   // SCOPE_IDENTITY() / @@IDENTITY
        internal long RowCount;
        Dictionary<string, Var> vars;
        List<StatementResult> res;
        List<Tok> tk;
        Rw P;
        const StringComparison OIC = StringComparison.OrdinalIgnoreCase;
        const string M = "master";

        internal Session(Engine e, string login, string db) { E = e; Login = login; home = Database = db; }
        public void Reset() { lock (E.Sync) { Database = home; LastId = DBNull.Value; RowCount = 0; } }
        public void Dispose() { }

        public List<StatementResult> Execute(string sql, IDictionary<string, object> parameters)
        {
            lock (E.Sync)
            {
                var v = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
                if (parameters != null)
                    foreach (var kv in parameters) v[At(kv.Key)] = new Var { Type = Fn.SqlType(kv.Value), Val = kv.Value ?? DBNull.Value };
                var results = new List<StatementResult>();
                try { Batch(sql ?? "", v, results); }
                catch (Exception x) when (!(x is SqlFailure)) { throw x is SqliteException ? Fn.Map(x) : new SqlFailure(x.Message); }
                finally
                {
                    if (parameters != null)
                        foreach (string k in parameters.Keys.ToList()) { Var x; if (v.TryGetValue(At(k), out x)) parameters[k] = x.Val; }
                }
                return results;
            }
        }
        static string At(string k) { return k.StartsWith("@") ? k : "@" + k; }

        void Batch(string sql, Dictionary<string, Var> v, List<StatementResult> results)
        {
            var save = Tuple.Create(tk, P, vars, res);
            try
            {
                tk = Lexer.Lex(sql); P = new Rw(tk, this); vars = v; res = results;
                var list = new List<St>();
                for (int i = 0; ; ) { var st = Parse(ref i); if (st == null) break; list.Add(st); }
                foreach (var st in list) Run(st);
            }
            finally { tk = save.Item1; P = save.Item2; vars = save.Item3; res = save.Item4; }
        }

        // ---- statements: where they end, and control flow
        static readonly HashSet<string> Starts = new HashSet<string>("SELECT INSERT UPDATE DELETE DECLARE SET IF ELSE BEGIN END EXEC EXECUTE USE CREATE ALTER DROP".Split(' '));

        St Parse(ref int i)
        {
            while (P.Op(i, ";")) i++;
            if (P.End(i)) return null;
            string u = P.U(i);
            if (u == "BEGIN")
            {
                var b = new St { Kind = 1, Body = new List<St>() };
                for (i++; ; )
                {
                    while (P.Op(i, ";")) i++;
                    if (P.U(i) == "END") { i++; return b; }
                    if (P.End(i)) throw Rw.Syntax(P.T(i));
                    b.Body.Add(Parse(ref i));
                }
            }
            if (u == "IF")
            {
                int cs = i + 1, ce = Scan(cs, "");
                if (ce == cs) throw Rw.Syntax(P.T(cs));
                i = ce;
                var st = new St { Kind = 2, S = cs, E = ce, Then = Parse(ref i) };
                if (st.Then == null) throw Rw.Syntax(P.T(i));
                int j = i;
                while (P.Op(j, ";")) j++;
                if (P.U(j) == "ELSE") { i = j + 1; st.Else = Parse(ref i); if (st.Else == null) throw Rw.Syntax(P.T(i)); }
                return st;
            }
            if (u == "ELSE" || u == "END") throw new SqlFailure("Incorrect syntax near the keyword '" + P.T(i).T + "'.", 156);
            int s = i;
            i = Scan(i + 1, u);
            return new St { S = s, E = i };
        }

        /// <summary>The end of the statement of the given kind that continues at i: a ';', or a keyword that starts a statement.</summary>
        int Scan(int i, string kind)
        {
            // SQL Server requires CREATE VIEW to be the first statement of its batch. This stub
            // does not check that, and it takes everything left in the batch as the view's body.
            if (kind == "CREATE" && P.U(i) == "VIEW") { while (!P.End(i)) i++; return i; }   // the rest of the batch
            bool values = false, set = false, sel = false;
            for (; !P.End(i); i = P.Skip(i))
            {
                if (P.Op(i, ";") || P.Op(i, ")")) return i;
                string u = P.U(i), p = P.U(i - 1);
                if (u == "VALUES") values = true;
                if (!Starts.Contains(u)) continue;
                if (u == "SELECT" && (p == "UNION" || p == "ALL" || p == "EXCEPT" || p == "INTERSECT" || (kind == "INSERT" && !values && !sel))) { sel = true; continue; }
                if (u == "SET" && ((kind == "UPDATE" && !set) || kind == "ALTER")) { set = true; continue; }
                if (u == "ROLLBACK" && p == "WITH") continue;
                return i;
            }
            return i;
        }

        void Run(St st)
        {
            if (st == null) return;
            if (st.Kind == 1) foreach (var x in st.Body) Run(x);
            else if (st.Kind == 2) Run(Cond(st.S, st.E) ? st.Then : st.Else);
            else Stmt(st.S, st.E);
        }

        void Stmt(int s, int e)
        {
            switch (P.U(s))
            {
                case "SELECT": Select(s, e); break;
                case "INSERT": Insert(s, e); break;
                case "UPDATE": Update(s, e); break;
                case "DELETE": Delete(s, e); break;
                case "DECLARE": Declare(s + 1, e); break;
                case "SET": Set(s + 1, e); break;
                case "EXEC": case "EXECUTE": Exec(s + 1, e); break;
                case "USE": Use(P.T(s + 1).T); break;
                case "CREATE": Create(s + 1, e); break;
                case "ALTER": Alter(s + 1, e); break;
                case "DROP": Drop(s + 1, e); break;
                default: throw Rw.Syntax(P.T(s));
            }
        }

        // ---- running rewritten SQL
        Rw New() { return new Rw(tk, this); }
        internal Var Var(string name)
        {
            Var v;
            if (vars.TryGetValue(name, out v)) return v;
            throw new SqlFailure("Must declare the scalar variable \"" + name + "\".", 137);
        }
        internal bool? IsDateCol(string col) { try { return E.IsDateCol(Database, col); } catch (Exception) { return null; } }

        SqliteCommand Cmd(string sql, Rw r)
        {
            var c = new SqliteCommand(sql, E.Conn(Database));
            foreach (var p in r.Ps) c.Parameters.Add(new SqliteParameter(p.Key, p.Value));
            return c;
        }
        int NonQuery(string sql, Rw r)
        {
            using (var c = Cmd(sql, r))
                try { return c.ExecuteNonQuery(); }
                catch (SqliteException x) { throw Fn.Map(x); }
        }
        List<object[]> Query(string sql, Rw r, out string[] names, out string[] decl)
        {
            using (var c = Cmd(sql, r))
                try
                {
                    using (var rd = c.ExecuteReader())
                    {
                        int n = rd.FieldCount;
                        names = new string[n]; decl = new string[n];
                        for (int i = 0; i < n; i++) { names[i] = rd.GetName(i); decl[i] = rd.GetDataTypeName(i); }
                        var rows = new List<object[]>();
                        while (rd.Read()) { var o = new object[n]; for (int i = 0; i < n; i++) o[i] = rd.GetValue(i); rows.Add(o); }
                        return rows;
                    }
                }
                catch (SqliteException x) { throw Fn.Map(x); }
        }
        object Scalar(string sql, Rw r) { string[] n, d; var rows = Query(sql, r, out n, out d); return rows.Count > 0 ? rows[0][0] : DBNull.Value; }
        object Eval(int s, int e) { var r = New(); return Scalar("SELECT " + r.Seq(s, e), r); }
        bool Cond(int s, int e) { var r = New(); return Equals(Scalar("SELECT CASE WHEN " + r.Seq(s, e) + " THEN 1 ELSE 0 END", r), 1L); }
        void Done(int n) { res.Add(new StatementResult { RecordsAffected = n }); RowCount = n; }

        // ---- SELECT, INSERT, UPDATE, DELETE
        void Select(int s, int e)
        {
            var r = New();
            var items = r.Items(s, e);
            string[] names, decl;
            if (items.Any(x => x.Assign))
            {
                if (!items.All(x => x.Assign)) throw new SqlFailure("A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 141);
                string sql = "SELECT " + string.Join(", ", items.Select(x => r.Seq(x.S, x.E))) + " " + r.Seq(r.ListE, e) + (r.TopR != null ? " LIMIT " + r.Seq(r.TopR[0], r.TopR[1]) : "");
                var got = Query(sql, r, out names, out decl);
                if (got.Count > 0) for (int k = 0; k < items.Count; k++) Assign(items[k].Var, got[got.Count - 1][k]);
                RowCount = got.Count;
                return;
            }
            var rows = Query(r.Seq(s, e), r, out names, out decl);
            res.Add(new StatementResult { Rows = Build(rows, names, decl, items) });
            RowCount = rows.Count;
        }

        static ResultSet Build(List<object[]> rows, string[] names, string[] decl, List<Rw.Item> items)
        {
            int n = names.Length, star = items.FindIndex(x => x.Star);
            var rs = new ResultSet();
            for (int i = 0; i < n; i++)
            {
                Rw.Item it = null;   // the select-list item of column i, when known
                if (star < 0) { if (items.Count == n) it = items[i]; }
                else if (i < star) it = items[i];
                else { int k = items.Count - (n - i); if (k > star) it = items[k]; }
                rs.Columns.Add(it != null && it.Name != null ? it.Name : names[i]);
                rs.Types.Add(Fn.Clr(decl[i]) ?? (it != null ? it.Hint : null) ?? Infer(rows, i));
            }
            foreach (var row in rows) rs.Rows.Add(row.Select((v, i) => Fn.Out(v, rs.Types[i])).ToArray());
            return rs;
        }
        static Type Infer(List<object[]> rows, int i)
        {
            Type t = null;
            foreach (var row in rows)
            {
                object v = row[i];
                if (v is DBNull) continue;
                Type u = v is long ? ((long)v >= int.MinValue && (long)v <= int.MaxValue ? typeof(int) : typeof(long))
                    : v is double ? typeof(double) : v is byte[] ? typeof(byte[]) : Fn.IsCanon(v as string) ? typeof(DateTime) : typeof(string);
                Func<Type, bool> num = x => x == typeof(int) || x == typeof(long) || x == typeof(double);
                if (t == null || t == u) t = u;
                else if (num(t) && num(u)) t = t == typeof(double) || u == typeof(double) ? typeof(double) : typeof(long);
                else t = typeof(string);
            }
            return t ?? typeof(string);
        }

        // values written to date, bit, integer and decimal columns are converted as T-SQL converts them
        static string Wrap(string sql, string type)
        {
            char f = Fn.Fam(type);
            return f == 'd' || f == 'b' || f == 'i' || f == 'm' ? "tsql('convert'," + Rw.Lit(type) + "," + sql + ",NULL)" : sql;
        }
        static string TypeOf(List<KeyValuePair<string, string>> info, string col)
        {
            foreach (var c in info) if (c.Key.Equals(col, OIC)) return c.Value;
            throw new SqlFailure("Invalid column name '" + col + "'.", 207);
        }
        List<KeyValuePair<string, string>> Info(Rw r)
        {
            var info = E.Cols(Database, r.Last);
            if (info.Count == 0) throw new SqlFailure("Invalid object name '" + r.Last + "'.", 208);
            return info;
        }

        void Insert(int s, int e)
        {
            var r = New();
            int i = s + 1;
            if (r.U(i) == "INTO") i++;
            r.Name(ref i);
            string t = r.Last;
            var info = Info(r);
            List<string> cols;
            if (r.Op(i, "(") && r.U(i + 1) != "SELECT") { int c = r.Match(i); cols = r.Split(i + 1, c).Select(g => r.T(g[1] - 1).T).ToList(); i = c + 1; }
            else cols = info.Where(x => x.Value != "INTEGER").Select(x => x.Key).ToList();   // all but the IDENTITY column
            string head = "INSERT INTO " + Rw.Q(t) + " (" + string.Join(",", cols.Select(Rw.Q)) + ") ", body;
            if (r.U(i) == "VALUES")
            {
                var rows = new List<string>();
                for (i++; r.Op(i, "("); )
                {
                    int c = r.Match(i);
                    var a = r.Split(i + 1, c);
                    if (a.Count != cols.Count)
                        throw new SqlFailure("There are " + (a.Count > cols.Count ? "more" : "fewer") + " columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.", 109);
                    rows.Add("(" + string.Join(",", a.Select((g, k) => Wrap(r.Seq(g[0], g[1]), TypeOf(info, cols[k])))) + ")");
                    i = c + 1;
                    if (r.Op(i, ",")) i++; else break;
                }
                if (i < e) throw Rw.Syntax(r.T(i));
                body = "VALUES " + string.Join(",", rows);
            }
            else if (r.U(i) == "SELECT") body = r.Seq(i, e);
            else throw Rw.Syntax(r.T(i));
            int n = NonQuery(head + body, r);
            if (n > 0 && info.Any(x => x.Value == "INTEGER")) LastId = Scalar("SELECT last_insert_rowid()", New());
            Done(n);
        }

        void Update(int s, int e)
        {
            var r = New();
            int i = s + 1;
            r.Name(ref i);
            string t = r.Last;
            if (r.U(i) != "SET") throw Rw.Syntax(r.T(i));
            var info = Info(r);
            int se = r.FindKw(++i, e, "FROM", "WHERE", "OPTION");
            var sets = r.Split(i, se).Select(g =>
            {
                int q = r.Find(g[0], g[1], k => r.Op(k, "="));
                if (q >= g[1]) throw Rw.Syntax(r.T(g[0]));
                string col = r.T(q - 1).T;
                return Rw.Q(col) + " = " + Wrap(r.Seq(q + 1, g[1]), TypeOf(info, col));
            }).ToList();
            Done(NonQuery("UPDATE " + Rw.Q(t) + " SET " + string.Join(", ", sets) + " " + r.Seq(se, e), r));
        }

        void Delete(int s, int e)
        {
            var r = New();
            int i = s + 1;
            if (r.U(i) == "FROM") i++;
            r.Name(ref i);
            string t = r.Last;
            Done(NonQuery("DELETE FROM " + Rw.Q(t) + " " + r.Seq(i, e), r));
        }

        // ---- variables
        void Assign(string name, object raw) { var v = Var(name); v.Val = Fn.ToVar(raw, v.Type); }

        void Declare(int i, int e)
        {
            while (i < e)
            {
                var t = P.T(i);
                if (t.K != K.Var) throw Rw.Syntax(t);
                if (P.U(++i) == "AS") i++;
                int ts = i++;
                if (P.Op(i, "(")) i = P.Match(i) + 1;
                var v = new Var { Type = P.Text(ts, i), Val = DBNull.Value };
                if (P.Op(i, "=")) { int ve = P.Find(i + 1, e, k => P.Op(k, ",")); v.Val = Fn.ToVar(Eval(i + 1, ve), v.Type); i = ve; }
                vars[t.T] = v;
                if (P.Op(i, ",")) i++;
                else if (i < e) throw Rw.Syntax(P.T(i));
            }
        }

        void Set(int i, int e)
        {
            var t = P.T(i);
            // SET NOCOUNT ON has no effect either: each INSERT, UPDATE and DELETE still adds its
            // count to the results, where SQL Server would send none.
            if (t.K != K.Var) return;   // SET NOCOUNT, IDENTITY_INSERT (explicit ids just work), ANSI_NULLS, ...: nothing to do
            var v = Var(t.T);
            if (!P.Op(i + 1, "=")) throw Rw.Syntax(P.T(i + 1));
            v.Val = Fn.ToVar(Eval(i + 2, e), v.Type);
            RowCount = 1;
        }

        // ---- EXEC (dynamic SQL and the few system procedures the installer calls)
        void Exec(int i, int e)
        {
            if (P.Op(i, "("))
            {
                object sql = Eval(i + 1, P.Match(i));
                // A USE inside EXEC('...') changes Database for the rest of the session here. SQL
                // Server restores the caller's database when the dynamic batch ends.
                Batch(sql is DBNull ? "" : Fn.Str(sql), new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase), res);
                return;
            }
            string proc = P.T(i++).T;
            // Only the last part of a dotted name is kept, so db..sp_grantdbaccess runs in the
            // session's current database, not in the named one as it would in SQL Server.
            while (P.Op(i, ".")) { i++; if (!P.Op(i, ".")) proc = P.T(i++).T; }
            var args = P.Split(i, e).Select(g =>
            {
                int a = g[0], b = g[1];
                if (P.T(a).K == K.Var && P.Op(a + 1, "=")) a += 2;
                if (P.U(b - 1) == "OUTPUT" || P.U(b - 1) == "OUT") b--;
                object v = Eval(a, b);
                return v is DBNull ? null : Fn.Str(v);
            }).ToList();
            Func<int, string> A = k => k < args.Count ? args[k] : null;
            switch (proc.ToLowerInvariant())
            {
                // Accepted and ignored; SQL Server deletes the database's backup and restore
                // history from msdb.
                case "sp_delete_database_backuphistory": break;
                case "sp_grantdbaccess": GrantAccess(A(0), A(1) ?? A(0)); break;
                case "sp_addrolemember":   // noted only: there are no permissions beyond access to the database
                    if (E.Run(M, "UPDATE sys_users SET role = @a2 WHERE db = @a0 AND name = @a1", Database, A(1) ?? "", A(0)) == 0)
                        throw new SqlFailure("User or role '" + A(1) + "' does not exist in this database.", 15410);
                    break;
                default: throw new SqlFailure("Could not find stored procedure '" + proc + "'.", 2812);
            }
        }

        void GrantAccess(string login, string user)
        {
            if (login == null || !E.Exists("sys_logins", "name = @a0", login)) throw new SqlFailure("'" + login + "' is not a valid login or you do not have permission.", 15007);
            if (E.Exists("sys_users", "db = @a0 AND name = @a1", Database, user)) throw new SqlFailure("User, group, or role '" + user + "' already exists in the current database.", 15023);
            E.Run(M, "INSERT INTO sys_users(db, name, login) VALUES (@a0, @a1, @a2)", Database, user, login);
        }

        void Use(string name)
        {
            string db = E.DbName(name);
            if (db == null) throw new SqlFailure("Database '" + name + "' does not exist. Make sure that the name is entered correctly.", 911);
            if (!E.HasAccess(Login, db)) throw new SqlFailure("The server principal \"" + Login + "\" is not able to access the database \"" + db + "\" under the current security context.", 916);
            Database = db;
        }

        /// <summary>
        /// Only the single admin login passes; SQL Server decides by server roles and permissions,
        /// such as sysadmin or dbcreator.
        /// </summary>
        void NeedAdmin(string what) { if (!E.IsAdmin(Login)) throw new SqlFailure(what + " permission denied in database 'master'.", 262); }
        static SqlFailure NotSupported(string what) { return new SqlFailure(what + " is not supported by this stand-in for SQL Server.", 50000); }

        // ---- DDL and server statements
        void Create(int i, int e)
        {
            switch (P.U(i))
            {
                case "TABLE": CreateTable(i + 1); break;
                case "VIEW": CreateView(i + 1, e); break;
                case "DATABASE": NeedAdmin("CREATE DATABASE"); E.CreateDatabase(P.T(i + 1).T); break;
                case "LOGIN":
                    {
                        NeedAdmin("CREATE LOGIN");
                        string name = P.T(i + 1).T;
                        if (E.Exists("sys_logins", "name = @a0", name)) throw new SqlFailure("The server principal '" + name + "' already exists.", 15025);
                        E.Run(M, "INSERT INTO sys_logins(name, password) VALUES (@a0, @a1)", name, Engine.Hash(Password(i + 2, e)));
                        break;
                    }
                // Only tables, views, databases and logins can be created; procedures, indexes,
                // functions and triggers fail here with error 50000.
                default: throw NotSupported("CREATE " + P.T(i).T);
            }
            E.SchemaChanged();
        }
        string Password(int i, int e)
        {
            int k = P.FindKw(i, e, "PASSWORD");
            if (k >= e || !P.Op(k + 1, "=") || P.T(k + 2).K != K.Str) throw Rw.Syntax(P.T(Math.Min(k, e)));
            return P.T(k + 2).T;
        }

        void Alter(int i, int e)
        {
            string name = P.T(i + 1).T;
            switch (P.U(i))
            {
                case "DATABASE":   // SET SINGLE_USER WITH ROLLBACK IMMEDIATE and the like: nothing to do
                    NeedAdmin("ALTER DATABASE");
                    if (E.DbName(name) == null) throw new SqlFailure("User does not have permission to alter database '" + name + "', the database does not exist, or the database is not in a state that allows access checks.", 5011);
                    break;
                case "LOGIN":
                    NeedAdmin("ALTER LOGIN");
                    if (!E.Exists("sys_logins", "name = @a0", name)) throw new SqlFailure("Cannot alter the login '" + name + "', because it does not exist or you do not have permission.", 15151);
                    // Only PASSWORD is applied; other ALTER LOGIN options, such as DISABLE or
                    // DEFAULT_DATABASE, are accepted without error and ignored.
                    if (P.FindKw(i + 2, e, "PASSWORD") < e) E.Run(M, "UPDATE sys_logins SET password = @a1 WHERE name = @a0", name, Engine.Hash(Password(i + 2, e)));
                    break;
                default: throw NotSupported("ALTER " + P.T(i).T);
            }
            E.SchemaChanged();
        }

        void Drop(int i, int e)
        {
            string u = P.U(i);
            foreach (var g in P.Split(i + 1, e))
            {
                var r = New();
                int k = g[0];
                // Only databases, tables and views can be dropped; DROP LOGIN, DROP INDEX and the
                // like fail with error 50000.
                if (u == "DATABASE") { NeedAdmin("DROP DATABASE"); E.DropDatabase(P.T(k).T); }
                else if (u == "TABLE" || u == "VIEW") { r.Name(ref k); NonQuery("DROP " + u + " " + Rw.Q(r.Last), r); }
                else throw NotSupported("DROP " + P.T(i).T);
            }
            E.SchemaChanged();
        }

        void CreateTable(int i)
        {
            var r = New();
            r.Name(ref i);
            string t = r.Last;
            if (!r.Op(i, "(")) throw Rw.Syntax(r.T(i));
            var items = r.Split(i + 1, r.Match(i));
            bool hasIdent = items.Any(g => r.FindKw(g[0], g[1], "IDENTITY") < g[1]);
            string ident = null, pk = null;
            var defs = new List<string>();
            var extra = new List<string>();
            // FOREIGN KEY, CHECK and INDEX items are skipped, so unlike in SQL Server these
            // constraints are never enforced.
            foreach (var g in items)
            {
                int a = g[0], b = g[1];
                if (r.U(a) == "CONSTRAINT") a += 2;
                string u = r.U(a);
                if (u == "PRIMARY" || u == "UNIQUE")
                {
                    int p = r.Find(a, b, k => r.Op(k, "("));
                    if (p >= b) throw Rw.Syntax(r.T(a));
                    string cols = string.Join(",", r.Split(p + 1, r.Match(p)).Select(x => Rw.Q(r.T(x[0]).T)));
                    if (u == "PRIMARY") pk = cols; else extra.Add("UNIQUE (" + cols + ")");
                }
                else if (u != "FOREIGN" && u != "CHECK" && u != "INDEX") defs.Add(Column(r, a, b, hasIdent, ref ident));
            }
            // In a table with an IDENTITY column, a PRIMARY KEY on another column becomes only
            // UNIQUE, because the IDENTITY column holds SQLite's primary key; in SQL Server it
            // stays the primary key.
            if (pk != null && ident == null) extra.Insert(0, "PRIMARY KEY (" + pk + ")");
            else if (pk != null && !pk.Equals(Rw.Q(ident), OIC)) extra.Add("UNIQUE (" + pk + ")");
            NonQuery("CREATE TABLE " + Rw.Q(t) + " (" + string.Join(", ", defs.Concat(extra)) + ")", r);
        }

        /// <summary>A column definition. The declared type is kept as tsql_&lt;T-SQL type&gt; (it tells the type of the
        /// column's values when read back, and SQLite derives the right affinity from it); IDENTITY becomes
        /// INTEGER PRIMARY KEY AUTOINCREMENT.</summary>
        string Column(Rw r, int a, int b, bool hasIdent, ref string ident)
        {
            string name = r.T(a).T;
            int i = a + 1;
            if (r.U(i) == "AS") throw NotSupported("A computed column");
            int ts = i++;
            if (r.Op(i, "(")) i = r.Match(i) + 1;
            string type = r.Text(ts, i).ToLowerInvariant().Replace("(max)", "");
            bool id = false, nn = false, pk = false, uq = false;
            string def = null;
            // A REFERENCES clause ends this loop, so it and anything after it in the column
            // definition, NOT NULL and DEFAULT included, are ignored.
            while (i < b)
            {
                string u = r.U(i);
                // The seed and increment of IDENTITY(seed, increment) are skipped, so ids start at
                // 1 and step by 1 whatever SQL Server would use.
                if (u == "IDENTITY") { id = true; if (r.Op(++i, "(")) i = r.Match(i) + 1; }
                else if (u == "NOT" && r.U(i + 1) == "NULL") { nn = true; i += 2; }
                else if (u == "CONSTRAINT" || u == "COLLATE") i += 2;
                else if (u == "DEFAULT")
                {
                    int s = ++i;
                    i = r.Op(i, "(") ? r.Match(i) + 1 : r.T(i).K == K.Word && r.Op(i + 1, "(") ? r.Match(i + 1) + 1 : r.Op(i, "-") || r.Op(i, "+") ? i + 2 : i + 1;
                    int x = s, y = i;
                    while (r.Op(x, "(") && r.Match(x) == y - 1) { x++; y--; }
                    def = y - x == 1 && r.T(x).K == K.Str && Fn.Fam(type) == 'd' ? Rw.Lit(Fn.Str(Fn.Conv(r.T(x).T, type, null, 0, false))) : r.Seq(s, i);
                }
                else if (u == "PRIMARY") { pk = true; i += 2; }
                else if (u == "UNIQUE") { uq = true; i++; }
                else if (u == "REFERENCES") break;
                else i = r.Skip(i);
            }
            if (id) { ident = name; return Rw.Q(name) + " INTEGER PRIMARY KEY AUTOINCREMENT"; }
            // String columns compare with SQLite's NOCASE, which folds only ASCII letters, so
            // case-insensitive matching of other letters can differ from SQL Server's collations.
            return Rw.Q(name) + " tsql_" + type + (nn ? " NOT NULL" : "") + (def != null ? " DEFAULT (" + def + ")" : "")
                + (pk ? (hasIdent ? " UNIQUE" : " PRIMARY KEY") : "") + (uq ? " UNIQUE" : "") + (Fn.Fam(type) == 's' ? " COLLATE NOCASE" : "");
        }

        void CreateView(int i, int e)
        {
            var r = New();
            r.Name(ref i);
            string v = r.Last;
            int k = r.FindKw(i, e, "AS");
            if (k >= e) throw Rw.Syntax(r.T(i));
            while (e > k && r.Op(e - 1, ";")) e--;
            string body = r.Seq(k + 1, e);
            if (r.Ps.Count > 0) throw new SqlFailure("A view cannot use variables or SCOPE_IDENTITY().", 50000);
            NonQuery("CREATE VIEW " + Rw.Q(v) + " AS " + body, r);
        }
    }
}
