/*
 * Serves the hydrant QR-code app. A scan resolves the scanned code to a GIS feature number, either
 * from the 消防栓台账表 ledger or by searching the configured map layers in a growing box around the
 * phone's position, and returns ledger and GIS attributes as JSON. Save and bind calls write back
 * through one MERGE statement, and unbind uses a plain UPDATE. Save and bind on a GIS-linked
 * hydrant first compare 所在位置 and, if it changed, start a workflow case for the matching 管网所所长
 * users. All SQL is built as text, with values passed through SqlText and column names through
 * SqlName.
 */
using CityServer.MelriLio.Model;
using System.ServiceModel.Web;
using CityServer.LogManager;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.proxy;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityWorkFlow.Module;
using CityWorkFlow.workflow.taskhandler;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using TelnoDex;

namespace CityServer.MelriLio
{
    public class AppScanOper
    {
        /// <summary>
        /// Comma-separated list of layer names that both the spatial search and GisQueryFeature
        /// walk in order. It is read from the data dictionary once, when the class is first used.
        /// </summary>
        public static string layerNames = WorkFlowSupport.getNodeFromDataDic("智能感知设备", "智能消防栓").NODEVALUE;
        /// <summary>
        /// Upper bound for the search half-width in ScanDeviced, in the same units as the x and y
        /// coordinates. Parsed at type initialization, so a non-numeric dictionary value makes
        /// every member of the class throw a TypeInitializationException.
        /// </summary>
        static double configTolerance_d = double.Parse(WorkFlowSupport.getNodeFromDataDic("智能感知半径", "智能消防栓").NODEVALUE);
        /// <summary>
        /// Comma-separated attribute names shown as detailFields in the scan response. They are
        /// read from the GIS feature or, failing that, from ledger columns of the same name.
        /// </summary>
        private static string dictionaryData = WorkFlowSupport.getNodeFromDataDic("消防栓APP扫描详情", "智能消防栓").NODEVALUE;

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, and concatenating null yields an empty literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a column name in brackets and doubles any closing bracket, e.g. a]b becomes
        /// [a]]b]. A null name becomes [].
        /// </summary>
        private static string SqlName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Runs one spatial attribute query per layer against the given envelope and returns one
        /// list per layer that had hits. Layers with no hits are left out, so the outer Count
        /// equals the number of layers that matched.
        /// </summary>
        static List<List<LayerFeature>> QueryFeature(MapServiceInfo serverInfo, QueryOperClient client, string[] layerNameArr, Extent extent, string geometryType)
        {
            List<List<LayerFeature>> resultLayerFeatures = new List<List<LayerFeature>>();
            Geometry geometry;
            geometry = GISServerK9ClientUtils.GetGeometryFromJSON(extent.toJSONString(), geometryType);
            foreach (var layerName in layerNameArr)
            {
                try
                {
                    var layerDetails = serverInfo.GetLayerDetails(layerName);
                    // An empty filter string is passed, and the result is handed to AttQuery as
                    // the field list for this layer.
                    var fields = GISServerK9ClientUtils.GetFieldsByFilter("", layerDetails.fields);
                    // An empty where clause means only the geometry filter limits the features.
                    var Features = client.AttQuery(serverInfo.mapName, layerDetails.id, layerDetails.geometryType, "", fields, geometryType, geometry, true);
                    if (Features == null || Features.Count == 0) continue;
                    var layerFeatures = new List<LayerFeature>();
                    foreach (var item in Features)
                    {
                        var layerFeature = new LayerFeature();
                        layerFeature.layerName = layerName;
                        layerFeature.attributes = item.attributes;
                        layerFeature.geometry = item.geometry;
                        layerFeature.symbol = item.symbol;
                        layerFeatures.Add(layerFeature);
                    }
                    resultLayerFeatures.Add(layerFeatures);
                    continue;
                }
                catch (Exception ex)
                {
                    continue;
                }
            }
            return resultLayerFeatures;
        }

