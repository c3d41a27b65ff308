// The valve closing operations (GVP_TorveZaOper.*) of the GIS server stand-in that 308's high floor
// service sends, on the map's pipe network as the hydraulic operations see it (HydCalcOper.Network:
// pipes joined where their ends lie on nodes; valves in layers named 阀门, meters in 水表, sources in
// 水源). A meter is named by its number (编号). GetMeterNo: the numbers holding the text, comma-separated;
// GetUserInfo: the meter's attributes; GetCloseValve: the valves that cut the meter off (the trace from
// it through the pipes stops at each valve), as XML; GetStopUserInfo: the meters that no source reaches
// once the valves given (numbers, comma-separated) are closed. Rows are XML elements named after fields.
// ExportUserInfo (327's users' attribute data): the features of the layer nLayerID - 1 (the field is the layer's
// number plus one) that the condition strCon and the area (nGeomType 1 rect, 4 pPolyXY) select: their count, '#', then
// the rows nBeginDataIndex to nEndDataIndex (from 0, the last one excluded); with bExport 1 the .xls of them all, as
// its length, '#', then its bytes.
namespace GisServerStandIn;

static class TorveZaOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_TorveZaOper.GetMeterNo"] = GetMeterNo;
        operations["GVP_TorveZaOper.GetUserInfo"] = GetUserInfo;
        operations["GVP_TorveZaOper.GetCloseValve"] = GetCloseValve;
        operations["GVP_TorveZaOper.GetStopUserInfo"] = GetStopUserInfo;
        operations["GVP_TorveZaOper.ExportUserInfo"] = ExportUserInfo;
    }

    static IEnumerable<(Layer layer, Feature node, string key)> Meters(HydCalcOper.Network network)
    {
        return network.Nodes.Where(n => n.layer.name.Contains("水表"));
    }

    static string Rows(string root, string element, IEnumerable<(Layer layer, Feature node, string key)> nodes)
    {
        return Xml.Rows(root, element, nodes.Select(n => new[] { Xml.V("图层", n.layer.name), Xml.V("OID", n.node.OID) }
            .Concat(n.layer.fields.Select(f => Xml.V(f.name, n.node.Value(f.name))))));
    }

    static string GetMeterNo(Request request)
    {
        string text = request.Str("strMeterNo") ?? "";
        return MapDocument.Use(request, false, map =>
            string.Join(",", Meters(new HydCalcOper.Network(map)).Select(m => m.layer.Number(m.node)).Where(no => no.Contains(text)).Distinct()));
    }

    static (Layer layer, Feature node, string key) Meter(HydCalcOper.Network network, string number)
    {
        var found = Meters(network).Where(m => m.layer.Number(m.node) == number).ToList();
        if (found.Count == 0) throw new GisError("ErrFeatureNotExist", "没有表号为" + number + "的水表");
        return found[0];
    }

    static string GetUserInfo(Request request)
    {
        return MapDocument.Use(request, false, map =>
            Rows("Users", "User", new[] { Meter(new HydCalcOper.Network(map), request.Str("strMeterNo")) }));
    }

    static string GetCloseValve(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var network = new HydCalcOper.Network(map);
            var meter = Meter(network, request.Str("strMeterNo"));
            var valves = new List<(Layer layer, Feature node, string key)>();
            var reached = new HashSet<string>();
            var open = new Queue<string>(new[] { meter.key });
            while (open.Count > 0)
            {
                string key = open.Dequeue();
                if (!reached.Add(key)) continue;
                var closing = network.At(key, "阀门").ToList();
                if (closing.Count > 0 && key != meter.key)
                {
                    valves.AddRange(closing.Where(v => !valves.Contains(v)));
                    continue;
                }
                foreach (var p in network.Pipes.Where(p => p.from == key || p.to == key))
                    open.Enqueue(p.from == key ? p.to : p.from);
            }
            return Rows("Valves", "Valve", valves);
        });
    }

    static string GetStopUserInfo(Request request)
    {
        var closed = new HashSet<string>((request.Str("strMeterNo") ?? "").Split(',').Select(s => s.Trim()).Where(s => s != ""));
        if (closed.Count == 0) throw new GisError("ErrParam", "没有要关闭的阀门");
        return MapDocument.Use(request, false, map =>
        {
            var network = new HydCalcOper.Network(map);
            var valves = network.Nodes.Where(n => n.layer.name.Contains("阀门")).ToList();
            foreach (string number in closed)
                if (!valves.Any(v => v.layer.Number(v.node) == number)) throw new GisError("ErrFeatureNotExist", "没有编号为" + number + "的阀门");
            var shut = new HashSet<string>(valves.Where(v => closed.Contains(v.layer.Number(v.node))).Select(v => v.key));
            var reached = new HashSet<string>();
            var open = new Queue<string>(network.Nodes.Where(n => n.layer.name.Contains("水源")).Select(n => n.key));
            while (open.Count > 0)
            {
                string key = open.Dequeue();
                if (shut.Contains(key) || !reached.Add(key)) continue;
                foreach (var p in network.Pipes.Where(p => p.from == key || p.to == key))
                    open.Enqueue(p.from == key ? p.to : p.from);
            }
            return Rows("Users", "User", Meters(network).Where(m => !reached.Contains(m.key)));
        });
    }

    static string ExportUserInfo(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID") - 1);
            var features = layer.Select(request.Str("strCon"), request.Region("nGeomType")).ToList();
            var fields = layer.fields.Select(f => f.name).ToList();
            if (request.Int("bExport") == 1)
            {
                byte[] xls = ExportOper.Xls(layer.name, fields, features.Select(f => fields.Select(f.Value).ToList()));
                return xls.Length + "#" + Binary.Embed(xls);
            }
            int begin = request.Int("nBeginDataIndex");
            var page = features.Skip(begin).Take(Math.Max(0, request.Int("nEndDataIndex") - begin));
            return features.Count + "#" + Xml.Rows("Users", "User", page.Select(f => new[] { Xml.V("OID", f.OID) }.Concat(fields.Select(n => Xml.V(n, f.Value(n))))));
        });
    }
}
