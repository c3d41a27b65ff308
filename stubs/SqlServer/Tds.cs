// Stand-in for Microsoft SQL Server's wire side: the TDS 7.4 packets and tokens that
// System.Data.SqlClient (Mono 6.8's, the .NET Core code) sends and reads.
using System.Buffers.Binary;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Reads whole TDS messages (packets up to the end-of-message bit) and writes replies as packets.</summary>
sealed class TdsStream
{
    public const byte SqlBatch = 1, Rpc = 3, Reply = 4, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18;
    readonly Stream stream;
    public int PacketSize = 4096;
    public TdsStream(Stream stream) { this.stream = stream; }

    /// <summary>Null at end of stream. Status holds the first packet's status bits (0x08/0x10: reset connection).</summary>
    public byte[] Read(out byte type, out byte status)
    {
        var body = new MemoryStream();
        var header = new byte[8];
        type = 0; status = 0;
        for (bool first = true; ; first = false)
        {
            if (!Fill(header)) return null;
            if (first) { type = header[0]; status = header[1]; }
            int length = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            var data = new byte[length - 8];
            if (!Fill(data)) return null;
            body.Write(data);
            if ((header[1] & 1) != 0) return body.ToArray();
        }
    }

    bool Fill(byte[] buffer)
    {
        for (int read = 0; read < buffer.Length;)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n <= 0) return false;
            read += n;
        }
        return true;
    }

    /// <summary>
    /// Bytes 4 and 5 of each header, the SPID, always stay 0 here, where SQL Server puts the
    /// session's process id.
    /// </summary>
    public void Write(byte type, byte[] payload)
    {
        int chunk = PacketSize - 8, offset = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(chunk, payload.Length - offset);
            var header = new byte[8];
            header[0] = type;
            header[1] = (byte)(offset + n >= payload.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(2), (ushort)(n + 8));
            header[6] = id++;
            stream.Write(header);
            stream.Write(payload, offset, n);
            offset += n;
        } while (offset < payload.Length);
        stream.Flush();
    }
}

/// <summary>Builds the token stream of one reply.</summary>
sealed class TokenWriter
{
    readonly MemoryStream ms = new();
    public byte[] ToArray() => ms.ToArray();
    public void U8(int v) => ms.WriteByte((byte)v);
    public void U16(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)v); ms.Write(b); }
    public void U32(uint v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(b, v); ms.Write(b); }
    public void I32(int v) => U32((uint)v);
    public void I64(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); ms.Write(b); }
    public void Bytes(byte[] b) => ms.Write(b);
    public void BVarChar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    /// <summary>A token whose body starts with a 2-byte length.</summary>
    public void Sized(byte token, Action<TokenWriter> body)
    {
        var inner = new TokenWriter();
        body(inner);
        var b = inner.ToArray();
        U8(token); U16(b.Length); Bytes(b);
    }

    public void EnvChange(int type, byte[] newValue, byte[] oldValue) => Sized(0xE3, w =>
    {
        w.U8(type); w.U8(newValue.Length); w.Bytes(newValue); w.U8(oldValue.Length); w.Bytes(oldValue);
    });

    public void EnvChange(int type, string newValue, string oldValue) => Sized(0xE3, w =>
    {
        w.U8(type); w.BVarChar(newValue); w.BVarChar(oldValue);
    });

    /// <summary>ERROR (0xAA) or INFO (0xAB).</summary>
    public void Message(bool error, int number, int severity, string text) => Sized((byte)(error ? 0xAA : 0xAB), w =>
    {
        // The state is always 1, the server name is followed by an empty procedure name, and the
        // line number is always 1, where SQL Server reports the error's own state, procedure and
        // line.
        w.I32(number); w.U8(1); w.U8(severity); w.UsVarChar(text); w.BVarChar(Tds.ServerName); w.BVarChar(""); w.I32(1);
    });

    public const int DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10;
    /// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF).</summary>
    public void Done(byte token, int status, long count)
    {
        // The current-command field is always 0 here, where SQL Server names the kind of statement
        // the DONE token ends.
        U8(token); U16(status); U16(0); I64(count);
    }
}

/// <summary>A TDS column type as sent in COLMETADATA and ROW tokens.</summary>
enum Kind { Int, BigInt, Bit, Float, Decimal, DateTime, NVarChar, VarBinary }

