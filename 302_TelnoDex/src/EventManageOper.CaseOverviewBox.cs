/*
 * Builds the case-overview, copy-to, overdue and followed-case lists, each as one page of results.
 * Each method gets filter SQL from an EventMethod builder and counts the matching rows. It then
 * optionally wraps the SQL for paging, runs it into a DataTable and maps every row into a result
 * object. While mapping, it caches summary field names per event name, fetches delay applications
 * in one batch and queries overtime and read time for each row. Every method sets the three out
 * values and returns null when the data query fails.
 */
using System;
using System.Collections.Generic;
using Robot;
using System.Threading;
using CityServer.Lawer;
using Newtonsoft.Json;
using System.Linq;
using System.Data;
using System.Xml.Linq;

namespace TelnoDex
{
    public partial class EventManageOper
    {
        /// <summary>
        /// Fills one page of CaseItem for the overview box. The total count and the page query run
        /// on two threads that share one CaseThreadMethod instance. When the SQL builder returns
        /// nothing, the result is an empty list with totalNum 0 and statusCode "0000". A failed
        /// data query returns null with statusCode "1004".
        /// </summary>
        public List<CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // These defaults are what the caller sees on the early empty-SQL return, so that path
            // reports success with a zero total.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItem> CaseList = new List<CaseItem>();

            // Unlike the other builders here, this one also takes userId and the report-date
            // range. An empty string from it stops the call before any database work.
            string sql = EventMethod.GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo);
            if (string.IsNullOrEmpty(sql))
            {
                return CaseList;
            }
            CaseThreadMethod cm = new CaseThreadMethod();
            // sqlCount takes the unpaged query so the total covers every matching row, not just
            // the current page.
            cm.sqlCount = sql;
            // Paging applies only when pageSize and pageIndex are both positive and a sort field
            // is given. Otherwise the whole result set is loaded into the DataTable.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Both bounds are 1-based: pageSize 20 and pageIndex 3 give start 41 and end 61.
                // Whether end is inclusive depends on GetPagedQuerySql2.
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            // sqlDt must be set after paging, because both threads read their SQL from cm once
            // they start.
            cm.sqlDt = sql;

            // The count and the page query run at the same time. Both Joins must finish before
            // cm.count or cm.dt is read, or the fields may still hold their defaults.
            Thread t1 = new Thread(cm.GetRecordCount);
            t1.Start(cm);
            Thread t2 = new Thread(cm.GetDataTable);
            t2.Start(cm);
            t1.Join();
            t2.Join();
            totalNum = cm.count;
            System.Data.DataTable dt = cm.dt;

            // Failure gives null rather than an empty list, so callers can tell "query failed"
            // from "no matches".
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Case numbers from the whole page go to ApplyDelayQuery in one call, which avoids one
            // delay query per row. The matching happens per row further down.
            List<string> addInCaseNoList = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            List<DelayInfo> res = EventMethod.ApplyDelayQuery(addInCaseNoList);
            // The cache is keyed by event name only. Rows with the same EventName but a different
            // BusinessType reuse the field names fetched for the first such row.
            Dictionary<string, List<string>> fieldNameDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow row = dt.Rows[i];

