// Network operations of the GIS server stand-in that the older services' plug-ins send (139's pressure lines, 147's area water
// analysis, 132's section and connectivity), done on the map documents' features. The pipe network is the lines of the map's
// line layers, each running from its first to its last vertex; lines meet where their end vertices are the same point.
//   GVP_PressLine.DrawPressLine    an image of the layers strLayerIDs (all for none) in Rect, nWidth x nHeight (the pressure
//                                  readings of strConnect/strSQL, which the server draws its lines from, are not read: a renderer
//                                  is not rebuilt, the lines of the layers are drawn);
//   GVP_PressLine.G_GetStreamInfo  the lines of the layers in Rect, each a Stream row with its xyPoints ("x,y;x,y");
//   GVP_AreaAnly.SearchSubLst      the features of nEndLayerID reached from the features strOIDs of nStaLayerID along the lines,
//                                  downstream (nDirect 1) or upstream (2): the count, '#', a Feature row each (attributes, OID,
//                                  GeomType 点/线/面, xyPoints);
//   GVP_AreaAnly.AreaCalc          the sums of the fields sumFlds over the features sumOIDs of the layers sumLayerIDs, '#', the
//                                  same for sub*: one row each;
//   GVP_ProfileMap.ProfileMapAnly  the section from pntDot0 to pntDot1: the lines it crosses ('#'), the crossing points with
//                                  their distance from pntDot0 ('#'), and a PNG of the section (a mark at each crossing);
//   GVP_ProfileMap.ConnectionJudge whether the lines in dRect1 and dRect2 are joined through the network: True or False, '#',
//                                  the OIDs of the lines between, '#', their layer, '#', a Line row each;
//   GVP_ProfileMap.ConnectionJudgeNew  the same between the features nBeginLayerID:nBeginOID and nEndLayerID:nEndOID: true or
//                                  false, '#', a Line row each.
using System.Text;
using System.Xml.Linq;

namespace GisServerStandIn;

