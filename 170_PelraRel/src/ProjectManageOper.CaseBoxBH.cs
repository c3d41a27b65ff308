/*
 * Builds paged lists of ProjectItem objects for two case boxes: an overview box filtered by user,
 * business type, flow, node, completion and overtime state, and a deposit box filtered by deposit
 * details. Each list method takes base SQL from a shared builder and wraps it with extra joins and
 * filters. It counts the matching rows, checks the sort fields against the result columns through
 * IsResultColumnList, and then pages and runs the query. Each row is mapped field by field and
 * enriched with a flow map, a summary built from per-event field labels cached for the call,
 * overtime state and read time. Status 0000 means success, and 1004 marks a failed query or an
 * invalid sort field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data;
using MelveTec.WorkFlowDotNet;
using PelraRel.Code.DAL;

namespace PelraRel
{
    //办案操作类
    public partial class ProjectManageOper
    {
        /// <summary>
        /// 分页获取工程项目列表
        /// </summary>
        /// <param name="pageSize">每页显示的记录条数</param>
        /// <param name="pageIndex">当前要显示的页数</param>
        /// <param name="sortFields">排序字段，带两侧括号</param>
        /// <param name="direction">排序方向，升序asc，降序desc</param>
        /// <param name="userID">登陆人ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型 工程项目:0 部门待办:1 部门在办:2 部门办结:3 个人待办:4,个人在办:5 个人办结:6</param>
        ///　<param name="isFav">是否关注 1：关注  0 不关注  ' '未知</param>
        /// <param name="station">处理站点</param>
        ///   <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息(如工单号，事件编号，摘要)</param>
        /// <param name="dateFrom">事件起始时间(yyyyMMdd)</param>
        /// <param name="dateTo">事件终止时间(yyyyMMdd)</param>
        /// <param name="flowNodeName">所在流程节点名称</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="fileCode">文件编号</param>
        /// <param name="userName">用户检索用：姓名</param>
        /// <param name="telephone">用户检索用：电话</param>
        /// <param name="meterNo">用户检索用：表号</param>
        /// <param name="isDone">是否完成：全部：“”，已完成：“relate.是否完成=1”，未完成：“relate.是否完成=0”</param>
        /// <param name="totalNum">返回总的记录</param>
        /// <param name="statusCode">状态码，0000为正常</param>
        /// <param name="errMsg">错误消息</param>
        ///  <param name="isOverTime">1 查询超时 0 查询未超时</param>
        /// <returns>workingBox列表</returns>
        public List<ProjectItem> GetCaseOverviewBoxWithPagingForBH(Int32 pageSize, Int32 pageIndex, String sortFields, String direction, String userID, String isFav, String businessType, String operType, String station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowNodeName, string flowName, string fileCode, string userName, string telephone, string meterNo, string isDone, string isComplete, string isOverTime, out Int32 totalNum, out String statusCode, out String errMsg)
        {
            // The out parameters get their defaults first; each error path later sets statusCode
            // to 1004 and errMsg to a message, while totalNum keeps whatever count had been
            // reached.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            // projectItemNodeList collects every mapped row; curPageprojectItemNodeList is what
            // gets returned, either the same list (SQL paging) or a slice of it (overtime
            // filtering).
            List<ProjectItem> projectItemNodeList = new List<ProjectItem>();
            List<ProjectItem> curPageprojectItemNodeList = new List<ProjectItem>();
            // The base SQL covers the user, box, station, date and search filters; flowName,
            // flowNodeName, isComplete and isOverTime are not passed in and are applied in this
            // method instead.
            string sql = GetCaseOverviewBoxSqlForProject(userID, isFav, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, fileCode, userName, telephone, meterNo, isDone);
            // Filters are appended as and clauses on the alias mainTable, so the base SQL is
            // expected to end in a WHERE clause over that alias; single quotes are doubled so the
            // value stays inside the SQL string literal.
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and mainTable.流程名称='{0}'", flowName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and mainTable.节点名称='{0}'", flowNodeName.Replace("'", "''"));
            }


            // Matching uses Contains, so a comma-joined value such as 管道工程自建,管道工程招标 also gets the
            // count columns; if 户表报装 appears together with a pipe type, the 户表报装 tables are used
            // because that test comes first.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                if (businessType.Contains("户表报装") || businessType.Contains("管道工程自建") || businessType.Contains("管道工程招标"))
                {
                    string pipeRemark = "";//施工过程表
                    string pipeRemark2 = "";//施工监管表
                    if (businessType.Contains("户表报装"))
                    {
                        pipeRemark = "户表报装施工过程表";
                        pipeRemark2 = "户表报装施工监管表";
                    }
                    else if (businessType.Contains("管道工程自建") || businessType.Contains("管道工程招标"))
                    {
                        pipeRemark = "管道工程施工过程表";
                        pipeRemark2 = "管道工程施工监管表";
                    }
                    // The filtered query becomes t1 and is left-joined to per-order row counts
                    // from the two tables, adding 施工量 and 监管量 columns; orders with no rows in a
                    // table keep a null count rather than being dropped.
                    sql = string.Format(@"select t1.*,t2.施工量,t3.监管量 from ({0}) t1
                                    left join (select 工单编号,COUNT(*) 施工量 from {1} group by 工单编号) t2 on t1.工单编号 = t2.工单编号
                                    left join (select 工单编号,COUNT(*) 监管量 from {2} group by 工单编号) t3 on t1.工单编号 = t3.工单编号", sql, pipeRemark, pipeRemark2);
                }
            }

            // subsql chooses the acceptance table that holds 竣工图 by exact flowName match;
            // isComplete 1 keeps orders that have a drawing, 0 keeps those without one, and any
            // other value leaves subsql empty so no completion filter applies.
            string subsql = "";
            if (flowName == "户表报装流程")
            {
                if (isComplete == "1")
                {
                    subsql = " left join 户表报装验收表 M on M.工单编号=T.工单编号  where 竣工图 is not null";
                }
                else if (isComplete == "0")
                {
                    subsql = " left join 户表报装验收表 M on M.工单编号=T.工单编号  where 竣工图 is null";
                }
            }
            else if (businessType == "管道工程自建,管道工程招标" && flowName == "")
            {
                // This case needs businessType to equal exactly the combined pipe string and
                // flowName to be the empty string (a null flowName does not match), and it unions
                // both pipe acceptance tables under alias M so one join covers both flows.
                if (isComplete == "1")
                {
                    subsql = " left join ( select 工单编号,竣工图 from  管道自建竣工验收 M union all select 工单编号,竣工图 from 管道招标竣工验收 N) M on T.工单编号 = M.工单编号  where 竣工图 is not null";
                }
                else if (isComplete == "0")
                {
                    subsql = " left join ( select 工单编号,竣工图 from  管道自建竣工验收 M union all select 工单编号,竣工图 from 管道招标竣工验收 N) M on T.工单编号 = M.工单编号  where 竣工图 is null";
                }
            }
            else if (flowName == "管道工程自建流程")
            {
                if (isComplete == "1")
                {
                    subsql = " left join 管道自建竣工验收 M on M.工单编号=T.工单编号  where 竣工图 is not null";
                }
                else if (isComplete == "0")
                {
                    subsql = " left join 管道自建竣工验收 M on M.工单编号=T.工单编号  where 竣工图 is null";
                }
            }
            else if (flowName == "管道工程招标流程")
            {
                if (isComplete == "1")
                {
                    subsql = " left join 管道招标竣工验收 M on M.工单编号=T.工单编号  where 竣工图 is not null";
                }
                else if (isComplete == "0")
                {
                    subsql = " left join 管道招标竣工验收 M on M.工单编号=T.工单编号  where 竣工图 is null";
                }
            }

            // The outer wrap is applied even when subsql is empty, so every later step works on a
            // query whose rows come from alias T.
            sql = string.Format("select T.* from ({0}) T {1}", sql, subsql);
            // The count runs before any paging, so totalNum is the full number of matching rows;
            // errMsg from this call is overwritten by the later ExecuteDataTable call.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            // This repeats the test that added 施工量 and 监管量, so those columns are read only when
            // the query has them; indexing a DataRow by a missing column name throws.
            bool hasPipeCounts = !string.IsNullOrWhiteSpace(businessType) && (businessType.Contains("户表报装") || businessType.Contains("管道工程自建") || businessType.Contains("管道工程招标"));

            // A blank isOverTime lets the database page the result. Any other value takes the
            // second branch, which loads every row, because the overtime state is computed per row
            // in code rather than read from a column.
            if (string.IsNullOrWhiteSpace(isOverTime))
            {
                // SQL paging needs a positive page size, a positive page index and a sort field;
                // without all three the whole result is loaded and returned as one list.
                if ((pageSize > 0) && (pageIndex > 0) && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // The sort fields are inserted into the SQL text, so each one must name a
                    // column of the result; a mismatch returns an empty list with status 1004
                    // before any rows are read.
                    if (!IsResultColumnList(sql, sortFields))
                    {
                        statusCode = "1004";
                        errMsg = "查询数据库失败：排序字段无效";
                        return curPageprojectItemNodeList;
                    }
                    // Example: pageSize 20 and pageIndex 3 give firstRowIndex 41 and lastRowIndex
                    // 61; these go to GetPagedQuerySql2 together with a flag that is true only
                    // when direction is exactly desc.
                    Int32 firstRowIndex = pageSize * (pageIndex - 1) + 1;
                    Int32 lastRowIndex = pageSize * pageIndex + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, firstRowIndex, lastRowIndex, direction == "desc");
                }
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

                // A null table returns the empty list. A table that comes back with an error
                // message keeps status 1004, but its rows are still mapped below.
                if (table == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "查询数据库失败" + errMsg;
                    if (table == null)
                    {
                        return curPageprojectItemNodeList;
                    }
                }
                //将事件名称及摘要字段名放在字典s里
                Dictionary<string, List<string>> s = new Dictionary<string, List<string>>();

                // Each row triggers several calls keyed by its case number (flow map, overtime
                // text, read time), so the work grows with the number of rows returned.
                for (Int32 i = 0; i < table.Rows.Count; i++)
                {
                    DataRow dr = table.Rows[i];
                    ProjectItem projectItem = new ProjectItem();
                    projectItem.CaseNo = DBTool.ToString(dr["工单编号"]);
                    projectItem.EventCode = DBTool.ToString(dr["事件编号"]);
                    projectItem.EventName = DBTool.ToString(dr["事件名称"]);
                    List<string> flowMapState = new List<string>();
                    bool finishState = false;
                    // The flow states returned for the case are joined with commas into FlowMap.
                    flowMapState = FlowConfigOper.FetchFlowMap(projectItem.CaseNo, out finishState);
                    projectItem.FlowMap = string.Join(",", flowMapState.ToArray());
                    if (hasPipeCounts)
                    {
                        // ProSup is the construction count, a slash and the supervision count,
                        // with an empty value shown as 0; for example, 施工量 3 and a null 监管量 give
                        // 3/0.
                        projectItem.ProSup = (DBTool.ToString(dr["施工量"]) == "" ? "0" : DBTool.ToString(dr["施工量"])) + "/" + (DBTool.ToString(dr["监管量"]) == "" ? "0" : DBTool.ToString(dr["监管量"]));
                    }
                    projectItem.EventState = DBTool.ToString(dr["事件状态"]);
                    projectItem.Station = DBTool.ToString(dr["处理站点"]);
                    projectItem.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                    projectItem.ReporterName = DBTool.ToString(dr["上报人名称"]);
                    projectItem.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                    projectItem.XY = DBTool.ToString(dr["坐标位置"]);
                    projectItem.Area = DBTool.ToString(dr["工程区域"]);
                    projectItem.ProjectName = DBTool.ToString(dr["工程名称"]);
                    projectItem.StepID = DBTool.ToString(dr["ID0"]);
                    projectItem.FlowName = DBTool.ToString(dr["流程名称"]);
                    projectItem.FlowID = DBTool.ToString(dr["流程ID"]);
                    projectItem.ActiveID = DBTool.ToString(dr["活动ID"]);
                    projectItem.IsOver = DBTool.ToString(dr["是否结束"]);
                    projectItem.IsFav = DBTool.ToString(dr["关注"]);
                    // NextNodeID is the fixed text 0 for every row rather than a value read from
                    // the query.
                    projectItem.NextNodeID = "0";
                    projectItem.ActiveName = DBTool.ToString(dr["节点名称"]);
                    projectItem.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                    projectItem.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                    projectItem.Direction = DBTool.ToString(dr["移交方向"]);
                    projectItem.Opinion = DBTool.ToString(dr["承办意见"]);
                    projectItem.BusinessType = DBTool.ToString(dr["业务类型"]);
                    List<string> lv = new List<string>();
                    //在事件表中，取出摘要字段所对应的中文名依次拼接起来
                    if (!s.ContainsKey(projectItem.EventName))
                    {
                        // Labels are fetched once per distinct event name within this call and
                        // then reused; the cache key is only the event name, so later rows with
                        // the same name reuse the lookup made with the first such row's business
                        // type.
                        lv = EventMethod.GetSummaryFieldName(projectItem.BusinessType, projectItem.EventName, "");
                        s.Add(projectItem.EventName, lv);
                    }
                    else
                    {
                        lv = s[projectItem.EventName];
                    }
                    // Only the first list entry is used, as comma-separated labels; label j pairs
                    // with column 摘要j, so the query must supply 摘要0 up to one less than the label
                    // count. Example: labels 地址,电话 with 摘要0 A路 and a blank 摘要1 give Summary A路 —
                    // and SummaryDetail 地址：A路&emsp; before trimming.
                    string[] hh = lv[0].Split(',');
                    for (int j = 0; j < hh.Length; j++)
                    {
                        if (!string.IsNullOrWhiteSpace(table.Rows[i]["摘要" + j].ToString()))//这里会造成数据有空值的情况下，字符串拼接错位
                        {
                            projectItem.Summary += table.Rows[i]["摘要" + j].ToString() + " — ";
                            projectItem.SummaryDetail += hh[j] + "：" + table.Rows[i]["摘要" + j].ToString() + "&emsp;";
                        }
                    }
                    // Drops the trailing "&emsp;" separator. Example: "A：1&emsp;B：2&emsp;" becomes
                    // "A：1&emsp;B：2".
                    int indexOfLaststr = projectItem.SummaryDetail.Trim().LastIndexOf('&');

                    if (indexOfLaststr >= 0)
                    {
                        // The cut happens only when the text from the last ampersand to the end is
                        // exactly as long as &emsp;, so an ampersand inside a value that is
                        // followed by more text is not cut.
                        if (projectItem.SummaryDetail.Trim().Substring(indexOfLaststr).Length == "&emsp;".Length)
                        {
                            projectItem.SummaryDetail = projectItem.SummaryDetail.Remove(indexOfLaststr).Trim();
                        }
                    }
                    // Summary is trimmed the same way: A路 — trims to A路 —, whose last dash is at
                    // index 3 with nothing after it, so removing from there and trimming leaves
                    // A路.
                    indexOfLaststr = projectItem.Summary.Trim().LastIndexOf('—');
                    if (indexOfLaststr >= 0)
                    {
                        if (projectItem.Summary.Trim().Substring(indexOfLaststr).Length == "—".Length)
                        {
                            projectItem.Summary = projectItem.Summary.Remove(indexOfLaststr).Trim();
                        }

                    }
                    projectItem.DoingPage = DBTool.ToString(dr["办理页面"]);
                    projectItem.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                    projectItem.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                    projectItem.OperType = DBTool.ToString(dr["操作类型"]);
                    //时限判断：超出时限xx小时或剩余时限xx小时
                    string outTimeState = TimeSettingOper.GetOutTimeInfo(projectItem.FlowName, projectItem.ActiveName, projectItem.CaseNo);
                    // The returned text is classified by keyword. Text containing 超出 marks the
                    // item overdue (1), text containing 剩余 marks time remaining (0), and null,
                    // false or any other text clears both fields. 超出 is tested first, so text with
                    // both words counts as overdue.
                    if (outTimeState != null && outTimeState != "false" && (outTimeState.Contains("超出")))
                    {
                        projectItem.IsOverTime = "1";
                        projectItem.OverTimeInfo = outTimeState;
                    }
                    else if (outTimeState != null && outTimeState != "false" && (outTimeState.Contains("剩余")))
                    {
                        projectItem.IsOverTime = "0";
                        projectItem.OverTimeInfo = outTimeState;
                    }
                    else
                    {
                        projectItem.IsOverTime = "";
                        projectItem.OverTimeInfo = "";
                    }

                    // The read time is looked up for the case at its current node name.
                    projectItem.ReadCaseTime = GetReadCaseTime(projectItem.CaseNo, projectItem.ActiveName, "");
                    projectItem.BusinessCode = DBTool.ToString(dr["业务编码"]);
                    projectItem.EventMainTable = DBTool.ToString(dr["事件主表"]);
                    projectItem.FieldGroup = DBTool.ToString(dr["字段集"]);
                    projectItem.SummaryField = DBTool.ToString(dr["摘要字段"]);
                    projectItem.EventPurview = DBTool.ToString(dr["事件权限"]);
                    projectItem.IsCreate = DBTool.ToString(dr["是否发起"]);
                    projectItem.IsReport = DBTool.ToString(dr["是否上报"]);
                    projectItemNodeList.Add(projectItem);
                }
                // In this branch any paging was already done in SQL, so the mapped list is
                // returned as the page.
                curPageprojectItemNodeList = projectItemNodeList;
            }
            else//超时则截取
            {
                //将查出的所有条目拿出来，存储到list里
                if (!IsResultColumnList(sql, sortFields))
                {
                    // Unlike the paged branch, the column check here always runs, so a blank
                    // sortFields returns an empty list with status 1004 even though paging is done
                    // in memory.
                    statusCode = "1004";
                    errMsg = "查询数据库失败：排序字段无效";
                    return curPageprojectItemNodeList;
                }
                // The full result is sorted in SQL with no row limit; any direction other than
                // desc sorts ascending, so the in-memory slice below keeps that order.
                sql = "select * from (" + sql + ") T order by " + sortFields + " " + (direction == "desc" ? "desc" : "asc");
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

                // As in the paged branch, only a null table stops the method; an error message
                // with a table still lets the rows be mapped.
                if (table == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "查询数据库失败" + errMsg;
                    if (table == null)
                    {
                        return curPageprojectItemNodeList;
                    }
                }
                //将事件名称及摘要字段名放在字典s里
                Dictionary<string, List<string>> s = new Dictionary<string, List<string>>();

                // This mapping repeats the paged branch field for field, so both branches produce
                // the same items; a change to one usually needs the same change in the other.
                for (Int32 i = 0; i < table.Rows.Count; i++)
                {
                    DataRow dr = table.Rows[i];
                    ProjectItem projectItem = new ProjectItem();
                    projectItem.CaseNo = DBTool.ToString(dr["工单编号"]);
                    projectItem.EventCode = DBTool.ToString(dr["事件编号"]);
                    projectItem.EventName = DBTool.ToString(dr["事件名称"]);
                    List<string> flowMapState = new List<string>();
                    bool finishState = false;
                    flowMapState = FlowConfigOper.FetchFlowMap(projectItem.CaseNo, out finishState);
                    projectItem.FlowMap = string.Join(",", flowMapState.ToArray());
                    if (hasPipeCounts)
                    {
                        projectItem.ProSup = (DBTool.ToString(dr["施工量"]) == "" ? "0" : DBTool.ToString(dr["施工量"])) + "/" + (DBTool.ToString(dr["监管量"]) == "" ? "0" : DBTool.ToString(dr["监管量"]));
                    }
                    projectItem.EventState = DBTool.ToString(dr["事件状态"]);
                    projectItem.Station = DBTool.ToString(dr["处理站点"]);
                    projectItem.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                    projectItem.ReporterName = DBTool.ToString(dr["上报人名称"]);
                    projectItem.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                    projectItem.XY = DBTool.ToString(dr["坐标位置"]);
                    projectItem.Area = DBTool.ToString(dr["工程区域"]);
                    projectItem.ProjectName = DBTool.ToString(dr["工程名称"]);
                    projectItem.StepID = DBTool.ToString(dr["ID0"]);
                    projectItem.FlowName = DBTool.ToString(dr["流程名称"]);
                    projectItem.FlowID = DBTool.ToString(dr["流程ID"]);
                    projectItem.ActiveID = DBTool.ToString(dr["活动ID"]);
                    projectItem.IsOver = DBTool.ToString(dr["是否结束"]);
                    projectItem.IsFav = DBTool.ToString(dr["关注"]);
                    projectItem.NextNodeID = "0";
                    projectItem.ActiveName = DBTool.ToString(dr["节点名称"]);
                    projectItem.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                    projectItem.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                    projectItem.Direction = DBTool.ToString(dr["移交方向"]);
                    projectItem.Opinion = DBTool.ToString(dr["承办意见"]);
                    projectItem.BusinessType = DBTool.ToString(dr["业务类型"]);
                    List<string> lv = new List<string>();
                    //在事件表中，取出摘要字段所对应的中文名依次拼接起来
                    if (!s.ContainsKey(projectItem.EventName))
                    {
                        lv = EventMethod.GetSummaryFieldName(projectItem.BusinessType, projectItem.EventName, "");
                        s.Add(projectItem.EventName, lv);
                    }
                    else
                    {
                        lv = s[projectItem.EventName];
                    }
                    // Labels pair with columns 摘要0, 摘要1 and so on, exactly as in the paged branch.
                    string[] hh = lv[0].Split(',');
                    for (int j = 0; j < hh.Length; j++)
                    {
                        if (!string.IsNullOrWhiteSpace(table.Rows[i]["摘要" + j].ToString()))//这里会造成数据有空值的情况下，字符串拼接错位
                        {
                            projectItem.Summary += table.Rows[i]["摘要" + j].ToString() + " — ";
                            projectItem.SummaryDetail += hh[j] + "：" + table.Rows[i]["摘要" + j].ToString() + "&emsp;";
                        }
                    }
                    int indexOfLaststr = projectItem.SummaryDetail.Trim().LastIndexOf('&');

                    if (indexOfLaststr >= 0)
                    {
                        if (projectItem.SummaryDetail.Trim().Substring(indexOfLaststr).Length == "&emsp;".Length)
                        {
                            projectItem.SummaryDetail = projectItem.SummaryDetail.Remove(indexOfLaststr).Trim();
                        }
                    }
                    indexOfLaststr = projectItem.Summary.Trim().LastIndexOf('—');
                    if (indexOfLaststr >= 0)
                    {
                        if (projectItem.Summary.Trim().Substring(indexOfLaststr).Length == "—".Length)
                        {
                            projectItem.Summary = projectItem.Summary.Remove(indexOfLaststr).Trim();
                        }

                    }
                    projectItem.DoingPage = DBTool.ToString(dr["办理页面"]);
                    projectItem.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                    projectItem.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                    projectItem.OperType = DBTool.ToString(dr["操作类型"]);

                    //时限判断：超出时限xx小时或剩余时限xx小时
                    string outTimeState = TimeSettingOper.GetOutTimeInfo(projectItem.FlowName, projectItem.ActiveName, projectItem.CaseNo);
                    // The overdue classification matches the paged branch and sets the IsOverTime
                    // value that the filter below tests.
                    if (outTimeState != null && outTimeState != "false" && (outTimeState.Contains("超出")))
                    {
                        projectItem.IsOverTime = "1";
                        projectItem.OverTimeInfo = outTimeState;
                    }
                    else if (outTimeState != null && outTimeState != "false" && (outTimeState.Contains("剩余")))
                    {
                        projectItem.IsOverTime = "0";
                        projectItem.OverTimeInfo = outTimeState;
                    }
                    else
                    {
                        projectItem.IsOverTime = "";
                        projectItem.OverTimeInfo = "";
                    }

                    projectItem.ReadCaseTime = GetReadCaseTime(projectItem.CaseNo, projectItem.ActiveName, "");
                    projectItem.BusinessCode = DBTool.ToString(dr["业务编码"]);
                    projectItem.EventMainTable = DBTool.ToString(dr["事件主表"]);
                    projectItem.FieldGroup = DBTool.ToString(dr["字段集"]);
                    projectItem.SummaryField = DBTool.ToString(dr["摘要字段"]);
                    projectItem.EventPurview = DBTool.ToString(dr["事件权限"]);
                    projectItem.IsCreate = DBTool.ToString(dr["是否发起"]);
                    projectItem.IsReport = DBTool.ToString(dr["是否上报"]);

                    //加入列表
                    if (isOverTime == "0" && projectItem.IsOverTime != "1")
                    {
                        // isOverTime 0 keeps every item that is not overdue, including those whose
                        // state was cleared to empty; isOverTime 1 keeps only overdue items; any
                        // other non-blank value keeps no items.
                        projectItemNodeList.Add(projectItem);
                    }
                    if (isOverTime == "1" && projectItem.IsOverTime == "1")
                    {
                        projectItemNodeList.Add(projectItem);
                    }
                }

                // The SQL count taken earlier is replaced by the filtered count, so the total
                // matches the overtime filter. Example: 25 kept items with pageIndex 3 and
                // pageSize 10 skip 20 and return 5; pageSize 0 gives an empty page.
                totalNum = projectItemNodeList.Count;//重置总数
                //根据要求截取指定条目，返回
                curPageprojectItemNodeList = projectItemNodeList.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            return curPageprojectItemNodeList;
        }

        /// <summary>
        /// 分页获取个人沉淀箱列表
        /// </summary>
        /// <param name="pageSize">每页显示的记录条数</param>
        /// <param name="pageIndex">当前要显示的页数</param>
        /// <param name="sortFields">排序字段，带两侧括号</param>
        /// <param name="direction">排序方向，升序asc，降序desc</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="station">办理站点(用户侧事件上报填写的来源)</param>
        /// <param name="projectState">状态(执行中或已完成)</param>
        /// <param name="depositMan">沉淀人</param>
        /// <param name="eventInfo">事件信息(如工单号，事件编号，摘要)</param>
        /// <param name="dateFrom">事件起始时间(yyyyMMdd)</param>
        /// <param name="dateTo">事件终止时间(yyyyMMdd)</param>
        /// <param name="fileCode">文件编号</param>
        /// <param name="meterNo">用户检索用：表号</param>
        /// <param name="totalNum">返回总的记录数</param>
        /// <param name="statusCode">状态码，0000为正常</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns>workingBox列表</returns>
        public List<ProjectItem> GetCaseDepositBoxWithPagingForBH(Int32 pageSize, Int32 pageIndex, String sortFields, String direction, string businessType, string station, string projectState, string depositMan, string eventInfo, string dateFrom, string dateTo, string fileCode, string meterNo, out Int32 totalNum, out String statusCode, out String errMsg)
        {
            // The out parameters start at their success values, and each error path below changes
            // them.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<ProjectItem> projectItemNodeList = new List<ProjectItem>();
            // The deposit SQL carries all of this box's filters itself; unlike the overview box,
            // no flow or node filter, pipe count join, completion filter or overtime filter is
            // added here.
            string sql = GetCaseDepositBoxSql(businessType, station, projectState, depositMan, eventInfo, dateFrom, dateTo, fileCode, meterNo);
            // The count covers every matching row before paging, so totalNum is the full result
            // size and not the page length.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            // Paging follows the same rule as the overview box; for example, pageSize 10 and
            // pageIndex 1 give row indexes 1 and 11.
            if ((pageSize > 0) && (pageIndex > 0) && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsResultColumnList(sql, sortFields))
                {
                    statusCode = "1004";
                    errMsg = "查询数据库失败：排序字段无效";
                    return projectItemNodeList;
                }
                Int32 firstRowIndex = pageSize * (pageIndex - 1) + 1;
                Int32 lastRowIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, firstRowIndex, lastRowIndex, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // A null table returns the empty list; a table with an error message keeps status 1004
            // and is still mapped.
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                if (table == null)
                {
                    return projectItemNodeList;
                }
            }
            // The label cache lives only for this call and is keyed by event name, as in the
            // overview box.
            Dictionary<string, List<string>> s = new Dictionary<string, List<string>>();

            for (Int32 i = 0; i < table.Rows.Count; i++)
            {
                DataRow dr = table.Rows[i];
                ProjectItem projectItem = new ProjectItem();

                projectItem.CaseNo = DBTool.ToString(dr["工单编号"]);
                projectItem.EventCode = DBTool.ToString(dr["事件编号"]);
                projectItem.EventName = DBTool.ToString(dr["事件名称"]);
                List<string> flowMapState = new List<string>();
                bool finishState = false;
                // The case's flow states are joined with commas into FlowMap; this box does not
                // set ProSup, IsOver or IsFav.
                flowMapState = FlowConfigOper.FetchFlowMap(projectItem.CaseNo, out finishState);
                projectItem.FlowMap = string.Join(",", flowMapState.ToArray());
                projectItem.EventState = DBTool.ToString(dr["事件状态"]);
                projectItem.Station = DBTool.ToString(dr["处理站点"]);
                projectItem.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                projectItem.ReporterName = DBTool.ToString(dr["上报人名称"]);
                projectItem.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                projectItem.XY = DBTool.ToString(dr["坐标位置"]);
                projectItem.Area = DBTool.ToString(dr["工程区域"]);
                projectItem.ProjectName = DBTool.ToString(dr["工程名称"]);
                projectItem.StepID = DBTool.ToString(dr["ID0"]);
                projectItem.FlowName = DBTool.ToString(dr["流程名称"]);
                projectItem.FlowID = DBTool.ToString(dr["流程ID"]);
                projectItem.ActiveID = DBTool.ToString(dr["活动ID"]);
                projectItem.NextNodeID = "0";
                projectItem.ActiveName = DBTool.ToString(dr["节点名称"]);
                projectItem.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                projectItem.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                projectItem.Direction = DBTool.ToString(dr["移交方向"]);
                projectItem.Opinion = DBTool.ToString(dr["承办意见"]);
                projectItem.BusinessType = DBTool.ToString(dr["业务类型"]);
                List<string> lv = new List<string>();
                if (!s.ContainsKey(projectItem.EventName))
                {
                    lv = EventMethod.GetSummaryFieldName(projectItem.BusinessType, projectItem.EventName, "");
                    s.Add(projectItem.EventName, lv);
                }
                else
                {
                    lv = s[projectItem.EventName];
                }

                // Label j pairs with column 摘要j; blank values are skipped, and the trailing
                // separators are then removed as in the overview box.
                string[] hh = lv[0].Split(',');
                for (int j = 0; j < hh.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(table.Rows[i]["摘要" + j].ToString()))//这里会造成数据有空值的情况下，字符串拼接错位
                    {
                        projectItem.Summary += table.Rows[i]["摘要" + j].ToString() + " — ";
                        projectItem.SummaryDetail += hh[j] + "：" + table.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                int indexOfLaststr = projectItem.SummaryDetail.Trim().LastIndexOf('&');

                if (indexOfLaststr >= 0)
                {
                    if (projectItem.SummaryDetail.Trim().Substring(indexOfLaststr).Length == "&emsp;".Length)
                    {
                        projectItem.SummaryDetail = projectItem.SummaryDetail.Remove(indexOfLaststr).Trim();
                    }
                }
                indexOfLaststr = projectItem.Summary.Trim().LastIndexOf('—');
                if (indexOfLaststr >= 0)
                {
                    if (projectItem.Summary.Trim().Substring(indexOfLaststr).Length == "—".Length)
                    {
                        projectItem.Summary = projectItem.Summary.Remove(indexOfLaststr).Trim();
                    }

                }
                projectItem.DoingPage = DBTool.ToString(dr["办理页面"]);
                projectItem.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                projectItem.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                projectItem.OperType = DBTool.ToString(dr["操作类型"]);
                // Overtime state comes from OverTimeQuery rather than from the keyword test used
                // in the overview box; its result is read as two entries, the flag at index 0 and
                // the text at index 1.
                List<string> overTimeState = EventMethod.OverTimeQuery(projectItem.CaseNo, projectItem.ActiveName);
                projectItem.IsOverTime = overTimeState[0];
                projectItem.OverTimeInfo = overTimeState[1];
                projectItem.ReadCaseTime = GetReadCaseTime(projectItem.CaseNo, projectItem.ActiveName, "");
                projectItem.BusinessCode = DBTool.ToString(dr["业务编码"]);
                projectItem.EventMainTable = DBTool.ToString(dr["事件主表"]);
                projectItem.FieldGroup = DBTool.ToString(dr["字段集"]);
                projectItem.SummaryField = DBTool.ToString(dr["摘要字段"]);
                projectItem.EventPurview = DBTool.ToString(dr["事件权限"]);
                projectItem.IsCreate = DBTool.ToString(dr["是否发起"]);
                projectItem.IsReport = DBTool.ToString(dr["是否上报"]);
                // The four deposit columns are read only in this box, so the deposit SQL must
                // return 沉淀人, 沉淀时间, 沉淀意见 and 状态.
                projectItem.DepositMan = DBTool.ToString(dr["沉淀人"]);
                projectItem.DepositTime = DBTool.ToDateString(dr["沉淀时间"]);
                projectItem.DepositOpinion = DBTool.ToString(dr["沉淀意见"]);
                projectItem.DepositState = DBTool.ToString(dr["状态"]);
                projectItemNodeList.Add(projectItem);
            }

            // The list is the page itself, since any paging was already done in SQL.
            return projectItemNodeList;
        }

        /// <summary>
        /// 判断排序字段是否均为查询结果中的列
        /// </summary>
        private static bool IsResultColumnList(string sql, string sortFields)
        {
            // A blank sort list counts as invalid, so a caller that always runs this check refuses
            // an empty sortFields.
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                return false;
            }
            string schemaErr;
            // The query is wrapped and run with limit 0 to get only its column set; the error text
            // is discarded, and a null table means invalid.
            DataTable schema = DatabaseHelper.Instance.ExecuteDataTable("select * from (" + sql + ") T limit 0", out schemaErr);
            if (schema == null)
            {
                return false;
            }
            // Each comma-separated piece is stripped at both ends of spaces, parentheses, square
            // brackets and backticks, so (名称), [名称] and `名称` all match column 名称. An empty piece,
            // such as one left by a trailing comma, fails, and so does a piece carrying its own
            // direction word, like 名称 desc.
            foreach (string field in sortFields.Split(','))
            {
                string name = field.Trim(' ', '(', ')', '[', ']', '`');
                if (name.Length == 0 || !schema.Columns.Contains(name))
                {
                    return false;
                }
            }
            // Every listed field matched a column of the result.
            return true;
        }
    }
}
