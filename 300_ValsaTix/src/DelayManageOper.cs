/*
 * Manages stop-work extension records for projects that are paused. It lists paused projects with
 * their latest extension and flow status, starts a workflow case for an extension, writes the
 * extension row at each stage, and reads extension rows back. Every query is built as text, with
 * SqlText doubling the single quotes in string values and numeric IDs placed in the text as they
 * are. All state lives in the database, reached through DatabaseHelper.Instance.
 * CreatePrjDelayFlow writes the case number onto the delay row whose ID is pb.ID, so that row must
 * already exist, as InsertPrjDelay creates it and returns its identity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using CityWorkFlow.Interface;
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>
    /// Has no fields; each method works only through its arguments and the shared
    /// DatabaseHelper.Instance, so a new instance per call behaves the same as a reused one.
    /// </summary>
    public class DelayManageOper
    {
        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Null becomes an empty string, and a value such as O'Neil becomes O''Neil so it stays
            // inside a quoted SQL literal; it only helps where the placeholder is wrapped in
            // quotes.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 判断排序字段是否仅由列名(可带表别名及asc/desc)组成
        /// </summary>
        private static bool IsColumnList(string fields)
        {
            // Each comma-separated item must be one identifier, optionally prefixed by an alias
            // and a dot, optionally bracketed, optionally followed by asc or desc; for example
            // "main.CreateTime desc, [ID]" passes, while "1" or an empty string fails because an
            // identifier must start with a letter or underscore.
            foreach (string field in fields.Split(','))
            {
                if (!Regex.IsMatch(field, @"^\s*(\[?[^\W\d]\w*\]?\.)?\[?[^\W\d]\w*\]?(\s+(asc|desc))?\s*$", RegexOptions.IgnoreCase))
                {
                    // One bad item rejects the whole list, and the caller then skips paging
                    // entirely.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取项目最新的计划复工时间
        /// </summary>
        /// <returns></returns>
        public string GetLatestOldPlanRestartTime(string userID, string projectID)
        {
            // Stays empty when the query returns no row or throws, since the exception is
            // swallowed below.
            string oldPlanRestartTime = "";
            // The first branch takes the project's latest approved stop and each approved delay
            // whose Stop_CaseNO matches that stop's case number, using the delay's days; the
            // second branch takes the same stop row alone with its own stop days. The outer query
            // sums those days per project and adds them to PlanStopTime. Example: a stop with 30
            // days and approved delays of 10 and 5 gives SDays 45 and a restart 45 days after
            // PlanStopTime; with no approved delay only the second branch yields a row, giving
            // stop time plus 30.
            string strSql =
                        @"
                        select 
			                         id,
			                         projectname,
			                         eascode,
			                         PlanStopTime,
			                         sum(delayStopDays) as SDays,
			                         dateadd(day, sum(delayStopDays), PlanStopTime) as OldPlanRestartTime
                         from
                        (
                        select 
                         main.id,
                         main.projectname,
                         main.eascode,
                         stop.caseno,
                         stop.PlanStopTime,
                         stop.planstopdays,
                         delay.caseno as delay_caseno,
                         delay.planstopdays as delayStopdays,
                         caseflow.FinishFlag
                         from civ_rentelin_project_main main 
                        left join  civ_rentelin_project_stop stop on main.id = stop.projectid
                        left join CIV_RENTELIN_PROJECT_DELAY delay on delay.ProjectID = main.id and delay.IsDirectorApproved = '同意'
                        left join CIV_RENTELIN_PROJECT_CASEFLOW caseflow on caseflow.CaseNO = delay.CaseNO and caseflow.FinishFlag = 1
                        where 1=1
                        and stop.caseno = delay.stop_CaseNO
                        and stop.id = (
	                        select max(id) from civ_rentelin_project_stop stop
	                        where stop.projectid = '{0}' and stop.isdirectorApproved = '同意'
                          group by ProjectID
                        )
                        union
                        select 
                         main.id,
                         main.projectname,
                         main.eascode,
                         stop.caseno,
                         stop.PlanStopTime,
                         '0' as PlanStopdays,
                         '纯停工替换停工天数' as delay_caseno, 
                         stop.planstopdays as delayStopdays,
                         caseflow.FinishFlag
                         from civ_rentelin_project_main main 
                        left join  civ_rentelin_project_stop stop on main.id = stop.projectid
                        left join CIV_RENTELIN_PROJECT_CASEFLOW caseflow on caseflow.CaseNO = stop.CaseNO and caseflow.FinishFlag = 1
                        where 1=1
                        and stop.id = (
	                        select max(id) from civ_rentelin_project_stop stop
	                        where stop.projectid = '{1}' and stop.isdirectorApproved = '同意'
                          group by ProjectID
                        )
                        ) T
                        group by id,projectname,PlanStopTime,EASCODE";
            // Both placeholders receive the same escaped project ID, one for each union branch.
            strSql = string.Format(strSql, SqlText(projectID), SqlText(projectID));
            try
            {
                // Only one stop row is selected per project, so grouping yields at most one row
                // and the first row is the answer.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    oldPlanRestartTime = dt.Rows[0]["OldPlanRestartTime"].ToString();
                }
            }
            catch (Exception)
            {

            }
            return oldPlanRestartTime;
        }

        /// <summary>
        /// 获取所有的停工延期的流程
        /// </summary>
        /// <returns></returns>
        public List<StartProjectInfo> GetAllSecondDelayProject(string userID, string taskName, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction, string useGasType, string approvalMan,
            string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<StartProjectInfo> projectList = new List<StartProjectInfo>();
            // Returns an empty list with EX21001 before any query runs when no user is given.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001"; errMsg = "用户未登录或已退出"; return projectList;
            }

            // Selects paused projects, each joined with its highest-ID delay row, that delay's
            // case-flow row and its highest-ID stop row. FLOWSTATUS maps a missing flow row to not
            // started, 0 to in progress and 1 to finished. MAIN.ID is also aliased ID0 so it can
            // be read unambiguously next to MAIN.*.
            string strSql = @"SELECT  distinct
                                    MAIN.ID AS ID0,
	                                Delay.CASENO AS Delay_CASENO,
	                                FLOW.FINISHFLAG,	
	                                CASE
                                WHEN FLOW.FINISHFLAG IS NULL THEN
	                                '未发起'
                                WHEN FLOW.FINISHFLAG = 0 THEN
	                                '办理中'
                                WHEN FLOW.FINISHFLAG = 1 THEN
	                                '办理完成'
                                END AS 'FLOWSTATUS',
	                                MAIN.*,
                                stop.CaseNO as Stop_CaseNO,
	                            dateadd(
		                            DAY,
		                            stop.PlanStopDays,
		                            stop.PlanStopTime
	                            ) AS OldPlanRestartTime
                                FROM
	                                CIV_RENTELIN_PROJECT_MAIN MAIN
                                LEFT JOIN (
	                                SELECT
		                                *
	                                FROM
		                                CIV_RENTELIN_PROJECT_Delay
	                                WHERE
		                                ID IN (
			                                SELECT
				                                MAX (ID)
			                                FROM
				                                CIV_RENTELIN_PROJECT_Delay
			                                GROUP BY
				                                PROJECTID
		                                )
                                ) Delay ON MAIN.ID = Delay.PROJECTID
                                LEFT JOIN CIV_RENTELIN_PROJECT_CASEFLOW FLOW ON FLOW.CASENO = Delay.CASENO
                                LEFT JOIN CIV_RENTELIN_PROJECT_STOP stop ON stop.ProjectID = main.id
                                where 1=1 and MAIN.PROJECTSTATE = '暂停'
                                AND stop.id in (
	                                SELECT
		                                MAX (id)
	                                FROM
		                                CIV_RENTELIN_PROJECT_STOP
	                                GROUP BY
		                                ProjectID
                                )";

            // Because an empty userID already returned, this filter is always applied: only
            // projects that list the user in the crew table are returned.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                strSql += string.Format(
                        " and MAIN.id in ( select distinct ProjectID from CIV_RENTELIN_PROJECT_CREW where USERID = '{0}')",
                        SqlText(userID));
            }
            // The escaped name sits between % signs, so it matches anywhere in the project name,
            // and any % or _ typed by the user also acts as a wildcard.
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                strSql += string.Format(
                        " and MAIN.PROJECTNAME like '%{0}%'",
                        SqlText(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                strSql += string.Format(
                        " and MAIN.EASCODE = '{0}'",
                        SqlText(easCode));
            }

            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                strSql += string.Format(
                        " and MAIN.projecttype = '{0}'",
                        SqlText(useGasType));
            }

            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                strSql += string.Format(
                        " and MAIN.CREATEUSER = '{0}'",
                        SqlText(approvalMan));
            }

            // The date bounds are passed as text for the database to compare with CREATETIME, and
            // both bounds are inclusive.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                strSql += string.Format(
                        " and MAIN.CREATETIME >= '{0}'",
                        SqlText(dateFrom));
            }

            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                strSql += string.Format(
                        " and MAIN.CREATETIME <= '{0}'",
                        SqlText(dateTo));
            }


            // Counted before paging is applied, so totalNum is the size of the whole filtered set,
            // not of the page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);

            // Paging needs a positive page index and size plus a sort list that passes
            // IsColumnList; if any is missing, every matching row is returned.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsColumnList(sortFields))
            {
                //首先创建临时表 其次拼装出分页语句 最后生成复杂分页语句
                int startRow = pageSize * (pageIndex - 1) + 1;
                // For example pageSize 10 and pageIndex 3 give startRow 21 and endRow 31.
                int endRow = pageSize * pageIndex + 1;
                // The descending flag is true only for the exact lowercase string desc; any other
                // value, including DESC, passes false.
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, startRow, endRow, (direction == "desc") ? true : false);
            }

            //执行
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            // Any non-empty errMsg after the query counts as failure, and the message is appended
            // after the fixed prefix.
            if (dt == null || errMsg != "")
            {
                statusCode = "EX310002"; errMsg = "查询数据失败" + errMsg; return projectList;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                StartProjectInfo project = new StartProjectInfo();
                DataRow row = dt.Rows[i];
                // Read from the ID0 alias rather than ID because MAIN.* brings its own ID column
                // into the row too.
                project.ProjectID = CityServer.Lawer.DBTool.ToString(row["ID0"]);
                project.ProjectName = CityServer.Lawer.DBTool.ToString(row["PROJECTNAME"]);
                project.EasCode = CityServer.Lawer.DBTool.ToString(row["EASCODE"]);
                project.ProjectPlace = CityServer.Lawer.DBTool.ToString(row["PROJECTADDR"]);
                project.ProjectState = CityServer.Lawer.DBTool.ToString(row["PROJECTSTATE"]);
                project.ProjectNO = CityServer.Lawer.DBTool.ToString(row["PROJECTCODE"]);
                project.UseGasType = CityServer.Lawer.DBTool.ToString(row["projecttype"]);
                project.ApprovalMan = CityServer.Lawer.DBTool.ToString(row["CREATEUSER"]);
                project.ApprovalTime = CityServer.Lawer.DBTool.ToDateString(row["CREATETIME"]);
                project.FlowStatus = CityServer.Lawer.DBTool.ToString(row["FlowStatus"]);
                // Replaces the query's stop-only OldPlanRestartTime with the value that also adds
                // approved extensions, at the cost of one extra query per listed project.
                project.OldPlanRestartTime = GetLatestOldPlanRestartTime("", project.ProjectID);
                // A null case number from the database becomes an empty string through DBNull's
                // ToString.
                project.Stop_CaseNO = row["Stop_CaseNO"].ToString();

                projectList.Add(project);
            }
            return projectList;
        }

        /// <summary>
        /// 发起停工延时流程
        /// </summary>
        /// <returns>创建案卷的条码</returns>
        public string CreatePrjDelayFlow(string userID, ProjectDelay pb,
            out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            string stage = pb.Stage; //当前流程阶段 入口阶段/总监审批
            if (string.IsNullOrEmpty(userID)) { statusCode = "EX21001"; errMsg = "用户未登录或已退出"; return ""; }

            string flowName = "停工延时";
            // A result below 1 means no flow of that name was found, and nothing is created.
            int flowID = WorkFlowSupport.GetFlowIDByName(flowName);
            if (flowID < 1) { statusCode = "EX21002"; errMsg = "错误的流程ID"; return ""; }

            WorkFlowSupport.GetDefaultUndertakeman(Convert.ToInt32(WorkFlowSupport.GetFirstActiveIDByFlowID(flowID)));

            //创建案卷
            string caseNO = "";
            int userIDForNewCase = 0;
            // A user ID that does not parse leaves 0, which is then passed as the case creator.
            Int32.TryParse(userID, out userIDForNewCase);
            // An empty case number from the workflow call counts as failure and stops the method
            // before any table is touched.
            caseNO = WorkFlowSupport.WFCreateNewCase(flowName, userIDForNewCase, pb.NextUserID, "延时发起", "停工延时");
            if (string.IsNullOrEmpty(caseNO)) { statusCode = "EX21002"; errMsg = "创建工程延时工作流案卷失败"; return ""; }


            //写入业务表业务号
            string strSqlUpdate = "update CIV_RENTELIN_PROJECT_Delay set CaseNO = '{0}' where ID = '{1}'";
            // Binds the new case number to the delay row with ID pb.ID; the later stages of
            // UpdatePrjDelay find the row through this CaseNO.
            strSqlUpdate = string.Format(strSqlUpdate, SqlText(caseNO), pb.ID);
            if (DatabaseHelper.Instance.ExecuteNonQuery(strSqlUpdate, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX21000"; errMsg = "业务信息写入失败," + errMsg; return "";
            }

            //写入工作流辅助表
            string strSqlWFFZB = @"insert into CIV_RENTELIN_PROJECT_CASEFLOW (ProjectID,CaseNO,CreateTime,FinishFlag,EXIST) values (
                                                     {0},'{1}','{2}',{3},{4})";
            // Registers the case with FinishFlag 0, which the listing shows as in progress; once
            // this row exists, GetLatestPrjDelayInfo no longer picks this delay when searching by
            // project, since it looks for delays with no flow row.
            strSqlWFFZB = string.Format(strSqlWFFZB, pb.ProjectID, SqlText(caseNO), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 0, 1);
            if (DatabaseHelper.Instance.ExecuteNonQuery(strSqlWFFZB, out errMsg) < 0 || errMsg != "")
            { statusCode = "EX21006"; errMsg = "插入工作流辅助表失败" + errMsg; return ""; }

            //发送短信
            if (pb.FlowMessages.Count > 0)
            {
                // Each message is stamped with the new case number before being sent as one batch.
                ProjectMessageOper msgObj = new ProjectMessageOper();
                List<ProjectMessageInfo> outpmList = new List<ProjectMessageInfo>();
                foreach (ProjectMessageInfo pm in pb.FlowMessages)
                {
                    pm.CASENO = caseNO;
                    outpmList.Add(pm);
                }
                // The send result overwrites statusCode and errMsg, yet the case number is
                // returned either way.
                msgObj.SendMultiMessage(outpmList, out statusCode, out errMsg);
            }
            return caseNO;
        }

        /// <summary>
        /// 更新延时信息
        /// </summary>
        /// <returns></returns>
        public int UpdatePrjDelay(string userID, ProjectDelay pb,
            out string statusCode, out string errMsg)
        {
            // Starts at 1, so an unrecognised stage writes nothing and still reports 1; only a
            // failed write returns -1.
            int iRes = 1;
            statusCode = "";
            errMsg = "";
            string stage = pb.Stage; //当前流程阶段 入口阶段/总监审批
            switch (stage)
            {
                // The entry stage finds the row by ID, since at that point the row may not yet
                // carry a case number.
                case "延时发起-入口":
                    string strSqlUpdate = "update CIV_RENTELIN_PROJECT_Delay set PlanStopTime = '{0}',PlanStopDays = '{1}',OperateMan = '{2}',OperateManID = '{3}',OperateTime = '{4}',DelayReason = '{5}' where ID = '{6}'";
                    strSqlUpdate = string.Format(strSqlUpdate, SqlText(pb.PlanStopTime), pb.PlanStopDays, SqlText(pb.OperateMan), pb.OperateManID, SqlText(pb.OperateTime), SqlText(pb.DelayReason), pb.ID);
                    if (DatabaseHelper.Instance.ExecuteNonQuery(strSqlUpdate, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                    { iRes = -1; statusCode = "EX21000"; errMsg = "业务信息写入失败,错误:" + errMsg; return iRes; }
                    break;
                // Once the case is in progress the same fields are updated through the CaseNO set
                // by CreatePrjDelayFlow.
                case "延时发起-在办":
                    string strSqlUpdate2 = "update CIV_RENTELIN_PROJECT_Delay set PlanStopTime = '{0}',PlanStopDays = '{1}',OperateMan = '{2}',OperateManID = '{3}',OperateTime = '{4}',DelayReason = '{5}' where CaseNO = '{6}'";
                    strSqlUpdate2 = string.Format(strSqlUpdate2, SqlText(pb.PlanStopTime), pb.PlanStopDays, SqlText(pb.OperateMan), pb.OperateManID, SqlText(pb.OperateTime), SqlText(pb.DelayReason), SqlText(pb.CaseNO));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(strSqlUpdate2, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                    { iRes = -1; statusCode = "EX21000"; errMsg = "业务信息写入失败,错误:" + errMsg; return iRes; }
                    break;
                // Writes the director's verdict; only the value 同意 makes this delay's days count
                // in GetLatestOldPlanRestartTime.
                case "总监审批":
                    string strSqlUpdate3 = "update CIV_RENTELIN_PROJECT_Delay set IsDirectorApproved = '{0}', Supervisor = '{1}', SupervisorID = '{2}', SuperviseTime = '{3}', SuperviseDescription = '{4}' where CaseNO = '{5}'";
                    strSqlUpdate3 = string.Format(strSqlUpdate3, SqlText(pb.IsDirectorApproved), SqlText(pb.Supervisor), SqlText(pb.SupervisorID), SqlText(pb.SuperviseTime), SqlText(pb.SuperviseDescription), SqlText(pb.CaseNO));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(strSqlUpdate3, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                    { iRes = -1; statusCode = "EX21000"; errMsg = "业务信息写入失败,错误:" + errMsg; return iRes; }
                    break;
            }
            return iRes;
        }

        /// <summary>
        /// 插入延时信息
        /// </summary>
        /// <returns></returns>
        public int InsertPrjDelay(string userID, ProjectDelay pb,
            out string strStatusCode, out string strErrMsg)
        {
            int ProjectDelayID = 0;
            strStatusCode = "";
            strErrMsg = "";
            // CaseNO may still be empty here; CreatePrjDelayFlow fills it in after the workflow
            // case exists.
            string strSql = @"insert into CIV_RENTELIN_PROJECT_Delay (CaseNO,ProjectID,PlanStopTime,PlanStopDays,Message,OperateMan,OperateManID,OperateTime, DelayReason, Stop_CaseNO) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}', '{8}', '{9}')";
            strSql = string.Format(strSql, SqlText(pb.CaseNO), pb.ProjectID, SqlText(pb.PlanStopTime), pb.PlanStopDays, SqlText(pb.Message), SqlText(pb.OperateMan), pb.OperateManID, SqlText(pb.OperateTime), SqlText(pb.DelayReason), SqlText(pb.Stop_CaseNO));
            // The insert and the read of its new ID run as one batch, so the ID belongs to this insert.
            string strMaxID = "set nocount on; " + strSql + "; select isnull(scope_identity(),0) as mid";
            DataTable dtID = DatabaseHelper.Instance.ExecuteDataTable(strMaxID, ref strErrMsg);
            // An empty result or any error message returns 0, which callers can tell apart from a
            // real identity.
            if (dtID == null || !string.IsNullOrEmpty(strErrMsg) || dtID.Rows.Count == 0)
            { strStatusCode = "EX21000"; strErrMsg = "业务信息写入失败," + strErrMsg; return 0; }
            // Returns the identity generated by this insert as the new row's ID. It returns 0 if
            // the value does not parse.
            Int32.TryParse(dtID.Rows[0]["mid"].ToString(), out ProjectDelayID);
            return ProjectDelayID;
        }

        /// <summary>
        /// 获取延时信息
        /// </summary>
        /// <returns></returns>
        public List<ProjectDelay> GetLatestPrjDelayInfo(string caseNO, string projectID,
            out string statusCode, out string errMsg)
        {
            List<ProjectDelay> pdInfoList = new List<ProjectDelay>();
            statusCode = "";
            errMsg = "";
            try
            {
                // With neither case number nor project ID, every delay row is returned.
                string strSql = @"SELECT * FROM CIV_RENTELIN_PROJECT_Delay";
                if (!string.IsNullOrEmpty(caseNO))
                {
                    strSql += string.Format(" where CaseNO = '{0}'", SqlText(caseNO));
                }
                // For a project, keeps only its highest-ID delay that has no case-flow row,
                // meaning no workflow case has been registered yet; if every delay has one, the
                // subquery gives null and no row matches. When a case number is also given, both
                // conditions must hold.
                if (!string.IsNullOrEmpty(projectID))
                {
                    strSql += string.Format(
                                            (string.IsNullOrEmpty(caseNO) ? " where" : " and") + @" projectID = '{0}'
                                            AND id = ( 
                                                SELECT max(Delay.id) FROM CIV_RENTELIN_PROJECT_Delay Delay left join CIV_RENTELIN_PROJECT_CASEFLOW caseflow
                                                on Delay.ProjectID = caseflow.ProjectID and Delay.CaseNO = caseflow.caseno
                                                where caseflow.FinishFlag is null
                                                and Delay.projectID = '{1}' )"
                            , SqlText(projectID), SqlText(projectID));
                }

                // The stop lookup here only serves as a check that the case's project has a stop
                // row; the restart time itself comes from GetLatestOldPlanRestartTime.
                DataTable stopdt = new DataTable();
                if (!string.IsNullOrEmpty(caseNO))
                {
                    string getstopsql = string.Format(@"
                        SELECT 
                         dateadd(day, PlanStopDays, PlanStopTime) as OldPlanRestartTime
                         FROM CIV_RENTELIN_PROJECT_STOP
                        where id = 
                        (
	                        select max(id) from CIV_RENTELIN_PROJECT_STOP 
	                        where ProjectID = ( SELECT ProjectID FROM CIV_RENTELIN_PROJECT_Delay where caseno = '{0}' )
	                        group by ProjectID
                        )", SqlText(caseNO));
                    stopdt = DatabaseHelper.Instance.ExecuteDataTable(getstopsql, ref errMsg);
                }

                // Any exception raised while querying or reading rows is caught below and reported
                // as EX21001 with the exception message.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        ProjectDelay pd = new ProjectDelay();
                        // Text that is not all digits, such as an empty value or "-3", becomes 0
                        // instead of throwing.
                        pd.ID = Regex.IsMatch(row["ID"].ToString(), @"^\d+$") ? Convert.ToInt32(row["ID"].ToString()) : 0;
                        pd.CaseNO = row["CaseNO"].ToString();
                        pd.ProjectID = Regex.IsMatch(row["ProjectID"].ToString(), @"^\d+$") ? Convert.ToInt32(row["ProjectID"].ToString()) : 0;
                        // The stop date is reduced to yyyy-MM-dd, while OperateTime below uses the
                        // helper's default format.
                        pd.PlanStopTime = CityServer.Lawer.DBTool.ToDateString(row["PlanStopTime"].ToString(), "yyyy-MM-dd");
                        pd.PlanStopDays = Regex.IsMatch(row["PlanStopDays"].ToString(), @"^\d+$") ? Convert.ToInt32(row["PlanStopDays"].ToString()) : 0;
                        pd.DelayReason = row["DelayReason"].ToString();
                        pd.OperateMan = row["OperateMan"].ToString();
                        pd.OperateManID = Regex.IsMatch(row["OperateManID"].ToString(), @"^\d+$") ? Convert.ToInt32(row["OperateManID"].ToString()) : 0;
                        pd.OperateTime = CityServer.Lawer.DBTool.ToDateString(row["OperateTime"].ToString());
                        pd.Supervisor = row["Supervisor"].ToString();
                        pd.SupervisorID = row["SupervisorID"].ToString();
                        pd.SuperviseTime = row["SuperviseTime"].ToString();
                        pd.IsDirectorApproved = row["IsDirectorApproved"].ToString();
                        pd.SuperviseDescription = row["SuperviseDescription"].ToString();

                        // OldPlanRestartTime is filled only when searching by case number and a
                        // stop row exists; searches by project ID alone leave it unset.
                        if (!string.IsNullOrEmpty(caseNO) && stopdt.Rows.Count > 0)
                        {
                            pd.OldPlanRestartTime = GetLatestOldPlanRestartTime("", pd.ProjectID.ToString());
                        }

                        pdInfoList.Add(pd);
                    }
                }
                else
                {
                    // An empty result is not an exception but is still reported with EX21001 and a
                    // no-data message, alongside an empty list.
                    statusCode = "EX21001"; errMsg = "暂无延时信息";
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX21001"; errMsg = ex.Message.ToString();
            }
            return pdInfoList;
        }
    }
}
