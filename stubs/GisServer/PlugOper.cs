// Operations of the GIS server stand-in that the plug-ins of the older Peldavia.MapGISCitySvr services send, done on the map
// documents: a new feature (GVP_EditOper.Edit with addnew: the layer layerID, its points pXY, the fields fieldkey and values
// fieldvalue, each comma-separated; a point layer takes the first point, a line layer the path, a polygon layer the ring:
// its OID), and the meter book of a water meter (GVP_SelveLiaOper.QueryWaterGridArea: the meters of the layer nLayerID whose
// 水表号, or 编号 for a layer without it, is strWaterMeterNo, and for each the areas of the map's polygon layers with a 表册号
// field that hold it: a Record row of the area's OID, 设备编码 and 表册号 and the meter's 横坐标 and 纵坐标; none, a line break),
// and the buffers of points, lines and areas (GVP_EditOper.CalculateBuffer: strDotsInfo "count;x!y:x!y...", strLineInfo and
// strRegInfo "count;id!x!y:id!x!y..." with the vertices of each id in order, dradius: one Buffer row whose Points, Lines and Regs
// hold a polygon "x,y,x,y..." per point, line or area, '#' between them; a buffer is the outline around circles of dradius at the
// vertices, which is exact for a point, a segment and a convex area).
using System.Xml.Linq;

namespace GisServerStandIn;

