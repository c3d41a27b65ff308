// Stand-in for SQL Server's bulk load, as SqlBulkCopy drives it: the batch that asks for the
// destination's columns (@@trancount, the columns under FMTONLY, sp_tablecollations_100), the
// "insert bulk" statement, and the BulkLoad message of COLMETADATA and ROW tokens, whose rows go
// into the table by INSERT.
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed partial class Session
{
    public const byte BulkLoad = 7;

    static readonly Regex BulkMetadata = new(@"^\s*select\s+@@trancount\s*;\s*SET\s+FMTONLY\s+ON\s+select\s+\*\s+from\s+(?<table>.+?)\s+SET\s+FMTONLY\s+OFF", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    static readonly Regex InsertBulk = new(@"^\s*insert\s+bulk\s+(?<table>\S+)\s*\((?<columns>.*)\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    /// <summary>The table and columns of the last "insert bulk", which the next BulkLoad message fills.</summary>
    string bulkTable;

    static string Unquote(string name)
    {
        name = name.Trim();
        int dot = name.LastIndexOf('.');
        if (dot >= 0 && !name.EndsWith("\"")) name = name.Substring(dot + 1);
        return name.Trim('[', ']', '"');
    }

    /// <summary>A batch of the bulk load's own, answered here; false for any other batch.</summary>
    bool BulkBatch(string sql, TokenWriter w)
    {
        var m = BulkMetadata.Match(sql);
        if (m.Success)
        {
            string table = Unquote(m.Groups["table"].Value).Replace("\"", "\"\"");
            Query("SELECT 0 AS trancount", w);
            Query("SELECT * FROM \"" + table + "\" WHERE 0 = 1", w);
            Query("SELECT p.cid + 1 AS colid, p.name AS name, NULL AS tds_collation, NULL AS collation_name FROM pragma_table_info('" + table.Replace("'", "''") + "') p ORDER BY p.cid", w);
            w.Done(0xFD, 0, 0);
            return true;
        }
        m = InsertBulk.Match(sql);
        if (!m.Success) return false;
        bulkTable = Unquote(m.Groups["table"].Value);
        w.Done(0xFD, 0, 0);
        return true;
    }

    void Query(string sql, TokenWriter w)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        cmd.Transaction = tx;
        using var reader = cmd.ExecuteReader();
        long rows = Results.Write(db, sql, reader, w);
        w.Done(0xFD, TokenWriter.DoneMore | TokenWriter.DoneCount, rows);
    }

    /// <summary>The BulkLoad message: its COLMETADATA names the columns, each ROW is inserted.</summary>
    void Bulk(byte[] msg)
    {
        var w = new TokenWriter();
        try
        {
            if (bulkTable == null) throw new StandInException(4807, "The bulk load has no insert bulk statement before it.");
            var r = new TokenReader(msg);
            if (r.U8() != 0x81) throw new StandInException(4807, "The bulk load has no column metadata.");
            int count = r.U16();
            var names = new List<string>();
            var types = new List<byte[]>();
            for (int i = 0; i < count; i++)
            {
                r.U32();
                r.U16();
                int start = r.Pos;
                r.Pos += TypeInfoLength(msg[start]);
                types.Add(msg.AsSpan(start, r.Pos - start).ToArray());
                names.Add(r.BVarChar());
            }
            string insert = "INSERT INTO \"" + bulkTable.Replace("\"", "\"\"") + "\" (" + string.Join(", ", names.Select(n => "\"" + n.Replace("\"", "\"\"") + "\"")) +
                            ") VALUES (" + string.Join(", ", names.Select((n, i) => "$p" + i)) + ")";
            long rows = 0;
            while (!r.End && msg[r.Pos] == 0xD1)
            {
                r.Pos++;
                using var cmd = db.CreateCommand();
                cmd.CommandText = insert;
                cmd.Transaction = tx;
                for (int i = 0; i < count; i++)
                {
                    // The value is read as an RPC parameter is: its column's TYPE_INFO, then the value itself.
                    var typed = new TokenReader(types[i].Concat(msg.AsSpan(r.Pos).ToArray()).ToArray());
                    object value = typed.TypedValue(out _);
                    r.Pos += typed.Pos - types[i].Length;
                    cmd.Parameters.AddWithValue("$p" + i, ForSqlite(value));
                }
                cmd.ExecuteNonQuery();
                rows++;
            }
            w.Done(0xFD, TokenWriter.DoneCount, rows);
        }
        catch (Exception e) when (e is SqliteException or StandInException or NotSupportedException)
        {
            Log("bulk load error: " + e.Message);
            Error(w, e is NotSupportedException ? new StandInException(4807, e.Message) : e);
            w.Done(0xFD, TokenWriter.DoneError, 0);
        }
        bulkTable = null;
        tds.Write(TdsStream.Reply, w.ToArray());
    }

    /// <summary>How many bytes a column's TYPE_INFO takes (the types SqlBulkCopy sends for the stand-in's columns and their like).</summary>
    static int TypeInfoLength(byte type)
    {
        switch (type)
        {
            case 0x1F: case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3B: case 0x3E: case 0x3D: case 0x3A: case 0x3C: case 0x7A: case 0x28:
                return 1;
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: case 0x29: case 0x2A: case 0x2B:
                return 2;
            case 0xA5: case 0xAD:
                return 3;
            case 0x6A: case 0x6C:
                return 4;
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                return 8;
            default:
                throw new NotSupportedException("bulk load of type 0x" + type.ToString("X2") + " is not supported by this stand-in");
        }
    }
}
