/*
 * Reads work-order and event-box data from the database and turns it into case detail lists,
 * per-state counts and Excel exports. GetCurCaseDetailInfo first looks up an event name in the
 * flow status table. It then builds a single-case overview query from EventMethod and enriches
 * each row with the flow map, next activity, current handlers, summary text and overtime info. The
 * count and export methods share one pattern: EventMethod builds the base SQL, extra filters are
 * appended as quoted literals passed through EscapeSqlLiteral, and a failure sets statusCode
 * "1004" with an "EX"-prefixed errMsg, while success leaves "0000". Both exports call
 * EventBoxRemoveSummary to merge the numbered 摘要 columns before cutting the table down to a
 * whitelist of columns.
 */
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using TelnoDex;

namespace TelnoDex
{
    public partial class EventManageOper
    {
        /// <summary>
        /// 获取某种条件下的工单流程信息当前汇总框信息   
        /// </summary>
        /// <param name="eventCode">事件编号(当sysType='lottery'的时候，eventCode是一个区划代码)</param>
        /// <returns>事件要素集合</returns>
        public List<CaseItem> GetCurCaseDetailInfo(string sysType, string eventCode,string caseNo,out string statusCode, out string errMsg)
        {
            // Success is the default outcome: statusCode "0000" and an empty errMsg stay unless a
            // later check fails.
            var caseItems = new List<CaseItem>();
            statusCode = "0000";
            errMsg = "";

            var eventName = "";
            // The name lookup runs only when at least one key is given; with both blank, eventName
            // stays "" and is passed to the overview SQL builder as is.
            if (!string.IsNullOrWhiteSpace(eventCode)|| !string.IsNullOrWhiteSpace(caseNo))
            {

                // "where 1=1" lets each optional condition be appended with " and" without
                // tracking whether it is the first one.
                var sql = @"select 事件名称 from [工单流程状态表] where 1=1 ";
                if (!string.IsNullOrWhiteSpace(eventCode))
                {
                    sql += " and  事件编号='" + EscapeSqlLiteral(eventCode) + "'";
                }
                if (!string.IsNullOrWhiteSpace(caseNo))
                {
                    sql += " and  工单编号='" + EscapeSqlLiteral(caseNo) + "'";
                }
                eventName = DBTool.ToString (DatabaseHelper.Instance.ExecuteScalar(sql));


            }
            // Only sysType and eventName are filled; every other filter slot gets an empty string.
            // The eventCode and caseNo conditions are appended afterwards, so the returned SQL
            // must accept trailing " and ..." clauses.
            string sqlText = EventMethod.GetSingleCaseOverviewBoxSql(sysType, eventName, "", "", "", "", "", "", "", "", "", "", "", "", "");

            
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                sqlText += " and 事件编号 = '" + EscapeSqlLiteral(eventCode) + "'";
            }
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sqlText += " and 工单编号 = '" + EscapeSqlLiteral(caseNo) + "'";
            }

            // This call overwrites errMsg with its own output, so a non-blank value here means the
            // query itself reported an error.
            var curCaseTable = DatabaseHelper.Instance.ExecuteDataTable(sqlText, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            // An error and an empty result both map to "1004"; callers can tell them apart only by
            // the message text.
            if (curCaseTable == null || curCaseTable.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查询到工单信息...";
                return null;
            }

            // Caches summary field names per event name, so GetSummaryFieldName runs once per
            // distinct event name within one call.
            var dic = new Dictionary<string, List<string>>();
            for (int i = 0; i < curCaseTable.Rows.Count; i++)
            {
                var row = curCaseTable.Rows[i];
                var item = new CaseItem();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                bool isCaseFinish;
                // The flow map entries are joined with commas; for example, ["A","B"] becomes
                // "A,B".
                List<string> flowMap = FlowConfigOper.FetchFlowMap(item.CaseNo,out isCaseFinish);
                item.FlowMap = string.Join(",", flowMap);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                // ActiveID goes through Convert.ToInt64, so 活动ID must hold a numeric string. A
                // null result from GetNextActives gives NextNodeID "0"; otherwise the ID of the
                // first returned activity is used.
                var next = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(item.ActiveID));
                item.NextNodeID = next == null ? "0" : next[0].ID.ToString();
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.NodeType = FlowMethod.GetFlowNodeType(item.FlowName, item.ActiveName).ToString();
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                var idLst = "";
                var manLst = "";
                // One extra query per row collects every current handler of the case. Names and
                // IDs are joined in the same row order, so rows (A, 11) and (B, 12) give "11,12"
                // and "A,B".
                var sql = "select 承办人,承办人ID  from flowdoingcase where 案件编号='" + EscapeSqlLiteral(item.CaseNo) + "'";
                var doer = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // If no table comes back, both handler fields stay empty strings.
                if (doer != null)
                {
                    var ids = new List<string>();
                    var mans = new List<string>();
                    foreach (DataRow dr in doer.Rows)
                    {
                        var man = DBTool.ToString(dr["承办人"]);
                        var id = DBTool.ToString(dr["承办人ID"]);
                        ids.Add(id);
                        mans.Add(man);
                    }
                    if (ids.Count > 0)
                    {
                        idLst = string.Join(",", ids);
                    }
                    if (mans.Count > 0)
                    {
                        manLst = string.Join(",", mans);
                    }
                }
                item.UnderTakeManID = idLst;
                item.UnderTakeMan = manLst;
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);

