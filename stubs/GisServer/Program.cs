// Plain stand-in for the GIS server, a whole GIS engine that no package serves. It is not a rebuild:
// it speaks the server's framing (a request of a 4-byte length in the sender's byte order and the
// request XML, whose opName names the operation; a reply of a 4-byte network-order length, the
// PwReturn header, '#', and the operation's result) and answers the operations the jobs send, on
// map documents kept as one JSON file per map in a plain data folder (<data>/<mapName>.json, which
// the tests fill): layers with their fields and features (points, lines, polygons with attributes),
// the attribute tables linked to them, and the hydraulic model's settings. Queries, statistics,
// edits and layer information are done for real on that data; the analyses it cannot compute
// (network analysis, water quality spread, the hydraulic calculation) answer in the plainest
// correct form from the request and the stored features. An unknown opName or map answers the
// error header (flag 0, code, errmsg).
//   GisServer --port N [--port M ...] [--data DIR]
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace GisServerStandIn;

static class Program
{
    static readonly Dictionary<string, Func<Request, string>> Operations = new Dictionary<string, Func<Request, string>>();

    static int Main(string[] args)
    {
        var ports = new List<int>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") ports.Add(int.Parse(args[i + 1]));
            else if (args[i] == "--data") MapDocument.Folder = args[i + 1];
        }
        if (ports.Count == 0)
        {
            Console.Error.WriteLine("usage: GisServer --port N [--port M ...] [--data DIR]");
            return 2;
        }
        Directory.CreateDirectory(MapDocument.Folder);
        AuxDataOper.Register(Operations);
        QueryOper.Register(Operations);
        HydCalcOper.Register(Operations);
        WebGisPlusOper.Register(Operations);
        EditOper.Register(Operations);
        HitDetectOper.Register(Operations);
        // 030's GP service: its analyses, checks and exports.
        ProfileMapOper.Register(Operations);
        RegionNetOper.Register(Operations);
        IncidentOper.Register(Operations);
        TorveZaOper.Register(Operations);
        EditEntityOper.Register(Operations);
        OuterDataImportOper.Register(Operations);
        VirtualMeterOper.Register(Operations);
        TaskOper.Register(Operations);
        // The map service's export and tiles (087's maps, 088's tiles, 059's maps): drawn maps.
        MapServerOper.Register(Operations);
        AttQueryOper.Register(Operations);
        UserQueryOper.Register(Operations);
        CheckOper.Register(Operations);
        ExportOper.Register(Operations);  // after the plain GVP_QueryOper.AttQuery, which it hands other requests to
        // The older services' plug-ins: their edits, buffers and meter books, and their pipe network operations.
        PlugOper.Register(Operations);
        NetworkOper.Register(Operations);
        // 028's project data export as shape files.
        ClipOutOper.Register(Operations);
        // 059's map service: feature queries by ids, statistics and device collections.
        FeatureQueryOper.Register(Operations);
        StatOper.Register(Operations);
        // 130's media files (314's media service).
        MediaOper.Register(Operations);
        // 059's patrol areas written into a layer.
        LordaZoPlusOper.Register(Operations);
        // 059's media files sent from the mobile side.

        foreach (int port in ports)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => Accept(listener)) { IsBackground = true }.Start();
        }
        Console.WriteLine("listening on 127.0.0.1:" + string.Join(",", ports) + ", maps in " + Path.GetFullPath(MapDocument.Folder));
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    static void Accept(TcpListener listener)
    {
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() =>
            {
                using (client)
                {
                    try { Serve(client.GetStream()); }
                    catch (Exception e) { Console.Error.WriteLine("connection ended: " + e.Message); }
                }
            }) { IsBackground = true }.Start();
        }
    }

    static void Serve(NetworkStream stream)
    {
        byte[] head = new byte[4];
        stream.ReadExactly(head);
        int length = BinaryPrimitives.ReadInt32LittleEndian(head);
        byte[] body = new byte[length];
        stream.ReadExactly(body);
        byte[] reply = Binary.Bytes(Answer(Encoding.UTF8.GetString(body)));
        byte[] size = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(size, reply.Length);
        stream.Write(size);
        stream.Write(reply);
        stream.Flush();
    }

    /// <summary>The reply to one request: the header and the operation's result, or the error header.</summary>
    public static string Answer(string text)
    {
        // The clients send the serializer's whole buffer: the XML ends at the first NUL.
        int end = text.IndexOf('\0');
        if (end >= 0) text = text.Substring(0, end);
        Request request;
        try
        {
            request = new Request(XElement.Parse(text.Trim()));
        }
        catch (Exception e)
        {
            return Error("ErrXmlParse", "请求不是有效的XML：" + e.Message);
        }
        Func<Request, string> operation;
        if (!Operations.TryGetValue(request.Str("opName") ?? "", out operation))
            return Error("ErrOperNotSupport", "不支持的操作：" + request.Str("opName"));
        try
        {
            return "<PwReturn><flag>1</flag><code></code><errmsg></errmsg></PwReturn>#" + operation(request);
        }
        catch (GisError e)
        {
            return Error(e.Code, e.Message);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(request.Str("opName") + ": " + e);
            return Error("ErrUnknown", e.Message);
        }
    }

    static string Error(string code, string message)
    {
        return "<PwReturn><flag>0</flag><code>" + Xml.Escape(code) + "</code><errmsg>" + Xml.Escape(message) + "</errmsg></PwReturn>";
    }
}

