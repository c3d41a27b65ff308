/*
 * Serves the received-case box and the done box of the work-order system. It builds SQL text,
 * partly through EventMethod and partly inline, and runs it through the shared DatabaseHelper
 * singleton. The rows are mapped either into CaseItem lists or into new DataTables that go to
 * ExportOper.Export2Excel for spreadsheet export. Every public method reports through out
 * parameters: statusCode "0000" means success and "1004" a failed query, and several methods
 * return null instead of a list. Summary columns are positional: a comma-separated 摘要字段 setting
 * decides how many 摘要N columns exist, and labels from EventMethod.GetSummaryFieldName are matched
 * to them by index.
 */
using CitySupport;
using Robot;
using ExportOper = Robot.ExportOper;
using DBTool = CityServer.Lawer.DBTool;
using Robot.WF;
using MapgisCity.WorkFlow;
using MapgisCity.WorkFlow.DALOper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Peldavia.MapGISCitySvr.LawEnforce;

namespace TelnoDex
{
    /// <summary>
    /// 事件管理相关操作
    /// </summary>
    public partial class EventManageOper
    {
        #region 工单管理
        /// <summary>
        /// 获取接单箱分页信息
        /// </summary>
        /// <param name="pageSize">每页行数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序类型：asc或desc</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="userId">用户ID</param>
        /// <param name="receivedState">接单状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">时间范围，开始</param>
        /// <param name="dateTo">时间范围，结束</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">错误码语</param>
        /// <param name="errMsg">异常文本</param>
        /// <returns></returns>
        public List<CaseItem> GetCaseReceivedBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string eventName, string userId, string receivedState, string eventInfo, string dateFrom,
            string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Outputs start as success; each later failure path overwrites statusCode and errMsg
            // before returning.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> CaseItemList = new List<CaseItem>();
            // Two SQL texts are built from the same filters. The first returns the rows; the
            // second is used only for counting, so totalNum reflects all matches rather than the
            // current page.
            string caseBoxSql = EventMethod.GetReceivedCaseBoxSql(sysType, eventName, userId, receivedState, eventInfo,dateFrom, dateTo);
            string caseBoxSqlCnt = EventMethod.GetReceivedCaseBoxSql2(sysType, eventName, userId, receivedState, eventInfo, dateFrom, dateTo);
            //总记录数
            totalNum = DatabaseHelper.Instance.GetRecordCount(caseBoxSqlCnt, out errMsg);
            // Paging applies only when both sizes are positive and a sort field is given;
            // otherwise the unpaged query returns every matching row. The count call above also
            // writes errMsg, but ExecuteDataTable below overwrites it, so only the data query's
            // error reaches the caller.
            if (0 < pageSize && 0 < pageIndex && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For pageSize 20 and pageIndex 3, beginIndex is 41 and endIndex is 61, the row
                // bounds handed to GetPagedQuerySql2 with the sort. Only the exact lowercase
                // string "desc" makes the sort descending.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                caseBoxSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(caseBoxSql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            // A null table or any non-empty errMsg counts as failure. The method then returns null
            // rather than an empty list, so callers must check for null.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(caseBoxSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Caches summary label lists by event name, so GetSummaryFieldName runs once per
            // distinct event name within this call rather than once per row.
            Dictionary<string, List<string>> _dicParams = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dataRow = dt.Rows[i];
                CaseItem _CaseItem = new CaseItem();
                // The row must carry every column named below, or the DataRow indexer throws. The
                // column aliases produced by GetReceivedCaseBoxSql and these names must stay in
                // step.
                _CaseItem.CaseNo = DBTool.ToString(dataRow["工单编号"]);
                _CaseItem.EventCode = DBTool.ToString(dataRow["事件编号"]);
                _CaseItem.EventName = DBTool.ToString(dataRow["事件名称"]);
                _CaseItem.EventState = DBTool.ToString(dataRow["事件状态"]);
                _CaseItem.Station = DBTool.ToString(dataRow["处理站点"]);
                _CaseItem.ReportTime = DBTool.ToDateString(dataRow["上报时间"]);
                _CaseItem.ReporterName = DBTool.ToString(dataRow["上报人名称"]);
                _CaseItem.ReporterDepart = DBTool.ToString(dataRow["上报人部门"]);
                _CaseItem.XY = DBTool.ToString(dataRow["坐标位置"]);
                _CaseItem.StepID = DBTool.ToString(dataRow["ID0"]);
                _CaseItem.FlowName = DBTool.ToString(dataRow["流程名称"]);
                _CaseItem.FlowID = DBTool.ToString(dataRow["流程ID"]);
                _CaseItem.ActiveID = DBTool.ToString(dataRow["活动ID"]);
                _CaseItem.ActiveName = DBTool.ToString(dataRow["节点名称"]);
                _CaseItem.UnderTakeTime = DBTool.ToDateString(dataRow["承办时间"]);
                _CaseItem.UnderTakeMan = DBTool.ToString(dataRow["承办人"]);
                _CaseItem.Direction = DBTool.ToString(dataRow["移交方向"]);
                _CaseItem.Opinion = DBTool.ToString(dataRow["承办意见"]);
                _CaseItem.BusinessType = DBTool.ToString(dataRow["业务类型"]);
                _CaseItem.ReceivedState = DBTool.ToString(dataRow["接单状态"]);
                List<string> _lstParams = new List<string>();
                if (!_dicParams.ContainsKey(_CaseItem.EventName))
                {
                    _lstParams = EventMethod.GetSummaryFieldName(_CaseItem.BusinessType, _CaseItem.EventName, "");
                    _dicParams.Add(_CaseItem.EventName, _lstParams);
                }
                else
                {
                    _lstParams = _dicParams[_CaseItem.EventName];
                }
                // The first entry of the label list is a comma-separated string of labels. Label j
                // is paired with column 摘要j, so the labels and the query's 摘要 columns must follow
                // the same order.
                string[] temp = _lstParams[0].Split(',');
                for (int j = 0; j < temp.Length; j++)
                {
                    // DBNull or whitespace values are skipped, so a blank summary field adds
                    // neither a value nor its label.
                    string _strValue = dt.Rows[i]["摘要" + j] == null ? "" : dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(_strValue))
                        continue;

                    // Values are joined with " — " for the short summary and as label：value pairs
                    // ending in &emsp; for the detail text. Both strings therefore end with one
                    // trailing separator that the next steps strip.
                    _CaseItem.Summary = _CaseItem.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";
                    _CaseItem.SummaryDetail = _CaseItem.SummaryDetail + temp[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // Strips the trailing "&emsp;", which is exactly six characters. Example: labels
                // 地址,类型 with values A and B give "地址：A&emsp;类型：B&emsp;", whose last '&' starts a
                // six-character tail, so the result is "地址：A&emsp;类型：B". A tail of any other
                // length is kept as is.
                int index = _CaseItem.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0)
                {
                    if (_CaseItem.SummaryDetail.Trim().Substring(index).Length == 6)
                    {
                        _CaseItem.SummaryDetail = _CaseItem.SummaryDetail.Remove(index).Trim();
                    }
                }

                // Strips the trailing dash. "A — B — " trims to "A — B —", whose last '—' is the
                // final character, so removing from there and trimming gives "A — B".
                index = _CaseItem.Summary.Trim().LastIndexOf('—');
                if (index >= 0)
                {
                    if (_CaseItem.Summary.Trim().Substring(index).Length == 1)
                    {
                        _CaseItem.Summary = _CaseItem.Summary.Remove(index).Trim();
                    }
                }

                _CaseItem.DoingPage = DBTool.ToString(dataRow["办理页面"]);
                _CaseItem.MobileDoingPage = DBTool.ToString(dataRow["手持办理页面"]);
                _CaseItem.CloseEvent = DBTool.ToInt(dataRow["关闭事件"]);
                _CaseItem.OperType = DBTool.ToString(dataRow["操作类型"]);
                _CaseItem.ReadCaseTime = DBTool.ToString(dataRow["阅单时间"]);
                _CaseItem.BusinessCode = DBTool.ToString(dataRow["业务编码"]);
                _CaseItem.EventMainTable = DBTool.ToString(dataRow["事件主表"]);
                _CaseItem.FieldGroup = DBTool.ToString(dataRow["字段集"]);
                _CaseItem.SummaryField = DBTool.ToString(dataRow["摘要字段"]);
                _CaseItem.EventPurview = DBTool.ToString(dataRow["事件权限"]);
                _CaseItem.IsCreate = DBTool.ToString(dataRow["是否发起"]);
                _CaseItem.IsReport = DBTool.ToString(dataRow["是否上报"]);

                CaseItemList.Add(_CaseItem);
            }
            // An empty result set gives an empty list, unlike the failure path, which gives null.
            return CaseItemList;
        }
        /// <summary>
        /// 导出接单箱
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventName"></param>
        /// <param name="userId"></param>
        /// <param name="receivedState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportCaseReceivedBox(int pageSize, int pageIndex, string sortFields, string direction,string sysType,
        string eventName, string userId, string receivedState, string eventInfo, string dateFrom,
        string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Although this export takes paging and sort arguments, it ignores them. It runs the
            // unpaged query and writes every matching row, and totalNum stays 0.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> CaseItemList = new List<CaseItem>();
            string caseBoxSql = EventMethod.GetReceivedCaseBoxSql(sysType, eventName, userId, receivedState, eventInfo,dateFrom, dateTo);
           // Same failure rule as the paged listing: a null table or any errMsg returns null with
           // statusCode "1004".
           DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(caseBoxSql, out errMsg);
           if (dt == null || errMsg != "")
           {
               statusCode = "1004";
               errMsg = "查询数据库失败" + errMsg;
               return null;
           }
            // The sheet gets one 摘要字段N column per summary position, sized to the longest summary
            // setting among the returned rows. Splitting a blank 摘要字段 still yields one element, so
            // maxSummary is at least 1 when there is any row. For settings "a,b" and "a,b,c" it
            // becomes 3.
            int maxSummary = 0;
            foreach (DataRow row in dt.Rows)
            {
                int index = (row["摘要字段"].ToString()).Split(',').Length;
                maxSummary = Math.Max(index, maxSummary);
            }
            DataTable casebox = new DataTable();
            casebox.Columns.Add("序号", Type.GetType("System.Int32"));
            casebox.Columns.Add("事件编号", Type.GetType("System.String"));
            casebox.Columns.Add("工单编号", Type.GetType("System.String"));
            casebox.Columns.Add("接单状态", Type.GetType("System.String"));
            casebox.Columns.Add("处理环节", Type.GetType("System.String"));
            casebox.Columns.Add("处理站点", Type.GetType("System.String"));
            casebox.Columns.Add("上报人", Type.GetType("System.String"));
            casebox.Columns.Add("承办人", Type.GetType("System.String"));
            casebox.Columns.Add("承办时间", Type.GetType("System.DateTime"));

