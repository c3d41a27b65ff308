/*
 * Builds one user's in-progress (doing) and finished (done) work-order lists, along with the
 * per-state counts shown beside them. Each list method takes its SQL text from EventMethod and
 * wraps it with extra filters and a count of time-limit records. It then runs a count query over
 * the unpaged text and a paged data query on two threads, and both threads write into one
 * CaseThreadMethod. Every loaded row becomes a CaseItem, filled in by further per-row lookups of
 * next flow nodes, summary text, overtime, delay and read time. The code "0000" with an empty
 * errMsg means success, while a failure sets a code and errMsg and returns null.
 */
using TelnoDex.BLL;
using TelnoDex.Common;
using TelnoDex.DAL;
using TelnoDex.DAO;
using TelnoDex.Model;
using TelnoDex.TimeControl;
using TelnoDex.WorkFlow;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using MelveTec.EgovInterface;
using TelnoDex.Model.FlowConfig;
using TelnoDex.Tool;
using MelveTec.WorkFlowDotNet.Context;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using CityWorkFlow.Module;

namespace TelnoDex
{
    /// <summary>
    /// 工单的办理
    /// </summary>
    public partial class EventManageOper
    {
        /// <summary>
        /// 获取当前用户在办箱工单列表
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排列顺序</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="eventState">事件状态<待处理、已处理、在办></param>
        /// <param name="flowName">流程名称</param>
        /// <param name="eventInfo">包含的信息（事件名称、部件、摘要信息）</param>
        /// <param name="dateFrom">上报时间开始</param>
        /// <param name="dateTo">上报时间结束</param>
        /// <param name="totalNum">总条数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<CaseItem> GetCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex, string sortFields,
                            string direction, string businessType, string operType, string eventState, string caseStatus,string flowName, 
                                string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, out int totalNum, 
                                            out string statusCode, out string errMsg, string sysType = "")
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            //检索条件
            List<CaseItem> items = new List<CaseItem>();
            // Every filter argument is handed to the base query. Everything below only wraps that
            // query as a subquery, so it depends on the query's column names such as 案件编号, 活动名称
            // and the numbered 摘要 columns.
            string sql = EventMethod.GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName,isFav, caseStatus);
            #region 是否已读的条件处理
            // Read state is judged per case and node. A row counts as read when this user has a
            // history record with 移交方向 0 for the same case number and activity name. The history
            // side is grouped by case and node, so the left join adds at most one match and never
            // duplicates list rows. "1" keeps read rows, "0" keeps unread rows, and any other
            // non-empty value joins without filtering.
            if (!string.IsNullOrEmpty(isReaded))
            {
                // The history table stores the operator's name rather than the ID, so the ID is
                // resolved to a name first. A null name is treated as empty, and quotes are
                // doubled to keep the name inside its literal.
                string sUserName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                sql = @"SELECT T.* FROM (" + sql + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" +
                        (sUserName ?? "").Replace("'", "''") + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1")
                    sql += " WHERE H.工单编号 IS NOT NULL";
                else if (isReaded == "0")
                    sql += " WHERE H.工单编号 IS NULL";
            }
            #endregion
            // Adds 时限记录, the number of time-limit records for each case; the row loop uses it to
            // skip the overtime lookup for cases that have none. DISTINCT collapses rows that are
            // identical in every column.
            sql = string.Format("select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1",sql);
            #region 多线程获取SQL数据表和总数
            CaseThreadMethod ctm = new CaseThreadMethod();
            // The count query is captured before paging is applied, so totalNum covers every
            // matching row and not just the current page.
            ctm.sqlCount = sql; //用于获取总数
            // Paging applies only when page size, page index and sort fields are all given;
            // otherwise the whole result is loaded. Example: pageSize 20 and pageIndex 3 give
            // start 41 and end 61, and these are the bounds passed to GetPagedQuerySql2.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int funNumStart = pageSize * (pageIndex - 1) + 1; //本页开始得数据
                int funNumEnd = pageSize * pageIndex + 1; //本页结束的数据
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, funNumStart, funNumEnd, (direction == "desc"));
            }
            ctm.sqlDt = sql;
            // The count and data queries run in parallel on two threads that share ctm. Both Join
            // calls must finish before ctm.count or ctm.dt are read, because each thread writes
            // its result into that shared object.
            Thread threadCount = new Thread(new ParameterizedThreadStart(ctm.GetRecordCount));
            threadCount.Start(ctm);
            Thread thread = new Thread(new ParameterizedThreadStart(ctm.GetDataTable));
            thread.Start(ctm);
            threadCount.Join();
            thread.Join();
            totalNum = ctm.count;
            DataTable dtTemp = ctm.dt;
            #endregion
            // A null table marks a failed query. The caller then gets null with code 1004 rather
            // than an empty list.
            if (dtTemp == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // The delay lookup runs once for all case numbers on the page and is filtered per row
            // further down, instead of one query per case.
            List<string> activeIDArr = (from c in dtTemp.AsEnumerable() select c.Field<string>("案件编号")).ToList();
            List<DelayInfo> delayInfos = EventMethod.ApplyDelayQuery(activeIDArr);
            // Caches the summary field descriptions by event name, so each event type is looked up
            // at most once per call.
            Dictionary<string, List<string>> eventSummarys = new Dictionary<string, List<string>>();
            // The customer-service case number column may be absent from the base query. -1 marks
            // that case, and the loop then leaves CaseNoExtend unset.
            int pubNmCallerColumnIndex = dtTemp.Columns.Contains("客服工单编号") ? dtTemp.Columns.IndexOf("客服工单编号") : -1;
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow dr = dtTemp.Rows[i];
                #region 事件节点信息
                CaseItem item = new CaseItem();
                item.CaseNo = DBTool.ToString(dr["案件编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.StepID = DBTool.ToString(dr["ID0"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);
                item.GeoPath = Convert.ToString(dtTemp.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dtTemp.Rows[i]["区域位置"]);
                // For both the arrival and feedback flags, an empty value becomes "0", "-1" leaves
                // the property at its default, "1" maps to 1 and every other value maps to 0.
                string isArrive = Convert.ToString(dtTemp.Rows[i]["是否已到位"]);
                if (string.IsNullOrEmpty(isArrive)) isArrive = "0";
                if (isArrive != "-1") item.IsArrive = isArrive == "1"? 1:0;
                string isFeddback = Convert.ToString(dtTemp.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(isFeddback)) isFeddback = "0";
                if (isFeddback != "-1") item.IsFeedback = isFeddback == "1" ? 1 : 0;
                //根据ActiveID查找下一个节点
                MelveTec.WorkFlowModel.Entity.MwFlowNode[] argActiveType = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(item.ActiveID));
                if (argActiveType != null && argActiveType.Length != 0)
                {
                    List<MelveTec.WorkFlowModel.Entity.MwFlowNode> nodeList = new List<MelveTec.WorkFlowModel.Entity.MwFlowNode>(argActiveType);
                    // When there are several next nodes they are ordered by
                    // MwFlowNodeSequenceComparer, so NextNodeID and NextNodeName list IDs and
                    // names in matching comma-separated positions. With no next node, the ID is
                    // "0" and the name is empty.
                    if (nodeList.Count > 1)
                    {
                        nodeList.Sort(new MwFlowNodeSequenceComparer());
                    }
                    item.NextNodeID = string.Join(",", nodeList.Select(x => x.ID));
                    item.NextNodeName = string.Join(",", nodeList.Select(x => x.Name));
                }
                else
                {
                    item.NextNodeID = "0";
                    item.NextNodeName = "";
                }
                #endregion
                item.ActiveName = DBTool.ToString(dr["活动名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                item.UnderTakeManID = DBTool.ToString(dr["承办人ID"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.PreUnderTakeMan = DBTool.ToString(dr["前承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);
                item.caseState = DBTool.ToString(dr["工单当前状态"]);//工单当前状态，是在办还是办结
                item.IsFav = DBTool.ToInt(dr["关注"]);
                item.LastFeedbackTime = DBTool.ToDateString(dr["最新反馈时间"]);
                // A positive 工单是否反馈 value forces IsFeedback to 1, overriding whatever the 是否已反馈
                // flag gave above.
                if (DBTool.ToInt(dr["工单是否反馈"]) > 0)
                {
                    item.IsFeedback = 1;
                }
                item.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(item.FlowName, item.ActiveName));
                List<string> singleEventSummary = new List<string>();
                if (!eventSummarys.ContainsKey(item.EventName))
                {
                    singleEventSummary = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");//获取摘要字段的描述
                    eventSummarys.Add(item.EventName, singleEventSummary);
                }
                else
                {
                    singleEventSummary = eventSummarys[item.EventName];
                }
                // The first element of the summary list is a comma-separated list of field
                // descriptions, and description j labels column 摘要j. Their count therefore decides
                // how many 摘要 columns are read, and each of those columns must exist in the result
                // or the indexer throws. Blank values are skipped without leaving an empty slot.
                string[] discriptionArr = singleEventSummary[0].Split(',');
                for (int j = 0; j < discriptionArr.Length; j++)
                {
                    if (string.IsNullOrWhiteSpace(dtTemp.Rows[i]["摘要" + j].ToString()))
                    {
                        continue;
                    }
                    item.Summary += dtTemp.Rows[i]["摘要" + j].ToString() + " — "; //用于简要摘要展示
                    item.SummaryDetail += discriptionArr[j] + '：' + dtTemp.Rows[i]["摘要" + j].ToString() + "&emsp;";//用于详情展示
                }
                // Strips the trailing separators. Example: descriptions 地址,类型 with values A and B
                // build "地址：A&emsp;类型：B&emsp;" and "A — B — ". The last & starts the six-character
                // &emsp;, so it is cut, and after trimming the last — is the final character, so
                // it goes too. The results are "地址：A&emsp;类型：B" and "A — B".
                int index = item.SummaryDetail.Trim().LastIndexOf('&');//去掉末尾的分隔符
                if (index >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(index).Length == "&emsp;".Length)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                    }
                }
                index = item.Summary.Trim().LastIndexOf('—');//去掉末尾的分隔符
                if (index >= 0)
                {
                    if (item.Summary.Trim().Substring(index).Length == "—".Length)
                    {
                        item.Summary = item.Summary.Remove(index).Trim();
                    }
                }
                item.DoingPage = DBTool.ToString(dr["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);
                // Overtime details are queried only for cases that have time-limit records. The
                // four returned values are read in the order IsOverTime, OverTimeInfo, OverTimeID,
                // OverTimeSec.
                if (DBTool.ToInt(dr["时限记录"]) > 0)
                {
                    List<string> overTime = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                    item.IsOverTime = overTime[0];
                    item.OverTimeInfo = overTime[1];
                    item.OverTimeID = overTime[2];
                    item.OverTimeSec = overTime[3];
                }                
                // IsApplyDelay is "1" whenever at least one delay record carries this case number.
                item.delayInfo = delayInfos.Where(d => d.caseNo == item.CaseNo).ToList();//延期信息
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";//是否有申请延期
                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);
                item.IsReport = DBTool.ToString(dr["是否上报"]);
                item.InterfaceConfig = DBTool.ToString(dr["接口配置"]);
                // This is one extra query per row: the time this user first opened the case at its
                // current activity, according to the history table.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo,item.ActiveName, userID);
                if (pubNmCallerColumnIndex > -1)
                {
                    item.CaseNoExtend = DBTool.ToString(dr["客服工单编号"]);
                }
                items.Add(item);
            }
            return items;
        }
        /// <summary>
        /// 获取流程名称取值，用于保证流程的唯一性
        /// </summary>
        /// <param name="userID">用户ID</param> 
        /// <param name="sysType">系统类型 MOBILE|PC</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public List<string> GetDoingBoxFlowNameList(string userID, string sysType, out string statusCode, out string errMsg)
        {
            // Runs the doing-box query for the user and system type with every other filter empty,
            // then groups by 流程名称 so each flow is listed once. Empty names are dropped, and a
            // query failure returns null with code 2001.
            errMsg = "";
            statusCode = "0000";
            List<string> flowNames = new List<string>();

            //检索条件
            string sql = EventMethod.GetDoingBoxSql(userID, sysType, "", "", "", "", "", "", "", "", "");
            sql = string.Format("select 流程名称 from ({0}) T1 group by 流程名称", sql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                errMsg = "EX2001：无法获取工单办理的流程名称，请联系开发人员，原因可能为【" + errMsg + "】";
                statusCode = "2001";
                return null;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (DBTool.ToString(dr["流程名称"]) != "")
                        flowNames.Add(DBTool.ToString(dr["流程名称"]));
                }
            }
            return flowNames;
        }
        /// <summary>
        /// 获取案件的读取时间
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public string GetReadCaseTime(string caseNo,string nodeName = "",string userID = "")
        {
            // The read time is the 操作时间 of a history record with 移交方向 0 for this case and node.
            // Given a user ID, the search is narrowed to that user's name; with an empty ID any
            // operator's record counts. An empty string is returned when no record exists.
            string username = "";
            if (!string.IsNullOrWhiteSpace(userID))
                username = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));//登录用户
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'",
                (caseNo ?? "").Replace("'", "''"), (nodeName ?? "").Replace("'", "''"));
            if(!string.IsNullOrWhiteSpace(username))
            {
                sql += string.Format(" and 操作人名称 = '{0}'",username.Replace("'", "''"));
            }
            object time = DatabaseHelper.Instance.ExecuteScalar(sql);
            if (time == null)
            {
                return "";
            }
            return DBTool.ToDateString(time);
        }
        /// <summary>
        /// 获取在办箱事件状态数量
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="businessType">事件类别</param>
        /// <param name="operType">业务类型</param>
        /// <param name="eventState">事件是否超时|是否延期</param>
        /// <param name="eventInfo">事件名称|地址|部件类别|摘要|编号</param>
        /// <param name="dateFrom">上报时间-起</param>
        /// <param name="dateTo">上报时间-止</param>
        /// <param name="statusCode">统一错误码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<EventItemState> GetDoingEventStateNum(string userID, string businessType, string operType, string eventState, string eventInfo, string dateFrom,
                string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            //检索条件
            string sql = EventMethod.GetDoingBoxSql2(userID, "", businessType, operType, eventState, "", eventInfo, dateFrom, dateTo);
            // Counts rows per 事件状态 over the doing-box result filtered by the same arguments as the
            // list.
            sql = string.Format("select 事件状态,count(事件状态) 数量 from ({0}) T group by 事件状态", sql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取是在办箱事件状态失败，" + errMsg;
                return null;
            }
            List<EventItemState> result = new List<EventItemState>();
            int eventAllNum = 0;
            // Seeding the fixed states with 0 makes each of them appear in the result even when no
            // row has that state. States the database returns outside this set are appended after
            // them.
            Dictionary<string, int> eventState1 = new Dictionary<string, int>{
                {"全部",0},{"待处理",0},{"待审核",0},{"在办",0},{"撤回",0},{"退单",0},{"已办结",0},{"无效",0},{"已处理",0},
            };
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItemState eis = new EventItemState();
                eis.Status = dt.Rows[i]["事件状态"].ToString();
                eis.Num= Convert.ToInt32(dt.Rows[i]["数量"]);
                //下面是全部的数量
                if (string.IsNullOrEmpty(eventState) || eventState.Split(',').Contains(eis.Status))
                {
                    eventAllNum += eis.Num;
                }
                if (eventState1.ContainsKey(eis.Status))
                {
                    eventState1[eis.Status] = eis.Num;
                }
                else
                {
                    eventState1.Add(eis.Status, eis.Num);
                }
            }
            // 全部 is written after the loop, so it holds the filtered sum even if the database
            // returned a state with that name.
            eventState1["全部"] = eventAllNum;
            foreach (var kv in eventState1)
            {
                EventItemState eis = new EventItemState();
                eis.Status = kv.Key;
                eis.Num = kv.Value;
                result.Add(eis);
            }

            statusCode = "0000";
            errMsg = "";
            return result;
        }
        /// <summary>
        /// 获取当前用户办结箱事件列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排列顺序</param>
        /// <param name="sysType">系统类型【MOBILE|PC】</param>
        /// <param name="eventType">事件类别</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件是否超时|是否延期</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">节点名称</param>
        /// <param name="eventInfo">事件名称|地址|部件类别|摘要|编号</param>
        /// <param name="dateFrom">上报时间-起</param>
        /// <param name="dateTo">上报时间-止</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">失败信息</param>
        /// <returns></returns>
        public List<CaseItem> GetCurrentUserDoneBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType,
                     string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom,
                     string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            //检索条件
            List<CaseItem> items = new List<CaseItem>();
            string sql = EventMethod.GetDoneBoxSql(userID, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo);
            // An empty query text means there is nothing to list, so an empty list is returned
            // with success code instead of null.
            if (string.IsNullOrEmpty(sql))
            {
                return items;
            }
            #region 多线程获取SQL数据表和总数
            CaseThreadMethod ctm = new CaseThreadMethod();
            // Uses the same scheme as the doing box: the count covers the unpaged text, and the
            // count and page queries run on two joined threads.
            ctm.sqlCount = sql; //用于获取总数
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int funNumStart = pageSize * (pageIndex - 1) + 1; //本页开始得数据
                int funNumEnd = pageSize * pageIndex + 1; //本页结束的数据
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, funNumStart, funNumEnd, (direction == "desc"));
            }
            ctm.sqlDt = sql;
            Thread threadCount = new Thread(new ParameterizedThreadStart(ctm.GetRecordCount));
            threadCount.Start(ctm);
            Thread thread = new Thread(new ParameterizedThreadStart(ctm.GetDataTable));
            thread.Start(ctm);
            threadCount.Join();
            thread.Join();
            totalNum = ctm.count;
            DataTable dtTemp = ctm.dt;
            #endregion
            if (dtTemp == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Any exception during row mapping, including a failed per-row query, turns the whole
            // result into null with code 1004.
            try
            {
                //用于存储已获取的摘要字段描述,避免反复查数据库
                Dictionary<string, List<string>> eventSummarys = new Dictionary<string, List<string>>();
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    DataRow dr = dtTemp.Rows[i];
                    CaseItem item = new CaseItem();
                    item.CaseNo = DBTool.ToString(dr["案件编号"]);
                    item.EventCode = DBTool.ToString(dr["事件编号"]);
                    item.EventState = DBTool.ToString(dr["事件状态"]);
                    item.EventName = DBTool.ToString(dr["事件名称"]);
                    item.Station = DBTool.ToString(dr["处理站点"]);
                    item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                    item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                    item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                    item.XY = DBTool.ToString(dr["坐标位置"]);
                    item.StepID = DBTool.ToString(dr["ID0"]);
                    item.FlowName = DBTool.ToString(dr["流程名称"]);
                    item.FlowID = DBTool.ToString(dr["流程ID"]);
                    item.ActiveID = DBTool.ToString(dr["活动ID"]);
                    item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                    item.Direction = DBTool.ToString(dr["移交方向"]);
                    item.BusinessType = DBTool.ToString(dr["业务类型"]);
                    item.FinishTime = DBTool.ToDateString(dr["办结时间"]);

                    //获取关联步骤，有后续步骤说明办完了，返回数量=1只有一条，其他返回null，返回的是ID=Stepid的后续步骤
                    string sqlQuery = string.Format(@"SELECT ID0 FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) 
                                        FROM LANDFLOWGLOB WHERE ( 现状标志 = 1 AND 历史标志 <> 1 )) t WHERE rid = 1 and PRESTEP={0} and 案件编号='{1}' and isnull(已办事件, '') = ''", item.StepID, (item.CaseNo ?? "").Replace("'", "''"));

                    // The inner query keeps, per case, only the newest current step (现状标志 1, 历史标志
                    // not 1, highest ID0). NextStepID is filled only when that step has this row's
                    // step as PRESTEP and its 已办事件 is still empty, meaning the step handed on from
                    // here is still open.
                    item.NextStepID = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlQuery));
                    item.IsOver = DBTool.ToString(dr["是否结束"]);
                    item.ActiveName = DBTool.ToString(dr["节点名称"]);

                    //查找下一步操作的单位或部门，上一步流程结束[是否结束为0]，下一个环节还没有展开，此时没有环节名称，需通过工单id获取当前所在的最后
                    //一个环节（暂时可以这么理解），如果关联到一个多条记录，这种办法就不靠谱了；而是历史记录的第一个录入人员
                    if (string.IsNullOrEmpty(item.ActiveName) && item.IsOver != "1")
                    {
                        string sqlstr = @"select [活动名称] from [FLOWDOINGCASE] 
                                      where [案件编号]='" + (item.CaseNo ?? "").Replace("'", "''") + "' order by ID0 desc";
                        item.ActiveName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlstr));
                    }
                    
                    // This per-row lookup returns the nodes of this case that this user handled.
                    item.UndertakeNodes = FlowMethod.GetUndertakeNodesByUserID(item.CaseNo,userID);
                    List<string> singleEventSummary = new List<string>();
                    if (!eventSummarys.ContainsKey(item.EventName))
                    {
                        singleEventSummary = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");//获取摘要字段的描述
                        eventSummarys.Add(item.EventName, singleEventSummary);
                    }
                    else
                    {
                        singleEventSummary = eventSummarys[item.EventName];
                    }
                    // Summary and detail text are built and trimmed exactly as in the doing box.
                    string[] discriptionArr = singleEventSummary[0].Split(',');
                    for (int j = 0; j < discriptionArr.Length; j++)
                    {
                        if (string.IsNullOrWhiteSpace(dtTemp.Rows[i]["摘要" + j].ToString()))
                        {
                            continue;
                        }
                        item.Summary += dtTemp.Rows[i]["摘要" + j].ToString() + " — "; //用于简要摘要展示
                        item.SummaryDetail += discriptionArr[j] + '：' + dtTemp.Rows[i]["摘要" + j].ToString() + "&emsp;";//用于详情展示
                    }
                    int index = item.SummaryDetail.Trim().LastIndexOf('&');//去掉末尾的分隔符
                    if (index >= 0)
                    {
                        if (item.SummaryDetail.Trim().Substring(index).Length == "&emsp;".Length)
                        {
                            item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                        }
                    }
                    index = item.Summary.Trim().LastIndexOf('—');//去掉末尾的分隔符
                    if (index >= 0)
                    {
                        if (item.Summary.Trim().Substring(index).Length == "—".Length)
                        {
                            item.Summary = item.Summary.Remove(index).Trim();
                        }
                    }
                    item.DoingPage = DBTool.ToString(dr["办理页面"]);
                    item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                    item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                    item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                    item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                    item.FieldGroup = DBTool.ToString(dr["字段集"]);
                    item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                    item.EventPurview = DBTool.ToString(dr["事件权限"]);
                    item.IsCreate = DBTool.ToString(dr["是否发起"]);
                    item.IsReport = DBTool.ToString(dr["是否上报"]);
                    items.Add(item);
                }
            }
            catch (Exception)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            return items;
        }
        /// <summary>
        /// 获取办结箱事件状态数量
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="businessType">事件类别</param>
        /// <param name="eventState">事件是否超时|是否延期</param>
        /// <param name="eventInfo">事件名称|地址|部件类别|摘要|编号</param>
        /// <param name="dateFrom">上报时间-起</param>
        /// <param name="dateTo">上报时间-止</param>
        /// <param name="statusCode">统一错误码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<EventItemState> GetDoneEventStateNum(string userID, string businessType, string eventState, string eventInfo, string dateFrom,
                string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            //检索条件
            string sql = EventMethod.GetDoneBoxSql(userID, "", "", businessType, "", "", eventState, eventInfo, dateFrom, dateTo);
            sql = string.Format("select 事件状态,count(事件状态) 数量 from ({0}) T group by 事件状态", sql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取是在办箱事件状态失败，" + errMsg;
                return null;
            }
            List<EventItemState> result = new List<EventItemState>();
            int eventAllNum = 0;
            Dictionary<string, int> eventState1 = new Dictionary<string, int>{
                {"全部",0},{"待处理",0},{"待审核",0},{"在办",0},{"撤回",0},{"退单",0},{"已办结",0},{"无效",0},{"已处理",0},
            };
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItemState eis = new EventItemState();
                eis.Status = dt.Rows[i]["事件状态"].ToString();
                eis.Num= Convert.ToInt32(dt.Rows[i]["数量"]);
                //下面是全部的数量
                if (string.IsNullOrEmpty(eventState) || eventState.Split(',').Contains(eis.Status))
                {
                    eventAllNum += eis.Num;
                }
                if (eventState1.ContainsKey(eis.Status))
                {
                    eventState1[eis.Status] = eis.Num;
                }
                else
                {
                    eventState1.Add(eis.Status, eis.Num);
                }
            }
            eventState1["全部"] = eventAllNum;
            foreach (var kv in eventState1)
            {
                EventItemState eis = new EventItemState();
                eis.Status = kv.Key;
                eis.Num = kv.Value;
                result.Add(eis);
            }

            statusCode = "0000";
            errMsg = "";
            return result;
        }

    }
}
