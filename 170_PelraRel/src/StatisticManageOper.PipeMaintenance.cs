/*
 * Builds and runs paged statistics queries over work-order cases: one method lists construction or
 * meter-installation cases reported in a time window, and two list pipe-repair records, paged or
 * in full for printing. Each query method first derives a time window from the data-dictionary
 * start day and then wraps or extends a base SQL string. It counts the rows before paging, runs
 * the query through DatabaseHelper and maps each DataRow onto a result object.
 * GetQueryConditionSql appends the shared repair filters. IsColumnName and IsOrderByList check
 * caller-supplied column and sort text before it is spliced into SQL.
 */
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;

namespace PelraRel {
    /// <summary>
    /// 统计类
    /// </summary>
    public partial class StatisticManageOper {
        #region 工程部分
        /// <summary>
        /// 按照查询类型，分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="date"></param>
        /// <param name="flowName"></param>
        /// <param name="flag"></param>
        /// <param name="reportType"></param>
        /// <param name="caseInfo"></param>
        /// <param name="bizState"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectItem> GetProjectOrConstructWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string date, string flowName, int flag, string reportType, string caseInfo, string bizState, out int totalNum, out string statusCode, out string errMsg) {
            // Outputs start as success ("0000", empty message, zero total), so a normal return
            // leaves them unchanged.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectItem> result = new List<ProjectItem>();
            // The statistics start day comes from the data dictionary; a missing or non-numeric
            // value converts to 0 and falls back to 22 here, whereas GetQueryConditionSql treats 0
            // as an error.
            int queryBeginDay = DBTool.ToInt(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (queryBeginDay == 0) {
                queryBeginDay = 22;
            }
            DateTime timeBegin;
            DateTime timeEnd;
            // flag 0 expects date as a year, flag 1 uses dateFrom/dateTo as given, and any other
            // flag expects date as year-month, because the code appends "-day" to it.
            if (flag == 0) {//重新统计年度
                // A start day above 15 makes the statistical year begin in December of the
                // previous year. With day 22 and year Y, the window runs from Y-1 Dec 22 to Y Dec
                // 22; with day 10, it runs from Y Jan 10 to Y+1 Jan 10.
                timeBegin = queryBeginDay > 15 ? Convert.ToDateTime(date + "-12-" + queryBeginDay).AddYears(-1) : Convert.ToDateTime(date + "-01-" + queryBeginDay); ;
                timeEnd = timeBegin.AddYears(1);
            }
            else if (flag == 1) {//自定义时间
                timeBegin = Convert.ToDateTime(dateFrom);
                timeEnd = Convert.ToDateTime(dateTo);
            }
            else {//按月份
                // Same rule per month: with day 22 and month M, the window starts on the 22nd of
                // the month before M and ends on the 22nd of M.
                timeBegin = queryBeginDay > 15 ? Convert.ToDateTime(date + "-" + queryBeginDay).AddMonths(-1) : Convert.ToDateTime(date + "-" + queryBeginDay); ;
                timeEnd = timeBegin.AddMonths(1);
            }
            ProjectManageOper projectManageOper = new ProjectManageOper();
            // The household meter flow uses one case type; every other flow name passes two
            // comma-separated types to the base case-overview SQL builder.
            string LXMC = "户表报装";
            if (flowName != "户表报装流程") {
                LXMC = "管道工程自建,管道工程招标";
            }
            string sql = projectManageOper.GetCaseOverviewBoxSqlForProject("", "", LXMC);
            // Each comma-separated flow name is quoted with its single quotes doubled, so "A,B"
            // becomes the IN list 'A','B'.
            if (!String.IsNullOrWhiteSpace(flowName)) {
                sql += string.Format(" and mainTable.流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            // This branch is taken only when flowName is exactly this one flow name; a comma list
            // containing it goes to the pipe-project branch.
            if (flowName == "户表报装流程") {
                // The base query becomes subquery t1. It is left-joined from the distinct
                // work-order numbers reported in the window, taken from the construction-process
                // table for 工程上报 and from the supervision table otherwise, and joined to the
                // application table so 业务性质 can be returned and filtered.
                if (reportType == "工程上报") {
                    if (bizState == "散户")
                        sql = string.Format("select distinct t1.*,t2.业务性质 from (select distinct 工单编号 from 户表报装施工过程表 where 上报时间 between '{1}' and '{2}') T  left join ({0}) t1 on T.工单编号 = t1.工单编号 left join 户表报装申请 t2 on t2.工单编号 = T.工单编号 where t2.业务性质 = '散户' ", sql, timeBegin, timeEnd);
                    else if (bizState == "单位用户")
                        sql = string.Format("select distinct t1.*,t2.业务性质 from (select distinct 工单编号 from 户表报装施工过程表 where 上报时间 between '{1}' and '{2}') T  left join ({0}) t1 on T.工单编号 = t1.工单编号 left join 户表报装申请 t2 on t2.工单编号 = T.工单编号 where t2.业务性质 = '单位用户' ", sql, timeBegin, timeEnd);
                    else
                        sql = string.Format("select distinct t1.*,t2.业务性质 from (select distinct 工单编号 from 户表报装施工过程表 where 上报时间 between '{1}' and '{2}') T  left join ({0}) t1 on T.工单编号 = t1.工单编号 left join 户表报装申请 t2 on t2.工单编号 = T.工单编号 where 1=1 ", sql, timeBegin, timeEnd);
                } else {
                    // Same shape as the reporting branch but driven by the supervision table; any
                    // bizState other than the two named values applies no business-nature filter.
                    if (bizState == "散户")
                        sql = string.Format("select distinct t1.*,t2.业务性质 from (select distinct 工单编号 from 户表报装施工监管表 where 上报时间 between '{1}' and '{2}') T  left join ({0}) t1 on T.工单编号 = t1.工单编号 left join 户表报装申请 t2 on t2.工单编号 = T.工单编号 where t2.业务性质 = '散户' ", sql, timeBegin, timeEnd);
                    else if (bizState == "单位用户")
                        sql = string.Format("select distinct t1.*,t2.业务性质 from (select distinct 工单编号 from 户表报装施工监管表 where 上报时间 between '{1}' and '{2}') T  left join ({0}) t1 on T.工单编号 = t1.工单编号 left join 户表报装申请 t2 on t2.工单编号 = T.工单编号 where t2.业务性质 = '单位用户' ", sql, timeBegin, timeEnd);
                    else
                        sql = string.Format("select distinct t1.*,t2.业务性质 from (select distinct 工单编号 from 户表报装施工监管表 where 上报时间 between '{1}' and '{2}') T  left join ({0}) t1 on T.工单编号 = t1.工单编号 left join 户表报装申请 t2 on t2.工单编号 = T.工单编号 where 1=1 ", sql, timeBegin, timeEnd);
                }
            } else {
                // Pipe-project flows use the pipe construction process or supervision tables,
                // picked by reportType the same way, and do not select 业务性质.
                if (reportType == "工程上报")
                    sql = string.Format("select distinct t1.* from (select distinct 工单编号 from 管道工程施工过程表 where 上报时间 between '{1}' and '{2}') T  left join ({0}) t1 on T.工单编号 = t1.工单编号 where 1=1 ", sql, timeBegin, timeEnd);
                else
                    sql = string.Format("select distinct t1.* from (select distinct 工单编号 from 管道工程施工监管表 where 上报时间 between '{1}' and '{2}') T  left join ({0}) t1 on T.工单编号 = t1.工单编号 where 1=1 ", sql, timeBegin, timeEnd);
                // Because t1 is left-joined, work orders with no matching case carry null t1
                // columns; this IN filter on t1 drops them along with other flows.
                if (!String.IsNullOrWhiteSpace(flowName)) {
                    sql += string.Format(" and t1.流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
                }
            }
            // The keyword is matched as a substring of the work-order number, project name or
            // project area, with single quotes doubled.
            if (!String.IsNullOrWhiteSpace(caseInfo)) {
                sql += string.Format("and (t1.工单编号 like '%{0}%' or t1.工程名称 like '%{0}%' or t1.工程区域 like '%{0}%')", caseInfo.Replace("'", "''"));
            }
            // The count runs on the unpaged SQL, so totalNum is the number of all matching rows
            // and not the size of the page returned.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            // Paging applies only when both page numbers are positive and sortFields passes
            // IsOrderByList; otherwise every matching row is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsOrderByList(sortFields)) {
                // Row bounds for the paging SQL: pageSize 20 and pageIndex 3 give 41 and 61.
                int maxIndex = pageSize * (pageIndex - 1) + 1;
                int minIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, maxIndex, minIndex, direction == "desc");
            }
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any database error text counts as failure; the caller gets an empty list with status
            // 1004.
            if (dataTable == null || errMsg != "") {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return result;
            }
            // Caches the summary field list per event name, so EventMethod.GetSummaryFieldName is
            // called once for each distinct event name rather than once per row.
            Dictionary<string, List<string>> map = new Dictionary<string, List<string>>();
            for (int i = 0; i < dataTable.Rows.Count; i++) {
                DataRow dataRow = dataTable.Rows[i];
                ProjectItem projectItem = new ProjectItem();
                // 工单编号、步骤ID、流程名称等步骤信息
                projectItem.CaseNo = DBTool.ToString(dataRow["工单编号"]);
                projectItem.EventCode = DBTool.ToString(dataRow["事件编号"]);
                projectItem.EventName = DBTool.ToString(dataRow["事件名称"]);
                //流程图计算
                bool IsDone = false;
                // The flow map is the list of step names for the work order, joined with commas.
                List<string> stepNames = FlowConfigOper.FetchFlowMap(projectItem.CaseNo, out IsDone);
                projectItem.FlowMap = string.Join(",", stepNames.ToArray());
                projectItem.EventState = DBTool.ToString(dataRow["事件状态"]);
                projectItem.Station = DBTool.ToString(dataRow["处理站点"]);
                projectItem.ReportTime = DBTool.ToDateString(dataRow["上报时间"]);
                projectItem.ReporterName = DBTool.ToString(dataRow["上报人名称"]);
                projectItem.ReporterDepart = DBTool.ToString(dataRow["上报人部门"]);
                projectItem.XY = DBTool.ToString(dataRow["坐标位置"]);
                projectItem.Area = DBTool.ToString(dataRow["工程区域"]);
                projectItem.ProjectName = DBTool.ToString(dataRow["工程名称"]);
                projectItem.StepID = DBTool.ToString(dataRow["ID0"]);
                projectItem.FlowName = DBTool.ToString(dataRow["流程名称"]);
                projectItem.FlowID = DBTool.ToString(dataRow["流程ID"]);
                projectItem.ActiveID = DBTool.ToString(dataRow["活动ID"]);
                projectItem.IsOver = DBTool.ToString(dataRow["是否结束"]);
                projectItem.NextNodeID = "0";//该字段被废弃，赋值0即可
                projectItem.ActiveName = DBTool.ToString(dataRow["节点名称"]);
                projectItem.UnderTakeMan = DBTool.ToString(dataRow["承办人"]);
                projectItem.Direction = DBTool.ToString(dataRow["移交方向"]);
                projectItem.Opinion = DBTool.ToString(dataRow["承办意见"]);
                projectItem.BusinessType = DBTool.ToString(dataRow["业务类型"]);
                // Only the household meter queries select 业务性质, so reading that column for other
                // flows would fail.
                if (flowName == "户表报装流程") {
                    projectItem.BizState = DBTool.ToString(dataRow["业务性质"]);
                }
                // 摘要（根据事件名称查到对应的字段集合，用来查找业务表里的摘要信息）
                List<string> filedList = new List<string>();
                if (!map.ContainsKey(projectItem.EventName)) {
                    filedList = EventMethod.GetSummaryFieldName(projectItem.BusinessType, projectItem.EventName, "");
                    map.Add(projectItem.EventName, filedList);
                } else {
                    filedList = map[projectItem.EventName];
                }
                //摘要和摘要详情
                string[] strArray = filedList[0].Split(',');
                for (int j = 0; j < strArray.Length; j++) {
                    String ss = dataTable.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(ss)) {
                        continue;
                    }
                    projectItem.Summary += dataTable.Rows[i]["摘要" + j].ToString() + " — ";
                    projectItem.SummaryDetail += strArray[j] + "：" + dataTable.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // This strips the trailing "&emsp;" separator, which is exactly 6 characters, so
                // the detail does not end with a blank entity.
                int n = projectItem.SummaryDetail.Trim().LastIndexOf('&');
                if (n >= 0) {
                    if (projectItem.SummaryDetail.Trim().Substring(n).Length == 6) {
                        projectItem.SummaryDetail = projectItem.SummaryDetail.Remove(n).Trim();
                    }
                }
                // Each summary value is followed by " — "; after trimming, the last dash is the
                // final character, and removing from it drops the trailing separator. A dash
                // inside a value that is not last leaves the text unchanged.
                n = projectItem.Summary.Trim().LastIndexOf('—');
                if (n >= 0) {
                    if (projectItem.Summary.Trim().Substring(n).Length == 1) {
                        projectItem.Summary = projectItem.Summary.Remove(n).Trim();
                    }
                }
                projectItem.DoingPage = DBTool.ToString(dataRow["办理页面"]);
                projectItem.MobileDoingPage = DBTool.ToString(dataRow["手持办理页面"]);

                projectItem.CloseEvent = DBTool.ToInt(dataRow["关闭事件"]);
                projectItem.OperType = DBTool.ToString(dataRow["操作类型"]);

                //超时判断
                List<string> list = EventMethod.OverTimeQuery(projectItem.CaseNo, projectItem.ActiveName);
                projectItem.IsOverTime = list[0];
                projectItem.OverTimeInfo = list[1];
                projectItem.BusinessCode = DBTool.ToString(dataRow["业务编码"]);
                projectItem.EventMainTable = DBTool.ToString(dataRow["事件主表"]);
                projectItem.FieldGroup = DBTool.ToString(dataRow["字段集"]);
                projectItem.SummaryField = DBTool.ToString(dataRow["摘要字段"]);
                projectItem.EventPurview = DBTool.ToString(dataRow["事件权限"]);
                projectItem.IsCreate = DBTool.ToString(dataRow["是否发起"]);
                projectItem.IsReport = DBTool.ToString(dataRow["是否上报"]);
                result.Add(projectItem);
            }
            return result;
        }
        #endregion
        #region 管道养护
        /// <summary>
        /// 查询管道养护详细
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="timeInfo"></param>
        /// <param name="flowName"></param>
        /// <param name="depart"></param>
        /// <param name="person"></param>
        /// <param name="eventSource"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PipeMaintenanceDetailInfo> GetPipeMaintenanceListInfo(int pageSize, int pageIndex, string direction, string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo,
            string flowName, string depart, string person, string eventSource, out int totalNum, out string statusCode, out string errMsg) {
            // Same output defaults as the project query.
            statusCode = "0000";
            totalNum = 0;
            errMsg = "";
            string flowWhere = "";
            string sqlList = "";
            string sqlCount = "";
            List<PipeMaintenanceDetailInfo> result = new List<PipeMaintenanceDetailInfo>();
            // sqlCount 查询维修流程的所有表
            if (string.IsNullOrWhiteSpace(flowName)) {
                flowWhere = "'供水管道维修流程','爆管处理流程','原水管道维修流程'";
            }
            if (!string.IsNullOrWhiteSpace(flowName)) {
                flowWhere = "'" + flowName.Replace("'", "''") + "'";
            }
            // Finds, for every event configured on the chosen flows, its event main table and the
            // table of the repair node ('维修' or '维修处理'). Each result row becomes one branch of a
            // UNION ALL query.
            sqlCount = string.Format(@"select t1.事件主表,t2.流程名称,t2.节点名称,t2.表名
                                  from 工单事件流程配置表 t
                                  join 工单事件配置表 t1 on t.业务类型 = t1.业务类型 and t.事件名称 = t1.事件名称
                                  join 工单流程节点配置表 t2 on t.流程名称 = t2.流程名称
                                  where 1=1 and t.流程名称 in ({0}) and(t2.节点名称 = '维修' or t2.节点名称 = '维修处理')", flowWhere);
            DataTable dtCount = DatabaseHelper.Instance.ExecuteDataTable(sqlCount, out errMsg);
            // No configuration rows means there is nothing to query; status 1003 is returned with
            // an empty list.
            if (dtCount == null || errMsg != "" || dtCount.Rows.Count < 1) {
                statusCode = "1003";
                errMsg = errMsg + errMsg;
                return result;
            }
            // 查询
            sqlList = @"select 处理站点,t1.事件编号,t1.工单编号,事件类型,事件内容,事发地址,事件来源,到场时间,维修部门,维修人员,
                        换管材料,换管长度,换哈夫节口径,换快速接头口径 ,换快速接头个数,换哈夫节个数 ,换管口径";
            // Each pass appends a FROM clause with {0}/{1} placeholders and formats the whole
            // accumulated string. Earlier branches are already substituted, so only the new
            // placeholders are filled with this row's event table and node table.
            for (int i = 0; i < dtCount.Rows.Count; i++) {
                DataRow countRow = dtCount.Rows[i];
                sqlList += @" from {0} t join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                              join {1} t2 on t1.工单编号=t2.工单编号 where 1=1";
                sqlList = string.Format(sqlList, countRow["事件主表"].ToString(), countRow["表名"].ToString());
                // The filters are appended to the end of the string, so they land in the WHERE
                // clause of the branch just added; every branch gets the same conditions.
                sqlList = GetQueryConditionSql(sqlList, year, month, dateFrom, dateTo, timeInfo, flowName,
             depart, person, eventSource, out statusCode, out errMsg);
                // "union all select" is added only when another configuration row follows, so the
                // query never ends with a dangling UNION.
                if (i + 1 >= dtCount.Rows.Count)
                    break;
                sqlList += @" union all select 处理站点,t1.事件编号,t1.工单编号,事件类型,事件内容,事发地址,事件来源,到场时间,维修部门,维修人员,
                        换管材料,换管长度,换哈夫节口径,换快速接头口径 ,换快速接头个数,换哈夫节个数 ,换管口径";
            }
            // The count covers the whole union before paging, as in the project query.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlList, ref errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsOrderByList(sortFields)) {
                int maxIndex = pageSize * (pageIndex - 1) + 1;
                int minIndex = pageSize * pageIndex + 1;
                sqlList = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlList, sortFields, maxIndex, minIndex, direction == "desc");
            }
            //判断是否为空
            DataTable dtpdList = DatabaseHelper.Instance.ExecuteDataTable(sqlList, out errMsg);
            // An empty result is reported as status 1003, the same code as a query failure.
            if (dtpdList == null || errMsg != "" || dtpdList.Rows.Count < 1) {
                statusCode = "1003";
                errMsg = errMsg + errMsg;
                return result;
            }
            foreach (DataRow row in dtpdList.Rows) {
                // A row that fails to convert is skipped and its exception message is appended to
                // errMsg; the status code stays "0000".
                try {
                    PipeMaintenanceDetailInfo perInfo = new PipeMaintenanceDetailInfo();
                    perInfo.处理站点 = row["处理站点"].ToString();
                    perInfo.事件编号 = row["事件编号"].ToString();
                    perInfo.工单编号 = row["工单编号"].ToString();
                    perInfo.事件类型 = row["事件类型"].ToString();
                    perInfo.事件内容 = row["事件内容"].ToString();
                    perInfo.事件地址 = row["事发地址"].ToString();
                    perInfo.事件来源 = row["事件来源"].ToString();
                    perInfo.维修人部门 = row["维修部门"].ToString();
                    perInfo.维修人员 = row["维修人员"].ToString();
                    // The column holds the arrival time; it is stored as a date string, and
                    // diameters and counts become ints while length becomes a double.
                    perInfo.到场时间 = DBTool.ToDateString(row["到场时间"].ToString());
                    perInfo.换管材料 = row["换管材料"].ToString();
                    perInfo.换管口径 = DBTool.ToInt(row["换管口径"].ToString());
                    perInfo.换管长度 = DBTool.ToDouble(row["换管长度"].ToString());
                    perInfo.换哈夫节口径 = DBTool.ToInt(row["换哈夫节口径"].ToString());
                    perInfo.换哈夫节个数 = DBTool.ToInt(row["换哈夫节个数"].ToString());
                    perInfo.换快速接头口径 = DBTool.ToInt(row["换快速接头口径"].ToString());
                    perInfo.换快速接头个数 = DBTool.ToInt(row["换快速接头个数"].ToString());
                    result.Add(perInfo);
                } catch (Exception e) {
                    errMsg = errMsg + e.Message;
                    continue;
                }
            }
            return result;
        }
        /// <summary>
        /// 打印管道养护详细
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="sortFields"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="timeInfo"></param>
        /// <param name="flowName"></param>
        /// <param name="depart"></param>
        /// <param name="person"></param>
        /// <param name="eventSource"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PipeMaintenanceDetailInfo> PrintPipeMaintenanceListInfo(string direction, string sortFields, string year,
            string month, string dateFrom, string dateTo, string timeInfo, string flowName,
            string depart, string person, string eventSource, out string statusCode, out string errMsg) {
            // Same query build as GetPipeMaintenanceListInfo, but with no count and no paging, so
            // every matching row is returned for printing.
            statusCode = "0000";
            errMsg = "";
            string flowWhere = "";
            string sqlList = "";
            string sqlCount = "";
            List<PipeMaintenanceDetailInfo> result = new List<PipeMaintenanceDetailInfo>();
            // sqlCount 查询维修流程的所有表
            if (string.IsNullOrWhiteSpace(flowName)) {
                flowWhere = "'供水管道维修流程','爆管处理流程','原水管道维修流程'";
            }
            if (!string.IsNullOrWhiteSpace(flowName)) {
                flowWhere = "'" + flowName.Replace("'", "''") + "'";
            }
            sqlCount = string.Format(@"select t1.事件主表,t2.流程名称,t2.节点名称,t2.表名
                                  from 工单事件流程配置表 t
                                  join 工单事件配置表 t1 on t.业务类型 = t1.业务类型 and t.事件名称 = t1.事件名称
                                  join 工单流程节点配置表 t2 on t.流程名称 = t2.流程名称
                                  where 1=1 and t.流程名称 in ({0}) and(t2.节点名称 = '维修' or t2.节点名称 = '维修处理')", flowWhere);
            DataTable dtCount = DatabaseHelper.Instance.ExecuteDataTable(sqlCount, out errMsg);
            if (dtCount == null || errMsg != "" || dtCount.Rows.Count < 1) {
                statusCode = "1003";
                errMsg = errMsg + errMsg;
                return result;
            }
            // 查询
            sqlList = @"select 处理站点,t1.事件编号,t1.工单编号,事件类型,事件内容,事发地址,事件来源,到场时间,维修部门,维修人员,
                        换管材料,换管长度,换哈夫节口径,换快速接头口径 ,换快速接头个数,换哈夫节个数 ,换管口径";
            // Builds the same UNION ALL of one branch per repair-node configuration row, with the
            // same filters on each branch.
            for (int i = 0; i < dtCount.Rows.Count; i++) {
                DataRow countRow = dtCount.Rows[i];
                sqlList += @" from {0} t join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                              join {1} t2 on t1.工单编号=t2.工单编号 where 1=1";
                sqlList = string.Format(sqlList, countRow["事件主表"].ToString(), countRow["表名"].ToString());
                sqlList = GetQueryConditionSql(sqlList, year, month, dateFrom, dateTo, timeInfo, flowName,
             depart, person, eventSource, out statusCode, out errMsg);
                if (i + 1 >= dtCount.Rows.Count)
                    break;
                sqlList += @" union all select 处理站点,t1.事件编号,t1.工单编号,事件类型,事件内容,事发地址,事件来源,到场时间,维修部门,维修人员,
                        换管材料,换管长度,换哈夫节口径,换快速接头口径 ,换快速接头个数,换哈夫节个数 ,换管口径";
            }
            // An ORDER BY after the last branch sorts the whole union result. direction is added
            // only when it is asc or desc in any letter case.
            if (!string.IsNullOrEmpty(sortFields) && IsOrderByList(sortFields)) {
                sqlList += " order by " + sortFields;
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc") {
                    sqlList += " " + direction;
                }
            }
            //判断是否为空
            DataTable dtpdList = DatabaseHelper.Instance.ExecuteDataTable(sqlList, out errMsg);
            // Empty or failed results return status 1003 with an empty list.
            if (dtpdList == null || errMsg != "" || dtpdList.Rows.Count < 1) {
                statusCode = "1003";
                errMsg = errMsg + errMsg;
                return result;
            }
            foreach (DataRow row in dtpdList.Rows) {
                try {
                    PipeMaintenanceDetailInfo perInfo = new PipeMaintenanceDetailInfo();
                    perInfo.处理站点 = row["处理站点"].ToString();
                    perInfo.事件编号 = row["事件编号"].ToString();
                    perInfo.工单编号 = row["工单编号"].ToString();
                    perInfo.事件类型 = row["事件类型"].ToString();
                    perInfo.事件内容 = row["事件内容"].ToString();
                    perInfo.事件地址 = row["事发地址"].ToString();
                    perInfo.事件来源 = row["事件来源"].ToString();
                    perInfo.维修人部门 = row["维修部门"].ToString();
                    perInfo.维修人员 = row["维修人员"].ToString();
                    perInfo.到场时间 = DBTool.ToDateString(row["到场时间"].ToString());
                    perInfo.换管材料 = row["换管材料"].ToString();
                    perInfo.换管口径 = DBTool.ToInt(row["换管口径"].ToString());
                    perInfo.换管长度 = DBTool.ToDouble(row["换管长度"].ToString());
                    perInfo.换哈夫节口径 = DBTool.ToInt(row["换哈夫节口径"].ToString());
                    perInfo.换哈夫节个数 = DBTool.ToInt(row["换哈夫节个数"].ToString());
                    perInfo.换快速接头口径 = DBTool.ToInt(row["换快速接头口径"].ToString());
                    perInfo.换快速接头个数 = DBTool.ToInt(row["换快速接头个数"].ToString());
                    result.Add(perInfo);
                } catch (Exception e) {
                    errMsg = errMsg + e.Message;
                    continue;
                }
            }
            return result;
        }
        /// <summary>
        /// 根据条件组装sql语句
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="timeInfo"></param>
        /// <param name="flowName"></param>
        /// <param name="depart"></param>
        /// <param name="person"></param>
        /// <param name="eventSource"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string GetQueryConditionSql(string sql, string year, string month, string dateFrom, string dateTo, string timeInfo, string flowName,
                string depart, string person, string eventSource, out string statusCode, out string errMsg) {
            // The input SQL is extended and returned; it is not parsed, so the conditions attach
            // to whatever WHERE clause ends the input string.
            string conditionSql = sql;
            statusCode = "0000";
            errMsg = "";
            #region 配置查询统计起始日 主要用在时间控制当中
            // Unlike the project query, a missing or zero start day is an error here: status 4001
            // and a null return.
            int queryBeginDay = DBTool.ToInt(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (queryBeginDay == 0) {
                statusCode = "4001";
                errMsg = "EX4001：请配置查询统计起始日";
                return null;
            }
            #endregion
            // A year with no explicit dates derives the window from the start day, by year or by
            // month when month is given. With day 22, year Y and month 5, it runs from Y-04-22 to
            // Y-05-22.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo)) {
                if (string.IsNullOrWhiteSpace(month)) {
                    // For a start day of 15 or less, the year window starts in January of the
                    // given year and runs one year forward.
                    dateFrom = queryBeginDay > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + queryBeginDay).AddYears(-1)) : year + "-01-" + queryBeginDay;
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                } else {
                    dateFrom = queryBeginDay > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + queryBeginDay).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + queryBeginDay);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            } else {
                // When explicit dates are used, the end date moves forward one day so that BETWEEN
                // takes in the whole last day, even for times after midnight.
                if (!string.IsNullOrWhiteSpace(dateTo)) {
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
                }
            }
            // The time filter is added only when timeInfo names a column accepted by IsColumnName,
            // because it is inserted into the SQL as an identifier and not as a quoted value.
            if (!string.IsNullOrWhiteSpace(timeInfo) && IsColumnName(timeInfo.Trim())) {
                conditionSql += string.Format(" and {2} between '{0}' and '{1}'", DBTool.ToDateString(dateFrom, "yyyy-MM-dd "), DBTool.ToDateString(dateTo, "yyyy-MM-dd"), timeInfo.Trim());
            }
            // Department, person and event source are compared for equality with single quotes
            // doubled; blank values add no condition.
            if (!string.IsNullOrWhiteSpace(depart)) {
                conditionSql += string.Format(" and 维修部门='{0}'", depart.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(person)) {
                conditionSql += string.Format(" and 维修人员='{0}'", person.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(eventSource)) {
                conditionSql += string.Format(" and 事件来源='{0}'", eventSource.Replace("'", "''"));
            }
            return conditionSql;
        }
        /// <summary>
        /// 判断是否为列名（可带表别名）
        /// </summary>
        private static bool IsColumnName(string name) {
            // Letters, digits, underscore and dot are allowed, so a table-qualified name such as
            // t1.工单编号 passes. char.IsLetterOrDigit also accepts CJK characters, so Chinese column
            // names pass, while spaces, quotes and parentheses do not.
            return !string.IsNullOrEmpty(name) && name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.');
        }
        /// <summary>
        /// 判断是否为排序字段列表（列名，可带asc/desc，逗号分隔）
        /// </summary>
        private static bool IsOrderByList(string fields) {
            // Every comma-separated part must hold one or two whitespace-separated tokens: a valid
            // column name and, optionally, asc or desc in any case. "上报时间 desc,工单编号" passes, while
            // "a b c" fails and a trailing comma fails on its empty part.
            foreach (string field in fields.Split(',')) {
                // A null separator array makes Split break on any whitespace, and
                // RemoveEmptyEntries drops repeated spaces.
                string[] parts = field.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts.Length > 2 || !IsColumnName(parts[0])) {
                    return false;
                }
                if (parts.Length == 2 && !parts[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase)) {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