                CaseItem caseInfo = new CaseItem();
                caseInfo.CaseNo = DBTool.ToString(row["工单编号"]);
                caseInfo.EventCode = DBTool.ToString(row["事件编号"]);
                caseInfo.EventName = DBTool.ToString(row["事件名称"]);
                caseInfo.IsOver = DBTool.ToString(row["是否结束"]);
                caseInfo.EventState = DBTool.ToString(row["事件状态"]);
                caseInfo.Station = DBTool.ToString(row["处理站点"]);
                caseInfo.ReportTime = DBTool.ToDateString(row["上报时间"]);
                caseInfo.ReporterName = DBTool.ToString(row["上报人名称"]);
                caseInfo.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                caseInfo.XY = DBTool.ToString(row["坐标位置"]);
                caseInfo.StepID = DBTool.ToString(row["ID0"]);
                caseInfo.FlowName = DBTool.ToString(row["流程名称"]);
                caseInfo.FlowID = DBTool.ToString(row["流程ID"]);
                caseInfo.ActiveID = DBTool.ToString(row["活动ID"]);
                // The 关注 column is read only when a userId is supplied. With a blank userId, IsFav
                // keeps the default from CaseItem.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    caseInfo.IsFav = DBTool.ToInt(row["关注"]);
                }
                caseInfo.NextNodeID = "0";
                caseInfo.ActiveName = DBTool.ToString(row["节点名称"]);
                caseInfo.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                caseInfo.UnderTakeMan = DBTool.ToString(row["承办人"]);
                caseInfo.Direction = DBTool.ToString(row["移交方向"]);
                caseInfo.Opinion = DBTool.ToString(row["承办意见"]);
                caseInfo.BusinessType = DBTool.ToString(row["业务类型"]);
                caseInfo.caseState = DBTool.ToString(row["工单当前状态"]);
                List<string> list = new List<string>();
                // The first row with a given event name calls GetSummaryFieldName; later rows with
                // that name read the cached list.
                if (!fieldNameDict.ContainsKey(caseInfo.EventName))
                {
                    list = EventMethod.GetSummaryFieldName(caseInfo.BusinessType, caseInfo.EventName,"");
                    fieldNameDict.Add(caseInfo.EventName, list);
                }
                else
                {
                    list = fieldNameDict[caseInfo.EventName];
                }
                // The first list entry is a comma-separated list of field names. Position j maps
                // to column "摘要"+j, so every index up to the name count must exist as a column, or
                // the DataRow indexer throws.
                string[] fieldName = list[0].Split(',');
                for (int j = 0; j < fieldName.Length; j++)
                {
                    string fieldValue = dt.Rows[i]["摘要" + j].ToString();
                    // A blank summary value adds nothing to either Summary or SummaryDetail, so
                    // its field name is dropped too.
                    if (string.IsNullOrWhiteSpace(fieldValue))
                    {
                        continue;
                    }
                    // With values "A" and "B", Summary becomes "A — B — ". With field names
                    // "地址,类型" and values "X", "Y", SummaryDetail becomes "地址：X&emsp;类型：Y&emsp;".
                    caseInfo.Summary = caseInfo.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";
                    caseInfo.SummaryDetail = caseInfo.SummaryDetail + fieldName[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                // "&emsp;" is six characters. If the trimmed text ends with exactly that entity
                // after its last '&', the trailing separator is cut, so "地址：X&emsp;类型：Y&emsp;"
                // becomes "地址：X&emsp;类型：Y".
                int strIndex = caseInfo.SummaryDetail.Trim().LastIndexOf('&');
                if (strIndex >= 0)
                {
                    if (caseInfo.SummaryDetail.Trim().Substring(strIndex).Length == 6)
                    {
                        caseInfo.SummaryDetail = caseInfo.SummaryDetail.Remove(strIndex).Trim();
                    }
                }
                // The trailing dash is removed only when it is the last character after trimming.
                // "A — B — " trims to "A — B —", so it is cut at the last dash and trimmed again
                // to "A — B".
                strIndex = caseInfo.Summary.Trim().LastIndexOf('—');
                if (strIndex >= 0)
                {
                    if (caseInfo.Summary.Trim().Substring(strIndex).Length == 1)
                    {
                        caseInfo.Summary = caseInfo.Summary.Remove(strIndex).Trim();
                    }
                }
                caseInfo.DoingPage = DBTool.ToString(row["办理页面"]);
                caseInfo.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                caseInfo.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                caseInfo.OperType = DBTool.ToString(row["操作类型"]);
                // OverTimeQuery is called once per row, and its result must hold at least two
                // entries. The first becomes IsOverTime and the second OverTimeInfo.
                List<string> StepTimeInfoList = EventMethod.OverTimeQuery(caseInfo.CaseNo, caseInfo.ActiveName);
                caseInfo.IsOverTime = StepTimeInfoList[0];
                caseInfo.OverTimeInfo = StepTimeInfoList[1];

                // This picks this case's entries from the batched delay result. IsApplyDelay is
                // "1" when any are found and "0" otherwise.
                caseInfo.delayInfo = res.Where(d => d.caseNo == caseInfo.CaseNo).ToList();
                caseInfo.IsApplyDelay = caseInfo.delayInfo.Count > 0 ? "1" : "0";
                // Read time is looked up per row with an empty third argument, which adds one more
                // query for each case on the page.
                caseInfo.ReadCaseTime = GetReadCaseTime(caseInfo.CaseNo, caseInfo.ActiveName, "");

                caseInfo.BusinessCode = DBTool.ToString(row["业务编码"]);
                caseInfo.EventMainTable = DBTool.ToString(row["事件主表"]);
                caseInfo.FieldGroup = DBTool.ToString(row["字段集"]);
                caseInfo.SummaryField = DBTool.ToString(row["摘要字段"]);
                caseInfo.EventPurview = DBTool.ToString(row["事件权限"]);
                caseInfo.IsCreate = DBTool.ToString(row["是否发起"]);
                caseInfo.IsReport = DBTool.ToString(row["是否上报"]);

                CaseList.Add(caseInfo);
            }

            // When the page is empty, this returns an empty list rather than null, with the count
            // still taken from the count thread.
            return CaseList;
        }
        
        /// <summary>
        /// Builds the copy-to overview the same way as the case overview, but counts and queries
        /// one after the other on the calling thread. The builder output is not checked for
        /// emptiness. Each item also carries the copy-to people from the 名称 column.
        /// </summary>
        public List<CopyGiveInfo> GetCopyGiveOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CopyGiveInfo> CaseList = new List<CopyGiveInfo>();

            string caseNoDistinctCondition = "";
   
             string sql = EventMethod.GetCopyGiveOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId);

            // The count runs on the unpaged SQL first. Its errMsg is replaced by the data query's
            // message below, so the failure check only looks at the data query.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same 1-based paging as above: pageSize 10 and pageIndex 2 give start 11 and end
                // 21.
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Returns null with "1004" and the database message prefixed, matching the other
            // methods so callers can use one error path.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Delay applications for all copy-to rows on this page are fetched in one batch and
            // filtered per case below.
            List<string> addInCaseNoList = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            List<DelayInfo> res = EventMethod.ApplyDelayQuery(addInCaseNoList);
            Dictionary<string, List<string>> fieldNameDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];

                CopyGiveInfo caseInfo = new CopyGiveInfo();
                caseInfo.CaseNo = DBTool.ToString(row["工单编号"]);
                caseInfo.EventCode = DBTool.ToString(row["事件编号"]);
                caseInfo.EventName = DBTool.ToString(row["事件名称"]);
                caseInfo.IsOver = DBTool.ToString(row["是否结束"]);
                caseInfo.EventState = DBTool.ToString(row["事件状态"]);
                caseInfo.Station = DBTool.ToString(row["处理站点"]);
                caseInfo.ReportTime = DBTool.ToDateString(row["上报时间"]);
                caseInfo.ReporterName = DBTool.ToString(row["上报人名称"]);
                caseInfo.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                caseInfo.XY = DBTool.ToString(row["坐标位置"]);
                caseInfo.StepID = DBTool.ToString(row["ID0"]);
                caseInfo.FlowName = DBTool.ToString(row["流程名称"]);
                caseInfo.FlowID = DBTool.ToString(row["流程ID"]);
                caseInfo.ActiveID = DBTool.ToString(row["活动ID"]);
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    caseInfo.IsFav = DBTool.ToInt(row["关注"]);
                }
                caseInfo.NextNodeID = "0";
                caseInfo.ActiveName = DBTool.ToString(row["节点名称"]);
                caseInfo.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                caseInfo.UnderTakeMan = DBTool.ToString(row["承办人"]);
                caseInfo.Direction = DBTool.ToString(row["移交方向"]);
                caseInfo.Opinion = DBTool.ToString(row["承办意见"]);
                caseInfo.BusinessType = DBTool.ToString(row["业务类型"]);
                // copyGivePeople is the only field this method reads that CaseItem mappings here
                // do not. The SQL builder must therefore project a 名称 column.
                caseInfo.copyGivePeople = DBTool.ToString(row["名称"]);
                List<string> list = new List<string>();
                if (!fieldNameDict.ContainsKey(caseInfo.EventName))
                {
                    list = EventMethod.GetSummaryFieldName(caseInfo.BusinessType, caseInfo.EventName,"");
                    fieldNameDict.Add(caseInfo.EventName, list);
                }
                else
                {
                    list = fieldNameDict[caseInfo.EventName];
                }
                // The same 摘要0..摘要n column contract holds here. The field names come from the
                // cache keyed by EventName.
                string[] fieldName = list[0].Split(',');
                for (int j = 0; j < fieldName.Length; j++)
                {
                    string fieldValue = dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(fieldValue))
                    {
                        continue;
                    }
                    caseInfo.Summary = caseInfo.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";

                    caseInfo.SummaryDetail = caseInfo.SummaryDetail + fieldName[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                int strIndex = caseInfo.SummaryDetail.Trim().LastIndexOf('&');
                if (strIndex >= 0)
                {
                    if (caseInfo.SummaryDetail.Trim().Substring(strIndex).Length == 6)
                    {
                        caseInfo.SummaryDetail = caseInfo.SummaryDetail.Remove(strIndex).Trim();
                    }
                }
                strIndex = caseInfo.Summary.Trim().LastIndexOf('—');
                if (strIndex >= 0)
                {
                    if (caseInfo.Summary.Trim().Substring(strIndex).Length == 1)
                    {
                        caseInfo.Summary = caseInfo.Summary.Remove(strIndex).Trim();
                    }
                }
                caseInfo.DoingPage = DBTool.ToString(row["办理页面"]);
                caseInfo.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                caseInfo.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                caseInfo.OperType = DBTool.ToString(row["操作类型"]);
                // Overtime status is queried per row against the row's current node name (节点名称).
                List<string> StepTimeInfoList = EventMethod.OverTimeQuery(caseInfo.CaseNo, caseInfo.ActiveName);
                caseInfo.IsOverTime = StepTimeInfoList[0];
                caseInfo.OverTimeInfo = StepTimeInfoList[1];


                caseInfo.delayInfo = res.Where(d => d.caseNo == caseInfo.CaseNo).ToList();
                caseInfo.IsApplyDelay = caseInfo.delayInfo.Count > 0 ? "1" : "0";
                // ReadCaseTime uses the same per-row lookup as the case overview.
                caseInfo.ReadCaseTime = GetReadCaseTime(caseInfo.CaseNo, caseInfo.ActiveName, "");

                caseInfo.BusinessCode = DBTool.ToString(row["业务编码"]);
                caseInfo.EventMainTable = DBTool.ToString(row["事件主表"]);
                caseInfo.FieldGroup = DBTool.ToString(row["字段集"]);
                caseInfo.SummaryField = DBTool.ToString(row["摘要字段"]);
                caseInfo.EventPurview = DBTool.ToString(row["事件权限"]);
                caseInfo.IsCreate = DBTool.ToString(row["是否发起"]);
                caseInfo.IsReport = DBTool.ToString(row["是否上报"]);

                CaseList.Add(caseInfo);
            }

            // An empty page returns an empty list, while a query failure returned null earlier.
            return CaseList;
        }



        /// <summary>
        /// Lists overdue cases as CaseItem using the overdue SQL builder. It takes an extra
        /// stationName that is passed to the builder along with station. The row mapping, summary
        /// building, delay batch and overtime lookups match the overview method.
        /// </summary>
        public List<CaseItem> GetCaseOverdueBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string stationName, string eventType, string businessType, string operType,string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItem> CaseList = new List<CaseItem>();
            
            // No empty-SQL check exists here, so an empty builder result goes straight to the
            // count and data queries.
            string sql = EventMethod.GetCaseOverdueBoxSqlV2(sysType, stationName,eventType, businessType, operType,station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId);

            // The total comes from the unpaged overdue SQL, so it counts all overdue matches, not
            // just this page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            // The data query overwrites errMsg, so only its outcome decides the failure branch.
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // Case numbers from the page are sent to ApplyDelayQuery in a single call.
            List<string> addInCaseNoList = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            List<DelayInfo> res = EventMethod.ApplyDelayQuery(addInCaseNoList);
            Dictionary<string, List<string>> fieldNameDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow row = dt.Rows[i];

                CaseItem caseInfo = new CaseItem();
                caseInfo.CaseNo = DBTool.ToString(row["工单编号"]);
                caseInfo.EventCode = DBTool.ToString(row["事件编号"]);
                caseInfo.EventName = DBTool.ToString(row["事件名称"]);
                caseInfo.IsOver = DBTool.ToString(row["是否结束"]);
                caseInfo.EventState = DBTool.ToString(row["事件状态"]);
                caseInfo.Station = DBTool.ToString(row["处理站点"]);
                caseInfo.ReportTime = DBTool.ToDateString(row["上报时间"]);
                caseInfo.ReporterName = DBTool.ToString(row["上报人名称"]);
                caseInfo.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                caseInfo.XY = DBTool.ToString(row["坐标位置"]);
                caseInfo.StepID = DBTool.ToString(row["ID0"]);
                caseInfo.FlowName = DBTool.ToString(row["流程名称"]);
                caseInfo.FlowID = DBTool.ToString(row["流程ID"]);
                caseInfo.ActiveID = DBTool.ToString(row["活动ID"]);
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    caseInfo.IsFav = DBTool.ToInt(row["关注"]);
                }
                caseInfo.NextNodeID = "0";
                caseInfo.ActiveName = DBTool.ToString(row["节点名称"]);
                caseInfo.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                caseInfo.UnderTakeMan = DBTool.ToString(row["承办人"]);
                caseInfo.Direction = DBTool.ToString(row["移交方向"]);
                caseInfo.Opinion = DBTool.ToString(row["承办意见"]);
                caseInfo.BusinessType = DBTool.ToString(row["业务类型"]);
                List<string> list = new List<string>();
                if (!fieldNameDict.ContainsKey(caseInfo.EventName))
                {
                    list = EventMethod.GetSummaryFieldName(caseInfo.BusinessType, caseInfo.EventName,"");
                    fieldNameDict.Add(caseInfo.EventName, list);
                }
                else
                {
                    list = fieldNameDict[caseInfo.EventName];
                }
                // The summary columns are addressed by position, so the builder's 摘要 columns must
                // line up with the order of the configured field names.
                string[] fieldName = list[0].Split(',');
                for (int j = 0; j < fieldName.Length; j++)
                {
                    string fieldValue = dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(fieldValue))
                    {
                        continue;
                    }
                    caseInfo.Summary = caseInfo.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";

                    caseInfo.SummaryDetail = caseInfo.SummaryDetail + fieldName[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                int strIndex = caseInfo.SummaryDetail.Trim().LastIndexOf('&');
                if (strIndex >= 0)
                {
                    if (caseInfo.SummaryDetail.Trim().Substring(strIndex).Length == 6)
                    {
                        caseInfo.SummaryDetail = caseInfo.SummaryDetail.Remove(strIndex).Trim();
                    }
                }
                strIndex = caseInfo.Summary.Trim().LastIndexOf('—');
                if (strIndex >= 0)
                {
                    if (caseInfo.Summary.Trim().Substring(strIndex).Length == 1)
                    {
                        caseInfo.Summary = caseInfo.Summary.Remove(strIndex).Trim();
                    }
                }
                caseInfo.DoingPage = DBTool.ToString(row["办理页面"]);
                caseInfo.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                caseInfo.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                caseInfo.OperType = DBTool.ToString(row["操作类型"]);
                // Two values are expected from OverTimeQuery: the overtime flag first and its
                // description second.
                List<string> StepTimeInfoList = EventMethod.OverTimeQuery(caseInfo.CaseNo, caseInfo.ActiveName);
                caseInfo.IsOverTime = StepTimeInfoList[0];
                caseInfo.OverTimeInfo = StepTimeInfoList[1];


                // A case with no delay application gets an empty delayInfo list and IsApplyDelay
                // "0".
                caseInfo.delayInfo = res.Where(d => d.caseNo == caseInfo.CaseNo).ToList();
                caseInfo.IsApplyDelay = caseInfo.delayInfo.Count > 0 ? "1" : "0";
                caseInfo.ReadCaseTime = GetReadCaseTime(caseInfo.CaseNo, caseInfo.ActiveName, "");

                caseInfo.BusinessCode = DBTool.ToString(row["业务编码"]);
                caseInfo.EventMainTable = DBTool.ToString(row["事件主表"]);
                caseInfo.FieldGroup = DBTool.ToString(row["字段集"]);
                caseInfo.SummaryField = DBTool.ToString(row["摘要字段"]);
                caseInfo.EventPurview = DBTool.ToString(row["事件权限"]);
                caseInfo.IsCreate = DBTool.ToString(row["是否发起"]);
                caseInfo.IsReport = DBTool.ToString(row["是否上报"]);


                CaseList.Add(caseInfo);
            }

            // The returned list keeps the row order of the paged SQL, which follows sortFields and
            // direction when paging is applied.
            return CaseList;

        }
   
        /// <summary>
        /// Lists the cases a user follows, each with the latest progress percentage. It inner-joins
        /// the overview SQL with the user follow table and left-joins the newest on-site report per
        /// case. Delay information and IsFav are not filled here.
        /// </summary>
        public List<CaseItem> GetCaseOverviewBoxWithPagingForFav(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userID, string isFav,out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItem> CaseList = new List<CaseItem>();

            // userId and the report dates are passed as empty strings, so the follow filtering is
            // done only by the join built below.
            string sql = EventMethod.GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, "","","");
            if (string.IsNullOrEmpty(sql))
            {
                return CaseList;
            }
            // ROW_NUMBER partitioned by case number and ordered by ID descending keeps one row per
            // case, the one with the highest ID. Its 当前进度 becomes the progress value.
            string curnumsql = @"select * from (select * ,ROW_NUMBER() over(partition by 工单编号 order by ID desc)r 
                                  from 工程现场上报表)T where r=1";
            // "where 1=1" lets each filter be appended as " and ...".
            string sql1 = "select * from 工单用户关注表 where 1=1 ";
            if(!string.IsNullOrWhiteSpace(userID))
            {
                long userIdValue;
                // The user ID is parsed to a number before it is put into the SQL: " 123 " becomes
                // "用户ID =123". Text that does not parse adds "1=0", which empties the follow set
                // and so the whole result.
                if (long.TryParse(userID.Trim(), out userIdValue))
                {
                    sql1 = sql1 + string.Format(" and 用户ID ={0} ", userIdValue);
                }
                else
                {
                    sql1 = sql1 + " and 1=0 ";
                }

            }

            if(!string.IsNullOrWhiteSpace(sql1))
            {
                // The inner join keeps only cases whose flow name and case number appear in the
                // follow rows. With a blank userID every user's follow rows match, so one case can
                // appear once per follower. The left join keeps cases that have no report row,
                // with a null 当前进度.
                sql = string.Format(@"select p.*,p2.当前进度 from ({0})p join ({1})p1 on p.流程名称=p1.流程名称 and p.工单编号=p1.工单编号
                                         left join ({2})p2 on p1.工单编号 = p2.工单编号 where 1=1", sql, sql1, curnumsql);
            }

      
            // The count uses the joined, unpaged SQL, so duplicates from multiple follow rows are
            // counted too.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // No batched delay lookup happens in this method, so delayInfo and IsApplyDelay keep
            // their CaseItem defaults.
            Dictionary<string, List<string>> fieldNameDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow row = dt.Rows[i];

                CaseItem caseInfo = new CaseItem();
                caseInfo.CaseNo = DBTool.ToString(row["工单编号"]);
                caseInfo.EventCode = DBTool.ToString(row["事件编号"]);
                caseInfo.EventName = DBTool.ToString(row["事件名称"]);
                caseInfo.IsOver = DBTool.ToString(row["是否结束"]);
                caseInfo.EventState = DBTool.ToString(row["事件状态"]);
                caseInfo.Station = DBTool.ToString(row["处理站点"]);
                caseInfo.ReportTime = DBTool.ToDateString(row["上报时间"]);
                caseInfo.ReporterName = DBTool.ToString(row["上报人名称"]);
                caseInfo.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                caseInfo.XY = DBTool.ToString(row["坐标位置"]);
                caseInfo.StepID = DBTool.ToString(row["ID0"]);
                caseInfo.FlowName = DBTool.ToString(row["流程名称"]);
                caseInfo.FlowID = DBTool.ToString(row["流程ID"]);
                caseInfo.ActiveID = DBTool.ToString(row["活动ID"]);
                caseInfo.NextNodeID = "0";
                caseInfo.ActiveName = DBTool.ToString(row["节点名称"]);
                caseInfo.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                caseInfo.UnderTakeMan = DBTool.ToString(row["承办人"]);
                caseInfo.Direction = DBTool.ToString(row["移交方向"]);
                caseInfo.Opinion = DBTool.ToString(row["承办意见"]);
                caseInfo.BusinessType = DBTool.ToString(row["业务类型"]);
                List<string> list = new List<string>();
                if (!fieldNameDict.ContainsKey(caseInfo.EventName))
                {
                    list = EventMethod.GetSummaryFieldName(caseInfo.BusinessType, caseInfo.EventName,"");
                    fieldNameDict.Add(caseInfo.EventName, list);
                }
                else
                {
                    list = fieldNameDict[caseInfo.EventName];
                }
                // The summary field names come from the per-event cache; the 摘要 columns reach the
                // result through "p.*" from the overview SQL.
                string[] fieldName = list[0].Split(',');
                for (int j = 0; j < fieldName.Length; j++)
                {
                    string fieldValue = dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(fieldValue))
                    {
                        continue;
                    }
                    caseInfo.Summary = caseInfo.Summary + dt.Rows[i]["摘要" + j].ToString() +  " — ";
                    caseInfo.SummaryDetail = caseInfo.SummaryDetail + fieldName[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";

                }

                int strIndex = caseInfo.SummaryDetail.Trim().LastIndexOf('&');
                if (strIndex >= 0)
                {
                    if (caseInfo.SummaryDetail.Trim().Substring(strIndex).Length == 6)
                    {
                        caseInfo.SummaryDetail = caseInfo.SummaryDetail.Remove(strIndex).Trim();
                    }
                }
                strIndex = caseInfo.Summary.Trim().LastIndexOf('—');
                if (strIndex >= 0)
                {
                    if (caseInfo.Summary.Trim().Substring(strIndex).Length == 1)
                    {
                        caseInfo.Summary = caseInfo.Summary.Remove(strIndex).Trim();
                    }
                }
                caseInfo.DoingPage = DBTool.ToString(row["办理页面"]);
                caseInfo.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                caseInfo.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                caseInfo.OperType = DBTool.ToString(row["操作类型"]);
                List<string> StepTimeInfoList = EventMethod.OverTimeQuery(caseInfo.CaseNo, caseInfo.ActiveName);
                caseInfo.IsOverTime = StepTimeInfoList[0];
                caseInfo.OverTimeInfo = StepTimeInfoList[1];
                // The read time is still looked up per row, as in the other lists.
                caseInfo.ReadCaseTime = GetReadCaseTime(caseInfo.CaseNo, caseInfo.ActiveName, "");


                caseInfo.BusinessCode = DBTool.ToString(row["业务编码"]);
                caseInfo.EventMainTable = DBTool.ToString(row["事件主表"]);
                caseInfo.FieldGroup = DBTool.ToString(row["字段集"]);
                caseInfo.SummaryField = DBTool.ToString(row["摘要字段"]);
                caseInfo.EventPurview = DBTool.ToString(row["事件权限"]);
                caseInfo.IsCreate = DBTool.ToString(row["是否发起"]);
                caseInfo.IsReport = DBTool.ToString(row["是否上报"]);
                // A progress of 45 becomes "45%". A value that DBTool.ToInt turns into 0,
                // including a missing report row, becomes an empty string rather than "0%".
                caseInfo.progress = DBTool.ToInt(row["当前进度"])==0?"": DBTool.ToInt(row["当前进度"]).ToString()+"%";
                CaseList.Add(caseInfo);
            }

            // Callers get an empty list when the user follows nothing that matches the filters,
            // and null only after a failed data query.
            return CaseList;
        }

       
        
    }
}
