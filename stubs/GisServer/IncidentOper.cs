// The closed-valve analyses (GVP_IncidentOper.*) of the GIS server stand-in that the GP service sends,
// on the map's pipe network (PipeNetwork): with the valves strValveInfo names ("layer:oid,oid|...",
// the layer by name or id) closed, the water runs from the sources (水源) through the pipes and stops
// at a closed valve; the pipes and users that it reaches with every valve open and no longer reaches
// are cut off.
// - WaterCloseSearch: "closed valves#users cut off#pipes cut off", each "layer:oid,oid|layer:oid";
// - WaterCloseCoverage: "closed valves#what is cut off#<xyPoints>the region's outline</xyPoints>" (the
//   convex hull of the cut-off pipes and users);
// - IncidentOperNew (_SP, _SH): the valves that close off a broken pipe, and what they cut off;
// - MidPressOperEx: the valves and regulators that close off a broken gas pipe, and the users and pipes cut off.
using System.Xml.Linq;

namespace GisServerStandIn;

static class IncidentOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_IncidentOper.WaterCloseSearch"] = request => WaterClose(request, false);
        operations["GVP_IncidentOper.WaterCloseCoverage"] = request => WaterClose(request, true);
        operations["GVP_IncidentOper.IncidentOperNew"] = IncidentOperNew;
        operations["GVP_IncidentOper.IncidentOperNew_SP"] = IncidentOperNew;
        operations["GVP_IncidentOper.IncidentOperNew_SH"] = IncidentOperNew;
        operations["GVP_IncidentOper.MidPressOperEx"] = MidPressOperEx;
    }

    static bool IsRegulator(Layer layer) { return layer.name.Contains("调压"); }
    static bool IsBigUser(Layer layer) { return layer.name.Contains("工商") || layer.name.Contains("大用户"); }

    /// <summary>
    /// A gas pipe break (323's gas analyses): the pipe of the layers LayerIDs nearest pntDot within dRect; the trace runs from
    /// its ends to the valves (阀) and regulators (调压) that close it off, passing those strExtPara names ("layer:oid,oid|...")
    /// as failed. Twelve groups: the broken pipe, the valves to close, the assisting valves (none), the regulators to close,
    /// the assisting regulators (none), the region cut off (&lt;xyPoints&gt; its outline), the regulators cut off (none: a
    /// regulator closes the way), the domestic and the commercial (工商, 大用户) users cut off, the pipes cut off, and the
    /// failed valves and regulators passed.
    /// </summary>
    static string MidPressOperEx(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            var layers = new HashSet<long>(Xml.ParseIds(request.Str("LayerIDs")));
            XElement d = request.Element("pntDot"), r = request.Element("dRect");
            var p = new Pt(Xml.Number(d?.Element("x")?.Value), Xml.Number(d?.Element("y")?.Value));
            var box = new Region(new[] { new Pt(Xml.Number(r?.Element("xmin")?.Value), Xml.Number(r?.Element("ymin")?.Value)), new Pt(Xml.Number(r?.Element("xmax")?.Value), Xml.Number(r?.Element("ymin")?.Value)),
                new Pt(Xml.Number(r?.Element("xmax")?.Value), Xml.Number(r?.Element("ymax")?.Value)), new Pt(Xml.Number(r?.Element("xmin")?.Value), Xml.Number(r?.Element("ymax")?.Value)) });
            var broken = network.Pipes.Where(x => (layers.Count == 0 || layers.Contains(x.Layer.id)) && box.Intersects(x.Feature.geometry))
                .OrderBy(x => x.Feature.geometry.Distance(p)).FirstOrDefault() ?? throw new GisError("ErrNoPipe", "爆管点附近没有管段");
            var failed = new HashSet<string>(PipeNetwork.Parse(map, request.Str("strExtPara")).Select(v => network.NodeOf(v.layer, v.feature.OID).Key));
            Func<string, bool> closes = k => network.NodesAt(k).Any(n => PipeNetwork.IsValve(n.Layer) || IsRegulator(n.Layer)) && !failed.Contains(k);
            var cut = network.Trace(new[] { broken.From, broken.To }, closes);
            var pipes = cut.pipes.Append(broken).ToList();
            Func<Func<PipeNetwork.Node, bool>, string> nodes = which => PipeNetwork.Group(network.Nodes.Where(n => cut.keys.Contains(n.Key) && which(n)).Select(n => (n.Layer, n.Feature)));
            return string.Join("#", new[]
            {
                PipeNetwork.Group(new[] { (broken.Layer, broken.Feature) }),
                nodes(n => PipeNetwork.IsValve(n.Layer) && closes(n.Key)),
                "",
                nodes(n => IsRegulator(n.Layer) && closes(n.Key)),
                "",
                "<xyPoints>" + PipeNetwork.Hull(pipes.SelectMany(x => x.Points)) + "</xyPoints>",
                "",
                nodes(n => PipeNetwork.IsUser(n.Layer) && !IsBigUser(n.Layer)),
                nodes(n => PipeNetwork.IsUser(n.Layer) && IsBigUser(n.Layer)),
                PipeNetwork.Group(pipes.Select(x => (x.Layer, x.Feature))),
                nodes(n => PipeNetwork.IsValve(n.Layer) && failed.Contains(n.Key)),
                nodes(n => IsRegulator(n.Layer) && failed.Contains(n.Key))
            });
        });
    }

    /// <summary>
    /// A pipe break: the pipe nLayerID/nObjID, or the pipe of the layers LayerIDs nearest pntDot within dRect. The
    /// trace runs from its ends through the pipes to the valves that close it off; a valve that strExtPara names
    /// ("layer:oid,oid|...") fails and is passed. Eleven groups: the broken pipe, the valves to close, the users and
    /// pipes cut off, the region (none), the loading points (none), the sources cut off, the failed valves passed,
    /// the valves to open, the assisting valves and the valves already closed (none).
    /// </summary>
    static string IncidentOperNew(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            PipeNetwork.Pipe broken;
            if (request.Has("nObjID"))
            {
                broken = network.PipeOf(map.LayerById(request.Long("nLayerID")), request.Long("nObjID"));
            }
            else
            {
                var layers = new HashSet<long>(Xml.ParseIds(request.Str("LayerIDs")));
                XElement d = request.Element("pntDot"), r = request.Element("dRect");
                var p = new Pt(Xml.Number(d?.Element("x")?.Value), Xml.Number(d?.Element("y")?.Value));
                var box = new Region(new[] { new Pt(Xml.Number(r?.Element("xmin")?.Value), Xml.Number(r?.Element("ymin")?.Value)), new Pt(Xml.Number(r?.Element("xmax")?.Value), Xml.Number(r?.Element("ymin")?.Value)),
                    new Pt(Xml.Number(r?.Element("xmax")?.Value), Xml.Number(r?.Element("ymax")?.Value)), new Pt(Xml.Number(r?.Element("xmin")?.Value), Xml.Number(r?.Element("ymax")?.Value)) });
                broken = network.Pipes.Where(x => (layers.Count == 0 || layers.Contains(x.Layer.id)) && box.Intersects(x.Feature.geometry))
                    .OrderBy(x => x.Feature.geometry.Distance(p)).FirstOrDefault() ?? throw new GisError("ErrNoPipe", "爆管点附近没有管段");
            }
            var failed = new HashSet<string>(PipeNetwork.Parse(map, request.Str("strExtPara")).Select(v => network.NodeOf(v.layer, v.feature.OID).Key));
            Func<string, bool> closes = k => network.NodesAt(k).Any(n => PipeNetwork.IsValve(n.Layer)) && !failed.Contains(k);
            var cut = network.Trace(new[] { broken.From, broken.To }, closes);
            Func<Func<PipeNetwork.Node, bool>, string> nodes = which => PipeNetwork.Group(network.Nodes.Where(n => cut.keys.Contains(n.Key) && which(n)).Select(n => (n.Layer, n.Feature)));
            var groups = new[]
            {
                PipeNetwork.Group(new[] { (broken.Layer, broken.Feature) }),
                nodes(n => PipeNetwork.IsValve(n.Layer) && closes(n.Key)),
                nodes(n => PipeNetwork.IsUser(n.Layer)),
                PipeNetwork.Group(cut.pipes.Append(broken).Select(x => (x.Layer, x.Feature))),
                "", "",
                nodes(n => PipeNetwork.IsSource(n.Layer)),
                nodes(n => PipeNetwork.IsValve(n.Layer) && failed.Contains(n.Key)),
                "", "", ""
            };
            return string.Join("#", groups);
        });
    }

    /// <summary>The pipes and users cut off from the sources when the valves are closed.</summary>
    public static (List<PipeNetwork.Pipe> pipes, List<PipeNetwork.Node> users) CutOff(PipeNetwork network, IEnumerable<PipeNetwork.Node> closed)
    {
        var sources = network.Nodes.Where(n => PipeNetwork.IsSource(n.Layer)).Select(n => n.Key).ToList();
        if (sources.Count == 0) throw new GisError("ErrNoSource", "管网中没有水源");
        var shut = new HashSet<string>(closed.Select(v => v.Key));
        var supplied = network.Trace(sources, k => false);
        var reached = network.Trace(sources, shut.Contains);
        var pipes = supplied.pipes.Where(p => !reached.pipes.Contains(p)).ToList();
        var users = network.Nodes.Where(n => PipeNetwork.IsUser(n.Layer) && supplied.keys.Contains(n.Key) && (!reached.keys.Contains(n.Key) || shut.Contains(n.Key))).ToList();
        return (pipes, users);
    }

    static string WaterClose(Request request, bool coverage)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new PipeNetwork(map);
            var valves = PipeNetwork.Parse(map, request.Str("strValveInfo"));
            if (valves.Count == 0) throw new GisError("ErrParam", "没有要关闭的阀门");
            var closed = valves.Select(v => network.NodeOf(v.layer, v.feature.OID)).ToList();
            if (closed.Any(v => !PipeNetwork.IsValve(v.Layer))) throw new GisError("ErrNotValve", "不是阀门：" + closed.First(v => !PipeNetwork.IsValve(v.Layer)).Layer.name);
            var cut = CutOff(network, closed);
            string shut = PipeNetwork.Group(closed.Select(v => (v.Layer, v.Feature)));
            string users = PipeNetwork.Group(cut.users.Select(u => (u.Layer, u.Feature)));
            string pipes = PipeNetwork.Group(cut.pipes.Select(p => (p.Layer, p.Feature)));
            if (!coverage) return shut + "#" + users + "#" + pipes;
            string all = string.Join("|", new[] { pipes, users }.Where(s => s != ""));
            var outline = cut.pipes.SelectMany(p => p.Points).Concat(cut.users.Select(u => u.Point));
            return shut + "#" + all + "#" + (outline.Any() ? "<xyPoints>" + PipeNetwork.Hull(outline) + "</xyPoints>" : "");
        });
    }
}
