// The section and patrol operations (GVP_ProfileMap.*) of the GIS server stand-in that the GP service
// sends, on the map's pipe network (PipeNetwork):
// - VertSurfaceAnly, DrainVertSurfaceAnly: the vertical section along the pipes strLayerInfos names
//   ("layerId:oid,oid|..."), in order and each joined to the one before: the pipes' rows, '#', the rows
//   of the nodes at their ends, '#', the drawing of the section (the pipes by the distance along the
//   section and their elevations 起点高程 and 终点高程, 0 where a pipe has none);
// - PatrolAnly: the pipes of the layer (meeting strCon) within dRadius of a point of the patrol path
//   strPathDot ("x,y|x,y") are patrolled on the day; the patrol results of a month are the map's table
//   "<year>年<month>月<layer>巡线结果" (a row a pipe: OID, 管长, 分区名称, Day1..Day31, the patrols of each day);
// - UpdatePatrolRegInfo: the pipes in the region get the area's name in the month's results;
// - TotalPatrolPipeLen: the length of the layer's pipes in the region and of those patrolled between the
//   two dates, "total,done";
// - ConnectionJudge, ConnectionJudgeNew: the shortest way through the pipes between the pipes picked at
//   two points, or between two features (for the GP service and for the older services' 250);
// - ProfileMapAnly: the cross section of the pipes a line cuts (or of the pipes named) and its drawing.
using System.Xml.Linq;

namespace GisServerStandIn;

