// The pipe network analyses in an area (GVP_ProfileMap.*) of the GIS server stand-in that 030's GP service
// sends, on the map's pipe network (PipeNetwork) and the area given (nGeomType: 1 rectangle, 2 circle,
// 4 polygon; the whole map for none). Features are listed "layerId:oid,oid|layerId:oid" (the layer by id):
// - NetEndNodQuery: of the point layers of strLayerIDs, the features meeting strCon in the area, ordered by
//   strOrderFld (else by OID), that end a pipe no other pipe goes on from (end nodes) and that no pipe
//   reaches (isolated nodes): "layerId:ends;isolated" '|'-separated; with bExport 1 an .xls of them
//   (图层, 类型, OID, 编号) instead;
// - PipeRegConnectionAnly: the pipes in the area in groups joined through one another, each with the
//   points at their ends in the area, the groups '#'-separated;
// - SelRegConnectionAnly: from the feature nLayerID/nPointID through the pipes in the area: the pipes
//   reached, '#', those not reached, '#', the points where the pipes reached end; with bUseValveState 1 a
//   valve (阀) whose field mdValveState holds 关闭 is not passed;
// - GVP_PressLine.G_GetPSOverFlowInfo: the flooding at the water level dWLevel, the features of the map's
//   polygon layers in the area whose ground (地面高程) lies below it, as rows (LayerID, OID, GeomType, their
//   fields, xyPoints).
using System.Xml.Linq;

namespace GisServerStandIn;

