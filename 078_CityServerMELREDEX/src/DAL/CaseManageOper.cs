/*
 * Builds SQL Server query text for event overviews, closed-task views, valve switch records,
 * patrol task statistics and equipment ledger lists, runs it through DatabaseHelper, and maps the
 * rows into model objects. The event list methods call a *SqlMain builder, which reads 工单事件配置表 and
 * 工单表字段配置表 and emits one UNION ALL branch per configured event type. They count that text to get
 * the total, then pass it to a *Sql wrapper that adds paging with pinned rows first and left-joins
 * 承办人 names from open work orders (是否结束 = 0). No fields are kept, so every call rebuilds its SQL
 * from configuration. Outcomes come back through the out parameters statusCode and errMsg: "0000"
 * on success, and null or an empty list on failure. The export methods reuse the report methods
 * and turn their results into a DataTable for Export2Excel.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using TelnoDex;
using Robot;
using CityServer.Lawer;
using static CityWorkFlow.Module.WorkFlowSupport;

namespace CityServer.MELREDEX.DAL
{
    /// <summary>
    /// No instance state is held, so the instance methods and the static builders share only the
    /// database; the static export methods can create a fresh CaseManageOper or call the builders
    /// directly without any setup.
    /// </summary>
    public class CaseManageOper
    {
        #region 应急事件相关

        /// <summary>
        /// 获取事件总览
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型 例：政务办件</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件类型 例：法定耕地保护区协议核查</param>
        /// <param name="eventInfo">事件模糊查询</param>
        /// <param name="reportDepart">上报人部门  逗号分割</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">查询起始时间</param>
        /// <param name="dateTo">查询终止时间</param>
        /// <param name="sameStation">0-表示在数据权限站点下事件查询，1-表示用户权限和站点数据权限取并集</param>
        /// <param name="sysType">系统类型(业务系统、巡检系统、工程管理)</param>
        /// <param name="gradManage">分级管理  三个参数 1-2-3  1-2  2-3  3  1</param>
        /// <param name="totalNum">总数</param>
        /// <param name="errMsg">服务端的错误信息</param>
        /// <param name="statueCode">服务端的异常名称</param>
        /// <returns></returns>
        public List<EventItem> GetEventOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType,
            string gradManage, out int totalNum, out string statusCode, out string errMsg)
        {
            // Assigned first so the out parameter is set even on the early "1003" return;
            // statusCode and errMsg are assigned on every path below.
            totalNum = 0;
            string eventOverviewSql = "";

            // Returns the filtered UNION ALL text over every reportable event configuration. An
            // empty string comes back when no 工单事件配置表 row passes the businessType, eventName and
            // sysType filters, or when that read fails. That case is reported as "1003" with a
            // null list.
            string eventOverviewSqlMain = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
                reporter, dateFrom, dateTo, sameStation, gradManage);
            if (string.IsNullOrWhiteSpace(eventOverviewSqlMain))
            {
                statusCode = "1003";
                errMsg = "EX1003:获取事件列表失败，可能需要配置事件权限，请联系DBA";
                return null;
            }
            // Counted on the unpaged text, so totalNum covers every page. The errMsg written here
            // is overwritten by the data query below, so only that query's error decides success.
            totalNum = DatabaseHelper.Instance.GetRecordCount(eventOverviewSqlMain, out errMsg);
            // Paging needs a positive page size, a positive page number and a sort field; if any
            // of them is absent, the whole filtered set is fetched in one query.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Worked example: pageSize 20 and pageNum 3 give nStartNum 20*2+1 = 41 and nEndNum
                // 20*3+1 = 61; the pair is passed through GetEventOverviewSql to
                // GetPagedQuerySql2.
                int nStartNum = pageSize * (pageNum - 1) + 1;
                int nEndNum = pageSize * pageNum + 1;
                eventOverviewSql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,
                    sameStation, sortFields, nStartNum, nEndNum, direction, gradManage);
            }
            else
            {
                // The unpaged path goes to TelnoDex.EventMethod.GetEventOverviewSql, not to the
                // static GetEventOverviewSql of this class, and passes no sort field or row
                // bounds.
                eventOverviewSql = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,
                    sameStation, gradManage);
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(eventOverviewSql, out errMsg);
            // A non-empty errMsg counts as failure even when a table came back, so the caller gets
            // null with "1004" rather than a partial list.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<EventItem> eventOverview = new List<EventItem>();
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                EventItem curEvent = new EventItem();
                curEvent.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                curEvent.EventName = dt.Rows[i]["事件名称"].ToString();
                curEvent.EventCode = dt.Rows[i]["事件编号"].ToString();
                // Issues one TelnoDex lookup per row, so the number of extra calls grows with the
                // page size.
                curEvent.IsRelatedCase = TelnoDex.EventMethod.GetEventRelatedCaseFlag(curEvent.EventCode);
                curEvent.EventState = dt.Rows[i]["事件状态"].ToString();
                curEvent.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                curEvent.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                // 上报站点 is stored wrapped in commas (the station filter in the builder matches
                // '%,name,%'); trimming turns ",A,B," into "A,B" for display.
                curEvent.ReportStation = dt.Rows[i]["上报站点"].ToString().Trim(',');
                curEvent.DealStation = dt.Rows[i]["处理站点"].ToString();
                curEvent.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                // 业务数据信息
                curEvent.BizCode = dt.Rows[i]["业务编码"].ToString();
                curEvent.BusinessType = dt.Rows[i]["业务类型"].ToString();
                curEvent.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                // 字段配置信息
                curEvent.FieldGroup = dt.Rows[i]["字段集"].ToString();
                curEvent.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                // 事件配置信息
                curEvent.IsCreate = dt.Rows[i]["是否发起"].ToString();
                curEvent.IsReport = dt.Rows[i]["是否上报"].ToString();

                curEvent.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                // Keeps the position only when it mentions "rings" or splits into exactly two
                // comma parts: "120.5,30.2" stays, while "120.5" or "1,2,3" become empty. The
                // Trim(',') before it removes wrapping commas, so ",120.5,30.2," still counts as
                // two parts.
                curEvent.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                if (!curEvent.XY.Contains("rings") && curEvent.XY.Split(',').Length != 2)
                {
                    curEvent.XY = "";
                }
                // Both times go through DBTool.ToDateString, so DB nulls and date values come out
                // as text in one shared format.
                curEvent.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                curEvent.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);

                // 关联事件 and 关联字段集 are either real configuration columns or the '' placeholders the
                // builder adds when the configuration table lacks them, so both names always exist
                // in the result.
                curEvent.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                curEvent.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);

                // Takes the first element of the configured label list and splits it into labels;
                // label j pairs with column 摘要j. The label count must not exceed the number of 摘要
                // columns the builder emitted (the widest 摘要字段 list across configurations), or the
                // column lookup throws.
                string[] strSummaryField = TelnoDex.EventMethod.GetSummaryFieldName(curEvent.BusinessType,
                        curEvent.EventName, "")[0].Split(',');
                // Split always yields at least one element, so this loop runs at least once and
                // Summary and SummaryDetail are non-null before the trims below.
                for (int j = 0; j < strSummaryField.Length; ++j)
                {
                    // Example with labels 地址,日期 and values a and b: Summary grows to "a,b," and
                    // SummaryDetail to "地址：a&emsp;日期：b&emsp;".
                    curEvent.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    curEvent.SummaryDetail += strSummaryField[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                curEvent.Summary = curEvent.Summary.Trim(',');
                // Strips the trailing separator: the last '&' starts "&emsp;", whose length is 6,
                // so "地址：a&emsp;日期：b&emsp;" ends as "地址：a&emsp;日期：b".
                int nSummaryLastFlag = curEvent.SummaryDetail.Trim().LastIndexOf('&');
                if (nSummaryLastFlag >= 0 && curEvent.SummaryDetail.Trim().Substring(nSummaryLastFlag).Length == 6)
                {
                    curEvent.SummaryDetail = curEvent.SummaryDetail.Remove(nSummaryLastFlag).Trim();
                }
                eventOverview.Add(curEvent);
            }

            // Success replaces whatever errMsg the count and data calls left, returning "0000"
            // with an empty message.
            statusCode = "0000";
            errMsg = "";
            return eventOverview;
        }

        /// <summary>
        /// 获取事件总览(关闭任务)
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型 例：政务办件</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件类型 例：法定耕地保护区协议核查</param>
        /// <param name="eventInfo">事件模糊查询</param>
        /// <param name="reportDepart">上报人部门  逗号分割</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">查询起始时间</param>
        /// <param name="dateTo">查询终止时间</param>
        /// <param name="sameStation">0-表示在数据权限站点下事件查询，1-表示用户权限和站点数据权限取并集</param>
        /// <param name="sysType">系统类型(业务系统、巡检系统、工程管理)</param>
        /// <param name="gradManage">分级管理  三个参数 1-2-3  1-2  2-3  3  1</param>
        /// <param name="totalNum">总数</param>
        /// <param name="errMsg">服务端的错误信息</param>
        /// <param name="statueCode">服务端的异常名称</param>
        /// <returns></returns>
        public List<EventItem> GetEventOverviewWithPagingUpdate(int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType,
            string gradManage, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same output shape as GetEventOverviewWithPaging, but for events whose work orders
            // ended inside the dateFrom–dateTo window; the total comes from a separate
            // hand-written count instead of from the builder's text.
            totalNum = 0;
            string eventOverviewSql = "";
            // Counts 第三方施工事件表 events in state '已处理' that are not deleted, joined to 工单流程状态表 with
            // 结束时间 strictly between dateFrom and dateTo. Each matching flow-state row counts once,
            // so an event with two ended work orders in the window adds two. Quotes in the dates
            // are doubled by EscapeSqlText.
            string strSql = @"select count(A.ID) from 第三方施工事件表 A join 工单流程状态表 B on A.事件编号 = B.事件编号 where B.结束时间 < '" + EscapeSqlText(dateTo) + @"'
                             and B.结束时间 > '" + EscapeSqlText(dateFrom) + "' and A.事件状态 = '已处理' and (A.是否删除 is NULL or A.是否删除 <> '1')";
            // Optional partial match on the event's 处理站点; the row query applies its own station
            // rule through GetCloseTaskViewSqlMain.
            if (!string.IsNullOrWhiteSpace(station))
            {
                strSql = strSql + " and A.处理站点 like '%" + EscapeSqlText(station) + "%'";
            }
            // The keyword is searched in 事件编号, 上报人名称 and 上报人部门 only, while the row query also
            // searches the 摘要 columns.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                strSql = strSql + " and (A.事件编号 like '%" + EscapeSqlText(eventInfo) + "%' or 上报人名称 like '%" + EscapeSqlText(eventInfo) + "%' or 上报人部门 like '%" + EscapeSqlText(eventInfo) + "%')";
            }
            // Runs through CityServer.Lawer.DataBaseHelper rather than DatabaseHelper.Instance;
            // DBTool.ToInt turns the scalar into the int total.
            totalNum = DBTool.ToInt(CityServer.Lawer.DataBaseHelper.ExecuteScalar(strSql));

            // Same paging rule and bounds as the first overview method, for example pageSize 10
            // and pageNum 1 give rows 1 and 11.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int nStartNum = pageSize * (pageNum - 1) + 1;
                int nEndNum = pageSize * pageNum + 1;
                eventOverviewSql = GetCloseTaskViewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,
                    sameStation, sortFields, nStartNum, nEndNum, direction, gradManage);
            }
            else
            {
                // gradManage is passed by name because the four paging parameters before it keep
                // their defaults; zero bounds make GetCloseTaskViewSql skip paging.
                eventOverviewSql = GetCloseTaskViewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,
                    sameStation, gradManage: gradManage);
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(eventOverviewSql, out errMsg);
            // Any failure of the row query returns null with "1004"; totalNum keeps the count
            // computed above.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<EventItem> eventOverview = new List<EventItem>();
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                // The row mapping below is the same as in GetEventOverviewWithPaging, column for
                // column, so all three overview methods rely on the builders emitting the same
                // column names.
                EventItem curEvent = new EventItem();
                curEvent.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                curEvent.EventName = dt.Rows[i]["事件名称"].ToString();
                curEvent.EventCode = dt.Rows[i]["事件编号"].ToString();
                curEvent.IsRelatedCase = TelnoDex.EventMethod.GetEventRelatedCaseFlag(curEvent.EventCode);
                curEvent.EventState = dt.Rows[i]["事件状态"].ToString();
                curEvent.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                curEvent.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                curEvent.ReportStation = dt.Rows[i]["上报站点"].ToString().Trim(',');
                curEvent.DealStation = dt.Rows[i]["处理站点"].ToString();
                curEvent.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                // 业务数据信息
                curEvent.BizCode = dt.Rows[i]["业务编码"].ToString();
                curEvent.BusinessType = dt.Rows[i]["业务类型"].ToString();
                curEvent.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                // 字段配置信息
                curEvent.FieldGroup = dt.Rows[i]["字段集"].ToString();
                curEvent.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                // 事件配置信息
                curEvent.IsCreate = dt.Rows[i]["是否发起"].ToString();
                curEvent.IsReport = dt.Rows[i]["是否上报"].ToString();

                curEvent.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                curEvent.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                // Same position rule: a two-part "x,y" value or text containing "rings" is kept,
                // anything else is cleared.
                if (!curEvent.XY.Contains("rings") && curEvent.XY.Split(',').Length != 2)
                {
                    curEvent.XY = "";
                }
                curEvent.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                curEvent.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);

                curEvent.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                curEvent.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);

                string[] strSummaryField = TelnoDex.EventMethod.GetSummaryFieldName(curEvent.BusinessType,
                        curEvent.EventName, "")[0].Split(',');
                // As in the first overview method, label j reads column 摘要j, and the labels come
                // from the configuration, not from this row.
                for (int j = 0; j < strSummaryField.Length; ++j)
                {
                    curEvent.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    curEvent.SummaryDetail += strSummaryField[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                curEvent.Summary = curEvent.Summary.Trim(',');
                int nSummaryLastFlag = curEvent.SummaryDetail.Trim().LastIndexOf('&');
                // Removes the final "&emsp;" appended by the loop, using its length of 6 to
                // recognise it.
                if (nSummaryLastFlag >= 0 && curEvent.SummaryDetail.Trim().Substring(nSummaryLastFlag).Length == 6)
                {
                    curEvent.SummaryDetail = curEvent.SummaryDetail.Remove(nSummaryLastFlag).Trim();
                }
                eventOverview.Add(curEvent);
            }

            // Success clears errMsg and sets "0000" whatever the query calls left behind.
            statusCode = "0000";
            errMsg = "";
            return eventOverview;
        }

        /// <summary>
        /// 获取事件总览Sql主体
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统标识 业务系统或巡检系统</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型 例：政务办件</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件类型 例：法定耕地保护区协议核查</param>
        /// <param name="eventInfo">事件模糊查询</param>
        /// <param name="reportDepart">上报人部门  逗号分割</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">查询起始时间</param>
        /// <param name="dateTo">查询终止时间</param>
        /// <param name="sameStation">0-表示在数据权限站点下事件查询，1-表示用户权限和站点数据权限取并集</param>
        /// <param name="gradManage">分级管理  三个参数 1-2-3  1-2  2-3  3  1</param>
        /// <returns></returns>
        public static string GetEventOverviewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "",
            string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string gradManage = "")
        {
            // Collects ExistColumn messages only; it is local and never returned to the caller.
            string errMsg = "";
            // The "--" SQL comment runs to the \r\n, and that line break must stay; without it
            // 't3.是否上报 = 1' becomes part of the comment and every configuration row is read.
            var sql = "select t3.* from 工单事件配置表 t3 where \r\n" +
                            "                            --(t3.是否发起 = 0 or t3.是否发起 = 2) and \r\n" +
                            "                            t3.是否上报 = 1";
            // Comma lists become IN lists: businessType "A,B" yields 业务类型 in ('A','B'). This
            // narrows which configurations contribute branches; the same condition is repeated on
            // the outer query.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                var sPs = String.Join(",", businessType.Split(',').Select(a => $"'{a}'"));
                sql += $" and 业务类型 in ({sPs}) ";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                var sPs = String.Join(",", eventName.Split(',').Select(a => $"'{a}'"));
                sql += $" and 事件名称 in ({sPs}) ";
            }
            // 业务系统 and 巡检系统 both drop configurations whose 事件权限 contains ',工程管理'. 工程管理 or any
            // other value keeps only configurations whose 事件权限 contains a comma followed by that
            // value. A blank sysType applies no permission filter.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += $" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += $" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += $" and t3.事件权限 like '%,{sysType}%'";
                        break;
                    default:
                        sql += $" and t3.事件权限 like '%,{sysType}%'";
                        break;
                }
            }
            // Each configuration row returned here becomes one UNION ALL branch over its own 事件主表.
            DataTable dtMaxCountOfSummaryField = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtMaxCountOfSummaryField == null || dtMaxCountOfSummaryField.Rows.Count == 0)
            {
                // An empty string tells the callers that no configuration matched; they report it
                // as "1003".
                return "";
            }
            // nMetaRowsCount is the length of the widest 摘要字段 list, so every branch emits the same
            // 摘要0..摘要n-1 columns, as UNION ALL requires. Example: configurations with '地址,日期' and
            // '名称' give 2, and the second branch pads 摘要1 with ''.
            int nMetaRowsCount = 0;
            foreach (DataRow drMaxCountOfSummaryField in dtMaxCountOfSummaryField.Rows)
            {
                nMetaRowsCount = Math.Max(drMaxCountOfSummaryField["摘要字段"].ToString().Split(',').Length, nMetaRowsCount);
            }

            // The {0} after 事件编号 is filled by string.Format with this branch's 路径位置, 区域位置 and 工单号
            // columns; each union branch repeats this select list.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            for (int j = 0; j < dtMaxCountOfSummaryField.Rows.Count; j++)
            {
                DataRow drSummaryField = dtMaxCountOfSummaryField.Rows[j];
                string[] strSummaryFieldName = drSummaryField["摘要字段"].ToString().Split(',');
                // Joining 工单表字段配置表 with information_schema.columns keeps only summary fields that
                // are both configured for the table and present in it, and supplies their
                // DATA_TYPE.
                string strPostSql = "select * from 工单表字段配置表, information_schema.columns \r\n" +
                                        "                                        where 表名 = '" + drSummaryField["事件主表"].ToString() + "' \r\n" +
                                        "                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME \r\n" +
                                        "                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                // Split never returns an empty array, so this always adds the 字段名 IN list.
                if (strSummaryFieldName.Length > 0)
                {
                    string sPs = String.Join(",", strSummaryFieldName.Select(a => $"'{a}'"));
                    strPostSql += $" and 字段名 in ({sPs})";
                }
                DataTable dtSummaryField = DatabaseHelper.Instance.ExecuteDataTable(strPostSql);

                // Position i is filled for every branch up to the widest list, even past this
                // row's own list, so the column counts line up across branches.
                for (int i = 0; i < nMetaRowsCount; i++)
                {
                    #region 固定位置摘要字段

                    bool isExistSummaryField = false;
                    // A missing or blank position becomes '' as 摘要i; for example '地址,,日期' leaves
                    // 摘要1 empty.
                    if (strSummaryFieldName.Length <= i || strSummaryFieldName[i] == "")
                    {
                        sql += ",'' as 摘要" + i;
                        continue;
                    }
                    else
                    {
                        for (int i1 = 0; i1 < dtSummaryField.Rows.Count; i1++)
                        {
                            if (dtSummaryField.Rows[i1]["字段名"].ToString().Equals(strSummaryFieldName[i]))
                            {
                                // date and datetime use convert style 20, which gives yyyy-mm-dd
                                // hh:mi:ss text. Every 摘要 column is therefore varchar(500) in
                                // every branch and can be searched with LIKE.
                                if (dtSummaryField.Rows[i1]["DATA_TYPE"].ToString().Equals("datetime") || dtSummaryField.Rows[i1]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql = sql + ", convert(varchar(500)," + strSummaryFieldName[i] + ",20) as 摘要" + i;
                                }
                                else
                                {
                                    sql = sql + ", convert(varchar(500)," + strSummaryFieldName[i] + ") as 摘要" + i;
                                }
                                isExistSummaryField = true;
                                break;
                            }
                        }
                        // A configured field that is absent from the metadata result still emits
                        // '' so the column count stays equal.
                        if (!isExistSummaryField)
                        {
                            sql += ",'' as 摘要" + i;
                        }
                    }
                    #endregion
                }

                // 路径位置, 区域位置 and 工单号 are selected from the table when the column exists and as ''
                // otherwise, which keeps their position the same in every branch.
                string strOtherFields = "";
                foreach (var strOtherField in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(drSummaryField["事件主表"]), strOtherField, ref errMsg))
                    {
                        strOtherFields += "," + strOtherField;
                    }
                    else
                    {
                        strOtherFields += ",'' as " + strOtherField;
                    }
                }

                // string.Format runs over the whole accumulated text, but earlier branches were
                // already formatted, so only the newly appended {0} is filled. Table names, field
                // names and event names must not contain '{' or '}', because they pass through
                // string.Format again on each later iteration.
                sql = string.Format(sql, strOtherFields);

                // Restricting by 事件名称 keeps a branch to its own event type when several
                // configurations share one 事件主表.
                sql = sql + " from " + drSummaryField["事件主表"].ToString() + " where 事件名称 = '" + drSummaryField["事件名称"].ToString() + "'";
                // gradManage filters only branches over 第三方施工事件表 and is compared as one whole
                // value, so '1-2' must equal 重要程度 exactly.
                if (drSummaryField["事件主表"].ToString().Equals("第三方施工事件表"))
                {
                    if (!string.IsNullOrEmpty(gradManage))
                    {
                        sql = sql + " and 重要程度='" + gradManage + "'";
                    }
                }
                // After the last configuration the loop stops before appending another 'union
                // all', so the text never ends with an open branch.
                if (j + 1 >= dtMaxCountOfSummaryField.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
            // Configuration tables without 关联事件 still produce both relation columns as '' so the
            // EventItem mapping can read them.
            var strRelateEventFields = "'' as 关联事件,'' as 关联字段集";
            if (dtMaxCountOfSummaryField.Columns.Contains("关联事件"))
            {
                strRelateEventFields = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // Wraps the union as T and joins each row back to its configuration by 事件名称, adding
            // 业务编码, 事件主表, 字段集, 摘要字段 and the flags. T.事件状态2 is exposed again as 事件状态, the column
            // the state filter and the row mapping read. One configuration row per 事件名称 is
            // expected, since duplicate names would repeat each event.
            sql = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + strRelateEventFields + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";
            // 'where 1=1' lets every optional condition below begin with 'and'.
            sql = sql + " where 1=1 ";

            // 处理单位(处理站点)
            if (!string.IsNullOrWhiteSpace(station))
            {
                // With sameStation "1" and a userID, the station text only switches this block on.
                // The condition then uses the user's stations from WorkFlowManageOper.GetStation,
                // matched against 上报站点. If the user has no stations, no station condition is added
                // at all.
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    Results<string> sRet = WorkFlowManageOper.GetStation(userID, "", "");
                    if (sRet.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        sRet.getMe.ForEach(s =>
                        {
                            // 上报站点 is comma-wrapped, so '%,A,%' matches ',A,B,' but not ',AB,'.
                            stations.Add("上报站点 LIKE '%," + s + ",%'");
                        });
                        sql += " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    // Otherwise 处理站点 gets a partial match, so station 'A' also matches 'AB'.
                    sql = sql + " and 处理站点 like '%" + station + "%'";
                }
            }

            // 业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Applied again on the outer query, where it matches 业务类型 taken from the
                // configuration join.
                var sPs = String.Join(",", businessType.Split(',').Select(a => $"'{a}'"));
                sql += $" and 业务类型 in ({sPs}) ";
            }
            // 事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // The state filter works on the exposed 事件状态 column; '待处理,处理中' gives in
                // ('待处理','处理中').
                var sPs = String.Join(",", eventState.Split(',').Select(a => $"'{a}'"));
                sql += $" and 事件状态 in ({sPs}) ";
            }
            // 复合事件关键字搜索
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // One keyword is searched across 事件编号, 上报人名称, 上报人部门 and every 摘要 column. With
                // nMetaRowsCount 2 the template ends "or 摘要0 like '%{0}%' or 摘要1 like '%{0}%')".
                eventInfo = eventInfo.Trim();
                string sTemp = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < nMetaRowsCount; i++)
                {
                    // {{0}} in the interpolated string leaves a literal {0} for the string.Format
                    // call below.
                    sTemp += $" or 摘要{i} like '%{{0}}%'";
                }
                sTemp += ")";
                // The keyword is escaped once and placed at every {0} in the template.
                sql += string.Format(sTemp, EscapeSqlText(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                // eventName is applied again on the outer query, with the quotes in each name
                // doubled.
                var sPs = String.Join(",", eventName.Split(',').Select(a => $"'{EscapeSqlText(a)}'"));
                sql += $" and 事件名称 in ({sPs}) ";
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                // reportDepart is a comma list matched exactly against 上报人部门.
                var sPs = String.Join(",", reportDepart.Split(',').Select(a => $"'{EscapeSqlText(a)}'"));
                sql += $" and 上报人部门 in ({sPs})";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sql = sql + " and 上报人名称 = '" + EscapeSqlText(reporter) + "'";
            }
            // The date range needs both ends and is inclusive on 上报时间; with only one end given, no
            // date condition is added.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql = sql + " and 上报时间 >= '" + EscapeSqlText(dateFrom) + "' and 上报时间 <= '" + EscapeSqlText(dateTo) + "'";
            }
            // The deleted flag is checked on the outer query so it covers every branch; null
            // counts as not deleted.
            sql = sql + " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 获取事件总览Sql(含承办人信息)
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="nStartNum">起始行数</param>
        /// <param name="nEndNum">结束行数</param>
        /// <param name="direction">排序方向 升序/降序</param>
        /// <returns></returns>
        public static string GetEventOverviewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "",
            string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "", string gradManage = "")
        {
            // Rebuilds the main text from the filters, so a caller that already counted with
            // GetEventOverviewSqlMain runs the configuration queries twice per request.
            string eventOverviewSqlMain = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,
                sameStation, gradManage);
            // Paging needs both bounds to be positive; with the defaults of 0 the main text is
            // wrapped without paging.
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Pinned rows sort first whatever the requested order: '上报时间' becomes
                // 'isnull(是否置顶,0) desc,上报时间', with null treated as 0.
                sortFields = "isnull(是否置顶,0) desc," + sortFields;
                // Only the exact text 'desc' selects descending; 'DESC' or any other value passes
                // false.
                eventOverviewSqlMain = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(eventOverviewSqlMain, sortFields, nStartNum, nEndNum, direction == "desc");
            }

            // 承办人信息（辅助信息）
            string eventCompanyPersonInfo = @"SELECT 事件编号,
                (SELECT 流程名称 +'： ' + rtrim(承办人) + '； '
                    FROM 
                        (SELECT 事件编号,流程名称,
                            (SELECT 承办人 + ' '
                            FROM 
                                (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                FROM 工单流程状态表 t2
                                JOIN FLOWDOINGCASE t3
                                    ON t2.工单编号 = t3.案件编号
                                WHERE t2.是否结束 = 0) baseTable
                                WHERE baseTable1.事件编号 = baseTable.事件编号
                                        AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                FROM 
                                    (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                    FROM 工单流程状态表 t2
                                    JOIN FLOWDOINGCASE t3
                                        ON t2.工单编号 = t3.案件编号
                                    WHERE t2.是否结束 = 0) baseTable1
                                    WHERE 事件编号 != ''
                                            AND 流程名称 != ''
                                    GROUP BY  事件编号,流程名称 ) T
                                    WHERE 事件编号 = a.事件编号 for xml path('')) 承办人信息
                                FROM ( 
                                    (SELECT 事件编号,流程名称,
                                        (SELECT 承办人 + ' '
                                        FROM 
                                            (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                            FROM 工单流程状态表 t2
                                            JOIN FLOWDOINGCASE t3
                                                ON t2.工单编号 = t3.案件编号
                                            WHERE t2.是否结束 = 0) baseTable
                                            WHERE baseTable1.事件编号 = baseTable.事件编号
                                                    AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                            FROM 
                                                (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                                FROM 工单流程状态表 t2
                                                JOIN FLOWDOINGCASE t3
                                                    ON t2.工单编号 = t3.案件编号
                                                WHERE t2.是否结束 = 0) baseTable1
                                                WHERE 事件编号 != ''
                                                        AND 流程名称 != ''
                                                GROUP BY  事件编号,流程名称 ) ) a
                                            GROUP BY  事件编号 ";
            // Left-joins 承办人信息 built per event from open work orders (是否结束 = 0) linked to
            // FLOWDOINGCASE by 工单编号 = 案件编号. The inner FOR XML PATH('') joins the 承办人 of each
            // 事件编号/流程名称 pair, and the outer one joins the pairs per event; for example, flow F
            // with X and Y becomes 'F： X Y； '. Events without open work orders get null. The text
            // is also exposed as 处理人信息, and because paging happens inside mainTable, the join only
            // touches the page's rows.
            string eventOverviewSql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", eventOverviewSqlMain, eventCompanyPersonInfo);
            return eventOverviewSql;
        }

        /// <summary>
        /// 获取事件总览(关闭任务)Sql主体
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统标识 业务系统或巡检系统</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型 例：政务办件</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件类型 例：法定耕地保护区协议核查</param>
        /// <param name="eventInfo">事件模糊查询</param>
        /// <param name="reportDepart">上报人部门  逗号分割</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">查询起始时间</param>
        /// <param name="dateTo">查询终止时间</param>
        /// <param name="sameStation">0-表示在数据权限站点下事件查询，1-表示用户权限和站点数据权限取并集</param>
        /// <param name="gradManage">分级管理  三个参数 1-2-3  1-2  2-3  3  1</param>
        /// <returns></returns>
        public static string GetCloseTaskViewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "",
            string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string gradManage = "")
        {
            // Local holder for ExistColumn messages; it is never returned.
            string errMsg = "";
            // Reads the configuration the same way as GetEventOverviewSqlMain, including the \r\n
            // that ends the '--' SQL comment.
            var sql = "select t3.* from 工单事件配置表 t3 where \r\n" +
                            "                            --(t3.是否发起 = 0 or t3.是否发起 = 2) and \r\n" +
                            "                            t3.是否上报 = 1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                var sPs = String.Join(",", businessType.Split(',').Select(a => $"'{a}'"));
                sql += $" and 业务类型 in ({sPs}) ";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                var sPs = String.Join(",", eventName.Split(',').Select(a => $"'{a}'"));
                sql += $" and 事件名称 in ({sPs}) ";
            }
            // Same sysType permission rule as GetEventOverviewSqlMain: the two named systems
            // exclude ',工程管理', and any other value must appear in 事件权限.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += $" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += $" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += $" and t3.事件权限 like '%,{sysType}%'";
                        break;
                    default:
                        sql += $" and t3.事件权限 like '%,{sysType}%'";
                        break;
                }
            }
            // No matching configuration returns '', which GetCloseTaskViewSql then wraps as it is.
            DataTable dtMaxCountOfSummaryField = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtMaxCountOfSummaryField == null || dtMaxCountOfSummaryField.Rows.Count == 0)
            {
                return "";
            }
            // The widest 摘要字段 list decides how many 摘要 columns every branch emits.
            int nMetaRowsCount = 0;
            foreach (DataRow drMaxCountOfSummaryField in dtMaxCountOfSummaryField.Rows)
            {
                nMetaRowsCount = Math.Max(drMaxCountOfSummaryField["摘要字段"].ToString().Split(',').Length, nMetaRowsCount);
            }

            // Same branch template as the overview builder; {0} receives the three optional
            // location and order columns.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            for (int j = 0; j < dtMaxCountOfSummaryField.Rows.Count; j++)
            {
                DataRow drSummaryField = dtMaxCountOfSummaryField.Rows[j];
                string[] strSummaryFieldName = drSummaryField["摘要字段"].ToString().Split(',');
                string strPostSql = "select * from 工单表字段配置表, information_schema.columns \r\n" +
                                        "                                        where 表名 = '" + drSummaryField["事件主表"].ToString() + "' \r\n" +
                                        "                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME \r\n" +
                                        "                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                if (strSummaryFieldName.Length > 0)
                {
                    string sPs = String.Join(",", strSummaryFieldName.Select(a => $"'{a}'"));
                    strPostSql += $" and 字段名 in ({sPs})";
                }
                // Field metadata is read once per configuration row, so the number of metadata
                // queries equals the number of branches.
                DataTable dtSummaryField = DatabaseHelper.Instance.ExecuteDataTable(strPostSql);

                for (int i = 0; i < nMetaRowsCount; i++)
                {
                    #region 固定位置摘要字段

                    bool isExistSummaryField = false;
                    // Positions past this row's list, or blank positions, are padded with ''.
                    if (strSummaryFieldName.Length <= i || strSummaryFieldName[i] == "")
                    {
                        sql += ",'' as 摘要" + i;
                        continue;
                    }
                    else
                    {
                        for (int i1 = 0; i1 < dtSummaryField.Rows.Count; i1++)
                        {
                            if (dtSummaryField.Rows[i1]["字段名"].ToString().Equals(strSummaryFieldName[i]))
                            {
                                // Date types are converted with style 20 so every 摘要 column is
                                // text of the same width.
                                if (dtSummaryField.Rows[i1]["DATA_TYPE"].ToString().Equals("datetime") || dtSummaryField.Rows[i1]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql = sql + ", convert(varchar(500)," + strSummaryFieldName[i] + ",20) as 摘要" + i;
                                }
                                else
                                {
                                    sql = sql + ", convert(varchar(500)," + strSummaryFieldName[i] + ") as 摘要" + i;
                                }
                                isExistSummaryField = true;
                                break;
                            }
                        }
                        if (!isExistSummaryField)
                        {
                            sql += ",'' as 摘要" + i;
                        }
                    }
                    #endregion
                }

                string strOtherFields = "";
                foreach (var strOtherField in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(drSummaryField["事件主表"]), strOtherField, ref errMsg))
                    {
                        strOtherFields += "," + strOtherField;
                    }
                    else
                    {
                        strOtherFields += ",'' as " + strOtherField;
                    }
                }

                // Only the newly appended {0} is still unformatted; braces in names would upset
                // this repeated string.Format.
                sql = string.Format(sql, strOtherFields);

                sql = sql + " from " + drSummaryField["事件主表"].ToString() + " where 事件名称 = '" + drSummaryField["事件名称"].ToString() + "'";
                // gradManage narrows only the 第三方施工事件表 branches, by exact 重要程度.
                if (drSummaryField["事件主表"].ToString().Equals("第三方施工事件表"))
                {
                    if (!string.IsNullOrEmpty(gradManage))
                    {
                        sql = sql + " and 重要程度='" + gradManage + "'";
                    }
                }
                // The loop stops after the last configuration so no trailing 'union all' is left.
                if (j + 1 >= dtMaxCountOfSummaryField.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
            var strRelateEventFields = "'' as 关联事件,'' as 关联字段集";
            if (dtMaxCountOfSummaryField.Columns.Contains("关联事件"))
            {
                strRelateEventFields = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // Unlike the overview builder, this wrapper also joins 工单流程状态表 and keeps only rows
            // whose 结束时间 lies strictly between dateFrom and dateTo. Each matching flow-state row
            // yields its own result row, and the date range is applied here instead of on 上报时间.
            sql = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + strRelateEventFields + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + $@") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
                JOIN 工单流程状态表 on T.事件编号=工单流程状态表.事件编号
                where 工单流程状态表.结束时间 > '" + dateFrom + "' and 工单流程状态表.结束时间 < '" + dateTo + @"'
            ) newTable ";
            // 'where 1=1' lets the optional conditions below all start with 'and'.
            sql = sql + " where 1=1 ";

            // 处理单位(处理站点)
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Same sameStation rule: the user's stations replace the station text and are
                // matched against comma-wrapped 上报站点.
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    Results<string> sRet = WorkFlowManageOper.GetStation(userID, "", "");
                    if (sRet.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        sRet.getMe.ForEach(s =>
                        {
                            stations.Add("上报站点 LIKE '%," + s + ",%'");
                        });
                        sql += " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    // Otherwise 处理站点 gets a partial match on the station text.
                    sql = sql + " and 处理站点 like '%" + station + "%'";
                }
            }

            // 业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                var sPs = String.Join(",", businessType.Split(',').Select(a => $"'{a}'"));
                sql += $" and 业务类型 in ({sPs}) ";
            }
            // 事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                var sPs = String.Join(",", eventState.Split(',').Select(a => $"'{a}'"));
                sql += $" and 事件状态 in ({sPs}) ";
            }
            // 复合事件关键字搜索
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // Same keyword search over 事件编号, 上报人名称, 上报人部门 and every 摘要 column as the overview
                // builder.
                eventInfo = eventInfo.Trim();
                string sTemp = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < nMetaRowsCount; i++)
                {
                    sTemp += $" or 摘要{i} like '%{{0}}%'";
                }
                sTemp += ")";
                sql += string.Format(sTemp, eventInfo);
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                var sPs = String.Join(",", eventName.Split(',').Select(a => $"'{a}'"));
                sql += $" and 事件名称 in ({sPs}) ";
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                var sPs = String.Join(",", reportDepart.Split(',').Select(a => $"'{a}'"));
                sql += $" and 上报人部门 in ({sPs})";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                // The reporter must match 上报人名称 exactly.
                sql = sql + " and 上报人名称 = '" + reporter + "'";
            }
            // Deleted rows are excluded on the outer query; null counts as not deleted.
            sql = sql + $" and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// Wraps GetCloseTaskViewSqlMain with optional paging that puts pinned rows first, plus the
        /// same 承办人信息 left join as GetEventOverviewSql. The parameter list matches
        /// GetEventOverviewSql, so the two are called the same way.
        /// </summary>
        public static string GetCloseTaskViewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "",
            string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "", string gradManage = "")
        {
            string eventOverviewSql = GetCloseTaskViewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,
                sameStation, gradManage);
            // Both bounds must be positive for paging; the unpaged call from
            // GetEventOverviewWithPagingUpdate leaves them at 0.
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Pinned rows first, with null 是否置顶 read as 0, before the caller's sort fields.
                sortFields = "isnull(是否置顶,0) desc," + sortFields;
                eventOverviewSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(eventOverviewSql, sortFields, nStartNum, nEndNum, direction == "desc");
            }

            // The handler subquery is inline here but matches GetEventOverviewSql's: only work
            // orders with 是否结束 = 0 contribute, so events whose work orders have all ended get a
            // null 承办人信息.
            string eventOverviewSqlPost = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", eventOverviewSql, @"SELECT 事件编号,
                (SELECT 流程名称 +'： ' + rtrim(承办人) + '； '
                    FROM 
                        (SELECT 事件编号,流程名称,
                            (SELECT 承办人 + ' '
                            FROM 
                                (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                FROM 工单流程状态表 t2
                                JOIN FLOWDOINGCASE t3
                                    ON t2.工单编号 = t3.案件编号
                                WHERE t2.是否结束 = 0) baseTable
                                WHERE baseTable1.事件编号 = baseTable.事件编号
                                        AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                FROM 
                                    (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                    FROM 工单流程状态表 t2
                                    JOIN FLOWDOINGCASE t3
                                        ON t2.工单编号 = t3.案件编号
                                    WHERE t2.是否结束 = 0) baseTable1
                                    WHERE 事件编号 != ''
                                            AND 流程名称 != ''
                                    GROUP BY  事件编号,流程名称 ) T
                                    WHERE 事件编号 = a.事件编号 for xml path('')) 承办人信息
                                FROM ( 
                                    (SELECT 事件编号,流程名称,
                                        (SELECT 承办人 + ' '
                                        FROM 
                                            (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                            FROM 工单流程状态表 t2
                                            JOIN FLOWDOINGCASE t3
                                                ON t2.工单编号 = t3.案件编号
                                            WHERE t2.是否结束 = 0) baseTable
                                            WHERE baseTable1.事件编号 = baseTable.事件编号
                                                    AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                            FROM 
                                                (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                                FROM 工单流程状态表 t2
                                                JOIN FLOWDOINGCASE t3
                                                    ON t2.工单编号 = t3.案件编号
                                                WHERE t2.是否结束 = 0) baseTable1
                                                WHERE 事件编号 != ''
                                                        AND 流程名称 != ''
                                                GROUP BY  事件编号,流程名称 ) ) a
                                            GROUP BY  事件编号 ");

            return eventOverviewSqlPost;
        }

        /// <summary>
        /// 获取事件状态数量
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统标识 业务系统或巡检系统</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型 例：政务办件</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件类型 例：法定耕地保护区协议核查</param>
        /// <param name="eventInfo">事件模糊查询</param>
        /// <param name="reportDepart">上报人部门  逗号分割</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">查询起始时间</param>
        /// <param name="dateTo">查询终止时间</param>
        /// <param name="sameStation">0-表示在数据权限站点下事件查询，1-表示用户权限和站点数据权限取并集</param>
        /// <param name="gradManage">分级管理  三个参数 1-2-3  1-2  2-3  3  1</param>
        /// <param name="statueCode">服务端的异常名称</param>
        /// <param name="errMsg">服务端的错误信息</param>
        /// <returns></returns>
        public List<EventItemState> GetEventOverviewStateNum(string userID, string sysType, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string gradManage,
            out string statusCode, out string errMsg)
        {
            // Starts as success; only an empty count list changes it.
            statusCode = "0000";
            errMsg = "";
            // Builds the unpaged main text and passes it, with eventState, to
            // TelnoDex.EventMethod.GetStateNumBySql for per-state counting. If the builder returns
            // '', that empty text is passed on as it is.
            string eventOverviewSqlMain = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
                reporter, dateFrom, dateTo, sameStation, gradManage);
            var stateNums = TelnoDex.EventMethod.GetStateNumBySql(eventOverviewSqlMain, eventState);
            // Null or empty counts give "1004" with a message and a null list.
            if (stateNums == null || stateNums.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            return stateNums;
        }
        #endregion

        #region 阀门

        /// <summary>
        /// 获取阀井表单数据 完全闭合
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="area">区域</param>
        /// <param name="press">压力值 1,2,3,4</param>
        /// <param name="fields">查询字段 阀井编号，点号 set后为首位</param>
        /// <param name="totalNum">总条数</param>
        /// <param name="errMsg">异常内容</param>
        /// <returns></returns>
        public List<CityServer.MELREDEX.Model.FMFormItem> FMFormsInfo(string dateFrom, string dateTo, string area, string press, string fields, out int totalNum,
            out string errMsg, out string statusCode)
        {
            // statusCode stays '' on success; only a query failure sets "1007".
            errMsg = "";
            statusCode = "";
            totalNum = 0;
            List<CityServer.MELREDEX.Model.FMFormItem> listInfo = new List<CityServer.MELREDEX.Model.FMFormItem>();
            // The source rows are updated 阀井 attribute reports that are not deleted.
            var sql = "select * from CIV_PATROL_ATT_REPORT where (是否删除 is null or 是否删除=0) and IsUpdate=1 and LayerName='阀井'";

            // OldAtt and NewAtt hold comma-separated name:value pairs, so these filters are LIKE
            // matches on the text '压力级别:value' and '所属区域:value' inside NewAtt. Because of the
            // trailing %, press '2' also matches a 压力级别 that starts with 2.
            if (!string.IsNullOrWhiteSpace(press))
            {
                sql = sql + " and NewAtt like '%压力级别:" + press + "%'";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                sql = sql + " and NewAtt like '%所属区域:" + area + "%'";
            }
            // The report-time range needs both ends and is inclusive.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + " and 上报时间>='" + dateFrom + "' and 上报时间<='" + dateTo + "'";
            }
            DataTable dtInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Failure returns the empty list rather than null, together with "1007".
            if (errMsg != "" || dtInfo == null)
            {
                errMsg = "数据库查询失败！";
                statusCode = "1007";
                return listInfo;
            }

            foreach (DataRow info in dtInfo.Rows)
            {
                CityServer.MELREDEX.Model.FMFormItem item = new CityServer.MELREDEX.Model.FMFormItem();
                // Each pair is split on ':' and its second piece is kept, so a value is cut at its
                // next ':'. A value containing ',' splits into separate pairs, and when a name
                // appears twice the later pair wins.
                string[] oldAtts = DBTool.ToString(info["OldAtt"]).Split(',');
                string[] newAtts = DBTool.ToString(info["NewAtt"]).Split(',');
                string oldSwitchState = "";
                string newSwitchState = "";
                string pointNo = "";
                string areaName = "";
                string pressLevel = "";
                string wellCode = "";
                foreach (string att in oldAtts)
                {
                    string attName = att.Split(':')[0];
                    if (attName == "本点号")
                    {
                        pointNo = att.Split(':')[1];
                    }
                    if (attName == "开关状态")
                    {
                        oldSwitchState = att.Split(':')[1];
                    }
                    if (attName == "所属区域")
                    {
                        areaName = att.Split(':')[1];
                    }
                    if (attName == "压力级别")
                    {
                        pressLevel = att.Split(':')[1];
                    }
                    if (attName == "阀井编号")
                    {
                        wellCode = att.Split(':')[1];
                    }
                }
                // Only 开关状态 is read from the new attributes; the other item fields describe the
                // point as it was before the update.
                foreach (string att in newAtts)
                {
                    if (att.Split(':')[0] == "开关状态")
                    {
                        newSwitchState = att.Split(':')[1];
                    }
                }

                // Only reports that changed the switch state are output. Example: OldAtt
                // '本点号:P1,开关状态:开' and NewAtt '开关状态:关' give 开关状态 '开->关'. Reports with no state on
                // either side, or the same state, are skipped.
                if (oldSwitchState != newSwitchState)
                {
                    item.本点号 = pointNo;
                    item.阀井编号 = wellCode;
                    item.所属区域 = areaName;
                    item.压力级别 = pressLevel;
                    item.上报日期 = DBTool.ToString(info["上报时间"]);
                    item.开关状态 = oldSwitchState + "->" + newSwitchState;
                    // The point geometry comes from OldGeom, the position before the update.
                    item.点位 = DBTool.ToString(info["OldGeom"]);
                    // totalNum counts every changed report before the keyword check, so it can be
                    // larger than the number of returned items.
                    totalNum = totalNum + 1;
                    // fields is a substring match on 本点号 or 阀井编号; a blank value keeps every
                    // changed report.
                    if (string.IsNullOrWhiteSpace(fields) || pointNo.Contains(fields) || wellCode.Contains(fields))
                    {
                        listInfo.Add(item);
                    }
                }
            }
            return listInfo;
        }

        #endregion

        #region 任务统计

        /// <summary>
        /// 获取巡检与关键点到位情况统计表
        /// </summary>
        /// <param name="taskType">任务类型，一般、防汛防固、设备故障、外业核查</param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="planCreator"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<MapGISCitySvr_Patrol_Standard.Entity.PatrolAndKeyPointArriveStatic> GetPatrolAndKeyPointArriveStaticReport(string taskType, string userID, string station, string userName,
            string planCreator, string dateFrom, string dateTo, string name, string isExist, string showUserStation, string LifeCycle, out string errMsg, out string statusCode)
        {
            // Starts as success; any failure below goes through the catch and becomes EX1001.
            errMsg = "";
            statusCode = "0000";
            List < MapGISCitySvr_Patrol_Standard.Entity.PatrolAndKeyPointArriveStatic > patrolAndKeyPointArriveStatics = new List<MapGISCitySvr_Patrol_Standard.Entity.PatrolAndKeyPointArriveStatic>();
            try
            {
                // Adds IsCheck to CIV_PATROL_TASK_POINT and TaskState to CIV_PATROL_TASK when they
                // are absent, because the select list and the spot-check subqueries below read
                // them.
                if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "IsCheck", ref errMsg))
                {
                    string sql = @"alter Table CIV_PATROL_TASK_POINT add IsCheck int null";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                }
                if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "TaskState", ref errMsg))
                {
                    string sql = @"alter Table CIV_PATROL_TASK add TaskState varchar(50) null";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                }
                // The base set is dispatched tasks (CheckState '已派发') of the given CycleName.
                // isExist '0' drops the IsExist = 1 clause so that the later 'IsExist = 0' can
                // match; any other value keeps the clause.
                string sqlMain = @"select ID,Name,Code,StartTime,EndTime,ArriveSum,FeedbackSum,TotalFBSum,TotalSum,PipeLenth,TotalLenth,TaskState,UserNames,Creator,Station from CIV_PATROL_TASK 
                           where CheckState='已派发' " + (isExist == "0" ? "" : "and IsExist =1 ") + "and CycleName='" + EscapeSqlText(LifeCycle) + "' ";
                // Overlap test: a task matches when it starts no later than dateTo and ends no
                // earlier than dateFrom, so a task spanning the whole range is included.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sqlMain += $" and StartTime<= '{EscapeSqlText(dateTo)}' and EndTime >= '{EscapeSqlText(dateFrom)}' ";
                }
                if (!string.IsNullOrWhiteSpace(name))
                {
                    sqlMain += $" and Name like '%{EscapeSqlText(name)}%' ";
                }
                // Station is comma-wrapped, so ',{station},' matches whole entries only. Without a
                // station, the user's plan stations from MyPlan.FetchPlanStationList are combined
                // with OR; blank entries are skipped, and an empty list adds no station condition.
                if (!string.IsNullOrWhiteSpace(station))
                {
                    sqlMain += $" and Station like '%,{EscapeSqlText(station)},%' ";
                }
                else if (!string.IsNullOrWhiteSpace(userID))
                {
                    Robot.ResultsEx<string> resultStations = MapGISCitySvr_Patrol_Standard.Module.MyPlan.FetchPlanStationList(userID, "");
                    List<string> listStation = new List<string>();
                    foreach (var item in resultStations.getMe)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            listStation.Add($@" Station like '%,{item},%' ");
                        }
                    }
                    if (listStation.Count > 0)
                    {
                        sqlMain = sqlMain + " and (" + string.Join(" or ", listStation) + ") ";
                    }
                }
                // UserNames is comma-wrapped as well, so the user name must match a whole entry.
                if (!string.IsNullOrWhiteSpace(userName))
                {
                    sqlMain += $" and UserNames like '%,{EscapeSqlText(userName)},%' ";
                }
                if (!string.IsNullOrWhiteSpace(planCreator))
                {
                    // The plan creator must match Creator exactly.
                    sqlMain += $" and Creator = '{EscapeSqlText(planCreator)}' ";
                }
                // isExist '1' adds '(IsExist = 1 or IsExist is null)', but the base clause already
                // requires IsExist = 1, so the net result is IsExist = 1. isExist '0' gives
                // IsExist = 0, and blank or other values keep only the base IsExist = 1.
                if (!string.IsNullOrWhiteSpace(isExist) && isExist == "1")
                {
                    sqlMain += " and (IsExist = 1 or IsExist is null)";
                }
                else if (!string.IsNullOrWhiteSpace(isExist) && isExist == "0")
                {
                    sqlMain += " and IsExist = 0";
                }

                // taskType is resolved to layer names through 工单设备反馈配置表.分组类型. The first layer
                // opens the parenthesis and each further one adds an or, so layers A and B give
                // "and (FilterName like '%,A%' or FilterName like '%,B%')".
                if (!string.IsNullOrWhiteSpace(taskType))
                {
                    var strSqlDic = @"select 图层名称 from 工单设备反馈配置表 where 分组类型 ='" + EscapeSqlText(taskType) + "'";
                    var dtFilter = DatabaseHelper.Instance.ExecuteDataTable(strSqlDic, out errMsg);
                    if (dtFilter != null && errMsg == "")
                    {
                        for (var i = 0; i < dtFilter.Rows.Count; i++)
                        {
                            if (i == 0)
                            {
                                sqlMain += $@" and (FilterName like '%,{dtFilter.Rows[i]["图层名称"]}%'";
                            }
                            else
                            {
                                sqlMain += $@" or FilterName like '%,{dtFilter.Rows[i]["图层名称"]}%'";
                            }
                        }
                        sqlMain += ")";
                    }
                }

                // When the dictionary value 巡检详情显示防汛任务 is '否' and CIV_PATROL_PLAN has
                // fangxunLevel, tasks whose planId points to a plan with a non-empty fangxunLevel
                // are excluded.
                if (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("巡检详情显示防汛任务") == "否")
                {
                    if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "fangxunLevel", ref errMsg))
                    {
                        var sql = @"select [ID] from [CIV_PATROL_PLAN]
                                    where ([fangxunLevel] is not null and [fangxunLevel] <> '')";
                        sqlMain += $@" and planId not in ({sql})";
                    }
                }
                // Read once and reused when mapping rows, so the extra columns are selected and
                // read under the same setting within this call.
                string showCompleteEquipment = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("显示设备完好率");
                if (showCompleteEquipment == "1")
                {
                    // Looks up the main table of the event '整改事件'; if none is found, the method
                    // throws and the catch returns null with EX1001.
                    var sqlTemp1 = @"select 事件主表 from 工单事件配置表 where 事件名称='整改事件'";
                    var tempTable1 = DatabaseHelper.Instance.ExecuteDataTable(sqlTemp1, out errMsg);
                    if (tempTable1 == null || tempTable1.Rows.Count == 0)
                    {
                        throw new Exception("未查询到相应的事件");
                    }
                    string tableName = tempTable1.Rows[0]["事件主表"].ToString();
                    // 整改数 counts non-deleted rectification events per 巡检计划编号, ignoring rows
                    // without a plan code.
                    sqlTemp1 = $@"select 巡检计划编号,count(事件编号) as 整改数 from {tableName} where (是否删除 is null or 是否删除 <> 1) and 
                                      (巡检计划编号 is not null and 巡检计划编号 <> '') group by 巡检计划编号";
                    // 已整改 counts events in the same table whose linked rectification work order
                    // has 整改情况 '已整改', grouped by plan code.
                    var sqlTemp2 = $@"select 巡检计划编号, count(整改情况) as 已整改 from {tableName} t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                                            join 绍兴整改工单表 t3 on t2.工单编号 = t3.工单编号
                                            where (t1.是否删除 is null or t1.是否删除 <> 1) and (t1.巡检计划编号 is not null and t1.巡检计划编号 <> '') 
                                            and 整改情况 = '已整改' group by 巡检计划编号";
                    // 抽查数 counts task points flagged IsCheck = 1 per task.
                    var sqlTemp3 = @"select taskID,count(*) as 抽查数 from CIV_PATROL_TASK_POINT where IsCheck=1 group by taskID";
                    // 抽查整改数 counts spot-checked points that match a valid rectification event by
                    // GIS图层 and GIS编号, and whose plan code links back to the same task, grouped
                    // per task.
                    var sqlTemp4 = $@"select a.taskID,count(*) as 抽查整改数
                                                from {tableName} b join CIV_PATROL_TASK_POINT a on a.GisLayer = b.GIS图层 and a.FieldValue = b.GIS编号 
                                                join CIV_PATROL_TASK c on b.巡检计划编号 = c.code and a.taskID=c.ID
                                                where b.事件状态 != '无效' and c.IsExist =1 and (b.是否删除 is null or b.是否删除 <> 1) and 
                                                (b.巡检计划编号 is not null and b.巡检计划编号 <> '') and a.IsCheck = 1
                                                group by a.taskID";
                    // Left joins keep tasks without any rectification or check rows; those columns
                    // are then null and read as '0' below. T2 and T3 join on the task code, while
                    // T4 and T5 join on the task ID.
                    sqlMain = $@"select T1.*, T2.整改数, T3.已整改, T4.抽查数, T5.抽查整改数 from ({sqlMain}) T1 left join ({sqlTemp1}) T2 on T1.code = T2.巡检计划编号
                                      left join ({sqlTemp2}) T3 on T1.code = T3.巡检计划编号 
                                      left join ({sqlTemp3}) T4 on T1.ID = T4.taskID
                                      left join ({sqlTemp4}) T5 on T1.ID = T5.taskID";

                }
                // ORDER BY is added after the wrapping, because SQL Server rejects ORDER BY inside
                // a derived table without TOP.
                sqlMain += "  order by StartTime desc";
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sqlMain, out errMsg);
                if (dt == null || errMsg != "")
                {
                    // A failed query is turned into an exception so the catch below reports it as
                    // EX1001.
                    throw new Exception(errMsg);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    MapGISCitySvr_Patrol_Standard.Entity.PatrolAndKeyPointArriveStatic patrolAndKeyPointArriveStatic = new MapGISCitySvr_Patrol_Standard.Entity.PatrolAndKeyPointArriveStatic();
                    patrolAndKeyPointArriveStatic.TaskID = DBTool.ToString(dr["ID"]);
                    patrolAndKeyPointArriveStatic.TaskName = DBTool.ToString(dr["Name"]);
                    patrolAndKeyPointArriveStatic.UserNames = DBTool.ToString(dr["UserNames"]).Trim(',');
                    patrolAndKeyPointArriveStatic.planCreator = DBTool.ToString(dr["Creator"]).Trim(',');
                    patrolAndKeyPointArriveStatic.Station = DBTool.ToString(dr["Station"]).Trim(',');
                    patrolAndKeyPointArriveStatic.TaskState = DBTool.ToString(dr["TaskState"]);
                    patrolAndKeyPointArriveStatic.ArriveNum = DBTool.ToString(dr["ArriveSum"]);
                    patrolAndKeyPointArriveStatic.ArriveTotalNum = DBTool.ToString(dr["TotalSum"]);
                    patrolAndKeyPointArriveStatic.FeedbackNum = DBTool.ToString(dr["FeedbackSum"]);
                    // A zero TotalFBSum falls back to TotalSum, so when no separate feedback total
                    // exists the feedback denominator is the key-point total.
                    patrolAndKeyPointArriveStatic.FeedbackTotalNum = DBTool.ToInt(dr["TotalFBSum"]) == 0 ? DBTool.ToString(dr["TotalSum"]) : DBTool.ToString(dr["TotalFBSum"]);
                    // Lengths are divided by 1000 and rounded to 2 places to match the '(公里)'
                    // export headers; for example, 12345 becomes '12.35'.
                    patrolAndKeyPointArriveStatic.CoverLineLength = Math.Round(DBTool.ToDouble(dr["PipeLenth"]) / 1000.0, 2).ToString();
                    patrolAndKeyPointArriveStatic.CoverLineTotalLength = Math.Round(DBTool.ToDouble(dr["TotalLenth"]) / 1000.0, 2).ToString();
                    // A '0' total yields '0%' instead of a division. Example: ArriveSum 45 and
                    // TotalSum 60 give 75%.
                    if (patrolAndKeyPointArriveStatic.ArriveTotalNum == "0")
                    {
                        patrolAndKeyPointArriveStatic.ArriveRate = "0%";
                    }
                    else
                    {
                        patrolAndKeyPointArriveStatic.ArriveRate = (Convert.ToString(Math.Round(DBTool.ToDouble(dr["ArriveSum"]) / DBTool.ToDouble(dr["TotalSum"]) * 100.0, 2))) + "%";
                    }
                    if (patrolAndKeyPointArriveStatic.FeedbackTotalNum == "0")
                    {
                        patrolAndKeyPointArriveStatic.FeedbackRate = "0%";
                    }
                    else
                    {
                        // The feedback rate divides by the feedback total chosen above, which may
                        // be the key-point total.
                        patrolAndKeyPointArriveStatic.FeedbackRate = (Convert.ToString(Math.Round(DBTool.ToDouble(dr["FeedbackSum"]) / DBTool.ToDouble(patrolAndKeyPointArriveStatic.FeedbackTotalNum) * 100.0, 2))) + "%";
                    }
                    // The zero check is on the rounded kilometre text, so a raw total of 4 gives
                    // 0.004 km, which rounds to '0' and also yields '0%'.
                    if (patrolAndKeyPointArriveStatic.CoverLineTotalLength == "0")
                    {
                        patrolAndKeyPointArriveStatic.CoverLineRate = "0%";
                    }
                    else
                    {
                        // The coverage rate divides the rounded kilometre values; for example,
                        // 1.23 / 4.56 gives 26.97%.
                        patrolAndKeyPointArriveStatic.CoverLineRate = Convert.ToString(Math.Round(DBTool.ToDouble(patrolAndKeyPointArriveStatic.CoverLineLength) / DBTool.ToDouble(patrolAndKeyPointArriveStatic.CoverLineTotalLength) * 100.0, 2)) + "%";
                    }
                    //计算开始时间结束时间
                    patrolAndKeyPointArriveStatic.StartTime = DBTool.ToDateString(dr["StartTime"]);
                    // Start and end times go through DBTool.ToDateString, the same formatting as
                    // the event lists.
                    patrolAndKeyPointArriveStatic.EndTime = DBTool.ToDateString(dr["EndTime"]);
                    if (showCompleteEquipment == "1")
                    {
                        // Nulls from the left joins read as '' and are shown as '0'.
                        patrolAndKeyPointArriveStatic.QualifyFectificationNum = DBTool.ToString(dr["已整改"]) == "" ? "0" : DBTool.ToString(dr["已整改"]);
                        patrolAndKeyPointArriveStatic.FectificationNum = DBTool.ToString(dr["整改数"]) == "" ? "0" : DBTool.ToString(dr["整改数"]);
                        patrolAndKeyPointArriveStatic.CheckNum = DBTool.ToString(dr["抽查数"]) == "" ? "0" : DBTool.ToString(dr["抽查数"]);
                        patrolAndKeyPointArriveStatic.CheckIntactNum = DBTool.ToString(dr["抽查整改数"]) == "" ? "0" : DBTool.ToString(dr["抽查整改数"]);

                        // With no feedback total, the equipment rate is reported as '100%'.
                        // Otherwise it is 100 minus the unrectified share: 整改数 10, 已整改 6 and a
                        // feedback total of 200 give 100 − 2 = 98%.
                        if (patrolAndKeyPointArriveStatic.FeedbackTotalNum == "0")
                        {
                            patrolAndKeyPointArriveStatic.EquipmentGoodRate = "100%";
                        }
                        else
                        {
                            patrolAndKeyPointArriveStatic.EquipmentGoodRate = Convert.ToString(100 - Math.Round((DBTool.ToDouble(patrolAndKeyPointArriveStatic.FectificationNum) - DBTool.ToDouble(patrolAndKeyPointArriveStatic.QualifyFectificationNum)) / DBTool.ToDouble(patrolAndKeyPointArriveStatic.FeedbackTotalNum) * 100.0, 2)) + "%";
                        }
                        // The spot-check rectification rate is 抽查整改数 over 抽查数; for example, 3 of
                        // 12 gives 25%, and no checks gives '0%'.
                        if (patrolAndKeyPointArriveStatic.CheckNum == "0")
                        {
                            patrolAndKeyPointArriveStatic.CheckIntactRate = "0%";
                        }
                        else
                        {
                            patrolAndKeyPointArriveStatic.CheckIntactRate = Convert.ToString(Math.Round(DBTool.ToDouble(patrolAndKeyPointArriveStatic.CheckIntactNum) / DBTool.ToDouble(patrolAndKeyPointArriveStatic.CheckNum) * 100.0, 2)) + "%";
                        }
                        // The check rate is 抽查数 over the feedback total; for example, 12 of 200
                        // gives 6%.
                        if (patrolAndKeyPointArriveStatic.FeedbackTotalNum == "0")
                        {
                            patrolAndKeyPointArriveStatic.CheckRate = "0%";
                        }
                        else
                        {
                            patrolAndKeyPointArriveStatic.CheckRate = Convert.ToString(Math.Round(DBTool.ToDouble(patrolAndKeyPointArriveStatic.CheckNum) / DBTool.ToDouble(patrolAndKeyPointArriveStatic.FeedbackTotalNum) * 100.0, 2)) + "%";
                        }
                        // The rectification rate is 整改数 over the feedback total; for example, 10
                        // of 200 gives 5%.
                        if (patrolAndKeyPointArriveStatic.FeedbackTotalNum == "0")
                        {
                            patrolAndKeyPointArriveStatic.IntactRate = "0%";
                        }
                        else
                        {
                            patrolAndKeyPointArriveStatic.IntactRate = Convert.ToString(Math.Round(DBTool.ToDouble(patrolAndKeyPointArriveStatic.FectificationNum) / DBTool.ToDouble(patrolAndKeyPointArriveStatic.FeedbackTotalNum) * 100.0, 2)) + "%";
                        }
                    }
                    patrolAndKeyPointArriveStatics.Add(patrolAndKeyPointArriveStatic);
                }
                return patrolAndKeyPointArriveStatics;
            }
            catch (Exception ex)
            {
                // Any exception, including the deliberate throws above, becomes EX1001 with its
                // message and a null list.
                errMsg = "异常报错:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// 巡检及关键点到位情况统计表导出
        /// </summary>
        /// <param name="taskType">任务类型，一般、防汛防固、设备故障、外业核查</param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="planCreator"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public static string ExportPatrolAndKeyPointArriveStaticReport(string taskType, string userID, string station, string userName,
            string planCreator, string dateFrom, string dateTo, string name, string isExist, string showUserStation, string LifeCycle, out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";
            // A fresh instance is enough, since the report method reads no instance state.
            CaseManageOper oper = new CaseManageOper();
            var pak = oper.GetPatrolAndKeyPointArriveStaticReport(taskType, userID, station, userName, planCreator,
                dateFrom, dateTo, name, isExist, showUserStation, LifeCycle, out errMsg, out statusCode);
            // On failure the report's errMsg and statusCode pass straight through the out
            // parameters and null is returned.
            if (pak == null)
            {
                return null;
            }
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("计划名称");
            // Operator and station columns appear only when showUserStation is exactly "1"; the
            // row filling below checks the same value.
            if (showUserStation == "1")
            {
                dt.Columns.Add("巡线员");
                dt.Columns.Add("站点");
            }
            dt.Columns.Add("到位点");
            dt.Columns.Add("反馈点");
            dt.Columns.Add("管线覆盖(公里)");
            // The dictionary value is read again here; the extra columns added below are filled
            // from the fields the report set under its own read.
            string showCompleteEquipment = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("显示设备完好率");
            if (showCompleteEquipment == "1")
            {
                dt.Columns.Add("整改合格数");
                dt.Columns.Add("整改总数");
                dt.Columns.Add("抽查整改数");
                dt.Columns.Add("抽查数");
            }
            dt.Columns.Add("任务开始时间");
            dt.Columns.Add("任务结束时间");
            dt.Columns.Add("到位率");
            dt.Columns.Add("反馈率");
            dt.Columns.Add("管线覆盖率");
            if (showCompleteEquipment == "1")
            {
                dt.Columns.Add("设备完好率");
                dt.Columns.Add("抽查整改率");
                dt.Columns.Add("抽查率");
                dt.Columns.Add("整改率");
            }
            for (int i = 0; i < pak.Count; i++)
            {
                DataRow dr = dt.NewRow();
                // 序号 is numbered from 1 in report order, which is StartTime descending.
                dr["序号"] = (i + 1).ToString();
                dr["计划名称"] = pak[i].TaskName;
                if (showUserStation == "1")
                {
                    dr["巡线员"] = pak[i].UserNames;
                    dr["站点"] = pak[i].Station;
                }
                // Counts are shown as 'done/total', for example '45/60', next to the separate rate
                // columns.
                dr["到位点"] = pak[i].ArriveNum + "/" + pak[i].ArriveTotalNum;
                dr["反馈点"] = pak[i].FeedbackNum + "/" + pak[i].FeedbackTotalNum;
                dr["管线覆盖(公里)"] = pak[i].CoverLineLength + "/" + pak[i].CoverLineTotalLength;
                if (showCompleteEquipment == "1")
                {
                    dr["整改合格数"] = pak[i].QualifyFectificationNum;
                    dr["整改总数"] = pak[i].FectificationNum;
                    dr["抽查整改数"] = pak[i].CheckIntactNum;
                    dr["抽查数"] = pak[i].CheckNum;
                }
                dr["任务开始时间"] = pak[i].StartTime;
                dr["任务结束时间"] = pak[i].EndTime;
                dr["到位率"] = pak[i].ArriveRate;
                dr["反馈率"] = pak[i].FeedbackRate;
                dr["管线覆盖率"] = pak[i].CoverLineRate;
                if (showCompleteEquipment == "1")
                {
                    dr["设备完好率"] = pak[i].EquipmentGoodRate;
                    dr["抽查整改率"] = pak[i].CheckIntactRate;
                    dr["抽查率"] = pak[i].CheckRate;
                    dr["整改率"] = pak[i].IntactRate;
                }
                dt.Rows.Add(dr);
            }
            // Export2Excel turns the table into the returned string and reports its own outcome
            // through statusCode and errMsg.
            return dt.Export2Excel("巡检及关键点到位情况统计表", ref statusCode, ref errMsg);
        }

        // 巡检统计 
        public static List<MapGISCitySvr_Patrol_Standard.Entity.TaskStatisticalSum> TaskStatisticalReport(string dept, string taskType,
            string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string UserID, out string errMsg, out string statusCode)
        {
            errMsg = "";
            // Starts as success; the catch replaces both values on any exception.
            statusCode = "0000";
            List<MapGISCitySvr_Patrol_Standard.Entity.TaskStatisticalSum> sumList = new List<MapGISCitySvr_Patrol_Standard.Entity.TaskStatisticalSum>();
            try
            {
                // Rows come from MyPlan.TaskStatistical, with UserID passed through and '' as the
                // last argument; a null table throws when iterated and ends in EX1001.
                var dt = MapGISCitySvr_Patrol_Standard.Module.MyPlan.TaskStatistical(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID, "");
                MapGISCitySvr_Patrol_Standard.Entity.TaskStatisticalSum sum = new MapGISCitySvr_Patrol_Standard.Entity.TaskStatisticalSum();
                int arriveSum = 0, feedbackSum = 0, totalSum = 0, feedbackTotalSum = 0;
                double coverLengthSum = 0, lineLengthSum = 0;
                // Maps users to station groups: groups of 类型 2 whose 名称 starts with the literal
                // '站点_'. The [_] escapes the underscore wildcard in LIKE.
                string sqlStation = "  select U.名称 ,G.名称 站点名称 from FLOW_USERS U\r\n" +
                                        "                                        left join [FLOW_USER_ROLE] R  on U.[用户ID]=R.[用户ID]\r\n" +
                                        "                                        left join [FLOW_GROUPS] G on R.[机构ID]=G.[机构ID]\r\n" +
                                        "                                        where G.[类型]=2 and G.名称 like '站点[_]%'";
                DataTable stations = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlStation);
                // A null user-to-station table is treated as a database failure and thrown into
                // the catch.
                if (stations == null)
                {
                    throw new Exception("数据库网络异常");
                }
                foreach (DataRow dr in dt.Rows)
                {
                    MapGISCitySvr_Patrol_Standard.Entity.TaskStatistical r = new MapGISCitySvr_Patrol_Standard.Entity.TaskStatistical();
                    r.id = dr["ID"].ToString();
                    r.userName = dr["巡线员"].ToString();
                    // A user in several station groups gets all of their names joined with ','.
                    r.stationName = GetStationsStr(stations, r.userName);
                    r.taskName = dr["Name"].ToString();
                    r.startTime = dr["StartTime"].ToString();
                    r.endTime = dr["EndTime"].ToString();
                    r.cycle = dr["CycleName"].ToString();
                    // FilterName is comma-wrapped in storage; trimming leaves the plain list of
                    // inspected objects.
                    r.equipment = dr["FilterName"].ToString().Trim(',');
                    r.totalNum = dr["TotalSum"].ToString();
                    r.feedbackTotalNum = DBTool.ToString(dr["TotalFBSum"]);
                    // 备注 holds ';'-separated items. The text before each item's first ':' is
                    // parsed as a date, and the item is kept only when that date lies within the
                    // task's start and end. Kept items are joined without the ';'. Text that
                    // cannot be parsed becomes DateTime.MinValue, so it is kept only when the task
                    // times cannot be parsed either.
                    string[] str = DBTool.ToString(dr["备注"]).Split(';');
                    foreach (var item in str)
                    {
                        var a = item.Split(':');
                        DateTime startTime, endTime, totalTime;
                        startTime = new DateTime();
                        endTime = new DateTime();
                        totalTime = new DateTime();
                        DateTime.TryParse(r.startTime, out startTime);
                        DateTime.TryParse(r.endTime, out endTime);
                        DateTime.TryParse(a[0], out totalTime);
                        if (totalTime <= endTime && totalTime >= startTime)
                        {
                            r.remark += item;
                        }
                    }
                    //到位情况和到位总数有一项为空，则都为—
                    if (r.totalNum == "" || r.totalNum == "0")
                    {
                        // A blank or zero key-point total shows '—' for the total, the count and
                        // the rate.
                        r.totalNum = "—";
                        r.arriveNum = "—";
                        r.arriveRate = "—";
                    }
                    else
                    {
                        r.arriveNum = dr["ArriveSum"].ToString() == "" ? "0" : dr["ArriveSum"].ToString();
                        // Example: ArriveSum 18 out of TotalSum 24 gives 75%.
                        r.arriveRate = Convert.ToString(Math.Round(Convert.ToDouble(r.arriveNum) / Convert.ToDouble(r.totalNum) * 100, 2)) + "%";
                    }
                    //反馈情况和反馈总点数有一项为空，则都为—
                    if (r.feedbackTotalNum == "" || r.feedbackTotalNum == "0")
                    {
                        // A blank or zero feedback total borrows the key-point total, which may
                        // already be '—'.
                        r.feedbackTotalNum = r.totalNum;
                    }
                    if (r.feedbackTotalNum == "—")
                    {
                        // A '—' feedback total also blanks the feedback count and rate.
                        r.feedbackNum = "—";
                        r.feedbackRate = "—";
                    }
                    else
                    {
                        r.feedbackNum = dr["FeedbackSum"].ToString() == "" ? "0" : dr["FeedbackSum"].ToString();
                        // Example: TotalFBSum 0, TotalSum 50 and FeedbackSum 40 give a feedback
                        // total of 50 and a rate of 80%.
                        r.feedbackRate = Convert.ToString(Math.Round(Convert.ToDouble(r.feedbackNum) / Convert.ToDouble(r.feedbackTotalNum) * 100, 2)) + "%";
                    }
                    //计算覆盖率
                    r.totalLineLength = dr["TotalLenth"].ToString();
                    // A blank or zero pipe total shows '—' for both lengths and the coverage rate.
                    if (r.totalLineLength == "" || r.totalLineLength == "0")
                    {
                        r.totalLineLength = "—";
                        r.coverLineLength = "—";
                        r.coverRate = "—";
                    }
                    else
                    {
                        // Lengths are converted to kilometres and rounded to 2 places before the
                        // rate is computed from them.
                        r.totalLineLength = Math.Round(Convert.ToDouble(r.totalLineLength) / 1000, 2).ToString();
                        r.coverLineLength = dr["PipeLenth"].ToString() == "" ? "0" : Math.Round(Convert.ToDouble(dr["PipeLenth"]) / 1000, 2).ToString();
                        var coverRate = Math.Round(Convert.ToDouble(r.coverLineLength) / Convert.ToDouble(r.totalLineLength) * 100, 2);
                        r.coverRate = Convert.ToString(coverRate) + "%";
                    }

                    //求和统计
                    arriveSum += Convert.ToInt32(r.arriveNum == "—" ? "0" : r.arriveNum);
                    // '—' counts as 0 in the sums, so tasks without totals add nothing to either
                    // numerators or denominators.
                    feedbackSum += Convert.ToInt32(r.feedbackNum == "—" ? "0" : r.feedbackNum);
                    totalSum += Convert.ToInt32(r.totalNum == "—" ? "0" : r.totalNum);
                    feedbackTotalSum += Convert.ToInt32(r.feedbackTotalNum == "—" ? "0" : r.feedbackTotalNum);
                    coverLengthSum += Convert.ToDouble(r.coverLineLength == "—" ? "0" : r.coverLineLength);
                    lineLengthSum += Convert.ToDouble(r.totalLineLength == "—" ? "0" : r.totalLineLength);
                    sum.infos.Add(r);
                }
                //统计计算占比
                sum.arriveRateSum = totalSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(arriveSum) / Convert.ToDouble(totalSum) * 100, 2)) + "%";
                // Overall rates divide summed counts rather than averaging row rates: rows 9/10
                // and 1/90 give 10/100 = 10%, not 50.5%. A zero denominator gives '0%'.
                sum.feedbackRateSum = feedbackTotalSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(feedbackSum) / Convert.ToDouble(feedbackTotalSum) * 100, 2)) + "%";
                sum.coverRateSum = lineLengthSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(coverLengthSum) / Convert.ToDouble(lineLengthSum) * 100, 2)) + "%";

                sum.arriveNumSum = arriveSum.ToString();
                sum.feedbackNumSum = feedbackSum.ToString();
                sum.totalNumSum = totalSum.ToString();
                sum.feedbackTotalNumSum = feedbackTotalSum.ToString();
                // The length sums add the already rounded kilometre values, so they can differ
                // slightly from rounding the raw total.
                sum.coverLineLengthSum = Math.Round(coverLengthSum, 2).ToString();
                sum.totalLineLengthSum = Math.Round(lineLengthSum, 2).ToString();
                // The result always holds exactly one summary item, whose infos carry the per-task
                // rows.
                sumList.Add(sum);
                return sumList;
            }
            catch (Exception ex)
            {
                errMsg = "异常报错:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// Returns the station group names of all rows whose 名称 equals name, joined with ','; a
        /// user without a station row gets ''. DataTable.Select matches the name exactly.
        /// </summary>
        private static string GetStationsStr(DataTable dt, string name)
        {
            var drs = dt.Select(" 名称='" + name + "'");
            if (drs == null || drs.Length == 0)
            {
                return "";
            }
            List<string> list = new List<string>();
            foreach (var dr in drs)
            {
                list.Add(DBTool.ToString(dr["站点名称"]));
            }
            return String.Join(",", list);
        }

        /// <summary>
        /// 巡检统计报表
        /// </summary>
        /// <param name="dept"></param>
        /// <param name="taskType"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="cycle"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public static string ExportTaskStatisticalReport(string dept, string taskType,
            string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                // UserID is passed as '', so TaskStatisticalReport gets no user. When it fails it
                // returns null; indexing it below then throws, and the catch replaces errMsg with
                // that exception's message.
                var taskStatistical = TaskStatisticalReport(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, "",
                    out errMsg, out statusCode);
                DataTable dt = new DataTable();
                dt.Columns.Add("序号");
                dt.Columns.Add("站点");
                dt.Columns.Add("巡线员");
                dt.Columns.Add("任务名称");
                dt.Columns.Add("开始时间");
                dt.Columns.Add("结束时间");
                dt.Columns.Add("巡检周期");
                dt.Columns.Add("巡检对象");
                dt.Columns.Add("覆盖管线长度(公里)");
                dt.Columns.Add("管线总长(公里)");
                dt.Columns.Add("覆盖率");
                dt.Columns.Add("到位点数");
                dt.Columns.Add("到位总点数");
                dt.Columns.Add("到位率");
                dt.Columns.Add("反馈点数");
                dt.Columns.Add("反馈总点数");
                dt.Columns.Add("反馈率");
                dt.Columns.Add("备注");
                // Only the first summary item is read, because TaskStatisticalReport returns
                // exactly one on success.
                for (int i = 0; i < taskStatistical[0].infos.Count; i++)
                {
                    DataRow dr = dt.NewRow();
                    dr["序号"] = (i + 1).ToString();
                    dr["站点"] = taskStatistical[0].infos[i].stationName;
                    dr["巡线员"] = taskStatistical[0].infos[i].userName;
                    dr["任务名称"] = taskStatistical[0].infos[i].taskName;
                    dr["开始时间"] = taskStatistical[0].infos[i].startTime;
                    dr["结束时间"] = taskStatistical[0].infos[i].endTime;
                    dr["巡检周期"] = taskStatistical[0].infos[i].cycle;
                    dr["巡检对象"] = taskStatistical[0].infos[i].equipment;
                    dr["覆盖管线长度(公里)"] = taskStatistical[0].infos[i].coverLineLength;
                    dr["管线总长(公里)"] = taskStatistical[0].infos[i].totalLineLength;
                    dr["覆盖率"] = taskStatistical[0].infos[i].coverRate;
                    dr["到位点数"] = taskStatistical[0].infos[i].arriveNum;
                    dr["到位总点数"] = taskStatistical[0].infos[i].totalNum;
                    dr["到位率"] = taskStatistical[0].infos[i].arriveRate;
                    dr["反馈点数"] = taskStatistical[0].infos[i].feedbackNum;
                    dr["反馈总点数"] = taskStatistical[0].infos[i].feedbackTotalNum;
                    dr["反馈率"] = taskStatistical[0].infos[i].feedbackRate;
                    dr["备注"] = taskStatistical[0].infos[i].remark;
                    dt.Rows.Add(dr);
                }
                // A final 合计 row puts the label in 站点 and the summed counts and overall rates in
                // the numeric columns.
                DataRow dr1 = dt.NewRow();
                dr1["序号"] = "";
                dr1["站点"] = "合计";
                dr1["巡线员"] = "";
                dr1["任务名称"] = "";
                dr1["开始时间"] = "";
                dr1["结束时间"] = "";
                dr1["巡检周期"] = "";
                dr1["巡检对象"] = "";
                dr1["覆盖管线长度(公里)"] = taskStatistical[0].coverLineLengthSum;
                dr1["管线总长(公里)"] = taskStatistical[0].totalLineLengthSum;
                dr1["覆盖率"] = taskStatistical[0].coverRateSum;
                dr1["到位点数"] = taskStatistical[0].arriveNumSum;
                dr1["到位总点数"] = taskStatistical[0].totalNumSum;
                dr1["到位率"] = taskStatistical[0].arriveRateSum;
                dr1["反馈点数"] = taskStatistical[0].feedbackNumSum;
                dr1["反馈总点数"] = taskStatistical[0].feedbackTotalNumSum;
                dr1["反馈率"] = taskStatistical[0].feedbackRateSum;
                dr1["备注"] = "";
                dt.Rows.Add(dr1);
                return dt.Export2Excel("任务统计报表", ref statusCode, ref errMsg);
            }
            catch (Exception ex)
            {
                errMsg = "异常报错:" + ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        #endregion

        #region 调度指令查询 - 完全闭合

        /// <summary>
        /// 维修查询表单
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="area">区域</param>
        /// <param name="press">压力级别</param>
        /// <param name="fields">查询关键字 本点号 阀井编号</param>
        /// <param name="type">调度指令要素 阀门调度指令 阀门启闭申请</param>
        /// <param name="requestType">处理方式</param>
        /// <param name="totalNum">总条数</param>
        /// <param name="errMsg">异常内容</param>
        /// <returns></returns>
        public List<CityServer.MELREDEX.Model.FMChangeFormItem> RepairChangeFormsInfo(string dateFrom, string dateTo, string area,
            string press, string fields, string type, string requestType, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            // statusCode stays '' on success; only a query failure sets "1007".
            statusCode = "";
            totalNum = 0;

            List<CityServer.MELREDEX.Model.FMChangeFormItem> listInfo = new List<CityServer.MELREDEX.Model.FMChangeFormItem>();
            // A blank type defaults to 阀门调度指令; only the exact text '阀门启闭申请' switches to 阀门启闭申请报表.
            if (string.IsNullOrWhiteSpace(type))
            {
                type = "阀门调度指令";
            }
            var tableName = "阀门调度指令报表";
            if (type == "阀门启闭申请")
            {
                tableName = "阀门启闭申请报表";
            }
            // Keeps the most recent '属地分公司执行' step per work order: ROW_NUMBER over 工单编号 ordered by
            // 操作时间 desc, then r = 1. The node condition sits in the ON clause, so orders without
            // that step still appear once, with null operation columns.
            string sql = "select * from (select t.*,t1.节点名称,t1.操作时间,t1.操作人名称,ROW_NUMBER()over (partition by t.工单编号 order by 操作时间 desc) r from " + tableName + " t left join 工单历史操作记录表 t1 " +
                            "on t.工单编号=t1.工单编号 and 节点名称='属地分公司执行' where (是否删除=0 or 是否删除 is null))tt where r=1";
            // Filters apply to the outer row set tt and match exactly, except fields, which is a
            // partial match on 阀门编号 or 本点号.
            if (!string.IsNullOrWhiteSpace(press))
            {
                sql = sql + " and 压力级别='" + EscapeSqlText(press) + "'";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                sql = sql + " and 所属区域='" + EscapeSqlText(area) + "'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + " and 上报时间>='" + EscapeSqlText(dateFrom) + "' and 上报时间<='" + EscapeSqlText(dateTo) + "'";
            }
            if (!string.IsNullOrWhiteSpace(fields))
            {
                sql = sql + " and (阀门编号 like '%" + EscapeSqlText(fields) + "%' or 本点号 like '%" + EscapeSqlText(fields) + "%')";
            }
            if (!string.IsNullOrWhiteSpace(requestType))
            {
                sql = sql + " and 申请启闭类型='" + EscapeSqlText(requestType) + "'";
            }

            DataTable dtInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Failure returns the empty list with "1007" and a fixed message.
            if (errMsg != "" || dtInfo == null)
            {
                errMsg = "数据库查询失败！";
                statusCode = "1007";
                return listInfo;
            }

            foreach (DataRow info in dtInfo.Rows)
            {
                CityServer.MELREDEX.Model.FMChangeFormItem item = new CityServer.MELREDEX.Model.FMChangeFormItem();
                item.ID = DBTool.ToString(info["ID"]);
                item.EventCode = DBTool.ToString(info["事件编号"]);
                // The two report tables use different column names: 阀门调度指令 reads 调度人名称, 调度时间 and
                // 阀门启闭原因, while the other type reads 上报人名称, 上报时间 and 申请启闭原因.
                item.上报人 = type == "阀门调度指令" ? DBTool.ToString(info["调度人名称"]) : DBTool.ToString(info["上报人名称"]);
                item.上报时间 = type == "阀门调度指令" ? DBTool.ToString(info["调度时间"]) : DBTool.ToString(info["上报时间"]);
                item.压力级别 = DBTool.ToString(info["压力级别"]);
                item.原因 = type == "阀门调度指令" ? DBTool.ToString(info["阀门启闭原因"]) : DBTool.ToString(info["申请启闭原因"]);
                // 开关状态 shows the GIS state followed by the target state, for example '开 => 关'.
                item.开关状态 = DBTool.ToString(info["GIS开关状态"]) + " => " + DBTool.ToString(info["目标开关状态"]); ;
                item.所属区域 = DBTool.ToString(info["所属区域"]);
                // 执行人 and 执行时间 come from the latest execution step joined above and are empty when
                // there was none.
                item.执行人 = DBTool.ToString(info["操作人名称"]);
                item.执行时间 = DBTool.ToString(info["操作时间"]);
                item.本点号 = DBTool.ToString(info["本点号"]);
                item.是否执行成功 = DBTool.ToString(info["是否执行成功"]);
                item.点位 = DBTool.ToString(info["阀门位置"]);
                item.阀井编号 = DBTool.ToString(info["阀门编号"]);
                item.工单编号 = DBTool.ToString(info["工单编号"]);

                listInfo.Add(item);
            }
            return listInfo;
        }
        #endregion

        #region 台账

        /// <summary>
        /// 获取养护待办列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">任务业务名称 养护</param>
        /// <param name="pageSize">分页显示条数</param>
        /// <param name="pageIndex">分页的页码数</param>
        /// <param name="sortFields">分页排序参数</param>
        /// <param name="direction">排序方式参数</param>
        /// <param name="area">区域参数</param>
        /// <param name="station">作业站点</param>
        /// <param name="dateFrom">计划开始时间起始</param>
        /// <param name="dateTo">计划结束时间起始</param>
        /// <param name="filter">过滤条件</param>
        /// <param name="taskInfo">巡检养护综合查询字段 营业户号 住址 燃气表编号 用户名称 旧管号</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ScheduleTask> GetEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom,
            string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter, string equipStatus, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            // Starts as success; each failure below sets its own code and returns the list built
            // so far, which is empty.
            statusCode = "0000";
            errMsg = "";
            List<ScheduleTask> diffTable = new List<ScheduleTask>();

            // InitConfig fills accountTable, accountShowFields and the task flags for this user
            // and bizName. Any error message stops the method here with an empty list and the
            // statusCode InitConfig set.
            MaintenanceConfigMng mng = new MaintenanceConfigMng();

            mng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return diffTable;
            }

            // accountShowFields is a comma list of column names in the ledger table, in display
            // order.
            List<String> showFields = mng.accountShowFields.Split(',').ToList();
            string accountTable = mng.accountTable;

            // The base query filters on 是否删除, so the column is created as int when absent; failing
            // to create it returns "1010".
            if (!DatabaseHelper.Instance.ExistColumn(accountTable, "是否删除", ref errMsg))
            {
                string[] tableName = new string[] { accountTable };
                string[] column = new string[] { "是否删除" };
                string[] dataType = new string[] { "int" };
                if (!DatabaseHelper.Instance.InsertColumn(tableName, column, dataType, ref errMsg))
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return diffTable;
                }
            }
            // 设备状态 is created as varchar(50) when absent, because the equipStatus condition reads
            // it; the outcome of this insert is not checked.
            if (!DatabaseHelper.Instance.ExistColumn(accountTable, "设备状态", ref errMsg))
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { accountTable }, new string[] { "设备状态" }, new string[] { "varchar(50)" }, ref errMsg);
            }

            string sql = String.Format("select * from {0} where (是否删除 !=1 or 是否删除 is null) ", mng.accountTable);
            // Appends the area, station, date, status, keyword and user-station conditions; every
            // piece begins with 'and'.
            sql += GetEquipmentCondition(accountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, bizName, typeValve, filter, equipStatus);


            // totalNum counts the full filtered set before paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Same bounds as the event lists: pageSize 50 and pageIndex 2 give 51 and 101. No
            // pinned-first prefix is added here.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int nStartNum = pageSize * (pageIndex - 1) + 1;
                int nEndNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");
            }

            DataTable dtTasks = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A failed ledger query returns the empty list with "1006".
            if (dtTasks == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return diffTable;
            }

            // Resolves display aliases; any show field missing from 工单表字段配置表 makes errMsg
            // non-empty and returns an empty list with "1008".
            List<FieldSchema> sf = GetFieldTableInfo(showFields, accountTable, "", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return diffTable;
            }

            #region 写入数据

            // Each ledger row becomes one ScheduleTask carrying the same configuration flags plus
            // its own display cells.
            foreach (DataRow dr in dtTasks.Rows)
            {
                try
                {
                    ScheduleTask task = new ScheduleTask();
                    task.ID = Convert.ToInt32(dr["ID"]);
                    task.RelateEvent = mng.relateEvent;

                    task.BizName = bizName;
                    task.AccountFields = mng.accountFields;
                    task.BizAccountTable = accountTable;
                    task.GisCode = dr["GIS编号"].ToString();
                    task.GisLayer = dr["GIS图层"].ToString();
                    task.Position = dr["坐标位置"].ToString();
                    // 编号 is optional in ledger tables, so DeviceCode is read only when the column
                    // exists.
                    if (dtTasks.Columns.Contains("编号"))
                    {
                        task.DeviceCode = dr["编号"].ToString();
                    }

                    task.IsAreaShow = mng.isAreaShow;
                    task.IsSynData = mng.isSynData;
                    task.IsDelay = mng.isDelay;
                    task.IsDrawBack = mng.isDrawBack;
                    foreach (var field in sf)
                    {
                        TableColumn col = new TableColumn();
                        // The display name is the configured alias, while the value is read by the
                        // real column name.
                        col.FieldName = field.Alias;
                        col.FieldValue = dr[field.FieldName].ToString();

                        // A blank 关联表具 or 所属调压器 marks the task abnormal. The check compares
                        // aliases, so it depends on those aliases being configured in 工单表字段配置表.
                        if (col.FieldName == "关联表具")
                        {
                            if (string.IsNullOrWhiteSpace(col.FieldValue))
                            {
                                task.isAbnormal = true;
                            }
                        }
                        else if (col.FieldName == "所属调压器")
                        {
                            if (string.IsNullOrWhiteSpace(col.FieldValue))
                            {
                                task.isAbnormal = true;
                            }
                        }
                        // DateTime columns are rewritten as 'yyyy-MM-dd HH:mm:ss' text.
                        if (dr.Table.Columns[field.FieldName].DataType.FullName == "System.DateTime")
                        {
                            col.FieldValue = DBTool.ToDateString(dr[field.FieldName], "yyyy-MM-dd HH:mm:ss");
                        }
                        task.WebRow.Add(col);
                    }
                    diffTable.Add(task);
                }
                catch (Exception e)
                {
                    // A row that throws, for example because a show field is not a column of the
                    // table, is left out. Its message is appended to errMsg, but statusCode stays
                    // unchanged.
                    errMsg = errMsg + e.Message;
                }
            }
            #endregion

            return diffTable;
        }

        /// <summary>
        /// 获取计划字段
        /// </summary>
        /// <param name="taskFields">计划中字段集</param>
        /// <param name="accountTbl">台账表</param>
        /// <param name="taskTbl">计划表</param>
        /// <param name="errMsg">方法错误信息</param>
        /// <returns></returns>
        public static List<FieldSchema> GetFieldTableInfo(List<string> taskFields, string accountTbl, string taskTbl, out string errMsg)
        {
            // Creates one FieldSchema per requested name, in the given order, so the output order
            // follows accountShowFields.
            List<FieldSchema> fieldSchemas = new List<FieldSchema>();
            for (int i = 0; i < taskFields.Count; i++)
            {
                FieldSchema fieldSchema = new FieldSchema();
                fieldSchema.FieldName = taskFields[i];
                fieldSchemas.Add(fieldSchema);
            }

            string sqlTemp = "";
            // Configuration rows for taskTbl come first and are combined by UNION with those for
            // accountTbl when both names are given.
            if (!string.IsNullOrWhiteSpace(taskTbl))
            {
                sqlTemp += string.Format(@"select * from 工单表字段配置表 where 表名 in ('{0}')", taskTbl);
            }
            if (!string.IsNullOrWhiteSpace(sqlTemp))
            {
                sqlTemp += " UNION ";
            }
            if (!string.IsNullOrWhiteSpace(accountTbl))
            {
                sqlTemp += string.Format(@"select * from 工单表字段配置表 where 表名 in ('{0}')", accountTbl);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlTemp, out errMsg);
            string noneFields = "";
            foreach (FieldSchema fieldSchema in fieldSchemas)
            {
                bool isExistConfig = false;
                // TableName defaults to accountTbl and is replaced by the 表名 of the first
                // configuration row whose 字段名 matches.
                fieldSchema.TableName = accountTbl;
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["字段名"].ToString() == fieldSchema.FieldName)
                    {
                        fieldSchema.TableName = dr["表名"].ToString();
                        fieldSchema.Alias = dr["别名"].ToString();
                        isExistConfig = true;
                        break;
                    }
                }
                // Unmatched names are collected, each preceded by a comma.
                if (!isExistConfig)
                {
                    noneFields += "," + fieldSchema.FieldName;
                }
            }
            // Example: unconfigured fields A and B append '未在工单表字段配置表中配置字段:,A,B'; callers treat
            // any message as failure.
            if (!string.IsNullOrWhiteSpace(noneFields))
            {
                errMsg += "未在工单表字段配置表中配置字段:" + noneFields;
            }
            return fieldSchemas;
        }

        /// <summary>
        /// 管道设备台账查询条件Sql  主要用于台账查询功能
        /// </summary>
        /// <param name="accountTable">设备台账表名</param>
        /// <param name="area">区域信息</param>
        /// <param name="station">站点 旧参数 准备废弃</param>
        /// <param name="dateFrom">计划开始日期</param>
        /// <param name="dateTo">计划结束日期</param>
        /// <param name="planStatus">计划状态</param>
        /// <param name="useStatus">用气状态</param>
        /// <param name="userID">用户ID</param>
        /// <param name="taskInfo">巡检养护综合查询字段内容</param>
        /// <param name="bizName">业务表名称</param>
        /// <param name="typeValve">类型阀门</param>
        /// <param name="filter"></param>
        /// <returns>查询条件Sql</returns>
        public string GetEquipmentCondition(string accountTable, string area, string station, string dateFrom, string dateTo,
            string planStatus, string useStatus, string userID, string taskInfo, string bizName = "", string typeValve = "", string filter = "", string equipStatus = "")
        {
            // Receives ExistColumn messages only; it is local and never returned.
            string errMsg = "";
            string selectedCondition = "";
            string strSql = "";
            string strConditionTemp = "";
            // Every piece starts with ' and', so the result can be appended after any WHERE
            // clause.
            if (!string.IsNullOrWhiteSpace(area))
            {
                // '未分区' matches an empty, null or literal '未分区' 区域名称; any other value matches
                // exactly.
                if (area == "未分区")
                {
                    strConditionTemp += string.Format(@" and (区域名称 ='' or 区域名称 is null or 区域名称 = '未分区')", accountTable);
                }
                else
                {
                    strConditionTemp += string.Format(@" and 区域名称 ='{0}'", area);
                }
            }

            // GetMaintenceConfig returns the configurations for bizName and sets
            // selectedCondition, which decides below whether the configured quick-index columns
            // join the keyword search.
            List<MaintanceConfig> maintanceConfigs = new EquipmentMaintenance().GetMaintenceConfig(bizName, out strSql, out selectedCondition);
            if (!string.IsNullOrWhiteSpace(station))
            {
                strConditionTemp += string.Format(@" and 所属站点 like '%{0}%'", station);
            }
            // Overlap test on the planned maintenance window: the plan starts no later than dateTo
            // and ends no earlier than dateFrom. Each side is applied on its own when only one
            // date is given.
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                strConditionTemp += string.Format(@" and 计划养护开始时间<='{0}'", dateTo);
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                strConditionTemp += string.Format(@" and 计划养护结束时间>='{0}'", dateFrom);
            }
            if (!string.IsNullOrWhiteSpace(planStatus))
            {
                strConditionTemp += string.Format(@" and 状态='{0}'", planStatus);
            }
            // filter is appended verbatim after 'and', so it must already be a complete SQL
            // condition over the ledger table.
            if (!string.IsNullOrWhiteSpace(filter))
            {
                strConditionTemp = strConditionTemp + " and " + filter;
            }
            // '在用' also matches a null or empty 用气状态; other values match exactly.
            if (!string.IsNullOrWhiteSpace(useStatus))
            {
                if (useStatus == "在用")
                {
                    strConditionTemp += string.Format(@" and (用气状态 = '{0}' or 用气状态 is null or 用气状态 = '')", useStatus);
                }
                else
                {
                    strConditionTemp += string.Format(@" and 用气状态 = '{0}'", useStatus);
                }
            }
            // taskInfo builds one OR group: GIS编号, then the configured ledgerFastIndexes columns
            // when selectedCondition is empty, then each listed column that exists in the table.
            // Example: a table T having only 位置 and 编号 gives "(T.GIS编号 like '%k%' or T.位置 like
            // '%k%' or T.编号 like '%k%')".
            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                strConditionTemp += string.Format(@" and ({0}.GIS编号 like '%{1}%' ", accountTable, taskInfo);

                if (string.IsNullOrEmpty(selectedCondition) && maintanceConfigs.Count > 0 && !string.IsNullOrEmpty(maintanceConfigs[0].ledgerFastIndexes))
                {
                    string[] ledgerArr = maintanceConfigs[0].ledgerFastIndexes.Split(',');
                    for (int i = 0; i < ledgerArr.Length; i++)
                    {
                        strConditionTemp += string.Format(@" or {0}.{2} like '%{1}%' ", accountTable, taskInfo, ledgerArr[i]);
                    }
                }

                // Each optional column is checked with its own ExistColumn call, so every keyword
                // search runs one check per listed column.
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "位置", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.位置 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "编号", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.编号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备编号", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.设备编号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备名称", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.设备名称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "道路", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.道路 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户名称", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.用户名称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户简称", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.用户简称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气地址", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.用气地址 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "供气合同号", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.供气合同号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类别", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.用户类别 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类型", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.用户类型 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气性质", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.用气性质 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "表钢号", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.表钢号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "所属服务区", ref errMsg))
                {
                    strConditionTemp += string.Format(@" or {0}.所属服务区 like '%{1}%'", accountTable, taskInfo);
                }
                // Closes the OR group opened with GIS编号, so the keyword conditions bind together
                // against the other conditions.
                strConditionTemp += ")";
            }
            if (!string.IsNullOrWhiteSpace(equipStatus))
            {
                // '正常' also matches a null 设备状态; other values are partial matches.
                if (equipStatus == "正常")
                {
                    strConditionTemp += " and (设备状态 like '%" + equipStatus + "%' or 设备状态 is NULL)";
                }
                else
                {
                    strConditionTemp += " and 设备状态 like '%" + equipStatus + "%'";
                }
            }
            // The valve type filter applies only when the table has 类别阀门 and a value is given.
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "类别阀门", ref errMsg) && !string.IsNullOrWhiteSpace(typeValve))
            {
                strConditionTemp = strConditionTemp + " and " + accountTable + ".类别阀门 = '" + typeValve + "'";
            }
            // Unless the dictionary value 养护台账忽略站点 is '1', a userID limits rows to those with an
            // empty or null 所属站点 or with a partial match on any of the user's stations. A user
            // without stations still sees the unassigned rows.
            if (!string.IsNullOrEmpty(userID) && getDataDictValue("养护台账忽略站点") != "1")
            {
                List<string> stations = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                List<string> stationOr = new List<string>();
                stationOr.Add($@"{accountTable}.所属站点 = ''");
                stationOr.Add($@"{accountTable}.所属站点 is null");
                if (stations != null)
                {
                    foreach (string strTemp in stations)
                    {
                        stationOr.Add($@"{accountTable}.所属站点 like '%{strTemp}%'");
                    }
                }
                strConditionTemp += @"and (" + string.Join(" or ", stationOr) + @")";
            }
            return strConditionTemp;
        }
        #endregion

        /// <summary>
        /// 获取事件总览(含分级管理,超压)
        /// </summary>
        /// <param name="key">点击标识</param>
        /// <param name="value">点击时所处列的值</param>
        /// <param name="userID">用户ID</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型 例：政务办件</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件类型 例：法定耕地保护区协议核查</param>
        /// <param name="eventInfo">事件模糊查询</param>
        /// <param name="reportDepart">上报人部门  逗号分割</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">查询起始时间</param>
        /// <param name="dateTo">查询终止时间</param>
        /// <param name="sameStation">0-表示在数据权限站点下事件查询，1-表示用户权限和站点数据权限取并集</param>
        /// <param name="sysType">系统类型(业务系统、巡检系统、工程管理)</param>
        /// <param name="gradManage">分级管理  三个参数 1-2-3  1-2  2-3  3  1</param>
        /// <param name="totalNum">总数</param>
        /// <param name="errMsg">服务端的错误信息</param>
        /// <param name="statueCode">服务端的异常名称</param>
        /// <returns></returns>
        public List<EventItem> GetEventOverviewWithPagingNew(string key, string value, int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType,
            string gradManage, string isAll, out int totalNum, out string statusCode, out string errMsg)
        {
            // Assigned first so the out parameter is set even on the early "1003" return.
            totalNum = 0;
            string eventOverviewSql = "";

            // key and value restrict the events through GetEventNo, and isAll '1' narrows them to
            // '处理中' and '待处理'. An empty result means no configuration matched and returns "1003".
            string eventOverviewSqlMain = GetEventOverviewSqlMainNew(key, value, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
                reporter, dateFrom, dateTo, sameStation, gradManage, isAll);
            if (string.IsNullOrWhiteSpace(eventOverviewSqlMain))
            {
                statusCode = "1003";
                errMsg = "EX1003:获取事件列表失败，可能需要配置事件权限，请联系DBA";
                return null;
            }
            // Counts the unpaged text, so totalNum covers all pages.
            totalNum = DatabaseHelper.Instance.GetRecordCount(eventOverviewSqlMain, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int nStartNum = pageSize * (pageNum - 1) + 1;
                int nEndNum = pageSize * pageNum + 1;
                // Arguments are positional up to direction and follow GetEventOverviewSqlNew's
                // parameter order.
                eventOverviewSql = GetEventOverviewSqlNew(key, value, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,
                    sameStation, sortFields, isAll, nStartNum, nEndNum, direction);
            }
            else
            {
                eventOverviewSql = GetEventOverviewSqlNew(key, value, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,
                    sameStation, gradManage, isAll);
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(eventOverviewSql, out errMsg);
            // A query error or a null table returns null with "1004".
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<EventItem> eventOverview = new List<EventItem>();
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                // The row mapping is the same as in GetEventOverviewWithPaging and expects the
                // same column names.
                EventItem curEvent = new EventItem();
                curEvent.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                curEvent.EventName = dt.Rows[i]["事件名称"].ToString();
                curEvent.EventCode = dt.Rows[i]["事件编号"].ToString();
                curEvent.IsRelatedCase = TelnoDex.EventMethod.GetEventRelatedCaseFlag(curEvent.EventCode);
                curEvent.EventState = dt.Rows[i]["事件状态"].ToString();
                curEvent.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                curEvent.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                curEvent.ReportStation = dt.Rows[i]["上报站点"].ToString().Trim(',');
                curEvent.DealStation = dt.Rows[i]["处理站点"].ToString();
                curEvent.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                // 业务数据信息
                curEvent.BizCode = dt.Rows[i]["业务编码"].ToString();
                curEvent.BusinessType = dt.Rows[i]["业务类型"].ToString();
                curEvent.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                // 字段配置信息
                curEvent.FieldGroup = dt.Rows[i]["字段集"].ToString();
                curEvent.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                // 事件配置信息
                curEvent.IsCreate = dt.Rows[i]["是否发起"].ToString();
                curEvent.IsReport = dt.Rows[i]["是否上报"].ToString();

                curEvent.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                curEvent.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                // Same position rule: two-part coordinates or text containing "rings" are kept,
                // anything else is cleared.
                if (!curEvent.XY.Contains("rings") && curEvent.XY.Split(',').Length != 2)
                {
                    curEvent.XY = "";
                }
                curEvent.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                curEvent.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);

                curEvent.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                curEvent.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);

                string[] strSummaryField = TelnoDex.EventMethod.GetSummaryFieldName(curEvent.BusinessType,
                        curEvent.EventName, "")[0].Split(',');
                // Label j reads column 摘要j; the labels come from the configuration of the row's
                // business type and event name.
                for (int j = 0; j < strSummaryField.Length; ++j)
                {
                    curEvent.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    curEvent.SummaryDetail += strSummaryField[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                curEvent.Summary = curEvent.Summary.Trim(',');
                int nSummaryLastFlag = curEvent.SummaryDetail.Trim().LastIndexOf('&');
                // Drops the final "&emsp;" left by the loop.
                if (nSummaryLastFlag >= 0 && curEvent.SummaryDetail.Trim().Substring(nSummaryLastFlag).Length == 6)
                {
                    curEvent.SummaryDetail = curEvent.SummaryDetail.Remove(nSummaryLastFlag).Trim();
                }
                eventOverview.Add(curEvent);
            }

            statusCode = "0000";
            errMsg = "";
            return eventOverview;
        }

        /// <summary>
        /// 得到主体Sql字符(正在处理的事件)
        /// </summary>
        /// <param name="key">点击标识</param>
        /// <param name="value">点击时所处列的值</param>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统标识 业务系统或巡检系统</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型 例：政务办件</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件类型 例：法定耕地保护区协议核查</param>
        /// <param name="eventInfo">事件模糊查询</param>
        /// <param name="reportDepart">上报人部门  逗号分割</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">查询起始时间</param>
        /// <param name="dateTo">查询终止时间</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向 升序/降序</param>
        /// <param name="nStartNum">起始行数</param>
        /// <param name="nEndNum">结束行数</param>
        /// <param name="sameStation">0-表示在数据权限站点下事件查询，1-表示用户权限和站点数据权限取并集</param>
        /// <returns></returns>
        public static string GetEventOverviewSqlNew(string key, string value, string userID = "", string sysType = "业务系统", string station = "", string businessType = "",
            string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",
            string sameStation = "", string sortFields = "", string isAll = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            // Passes '' as gradManage, so the builder adds no 重要程度 condition to 第三方施工事件表 branches
            // here.
            string eventOverviewSqlMain = GetEventOverviewSqlMainNew(key, value, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
                reporter, dateFrom, dateTo, sameStation, "", isAll);
            // Paging applies only when both bounds are positive.
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Pinned rows come first, with null 是否置顶 read as 0.
                sortFields = "isnull(是否置顶,0) desc," + sortFields;
                eventOverviewSqlMain = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(eventOverviewSqlMain, sortFields, nStartNum, nEndNum, direction == "desc");
            }

            // 承办人信息（辅助信息）
            string eventCompanyPersonInfo = @"SELECT 事件编号,
                (SELECT 流程名称 +'： ' + rtrim(承办人) + '； '
                    FROM 
                        (SELECT 事件编号,流程名称,
                            (SELECT 承办人 + ' '
                            FROM 
                                (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                FROM 工单流程状态表 t2
                                JOIN FLOWDOINGCASE t3
                                    ON t2.工单编号 = t3.案件编号
                                WHERE t2.是否结束 = 0) baseTable
                                WHERE baseTable1.事件编号 = baseTable.事件编号
                                        AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                FROM 
                                    (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                    FROM 工单流程状态表 t2
                                    JOIN FLOWDOINGCASE t3
                                        ON t2.工单编号 = t3.案件编号
                                    WHERE t2.是否结束 = 0) baseTable1
                                    WHERE 事件编号 != ''
                                            AND 流程名称 != ''
                                    GROUP BY  事件编号,流程名称 ) T
                                    WHERE 事件编号 = a.事件编号 for xml path('')) 承办人信息
                                FROM ( 
                                    (SELECT 事件编号,流程名称,
                                        (SELECT 承办人 + ' '
                                        FROM 
                                            (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                            FROM 工单流程状态表 t2
                                            JOIN FLOWDOINGCASE t3
                                                ON t2.工单编号 = t3.案件编号
                                            WHERE t2.是否结束 = 0) baseTable
                                            WHERE baseTable1.事件编号 = baseTable.事件编号
                                                    AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                            FROM 
                                                (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                                FROM 工单流程状态表 t2
                                                JOIN FLOWDOINGCASE t3
                                                    ON t2.工单编号 = t3.案件编号
                                                WHERE t2.是否结束 = 0) baseTable1
                                                WHERE 事件编号 != ''
                                                        AND 流程名称 != ''
                                                GROUP BY  事件编号,流程名称 ) ) a
                                            GROUP BY  事件编号 ";
            // Same handler join as GetEventOverviewSql: 承办人信息 and 处理人信息 from open work orders,
            // null for events without any.
            string eventOverviewSql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", eventOverviewSqlMain, eventCompanyPersonInfo);
            return eventOverviewSql;
        }

        /// <summary>
        /// 得到主体Sql字符(正在处理的事件)
        /// </summary>
        /// <param name="key">点击标识</param>
        /// <param name="value">点击时所处列的值</param>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统标识 业务系统或巡检系统</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型 例：政务办件</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件类型 例：法定耕地保护区协议核查</param>
        /// <param name="eventInfo">事件模糊查询</param>
        /// <param name="reportDepart">上报人部门  逗号分割</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">查询起始时间</param>
        /// <param name="dateTo">查询终止时间</param>
        /// <param name="sameStation">0-表示在数据权限站点下事件查询，1-表示用户权限和站点数据权限取并集</param>
        /// <param name="gradManage">分级管理  三个参数 1-2-3  1-2  2-3  3  1</param>
        /// <returns></returns>
        public static string GetEventOverviewSqlMainNew(string key, string value, string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "",
           string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string gradManage = "", string isAll = "")
        {
            string errMsg = "";
            // Same configuration read as the other builders; the \r\n ends the '--' SQL comment
            // line.
            var sql = "select t3.* from 工单事件配置表 t3 where \r\n" +
                            "                            --(t3.是否发起 = 0 or t3.是否发起 = 2) and \r\n" +
                            "                            t3.是否上报 = 1";
            // businessType is a single value here, compared with '='; a comma list would be taken
            // as one literal value. It is not repeated on the outer query.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += " and 业务类型='" + businessType + "'";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                var sPs = String.Join(",", eventName.Split(',').Select(a => $"'{a}'"));
                sql += $" and 事件名称 in ({sPs}) ";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Same sysType permission rule as GetEventOverviewSqlMain.
                switch (sysType)
                {
                    case "业务系统":
                        sql += $" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += $" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += $" and t3.事件权限 like '%,{sysType}%'";
                        break;
                    default:
                        sql += $" and t3.事件权限 like '%,{sysType}%'";
                        break;
                }
            }
            DataTable dtMaxCountOfSummaryField = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtMaxCountOfSummaryField == null || dtMaxCountOfSummaryField.Rows.Count == 0)
            {
                return "";
            }
            // The widest 摘要字段 list sets the 摘要 column count for every branch.
            int nMetaRowsCount = 0;
            foreach (DataRow drMaxCountOfSummaryField in dtMaxCountOfSummaryField.Rows)
            {
                nMetaRowsCount = Math.Max(drMaxCountOfSummaryField["摘要字段"].ToString().Split(',').Length, nMetaRowsCount);
            }

            // Same branch template, with {0} filled by the three optional columns.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            for (int j = 0; j < dtMaxCountOfSummaryField.Rows.Count; j++)
            {
                DataRow drSummaryField = dtMaxCountOfSummaryField.Rows[j];
                string[] strSummaryFieldName = drSummaryField["摘要字段"].ToString().Split(',');
                string strPostSql = "select * from 工单表字段配置表, information_schema.columns \r\n" +
                                        "                                        where 表名 = '" + drSummaryField["事件主表"].ToString() + "' \r\n" +
                                        "                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME \r\n" +
                                        "                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                if (strSummaryFieldName.Length > 0)
                {
                    string sPs = String.Join(",", strSummaryFieldName.Select(a => $"'{a}'"));
                    strPostSql += $" and 字段名 in ({sPs})";
                }
                DataTable dtSummaryField = DatabaseHelper.Instance.ExecuteDataTable(strPostSql);

                for (int i = 0; i < nMetaRowsCount; i++)
                {
                    #region 固定位置摘要字段

                    bool isExistSummaryField = false;
                    if (strSummaryFieldName.Length <= i || strSummaryFieldName[i] == "")
                    {
                        sql += ",'' as 摘要" + i;
                        continue;
                    }
                    else
                    {
                        for (int i1 = 0; i1 < dtSummaryField.Rows.Count; i1++)
                        {
                            if (dtSummaryField.Rows[i1]["字段名"].ToString().Equals(strSummaryFieldName[i]))
                            {
                                if (dtSummaryField.Rows[i1]["DATA_TYPE"].ToString().Equals("datetime") || dtSummaryField.Rows[i1]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql = sql + ", convert(varchar(500)," + strSummaryFieldName[i] + ",20) as 摘要" + i;
                                }
                                else
                                {
                                    sql = sql + ", convert(varchar(500)," + strSummaryFieldName[i] + ") as 摘要" + i;
                                }
                                isExistSummaryField = true;
                                break;
                            }
                        }
                        if (!isExistSummaryField)
                        {
                            sql += ",'' as 摘要" + i;
                        }
                    }
                    #endregion
                }
                
                // The three optional columns are selected when they exist and padded with ''
                // otherwise, keeping every branch aligned.
                string strOtherFields = "";
                foreach (var strOtherField in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(drSummaryField["事件主表"]), strOtherField, ref errMsg))
                    {
                        strOtherFields += "," + strOtherField;
                    }
                    else
                    {
                        strOtherFields += ",'' as " + strOtherField;
                    }
                }
                                
                // Only the newly appended {0} is filled; braces in names would disturb this
                // repeated format.
                sql = string.Format(sql, strOtherFields);

                sql = sql + " from " + drSummaryField["事件主表"].ToString() + " where 事件名称 = '" + drSummaryField["事件名称"].ToString() + "'";
                // gradManage narrows only the 第三方施工事件表 branches; GetEventOverviewSqlNew always
                // passes '' here.
                if (drSummaryField["事件主表"].ToString().Equals("第三方施工事件表"))
                {
                    if (!string.IsNullOrEmpty(gradManage))
                    {
                        sql = sql + " and 重要程度='" + gradManage + "'";
                    }
                }
                // Stops after the last configuration so the text does not end in 'union all'.
                if (j + 1 >= dtMaxCountOfSummaryField.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
            var strRelateEventFields = "'' as 关联事件,'' as 关联字段集";
            if (dtMaxCountOfSummaryField.Columns.Contains("关联事件"))
            {
                strRelateEventFields = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // Same wrapper as GetEventOverviewSqlMain: configuration columns are joined by 事件名称,
            // and 事件状态2 is exposed as 事件状态.
            sql = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + strRelateEventFields + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + $@") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";
            sql = sql + " where 1=1 ";
            #region
            // 处理单位(处理站点)
            if (!string.IsNullOrWhiteSpace(station))
            {
                // With sameStation "1" and a userID, the user's stations are matched against
                // comma-wrapped 上报站点 instead of the station text.
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    Results<string> sRet = WorkFlowManageOper.GetStation(userID, "", "");
                    if (sRet.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        sRet.getMe.ForEach(s =>
                        {
                            stations.Add("上报站点 LIKE '%," + s + ",%'");
                        });
                        sql += " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    // Without sameStation, the station text is a comma list matched exactly
                    // against 处理站点, so 'A,B' gives in ('A','B'); unlike the other builders, there
                    // is no partial match.
                    sql += $" and 处理站点 in ({string.Join(",", station.Split(',').Select(a => $"'{a}'"))}) ";
                }
            }
            // 复合事件关键字搜索
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword search covers 事件编号, 上报人名称, 上报人部门 and every 摘要 column.
                eventInfo = eventInfo.Trim();
                string sTemp = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < nMetaRowsCount; i++)
                {
                    sTemp += $" or 摘要{i} like '%{{0}}%'";
                }
                sTemp += ")";
                sql += string.Format(sTemp, eventInfo);
            }
            // An explicit eventState wins; otherwise isAll '1' limits the states to '处理中' and
            // '待处理'.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                var sPs = String.Join(",", eventState.Split(',').Select(a => $"'{a}'"));
                sql += $" and 事件状态 in ({sPs}) ";
            }
            else
            {
                if(isAll == "1")
                {
                    sql += " and 事件状态 in ('处理中','待处理') ";
                }
            }
            // Dates apply only when isAll is '1' and both are given, and then add the same state
            // limit again. With other isAll values, the dates reach only GetEventNo.
            if (isAll == "1")
            {
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {                   
                    sql = sql + " and 事件状态 in ('处理中','待处理') and 上报时间 >= '" + dateFrom + "' and 上报时间 <= '" + dateTo + "'";
                }
            }          
            #endregion
            
            // key and value restrict the events to the 事件编号 set returned by GetEventNo, embedded
            // as a subquery inside IN; dateFrom and dateTo are passed for the types that use them.
            if (!string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(value))
            {
                string strEventNo = GetEventNo(key, value, dateFrom, dateTo);
                sql = sql + " and 事件编号 in (" + strEventNo + ")";
            }

            // '新增' without a value still restricts, to events reported within the date window.
            if(key == "新增" && string.IsNullOrWhiteSpace(value))
            {
                string strEventNo = GetEventNo(key, "", dateFrom, dateTo);
                sql = sql + " and 事件编号 in (" + strEventNo + ")";
            }
            // Deleted events are excluded last; null counts as not deleted.
            sql = sql + " and (是否删除 is null or 是否删除 <> 1)";

            return sql;
        }

        #region 用到的sql
        /// <summary>
        /// 得到相对应的事件编号
        /// </summary> 
        /// <param name="type">查询条件</param>
        /// <param name="value">查询的数值</param>
        /// <param name="startTime">起始时间 为监管新增使用</param>
        /// <param name="endTime">终止时间 为监管新增使用</param>
        /// <returns></returns>

        public static string GetEventNo(string type, string value, string startTime = "", string endTime = "")
        {
            // Each branch returns a single-column 事件编号 select meant to be placed inside IN (...).
            string strSql = "";
            // 分级管理: open, non-deleted 第三方施工事件表 events, each joined through 工单流程状态表 to the 重要程度 of
            // its latest 第三方施工分级管理 record (the row whose 上报时间 equals that order's maximum). Events
            // without a record have a null 重要程度.
            if (type == "分级管理")
            {
                strSql = "select 事件编号 from (select distinct event.事件编号,C.重要程度 from( select 事件编号 from 第三方施工事件表\r\n" +
                        "                        where (是否删除 is NULL or 是否删除 <> '1') and (事件状态 = '处理中' or 事件状态 = '待处理')) event left join 工单流程状态表 B\r\n" +
                        "\t\t\t            on B.事件编号 = event.事件编号 left join (select a.工单编号,a.重要程度 from [第三方施工分级管理] \r\n" +
                        "\t\t\t            a where 上报时间 = (select max(上报时间) from [第三方施工分级管理] where 工单编号 = a.工单编号)) C \r\n" +
                        "\t\t\t            on C.工单编号 = B.工单编号 ) T where 1=1";
                // '空' selects events whose value is null or empty; every other value is an exact
                // match.
                if (value == "空")
                {
                    strSql += " and (重要程度 is NULL or 重要程度 = '')";
                }
                else
                {
                    strSql = strSql + " and 重要程度 = '" + EscapeSqlText(value) + "'";
                }
            }
            else if (type == "管段压力")
            {
                // 管段压力 reads 压力级别 straight from the event table, for open states only; these
                // direct lookups check the state but not 是否删除.
                if (value == "空")
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态 = '待处理' or 事件状态 = '处理中') and (压力级别 = '' or 压力级别 is NULL)";
                }
                else
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态 = '待处理' or 事件状态 = '处理中') and 压力级别 = '" + EscapeSqlText(value) + "'";
                }
            }
            else if (type == "埋设方式")
            {
                if (value == "空")
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态 = '待处理' or 事件状态 = '处理中') and (埋设方式 = '' or 埋设方式 is NULL)";
                }
                else
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态 = '待处理' or 事件状态 = '处理中') and 埋设方式 = '" + EscapeSqlText(value) + "'";
                }
            }
            else if (type == "旁站情况")
            {
                #region
                // 旁站情况 uses the 是否旁站 of each order's latest 第三方施工旁站人员表 record, in the same
                // latest-by-上报时间 way as 分级管理.
                strSql = "select 事件编号 from (select distinct event.事件编号,C.是否旁站  from  (select 事件编号 from 第三方施工事件表 where\r\n" +
                            "                        (是否删除 is NULL or 是否删除 <> '1') and \r\n" +
                            "                        (事件状态 = '处理中' or 事件状态 = '待处理')) event\r\n" +
                            "                        left join 工单流程状态表 B on event.事件编号 = B.事件编号 left join \r\n" +
                            "                        (select a.工单编号,a.是否旁站 from 第三方施工旁站人员表 a where 上报时间 = (select max(上报时间)\r\n" +
                            "                        from 第三方施工旁站人员表 where 工单编号 = a.工单编号)) C on C.工单编号 = B.工单编号) T where 1=1";
                if (value == "空")
                {
                    strSql += " and (T.是否旁站 is NULL or T.是否旁站 = '')";
                }
                else
                {
                    strSql = strSql + " and T.是否旁站 = '" + EscapeSqlText(value) + "'";
                }
                #endregion
            }
            else if (type == "施工点发现类型")
            {
                if (value == "空")
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态 = '待处理' or 事件状态 = '处理中') and (施工点发现类型 = '' or 施工点发现类型 is NULL)";
                }
                else
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态 = '待处理' or 事件状态 = '处理中') and 施工点发现类型 = '" + EscapeSqlText(value) + "'";
                }
            }
            else if (type == "施工类型")
            {
                // 施工类型 has no '空' case; its value is always an exact match.
                strSql = "select 事件编号 from 第三方施工事件表 where (事件状态 = '待处理' or 事件状态 = '处理中') and 施工类型 = '" + EscapeSqlText(value) + "'";
            }
            else if (type == "施工情况")
            {
                #region
                // 施工情况 uses the 施工进度 of each order's latest 第三方施工监管表 record.
                strSql = "select 事件编号 from ( select distinct (event.事件编号),C.施工进度 from (select 事件编号 from 第三方施工事件表 where\r\n" +
                            "                        (是否删除 is NULL or 是否删除 <> '1') and (事件状态 = '处理中' or 事件状态 = '待处理')) event\r\n" +
                            "                        left join 工单流程状态表 B on event.事件编号 = B.事件编号 left join \r\n" +
                            "                        (select a.工单编号,a.施工进度 from 第三方施工监管表 a where 上报时间 = (select max(上报时间)\r\n" +
                            "                        from 第三方施工监管表 where 工单编号 = a.工单编号)) C on C.工单编号 = B.工单编号) T where 1=1";
                if (value == "空")
                {
                    strSql += " and (施工进度 = '' or 施工进度 is NULL)";
                }
                else
                {
                    strSql = strSql + " and 施工进度 = '" + EscapeSqlText(value) + "'";
                }
                #endregion
            }
            else if (type == "监管天数")
            {
                #region
                // 监管天数 measures, per open event, the days between its first and last 第三方施工监管表
                // record; events without any record get null.
                strSql = " select 事件编号 from ( select event.事件编号, DATEDIFF(DAY,MIN(C.上报时间),MAX(C.上报时间))as time\r\n" +
                          "                          from (select 事件编号 from 第三方施工事件表 where \r\n" +
                        "                        (是否删除 is NULL or 是否删除 <> '1') and (事件状态 = '处理中' or 事件状态 = '待处理')) event\r\n" +
                        "                        left join 工单流程状态表 B on B.事件编号 = event.事件编号 left join 第三方施工监管表 C on \r\n" +
                        "                        C.工单编号 = B.工单编号 group by event.事件编号) T where 1=1 ";
                // Buckets: '100天内' is under 100 or null, '100天-1年' is 100 to 364, '1年-2年' is 365
                // to 730 inclusive, and '2年以上' is over 730. Example: records 400 days apart fall
                // in '1年-2年'. An unknown value adds no condition and returns every open event.
                if (value == "100天内")
                {
                    strSql += " and (time < 100 or time is NULL)";
                }
                if (value == "100天-1年")
                {
                    strSql += " and time >= 100 and time < 365";
                }
                if (value == "1年-2年")
                {
                    strSql += " and time >= 365 and time <= 730";
                }
                if (value == "2年以上")
                {
                    strSql += " and time > 730";
                }
                // Returns straight away, with the same text as the shared return at the end.
                return strSql;
                #endregion
            }
            else if (type == "专项监护方案")
            {
                // These document flags split open events on whether the column holds non-empty
                // text: '是' keeps the filled ones, and any other value keeps the empty or null
                // ones.
                if (value == "是")
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (专项监护方案 is not null and \r\n" +
                            "                            专项监护方案 <> '')";
                }
                else
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (专项监护方案 is  null or \r\n" +
                            "                            专项监护方案 = '')";
                }
            }
            else if (type == "安全交底告知书")
            {
                if (value == "是")
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (安全交底告知书 is not null and \r\n" +
                            "                            安全交底告知书 <> '')";
                }
                else
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (安全交底告知书 is  null or \r\n" +
                            "                            安全交底告知书 = '')";
                }
            }
            else if (type == "安全警示标识")
            {
                if (value == "是")
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (安全警示标识 is not null and \r\n" +
                            "                            安全警示标识 <> '')";
                }
                else
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (安全警示标识 is  null or \r\n" +
                            "                            安全警示标识 = '')";
                }
            }
            else if (type == "安全监护联系卡")
            {
                if (value == "是")
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (安全监护联系卡 is not null and \r\n" +
                            "                            安全监护联系卡 <> '')";
                }
                else
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (安全监护联系卡 is  null or \r\n" +
                            "                            安全监护联系卡 = '')";
                }
            }
            else if (type == "安全保护协议书")
            {
                if (value == "是")
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (安全保护协议书 is not null and \r\n" +
                            "                            安全保护协议书 <> '')";
                }
                else
                {
                    strSql = "select 事件编号 from 第三方施工事件表 where (事件状态= '待处理' or 事件状态 = '处理中') and (安全保护协议书 is  null or \r\n" +
                            "                            安全保护协议书 = '')";
                }
            }
            else if (type == "是否监管")
            {
                // Today's bounds come from the server clock: 00:00:00 to 23:59:59 of the current
                // local date.
                string changeTime = System.DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                string changeTime1 = System.DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";              
                // '是' is the union of three sets. The first holds open, non-deleted events with a
                // 第三方施工监管表 record strictly between startTime and endTime. The second holds open,
                // non-deleted events whose work order is not ended and whose latest '持续跟踪'
                // operation in '第三方施工流程' has 移交方向 '1'. The third holds any event reported today,
                // with no state or deletion check.
                string isMana = "select distinct 事件编号 from (select distinct A.事件编号 from  第三方施工事件表  A join 工单流程状态表 B on A.事件编号 = B.事件编号\r\n";
                isMana = isMana + "                       join 第三方施工监管表 C  on B.工单编号 = C.工单编号 where C.上报时间 > '" + startTime + "' and C.上报时间 < '" + endTime + "'\r\n";
                isMana = isMana + "                       and (A.是否删除 is NULL or A.是否删除 <> 1) and  (A.事件状态 = '待处理'or A.事件状态 = '处理中') union all " +                            
                             " select distinct A.事件编号 \r\n " +
                             "                        from  第三方施工事件表  A join 工单流程状态表 B on A.事件编号 = B.事件编号\r\n " +
                             "                        join ( select M.工单编号 from 工单历史操作记录表 M join (select 工单编号,MAX(操作时间) as 操作时间 from\r\n " +
                             "                        工单历史操作记录表 where 流程名称 = '第三方施工流程' and 节点名称 = '持续跟踪'  group by 工单编号 ) N\r\n" +
                             "                        on M.工单编号 = N.工单编号 and M.操作时间 = N.操作时间 where M.移交方向 = '1') C on B.工单编号 = C.工单编号 where B.是否结束 = '0'\r\n" +
                             "                        and(A.是否删除 is NULL or A.是否删除 <> 1) and(A.事件状态 = '待处理'  or A.事件状态 = '处理中')\r\n";
                isMana = isMana + "                       union all select 事件编号 from 第三方施工事件表 where 上报时间 >= '" + changeTime + "' and  上报时间 <= '" + changeTime1 + "'\r\n";
                isMana = isMana + "                        ) T";
                if (value == "是")
                {
                    strSql = isMana;
                }
                else
                {
                    // '否', and any value other than '是', give the open events outside that union.
                    strSql = "select 事件编号 from 第三方施工事件表 where 事件编号 not in (" + isMana + ") and (事件状态 = '待处理'\r\n " +
                      "                       or 事件状态 = '处理中')";
                }
            }
            else if (type == "新增")
            {
                // '新增' gives non-deleted events reported strictly between startTime and endTime,
                // in any state.
                strSql = $"select 事件编号 from 第三方施工事件表 where 上报时间 < '" + endTime + "' and 上报时间 > '" + startTime + "' \r\n" +
                            "                            and (是否删除 is NULL or 是否删除 <> '1')";
            }
            return strSql;
        }

        #endregion

        /// <summary>
        /// Doubles single quotes so the text can sit inside a '...' literal, turning a'b into a''b.
        /// Null stays null, which string concatenation then adds as nothing.
        /// </summary>
        private static string EscapeSqlText(string text)
        {
            return text == null ? null : text.Replace("'", "''");
        }
    }
}
