// The data checks (GVP_HitDetectOper.*) of the GIS server stand-in that 030's GP service sends besides the
// null value check, on the map's features and pipe network (PipeNetwork), in the area given (nGeomType: 1
// rectangle, 2 circle, 4 polygon; the whole map for none). Each answers the number of faults, then the faults,
// '|'-separated:
// - CheckiIsolatedPnt: the points of the layer strLayerID that no line reaches (an end or a vertex): "oid";
// - CheckiIsolatedLine: the lines of the layer whose two ends meet no other line: "oid";
// - CheckRepeatValue: the values of the field strFldName that more features of the layer nLayerID hold: "value:oid,oid";
// - CheckPipeDiam: the joints of the pipes of the layers strCheckLayerID whose pipes differ in 管径, where
//   two (bBigSmall), three (bThree) or four and more (bFour) pipes meet: "x,y:oid,oid";
// - CheckOverClosePnt: the points of the layers strCheckLayerID closer than dTolerance, of one layer unless
//   bCrossLayer, not joined by a pipe when bExcludeNeighbour: "layerId:oid,layerId:oid";
// - CheckOverlappedLine: the lines of the layers that lie on one another within dTolerance: "layerId:oid,layerId:oid";
// - CheckTopoDegree: from the feature nLayerID/nOID through the pipes nLevel steps: the nodes reached at each
//   step "step:x,y" '|'-separated, '#', the pipes "x,y,x,y:step" (the only form without the count).
namespace GisServerStandIn;

