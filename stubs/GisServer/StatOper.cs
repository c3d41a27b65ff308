// The statistics of the GIS server stand-in that 059's map service sends (GVP_StatOper.TotalStat):
// the features of a layer that the condition (qCon) and the area (rType 1 rectangle rect, 4
// polygon pPolyXy, 0 none) select, grouped by the class fields (pClsFlds: by value, or clsStyle 2
// by the sections of sectData "start,inclusive,end,inclusive|...", named "start-end"), with each
// statistic field (stFlds) by its style (stStyle: 1 count, 3 sum, 5 max, 6 min, 7 average, 9
// standard deviation) in a column "<field>_计数", "_求和", "_最大值", "_最小值", "_平均值", "_标准差":
// "rows#columns#" and the rows. GVP_StatOper.GetStatFieldInfo: for each field of strExtPara, over the
// features of the query layer that meet its strCondition in the area, its MAX, MIN, AVG, SUM and SINGLE (its values, '|' between).
// GVP_QueryOper.EquipmentCollect and DevCollect (a layer, or the layers of strCollectLayers, in the
// area): a row a layer, its name (图层名称, and as 统计内容, the column that 258's and 039's callers read) and 统计结果:
// the lines' length, the other features' count. GVP_QueryOper.SingleDevCollect (009's area pipe length through 258's map plug):
// the same for the layer nLayerID's features that meet strCon in the area (nGeomType; 8 a point with the radius dRad), one row of
// the layer's name and the result.
// GVP_StatOper.StatNet: for each network of strNetName (the layers whose document names it as their
// "net"), over their features that meet strCon in the area (nGeomType), each field of strStatFld that
// its line layers have with the lines' length a value and each that its other layers have with their
// count a value: "net$field:value,length;...|field:...@field:value,count;...|..." a network, '#' between.
// GVP_SelveZaGasOper.StatAnly: a row for each layer of strLayerIDs and value of strAssortFld, the sum of strStatFld or
// the lines' length.
using System.Globalization;
using System.Xml.Linq;

namespace GisServerStandIn;

