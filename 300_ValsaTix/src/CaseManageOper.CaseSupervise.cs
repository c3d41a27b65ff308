/*
 * Builds and runs the search queries behind the case-supervision, leader-supervision and
 * inspection pages, and turns filtered, paged rows into lists of project objects. Each public
 * method runs the same steps in order: reject an empty userID, build a base SQL statement, append
 * one " and ..." clause per non-blank filter with values passed through EscapeSqlValue, count the
 * unpaged total, optionally wrap the statement for paging, execute it, and map each DataRow.
 * Expected failures come back through the statusCode and errMsg out parameters, together with the
 * list built so far. GetAllProjectTask also asks the workflow engine for each row's previous step
 * and handlers, and it labels how close each case is to its deadline. ToSqlInList is the shared
 * helper that turns a comma-separated filter into a quoted IN list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using MelveTec.EgovInterface;
using Newtonsoft.Json;

namespace ValsaTix
{
    public partial class CaseManageOper
    {
        #region 案件监管页面
        /// <summary>
        /// 查询全部项目任务信息(监管页面显示使用)
        /// </summary>
        /// <param name="userID">登录人ID</param>
        /// <param name="caseNO">案件编号</param>
        /// <param name="isQueryNodes">是否查询任务节点</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="easCode">易雅地编码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="useGasType">用气性质</param>
        /// <param name="approvalMan">建设单位</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">截至日期</param>
        /// <param name="projectState">项目状态</param>
        /// <param name="caseState">案件状态</param>
        /// <param name="activeName">环节名称</param>
        /// <param name="overtime">是否超时</param>
        /// <param name="totalNum">总数</param>
        /// <param name="statusCode">错误码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>案件监管项目List</returns>
        public List<ProjectTaskInfo> GetAllProjectTask(string userID, string caseNO, string isQueryNodes, string projectName, string easCode,
           Int32 pageSize, Int32 pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string caseState, string activeName, string overtime, out int totalNum, out string statusCode, out string errMsg)
        {
            // All out parameters are assigned first, so an early return leaves totalNum at 0 and
            // empty status strings unless a branch below overwrites them.
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectTaskInfo> retList = new List<ProjectTaskInfo>();
            // An empty or whitespace userID ends the call before any SQL is built, and the caller
            // receives an empty list with the not-logged-in code.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return retList;
            }

            // The inner union collects workflow rows whose 现状标志 is 1, both unfinished (历史标志 = 0)
            // and historic (历史标志 = 1), each joined to its node, its handler and an enabled flow
            // (流程状态 = 1). The max(id0) filter keeps only the newest row per case, flow and
            // activity. 状态 becomes 结案 or 在办 only when 历史标志 and finishflag agree, and any other mix
            // yields NULL. Wrapping everything in T with where 1=1 lets each filter below append "
            // and ..." against the derived column names.
            string sql = @"
                    select * from (
                        select 
                         landOut.*,
                         main.*,
                         geom.id as geomid,
                        '' as 前办理人,
                        '' as 前环节,
                        caseflow.CreateTime as 创建时间,
                        caseflow.EndTime as 办结时间,
                        case
                        when landout.历史标志 = 1
                        and caseflow.finishflag = 1 then
	                        '结案'
                        when landout.历史标志 = 0
                        and caseflow.finishflag = 0 then
	                        '在办'
                        end as 状态
                         from
                        (
                        select  
                         doing.id0,
                         doing.活动ID,
                         doing.prestep, 
                         doing.案件编号,
                         ctl.流程名称,
                         nodes.节点名称 as 当前环节, 
                         USERS.名称 AS 当前办理人,
                        users.用户ID as 当前办理人ID,
                         nodes.办理时限 ,
                         nodes.最短时限,   
                         doing.承办时间,
                         doing.移交方向,
                         doing.历史标志,
                         doing.现状标志
                         from LANDFLOWGLOB doing, FLOWNODE nodes, flow_users users, FLOWCTRLTBL ctl
                        where doing.活动ID = nodes.[活动ID] 
                        and doing.承办人ID = users.用户ID
                        and ctl.流程ID = doing.流程id
                        and ctl.流程状态 = 1
                        and doing.历史标志 = 0 and doing.现状标志 = 1
                        union
                        select
                         land.id0,
                         land.活动ID,
                         land.prestep,
                         land.案件编号,
                         ctl.流程名称,
                         nodes.节点名称 as 当前环节, 
                         USERS.名称 AS 当前办理人,
                         users.用户ID as 当前办理人ID,
                         nodes.办理时限,
                         nodes.最短时限, 
                         land.承办时间,
                         land.移交方向,
                         land.历史标志,
                         land.现状标志
                         from LANDFLOWGLOB land, FLOWNODE nodes, flow_users users, FLOWCTRLTBL ctl
                        where land.活动ID = nodes.活动ID 
                        and land.承办人ID = users.用户ID
                        and ctl.流程ID = land.流程id
                        and ctl.流程状态 = 1
                        and land.历史标志 = 1 and 现状标志 = 1
                        ) landOut, 
                        CIV_RENTELIN_PROJECT_CASEFLOW caseflow,
                        CIV_RENTELIN_PROJECT_MAIN main,
                        CIV_RENTELIN_PROJECT_GEOM geom
                        where landOut.id0 in (
	                        select max(id0) from LANDFLOWGLOB group by 案件编号,流程ID,活动ID
                        )
                        AND landOut.案件编号 = caseflow.caseno
                        AND caseflow.ProjectID = main.id
                        and main.id = geom.PROJECTID                                                           
                    ) T
                    where 1=1";

            // Text filters use LIKE with wildcards on both sides, so projectName 'abc' matches any
            // name containing abc. Code and number filters such as easCode and caseNO use exact
            // '=' comparison.
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += string.Format(" and PROJECTNAME like '%{0}%'", EscapeSqlValue(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                sql += string.Format(" and EASCODE='{0}'", EscapeSqlValue(easCode));
            }
            if (!string.IsNullOrWhiteSpace(caseNO))
            {
                sql += string.Format(" and 案件编号 = '{0}'", EscapeSqlValue(caseNO));
            }

            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                sql += string.Format(" and ProjectType = '{0}'", EscapeSqlValue(useGasType));
            }
            if (!string.IsNullOrWhiteSpace(projectState))
            {
                sql += string.Format(" and PROJECTSTATE = '{0}'", EscapeSqlValue(projectState));
            }
            // approvalMan is matched against the current handler's name from the workflow join,
            // not against a project column.
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                sql += string.Format(" and 当前办理人 like '%{0}%'", EscapeSqlValue(approvalMan));
            }
            // dateFrom is compared with 创建时间 and dateTo with 办结时间, both sent as quoted strings.
            // Once dateTo is given, rows whose 办结时间 is NULL drop out, because a comparison with
            // NULL is never true in SQL.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and 创建时间 >= '{0}'", EscapeSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and 办结时间 <= '{0}'", EscapeSqlValue(dateTo));
            }
            // caseState filters on the computed 状态 column, so only 结案 or 在办 can ever match.
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql += string.Format(" and 状态 = '{0}'", EscapeSqlValue(caseState));
            }

            // activeName holds a comma-separated list of activity IDs. ToSqlInList quotes each
            // one, so "a,b" becomes 活动ID in ( 'a','b' ).
            if (!string.IsNullOrWhiteSpace(activeName))
            {
                sql += string.Format(" and 活动ID in ( {0} )", ToSqlInList(activeName));
            }
            // Any non-empty isQueryNodes hands the fully filtered statement to GetAllTaskNodes and
            // returns that list directly. This path skips counting, paging and the deadline
            // labelling below, so totalNum stays 0.
            if (!string.IsNullOrEmpty(isQueryNodes))
            {
                return GetAllTaskNodes(sql);
            }

            // The count runs on the unpaged statement, so totalNum reports every matching row
            // rather than the size of one page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            DataTable dtData = null;
            // Paging applies only when pageIndex, pageSize and sortFields are all supplied;
            // otherwise the whole result set is fetched. With pageSize 20 and pageIndex 3, minNum
            // is 41 and maxNum is 61. Both bounds are passed to GetPagedQuerySql2, along with
            // whether direction is exactly the lowercase string "desc".
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int minNum = pageSize * (pageIndex - 1) + 1;
                int maxNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minNum, maxNum, direction == "desc");
            }
            dtData = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A null table, or any text left in errMsg after the count and the query, becomes the
            // query-failed code, with the database message appended to the fixed prefix.
            if (dtData == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return retList;
            }

            try
            {
                // Each row makes two workflow-user lookups and one previous-step lookup, so the
                // cost grows with the number of rows fetched, which is the whole result set when
                // paging is off.
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    ProjectTaskInfo projectTask = new ProjectTaskInfo();
                    DataRow dr = dtData.Rows[i];

                    // preStepID keeps "0" when the workflow engine finds no previous step.
                    string preStepID = "0";
                    // activeID is filled from the prestep column, not from 活动ID, and id0 is the
                    // workflow row key. GetStepUsers receives (activeID, preStepID) for the
                    // previous handler and (id0, activeID) for the current one.
                    string activeID = DBTool.ToString(dr["prestep"]);
                    string id0 = DBTool.ToString(dr["id0"]);

                    // TryParse sets num_1 to 0 when prestep is empty or not an integer, and that 0
                    // is what GetPreCaseStep then receives.
                    Int64 num_1 = 0;
                    Int64.TryParse(activeID, out num_1);
                    // The workflow engine is asked for the step before num_1. When it returns one,
                    // that step's ID becomes the key for the previous-handler lookup.
                    MelveTec.WorkFlowDotNet.Entity.MwCaseStep step = SysObjects.workflow.GetPreCaseStep(num_1);
                    if (step != null)//获取上一个环节活动ID
                    {
                        preStepID = step.ID.ToString();
                    }
                    // Index 0 of each returned array is read as a handler name and index 1 as a
                    // step name. beforePerson therefore needs two elements and currentPerson one;
                    // a shorter array throws IndexOutOfRangeException, which the catch below turns
                    // into EX1001.
                    string[] beforePerson = StartFlowManage.GetStepUsers(activeID, preStepID);  //前办理人 and 前环节
                    string[] currentPerson = StartFlowManage.GetStepUsers(id0, activeID);//当前办理人 and 当前环节

                    // Project columns come from main.* and go through DBTool.ToString, while the
                    // workflow columns below call ToString on the cell directly.
                    projectTask.ProjectID = DBTool.ToString(dr["ID"]);
                    projectTask.ProjectName = DBTool.ToString(dr["PROJECTNAME"]);
                    projectTask.EasCode = DBTool.ToString(dr["EASCODE"]);
                    projectTask.ProjectPlace = DBTool.ToString(dr["PROJECTADDR"]);
                    projectTask.ProjectState = DBTool.ToString(dr["PROJECTSTATE"]);
                    projectTask.ProjectType = DBTool.ToString(dr["ProjectType"]);
                    projectTask.GeoID = DBTool.ToString(dr["GeomID"]);

                    projectTask.FlowName = dr["流程名称"].ToString();
                    projectTask.Direction = dr["移交方向"].ToString();
                    projectTask.ActiveName = dr["当前环节"].ToString();
                    // UndertakeMan takes the handler resolved by GetStepUsers instead of the 当前办理人
                    // column from the SQL. PreUndertakeMan and PreActiveName also come from the
                    // lookups, because the query returns only empty 前办理人 and 前环节 columns.
                    projectTask.UndertakeMan = currentPerson[0].ToString();  //当前办理人
                    projectTask.UndertakeTime = dr["承办时间"].ToString();
                    projectTask.PreUndertakeMan = beforePerson[0].ToString();    //前办理人
                    projectTask.PreActiveName = beforePerson[1].ToString();     //前环节
                    projectTask.CaseStatus = dr["状态"].ToString();
                    projectTask.CaseNO = dr["案件编号"].ToString();
                    projectTask.CreateTime = dr["创建时间"].ToString();
                    projectTask.FinishTime = dr["办结时间"].ToString();

                    // 办理时限 is copied as raw text for display, and the same cell is parsed as a
                    // number below.
                    projectTask.办理时限 = dr["办理时限"].ToString();
                    //处理结案数据
                    if (dr["状态"].ToString() == "结案")
                    {
                        // A closed case has no current handler or step to show, so both values set
                        // above are blanked here.
                        projectTask.UndertakeMan = "";
                        projectTask.ActiveName = "";
                    }
                    // Elapsed time runs from 承办时间 to now. The current time is formatted to a
                    // string and parsed back under the current culture, which drops the fractions
                    // of a second.
                    String startTime = dr["承办时间"].ToString();
                    String endTime = DateTime.Now.ToString();
                    double jieshishijian = Convert.ToDouble(dr["办理时限"].ToString());
                    double zuiduanshixian = Convert.ToDouble(dr["最短时限"].ToString());
                    DateTime sdt = DateTime.Parse(startTime);
                    DateTime edt = DateTime.Parse(endTime);
                    // Building TimeSpans from the two tick counts and subtracting them equals edt
                    // minus sdt, and TotalDays keeps the fractional part.
                    TimeSpan begintime = new TimeSpan(sdt.Ticks);
                    TimeSpan overtime_ = new TimeSpan(edt.Ticks);
                    //承办时间到截至时间 过了多长时间
                    TimeSpan ts = overtime_.Subtract(begintime);
                    // For example, a task accepted 3.5 days ago with a limit of 5 gives overday =
                    // -1.5, meaning 1.5 days are left.
                    double overday = ts.TotalDays - jieshishijian; //处理时间减去 办理期限天, overday大于0表示 超过时间

                    //结案
                    if (dr["状态"].ToString() == "结案")
                    {
                        // Closed cases always get the 结案 mark. value is overday rounded to two
                        // places, measured against the current time.
                        projectTask.mark = "结案";
                        projectTask.value = Math.Round(overday, 2).ToString();
                    }
                    //在办
                    if (dr["状态"].ToString() == "在办")
                    {
                        // Open cases fall into three bands. An overday of 0 or more is labelled
                        // 超时, with the overrun in days as the value.
                        if (overday >= 0)
                        {
                            projectTask.mark = "超时";
                            projectTask.value = Math.Round(overday, 2).ToString();
                        }

                        // For a negative overday, the comparison with -最短时限 picks the label. With
                        // 最短时限 = 1 and overday = -1.5, -1.5 <= -1 gives 快超时 with value 1.5. With
                        // 最短时限 = 2, -1.5 > -2 gives 未超时. value is the days remaining, made
                        // positive.
                        if (overday < 0 && overday <= -zuiduanshixian)
                        {
                            projectTask.mark = "快超时";
                            projectTask.value = Math.Round(-overday, 2).ToString();
                        }
                        // The two negative branches exclude each other and together cover every
                        // negative overday, so an open case always ends up with exactly one mark.
                        if (overday < 0 && overday > -zuiduanshixian)
                        {
                            projectTask.mark = "未超时";
                            projectTask.value = Math.Round(-overday, 2).ToString();
                        }
                    }

                    // Rows whose 状态 is NULL reach this point with mark and value left unset.
                    retList.Add(projectTask);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the loop returns the rows mapped so far with the EX1001 code.
                // errMsg carries the message, stack trace and source joined without separators.
                statusCode = "EX1001";
                errMsg = ex.Message.ToString() + ex.StackTrace + ex.Source;
                return retList;
            }

            return retList;
        }
        #endregion

        #region  领导监管页面
        /// <summary>
        /// Lists the projects that the leader has a focus record for, narrowed by the leader's
        /// top-level unit and role. The filter, count, paging and mapping steps follow
        /// GetAllProjectTask, but there are no workflow lookups, so each row maps straight from the
        /// project, geometry and focus columns.
        /// </summary>
        public List<ProjectCaseInfo> GetLeaderAllProjectCaseInfo(string userID, string projectName, string easCode,
                   Int32 pageSize, Int32 pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string focusState, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectCaseInfo> retList = new List<ProjectCaseInfo>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return retList;
            }
            string sql = "";
            // userInfo must contain 顶级单位名称, 顶级单位编码 and 机构ID, because the code below reads them
            // with the dictionary indexer, which throws KeyNotFoundException for a missing key.
            Dictionary<string, string> userInfo = GetUserFullInfoByUserID(userID);

            string[] roleNames = GetUserRolesByUserID(userID);

            // Three sets of top-level unit names choose the extra restriction. A user whose top
            // unit is in none of them sees every focused project that passes the filters.
            string[] topGroups1 = new string[] { "合肥燃气集团", "庐江川东燃气有限公司", "寿县新桥燃气有限公司" };
            string[] topGroups2 = new string[] { "测绘单位" };
            string[] topGroups3 = new string[] { "监理单位", "施工单位" };
            // Because the WHERE clause tests focus.leaderid, the LEFT JOIN to the focus table acts
            // as an inner join. Only projects with a focus row for this user come back, one result
            // row per matching focus row.
            sql = string.Format(@" SELECT focus.leaderid ,focus.ID as focusID,main.*,focus.ISFOCUS as FOCUS, geom.ID AS GeomID 
                         FROM CIV_RENTELIN_PROJECT_MAIN main
                         LEFT JOIN CIV_RENTELIN_PROJECT_GEOM geom ON main.ID = geom.PROJECTID 
                         LEFT JOIN [CIV_RENTELIN_PROJECT_LEADERFOCUS] focus ON main.ID = focus.projectid
                         WHERE main.EXIST = 1 and focus.leaderid = '{0}' ", EscapeSqlValue(userID));
            if (topGroups1.Contains(userInfo["顶级单位名称"]))
            {
                // Members of the first set see only projects created by users whose group (类型 = 1)
                // code starts with their top unit's code, a prefix match through LIKE 'code%'.
                sql += string.Format(" and main.CREATEUSERID in (SELECT users.[用户ID] FROM FLOW_USERS users LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 1 AND groups.[编码] LIKE '{0}%')", userInfo["顶级单位编码"]);
            }
            if (topGroups3.Contains(userInfo["顶级单位名称"]))
            {
                // In the third set, holders of the 二级分派授权人 role see projects assigned to their
                // organisation that already have a case number. Everyone else sees only the
                // projects where they are on the crew.
                if (roleNames.Contains("二级分派授权人")) //二级分派授权人
                {
                    sql += string.Format(" and main.ID in (SELECT DISTINCT  PROJECTID FROM CIV_RENTELIN_PROJECT_DEPART WHERE GROUPID ={0} AND EXIST=1 AND CASENO !='')", userInfo["机构ID"]);
                }
                else
                {
                    sql += string.Format(" and main.ID in (SELECT PROJECTID FROM CIV_RENTELIN_PROJECT_CREW WHERE USERID ='{0}' AND EXIST=1)", EscapeSqlValue(userID));
                }
            }
            if (topGroups2.Contains(userInfo["顶级单位名称"]))
            {
                // The second set sees projects linked to their organisation as mapping company,
                // again only those with a non-empty CASENO.
                sql += string.Format(" and main.ID in (SELECT DISTINCT  PROJECTID FROM CIV_RENTELIN_PROJECT_MAPPING_INFO WHERE MAPCOMPANYID ={0} AND EXIST=1 AND CASENO !='')", userInfo["机构ID"]);
            }

            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += string.Format(" and main.PROJECTNAME like '%{0}%'", EscapeSqlValue(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                sql += string.Format(" and main.EASCODE='{0}'", EscapeSqlValue(easCode));
            }

            // Here the useGasType argument matches PROJECTTYPE by substring, while the mapped
            // UseGasType value is read from the USEGASTYPE column.
            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                sql += string.Format(" and  main.PROJECTTYPE like '%{0}%'", EscapeSqlValue(useGasType));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                // approvalMan is matched against the project creator's name here, whereas
                // GetAllProjectTask matches it against the current handler.
                sql += string.Format(" and main.CREATEUSER like '%{0}%'", EscapeSqlValue(approvalMan));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and main.CREATETIME >= '{0}'", EscapeSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                // Both date bounds apply to CREATETIME, which gives an inclusive range when both
                // are set.
                sql += string.Format(" and main.CREATETIME <= '{0}'", EscapeSqlValue(dateTo));
            }

            if (!string.IsNullOrWhiteSpace(projectState))
            {
                sql += string.Format(" and main.PROJECTSTATE ='{0}'", EscapeSqlValue(projectState));
            }

            if (!string.IsNullOrWhiteSpace(focusState))
            {
                // focusState keeps projects whose ISFOCUS equals the given value, and the leaderid
                // test repeats the base condition.
                sql += string.Format(" and focus.ISFOCUS ='{0}'and focus.leaderid ='{1}' ", EscapeSqlValue(focusState), EscapeSqlValue(userID));
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            DataTable dtData = null;
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int minNum = pageSize * (pageIndex - 1) + 1;
                int maxNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minNum, maxNum, direction == "desc");
            }
            dtData = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dtData == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return retList;
            }

            // No try/catch wraps this loop, so an exception thrown while mapping a row propagates
            // to the caller instead of becoming a status code.
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                ProjectCaseInfo projectCase = new ProjectCaseInfo();
                DataRow dr = dtData.Rows[i];
                projectCase.ProjectID = DBTool.ToString(dr["ID"]);
                projectCase.ProjectName = DBTool.ToString(dr["PROJECTNAME"]);
                projectCase.EasCode = DBTool.ToString(dr["EASCODE"]);
                projectCase.ProjectPlace = DBTool.ToString(dr["PROJECTADDR"]);
                projectCase.ProjectState = DBTool.ToString(dr["PROJECTSTATE"]);
                projectCase.ProjectType = DBTool.ToString(dr["ProjectType"]);
                projectCase.UseGasType = DBTool.ToString(dr["USEGASTYPE"]);
                projectCase.ApprovalMan = DBTool.ToString(dr["CREATEUSER"]);
                // Dates go through DBTool.ToDateString with its default format, and FOCUS is the
                // aliased ISFOCUS value.
                projectCase.ApprovalTime = DBTool.ToDateString(dr["CREATETIME"]);
                projectCase.PlanFinishTime = DBTool.ToDateString(dr["PLANFINISHTIME"]);
                projectCase.GeoID = DBTool.ToString(dr["GeomID"]);
                projectCase.ISFOCUS = DBTool.ToString(dr["FOCUS"]);
                retList.Add(projectCase);
            }
            return retList;
        }
        #endregion

        #region 领导监管巡检页面方法
        /// <summary>
        ///查询工程巡检下的巡检列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="easCode">易地琐编码</param>
        /// <param name="pageSize">页面条数</param>
        /// <param name="pageIndex">页码索引</param>
        /// <param name="sortFields">排序条件</param>
        /// <param name="direction">降序</param>
        /// <param name="useGasType">用气性质</param>
        /// <param name="approvalMan">申请人</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="totalNum">返回后总数</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回Message</param>
        /// <returns>获取指定工程中符合条件的巡检的集合列表</returns>
        public List<ProjectApproval> GetInspectProjectList(string userID, string projectName, string easCode,
           Int32 pageSize, Int32 pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectApproval> retList = new List<ProjectApproval>();
            // This method reports a missing user with EX31001, a different code from the one used
            // by the supervision methods above.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX31001";
                errMsg = "用户未登录或已退出";
                return retList;
            }
            // supervision yields one row per project with JL, the names of crew members whose UNIT
            // is 监理单位 joined by commas. FOR XML PATH('') concatenates ',A' and ',B' into ',A,B',
            // and STUFF(...,1,1,'') removes the leading comma to give 'A,B'. Projects without such
            // members get NULL.
            string supervision = @"select y1.PROJECTID,STUFF((select ','+y2.名称  from (select y4.名称,y3.PROJECTID,
                                y3.UNIT,y3.TYPE from CIV_RENTELIN_PROJECT_CREW y3,FLOW_USERS y4 where y3.USERID=
                                y4.用户ID) y2 where y2.PROJECTID=y1.PROJECTID and y2.UNIT='监理单位' for xml path('')),1,1,'') 
                                as JL from CIV_RENTELIN_PROJECT_CREW y1 group by y1.PROJECTID";

            // leader builds FZR the same way from crew members whose TYPE ends in 项目负责人, since the
            // pattern has a wildcard only at its start.
            string leader = @"select h.PROJECTID,STUFF((select ','+x.名称  from (select n.名称,m.PROJECTID,
                                m.UNIT,m.TYPE from CIV_RENTELIN_PROJECT_CREW m,FLOW_USERS n where m.USERID=
                                n.用户ID) x where x.PROJECTID=h.PROJECTID and x.TYPE like '%项目负责人' for xml path('')),1,1,'') 
                                as FZR from CIV_RENTELIN_PROJECT_CREW h group by h.PROJECTID";

            // The base query keeps existing projects where the user is on the crew and the state
            // is one of the five listed. {0}, {1} and {2} are filled by string.Format, so this
            // text must not contain any other literal braces.
            string sql = @"select mainCase.*,x0.JL,x1.FZR from CIV_RENTELIN_PROJECT_MAIN mainCase 
                                left join ({0}) x0 on mainCase.ID=x0.PROJECTID left join ({1}) x1 on mainCase.ID=x1.PROJECTID 
                                where mainCase.ID in (select PROJECTID from CIV_RENTELIN_PROJECT_CREW where USERID='{2}') 
                                and mainCase.EXIST=1 and mainCase.PROJECTSTATE in ('在建','预验收','综合验收','待综验','送气')";
            // The two subqueries are embedded verbatim. userID is escaped because it sits inside
            // quotes in the statement.
            sql = string.Format(sql, supervision, leader, EscapeSqlValue(userID));
            // The unqualified column names in these filters resolve to mainCase, because x0 and x1
            // expose only PROJECTID, JL and FZR.
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += string.Format(" and PROJECTNAME like '%{0}%'", EscapeSqlValue(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                sql += string.Format(" and EASCODE='{0}'", EscapeSqlValue(easCode));
            }

            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                sql += string.Format(" and projecttype ='{0}'", EscapeSqlValue(useGasType));
            }
            // approvalMan and useGasType are exact matches in this method, not LIKE patterns.
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                sql += string.Format(" and CREATEUSER ='{0}'", EscapeSqlValue(approvalMan));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and CREATETIME >= '{0}'", EscapeSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and CREATETIME <= '{0}'", EscapeSqlValue(dateTo));
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            DataTable dtData = null;
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int minNum = pageSize * (pageIndex - 1) + 1;
                int maxNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minNum, maxNum, direction == "desc");
            }
            dtData = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dtData == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return retList;
            }
            // Each row maps the project details plus the joined JL and FZR names. PlanFinishTime
            // is formatted as yyyy-MM-dd, while ApprovalTime uses DBTool's default date format.
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                ProjectApproval vObj = new ProjectApproval();
                DataRow dr = dtData.Rows[i];
                vObj.ProjectID = DBTool.ToString(dr["ID"]);
                vObj.ApprovalDepart = DBTool.ToString(dr["CREATEDEPART"]);
                vObj.ProjectName = DBTool.ToString(dr["PROJECTNAME"]);
                vObj.CustomerName = DBTool.ToString(dr["CUSTOMERNAME"]);
                vObj.MobilePhone = DBTool.ToString(dr["MOBILEPHONE"]);
                vObj.EasCode = DBTool.ToString(dr["EASCODE"]);
                vObj.ProjectPlace = DBTool.ToString(dr["PROJECTADDR"]);
                vObj.UseGasType = DBTool.ToString(dr["projecttype"]);
                vObj.ApprovalMan = DBTool.ToString(dr["CREATEUSER"]);
                vObj.ApprovalTime = DBTool.ToDateString(dr["CREATETIME"]);
                vObj.ProjectState = DBTool.ToString(dr["PROJECTSTATE"]);
                vObj.PlanFinishTime = DBTool.ToDateString(dr["PLANFINISHTIME"], "yyyy-MM-dd");
                vObj.PipeLength = DBTool.ToString(dr["PIPELENTH"]);
                vObj.FlowMeterNum = DBTool.ToString(dr["FLOWMETERNUM"]);
                vObj.Flow = DBTool.ToString(dr["FLOW"]);
                vObj.BuildingNum = DBTool.ToString(dr["BUILDINGNUM"]);
                vObj.CitizenNum = DBTool.ToString(dr["CITIZENNUM"]);
                vObj.CaseNO = DBTool.ToString(dr["CASENO"]);
                vObj.ProjectNO = DBTool.ToString(dr["PROJECTCODE"]);
                vObj.Supervisor = DBTool.ToString(dr["JL"]);
                vObj.ProjectLeader = DBTool.ToString(dr["FZR"]);
                retList.Add(vObj);
            }
            return retList;
        }


        /// <summary>
        /// 根据userID查看巡检信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectApproval> GetViewInspectProjectList(string userID, string projectName, string easCode,
           Int32 pageSize, Int32 pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectApproval> retList = new List<ProjectApproval>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX31001";
                errMsg = "用户未登录或已退出";
                return retList;
            }
            // userID must parse as an Int32; otherwise Int32.Parse throws before any query runs,
            // and nothing in this method catches it. The returned text is placed inside
            // mainCase.ID in(...), so it has to be a subquery or a value list.
            string ProjectIDSql = QueryPermissionOper.ProjectIDPermissionControl(Int32.Parse(userID));
            string supervision = @"select y1.PROJECTID,STUFF((select ','+y2.名称  from (select y4.名称,y3.PROJECTID,
                                y3.UNIT,y3.TYPE from CIV_RENTELIN_PROJECT_CREW y3,FLOW_USERS y4 where y3.USERID=
                                y4.用户ID) y2 where y2.PROJECTID=y1.PROJECTID and y2.UNIT='监理单位' for xml path('')),1,1,'') 
                                as JL from CIV_RENTELIN_PROJECT_CREW y1 group by y1.PROJECTID";

            string leader = @"select h.PROJECTID,STUFF((select ','+x.名称  from (select n.名称,m.PROJECTID,
                                m.UNIT,m.TYPE from CIV_RENTELIN_PROJECT_CREW m,FLOW_USERS n where m.USERID=
                                n.用户ID) x where x.PROJECTID=h.PROJECTID and x.TYPE like '%项目负责人' for xml path('')),1,1,'') 
                                as FZR from CIV_RENTELIN_PROJECT_CREW h group by h.PROJECTID";

            // Unlike GetInspectProjectList, visibility here comes from the permission SQL rather
            // than crew membership. A project qualifies if the inspection table or the NDT table
            // holds a non-empty case number for it, and project state is not restricted.
            string sql = @"select mainCase.*,x0.JL,x1.FZR from CIV_RENTELIN_PROJECT_MAIN mainCase 
                                left join ({0}) x0 on mainCase.ID=x0.PROJECTID left join ({1}) x1 on mainCase.ID=x1.PROJECTID where (mainCase.ID in 
                                (select PROJECTID from CIV_RENTELIN_PROJECT_INSPECTION_INFO where CASENO is not null and CASENO<>'' ) or 
                                mainCase.ID in (select PROJECTID from CIV_RENTELIN_PROJECT_NDT_INFO where CASENO is not null and CASENO<>'' )) and mainCase.ID in({2}) and EXIST=1";
            // ProjectIDSql is inserted without escaping because it is SQL text rather than a
            // quoted value.
            sql = string.Format(sql, supervision, leader, ProjectIDSql);
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += string.Format(" and PROJECTNAME like '%{0}%'", EscapeSqlValue(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                sql += string.Format(" and EASCODE='{0}'", EscapeSqlValue(easCode));
            }

            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                sql += string.Format(" and projecttype ='{0}'", EscapeSqlValue(useGasType));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                sql += string.Format(" and CREATEUSER ='{0}'", EscapeSqlValue(approvalMan));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and CREATETIME >= '{0}'", EscapeSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and CREATETIME <= '{0}'", EscapeSqlValue(dateTo));
            }
            // Counting, paging, execution and row mapping match GetInspectProjectList exactly, so
            // a change to the row shape belongs in both methods.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            DataTable dtData = null;
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int minNum = pageSize * (pageIndex - 1) + 1;
                int maxNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minNum, maxNum, direction == "desc");
            }
            dtData = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dtData == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return retList;
            }
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                ProjectApproval vObj = new ProjectApproval();
                DataRow dr = dtData.Rows[i];
                vObj.ProjectID = DBTool.ToString(dr["ID"]);
                vObj.ApprovalDepart = DBTool.ToString(dr["CREATEDEPART"]);
                vObj.ProjectName = DBTool.ToString(dr["PROJECTNAME"]);
                vObj.CustomerName = DBTool.ToString(dr["CUSTOMERNAME"]);
                vObj.MobilePhone = DBTool.ToString(dr["MOBILEPHONE"]);
                vObj.EasCode = DBTool.ToString(dr["EASCODE"]);
                vObj.ProjectPlace = DBTool.ToString(dr["PROJECTADDR"]);
                vObj.UseGasType = DBTool.ToString(dr["projecttype"]);
                vObj.ApprovalMan = DBTool.ToString(dr["CREATEUSER"]);
                vObj.ApprovalTime = DBTool.ToDateString(dr["CREATETIME"]);
                vObj.ProjectState = DBTool.ToString(dr["PROJECTSTATE"]);
                vObj.PlanFinishTime = DBTool.ToDateString(dr["PLANFINISHTIME"], "yyyy-MM-dd");
                vObj.PipeLength = DBTool.ToString(dr["PIPELENTH"]);
                vObj.FlowMeterNum = DBTool.ToString(dr["FLOWMETERNUM"]);
                vObj.Flow = DBTool.ToString(dr["FLOW"]);
                vObj.BuildingNum = DBTool.ToString(dr["BUILDINGNUM"]);
                vObj.CitizenNum = DBTool.ToString(dr["CITIZENNUM"]);
                vObj.CaseNO = DBTool.ToString(dr["CASENO"]);
                vObj.ProjectNO = DBTool.ToString(dr["PROJECTCODE"]);
                vObj.Supervisor = DBTool.ToString(dr["JL"]);
                vObj.ProjectLeader = DBTool.ToString(dr["FZR"]);
                retList.Add(vObj);
            }
            return retList;
        }
        #endregion

        /// <summary>
        /// 将逗号分隔的值列表转换为带引号的SQL IN列表
        /// </summary>
        private static string ToSqlInList(string values)
        {
            // Each entry is trimmed of spaces and then of surrounding single quotes before
            // escaping, so " 'a', b" becomes 'a','b'. An empty entry, as in "a,,b", becomes '' in
            // the list, and a null argument throws from Split.
            return string.Join(",", values.Split(',')
                .Select(v => "'" + EscapeSqlValue(v.Trim().Trim('\'')) + "'")
                .ToArray());
        }
    }

}
