/*
 * Serves GIS web requests for a map service: it lists positioning layers with their polygons
 * converted for a client map type, runs incident and buffer-based pipeline queries, returns map
 * metadata with reprojected extents, and forwards map image exports with the bbox turned back into
 * WGS84 where needed. Most of the Message-returning methods wrap their result in a JSON envelope
 * of data, message and success, built by string concatenation. Per-map conversion parameters come
 * from GetCoorTransConfig, which maps a service name to a map config title in the database, then
 * to a website entry loaded from Web4Config.xml by ReLoadDic, then to a trans_params JSON file
 * loaded by ReLoad. Those results are held in two static dictionaries shared by all instances.
 */
using System;
using System.Text;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data.SqlClient;
using System.Collections.Generic;
using CityServer.MapServer;
using CityServer.GPServer;
using CityServer.GeocodeServer;
using CityServer.GeocodeServer.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.DataTypes;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using System.Xml;
using System.Web;

namespace MelteRa.DAL
{
    /// <summary>
    /// Instances hold no fields of their own; the two static dictionaries further down are the only
    /// state shared between calls.
    /// </summary>
    public class GisOper
    {
        #region 业务数据接口
        /// <summary>
        /// 定位图层列表
        /// </summary> 
        public Message GetLoclineNew(string mapServerName, string type,string keyfield = "")
        {
            // Only mapServerName is checked; a null or empty keyfield and any type value are
            // passed on unchanged.
            if (string.IsNullOrWhiteSpace(mapServerName))
            {                
                return WebOperationContext.Current.CreateTextResponse("{\"data\":\"\",\"message\":\"请检查参数是否传递正确！\",\"success\":false}", "application/json; charset=utf-8");
            }
            JObject jo = new JObject();
            CityServer.GeocodeServer.REST rest = new CityServer.GeocodeServer.REST();
            List<LoclineInfo> list = rest.GetLoclineStr(mapServerName, keyfield);
            // A null type or "gis" returns the service objects serialized as they are and skips
            // the per-vertex conversion in GetLocalineArr; every other type, including unknown
            // ones, goes through that conversion.
            if (type == null || type == "gis")
            { 
                return WebOperationContext.Current.CreateTextResponse("{\"data\":" + JsonConvert.SerializeObject(list) + ",\"message\":\"\",\"success\":true}", "application/json; charset=utf-8");
            }
            JArray jarr = new JArray();
            jarr  = GetLocalineArr(list, type);
            
         

            // For non-gis types, data carries the converted name, geometryType, children and
            // geometry nodes instead of the service objects.
            return WebOperationContext.Current.CreateTextResponse("{\"data\":" + JsonConvert.SerializeObject(jarr) + ",\"message\":\"\",\"success\":true}", "application/json; charset=utf-8");
        }
        
