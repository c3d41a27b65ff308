// The query and record operations (GVP_QueryOper.*, GVP_MediaOpr.SelectMediaDev,
// GVP_WebGisPlus.GetFitNameInfo) of the GIS server stand-in: features by condition and area (and a field's values), the
// feature at a clicked point, the location lines by name, and the attribute-table records (add,
// update, delete, by id, by their features). Results read past a second '#' carry their count first.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace GisServerStandIn;

static class QueryOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_QueryOper.AddAuxRecord"] = AddAuxRecord;
        operations["GVP_QueryOper.UpdateAuxRecord"] = UpdateAuxRecord;
        operations["GVP_QueryOper.DelAuxRecord"] = DelAuxRecord;
        operations["GVP_QueryOper.QueryAuxAttByIDs"] = QueryAuxAttByIDs;
        operations["GVP_QueryOper.DevQueryByAuxInfo"] = DevQueryByAuxInfo;
        operations["GVP_QueryOper.QueryAuxDataIDs"] = QueryAuxDataIDs;
        operations["GVP_QueryOper.QueryDataIDs"] = QueryDataIDs;
        operations["GVP_QueryOper.GetDataFldValues"] = GetDataFldValues;
        operations["GVP_MediaOpr.SelectMediaDev"] = SelectMediaDev;
        operations["GVP_QueryOper.PntQuerOpr"] = PntQuerOpr;
        operations["GVP_QueryOper.GetFitNameInfo"] = GetFitNameInfo;
        operations["GVP_WebGisPlus.GetFitNameInfo"] = GetFitNameInfo;
        // 257's location line query (QueryLocLin, its key as fitName) reads the same rows.
        operations["GVP_QueryOper.QueryLocLin"] = GetFitNameInfo;
        operations["GVP_QueryOper.GetRoadCrossPos"] = GetRoadCrossPos;
    }

    /// <summary>The record's values (strAuxReocrd): a JSON object of field values, or the values in the
    /// table's field order separated by '|'.</summary>
    static List<KeyValuePair<string, string>> RecordValues(Table table, string text)
    {
        var values = new List<KeyValuePair<string, string>>();
        text = (text ?? "").Trim();
        if (text.StartsWith("{"))
        {
            JsonObject json;
            try { json = JsonNode.Parse(text).AsObject(); }
            catch (Exception) { throw new GisError("ErrParam", "记录内容无效：" + text); }
            foreach (var pair in json)
            {
                if (pair.Key == "OID") continue;
                table.Field(pair.Key);
                values.Add(new KeyValuePair<string, string>(pair.Key, pair.Value?.ToString()));
            }
        }
        else
        {
            string[] parts = text.Split('|');
            if (text == "" || parts.Length > table.fields.Count) throw new GisError("ErrParam", "记录内容无效：" + text);
            for (int i = 0; i < parts.Length; i++) values.Add(new KeyValuePair<string, string>(table.fields[i].name, parts[i]));
        }
        return values;
    }

    /// <summary>Adds a record to the table, linked to the feature nFeatureOID of the layer where one is given: its OID.</summary>
    static string AddAuxRecord(Request request)
    {
        return MapDocument.Use(request, true, map =>
        {
            Table table = map.Table(request.Str("strAuxTblName"));
            var record = new JsonObject();
            long oid = table.records.Count == 0 ? 1 : table.records.Max(table.Oid) + 1;
            record["OID"] = oid;
            foreach (var v in RecordValues(table, request.Str("strAuxReocrd"))) table.Set(record, v.Key, v.Value);
            if (request.Long("nFeatureOID") > 0)
            {
                Layer layer = map.LayerById(request.Long("nLayerID"));
                Relationship relation = MapDocument.Relation(layer, table);
                table.Set(record, relation.keyFieldInRelationshipTable, layer.Feature(request.Long("nFeatureOID")).Value(relation.keyField));
            }
            table.records.Add(record);
            return oid.ToString();
        });
    }

    static List<JsonObject> Records(Table table, string ids)
    {
        var wanted = new HashSet<long>(Xml.ParseIds(ids));
        List<JsonObject> records = table.records.Where(r => wanted.Contains(table.Oid(r))).ToList();
        if (records.Count == 0) throw new GisError("ErrRecordNotExist", "附属数据表" + table.name + "中没有记录：" + ids);
        return records;
    }

    /// <summary>Sets the values on the records strAuxRecordOIDs: the number changed.</summary>
    static string UpdateAuxRecord(Request request)
    {
        return MapDocument.Use(request, true, map =>
        {
            Table table = map.Table(request.Str("strAuxTblName"));
            var values = RecordValues(table, request.Str("strAuxReocrd"));
            List<JsonObject> records = Records(table, request.Str("strAuxRecordOIDs"));
            foreach (JsonObject record in records)
                foreach (var v in values) table.Set(record, v.Key, v.Value);
            return records.Count.ToString();
        });
    }

    /// <summary>Deletes the records strAuxRecordOIDs: the number deleted.</summary>
    static string DelAuxRecord(Request request)
    {
        return MapDocument.Use(request, true, map =>
        {
            Table table = map.Table(request.Str("strAuxTblName"));
            List<JsonObject> records = Records(table, request.Str("strAuxRecordOIDs"));
            foreach (JsonObject record in records) table.records.Remove(record);
            return records.Count.ToString();
        });
    }

    /// <summary>The records strAuxIDs that meet strAuxCon, with the fields strDisplayFld: one Record element each.</summary>
    static string QueryAuxAttByIDs(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Table table = map.Table(request.Str("strAuxTableName"));
            List<string> columns = table.Columns(request.Str("strDisplayFld"));
            var ids = new HashSet<long>(Xml.ParseIds(request.Str("strAuxIDs")));
            return string.Concat(table.Select(request.Str("strAuxCon")).Where(r => ids.Contains(table.Oid(r))).Select(r => table.Row(r, columns)));
        });
    }

    /// <summary>The features of the layer linked to the records strArrOIDs: "oid,oid", or with bRecord 1 "oid:recordOid,...".</summary>
    static string DevQueryByAuxInfo(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            Table table = map.Table(request.Str("strAuxName"));
            Relationship relation = MapDocument.Relation(layer, table);
            List<JsonObject> records = Records(table, request.Str("strArrOIDs"));
            var found = new List<string>();
            foreach (Feature feature in layer.features)
                foreach (JsonObject record in records.Where(r => MapDocument.Linked(relation, table, r, feature)))
                {
                    string item = request.Int("bRecord") == 1 ? feature.OID + ":" + table.Oid(record) : feature.OID.ToString();
                    if (!found.Contains(item)) found.Add(item);
                }
            return string.Join(",", found);
        });
    }

    /// <summary>The first query layer (DataLst) of a PwQueryOpr request.</summary>
    static XElement QueryLayer(Request request)
    {
        return request.Element("DataLst")?.Elements("PwQueryLayer").FirstOrDefault() ?? throw new GisError("ErrParam", "没有给出查询图层");
    }

    static string Field(XElement element, string name)
    {
        return element.Element(name)?.Value;
    }

    /// <summary>The records of strAuxTableName that meet strCon and are linked to a feature of the query layer
    /// that is among its strFeatureIDs (all for none), meets its strCondition and lies in the area: "count#oid,oid".</summary>
    static string QueryAuxDataIDs(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            XElement query = QueryLayer(request);
            Layer layer = map.LayerById(Xml.ParseIds(Field(query, "layerid")).FirstOrDefault());
            Table table = map.Table(request.Str("strAuxTableName"));
            Relationship relation = MapDocument.Relation(layer, table);
            var featureIds = new HashSet<long>(Xml.ParseIds(Field(query, "strFeatureIDs")));
            List<Feature> features = layer.Select(Field(query, "strCondition"), request.Region("nGeomType"))
                .Where(f => featureIds.Count == 0 || featureIds.Contains(f.OID)).ToList();
            List<long> ids = table.Select(request.Str("strCon")).Where(r => features.Any(f => MapDocument.Linked(relation, table, r, f))).Select(table.Oid).ToList();
            return ids.Count + "#" + Xml.Ids(ids);
        });
    }

    /// <summary>The features of the query layer that meet its strCondition and lie in the area: "count#oid,oid".</summary>
    static string QueryDataIDs(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            XElement query = QueryLayer(request);
            Layer layer = map.LayerById(Xml.ParseIds(Field(query, "layerid")).FirstOrDefault());
            List<long> ids = layer.Select(Field(query, "strCondition"), request.Region("nGeomType")).Select(f => f.OID).ToList();
            return ids.Count + "#" + Xml.Ids(ids);
        });
    }

    /// <summary>The distinct values of the field strExtPara among the features of the query layer that meet its
    /// strCondition and lie in the area: "value|value" (an unknown field is refused).</summary>
    static string GetDataFldValues(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            XElement query = QueryLayer(request);
            Layer layer = map.LayerById(Xml.ParseIds(Field(query, "layerid")).FirstOrDefault());
            string field = request.Str("strExtPara");
            if (string.IsNullOrEmpty(field) || !layer.Known(field)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + field);
            return string.Join("|", layer.Select(Field(query, "strCondition"), request.Region("nGeomType")).Select(f => f.Value(field) ?? "").Distinct());
        });
    }

    /// <summary>The features with media files of the layer (every layer for nLayerID -1) that meet strDevCon and
    /// lie in the area (nType): "count#oid,oid".</summary>
    static string SelectMediaDev(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Region region = request.Region("nType");
            IEnumerable<Layer> layers = request.Long("nLayerID") == -1 ? map.layers : new[] { map.LayerById(request.Long("nLayerID")) };
            List<long> ids = layers.SelectMany(l => l.Select(request.Str("strDevCon"), region)).Where(f => f.mediaFlag == 1).Select(f => f.OID).ToList();
            return ids.Count + "#" + Xml.Ids(ids);
        });
    }

    /// <summary>The feature nearest the clicked point (pntDot) among the layers LayerIDs, within 5 pixels at the
    /// display scale dScale (pixels per map unit): an xmlRltStr element of its layer, ids, geometry type, coordinates
    /// and attributes, after a header "1,layerId,OID" and '#'; ErrQueryNoEle when none is there.</summary>
    static string PntQuerOpr(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            XElement dot = request.Element("pntDot") ?? throw new GisError("ErrParam", "没有给出查询点");
            var point = new Pt(Xml.Number(dot.Element("x")?.Value), Xml.Number(dot.Element("y")?.Value));
            double scale = request.Double("dScale");
            double tolerance = scale > 0 ? 5 / scale : 0;
            Layer hitLayer = null;
            Feature hit = null;
            double best = double.MaxValue;
            foreach (long id in Xml.ParseIds(request.Str("LayerIDs")))
            {
                Layer layer = map.LayerById(id);
                foreach (Feature feature in layer.features.Where(f => f.geometry != null))
                {
                    double distance = feature.geometry.Distance(point);
                    if (distance <= tolerance && distance < best)
                    {
                        best = distance;
                        hit = feature;
                        hitLayer = layer;
                    }
                }
            }
            if (hit == null) throw new GisError("ErrQueryNoEle", "查询点处没有要素");
            var values = new List<KeyValuePair<string, string>>
            {
                Xml.V("LayerID", hitLayer.id), Xml.V("OID", hit.OID), Xml.V("ElemID", hit.OID),
                Xml.V("GeomType", hitLayer.GeomType), Xml.V("xyPoints", hit.geometry.XYPoints())
            };
            values.AddRange(hitLayer.fields.Select(f => Xml.V(f.name, hit.Value(f.name))));
            // The header before '#' names the hit: the count, the layer's id and the feature's OID (the clients read the layer's id).
            return "1," + hitLayer.id + "," + hit.OID + "#" + Xml.Row("xmlRltStr", values);
        });
    }

    /// <summary>The location lines (the features of the layer 定位线) whose LocName holds fitName: rows of
    /// the feature's ids, its name, bounds and coordinates.</summary>
    static string GetFitNameInfo(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerByName("定位线");
            string fit = request.Str("fitName") ?? "";
            var rows = layer.features.Where(f => (f.Value("LocName") ?? "").Contains(fit)).Select(f =>
            {
                var points = f.geometry?.Parts().SelectMany(p => p).ToList() ?? new List<Pt>();
                return new[]
                {
                    Xml.V("LayerID", layer.id), Xml.V("OID", f.OID), Xml.V("ElemID", f.OID), Xml.V("GeomType", layer.GeomType),
                    Xml.V("opFlg", request.Str("opFlg")), Xml.V("objID", f.OID), Xml.V("LocName", f.Value("LocName")),
                    Xml.V("xmin", points.Count == 0 ? 0 : points.Min(p => p.X)), Xml.V("ymin", points.Count == 0 ? 0 : points.Min(p => p.Y)),
                    Xml.V("xmax", points.Count == 0 ? 0 : points.Max(p => p.X)), Xml.V("ymax", points.Count == 0 ? 0 : points.Max(p => p.Y)),
                    Xml.V("xyPoints", f.geometry?.XYPoints()), Xml.V("mediaFlag", f.mediaFlag),
                    Xml.V("AuxFlag", layer.relationships != null && layer.relationships.Count > 0 ? 1 : 0)
                };
            }).ToList();
            return rows.Count + "#" + Xml.Rows("LocInfos", "LocInfo", rows);
        });
    }

    /// <summary>257's road crossings: where the edges of the location lines named strRoadName1 and strRoadName2 (their
    /// LocName's last level) meet, a row each (crossCode, X坐标, Y坐标); a road the layer 定位线 lacks, or two that do not meet, refused.</summary>
    static string GetRoadCrossPos(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerByName("定位线");
            Func<string, List<Pt[]>> edges = name =>
            {
                var roads = layer.features.Where(f => f.geometry != null && (f.Value("LocName") ?? "").Split(':').Last() == (name ?? "")).ToList();
                if (roads.Count == 0) throw new GisError("ErrParam", "没有道路：" + name);
                return roads.SelectMany(f => f.geometry.Parts().SelectMany(p => Enumerable.Range(0, p.Length - (f.geometry.IsPolygon ? 0 : 1))
                    .Select(i => new[] { p[i], p[(i + 1) % p.Length] }))).ToList();
            };
            List<Pt[]> first = edges(request.Str("strRoadName1")), second = edges(request.Str("strRoadName2"));
            var crossings = new List<Pt>();
            foreach (Pt[] a in first)
                foreach (Pt[] b in second)
                {
                    double d = (a[1].X - a[0].X) * (b[1].Y - b[0].Y) - (a[1].Y - a[0].Y) * (b[1].X - b[0].X);
                    if (d == 0) continue;
                    double t = ((b[0].X - a[0].X) * (b[1].Y - b[0].Y) - (b[0].Y - a[0].Y) * (b[1].X - b[0].X)) / d;
                    double u = ((b[0].X - a[0].X) * (a[1].Y - a[0].Y) - (b[0].Y - a[0].Y) * (a[1].X - a[0].X)) / d;
                    var p = new Pt(a[0].X + t * (a[1].X - a[0].X), a[0].Y + t * (a[1].Y - a[0].Y));
                    if (t >= 0 && t <= 1 && u >= 0 && u <= 1 && !crossings.Any(c => c.Key == p.Key)) crossings.Add(p);
                }
            if (crossings.Count == 0) throw new GisError("ErrNoResult", "道路不相交");
            return string.Concat(crossings.Select((c, i) => Xml.Row("RoadCross", new[] { Xml.V("crossCode", i + 1), Xml.V("X坐标", c.X), Xml.V("Y坐标", c.Y) })));
        });
    }
}
