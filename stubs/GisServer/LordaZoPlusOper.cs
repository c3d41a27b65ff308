// The patrol area edit of the GIS server stand-in that 059's map service sends (GVP_LordaZoPlus.EditRegInfo):
// strRegGeomInfo is a JSON list of the areas ({regID, regName, geomInfo: a polygon {"rings": ...}, or none}); each
// feature of the layer strLayerName inside an area gets the area's regID in the key field strKeyFldName,
// which must be an Int32 field of the layer; the answer is how many features were given an area.
// GVP_LordaZoPlus.ChangeFldVal (305's, 310's and 181's attribute edits): the fields strFldName (comma-separated) get the values
// strFldVal on the features of the layer strLayerName that the condition strAttCon selects (all for none) in the area of
// nGeomType (none: anywhere); the answer is how many features were changed.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GisServerStandIn;

static class LordaZoPlusOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_LordaZoPlus.EditRegInfo"] = EditRegInfo;
        operations["GVP_LordaZoPlus.ChangeFldVal"] = ChangeFldVal;
    }

    static string ChangeFldVal(Request request)
    {
        Region region = request.Region("nGeomType");
        string[] fields = (request.Str("strFldName") ?? "").Split(','), values = (request.Str("strFldVal") ?? "").Split(',');
        if (fields.Length != values.Length) throw new GisError("ErrParam", "属性字段与属性值个数不一致");
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerByName(request.Str("strLayerName"));
            foreach (string field in fields)
                if (!layer.Known(field) || field == "OID") throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + field);
            List<Feature> changed = layer.Select(request.Str("strAttCon") ?? "", region).ToList();
            foreach (Feature feature in changed)
                for (int i = 0; i < fields.Length; i++) feature.attributes[fields[i]] = values[i];
            return changed.Count.ToString();
        });
    }

    static string EditRegInfo(Request request)
    {
        var areas = new List<KeyValuePair<long, Region>>();
        try
        {
            foreach (JsonNode area in JsonNode.Parse(request.Str("strRegGeomInfo") ?? "").AsArray())
            {
                if (string.IsNullOrEmpty((string)area["geomInfo"])) continue;  // an area without an outline holds no feature
                JsonArray ring = JsonNode.Parse((string)area["geomInfo"])["rings"][0].AsArray();
                areas.Add(new KeyValuePair<long, Region>((long)area["regID"], new Region(ring.Select(p => new Pt((double)p[0], (double)p[1])).ToArray())));
            }
        }
        catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is NullReferenceException || e is ArgumentNullException)
        {
            throw new GisError("ErrParam", "区域信息无效：" + e.Message);
        }
        string key = request.Str("strKeyFldName");
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerByName(request.Str("strLayerName"));
            if (layer.fields.FirstOrDefault(f => f.name == key)?.type != "civFieldTypeInt32")
                throw new GisError("ErrParam", "图层" + layer.name + "没有Int32字段：" + key);
            int count = 0;
            foreach (Feature feature in layer.features)
            {
                var area = areas.FirstOrDefault(a => a.Value.Intersects(feature.geometry));
                if (area.Value == null) continue;
                feature.attributes[key] = area.Key;
                count++;
            }
            return count.ToString();
        });
    }
}