        /// <summary>
        /// 定位图层列表
        /// </summary>
        /// <param name="list"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public JArray GetLocalineArr(List<LoclineInfo> list, string type)
        {
            // Builds one JSON node per item and recurses into children with the same type, so a
            // whole layer tree is converted in one pass; a null list throws on list.Count.
            JArray jarr = new JArray();
            for (int i = 0; i < list.Count; i++)
            {
                JObject jo = new JObject();
                jo["name"] = list[i].name;

                jo["geometryType"] = new JValue(list[i].geometryType);
                if (list[i].children != null)
                {
                    jo["children"] = GetLocalineArr(list[i].children, type);
                }
                else
                {
                    // A leaf writes an explicit null children value rather than leaving the key
                    // out.
                    jo["children"] = null;
                }

                JObject geometry = new JObject();
                if (!(list[i].geometry is Polygon))
                {
                    geometry["geometry"] = null; ;
                }
                else
                {
                    // Only a Polygon geometry reaches this branch; any other geometry type is
                    // written as a null geometry above.
                    Polygon p = list[i].geometry as Polygon;
                    geometry["hasM"] = p.hasM;
                    geometry["hasZ"] = p.hasZ;

                    JObject jospatialReference = new JObject();
                    jospatialReference["wkid"] = p.spatialReference.wkid;
                    geometry["spatialReference"] = jospatialReference;

                    // rings is a list of rings, each a list of vertices, and each vertex list has
                    // its first two entries read as x and y; a vertex with fewer than two entries
                    // throws.
                    List<List<List<double>>> JO = p.rings;
                    JArray jro = new JArray();
                    for (int k = 0; k < JO.Count; k++)
                    {
                        JArray jk = new JArray();
                        for (int j = 0; j < JO[k].Count; j++)
                        {
                            JArray jj = new JArray();

                            double dx = JO[k][j][0];
                            double dy = JO[k][j][1];

                            double wx;
                            double wy;

                            double lat = 0;
                            double lon = 0;

                            // This overload takes no per-map config, unlike the calls in
                            // GetMapInfo; y is passed first, and the fourth out argument, lat, is
                            // the value that becomes the first output coordinate in the default
                            // branch.
                            CoorTrans.CoorTransBackward(dy, dx, out lon, out lat);

                            // "gaode" and "baidu" convert the pair further; any other type writes
                            // the back-transformed pair as it is.
                            switch (type)
                            { 
                                case "gaode":
                                    WGS84Convert.ToGCJ02(lat, lon, out wx, out wy);
                                    break;
                                case "baidu":
                                    WGS84Convert.ToBaidu09(lat, lon, out wx, out wy);
                                    break;
                                default:
                                    wx = lat;
                                    wy = lon;
                                    break;
                            }

                            // Each output is rounded to six decimals, e.g. 120.1234567 becomes
                            // 120.123457.
                            jj.Add(Math.Round(wx,6));
                            jj.Add(Math.Round(wy,6));
                            
                            jk.Add(jj);
                        }
                        jro.Add(jk);
                    }
                    geometry["rings"] = jro;
                }
                jo["geometry"] = geometry;
                jarr.Add(jo);
            }
            return jarr;
        }

        
        /// <summary>
        /// 描述抢修事件影响域
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="imageDisplay">屏幕DPI参数和image大小设置</param>
        /// <param name="geometry">阀门信息(经纬度&空间位置)</param>
        /// <param name="mapExtent">打开关阀操作所在地图的视野范围</param>
        /// <param name="invalidateValves">是否应手动关闭数据中的无效阀门</param>
        /// <returns></returns>
        public Message IncidentOperNew(string mapServerName, string imageDisplay, string geometry, string mapExtent, string invalidateValves)
        {
            // invalidateValves is not part of this check, so it may reach the service null or
            // empty.
            if (string.IsNullOrWhiteSpace(mapServerName) || string.IsNullOrWhiteSpace(imageDisplay) || string.IsNullOrWhiteSpace(geometry) || string.IsNullOrWhiteSpace(mapExtent))
            {
                return WebOperationContext.Current.CreateTextResponse("{\"data\":\"\",\"message\":\"请检查参数是否传递正确！\",\"success\":false}", "application/json; charset=utf-8");
            }
            CityServer.GPServer.REST rest = new CityServer.GPServer.REST();
            // The service takes geometry before imageDisplay, the reverse of this method's
            // parameter order; the literal arguments are the same on every call.
            List<CityServer.DataTypes.IncidentResult> list = rest.IncidentOperNew(mapServerName, geometry, imageDisplay, mapExtent, "true", 10, invalidateValves, 1, "");
            return WebOperationContext.Current.CreateTextResponse("{\"data\":" + JsonConvert.SerializeObject(list) + ",\"message\":\"\",\"success\":true}", "application/json; charset=utf-8");
        }
        /// <summary>
        /// 居民管线爆管分析查询要素属性
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="objectIds">要素ID及关系属性表SIGN标识 (格式：26|64222536)支持以“,”分隔多个要素ID</param>
        /// <returns></returns>
        public Message Query(string mapServerName, string layerId, string objectIds)
        {
            // There is no null check or try block here, so a null lookup result or a non-numeric
            // layerId throws out of the method instead of returning a failure envelope.
            MapServiceInfo msinfo = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msinfo.GetGISServerIP(), msinfo.GetGISServerPort(), ClientInfo.GetClientIP());
            LayerDetails ld = msinfo.GetLayerDetails(int.Parse(layerId));
            // An empty filter is passed, and the returned list drives the aliases, the declared
            // fields and the attribute query alike.
            List<Field> fields = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetFieldsByFilter("", ld.fields);
            FeatureSet webJson = new FeatureSet();
            webJson.fieldAliases = new Dictionary<string, string>();
            foreach (Field field in fields)
            {
                // Dictionary.Add throws ArgumentException if two fields share a name.
                webJson.fieldAliases.Add(field.name, field.alias);
            }
            webJson.layerId = ld.id;
            webJson.layerName = ld.name;
            webJson.fields = fields;
            webJson.relationships = ld.relationships;
            webJson.hasMediaFile = ld.hasMediaFile;
            webJson.displayFieldName = ld.displayField;
            webJson.spatialReference = new SpatialReference();
            // The declared spatial reference is wkid 4526 whatever the layer.
            webJson.spatialReference.wkid = 4526;
            webJson.geometryType = ld.geometryType;
            // objectIds is forwarded without any parsing here.
            webJson.features = qoc.QueryDataAttByIDs(msinfo.mapName, int.Parse(layerId), objectIds, fields, ld.geometryType);
            return WebOperationContext.Current.CreateTextResponse("{\"data\":" + JsonConvert.SerializeObject(webJson) + ",\"message\":\"\",\"success\":true}", "application/json; charset=utf-8");
        }
        /// <summary>
        ///  居民管线爆管分析查询居民用户、管线
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="position">阀门位置</param>
        /// <param name="radius">查询时前进后退范围</param>
        public Message GetPipelineInfo(string mapServerName, string layerId, string position, double radius)
        {
            // Builds a search polygon from a buffer around position, then returns the layer
            // features it selects, in the same FeatureSet shape that Query produces.
            MapServiceInfo msinfo = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (msinfo == null)
            {
                return WebOperationContext.Current.CreateTextResponse("{\"data\":[],\"message\":\"获取gis地图信息失败，请联系系统管理员\",\"success\":false}", "application/json; charset=utf-8");
            }
            string filter = position;
            CityServer.GPServer.REST rest = new CityServer.GPServer.REST();
            // position goes in as the buffer's filter and radius as its distance; a null or empty
            // result ends the call with a failure envelope.
            List<string> listStr = rest.BufferCalculate(msinfo, filter, "", "", radius);
            if (listStr == null || listStr.Count < 1)
            {
                return WebOperationContext.Current.CreateTextResponse("{\"data\":[],\"message\":\"获取查询范围失败，请联系系统管理员\",\"success\":false}", "application/json; charset=utf-8");
            }
            // Parsing, layer lookup and the feature query all sit inside this try, so bad
            // coordinates or a failed lookup return success false with the exception message.
            try
            {
                List<List<string>> listResult = new List<List<string>>();
                foreach (string str in listStr)
                {
                    string[] userJsonArr = null;
                    string[][] userJsonArr2 = null;

                    // Each buffer string holds rings separated by '|', and each ring is a flat
                    // comma list of alternating x and y values.
                    userJsonArr = str.Split('|');
                    userJsonArr2 = new string[userJsonArr.Length][];
                    for (int k = 0; k < userJsonArr.Length; k++)
                    {
                        userJsonArr2[k] = userJsonArr[k].Split(',');
                    }

                    for (int i = 0; i < userJsonArr.Length; i++)
                    {
                        List<string> listParam = new List<string>();
                        string[] pntStrs = userJsonArr2[i];
                        // Values are paired two at a time: "1,2,3,4" becomes the entries "1,2" and
                        // "3,4". An odd count makes pntStrs[j + 1] throw, and the double.Parse
                        // round trip normalizes each number, so "1.50" comes back as "1.5".
                        for (int j = 0; j < pntStrs.Length; j = j + 2)
                        {
                            listParam.Add(double.Parse(pntStrs[j]) + "," + double.Parse(pntStrs[j + 1]));
                        }
                        listResult.Add(listParam);
                    }
                }
                // Only the first ring of the first buffer string is used; with entries "1,2" and
                // "3,4" the loop and the closing lines yield {"rings":[[[1,2],[3,4]]]}.
                string geoRing = "{\"rings\":[[";
                for (int i = 0; i < listResult[0].Count; i++)
                {

                    string dotGeo = listResult[0][i];
                    geoRing += "[" + dotGeo + "],";
                }
                // Trim removes the comma left after the last vertex; an empty first ring gives
                // {"rings":[[]]}.
                geoRing = geoRing.Trim(',');
                geoRing += "]]}";

                QueryOperClient qoc = new QueryOperClient(msinfo.GetGISServerIP(), msinfo.GetGISServerPort(), ClientInfo.GetClientIP());
                LayerDetails ld = msinfo.GetLayerDetails(int.Parse(layerId));
                List<Field> fields = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetFieldsByFilter("", ld.fields);
                FeatureSet webJson = new FeatureSet();
                webJson.fieldAliases = new Dictionary<string, string>();
                foreach (Field field in fields)
                {
                    webJson.fieldAliases.Add(field.name, field.alias);
                }
                // The polygon parsed here is the spatial filter for the attribute query below, and
                // the same geometry type string is passed to both calls.
                Geometry g = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetGeometryFromJSON(geoRing, "civGeometryPolygon");
                webJson.layerId = ld.id;
                webJson.layerName = ld.name;
                webJson.fields = fields;
                webJson.relationships = ld.relationships;
                webJson.hasMediaFile = ld.hasMediaFile;
                webJson.displayFieldName = ld.displayField;
                webJson.spatialReference = new SpatialReference();
                webJson.spatialReference.wkid = 4526;
                webJson.geometryType = ld.geometryType;
                webJson.features = qoc.AttQuery(msinfo.mapName, int.Parse(layerId), ld.geometryType, "", fields, "civGeometryPolygon", g, true);
                return WebOperationContext.Current.CreateTextResponse("{\"data\":" + JsonConvert.SerializeObject(webJson) + ",\"message\":\"\",\"success\":true}", "application/json; charset=utf-8");
            }
            catch (Exception e)
            {
                return WebOperationContext.Current.CreateTextResponse("{\"data\":[],\"message\":\"程序异常：" + e.Message + "\",\"success\":false}", "application/json; charset=utf-8");
            }
        }
        

