/*
 * Queries GIS attribute-update reports from CIV_PATROL_ATT_REPORT and returns them three ways: as
 * a spreadsheet export, as a paged list, or as counts per layer. Each public method starts from a
 * fixed SELECT that left-joins the most recent 'GIS属性更新' handover record for each 工单编号. It then
 * appends optional filters as " and ..." fragments, passing text values through SqlText, and runs
 * the query through Robot.DatabaseHelper.Instance. The export and the list both split each row's
 * NewAtt text into key/value pairs and turn the keys into columns. The export adds these columns
 * to the result table before calling Export2Excel; the list builds a parallel table whose rows
 * line up by index with the query rows. Status goes back through the statusCode and errMsg out
 * parameters, with "0000" as the starting value.
 */
using System;
using System.Data;
using CityServer.Lawer;
using TelnoDex;
using Robot;
using System.Collections.Generic;
using System.Linq;

namespace CityServer.EvleVik.DAL
{
    /// <summary>
    /// Has no fields; every method builds its own query string from its arguments alone.
    /// </summary>
    public class GisGatherOperSY
    {
        /// <summary>
        /// 导出gis信息
        /// </summary>
        public string ExportGISInfoListByQuery(string layerName, string updateState, string operation, string dateFrom, string dateTo,
            string checkDateFrom, string checkDateTo, string citeName, out string statusCode, out string errMsg)
        {
            // Success defaults. Only the empty-result branch and Export2Excel's out parameters
            // change them; exceptions leave through the catch below instead.
            statusCode = "0000";
            errMsg = "";
            try
            {
                // The derived table numbers each 工单编号's history rows (移交方向 = 1, node 'GIS属性更新')
                // newest first and keeps rw = 1, so t3 holds at most one row per order and the
                // join cannot multiply report rows. Reports without such a record keep null t3
                // columns. IsUpdate 1 shows as 已更新 and every other value, null included, as 未更新;
                // rows with 事件状态 '无效' or 是否删除 = 1 are excluded.
                string sql = @"select t1.工单编号,上报人名称,上报站点,case when IsUpdate = 1 then '已更新' else '未更新' 
    end 更新状态,LayerName 图层名称,t3.操作时间 ,上报时间,NewGeom as 坐标位置,NewAtt from dbo.CIV_PATROL_ATT_REPORT t1
    left join (select t.*  from (select a.*, row_number() over(partition by 工单编号 order by 操作时间 desc) rw  
    from 工单历史操作记录表 a where 移交方向 = 1 and 节点名称 = 'GIS属性更新') t where t.rw = 1) t3 on t1.工单编号 = t3.工单编号
    where 事件状态 <> '无效' and (是否删除 is null or 是否删除 <> 1) ";
                // Blank or whitespace-only filters are treated as absent. SqlText doubles single
                // quotes, so a value like a'b stays inside its literal.
                if (!string.IsNullOrWhiteSpace(layerName))
                {
                    sql += string.Format(" and LayerName = '{0}'", SqlText(layerName));
                }
                if (!string.IsNullOrWhiteSpace(updateState))
                {
                    sql += string.Format(" and IsUpdate = '{0}'", SqlText(updateState));
                }
                if (!string.IsNullOrWhiteSpace(operation))
                {
                    sql += string.Format(" and Operation = '{0}'", SqlText(operation));
                }

                if (!string.IsNullOrWhiteSpace(citeName))
                {
                    // Substring match, so citeName x keeps any 上报站点 containing x. The characters %
                    // and _ keep their LIKE meaning because SqlText only touches quotes.
                    sql += string.Format(" and 上报站点 like '%{0}%'", SqlText(citeName));
                }

                // Both bounds must be present, or the report-time filter is dropped entirely. A
                // bound that TryParse rejects stays at DateTime.MinValue, and both ends are
                // exclusive, so a row stamped exactly at dateFrom is not returned. The values use
                // the default DateTime.ToString pattern of the current culture, unlike the fixed
                // pattern used for the check dates below.
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime dtFrom = new DateTime();
                    DateTime dtTo = new DateTime();
                    DateTime.TryParse(dateFrom, out dtFrom);
                    DateTime.TryParse(dateTo, out dtTo);
                    sql += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
                }

                // Filters on the time of the latest 'GIS属性更新' record in t3. Reports with no such
                // record have a null 操作时间, so they drop out whenever this range is applied.
                if (!string.IsNullOrEmpty(checkDateFrom) && !string.IsNullOrEmpty(checkDateTo))
                {
                    DateTime dtFrom = new DateTime();
                    DateTime dtTo = new DateTime();
                    DateTime.TryParse(checkDateFrom, out dtFrom);
                    DateTime.TryParse(checkDateTo, out dtTo);
                    sql += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}'", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"),
                        dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
                }

