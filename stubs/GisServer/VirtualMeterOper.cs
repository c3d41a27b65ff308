// The virtual flow meters of the GIS server stand-in (GVP_VirtualMeter.Oper, 273's plug-in): the map's
// layer 虚拟流量表 holds them as points, with their number, place, area (管辖区域, "x,y;x,y;..."), users,
// total use, loss, loss rate, remark and water meters (水表: their uses, comma-separated). OperType
// 0 tells whether a pipe (a line feature) lies in dRect; 1 adds a meter at pntDot; 2 sets the values
// given of the meter OID; 3 deletes it; 4 works out the loss (Total less the water meters' uses) and
// its rate (the loss over Total), from the request's values or, where it gives none, the meter's;
// 5 finds the meters that lie in Region (a polygon "x,y,x,y,..."; all for none). The reply is seven
// fields joined by '#': is a pipe, added, edited, deleted, the meters found (rows of their fields),
// the loss and the rate.
using System.Globalization;

namespace GisServerStandIn;

static class VirtualMeterOper
{
    const string LayerName = "虚拟流量表";

    static readonly string[][] Values =
    {
        new[] { "NO", "编号" }, new[] { "Position", "位置" }, new[] { "Region", "管辖区域" }, new[] { "User", "用户数" },
        new[] { "Total", "总用量" }, new[] { "Lose", "漏损量" }, new[] { "LoseRate", "漏损率" }, new[] { "Remark", "备注" },
        new[] { "Watermeters", "水表" }
    };

    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_VirtualMeter.Oper"] = Oper;
    }

    static string Oper(Request request)
    {
        string type = request.Str("OperType");
        bool edit = type == "1" || type == "2" || type == "3";
        return MapDocument.Use(request, edit, map =>
        {
            var reply = new[] { "false", "false", "false", "false", "", "0", "0" };
            Layer meters = map.LayerByName(LayerName);
            switch (type)
            {
                case "0":
                    var rect = new Region(Corners(request));
                    reply[0] = map.layers.Where(l => l.geometryType == "line").SelectMany(l => l.features).Any(f => rect.Intersects(f.geometry)) ? "true" : "false";
                    break;
                case "1":
                    if (string.IsNullOrEmpty(request.Str("NO"))) throw new GisError("ErrParam", "缺少虚拟流量表编号");
                    var added = new Feature { OID = meters.features.Count == 0 ? 1 : meters.features.Max(f => f.OID) + 1 };
                    added.geometry = new Geometry { x = Xml.Number(request.Element("pntDot")?.Element("x")?.Value), y = Xml.Number(request.Element("pntDot")?.Element("y")?.Value) };
                    Set(meters, added, request);
                    meters.features.Add(added);
                    reply[1] = "true";
                    break;
                case "2":
                    Set(meters, meters.Feature(request.Long("OID")), request);
                    reply[2] = "true";
                    break;
                case "3":
                    meters.features.Remove(meters.Feature(request.Long("OID")));
                    reply[3] = "true";
                    break;
                case "4":
                    Feature meter = string.IsNullOrEmpty(request.Str("Total")) || string.IsNullOrEmpty(request.Str("Watermeters")) ? meters.Feature(request.Long("OID")) : null;
                    double total = Xml.Number(meter == null ? request.Str("Total") : meter.Value("总用量"));
                    if (total <= 0) throw new GisError("ErrParam", "总用量无效");
                    double used = (meter == null ? request.Str("Watermeters") : meter.Value("水表") ?? "").Split(',').Where(u => u.Trim() != "").Sum(u => Xml.Number(u.Trim()));
                    reply[5] = Xml.Text(total - used);
                    reply[6] = Xml.Text((total - used) / total);
                    break;
                case "5":
                    var region = Ring(request.Str("Region"));
                    reply[4] = string.Concat(meters.features.Where(f => region == null || region.Intersects(f.geometry)).Select(f => Row(meters, f)));
                    break;
                default:
                    throw new GisError("ErrParam", "操作类型无效：" + type);
            }
            return string.Join("#", reply);
        });
    }

    /// <summary>The values the request gives (not empty) set on the meter's fields that the layer has.</summary>
    static void Set(Layer meters, Feature meter, Request request)
    {
        foreach (string[] v in Values)
            if (!string.IsNullOrEmpty(request.Str(v[0])) && meters.Known(v[1])) meter.attributes[v[1]] = request.Str(v[0]);
    }

    static Pt[] Corners(Request request)
    {
        var r = request.Element("dRect") ?? throw new GisError("ErrParam", "缺少查询矩形");
        double x0 = Xml.Number(r.Element("xmin")?.Value), y0 = Xml.Number(r.Element("ymin")?.Value);
        double x1 = Xml.Number(r.Element("xmax")?.Value), y1 = Xml.Number(r.Element("ymax")?.Value);
        return new[] { new Pt(x0, y0), new Pt(x1, y0), new Pt(x1, y1), new Pt(x0, y1) };
    }

    static Region Ring(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return null;
        double[] n = text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(Xml.Number).ToArray();
        if (n.Length < 6) throw new GisError("ErrParam", "查询区域少于3个点");
        return new Region(Enumerable.Range(0, n.Length / 2).Select(i => new Pt(n[2 * i], n[2 * i + 1])).ToArray());
    }

    static string Row(Layer meters, Feature meter)
    {
        var values = new List<KeyValuePair<string, string>>
        {
            Xml.V("LayerID", meters.id), Xml.V("OID", meter.OID), Xml.V("ElemID", meter.OID), Xml.V("MediaFlag", meter.mediaFlag), Xml.V("AuxFlag", 0)
        };
        values.AddRange(meters.fields.Select(f => Xml.V(f.name, meter.Value(f.name) ?? "")));
        return Xml.Row("VirtualMeter", values);
    }
}
