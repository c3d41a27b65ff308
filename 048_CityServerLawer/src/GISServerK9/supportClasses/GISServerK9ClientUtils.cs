/*
 * Turns GIS server query results (DataTables, XML node lists, coordinate strings and binary line
 * records) into Feature, Field and Geometry objects, and looks up map service metadata held in
 * MemoryCacheK9.mapServerDictionary. In DataTable2FeatureSet, the layer ID and geometry type of
 * the first row select a layer through GetMapServiceInfoByName. Each row then goes through
 * DataTable2Features, which calls XYPoints2Geometry for the shape and DataRow2Dictionary for the
 * attributes, keyed by the layer's field list. Field type strings such as "civFieldTypeDouble"
 * pick the parse used for each value. Most converters catch exceptions per row or per field, so
 * bad data drops that row, shape or key instead of failing the whole call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.DataTypes;
using System.Data;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    /// <summary>
    /// Static helpers with no fields of their own. The only shared state they touch is the service
    /// cache read through GetMapServiceInfoByName, whose returned objects it also modifies.
    /// </summary>
    public class GISServerK9ClientUtils
    {
        #region 图片处理

        /// <summary>
        /// 将png格式的二进制流处理为背景透明的二进制流
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static byte[] PNG_MakTransparent(byte[] buffer)
        {
            byte[] result = null;
            // The Bitmap is built over ms, and GDI+ needs its source stream open for the bitmap's
            // whole life, so the streams are nested and ms is disposed last.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer))
            {
                using (System.Drawing.Bitmap image =
                    new System.Drawing.Bitmap(ms))
                {
                    // Only pixels exactly equal to Color.White become transparent. Near-white
                    // anti-aliased edges keep their colour and stay opaque.
                    image.MakeTransparent(System.Drawing.Color.White);

                    using (System.IO.MemoryStream mstream = new System.IO.MemoryStream())
                    {
                        //将图片以指定的格式存入缓存内存流对象
                        image.Save(mstream, System.Drawing.Imaging.ImageFormat.Png);
                        //创建一个字节数组，并将  MemoryStream对象的内容写入此字节数组
                        result = mstream.ToArray();
                        mstream.Flush();
                    }
                }
            }
            return result;
        }
        #endregion

        #region GIS数据处理

        /// <summary>
        /// 转化表要素（DataTable to Features）
        /// </summary>
        /// <param name="table"></param>
        /// <param name="fields"></param>
        /// <param name="geometryType"></param>
        public static List<Feature> DataTable2Features(DataTable table, List<Field> fields, string geometryType)
        {
            // A null table gives null, not an empty list. A table with no rows gives an empty
            // list.
            if (table == null) { return null; }

            List<Feature> result = new List<Feature>();

            foreach (DataRow row in table.Rows)
            {
                Feature fea = new Feature();
                try
                {
                    //geometry
                    try
                    {
                        // A missing "xyPoints" column throws here and is caught by the inner
                        // catch, so the feature is still added, just without a geometry assigned.
                        // XYPoints2Geometry itself returns null on bad coordinates.
                        fea.geometry = XYPoints2Geometry(row["xyPoints"].ToString(), geometryType);
                    }
                    catch { }

                    //attribute
                    fea.attributes = DataRow2Dictionary(row, fields);

                    //没有渲染
                    fea.symbol = null;

                    // The outer catch drops the whole row if building its attributes or adding it
                    // throws. Geometry failures never reach it because of the inner catch.
                    result.Add(fea);
                }
                catch { }
            }
            return result;
        }

        public static List<Feature> DataTable2Features(DataTable table, List<Field> fields)
        {
            // Attribute-only conversion: with returnGeometry false, every feature gets a null
            // geometry.
            return DataTable2Features(table, fields, false);
        }

        public static List<Feature> DataTable2Features(DataTable table, List<Field> fields, bool returnGeometry)
        {
            if (table == null) { return null; }

            List<Feature> result = new List<Feature>();
            foreach (DataRow row in table.Rows)
            {
                Feature fea = new Feature();
                try
                {
                    //geometry
                    if (!returnGeometry)
                    {
                        fea.geometry = null;
                    }
                    else
                    {
                        // Unlike the overload that takes a fixed type string, the geometry type
                        // here is read per row. A missing "GeomType" or "xyPoints" column throws
                        // into the outer catch and drops the row entirely.
                        string geomType = row["GeomType"].ToString();
                        // Maps the Chinese type labels to civ geometry names: "点" to point, "线" to
                        // polyline, "区" or "面" to polygon. Any other value passes through
                        // unchanged, and XYPoints2Geometry returns null for types it doesn't know.
                        if (geomType == "点")
                        {
                            geomType = "civGeometryPoint";
                        }
                        else if (geomType == "线")
                        {
                            geomType = "civGeometryPolyline";
                        }
                        else if (geomType == "区" || geomType == "面")
                        {
                            geomType = "civGeometryPolygon";
                        }
                        fea.geometry = XYPoints2Geometry(row["xyPoints"].ToString(), geomType);
                    }

                    //attribute
                    fea.attributes = DataRow2Dictionary(row, fields);

                    //没有渲染
                    fea.symbol = null;
                    result.Add(fea);
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// 转化表结构（DataTable to Fields）
        /// </summary>
        /// <param name="Columns"></param>
        /// <returns></returns>
        public static List<Field> DataTableColumns2Fields(DataColumnCollection Columns)
        {
            // Each column becomes a string-typed field whose name and alias are both the column
            // name. Example: columns OID, Name and xyPoints give OID (hidden, type OID), Name
            // (visible, string) and xyPoints (hidden, string).
            List<Field> result = new List<Field>();
            foreach (DataColumn col in Columns)
            {
                Field f = new Field();
                f.alias = f.name = col.ColumnName;
                f.type = "civFieldTypeString";
                if (f.name == "OID")
                {
                    f.visible = false;
                    f.type = "civFieldTypeOID";
                }
                else if (f.name == "LayerID" || f.name == "GUID" || 
                    f.name == "xyPoints" || f.name == "GeomType" || f.name == "ElemID")
                {
                    f.visible = false;
                }
                else
                {
                    f.visible = true;
                }
                result.Add(f);
            }
            return result;
        }

        /// <summary>
        /// datatable转featureSet
        /// </summary>
        /// <param name="table"></param>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        public static FeatureSet DataTable2FeatureSet(DataTable table, string mapServerName)
        {
            FeatureSet result = new FeatureSet();
            // A null table gives null. A table with no rows gives a new FeatureSet with none of
            // its members set.
            if (table == null) { return null; }
            if (table.Rows.Count > 0)
            {
                // Layer and geometry type come from row 0 only and are applied to every row, so
                // the table is expected to hold a single layer.
                DataRow row_test = table.Rows[0];

                string layerID = row_test["LayerID"].ToString();

                string geomType = row_test["GeomType"].ToString();
                if (geomType == "点")
                {
                    geomType = "civGeometryPoint";
                }
                else if (geomType == "线")
                {
                    geomType = "civGeometryPolyline";
                }
                else if (geomType == "区" || geomType == "面")
                {
                    geomType = "civGeometryPolygon";
                }

                //通过本地内存取
                MapServiceInfo mapServInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                // Exceptions are not caught here. A non-numeric LayerID makes int.Parse throw, and
                // an unknown service name makes GetMapServiceInfoByName throw; both reach the
                // caller.
                LayerDetails ld = mapServInfo.GetLayerDetails(int.Parse(layerID));

                // 给别名开内存字典
                result.fieldAliases = new Dictionary<string, string>();
                foreach (Field f in ld.fields)
                {
                    // Dictionary.Add throws ArgumentException if the layer lists the same field
                    // name twice.
                    result.fieldAliases.Add(f.name, f.alias);
                }

                result.layerId = ld.id;
                result.layerName = ld.name;
                result.fields = ld.fields;
                result.displayFieldName = ld.displayField;
                // The spatial reference wkid is fixed at 4526, the same value XYPoints2Geometry
                // and GetMapServiceInfoByName write.
                result.spatialReference = new SpatialReference()
                {
                    wkid = 4526
                };
                result.geometryType = ld.geometryType;
                // Features are built from the layer's field list, not the table's columns.
                // DataRow2Dictionary finds each value by field name first, then by alias, and
                // leaves out fields matching neither column.
                result.features = DataTable2Features(table, ld.fields, geomType);
                result.relationships = ld.relationships;
                result.hasMediaFile = ld.hasMediaFile;
            }
            return result;
        }

        /// <summary>
        /// XML节点集合ToDataTable(XmlNodeList to DataTable)
        /// 专门用于解决SOAP返回的XmlNodeList
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        public static DataTable XmlNodeList2DataTable(System.Xml.XmlNodeList nodeList)
        {
            // Every node's OuterXml is concatenated under one synthetic <root> element so the
            // DataSet can infer a schema from all the nodes together.
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>";
            xml += "<root>";
            foreach (System.Xml.XmlNode node in nodeList)
            {
                xml += node.OuterXml;
            }
            xml += "</root>";
            DataSet ds = new DataSet();
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(xml,
                System.Xml.XmlNodeType.Element, null);
            ds.ReadXml(reader, XmlReadMode.InferSchema);
            // Only the first inferred table is returned. Any further tables inferred from nested
            // elements are dropped, and null is returned if nothing was inferred.
            if (ds.Tables.Count > 0)
            {
                return ds.Tables[0];
            }
            return null;
        }

        /// <summary>
        /// xyPoints转geometry
        /// </summary>
        /// <param name="xyPoints"></param>
        /// <param name="geometryType"></param>
        /// <returns></returns>
        public static Geometry XYPoints2Geometry(string xyPoints, string geometryType)
        {
            // Expected format: parts separated by '|', each a flat comma list x,y,x,y,... Example:
            // polyline "1,2,3,4|5,6,7,8" gives two paths, [[1,2],[3,4]] and [[5,6],[7,8]]. For a
            // point, only the first pair of the first part is read.
            Geometry result = null;
            try
            {
                // A null xyPoints throws here and the catch below turns it into a null result.
                string[] pntArrs = xyPoints.Split('|');
                string[] xys;


                //图层ID;几何要素类型;xyPoints是一组由顺序点形成的XY坐标组合

                if (geometryType == "civGeometryPoint")
                {
                    xys = pntArrs[0].Split(',');

                    MapPoint gp3 = new MapPoint();
                    gp3.spatialReference = new SpatialReference()
                    {
                        wkid = 4526
                    };
                    // double.Parse uses the current culture, so the decimal separator in the
                    // coordinate text has to match it.
                    gp3.x = double.Parse(xys[0]);
                    gp3.y = double.Parse(xys[1]);

                    result = gp3;
                }
                else if (geometryType == "civGeometryPolyline")
                {
                    Polyline pl = new Polyline();
                    pl.spatialReference = new SpatialReference()
                    {
                        wkid = 4526
                    };
                    pl.paths = new List<List<List<double>>>();

                    foreach (string pntArr in pntArrs)
                    {
                        //esri数组格式
                        List<List<double>> pntArrList = new List<List<double>>();

                        //CityServer数组格式
                        xys = pntArr.Split(',');

                        for (int i = 0; i < xys.Length; i++)
                        {
                            List<double> pntXY = new List<double>();
                            pntXY.Add(double.Parse(xys[i]));
                            // ++i consumes the Y value, and the loop's i++ then moves to the next
                            // pair. An odd number of values indexes past the array and throws.
                            pntXY.Add(double.Parse(xys[++i]));
                            pntArrList.Add(pntXY);
                        }
                        pl.paths.Add(pntArrList);
                    }
                    result = pl;
                }
                else if (geometryType == "civGeometryPolygon")
                {
                    Polygon pg = new Polygon();

                    pg.spatialReference = new SpatialReference()
                    {
                        wkid = 4526
                    };
                    pg.rings = new List<List<List<double>>>();

                    foreach (string pntArr in pntArrs)
                    {
                        //esri数组格式
                        List<List<double>> pntArrList = new List<List<double>>();

                        //CityServer数组格式
                        xys = pntArr.Split(',');

                        // Rings are parsed the same way as polyline paths, one ring per '|' part,
                        // with no check that a ring is closed.
                        for (int i = 0; i < xys.Length; i++)
                        {
                            List<double> pntXY = new List<double>();
                            pntXY.Add(double.Parse(xys[i]));
                            pntXY.Add(double.Parse(xys[++i]));
                            pntArrList.Add(pntXY);
                        }
                        pg.rings.Add(pntArrList);
                    }
                    result = pg;
                }

            }
            catch { }
            // result is assigned only after a branch finishes. Any parse error, or a type other
            // than point, polyline or polygon, therefore yields null rather than a partial shape.
            return result;
        }

        /// <summary>
        /// 转化DataRow为dictionary对象(DataRow to Dictionary)
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fields"></param>
        public static Dictionary<string, object> DataRow2Dictionary(DataRow row, List<Field> fields)
        {
            // Returns null when row or fields is null. Each field is converted inside its own try,
            // so one bad value leaves out only that key.
            if (row == null || fields == null) { return null; }

            Dictionary<string, object> dict = new Dictionary<string, object>();
            foreach (Field f in fields)
            {
                try
                {
                    switch (f.type)
                    {
                        case "civFieldTypeDate":
                        case "civFieldTypeOraDate":
                        case "civFieldTypeGUID":
                        case "civFieldTypeString":
                            // The column is looked up by field name, then by alias. If neither
                            // exists, row[f.alias] throws, the catch swallows it, and the field
                            // has no key in the result.
                            string strStr = row.Table.Columns.Contains(f.name) ? row[f.name].ToString() : row[f.alias].ToString();
                            // Turns the placeholder tokens back into "$", "&" and "!". The default
                            // branch does the same; Xml2Dictionary does not.
                            strStr = strStr.Replace("华丽的美元符号替换符", "$");
                            strStr = strStr.Replace("华丽的邮件符号替换符", "&");
                            strStr = strStr.Replace("华丽的邮惊叹号替换符", "!");
                            // A duplicate field name makes Add throw. The catch drops that second
                            // field and keeps the first value.
                            dict.Add(f.name, strStr);
                            break;
                        case "civFieldTypeDouble":
                            // A DBNull or empty cell becomes "" via ToString, double.Parse throws,
                            // and the key is left out rather than stored as null.
                            dict.Add(f.name, double.Parse(row.Table.Columns.Contains(f.name) ? row[f.name].ToString() : row[f.alias].ToString()));
                            break;
                        case "civFieldTypeElemID":
                        case "civFieldTypeOID":
                        case "civFieldTypeGlobalID":
                        case "civFieldTypeInteger":
                        case "civFieldTypeSingle":
                        case "civFieldTypeSmallInteger":
                            // Every listed type, including Single, goes through int.Parse. A value
                            // such as "1.5" throws and its key is left out.
                            dict.Add(f.name, int.Parse(row.Table.Columns.Contains(f.name) ? row[f.name].ToString() : row[f.alias].ToString()));
                            break;
                        default:
                            string str = row.Table.Columns.Contains(f.name) ? row[f.name].ToString() : row[f.alias].ToString();
                            str = str.Replace("华丽的美元符号替换符", "$");
                            str = str.Replace("华丽的邮件符号替换符", "&");
                            str = str.Replace("华丽的邮惊叹号替换符", "!");
                            dict.Add(f.name, str);
                            break;
                    }
                }
                catch { }
            }
            return dict;
        }

        /// <summary>
        /// 转化Xml为dictionary对象(Xml to Dictionary)
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="fields"></param>
        public static Dictionary<string, object> Xml2Dictionary(System.Xml.XmlNode xmlNode, List<Field> fields)
        {
            // Values come from the child node named by the field's alias, but the key is the
            // field's name. A missing child makes SelectSingleNode return null, and the
            // NullReferenceException that follows is caught, leaving the key out.
            if (xmlNode == null) { return null; }

            Dictionary<string, object> dict = new Dictionary<string, object>();
            foreach (Field f in fields)
            {
                try
                {
                    switch (f.type)
                    {
                        case "civFieldTypeDate":
                        case "civFieldTypeOraDate":
                        case "civFieldTypeGUID":
                        case "civFieldTypeString":
                            dict.Add(f.name, xmlNode.SelectSingleNode(f.alias).InnerText);
                            break;
                        case "civFieldTypeDouble":
                            dict.Add(f.name, double.Parse(xmlNode.SelectSingleNode(f.alias).InnerText));
                            break;
                        case "civFieldTypeElemID":
                        case "civFieldTypeOID":
                        case "civFieldTypeGlobalID":
                        case "civFieldTypeInteger":
                        case "civFieldTypeSingle":
                        case "civFieldTypeSmallInteger":
                            dict.Add(f.name, int.Parse(xmlNode.SelectSingleNode(f.alias).InnerText));
                            break;
                        default:
                            dict.Add(f.name, xmlNode.SelectSingleNode(f.alias).InnerText);
                            break;
                    }
                }
                catch { }
            }
            return dict;
        }

        /// <summary>
        /// 从数据服务中获取图层名
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="layerId"></param>
        /// <returns></returns>
        public static string GetLayerNameById(string serverName, int layerId)
        {
            // GetMapServiceInfoByName throws for an unknown server rather than returning null.
            // Null comes back only when the cached entry is null or no layer has this id.
            MapServiceInfo mapService = GetMapServiceInfoByName(serverName);

            if (mapService != null)
            {
                LayerInfo layeInfo = mapService.layers.Find(l => l.id == layerId);

                if (layeInfo != null)
                { return layeInfo.name; }
            }
            return null;
        }

        /// <summary>
        /// 从数据服务中获取地图名
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static string GetMapNameFromServer(string serverName)
        {
            // An unknown server name throws inside GetMapServiceInfoByName. Null is returned only
            // for a null cache entry.
            MapServiceInfo mapService = GetMapServiceInfoByName(serverName);
            if (mapService != null)
            {
                return mapService.mapName;
            }
            return null;
        }

        /// <summary>
        /// 按字段类型解析字段值，失败时返回null
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public static object ParseFieldValue(string value, string fieldType)
        {
            // Returns null when parsing fails. Example: "abc" with civFieldTypeInteger gives null,
            // and "3" gives the boxed int 3.
            object result = null;
            try
            {
                switch (fieldType)
                {
                    case "civFieldTypeDouble":
                        result = double.Parse(value);
                        break;
                    // OID and ElemID are not listed here, unlike in DataRow2Dictionary, so their
                    // values come back as strings through the default case.
                    case "civFieldTypeGlobalID":
                    case "civFieldTypeInteger":
                    case "civFieldTypeSingle":
                    case "civFieldTypeSmallInteger":
                        result = int.Parse(value);
                        break;
                    default:
                        result = value;
                        break;
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// 通过数据服务名获取数据服务
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static MapServiceInfo GetMapServiceInfoByName(string serverName)
        {
            // Reads the shared in-memory cache. A name that isn't present throws instead of
            // returning null, and callers such as GetLayerNameById rely on that.
            if (MemoryCacheK9.mapServerDictionary.ContainsKey(serverName))
            {
                MapServiceInfo mapService = MemoryCacheK9.mapServerDictionary[serverName];
                // These assignments change the cached MapServiceInfo itself, not a copy. Every
                // holder of that instance therefore sees wkid 4526, and the writes repeat on each
                // lookup.
                if (mapService != null && mapService.spatialReference != null)
                    mapService.spatialReference.wkid = 4526;
                if (mapService != null && mapService.fullExtent != null && mapService.fullExtent.spatialReference != null)
                    mapService.fullExtent.spatialReference.wkid = 4526;
                if (mapService != null && mapService.initialExtent != null && mapService.initialExtent.spatialReference != null)
                    mapService.initialExtent.spatialReference.wkid = 4526;
                if (mapService != null && mapService.tileInfo != null && mapService.tileInfo.spatialReference != null)
                    mapService.tileInfo.spatialReference.wkid = 4526;

                //20170224 bugfix, service.MapServiceInfo.currentVersion was null but required double type
                if(mapService!=null)
                    mapService.currentVersion = 10.3;

                return mapService;
            }
            else
            {
                throw new Exception("数据服务不存在：" + serverName);
            }
        }

        /// <summary>
        /// 获取数据服务中的图层信息
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static List<LayerInfo> GetLayerInfoFromServer(string serverName)
        {
            MapServiceInfo mapService = GetMapServiceInfoByName(serverName);
            return mapService.layers;
        }

        /// <summary>
        /// 获取GIS服务器IP(从数据服务中）
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static string GetGISServerIPFromServer(string serverName)
        {
            MapServiceInfo mapService = GetMapServiceInfoByName(serverName);
            if (mapService != null)
            {
                return mapService.GetGISServerIP();
            }
            return null;
        }

        /// <summary>
        /// 获取GIS服务器端口(从数据服务中）
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static int GetGISServerPortFromServer(string serverName)
        {
            MapServiceInfo mapService = GetMapServiceInfoByName(serverName);
            if (mapService != null)
            {
                return mapService.GetGISServerPort();
            }
            // Returns -9999 when the cached entry is null. An unknown name has already thrown in
            // GetMapServiceInfoByName.
            return -9999;
        }

        /// <summary>
        /// 获取空白图片
        /// </summary>
        /// <returns></returns>
        public static System.IO.Stream BlankImg()
        {
            string blankImgStr = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAANSURBVBhXY/j//z8DAAj8Av6IXwbgAAAAAElFTkSuQmCC";
            byte[] itemB = Convert.FromBase64String(blankImgStr);
            // The stream starts at position 0 over the decoded bytes. The caller owns it and
            // should dispose it.
            var blankImg = new System.IO.MemoryStream(itemB);
            blankImg.Flush();
            return blankImg;
        }

        /// <summary>
        /// 将几何类型转化为QueryType
        /// </summary>
        /// <param name="geometryType"></param>
        /// <returns></returns>
        public static int GeometryType2QueryType(string geometryType)
        {
            // Codes: envelope 1, circle 2, polygon 4, point 8, and 0 for anything else, including
            // polyline and multipoint. GetQueryTypeFromGeometry returns 0 for a point instead of
            // 8.
            int queryType = 0;
            switch (geometryType)
            {
                case "civGeometryEnvelope":
                case "esriGeometryEnvelope":
                    queryType = 1;
                    break;
                case "civGeometryPoint":
                case "esriGeometryPoint":
                    queryType = 8;
                    break;
                case "civGeometryPolygon":
                case "esriGeometryPolygon":
                    queryType = 4;
                    break;
                case "civGeometryCircle":
                    queryType = 2;
                    break;
            }
            return queryType;
        }

        /// <summary>
        /// 获取geometry
        /// </summary>
        /// <param name="json"></param>
        /// <param name="geometryType"></param>
        /// <returns></returns>
        public static Geometry GetGeometryFromJSON(string json, string geometryType)
        {
            // Accepts both the civ and the esri spelling of each type. Returns null for an
            // unlisted type without looking at the JSON.
            Geometry geometry = null;
            switch (geometryType)
            {
                case "civGeometryPoint":
                case "esriGeometryPoint":
                    geometry = MapPoint.fromJSON(json);
                    break;
                case "civGeometryMultipoint":
                case "esriGemetryMultipoint":
                    geometry = Multipoint.fromJSON(json);
                    break;
                case "civGeometryPolyline":
                case "esriGeometryPolyline":
                    geometry = Polyline.fromJSON(json);
                    break;
                case "civGeometryPolygon":
                case "esriGeometryPolygon":
                    geometry = Polygon.fromJSON(json);
                    break;
                case "civGeometryEnvelope":
                case "esriGeometryEnvelope":
                    geometry = Extent.fromJSON(json);
                    break;
                case "civGeometryCircle":
                    geometry = Circle.fromJSON(json);
                    break;
            }
            return geometry;
        }

        /// <summary>
        /// 根据过滤条件（逗号分隔的字段名）获取字段
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static List<Field> GetFieldsByFilter(string filter, List<Field> fields)
        {
            List<Field> result = new List<Field>();
            // An empty filter or "*" returns the caller's own list instance, not a copy.
            if (string.IsNullOrEmpty(filter) || filter == "*")
            {
                result = fields;
            }
            else
            {
                // Names are matched exactly, without trimming. Example: with fields A and B,
                // "B,A,X" gives [B, A] in filter order, "A, B" gives only [A], and a name listed
                // twice is added twice.
                string[] fls = filter.Split(',');
                foreach (string fls_s in fls)
                {
                    Field f = fields.Find(_f => _f.name == fls_s);
                    if (f != null)
                    {
                        result.Add(f);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 从几何数据中获取queryType
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public static int GetQueryTypeFromGeometry(Geometry geometry)
        {
            // The type checks run in order: Extent 1, Polygon 4, Circle 2. Null and any other
            // type, including MapPoint and Polyline, give 0.
            if (geometry == null)
            {
                return 0;
            }
            else if (geometry is Extent)
            {
                return 1;
            }
            else if (geometry is Polygon)
            {
                return 4;
            }
            else if (geometry is Circle)
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        //loadspatialdata专用，将线的二进制数据转为Polyline（只取XY坐标）
        public static Polyline CvtLinBytesToPolyLine(byte[] data)
        {
            // Layout: a 6-byte header with a 16-bit point count at offset 2, then pointNum points
            // of 2 or 3 doubles each, read in machine byte order. Only X and Y are kept.
            Polyline response = new Polyline();
            List<List<double>> pntArrList = new List<List<double>>();
            // Null data or a body that is not a whole number of doubles returns a Polyline whose
            // paths is never set.
            if (data == null || (data.Length - 6) % 8 != 0) return response;
            else
            {
                int pointNum = BitConverter.ToInt16(data, 2);
                // Doubles per point = body length / 8 / point count. Example: 3 points in 54 bytes
                // gives 48/8/3 = 2 (XY, stride 16); in 78 bytes it gives 72/8/3 = 3 (XYZ, stride
                // 24, Z skipped). Any other ratio leaves the path empty.
                switch ((data.Length - 6) / 8 / pointNum)
                {
                    case 2:
                        for (int i = 6; i < data.Length; i = i + 16)
                        {
                            List<double> pntXY = new List<double>();
                            pntXY.Add(BitConverter.ToDouble(data, i));
                            pntXY.Add(BitConverter.ToDouble(data, i + 8));
                            pntArrList.Add(pntXY);
                        }
                        break;
                    case 3:
                        for (int i = 6; i < data.Length; i = i + 24)
                        {
                            List<double> pntXY = new List<double>();
                            pntXY.Add(BitConverter.ToDouble(data, i));
                            pntXY.Add(BitConverter.ToDouble(data, i + 8));
                            pntArrList.Add(pntXY);
                        }
                        break;
                }
            }
            // Every point goes into one path, so the result has exactly one path, which may be
            // empty.
            response.paths = new List<List<List<double>>>();
            response.paths.Add(pntArrList);
            return response;
        }

        #endregion
    }
}
