// Stand-in for one Microsoft SQL Server connection: pre-login, login, SQL batches, RPC
// (sp_executesql), transaction manager requests; each statement runs on the SQLite database.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed partial class Session
{
    readonly TdsStream tds;
    readonly string database;
    SqliteConnection db;
    SqliteTransaction tx;
    long txId;
    string file;
    // The session whose open transaction has written (SQLite has one writer: see Target), and the savepoint of it that stands
    // for this session's own transaction, begun while the other's was open.
    static volatile Session holder;
    Session joined;
    string savepoint;
    bool wrote;
    static long savepoints;
    // SET NO_BROWSETABLE ON: result sets carry their base tables and key columns (TABNAME, COLINFO).
    bool browse;

    public Session(Stream stream, string database) { tds = new TdsStream(stream); this.database = database; }

    public void Run()
    {
        try
        {
            while (tds.Read(out byte type, out byte status) is byte[] msg)
            {
                // The pool's "reset connection" bit ends whatever the previous user left open.
                if ((status & 0x08) != 0 && (tx != null || joined != null)) End(false);
                switch (type)
                {
                    case TdsStream.PreLogin: PreLogin(); break;
                    case TdsStream.Login7: Login(msg); break;
                    case TdsStream.SqlBatch: Batch(msg); break;
                    case TdsStream.Rpc: Rpc(msg); break;
                    case TdsStream.TransactionManager: Transaction(msg); break;
                    case BulkLoad: Bulk(msg); break;
                    case TdsStream.Attention: { var w = new TokenWriter(); w.Done(0xFD, 0x20, 0); tds.Write(TdsStream.Reply, w.ToArray()); break; }
                    default: throw new NotSupportedException("TDS message type " + type);
                }
            }
        }
        catch (IOException) { }
        finally
        {
            if (db != null)
            {
                if (tx != null || joined != null) End(false);
                db.Dispose();
            }
        }
    }

    void PreLogin()
    {
        // VERSION, ENCRYPTION (2: not supported, so nothing is encrypted), INSTOPT, THREADID, MARS.
        var options = new (byte token, byte[] value)[] { (0, new byte[] { 13, 0, 0x0F, 0xA0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }) };
        var w = new TokenWriter();
        int offset = options.Length * 5 + 1;
        foreach (var (token, value) in options)
        {
            w.U8(token); w.U8(offset >> 8); w.U8(offset); w.U8(value.Length >> 8); w.U8(value.Length);
            offset += value.Length;
        }
        w.U8(0xFF);
        foreach (var (_, value) in options) w.Bytes(value);
        tds.Write(TdsStream.Reply, w.ToArray());
    }

    void Login(byte[] msg)
    {
        var r = new TokenReader(msg);
        r.Pos = 8;
        int packetSize = (int)r.U32();
        r.Pos = 68;
        int dbAt = r.U16(), dbLen = r.U16();
        r.Pos = dbAt;
        string catalog = dbLen > 0 ? r.Unicode(dbLen) : "CityInterface";

        // A database other than the stand-in's own (Initial Catalog) is a SQLite file of that name beside it, with the same catalog views.
        file = catalog.Equals("CityInterface", StringComparison.OrdinalIgnoreCase) ? database
            : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(database)), catalog + ".db");
        db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false, DefaultTimeout = 60 }.ToString());
        db.Open();
        TSql.AddFunctions(db);
        db.CreateFunction("db_name", () => catalog, true);
        if (file != database)
            using (var views = db.CreateCommand()) { views.CommandText = Program.CatalogViews; views.ExecuteNonQuery(); }

        var w = new TokenWriter();
        w.EnvChange(1, catalog, "master");
        w.EnvChange(7, Tds.Collation, Array.Empty<byte>());
        w.Sized(0xAD, x =>
        {
            x.U8(1);
            x.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            x.BVarChar("Microsoft SQL Server");
            x.Bytes(new byte[] { 13, 0, 0x0F, 0xA0 });
        });
        w.EnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), "4096");
        w.Done(0xFD, 0, 0);
        tds.Write(TdsStream.Reply, w.ToArray());
    }

    void Batch(byte[] msg)
    {
        var r = new TokenReader(msg);
        r.SkipAllHeaders();
        string sql = Encoding.Unicode.GetString(msg, r.Pos, msg.Length - r.Pos);
        var w = new TokenWriter();
        if (!BulkBatch(sql, w)) Execute(sql, new Dictionary<string, object>(), w, false);
        tds.Write(TdsStream.Reply, w.ToArray());
    }

    void Rpc(byte[] msg)
    {
        var r = new TokenReader(msg);
        r.SkipAllHeaders();
        int nameLen = r.U16();
        string proc = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "proc id") : r.Unicode(nameLen);
        r.U16();
        var w = new TokenWriter();
        try
        {
            var values = new List<(string name, object value)>();
            while (!r.End)
            {
                string name = r.BVarChar();
                r.U8();
                values.Add((name, r.TypedValue(out _)));
            }
            // A procedure of the schema's (CREATE PROCEDURE, kept in tsql_procedure): its body with the call's parameters.
            if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                string body = ProcedureBody(proc.Split('.').Last().Trim('[', ']'));
                if (body == null) throw new StandInException(2812, "Could not find stored procedure '" + proc + "'.");
                Execute(body, values.ToDictionary(v => v.name.ToLowerInvariant(), v => v.value), w, true);
            }
            else
            {
                var parameters = new Dictionary<string, object>();
                for (int i = 2; i < values.Count; i++) parameters[values[i].name.ToLowerInvariant()] = values[i].value;
                Execute((string)values[0].value, parameters, w, true);
            }
        }
        catch (Exception e) when (e is StandInException or NotSupportedException)
        {
            Log("rpc " + proc + ": " + e.Message);
            Error(w, e);
            w.Done(0xFE, TokenWriter.DoneError, 0);
        }
        tds.Write(TdsStream.Reply, w.ToArray());
    }

    string ProcedureBody(string name)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = "SELECT body FROM tsql_procedure WHERE name = $name";
        cmd.Transaction = tx;
        cmd.Parameters.AddWithValue("$name", name);
        try { return cmd.ExecuteScalar() as string; }
        catch (SqliteException) { return null; }
    }

    /// <summary>BEGIN (5), COMMIT (7), ROLLBACK (8) and SAVE (9) of SqlConnection.BeginTransaction and SqlTransaction. A transaction
    /// takes SQLite's write lock at its first write, as SQL Server takes its locks when it touches data: one begun and not yet
    /// written to does not hold up another connection's writes (302's hand-over begins one before the engine's own writes).</summary>
    void Transaction(byte[] msg)
    {
        var r = new TokenReader(msg);
        r.SkipAllHeaders();
        int request = r.U16();
        var w = new TokenWriter();
        var descriptor = BitConverter.GetBytes(txId);
        switch (request)
        {
            case 5:
                if (tx != null || joined != null) End(false);
                Begin();
                descriptor = BitConverter.GetBytes(++txId);
                w.EnvChange(8, descriptor, Array.Empty<byte>());
                break;
            case 7:
            case 8:
                {
                    string name = r.End ? "" : r.BVarChar();
                    if (request == 8 && name != "") { tx?.Rollback(name); break; }
                    End(request == 7);
                    w.EnvChange(request == 7 ? 9 : 10, Array.Empty<byte>(), descriptor);
                    break;
                }
            case 9:
                tx?.Save(r.BVarChar());
                break;
            default:
                w.Message(true, 8509, 16, "Transaction manager request " + request + " is not supported.");
                w.Done(0xFD, TokenWriter.DoneError, 0);
                tds.Write(TdsStream.Reply, w.ToArray());
                return;
        }
        w.Done(0xFD, 0, 0);
        tds.Write(TdsStream.Reply, w.ToArray());
    }

    /// <summary>Runs a batch statement by statement: a result set or a row count each, and at the first
    /// error an ERROR token. In an RPC (sp_executesql) the statements end with DONEINPROC and the call with DONEPROC.</summary>
    void Execute(string sql, Dictionary<string, object> parameters, TokenWriter w, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        List<Statement> statements;
        try
        {
            // A table-valued parameter: a temporary table of its type's columns with its rows, named in the SQL in its place.
            foreach (var p in parameters.Where(p => p.Value is TableValue).ToList())
            {
                string table = "[tsql_tvp_" + p.Key.TrimStart('@') + "]";
                TableParameter(table, (TableValue)p.Value);
                sql = Regex.Replace(sql, Regex.Escape(p.Key) + @"\b", table, RegexOptions.IgnoreCase);
                parameters.Remove(p.Key);
            }
            TSql.Linked = null;
            statements = TSql.Translate(sql);
            foreach (string linked in TSql.Linked ?? new()) Attach(linked);
        }
        catch (Exception e) { statements = null; Log("cannot translate: " + sql + " -- " + e.Message); Error(w, e as StandInException ?? new StandInException(102, "Incorrect syntax: " + e.Message)); }
        bool failed = statements == null || Run(statements, parameters, w, done, sql);
        if (rpc)
        {
            w.U8(0x79); w.I32(failed ? -6 : 0);
            w.Done(0xFE, failed ? TokenWriter.DoneError : 0, 0);
        }
        else w.Done(0xFD, failed ? TokenWriter.DoneError : 0, 0);
    }

    /// <summary>The session's cursors (DECLARE c CURSOR FOR query): each one's query, and once opened its rows and the next one's index.</summary>
    readonly Dictionary<string, (string Sql, List<object[]> Rows, int Next)> cursors = new();

    /// <summary>Runs translated statements in order (a WHILE's "loop n" goes back n statements to its test), ending at the first
    /// error; true when one failed.</summary>
    bool Run(List<Statement> statements, Dictionary<string, object> parameters, TokenWriter w, byte done, string sql)
    {
        for (int i = 0; i < statements.Count; i++)
        {
            var s = statements[i];
            try
            {
                if (s.When != null && !Exists(s.When, parameters)) { w.Done(done, TokenWriter.DoneMore, 0); continue; }
                if (s.Transaction != null && s.Transaction.StartsWith("loop ")) { i -= int.Parse(s.Transaction.Substring(5)) + 1; continue; }
                // EXEC (@text): the statements of the variable's SQL, run where it stands with the batch's variables.
                if (s.Transaction != null && s.Transaction.StartsWith("exec "))
                {
                    string text = Convert.ToString(parameters.TryGetValue(s.Transaction.Substring(5), out var v) ? v : null) ?? "";
                    List<Statement> inner;
                    try { TSql.Linked = null; inner = TSql.Translate(text); foreach (string linked in TSql.Linked ?? new()) Attach(linked); }
                    catch (Exception e) { throw new StandInException(102, "Incorrect syntax: " + e.Message); }
                    if (Run(inner, new Dictionary<string, object>(parameters), w, done, text)) return true;
                    continue;
                }
                if (s.Transaction != null && s.Transaction.StartsWith("call ")) { if (Call(s, parameters, w, done)) return true; continue; }
                if (s.Transaction != null && (s.Transaction.StartsWith("cursor ") || s.Transaction.StartsWith("open ") || s.Transaction.StartsWith("fetch ") ||
                    s.Transaction.StartsWith("close ") || s.Transaction.StartsWith("deallocate "))) { Cursor(s, parameters); w.Done(done, TokenWriter.DoneMore, 0); continue; }
                if (s.Transaction != null && s.Transaction.StartsWith("assign ")) { Assign(s, parameters); w.Done(done, TokenWriter.DoneMore, 0); continue; }
                if (s.Transaction != null && s.Transaction.StartsWith("rename ")) { Rename(s.Transaction.Substring(7), parameters); w.Done(done, TokenWriter.DoneMore, 0); continue; }
                if (s.Transaction != null && s.Transaction.StartsWith("selectinto ")) { w.Done(done, TokenWriter.DoneMore | TokenWriter.DoneCount, SelectInto(s.Transaction.Substring(11))); continue; }
                if (s.Transaction != null && s.Transaction.StartsWith("browse ")) { browse = s.Transaction == "browse on"; w.Done(done, TokenWriter.DoneMore, 0); continue; }
                if (s.Transaction != null && s.Transaction.StartsWith("unless ") && Exists(s.Transaction.Substring(7), parameters)) { w.Done(done, TokenWriter.DoneMore, 0); continue; }
                if (s.Transaction != null && s.Transaction.StartsWith("when ") && !Exists(s.Transaction.Substring(5), parameters)) { w.Done(done, TokenWriter.DoneMore, 0); continue; }
                if (s.Transaction != null && !s.Transaction.StartsWith("unless ") && !s.Transaction.StartsWith("when ")) { TextTransaction(s.Transaction); w.Done(done, TokenWriter.DoneMore, 0); continue; }
                var (owner, conn, t) = Target();
                lock (conn)
                {
                    // The other session ended its transaction meanwhile: the statement runs on the session's own.
                    if (owner != this && owner.tx != t) (owner, conn, t) = (this, db, tx);
                    using var cmd = conn.CreateCommand();
                    cmd.CommandText = IdentityColumnsLeftOut(s.Sql);
                    cmd.Transaction = t;
                    foreach (var p in parameters) cmd.Parameters.AddWithValue(p.Key, ForSqlite(YearAsDate(conn, t, s.Sql, p.Key, p.Value)));
                    SqliteDataReader reader;
                    try { reader = cmd.ExecuteReader(); }
                    catch (SqliteException e) when (e.SqliteExtendedErrorCode == 517 && owner == this && t != null && !wrote)
                    {
                        // The transaction read before another session's write was committed (SQLite's stale snapshot): it has
                        // written nothing, so it begins again, where SQL Server's reads (read committed) hold nothing.
                        t.Rollback();
                        t.Dispose();
                        tx = t = db.BeginTransaction(deferred: true);
                        cmd.Transaction = t;
                        reader = cmd.ExecuteReader();
                    }
                    catch (SqliteException e) when (e.Message.Contains("ambiguous column name: ")) { reader = JoinScoped(cmd, e); }
                    using var _ = reader;
                    if (reader.FieldCount > 0)
                    {
                        long rows = Results.Write(conn, s.Sql, reader, w, browse);
                        w.Done(done, TokenWriter.DoneMore | TokenWriter.DoneCount, rows);
                    }
                    else
                    {
                        while (reader.Read()) { }
                        // A table's CREATE, DROP or ALTER counts no rows (SQLite would give the connection's last insert, update or delete's).
                        int changed = Regex.IsMatch(s.Sql, @"^\s*(CREATE|DROP|ALTER)\s", RegexOptions.IgnoreCase) ? -1 : reader.RecordsAffected;
                        w.Done(done, TokenWriter.DoneMore | (changed >= 0 ? TokenWriter.DoneCount : 0), Math.Max(changed, 0));
                    }
                    // The session's own transaction has written: it holds SQLite's writer lock from now on (see Target).
                    if (owner == this && t != null && reader.FieldCount == 0) { wrote = true; holder = this; }
                }
            }
            catch (Exception e) when (e is SqliteException or InvalidOperationException or FormatException or StandInException)
            {
                Log("error: " + e.Message + "\n  T-SQL: " + sql + "\n  SQLite: " + s.Sql);
                Error(w, e);
                return true;
            }
        }
        return false;
    }

    /// <summary>A cursor's DECLARE (its query kept), OPEN (the query's rows read), FETCH (the next row's values into the variables,
    /// @@FETCH_STATUS 0, or -1 past the last row), CLOSE and DEALLOCATE.</summary>
    void Cursor(Statement s, Dictionary<string, object> parameters)
    {
        var part = s.Transaction.Split(' ');
        if (part[0] == "cursor") { cursors[part[1]] = (s.Sql, null, 0); parameters["@tsql_fetch_status"] = -1L; return; }
        if (!cursors.TryGetValue(part[1], out var c)) throw new StandInException(16916, "A cursor with the name '" + part[1] + "' does not exist.");
        if (part[0] == "deallocate") { cursors.Remove(part[1]); return; }
        if (part[0] == "close") { cursors[part[1]] = (c.Sql, null, 0); return; }
        if (part[0] == "open")
        {
            var rows = new List<object[]>();
            var (_, conn, t) = Target();
            lock (conn)
            {
                using var cmd = conn.CreateCommand();
                cmd.Transaction = t;
                cmd.CommandText = c.Sql;
                foreach (var p in parameters) cmd.Parameters.AddWithValue(p.Key, ForSqlite(p.Value));
                using var reader = cmd.ExecuteReader();
                while (reader.Read()) { var row = new object[reader.FieldCount]; reader.GetValues(row); rows.Add(row); }
            }
            cursors[part[1]] = (c.Sql, rows, 0);
            return;
        }
        if (c.Rows == null) throw new StandInException(16917, "Cursor is not open.");
        parameters["@tsql_fetch_status"] = c.Next < c.Rows.Count ? 0L : -1L;
        if (c.Next >= c.Rows.Count) return;
        var names = part.Length > 2 ? part[2].Split(',') : Array.Empty<string>();
        for (int i = 0; i < names.Length && i < c.Rows[c.Next].Length; i++) parameters[names[i]] = c.Rows[c.Next][i] is DBNull ? null : c.Rows[c.Next][i];
        cursors[part[1]] = (c.Sql, c.Rows, c.Next + 1);
    }

    /// <summary>EXEC proc [@p =] value [OUTPUT], ... in a batch: the procedure's body (tsql_procedure) run with its declared parameters
    /// (their defaults where the call gives none) and the call's values, its OUTPUT parameters' values then the caller's variables'.</summary>
    bool Call(Statement s, Dictionary<string, object> parameters, TokenWriter w, byte done)
    {
        var part = s.Transaction.Split(' ', 3);
        string body = null, declared = null;
        using (var cmd = db.CreateCommand())
        {
            cmd.CommandText = "SELECT body, params FROM tsql_procedure WHERE name = $name";
            cmd.Transaction = tx;
            cmd.Parameters.AddWithValue("$name", part[1]);
            using var r = cmd.ExecuteReader();
            if (r.Read()) { body = r.GetString(0); declared = r.IsDBNull(1) ? "" : r.GetString(1); }
        }
        if (body == null) throw new StandInException(2812, "Could not find stored procedure '" + part[1] + "'.");
        var formal = TSql.ProcedureParameters(declared);
        var scope = new Dictionary<string, object>();
        if (formal.Count > 0) Assign(new Statement(TSql.Translate("SELECT " + string.Join(", ", formal.Select(f => f.Default)))[0].Sql, "assign " + string.Join(",", formal.Select(f => f.Name))), scope);
        var args = part.Length > 2 && part[2] != "" ? part[2].Split(',') : Array.Empty<string>();
        if (args.Length > 0)
        {
            var values = new Dictionary<string, object>(parameters);
            Assign(new Statement(s.Sql, "assign " + string.Join(",", args.Select((_, i) => "@tsql_arg" + i))), values);
            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i].Split('>')[0];
                if (name == "" && i < formal.Count) name = formal[i].Name;
                if (!formal.Any(f => f.Name == name) && formal.Count > 0) throw new StandInException(8145, name + " is not a parameter for procedure " + part[1] + ".");
                scope[name] = values["@tsql_arg" + i];
            }
        }
        if (Run(TSql.Translate(body), scope, w, done, body)) return true;
        foreach (var a in args.Where(a => a.Contains('>')))
        {
            string name = a.Split('>')[0], variable = a.Split('>')[1];
            parameters[variable] = scope.TryGetValue(name == "" ? formal[Array.IndexOf(args, a)].Name : name, out var v) ? v : null;
        }
        return false;
    }

    /// <summary>A linked server's database (TSql.OtherDatabase): the SQLite file of that name beside the stand-in's own, attached once.</summary>
    void Attach(string name)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = "SELECT COUNT(*) FROM pragma_database_list WHERE name = $n COLLATE NOCASE";
        cmd.Parameters.AddWithValue("$n", name);
        if (Convert.ToInt32(cmd.ExecuteScalar()) > 0) return;
        cmd.CommandText = "ATTACH DATABASE $f AS [" + name.Replace("]", "]]") + "]";
        cmd.Parameters.AddWithValue("$f", Path.Combine(Path.GetDirectoryName(Path.GetFullPath(database)), name + ".db"));
        cmd.ExecuteNonQuery();
    }

    /// <summary>A bare name SQLite finds ambiguous in a join's ON (TSql.JoinScope): the statement again with the name of the
    /// table joined up to that ON that holds it, as SQL Server reads it; else the error stands.</summary>
    static SqliteDataReader JoinScoped(SqliteCommand cmd, SqliteException e)
    {
        for (int tries = 0; tries < 8; tries++)
        {
            var m = Regex.Match(e.Message, @"ambiguous column name: ([^'\s]+)");
            string sql = m.Success ? TSql.JoinScope(cmd.CommandText, m.Groups[1].Value, (table, column) =>
            {
                using var look = cmd.Connection.CreateCommand();
                look.Transaction = cmd.Transaction;
                look.CommandText = "SELECT (SELECT count(*) FROM sqlite_master WHERE type IN ('table', 'view') AND name = $t COLLATE NOCASE), " +
                                   "(SELECT count(*) FROM pragma_table_info($t) WHERE name = $c COLLATE NOCASE)";
                look.Parameters.AddWithValue("$t", table);
                look.Parameters.AddWithValue("$c", column);
                using var r = look.ExecuteReader();
                r.Read();
                return r.GetInt64(0) == 0 ? null : r.GetInt64(1) > 0;
            }) : null;
            if (sql == null) break;
            cmd.CommandText = sql;
            try { return cmd.ExecuteReader(); }
            catch (SqliteException next) when (next.Message.Contains("ambiguous column name: ")) { e = next; }
        }
        throw e;
    }

    /// <summary>sp_rename's two arguments (quoted names or @parameters): ALTER TABLE old RENAME TO new.</summary>
    void Rename(string arguments, Dictionary<string, object> parameters)
    {
        var names = arguments.Split(',').Select(a => a.Trim()).Select(a => !a.StartsWith("@") ? a.Trim('\'', '[', ']')
                : parameters.TryGetValue(a.ToLowerInvariant(), out var v) ? Convert.ToString(v) : throw new StandInException(137, "Must declare the scalar variable \"" + a + "\"."))
            .Select(n => "\"" + n.Replace("\"", "\"\"") + "\"").ToList();
        using var cmd = db.CreateCommand();
        cmd.CommandText = "ALTER TABLE " + names[0] + " RENAME TO " + names[1];
        cmd.Transaction = tx;
        cmd.ExecuteNonQuery();
    }

    /// <summary>A table-valued parameter's temporary table: the columns of its type (CREATE TYPE t AS TABLE, kept as the table
    /// tsql_type_t) and its rows.</summary>
    void TableParameter(string table, TableValue value)
    {
        var (_, conn, t) = Target();
        lock (conn)
        {
            using var cmd = conn.CreateCommand();
            cmd.Transaction = t;
            cmd.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = $t COLLATE NOCASE";
            cmd.Parameters.AddWithValue("$t", "tsql_type_" + value.TypeName);
            if ((long)cmd.ExecuteScalar() == 0) throw new StandInException(2715, "Cannot find data type " + value.TypeName + ".");
            cmd.Parameters.Clear();
            cmd.CommandText = "DROP TABLE IF EXISTS temp." + table + "; CREATE TEMP TABLE " + table + " AS SELECT * FROM [tsql_type_" + value.TypeName + "] WHERE 0";
            cmd.ExecuteNonQuery();
            foreach (var row in value.Rows)
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "INSERT INTO " + table + " VALUES (" + string.Join(", ", row.Select((_, i) => "$p" + i)) + ")";
                for (int i = 0; i < row.Length; i++) cmd.Parameters.AddWithValue("$p" + i, ForSqlite(row[i]));
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>DECLARE, SET and SELECT of variables (TSql: "assign @a,@b" with the SELECT of their values): the values of the
    /// query's last row, kept with the batch's parameters; a query without rows leaves them as they were.</summary>
    void Assign(Statement s, Dictionary<string, object> parameters)
    {
        var (_, conn, t) = Target();
        lock (conn)
        {
            using var cmd = conn.CreateCommand();
            cmd.Transaction = t;
            cmd.CommandText = s.Sql;
            foreach (var p in parameters) cmd.Parameters.AddWithValue(p.Key, ForSqlite(p.Value));
            var names = s.Transaction.Substring(7).Split(',');
            foreach (var n in names.Where(n => !parameters.ContainsKey(n))) parameters[n] = null;
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
                for (int i = 0; i < names.Length; i++) parameters[names[i]] = reader.IsDBNull(i) ? null : reader.GetValue(i);
        }
    }

    /// <summary>Whether the query finds a row (IF [NOT] EXISTS (query)).</summary>
    bool Exists(string sql, Dictionary<string, object> parameters)
    {
        using var cmd = db.CreateCommand();
        cmd.Transaction = tx;
        cmd.CommandText = sql;
        foreach (var p in parameters) cmd.Parameters.AddWithValue(p.Key, ForSqlite(p.Value));
        using var reader = cmd.ExecuteReader();
        return reader.Read();
    }

    /// <summary>SELECT * INTO target FROM source: a table of source's definition (its IDENTITY column too) named target, with source's rows.</summary>
    long SelectInto(string arguments)
    {
        var names = arguments.Split(',');
        using var cmd = db.CreateCommand();
        cmd.Transaction = tx;
        cmd.CommandText = "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = $t COLLATE NOCASE";
        cmd.Parameters.AddWithValue("$t", names[1]);
        string definition = cmd.ExecuteScalar() as string ?? throw new StandInException(208, "Invalid object name '" + names[1] + "'.");
        string target = "\"" + names[0].Replace("\"", "\"\"") + "\"";
        cmd.Parameters.Clear();
        cmd.CommandText = Regex.Replace(definition, @"^\s*CREATE\s+TABLE\s+(""[^""]+""|\[[^\]]+\]|[^\s(]+)", "CREATE TABLE " + target.Replace("$", "$$"), RegexOptions.IgnoreCase);
        cmd.ExecuteNonQuery();
        cmd.CommandText = "INSERT INTO " + target + " SELECT * FROM \"" + names[1].Replace("\"", "\"\"") + "\"";
        return cmd.ExecuteNonQuery();
    }

    /// <summary>INSERT [INTO] t VALUES (...) or INSERT [INTO] t SELECT ... without a column list: SQL Server leaves out
    /// t's IDENTITY column, SQLite fills every column, so the others are named (and INTO, which T-SQL may leave out).</summary>
    string IdentityColumnsLeftOut(string sql)
    {
        var m = Regex.Match(sql, @"^\s*INSERT\s+(INTO\s+)?(""[^""]+""|\[[^\]]+\]|[^\s(]+)\s+(VALUES\s*\(|SELECT\b)", RegexOptions.IgnoreCase);
        if (!m.Success) return sql;
        using var cmd = db.CreateCommand();
        cmd.Transaction = tx;
        cmd.CommandText = "SELECT p.name FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name = $t COLLATE NOCASE " +
                          "AND instr(upper(m.sql), 'AUTOINCREMENT') > 0 AND NOT (p.pk = 1 AND upper(p.type) = 'INTEGER') ORDER BY p.cid";
        cmd.Parameters.AddWithValue("$t", m.Groups[2].Value.Trim('"', '[', ']'));
        var columns = new List<string>();
        using (var reader = cmd.ExecuteReader())
            while (reader.Read()) columns.Add("\"" + reader.GetString(0) + "\"");
        if (columns.Count == 0) return m.Groups[1].Success ? sql : "INSERT INTO " + sql.Substring(m.Groups[2].Index);
        return "INSERT INTO " + m.Groups[2].Value + " (" + string.Join(", ", columns) + ") " + sql.Substring(m.Groups[3].Index);
    }

    /// <summary>BEGIN TRAN / COMMIT / ROLLBACK written in the SQL text.</summary>
    void TextTransaction(string verb)
    {
        if (verb == "begin") { if (tx == null && joined == null) Begin(); return; }
        if (verb.StartsWith("save ") || verb.StartsWith("rollback "))
        {
            var (_, conn, t) = Target();
            if (t == null) throw new StandInException(3903, "The " + verb.Split(' ')[0].ToUpperInvariant() + " TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            string name = "tsql_" + verb.Substring(verb.IndexOf(' ') + 1);
            lock (conn)
                if (verb.StartsWith("save ")) t.Save(name); else t.Rollback(name);
            return;
        }
        if (tx == null && joined == null) throw new StandInException(3902, "The " + verb.ToUpperInvariant() + " TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        End(verb == "commit");
    }

    /// <summary>
    /// The session's transaction begun: its own (SQLite's writer lock taken); or, while another session's is open on
    /// the same database, a savepoint of that one (see Target), which its commit releases and its rollback undoes.
    /// </summary>
    void Begin()
    {
        var h = holder;
        if (h != null && h != this && h.file == file)
            lock (h.db)
                if (h.tx != null && holder == h)
                {
                    savepoint = "session" + Interlocked.Increment(ref savepoints);
                    h.tx.Save(savepoint);
                    joined = h;
                    return;
                }
        // Deferred: SQLite's writer lock is taken by the first write, so a transaction that only reads (or is left
        // open) keeps no other session from writing, as SQL Server's row locks would not.
        tx = db.BeginTransaction(deferred: true);
        wrote = false;
    }

    void End(bool commit)
    {
        if (joined != null)
        {
            var h = joined;
            joined = null;
            lock (h.db)
                if (h.tx != null)
                    try
                    {
                        if (!commit) h.tx.Rollback(savepoint);
                        h.tx.Release(savepoint);
                    }
                    catch (SqliteException) { } // the other session's transaction ended first, and the savepoint with it
            return;
        }
        if (tx == null) return;
        lock (db)
        {
            if (commit) tx.Commit(); else tx.Rollback();
            tx.Dispose();
            tx = null;
            wrote = false;
            if (holder == this) holder = null;
        }
    }

    /// <summary>
    /// The connection and transaction a statement runs on: the session's own; or, when the session has no
    /// transaction and another session's open transaction has written to the same database, that session's. SQLite has
    /// one writer, so a statement of a second connection would wait for the transaction to end, where SQL Server
    /// lets it run beside it (other rows, other tables); the session holding the transaction may be waiting for
    /// this statement's client (a request that calls the workflow engine between its transaction's statements).
    /// The statement then sees the transaction's rows and ends with it; a transaction the session begins meanwhile is a
    /// savepoint of that one (Begin).
    /// </summary>
    (Session, SqliteConnection, SqliteTransaction) Target()
    {
        if (joined != null) return (joined, joined.db, joined.tx);
        var h = holder;
        if (tx == null && h != null && h != this && h.tx != null && h.file == file) return (h, h.db, h.tx);
        return (this, db, tx);
    }

    static readonly Regex YearBound = new(@"""?(\w+)""?\s*(?:<=|>=|<|>)\s*(@\w+)");

    /// <summary>A year alone compared with a datetime column ("任务开始时间 > @year", @year = '2017', 033's GetEquipTaskNum): SQL Server
    /// reads it as 1 January of that year, where SQLite would make the text a number against the column's numeric affinity; it is
    /// bound as that date.</summary>
    static object YearAsDate(SqliteConnection conn, SqliteTransaction t, string sql, string name, object value)
    {
        if (!(value is string s && s.Length == 4 && s.All(char.IsDigit))) return value;
        foreach (Match m in YearBound.Matches(sql))
        {
            if (!string.Equals(m.Groups[2].Value, name, StringComparison.OrdinalIgnoreCase)) continue;
            using var look = conn.CreateCommand();
            look.Transaction = t;
            look.CommandText = "SELECT count(*) FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table' AND p.name = $c COLLATE NOCASE AND lower(p.type) LIKE '%date%'";
            look.Parameters.AddWithValue("$c", m.Groups[1].Value);
            if (Convert.ToInt64(look.ExecuteScalar()) > 0) return s + "-01-01 00:00:00.000";
        }
        return value;
    }

    static object ForSqlite(object v) => v switch
    {
        null => DBNull.Value,
        DateTime t => t.ToString(TSql.DateFormat, CultureInfo.InvariantCulture),
        bool b => b ? 1L : 0L,
        decimal d => (double)d,
        Guid g => g.ToString().ToUpperInvariant(),
        byte or short or int => Convert.ToInt64(v),
        _ => v,
    };

    /// <summary>SQLite's messages for the commonest faults in SQL Server's words and numbers.</summary>
    static void Error(TokenWriter w, Exception e)
    {
        string text = e is SqliteException ? Regex.Replace(e.Message, @"^SQLite Error \d+: '(.*)'\.$", "$1", RegexOptions.Singleline) : e.Message;
        int number = (e as StandInException)?.Number ?? 50000;
        if (text.StartsWith("no such table: ")) { number = 208; text = "Invalid object name '" + text.Substring(15) + "'."; }
        else if (text.StartsWith("no such column: ")) { number = 207; text = "Invalid column name '" + text.Substring(16) + "'."; }
        else if (text.Contains("syntax error")) number = 102;
        else if (text.StartsWith("UNIQUE constraint failed")) number = 2627;
        w.Message(true, number, 16, text);
    }

    public static void Log(string line)
    {
        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + line);
    }
}

sealed class StandInException : Exception
{
    public int Number { get; }
    public StandInException(int number, string message) : base(message) { Number = number; }
}