static class CheckOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_HitDetectOper.CheckiIsolatedPnt"] = CheckiIsolatedPnt;
        operations["GVP_HitDetectOper.CheckiIsolatedLine"] = CheckiIsolatedLine;
        operations["GVP_HitDetectOper.CheckRepeatValue"] = CheckRepeatValue;
        operations["GVP_HitDetectOper.CheckPipeDiam"] = CheckPipeDiam;
        operations["GVP_HitDetectOper.CheckOverClosePnt"] = CheckOverClosePnt;
        operations["GVP_HitDetectOper.CheckOverlappedLine"] = CheckOverlappedLine;
        operations["GVP_HitDetectOper.CheckTopoDegree"] = CheckTopoDegree;
    }

    static string Faults(IEnumerable<string> faults)
    {
        var list = faults.ToList();
        return string.Join("|", new[] { list.Count.ToString() }.Concat(list));
    }

    static List<Layer> Layers(MapDocument map, string ids)
    {
        return Xml.ParseIds(ids).Select(map.LayerById).ToList();
    }

    static string CheckiIsolatedPnt(Request request)
    {
        Region region = request.Region("nGeomType");
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("strLayerID"));
            var reached = new HashSet<string>(new PipeNetwork(map).Pipes.SelectMany(p => p.Points).Select(p => p.Key));
            return Faults(layer.Select("", region).Where(f => f.geometry != null && !f.geometry.Parts().SelectMany(p => p).Any(p => reached.Contains(p.Key))).Select(f => f.OID.ToString()));
        });
    }

    static string CheckiIsolatedLine(Request request)
    {
        Region region = request.Region("nGeomType");
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("strLayerID"));
            var network = new PipeNetwork(map);
            return Faults(network.Pipes.Where(p => p.Layer == layer && (region == null || region.Intersects(p.Feature.geometry))
                && network.PipesAt(p.From).Concat(network.PipesAt(p.To)).All(o => o == p)).Select(p => p.Feature.OID.ToString()));
        });
    }

    static string CheckRepeatValue(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            string field = request.Str("strFldName") ?? "";
            if (!layer.Known(field)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + field);
            return Faults(layer.features.Where(f => !string.IsNullOrEmpty(f.Value(field))).GroupBy(f => f.Value(field)).Where(g => g.Count() > 1)
                .Select(g => g.Key + ":" + string.Join(",", g.Select(f => f.OID))));
        });
    }

    static string CheckPipeDiam(Request request)
    {
        Region region = request.Region("nGeomType");
        return MapDocument.Use(request, false, map =>
        {
            var layers = Layers(map, request.Str("strCheckLayerID"));
            var network = new PipeNetwork(map, layers.Contains);
            var faults = new List<string>();
            foreach (var joint in network.Pipes.SelectMany(p => new[] { p.From, p.To }).Distinct())
            {
                var pipes = network.PipesAt(joint).ToList();
                bool asked = pipes.Count == 2 ? request.Int("bBigSmall") == 1 : pipes.Count == 3 ? request.Int("bThree") == 1 : pipes.Count >= 4 && request.Int("bFour") == 1;
                Pt at = network.Points[joint];
                if (asked && pipes.Select(p => p.Feature.Value("管径")).Distinct().Count() > 1 && (region == null || region.Intersects(new Geometry { x = at.X, y = at.Y })))
                    faults.Add(Xml.Text(at.X) + "," + Xml.Text(at.Y) + ":" + string.Join(",", pipes.Select(p => p.Feature.OID)));
            }
            return Faults(faults);
        });
    }

    static string CheckOverClosePnt(Request request)
    {
        Region region = request.Region("nGeomType");
        double tolerance = request.Double("dTolerance");
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            var points = Layers(map, request.Str("strCheckLayerID")).SelectMany(l => l.Select("", region).Where(f => f.geometry?.x != null).Select(f => (layer: l, feature: f))).ToList();
            var faults = new List<string>();
            for (int i = 0; i < points.Count; i++)
                for (int j = i + 1; j < points.Count; j++)
                {
                    var a = points[i]; var b = points[j];
                    var pa = new Pt(a.feature.geometry.x.Value, a.feature.geometry.y.Value); var pb = new Pt(b.feature.geometry.x.Value, b.feature.geometry.y.Value);
                    if (pa.To(pb) > tolerance || (a.layer != b.layer && request.Int("bCrossLayer") != 1)) continue;
                    if (request.Int("bExcludeNeighbour") == 1 && network.Pipes.Any(p => (p.From == pa.Key && p.To == pb.Key) || (p.From == pb.Key && p.To == pa.Key))) continue;
                    faults.Add(a.layer.id + ":" + a.feature.OID + "," + b.layer.id + ":" + b.feature.OID);
                }
            return Faults(faults);
        });
    }

    static string CheckOverlappedLine(Request request)
    {
        Region region = request.Region("nGeomType");
        double tolerance = request.Double("dTolerance");
        return MapDocument.Use(request, false, map =>
        {
            var layers = Layers(map, request.Str("strCheckLayerID"));
            var lines = new PipeNetwork(map, layers.Contains).Pipes.Where(p => region == null || region.Intersects(p.Feature.geometry)).ToList();
            var faults = new List<string>();
            Func<PipeNetwork.Pipe, PipeNetwork.Pipe, bool> lies = (a, b) => a.Points.All(p => b.Feature.geometry.Distance(p) <= tolerance);
            for (int i = 0; i < lines.Count; i++)
                for (int j = i + 1; j < lines.Count; j++)
                    if ((lines[i].Layer == lines[j].Layer || request.Str("bCrossLayer") == "true") && (lies(lines[i], lines[j]) || lies(lines[j], lines[i])))
                        faults.Add(lines[i].Layer.id + ":" + lines[i].Feature.OID + "," + lines[j].Layer.id + ":" + lines[j].Feature.OID);
            return Faults(faults);
        });
    }

    static string CheckTopoDegree(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            Layer layer = map.LayerById(request.Long("nLayerID"));
            Feature feature = layer.Feature(request.Long("nOID"));
            var start = network.Pipes.FirstOrDefault(p => p.Feature == feature);
            var keys = start != null ? new List<string> { start.From, start.To } : new List<string> { network.NodeOf(layer, feature.OID).Key };
            var seen = new HashSet<string>(keys);
            var pipesSeen = new HashSet<PipeNetwork.Pipe>(start == null ? new PipeNetwork.Pipe[0] : new[] { start });
            var nodes = new List<string>();
            var pipes = new List<string>();
            for (int step = 1; step <= request.Int("nLevel"); step++)
            {
                var next = new List<string>();
                foreach (var pipe in keys.SelectMany(network.PipesAt).Where(p => pipesSeen.Add(p)).ToList())
                {
                    pipes.Add(pipe.Feature.geometry.XYPoints() + ":" + step);
                    foreach (string key in new[] { pipe.From, pipe.To }.Where(k => seen.Add(k)))
                    {
                        next.Add(key);
                        nodes.Add(step + ":" + Xml.Text(network.Points[key].X) + "," + Xml.Text(network.Points[key].Y));
                    }
                }
                keys = next;
            }
            return string.Join("|", nodes) + "#" + string.Join("|", pipes);
        });
    }
}