        /// <summary>
        /// Chooses an export path by the client's coordinate code. EPSG4326 and the two mercator
        /// codes use dedicated REST exports. EPSG900914 and EPSG900915 first turn bbox back into
        /// WGS84 and then use the WGS84 export, and any other code goes to the plain Export with
        /// one extra empty argument.
        /// </summary>
        public Stream ExportMap(string mapServerName, string coordinate, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache)
        {
            CityServer.MapServer.REST rest = new CityServer.MapServer.REST();
            // bbox is read as xmin,ymin,xmax,ymax, so index 1 is ymin and index 2 is xmax; fewer
            // than four parts throws IndexOutOfRangeException.
            string xmin = bbox.Split(',')[0];
            string xmax = bbox.Split(',')[2];
            string ymin = bbox.Split(',')[1];
            string ymax = bbox.Split(',')[3];

            // Only the EPSG3857 and EPSG900913 exports receive this per-map config; the WGS84
            // paths convert without it.
            CoorTransConfig configWeb = GetCoorTransConfig(mapServerName);

            if (coordinate == "EPSG4326")
            {
                return rest.ExportWGS84(mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache);
            }
            else if (coordinate == "EPSG3857")
            {
                return rest.ExportWebMercator(configWeb, mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache);
            }
            else if (coordinate == "EPSG900913")
            {
                return rest.ExportWGS84WebMercator(configWeb, mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache);
            }
            else if (coordinate == "EPSG900914")
            {
                double dxmin = DBTool.ToDouble(xmin);
                double dymin = DBTool.ToDouble(ymin);
                double dxmax = DBTool.ToDouble(xmax);
                double dymax = DBTool.ToDouble(ymax);

            
                // Bd2wgs takes y before x, and its result is written back as index 1 then 0. For
                // bbox "a,b,c,d" the calls are Bd2wgs(b, a) and Bd2wgs(d, c), and the new bbox is
                // ll[1],ll[0],rt[1],rt[0].
                double[] ll = WGS84Convert.Bd2wgs(dymin, dxmin);
                double[] rt = WGS84Convert.Bd2wgs(dymax, dxmax);
                bbox = ll[1] + "," + ll[0] + "," + rt[1] + "," + rt[0];
                return rest.ExportWGS84(mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache);
            }
            else if (coordinate == "EPSG900915")
            {
                double dxmin = DBTool.ToDouble(xmin);
                double dymin = DBTool.ToDouble(ymin);
                double dxmax = DBTool.ToDouble(xmax);
                double dymax = DBTool.ToDouble(ymax);

                // Mercator2BD09 takes x first, while Bd2wgs receives its result reversed as ll[1]
                // then ll[0]; the final bbox is rebuilt in x,y order from index 1 then 0 of the
                // last step.
                double[] ll = BaiduConver.Mercator2BD09(dxmin, dymin);
                double[] rt = BaiduConver.Mercator2BD09(dxmax, dymax);

                double[] ll2 = WGS84Convert.Bd2wgs(ll[1], ll[0]);
                double[] rt2 = WGS84Convert.Bd2wgs(rt[1], rt[0]);
                bbox = ll2[1] + "," + ll2[0] + "," + rt2[1] + "," + rt2[0];
                return rest.ExportWGS84(mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache);
            }
            else
            {
                return rest.Export(mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, "");
            }
        }

