/*
 * Serves the meter-box (表箱) workflow and the project list, working against a GIS map server and a
 * SQL database. GisPropertyUpdate and GisPropertyDel read the configured water-meter and valve
 * layers and load the child rows of the given box codes from 表箱内水表属性信息 and 表箱内阀门属性信息. They then
 * push each row to the map through EditREST, and GetDelFindVal resolves the feature key that
 * deletion needs. UpdateCaseDataState changes only the 数据状态 attribute of one feature described by
 * a change row, and GetBoxDetial returns the configured columns of a box's meters or valves as
 * JSON. GetProjectListYX builds a filtered, optionally paged query over CIV_PATROL_ATT_PROJECT and
 * attaches point and line statistics from CIV_PATROL_ATT_REPORT to each project.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using CityServer.GeneralPorject.Model;
using CityServer.Lawer;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelnoDex;
using Peldavia_MapGISCitySvr_PatrolStat;
using Peldavia.MapGISCitySvr.Edit;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Edit_;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.LogManager;
using Peldavia.MapGISCitySvr.Map;
using MapGISCityPatrolStandard;

namespace CityServer.GeneralPorject
{
    /// <summary>
    /// 业务处理接口
    /// </summary>
    public partial class REST : IREST
    {
        /// <summary>
        /// 表箱任务，修改GIS数据。修改包括新增和不新增两种。不新增只修改（暂定通过内部id）
        /// </summary>
        /// <param name="DeviceIDs">表箱业务编码</param>
        /// <param name="addNew">是否新增</param>
        /// <param name="caseState">数据状态</param>
        /// <param name="log">执行原因</param>
        /// <returns></returns>
        public Status GisPropertyUpdate(List<string> DeviceIDs, bool addNew,string caseState,string log)
        {
            // Failures are reported only through statusCode "0001" and errMsg. Edits already sent
            // to the map for earlier rows are not undone when a later step fails.
            Status status = new Status();
            string errInfo = "";
            EditREST er = new EditREST();
            try
            {

                string where, sSql;
                SnapResult snapRe;

                // The dictionary must contain both a 水表图层 and a 阀门图层 entry. Find returns null for
                // a missing one, and reading NODEVALUE then throws, which the catch below reports
                // as status 0001.
                List<DataDict> lst = WorkFlowSupport.getDataDict("水箱内水表阀门图层配置");
                string waterMeterLayer = lst.Find(item => item.NODENAME == "水表图层").NODEVALUE;
                string valveLayer = lst.Find(item => item.NODENAME == "阀门图层").NODEVALUE;


                // When MapServerNameEdit is set and non-empty it overrides MapServerName, so edits
                // go to the edit service whenever one is configured.
                string map = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
                string mapEdit = System.Configuration.ConfigurationManager.AppSettings["MapServerNameEdit"];

                if (!string.IsNullOrEmpty(mapEdit))
                {
                    map = mapEdit;
                }

                if (string.IsNullOrEmpty(map))
                {
                    status.errMsg = "地图配置为空";
                    status.statusCode = "0001";
                    return status;
                }


                string layerID = "";
                MapInfo mapInfo = SvrTool.GetMapInfo(map);
                //根据图层名称获取图层id
                layerID = mapInfo.Layers.Find(l => l.FeatureName == Convert.ToString(waterMeterLayer))?.ID;
                if (string.IsNullOrWhiteSpace(layerID))
                {
                    status.errMsg = "手持中图层与GIS图层不符";
                    status.statusCode = "0001";
                    return status;
                }

                // step:3 获取表箱内图斑新增编辑的层-字段-值配置信息
                string sql = "select 表名,STUFF((SELECT ',' + 字段名 FROM 工单表字段配置表 WHERE 表名 = s.表名 FOR XML PATH(''), TYPE).value('.[1]', 'VARCHAR(MAX)'), 1, 1, '') AS fields from 工单表字段配置表 s group by 表名";
                DataTable dt = (DataTable)DataBaseHelper.ExecuteDataTable(sql, out errInfo);

                // Only the first matching configuration row is used.
                DataRow[] fdr = dt.Select("表名='表箱内水表属性信息'");
                if (fdr.Count() == 0)
                {
                    status.statusCode = "0001";
                    status.errMsg = "未查询到表箱内水表属性信息表的配置";
                    return status;
                }

                where = @"select " + DBTool.ToString(fdr[0]["fields"]) + @",本点号,业务编码 from 表箱内水表属性信息 where 父级业务编码 in ('" + string.Join("','", DeviceIDs.Select(id => EscapeSqlValue(id))) + "')";

                DataTable waterMeterDataTable = DataBaseHelper.ExecuteDataTable(where, out errInfo);
                if (!string.IsNullOrWhiteSpace(errInfo))
                {
                    status.errMsg = errInfo;
                    status.statusCode = "0001";
                    return status;
                }
                // The loop reads 纵坐标, 横坐标 and possibly FieldValue from each row, so these must be
                // among the configured fields. If one is missing, the indexer throws and the whole
                // call ends in the catch.
                foreach (DataRow dr2 in waterMeterDataTable.Rows)
                {
                    // The point is passed as 纵坐标 then 横坐标, joined by a comma; for example, 3021.5
                    // and 512.8 give '3021.5,512.8'.
                    string waterMeterGeometry = DBTool.ToString(dr2["纵坐标"]) + "," + DBTool.ToString(dr2["横坐标"]);
                    List<string> waterMeterField = new List<string>();
                    List<string> waterMeterValue = new List<string>();

                    // Every selected column, including 本点号 and 业务编码, is copied as an attribute.
                    // The field and value lists grow in step, so they stay paired by position once
                    // joined.
                    foreach (DataColumn dc in dr2.Table.Columns)
                    {
                        waterMeterField.Add(dc.ColumnName);
                        waterMeterValue.Add(DBTool.ToString(dr2[dc.ColumnName]));
                    }
                    // 数据状态 is appended last with the caller's caseState, so every edited feature
                    // receives the requested state.
                    waterMeterField.Add("数据状态");
                    waterMeterValue.Add(caseState);

                    // The feature is located by 本点号 when it is present; a blank 本点号 falls back to
                    // the row's FieldValue column.
                    String findVal = string.IsNullOrWhiteSpace(DBTool.ToString(dr2["本点号"])) ? DBTool.ToString(dr2["FieldValue"]) : DBTool.ToString(dr2["本点号"]);

                    // Each row is sent to the map separately. The returned status does not depend
                    // on the SnapResult of any edit.
                    snapRe = er.Edit2(map, layerID, findVal, addNew, false, "", waterMeterGeometry, 1, String.Join(",", waterMeterField), String.Join(",", waterMeterValue), "", "", 1, log);
                }






                // The valve pass starts only after all meter rows were sent. A missing valve layer
                // or valve configuration therefore returns 0001 with the meter edits already
                // applied.
                layerID = "";
                //根据图层名称获取图层id
                layerID = mapInfo.Layers.Find(l => l.FeatureName == Convert.ToString(valveLayer))?.ID;
                if (string.IsNullOrWhiteSpace(layerID))
                {
                    status.errMsg = "手持中图层与GIS图层不符";
                    status.statusCode = "0001";
                    return status;
                }

                // Reuses the configuration table loaded earlier instead of querying it again.
                fdr = dt.Select("表名='表箱内阀门属性信息'");
                if (fdr.Count() == 0)
                {
                    status.statusCode = "0001";
                    status.errMsg = "未查询到表箱内阀门属性信息表的配置";
                    return status;
                }

                // Same selection as for meters, run against the valve table with the same escaped
                // IN list.
                sSql = @"select " + DBTool.ToString(fdr[0]["fields"]) + @",本点号,业务编码 from 表箱内阀门属性信息 where 父级业务编码 in ('" + string.Join("','", DeviceIDs.Select(id => EscapeSqlValue(id))) + "')";

                DataTable valveDataTable = DataBaseHelper.ExecuteDataTable(sSql, out errInfo);
                if (!string.IsNullOrWhiteSpace(errInfo))
                {
                    status.errMsg = errInfo;
                    status.statusCode = "0001";
                    return status;
                }
                // Mirrors the meter loop: all columns plus 数据状态 become attributes, and 本点号 or
                // FieldValue locates the feature on the valve layer.
                foreach (DataRow dr2 in valveDataTable.Rows)
                {
                    string geometry = DBTool.ToString(dr2["纵坐标"]) + "," + DBTool.ToString(dr2["横坐标"]);
                    List<string> field = new List<string>();
                    List<string> value = new List<string>();

                    foreach (DataColumn dc in dr2.Table.Columns)
                    {
                        field.Add(dc.ColumnName);
                        value.Add(DBTool.ToString(dr2[dc.ColumnName]));
                    }
                    field.Add("数据状态");
                    value.Add(caseState);

                    String findVal = string.IsNullOrWhiteSpace(DBTool.ToString(dr2["本点号"])) ? DBTool.ToString(dr2["FieldValue"]) : DBTool.ToString(dr2["本点号"]);

                    snapRe = er.Edit2(map, layerID, findVal, addNew, false, "", geometry, 1, String.Join(",", field), String.Join(",", value), "", "", 1, log);
                }
            }
            catch (Exception e)
            {
                // Any exception, including a missing dictionary entry, a missing column or a map
                // error, becomes status 0001 carrying the exception text.
                status.errMsg = e.Message;
                status.statusCode = "0001";
                return status;
            }
            return status;
        }



        /// <summary>
        /// 获取水表或阀门详情
        /// </summary>
        /// <param name="type">阀门或水表</param>
        /// <param name="code">表箱业务编码</param>
        /// <returns></returns>
        public Message GetBoxDetial(string type, string code)
        {
            // The JSON body always contains success and errMsg. The list key is added only when
            // the query and the row conversion finish without an exception.
            JObject result = new JObject();
            result["success"] = true;
            result["errMsg"] = "";

            string flag = "", table = "";

            try
            {
                //获取配置
                List<DataDict> lst = WorkFlowSupport.getDataDict("表箱内水表阀门展示字段配置");
                // Any type other than exactly 阀门, including null, is treated as a water-meter
                // request.
                if (type == "阀门")
                {
                    // NODEVALUE is a comma-separated column list. It is spliced into the SELECT
                    // and later split to read each row, so every name in it must match a column of
                    // the table.
                    flag = lst.Find(item => item.NODENAME == "阀门").NODEVALUE;
                    table = "表箱内阀门属性信息";
                }
                else
                {
                    flag = lst.Find(item => item.NODENAME == "水表").NODEVALUE;
                    table = "表箱内水表属性信息";
                }

                // code is escaped for its quoted literal, so BX'1 gives 父级业务编码 = 'BX''1'. The
                // column list and table name are inserted as they are.
                string sql = "select OID, " + flag + " from " + table + " where 1=1 and 父级业务编码 = '" + EscapeSqlValue(code) + "' ";

                string errInfo = "";

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errInfo);

                // A reported query error marks the response as failed and sets errMsg, but there
                // is no early return, so the row loop still runs on whatever dt holds.
                if (!string.IsNullOrWhiteSpace(errInfo))
                {
                    result["success"] = false;
                    result["errMsg"] = errInfo;
                }

                // Splitting the same flag string keeps the JSON keys identical to the selected
                // columns; for flag 'A,B', each item becomes {ID, A, B}.
                var fields = flag.Split(',');
                //定义接口数据格式
                JArray jArray = new JArray();

                foreach (DataRow row in dt.Rows)
                {
                    JObject item = new JObject();
                    // OID is exposed under the key ID.
                    item["ID"] = DBTool.ToString(row["OID"]);
                    foreach (var field in fields)
                    {
                        item[field] = DBTool.ToString(row[field]);
                    }
                    jArray.Add(item);
                }

                result["list"] = jArray;
            }
            catch (Exception x)
            {
                result["success"] = false;
                result["errMsg"] = "程序异常，" + x.Message;

                // Exceptions are returned through the same JSON text response, with success false
                // and the exception text prefixed.
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }


        /// <summary>
        /// 表箱任务，删除GIS数据
        /// </summary>
        /// <param name="DeviceIDs"></param>
        /// <returns></returns>
        public Status GisPropertyDel(List<string> DeviceIDs)
        {
            // Rows are deleted one at a time. The first failure returns 0001 and leaves the
            // features deleted before it removed.
            Status status = new Status();
            string errInfo = "";
            EditREST er = new EditREST();
            try
            {
                string where, sSql;

                List<DataDict> lst = WorkFlowSupport.getDataDict("水箱内水表阀门图层配置");
                string waterMeterLayer = lst.Find(item => item.NODENAME == "水表图层").NODEVALUE;
                string valveLayer = lst.Find(item => item.NODENAME == "阀门图层").NODEVALUE;

                string map = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
                string mapEdit = System.Configuration.ConfigurationManager.AppSettings["MapServerNameEdit"];

                //地图编辑地址
                if (!string.IsNullOrEmpty(mapEdit))
                {
                    map = mapEdit;
                }
                if (string.IsNullOrEmpty(map))
                {
                    status.errMsg = "地图配置为空";
                    status.statusCode = "0001";
                    return status;
                }


                string layerID = "";
                MapInfo mapInfo = SvrTool.GetMapInfo(map);
                //根据图层名称获取图层id
                layerID = mapInfo.Layers.Find(l => l.FeatureName == Convert.ToString(waterMeterLayer)).ID;

                //step:3 获取表箱内图斑新增编辑的层-字段-值配置信息
                string sql = "select 表名,STUFF((SELECT ',' + 字段名 FROM 工单表字段配置表 WHERE 表名 = s.表名 FOR XML PATH(''), TYPE).value('.[1]', 'VARCHAR(MAX)'), 1, 1, '') AS fields from 工单表字段配置表 s group by 表名";
                DataTable dt = (DataTable)DataBaseHelper.ExecuteDataTable(sql, out errInfo);

                DataRow[] fdr = dt.Select("表名='表箱内水表属性信息'");
                if (fdr.Count() == 0)
                {
                    status.statusCode = "0001";
                    status.errMsg = "未查询到表箱内水表属性信息表的配置";
                    return status;
                }

                where = @"select " + DBTool.ToString(fdr[0]["fields"]) + @",本点号,业务编码 from 表箱内水表属性信息 where 父级业务编码 in ('" + string.Join("','", DeviceIDs.Select(id => EscapeSqlValue(id))) + "')";

                DataTable waterMeterDataTable = DataBaseHelper.ExecuteDataTable(where, out errInfo);
                if (!string.IsNullOrWhiteSpace(errInfo))
                {
                    status.errMsg = errInfo;
                    status.statusCode = "0001";
                    return status;
                }
                foreach (DataRow dr2 in waterMeterDataTable.Rows)
                {
                    // Deletion matches features by 业务编码, and a row with a blank code stops the
                    // whole call.
                    string fieldName = "业务编码";
                    string fieldValue = DBTool.ToString(dr2[fieldName]);
                    if (string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(fieldValue))
                    {
                        status.errMsg = "业务编码不存在";
                        status.statusCode = "0001";
                        return status;
                    }

                    // The 纵坐标,横坐标 point becomes the envelope that GetDelFindVal uses to narrow its
                    // map query.
                    string geometry = DBTool.ToString(dr2["纵坐标"]) + "," + DBTool.ToString(dr2["横坐标"]);

                    // Because fieldName is 业务编码, GetDelFindVal always queries the map here. It
                    // throws when the matched feature has neither 编号 nor GUID.
                    string findVal = GetDelFindVal(map, waterMeterLayer, layerID, geometry, fieldName, fieldValue);
                    // Del2 receives the resolved 编号 or GUID value, not the business code.
                    var success = er.Del2(map, layerID, findVal);
                    if (!success)
                    {
                        status.errMsg = "删除" + waterMeterLayer + "失败";
                        status.statusCode = "0001";
                        return status;
                    }
                }




                // Valves are processed only after every meter row was deleted successfully.
                layerID = "";
                //根据图层名称获取图层id
                layerID = mapInfo.Layers.Find(l => l.FeatureName == Convert.ToString(valveLayer)).ID;


                fdr = dt.Select("表名='表箱内阀门属性信息'");
                if (fdr.Count() == 0)
                {
                    status.statusCode = "0001";
                    status.errMsg = "未查询到表箱内阀门属性信息表的配置";
                    return status;
                }

                sSql = @"select " + DBTool.ToString(fdr[0]["fields"]) + @",本点号,业务编码 from 表箱内阀门属性信息 where 父级业务编码 in ('" + string.Join("','", DeviceIDs.Select(id => EscapeSqlValue(id))) + "')";

                DataTable valveDataTable = DataBaseHelper.ExecuteDataTable(sSql, out errInfo);
                if (!string.IsNullOrWhiteSpace(errInfo))
                {
                    status.errMsg = errInfo;
                    status.statusCode = "0001";
                    return status;
                }
                foreach (DataRow dr2 in valveDataTable.Rows)
                {
                    string fieldName = "业务编码";
                    string fieldValue = DBTool.ToString(dr2[fieldName]);
                    if (string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(fieldValue))
                    {
                        status.errMsg = "业务编码不存在";
                        status.statusCode = "0001";
                        return status;
                    }

                    string geometry = DBTool.ToString(dr2["纵坐标"]) + "," + DBTool.ToString(dr2["横坐标"]);
                    // Resolves the key the same way as for meters, but against the valve layer.
                    string findVal = GetDelFindVal(map, valveLayer, layerID, geometry, fieldName, fieldValue);
                    var success = er.Del2(map, layerID, findVal);
                    if (!success)
                    {
                        status.errMsg = "删除" + valveLayer + "失败";
                        status.statusCode = "0001";
                        return status;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from GetDelFindVal, including its missing-key message, surface here
                // as errMsg.
                status.errMsg = e.Message;
                status.statusCode = "0001";
                return status;
            }
            return status;
        }


        /// <summary>
        /// Returns the value Del2 uses to identify a feature. 编号 and GUID values are returned
        /// unchanged. Any other field is resolved by querying the layer around geometry with
        /// fieldName='fieldValue' and reading 编号 from the first hit, or GUID if 编号 is absent. It
        /// throws when no key can be found.
        /// </summary>
        static string GetDelFindVal(string map, string layerName, string layerID, string geometry, string fieldName, string fieldValue)
        {
            if ("编号".Equals(fieldName) || "GUID".Equals(fieldName))
            {
                return fieldValue;
            }
            else
            {
                #region

                MapREST maprest = new MapREST();
                // For fieldName 业务编码 and fieldValue BX001, the filter is 业务编码='BX001'.
                string where = string.Format("{0}='{1}'", fieldName, fieldValue);
                // The query uses an envelope, with geometry as the search shape, and requests all
                // attributes in json format.
                FindResult findResult = maprest.MapQueryLayer(map, layerID, "Envelop", geometry, 0, 0.0, null, where, null, true, 0,
                    null, "all", null, null, "json", null, null, 0, 0);


                string findval = null;
                // Only the first returned feature is used, so a filter matching several features
                // yields the key of whichever one the query returns first.
                if (findResult != null && findResult.Features.Count() != 0)
                {
                    // 编号 takes precedence over GUID when the feature carries both.
                    if (findResult.Features[0].Attributes.Atts.ContainsKey("编号"))
                    {
                        findResult.Features[0].Attributes.Atts.TryGetValue("编号", out findval);
                    }
                    else if (findResult.Features[0].Attributes.Atts.ContainsKey("GUID"))
                    {
                        findResult.Features[0].Attributes.Atts.TryGetValue("GUID", out findval);
                    }
                }
                // No match, or a matched feature with an empty key, ends here with an exception
                // that names the layer.
                if (string.IsNullOrWhiteSpace(findval))
                {
                    throw new Exception(string.Format("缺少删除{0}所需的关键字段", layerName));
                }

                return findval;

                #endregion

            }
        }


        /// <summary>
        /// 修改外网任务的arcgis状态
        /// </summary>
        /// <param name="dr">变更行</param>
        /// <param name="addnew">是否新增</param>
        /// <param name="state">状态</param>
        /// <returns></returns>
        public Status UpdateCaseDataState(DataRow dr, bool addnew, string state,string log)
        {
            // dr must carry LayerName, FieldName and FieldValue, plus NewGeom when FieldName is
            // OID.
            Status status = new Status();
            EditREST er = new EditREST();
            try
            {

                string map = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
                string mapEdit = System.Configuration.ConfigurationManager.AppSettings["MapServerNameEdit"];

                //地图编辑地址
                if (!string.IsNullOrEmpty(mapEdit))
                {
                    map = mapEdit;
                }
                if (string.IsNullOrEmpty(map))
                {
                    status.errMsg = "地图配置为空";
                    status.statusCode = "0001";
                    return status;
                }

                SnapResult snapRe;

                string layerID = "";
                MapInfo mapInfo = SvrTool.GetMapInfo(map);
                //根据图层名称获取图层id
                layerID = mapInfo.Layers.Find(l => l.FeatureName == Convert.ToString(DBTool.ToString(dr["LayerName"])))?.ID;
                if (string.IsNullOrWhiteSpace(layerID))
                {
                    status.errMsg = "手持中图层与GIS图层不符";
                    status.statusCode = "0001";
                    return status;
                }

                string fieldName = DBTool.ToString(dr["FieldName"]);
                string fieldValue = DBTool.ToString(dr["FieldValue"]);

                // The key value is logged with the client IP before the edit, and the serialized
                // SnapResult is logged after it.
                Logger.Append(DateTime.Now, "数据状态更新", "表箱更新前", 1.0, "info", fieldValue, DBTool.GetClientIP());


                snapRe = new SnapResult();
                // OID rows are edited by object id, using the row's NewGeom as the geometry. GUID
                // and 编号 rows go through Edit2 with no geometry, passing only the 数据状态 field and
                // the state. Any other key is rejected before an edit is sent.
                if (fieldName == "OID")
                {
                    string geometry = DBTool.ToString(dr["NewGeom"]);
                    snapRe = er.Edit(map, layerID, addnew, fieldValue, geometry, 1, "数据状态", state, "", "", 1);
                }
                else if (fieldName == "GUID" || fieldName == "编号")
                {
                    snapRe = er.Edit2(map, layerID, fieldValue, addnew, false, "", null, 1, "数据状态", state, "", "",1, log);
                }
                else
                {
                    status.errMsg = "FieldName字段并非OID，GUID，编号中的一个";
                    status.statusCode = "0001";
                    return status;
                }


                // snapRe is only logged; the returned status does not depend on it.
                Logger.Append(DateTime.Now, "数据状态更新", "表箱更新结果", 1.0, "info", JsonConvert.SerializeObject(snapRe), DBTool.GetClientIP());
            }
            catch (Exception e)
            {
                status.errMsg = e.Message;
                status.statusCode = "0001";
                return status;
            }
            return status;
        }





        /// <summary>
        /// userId is used only when station is blank, to look up that user's stations. pageIndex
        /// and pageSize must both be set and positive for paging to apply.
        /// </summary>
        public Results<CityServer.GeneralPorject.Model.ProjectInfoYX> GetProjectListYX(string userId, string station,
         string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo,
         string pageIndex, string pageSize, bool isDXB = false, string type = "")
        {
            Results<ProjectInfoYX> results = new Results<ProjectInfoYX>();
            results.say.errMsg = "";
            results.say.statusCode = "0000";

            string errMsg = "";
            // 表名：工程基本信息
            string tblName = ("CIV_PATROL_ATT_PROJECT");

            #region (拼接sql) 1.获取工程总数及工程明细的sql
            // Rows whose 是否删除 is 0 or NULL count as not deleted.
            string sql = string.Format(@" select * from [{0}]
                            where (是否删除=0 or 是否删除 is null) ", tblName);
            #region (根据查询条件拼接sql)
            // Blank entries are dropped, and each remaining id is trimmed, escaped and quoted. For
            // example, ' 3, ,5' gives AND ID IN ('3','5'), and an input of only commas adds no
            // filter.
            if (!String.IsNullOrWhiteSpace(gisProjectIds))
            {
                var projectIds = new List<string>();
                var strArr = gisProjectIds.Split(',');
                for (var i = 0; i < strArr.Length; i++)
                {
                    if (!String.IsNullOrWhiteSpace(strArr[i]))
                    {
                        projectIds.Add("'" + EscapeSqlValue(strArr[i].Trim()) + "'");
                    }
                }
                if (projectIds.Count > 0)
                {
                    sql += string.Format(" AND ID IN ({0})", String.Join(",", projectIds));
                }
            }
            // An explicit station is matched as a substring. Otherwise the user's stations are
            // OR-ed together, and a null or empty station list leaves the query unrestricted by
            // station.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and 处理站点 like '%" + EscapeSqlValue(station) + "%' ";
            }
            else
            {
                var stations = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                if (stations != null)
                {
                    var lstStation = new List<string>();
                    foreach (var s in stations)
                    {
                        lstStation.Add(" 处理站点 like '%" + EscapeSqlValue(s) + "%' ");
                    }
                    if (lstStation.Count > 0)
                    {
                        sql = sql + " and (" + string.Join(" or ", lstStation) + ")";
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(gisGatherMan))
            {
                // Wrapping the stored comma list in commas matches whole names only. A stored
                // value 'A,BC' becomes ',A,BC,', which matches ',BC,' but not ',B,'.
                sql += " and ',' + 采集人名称 + ',' LIKE '%," + EscapeSqlValue(gisGatherMan) + ",%' ";
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                sql = sql + " and 事件名称 = '" + EscapeSqlValue(type) + "'";
            }
            if (!string.IsNullOrWhiteSpace(gisProjectStatus))
            {
                // Several comma-separated statuses become an IN list and a single one an equality
                // test; 'a,b' gives 工程状态 IN ('a','b').
                var statusArr = gisProjectStatus.Split(',');
                if (statusArr.Length > 1)
                {
                    var status = string.Join(",", statusArr.Select(statusItem => "'" + EscapeSqlValue(statusItem) + "'"));
                    sql += " and 工程状态 IN (" + status + ")";
                }
                else
                    sql = sql + " and 工程状态 = '" + EscapeSqlValue(gisProjectStatus) + "'";
            }

            if (!string.IsNullOrWhiteSpace(gisProjectInfo))
            {
                sql += " and (事件编号  like '%" + EscapeSqlValue(gisProjectInfo) + "%' or 工程名称 like '%" + EscapeSqlValue(gisProjectInfo) + "%') ";
            }
            // The date range applies only when both bounds are given, and BETWEEN includes both
            // ends.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and  上报时间 between '" + EscapeSqlValue(dateFrom) + "' and '" + EscapeSqlValue(dateTo) + "'";
            }
            string tableColumn = "";
            // The source filter is added only if the table has a 来源 column. Point-line-table
            // imports are then either the only rows returned or excluded, and NULL sources count
            // as non-imports.
            if (DataBaseHelper.ExistColumn(tblName, "来源", out tableColumn))
            {
                if (isDXB)
                {
                    sql += " and 来源 = '点线表导入'";
                }
                else
                {
                    sql += " and (来源 is NULL or 来源 <> '点线表导入')";
                }
            }


            #endregion
            #endregion
            #region (根据具体的分页条件获取编号集合)

            //find总记录数
            int totalRcdNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            // The record total counted just above comes from the filtered but unpaged query, so it
            // covers all matches, not just one page.
            int pIndex = 0, pSize = 0;
            // Paging applies only when both strings are present. Int16.Parse throws for
            // non-numbers or values over 32767, and with no catch in this method that exception
            // reaches the caller.
            if (!string.IsNullOrWhiteSpace(pageSize) && !string.IsNullOrWhiteSpace(pageIndex))
            {
                pSize = System.Int16.Parse(pageSize);
                pIndex = System.Int16.Parse(pageIndex);
                if (pSize > 0 && pIndex > 0)
                {
                    // Row bounds for page pIndex: pageSize 10 and pageIndex 3 give startNum 21 and
                    // endNum 31, ordered by 更新时间.
                    var startNum = pSize * (pIndex - 1) + 1;
                    var endNum = pSize * pIndex + 1;
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "更新时间", startNum, endNum, true);
                }
            }
            #endregion

            DataTable rawData = DataBaseHelper.ExecuteDataTable(sql, out errMsg); ;
            // A null table reports status 0004, and totalRcdNum and currentPageIndex are left
            // unset.
            if (rawData == null)
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "0004";
            }
            else
            {
                foreach (DataRow eachPoj in rawData.Rows)
                {
                    var gisProjectId = DBTool.ToString(eachPoj["事件编号"]);
                    var gisProjectName = DBTool.ToString(eachPoj["工程名称"]);
                    var projectStatus = DBTool.ToString(eachPoj["工程状态"]);
                    var gisProjectImg = DBTool.ToString(eachPoj["现场图片"]);
                    var gisDateReport = DBTool.ToDateString(eachPoj["上报时间"]);
                    var gisDateLast = DBTool.ToDateString(eachPoj["更新时间"]);
                    var gisReportMan = DBTool.ToString(eachPoj["上报人名称"]);
                    var gatherMan = DBTool.ToString(eachPoj["采集人名称"]);
                    var gisPosition = DBTool.ToString(eachPoj["坐标位置"]);
                    var approvalMan = DBTool.ToString(eachPoj["审批人"]);
                    var approveTime = DBTool.ToDateString(eachPoj["审批时间"]);
                    var approveInfo = DBTool.ToString(eachPoj["审批意见"]);
                    var netWorkBelong = "";
                    var region = "";
                    // 采集范围 and NetworkClass are optional columns that stay as empty strings when
                    // absent.
                    if (eachPoj.Table.Columns.Contains("采集范围"))
                    {
                        region = DBTool.ToString(eachPoj["采集范围"]);
                    }
                    if (eachPoj.Table.Columns.Contains("NetworkClass"))
                    {
                        netWorkBelong = DBTool.ToString(eachPoj["NetworkClass"]);
                    }
                    StaticsInfoYX staticsInfo;
                    // Each project runs its own report query. Imported projects measure lines from
                    // planar NewGeom points, and the others from GPS positions.
                    if (isDXB)
                    {
                        staticsInfo = CalStaticsInfoForDXB(DBTool.ToInt(eachPoj["ID"]));
                    }
                    else
                    {
                        staticsInfo = CalStaticsInfo(DBTool.ToInt(eachPoj["ID"]));
                    }

                    var t = new CityServer.GeneralPorject.Model.ProjectInfoYX(gisProjectId, gisProjectName,
                         projectStatus, gisProjectImg, gisDateReport, gisDateLast, gisReportMan, gatherMan,
                         gisPosition, approvalMan, approveTime, approveInfo, region, staticsInfo);
                    t.pojNetName = netWorkBelong;

                    results.getMe.Add(t);
                }

                results.totalRcdNum = totalRcdNum;
                // currentPageIndex is the parsed page number, or 0 when no page strings were
                // given.
                results.currentPageIndex = pIndex;
            }
            return results;
        }

        /// <summary>
        /// 采集管线，且照片多张
        /// </summary>
        /// <param name="pojId"></param>
        /// <returns></returns>
        static CityServer.GeneralPorject.Model.StaticsInfoYX CalStaticsInfo(int pojId)
        {
            // Every report row that is not 管线 counts as a point, so dotNum plus lineNum equals the
            // project's report count.
            StaticsInfoYX staticsInfo = new StaticsInfoYX();
            var sql = string.Format(@"select * from [CIV_PATROL_ATT_REPORT]
                            where [ProjectID]={0}", pojId);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            //遍历查询，计算管线表的长宽高长度
            //通过经纬度，计算管线表的长度
            DataRow[] lines = dt.Select("GeomType='管线'");
            staticsInfo.lineNum = lines.Length;
            staticsInfo.dotNum = dt.Rows.Count - lines.Length;
            foreach (DataRow eachLine in lines)
            {
                var posi = DBTool.ToString(eachLine["经纬度"]);
                // Each line's 经纬度 string is measured by CalLineDisByGps, and the lengths are
                // summed before being rounded to two decimals.
                staticsInfo.lineLen += CalLineDisByGps(posi);
            }
            staticsInfo.lineLen = Math.Round(staticsInfo.lineLen, 2);
            return staticsInfo;
        }

        /// <summary>
        /// 点线表导入，且照片多张
        /// </summary>
        /// <param name="pojId"></param>
        /// <returns></returns>
        static CityServer.GeneralPorject.Model.StaticsInfoYX CalStaticsInfoForDXB(int pojId)
        {
            StaticsInfoYX staticsInfo = new StaticsInfoYX();
            var sql = string.Format(@"select * from [CIV_PATROL_ATT_REPORT]
                            where [ProjectID]={0}", pojId);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            //遍历查询，计算管线表的长宽高长度
            //通过x/y计算管线表的长度
            DataRow[] lines = dt.Select("GeomType='管线'");
            staticsInfo.lineNum = lines.Length;
            staticsInfo.dotNum = dt.Rows.Count - lines.Length;
            // A line with a blank NewGeom still counts in lineNum but adds no length.
            double disLen = 0;
            foreach (DataRow eachLine in lines)
            {
                var posi = DBTool.ToString(eachLine["NewGeom"]);
                if (string.IsNullOrWhiteSpace(posi))
                {
                    continue;
                }
                // NewGeom is read as 'x1,y1|x2,y2', and only its first two points are used. A
                // missing part or a non-numeric value throws out of this method. For example,
                // '0,0|3,4' adds 5.
                var posiArr1 = Convert.ToDouble(posi.Split('|')[0].Split(',')[0]);
                var posiArr2 = Convert.ToDouble(posi.Split('|')[0].Split(',')[1]);
                var posiArr3 = Convert.ToDouble(posi.Split('|')[1].Split(',')[0]);
                var posiArr4 = Convert.ToDouble(posi.Split('|')[1].Split(',')[1]);

                // Straight-line planar distance, sqrt((x2-x1)^2 + (y2-y1)^2), with no map
                // projection applied.
                var temp = Math.Pow((posiArr3 - posiArr1), 2) + Math.Pow((posiArr4 - posiArr2), 2);
                disLen += Math.Sqrt(temp);
            }
            staticsInfo.lineLen = Math.Round(disLen, 2);
            return staticsInfo;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal; for
            // example, it's becomes it''s. A null value passes through as null.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
