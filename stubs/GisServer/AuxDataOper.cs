// The attribute-table operations (GVP_AuxDataOper.*) of the GIS server stand-in: the tables linked to
// a layer's features, their structure, records, field values, and linking records to features.
// The layer comes by id (nLayerID) or, from the user-water clients, by name (strDevName).
using System.Text.Json.Nodes;

namespace GisServerStandIn;

static class AuxDataOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_AuxDataOper.GetAuxLinkLayers"] = GetAuxLinkLayers;
        operations["GVP_AuxDataOper.GetAuxTblStruct"] = GetAuxTblStruct;
        operations["GVP_AuxDataOper.GetAuxAttByAuxIDs"] = GetAuxAttByAuxIDs;
        operations["GVP_AuxDataOper.GetOneDevAuxInfo"] = GetOneDevAuxInfo;
        operations["GVP_AuxDataOper.GetNotLinkAuxData"] = GetNotLinkAuxData;
        operations["GVP_AuxDataOper.GetAuxDataFldValues"] = GetAuxDataFldValues;
        operations["GVP_AuxDataOper.AddAuxLinkInfo"] = r => Link(r, true);
        operations["GVP_AuxDataOper.DelAuxLinkInfo"] = r => Link(r, false);
        operations["GVP_AuxDataOper.AuxDataQuery"] = AuxDataQuery;
        operations["GVP_AuxDataOper.GetLayerAuxDataInfo"] = GetLayerAuxDataInfo;
    }

    /// <summary>The layers linked to the table: rows of layerId and layerName.</summary>
    static string GetAuxLinkLayers(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Table table = map.Table(request.Str("strAuxName"));
            return Xml.Rows("AuxLinkLayers", "Layer", map.layers.Where(l => l.relationships != null && l.relationships.Any(r => r.table == table.name))
                .Select(l => new[] { Xml.V("layerId", l.id), Xml.V("layerName", l.name) }));
        });
    }

    /// <summary>The table's fields: rows of fldName and fldType (1 text, 3 short, 4 integer, 6 double, 9 date).</summary>
    static string GetAuxTblStruct(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Table table = map.Table(request.Str("strAuxName"));
            return Xml.Rows("AuxTblStruct", "Field", table.fields.Select(f => new[] { Xml.V("fldName", f.name), Xml.V("fldType", TypeCode(f.type)) }));
        });
    }

    static int TypeCode(string type)
    {
        switch (type)
        {
            case "civFieldTypeSmallInteger": return 3;
            case "civFieldTypeInteger": return 4;
            case "civFieldTypeDouble": return 6;
            case "civFieldTypeDate": return 9;
            default: return 1;
        }
    }

    /// <summary>The records by their OIDs (strAuxIDs), with the fields asked for: one Record element each.</summary>
    static string GetAuxAttByAuxIDs(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Table table = map.Table(request.Str("strAuxTblName"));
            List<string> columns = table.Columns(request.Str("strAuxDataFlds"));
            var ids = new HashSet<long>(Xml.ParseIds(request.Str("strAuxIDs")));
            return string.Concat(table.records.Where(r => ids.Contains(table.Oid(r))).Select(r => table.Row(r, columns)));
        });
    }

    /// <summary>The records linked to one feature (nDevOID) that meet strAuxCon.</summary>
    static string GetOneDevAuxInfo(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.Layer(request);
            Table table = map.Table(request.Str("strAuxTblName"));
            Relationship relation = MapDocument.Relation(layer, table);
            Feature feature = layer.Feature(Xml.ParseIds(request.Str("nDevOID")).FirstOrDefault());
            List<string> columns = table.Columns(request.Str("strAuxDataFlds"));
            return Xml.Rows("AuxInfo", "Record", table.Select(request.Str("strAuxCon"))
                .Where(r => MapDocument.Linked(relation, table, r, feature)).Select(r => columns.Select(c => Xml.V(c, table.Value(r, c)))));
        });
    }

    /// <summary>The records linked to no feature of the layer that meet strAuxCon, sorted by strSortFldName
    /// (nSortType 2 descending): "count#oid,oid".</summary>
    static string GetNotLinkAuxData(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.Layer(request);
            Table table = map.Table(request.Str("strAuxTblName"));
            Relationship relation = MapDocument.Relation(layer, table);
            var records = table.Select(request.Str("strAuxCon")).Where(r => !layer.features.Any(f => MapDocument.Linked(relation, table, r, f)));
            string sort = request.Str("strSortFldName");
            if (!string.IsNullOrEmpty(sort))
            {
                if (!table.Known(sort)) throw new GisError("ErrFieldNotExist", "附属数据表" + table.name + "中没有字段：" + sort);
                Func<JsonObject, string> key = r => table.Value(r, sort) ?? "";
                var comparer = Comparer<string>.Create(Order);
                records = request.Int("nSortType") == 2 ? records.OrderByDescending(key, comparer) : records.OrderBy(key, comparer);
            }
            List<long> ids = records.Select(table.Oid).ToList();
            return ids.Count + "#" + Xml.Ids(ids);
        });
    }

    static int Order(string a, string b)
    {
        var invariant = System.Globalization.CultureInfo.InvariantCulture;
        return double.TryParse(a, System.Globalization.NumberStyles.Float, invariant, out double x) && double.TryParse(b, System.Globalization.NumberStyles.Float, invariant, out double y)
            ? x.CompareTo(y) : string.CompareOrdinal(a, b);
    }

    /// <summary>The distinct values of strFldName among the records that meet strCon, '|'-separated.</summary>
    static string GetAuxDataFldValues(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Table table = map.Table(request.Str("strAuxTblName"));
            string field = request.Str("strFldName");
            if (field == null || !table.Known(field)) throw new GisError("ErrFieldNotExist", "附属数据表" + table.name + "中没有字段：" + field);
            return string.Join("|", table.Select(request.Str("strCon")).Select(r => table.Value(r, field) ?? "").Distinct());
        });
    }

    /// <summary>Links the records (strAuxIDs) to the feature (nDevOID), or removes their link to it: the number of records changed.</summary>
    static string Link(Request request, bool add)
    {
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.Layer(request);
            Table table = map.Table(request.Str("strAuxTblName"));
            Relationship relation = MapDocument.Relation(layer, table);
            Feature feature = layer.Feature(request.Long("nDevOID"));
            List<long> ids = Xml.ParseIds(request.Str("strAuxIDs"));
            if (ids.Count == 0) throw new GisError("ErrParam", "没有给出附属数据编号");
            int changed = 0;
            foreach (long id in ids)
            {
                JsonObject record = table.records.FirstOrDefault(r => table.Oid(r) == id)
                    ?? throw new GisError("ErrRecordNotExist", "附属数据表" + table.name + "中没有记录：" + id);
                if (add)
                {
                    table.Set(record, relation.keyFieldInRelationshipTable, feature.Value(relation.keyField));
                    changed++;
                }
                else if (MapDocument.Linked(relation, table, record, feature))
                {
                    table.Set(record, relation.keyFieldInRelationshipTable, null);
                    changed++;
                }
            }
            return changed.ToString();
        });
    }

    /// <summary>The records of strAuxTblName that meet strAuxAttCon and are linked to a feature of the layer
    /// strDevName that meets strDevAttCon and lies in the area: "count#oid,oid".</summary>
    static string AuxDataQuery(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerByName(request.Str("strDevName"));
            Table table = map.Table(request.Str("strAuxTblName"));
            Relationship relation = MapDocument.Relation(layer, table);
            List<Feature> features = layer.Select(request.Str("strDevAttCon"), request.Region("nGeomType")).ToList();
            List<long> ids = table.Select(request.Str("strAuxAttCon")).Where(r => features.Any(f => MapDocument.Linked(relation, table, r, f))).Select(table.Oid).ToList();
            return ids.Count + "#" + Xml.Ids(ids);
        });
    }

    /// <summary>The tables linked to the layer (nLayerID): rows of AuxTblName, AuxTblType (0, a table of the map)
    /// and AuxLinkFld, the table's field that holds the feature's key.</summary>
    static string GetLayerAuxDataInfo(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.Layer(request);
            return Xml.Rows("LayerAuxInfo", "AuxTbl", (layer.relationships ?? new List<Relationship>())
                .Select(r => new[] { Xml.V("AuxTblName", r.table), Xml.V("AuxTblType", 0), Xml.V("AuxLinkFld", r.keyFieldInRelationshipTable) }));
        });
    }
}
