/*
 * Serves web endpoints for pipe network work: finding the fields shared by pipe network layers,
 * replying to offline tasks, listing and editing service-area polygons, and computing layer
 * statistics straight from the geodatabase tables. The GIS calls resolve a map service by name,
 * build a client from that service's GIS server IP and port plus the caller's IP, make one call,
 * and wrap the outcome as a JSON text response. Each Post variant reads a form-encoded body and
 * delegates to its GET counterpart. The statistics methods find the schema that holds MPDB_FCLS,
 * map layer names to FCLSID values, and query the matching "MA" tables. On failure they return
 * success=false with a statusCode and errMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.IO;
using System.Collections.Specialized;
using System.Web;
using System.Data;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using MongoDB.Driver;
using MongoDB.Bson;
using CityServer.MapServer.supportClasses;
using CityServer.MapServer.MessageService;
using CityServer.MapServer.Core;
using CityServer.MapServer.config;
using CityServer.CyberspaceSecurity;
using Peldavia.MapGISCitySvrMedia;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace CityServer.MapServer
{
    public partial class REST:IREST
    { 
        #region 水业务扩展
        /// <summary>
        /// 管网公共字段
        /// </summary>
        /// <param name="mapServerName">地图服务名称，如：lanzhouMap</param>
        /// <param name="pipenetNames">管网名称数组，如：10KV,400V,LAND_LCLS_WATER_PIPELINE</param>
        /// <param name="layerGeometryType">图层空间类型，如：civGeometryPoint、civGeometryPolyline 或 civGeometryPolygon</param>
        /// <param name="hasUNVisible">是否包含非可视字段，默认：FALSE</param>
        /// <returns></returns>
        public Message QueryPipeNetToalFields(string mapServerName, string pipenetNames, string layerGeometryType, string hasUNVisible)
        {
            // The map service is resolved and the client is built before the parameters are
            // checked, so an unknown map service name is handled first. The result is the set of
            // field names that every matching sublayer of the listed pipe networks shares.
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient queryClient = new QueryOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            // pipenetNames and layerGeometryType are required. hasUNVisible is optional and
            // defaults to false, which keeps only visible fields.
            if (string.IsNullOrEmpty(pipenetNames) || string.IsNullOrEmpty(layerGeometryType))
                return WebOperationContext.Current.CreateTextResponse("pipenetNames和layerType为必传参数!", "application/json; charset=utf-8");
            bool hasUN = false;
            // bool.Parse accepts only "true" or "false", in any case and with surrounding
            // whitespace. Any other text throws a FormatException.
            if (!string.IsNullOrEmpty(hasUNVisible))
                hasUN = bool.Parse(hasUNVisible);
            List<string> results = new List<string>();
            string[] pipenet = pipenetNames.Split(',');
            if (pipenet.Length > 0)
            {
                foreach (string pName in pipenet)
                {
                    // A name that does not resolve to a layer, or that resolves to a layer with no
                    // sublayers, is skipped without a message. It therefore does not narrow the
                    // result.
                    LayerDetails pdetail = mapService.GetLayerDetails(pName);
                    if (pdetail == null)
                    {
                        continue;
                    }
                    int opLayerCount = pdetail.subLayers.Count();
                    if (opLayerCount < 1)
                    {
                        continue;
                    }
                    foreach (var i in pdetail.subLayers)
                    {
                        // Each sublayer is looked up again by its id to get its geometry type and
                        // fields. Sublayers of another geometry type, or with no fields, take no
                        // part in the intersection.
                        LayerDetails lyrDetails = mapService.GetLayerDetails(i.id);
                        if (lyrDetails.geometryType != layerGeometryType || lyrDetails.fields.Count() < 1)
                            continue;
                        List<string> lyrComFields = new List<string>();
                        // A field qualifies only if it is editable and not of a double, single,
                        // date or Oracle date type. Invisible fields also qualify when hasUN is
                        // true.
                        foreach (var p in lyrDetails.fields)
                        {
                            if (!hasUN && !p.visible)//可视字段
                                continue;
                            if (!p.editable)//可编辑字段
                                continue;
                            if (p.type == "civFieldTypeDouble" || p.type == "civFieldTypeDate" || p.type == "civFieldTypeOraDate" || p.type == "civFieldTypeSingle")
                                continue;
                            lyrComFields.Add(p.name);
                        }
                        // The first sublayer that has qualifying fields seeds the result, and
                        // every later sublayer intersects with it. For example, [CODE, MATERIAL,
                        // DN] followed by [MATERIAL, DN, DEPTH] leaves [MATERIAL, DN].
                        if (results.Count == 0 && lyrComFields.Count > 0)
                            results = lyrComFields;
                        else
                            results = GetInterSect(results, lyrComFields);
                        // This also ends the request when the first matching sublayer has no
                        // qualifying fields. In that case the else branch intersects two empty
                        // lists.
                        if (results.Count < 1)//管网间不存在公共字段
                            return WebOperationContext.Current.CreateTextResponse("未查询到公共字段!", "application/json; charset=utf-8");
                    }
                }
            }
            // If no sublayer matched the geometry type, results stays empty and the response body
            // is "[]".
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
        }

        public Message QueryPipeNetToalFieldsPost(string mapServerName, System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                string reqParams = reader.ReadToEnd();
                // The body is read as a query string. The geometry type arrives under the key
                // layerType. If pipenetNames is repeated, only its first value is used.
                NameValueCollection postParams = HttpUtility.ParseQueryString(reqParams);
                return QueryPipeNetToalFields(mapServerName, postParams.GetValues("pipenetNames")[0], postParams["layerType"],
                    postParams["hasUNVisible"]);
            }
        }

        public List<string> GetInterSect(List<string> array0, List<string> array1)
        {
            // Enumerable.Intersect keeps the order of array0, drops duplicates, and compares
            // strings ordinally and case-sensitively.
            return array0.Intersect(array1).ToList();
        }
        #endregion
        #region 关联查询

        public Message QueryRelatedRecords(string mapServerName, string layerId, string objectIds, string relationshipId, string geometry, string geometryType, int inSR, string outFields, int outSR, bool returnGeometry, string definitionExpression, string f)
        {
            return null;
        }

        public Message QueryRelatedRecordsPost(string mapServerName, string layerId, System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                string reqParams = reader.ReadToEnd();
                NameValueCollection postParams = HttpUtility.ParseQueryString(reqParams);
                // inSR, outSR and returnGeometry are parsed with int.Parse and bool.Parse, so the
                // form must carry them in parseable form or the call throws before delegation.
                return QueryRelatedRecords(mapServerName, layerId, postParams["objectIds"], postParams["relationshipId"],
                    postParams["geometry"], postParams["geometryType"],int.Parse(postParams["inSR"]), postParams["outFields"], int.Parse(postParams["outSR"]),
                    bool.Parse(postParams["returnGeometry"]), postParams["definitionExpression"], postParams["f"]);
            }
        }
        #endregion

        #region 离线任务辅助功能
        public Message ReplyOfflineTask(string mapServerName, string taskName)
        {
            // The offline client receives the service's own mapName, not the mapServerName from
            // the request URL. The result object is serialized as-is.
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            OfflineTaskClient offlineClient = new OfflineTaskClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            OfflineTaskResult result = offlineClient.ReplyOfflineTask(mapService.mapName, taskName);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }


        #endregion

        #region 服务点
        public Message GetServicePlaceInfo(string mapServerName, string state)
        {
            List<ServicePlaceInfo> list = new List<ServicePlaceInfo>();
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            WebGisPlusClient webGisPlusClient = new WebGisPlusClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            // GetFitNameInfo is called with an empty second argument, and only the first table of
            // the returned DataSet is read.
            DataTable dt = webGisPlusClient.GetFitNameInfo(mapServerName, "").Tables[0];
            string result;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string LocName = dt.Rows[i]["LocName"].ToString();
                string xyPoints = dt.Rows[i]["xyPoints"].ToString();
                string objid = dt.Rows[i]["objid"].ToString();
                // Leading colons are trimmed before splitting. For example, ":active:North"
                // becomes ["active", "North"], giving State "active" and Name "North". A value
                // with no second part is skipped, and any parts after the second are ignored.
                string[] LocNameStr = LocName.TrimStart(':').Split(':');
                if (LocNameStr.Length > 1)
                {
                    // The polygon is serialized on its own and stored as a string. In the
                    // response, Geometry is therefore a JSON text nested inside the list item.
                    Geometry geometry = GISServerK9ClientUtils.XYPoints2Geometry(xyPoints, "civGeometryPolygon");
                    ServicePlaceInfo info = new ServicePlaceInfo();
                    // Convert.ToInt32 throws if objid is not numeric text.
                    info.ID = Convert.ToInt32(objid);
                    info.Name = LocNameStr[1];
                    info.State = LocNameStr[0];
                    info.Geometry = JsonConvert.SerializeObject(geometry);
                    // An empty state returns every parsed row. Otherwise the match is an exact,
                    // case-sensitive string equality.
                    if ((string.IsNullOrEmpty(state)) || info.State == state)
                    {
                        list.Add(info);
                    }
                }
            }
            // The envelope is built by concatenation around the serialized list. An empty table
            // yields "list":[].
            result = "{\"success\": true, \"message\": \"\",\"list\":" + JsonConvert.SerializeObject(list) + "}";
            return WebOperationContext.Current.CreateTextResponse(result, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 保存水务-服务范围
        /// </summary>
        /// <param name="mapServerName">地图服务</param>
        /// <param name="serviceName">服务名称</param>
        /// <param name="state">服务状态</param>
        /// <param name="geometry">幾何要素</param>
        public Message AddServicePlace(string mapServerName, string serviceName, string state, string geometry)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            EditOperClient editclient = new EditOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            // The edit calls use the name from GetMapNameFromServer. The failure body echoes that
            // name together with state and serviceName.
            string mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            // The geometry is expected as polygon JSON. G_AddLocLin takes state before
            // serviceName, and its boolean result decides which response is sent.
            var polygon = CityServer.DataTypes.Polygon.fromJSON(geometry);
            bool blSave= editclient.G_AddLocLin(mapName, polygon, state, serviceName);
            if (!blSave)
            {
                return WebOperationContext.Current.CreateTextResponse("{\"success\": false, \"message\": \"保存失败\", \"mapName\": \"" + mapName + "\", \"state\": \"" + state + "\", \"serviceName\": \"" + serviceName + "\"}", "application/json; charset=utf-8");
            }
            return WebOperationContext.Current.CreateTextResponse("{\"success\": true, \"message\": \"保存成功\"}", "application/json; charset=utf-8");
        }

        public Message AddServicePlacePost(System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                string reqParams = reader.ReadToEnd();
                // All four values, including mapServerName, come from the form body.
                // QueryPipeNetToalFieldsPost, by contrast, takes mapServerName from the route.
                NameValueCollection postParams = HttpUtility.ParseQueryString(reqParams);
                return AddServicePlace(postParams["mapServerName"], postParams["serviceName"], postParams["state"],
                    postParams["geometry"]);
            }
        }

        /// <summary>
        /// 删除水务-服务范围
        /// </summary>
        /// <param name="mapServerName">地图服务</param>
        /// <param name="id">ID</param>
        public Message DeleteServicePlace(string mapServerName, string id)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            EditOperClient editclient = new EditOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            string mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            // The id is passed through as text. A false result from G_DelLocLin produces the
            // failure response.
            if (!editclient.G_DelLocLin(mapName, id))
            {
                return WebOperationContext.Current.CreateTextResponse("{\"success\": false, \"message\": \"删除失败\"}", "application/json; charset=utf-8");
            }
            return WebOperationContext.Current.CreateTextResponse("{\"success\": true, \"message\": \"删除成功\"}", "application/json; charset=utf-8");
        }


        /// <summary>
        /// 保存水务-服务范围
        /// </summary>
        /// <param name="mapServerName">地图服务</param>
        /// <param name="serviceName">服务名称</param>
        /// <param name="state">服务状态</param>
        /// <param name="geometry">幾何要素</param>
        public Message UpdateServicePlace(string mapServerName, string id, string serviceName, string state, string geometry)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            EditOperClient editclient = new EditOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            string mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            bool blSave = false;
            // An update is a delete followed by an add. If the delete fails, nothing is added. If
            // the add fails after a successful delete, the old record stays deleted and the
            // response reports failure.
            if (editclient.G_DelLocLin(mapName, id))
            {
                var polygon = CityServer.DataTypes.Polygon.fromJSON(geometry);
                blSave = editclient.G_AddLocLin(mapName, polygon, state, serviceName);
            }
            if (!blSave)
            {
                return WebOperationContext.Current.CreateTextResponse("{\"success\": false, \"message\": \"保存失败\", \"mapName\": \"" + mapName + "\", \"state\": \"" + state + "\", \"serviceName\": \"" + serviceName + "\"}", "application/json; charset=utf-8");
            }
            return WebOperationContext.Current.CreateTextResponse("{\"success\": true, \"message\": \"保存成功\"}", "application/json; charset=utf-8");
        }

        public Message UpdateServicePlacePost(System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                string reqParams = reader.ReadToEnd();
                NameValueCollection postParams = HttpUtility.ParseQueryString(reqParams);
                // All five values come from the form body and are passed unchanged.
                return UpdateServicePlace(postParams["mapServerName"], postParams["id"], postParams["serviceName"], postParams["state"],
                    postParams["geometry"]);
            }
        }
        #endregion

        /// <summary>
        /// 管线长度统计
        /// </summary>
        /// <param name="areaName"></param>
        /// <param name="layerNames"></param>
        public Message StatisticsMngArea(string areaName,string layerNames)
        {
            // Returns one number per requested layer: the row count of the layer's table, or the
            // sum of 管长 for layers whose name contains 管段. Each value is rounded to two decimals.
            JObject json = new JObject();
            if (string.IsNullOrEmpty(layerNames))
            {
                // When no names are supplied, this fixed list of water network layers is used.
                layerNames = "管段,水表,分区计量表,排气阀门,消防栓,节点,水源,排泥阀门,二次加压设备,阀门";
            }
            string errMsg = "";
            // MPDB_FCLS is found through sys.tables so its schema name can qualify the catalog
            // query. Any error text returns statusCode -1001.
            string sql = "select schema_name(schema_id) from sys.tables where name = 'MPDB_FCLS'";
            string schemaName = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GDBConnectionString, out errMsg).ToString();
            if (!string.IsNullOrEmpty(errMsg))
            {
                json["success"] = false;
                json["statusCode"] = "-1001";
                json["errMsg"] = errMsg;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
            }
            // Quotes are doubled, then each comma becomes a closing quote, a comma and an opening
            // quote. For example, "管段,水表" becomes in('管段','水表').
            sql = "select FCLSID,NAME from [" + schemaName + "].[MPDB_FCLS] where Name in('" + layerNames.ToString().Replace("'", "''").Replace(",", "','") + "')";
            DataTable dtLayer = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GDBConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                json["success"] = false;
                json["statusCode"] = "-1001";
                json["errMsg"] = errMsg;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
            }
            foreach (DataRow dr in dtLayer.Rows)
            {
                string layerName = dr["NAME"].ToString();
                // Each layer's features live in a table named "MA" plus its FCLSID. For example,
                // FCLSID 12 reads MA12.
                sql = "select count(1) from MA" + dr["FCLSID"].ToString();
                if (layerName.Contains("管段"))
                {
                    sql = "select sum(管长) from MA" + dr["FCLSID"].ToString();
                }
                object objVal = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GDBConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    json["success"] = false;
                    json["statusCode"] = "-1002";
                    json["errMsg"] = errMsg;
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
                }
                // A null or empty aggregate, such as the sum over an empty table, is reported as
                // 0. Other values are rounded to two decimals, so 1234.567 becomes 1234.57.
                json[layerName] = (objVal == null || string.IsNullOrEmpty(objVal.ToString())) ? 0 : Math.Round(Convert.ToDouble(objVal.ToString()), 2);
            }

            JObject resultJson = new JObject();
            // The output is rebuilt in request order. A requested name that is absent from
            // MPDB_FCLS appears with a null value.
            foreach (string layer in layerNames.Split(','))
            {
                resultJson[layer] = json[layer];
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultJson), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 分时段分析
        /// </summary>
        /// <param name="gfld">分组字段，如：管材</param>
        /// <param name="sfld">统计字段，如：管长</param>
        /// <param name="stype">统计类型 SUM,COUNT,AVG,MIN,MAX</param>
        /// <param name="sections">字段值范围，如：[[0–20],[20–50],[50–110],[110–250]]</param>
        /// <param name="layerName">图层名称</param>
        public Message Statistics(string gfld, string sfld, string stype, string sections, string layerName)
        {
            // Aggregates sfld grouped by gfld across all listed layers, which are combined with
            // UNION ALL. When sections is given, gfld is instead bucketed into numeric ranges. On
            // success the JSON holds "fields", the labels in order, and "datas", each label mapped
            // to its value.
            JObject json = new JObject();
            string errMsg = "";
            string sql = "";
            List<string> fromSqls = new List<string>();
            json["datas"] = new Newtonsoft.Json.Linq.JObject();
            // stype is written into the SQL as a function name, so a non-empty value must be one
            // of five aggregates, compared case-insensitively. Otherwise statusCode -1000 is
            // returned.
            if (!string.IsNullOrEmpty(stype) && !new[] { "SUM", "COUNT", "AVG", "MIN", "MAX" }.Contains(stype.ToUpperInvariant()))
            {
                json["success"] = false;
                json["statusCode"] = "-1000";
                json["errMsg"] = "统计类型无效";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
            }
            sql = "select schema_name(schema_id) from sys.tables where name = 'MPDB_FCLS'";
            string schemaName = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GDBConnectionString, out errMsg).ToString();
            if (!string.IsNullOrEmpty(errMsg))
            {
                json["success"] = false;
                json["statusCode"] = "-1001";
                json["errMsg"] = errMsg;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
            }

            // groups holds sfld first, then gfld. Each union branch selects them in that order,
            // which keeps the columns aligned across layers.
            string[] layerNames = layerName.Split(',');
            List<string> groups = new List<string>();
            if (!string.IsNullOrEmpty(sfld))
                groups.Add(sfld);
            if (!string.IsNullOrEmpty(gfld))
                groups.Add(gfld);


            foreach (string lname in layerNames)
            {
                // Each name is resolved separately, with quotes doubled. A name with no FCLSID row
                // is skipped and contributes no union branch.
                sql = "select FCLSID from [" + schemaName + "].[MPDB_FCLS] where Name = '" + lname.Replace("'", "''") + "'";
                object oID = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GDBConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    json["success"] = false;
                    json["statusCode"] = "-1001";
                    json["errMsg"] = errMsg;
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
                }
                if (oID == null)
                {
                    continue;
                }
                string  tbname = "MA" + oID.ToString();
                // A layer whose table lacks one of the columns adds no union branch, so every
                // branch selects the same columns.
                bool blAll = true;
                for (int i = 0; i < groups.Count; i++)
                {
                    string item = groups[i];
                   bool blE = DataBaseHelper.ExistColumn(tbname, item, ConnectionStringManager.GDBConnectionString, out errMsg);
                    if(!blE)
                    {
                        blAll = false;
                    }
                }
                // Column names are bracket-quoted through QuoteColumn before being joined into the
                // select list.
                if (blAll && groups.Count > 0)
                    fromSqls.Add("select " + string.Join(",", groups.Select(g => QuoteColumn(g))) + " from " + tbname);
            }

            //如果设置了选项
            if (!string.IsNullOrEmpty(sections))
            {
                // sections is a JSON array of integer arrays, such as [[20],[20,50],[50]]. This
                // example produces the labels "<20", "20~50" and ">=50".
                List<List<int>> secitonsObj = JsonConvert.DeserializeObject<List<List<int>>>(sections);
                JArray datasFields = new JArray();
                for (int i = 0; i < secitonsObj.Count; i++)
                {
                    List<int> o = secitonsObj[i];
                    sql = "select " + stype + "(" + (string.IsNullOrEmpty(sfld) ? "1" : QuoteColumn(sfld)) + ") value from (" + string.Join(" union all ", fromSqls) + ")t where 1=1 ";
                    string sectionVal = null;
                    // A single bound is read as an upper limit in the first section and as a lower
                    // limit in the last one. Every other section must carry two bounds [a, b),
                    // matching a <= gfld < b, because the else branch reads o[1].
                    if (o.Count == 1 && i == 0)
                    {
                        sql += string.Format("and {0} < {1} ", QuoteColumn(gfld), o[0]);
                        sectionVal = string.Format("<{0}", o[0]);
                    }
                    else if (o.Count == 1 && i == secitonsObj.Count - 1)
                    {
                        sql += string.Format("and {0} >= {1}", QuoteColumn(gfld), o[0]);
                        sectionVal = string.Format(">={0}", o[0]);
                    }
                    else
                    {
                        sql += string.Format("and {0} >= {1} and {2} < {3}", QuoteColumn(gfld), o[0], QuoteColumn(gfld), o[1]);
                        sectionVal = string.Format("{0}~{1}", o[0], o[1]);
                    }
                    // Each section runs its own scalar query over the same union. Errors return
                    // statusCode -1002.
                    object value = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GDBConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        json["success"] = false;
                        json["statusCode"] = "-1002";
                        json["errMsg"] = errMsg;
                        return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
                    }
                    datasFields.Add(sectionVal);
                    json["fields"] = datasFields;
                    // An empty result, such as an aggregate over no rows, becomes 0. Other values
                    // pass through Convert.ToInt32, so fractional sums and averages are rounded to
                    // whole numbers.
                    json["datas"][sectionVal] = (string.IsNullOrEmpty(value.ToString()) ? 0 : Convert.ToInt32(value));
                }
            }
            else
            {
                // Null sfld values count as 0, and null gfld values are grouped under "-". Without
                // sfld, the expression aggregates the constant 1, so SUM and COUNT both give row
                // counts per group.
                sql = "select " + stype + "(isnull(" + (string.IsNullOrEmpty(sfld) ? "1" : QuoteColumn(sfld)) + ",0)) value,isnull(" + QuoteColumn(gfld) + ",'-') name from (" + string.Join(" union all ", fromSqls) + ")t group by isnull(" + QuoteColumn(gfld) + ",'-')";
                DataTable dtResult = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GDBConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    json["success"] = false;
                    json["statusCode"] = "-1003";
                    json["errMsg"] = errMsg;
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
                }
                JArray datasFields = new JArray();
                foreach (DataRow dr in dtResult.Rows)
                {
                    string groupV = dr["name"].ToString();
                    datasFields.Add(groupV);
                    json["fields"] = datasFields;
                    // Labels are the group values as text, in the order the database returns them.
                    // Each value is rounded to an int as in the sections branch.
                    json["datas"][groupV] = (string.IsNullOrEmpty(dr["value"].ToString()) ? 0 : Convert.ToInt32(dr["value"]));
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 竣工量统计
        /// </summary>
        public Message StatAddAndScrap(string layerNames, string groupFields)
        {
            // Requires layerNames and groupFields. For each layer, it totals rows, or 管长 for
            // layers whose name contains 管段, per year of that layer's date column. The result maps
            // each requested layer to an array of {year, value}.
            JObject json = new JObject();
            string errMsg= "";
            if(string.IsNullOrEmpty(layerNames)||string.IsNullOrEmpty(groupFields))
            {
                json["success"] = false;
                json["statusCode"] = "-1000";
                json["errMsg"] = "参数不能为空";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
            }
            string sql = "select schema_name(schema_id) from sys.tables where name = 'MPDB_FCLS'";
            string schemaName = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.GDBConnectionString, out errMsg).ToString();
            if (!string.IsNullOrEmpty(errMsg))
            {
                json["success"] = false;
                json["statusCode"] = "-1001";
                json["errMsg"] = errMsg;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
            }
            // The IN list is built as in StatisticsMngArea. A catalog query error returns
            // statusCode -1002.
            sql = "select FCLSID,NAME from [" + schemaName + "].[MPDB_FCLS] where Name in('" + layerNames.ToString().Replace("'", "''").Replace(",", "','") + "')";
            DataTable dtLayer = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GDBConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                json["success"] = false;
                json["statusCode"] = "-1002";
                json["errMsg"] = errMsg;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
            }
            // Date fields are paired with layers by the position of each layer's name in the
            // request.
            string[] groupFlds = groupFields.Split(',');
            for (int j = 0; j < dtLayer.Rows.Count; j++)
            {
                DataRow dr = dtLayer.Rows[j];
                // k is the layer's position in the comma-split request. groupFields must have an
                // entry at each such position. For example, layers "管段,阀门" with fields "A,B" read
                // column A for 管段 and column B for 阀门.
                int k = Array.IndexOf(layerNames.Split(','), dr["NAME"].ToString());
                string groupFld = QuoteColumn(groupFlds[k]);
               
                // A layer whose table lacks its date column is skipped, so it appears as null in
                // the final output.
                bool blE = DataBaseHelper.ExistColumn("MA" + dr["FCLSID"].ToString(), groupFlds[k], ConnectionStringManager.GDBConnectionString, out errMsg);
                if (!blE)
                    continue;

                string layerName = dr["NAME"].ToString();
                // Style 120 formats a date as yyyy-mm-dd hh:mi:ss, and varchar(4) keeps only the
                // year. For example, 2015-06-01 groups under "2015".
                sql = "select count(1) value,convert(varchar(4)," + groupFld + ",120) time from MA" + dr["FCLSID"].ToString() + " group by convert(varchar(4)," + groupFld + ",120)";
                if (layerName.Contains("管段"))
                {
                    sql = "select sum(管长) value,convert(varchar(4)," + groupFld + ",120) time from MA" + dr["FCLSID"].ToString() + " group by convert(varchar(4)," + groupFld + ",120)";
                }
                DataTable dtResult = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GDBConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    json["success"] = false;
                    json["statusCode"] = "-1003";
                    json["errMsg"] = errMsg;
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(json), "application/json; charset=utf-8");
                }
                JArray datasFields = new JArray();
                for (int i = 0; i < dtResult.Rows.Count; i++)
                {
                    string timeV = dtResult.Rows[i]["time"].ToString();
                    // Rows whose date is null produce an empty year and are left out. The
                    // remaining years appear in the order the database returns them, and each
                    // value is rounded to two decimals.
                    if (!string.IsNullOrEmpty(timeV))
                    {
                        JObject jt = new JObject();
                        jt["year"] = timeV;
                        jt["value"] = Math.Round(Convert.ToDouble(dtResult.Rows[i]["value"].ToString()), 2);
                        datasFields.Add(jt);
                    }
                }
                json[layerName] = datasFields;
            }
            JObject resultJson = new JObject();
            // The output is rebuilt in request order. Layers not found or skipped carry null
            // values.
            foreach (string layer in layerNames.Split(','))
            {
                resultJson[layer] = json[layer];
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultJson), "application/json; charset=utf-8");
        }

        private static string QuoteColumn(string columnName)
        {
            // Null or empty names are returned unchanged. Otherwise each "]" is doubled and the
            // whole name is wrapped in brackets, so a]b becomes [a]]b].
            if (string.IsNullOrEmpty(columnName))
                return columnName;
            return "[" + columnName.Replace("]", "]]") + "]";
        }

    }
}
