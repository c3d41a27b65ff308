// The data checks (GVP_HitDetectOper.*) of the GIS server stand-in that the GP service's checks send:
// the features of a layer, in the area given (nGeomType: 1 rectangle, 2 circle, 4 polygon; the whole
// layer for none), whose field strFldName is empty. The reply is the count, '#', and the OIDs.
// The hit detection on the schemes the map document keeps (hitRules: a scheme's nHitType, name, layers and
// distance): GetHitDetectRulInfo, the names of the schemes of nHitType, '#'-separated; HitDetect, the pairs of
// features of two of the scheme strRuleName's layers in the area, not joined at a point, closer than its
// distance: "layerId:oid,layerId:oid,scheme,distance" '#'-separated; DeepDetec, the features of its layers in
// the area whose 埋深 is less than its distance: "layerId,oid,scheme,埋深" '#'-separated.
namespace GisServerStandIn;

static class HitDetectOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_HitDetectOper.CheckNullValue"] = CheckNullValue;
        operations["GVP_HitDetectOper.GetHitDetectRulInfo"] = request => MapDocument.Use(request, false, map =>
            string.Join("#", (map.hitRules ?? new List<HitRule>()).Where(r => r.hitType == request.Int("nHitType")).Select(r => r.name)));
        operations["GVP_HitDetectOper.HitDetect"] = HitDetect;
        operations["GVP_HitDetectOper.DeepDetec"] = DeepDetec;
    }

    static string CheckNullValue(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            string field = request.Str("strFldName");
            if (!layer.Known(field ?? "")) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + field);
            List<long> oids = layer.Select("", request.Region("nGeomType")).Where(f => string.IsNullOrEmpty(f.Value(field))).Select(f => f.OID).ToList();
            return oids.Count + "#" + string.Join(",", oids);
        });
    }

    static (HitRule rule, List<(Layer layer, Feature feature)> features) Scheme(MapDocument map, Request request)
    {
        HitRule rule = (map.hitRules ?? new List<HitRule>()).FirstOrDefault(r => r.hitType == request.Int("nHitType") && r.name == request.Str("strRuleName"))
            ?? throw new GisError("ErrRuleNotExist", "检测方案不存在：" + request.Str("strRuleName"));
        Region region = request.Region("nGeomType");
        return (rule, rule.layers.Select(map.LayerById).SelectMany(l => l.Select("", region).Where(f => f.geometry != null).Select(f => (l, f))).ToList());
    }

    /// <summary>The least distance between two features' geometries (0 where their lines cross).</summary>
    static double Distance(Geometry a, Geometry b)
    {
        var pa = a.Parts(); var pb = b.Parts();
        foreach (Pt[] s in pa) for (int i = 0; i + 1 < s.Length; i++)
            foreach (Pt[] t in pb) for (int j = 0; j + 1 < t.Length; j++)
                if (Region.Cross(s[i], s[i + 1], t[j], t[j + 1])) return 0;
        return Math.Min(pa.SelectMany(p => p).Min(p => b.Distance(p)), pb.SelectMany(p => p).Min(p => a.Distance(p)));
    }

    static string HitDetect(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var (rule, features) = Scheme(map, request);
            var hits = new List<string>();
            for (int i = 0; i < features.Count; i++)
                for (int j = i + 1; j < features.Count; j++)
                {
                    var a = features[i]; var b = features[j];
                    if (a.layer == b.layer || a.feature.geometry.Parts().SelectMany(p => p).Any(p => b.feature.geometry.Parts().SelectMany(q => q).Any(q => q.Key == p.Key))) continue;
                    double d = Distance(a.feature.geometry, b.feature.geometry);
                    if (d < rule.distance) hits.Add(a.layer.id + ":" + a.feature.OID + "," + b.layer.id + ":" + b.feature.OID + "," + rule.name + "," + Xml.Text(Math.Round(d, 2)));
                }
            return string.Join("#", hits);
        });
    }

    static string DeepDetec(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            var (rule, features) = Scheme(map, request);
            return string.Join("#", features.Where(f => !string.IsNullOrEmpty(f.feature.Value("埋深")) && Xml.Number(f.feature.Value("埋深")) < rule.distance)
                .Select(f => f.layer.id + "," + f.feature.OID + "," + rule.name + "," + f.feature.Value("埋深")));
        });
    }
}

/// <summary>A hit detection scheme of the map: its kind (1 excavation, 2 gas safety distances), name, layers and distance.</summary>
sealed class HitRule
{
    public int hitType { get; set; }
    public string name { get; set; }
    public List<long> layers { get; set; } = new List<long>();
    public double distance { get; set; }
}