                // Must stay last, because every filter above is an AND clause of the WHERE; a
                // fragment appended after it would follow ORDER BY.
                sql += " order by 上报时间 desc";

                DataTable dtRslt = new DataTable();
                // errMsg is passed by ref. Any message the helper leaves there, a null table and
                // an empty table are all reported the same way: as 3001 with the message replaced.
                dtRslt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (dtRslt == null || dtRslt.Rows.Count < 1 || errMsg != "")
                {
                    statusCode = "3001";
                    errMsg = "EX3001：无法查询到数据";
                    return "";
                }

                // newAttKeys collects the distinct keys of all rows in first-seen order. newAtts
                // holds one dictionary per result row at the same index, which the second loop
                // relies on.
                List<string> newAttKeys = new List<string>();
                List<Dictionary<string, string>> newAtts = new List<Dictionary<string, string>>();
                foreach (DataRow row in dtRslt.Rows)
                {
                    Dictionary<string, string> att = new Dictionary<string, string>();
                    string newGisStr = DBTool.ToString(row["NewAtt"]);
                    string[] gisStrs = ToolMethod.SplitGISStr(newGisStr);
                    foreach (string item in gisStrs)
                    {
                        // Entries without a colon are skipped. The key is the text before the
                        // first colon and the value is everything after it, so "size:DN:100" gives
                        // key "size" and value "DN:100".
                        if (item.Split(':').Length < 2) continue;
                        string key = item.Split(':')[0];
                        string value = item.Substring(key.Length + 1);

                        if (!newAttKeys.Contains(key)) newAttKeys.Add(key);
                        // A repeated key within one row keeps its first value, as in the list
                        // method.
                        if (att.ContainsKey(key)) continue;
                        att.Add(key, value);
                    }
                    newAtts.Add(att);
                }