        /// <summary>
        /// 静态字段
        /// </summary>
        public static Dictionary<string, CoorTransConfig> map_trans_dic = ReLoadDic();
        /// <summary>
        /// 重新加载字典表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, CoorTransConfig> ReLoadDic()
        {
            // Builds a new dictionary rather than editing map_trans_dic, so refreshing means
            // assigning the returned object to that field. The field's initializer calls this when
            // the class is first used, and an exception there, such as a missing file, makes every
            // later use of GisOper throw TypeInitializationException.
            Dictionary<string, CoorTransConfig> temp = new Dictionary<string, CoorTransConfig>();
            // The @ before each identifier is only the C# verbatim-identifier prefix and changes
            // nothing; the file read is ConfigCenter\SolutionName\Web4Config.xml.
            string configPath = @AppHome.ConfigCenter + "\\" + @AppConfigXml.SolutionName + "\\" + "Web4Config.xml";
            XmlDocument xml = new XmlDocument();
            XmlReaderSettings setting = new XmlReaderSettings();
            setting.IgnoreComments = true;
            using (XmlReader reader = XmlReader.Create(configPath, setting)) { xml.Load(reader); }
            XmlNodeList nodelist = xml.SelectNodes("/configuration/website");
            foreach (XmlNode node in nodelist)
            {
                // The try skips an entry whose mapSelect or transParams element is missing, since
                // InnerText on a null node throws. A later entry with the same mapSelect
                // overwrites an earlier one, and a params file that ReLoad cannot load is stored
                // as a null config.
                try
                {
                    string map_server_name = node.SelectSingleNode("mapSelect").InnerText.Trim();// 选择地图
                    CoorTransConfig config = ReLoad(node.SelectSingleNode("transParams").InnerText.Trim());
                    temp[map_server_name] = config;
                }
                catch { }
            }
            return temp;
        }
        /// <summary>
        /// This cache is filled per map name from requests and never emptied; it is a plain
        /// Dictionary shared across requests, accessed under coorTransConfigDicLock.
        /// </summary>
        public static Dictionary<string, CoorTransConfig> coorTransConfigDic = new Dictionary<string, CoorTransConfig>();