static class NetworkOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations, Dictionary<string, Func<Request, byte[]>> images)
    {
        images["GVP_PressLine.DrawPressLine"] = DrawPressLine;
        operations["GVP_PressLine.G_GetStreamInfo"] = StreamInfo;
        operations["GVP_AreaAnly.SearchSubLst"] = SearchSubLst;
        operations["GVP_AreaAnly.AreaCalc"] = AreaCalc;
        images["GVP_ProfileMap.ProfileMapAnly"] = ProfileMapAnly;
        operations["GVP_ProfileMap.ConnectionJudge"] = ConnectionJudge;
        operations["GVP_ProfileMap.ConnectionJudgeNew"] = ConnectionJudgeNew;
    }

    static (double x0, double y0, double x1, double y1) Rect(Request request, string field)
    {
        XElement r = request.Element(field) ?? throw new GisError("ErrParam", "缺少范围：" + field);
        return (Xml.Number(r.Element("xmin")?.Value), Xml.Number(r.Element("ymin")?.Value), Xml.Number(r.Element("xmax")?.Value), Xml.Number(r.Element("ymax")?.Value));
    }

    static Region Box((double x0, double y0, double x1, double y1) r)
    {
        return new Region(new[] { new Pt(r.x0, r.y0), new Pt(r.x1, r.y0), new Pt(r.x1, r.y1), new Pt(r.x0, r.y1) });
    }

    static List<long> Ids(string text)
    {
        return Xml.ParseIds((text ?? "").Replace(';', ',').Replace('；', ','));
    }

    static IEnumerable<Layer> Layers(MapDocument map, string ids)
    {
        return string.IsNullOrWhiteSpace(ids) ? map.layers : Ids(ids).Select(id => map.LayerById(id));
    }

    static string XY(Feature feature)
    {
        return string.Join(";", feature.geometry.Parts().SelectMany(p => p).Select(c => Xml.Text(c.X) + "," + Xml.Text(c.Y)));
    }

    static string Row(string element, Layer layer, Feature feature, params KeyValuePair<string, string>[] more)
    {
        var values = new List<KeyValuePair<string, string>> { Xml.V("OID", feature.OID), Xml.V("LayerID", layer.id) };
        values.AddRange(layer.fields.Select(f => Xml.V(f.name, feature.Value(f.name))));
        values.AddRange(more);
        values.Add(Xml.V("xyPoints", XY(feature)));
        return Xml.Row(element, values);
    }

    static byte[] DrawPressLine(Request request)
    {
        var r = Rect(request, "Rect");
        int width = request.Int("nWidth"), height = request.Int("nHeight");
        if (width <= 0 || height <= 0 || width > 4096 || height > 4096 || r.x1 <= r.x0 || r.y1 <= r.y0) throw new GisError("ErrParam", "图像大小或范围无效");
        return MapDocument.Use(request, false, map => MapServerOper.Draw(Layers(map, request.Str("strLayerIDs")).ToList(), width, height, r.x0, r.y0, r.x1, r.y1, request.Int("nTransparent") == 1));
    }

    static string StreamInfo(Request request)
    {
        Region box = Box(Rect(request, "Rect"));
        return MapDocument.Use(request, false, map =>
        {
            var rows = Layers(map, request.Str("strLayerIDs")).Where(l => l.geometryType == "line")
                .SelectMany(l => l.Select("", box).Select(f => Row("Stream", l, f))).ToList();
            return rows.Count == 0 ? "\n" : string.Concat(rows);
        });
    }

    /// <summary>The lines of the map with the layer each is in.</summary>
    static List<(Layer layer, Feature line)> Lines(MapDocument map)
    {
        return map.layers.Where(l => l.geometryType == "line").SelectMany(l => l.features.Where(f => f.geometry?.paths != null && f.geometry.Parts().Any(p => p.Length > 1)).Select(f => (l, f))).ToList();
    }

    static Pt First(Feature line) { return line.geometry.Parts().First()[0]; }
    static Pt Last(Feature line) { Pt[] part = line.geometry.Parts().Last(); return part[part.Length - 1]; }

    static string SearchSubLst(Request request)
    {
        bool down = request.Int("nDirect") != 2;
        return MapDocument.Use(request, false, map =>
        {
            Layer start = map.LayerById(long.Parse(request.Str("nStaLayerID") ?? "-1"));
            Layer end = map.LayerById(long.Parse(request.Str("nEndLayerID") ?? "-1"));
            var lines = Lines(map);
            var reached = new HashSet<string>();
            var queue = new Queue<string>();
            foreach (long oid in Ids(request.Str("strOIDs")))
            {
                Feature f = start.Feature(oid);
                if (f.geometry == null) continue;
                Pt node = f.geometry.x != null ? new Pt(f.geometry.x.Value, f.geometry.y.Value) : down ? Last(f) : First(f);
                if (reached.Add(node.Key)) queue.Enqueue(node.Key);
            }
            var traversed = new List<(Layer layer, Feature line)>();
            while (queue.Count > 0)
            {
                string node = queue.Dequeue();
                foreach (var l in lines.Where(l => (down ? First(l.line) : Last(l.line)).Key == node && !traversed.Contains(l)))
                {
                    traversed.Add(l);
                    string next = (down ? Last(l.line) : First(l.line)).Key;
                    if (reached.Add(next)) queue.Enqueue(next);
                }
            }
            var found = end.geometryType == "line"
                ? traversed.Where(l => l.layer == end).Select(l => l.line).ToList()
                : end.features.Where(f => f.geometry?.x != null && reached.Contains(new Pt(f.geometry.x.Value, f.geometry.y.Value).Key)
                                          && !(end == start && Ids(request.Str("strOIDs")).Contains(f.OID))).ToList();
            string kind = end.geometryType == "line" ? "线" : end.geometryType == "polygon" ? "面" : "点";
            return found.Count + "#<Features>" + string.Concat(found.Select(f => Row("Feature", end, f, Xml.V("GeomType", kind)))) + "</Features>";
        });
    }

    static string AreaCalc(Request request)
    {
        return MapDocument.Use(request, false, map => Sums(map, request, "sum") + "#" + Sums(map, request, "sub"));
    }

    static string Sums(MapDocument map, Request request, string prefix)
    {
        string[] fields = (request.Str(prefix + "Flds") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray();
        if (fields.Length == 0) throw new GisError("ErrParam", "缺少统计字段：" + prefix + "Flds");
        List<long> oids = Ids(request.Str(prefix + "OIDs"));
        var layers = Ids(request.Str(prefix + "LayerIDs")).Select(id => map.LayerById(id)).ToList();
        var totals = new double[fields.Length];
        foreach (Layer layer in layers)
        {
            foreach (string field in fields)
                if (!layer.Known(field)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + field);
            foreach (Feature f in layer.features.Where(f => oids.Count == 0 || oids.Contains(f.OID)))
                for (int i = 0; i < fields.Length; i++) totals[i] += Xml.Number(f.Value(fields[i]));
        }
        return "<xmlDocument>" + Xml.Row(prefix == "sum" ? "Sum" : "Sub", fields.Select((f, i) => Xml.V(f, totals[i]))) + "</xmlDocument>";
    }

    static Pt Dot(Request request, string field)
    {
        XElement d = request.Element(field) ?? throw new GisError("ErrParam", "缺少点：" + field);
        return new Pt(Xml.Number(d.Element("x")?.Value), Xml.Number(d.Element("y")?.Value));
    }

    /// <summary>Where the segment a-b crosses c-d, as the fraction along a-b, or null.</summary>
    static double? Crossing(Pt a, Pt b, Pt c, Pt d)
    {
        double den = (b.X - a.X) * (d.Y - c.Y) - (b.Y - a.Y) * (d.X - c.X);
        if (Math.Abs(den) < 1e-12) return null;
        double t = ((c.X - a.X) * (d.Y - c.Y) - (c.Y - a.Y) * (d.X - c.X)) / den;
        double u = ((c.X - a.X) * (b.Y - a.Y) - (c.Y - a.Y) * (b.X - a.X)) / den;
        return t >= 0 && t <= 1 && u >= 0 && u <= 1 ? t : null;
    }

    static byte[] ProfileMapAnly(Request request)
    {
        Pt a = Dot(request, "pntDot0"), b = Dot(request, "pntDot1");
        double length = a.To(b);
        if (length <= 0) throw new GisError("ErrParam", "剖面线的两点相同");
        return MapDocument.Use(request, false, map =>
        {
            var lines = new StringBuilder();
            var points = new StringBuilder();
            var marks = new List<double>();
            foreach (var (layer, line) in Lines(map))
            {
                double? at = null;
                foreach (Pt[] part in line.geometry.Parts())
                    for (int i = 0; i + 1 < part.Length && at == null; i++) at = Crossing(a, b, part[i], part[i + 1]);
                if (at == null) continue;
                Pt cross = new Pt(a.X + at.Value * (b.X - a.X), a.Y + at.Value * (b.Y - a.Y));
                lines.Append(Row("Line", layer, line));
                points.Append(Xml.Row("Point", new[] { Xml.V("OID", line.OID), Xml.V("LayerID", layer.id), Xml.V("距离", Math.Round(at.Value * length, 3)),
                                                        Xml.V("xyPoints", Xml.Text(cross.X) + "," + Xml.Text(cross.Y)) }));
                marks.Add(at.Value);
            }
            var section = new MapServerOper.Canvas(400, 100, false);
            section.Line((0, 50), (399, 50), 0xFF000000u);
            foreach (double t in marks) section.Square((int)Math.Round(t * 399), 50, 0xFF0000FFu);
            return Encoding.UTF8.GetBytes(lines + "#" + points + "#").Concat(section.Png()).ToArray();
        });
    }

    /// <summary>The lines from a node of the first set to a node of the second, through the network (a shortest chain), or null.</summary>
    static List<(Layer layer, Feature line)> Path(List<(Layer layer, Feature line)> lines, ICollection<string> from, ICollection<string> to)
    {
        var back = new Dictionary<string, (string node, (Layer, Feature) line)>();
        var queue = new Queue<string>(from);
        var seen = new HashSet<string>(from);
        while (queue.Count > 0)
        {
            string node = queue.Dequeue();
            if (to.Contains(node))
            {
                var path = new List<(Layer, Feature)>();
                while (back.TryGetValue(node, out var step)) { path.Insert(0, step.line); node = step.node; }
                return path;
            }
            foreach (var l in lines)
            {
                string f = First(l.line).Key, t = Last(l.line).Key;
                string next = f == node ? t : t == node ? f : null;
                if (next != null && seen.Add(next)) { back[next] = (node, l); queue.Enqueue(next); }
            }
        }
        return null;
    }

    static HashSet<string> Ends(Feature feature)
    {
        if (feature.geometry?.x != null) return new HashSet<string> { new Pt(feature.geometry.x.Value, feature.geometry.y.Value).Key };
        return feature.geometry?.paths != null ? new HashSet<string> { First(feature).Key, Last(feature).Key } : new HashSet<string>();
    }

    static string ConnectionJudge(Request request)
    {
        Region box1 = Box(Rect(request, "dRect1")), box2 = Box(Rect(request, "dRect2"));
        return MapDocument.Use(request, false, map =>
        {
            var lines = Lines(map);
            var first = lines.Where(l => box1.Intersects(l.line.geometry)).ToList();
            var second = lines.Where(l => box2.Intersects(l.line.geometry)).ToList();
            if (first.Count == 0 || second.Count == 0) throw new GisError("ErrNoLine", "点附近没有管线");
            var shared = first.Intersect(second).ToList();
            List<(Layer layer, Feature line)> path = shared.Count > 0 ? new List<(Layer, Feature)> { shared[0] }
                : Path(lines, first.SelectMany(l => Ends(l.line)).ToList(), second.SelectMany(l => Ends(l.line)).ToList()) is List<(Layer, Feature)> between
                    ? first.Take(1).Concat(between).Concat(second.Take(1)).Distinct().ToList() : null;
            if (path == null) return "False###";
            return "True#" + string.Join(",", path.Select(l => l.line.OID)) + "#" + path[0].layer.name + "#" + string.Concat(path.Select(l => Row("Line", l.layer, l.line)));
        });
    }

    static string ConnectionJudgeNew(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Feature begin = map.LayerById(request.Long("nBeginLayerID")).Feature(request.Long("nBeginOID"));
            Feature end = map.LayerById(request.Long("nEndLayerID")).Feature(request.Long("nEndOID"));
            var path = Path(Lines(map), Ends(begin), Ends(end));
            return path == null ? "false#" : "true#<Lines>" + string.Concat(path.Select(l => Row("Line", l.layer, l.line))) + "</Lines>";
        });
    }
}