static class Tds
{
    public const string ServerName = "CityInterface";
    /// <summary>Chinese_PRC_CI_AS: varchar values the client sends are code page 936.</summary>
    public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
    static readonly DateTime Base1900 = new(1900, 1, 1);

    public static void TypeInfo(TokenWriter w, Kind kind, int scale, bool max)
    {
        switch (kind)
        {
            case Kind.Int: w.U8(0x26); w.U8(4); break;
            case Kind.BigInt: w.U8(0x26); w.U8(8); break;
            case Kind.Bit: w.U8(0x68); w.U8(1); break;
            case Kind.Float: w.U8(0x6D); w.U8(8); break;
            // Every decimal column is announced with precision 38 and 17-byte values, whatever its
            // declared precision, where SQL Server sends the column's own precision.
            case Kind.Decimal: w.U8(0x6A); w.U8(17); w.U8(38); w.U8(scale); break;
            case Kind.DateTime: w.U8(0x6F); w.U8(8); break;
            // Non-max string and binary columns are always announced with a maximum of 8000 bytes,
            // where SQL Server sends each column's declared maximum length.
            case Kind.NVarChar: w.U8(0xE7); w.U16(max ? 0xFFFF : 8000); w.Bytes(Collation); break;
            case Kind.VarBinary: w.U8(0xA5); w.U16(max ? 0xFFFF : 8000); break;
        }
    }

