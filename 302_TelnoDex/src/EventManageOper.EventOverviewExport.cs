/*
 * Turns stored event records into lists, state counts and exported Excel tables for the event
 * overview screens. Each query method gets its SQL from EventMethod, runs it through
 * Robot.DatabaseHelper.Instance and maps every row into an item by fixed column names. Along the
 * way it tidies coordinates and builds the summary text. The paging methods count all matching
 * rows first, then wrap the same SQL in a paged query. The export methods wrap the SQL in an outer
 * select so it can be sorted by output column names, drop every column outside a fixed list, and
 * hand the table to Robot.ExportOper.Export2Excel. The private helpers QuoteName and QuoteOrderBy
 * bracket the identifiers that are put into that SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using System.ServiceModel;
namespace TelnoDex
{
    public partial class EventManageOper
    {
       
       
        /// <summary>
        /// 根据业务/事件/外部案件号查询对应的事件
        /// </summary>
        /// <param name="businessType"></param>
        /// <param name="eventName"></param>
        /// <param name="outerCaseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemV2> GetEventOverviewForOuterCaseNo(string businessType, string eventName,
                                    string outerCaseNo, out string statusCode, out string errMsg)
        {
            // The list is created first so that an empty list, not null, goes back when the query
            // fails; callers must check statusCode rather than null.
            List<EventItemV2> eventList = new List<EventItemV2>();

            // Only businessType, eventName and outerCaseNo filter the query here. Every other
            // filter is passed empty, and the result is sorted by 更新时间 descending.
            string eventSQL = EventMethod.GetEventOverviewSqlForSonFlow("", "",
                    "", businessType, "",
                    eventName, "",
                    "", "",
                    "", "",
                    "", "更新时间",
                    -1, -1, "desc", outerCaseNo);
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(eventSQL, out errMsg);
            // A null table is the only failure checked here. The method then returns "0004" with
            // the empty list, and errMsg keeps whatever text ExecuteDataTable set.
            if (dt == null)
            {
                statusCode = "0004";
                return eventList;
            }

            // Each row becomes one item, read by the Chinese column names the generated SQL must
            // produce. A column missing from the result makes the row indexer throw, except 工单编号,
            // which is checked below.
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                EventItemV2 item = new EventItemV2();
                item.ID = CityServer.Lawer.DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(item.EventCode);//判断一个event对应的记录必须是唯一的才可以产生工单
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                // Leading and trailing commas are stripped from the report station, so ",站A,站B,"
                // becomes "站A,站B". The other overview methods keep this value untrimmed.
                item.ReportStation = dt.Rows[i]["上报站点"].ToString().Trim(',');
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                // Coordinates are trimmed of outer commas first, so "120.1,30.2," becomes
                // "120.1,30.2" before the check below.
                item.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                // A value containing "rings" is kept exactly as read. Any other value must split
                // into exactly two comma parts, or it is blanked: "120.1,30.2" is kept, while
                // "120.1" or "1,2,3" becomes "".
                if (!item.XY.Contains("rings"))
                {
                    if (!(item.XY.Split(',').Length == 2)) 
                    item.XY = "";
                }
                item.UpdateTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                item.RelateEvents = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["关联事件"]);
                item.RelateFields = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["关联字段集"]);
                // The summary labels come from the first element of this list, so the list must
                // hold at least one entry. Label number j is paired with result column "摘要" + j.
                List<string> summaryFields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");

                string[] Summary = summaryFields[0].Split(',');
                // Worked example: labels "地址,描述" with column values A and B give Summary "A,B,"
                // and SummaryDetail "地址：A&emsp;描述：B&emsp;". Every label needs a matching 摘要0, 摘要1,
                // … column.
                for (int j = 0; j < Summary.Length; j++)
                {
                    item.Summary = item.Summary + dt.Rows[i]["摘要" + j.ToString()].ToString() + ",";
                    item.SummaryDetail = item.SummaryDetail + Summary[j] + "：" + dt.Rows[i]["摘要" + j.ToString()].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(',');
                //去掉所有拼接的字符串中最后一个&
                int pos = item.SummaryDetail.Trim().LastIndexOf('&');
                if (pos >= 0)
                {
                    string strr = item.SummaryDetail.Trim().Substring(pos);
                    int len = strr.Length;
                    // The separator "&emsp;" is six characters long, so a tail of exactly six
                    // characters from the last '&' is that separator, and it is cut off. In the
                    // example, "地址：A&emsp;描述：B&emsp;" becomes "地址：A&emsp;描述：B". A trailing '&'
                    // that starts a tail of any other length is left in place.
                    if (len == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(pos).Trim();
                    }
                }

                //若具有“工单编号”则增加具体内容；若不具有“工单编号”则不增加，且不报错。
                if (dt.Columns.Contains("工单编号"))
                {
                    item.CaseNo = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["工单编号"]);
                }

                eventList.Add(item);
            }

            // Success is reported only after every row has been mapped; errMsg is cleared even if
            // the helper had set text.
            statusCode = "0000";
            errMsg = "";
            return eventList;
        }

        /// <summary>
        /// （EX）
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="sysType"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItem> GetEventOverviewDetailByEventCode(string userID, string station, string businessType, string eventState,
            string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation,
                            string sysType, string eventCode, out string statusCode, out string errMsg)
        {
            // The overview SQL is built with every filter, then narrowed to a single event code
            // when one is given. A blank eventCode returns every event the filters match.
            string sql = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState,
                            eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, "", 0, 0, "");

            // Single quotes in the code are doubled, so the value stays inside one SQL string
            // literal; for example, O'1 is written as 'O''1'.
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                sql = sql + " where mainTable.事件编号 = '" + eventCode.Replace("'", "''") + "'";
            }
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A non-empty errMsg counts as failure here, as does a null table. Unlike the
            // outer-case-number lookup, this method then returns null with "1004" and a fixed
            // message.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件详情失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<EventItem> eventList = new List<EventItem>();
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                EventItem item = new EventItem();
                item.ID = CityServer.Lawer.DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(item.EventCode);//判断一个event对应的记录必须是唯一的才可以产生工单
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                item.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                // The coordinate rule is the same two-part check, but with no exception for
                // "rings" values, so those are blanked here.
                if (!(item.XY.Split(',').Length == 2)) item.XY = "";
                item.UpdateTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                item.RelateEvents = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["关联事件"]);
                item.RelateFields = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["关联字段集"]);

                List<string> summaryFields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");

                // The summary pairing works as in the outer-case-number lookup: label j reads
                // column "摘要" + j.
                string[] Summary = summaryFields[0].Split(',');
                for (int j = 0; j < Summary.Length; j++)
                {
                    item.Summary = item.Summary + dt.Rows[i]["摘要" + j.ToString()].ToString() + ",";
                    item.SummaryDetail = item.SummaryDetail + Summary[j] + "：" + dt.Rows[i]["摘要" + j.ToString()].ToString() + "&emsp;";
                    
                }
                item.Summary = item.Summary.Trim(',');
                //去掉所有拼接的字符串中最后一个&
                int pos = item.SummaryDetail.Trim().LastIndexOf('&');
                if (pos >= 0)
                {
                    string strr = item.SummaryDetail.Trim().Substring(pos);
                    int len = strr.Length;
                    // Only a tail of exactly six characters, the length of "&emsp;", is removed.
                    if (len == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(pos).Trim();
                    }
                }

                eventList.Add(item);
            }

            // On success errMsg is reset to empty, because the earlier out assignment may hold
            // helper text.
            statusCode = "0000";
            errMsg = "";
            return eventList;
        }

        /// <summary>
        /// （EOL）
        /// 与以前的仅提取事件列表的查询区分开了，提取的更多，并且增加了分页
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sameStation"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItem> GetEventOutLeakWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string userID, string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string finishDateFrom, string finishDateTo,
            string auditingDateFrom, string auditingDateTo, string sameStation,
                            out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum is set first because every out parameter must be assigned before the early
            // failure return below.
            totalNum = 0;
            string sql = EventMethod.GetEventOutLeakSql(userID, station, businessType, eventState, eventName, eventInfo,
                                                        reportDepart, reporter, dateFrom, dateTo, finishDateFrom, finishDateTo, auditingDateFrom, auditingDateTo,
                                                        sameStation);
            // The count is taken on the unpaged SQL, so totalNum is the size of the whole filtered
            // set, not of the page returned. errMsg from this call is overwritten by the query
            // below.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            // Paging is applied only when the page size and page number are both positive and a
            // sort field is given. Otherwise the full result set is returned.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Worked example: pageSize 20 and pageNum 3 give startIndex 41 and endIndex 61, so
                // consecutive pages share boundary values 21, 41, 61 and so on. How those bounds
                // are applied is up to GetPagedQuerySql2.
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * (pageNum) + 1;
                // Only the exact text "desc" selects descending order; any other direction,
                // including "DESC", is passed as false.
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Failure returns null with "1004", and the fixed message replaces the helper's text.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<EventItem> eventList = new List<EventItem>();
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                EventItem item = new EventItem();
                item.ID = CityServer.Lawer.DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(item.EventCode);//判断一个event对应的记录必须是唯一的才可以产生工单
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                item.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                if (!(item.XY.Split(',').Length == 2))
                {
                    item.XY = "";
                }
                item.UpdateTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                // This list also carries the finish time (完工时间), so the leak SQL must return that
                // column.
                item.FinishTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["完工时间"]);
                item.RelateEvents = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["关联事件"]);
                item.RelateFields = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["关联字段集"]);

                List<string> summaryFields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");

                string[] Summary = summaryFields[0].Split(',');
                for (int j = 0; j < Summary.Length; j++)
                {
                    item.Summary = item.Summary + dt.Rows[i]["摘要" + j.ToString()].ToString() + ",";
                    item.SummaryDetail = item.SummaryDetail + Summary[j] + "：" + dt.Rows[i]["摘要" + j.ToString()].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(',');
                // Trailing "&emsp;" removal works the same way: from the last '&', a six-character
                // tail is cut.
                int pos = item.SummaryDetail.Trim().LastIndexOf('&');
                if (pos >= 0)
                {
                    string strr = item.SummaryDetail.Trim().Substring(pos);
                    int len = strr.Length;
                    if (len == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(pos).Trim();
                    }
                }
                eventList.Add(item);
            }

            statusCode = "0000";
            errMsg = "";
            return eventList;
        }

        /// <summary>
        /// 从表里面获取上报人，目前其他接口（如Business/Outlet/List）也有获取上报人，
        /// 但是方法不一样，获取的上报人人员也可能不一样
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetLeakEventReporterList(string userId, out string statusCode, out string errMsg)
        {
            // Success codes are set first and changed only in the empty-result branch.
            statusCode = "0000";
            errMsg = "";
            List<string> listReporterNames = new List<string>();

            // The user's station string drives the filter below; a null result is treated as an
            // empty string.
            string userStation = FlowMethod.GetUserStationByUserID(userId);

            // A row matches when the user's station string contains the row's 上报站点, the reverse of
            // the usual LIKE direction. For example, station "站A,站B" matches rows whose 上报站点 is
            // "站A". An empty 上报站点 gives the pattern "%%", which matches any user. group by makes
            // each reporter name appear once.
            string readReporterNamesSql = string.Format("select 上报人名称 from [dbo].[检漏维修事件表] where '{0}' like '%' + 上报站点 + '%' group by 上报人名称", (userStation ?? "").Replace("'", "''"));
            System.Data.DataTable dtReporterNames = Robot.DatabaseHelper.Instance.ExecuteDataTable(readReporterNamesSql);

            // No rows at all gives null with "3001"; callers get no list in that case.
            if (dtReporterNames == null || dtReporterNames.Rows.Count < 1)
            {
                statusCode = "3001";
                errMsg = "EX3001：无法获取到上报人名称";
                return null;
            }
            else
            {
                foreach (System.Data.DataRow dr in dtReporterNames.Rows)
                {
                    string reporterName = dr["上报人名称"].ToString();
                    // Blank names are skipped. If every name is blank, an empty list comes back
                    // with status "0000".
                    if (!string.IsNullOrWhiteSpace(reporterName))
                    {
                        listReporterNames.Add(reporterName);
                    }

                }
                return listReporterNames;
            }

        }

        /// <summary>
        /// （EN）
        /// 加入分页，与之前的区别是，不仅仅是事件总览列表之前的所有信息，之后没有流程的也可以分页
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="sysType"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItem> GetEventOverviewNoFlowWithPaging(int pageSize, int pageNum, string sortFields, string direction,
                        string userID, string station, string businessType, string eventState,
                        string eventName, string eventInfo, string reportDepart,
                        string reporter, string dateFrom, string dateTo, string sameStation,
                        string sysType, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;

            // The no-flow SQL takes the same filters as the overview, and the same string is used
            // for the count and the paged query.
            string sql = EventMethod.GetEventOverviewNoFlowSql(userID, sysType, station, businessType,
                                                        eventState, eventName, eventInfo,
                                                        reportDepart, reporter, dateFrom, dateTo, sameStation);
            // As in the leak list, the total comes from the unpaged SQL before any paging wrapper
            // is added.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            // The same paging rule applies: pageSize 10 and pageNum 1 give indexes 1 and 11, and
            // non-positive values or blank sortFields return every row.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * (pageNum) + 1;
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<EventItem> eventList = new List<EventItem>();
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                // Fewer fields are filled than in the overview lists: no related-case flag, no
                // handler info, no relations and no finish time, so those columns need not exist
                // in this SQL.
                EventItem item = new EventItem();
                item.ID = CityServer.Lawer.DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                item.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                // The coordinate check is the two-part rule with no "rings" exception.
                if (!(item.XY.Split(',').Length == 2))
                {
                    item.XY = "";
                }
                item.UpdateTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = CityServer.Lawer.DBTool.ToDateString(dt.Rows[i]["上报时间"]);

                List<string> summaryFields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");

                // The first summary entry's labels select the columns 摘要0 to 摘要(n-1).
                string[] Summary = summaryFields[0].Split(',');
                for (int j = 0; j < Summary.Length; j++)
                {
                    item.Summary = item.Summary + dt.Rows[i]["摘要" + j.ToString()].ToString() + ",";
                    item.SummaryDetail = item.SummaryDetail + Summary[j] + "：" + dt.Rows[i]["摘要" + j.ToString()].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(',');

                int pos = item.SummaryDetail.Trim().LastIndexOf('&');
                if (pos >= 0)
                {
                    string strr = item.SummaryDetail.Trim().Substring(pos);
                    int len = strr.Length;
                    // A six-character tail from the last '&' is the trailing "&emsp;" and is
                    // removed.
                    if (len == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(pos).Trim();
                    }
                }
                eventList.Add(item);
            }

            statusCode = "0000";
            errMsg = "";
            return eventList;
        }

        /// <summary>
        /// （EOS）
        /// 获得每一种事件状态下的数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetEventOverviewStateNum(string userID, string sysType, string station,
                            string businessType, string eventState,
                            string eventName, string eventInfo, string reportDepart,
                            string reporter, string dateFrom, string dateTo, string sameStation, out string statusCode, out string errMsg)
        {
            // The status stays "0000" unless the count lookup comes back empty.
            statusCode = "0000";
            errMsg = "";

            // The main overview SQL is built with the same filters as the list, so the state
            // counts cover the same events.
            string sql = EventMethod.GetEventOverviewSqlMain(userID, sysType, station, businessType,
                eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, sameStation);

            // Grouping and counting happen in GetStateNumBySql; eventState is passed on as well as
            // being part of the filter.
            List<EventItemState> list = EventMethod.GetStateNumBySql(sql, eventState);
            // A null list and an empty list are treated the same: null with "1004".
            if (list == null || list.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }


            return list;
        }


        public List<EventItemState> GetEventEditOverviewStateNum(List<FilerParam> filerList, string userID, string sysType, string station,
                            string businessType, string eventState,
                            string eventName, string eventInfo, string reportDepart,
                            string reporter, string dateFrom, string dateTo, string sameStation, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The same as the state counts above, except that the list of filters is also handed
            // to the SQL builder.
            string sql = EventMethod.GetEventEditOverviewSqlMain(filerList, userID, sysType, station, businessType,
                eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, sameStation);

            List<EventItemState> list = EventMethod.GetStateNumBySql(sql, eventState);
            if (list == null || list.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }


            return list;
        }


        /// <summary>
        /// （EON）
        /// 获得每一种事件状态下的数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetEventOverviewNoFlowStateNum(string userID, string sysType, string station,
                            string businessType, string eventState,
                            string eventName, string eventInfo, string reportDepart,
                            string reporter, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // sameStation is always passed empty here, and this overload has no sameStation
            // parameter. The counting uses GetStateNumBySql3 instead of GetStateNumBySql.
            string sql = EventMethod.GetEventOverviewNoFlowSql(userID, sysType, station, businessType, eventState,
                            eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, "");

            // An empty or null result is reported as "1004" with a null list, like the other count
            // methods.
            List<EventItemState> list = EventMethod.GetStateNumBySql3(sql, eventState);
            if (list == null || list.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }

            return list;
        }

        /// <summary>
        /// （EOS2）
        /// 返回每种状态对应数量的集合
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetEventOutLeakStateNum(string userID, string station, string businessType, string eventState,
            string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo,
            string finishDateFrom, string finishDateTo, string auditingDateFrom, string auditingDateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //获取查询的sql
            string sql = EventMethod.GetEventOutLeakSql(userID, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom,
                dateTo, finishDateFrom, finishDateTo, auditingDateFrom, auditingDateTo, "");
            // The leak SQL is passed with an empty sameStation and counted through
            // GetStateNumBySql2.
            List<EventItemState> list = EventMethod.GetStateNumBySql2(sql, eventState);
            if (list == null || list.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }

            return list;
        }

        /// <summary>
        /// （EOE）
        /// 导出事件总览信息
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>返回excel的地址，在服务器上</returns>
        public string ExportEventOverviewInfo(string sortFields, string direction,
                                            string userID, string sysType, string station,
                                            string businessType, string eventState,
                                            string eventName, string eventInfo, string reportDepart,
                                            string reporter, string dateFrom, string dateTo,
                                            string sameStation, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The overview SQL is built with no paging arguments, so the export covers every
            // matching event.
            string sqlMain = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState,
                            eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, "", 0, 0, "");            //此sql中包含“工单信息”
            // Any direction other than exactly "desc" becomes "asc", so only those two words reach
            // the SQL.
            direction = (direction == "desc" ? "desc" : "asc");
            // Wrapping the query as the derived table temp lets the order by below use the output
            // column names of the inner select.
            sqlMain = "select * from (" + sqlMain + ") temp";

            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                // Worked example: sortFields "更新时间" with direction "desc" appends " order by
                // [更新时间] desc".
                sqlMain = sqlMain + " order by " + QuoteOrderBy(sortFields) + " " + direction;
            }
            //导出字段取自sql，当外部系统有调整时可能要增加内容。
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlMain, out errMsg);
            // Only a null table is treated as failure here; errMsg keeps the helper's text and the
            // status becomes "1004".
            if (dt == null)
            {
                statusCode = "1004";
                return null;
            }

            // 事件状态 is moved to the position of 事件状态2. Both columns must be in the result, or the
            // name lookup returns null and this line throws.
            dt.Columns["事件状态"].SetOrdinal(dt.Columns["事件状态2"].Ordinal);

            //导出到excel的时候和事件列表一样，需要将摘要的拼接前的值从dt中去掉
            EventBoxRemoveSummary(dt);

            //需求要求导出的字段列表（是顺序的，之前的导出带有一些整体顺序没有要求的隐藏列）
            string[] exportColNamesDead = { "序号", "事件类型", "事件编号", "上报站点", "处理站点", "事件状态",
                                          "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要", "处理人信息" };
            string[] exportColNamesDeadUpdate = { "序号", "事件类型", "事件编号", "上报站点", "处理站点", "工单号", "事件状态",
                                          "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要", "处理人信息" };
            //按配置决定是否导出工单号
            if (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("调度箱导出工单号") == "1")
            {
                // When the data dictionary value is exactly "1", the list that also keeps 工单号 is
                // used.
                exportColNamesDead = exportColNamesDeadUpdate;

            }
            //逐列检查表格，有要求之后不在要求列表中的则删掉
            for (int i = dt.Columns.Count - 1; i >= 0; i--)
            {
                // The loop runs from the last column down, so RemoveAt never shifts a column that
                // has not been checked yet. Columns are only removed, never reordered, so the kept
                // columns stay in query order.
                if (!exportColNamesDead.Contains(dt.Columns[i].ToString()))
                {
                    dt.Columns.RemoveAt(i);
                }
            }
            //由于临时列表的原因，对表列做修改（不知道临时列表为什么是这种顺序）
            dt.Columns["处理人信息"].SetOrdinal(dt.Columns["事件摘要"].Ordinal);

            // 处理人信息 has just been moved to the ordinal of 事件摘要, so both columns must survive the
            // filter above. The export result and its status values go straight back to the
            // caller.
            return Robot.ExportOper.Export2Excel(dt, "事件总览列表", out statusCode, out errMsg);

        }

        /// <summary>
        ///  (ECE)
        /// 导出选中的事件的数据（之前的导出转到了从数据库获取后导出的方式，为了实现导出选定事件）
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="ChoiceEvent"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportChoiceEvent(string sortFields, string direction,
                                            string userID, string sysType, string station,
                                            string businessType, string eventState,
                                            string eventName, string eventInfo, string reportDepart,
                                            string reporter, string dateFrom, string dateTo,
                                            string sameStation, string ChoiceEvent, out string statusCode, out string errMsg)
        {
            // Success codes are set first; they are replaced on query failure or by Export2Excel.
            statusCode = "0000";
            errMsg = "";

            //获取导出列表的sql，其中包括工单信息
            string sqlMain = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState,
                            eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, "", 0, 0, "");
            // The direction is normalised to "desc" or "asc" before it is put into the SQL.
            direction = (direction == "desc" ? "desc" : "asc");
            sqlMain = "select * from (" + sqlMain + ") temp";

            //ChoiceEvent是选中事件编号的集合
            sqlMain += " where 1=1";
            // The constant condition "where 1=1" lets the event filter always start with "and".
            // When ChoiceEvent is blank, no filter is added and every matching event is exported.
            if (!string.IsNullOrWhiteSpace(ChoiceEvent))
            {
                // ChoiceEvent is a comma-separated list of event codes.
                string[] choiceCodes = ChoiceEvent.Split(',');
                for (int k = 0; k < choiceCodes.Length; k++)
                {
                    // Worked example: " E1,'E2'" becomes 'E1' and 'E2'. Spaces and outer quotes
                    // are stripped, then inner quotes are doubled before each code is wrapped in
                    // quotes.
                    choiceCodes[k] = "'" + choiceCodes[k].Trim().Trim('\'').Replace("'", "''") + "'";
                }
                // The codes are matched exactly through an in list on the outer query's 事件编号
                // column.
                sqlMain += " and 事件编号 in (" + string.Join(",", choiceCodes) + ")";
            }
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                // The order by comes after the where clause, and its field names are bracketed by
                // QuoteOrderBy.
                sqlMain = sqlMain + " order by " + QuoteOrderBy(sortFields) + " " + direction;
            }
            //导出字段取自sql，当外部系统有调整时可能要增加内容。
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlMain, out errMsg);
            if (dt == null)
            {
                statusCode = "1004";
                return null;
            }

            // As in the full export, both 事件状态 and 事件状态2 must exist for this move to work.
            dt.Columns["事件状态"].SetOrdinal(dt.Columns["事件状态2"].Ordinal);

            //导出到excel的时候和事件列表一样，需要将摘要的拼接前的值从dt中去掉
            EventBoxRemoveSummary(dt);

            //需求要求导出的字段列表（是顺序的，之前的导出带有一些整体顺序没有要求的隐藏列）
            string[] exportColNamesDead = { "序号", "事件类型", "事件编号", "上报站点", "处理站点", "事件状态",
                                          "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要", "处理人信息" };
            string[] exportColNamesDeadUpdate = { "序号", "事件类型", "事件编号", "上报站点", "处理站点", "工单号", "事件状态",
                                          "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要", "处理人信息" };
            //按配置决定是否导出工单号
            if (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("调度箱导出工单号") == "1")
            {
                // The 工单号 column is kept only when the dictionary entry equals "1".
                exportColNamesDead = exportColNamesDeadUpdate;

            }
            //逐列检查表格，不在要求列表中的则删掉
            for (int i = dt.Columns.Count - 1; i >= 0; i--)
            {
                // The filter runs backwards through the columns so that removals do not skip any.
                if (!exportColNamesDead.Contains(dt.Columns[i].ToString()))
                {
                    dt.Columns.RemoveAt(i);
                }
            }
            //由于临时列表的原因，对表列做修改（不知道临时列表为什么是这种顺序）
            dt.Columns["处理人信息"].SetOrdinal(dt.Columns["事件摘要"].Ordinal);

            // The table goes out under the same sheet title as the full overview export.
            return Robot.ExportOper.Export2Excel(dt, "事件总览列表", out statusCode, out errMsg);

        }
        /// <summary>
        /// （ENE）
        /// 导出事件编辑总览信息
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>返回excel的地址，在服务器上</returns>
        public string ExportEventEditOverviewInfo(int pageSize, int pageNum, string sortFields, string direction,
                                    string userID, string station, string businessType, string eventState,
                                    string eventName, string eventInfo, string reportDepart,
                                    string reporter, string dateFrom, string dateTo, string sameStation, string sysType, System.Collections.Generic.List<FilerParam> filers,
                                    string ChoiceEvent, out string statusCode, out string errMsg)
        {
            // The status values are overwritten by the list query and then by the export.
            statusCode = "0000";
            errMsg = "";

            // totalNum is needed only to satisfy the out parameter; the export does not use it.
            int totalNum = 0;

            List<EventEditableItem> eventEditOverview = new List<EventEditableItem>();
            List<EventEditableItem> eventEditOverviewChoice = new List<EventEditableItem>();
            // The paging and sort arguments are passed through, so the rows exported are exactly
            // those this list call returns.
            eventEditOverview = GetEventEditOverviewWithPaging(pageSize, pageNum, sortFields, direction, userID, station,
                                                               businessType, eventState, eventName, eventInfo,
                                                               reportDepart, reporter, dateFrom, dateTo, sameStation, sysType,
                        filers, out totalNum, out statusCode, out errMsg);
            //去掉ChioceEvent之后的列表
            if (!string.IsNullOrEmpty(ChoiceEvent))
            {
                // When no event codes are given, this block is skipped and eventEditOverviewChoice
                // stays empty.
                for (int i = 0; i < eventEditOverview.Count; i++)
                {
                    // An item is kept when its code appears anywhere in the ChoiceEvent string,
                    // tested as plain text with no splitting. For example, "E10,E11" keeps items
                    // coded E10 and E11, and also an item coded E1.
                    if (ChoiceEvent.IndexOf(eventEditOverview[i].EventCode) > -1)
                    {
                        eventEditOverviewChoice.Add(eventEditOverview[i]);
                    }
                }
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("序号");
            List<EventEditableItem> temp;
            // If no item matched, the full list is exported, so a ChoiceEvent that matches nothing
            // exports every row.
            if (eventEditOverviewChoice.Count > 0) temp = eventEditOverviewChoice; else temp = eventEditOverview;
            if (temp.Count > 0)
            {
                // The columns come from the first item's field names, placed after the leading 序号
                // column. Every later item must use only these names, and a repeated field name
                // would fail when the column is added.
                for (int i = 0; i < temp[0].WebRow.Count; i++)
                {
                    dt.Columns.Add(temp[0].WebRow[i].FieldName);
                }
            }
            // With an empty list the table has only 序号 and no rows, and it is still exported.
            for (int i = 0; i < temp.Count; i++)
            {
                System.Data.DataRow dr = dt.NewRow();
                // Row numbers count from 1 in the order of the list.
                dr["序号"] = (i + 1).ToString();
                for (int j = 0; j < temp[i].WebRow.Count; j++)
                {
                    // Values are set by field name, so each item's fields line up with the column
                    // headers whatever order they come in.
                    dr[temp[i].WebRow[j].FieldName] = temp[i].WebRow[j].FieldValue;
                }
                dt.Rows.Add(dr);
            }

            // The sheet title is the same one the other overview exports use.
            return Robot.ExportOper.Export2Excel(dt, "事件总览列表", out statusCode, out errMsg);

        }

        /// <summary>
        ///  (EOE2)
        /// 导出事件总览信息
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>返回excel的地址，在服务器上</returns>
        public string ExportEventOverviewNoFlowInfo(string sortFields, string direction,
                                            string userID, string sysType, string station,
                                            string businessType, string eventState,
                                            string eventName, string eventInfo, string reportDepart,
                                            string reporter, string dateFrom, string dateTo,
                                            string sameStation, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The no-flow SQL is exported in full, with no paging, using every filter including
            // sameStation.
            string sql = EventMethod.GetEventOverviewNoFlowSql(userID, sysType, station, businessType, eventState,
                            eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation);
            // Any direction other than "desc" is treated as ascending.
            direction = (direction == "desc" ? "desc" : "asc");
            // The outer select makes the output column names sortable.
            sql = "select * from (" + sql + ") temp";

            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                sql = sql + " order by " + QuoteOrderBy(sortFields) + " " + direction;
            }

            //和原来的事件总览查询相比，去掉了一些辅助字段
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Only a null table stops the export; the status becomes "1004" and errMsg keeps the
            // helper's text.
            if (dt == null)
            {
                statusCode = "1004";
                return null;
            }

            // The state column is moved to the position of 事件状态2, so the no-flow SQL must return
            // both.
            dt.Columns["事件状态"].SetOrdinal(dt.Columns["事件状态2"].Ordinal);

            //导出到excel的时候和事件列表一样，需要将摘要的拼接前的值从dt中去掉
            EventBoxRemoveSummary(dt);

            //需求要求导出的字段列表（是顺序的，之前的导出带有一些整体顺序没有要求的隐藏列）
            string[] exportColNames = { "序号", "事件类型", "事件编号", "上报站点", "处理站点", "事件状态",
                                          "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要" };
            //逐列检查表格，不在要求列表中的则删掉
            for (int i = dt.Columns.Count - 1; i >= 0; i--)
            {
                // This list has no 处理人信息 or 工单号. Walking the columns backwards keeps the indexes
                // valid while columns are removed.
                if (!exportColNames.Contains(dt.Columns[i].ToString()))
                {
                    dt.Columns.RemoveAt(i);
                }
            }


            // Unlike the flow exports, no final reordering is done here.
            return Robot.ExportOper.Export2Excel(dt, "事件总览列表", out statusCode, out errMsg);

        }

        /// <summary>
        /// (ECE)
        /// 获取事件编号
        /// </summary>
        /// <param name="eventMainTable"></param>
        /// <param name="eventID"></param>
        /// <returns></returns>
        public string GetEventCode(string eventMainTable, string eventID)
        {
            // The table name is bracketed by QuoteName and quotes in the ID are doubled. For
            // example, table "dbo.事件表" with ID "5" gives "select 事件编号 from [dbo].[事件表] where ID =
            // '5'".
            string sql = string.Format("select 事件编号 from {0} where ID = '{1}'", QuoteName(eventMainTable), (eventID ?? "").Replace("'", "''"));
            // The first column of the first row is converted through DBTool.ToString.
            string eventCode = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
            return eventCode;
        }

        /// <summary>
        /// Brackets each dot-separated part of a name. For example, " dbo . [事件表] " becomes
        /// "[dbo].[事件表]" and "a]b" becomes "[a]]b]". A null or empty name gives "[]".
        /// </summary>
        private static string QuoteName(string name)
        {
            // Splitting on '.' keeps a schema prefix as its own bracketed part. A dot inside an
            // already bracketed name is still treated as a separator.
            string[] parts = (name ?? "").Trim().Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                // One outer '[' and one outer ']' are stripped before quoting, so names that
                // already carry brackets are not wrapped twice. Any ']' that remains is doubled so
                // it stays inside the brackets.
                parts[i] = "[" + parts[i].Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Brackets every field of a comma-separated sort list and keeps a trailing asc or desc for
        /// each field. sortFields must not be null; callers check for blank text before calling.
        /// </summary>
        private static string QuoteOrderBy(string sortFields)
        {
            // Each comma-separated entry is handled on its own, so "更新时间 DESC, ID" is processed as
            // "更新时间 DESC" and "ID".
            string[] fields = sortFields.Split(',');
            for (int i = 0; i < fields.Length; i++)
            {
                string field = fields[i].Trim();
                string order = "";
                // Only the last space is looked at, and a space at position 0 is ignored, so the
                // field part is never empty.
                int sp = field.LastIndexOf(' ');
                if (sp > 0)
                {
                    string tail = field.Substring(sp + 1);
                    // The suffix is matched case-insensitively and written in lower case. Any
                    // other last word stays part of the name, so "事件 名称" becomes "[事件 名称]".
                    if (tail.Equals("asc", StringComparison.OrdinalIgnoreCase) || tail.Equals("desc", StringComparison.OrdinalIgnoreCase))
                    {
                        order = " " + tail.ToLowerInvariant();
                        field = field.Substring(0, sp);
                    }
                }
                // Worked example: "更新时间 DESC" gives "[更新时间] desc", and "ID" gives "[ID]".
                fields[i] = QuoteName(field) + order;
            }
            // The joined result is "[更新时间] desc,[ID]". The callers then append their own
            // direction, which applies only to the last field.
            return string.Join(",", fields);
        }
    }
}
