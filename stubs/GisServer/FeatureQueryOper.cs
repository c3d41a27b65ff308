// The feature attribute queries of the GIS server stand-in that 059's map service sends
// (GVP_QueryOper.QueryDataAttByIDs, QueryDataElemIDs, QueryAttByElemIDs, QueryDataIDsHasAux; 258's GetFeatureAtt; its
// AttQuery is AttQueryOper's): the features of
// a layer that a condition and an area select, or those of the ids given, as rows of their ids,
// geometry type, coordinates and the fields asked (an unknown field is refused). A feature's
// element id is its OID here.
using System.Xml.Linq;

namespace GisServerStandIn;

static class FeatureQueryOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_QueryOper.QueryDataAttByIDs"] = r => ByIds(r, "strIDs", "strDisplayFld");
        operations["GVP_QueryOper.QueryAttByElemIDs"] = r => ByIds(r, "strElemIDs", "strDisplayFlds");
        operations["GVP_QueryOper.QueryDataElemIDs"] = QueryDataElemIDs;
        operations["GVP_QueryOper.QueryDataIDsHasAux"] = QueryDataIDsHasAux;
        operations["GVP_QueryOper.GetFeatureAtt"] = GetFeatureAtt;
    }

    /// <summary>258's query by OIDs (PwSFeatureOpr): the features of the layer nLayerID among strOIDs, "count#" and a Row
    /// each: its ids and geometry type, its coordinates when bSpaceFlg is 1 and its fields when bRcdFlg is 1.</summary>
    static string GetFeatureAtt(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            var ids = new HashSet<long>(Xml.ParseIds(request.Str("strOIDs")));
            var rows = layer.features.Where(f => ids.Contains(f.OID)).Select(f =>
            {
                var values = new List<KeyValuePair<string, string>> { Xml.V("LayerID", layer.id), Xml.V("OID", f.OID), Xml.V("ElemID", f.OID), Xml.V("GeomType", layer.GeomType) };
                if (request.Int("bSpaceFlg") == 1 && f.geometry != null) values.Add(Xml.V("xyPoints", f.geometry.XYPoints()));
                if (request.Int("bRcdFlg") == 1) values.AddRange(layer.fields.Select(field => Xml.V(field.name, f.Value(field.name) ?? "")));
                return values;
            }).ToList();
            return rows.Count + "#" + Xml.Rows("Rows", "Row", rows);
        });
    }

    /// <summary>A Row element of the feature: OID, ElemID, GeomType, xyPoints and the fields asked (comma-separated; all for none).</summary>
    public static string Row(Layer layer, Feature feature, string fields)
    {
        var values = new List<KeyValuePair<string, string>>
        {
            Xml.V("OID", feature.OID), Xml.V("ElemID", feature.OID), Xml.V("GeomType", layer.GeomType), Xml.V("xyPoints", feature.geometry?.XYPoints())
        };
        IEnumerable<string> names = string.IsNullOrWhiteSpace(fields) || fields.Trim() == "*"
            ? layer.fields.Select(f => f.name) : fields.Split(',').Select(n => n.Trim()).Where(n => n != "");
        foreach (string name in names.Where(n => n != "OID" && n != "ElemID").Distinct())
        {
            if (!layer.Known(name)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + name);
            values.Add(Xml.V(name, feature.Value(name)));
        }
        return Xml.Row("Row", values);
    }

    /// <summary>The features of the layer nLayerID among the ids given: their rows.</summary>
    static string ByIds(Request request, string idsField, string fieldsField)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            var ids = new HashSet<long>(Xml.ParseIds(request.Str(idsField)));
            return "<Rows>" + string.Concat(layer.features.Where(f => ids.Contains(f.OID)).Select(f => Row(layer, f, request.Str(fieldsField)))) + "</Rows>";
        });
    }

    /// <summary>The features of the first query layer that meet its condition, lie in the area and have a record in
    /// a table linked to the layer (strAuxTableName, where given): "count#oid,oid".</summary>
    static string QueryDataIDsHasAux(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            XElement query = request.Element("DataLst")?.Elements("PwQueryLayer").FirstOrDefault() ?? throw new GisError("ErrParam", "没有给出查询图层");
            Layer layer = map.LayerById((long)Xml.Number(query.Element("layerid")?.Value));
            // Only the table strAuxTableName (249's query of the features linked to one table), where it names one.
            Table only = string.IsNullOrEmpty(request.Str("strAuxTableName")) ? null : map.Table(request.Str("strAuxTableName"));
            List<long> ids = layer.Select(query.Element("strCondition")?.Value, request.Region("nGeomType"))
                .Where(f => (layer.relationships ?? new List<Relationship>()).Any(r => (only == null || r.table == only.name) && map.tables.Any(t => t.name == r.table && t.records.Any(rec => MapDocument.Linked(r, t, rec, f)))))
                .Select(f => f.OID).ToList();
            return ids.Count + "#" + Xml.Ids(ids);
        });
    }

    /// <summary>The element ids of the features of the layers strLayerIDs that meet strCon: "id,id".</summary>
    static string QueryDataElemIDs(Request request)
    {
        return MapDocument.Use(request, false, map =>
            Xml.Ids(Xml.ParseIds(request.Str("strLayerIDs")).SelectMany(id => map.LayerById(id).Select(request.Str("strCon"), null)).Select(f => f.OID)));
    }
}
