/*
 * Registers a tile map service under a platform directory, then writes its tile configuration file
 * and a link entry for it. _SetTileConfig adds a Server entry to Conf\Servers\ServiceConfig.xml
 * and validates that file against ServiceTemplate.xsd. It then calls one of three
 * CreateTileConfig_* readers, chosen by the type string. Each reader fills the shared MapInfo with
 * tile size, format, extent, origin, spatial reference ID and levels of detail, taken from an HTTP
 * service, a GIS server request or a cache conf.xml. They all end in CreateTileConfig, which
 * writes <name>.xml, validates it against MapServerTemplate.xsd and updates the Assembly.xml link
 * file.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Text;
using System.Linq;
using System.Data;

using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Tile;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage {
    /// <summary>
    /// 批量部署瓦片服务
    /// </summary>
    public class Tile {
        /// <summary>
        /// 创建瓦片服务
        /// </summary>
        /// <param name="info">地图信息</param>
        /// <param name="name">名称</param>
        /// <param name="Descr">描述</param>
        /// <param name="path">平台路径</param>
        /// <param name="type">服务类型</param>
        /// <param name="arcgiscache_path">arcgis文件路径</param>
        /// <param name="arcgiscache_extent">extent</param>
        public ReturnInfo _SetTileConfig(Peldavia.MapGISCitySvr.Lawer.Map.MapInfo info, string name, string Descr, string path, string type, string arcgiscache_path, string arcgiscache_extent) {
            Helptool ht = new Helptool();//工具类
            // The platform path is joined to the relative path with no separator added, so callers
            // must pass a path that already ends with a backslash.
            string serverconfig_path = path + "Conf\\Servers\\ServiceConfig.xml";
            // A missing ServiceConfig.xml is replaced by an empty Services root first, because
            // CreatServerConfig appends to that root and Load would throw on a missing file.
            if (!File.Exists(serverconfig_path)) {
                CreatNullServerconfig(serverconfig_path);
            }
            XmlDocument doc_serverconfig = new XmlDocument();
            doc_serverconfig.Load(serverconfig_path);
            // An empty list means no service is registered yet, so no duplicate check is needed;
            // otherwise every Server element is compared by its gis:ServiceName text before the
            // new entry is appended.
            XmlNodeList tile_servconfig_nodelist = doc_serverconfig.GetElementsByTagName("Server");
            if (tile_servconfig_nodelist == null || tile_servconfig_nodelist.Count < 1) {
                CreatServerConfig(serverconfig_path, doc_serverconfig, name, Descr);
            } else {
                foreach (XmlElement els in tile_servconfig_nodelist) {
                    // Each Server element is expected to hold a gis:ServiceName child; indexing
                    // [0] throws if one lacks it.
                    if (name == els.GetElementsByTagName("gis:ServiceName")[0].InnerText)
                        return new ReturnInfo(false, "服务已经存在");
                }
                CreatServerConfig(serverconfig_path, doc_serverconfig, name, Descr);
            }
            // Validation runs on the file as saved by CreatServerConfig, so the new Server entry
            // is already on disk when validation or any later step fails.
            string tile_serverxsd_path = path + "Conf\\GISSchema\\ServiceTemplate.xsd";
            if (!ht.IsXmlValidate(serverconfig_path, tile_serverxsd_path)) {
                return new ReturnInfo(false, "生成的serverconfig文件不合法,请咨询设计人员");
            }
            // Every branch passes isreplace as false, so the readers create the tile file without
            // rewriting the service description. Any type other than these three strings returns a
            // failure after the Server entry has been saved.
            switch (type) {
                case "IMS":
                    return CreateTileConfig_IMS(info, name, Descr, path, false);//非覆盖模式
                case "MAPGISK9":
                    return CreateTileConfig_MAPGISK9(info, name, Descr, path, false);
                case "ARCGISCache":
                    return CreateTileConfig_ARCGISCache(info, name, Descr, path, arcgiscache_path, arcgiscache_extent, false);
                default:
                    return new ReturnInfo(false, "类型错误");
            }
        }

        /// <summary>
        /// 创建IMS瓦片配置文件
        /// </summary>
        /// <param name="info">瓦片地图信息</param>
        /// <param name="name">服务名称</param>
        /// <param name="Descr">服务描述</param>
        /// <param name="path">保存路径(平台路径)</param>
        /// <returns>操作结果</returns>
        public ReturnInfo CreateTileConfig_IMS(Peldavia.MapGISCitySvr.Lawer.Map.MapInfo info, string name, string Descr, string path, bool isreplace) {
            WebRequest request = WebRequest.Create("http://" + info.MapTileInfo.TileDataSource.DSN + ":" + info.MapTileInfo.TileDataSource.Aux1 + "/sds/0/?methodName=gethdfinfo&hdfName=" + info.MapTileInfo.TileDataSource.Aux2 + ".HDF");
            request.Credentials = CredentialCache.DefaultCredentials;
            HttpWebResponse response;
            try {
                // A connection or HTTP error status throws from GetResponse and becomes a failure
                // result instead of an exception.
                response = (HttpWebResponse)request.GetResponse();
            } catch {
                return new ReturnInfo(false, "获取IMS中瓦片信息失败");
            }
            string strinfo;
            StreamReader reader;
            // The body is read only when the status description is exactly "OK"; any other
            // description returns a failure.
            if ("OK" == response.StatusDescription) {
                Stream dataStream = response.GetResponseStream();
                reader = new StreamReader(dataStream);
                strinfo = reader.ReadToEnd();
                dataStream.Close();
                response.Close();
                reader.Close();
            } else {
                return new ReturnInfo(false, "IMS未响应");
            }
            // The reply is treated as a comma-separated list of key=value fields, and at least 13
            // fields are needed because index 12 is read below.
            if (!strinfo.Contains(",") || (strinfo.Split(',').Count() < 13)) {
                return new ReturnInfo(false, "获取IMS中瓦片信息失败");
            }
            string[] strGISDBInfo = strinfo.Split(',');
            // Only the value after '=' is used. A single tile size value sets both Height and
            // Width, so IMS tiles are square.
            string[] strTileinfo = strGISDBInfo[2].Split('=');//瓦片大小
            info.MapTileInfo.Height = int.Parse(strTileinfo[1]);
            info.MapTileInfo.Width = int.Parse(strTileinfo[1]);
            // Codes 0, 1 and 2 map to GIF, PNG and JPG; any other code leaves Format as it was on
            // the incoming MapInfo.
            string filetype = strGISDBInfo[12].Split('=')[1];//影像格式，0是gif,1是png，2是jpg
            switch (filetype) {
                case "0":
                    info.MapTileInfo.Format = "GIF";
                    break;
                case "1":
                    info.MapTileInfo.Format = "PNG";
                    break;
                case "2":
                    info.MapTileInfo.Format = "JPG";
                    break;
            }
            info.MapTileInfo.Spatialreference.ReferenceID = 1;//进入此程序，肯定是高斯投影
            info.MapTileInfo.CompressionQuality = 0;//默认
            info.MapTileInfo.DPI = 0;//默认
            // Fields 5 to 8 hold XMin, YMin, XMax and YMax, in that order.
            string[] strxmin = strGISDBInfo[5].Split('=');//地图的范围
            string[] strymin = strGISDBInfo[6].Split('=');
            string[] strxmax = strGISDBInfo[7].Split('=');
            string[] strymax = strGISDBInfo[8].Split('=');
            info.FullExtent.XMin = double.Parse(strxmin[1]);
            info.FullExtent.YMax = double.Parse(strymax[1]);
            info.FullExtent.XMax = double.Parse(strxmax[1]);
            info.FullExtent.YMin = double.Parse(strymin[1]);
            // The tile origin is the top-left corner of the full extent, that is (XMin, YMax).
            info.MapTileInfo.TileOrigin.x = info.FullExtent.XMin;//文件原点
            info.MapTileInfo.TileOrigin.y = info.FullExtent.YMax;
            // Field 4 is the top level and field 3 the bottom level; the loop below runs from
            // bottom to top inclusive, and adds nothing if bottom is greater than top.
            string[] strtopleverl = strGISDBInfo[4].Split('=');//顶层级别
            string[] strbottomleverl = strGISDBInfo[3].Split('=');//底层级别
            int bottomlevel = int.Parse(strbottomleverl[1]);
            int toplevel = int.Parse(strtopleverl[1]);
            for (double i = bottomlevel; i <= toplevel; i++) {
                LodInfo lodinfo = new LodInfo();
                lodinfo.Level = int.Parse(i.ToString());
                // Resolution halves at each level: extent width / 2^level / tile width. For
                // example, width 51200, tile width 256 and level 2 give 51200/4/256 = 50. The
                // scale is then floor(250000*50/205.2245546875/100) = floor(609.09) = 609, times
                // 100, giving 60900, so scales are always rounded down to a multiple of 100.
                long f = long.Parse(Math.Pow(2, i).ToString());
                lodinfo.resolution = double.Parse(((info.FullExtent.XMax - info.FullExtent.XMin) / f / info.MapTileInfo.Width).ToString());
                int s = int.Parse(Math.Floor(250000d * lodinfo.resolution / 205.2245546875 / 100d).ToString()); //计算出比例尺
                lodinfo.scale = s * 100;
                info.MapTileInfo.Lods.Add(lodinfo);
            }
            return CreateTileConfig(info, name, Descr, path, "IMS", isreplace);
        }

        /// <summary>
        /// 创建MAPGISK9瓦片地图配置文件
        /// </summary>
        /// <param name="info">瓦片地图信息</param>
        /// <param name="name">服务名称</param>
        /// <param name="Descr">服务描述</param>
        /// <param name="path">保存路径(平台路径)</param>
        /// <returns>操作结果</returns>
        public ReturnInfo CreateTileConfig_MAPGISK9(Peldavia.MapGISCitySvr.Lawer.Map.MapInfo info, string name, string Descr, string path, bool isreplace) {
            // DSN is the server host and Aux1 its port; a non-numeric Aux1 throws inside the try
            // and returns the connection failure.
            GisSeverClient gisModle = new GisSeverClient();
            try {
                gisModle.InitWebSvr(info.MapTileInfo.TileDataSource.DSN, int.Parse(info.MapTileInfo.TileDataSource.Aux1), "", false);  //为false的话，就不用验证了
            } catch {
                return new ReturnInfo(false, "连接GIS服务器失败");
            }
            if (gisModle == null)
                return new ReturnInfo(false, "连接GIS服务器失败");

            DataSet tempds = new DataSet();
            BaseSerialOper baseSerialOPS = new BaseSerialOper();
            baseSerialOPS.mapName = info.MapTileInfo.TileDataSource.Aux2;//地图名称
            baseSerialOPS.opName = "GVP_TileOper.GetTileInfo";//操作类型
            // The request names the map through Aux2 and the operation through opName; the
            // returned ErrFlag decides between parsing and failure.
            BaseResultInfo res = gisModle.SendRequest(baseSerialOPS);
            if (res.ErrFlag == 1) {
                // The raw rtnData bytes are decoded again with the system default encoding rather
                // than using the existing ResultStr. The text is then wrapped in one xmlDocument
                // root so that GetDSFromXML can load it as a DataSet.
                res.ResultStr = Encoding.Default.GetString(res.rtnData, 0, res.rtnData.Length);//若不加此句则会截断，从而报错
                res.ResultStr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + "<xmlDocument>" + res.ResultStr + "</xmlDocument>";
                gisModle.GetDSFromXML(res.ResultStr, out tempds);
            } else {
                return new ReturnInfo(false, "获取MAPGISK9瓦片信息失败,可能原因是" + res.RtnCode);
            }
            // All the values below come from the first row of the first table, so a table with no
            // rows would still throw at Rows[0].
            if (tempds == null || tempds.Tables.Count < 1) {
                return new ReturnInfo(false, "从MAPGISK9服务器获取瓦片信息失败,可能是" + res.RtnCode);
            }
            // The column names are used exactly as the server returns them, including "pageheigth"
            // and "filetipe"; renaming them here breaks the lookup.
            info.MapTileInfo.Height = int.Parse(tempds.Tables[0].Rows[0]["pageheigth"].ToString());
            info.MapTileInfo.Width = int.Parse(tempds.Tables[0].Rows[0]["pagewidth"].ToString());
            string filetype = tempds.Tables[0].Rows[0]["filetipe"].ToString();
            switch (filetype) {
                case "0":
                    info.MapTileInfo.Format = "GIF";
                    break;
                case "1":
                    info.MapTileInfo.Format = "PNG";
                    break;
                case "2":
                    info.MapTileInfo.Format = "JPG";
                    break;
            }
            info.MapTileInfo.Spatialreference.ReferenceID = 1;//进入此程序，肯定是高斯投影
            info.MapTileInfo.CompressionQuality = double.Parse(tempds.Tables[0].Rows[0]["jpgrate"].ToString());
            info.MapTileInfo.DPI = 0;//默认
            info.FullExtent.XMin = double.Parse(tempds.Tables[0].Rows[0]["xMin"].ToString());
            info.FullExtent.YMax = double.Parse(tempds.Tables[0].Rows[0]["yMax"].ToString());
            info.FullExtent.XMax = double.Parse(tempds.Tables[0].Rows[0]["xMax"].ToString());
            info.FullExtent.YMin = double.Parse(tempds.Tables[0].Rows[0]["yMin"].ToString());
            info.MapTileInfo.TileOrigin.x = info.FullExtent.XMin;//文件原点
            info.MapTileInfo.TileOrigin.y = info.FullExtent.YMax;
            // Levels always start at 0 here and end at end_level inclusive. Resolution and scale
            // follow the same formula as the IMS branch, so level 0 covers the whole extent width
            // with one tile width.
            int bottomlevel = int.Parse("0");
            int toplevel = int.Parse(tempds.Tables[0].Rows[0]["end_level"].ToString());
            for (double i = bottomlevel; i <= toplevel; i++) {
                LodInfo lodinfo = new LodInfo();
                lodinfo.Level = int.Parse(i.ToString());
                long f = long.Parse(Math.Pow(2, i).ToString());
                lodinfo.resolution = double.Parse(((info.FullExtent.XMax - info.FullExtent.XMin) / f / info.MapTileInfo.Width).ToString());
                int s = int.Parse(Math.Floor(250000d * lodinfo.resolution / 205.2245546875 / 100d).ToString()); //计算出比例尺
                lodinfo.scale = s * 100;
                info.MapTileInfo.Lods.Add(lodinfo);
            }
            return CreateTileConfig(info, name, Descr, path, "MAPGISK9", isreplace);
        }

        /// <summary>
        /// 创建ARCGIS缓存瓦片地图配置文件
        /// </summary>
        /// <param name="info">瓦片地图信息</param>
        /// <param name="name">服务名称</param>
        /// <param name="Descr">服务描述</param>
        /// <param name="path">保存路径(平台路径)</param>
        /// <returns>操作结果</returns>
        public ReturnInfo CreateTileConfig_ARCGISCache(Peldavia.MapGISCitySvr.Lawer.Map.MapInfo info, string name, string Descr, string path, string arcgiscache_path, string arcgiscache_extent, bool isreplace) {
            Helptool ht = new Helptool();
            // The cache directory path has conf.xml appended with a backslash, so arcgiscache_path
            // must be a directory path with no trailing separator.
            arcgiscache_path += "\\conf.xml";
            // The extent string is split into XMin, YMin, XMax and YMax, in that order; for
            // example "0,0,100,200" sets XMax 100 and YMax 200. Fewer than four parts or a
            // non-numeric part throws, since this runs before the try.
            info.FullExtent.XMin = double.Parse(arcgiscache_extent.Split(',')[0]);
            info.FullExtent.YMin = double.Parse(arcgiscache_extent.Split(',')[1]);
            info.FullExtent.XMax = double.Parse(arcgiscache_extent.Split(',')[2]);
            info.FullExtent.YMax = double.Parse(arcgiscache_extent.Split(',')[3]);
            XmlDocument doc = new XmlDocument();
            try {
                doc.Load(arcgiscache_path);
            } catch {
                return new ReturnInfo(false, "无法读取arcgis配置文件");
            }
            // A numeric WKID element is preferred. If only a WKT element exists, the reference ID
            // falls back to 1 and the WKT text itself is not stored.
            XmlNodeList xnl = doc.GetElementsByTagName("WKID");
            if (!ht.testxmlnodelist(xnl, "WKID", "conf")) {
                xnl = doc.GetElementsByTagName("WKT");
                if (!ht.testxmlnodelist(xnl, "WKT", "conf")) {
                    return new ReturnInfo(false, "arcgis配置文件中不存在空间坐标系项");
                }
                info.MapTileInfo.Spatialreference.ReferenceID = 1;
            } else {
                info.MapTileInfo.Spatialreference.ReferenceID = int.Parse(xnl[0].InnerText);
            }
            // TileCols is stored in Height and TileRows in Width, and each value comes from the
            // first matching element in the file.
            XmlNodeList xnl3 = doc.GetElementsByTagName("TileCols");
            if (!ht.testxmlnodelist(xnl3, "TileCols", "conf")) {
                return new ReturnInfo(false, "arcgis配置文件中不存在TileCols项");
            }
            info.MapTileInfo.Height = int.Parse(xnl3[0].InnerText);
            XmlNodeList xnl4 = doc.GetElementsByTagName("TileRows");
            if (!ht.testxmlnodelist(xnl4, "TileRows", "conf")) {
                return new ReturnInfo(false, "arcgis配置文件中不存在TileRows项");
            }
            info.MapTileInfo.Width = int.Parse(xnl4[0].InnerText);
            XmlNodeList xnl5 = doc.GetElementsByTagName("DPI");
            if (!ht.testxmlnodelist(xnl5, "DPI", "conf")) {
                return new ReturnInfo(false, "arcgis配置文件中不存在DPI项");
            }
            info.MapTileInfo.DPI = int.Parse(xnl5[0].InnerText);
            XmlNodeList xnl6 = doc.GetElementsByTagName("CacheTileFormat");
            if (!ht.testxmlnodelist(xnl6, "CacheTileFormat", "conf")) {
                return new ReturnInfo(false, "arcgis配置文件中不存在CacheTileFormat项");
            }
            info.MapTileInfo.Format = xnl6[0].InnerText;

            XmlNodeList nodelist = doc.GetElementsByTagName("TileOrigin");
            if (!ht.testxmlnodelist(nodelist, "TileOrigin", "conf")) {
                return new ReturnInfo(false, "arcgis配置文件中不存在TileOrigin项");
            }
            // If several TileOrigin elements exist, each overwrites the origin, so the last one in
            // document order wins. Each one must contain X and Y children.
            foreach (XmlElement n in nodelist) {
                info.MapTileInfo.TileOrigin.x = double.Parse(n.GetElementsByTagName("X")[0].InnerText);
                info.MapTileInfo.TileOrigin.y = double.Parse(n.GetElementsByTagName("Y")[0].InnerText);
            }
            XmlNodeList xnl9 = doc.GetElementsByTagName("CompressionQuality");
            if (!ht.testxmlnodelist(xnl9, "CompressionQuality", "conf")) {
                return new ReturnInfo(false, "arcgis配置文件中不存在CompressionQuality项");
            }
            info.MapTileInfo.CompressionQuality = double.Parse(xnl9[0].InnerText);
            // Levels are copied as written in conf.xml, unlike the other two readers, which
            // compute resolution and scale. Scale is parsed as a whole number (long), so a
            // fractional Scale value throws.
            XmlNodeList nodelist2 = doc.GetElementsByTagName("LODInfo");
            if (!ht.testxmlnodelist(nodelist2, "LODInfo", "conf")) {
                return new ReturnInfo(false, "arcgis配置文件中不存在LODInfo项");
            }
            foreach (XmlElement n in nodelist2) {
                LodInfo lodinfo = new LodInfo();
                lodinfo.Level = int.Parse(n.GetElementsByTagName("LevelID")[0].InnerText);
                lodinfo.scale = (double)long.Parse(n.GetElementsByTagName("Scale")[0].InnerText);
                lodinfo.resolution = double.Parse(n.GetElementsByTagName("Resolution")[0].InnerText);
                info.MapTileInfo.Lods.Add(lodinfo);
            }
            return CreateTileConfig(info, name, Descr, path, "ARCGISCache", isreplace);
        }

        /// <summary>
        /// 瓦片配置文件创建公共部分
        /// </summary>
        /// <param name="info">瓦片地图信息</param>
        /// <param name="name">服务名称</param>
        /// <param name="Descr">服务描述</param>
        /// <param name="path">保存路径(平台路径)</param>
        /// <returns>操作结果</returns>
        private ReturnInfo CreateTileConfig(Peldavia.MapGISCitySvr.Lawer.Map.MapInfo info, string name, string Descr, string path, string type, bool isreplace) {
            Helptool ht = new Helptool();
            // Only the replace mode rewrites the gis:Describe of an existing Server entry; the
            // create path in _SetTileConfig has already written the description.
            if (isreplace) {
                //修改serverconfig中的Describe
                ModifyServerConfig(path + "Conf\\Servers\\ServiceConfig.xml", name, Descr);
            }
            string path_tile = path + "Conf\\Servers\\" + name + ".xml";
            // An existing file without gis:tileInfo only gets the new nodes appended. One that has
            // it first loses its old root-level WKID, units, tileInfo, initialExtent and
            // fullExtent nodes, so they are not written twice. Each Deletenode call reloads the
            // file and removes one element.
            if (File.Exists(path_tile)) {
                XmlDocument doc = new XmlDocument();
                doc.Load(path_tile);
                XmlNodeList cplist = doc.GetElementsByTagName("gis:tileInfo");
                if (cplist == null || cplist.Count < 1) {
                    if (!WriteTileConfig(path_tile, info)) {
                        return new ReturnInfo(false, "创建瓦片配置文件不成功,请添加相应权限");
                    }
                } else {
                    //删除原有的瓦片相关节点
                    if (!(Deletenode(path_tile, "gis:tileInfo") && Deletenode(path_tile, "gis:initialExtent") && Deletenode(path_tile, "gis:fullExtent") && Deletenode(path_tile, "gis:units") && Deletenode(path_tile, "gis:WKID"))) {
                        return new ReturnInfo(false, "创建瓦片配置文件不成功,请添加相应权限");
                    }
                    if (!WriteTileConfig(path_tile, info)) {
                        return new ReturnInfo(false, "创建瓦片配置文件不成功,请添加相应权限");
                    }
                }
            } else {
                // A new file starts as an empty MapServer root; the result of WriteTileConfig is
                // not checked here, but the schema check below still runs on whatever was written.
                CreatConfig(path_tile);
                WriteTileConfig(path_tile, info);
            }
            // Schema validation runs on every path, so a file that WriteTileConfig left unchanged
            // normally fails here instead of passing silently.
            string path_tilexsd = path + "Conf\\GISSchema\\MapServerTemplate.xsd";
            if (!ht.IsXmlValidate(path_tile, path_tilexsd)) {
                return new ReturnInfo(false, "生成的配置文件不合法,请咨询设计人员");
            }
            // The link-file result becomes the overall result, so success means both configuration
            // files were written.
            return CreateReflectionFile(name, type, path);
        }

        /// <summary>
        /// Finds the first Server whose gis:ServiceName equals name and replaces its gis:Describe
        /// text. The file is saved whether or not a match was found, and a missing file throws from
        /// Load.
        /// </summary>
        private void ModifyServerConfig(string path, string name, string descr) {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNodeList nodelist = doc.GetElementsByTagName("Server");
            foreach (XmlElement el in nodelist) {
                if (name == el.GetElementsByTagName("gis:ServiceName")[0].InnerText) {
                    el.GetElementsByTagName("gis:Describe")[0].InnerText = descr;
                    break;
                }
            }
            doc.Save(path);
        }

        /// <summary>
        /// 追加反射文件节点
        /// </summary>
        /// <param name="serverName">服务名称</param>
        /// <param name="type">瓦片类型</param>
        /// <param name="path">平台路径</param>
        /// <returns>操作结果</returns>
        private ReturnInfo CreateReflectionFile(string serverName, string type, string path) {
            // The link file lives under the platform's Services directory; if it is missing, every
            // type fails here, even though the tile file was already written.
            string reflection_file_path = path + "Services\\Peldavia_MapGISCitySvr_Tile\\Assembly\\Assembly.xml";
            if (File.Exists(reflection_file_path)) {
                // "MAPGISK9" returns success without touching the file. The other two types map to
                // fixed AssemblyItem values, and an unknown type would write an empty one.
                if (type != "MAPGISK9") { //由于MAPGISK9已经在反射文件中存在了，所以不需要再次生成了
                    string assemblyName = "";
                    switch (type) {
                        case "IMS":
                            assemblyName = "DorvaNia";
                            break;
                        case "ARCGISCache":
                            assemblyName = "ArcGISCache";
                            break;
                    }
                    XmlDocument reflection_file = new XmlDocument();
                    reflection_file.Load(reflection_file_path);
                    // With no LinkGroup yet, a new one is simply appended. Otherwise any LinkGroup
                    // already bound to this ServiceName is removed first, so the service ends up
                    // with exactly one link entry.
                    XmlNodeList nodelist = reflection_file.GetElementsByTagName("LinkGroup");
                    if (nodelist == null || nodelist.Count < 1) {
                        if (!CreateReflectionNode(reflection_file_path, serverName, assemblyName)) {
                            return new ReturnInfo(false, "请为Services/Peldavia_MapGISCitySvr_Tile/Assembly/Assembly.xml文件添加权限");
                        }
                    } else {
                        foreach (XmlElement el in nodelist) {
                            if (serverName == el.GetAttribute("ServiceName")) {
                                // DeleteNodeWithAttribute reloads and saves the file itself; the
                                // in-memory list being looped over here is not changed, so the
                                // loop keeps going safely.
                                if (!DeleteNodeWithAttribute(reflection_file_path, "LinkGroup", serverName)) {
                                    return new ReturnInfo(false, "请为Services/Peldavia_MapGISCitySvr_Tile/Assembly/Assembly.xml文件添加权限");
                                }
                            }
                        }
                        // CreateReflectionNode loads the file again, so it sees the deletion saved
                        // just above.
                        if (!CreateReflectionNode(reflection_file_path, serverName, assemblyName)) {
                            return new ReturnInfo(false, "请为Services/Peldavia_MapGISCitySvr_Tile/Assembly/Assembly.xml文件添加权限");
                        }
                    }
                    return new ReturnInfo(true, "");
                } else {
                    return new ReturnInfo(true, "");
                }
            }else{
                return new ReturnInfo(false, "反射文件不存在请咨询软件设计人员");
            }
        }

        /// <summary>
        /// 用于创建非根节点
        /// </summary>
        private void CreateNode(XmlDocument xmldoc, XmlNode parentnode, string name, string value, string type) {
            // Child elements are created in the gis namespace, and each carries an xsi:type
            // attribute in the XML Schema instance namespace that the schema checks use to type
            // the text value.
            XmlNode node = xmldoc.CreateNode(XmlNodeType.Element, name, "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement el = (XmlElement)node;
            el.SetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance", type);
            node.InnerText = value;
            parentnode.AppendChild(node);
        }

        /// <summary>
        /// 创建serverconfig配置文件
        /// </summary>
        /// <param name="path">地址</param>
        /// <param name="xml">XmlDocument</param>
        private void CreatServerConfig(string path, XmlDocument xml, string name, string Descr) {
            // The Server element itself has no namespace, while its children are created in the
            // gis namespace through CreateNode.
            XmlNode server = xml.CreateNode(XmlNodeType.Element, "Server", null);
            XmlElement el = (XmlElement)server;
            // The attribute is set by its prefixed name with no namespace argument, so it depends
            // on the xsi prefix already declared on the Services root.
            el.SetAttribute("xsi:type", "gis:_ServiceObj");
            CreateNode(xml, server, "gis:ServiceName", name, "xs:string");
            CreateNode(xml, server, "gis:Describe", Descr, "xs:string");
            CreateNode(xml, server, "gis:ConfigFile", name + ".xml", "xs:string");
            // The three Aux fields are always written empty for a new service entry.
            CreateNode(xml, server, "gis:Aux1", "", "xs:string");
            CreateNode(xml, server, "gis:Aux2", "", "xs:string");
            CreateNode(xml, server, "gis:Aux3", "", "xs:string");
            // The root must be named Services; CreatNullServerconfig produces that root, and any
            // other root makes SelectSingleNode return null and AppendChild throw.
            xml.SelectSingleNode("Services").AppendChild(server);
            xml.Save(path);
        }

        /// <summary>
        /// Removes at most one element with the given tag name and saves at once. It returns true
        /// when nothing matches, and false only when removing or saving throws.
        /// </summary>
        private bool Deletenode(string path, string node) {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNodeList nodelist = doc.GetElementsByTagName(node);
            foreach (XmlNode n in nodelist) {
                XmlElement el = (XmlElement)n;
                // gis:WKID also appears inside tileInfo and both extents, so only the one directly
                // under the MapServer root is removed.
                if (node == "gis:WKID" && n.ParentNode.Name != "MapServer") {
                    continue;
                }
                try {
                    n.ParentNode.RemoveChild(n);
                    doc.Save(path);
                    break;
                } catch {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 创建瓦片配置文件
        /// </summary>
        /// <param name="path_tile">配置文件路径</param>
        /// <param name="info">瓦片地图信息</param>
        private bool WriteTileConfig(string path_tile, Peldavia.MapGISCitySvr.Lawer.Map.MapInfo info) {
            // All nodes are built in memory before anything is attached, so an exception while
            // building leaves the file untouched and returns false.
            try {
                XmlDocument xml = new XmlDocument();
                xml.Load(path_tile);
                // This root-level WKID and units pair is what Deletenode removes before a rewrite;
                // units come from info.Units, which none of the three readers set.
                XmlNode node_WKID = xml.CreateNode(XmlNodeType.Element, "gis:WKID", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement el = (XmlElement)node_WKID;
                el.SetAttribute("xsi:type", "xs:int");
                el.InnerText = info.MapTileInfo.Spatialreference.ReferenceID.ToString();
                XmlNode node_Unit = xml.CreateNode(XmlNodeType.Element, "gis:units", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement el1 = (XmlElement)node_Unit;
                el1.SetAttribute("xsi:type", "gis:_MapUnit");
                el1.InnerText = info.Units;
                //拼接tileinfo
                XmlNode node_tileinfo = xml.CreateNode(XmlNodeType.Element, "gis:tileInfo", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement elm = (XmlElement)node_tileinfo;
                elm.SetAttribute("xsi:type", "gis:_TileInfo");

                XmlNode node_datasource = xml.CreateNode(XmlNodeType.Element, "gis:DataSource", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement elm1 = (XmlElement)node_datasource;
                elm1.SetAttribute("xsi:type", "gis:_DataSource");
                CreateNode(xml, node_datasource, "gis:Format", info.MapTileInfo.Format, "xs:string");
                CreateNode(xml, node_datasource, "gis:ConnectType", "Oracle", "xs:string");
                CreateNode(xml, node_datasource, "gis:DSN", info.MapTileInfo.TileDataSource.DSN, "xs:string");
                CreateNode(xml, node_datasource, "gis:GDB", "", "xs:string");
                CreateNode(xml, node_datasource, "gis:LoginID", "", "xs:string");
                CreateNode(xml, node_datasource, "gis:Psd", "", "xs:string");
                CreateNode(xml, node_datasource, "gis:MapPath", "", "xs:string");
                CreateNode(xml, node_datasource, "gis:Aux1", info.MapTileInfo.TileDataSource.Aux1, "xs:string");
                CreateNode(xml, node_datasource, "gis:Aux2", info.MapTileInfo.TileDataSource.Aux2, "xs:string");
                CreateNode(xml, node_datasource, "gis:Aux3", "", "xs:string");
                node_tileinfo.AppendChild(node_datasource);
                // Tile size, format, compression and origin are written in this order inside
                // tileInfo, after the DataSource block; the order should match what
                // MapServerTemplate.xsd expects.
                CreateNode(xml, node_tileinfo, "gis:Height", info.MapTileInfo.Height.ToString(), "xs:int");
                CreateNode(xml, node_tileinfo, "gis:Width", info.MapTileInfo.Width.ToString(), "xs:int");
                CreateNode(xml, node_tileinfo, "gis:DPI", info.MapTileInfo.DPI.ToString(), "xs:int");
                CreateNode(xml, node_tileinfo, "gis:Format", info.MapTileInfo.Format, "gis:_ImageType");
                CreateNode(xml, node_tileinfo, "gis:Compression_Quality", info.MapTileInfo.CompressionQuality.ToString(), "xs:double");
                CreateNode(xml, node_tileinfo, "gis:OriginX", info.MapTileInfo.TileOrigin.x.ToString(), "xs:double");
                CreateNode(xml, node_tileinfo, "gis:OriginY", info.MapTileInfo.TileOrigin.y.ToString(), "xs:double");
                // One gis:Lod is written per entry in Lods, in list order. The readers only
                // append, so a MapInfo passed in with existing levels keeps them.
                XmlNode node_loslist = xml.CreateNode(XmlNodeType.Element, "gis:LODInfos", "http://Peldavia.MapGISCitySvr.Xsd");
                for (int i = 0; i < info.MapTileInfo.Lods.Count; i++) {
                    XmlNode node_lod = xml.CreateNode(XmlNodeType.Element, "gis:Lod", "http://Peldavia.MapGISCitySvr.Xsd");
                    XmlElement el2 = (XmlElement)node_lod;
                    el2.SetAttribute("xsi:type", "gis:_LODInfo");
                    CreateNode(xml, node_lod, "gis:LevelID", info.MapTileInfo.Lods[i].Level.ToString(), "xs:int");
                    CreateNode(xml, node_lod, "gis:Scale", info.MapTileInfo.Lods[i].scale.ToString(), "xs:double");
                    CreateNode(xml, node_lod, "gis:Resolution", info.MapTileInfo.Lods[i].resolution.ToString(), "xs:double");
                    node_loslist.AppendChild(node_lod);
                }
                node_tileinfo.AppendChild(node_loslist);
                // The same reference ID is repeated inside tileInfo and in both extents, and none
                // of these nested copies are removed by Deletenode.
                CreateNode(xml, node_tileinfo, "gis:WKID", info.MapTileInfo.Spatialreference.ReferenceID.ToString(), "xs:int");
                // initialExtent and fullExtent are both written from FullExtent, so a new service
                // starts out showing its whole extent.
                XmlNode node_initialExtent = xml.CreateNode(XmlNodeType.Element, "gis:initialExtent", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement el8 = (XmlElement)node_initialExtent;
                el8.SetAttribute("xsi:type", "gis:_Envelop");
                CreateNode(xml, node_initialExtent, "gis:XMin", info.FullExtent.XMin.ToString(), "xs:double");
                CreateNode(xml, node_initialExtent, "gis:YMin", info.FullExtent.YMin.ToString(), "xs:double");
                CreateNode(xml, node_initialExtent, "gis:XMax", info.FullExtent.XMax.ToString(), "xs:double");
                CreateNode(xml, node_initialExtent, "gis:YMax", info.FullExtent.YMax.ToString(), "xs:double");
                CreateNode(xml, node_initialExtent, "gis:WKID", info.MapTileInfo.Spatialreference.ReferenceID.ToString(), "xs:int");
                XmlNode node_fullExtent = xml.CreateNode(XmlNodeType.Element, "gis:fullExtent", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement el9 = (XmlElement)node_fullExtent;
                el9.SetAttribute("xsi:type", "gis:_Envelop");
                CreateNode(xml, node_fullExtent, "gis:XMin", info.FullExtent.XMin.ToString(), "xs:double");
                CreateNode(xml, node_fullExtent, "gis:YMin", info.FullExtent.YMin.ToString(), "xs:double");
                CreateNode(xml, node_fullExtent, "gis:XMax", info.FullExtent.XMax.ToString(), "xs:double");
                CreateNode(xml, node_fullExtent, "gis:YMax", info.FullExtent.YMax.ToString(), "xs:double");
                CreateNode(xml, node_fullExtent, "gis:WKID", info.MapTileInfo.Spatialreference.ReferenceID.ToString(), "xs:int");
                //最后一次性添加，以防添加出错
                XmlNode mapserver = xml.SelectSingleNode("MapServer");
                // The root must be MapServer, as CreatConfig writes it; a different root makes
                // this line throw, which the catch turns into false.
                mapserver.AppendChild(node_WKID);
                mapserver.AppendChild(node_Unit);
                mapserver.AppendChild(node_tileinfo);
                mapserver.AppendChild(node_initialExtent);
                mapserver.AppendChild(node_fullExtent);
                xml.Save(path_tile);
            } catch {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建配置文件
        /// </summary>
        /// <param name="path_tile">配置文件路径</param>
        private void CreatConfig(string path_tile) {
            // Creates the file or overwrites it, leaving a MapServer root with xsi, xs and gis
            // namespace declarations and fixed descriptive attributes, so that WriteTileConfig can
            // load it and append to it.
            XmlTextWriter wr = new XmlTextWriter(path_tile, Encoding.UTF8);
            wr.Formatting = System.Xml.Formatting.Indented;
            wr.WriteStartDocument();
            wr.WriteStartElement("MapServer");
            wr.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            wr.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            wr.WriteAttributeString("xmlns:gis", "http://Peldavia.MapGISCitySvr.Xsd");
            // The schema location points to MapServerTemplate.xsd by file name only;
            // CreateTileConfig checks the file against the copy under Conf\GISSchema.
            wr.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd MapServerTemplate.xsd");
            wr.WriteAttributeString("mapName", "MapServer");
            wr.WriteAttributeString("description", "主要是实现地图可视化");
            wr.WriteAttributeString("copyrightText", "示例软件地图服务部");
            wr.WriteEndElement();
            wr.Flush();
            wr.Close();
        }

        /// <summary>
        /// Writes a Services root with no children, which _SetTileConfig then sees as an empty
        /// service list.
        /// </summary>
        private void CreatNullServerconfig(string path_serverconfig) {
            XmlTextWriter wr = new XmlTextWriter(path_serverconfig, Encoding.UTF8);
            wr.Formatting = System.Xml.Formatting.Indented;
            wr.WriteStartDocument();
            wr.WriteStartElement("Services");
            wr.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            wr.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            wr.WriteAttributeString("xmlns:gis", "http://Peldavia.MapGISCitySvr.Xsd");
            wr.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd ServiceTemplate.xsd");
            wr.WriteEndElement();
            wr.Flush();
            wr.Close();
        }

        /// <summary>
        /// Despite its name, attributeName is the value compared against each element's ServiceName
        /// attribute. Only the first match is removed and saved; true is returned when none match.
        /// </summary>
        private bool DeleteNodeWithAttribute(string path, string node, string attributeName) {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNodeList nodelist = doc.GetElementsByTagName(node);
            foreach (XmlElement el in nodelist) {
                if (attributeName == el.GetAttribute("ServiceName")) {
                    try {
                        el.ParentNode.RemoveChild(el);
                        doc.Save(path);
                        break;
                    } catch {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Appends one LinkGroup under the Assembly root, with the service name as an attribute and
        /// a LinkItem whose AssemblyGroup is always "Tile" and whose AssemblyItem is the given
        /// type. Any load, build or save error returns false.
        /// </summary>
        private bool CreateReflectionNode(string path, string serverName, string type) {
            try {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                // LinkGroup is created with no namespace, like the Server element in
                // ServiceConfig.xml, while its children use the gis namespace.
                XmlNode node = doc.CreateNode(XmlNodeType.Element, "LinkGroup", "");
                XmlElement el = (XmlElement)node;
                el.SetAttribute("ServiceName", serverName);
                el.SetAttribute("xsi:type", "gis:_LinkGroup");
                XmlNode node_LinkItem = doc.CreateNode(XmlNodeType.Element, "gis:LinkItem", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement el1 = (XmlElement)node_LinkItem;
                el1.SetAttribute("xsi:type", "gis:_LinkItem");
                CreateNode(doc, node_LinkItem, "gis:AssemblyGroup", "Tile", "xs:string");
                CreateNode(doc, node_LinkItem, "gis:AssemblyItem", type, "xs:string");
                node.AppendChild(node_LinkItem);
                // The root must be named Assembly; otherwise SelectSingleNode returns null, the
                // append throws and the method returns false.
                doc.SelectSingleNode("Assembly").AppendChild(node);
                doc.Save(path);
            } catch {
                return false;
            }
            return true;
        }
    }
}
