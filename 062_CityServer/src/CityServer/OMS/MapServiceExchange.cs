/*
 * Publishes map services held in MemoryCacheK9.mapServerDictionary into an XML configuration
 * folder, and removes them again. Publishing a vector or tile service first regenerates a
 * per-service config file: a MapServer root filled with layers, or with tile levels and extents.
 * It then adds a Server entry to the shared Servers\ServiceConfig.xml, but only if no entry with
 * that name exists yet. Tile services also get a LinkGroup in the tile Assembly.xml. DelService
 * undoes these steps. Names are written lowercased and compared case-insensitively, and every
 * helper reloads its file from disk, so each step sees what the previous one saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.DataTypes;
namespace CityServer.OMS
{
    /// <summary>
    /// Holds no fields. All state lives in the XML files on disk and in
    /// MemoryCacheK9.mapServerDictionary, which is read by indexer with the exact name passed to
    /// the publishing methods.
    /// </summary>
    public class MapServiceExchange
    {
        /// <summary>
        /// 发布矢量地图服务
        /// </summary>
        /// <param name="newMapService">发布服务名称</param>
        public void NewVectorServiceToOld(string newMapService)
        {
            // Publishing happens only when the Servers folder under OMSPath.pathRoot exists;
            // otherwise the call returns without doing anything. The files themselves are written
            // under OMSOldPath.ConfCenterCityInterfaceAppPath, so the guard and the write location
            // come from two different path sources.
            if (Directory.Exists(OMSPath.pathRoot + "ConfCenter\\CityInterface\\Servers"))
            {
                SetVectorconfig(newMapService);
            }
        }

        /// <summary>
        /// 发布瓦片地图服务
        /// </summary>
        /// <param name="newMapService">服务名称</param>
        /// <param name="servicetype">临时参数</param>
        public void NewTileServiceToOld(string newMapService, string servicetype)
        {
            // Same folder guard as the vector path. servicetype is passed through unchanged and
            // decides both the ServiceType recorded in ServiceConfig.xml and the AssemblyItem
            // written to Assembly.xml.
            if (Directory.Exists(OMSPath.pathRoot + "ConfCenter\\CityInterface\\Servers"))
            {
                SetTileConfig(newMapService, servicetype);
            }
        }

        /// <summary>
        /// 删除发布的服务
        /// </summary>
        /// <param name="serviceType">矢量Vector还是瓦片Tile</param>
        /// <param name="serviceName">服务名称</param>
        public void DelService(string serviceType, string serviceName)
        {
            //矢量地图
            if (serviceType.ToUpper() == "VECTOR")
            {
                //Servers/ServiceConfig.xml文件移除矢量服务
                string path_ServerConfig = OMSOldPath.ConfCenterCityInterfaceAppPath + "Servers\\" + "ServiceConfig.xml";
                // Any casing of "Vector" reaches this branch. The shared registry is only touched
                // if it exists; a missing file is not treated as an error.
                if (File.Exists(path_ServerConfig))
                {
                    // Utility.ToolSaveFile is called on each file just before this class rewrites
                    // or deletes it, here and in every writer below.
                    Utility.ToolSaveFile(path_ServerConfig);
                    XDocument doc = null;
                    try
                    {
                        doc = XDocument.Load(path_ServerConfig);
                    }
                    catch (Exception ex)
                    {
                        // A file that fails to parse is logged under code E-1 and rethrown as a
                        // plain Exception. Its message holds the original text followed by the
                        // path after two HTML line breaks, and it is built from the message only.
                        ErrorLoger.WriteLog("E-1", ex.Message + "，文件信息：" + path_ServerConfig);
                        throw new Exception(ex.Message + "</br></br>文件信息：" + path_ServerConfig);
                    }
                    // Server children are written in this namespace by CreateNode, so ServiceName
                    // has to be looked up with it to be found.
                    XNamespace gis = "http://Peldavia.MapGISCitySvr.Xsd";
                    XElement root = doc.Root;
                    foreach (var node in root.Elements())
                    {
                        // Both sides are lowercased, matching the lowercase ServiceName that the
                        // Server writers store. For example, serviceName "Roads" removes an entry
                        // holding "roads". The file is saved right after each removal.
                        if (node.Element(gis + "ServiceName").Value.ToLower() == serviceName.ToLower())
                        {
                            node.Remove();
                            doc.Save(path_ServerConfig);
                        }
                    }
                }
                //删除Servers/serviceName.XML配置文件
                string path_serverFile = OMSOldPath.ConfCenterCityInterfaceAppPath + "Servers\\" + serviceName + ".xml";
                // The per-service config is looked up as Servers\<serviceName>.xml with the name
                // exactly as passed in; if it is missing, this step is skipped.
                if (File.Exists(path_serverFile))
                {
                    Utility.ToolSaveFile(path_serverFile);
                    File.Delete(path_serverFile);
                }
            }
            //瓦片地图
            else if (serviceType.ToUpper() == "TILE" || serviceType.ToUpper() == "DYNAMICTILE" || serviceType.ToUpper() == "ONLINETILE")
            {
                //移除Servers/ServiceConfig.xml
                string path_serverName = OMSOldPath.ConfCenterCityInterfaceAppPath + "Servers\\" + "ServiceConfig.xml";
                // Tile, DynamicTile and OnlineTile, in any casing, share this branch. It repeats
                // the two vector removal steps and then drops the service's LinkGroup from the
                // tile Assembly.xml. Any other serviceType leaves every file untouched.
                if (File.Exists(path_serverName))
                {
                    Utility.ToolSaveFile(path_serverName);
                    XDocument doc = null;
                    try
                    {
                        doc = XDocument.Load(path_serverName);
                    }
                    catch (Exception ex)
                    {
                        // E-2 marks a parse failure of ServiceConfig.xml in the tile branch, and
                        // E-3 below marks one of Assembly.xml.
                        ErrorLoger.WriteLog("E-2", ex.Message + "，文件信息：" + path_serverName);
                        throw new Exception(ex.Message + "</br></br>文件信息：" + path_serverName);
                    }
                    XNamespace gis = "http://Peldavia.MapGISCitySvr.Xsd";
                    XElement root = doc.Root;
                    foreach (var node in root.Elements())
                    {
                        if (node.Element(gis + "ServiceName").Value.ToLower() == serviceName.ToLower())
                        {
                            node.Remove();
                            doc.Save(path_serverName);
                        }
                    }
                }
                //移除Servers/serviceName.xml
                string path_tileName = OMSOldPath.ConfCenterCityInterfaceAppPath + "Servers\\" + serviceName + ".xml";
                if (File.Exists(path_tileName))
                {
                    Utility.ToolSaveFile(path_tileName);
                    File.Delete(path_tileName);
                }
                //移除Assembly/Peldavia_MapGISCitySvr_Tile/Assembly.xml
                string path = OMSOldPath.ConfCenterCityInterfaceAppPath + "Assembly\\Peldavia_MapGISCitySvr_Tile\\Assembly.xml";
                if (File.Exists(path))
                {
                    Utility.ToolSaveFile(path);
                    XDocument doc = null;
                    try
                    {
                        doc = XDocument.Load(path);
                    }
                    catch (Exception ex)
                    {
                        ErrorLoger.WriteLog("E-3", ex.Message + "，文件信息：" + path);
                        throw new Exception(ex.Message + "</br></br>文件信息：" + path);
                    }
                    XElement root = doc.Root;
                    foreach (var node in root.Elements())
                    {
                        // LinkGroup elements are matched on their first attribute. This relies on
                        // CreateReflectionNode setting ServiceName before xsi:type. The stored
                        // value is lowercase, and both sides are lowercased before comparing.
                        if (node.Name.LocalName == "LinkGroup" && node.FirstAttribute.Value.ToLower() == serviceName.ToLower())
                        {
                            node.Remove();
                            doc.Save(path);
                        }
                    }
                }
            }
        }




        /// <summary>
        /// 初始化发布服务的一些配置文件
        /// </summary>
        private void SetVectorconfig(string name)
        {
            MapServiceInfo info = null;
            // The service must already be cached under exactly this key. Its MapServiceInfo
            // supplies the layers, extents, server address, port, map name and description written
            // below.
            info = MemoryCacheK9.mapServerDictionary[name];

            string path = OMSOldPath.ConfCenterCityInterfaceAppPath + "Servers\\" + "ServiceConfig.xml";
            // When the registry is missing, an empty Services root with the xsi, xs and gis
            // declarations is created first. This way the load below, and the later
            // SelectSingleNode("Services"), always find a root.
            if (!System.IO.File.Exists(path))
            {
                CreateNullServerconfig(path);
            }
            // The registry is loaded before the per-service file is generated. This in-memory copy
            // is what CreateVectorServerConfig later appends to and writes back.
            XmlDocument xml = new XmlDocument();
            Utility.LoadEx(xml, path);
            //矢量1 创建配置文件Service.xml
            CreateVectorConfig(name, info);
            //矢量2 写入ServiceConfig文件
            bool flag = false;
            // Lookup uses the prefixed tag names this class writes. [0] takes the first
            // gis:ServiceName inside each Server. The per-service file has already been
            // regenerated by this point, so republishing a registered name refreshes its layer
            // data while its registry entry stays as it was.
            XmlNodeList xmlnodelist = xml.GetElementsByTagName("Server");
            foreach (XmlElement xmlnode in xmlnodelist)
            {
                if (name.ToLower() == xmlnode.GetElementsByTagName("gis:ServiceName")[0].InnerText.ToLower())
                {
                    flag = true;
                }
            }
            // A Server entry is added only when nothing matched, so publishing "Roads" after
            // "roads" still leaves a single registry entry.
            if (!flag)
            {
                CreateVectorServerConfig(path, xml, name, info.description);
            }
        }
        //矢量1
        private void WriteVectorConfig(string path, MapServiceInfo info)
        {
            // Loads the bare MapServer file that CreateConfig has just written and appends a
            // single gis:layers element: one gis:DataSource, then one gis:Layer per entry in
            // info.layers. It then saves and lets testWKIDconfig add units and extents.
            Utility.ToolSaveFile(path);
            XmlDocument xml = new XmlDocument();
            Utility.LoadEx(xml, path);
            XmlNode layers = xml.CreateNode(XmlNodeType.Element, "gis:layers", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementlayers = (XmlElement)layers;

            elementlayers.SetAttribute("xsi:type", "gis:_FeatureLayers");
            XmlNode DataSource = xml.CreateNode(XmlNodeType.Element, "gis:DataSource",
                                                "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementDataSource = (XmlElement)DataSource;
            elementDataSource.SetAttribute("xsi:type", "gis:_DataSource");
            // The data source uses a fixed format string. The GIS server's IP goes in DSN, its
            // port in Aux1 and the map name in Aux2, while connect type, GDB, login, password and
            // map path stay empty.
            CreateNode(xml, DataSource, "gis:Format", "MapGISK9", "xs:string");
            CreateNode(xml, DataSource, "gis:ConnectType", "", "xs:string");
            CreateNode(xml, DataSource, "gis:DSN", info.GetGISServerIP(), "xs:string");
            CreateNode(xml, DataSource, "gis:GDB", "", "xs:string");
            CreateNode(xml, DataSource, "gis:LoginID", "", "xs:string");
            CreateNode(xml, DataSource, "gis:Psd", "", "xs:string");
            CreateNode(xml, DataSource, "gis:MapPath", "", "xs:string");
            CreateNode(xml, DataSource, "gis:Aux1", info.GetGISServerPort().ToString(), "xs:string");
            CreateNode(xml, DataSource, "gis:Aux2", info.mapName, "xs:string");
            CreateNode(xml, DataSource, "gis:Aux3", "", "xs:string");
            layers.AppendChild(DataSource);
            // Layer i of info.layers is paired with info.GetLayerDetails(i), so both must list
            // layers in the same order.
            for (int i = 0; i < info.layers.Count; i++)
            {
                XmlNode Layer = xml.CreateNode(XmlNodeType.Element, "gis:Layer",
                                               "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement elementLayer = (XmlElement)Layer;
                // The layer's own id, not the loop index, becomes the ID attribute. parentLayerId
                // and subLayerIds below refer to these ids.
                elementLayer.SetAttribute("ID", info.layers[i].id.ToString());
                elementLayer.SetAttribute("xsi:type", "gis:_FeatureLayer");
                CreateNode(xml, Layer, "gis:LayerName", info.layers[i].name, "xs:string");
                CreateNode(xml, Layer, "gis:LayerDescription", "", "xs:string");
                CreateNode(xml, Layer, "gis:MinScale", info.layers[i].minScale.ToString(), "xs:double");
                CreateNode(xml, Layer, "gis:MaxScale", info.layers[i].maxScale.ToString(), "xs:double");
                CreateNode(xml, Layer, "gis:Legend", info.layers[i].base64IconData, "xs:string");
                // GetBelongNetID returns "1" for the listed node and line feature types and "0"
                // for anything else.
                CreateNode(xml, Layer, "gis:BelongNetID", GetBelongNetID(info.layers[i].civFeatureType),
                           "xs:string");
                CreateNode(xml, Layer, "gis:MetaDataType", "", "xs:string");
                // In the vector file the map unit and every WKID are fixed ("Meters" and 1) rather
                // than taken from info.
                CreateNode(xml, Layer, "gis:MapUnit", "Meters", "gis:_MapUnit");
                CreateNode(xml, Layer, "gis:Visible", info.layers[i].defaultVisibility.ToString(),
                           "xs:boolean");
                XmlNode Extent = xml.CreateNode(XmlNodeType.Element, "gis:Extent",
                                                "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement elementExtent = (XmlElement)Extent;
                elementExtent.SetAttribute("xsi:type", "gis:_Envelop");
                LayerDetails layerdetail = info.GetLayerDetails(i);
                CreateNode(xml, Extent, "gis:XMin", layerdetail.extent.xmin.ToString(), "xs:double");
                CreateNode(xml, Extent, "gis:YMin", layerdetail.extent.ymin.ToString(), "xs:double");
                CreateNode(xml, Extent, "gis:XMax", layerdetail.extent.xmax.ToString(), "xs:double");
                CreateNode(xml, Extent, "gis:YMax", layerdetail.extent.ymax.ToString(), "xs:double");
                CreateNode(xml, Extent, "gis:WKID", "1", "xs:int");
                Layer.AppendChild(Extent);
                CreateNode(xml, Layer, "gis:WKID", "1", "xs:int");
                XmlNode Fields = xml.CreateNode(XmlNodeType.Element, "gis:Fields",
                                                "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement elementFields = (XmlElement)Fields;
                elementFields.SetAttribute("xsi:type", "gis:_Fields");
                // A layer that reports no fields still gets one placeholder OID field from
                // CreateLayerField, so gis:Fields is never empty.
                if (layerdetail.fields.Count != 0)
                {
                    for (int j = 0; j < layerdetail.fields.Count; j++)
                    {
                        XmlNode Field = xml.CreateNode(XmlNodeType.Element, "gis:Field",
                                                       "http://Peldavia.MapGISCitySvr.Xsd");
                        XmlElement elementField = (XmlElement)Field;
                        elementField.SetAttribute("xsi:type", "gis:_Field");
                        // Field IDs are the zero-based position in layerdetail.fields. For
                        // example, the third field gets ID "2".
                        elementField.SetAttribute("ID", j.ToString());
                        CreateNode(xml, Field, "gis:Name", layerdetail.fields[j].name, "xs:string");
                        CreateNode(xml, Field, "gis:Type", TransFieldType(layerdetail.fields[j].type),
                                   "gis:_FieldType");
                        // A null or empty alias falls back to the field name. For example, name
                        // "DN" with alias "" writes Alias "DN".
                        CreateNode(xml, Field, "gis:Alias",
                                   string.IsNullOrEmpty(layerdetail.fields[j].alias)
                                       ? layerdetail.fields[j].name
                                       : layerdetail.fields[j].alias, "xs:string");
                        CreateNode(xml, Field, "gis:DefVal", "", "xs:string");
                        CreateNode(xml, Field, "gis:Shape", "", "xs:string");
                        CreateNode(xml, Field, "gis:ShapeVal", "", "xs:string");
                        CreateNode(xml, Field, "gis:Length", "", "xs:string");
                        CreateNode(xml, Field, "gis:PointLen", "", "xs:string");
                        CreateNode(xml, Field, "gis:AllowNull", layerdetail.fields[j].nullable.ToString(),
                                   "xs:string");
                        // Mask is the inverse of visible: a visible field writes "False" and a
                        // hidden one "True". bool.ToString produces these capitalised forms here
                        // and for AllowNull and Visible.
                        CreateNode(xml, Field, "gis:Mask", (!layerdetail.fields[j].visible).ToString(),
                                   "xs:boolean");
                        Fields.AppendChild(Field);
                    }
                }
                else
                {
                    Fields.AppendChild(CreateLayerField(xml));
                }
                Layer.AppendChild(Fields);
                CreateNode(xml, Layer, "gis:GeometryType", TransGeoType(layerdetail.geometryType),
                           "gis:_GeometryType");
                // DisplayField is always "OID", whatever fields the layer has.
                CreateNode(xml, Layer, "gis:DisplayField", "OID", "xs:string");
                // A layer without a parent writes -1 as parentLayerId.
                if (layerdetail.parentLayer == null)
                    CreateNode(xml, Layer, "gis:parentLayerId", "-1", "xs:int");
                else CreateNode(xml, Layer, "gis:parentLayerId", layerdetail.parentLayer.id.ToString(),
                                "xs:int");
                XmlNode NodesWithSubItem = xml.CreateNode(XmlNodeType.Element, "gis:subLayerIds",
                                                          "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement elementNodesWithSubItem = (XmlElement)NodesWithSubItem;
                elementNodesWithSubItem.SetAttribute("xsi:type", "gis:_IDS");
                // Each sub-layer adds one gis:ID child. A layer with no sub-layers still gets an
                // empty gis:subLayerIds element.
                for (int j = 0; j < layerdetail.subLayers.Count; j++)
                {
                    CreateNode(xml, NodesWithSubItem, "gis:ID", layerdetail.subLayers[j].id.ToString(),
                               "xs:int");
                }
                Layer.AppendChild(NodesWithSubItem);
                CreateNode(xml, Layer, "gis:Aux1", "true", "xs:string");
                CreateNode(xml, Layer, "gis:Aux2", "", "xs:string");
                CreateNode(xml, Layer, "gis:Aux3", "", "xs:string");

                layers.AppendChild(Layer);
            }
            // The unprefixed name finds the MapServer root because CreateConfig writes it without
            // a namespace.
            XmlNode node = xml.SelectSingleNode("MapServer");
            node.AppendChild(layers);
            xml.Save(path);
            //检查testWKID参数是否存在
            testWKIDconfig(path, info.fullExtent.xmin, info.fullExtent.ymin, info.fullExtent.xmax,
                           info.fullExtent.ymax);
        }
        /// <summary>
        /// The feature type strings are compared exactly, so different casing or null falls to "0".
        /// </summary>
        private string GetBelongNetID(string civFeatureType)
        {
            switch (civFeatureType)
            {
                case "civFeatureTypeJSNode":
                case "civFeatureTypeJSLine":
                case "civFeatureTypeRQNode":
                case "civFeatureTypeRQLine":
                case "civFeatureTypePSNode":
                case "civFeatureTypePSLine":
                case "civFeatureTypeWSNode":
                case "civFeatureTypeWSLine":
                case "civFeatureTypeYSNode":
                case "civFeatureTypeYSLine":
                case "civFeatureTypeGeneralNode":
                case "civFeatureTypeGeneralLine":
                    return "1";
                default:
                    return "0";
            }
        }
        //矢量 2
        private void CreateVectorConfig(string name, MapServiceInfo info)
        {
            // The vector path keeps the name's casing, while the tile path lowercases it.
            // CreateConfig overwrites any earlier file before WriteVectorConfig fills it, so old
            // layer data never survives a republish.
            string path_tile = OMSOldPath.ConfCenterCityInterfaceAppPath + "Servers\\" + name + ".xml";
            CreateConfig(path_tile, info);
            WriteVectorConfig(path_tile, info);
        }
        //矢量 3
        /// <summary>
        /// 创建服务器节点
        /// </summary>
        private void CreateVectorServerConfig(string path, XmlDocument xml, string name, string Descr)
        {
            // Appends one Server element to the registry document loaded in SetVectorconfig. The
            // whole file is then replaced with that document, formatted by Utility.FormatXml.
            Utility.ToolSaveFile(path);
            XmlNode server = xml.CreateNode(XmlNodeType.Element, "Server", null);
            XmlElement elementserver = (XmlElement)server;
            elementserver.SetAttribute("xsi:type", "gis:_ServiceObj");
            string serviceType = "Vector";
            // ServiceName and ConfigFile are both lowercased: name "Roads" gives "roads" and
            // "roads.xml". DelService and the duplicate checks compare against this lowercase
            // form.
            CreateNode(xml, server, "gis:ServiceName", name.ToLower(), "xs:string");
            CreateNode(xml, server, "gis:Describe", Descr, "xs:string");
            CreateNode(xml, server, "gis:ServiceType", serviceType, "xs:string");
            CreateNode(xml, server, "gis:ConfigFile", name.ToLower() + ".xml", "xs:string");
            CreateNode(xml, server, "gis:Aux1", "", "xs:string");
            CreateNode(xml, server, "gis:Aux2", "", "xs:string");
            CreateNode(xml, server, "gis:Aux3", "", "xs:string");
            // Services is the unprefixed root that CreateNullServerconfig writes.
            XmlNode node = xml.SelectSingleNode("Services");
            node.AppendChild(server);
            System.IO.File.WriteAllText(path, Utility.FormatXml(xml.InnerXml));
        }
        /// <summary>
        /// Integer, small integer, double, single, date and blob types get matching config types.
        /// Geometry, OID, GlobalID, raster, GUID, XML, element id and any unknown name all become
        /// STR_TYPE.
        /// </summary>
        private string TransFieldType(string type)
        {
            switch (type)
            {
                case "civFieldTypeInteger":
                    return "LONG_TYPE";
                case "civFieldTypeSmallInteger":
                    return "SHORT_TYPE";
                case "civFieldTypeDouble":
                    return "DOUBLE_TYPE";
                case "civFieldTypeSingle":
                    return "FLOAT_TYPE";
                case "civFieldTypeString":
                    return "STR_TYPE";
                case "civFieldTypeDate":
                    return "DATE_TYPE";
                case "civFieldTypeGeometry":
                    return "STR_TYPE";
                case "civFieldTypeOID":
                    return "STR_TYPE";
                case "civFieldTypeBlob":
                    return "BLOB_TYPE";
                case "civFieldTypeGlobalID":
                    return "STR_TYPE";
                case "civFieldTypeRaster":
                    return "STR_TYPE";
                case "civFieldTypeGUID":
                    return "STR_TYPE";
                case "civFieldTypeXML":
                    return "STR_TYPE";
                case "civFieldTypeElemID":
                    return "STR_TYPE";
                default:
                    return "STR_TYPE";
            }
        }
        /// <summary>
        /// Multipoint collapses to Point, and Envelope and Circle collapse to Polygon; unknown
        /// names default to Point.
        /// </summary>
        private string TransGeoType(string type)
        {
            switch (type)
            {
                case "civGeometryPoint":
                    return "Point";
                case "civGeometryMultipoint":
                    return "Point";
                case "civGeometryPolyline":
                    return "Polyline";
                case "civGeometryPolygon":
                    return "Polygon";
                case "civGeometryEnvelope":
                    return "Polygon";
                case "civGeometryCircle":
                    return "Polygon";
                default:
                    return "Point";
            }
        }
        /// <summary>
        /// Adds units and extents only when the file has no gis:units element yet, so calling it
        /// again on the same file changes nothing.
        /// </summary>
        private void testWKIDconfig(string path, double xmin, double ymin, double xmax, double ymax)
        {    //检查并写testWKID配置文件
            XmlDocument doc = new XmlDocument();
            Utility.LoadEx(doc, path);
            XmlNodeList nl = doc.GetElementsByTagName("gis:units");
            if (nl == null || nl.Count < 1)
            {
                createUnits(path, xmin, ymin, xmax, ymax);
            }
        }

        /// <summary>
        /// Appends gis:WKID, gis:units, gis:initialExtent and gis:fullExtent to the MapServer root,
        /// in that order. WKID is fixed at 1, units at "meters", and both extents get the same
        /// bounds; for example, (0, 0, 100, 50) is written twice.
        /// </summary>
        private void createUnits(string path, double xmin, double ymin, double xmax, double ymax)
        {
            Utility.ToolSaveFile(path);
            XmlDocument doc = new XmlDocument();
            Utility.LoadEx(doc, path);

            XmlNode WKIDnode = doc.CreateNode(XmlNodeType.Element, "gis:WKID", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementWKIDnode = (XmlElement)WKIDnode;
            elementWKIDnode.SetAttribute("xsi:type", "xs:int");
            elementWKIDnode.InnerText = "1";

            XmlNode unitsnode = doc.CreateNode(XmlNodeType.Element, "gis:units", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementunitsnode = (XmlElement)unitsnode;
            elementunitsnode.SetAttribute("xsi:type", "gis:_MapUnit");
            elementunitsnode.InnerText = "meters";

            XmlNode initNode = doc.CreateNode(XmlNodeType.Element, "gis:initialExtent", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementInit = (XmlElement)initNode;
            elementInit.SetAttribute("xsi:type", "gis:_Envelop");
            CreateNode(doc, initNode, "gis:XMin", xmin.ToString(), "xs:double");
            CreateNode(doc, initNode, "gis:YMin", ymin.ToString(), "xs:double");
            CreateNode(doc, initNode, "gis:XMax", xmax.ToString(), "xs:double");
            CreateNode(doc, initNode, "gis:YMax", ymax.ToString(), "xs:double");
            CreateNode(doc, initNode, "gis:WKID", "1", "xs:int");

            XmlNode fullnode = doc.CreateNode(XmlNodeType.Element, "gis:fullExtent", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementfull = (XmlElement)fullnode;
            elementfull.SetAttribute("xsi:type", "gis:_Envelop");
            CreateNode(doc, fullnode, "gis:XMin", xmin.ToString(), "xs:double");
            CreateNode(doc, fullnode, "gis:YMin", ymin.ToString(), "xs:double");
            CreateNode(doc, fullnode, "gis:XMax", xmax.ToString(), "xs:double");
            CreateNode(doc, fullnode, "gis:YMax", ymax.ToString(), "xs:double");
            CreateNode(doc, fullnode, "gis:WKID", "1", "xs:int");


            XmlNode node = doc.SelectSingleNode("MapServer");
            node.AppendChild(WKIDnode);
            node.AppendChild(unitsnode);
            node.AppendChild(initNode);
            node.AppendChild(fullnode);
            doc.Save(path);


        }
        /// <summary>
        /// 发布新的 瓦片服务
        /// </summary>
        /// <param name="name">服务名称</param>
        /// <param name="servicetype">临时参数</param>
        private void SetTileConfig(string name, string servicetype)
        {
            // Registry handling is the same as in SetVectorconfig, but here the duplicate check
            // runs before the service is looked up and its files are written. The per-service file
            // and the Assembly link are regenerated on every call, while a Server entry is added
            // only for a name not yet registered.
            string path = OMSOldPath.ConfCenterCityInterfaceAppPath + "Servers\\" + "ServiceConfig.xml";
            if (!System.IO.File.Exists(path))
            {
                CreateNullServerconfig(path);
            }
            XmlDocument xmlserver = new XmlDocument();
            Utility.LoadEx(xmlserver, path);
            bool flag = false;
            XmlNodeList xmlnodelist = xmlserver.GetElementsByTagName("Server");
            foreach (XmlElement xmlnode in xmlnodelist)
            {
                if (name.ToLower() == xmlnode.GetElementsByTagName("gis:ServiceName")[0].InnerText.ToLower())
                {
                    flag = true;
                }
            }
            MapServiceInfo info = MemoryCacheK9.mapServerDictionary[name];
            CreateTileConfig(info, name, servicetype);
            // The description and servicetype go into the new Server entry; for an existing name
            // they are not updated.
            if (!flag) CreateTileServerConfig(path, xmlserver, name, info.description, servicetype);
        }
        //TITLE 1 创建配置文件
        private void CreateTileConfig(MapServiceInfo info, string name, string servicetype)
        {
            // The tile config file name is lowercased; for example, "Roads" becomes roads.xml
            // under Servers.
            string path_tile = OMSOldPath.ConfCenterCityInterfaceAppPath + "\\Servers\\" + name.ToLower() + ".xml";
            // Order matters: CreateConfig writes the bare root, WriteTileConfig loads and fills
            // it, and only then is Assembly.xml updated.
            CreateConfig(path_tile, info);
            WriteTileConfig(path_tile, info);
            CreateReflectionFile(name, servicetype);
        }


        /// <summary>
        /// 写入瓦片配置并保存至路径
        /// </summary>
        private void WriteTileConfig(string path_tile, MapServiceInfo info)
        {
            // Unlike the vector file, the top-level WKID and units come from info.spatialReference
            // and info.units. The WKID inside tileInfo and in both extents stays 1.
            Utility.ToolSaveFile(path_tile);
            XmlDocument xml = new XmlDocument();
            Utility.LoadEx(xml, path_tile);

            XmlNode WKIDnode = xml.CreateNode(XmlNodeType.Element, "gis:WKID", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementWKIDnode = (XmlElement)WKIDnode;
            elementWKIDnode.SetAttribute("xsi:type", "xs:int");
            elementWKIDnode.InnerText = info.spatialReference.wkid.ToString();

            XmlNode unitsnode = xml.CreateNode(XmlNodeType.Element, "gis:units", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementunitsnode = (XmlElement)unitsnode;
            elementunitsnode.SetAttribute("xsi:type", "gis:_MapUnit");
            elementunitsnode.InnerText = info.units;

            XmlNode tileInfonode = xml.CreateNode(XmlNodeType.Element, "gis:tileInfo", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementtileinfonode = (XmlElement)tileInfonode;
            elementtileinfonode.SetAttribute("xsi:type", "gis:_TileInfo");

            XmlNode DataSource = xml.CreateNode(XmlNodeType.Element, "gis:DataSource",
                                                "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementDataSource = (XmlElement)DataSource;
            elementDataSource.SetAttribute("xsi:type", "gis:_DataSource");
            // The tile format string is written twice: as the data source format and again as the
            // tileInfo image type.
            CreateNode(xml, DataSource, "gis:Format", info.tileInfo.format, "xs:string");
            CreateNode(xml, DataSource, "gis:ConnectType", "", "xs:string");
            CreateNode(xml, DataSource, "gis:DSN", info.GetGISServerIP(), "xs:string");
            CreateNode(xml, DataSource, "gis:GDB", "", "xs:string");
            CreateNode(xml, DataSource, "gis:LoginID", "", "xs:string");
            CreateNode(xml, DataSource, "gis:Psd", "", "xs:string");
            CreateNode(xml, DataSource, "gis:MapPath", "", "xs:string");
            CreateNode(xml, DataSource, "gis:Aux1", info.GetGISServerPort().ToString(), "xs:string");
            CreateNode(xml, DataSource, "gis:Aux2", info.mapName, "xs:string");
            CreateNode(xml, DataSource, "gis:Aux3", "", "xs:string");
            tileInfonode.AppendChild(DataSource);
            // Height is the tile row count and Width is the column count from info.tileInfo.
            CreateNode(xml, tileInfonode, "gis:Height", info.tileInfo.rows.ToString(), "xs:int");
            CreateNode(xml, tileInfonode, "gis:Width", info.tileInfo.cols.ToString(), "xs:int");
            CreateNode(xml, tileInfonode, "gis:DPI", info.tileInfo.dpi.ToString(), "xs:int");
            CreateNode(xml, tileInfonode, "gis:Format", info.tileInfo.format, "gis:_ImageType");
            // Compression quality is always written as 0.
            CreateNode(xml, tileInfonode, "gis:Compression_Quality", "0", "xs:double");
            CreateNode(xml, tileInfonode, "gis:OriginX", info.tileInfo.origin.x.ToString(), "xs:double");
            CreateNode(xml, tileInfonode, "gis:OriginY", info.tileInfo.origin.y.ToString(), "xs:double");
            XmlNode LODInfos = xml.CreateNode(XmlNodeType.Element, "gis:LODInfos",
                                              "http://Peldavia.MapGISCitySvr.Xsd");
            // Writes one gis:Lod per entry of info.tileInfo.lods, in list order, each with level,
            // scale and resolution. An empty list leaves gis:LODInfos without children.
            for (int i = 0; i < info.tileInfo.lods.Count; i++)
            {
                XmlNode LODInfo = xml.CreateNode(XmlNodeType.Element, "gis:Lod",
                                                 "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement elementLODInfo = (XmlElement)LODInfo;
                elementLODInfo.SetAttribute("xsi:type", "gis:_LODInfo");
                CreateNode(xml, LODInfo, "gis:LevelID", info.tileInfo.lods[i].level.ToString(), "xs:int");
                CreateNode(xml, LODInfo, "gis:Scale", info.tileInfo.lods[i].scale.ToString(), "xs:double");
                CreateNode(xml, LODInfo, "gis:Resolution", info.tileInfo.lods[i].resolution.ToString(),
                           "xs:double");
                LODInfos.AppendChild(LODInfo);
            }
            tileInfonode.AppendChild(LODInfos);

            CreateNode(xml, tileInfonode, "gis:WKID", "1", "xs:int");
            XmlNode initNode = xml.CreateNode(XmlNodeType.Element, "gis:initialExtent", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementInit = (XmlElement)initNode;
            elementInit.SetAttribute("xsi:type", "gis:_Envelop");
            CreateNode(xml, initNode, "gis:XMin", info.initialExtent.xmin.ToString(), "xs:double");
            CreateNode(xml, initNode, "gis:YMin", info.initialExtent.ymin.ToString(), "xs:double");
            CreateNode(xml, initNode, "gis:XMax", info.initialExtent.xmax.ToString(), "xs:double");
            CreateNode(xml, initNode, "gis:YMax", info.initialExtent.ymax.ToString(), "xs:double");
            CreateNode(xml, initNode, "gis:WKID", "1", "xs:int");

            XmlNode fullnode = xml.CreateNode(XmlNodeType.Element, "gis:fullExtent", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementfull = (XmlElement)fullnode;
            elementfull.SetAttribute("xsi:type", "gis:_Envelop");
            CreateNode(xml, fullnode, "gis:XMin", info.fullExtent.xmin.ToString(), "xs:double");
            CreateNode(xml, fullnode, "gis:YMin", info.fullExtent.ymin.ToString(), "xs:double");
            CreateNode(xml, fullnode, "gis:XMax", info.fullExtent.xmax.ToString(), "xs:double");
            CreateNode(xml, fullnode, "gis:YMax", info.fullExtent.ymax.ToString(), "xs:double");
            CreateNode(xml, fullnode, "gis:WKID", "1", "xs:int");

            // Children go onto the MapServer root in a fixed order: WKID, units, tileInfo,
            // initialExtent, fullExtent.
            XmlNode node = xml.SelectSingleNode("MapServer");
            node.AppendChild(WKIDnode);
            node.AppendChild(unitsnode);
            node.AppendChild(tileInfonode);
            node.AppendChild(initNode);
            node.AppendChild(fullnode);
            xml.Save(path_tile);
        }
        /// <summary>
        /// //TITLE 2 修改Assembly.XML
        /// </summary>
        private void CreateReflectionFile(string serverName, string servicetype)
        {
            string path = OMSOldPath.ConfCenterCityInterfaceAppPath + "\\Assembly\\Peldavia_MapGISCitySvr_Tile\\Assembly.xml";

            // When the tile Assembly.xml is missing, nothing is written; the absence is only
            // logged under E-1.
            if (System.IO.File.Exists(path))
            {
                string type = "";
                // "Tile" maps to a fixed assembly item identifier and "DynamicTile" maps to
                // itself. The match is case-sensitive, and every other value, "OnlineTile"
                // included, leaves type empty.
                if (servicetype == "Tile") type = "DorvaNia"; else if (servicetype == "DynamicTile") type = "DynamicTile";
                XmlDocument docurment = new XmlDocument();
                Utility.LoadEx(docurment, path);
                XmlNodeList nl = docurment.GetElementsByTagName("LinkGroup");
                // With no LinkGroup in the file yet, the new node is simply added. Otherwise any
                // group already holding this service name is removed first, so the file keeps at
                // most one LinkGroup per service.
                if (nl == null || nl.Count < 1)
                {
                    CreateReflectionNode(path, serverName, type);
                }
                else
                {
                    //判断节点是否存在
                    foreach (XmlElement element in nl)
                    {
                        // Names are compared lowercased. DeleteNodeWithAttribute reloads the file
                        // from disk, removes the first matching group and saves.
                        if (serverName.ToLower() == element.GetAttribute("ServiceName").ToLower())
                        {
                            DeleteNodeWithAttribute(path, "LinkGroup", serverName);
                        }
                    }
                    // The new group is added after any removal, again from a fresh load of the
                    // file.
                    CreateReflectionNode(path, serverName, type);
                }
            }
            else
            {
                ErrorLoger.WriteLog("E-1", "文件不存在：" + path);
            }
        }

        /// <summary>
        /// 创建反射节点
        /// </summary>
        private void CreateReflectionNode(string path, string serverName, string type)
        {
            // The LinkGroup is created with an empty namespace, and ServiceName is set first;
            // DelService depends on that when it reads FirstAttribute. Its single LinkItem names
            // the assembly group "Tile" and the item chosen in CreateReflectionFile.
            Utility.ToolSaveFile(path);
            XmlDocument xml = new XmlDocument();
            Utility.LoadEx(xml, path);

            XmlNode Linkgroup = xml.CreateNode(XmlNodeType.Element, "LinkGroup", "");
            XmlElement elementLinkgroup = (XmlElement)Linkgroup;
            elementLinkgroup.SetAttribute("ServiceName", serverName.ToLower());
            elementLinkgroup.SetAttribute("xsi:type", "gis:_LinkGroup");


            XmlNode LinkItem = xml.CreateNode(XmlNodeType.Element, "gis:LinkItem",
                                              "http://Peldavia.MapGISCitySvr.Xsd");

            XmlElement elementLinkItem = (XmlElement)LinkItem;
            elementLinkItem.SetAttribute("xsi:type", "gis:_LinkItem");
            CreateNode(xml, LinkItem, "gis:AssemblyGroup", "Tile", "xs:string");
            CreateNode(xml, LinkItem, "gis:AssemblyItem", type, "xs:string");
            Linkgroup.AppendChild(LinkItem);
            XmlNode node = xml.SelectSingleNode("Assembly");
            node.AppendChild(Linkgroup);
            xml.Save(path);
        }
        /// <summary>
        /// //TITLE 3 创建服务器节点
        /// </summary>
        private void CreateTileServerConfig(string path, XmlDocument xml, string name, string Desc, string servicetype)
        {
            // Works like CreateVectorServerConfig, except that ServiceType comes from servicetype
            // and is written after ConfigFile.
            Utility.ToolSaveFile(path);
            XmlNode server = xml.CreateNode(XmlNodeType.Element, "Server", null);
            XmlElement elementserver = (XmlElement)server;
            elementserver.SetAttribute("xsi:type", "gis:_ServiceObj");
            CreateNode(xml, server, "gis:ServiceName", name.ToLower(), "xs:string");
            CreateNode(xml, server, "gis:Describe", Desc, "xs:string");
            CreateNode(xml, server, "gis:ConfigFile", name.ToLower() + ".xml", "xs:string");
            CreateNode(xml, server, "gis:ServiceType", servicetype, "xs:string");
            CreateNode(xml, server, "gis:Aux1", "", "xs:string");
            CreateNode(xml, server, "gis:Aux2", "", "xs:string");
            CreateNode(xml, server, "gis:Aux3", "", "xs:string");
            XmlNode node = xml.SelectSingleNode("Services");
            node.AppendChild(server);
            System.IO.File.WriteAllText(path, Utility.FormatXml(xml.InnerXml));
        }

        private void CreateNullServerconfig(string path_serverconfig)
        {
            // Creates or overwrites the file with an indented UTF-8 declaration and an empty
            // Services root. The namespaces are written as plain attributes, so the root itself
            // carries no namespace and is found by its bare name.
            XmlTextWriter xmlwriter = new XmlTextWriter(path_serverconfig, System.Text.Encoding.UTF8);
            xmlwriter.Formatting = System.Xml.Formatting.Indented;
            xmlwriter.WriteStartDocument();
            xmlwriter.WriteStartElement("Services");
            xmlwriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmlwriter.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            xmlwriter.WriteAttributeString("xmlns:gis", "http://Peldavia.MapGISCitySvr.Xsd");
            xmlwriter.WriteAttributeString("xsi:schemaLocation",
                                           "http://Peldavia.MapGISCitySvr.Xsd ServiceTemplateTemplate.xsd");
            xmlwriter.WriteEndElement();
            xmlwriter.Flush();
            xmlwriter.Close();
        }
        /// <summary>
        /// 根据info创建空的servers配置文件
        /// </summary>
        private void CreateConfig(string path_tile, MapServiceInfo info)
        {
            XmlTextWriter xmlwriter = new XmlTextWriter(path_tile, System.Text.Encoding.UTF8);
            xmlwriter.Formatting = System.Xml.Formatting.Indented;

            xmlwriter.WriteStartDocument();
            xmlwriter.WriteStartElement("MapServer");
            xmlwriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmlwriter.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            xmlwriter.WriteAttributeString("xmlns:gis", "http://Peldavia.MapGISCitySvr.Xsd");
            xmlwriter.WriteAttributeString("xsi:schemaLocation",
                                           "http://Peldavia.MapGISCitySvr.Xsd MapServerTemplate.xsd");
            xmlwriter.WriteAttributeString("mapName", "MapServer");
            xmlwriter.WriteAttributeString("description", info.description);
            xmlwriter.WriteAttributeString("copyrightText", "示例科技有限公司");
            xmlwriter.WriteEndElement();

            xmlwriter.Flush();
            xmlwriter.Close();
        }
        /// <summary>
        /// Shared helper for every leaf element. It creates the element in the gis namespace, sets
        /// its type attribute in the XML Schema instance namespace, stores value as text and
        /// appends it to parentnode. An empty value gives an empty element.
        /// </summary>
        public void CreateNode(XmlDocument xmldoc, XmlNode parentnode, string name, string value, string type)
        {
            XmlNode childnode = xmldoc.CreateNode(XmlNodeType.Element, name, "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement elementchildnode = (XmlElement)childnode;
            elementchildnode.SetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance", type);
            childnode.InnerText = value;
            parentnode.AppendChild(childnode);
        }
        /// <summary>
        /// Placeholder for a layer with no fields: a single OID field with ID 0, SHORT_TYPE and
        /// Mask false. It has fewer children than a regular field.
        /// </summary>
        private XmlNode CreateLayerField(XmlDocument xml_ConfigFile)
        {
            XmlNode field = xml_ConfigFile.CreateNode(XmlNodeType.Element, "gis:Field",
                                                      "http://Peldavia.MapGISCitySvr.Xsd");

            XmlElement elementField = (XmlElement)field;
            elementField.SetAttribute("xsi:type", "gis:_Field");
            elementField.SetAttribute("ID", "0");

            CreateNode(xml_ConfigFile, field, "gis:Name", "OID", "xs:string");
            CreateNode(xml_ConfigFile, field, "gis:Type", "SHORT_TYPE", "gis:_FieldType");
            CreateNode(xml_ConfigFile, field, "gis:Alias", "OID", "xs:string");
            CreateNode(xml_ConfigFile, field, "gis:Mask", "false", "xs:boolean");
            return field;
        }

        /// <summary>
        /// 移除匹配的节点
        /// </summary>
        private bool DeleteNodeWithAttribute(string path, string node, string attributeName)
        {
            // Removes only the first element named node whose ServiceName matches attributeName
            // case-insensitively. It saves right away and leaves the loop, because the removal
            // changes the live node list. Returns false only if removal or saving throws; finding
            // no match also returns true.
            Utility.ToolSaveFile(path);
            XmlDocument doc = new XmlDocument();
            Utility.LoadEx(doc, path);
            XmlNodeList nl = doc.GetElementsByTagName(node);
            foreach (XmlElement element in nl)
            {
                if (attributeName.ToLower() == element.GetAttribute("ServiceName").ToLower())
                {
                    try
                    {
                        element.ParentNode.RemoveChild(element);
                        doc.Save(path);
                        break;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Inverse of TransFieldType for the seven types it writes; anything else becomes
        /// civFieldTypeString. The round trip loses detail: civFieldTypeOID becomes STR_TYPE and
        /// comes back as civFieldTypeString.
        /// </summary>
        private string TransFieldTypeReverse(string type)
        {
            switch (type)
            {
                case "LONG_TYPE":
                    return "civFieldTypeInteger";
                case "SHORT_TYPE":
                    return "civFieldTypeSmallInteger";
                case "DOUBLE_TYPE":
                    return "civFieldTypeDouble";
                case "FLOAT_TYPE":
                    return "civFieldTypeSingle";
                case "STR_TYPE":
                    return "civFieldTypeString";
                case "DATE_TYPE":
                    return "civFieldTypeDate";
                case "BLOB_TYPE":
                    return "civFieldTypeBlob";
                default:
                    return "civFieldTypeString";
            }
        }
        /// <summary>
        /// Polygon maps back to civGeometryEnvelope, so civGeometryPolygon, civGeometryEnvelope and
        /// civGeometryCircle all return as civGeometryEnvelope, and civGeometryMultipoint returns
        /// as civGeometryPoint.
        /// </summary>
        private string TransGeoTypeReverse(string type)
        {
            switch (type)
            {
                case "Point":
                    return "civGeometryPoint";
                case "Polyline":
                    return "civGeometryPolyline";
                case "Polygon":
                    return "civGeometryEnvelope";
                default:
                    return "civGeometryPoint";
            }
        }
    }
}