/// <summary>A refusal with the server's error code.</summary>
sealed class GisError : Exception
{
    public readonly string Code;
    public GisError(string code, string message) : base(message) { Code = code; }
}

/// <summary>The request's fields (the root's child elements, named after the request class's fields).</summary>
sealed class Request
{
    readonly XElement root;
    public Request(XElement root) { this.root = root; }

    public string Str(string name) { return root.Element(name)?.Value; }
    public long Long(string name) { return long.TryParse(Str(name), out long v) ? v : 0; }
    public int Int(string name) { return (int)Long(name); }
    public double Double(string name) { return Xml.Number(Str(name)); }
    public bool Has(string name) { return root.Element(name) != null; }
    public XElement Element(string name) { return root.Element(name); }

    /// <summary>The query area that a request gives by its type field (1 rectangle, 2 circle, 4 polygon), or null for none.</summary>
    public Region Region(string typeField)
    {
        switch (Int(typeField))
        {
            case 1:
                XElement r = Element("rect") ?? throw new GisError("ErrParam", "缺少查询矩形");
                double x0 = Xml.Number(r.Element("xmin")?.Value), y0 = Xml.Number(r.Element("ymin")?.Value);
                double x1 = Xml.Number(r.Element("xmax")?.Value), y1 = Xml.Number(r.Element("ymax")?.Value);
                return new Region(new[] { new Pt(x0, y0), new Pt(x1, y0), new Pt(x1, y1), new Pt(x0, y1) });
            case 2:
                XElement c = Element("center") ?? throw new GisError("ErrParam", "缺少查询圆心");
                return new Region(new Pt(Xml.Number(c.Element("x")?.Value), Xml.Number(c.Element("y")?.Value)), Double("dRad"));
            case 4:
                var ring = (Element("pPolyXY")?.Elements("D_Dot") ?? Enumerable.Empty<XElement>())
                    .Select(d => new Pt(Xml.Number(d.Element("x")?.Value), Xml.Number(d.Element("y")?.Value))).ToArray();
                if (ring.Length < 3) throw new GisError("ErrParam", "查询多边形少于3个点");
                return new Region(ring);
            default:
                return null;
        }
    }
}

/// <summary>The XML that the replies carry: rows of elements named after their fields.</summary>
static class Xml
{
    /// <summary>Only the characters that would break the element; the clients read the rest as it stands.</summary>
    public static string Escape(string value)
    {
        return (value ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
    }

    public static double Number(string text)
    {
        return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : 0;
    }

    public static string Text(double value)
    {
        return value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string Row(string element, IEnumerable<KeyValuePair<string, string>> values)
    {
        var sb = new StringBuilder("<" + element + ">");
        foreach (var v in values)
            sb.Append('<').Append(System.Xml.XmlConvert.EncodeLocalName(v.Key)).Append('>').Append(Escape(v.Value))
              .Append("</").Append(System.Xml.XmlConvert.EncodeLocalName(v.Key)).Append('>');
        return sb.Append("</" + element + ">").ToString();
    }

    public static string Rows(string root, string element, IEnumerable<IEnumerable<KeyValuePair<string, string>>> rows)
    {
        return "<" + root + ">" + string.Concat(rows.Select(r => Row(element, r))) + "</" + root + ">";
    }

    public static KeyValuePair<string, string> V(string name, object value)
    {
        return new KeyValuePair<string, string>(name, value is double d ? Text(d) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>Ids as the server writes them: comma-separated.</summary>
    public static string Ids(IEnumerable<long> ids)
    {
        return string.Join(",", ids);
    }

    /// <summary>Ids as the clients send them: comma-separated, a range as "3-5".</summary>
    public static List<long> ParseIds(string text)
    {
        var ids = new List<long>();
        foreach (string part in (text ?? "").Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] range = part.Trim().Split('-');
            if (range.Length == 2 && long.TryParse(range[0], out long a) && long.TryParse(range[1], out long b))
                for (long i = a; i <= b; i++) ids.Add(i);
            else if (long.TryParse(part.Trim(), out long id))
                ids.Add(id);
            else
                throw new GisError("ErrParam", "编号无效：" + part);
        }
        return ids;
    }
}
