// The hydraulic model operations (GVP_HydCalcOper.*) of the GIS server stand-in, on the map's pipe
// network: its line layers are the pipes, its point layers the nodes, joined where a pipe's end lies
// on a node (valves in layers named 阀门, users in 用户 or 水表, sources in 水源). Demands, the model's
// settings (modelConfig), the model check and the model's points and pipes are read from that data; a
// pipe break closes the valves around the broken pipe by a trace through the network; the water
// quality spread reaches one pipe further each hour; the hydraulic calculation itself is not done:
// it answers that it ran when the request's time is valid and the map holds pipes.
using System.Text.Json.Nodes;

namespace GisServerStandIn;

static class HydCalcOper
{
    const string Demand = "需水量";

    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_HydCalcOper.GetDemandInfo"] = GetDemandInfo;
        operations["GVP_HydCalcOper.EditDemandInfo"] = EditDemandInfo;
        operations["GVP_HydCalcOper.GetModelConfigInfo"] = GetModelConfigInfo;
        operations["GVP_HydCalcOper.ModelCheck"] = ModelCheck;
        operations["GVP_HydCalcOper.GetModelSpaceInfo"] = GetModelSpaceInfo;
        operations["GVP_HydCalcOper.BreakAnly"] = BreakAnly;
        operations["GVP_HydCalcOper.HydCalcAnly"] = HydCalcAnly;
        operations["GVP_HydCalcOper.QualitySpreadAnly"] = QualitySpreadAnly;
    }

    /// <summary>The feature's demands (its attribute 需水量): "base,pattern;base,pattern".</summary>
    static string GetDemandInfo(Request request)
    {
        return MapDocument.Use(request, false, map => map.LayerById(request.Long("nLayerID")).Feature(request.Long("nOID")).Value(Demand) ?? "");
    }

    /// <summary>Sets the feature's demands to strDemandInfo ("base,pattern;..." with numeric bases): "1".</summary>
    static string EditDemandInfo(Request request)
    {
        return MapDocument.Use(request, true, map =>
        {
            Feature feature = map.LayerById(request.Long("nLayerID")).Feature(request.Long("nOID"));
            string demand = request.Str("strDemandInfo") ?? "";
            foreach (string part in demand.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] items = part.Split(',');
                if (items.Length != 2 || !double.TryParse(items[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _))
                    throw new GisError("ErrParam", "需水量无效：" + part);
            }
            feature.attributes[Demand] = demand;
            return "1";
        });
    }

    /// <summary>The model's settings of the type nConfigType (modelConfig; 0 the attributes the model check
    /// asks for): comma-separated.</summary>
    static string GetModelConfigInfo(Request request)
    {
        return MapDocument.Use(request, false, map => string.Join(",", Config(map, request.Long("nConfigType").ToString())));
    }

    static List<string> Config(MapDocument map, string type)
    {
        List<string> items = null;
        return map.modelConfig != null && map.modelConfig.TryGetValue(type, out items) ? items : new List<string>();
    }

    /// <summary>The network: each pipe with its two end nodes' keys.</summary>
    internal sealed class Network
    {
        public readonly List<(Layer layer, Feature pipe, string from, string to)> Pipes = new List<(Layer, Feature, string, string)>();
        public readonly List<(Layer layer, Feature node, string key)> Nodes = new List<(Layer, Feature, string)>();

        public Network(MapDocument map)
        {
            foreach (Layer layer in map.layers)
                foreach (Feature feature in layer.features.Where(f => f.geometry != null))
                {
                    var parts = feature.geometry.Parts().Where(p => p.Length > 0).ToList();
                    if (parts.Count == 0) continue;
                    if (layer.geometryType == "line") Pipes.Add((layer, feature, parts[0][0].Key, parts[parts.Count - 1][parts[parts.Count - 1].Length - 1].Key));
                    else if (layer.geometryType != "polygon") Nodes.Add((layer, feature, parts[0][0].Key));
                }
        }

        public (Layer layer, Feature pipe, string from, string to) Pipe(string number, string layerName)
        {
            var found = Pipes.Where(p => (layerName == null || p.layer.name == layerName) && p.layer.Number(p.pipe) == number).ToList();
            if (found.Count == 0) throw new GisError("ErrFeatureNotExist", "没有编号为" + number + "的管段");
            return found[0];
        }

        public IEnumerable<(Layer layer, Feature node, string key)> At(string key, string kind)
        {
            return Nodes.Where(n => n.key == key && (kind == null || n.layer.name.Contains(kind)));
        }
    }

    /// <summary>The checks: 孤立节点 (nodes on no pipe's end) and 属性缺失 (features whose attribute that
    /// modelConfig 0 names is empty), each "name;layerId:oid,oid|..." or just its name when nothing failed, '#'-separated.</summary>
    static string ModelCheck(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new Network(map);
            var ends = new HashSet<string>(network.Pipes.SelectMany(p => new[] { p.from, p.to }));
            var checks = new List<string>
            {
                Check("孤立节点", network.Nodes.Where(n => !ends.Contains(n.key)).Select(n => (n.layer, n.node)))
            };
            List<string> asked = Config(map, "0");
            if (asked.Count > 0)
                checks.Add(Check("属性缺失", map.layers.SelectMany(l => l.features.Where(f => asked.Any(a => l.Known(a) && string.IsNullOrEmpty(f.Value(a)))).Select(f => (l, f)))));
            return string.Join("#", checks);
        });
    }

    static string Check(string name, IEnumerable<(Layer layer, Feature feature)> failed)
    {
        string items = string.Join("|", failed.GroupBy(f => f.layer.id).Select(g => g.Key + ":" + string.Join(",", g.Select(f => f.feature.OID))));
        return items == "" ? name : name + ";" + items;
    }

    /// <summary>The model's nodes (Code, xyPoints) and pipes (Code, FromCode, ToCode: the nodes at their ends,
    /// xyPoints) as two row sets: "points#pipes".</summary>
    static string GetModelSpaceInfo(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new Network(map);
            Func<string, string> code = key => network.At(key, null).Select(n => n.layer.Number(n.node)).FirstOrDefault() ?? "";
            string points = Xml.Rows("Points", "Point", network.Nodes.Select(n => new[]
                { Xml.V("Code", n.layer.Number(n.node)), Xml.V("Layer", n.layer.name), Xml.V("xyPoints", n.node.geometry.XYPoints()) }));
            string pipes = Xml.Rows("Pipes", "Pipe", network.Pipes.Select(p => new[]
                { Xml.V("Code", p.layer.Number(p.pipe)), Xml.V("Layer", p.layer.name), Xml.V("FromCode", code(p.from)), Xml.V("ToCode", code(p.to)), Xml.V("xyPoints", p.pipe.geometry.XYPoints()) }));
            return points + "#" + pipes;
        });
    }

    /// <summary>A break of the pipe strNo in strLayerName: the trace runs from the pipe through the nodes to the
    /// valves that close it off. "layer:no#valves#users#pipes#sources", each group "layer:no,no|layer:no".</summary>
    static string BreakAnly(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new Network(map);
            var broken = network.Pipe(request.Str("strNo"), request.Str("strLayerName"));
            var pipes = new List<(Layer layer, Feature feature)> { (broken.layer, broken.pipe) };
            var valves = new List<(Layer layer, Feature feature)>();
            var reached = new List<string>();
            var open = new Queue<string>(new[] { broken.from, broken.to });
            while (open.Count > 0)
            {
                string key = open.Dequeue();
                if (reached.Contains(key)) continue;
                reached.Add(key);
                var closing = network.At(key, "阀门").ToList();
                if (closing.Count > 0)
                {
                    valves.AddRange(closing.Select(v => (v.layer, v.node)).Where(v => !valves.Contains(v)));
                    continue;
                }
                foreach (var p in network.Pipes.Where(p => (p.from == key || p.to == key) && !pipes.Contains((p.layer, p.pipe))))
                {
                    pipes.Add((p.layer, p.pipe));
                    open.Enqueue(p.from == key ? p.to : p.from);
                }
            }
            var inside = reached.Where(k => !network.At(k, "阀门").Any()).ToList();
            var users = inside.SelectMany(k => network.At(k, "用户").Concat(network.At(k, "水表"))).Select(n => (n.layer, n.node));
            var sources = inside.SelectMany(k => network.At(k, "水源")).Select(n => (n.layer, n.node));
            return broken.layer.name + ":" + broken.layer.Number(broken.pipe) + "#" + Group(valves) + "#" + Group(users) + "#" + Group(pipes) + "#" + Group(sources);
        });
    }

    static string Group(IEnumerable<(Layer layer, Feature feature)> items)
    {
        return string.Join("|", items.Distinct().GroupBy(i => i.layer.name).Select(g => g.Key + ":" + string.Join(",", g.Select(i => i.layer.Number(i.feature)))));
    }

    /// <summary>The calculation at day nDay (0-27), hour nHour (0-23), minute nMinute (0-59): "1" when the time
    /// is valid and the map holds pipes.</summary>
    static string HydCalcAnly(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            long day = request.Long("nDay"), hour = request.Long("nHour"), minute = request.Long("nMinute");
            if (day < 0 || day > 27 || hour < 0 || hour > 23 || minute < 0 || minute > 59)
                throw new GisError("ErrParam", "模拟时间无效：" + day + "天" + hour + "时" + minute + "分");
            if (!new Network(map).Pipes.Any()) throw new GisError("ErrNoModel", "地图中没有管段");
            return "1";
        });
    }

    /// <summary>The spread from the pipe strNo over nHour hours (1-23), one pipe further each hour: the pipes
    /// reached by each hour, "hour:no,no|hour:no,no".</summary>
    static string QualitySpreadAnly(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            long hours = request.Long("nHour");
            if (hours < 1 || hours > 23) throw new GisError("ErrParam", "模拟时长无效：" + hours);
            var network = new Network(map);
            var start = network.Pipe(request.Str("strNo"), null);
            var reached = new List<(Layer layer, Feature pipe, string from, string to)> { start };
            var steps = new List<string>();
            for (long hour = 1; hour <= hours; hour++)
            {
                var ends = new HashSet<string>(reached.SelectMany(p => new[] { p.from, p.to }));
                reached.AddRange(network.Pipes.Where(p => !reached.Contains(p) && (ends.Contains(p.from) || ends.Contains(p.to))).ToList());
                steps.Add(hour + ":" + string.Join(",", reached.Select(p => p.layer.Number(p.pipe))));
            }
            return string.Join("|", steps);
        });
    }
}
