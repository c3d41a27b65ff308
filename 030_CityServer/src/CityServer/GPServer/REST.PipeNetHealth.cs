/*
 * Serves the pipe-network health analysis endpoints of the REST service. It scores pipes from one
 * day's patrol tracks through the GIS profile-map client, asks the GIS server to create or extend
 * the health indicator table, and keeps three JSON settings files in the solution's config folder.
 * PipeNetHealthSettings01.json holds the rank rules, PipeNetHealthSettings.json holds the
 * indicator item list, and PipeNetHealthSettings02.json holds associated areas keyed by name plus
 * related menu name. Every edit reads the whole file, changes the list in memory and rewrites the
 * file with FileMode.Create, so a missing file acts as an empty list. Each Post variant reads its
 * body with the system default encoding and hands the extracted field to the plain method.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.IO;
using System.Linq;
using System.Text;
using CityServer.GPServer.supportClasses;
using CityServer.DataTypes;
using CityServer.Lawer;
using ICSharpCode.SharpZipLib.Zip;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.directOperateGISDatabase;
using CityServer.Lawer.GISServerK9;
using System.Web;
using Newtonsoft.Json;
namespace CityServer.GPServer
{
    public partial class REST : IREST
    {
        #region 健康度分析

        /// <summary>
        /// 通过巡检数据进行评分
        /// </summary>
        /// <returns></returns>
        public Message PatrolAnly(string mapServerName, string date)
        {
            // Passed unchanged to the GIS client as an attribute filter, so only pipes whose 管径
            // value exceeds 50 take part in scoring.
            string whereClause = "管径 > 50";

            // These starting values are always replaced by the parsed date below, because date is
            // never empty by the time it is split.
            int iDay = 26;
            int iMonth = 7;
            int iYear = 2016;
            if (string.IsNullOrEmpty(date))//如果没有时间，默认前一天时间
            {
                // An empty date means the calendar day before the server's local current time,
                // formatted so that the split below finds year, month and day in that order.
                date = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            }

            // Expects year-month-day. int.Parse accepts leading zeros, so a month of 07 becomes 7.
            // Fewer than three parts throws IndexOutOfRangeException, a non-numeric part throws
            // FormatException, and any parts after the third are ignored.
            var dateString = date.Split('-');
            iYear = int.Parse(dateString[0]);
            iMonth = int.Parse(dateString[1]);
            iDay = int.Parse(dateString[2]);
            List<string> listPointTxt = new List<string>();
            // The window runs from 00:00:00 to 23:59:59 of the parsed day. Month and day are
            // inserted without padding, so month 7 prints as 7. Rows with ERRORTYPE 1 are
            // excluded, and the ordering by PATROLTIME makes the tracks reach the GIS client in
            // time order.
            string sql = string.Format("select TRACESTR from PATROLHISTORY where PATROLTIME >= '{0}-{1}-{2} 00:00:00' and PATROLTIME <= '{0}-{1}-{2} 23:59:59' and ERRORTYPE != 1  order by PATROLTIME ", iYear, iMonth, iDay);
            using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.PatrolConnectionString))
            {
                con.Open();
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, con))
                {
                    using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each TRACESTR is reduced to "x,y|x,y" text. A track with no usable
                            // segment becomes an empty string but is still added and sent on.
                            listPointTxt.Add(this.CvtPatrolTxtToPointTxt(reader[0].ToString()));
                        }
                    }
                }
            }

            MapServiceInfo mapservice = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // The client carries the caller's IP, taken from the current request.
            ProfileMapClient client = new ProfileMapClient(mapservice, ClientInfo.GetClientIP());
            foreach (string PointTxt in listPointTxt)
            {
                // The layer lookup is repeated for every track. When the map service has no
                // civFeatureTypeJSLine layer, every track is skipped and the method still returns
                // normally.
                if (mapservice.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine").Count > 0)
                {
                    // Only the first matching layer is used. The day, month and year are the
                    // parsed values, so all tracks are scored against the same day.
                    client.PatrolAnly(mapservice, mapservice.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine").ElementAt(0).id, PointTxt, 5.0, iDay, iMonth, iYear, whereClause);
                }
            }

            // The response body is the server's current date, not the analysed date, sent as plain
            // text with a JSON content type.
            return WebOperationContext.Current.CreateTextResponse(DateTime.Now.ToString("yyyy-MM-dd"), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 通过巡检数据进行评分 poat方式
        /// </summary>
        /// <returns></returns>
        public Message PatrolAnlyPost(string mapServerName, Stream requestStream)
        {
            // Unlike the other Post methods, the whole body is taken as the date text without form
            // parsing. An empty body therefore falls back to the previous day.
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                return PatrolAnly(mapServerName, sr.ReadToEnd());
            }
        }

        /// <summary>
        /// 转换巡检数据成为复合线
        /// </summary>
        /// <param name="strPathTxt"></param>
        /// <returns></returns>
        private string CvtPatrolTxtToPointTxt(string strPathTxt)
        {
            string strRetval = string.Empty;
            // Each '|' item is one patrol point with comma-separated fields. Field 0 is dropped,
            // and fields 1 and 2 are kept as the coordinate pair.
            string[] items = strPathTxt.Split('|');
            foreach (string item in items)
            {
                string[] lonlat = item.Split(',');
                // Items with fewer than three fields, including the empty item after a trailing
                // '|', are skipped instead of raising an error.
                if (lonlat.Length < 3) continue;
                // Round-tripping through double normalises the text (116.30 becomes 116.3) but
                // uses the current culture. A non-numeric field throws FormatException and aborts
                // the whole request.
                string str1 = string.Format("{0},{1}|", Convert.ToDouble(lonlat[1]).ToString(), Convert.ToDouble(lonlat[2]).ToString()); //116.328825415012,39.8831790870919|116.325423909276,39.8832032777878
                strRetval += str1;
            }

            // Removes the separator left after the last point. For example,
            // "a,116.3,39.8|b,116.4,39.9" becomes "116.3,39.8|116.4,39.9".
            return strRetval.TrimEnd('|');
        }

        /// <summary>
        /// 创建管网健康性分析指标数据表
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        public Message CreateHealthTbl(string mapServerName)
        {
            string strRetval = string.Empty;
            MapServiceInfo mapservice = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // Layers from GetJSLayers are preferred. GetRQLayers is tried only when the first call
            // returns null or an empty list.
            var layerInfos = mapservice.GetJSLayers();
            if (layerInfos == null || layerInfos.Count < 1)
            {
                layerInfos = mapservice.GetRQLayers();
            }

            if (layerInfos == null || layerInfos.Count < 1)
            {
                // Thrown when the service has neither kind of layer; the message names the two
                // supported network kinds.
                throw new Exception("不支持该图层,需要供水管网或燃气管网");
            }

            ProfileMapClient client = new ProfileMapClient(mapservice, ClientInfo.GetClientIP());
            // Only the first layer's table is created. The GIS client reports success as the exact
            // string "1", and any other reply becomes an exception.
            strRetval = client.CreateHealthTbl(mapservice, layerInfos[0].id);
            if (strRetval != "1")
            {
                throw new Exception("创建失败");
            }

            return WebOperationContext.Current.CreateTextResponse("1", "application/json; charset=utf-8");
        }

        /// <summary>
        /// 创建管网健康性分析指标数据表 post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message CreateHealthTblPost(string mapServerName, Stream requestStream)
        {
            using (var sr = new StreamReader(requestStream, Encoding.Default))
            {
                // The body is parsed as form data, but CreateHealthTbl takes only the map server
                // name, so the result depends on the route value alone.
                var nameValueCollection = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return this.CreateHealthTbl(mapServerName);
            }
        }

        /// <summary>
        /// 对指标进行分级
        /// </summary>
        /// <param name="mapServerName">服务的名称</param>
        public void GetChartSeriesData(string mapServerName)
        {
            //读取文件
            string jsonData = "";
            // Reads the same rank-rule file that SavePipeNetHealthExpress writes and
            // GetPipeNetHealthExpress returns, here deserialized as PipeNetHealthStatting.
            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings01.json");
            if (File.Exists(filePath))
            {
                using (var fs = File.OpenRead(filePath))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        jsonData = reader.ReadToEnd();
                    }
                }
            }

            // When the file is missing, jsonData stays at its initial value. The method only
            // continues if deserialization yields an object.
            var expressions = JsonConvert.DeserializeObject<PipeNetHealthStatting>(jsonData);
            if (expressions == null)
            {
                return;
            }

            using (GisDataHelp gisHelp = new GisDataHelp())
            {
                string status = "运行中";
                // Health table for line features whose status is 运行中. GisDataHelp is disposed at
                // the end of the using block, which closes whatever it holds open.
                string tableName = gisHelp.GetTableName(status, ClsType.Line, TableType.Health);
                // The stored condition text is inserted as an SQL expression and evaluated per
                // row. The outer query takes its maximum and minimum over the whole table to give
                // the value range.
                string queryString = string.Format("select max(result) maxValue, min(result) minValue from (select ({0}) result from {1}) t", expressions.condition, tableName);
                double lowerRange = 0, upperRange = 0;
                using (var reader = gisHelp.QueryReader(queryString))
                {
                    // If the query returns no row, both bounds stay 0 and the equality check below
                    // ends the method.
                    if (reader.Read())
                    {
                        lowerRange = double.Parse(reader["minValue"].ToString());
                        upperRange = double.Parse(reader["maxValue"].ToString());
                    }
                }

                // A zero-width range cannot be split into grades. For example, if every row
                // evaluates to 3, then min = max = 3 and the method returns.
                if (lowerRange == upperRange)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 保存管网健康性分析管网等级划分规则
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public Message SavePipeNetHealthExpress(string mapServerName, string info)
        {
            // A null or empty info gets a JSON fault response and leaves the file on disk
            // untouched.
            if (string.IsNullOrEmpty(info))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("参数不能为空"), "application/json; charset=utf-8");
            }

            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings01.json");
            // FileMode.Create replaces any existing rules file completely. The text is stored
            // exactly as received, without JSON validation, so GetPipeNetHealthExpress later
            // returns it verbatim.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                using (var writer = new StreamWriter(fs))
                {
                    writer.Write(info);
                    writer.Close();
                }
            }

            return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("设置成功"), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 保存管网健康性分析管网等级划分规则 post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message SavePipeNetHealthExpressPost(string mapServerName, Stream requestStream)
        {
            var sr = new StreamReader(requestStream, Encoding.Default);
            // ParseQueryString URL-decodes the body. If the info field is absent, the lookup
            // yields null and the save call answers with its empty-parameter fault.
            var nameValueCollection = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return this.SavePipeNetHealthExpress(mapServerName, nameValueCollection["info"]);
        }

        /// <summary>
        /// 获得管网健康性分析管网等级划分规则
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        public Message GetPipeNetHealthExpress(string mapServerName)
        {
            string jsonData = "";
            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings01.json");
            // An existing file is returned as stored text, without being parsed again.
            if (File.Exists(filePath))
            {
                using (var fs = File.OpenRead(filePath))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        jsonData = reader.ReadToEnd();
                    }
                }
            }
            else
            {
                // With no file yet, clients still receive a well-formed object whose ranks list is
                // empty.
                jsonData = JsonConvert.SerializeObject(new PipeNetHealthExpress() { ranks = new List<PipeNetHealthRankSection>() });
            }
            return WebOperationContext.Current.CreateTextResponse(jsonData, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获得管网健康性分析管网等级划分规则 post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message GetPipeNetHealthExpressPost(string mapServerName, Stream requestStream)
        {
            return this.GetPipeNetHealthExpress(mapServerName);
        }

        /// <summary>
        /// 添加管网健康性分析指标项
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="itemInfo"></param>
        /// <returns></returns>
        public Message AddPipeNetHealthItem(string mapServerName, string itemInfo)
        {
            // Guards against an empty parameter before parsing, so fromJSON only sees non-empty
            // text.
            if (string.IsNullOrEmpty(itemInfo))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("参数不能为空"), "application/json; charset=utf-8");
            }

            // fromJSON signals unparsable input by returning null, which is turned into a format
            // fault.
            var currentItem = PipeNetHealthItem.fromJSON(itemInfo);
            if (currentItem == null)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("itemInfo参数格式不正确"), "application/json; charset=utf-8");
            }

            var mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // civFeatureTypeRQLine is tried first and civFeatureTypeJSLine second, the opposite
            // order from CreateHealthTbl.
            var layerInfos = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
            if (layerInfos == null || layerInfos.Count == 0)
            {
                layerInfos = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
            }

            if (layerInfos == null || layerInfos.Count == 0)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("管网元数据类型不正确"), "application/json; charset=utf-8");
            }

            // Built without the caller's IP, unlike the clients in PatrolAnly and CreateHealthTbl.
            ProfileMapClient client = new ProfileMapClient(mapService);
            // Asks the GIS server to add the indicator to the first layer's health table, passing
            // the item name followed by ",7". Any reply other than "1" stops the method before the
            // settings file is read or written.
            if (client.UpdateHealthTblStru(mapService, layerInfos[0].id, 0, currentItem.name + ",7") != "1")
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("添加指标到管网出错，请检查GIS服务器"), "application/json; charset=utf-8");
            }

            List<PipeNetHealthItem> items = new List<PipeNetHealthItem>();
            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings.json");
            if (File.Exists(filePath))
            {
                string jsonData = "";
                using (var fs = File.OpenRead(filePath))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        jsonData = reader.ReadToEnd();
                    }

                    // The custom converter is needed to rebuild PipeNetHealthItem instances from
                    // the stored JSON. Items keep their file order.
                    items = JsonConvert.DeserializeObject<List<PipeNetHealthItem>>(jsonData, new JsonPipeNetHealthItemConverter());
                }
            }

            // Names must be unique in the list. The comparison is exact and case-sensitive, so "A"
            // and "a" count as different items.
            if (items.Exists(item => item.name == currentItem.name))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("同名的指标项已经存在"), "application/json; charset=utf-8");
            }

            // New items always go to the end of the list, and the whole list is then written back
            // over the old file.
            items.Add(currentItem);
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                using (var writer = new StreamWriter(fs))
                {
                    writer.Write(JsonConvert.SerializeObject(items));
                    writer.Close();
                }
            }

            return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("添加成功"), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 添加管网健康性分析指标项 post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message AddPipeNetHealthItemPost(string mapServerName, Stream requestStream)
        {
            var sr = new StreamReader(requestStream, Encoding.Default);
            var nameValueCollection = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return this.AddPipeNetHealthItem(mapServerName, nameValueCollection["itemInfo"]);
        }

        /// <summary>
        /// 更新管网健康性分析指标项
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="itemInfo"></param>
        /// <returns></returns>
        public Message UpdatePipeNetHealthItem(string mapServerName, string itemInfo)
        {
            if (string.IsNullOrEmpty(itemInfo))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("参数不能为空"), "application/json; charset=utf-8");
            }

            // The name inside itemInfo is the key for finding the item, so this method cannot
            // rename an item; a changed name makes the lookup below fail.
            var newItem = PipeNetHealthItem.fromJSON(itemInfo);
            if (newItem == null)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("itemInfo参数格式不正确"), "application/json; charset=utf-8");
            }

            List<PipeNetHealthItem> items = new List<PipeNetHealthItem>();
            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings.json");
            // If the file is missing, the list stays empty and every update is reported as not
            // found.
            if (File.Exists(filePath))
            {
                string jsonData = "";
                using (var fs = File.OpenRead(filePath))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        jsonData = reader.ReadToEnd();
                    }

                    items = JsonConvert.DeserializeObject<List<PipeNetHealthItem>>(jsonData, new JsonPipeNetHealthItemConverter());
                }
            }

            var oldItem = items.Find(item => item.name == newItem.name);
            if (oldItem == null)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("指标项不经存在"), "application/json; charset=utf-8");
            }

            //替换掉旧值
            int iIndex = items.IndexOf(oldItem);
            items.Remove(oldItem);
            items.Insert(iIndex, newItem);

            // Unlike AddPipeNetHealthItem, no GIS call is made, so only the stored definition
            // changes.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                using (var writer = new StreamWriter(fs))
                {
                    writer.Write(JsonConvert.SerializeObject(items));
                    writer.Close();
                }
            }

            return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("修改成功"), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 更新管网健康性分析指标项 post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message UpdatePipeNetHealthItemPost(string mapServerName, Stream requestStream)
        {
            var sr = new StreamReader(requestStream, Encoding.Default);
            var nameValueCollection = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return this.UpdatePipeNetHealthItem(mapServerName, nameValueCollection["itemInfo"]);
        }

        /// <summary>
        /// 获得管网健康性分析指标项
        /// </summary>
        /// <returns></returns>
        public Message GetPipeNetHealthItems(string mapServerName)
        {
            // A missing file yields an empty JSON array rather than an error.
            string jsonData = "[]";
            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings.json");
            if (File.Exists(filePath))
            {
                using (var fs = File.OpenRead(filePath))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        // The stored text is returned as is, without the custom converter or any
                        // re-serialization.
                        jsonData = reader.ReadToEnd();
                    }
                }
            }

            return WebOperationContext.Current.CreateTextResponse(jsonData, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获得管网健康性分析指标项 post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message GetPipeNetHealthItemsPost(string mapServerName, Stream requestStream)
        {
            return this.GetPipeNetHealthItems(mapServerName);
        }

        /// <summary>
        /// 添加管网健康性分析关联区域
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="areaInfo"></param>
        /// <returns></returns>
        public Message AddPipeNetHealthAssiArea(string mapServerName, string areaInfo)
        {
            // An area is identified by the pair of name and relatedMenuName, so the same name may
            // exist once under each menu.
            var newAraa = PipeNetHealthAssiArea.fromJSON(areaInfo);
            if (newAraa == null)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("areaInfo参数格式不正确"), "application/json; charset=utf-8");
            }

            List<PipeNetHealthAssiArea> items = new List<PipeNetHealthAssiArea>();
            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings02.json");
            if (File.Exists(filePath))
            {
                string jsonData = "";
                using (var fs = File.OpenRead(filePath))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        jsonData = reader.ReadToEnd();
                    }

                    // JsonGeometryConverter is needed to rebuild each area's geometry from the
                    // stored JSON.
                    items = JsonConvert.DeserializeObject<List<PipeNetHealthAssiArea>>(jsonData, new JsonGeometryConverter());
                }
            }

            // Rejects only an exact match on both keys; a matching name under another menu is
            // accepted.
            if (items.Exists(item => item.name == newAraa.name && item.relatedMenuName == newAraa.relatedMenuName))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("同名的区域已经存在"), "application/json; charset=utf-8");
            }

            // The area is appended and the whole list overwrites PipeNetHealthSettings02.json,
            // creating the file on the first add.
            items.Add(newAraa);
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                using (var writer = new StreamWriter(fs))
                {
                    writer.Write(JsonConvert.SerializeObject(items));
                    writer.Close();
                }
            }

            return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("添加成功"), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 添加管网健康性分析关联区域 post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message AddPipeNetHealthAssiAreaPost(string mapServerName, Stream requestStream)
        {
            var sr = new StreamReader(requestStream, Encoding.Default);
            var nameValueCollection = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return this.AddPipeNetHealthAssiArea(mapServerName, nameValueCollection["areaInfo"]);
        }

        /// <summary>
        /// 更新管网健康性分析关联区域
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="areaInfo"></param>
        /// <returns></returns>
        public Message UpdatePipeNetHealthAssiArea(string mapServerName, string areaInfo)
        {
            var newAraa = PipeNetHealthAssiArea.fromJSON(areaInfo);
            if (newAraa == null)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("areaInfo参数格式不正确"), "application/json; charset=utf-8");
            }

            List<PipeNetHealthAssiArea> items = new List<PipeNetHealthAssiArea>();
            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings02.json");
            if (File.Exists(filePath))
            {
                string jsonData = "";
                using (var fs = File.OpenRead(filePath))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        jsonData = reader.ReadToEnd();
                    }

                    items = JsonConvert.DeserializeObject<List<PipeNetHealthAssiArea>>(jsonData, new JsonGeometryConverter());
                }
            }

            // Found by the same name plus menu pair used when adding.
            var oldItem = items.Find(item => item.name == newAraa.name && item.relatedMenuName == newAraa.relatedMenuName);
            if (oldItem == null)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("区域不存在"), "application/json; charset=utf-8");
            }

            //更新旧值
            oldItem.geometry = newAraa.geometry;
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                using (var writer = new StreamWriter(fs))
                {
                    writer.Write(JsonConvert.SerializeObject(items));
                    writer.Close();
                }
            }

            return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("添加成功"), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 更新管网健康性分析关联区域 post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message UpdatePipeNetHealthAssiAreaPost(string mapServerName, Stream requestStream)
        {
            var sr = new StreamReader(requestStream, Encoding.Default);
            var nameValueCollection = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return this.UpdatePipeNetHealthAssiArea(mapServerName, nameValueCollection["areaInfo"]);
        }

        /// <summary>
        /// 获得管网健康性分析关联区域
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="relatedMenuName">相关菜单名称</param>
        /// <returns></returns>
        public Message GetPipeNetHealthAssiAreas(string mapServerName, string relatedMenuName)
        {
            List<PipeNetHealthAssiArea> items = new List<PipeNetHealthAssiArea>();
            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings02.json");
            if (File.Exists(filePath))
            {
                using (var fs = File.OpenRead(filePath))
                {
                    // This initial value is always replaced by the file contents, because this
                    // block runs only when the file exists.
                    string jsonData = "[]";
                    using (var reader = new StreamReader(fs))
                    {
                        jsonData = reader.ReadToEnd();
                    }

                    items = JsonConvert.DeserializeObject<List<PipeNetHealthAssiArea>>(jsonData, new JsonGeometryConverter());
                }
            }

            var results = new List<PipeNetHealthAssiArea>();
            // Exact match on relatedMenuName. When the Post form lacks the field, null is passed
            // and only areas whose relatedMenuName is null are returned.
            foreach (var item in items)
            {
                if (item.relatedMenuName == relatedMenuName)
                {
                    results.Add(item);
                }
            }

            // Matching areas are re-serialized with default settings, so the geometry output may
            // differ in form from the stored text.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获得管网健康性分析关联区域 post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message GetPipeNetHealthAssiAreasPost(string mapServerName, Stream requestStream)
        {
            var sr = new StreamReader(requestStream, Encoding.Default);
            var nameValueCollection = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return this.GetPipeNetHealthAssiAreas(mapServerName, nameValueCollection["relatedMenuName"]);
        }

        /// <summary>
        /// 删除管网健康性分析关联区域
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="name"></param>
        /// <param name="relatedMenuName">相关菜单名称</param>
        /// <returns></returns>
        public Message DeletePipeNetHealthAssiArea(string mapServerName, string name, string relatedMenuName)
        {
            List<PipeNetHealthAssiArea> items = new List<PipeNetHealthAssiArea>();
            var filePath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "PipeNetHealthSettings02.json");
            if (File.Exists(filePath))
            {
                string jsonData = "";
                using (var fs = File.OpenRead(filePath))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        jsonData = reader.ReadToEnd();
                    }

                    items = JsonConvert.DeserializeObject<List<PipeNetHealthAssiArea>>(jsonData, new JsonGeometryConverter());
                }
            }

            // A request naming no stored area changes nothing in the list.
            var oldItem = items.Find(item => item.name == name && item.relatedMenuName == relatedMenuName);
            if (oldItem != null)
            {
                items.Remove(oldItem);
            }

            // The list is rewritten and success is reported even when nothing was removed. If the
            // file did not exist, it is created holding an empty array.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                using (var writer = new StreamWriter(fs))
                {
                    writer.Write(JsonConvert.SerializeObject(items));
                    writer.Close();
                }
            }

            return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("删除成功"), "application/json; charset=utf-8");
        }
        #endregion
    }
}
