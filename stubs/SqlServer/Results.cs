// Stand-in for SQL Server's result sets: SQLite rows sent as COLMETADATA and ROW tokens, each
// column typed as SQL Server would type it (from the column's declared type, else from its values).
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn;

static class Results
{
    sealed class Column
    {
        public string Name;
        public string Declared;
        public Kind Kind;
        public int Scale;
        public bool Max;
    }

    /// <summary>Writes the reader's rows; returns how many. With keyInfo (SET NO_BROWSETABLE ON) the columns' base tables
    /// and keys follow the columns' metadata (TABNAME, COLINFO), and a table's INTEGER PRIMARY KEY is an identity column.</summary>
    public static long Write(SqliteConnection db, string sql, SqliteDataReader reader, TokenWriter w, bool keyInfo = false)
    {
        var declared = DeclaredTypes(db, sql, reader.FieldCount);
        var origins = keyInfo ? Origins(db, sql, reader.FieldCount) : null;
        var columns = Enumerable.Range(0, reader.FieldCount).Select(i => new Column { Name = reader.GetName(i), Declared = declared[i] }).ToArray();
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[columns.Length];
            for (int i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            rows.Add(row);
        }
        for (int i = 0; i < columns.Length; i++) Type(columns[i], rows.Select(r => r[i]));
        var converted = rows.Select(r => r.Select((v, i) => Convert(columns[i], v)).ToArray()).ToList();

        w.U8(0x81);
        w.U16(columns.Length);
        foreach (var c in columns)
        {
            w.U32(0);
            w.U16(0x0001 | 0x0008 | (origins != null && origins[Array.IndexOf(columns, c)].identity ? 0x0010 : 0));   // nullable, read/write, identity
            Tds.TypeInfo(w, c.Kind, c.Scale, c.Max);
            w.BVarChar(c.Name);
        }
        if (origins != null)
        {
            var tables = origins.Where(o => o.table != null).Select(o => o.table).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            w.Sized(0xA4, x => { foreach (var t in tables) { x.U8(1); x.UsVarChar(t); } });
            w.Sized(0xA5, x =>
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    var o = origins[i];
                    bool renamed = o.column != null && !o.column.Equals(columns[i].Name, StringComparison.OrdinalIgnoreCase);
                    x.U8(i + 1);
                    x.U8(o.table == null ? 0 : tables.FindIndex(t => t.Equals(o.table, StringComparison.OrdinalIgnoreCase)) + 1);
                    x.U8((o.table == null ? 0x04 : 0) | (o.key ? 0x08 : 0) | (renamed ? 0x20 : 0));
                    if (renamed) x.BVarChar(o.column);
                }
            });
        }
        foreach (var row in converted)
        {
            w.U8(0xD1);
            for (int i = 0; i < columns.Length; i++) Tds.Value(w, columns[i].Kind, columns[i].Scale, columns[i].Max, row[i]);
        }
        return rows.Count;
    }

    /// <summary>The declared column types ("nvarchar(50)", "decimal(18,2)", "" for expressions), read by preparing the statement again.</summary>
    static string[] DeclaredTypes(SqliteConnection db, string sql, int count)
    {
        var result = new string[count];
        if (raw.sqlite3_prepare_v2(db.Handle, sql, out sqlite3_stmt stmt) == raw.SQLITE_OK)
            using (stmt)
                for (int i = 0; i < count && i < raw.sqlite3_column_count(stmt); i++)
                {
                    result[i] = raw.sqlite3_column_decltype(stmt, i).utf8_to_string();
                    // A bigint IDENTITY column (SQLite's INTEGER PRIMARY KEY) that tsql_bigint_identity names goes out as bigint.
                    if (string.Equals(result[i], "INTEGER", StringComparison.OrdinalIgnoreCase) &&
                        BigIntIdentity(db, raw.sqlite3_column_table_name(stmt, i).utf8_to_string(), raw.sqlite3_column_origin_name(stmt, i).utf8_to_string()))
                        result[i] = "bigint";
                }
        return result.Select(s => (s ?? "").ToLowerInvariant()).ToArray();
    }

    /// <summary>Each column's table and column (null for an expression), whether it is of its table's primary key, and whether
    /// it is the table's INTEGER PRIMARY KEY (an IDENTITY column of the schema).</summary>
    static (string table, string column, bool key, bool identity)[] Origins(SqliteConnection db, string sql, int count)
    {
        var result = new (string, string, bool, bool)[count];
        if (raw.sqlite3_prepare_v2(db.Handle, sql, out sqlite3_stmt stmt) == raw.SQLITE_OK)
            using (stmt)
                for (int i = 0; i < count && i < raw.sqlite3_column_count(stmt); i++)
                {
                    string table = raw.sqlite3_column_table_name(stmt, i).utf8_to_string(), column = raw.sqlite3_column_origin_name(stmt, i).utf8_to_string();
                    if (table == null || column == null) continue;
                    raw.sqlite3_table_column_metadata(db.Handle, "main", table, column, out var type, out _, out _, out int key, out _);
                    result[i] = (table, column, key != 0, key != 0 && string.Equals(type, "INTEGER", StringComparison.OrdinalIgnoreCase));
                }
        return result;
    }

    static bool BigIntIdentity(SqliteConnection db, string table, string column)
    {
        if (table == null || column == null ||
            raw.sqlite3_prepare_v2(db.Handle, "SELECT 1 FROM tsql_bigint_identity WHERE tbl = ?1 AND col = ?2", out sqlite3_stmt stmt) != raw.SQLITE_OK)
            return false;
        using (stmt)
        {
            raw.sqlite3_bind_text(stmt, 1, table);
            raw.sqlite3_bind_text(stmt, 2, column);
            return raw.sqlite3_step(stmt) == raw.SQLITE_ROW;
        }
    }

    static void Type(Column c, IEnumerable<object> values)
    {
        string d = c.Declared;
        var present = values.Where(v => v != null).ToList();
        if (d.Contains("bigint")) c.Kind = Kind.BigInt;
        else if (d.Contains("int")) c.Kind = present.All(v => v is long l && l >= int.MinValue && l <= int.MaxValue) ? Kind.Int : Kind.BigInt;
        else if (d.StartsWith("bit")) c.Kind = Kind.Bit;
        else if (d.Contains("float") || d.Contains("real") || d.Contains("double")) c.Kind = Kind.Float;
        else if (d.Contains("decimal") || d.Contains("numeric") || d.Contains("money"))
        {
            c.Kind = Kind.Decimal;
            var parts = d.Split('(', ',', ')');
            c.Scale = d.Contains("money") ? 4 : parts.Length > 2 && int.TryParse(parts[2], out var s) ? s : 0;
        }
        else if (d.Contains("date") || d.Contains("time")) c.Kind = Kind.DateTime;
        else if (d.Contains("binary") || d.Contains("image") || d.Contains("blob")) c.Kind = Kind.VarBinary;
        else if (d.Length > 0) c.Kind = Kind.NVarChar;
        // An expression: typed by its values.
        else if (present.Count > 0 && present.All(v => v is long)) c.Kind = present.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? Kind.Int : Kind.BigInt;
        else if (present.Count > 0 && present.All(v => v is long || v is double)) c.Kind = Kind.Float;
        else if (present.Count > 0 && present.All(v => v is byte[])) c.Kind = Kind.VarBinary;
        // GETDATE(), DATEADD(), MAX(a datetime column): text in the form the stand-in stores datetimes in.
        else if (present.Count > 0 && present.All(v => v is string s && StoredDate.IsMatch(s))) c.Kind = Kind.DateTime;
        else c.Kind = Kind.NVarChar;
        // A value the declared type cannot hold (SQLite keeps what it is given) sends the column as text.
        if (c.Kind != Kind.NVarChar && c.Kind != Kind.VarBinary && present.Any(v => Convert(c, v) == null)) c.Kind = Kind.NVarChar;
        if (c.Kind == Kind.NVarChar) c.Max = present.Any(v => Text(v).Length > 4000);
        if (c.Kind == Kind.VarBinary) c.Max = present.Any(v => v is not byte[] b || b.Length > 8000);
    }

    static readonly Regex StoredDate = new(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

    static string Text(object v) => v is byte[] b ? System.Convert.ToBase64String(b) : System.Convert.ToString(v, CultureInfo.InvariantCulture);

    /// <summary>The value as the kind's .NET type, or null when it cannot be one.</summary>
    static object Convert(Column c, object v)
    {
        if (v == null) return null;
        var inv = CultureInfo.InvariantCulture;
        switch (c.Kind)
        {
            case Kind.Int: return v is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : v is double d0 && d0 == Math.Floor(d0) && Math.Abs(d0) < int.MaxValue ? (int)d0 : null;
            case Kind.BigInt: return v is long ? v : v is double d1 && d1 == Math.Floor(d1) ? (long)d1 : null;
            case Kind.Bit: return v is long b ? b != 0 : v is string s && bool.TryParse(s, out var bs) ? bs : null;
            case Kind.Float: return v is long or double ? System.Convert.ToDouble(v, inv) : null;
            case Kind.Decimal:
                return v is long or double ? System.Convert.ToDecimal(v, inv)
                     : v is string ds && decimal.TryParse(ds, NumberStyles.Float, inv, out var dv) ? dv : null;
            case Kind.DateTime: return v is string t ? TSql.Date(t) : null;
            case Kind.VarBinary: return v as byte[] ?? (object)System.Text.Encoding.UTF8.GetBytes(Text(v));
            default: return Text(v);
        }
    }
}