        /// <summary>
        /// Finds the single hydrant feature near xy, given as "x,y", and returns its 编号 with its
        /// layer in gisLayer. An empty return means failure, and err then explains why, always
        /// prefixed with the final search half-width once the search has run. Exceptions, including
        /// a malformed xy, are caught and their message is appended to err.
        /// </summary>
        private static string ScanDeviced(string xy,MapServiceInfo serverInfo, QueryOperClient client, double tolerance,out string gisLayer,out string err)
        {
            err = "";
            gisLayer = "";
            try
            {
                if(string.IsNullOrWhiteSpace(layerNames))
                {
                    err = "请联系管理员配置感知图层";
                    return "";
                }
                // A requested tolerance at or above the configured bound is replaced by 6, e.g.
                // tolerance 12 with bound 10 gives 6.
                if (tolerance >= configTolerance_d)
                {
                    tolerance = 6;
                }
                var detailsSp = xy.Split(',');
                var x = double.Parse(detailsSp[0]);
                var y = double.Parse(detailsSp[1]);
                var detailsSp2 = layerNames.Split(',');

                string geometryType = "civGeometryEnvelope";
                Extent extentObj = new Extent();
                // First pass uses a half-width of tolerance/2+0.5, e.g. tolerance 4 gives delta
                // 2.5 and a 5×5 box around the point.
                var delta = tolerance / 2 + 0.5;
                extentObj.xmax = x + delta;
                extentObj.xmin = x - delta;
                extentObj.ymax = y + delta;
                extentObj.ymin = y - delta;
                Geometry geometry=GISServerK9ClientUtils.GetGeometryFromJSON(extentObj.toJSONString(), geometryType);
                List<List<LayerFeature>> features = QueryFeature(serverInfo, client, detailsSp2, extentObj, geometryType);
                if (features.Count == 0)
                {
                    // Second pass widens to tolerance+0.5, e.g. 4.5 for tolerance 4.
                    delta = tolerance + 0.5;
                    extentObj = new Extent();
                    extentObj.xmax = x + delta;
                    extentObj.xmin = x - delta;
                    extentObj.ymax = y + delta;
                    extentObj.ymin = y - delta;
                    features = QueryFeature(serverInfo, client, detailsSp2, extentObj, geometryType);
                }
                if (features.Count == 0)
                {
                    // Then grows by 0.5 per query until something is found or delta reaches the
                    // bound. With delta 4.5 and bound 10, the queries run at 5, 5.5 … 10, and at
                    // most one step can pass the bound.
                    while (features.Count == 0 && delta < configTolerance_d)
                    {
                        delta = delta + 0.5;
                        extentObj = new Extent();
                        extentObj.xmax = x + delta;
                        extentObj.xmin = x - delta;
                        extentObj.ymax = y + delta;
                        extentObj.ymin = y - delta;
                        features = QueryFeature(serverInfo, client, detailsSp2, extentObj, geometryType);
                    }
                }
                err += "感知半径：" + delta + "米；";
                if (features.Count == 0)
                {
                    err += "1:当前消防栓可能未纳入管网数据管理，请联系管理员检查数据";
                    return "";
                }
                else if (features.Count > 1)
                {
                    var gisCodesStr = new List<string>();
                    foreach(var item in features)
                    {
                        gisCodesStr.Add(DBTool.ToString(item[0].attributes["编号"]));
                    }
                    err += "1:当前位置存在多个消防栓【" + string.Join(",", gisCodesStr) + "】，智能感知可能不准确，请在系统后台手动关联";
                    return "";
                }
                var zeroo = features[0];
                if (zeroo == null || zeroo.Count == 0)
                {
                    err += "2:当前消防栓可能未纳入管网数据管理，请联系管理员检查数据";
                    return "";
                }
                else if (zeroo.Count > 1)
                {
                    List<string> gisCodesStr = new List<string>();
                    foreach (var zi in zeroo)
                    {
                        gisCodesStr.Add(DBTool.ToString(zi.attributes["编号"]));
                    }
                    err += "2:当前位置存在多个消防栓【" + string.Join(",", gisCodesStr) + "】，智能感知可能不准确，请在系统后台手动关联";
                    return "";
                }
                if (!zeroo[0].attributes.ContainsKey("编号"))
                {
                    err += "后台数据缺少编号字段，请联系管理员";
                    return "";
                }
                var gisCode = DBTool.ToString(zeroo[0].attributes["编号"]);
                gisLayer = zeroo[0].layerName;
                if (string.IsNullOrWhiteSpace(gisCode))
                {
                    err += "消防栓编号不能为空，请联系管理员";
                    return "";
                }
                Logger.Append("智能感知", "智能消防栓", 1, "sucess", "gisCode：" + gisCode+ "感知半径："+delta, "");
                return gisCode;
            }
            catch (Exception ex)
            {
                err += ex.Message;
                return "";
            }
        }

