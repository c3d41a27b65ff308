// The users of devices (GVP_QueryOper.QueryByOIDSX, QueryExportSX) of the GIS server stand-in that 030's GP
// service sends: the attribute-table records linked (by the layer's relationship) to the features strAuxIDs
// of the layer nLayerID, as their OIDs "oid,oid"; and the records strAuxIDs of the table, with the fields
// strDisplayFld, as rows that also name the layer (LayerID), the record (OID, ElemID) and no geometry (GeomType).
using System.Text.Json.Nodes;

namespace GisServerStandIn;

static class UserQueryOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_QueryOper.QueryByOIDSX"] = QueryByOIDSX;
        operations["GVP_QueryOper.QueryExportSX"] = QueryExportSX;
    }

    static string QueryByOIDSX(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            Table table = map.Table(request.Str("strAuxTableName"));
            Relationship relation = MapDocument.Relation(layer, table);
            var features = Xml.ParseIds(request.Str("strAuxIDs")).Select(layer.Feature).ToList();
            return string.Join(",", table.records.Where(r => features.Any(f => MapDocument.Linked(relation, table, r, f))).Select(table.Oid));
        });
    }

    static string QueryExportSX(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            Table table = map.Table(request.Str("strAuxTableName"));
            List<string> columns = table.Columns(request.Str("strDisplayFld"));
            var ids = new HashSet<long>(Xml.ParseIds(request.Str("strAuxIDs")));
            return Xml.Rows("Records", "Record", table.records.Where(r => ids.Contains(table.Oid(r))).Select(r =>
                new[] { Xml.V("LayerID", layer.id), Xml.V("ElemID", table.Oid(r)), Xml.V("GeomType", "") }.Concat(columns.Select(c => Xml.V(c, table.Value(r, c))))));
        });
    }
}
