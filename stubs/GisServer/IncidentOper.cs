// The closed-valve analyses (GVP_IncidentOper.*) of the GIS server stand-in that the GP service sends,
// on the map's pipe network (PipeNetwork): with the valves strValveInfo names ("layer:oid,oid|...",
// the layer by name or id) closed, the water runs from the sources (水源) through the pipes and stops
// at a closed valve; the pipes and users that it reaches with every valve open and no longer reaches
// are cut off.
// - WaterCloseSearch: "closed valves#users cut off#pipes cut off", each "layer:oid,oid|layer:oid";
// - WaterCloseCoverage: "closed valves#what is cut off#<xyPoints>the region's outline</xyPoints>" (the
//   convex hull of the cut-off pipes and users).
namespace GisServerStandIn;

static class IncidentOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_IncidentOper.WaterCloseSearch"] = request => WaterClose(request, false);
        operations["GVP_IncidentOper.WaterCloseCoverage"] = request => WaterClose(request, true);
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
