// Network operations of the GIS server stand-in that the older services' plug-ins send (139's pressure lines, 147's area water
// analysis), done on the map documents' features. The pipe network is the lines of the map's
// line layers, each running from its first to its last vertex; lines meet where their end vertices are the same point.
//   GVP_PressLine.DrawPressLine    an image of the layers strLayerIDs (all for none) in Rect (or dRect), nWidth x nHeight, drawn by the map
//                                  drawing's GVP_MapServer.GetMap (the pressure readings of strConnect/strSQL, which the server
//                                  draws its lines from, are not read: a renderer is not rebuilt, the lines of the layers are drawn);
//   GVP_PressLine.G_GetStreamInfo  the lines of the layers in Rect, each a Stream row with its xyPoints ("x,y;x,y");
//   GVP_AreaAnly.SearchSubLst      the features of nEndLayerID reached from the features strOIDs of nStaLayerID along the lines,
//                                  downstream (nDirect 1) or upstream (2): the count, '#', a Feature row each (attributes, OID,
//                                  GeomType 点/线/面, xyPoints);
//   GVP_AreaAnly.AreaCalc          the sums of the fields sumFlds over the features sumOIDs of the layers sumLayerIDs, '#', the
//                                  same for sub*: one row each;
//   GVP_AreaAnly.NetBlockAnly      the blocks of the network strNetName (the layers whose document names it as their "net"): the
//                                  pipes that meet without a valve between them, each block with the valves to close that bound it
//                                  and the pipes they cut off: the number of blocks, '#', a block each ("layer:oid;" its valves,
//                                  then its pipes), '|' between;
using System.Xml.Linq;

namespace GisServerStandIn;

static class NetworkOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_PressLine.DrawPressLine"] = request => operations["GVP_MapServer.GetMap"](MapRequest(request));
        operations["GVP_PressLine.G_GetStreamInfo"] = StreamInfo;
        operations["GVP_AreaAnly.SearchSubLst"] = SearchSubLst;
        operations["GVP_AreaAnly.AreaCalc"] = AreaCalc;
        operations["GVP_AreaAnly.NetBlockAnly"] = NetBlockAnly;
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

    /// <summary>The map drawing's request for a pressure line image: its box, size and the states of the map's layers (1 for those named).</summary>
    static Request MapRequest(Request request)
    {
        // 258's isobar request (PwXianNingPressLine) names its box dRect.
        var r = Rect(request, request.Has("dRect") ? "dRect" : "Rect");
        string states = MapDocument.Use(request, false, map =>
        {
            var shown = Layers(map, request.Str("strLayerIDs")).ToList();
            return string.Join(",", map.layers.Select(l => shown.Contains(l) ? "1" : "0"));
        });
        return new Request(new XElement("PwMapDispOpr", new XElement("opName", "GVP_MapServer.GetMap"), new XElement("mapName", request.Str("mapName")),
            new XElement("nWidth", request.Int("nWidth")), new XElement("nHeight", request.Int("nHeight")), new XElement("strLayerState", states),
            new XElement("rcBox", new XElement("xmin", Xml.Text(r.x0)), new XElement("ymin", Xml.Text(r.y0)), new XElement("xmax", Xml.Text(r.x1)), new XElement("ymax", Xml.Text(r.y1)))));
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

    static string NetBlockAnly(Request request)
    {
        string name = request.Str("strNetName");
        return MapDocument.Use(request, false, map =>
        {
            if (string.IsNullOrEmpty(name) || !map.layers.Any(l => l.net == name)) throw new GisError("ErrNetNotExist", "管网不存在：" + name);
            var net = new PipeNetwork(map, l => l.net == name);
            var valves = new HashSet<string>(net.Nodes.Where(n => PipeNetwork.IsValve(n.Layer)).Select(n => n.Key));
            var done = new HashSet<PipeNetwork.Pipe>();
            var blocks = new List<string>();
            foreach (PipeNetwork.Pipe pipe in net.Pipes.Where(p => !done.Contains(p)))
            {
                var (keys, pipes) = net.Trace(new[] { pipe.From, pipe.To }.Where(k => !valves.Contains(k)), valves.Contains);
                pipes = pipes.Append(pipe).Distinct().ToList();
                done.UnionWith(pipes);
                keys.UnionWith(new[] { pipe.From, pipe.To });
                blocks.Add(string.Concat(net.Nodes.Where(n => valves.Contains(n.Key) && keys.Contains(n.Key) && PipeNetwork.IsValve(n.Layer)).Select(n => n.Layer.id + ":" + n.Feature.OID + ";")
                    .Concat(pipes.Select(p => p.Layer.id + ":" + p.Feature.OID + ";"))));
            }
            return blocks.Count + "#" + string.Join("|", blocks);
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
}
