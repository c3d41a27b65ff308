/*
 * Serves the start stage of a project. It reads and writes the survey, the surveyors' entries,
 * registrations and progress, lists the projects a construction crew is to start or has under way,
 * and reads the steps, feedbacks and undertakers of the cases involved. Writes and flow starts go
 * through ProjectTables with the table constants below. Detail reads query the tables directly
 * with DatabaseHelper and turn rows into entities with ProjectTables.Rows or Row. Most methods
 * report through statusCode and errMsg: EX21001 marks nothing found or a bad argument, and EX21002
 * a query that returned null or an error message.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MapgisCity_WorkFlow.Code.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>
    /// 开工报告管理: the project's start survey (CIV_RENTELIN_PROJECT_SURVEY with its surveyors' entries
    /// _SURVEY_DETAIL, flow 开工报告, whose 监理审批 puts the project under construction: FlowManageOper), its
    /// construction registration (_REGISTER), progress (_PROGRESS), the mobile feedbacks of its flows
    /// (_FEEDBACK_INFO), the cases of its start, stop, delay and restart, and the units and undertakers they go to.
    /// </summary>
    public class StartManageOper
    {
        /// <summary>
        /// The table names are spliced into SQL text by the methods below, so they must stay plain
        /// identifiers; Flow is the flow name given to ProjectTables.StartFlow.
        /// </summary>
        internal const string SurveyTable = "CIV_RENTELIN_PROJECT_SURVEY", SurveyDetailTable = "CIV_RENTELIN_PROJECT_SURVEY_DETAIL", RegisterTable = "CIV_RENTELIN_PROJECT_REGISTER",
            ProgressTable = "CIV_RENTELIN_PROJECT_PROGRESS", FeedbackTable = "CIV_RENTELIN_PROJECT_FEEDBACK_INFO", Flow = "开工报告";

        /// <summary>The unit (FLOW_GROUPS) and the units under it, by their codes (a child's code is its parent's, '-', its own).</summary>
        public TreeNodeSerializable GetDepartTree(string departID, out string errMsg, out string statusCode)
        {
            statusCode = "";
            // All units of type 1 are read at once and the tree is built in memory, scanning the
            // whole list for every node; the order by INDEXORDER, then 机构ID, sets the order of
            // siblings.
            DataTable groups = DatabaseHelper.Instance.ExecuteDataTable("select 机构ID, 名称, 编码 from FLOW_GROUPS where 类型 = 1 order by INDEXORDER, 机构ID", out errMsg);
            DataRow top = groups == null ? null : groups.Rows.Cast<DataRow>().FirstOrDefault(r => DBTool.ToString(r["机构ID"]) == departID);
            // A null table from a failed query and an unknown departID both end here with EX21001,
            // and the query's own errMsg is replaced.
            if (top == null)
            {
                statusCode = "EX21001";
                errMsg = "没有这个机构";
                return null;
            }
            return DepartNode(top, groups);
        }

        private static TreeNodeSerializable DepartNode(DataRow group, DataTable groups)
        {
            string code = DBTool.ToString(group["编码"]);
            TreeNodeSerializable node = new TreeNodeSerializable();
            node.Text = DBTool.ToString(group["名称"]);
            node.Value = DBTool.ToString(group["机构ID"]);
            // A row is a direct child when its code is this code plus '-' and the rest holds no
            // further '-'. Under code 01, the unit 01-03 is taken, while 01-03-02 is left for the
            // node of 01-03. The recursion stops at units with no such rows, which get an empty
            // array.
            node.ChildNodes = groups.Rows.Cast<DataRow>().Where(r => { string c = DBTool.ToString(r["编码"]); return c.StartsWith(code + "-") && !c.Substring(code.Length + 1).Contains("-"); })
                .Select(r => DepartNode(r, groups)).ToArray();
            return node;
        }

        /// <summary>The start flow's hand-over tree (StartFlowManage.MakeStartHandOverTree).</summary>
        public TreeNodeSerializable GetStartHandoverTree(string userID, CaseInfo caseinfo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "";
            // Both out values are set empty before the call and are not changed after it.
            return new StartFlowManage().MakeStartHandOverTree(userID, caseinfo);
        }

        /// <summary>The survey of the case, or the project's open one (its latest, whose flow is not finished).</summary>
        public List<ProjectSurvey> GetLatestPrjSurveyInfo(string caseNO, string projectID, out string statusCode, out string errMsg)
        {
            int total;
            // With no caseNO the query is narrowed to cases still 办理中 and only the highest ID is
            // kept, giving the open survey. With a caseNO no status filter applies, and every
            // match is returned, highest ID first.
            List<ProjectSurvey> list = ProjectTables.Rows<ProjectSurvey>(ProjectTables.Records(SurveyTable, "SURVEYTIME", projectID, caseNO, "", "", string.IsNullOrWhiteSpace(caseNO) ? "办理中" : "", null,
                new List<DbParam>(), 0, 0, "", "", out total, out statusCode, out errMsg)).OrderByDescending(s => s.ID).Take(string.IsNullOrWhiteSpace(caseNO) ? 1 : int.MaxValue).ToList();
            // EX21001 is set only when the list is empty and no code was set by the query, so a
            // query error keeps its own code and message.
            if (list.Count == 0 && statusCode == "")
            {
                statusCode = "EX21001";
                errMsg = "暂无开工调查信息";
            }
            return list;
        }

        private static List<StartProjectInfo> StartProjects(DataTable dt)
        {
            return dt == null ? new List<StartProjectInfo>() : dt.Rows.Cast<DataRow>().Select(ProjectTables.StartProject).ToList();
        }

        /// <summary>The projects to start where the user builds, with their latest survey.</summary>
        public List<StartProjectInfo> GetAllSecondProject(string userID, string taskName, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Projects in state 待开工 whose 施工 crew includes the user; SurveyTable names the module
            // whose records ModuleProjects works with.
            return StartProjects(ProjectTables.ModuleProjects(SurveyTable, ProjectTables.Crew("施工"), new[] { "待开工" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>The projects under construction where the user builds, with their latest survey (the started ones).</summary>
        public List<StartProjectInfo> GetAllSecondStartProject(string userID, string taskName, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same as GetAllSecondProject but for state 在建.
            return StartProjects(ProjectTables.ModuleProjects(SurveyTable, ProjectTables.Crew("施工"), new[] { "在建" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>The projects under construction where the user builds, with their latest registration (registered, quality checked, by whom).</summary>
        public List<StartProjectInfo> GetAllSecondProjectRegister(string userID, string taskName, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // The page of projects comes from the registration module; the registration fields are
            // filled in afterwards, one project at a time.
            DataTable dt = ProjectTables.ModuleProjects(RegisterTable, ProjectTables.Crew("施工"), new[] { "在建" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
            List<StartProjectInfo> list = StartProjects(dt);
            string err;
            foreach (StartProjectInfo info in list)
            {
                // One extra query per listed project takes its registration with the highest ID. A
                // page of n projects therefore costs n more queries.
                DataTable reg = DatabaseHelper.Instance.ExecuteDataTable("select top 1 * from " + RegisterTable + " where PROJECTID = @projectID order by ID desc", out err, new DbParam("projectID", info.ProjectID));
                // A project with no registration, or whose query failed, keeps its registration
                // fields unset and stays in the list.
                if (reg == null || reg.Rows.Count == 0)
                    continue;
                ProjectRegister r = ProjectTables.Row<ProjectRegister>(reg.Rows[0]);
                info.IsRegistered = r.IsRegistered;
                info.RegisterFile = r.RegisterFile;
                info.IsQualified = r.IsQualified;
                info.QualifiedFile = r.QualifiedFile;
                info.Mark = r.Mark;
                info.OperateMan = r.OperateMan;
                info.OperateManID = r.OperateManID;
                info.OperateTime = r.OperateTime;
            }
            return list;
        }

        /// <summary>The case's steps at hand (FLOWDOINGCASE): step, activity, flow, undertaker, whether the flow is over (its project's case row).</summary>
        public List<StartCaseInfo> GetStartCaseInfo(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            // The left join keeps steps whose case has no row in the project case table; rows come
            // in ID0 order, and a null caseNo is sent as an empty string.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(@"select d.ID0, d.案件编号, d.活动ID, d.活动名称, d.流程ID, d.流程名称, d.承办人ID, d.承办人, d.移交方向, d.承办意见, f.FINISHFLAG
                from FLOWDOINGCASE d left join CIV_RENTELIN_PROJECT_CASEFLOW f on f.CASENO = d.案件编号 where d.案件编号 = @caseNo order by d.ID0", out errMsg, new DbParam("caseNo", caseNo ?? ""));
            List<StartCaseInfo> list = new List<StartCaseInfo>();
            foreach (DataRow r in (dt ?? new DataTable()).Rows)
            {
                StartCaseInfo info = new StartCaseInfo();
                info.CaseID = DBTool.ToString(r["ID0"]);
                // stepID repeats the step's ID0, the same value as CaseID.
                info.stepID = info.CaseID;
                info.CaseNO = DBTool.ToString(r["案件编号"]);
                info.activeID = DBTool.ToString(r["活动ID"]);
                info.activeName = DBTool.ToString(r["活动名称"]);
                info.flowID = DBTool.ToString(r["流程ID"]);
                info.flowName = DBTool.ToString(r["流程名称"]);
                info.userID = DBTool.ToString(r["承办人ID"]);
                info.userTrueName = DBTool.ToString(r["承办人"]);
                info.opinion = DBTool.ToString(r["承办意见"]);
                info.IsOver = DBTool.ToInt(r["FINISHFLAG"]);
                list.Add(info);
            }
            // An empty list gets EX21001 even when the query itself failed, and the query's errMsg
            // is replaced.
            if (list.Count == 0)
            {
                statusCode = "EX21001";
                errMsg = "没有在办的开工案卷";
            }
            return list;
        }

        public int InsertPrjSurvey(string userID, ProjectSurvey pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.InsertRecord(SurveyTable, userID, pb, out statusCode, out errMsg);
        }

        /// <summary>The survey's flow (开工报告) started: its case number, "" when not.</summary>
        public string CreatePrjSurveyFlow(string userID, ProjectSurvey pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.StartFlow(Flow, "发起开工报告", userID, pb.NextUserID, SurveyTable, pb.ID, pb.ProjectID, pb.FlowMessages, out statusCode, out errMsg);
        }

        public int UpdatePrjSurvey(string userID, ProjectSurvey pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.UpdateRecord(SurveyTable, pb, pb.ID, pb.CaseNO, out statusCode, out errMsg);
        }

        /// <summary>The surveyors' entries of the survey case's project.</summary>
        public List<ProjectSurveyDetail> GetProjectSurveyDetailsByID(string caseNO, out string statusCode, out string errMsg)
        {
            statusCode = "";
            // Details are tied to the case only through its project: the subquery finds the
            // PROJECTID of the survey rows with this case number, and every detail row of that
            // project is returned in ID order.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from " + SurveyDetailTable + " where PROJECTID in (select PROJECTID from " + SurveyTable + " where CASENO = @caseNo) order by ID",
                out errMsg, new DbParam("caseNo", caseNO ?? ""));
            // A null table or an error message gives EX21002, but the table is still passed to
            // ProjectTables.Rows, so callers must check statusCode rather than the list alone.
            if (dt == null || !string.IsNullOrEmpty(errMsg))
                statusCode = "EX21002";
            return ProjectTables.Rows<ProjectSurveyDetail>(dt);
        }

        /// <summary>The feedbacks (in use) of the project's flows by the values given, in their time's order.</summary>
        public List<ProjectFeedBackInfo> GetProjectMobileFeedbacks(string projectID, string caseNO, string feedbackUserID, string flowName, string activeName, out string statusCode, out string errMsg)
        {
            statusCode = "";
            List<DbParam> ps = new List<DbParam>();
            string sql = "select * from " + FeedbackTable + " where EXIST = 1";
            // Each pair is a column and a value, and blank values add no condition. Column names
            // come only from this fixed list, and the values go in as parameters named after the
            // column. For example, projectID P1 and flowName 送气 give "where EXIST = 1 and
            // PROJECTID = @PROJECTID and FLOWNAME = @FLOWNAME".
            foreach (var f in new[] { new[] { "PROJECTID", projectID }, new[] { "CASENO", caseNO }, new[] { "USERID", feedbackUserID }, new[] { "FLOWNAME", flowName }, new[] { "STEPNAME", activeName } })
            {
                if (string.IsNullOrWhiteSpace(f[1]))
                    continue;
                sql += " and " + f[0] + " = @" + f[0];
                ps.Add(new DbParam(f[0], f[1]));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by FEEDBACKTIME", out errMsg, ps);
            if (dt == null || !string.IsNullOrEmpty(errMsg))
                statusCode = "EX21002";
            return ProjectTables.Rows<ProjectFeedBackInfo>(dt);
        }

        /// <summary>The undertakers of an activity (its roles' default undertakers, else their users), with their number and phone.</summary>
        public List<UndertakeManInfo> GetUndertakeManInfoByActiveID(string activeID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<UndertakeManInfo> list = new List<UndertakeManInfo>();
            int active;
            // The activity ID must parse as an integer; otherwise EX21001 and an empty list are
            // returned before the workflow is asked.
            if (!int.TryParse(activeID, out active))
            {
                statusCode = "EX21001";
                errMsg = "环节ID不正确";
                return list;
            }
            // Distinct drops repeated IDs, so a user named by several roles appears once; a null
            // result from GetDefaultUndertakeman gives an empty list.
            foreach (string id in (CityWorkFlow.Module.WorkFlowSupport.GetDefaultUndertakeman(active) ?? new List<string>()).Distinct())
            {
                // One query per user. IDs with no FLOW_USERS row are skipped, and errMsg is
                // overwritten by each query, so it reflects the last one.
                DataTable u = DatabaseHelper.Instance.ExecuteDataTable("select 用户ID, 名称, 工号, PHONE from FLOW_USERS where 用户ID = @id", out errMsg, new DbParam("id", DBTool.ToInt(id)));
                if (u != null && u.Rows.Count > 0)
                    list.Add(new UndertakeManInfo { ID = DBTool.ToInt(u.Rows[0]["用户ID"]), UserID = DBTool.ToString(u.Rows[0]["用户ID"]), UserName = DBTool.ToString(u.Rows[0]["名称"]), UserNO = DBTool.ToString(u.Rows[0]["工号"]), Phone = DBTool.ToString(u.Rows[0]["PHONE"]) });
            }
            return list;
        }

        /// <summary>The project's start, stop, delay and restart cases with their flows' latest steps.</summary>
        public List<ReportQueryModel> GetProjectReportDetails(string projectID, string changeType, out string statusCode, out string errMsg)
        {
            // Each entry is "table|person column|time column" and tells CaseDetails which columns
            // give the operator and the time for that kind of case. The survey uses STARTMAN and
            // SURVEYTIME, where the stop, delay and restart tables use OPERATEMAN and OPERATETIME.
            return ProjectTables.CaseDetails(new[] { SurveyTable + "|STARTMAN|SURVEYTIME", "CIV_RENTELIN_PROJECT_STOP|OPERATEMAN|OPERATETIME", "CIV_RENTELIN_PROJECT_DELAY|OPERATEMAN|OPERATETIME",
                "CIV_RENTELIN_PROJECT_RESTART|OPERATEMAN|OPERATETIME" }, projectID, changeType, out statusCode, out errMsg);
        }

        /// <summary>The project's progress records, the latest first.</summary>
        public List<ProjectProgress> GetLatestPrjProgressInfo(string projectID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            // Rows come highest ID first; a null projectID is sent as an empty string.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from " + ProgressTable + " where PROJECTID = @projectID order by ID desc", out errMsg, new DbParam("projectID", projectID ?? ""));
            if (dt == null || !string.IsNullOrEmpty(errMsg))
                statusCode = "EX21002";
            return ProjectTables.Rows<ProjectProgress>(dt);
        }

        public int InsertPrjProgress(string userID, ProjectProgress pb, out string errMsg)
        {
            // The status code from InsertRecord is dropped; callers see only errMsg and the
            // returned value.
            string statusCode;
            return ProjectTables.InsertRecord(ProgressTable, userID, pb, out statusCode, out errMsg);
        }

        /// <summary>The project's registrations, by page.</summary>
        public List<ProjectRegister> GetLatestPrjRegisterInfo(string projectID, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // The base query selects the project's registrations, with the project ID as a
            // parameter; paging and sorting are left to ProjectTables.Page.
            return ProjectTables.Rows<ProjectRegister>(ProjectTables.Page("select * from " + RegisterTable + " where PROJECTID = @projectID", new List<DbParam> { new DbParam("projectID", projectID ?? "") },
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        public int InsertPrjRegister(string userID, ProjectRegister pb, out string errMsg)
        {
            // As with progress, the status code is dropped and only errMsg reaches the caller.
            string statusCode;
            return ProjectTables.InsertRecord(RegisterTable, userID, pb, out statusCode, out errMsg);
        }
    }
}
