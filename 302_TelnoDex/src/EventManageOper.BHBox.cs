/*
 * Builds a user's done-box and doing-box work-order lists from SQL, and turns each result row into
 * a CaseItem or ProjectItem. A shared SQL builder produces the base query. Optional filters are
 * added by wrapping that SQL in outer selects. The result is then counted and paged in the
 * database; the overdue filter instead filters and pages in memory. Per-row enrichment adds extra
 * queries for the next step, withdraw eligibility, read time and time limits. A summary-label
 * cache built for each call avoids repeating label lookups for the same event name.
 */
using System;
using System.Collections.Generic;
using CityServer.Model;
using System.Data;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.Linq;
using CityServer.LogManager;

namespace TelnoDex
{
    public partial class EventManageOper
    {
        /// <summary>
        /// 获取已办箱的信息列表(此方法只查询当前用户的已办理的工单)
        /// 环保行业——第一版流程设计
        /// </summary>
        public List<CaseItem> GetCurrentUserDoneBoxForBHHB(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType,
            string businessType, string flowName, string flowNodeName, string eventState, string fileCode, string eventInfo, string dateFrom, string dateTo, out int totalNum,
            out string statusCode, out string errMsg)
        {
            // The out values are set first, so the early return for empty SQL still reports
            // success with a zero total.
            totalNum = 0;
            statusCode = "0000"; errMsg = "";

            List<CaseItem> drs = new List<CaseItem>();
            int summaryCount = EventMethod.GetSummaryCount(businessType, out statusCode, out errMsg, flowName);

            string strSQL = "";
            // The base done-box query comes from the shared builder, which applies the user, type,
            // flow, node, state, text and date filters. Everything after this appends to or wraps
            // that SQL, so the column names read later must be present in its output.
            strSQL = EventMethod.GetDoneBoxSql(userID, sysType, "", businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo);

            // A file code narrows the result to cases whose water-meter installation request
            // includes a meter with that file number.
            if (!string.IsNullOrWhiteSpace(fileCode))
            {
                // FOR XML PATH('') folds all matching order numbers into one string, with a comma
                // after each one; for example, orders A1 and A2 give "A1,A2,".
                string strsql = string.Format(@"select 工单编号 + ',' from
                                                (select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2 
                                                 where t1.工单编号=t2.工单编号 and t2.档案编号='{0}') T
                                                 for xml path('')", fileCode.Replace("'", "''"));
                // The trailing comma is trimmed, so "A1,A2," becomes "A1,A2". When nothing
                // matches, the scalar converts to an empty string.
                string caseNos = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strsql)).Trim(new char[] { ',' });
                // Each number is quoted and joined to form an IN list, so "A1,A2" becomes in
                // ('A1','A2'). With no match, the list becomes a single empty quoted value.
                strSQL += string.Format(" and 案件编号 in ({0}) ", string.Join(",", caseNos.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", a))));
            }

            // An empty SQL string from the builder means there is nothing to query, so an empty
            // list is returned instead of null.
            if (string.IsNullOrEmpty(strSQL))
            {
                return drs;
            }

            // The total is counted on the unpaged SQL, so totalNum covers every matching row and
            // not just the current page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSQL, out errMsg);
            // Paging only happens when page size, page index and sort fields are all given.
            // Otherwise every row is read unsorted, and totalNum equals the row count.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The row bounds are one-based. For example, pageSize 20 and pageIndex 3 give
                // start 41 and end 61. Only the exact lowercase "desc" asks for a descending
                // order.
                int sortStart = pageSize * (pageIndex - 1) + 1;
                int sortEnd = pageSize * pageIndex + 1;
                strSQL = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSQL, QuoteSortFields(sortFields), sortStart, sortEnd, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            // A null table or any error text is reported as status "1004", and the method returns
            // null rather than an empty list.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            try
            {

                // The cache maps an event name to its summary labels, so the label lookup runs
                // once for each distinct event name per call.
                Dictionary<string, List<string>> summaryDictionary = new Dictionary<string, List<string>>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    CaseItem caseInstance = new CaseItem();
                    caseInstance.CaseNo = DBTool.ToString(dr["案件编号"]);
                    caseInstance.EventCode = DBTool.ToString(dr["事件编号"]);
                    caseInstance.EventState = DBTool.ToString(dr["事件状态"]);
                    caseInstance.EventName = DBTool.ToString(dr["事件名称"]);
                    caseInstance.Station = DBTool.ToString(dr["处理站点"]);
                    caseInstance.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                    caseInstance.ReporterName = DBTool.ToString(dr["上报人名称"]);
                    caseInstance.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                    caseInstance.XY = DBTool.ToString(dr["坐标位置"]);
                    caseInstance.StepID = DBTool.ToString(dr["ID0"]);
                    caseInstance.FlowName = DBTool.ToString(dr["流程名称"]);
                    caseInstance.FlowID = DBTool.ToString(dr["流程ID"]);
                    caseInstance.ActiveID = DBTool.ToString(dr["活动ID"]);
                    caseInstance.ActiveName = DBTool.ToString(dr["节点名称"]);
                    if (string.IsNullOrEmpty(caseInstance.ActiveName) && caseInstance.IsOver != "1")
                    {
                        caseInstance.ActiveName = DBTool.ToString(dr["节点名称"]);
                    }
                    caseInstance.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                    caseInstance.Direction = DBTool.ToString(dr["移交方向"]);
                    caseInstance.BusinessType = DBTool.ToString(dr["业务类型"]);
                    caseInstance.FinishTime = DBTool.ToDateString(dr["办结时间"]);
                    // This picks the newest row (highest ID0) for each case among current,
                    // non-history flow rows. The case is matched when that row's PRESTEP is this
                    // user's step and it has no done-event mark, which gives the step that
                    // followed the user's step.
                    string sqlNext = string.Format(@"SELECT ID0 FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) 
                                        FROM LANDFLOWGLOB WHERE ( 现状标志 = 1 AND 历史标志 <> 1 )) t WHERE rid = 1 and PRESTEP={0} and 案件编号='{1}' and isnull(已办事件, '') = ''", caseInstance.StepID, caseInstance.CaseNo);
                    // NextStepID stays empty when no such follow-on step exists.
                    caseInstance.NextStepID = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlNext));
                    caseInstance.IsOver = DBTool.ToString(dr["是否结束"]);
                    // A finished case always gets the cannot-withdraw message. Otherwise, a
                    // configuration switch decides which check marks the order as
                    // non-withdrawable. When neither check fires, DrawBack is left untouched.
                    if (caseInstance.IsOver == "1")
                    {
                        caseInstance.DrawBack = "该流程已完结，无法撤回！";
                    }
                    else
                    {
                        //根据配置判断究竟是要通知后续节点不能撤回 还是 配置的节点提示不能撤回
                        CityWorkFlow.Entity.DataDict aepr = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("阅单可撤回", "通用配置");
                        string isRevertCaseHint = "";
                        if (aepr != null) isRevertCaseHint = aepr.NODEVALUE;
                        // When the setting is "否", reading by any later handler blocks withdrawal.
                        // Every live flow row of the case is checked for a read time recorded by
                        // its own handler.
                        if (isRevertCaseHint == "否")
                        {
                            // Current, non-history rows are joined to the node table to get each
                            // live node's name. That name and the handler ID are the inputs to the
                            // read-time lookup.
                            string sql = string.Format(@"select t1.*,t2.节点名称 from LANDFLOWGLOB t1 left join FLOWNODE t2 on t1.活动ID = t2.活动ID
                                where 历史标志 = 0 and 现状标志 = 1 and 案件编号 = '{0}'", caseInstance.CaseNo);
                            EventManageOper caseChargeOper = new EventManageOper();
                            DataTable dtTmp = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                            foreach (DataRow item in dtTmp.Rows)
                            {
                                // A single non-blank read time among the live rows is enough to
                                // set the message. Later rows only set it again.
                                string readCaseTime = caseChargeOper.GetReadCaseTime(item["案件编号"].ToString(), item["节点名称"].ToString(), item["承办人ID"].ToString());
                                if (!string.IsNullOrWhiteSpace(readCaseTime))
                                    caseInstance.DrawBack = "该工单已被后续节点阅单，无法撤回！";
                            }
                        }
                        else
                        {
                            // Otherwise, the in-progress entry for the case at this node name is
                            // joined to its flow row. A non-blank done-event value there is taken
                            // as already withdrawn.
                            string strState = string.Format(@"select t2.已办事件  from  FLOWDOINGCASE t1 left join LANDFLOWGLOB t2 on t2.活动ID=t1.活动ID and t2.案件编号=t1.案件编号 where t1.案件编号='{0}' and t1.活动名称='{1}' ", caseInstance.CaseNo, caseInstance.ActiveName);
                            string state = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strState));
                            if (!string.IsNullOrWhiteSpace(state))
                            {
                                caseInstance.DrawBack = "该工单已被撤回，无法撤回！";
                            }
                        }
                    }
                    // The nodes this user handled on the case are attached, so the caller can tell
                    // which steps were theirs.
                    caseInstance.UndertakeNodes = FlowMethod.GetUndertakeNodesByUserID(caseInstance.CaseNo, userID);