static class ProfileMapOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_ProfileMap.VertSurfaceAnly"] = request => VertSurface(request);
        operations["GVP_ProfileMap.DrainVertSurfaceAnly"] = request => VertSurface(request);
        operations["GVP_ProfileMap.PatrolAnly"] = PatrolAnly;
        operations["GVP_ProfileMap.UpdatePatrolRegInfo"] = UpdatePatrolRegInfo;
        operations["GVP_ProfileMap.TotalPatrolPipeLen"] = TotalPatrolPipeLen;
        operations["GVP_ProfileMap.ConnectionJudge"] = ConnectionJudge;
        operations["GVP_ProfileMap.ConnectionJudgeNew"] = ConnectionJudgeNew;
        operations["GVP_ProfileMap.ProfileMapAnly"] = ProfileMapAnly;
    }

    /// <summary>
    /// The cross section (breaksurfaceType 1: the pipes the line pntDot0-pntDot1 crosses, by their distance
    /// from pntDot0; 2: the pipes nObjIDs of the layer lineSFName, in that order): the pipes' rows, '#', no
    /// points, '#', the drawing of each pipe's section (a circle of its 管径 at its elevation where it is cut).
    /// </summary>
    static string ProfileMapAnly(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            var cut = new List<(PipeNetwork.Pipe pipe, double at, double level)>();
            Func<PipeNetwork.Pipe, double, double> level = (pipe, share) => Number(pipe.Feature, "起点高程") + (Number(pipe.Feature, "终点高程") - Number(pipe.Feature, "起点高程")) * share;
            if (request.Int("breaksurfaceType") == 2)
            {
                Layer layer = map.LayerByName(request.Str("lineSFName") ?? "");
                double at = 0;
                foreach (long oid in Xml.ParseIds(request.Str("nObjIDs")))
                    cut.Add((network.PipeOf(layer, oid), at++, level(network.PipeOf(layer, oid), 0.5)));
            }
            else
            {
                XElement d0 = request.Element("pntDot0"), d1 = request.Element("pntDot1");
                var a = new Pt(Xml.Number(d0?.Element("x")?.Value), Xml.Number(d0?.Element("y")?.Value));
                var b = new Pt(Xml.Number(d1?.Element("x")?.Value), Xml.Number(d1?.Element("y")?.Value));
                if (a.To(b) == 0) throw new GisError("ErrParam", "断面线的两点相同");
                foreach (var pipe in network.Pipes)
                {
                    double run = 0;
                    for (int i = 1; i < pipe.Points.Length; i++)
                    {
                        Pt c = pipe.Points[i - 1], d = pipe.Points[i];
                        double den = (b.X - a.X) * (d.Y - c.Y) - (b.Y - a.Y) * (d.X - c.X);
                        if (den != 0)
                        {
                            double t = ((c.X - a.X) * (d.Y - c.Y) - (c.Y - a.Y) * (d.X - c.X)) / den;
                            double u = ((c.X - a.X) * (b.Y - a.Y) - (c.Y - a.Y) * (b.X - a.X)) / den;
                            if (t >= 0 && t <= 1 && u >= 0 && u <= 1)
                            {
                                cut.Add((pipe, t * a.To(b), level(pipe, pipe.Length == 0 ? 0 : (run + u * c.To(d)) / pipe.Length)));
                                break;
                            }
                        }
                        run += c.To(d);
                    }
                }
                cut = cut.OrderBy(c => c.at).ToList();
            }
            if (cut.Count == 0) throw new GisError("ErrNoPipe", "断面线没有切中管段");
            const int width = 400, height = 200, margin = 20;
            var drawing = new Drawing(width, height);
            double first = cut.Min(c => c.at), span = Math.Max(cut.Max(c => c.at) - first, 1);
            double low = cut.Min(c => c.level), high = Math.Max(cut.Max(c => c.level), low + 1);
            foreach (var c in cut)
                drawing.Circle(margin + (c.at - first) / span * (width - 2 * margin), height - margin - (c.level - low) / (high - low) * (height - 2 * margin), Math.Max(2, Number(c.pipe.Feature, "管径") / 20));
            return string.Concat(cut.Select(c => PipeNetwork.Row("xmlRltStr", c.pipe.Layer, c.pipe.Feature))) + "##" + Binary.Embed(drawing.Bmp());
        });
    }

    /// <summary>The pipes of the shortest way from one feature (a pipe or a node) to another, both ends' pipes included; null when they are not connected.</summary>
    static List<PipeNetwork.Pipe> Connect(PipeNetwork network, Layer layer0, Feature feature0, Layer layer1, Feature feature1)
    {
        Func<Layer, Feature, (List<string> keys, PipeNetwork.Pipe pipe)> ends = (layer, feature) =>
        {
            var pipe = network.Pipes.FirstOrDefault(p => p.Layer == layer && p.Feature == feature);
            if (pipe != null) return (new List<string> { pipe.From, pipe.To }, pipe);
            return (new List<string> { network.NodeOf(layer, feature.OID).Key }, null);
        };
        var a = ends(layer0, feature0);
        var b = ends(layer1, feature1);
        List<PipeNetwork.Pipe> best = null;
        foreach (string from in a.keys)
            foreach (string to in b.keys)
            {
                var path = network.Path(from, to);
                if (path != null && (best == null || path.Sum(p => p.Length) < best.Sum(p => p.Length))) best = path;
            }
        if (best == null) return null;
        if (a.pipe != null && !best.Contains(a.pipe)) best.Insert(0, a.pipe);
        if (b.pipe != null && !best.Contains(b.pipe)) best.Add(b.pipe);
        return best;
    }

    /// <summary>The pipe nearest the point within the rectangle (the picked pipe), null for none.</summary>
    static PipeNetwork.Pipe Picked(PipeNetwork network, Request request, string dot, string rect)
    {
        XElement d = request.Element(dot), r = request.Element(rect);
        if (d == null || r == null) throw new GisError("ErrParam", "缺少检索点");
        var p = new Pt(Xml.Number(d.Element("x")?.Value), Xml.Number(d.Element("y")?.Value));
        double x0 = Xml.Number(r.Element("xmin")?.Value), y0 = Xml.Number(r.Element("ymin")?.Value), x1 = Xml.Number(r.Element("xmax")?.Value), y1 = Xml.Number(r.Element("ymax")?.Value);
        var box = new Region(new[] { new Pt(x0, y0), new Pt(x1, y0), new Pt(x1, y1), new Pt(x0, y1) });
        return network.Pipes.Where(x => box.Intersects(x.Feature.geometry)).OrderBy(x => x.Feature.geometry.Distance(p)).FirstOrDefault();
    }

    /// <summary>The pipes picked at the two points: "connected#oid,oid#layer#rows" (the rows of the pipes of the way, with GeomType).</summary>
    static string ConnectionJudge(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            // The GP service's client names its points pntDot1 and pntDot2, the older services' (250's) pntDot0 and pntDot1.
            bool older = !request.Has("pntDot2");
            var first = Picked(network, request, older ? "pntDot0" : "pntDot1", "dRect1");
            var second = Picked(network, request, older ? "pntDot1" : "pntDot2", "dRect2");
            if (first == null || second == null) throw new GisError("ErrNoPipe", "检索点附近没有管段");
            var path = Connect(network, first.Layer, first.Feature, second.Layer, second.Feature);
            if (path == null) return "false##" + first.Layer.name + "#";
            string rows = string.Concat(path.Select(p => PipeNetwork.Row("Row", p.Layer, p.Feature)));
            return "true#" + string.Join(",", path.Select(p => p.Feature.OID)) + "#" + first.Layer.name + "#" + rows;
        });
    }

    /// <summary>
    /// The way between two features (nBeginLayerID/nBeginOID, nEndLayerID/nEndOID): the rows of its pipes, nothing when they are
    /// not connected. The older services' client (298's, for 250), which sends no IP of its caller, reads "true#" or "false#" before
    /// the rows, and the rows under one root.
    /// </summary>
    static string ConnectionJudgeNew(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            Layer layer0 = map.LayerById(request.Long("nBeginLayerID")), layer1 = map.LayerById(request.Long("nEndLayerID"));
            var path = Connect(network, layer0, layer0.Feature(request.Long("nBeginOID")), layer1, layer1.Feature(request.Long("nEndOID")));
            string rows = path == null ? "" : string.Concat(path.Select(p => PipeNetwork.Row("xmlRltStr", p.Layer, p.Feature)));
            return request.Has("IP") ? rows : (path != null ? "true" : "false") + "#<xmlDocument>" + rows + "</xmlDocument>";
        });
    }

    static double Number(Feature feature, string field)
    {
        return Xml.Number(feature.Value(field));
    }

    static string VertSurface(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            var items = PipeNetwork.Parse(map, request.Str("strLayerInfos"));
            if (items.Count == 0) throw new GisError("ErrParam", "没有选择管段");
            var pipes = items.Select(i => network.PipeOf(i.layer, i.feature.OID)).ToList();
            // The section runs from the first pipe's end that the second pipe does not share.
            string at = pipes.Count > 1 && (pipes[0].From == pipes[1].From || pipes[0].From == pipes[1].To) ? pipes[0].To : pipes[0].From;
            var keys = new List<string> { at };
            var runs = new List<(PipeNetwork.Pipe pipe, double start, double end, bool reversed)>();
            double distance = 0;
            foreach (var pipe in pipes)
            {
                if (pipe.From != at && pipe.To != at) throw new GisError("ErrNotConnected", "管段不连续：" + pipe.Layer.name + " " + pipe.Feature.OID);
                bool reversed = pipe.To == at;
                runs.Add((pipe, distance, distance + pipe.Length, reversed));
                distance += pipe.Length;
                at = reversed ? pipe.From : pipe.To;
                keys.Add(at);
            }
            string lines = string.Concat(pipes.Select(p => PipeNetwork.Row("xmlRltStr", p.Layer, p.Feature)));
            string points = string.Concat(keys.Distinct().SelectMany(k => network.NodesAt(k)).Select(n => PipeNetwork.Row("xmlRltStr", n.Layer, n.Feature)));

            var levels = runs.SelectMany(r => new[] { Number(r.pipe.Feature, "起点高程"), Number(r.pipe.Feature, "终点高程") }).ToList();
            double low = levels.Min(), high = Math.Max(levels.Max(), low + 1);
            const int width = 400, height = 200, margin = 20;
            var drawing = new Drawing(width, height);
            Func<double, double> x = d => margin + d / Math.Max(distance, 1) * (width - 2 * margin);
            Func<double, double> y = h => height - margin - (h - low) / (high - low) * (height - 2 * margin);
            foreach (var run in runs)
            {
                double a = Number(run.pipe.Feature, "起点高程"), b = Number(run.pipe.Feature, "终点高程");
                if (run.reversed) (a, b) = (b, a);
                drawing.Line(x(run.start), y(a), x(run.end), y(b));
            }
            drawing.Line(margin, height - margin, width - margin, height - margin);
            return lines + "#" + points + "#" + Binary.Embed(drawing.Bmp());
        });
    }

    static string ResultTable(int year, int month, Layer layer)
    {
        return year + "年" + month + "月" + layer.name + "巡线结果";
    }

    /// <summary>The month's patrol results of the layer, made with every pipe of the layer when the map has none yet.</summary>
    static Table Results(MapDocument map, PipeNetwork network, Layer layer, int year, int month)
    {
        string name = ResultTable(year, month, layer);
        Table table = map.tables.FirstOrDefault(t => t.name == name);
        if (table != null) return table;
        table = new Table { name = name };
        table.fields.Add(new Field { name = "管长", type = "civFieldTypeDouble" });
        table.fields.Add(new Field { name = "分区名称", type = "civFieldTypeString" });
        for (int day = 1; day <= 31; day++) table.fields.Add(new Field { name = "Day" + day, type = "civFieldTypeInteger" });
        foreach (var pipe in network.Pipes.Where(p => p.Layer == layer))
        {
            var record = new System.Text.Json.Nodes.JsonObject { ["OID"] = pipe.Feature.OID, ["管长"] = PipeNetwork.PipeLength(pipe), ["分区名称"] = "" };
            for (int day = 1; day <= 31; day++) record["Day" + day] = 0;
            table.records.Add(record);
        }
        map.tables.Add(table);
        return table;
    }

    static string PatrolAnly(Request request)
    {
        int year = request.Int("nYear"), month = request.Int("nMonth"), day = request.Int("nDay");
        if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(Math.Max(1, year), month)) throw new GisError("ErrParam", "日期无效：" + year + "-" + month + "-" + day);
        var path = (request.Str("strPathDot") ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split(',')).Select(p => new Pt(Xml.Number(p[0]), Xml.Number(p.Length > 1 ? p[1] : ""))).ToList();
        double radius = request.Double("dRadius");
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            var network = new PipeNetwork(map, l => l == layer);
            Table table = Results(map, network, layer, year, month);
            var near = new HashSet<long>(layer.Select(request.Str("strCon"), null).Where(f => f.geometry != null && path.Any(p => f.geometry.Distance(p) <= radius)).Select(f => f.OID));
            foreach (var record in table.records.Where(r => near.Contains(table.Oid(r))))
                record["Day" + day] = Xml.Number(table.Value(record, "Day" + day)) + 1;
            return near.Count.ToString();
        });
    }

    static string UpdatePatrolRegInfo(Request request)
    {
        int year = request.Int("nYear"), month = request.Int("nMonth");
        if (month < 1 || month > 12) throw new GisError("ErrParam", "月份无效：" + month);
        string name = request.Str("strRegName");
        if (string.IsNullOrEmpty(name)) throw new GisError("ErrParam", "缺少分区名称");
        Region region = request.Region("nGeomType") ?? throw new GisError("ErrParam", "缺少分区范围");
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            var network = new PipeNetwork(map, l => l == layer);
            Table table = Results(map, network, layer, year, month);
            var inside = new HashSet<long>(layer.Select("", region).Select(f => f.OID));
            int count = 0;
            foreach (var record in table.records.Where(r => inside.Contains(table.Oid(r))))
            {
                record["分区名称"] = name;
                count++;
            }
            return count.ToString();
        });
    }

    static string TotalPatrolPipeLen(Request request)
    {
        if (!DateTime.TryParse(request.Str("strBeginTime"), out DateTime begin) || !DateTime.TryParse(request.Str("strEndTime"), out DateTime end) || end < begin)
            throw new GisError("ErrParam", "时间段无效：" + request.Str("strBeginTime") + " - " + request.Str("strEndTime"));
        Region region = request.Region("nGeomType");
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            var network = new PipeNetwork(map, l => l == layer);
            var pipes = network.Pipes.Where(p => p.Layer == layer && (region == null || region.Intersects(p.Feature.geometry))).ToList();
            var done = new HashSet<long>();
            for (var month = new DateTime(begin.Year, begin.Month, 1); month <= end; month = month.AddMonths(1))
            {
                Table table = map.tables.FirstOrDefault(t => t.name == ResultTable(month.Year, month.Month, layer));
                if (table == null) continue;
                int first = month.Year == begin.Year && month.Month == begin.Month ? begin.Day : 1;
                int last = month.Year == end.Year && month.Month == end.Month ? end.Day : 31;
                foreach (var record in table.records)
                    if (Enumerable.Range(first, last - first + 1).Any(d => Xml.Number(table.Value(record, "Day" + d)) > 0)) done.Add(table.Oid(record));
            }
            return Xml.Text(pipes.Sum(PipeNetwork.PipeLength)) + "," + Xml.Text(pipes.Where(p => done.Contains(p.Feature.OID)).Sum(PipeNetwork.PipeLength));
        });
    }
}
