/*
 * Builds the lists behind the event and case (work order) dashboards by composing SQL Server text,
 * running it through the database helpers and mapping each row into EventItemNew or CaseItemNew
 * objects. The event list takes its base SQL from EventMethod, then runs a second query per row
 * for the latest flow step. The case lists first call GetCaseOverviewBoxSqlV2 or
 * GetCaseOverviewBoxSqlV3. Each reads event configuration, unions every configured event main
 * table into one row shape, and wraps the result with flow, node and user joins plus filters. The
 * caller then pages that SQL, runs the count and the page on two threads, and adds summary,
 * overtime, delay and read-time data to each row. Building the case SQL also adds a 是否删除 int
 * column to any event main table that lacks one.
 */
using CityServer.Lawer;
using static CityServer.GaldaRex.Model.CaseManageModal;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowModel.Entity;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using TelnoDex;
using CityWorkFlow.Module;
using CityServer.LogManager;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.GaldaRex.DAL
{
    /// <summary>
    /// Declares no fields, so every method works only from its arguments and from database results.
    /// The SQL builders, GetFlowInfo and EscapeSql are static and can be called without an
    /// instance.
    /// </summary>
    public class CaseMangeOper
    {
        /// <summary>
        /// 获取事件概览（集中面板）新方法
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="station">部门Name</param>
        /// <param name="businessType">业务类型Name</param>
        /// <param name="eventState">事件状态Name</param>
        /// <param name="eventName">事件名称Name</param>
        /// <param name="eventInfo">查询关键字</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="pageSize">每页条目数</param>
        /// <param name="pageNum">当前页数</param>       
        /// <returns></returns>
        public List<EventItemNew> GetEventOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation,string sysType, out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum is assigned first because it is an out parameter and the 1003 branch below
            // returns before any count runs.
            totalNum = 0;
            string sqlPage = "";
            //新加条件
            string strSql = EventMethod.GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,sameStation);

            // An empty main SQL from EventMethod is reported as a permission problem. The method
            // returns null with code 1003 and never runs the count or page query.
            if (string.IsNullOrWhiteSpace(strSql))
            {
                statusCode = "1003";
                errMsg = "EX1003:获取事件列表失败，可能需要配置事件权限，请联系DBA";
                return null;
            }

            // The count runs on the unpaged main SQL, so totalNum covers every matching event, not
            // only the rows of the requested page. errMsg from this step is passed by ref into the
            // page query below.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, out errMsg);


            // Paging needs all three of a positive pageSize, a positive pageNum and a non-blank
            // sortFields. Otherwise an empty sort and zero bounds are passed, and EventMethod is
            // asked for the unpaged statement, so leaving out sortFields returns every matching
            // row.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20 and pageNum 3 give iMin 41 and iMax 61. iMax is always one
                // above pageSize * pageNum.
                int iMin = pageSize * (pageNum - 1) + 1;
                int iMax = pageSize * pageNum + 1; //后添加ID，为了和geoserver的RowNumb区分
                sqlPage = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sortFields, iMin, iMax, direction);
            }
            else
            {
                sqlPage = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, "", 0, 0, "");
            }

            DataTable oEventDetails = DatabaseHelper.Instance.ExecuteDataTable(sqlPage, ref errMsg);
            // A null table or a non-empty errMsg gives code 1004 and a null result. Callers must
            // tell null (failure) apart from an empty list (no events matched).
            if (oEventDetails == null || errMsg !="")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<EventItemNew> items = new List<EventItemNew>();
            for (int i = 0; i < oEventDetails.Rows.Count; i++)
            {
                EventItemNew oEventDetailNew = new EventItemNew();

                // Columns are read by their alias names, so the SQL from EventMethod must expose
                // each of these aliases and the 摘要0..摘要n columns. An alias that is missing makes
                // the DataRow indexer throw.
                oEventDetailNew.ID = DBTool.ToInt(oEventDetails.Rows[i]["ID"]);
                oEventDetailNew.EventName = oEventDetails.Rows[i]["事件名称"].ToString();
                oEventDetailNew.EventCode = oEventDetails.Rows[i]["事件编号"].ToString();
                // This lookup runs once per row. A page of N events costs N of these calls plus N
                // GetFlowInfo queries further down.
                oEventDetailNew.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(oEventDetailNew.EventCode);
                oEventDetailNew.EventState = oEventDetails.Rows[i]["事件状态"].ToString();
                oEventDetailNew.ReporterName = oEventDetails.Rows[i]["上报人名称"].ToString();
                oEventDetailNew.ReporterDepart = oEventDetails.Rows[i]["上报人部门"].ToString();
                // Trim(',') removes only leading and trailing commas. For example, ",站A,站B,"
                // becomes "站A,站B", and inner commas are kept.
                oEventDetailNew.ReportStation = oEventDetails.Rows[i]["上报站点"].ToString().Trim(',');
                oEventDetailNew.DealStation = oEventDetails.Rows[i]["处理站点"].ToString();
                oEventDetailNew.DealInfo = oEventDetails.Rows[i]["承办人信息"].ToString();
                oEventDetailNew.BizCode = oEventDetails.Rows[i]["业务编码"].ToString();
                oEventDetailNew.BusinessType = oEventDetails.Rows[i]["业务类型"].ToString();
                oEventDetailNew.EventMainTable = oEventDetails.Rows[i]["事件主表"].ToString();
                oEventDetailNew.FieldGroup = oEventDetails.Rows[i]["字段集"].ToString();
                oEventDetailNew.SummaryField = oEventDetails.Rows[i]["摘要字段"].ToString();
                oEventDetailNew.IsCreate = oEventDetails.Rows[i]["是否发起"].ToString();
                oEventDetailNew.IsReport = oEventDetails.Rows[i]["是否上报"].ToString();
                oEventDetailNew.UpdateState = oEventDetails.Rows[i]["更新状态"].ToString().Trim(',');
                oEventDetailNew.XY = oEventDetails.Rows[i]["坐标位置"].ToString().Trim(',');
                // The coordinate is kept only if it holds a "rings" geometry or splits into
                // exactly two parts after the edge commas are trimmed. For example, "120.1,30.2"
                // is kept, while "120.1" or "1,2,3" becomes an empty string.
                if (!oEventDetailNew.XY.Contains("rings") && oEventDetailNew.XY.Split(',').Length != 2)
                {
                    oEventDetailNew.XY = "";
                }
                oEventDetailNew.UpdateTime = DBTool.ToDateString(oEventDetails.Rows[i]["更新时间"]);
                oEventDetailNew.ReportTime = DBTool.ToDateString(oEventDetails.Rows[i]["上报时间"]);
                oEventDetailNew.RelateEvents = DBTool.ToString(oEventDetails.Rows[i]["关联事件"]);
                oEventDetailNew.RelateFields = DBTool.ToString(oEventDetails.Rows[i]["关联字段集"]);

                //摘要的名称和内容
                string[] summaryFields = EventMethod.GetSummaryFieldName(oEventDetailNew.BusinessType, oEventDetailNew.EventName, "")[0].Split(',');
                // The first element returned by GetSummaryFieldName is a comma list of field
                // labels. Label j pairs with column 摘要j, so the row must contain at least as many
                // 摘要 columns as there are labels.
                for (int j = 0; j < summaryFields.Length; j++)
                {
                    // Every value is appended, blank or not, each followed by a comma. For
                    // example, values "A" and "" give "A,,", which the Trim(',') below turns into
                    // "A". A blank in the middle still leaves an empty slot, so "A","","B" gives
                    // "A,,B".
                    oEventDetailNew.Summary += oEventDetails.Rows[i]["摘要" + j].ToString() + ",";
                    oEventDetailNew.SummaryDetail += summaryFields[j] + "：" + oEventDetails.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                //去掉最后一个&emsp;
                oEventDetailNew.Summary = oEventDetailNew.Summary.Trim(',');
                // "&emsp;" is six characters long. The last '&' is cut only when it starts exactly
                // that trailing entity. For example, "地址：X&emsp;" becomes "地址：X", but a value
                // ending in "&amp" is left alone.
                int lastLen = oEventDetailNew.SummaryDetail.Trim().LastIndexOf('&');
                if (lastLen >= 0 && oEventDetailNew.SummaryDetail.Trim().Substring(lastLen).Length == 6)
                { oEventDetailNew.SummaryDetail = oEventDetailNew.SummaryDetail.Remove(lastLen).Trim(); }

                //二次查询  流程和最新节点信息
                string flowInfo = GetFlowInfo(oEventDetailNew.EventCode);

                // GetFlowInfo returns "承办人ID,流程名称,节点名称,工单编号" in that order, and the indexes 0 to 3
                // below depend on it. An empty result leaves all four flow fields unset on the
                // item.
                if (!string.IsNullOrWhiteSpace(flowInfo))
                {
                    oEventDetailNew.caseNo = flowInfo.Split(',')[3];
                    oEventDetailNew.flowName = flowInfo.Split(',')[1];
                    oEventDetailNew.nodeName = flowInfo.Split(',')[2];
                    oEventDetailNew.userId = flowInfo.Split(',')[0];
                }
                items.Add(oEventDetailNew);
            }

            // Success always resets errMsg to empty, so a message left by the count step is not
            // returned with a good result.
            statusCode = "0000";
            errMsg = "";

            return items;
        }


        /// <summary>
        /// 获取具体工单流程信息
        /// </summary>
        /// <returns></returns>
        public static string GetFlowInfo(string eventCode)
        {
            // Returns an empty string when the event has no work-order flow record. The caller
            // checks for a blank result and skips the flow fields.
            string reStr = "";

            // Joins the status table to LANDFLOWGLOB on case number, then to the flow and node
            // tables for their names. "top 1 ... order by B.ID0 desc" picks the step with the
            // highest ID0 across every work order linked to the event.
            string sqlStr = string.Format(@"select top 1 B.承办人ID ,F.流程名称,N.节点名称,A.工单编号 from 工单流程状态表
                             A join LANDFLOWGLOB B on A.工单编号 = B.案件编号
                           join FLOWCTRLTBL F on B.流程ID = F.流程ID
                            join FLOWNODE N on B.流程ID = N.流程ID and B.活动ID = N.活动ID where A.事件编号 = '{0}' order by B.ID0 desc
                           ", EscapeSql(eventCode));

            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlStr);
            if (dt == null || dt.Rows.Count < 1)
            {
                return reStr;
            }
            // The four values are comma-joined in a fixed order, for example "12,巡查流程,现场处理,GD001".
            // The caller splits on ',' by position, so this order must match its indexes 0 to 3.
            reStr += DBTool.ToString(dt.Rows[0]["承办人ID"]);

            reStr += "," + DBTool.ToString(dt.Rows[0]["流程名称"]);

            reStr += "," + DBTool.ToString(dt.Rows[0]["节点名称"]);

            reStr += "," + DBTool.ToString(dt.Rows[0]["工单编号"]);

            return reStr;

        }

        /// <summary>
        /// Case dashboard list whose SQL comes from GetCaseOverviewBoxSqlV2, where underDept limits
        /// each case's latest step to handlers in that group. It returns an empty list when no
        /// event configuration matches, and null with code 1004 when the data query gives no table.
        /// </summary>
        public List<CaseItemNew> GetCaseOverviewBoxWithPagingGaldaRex(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string department, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, string underDept, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            // Starts out as success. Only a missing data table below changes these values.
            statusCode = "0000";
            errMsg = "";

            List<CaseItemNew> items = new List<CaseItemNew>();

            string sqlCount = GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, department, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, underDept);
            // An empty SQL means no event configuration passed the filters. That case is reported
            // as success with an empty list, not as an error.
            if (string.IsNullOrEmpty(sqlCount))
            {
                return items;
            }

            //获取数据表
            string strDG = sqlCount;
            // Without paging, strDG stays equal to the full SQL, so both threads below run the
            // same statement and every row is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 10 and pageIndex 2 give iMin 11 and iMax 21.
                int iMin = pageSize * (pageIndex - 1) + 1;
                int iMax = pageSize * pageIndex + 1;
                // Only the exact lowercase string "desc" passes true. Any other direction,
                // including "DESC" or an empty one, passes false.
                strDG = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCount, sortFields, iMin, iMax, direction == "desc");
            }

            // The count query and the page query run at the same time on two threads that share
            // ctm. Both threads are joined before ctm.count and ctm.dt are read, and those fields
            // must not be read earlier.
            CaseThreadMethod ctm = new CaseThreadMethod();
            ctm.sqlCount = sqlCount;
            ctm.sqlDt = strDG;
            Thread threadCount = new Thread(new ParameterizedThreadStart(ctm.GetRecordCount));
            threadCount.Start(ctm);
            Thread threadDT = new Thread(new ParameterizedThreadStart(ctm.GetDataTable));
            threadDT.Start(ctm);
            threadCount.Join();
            threadDT.Join();
            totalNum = ctm.count;
            DataTable dataTable = ctm.dt;

            // A null table gives code 1004 and a null result. Callers must tell that apart from
            // the empty list returned when no configuration matched.
            if (dataTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // One batched delay lookup covers every case number on the page. Rows are matched to
            // it in memory below, so there is no separate delay query per row.
            List<DelayInfo> flowCaseDetails = EventMethod.ApplyDelayQuery(
            dataTable.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList()
            );

            // Caches the summary field names by event name for this call only. For example, 20
            // rows of the same event cause a single GetSummaryFieldName call.
            Dictionary<string, List<string>> dicField = new Dictionary<string, List<string>>();

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow row = dataTable.Rows[i];
                CaseItemNew item = new CaseItemNew();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["承办部门"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);

                // The 关注 column exists only when the SQL was built with a userId. Reading it
                // without one would make the DataRow indexer throw, which is why the read is
                // guarded by the same test.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(row["关注"]);
                }

                // Always "0" in this list; the shown code never sets a real next node.
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);//新加字段
                item.caseState = DBTool.ToString(row["工单当前状态"]);//新加字段


                List<string> summaryField = new List<string>();
                if (!dicField.ContainsKey(item.EventName))
                {
                    summaryField = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");//摘要字段
                    dicField.Add(item.EventName, summaryField);
                }
                else
                {
                    summaryField = dicField[item.EventName];
                }

                //摘要的名称和内容
                string[] summaryFields = summaryField[0].Split(',');
                // Unlike the event list, blank summary values are skipped. For example, values
                // "A", "" and "B" give Summary "A — B — " and SummaryDetail "f0：A&emsp;f2：B&emsp;"
                // before the trailing separators are removed.
                for (int j = 0; j < summaryFields.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dataTable.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += dataTable.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += summaryFields[j] + "：" + dataTable.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                //去掉最后一个&emsp;
                int lastLen = item.SummaryDetail.Trim().LastIndexOf('&');
                if (lastLen >= 0 && item.SummaryDetail.Trim().Substring(lastLen).Length == 6)
                { item.SummaryDetail = item.SummaryDetail.Remove(lastLen).Trim(); }
                //去掉摘要最后一个-
                lastLen = item.Summary.Trim().LastIndexOf('—');
                if (lastLen >= 0 && item.Summary.Trim().Substring(lastLen).Length == 1)
                { item.Summary = item.Summary.Remove(lastLen).Trim(); }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);

                // Runs one overtime lookup per row. Index 0 of the result feeds IsOverTime and
                // index 1 feeds OverTimeInfo.
                List<string> oT = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = oT[0];
                item.OverTimeInfo = oT[1];

                // Filters the batched delay list for this case. IsApplyDelay is "1" when at least
                // one delay record matches and "0" otherwise.
                item.delayInfo = flowCaseDetails.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                // Called with an empty userID, so no operator-name filter applies. This adds one
                // scalar query per row.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);

                ////热线工单查询额外信息
                if (flowName == "热线工单处理流程")
                {
                    // Runs only when flowName is exactly this one flow name; a comma list that
                    // contains it does not match. It adds two queries per row: the first process
                    // record for the case, and the 受理备注 of its event.
                    var hotlineDt = DataBaseHelper.ExecuteDataTable("select * from 热线工单处理过程表 where 工单编号 = '" + EscapeSql(item.CaseNo) + "'");
                    if (hotlineDt != null && hotlineDt.Rows.Count > 0)
                    {
                        item.arriveMan = DBTool.ToString(hotlineDt.Rows[0]["到场人员"]);
                        item.arriveTime = DBTool.ToString(hotlineDt.Rows[0]["到场时间"]);
                        item.arriveInfo = DBTool.ToString(hotlineDt.Rows[0]["到场描述"]);
                        item.dealInfo = DBTool.ToString(hotlineDt.Rows[0]["处理描述"]);
                        item.dealRemark = DBTool.ToString(hotlineDt.Rows[0]["处理备注"]);
                    }

                    string getSlRemark = @"select 受理备注 from  热线工单事件表 where 事件编号 = '" + EscapeSql(item.EventCode) + "'";
                    item.slRemark = DBTool.ToString(DataBaseHelper.ExecuteScalar(getSlRemark));
                }
                items.Add(item);

            }

            // Rows keep the order of the paged table; no sorting is done in memory.
            return items;
        }

        /// <summary>
        /// Returns the 操作时间 of a history record with 移交方向 0 for the case and node, formatted by
        /// DBTool.ToDateString. It returns an empty string when no record is found.
        /// </summary>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            string userName = "";

            // A non-blank userID is turned into a user name first, because the history table is
            // filtered by 操作人名称 and not by ID. A blank userID, or a lookup that gives a blank
            // name, adds no operator filter.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }


            string sqlStr = string.Format(@"select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", EscapeSql(caseNo), EscapeSql(nodeName));

            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlStr += string.Format(@" and 操作人名称 = '{0}'", EscapeSql(userName));
            }

            object reTime = DatabaseHelper.Instance.ExecuteScalar(sqlStr);

            // A null scalar means no matching record and gives an empty string, not a formatted
            // date.
            if (reTime == null)
            {
                return "";
            }
            return DBTool.ToDateString(reTime);
        }


        //抽取出来一个拼接工单总列表的sql
        /// <summary>
        /// 获取案件集中面版 工单总览 方法
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string department = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reporDateFrom = "", string reporDateTo = "", string underDept = "")
        {
            string errMsg = "";
            // Step one reads the event configurations that pass the business type, event name,
            // flow name and system type filters. distinct collapses the duplicate config rows that
            // the join produces when one event has several flow configuration rows.
            string sqlStr = @" select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1";

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma list becomes a quoted IN list. For example, "a,b" gives " and
                // 工单事件配置表.业务类型 in ('a','b') ".
                sqlStr += string.Format(" and 工单事件配置表.业务类型 in ({0}) ",
                    string.Join(",",
                    businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sqlStr += string.Format(" and 工单事件配置表.事件名称 in ({0}) ",
                    string.Join(",",
                    eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sqlStr += string.Format(" and 工单事件流程配置表.[流程名称] in ({0}) ",
                    string.Join(",",
                    flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            // A blank sysType adds no permission filter. The parameter defaults to "业务系统" when the
            // caller leaves it out.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    // "业务系统" excludes configs whose 事件权限 contains ",工程管理". Every other value,
                    // including "工程管理" itself, requires ",<sysType>" to appear, so that case and
                    // the default add the same clause.
                    case "业务系统":
                        {
                            sqlStr += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                            break;
                        };
                    case "工程管理":
                        {
                            sqlStr += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                            break;
                        };
                    default:
                        {
                            sqlStr += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                            break;
                        };
                }
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr);
            // With no matching configuration the result is an empty string, which the paging
            // caller returns as an empty list.
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            //获取最大摘要字段的个数
            int maxLen = 0;
            // maxLen is the largest number of summary fields across all configs. For example,
            // configs with "地址,面积" and "地址" give maxLen 2.
            foreach (DataRow value in dt.Rows)
            {
                maxLen = Math.Max(value["摘要字段"].ToString().Split(',').Length, maxLen);
            }

            //拼接多个工单表的语句字段保持一致
            sqlStr = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> noExitList = new List<string>();
            // Builds one select per event config and joins them with union all. Every branch lists
            // the same twelve base columns followed by 摘要0..摘要(maxLen-1), because union all needs
            // the same number of columns in each branch.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow item = dt.Rows[i];
                //获取摘要字段的集合
                string[] summaryFields = item["摘要字段"].ToString().Split(',');

                // Per main table, finds the configured fields that also exist as real columns,
                // joined to information_schema.columns to get each one's DATA_TYPE. When the
                // summary list is given, the lookup is limited to those fields.
                string selectBizTable = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", item["事件主表"].ToString());
                if (summaryFields.Length != 0)
                {
                    selectBizTable += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFields.Select(a => string.Format("'{0}'", a)).ToList()));
                }
                //一次查询所有
                DataTable dataDetials = DatabaseHelper.Instance.ExecuteDataTable(selectBizTable);

                // Pads every branch up to maxLen. With maxLen 2, a config that has only "地址" gets
                // ",'' as 摘要1" for its second slot.
                for (int j = 0; j < maxLen; j++)
                {
                    bool IsExitColumn = false;

                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {//为摘要添加空字段
                        sqlStr += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int p = 0; p < dataDetials.Rows.Count; p++)
                        {
                            if (dataDetials.Rows[p]["字段名"].ToString().Equals(summaryFields[j]))
                            {
                                // date and datetime columns use convert style 20, which gives
                                // 'yyyy-mm-dd hh:mi:ss' text. Other types become plain
                                // varchar(500), so every 摘要 column is text in every branch.
                                if (dataDetials.Rows[p]["DATA_TYPE"].ToString().Equals("datetime") || dataDetials.Rows[p]["DATA_TYPE"].ToString().Equals("date"))
                                {//将时间字符转换
                                    sqlStr += string.Format(",convert(varchar(500),{0},20) as 摘要{1}", summaryFields[j], j);
                                }
                                else
                                {
                                    sqlStr += string.Format(",convert(varchar(500),{0}) as 摘要{1}", summaryFields[j], j);
                                }

                                IsExitColumn = true;
                                break;
                            }
                        }
                        // A summary field that is configured but not found as a column still gets
                        // an empty slot. This keeps the column count equal across the union.
                        if (!IsExitColumn)
                        { sqlStr += ",'' as 摘要" + j; }
                    }
                }

                //在工单表中添加是否删除字段
                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref errMsg))
                { noExitList.Add(item["事件主表"].ToString()); }

                // Each branch reads its main table limited to rows of its own event name.
                sqlStr += " from " + item["事件主表"].ToString() + " where 事件名称 = '" + item["事件名称"].ToString() + "'";
                // No union all follows the last config. For example, three configs give three
                // select branches joined by two union all.
                if (i + 1 >= (dt.Rows.Count))
                {
                    break;
                }
                sqlStr += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            //添加是否删除字段
            if (noExitList.Count > 0)
            {
                // Missing 是否删除 columns are added as int after the text is built but before it is
                // returned. Every branch selects 是否删除 and the final filter tests it, so the
                // columns must exist before the caller runs the query.
                DatabaseHelper.Instance.InsertColumn(noExitList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }

            // For each case (案件编号), Row_Number numbers its LANDFLOWGLOB rows by ID0 descending and
            // keeps b = 1. The result is the highest-ID0 row among rows whose 历史标志 and 已办事件 match
            // one of the listed pairs.
            string reprotTime = @"(SELECT
                                *
                                FROM
                                (SELECT
                                    *, Row_Number() OVER(
                                        partition BY landEx.案件编号

                                        ORDER BY

                                            landEx.ID0 DESC
                                    ) AS b

                                FROM  LANDFLOWGLOB landEx
                                where(已办事件 IS NOT NULL and 历史标志 = 1)
                                     or(已办事件 IS NULL and 历史标志 = 0)
                                     or(历史标志 = 16 and 已办事件 is NULL)
                                     or(历史标志 = 1 and 已办事件 is NULL)
                                ) t21 where b = 1)";
            // With underDept, the subquery is replaced. The flag filter is dropped, and rows are
            // first joined to users in the type '1' group with that name, so b = 1 becomes that
            // group's latest step on the case, not the case's latest step overall.
            if (!string.IsNullOrWhiteSpace(underDept))
            {
                string userSql = string.Format("select A.用户ID from FLOW_USER_ROLE A " +
                                                 " join FLOW_GROUPS B on A.机构ID = B.机构ID where B.名称 = '{0}' and B.类型 = '1'", EscapeSql(underDept));
                reprotTime = string.Format(@"(SELECT
                                *
                                FROM
                                (SELECT
                                    *, Row_Number() OVER(
                                        partition BY landEx.案件编号

                                        ORDER BY

                                            landEx.ID0 DESC
                                    ) AS b

                                FROM  LANDFLOWGLOB landEx join ({0}) T on landEx.承办人ID = T.用户ID ) t21 where b = 1)", userSql);
            }

            // Wraps the union as T and joins each event row to its work orders, the chosen step,
            // flow, node, handler, handler group, event config, node config and flow config. The
            // inner hash join hint makes SQL Server use a hash join for the status table. Because
            // 承办部门 comes through inner joins on FLOW_USER_ROLE and type-1 FLOW_GROUPS, a handler
            // with no such group drops the case, and a handler with several groups repeats it.
            sqlStr = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,GROUPS.名称 as 承办部门,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join {1} landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join FLOW_USER_ROLE ROLE on ROLE.用户ID = landNow.承办人ID
			join FLOW_GROUPS GROUPS on GROUPS.机构ID = ROLE.机构ID and GROUPS.类型=1
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sqlStr, reprotTime);
            // Without a userId, the query is only wrapped as mainTable, so the 关注 column does not
            // exist and callers must not read it.
            if (string.IsNullOrWhiteSpace(userId))
            {
                sqlStr = string.Format("select mainTable.* from ({0}) mainTable ", sqlStr);
            }
            else
            {
                // The left join to 工单用户关注表 on both case number and user makes 关注 1 for cases the
                // user follows and 0 for all others, without dropping rows.
                sqlStr = string.Format("select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sqlStr, EscapeSql(userId));
            }

            // "where 1=1" lets every later filter be appended as " and ...", whichever filters are
            // present.
            sqlStr += " where 1=1 ";

            // The department filter is skipped when underDept is set, since underDept already
            // limits the handler at the step level.
            if (!string.IsNullOrWhiteSpace(department) && string.IsNullOrWhiteSpace(underDept))
            {
                sqlStr += string.Format(" and 承办部门 ='{0}' ", EscapeSql(department));
            }


            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sqlStr += string.Format(" and 事件状态 in ({0}) ",
                    string.Join(",",
                    eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }
            // The escaped keyword is matched as a substring against six fixed columns and each
            // summary column. With maxLen 2 this adds " or 摘要0 like '%k%' or 摘要1 like '%k%'"
            // before the closing parenthesis.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSql(eventInfo.Trim());
                sqlStr += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);

                string strSummaries = "";
                for (int i = 0; i < maxLen; i++)
                {
                    strSummaries += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                }
                sqlStr += strSummaries + ")";
            }
            // Both ends are needed; a single bound adds no date filter. If dateFrom does not
            // parse, TryParse leaves dateTime at DateTime.MinValue, so the lower bound then admits
            // all earlier dates.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateTime = DateTime.Now;
                DateTime.TryParse(dateFrom, out dateTime);
                // The culture is set on the calling thread and stays in effect after this method
                // returns. dateFrom has already been parsed under the thread's earlier culture,
                // while both bounds are formatted as text under zh-CN.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime ltime = ToolMethod.GetRightDateTo(dateTo);
                sqlStr += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dateTime.ToString(), ltime.ToString());
            }

            // Works like the 承办时间 range above, but on 上报时间.
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime dateTime = DateTime.Now;
                DateTime.TryParse(reporDateFrom, out dateTime);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime ltime = ToolMethod.GetRightDateTo(reporDateTo);
                sqlStr += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateTime.ToString(), ltime.ToString());
            }

            if (!string.IsNullOrWhiteSpace(operType))
            {
                sqlStr += string.Format(" and 操作类型='{0}'", EscapeSql(operType));
            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sqlStr += string.Format(" and 流程名称 in ({0})",
                    string.Join(",",
                    flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sqlStr += string.Format(" and 节点名称 in ({0})",
                    string.Join(",",
                    flowNodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Unlike the other IN lists, Trim here applies to each escaped value before it is
                // quoted.
                sqlStr += string.Format(" and 是否结束 in ({0})",
                    string.Join(",",
                    caseState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a).Trim())).ToList())
                    );
            }

            // Rows whose 是否删除 is null count as not deleted. Only the value 1 hides a row.
            sqlStr += " and (是否删除 is null or 是否删除 <> 1)";

            return sqlStr;
        }

        /// <summary>
        /// Returns the distinct names of type-1 groups that hold the people offered when handing
        /// over from the flow's first nodes. It returns null when flowName is empty or any workflow
        /// lookup fails; each failure is logged, and statusCode stays empty.
        /// </summary>
        public List<string> GetDepartmentList(string flowName, out string statusCode, out string errMsg)
        {
            statusCode = "";

            errMsg = "";

            List<string> items = new List<string>();

            List<string> str = new List<string>();
            if (string.IsNullOrEmpty(flowName))
            {
                return null;
            }
            TreeNodeSerializable resTree = new TreeNodeSerializable();
            // flowID is put into the SQL unquoted as an integer.
            int flowID = WorkFlowSupport.GetFlowIDByName(flowName);

            //##首节点可为客服分派和部门分派
            string stationSql;
            // Looks up the activity IDs of the nodes named 客服分派, 部门分派 or 现场处理 in this flow. A flow
            // may have several of them, and each one is processed below.
            stationSql = string.Format("select 活动ID from FLOWNODE where 流程ID={0} and 节点名称 in ('客服分派','部门分派','现场处理') ", flowID);
            DataTable stationDT = DataBaseHelper.ExecuteDataTable(stationSql);
            List<long> lAIDs = new List<long>();
            for (int i = 0; i < stationDT.Rows.Count; i++)
            {
                lAIDs.Add(Int64.Parse(stationDT.Rows[i]["活动ID"].ToString()));
            }
            // No matching start node means no hand-over can be computed, so the failure is logged
            // and null is returned.
            if (lAIDs.Count < 1)
            {
                Logger.Append(DateTime.Now, "WFGetSecondNodeMenTreeByStation", "TelnoDex", 1, "获取第二个节点人员树失败", "首节点根据流程ID获取流程ActiveID失败", DBTool.GetClientIP());
                return null;
            }
            foreach (Int64 lAID in lAIDs)
            {
                MwFlowNode[] nodes = null;
                nodes = FlowManage.GetNextActives(lAID);
                // A start node with no next activity fails the whole call, even if other start
                // nodes have one.
                if (nodes == null || nodes.Length < 1 || nodes[0] == null)
                {
                    Logger.Append(DateTime.Now, "WFGetSecondNodeMenTreeByStation", "TelnoDex", 1, "获取第二个节点人员树失败", "根据ActiveID获取流程节点信息失败", DBTool.GetClientIP());
                    return null;
                }

                // Describes a hand-over to the next node from this activity. The workflow engine
                // fills resTree with the candidates, and a non-empty returned string is an error
                // message.
                HandOverInfoStru oInfoStruHandOver = new HandOverInfoStru();
                oInfoStruHandOver.ActiveID = (int)lAID;
                oInfoStruHandOver.FlowID = flowID;
                oInfoStruHandOver.HandDirect = HandoverDirection.HD_NEXT_NODE;
                System.Boolean bGenTree = false;
                var resS = SysObjects.workflow.SmartHandOver_FillHandOverTree(oInfoStruHandOver, ref resTree, true, out bGenTree, -1);
                if (!string.IsNullOrEmpty(resS))
                {
                    Logger.Append(DateTime.Now, "WFGetSecondNodeMenTreeByStation", "TelnoDex", 1, "获取第二个节点人员树失败", resS, DBTool.GetClientIP());
                    return null;
                }
                // Walks the tree three levels down and collects the Text of the deepest children.
                // Those texts are later compared with FLOW_USERS.名称, so they are used as user
                // names.
                for (int i = 0; i < resTree.ChildNodes.Length; i++)
                {
                    for (int j = 0; j < resTree.ChildNodes[i].ChildNodes.Length; j++)
                    {
                        foreach (TreeNodeSerializable child in resTree.ChildNodes[i].ChildNodes[j].ChildNodes)
                        {
                            str.Add(child.Text);
                        }
                    }

                }
            }
            // Builds a quoted IN list from the distinct names, escaping each one. For example,
            // names X and Y give "'X','Y'", and no names gives "''", which matches no user.
            string peoples = string.Join("','", str.Distinct().Select(p => EscapeSql(p)).ToList());
            peoples = "'" + peoples + "'";
            // Only groups with 类型 = 1 are returned, once each even if several listed users belong
            // to them.
            DataTable dtStation = DataBaseHelper.ExecuteDataTable(string.Format("select distinct t.名称 from FLOW_GROUPS t join FLOW_USER_ROLE t1 on t1.机构ID=t.机构ID join FLOW_USERS t2 on t1.用户ID=t2.用户ID where t2.名称 in ({0}) and t.类型=1", peoples));
            for (int i = 0; i < dtStation.Rows.Count; i++)
            {
                items.Add(dtStation.Rows[i]["名称"].ToString());
            }

            return items;
        }

        /// <summary>
        /// Same flow as GetCaseOverviewBoxWithPagingGaldaRex, but the SQL comes from
        /// GetCaseOverviewBoxSqlV3. That SQL filters by a fuzzy station match and, for the hotline
        /// flow, by on-site person (dcMan) instead of by department.
        /// </summary>
        public List<CaseItemNew> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, 
            string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom,
            string reporDateTo, string dcMan, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItemNew> items = new List<CaseItemNew>();

            string sqlCount = GetCaseOverviewBoxSqlV3(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, dcMan);
            // No matching event configuration gives success with an empty list, not an error.
            if (string.IsNullOrEmpty(sqlCount))
            {
                return items;
            }

            //获取数据表
            string strDG = sqlCount;
            // Paging needs a positive size, a positive index and a sort field. Example: pageSize
            // 15 and pageIndex 4 give iMin 46 and iMax 61.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int iMin = pageSize * (pageIndex - 1) + 1;
                int iMax = pageSize * pageIndex + 1;
                strDG = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCount, sortFields, iMin, iMax, direction == "desc");
            }
            // Count and page run at the same time on two threads sharing ctm. Both are joined
            // before its count and dt fields are read.
            CaseThreadMethod ctm = new CaseThreadMethod();
            ctm.sqlCount = sqlCount;
            ctm.sqlDt = strDG;
            Thread threadCount = new Thread(new ParameterizedThreadStart(ctm.GetRecordCount));
            threadCount.Start(ctm);
            Thread threadDT = new Thread(new ParameterizedThreadStart(ctm.GetDataTable));
            threadDT.Start(ctm);
            threadCount.Join();
            threadDT.Join();
            totalNum = ctm.count;
            DataTable dataTable = ctm.dt;

            // A null table gives code 1004 and a null result.
            if (dataTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // One batched delay lookup for the whole page, matched to each case in memory below.
            List<DelayInfo> flowCaseDetails = EventMethod.ApplyDelayQuery(dataTable.AsEnumerable().Select<DataRow, string>((DataRow c) => c.Field<string>("工单编号")).ToList<string>());

            Dictionary<string, List<string>> dicField = new Dictionary<string, List<string>>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow row = dataTable.Rows[i];
                CaseItemNew item = new CaseItemNew();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                // Station comes from 处理站点 here, because the V3 SQL has no 承办部门 column.
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);

                if (!string.IsNullOrWhiteSpace(userId))
                {
                    // 关注 exists only when userId was passed to GetCaseOverviewBoxSqlV3.
                    item.IsFav = DBTool.ToInt(row["关注"]);
                }

                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);//新加字段
                item.caseState = DBTool.ToString(row["工单当前状态"]);//新加字段


                List<string> summaryField = new List<string>();
                // Summary field names are cached per event name for this call, so repeated events
                // cost a single lookup.
                if (!dicField.ContainsKey(item.EventName))
                {
                    summaryField = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");//摘要字段
                    dicField.Add(item.EventName, summaryField);
                }
                else
                {
                    summaryField = dicField[item.EventName];
                }

                //摘要的名称和内容
                string[] summaryFields = summaryField[0].Split(',');
                for (int j = 0; j < summaryFields.Length; j++)
                {
                    // Blank summary values are skipped, so Summary and SummaryDetail list only
                    // filled fields.
                    if (!string.IsNullOrWhiteSpace(dataTable.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += dataTable.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += summaryFields[j] + "：" + dataTable.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                //去掉最后一个&emsp;
                int lastLen = item.SummaryDetail.Trim().LastIndexOf('&');
                if (lastLen >= 0 && item.SummaryDetail.Trim().Substring(lastLen).Length == 6)
                { item.SummaryDetail = item.SummaryDetail.Remove(lastLen).Trim(); }
                //去掉摘要最后一个-
                lastLen = item.Summary.Trim().LastIndexOf('—');
                // Removes the trailing '—' separator left by the loop, as in the other case list.
                if (lastLen >= 0 && item.Summary.Trim().Substring(lastLen).Length == 1)
                { item.Summary = item.Summary.Remove(lastLen).Trim(); }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);

                // One overtime lookup per row: index 0 is the flag and index 1 the info text.
                List<string> oT = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = oT[0];
                item.OverTimeInfo = oT[1];

                item.delayInfo = flowCaseDetails.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);


                ////热线工单查询额外信息
                if (flowName == "热线工单处理流程")
                {
                    // Runs only for the exact hotline flow name, and costs two extra queries per
                    // row.
                    var hotlineDt = DataBaseHelper.ExecuteDataTable("select * from 热线工单处理过程表 where 工单编号 = '" + EscapeSql(item.CaseNo) + "'");
                    if (hotlineDt != null && hotlineDt.Rows.Count > 0)
                    {
                        item.arriveMan = DBTool.ToString(hotlineDt.Rows[0]["到场人员"]);
                        item.arriveTime = DBTool.ToString(hotlineDt.Rows[0]["到场时间"]);
                        item.arriveInfo = DBTool.ToString(hotlineDt.Rows[0]["到场描述"]);
                        item.dealInfo = DBTool.ToString(hotlineDt.Rows[0]["处理描述"]);
                        item.dealRemark = DBTool.ToString(hotlineDt.Rows[0]["处理备注"]);
                    }

                    string getSlRemark = @"select 受理备注 from  热线工单事件表 where 事件编号 = '" + EscapeSql(item.EventCode) + "'";
                    item.slRemark = DBTool.ToString(DataBaseHelper.ExecuteScalar(getSlRemark));
                }

                items.Add(item);

            }
            // Returns the rows in the order of the paged table.
            return items;
        }



        //抽取出来一个拼接工单总列表的sql
        /// <summary>
        /// 获取案件集中面版 工单总览 方法
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSqlV3(string sysType = "业务系统", string eventType = "", string businessType = "",
            string operType = "", string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
            string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reporDateFrom = "",
            string reporDateTo = "", string dcMan = "")
        {
            string errMsg = "";
            // Step one reads the configs matching the business type, event name, flow name and
            // system type filters. Like V2, but with no department or underDept handling.
            string sqlStr = @" select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1";

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sqlStr += string.Format(" and 工单事件配置表.业务类型 in ({0}) ",
                    string.Join(",",
                    businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sqlStr += string.Format(" and 工单事件配置表.事件名称 in ({0}) ",
                    string.Join(",",
                    eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sqlStr += string.Format(" and 工单事件流程配置表.[流程名称] in ({0}) ",
                    string.Join(",",
                    flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            // Same permission rule as V2: "业务系统" excludes ",工程管理", and any other value requires
            // ",<sysType>" in 事件权限.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        {
                            sqlStr += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                            break;
                        };
                    case "工程管理":
                        {
                            sqlStr += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                            break;
                        };
                    default:
                        {
                            sqlStr += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                            break;
                        };
                }
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr);
            // No matching configuration gives an empty string, which the caller turns into an
            // empty list.
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            //获取最大摘要字段的个数
            int maxLen = 0;
            // maxLen sets how many 摘要 columns every union branch must carry.
            foreach (DataRow value in dt.Rows)
            {
                maxLen = Math.Max(value["摘要字段"].ToString().Split(',').Length, maxLen);
            }

            //拼接多个工单表的语句字段保持一致
            sqlStr = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> noExitList = new List<string>();
            // Builds one select per config joined by union all, each padded to maxLen summary
            // columns so the branches line up.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow item = dt.Rows[i];
                //获取摘要字段的集合
                string[] summaryFields = item["摘要字段"].ToString().Split(',');

                string selectBizTable = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", item["事件主表"].ToString());
                if (summaryFields.Length != 0)
                {
                    selectBizTable += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFields.Select(a => string.Format("'{0}'", a)).ToList()));
                }
                //一次查询所有
                DataTable dataDetials = DatabaseHelper.Instance.ExecuteDataTable(selectBizTable);

                // For example, with maxLen 3 a config that has two summary fields gets ",'' as
                // 摘要2".
                for (int j = 0; j < maxLen; j++)
                {
                    bool IsExitColumn = false;

                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {//为摘要添加空字段
                        sqlStr += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int p = 0; p < dataDetials.Rows.Count; p++)
                        {
                            if (dataDetials.Rows[p]["字段名"].ToString().Equals(summaryFields[j]))
                            {
                                // date and datetime summary columns become 'yyyy-mm-dd hh:mi:ss'
                                // text through style 20; the rest become varchar(500).
                                if (dataDetials.Rows[p]["DATA_TYPE"].ToString().Equals("datetime") || dataDetials.Rows[p]["DATA_TYPE"].ToString().Equals("date"))
                                {//将时间字符转换
                                    sqlStr += string.Format(",convert(varchar(500),{0},20) as 摘要{1}", summaryFields[j], j);
                                }
                                else
                                {
                                    sqlStr += string.Format(",convert(varchar(500),{0}) as 摘要{1}", summaryFields[j], j);
                                }

                                IsExitColumn = true;
                                break;
                            }
                        }
                        // A configured field with no real column still yields an empty slot, which
                        // keeps the branch widths equal.
                        if (!IsExitColumn)
                        { sqlStr += ",'' as 摘要" + j; }
                    }
                }

                //在工单表中添加是否删除字段
                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref errMsg))
                { noExitList.Add(item["事件主表"].ToString()); }

                sqlStr += " from " + item["事件主表"].ToString() + " where 事件名称 = '" + item["事件名称"].ToString() + "'";
                // Stops before adding union all after the last config.
                if (i + 1 >= (dt.Rows.Count))
                {
                    break;
                }
                sqlStr += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            //添加是否删除字段
            if (noExitList.Count > 0)
            {
                // Adds int 是否删除 columns to main tables that lack one before the SQL is returned,
                // because every branch selects that column.
                DatabaseHelper.Instance.InsertColumn(noExitList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }

            // Keeps the highest-ID0 LANDFLOWGLOB row per case among the three listed 历史标志/已办事件
            // pairs. Unlike V2, there is no pair for 历史标志 1 with a null 已办事件, and there is no
            // underDept variant.
            string reprotTime = @"(SELECT
                                *
                                FROM
                                (SELECT
                                    *, Row_Number() OVER(
                                        partition BY landEx.案件编号

                                        ORDER BY

                                            landEx.ID0 DESC
                                    ) AS b

                                FROM  LANDFLOWGLOB landEx
                                where (历史标志 = 1 and 已办事件 IS NOT NULL)
                                      or (历史标志 = 0 and 已办事件 IS NULL)
                                      or (历史标志 = 16 and 已办事件 is NULL)
                                ) t21 where b = 1) ";
            

            // Same outer join chain as V2 but with no FLOW_USER_ROLE or FLOW_GROUPS joins. There
            // is no 承办部门 column, and a case is not dropped or repeated because of its handler's
            // groups.
            sqlStr = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join {1} landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sqlStr, reprotTime);
            // Adding this join directly after the flowConfig join keeps it inside the inner query.
            // Only cases whose process record names dcMan as 到场人员 remain, and only when flowName
            // is exactly the hotline flow name.
            if(flowName == "热线工单处理流程" && !string.IsNullOrWhiteSpace(dcMan))
            {
                sqlStr += " join 热线工单处理过程表 caseT on caseJoin.工单编号 = caseT.工单编号 and caseT.到场人员 = '" + EscapeSql(dcMan) + "'";
            }
            if (string.IsNullOrWhiteSpace(userId))
            {
                sqlStr = string.Format("select mainTable.* from ({0}) mainTable ", sqlStr);
            }
            else
            {
                // The left join to 工单用户关注表 sets 关注 to 1 or 0 for this user without dropping rows.
                sqlStr = string.Format("select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sqlStr, EscapeSql(userId));
            }

            // "where 1=1" lets each filter below be appended as " and ...".
            sqlStr += " where 1=1 ";

            // Each comma-separated station becomes a substring match, combined with or. For
            // example, "a,b" gives " and ( 处理站点 like '%a%' or 处理站点 like '%b%' )".
            if (!string.IsNullOrWhiteSpace(station)) //处理站点模糊查询
            {
                string[] stations = station.Split(',');
                List<string> zdz = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    zdz.Add(" 处理站点 like '%" + EscapeSql(stations[i]) + "%' ");
                }
                sqlStr += " and (" + string.Join("or", zdz) + ")";
            }


            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sqlStr += string.Format(" and 事件状态 in ({0}) ",
                    string.Join(",",
                    eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }
            // The keyword is escaped once and then used for every column; the summary part adds
            // one or-clause per 摘要 column up to maxLen.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSql(eventInfo.Trim());
                sqlStr += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);

                string strSummaries = "";
                for (int i = 0; i < maxLen; i++)
                {
                    strSummaries += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                }
                sqlStr += strSummaries + ")";
            }
            // Both bounds are needed. A dateFrom that does not parse leaves DateTime.MinValue as
            // the lower bound.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateTime = DateTime.Now;
                DateTime.TryParse(dateFrom, out dateTime);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");//解决会先转化MM/DD/YYYY，当日期为DD/MM/YYYY会报错
                DateTime ltime = ToolMethod.GetRightDateTo(dateTo);
                sqlStr += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dateTime.ToString(), ltime.ToString());
            }

            // Works like the 承办时间 range above, but on 上报时间. The culture set here also stays on the
            // calling thread.
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime dateTime = DateTime.Now;
                DateTime.TryParse(reporDateFrom, out dateTime);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");//解决会先转化MM/DD/YYYY，当日期为DD/MM/YYYY会报错
                DateTime ltime = ToolMethod.GetRightDateTo(reporDateTo);
                sqlStr += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateTime.ToString(), ltime.ToString());
            }

            if (!string.IsNullOrWhiteSpace(operType))
            {
                sqlStr += string.Format(" and 操作类型='{0}'", EscapeSql(operType));
            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sqlStr += string.Format(" and 流程名称 in ({0})",
                    string.Join(",",
                    flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sqlStr += string.Format(" and 节点名称 in ({0})",
                    string.Join(",",
                    flowNodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)).Trim()).ToList())
                    );
            }

            // Each value is escaped and trimmed before it is quoted. For example, "0, 1" gives in
            // ('0','1').
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sqlStr += string.Format(" and 是否结束 in ({0})",
                    string.Join(",",
                    caseState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a).Trim())).ToList())
                    );
            }

            // Hides rows whose 是否删除 is 1; rows with null or any other value stay.
            sqlStr += " and (是否删除 is null or 是否删除 <> 1)";

            return sqlStr;
        }

        /// <summary>
        /// 转义拼接到SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote, so O'Neil becomes O''Neil inside a quoted literal. A
            // null value is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
