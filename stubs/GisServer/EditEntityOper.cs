// The feature editing operations (GVP_EditOper.AddEntity, AddMSEntity, DelMSEntity, IDAsk, BatchDel) of the GIS server
// stand-in that 305's edit service sends through its plug (252): a feature added to a layer, or a feature's
// geometry and attributes changed (its coordinates pXY; fieldkey and fieldvalue the fields and their
// values, comma-separated; the feature by its OID geomID, or, for AddMSEntity without one, by its unique key
// strFindVal, the 编号 or GUID that 181's map edits name; DelMSEntity deletes the feature of that key); the
// features of a layer by their OIDs (geomIDs, comma-separated; all for none) and an attribute condition
// (searchText); features deleted by "layer,oid,oid;layer,oid" (or "layer:oid,oid", 054's form). A
// feature is answered as a row of its layer's id (LayerID), OID, geometry type (GeomType), fields and
// coordinates (xyPoints, "x,y,x,y" with parts after '|'). A layer's fields with the values its features hold
// (GVP_EditOper.FieldExt: a row each, ID, Name, Alias and ValueEnum comma-separated, after the row of its OID). The check
// points of 306's emergency plug-in (GVP_EditOper.G_AppendCheckPoint, G_EditCheckPoint): a point of the layer strLayerName
// at dPos, its uid field strFieldName set to strFieldvalue (a new GUID when an added one has none), answered by its uid.
using System.Xml.Linq;

namespace GisServerStandIn;

