/*
 * Reads the event dispatch box list from the business database, turns each row into an
 * EventItemGH, and builds on that list to export it to Excel; it also marks events as deleted and
 * fills device coordinates from a GIS layer. GetEventBoxWithPaging does most of the work. It
 * preloads three report tables for the 协作单位 lookup, builds the list SQL and the count SQL through
 * EventMethod, then maps each row, its summary columns and its parent-event count.
 * ExportEventBoxInfo calls it with the same filters and copies selected fields into a DataTable
 * for ExportOper. UpdateTable uses two connections: the GIS database supplies the layer class ID
 * and the coordinates, and the business database holds the rows it updates. Every public method
 * reports through out statusCode and errMsg, where "0000" means success.
 */
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex;
using System.Data;

namespace CityServer.DorleLix.DAL.EventManage
{
    internal partial class EventManageOper_GH
    {
        /// <summary>
        /// 分页获取事件调度箱列表中的事件
        /// </summary>
        /// <param name="pageSize">每页个数</param>
        /// <param name="pageNum">页号</param>
        /// <param name="sortFields">排序的字段，为空则不排序</param>
        /// <param name="direction">升序为"asc",降序为“desc”</param>
        /// <param name="userID">用户ID，用于将用户过滤掉</param>
        /// <param name="businessType">事件要过滤的业务类型，为“全部”则不过滤</param>
        /// <param name="eventState">事件状态，为“全部”则不过滤</param>
        /// <param name="eventName">事件类型，为“全部”则不过滤，可以是用","分隔的多个事件</param>
        /// <param name="eventInfo">事件摘要包含信息，为“”则不过滤</param>
        /// <param name="reportDepart">上报人部门ID，为“全部”则不过滤</param>
        /// <param name="reporter">上报人名称，为“”则不过滤</param>
        /// <param name="dateFrom">起始日期，为“”则不过滤</param>
        /// <param name="dateTo">截至日期，为“”则不过滤</param>
        /// <param name="area">工单位置在区域内，为“”则不过滤</param>
        /// <param name="totalNum">总条数</param>
        /// <param name="statusCode">状态码，正常时为“0000”</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns>事件列表</returns>
        public List<EventItemGH> GetEventBoxWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EventItemGH> eventItems = new List<EventItemGH>();

            // The three report tables are loaded whole, once per call, so each listed row can find
            // its 协作单位 with an in-memory DataTable.Select instead of a query per row. A failure in
            // any of them ends the listing with EX1001 and a null result.
            string nSql = "select 事件编号,协作单位 from 巡线事件上报表";
            DataTable nDtXunxian = DatabaseHelper.Instance.ExecuteDataTable(nSql, out errMsg);
            if(!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                return null;
            }

            nSql = "select 事件编号,协作单位 from 检漏事件上报表";
            DataTable nDtJianlou = DatabaseHelper.Instance.ExecuteDataTable(nSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                return null;
            }

            nSql = "select 事件编号,协作单位 from 临时事件上报表";
            DataTable nDtLinshi = DatabaseHelper.Instance.ExecuteDataTable(nSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                return null;
            }

            string sql;
            // Paging needs a positive page size, a positive page number and a non-empty sort
            // field; otherwise the unpaged SQL is built with an empty sort, zero bounds and no
            // direction.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))// 分页
            {
                // Example: pageSize 20 and pageNum 3 give startIndex 41 and endIndex 61; how these
                // bounds are compared is decided inside the SQL that GetEventBoxSql builds.
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * pageNum + 1;

                sql = EventMethod.GetEventBoxSql(userID, sysType, businessType,
                 eventState, eventName, eventInfo, reportDepart, reporter, timeType, dateFrom, dateTo, "", area, sortFields, startIndex, endIndex, direction, "");
            }
            else
            {
                sql = EventMethod.GetEventBoxSql(userID, sysType, businessType,
                eventState, eventName, eventInfo, reportDepart, reporter, timeType, dateFrom, dateTo, "", area, "", 0, 0, "", "");
            }

            // 获取主表查询SQL语句
            string mainSql = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, "", area, timeType);
            // An empty main SQL is taken to mean the user has no dispatch permission, and is
            // reported as 1004 before any list query runs.
            if (string.IsNullOrWhiteSpace(mainSql))
            {
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                return null;
            }

