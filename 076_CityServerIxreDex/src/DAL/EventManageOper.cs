/*
 * Builds SQL Server queries for three work-order lists and maps each result row into a CaseItem:
 * the current user's to-do box, the user's done box and a general case overview. Each list method
 * first gets a SQL string, from EventMethod for the to-do box and from GetDoneBoxSql or
 * GetCaseOverviewBoxSqlV3 for the other two. It may wrap that string in paging, then runs a count
 * query and a data query on two threads that share one CaseThreadMethod, and waits for both. The
 * SQL builders union the main tables of every matching event configuration, pad summary columns to
 * a common count, and append filters as quoted literals escaped by SqlEscape. Rows are then
 * enriched with per-row lookups such as overtime state, delay applications, read time and next
 * workflow nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using Robot;
using TelnoDex;
using MelveTec.EgovInterface;
using System.Threading;
using CityServer.LogManager;
using TelnoDex.DAL.CaseOptimization;
using CityWorkFlow.Module;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.IxreDex.DAL
{
    /// <summary>
    /// /////////////////////////////////////纯底层访问方法////////////////////////////////////////////////////////////
    /// </summary>
    public class EventManageOper
    {
        /// <summary>
        /// 底层方法 老版本的方法 为了兼容保留
        /// 获取当前用户的办件箱中信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">分页计数 一页无数据则传-1</param>
        /// <param name="pageIndex">当前页数 一页无数据则传-1</param>
        /// <param name="sortFields">排序字段 一页无数据则传空字符串</param>
        /// <param name="direction">asc正序、desc倒序（注意：按逗号分隔的多个排序字段，每个字段都必须有一个对应的排序方向）</param>
        /// <param name="sysType">系统类型（业务系统 工程管理）</param>
        /// <param name="businessType">业务类型（派遣 居住权、流入等等）</param>
        /// <param name="operType">操作分类（收办单位,核查人员）</param>
        /// <param name="eventState">事件状态（待处理）</param>
        /// <param name="flowName">流程名称（流入人口申请流程）</param>
        /// <param name="nodeName">流程节点名称</param>
        /// <param name="eventInfo">自定义查询关键字（可筛选编号,描述信息等）</param>
        /// <param name="dateFrom">过滤起始区间</param>
        /// <param name="dateTo">过滤终止区间</param>
        /// <param name="totalNum">总的数据数</param>
        /// <param name="statusCode">错误代码</param>
        /// <param name="errMsg">错误信息</param>
        public List<CaseItem> GetCurrentUserDoingBox(string userID, int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string businessType, string operType, string eventState, string flowName, string nodeName, string eventInfo,
            string dateFrom, string dateTo, string isReaded, string isFav, out int totalNum, out string statusCode, out string errMsg, string caseStatus="")
        {
            // Compatibility overload: it only reorders its arguments into the main overload below,
            // where nodeName comes first and sysType moves to the optional last position.
            // caseStatus is forwarded unchanged, so results are identical for the same values.
            return GetCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields,
            direction,  businessType,  operType, eventState, caseStatus, flowName, eventInfo,
            dateFrom,  dateTo, isReaded, isFav, out totalNum, out statusCode, out errMsg, sysType);
        }

        /// <summary>
        /// 底层方法
        /// 获取当前用户的办件箱中信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">分页计数 一页无数据则传-1</param>
        /// <param name="pageIndex">当前页数 一页无数据则传-1</param>
        /// <param name="sortFields">排序字段 一页无数据则传空字符串</param>
        /// <param name="direction">asc正序、desc倒序（注意：按逗号分隔的多个排序字段，每个字段都必须有一个对应的排序方向）</param>
        /// <param name="sysType">系统类型（业务系统 工程管理）</param>
        /// <param name="businessType">业务类型（派遣 居住权、流入等等）</param>
        /// <param name="operType">操作分类（收办单位,核查人员）</param>
        /// <param name="eventState">事件状态（待处理）</param>
        /// <param name="flowName">流程名称（流入人口申请流程）</param>
        /// <param name="nodeName">流程节点名称</param>
        /// <param name="eventInfo">自定义查询关键字（可筛选编号,描述信息等）</param>
        /// <param name="dateFrom">过滤起始区间</param>
        /// <param name="dateTo">过滤终止区间</param>
        /// <param name="totalNum">总的数据数</param>
        /// <param name="statusCode">错误代码</param>
        /// <param name="errMsg">错误信息</param>
        public List<CaseItem> GetCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex, string sortFields, string direction,
            string businessType, string operType, string eventState, string caseStatus, string flowName, string eventInfo,
            string dateFrom, string dateTo, string isReaded, string isFav, out int totalNum, out string statusCode, out string errMsg, string sysType = "")
        {
            // Success defaults. Only the null-table branch below changes statusCode and errMsg, so
            // a normal return always carries "0000" and an empty message.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> item = new List<CaseItem>();
            // The base to-do query comes from EventMethod. Every filter argument except isReaded,
            // paging and sorting is handled there, so the steps below only wrap or page that SQL.
            string sql = EventMethod.GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName, isFav, caseStatus);

            // Read-state filter. The base query is left-joined to operation history rows written
            // by this user with 移交方向 = 0, grouped per case and node. "1" keeps rows that have such
            // a history row and "0" keeps rows that have none. Any other non-empty value adds the
            // join but no WHERE, so all rows stay.
            if (!String.IsNullOrEmpty(isReaded))
            {
                // The history table stores the operator by name rather than ID, so the numeric
                // user ID is resolved to a name first and escaped before it goes into the literal.
                string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                sql = "SELECT T.* FROM (" + sql + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + SqlEscape(userName) + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1")
                    sql += " WHERE H.工单编号 IS NOT NULL";
                else if (isReaded == "0")
                    sql += " WHERE H.工单编号 IS NULL";
            }

            // The outer wrapper adds 时限记录, the number of time-limit rows for each case. The
            // per-row loop uses it to call EventMethod.OverTimeQuery only when the count is above
            // zero. distinct removes duplicate rows that the joins can produce.
            sql = string.Format("select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", sql);

            var caseThreadMethod = new CaseThreadMethod();
            // The count SQL is captured before paging is applied, so totalNum reflects the whole
            // filtered result and not just the current page.
            caseThreadMethod.sqlCount = sql;

            // Paging is applied only when pageSize and pageIndex are both positive and sortFields
            // is non-blank. Otherwise the data query returns every row, which is how callers pass
            // -1 and an empty string to get all data.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20 and pageIndex 3 give first = 41 and last = 61. These are
                // passed as-is to GetPagedQuerySql2, which decides how the bounds are applied.
                int first = pageSize * (pageIndex - 1) + 1; //起始行数
                int last = pageSize * pageIndex + 1; //结束行数
                // Sort fields are bracket-quoted by QuoteSortFields. Descending order is a single
                // flag set only when direction is exactly "desc" (case-sensitive); "DESC" or
                // "asc,desc" both give ascending.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteSortFields(sortFields), first, last, direction == "desc");
            }
            caseThreadMethod.sqlDt = sql;

            // Count and data queries run on separate threads against the same CaseThreadMethod
            // instance. Both threads are joined before count and dt are read, so the results are
            // complete when used below.
            var threadCount = new Thread(new ParameterizedThreadStart(caseThreadMethod.GetRecordCount));
            threadCount.Start(caseThreadMethod);
            var threadDataTable = new Thread(new ParameterizedThreadStart(caseThreadMethod.GetDataTable));
            threadDataTable.Start(caseThreadMethod);
            threadCount.Join();
            threadDataTable.Join();

            totalNum = caseThreadMethod.count;
            DataTable tabCase = caseThreadMethod.dt;
            // A null data table is reported as status "1004" with a null return value, not an
            // empty list. Callers must check for null before iterating.
            if (tabCase == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }


            // Case numbers are collected once so that delay applications and pending delay reviews
            // are fetched in one query each, instead of once per row.
            var caseIds = tabCase.AsEnumerable().Select(c => c.Field<string>("案件编号")).ToList();
            // 延期信息
            List<DelayInfo> delayInfoList = EventMethod.ApplyDelayQuery(caseIds);

            // Cache of summary field lists keyed by event name. EventMethod.GetSummaryFieldName is
            // called once per distinct event name within this result, not once per row.
            Dictionary<string, List<string>> eventsList = new Dictionary<string, List<string>>();
            #region 逐条解析数据

            // Case numbers whose delay application is still 待审核. Only the hazard-rectification
            // branch below reads this list.
            List<string> checkingCaseNos = getCheckingCaseNos(caseIds);

            // 客服工单编号 may be absent from the result, so its presence is checked once and the row
            // loop reads it only when the column exists.
            bool hasCaseNoExtend = tabCase.Columns.Contains("客服工单编号");

            for (int i = 0; i < tabCase.Rows.Count; i++)
            {
                DataRow dr = tabCase.Rows[i];
                CaseItem caseItem = new CaseItem();
                caseItem.CaseNo = DBTool.ToString(dr["案件编号"]);
                caseItem.EventCode = DBTool.ToString(dr["事件编号"]);
                caseItem.EventName = DBTool.ToString(dr["事件名称"]);
                caseItem.EventState = DBTool.ToString(dr["事件状态"]);
                caseItem.Station = DBTool.ToString(dr["处理站点"]);
                caseItem.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                caseItem.ReporterName = DBTool.ToString(dr["上报人名称"]);
                caseItem.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                caseItem.StepID = DBTool.ToString(dr["ID0"]);
                caseItem.FlowName = DBTool.ToString(dr["流程名称"]);
                caseItem.FlowID = DBTool.ToString(dr["流程ID"]);
                caseItem.ActiveID = DBTool.ToString(dr["活动ID"]);
                caseItem.XY = DBTool.ToString(dr["坐标位置"]);
                caseItem.GeoPath = Convert.ToString(tabCase.Rows[i]["路径位置"]);
                caseItem.GeoArea = Convert.ToString(tabCase.Rows[i]["区域位置"]);
                // 是否已到位 mapping: an empty value is treated as "0", and "-1" leaves IsArrive
                // untouched. "1" gives 1, and any other value, for example "2", gives 0.
                string IsArrive = Convert.ToString(tabCase.Rows[i]["是否已到位"]);
                if (string.IsNullOrEmpty(IsArrive))
                    IsArrive = "0";
                if (IsArrive != "-1")
                    caseItem.IsArrive = (IsArrive == "1" ? 1 : 0);
                // Same mapping for 是否已反馈. It can later be forced to 1 when the 工单是否反馈 count is
                // positive.
                string IsFeedback = Convert.ToString(tabCase.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(IsFeedback))
                    IsFeedback = "0";
                if (IsFeedback != "-1")
                    caseItem.IsFeedback = (IsFeedback == "1" ? 1 : 0);

                // Next workflow nodes for the current activity. Convert.ToInt64 throws on a
                // non-numeric or empty ActiveID, and nothing in this method catches that.
                MelveTec.WorkFlowModel.Entity.MwFlowNode[] nextActive = FlowManage.GetNextActives(Convert.ToInt64(caseItem.ActiveID));
                if (nextActive != null)
                {
                    foreach (var n in nextActive)
                    {
                        // Builds comma lists with a trailing comma that is trimmed afterwards.
                        // Example: next nodes with IDs 12 and 15 named A and B become "12,15" and
                        // "A,B".
                        caseItem.NextNodeID += n.ID.ToString() + ",";
                        caseItem.NextNodeName += n.Name.ToString() + ",";
                    }
                    caseItem.NextNodeID = caseItem.NextNodeID.TrimEnd(',');
                    caseItem.NextNodeName = caseItem.NextNodeName.TrimEnd(',');
                }
                else
                {
                    // No next nodes reported means ID "0" and an empty name.
                    caseItem.NextNodeID = "0";
                    caseItem.NextNodeName = "";
                }
                caseItem.ActiveName = DBTool.ToString(dr["活动名称"]);
                caseItem.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                caseItem.UnderTakeManID = DBTool.ToString(dr["承办人ID"]);
                caseItem.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                caseItem.PreUnderTakeMan = DBTool.ToString(dr["前承办人"]);
                caseItem.Direction = DBTool.ToString(dr["移交方向"]);
                caseItem.Opinion = DBTool.ToString(dr["承办意见"]);
                caseItem.BusinessType = DBTool.ToString(dr["业务类型"]);
                caseItem.caseState = DBTool.ToString(dr["工单当前状态"]);
                caseItem.IsFav = DBTool.ToInt(dr["关注"]);
                caseItem.LastFeedbackTime = DBTool.ToDateString(dr["最新反馈时间"]);
                // A positive 工单是否反馈 overrides whatever the 是否已反馈 mapping produced above and marks
                // the item as fed back.
                if (DBTool.ToInt(dr["工单是否反馈"]) > 0)
                {
                    caseItem.IsFeedback = 1;
                }
                // Node type is looked up separately for each row from the flow name and activity
                // name.
                caseItem.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(caseItem.FlowName, caseItem.ActiveName));
                //判断事件

                List<string> summaryFieldName = new List<string>();
                if (!eventsList.ContainsKey(caseItem.EventName))
                {
                    summaryFieldName = EventMethod.GetSummaryFieldName(caseItem.BusinessType, caseItem.EventName);
                    eventsList.Add(caseItem.EventName, summaryFieldName);
                }
                else
                {
                    summaryFieldName = eventsList[caseItem.EventName];
                }
                // The first entry of the cached list is a comma-separated field list. The k-th
                // name pairs with column 摘要k, which the SQL builders emit in the same order. An
                // event whose list is empty would make index 0 throw.
                string[] summaryFieldNames = summaryFieldName[0].Split(',');
                for (int k = 0; k < summaryFieldNames.Length; k++)
                {
                    // Blank values are skipped, but the index k still ties each value to its own
                    // field name. Skipping a column therefore shifts nothing in SummaryDetail.
                    string details = tabCase.Rows[i]["摘要" + k].ToString();

                    if (string.IsNullOrWhiteSpace(details))
                        continue;
                    // Example: values "X", "" and "Y" for fields a, b and c give Summary "X — Y —
                    // " and SummaryDetail "a：X&emsp;c：Y&emsp;". Both trailing separators are cut
                    // below.
                    caseItem.Summary += tabCase.Rows[i]["摘要" + k].ToString() + " — ";
                    caseItem.SummaryDetail += summaryFieldNames[k] + "：" + tabCase.Rows[i]["摘要" + k].ToString() + "&emsp;";
                }
                // Each summary part is followed by the six-character separator "&emsp;". The
                // trailing one is cut only when the last '&' begins a tail exactly six characters
                // long, so an '&' inside a value is left alone. For example, "A：1&emsp;" becomes
                // "A：1".
                int SummaryDetailLastSepPos = caseItem.SummaryDetail.Trim().LastIndexOf('&');
                if(SummaryDetailLastSepPos >= 0){
                    if(caseItem.SummaryDetail.Trim().Substring(SummaryDetailLastSepPos).Length == 6){
                        caseItem.SummaryDetail = caseItem.SummaryDetail.Remove(SummaryDetailLastSepPos).Trim();
                    }
                }
                // Summary trimming: after Trim, the separator " — " leaves '—' as the final
                // character, so a tail of length 1 means a trailing separator. "X — Y — " becomes
                // "X — Y". A '—' inside a value is kept because it is not at the end.
                SummaryDetailLastSepPos = caseItem.Summary.Trim().LastIndexOf('—');
                if(SummaryDetailLastSepPos >= 0){
                    if(caseItem.Summary.Trim().Substring(SummaryDetailLastSepPos).Length == 1){
                        caseItem.Summary = caseItem.Summary.Remove(SummaryDetailLastSepPos).Trim();
                    }
                }

                caseItem.DoingPage = DBTool.ToString(dr["办理页面"]);
                caseItem.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                caseItem.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                caseItem.OperType = DBTool.ToString(dr["操作类型"]);

                // Hazard-rectification flows are handled differently. Only rows at the node 隐患整改
                // get deadline data from the local OverTimeQuery, and IsApplyDelay is "-1" when a
                // delay review is pending, otherwise "". Rows at other nodes of these flows get no
                // overtime or delay fields at all.
                if (caseItem.FlowName.Contains("隐患整改流程"))
                {
                    if (caseItem.ActiveName == "隐患整改")
                    {
                        // The local OverTimeQuery returns an empty list when no deadline is
                        // stored. In that case the overtime fields keep their defaults.
                        List<string> list = OverTimeQuery(caseItem.FlowName, caseItem.CaseNo, caseItem.ActiveName, caseItem.EventCode);
                        if (list.Count > 0)
                        {
                            caseItem.IsOverTime = list[0];
                            caseItem.OverTimeInfo = list[1];
                            caseItem.OverTimeID = list[2];
                            caseItem.OverTimeSec = list[3];
                        }

                        caseItem.IsApplyDelay = checkingCaseNos.Contains(caseItem.CaseNo) ? "-1" : ""; 
                    }
                }
                else
                {
                    // Other flows query EventMethod.OverTimeQuery only when the wrapper's 时限记录
                    // count shows time-limit records. All four result entries are then copied.
                    if(DBTool.ToInt(dr["时限记录"])  > 0) {
                        List<string> list = EventMethod.OverTimeQuery(caseItem.CaseNo, caseItem.ActiveName);
                        caseItem.IsOverTime = list[0];
                        caseItem.OverTimeInfo = list[1];
                        caseItem.OverTimeID = list[2];
                        caseItem.OverTimeSec = list[3];
                    }

                    // 延期信息	    
                    caseItem.delayInfo = delayInfoList.Where(d=>d.caseNo == caseItem.CaseNo).ToList();
                    // The delay list comes from the bulk query above, matched by case number.
                    // IsApplyDelay is "1" when any delay record exists, else "0".
                    caseItem.IsApplyDelay = caseItem.delayInfo.Count > 0 ? "1" : "0";
                }
                caseItem.BusinessCode = DBTool.ToString(dr["业务编码"]);
                caseItem.EventMainTable = DBTool.ToString(dr["事件主表"]);
                caseItem.FieldGroup = DBTool.ToString(dr["字段集"]);
                caseItem.SummaryField = DBTool.ToString(dr["摘要字段"]);
                caseItem.EventPurview = DBTool.ToString(dr["事件权限"]);
                caseItem.IsCreate = DBTool.ToString(dr["是否发起"]);
                caseItem.IsReport = DBTool.ToString(dr["是否上报"]);
                caseItem.InterfaceConfig = DBTool.ToString(dr["接口配置"]);
                // Read time for the current node, restricted to the requesting user. This is one
                // extra query per row.
                caseItem.ReadCaseTime = GetReadCaseTime(caseItem.CaseNo, caseItem.ActiveName, userID);
                if (hasCaseNoExtend)
                {
                    caseItem.CaseNoExtend = DBTool.ToString(dr["客服工单编号"]);
                }
                item.Add(caseItem);
            }
            #endregion
            // The list keeps the row order of the data query, which is the paged and sorted order
            // when paging applied.
            return item;
        }

        /// <summary>
        /// 获取工单在节点上的查阅时间
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="userID">用户ID</param>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            // Without a user ID no name filter is added, so a read by any operator counts.
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
                userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            // Only history rows with 移交方向 = 0 for this case and node are considered. Case number
            // and node name are escaped into the literals.
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", SqlEscape(caseNo), SqlEscape(nodeName));
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and 操作人名称 = '{0}'", SqlEscape(userName));
            }
            object time = DatabaseHelper.Instance.ExecuteScalar(sql);
            // No matching row gives an empty string; otherwise the scalar is formatted by
            // DBTool.ToDateString.
            if (time == null)
            {
                return "";
            }
            else
                return DBTool.ToDateString(time);
        }
        /// <summary>
        /// 超时查询
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="nodeName">节点节点名称</param>
        /// <param name="eventCode">事件编号</param>
        public List<string> OverTimeQuery(string flowName, string caseNo, string nodeName, string eventCode)
        {
            // Returns either an empty list or exactly four entries: an overtime flag "1" or "0", a
            // readable remaining or overdue text, an empty string, and the rounded total seconds
            // as text.
            List<string> list = new List<string>();
            DateTime currTime = DateTime.Now;
            // The deadline normally comes from the rectification order by case number. The two
            // flow names checked next read it instead from the hazard report by event code.
            string endtime = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 整改期限 from 隐患整改工单表 where 工单编号 = '" + SqlEscape(caseNo) + "'"));
            if (flowName == "隐患整改流程_项目部经理" || flowName == "隐患整改流程_安质处领导")
            {
                endtime = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 整改期限 from 隐患上报事件表 where 事件编号 = '" + SqlEscape(eventCode) + "'"));
            }
            // A missing deadline returns the empty list, which callers detect with Count > 0.
            if (string.IsNullOrWhiteSpace(endtime))
            {
                return list;
            }
            // Convert.ToDateTime throws when the stored deadline text cannot be parsed; nothing
            // here catches it.
            DateTime dealBatchTime = Convert.ToDateTime(endtime);
            TimeSpan calculateDeTime = new TimeSpan(dealBatchTime.Ticks);
            DateTime nowTime = DateTime.Now;
            TimeSpan nowCalculateDeTime = new TimeSpan(nowTime.Ticks);
            TimeSpan timeTicks = new TimeSpan(nowTime.Ticks);


            string IsOverTime = "";
            // Duration() makes the span non-negative in both branches, so the direction is carried
            // only by the flag and the 超时/剩余 prefix. Example: 1 day, 2 hours, 30 minutes and 5
            // seconds past the deadline gives "1", "超时：1天2小时30分钟5秒", "" and "95405".
            if (currTime > Convert.ToDateTime(endtime))
            {
                timeTicks = calculateDeTime.Subtract(nowCalculateDeTime).Duration();
                IsOverTime += "超时：";
                list.Add("1");
            }
            else
            {
                timeTicks = nowCalculateDeTime.Subtract(calculateDeTime).Duration();
                IsOverTime += "剩余：";
                list.Add("0");
            }
            IsOverTime += timeTicks.Days.ToString() + "天" + timeTicks.Hours.ToString() + "小时" + timeTicks.Minutes.ToString() + "分钟" + timeTicks.Seconds.ToString() + "秒";
            // Math.Round with no mode rounds halves to the nearest even number, so 10.5 seconds
            // becomes "10".
            string tic=DBTool.ToString(Math.Round(timeTicks.TotalSeconds));
            list.Add(IsOverTime);
            list.Add("");
            list.Add(tic);
            return list;
        }

        /// <summary>
        /// 批量获取延期申请待审核的工单编号
        /// </summary>
        /// <param name="caseList">工单编号列表</param>
        private static List<string> getCheckingCaseNos(List<string> caseList)
        {
            string err = "";
            List<string> caseNos = new List<string>();
            // An empty input returns at once, which avoids sending an empty IN () list to the
            // database.
            if (caseList.Count < 1)
            {
                return caseNos;
            }
            var sqlCaseNos = string.Join(",", caseList.Select(s => string.Format("'{0}'", SqlEscape(s))));
            // group by returns each pending case once, even when it has several 待审核 applications.
            string sql = "select 工单编号 from [隐患整改延期申请表] where 工单编号 in (" + sqlCaseNos + ")  and 审核状态 = '待审核' group by 工单编号 ";
            DataTable items = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
            // A query error is swallowed and reported as "no pending cases" rather than passed to
            // the caller.
            if (!string.IsNullOrWhiteSpace(err))
            {
                return caseNos;
            }
            foreach (DataRow dr in items.Rows)
            {
                string caseNo = DBTool.ToString(dr["工单编号"]);
                caseNos.Add(caseNo);
            }
            return caseNos;
        }

        /// <summary>
        /// 底层方法 老版本的方法 为了兼容保留
        /// 获取当前登录用户的已办事件
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">分页计数 一页无数据则传-1</param>
        /// <param name="pageIndex">当前页数 一页无数据则传-1</param>
        /// <param name="sortFields">排序字段 一页无数据则传空字符串</param>
        /// <param name="direction">asc正序、desc倒序（注意：按逗号分隔的多个排序字段，每个字段都必须有一个对应的排序方向）</param>
        /// <param name="eventType">事件类型（可同时传多参数，多个参数用逗号分隔）</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="flowName">流程名称（可同时传多参数，多个参数用逗号分隔）</param>
        /// <param name="flowNodeName">流程活动节点（可同时传多参数，多个参数用逗号分隔）</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">搜索参数</param>
        /// <param name="dateFrom">过滤起始区间</param>
        /// <param name="dateTo">过滤终止区间</param>
        /// <param name="totalNum">总的数据数</param>
        /// <param name="statusCode">错误代码</param>
        /// <param name="errMsg">错误信息</param>
        public List<CaseItem> GetCurrentUserDoneBox(string userID, int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo,
            string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same flow as the to-do box: build the SQL, optionally page it, run count and data on
            // two threads, then map the rows.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> item = new List<CaseItem>();

            string sql = GetDoneBoxSql(userID, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo);
            // An empty SQL string means no event configuration matched. That returns an empty list
            // with status "0000", unlike a failed query, which returns null.
            if (string.IsNullOrEmpty(sql))
            {
                return item;
            }
            var caseThreadMethod = new CaseThreadMethod();
            caseThreadMethod.sqlCount = sql;

            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //转换为SQL SERVER 2000的用法
                int first = pageSize * (pageIndex - 1) + 1; //起始行数
                // Example: pageSize 10 and pageIndex 2 give first = 11 and last = 21 for
                // GetPagedQuerySql2.
                int last = pageSize * pageIndex + 1; //结束行数

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteSortFields(sortFields), first, last, direction == "desc");
            }
            caseThreadMethod.sqlDt = sql;


            var threadCount = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(caseThreadMethod.GetRecordCount));
            threadCount.Start(caseThreadMethod);
            var threadDataTable = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(caseThreadMethod.GetDataTable));
            threadDataTable.Start(caseThreadMethod);
            threadCount.Join();
            threadDataTable.Join();

            totalNum = caseThreadMethod.count;
            DataTable tabCase = caseThreadMethod.dt;
            if (tabCase == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Any exception during row mapping, including the per-row queries, is turned into
            // status "1004" with the exception text, and the method returns null.
            try
            {
                Dictionary<string, List<string>> eventsList = new Dictionary<string, List<string>>();
                for (int i = 0; i < tabCase.Rows.Count; i++)
                {
                    DataRow dr = tabCase.Rows[i];
                    CaseItem caseItem = new CaseItem();
                    caseItem.CaseNo = DBTool.ToString(dr["案件编号"]);
                    caseItem.EventCode = DBTool.ToString(dr["事件编号"]);
                    caseItem.EventState = DBTool.ToString(dr["事件状态"]);
                    caseItem.EventName = DBTool.ToString(dr["事件名称"]);
                    caseItem.Station = DBTool.ToString(dr["处理站点"]);
                    caseItem.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                    caseItem.ReporterName = DBTool.ToString(dr["上报人名称"]);
                    caseItem.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                    caseItem.XY = DBTool.ToString(dr["坐标位置"]);
                    caseItem.StepID = DBTool.ToString(dr["ID0"]);
                    caseItem.FlowName = DBTool.ToString(dr["流程名称"]);
                    caseItem.FlowID = DBTool.ToString(dr["流程ID"]);
                    caseItem.ActiveID = DBTool.ToString(dr["活动ID"]);
                    caseItem.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                    caseItem.Direction = DBTool.ToString(dr["移交方向"]);
                    caseItem.BusinessType = DBTool.ToString(dr["业务类型"]);
                    caseItem.FinishTime = DBTool.ToDateString(dr["办结时间"]);
                    // Finds the step that followed this user's done step and is still open. It
                    // takes the latest row per case among current, non-history rows, then requires
                    // PRESTEP to equal this step and 已办事件 to be empty. StepID is inserted
                    // unquoted, so it must be numeric. An empty NextStepID means no open follow-up
                    // step.
                    string nextStepIDSql = string.Format(@"SELECT ID0 FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) 
                                        FROM LANDFLOWGLOB WHERE ( 现状标志 = 1 AND 历史标志 <> 1 )) t WHERE rid = 1 and PRESTEP={0} and 案件编号='{1}' and isnull(已办事件, '') = ''",
                        caseItem.StepID, SqlEscape(caseItem.CaseNo));
                    caseItem.NextStepID = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(nextStepIDSql));
                    caseItem.IsOver = DBTool.ToString(dr["是否结束"]);
                    caseItem.ActiveName = DBTool.ToString(dr["节点名称"]);
                    // When the joined node name is missing and the case is not finished, the
                    // latest activity name in FLOWDOINGCASE for the case is used instead.
                    if (string.IsNullOrEmpty(caseItem.ActiveName) && caseItem.IsOver != "1")//查询待办表的信息
                    {
                        string sql2 = @"select [活动名称] from [FLOWDOINGCASE] 
                                      where [案件编号]='" + SqlEscape(caseItem.CaseNo) + "' order by ID0 desc";
                        caseItem.ActiveName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql2));
                    }
                    // Nodes this user handled on the case, resolved by FlowMethod for each row.
                    caseItem.UndertakeNodes = FlowMethod.GetUndertakeNodesByUserID(caseItem.CaseNo, userID);
                    //判断事件

                    List<string> summaryFieldName = new List<string>();
                    if (!eventsList.ContainsKey(caseItem.EventName))
                    {
                        summaryFieldName = EventMethod.GetSummaryFieldName(caseItem.BusinessType, caseItem.EventName);
                        eventsList.Add(caseItem.EventName, summaryFieldName);
                    }
                    else
                    {
                        summaryFieldName = eventsList[caseItem.EventName];
                    }

                    // Same summary pairing as in the to-do box: field k of the cached list goes
                    // with column 摘要k.
                    string[] summaryFieldNames = summaryFieldName[0].Split(',');
                    for (int k = 0; k < summaryFieldNames.Length; k++)
                    {
                        string details = tabCase.Rows[i]["摘要" + k].ToString();


                        if (string.IsNullOrWhiteSpace(details))
                            continue;
                        caseItem.Summary += tabCase.Rows[i]["摘要" + k].ToString() + " — ";
                        caseItem.SummaryDetail += summaryFieldNames[k] + "：" + tabCase.Rows[i]["摘要" + k].ToString() + "&emsp;";
                    }
                    int SummaryDetailLastSepPos = caseItem.SummaryDetail.Trim().LastIndexOf('&');
                    if(SummaryDetailLastSepPos >= 0){
                        if(caseItem.SummaryDetail.Trim().Substring(SummaryDetailLastSepPos).Length == 6){
                            caseItem.SummaryDetail = caseItem.SummaryDetail.Remove(SummaryDetailLastSepPos).Trim();
                        }
                    }
                    // Trailing " — " removal works as in the to-do box; for example "X — " becomes
                    // "X".
                    SummaryDetailLastSepPos = caseItem.Summary.Trim().LastIndexOf('—');
                    if(SummaryDetailLastSepPos >= 0){
                        if(caseItem.Summary.Trim().Substring(SummaryDetailLastSepPos).Length == 1){
                            caseItem.Summary = caseItem.Summary.Remove(SummaryDetailLastSepPos).Trim();
                        }
                    }

                    caseItem.DoingPage = DBTool.ToString(dr["办理页面"]);
                    caseItem.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                    caseItem.CloseEvent = DBTool.ToInt(dr["关闭事件"]);

                    caseItem.BusinessCode = DBTool.ToString(dr["业务编码"]);
                    caseItem.EventMainTable = DBTool.ToString(dr["事件主表"]);
                    caseItem.FieldGroup = DBTool.ToString(dr["字段集"]);
                    caseItem.SummaryField = DBTool.ToString(dr["摘要字段"]);
                    caseItem.EventPurview = DBTool.ToString(dr["事件权限"]);
                    caseItem.IsCreate = DBTool.ToString(dr["是否发起"]);
                    caseItem.IsReport = DBTool.ToString(dr["是否上报"]);
                    caseItem.DrawBack = DBTool.ToString(dr["变更附件"]);
                    item.Add(caseItem);
                }
            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + ex;
                return null;
            }
            return item;
        }

        /// <summary>
        /// Builds the done-box SQL in three stages. It finds the event configurations whose flows
        /// the user has handled, unions those events' main tables with padded summary columns, and
        /// joins each case's latest done step by this user. An empty string means no configuration
        /// matched.
        /// </summary>
        public static string GetDoneBoxSql(string userID, string sysType, string eventType = "", string businessType = "", string flowName = "", string flowNodeName = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            string err = "";
            // The user ID is normalised through DBTool.ToInt, so only numeric text is embedded in
            // the query, both quoted here and unquoted in the final join.
            userID = DBTool.ToInt(userID).ToString();
            // {0} is an extra join condition on flow names, filled in below. t3 limits the
            // configurations to flows in which this user has at least one step.
            string sql = @"select distinct t1.* from 
                工单事件配置表 t1 join
                工单事件流程配置表 t2 on t1.事件名称 = t2.事件名称 {0}
                join 
                (
                	select distinct FLOWCTRLTBL.流程名称 
	                from LANDFLOWGLOB join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
	                where 承办人ID = '" + userID + "') t3 on t2.流程名称 = t3.流程名称 where 1=1 ";

            if (!string.IsNullOrEmpty(flowName))
            {
                //多表关联的条件切换
                sql = string.Format(sql, " and t2.流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))) + ")");
            }
            else
            {
                // Without a flow filter the placeholder must still be formatted away, so an empty
                // string is passed.
                sql = string.Format(sql, "");
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and t1.业务类型 in ({0})", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and t1.事件名称 in ({0})", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" excludes events whose 事件权限 contains ",工程管理". Every other value requires
                // ",value" as a substring. For example, 事件权限 ",业务系统,工程管理" matches 工程管理 but is
                // excluded under 业务系统.
                switch (sysType)
                {
                    case "业务系统":
                        sql += string.Format(@" and t1.事件权限 not like '%,工程管理%'");
                        break;
                    case "工程管理":
                        sql += string.Format(@" and t1.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(@" and t1.事件权限 like '%,{0}%'", SqlEscape(sysType));
                        break;
                }
            }

            var eventItems = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // No matching event configuration returns "", which GetCurrentUserDoneBox treats as an
            // empty result.
            if (!(eventItems != null && eventItems.Rows != null) || eventItems.Rows.Count < 1)
            {
                return "";
            }

            // The widest summary list decides how many 摘要 columns every union branch emits.
            // Example: events with "f1,f2" and "f1,f2,f3" give 3, so the first event gets 摘要2 as
            // ''. An empty 摘要字段 still splits into one element and counts as 1.
            int maxSummaryCount = 0;
            foreach (DataRow eventItem in eventItems.Rows)
            {
                int n = eventItem["摘要字段"].ToString().Split(',').Length;
                maxSummaryCount = Math.Max(n, maxSummaryCount);
            }

            // Fixed column list shared by every union branch. union all requires the same column
            // count and order in each branch.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,变更附件";
            List<string> existList = new List<string>();
            for (int i = 0; i < eventItems.Rows.Count; i++)
            {
                DataRow eventItem = eventItems.Rows[i];
                string[] summaryFieldNames = eventItem["摘要字段"].ToString().Split(',');
                // Looks up the data type of each summary field by joining the field configuration
                // table with information_schema.columns for this event's main table.
                string getFieldType = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", eventItem["事件主表"].ToString());
                if (summaryFieldNames.Length != 0)
                {
                    getFieldType += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFieldNames.Select(a => string.Format("'{0}'", a))));
                }
                DataTable fieldsType = DatabaseHelper.Instance.ExecuteDataTable(getFieldType);
                for (int j = 0; j < maxSummaryCount; j++)
                {
                    bool isExist = false;
                    //摘要不够，后续补''
                    if (summaryFieldNames.Length <= j || summaryFieldNames[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < fieldsType.Rows.Count; k++)
                        {
                            if (fieldsType.Rows[k]["字段名"].ToString().Equals(summaryFieldNames[j]))
                            {
                                // date and datetime fields are converted with style 20 (yyyy-mm-dd
                                // hh:mi:ss). All other types are converted plainly to
                                // varchar(500), so every 摘要 column is text.
                                if (fieldsType.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || fieldsType.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + summaryFieldNames[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + summaryFieldNames[j] + ") as 摘要" + j;
                                }
                                isExist = true;
                                break;
                            }
                        }
                        // A summary field missing from the field configuration or the schema also
                        // becomes '', keeping the column count intact.
                        if (!isExist)
                        {
                            sql += ",'' as 摘要" + j;
                        }
                    }
                }

                // Each main table must have 是否删除, because the select list and the filter below
                // reference it. A missing column is added as int before the query is used.
                if (!DatabaseHelper.Instance.ExistColumn(eventItem["事件主表"].ToString(), "是否删除", ref err))
                {
                    bool r = DatabaseHelper.Instance.InsertColumn(new string[] { eventItem["事件主表"].ToString() }, new string[] { "是否删除" }, new string[] { "int" }, ref err);
                }

                // Each branch reads only rows of its own event name from its main table and skips
                // rows whose 是否删除 is 1.
                sql += " from " + eventItem["事件主表"].ToString() + " where 事件名称 = '" + eventItem["事件名称"].ToString() + "'";
                sql += " and (是否删除 is null or 是否删除 <> 1)";

                // union all goes between branches, so nothing is appended after the last one.
                if (i + 1 >= eventItems.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,变更附件";
                }
            }

            //办结时间区间
            string dateSql = "";
            // Completion-time filter injected into the doneStep subquery. If dateFrom cannot be
            // parsed, TryParse leaves DateTime.MinValue, not the UtcNow set before it. Both bounds
            // are written with the thread culture's default format.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime eventDateFrom = DateTime.UtcNow;
                DateTime.TryParse(dateFrom, out eventDateFrom);
                DateTime eventDateTo = ToolMethod.GetRightDateTo(dateTo);
                dateSql = string.Format(@" and 办结时间 >= '{0}' and 办结时间 <= '{1}'", eventDateFrom.ToString(), eventDateTo.ToString());
            }

            // doneStep keeps, per case, the row with the highest ID0 among this user's steps that
            // have 已办事件 and are not purely current (现状标志 <> 1 or 历史标志 <> 0). It is joined to node,
            // case state, the union T and configuration tables, keeping cases whose 是否结束 is 0, 1
            // or 2. {2} adds HASH to the node join when useDoneHashLink is set.
            sql = string.Format(@"
                select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
                , flowCtrl.流程名称, flowNode.节点名称, doneStep.ID0, doneStep.案件编号, doneStep.流程ID
                , doneStep.活动ID, doneStep.承办人ID, doneStep.承办时间, doneStep.办结时间, doneStep.移交方向
                , flowNode.节点类型, flowNode.节点ID, caseJoin.是否结束
                , config.办理页面,config.手持办理页面,config.关闭事件
                FROM (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = {0} AND 已办事件 IS NOT NULL {1}) t WHERE rid = 1 ) doneStep 
               -- LEFT HASH JOIN (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 = 1 AND 历史标志 <> 1 AND 办结时间 is null )) t WHERE rid = 1) nextStep on nextStep.PRESTEP = doneStep.ID0 and nextStep.案件编号 = doneStep.案件编号
                LEFT {2} JOIN FLOWNODE flowNode ON doneStep.流程ID = flowNode.流程ID AND doneStep.活动ID = flowNode.活动ID 
                JOIN [工单流程状态表] caseJoin on caseJoin.[工单编号] = doneStep.案件编号
                JOIN ({3}) T on caseJoin.[事件编号] = T.[事件编号] and T.事件名称 = caseJoin.事件名称
                JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = T.事件名称
                JOIN 工单流程配置表 config on config.流程名称 = caseJoin.流程名称
                JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID 
                where T.[事件编号] != '' and (caseJoin.是否结束=1 or caseJoin.是否结束=0 or caseJoin.是否结束=2) "
                , userID, dateSql, useDoneHashLink ? " HASH " : "", sql);
            // The flow filter is applied again on the final join, in addition to the configuration
            // stage, so cases are limited to the listed flows.
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and flowCtrl.流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and flowNode.节点名称 = '{0}'", SqlEscape(flowNodeName));
            }


            // Wrapping the query lets the remaining filters use output column names such as 事件状态
            // and the 摘要 columns directly.
            sql = string.Format("select * from ({0}) mainTable where 1=1 ", sql);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] str = eventState.Split(',');
                string tmp = "";
                foreach (string s in str) tmp += string.Format("'{0}',", SqlEscape(s));
                sql += string.Format(" and 事件状态 in ({0})", tmp.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The search text is trimmed of spaces, then of '-' at both ends, then of spaces
                // again; " -ABC- " becomes "ABC". It is matched against codes, reporter fields and
                // every summary column up to maxSummaryCount.
                eventInfo = eventInfo.Trim();
                sql += string.Format(@" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'",
                    SqlEscape(eventInfo.Trim('-').Trim()));
                string strSummaryFilter = "";
                for (int i = 0; i < maxSummaryCount; i++)
                    strSummaryFilter += string.Format(" or 摘要" + i + " like '%{0}%'", SqlEscape(eventInfo.Trim('-').Trim()));
                sql += strSummaryFilter + ")";

            }

            // The same completion-time range is applied again on the outer query, with the same
            // parsing and formatting as above.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime eventDateFrom = DateTime.UtcNow;
                DateTime.TryParse(dateFrom, out eventDateFrom);
                DateTime eventDateTo = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(@" and 办结时间 >= '{0}' and 办结时间 <= '{1}'", eventDateFrom.ToString(), eventDateTo.ToString());
            }

            return sql;
        }
        /// <summary>
        /// 底层方法
        /// 工单管理 获取案件一览框中的信息
        /// </summary>
        public List<CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
            string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Same flow as the other lists, built on GetCaseOverviewBoxSqlV3. Empty SQL returns an
            // empty list, and a null table returns null with status "1004".
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> cx = new List<CaseItem>();

            string caseSql = GetCaseOverviewBoxSqlV3(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo,
                flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo);
            if (string.IsNullOrEmpty(caseSql))
            {
                return cx;
            }
            var caseThreadMethod = new CaseThreadMethod();
            caseThreadMethod.sqlCount = caseSql;

            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int first = pageSize * (pageIndex - 1) + 1; //起始行数
                int last = pageSize * pageIndex + 1; //结束行数
                caseSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(caseSql, QuoteSortFields(sortFields), first, last, direction == "desc");
            }
            caseThreadMethod.sqlDt = caseSql;

            var threadCount = new Thread(new ParameterizedThreadStart(caseThreadMethod.GetRecordCount));
            threadCount.Start(caseThreadMethod);
            var threadDataTable = new Thread(new ParameterizedThreadStart(caseThreadMethod.GetDataTable));
            threadDataTable.Start(caseThreadMethod);
            threadCount.Join();
            threadDataTable.Join();

            totalNum = caseThreadMethod.count;
            DataTable cases = caseThreadMethod.dt;
            if (cases == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // The overview query names the case number 工单编号 rather than 案件编号, so both the ID list
            // and the row mapping read that column.
            var caseIds = cases.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            // 延期信息
            List<DelayInfo> delayInfoList = EventMethod.ApplyDelayQuery(caseIds);

            Dictionary<string, List<string>> eventsList = new Dictionary<string, List<string>>();
            for (int i = 0; i < cases.Rows.Count; i++)
            {
                DataRow dr = cases.Rows[i];
                CaseItem caseItem = new CaseItem();
                caseItem.CaseNo = DBTool.ToString(dr["工单编号"]);
                caseItem.EventCode = DBTool.ToString(dr["事件编号"]);
                caseItem.EventName = DBTool.ToString(dr["事件名称"]);
                caseItem.IsOver = DBTool.ToString(dr["是否结束"]);
                caseItem.EventState = DBTool.ToString(dr["事件状态"]);
                caseItem.Station = DBTool.ToString(dr["处理站点"]);
                caseItem.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                caseItem.ReporterName = DBTool.ToString(dr["上报人名称"]);
                caseItem.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                caseItem.XY = DBTool.ToString(dr["坐标位置"]);
                caseItem.StepID = DBTool.ToString(dr["ID0"]);
                caseItem.FlowName = DBTool.ToString(dr["流程名称"]);
                caseItem.FlowID = DBTool.ToString(dr["流程ID"]);
                caseItem.ActiveID = DBTool.ToString(dr["活动ID"]);
                // 关注 exists only when the SQL was built with a user ID, so it is read only then;
                // otherwise IsFav keeps its default.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    caseItem.IsFav = DBTool.ToInt(dr["关注"]);
                }
                // The overview does not look up next nodes, so NextNodeID is always "0".
                caseItem.NextNodeID = "0";
                caseItem.ActiveName = DBTool.ToString(dr["节点名称"]);
                caseItem.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                caseItem.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                caseItem.Direction = DBTool.ToString(dr["移交方向"]);
                caseItem.Opinion = DBTool.ToString(dr["承办意见"]);
                caseItem.BusinessType = DBTool.ToString(dr["业务类型"]);
                caseItem.caseState = DBTool.ToString(dr["工单当前状态"]);

                List<string> summaryFieldName = new List<string>();
                if (!eventsList.ContainsKey(caseItem.EventName))
                {
                    summaryFieldName = EventMethod.GetSummaryFieldName(caseItem.BusinessType, caseItem.EventName);
                    eventsList.Add(caseItem.EventName, summaryFieldName);
                }
                else
                {
                    summaryFieldName = eventsList[caseItem.EventName];
                }
                string[] summaryFieldNames = summaryFieldName[0].Split(',');
                for (int k = 0; k < summaryFieldNames.Length; k++)
                {
                    string details = cases.Rows[i]["摘要" + k].ToString();

                    if (string.IsNullOrWhiteSpace(details))
                        continue;
                    caseItem.Summary += cases.Rows[i]["摘要" + k].ToString() + " — ";
                    caseItem.SummaryDetail += summaryFieldNames[k] + "：" + cases.Rows[i]["摘要" + k].ToString() + "&emsp;";
                }

                int SummaryDetailLastSepPos = caseItem.SummaryDetail.Trim().LastIndexOf('&');
                if(SummaryDetailLastSepPos >= 0){
                    if(caseItem.SummaryDetail.Trim().Substring(SummaryDetailLastSepPos).Length == 6){
                        caseItem.SummaryDetail = caseItem.SummaryDetail.Remove(SummaryDetailLastSepPos).Trim();
                    }
                }
                SummaryDetailLastSepPos = caseItem.Summary.Trim().LastIndexOf('—');
                if(SummaryDetailLastSepPos >= 0){
                    if(caseItem.Summary.Trim().Substring(SummaryDetailLastSepPos).Length == 1){
                        caseItem.Summary = caseItem.Summary.Remove(SummaryDetailLastSepPos).Trim();
                    }
                }

                caseItem.DoingPage = DBTool.ToString(dr["办理页面"]);
                caseItem.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                caseItem.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                caseItem.OperType = DBTool.ToString(dr["操作类型"]);
                //计算时限，时限报警
                var overTimeQuery = TelnoDex.EventMethod.OverTimeQuery(caseItem.CaseNo, caseItem.ActiveName);
                caseItem.IsOverTime = overTimeQuery[0];
                caseItem.OverTimeInfo = overTimeQuery[1];

                // 延期信息	    
                caseItem.delayInfo = delayInfoList.Where(d=>d.caseNo == caseItem.CaseNo).ToList();
                caseItem.IsApplyDelay = caseItem.delayInfo.Count > 0 ? "1" : "0";

                // No user ID is passed, so the read time is the first matching read by any
                // operator.
                caseItem.ReadCaseTime = GetReadCaseTime(caseItem.CaseNo, caseItem.ActiveName);
                caseItem.BusinessCode = DBTool.ToString(dr["业务编码"]);
                caseItem.EventMainTable = DBTool.ToString(dr["事件主表"]);
                caseItem.FieldGroup = DBTool.ToString(dr["字段集"]);
                caseItem.SummaryField = DBTool.ToString(dr["摘要字段"]);
                caseItem.EventPurview = DBTool.ToString(dr["事件权限"]);
                caseItem.IsCreate = DBTool.ToString(dr["是否发起"]);
                caseItem.IsReport = DBTool.ToString(dr["是否上报"]);
                caseItem.DrawBack = DBTool.ToString(dr["变更附件"]);
                cx.Add(caseItem);
            }
            return cx;
        }

        /// <summary>
        /// Read once when the type is first used. "1" in the data dictionary entry adds a HASH join
        /// hint to the done-box query, and a later change to the entry has no effect while this
        /// type stays loaded.
        /// </summary>
        private static bool useDoneHashLink = "1"== WorkFlowSupport.getDataDictValue("办理日志HASH查询");

        /// <summary>
        /// 工单管理 获取案件一览框中的信息
        /// </summary>
        /// <param name="sysType">系统类型（业务系统 工程管理）</param>
        /// <param name="eventType">事件类型（可同时传多参数，多个参数用逗号分隔）</param>
        /// <param name="businessType">业务类型（可同时传多参数，多个参数用逗号分隔）</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">操作站点（可同时传多参数，多个参数用逗号分隔）</param>
        /// <param name="eventState">案件整体状态（可同时传多参数，多个参数用逗号分隔）</param>
        /// <param name="eventInfo">搜索参数</param>
        /// <param name="dateFrom">过滤起始区间</param>
        /// <param name="dateTo">过滤终止区间</param>
        /// <param name="flowName">流程名称（可同时传多参数，多个参数用逗号分隔）</param>
        /// <param name="flowNodeName">流程活动节点（可同时传多参数，多个参数用逗号分隔）</param>
        /// <param name="caseState">案件进行中状态（0：进行中；1：已办结）</param>
        /// <param name="userId">用户ID（不为空时查询关注状态）</param>
        /// <param name="reporDateFrom">上报起始区间</param>
        /// <param name="reporDateTo">上报终止区间</param>
        /// <param name="hashQuery">是否使用HASH关联</param>
        public static string GetCaseOverviewBoxSqlV3(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "",
            string eventInfo = "", string dateFrom = "", string dateTo = "",
            string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reporDateFrom = "", string reporDateTo = "", bool hashQuery = true)
        {
            // Builds the overview SQL: it selects matching event configurations, unions their main
            // tables with padded summary columns, then joins each case's current flow state. An
            // empty string means nothing matched.
            string err = "";
            string sql = @"select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1";

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(@" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(@" and 工单事件配置表.事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(@" and 工单事件流程配置表.[流程名称] in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += string.Format(@" and 工单事件配置表.事件权限 not like '%,工程管理%'");
                        break;
                    case "工程管理":
                        sql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", SqlEscape(sysType));
                        break;
                }
            }

            var eventItems = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // Returning "" here lets GetCaseOverviewBoxWithPaging return an empty list without
            // running any further query.
            if (eventItems == null || eventItems.Rows.Count == 0)
            {
                return ""; //如果所有业务类型或事件类型都没查到，则直接返回空
            }

            // As in GetDoneBoxSql, every union branch emits 摘要0 up to 摘要(max-1) so the union all
            // column counts match.
            int maxSummaryCount = 0;  //摘要数量的最大值
            foreach (DataRow eventItem in eventItems.Rows)
            {
                int n = eventItem["摘要字段"].ToString().Split(',').Length;
                maxSummaryCount = Math.Max(n, maxSummaryCount);
            }

            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,变更附件";
            List<string> existList = new List<string>();
            for (int i = 0; i < eventItems.Rows.Count; i++)
            {
                DataRow eventItem = eventItems.Rows[i];
                string[] summaryFieldNames = eventItem["摘要字段"].ToString().Split(',');
                //查询摘要字段对应的字段类型
                string getFieldType = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", eventItem["事件主表"].ToString());
                if (summaryFieldNames.Length != 0)
                {
                    getFieldType += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFieldNames.Select(a => string.Format("'{0}'", a))));
                }
                DataTable fieldsType = DatabaseHelper.Instance.ExecuteDataTable(getFieldType);
                for (int j = 0; j < maxSummaryCount; j++)
                {
                    bool isExist = false;
                    //摘要不够，后续补''
                    if (summaryFieldNames.Length <= j || summaryFieldNames[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // A null type lookup falls through to the empty-literal padding below
                        // instead of throwing.
                        if (fieldsType != null)
                        {
                            for (int k = 0; k < fieldsType.Rows.Count; k++)
                            {
                                if (fieldsType.Rows[k]["字段名"].ToString().Equals(summaryFieldNames[j]))
                                {
                                    if (fieldsType.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || fieldsType.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                    {
                                        sql += ", convert(varchar(500)," + summaryFieldNames[j] + ",20) as 摘要" + j;
                                    }
                                    else
                                    {
                                        sql += ", convert(varchar(500)," + summaryFieldNames[j] + ") as 摘要" + j;
                                    }
                                    isExist = true;
                                    break;
                                }
                            }
                        }
                        if (!isExist)
                        {
                            sql += ",'' as 摘要" + j;
                        }
                    }
                }
                // Main tables missing 是否删除 are collected here and altered together after the loop.
                // The outer filter on that column depends on it existing.
                if (!DatabaseHelper.Instance.ExistColumn(eventItem["事件主表"].ToString(), "是否删除", ref err))
                {
                    existList.Add(eventItem["事件主表"].ToString());
                }
                

                // Unlike GetDoneBoxSql, the branches do not filter deleted rows; the outer query
                // applies the 是否删除 filter once.
                sql += " from " + eventItem["事件主表"].ToString() + " where 事件名称 = '" + eventItem["事件名称"].ToString() + "'";

                if (i + 1 >= eventItems.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,变更附件";
                }
            }

            if (existList.Count>0)
            {
                // All collected tables receive an int 是否删除 column in one InsertColumn call before
                // the SQL is returned.
                bool r = DatabaseHelper.Instance.InsertColumn(existList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref err);
            }
                
            const string croLand = "CIV_NOW_LANDFLOWGLOB";
            // Default source of each case's latest flow row: row number 1 by ID0 descending per
            // case. Only rows in one of the three 历史标志/已办事件 combinations listed are counted.
            string landFlowState = @"(SELECT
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

            // When the optimisation is allowed, the precomputed CIV_NOW_LANDFLOWGLOB source
            // replaces the inline subquery, and each such use is logged.
            if (CaseOptimizationOper.IsAllowed)
            {
                landFlowState = croLand;
                Logger.Append(DateTime.Now, croLand,
                        "TelnoDex", 1, "", "查询速率优化", DBTool.GetClientIP());
            }
            // hashQuery defaults to true, which turns the state join into "inner hash join".
            string hashLink = hashQuery ? "hash" : "";

            // {0} is the event union T, {1} the optional hash hint and {2} the latest-flow-row
            // source. The final select exposes the handler name from FLOW_USERS and the node
            // operation type used by later filters.
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner {1} join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join {2} landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称"
                , sql, hashLink, landFlowState);

            if (string.IsNullOrWhiteSpace(userId))
            {
                // Without a user ID no 关注 column is produced, which is why the row mapping reads
                // it only when a user ID is given.
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                // A case is marked as followed only when the follow record belongs to the requesting user.
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, SqlEscape(userId));
            }

            // Deleted rows (是否删除 = 1) are dropped here, after the join, for every main table.
            sql += " where (是否删除 is null or 是否删除 <> 1) ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Stations are OR-ed as substring matches. "A,B" gives "( 处理站点 like '%A%' or 处理站点
                // like '%B%' )".
                string[] st = station.Split(',');
                List<string> st2 = new List<string>();
                for (int i = 0; i < st.Length; i++)
                {
                    st2.Add(@" 处理站点 like '%" + SqlEscape(st[i]) + "%' ");
                }
                sql += @" and (" + string.Join("or", st2) + ")";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(@" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // Unlike the done box, this search is not trimmed of '-', and it also matches flow
                // and node names.
                sql += string.Format(@" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", SqlEscape(eventInfo));
                string strSummaryFilter = "";
                for (int i = 0; i < maxSummaryCount; i++)
                    strSummaryFilter += string.Format(" or 摘要" + i + " like '%{0}%'", SqlEscape(eventInfo));
                sql += strSummaryFilter + ")";
            }
            //承办时间区间
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime eventDateFrom = DateTime.UtcNow;
                DateTime.TryParse(dateFrom, out eventDateFrom);
                // Sets the current thread's culture to zh-CN before the dates are formatted with
                // ToString. The setting stays on the thread after this method returns.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime eventDateTo = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(@" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", eventDateFrom.ToString(), eventDateTo.ToString());
            }
            //上报时间区间
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime eventReporDateFrom = DateTime.UtcNow;
                // Report-date range uses the same steps: an unparsable start becomes
                // DateTime.MinValue, and the end comes from ToolMethod.GetRightDateTo.
                DateTime.TryParse(reporDateFrom, out eventReporDateFrom);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime eventReporDateTo = ToolMethod.GetRightDateTo(reporDateTo);
                sql += string.Format(@" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", eventReporDateFrom.ToString(), eventReporDateTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", SqlEscape(operType));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称 in ({0})", string.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Each caseState token is trimmed of spaces and single quotes, and tokens that are
                // not integers are dropped. "0,'1',x" becomes "是否结束 in (0,1)".
                sql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => a.Trim().Trim('\'')).Where(a => { int n; return int.TryParse(a, out n); })));
            }
            return sql;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles every single quote so the value stays inside a single-quoted SQL literal;
            // "O'Neil" becomes "O''Neil". Null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的排序字段按列名标识符加方括号引用
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            // Each field is trimmed, stripped of one layer of brackets and re-wrapped, with any
            // inner ']' doubled. "name, [date]" becomes "[name],[date]", and "a]b" becomes
            // "[a]]b]".
            return string.Join(",", sortFields.Split(',')
                .Select(f => f.Trim().TrimStart('[').TrimEnd(']'))
                .Select(f => "[" + f.Replace("]", "]]") + "]"));
        }
    }
}