        /// <summary>
        /// Scan endpoint. It first looks the code up in the ledger as 消防栓识别码 or 消防栓编号, and only
        /// falls back to ScanDeviced when no GIS编号 is stored there. statusCode ends as 0000 when a
        /// GIS编号 is known, 0002 when sensing failed, and the response is built in every case so the
        /// app can still show and edit ledger data.
        /// </summary>
        public static System.ServiceModel.Channels.Message AppScanGetHydrantInfo(string hydrantCode, string xy, string tolerance)
        {
            Logger.Append("App扫码", "智能消防栓", 1, "info", "hydrantCode:"+hydrantCode+";xy:"+xy+ ";tolerance:" + tolerance, "");
            Results<AppScanModal> result = new Results<AppScanModal>();
            result.say.errMsg = "网络请求错误";
            result.say.statusCode = "0001";
            var serverInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(ConfigurationManager.AppSettings["MapServerName"]);
            // The client is created before the ledger lookup, so both ScanDeviced and
            // GisQueryFeature reuse it.
            var client = new QueryOperClient(serverInfo.GetGISServerIP(), serverInfo.GetGISServerPort(),
                       Common.supportClasses.ClientInfo.GetClientIP());
            string sqlGisCode = "select GIS编号, GIS图层 from 消防栓台账表 where (消防栓识别码='" + SqlText(hydrantCode) + "' or 消防栓编号 = '" + SqlText(hydrantCode) + "')";
            var gisCodeData = DataBaseHelper.ExecuteDataTable(sqlGisCode);
            string gisCode = null;
            string gisLayer = null;
            if (gisCodeData != null && gisCodeData.Rows.Count > 0)
            {
                var row = gisCodeData.Rows[0];
                gisCode = DBTool.ToString(row["GIS编号"]);
                gisLayer = DBTool.ToString(row["GIS图层"]);
            }
            if(string.IsNullOrWhiteSpace(gisCode))
            {
                string err = "";
                // tolerance is parsed only on this path and outside any try, so a non-numeric
                // value throws out of the method. The ledger's GIS图层 is replaced by the layer
                // where sensing found the feature.
                gisCode = ScanDeviced(xy, serverInfo, client, double.Parse(tolerance), out gisLayer,out err);
                if(string.IsNullOrWhiteSpace(gisCode))
                {
                    result.say.errMsg = "定位精度差,消防栓智能感知失败";
                    result.say.statusCode = "0002";
                    Logger.Append("App扫码", "智能消防栓", 1, "err", "hydrantCode:" + hydrantCode + ";xy:" + xy + ";tolerance:" + tolerance+ ";errMsg"+err, "");
                }
            }
            if(!string.IsNullOrWhiteSpace(gisCode))
            {
                result.say.errMsg = "";
                result.say.statusCode = "0000";
                Logger.Append("App扫码", "智能消防栓", 1, "sucess", "hydrantCode:" + hydrantCode + ";xy:" + xy + ";tolerance:" + tolerance, "");
            }
            // Second ledger lookup, also matching the resolved GIS编号, so a row linked by GIS
            // number alone still prefills the edit fields. Only the first row is used.
            sqlGisCode = "select * from 消防栓台账表 where 1=1 ";
            List<string> conditionArr = new List<string>();
            conditionArr.Add("消防栓识别码='" + SqlText(hydrantCode) + "'");
            conditionArr.Add("消防栓编号='" + SqlText(hydrantCode) + "'");
            if (!string.IsNullOrWhiteSpace(gisCode)) conditionArr.Add("GIS编号='" + SqlText(gisCode) + "'");
            sqlGisCode += " and (" + string.Join(" or ",conditionArr)+")";
            var data = DataBaseHelper.ExecuteDataTable(sqlGisCode);
            DataRow dataRow = null;
            if (data != null && data.Rows.Count > 0) dataRow = data.Rows[0];
            string glgsbh = "";
            string glry = "";
            string glrydh = "";
            string yl = "";
            string yxzt = "";
            string ch = "";
            string szwz = "";
            if (dataRow != null)
            {
                glgsbh = DBTool.ToString(dataRow["管理单位"]);
                glry = DBTool.ToString(dataRow["管理人员"]);
                glrydh = DBTool.ToString(dataRow["联系电话"]);
                yl = DBTool.ToString(dataRow["压力"]);
                yxzt = DBTool.ToString(dataRow["运行状态"]);
                ch = DBTool.ToString(dataRow["厂家"]);
                szwz = DBTool.ToString(dataRow["所在位置"]);
                DBTool.ToString(dataRow["位置"]);
            }

            // hasBind needs a row where the GIS编号 and the scanned code agree. Below, it is true
            // only when a gisCode is known and the first value the query returns, converted to an
            // int, is above zero.
            sqlGisCode = "select * from 消防栓台账表 where GIS编号='"+SqlText(gisCode)+"' and (消防栓识别码='" + SqlText(hydrantCode) + "' or 消防栓编号 = '" + SqlText(hydrantCode) + "')";
            
            AppScanModal model = new AppScanModal();
            model.gisCode = gisCode;
            model.gisLayer = gisLayer;
            model.hasBind = !string.IsNullOrWhiteSpace(gisCode)&&DBTool.ToInt(DataBaseHelper.ExecuteScalar(sqlGisCode))>0 ;
            // The app edits these fields. The scanned code is always sent back as 消防栓识别码, even
            // when the ledger has no row.
            model.editFields.Add(new TableValue("消防栓识别码", hydrantCode));
            model.editFields.Add(new TableValue("管理单位", glgsbh));
            model.editFields.Add(new TableValue("管理人员", glry));
            model.editFields.Add(new TableValue("联系电话", glrydh));
            model.editFields.Add(new TableValue("压力", yl));
            model.editFields.Add(new TableValue("运行状态", yxzt));
            model.editFields.Add(new TableValue("厂家", ch));
            model.editFields.Add(new TableValue("所在位置", szwz));

            var fieldShow = dictionaryData.Split(',');

            if(!string.IsNullOrWhiteSpace(gisCode))
            {
                // When a GIS feature matches the code, its attributes fill detailFields, and a
                // configured name missing from the feature gets an empty value.
                var feature = GisQueryFeature(layerNames.Split(','), gisCode, serverInfo, client,out string nameFind);
                if (feature != null)
                {
                    foreach(var item in fieldShow)
                    {
                        var value = feature.attributes.ContainsKey(item) ? DBTool.ToString(feature.attributes[item]) : "";
                        model.detailFields.Add(new TableValue(item, value));
                    }
                }
            }
            // Fallback to the ledger row. Each configured name must be a column of 消防栓台账表, because
            // the DataRow indexer throws for an unknown column.
            if(model.detailFields.Count==0)
            {
                foreach(var item in fieldShow)
                {
                    var value = dataRow != null ? DBTool.ToString(dataRow[item]) : "";
                    model.detailFields.Add(new TableValue(item, value));
                }
            }

            result.getMe.Add(model);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result),
"application/json; charset=utf-8");
        }

        /// <summary>
        /// Looks up a feature by 编号 layer by layer and returns the first feature of the first layer
        /// with any hit, reporting that layer in layerNameFind. It returns null with an empty name
        /// when no layer matches, and a layer whose query throws is skipped.
        /// </summary>
        public static Feature GisQueryFeature(string[] layerNameArr, string gisCode, MapServiceInfo serverInfo, QueryOperClient client,out string layerNameFind)
        {
            foreach (var layerName in layerNameArr)
            {
                try
                {
                    var layerDetails = serverInfo.GetLayerDetails(layerName);
                    var fields = GISServerK9ClientUtils.GetFieldsByFilter("", layerDetails.fields);
                    var Features = client.AttQuery(serverInfo.mapName, layerDetails.id, layerDetails.geometryType, "编号='" + SqlText(gisCode) + "'", fields, null, null, true);

                    if (Features == null || Features.Count == 0)
                    {
                        continue;
                    }
                    layerNameFind = layerName;
                    return Features[0];
                }
                catch (Exception ex)
                {
                    continue;
                }
            }
            layerNameFind = "";
            return null;
        }

        /// <summary>
        /// Saves app edits. Without a gisCode, the MERGE is keyed on hydrantCode alone and no
        /// workflow starts. With a gisCode, the 所在位置 check runs first, then the MERGE is keyed on
        /// GIS编号 alone, with hydrantCode passed as empty.
        /// </summary>
        internal static Status AppScanUpdateHydrantInfo(string userID,string hydrantCode, string gisCode, List<TableValue> tvs)
        {
            Logger.Append("App保存", "智能消防栓", 1, "info", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode + ",tvs:" + JsonConvert.SerializeObject(tvs), "");
            Status status = new Status();
            if (string.IsNullOrWhiteSpace(gisCode))
            {
                status = UpdateHydrantInfo(hydrantCode, "", tvs);
            }
            else
            {
                UpdateHydrantInfoToGis(userID, gisCode, tvs);
                // The workflow step returns nothing, so the ledger update runs whether or not a
                // case was created.
                status = UpdateHydrantInfo("", gisCode, tvs);
            }
            if(status == null||status.statusCode!="0000")
            {
                Logger.Append("App保存失败", "智能消防栓", 1, "err", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode + ",tvs:" + JsonConvert.SerializeObject(tvs), "");
            }
            else
            {
                Logger.Append("App保存成功", "智能消防栓", 1, "sucess", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode + ",tvs:" + JsonConvert.SerializeObject(tvs), "");
            }
            return status;
        }

        /// <summary>
        /// Clears 消防栓识别码 on every ledger row with the given GIS编号. hydrantCode is only checked for
        /// presence and logged, not used in the WHERE clause. Success means at least one row
        /// changed; otherwise statusCode stays 0001.
        /// </summary>
        internal static Status AppScanUnBindHydrantInfo(string hydrantCode, string gisCode)
        {
            Logger.Append("App解绑", "智能消防栓", 1, "info", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode, "");
            Status status = new Status();
            status.statusCode = "0001";
            status.errMsg = "网络异常";
            if (string.IsNullOrWhiteSpace(hydrantCode)|| string.IsNullOrWhiteSpace(gisCode))
            {
                status.statusCode = "0002";
                status.errMsg = "此二维码未绑定当前消防栓，无需解绑";
                Logger.Append("App解绑失败", "智能消防栓", 1, "err", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode, "");
                return status;
            }
            var num = DataBaseHelper.ExecuteNonQuery("update 消防栓台账表 set 消防栓识别码='' where GIS编号='" + SqlText(gisCode) + "'");
            if(num>0)
            {
                Logger.Append("App解绑成功", "智能消防栓", 1, "info", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode, "");
                status.statusCode = "0000";
                status.errMsg = "";
                return status;
            }
            Logger.Append("App解绑失败", "智能消防栓", 1, "err", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode, "");
            return status;
        }

        /// <summary>
        /// Links a scanned code to a GIS feature. A gisCode is required. The MERGE then matches on
        /// either key, so an existing row for the code or for the GIS number is updated and given
        /// the other key, and a new row is inserted otherwise.
        /// </summary>
        internal static Status AppScanBindHydrantInfo(string userID,string hydrantCode, string gisCode, List<TableValue> tvs)
        {
            Logger.Append("App绑定", "智能消防栓", 1, "info", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode + ",tvs:" + JsonConvert.SerializeObject(tvs), "");
            Status status = new Status();
            if (string.IsNullOrWhiteSpace(gisCode))
            {
                status.statusCode = "0001";
                status.errMsg = "GIS中可能不存在此消防栓或附近消防栓较密集，请联系管理员手动绑定";
                Logger.Append("App绑定失败", "智能消防栓", 1, "err", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode + ",tvs:" + JsonConvert.SerializeObject(tvs), "");
                return status;
            }
            // Drops any 消防栓识别码 entry the app sent, so the binding is set only from the hydrantCode
            // argument. This changes the caller's list.
            var removeIndex = tvs.FindIndex(item => item.FieldName == "消防栓识别码");
            if (removeIndex > -1) tvs.RemoveAt(removeIndex);
            
            UpdateHydrantInfoToGis(userID, gisCode, tvs);
            status = UpdateHydrantInfo(hydrantCode, gisCode,  tvs);
            if (status == null||status.statusCode!="0000")
            {
                Logger.Append("App绑定失败", "智能消防栓", 1, "err", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode + ",tvs:" + JsonConvert.SerializeObject(tvs), "");
            }
            else
            {
                Logger.Append("App绑定成功", "智能消防栓", 1, "sucess", "hydrantCode:" + hydrantCode + ";gisCode:" + gisCode + ",tvs:" + JsonConvert.SerializeObject(tvs), "");
            }
            return status;
        }

        /// <summary>
        /// Builds one MERGE that updates the matching ledger row or inserts a new one. A row
        /// matches when either supplied non-empty key agrees. Example: hydrantCode A1, gisCode
        /// empty, tvs [压力=0.3] gives ON (T.消防栓识别码 = T1.消防栓识别码), SET 消防栓识别码='A1' , [压力]='0.3', and
        /// INSERT (消防栓识别码,[压力]) VALUES ('A1','0.3'). Success is 0000 when the helper reports no
        /// error text.
        /// </summary>
        private static Status UpdateHydrantInfo(string hydrantCode, string gisCode, List<TableValue> tvs)
        {
            Status status = new Status();
            status.errMsg = "网络错误";
            status.statusCode = "000";
            if(string.IsNullOrWhiteSpace(hydrantCode)&& string.IsNullOrWhiteSpace(gisCode))
            {
                status.errMsg = "请检查数据请求参数";
                return status;
            }
            // Removes the identifier pair from tvs so it is not written twice. This also mutates
            // the caller's list.
            var removeIndex = tvs.FindIndex(item => item.FieldName == "消防栓识别码");
            if (removeIndex > -1) tvs.RemoveAt(removeIndex);
            string errMessage = "";
            var zreo = new List<string>();
            // Source row for the ON clause. Both keys are always present, with an empty key
            // becoming ''.
            zreo.Add("'"+SqlText(hydrantCode)+"' as 消防栓识别码");
            zreo.Add("'" + SqlText(gisCode) + "' as GIS编号");
            var firstConditionArr = new List<string>();
            if (!string.IsNullOrWhiteSpace(hydrantCode))firstConditionArr.Add("消防栓识别码='" + SqlText(hydrantCode) + "'");
            if (!string.IsNullOrWhiteSpace(gisCode))firstConditionArr.Add("GIS编号='" + SqlText(gisCode) + "'");

            var varInsertFns = new List<string>();
            var varInsertValues = new List<string>();
            // The insert always writes 消防栓识别码, so a call keyed only by gisCode inserts it as ''.
            varInsertFns.Add("消防栓识别码");
            varInsertValues.Add("'" + SqlText(hydrantCode) + "'");
            if (!string.IsNullOrWhiteSpace(gisCode))
            {
                varInsertFns.Add("GIS编号");
                varInsertValues.Add("'"+SqlText(gisCode)+"'");
                
            }
            foreach (var item in tvs)
            {
                // Each edited field goes into both the SET list and the INSERT lists, keeping
                // their column order aligned.
                firstConditionArr.Add(SqlName(item.FieldName) + "='" + SqlText(item.FieldValue) + "'");
                varInsertFns.Add(SqlName(item.FieldName));
                varInsertValues.Add("'" + SqlText(item.FieldValue) + "'");
            }
            string varInsertClause = "("+string.Join(",",varInsertFns)+") values ("+ string.Join(",", varInsertValues) + ")";
            string varSelectClause = string.Join(" , ",zreo);
            string varSetValue = string.Join(" , ", firstConditionArr);
            var tiaojian = new List<string>();
            if (!string.IsNullOrWhiteSpace(hydrantCode)) tiaojian.Add("T.消防栓识别码 = T1.消防栓识别码");
            if (!string.IsNullOrWhiteSpace(gisCode)) tiaojian.Add("T.GIS编号=T1.GIS编号");
            string varCondition = string.Join(" or ", tiaojian);
            var strMerge = @"merge into [消防栓台账表] T
                        using (select " + varSelectClause + @") T1 on (" + varCondition + @")
                        when matched then update set " + varSetValue + @"
                        when not matched then insert " + varInsertClause + @"; ";
            Logger.Append("智能消防栓", "智能消防栓", 1, "sql", strMerge, "");
            int iRet = DataBaseHelper.ExecuteNonQuery(strMerge, out errMessage);
            status.errMsg = errMessage;
            if(string.IsNullOrWhiteSpace(errMessage))
                status.statusCode = "0000";
            return status;
        }

        /// <summary>
        /// Starts a workflow case when the edited 所在位置 differs from the ledger row with this GIS编号
        /// that is not marked deleted. It returns silently when there is no such row, no change, or
        /// a user not in a 类型=1 group. Failures are only logged.
        /// </summary>
        private static void UpdateHydrantInfoToGis(string userID,string gisNumber, List<TableValue> tvs)
        {
            string errM = "";
            string statusCode = "0000";
            string newValue = "";
            var mj = tvs.Find(e => e.FieldName == "位置")?.FieldValue;
            var locationValue = tvs.Find(e => e.FieldName == "所在位置");
            // If tvs has no 所在位置 entry, newValue stays empty, so any non-empty stored value counts
            // as a change.
            if (locationValue != null) newValue = locationValue.FieldValue;

            string sqlSel = @"select 坐标位置,所在位置,位置 from 消防栓台账表 where GIS编号='" + SqlText(gisNumber) + "' and (是否删除=0 or 是否删除 is null)";
            var dd = DataBaseHelper.ExecuteDataTable(sqlSel, out errM);
            if (dd == null || dd.Rows.Count == 0)
            {
                return;
            }
            var dr = dd.Rows[0];
            var szzb = DBTool.ToString(dr["位置"]);
            var szwz = DBTool.ToString(dr["所在位置"]);
            List<string> convertStrs = new List<string>();
            List<string> oldConvertStrs = new List<string>();

            // Half-width commas and colons become full-width so they cannot clash with the
            // "field:value" pairs joined by commas in NewAtt and OldAtt.
            szwz = szwz.Replace(',', '，').Replace(':', '：');
            newValue = newValue.Replace(',', '，').Replace(':', '：');

            if (szwz != newValue)
            {
                oldConvertStrs.Add("所在位置:" + szwz);
                convertStrs.Add("所在位置:" + newValue);
            }
            if (convertStrs.Count == 0)
            {
                return;
            }
            //查是否有管网所所长
            var yonghu = DataBaseHelper.ExecuteDataTable(@"select a.用户ID,a.名称,c.名称 部门,c.编码 from FLOW_USERS a
                                join FLOW_USER_ROLE b on a.用户ID=b.用户ID
                                join FLOW_GROUPS c on c.机构ID=b.机构ID where a.用户ID=" + DBTool.ToInt(userID) + " and c.类型=1 ", out errM);
            if (yonghu == null || yonghu.Rows.Count == 0)
            {
                return;
            }
            // Picks active users of the group named 管网所所长 who also belong to a 类型=1 group with the
            // same 编码 as the reporting user's group. Their IDs become the case handlers.
            var suozhang = DataBaseHelper.ExecuteDataTable(@"select t.用户ID from 
                                        (select t2.用户ID,t2.名称,t1.机构ID from FLOW_USER_ROLE t1,FLOW_USERS t2 where 
                                        机构ID =" + DBTool.ToString(DataBaseHelper.ExecuteScalar("select 机构ID from FLOW_GROUPS where 名称='管网所所长'", out errM)) + @"  
                                        and t1.用户ID = t2.用户ID and t2.状态 = '正常')t
                                        join FLOW_USER_ROLE c on c.用户ID=t.用户ID
                                        join FLOW_GROUPS d on d.机构ID=c.机构ID where 类型=1 and 编码='" + SqlText(DBTool.ToString(yonghu.Rows[0]["编码"])) + "'");
            var dbSuozhang = new List<string>();
            for (int i = 0; i < suozhang.Rows.Count; i++)
            {
                dbSuozhang.Add(DBTool.ToString(suozhang.Rows[i]["用户ID"]));
            }

            FlowInfoPostParam flowInfo = new FlowInfoPostParam();
            flowInfo.caseInfo.AddappointHandRols = "";
            flowInfo.caseInfo.BizCode = "GIS";
            flowInfo.caseInfo.CaseNo = "";
            flowInfo.caseInfo.Direction = 1;
            flowInfo.caseInfo.CloseEvent = 0;
            flowInfo.caseInfo.EventMainTable = "CIV_PATROL_ATT_REPORT";
            flowInfo.caseInfo.EventName = "GIS属性上报";
            flowInfo.caseInfo.FieldGroup = "";
            flowInfo.caseInfo.FlowName = "GIS属性更新流程";
            flowInfo.caseInfo.IsCreate = 1;
            flowInfo.caseInfo.NodeName = "GIS属性上报";
            flowInfo.caseInfo.OperType = "";
            flowInfo.caseInfo.Opinion = "";
            flowInfo.caseInfo.Station = "";
            flowInfo.caseInfo.StepID = 0;
            flowInfo.caseInfo.TableGroup = "";
            flowInfo.caseInfo.ToFinishCase = 0;
            // An empty handler list is passed as an empty string, and the case is still posted.
            flowInfo.caseInfo.Undertakeman = string.Join(",", dbSuozhang.ToArray());
            flowInfo.caseInfo.UserID = DBTool.ToInt(userID);
            var flowConfigOper = new FlowConfigOper();

            var values = new List<TableValue>();
            values.Add(new TableValue("上报人名称", DBTool.ToString(yonghu.Rows[0]["名称"])));
            values.Add(new TableValue("上报人部门", DBTool.ToString(yonghu.Rows[0]["部门"])));
            values.Add(new TableValue("FieldName", "编号"));
            values.Add(new TableValue("FieldValue", gisNumber));
            values.Add(new TableValue("GeomType","管点"));
            values.Add(new TableValue("IsUpdate","0"));
            values.Add(new TableValue("LayerName","市政消防栓"));
            values.Add(new TableValue("NewAtt", string.Join(",", convertStrs)));
            values.Add(new TableValue("NewGeom",""));
            values.Add(new TableValue("OldAtt", string.Join(",", oldConvertStrs)));
            // The ledger's 坐标位置 is sent both as the old geometry and as a plain field, while
            // NewGeom stays empty, so only attributes change.
            values.Add(new TableValue("OldGeom", DBTool.ToString(dd.Rows[0]["坐标位置"])));
            values.Add(new TableValue("Operation","编辑"));
            values.Add(new TableValue("坐标位置", DBTool.ToString(dd.Rows[0]["坐标位置"])));
            flowInfo.flowNodeMeta.Values.AddRange(values);
            int caseIdNew = flowConfigOper.PostFlowNodeData(flowInfo, out statusCode,
                out errM);
            // The outcome is judged by the error text alone. statusCode from the post is not
            // checked.
            if (string.IsNullOrWhiteSpace(errM))
            {
                Logger.Append("发起gis属性更新", "智能消防栓", 1, "sucess", "发起gis属性更新成功id:"+caseIdNew+",gisCode:" + gisNumber + ",data:" + JsonConvert.SerializeObject(flowInfo), "");
            }
            else
            {
                Logger.Append("发起gis属性更新", "智能消防栓", 1, "err", "发起gis属性更新失败,gisCode:" + gisNumber + ",data:" + JsonConvert.SerializeObject(flowInfo), "");
            }
        }
    }
}
