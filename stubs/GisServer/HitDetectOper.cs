// The data checks (GVP_HitDetectOper.*) of the GIS server stand-in that the GP service's checks send:
// the features of a layer, in the area given (nGeomType: 1 rectangle, 2 circle, 4 polygon; the whole
// layer for none), whose field strFldName is empty. The reply is the count, '#', and the OIDs.
namespace GisServerStandIn;

static class HitDetectOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_HitDetectOper.CheckNullValue"] = CheckNullValue;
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
}