static class EditEntityOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_EditOper.AddEntity"] = AddEntity;
        operations["GVP_EditOper.AddMSEntity"] = AddEntity;
        operations["GVP_EditOper.DelMSEntity"] = r => MapDocument.Use(r, true, map =>
        {
            Layer layer = map.LayerById(r.Long("layerID"));
            layer.features.Remove(ByKey(layer, r.Str("strFindVal")));
            return "1";
        });
        operations["GVP_EditOper.IDAsk"] = IDAsk;
        operations["GVP_EditOper.BatchDel"] = BatchDel;
        operations["GVP_EditOper.FieldExt"] = FieldExt;
        operations["GVP_EditOper.G_AppendCheckPoint"] = r => CheckPoint(r, true);
        operations["GVP_EditOper.G_EditCheckPoint"] = r => CheckPoint(r, false);
    }

    /// <summary>Adds a point at dPos, or moves the point nOID (none: the one whose uid is strFieldvalue) there: its uid.</summary>
    static string CheckPoint(Request request, bool append)
    {
        string field = request.Str("strFieldName") ?? "", value = request.Str("strFieldvalue") ?? "";
        XElement pos = request.Element("dPos") ?? throw new GisError("ErrParam", "缺少位置点");
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerByName(request.Str("strLayerName"));
            if (!layer.Known(field) || field == "OID") throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + field);
            Feature feature;
            if (append)
            {
                feature = new Feature { OID = layer.features.Count == 0 ? 1 : layer.features.Max(f => f.OID) + 1 };
                layer.features.Add(feature);
                if (value == "") value = Guid.NewGuid().ToString("N");
            }
            else if (request.Long("nOID") > 0) feature = layer.Feature(request.Long("nOID"));
            else feature = layer.features.FirstOrDefault(f => value != "" && f.Value(field) == value)
                ?? throw new GisError("ErrFeatureNotExist", "图层" + layer.name + "中没有要素：" + value);
            feature.geometry = new Geometry { x = Xml.Number(pos.Element("x")?.Value), y = Xml.Number(pos.Element("y")?.Value) };
            if (value != "") feature.attributes[field] = value;
            return feature.Value(field);
        });
    }

    static string FieldExt(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("layerID"));
            var fields = new[] { new Field { name = "OID" } }.Concat(layer.fields).ToList();
            var rows = fields.Select((f, i) => new[] { Xml.V("ID", i), Xml.V("Name", f.name), Xml.V("Alias", f.alias ?? f.name),
                Xml.V("ValueEnum", string.Join(",", layer.features.Select(e => e.Value(f.name)).Where(v => !string.IsNullOrEmpty(v)).Distinct())) });
            return fields.Count + "#" + Xml.Rows("FieldExt", "Field", rows);
        });
    }

    static string Row(Layer layer, Feature feature, IEnumerable<string> fields, bool geometry)
    {
        var values = new List<KeyValuePair<string, string>> { Xml.V("LayerID", layer.id), Xml.V("OID", feature.OID), Xml.V("GeomType", layer.GeomType) };
        values.AddRange(fields.Select(f => Xml.V(f, feature.Value(f))));
        if (geometry) values.Add(Xml.V("xyPoints", feature.geometry?.XYPoints() ?? ""));
        return Xml.Row("Feature", values);
    }

    static string AddEntity(Request request)
    {
        var xy = (request.Element("pXY")?.Elements("D_Dot") ?? Enumerable.Empty<XElement>())
            .Select(d => new List<double> { Xml.Number(d.Element("x")?.Value), Xml.Number(d.Element("y")?.Value) }).ToList();
        string keys = request.Str("fieldkey") ?? "", values = request.Str("fieldvalue") ?? "";
        string[] fields = keys == "" ? new string[0] : keys.Split(',');
        string[] texts = values == "" && keys == "" ? new string[0] : values.Split(',');
        if (fields.Length != texts.Length) throw new GisError("ErrParam", "属性字段与属性值个数不一致");
        bool addNew = request.Str("addnew") == "true";
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("layerID"));
            Feature feature;
            if (addNew)
            {
                if (xy.Count == 0) throw new GisError("ErrParam", "新要素缺少坐标");
                feature = new Feature { OID = layer.features.Count == 0 ? 1 : layer.features.Max(f => f.OID) + 1 };
                layer.features.Add(feature);
            }
            else if (!long.TryParse(request.Str("geomID"), out long oid) && request.Has("strFindVal"))
            {
                feature = ByKey(layer, request.Str("strFindVal"));
            }
            else
            {
                feature = layer.Feature(oid);
            }
            if (xy.Count > 0)
            {
                feature.geometry = layer.geometryType == "line" ? new Geometry { paths = new List<List<List<double>>> { xy } }
                    : layer.geometryType == "polygon" ? new Geometry { rings = new List<List<List<double>>> { xy } }
                    : new Geometry { x = xy[0][0], y = xy[0][1] };
            }
            for (int i = 0; i < fields.Length; i++)
            {
                if (!layer.Known(fields[i]) || fields[i] == "OID") throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + fields[i]);
                feature.attributes[fields[i]] = texts[i];
            }
            return feature.OID + "#" + "<Features>" + Row(layer, feature, layer.fields.Select(f => f.name), true) + "</Features>";
        });
    }

    /// <summary>The feature whose unique key (编号, or GUID) is the value; refused when none holds it.</summary>
    static Feature ByKey(Layer layer, string key)
    {
        return layer.features.FirstOrDefault(f => !string.IsNullOrEmpty(key) && (f.Value("编号") == key || f.Value("GUID") == key))
            ?? throw new GisError("ErrFeatureNotExist", "图层" + layer.name + "中没有要素：" + key);
    }

    static string IDAsk(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("layerID"));
            string ids = request.Str("geomIDs");
            var wanted = string.IsNullOrWhiteSpace(ids) ? null : new HashSet<long>(Xml.ParseIds(ids));
            string asked = request.Str("searchFields");
            var fields = string.IsNullOrWhiteSpace(asked) || asked.Trim() == "*" ? layer.fields.Select(f => f.name).ToList()
                : asked.Split(',').Select(f => f.Trim()).Where(f => f != "" && f != "OID").ToList();
            foreach (string f in fields)
                if (!layer.Known(f)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + f);
            var found = layer.Select(request.Str("searchText") ?? "", null).Where(f => wanted == null || wanted.Contains(f.OID)).ToList();
            return found.Count + "#" + "<Features>" + string.Concat(found.Select(f => Row(layer, f, fields, request.Str("returnGeometry") == "true"))) + "</Features>";
        });
    }

    static string BatchDel(Request request)
    {
        var groups = (request.Str("delDataInfo") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries)
            .Select(g => g.Replace(':', ',').Split(',')).Where(g => g.Length > 1).ToList();
        if (groups.Count == 0) throw new GisError("ErrParam", "没有要删除的要素");
        return MapDocument.Use(request, true, map =>
        {
            int deleted = 0;
            foreach (string[] group in groups)
            {
                Layer layer = map.LayerById(long.TryParse(group[0], out long id) ? id : -1);
                foreach (long oid in Xml.ParseIds(string.Join(",", group.Skip(1))))
                {
                    layer.features.Remove(layer.Feature(oid));
                    deleted++;
                }
            }
            return deleted.ToString();
        });
    }
}