            // Columns 摘要字段0 to 摘要字段(maxSummary-1) follow the fixed columns, so summary positions
            // always come last in the sheet.
            for (int j = 0; j < maxSummary; j++)
            {
                casebox.Columns.Add("摘要字段" + j, Type.GetType("System.String"));
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                DataRow newCaseBoxRow = casebox.NewRow();
                // 序号 is a 1-based running number in query order.
                newCaseBoxRow["序号"] = i + 1;
                newCaseBoxRow["事件编号"] = DBTool.ToString(row["事件编号"]);
                newCaseBoxRow["工单编号"] = DBTool.ToString(row["工单编号"]);
                newCaseBoxRow["接单状态"] = DBTool.ToString(row["接单状态"]);
                // The processing step is shown as the flow name, a hyphen, then the node name.
                newCaseBoxRow["处理环节"] = DBTool.ToString(row["流程名称"])+"-"+DBTool.ToString(row["节点名称"]);
                newCaseBoxRow["处理站点"] = DBTool.ToString(row["处理站点"]);
                newCaseBoxRow["上报人"] = DBTool.ToString(row["上报人名称"]);
                newCaseBoxRow["承办人"] = DBTool.ToString(row["承办人"]);
                // The column is typed DateTime, so an empty date string is stored as DBNull. A
                // non-empty date string is assigned as text and converted by the DataTable to
                // DateTime.
                newCaseBoxRow["承办时间"] = string.IsNullOrEmpty(DBTool.ToDateString(row["承办时间"])) ? (object)DBNull.Value : DBTool.ToDateString(row["承办时间"]);

                for (int k = 0; k < maxSummary; k++)
                {
                    // Reads 摘要0 to 摘要(maxSummary-1) from the query row, so the query must return
                    // at least as many 摘要 columns as the longest 摘要字段 list.
                    newCaseBoxRow["摘要字段" + k] = DBTool.ToString(row["摘要" + k]);
                }
                casebox.Rows.Add(newCaseBoxRow);
            }
            // The status values are reset here and then replaced by Export2Excel's own out
            // parameters. Its return string is passed back unchanged, and the sheet name is the
            // received state followed by 提醒列表.
            statusCode = "0000";
            errMsg = "";
            return ExportOper.Export2Excel(casebox, receivedState + "提醒列表", out statusCode, out errMsg, null);
        }
        /// <summary>
        /// 获取配置了接单节点可以查询的分类
        /// </summary>
        /// <returns></returns>
        public List<string> GetCaseReceivedEventName(out string statusCode, out string errMsg)
        {
            // Lists event names whose configured flow is an active flow (status 1) with a node
            // named 接单.
            statusCode = "0000";
            errMsg = "";
            string sql = @"select distinct t2.* from
                              dbo.工单事件流程配置表 t1
                              left join dbo.工单事件配置表 t2 on t1.事件名称=t2.事件名称
                              where 1=1 ";
            //查询流程状态为正常的流程
            string flowSql = @"select t1.*,t2.流程名称 from dbo.FLOWNODE t1 
                              left join dbo.FLOWCTRLTBL t2 on t1.流程ID = t2.流程ID
                              where 节点名称 = '接单' and t2.流程状态 = 1";
            // If no such flow exists, the method returns null while statusCode stays "0000". Here
            // null means there is no receiving flow, not that a query failed.
            DataTable dflows = DatabaseHelper.Instance.ExecuteDataTable(flowSql);
            if (dflows == null || dflows.Rows.Count < 1)
                return null;
            List<string> flowNames = new List<string>();
            foreach (DataRow row in dflows.Rows)
            {
                flowNames.Add(DBTool.ToString(row["流程名称"]));
            }
            // Flow names are wrapped in single quotes and comma-joined into an IN list. For flows
            // X and Y this appends and t1.流程名称 in ('X','Y').
            sql += string.Format(" and t1.流程名称 in ({0}) ", string.Join(",", flowNames.Select(a => string.Format("'{0}'", a))));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            List<string> EventNameList = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dataRow = dt.Rows[i];
                string _EventName = DBTool.ToString(dataRow["事件名称"]);
                // Because of the left join, flow settings without a matching event setting give a
                // null event name. Those rows and blank names are dropped.
                if (!string.IsNullOrWhiteSpace(_EventName))
                    EventNameList.Add(_EventName);
            }
            return EventNameList;
        }

        /// <summary>
        /// 获取处理站点
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetCaseOverviewStationName(out string statusCode, out string errMsg, string sysType = "")
        {
            // Lists distinct station names across the main tables of all event settings that match
            // the system type.
            statusCode = "0000";
            errMsg = "";
            string sql = "select * from 工单事件配置表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // The permission column is matched with a leading comma, so entries are stored as
                // comma-prefixed items. 业务系统 keeps rows whose permission lacks ,工程管理. 工程管理 and any
                // other value keep rows whose permission contains that value after a comma; the
                // default branch doubles quotes.
                switch (sysType)
                {
                    case "业务系统":
                        sql += @" and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }
            
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // No matching setting returns null with statusCode still "0000".
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            // Builds one select per setting row over its 事件主表, joined by union all, and the outer
            // select removes duplicates. Each named table must have a 处理站点 column. For tables A
            // and B the text is select distinct T.处理站点 from (select 处理站点 from A union all select
            // 处理站点 from B) T.
            sql = string.Format("select 处理站点 from {0}", dt.Rows[0]["事件主表"].ToString());
            for (int i = 1; i < dt.Rows.Count; i++)
            {
                sql += string.Format(" union all select 处理站点 from {0}", dt.Rows[i]["事件主表"].ToString());
            }
            sql = string.Format("select distinct T.处理站点 from ({0}) T ", sql);
            DataTable data = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A query error and an empty result both give statusCode "1004" and null, with
            // messages prefixed EX1004：.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            else if (data == null || data.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查询到有效的处理站点数据...";
                return null;
            }
            List<string> ls = new List<string>();
            for (int i = 0; i < data.Rows.Count; i++)
            {
                DataRow dataRow = data.Rows[i];
                string str = DBTool.ToString(dataRow["处理站点"]);
                // Keeps only non-empty names that contain 站点 and have no comma, which drops
                // combined multi-station values.
                if (str != "" && str.Contains("站点") && !str.Contains(','))
                {
                    ls.Add(str);
                }
            }
            return ls;
        }

        /// <summary>
        /// 根据工单编号获取在某环节允许更正的信息
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <returns></returns>
        public List<FlowTableInfo> GetAllowCorrectInfoByCaseNo(string userID, string eventCode, string caseNo, string flowName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FlowTableInfo> FlowTableInfoList = new List<FlowTableInfo>();
            // The list always holds exactly one entry, the object returned by
            // GetAllowCorrectInfos, and statusCode and errMsg are those set by that call.
            FlowTableInfo task = EventMethod.GetAllowCorrectInfos(userID, eventCode, caseNo, flowName, out statusCode, out errMsg);
            FlowTableInfoList.Add(task);

            return FlowTableInfoList;
        }

        /// <summary>
        /// 导出已办箱
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">时间范围，开始</param>
        /// <param name="dateTo">时间范围，结束</param>
        /// <param name="totalNum">总数</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public string ExportDoneBox(string userID, int pageSize, int pageIndex, string sortFields, string direction,
            string businessType, string eventState, string eventInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // The paging and sort parameters are not used by this export, and totalNum stays 0.
            // All matching rows are exported, newest completion first.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> CaseItemList = new List<CaseItem>();
            // Reads business-event settings, optionally limited to a comma-separated list of
            // business types, each quoted with single quotes doubled. Each setting row becomes one
            // branch of the union query below.
            string sql = "select * from 工单业务事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                string[] businessTypes = businessType.Split(',');
                string temp = "";
                foreach (string type in businessTypes)
                    temp += string.Format("'{0}',", type.Replace("'", "''"));
                temp.TrimEnd(',');
                sql += string.Format(" and 业务类型 in ({0})", temp.TrimEnd(','));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            //找到最大摘要长度
            int maxSummary = 0;
            // maxSummary is the longest 摘要字段 list across the selected settings, and every union
            // branch is padded to that many 摘要 columns.
            foreach (DataRow row in dt.Rows)
            {
                int index = (row["摘要字段"].ToString()).Split(',').Length;
                maxSummary = Math.Max(index, maxSummary);
            }

            //------------已办箱sql------------------------
            string doneBoxItem = @"SELECT evet.坐标位置, evet.事件编号, evet.所属流程, evet.事件状态, evet.上报人名称, evet.上报人部门, evet.上报时间, flowCtrl.流程名称, flowNode.节点名称, doneStep.ID0, doneStep.流程ID, doneStep.活动ID, doneStep.承办人ID, doneStep.承办时间, doneStep.办结时间, doneStep.移交方向, lastStep.承办意见, flowNode.节点类型, flowNode.节点ID ";
            //已办箱sql1
            string doneBoxItemSql = " FROM [工单流程状态表] caseJoin LEFT JOIN {0} evet ON caseJoin.[事件编号] = evet.[事件编号], "
                               + "( SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = '{1}' ) t WHERE rid = 1 ) doneStep "
                               + @"LEFT JOIN LANDFLOWGLOB lastStep ON lastStep.ID0 = doneStep.PRESTEP LEFT JOIN ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY PRESTEP ORDER BY ID0 DESC ) FROM LANDFLOWGLOB ) nextStep ON nextStep.PRESTEP = doneStep.ID0 AND nextStep.rid = 1 AND nextStep.现状标志 = 0 LEFT JOIN FLOWNODE flowNode ON doneStep.流程ID = flowNode.流程ID AND doneStep.活动ID = flowNode.活动ID "
                               + @"LEFT JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID WHERE caseJoin.[事件编号] = doneStep.案件编号 AND ( doneStep.现状标志 <> 1 OR doneStep.历史标志 <> 0 ) AND doneStep.承办人ID = '{1}' AND doneStep.已办事件 IS NOT NULL AND flowNode.节点名称 IS NOT NULL AND evet.[事件编号] != ''";
            // Each branch shares the fixed column list, adds the business type of its main table
            // and 摘要0 to 摘要(maxSummary-1), then the FROM text with the main table and user ID
            // filled in. doneStep picks, per case number, the highest-ID0 step this user handled
            // that is not flagged current, so a case appears at most once per branch. lastStep,
            // the step named by PRESTEP, supplies 承办意见.
            sql = doneBoxItem;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dataRow = dt.Rows[i];
                //摘要信息，从配置表里面获取
                //除了这几列之外基本全是摘要和业务类型字段
                sql += @",(select 业务类型 from 工单业务事件配置表 where 事件主表 = '" + dataRow["事件主表"].ToString() + "') as 业务类型";
                string[] summaryFields = dataRow["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummary; j++)
                {
                    // A setting with fewer summary fields than maxSummary gets empty literals for
                    // the missing positions, because every union all branch must return the same
                    // column count. With maxSummary 3 and fields "a,b", the branch adds cast(a as
                    // varchar(500)) as 摘要0, cast(b as varchar(500)) as 摘要1 and '' as 摘要2.
                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Casting to varchar(500) gives every 摘要 column one common type across the
                        // branches, whatever the underlying field type.
                        sql += ", cast(" + summaryFields[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                sql += string.Format(doneBoxItemSql, dataRow["事件主表"].ToString(), (userID ?? "").Replace("'", "''"));
                // union all plus the fixed column list is appended only between branches, so the
                // last branch ends with its FROM text.
                if (i + 1 < dt.Rows.Count)
                {
                    sql += "union all " + doneBoxItem;
                    continue;
                }
                else
                    break;
            }
            // Wrapping the union in an outer select lets the state, text and date filters and the
            // final ordering apply once to the combined rows rather than to each branch.
            sql = string.Format("select * from ({0}) T where 1=1", sql);

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // Event states are comma-separated and become a quoted IN list, as business types
                // do.
                string[] eventStates = eventState.Split(',');
                string temp = "";
                foreach (string type in eventStates)
                    temp += string.Format("'{0}',", type.Replace("'", "''"));
                temp.TrimEnd(',');
                sql += string.Format(" and 事件状态 in ({0})", temp.TrimEnd(','));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The free text is trimmed and matched as a substring of the event code, reporter
                // name or reporter department.
                sql += string.Format(" and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%')", eventInfo.Trim().Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // The date range filters on 办结时间 and includes both ends.
                sql += string.Format(" and 办结时间>='{0}'", dateFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and 办结时间<='{0}'", dateTo.Replace("'", "''"));
            }
            sql += " order by 办结时间 desc";
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            //整理导出的数据量
            DataTable casebox = new DataTable();
            casebox.Columns.Add("序号", Type.GetType("System.Int32"));
            casebox.Columns.Add("事件编号", Type.GetType("System.String"));
            casebox.Columns.Add("事件状态", Type.GetType("System.String"));
            casebox.Columns.Add("业务类型", Type.GetType("System.String"));
            casebox.Columns.Add("经办环节", Type.GetType("System.String"));
            casebox.Columns.Add("经办时间", Type.GetType("System.String"));
            casebox.Columns.Add("上报人", Type.GetType("System.String"));
            casebox.Columns.Add("上报部门", Type.GetType("System.String"));
            casebox.Columns.Add("摘要", Type.GetType("System.String"));
            Dictionary<string, List<string>> _dicParams = new Dictionary<string, List<string>>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dataRow = dt.Rows[i];
                CaseItem _CaseItem = new CaseItem();
                _CaseItem.EventCode = DBTool.ToString(dataRow["事件编号"]);
                _CaseItem.EventState = DBTool.ToString(dataRow["事件状态"]);
                _CaseItem.ReportTime = DBTool.ToDateString(dataRow["上报时间"]);
                _CaseItem.ReporterName = DBTool.ToString(dataRow["上报人名称"]);
                _CaseItem.ReporterDepart = DBTool.ToString(dataRow["上报人部门"]);
                _CaseItem.XY = DBTool.ToString(dataRow["坐标位置"]);
                _CaseItem.StepID = DBTool.ToString(dataRow["ID0"]);
                _CaseItem.FlowName = DBTool.ToString(dataRow["流程名称"]);
                _CaseItem.FlowID = DBTool.ToString(dataRow["流程ID"]);
                _CaseItem.ActiveID = DBTool.ToString(dataRow["活动ID"]);
                _CaseItem.ActiveName = DBTool.ToString(dataRow["节点名称"]);
                _CaseItem.UnderTakeTime = DBTool.ToDateString(dataRow["承办时间"]);
                _CaseItem.Direction = DBTool.ToString(dataRow["移交方向"]);
                _CaseItem.Opinion = DBTool.ToString(dataRow["承办意见"]);
                _CaseItem.BusinessType = DBTool.ToString(dataRow["业务类型"]);
                _CaseItem.FinishTime = DBTool.ToDateString(dataRow["办结时间"]);
                // Undertaken nodes are fetched through FlowMethod for each row, so one extra
                // lookup runs per exported row.
                _CaseItem.UndertakeNodes = FlowMethod.GetUndertakeNodesByUserID(_CaseItem.EventCode, userID);
                List<string> _lstParams = new List<string>();
                if (!_dicParams.ContainsKey(_CaseItem.EventName))
                {
                    _lstParams = EventMethod.GetSummaryFieldName(_CaseItem.BusinessType, _CaseItem.EventName, "");
                    _dicParams.Add(_CaseItem.EventName, _lstParams);
                }
                else
                {
                    _lstParams = _dicParams[_CaseItem.EventName];
                }
                // Summary labelling follows the received box: label j pairs with column 摘要j, and
                // blank values are skipped. No trailing-separator step follows here, so the
                // exported 摘要 text keeps the final " — ".
                string[] temp = _lstParams[0].Split(',');
                for (int j = 0; j < temp.Length; j++)
                {
                    string _strValue = dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(_strValue))
                        continue;

                    _CaseItem.Summary = _CaseItem.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";
                    _CaseItem.SummaryDetail = _CaseItem.SummaryDetail + temp[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                CaseItemList.Add(_CaseItem);
                DataRow newCaseBoxRow = casebox.NewRow();
                newCaseBoxRow["序号"] = i + 1;
                // CaseItemList[i] is the item just added, since one item is appended per row in
                // order.
                newCaseBoxRow["事件编号"] = CaseItemList[i].EventCode;
                newCaseBoxRow["事件状态"] = CaseItemList[i].EventState;
                newCaseBoxRow["业务类型"] = CaseItemList[i].BusinessType;
                newCaseBoxRow["经办环节"] = CaseItemList[i].UndertakeNodes;
                // 经办时间 is filled from the completion time 办结时间, not from 承办时间.
                newCaseBoxRow["经办时间"] = CaseItemList[i].FinishTime;
                newCaseBoxRow["上报人"] = CaseItemList[i].ReporterName;
                newCaseBoxRow["上报部门"] = CaseItemList[i].ReporterDepart;
                newCaseBoxRow["摘要"] = CaseItemList[i].Summary;

                casebox.Rows.Add(newCaseBoxRow);
            }

            statusCode = "0000";
            errMsg = "";
            // Export2Excel's out values replace the reset ones, and its return string is passed
            // back. The sheet is named 已办箱.
            return ExportOper.Export2Excel(casebox, "已办箱", out statusCode, out errMsg, null);
        }
        #endregion
    }
}
