/*
 * Serves the device feedback statistics report in two forms, a paged list and a spreadsheet
 * export, and also wraps the production task report export. Both feedback paths start from
 * GetAllFeedbackListSql, which turns the filters into one SQL statement and returns, through
 * columnList, the names of the extra per-layer columns each row carries beyond the fixed ones. The
 * paged path may wrap that statement in a paging query, maps every row to a
 * PatrolAndKeyPointFeedbackInfo and labels the extra columns with aliases read from the layer and
 * field configuration tables. The export path orders the same statement by feedback time, copies
 * it into a table with display headers and returns whatever ExportOper.Export2Excel gives back as
 * the download address.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using TelnoDex;
using DBTool = CityServer.Lawer.DBTool;


namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {

        #region 反馈统计报表(新增)
        /// <summary>
        /// 反馈统计报表(新增)-分页显示
        /// </summary>
        /// <param name="pageSize">页容量大小</param>
        /// <param name="pageIndex">显示页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="feedbackinfo">多个表名，逗号分隔</param>
        /// <param name="layerName">图层名称</param>
        /// <param name="station">所属区域:营维所，部门(在系统中没有提供选择)</param>
        public static List<PatrolAndKeyPointFeedbackInfo> GetDeviceFeedbackInfoListByPage(int pageSize,
            int pageIndex, string sortFields, string direction, string feedbackinfo, string layerName,
            string station, string reporter,string dateFrom,string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // The out values must be set on every path. statusCode stays "0000" unless a check
            // below fails, and totalNum stays 0 whenever paging is not requested.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PatrolAndKeyPointFeedbackInfo> returnObj = new List<PatrolAndKeyPointFeedbackInfo>();

            List<string> columnList = new List<string>();
            // columnList is filled by the same call that builds the SQL, so the extra columns read
            // from each row below always match the columns that statement selects.
            string sql = GetAllFeedbackListSql(feedbackinfo, layerName,dateFrom,dateTo,reporter,station, out columnList);
            // The whole alias mapping is read once per call and then filtered in memory for every
            // row and extra column, instead of querying the database for each cell.
            string sqlForAlias = "select A.图层名称,B.字段名,B.别名 from 工单设备反馈配置表 A join 工单表字段配置表 B on A.反馈表名 = B.表名";
            DataTable dtAllAlias = DatabaseHelper.Instance.ExecuteDataTable(sqlForAlias);

            // A blank statement means no feedback table matched the filters. The caller gets
            // "0001", this message and an empty list.
            if (string.IsNullOrWhiteSpace(sql))
            {
                statusCode = "0001";
                errMsg = "反馈表不存在";
                return returnObj;
            }

            // Paging needs all three values. If pageSize or pageIndex is zero or negative, or
            // sortFields is blank, the unpaged statement runs, every matching row is returned and
            // totalNum stays 0.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // sortFields may hold only letters, digits, underscores, dots, commas and
                // whitespace. char.IsLetterOrDigit accepts Unicode letters, so Chinese column
                // names pass, while a quote or a parenthesis ends the call with "0001" before any
                // count query runs.
                if (!sortFields.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ',' || char.IsWhiteSpace(c)))
                {
                    statusCode = "0001";
                    errMsg = "排序字段无效";
                    return returnObj;
                }
                // The count runs against the unpaged statement before sql is replaced by the paged
                // form, so totalNum is the full number of matches, not the page size.
                totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
                // For pageSize 20 and pageIndex 3 the limits are 41 and 61. The pair always spans
                // exactly pageSize positions, and the next page starts at this page's topLimit.
                int bottomLimit = pageSize * (pageIndex - 1) + 1;
                int topLimit = pageSize * pageIndex + 1;
                // Only the exact lowercase string "desc" asks for descending order. "DESC", "asc",
                // an empty string and null all pass false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, bottomLimit, topLimit, direction == "desc");
            }

            // This call assigns errMsg again, so any message left by GetRecordCount above is
            // replaced by the result of this query.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On failure the caller gets "0001" with the database message in errMsg and an empty
            // list, while totalNum may already hold the count from the paged branch.
            if (dt == null || errMsg != "")
            {
                statusCode = "0001";
                return returnObj;
            }

            foreach (DataRow dr in dt.Rows)
            {
                PatrolAndKeyPointFeedbackInfo child = new PatrolAndKeyPointFeedbackInfo();
                // The statement must return these fixed columns under these exact names. The
                // DataRow indexer throws an ArgumentException for a column name the table does not
                // have.
                child.ID = DBTool.ToString(dr["ID"]);
                child.FeedbackMan = DBTool.ToString(dr["反馈人名"]);
                child.Company = DBTool.ToString(dr["分公司"]);
                child.FeedbackTime = DBTool.ToDateString(dr["FeedbackTime"]);
                child.GISNo = DBTool.ToString(dr["GIS编号"]);
                child.Remark1 = DBTool.ToString(dr["Remark1"]);
                child.LayerName = DBTool.ToString(dr["GIS图层"]);
                child.Position = DBTool.ToString(dr["GIS坐标"]);
                child.Address = DBTool.ToString(dr["到位位置"]);
                child.IsCheck = DBTool.ToString(dr["IsCheck"]);
                child.AreaName = DBTool.ToString(dr["AreaName"]);

                // Each extra column becomes one TableColumn appended to WebRow in columnList
                // order, so every row carries the same extra columns in the same order.
                foreach (string columnName in columnList)
                {
                    TableColumn col = new TableColumn();
                    // The distance is shown under a header that carries its unit, but its value is
                    // still read from, and its alias looked up under, the original column name.
                    if (columnName == "反馈距离")// 单位只有‘米’
                    {
                        col.FieldName = "反馈距离(米)";
                        col.FieldValue = DBTool.ToString(dr["反馈距离"]);
                    }
                    else
                    {
                        col.FieldName = columnName;
                        col.FieldValue = DBTool.ToString(dr[columnName]);
                    }
                    // The alias is matched on both this row's layer name and the original column
                    // name, so the same field can carry different aliases on different layers.
                    string filterSql = "图层名称 = '" + DBTool.ToString(dr["GIS图层"]) + "' and 字段名 = '" + columnName + "'";
                    DataRow[] rows = dtAllAlias.Select(filterSql);
                    // The first matching alias wins. A blank alias leaves AliasName as the new
                    // TableColumn had it.
                    if (rows != null && rows.Length > 0)
                    {
                        string aliasName = DBTool.ToString(rows[0]["别名"]);
                        if (!string.IsNullOrWhiteSpace(aliasName)) col.AliasName = aliasName;
                    }
                    // 这边的判断是为了兼容DataTable里面，Column的类型为DateTime的，不存在格式问题，但是没有数据的，给出续存在DataTable的数据
                    if (dr.Table.Columns[columnName].DataType.FullName == "System.DateTime")
                    {
                        // DateTime columns are formatted again with seconds, replacing the value
                        // set above. The column is looked up by its original name, so this also
                        // holds for the renamed distance column.
                        col.FieldValue = DBTool.ToDateString(dr[columnName], "yyyy-MM-dd HH:mm:ss");
                    }
                    child.WebRow.Add(col);
                }
                returnObj.Add(child);
            }
            return returnObj;
        }
        /// <summary>
        /// 反馈统计报表(新增)-分页显示
        /// </summary>
        /// <param name="pageSize">页容量大小</param>
        /// <param name="pageIndex">显示页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="feedbackinfo">多个表名，逗号分隔</param>
        /// <param name="gisName">图层名称</param>
        /// <param name="station">所属区域:营维所，部门(在系统中没有提供选择)</param>
        internal static Robot.ResultsEx<PatrolAndKeyPointFeedbackInfo> GetDeviceFeedbackInfoByPage(int pageSize,
            int pageIndex, string sortFields, string direction, string feedbackinfo, string gisName,
            string station, string reporter, string dateFrom, string dateTo)
        {
            Robot.ResultsEx<PatrolAndKeyPointFeedbackInfo> re = new Robot.ResultsEx<PatrolAndKeyPointFeedbackInfo>();
            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            // gisName is passed on as layerName. The total, status and message come back through
            // the out parameters and are copied into the envelope.
            List<PatrolAndKeyPointFeedbackInfo> data = GetDeviceFeedbackInfoListByPage(pageSize,
             pageIndex, sortFields, direction, feedbackinfo, gisName, station,
             reporter, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.totalRcdNum = totalNum;
            re.getMe= data;
            // The requested page index is echoed back even when paging was skipped and every row
            // was returned.
            re.currentPageIndex = pageIndex;
            return re;

        }

        /// <summary>
        /// 反馈统计报表(新增)-数据导出
        /// </summary>
        public static Robot.ResultsEx<string> ExportDeviceFeedbackInfo(string feedbackinfo,
            string layerName, string station, string reporter, string dateFrom, string dateTo)
        {
            Robot.ResultsEx<string> re = new Robot.ResultsEx<string>();
            string outputStatusCode = "";
            string outputErrMsg = "";
            // In this signature the out parameters come before the optional filters, so the
            // filters are passed by position after them.
            string downLoadUrl = DeviceFeedbackInfoListByPageExportUrl(
                feedbackinfo, layerName, out outputStatusCode, out outputErrMsg,
                station, reporter, dateFrom, dateTo);

            re.say.statusCode = outputStatusCode;
            re.say.errMsg = outputErrMsg;
            // The address is added even when a failed lookup returned an empty string, so callers
            // must read say.statusCode before using it.
            re.getMe.Add(downLoadUrl);
            return re;
        }
        /// <summary>
        /// 反馈统计报表(新增)-数据导出
        /// </summary>
        public static string DeviceFeedbackInfoListByPageExportUrl(string feedbackinfo, string layerName,
            out string statusCode, out string errMsg, string station = "", string reporter = "",
            string dateFrom = "", string dateTo = "")
        {

            // On the success path both values are overwritten by the out parameters of
            // Export2Excel at the end, so the status this method returns comes from the export
            // itself.
            statusCode = "0000";
            errMsg = "";

            List<string> columnList = new List<string>();
            string sql = GetAllFeedbackListSql(feedbackinfo, layerName, dateFrom, dateTo, reporter, station, out columnList);

            // This is the same rule as in the paged list: no matching feedback table gives "0001"
            // and an empty address.
            if (string.IsNullOrWhiteSpace(sql))
            {
                statusCode = "0001";
                errMsg = "反馈表不存在";
                return "";
            }

            // The ordering column is qualified by a different alias depending on station, so the
            // statement must expose the feedback time as T.FeedbackTime when station is given and
            // as tp.FeedbackTime otherwise.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " order by T.FeedbackTime desc";
            }
            else
            {
                sql += " order by tp.FeedbackTime desc";
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // The export table receives nine fixed display headers first, in the order they will
            // appear in the sheet.
            DataTable exportDt = new DataTable();
            exportDt.Columns.Add("序号");
            exportDt.Columns.Add("反馈人");
            exportDt.Columns.Add("部门");
            exportDt.Columns.Add("GIS编号");
            exportDt.Columns.Add("GIS图层");
            exportDt.Columns.Add("GIS坐标");
            exportDt.Columns.Add("反馈时间");
            exportDt.Columns.Add("所属区域");
            exportDt.Columns.Add("是否查看");

            // Extra columns follow the fixed headers. Contains skips a name already present, so an
            // extra column named GIS编号, for example, shares the fixed column, and the row loop
            // below overwrites the fixed value with it.
            for (int i = 0; i < columnList.Count; i++) // 表头以外的成员列
            {
                string colName = columnList[i];
                if (colName == "反馈距离") colName = "反馈距离(米)";
                if (!exportDt.Columns.Contains(colName))
                {
                    exportDt.Columns.Add(colName);
                }
            }
            // Rows are copied in query order, newest feedback first, and numbered from 1 in the 序号
            // column.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow oldRow = dt.Rows[i];
                DataRow newRow = exportDt.NewRow();
                newRow["序号"] = (i + 1).ToString();
                newRow["反馈人"] = DBTool.ToString(oldRow["反馈人名"]);
                newRow["部门"] = DBTool.ToString(oldRow["分公司"]);
                newRow["GIS编号"] = DBTool.ToString(oldRow["GIS编号"]);
                newRow["GIS图层"] = DBTool.ToString(oldRow["GIS图层"]);
                newRow["GIS坐标"] = DBTool.ToString(oldRow["GIS坐标"]);
                // Unlike the paged list, the feedback time here goes through DBTool.ToString
                // rather than DBTool.ToDateString, so its text can differ between the two views.
                newRow["反馈时间"] = DBTool.ToString(oldRow["FeedbackTime"]);
                newRow["所属区域"] = DBTool.ToString(oldRow["AreaName"]);
                newRow["是否查看"] = DBTool.ToString(oldRow["IsCheck"]);

                for (int j = 0; j < columnList.Count; j++)
                {
                    string colName = columnList[j];
                    if (colName == "反馈距离") colName = "反馈距离(米)";
                    // The value is read from the original column name and written under the
                    // display name, which for the distance column carries the unit suffix.
                    newRow[colName] = DBTool.ToString(oldRow[columnList[j]]);
                }
                exportDt.Rows.Add(newRow);
            }
            // The returned string and both out values come straight from Export2Excel, and
            // 巡检及关键点反馈详情 is the title passed to it.
            return ExportOper.Export2Excel(exportDt, "巡检及关键点反馈详情", out statusCode, out errMsg, null);
        }
        #endregion

        #region 生产任务统计报表

        /// <summary>
        /// 获取单位用气户数统计报表url[接口一，每日统计]
        /// </summary>
        /// <param name="dateFrom"></param>
        public static Robot.ResultsEx<string> GetProductionTaskReportExportUrl(string dateFrom)
        {
            Robot.ResultsEx<string> re = new Robot.ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";

            // GetProductionTaskReportFromUrl is an instance method, so a fresh ReportOper is
            // created just to call it. Its return value replaces getMe as a whole, and its out
            // values fill say.
            ReportOper aReportOper = new ReportOper();
            re.getMe = aReportOper.GetProductionTaskReportFromUrl(dateFrom, out statusCode, out errMsg);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            return re;
        }

        #endregion
    }

}