                    List<string> summaryFieldName = new List<string>();
                    // On the first sight of an event name, its labels are fetched and cached.
                    // Later rows with the same name reuse the cached list.
                    if (!summaryDictionary.ContainsKey(caseInstance.EventName))
                    {
                        summaryFieldName = EventMethod.GetSummaryFieldName(caseInstance.BusinessType, caseInstance.EventName, "");
                        summaryDictionary.Add(caseInstance.EventName, summaryFieldName);
                    }
                    else
                    {
                        summaryFieldName = summaryDictionary[caseInstance.EventName];
                    }
                    // The first list entry holds comma-separated labels, and the label count
                    // decides how many columns 摘要0, 摘要1 and so on are read. For example, "地址,户名"
                    // gives two columns.
                    string[] summaryFields = summaryFieldName[0].Split(',');

                    // Blank summary columns are skipped. Each non-blank value is appended to
                    // Summary with a " — " separator, and to SummaryDetail as label：value followed
                    // by "&emsp;".
                    for (int count = 0; count < summaryFields.Length; count++)
                    {
                        string summary = dt.Rows[i]["摘要" + count].ToString();
                        if (string.IsNullOrWhiteSpace(summary))
                        {
                            continue;
                        }
                        else
                        {
                            caseInstance.Summary = caseInstance.Summary + dt.Rows[i]["摘要" + count].ToString() + " — ";
                            caseInstance.SummaryDetail = caseInstance.SummaryDetail + summaryFields[count] + "：" + dt.Rows[i]["摘要" + count].ToString() + "&emsp;";
                        }
                    }
                    // The trailing separator is stripped from the detail. The last '&' is located
                    // in the trimmed text, and it is removed only when the tail is exactly the six
                    // characters "&emsp;". For example, "地址：A&emsp;" becomes "地址：A".
                    int sdLen = caseInstance.SummaryDetail.Trim().LastIndexOf('&');
                    if (sdLen < 0) { }
                    else
                    {
                        if (caseInstance.SummaryDetail.Trim().Substring(sdLen).Length == 6)
                        {
                            caseInstance.SummaryDetail = caseInstance.SummaryDetail.Remove(sdLen).Trim();
                        }
                    }
                    // The trailing dash is stripped from the summary. "A — " trims to "A —", the
                    // last '—' sits at index 2, its tail has length 1, and Remove(2) followed by
                    // Trim leaves "A".
                    int sLen = caseInstance.Summary.Trim().LastIndexOf('—');
                    if (sLen < 0) { }
                    else
                    {
                        if (caseInstance.Summary.Trim().Substring(sLen).Length == 1)
                        {
                            caseInstance.Summary = caseInstance.Summary.Remove(sLen).Trim();
                        }
                    }
                    // These columns pass the handling-page and event-configuration details to the
                    // caller unchanged.
                    caseInstance.DoingPage = DBTool.ToString(dr["办理页面"]);
                    caseInstance.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                    caseInstance.CloseEvent = DBTool.ToInt(dr["关闭事件"]);

