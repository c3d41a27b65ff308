// The feature edits of the GIS server stand-in: the location lines (GVP_EditOper.G_AddLocLin,
// G_DelLocLin, G_EditLocLin, G_MoveLocLin): the map's location lines (the layer 定位线) are polygons whose LocName holds their
// levels, each after a ':' (":城东区:东街"); a new one comes with its names joined by '|' and its outer
// ring (pXY); a feature's attributes (GVP_QueryOper.EditEleAtt: Att is "field,field|value,value"); the attributes of the
// features of a layer that a condition and area select (GVP_EditOper.G_BatchEditAtt: strAtt is "field,value|field,value"), or
// those copied from one of them (GVP_EditOper.G_ParamBrush: all fields but OID of the feature nOID); the line parameters'
// project number (GVP_EditOper.G_UpdateLinParaByTaskNo: 项目编号 of the map's table T_Linpara set to strFieldValue, 307's published task).
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace GisServerStandIn;

static class EditOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_EditOper.G_AddLocLin"] = AddLocLin;
        operations["GVP_EditOper.G_DelLocLin"] = DelLocLin;
        operations["GVP_EditOper.G_EditLocLin"] = EditLocLin;
        operations["GVP_EditOper.G_MoveLocLin"] = MoveLocLin;
        operations["GVP_QueryOper.EditEleAtt"] = EditEleAtt;
        operations["GVP_EditOper.G_BatchEditAtt"] = BatchEditAtt;
        operations["GVP_EditOper.G_ParamBrush"] = ParamBrush;
        operations["GVP_EditOper.G_UpdateLinParaByTaskNo"] = UpdateLinParaByTaskNo;
    }

    /// <summary>Sets strAtt ("field,value|field,value") on the features of the layer nLayerID that strCon and the area
    /// select: the number changed.</summary>
    static string BatchEditAtt(Request request)
    {
        var pairs = (request.Str("strAtt") ?? "").Split('|').Select(p => p.Split(new[] { ',' }, 2)).ToList();
        if (pairs.Any(p => p.Length != 2 || p[0] == "")) throw new GisError("ErrParam", "属性串无效：" + request.Str("strAtt"));
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            foreach (var pair in pairs)
                if (!layer.Known(pair[0]) || pair[0] == "OID") throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + pair[0]);
            var features = layer.Select(request.Str("strCon"), request.Region("nGeomType")).ToList();
            foreach (Feature feature in features)
                foreach (var pair in pairs) feature.attributes[pair[0]] = pair[1];
            return features.Count.ToString();
        });
    }

    /// <summary>Copies the attributes of the feature nOID onto the other features of its layer nLayerID that strCon and the
    /// area select: the number changed.</summary>
    static string ParamBrush(Request request)
    {
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            Feature source = layer.Feature(request.Long("nOID"));
            var features = layer.Select(request.Str("strCon"), request.Region("nGeomType")).Where(f => f.OID != source.OID).ToList();
            foreach (Feature feature in features)
                foreach (var pair in source.attributes.ToList()) feature.attributes[pair.Key] = pair.Value?.DeepClone();
            return features.Count.ToString();
        });
    }

    /// <summary>Sets the attributes Att ("field,field|value,value") of the feature OID of the layer LayerID.</summary>
    static string EditEleAtt(Request request)
    {
        string[] att = (request.Str("Att") ?? "").Split('|');
        string[] fields = att[0].Split(',');
        string[] values = att.Length > 1 ? att[1].Split(',') : new string[0];
        if (att[0] == "" || fields.Length != values.Length) throw new GisError("ErrParam", "属性串无效：" + request.Str("Att"));
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("LayerID"));
            Feature feature = layer.Feature(request.Long("OID"));
            for (int i = 0; i < fields.Length; i++)
            {
                if (!layer.Known(fields[i]) || fields[i] == "OID") throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + fields[i]);
                feature.attributes[fields[i]] = values[i];
            }
            return "";
        });
    }

    /// <summary>Adds the location line strLocName (levels joined by '|') with the ring pXY: its OID.</summary>
    static string AddLocLin(Request request)
    {
        string name = request.Str("strLocName");
        if (string.IsNullOrEmpty(name)) throw new GisError("ErrParam", "缺少定位线名称");
        var ring = (request.Element("pXY")?.Elements("D_Dot") ?? Enumerable.Empty<XElement>())
            .Select(d => new List<double> { Xml.Number(d.Element("x")?.Value), Xml.Number(d.Element("y")?.Value) }).ToList();
        if (ring.Count < 3) throw new GisError("ErrParam", "定位线少于3个点");
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerByName("定位线");
            long oid = layer.features.Count == 0 ? 1 : layer.features.Max(f => f.OID) + 1;
            var feature = new Feature { OID = oid, geometry = new Geometry { rings = new List<List<List<double>>> { ring } } };
            feature.attributes["LocName"] = ":" + name.Replace('|', ':');
            layer.features.Add(feature);
            return oid.ToString();
        });
    }

    /// <summary>Changes the location line nOID (257's G_EditLocLin): with bEditAtt 1 its names, strFirstLoc to strFourthLoc
    /// as many as its level strLevel (一级定位 to 四级定位) gives; else its ring pXY: its OID.</summary>
    static string EditLocLin(Request request)
    {
        var ring = (request.Element("pXY")?.Elements("D_Dot") ?? Enumerable.Empty<XElement>())
            .Select(d => new List<double> { Xml.Number(d.Element("x")?.Value), Xml.Number(d.Element("y")?.Value) }).ToList();
        bool names = request.Long("bEditAtt") == 1;
        if (!names && ring.Count < 3) throw new GisError("ErrParam", "定位线少于3个点");
        return MapDocument.Use(request, true, map =>
        {
            Feature feature = map.LayerByName("定位线").Feature(request.Long("nOID"));
            if (names)
            {
                int levels = Math.Max(1, Array.IndexOf(new[] { "一级定位", "二级定位", "三级定位", "四级定位" }, request.Str("strLevel")) + 1);
                feature.attributes["LocName"] = ":" + string.Join(":", new[] { "strFirstLoc", "strSecondLoc", "strThirdLoc", "strFourthLoc" }
                    .Take(levels).Select(n => request.Str(n) ?? ""));
            }
            else
            {
                feature.geometry = new Geometry { rings = new List<List<List<double>>> { ring } };
            }
            return feature.OID.ToString();
        });
    }

    /// <summary>Moves the location lines strLocLinOID (OIDs joined by ',' or '|') by dx, dy: the number moved.</summary>
    static string MoveLocLin(Request request)
    {
        var wanted = new HashSet<long>((request.Str("strLocLinOID") ?? "").Split(',', '|').Select(s => long.TryParse(s, out long v) ? v : 0).Where(v => v > 0));
        double dx = Xml.Number(request.Str("dx")), dy = Xml.Number(request.Str("dy"));
        return MapDocument.Use(request, true, map =>
        {
            var moved = map.LayerByName("定位线").features.Where(f => wanted.Contains(f.OID)).ToList();
            if (moved.Count == 0) throw new GisError("ErrFeatureNotExist", "图层定位线中没有要素：" + request.Str("strLocLinOID"));
            foreach (var point in moved.SelectMany(f => f.geometry.rings ?? f.geometry.paths).SelectMany(r => r))
            {
                point[0] += dx;
                point[1] += dy;
            }
            return moved.Count.ToString();
        });
    }

    /// <summary>Deletes the location lines strLocLin (OIDs joined by '|'): the number deleted.</summary>
    static string DelLocLin(Request request)
    {
        var wanted = new HashSet<long>((request.Str("strLocLin") ?? "").Split('|').Select(s => long.TryParse(s, out long v) ? v : 0).Where(v => v > 0));
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerByName("定位线");
            int deleted = layer.features.RemoveAll(f => wanted.Contains(f.OID));
            if (deleted == 0) throw new GisError("ErrFeatureNotExist", "图层定位线中没有要素：" + request.Str("strLocLin"));
            return deleted.ToString();
        });
    }

    /// <summary>Sets 项目编号 of the line parameters (the map's table T_Linpara) to the task number strFieldValue: the number of records changed.</summary>
    static string UpdateLinParaByTaskNo(Request request)
    {
        if (string.IsNullOrEmpty(request.Str("strFieldValue"))) throw new GisError("ErrParam", "任务编号为空");
        return MapDocument.Use(request, true, map =>
        {
            Table table = map.Table("T_Linpara");
            table.Field("项目编号");
            foreach (JsonObject record in table.records) table.Set(record, "项目编号", request.Str("strFieldValue"));
            return table.records.Count.ToString();
        });
    }
}
