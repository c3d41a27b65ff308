/*
 * Builds MapServiceInfo objects, which describe map services and their layers, from files in the
 * solution's MapServers config folder. LoadAllMapServiceInfoFromConfig scans that folder for
 * .civs, .tile and .ims files in that order, converts each file's JSON through
 * FileToMapServiceInfo, and returns the results keyed by file name without extension. A .civs file
 * may have a companion _LayerHideFields.json file that hides fields per layer. A second path,
 * XmlToMapServiceInfo, fills a MapServiceInfo from a gis-namespace XML document by calling
 * XmlToLayers, XmlToLayersDetails, XmlToTables, XmlToTileInfo and XmlToEnvelope, resolving layer
 * details against the LayerInfo list it builds first. The class holds no fields other than one
 * constant, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.DataTypes;
using System.IO;
using System.Xml;
using System.Reflection.Emit;
using Newtonsoft.Json;
using System.Xml.Linq;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    public class MapServiceInfoManager
    {
        /// <summary>
        /// Legend text equal to this exact string counts as no legend, and XmlToLayers then leaves
        /// base64IconData unset instead of copying the text.
        /// </summary>
        private const string blankLegendImg = "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAAACZJREFUOE9j/P//HwNFAGQAJZgizWDXU2L7qAGQ2BsNxNEwAKUDAM2Iz1zRgWJeAAAAAElFTkSuQmCC";


        /// <summary>
        /// read the map service files (*.civs, *.tile, *.ims) in the MapServers config folder and load all info about mapservice and layerdetails into
        /// CityServer.DataTypes.MapServiceInfo objects and return a Dictionary containing these objects indexed by file name
        /// </summary>
        /// <returns>Dictionary</returns>
        public Dictionary<string, MapServiceInfo> LoadAllMapServiceInfoFromConfig()
        {
            // Keys compare ignoring case, so the files Roads.civs and roads.tile map to the same
            // key; see the duplicate handling on Add below.
            var cachedMapServers = new Dictionary<string, MapServiceInfo>(StringComparer.OrdinalIgnoreCase);

            // Each of the three scans has its own outer try, so a folder that cannot be listed
            // only empties that scan's contribution and does not stop the others.
            try
            {
                // The folder is ConfigCenter\SolutionName\MapServers, joined with backslashes, and
                // the same path is rebuilt for each of the three scans.
                var path = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\MapServers";
                DirectoryInfo dirInfo = new DirectoryInfo(path);
                var civMapFiles = dirInfo.GetFiles("*.civs");
                foreach (var civMapFile in civMapFiles)
                {
                    try
                    {
                        Dictionary<string, List<string>> layerHideFields = null;
                        // This is the file name without its last extension, e.g. Pipes.civs gives
                        // Pipes. It is both the dictionary key and the prefix of the optional
                        // companion file Pipes_LayerHideFields.json.
                        var layerHideFieldFileName = civMapFile.Name.Remove(civMapFile.Name.LastIndexOf("."));
                        var layerHideFieldFilePath = path + @"//" + layerHideFieldFileName + "_LayerHideFields.json";
                        if (System.IO.File.Exists(layerHideFieldFilePath))
                        {
                            var fs = System.IO.File.ReadAllText(layerHideFieldFilePath);
                            // The companion JSON maps a layer name to the names of the fields to
                            // hide in that layer, e.g. {"Valves": ["GUID"]}. When the file is
                            // absent, layerHideFields stays null and nothing is hidden.
                            layerHideFields = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(fs);
                        }
                        var fileString = System.IO.File.ReadAllText(civMapFile.FullName);
                        // The conversion runs first, then Add throws if the key is already
                        // present, and the empty per-file catch skips that file, as it does for
                        // unreadable or unparsable files. Because .civs files are added before
                        // .tile and .ims files, the first file loaded for a base name wins.
                        cachedMapServers.Add(layerHideFieldFileName, FileToMapServiceInfo(fileString, layerHideFields));
                    }
                    catch { }
                }
            }
            catch
            {
            }

            //load legacy tile_image service
            try
            {
                var path = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\MapServers";
                DirectoryInfo dirInfo = new DirectoryInfo(path);
                // .tile files go through the same JSON conversion but have no hide-field
                // companion, so every field keeps the visibility stored in the file.
                var tileFiles = dirInfo.GetFiles("*.tile");
                foreach (var tileFile in tileFiles)
                {
                    try
                    {
                        var fileString = System.IO.File.ReadAllText(tileFile.FullName);
                        cachedMapServers.Add(tileFile.Name.Remove(tileFile.Name.LastIndexOf(".")), FileToMapServiceInfo(fileString));
                    }
                    catch { }
                }
            }
            catch
            {
            }

            //load legacy image service
            try
            {
                var path = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\MapServers";
                DirectoryInfo dirInfo = new DirectoryInfo(path);
                // .ims files are handled like .tile files and are added last, so one loses to a
                // .civs or .tile file with the same base name.
                var imsFiles = dirInfo.GetFiles("*.ims");
                foreach (var imsFile in imsFiles)
                {
                    try
                    {
                        var fileString = System.IO.File.ReadAllText(imsFile.FullName);
                        cachedMapServers.Add(imsFile.Name.Remove(imsFile.Name.LastIndexOf(".")), FileToMapServiceInfo(fileString));
                    }
                    catch { }
                }
            }
            catch
            {
            }

            // Files that failed are simply absent, and when the folder cannot be read the result
            // is an empty dictionary rather than null.
            return cachedMapServers;
        }

        /// <summary>
        /// Passing null hides nothing, so every field keeps the visibility it was deserialized
        /// with.
        /// </summary>
        private MapServiceInfo FileToMapServiceInfo(string str)
        {
            return FileToMapServiceInfo(str, null);
        }

        /// <summary>
        /// The embedded m_MapServiceInfo becomes the result, and the server IP, port and type
        /// stored beside it in the file are applied through setters. Each layer's field list is
        /// normalised before the layers are attached. Any deserialization error propagates to
        /// LoadAllMapServiceInfoFromConfig, which skips the file.
        /// </summary>
        private MapServiceInfo FileToMapServiceInfo(string str , Dictionary<string,List<string>> layerHideFields)
        {
            var mapServiceInfo = new MapServiceInfo();

            var
            mapServiceInfoForFile = JsonConvert.DeserializeObject<MapServiceInfoForFile>(str);

            // This replaces the instance created above, so the result is the object deserialized
            // from m_MapServiceInfo. If that member is missing from the JSON, the setter calls
            // below throw.
            mapServiceInfo = mapServiceInfoForFile.m_MapServiceInfo;
            mapServiceInfo.SetGISServerIP(mapServiceInfoForFile.m_GISServerIP);
            mapServiceInfo.SetGISServerPort(mapServiceInfoForFile.m_GISServerPort);
            mapServiceInfo.SetServerType(mapServiceInfoForFile.m_ServerType);

            // A file with no m_LayersDetails makes this loop throw, so the caller skips such a
            // file.
            foreach (var layerDetails in mapServiceInfoForFile.m_LayersDetails)
            {
                if (layerDetails.fields == null)
                {
                    layerDetails.fields = new List<Field>();
                }
                // The two system fields are prepended on every load, OID at index 0 and ElemID at
                // index 1. For example, file fields [Name, Diameter] become [OID, ElemID, Name,
                // Diameter].
                layerDetails.fields.Insert(0, new Field { alias = "OID", name = "OID", type = "civFieldTypeOID" });
                layerDetails.fields.Insert(1, new Field { alias = "ElemID", name = "ElemID", type = "civFieldTypeElemID" });

                var hideFields = new List<string>();
                // Hide lists are looked up by exact layer name, and a layer that is not listed
                // keeps an empty list.
                if (layerHideFields != null && layerHideFields.ContainsKey(layerDetails.name))
                {
                    hideFields = layerHideFields[layerDetails.name];
                }

                foreach (var field in layerDetails.fields)
                {
                    // A field with no alias shows its name instead, and its domain is cleared at
                    // the same time. This runs before the hide check, so it applies to every
                    // field.
                    if (string.IsNullOrEmpty(field.alias))
                    {
                        field.alias = field.name;
                        field.domain = null;
                    }

                    // A null entry in the JSON or an empty list means there is nothing to hide for
                    // this layer; the alias fix above has already run.
                    if (hideFields == null || hideFields.Count == 0)
                    {
                        continue;
                    }

                    // Matching is by field name, not alias, and only turns visibility off. A field
                    // that is not listed keeps the visible value from the file.
                    if (hideFields.Contains(field.name))
                    {
                        field.visible = false;
                    }
                }
            }

            // Layer details are attached only after all field lists have been adjusted.
            mapServiceInfo.AddLayerDetailsRange(mapServiceInfoForFile.m_LayersDetails);

            return mapServiceInfo;
        }

        /// <summary>
        /// convert a XML object to CityServer.DataTypes.MapServiceInfo object
        /// </summary>
        /// <param name="xmldoc">a XML object</param>
        /// <returns></returns>
        private MapServiceInfo XmlToMapServiceInfo(XmlDocument xmldoc)
        {
            // Server address, port, map name and server type are read without a presence check, so
            // a document lacking gis:DSN, gis:Aux1, gis:Aux2 or gis:Aux3 throws. A null document
            // returns null.
            if (xmldoc == null)
            {
                return null;
            }
            MapServiceInfo mapServiceInfo = new MapServiceInfo();
            mapServiceInfo.currentVersion = 10.0;
            mapServiceInfo.capabilities = "Data,Map,Query";
            // gis:DSN supplies the server IP and gis:Aux1 the port, which must parse as an
            // integer. GetElementsByTagName matches the qualified name anywhere in the document,
            // and the first match is used.
            mapServiceInfo.SetGISServerIP(xmldoc.DocumentElement.GetElementsByTagName("gis:DSN")[0].InnerText);
            mapServiceInfo.SetGISServerPort(int.Parse(xmldoc.DocumentElement.GetElementsByTagName("gis:Aux1")[0].InnerText));
            mapServiceInfo.mapName = xmldoc.DocumentElement.GetElementsByTagName("gis:Aux2")[0].InnerText;
            mapServiceInfo.description = "市政(数字城市)矢量服务";
            mapServiceInfo.copyrightText = "PeldaviaCiv";
            string serverType = xmldoc.DocumentElement.GetElementsByTagName("gis:Aux3")[0].InnerText;
            // An empty gis:Aux3 selects the dynamic type, which enables the dynamic-layer settings
            // further down.
            if (serverType == "")
            {
                serverType = "dynamic";
            }
            mapServiceInfo.SetServerType(serverType);

            // A civtiled service returns here with only the header values above; no layers,
            // tables, tile info or extents are read for it.
            if (serverType == "civtiled")
            {
                //全部为切片式，不用解析Xml，直接返回
                return mapServiceInfo;
            }

            // The first gis:WKID in document order wins, even one nested in tileInfo or an extent
            // if it appears first. With no gis:WKID at all, spatialReference is left as the new
            // MapServiceInfo holds it.
            XmlNodeList list = xmldoc.GetElementsByTagName("gis:WKID");
            if (list.Count > 0)
            {
                if (mapServiceInfo.spatialReference == null)
                {
                    mapServiceInfo.spatialReference = new SpatialReference();
                }
                mapServiceInfo.spatialReference.wkid = int.Parse(list[0].InnerText);
            }
            list = xmldoc.GetElementsByTagName("gis:units");
            if (list.Count > 0)
            {
                // Every value of gis:units, including meters, results in civMeters. When the
                // element is absent, units is left unset.
                switch (list[0].InnerText)
                {
                    case "meters":
                        mapServiceInfo.units = "civMeters";
                        break;
                    default:
                        mapServiceInfo.units = "civMeters";
                        break;
                }
            }

            mapServiceInfo.hasAnnotation = false;
            list = xmldoc.GetElementsByTagName("gis:hasAnnotation");

            if (list.Count > 0)
            {
                // Only the exact strings true and True enable annotation; other text such as TRUE
                // or 1 leaves it false.
                if (list[0].InnerText == "true" || list[0].InnerText == "True")
                    mapServiceInfo.hasAnnotation = true;
            }

            // Layers must be built first, because XmlToLayersDetails looks up each layer's name,
            // scales, icon, parent and sublayers in this list by id.
            mapServiceInfo.layers = XmlToLayers(xmldoc);

            mapServiceInfo.AddLayerDetailsRange(XmlToLayersDetails(xmldoc, mapServiceInfo.layers));

            // XmlToTables yields one empty TableInfo per Table element, and XmlToTablesDetails
            // returns null, so the table-details step receives null.
            mapServiceInfo.tables = XmlToTables(xmldoc, "gis:tables");

            mapServiceInfo.AddTableDetailsRange(XmlToTablesDetails(xmldoc, "gis:tables"));

            // Tile info is read for every non-civtiled type and is null when the document has no
            // gis:tileInfo element.
            mapServiceInfo.tileInfo = XmlToTileInfo(xmldoc, "gis:tileInfo");
            // Only the exact type dynamic gets dynamic layers and the 500-record and 4096-pixel
            // limits. Any other type, e.g. tiled, is marked as a single fused map cache instead.
            if (serverType == "dynamic")
            {
                mapServiceInfo.supportsDynamicLayers = true;
                mapServiceInfo.maxRecordCount = 500;
                mapServiceInfo.maxImageHeight = 4096;
                mapServiceInfo.maxImageWidth = 4096;
            }
            else
            {
                mapServiceInfo.singleFusedMapCache = true;
            }
            // Both extents take the document's first gis:WKID as their spatial reference, read
            // inside XmlToEnvelope.
            mapServiceInfo.initialExtent = XmlToEnvelope(xmldoc, "gis:initialExtent");
            mapServiceInfo.fullExtent = XmlToEnvelope(xmldoc, "gis:fullExtent");

            return mapServiceInfo;
        }

        /// <summary>
        /// 将XML中的layers节点信息转换为List CityServer.DataTypes.LayerInfo
        /// </summary>
        /// <param name="xmldoc">XML文档对象</param>
        /// <returns>List</returns>
        private List<LayerInfo> XmlToLayers(XmlDocument xmldoc)
        {
            // The gis prefix must be bound to its namespace URI for the XPath queries below to
            // match prefixed elements. GetElementsByTagName, used elsewhere in this class, instead
            // matches the literal prefixed name.
            XmlNamespaceManager xnm = new XmlNamespaceManager(xmldoc.NameTable);
            xnm.AddNamespace("gis", "http://Peldavia.MapGISCitySvr.Xsd");

            // The root must be an unprefixed MapServer element with gis:layers as a direct child.
            // When that node, or any gis:Layer under it, is missing, the result is null rather
            // than an empty list.
            XmlNode layersNode = xmldoc.SelectSingleNode("MapServer/gis:layers", xnm);
            if (layersNode == null)
            {
                return null;
            }
            XmlNodeList layerNodesList = layersNode.SelectNodes("gis:Layer", xnm);
            if (layerNodesList.Count < 1)
            {
                return null;
            }

            List<LayerInfo> layersList = new List<LayerInfo>();
            foreach (XmlNode layerNode in layerNodesList)
            {
                LayerInfo li = new LayerInfo();
                // The ID attribute and the LayerName, MinScale, MaxScale, Visible and
                // parentLayerId elements are required for each layer; a missing one throws and
                // aborts the whole conversion.
                li.id = int.Parse(layerNode.Attributes["ID"].InnerText);
                li.name = layerNode.SelectSingleNode("gis:LayerName", xnm).InnerText;
                li.minScale = double.Parse(layerNode.SelectSingleNode("gis:MinScale", xnm).InnerText);
                li.maxScale = double.Parse(layerNode.SelectSingleNode("gis:MaxScale", xnm).InnerText);
                // bool.Parse accepts true or false in any letter case but not 1 or 0, unlike the
                // field flags read in XmlToLayersDetails.
                li.defaultVisibility = bool.Parse(layerNode.SelectSingleNode("gis:Visible", xnm).InnerText);
                li.parentLayerId = int.Parse(layerNode.SelectSingleNode("gis:parentLayerId", xnm).InnerText);

                XmlNode legendNode = layerNode.SelectSingleNode("gis:Legend", xnm);
                // InnerXml is compared as it stands, so any surrounding whitespace makes the match
                // fail and the text is kept as the icon.
                if (legendNode != null && legendNode.InnerXml != blankLegendImg)
                {
                    li.base64IconData = legendNode.InnerXml;
                }

                // FeatureType and FeatureMetaType are optional and are mapped from alias names by
                // their own types; absent ones stay unset.
                XmlNode featureTypeNode = layerNode.SelectSingleNode("gis:FeatureType", xnm);
                if (featureTypeNode != null)
                {
                    li.civFeatureType = CivFeatureType.GetTypeByAliasName(featureTypeNode.InnerText);
                }

                XmlNode featureMetaTypeNode = layerNode.SelectSingleNode("gis:FeatureMetaType", xnm);
                if (featureMetaTypeNode != null)
                {
                    li.civFeatureMetaType = CivFeatureMetaType.GetTypeByAliasName(featureMetaTypeNode.InnerText);
                }

                //读取子图层信息
                XmlNodeList subLayerIdsNodes = layerNode.SelectNodes("gis:subLayerIds/gis:ID", xnm);
                // subLayerIds stays null for a layer with no gis:subLayerIds/gis:ID children,
                // which XmlToLayersDetails checks before building subLayers.
                if (subLayerIdsNodes.Count > 0)
                {
                    li.subLayerIds = new List<int>();
                    foreach (XmlNode subLayerIdNode in subLayerIdsNodes)
                    {
                        li.subLayerIds.Add(int.Parse(subLayerIdNode.InnerText));
                    }
                }
                layersList.Add(li);
            }

            return layersList;
        }

        /// <summary>
        /// 将XML中的layers节点信息转换为List CityServer.DataTypes.LayerDetails
        /// </summary>
        /// <param name="xmldoc">XML文档对象</param>
        /// <param name="layersInfo"></param>
        /// <returns>List</returns>
        private List<LayerDetails> XmlToLayersDetails(XmlDocument xmldoc, List<LayerInfo> layersInfo)
        {
            XmlNamespaceManager xnm = new XmlNamespaceManager(xmldoc.NameTable);
            xnm.AddNamespace("gis", "http://Peldavia.MapGISCitySvr.Xsd");

            // This is the same lookup as in XmlToLayers, so both return null in the same cases.
            // With the list XmlToLayers built from the same document, layersInfo is non-null
            // whenever the loop below runs.
            XmlNode layerlistnode = xmldoc.SelectSingleNode("MapServer/gis:layers", xnm);
            if (layerlistnode == null)
            {
                return null;
            }
            XmlNodeList layerlist = layerlistnode.SelectNodes("gis:Layer", xnm);
            if (layerlist.Count < 1)
            {
                return null;
            }

            List<LayerDetails> llist = new List<LayerDetails>();
            foreach (XmlNode layernode in layerlist)
            {
                LayerDetails ld = new LayerDetails();
                ld.id = int.Parse(layernode.Attributes["ID"].InnerText);

                // Both lists come from the same gis:Layer nodes, so each id is found. With
                // duplicate IDs, Find returns the first matching LayerInfo for each of them.
                var layerInfo = layersInfo.Find(l => { return l.id == ld.id; });

                ld.name = layerInfo.name;
                ld.description = layerInfo.name;
                ld.geometryType = layernode.SelectSingleNode("gis:GeometryType", xnm).InnerText;
                // Point, Polyline and Polygon are renamed to their civGeometry forms, and any
                // other GeometryType text is kept unchanged.
                if (ld.geometryType == "Point")
                {
                    ld.geometryType = "civGeometryPoint";
                }
                else if (ld.geometryType == "Polyline")
                {
                    ld.geometryType = "civGeometryPolyline";
                }
                else if (ld.geometryType == "Polygon")
                {
                    ld.geometryType = "civGeometryPolygon";
                }

                ld.copyrightText = "PeldaviaCiv";
                // -1 marks a top-level layer. Otherwise parentLayer is the LayerInfo with that id,
                // or null if no layer has it.
                if (layerInfo.parentLayerId != -1)
                {
                    ld.parentLayer = layersInfo.Find(l => l.id == layerInfo.parentLayerId);
                }

                if (layerInfo.subLayerIds != null && layerInfo.subLayerIds.Count > 0)
                {
                    ld.subLayers = new List<LayerInfo>();
                    foreach (var id in layerInfo.subLayerIds)
                    {
                        // Each listed id adds the matching LayerInfo, or null when no layer has
                        // that id, so subLayers keeps the same count and order as subLayerIds.
                        ld.subLayers.Add(layersInfo.Find(l=>l.id==id));
                    }
                }

                ld.minScale = layerInfo.minScale;
                ld.maxScale = layerInfo.maxScale;
                ld.base64IconData = layerInfo.base64IconData;
                ld.defaultVisibility = layerInfo.defaultVisibility;

                ld.extent = new Extent();
                ld.extent.xmin = double.Parse(layernode.SelectSingleNode("gis:Extent/gis:XMin", xnm).InnerText);
                ld.extent.ymin = double.Parse(layernode.SelectSingleNode("gis:Extent/gis:YMin", xnm).InnerText);
                ld.extent.xmax = double.Parse(layernode.SelectSingleNode("gis:Extent/gis:XMax", xnm).InnerText);
                ld.extent.ymax = double.Parse(layernode.SelectSingleNode("gis:Extent/gis:YMax", xnm).InnerText);
                // The layer extent always gets wkid 4526, independent of any gis:WKID in the
                // document.
                ld.extent.spatialReference = new SpatialReference { wkid = 4526 };

                ld.hasAttachments = true;
                ld.htmlPopupType = "civServerHTMLPopupTypeAsURL";
                ld.displayField = layernode.SelectSingleNode("gis:DisplayField", xnm).InnerText;

                ld.fields = new List<Field>();
                // Here ElemID comes first and OID second, the reverse of the order
                // FileToMapServiceInfo uses for JSON files.
                ld.fields.Add(new Field { name = "ElemID", alias = "要素号", type = "civFieldTypeElemID" });
                ld.fields.Add(new Field { name = "OID", alias = "实体号", type = "civFieldTypeOID" });

                XmlNodeList fieldslist = layernode.SelectNodes("gis:Fields/gis:Field", xnm);
                foreach (XmlNode fieldnode in fieldslist)
                {
                    Field field = new Field();
                    field.name = fieldnode.SelectSingleNode("gis:Name", xnm).InnerText;
                    // An OID entry in the XML is dropped because OID was already added above.
                    if (field.name == "OID")
                    {
                        continue;
                    }
                    field.type = fieldnode.SelectSingleNode("gis:Type", xnm).InnerText;
                    // SHORT_TYPE and LONG_TYPE both become integers, and any unrecognised type
                    // text falls back to a string field.
                    switch (field.type)
                    {
                        case "STR_TYPE":
                            field.type = "civFieldTypeString";
                            break;
                        case "SHORT_TYPE":
                        case "LONG_TYPE":
                            field.type = "civFieldTypeInteger";
                            break;
                        case "DOUBLE_TYPE":
                            field.type = "civFieldTypeDouble";
                            break;
                        case "DATE_TYPE":
                            field.type = "civFieldTypeDate";
                            break;
                        default:
                            field.type = "civFieldTypeString";
                            break;
                    }
                    // gis:Alias must exist but may be empty.
                    field.alias = fieldnode.SelectSingleNode("gis:Alias", xnm).InnerText;
                    //别名为空就是用字段名
                    if (string.IsNullOrEmpty(field.alias))
                    {
                        field.alias = field.name;
                    }

                    XmlNode fieldItemNode = fieldnode.SelectSingleNode("gis:Length", xnm);
                    if (fieldItemNode != null)
                        field.length = int.Parse(fieldItemNode.InnerText);

                    // These optional flags count as true only for the text 1, so true or Y gives
                    // false.
                    fieldItemNode = fieldnode.SelectSingleNode("gis:AllowNull", xnm);
                    if (fieldItemNode != null)
                        field.nullable = (fieldItemNode.InnerText == "1" ? true : false);

                    // When the elements are absent, a field defaults to not editable and visible,
                    // while nullable and length keep their Field defaults.
                    field.editable = false;
                    fieldItemNode = fieldnode.SelectSingleNode("gis:Editable", xnm);
                    if (fieldItemNode != null)
                        field.editable = (fieldItemNode.InnerText == "1" ? true : false);

                    field.visible = true;
                    fieldItemNode = fieldnode.SelectSingleNode("gis:Visible", xnm);
                    if (fieldItemNode != null)
                        field.visible = (fieldItemNode.InnerText == "1" ? true : false);
                    //GUID字段，强制不可见
                    if (field.name == "GUID")
                    {
                        field.visible = false;
                    }

                    ld.fields.Add(field);
                }

                // Each gis:AuxData becomes a relationship whose table name equals its Name,
                // joining DevLink in this layer to AuxJoint in the related table. Its OID, Name,
                // DevLink and AuxJoint children are all required.
                XmlNodeList Rels = layernode.SelectNodes("gis:AuxDatas/gis:AuxData", xnm);
                if (Rels != null && Rels.Count > 0)
                {
                    ld.relationships = new List<Relationship>();
                    foreach (XmlNode rel in Rels)
                    {
                        Relationship aliasRel = new Relationship();
                        aliasRel.id = int.Parse(rel.SelectSingleNode("gis:OID", xnm).InnerText);
                        aliasRel.name = rel.SelectSingleNode("gis:Name", xnm).InnerText;
                        aliasRel.relationshipTableName = aliasRel.name;
                        aliasRel.keyField = rel.SelectSingleNode("gis:DevLink", xnm).InnerText;
                        aliasRel.keyFieldInRelationshipTable = rel.SelectSingleNode("gis:AuxJoint", xnm).InnerText;
                        ld.relationships.Add(aliasRel);
                    }
                }

                // Each layer gets a fixed record limit of 500, the same value the dynamic service
                // uses. gis:BelongNetID is required and must parse as an integer.
                ld.maxRecordCount = 500;
                ld.geomNetClsId = int.Parse(layernode.SelectSingleNode("gis:BelongNetID", xnm).InnerText);
                ld.civFeatureType = layerInfo.civFeatureType;
                ld.civFeatureMetaType = layerInfo.civFeatureMetaType;
                llist.Add(ld);
            }

            return llist;
        }

        /// <summary>
        /// 将XML中的tables节点信息转换为List CityServer.DataTypes.TableInfo
        /// </summary>
        /// <param name="xmldoc">XML文档对象</param>
        /// <param name="tagName">节点名</param>
        /// <returns>List</returns>
        private List<TableInfo> XmlToTables(XmlDocument xmldoc, string tagName)
        {
            // This returns null for an empty tag name or when no element with that qualified name
            // exists, so a document without gis:tables yields null tables.
            if (string.IsNullOrEmpty(tagName))
            {
                return null;
            }

            XmlNodeList xmllist = xmldoc.GetElementsByTagName(tagName);
            if (xmllist.Count < 1)
            {
                return null;
            }

            // The document is reparsed as an XDocument so elements can be matched by local name.
            // Only direct children of the root named tables, in any namespace, are scanned, while
            // the check above looks for gis:tables anywhere.
            XDocument xdoc = XDocument.Parse(xmldoc.InnerXml);
            List<TableInfo> llist = new List<TableInfo>();
            foreach (XElement element in xdoc.Root.Elements())
            {
                if (element.Name.LocalName != "tables")
                    continue;

                foreach (XElement xe1 in element.Elements())
                {
                    if (xe1.Name.LocalName == "Table")
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // Each Table element is wrapped in a new table root that copies its ID
                        // attribute, which must exist. XmlToTableInfo does not read this document,
                        // so the list gets one empty entry per Table element.
                        xmlDoc.LoadXml(@"<?xml version=""1.0"" encoding=""utf-8""?><table ID=""" + xe1.Attribute("ID").Value + @""">" + xe1.ToString() + "</table>");

                        llist.Add(XmlToTableInfo(xmlDoc, "table"));
                    }
                }
            }
            return llist;
        }

        /// <summary>
        /// 为tables节点的table子节点创建空的CityServer.DataTypes.TableInfo
        /// </summary>
        /// <param name="xmldoc">XML文档对象</param>
        /// <param name="tagName">节点名</param>
        /// <returns>TableInfo</returns>
        private TableInfo XmlToTableInfo(XmlDocument xmldoc, string tagName)
        {
            // Both arguments are ignored, and a new, empty TableInfo is returned.
            TableInfo tinfo = new TableInfo();

            return tinfo;
        }

        /// <summary>
        /// tables节点的详细信息暂不解析，返回null
        /// </summary>
        /// <param name="xmldoc">XML文档对象</param>
        /// <param name="tagName">节点名</param>
        /// <returns>null</returns>
        private List<TableDetails> XmlToTablesDetails(XmlDocument xmldoc, string tagName)
        {
            return null;
        }

        /// <summary>
        /// 将XML中的的tileInfo节点信息转换为CityServer.DataTypes.TileInfo
        /// </summary>
        /// <param name="xmldoc">XML文档对象</param>
        /// <param name="tagName">节点名</param>
        /// <returns>TileInfo</returns>
        private TileInfo XmlToTileInfo(XmlDocument xmldoc, string tagName)
        {
            if (string.IsNullOrEmpty(tagName))
            {
                return null;
            }

            // The qualified name gis:tileInfo is matched anywhere in the document, and no match
            // gives null.
            XmlNodeList xmllist = xmldoc.GetElementsByTagName(tagName);
            if (xmllist.Count < 1)
            {
                return null;
            }

            TileInfo tileInfo = new TileInfo();
            tileInfo.lods = new List<LOD>();
            // Only the first matching tileInfo is used, because the break at the end of the body
            // ends the loop after one pass.
            foreach (XmlElement node in xmllist)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(@"<?xml version=""1.0"" encoding=""utf-8""?><doc>" + node.InnerXml + @"</doc>");
                // Each size, DPI, format and origin value is optional and is read from the first
                // matching descendant; missing ones keep the TileInfo defaults.
                if (node.GetElementsByTagName("gis:Height").Count > 0)
                {
                    tileInfo.cols = int.Parse(node.GetElementsByTagName("gis:Height")[0].InnerText);
                }
                if (node.GetElementsByTagName("gis:Width").Count > 0)
                {
                    tileInfo.rows = int.Parse(node.GetElementsByTagName("gis:Width")[0].InnerText);
                }
                if (node.GetElementsByTagName("gis:DPI").Count > 0)
                {
                    tileInfo.dpi = int.Parse(node.GetElementsByTagName("gis:DPI")[0].InnerText);
                }
                if (node.GetElementsByTagName("gis:Format").Count > 0)
                {
                    tileInfo.format = node.GetElementsByTagName("gis:Format")[0].InnerText;
                }

                // origin and spatialReference are always created, so they are non-null even when
                // no OriginX, OriginY or WKID element is present.
                tileInfo.origin = new MapPoint();
                if (node.GetElementsByTagName("gis:OriginX").Count > 0)
                {
                    tileInfo.origin.x = double.Parse(node.GetElementsByTagName("gis:OriginX")[0].InnerText);
                }
                if (node.GetElementsByTagName("gis:OriginY").Count > 0)
                {
                    tileInfo.origin.y = double.Parse(node.GetElementsByTagName("gis:OriginY")[0].InnerText);
                }

                tileInfo.spatialReference = new SpatialReference();
                if (node.GetElementsByTagName("gis:WKID").Count > 0)
                {
                    tileInfo.spatialReference.wkid = int.Parse(node.GetElementsByTagName("gis:WKID")[0].InnerText);
                }

                // Every gis:Lod under every gis:LODInfos descendant is appended in document order.
                // LevelID, Scale and Resolution are required, while LevelValue is optional text.
                XmlNodeList lodlist = node.GetElementsByTagName("gis:LODInfos");
                foreach (XmlElement lodinfo in lodlist)
                {
                    XmlNodeList lodInfos = lodinfo.GetElementsByTagName("gis:Lod");
                    foreach (XmlElement lodInfo in lodInfos)
                    {
                        LOD lod = new LOD();
                        lod.level = int.Parse(lodInfo.GetElementsByTagName("gis:LevelID")[0].InnerText);
                        lod.scale = double.Parse(lodInfo.GetElementsByTagName("gis:Scale")[0].InnerText);
                        lod.resolution = double.Parse(lodInfo.GetElementsByTagName("gis:Resolution")[0].InnerText);
                        XmlNodeList levelValueList = lodInfo.GetElementsByTagName("gis:LevelValue");
                        if (levelValueList != null && levelValueList.Count > 0)
                        {
                            lod.levelValue = levelValueList[0].InnerText;
                        }

                        tileInfo.lods.Add(lod);
                    }
                }
                break;
            }
            return tileInfo;
        }

        /// <summary>
        /// 将XML中的固定名称节点信息转换为MapServiceInfo.Extent实例
        /// </summary>
        /// <param name="xmldoc">XML文档对象</param>
        /// <param name="tagName">节点名</param>
        /// <returns>Extent</returns>
        private Extent XmlToEnvelope(XmlDocument xmldoc, string tagName)
        {
            if (xmldoc == null && string.IsNullOrEmpty(tagName))
            {
                return null;
            }

            Extent extent = new Extent();

            // The qualified tag name is matched anywhere in the document.
            XmlNodeList xmllist = xmldoc.GetElementsByTagName(tagName);

            // With no matching element, the extent keeps the values a new Extent holds; with
            // several, the last one's values win. Each match needs XMin, XMax, YMin and YMax.
            foreach (XmlElement node in xmllist)
            {
                extent.xmin = double.Parse(node.GetElementsByTagName("gis:XMin")[0].InnerText);
                extent.xmax = double.Parse(node.GetElementsByTagName("gis:XMax")[0].InnerText);
                extent.ymin = double.Parse(node.GetElementsByTagName("gis:YMin")[0].InnerText);
                extent.ymax = double.Parse(node.GetElementsByTagName("gis:YMax")[0].InnerText);
            }

            // The spatial reference comes from the first gis:WKID in the whole document, not from
            // inside the extent element, so initialExtent and fullExtent always share it.
            XmlNodeList list = xmldoc.GetElementsByTagName("gis:WKID");
            if (list.Count > 0)
            {
                if (extent.spatialReference == null)
                {
                    extent.spatialReference = new SpatialReference();
                }
                extent.spatialReference.wkid = int.Parse(list[0].InnerText);
            }
            return extent;
        }
    }
}