    /// <summary>One value of a ROW token; value is already of the kind's .NET type, or null.</summary>
    public static void Value(TokenWriter w, Kind kind, int scale, bool max, object value)
    {
        if (value == null)
        {
            if (kind == Kind.NVarChar || kind == Kind.VarBinary)
            {
                if (max) w.I64(-1); else w.U16(0xFFFF);
            }
            else w.U8(0);
            return;
        }
        switch (kind)
        {
            case Kind.Int: w.U8(4); w.I32((int)value); break;
            case Kind.BigInt: w.U8(8); w.I64((long)value); break;
            case Kind.Bit: w.U8(1); w.U8((bool)value ? 1 : 0); break;
            case Kind.Float: w.U8(8); w.I64(BitConverter.DoubleToInt64Bits((double)value)); break;
            case Kind.Decimal:
                {
                    var d = Math.Round((decimal)value, scale, MidpointRounding.AwayFromZero);
                    var bits = decimal.GetBits(d);
                    var mantissa = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
                    int e = (bits[3] >> 16) & 0xFF;
                    mantissa = e <= scale ? mantissa * BigInteger.Pow(10, scale - e) : mantissa / BigInteger.Pow(10, e - scale);
                    var m = new byte[16];
                    mantissa.TryWriteBytes(m, out _, isUnsigned: true);
                    w.U8(17); w.U8(d < 0 ? 0 : 1); w.Bytes(m);
                    break;
                }
            case Kind.DateTime:
                {
                    var t = (DateTime)value;
                    int days = (int)(t.Date - Base1900).TotalDays;
                    long ticks = (long)Math.Round(t.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    if (ticks >= 300L * 86400) { days++; ticks = 0; }
                    w.U8(8); w.I32(days); w.U32((uint)ticks);
                    break;
                }
            case Kind.NVarChar:
            case Kind.VarBinary:
                {
                    var b = value as byte[] ?? Encoding.Unicode.GetBytes((string)value);
                    if (!max) { w.U16(b.Length); w.Bytes(b); break; }
                    w.I64(b.Length);
                    if (b.Length > 0) { w.I32(b.Length); w.Bytes(b); }
                    w.I32(0);
                    break;
                }
        }
    }
}

/// <summary>A table-valued parameter's rows, by its columns' places in its table type (CREATE TYPE name AS TABLE).</summary>
sealed record TableValue(string TypeName)
{
    public List<object[]> Rows { get; } = new();
}

/// <summary>Reads the fields of a client message (login, batch, RPC parameters).</summary>
sealed class TokenReader
{
    readonly byte[] b;
    public int Pos;
    public TokenReader(byte[] b, int pos = 0) { this.b = b; Pos = pos; }
    public bool End => Pos >= b.Length;
    public byte U8() => b[Pos++];
    public int U16() { int v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(Pos)); Pos += 2; return v; }
    public uint U32() { uint v = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
    public long I64() { long v = BinaryPrimitives.ReadInt64LittleEndian(b.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var r = b.AsSpan(Pos, n).ToArray(); Pos += n; return r; }
    public string Unicode(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => Unicode(U8());

    /// <summary>Skips ALL_HEADERS (transaction descriptor and the like) at the start of a batch, RPC or TM request.</summary>
    public void SkipAllHeaders()
    {
        int total = (int)BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(Pos));
        Pos += total;
    }

    /// <summary>A parameter's TYPE_INFO followed by its value; returns the value as a plain .NET object (null for NULL).</summary>
    public object TypedValue(out bool isString)
    {
        byte type = U8();
        isString = false;
        switch (type)
        {
            case 0x1F: return null;                                  // NULL
            case 0x30: return U8();                                  // tinyint
            case 0x32: return U8() != 0;                             // bit
            case 0x34: return (short)U16();                          // smallint
            case 0x38: return (int)U32();                            // int
            case 0x7F: return I64();                                 // bigint
            case 0x3B: return (double)BitConverter.Int32BitsToSingle((int)U32());
            case 0x3E: return BitConverter.Int64BitsToDouble(I64());
            case 0x3D: return DateTimeValue(8);
            case 0x3A: return DateTimeValue(4);
            case 0x3C: return MoneyValue(8);
            case 0x7A: return MoneyValue(4);
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                {
                    U8();                                            // max length
                    int len = U8();
                    if (len == 0) return null;
                    switch (type)
                    {
                        case 0x26: return len switch { 1 => (object)U8(), 2 => (short)U16(), 4 => (int)U32(), _ => I64() };
                        case 0x68: return U8() != 0;
                        case 0x6D: return len == 4 ? (double)BitConverter.Int32BitsToSingle((int)U32()) : BitConverter.Int64BitsToDouble(I64());
                        case 0x6E: return MoneyValue(len);
                        case 0x6F: return DateTimeValue(len);
                        default: return new Guid(Bytes(16));
                    }
                }
            case 0x6A: case 0x6C:                                    // decimal, numeric
                {
                    U8(); U8(); int scale = U8();
                    int len = U8();
                    if (len == 0) return null;
                    bool positive = U8() == 1;
                    var mantissa = new BigInteger(Bytes(len - 1), isUnsigned: true);
                    // A mantissa past .NET decimal's 96-bit range throws OverflowException in this
                    // cast, where SQL Server accepts decimal values of up to 38 digits.
                    var d = (decimal)mantissa / (decimal)Math.Pow(10, scale);
                    return positive ? d : -d;
                }
            case 0x28:                                               // date
                {
                    int len = U8();
                    return len == 0 ? null : new DateTime(1, 1, 1).AddDays(Int24());
                }
            case 0x29: case 0x2A: case 0x2B:                         // time, datetime2, datetimeoffset
                {
                    int scale = U8();
                    int len = U8();
                    if (len == 0) return null;
                    int timeLen = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    var tb = Bytes(timeLen);
                    long units = 0;
                    for (int i = timeLen - 1; i >= 0; i--) units = units * 256 + tb[i];
                    var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - scale));
                    if (type == 0x29) return new DateTime(1900, 1, 1) + time;
                    var dt = new DateTime(1, 1, 1).AddDays(Int24()) + time;
                    // TDS sends a datetimeoffset's date and time in UTC. Adding the offset gives
                    // the local time, and the offset itself is then dropped, where SQL Server
                    // keeps the value together with its offset.
                    if (type == 0x2B) { short offset = (short)U16(); dt = dt.AddMinutes(offset); }
                    return dt;
                }
            case 0xA5: case 0xAD:                                    // varbinary, binary
                {
                    int max = U16();
                    return max == 0xFFFF ? Plp() : UShortBytes();
                }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:              // varchar, char, nvarchar, nchar
                {
                    int max = U16();
                    var collation = Bytes(5);
                    var data = max == 0xFFFF ? Plp() : UShortBytes();
                    isString = true;
                    return data == null ? null : Decode(data, type == 0xE7 || type == 0xEF, collation);
                }
            case 0x22: case 0x23: case 0x63:                         // image, text, ntext
                {
                    U32();
                    var collation = type == 0x22 ? null : Bytes(5);
                    uint len = U32();
                    if (len == 0xFFFFFFFF) return null;
                    var data = Bytes((int)len);
                    if (type == 0x22) return data;
                    isString = true;
                    return Decode(data, type == 0x63, collation);
                }
            case 0xF1:                                               // xml
                {
                    if (U8() != 0) { BVarChar(); BVarChar(); Unicode(U16()); }
                    var data = Plp();
                    isString = true;
                    return data == null ? null : Encoding.Unicode.GetString(data);
                }
            case 0xF3:                                               // table-valued parameter
                {
                    BVarChar(); BVarChar();
                    var table = new TableValue(BVarChar());
                    int count = U16();
                    var columns = new List<(byte[] typeInfo, bool absent)>();
                    for (int c = 0; count != 0xFFFF && c < count; c++)
                    {
                        U32();
                        int flags = U16();
                        int at = Pos;
                        byte columnType = U8();
                        Pos += columnType switch
                        {
                            0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x24 or 0x29 or 0x2A or 0x2B => 1,
                            0x6A or 0x6C => 3,
                            0xA5 or 0xAD => 2,
                            0xA7 or 0xAF or 0xE7 or 0xEF => 7,
                            _ => 0,
                        };
                        columns.Add((b.AsSpan(at, Pos - at).ToArray(), (flags & 0x200) != 0));  // fDefault: no value is sent
                        BVarChar();
                    }
                    // TVP_ORDER_UNIQUE (0x10) and TVP_COLUMN_ORDERING (0x11) are read past; TVP_END_TOKEN (0) ends them.
                    for (byte token; (token = U8()) != 0;) Pos += U16() * (token == 0x10 ? 3 : 2);
                    // TVP_ROW (1) tokens, each a value of every column as its TYPE_INFO tells, to TVP_END_TOKEN.
                    while (U8() == 1)
                    {
                        var row = new object[columns.Count];
                        for (int c = 0; c < columns.Count; c++)
                        {
                            if (columns[c].absent) continue;
                            var value = new TokenReader(columns[c].typeInfo.Concat(b.Skip(Pos)).ToArray());
                            row[c] = value.TypedValue(out _);
                            Pos += value.Pos - columns[c].typeInfo.Length;
                        }
                        table.Rows.Add(row);
                    }
                    return table;
                }
            default:
                // sql_variant (0x62) and CLR user-defined type (0xF0) parameters, among others,
                // end here with an exception, though SQL Server accepts them.
                throw new NotSupportedException("parameter type 0x" + type.ToString("X2") + " is not supported by this stand-in");
        }
    }