                // A key that matches a column already returned by the query, such as 图层名称, gets no
                // new column and goes into colNames, so the query's value is kept. Every other key
                // becomes a new string column.
                List<string> colNames = new List<string>();
                foreach (string col in newAttKeys)
                {
                    if (!dtRslt.Columns.Contains(col)) dtRslt.Columns.Add(col);
                    else colNames.Add(col);
                }
                for (int i = 0; i < dtRslt.Rows.Count; i++)
                {
                    DataRow row = dtRslt.Rows[i];
                    Dictionary<string, string> att = newAtts[i];
                    // Rows whose NewAtt yielded no pairs leave every added column as DBNull; other
                    // rows fill only the keys they carry.
                    if (att.Count > 0)
                    {
                        foreach (string key in newAttKeys)
                        {
                            if (colNames.Contains(key) || !att.Keys.Contains(key)) continue;
                            row[key] = att[key].ToString();
                        }
                    }
                }
                // The raw NewAtt text is dropped once expanded, so the sheet shows only the split
                // columns.
                dtRslt.Columns.Remove("NewAtt");
                // The sheet title embeds layerName, so with no layer filter nothing sits between
                // GIS更新 and 台账信息. Export2Excel's statusCode and errMsg become this method's
                // outputs.
                return Robot.ExportOper.Export2Excel(dtRslt, string.Format("GIS更新{0}台账信息", layerName), out statusCode, out errMsg, null);
            }
            catch (Exception ex)
            {
                // Any failure, including one inside Export2Excel, is rethrown as a plain Exception
                // whose message is 异常， followed by the original message; the original exception is
                // not attached as InnerException.
                throw new Exception("异常，" + ex.Message);
            }
        }

        public List<GisInfoModel> GetGISInfoList(int pageSize, int pageNum, string sortFields, string direction, string layerName, string updateState,
            string info, string operation, string dateFrom, string dateTo, string checkDateFrom, string checkDateTo, string userID,string citeName, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<GisInfoModel> infoMgrList = new List<GisInfoModel>();
            // Same base as the export, plus a join to 工单设备编辑配置表 on the layer name for 反馈表名 and
            // 字段集, and a non-null 工单编号 condition. Here IsUpdate 2 reads 已关闭. A layer with several
            // configuration rows repeats each of its reports once per row.
            string query = @"select t1.ID,t1.工单编号,上报人名称,case when IsUpdate = 1 then '已更新' when IsUpdate = 2 then '已关闭' else '未更新' end 更新状态,LayerName 图层名称,上报时间,上报站点,OldGeom,NewGeom,现场图片,现场录音,Operation,NewAtt,反馈表名,字段集,t3.操作人名称,t3.操作人部门,t3.操作时间
                             from dbo.CIV_PATROL_ATT_REPORT t1
                             left join 工单设备编辑配置表 t2 on t2.图层名称 = t1.LayerName 
                             left join (select t.*  from (select a.*, row_number() over(partition by 工单编号 order by 操作时间 desc) rw  
                             from 工单历史操作记录表 a where 移交方向 = 1 and 节点名称 = 'GIS属性更新') t where t.rw = 1) t3 on t1.工单编号 = t3.工单编号
                             where 事件状态 <> '无效' and (是否删除 is null or 是否删除 <> 1) and t1.工单编号 is not null";
            if (!string.IsNullOrWhiteSpace(layerName))
            {
                query += string.Format(" and LayerName = '{0}'", SqlText(layerName));
            }
            if (!string.IsNullOrWhiteSpace(updateState))
            {
                query += string.Format(" and IsUpdate = '{0}'", SqlText(updateState));
            }
            if (!string.IsNullOrWhiteSpace(operation))
            {
                query += string.Format(" and Operation = '{0}'", SqlText(operation));
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                info = info.Trim();
                // Free-text search: the trimmed info is matched as a substring of the old and new
                // attribute text, reporter, order and event numbers, and the latest verifier's
                // name; one match is enough to keep the row.
                query += string.Format(" and (OldAtt like '%{0}%' or NewAtt like '%{0}%' or 上报人名称 like '%{0}%' or t1.工单编号 like '%{0}%' or 事件编号 like '%{0}%' or t3.操作人名称 like '%{0}%')", SqlText(info));
            }
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // With a userID, the station list from WorkFlowManageOper.GetStation limits the
                // rows. Each station s adds 上报站点 LIKE '%,s,%' and the terms are ORed, so s must
                // appear between commas in the column. An empty list adds no restriction.
                List<string> sheBeiStations = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                if (sheBeiStations.Count > 0)
                {
                    List<string> stationsSql = new List<string>();
                    sheBeiStations.ForEach(s =>stationsSql.Add("上报站点 LIKE '%," + SqlText(s) + ",%'"));
                    query = query + " AND (" + string.Join(" OR ", stationsSql) + ")";
                }
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                // Same exclusive, culture-formatted report-time range as in the export; unlike
                // GetGISInfoListNum, the end date is not extended by a day.
                query += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            if (!string.IsNullOrEmpty(checkDateFrom) && !string.IsNullOrEmpty(checkDateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(checkDateFrom, out dtFrom);
                DateTime.TryParse(checkDateTo, out dtTo);
                query += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}'", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), 
                    dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            if (!string.IsNullOrWhiteSpace(citeName))
            {
                query += string.Format(" and 上报站点 like '%{0}%'", SqlText(citeName));
            }

            // totalNum counts the fully filtered query before paging, so it is the total across
            // all pages.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(query, ref errMsg);
            // Paging happens only when pageSize and pageNum are positive and sortFields is given.
            // Otherwise every matching row is loaded, with no ORDER BY.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "1001";
                    errMsg = "EX1001:参数错误请检查！";
                    return null;
                }
                // For pageSize 20 and pageNum 3 this gives start 41 and end 61. Only the exact
                // string "desc" selects descending order.
                int start = pageSize * (pageNum - 1) + 1;
                int end = pageSize * pageNum + 1;
                query = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(query, sortFields, start, end, direction == "desc");
            }

            // Unlike the export, an empty result is not an error here; it just yields an empty
            // list.
            DataTable dtRslt = Robot.DatabaseHelper.Instance.ExecuteDataTable(query, ref errMsg);
            if (dtRslt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取GIS更新设备台账信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            DataTable dtNew = new DataTable();
            List<string> newAttKeys = new List<string>();
            List<Dictionary<string, string>> newAtts = new List<Dictionary<string, string>>();
            
            // A parsing exception returns null with errMsg set to its message, while statusCode
            // still reads 0000.
            try
            {
                foreach (DataRow row in dtRslt.Rows)
                {
                    Dictionary<string, string> att = new Dictionary<string, string>();
                    string newGisStr = DBTool.ToString(row["NewAtt"]);
                    string[] gisStrs = ToolMethod.SplitGISStr(newGisStr);
                    foreach (string item in gisStrs)
                    {
                        if (item.Split(':').Length < 2) continue;
                        string key = item.Split(':')[0];
                        string value = item.Substring(key.Length + 1);

                        // A key already seen in this row is skipped before it is registered, so
                        // the first value wins and the key list comes out as in the export.
                        if (att.ContainsKey(key)) continue;
                        if (!newAttKeys.Contains(key)) newAttKeys.Add(key);
                        att.Add(key, value);
                    }
                    newAtts.Add(att);
                }
            }
            catch (Exception ex) 
            {
                errMsg = ex.Message;
                newAtts = null;
                return null;
            }
            // dtNew gets one column per key seen anywhere in this result and one row per query
            // row, in the same order, so dtNew.Rows[i] belongs to dtRslt.Rows[i].
            foreach (string column in newAttKeys)
            {
                dtNew.Columns.Add(column);
            }
            for (int i = 0; i < newAtts.Count; i++)
            {
                Dictionary<string, string> att = newAtts[i];
                DataRow row = dtNew.NewRow();
                foreach (string key in newAttKeys)
                {
                    // Keys a row lacks stay DBNull, which reads as an empty string later, so every
                    // WebRow lists the same fields in the same order.
                    if (att.Keys.Contains(key)) row[key] = att[key].ToString();
                }
                dtNew.Rows.Add(row);
            }

            // NewAtt has already been parsed above, and nothing below reads it.
            dtRslt.Columns.Remove("NewAtt");
            for (int i = 0; i < dtRslt.Rows.Count; i++)
            {
                DataRow row = dtRslt.Rows[i];
                GisInfoModel infoMgrModel = new GisInfoModel();
                infoMgrModel.ID = DBTool.ToInt(row["ID"]);
                infoMgrModel.CaseNo = DBTool.ToString(row["工单编号"]);
                infoMgrModel.LayerName = DBTool.ToString(row["图层名称"]);
                infoMgrModel.TableName = DBTool.ToString(row["反馈表名"]);
                infoMgrModel.FieldGroup = DBTool.ToString(row["字段集"]);
                infoMgrModel.UpdateState = DBTool.ToString(row["更新状态"]);
                infoMgrModel.Reporter = DBTool.ToString(row["上报人名称"]);
                infoMgrModel.ReportTime = DBTool.ToDateString(row["上报时间"]);
                infoMgrModel.Photo = DBTool.ToString(row["现场图片"]);
                infoMgrModel.Vidio = DBTool.ToString(row["现场录音"]);
                infoMgrModel.Operation = DBTool.ToString(row["Operation"]);
                infoMgrModel.XY = DBTool.ToString(row["NewGeom"]);
                // When an edit or delete stored no new geometry, the old geometry is used, so such
                // records still carry a position.
                if (string.IsNullOrWhiteSpace(infoMgrModel.XY) && (infoMgrModel.Operation == "编辑" || infoMgrModel.Operation == "删除"))
                {
                    infoMgrModel.XY = DBTool.ToString(row["OldGeom"]);
                }
                // The verifier fields come from the latest 'GIS属性更新' record joined as t3.
                infoMgrModel.VerifyMan = DBTool.ToString(row["操作人名称"]);
                infoMgrModel.VerifyDepart = DBTool.ToString(row["操作人部门"]);
                infoMgrModel.VerifyTime = DBTool.ToDateString(row["操作时间"]);

                DataRow newRow = dtNew.Rows[i];
                // WebRow pairs each attribute column name with this row's value as text.
                List<TableColumn> tableColumns = new List<TableColumn>();
                for (int j = 0; j < dtNew.Columns.Count; j++)
                {
                    TableColumn tableColumn = new TableColumn();
                    tableColumn.FieldName = dtNew.Columns[j].ColumnName;
                    tableColumn.FieldValue = newRow[tableColumn.FieldName].ToString();
                    tableColumns.Add(tableColumn);
                }
                infoMgrModel.WebRow = tableColumns;

                infoMgrList.Add(infoMgrModel);
            }
            return infoMgrList;
        }

        public List<EventItemState> GetGISInfoListNum(string updateState, string info, string operation, string dateFrom, string dateTo, string 
            checkDateFrom, string checkDateTo, string userID, string editType,string citeName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            
            List<EventItemState> result = new List<EventItemState>();
            string query = @"select t1.ID,t1.工单编号,上报人名称,case when IsUpdate = 1 then '已更新' when IsUpdate = 2 then '已关闭' else '未更新' end 更新状态,LayerName 图层名称,上报时间,上报站点,OldGeom,NewGeom,现场图片,现场录音,Operation,NewAtt,反馈表名,字段集,t3.操作人名称,t3.操作人部门,t3.操作时间
                             from dbo.CIV_PATROL_ATT_REPORT t1
                             left join 工单设备编辑配置表 t2 on t2.图层名称 = t1.LayerName 
                             left join (select t.*  from (select a.*, row_number() over(partition by 工单编号 order by 操作时间 desc) rw  
                             from 工单历史操作记录表 a where 移交方向 = 1 and 节点名称 = 'GIS属性更新') t where t.rw = 1) t3 on t1.工单编号 = t3.工单编号
                             where 事件状态 <> '无效' and (是否删除 is null or 是否删除 <> 1) and t1.工单编号 is not null";
            
            // A blank editType or "1" restricts rows to the given updateState or, when none is
            // given, to IsUpdate = 0. With "0", updateState applies only if given. Any other
            // editType adds no IsUpdate condition. For example, editType "1" with no updateState
            // counts only rows whose IsUpdate is 0.
            if (string.IsNullOrWhiteSpace(editType) || editType.Equals("1"))
            {
                if (!string.IsNullOrWhiteSpace(updateState))
                {
                    query += string.Format(" and IsUpdate = '{0}'", SqlText(updateState));
                }
                else
                {
                    query += string.Format(" and IsUpdate = 0");
                }
            }
            if ("0".Equals(editType))
            {
                if (!string.IsNullOrWhiteSpace(updateState))
                {
                    query += string.Format(" and IsUpdate = '{0}'", SqlText(updateState));
                }
            }
            if (!string.IsNullOrWhiteSpace(operation))
            {
                query += string.Format(" and Operation = '{0}'", SqlText(operation));
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                info = info.Trim();
                // Same search as in GetGISInfoList, without the verifier-name column.
                query += string.Format(" and (OldAtt like '%{0}%' or NewAtt like '%{0}%' or 上报人名称 like '%{0}%' or t1.工单编号 like '%{0}%' or 事件编号 like '%{0}%')", SqlText(info));
            }
            if(!string.IsNullOrWhiteSpace(userID))
            {
                List<string> sheBeiStations = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                if (sheBeiStations.Count > 0)
                {
                    List<string> stationsSql = new List<string>();
                    sheBeiStations.ForEach(s => stationsSql.Add("上报站点 LIKE '%," + SqlText(s) + ",%'"));
                    query = query + " AND (" + string.Join(" OR ", stationsSql) + ")";
                }
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                // The end is pushed one day later, so a date-only dateTo covers that whole day;
                // the check-date range below is not extended.
                dtTo = dtTo.AddDays(1);
                query += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            if (!string.IsNullOrEmpty(checkDateFrom) && !string.IsNullOrEmpty(checkDateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(checkDateFrom, out dtFrom);
                DateTime.TryParse(checkDateTo, out dtTo);
                query += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}'", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), 
                    dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            if (!string.IsNullOrWhiteSpace(citeName))
            {
                query += string.Format(" and 上报站点 like '%{0}%'", SqlText(citeName));
            }

            // This overload takes no errMsg. statusCode and errMsg end up as whatever
            // GetFieldValueFromTable reports.
            DataTable dtRslt = Robot.DatabaseHelper.Instance.ExecuteDataTable(query);
            EventManageOper eo = new EventManageOper();
            // Produces one EventItemState per GIS图层 value from 工单设备编辑配置表, in the order returned.
            // Each item counts the rows whose 图层名称 equals that value exactly, case and whitespace
            // included. Rows of layers absent from the list are counted nowhere, a repeated value
            // gets its own item, and the scan costs rows times values.
            List<string> gisGroupNames = eo.GetFieldValueFromTable("工单设备编辑配置表", "GIS图层", "", out statusCode, out errMsg);
            foreach (string groupName in gisGroupNames)
            {
                EventItemState item = new EventItemState();
                item.Status = groupName;
                foreach (DataRow row in dtRslt.Rows)
                {
                    if (row["图层名称"].ToString() == groupName) item.Num++;
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Returns "" for null and doubles every single quote, so a'b becomes a''b; nothing else is
        /// changed.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts a comma-separated list whose trimmed entries are non-empty and contain only
        /// letters, digits, underscores and dots. "t1.上报时间, ID" passes, since char.IsLetterOrDigit
        /// counts CJK characters, while "ID desc" and "a,,b" fail. Null must be ruled out first, as
        /// GetGISInfoList does with IsNullOrWhiteSpace.
        /// </summary>
        private static bool IsSortFieldList(string value)
        {
            return value.Split(',').All(f => f.Trim().Length > 0
                && f.Trim().All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '.'));
        }
    }
}