                item.BusinessType = DBTool.ToString(row["业务类型"]);
                List<string> fieldNames = new List<string>();
                if (!dic.ContainsKey(item.EventName))  //程序性能优化，不需要每次脚本生成摘要时都分析
                {
                    fieldNames = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dic.Add(item.EventName, fieldNames);
                }
                else
                {
                    fieldNames = dic[item.EventName];
                }               
                // Only fieldNames[0] is used. It holds comma-separated labels, and label j pairs
                // with column "摘要j", so the query must supply 摘要0 through 摘要(n-1) for n labels.
                var names = fieldNames[0].Split(',');
                for (var j = 0; j < names.Length; j++) 
                {
                    var v = curCaseTable.Rows[i]["摘要" + j].ToString();
                    // Blank values are skipped together with their label. With labels "地址,描述" and
                    // values "X" and "", Summary is "X — " and SummaryDetail is "地址：X&emsp;"
                    // before the trailing separators are trimmed.
                    if (string.IsNullOrWhiteSpace(v)) continue;
                    item.Summary += curCaseTable.Rows[i]["摘要" + j]+ " — ";
                    item.SummaryDetail += names[j] + "：" + curCaseTable.Rows[i]["摘要" + j] + "&emsp;";
                }
               
                // Removes the trailing "&emsp;" (six characters) left by the loop above. Example:
                // "A：x&emsp;B：y&emsp;" becomes "A：x&emsp;B：y". The length check keeps an ampersand
                // that belongs to a value and is not a final separator.
                var lastSpan = item.SummaryDetail.Trim().LastIndexOf('&');
                if (lastSpan >=0)
                {
                    if(item.SummaryDetail.Trim().Substring(lastSpan).Length==6)
                        item.SummaryDetail= item.SummaryDetail.Remove(lastSpan).Trim();
                }               
                // Removes the trailing dash the same way. "X — " trims to "X —", the last '—'
                // leaves a one-character tail, and the result is "X"; a dash that is not last is
                // kept.
                lastSpan = item.Summary.Trim().LastIndexOf('—');
                if (lastSpan >= 0)
                {
                    if (item.Summary.Trim().Substring(lastSpan).Length == 1)
                        item.Summary = item.Summary.Remove(lastSpan).Trim();
                } 
                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                // OverTimeQuery must return at least two entries: index 0 fills IsOverTime and
                // index 1 fills OverTimeInfo.
                var eventInfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = eventInfo[0];
                item.OverTimeInfo = eventInfo[1];

                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);

                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                // Each result row yields exactly one CaseItem, and the list keeps the query's row
                // order.
                caseItems.Add(item);
            }
            return caseItems;
        }
        /// <summary>
        /// 判断指定工单是否可撤回（如果工单的后续节点已有人办理则不可撤回）
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <param name="uid">按理人ID</param>
        /// <retruns>1:可以撤回；0：不可撤回</retruns>
        internal int AbleDrawbackEvent(string eventCode, string uid, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "";
            // Looks for any step of any work order of this event whose 移交方向 is above 1 and whose
            // handler is not uid. One such row gives 0; no rows, or a null table, gives 1.
            // statusCode stays "" on both paths rather than "0000".
            string sql = string.Format(@" select 承办人ID from  [LANDFLOWGLOB]
                                    where 案件编号 in (select [工单编号] from [工单流程状态表] where [事件编号]='{0}') 
                                   and [移交方向]>1 and 承办人ID<>'{1}'", EscapeSqlLiteral(eventCode), EscapeSqlLiteral(uid));
            System.Data.DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (tb != null && tb.Rows.Count > 0)
            {
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// 获取每一调度箱的事件条数
        /// </summary>
        ///<param name="excludeStates">排除的事件状态，多个状态用逗号分隔，默认为null</param>
        /// <returns>返回当前调度箱的事件条目数</returns>
        public List<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo,
            string sysType, string excludeStates, string area, string timeType, out string statusCode, out string errMsg,string station="")
        {
            statusCode = "0000";
            errMsg = "";


            // EventMethod builds the base query from every filter except station, which is
            // appended below.
            string strSql = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, excludeStates, area, timeType);

            // Matches the station exactly or as a comma-wrapped item. Station "S2" matches "S2"
            // and ",S1,S2,", but not "S1,S2", because the like pattern needs a comma on both
            // sides.
            if (!string.IsNullOrWhiteSpace(station))
            {
                var safeStation = EscapeSqlLiteral(station);
                strSql += (" and (T.处理站点='" + safeStation + "' or T.处理站点 like '%," + safeStation + ",%')");
            }

            // A null or empty result is reported as "1004" and returned as null, never as an empty
            // list.
            List<EventItemState> ls = EventMethod.GetStateNumBySql(strSql, eventState);
            if (ls == null || ls.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到事件状态的数量";
                return null;
            }
            return ls;
        }

        /// <summary>
        ///  获取每一调度箱的事件条数 （仅基础信息表数据）
        /// </summary>
        ///<param name="excludeStates">排除的事件状态，多个状态用逗号分隔，默认为null</param>
        /// <returns>返回当前调度箱的事件条目数</returns>
        public List<EventItemState> GetEventBoxStateNumNoFlow(string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo,
            string sysType, string excludeStates, string area, string timeType, out string statusCode, out string errMsg, string station = "")
        {
            statusCode = "0000";
            errMsg = "";

            // Unlike GetEventBoxStateNum, station is handed to the SQL builder instead of being
            // appended here.
            string strSql = EventMethod.GetEventBoxSqlMainNoFlow(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, excludeStates, area, timeType, station);           

            List<EventItemState> ls = EventMethod.GetStateNumBySql(strSql, eventState);
            if (ls == null || ls.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到事件状态的数量";
                return null;
            }
            return ls;
        }

        /// <summary>
        /// 受理箱状态统计（暂不提供，始终返回null）
        /// </summary>
        /// <returns>null</returns>
        public List<EventItemState> GetCaseReceivedBoxStateNum(string sysType, string eventName, string userId, string receivedState, string eventInfo, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Returns null together with success code "0000", so here a null result does not
            // signal an error, unlike the other count methods.
            statusCode = "0000";
            errMsg = "";
            return null;
        }

        #region 对调度箱导出业务支持类\其他无关数据则做删除处理
        /// <summary>
        /// 导出事件箱数据表格文件
        /// </summary>
        /// <param name="sortFields">列表数据排序规则如cn_name,u.user_id</param>
        /// <param name="direction">"asc或desc,"</param>
        /// <param name="userId">用户ID</param>
        /// <param name="businessType">业务类型（spes为综评作业箱，laws为执法作业箱,all为全部）</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">语句条件</param>
        /// <param name="station">处理站点</param>
        /// <param name="reportStation">上报站点</param>
        /// <param name="reporter">上报人(姓名或联系方式)</param>
        /// <param name="dateFrom">上报时间段起点</param>
        /// <param name="dateTo">上报时间段终点</param>
        /// <param name="excludeStates">排除事件状态</param>
        /// <param name="area">区域</param>
        /// <param name="timeType">时间类型，为1则为"WorkFlowDotNet活动开始时间", "WorkFlowDotNet处理人处理时间", "WorkFlowDotNet活动结束时间","上报时间","办结时间","受理时间","最近操作时间","更新时间"中的一个，其他则代表上报时间</param>
        /// <param name="statusCode">属性为输出参数，得出执行的行号 (成功为1)</param>
        /// <param name="errMsg">属性为输出参数，获取错误提示信息</param>
        /// <returns>成功则返回filepath，否则为null</returns>
        public string ExportEventBoxInfo(string sortFields, string direction,
           string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo,
           string station, string reportDepart, string reporter, string dateFrom, string dateTo,
           string excludeStates, string area, string timeType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sqlTxt = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, timeType, dateFrom, dateTo, excludeStates, area, "", 0, 0, "", station);

            // Any value other than exactly "desc" becomes "asc", including "DESC" and null, so
            // only these two words reach the SQL.
            direction = (direction == "desc" ? "desc" : "asc");
            // Wrapping the query in the derived table temp lets the order by use the inner query's
            // output column names.
            sqlTxt = "select * from (" + sqlTxt + ") temp";
            // sortFields is appended verbatim only when IsSafeSortFields accepts it; otherwise no
            // order by is added, and the rows keep whatever order the database returns.
            if (IsSafeSortFields(sortFields))
            {
                sqlTxt = sqlTxt + " order by " + sortFields + " " + direction;
            }

            // errMsg is checked here. A failed query leaves tab null, so the method returns
            // before EventBoxRemoveSummary runs.
            var tab = DatabaseHelper.Instance.ExecuteDataTable(sqlTxt, out errMsg);
            if (tab == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }

            // Must run before the column filter. It reads 事件名称, 业务类型 and the 摘要N columns, which
            // the whitelist would drop, and it fills 事件摘要 and 序号.
            EventBoxRemoveSummary(tab);
            //有的地方序号 “事件类型” “事件编号” “事件状态” “上报人” “上报人部门” “上报时间” “办理情况” “坐标位置” 事件摘要 “更新时间”“工单号” 删除处理 包括处理人信息
            string[] ss = { "序号", "事件类型", "事件编号", "事件状态", "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要", "处理人信息" };
            var ss1 = new string[] { "序号", "事件类型", "事件编号", "工单号", "事件状态", "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要", "处理人信息" };
            
            // When the data dictionary entry "调度箱导出工单号" equals "1", the whitelist that also keeps
            // 工单号 is used; any other value drops that column.
            if (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("调度箱导出工单号") == "1")
            {
                ss = ss1;
            }
            // Walks from the last column to the first, so RemoveAt never shifts a column that has
            // not been checked yet. The whitelist only removes columns; the remaining ones keep
            // the query's order, not the array's.
            for (var i = tab.Columns.Count - 1; i >= 0; i--)
            {
                if (!ss.Contains(tab.Columns[i].ToString()))
                {
                    tab.Columns.RemoveAt(i);
                }
            }
            // Export2Excel sets statusCode and errMsg itself, and its return value is passed
            // straight back to the caller.
            return ExportOper.Export2Excel(tab, "事件调度箱列表", out statusCode, out errMsg);
        }

        /// <summary>
        /// 导出事件箱（基础信息表）数据表格文件
        /// </summary>
        /// <param name="sortFields">列表数据排序规则如cn_name,u.user_id</param>
        /// <param name="direction">"asc或desc,"</param>
        /// <param name="userId">用户ID</param>
        /// <param name="businessType">业务类型（spes为综评作业箱，laws为执法作业箱,all为全部）</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">语句条件</param>
        /// <param name="station">处理站点</param>
        /// <param name="reportStation">上报站点</param>
        /// <param name="reporter">上报人(姓名或联系方式)</param>
        /// <param name="dateFrom">上报时间段起点</param>
        /// <param name="dateTo">上报时间段终点</param>
        /// <param name="excludeStates">排除事件状态</param>
        /// <param name="area">区域</param>
        /// <param name="timeType">时间类型，为1则为"WorkFlowDotNet活动开始时间", "WorkFlowDotNet处理人处理时间", "WorkFlowDotNet活动结束时间","上报时间","办结时间","受理时间","最近操作时间","更新时间"中的一个，其他则代表上报时间</param>
        /// <param name="statusCode">属性为输出参数，得出执行的行号 (成功为1)</param>
        /// <param name="errMsg">属性为输出参数，获取错误提示信息</param>
        /// <returns>成功则返回filepath，否则为null</returns>
        public string ExportEventBoxInfoNoFlow(string sortFields, string direction,
           string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo,
           string station, string reportDepart, string reporter, string dateFrom, string dateTo,
           string excludeStates, string area, string timeType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sqlTxt = EventMethod.GetEventBoxSqlNoFlow(userID, sysType, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, timeType, dateFrom, dateTo, excludeStates, area, "", 0, 0, "", station);

            direction = (direction == "desc" ? "desc" : "asc");
            sqlTxt = "select * from (" + sqlTxt + ") temp";
            if (IsSafeSortFields(sortFields))
            {
                sqlTxt = sqlTxt + " order by " + sortFields + " " + direction;
            }

            var tab = DatabaseHelper.Instance.ExecuteDataTable(sqlTxt, out errMsg);
            if (tab == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }

            // Same flow as ExportEventBoxInfo, except that neither whitelist includes 处理人信息.
            EventBoxRemoveSummary(tab);
            //有的地方序号 “事件类型” “事件编号” “事件状态” “上报人” “上报人部门” “上报时间” “办理情况” “坐标位置” 事件摘要 “更新时间”“工单号” 删除处理
            string[] ss = { "序号", "事件类型", "事件编号", "事件状态", "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要"};
            var ss1 = new string[] { "序号", "事件类型", "事件编号", "工单号", "事件状态", "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要"};
            
            if (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("调度箱导出工单号") == "1")
            {
                ss = ss1;
            }
       
            for (var i = tab.Columns.Count - 1; i >= 0; i--)
            {
                if (!ss.Contains(tab.Columns[i].ToString()))
                {
                    tab.Columns.RemoveAt(i);
                }
            }
            return ExportOper.Export2Excel(tab, "事件调度箱列表", out statusCode, out errMsg);
        }

        /// <summary>
        /// Removes the column (default 工单号) when every row holds a blank value in it, which
        /// includes a table with no rows; a table without the column is left unchanged.
        /// </summary>
        static void JudgeCaseNoExist(DataTable eventBoxTab, string field = "工单号")
        {
            if (!eventBoxTab.Columns.Contains(field)) return;
            bool isExist = false;
            for (int i = 0; i < eventBoxTab.Rows.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(eventBoxTab.Rows[i][field].ToString()))
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                eventBoxTab.Columns.Remove(field);
            }
        }

        /// <summary>
        /// For each row, joins the values of 摘要0..摘要(n-1) into 事件摘要, where n is the label count for
        /// that row's event name. It then numbers 序号 from 1 and drops the 摘要 columns, so the table
        /// must contain 事件名称 and 业务类型.
        /// </summary>
        static void EventBoxRemoveSummary(DataTable eventBoxTab)
        {
            if (!eventBoxTab.Columns.Contains("事件摘要"))
            {
                eventBoxTab.Columns.Add("事件摘要", typeof(string));
            }

            // MaxLength keeps the largest label count seen, so afterwards 摘要 columns are removed
            // up to the widest event type. Rows with 3 and 5 labels remove 摘要0..摘要4, and each of
            // those columns must exist, since Remove(string) throws for a missing one.
            var MaxLength = 0;
            var coutNum = 0;
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            foreach (DataRow row in eventBoxTab.Rows)
            {
                List<string> fieldNames = null;
                if (!dic.ContainsKey(row["事件名称"].ToString()))  //程序性能优化，不需要每次脚本生成摘要时都分析
                {
                    fieldNames = EventMethod.GetSummaryFieldName(row["业务类型"].ToString(), row["事件名称"].ToString(), "");
                    dic[row["事件名称"].ToString()] = fieldNames;
                }
                else
                {
                    fieldNames = dic[row["事件名称"].ToString()];
                }
                var names = fieldNames[0].Split(',');
                for (var i = 0; i < names.Length; i++)
                {
                    var cur = row["摘要" + i].ToString();
                    // Blank values are not skipped here, so they leave adjacent commas: "X", ""
                    // and "Y" give "X,,Y,". A DBNull starting value adds nothing, because its
                    // string form is empty.
                    row["事件摘要"] += cur + ",";
                }
                if (eventBoxTab.Columns.Contains("事件摘要"))
                    row["事件摘要"] = row["事件摘要"].ToString().Trim('；').Trim(',');
                if (eventBoxTab.Columns.Contains("上报站点"))
                    row["上报站点"] = row["上报站点"].ToString().Trim(',');
                if (eventBoxTab.Columns.Contains("序号"))
                    row["序号"] = ++coutNum;
                MaxLength = MaxLength >= names.Length ? MaxLength : names.Length;
            }
            for (int i = 0; i < MaxLength; i++)
            {
                eventBoxTab.Columns.Remove("摘要" + i);
            }
        }
        #endregion

        /// <summary>
        /// Accepts only non-blank strings made of word characters, dots, commas, whitespace and
        /// square brackets. "cn_name,u.user_id" and "上报时间" pass, because .NET \w covers CJK
        /// letters; "a-b" fails, because '-' is not in the set.
        /// </summary>
        static bool IsSafeSortFields(string sortFields)
        {
            return !string.IsNullOrWhiteSpace(sortFields) && Regex.IsMatch(sortFields, @"^[\w\.,\s\[\]]+$");
        }
    }
}