static class StatOper
{
    static readonly Dictionary<string, string> Suffix = new Dictionary<string, string>
    {
        ["1"] = "_计数", ["3"] = "_求和", ["5"] = "_最大值", ["6"] = "_最小值", ["7"] = "_平均值", ["9"] = "_标准差"
    };

    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_StatOper.TotalStat"] = TotalStat;
        operations["GVP_StatOper.GetStatFieldInfo"] = GetStatFieldInfo;
        operations["GVP_QueryOper.EquipmentCollect"] = r => Collect(r, new[] { r.Long("nLayerID") });
        operations["GVP_QueryOper.DevCollect"] = r => Collect(r, Xml.ParseIds(r.Str("strCollectLayers")));
        operations["GVP_QueryOper.SingleDevCollect"] = r => Collect(r, new[] { r.Long("nLayerID") }, true);
        operations["GVP_StatOper.StatNet"] = StatNet;
        operations["GVP_SelveZaGasOper.StatAnly"] = StatAnly;
    }

    /// <summary>GVP_SelveZaGasOper.StatAnly (266's multi-layer statistics): for each layer of strLayerIDs, its features
    /// that meet strCon in the area (nGeomType) grouped by the value of strAssortFld (all in one group for none), a row
    /// a group: the layer's id, the value and, by nStatType, 1 the sum of strStatFld or 2 the lines' length.</summary>
    static string StatAnly(Request request)
    {
        long statType = request.Long("nStatType");
        if (statType != 1 && statType != 2) throw new GisError("ErrParam", "统计类型无效：" + statType);
        string assort = request.Str("strAssortFld") ?? "", stat = request.Str("strStatFld") ?? "";
        return MapDocument.Use(request, false, map =>
        {
            Region region = request.Region("nGeomType");
            var rows = new List<IEnumerable<KeyValuePair<string, string>>>();
            foreach (long id in Xml.ParseIds(request.Str("strLayerIDs")))
            {
                Layer layer = map.LayerById(id);
                foreach (string name in new[] { assort, statType == 1 ? stat : "" }.Where(n => n != ""))
                    if (!layer.Known(name)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + name);
                foreach (var g in layer.Select(request.Str("strCon"), region).GroupBy(f => assort == "" ? "" : f.Value(assort) ?? ""))
                {
                    double value = statType == 1 ? g.Sum(f => Xml.Number(f.Value(stat)))
                        : g.Where(f => f.geometry != null).Sum(f => f.geometry.Parts().Sum(p => p.Zip(p.Skip(1), (a, b) => a.To(b)).Sum()));
                    rows.Add(new[] { Xml.V("图层", id), Xml.V(assort == "" ? "分类" : assort, g.Key), Xml.V("统计值", Math.Round(value, 3)) });
                }
            }
            return Xml.Rows("StatResult", "Row", rows);
        });
    }

    static string StatNet(Request request)
    {
        string[] fields = (request.Str("strStatFld") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return MapDocument.Use(request, false, map =>
        {
            Region region = request.Region("nGeomType");
            var nets = new List<string>();
            foreach (string net in (request.Str("strNetName") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var layers = map.layers.Where(l => l.net == net).Select(l => (layer: l, features: l.Select(request.Str("strCon"), region).ToList())).ToList();
                Func<bool, string> part = lines => string.Join("|", fields.Select(field =>
                {
                    var groups = layers.Where(l => (l.layer.geometryType == "line") == lines && l.layer.Known(field))
                        .SelectMany(l => l.features).GroupBy(f => f.Value(field) ?? "")
                        .Select(g => g.Key + "," + Xml.Text(lines ? Math.Round(g.Sum(f => f.geometry.Parts().Sum(p => p.Zip(p.Skip(1), (a, b) => a.To(b)).Sum())), 3) : g.Count())).ToList();
                    return groups.Count == 0 ? null : field + ":" + string.Join(";", groups);
                }).Where(f => f != null));
                nets.Add(net + "$" + part(true) + "@" + part(false));
            }
            return string.Join("#", nets);
        });
    }

    static Region Area(Request request)
    {
        switch (request.Int("rType"))
        {
            case 1:
                XElement r = request.Element("rect") ?? throw new GisError("ErrParam", "缺少统计矩形");
                double x0 = Xml.Number(r.Element("xmin")?.Value), y0 = Xml.Number(r.Element("ymin")?.Value);
                double x1 = Xml.Number(r.Element("xmax")?.Value), y1 = Xml.Number(r.Element("ymax")?.Value);
                return new Region(new[] { new Pt(x0, y0), new Pt(x1, y0), new Pt(x1, y1), new Pt(x0, y1) });
            case 4:
                var ring = (request.Element("pPolyXy")?.Elements("D_Dot") ?? Enumerable.Empty<XElement>())
                    .Select(d => new Pt(Xml.Number(d.Element("x")?.Value), Xml.Number(d.Element("y")?.Value))).ToArray();
                if (ring.Length < 3) throw new GisError("ErrParam", "统计多边形少于3个点");
                return new Region(ring);
            default:
                return null;
        }
    }

    /// <summary>The class of a value by the sections "start,inclusive,end,inclusive|...": "start-end", or null out of them all.</summary>
    static string Section(string sections, string value)
    {
        if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v)) return null;
        foreach (string section in sections.Split('|'))
        {
            string[] p = section.Split(',');
            if (p.Length < 4) throw new GisError("ErrParam", "分段无效：" + section);
            double start = Xml.Number(p[0]), end = Xml.Number(p[2]);
            if ((p[1] == "1" ? v >= start : v > start) && (p[3] == "1" ? v <= end : v < end)) return p[0] + "-" + p[2];
        }
        return null;
    }

    static string TotalStat(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("layerid"));
            var classes = (request.Element("pClsFlds")?.Elements("PwStatClsFldPara") ?? Enumerable.Empty<XElement>())
                .Select(c => (field: c.Element("fldID")?.Value ?? "", sections: c.Element("clsStyle")?.Value == "2" ? c.Element("sectData")?.Value ?? "" : null)).ToList();
            string[] fields = (request.Str("stFlds") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            string[] styles = (request.Str("stStyle") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length == 0 || fields.Length != styles.Length) throw new GisError("ErrParam", "统计字段与统计方式不符");
            foreach (string name in classes.Select(c => c.field).Concat(fields))
                if (!layer.Known(name)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + name);
            var groups = new List<(string[] key, List<Feature> features)>();
            foreach (Feature feature in layer.Select(request.Str("qCon"), Area(request)))
            {
                string[] key = classes.Select(c => c.sections == null ? feature.Value(c.field) ?? "" : Section(c.sections, feature.Value(c.field))).ToArray();
                if (key.Any(k => k == null)) continue;
                var group = groups.FirstOrDefault(g => g.key.SequenceEqual(key));
                if (group.key == null) groups.Add((key, new List<Feature> { feature }));
                else group.features.Add(feature);
            }
            var rows = groups.Select(g =>
            {
                var values = classes.Select((c, i) => Xml.V(c.field, g.key[i])).ToList();
                for (int i = 0; i < fields.Length; i++)
                {
                    if (!Suffix.TryGetValue(styles[i], out string suffix)) throw new GisError("ErrParam", "统计方式无效：" + styles[i]);
                    List<double> numbers = g.features.Select(f => Xml.Number(f.Value(fields[i]))).ToList();
                    double mean = numbers.Average();
                    double value = styles[i] == "1" ? numbers.Count : styles[i] == "3" ? numbers.Sum() : styles[i] == "5" ? numbers.Max()
                        : styles[i] == "6" ? numbers.Min() : styles[i] == "7" ? mean : Math.Sqrt(numbers.Sum(n => (n - mean) * (n - mean)) / numbers.Count);
                    values.Add(Xml.V(fields[i] + suffix, value));
                }
                return values;
            }).ToList();
            return rows.Count + "#" + (classes.Count + fields.Length) + "#" + Xml.Rows("StatResult", "Row", rows);
        });
    }

    static string GetStatFieldInfo(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            XElement query = request.Element("DataLst")?.Elements("PwQueryLayer").FirstOrDefault() ?? throw new GisError("ErrParam", "没有给出查询图层");
            Layer layer = map.LayerById((long)Xml.Number(query.Element("layerid")?.Value));
            List<Feature> features = layer.Select(query.Element("strCondition")?.Value, request.Region("nGeomType")).ToList();
            var rows = new List<IEnumerable<KeyValuePair<string, string>>>();
            foreach (string field in (request.Str("strExtPara") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!layer.Known(field)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + field);
                List<string> values = features.Select(f => f.Value(field) ?? "").ToList();
                List<double> numbers = values.Where(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out _)).Select(Xml.Number).ToList();
                rows.Add(new[]
                {
                    Xml.V("FieldName", field), Xml.V("MAX", numbers.Count == 0 ? "" : Xml.Text(numbers.Max())), Xml.V("MIN", numbers.Count == 0 ? "" : Xml.Text(numbers.Min())),
                    Xml.V("AVG", numbers.Count == 0 ? "" : Xml.Text(numbers.Average())), Xml.V("SUM", Xml.Text(numbers.Sum())), Xml.V("SINGLE", string.Join("|", values.Distinct()))
                });
            }
            return Xml.Rows("StatResult", "Row", rows);
        });
    }

    /// <summary>A row a layer; SingleDevCollect's (single) without 统计内容, as its callers read the result second.</summary>
    static string Collect(Request request, IEnumerable<long> layerIds, bool single = false)
    {
        return MapDocument.Use(request, false, map =>
        {
            Region region = single && request.Int("nGeomType") == 8
                ? new Region(new Pt(Xml.Number(request.Element("center")?.Element("x")?.Value), Xml.Number(request.Element("center")?.Element("y")?.Value)), request.Double("dRad"))
                : request.Region("nGeomType");
            var rows = layerIds.Select(id => map.LayerById(id)).Select(layer =>
            {
                List<Feature> features = layer.Select(single ? request.Str("strCon") : null, region).ToList();
                double result = layer.geometryType == "line"
                    ? features.Sum(f => f.geometry.Parts().Sum(p => p.Zip(p.Skip(1), (a, b) => a.To(b)).Sum())) : features.Count;
                if (single) return new[] { Xml.V("图层名称", layer.name), Xml.V("统计结果", Math.Round(result, 3)) };
                return new[] { Xml.V("图层名称", layer.name), Xml.V("统计内容", layer.name), Xml.V("统计结果", Math.Round(result, 3)) };
            }).ToList();
            return Xml.Rows("CollectResult", "Row", rows);
        });
    }
}