        /// <summary>
        /// A Dictionary supports concurrent readers only while nothing writes to it, which is why
        /// even the TryGetValue below takes this lock.
        /// </summary>
        private static readonly object coorTransConfigDicLock = new object();

        /// <summary>
        /// 获取坐标转换参数
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        public CoorTransConfig GetCoorTransConfig(string mapServerName)
        {
            // Resolves a service name in three steps: the cache, then the title of the map config
            // whose ConfigJSON contains the name, then map_trans_dic entries keyed by that title.
            bool cachedFound;
            CoorTransConfig cached = null;
            lock (coorTransConfigDicLock)
            {
                // The lock is released before the database query, so two concurrent misses for one
                // name both query and both store the same config, and the last write wins.
                cachedFound = coorTransConfigDic != null && coorTransConfigDic.TryGetValue(mapServerName, out cached);
            }
            if (cachedFound)
            {
                return cached;
            }
            else
            {
                // LIKE with the name wrapped in % matches any config that mentions it, so a name
                // like "pipe" also matches a config that names "pipe2". With no ORDER BY, the
                // query itself does not fix which matching Title is used.
                string sql = "SELECT [Title] FROM [CIV_MAPCONFIGS]  where [ConfigJSON] like '%'+@mapServerName+'%' ";
                SqlParameter[] parms = new SqlParameter[] { new SqlParameter("@mapServerName", mapServerName) };
                string errorMessage;
                string title = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, parms, out errorMessage));
                // Only hits are cached. A name with no title or no XML entry returns null and
                // repeats the query on every call, while an entry whose config is null is cached
                // and returned as null.
                if (map_trans_dic != null && map_trans_dic.ContainsKey(title))
                {
                    CoorTransConfig config_temp = map_trans_dic[title];
                    lock (coorTransConfigDicLock)
                    {
                        coorTransConfigDic[mapServerName] = config_temp;
                    }
                    return config_temp;
                }
                else
                {

                    return null;
                }
            }
        }

        /// <summary>
        /// 重新加载
        /// </summary>
        public static CoorTransConfig ReLoad(string trans_params_name)
        {
            try
            {
                // The name comes from the transParams element and resolves to
                // ConfigCenter\SolutionName\trans_params\<name>.json; a missing file or any
                // exception while loading gives null.
                string filePath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\trans_params\\" + @trans_params_name + ".json";
                if (File.Exists(filePath))
                {
                    return CoorTrans.ReLoad(filePath, 3);
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Returns map metadata with fullExtent and initialExtent back-transformed through the
        /// per-map config and then converted into the system named by coordinate; an unrecognised
        /// code leaves both extents in the service's own units.
        /// </summary>
        public Message GetMapInfo(string mapServerName, string coordinate, string f, string annotation){
            CityServer.MapServer.REST rest = new CityServer.MapServer.REST();
            MapServiceInfo msinfo = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // A null lookup result throws here; every extent change below is made on the object
            // LayerFilter returns, not on the one from the lookup.
            msinfo = rest.LayerFilter(mapServerName, msinfo.Clone(),"","");  
            
            // Any non-empty annotation value turns hasAnnotation off and, when layers is not null,
            // replaces the layer list with the dynamic annotation list.
            if (!string.IsNullOrEmpty(annotation))
            {
                msinfo.hasAnnotation = false;
                if (msinfo.layers != null)
                {
                    msinfo.layers = rest.GetDynamicAnnotationListForGetMapInfo(mapServerName, "", "", f);
                }

            }

            double xmin = msinfo.fullExtent.xmin;
            double ymin = msinfo.fullExtent.ymin;
            double xmax = msinfo.fullExtent.xmax;
            double ymax = msinfo.fullExtent.ymax;

            double fxmin = msinfo.initialExtent.xmin;
            double fymin = msinfo.initialExtent.ymin;
            double fxmax = msinfo.initialExtent.xmax;
            double fymax = msinfo.initialExtent.ymax;

            double lat = 0;
            double lon = 0;
            double lxmax = 0;
            double lymax = 0;

            double flat = 0;
            double flon = 0;
            double flxmax = 0;
            double flymax = 0;

            CoorTransConfig configWeb = GetCoorTransConfig(mapServerName);

            // Each corner is passed with y first, and the fourth out argument becomes the x value
            // below: lon feeds xmin and lat feeds ymin.
            CoorTrans.CoorTransBackward(ymin, xmin, out lat, out lon, configWeb);
            // The same order holds for the max corner: lymax becomes xmax and lxmax becomes ymax.
            CoorTrans.CoorTransBackward(ymax, xmax, out lxmax, out lymax, configWeb);

            CoorTrans.CoorTransBackward(fymin, fxmin, out flat, out flon, configWeb);
            CoorTrans.CoorTransBackward(fymax, fxmax, out flxmax, out flymax, configWeb);

            // EPSG4326 keeps the back-transformed values and rounds them to six decimals.
            if (coordinate == "EPSG4326")
            {
                msinfo.fullExtent.xmin = Math.Round(lon, 6);
                msinfo.fullExtent.ymin = Math.Round(lat, 6);
                msinfo.fullExtent.xmax = Math.Round(lymax, 6);
                msinfo.fullExtent.ymax = Math.Round(lxmax, 6);

                msinfo.initialExtent.xmin = Math.Round(flon, 6);
                msinfo.initialExtent.ymin = Math.Round(flat, 6);
                msinfo.initialExtent.xmax = Math.Round(flymax, 6);
                msinfo.initialExtent.ymax = Math.Round(flxmax, 6);
            }
            else if (coordinate == "EPSG3857")
            {
                // Each corner goes through Wgs2gcj and then Lonlat2Mercator, and index 0 of the
                // result is taken as x and index 1 as y.
                double[] g1 = WGS84Convert.Wgs2gcj(lat, lon);
                double[] g2 = WGS84Convert.Wgs2gcj(lxmax, lymax);
                double[] result1 = WGS84Convert.Lonlat2Mercator(g1[0], g1[1]);
                double[] result2 = WGS84Convert.Lonlat2Mercator(g2[0], g2[1]);

                msinfo.fullExtent.xmin = Math.Round(result1[0], 6);
                msinfo.fullExtent.ymin = Math.Round(result1[1], 6);
                msinfo.fullExtent.xmax = Math.Round(result2[0], 6);
                msinfo.fullExtent.ymax = Math.Round(result2[1], 6);

                double[] fg1 = WGS84Convert.Wgs2gcj(flat, flon);
                double[] fg2 = WGS84Convert.Wgs2gcj(flxmax, flymax);
                double[] fresult1 = WGS84Convert.Lonlat2Mercator(fg1[0], fg1[1]);
                double[] fresult2 = WGS84Convert.Lonlat2Mercator(fg2[0], fg2[1]);

                msinfo.initialExtent.xmin = Math.Round(fresult1[0], 6);
                msinfo.initialExtent.ymin = Math.Round(fresult1[1], 6);
                msinfo.initialExtent.xmax = Math.Round(fresult2[0], 6);
                msinfo.initialExtent.ymax = Math.Round(fresult2[1], 6);
            }
            else if (coordinate == "EPSG900913")
            {
                // EPSG900913 stops after Wgs2gcj, so the extents stay in degrees.
                double[] g1 = WGS84Convert.Wgs2gcj(lat, lon);
                double[] g2 = WGS84Convert.Wgs2gcj(lxmax, lymax);
                msinfo.fullExtent.xmin = Math.Round(g1[0], 6);
                msinfo.fullExtent.ymin = Math.Round(g1[1], 6);
                msinfo.fullExtent.xmax = Math.Round(g2[0], 6);
                msinfo.fullExtent.ymax = Math.Round(g2[1], 6);

                double[] fg1 = WGS84Convert.Wgs2gcj(flat, flon);
                double[] fg2 = WGS84Convert.Wgs2gcj(flxmax, flymax);

                msinfo.initialExtent.xmin = Math.Round(fg1[0], 6);
                msinfo.initialExtent.ymin = Math.Round(fg1[1], 6);
                msinfo.initialExtent.xmax = Math.Round(fg2[0], 6);
                msinfo.initialExtent.ymax = Math.Round(fg2[1], 6);
            }
            else if (coordinate == "EPSG900914")
            {
                // EPSG900914 writes the Wgs2bd result directly, with index 0 as x.
                double[] bd1 = WGS84Convert.Wgs2bd(lat, lon);
                double[] bd2 = WGS84Convert.Wgs2bd(lxmax, lymax);
                msinfo.fullExtent.xmin = Math.Round(bd1[0], 6);
                msinfo.fullExtent.ymin = Math.Round(bd1[1], 6);
                msinfo.fullExtent.xmax = Math.Round(bd2[0], 6);
                msinfo.fullExtent.ymax = Math.Round(bd2[1], 6);

                double[] fbd1 = WGS84Convert.Wgs2bd(flat, flon);
                double[] fbd2 = WGS84Convert.Wgs2bd(flxmax, flymax);
                msinfo.initialExtent.xmin = Math.Round(fbd1[0], 6);
                msinfo.initialExtent.ymin = Math.Round(fbd1[1], 6);
                msinfo.initialExtent.xmax = Math.Round(fbd2[0], 6);
                msinfo.initialExtent.ymax = Math.Round(fbd2[1], 6);
            }
            else if (coordinate == "EPSG900915")
            {
                double[] bd1 = WGS84Convert.Wgs2bd(lat, lon);
                double[] bd2 = WGS84Convert.Wgs2bd(lxmax, lymax);
                // EPSG900915 passes the same Wgs2bd values through BD09Mercator2 before writing
                // them.
                double[] bd3 = BaiduConver.BD09Mercator2(bd1[0], bd1[1]);
                double[] bd4 = BaiduConver.BD09Mercator2(bd2[0], bd2[1]);
                msinfo.fullExtent.xmin = Math.Round(bd3[0], 6);
                msinfo.fullExtent.ymin = Math.Round(bd3[1], 6);
                msinfo.fullExtent.xmax = Math.Round(bd4[0], 6);
                msinfo.fullExtent.ymax = Math.Round(bd4[1], 6);

                double[] fbd1 = WGS84Convert.Wgs2bd(flat, flon);
                double[] fbd2 = WGS84Convert.Wgs2bd(flxmax, flymax);
                double[] fbd3 = BaiduConver.BD09Mercator2(fbd1[0], fbd1[1]);
                double[] fbd4 = BaiduConver.BD09Mercator2(fbd2[0], fbd2[1]);
                msinfo.initialExtent.xmin = Math.Round(fbd3[0], 6);
                msinfo.initialExtent.ymin = Math.Round(fbd3[1], 6);
                msinfo.initialExtent.xmax = Math.Round(fbd4[0], 6);
                msinfo.initialExtent.ymax = Math.Round(fbd4[1], 6);
            }
            string str = JsonConvert.SerializeObject(msinfo);
            // Requests whose User-Agent contains "ArcGISRuntime-" get the same JSON as a
            // text/plain stream; all others get an application/json text response.
            if (WebOperationContext.Current.IncomingRequest.Headers["User-Agent"].Contains("ArcGISRuntime-"))
            {

                return WebOperationContext.Current.CreateStreamResponse(new MemoryStream(Encoding.UTF8.GetBytes(str)), "text/plain;charset=UTF-8");
            }
            else
            { 
                return WebOperationContext.Current.CreateTextResponse(str, "application/json; charset=utf-8");
            }
        }

        /// <summary>
        /// 动态注记
        /// </summary>
        public Stream ExportDynamicAnnotation(string mapServerName, string coordinate, string f, string bbox, string size, int dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale)
        {
            // Forwards to ExportMap with dpi turned into a string, dynamicLayers and disableCache
            // empty, and annotation fixed to "1"; layers is placed in ExportMap's order even
            // though this method lists it after layerTimeOptions.
            return this.ExportMap(mapServerName, coordinate, f, bbox, size, dpi + "", imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, "",  gdbVersion, mapScale, "1", ""); 
        }

        #endregion
    }
}
