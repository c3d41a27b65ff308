/*
 * Converts points between GPS latitude/longitude and a map's plane X/Y, going through WGS84 and a
 * transformation config chosen per map. The GPS side can be plain WGS84, GCJ-02 (gcj02/gaode) or
 * Baidu. GpsToGisXY and GisXYToGps wrap their result in a {success, message, data} JSON text
 * response on the current WCF web context, while GisXYToGpsJson returns a bare {lon, lat}.
 * GetTransConfigMapName finds the CIV_MAPCONFIGS row whose layer URL ends in mapName and maps that
 * row's Title to a website in Web4Config.xml. It then loads the named trans_params JSON file and
 * caches it per mapName in a static dictionary.
 */
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Xml;
using MelteRa.res;
using static MelteRa.Model.XYModal;
using System.IO;
using System.Data;
using MelteRa.MapXyTrans;

namespace MelteRa.DAL
{
    public class ToolOper
    {
        /// <summary>
        /// Works in three steps: normalise the input to WGS84 according to type, resolve the map's
        /// config, then run CoorTransForward. Blank parameters and config lookup errors come back
        /// as success false with a message, not as exceptions.
        /// </summary>
        public Message GpsToGisXY(string lat, string lon, string type, string mapName="")
        {
            JObject jResult = new JObject();
            if (string.IsNullOrWhiteSpace(lat) || string.IsNullOrWhiteSpace(lon) || string.IsNullOrWhiteSpace(type))
            {
                jResult["success"] = false;
                jResult["message"] = "请检查参数是否传递正确！";
                jResult["data"] = "";
                ////用自定义的方式来返回
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jResult), "application/json; charset=utf-8");
            }
            double dbX=0, dbY=0, x=0, y=0;
            // Matching is exact and case-sensitive. Only "gcj02", "gaode" and "baidu" trigger a
            // datum shift; any other type, e.g. "wgs84", is taken as already WGS84.
            switch (type)
            {
                case "gcj02":
                case "gaode":
                    // Longitude is passed first, and the outs land so that x holds latitude and y
                    // holds longitude, the same layout the default branch builds.
                    WGS84Convert.FromGCJ02(DBTool.ToDouble(lon), DBTool.ToDouble(lat), out y, out x);
                    break;
                case "baidu":
                    WGS84Convert.FromBaidu09(DBTool.ToDouble(lon), DBTool.ToDouble(lat), out y, out x);
                    break;
                default:
                    x = DBTool.ToDouble(lat);
                    y = DBTool.ToDouble(lon);
                    break;
            }

