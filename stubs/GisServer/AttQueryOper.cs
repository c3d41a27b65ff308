// The attribute query of the GIS server stand-in (GVP_QueryOper.AttQuery, 237's SmallProjectBox): the
// features of the request's layer (DataLst's first PwQueryLayer: layerid, strCondition, strFeatureIDs, its page nSIndex
// (from 1) and nRcdNum) that the condition selects and that lie in the area (nGeomType 1 rectangle,
// 2 circle, 4 polygon, 8 a point with the radius dRad; the whole layer for none). The reply is the
// number of features selected, '#', and the page's rows of their ids, geometry type and, when
// bSpaceFlg is 1, coordinates (xyPoints), then the layer's fields. GVP_QueryOper.SingleLayerQuery (181's key points from the
// map, 009's area segments): the features of the layer strLayerName that strCon selects in the area (nGeomType), each with its
// OID, the fields of strCustomField that the layer holds (all for none) and its coordinates (xyPoints, "x,y,x,y"); the
// reply is the layer's kind (1 points, 2 lines, 3 areas), '#', their number, '#' and the rows.
using System.Xml.Linq;

namespace GisServerStandIn;

static class AttQueryOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_QueryOper.AttQuery"] = AttQuery;
        operations["GVP_QueryOper.SingleLayerQuery"] = SingleLayerQuery;
    }

    static string AttQuery(Request request)
    {
        XElement layerData = request.Element("DataLst")?.Elements().FirstOrDefault() ?? throw new GisError("ErrParam", "没有给出查询图层");
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById((long)Xml.Number(layerData.Element("layerid")?.Value));
            Region region = request.Int("nGeomType") == 8
                ? new Region(new Pt(Xml.Number(request.Element("center")?.Element("x")?.Value), Xml.Number(request.Element("center")?.Element("y")?.Value)), request.Double("dRad"))
                : request.Region("nGeomType");
            // Only the features its strFeatureIDs names, where it names some (258's query of a layer by OIDs).
            var ids = new HashSet<long>(Xml.ParseIds(layerData.Element("strFeatureIDs")?.Value));
            List<Feature> selected = layer.Select(layerData.Element("strCondition")?.Value, region).Where(f => ids.Count == 0 || ids.Contains(f.OID)).ToList();
            long start = Math.Max(1, (long)Xml.Number(layerData.Element("nSIndex")?.Value));
            long count = (long)Xml.Number(layerData.Element("nRcdNum")?.Value);
            bool space = request.Int("bSpaceFlg") == 1;
            var rows = selected.Skip((int)(start - 1)).Take(count > 0 ? (int)count : selected.Count).Select(f =>
            {
                var values = new List<KeyValuePair<string, string>>
                {
                    Xml.V("LayerID", layer.id), Xml.V("OID", f.OID), Xml.V("ElemID", f.OID), Xml.V("MediaFlag", f.mediaFlag), Xml.V("AuxFlag", 0),
                    Xml.V("GeomType", layer.GeomType)
                };
                if (space && f.geometry != null) values.Add(Xml.V("xyPoints", f.geometry.XYPoints()));
                values.AddRange(layer.fields.Select(field => Xml.V(field.name, f.Value(field.name) ?? "")));
                return values;
            });
            return selected.Count + "#" + Xml.Rows("AttQuery", "Record", rows);
        });
    }

    static string SingleLayerQuery(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerByName(request.Str("strLayerName"));
            string[] asked = (request.Str("strCustomField") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var fields = (asked.Length == 0 ? layer.fields.Select(f => f.name) : asked.Where(layer.Known)).Where(f => f != "OID").Distinct().ToList();
            List<Feature> selected = layer.Select(request.Str("strCon"), request.Region("nGeomType")).ToList();
            var rows = selected.Select(f => new[] { Xml.V("OID", f.OID) }.Concat(fields.Select(n => Xml.V(n, f.Value(n) ?? "")))
                .Append(Xml.V("xyPoints", string.Join(",", (f.geometry?.Parts() ?? new List<Pt[]>()).SelectMany(p => p).Select(c => Xml.Text(c.X) + "," + Xml.Text(c.Y))))));
            string kind = layer.geometryType == "line" ? "2" : layer.geometryType == "polygon" ? "3" : "1";
            return kind + "#" + selected.Count + "#" + Xml.Rows("SingleLayerQuery", "Record", rows);
        });
    }
}
