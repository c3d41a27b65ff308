/*
 * Serves GIS attribute work for the REST service: reading and editing in-box water meter and valve
 * records, and applying handheld patrol attribute reports from CIV_PATROL_ATT_REPORT to the map.
 * UpdateGisPropertyData drives the report path. It loads and checks each report row, resolves the
 * map and layer, and turns the report's attributes into parallel field and value lists. It then
 * chooses add, edit, cut or delete, calls the map edit service and writes the resulting identifier
 * back. Finally it sets IsUpdate through UpdateFlag and uploads site photos via MergeGISImg.
 * IsUpdate is the shared state: 1 means applied, 2 means closed, and closing never overwrites 1.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.Maintenance;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using TelnoDex;

namespace CityServer.GeneralPorject
{
    public partial class REST
    {

        /// <summary>
        /// 计算gps轨迹线长度
        /// </summary>
        /// <param name="gps"></param>
        /// <returns></returns>
        internal static double CalLineDisByGps(string gps)
        {
            // Returns 0 for blank input, any NaN, or a string that is not exactly two
            // '|'-separated points with three comma-separated parts each; only the first two parts
            // of each point enter the distance, e.g. "a,b,c|d,e,f" uses a, b, d and e.
            double length = 0.0;
            if (string.IsNullOrWhiteSpace(gps))
            {
                return length;
            }
            if (gps.Contains("NaN"))
            {
                return length;
            }
            var points = gps.Split('|');
            if (points.Length != 2)
            {
                return length;
            }
            var startPoint = points[0];
            var endPoint = points[1];
            var startArray = startPoint.Split(',');
            if (startArray.Length != 3)
            {
                return length;
            }
            var endArray = endPoint.Split(',');
            if (endArray.Length != 3)
            {
                return length;
            }
            // Only the part counts are checked, so a non-numeric part makes double.Parse throw to
            // the caller instead of giving 0; a computed distance is rounded to two decimals.
            length = CityServer.GISProject.Tools.CalcLatLngDistance(double.Parse(startArray[0]), double.Parse(startArray[1]), double.Parse(endArray[0]), double.Parse(endArray[1]));
            return Math.Round(length, 2);
        }


        /// <summary> 获取表箱二级页面详情
        /// 新表箱获取表箱内水表，阀门
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Message GetBoxNewDetail(string type, string ID)
        {
            // The reply always carries success, errMsg and list; a query error or any exception
            // flips success to false but still returns a JSON response.
            JObject jo = new JObject();
            jo["success"] = true;
            jo["errMsg"] = "";
            try
            {
                // 取枚举的水表阀门展示字段
                string dicname = "表箱内水表阀门展示字段配置";
                // The dictionary holds one node per device kind whose value is a comma-separated
                // column list; a missing node makes Find return null, the NODEVALUE access throws,
                // and the catch turns that into an error reply.
                List<CityWorkFlow.Entity.DataDict> fields = CityWorkFlow.Module.WorkFlowSupport.getDataDict(dicname);
                string resFields = "";
                string detailTable = "";
                // Only the exact text 阀门 selects the valve table; every other type, including
                // null, reads the water meter table.
                if (type == "阀门")
                {
                    resFields = (fields.Find(item => item.NODENAME == "阀门")).NODEVALUE;
                    detailTable = "表箱内阀门属性信息";
                }
                else
                {
                    resFields = (fields.Find(item => item.NODENAME == "水表")).NODEVALUE;
                    detailTable = "表箱内水表属性信息";
                }
                // The configured column list goes into the statement as written, while ID is
                // escaped and quoted, so the query returns only rows with that OID.
                string DetailSql = "select OID, " + resFields + " from " + detailTable + " where 1=1 and OID = '" + EscapeSqlValue(ID) + "' ";

                DataTable dt = DataBaseHelper.ExecuteDataTable(DetailSql, out string temp);
                // A query error is recorded in the reply, but the method still goes on to read dt.
                if (!string.IsNullOrWhiteSpace(temp))
                {
                    jo["success"] = false;
                    jo["errMsg"] = temp;
                }

                // The same list drives both the SELECT and the row reading, so each name must
                // match a result column exactly; the parts are not trimmed.
                string[] fieldsTemp = resFields.Split(',');

                JArray array = new JArray();
                foreach (DataRow dr in dt.Rows)
                {
                    JObject jt = new JObject();
                    // Each row object holds the OID under ID plus one key per configured column.
                    jt["ID"] = DBTool.ToString(dr["OID"]);
                    foreach (string field in fieldsTemp)
                    {
                        jt[field] = DBTool.ToString(dr[field]);
                    }
                    array.Add(jt);
                }
                jo["list"] = array;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jo), "application/json; charset=utf-8");
            }
            catch (Exception ex)
            {
                jo["success"] = false;
                // The exception text is prefixed with 程序异常 and returned in the same JSON shape as
                // a normal reply.
                jo["errMsg"] = "程序异常，" + ex.Message;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jo), "application/json; charset=utf-8");
            }
        }

        /// <summary>
        /// 仪表和水表记录编辑
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="type"></param>
        /// <param name="attrs"></param>
        /// <returns></returns>
        public ResultWithoutData EditGISAttrsYX(string ID, string type, TableValue[] attrs)
        {
            // Failures, including the blank ID check, are reported through ret.Exception rather
            // than thrown to the caller.
            ResultWithoutData ret = new ResultWithoutData();
            try
            {
                if (string.IsNullOrWhiteSpace(ID))
                {
                    throw new Exception("ID不能为空");
                }
                string strUp = string.Empty;
                // Each attribute becomes [name]='value' with the name bracket-quoted and the value
                // escaped, e.g. FieldName 口径 and FieldValue 20 give [口径]='20'; a blank name throws
                // in QuoteSqlIdentifier.
                if (attrs != null)
                {
                    List<string> update = new List<string>();
                    foreach (TableValue t in attrs)
                    {
                        update.Add(QuoteSqlIdentifier(t.FieldName) + "=" + "'" + EscapeSqlValue(t.FieldValue) + "'");
                    }
                    strUp = string.Join(",", update);
                }
                string fatherTable = "";
                // As in GetBoxNewDetail, only 阀门 picks the valve table; blank or other types
                // update the water meter table.
                if (!string.IsNullOrWhiteSpace(type) && type == "阀门")
                {
                    fatherTable = "表箱内阀门属性信息";
                }
                else
                {
                    fatherTable = "表箱内水表属性信息";
                }

                string sql = "UPDATE " + fatherTable + " SET " + strUp + " WHERE [OID]=@ID";
                string backMsg = null;
                List<Robot.DbParam> paralist = new List<Robot.DbParam>();
                // The ID goes in as the @ID parameter rather than being concatenated into the
                // statement.
                paralist.Add(Robot.DbParam.New("ID", ID));
                int n = Robot.DatabaseHelperRef.ExecuteNonQuery(Robot.DatabaseHelper.Instance, sql, ref backMsg, paralist.ToArray());
                // Exactly one row must change; zero or several affected rows count as failure, and
                // backMsg becomes the exception text.
                if (n != 1)
                {
                    throw new Exception(backMsg);
                }
                ret.Success();
                return ret;
            }
            catch (Exception ex)
            {
                ret.Exception(ex);
                return ret;
            }
        }

        /// <summary>
        /// 获取表箱流水号的属性信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public Message GetBoxCaseNo(string code)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["errMsg"] = "";
            try
            {
                // 表箱
                string DetailSql = " " +
                                  "select a.父级业务编码, a.业务编码 as 水表编码 , b.业务编码 as 阀门编码 from 表箱内水表属性信息 as a \r\n" +
                                  "left join 表箱内阀门属性信息 as b on a.业务编码 = b.水表业务编码  \r\n" +
                                  "where a.父级业务编码 is not null and a.父级业务编码 = '" + EscapeSqlValue(code) + "' ";

                // The left join yields one row per meter in the box: a meter without a valve still
                // appears with no valve code, and a meter with two valves appears twice.
                DataTable dt = DataBaseHelper.ExecuteDataTable(DetailSql, out string temp);
                if (!string.IsNullOrWhiteSpace(temp))
                {
                    jo["success"] = false;
                    jo["errMsg"] = temp;
                }
                JArray array = new JArray();
                foreach (DataRow dr in dt.Rows)
                {
                    JObject jt = new JObject();
                    jt["水表编码"] = DBTool.ToString(dr["水表编码"]);
                    jt["阀门编码"] = DBTool.ToString(dr["阀门编码"]);
                    array.Add(jt);
                }
                jo["list"] = array;

                // The requested code is echoed back as CaseNo even when the list is empty.
                jo["CaseNo"] = code;
                var result = WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jo), "application/json; charset=utf-8");
                return result;
            }
            catch (Exception ex)
            {
                jo["success"] = false;
                jo["errMsg"] = "程序异常，" + ex.Message;
                var reason = WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jo), "application/json; charset=utf-8");
                return reason;
            }
        }

        /// <summary>
        /// 更新GIS属性数据（1.不适用于管线编辑，2.不适用于管点打断+编辑，3.但适用于本所需要分拆到单独的接口）
        /// </summary>
        /// <param name="caseNo">流水单号</param>
        /// <param name="userID">(应用层)操作人ID，添加修改记录，用于巡检专用</param>
        public static Robot.StatusEx UpdateGisPropertyData(string caseNo, string userID)
        {
            // caseNo may list several report IDs separated by commas; each is applied in its own
            // try block, so one failing report does not stop the rest.
            Robot.StatusEx ret = new Robot.StatusEx();
            string statusCode = "0000";
            string strErrMsg = string.Empty;
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                ret.statusCode = "1001";
                ret.errMsg = "无效的ID";
                return ret;
            }
            string[] caseNoArr = caseNo.Split(',');
            foreach (string tempCaseNo in caseNoArr)
            {
                try
                {
                    var select = string.Format("SELECT * FROM CIV_PATROL_ATT_REPORT WHERE [ID]='{0}'", EscapeSqlValue(tempCaseNo));
                    DataTable dtReport = Robot.DatabaseHelper.Instance.ExecuteDataTable(select, out strErrMsg);
                    // Exactly one report row must exist for the ID; otherwise the query's error
                    // text, possibly empty, becomes the failure message.
                    if (dtReport == null || dtReport.Rows.Count != 1)
                    {
                        throw new Exception(strErrMsg);
                    }
                    DataRow drReport = dtReport.Rows[0];
                    bool bGisV = ToolMethod.GISDataValidated(drReport, out strErrMsg);
                    if (bGisV == false && DBTool.ToString(drReport["Operation"]) != "删除")
                    {
                        //删除操作不做数据验证
                        throw new Exception("数据验证失败");
                    }
                    // IsUpdate = 1 marks a report already applied, so running it again is refused
                    // instead of editing the map twice.
                    if (DBTool.ToString(drReport["IsUpdate"]) == "1")
                    {
                        throw new Exception("该数据已经更新到GIS中");
                    }
                    var edit = new Peldavia.MapGISCitySvr.Edit.EditREST();
                    // A non-empty edit map setting replaces the general map setting; an exception
                    // while reading it is ignored and the general setting is kept.
                    string MapServerName = ConfigurationManager.AppSettings["MapServerName"];//行政地图
                                                                                             //如果有编辑地图的话就优先读编辑地图
                    try
                    {
                        string MapServerNameEdit = ConfigurationManager.AppSettings["MapServerNameEdit"];//编辑地图
                        if (!string.IsNullOrEmpty(MapServerNameEdit))
                        {
                            MapServerName = MapServerNameEdit;
                        }
                    }
                    catch (Exception ex) { }
                    if (string.IsNullOrEmpty(MapServerName))
                    {
                        throw new Exception("地图配置为空");
                    }
                    // The layer ID is that of the map layer whose FeatureName equals the report's
                    // LayerName; when none matches, Find returns null, the property access throws
                    // inside the empty catch, and layerID stays empty for the check below.
                    var mInf = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(MapServerName);
                    // Operation and GeomType must be one of these values, otherwise the report
                    // fails before any map call.
                    List<string> opary = new List<string>() { "新增", "编辑", "打断", "删除" };
                    List<string> geomary = new List<string>() { "管线", "管点" };
                    string layerID = "";
                    try
                    {
                        layerID = mInf.Layers.Find(l => l.FeatureName == Convert.ToString(drReport["LayerName"])).ID;
                    }
                    catch (Exception) { }
                    string oldAtt = DBTool.ToString(drReport["OldAtt"]);
                    string newAtt = DBTool.ToString(drReport["NewAtt"]);
                    if (string.IsNullOrWhiteSpace(layerID))
                    {
                        throw new Exception("手持中图层与GIS图层不符");
                    }
                    if (!opary.Contains(drReport["Operation"].ToString()))
                    {
                        throw new Exception("意外的操作类型");
                    }
                    if (!geomary.Contains(drReport["GeomType"].ToString()))
                    {
                        throw new Exception("意外的几何类型");
                    }

                    //手持流水编号处理
                    bool bCutAndModify = false;// 管点打断+编辑
                    // attstr is the NewAtt text; geomstr is the new geometry later sent to the
                    // edit service.
                    string attstr = DBTool.ToString(drReport["NewAtt"]);
                    string geomstr = DBTool.ToString(drReport["NewGeom"]);
                    string saveFileName = "";
                    string saveFilaValue = "";
                    string LayerName = DBTool.ToString(drReport["LayerName"]);
                    bool boNeedAdd = false;
                    // The literal text NULL stored for the geometry is treated as no geometry.
                    if (geomstr == "NULL")
                    {
                        geomstr = "";
                    }
                    //获取手持属性验证表(主要是为了处理日期（是否允许为空）和属性类型问题)
                    string reportTableName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 反馈表名 from 工单设备编辑配置表 where 图层名称 = '" + EscapeSqlValue(LayerName) + "'"));

                    // Attributes arrive as name:value items; items without a colon are dropped,
                    // and saveColumns and saveFilds stay index-aligned so the joined strings can
                    // be matched by position later.
                    if (!string.IsNullOrWhiteSpace(attstr) && attstr != "NULL")
                    {
                        string[] attstrArray = ToolMethod.SplitGISStr(attstr);

                        //将手持属性中业务属性转换成常规属性
                        List<string> saveColumns = new List<string>();// 此ary是数据库中真实字段
                        List<string> saveFilds = new List<string>();//此ary是对应的属性值
                        foreach (var item in attstrArray)
                        {
                            var item2 = item.Split(':');
                            if (item2.Length > 1)
                            {
                                // The 形态 lookup runs only for names that exist as columns of the
                                // report table found above; names without such a column are always
                                // kept, even with blank values.
                                if (DataBaseHelper.ExistColumn(reportTableName, item2[0], out strErrMsg)) //反馈表名 交换空表名
                                {
                                    var fldOrType = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 形态 from 工单表字段配置表 where 表名 = '" + EscapeSqlValue(reportTableName) + "' and 字段名 = '" + EscapeSqlValue(item2[0]) + "'"));
                                    if ((fldOrType == "日期" || fldOrType == "时间" || fldOrType == "仅时间" || fldOrType == "日期月份") && (string.IsNullOrWhiteSpace(item2[1])))
                                    {
                                        //时间类字段只允许为空，不允许为空字符串
                                        continue;
                                    }
                                }
                                saveColumns.Add(item2[0]);
                                saveFilds.Add(item2[1]);
                            }
                        }

                        // Each node value is a comma list of field-source pairs such as 字段A-上报人.
                        // The left part names the GIS field, and the right part takes either the
                        // report's 上报人名称 or, for 提交人, the name of userID. The add node applies to
                        // 新增 and the edit node to every other operation.
                        List<CityWorkFlow.Entity.DataDict> dicList = CityWorkFlow.Module.WorkFlowSupport.getDataDict("gis属性更新操作人配置");
                        if (dicList != null && dicList.Count > 0)
                        {
                            string op = DBTool.ToString(drReport["Operation"]);
                            CityWorkFlow.Entity.DataDict setting = null;
                            if (op == "新增")
                            {
                                setting = (dicList.Find(item => item.NODENAME == "add"));
                            }
                            else
                            {
                                setting = (dicList.Find(item => item.NODENAME == "edit"));
                            }
                            if (setting != null)
                            {
                                string nodeValue = setting.NODEVALUE;
                                for (int i = 0; i < nodeValue.Split(',').Length; i++)
                                {
                                    string item = nodeValue.Split(',')[i];
                                    //item的左边为需要填入的GIS属性，右边为查询项，取自手持反馈表，查询项包括上报人，提交人
                                    string left = item.Split('-')[0];
                                    // A pair without a hyphen makes Split('-')[1] throw, which
                                    // fails this report; a source that yields a blank name adds
                                    // nothing.
                                    string right = item.Split('-')[1];
                                    string val = "";
                                    if (right == "上报人")
                                    {
                                        val = DBTool.ToString(drReport["上报人名称"]);
                                    }
                                    else if (right == "提交人")
                                    {
                                        val = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + EscapeSqlValue(userID) + "'"));
                                    }
                                    if (!string.IsNullOrWhiteSpace(val))
                                    {
                                        saveColumns.Add(left);
                                        saveFilds.Add(val);
                                    }
                                }
                            }
                        }

                        //render into string fn:
                        saveFileName = string.Join(",", saveColumns);
                        // Both joined strings are comma-separated, so they stay paired only while
                        // no value itself contains a comma.
                        saveFilaValue = string.Join(",", saveFilds);
                    }

                    // 以下为编辑gis属性
                    bool needNet = false;
                    string errTip = "";
                    string geomType = DBTool.ToString(drReport["GeomType"]);
                    // The operation and geometry pick the edit mode: 管线 编辑 updates attributes only
                    // and 管线 新增 adds; 管点 打断 cuts and adds, 管点 编辑 edits, 管点 新增 adds and 管点 删除
                    // deletes. Any other pairing leaves boNeedAdd and needNet false and takes the
                    // edit path.
                    switch (geomType)
                    {
                        case "管线":
                            if (drReport["Operation"].ToString() == "编辑")
                            {
                                // Clearing the geometry keeps the line's shape and sends only the
                                // attribute changes.
                                geomstr = "";
                                boNeedAdd = false;
                            }
                            else
                            {
                                if (drReport["Operation"].ToString() == "新增")
                                {
                                    boNeedAdd = true;
                                }
                            }
                            break;
                        case "管点":
                            if (drReport["Operation"].ToString() == "打断")
                            {
                                bCutAndModify = true;
                                boNeedAdd = true;
                            }
                            else
                            {
                                if (drReport["Operation"].ToString() == "编辑")
                                {
                                    boNeedAdd = false;
                                }
                                else if (drReport["Operation"].ToString() == "新增")
                                {
                                    boNeedAdd = true;
                                }
                                else if (drReport["Operation"].ToString() == "删除")
                                {
                                    needNet = true;
                                }
                            }
                            break;
                        default:
                            throw new Exception("意外的几何类型");
                    }

                    // FieldName and FieldValue name the key field and value that identify the
                    // existing feature on the map.
                    string fieldName = DBTool.ToString(drReport["FieldName"]);
                    string fieldValue = DBTool.ToString(drReport["FieldValue"]);
                    //编号处理部分
                    if (needNet)//删除
                    {
                        bool fieldNEmpty = (!string.IsNullOrWhiteSpace(fieldName) && !string.IsNullOrWhiteSpace(fieldValue)) ? true : false;
                        if (!fieldNEmpty)
                        {
                            throw new Exception("FieldName和FieldValue不存在，不允许删除");
                        }
                        else
                        {
                            // After a successful delete, UpdateOtherCaseFlag marks every report
                            // with the same FieldName and FieldValue as IsUpdate = 1, this one
                            // included. The continue then skips the identifier write-back,
                            // UpdateFlag, stale-code marking and photo upload for this report.
                            string delFindedStrVal = GetDelFindVal(MapServerName, LayerName, layerID, geomstr, fieldName, fieldValue);
                            bool delRes = edit.Del2(MapServerName, layerID, delFindedStrVal);
                            if (delRes)
                            {
                                UpdateOtherCaseFlag(caseNo, userID, fieldName, fieldValue, out strErrMsg);
                            }
                            else
                            {
                                throw new Exception(string.Format("删除{0}失败", LayerName));
                            }
                            continue;
                        }
                    }
                    if (!boNeedAdd)//编辑
                    {
                        string findFldName = "本点号";
                        // A point edit without a usable key falls back to its 本点号 attribute: with
                        // saveFileName 材质,本点号 and saveFilaValue PE,J12, index 1 gives J12 and the
                        // map is queried for 本点号='J12'. The 编号 or GUID found is then written into
                        // this report's FieldValue.
                        if ((string.IsNullOrWhiteSpace(fieldValue) || fieldValue == "-") && geomType == "管点" && saveFileName.IndexOf(findFldName) > -1)
                        {
                            int index = saveFileName.Split(',').ToList().IndexOf(findFldName);
                            string bhValue = saveFilaValue.Split(',')[index];
                            fieldValue = GetBHByKV(MapServerName, geomstr/*geom字符串数据*/, layerID, findFldName, bhValue);
                            if (!string.IsNullOrWhiteSpace(fieldValue))
                            {
                                string strUp = "UPDATE [CIV_PATROL_ATT_REPORT] SET [FieldValue]='" + EscapeSqlValue(fieldValue) + "' \r\n" +
                                               " WHERE  [ID]='" + EscapeSqlValue(tempCaseNo) + "'";
                                //回写编号
                                DataBaseHelper.ExecuteNonQuery(strUp);
                            }
                        }
                        // After the fallback the key must be non-blank and not -; GetBHByKV can
                        // return - or an empty string, and either ends here.
                        if (!((!string.IsNullOrWhiteSpace(fieldName) && !string.IsNullOrWhiteSpace(fieldValue)) && "-" != fieldValue))
                        {
                            throw new Exception("编辑时fieldName,fieldValue不允许为空");
                        }
                    }

                    // 以下为编辑与新增管网GIS属性
                    string userName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + EscapeSqlValue(userID) + "'"));

                    // *******核心GIS编辑服务
                    Peldavia.MapGISCitySvr.Lawer.Map.SnapResult newRes =
                        edit.Edit2(MapServerName, layerID, fieldValue, boNeedAdd, bCutAndModify, "", geomstr, 1, saveFileName, saveFilaValue, "", "", 1, userName);

                    // The edit counts as done only if the first result has a display field and a
                    // value that converts to an integer above 0; anything else fails this report.
                    if (newRes == null || newRes.results == null || newRes.results.Length == 0)
                    {
                        throw new Exception("管网编辑失败");
                    }

                    Peldavia.MapGISCitySvr.Lawer.Map.SnapResultItem snapItem = newRes.results[0];
                    string displayFieldName = snapItem.displayFieldName;
                    string value = snapItem.value;
                    if (string.IsNullOrWhiteSpace(displayFieldName) || string.IsNullOrWhiteSpace(value))
                    {
                        throw new Exception("管网编辑失败");
                    }
                    if (!(DBTool.ToInt(value) > 0))
                    {
                        throw new Exception("管网编辑失败");
                    }
                    // For adds, the new feature's identifier is written back so later edits and
                    // deletes can find it: 编号 when present and non-blank, otherwise GUID,
                    // otherwise the result's own displayFieldName and value. A present but blank
                    // 编号 skips the GUID check because of the else-if.
                    if (boNeedAdd)
                    {
                        string sSqlT;
                        int iRet;
                        if (snapItem.attributes != null && snapItem.attributes.Atts != null)
                        {
                            Dictionary<string, string> dt = snapItem.attributes.Atts;
                            //获取回写的编号
                            if (dt.ContainsKey("编号"))
                            {
                                string editedViewV = dt["编号"];
                                if (!string.IsNullOrWhiteSpace(editedViewV))
                                {
                                    displayFieldName = "编号";
                                    value = editedViewV;
                                }
                            }
                            else if (dt.ContainsKey("GUID"))
                            {
                                string editedViewV = dt["GUID"];
                                if (!string.IsNullOrWhiteSpace(editedViewV))
                                {
                                    displayFieldName = "GUID";
                                    value = editedViewV;
                                }
                            }
                        }
                        if (string.IsNullOrWhiteSpace(displayFieldName) || string.IsNullOrWhiteSpace(value))
                        {
                            throw new Exception("管点新增失败");
                        }
                        sSqlT = "UPDATE [CIV_PATROL_ATT_REPORT] SET [FieldName]='{0}',[FieldValue]='{1}' WHERE  [ID]='{2}'";
                        sSqlT = string.Format(sSqlT, EscapeSqlValue(displayFieldName), EscapeSqlValue(value), EscapeSqlValue(tempCaseNo));
                        // The write-back must change exactly one row.
                        iRet = DataBaseHelper.ExecuteNonQuery(sSqlT, out strErrMsg);
                        if (iRet != 1)
                        {
                            throw new Exception(strErrMsg);
                        }
                    }
                    // UpdateFlag throws on a database error, which lands in the catch below with
                    // statusCode 1004 even though the map was already changed.
                    strErrMsg = UpdateFlag(userID, 1, ref statusCode, tempCaseNo);
                    // Only 管线 删除 reaches this point, since 管点 删除 leaves through continue above;
                    // every report carrying the same 业务编码 is flagged IsBizNoStale = 1, and the
                    // update count is not checked.
                    if (DBTool.ToString(drReport["Operation"]) == "删除")
                    {
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(drReport["业务编码"])))
                        {
                            string updateBizNoStale = "update CIV_PATROL_ATT_REPORT set IsBizNoStale=1 where 业务编码='" + EscapeSqlValue(DBTool.ToString(drReport["业务编码"])) + "'";
                            int val = DataBaseHelper.ExecuteNonQuery(updateBizNoStale, out strErrMsg);
                        }

                    }
                    // For an edit, the 业务编码 value taken from OldAtt, not from the new attributes,
                    // is used to flag matching reports stale.
                    if (DBTool.ToString(drReport["Operation"]) == "编辑")
                    {
                        string a = DBTool.ToString(drReport["OldAtt"]);
                        if (!string.IsNullOrWhiteSpace(a))
                        {
                            string[] b = TelnoDex.ToolMethod.SplitGISStr(a);
                            for (int j = 0; j < b.Length; j++)
                            {
                                if (b[j].Split(':')[0] == "业务编码")
                                {
                                    string val = b[j].Split(':')[1];
                                    if (!string.IsNullOrWhiteSpace(val))
                                    {
                                        string updateBizNoStale = "update CIV_PATROL_ATT_REPORT set IsBizNoStale=1 where 业务编码='" + EscapeSqlValue(val) + "'";
                                        int n = DataBaseHelper.ExecuteNonQuery(updateBizNoStale, out strErrMsg);
                                    }
                                }
                            }
                        }
                    }
                    // Photo upload runs last and its failures are only logged, so they never
                    // change statusCode or strErrMsg.
                    try
                    {
                        Robot.AppUtil.WriteLog("开始上传多媒体！参数" + JsonConvert.SerializeObject(snapItem));
                        MergeGISImg(MapServerName, layerID, boNeedAdd, mInf, snapItem, drReport);
                    }
                    catch (Exception ex)
                    {
                        Robot.AppUtil.WriteLog("多媒体更新失败！" + ex.Message);
                        LogManager.Logger.Append(System.DateTime.Now, "GIS多媒体更新", "UpdateGisPropertyData", 1, "更新失败", "失败原因：" + ex.Message + "；",
                            DBTool.GetClientIP());
                    }
                }
                catch (Exception ex)
                {
                    // Once set to 1004, statusCode stays so for the later reports in the list,
                    // while strErrMsg is overwritten by each later report's result.
                    Robot.AppUtil.WriteLog("gis属性更新代码异常：" + ex.Message);
                    statusCode = "1004";
                    strErrMsg = ex.Message;
                }
            }
            ret.statusCode = statusCode;
            ret.errMsg = strErrMsg;
            return ret;
        }

        /// <summary>
        /// 通过地图表名和编辑条件获取指定的编号
        /// </summary>
        /// <param name="map"></param>
        /// <param name="geometry"></param>
        /// <param name="layerID"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
        private static string GetBHByKV(string map, string geometry, string layerID, string fieldName, string fieldValue)
        {
            // Queries the layer for features matching fieldName='fieldValue' within the given
            // geometry and reads only the first feature: its 编号 wins unless blank or -, then its
            // GUID under the same rule.
            Peldavia.MapGISCitySvr.Map.MapREST MapService = new Peldavia.MapGISCitySvr.Map.MapREST();
            string Condition = fieldName + "='" + fieldValue + "'";
            Peldavia.MapGISCitySvr.Lawer.Map.FindResult results =
            MapService.MapQueryLayer(map, layerID, "Condition", geometry, 0, 0, null, Condition, null, true, 0, null, "all", null, null, "json", null, null, 0, 0);

            string val = "";
            if (results != null && results.Features.Count() != 0)
            {
                if (results.Features[0].Attributes.Atts.ContainsKey("编号"))
                {
                    results.Features[0].Attributes.Atts.TryGetValue("编号", out val);
                }
                if (!string.IsNullOrWhiteSpace(val) && val != "-")
                {
                    return val;
                }
                if (results.Features[0].Attributes.Atts.ContainsKey("GUID"))
                {
                    results.Features[0].Attributes.Atts.TryGetValue("GUID", out val);
                }
                if (!string.IsNullOrWhiteSpace(val) && val != "-")
                {
                    return val;
                }
            }
            // When neither qualifies, the last value read is returned as is, so the caller may get
            // - or a blank value; it gets an empty string when nothing matched.
            return val;
        }

        /// <summary>
        /// 给caseNo的更新状态置为state
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="tempCaseNo"></param>
        /// <returns></returns>
        private static string UpdateFlag(string userID, int state, ref string statusCode, string tempCaseNo)
        {
            // State 1 sets IsUpdate unconditionally; state 2 changes only rows whose IsUpdate is
            // not 1, so closing a report never hides that it was applied. userID and statusCode
            // are not touched.
            string errMsg;
            var updateSql = string.Empty;
            if (state == 1)
                updateSql = string.Format("update {0} set IsUpdate={1} WHERE [ID] = '{2}'", "CIV_PATROL_ATT_REPORT", state, EscapeSqlValue(tempCaseNo));
            else if (state == 2)
                updateSql = string.Format("update {0} set IsUpdate={1} WHERE [ID] = '{2}' and IsUpdate <> 1", "CIV_PATROL_ATT_REPORT", state, EscapeSqlValue(tempCaseNo));
            int r = DataBaseHelper.ExecuteNonQuery(updateSql, out errMsg);
            // Any error text throws, so a normal return always yields an empty string.
            if (errMsg != "")
            {
                throw new Exception(errMsg);
            }
            return errMsg;
        }

        /// <summary>
        /// 合并手持的媒体数据到GIS
        /// </summary>
        /// <param name="map"></param>
        /// <param name="layerID"></param>
        /// <param name="ret"></param>
        /// <param name="dr"></param>
        public static void MergeGISImg(string map, string layerID, bool bAdd, Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mInf,
            Peldavia.MapGISCitySvr.Lawer.Map.SnapResultItem ret, System.Data.DataRow dr)
        {
            // 现场图片 holds comma-separated relative paths; nothing is uploaded when it is blank or
            // when the edit result carries no OID, because the OID is the key the images are filed
            // under.
            string imgPath = DBTool.ToString(dr["现场图片"]);
            if (!string.IsNullOrWhiteSpace(imgPath))
            {
                if (ret.attributes == null ||
                    ret.attributes.Atts == null ||
                    !ret.attributes.Atts.ContainsKey("OID"))
                {
                    return;
                }

                Peldavia.MapGISCitySvr.Media.MediaREST media = new Peldavia.MapGISCitySvr.Media.MediaREST();
                Peldavia.MapGISCitySvr.Media.MobileMediaData data = new Peldavia.MapGISCitySvr.Media.MobileMediaData();

                string[] pathArr = imgPath.Split(',');
                List<string> pathList = new List<string>(pathArr);
                string fid;
                ret.attributes.Atts.TryGetValue("OID", out fid);
                if (string.IsNullOrWhiteSpace(fid))
                {
                    return;
                }

                // 修改时，先筛选要新增的图片到实际id的对象文件夹
                data.fldName = "OID";
                data.elemGuid = fid;
                // For edits, images whose file names the media service already lists for this OID
                // are removed from pathList in place; if the listing fails, every path is kept.
                if (!bAdd)
                {
                    try
                    {
                        Peldavia.MapGISCitySvr.Media.MediaList gpMediaList =
                                media.GetMediafilelist(map, layerID, fid, "xml");
                        if (gpMediaList != null && gpMediaList.Success &&
                          gpMediaList.fileguid_path != null &&
                          gpMediaList.fileguid_path.Count > 0)
                        {
                            // 将已存在的媒体排除掉
                            FilterPaths(gpMediaList, pathList);
                        }
                    }
                    catch { }
                }
                // With no paths left to send, the upload is skipped.
                if (pathList.Count == 0)
                {
                    return;
                }

                data.mapServerName = map;
                string DSN = mInf.LayersInfo.MapDataSource.DSN;
                // The map data source DSN is compared with this host's IPv4 addresses to choose
                // the address sent as cityServerIp.
                data.cityServerIp = GetCityServerIp(DSN);
                data.uploader = DBTool.ToString(dr["上报人名称"]);
                data.layerName = DBTool.ToString(dr["LayerName"]);
                data.isDelete = false;
                // data.path becomes the remaining paths joined by commas, e.g. a.jpg and b.jpg
                // give a.jpg,b.jpg.
                for (int i = 0; i < pathList.Count; i++)
                {
                    // path为媒体保存的相对路径
                    if (i == pathList.Count - 1)
                    {
                        data.path += pathList[i];
                    }
                    else
                    {
                        data.path += pathList[i] + ",";
                    }
                }
                // gis媒体服务拷贝图片
                data.strBase64s = "";
                List<string> lstBs = new List<string>();
                // Each file is read from the upload root plus its relative path and encoded as
                // Base64; files that give an empty string are left out, so strBase64s can hold
                // fewer entries than path.
                foreach (string tempPath in pathList)
                {
                    string tempAbsoPath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath + tempPath;
                    string str = Robot.AppUtil.Img2Base64Str(tempAbsoPath);
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        lstBs.Add(str);
                    }
                }
                if (lstBs.Count > 0)
                {
                    data.strBase64s = string.Join(",", lstBs);
                }

                // The upload result is not checked; only exceptions surface, and the caller logs
                // them.
                var gisRes = media.UpLoadDeviceMediaFile(map, data);
            }
        }

        /// <summary>
        /// 筛选出GIS媒体服务还不存在的图片路径
        /// </summary>
        /// <param name="mediaList"></param>
        /// <param name="pathList"></param>
        /// <returns></returns>
        private static List<string> FilterPaths(Peldavia.MapGISCitySvr.Media.MediaList mediaList, List<string> pathList)
        {
            // Paths are collected first and removed afterwards, because removing from pathList
            // while enumerating it would throw. A path matches when its file name equals any value
            // in fileguid_name; the caller ignores the return value and relies on pathList being
            // changed in place.
            List<string> temp = new List<string>();
            foreach (string path in pathList)
            {
                string fileName = GetMediaNameFromPath(path);
                if (mediaList.fileguid_name.ContainsValue(fileName))
                {
                    temp.Add(path);
                }
            }
            foreach (string removePath in temp)
            {
                pathList.Remove(removePath);
            }
            return pathList;
        }

        /// <summary>
        /// 取URL中用 / 分割末尾的字符串
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string GetMediaNameFromPath(string path)
        {
            // photos/p1/a.jpg gives a.jpg; with no slash LastIndexOf returns -1 and the whole
            // string comes back, and backslashes are not treated as separators.
            int pos = path.LastIndexOf("/");
            return path.Substring(pos + 1);
        }

        /// <summary>
        /// 匹配传入的GIS服务器相同网段的本地（巡检）服务器IP
        /// </summary>
        /// <param name="gisServerIp"></param>
        /// <returns></returns>
        private static string GetCityServerIp(string gisServerIp)
        {
            // Only IPv4 (InterNetwork) addresses are considered: an exact match with the given
            // value is returned, otherwise the last IPv4 address in the list, or null when the
            // host has none.
            string hostName = System.Net.Dns.GetHostName();      //获取本机名
            System.Net.IPHostEntry localhost = System.Net.Dns.GetHostEntry(hostName);    //获取本机IP地址
            string cityServerIp = null;
            for (int i = 0; i < localhost.AddressList.Length; i++)
            {
                if (localhost.AddressList[i].AddressFamily.ToString() == "InterNetwork")
                {
                    cityServerIp = localhost.AddressList[i].ToString();
                    if (cityServerIp.Equals(gisServerIp))   //找与GIS服务器相同的IP
                    {
                        break;
                    }
                }
            }
            return cityServerIp;
        }

        // 将同一设备的其他上报记录标记为已更新
        private static void UpdateOtherCaseFlag(string uploader, string userId, string fieldName, string fieldValue, out string errMsg)
        {
            // Every report with the same FieldName and FieldValue that is not yet IsUpdate = 1 is
            // set to 1; errMsg reports only the select error, and a failure on one row is
            // swallowed so the rest are still marked.
            errMsg = "";
            var select = string.Format("SELECT * FROM CIV_PATROL_ATT_REPORT WHERE [FieldName]='{0}' AND [FieldValue]='{1}'", EscapeSqlValue(fieldName), EscapeSqlValue(fieldValue));
            System.Data.DataTable dtReport = DataBaseHelper.ExecuteDataTable(select, out errMsg);
            if (dtReport == null || dtReport.Rows.Count == 0)
            {
                return;
            }
            string statusCode = "";
            foreach (System.Data.DataRow dr in dtReport.Rows)
            {
                try
                {
                    if (!"1".Equals(dr["IsUpdate"].ToString()))
                    {
                        UpdateFlag(userId, 1, ref statusCode, dr["ID"].ToString());
                    }
                }
                catch { }
            }
            return;
        }

        /// <summary>
        /// Closes each comma-separated report ID by setting IsUpdate = 2, which UpdateFlag applies
        /// only to reports not already at 1. An error from UpdateFlag is not caught here and
        /// propagates to the caller; on success statusCode comes back empty, since UpdateFlag never
        /// changes it.
        /// </summary>
        public Robot.StatusEx GisPropertyCloseOfWelroNia(string caseNo, string userID)
        {
            Robot.StatusEx result = new Robot.StatusEx();
            string statusCode = "";
            string saveStr = "";
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                result.statusCode = "1001";
                result.errMsg = "无效的工单编号";
                return result;
            }
            string[] caseNoArr = caseNo.Split(',');
            foreach (string tempCaseNo in caseNoArr)
            {
                saveStr = UpdateFlag(userID, 2, ref statusCode, tempCaseNo);
            }
            result.statusCode = statusCode;
            result.errMsg = saveStr;
            return result;
        }


        /// <summary>
        /// 将字段名包装为SQL标识符
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string QuoteSqlIdentifier(string name)
        {
            // The name is wrapped in brackets and each ] is doubled, e.g. a]b becomes [a]]b]; a
            // blank name throws, which EditGISAttrsYX reports as its failure.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new Exception("字段名不能为空");
            }
            return "[" + name.Replace("]", "]]") + "]";
        }

    }
}