            string err="";
            // An empty mapName returns null with err still empty, so the call goes on and
            // CoorTransForward receives a null config.
            CoorTransConfig transConfig = GetTransConfigMapName(mapName,out err);
            if(!string.IsNullOrWhiteSpace(err))
            {
                jResult["success"] = false;
                jResult["message"] = err+":请检查mapName是否正确";
                jResult["data"] = "";
                ////用自定义的方式来返回
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jResult), "application/json; charset=utf-8");
            }
            CoorTrans.CoorTransForward(x, y, out dbX, out dbY, transConfig);
            jResult["success"] = true;
            jResult["message"] = "";
            JObject data = new JObject();
            // The axes are swapped on output: data.x takes dbY and data.y takes dbX, each rounded
            // to 3 decimals. For example, dbX 3301234.56789 and dbY 512345.6789 give x 512345.679
            // and y 3301234.568.
            data["x"] = Math.Round(dbY,3);
            data["y"] = Math.Round(dbX, 3);
            jResult["data"] = data;
            ////用自定义的方式来返回
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jResult), "application/json; charset=utf-8");
        }

        public Message GisXYToGps(string x, string y, string type,string mapName="")
        {
            JObject data = GisXYToGpsJson(x, y, type, mapName);
            JObject jResult = new JObject();
            // GisXYToGpsJson always sets both keys and writes numbers on success. This test is
            // therefore true only on its blank-string paths, which cover missing parameters and
            // config errors alike.
            if (string.IsNullOrWhiteSpace(data["lon"].ToString())||string.IsNullOrWhiteSpace(data["lat"].ToString()))
            {
                jResult["success"] = false;
                jResult["message"] = "请检查参数是否传递正确！";
                jResult["data"] = "";
            }
            else
            {
                jResult["success"] = true;
                jResult["message"] = "";
                jResult["data"] = data;
            }
            ////用自定义的方式来返回
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jResult), "application/json; charset=utf-8");
        }

        /// <summary>
        /// On blank input or a config error, both lon and lat are empty strings and the error text
        /// is dropped.
        /// </summary>
        public JObject GisXYToGpsJson(string x, string y, string type, string mapName = "")
        {
            JObject data = new JObject();
            if (string.IsNullOrWhiteSpace(x) || string.IsNullOrWhiteSpace(y) || string.IsNullOrWhiteSpace(type))
            {
                data["lon"] = "";
                data["lat"] = "";
                return data;
            }
            double lat = 0, lon = 0, dbX = 0, dbY = 0;
            string err = "";
            CoorTransConfig transConfig = GetTransConfigMapName(mapName, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                data["lon"] = "";
                data["lat"] = "";
                return data;
            }
            // x and y go in swapped, mirroring the output swap in GpsToGisXY: x=512345.679,
            // y=3301234.568 enters as (3301234.568, 512345.679). dbX then serves as latitude and
            // dbY as longitude below.
            CoorTrans.CoorTransBackward(DBTool.ToDouble(y), DBTool.ToDouble(x), out dbX, out dbY, transConfig);
            switch (type)
            {
                case "gcj02":
                case "gaode":
                    WGS84Convert.ToGCJ02(dbY, dbX, out lon, out lat);
                    break;
                case "baidu":
                    WGS84Convert.ToBaidu09(dbY, dbX, out lon, out lat);
                    break;
                default:
                    lat = dbX;
                    lon = dbY;
                    break;
            }
            data["lon"] = Math.Round(lon, 6);
            data["lat"] = Math.Round(lat, 6);
            return data;
        }
        /// <summary>
        /// Static, so every instance and request shares it, keyed by the exact mapName. Only
        /// successful loads are stored, and each failed lookup repeats the XML, database and file
        /// reads.
        /// </summary>
        private static Dictionary<string, CoorTransConfig> mapTransDic = new Dictionary<string, CoorTransConfig>();
        public CoorTransConfig GetTransConfigMapName(string mapName,out string err)
        {
            err = "";
            try
            {
                if (string.IsNullOrWhiteSpace(mapName))
                {
                    return null;
                }
                // The lock covers only this lookup and the final store, not the loading in
                // between. Two first requests for one mapName can both load the file, and the
                // later store wins.
                lock (mapTransDic)
                {
                    if (mapTransDic.ContainsKey(mapName))
                    {
                        return mapTransDic[mapName];
                    }
                }
                CoorTransConfig transConfig = new CoorTransConfig();
                XmlDocument webConfig = new XmlDocument();
                XmlReaderSettings set = new XmlReaderSettings();
                set.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\Web4Config.xml", set))
                {
                    webConfig.Load(reader);
                }
                if (webConfig == null)
                {
                    err = "配置解析错误";
                    return null;
                }
                string transName = "";
                string schemeName = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_MAPCONFIGS");
                // An empty CIV_MAPCONFIGS returns null with err empty, the same result as an empty
                // mapName.
                if (dt == null || dt.Rows.Count < 1)
                {
                    return null;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    MapConfigNew mapInfo = JsonConvert.DeserializeObject<MapConfigNew>(DBTool.ToString(dr["ConfigJSON"]));
                    if (mapInfo == null)
                    {
                        err = "配置解析错误";
                        return null;
                    }
                    Config2d config2d = mapInfo.config2d;
                    // A layer matches when the text after its last '/' equals mapName exactly,
                    // e.g. ".../MapServer/Pipes" matches "Pipes". A trailing slash leaves an empty
                    // last segment and no match, and a null layers list or url throws into the
                    // catch.
                    for (int i = 0; i < config2d.layers.Count; i++)
                    {
                        string url = config2d.layers[i].url;
                        int urlLength = url.Split('/').Length;
                        if (url.Split('/')[urlLength - 1] == mapName)
                        {
                            schemeName = DBTool.ToString(dr["Title"]);
                            break;
                        }
                    }
                    // The first row with a matching layer wins, and later rows are not read.
                    if (!string.IsNullOrWhiteSpace(schemeName))
                    {
                        break;
                    }
                }
                if (schemeName == "")//未查询到方案名
                {
                    err = "未查询到方案名称";
                    return null;
                }
                XmlNodeList websiteNodeList = webConfig.SelectNodes("/configuration/website");
                if (websiteNodeList == null)
                {
                    err = "未查询到客户端";
                    return null;
                }
                foreach (XmlNode websiteNode in websiteNodeList)
                {
                    XmlNode mapSelectNode = websiteNode.SelectSingleNode("mapSelect");
                    if (mapSelectNode != null)
                    {
                        if (schemeName == mapSelectNode.InnerText.Trim())
                        {
                            // The search stops at the first website whose trimmed mapSelect equals
                            // the scheme title, even if it lacks transParams. That leaves
                            // transName empty and leads to the error below.
                            if (websiteNode.SelectSingleNode("transParams") == null)
                            {
                                break;
                            }
                            transName = websiteNode.SelectSingleNode("transParams").InnerText.Trim();
                            break;
                        }
                    }
                }
                if (string.IsNullOrWhiteSpace(transName))
                {
                    err = "未查询到转换参数:可能是未关联地图方案";
                    return null;
                }
                string transFile = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\trans_params\" + transName + ".json";
                // If the parameter file is absent, err is set, null is returned and nothing is cached.
                if (File.Exists(transFile))
                {
                    transConfig = CoorTrans.ReLoad(transFile, 3);
                }
                else
                {
                    err = "未查询到转换参数文件";
                    return null;
                }
                lock (mapTransDic)
                {
                    mapTransDic[mapName] = transConfig;
                }
                return transConfig;
            }
            catch (Exception ex)
            {
                // err is still empty here, because every assignment inside the try returns at
                // once, so it ends up holding only the exception message and the caller sees a
                // failed lookup.
                err += ex.Message;
                return null;
            }

        }
    }
}