            // totalNum counts every matching row from the main SQL, whatever the page. The errMsg
            // from the count is replaced by the list query below, so the list query alone decides
            // the status.
            totalNum = DatabaseHelper.Instance.GetRecordCount(mainSql, out errMsg);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItemGH eventItem = new EventItemGH();
                // Column names must match the list SQL built by GetEventBoxSql; a missing column
                // makes the DataRow indexer throw.
                eventItem.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                eventItem.EventName = dt.Rows[i]["事件名称"].ToString();
                eventItem.EventCode = dt.Rows[i]["事件编号"].ToString();
                eventItem.EventState = dt.Rows[i]["事件状态"].ToString();
                eventItem.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                eventItem.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                eventItem.ReportStation = dt.Rows[i]["上报站点"].ToString();
                eventItem.DealStation = dt.Rows[i]["处理站点"].ToString();
                eventItem.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                eventItem.BizCode = dt.Rows[i]["业务编码"].ToString();
                eventItem.BusinessType = dt.Rows[i]["业务类型"].ToString();
                eventItem.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                eventItem.FieldGroup = dt.Rows[i]["字段集"].ToString();
                eventItem.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                eventItem.IsCreate = dt.Rows[i]["是否发起"].ToString();
                eventItem.IsReport = dt.Rows[i]["是否上报"].ToString();
                // Trim(',') strips commas at both ends, so ",受理,处理," becomes "受理,处理".
                eventItem.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                eventItem.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                eventItem.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                eventItem.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                eventItem.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                eventItem.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);

                // rows stays null for any event name other than the three report types, or when
                // Select throws, and in both cases XZDW is left unset.
                DataRow[] rows = null;
                try
                {
                    if (eventItem.EventName == "巡线事件")
                    {
                        rows = nDtXunxian.Select(" 事件编号 = '" + EscapeSql(eventItem.EventCode) + "'");
                    }
                    if (eventItem.EventName == "检漏事件")
                    {
                        rows = nDtJianlou.Select(" 事件编号 = '" + EscapeSql(eventItem.EventCode) + "'");
                    }
                    if (eventItem.EventName == "临时事件")
                    {
                        rows = nDtLinshi.Select(" 事件编号 = '" + EscapeSql(eventItem.EventCode) + "'");
                    }
                }
                catch { }
                if (rows != null && rows.Length > 0)
                {
                    eventItem.XZDW = DBTool.ToString(rows[0]["协作单位"]);
                }

                // XY is kept only when it splits into exactly two comma parts, such as
                // "120.1,30.2"; "120.1" or "1,2,3" are cleared to an empty string.
                if (eventItem.XY.Split(',').Length != 2)
                {
                    eventItem.XY = "";
                }

                // The list SQL exposes summary values as columns 摘要0 to 摘要n-1, with one column per
                // configured field name. The loop index must therefore match the position of the
                // name. For example, names "A,B" with values v0 and v1 give Summary "v0,v1" and
                // SummaryDetail "A：v0&emsp;B：v1".
                var sumFieldName = EventMethod.GetSummaryFieldName(eventItem.BusinessType, eventItem.EventName, "");
                // Only the first element of the value returned by GetSummaryFieldName supplies the
                // field names.
                string[] sumFieldNames = sumFieldName[0].Split(',');
                for (int j = 0; j < sumFieldNames.Length; j++)
                {
                    eventItem.Summary = eventItem.Summary + dt.Rows[i]["摘要" + j].ToString() + ",";
                    eventItem.SummaryDetail = eventItem.SummaryDetail + sumFieldNames[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // Trim(',') removes every leading and trailing comma, so empty values at the ends
                // vanish: values "" and "v1" give "v1", not ",v1".
                eventItem.Summary = eventItem.Summary.Trim(',');
                // summaryDetail去掉后面的&emsp;
                int ePos = eventItem.SummaryDetail.Trim().LastIndexOf('&');
                // "&emsp;" is 6 characters long. The tail is cut only when the last '&' starts
                // exactly that entity, so a '&' inside a value is left alone.
                if (ePos >= 0 && eventItem.SummaryDetail.Trim().Substring(ePos).Length == 6)
                {
                    // Remove cuts everything from that '&' onward, so "A：v0&emsp;B：v1&emsp;"
                    // becomes "A：v0&emsp;B：v1".
                    eventItem.SummaryDetail = eventItem.SummaryDetail.Remove(ePos).Trim();
                }
                eventItem.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                eventItem.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                eventItem.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);
                // 是否有父事件
                eventItem.RelateParentEvent = DBTool.ToString(GetParentEvent(eventItem.EventCode, eventItem.EventName));
                eventItems.Add(eventItem);
            }

            statusCode = "0000";
            errMsg = "";

            return eventItems;
        }

        /// <summary>
        /// Counts the rows in 工单事件关联表 where this event appears as the child, matched by both name
        /// and code.
        /// </summary>
        public int GetParentEvent(string eventCode, string eventName)
        {
            string strSQL = string.Format("select count(*) num from dbo.工单事件关联表 where 子事件名称 = '{0}' and 子事件编号 = '{1}'",
                EscapeSql(eventName), EscapeSql(eventCode));
            int num = 0;
            object obj = DatabaseHelper.Instance.ExecuteScalar(strSQL);

            // If the scalar does not parse as an int, TryParse leaves num at 0, so the event is
            // treated as having no parent.
            int.TryParse(obj.ToString(), out num);

            return num;
        }

        /// <summary>
        /// 导出调度箱事件信息
        /// </summary>
        /// <param name="pageSize">每页个数</param>
        /// <param name="pageNum">页号</param>
        /// <param name="sortFields">排序的字段，为空则不排序</param>
        /// <param name="direction">升序为"asc",降序为“desc”</param>
        /// <param name="userID">用户ID，用于将用户过滤掉</param>
        /// <param name="businessType">事件要过滤的业务类型，为“全部”则不过滤</param>
        /// <param name="eventState">事件状态，为“全部”则不过滤</param>
        /// <param name="eventName">事件类型，为“全部”则不过滤，可以是用","分隔的多个事件</param>
        /// <param name="eventInfo">事件摘要包含信息，为“”则不过滤</param>
        /// <param name="reportDepart">上报人部门ID，为“全部”则不过滤</param>
        /// <param name="reporter">上报人名称，为“”则不过滤</param>
        /// <param name="dateFrom">起始日期，为“”则不过滤</param>
        /// <param name="dateTo">截至日期，为“”则不过滤</param>
        /// <param name="area">工单位置在区域内，为“”则不过滤</param>
        /// <param name="statusCode">状态码，正常时为“0000”</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns>返回导出的路径</returns>
        public string ExportEventBoxInfo(int pageSize, int pageNum, string sortFields, string direction,
            string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int sum;
            // The export reuses the listing with the same paging and filters, so when paging
            // applies only the requested page is exported; otherwise every matching row is
            // exported.
            List<EventItemGH> lstEventItems = GetEventBoxWithPaging(pageSize, pageNum, sortFields, direction,
                userID, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, area, sysType, timeType,
                out sum, out statusCode, out errMsg);

            // Success is judged by errMsg alone. On failure an empty path is returned, and the
            // statusCode and errMsg from the listing are passed through.
            if (string.IsNullOrWhiteSpace(errMsg))
            {
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("序号");
                dataTable.Columns.Add("事件类型");
                dataTable.Columns.Add("事件编号");
                dataTable.Columns.Add("事件状态");
                dataTable.Columns.Add("协作单位");
                dataTable.Columns.Add("上报人");
                dataTable.Columns.Add("上报部门");
                dataTable.Columns.Add("上报时间");
                dataTable.Columns.Add("更新时间");
                dataTable.Columns.Add("办理情况");
                dataTable.Columns.Add("事件摘要");
                for (var i = 0; i < lstEventItems.Count; i++)
                {
                    var item = lstEventItems[i];
                    DataRow dr = dataTable.NewRow();
                    // 序号 is the 1-based position in the exported list, not the database ID.
                    dr["序号"] = (i+1).ToString();
                    dr["事件类型"] = item.EventName;
                    dr["事件编号"] = item.EventCode;
                    dr["事件状态"] = item.EventState;
                    dr["协作单位"] = item.XZDW;
                    dr["上报人"] = item.ReporterName;
                    dr["上报部门"] = item.ReporterDepart;
                    dr["上报时间"] = item.ReportTime;
                    dr["更新时间"] = item.UpdateTime;
                    dr["办理情况"] = item.UpdateState;
                    dr["事件摘要"] = item.Summary;
                    dataTable.Rows.Add(dr);
                }
                // Export2Excel overwrites statusCode and errMsg, so the caller sees the export
                // result, not the listing result.
                return ExportOper.Export2Excel(dataTable, "事件调度箱列表", out statusCode, out errMsg, null);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 是否有效删除指定事件
        /// </summary>
        /// <param name="eventMainTable">事件主表名</param>
        /// <param name="eventCode">事件编码</param>
        /// <param name="isDelete">是否有效删除</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns>是否有效删除成功，影响行数大于0表示有效删除成功</returns>
        public int UpdateEventWhetherDelete(string eventMainTable, string eventCode, string isDelete, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int count = 0;
            // Only an exact empty string is rejected here, and the event code is checked before
            // the table name.
            if (eventCode == "")
            {
                statusCode = "3001";
                errMsg = "EX3001:事件信息不存在，请核查";
                return count;
            }

            if (string.IsNullOrWhiteSpace(eventMainTable))
            {
                statusCode = "2001";
                errMsg = "EX2001:事件主表为空，请配置";
                return count;
            }
            string strSQL = "update {0} set 是否删除='{1}' where 事件编号 = '{2}'";
            // The table name is bracket-quoted by QuoteTableName, and the flag and code go through
            // EscapeSql. isDelete is written to 是否删除 as given.
            strSQL = string.Format(strSQL, QuoteTableName(eventMainTable), EscapeSql(isDelete), EscapeSql(eventCode));
            count = DatabaseHelper.Instance.ExecuteNonQuery(strSQL, ref errMsg);

            // Zero affected rows, for example when no row has that event code, is reported as
            // 1003, the same as a database failure.
            if (count > 0)
            {
                statusCode = "0000";
                errMsg = "";
                return count;
            }
            else
            {
                statusCode = "1003";
                errMsg = "EX1003:数据库操作失败，请联系DBA";
                return count;
            }
        }

        /// <summary>
        /// 更新表设备信息（ GIS编号找GIS坐标，坐标位置）
        /// </summary>
        /// <param name="name">图层名</param>
        /// <param name="tableName">表名</param>
        /// <param name="errMsg">异常信息</param>
        /// <param name="statusCode">状态码</param>
        /// <returns>更新成功的条数</returns>
        public int UpdateTable(string name, string tableName, out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            int cnt = 0;
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "EX1001";
                errMsg = "参数不正确，请检查！";
                return cnt;
            }
            // The database name is taken as the text between the first and second single quote of
            // the GDB connection string, so that string must contain a quote or indexing
            // nAryGdb[1] throws.
            string gdb = CityServer.Lawer.ConnectionStringManager.GDBConnectionString;
            var nGdbAry = gdb.Split('\'');
            string nDBName = nGdbAry[1];

            // Looks up the layer's feature class ID by its name; the ID later names the GIS table
            // MA<id>.
            sql = string.Format("select FClsID from [{0}].[MPDB_FCLS] where Name = '{1}'", nDBName, EscapeSql(name));

            int fclsID = DBTool.ToInt(CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, gdb, out errMsg));
            // An ID of zero or less, or any error text, is treated as the layer being unreachable.
            if (fclsID <= 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "无法连接到对应的" + name + "图层!";
                return cnt;
            }

            string quotedTableName = QuoteTableName(tableName);
            // Only rows with both coordinate fields empty and a non-empty GIS number are picked,
            // so rows filled by an earlier run are skipped.
            sql = "select ID,GIS编号 from " + quotedTableName + " where (坐标位置 is null or 坐标位置 = '') and (GIS坐标 is null or GIS坐标 = '') and GIS编号 is not null and GIS编号 <> ''";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取需更新的设备信息失败：" + errMsg;
                return cnt;
            }
            // With nothing to update, 0 is returned and the status stays "0000".
            if (dt.Rows.Count == 0)
            {
                return cnt;
            }
            // Builds the IN list from every pending GIS number; for example, A1 and B2 give
            // 'A1','B2'.
            string paramValues = "";
            foreach (DataRow row in dt.Rows)
            {
                paramValues += "'" + EscapeSql(DBTool.ToString(row["GIS编号"])) + "',";
            }
            paramValues = paramValues.Trim(',');

            // For example, fclsID 12 queries table MA12 in the GIS database.
            sql = "select 编号,横坐标,纵坐标 from MA" + fclsID + " where 编号 in (" + paramValues + ")";
            DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, gdb, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取GIS坐标信息失败：" + errMsg;
                return cnt;
            }

            // Each pending row is matched in memory against the fetched GIS records; rows with no
            // match, or whose Select throws, are skipped and not counted.
            foreach (DataRow row in dt.Rows)
            {
                DataRow[] nRows = null;
                try
                {
                    nRows = dataTable.Select(" 编号 = '" + EscapeSql(DBTool.ToString(row["GIS编号"])) + "'");
                }
                catch { }
                if (nRows != null && nRows.Length > 0)
                {
                    // Both GIS坐标 and 坐标位置 receive "x,y", the same two-part form that the listing
                    // accepts for XY.
                    sql = "update " + quotedTableName + @" set GIS坐标 = '" + EscapeSql(DBTool.ToString(nRows[0]["横坐标"])) + "," + EscapeSql(DBTool.ToString(nRows[0]["纵坐标"])) + @"',
                                    坐标位置 = '" + EscapeSql(DBTool.ToString(nRows[0]["横坐标"])) + "," + EscapeSql(DBTool.ToString(nRows[0]["纵坐标"])) + "' where ID = " + DBTool.ToInt(row["ID"]);
                    // The first failed update stops the loop. cnt then holds the number of rows
                    // already updated, and those earlier updates are not undone here.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "EX1001";
                        errMsg = "GIS编号：" + DBTool.ToString(row["GIS编号"]) + " 同步出错！";
                        return cnt;
                    }
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// Splits the name on dots and wraps each part in brackets, removing one existing pair and
        /// doubling any inner ']'. For example, "dbo.[My]]T]" gives "[dbo].[My]]T]". A dot inside a
        /// bracketed part is split as well.
        /// </summary>
        private static string QuoteTableName(string name)
        {
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length >= 2 && part.StartsWith("[") && part.EndsWith("]"))
                {
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }
    }
}
