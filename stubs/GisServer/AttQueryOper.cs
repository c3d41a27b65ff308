// The attribute query of the GIS server stand-in (GVP_QueryOper.AttQuery, 237's SmallProjectBox): the
// features of the request's layer (DataLst's first PwQueryLayer: layerid, strCondition, strFeatureIDs, its page nSIndex
// (from 1) and nRcdNum) that the condition selects and that lie in the area (nGeomType 1 rectangle,
// 2 circle, 4 polygon, 8 a point with the radius dRad; the whole layer for none). The reply is the
// number of features selected, '#', and the page's rows of their ids, geometry type and, when
// bSpaceFlg is 1, coordinates (xyPoints), then the layer's fields.
using System.Xml.Linq;

namespace GisServerStandIn;

static class AttQueryOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_QueryOper.AttQuery"] = AttQuery;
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
}