                    caseInstance.BusinessCode = DBTool.ToString(dr["业务编码"]);
                    caseInstance.EventMainTable = DBTool.ToString(dr["事件主表"]);
                    caseInstance.FieldGroup = DBTool.ToString(dr["字段集"]);
                    caseInstance.SummaryField = DBTool.ToString(dr["摘要字段"]);
                    caseInstance.EventPurview = DBTool.ToString(dr["事件权限"]);
                    caseInstance.IsCreate = DBTool.ToString(dr["是否发起"]);
                    caseInstance.IsReport = DBTool.ToString(dr["是否上报"]);
                    drs.Add(caseInstance);
                }
            }
            catch (Exception)
            {
                // Any exception while building the rows discards the partial list. The method then
                // reports "1004" and returns null, just like a query failure.
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            return drs;
        }

        /// <summary>
        /// 获取在办箱的信息列表 ---环保治水
        /// </summary>
        /// <param name="isOverTime">是否超时(0-未超时 1-已超时 “”-全部)</param>
        /// <param name="isReaded">是否已阅读(1-已阅读  0-未阅读  “”-全部)</param>
        public List<ProjectItem> GetCurrentUserDoingBoxForBHHBZB(string userID, int pageSize, int pageIndex, string sortFields, string direction, string businessType, string operType, string eventState, string flowName,
            string eventInfo, string dateFrom, string dateTo, string isReaded, string nodeName, string fileCode, string isFav, string isComplete, string isOverTime, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";

            List<ProjectItem> drs = new List<ProjectItem>();
            int summaryCount = EventMethod.GetSummaryCount(businessType, out statusCode, out errMsg, flowName);

            // The doing-box base query is filtered by node name and file code inside the shared
            // builder. The wrappers that follow add read, favourite, time-limit and completion
            // information.
            string strSQL = EventMethod.GetDoingBoxSqlByNodeNameForBHHB(userID, fileCode, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName);

            string userName;
            // The read filter looks the user's display name up from the numeric ID, because the
            // history table is matched by operator name and not by ID.
            if (!string.IsNullOrEmpty(isReaded))
            {
                userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                // The operation history for forward moves (移交方向=0) is grouped by order and node.
                // This joins at most one history row to each case and current activity, which
                // avoids duplicate rows.
                strSQL = "SELECT T.*,H.工单编号 FROM (" + strSQL + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + (userName ?? "").Replace("'", "''") + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                // "1" keeps only the nodes this user has already acted on, and "0" keeps the
                // untouched ones. Any other non-empty value adds the join without filtering.
                if (isReaded == "1")
                    strSQL = strSQL + " WHERE H.工单编号 IS NOT NULL ";
                else if (isReaded == "0")
                    strSQL = strSQL + " WHERE H.工单编号 IS NULL";
            }

            // isfav is '1' when this user has a follow record for the case, and '0' otherwise. The
            // time-limit join matches records whose rule ends at the current activity. DISTINCT
            // removes repeats from both joins.
            strSQL = string.Format(@"select distinct T.*,CASE when t1.ID is null then '0' else '1' end as isfav, N.ID, N.预计完成时间 from ({0}) T
                                      left join 工单用户关注表 t1 on t1.工单编号=T.案件编号 and t1.用户ID={1}
                                      left join (select  timeRec.*, timeSet.流程名称, timeSet.规则名称, timeSet.开始节点, 
				                    timeSet.结束节点, timeSet.默认时限, timeSet.时限对应字段
				                    from 工单时限记录表 timeRec
				                    left join 工单时限规则配置表 timeSet on timeRec.规则ID = timeSet.ID
				                    where 1= 1 ) N on N.工单编号 = T.案件编号 and N.结束节点 = T.活动名称", strSQL, DBTool.ToInt(userID));

            //户表报装信息关联验收表查询，是否有竣工图
            if (flowName == "户表报装流程")
            {
                // Only the installation flow joins the acceptance table. isComplete "1" or "0"
                // then filters on whether an as-built drawing is present, and other values leave
                // every row in.
                strSQL += " left join 户表报装验收表 M on M.工单编号=T.案件编号 ";
                if (isComplete == "1")
                {
                    strSQL += " where M.竣工图 is not null ";
                }
                else if (isComplete == "0")
                {
                    strSQL += " where M.竣工图 is null ";
                }
            }

            // The result is wrapped again so that later filters can always be appended with "and"
            // after "where 1=1", whatever joins came before.
            strSQL = string.Format(@"select * from ({0}) T where 1=1 ", strSQL);
            //加入是否关注的查询条件
            if (!string.IsNullOrWhiteSpace(isFav))
            {
                // The favourite filter compares against the '0'/'1' flag computed in the query
                // above.
                strSQL += string.Format(" and T.isfav='{0}'", isFav.Replace("'", "''"));
            }

            List<ProjectItem> projects = new List<ProjectItem>();

            //如果没有超时时间信息的查询条件，则直接经过分页返回数据
            if (string.IsNullOrWhiteSpace(isOverTime))
            {
                // Without an overdue filter, counting and paging work as in the done box. totalNum
                // comes from the unpaged SQL.
                totalNum = DatabaseHelper.Instance.GetRecordCount(strSQL, out errMsg);
                if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // For example, pageSize 10 and pageIndex 2 give start 11 and end 21, in the
                    // same one-based form as above.
                    int sortStart = pageSize * (pageIndex - 1) + 1;
                    int sortEnd = pageSize * pageIndex + 1;
                    strSQL = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSQL, QuoteSortFields(sortFields), sortStart, sortEnd, direction == "desc");
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "查询数据库失败" + errMsg;
                    return null;
                }

                // The summary cache and the summary-building steps match the done box. Only
                // SummaryDetail has its trailing "&emsp;" removed here.
                Dictionary<string, List<string>> summaryDictionary = new Dictionary<string, List<string>>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    ProjectItem projInstance = new ProjectItem();
                    projInstance.CaseNo = DBTool.ToString(dr["案件编号"]);
                    projInstance.AcceptNo = DBTool.ToString(dr["受理编号"]);
                    projInstance.EventCode = DBTool.ToString(dr["事件编号"]);
                    projInstance.EventName = DBTool.ToString(dr["事件名称"]);
                    projInstance.EventState = DBTool.ToString(dr["事件状态"]);
                    projInstance.Station = DBTool.ToString(dr["处理站点"]);
                    projInstance.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                    projInstance.ReporterName = DBTool.ToString(dr["上报人名称"]);
                    projInstance.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                    projInstance.XY = DBTool.ToString(dr["坐标位置"]);
                    projInstance.StepID = DBTool.ToString(dr["ID0"]);
                    projInstance.FlowName = DBTool.ToString(dr["流程名称"]);
                    projInstance.FlowID = DBTool.ToString(dr["流程ID"]);
                    projInstance.ActiveID = DBTool.ToString(dr["活动ID"]);
                    projInstance.IsFav = DBTool.ToString(dr["isfav"]);
                    // The next activities are looked up from the current activity ID. That ID must
                    // convert to a 64-bit integer, otherwise Convert throws.
                    MelveTec.WorkFlowModel.Entity.MwFlowNode[] nexts = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(projInstance.ActiveID));
                    // A null result gives "0", and otherwise the first next node's ID is used.
                    projInstance.NextNodeID = nexts == null ? "0" : nexts[0].ID.ToString();
                    projInstance.ActiveName = DBTool.ToString(dr["活动名称"]);
                    projInstance.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                    projInstance.Direction = DBTool.ToString(dr["移交方向"]);
                    projInstance.Opinion = DBTool.ToString(dr["承办意见"]);
                    projInstance.BusinessType = DBTool.ToString(dr["业务类型"]);
                    projInstance.IsBack = DBTool.ToString(dr["是否回退"]);
                    //工单节点的类型
                    projInstance.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(projInstance.FlowName, projInstance.ActiveName));
                    List<string> summaryFieldName = new List<string>();
                    if (!summaryDictionary.ContainsKey(projInstance.EventName))
                    {
                        summaryFieldName = EventMethod.GetSummaryFieldName(projInstance.BusinessType, projInstance.EventName, "");
                        summaryDictionary.Add(projInstance.EventName, summaryFieldName);
                    }
                    else
                    {
                        summaryFieldName = summaryDictionary[projInstance.EventName];
                    }
                    string[] summaryFields = summaryFieldName[0].Split(',');

                    for (int count = 0; count < summaryFields.Length; count++)
                    {
                        string summary = dt.Rows[i]["摘要" + count].ToString();
                        if (string.IsNullOrWhiteSpace(summary))
                        {
                            continue;
                        }
                        else
                        {
                            projInstance.Summary = projInstance.Summary + dt.Rows[i]["摘要" + count].ToString() + " — ";
                            projInstance.SummaryDetail = projInstance.SummaryDetail + summaryFields[count] + "：" + dt.Rows[i]["摘要" + count].ToString() + "&emsp;";
                        }
                    }

                    int attentionDetailLen = projInstance.SummaryDetail.Trim().LastIndexOf('&');
                    if (attentionDetailLen < 0) { }
                    else
                    {
                        if (projInstance.SummaryDetail.Trim().Substring(attentionDetailLen).Length == 6)
                        {
                            projInstance.SummaryDetail = projInstance.SummaryDetail.Remove(attentionDetailLen).Trim();
                        }
                    }

                    projInstance.DoingPage = DBTool.ToString(dr["办理页面"]);
                    projInstance.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                    projInstance.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                    projInstance.OperType = DBTool.ToString(dr["操作类型"]);
                    // The time-limit lookup below decides the overdue flag and its text.
                    List<string> overTimes = EventMethod.OverTimeQuery(projInstance.CaseNo, projInstance.ActiveName);
                    //待做环节 数据库时限配置查询
                    try
                    {
                        // The time-setting type is found by its full name inside this same
                        // assembly, and its static GetOutTimeInfo is called with flow name,
                        // activity name and case number.
                        System.Reflection.Assembly assembly1 = typeof(EventManageOper).Assembly; // 170 (PelraRel) is built into this assembly
                        System.Type type = assembly1.GetType("PelraRel.Code.DAL.TimeSettingOper");
                        System.Reflection.MethodInfo methodInfo1 = type.GetMethod("GetOutTimeInfo");
                        object[] parameter1 = new object[] { projInstance.FlowName, projInstance.ActiveName, projInstance.CaseNo };
                        object result = methodInfo1.Invoke(null, parameter1);
                        // Text containing "超出" marks the case overdue ("1"), and text containing
                        // "剩余" marks time remaining ("0"). "false", null or any other text leaves
                        // both fields blank.
                        if (result != null && result.ToString() != "false" && result.ToString().Contains("超出"))
                        {
                            projInstance.IsOverTime = "1";
                            projInstance.OverTimeInfo = result.ToString();
                        }
                        else if (result != null && result.ToString() != "false" && result.ToString().Contains("剩余"))
                        {
                            projInstance.IsOverTime = "0";
                            projInstance.OverTimeInfo = result.ToString();
                        }
                        else
                        {
                            projInstance.IsOverTime = "";
                            projInstance.OverTimeInfo = "";
                        }
                    }
                    catch (Exception)
                    {
                        // A missing type or method, or a throwing call, gives a blank flag and the
                        // fixed error text. The row is still added.
                        projInstance.IsOverTime = "";
                        projInstance.OverTimeInfo = "时限配置获取异常";
                    }

                    projInstance.BusinessCode = DBTool.ToString(dr["业务编码"]);
                    projInstance.EventMainTable = DBTool.ToString(dr["事件主表"]);
                    projInstance.FieldGroup = DBTool.ToString(dr["字段集"]);
                    projInstance.SummaryField = DBTool.ToString(dr["摘要字段"]);
                    projInstance.EventPurview = DBTool.ToString(dr["事件权限"]);
                    projInstance.IsCreate = DBTool.ToString(dr["是否发起"]);
                    projInstance.IsReport = DBTool.ToString(dr["是否上报"]);
                    projInstance.InterfaceConfig = DBTool.ToString(dr["接口配置"]);
                    // The read time is looked up for the current user at this activity, not for
                    // the handler of the case.
                    projInstance.ReadCaseTime = GetReadCaseTime(projInstance.CaseNo, projInstance.ActiveName, userID);
                    drs.Add(projInstance);
                }
            }
            else//如果有超时时间信息的查询条件，则需要分析时限结果
            {
                // With an overdue filter, all rows are read with no database paging, because the
                // flag only exists after the per-row lookup. The sort is added directly, and
                // "desc" in any letter case gives descending order.
                strSQL = "select * from (" + strSQL + ") T" + (string.IsNullOrWhiteSpace(sortFields) ? "" : " order by " + QuoteSortFields(sortFields) + " " + (string.Equals(direction, "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc"));
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "查询数据库失败" + errMsg;
                    return null;
                }

                Dictionary<string, List<string>> summaryDictionary = new Dictionary<string, List<string>>();
                // Rows are built the same way as in the other branch. The difference is that the
                // time-limit result sets only "1" or blank, never "0".
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    ProjectItem projInstance = new ProjectItem();
                    projInstance.CaseNo = DBTool.ToString(dr["案件编号"]);
                    projInstance.AcceptNo = DBTool.ToString(dr["受理编号"]);
                    projInstance.EventCode = DBTool.ToString(dr["事件编号"]);
                    projInstance.EventName = DBTool.ToString(dr["事件名称"]);
                    projInstance.EventState = DBTool.ToString(dr["事件状态"]);
                    projInstance.Station = DBTool.ToString(dr["处理站点"]);
                    projInstance.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                    projInstance.ReporterName = DBTool.ToString(dr["上报人名称"]);
                    projInstance.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                    projInstance.XY = DBTool.ToString(dr["坐标位置"]);
                    projInstance.StepID = DBTool.ToString(dr["ID0"]);
                    projInstance.FlowName = DBTool.ToString(dr["流程名称"]);
                    projInstance.FlowID = DBTool.ToString(dr["流程ID"]);
                    projInstance.ActiveID = DBTool.ToString(dr["活动ID"]);
                    projInstance.IsFav = DBTool.ToString(dr["isfav"]);
                    MelveTec.WorkFlowModel.Entity.MwFlowNode[] nexts = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(projInstance.ActiveID));
                    projInstance.NextNodeID = nexts == null ? "0" : nexts[0].ID.ToString();
                    projInstance.ActiveName = DBTool.ToString(dr["活动名称"]);
                    projInstance.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                    projInstance.Direction = DBTool.ToString(dr["移交方向"]);
                    projInstance.Opinion = DBTool.ToString(dr["承办意见"]);
                    projInstance.BusinessType = DBTool.ToString(dr["业务类型"]);
                    projInstance.IsBack = DBTool.ToString(dr["是否回退"]);
                    //工单节点的类型
                    projInstance.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(projInstance.FlowName, projInstance.ActiveName));
                    List<string> summaryFieldName = new List<string>();
                    if (!summaryDictionary.ContainsKey(projInstance.EventName))
                    {
                        summaryFieldName = EventMethod.GetSummaryFieldName(projInstance.BusinessType, projInstance.EventName, "");
                        summaryDictionary.Add(projInstance.EventName, summaryFieldName);
                    }
                    else
                    {
                        summaryFieldName = summaryDictionary[projInstance.EventName];
                    }
                    string[] summaryFields = summaryFieldName[0].Split(',');

                    for (int count = 0; count < summaryFields.Length; count++)
                    {
                        string summary = dt.Rows[i]["摘要" + count].ToString();
                        if (string.IsNullOrWhiteSpace(summary))
                        {
                            continue;
                        }
                        else
                        {
                            projInstance.Summary = projInstance.Summary + dt.Rows[i]["摘要" + count].ToString() + " — ";
                            projInstance.SummaryDetail = projInstance.SummaryDetail + summaryFields[count] + "：" + dt.Rows[i]["摘要" + count].ToString() + "&emsp;";
                        }
                    }

                    int attentionDetailLen = projInstance.SummaryDetail.Trim().LastIndexOf('&');
                    if (attentionDetailLen < 0) { }
                    else
                    {
                        if (projInstance.SummaryDetail.Trim().Substring(attentionDetailLen).Length == 6)
                        {
                            projInstance.SummaryDetail = projInstance.SummaryDetail.Remove(attentionDetailLen).Trim();
                        }
                    }

                    projInstance.DoingPage = DBTool.ToString(dr["办理页面"]);
                    projInstance.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                    projInstance.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                    projInstance.OperType = DBTool.ToString(dr["操作类型"]);
                    List<string> overTimes = EventMethod.OverTimeQuery(projInstance.CaseNo, projInstance.ActiveName);

                    //待做环节 数据库时限配置查询
                    try
                    {
                        System.Reflection.Assembly assembly1 = typeof(EventManageOper).Assembly; // 170 (PelraRel) is built into this assembly
                        System.Type type = assembly1.GetType("PelraRel.Code.DAL.TimeSettingOper");
                        System.Reflection.MethodInfo methodInfo1 = type.GetMethod("GetOutTimeInfo");
                        object[] parameter1 = new object[] { projInstance.FlowName, projInstance.ActiveName, projInstance.CaseNo };
                        object result = methodInfo1.Invoke(null, parameter1);
                        // Only "超出" counts here, so time-remaining rows, rows with no limit and
                        // failed lookups all end up with a blank flag.
                        if (result != null && result.ToString() != "false" && result.ToString().Contains("超出"))
                        {
                            projInstance.IsOverTime = "1";
                            projInstance.OverTimeInfo = result.ToString();
                        }
                        else
                        {
                            projInstance.IsOverTime = "";
                            projInstance.OverTimeInfo = "";
                        }
                    }
                    catch (Exception)
                    {
                        projInstance.IsOverTime = "";
                        projInstance.OverTimeInfo = "时限配置获取异常";
                    }

                    projInstance.BusinessCode = DBTool.ToString(dr["业务编码"]);
                    projInstance.EventMainTable = DBTool.ToString(dr["事件主表"]);
                    projInstance.FieldGroup = DBTool.ToString(dr["字段集"]);
                    projInstance.SummaryField = DBTool.ToString(dr["摘要字段"]);
                    projInstance.EventPurview = DBTool.ToString(dr["事件权限"]);
                    projInstance.IsCreate = DBTool.ToString(dr["是否发起"]);
                    projInstance.IsReport = DBTool.ToString(dr["是否上报"]);
                    projInstance.InterfaceConfig = DBTool.ToString(dr["接口配置"]);
                    projInstance.ReadCaseTime = GetReadCaseTime(projInstance.CaseNo, projInstance.ActiveName, userID);

                    //如果是未超时的则添加进来
                    if (isOverTime == "0" && projInstance.IsOverTime == "")
                    {
                        // isOverTime "0" keeps every row whose flag is blank, including rows with
                        // no limit and rows whose lookup failed.
                        projects.Add(projInstance);
                    }
                    //如果是超时的则添加进来
                    if (isOverTime == "1" && projInstance.IsOverTime == "1")
                    {
                        // isOverTime "1" keeps only the rows flagged overdue. Any other filter
                        // value keeps no rows.
                        projects.Add(projInstance);
                    }
                }

                // The total is the filtered count. Paging is then done in memory; for example,
                // pageSize 10 and pageIndex 2 skip 10 and take 10. Without paging, the whole
                // filtered list is returned.
                totalNum = projects.Count;
                //经过分页之后在进行返回
                drs = (pageSize > 0 && pageIndex > 0) ? projects.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList<ProjectItem>() : projects;
            }
            // In the unfiltered branch, drs was filled directly, and projects stays empty.
            return drs;
        }

        public List<ProjectItem> GetCurrentUserDoingBoxForBHGD(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType,
            string businessType, string operType, string eventState, string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, out int totalNum,
            out string statusCode, out string errMsg)
        {
            // The arguments are forwarded to another overload, with nodeName moved to the front
            // and sysType to the end.
            return GetCurrentUserDoingBoxForBHGD(nodeName, userID, pageSize, pageIndex, sortFields, direction, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isReaded, isFav, out totalNum, out statusCode, out errMsg, sysType);
        }

        private static string QuoteSortFields(string sortFields)
        {
            // A blank value is returned as it is, so callers can pass it straight on without
            // adding an ORDER BY.
            if (string.IsNullOrWhiteSpace(sortFields))
                return sortFields;
            // Each comma-separated name is trimmed and wrapped in brackets, and any ']' is
            // doubled. For example, "上报时间, 案件编号" becomes "[上报时间],[案件编号]", and "a]b" becomes
            // "[a]]b]".
            return string.Join(",", sortFields.Split(',').Select(f => "[" + f.Trim().Replace("]", "]]") + "]").ToArray());
        }
    }
}