static class RegionNetOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_ProfileMap.NetEndNodQuery"] = NetEndNodQuery;
        operations["GVP_ProfileMap.PipeRegConnectionAnly"] = PipeRegConnectionAnly;
        operations["GVP_ProfileMap.SelRegConnectionAnly"] = SelRegConnectionAnly;
        operations["GVP_PressLine.G_GetPSOverFlowInfo"] = request =>
        {
            // This request names its rectangle Rect.
            XElement r = request.Element("Rect");
            Region region = request.Int("nGeomType") == 1 && r != null ? new Region(new[] { new Pt(Xml.Number(r.Element("xmin")?.Value), Xml.Number(r.Element("ymin")?.Value)),
                new Pt(Xml.Number(r.Element("xmax")?.Value), Xml.Number(r.Element("ymin")?.Value)), new Pt(Xml.Number(r.Element("xmax")?.Value), Xml.Number(r.Element("ymax")?.Value)),
                new Pt(Xml.Number(r.Element("xmin")?.Value), Xml.Number(r.Element("ymax")?.Value)) }) : request.Region("nGeomType");
            return MapDocument.Use(request, false, map => "<NewDataSet>" + string.Concat(map.layers.Where(l => l.geometryType == "polygon")
                .SelectMany(l => l.Select("", region).Where(f => !string.IsNullOrEmpty(f.Value("地面高程")) && Xml.Number(f.Value("地面高程")) < request.Double("dWLevel"))
                .Select(f => PipeNetwork.Row("Row", l, f)))) + "</NewDataSet>");
        };
    }

    static string Ids(IEnumerable<(Layer layer, Feature feature)> items)
    {
        return string.Join("|", items.Distinct().GroupBy(i => i.layer.id).OrderBy(g => g.Key).Select(g => g.Key + ":" + string.Join(",", g.Select(i => i.feature.OID).OrderBy(o => o))));
    }

    static List<PipeNetwork.Pipe> PipesIn(PipeNetwork network, Region region)
    {
        return network.Pipes.Where(p => region == null || region.Intersects(p.Feature.geometry)).ToList();
    }

    static string NetEndNodQuery(Request request)
    {
        Region region = request.Region("nGeomType");
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            var vertices = new HashSet<string>(network.Pipes.SelectMany(p => p.Points).Select(p => p.Key));
            string order = request.Str("strOrderFld");
            var found = new List<(Layer layer, string kind, List<Feature> features)>();
            foreach (Layer layer in Xml.ParseIds(request.Str("strLayerIDs")).Select(map.LayerById).Where(l => l.geometryType != "line" && l.geometryType != "polygon"))
            {
                if (!string.IsNullOrEmpty(order) && !layer.Known(order)) throw Condition.Unknown(order);
                var points = layer.Select(request.Str("strCon"), region).Where(f => f.geometry?.x != null).ToList();
                if (!string.IsNullOrEmpty(order))
                    points = points.OrderBy(f => double.TryParse(f.Value(order), out double v) ? v : double.MaxValue).ThenBy(f => f.Value(order), StringComparer.Ordinal).ToList();
                Func<Feature, string> key = f => new Pt(f.geometry.x.Value, f.geometry.y.Value).Key;
                found.Add((layer, "末端点", points.Where(f => network.Pipes.Count(p => p.From == key(f) || p.To == key(f)) == 1 && network.Pipes.Count(p => p.Points.Any(q => q.Key == key(f))) == 1).ToList()));
                found.Add((layer, "孤立点", points.Where(f => !vertices.Contains(key(f))).ToList()));
            }
            if (request.Int("bExport") == 1)
                return Binary.Embed(ExportOper.Xls("末梢点", new List<string> { "图层", "类型", "OID", "编号" },
                    found.SelectMany(g => g.features.Select(f => new List<string> { g.layer.name, g.kind, f.OID.ToString(), g.layer.Number(f) }))));
            return string.Join("|", found.GroupBy(g => g.layer).Select(g => g.Key.id + ":" + string.Join(";", g.Select(k => string.Join(",", k.features.Select(f => f.OID))))));
        });
    }

    static string PipeRegConnectionAnly(Request request)
    {
        Region region = request.Region("nGeomType");
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            var pipes = PipesIn(network, region);
            var groups = new List<string>();
            var left = new List<PipeNetwork.Pipe>(pipes);
            while (left.Count > 0)
            {
                var group = new List<PipeNetwork.Pipe> { left[0] };
                left.RemoveAt(0);
                for (int i = 0; i < group.Count; i++)
                {
                    var joined = left.Where(p => p.From == group[i].From || p.From == group[i].To || p.To == group[i].From || p.To == group[i].To).ToList();
                    group.AddRange(joined);
                    left.RemoveAll(joined.Contains);
                }
                var keys = new HashSet<string>(group.SelectMany(p => new[] { p.From, p.To }));
                groups.Add(Ids(group.Select(p => (p.Layer, p.Feature)).Concat(network.Nodes.Where(n => keys.Contains(n.Key) && (region == null || region.Intersects(n.Feature.geometry))).Select(n => (n.Layer, n.Feature)))));
            }
            return string.Join("#", groups);
        });
    }

    static string SelRegConnectionAnly(Request request)
    {
        Region region = request.Region("nGeomType");
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            var pipes = PipesIn(network, region);
            Layer layer = map.LayerById(request.Long("nLayerID"));
            Feature feature = layer.Feature(request.Long("nPointID"));
            var start = network.Pipes.FirstOrDefault(p => p.Feature == feature);
            var keys = start != null ? new List<string> { start.From, start.To } : new List<string> { network.NodeOf(layer, feature.OID).Key };
            var closed = new HashSet<string>(request.Int("bUseValveState") != 1 ? new string[0]
                : network.Nodes.Where(n => PipeNetwork.IsValve(n.Layer) && n.Feature.Value("mdValveState") == "关闭").Select(n => n.Key));
            var reached = new List<PipeNetwork.Pipe>();
            var seen = new HashSet<string>();
            var open = new Queue<string>(keys);
            while (open.Count > 0)
            {
                string key = open.Dequeue();
                if (!seen.Add(key) || (closed.Contains(key) && !keys.Contains(key))) continue;
                foreach (var pipe in pipes.Where(p => (p.From == key || p.To == key) && !reached.Contains(p)))
                {
                    reached.Add(pipe);
                    open.Enqueue(pipe.From == key ? pipe.To : pipe.From);
                }
            }
            var ends = reached.SelectMany(p => new[] { p.From, p.To }).GroupBy(k => k).Where(g => g.Count() == 1).Select(g => g.Key).ToHashSet();
            return Ids(reached.Select(p => (p.Layer, p.Feature))) + "#" + Ids(pipes.Except(reached).Select(p => (p.Layer, p.Feature))) + "#"
                + Ids(network.Nodes.Where(n => ends.Contains(n.Key)).Select(n => (n.Layer, n.Feature)));
        });
    }
}
