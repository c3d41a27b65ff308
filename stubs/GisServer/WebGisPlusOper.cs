// The GIS server's WebGIS operations that 062's OMS sends when it publishes a map (its GISServerClient):
// the names of the maps, a map's metadata (with its tables) and a layer's metadata (with its relationships),
// from the map documents; 249's aux data plug-in reads the same. The metadata
// are the XML that the client's XmlSerializer reads into CityServer.DataTypes' MapServiceInfo and
// LayerDetails; text beyond ASCII goes as character references, which the client's filter of
// unprintable characters lets through. A map document may give "tileLevels" (how many tile levels its
// tile service has, which the map's metadata then carry, its origin at the top left of the features)
// and "wkid" (its spatial reference, else 0).
using System.Text;
using System.Text.Json.Nodes;

namespace GisServerStandIn;

static class WebGisPlusOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_WebGisPlus.GetMapNameList"] = request => Ascii("<ArrayOfString>" + string.Concat(Directory.GetFiles(MapDocument.Folder, "*.json")
            .Select(f => Path.GetFileNameWithoutExtension(f)).OrderBy(n => n, StringComparer.Ordinal).Select(n => "<string>" + Xml.Escape(n) + "</string>")) + "</ArrayOfString>");
        operations["GVP_WebGisPlus.GetMetaDataInfo"] = request => MapDocument.Use(request, false, map => Ascii(MetaData(map, request.Str("mapName"))));
        operations["GVP_WebGisPlus.GetLayerMetaDataInfo"] = request => MapDocument.Use(request, false, map => Ascii(LayerMetaData(map.LayerById(request.Long("nLayerID")))));
    }

    static string Ascii(string xml)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < xml.Length; i++)
        {
            if (xml[i] < 127) { sb.Append(xml[i]); continue; }
            int code = char.ConvertToUtf32(xml, i);
            if (code > 0xFFFF) i++;
            sb.Append("&#").Append(code).Append(';');
        }
        return sb.ToString();
    }

    /// <summary>The extent of the features (all 0 without any), as the Extent element.</summary>
    static string Extent(string element, IEnumerable<Feature> features)
    {
        var points = features.Where(f => f.geometry != null).SelectMany(f => f.geometry.Parts()).SelectMany(p => p).ToList();
        if (points.Count == 0) points.Add(new Pt(0, 0));
        return "<" + element + "><xmin>" + Xml.Text(points.Min(p => p.X)) + "</xmin><ymin>" + Xml.Text(points.Min(p => p.Y)) + "</ymin><xmax>" +
               Xml.Text(points.Max(p => p.X)) + "</xmax><ymax>" + Xml.Text(points.Max(p => p.Y)) + "</ymax></" + element + ">";
    }

    static string MetaData(MapDocument map, string mapName)
    {
        string path = Path.Combine(MapDocument.Folder, mapName + ".json");
        JsonNode document = JsonNode.Parse(File.ReadAllText(path));
        var features = map.layers.SelectMany(l => l.features).ToList();
        var sb = new StringBuilder("<MapServiceInfo><mapName>" + Xml.Escape(mapName) + "</mapName><units>civMeters</units>");
        sb.Append(Extent("fullExtent", features)).Append(Extent("initialExtent", features));
        sb.Append("<spatialReference><wkid>" + ((int?)document?["wkid"] ?? 0) + "</wkid></spatialReference>");
        sb.Append("<layers>");
        foreach (var layer in map.layers)
            sb.Append("<LayerInfo><id>" + layer.id + "</id><name>" + Xml.Escape(layer.name) + "</name><defaultVisibility>true</defaultVisibility><parentLayerId>-1</parentLayerId></LayerInfo>");
        sb.Append("</layers>");
        // The map's attribute tables (its non-spatial layers), numbered after the layers.
        sb.Append("<tables>");
        int tableId = map.layers.Count == 0 ? 0 : map.layers.Max(l => l.id) + 1;
        foreach (var table in map.tables)
            sb.Append("<TableInfo><id>" + (tableId++) + "</id><name>" + Xml.Escape(table.name) + "</name></TableInfo>");
        sb.Append("</tables>");
        int levels = (int?)document?["tileLevels"] ?? 0;
        if (levels > 0)
        {
            var points = features.Where(f => f.geometry != null).SelectMany(f => f.geometry.Parts()).SelectMany(p => p).ToList();
            sb.Append("<tileInfo><dpi>96</dpi><format>PNG</format><rows>256</rows><cols>256</cols><origin><x>" + Xml.Text(points.Count == 0 ? 0 : points.Min(p => p.X)) +
                      "</x><y>" + Xml.Text(points.Count == 0 ? 0 : points.Max(p => p.Y)) + "</y></origin><lods>");
            for (int level = 0; level < levels; level++)
                sb.Append("<LOD><level>" + level + "</level><resolution>" + Xml.Text(1024.0 / (1 << level)) + "</resolution><scale>" + Xml.Text(4096000.0 / (1 << level)) + "</scale></LOD>");
            sb.Append("</lods></tileInfo>");
        }
        return sb.Append("</MapServiceInfo>").ToString();
    }

    static string LayerMetaData(Layer layer)
    {
        var sb = new StringBuilder("<LayerDetails><id>" + layer.id + "</id><name>" + Xml.Escape(layer.name) + "</name><geometryType>" +
                                   (layer.geometryType == "line" ? "civGeometryPolyline" : layer.geometryType == "polygon" ? "civGeometryPolygon" : "civGeometryPoint") + "</geometryType>");
        sb.Append(Extent("extent", layer.features));
        sb.Append("<subLayers /><fields>");
        foreach (var field in layer.fields)
            sb.Append("<Field><name>" + Xml.Escape(field.name) + "</name><type>" + Xml.Escape(field.type) + "</type><alias>" + Xml.Escape(field.alias ?? field.name) +
                      "</alias><nullable>true</nullable><editable>true</editable><visible>true</visible></Field>");
        sb.Append("</fields><relationships>");
        int id = 0;
        foreach (var relation in layer.relationships ?? new List<Relationship>())
            sb.Append("<Relationship><id>" + (++id) + "</id><name>" + Xml.Escape(relation.table) + "</name><relationshipTableName>" + Xml.Escape(relation.table) +
                      "</relationshipTableName><keyField>" + Xml.Escape(relation.keyField) + "</keyField><keyFieldInRelationshipTable>" +
                      Xml.Escape(relation.keyFieldInRelationshipTable) + "</keyFieldInRelationshipTable></Relationship>");
        return sb.Append("</relationships></LayerDetails>").ToString();
    }
}