    int Int24() { int v = b[Pos] | b[Pos + 1] << 8 | b[Pos + 2] << 16; Pos += 3; return v; }

    byte[] UShortBytes()
    {
        int len = U16();
        return len == 0xFFFF ? null : Bytes(len);
    }

    byte[] Plp()
    {
        long total = I64();
        if (total == -1) return null;
        var ms = new MemoryStream();
        for (uint chunk; (chunk = U32()) != 0;) ms.Write(Bytes((int)chunk));
        return ms.ToArray();
    }

    object DateTimeValue(int len)
    {
        if (len == 4) { int d = U16(), m = U16(); return new DateTime(1900, 1, 1).AddDays(d).AddMinutes(m); }
        int days = (int)U32(); uint ticks = U32();
        return new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(ticks * (double)TimeSpan.TicksPerSecond / 300));
    }

    object MoneyValue(int len)
    {
        long v = len == 4 ? (int)U32() : ((long)(int)U32() << 32) | U32();
        return v / 10000m;
    }

    static string Decode(byte[] data, bool unicode, byte[] collation)
    {
        if (unicode) return Encoding.Unicode.GetString(data);
        int lcid = collation[0] | collation[1] << 8 | (collation[2] & 0x0F) << 16;
        // Only Chinese, Japanese and Korean LCIDs get their own code page, and the fifth collation
        // byte (the sort id) is never read. Every other collation, Cyrillic or Greek among them,
        // decodes as 1252, where SQL Server uses that collation's own code page.
        int codePage = (lcid & 0x3FF) switch { 0x04 => lcid == 0x0404 || lcid == 0x0C04 ? 950 : 936, 0x11 => 932, 0x12 => 949, _ => 1252 };
        return Encoding.GetEncoding(codePage).GetString(data);
    }
}
