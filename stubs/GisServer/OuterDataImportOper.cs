// The outer data import of the GIS server stand-in (GVP_EditOper.G_OuterDataImport, which 305's edit service sends
// through its plug 252 for 028's gathering projects): the point file (strDotUrl) and line file (strLinUrl) are CSV
// tables (a header row, then a row each; a local path, else read over HTTP), each row's 组分类型 naming its layer; the
// layer map (strLayerMap: "layer,layer,2,0|1;field,field,0,2|..." per layer, '#' between layers) gives each source layer
// its map layer and the fields carried over (those the map layer has). A point is placed at its 横坐标, 纵坐标; a line
// runs from the point of its 上点号 to that of its 本点号 (a point of the same import, else a feature of the map with
// that 本点号). A file whose rows name no 组分类型 (043's point file) goes to the layer the map gives for its kind (the
// fourth value of the layer's entry: 0 points, 1 lines). The reply is "1" once every row is added.
using System.Text;

namespace GisServerStandIn;

static class OuterDataImportOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_EditOper.G_OuterDataImport"] = Import;
    }

    static List<Dictionary<string, string>> Csv(string url)
    {
        if (string.IsNullOrWhiteSpace(url)) return new List<Dictionary<string, string>>();
        string text;
        try
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
                using (var http = new HttpClient()) text = http.GetStringAsync(url).Result;
            else
                text = File.ReadAllText(MediaOper.LocalPath(url), Encoding.UTF8);
        }
        catch (Exception e)
        {
            throw new GisError("ErrFileRead", "读取文件失败：" + url + "，" + e.Message);
        }
        var lines = text.Replace("\r", "").Split('\n').Where(l => l != "").ToList();
        if (lines.Count == 0) return new List<Dictionary<string, string>>();
        string[] heads = lines[0].Split(',');
        return lines.Skip(1).Select(l => l.Split(',')).Select(v => heads.Select((h, i) => new KeyValuePair<string, string>(h, i < v.Length ? v[i] : ""))
            .GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.First().Value)).ToList();
    }

    static string Import(Request request)
    {
        var maps = (request.Str("strLayerMap") ?? "").Split('#', StringSplitOptions.RemoveEmptyEntries).Select(m => m.Split(';'))
            .Where(m => m.Length == 2 && m[0].Split(',').Length >= 2)
            .ToDictionary(m => m[0].Split(',')[0], m => (target: m[0].Split(',')[1], kind: m[0].Split(',').ElementAtOrDefault(3), fields: m[1].Split('|').Select(f => f.Split(',')).Where(f => f.Length >= 2).ToList()));
        var points = Csv(request.Str("strDotUrl"));
        var lines = Csv(request.Str("strLinUrl"));
        return MapDocument.Use(request, true, map =>
        {
            var placed = new Dictionary<string, List<double>>();
            Feature Add(Dictionary<string, string> row, string kind)
            {
                string source = row.TryGetValue("组分类型", out string s) ? s : maps.Where(m => m.Value.kind == kind).Select(m => m.Key).SingleOrDefault() ?? "";
                if (!maps.TryGetValue(source, out var map1)) throw new GisError("ErrParam", "图层映射中没有图层：" + source);
                Layer layer = map.LayerByName(map1.target);
                var feature = new Feature { OID = layer.features.Count == 0 ? 1 : layer.features.Max(f => f.OID) + 1 };
                foreach (var field in map1.fields)
                    if (layer.Known(field[1]) && field[1] != "OID" && row.TryGetValue(field[0], out string value)) feature.attributes[field[1]] = value;
                layer.features.Add(feature);
                return feature;
            }
            foreach (var row in points)
            {
                double x = Xml.Number(row.GetValueOrDefault("横坐标")), y = Xml.Number(row.GetValueOrDefault("纵坐标"));
                Add(row, "0").geometry = new Geometry { x = x, y = y };
                placed[row.GetValueOrDefault("本点号") ?? ""] = new List<double> { x, y };
            }
            List<double> At(string code)
            {
                if (placed.TryGetValue(code ?? "", out var xy)) return xy;
                Feature known = map.layers.Where(l => l.geometryType == "point").SelectMany(l => l.features).FirstOrDefault(f => f.Value("本点号") == code && f.geometry?.x != null);
                if (known == null) throw new GisError("ErrParam", "管线端点不存在：" + code);
                return new List<double> { known.geometry.x.Value, known.geometry.y.Value };
            }
            foreach (var row in lines)
                Add(row, "1").geometry = new Geometry { paths = new List<List<List<double>>> { new List<List<double>> { At(row.GetValueOrDefault("上点号")), At(row.GetValueOrDefault("本点号")) } } };
            return "1";
        });
    }
}
