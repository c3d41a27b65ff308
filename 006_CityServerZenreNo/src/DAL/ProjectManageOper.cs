/*
 * Builds SQL Server query text by concatenating strings, runs it through DatabaseHelper.Instance,
 * and turns the DataTable rows into model objects or CaseItem lists for project-approval, case,
 * history-import and report screens. Every list method follows the same path: build the filtered
 * query, count all matches with GetRecordCount, optionally wrap the query for one page with
 * GetPagedQuerySql2, then execute and map it. Failure is reported through the statusCode and
 * errMsg out parameters rather than exceptions. The case lists take their SQL from
 * GetCaseOverviewBoxSqlV2 or EventMethod, then add summary text, overtime, delay and read-time
 * data to each row through further calls. The import path resolves an uploaded file with
 * GetFileFinalPath, reads it with ExcelToDataTableNPOIs and inserts the rows into 北海_二供历史数据表,
 * which getHistroyData and Saveonedata also read and write; the report methods count work orders
 * per month or per date range across the two approval tables.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Sql;
using TelnoDex;
using CityServer.ZenreNo.Model;
using System.IO;
using Newtonsoft.Json;
using CityWorkFlow.Module;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.Security;
using CityServer.FileDownload;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using System.Data.SqlClient;
using MelveTec.EgovInterface;

namespace CityServer.ZenreNo.DAL
{
    /// <summary>
    /// The class declares no fields, so every method works only on its arguments and the database.
    /// Instances carry no state between calls; the only lasting effects of a call are database
    /// writes and, after the date filters in GetCaseOverviewBoxSqlV2, a change to the calling
    /// thread's culture.
    /// </summary>
    public class ProjectManageOper
    {
        /// <summary>
        /// Lists approval work orders for one process type, or for both when type is "全部". state
        /// filters on 是否结束, flowNodeName on the current activity and projectInfo on text fields;
        /// dateFrom and dateTo filter 上报时间 only when both are given. totalNum receives the unpaged
        /// count. The list holds one page when the paging arguments are valid, is null on a query
        /// error with status "1004", and is empty for an unrecognised type.
        /// </summary>
        public List<Model.ziLiaoWeiHu> GetProjectInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction,
                                                            string state, string activeName, string type, string projectInfo,
                                                            string dateFrom, string dateTo, string flowNodeName, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string _sql = "";
            string _sql2 = "";
            List<Model.ziLiaoWeiHu> resultBox = new List<ziLiaoWeiHu>();
            // Each recognised type puts the same select over a different work-order table into
            // _sql2. Its where clause already drops rows whose 是否删除 is 1, whose 事件状态 is '注销',
            // whose 受理编号 or current activity is empty, or whose 历史标志 is 16, so the filters below
            // are appended with "and". The where clause tests doing.活动名称 and fcInfo.历史标志, so work
            // orders with no matching FLOWDOINGCASE or FLOW_CASEINFO row are dropped even though
            // those are left joins.
            if (type == "无负压项目审批流程")
            {
                _sql2 = @"select distinct t1.工单编号,t1.受理编号,t1.项目名称,t1.工程地址,t1.上报人名称,t1.业务类型,t1.上报时间,t1.事件编号,doing.活动名称,caseJoin.是否结束,fcInfo.历史标志 from dbo.北海_无负压项目审批事件工单表 t1
                            left join FLOWDOINGCASE doing on t1.工单编号 = doing.案件编号
                            left join 工单流程状态表 caseJoin on t1.工单编号 = caseJoin.工单编号
                            left join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                            where t1.工单编号 is not null and t1.工单编号 <> '' and ( t1.是否删除<>1 or t1.是否删除 is NULL) and t1.受理编号 <> '' and t1.事件状态 <> '注销' and doing.活动名称 <> '' and fcInfo.历史标志 <> 16";
            }
            else if (type == "二次供水项目审批管理")
            {
                _sql2 = @"select distinct t1.工单编号,t1.受理编号,t1.项目名称,t1.工程地址,t1.上报人名称,t1.业务类型,t1.上报时间,t1.事件编号,doing.活动名称,caseJoin.是否结束,fcInfo.历史标志 from dbo.北海_二次供水项目审批事件工单表 t1
                            left join FLOWDOINGCASE doing on t1.工单编号 = doing.案件编号
                            left join 工单流程状态表 caseJoin on t1.工单编号 = caseJoin.工单编号
                            left join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                            where t1.工单编号 is not null and t1.工单编号 <> ''and ( t1.是否删除<>1 or t1.是否删除 is NULL) and t1.受理编号 <> '' and t1.事件状态 <> '注销' and doing.活动名称 <> '' and fcInfo.历史标志 <> 16";
            }
            else if (type != "全部")
            {
                // Any type other than the two above and "全部" ends here with an empty list,
                // totalNum 0 and status "0000", without touching the database.
                return resultBox;
            }
            // A non-empty _sql2 means a single type was chosen. "全部" leaves it empty and falls to
            // the else branch, which builds both selects and joins them.
            if (!string.IsNullOrWhiteSpace(_sql2))
            {

                _sql = _sql2;
                if (!string.IsNullOrWhiteSpace(state))
                {
                    _sql = _sql + string.Format(" and caseJoin.是否结束 = '{0}'", EscapeSql(state));
                }
                if (!string.IsNullOrWhiteSpace(flowNodeName))
                {
                    _sql = _sql + string.Format(" and doing.活动名称 = '{0}'", EscapeSql(flowNodeName));
                }
                if (!string.IsNullOrWhiteSpace(projectInfo))
                {
                    // For a single type, projectInfo is matched only against 项目名称 and 工程地址, while
                    // the "全部" branch also searches 受理编号 and 工单编号. The value is trimmed and
                    // quote-escaped, and any % or _ in it still acts as a LIKE wildcard.
                    _sql = _sql + string.Format(" and (t1.项目名称 like '%{0}%' or t1.工程地址 like '%{0}%')", EscapeSql(projectInfo.Trim()));
                }
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // DateTime.TryParse overwrites its out argument, so an unparseable dateFrom
                    // gives DateTime.MinValue, not the DateTime.Now seed. The upper bound is
                    // dateTo plus one day with a strict less-than, so a date-only dateTo of day D
                    // becomes "< D+1 00:00" and covers the whole of day D. Both bounds are written
                    // with DateTime.ToString() in the thread's current culture.
                    DateTime start = DateTime.Now;
                    DateTime.TryParse(dateFrom, out start);
                    DateTime end = DateTime.Now;
                    DateTime.TryParse(dateTo, out end);
                    end = end.AddDays(1);
                    _sql = _sql + string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", start.ToString(), end.ToString());
                }
            }
            else
            {
                // For "全部" the same base select is built once per table, and every filter below is
                // appended to both texts so the two halves of the union stay alike. A filter added
                // to only one half would narrow only that table's rows.
                _sql = @"select distinct t1.工单编号,t1.受理编号,t1.项目名称,t1.工程地址,t1.上报人名称,t1.业务类型,t1.上报时间,t1.事件编号,doing.活动名称,caseJoin.是否结束,fcInfo.历史标志 from dbo.北海_无负压项目审批事件工单表 t1
                            left join FLOWDOINGCASE doing on t1.工单编号 = doing.案件编号
                            left join 工单流程状态表 caseJoin on t1.工单编号 = caseJoin.工单编号
                            left join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                            where t1.工单编号 is not null and t1.工单编号 <> '' and ( t1.是否删除<>1 or t1.是否删除 is NULL)  and t1.受理编号 <> '' and t1.事件状态 <> '注销' and doing.活动名称 <> '' and fcInfo.历史标志 <> 16";
                _sql2 = @"select distinct t1.工单编号,t1.受理编号,t1.项目名称,t1.工程地址,t1.上报人名称,t1.业务类型,t1.上报时间,t1.事件编号,doing.活动名称,caseJoin.是否结束,fcInfo.历史标志 from dbo.北海_二次供水项目审批事件工单表 t1 
                            left join FLOWDOINGCASE doing on t1.工单编号 = doing.案件编号
                            left join 工单流程状态表 caseJoin on t1.工单编号 = caseJoin.工单编号
                            left join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                            where t1.工单编号 is not null and t1.工单编号 <> '' and ( t1.是否删除<>1 or t1.是否删除 is NULL) and t1.受理编号 <> '' and t1.事件状态 <> '注销' and doing.活动名称 <> '' and fcInfo.历史标志 <> 16";
                if (!string.IsNullOrWhiteSpace(state))
                {
                    _sql = _sql + string.Format(" and caseJoin.是否结束 = '{0}'", EscapeSql(state));
                    _sql2 = _sql2 + string.Format(" and caseJoin.是否结束 = '{0}'", EscapeSql(state));
                }
                if (!string.IsNullOrWhiteSpace(flowNodeName))
                {
                    _sql = _sql + string.Format(" and doing.活动名称 = '{0}'", EscapeSql(flowNodeName));
                    _sql2 = _sql2 + string.Format(" and doing.活动名称 = '{0}'", EscapeSql(flowNodeName));
                }
                if (!string.IsNullOrWhiteSpace(projectInfo))
                {
                    _sql = _sql + string.Format(" and (t1.受理编号 like '%{0}%' or t1.工单编号 like '%{0}%' or t1.项目名称 like '%{0}%' or t1.工程地址 like '%{0}%')", EscapeSql(projectInfo.Trim()));
                    _sql2 = _sql2 + string.Format(" and (t1.受理编号 like '%{0}%' or t1.工单编号 like '%{0}%' or t1.项目名称 like '%{0}%' or t1.工程地址 like '%{0}%')", EscapeSql(projectInfo.Trim()));
                }
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime start = DateTime.Now;
                    DateTime.TryParse(dateFrom, out start);
                    DateTime end = DateTime.Now;
                    DateTime.TryParse(dateTo, out end);
                    end = end.AddDays(1);
                    _sql2 = _sql2 + string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", start.ToString(), end.ToString());
                    _sql = _sql + string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", start.ToString(), end.ToString());
                }
                // UNION ALL keeps duplicates across the two tables; distinct applies within each
                // half only. The combined text is what both GetRecordCount and GetPagedQuerySql2
                // receive.
                string alias = "  UNION ALL  ";
                _sql = _sql + alias + _sql2;
            }

            // The count is taken on the filtered, unpaged query, so totalNum reflects all matches.
            // Its errMsg is not checked by itself; it flows through the same variable into the
            // data query call below, and that check covers both.
            totalNum = DatabaseHelper.Instance.GetRecordCount(_sql, ref errMsg);
            // Paging happens only when pageSize and pageNum are positive and a sort field is
            // given; otherwise the whole result comes back. With pageSize 20 and pageNum 3 the
            // bounds passed on are 41 and 61. Any direction other than "desc" sorts ascending.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                var recordNumFrom = pageSize * (pageNum - 1) + 1;
                var recordNumTo = pageSize * pageNum + 1;
                _sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(_sql, sortFields, recordNumFrom, recordNumTo, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(_sql, ref errMsg);
            
            // A null table or any error text replaces errMsg with a fixed message and returns
            // null, not an empty list, so callers must tell null apart from an empty result.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                Model.ziLiaoWeiHu item = new Model.ziLiaoWeiHu();
                // The mapped column names come from the select list the two tables share, which is
                // why both union halves must list the same columns in the same order.
                item.受理编号 = DBTool.ToString(dr["受理编号"]);
                item.工程编号 = DBTool.ToString(dr["工单编号"]);
                item.工程名称 = DBTool.ToString(dr["项目名称"]);
                item.工程地址 = DBTool.ToString(dr["工程地址"]);
                item.当前环节 = DBTool.ToString(dr["活动名称"]);
                item.申报人姓名 = DBTool.ToString(dr["上报人名称"]);
                item.业务性质 = DBTool.ToString(dr["业务类型"]);
                // 是否结束 becomes display text: an integer value of 0 gives "进行中" and any other
                // integer gives "已完工".
                item.是否结束 = DBTool.ToInt(dr["是否结束"]) == 0 ? "进行中" : "已完工";
                item.报装时间 = DBTool.ToDateString(dr["上报时间"]);
                item.事件编号 = DBTool.ToString(dr["事件编号"]);
                resultBox.Add(item);
            }

            statusCode = "0000";
            errMsg = "";

            return resultBox;
           
        }
        /// <summary>
        /// Builds the case overview query with GetCaseOverviewBoxSqlV2, counts it and optionally
        /// pages it, then maps each row to a CaseItem with summary text and per-case overtime,
        /// delay and read-time data. GetCaseOverviewBoxSqlV2 returns empty text when no event
        /// configuration matches, and that gives an empty list with totalNum 0. A query failure
        /// gives null and status "1004", with the database message appended.
        /// </summary>
        public List<CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
                                                string sysType, string eventType, string businessType, string operType,
                                                string station, string eventState, string eventInfo, string dateFrom, string dateTo,
                                                string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, string jianseDanwei, string equipFor, string projectDegsinNo, string waterTableNo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> resultBox = new List<CaseItem>();
            string sql = GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, jianseDanwei, equipFor, projectDegsinNo, waterTableNo);
            if (string.IsNullOrEmpty(sql))
            {
                return resultBox;
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same page-bound arithmetic as the project list: pageSize 10 and pageIndex 1 give
                // bounds 1 and 11.
                var recordNumFrom = pageSize * (pageIndex - 1) + 1;
                var recordNumTo = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, recordNumFrom, recordNumTo, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Delay applications are fetched once for all 工单编号 values on this page and then
            // filtered per case inside the loop, instead of one query per row.
            var timeLimitList = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());
            // Caches GetSummaryFieldName results by event name for the length of this call. The
            // key is the event name alone, so the business type of the first row seen for an event
            // decides the cached field names.
            Dictionary<string, List<string>> eventNameDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var row = dt.Rows[i];
                CaseItem item = new CaseItem();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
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
                // 关注 exists in the result only when GetCaseOverviewBoxSqlV2 got a userId and added
                // the favourites join. Reading it without one would throw, because DataRow's
                // indexer requires the column to exist.
                if (!string.IsNullOrWhiteSpace(userId))
                    item.IsFav = DBTool.ToInt(row["关注"]);
                // The overview does not look up the next flow node, so NextNodeID is always "0"
                // here. The doing-box list asks FlowManage for it instead.
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseState = DBTool.ToString(row["工单当前状态"]);
                List<string> fieldInfo = new List<string>();
                if (!eventNameDict.ContainsKey(item.EventName))
                {
                    fieldInfo = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    eventNameDict.Add(item.EventName, fieldInfo);
                }
                else
                {
                    fieldInfo = eventNameDict[item.EventName];
                }
                // fieldInfo[0] is a comma-separated list of display names in the same order as the
                // 摘要0, 摘要1, … columns that the SQL builder made from 摘要字段, so index j pairs a name
                // with its value. Empty values are skipped. Values A and B give Summary "A — B — "
                // and SummaryDetail "n0：A&emsp;n1：B&emsp;" before the trimming below.
                string[] fieldCN = fieldInfo[0].Split(',');
                for (int j = 0; j < fieldCN.Length; j++)               //添加摘要项目
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary = item.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail = item.SummaryDetail + fieldCN[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // Removes the trailing "&emsp;" separator. It is six characters long, so when the
                // text from the last '&' has length 6, the separator sits at the very end and is
                // cut off. In the example, "n0：A&emsp;n1：B&emsp;" becomes "n0：A&emsp;n1：B".
                var detailIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (detailIndex >= 0 && item.SummaryDetail.Trim().Substring(detailIndex).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(detailIndex).Trim();
                }
                // Does the same for Summary. After Trim, the trailing " — " leaves '—' as the last
                // character, so a one-character tail marks it for removal. "A — B — " is trimmed
                // to "A — B —", the final dash is removed, and the rest is trimmed to "A — B".
                var lineIndex = item.Summary.Trim().LastIndexOf('—');
                if (lineIndex >= 0 && item.Summary.Trim().Substring(lineIndex).Length == 1)
                {
                    item.Summary = item.Summary.Remove(lineIndex).Trim();
                }
                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                // OverTimeQuery and GetReadCaseTime are each called once per row. The list from
                // OverTimeQuery is read by position: [0] is the flag and [1] the text.
                List<string> overTimeInfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overTimeInfo[0];
                item.OverTimeInfo = overTimeInfo[1];
                item.delayInfo = timeLimitList.Where(d => d.caseNo == item.CaseNo).ToList();
                // IsApplyDelay is "1" whenever at least one delay record from the page-wide query
                // matches this case number.
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                // An empty userID makes GetReadCaseTime accept a read record by any operator for
                // this case and node.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                resultBox.Add(item);
            }
            return resultBox;
        }
        /// <summary>
        /// 案件总览V2
        /// </summary>
        public string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "",
                                              string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
                                               string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reporDateFrom = "", string reporDateTo = "", string jianseDanwei = "", string equipFor = "", string projectDegsinNo = "", string waterTableNo = "")
        {
            // Returns the overview SQL in three layers without running that final query. The
            // layers are: a UNION ALL over the main table of every matching event configuration; a
            // join of that union to the flow-state, latest-step, node and configuration tables;
            // and an outer wrapper that adds the user's favourite flag and the list filters. While
            // building, it queries the configuration, column metadata and column existence. It may
            // also add a 是否删除 int column to main tables that lack one. Returns "" when no
            // configuration matches.
            string error = "";
            // Step one selects event configurations. businessType and eventType are comma lists
            // turned into quoted IN lists, so "a,b" becomes ('a','b').
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql = sql + string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // sysType limits the configurations by 事件权限. "业务系统", the default, keeps those whose
            // 事件权限 does not contain ",工程管理". Any other non-blank value, "工程管理" included, keeps
            // those containing a comma followed by that value. An empty sysType applies no limit.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                    default:
                        sql = sql + string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }
            // No matching configuration means no main table to union, so the method returns "" and
            // the caller returns an empty list.
            DataTable configTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (configTable == null || configTable.Rows.Count == 0)
            {
                return "";
            }
            // Every union branch must yield the same number of columns, so the longest 摘要字段 list
            // decides how many 摘要n columns each branch emits. With configurations "f1,f2" and
            // "g1,g2,g3", maxFieldCount is 3, and the first branch fills 摘要2 with ''.
            int maxFieldCount = 0;
            foreach (DataRow dr in configTable.Rows)
            {
                maxFieldCount = Math.Max(dr["摘要字段"].ToString().Split(new char[] { ',' }).Length, maxFieldCount);
            }
            // This fixed column list must match the one repeated after "union all" at the end of
            // the loop. Selecting it from every main table requires each of them to have these
            // columns, including 建设单位, 二供设备厂家, 户表工程设计号 and 水表档案编号, which the outer filters use.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,建设单位,二供设备厂家,户表工程设计号,水表档案编号";
            List<string> mainTablesNoConfig = new List<string>(); //缺失是否删除字段的表名
            for (int i = 0; i < configTable.Rows.Count; i++)
            {
                DataRow aRow = configTable.Rows[i];
                // An empty 摘要字段 splits into one empty string, which the j loop treats as a missing
                // field and fills with ''.
                string[] fieldName = aRow["摘要字段"].ToString().Split(new char[] { ',' });
                // Joins the field configuration with information_schema.columns for this main
                // table. Only summary fields that are both configured and present in the table
                // come back, together with their DATA_TYPE.
                string queryColumns = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", aRow["事件主表"].ToString());
                if (fieldName.Length != 0)
                {
                    // Turns the configured field names into an IN list, so the metadata query
                    // returns only this table's summary fields.
                    queryColumns = queryColumns + string.Format(" and 字段名 in ({0})", string.Join(",", fieldName.Select(a => string.Format("'{0}'", a))));
                }
                DataTable columnConfigTable = DatabaseHelper.Instance.ExecuteDataTable(queryColumns);

                // Fills each slot j up to maxFieldCount. Past this configuration's list, or for an
                // empty name, the slot is ''. Otherwise the field is found in the metadata rows
                // and cast to varchar(500); date and datetime columns use style 20, so they read
                // as yyyy-mm-dd hh:mi:ss text.
                for (int j = 0; j < maxFieldCount; j++)
                {
                    bool flag = false;
                    if (fieldName.Length <= j || fieldName[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                        continue;
                    }
                    for (int k = 0; k < columnConfigTable.Rows.Count; k++)
                    {
                        if (columnConfigTable.Rows[k]["字段名"].ToString().Equals(fieldName[j]))
                        {
                            if (columnConfigTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || columnConfigTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sql = sql + ", convert(varchar(500)," + fieldName[j] + ",20) as 摘要" + j;
                            }
                            else
                            {
                                sql = sql + ", convert(varchar(500)," + fieldName[j] + ") as 摘要" + j;
                            }
                            flag = true;
                            break;
                        }
                    }
                    // A configured summary field with no metadata row still gets a '' placeholder,
                    // which keeps the column count equal across union branches.
                    if (!flag)
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                }

                //缺失字段'是否删除'有处理
                if (!DatabaseHelper.Instance.ExistColumn(aRow["事件主表"].ToString(), "是否删除", ref error))
                {
                    // Tables without 是否删除 are only collected here. The column is added after the
                    // loop, before the text is returned, because each branch selects 是否删除 and the
                    // final filter tests it.
                    mainTablesNoConfig.Add(aRow["事件主表"].ToString());
                }
                //增加条目
                sql = sql + " from " + aRow["事件主表"].ToString() + " where 事件名称 = '" + aRow["事件名称"].ToString() + "'";

                //最后一行时
                if (!(i + 1 < configTable.Rows.Count))
                {
                    // On the last configuration the loop stops before appending another "union all
                    // select", so the union never ends with an unfinished branch.
                    break;
                }
                sql = sql + " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,建设单位,二供设备厂家,户表工程设计号,水表档案编号";
            }

            if (mainTablesNoConfig.Count > 0)//缺失是否删除字段的表名
            {
                // Changes the schema while building a query: InsertColumn adds an int 是否删除 column
                // to every collected table, so later calls find the column and skip this step.
                DatabaseHelper.Instance.InsertColumn(mainTablesNoConfig.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref error);
            }

            // Step two wraps the union as T and inner-joins it to 工单流程状态表 on both 事件编号 and 事件名称,
            // so a main-table row without a state row is absent. landNow keeps, per 案件编号, the
            // LANDFLOWGLOB row with the highest ID0 among the listed 已办事件/历史标志 combinations; that
            // row supplies the current step, activity, handler and opinion. The other inner joins
            // require flow, node and configuration rows; only the handler name is a left join, so
            // a missing user leaves 承办人 null.
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
		        *, Row_Number () OVER (
			        partition BY landEx.案件编号
			        ORDER BY
				        landEx.ID0 DESC
		        ) AS b
	        FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
             or (历史标志=16 and 已办事件 is NULL) 
             --or (历史标志=1 and 已办事件 is NULL)
	        ) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);

            // Step three. Without a userId the result has no 关注 column. With one, a left join to
            // 工单用户关注表 for that user adds 关注: 1 when the user follows the case, 0 otherwise. Both
            // shapes are aliased mainTable, so the filters below work on either.
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, EscapeSql(userId));
            }

            // "where 1=1" lets every optional filter start with "and", whichever filters are
            // present.
            sql = sql + " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql = sql + string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql = sql + string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // The free-text search ORs across the fixed columns and every 摘要n column up to
            // maxFieldCount. With maxFieldCount 2 the clause ends "or 摘要0 like … or 摘要1 like …)",
            // and the closing parenthesis is added after the loop.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSql(eventInfo.Trim());
                sql = sql + string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string fieldTemp = "";
                for (int j = 0; j < maxFieldCount; j++)               //添加摘要项目
                {
                    fieldTemp = fieldTemp + string.Format(" or 摘要" + j + " like '%{0}%'", eventInfo);
                }
                sql = sql + fieldTemp + ")";
            }
            // Filters 承办时间 with inclusive bounds, the end taken from ToolMethod.GetRightDateTo.
            // The start is parsed under the thread's existing culture and becomes
            // DateTime.MinValue if parsing fails. The thread culture is then set to zh-CN and
            // stays that way after the call; both bounds are formatted in it.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime start = new DateTime();
                DateTime.TryParse(dateFrom, out start);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime end = ToolMethod.GetRightDateTo(dateTo);
                sql = sql + string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", start.ToString(), end.ToString());
            }
            // Handles reporDateFrom and reporDateTo against 上报时间 the same way. This branch also
            // sets the thread culture, so either range by itself changes it.
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime start = new DateTime();
                DateTime.TryParse(reporDateFrom, out start);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime end = ToolMethod.GetRightDateTo(reporDateTo);
                sql = sql + string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", start.ToString(), end.ToString());
            }

            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql = sql + string.Format(" and 操作类型='{0}'", EscapeSql(operType));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql = sql + string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql = sql + string.Format(" and 节点名称='{0}'", EscapeSql(flowNodeName));
            }
            // The four project fields are substring matches. Their values are escaped for quotes,
            // but % and _ inside them still act as LIKE wildcards.
            if (!string.IsNullOrWhiteSpace(jianseDanwei))
            {
                sql = sql + string.Format(" and 建设单位 like '%{0}%'", EscapeSql(jianseDanwei));
            }
            if (!string.IsNullOrWhiteSpace(equipFor))
            {
                sql = sql + string.Format(" and 二供设备厂家 like '%{0}%'", EscapeSql(equipFor));
            }
            if (!string.IsNullOrWhiteSpace(projectDegsinNo))
            {
                sql = sql + string.Format(" and 户表工程设计号 like '%{0}%'", EscapeSql(projectDegsinNo));
            }
            if (!string.IsNullOrWhiteSpace(waterTableNo))
            {
                sql = sql + string.Format(" and 水表档案编号 like '%{0}%'", EscapeSql(waterTableNo));
            }

            // Each caseState entry is trimmed before quoting, so "0, 1" becomes ('0','1').
            if (!String.IsNullOrWhiteSpace(caseState))
            {
                sql = sql + string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a.Trim())))));
            }
            //默认不查被删除的案件

            sql = sql + " and (是否删除 is null or 是否删除 <> 1)";
            // The soft-delete condition always comes last, so the returned text ends inside the
            // where clause and more "and" conditions can be appended to it.
            return sql;
        }
        /// <summary>
        /// Returns the 操作时间 of one history record with 移交方向 0 for the given case and node,
        /// formatted by DBTool.ToDateString, or "" when there is none. When a userID is given,
        /// WorkFlowSupport turns it into a user name and the match is also limited to that
        /// operator. If the lookup yields a blank name, that extra condition is dropped.
        /// </summary>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", EscapeSql(caseNo), EscapeSql(nodeName));
            if (!string.IsNullOrWhiteSpace(userName))
                sql += string.Format(" and 操作人名称 = '{0}'", EscapeSql(userName));
            object o = DatabaseHelper.Instance.ExecuteScalar(sql);
            if (o == null)
                return "";
            return DBTool.ToDateString(o);
        }

        /// <summary>
        /// Imports an uploaded Excel file into 北海_二供历史数据表. A path error returns null with
        /// GetFileFinalPath's status, a read error returns an empty list with status "1007", and an
        /// insert failure gives "1006". The returned list is never filled, so success and failure
        /// both return an empty list and only statusCode tells them apart.
        /// </summary>
        public List<string> ExportList(string filePath, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> resDict = new List<string>();
            //文件形态校验
            bool isTemp = false;
            string finalPath = GetFileFinalPath(filePath, out errMsg, out statusCode, out isTemp);
            if (errMsg != "" || statusCode != "0000" || string.IsNullOrWhiteSpace(finalPath))
            {
                return null;
            }

            DataTable dt = ExcelToDataTableNPOIs(finalPath, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg = errMsg + ",获取excel数据失败1" + finalPath;
                return resDict;
            }
            string _Exportsql = "";
            foreach (DataRow dr in dt.Rows)
            {
                // Each cell is escaped in place before any SQL is built, so the quoted values
                // below already have their single quotes doubled.
                foreach (DataColumn dc in dt.Columns)
                {
                    dr[dc] = EscapeSql(dr[dc].ToString());
                }
                // One INSERT per sheet row, naming only columns whose header exists in the sheet.
                // Headers with units or punctuation map to plain column names, e.g. "用户数量（户）" to
                // 用户数量 and "定期/监测周期" to 定期监测周期. The header names tested here are the ones
                // ExcelToDataTableNPOIs produced after removing spaces and line breaks.
                string _sql = "insert into 北海_二供历史数据表 ({0}) values ({1});";
                string columns = "";
                string values = "";


                if (dt.Columns.Contains("编号"))
                {
                    values = values + ",'" + dr["编号"].ToString() + "'";
                    columns += "编号,";
                }
                if (dt.Columns.Contains("项目名称"))
                {
                    values = values + ",'" + dr["项目名称"].ToString() + "'";
                    columns += "项目名称,";
                }
                if (dt.Columns.Contains("分区编码"))
                {
                    values = values + ",'" + dr["分区编码"].ToString() + "'";
                    columns += "分区编码,";
                }
                if (dt.Columns.Contains("地址"))
                {
                    values = values + ",'" + dr["地址"].ToString() + "'";
                    columns += "地址,";
                }
                if (dt.Columns.Contains("项目性质"))
                {
                    values = values + ",'" + dr["项目性质"].ToString() + "'";
                    columns += "项目性质,";
                }
                if (dt.Columns.Contains("市政接入管道口径"))
                {
                    values = values + ",'" + dr["市政接入管道口径"].ToString() + "'";
                    columns += "市政接入管道口径,";
                }
                if (dt.Columns.Contains("水表口径"))
                {
                    values = values + ",'" + dr["水表口径"].ToString() + "'";
                    columns += "水表口径,";
                }
                if (dt.Columns.Contains("水表档案编号"))
                {
                    values = values + ",'" + dr["水表档案编号"].ToString() + "'";
                    columns += "水表档案编号,";
                }
                if (dt.Columns.Contains("供水高度"))
                {
                    values = values + ",'" + dr["供水高度"].ToString() + "'";
                    columns += "供水高度,";
                }
                if (dt.Columns.Contains("用户数量（户）"))
                {
                    values = values + ",'" + dr["用户数量（户）"].ToString() + "'";
                    columns += "用户数量,";
                }
                if (dt.Columns.Contains("调查日期"))
                {
                    values = values + ",'" + dr["调查日期"].ToString() + "'";
                    columns += "调查日期,";
                }
                if (dt.Columns.Contains("二供审批批文"))
                {
                    values = values + ",'" + dr["二供审批批文"].ToString() + "'";
                    columns += "二供审批批文,";
                }
                if (dt.Columns.Contains("备注"))
                {
                    values = values + ",'" + dr["备注"].ToString() + "'";
                    columns += "备注,";
                }
                if (dt.Columns.Contains("泵房位置"))
                {
                    values = values + ",'" + dr["泵房位置"].ToString() + "'";
                    columns += "泵房位置,";
                }
                if (dt.Columns.Contains("加压方式"))
                {
                    values = values + ",'" + dr["加压方式"].ToString() + "'";
                    columns += "加压方式,";
                }
                if (dt.Columns.Contains("设备厂家"))
                {
                    values = values + ",'" + dr["设备厂家"].ToString() + "'";
                    columns += "设备厂家,";
                }
                if (dt.Columns.Contains("设备（水箱）材质"))
                {
                    values = values + ",'" + dr["设备（水箱）材质"].ToString() + "'";
                    columns += "设备水箱材质,";
                }
                if (dt.Columns.Contains("设备投入运行时间"))
                {
                    values = values + ",'" + dr["设备投入运行时间"].ToString() + "'";
                    columns += "设备投入运行时间,";
                }
                if (dt.Columns.Contains("进口"))
                {
                    values = values + ",'" + dr["进口"].ToString() + "'";
                    columns += "进口,";
                }
                if (dt.Columns.Contains("出口"))
                {
                    values = values + ",'" + dr["出口"].ToString() + "'";
                    columns += "出口,";
                }
                if (dt.Columns.Contains("分区"))
                {
                    values = values + ",'" + dr["分区"].ToString() + "'";
                    columns += "分区,";
                }
                if (dt.Columns.Contains("供水层数"))
                {
                    values = values + ",'" + dr["供水层数"].ToString() + "'";
                    columns += "供水层数,";
                }
                if (dt.Columns.Contains("供水水压"))
                {
                    values = values + ",'" + dr["供水水压"].ToString() + "'";
                    columns += "供水水压,";
                }
                if (dt.Columns.Contains("数量（台）"))
                {
                    values = values + ",'" + dr["数量（台）"].ToString() + "'";
                    columns += "数量,";
                }
                if (dt.Columns.Contains("功率（KW）"))
                {
                    values = values + ",'" + dr["功率（KW）"].ToString() + "'";
                    columns += "功率,";
                }
                if (dt.Columns.Contains("流量"))
                {
                    values = values + ",'" + dr["流量"].ToString() + "'";
                    columns += "流量,";
                }
                if (dt.Columns.Contains("扬程"))
                {
                    values = values + ",'" + dr["扬程"].ToString() + "'";
                    columns += "扬程,";
                }
                if (dt.Columns.Contains("水泵运行参数"))
                {
                    values = values + ",'" + dr["水泵运行参数"].ToString() + "'";
                    columns += "水泵运行参数,";
                }
                if (dt.Columns.Contains("二次加压电费（元/吨）"))
                {
                    values = values + ",'" + dr["二次加压电费（元/吨）"].ToString() + "'";
                    columns += "二次加压电费,";
                }
                if (dt.Columns.Contains("定期/监测周期"))
                {
                    values = values + ",'" + dr["定期/监测周期"].ToString() + "'";
                    columns += "定期监测周期,";
                }
                if (dt.Columns.Contains("不监测"))
                {
                    values = values + ",'" + dr["不监测"].ToString() + "'";
                    columns += "不监测,";
                }
                if (dt.Columns.Contains("设备运行状态"))
                {
                    values = values + ",'" + dr["设备运行状态"].ToString() + "'";
                    columns += "设备运行状态,";
                }
                if (dt.Columns.Contains("设备清洗消毒周期"))
                {
                    values = values + ",'" + dr["设备清洗消毒周期"].ToString() + "'";
                    columns += "设备清洗消毒周期,";
                }
                if (dt.Columns.Contains("水箱是否专用"))
                {
                    values = values + ",'" + dr["水箱是否专用"].ToString() + "'";
                    columns += "水箱是否专用,";
                }
                if (dt.Columns.Contains("自管"))
                {
                    values = values + ",'" + dr["自管"].ToString() + "'";
                    columns += "自管,";
                }
                if (dt.Columns.Contains("代管"))
                {
                    values = values + ",'" + dr["代管"].ToString() + "'";
                    columns += "代管,";
                }
                if (dt.Columns.Contains("锁"))
                {
                    values = values + ",'" + dr["锁"].ToString() + "'";
                    columns += "锁,";
                }
                if (dt.Columns.Contains("未锁"))
                {
                    values = values + ",'" + dr["未锁"].ToString() + "'";
                    columns += "未锁,";
                }
                if (dt.Columns.Contains("应持"))
                {
                    values = values + ",'" + dr["应持"].ToString() + "'";
                    columns += "应持,";
                }
                if (dt.Columns.Contains("实持"))
                {
                    values = values + ",'" + dr["实持"].ToString() + "'";
                    columns += "实持,";
                }
                if (dt.Columns.Contains("用户用水压力效果"))
                {
                    values = values + ",'" + dr["用户用水压力效果"].ToString() + "'";
                    columns += "用户用水压力效果,";
                }
                if (dt.Columns.Contains("设备维护部门"))
                {
                    values = values + ",'" + dr["设备维护部门"].ToString() + "'";
                    columns += "设备维护部门,";
                }
                if (dt.Columns.Contains("存在问题"))
                {
                    values = values + ",'" + dr["存在问题"].ToString() + "'";
                    columns += "存在问题,";
                }

                // 录入时间 is always added with the server's current local time, written by
                // DateTime.ToString in the current culture.
                values = values + ",'" + DateTime.Now.ToLocalTime().ToString() + "'";
                columns += "录入时间,";
                // values starts with a comma and columns ends with one; Trim(',') removes both.
                // Columns "编号,地址," becomes "编号,地址", and values ",'1','x'" becomes "'1','x'".
                _sql = string.Format(_sql, columns.Trim(','), values.Trim(','));
                // All row statements are joined into one batch and sent in a single
                // ExecuteNonQuery call, so the rows go in together rather than one round trip
                // each.
                _Exportsql += _sql;
            }
            // Failure means fewer than 1 affected row or a non-empty errMsg. A sheet with no data
            // rows sends an empty batch string.
            if (DatabaseHelper.Instance.ExecuteNonQuery(_Exportsql, ref errMsg) < 1 || (errMsg != ""))
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg + "添加数据失败";
                return resDict;
            }
            return resDict;
        }

        /// <summary>
        /// 获取文件终结路径
        /// </summary>
        /// <param name="flag">文件经释放后才存在</param>
        public string GetFileFinalPath(string filePath, out string errMsg, out string statusCode, out bool flag)
        {
            // Looks for filePath first under CityTemp plus the solution name, then under
            // BufFile\OutFiles\UpLoadFiles; both paths start two directory levels above the
            // application base directory. If neither file exists, it asks
            // FileCenter.TryReleaseFile to produce the file in the upload folder and checks again.
            // flag is true only in that case. A file still missing gives status "1001" and null.
            errMsg = "";
            statusCode = "0000";
            flag = false;
            string finalPath = "";
            string dicPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            var downPath = dicPath + @"\BufFile\OutFiles\UpLoadFiles\";
            string path = downPath + filePath;
            string pathzwConfig = dicPath + @"\ConfCenter\app.xml";
            string solutionName = new EquipmentMaintenance().GetXmlValue(pathzwConfig, "/configuration/solutionname");
            string pathztTemp = dicPath + "\\CityTemp\\" + solutionName + "\\" + filePath;//暂时的
            finalPath = path;
            if (File.Exists(pathztTemp))
            {
                finalPath = pathztTemp;
            }
            if (!File.Exists(finalPath))
            {
                FileCenter.TryReleaseFile(downPath, filePath);
                string path11 = downPath + filePath;
                if (!File.Exists(path11))
                {
                    statusCode = "1001";
                    errMsg = "没有找到该文件，请确定文件是否存在！";
                    return null;
                }
                flag = true;
                finalPath = path11;
            }
            return finalPath;
        }

        /// <summary>
        /// Reads every sheet of an .xls (HSSF) or .xlsx (XSSF) file into one DataTable of strings.
        /// Column names come from the first sheet only: row 1's cell text, or row 0's when row 1's
        /// cell is empty. Data starts two rows below each sheet's first row. Any exception outside
        /// the per-row handlers, such as an unreadable file, a sheet without row 0, or a duplicate
        /// column name, returns null with a fixed error message.
        /// </summary>
        public static DataTable ExcelToDataTableNPOIs(string finalPath, out string errMsg)
        {
            try
            {
                errMsg = "";
                DataTable dt = new DataTable();
                using (FileStream fs = new FileStream(finalPath, FileMode.Open, FileAccess.Read))
                {
                    // The two branches run the same logic over HSSF and XSSF types. The extension
                    // test ignores case, and anything other than .xls or .xlsx returns null with a
                    // message asking for an Excel file.
                    if (Path.GetExtension(finalPath).ToLower() == ".xls")
                    {
                        var firstRowBox = new List<string>();
                        var firstRowInnerBox = new List<string>();
                        HSSFWorkbook workbook = new HSSFWorkbook(fs);
                        //遍历Excel文档中所有Sheet
                        for (int flag = 0; flag < workbook.NumberOfSheets; flag++)
                        {
                            HSSFSheet sheet = (HSSFSheet)workbook.GetSheetAt(flag);
                            HSSFRow firstRow = (HSSFRow)sheet.GetRow(0);//COLUMN NAME
                            HSSFRow firstRowInner = (HSSFRow)sheet.GetRow(1);//单位名称

                            // totalCellNum comes from each sheet's own row 0. In a later sheet
                            // with more header cells than the first, the extra cells index past
                            // the DataTable's columns; that exception is swallowed and the row is
                            // dropped.
                            var totalCellNum = firstRow.LastCellNum;
                            if (flag == 0)          //处理不同sheet，字段结构要相同,自行剔除数据
                            {
                                for (int j = firstRow.FirstCellNum; j < totalCellNum; j++)
                                {

                                    string ColumnName = "";
                                    HSSFCell cell = (HSSFCell)firstRow.GetCell(j);
                                    HSSFCell cellInner = (HSSFCell)firstRowInner.GetCell(j);

                                    if (cell == null)
                                    {
                                        ColumnName = "";
                                    }
                                    else
                                    {
                                        ColumnName = cell.ToString();
                                    }
                                    firstRowBox.Add(ColumnName);

                                    if (cellInner == null)
                                    {
                                        ColumnName = "";
                                    }
                                    else
                                    {
                                        ColumnName = cellInner.ToString();
                                    }
                                    firstRowInnerBox.Add(ColumnName);
                                }
                                string[] firstRowStrConfig = firstRowBox.ToArray();
                                string[] firstRowInnerStrConfig = firstRowInnerBox.ToArray();

                                int z = 0;
                                foreach (var fir in firstRowStrConfig)
                                {
                                    // Example: row 0 "水表口径" over an empty row-1 cell gives the
                                    // column "水表口径"; row 0 "设备" over row-1 "进口" gives "进口". Line
                                    // breaks and spaces are removed from the chosen text.
                                    if (firstRowInnerStrConfig[z] == "")
                                    {
                                        firstRowInnerStrConfig[z] = firstRowStrConfig[z];
                                    }
                                    DataColumn column = new DataColumn(firstRowInnerStrConfig[z].Replace("\n", "").Replace("\r", "").Replace(" ", ""));
                                    dt.Columns.Add(column);
                                    z++;
                                }

                            }

                            // sheet.FirstRowNum + 2 skips both header rows on every sheet,
                            // including later sheets whose headers are never read.
                            for (int i = sheet.FirstRowNum + 2; i <= sheet.LastRowNum; i++)
                            {
                                try
                                {
                                    HSSFRow row = (HSSFRow)sheet.GetRow(i);

                                    DataRow dataRow = dt.NewRow();
                                    try
                                    {
                                        // Cells are written by their sheet index j, so DataTable
                                        // column j receives cell j. Numeric cells with a date
                                        // format become yyyy-MM-dd, other numbers become their
                                        // NumericCellValue text, a lone "√" becomes "是", and text
                                        // loses spaces and line breaks.
                                        for (int j = row.FirstCellNum; j < totalCellNum; j++)
                                        {
                                            HSSFCell aCell = (HSSFCell)row.GetCell(j);

                                            if (aCell == null)
                                            {
                                                dataRow[j] = "";

                                            }
                                            else if (aCell.CellType == CellType.Numeric)
                                            {
                                                if (DateUtil.IsCellDateFormatted(aCell))
                                                {
                                                    dataRow[j] = aCell.DateCellValue.ToString("yyyy-MM-dd");
                                                }
                                                else
                                                {
                                                    dataRow[j] = aCell.NumericCellValue.ToString();
                                                }
                                            }
                                            else if (aCell.ToString() == "√")
                                            {
                                                dataRow[j] = "是";
                                            }

                                            else
                                            {
                                                dataRow[j] = aCell.ToString().Replace(" ", "").Replace("\n", "").Replace("\r", "");
                                            }

                                        }
                                        // A row is added only if every cell converted. A null row
                                        // or any cell error is caught by the empty handlers, and
                                        // the row is skipped without a message.
                                        dt.Rows.Add(dataRow);
                                    }
                                    catch
                                    {
                                    }
                                }
                                catch
                                {
                                }



                            }

                        }
                        // The return happens inside the using block, so the FileStream is closed
                        // on return as well as on exceptions.
                        return dt;

                    }
                    else if (Path.GetExtension(finalPath).ToLower() == ".xlsx")
                    {

                        var firstRowBox = new List<string>();
                        var firstRowInnerBox = new List<string>();
                        XSSFWorkbook workbook = new XSSFWorkbook(fs);
                        //遍历Excel文档中所有Sheet
                        for (int flag = 0; flag < workbook.NumberOfSheets; flag++)
                        {
                            XSSFSheet sheet = (XSSFSheet)workbook.GetSheetAt(flag);
                            XSSFRow firstRow = (XSSFRow)sheet.GetRow(0);//COLUMN NAME
                            XSSFRow firstRowInner = (XSSFRow)sheet.GetRow(1);//单位名称

                            var totalCellNum = firstRow.LastCellNum;
                            if (flag == 0)          //处理不同sheet，字段结构要相同,自行剔除数据
                            {
                                for (int j = firstRow.FirstCellNum; j < totalCellNum; j++)
                                {

                                    string ColumnName = "";
                                    XSSFCell cell = (XSSFCell)firstRow.GetCell(j);
                                    XSSFCell cellInner = (XSSFCell)firstRowInner.GetCell(j);

                                    if (cell == null)
                                    {
                                        ColumnName = "";
                                    }
                                    else
                                    {
                                        ColumnName = cell.ToString();
                                    }
                                    firstRowBox.Add(ColumnName);

                                    if (cellInner == null)
                                    {
                                        ColumnName = "";
                                    }
                                    else
                                    {
                                        ColumnName = cellInner.ToString();
                                    }
                                    firstRowInnerBox.Add(ColumnName);
                                }
                                string[] firstRowStrConfig = firstRowBox.ToArray();
                                string[] firstRowInnerStrConfig = firstRowInnerBox.ToArray();

                                int z = 0;
                                foreach (var fir in firstRowStrConfig)
                                {
                                    if (firstRowInnerStrConfig[z] == "")
                                    {
                                        firstRowInnerStrConfig[z] = firstRowStrConfig[z];
                                    }
                                    DataColumn column = new DataColumn(firstRowInnerStrConfig[z].Replace("\n", "").Replace("\r", "").Replace(" ", ""));
                                    dt.Columns.Add(column);
                                    z++;
                                }

                            }

                            for (int i = sheet.FirstRowNum + 2; i <= sheet.LastRowNum; i++)
                            {
                                try
                                {
                                    XSSFRow row = (XSSFRow)sheet.GetRow(i);

                                    DataRow dataRow = dt.NewRow();
                                    try
                                    {
                                        for (int j = row.FirstCellNum; j < totalCellNum; j++)
                                        {
                                            XSSFCell aCell = (XSSFCell)row.GetCell(j);

                                            if (aCell == null)
                                            {
                                                dataRow[j] = "";
                                            }
                                            else if (aCell.CellType == CellType.Numeric)
                                            {
                                                if (DateUtil.IsCellDateFormatted(aCell))
                                                {
                                                    dataRow[j] = aCell.DateCellValue.ToString("yyyy-MM-dd");
                                                }
                                                else
                                                {
                                                    dataRow[j] = aCell.NumericCellValue.ToString();
                                                }
                                            }
                                            else if (aCell.ToString() == "√")
                                            {
                                                dataRow[j] = "是";
                                            }

                                            else
                                            {
                                                dataRow[j] = aCell.ToString().Replace(" ", "").Replace("\n", "").Replace("\r", "");
                                            }

                                        }
                                        dt.Rows.Add(dataRow);
                                    }
                                    catch
                                    {
                                    }
                                }
                                catch
                                {
                                }



                            }

                        }
                        return dt;
                    }

                    else
                    {
                        errMsg = "请上传Excel文件！";
                        return null;
                    }

                }


            }
            catch (Exception)
            {
                errMsg = "获取EXcel数据失败！！";
                return null;
            }

        }




        /// <summary>
        /// Pages 北海_二供历史数据表 with soft-deleted rows excluded. eventInfo searches six text columns at
        /// once, each other string parameter adds its own substring match, and ID is an exact
        /// match. dateFrom and dateTo filter 录入时间 only when both are set. A query failure returns
        /// null with status "1004".
        /// </summary>
        public List<Model.historyData> getHistroyData(int pageSize, int pageIndex, string ID, string eventInfo, string sortFields, string direction,
                                                                          string dateFrom, string dateTo, string projectName, string projectAddress, string jiayatype, string forequip, string shenpiNO, string equipToWork,
                                                      out int totalNum, out string statusCode, out string errMsg, string sysType = "")
        {

            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<Model.historyData> resultBox = new List<historyData>();


            // "1 =1" ends with a space, which lets each filter below begin directly with "and".
            string sql = "select * from 北海_二供历史数据表 where 1 =1 and (是否删除 !=1 or 是否删除 is NULL) ";

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // eventInfo is one trimmed term matched against six columns together. The other
                // filters narrow the result further, so all given filters must hold at once.
                sql = sql + string.Format("and (项目名称 like '%{0}%' or 地址 like '%{0}%' or 加压方式 like '%{0}%' or 设备厂家 like '%{0}%' or 二供审批批文 like '%{0}%' or 设备维护部门 like '%{0}%')", EscapeSql(eventInfo.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql = sql + string.Format("and 项目名称 like '%{0}%'", EscapeSql(projectName.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(projectAddress))
            {
                sql = sql + string.Format("and 地址 like '%{0}%'", EscapeSql(projectAddress.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(jiayatype))
            {
                sql = sql + string.Format("and 加压方式 like '%{0}%'", EscapeSql(jiayatype.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(forequip))
            {
                sql = sql + string.Format("and 设备厂家 like '%{0}%'", EscapeSql(forequip.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(shenpiNO))
            {
                sql = sql + string.Format("and 二供审批批文 like '%{0}%'", EscapeSql(shenpiNO.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(equipToWork))
            {
                sql = sql + string.Format("and 设备维护部门 like '%{0}%'", EscapeSql(equipToWork.Trim()));
            }




            // Same end-exclusive range as the project list: the upper bound is dateTo plus one
            // day, compared with '<'.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime start = DateTime.Now;
                DateTime.TryParse(dateFrom, out start);
                DateTime end = DateTime.Now;
                DateTime.TryParse(dateTo, out end);
                end = end.AddDays(1);
                sql = sql + string.Format(" and 录入时间 >= '{0}' and 录入时间 < '{1}' ", start.ToString(), end.ToString());
            }
            if (!string.IsNullOrWhiteSpace(ID))
            {
                // ID is trimmed and compared as a quoted literal for an exact match. It is the
                // same value this method writes into item.ID, so a caller can pass it back to
                // fetch one record.
                sql = sql + string.Format("and ID = '{0}'", EscapeSql(ID.Trim()));
            }




            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                var recordNumFrom = pageSize * (pageIndex - 1) + 1;
                var recordNumTo = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, recordNumFrom, recordNumTo, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + sql;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var row = dt.Rows[i];
                Model.historyData item = new historyData();
                item.ID = DBTool.ToString(row["ID"]);

                item.项目名称 = DBTool.ToString(row["项目名称"]);
                item.地址 = DBTool.ToString(row["地址"]);
                item.加压方式 = DBTool.ToString(row["加压方式"]);
                item.设备厂家 = DBTool.ToString(row["设备厂家"]);
                item.水表口径 = DBTool.ToString(row["水表口径"]);
                item.二供审批批文 = DBTool.ToString(row["二供审批批文"]);
                item.设备维护部门 = DBTool.ToString(row["设备维护部门"]);
                item.编号 = DBTool.ToString(row["编号"]);
                item.分区编码 = DBTool.ToString(row["分区编码"]);
                item.项目性质 = DBTool.ToString(row["项目性质"]);
                item.市政接入管道口径 = DBTool.ToString(row["市政接入管道口径"]);
                item.水表档案编号 = DBTool.ToString(row["水表档案编号"]);
                item.供水高度 = DBTool.ToString(row["供水高度"]);
                item.用户数量 = DBTool.ToString(row["用户数量"]);
                item.调查日期 = DBTool.ToString(row["调查日期"]);
                item.备注 = DBTool.ToString(row["备注"]);
                item.泵房位置 = DBTool.ToString(row["泵房位置"]);

                item.设备水箱材质 = DBTool.ToString(row["设备水箱材质"]);
                item.设备投入运行时间 = DBTool.ToString(row["设备投入运行时间"]);
                item.进口 = DBTool.ToString(row["进口"]);
                item.出口 = DBTool.ToString(row["出口"]);
                item.分区 = DBTool.ToString(row["分区"]);
                item.供水层数 = DBTool.ToString(row["供水层数"]);
                item.供水水压 = DBTool.ToString(row["供水水压"]);
                item.数量 = DBTool.ToString(row["数量"]);
                item.功率 = DBTool.ToString(row["功率"]);
                item.流量 = DBTool.ToString(row["流量"]);
                item.扬程 = DBTool.ToString(row["扬程"]);
                item.水泵运行参数 = DBTool.ToString(row["水泵运行参数"]);
                item.二次加压电费 = DBTool.ToString(row["二次加压电费"]);
                item.二次加压电费1 = DBTool.ToString(row["二次加压电费1"]);
                item.市政直供水压 = DBTool.ToString(row["市政直供水压"]);
                item.定期监测周期 = DBTool.ToString(row["定期监测周期"]);
                item.不监测 = DBTool.ToString(row["不监测"]);
                item.设备运行状态 = DBTool.ToString(row["设备运行状态"]);
                item.设备清洗消毒周期 = DBTool.ToString(row["设备清洗消毒周期"]);
                item.水箱是否专用 = DBTool.ToString(row["水箱是否专用"]);
                item.自管 = DBTool.ToString(row["自管"]);
                item.代管 = DBTool.ToString(row["代管"]);
                item.锁 = DBTool.ToString(row["锁"]);
                item.未锁 = DBTool.ToString(row["未锁"]);
                item.应持 = DBTool.ToString(row["应持"]);
                item.实持 = DBTool.ToString(row["实持"]);
                item.用户用水压力效果 = DBTool.ToString(row["用户用水压力效果"]);


                item.存在问题 = DBTool.ToString(row["存在问题"]);
                item.录入时间 = DBTool.ToString(row["录入时间"]);
                item.坐标位置 = DBTool.ToString(row["坐标位置"]);
                resultBox.Add(item);

            }

            return resultBox;
        }


        /// <summary>
        /// Inserts one history record from the non-blank fields of data, each escaped and quoted,
        /// plus 录入时间 set to the current local time. Returns "success", or "fail" with status
        /// "1006". Unlike ExportList it can also write 坐标位置, 二次加压电费1 and 市政直供水压.
        /// </summary>
        public string Saveonedata(Model.historyData data, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            Model.historyData a = new Model.historyData();
            a = data;
            string _sql = "insert into 北海_二供历史数据表({0}) values({1}); ";
            string values = "";
            string columns = "";

            // Blank fields are left out of the column list entirely, so the table's default or
            // NULL applies to them instead of an empty string.
            if (!string.IsNullOrWhiteSpace(a.编号))
            {
                values = values + ",'" + EscapeSql(a.编号) + "'";
                columns += "编号,";
            }
            if (!string.IsNullOrWhiteSpace(a.地址))
            {
                values = values + ",'" + EscapeSql(a.地址) + "'";
                columns += "地址,";
            }
            if (!string.IsNullOrWhiteSpace(a.项目名称))
            {
                values = values + ",'" + EscapeSql(a.项目名称) + "'";
                columns += "项目名称,";
            }
            if (!string.IsNullOrWhiteSpace(a.分区编码))
            {
                values = values + ",'" + EscapeSql(a.分区编码) + "'";
                columns += "分区编码,";
            }
            if (!string.IsNullOrWhiteSpace(a.项目性质))
            {
                values = values + ",'" + EscapeSql(a.项目性质) + "'";
                columns += "项目性质,";
            }
            if (!string.IsNullOrWhiteSpace(a.市政接入管道口径))
            {
                values = values + ",'" + EscapeSql(a.市政接入管道口径) + "'";
                columns += "市政接入管道口径,";
            }
            if (!string.IsNullOrWhiteSpace(a.水表口径))
            {
                values = values + ",'" + EscapeSql(a.水表口径) + "'";
                columns += "水表口径,";
            }
            if (!string.IsNullOrWhiteSpace(a.水表档案编号))
            {
                values = values + ",'" + EscapeSql(a.水表档案编号) + "'";
                columns += "水表档案编号,";
            }
            if (!string.IsNullOrWhiteSpace(a.供水高度))
            {
                values = values + ",'" + EscapeSql(a.供水高度) + "'";
                columns += "供水高度,";
            }
            if (!string.IsNullOrWhiteSpace(a.用户数量))
            {
                values = values + ",'" + EscapeSql(a.用户数量) + "'";
                columns += "用户数量,";
            }
            if (!string.IsNullOrWhiteSpace(a.调查日期))
            {
                values = values + ",'" + EscapeSql(a.调查日期) + "'";
                columns += "调查日期,";
            }
            if (!string.IsNullOrWhiteSpace(a.二供审批批文))
            {
                values = values + ",'" + EscapeSql(a.二供审批批文) + "'";
                columns += "二供审批批文,";
            }
            if (!string.IsNullOrWhiteSpace(a.备注))
            {
                values = values + ",'" + EscapeSql(a.备注) + "'";
                columns += "备注,";
            }
            if (!string.IsNullOrWhiteSpace(a.泵房位置))
            {
                values = values + ",'" + EscapeSql(a.泵房位置) + "'";
                columns += "泵房位置,";
            }
            if (!string.IsNullOrWhiteSpace(a.加压方式))
            {
                values = values + ",'" + EscapeSql(a.加压方式) + "'";
                columns += "加压方式,";
            }
            if (!string.IsNullOrWhiteSpace(a.设备厂家))
            {
                values = values + ",'" + EscapeSql(a.设备厂家) + "'";
                columns += "设备厂家,";
            }
            if (!string.IsNullOrWhiteSpace(a.设备水箱材质))
            {
                values = values + ",'" + EscapeSql(a.设备水箱材质) + "'";
                columns += "设备水箱材质,";
            }
            if (!string.IsNullOrWhiteSpace(a.设备投入运行时间))
            {
                values = values + ",'" + EscapeSql(a.设备投入运行时间) + "'";
                columns += "设备投入运行时间,";
            }
            if (!string.IsNullOrWhiteSpace(a.进口))
            {
                values = values + ",'" + EscapeSql(a.进口) + "'";
                columns += "进口,";
            }
            if (!string.IsNullOrWhiteSpace(a.出口))
            {
                values = values + ",'" + EscapeSql(a.出口) + "'";
                columns += "出口,";
            }
            if (!string.IsNullOrWhiteSpace(a.分区))
            {
                values = values + ",'" + EscapeSql(a.分区) + "'";
                columns += "分区,";
            }
            if (!string.IsNullOrWhiteSpace(a.供水层数))
            {
                values = values + ",'" + EscapeSql(a.供水层数) + "'";
                columns += "供水层数,";
            }
            if (!string.IsNullOrWhiteSpace(a.供水水压))
            {
                values = values + ",'" + EscapeSql(a.供水水压) + "'";
                columns += "供水水压,";
            }
            if (!string.IsNullOrWhiteSpace(a.数量))
            {
                values = values + ",'" + EscapeSql(a.数量) + "'";
                columns += "数量,";
            }
            if (!string.IsNullOrWhiteSpace(a.功率))
            {
                values = values + ",'" + EscapeSql(a.功率) + "'";
                columns += "功率,";
            }
            if (!string.IsNullOrWhiteSpace(a.流量))
            {
                values = values + ",'" + EscapeSql(a.流量) + "'";
                columns += "流量,";
            }
            if (!string.IsNullOrWhiteSpace(a.扬程))
            {
                values = values + ",'" + EscapeSql(a.扬程) + "'";
                columns += "扬程,";
            }
            if (!string.IsNullOrWhiteSpace(a.水泵运行参数))
            {
                values = values + ",'" + EscapeSql(a.水泵运行参数) + "'";
                columns += "水泵运行参数,";
            }
            if (!string.IsNullOrWhiteSpace(a.二次加压电费))
            {
                values = values + ",'" + EscapeSql(a.二次加压电费) + "'";
                columns += "二次加压电费,";
            }
            if (!string.IsNullOrWhiteSpace(a.定期监测周期))
            {
                values = values + ",'" + EscapeSql(a.定期监测周期) + "'";
                columns += "定期监测周期,";
            }
            if (!string.IsNullOrWhiteSpace(a.不监测))
            {
                values = values + ",'" + EscapeSql(a.不监测) + "'";
                columns += "不监测,";
            }
            if (!string.IsNullOrWhiteSpace(a.设备运行状态))
            {
                values = values + ",'" + EscapeSql(a.设备运行状态) + "'";
                columns += "设备运行状态,";
            }
            if (!string.IsNullOrWhiteSpace(a.设备清洗消毒周期))
            {
                values = values + ",'" + EscapeSql(a.设备清洗消毒周期) + "'";
                columns += "设备清洗消毒周期,";
            }
            if (!string.IsNullOrWhiteSpace(a.水箱是否专用))
            {
                values = values + ",'" + EscapeSql(a.水箱是否专用) + "'";
                columns += "水箱是否专用,";
            }
            if (!string.IsNullOrWhiteSpace(a.自管))
            {
                values = values + ",'" + EscapeSql(a.自管) + "'";
                columns += "自管,";
            }
            if (!string.IsNullOrWhiteSpace(a.代管))
            {
                values = values + ",'" + EscapeSql(a.代管) + "'";
                columns += "代管,";
            }
            if (!string.IsNullOrWhiteSpace(a.锁))
            {
                values = values + ",'" + EscapeSql(a.锁) + "'";
                columns += "锁,";
            }
            if (!string.IsNullOrWhiteSpace(a.未锁))
            {
                values = values + ",'" + EscapeSql(a.未锁) + "'";
                columns += "未锁,";
            }
            if (!string.IsNullOrWhiteSpace(a.应持))
            {
                values = values + ",'" + EscapeSql(a.应持) + "'";
                columns += "应持,";
            }
            if (!string.IsNullOrWhiteSpace(a.实持))
            {
                values = values + ",'" + EscapeSql(a.实持) + "'";
                columns += "实持,";
            }
            if (!string.IsNullOrWhiteSpace(a.用户用水压力效果))
            {
                values = values + ",'" + EscapeSql(a.用户用水压力效果) + "'";
                columns += "用户用水压力效果,";
            }
            if (!string.IsNullOrWhiteSpace(a.设备维护部门))
            {
                values = values + ",'" + EscapeSql(a.设备维护部门) + "'";
                columns += "设备维护部门,";
            }
            if (!string.IsNullOrWhiteSpace(a.存在问题))
            {
                values = values + ",'" + EscapeSql(a.存在问题) + "'";
                columns += "存在问题,";
            }
            if (!string.IsNullOrWhiteSpace(a.坐标位置))
            {
                values = values + ",'" + EscapeSql(a.坐标位置) + "'";
                columns += "坐标位置,";
            }
            if (!string.IsNullOrWhiteSpace(a.二次加压电费1))
            {
                values = values + ",'" + EscapeSql(a.二次加压电费1) + "'";
                columns += "二次加压电费1,";
            }
            if (!string.IsNullOrWhiteSpace(a.市政直供水压))
            {
                values = values + ",'" + EscapeSql(a.市政直供水压) + "'";
                columns += "市政直供水压,";
            }

            values = values + ",'" + DateTime.Now.ToLocalTime().ToString() + "'";
            columns += "录入时间,";

            // Same comma trimming as ExportList: the leading comma of values and the trailing
            // comma of columns are removed.
            _sql = string.Format(_sql, columns.Trim(','), values.Trim(','));
            a = data;
            if (DatabaseHelper.Instance.ExecuteNonQuery(_sql, ref errMsg) < 1 || (errMsg != ""))
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg + "添加数据失败";
                return "fail";
            }



            return "success";
        }

        /// <summary>
        /// Counts approval work orders by 加压方式 ('水箱+变频', '罐式无负压', '箱式无负压') across both approval
        /// tables, ignoring soft-deleted rows. Exactly one mode must be chosen. year alone gives
        /// twelve monthly rows plus a "合计" total; dateFrom and dateTo alone give one row for that
        /// range. Any other combination returns null with status "1005".
        /// </summary>
        public List<Model.jiaYa> GetJiaYaReportData(string year, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<Model.jiaYa> resultBox = new List<jiaYa>();

            string columns = "";
            // day fixes the boundary of each reporting month. Because 22 is greater than 15, month
            // i runs from the 22nd of the previous month to the 22nd of month i, and for i = 1 it
            // starts on the 22nd of December of the year before. A value of 15 or less would start
            // the window on that day of month i itself.
            var day = 22;
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                for (int i = 1; i <= 12; i++)
                {


                    // Convert.ToDateTime throws when year cannot form a date. Nothing here catches
                    // it, so a bad year escapes as an exception rather than a status code.
                    DateTime a = day > 15 ? Convert.ToDateTime(year + "-" + i + "-" + day).AddMonths(-1) : Convert.ToDateTime(year + "-" + i + "-" + day);
                    DateTime b = a.AddMonths(1);
                    // Each month yields one single-row select of three counts; every month after
                    // the first is attached with "union all", giving twelve rows. Each count adds
                    // matches from both tables through an inner union all. BETWEEN includes both
                    // ends, and the bounds are formatted as yyyy-MM-dd, which is midnight.
                    if (i == 1)
                    {
                        columns += string.Format(@"select a.水箱变频,b.罐式无负压,c.箱式无负压 from 
(select COUNT(t.加压方式) 水箱变频 from (select 加压方式 from [dbo].[北海_二次供水项目审批事件工单表] where 加压方式 = '水箱+变频' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 加压方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 加压方式 = '水箱+变频' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t
)as a,
(select COUNT(t.加压方式) 罐式无负压 from (select 加压方式 from [dbo].[北海_二次供水项目审批事件工单表] where 加压方式 = '罐式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 加压方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 加压方式 = '罐式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t)as b,
(select COUNT(t.加压方式) 箱式无负压 from (select 加压方式 from [dbo].[北海_二次供水项目审批事件工单表] where 加压方式 = '箱式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 加压方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 加压方式 = '箱式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t)as c", DBTool.ToDateString(a, "yyyy-MM-dd"), DBTool.ToDateString(b, "yyyy-MM-dd"));
                    }
                    else
                    {
                        columns += string.Format(@" union all 
select a.水箱变频,b.罐式无负压,c.箱式无负压 from 
(select COUNT(t.加压方式) 水箱变频 from (select 加压方式 from [dbo].[北海_二次供水项目审批事件工单表] where 加压方式 = '水箱+变频' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 加压方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 加压方式 = '水箱+变频' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t
)as a,
(select COUNT(t.加压方式) 罐式无负压 from (select 加压方式 from [dbo].[北海_二次供水项目审批事件工单表] where 加压方式 = '罐式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 加压方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 加压方式 = '罐式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t)as b,
(select COUNT(t.加压方式) 箱式无负压 from (select 加压方式 from [dbo].[北海_二次供水项目审批事件工单表] where 加压方式 = '箱式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 加压方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 加压方式 = '箱式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t)as c", DBTool.ToDateString(a, "yyyy-MM-dd"), DBTool.ToDateString(b, "yyyy-MM-dd"));
                    }
                }
            }
            else if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo) && string.IsNullOrWhiteSpace(year))
            {
                // Range mode builds one row from dateFrom and dateTo as given, reformatted to
                // yyyy-MM-dd HH:mm:ss by DBTool.ToDateString.
                columns += string.Format(@"select a.水箱变频,b.罐式无负压,c.箱式无负压 from 
(select COUNT(t.加压方式) 水箱变频 from (select 加压方式 from [dbo].[北海_二次供水项目审批事件工单表] where 加压方式 = '水箱+变频' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 加压方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 加压方式 = '水箱+变频' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t
)as a,
(select COUNT(t.加压方式) 罐式无负压 from (select 加压方式 from [dbo].[北海_二次供水项目审批事件工单表] where 加压方式 = '罐式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 加压方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 加压方式 = '罐式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t)as b,
(select COUNT(t.加压方式) 箱式无负压 from (select 加压方式 from [dbo].[北海_二次供水项目审批事件工单表] where 加压方式 = '箱式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 加压方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 加压方式 = '箱式无负压' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t)as c;", DBTool.ToDateString(dateFrom, "yyyy-MM-dd HH:mm:ss"), DBTool.ToDateString(dateTo, "yyyy-MM-dd HH:mm:ss"));
            }
            else
            {
                statusCode = "1005";
                errMsg = "请正确选择日期";
                return null;
            }
            // All monthly selects run as one statement, so a failure in any branch fails the whole
            // report.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(columns, ref errMsg);
            // An empty result counts as an error just like a failed query, returning null with
            // "1004".
            if (dt == null || dt.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }

            // Rows are labelled "1月", "2月", … in the order the table returns them. In range mode
            // the single row is labelled with both dates in yyyy-MM-dd.
            int m = 1;
            foreach (DataRow dr in dt.Rows)
            {
                Model.jiaYa item = new jiaYa();
                if (!string.IsNullOrWhiteSpace(year))
                {
                    item.时间 = (m++) + "月";
                }
                else
                {
                    item.时间 = DBTool.ToDateString(dateFrom, "yyyy-MM-dd") + "--" + DBTool.ToDateString(dateTo, "yyyy-MM-dd");
                }
                item.水箱变频 = DBTool.ToInt(dr["水箱变频"]);
                item.箱式无负压 = DBTool.ToInt(dr["箱式无负压"]);
                item.罐式无负压 = DBTool.ToInt(dr["罐式无负压"]);
                resultBox.Add(item);
            }
            // The total row is added only in year mode. It adds up each column over the monthly
            // rows, and the loop bound a is read before the total is appended, so the total is
            // never summed into itself.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo) && dt.Rows.Count > 0)
            {
                jiaYa total = new jiaYa();
                for (int i = 0, a = resultBox.Count; i < a; i++)
                {
                    total.水箱变频 = total.水箱变频 + resultBox[i].水箱变频;
                    total.箱式无负压 = total.箱式无负压 + resultBox[i].箱式无负压;
                    total.罐式无负压 = total.罐式无负压 + resultBox[i].罐式无负压;
                }
                total.时间 = "合计";
                resultBox.Add(total);
            }
            return resultBox;
        }

        /// <summary>
        /// Same structure as GetJiaYaReportData, but it counts by 供水方式 with the two values '总表' and
        /// '一户一表'. Month windows, mode checks, labels, the empty-result error and the "合计" row all
        /// work the same way.
        /// </summary>
        public List<Model.gongShui> GetGongShuiReportData(string year, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<Model.gongShui> resultBox = new List<gongShui>();

            string columns = "";
            // Uses the same 22nd-to-22nd month boundaries as the pressurisation report, so the two
            // reports line up month for month.
            var day = 22;
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                for (int i = 1; i <= 12; i++)
                {


                    DateTime a = day > 15 ? Convert.ToDateTime(year + "-" + i + "-" + day).AddMonths(-1) : Convert.ToDateTime(year + "-" + i + "-" + day);
                    DateTime b = a.AddMonths(1);
                    if (i == 1)
                    {
                        columns += string.Format(@"select a.总表,b.一户一表 from 
(select COUNT(t.供水方式) 总表 from (select 供水方式 from [dbo].[北海_二次供水项目审批事件工单表] where 供水方式 = '总表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 供水方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 供水方式 = '总表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t
)as a,
(select COUNT(t.供水方式) 一户一表 from (select 供水方式 from [dbo].[北海_二次供水项目审批事件工单表] where 供水方式 = '一户一表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 供水方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 供水方式 = '一户一表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t)as b", DBTool.ToDateString(a, "yyyy-MM-dd"), DBTool.ToDateString(b, "yyyy-MM-dd"));
                    }
                    else
                    {
                        columns += string.Format(@" union all 
select a.总表,b.一户一表 from 
(select COUNT(t.供水方式) 总表 from (select 供水方式 from [dbo].[北海_二次供水项目审批事件工单表] where 供水方式 = '总表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 供水方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 供水方式 = '总表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t
)as a,
(select COUNT(t.供水方式) 一户一表 from (select 供水方式 from [dbo].[北海_二次供水项目审批事件工单表] where 供水方式 = '一户一表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 供水方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 供水方式 = '一户一表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t)as b", DBTool.ToDateString(a, "yyyy-MM-dd"), DBTool.ToDateString(b, "yyyy-MM-dd"));
                    }
                }
            }
            else if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo) && string.IsNullOrWhiteSpace(year))
            {
                columns += string.Format(@"select a.总表,b.一户一表 from 
(select COUNT(t.供水方式) 总表 from (select 供水方式 from [dbo].[北海_二次供水项目审批事件工单表] where 供水方式 = '总表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}'
union all 
select 供水方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 供水方式 = '总表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t
)as a,
(select COUNT(t.供水方式) 一户一表 from (select 供水方式 from [dbo].[北海_二次供水项目审批事件工单表] where 供水方式 = '一户一表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 供水方式 from [dbo].[北海_无负压项目审批事件工单表] 
 where 供水方式 = '一户一表' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t)as b;", DBTool.ToDateString(dateFrom, "yyyy-MM-dd HH:mm:ss"), DBTool.ToDateString(dateTo, "yyyy-MM-dd HH:mm:ss"));
            }
            else
            {
                statusCode = "1005";
                errMsg = "请正确选择日期";
                return null;
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(columns, ref errMsg);
            if (dt == null || dt.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }

            int m = 1;
            foreach (DataRow dr in dt.Rows)
            {
                Model.gongShui item = new gongShui();
                if (!string.IsNullOrWhiteSpace(year))
                {
                    item.时间 = (m++) + "月";
                }
                else
                {
                    item.时间 = DBTool.ToDateString(dateFrom, "yyyy-MM-dd") + "--" + DBTool.ToDateString(dateTo, "yyyy-MM-dd");
                }
                item.总表 = DBTool.ToInt(dr["总表"]);
                item.一户一表 = DBTool.ToInt(dr["一户一表"]);
                resultBox.Add(item);
            }
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo) && dt.Rows.Count > 0)
            {
                gongShui total = new gongShui();
                for (int i = 0, a = resultBox.Count; i < a; i++)
                {
                    total.总表 = total.总表 + resultBox[i].总表;
                    total.一户一表 = total.一户一表 + resultBox[i].一户一表;
                }
                total.时间 = "合计";
                resultBox.Add(total);
            }
            return resultBox;
        }

        /// <summary>
        /// Returns the distinct non-empty 二供设备厂家 values found across both approval tables,
        /// excluding soft-deleted rows. When there is no manufacturer at all, it reports "1004" and
        /// returns null instead of an empty list.
        /// </summary>
        public List<string> GetEquipNum(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> resultBox = new List<string>();

            string columns = "select distinct t.二供设备厂家 from (select  二供设备厂家 from [dbo].[北海_无负压项目审批事件工单表] where 二供设备厂家 <> '' and (是否删除 is null or 是否删除 <> 1) union all select  二供设备厂家 from [dbo].[北海_二次供水项目审批事件工单表] where 二供设备厂家 <> '' and (是否删除 is null or 是否删除 <> 1)) as t";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(columns, ref errMsg);
            if (dt == null || dt.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                var item = DBTool.ToString(dr["二供设备厂家"]);
                resultBox.Add(item);
            }
            return resultBox;
        }

        /// <summary>
        /// Counts work orders for each manufacturer in the comma-separated equipName, across both
        /// approval tables. Returns, per row, one comma-joined string of counts in equipName order.
        /// Year mode gives twelve rows using the same 22nd-to-22nd months as the other reports;
        /// range mode gives one. A null equipName throws at the Split, before the mode check.
        /// </summary>
        public List<string> GetEquipInfo(string equipName, string year, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string columns = "";
            var day = 22;
            string[] aa = equipName.Split(',');
            List<string> resultBox = new List<string>();
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                // In year mode the select list pa (a0.[name0], a1.[name1], …) is built once in
                // month 1 and reused. Later months rebuild only the subqueries, resetting paV so
                // the aliases again run from a0, and each month is appended with "union all".
                int paV = 0;
                string pa = "select  ";
                string columnsa = "";
                string columnsb = "";
                string columnsc = "";
                for (int i = 1; i <= 12; i++)
                {
                    DateTime a;
                    if (day <= 15)
                    {
                        a = Convert.ToDateTime(year + "-" + i + "-" + day);
                    }
                    else
                    {
                        DateTime date = Convert.ToDateTime(year + "-" + i + "-" + day);
                        a = date.AddMonths(-1);
                    }
                    DateTime b = a.AddMonths(1);
                    if (i == 1)
                    {
                        foreach (string p in aa)
                        {
                            // The alias drops ASCII and full-width parentheses and the middle dot,
                            // and QuoteName brackets the result; the WHERE comparison uses the
                            // original escaped name. "X(1)" is counted where 二供设备厂家 = 'X(1)' and
                            // returned in a column named X1.
                            string p1 = QuoteName(p.Replace("(", "").Replace(")", "").Replace("（", "").Replace("）", "").Replace("·", ""));
                            pa = pa + "a" + paV + "." + p1 + ",";
                            columnsa = columnsa + string.Format(@"(select COUNT(t.二供设备厂家) {4} from (select 二供设备厂家 from [dbo].[北海_二次供水项目审批事件工单表] where 二供设备厂家 = '{2}' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 二供设备厂家 from [dbo].[北海_无负压项目审批事件工单表] 
 where 二供设备厂家 = '{2}' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t
) as a{3},", DBTool.ToDateString(a, "yyyy-MM-dd"), DBTool.ToDateString(b, "yyyy-MM-dd"), EscapeSql(p), paV, p1);
                            paV++;
                        }
                        pa = pa.Trim(',');
                        pa = pa + "  from  ";
                        // columnsa becomes the complete first-month select. Its subqueries are
                        // cross-joined with commas and each yields one count, so the select
                        // returns exactly one row.
                        columnsa = pa + columnsa.Trim(',');
                    }
                    else
                    {
                        columnsb = "";
                        paV = 0;
                        foreach (string p in aa)
                        {
                            string p1 = QuoteName(p.Replace("(", "").Replace(")", "").Replace("（", "").Replace("）", "").Replace("·", ""));
                            columnsb = columnsb + string.Format(@"(select COUNT(t.二供设备厂家) {4} from (select 二供设备厂家 from [dbo].[北海_二次供水项目审批事件工单表] where 二供设备厂家 = '{2}' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}' 
 union all  
 select 二供设备厂家 from [dbo].[北海_无负压项目审批事件工单表] 
 where 二供设备厂家 = '{2}' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t
) as a{3},", DBTool.ToDateString(a, "yyyy-MM-dd"), DBTool.ToDateString(b, "yyyy-MM-dd"), EscapeSql(p), paV, p1);
                            paV++;
                        }
                        columnsc = columnsc + "  union all  " + pa + columnsb.Trim(',');
                    }
                }
                columns = columnsa + columnsc;
            }
            else if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo) && string.IsNullOrWhiteSpace(year))
            {
                // Range mode builds the select list and subqueries in a single pass, with the
                // bounds reformatted by DBTool.ToDateString to yyyy-MM-dd HH:mm:ss.
                string pa = "select  ";
                string columnsa = "";
                int paV = 0;
                foreach (string p in aa)
                {
                    string p1 = QuoteName(p.Replace("(", "").Replace(")", "").Replace("（", "").Replace("）", "").Replace("·", ""));
                    pa = pa + "a" + paV + "." + p1 + ",";
                    columnsa = columnsa + string.Format(@"(select COUNT(t.二供设备厂家) {4} from (select 二供设备厂家 from [dbo].[北海_二次供水项目审批事件工单表] where 二供设备厂家 = '{2}' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}'
union all select 二供设备厂家 from [dbo].[北海_无负压项目审批事件工单表]  where 二供设备厂家 = '{2}' and (是否删除 is null or 是否删除 <> 1) and 上报时间 between '{0}' and '{1}') t
) as a{3},", DBTool.ToDateString(dateFrom, "yyyy-MM-dd HH:mm:ss"), DBTool.ToDateString(dateTo, "yyyy-MM-dd HH:mm:ss"), EscapeSql(p), paV, p1);
                    paV++;
                }
                pa = pa.Trim(',');
                pa = pa + "  from   ";
                columns += pa + columnsa.Trim(',');
            }
            else
            {
                statusCode = "1005";
                errMsg = "请正确选择日期";
                return null;
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(columns, ref errMsg);
            if (dt == null || dt.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg + columns;
                return null;
            }

            // Columns are read by the stripped name without brackets, which is how the aliases
            // appear in the DataTable. Counts are joined with commas in equipName order: names
            // "X(1),Y" with counts 3 and 0 give "3,0".
            foreach (DataRow dr in dt.Rows)
            {
                string p = "";
                foreach (string p2 in aa)
                {
                    string p1 = p2.Replace("(", "").Replace(")", "").Replace("（", "").Replace("）", "").Replace("·", "");
                    p = p + (p == "" ? "" : ",") + DBTool.ToInt(dr[p1]);
                }
                resultBox.Add(p);
            }
            return resultBox;
        }


        /// <summary>
        /// 获取逾期案件信息v2
        /// </summary>
        public List<CaseItem> GetCaseOverdueBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
                                                string sysType, string stationName, string eventType, string businessType, string operType,
                                                string station, string eventState, string eventInfo, string dateFrom, string dateTo,
                                                string flowName, string flowNodeName, string caseState, string userId, string isFav, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same counting, paging and row mapping as GetCaseOverviewBoxWithPaging, but the SQL
            // comes from EventMethod.GetCaseOverdueBoxSqlV2 and an isFav filter can be added.
            // Unlike the overview, it does not check for empty SQL text and does not map
            // caseState.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> resultBox = new List<CaseItem>();
            string sql = EventMethod.GetCaseOverdueBoxSqlV2(sysType, stationName, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId);
            // isFav is appended as a bare " and 关注 in (...)", so it depends on the generated text
            // ending inside a where clause that provides 关注. Values are trimmed and quoted: "1"
            // becomes ('1').
            if (!string.IsNullOrWhiteSpace(isFav))
            {
                sql += string.Format(" and 关注 in ({0})", string.Join(",", isFav.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a.Trim())))));
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                var recordNumFrom = pageSize * (pageIndex - 1) + 1;
                var recordNumTo = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, recordNumFrom, recordNumTo, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // As in the overview, delay records for the whole page are fetched once and matched
            // per case in the loop.
            var timeLimitList = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());
            Dictionary<string, List<string>> eventNameDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var row = dt.Rows[i];
                CaseItem item = new CaseItem();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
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
                // 关注 is read only when userId is given, which relies on the generated query
                // providing that column only in that case.
                if (!string.IsNullOrWhiteSpace(userId))
                    item.IsFav = DBTool.ToInt(row["关注"]);
                item.NextNodeID = "0";

                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                List<string> fieldInfo = new List<string>();
                if (!eventNameDict.ContainsKey(item.EventName))
                {
                    fieldInfo = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    eventNameDict.Add(item.EventName, fieldInfo);
                }
                else
                {
                    fieldInfo = eventNameDict[item.EventName];
                }
                string[] fieldCN = fieldInfo[0].Split(',');
                for (int j = 0; j < fieldCN.Length; j++)               //添加摘要项目
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary = item.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail = item.SummaryDetail + fieldCN[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                var detailIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (detailIndex >= 0 && item.SummaryDetail.Trim().Substring(detailIndex).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(detailIndex).Trim();
                }
                var lineIndex = item.Summary.Trim().LastIndexOf('—');
                if (lineIndex >= 0 && item.Summary.Trim().Substring(lineIndex).Length == 1)
                {
                    item.Summary = item.Summary.Remove(lineIndex).Trim();
                }
                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                List<string> overTimeInfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overTimeInfo[0];
                item.OverTimeInfo = overTimeInfo[1];
                item.delayInfo = timeLimitList.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                resultBox.Add(item);
            }
            return resultBox;
        }

        /// <summary>
        /// 获取待办件信息（我的办件）v2
        /// </summary>
        public List<CaseItem> GetCurrentUserDoingBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string flowName, string nodeName,
                                                           string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, out int totalNum, out string statusCode, out string errMsg, string caseStatus = "")
        {
            // Convenience overload that forwards to the node-name overload, moving nodeName to the
            // first position and sysType to the last; caseStatus defaults to "". The two overloads
            // take their parameters in different orders, so a positional call must match the
            // overload intended.
            return GetCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields, direction, businessType, operType, eventState,
                                                caseStatus, flowName, eventInfo, dateFrom, dateTo, isReaded, isFav, out totalNum, out statusCode, out errMsg, sysType);
        }

        /// <summary>
        /// 按节点名称获取超时的待办件信息
        /// </summary>
        /// <param name="nodeName">非空</param>
        public List<CaseItem> GetCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex, string sortFields, string direction, string businessType, string operType, string eventState, string caseStatus, string flowName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, out int totalNum, out string statusCode, out string errMsg, string sysType = "")
        {
            // Builds the current user's to-do query with EventMethod.GetDoingBoxSqlByNodeName, can
            // filter by whether the user has read each case, counts and pages it, then maps rows
            // to CaseItem. Only items flagged as overtime are kept. totalNum counts every row of
            // the query, so it can be larger than the number of items returned.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> resultBox = new List<CaseItem>();
            string sql = EventMethod.GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName, isFav, caseStatus);
            // isReaded joins the user's read records, which are history rows with 移交方向 0 grouped
            // by case and node, matched by operator name. "1" keeps cases with such a record and
            // "0" keeps those without. Any other non-empty value joins without filtering. The join
            // uses 案件编号 and 活动名称 from the inner query.
            if (!string.IsNullOrEmpty(isReaded))
            {
                string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                sql = "SELECT T.* FROM (" + sql + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + EscapeSql(userName) + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1")
                    sql = sql + " WHERE H.工单编号 IS NOT NULL";
                else if (isReaded == "0")
                    sql = sql + " WHERE H.工单编号 IS NULL";
            }
            // distinct removes duplicate rows, and 时限记录 counts each case's rows in 工单时限记录表, so the
            // overtime lookup below runs only for cases that have any.
            sql = string.Format("select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", sql);

            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                var recordNumFrom = pageSize * (pageIndex - 1) + 1;
                var recordNumTo = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, recordNumFrom, recordNumTo, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // This query names the case column 案件编号 rather than 工单编号, so the delay lookup reads
            // that column.
            var timeLimitList = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("案件编号")).ToList());
            Dictionary<string, List<string>> eventNameDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var row = dt.Rows[i];
                CaseItem item = new CaseItem();
                item.CaseNo = DBTool.ToString(row["案件编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                // 路径位置 and 区域位置 are read with Convert.ToString, which turns DBNull into an empty
                // string.
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                // 是否已到位 and 是否已反馈 follow one rule: empty becomes "0", "-1" leaves the property
                // unset, "1" maps to 1, and any other value maps to 0.
                string flag = Convert.ToString(dt.Rows[i]["是否已到位"]);
                if (string.IsNullOrEmpty(flag))
                {
                    flag = "0";
                }
                if (flag != "-1")
                {
                    item.IsArrive = flag == "1" ? 1 : 0;
                }
                string flag2 = Convert.ToString(dt.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(flag2))
                {
                    flag2 = "0";
                }
                if (flag2 != "-1")
                {
                    item.IsFeedback = flag2 == "1" ? 1 : 0;
                }

                // Asks FlowManage for the activities after the current one and keeps the first
                // one's ID. A null answer gives "0".
                MwFlowNode[] node = FlowManage.GetNextActives(Convert.ToInt64(item.ActiveID));
                item.NextNodeID = node == null ? "0" : node[0].ID.ToString();
                item.ActiveName = DBTool.ToString(row["活动名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeManID = DBTool.ToString(row["承办人ID"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.PreUnderTakeMan = DBTool.ToString(row["前承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseState = DBTool.ToString(row["工单当前状态"]);
                item.IsFav = DBTool.ToInt(row["关注"]);
                item.LastFeedbackTime = DBTool.ToDateString(row["最新反馈时间"]);
                // A positive 工单是否反馈 overrides the 是否已反馈 result and sets IsFeedback to 1.
                if (DBTool.ToInt(row["工单是否反馈"]) > 0)
                {
                    item.IsFeedback = 1;
                }
                item.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(item.FlowName, item.ActiveName));
                List<string> fieldInfo = new List<string>();
                if (!eventNameDict.ContainsKey(item.EventName))
                {
                    fieldInfo = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    eventNameDict.Add(item.EventName, fieldInfo);
                }
                else
                {
                    fieldInfo = eventNameDict[item.EventName];
                }
                string[] fieldCN = fieldInfo[0].Split(',');
                for (int j = 0; j < fieldCN.Length; j++)               //添加摘要项目
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary = item.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail = item.SummaryDetail + fieldCN[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }

                var detailIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (detailIndex >= 0 && item.SummaryDetail.Trim().Substring(detailIndex).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(detailIndex).Trim();
                }
                var lineIndex = item.Summary.Trim().LastIndexOf('—');
                if (lineIndex >= 0 && item.Summary.Trim().Substring(lineIndex).Length == 1)
                {
                    item.Summary = item.Summary.Remove(lineIndex).Trim();
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                if (DBTool.ToInt(row["时限记录"]) > 0)//有记录才有超时
                {
                    // OverTimeQuery's list is read at positions 0 to 3 here, which also fills
                    // OverTimeID and OverTimeSec; the overview and overdue lists do not set those
                    // two.
                    List<string> overTimeInfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                    item.IsOverTime = overTimeInfo[0];
                    item.OverTimeInfo = overTimeInfo[1];
                    item.OverTimeID = overTimeInfo[2];
                    item.OverTimeSec = overTimeInfo[3];
                }

                item.delayInfo = timeLimitList.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                item.InterfaceConfig = DBTool.ToString(row["接口配置"]);

                // ReadCaseTime here counts only the current user's own read record, while the
                // overview accepts any operator's.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, userID);
                item.CaseNoExtend = DBTool.ToString(row["客服工单编号"]);
                // Only items whose IsOverTime this method set to "1" through OverTimeQuery are
                // returned. A page can therefore come back with fewer items than pageSize, or with
                // none.
                if (item.IsOverTime == "1")
                {
                    resultBox.Add(item);
                }
            }
            return resultBox;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '…' SQL literal: a'b becomes a''b.
        /// A null value is returned as null, which string.Format renders as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in square brackets for use as a SQL Server identifier, doubling any closing
        /// bracket: x]y becomes [x]]y]. A null name throws.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

    }
}
