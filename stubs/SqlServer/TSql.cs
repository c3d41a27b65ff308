// Stand-in for Microsoft SQL Server's T-SQL dialect: turns the T-SQL the back end sends into
// SQLite statements (one per T-SQL statement), and adds the SQL Server functions SQLite lacks.
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

enum T { Space, Word, Quoted, Str, Num, Param, Op }

readonly record struct Tok(T Type, string Text)
{
    /// <summary>A word's or quoted name's bare text: [dbo] and dbo both give dbo.</summary>
    public string Name => Type == T.Quoted ? Text.Substring(1, Text.Length - 2) : Text;
    public bool Is(string word) => (Type == T.Word || Type == T.Quoted) && Name.Equals(word, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string op) => Type == T.Op && Text == op;
    public override string ToString() => Text;
}

/// <summary>One statement for SQLite, or a transaction verb the session handles itself; When, a query that must find a row for it to run (IF).</summary>
sealed record Statement(string Sql, string Transaction = null, string When = null);

static class TSql
{
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

    public static List<Tok> Tokenize(string sql)
    {
        var list = new List<Tok>();
        int i = 0, n = sql.Length;
        while (i < n)
        {
            char c = sql[i];
            int start = i;
            if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(sql[i])) i++; list.Add(new Tok(T.Space, " ")); continue; }
            if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; list.Add(new Tok(T.Space, " ")); continue; }
            if (c == '/' && i + 1 < n && sql[i + 1] == '*') { int e = sql.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; list.Add(new Tok(T.Space, " ")); continue; }
            if ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\'') { i++; start = i; c = '\''; }
            if (c == '\'' || c == '"' || c == '[')
            {
                char close = c == '[' ? ']' : c;
                i++;
                while (i < n && !(sql[i] == close && !(i + 1 < n && sql[i + 1] == close))) i += sql[i] == close ? 2 : 1;
                i = Math.Min(i + 1, n);
                list.Add(new Tok(c == '\'' ? T.Str : T.Quoted, sql.Substring(start, i - start)));
                continue;
            }
            if (c == '0' && i + 1 < n && (sql[i + 1] == 'x' || sql[i + 1] == 'X'))
            {
                i += 2;
                while (i < n && Uri.IsHexDigit(sql[i])) i++;
                list.Add(new Tok(T.Str, "X'" + sql.Substring(start + 2, i - start - 2) + "'"));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
            {
                while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+')) { i += 2; while (i < n && char.IsDigit(sql[i])) i++; }
                list.Add(new Tok(T.Num, sql.Substring(start, i - start)));
                // SQL Server ends a number at a letter ("PROJECTID = 1order by", 158's SQL): SQLite needs a space there.
                if (i < n && char.IsLetter(sql[i])) list.Add(new Tok(T.Space, " "));
                continue;
            }
            if (c == '@')
            {
                i++;
                if (i < n && sql[i] == '@') i++;
                while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$')) i++;
                list.Add(new Tok(T.Param, sql.Substring(start, i - start)));
                continue;
            }
            if (char.IsLetter(c) || c == '_' || c == '#')
            {
                while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$')) i++;
                list.Add(new Tok(T.Word, sql.Substring(start, i - start)));
                continue;
            }
            string two = i + 1 < n ? sql.Substring(i, 2) : "";
            if (two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "||") { list.Add(new Tok(T.Op, two)); i += 2; continue; }
            // SQL Server also takes a comparison with spaces inside it ("事件状态 < > '无效'", 310's doing box).
            if (c is '<' or '>' or '!')
            {
                int j = i + 1;
                while (j < n && char.IsWhiteSpace(sql[j])) j++;
                string spaced = j > i + 1 && j < n ? c + sql[j].ToString() : "";
                if (spaced is "<=" or ">=" or "<>" or "!=" or "!<" or "!>") { list.Add(new Tok(T.Op, spaced)); i = j + 1; continue; }
            }
            list.Add(new Tok(T.Op, c.ToString()));
            i++;
        }
        return list;
    }

    static string Join(IEnumerable<Tok> toks) => string.Concat(toks.Select(t => t.Text));

    /// <summary>Splits a batch into statements: at ';' and where a new statement starts right after
    /// "INSERT ... VALUES (...)" (e.g. "insert ... values (...) select @@identity").</summary>
    public static List<List<Tok>> Split(List<Tok> toks)
    {
        var result = new List<List<Tok>>();
        var cur = new List<Tok>();
        int depth = 0, block = 0;
        bool afterValues = false, dropped = false;
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.IsOp("(")) depth++;
            if (t.IsOp(")")) depth--;
            var first = cur.FirstOrDefault(x => x.Type != T.Space);
            // A ';' inside an IF's or WHILE's BEGIN ... END ends a statement of its block, not the IF or WHILE (025's arrival by day).
            if (depth == 0 && t.IsOp(";") && !(block > 0 && (first.Is("if") || first.Is("while")))) { result.Add(cur); cur = new(); afterValues = false; block = 0; dropped = false; continue; }
            // IF ... BEGIN ... END [ELSE BEGIN ... END]: after the block that ends it, a statement starts the next one; so does one
            // after IF ... DROP TABLE|TYPE t (072's alarm replay: no ';' between them). CASE ... END counts as a block.
            if (depth == 0 && (first.Is("if") || first.Is("while")) && t.Type == T.Word && block == 0 &&
                (Prev(cur).Is("end") && !t.Is("else") || dropped && StatementStarts.Any(t.Is)))
            { result.Add(cur); cur = new(); afterValues = false; dropped = false; }
            if (t.Is("case") || t.Is("begin") && !(Next(toks, i + 1) is int tr && (toks[tr].Is("tran") || toks[tr].Is("transaction")))) block++;
            if (t.Is("end") && block > 0) block--;
            if (depth == 0 && block == 0 && t.Is("drop") && cur.FirstOrDefault(x => x.Type != T.Space).Is("if")) dropped = true;
            if (depth == 0 && t.Is("values")) afterValues = true;
            // "SET IDENTITY_INSERT t ON insert ... select SCOPE_IDENTITY()SET IDENTITY_INSERT t OFF": a SET at the top of a
            // SELECT, and a statement after a SET option, start a new statement.
            var head = cur.Where(x => x.Type != T.Space).Take(2).ToList();
            if (depth == 0 && head.Count == 2 && (t.Is("set") && head[0].Is("select") ||
                head[0].Is("set") && head[1].Type == T.Word && (t.Is("insert") || t.Is("select") || t.Is("update") || t.Is("delete"))))
            { result.Add(cur); cur = new(); afterValues = false; }
            // "update t set ... where id='1'  insert into u ...  delete v where ...": T-SQL needs no ';' between statements;
            // at the top of an UPDATE, DELETE or SELECT, an INSERT, UPDATE or DELETE starts the next statement.
            // So does, at the top of an INSERT ... SELECT, one of those, and a MERGE or IF after any of them (072's alarm replay).
            if (depth == 0 && head.Count > 0 && (head[0].Is("update") || head[0].Is("delete") || head[0].Is("select") || head[0].Is("insert")) && t.Type == T.Word &&
                (t.Is("insert") || t.Is("update") || t.Is("delete") || t.Is("merge") || t.Is("if") || (t.Is("exec") || t.Is("execute")) && !head[0].Is("insert")))
            { result.Add(cur); cur = new(); afterValues = false; }
            // "CREATE TABLE t (...) ON [PRIMARY]  DELETE FROM u ...": after a table's definition a statement starts the next one (322's plan types).
            if (depth == 0 && head.Count == 2 && head[0].Is("create") && head[1].Is("table") && t.Type == T.Word && (Prev(cur).IsOp(")") || Prev(cur).Is("primary")) &&
                (t.Is("select") || t.Is("insert") || t.Is("update") || t.Is("delete") || t.Is("if") || t.Is("declare") || t.Is("create") || t.Is("alter") || t.Is("drop")))
            { result.Add(cur); cur = new(); afterValues = false; }
            // DECLARE @v ... and SET @v = ... (a batch's variables, 170's numbering): a DECLARE starts a new statement, and so does, after
            // either of them, another statement; so does SET @v after an UPDATE's own SET, an INSERT or a DELETE.
            if (depth == 0 && block == 0 && head.Count > 0 && t.Type == T.Word && (t.Is("declare") ||
                (head[0].Is("declare") || head[0].Is("set") && head.Count == 2 && head[1].Type == T.Param) && VariableStatementStarts.Any(t.Is) && !Prev(cur).Is("for") ||
                t.Is("set") && Next(toks, i + 1) is int sv && toks[sv].Type == T.Param && (head[0].Is("insert") || head[0].Is("delete") || head[0].Is("update") && cur.Any(x => x.Is("set")))))
            { result.Add(cur); cur = new(); afterValues = false; }
            // "EXEC msdb.dbo.sp_add_job @job_name = @jobname ... EXEC ...", "exec(@dropstr) SET ...", "OPEN c DECLARE ...", "CLOSE c DEALLOCATE c":
            // after an EXEC's procedure and arguments (constants and variables) and after a cursor's OPEN, FETCH, CLOSE or DEALLOCATE,
            // a statement starts the next one (322's plan types, which make a SQL Server Agent job).
            if (depth == 0 && block == 0 && head.Count > 0 && t.Type == T.Word && VariableStatementStarts.Concat(StatementStarts).Any(t.Is) && !Prev(cur).Is("else") &&
                (CursorVerbs.Any(head[0].Is) || cur.FindLastIndex(x => x.Is("exec") || x.Is("execute")) is int ex && ex >= 0 && cur.Skip(ex + 1).Any(x => x.Type != T.Space)))
            { result.Add(cur); cur = new(); afterValues = false; }
            if (depth == 0 && afterValues && t.Type == T.Word && cur.Count > 0 && Prev(cur).IsOp(")") &&
                (t.Is("select") || t.Is("insert") || t.Is("update") || t.Is("delete") || t.Is("set") || t.Is("declare") || t.Is("if") ||
                 t.Is("save") || t.Is("commit") || t.Is("rollback") || t.Is("begin")))
            {
                result.Add(cur); cur = new(); afterValues = false;
            }
            cur.Add(t);
        }
        result.Add(cur);
        return result.Where(s => s.Any(t => t.Type != T.Space)).ToList();
    }

    static Tok Prev(List<Tok> toks) => toks.LastOrDefault(t => t.Type != T.Space);

    /// <summary>Tokens written apart, but a function's name and its '(' (CHAR(10), which the arithmetic reads as a call) and a name's parts (msdb.dbo.t).</summary>
    static string Spaced(IEnumerable<Tok> toks)
    {
        var list = toks.ToList();
        return string.Concat(list.Select((t, k) => (k > 0 && !(t.IsOp("(") && list[k - 1].Type is T.Word or T.Quoted) && !t.IsOp(".") && !list[k - 1].IsOp(".") ? " " : "") + t.Text));
    }

    /// <summary>The statements of IF's branch: a BEGIN ... END block's inside, and after it the ELSE's (its block's inside), or null.</summary>
    static List<Tok> Unwrap(List<Tok> toks, out List<Tok> otherwise)
    {
        otherwise = null;
        int b = toks.FindIndex(t => t.Type != T.Space);
        if (b < 0 || !toks[b].Is("begin")) return toks;
        int e = b, block = 0;
        for (; e < toks.Count; e++)
        {
            if (toks[e].Is("begin") || toks[e].Is("case")) block++;
            else if (toks[e].Is("end") && --block == 0) break;
        }
        if (Next(toks, e + 1) is int el && toks[el].Is("else")) otherwise = Unwrap(toks.Skip(el + 1).ToList(), out _);
        return toks.GetRange(b + 1, Math.Max(0, Math.Min(e, toks.Count) - b - 1));
    }
    static readonly string[] StatementStarts = { "create", "if", "insert", "update", "delete", "merge", "select", "drop", "alter" };
    static readonly string[] VariableStatementStarts = { "select", "insert", "update", "delete", "merge", "set", "if", "exec", "execute", "commit", "rollback", "while", "open", "fetch", "close", "deallocate" };
    static readonly string[] CursorVerbs = { "open", "fetch", "close", "deallocate" };
    static int conditions;

    /// <summary>Translates one batch; null statements are T-SQL the stand-in can leave out (SET options, USE, PRINT).</summary>
    public static List<Statement> Translate(string batch)
    {
        var result = new List<Statement>();
        var textPointers = new Dictionary<string, List<Tok>>();
        var statements = Split(Tokenize(batch));
        foreach (var stmt in statements)
        {
            var words = stmt.Where(t => t.Type != T.Space).ToList();
            var first = words[0];
            var second = words.Count > 1 ? words[1] : default;
            // SET NO_BROWSETABLE ON|OFF (SqlClient's CommandBehavior.KeyInfo, as SqlCommandBuilder reads a table's key): the session sends the base tables' information.
            if (first.Is("set") && second.Is("no_browsetable") && words.Count > 2) { result.Add(new Statement(null, "browse " + words[2].Name.ToLowerInvariant())); continue; }
            if (first.Is("set") && second.Type == T.Word || first.Is("use") || first.Is("print")) continue;
            if (first.Is("begin") && (second.Is("tran") || second.Is("transaction")))
            {
                result.Add(new Statement(null, "begin"));
                // "BEGIN TRANSACTION insert into ...": without a ';', the statement after it.
                if (words.Count > 2 && words[2].Type == T.Word && new[] { "insert", "update", "delete", "select", "set", "declare", "if", "exec", "execute", "save", "commit", "rollback" }.Any(k => words[2].Is(k)))
                    result.AddRange(Translate(Join(stmt.Skip(Enumerable.Range(0, stmt.Count).Where(k => stmt[k].Type != T.Space).ElementAt(2)))));
                continue;
            }
            if (first.Is("commit")) { result.Add(new Statement(null, "commit")); continue; }
            // SAVE TRAN name and ROLLBACK TRAN name: a savepoint of the transaction, and back to it.
            if (first.Is("save") && (second.Is("tran") || second.Is("transaction")) && words.Count > 2) { result.Add(new Statement(null, "save " + words[2].Name)); continue; }
            if (first.Is("rollback") && (second.Is("tran") || second.Is("transaction")) && words.Count > 2) { result.Add(new Statement(null, "rollback " + words[2].Name)); continue; }
            if (first.Is("rollback")) { result.Add(new Statement(null, "rollback")); continue; }
            // IF @@ERROR <> 0 <statement>: the stand-in ends the batch at a failed statement, so @@ERROR is 0 here.
            if (first.Is("if") && second.Type == T.Param && second.Text.Equals("@@error", StringComparison.OrdinalIgnoreCase)) continue;
            // A text pointer (DECLARE @p binary(16); SELECT @p = TEXTPTR(col) FROM t WHERE ...) and
            // UPDATETEXT t.col @p NULL 0 @data, which appends the data to the text, become
            // UPDATE t SET col = IFNULL(col, '') || @data WHERE ... (other offsets and lengths are not taken).
            if (first.Is("declare") && words.Count > 3 && words[2].Is("binary")) continue;
            if (first.Is("select") && words.Count > 4 && words[1].Type == T.Param && words[2].IsOp("=") && words[3].Is("textptr"))
            {
                textPointers[words[1].Name.ToLowerInvariant()] = words;
                continue;
            }
            if (first.Is("updatetext"))
            {
                int ptr = words.FindIndex(t => t.Type == T.Param);
                if (ptr < 0 || !textPointers.TryGetValue(words[ptr].Name.ToLowerInvariant(), out var pointer) || !words[ptr + 1].Is("null") || words[ptr + 2].Text != "0")
                    throw new NotSupportedException("UPDATETEXT " + Join(stmt));
                var column = pointer.GetRange(5, Close(pointer, 4) - 5);
                int from = pointer.FindIndex(t => t.Is("from"));
                var update = new[] { W("UPDATE") }.Concat(words.GetRange(1, ptr - 1).TakeWhile(t => !t.IsOp(".")))
                    .Concat(new[] { W("SET") }).Concat(column).Append(new Tok(T.Op, "=")).Append(W("IFNULL")).Append(new Tok(T.Op, "("))
                    .Concat(column).Concat(Tokenize(", '') ||")).Concat(words.Skip(ptr + 3))
                    .Concat(pointer.Skip(from + 2)).ToList();
                result.AddRange(Translate(string.Join(" ", update.Select(t => t.Text))));
                continue;
            }
            // IF OBJECT_ID('t'[, 'U']) IS NOT NULL [BEGIN] DROP TABLE t [END], and IS NULL [BEGIN] CREATE TABLE t ... [END]:
            // DROP TABLE IF EXISTS t and CREATE TABLE IF NOT EXISTS t ... (018's work tables).
            if (first.Is("if") && second.Is("object_id") && words.Count > 3 && words[2].IsOp("("))
            {
                var at = Enumerable.Range(0, stmt.Count).Where(k => stmt[k].Type != T.Space).ToList();
                int close = words.FindIndex(3, x => x.IsOp(")"));
                bool exists = close > 0 && close + 3 < words.Count && words[close + 1].Is("is") && words[close + 2].Is("not");
                int from = close + (exists ? 4 : 3), to = words.Count - 1;
                if (from < words.Count && words[from].Is("begin")) from++;
                if (words[to].Is("end")) to--;
                if (close < 0 || !words[from - 1 - (words[from - 1].Is("begin") ? 1 : 0)].Is("null") || to - from < 2 || !words[from + 1].Is("table") ||
                    !(exists ? words[from].Is("drop") : words[from].Is("create")))
                    throw new NotSupportedException("IF " + Join(stmt));
                result.AddRange(Translate(words[from].Text + " TABLE" + (exists ? " IF EXISTS " : " IF NOT EXISTS ") + Join(stmt.Skip(at[from + 2]).Take(at[to] - at[from + 2] + 1))));
                continue;
            }
            // IF [NOT] EXISTS (query) DROP TABLE t: whether t is there is what such a check asks before dropping it, so DROP TABLE IF EXISTS t
            // (322's plan types, checked in sysobjects).
            if (first.Is("if") && (second.Is("exists") || second.Is("not") && words.Count > 2 && words[2].Is("exists")))
            {
                int open = stmt.FindIndex(x => x.IsOp("("));
                int close = open < 0 ? -1 : Close(stmt, open);
                var then = close < 0 ? new List<Tok>() : stmt.Skip(close + 1).Where(x => x.Type != T.Space).ToList();
                // BEGIN ... END [ELSE [BEGIN] ... [END]]: the block's statements, and the ELSE's.
                List<Tok> body = Unwrap(stmt.Skip(close + 1).ToList(), out var otherwise);
                then = body.Where(x => x.Type != T.Space).ToList();
                // IF EXISTS (SELECT * FROM sys.types WHERE name = 't') DROP TYPE t: the table type's definition dropped if it is there.
                if (!second.Is("not") && otherwise == null && then.Count == 3 && then[0].Is("drop") && then[1].Is("type"))
                {
                    result.Add(new Statement("DROP TABLE IF EXISTS [tsql_type_" + then[2].Name + "]"));
                    continue;
                }
                // Any other IF [NOT] EXISTS (query) ... [ELSE ...]: each statement of the block run when the query finds a row (unless it
                // does, with NOT), each of the ELSE's in the other case (072's alarm replay, by whether SensorLimitValue is there).
                if (!(then.Count > 2 && (then[0].Is("drop") && then[1].Is("table") || then[0].Is("alter") && then[1].Is("table"))) || otherwise != null)
                {
                    var query = Translate(Join(stmt.Skip(open + 1).Take(close - open - 1)));
                    if (query.Count != 1 || query[0].Sql == null) throw new NotSupportedException("IF EXISTS " + Join(stmt));
                    foreach (var (part, found) in new[] { (body, !second.Is("not")), (otherwise ?? new List<Tok>(), second.Is("not")) })
                        foreach (var st in part.Any(x => x.Type != T.Space) ? Translate(Join(part)) : new List<Statement>())
                            result.Add(st.Transaction == null ? new Statement(st.Sql, (found ? "when " : "unless ") + query[0].Sql)
                                : st with { When = "SELECT 1 WHERE " + (found ? "" : "NOT ") + "EXISTS (" + query[0].Sql + ")" + (st.When == null ? "" : " AND EXISTS (" + st.When + ")") });
                    continue;
                }
                // IF NOT EXISTS (query) ALTER TABLE t ADD c type (302's ColExistAndInsert, asking syscolumns): the ALTER, run unless the query finds a row.
                if (second.Is("not") && then.Count > 3 && then[0].Is("alter") && then[1].Is("table"))
                {
                    var query = Translate(Join(stmt.Skip(open + 1).Take(close - open - 1)));
                    var alter = Translate(Join(stmt.Skip(stmt.IndexOf(then[0]))));
                    if (query.Count != 1 || alter.Count != 1 || query[0].Sql == null || alter[0].Sql == null) throw new NotSupportedException("IF NOT EXISTS " + Join(stmt));
                    result.Add(new Statement(alter[0].Sql, "unless " + query[0].Sql));
                    continue;
                }
                if (second.Is("not") || then.Count < 3 || !then[0].Is("drop") || !then[1].Is("table"))
                    throw new NotSupportedException("IF EXISTS " + Join(stmt));
                result.AddRange(Translate("DROP TABLE IF EXISTS " + Join(then.Skip(2))));
                continue;
            }
            // IF condition statement|BEGIN ... END [ELSE ...] (170's numbering: IF @sumError = 0 BEGIN COMMIT ... END ELSE BEGIN ROLLBACK ... END):
            // the condition is taken once into a variable of its own, and each statement of a branch runs when it holds (or not, for the ELSE).
            // WHILE condition statement|BEGIN ... END: the same, and after the branch a jump back to the condition's test while it holds (Session.Run).
            if (first.Is("if") || first.Is("while"))
            {
                int at = 1, depth = 0, start = result.Count;
                for (; at < words.Count && !(depth == 0 && (words[at].Is("begin") || VariableStatementStarts.Concat(StatementStarts).Any(words[at].Is) || words[at].Is("declare"))); at++)
                    depth += words[at].IsOp("(") ? 1 : words[at].IsOp(")") ? -1 : 0;
                if (at == 1 || at == words.Count) throw new NotSupportedException("IF " + Join(stmt));
                string flag = "@tsql_if" + Interlocked.Increment(ref conditions);
                result.AddRange(Translate("SET " + flag + " = CASE WHEN " + Spaced(words.Skip(1).Take(at - 1)) + " THEN 1 ELSE 0 END"));
                var branch = Unwrap(stmt.Skip(stmt.IndexOf(words[at])).ToList(), out var otherwise);
                if (first.Is("while")) otherwise = null;
                else if (otherwise == null && !words[at].Is("begin"))
                {
                    int block = 0, el = -1;
                    for (int k = 0; k < branch.Count && el < 0; k++)
                        if (branch[k].Is("case") || branch[k].Is("begin")) block++;
                        else if (branch[k].Is("end")) block--;
                        else if (block == 0 && branch[k].Is("else")) el = k;
                    if (el > 0) { otherwise = branch.Skip(el + 1).ToList(); branch = branch.Take(el).ToList(); }
                }
                foreach (var (part, holds) in new[] { (branch, "1"), (otherwise ?? new List<Tok>(), "0") })
                    foreach (var st in part.Any(x => x.Type != T.Space) ? Translate(Join(part)) : new List<Statement>())
                        result.Add(st with { When = "SELECT 1 WHERE " + flag + " = " + holds + (st.When == null ? "" : " AND EXISTS (" + st.When + ")") });
                if (first.Is("while")) result.Add(new Statement(null, "loop " + (result.Count - start), "SELECT 1 WHERE " + flag + " = 1"));
                continue;
            }
            // DECLARE c CURSOR FOR query, OPEN c, FETCH [NEXT] [FROM] c INTO @a, ..., CLOSE c, DEALLOCATE c: a cursor of the session's over the
            // query's rows, read when it is opened; each FETCH assigns the next row's values and sets @@FETCH_STATUS (0, or -1 past the last).
            if (first.Is("declare") && second.Type != T.Param && words.FindIndex(x => x.Is("cursor")) is int cu && cu > 0 && words.FindIndex(cu, x => x.Is("for")) is int f && f > 0)
            {
                var query = Translate(Join(stmt.Skip(stmt.IndexOf(words[f]) + 1)));
                if (query.Count != 1 || query[0].Sql == null) throw new NotSupportedException("DECLARE CURSOR " + Join(stmt));
                result.Add(new Statement(query[0].Sql, "cursor " + second.Name.ToLowerInvariant()));
                continue;
            }
            if (CursorVerbs.Any(first.Is) && words.Count > 1)
            {
                int into = words.FindIndex(x => x.Is("into")), name = (into < 0 ? words.Count : into) - 1;
                result.Add(new Statement(null, first.Text.ToLowerInvariant() + " " + words[name].Name.ToLowerInvariant() +
                    (into < 0 ? "" : " " + string.Join(",", words.Skip(into + 1).Where(x => x.Type == T.Param).Select(x => x.Text.ToLowerInvariant())))));
                continue;
            }
            // DROP PROCEDURE name: the procedure's definition (CREATE PROCEDURE) gone.
            if (first.Is("drop") && (second.Is("procedure") || second.Is("proc")) && words.Count > 2)
            {
                result.Add(new Statement("DELETE FROM tsql_procedure WHERE name = '" + words[^1].Name.Replace("'", "''") + "'"));
                continue;
            }
            // DECLARE @a type [= expr], ..., SET @a = expr and SELECT @a = expr, ... [FROM ...]: the batch's variables, kept by the session
            // with its parameters (Session.Assign): the SELECT of the expressions, its last row's values assigned (a DECLARE without one: NULL).
            if (first.Is("declare") && second.Type == T.Param || first.Is("set") && second.Type == T.Param ||
                first.Is("select") && second.Type == T.Param && words.Count > 2 && words[2].IsOp("=") && !second.Text.StartsWith("@@"))
            {
                int from = words.Count, depth = 0;
                for (int k = 1; k < words.Count && from == words.Count; k++)
                    if (words[k].IsOp("(")) depth++;
                    else if (words[k].IsOp(")")) depth--;
                    else if (depth == 0 && first.Is("select") && (words[k].Is("from") || words[k].Is("where") || words[k].Is("order") || words[k].Is("group"))) from = k;
                var items = Args(words.Take(from).Prepend(new Tok(T.Op, "(")).Append(new Tok(T.Op, ")")).ToList(), 1, from + 1);
                if (items.Any(x => x[0].Type != T.Param || first.Is("declare") && x.Any(y => y.Is("table") || y.Is("cursor")))) throw new NotSupportedException("variables " + Join(stmt));
                var values = items.Select(x => x.FindIndex(y => y.IsOp("=")) is int eq && eq > 0 ? Spaced(x.Skip(eq + 1)) : "NULL");
                var query = Translate("SELECT " + string.Join(", ", values) + " " + Spaced(words.Skip(from)));
                if (query.Count != 1 || query[0].Sql == null) throw new NotSupportedException("variables " + Join(stmt));
                result.Add(new Statement(query[0].Sql, "assign " + string.Join(",", items.Select(x => x[0].Text.ToLowerInvariant()))));
                continue;
            }
            // CREATE TYPE t AS TABLE (columns) and DROP TYPE t: a table type, kept as the empty table tsql_type_t, whose columns a
            // table-valued parameter of the type takes (Session.TableParameter).
            if ((first.Is("create") || first.Is("drop")) && second.Is("type") && words.Count > 2)
            {
                int at = words.FindIndex(x => x.Is("as"));
                string type = (at > 0 ? words[at - 1] : words[^1]).Name;
                if (first.Is("drop")) { result.Add(new Statement("DROP TABLE [tsql_type_" + type + "]")); continue; }
                if (at < 0 || at + 1 >= words.Count || !words[at + 1].Is("table")) throw new NotSupportedException("CREATE TYPE " + Join(stmt));
                result.AddRange(Translate("CREATE TABLE [tsql_type_" + type + "] " + Join(stmt.Skip(stmt.IndexOf(words[at + 1]) + 1))));
                continue;
            }
            // SELECT list INTO t FROM ...: SQLite's CREATE TABLE t AS SELECT list FROM ...; SELECT * INTO t FROM s copies s's definition,
            // with its IDENTITY column, and its rows, as SQL Server does (Session.SelectInto; 322's plan types made from a base type's table).
            if (first.Is("select"))
            {
                int into = -1, depth = 0;
                for (int k = 0; k < stmt.Count && into < 0; k++)
                {
                    if (stmt[k].IsOp("(")) depth++;
                    else if (stmt[k].IsOp(")")) depth--;
                    else if (depth == 0 && stmt[k].Is("from")) break;
                    else if (depth == 0 && stmt[k].Is("into")) into = k;
                }
                if (into > 0 && Next(stmt, into + 1) is int target)
                {
                    var list = stmt.Take(into).Where(x => x.Type != T.Space).Skip(1).ToList();
                    var rest = stmt.Skip(target + 1).Where(x => x.Type != T.Space).ToList();
                    if (list.Count == 1 && list[0].IsOp("*") && rest.Count == 2 && rest[0].Is("from"))
                        result.Add(new Statement(null, "selectinto " + stmt[target].Name + "," + rest[1].Name));
                    else
                        result.AddRange(Translate("CREATE TABLE " + stmt[target].Text + " AS " + Join(stmt.Take(into)) + " " + Join(stmt.Skip(target + 1))));
                    continue;
                }
            }
            // MERGE: an UPDATE ... FROM and an INSERT ... SELECT ... WHERE NOT EXISTS (see Merge).
            if (first.Is("merge")) { foreach (var part in Merge(stmt)) result.AddRange(Translate(Join(part))); continue; }
            // CREATE PROCEDURE name @p type, ... AS <statements>: the body is kept in tsql_procedure
            // (name, T-SQL body) and run with the caller's parameters when an RPC names the procedure.
            if ((first.Is("create") || first.Is("alter")) && (second.Is("procedure") || second.Is("proc")))
            {
                int at = stmt.IndexOf(second) + 1;
                string name = null;
                for (; at < stmt.Count && !stmt[at].Is("as"); at++)
                    if (name == null && (stmt[at].Type == T.Word || stmt[at].Type == T.Quoted) && !(at + 1 < stmt.Count && stmt[at + 1].IsOp("."))) name = stmt[at].Name;
                result.Add(new Statement("CREATE TABLE IF NOT EXISTS tsql_procedure (name TEXT PRIMARY KEY COLLATE NOCASE, body TEXT, params TEXT)"));
                var head = stmt.Skip(stmt.IndexOf(second) + 1).Take(at - stmt.IndexOf(second) - 1).ToList();
                int p0 = head.FindIndex(x => x.Type == T.Param), last = head.FindLastIndex(x => x.Type != T.Space);
                // name @p type, ... or name (@p type, ...)
                string declared = p0 < 0 ? "" : Join(head.GetRange(p0, last - p0 + (head.Take(p0).Any(x => x.IsOp("(")) ? 0 : 1))).Trim();
                // As in T-SQL, the body runs to the end of the batch (GO): the statements after the first are the procedure's too.
                string body = string.Join(";\n", new[] { Join(stmt.Skip(at + 1)).Trim() }.Concat(statements.Skip(statements.IndexOf(stmt) + 1).Select(s => Join(s).Trim())));
                result.Add(new Statement("INSERT OR REPLACE INTO tsql_procedure (name, body, params) VALUES ('" + name.Replace("'", "''") + "', '" + body.Replace("'", "''") + "', '" + declared.Replace("'", "''") + "')"));
                break;
            }
            // CREATE FUNCTION name(@p type, ...) RETURNS type AS BEGIN <IF/ELSE and RETURN> END: a scalar function of the
            // schema, kept (UserFunctions) as one CASE expression of its parameters, which its calls are replaced by.
            if ((first.Is("create") || first.Is("alter")) && second.Is("function"))
            {
                var all = words.Concat(statements.Skip(statements.IndexOf(stmt) + 1).SelectMany(x => new[] { new Tok(T.Op, ";") }.Concat(x.Where(t => t.Type != T.Space)))).ToList();
                int open = all.FindIndex(t => t.IsOp("("));
                string name = all[open - 1].Name;
                var parameters = Args(all, open, Close(all, open)).Select(a => a.First(t => t.Type == T.Param).Text).ToList();
                int begin = all.FindIndex(Close(all, open), t => t.Is("begin"));
                int end = all.FindLastIndex(t => t.Is("end"));
                int at = begin + 1;
                UserFunctions[name] = (parameters, FunctionCase(FunctionBlock(all.GetRange(0, end), ref at)));
                break;
            }
            // EXEC (@text): the SQL that a procedure's parameter holds, translated and run in its place by the session (Session.Execute).
            if ((first.Is("exec") || first.Is("execute")) && second.IsOp("(") && words.Count == 4 && words[2].Type == T.Param && words[3].IsOp(")")) { result.Add(new Statement(null, "exec " + words[2].Text.ToLowerInvariant())); continue; }
            // EXEC sp_addlinkedserver, sp_addlinkedsrvlogin, sp_dropserver: a linked server's databases are the stand-in's (Names).
            if ((first.Is("exec") || first.Is("execute")) && (second.Is("sp_addlinkedserver") || second.Is("sp_addlinkedsrvlogin") || second.Is("sp_dropserver"))) continue;
            // EXEC sp_rename old, new (names or @parameters): a table renamed by the session (Session.Rename), with the call's values.
            if ((first.Is("exec") || first.Is("execute")) && second.Is("sp_rename")) { result.Add(new Statement(null, "rename " + Join(stmt.SkipWhile(t => !t.Is("sp_rename")).Skip(1)).Trim())); continue; }
            // EXEC [db.owner.]name [@p =] value [OUTPUT], ...: a procedure of tsql_procedure (msdb's too: Program.Agent) run by the session
            // (Session.Call) with the arguments' values (the SELECT of them), its OUTPUT parameters' values given back to the caller's variables.
            if ((first.Is("exec") || first.Is("execute")) && second.Type is T.Word or T.Quoted)
            {
                int at = 1;
                while (at + 1 < words.Count && words[at + 1].IsOp(".")) at += words[at + 2].IsOp(".") ? 1 : 2;
                var args = at + 1 < words.Count ? Args(words.Skip(at + 1).Prepend(new Tok(T.Op, "(")).Append(new Tok(T.Op, ")")).ToList(), 0, words.Count - at) : new();
                var names = new List<string>();
                var values = new List<string>();
                foreach (var a in args)
                {
                    bool named = a.Count > 2 && a[0].Type == T.Param && a[1].IsOp("="), output = a[^1].Is("output") || a[^1].Is("out");
                    var value = a.Skip(named ? 2 : 0).Take(a.Count - (named ? 2 : 0) - (output ? 1 : 0)).ToList();
                    // 0x1, a number written in hex, which the tokenizer reads as a binary.
                    values.Add(value.Count == 1 && value[0].Type == T.Str && value[0].Text.StartsWith("X'") ? long.Parse(value[0].Text[2..^1], NumberStyles.HexNumber).ToString(CultureInfo.InvariantCulture) : Join(value));
                    names.Add((named ? a[0].Text.ToLowerInvariant() : "") + (output ? ">" + Join(value).Trim().ToLowerInvariant() : ""));
                }
                var select = values.Count == 0 ? null : Translate("SELECT " + string.Join(", ", values));
                result.Add(new Statement(select?[0].Sql, "call " + words[at].Name + " " + string.Join(",", names)));
                continue;
            }
            // ALTER TABLE t ADD a ..., b ...: SQLite adds one column a statement.
            int add = stmt.FindIndex(x => x.Is("add"));
            if (first.Is("alter") && second.Is("table") && add > 0 && Next(stmt, add + 1) is int col && !stmt[col].Is("constraint"))
            {
                var columns = Args(stmt.Take(add + 1).Append(new Tok(T.Op, "(")).Concat(stmt.Skip(add + 1)).Append(new Tok(T.Op, ")")).ToList(), add + 1, stmt.Count + 1);
                if (columns.Count > 1)
                {
                    foreach (var column in columns) result.AddRange(Translate(Join(stmt.Take(add + 1)) + " " + Join(column)));
                    continue;
                }
            }
            // ALTER TABLE t ADD CONSTRAINT n DEFAULT (expr) FOR c: SQLite gives no column a default afterwards, so a trigger
            // fills c with the expression where an insert leaves it empty (064's case manager's feedback tables).
            int wadd = words.FindIndex(x => x.Is("add")), wdef = words.FindIndex(x => x.Is("default")), wfor = words.FindLastIndex(x => x.Is("for"));
            if (first.Is("alter") && second.Is("table") && wadd > 2 && wadd + 1 < words.Count && words[wadd + 1].Is("constraint") && wdef > wadd && wfor > wdef && wfor + 1 < words.Count)
            {
                string table = words[wadd - 1].Name, column = words[wfor + 1].Name;
                string expr = Join(Functions(words.GetRange(wdef + 1, wfor - wdef - 1)));
                result.Add(new Statement($"CREATE TRIGGER [tsql_df_{table}_{column}] AFTER INSERT ON [{table}] FOR EACH ROW WHEN NEW.[{column}] IS NULL " +
                    $"BEGIN UPDATE [{table}] SET [{column}] = {expr} WHERE rowid = NEW.rowid; END"));
                continue;
            }
            // ALTER TABLE t ALTER COLUMN c type: SQLite keeps any value in any column, so the column stays as it is.
            if (first.Is("alter") && words.Where((x, k) => x.Is("alter") && k > 0 && k + 1 < words.Count && words[k + 1].Is("column")).Any()) continue;
            var toks = stmt;
            // INSERT t (cols) ...: T-SQL's INTO is optional, SQLite's is not (INSERT OPENQUERY(...) is OpenQuery's).
            if (first.Is("insert") && !second.Is("into") && !second.Is("openquery")) toks = Tokenize("INSERT INTO").Concat(stmt.SkipWhile(t => !t.Is("insert")).Skip(1)).ToList();
            // CREATE TABLE #t: a session's temporary table (SQLite's TEMP table is its connection's).
            if (first.Is("create") && second.Is("table") && words.Count > 2 && words[2].Text.StartsWith("#")) toks = Tokenize("CREATE TEMP TABLE").Concat(stmt.SkipWhile(t => !t.Is("table")).Skip(1)).ToList();
            if (first.Is("truncate") && second.Is("table")) toks = Tokenize("DELETE FROM").Concat(stmt.SkipWhile(t => !t.Is("table")).Skip(1)).ToList();
            // DELETE table WHERE ...: T-SQL's FROM is optional, SQLite's is not.
            if (first.Is("delete") && !second.Is("from") && !(words.Count > 2 && words[2].Is("from"))) toks = Tokenize("DELETE FROM").Concat(stmt.SkipWhile(t => !t.Is("delete")).Skip(1)).ToList();
            // DELETE alias FROM t alias JOIN ... WHERE ...: SQLite deletes from a table alone, so the rows are those the
            // joined query picks (015's archive).
            if (first.Is("delete") && !second.Is("from") && words.Count > 3 && words[2].Is("from"))
                toks = Tokenize("DELETE FROM " + words[3].Text + " WHERE rowid IN (SELECT " + second.Text + ".rowid FROM").Concat(stmt.SkipWhile(t => !t.Is("from")).Skip(1)).Append(new Tok(T.Op, ")")).ToList();
            // INSERT INTO t (cols) (SELECT ...): SQL Server takes the SELECT in parentheses, SQLite does not (302's case optimization).
            if (first.Is("insert")) toks = InsertSelectParentheses(toks);
            toks = OpenQuery(toks);
            toks = Names(toks);
            toks = UserFunctionCalls(toks);
            toks = DateLiterals(toks);
            toks = TrailingSpaces(toks);
            toks = BitLiterals(toks);
            toks = NumberStringsInLists(toks);
            toks = JoinHints(toks);
            if (first.Is("update")) toks = UpdateFrom(UpdateSelf(toks));
            toks = ForXmlPath(toks);
            toks = XmlNodes(toks);
            toks = Geometry(toks);
            toks = Functions(toks);
            if ((first.Is("create") || first.Is("alter")) && words.Any(t => t.Is("table"))) toks = TableDefinition(toks);
            if (first.Is("create") && words.Any(t => t.Is("index"))) toks = IndexDefinition(toks);
            toks = OrderByNames(toks);
            toks = UnionParentheses(toks);
            toks = Top(toks);
            toks = SelectAliases(toks);
            toks = OffsetFetch(toks);
            toks = RowNumber(toks);
            toks = Arithmetic(toks, 0, toks.Count);
            result.Add(new Statement(Join(toks).Trim()));
            // CREATE TABLE t (c bigint IDENTITY ...): c is noted in tsql_bigint_identity, so that it reads as bigint (Program.CatalogViews, Results).
            int id = words.FindIndex(x => x.Is("identity"));
            if (first.Is("create") && second.Is("table") && id > 1 && words[id - 1].Is("bigint"))
            {
                var named = Names(stmt).Where(x => x.Type != T.Space).ToList();
                result.Add(new Statement("INSERT INTO tsql_bigint_identity (tbl, col) VALUES ('" + named[2].Name.Replace("'", "''") + "', '" + words[id - 2].Name.Replace("'", "''") + "')"));
            }
        }
        return result;
    }

    /// <summary>A procedure's parameters as CREATE PROCEDURE declares them (@p type [= default] [OUTPUT], ...): name, default (NULL where none) and whether it is an output.</summary>
    public static List<(string Name, string Default, bool Output)> ProcedureParameters(string declared)
    {
        var toks = Tokenize("(" + declared + ")").Where(t => t.Type != T.Space).ToList();
        return declared.Trim() == "" ? new() : Args(toks, 0, toks.Count - 1).Select(a =>
        {
            int eq = a.FindIndex(x => x.IsOp("="));
            int end = a.FindIndex(x => x.Is("output") || x.Is("out") || x.Is("readonly"));
            return (a[0].Text.ToLowerInvariant(), eq < 0 ? "NULL" : Join(a.Skip(eq + 1).Take((end < 0 ? a.Count : end) - eq - 1).Select(x => new Tok(x.Type, x.Text + " "))), end >= 0 && !a[end].Is("readonly"));
        }).ToList();
    }

    /// <summary>The schema's scalar functions: their parameters and their body as one expression.</summary>
    static readonly Dictionary<string, (List<string> Params, List<Tok> Body)> UserFunctions = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>A function body's statement: RETURN expr (Return), IF cond stmt [ELSE stmt] (Cond, Then, Else), or BEGIN ... END (Block).</summary>
    sealed record FunctionStatement(List<Tok> Return = null, List<Tok> Cond = null, FunctionStatement Then = null, FunctionStatement Else = null, List<FunctionStatement> Block = null);

    /// <summary>The statements from toks[at] to the END that closes them (or the end), at skipped past it.</summary>
    static List<FunctionStatement> FunctionBlock(List<Tok> toks, ref int at)
    {
        var list = new List<FunctionStatement>();
        while (at < toks.Count && !toks[at].Is("end"))
        {
            if (toks[at].IsOp(";")) { at++; continue; }
            list.Add(FunctionStatementAt(toks, ref at));
        }
        at++;
        return list;
    }

    static FunctionStatement FunctionStatementAt(List<Tok> toks, ref int at)
    {
        if (toks[at].Is("begin")) { at++; return new FunctionStatement(Block: FunctionBlock(toks, ref at)); }
        bool isIf = toks[at].Is("if");
        at++;
        var expr = new List<Tok>();
        for (int depth = 0; at < toks.Count; at++)
        {
            var t = toks[at];
            if (t.IsOp("(")) depth++;
            if (t.IsOp(")")) depth--;
            if (depth == 0 && (t.IsOp(";") || t.Is("begin") || t.Is("end") || t.Is("else") || t.Is("if") || t.Is("return"))) break;
            expr.Add(t);
        }
        if (!isIf) return new FunctionStatement(Return: expr);
        var then = FunctionStatementAt(toks, ref at);
        while (at < toks.Count && toks[at].IsOp(";")) at++;
        FunctionStatement otherwise = null;
        if (at < toks.Count && toks[at].Is("else")) { at++; otherwise = FunctionStatementAt(toks, ref at); }
        return new FunctionStatement(Cond: expr, Then: then, Else: otherwise);
    }

    /// <summary>Statements run in turn as one expression: the first RETURN reached, an IF as CASE WHEN cond THEN
    /// (its branch and what follows) ELSE (what follows) END, NULL at the end.</summary>
    static List<Tok> FunctionCase(List<FunctionStatement> list)
    {
        if (list.Count == 0) return Tokenize("NULL");
        var first = list[0];
        var rest = list.Skip(1).ToList();
        if (first.Return != null) return Tokenize("(").Concat(first.Return).Concat(Tokenize(")")).ToList();
        if (first.Block != null) return FunctionCase(first.Block.Concat(rest).ToList());
        var otherwise = first.Else == null ? rest : new[] { first.Else }.Concat(rest).ToList();
        return Tokenize("(CASE WHEN ").Concat(first.Cond).Concat(Tokenize(" THEN ")).Concat(FunctionCase(new[] { first.Then }.Concat(rest).ToList()))
            .Concat(Tokenize(" ELSE ")).Concat(FunctionCase(otherwise)).Concat(Tokenize(" END)")).ToList();
    }

    /// <summary>Calls of the schema's functions replaced by their body, each parameter by the call's argument.</summary>
    static List<Tok> UserFunctionCalls(List<Tok> toks)
    {
        if (UserFunctions.Count == 0) return toks;
        var r = new List<Tok>();
        for (int i = 0; i < toks.Count; i++)
        {
            if (toks[i].Type == T.Word && UserFunctions.TryGetValue(toks[i].Text, out var f) && Next(toks, i + 1) is int open && toks[open].IsOp("("))
            {
                int close = Close(toks, open);
                var args = Args(toks, open, close).Select(UserFunctionCalls).ToList();
                r.AddRange(f.Body.SelectMany(t =>
                {
                    int k = t.Type == T.Param ? f.Params.FindIndex(p => p.Equals(t.Text, StringComparison.OrdinalIgnoreCase)) : -1;
                    return k < 0 ? new[] { t, new Tok(T.Space, " ") } : Tokenize("(").Concat(k < args.Count ? args[k] : Tokenize("NULL")).Concat(Tokenize(") "));
                }));
                i = close;
                continue;
            }
            r.Add(toks[i]);
        }
        return r;
    }

    /// <summary>CREATE [UNIQUE] [NON]CLUSTERED INDEX i ON t (cols) [INCLUDE (cols)] [WITH (...)] [ON [PRIMARY]]: SQLite's
    /// CREATE INDEX takes the name, table and key columns alone.</summary>
    static List<Tok> IndexDefinition(List<Tok> toks)
    {
        var r = new List<Tok>();
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.Is("clustered") || t.Is("nonclustered")) continue;
            if ((t.Is("include") || t.Is("with")) && Next(toks, i + 1) is int o && toks[o].IsOp("(")) { i = Close(toks, o); continue; }
            if (t.Is("on") && Next(toks, i + 1) is int fg && toks[fg].Is("primary")) { i = fg; continue; }
            r.Add(t);
        }
        return r;
    }

    /// <summary>MERGE [INTO] t [AS] a USING (select ...)|table [AS] b ON cond WHEN MATCHED THEN UPDATE SET a.x=...
    /// / WHEN NOT MATCHED [BY TARGET] THEN INSERT (cols) VALUES (vals), in either order, becomes
    /// UPDATE t AS a SET x=... FROM src AS b WHERE cond, then INSERT INTO t (cols) SELECT vals FROM src AS b
    /// WHERE NOT EXISTS (SELECT 1 FROM t AS a WHERE cond): the update first, so that rows the insert adds are not updated;
    /// WHEN NOT MATCHED BY SOURCE THEN DELETE last, as DELETE FROM t AS a WHERE NOT EXISTS (SELECT 1 FROM src AS b WHERE cond).</summary>
    static List<List<Tok>> Merge(List<Tok> stmt)
    {
        var s = stmt.Where(t => t.Type != T.Space).ToList();
        int i = 1;
        if (s[i].Is("into")) i++;
        var target = new List<Tok> { s[i++] };
        while (s[i].IsOp(".")) { target.Add(s[i]); target.Add(s[i + 1]); i += 2; }
        if (s[i].Is("as")) i++;
        Tok a = s[i].Is("using") ? target[^1] : s[i++];
        i++; // USING
        List<Tok> src;
        if (s[i].IsOp("(")) { int c = Close(s, i); src = s.GetRange(i, c - i + 1); i = c + 1; }
        else { src = new List<Tok> { s[i++] }; while (s[i].IsOp(".")) { src.Add(s[i]); src.Add(s[i + 1]); i += 2; } }
        if (s[i].Is("as")) i++;
        Tok b = s[i++];
        // USING (SELECT ...) AS b(c1, c2, ...): SQLite has no column list on a subquery's alias, so the
        // source becomes (WITH b(c1, c2, ...) AS (SELECT ...) SELECT * FROM b).
        if (s[i].IsOp("("))
        {
            int c = Close(s, i);
            src = new List<Tok> { new Tok(T.Op, "("), W("WITH"), b }.Concat(s.GetRange(i, c - i + 1)).Append(W("AS"))
                .Concat(src).Concat(new[] { W("SELECT"), new Tok(T.Op, "*"), W("FROM"), b, new Tok(T.Op, ")") }).ToList();
            i = c + 1;
        }
        i++; // ON
        int depth = 0;
        var clauses = new List<List<Tok>> { new() };
        for (; i < s.Count; i++)
        {
            if (s[i].IsOp("(")) depth++;
            if (s[i].IsOp(")")) depth--;
            if (depth == 0 && s[i].Is("when")) clauses.Add(new());
            clauses[^1].Add(s[i]);
        }
        var cond = clauses[0];
        var sp = new Tok(T.Space, " ");
        List<Tok> Spaced(IEnumerable<Tok> toks)
        {
            var r = new List<Tok>();
            // A function's name, LEFT and RIGHT too, stays next to its '(' (abs(CHECKSUM(NEWID())) % n: an operand of the arithmetic, see Operand).
            foreach (var t in toks) { if (r.Count > 0 && !t.IsOp(".") && !r[^1].IsOp(".") && !(t.IsOp("(") && r[^1].Type == T.Word && (!Keywords.Contains(r[^1].Text) || r[^1].Is("left") || r[^1].Is("right")))) r.Add(sp); r.Add(t); }
            return r;
        }
        var update = new List<Tok>();
        var insert = new List<Tok>();
        var delete = new List<Tok>();
        foreach (var c in clauses.Skip(1))
        {
            int then = c.FindIndex(t => t.Is("then"));
            var body = c.Skip(then + 1).ToList();
            if (c[1].Is("matched") && body[0].Is("update"))
            {
                var sets = Args(new[] { new Tok(T.Op, "(") }.Concat(body.Skip(2)).Append(new Tok(T.Op, ")")).ToList(), 0, body.Count - 1);
                var set = sets.Select(x => x.Count > 2 && x[0].Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase) && x[1].IsOp(".") ? x.Skip(2).ToList() : x);
                update = Spaced(new[] { W("UPDATE") }.Concat(target).Concat(new[] { W("AS"), a, W("SET") })
                    .Concat(set.SelectMany((x, k) => (k > 0 ? new[] { new Tok(T.Op, ",") } : new Tok[0]).Concat(x)))
                    .Concat(new[] { W("FROM") }).Concat(src).Concat(new[] { W("AS"), b, W("WHERE") }).Concat(cond));
            }
            else if (c[1].Is("not") && body[0].Is("insert"))
            {
                int values = body.FindIndex(t => t.Is("values"));
                int close = Close(body, values + 1);
                insert = Spaced(new[] { W("INSERT"), W("INTO") }.Concat(target).Concat(body.GetRange(1, values - 1)).Append(W("SELECT"))
                    .Concat(body.GetRange(values + 2, close - values - 2)).Append(W("FROM")).Concat(src).Concat(new[] { W("AS"), b })
                    .Concat(new[] { W("WHERE"), W("NOT"), W("EXISTS"), new Tok(T.Op, "("), W("SELECT"), new Tok(T.Num, "1"), W("FROM") })
                    .Concat(target).Concat(new[] { W("AS"), a, W("WHERE") }).Concat(cond).Append(new Tok(T.Op, ")")));
            }
            else if (c[1].Is("not") && c.Any(t => t.Is("source")) && body[0].Is("delete"))
            {
                // WHEN NOT MATCHED BY SOURCE AND extra THEN DELETE: only the target rows that also meet extra.
                int by = c.FindIndex(t => t.Is("source")) + 1;
                var extra = by < then && c[by].Is("and") ? new[] { W("AND"), new Tok(T.Op, "(") }.Concat(c.GetRange(by + 1, then - by - 1)).Append(new Tok(T.Op, ")")) : new Tok[0];
                delete = Spaced(new[] { W("DELETE"), W("FROM") }.Concat(target).Concat(new[] { W("AS"), a, W("WHERE"), W("NOT"), W("EXISTS"), new Tok(T.Op, "("), W("SELECT"), new Tok(T.Num, "1"), W("FROM") })
                    .Concat(src).Concat(new[] { W("AS"), b, W("WHERE") }).Concat(cond).Append(new Tok(T.Op, ")")).Concat(extra));
            }
            else throw new NotSupportedException("MERGE clause " + Join(c.Take(then + 2)));
        }
        return new[] { update, insert, delete }.Where(x => x.Count > 0).ToList();
    }

    static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase) { "nolock", "rowlock", "updlock", "readpast", "holdlock", "tablock", "tablockx", "xlock", "nowait", "readuncommitted", "paglock" };

    /// <summary>[dbo]., db.dbo. and server.db.dbo. prefixes go, and so does CityInterface. (the database's name as the
    /// owner of the GIS database's tables); INFORMATION_SCHEMA.X and sys.X name the stand-in's views;
    /// table hints (WITH (NOLOCK)) go; @parameters are matched without case.</summary>
    /// <summary>Whether a database of that name (a SQLite file, as Session takes another Initial Catalog) stands beside the
    /// stand-in's own (set by Program); Linked, the ones the last translation on this thread named.</summary>
    public static Func<string, bool> OtherDatabase = _ => false;
    [ThreadStatic] public static HashSet<string> Linked;

    static List<Tok> Names(List<Tok> toks)
    {
        var r = new List<Tok>();
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.Is("CityInterface") && i + 2 < toks.Count && toks[i + 1].IsOp(".") && !Prev(r).IsOp(".")) { i++; continue; }
            // msdb.dbo.t and msdb..t, the SQL Server Agent's tables (sysjobs...): the stand-in's tsql_msdb_t (Program.CatalogViews).
            if (t.Is("msdb") && i + 3 < toks.Count && toks[i + 1].IsOp(".") && (toks[i + 2].IsOp(".") ? i + 3 : toks[i + 2].Is("dbo") && i + 4 < toks.Count && toks[i + 3].IsOp(".") ? i + 4 : -1) is int mt && mt > 0)
            {
                r.Add(new Tok(T.Word, "tsql_msdb_" + toks[mt].Name));
                i = mt;
                continue;
            }
            // master..spt_values and master.dbo.spt_values: the stand-in's tsql_spt_values (Program.CatalogViews).
            if (t.Is("master") && i + 3 < toks.Count && toks[i + 1].IsOp(".") && (toks[i + 2].IsOp(".") ? i + 3 : toks[i + 2].Is("dbo") && i + 4 < toks.Count && toks[i + 3].IsOp(".") ? i + 4 : -1) is int sv
                && sv > 0 && toks[sv].Is("spt_values"))
            {
                r.Add(new Tok(T.Word, "tsql_spt_values"));
                i = sv;
                continue;
            }
            if ((t.Is("dbo") || t.Is("INFORMATION_SCHEMA") || t.Is("sys")) && i + 2 < toks.Count && toks[i + 1].IsOp("."))
            {
                // server.db.dbo.t where a database db stands beside the stand-in's own (OtherDatabase): db's table t, attached by the session (Linked).
                if (t.Is("dbo") && r.Count >= 4 && r[^1].IsOp(".") && r[^3].IsOp(".") && r[^2].Type is T.Word or T.Quoted && r[^4].Type is T.Word or T.Quoted
                    && !(r.Count >= 5 && r[^5].IsOp(".")) && OtherDatabase(r[^2].Name))
                {
                    string linked = r[^2].Name;
                    (Linked ??= new(StringComparer.OrdinalIgnoreCase)).Add(linked);
                    r.RemoveRange(r.Count - 4, 4);
                    r.Add(new Tok(T.Quoted, "[" + linked + "]"));
                    r.Add(new Tok(T.Op, "."));
                    i++;
                    continue;
                }
                // db.dbo. and a linked server's server.db.dbo. (169's hotline record, a linked server's zs_hotline.dbo.hotxx): its tables stand here.
                while (r.Count >= 2 && r[^1].IsOp(".") && (r[^2].Type == T.Word || r[^2].Type == T.Quoted)) r.RemoveRange(r.Count - 2, 2);
                if (t.Is("dbo")) { i++; continue; }
                r.Add(new Tok(T.Word, t.Name.ToUpperInvariant() == "SYS" ? "sys_" + toks[i + 2].Name : "INFORMATION_SCHEMA_" + toks[i + 2].Name));
                i += 2;
                continue;
            }
            // owner.table after FROM, JOIN, UPDATE, INTO or TABLE ([DLGW].[MPDB_FCLS], the GIS database's owner that 045 names): every table is dbo's here.
            if ((t.Type == T.Word || t.Type == T.Quoted) && i + 2 < toks.Count && toks[i + 1].IsOp(".") && (toks[i + 2].Type == T.Word || toks[i + 2].Type == T.Quoted)
                && (i + 3 == toks.Count || !toks[i + 3].IsOp(".")) && Prev(r) is Tok owner && (owner.Is("from") || owner.Is("join") || owner.Is("update") || owner.Is("into") || owner.Is("table"))) { i++; continue; }
            if (t.IsOp("(") && Next(toks, i + 1) is int h && Hints.Contains(toks[h].Name) && HintsEnd(toks, h) is int close)
            {
                if (Prev(r).Is("with")) r.RemoveAt(r.FindLastIndex(x => x.Type != T.Space));
                i = close;
                continue;
            }
            if (t.Type == T.Param && !t.Text.StartsWith("@@")) t = new Tok(T.Param, t.Text.ToLowerInvariant());
            // #t, a temporary table's name, is no name to SQLite unless quoted.
            if (t.Type == T.Word && t.Text.StartsWith("#")) t = new Tok(T.Quoted, "[" + t.Text + "]");
            r.Add(t);
        }
        return r;
    }

    static readonly System.Text.RegularExpressions.Regex LooseDate = new(@"^'(?:(?<y>\d{4})-(?<m>\d{1,2})-(?<d>\d{1,2})|(?<m>\d{1,2})/(?<d>\d{1,2})/(?<y>\d{4})|(?<y>\d{4})(?<m>\d{2})(?<d>\d{2})(?= \d))( (?<h>\d{1,2}):(?<n>\d{1,2})(:(?<s>\d{1,2}))?)?'$");

    /// <summary>A date literal compared with a value ("ValueTime >= '2021-1-1'", "PT >= '02/28/2035 23:00:00'",
    /// month first as SQL Server reads it, "上报时间 > '20261214 00:00:00'", unseparated with its time) is a datetime in SQL Server; it is written as the stand-in stores
    /// datetimes, its parts padded ('2021-01-01'), so that it compares with the stored text.</summary>
    static List<Tok> DateLiterals(List<Tok> toks)
    {
        var r = new List<Tok>();
        foreach (var t in toks)
        {
            var m = t.Type == T.Str ? LooseDate.Match(t.Text) : null;
            var p = Prev(r);
            // The bounds of BETWEEN '...' AND '...' are compared with the value too (329's CalcArriveRate).
            bool between = p.Is("between") || p.Is("and") && r.Where(x => x.Type != T.Space).Reverse().Skip(2).FirstOrDefault() is Tok b && b.Is("between");
            if (m != null && m.Success && (between || p.Type == T.Op && p.Text is "=" or "<" or ">" or "<=" or ">=" or "<>" or "!="))
            {
                string d = m.Groups["y"].Value + "-" + m.Groups["m"].Value.PadLeft(2, '0') + "-" + m.Groups["d"].Value.PadLeft(2, '0');
                if (m.Groups["h"].Success) d += " " + m.Groups["h"].Value.PadLeft(2, '0') + ":" + m.Groups["n"].Value.PadLeft(2, '0') + (m.Groups["s"].Success ? ":" + m.Groups["s"].Value.PadLeft(2, '0') : "");
                r.Add(new Tok(T.Str, "'" + d + "'"));
                continue;
            }
            r.Add(t);
        }
        return r;
    }

    /// <summary>A string literal compared with = or &lt;&gt; ("xType = 'U '") loses its trailing spaces: SQL Server ignores them
    /// in comparisons, SQLite does not.</summary>
    static List<Tok> TrailingSpaces(List<Tok> toks)
    {
        var r = new List<Tok>();
        foreach (var t in toks)
        {
            var p = Prev(r);
            r.Add(t.Type == T.Str && t.Text.EndsWith(" '") && p.Type == T.Op && p.Text is "=" or "<>" or "!=" ? new Tok(T.Str, t.Text.TrimEnd('\'').TrimEnd() + "'") : t);
        }
        return r;
    }

    /// <summary>A bit column compared with 'True' or 'False' (a .NET bool written into the SQL, 020's IsHB = 'True'): SQL Server
    /// converts the text to the bit, SQLite keeps the bit as 1 or 0, so x = 'True' becomes x IN ('True', 1) (a text column still matches its text).</summary>
    static List<Tok> BitLiterals(List<Tok> toks)
    {
        var r = new List<Tok>();
        foreach (var t in toks)
        {
            var p = Prev(r);
            string value = t.Type == T.Str ? t.Text.Trim('\'').ToLowerInvariant() : null;
            if ((value == "true" || value == "false") && p.Type == T.Op && p.Text is "=" or "<>" or "!=")
            {
                r.RemoveAt(r.LastIndexOf(p));
                r.AddRange(Tokenize((p.Text == "=" ? "IN (" : "NOT IN (") + t.Text + ", " + (value == "true" ? "1" : "0") + ")"));
                continue;
            }
            r.Add(t);
        }
        return r;
    }

    /// <summary>x IN ('2090', '2091'), a list of numbers written as text: SQL Server converts them to x's type, and an int x
    /// (year(t) of a derived table, 039's hotline and repair statistics) matches; SQLite compares a value without a column's
    /// type as it is, so the numbers are listed as well: x IN ('2090', '2091', 2090, 2091).</summary>
    static List<Tok> NumberStringsInLists(List<Tok> toks)
    {
        var r = new List<Tok>();
        for (int i = 0; i < toks.Count; i++)
        {
            r.Add(toks[i]);
            if (!toks[i].Is("in") || Next(toks, i + 1) is not int o || !toks[o].IsOp("(")) continue;
            int c = Close(toks, o);
            var items = toks.GetRange(o + 1, c - o - 1).Where(t => t.Type != T.Space && !t.IsOp(",")).ToList();
            if (items.Count == 0 || !items.All(t => t.Type == T.Str && t.Text.Length > 2 && t.Text.Skip(1).Take(t.Text.Length - 2).All(char.IsDigit) && t.Text[1] != '0')) continue;
            r.AddRange(toks.GetRange(i + 1, c - i - 1));
            foreach (var t in items) { r.Add(new Tok(T.Op, ",")); r.Add(new Tok(T.Num, t.Text.Trim('\''))); }
            r.Add(toks[c]);
            i = c;
        }
        return r;
    }

    /// <summary>OPENQUERY(linked, 'query'): a linked server's query (045's billing system, SQL_ORACLE) is run on the
    /// stand-in's own database, where the linked server's tables stand, as the derived table (query); INSERT
    /// OPENQUERY(linked, 'SELECT a, b FROM t') inserts into t (a, b).</summary>
    static List<Tok> OpenQuery(List<Tok> toks)
    {
        var r = new List<Tok>();
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.Is("openquery") && Next(toks, i + 1) is int o && toks[o].IsOp("(") && Next(toks, o + 1) is int n && Next(toks, n + 1) is int c && toks[c].IsOp(",")
                && Next(toks, c + 1) is int q && toks[q].Type == T.Str && Next(toks, q + 1) is int e && toks[e].IsOp(")"))
            {
                string query = toks[q].Text.Substring(1, toks[q].Text.Length - 2).Replace("''", "'");
                // INSERT OPENQUERY(linked, 'SELECT a, b FROM t') SELECT ...: the rows go into t's columns a, b (024's messages).
                var inner = Tokenize(query);
                int from = inner.FindIndex(x => x.Is("from"));
                if (Prev(r).Is("insert") && inner.Count > 0 && inner.First(x => x.Type != T.Space).Is("select") && from > 0)
                {
                    r.AddRange(Tokenize(" INTO "));
                    r.AddRange(inner.Skip(from + 1).TakeWhile(x => !x.Is("where")));
                    r.AddRange(Tokenize(" ("));
                    r.AddRange(inner.Take(from).SkipWhile(x => !x.Is("select")).Skip(1));
                    r.AddRange(Tokenize(") "));
                    i = e;
                    continue;
                }
                r.Add(new Tok(T.Op, "("));
                r.AddRange(OpenQuery(Tokenize(query)));
                r.Add(new Tok(T.Op, ")"));
                i = e;
                continue;
            }
            r.Add(t);
        }
        return r;
    }

    /// <summary>A join hint (INNER HASH JOIN, LEFT LOOP JOIN, ... 031's and 044's case overviews) goes: SQLite picks its own join.</summary>
    static List<Tok> JoinHints(List<Tok> toks)
    {
        var r = new List<Tok>();
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            var p = Prev(r);
            if ((t.Is("hash") || t.Is("loop") || t.Is("merge") || t.Is("remote")) && Next(toks, i + 1) is int j && toks[j].Is("join")
                && (p.Is("inner") || p.Is("left") || p.Is("right") || p.Is("full") || p.Is("outer"))) continue;
            r.Add(t);
        }
        return r;
    }

    /// <summary>UPDATE t SET c = v, ... FROM ... t [alias] ... [WHERE w], whose FROM names the updated table itself (T-SQL takes that
    /// occurrence as the row updated, SQLite would join a second copy; 181's task counts and plan stations): each value becomes a
    /// subquery of the FROM for the row, UPDATE t SET c = (SELECT v FROM ... WHERE (w) AND k.rowid = t.rowid), ... WHERE rowid IN
    /// (SELECT k.rowid FROM ... WHERE w), k the occurrence's alias (one is given to an occurrence without).</summary>
    static List<Tok> UpdateSelf(List<Tok> toks)
    {
        int u = toks.FindIndex(t => t.Is("update"));
        if (!(Next(toks, u + 1) is int a) || !(Next(toks, a + 1) is int set) || !toks[set].Is("set")) return toks;
        var table = toks[a];
        int from = -1, where = -1, depth = 0;
        for (int i = set; i < toks.Count; i++)
        {
            if (toks[i].IsOp("(")) depth++;
            else if (toks[i].IsOp(")")) depth--;
            else if (depth == 0 && from < 0 && toks[i].Is("from")) from = i;
            else if (depth == 0 && from >= 0 && toks[i].Is("where")) { where = i; break; }
        }
        if (from < 0) return toks;
        int end = where < 0 ? toks.Count : where;
        int occ = -1;
        depth = 0;
        for (int i = from + 1; i < end && occ < 0; i++)
        {
            if (toks[i].IsOp("(")) depth++;
            else if (toks[i].IsOp(")")) depth--;
            else if (depth == 0 && toks[i].Is(table.Name) && Prev(toks.GetRange(0, i)) is var p && (p.Is("from") || p.IsOp(",") || p.Is("join"))
                && !(Next(toks, i + 1) is int d && toks[d].IsOp("."))) occ = i;
        }
        if (occ < 0) return toks;
        var keywords = new[] { "left", "right", "inner", "outer", "full", "cross", "join", "on", "where", "group", "order", "with" };
        int n = Next(toks, occ + 1) ?? toks.Count;
        if (n < end && toks[n].Is("as")) n = Next(toks, n + 1) ?? toks.Count;
        bool hasAlias = n < end && toks[n].Type == T.Word && !keywords.Any(k => toks[n].Is(k));
        string alias = hasAlias ? toks[n].Text : "__t";
        List<Tok> Rename(IEnumerable<Tok> part)
        {
            var list = part.ToList();
            if (hasAlias) return list;
            // Only the statement's own level: a subquery's name of the table is its own.
            for (int i = 0, level = 0; i + 1 < list.Count; i++)
            {
                if (list[i].IsOp("(")) level++;
                else if (list[i].IsOp(")")) level--;
                else if (level == 0 && list[i].Is(table.Name) && list[i + 1].IsOp(".")) list[i] = W(alias);
            }
            return list;
        }
        var items = Rename(toks.GetRange(from + 1, end - from - 1));
        if (!hasAlias) items.InsertRange(occ - from, Tokenize(" AS " + alias));
        string fromText = Join(items), whereText = where < 0 ? "1=1" : Join(Rename(toks.Skip(where + 1)));
        var assigns = new List<string>();
        var sets = Rename(toks.GetRange(set + 1, from - set - 1));
        int startAssign = 0;
        depth = 0;
        for (int i = 0; i <= sets.Count; i++)
        {
            if (i < sets.Count && sets[i].IsOp("(")) depth++;
            else if (i < sets.Count && sets[i].IsOp(")")) depth--;
            if (i < sets.Count && !(depth == 0 && sets[i].IsOp(","))) continue;
            var assign = sets.GetRange(startAssign, i - startAssign);
            int eq = assign.FindIndex(x => x.IsOp("="));
            if (eq < 0) return toks;
            var column = assign.Take(eq).Where(x => x.Type != T.Space).ToList();
            assigns.Add(column.Last().Text + " = (SELECT " + Join(assign.Skip(eq + 1)) + " FROM " + fromText + " WHERE (" + whereText + ") AND " + alias + ".rowid = " + table.Text + ".rowid)");
            startAssign = i + 1;
        }
        return Tokenize("UPDATE " + table.Text + " SET " + string.Join(", ", assigns) + " WHERE rowid IN (SELECT " + alias + ".rowid FROM " + fromText + " WHERE " + whereText + ")");
    }

    /// <summary>UPDATE alias SET alias.col = ... FROM a x, table alias, ... WHERE ... becomes SQLite's
    /// UPDATE table AS alias SET col = ... FROM a x, ... WHERE ...</summary>
    static List<Tok> UpdateFrom(List<Tok> toks)
    {
        int u = toks.FindIndex(t => t.Is("update"));
        if (!(Next(toks, u + 1) is int a) || !(Next(toks, a + 1) is int set) || !toks[set].Is("set")) return toks;
        var alias = toks[a];
        int from = -1, depth = 0;
        for (int i = set; i < toks.Count && from < 0; i++)
        {
            if (toks[i].IsOp("(")) depth++;
            else if (toks[i].IsOp(")")) depth--;
            else if (depth == 0 && toks[i].Is("from")) from = i;
        }
        if (from < 0) return toks;
        // The FROM item "table [AS] alias": its tokens from the comma (or FROM) before it.
        int start = from, end = -1;
        string table = null;
        depth = 0;
        for (int i = from + 1; i < toks.Count && end < 0; i++)
        {
            if (toks[i].IsOp("(")) depth++;
            else if (toks[i].IsOp(")")) depth--;
            if (depth != 0) continue;
            if (toks[i].IsOp(",") || toks[i].Is("where") || toks[i].Is("join")) { start = i; continue; }
            if (toks[i].Is(alias.Name) && i > start + 1)
            {
                var item = toks.GetRange(start + 1, i - start - 1).Where(x => x.Type != T.Space && !x.Is("as")).ToList();
                if (item.Count == 1) { table = item[0].Text; end = i; }
            }
        }
        if (table == null) return toks;
        var r = toks.Take(a).Concat(Tokenize(table + " AS ")).Append(alias).ToList();
        for (int i = a + 1; i < from; i++)
        {
            // SET alias.col = ...: SQLite names the column alone.
            if (toks[i].Is(alias.Name) && i + 1 < from && toks[i + 1].IsOp(".") && Prev(r) is var p && (p.Is("set") || p.IsOp(","))) { i++; continue; }
            r.Add(toks[i]);
        }
        bool firstItem = start == from;
        // Drop the item and one comma beside it.
        int dropFrom = firstItem ? from + 1 : start, dropTo = end;
        if (firstItem && Next(toks, end + 1) is int c && toks[c].IsOp(",")) dropTo = c;
        r.AddRange(toks.GetRange(from, dropFrom - from));
        r.AddRange(toks.Skip(dropTo + 1));
        return r;
    }

    /// <summary>SQL Server's geometry type (026's gathered points and their area query): a geometry is kept as its WKT text;
    /// geometry::STGeomFromText(wkt, srid) and a value's methods g.STBuffer(d), g.STWithin(h), ... become the functions
    /// tsql_geom_stgeomfromtext(wkt, srid), tsql_geom_stbuffer(g, d), tsql_geom_stwithin(g, h), ... (see AddFunctions).</summary>
    static readonly HashSet<string> GeometryMethods = new(StringComparer.OrdinalIgnoreCase) { "STBuffer", "STWithin", "STIntersects", "STContains", "STDistance", "STAsText" };

    static List<Tok> Geometry(List<Tok> toks)
    {
        for (int i = 0; i < toks.Count; i++)
        {
            if (toks[i].Is("geometry") && Next(toks, i + 1) is int c1 && toks[c1].IsOp(":") && Next(toks, c1 + 1) is int c2 && toks[c2].IsOp(":") && Next(toks, c2 + 1) is int f && toks[f].Type == T.Word)
            {
                toks = toks.Take(i).Append(W("tsql_geom_" + toks[f].Text.ToLowerInvariant())).Concat(toks.Skip(f + 1)).ToList();
                continue;
            }
            if (!toks[i].IsOp(".") || !(Next(toks, i + 1) is int m) || toks[m].Type != T.Word || !GeometryMethods.Contains(toks[m].Text) ||
                !(Next(toks, m + 1) is int open) || !toks[open].IsOp("(")) continue;
            // The value the method is called on: a call f(...) or (...), or a name a.b.c or @v.
            int end = i - 1;
            while (end > 0 && toks[end].Type == T.Space) end--;
            int start = end;
            if (toks[end].IsOp(")"))
            {
                for (int depth = 0; start >= 0; start--)
                    if (toks[start].IsOp(")")) depth++;
                    else if (toks[start].IsOp("(") && --depth == 0) break;
                int before = start - 1;
                while (before > 0 && toks[before].Type == T.Space) before--;
                if (before >= 0 && toks[before].Type == T.Word) start = before;
            }
            else
                while (start >= 2 && toks[start - 1].IsOp(".") && toks[start - 2].Type is T.Word or T.Quoted) start -= 2;
            int close = Close(toks, open);
            bool args = Next(toks, open + 1) is int a && a < close;
            var call = new List<Tok> { W("tsql_geom_" + toks[m].Text.ToLowerInvariant()), new(T.Op, "(") };
            call.AddRange(toks.GetRange(start, end - start + 1));
            if (args) call.AddRange(toks.GetRange(open, close - open).Skip(1).Prepend(new Tok(T.Op, ",")));
            call.Add(new Tok(T.Op, ")"));
            toks = toks.Take(start).Concat(call).Concat(toks.Skip(close + 1)).ToList();
            i = start - 1;
        }
        return toks;
    }

    /// <summary>The ")" that closes a list of table hints begun at h (WITH (UPDLOCK, HOLDLOCK)), or null.</summary>
    static int? HintsEnd(List<Tok> toks, int h)
    {
        int? j = Next(toks, h + 1);
        while (j is int c && toks[c].IsOp(",") && Next(toks, c + 1) is int k && Hints.Contains(toks[k].Name)) j = Next(toks, k + 1);
        return j is int close && toks[close].IsOp(")") ? close : null;
    }

    static int? Next(List<Tok> toks, int i)
    {
        while (i < toks.Count && toks[i].Type == T.Space) i++;
        return i < toks.Count ? i : null;
    }

    /// <summary>(SELECT expr FROM ... FOR XML PATH('')), T-SQL's way to join the values of a subquery into one text
    /// (302's event box: the undertakers of an event's open work orders), becomes (SELECT group_concat(expr, '') FROM ...);
    /// so does a statement that is such a SELECT itself (072's research reports: a table's field names; 170's lists of work orders).</summary>
    static List<Tok> ForXmlPath(List<Tok> toks)
    {
        while (true)
        {
            int f = toks.FindIndex(t => t.Is("for"));
            while (f >= 0 && !(Next(toks, f + 1) is int x && toks[x].Is("xml") && Next(toks, x + 1) is int p && toks[p].Is("path")))
                f = toks.FindIndex(f + 1, t => t.Is("for"));
            if (f < 0) return toks;
            int path = toks.FindIndex(f, t => t.Is("path")), end = Close(toks, Next(toks, path + 1).Value);
            int open = f - 1;
            for (int depth = 0; open >= 0; open--)
            {
                if (toks[open].IsOp(")")) depth++;
                else if (toks[open].IsOp("(") && depth-- == 0) break;
            }
            // A FOR XML query in parentheses (a subquery), or the statement itself.
            int select = open < 0 ? toks.FindIndex(t => t.Type != T.Space) : Next(toks, open + 1).Value, from = select + 1;
            for (int depth = 0; from < f && !(depth == 0 && toks[from].Is("from")); from++)
            {
                if (toks[from].IsOp("(")) depth++;
                else if (toks[from].IsOp(")")) depth--;
            }
            if (!toks[select].Is("select") || from >= f) throw new NotSupportedException("FOR XML " + Join(toks));
            var r = toks.Take(select + 1).Append(new Tok(T.Space, " ")).Append(W("group_concat")).Append(new Tok(T.Op, "("))
                .Concat(toks.Skip(select + 1).Take(from - select - 1)).Concat(Tokenize(", '') "))
                .Concat(toks.Skip(from).Take(f - from)).Concat(toks.Skip(end + 1)).ToList();
            toks = r;
        }
    }

    /// <summary>CROSS APPLY (SELECT k.n.value('.', type) name, ... FROM x.col.nodes('path') k(n)) b, which makes a row of each node
    /// of an xml value (007's stations split by convert(xml, '&lt;n&gt;' + replace(list, ',', '&lt;/n&gt;&lt;n&gt;') + '&lt;/n&gt;')), becomes
    /// CROSS JOIN json_each(tsql_xml_nodes(x.col, 'path')) AS b, each name in the statement being b.value, the node's text.</summary>
    static List<Tok> XmlNodes(List<Tok> toks)
    {
        for (int i = toks.FindIndex(t => t.Is("apply")); i > 0; i = toks.FindIndex(i + 1, t => t.Is("apply")))
        {
            int cross = toks.FindLastIndex(i - 1, t => t.Type != T.Space);
            if (!toks[cross].Is("cross") || !(Next(toks, i + 1) is int open)) continue;
            if (!toks[open].IsOp("("))
            {
                toks = XmlNodesDirect(toks, cross, open);
                continue;
            }
            int close = Close(toks, open);
            var inner = toks.GetRange(open + 1, close - open - 1).Where(t => t.Type != T.Space).ToList();
            int from = inner.FindIndex(t => t.Is("from")), nodes = inner.FindIndex(t => t.Is("nodes"));
            if (!(Next(toks, close + 1) is int al) || toks[al].Type != T.Word || from < 2 || !inner[0].Is("select") || nodes != inner.Count - 8 || !inner[nodes - 1].IsOp("."))
                throw new NotSupportedException("CROSS APPLY " + Join(toks.GetRange(cross, close - cross + 1)));
            string alias = toks[al].Text;
            var names = Args(inner.Take(from).Prepend(new Tok(T.Op, "(")).Append(new Tok(T.Op, ")")).ToList(), 1, from + 1)
                .Select(item => item[^1].Name).ToHashSet(StringComparer.OrdinalIgnoreCase);
            var source = inner.GetRange(from + 1, nodes - from - 2);
            var r = toks.Take(cross).Concat(Tokenize("CROSS JOIN json_each(tsql_xml_nodes(")).Concat(source).Concat(Tokenize(", " + inner[nodes + 2].Text + ")) AS ")).Append(toks[al]).ToList();
            int at = r.Count;
            r.AddRange(toks.Skip(al + 1));
            // The applied names, bare or after the alias, are the node's text.
            for (int k = 0; k < r.Count; k++)
                if (k >= at || k < cross)
                    if ((r[k].Type == T.Word || r[k].Type == T.Quoted) && names.Contains(r[k].Name) && !(k > 0 && r[k - 1].IsOp(".")) && !(k + 1 < r.Count && r[k + 1].IsOp(".")))
                    {
                        // A select list's item keeps its name.
                        bool item = k < cross && r.FindLastIndex(k - 1, t => t.Type != T.Space) is int p && p >= 0 && (r[p].IsOp(",") || r[p].Is("select"))
                            && Next(r, k + 1) is int n && (r[n].IsOp(",") || r[n].Is("from"));
                        var name = r[k];
                        r.RemoveAt(k);
                        var value = Tokenize(alias + ".value" + (item ? " AS " + name.Text : ""));
                        r.InsertRange(k, value);
                        k += value.Count - 1;
                    }
                    else if (r[k].Is(alias) && k + 2 < r.Count && r[k + 1].IsOp(".") && names.Contains(r[k + 2].Name)) r[k + 2] = W("value");
            toks = r;
        }
        return toks;
    }

    /// <summary>CROSS APPLY x.col.nodes('path') [AS] b(n) (170's bound user numbers split the same way) becomes
    /// CROSS JOIN json_each(tsql_xml_nodes(x.col, 'path')) AS b, each b.n.value('.', type) in the statement being b.value.</summary>
    static List<Tok> XmlNodesDirect(List<Tok> toks, int cross, int start)
    {
        int nodes = toks.FindIndex(start, t => t.Is("nodes")), dot = nodes < 0 ? -1 : toks.FindLastIndex(nodes - 1, t => t.Type != T.Space);
        if (nodes < 0 || !toks[dot].IsOp(".") || !(Next(toks, nodes + 1) is int open) || !toks[open].IsOp("(")) throw new NotSupportedException("CROSS APPLY " + Join(toks.Skip(cross).ToList()));
        int close = Close(toks, open), al = Next(toks, close + 1) ?? -1;
        if (al >= 0 && toks[al].Is("as")) al = Next(toks, al + 1) ?? -1;
        if (al < 0 || toks[al].Type != T.Word || !(Next(toks, al + 1) is int p) || !toks[p].IsOp("(") || !(Next(toks, p + 1) is int n) || !(Next(toks, n + 1) is int end) || !toks[end].IsOp(")"))
            throw new NotSupportedException("CROSS APPLY " + Join(toks.Skip(cross).ToList()));
        string alias = toks[al].Text, col = toks[n].Name;
        var r = toks.Take(cross).Concat(Tokenize("CROSS JOIN json_each(tsql_xml_nodes(")).Concat(toks.GetRange(start, dot - start))
            .Concat(Tokenize(", ")).Concat(toks.GetRange(open + 1, close - open - 1)).Concat(Tokenize(")) AS " + alias)).Concat(toks.Skip(end + 1)).ToList();
        // b.n.value(...) is the node's text.
        for (int k = 0; k < r.Count; k++)
            if (r[k].Is(alias) && Next(r, k + 1) is int d1 && r[d1].IsOp(".") && Next(r, d1 + 1) is int c && r[c].Is(col) && Next(r, c + 1) is int d2 && r[d2].IsOp(".")
                && Next(r, d2 + 1) is int v && r[v].Is("value") && Next(r, v + 1) is int o && r[o].IsOp("("))
            {
                r.RemoveRange(c, Close(r, o) - c + 1);
                r.Insert(c, W("value"));
            }
        return r;
    }

    /// <summary>INSERT INTO t (cols) (SELECT ...) becomes INSERT INTO t (cols) SELECT ...</summary>
    static List<Tok> InsertSelectParentheses(List<Tok> toks)
    {
        int cols = toks.FindIndex(x => x.IsOp("("));
        if (cols < 0) return toks;
        int open = Next(toks, Close(toks, cols) + 1) is int o ? o : -1;
        if (open < 0 || !toks[open].IsOp("(") || !(Next(toks, open + 1) is int s && toks[s].Is("select"))) return toks;
        int close = Close(toks, open);
        var result = new List<Tok>(toks);
        result.RemoveAt(close);
        result.RemoveAt(open);
        return result;
    }

    /// <summary>Index of the ')' matching the '(' at i.</summary>
    static int Close(List<Tok> toks, int i)
    {
        int depth = 0;
        for (; i < toks.Count; i++)
        {
            if (toks[i].IsOp("(")) depth++;
            else if (toks[i].IsOp(")") && --depth == 0) return i;
        }
        return toks.Count - 1;
    }

    /// <summary>Splits the tokens between '(' at open and its ')' at top-level commas.</summary>
    static List<List<Tok>> Args(List<Tok> toks, int open, int close)
    {
        var args = new List<List<Tok>> { new() };
        int depth = 0;
        for (int i = open + 1; i < close; i++)
        {
            if (toks[i].IsOp("(")) depth++;
            if (toks[i].IsOp(")")) depth--;
            if (depth == 0 && toks[i].IsOp(",")) { args.Add(new()); continue; }
            args[^1].Add(toks[i]);
        }
        return args;
    }

    static Tok W(string s) => new(T.Word, s);
    static readonly Dictionary<string, string> Renamed = new(StringComparer.OrdinalIgnoreCase)
    {
        ["isnull"] = "ifnull", ["len"] = "length", ["substring"] = "substr", ["scope_identity"] = "last_insert_rowid",
        ["sysdatetime"] = "getdate", ["ceiling"] = "ceil",
    };

    /// <summary>Function calls SQLite spells otherwise: ISNULL, LEN, SUBSTRING, SCOPE_IDENTITY(), @@IDENTITY,
    /// @@ROWCOUNT, CONVERT(type, x[, style]), CAST(x AS type), OBJECT_ID('name'), OBJECTPROPERTY(id, 'IsUserTable').</summary>
    static List<Tok> Functions(List<Tok> toks)
    {
        var r = new List<Tok>();
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.Type == T.Param && (t.Text.Equals("@@identity", StringComparison.OrdinalIgnoreCase))) { r.AddRange(Tokenize("last_insert_rowid()")); continue; }
            // @@FETCH_STATUS, the last FETCH's (Session.Run); @@SERVERNAME, the machine's name, as a default instance names itself.
            if (t.Type == T.Param && (t.Text.Equals("@@fetch_status", StringComparison.OrdinalIgnoreCase))) { r.Add(new Tok(T.Param, "@tsql_fetch_status")); continue; }
            if (t.Type == T.Param && (t.Text.Equals("@@servername", StringComparison.OrdinalIgnoreCase))) { r.Add(new Tok(T.Str, "'" + Environment.MachineName.Replace("'", "''") + "'")); continue; }
            if (t.Type == T.Param && (t.Text.Equals("@@rowcount", StringComparison.OrdinalIgnoreCase))) { r.AddRange(Tokenize("changes()")); continue; }
            // @@ERROR: the stand-in ends the batch at a failed statement, so the statements that read it follow none.
            if (t.Type == T.Param && (t.Text.Equals("@@error", StringComparison.OrdinalIgnoreCase))) { r.Add(new Tok(T.Num, "0")); continue; }
            if (t.Is("current_timestamp") && !(Next(toks, i + 1) is int p0 && toks[p0].IsOp("("))) { r.AddRange(Tokenize("getdate()")); continue; }
            // COLLATE Chinese_PRC_CI_AS: a SQL Server collation, case-insensitive (_CI) or not, is SQLite's NOCASE or BINARY.
            if (t.Is("collate") && Next(toks, i + 1) is int coll && toks[coll].Type == T.Word && toks[coll].Text.Contains('_') && !toks[coll].Text.StartsWith("tsql_"))
            {
                r.AddRange(toks.GetRange(i, coll - i));
                r.Add(W(toks[coll].Text.IndexOf("_CS", StringComparison.OrdinalIgnoreCase) >= 0 ? "BINARY" : "NOCASE"));
                i = coll;
                continue;
            }
            if (t.Type != T.Word || !(Next(toks, i + 1) is int open) || !toks[open].IsOp("(")) { r.Add(t); continue; }
            int close = Close(toks, open);
            if (Renamed.TryGetValue(t.Text, out var name)) { r.Add(W(name)); continue; }
            // DATEPART is an int in SQL Server, compared with a text (092's "datepart(year, 在线日期) = '2031'") as a number:
            // the integer affinity of a CAST lets SQLite do the same.
            if (t.Is("datepart") && Next(toks, open + 1) is int dp && toks[dp].Type == T.Word && Args(toks, open, close) is var dpArgs && dpArgs.Count == 2)
            {
                r.AddRange(Tokenize("CAST(datepart('" + toks[dp].Text + "', ").Concat(Functions(dpArgs[1])).Concat(Tokenize(") AS INTEGER)")));
                i = close;
                continue;
            }
            // DATENAME is an nvarchar; compared with a number, SQL Server converts it to the number (int ranks above nvarchar), where
            // SQLite holds any text greater than any number: so compared with one it is cast (072's shifts, "datename(hour,dateFrom) <= 12").
            if (t.Is("datename") && Next(toks, open + 1) is int dn && toks[dn].Type == T.Word && Args(toks, open, close) is var dnArgs && dnArgs.Count == 2 &&
                Next(toks, close + 1) is int dnOp && toks[dnOp].Type == T.Op && toks[dnOp].Text is ("=" or "<" or ">" or "<=" or ">=" or "<>" or "!=") &&
                Next(toks, dnOp + 1) is int dnNum && toks[dnNum].Type == T.Num)
            {
                r.AddRange(Tokenize("CAST(datename('" + toks[dn].Text + "', ").Concat(Functions(dnArgs[1])).Concat(Tokenize(") AS INTEGER)")));
                i = close;
                continue;
            }
            // DATEADD(day, ...), DATEDIFF(day, ...), DATEPART(day, ...), DATENAME(hh, ...): the part is a word in T-SQL, a string here.
            if ((t.Is("dateadd") || t.Is("datediff") || t.Is("datepart") || t.Is("datename")) && Next(toks, open + 1) is int part && toks[part].Type == T.Word)
            {
                r.AddRange(toks.GetRange(i, part - i));
                r.Add(new Tok(T.Str, "'" + toks[part].Text + "'"));
                i = part;
                continue;
            }
            if (t.Is("convert") || t.Is("cast") || t.Is("try_convert") || t.Is("try_cast"))
            {
                var args = Args(toks, open, close);
                List<Tok> type, value; string style = null;
                if (t.Is("convert") || t.Is("try_convert"))
                {
                    type = args[0]; value = args[1];
                    if (args.Count > 2) style = Join(args[2]).Trim();
                }
                else
                {
                    int asAt = args[0].FindLastIndex(x => x.Is("as"));
                    value = args[0].Take(asAt).ToList(); type = args[0].Skip(asAt + 1).ToList();
                }
                var inner = Functions(value);
                string typeName = type.First(x => x.Type != T.Space).Name.ToLowerInvariant();
                string length = type.Where(x => x.Type == T.Num).Select(x => x.Text).FirstOrDefault();
                if (typeName.Contains("char") || typeName is "text" or "ntext" or "sysname")
                {
                    var str = style != null ? Tokenize("tsql_datestyle(").Concat(inner).Concat(Tokenize(", " + style + ")")).ToList()
                                            : Tokenize("CAST(").Concat(inner).Concat(Tokenize(" AS TEXT)")).ToList();
                    r.AddRange(length == null ? str : Tokenize("substr(").Concat(str).Concat(Tokenize(", 1, " + length + ")")));
                }
                else if (typeName == "date")
                {
                    r.AddRange(Tokenize("date(").Concat(inner).Concat(Tokenize(")")));
                    // CONVERT(date, x) >= '2030-04-02 23:59:59': SQL Server makes the literal a date to compare it.
                    if (Next(toks, close + 1) is int cmp && toks[cmp].Type == T.Op && (toks[cmp].Text is "=" or "<" or ">" or "<=" or ">=" or "<>" or "!=")
                        && Next(toks, cmp + 1) is int lit && toks[lit].Type == T.Str && System.Text.RegularExpressions.Regex.IsMatch(toks[lit].Text, @"^'\d{4}-\d{1,2}-\d{1,2}[ T]"))
                    {
                        r.AddRange(toks.GetRange(close + 1, lit - close - 1));
                        r.AddRange(Tokenize("date(" + toks[lit].Text + ")"));
                        i = lit;
                        continue;
                    }
                }
                // CONVERT(datetime, '2016-8-1 9:00:00', 120): a datetime, kept as the stand-in stores datetimes.
                else if (typeName is "datetime" or "datetime2" or "smalldatetime")
                    r.AddRange(Tokenize("tsql_datestyle(").Concat(inner).Concat(Tokenize(", 121)")));
                // CONVERT(xml, text): the text itself, which XmlNodes reads.
                else if (typeName == "xml")
                    r.AddRange(inner);
                else
                {
                    string to = typeName switch
                    {
                        "int" or "bigint" or "smallint" or "tinyint" or "bit" => "INTEGER",
                        "float" or "real" or "decimal" or "numeric" or "money" => "REAL",
                        _ => "TEXT",
                    };
                    r.AddRange(Tokenize("CAST(").Concat(inner).Concat(Tokenize(" AS " + to + ")")));
                }
                i = close;
                continue;
            }
            if (t.Is("object_id"))
            {
                var args = Args(toks, open, close);
                r.AddRange(Tokenize("(SELECT name FROM sqlite_master WHERE name = tsql_objname(").Concat(Functions(args[0])).Concat(Tokenize(") COLLATE NOCASE)")));
                i = close;
                continue;
            }
            // TYPE_NAME(id): the name of the type that sys.types gives that id (302's field configuration reads sys.columns' types by it).
            if (t.Is("type_name"))
            {
                var args = Args(toks, open, close);
                r.AddRange(Tokenize("(SELECT name FROM sys_types WHERE system_type_id = ").Concat(Functions(args[0])).Concat(Tokenize(")")));
                i = close;
                continue;
            }
            // COLUMNPROPERTY(id, 'col', 'PRECISION' | 'Scale' | 'IsIdentity'): the column's length or precision, scale, or
            // whether it is the table's identity, from the stand-in's catalog (tsql_columns, Program.CatalogViews).
            if (t.Is("columnproperty") && Args(toks, open, close) is var cp && cp.Count == 3)
            {
                string property = Join(cp[2]).Trim().Trim('\'').ToLowerInvariant();
                string column = property == "scale" ? "scale" : property == "isidentity" ? "isidentity" : "prec";
                r.AddRange(Tokenize("(SELECT " + column + " FROM tsql_columns WHERE id = (").Concat(Functions(cp[0])).Concat(Tokenize(") AND name = (")).Concat(Functions(cp[1])).Concat(Tokenize("))")));
                i = close;
                continue;
            }
            // STRING_SPLIT(text, separator): the parts as the rows of json_each over a JSON array of them, whose column is
            // named value as STRING_SPLIT's is (050's export of a plan's points splits their positions).
            if (t.Is("string_split") && Args(toks, open, close) is var ss && ss.Count == 2)
            {
                r.AddRange(Tokenize("json_each('[\"' || replace(replace(replace(").Concat(Functions(ss[0]))
                    .Concat(Tokenize(", '\\', '\\\\'), '\"', '\\\"'), ")).Concat(Functions(ss[1])).Concat(Tokenize(", '\",\"') || '\"]')")));
                i = close;
                continue;
            }
            // OBJECTPROPERTY(id, 'IsUserTable' | 'IsTable'): 1 when the object (ids are names) is a table (330's water use years ask 'IsTable').
            if (t.Is("objectproperty") && Args(toks, open, close) is var op && op.Count == 2 && Join(op[1]).Trim() is var prop
                && (prop.Equals("'IsUserTable'", StringComparison.OrdinalIgnoreCase) || prop.Equals("'IsTable'", StringComparison.OrdinalIgnoreCase)))
            {
                r.AddRange(Tokenize("(SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = (").Concat(Functions(op[0])).Concat(Tokenize(") COLLATE NOCASE)")));
                i = close;
                continue;
            }
            r.Add(t);
        }
        return r;
    }

    /// <summary>(SELECT ...) UNION (SELECT ...): SQL Server takes a member of a UNION, EXCEPT or INTERSECT in parentheses,
    /// SQLite does not; each such member becomes SELECT * FROM (SELECT ...) (168's day production report).</summary>
    static List<Tok> UnionParentheses(List<Tok> toks)
    {
        bool Set(int? k) => k is int x && (toks[x].Is("union") || toks[x].Is("all") || toks[x].Is("except") || toks[x].Is("intersect"));
        for (int o = 0; o < toks.Count; o++)
        {
            if (!toks[o].IsOp("(") || !(Next(toks, o + 1) is int s && toks[s].Is("select"))) continue;
            int before = o - 1;
            while (before >= 0 && toks[before].Type == T.Space) before--;
            bool opens = before < 0 || toks[before].IsOp("(") || Set(before);
            if (!opens || !(Set(before) || Set(Next(toks, Close(toks, o) + 1)))) continue;
            toks.InsertRange(o, new[] { W("SELECT"), new Tok(T.Space, " "), new Tok(T.Op, "*"), new Tok(T.Space, " "), W("FROM"), new Tok(T.Space, " ") });
            o += 6;
        }
        return toks;
    }

    /// <summary>SELECT [DISTINCT] TOP n / TOP (n) ... becomes SELECT ... LIMIT n at the end of that SELECT.</summary>
    static List<Tok> Top(List<Tok> toks)
    {
        for (int i = 0; i < toks.Count; i++)
        {
            if (!toks[i].Is("select")) continue;
            int? j = Next(toks, i + 1);
            if (j is int d && (toks[d].Is("distinct") || toks[d].Is("all"))) j = Next(toks, d + 1);
            if (!(j is int top) || !toks[top].Is("top")) continue;
            int k = Next(toks, top + 1) ?? top;
            List<Tok> count;
            int end;
            if (toks[k].IsOp("(")) { end = Close(toks, k); count = toks.GetRange(k, end - k + 1); }
            else { end = k; count = new() { toks[k] }; }
            bool percent = false;
            if (Next(toks, end + 1) is int pc && toks[pc].Is("percent")) { percent = true; end = pc; }
            if (Next(toks, end + 1) is int wt && toks[wt].Is("with") && Next(toks, wt + 1) is int ties && toks[ties].Is("ties")) end = ties;
            toks.RemoveRange(top, end - top + 1);
            if (percent) continue;
            // The end of this SELECT: the ')' that closes its scope, a ';', or the end.
            int depth = 0, at = top;
            for (; at < toks.Count; at++)
            {
                if (toks[at].IsOp("(")) depth++;
                if (toks[at].IsOp(")") && --depth < 0) break;
                if (depth == 0 && (toks[at].IsOp(";") || toks[at].Is("union") || toks[at].Is("except") || toks[at].Is("intersect"))) break;
            }
            // A member of a UNION, EXCEPT or INTERSECT takes no LIMIT of its own in SQLite: it becomes
            // SELECT * FROM (the member LIMIT n).
            int before = i - 1;
            while (before >= 0 && toks[before].Type == T.Space) before--;
            bool member = at < toks.Count && (toks[at].Is("union") || toks[at].Is("except") || toks[at].Is("intersect"))
                || before >= 0 && (toks[before].Is("union") || toks[before].Is("all") || toks[before].Is("except") || toks[before].Is("intersect"));
            toks.InsertRange(at, new[] { new Tok(T.Space, " "), W("LIMIT"), new Tok(T.Space, " ") }.Concat(count).Append(new Tok(T.Space, " "))
                .Concat(member ? new[] { new Tok(T.Op, ")"), new Tok(T.Space, " ") } : new Tok[0]));
            if (member)
                toks.InsertRange(i, new[] { W("SELECT"), new Tok(T.Space, " "), new Tok(T.Op, "*"), new Tok(T.Space, " "), W("FROM"), new Tok(T.Space, " "), new Tok(T.Op, "("), new Tok(T.Space, " ") });
        }
        return toks;
    }

    static readonly HashSet<string> SelectListEnd = new(StringComparer.OrdinalIgnoreCase) { "from", "into", "where", "group", "order", "having", "union", "except", "intersect", "limit" };

    /// <summary>SELECT ..., alias = expression, ...: SQL Server's other way of naming a column of the select
    /// list becomes expression AS alias (a select inside an item is handled in its turn).</summary>
    static List<Tok> SelectAliases(List<Tok> toks)
    {
        var r = new List<Tok>(toks);
        for (int i = 0; i < r.Count; i++)
        {
            if (!r[i].Is("select")) continue;
            var items = new List<(int From, int To)>();
            int depth = 0, start = i + 1, j = i + 1;
            for (; j < r.Count; j++)
            {
                if (r[j].IsOp("(")) depth++;
                else if (r[j].IsOp(")") && depth-- == 0) break;
                else if (depth == 0 && (r[j].Type == T.Word && SelectListEnd.Contains(r[j].Text) || r[j].IsOp(";"))) break;
                else if (depth == 0 && r[j].IsOp(",")) { items.Add((start, j)); start = j + 1; }
            }
            items.Add((start, j));
            for (int k = items.Count - 1; k >= 0; k--)
            {
                var (from, to) = items[k];
                int? name = Next(r, from);
                int? eq = name is int n && n < to ? Next(r, n + 1) : null;
                if (!(name is int a) || !(eq is int e) || e >= to || !r[e].IsOp("=") || !(r[a].Type == T.Quoted || r[a].Type == T.Word && !Keywords.Contains(r[a].Text))) continue;
                int last = to;
                while (last > e + 1 && r[last - 1].Type == T.Space) last--;
                var expression = r.GetRange(e + 1, last - e - 1);
                var alias = r[a];
                r.RemoveRange(a, last - a);
                r.InsertRange(a, expression.Concat(new[] { new Tok(T.Space, " "), W("AS"), new Tok(T.Space, " "), alias }));
            }
        }
        return r;
    }

    /// <summary>"from a join b on ... join g on g.id = b.gid and 类型 = 1 join n on ...": a bare name in a join's ON is looked for
    /// by SQL Server in the tables joined up to that ON only, by SQLite in every table of the FROM ("ambiguous column name"
    /// when a later one holds it too, 058's flow log). The bare name gets the alias of the one table up to that ON that
    /// holds it (holds: true, false, or null for a name that is no table or view); null when nothing was changed.</summary>
    public static string JoinScope(string sql, string column, Func<string, string, bool?> holds)
    {
        var toks = Tokenize(sql);
        bool changed = false;
        for (int i = 0; i < toks.Count; i++)
        {
            if (!(toks[i].Type == T.Word || toks[i].Type == T.Quoted) || !toks[i].Name.Equals(column, StringComparison.OrdinalIgnoreCase)) continue;
            if (i > 0 && toks[i - 1].IsOp(".") || i + 1 < toks.Count && toks[i + 1].IsOp(".")) continue;
            // The ON this name stands in, and the FROM of its scope.
            int on = -1, from = -1;
            for (int k = i - 1, depth = 0; k >= 0; k--)
            {
                if (toks[k].IsOp(")")) depth++;
                else if (toks[k].IsOp("(")) { if (depth > 0) depth--; else if (Next(toks, k + 1) is int s && toks[s].Is("select")) break; }
                else if (depth > 0) continue;
                else if (on < 0 && toks[k].Is("on")) on = k;
                else if (on < 0 && (toks[k].Is("join") || toks[k].Is("where") || toks[k].Is("select") || toks[k].Is("group") || toks[k].Is("order"))) break;
                else if (on >= 0 && toks[k].Is("from")) { from = k; break; }
            }
            if (from < 0) continue;
            // The tables from the FROM up to that ON: (table, alias), a subquery's table null.
            var tables = new List<(string Table, string Alias)>();
            for (int k = from; k < on; k++)
            {
                if (toks[k].IsOp("(")) { k = Close(toks, k); continue; }
                if (!(toks[k].Is("from") || toks[k].Is("join") || toks[k].IsOp(",")) || !(Next(toks, k + 1) is int n)) continue;
                string table = null;
                if (toks[n].IsOp("(")) n = Close(toks, n);
                else while (Next(toks, n + 1) is int d && toks[d].IsOp(".")) n = Next(toks, d + 1).Value;
                if (!toks[n].IsOp(")")) table = toks[n].Name;
                int? a = Next(toks, n + 1);
                if (a is int x && toks[x].Is("as")) a = Next(toks, x + 1);
                string alias = a is int y && (toks[y].Type == T.Quoted || toks[y].Type == T.Word && !Keywords.Contains(toks[y].Text)) ? toks[y].Text : table;
                tables.Add((table, alias));
                k = n;
            }
            var found = tables.Select(t => (t.Alias, Holds: t.Table == null ? null : holds(t.Table, column))).ToList();
            if (found.Any(t => t.Holds == null) || found.Count(t => t.Holds == true) != 1) continue;
            toks.InsertRange(i, Tokenize(found.Single(t => t.Holds == true).Alias + "."));
            changed = true;
            i += 2;
        }
        return changed ? Join(toks) : null;
    }

    /// <summary>"select t1.ID, ... from a t1 left join b t2 ... order by ID": T-SQL takes a bare name of the
    /// ORDER BY as the select list's column of that name, SQLite finds it ambiguous when both tables hold it;
    /// the select list's column "x.name" (without an alias) that the ORDER BY names gets "AS name".</summary>
    static List<Tok> OrderByNames(List<Tok> toks)
    {
        for (int i = 0; i < toks.Count; i++)
        {
            if (!toks[i].Is("order") || !(Next(toks, i + 1) is int by) || !toks[by].Is("by")) continue;
            // The bare names of this ORDER BY (up to the ')' of its scope).
            var names = new List<string>();
            var item = new List<Tok>();
            for (int k = by + 1, depth = 0; k <= toks.Count; k++)
            {
                bool end = k == toks.Count || toks[k].IsOp(";") || (toks[k].IsOp(")") && depth == 0) || (depth == 0 && (toks[k].Is("limit") || toks[k].Is("offset")));
                if (!end && toks[k].IsOp("(")) depth++;
                if (!end && toks[k].IsOp(")")) depth--;
                if (end || (depth == 0 && toks[k].IsOp(",")))
                {
                    var w = item.Where(x => !x.Is("asc") && !x.Is("desc")).ToList();
                    if (w.Count == 1 && (w[0].Type == T.Word || w[0].Type == T.Quoted)) names.Add(w[0].Name);
                    item.Clear();
                    if (end) break;
                    continue;
                }
                if (toks[k].Type != T.Space) item.Add(toks[k]);
            }
            if (names.Count == 0) continue;
            // The SELECT of the same scope, before the ORDER BY.
            int select = -1;
            for (int k = i - 1, depth = 0; k >= 0 && select < 0; k--)
            {
                if (toks[k].IsOp(")")) depth++;
                else if (toks[k].IsOp("(")) { if (depth == 0) break; depth--; }
                else if (depth == 0 && toks[k].Is("select")) select = k;
            }
            if (select < 0) continue;
            for (int k = select + 1, depth = 0, start = select + 1; k < i; k++)
            {
                if (toks[k].IsOp("(")) depth++;
                if (toks[k].IsOp(")")) depth--;
                if (depth != 0 || !(toks[k].IsOp(",") || toks[k].Is("from"))) continue;
                var w = toks.GetRange(start, k - start).Where(x => x.Type != T.Space).ToList();
                if (w.Count == 3 && w[1].IsOp(".") && names.Contains(w[2].Name, StringComparer.OrdinalIgnoreCase))
                {
                    var alias = Tokenize(" AS " + w[2].Text + " ");
                    toks.InsertRange(k, alias);
                    k += alias.Count; i += alias.Count;
                }
                start = k + 1;
                if (toks[k].Is("from")) break;
            }
        }
        return toks;
    }

    /// <summary>ORDER BY ... OFFSET n ROWS FETCH NEXT m ROWS ONLY becomes LIMIT m OFFSET n.</summary>
    static List<Tok> OffsetFetch(List<Tok> toks)
    {
        int off = toks.FindIndex(t => t.Is("offset"));
        int rows = off < 0 ? -1 : toks.FindIndex(off, t => t.Is("rows") || t.Is("row"));
        int fetch = rows < 0 ? -1 : toks.FindIndex(rows, t => t.Is("fetch"));
        if (fetch < 0) return toks;
        int next = toks.FindIndex(fetch, t => t.Is("next") || t.Is("first"));
        int rows2 = toks.FindIndex(next, t => t.Is("rows") || t.Is("row"));
        int only = toks.FindIndex(rows2, t => t.Is("only"));
        var n = toks.GetRange(off + 1, rows - off - 1);
        var m = toks.GetRange(next + 1, rows2 - next - 1);
        var r = toks.Take(off).Append(W("LIMIT")).Concat(m).Append(W("OFFSET")).Concat(n).Append(new Tok(T.Space, " ")).Concat(toks.Skip(only + 1)).ToList();
        return r;
    }

    /// <summary>CREATE TABLE / ALTER TABLE ADD: IDENTITY columns become INTEGER PRIMARY KEY AUTOINCREMENT
    /// (any other key of that table becomes UNIQUE), (max) and SQL Server's storage clauses go, text
    /// columns compare without case as in SQL Server's default collation, DEFAULT f() gets its parentheses,
    /// a ',' before the closing ')' (which SQL Server lets pass, 020's SupplySaleWaterVolume) goes.</summary>
    static List<Tok> TableDefinition(List<Tok> toks)
    {
        bool identity = toks.Any(t => t.Is("identity"));
        var r = new List<Tok>();
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.IsOp(",") && Next(toks, i + 1) is int tc && toks[tc].IsOp(")")) continue;
            // CONSTRAINT n PRIMARY KEY|UNIQUE [CLUSTERED] (cols) right after the last column, without a ',': SQL Server takes it
            // as the table's constraint (039's import tables), SQLite wants the ','.
            if (t.Is("constraint") && !Prev(r).IsOp(",") && Next(toks, i + 1) is int cn && Next(toks, cn + 1) is int ck && (toks[ck].Is("primary") || toks[ck].Is("unique"))
                && toks.Skip(ck + 1).FirstOrDefault(x => x.Type != T.Space && !x.Is("key") && !x.Is("clustered") && !x.Is("nonclustered")) is Tok cl && cl.IsOp("("))
                r.Add(new Tok(T.Op, ","));
            if (t.Is("clustered") || t.Is("nonclustered") || t.Is("textimage_on")) { if (t.Is("textimage_on")) i = Next(toks, i + 1) ?? i; continue; }
            if (t.Is("on") && Next(toks, i + 1) is int fg && toks[fg].Is("primary")) { i = fg; continue; }
            if (t.Is("with") && Next(toks, i + 1) is int wo && toks[wo].IsOp("(")) { i = Close(toks, wo); continue; }
            if (t.IsOp("(") && Next(toks, i + 1) is int mx && toks[mx].Is("max") && Next(toks, mx + 1) is int mc && toks[mc].IsOp(")")) { i = mc; continue; }
            if (t.Is("identity"))
            {
                // Replace the column's type (the tokens since the column name) with INTEGER.
                int col = r.FindIndex(DefinitionStart(r) + 1, x => x.Type != T.Space);
                r.RemoveRange(col + 1, r.Count - col - 1);
                r.AddRange(Tokenize(" INTEGER PRIMARY KEY AUTOINCREMENT"));
                if (Next(toks, i + 1) is int ip && toks[ip].IsOp("(")) i = Close(toks, ip);
                // Drop NOT NULL / PRIMARY KEY that follow in the same column definition.
                while (Next(toks, i + 1) is int nx && (toks[nx].Is("not") || toks[nx].Is("null") || toks[nx].Is("primary") || toks[nx].Is("key"))) i = nx;
                continue;
            }
            if (identity && t.Is("primary") && Next(toks, i + 1) is int pk && toks[pk].Is("key")) { r.Add(W("UNIQUE")); i = pk; continue; }
            if (t.Is("default") && Next(toks, i + 1) is int df && toks[df].Type == T.Word && Next(toks, df + 1) is int dp && toks[dp].IsOp("("))
            {
                int dc = Close(toks, dp);
                r.Add(t); r.Add(new Tok(T.Space, " ")); r.Add(new Tok(T.Op, "("));
                r.AddRange(toks.GetRange(df, dc - df + 1)); r.Add(new Tok(T.Op, ")"));
                i = dc;
                continue;
            }
            r.Add(t);
            // A type name in brackets ([varchar](50), [bigint]): SQLite keeps the declared type as written, so it goes bare.
            if (t.Type == T.Quoted && IsTypePosition(r)) { t = W(t.Name); r[^1] = t; }
            var name = t.Name.ToLowerInvariant();
            if (t.Type == T.Word && (name.EndsWith("char") || name is "text" or "ntext" or "sysname" or "uniqueidentifier" or "xml") && IsTypePosition(r))
            {
                if (Next(toks, i + 1) is int lp && toks[lp].IsOp("("))
                {
                    int lc = Close(toks, lp);
                    bool max = Next(toks, lp + 1) is int m && toks[m].Is("max");
                    if (!max) r.AddRange(toks.GetRange(i + 1, lc - i));
                    i = lc;
                }
                r.AddRange(Tokenize(" COLLATE NOCASE"));
            }
            // Date and time columns compare as the dates they hold, whatever form the text is in
            // ('2026-12-13 09:00:00.000', '12/13/2026 09:00:00'), as SQL Server's datetimes do (collation tsql_date).
            if (t.Type == T.Word && name is "datetime" or "datetime2" or "smalldatetime" or "date" && IsTypePosition(r))
                r.AddRange(Tokenize(" COLLATE tsql_date"));
        }
        return r;
    }

    /// <summary>Where the column definition being written starts: the last ',' inside the table's
    /// parentheses, the '(' itself, or ALTER TABLE's ADD.</summary>
    static int DefinitionStart(List<Tok> r)
    {
        int depth = 0, last = r.FindIndex(x => x.Is("add"));
        for (int k = 0; k < r.Count; k++)
        {
            if (r[k].IsOp("(") && ++depth == 1) last = k;
            else if (r[k].IsOp(")")) depth--;
            else if (depth == 1 && r[k].IsOp(",")) last = k;
        }
        return last;
    }

    /// <summary>A type name follows a column name: the previous significant token is a plain name.</summary>
    static bool IsTypePosition(List<Tok> r)
    {
        var before = r.Take(r.Count - 1).Where(x => x.Type != T.Space).TakeLast(2).ToList();
        return before.Count == 2 && (before[1].Type == T.Word || before[1].Type == T.Quoted) &&
               (before[0].IsOp(",") || before[0].IsOp("(") || before[0].Is("add") || before[0].Is("column"));
    }

    static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "select", "from", "where", "and", "or", "not", "as", "on", "join", "inner", "left", "right", "outer", "full", "cross",
        "group", "order", "by", "having", "union", "all", "distinct", "when", "then", "else", "end", "like", "in", "is",
        "between", "set", "values", "into", "insert", "update", "delete", "desc", "asc", "limit", "offset", "exists", "escape",
        "with", "over", "partition", "create", "table", "primary", "key", "default", "references", "unique", "check",
        "constraint", "index", "drop", "alter", "add", "column", "if", "except", "intersect", "collate", "autoincrement",
    };

    static bool OperandEnd(Tok t) => t.Type is T.Num or T.Str or T.Param or T.Quoted || t.IsOp(")") || t.Type == T.Word && !Keywords.Contains(t.Text);

    /// <summary>T-SQL's '+' adds numbers and joins strings; SQLite's only adds, so every binary '+' becomes
    /// tsql_add(a, b), which decides by the values as SQL Server decides by the types.</summary>
    static List<Tok> Arithmetic(List<Tok> toks, int from, int to)
    {
        var r = new List<Tok>();
        int i = from;
        while (i < to)
        {
            var t = toks[i];
            bool unary = (t.IsOp("-") || t.IsOp("+")) && !OperandEnd(Prev(r));
            if (!unary && !StartsOperand(t) && !StringCall(toks, i, to)) { r.Add(t); i++; continue; }
            // An expression: operands joined by binary arithmetic operators.
            var terms = new List<List<Tok>> { new() };
            var ops = new List<string>();
            i = Operand(toks, i, to, terms[^1]);
            while (true)
            {
                int? j = Next(toks, i);
                if (!(j is int op) || op >= to || !(toks[op].Type == T.Op && toks[op].Text is "+" or "-" or "*" or "/" or "%" or "&" or "|" or "^")) break;
                int? k = Next(toks, op + 1);
                if (!(k is int o2) || o2 >= to) break;
                if (toks[op].Text is "+" or "-") { ops.Add(toks[op].Text); terms.Add(new()); }
                else terms[^1].AddRange(toks.GetRange(i, op - i + 1));
                i = Operand(toks, o2, to, terms[^1]);
            }
            var acc = terms[0];
            for (int n = 0; n < ops.Count; n++)
                acc = ops[n] == "+" ? Tokenize("tsql_add(").Concat(acc).Append(new Tok(T.Op, ",")).Concat(terms[n + 1]).Append(new Tok(T.Op, ")")).ToList()
                                    : acc.Append(new Tok(T.Op, " - ")).Concat(terms[n + 1]).ToList();
            r.AddRange(acc);
        }
        return r;
    }

    /// <summary>LEFT( and RIGHT( call the string functions; they join no table.</summary>
    static bool StringCall(List<Tok> toks, int i, int to) => (toks[i].Is("left") || toks[i].Is("right")) && i + 1 < to && toks[i + 1].IsOp("(");

    static bool StartsOperand(Tok t) => t.Type is T.Num or T.Str or T.Param or T.Quoted || t.IsOp("(") || t.Is("case") || t.Type == T.Word && !Keywords.Contains(t.Text);

    /// <summary>Reads one operand starting at i (unary signs, a name chain, a call, a parenthesised group,
    /// CASE ... END), rewriting what it holds, into into; returns the index after it.</summary>
    static int Operand(List<Tok> toks, int i, int to, List<Tok> into)
    {
        while (toks[i].IsOp("-") || toks[i].IsOp("+") || toks[i].IsOp("~")) { into.Add(toks[i]); i = Next(toks, i + 1) ?? to; if (i >= to) return to; }
        var t = toks[i];
        if (t.IsOp("("))
        {
            int c = Math.Min(Close(toks, i), to - 1);
            into.Add(t); into.AddRange(Arithmetic(toks, i + 1, c)); into.Add(toks[c]);
            return c + 1;
        }
        if (t.Is("case"))
        {
            int depth = 0, e = i;
            for (; e < to; e++)
            {
                if (toks[e].Is("case")) depth++;
                if (toks[e].Is("end") && --depth == 0) break;
            }
            e = Math.Min(e, to - 1);
            into.Add(t); into.AddRange(Arithmetic(toks, i + 1, e)); into.Add(toks[e]);
            return e + 1;
        }
        into.Add(t);
        i++;
        // name.name.name, name(args), and a trailing OVER (...) of a window function.
        while (i < to)
        {
            if (toks[i].IsOp(".") && i + 1 < to) { into.Add(toks[i]); into.Add(toks[i + 1]); i += 2; continue; }
            if (toks[i].IsOp("(") && (t.Type == T.Word || t.Type == T.Quoted))
            {
                int c = Math.Min(Close(toks, i), to - 1);
                into.Add(toks[i]); into.AddRange(Arithmetic(toks, i + 1, c)); into.Add(toks[c]);
                i = c + 1;
                if (Next(toks, i) is int ov && ov < to && toks[ov].Is("over") && Next(toks, ov + 1) is int op && op < to && toks[op].IsOp("("))
                {
                    int oc = Math.Min(Close(toks, op), to - 1);
                    into.AddRange(toks.GetRange(i, op - i + 1)); into.AddRange(Arithmetic(toks, op + 1, oc)); into.Add(toks[oc]);
                    i = oc + 1;
                }
                continue;
            }
            break;
        }
        return i;
    }

    /// <summary>ROW_NUMBER() OVER (...) is an integer in SQL Server, and a page's "WHERE t.n > @start" compares
    /// it with a text parameter as a number; SQLite compares a number without affinity with text as
    /// smaller, so the row number gets integer affinity: CAST(ROW_NUMBER() OVER (...) AS INTEGER).</summary>
    static List<Tok> RowNumber(List<Tok> toks)
    {
        var r = new List<Tok>();
        for (int i = 0; i < toks.Count; i++)
        {
            if (toks[i].Is("row_number") && Next(toks, i + 1) is int open && toks[open].IsOp("(") && Next(toks, Close(toks, open) + 1) is int over && toks[over].Is("over")
                && Next(toks, over + 1) is int window && toks[window].IsOp("("))
            {
                int end = Close(toks, window);
                r.AddRange(Tokenize("CAST("));
                r.AddRange(toks.GetRange(i, end - i + 1));
                r.AddRange(Tokenize(" AS INTEGER)"));
                i = end;
                continue;
            }
            r.Add(toks[i]);
        }
        return r;
    }

    /// <summary>Adds the SQL Server functions SQLite lacks to a connection.</summary>
    public static void AddFunctions(SqliteConnection c)
    {
        // Texts that both read as dates compare as dates, others as text (see TableDefinition).
        c.CreateCollation("tsql_date", (x, y) => Date(x) is DateTime dx && Date(y) is DateTime dy ? dx.CompareTo(dy) : string.CompareOrdinal(x, y));
        c.CreateFunction("getdate", () => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture), false);
        c.CreateFunction("getutcdate", () => DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture), false);
        c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        // QUOTENAME(s[, q]): s in brackets (or the quote q), its closing character doubled.
        c.CreateFunction<string, string>("quotename", s => s == null ? null : "[" + s.Replace("]", "]]") + "]", true);
        c.CreateFunction<string, string, string>("quotename", (s, q) => s == null ? null : q == "'" || q == "\"" ? q + s.Replace(q, q + q) + q : "[" + s.Replace("]", "]]") + "]", true);
        // tsql_xml_nodes(xml, 'path'): the texts of the nodes at the path (child elements by name) as a JSON array (see XmlNodes).
        // SQL Server's geometry (see Geometry): a value is its WKT text, worked on by NetTopologySuite; a predicate is a bit.
        static NetTopologySuite.Geometries.Geometry G(string s) => s == null ? null : new NetTopologySuite.IO.WKTReader().Read(s);
        c.CreateFunction<string, object, string>("tsql_geom_stgeomfromtext", (s, srid) => G(s)?.AsText(), true);
        c.CreateFunction<string, string>("tsql_geom_stastext", s => G(s)?.AsText(), true);
        c.CreateFunction<string, double, string>("tsql_geom_stbuffer", (s, d) => G(s)?.Buffer(d).AsText(), true);
        c.CreateFunction<string, string, object>("tsql_geom_stdistance", (x, y) => x == null || y == null ? null : G(x).Distance(G(y)), true);
        foreach (var (name, test) in new (string, Func<NetTopologySuite.Geometries.Geometry, NetTopologySuite.Geometries.Geometry, bool>)[]
            { ("stwithin", (x, y) => x.Within(y)), ("stintersects", (x, y) => x.Intersects(y)), ("stcontains", (x, y) => x.Contains(y)) })
            c.CreateFunction<string, string, object>("tsql_geom_" + name, (x, y) => x == null || y == null ? null : test(G(x), G(y)) ? 1 : 0, true);
        c.CreateFunction<string, string, string>("tsql_xml_nodes", (x, path) =>
        {
            if (x == null) return null;
            var nodes = new[] { System.Xml.Linq.XElement.Parse("<tsql_xml>" + x + "</tsql_xml>") }.AsEnumerable();
            foreach (var step in path.Split('/', StringSplitOptions.RemoveEmptyEntries)) nodes = nodes.SelectMany(e => e.Elements(step));
            return System.Text.Json.JsonSerializer.Serialize(nodes.Select(e => e.Value));
        }, true);
        // CHECKSUM(x): an int hash of the value (032's random places: abs(CHECKSUM(NEWID())) % n).
        c.CreateFunction<object, object>("checksum", v => v == null ? null : (long)Convert.ToString(v, CultureInfo.InvariantCulture).Aggregate(-2128831035, (h, ch) => unchecked((h ^ ch) * 16777619)), true);
        c.CreateFunction<object, object, object>("tsql_add", Add, true);
        c.CreateFunction<string, string>("tsql_objname", s => s == null ? null : s.Split('.').Last().Trim('[', ']', '"'), true);
        c.CreateFunction<object, int, string>("tsql_datestyle", DateStyle, true);
        // DATALENGTH: a text's bytes as a varchar of a double-byte code page holds it (1 a character below 128, else 2; 310's hidden
        // leak point numbers tell plain ones from those with Chinese characters so), a blob's length.
        c.CreateFunction<object, object>("datalength", v => v == null ? null : v is byte[] b ? b.Length : (object)Convert.ToString(v, CultureInfo.InvariantCulture).Sum(ch => ch < 128 ? 1 : 2), true);
        c.CreateFunction<string, string, object>("charindex", (a, b) => a == null || b == null ? null : b.IndexOf(a, StringComparison.OrdinalIgnoreCase) + 1, true);
        c.CreateFunction<string, string, long, object>("charindex", (a, b, s) => a == null || b == null ? null : b.IndexOf(a, (int)Math.Max(0, s - 1), StringComparison.OrdinalIgnoreCase) + 1, true);
        // PATINDEX: where a LIKE pattern ('%[0-9]%') first matches, 0 where it does not.
        c.CreateFunction<string, string, object>("patindex", (p, s) =>
        {
            if (p == null || s == null) return null;
            var re = new StringBuilder(p.StartsWith("%") ? "" : "^");
            string inner = p.Trim('%');
            for (int i = 0; i < inner.Length; i++)
            {
                char ch = inner[i];
                int close = ch == '[' ? inner.IndexOf(']', i + 1) : -1;
                if (close > 0) { string set = inner.Substring(i + 1, close - i - 1); re.Append('[').Append(set.StartsWith("^") ? "^" + System.Text.RegularExpressions.Regex.Escape(set.Substring(1)) : System.Text.RegularExpressions.Regex.Escape(set)).Append(']'); i = close; }
                else re.Append(ch == '%' ? ".*?" : ch == '_' ? "." : System.Text.RegularExpressions.Regex.Escape(ch.ToString()));
            }
            if (!p.EndsWith("%")) re.Append('$');
            var m = System.Text.RegularExpressions.Regex.Match(s, re.ToString(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return m.Success ? m.Index + 1 : 0;
        }, true);
        c.CreateFunction<string, long, long, string, object>("stuff", (s, at, len, with) => s == null ? null : s.Remove((int)at - 1, (int)Math.Min(len, s.Length - at + 1)).Insert((int)at - 1, with ?? ""), true);
        // LEFT/RIGHT of a NULL text or length is NULL (a group with no code has no length).
        c.CreateFunction<string, long?, string>("left", (s, n) => n == null ? null : s?.Substring(0, (int)Math.Min(n.Value, s.Length)), true);
        c.CreateFunction<string, long?, string>("right", (s, n) => n == null ? null : s?.Substring(s.Length - (int)Math.Min(n.Value, s.Length)), true);
        c.CreateFunction<string, object>("year", s => Part("year", s), true);
        c.CreateFunction<string, object>("month", s => Part("month", s), true);
        c.CreateFunction<string, object>("day", s => Part("day", s), true);
        c.CreateFunction<string, string, object>("datepart", (p, s) => Part(p, s), true);
        // DATENAME as the code's server (Simplified Chinese) answers it: a month's name is its two digits ("03"), a
        // weekday's 星期日..星期六 (which the callers compare with), the other parts their numbers as text.
        c.CreateFunction<string, string, string>("datename", (p, s) => Part(p, s) is int n ? p.ToLowerInvariant() switch
        {
            "month" or "mm" or "m" => n.ToString("00"),
            "weekday" or "dw" => "星期" + "日一二三四五六"[n - 1],
            _ => n.ToString(),
        } : null, true);
        c.CreateFunction<string, double, string, string>("dateadd", DateAdd, true);
        c.CreateFunction<string, string, string, object>("datediff", DateDiff, true);
        // OBJECT_NAME(id): ids are the names. tsql_rows(table): its row count (sysindexes.rows).
        c.CreateFunction<object, object>("object_name", id => id, true);
        c.CreateFunction<string, long>("tsql_rows", name =>
        {
            using var count = c.CreateCommand();
            count.CommandText = "SELECT COUNT(*) FROM \"" + name.Replace("\"", "\"\"") + "\"";
            return (long)count.ExecuteScalar();
        }, false);
        // SCHEMA_NAME(schema_id): the one schema, dbo (sys.tables' schema_id 1), as the GIS queries ask the owner of a table.
        c.CreateFunction<object, string>("schema_name", id => Number(id) == 1 ? "dbo" : null, true);
        // SQUARE(x) and SQRT(x): 311's point tips are ordered by their distance from the view's centre.
        c.CreateFunction<object, object>("square", v => Number(v) is double d ? d * d : null, true);
        c.CreateFunction<object, object>("sqrt", v => Number(v) is double d && d >= 0 ? Math.Sqrt(d) : null, true);
        // ISNUMERIC(x): 1 when the value reads as a number (168's ignition points by the regulator's size), else 0.
        c.CreateFunction<object, long>("isnumeric", v => Number(v) is double ? 1 : 0, true);
        // FORMAT(value, pattern): .NET's format of a date or number (039's FORMAT(ReadTime, 'yyyy-MM-dd') groups readings by day),
        // where SQLite's own format() is printf's.
        c.CreateFunction<object, string, object>("format", (v, f) => v is string s && Date(s) is DateTime t ? t.ToString(f, CultureInfo.InvariantCulture)
            : Number(v) is double d ? d.ToString(f, CultureInfo.InvariantCulture) : v?.ToString(), true);
        // LIKE as SQL Server reads its pattern: [abc], [a-z] and [^abc] are sets ('站点[_]%' is a
        // literal underscore), without case; like(pattern, value[, escape]) is what SQLite's LIKE calls.
        c.CreateFunction<string, string, object>("like", (p, v) => p == null || v == null ? null : LikeRegex(p, null).IsMatch(v), true);
        c.CreateFunction<string, string, string, object>("like", (p, v, e) => p == null || v == null ? null : LikeRegex(p, e).IsMatch(v), true);
    }

    static System.Text.RegularExpressions.Regex LikeRegex(string pattern, string escape)
    {
        var re = new StringBuilder("^");
        for (int i = 0; i < pattern.Length; i++)
        {
            char c = pattern[i];
            if (!string.IsNullOrEmpty(escape) && c == escape[0] && i + 1 < pattern.Length) re.Append(System.Text.RegularExpressions.Regex.Escape(pattern[++i].ToString()));
            else if (c == '%') re.Append(@"[\s\S]*");
            else if (c == '_') re.Append(@"[\s\S]");
            else if (c == '[' && pattern.IndexOf(']', i + 1) > i + 1)
            {
                int end = pattern.IndexOf(']', i + 1);
                string set = pattern.Substring(i + 1, end - i - 1);
                bool not = set.StartsWith("^");
                re.Append(not ? "[^" : "[").Append(string.Concat((not ? set.Substring(1) : set).Select(x => x == '-' ? "-" : System.Text.RegularExpressions.Regex.Escape(x.ToString()).Replace("]", @"\]")))).Append(']');
                i = end;
            }
            else re.Append(System.Text.RegularExpressions.Regex.Escape(c.ToString()));
        }
        return new System.Text.RegularExpressions.Regex(re.Append('$').ToString(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }

    static object Add(object a, object b)
    {
        if (a == null || b == null || a is DBNull || b is DBNull) return null;
        if (a is string sa && b is string sb) return sa + sb;
        if (a is byte[] ba && b is byte[] bb) return ba.Concat(bb).ToArray();
        if (a is long la && b is long lb) return la + lb;
        if (Number(a) is double da && Number(b) is double db) return a is long && b is long ? (object)((long)da + (long)db) : da + db;
        // A date string and a number: SQL Server adds days.
        if (a is string d && Date(d) is DateTime t && Number(b) is double days) return t.AddDays(days).ToString(DateFormat, CultureInfo.InvariantCulture);
        throw new InvalidOperationException("Conversion failed when converting the varchar value '" + (a is string ? a : b) + "' to a number.");
    }

    static double? Number(object v) => v switch
    {
        long l => l,
        double d => d,
        string s when double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var x) => x,
        _ => null,
    };

    // SQL Server also reads the unseparated form yyyyMMdd (090's market summary months, "date + '01'").
    public static DateTime? Date(string s) =>
        s != null && (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var t)
            || s.Length == 8 && DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out t)) ? t : null;

    static object Part(string part, string s)
    {
        if (!(Date(s) is DateTime t)) return null;
        return part.ToLowerInvariant() switch
        {
            "year" or "yy" or "yyyy" => t.Year,
            "quarter" or "qq" or "q" => (t.Month - 1) / 3 + 1,
            "month" or "mm" or "m" => t.Month,
            "dayofyear" or "dy" or "y" => t.DayOfYear,
            "day" or "dd" or "d" => t.Day,
            "week" or "wk" or "ww" => CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(t, CalendarWeekRule.FirstDay, DayOfWeek.Sunday),
            "weekday" or "dw" => (int)t.DayOfWeek + 1,
            "hour" or "hh" => t.Hour,
            "minute" or "mi" or "n" => t.Minute,
            "second" or "ss" or "s" => t.Second,
            "millisecond" or "ms" => t.Millisecond,
            _ => null,
        };
    }

    static string DateAdd(string part, double n, string s)
    {
        if (!(Date(s) is DateTime t)) return null;
        // DATEADD(DAY, 1, '2035-04-01') compared with the text '2035-04-02' (a datetime and a varchar in
        // SQL Server, equal there): whole days added to a date alone give a date alone.
        bool dateOnly = s.Length == 10 && part.ToLowerInvariant() is "day" or "dd" or "d" or "week" or "wk" or "ww" or "month" or "mm" or "m" or "quarter" or "qq" or "q" or "year" or "yy" or "yyyy";
        int k = (int)n;
        t = part.ToLowerInvariant() switch
        {
            "year" or "yy" or "yyyy" => t.AddYears(k),
            "quarter" or "qq" or "q" => t.AddMonths(3 * k),
            "month" or "mm" or "m" => t.AddMonths(k),
            "week" or "wk" or "ww" => t.AddDays(7 * k),
            "hour" or "hh" => t.AddHours(k),
            "minute" or "mi" or "n" => t.AddMinutes(k),
            "second" or "ss" or "s" => t.AddSeconds(k),
            "millisecond" or "ms" => t.AddMilliseconds(k),
            _ => t.AddDays(k),
        };
        return t.ToString(dateOnly ? "yyyy-MM-dd" : DateFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>DATEDIFF counts the boundaries of the part crossed between the two dates.</summary>
    static object DateDiff(string part, string a, string b)
    {
        if (!(Date(a) is DateTime x) || !(Date(b) is DateTime y)) return null;
        long v = part.ToLowerInvariant() switch
        {
            "year" or "yy" or "yyyy" => y.Year - x.Year,
            "quarter" or "qq" or "q" => (y.Year - x.Year) * 4 + (y.Month - 1) / 3 - (x.Month - 1) / 3,
            "month" or "mm" or "m" => (y.Year - x.Year) * 12 + y.Month - x.Month,
            "week" or "wk" or "ww" => (long)((y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).TotalDays / 7),
            "hour" or "hh" => (long)(Trunc(y, TimeSpan.TicksPerHour) - Trunc(x, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour,
            "minute" or "mi" or "n" => (long)(Trunc(y, TimeSpan.TicksPerMinute) - Trunc(x, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute,
            "second" or "ss" or "s" => (long)(Trunc(y, TimeSpan.TicksPerSecond) - Trunc(x, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond,
            "millisecond" or "ms" => (long)(y - x).TotalMilliseconds,
            _ => (long)(y.Date - x.Date).TotalDays,
        };
        return v;
    }

    static long Trunc(DateTime t, long unit) => t.Ticks / unit * unit;

    /// <summary>CONVERT(varchar, date, style) for the styles the code uses; text that is no date stays as it is.</summary>
    static string DateStyle(object v, int style)
    {
        if (v == null || v is DBNull) return null;
        string s = Convert.ToString(v, CultureInfo.InvariantCulture);
        // SQL Server's unseparated form yyyyMMdd is a date too (072's marketing figures: CONVERT(datetime, '203109' + '01')).
        DateTime t;
        if (s.Length == 8 && DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var unseparated)) t = unseparated;
        else if (Date(s) is DateTime d && s.Contains('-')) t = d;
        else return s;
        string f = style switch
        {
            8 or 108 => "HH:mm:ss",
            12 => "yyMMdd",
            112 => "yyyyMMdd",
            102 => "yyyy.MM.dd",
            111 => "yyyy/MM/dd",
            101 => "MM/dd/yyyy",
            103 => "dd/MM/yyyy",
            20 or 120 => "yyyy-MM-dd HH:mm:ss",
            126 => "yyyy-MM-ddTHH:mm:ss.fff",
            _ => DateFormat,
        };
        return t.ToString(f, CultureInfo.InvariantCulture);
    }
}