static class PlugOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_EditOper.Edit"] = Edit;
        operations["GVP_SelveLiaOper.QueryWaterGridArea"] = QueryWaterGridArea;
        operations["GVP_EditOper.CalculateBuffer"] = CalculateBuffer;
    }

    /// <summary>The request's points (the D_Dot elements of the field).</summary>
    public static Pt[] Points(Request request, string field)
    {
        return (request.Element(field)?.Elements("D_Dot") ?? Enumerable.Empty<XElement>())
            .Select(d => new Pt(Xml.Number(d.Element("x")?.Value), Xml.Number(d.Element("y")?.Value))).ToArray();
    }

    static string Edit(Request request)
    {
        if (request.Str("addnew") != "true") throw new GisError("ErrParam", "只支持新增要素");
        Pt[] points = Points(request, "pXY");
        if (points.Length == 0) throw new GisError("ErrParam", "缺少要素坐标");
        string keys = request.Str("fieldkey") ?? "", values = request.Str("fieldvalue") ?? "";
        string[] fields = keys == "" ? new string[0] : keys.Split(',');
        string[] texts = values.Split(',');
        if (fields.Length > 0 && fields.Length != texts.Length) throw new GisError("ErrParam", "字段与值的个数不一致");
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("layerID"));
            var feature = new Feature { OID = layer.features.Count == 0 ? 1 : layer.features.Max(f => f.OID) + 1 };
            for (int i = 0; i < fields.Length; i++)
            {
                if (!layer.Known(fields[i]) || fields[i] == "OID") throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + fields[i]);
                feature.attributes[fields[i]] = texts[i];
            }
            var coordinates = new List<List<List<double>>> { points.Select(p => new List<double> { p.X, p.Y }).ToList() };
            if (layer.geometryType == "line") feature.geometry = new Geometry { paths = coordinates };
            else if (layer.geometryType == "polygon") feature.geometry = new Geometry { rings = coordinates };
            else feature.geometry = new Geometry { x = points[0].X, y = points[0].Y };
            layer.features.Add(feature);
            return feature.OID.ToString();
        });
    }

    static string QueryWaterGridArea(Request request)
    {
        string number = request.Str("strWaterMeterNo");
        if (string.IsNullOrEmpty(number)) throw new GisError("ErrParam", "缺少水表号");
        return MapDocument.Use(request, false, map =>
        {
            Layer meters = map.LayerById(request.Long("nLayerID"));
            string field = meters.Known("水表号") ? "水表号" : "编号";
            var rows = new List<IEnumerable<KeyValuePair<string, string>>>();
            foreach (Feature meter in meters.features.Where(f => f.Value(field) == number && f.geometry?.x != null))
            {
                var at = new Pt(meter.geometry.x.Value, meter.geometry.y.Value);
                foreach (Layer areas in map.layers.Where(l => l.geometryType == "polygon" && l.Known("表册号")))
                    foreach (Feature area in areas.features.Where(a => a.geometry != null && a.geometry.Parts().Any(r => Region.Inside(at, r))))
                        rows.Add(new[] { Xml.V("OID", area.OID), Xml.V("设备编码", area.Value("设备编码")), Xml.V("表册号", area.Value("表册号")),
                                         Xml.V("横坐标", at.X), Xml.V("纵坐标", at.Y) });
            }
            // No row is a line break: the client takes an empty result as no data at all.
            return rows.Count == 0 ? "\n" : string.Concat(rows.Select(r => Xml.Row("Record", r)));
        });
    }

    /// <summary>The shapes of a buffer request's text ("count;id!x!y:id!x!y...", a point without an id its own shape), each id's vertices in order; full-width separators too.</summary>
    static List<List<Pt>> Shapes(string text)
    {
        var shapes = new List<List<Pt>>();
        if (string.IsNullOrEmpty(text)) return shapes;
        string normal = text.Replace('；', ';').Replace('！', '!').Replace('：', ':');
        int semicolon = normal.IndexOf(';');
        var ids = new List<string>();
        foreach (string item in normal.Substring(semicolon + 1).Split(':', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = item.Split('!');
            if (parts.Length == 2) parts = new[] { "#" + shapes.Count, parts[0], parts[1] };
            if (parts.Length < 3) throw new GisError("ErrParam", "坐标串无效：" + item);
            if (ids.Count == 0 || ids[ids.Count - 1] != parts[0]) { ids.Add(parts[0]); shapes.Add(new List<Pt>()); }
            shapes[shapes.Count - 1].Add(new Pt(Xml.Number(parts[1]), Xml.Number(parts[2])));
        }
        return shapes;
    }

    /// <summary>The outline (convex hull, counter-clockwise, closed) of circles of the radius around the points.</summary>
    static string Buffer(List<Pt> points, double radius)
    {
        var around = points.SelectMany(p => Enumerable.Range(0, 36).Select(i => new Pt(p.X + radius * Math.Cos(i * Math.PI / 18), p.Y + radius * Math.Sin(i * Math.PI / 18))))
            .OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
        var hull = new List<Pt>();
        foreach (var pass in new[] { around, Enumerable.Reverse(around).ToList() })
        {
            int start = hull.Count;
            foreach (Pt p in pass)
            {
                while (hull.Count >= start + 2 && (hull[hull.Count - 1].X - hull[hull.Count - 2].X) * (p.Y - hull[hull.Count - 2].Y)
                       - (hull[hull.Count - 1].Y - hull[hull.Count - 2].Y) * (p.X - hull[hull.Count - 2].X) <= 0)
                    hull.RemoveAt(hull.Count - 1);
                hull.Add(p);
            }
            hull.RemoveAt(hull.Count - 1);
        }
        hull.Add(hull[0]);
        return string.Join(",", hull.Select(p => Xml.Text(Math.Round(p.X, 6)) + "," + Xml.Text(Math.Round(p.Y, 6))));
    }

    static string CalculateBuffer(Request request)
    {
        double radius = request.Double("dradius");
        if (radius <= 0) throw new GisError("ErrParam", "缓冲半径无效：" + request.Str("dradius"));
        // The map is not read, but it must be there.
        MapDocument.Use(request, false, map => "");
        string Join(string field) => string.Join("#", Shapes(request.Str(field)).Select(s => Buffer(s, radius)));
        return "<xmlDocument>" + Xml.Row("Buffer", new[] { Xml.V("Points", Join("strDotsInfo")), Xml.V("Lines", Join("strLineInfo")), Xml.V("Regs", Join("strRegInfo")) }) + "</xmlDocument>";
    }
}
