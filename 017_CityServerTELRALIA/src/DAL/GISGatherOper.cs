/*
 * Reads GIS attribute-change reports from CIV_PATROL_ATT_REPORT and reshapes them for the front
 * end in three ways: a filtered, paged list with each report's NewAtt text spread into columns, a
 * per-layer count of matching reports, and one case's before and after attribute pairs aligned to
 * the configured field aliases. The list and count queries first mark unreviewed reports as 待审核
 * and then build their SQL by appending optional filters, each user value passed through
 * SqlEscape. A separate routine copies meter and monthly reading data into WaterMeterInfo and a
 * per-year WaterUseInfo table through a temporary table and MERGE statements. Results and failures
 * are reported through statusCode and errMsg outputs, with "0000" meaning success.
 */
using CityServer.TELRALIA.Model;
using CityServer.Lawer;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using TelnoDex;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.TELRALIA.DAL
{
    /// <summary>
    /// Stateless data-access class. Every method opens its own queries through the static
    /// DataBaseHelper or DatabaseHelper.Instance, so calls do not depend on each other.
    /// </summary>
    public class GISGatherOper
    {
        /// <summary>
        /// Returns the reports matching every non-blank filter. totalNum is the unpaged count, and
        /// each item's WebRow holds the NewAtt keys of the whole result as a uniform grid. Returns
        /// null when the query or the attribute parsing fails.
        /// </summary>
        public List<GisInfoModel> GetGISInfoList(int pageSize, int pageNum, string sortFields, string direction, string layerName, string updateState, string info, string operation
           , string dateFrom, string dateTo, string userID, string checkState, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<GisInfoModel> infoList = new List<GisInfoModel>();

            // Runs before every list query. Rows whose IsUpdate is neither 1 nor 2, whose 来源 is
            // not '点线表导入' and whose 审核状态 is null are set to '待审核', so a checkState filter of '待审核'
            // also picks up reports that were never reviewed.
            DataBaseHelper.ExecuteNonQuery("update CIV_PATROL_ATT_REPORT set 审核状态 = '待审核' where IsUpdate <> 1 and IsUpdate <> 2 and (来源 is NULL or 来源 <> '点线表导入') and 审核状态 is NULL");

            // 更新状态 is derived from IsUpdate: 1 gives 已更新, 2 gives 已关闭, and any other value,
            // including null, gives 未更新. Both joins are left joins, so reports with no config row
            // or no 移交方向=0 history row still appear with null columns. A case with several such
            // history rows appears once per row.
            string sql = @"select t1.ID,t1.工单编号,上报人名称,case when IsUpdate = 1 then '已更新' when IsUpdate = 2 then '已关闭' else '未更新' end 更新状态,LayerName 图层名称,上报时间,OldGeom,NewGeom,现场图片,现场录音,Operation,NewAtt,反馈表名,字段集,t3.操作人名称,t3.操作人部门,t3.操作时间
                             from dbo.CIV_PATROL_ATT_REPORT t1
                             left join 工单设备编辑配置表 t2 on t2.图层名称 = t1.LayerName 
                             left join (select * from 工单历史操作记录表 where 移交方向=0) t3 on t1.工单编号 = t3.工单编号
                                where 事件状态 <> '无效' and (是否删除 is null or 是否删除 <> 1) ";

            // Each filter below is appended only when its argument is non-blank. SqlEscape doubles
            // single quotes so the value stays inside its quoted literal.
            if (!string.IsNullOrWhiteSpace(checkState))
            {
                sql = sql + " and 审核状态 = '" + SqlEscape(checkState) + "'";
            }

            if (!string.IsNullOrWhiteSpace(layerName))
            {
                sql += string.Format(" and LayerName = '{0}'", SqlEscape(layerName));
            }

            if (!string.IsNullOrWhiteSpace(updateState))
            {
                // updateState is compared with the raw IsUpdate code, for example 1 or 2, not with
                // the 更新状态 text built in the select.
                sql += string.Format(" and IsUpdate = '{0}'", SqlEscape(updateState));
            }

            if (!string.IsNullOrWhiteSpace(operation))
            {
                sql += string.Format(" and Operation = '{0}'", SqlEscape(operation));
            }

            if (!string.IsNullOrWhiteSpace(info))
            {
                // The trimmed text is matched as a substring of five columns. Because SqlEscape
                // only doubles quotes, a % or _ typed in info keeps its LIKE meaning.
                info = info.Trim();
                sql += string.Format(" and (OldAtt like '%{0}%' or NewAtt like '%{0}%' or 上报人名称 like '%{0}%' or t1.工单编号 like '%{0}%' or 事件编号 like '%{0}%')", SqlEscape(info));
            }
            

            if (!string.IsNullOrWhiteSpace(userID))
            {
                //获取该账户的站点owner
                var stations = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                // 上报站点 is matched as a comma-wrapped list. For example, station 12 matches
                // ',3,12,' but not ',112,'. When the user has no stations, no station restriction
                // is added at all.
                if (stations.Count > 0)
                {
                    var stationsSql = new List<string>();
                    stations.ForEach(s => { stationsSql.Add("上报站点 LIKE '%," + SqlEscape(Convert.ToString(s)) + ",%'"); });
                    sql = sql + " AND (" + string.Join(" OR ", stationsSql) + ")";
                }
            }


            // Both ends are needed to filter. The end is moved forward one day and compared with a
            // strict <, so reports from the whole of the dateTo day are included. The dates are
            // written into the SQL using the current culture's DateTime.ToString format.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime start = new DateTime();
                DateTime end = new DateTime();
                DateTime.TryParse(dateFrom, out start);
                DateTime.TryParse(dateTo, out end);
                end = end.AddDays(1);
                sql += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", start.ToString(), end.ToString());
            }

            // Counted before paging is added, so totalNum covers every matching row and not just
            // the page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            //增加分页条件
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Worked example: with pageSize 20 and pageNum 3, beginIndex is 41 and endIndex is
                // 61. Paging is applied only when sortFields is given; otherwise every matching
                // row is returned.
                int beginIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * (pageNum) + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On failure this returns null rather than an empty list, while totalNum keeps the
            // count already taken.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取GIS更新设备台账信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            //查询不同图层属性信息字段不同 添加企业和构筑物的相同字段 
            DataTable dtTmp = new DataTable();
            List<string> lstColumn = new List<string>();
            List<Dictionary<string, string>> lstDictionary = new List<Dictionary<string, string>>();
            // Collects the union of NewAtt keys over all rows, in first-seen order, plus one
            // key/value dictionary per row. The dictionaries are kept in the same order as
            // dt.Rows.
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    // ToolMethod.SplitGISStr breaks the NewAtt text into items. Each item with at
                    // least one ':' is used as key:value.
                    foreach (string item in ToolMethod.SplitGISStr(DBTool.ToString(row["NewAtt"])))
                    {
                        if (item.Split(':').Length < 2)
                            continue;
                        string key = item.Split(':')[0];
                        // Only the first ':' separates key from value. For example, '备注:a:b' gives
                        // key 备注 and value 'a:b'.
                        string value = item.Substring(key.Length + 1);//其他字段中包含:
                        // When a key repeats within one report, the first value is kept and later
                        // ones are ignored.
                        if (!dic.ContainsKey(key))
                        {
                            if (!lstColumn.Contains(key))
                                lstColumn.Add(key);
                            dic.Add(key, value);
                        }
                    }
                    lstDictionary.Add(dic);
                }
            }
            catch (Exception ex)
            {
                // Any parsing exception returns null with the exception message in errMsg, while
                // statusCode stays "0000".
                errMsg = ex.Message;
                lstDictionary = null;
                return null;
            }
            
            foreach (var item in lstColumn)
            {
                dtTmp.Columns.Add(item);
            }

            // Builds one dtTmp row per report, in the same order as dt. Keys that a report lacks
            // stay DBNull, which later turns into an empty string.
            for (int i = 0; i < lstDictionary.Count; i++)
            {
                var dicTmp = lstDictionary[i];
                DataRow row = dtTmp.NewRow();
                foreach (var item in lstColumn)
                {
                    if(dicTmp.Keys.Contains(item))
                        row[item] = dicTmp[item].ToString();
                }
                dtTmp.Rows.Add(row);
            }
            // The raw NewAtt text has been spread into dtTmp, so it is removed from the row data.
            dt.Columns.Remove("NewAtt");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                GisInfoModel gisInfo = new GisInfoModel();
                gisInfo.ID = DBTool.ToInt(row["ID"]);
                gisInfo.CaseNo = DBTool.ToString(row["工单编号"]);
                gisInfo.LayerName = DBTool.ToString(row["图层名称"]);
                gisInfo.TableName = DBTool.ToString(row["反馈表名"]);
                gisInfo.FieldGroup = DBTool.ToString(row["字段集"]);
                gisInfo.UpdateState = DBTool.ToString(row["更新状态"]);
                gisInfo.Reporter = DBTool.ToString(row["上报人名称"]);
                gisInfo.ReportTime = DBTool.ToDateString(row["上报时间"]);
                gisInfo.Photo = DBTool.ToString(row["现场图片"]);
                gisInfo.Vidio = DBTool.ToString(row["现场录音"]);
                gisInfo.Operation = DBTool.ToString(row["Operation"]);
                gisInfo.XY = DBTool.ToString(row["NewGeom"]);
                // When NewGeom is blank, an 编辑 or 删除 report falls back to its OldGeom for XY. Any
                // other operation keeps a blank XY.
                if (string.IsNullOrWhiteSpace(gisInfo.XY))
                {
                    if (gisInfo.Operation == "编辑" || gisInfo.Operation == "删除")
                    {
                        gisInfo.XY = DBTool.ToString(row["OldGeom"]);
                    }
                }
                gisInfo.VerifyMan = DBTool.ToString(row["操作人名称"]);
                gisInfo.VerifyDepart = DBTool.ToString(row["操作人部门"]);
                gisInfo.VerifyTime = DBTool.ToDateString(row["操作时间"]);

                #region - 构建前端JSON对象 -
                // dtTmp row i belongs to dt row i because both were filled in the same order.
                // Every report gets a cell for every union column, so the front end receives rows
                // of equal width.
                DataRow rowTmp = dtTmp.Rows[i];
                List<TableColumn> tblRow = new List<TableColumn>();
                for (int k = 0; k < dtTmp.Columns.Count; k++)
                {
                    TableColumn cell = new TableColumn();
                    cell.FieldName = dtTmp.Columns[k].ColumnName;
                    cell.FieldValue = rowTmp[cell.FieldName].ToString();
                    tblRow.Add(cell);
                }
                gisInfo.WebRow = tblRow;
                #endregion
                infoList.Add(gisInfo);
            }

            return infoList;
        }

        /// <summary>
        /// Counts matching reports per GIS layer. It applies the same kind of filters as
        /// GetGISInfoList, minus layerName and paging, plus editType. It returns one EventItemState
        /// for each layer listed in the edit configuration.
        /// </summary>
        public List<EventItemState> GetGISInfoListNum(string updateState, string info, string operation
           , string dateFrom, string dateTo, string userID,  string editType ,string checkState,  out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<EventItemState> itemState = new List<EventItemState>();

            // Does the same '待审核' back-fill as GetGISInfoList, so the counts also see
            // never-reviewed reports under that state.
            DataBaseHelper.ExecuteNonQuery("update CIV_PATROL_ATT_REPORT set 审核状态 = '待审核' where IsUpdate <> 1 and IsUpdate <> 2 and (来源 is NULL or 来源 <> '点线表导入') and (审核状态 is NULL)");

            string sql = @"select t1.ID,t1.工单编号,上报人名称,case when IsUpdate = 1 then '已更新' when IsUpdate = 2 then '已关闭' else '未更新' end 更新状态,LayerName 图层名称,上报时间,NewGeom as 坐标位置,现场图片,Operation,NewAtt,反馈表名,字段集,t3.操作人名称,t3.操作人部门,t3.操作时间
                             from dbo.CIV_PATROL_ATT_REPORT t1
                             left join 工单设备编辑配置表 t2 on t2.图层名称 = t1.LayerName 
                             left join (select * from 工单历史操作记录表 where 移交方向=0) t3 on t1.工单编号 = t3.工单编号
                                where 事件状态 <> '无效' and (是否删除 is null or 是否删除 <> 1) ";

            

            //若查询不是未更新情况则添加更新状态条件
            if (string.IsNullOrWhiteSpace(editType) || editType.Equals("1"))
            {
                // With editType blank or "1", a blank updateState does not mean "no filter": it
                // restricts to IsUpdate = 0. Rows with a null IsUpdate are then excluded, even
                // though the select would label them 未更新.
                if (!string.IsNullOrWhiteSpace(updateState))
                {
                    sql += string.Format(" and IsUpdate = '{0}'", SqlEscape(updateState));
                }
                else
                {
                    sql += string.Format(" and IsUpdate = 0");
                }
            }

            // With editType "0", IsUpdate is filtered only when updateState is given. Any other
            // editType value adds no IsUpdate condition at all.
            if (!string.IsNullOrWhiteSpace(editType) && editType.Equals("0"))
            {
                if (!string.IsNullOrWhiteSpace(updateState))
                {
                    sql += string.Format(" and IsUpdate = '{0}'", SqlEscape(updateState));
                }
            }
            
            if (!string.IsNullOrWhiteSpace(operation))
            {
                sql += string.Format(" and Operation = '{0}'", SqlEscape(operation));
            }

            if (!string.IsNullOrWhiteSpace(info))
            {
                info = info.Trim();
                sql += string.Format(" and (OldAtt like '%{0}%' or NewAtt like '%{0}%' or 上报人名称 like '%{0}%' or t1.工单编号 like '%{0}%' or 事件编号 like '%{0}%')", SqlEscape(info));
            }

            if (!string.IsNullOrWhiteSpace(userID))
            {
                //获取该账户的站点owner
                var stations = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                if (stations.Count > 0)
                {
                    var stationsSql = new List<string>();
                    stations.ForEach(s => { stationsSql.Add("上报站点 LIKE '%," + SqlEscape(Convert.ToString(s)) + ",%'"); });
                    sql = sql + " AND (" + string.Join(" OR ", stationsSql) + ")";
                }
            }


            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime start = new DateTime();
                DateTime end = new DateTime();
                DateTime.TryParse(dateFrom, out start);
                // The end date is extended by one day here as well, so the whole dateTo day is
                // counted.
                DateTime.TryParse(dateTo, out end);
                end = end.AddDays(1);
                sql += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", start.ToString(), end.ToString());
            }


            if (!string.IsNullOrWhiteSpace(checkState))
            {
                sql = sql + " and 审核状态 = '" + SqlEscape(checkState) + "'";
            }
            // This overload takes no error output, so the loop below expects a non-null table.
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // The layer names come from the GIS图层 column of the config table, and each one is
            // counted against 图层名称, which is the LayerName alias in the query. This call
            // overwrites statusCode and errMsg with its own result. Layers that have no matching
            // reports are still returned with Num 0.
            List<string> res = new EventManageOper().GetFieldValueFromTable("工单设备编辑配置表", "GIS图层","",out statusCode, out errMsg);
            foreach (string m in res)
            {
                EventItemState state = new EventItemState();
                state.Status = m;
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    if (dataRow["图层名称"].ToString() == m)
                    {
                        state.Num++;
                    }
                }

                itemState.Add(state);
            }
            return itemState;
        }

        /// <summary>
        /// Loads one case's report with its before and after attributes laid out by the aliases
        /// configured for its layer. A model is returned even on error; check statusCode and
        /// errMsg.
        /// </summary>
        public GisPropertyDL GetGisPropertyUpdateData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            GisPropertyDL gisDataDL = new GisPropertyDL();
            // A blank case number gives status 1001 and an empty model without querying.
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "1001";
                errMsg = "查询参数有误";
                return gisDataDL;
            }

            string sql = string.Format("SELECT * FROM CIV_PATROL_ATT_REPORT WHERE [工单编号]='{0}'", SqlEscape(caseNo));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1002";
                errMsg = errMsg + errMsg;
                return gisDataDL;
            }

            // Every row with this case number is processed. The scalar fields are overwritten, so
            // the last row wins, while OldProperty and NewProperty collect entries from all rows.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];

                gisDataDL.EventCode = DBTool.ToString(row["事件编号"]);
                gisDataDL.CaseNo = DBTool.ToString(row["工单编号"]);
                gisDataDL.EventState = DBTool.ToString(row["事件状态"]);
                gisDataDL.EventName = DBTool.ToString(row["事件名称"]);
                gisDataDL.ReportStation = DBTool.ToString(row["上报站点"]);
                gisDataDL.DealStation = DBTool.ToString(row["处理站点"]);
                gisDataDL.ReporterName = DBTool.ToString(row["上报人名称"]);
                gisDataDL.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                gisDataDL.ReportTime = DBTool.ToDateString(row["上报时间"], "yyyy-MM-dd HH:mm:ss");
                gisDataDL.LivePhotos = DBTool.ToString(row["现场图片"]);
                gisDataDL.LiveAudios = DBTool.ToString(row["现场录音"]);
                gisDataDL.MapPosition = DBTool.ToString(row["坐标位置"]);
                gisDataDL.UpdateTime = DBTool.ToDateString(row["更新时间"], "yyyy-MM-dd HH:mm:ss");
                gisDataDL.UpdateStatus = DBTool.ToString(row["更新状态"]);
                gisDataDL.Operation = DBTool.ToString(row["Operation"]);
                gisDataDL.GeomType = DBTool.ToString(row["GeomType"]);
                gisDataDL.OldGeom = DBTool.ToString(row["OldGeom"]);
                gisDataDL.OldAttr = DBTool.ToString(row["OldAtt"]);
                gisDataDL.NewGeom = DBTool.ToString(row["NewGeom"]);
                gisDataDL.NewAttr = DBTool.ToString(row["NewAtt"]);
                gisDataDL.LayerName = DBTool.ToString(row["LayerName"]);
                gisDataDL.FieldName = DBTool.ToString(row["FieldName"]);
                gisDataDL.FieldValue = DBTool.ToString(row["FieldValue"]);
                gisDataDL.IsUpdate = DBTool.ToString(row["IsUpdate"]);
                gisDataDL.EventRemark = DBTool.ToString(row["事件备注"]);
                gisDataDL.checkTime = DBTool.ToString(row["审核时间"]);
                gisDataDL.checkState = DBTool.ToString(row["审核状态"]);
                // The reviewer's display name is looked up in flow_users by the stored 审核人 ID, one
                // query per row.
                gisDataDL.checkMan = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + SqlEscape(DBTool.ToString(row["审核人"])) + "'"));
                gisDataDL.checkInfo = DBTool.ToString(row["审核意见"]);

                string layerName = gisDataDL.LayerName;
                //使用GIS名称查询编辑配置
                var orgR = DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar("SELECT ID FROM 工单设备编辑配置表 WHERE 图层名称 = '" + SqlEscape(layerName) + "'"));
                if(orgR == 0)
                {
                    layerName = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("SELECT 图层名称 FROM 工单设备编辑配置表 WHERE GIS图层 = '" + SqlEscape(layerName) + "'"));
                }
                // Selects the aliases of the layer's 反馈表名 fields whose 字段名 appears in the
                // comma-wrapped 字段集, in 显示顺序 order. For example, a 字段集 of ',管径,材质,' matches the
                // 字段名 管径.
                string sqlTbl = @"select [别名] from [工单表字段配置表],
                                    (SELECT * FROM 工单设备编辑配置表 WHERE 图层名称 = '"+ SqlEscape(layerName) + @"') T
                                    where T.字段集 like '%,' + 字段名 + ',%' and T.反馈表名 = 表名
                                    order by [显示顺序] asc";
                DataTable fieldRes = DatabaseHelper.Instance.ExecuteDataTable(sqlTbl, out errMsg);
                // A query error here returns early with errMsg set but statusCode still "0000".
                if(!string.IsNullOrWhiteSpace(errMsg))
                {
                    return gisDataDL;
                }
                // When 字段集 selects nothing, this falls back to every alias of the layer's feedback
                // table, with no field filter and no ordering.
                if(fieldRes.Rows.Count == 0)
                {
                    sqlTbl = "select [别名] from [工单表字段配置表] where 表名 in (select 反馈表名 from 工单设备编辑配置表 where 图层名称 = '" + SqlEscape(layerName) + "')";
                    fieldRes = DatabaseHelper.Instance.ExecuteDataTable(sqlTbl, out errMsg);
                }
                    

                // With no aliases at all there is nothing to lay out, so the method reports 1001
                // and names the layer.
                if (!string.IsNullOrWhiteSpace(errMsg) || fieldRes.Rows.Count == 0)
                {
                    statusCode = "1001";
                    errMsg = "工单表字段配置表未配置[" + gisDataDL.LayerName + "]编辑界面";
                    return gisDataDL;
                }

                #region - 更新前属性 -
                // Each configured alias yields exactly one TableValue, even when OldAttr lacks
                // that key. The output therefore follows the configuration order and length, not
                // the stored text.
                if (!string.IsNullOrWhiteSpace(gisDataDL.OldAttr))
                {
                    string[] oldPro = ToolMethod.SplitGISStr(gisDataDL.OldAttr);

                    foreach (DataRow drField in fieldRes.Rows)
                    {
                        string fieldName = DBTool.ToString(drField[0]);
                        TableValue tv = new TableValue();
                        tv.FieldName = fieldName;
                        for (int j = 0; j < oldPro.Length; j++)
                        {
                            // Splitting with a count of 2 keeps any later ':' inside the value.
                            // Keys must equal the alias exactly; a key that merely contains the
                            // alias does not match.
                            string[] UnitKV = oldPro[j].Split(new char[] { ':' }, 2);
                            //去掉了包含关系
                            if (UnitKV[0].Equals(fieldName))
                            {
                                // A matching key with no ':' leaves the value unset and stops the
                                // search for this alias.
                                if (UnitKV.Length != 2)
                                    break;
                                tv.FieldName = UnitKV[0];
                                tv.FieldValue = UnitKV[1];
                                break;
                            }
                        }
                        gisDataDL.OldProperty.Add(tv);
                    }
                }
                #endregion
                #region - 更新后属性 -
                // Built the same way as the old attributes, so when both texts are present the two
                // lists line up alias by alias.
                if (!string.IsNullOrWhiteSpace(gisDataDL.NewAttr))
                {
                    string[] newPro = ToolMethod.SplitGISStr(gisDataDL.NewAttr);
                    
                    foreach (DataRow drField in fieldRes.Rows)
                    {
                        string fieldName = DBTool.ToString(drField[0]);
                        TableValue tv = new TableValue();
                        tv.FieldName = fieldName;
                        for (int k = 0; k < newPro.Length; k++)
                        {
                            string[] UnitKV = newPro[k].Split(new char[] { ':' }, 2);
                            //去掉了包含关系
                            if (UnitKV[0].Equals(fieldName))
                            {
                                if (UnitKV.Length != 2)
                                    break;
                                tv.FieldValue = UnitKV[1];
                                break;
                            }
                        }
                        gisDataDL.NewProperty.Add(tv);
                    }
                }
                #endregion
            }

            List<TableValue> oldTemp = new List<TableValue>();
            //填补判断oldPro与newPro数量不一致的情况
            if (gisDataDL.NewProperty.Count != gisDataDL.OldProperty.Count)
            {
                foreach (TableValue tv in gisDataDL.NewProperty)
                {
                    var oldP = gisDataDL.OldProperty.FindLast(item => tv.FieldName == item.FieldName);
                    TableValue tmp = new TableValue();
                    tmp.FieldName = tv.FieldName;
                    tmp.FieldValue = "";
                    if (oldP != null && !string.IsNullOrWhiteSpace(oldP.FieldValue))
                    {
                        tmp.FieldValue = oldP.FieldValue;
                    }

                    oldTemp.Add(tmp);
                }
                gisDataDL.OldProperty.Clear();
                gisDataDL.OldProperty.AddRange(oldTemp);
            }

            return gisDataDL;
        }

        #region - 燃气/供水数据整合 -

        /// <summary>
        /// 同步营收系统的水表与用水数据
        /// </summary>
        /// <param name="date"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string SyncZSUserData(string date, out string statusCode, out string errMsg)
        {
            // Status "EX1001" marks every failure in this routine. The return value is always the
            // month range, even on failure.
            statusCode = "0000";
            errMsg = "";
            // All tables created and merged here live on the "userdb" connection.
            string m_strConnTELRALIA = ConnectionStringManager.GetConnString("userdb");

            //1.组织时间条件
            if (string.IsNullOrWhiteSpace(date))
                date = DateTime.Now.ToString("yyyy-MM-dd");
            // A blank date means today. A date that does not parse throws here, outside the try
            // block below, so the exception reaches the caller.
            var dtDate = DateTime.Parse(date);

            var year = dtDate.Year.ToString();
            // The month is zero-padded, so 3 becomes "03", which is written unquoted into the
            // I_READMONTH comparison.
            var month = dtDate.Month < 10 ? "0" + dtDate.Month : dtDate.Month.ToString();

            // The range runs from the first day of the month at 00:00:00 to the last second of the
            // month. The two culture-formatted strings are joined with no separator as the return
            // value.
            string dateStart = dtDate.AddDays(1 - dtDate.Day).Date.ToString();
            string dateEnd = dtDate.AddDays(1 - dtDate.Day).Date.AddMonths(1).AddSeconds(-1).ToString();

            //2.建立water库的水表信息表和用水信息表
            if (!DataBaseHelper.ExistTable("WaterMeterInfo", m_strConnTELRALIA, out errMsg))
            {
                // Creates the meter table only when it is missing; an existing table is left as
                // is.
                DataBaseHelper.ExecuteNonQuery(@"CREATE TABLE [dbo].[WaterMeterInfo](
                                            [OID] [bigint] IDENTITY(1,1) NOT NULL,
                                            [用户号] [varchar](50) NOT NULL,
                                            [sys_GISLinkKey] [varchar](50) NULL,
                                            [用户名] [varchar](200) NULL,
                                            [联系人] [varchar](200) NULL,
                                            [主要联系电话] [varchar](200) NULL,
                                            [备用联系电话] [varchar](50) NULL,
                                            [用户状态] [varchar](50) NULL,
                                            [用户类型] [varchar](50) NULL,
                                            [用户类型ID] [int] NULL,
                                            [水表厂家] [varchar](50) NULL,
                                            [水表类型] [varchar](50) NULL,
                                            [水表口径] [varchar](50) NULL,
                                            [用户地址] [varchar](500) NULL,
                                            [水表号] [varchar](50) NULL,
                                            [水表条形码] [varchar](200) NULL,
                                            [水表钢印号] [varchar](200) NULL,
                                            [抄表方式] [varchar](50) NULL,
                                            [抄表方式ID] [int] NULL,
                                            [抄表周期] [varchar](50) NULL,
                                            [装表日期] [datetime] NULL,
                                            [通水日期] [datetime] NULL,
                                            [停用日期] [datetime] NULL,
                                            [所属营业所] [varchar](50) NULL,
                                            [所属公司] [varchar](50) NULL,
                                            [X] [float] NULL,
                                            [Y] [float] NULL,
                                            [Lon] [float] NULL,
                                            [Lat] [float] NULL)", m_strConnTELRALIA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 WaterMeterInfo 表失败:" + errMsg;
                    return dateStart + dateEnd;
                }
            }

            // Readings are kept in one table per year, named by the year of the requested date,
            // and created on first use.
            string tblName = "WaterUseInfo" + year;
            if (!DataBaseHelper.ExistTable(tblName, m_strConnTELRALIA, out errMsg))
            {
                string sql = @"CREATE TABLE [dbo].[WaterUseInfo{0}](
	                                [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [UserNo] [varchar](50) NULL,
	                                [ReadTime] [datetime] NULL,
	                                [Reader] [varchar](50) NULL,
	                                [ReaderID] [int] NULL,
	                                [StartMark] [float] NULL,
	                                [EndMark] [float] NULL,
	                                [WaterVolume] [float] NULL,
	                                [ShouldCharge] [bigint] NULL,
	                                [ActualCharge] [bigint] NULL,
	                                [ChargeMode] [varchar](50) NULL,
	                                [ChargeModeID] [int] NULL)";
                DataBaseHelper.ExecuteNonQuery(string.Format(sql, year), m_strConnTELRALIA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 WaterUseInfo" + year + " 表失败:" + errMsg;
                    return dateStart + dateEnd;
                }
            }

            //3.1删除临时表
            if (DataBaseHelper.ExistTable("relationshipTmp", m_strConnTELRALIA, out errMsg))
            {
                // A temporary table left over from an earlier run, for example after a failure
                // before its final drop, is removed here so the CREATE TABLE below does not fail.
                DataBaseHelper.ExecuteNonQuery("drop table relationshipTmp", m_strConnTELRALIA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "删除临时表失败：" + errMsg;
                    return dateStart + dateEnd;
                }
            }
                

            //3.2查询环境库水表与用水表数据
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"SELECT u.c_cardno 用户号,
                            u.c_cardname 用户名,
                            u.c_contname 联系人,
                            u.c_contcell 主要联系电话,
                            u.c_conttel  备用联系电话,
                            u.i_cardstatus 用户状态,
                            u.i_cardtype 用户类型,
                            u.i_factory 水表厂家,
                            u.i_metersort 水表类型,
                            u.i_caliber 水表口径,
                            u.c_cardaddr 用户地址,
                            u.c_metermark 水表号,
                            w.I_READTYPE 抄表方式,
                            u.d_createDATE 装表日期,
                            u.c_stcode 所属营业所,
                            w.D_READDATE ReadTime,
                            w.I_OPERID ReaderID,
                            w.I_READDEGREE0 StartMark,
                            w.I_READDEGREE EndMark,
                            w.I_READQUANTITY WaterVolume,
                            w.I_READINDEX ShouldCharge,
                            w.I_READTYPE ActualCharge
                    FROM [192.168.9.105].[water].[dbo].[IMETERCARD] u LEFT JOIN (SELECT * FROM [192.168.9.105].[water].[dbo].[RREADRECORD] WHERE I_READYEAR = " + year + " AND I_READMONTH = " + month + ") W on u.c_cardno = w.C_CARDNO where u.c_stcode = '01'", m_strConnTELRALIA, out errMsg);
            // The source query returns every card with c_stcode '01', left-joined to that month's
            // reading records. Cards without a reading still appear, with a null ReadTime. Its
            // column aliases match the temporary table's column names, which the bulk copy relies
            // on.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取营收数据失败：" + errMsg;
                return dateStart + dateEnd;
            }

            try
            {
                // The steps run in order on one connection with no transaction. A failure part-way
                // leaves earlier merges in place and may leave relationshipTmp behind for the next
                // run to drop.
                using (SqlConnection conn = new SqlConnection(m_strConnTELRALIA))
                {
                    conn.Open();

                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        //3.3创建临时表
                        cmd.CommandText = @"create table relationshipTmp(
                                                            [用户号]  [varchar] (50) NULL,
	                                                        [用户名] [varchar] (200) NULL,
	                                                        [联系人] [varchar] (100) NULL,
	                                                        [主要联系电话] [varchar] (200) NULL,
	                                                        [备用联系电话] [varchar] (200) NULL,
	                                                        [用户状态] [varchar] (50) NULL,
	                                                        [用户类型] [varchar] (50) NULL,
	                                                        [水表厂家] [varchar] (100) NULL,
                                                            [水表类型] [varchar](50) NULL,
                                                            [水表口径] [varchar](50) NULL,
	                                                        [用户地址] [varchar] (500) NULL,
	                                                        [水表号]  [varchar] (200) NULL,
                                                            [抄表方式] [varchar](50) NULL,
                                                            [装表日期] [datetime] NULL,
                                                            [所属营业所] [varchar](50) NULL,
	                                                        [ReadTime] [datetime] NULL,
	                                                        [ReaderID] [int] NULL,
	                                                        [StartMark] [float] NULL,
	                                                        [EndMark] [float] NULL,
	                                                        [WaterVolume] [float] NULL,
	                                                        [ShouldCharge] [bigint] NULL,
	                                                        [ActualCharge] [bigint] NULL)";
                        cmd.ExecuteNonQuery();

                        //3.3批量插入临时表
                        SqlBulkCopy bulkCopy = new SqlBulkCopy(conn);
                        // Columns are mapped by name, so every column of dt must exist in
                        // relationshipTmp.
                        bulkCopy.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "relationshipTmp");
                        foreach (DataColumn column in dt.Columns)
                        {
                            bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                        }
                        // The whole table is sent as a single batch, with a 600-second timeout.
                        bulkCopy.BatchSize = dt.Rows.Count;
                        bulkCopy.BulkCopyTimeout = 600;
                        bulkCopy.WriteToServer(dt);

                        //3.4 使用即将回迁的装替用水SQL
                        cmd.CommandText = @"merge into WaterMeterInfo l
                                                    USING 
                                                        (SELECT distinct
                                                            用户号,
                                                            用户名,
                                                            联系人,
                                                            主要联系电话,
                                                            备用联系电话,
                                                            用户状态,
                                                            用户类型,
                                                            水表厂家,
                                                            水表类型,
                                                            水表口径,
                                                            用户地址,
                                                            水表号,
                                                            抄表方式,
                                                            装表日期,
                                                            所属营业所
                                                        FROM relationshipTmp) r
                                                        ON l.用户号 = r.用户号
                                                            AND l.水表号 = r.水表号
                                                        WHEN matched THEN
                                                    UPDATE SET 用户名 = r.用户名,
                                                             联系人 = r.联系人,
                                                             主要联系电话 = r.主要联系电话,
                                                             备用联系电话 = r.备用联系电话,
                                                             用户状态 = r.用户状态,
                                                             用户类型 = r.用户类型,
                                                             水表厂家 = r.水表厂家,
                                                             水表类型 = r.水表类型,
                                                             水表口径 = r.水表口径,
                                                             用户地址 = r.用户地址,
                                                             抄表方式 = r.抄表方式,
                                                             装表日期 = r.装表日期,
                                                             所属营业所 = r.所属营业所
                                                        WHEN NOT matched THEN
                                                        insert(用户号,用户名,联系人,主要联系电话,备用联系电话,用户状态,用户类型,水表厂家,水表类型,水表口径,用户地址,水表号,抄表方式,装表日期,所属营业所) 
                                                        values(r.用户号,r.用户名,r.联系人,r.主要联系电话,r.备用联系电话,r.用户状态,r.用户类型,r.水表厂家,r.水表类型,r.水表口径,r.用户地址,r.水表号,r.抄表方式,r.装表日期,r.所属营业所);";
                        // The meter merge matches on 用户号 together with 水表号. It updates the other
                        // attributes of existing pairs and inserts new pairs. DISTINCT collapses
                        // the repeated card rows produced by several readings in one month. If two
                        // source rows still share a key but differ in another column, SQL Server
                        // rejects the MERGE and the catch below reports it.
                        cmd.ExecuteNonQuery();

                        // The reading merge targets the year's table and matches on UserNo
                        // together with ReadTime. Cards with no reading that month, where ReadTime
                        // is null, are skipped.
                        cmd.CommandText = "merge into  WaterUseInfo" + year + @" l
                                                    USING 
                                                        (SELECT 
                                                            用户号,
                                                            ReadTime,
                                                            ReaderID,
                                                            StartMark,
                                                            EndMark,
                                                            WaterVolume,
                                                            ShouldCharge,
                                                            ActualCharge
                                                        FROM relationshipTmp where ReadTime is not null) r
                                                        ON l.UserNo = r.用户号
                                                            AND l.ReadTime = r.ReadTime
                                                        WHEN matched THEN
                                                    UPDATE SET ReaderID = r.ReaderID,
                                                             StartMark = r.StartMark,
                                                             EndMark = r.EndMark,
                                                             WaterVolume = r.WaterVolume,
                                                             ShouldCharge = r.ShouldCharge,
                                                             ActualCharge = r.ActualCharge
                                                        WHEN NOT matched THEN
                                                        insert(UserNo, ReadTime,ReaderID,StartMark,EndMark,WaterVolume,ShouldCharge,ActualCharge) 
                                                        values(r.用户号, r.ReadTime,r.ReaderID,r.StartMark,r.EndMark,r.WaterVolume,r.ShouldCharge,r.ActualCharge);";
                        cmd.ExecuteNonQuery();

                        //3.5删除临时表
                        cmd.CommandText = "drop table relationshipTmp";
                        // Dropped at the end so the next run starts from an empty temporary table.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception exp)
            {
                // The message is recorded, but the month range is still returned as on success.
                statusCode = "EX1001";
                errMsg = "同步营收数据失败：" + exp.Message;
            }
            return dateStart + dateEnd;
        }

        #endregion

        /// <summary>
        /// Sets 工程状态 to '无需入库' on every CIV_PATROL_ATT_PROJECT row whose 事件编号 equals pojNo.
        /// Matching no row is not treated as an error.
        /// </summary>
        public Status UpdateGISTaskToUnwanted(string pojNo)
        {
            Status sta = new Status();
            string errMsg;
            DataBaseHelper.ExecuteNonQuery("update CIV_PATROL_ATT_PROJECT set 工程状态='无需入库' where 事件编号='" + SqlEscape(pojNo) + "'", out errMsg);
            // Only a database error changes the returned Status; otherwise its fields keep their
            // defaults.
            if ((!string.IsNullOrWhiteSpace(errMsg)))
            {
                sta.errMsg = errMsg;
                sta.statusCode = "-0001";
                return sta;
            }
            return sta;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal. For example,
        /// a'b becomes a''b. Null is returned as null, which string concatenation then writes as an
        /// empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
