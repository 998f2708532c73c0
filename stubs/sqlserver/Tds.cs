// Stand-in for Microsoft SQL Server (see README): the TDS 7.4 protocol front that Mono's SqlClient talks to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    class TdsReader
    {
        public byte[] B; public int P;
        public TdsReader(byte[] b, int p) { B = b; P = p; }
        public bool End { get { return P >= B.Length; } }
        public int U8() { return B[P++]; }
        public int U16() { P += 2; return B[P - 2] | B[P - 1] << 8; }
        public int I32() { P += 4; return BitConverter.ToInt32(B, P - 4); }
        public long I64() { P += 8; return BitConverter.ToInt64(B, P - 8); }
        public byte[] Bytes(int n) { var r = new byte[n]; Buffer.BlockCopy(B, P, r, 0, n); P += n; return r; }
        public string UStr(int chars) { return Encoding.Unicode.GetString(Bytes(chars * 2)); }
    }

    class TdsWriter
    {
        public MemoryStream M = new MemoryStream();
        public void U8(int v) { M.WriteByte((byte)v); }
        public void U16(int v) { U8(v); U8(v >> 8); }
        public void I32(long v) { for (int i = 0; i < 4; i++) U8((int)(v >> 8 * i)); }
        public void I64(long v) { I32(v); I32(v >> 32); }
        public void Raw(byte[] b) { M.Write(b, 0, b.Length); }
        public void BStr(string s) { U8(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
        public void Token(int tok, Action<TdsWriter> body) { var w = new TdsWriter(); body(w); U8(tok); U16((int)w.M.Length); w.M.WriteTo(M); }
    }

    /// <summary>A column or output value on the wire. K: i=INTN(Size) b=BITN f=FLTN8 d=DECIMALN(38,Scale)
    /// s=NVARCHAR(4000) S=NVARCHAR(max) x=VARBINARY(max) t=DATETIME.</summary>
    class Col
    {
        /// <summary>
        /// This single collation is used for every string column, every string output parameter and
        /// the collation change sent at login. SQL Server instead reports each column's own
        /// collation.
        /// </summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General_CI_AS
        public string Name; public char K; public int Size, Scale;

        static bool Null(object v) { return v == null || v is DBNull; }
        static string Str(object v) { return v as string ?? Convert.ToString(v, CultureInfo.InvariantCulture); }

        /// <summary>
        /// Column types are taken from the CLR type, or else from the first non-null value. Only
        /// INTN, BITN, FLTN, DECIMALN(38), NVARCHAR, VARBINARY(max) and DATETIME are ever sent,
        /// whereas SQL Server sends each column's declared type, such as varchar or datetime2.
        /// </summary>
        public static Col For(string name, Type t, IEnumerable<object> vals)
        {
            var c = new Col { Name = name ?? "" };
            if (t == null || t == typeof(object) || t == typeof(DBNull))
                t = vals.Where(v => !Null(v)).Select(v => v.GetType()).FirstOrDefault() ?? typeof(string);
            if (t == typeof(int) || t == typeof(short) || t == typeof(byte)) { c.K = 'i'; c.Size = 4; }
            else if (t == typeof(long)) { c.K = 'i'; c.Size = 8; }
            else if (t == typeof(double) || t == typeof(float)) c.K = 'f';
            else if (t == typeof(decimal)) { c.K = 'd'; c.Scale = vals.Where(v => !Null(v)).Select(v => (decimal.GetBits(Convert.ToDecimal(v))[3] >> 16) & 0xFF).DefaultIfEmpty(0).Max(); }
            else if (t == typeof(bool)) c.K = 'b';
            else if (t == typeof(DateTime)) c.K = 't';
            else if (t == typeof(byte[])) c.K = 'x';
            else c.K = vals.Any(v => !Null(v) && Str(v).Length > 4000) ? 'S' : 's';
            return c;
        }

        public void TypeInfo(TdsWriter w)
        {
            switch (K)
            {
                case 'i': w.U8(0x26); w.U8(Size); break;
                case 'b': w.U8(0x68); w.U8(1); break;
                case 'f': w.U8(0x6D); w.U8(8); break;
                case 'd': w.U8(0x6A); w.U8(17); w.U8(38); w.U8(Scale); break;
                case 't': w.U8(0x6F); w.U8(8); break;
                case 'x': w.U8(0xA5); w.U16(0xFFFF); break;
                default: w.U8(0xE7); w.U16(K == 'S' ? 0xFFFF : 8000); w.Raw(Collation); break;
            }
        }

        public void Value(TdsWriter w, object v)
        {
            if (K == 'S' || K == 'x')
            {
                if (Null(v)) { w.I64(-1); return; }
                var b = K == 'x' ? v as byte[] ?? Encoding.UTF8.GetBytes(Str(v)) : Encoding.Unicode.GetBytes(Str(v));
                w.I64(b.Length);
                if (b.Length > 0) { w.I32(b.Length); w.Raw(b); }
                w.I32(0);
            }
            else if (Null(v)) { if (K == 's') w.U16(0xFFFF); else w.U8(0); }
            else switch (K)
            {
                case 'i': long x = Convert.ToInt64(v); w.U8(Size); for (int i = 0; i < Size; i++) w.U8((int)(x >> 8 * i)); break;
                case 'b': w.U8(1); w.U8(Convert.ToBoolean(v) ? 1 : 0); break;
                case 'f': w.U8(8); w.Raw(BitConverter.GetBytes(Convert.ToDouble(v))); break;
                case 'd':
                    int[] bits = decimal.GetBits(Math.Round(Convert.ToDecimal(v), Scale));
                    uint[] m = { (uint)bits[0], (uint)bits[1], (uint)bits[2], 0 };
                    for (int s = (bits[3] >> 16) & 0xFF; s < Scale; s++)
                    {
                        ulong c = 0;
                        for (int i = 0; i < 4; i++) { c += (ulong)m[i] * 10; m[i] = (uint)c; c >>= 32; }
                    }
                    w.U8(17); w.U8(bits[3] < 0 ? 0 : 1);
                    foreach (var u in m) w.I32(u);
                    break;
                case 't':
                    var d = Convert.ToDateTime(v);
                    int days = (d.Date - new DateTime(1900, 1, 1)).Days;
                    long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 0.00003);
                    if (ticks >= 25920000) { days++; ticks = 0; }
                    w.U8(8); w.I32(days); w.I32(ticks);
                    break;
                default: var sb = Encoding.Unicode.GetBytes(Str(v)); w.U16(sb.Length); w.Raw(sb); break;
            }
        }

        /// <summary>Reads one RPC parameter's TYPE_INFO and value; t is the CLR type it stands for.</summary>
        public static object Read(TdsReader r, out Type t)
        {
            // Only the parameter types tested in this method are decoded. Any other type, such as
            // xml, sql_variant or a table-valued parameter, fails here, whereas SQL Server accepts
            // them. Uniqueidentifier and time values come back as strings.
            int ty = r.U8(), len = 0, scale = 0;
            int fix = ty == 0x1F ? 0 : ty == 0x30 || ty == 0x32 ? 1 : ty == 0x34 ? 2 : ty == 0x38 || ty == 0x3B || ty == 0x7A || ty == 0x3A ? 4
                : ty == 0x7F || ty == 0x3E || ty == 0x3C || ty == 0x3D ? 8 : -1;
            byte[] d;
            if (fix >= 0)
            {
                d = r.Bytes(fix); len = fix;
                ty = ty == 0x1F ? 0x1F : ty == 0x32 ? 0x68 : ty == 0x3B || ty == 0x3E ? 0x6D : ty == 0x3C || ty == 0x7A ? 0x6E : ty == 0x3A || ty == 0x3D ? 0x6F : 0x26;
            }
            else if (ty == 0xA5 || ty == 0xA7 || ty == 0xAD || ty == 0xAF || ty == 0xE7 || ty == 0xEF)
            {
                len = r.U16();
                if (ty != 0xA5 && ty != 0xAD) r.Bytes(5);
                if (len == 0xFFFF)
                {
                    d = null;
                    if (r.I64() != -1)
                    {
                        var ms = new MemoryStream();
                        for (int n; (n = r.I32()) != 0; r.P += n) ms.Write(r.B, r.P, n);
                        d = ms.ToArray();
                    }
                }
                else { int n = r.U16(); d = n == 0xFFFF ? null : r.Bytes(n); }
            }
            else if (ty == 0x22 || ty == 0x23 || ty == 0x63)
            {
                r.I32();
                if (ty != 0x22) r.Bytes(5);
                int n = r.I32(); d = n == -1 ? null : r.Bytes(n);
            }
            else if (new[] { 0x24, 0x26, 0x68, 0x6D, 0x6E, 0x6F, 0x6A, 0x6C, 0x28, 0x29, 0x2A, 0x2B }.Contains(ty))
            {
                if (ty == 0x6A || ty == 0x6C) { len = r.U8(); r.U8(); scale = r.U8(); }
                else if (ty >= 0x29 && ty <= 0x2B) scale = r.U8();
                else if (ty != 0x28) len = r.U8();
                int n = r.U8(); d = n == 0 ? null : r.Bytes(n);
            }
            else throw new SqlFailure(string.Format("Parameter type 0x{0:X2} is not supported.", ty));

            t = ty == 0x26 ? (len == 8 ? typeof(long) : typeof(int)) : ty == 0x68 ? typeof(bool) : ty == 0x6D ? typeof(double)
                : ty == 0x6E || ty == 0x6A || ty == 0x6C ? typeof(decimal) : ty == 0x6F || ty == 0x28 || ty == 0x2A || ty == 0x2B ? typeof(DateTime)
                : ty == 0xA5 || ty == 0xAD || ty == 0x22 ? typeof(byte[]) : typeof(string);
            if (d == null || ty == 0x1F) return DBNull.Value;
            var day0 = new DateTime(1900, 1, 1);
            int k = d.Length;
            switch (ty)
            {
                case 0x26: return k == 1 ? (int)d[0] : k == 2 ? (int)BitConverter.ToInt16(d, 0) : k == 4 ? BitConverter.ToInt32(d, 0) : (object)BitConverter.ToInt64(d, 0);
                case 0x68: return d[0] != 0;
                case 0x6D: return k == 4 ? BitConverter.ToSingle(d, 0) : BitConverter.ToDouble(d, 0);
                case 0x6E: return (k == 4 ? BitConverter.ToInt32(d, 0) : (long)BitConverter.ToInt32(d, 0) << 32 | BitConverter.ToUInt32(d, 4)) / 10000m;
                case 0x6F:
                    return k == 4 ? day0.AddDays(BitConverter.ToUInt16(d, 0)).AddMinutes(BitConverter.ToUInt16(d, 2))
                        : day0.AddDays(BitConverter.ToInt32(d, 0)).AddMilliseconds((int)(BitConverter.ToUInt32(d, 4) / 0.3 + 0.5));
                case 0x24: return new Guid(d).ToString();
                case 0x6A: case 0x6C:
                    var p = new int[4];
                    for (int i = 1; i < k; i++) p[(i - 1) / 4] |= d[i] << 8 * ((i - 1) % 4);
                    if (p[3] == 0 && scale <= 28) return new decimal(p[0], p[1], p[2], d[0] == 0, (byte)scale);
                    double x = 0;
                    for (int i = k - 1; i >= 1; i--) x = x * 256 + d[i];
                    return (d[0] == 0 ? -x : x) / Math.Pow(10, scale);
                case 0x28: return Date(d, 0);
                case 0x29: return new TimeSpan(Time(d, k, scale)).ToString();
                case 0x2A: return Date(d, k - 3).AddTicks(Time(d, k - 3, scale));
                case 0x2B: return Date(d, k - 5).AddTicks(Time(d, k - 5, scale)).AddMinutes(BitConverter.ToInt16(d, k - 2));
                case 0xA5: case 0xAD: case 0x22: return d;
                case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(d);
            }
            try { return new UTF8Encoding(false, true).GetString(d); }
            catch (ArgumentException) { return Encoding.GetEncoding(1252).GetString(d); }
        }

        static DateTime Date(byte[] d, int o) { return new DateTime(1, 1, 1).AddDays(d[o] | d[o + 1] << 8 | d[o + 2] << 16); }
        static long Time(byte[] d, int n, int scale)
        {
            long v = 0;
            for (int i = n - 1; i >= 0; i--) v = v << 8 | d[i];
            for (; scale < 7; scale++) v *= 10;
            return v;
        }
    }

    class Prm { public string Name; public bool Out; public Type T; public object V; }

    /// <summary>One client connection: PRELOGIN, LOGIN7, then SQL batches, RPCs (sp_executesql) and attentions.</summary>
    public class TdsConnection
    {
        static int lastSpid = 50;
        readonly Engine engine; readonly TcpClient client; readonly Stream s;
        Session session; string loginDb;
        int packetSize = 4096, spid = Interlocked.Increment(ref lastSpid), packetId;

        public TdsConnection(Engine engine, TcpClient client) { this.engine = engine; this.client = client; s = client.GetStream(); }

        static Dictionary<string, object> Vars() { return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase); }

        public void Run()
        {
            try
            {
                int type, status; byte[] p;
                while ((p = Read(out type, out status)) != null)
                {
                    var w = new TdsWriter();
                    if (type == 0x12) { PreLogin(w); Send(w); continue; }
                    if (type == 0x10)
                    {
                        int ps = Login(p, w); Send(w);
                        if (ps == 0) break;
                        packetSize = ps;
                        continue;
                    }
                    if (session == null) break;
                    try
                    {
                        if ((status & 0x18) != 0)
                        {
                            session.Reset();
                            if (!string.Equals(session.Database, loginDb, StringComparison.OrdinalIgnoreCase)) session.Execute("USE [" + loginDb + "]", Vars());
                        }
                        // A type 6 packet (attention) is read only after the previous request has
                        // fully run, because each connection handles one packet at a time. Its
                        // acknowledgement therefore cancels nothing, whereas SQL Server stops the
                        // running batch.
                        if (type == 1) Batch(p, w);
                        else if (type == 3) Rpc(p, w);
                        else if (type == 6) Done(w, 0xFD, 0x20, 0, 0);
                        else throw new SqlFailure("Unsupported TDS packet type " + type + ".");
                    }
                    catch (Exception e) { w = new TdsWriter(); Error(w, e); Done(w, 0xFD, 2, 0, 0); }
                    var last = w.M.GetBuffer();
                    last[(int)w.M.Length - 12] &= 0xFE; // the final DONE/DONEPROC carries no DONE_MORE
                    Send(w);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("connection " + spid + ": " + e); }
            finally
            {
                if (session != null) try { session.Dispose(); } catch (Exception) { }
                client.Close();
            }
        }

        byte[] Read(out int type, out int status)
        {
            var ms = new MemoryStream(); var h = new byte[8];
            type = -1; status = 0;
            do
            {
                if (!Fill(h, 8)) return null;
                if (type < 0) type = h[0];
                status |= h[1];
                var b = new byte[(h[2] << 8 | h[3]) - 8];
                if (!Fill(b, b.Length)) return null;
                ms.Write(b, 0, b.Length);
            } while ((h[1] & 1) == 0);
            return ms.ToArray();
        }

        bool Fill(byte[] b, int n)
        {
            for (int o = 0, k; o < n; o += k) if ((k = s.Read(b, o, n - o)) <= 0) return false;
            return true;
        }

        void Send(TdsWriter w)
        {
            byte[] d = w.M.ToArray(); int max = packetSize - 8, off = 0;
            var o = new MemoryStream();
            do
            {
                int n = Math.Min(max, d.Length - off);
                o.Write(new byte[] { 4, (byte)(off + n == d.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(spid >> 8), (byte)spid, (byte)++packetId, 0 }, 0, 8);
                o.Write(d, off, n);
                off += n;
            } while (off < d.Length);
            o.WriteTo(s);
            s.Flush();
        }

        static void Done(TdsWriter w, int tok, int status, int cmd, long count) { w.U8(tok); w.U16(status); w.U16(cmd); w.I64(count); }
        static void Env(TdsWriter w, int type, string nv, string ov) { w.Token(0xE3, t => { t.U8(type); t.BStr(nv); t.BStr(ov); }); }
        static void EnvBin(TdsWriter w, int type, byte[] nv, byte[] ov) { w.Token(0xE3, t => { t.U8(type); t.U8(nv.Length); t.Raw(nv); t.U8(ov.Length); t.Raw(ov); }); }

        static void Error(TdsWriter w, Exception e, int number = 0, int cls = 16)
        {
            var f = e as SqlFailure;
            string msg = e.Message.Length > 4000 ? e.Message.Substring(0, 4000) : e.Message;
            number = number != 0 ? number : f != null ? f.Number : 50000;
            w.Token(0xAA, t =>
            {
                t.I32(number); t.U8(1); t.U8(cls);
                t.U16(msg.Length); t.Raw(Encoding.Unicode.GetBytes(msg));
                // The server name is fixed, the procedure name is empty and the line number is
                // always 1. SQL Server instead reports the procedure and the line in the batch
                // where the error arose.
                t.BStr("SQLSERVER"); t.BStr(""); t.I32(1);
            });
        }

        static int Headers(byte[] p) { int h = p.Length >= 4 ? BitConverter.ToInt32(p, 0) : 0; return h >= 4 && h <= p.Length ? h : 0; }

        /// <summary>
        /// Because encryption is declared unsupported, a client that requires encryption cannot
        /// connect, unlike SQL Server, which can negotiate TLS.
        /// </summary>
        static void PreLogin(TdsWriter w)
        {
            // VERSION 16.0.4200, ENCRYPTION = NOT_SUP, INSTOPT = 0, THREADID (empty), MARS = 0
            w.Raw(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF, 16, 0, 0x10, 0x68, 0, 0, 2, 0, 0 });
        }

        /// <summary>Returns the packet size asked for, 0 when the login failed.</summary>
        int Login(byte[] p, TdsWriter w)
        {
            Func<int, int> u16 = o => p[o] | p[o + 1] << 8;
            Func<int, string> str = o => Encoding.Unicode.GetString(p, u16(o), u16(o + 2) * 2);
            string user = str(40);
            var pw = new byte[u16(46) * 2];
            for (int i = 0; i < pw.Length; i++) { int b = p[u16(44) + i] ^ 0xA5; pw[i] = (byte)(b << 4 | b >> 4); }
            try
            {
                // Bit 0x80 of byte 25 is the integrated-security flag of LOGIN7, so Windows
                // authentication is always refused here, whereas SQL Server can accept it.
                if ((p[25] & 0x80) != 0 || !engine.CheckLogin(user, Encoding.Unicode.GetString(pw)))
                {
                    Error(w, new SqlFailure("Login failed for user '" + user + "'."), 18456, 14);
                    Done(w, 0xFD, 2, 0, 0);
                    return 0;
                }
                session = engine.Open(user, str(68));
            }
            catch (Exception e) { Error(w, e, 0, 14); Done(w, 0xFD, 2, 0, 0); return 0; }
            loginDb = session.Database;
            int ps = BitConverter.ToInt32(p, 8);
            if (ps < 512 || ps > 32767) ps = 4096;
            Env(w, 1, loginDb, "master");
            EnvBin(w, 7, Col.Collation, new byte[0]);
            // The LOGINACK always states TDS 7.4 and the same server version, whatever version the
            // client asked for, whereas SQL Server answers with the version both sides agree on.
            w.Token(0xAD, t => { t.U8(1); t.Raw(new byte[] { 0x74, 0, 0, 4 }); t.BStr("Microsoft SQL Server"); t.Raw(new byte[] { 16, 0, 0x10, 0x68 }); });
            Env(w, 4, ps.ToString(), "4096");
            Done(w, 0xFD, 0, 0, 0);
            return ps;
        }

        void Batch(byte[] p, TdsWriter w)
        {
            int h = Headers(p);
            if (Exec(w, Encoding.Unicode.GetString(p, h, p.Length - h), Vars(), 0xFD) == 0) Done(w, 0xFD, 0, 0, 0);
        }

        /// <summary>Runs one batch and writes its result sets and row counts, each ended by a DONE(MORE).</summary>
        int Exec(TdsWriter w, string sql, Dictionary<string, object> vars, int doneTok)
        {
            string db = session.Database;
            var results = session.Execute(sql, vars);
            if (session.Database != db) Env(w, 1, session.Database, db);
            foreach (var r in results)
            {
                var rs = r.Rows;
                if (rs != null && rs.Columns.Count > 0)
                {
                    var cols = rs.Columns.Select((n, i) => Col.For(n, i < rs.Types.Count ? rs.Types[i] : null, rs.Rows.Select(row => i < row.Length ? row[i] : null))).ToList();
                    w.U8(0x81); w.U16(cols.Count);
                    // Every column is sent with user type 0 and only the nullable flag set. The
                    // identity, computed or read-only flags that SQL Server would set therefore
                    // never appear.
                    foreach (var c in cols) { w.I32(0); w.U16(1); c.TypeInfo(w); w.BStr(c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name); }
                    foreach (var row in rs.Rows)
                    {
                        w.U8(0xD1);
                        for (int i = 0; i < cols.Count; i++) cols[i].Value(w, i < row.Length ? row[i] : null);
                    }
                    Done(w, doneTok, 0x11, 0xC1, rs.Rows.Count);
                }
                else if (r.RecordsAffected >= 0) Done(w, doneTok, 0x11, 0xC3, r.RecordsAffected);
                else Done(w, doneTok, 1, 0, 0);
            }
            return results.Count;
        }

        void Rpc(byte[] p, TdsWriter w)
        {
            var r = new TdsReader(p, Headers(p));
            while (!r.End)
            {
                int nl = r.U16();
                string proc = nl == 0xFFFF ? "#" + r.U16() : r.UStr(nl);
                r.U16();
                var ps = new List<Prm>();
                while (!r.End && r.B[r.P] < 0x80)
                {
                    var q = new Prm { Name = r.UStr(r.U8()), Out = (r.U8() & 1) != 0 };
                    q.V = Col.Read(r, out q.T);
                    if (q.Name.Length > 0 && q.Name[0] != '@') q.Name = "@" + q.Name;
                    ps.Add(q);
                }
                if (!r.End) r.P++; // batch separator between RPCs
                var sub = new TdsWriter();
                try { Proc(sub, proc, ps); }
                catch (Exception e) { sub = new TdsWriter(); Error(sub, e); Done(sub, 0xFE, 3, 0, 0); }
                sub.M.WriteTo(w.M);
            }
        }

        void Proc(TdsWriter w, string proc, List<Prm> ps)
        {
            int id = proc.StartsWith("#") ? int.Parse(proc.Substring(1)) : proc.ToLowerInvariant().EndsWith("sp_executesql") ? 10 : 0;
            // Only sp_executesql is served, whether called by name or by procedure ID 10. Stored
            // procedures and other system procedures such as sp_prepare fail here, whereas SQL
            // Server runs them.
            if (id != 10) throw new SqlFailure("RPC procedure " + proc + " is not supported.");
            string sql = (string)ps[0].V; int skip = Math.Min(2, ps.Count);
            var vars = Vars();
            foreach (var q in ps.Skip(skip)) vars[q.Name] = q.V;
            Exec(w, sql, vars, 0xFF);
            w.U8(0x79); w.I32(0);
            for (int i = 0; i < ps.Count; i++)
            {
                if (!ps[i].Out) continue;
                object v = null;
                if (i >= skip) vars.TryGetValue(ps[i].Name, out v);
                var c = Col.For(ps[i].Name, ps[i].T, new[] { v });
                w.U8(0xAC); w.U16(i); w.BStr(ps[i].Name); w.U8(1); w.I32(0); w.U16(1);
                c.TypeInfo(w); c.Value(w, v);
            }
            Done(w, 0xFE, 1, 0, 0);
        }

    }
}
