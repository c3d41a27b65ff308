// The project data export of the GIS server stand-in (GVP_ClipOutOper.ProDataOutPut, 028's DownShp): each layer of the
// request (dataLst: strLayerName, nGeomType 1 points or 2 lines, strInfo records "x,y[|x,y...]@field,value|field,value"
// joined by ';') written as a shape file (NetTopologySuite.IO.Esri.Shapefile: .shp, .shx, .dbf), all zipped; the reply is
// the file's header (Name, Len, ZFlg), '#', then the zip. The CAD kinds (nType 3 dwg, 4 dxf) need a drawing engine: refused.
using System.IO.Compression;
using System.Xml.Linq;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;

namespace GisServerStandIn;

static class ClipOutOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_ClipOutOper.ProDataOutPut"] = ProDataOutPut;
    }

    static string ProDataOutPut(Request request)
    {
        if (request.Int("nType") != 5) throw new GisError("ErrOperNotSupport", "不支持的输出类型：" + request.Str("nType"));
        var layers = (request.Element("dataLst")?.Elements("PwProLayerOpr") ?? Enumerable.Empty<XElement>()).ToList();
        if (layers.Count == 0) throw new GisError("ErrParam", "没有要输出的数据");
        string folder = Path.Combine(Path.GetTempPath(), "prodata" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            var factory = new GeometryFactory();
            foreach (XElement layer in layers)
            {
                bool points = layer.Element("nGeomType")?.Value == "1";
                var records = (layer.Element("strInfo")?.Value ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Select(r => r.Split('@', 2)).ToList();
                var atts = records.Select(r => (r.Length > 1 ? r[1] : "").Split('|', StringSplitOptions.RemoveEmptyEntries).Select(a => a.Split(',', 2))
                    .Where(a => a[0] != "").GroupBy(a => a[0]).ToDictionary(g => g.Key, g => g.First().Length > 1 ? g.First()[1] : "")).ToList();
                var fields = atts.SelectMany(a => a.Keys).Distinct().ToList();
                var features = records.Select((r, i) =>
                {
                    double[] xy = r[0].Split(new[] { ',', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Xml.Number).ToArray();
                    var coords = Enumerable.Range(0, xy.Length / 2).Select(k => new Coordinate(xy[2 * k], xy[2 * k + 1])).ToArray();
                    if (coords.Length == 0 || (!points && coords.Length < 2)) throw new GisError("ErrParam", "坐标无效：" + r[0]);
                    NetTopologySuite.Geometries.Geometry geometry = points ? factory.CreatePoint(coords[0]) : factory.CreateLineString(coords);
                    var table = new AttributesTable();
                    foreach (string field in fields) table.Add(field, atts[i].TryGetValue(field, out string v) ? v : "");
                    return (IFeature)new NetTopologySuite.Features.Feature(geometry, table);
                }).ToList();
                if (features.Count > 0) Shapefile.WriteAllFeatures(features, Path.Combine(folder, layer.Element("strLayerName")?.Value + ".shp"), encoding: System.Text.Encoding.UTF8);
            }
            using var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                foreach (string file in Directory.GetFiles(folder))
                    archive.CreateEntryFromFile(file, Path.GetFileName(file));
            byte[] bytes = zip.ToArray();
            return "<FileInfo><Name>" + Xml.Escape(request.Str("mapName")) + ".zip</Name><Len>" + bytes.Length + "</Len><ZFlg>1</ZFlg></FileInfo>#" + Binary.Embed(bytes);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
