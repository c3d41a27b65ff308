using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>
    /// 测绘任务: a project's mapping tasks (CIV_RENTELIN_PROJECT_MAPPING_INFO, flow 测绘任务, whose 指定单位 and 测绘分派
    /// steps write the mapping unit and person: FlowManageOper) and its as-built data reviews (竣工资料测绘审核,
    /// CIV_RENTELIN_PROJECT_MAPPING_REVIEW, TASKSTATE 复核中 at 管网录入 and 复审合格 when finished: FlowManageOper),
    /// saved, sent on in their flows, listed, audited.
    /// </summary>
    public class MapingTaskOper
    {
        internal const string Table = "CIV_RENTELIN_PROJECT_MAPPING_INFO", ReviewTable = "CIV_RENTELIN_PROJECT_MAPPING_REVIEW", Flow = "测绘任务", ReviewFlow = "竣工资料测绘审核";

        private static List<ProjectCaseInfo> Projects(DataTable dt)
        {
            return dt == null ? new List<ProjectCaseInfo>() : dt.Rows.Cast<DataRow>().Select(ProjectTables.CaseProject).ToList();
        }

        /// <summary>A mapping case sent to its mapping (测绘分派): its tasks' state 测绘中.</summary>
        public static void changeMappingState(string caseNO)
        {
            string err;
            DatabaseHelper.Instance.ExecuteNonQuery("update " + Table + " set MAPPINGSTATE = '测绘中' where CASENO = @caseNo and EXIST = 1", out err, new DbParam("caseNo", caseNO ?? ""));
        }

        /// <summary>The projects of the user's crews that have had mapping tasks or as-built data reviews.</summary>
        public List<ProjectCaseInfo> GetEverMapingedCheckedProjects(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            string crew = ProjectTables.Crew("") + " and (MAIN.ID in (select PROJECTID from " + Table + " where CASENO <> '') or MAIN.ID in (select PROJECTID from " + ReviewTable + " where CASENO <> ''))";
            return Projects(ProjectTables.ModuleProjects(Table, crew, null, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo, pageSize, pageIndex, sortFields, direction,
                out totalNum, out statusCode, out errMsg));
        }

        /// <summary>The projects under construction where the user builds (their construction unit's), for a mapping task.</summary>
        public List<ProjectCaseInfo> GetCanMapingProjectsForLogin(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            return Projects(ProjectTables.ModuleProjects(Table, ProjectTables.Crew("施工"), new[] { "在建" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>A mapping task saved: a new one (in use, not invalid, now) or the one of its ID; its ID, 0 when it is not saved.</summary>
        public int UpdateOrSaveMapingTaskInfo(MapingTask mtk, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            if (mtk == null || string.IsNullOrWhiteSpace(mtk.LaunchManID) || string.IsNullOrWhiteSpace(mtk.ProjectID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或工程为空";
                return 0;
            }
            if (mtk.ID > 0)
                return ProjectTables.UpdateRecord(Table, mtk, mtk.ID, "", out statusCode, out errMsg) > 0 ? mtk.ID : 0;
            mtk.LaunchTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            mtk.IsInvalid = "否";
            int id = ProjectTables.InsertRecord(Table, mtk.LaunchManID, mtk, out statusCode, out errMsg);
            if (id > 0)
                DatabaseHelper.Instance.ExecuteNonQuery("update " + Table + " set EXIST = 1 where ID = @id", out errMsg, new DbParam("id", id));
            return id;
        }

        private static List<MapingTask> Tasks(string where, List<DbParam> ps)
        {
            string err;
            return ProjectTables.Rows<MapingTask>(DatabaseHelper.Instance.ExecuteDataTable("select R.*, MAIN.PROJECTNAME as ProjectName from " + Table + " R left join CIV_RENTELIN_PROJECT_MAIN MAIN on MAIN.ID = R.PROJECTID where "
                + where + " order by R.ID desc", out err, ps));
        }

        /// <summary>The mapping task of the case, else the one of the project the user saved and has not sent.</summary>
        public List<MapingTask> GetProjectMapingTaskInfo(string userID, string projectID, string caseNO, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<MapingTask> list = !string.IsNullOrWhiteSpace(caseNO)
                ? Tasks("R.CASENO = @caseNo", new List<DbParam> { new DbParam("caseNo", caseNO) })
                : Tasks("R.PROJECTID = @projectID and R.LAUNCHMANID = @userID and (R.CASENO is null or R.CASENO = '') and R.EXIST = 1",
                    new List<DbParam> { new DbParam("projectID", projectID ?? ""), new DbParam("userID", userID ?? "") }).Take(1).ToList();
            if (list.Count == 0)
            {
                statusCode = "EX21001";
                errMsg = "暂无测绘任务信息";
            }
            return list;
        }

        /// <summary>The saved mapping task's flow (测绘任务) started, to its PriveligeMan: 1, or -1 with the reason.</summary>
        public int StartMapingTask(MapingTask mTk, out string statusCode, out string errMsg)
        {
            if (mTk == null || mTk.ID < 1)
            {
                statusCode = "EX21001";
                errMsg = "测绘任务未保存";
                return -1;
            }
            string caseNo = ProjectTables.StartFlow(Flow, "发起测绘任务", mTk.LaunchManID, mTk.PriveligeMan, Table, mTk.ID, DBTool.ToInt(mTk.ProjectID), mTk.Messages, out statusCode, out errMsg);
            return string.IsNullOrEmpty(caseNo) ? -1 : 1;
        }

        /// <summary>The mapping tasks the user launched, by their code, kind, pressure, mapper, dates and project.</summary>
        public List<MapingTask> MapingTaskCreateByLogin(string userID, string taskCode, string taskType, string pressLevel, int pageSize, int pageIndex, string sortFields, string direction,
            string mapingMan, string dateFrom, string dateTo, string projectID, out int totalNum, out string statusCode, out string errMsg)
        {
            List<DbParam> ps = new List<DbParam> { new DbParam("userID", userID ?? "") };
            string sql = "select R.*, MAIN.PROJECTNAME as ProjectName from " + Table + " R left join CIV_RENTELIN_PROJECT_MAIN MAIN on MAIN.ID = R.PROJECTID where R.LAUNCHMANID = @userID and R.EXIST = 1";
            foreach (var f in new[] { new[] { "MAPPINGCODE", taskCode }, new[] { "MAPPINGTYPE", taskType }, new[] { "PRESSLEVEL", pressLevel }, new[] { "MAPPERSON", mapingMan }, new[] { "PROJECTID", projectID } })
            {
                if (string.IsNullOrWhiteSpace(f[1]))
                    continue;
                sql += " and R." + f[0] + " = @" + f[0];
                ps.Add(new DbParam(f[0], f[1]));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom)) { sql += " and R.LAUNCHTIME >= @dateFrom"; ps.Add(new DbParam("dateFrom", dateFrom)); }
            if (!string.IsNullOrWhiteSpace(dateTo)) { sql += " and R.LAUNCHTIME <= @dateTo"; ps.Add(new DbParam("dateTo", dateTo)); }
            return ProjectTables.Rows<MapingTask>(ProjectTables.Page(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>The feedbacks (in use) of the mapping case, of its step ID0 and step name when given, in their time's order.</summary>
        public List<ProjectFeedBackInfo> GetFeedBackListInfoAboutMapingTask(string caseNO, string ID0, string stepName, out string statusCode, out string errMsg)
        {
            statusCode = "";
            List<DbParam> ps = new List<DbParam> { new DbParam("caseNo", caseNO ?? "") };
            string sql = "select * from " + StartManageOper.FeedbackTable + " where EXIST = 1 and CASENO = @caseNo";
            if (!string.IsNullOrWhiteSpace(ID0)) { sql += " and ID0 = @id0"; ps.Add(new DbParam("id0", DBTool.ToInt(ID0))); }
            if (!string.IsNullOrWhiteSpace(stepName)) { sql += " and STEPNAME = @step"; ps.Add(new DbParam("step", stepName)); }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by FEEDBACKTIME", out errMsg, ps);
            if (dt == null || !string.IsNullOrEmpty(errMsg))
                statusCode = "EX21002";
            return ProjectTables.Rows<ProjectFeedBackInfo>(dt);
        }

        /// <summary>The mapping task (by its ID, else its case) made invalid (是) and taken out of use: 1, or -1 with the reason.</summary>
        public int InvalidateMapingTaskItems(MapingTask mtk, out string statusCode, out string errMsg)
        {
            statusCode = "";
            int n = DatabaseHelper.Instance.ExecuteNonQuery("update " + Table + " set ISINVALID = '是', EXIST = 0, UNMAPREASON = @reason where (ID = @id or (CASENO = @caseNo and CASENO <> '')) and EXIST = 1", out errMsg,
                new DbParam("reason", mtk == null ? "" : mtk.UnMapReason ?? ""), new DbParam("id", mtk == null ? 0 : mtk.ID), new DbParam("caseNo", mtk == null ? "" : mtk.CaseNO ?? ""));
            if (n < 1)
            {
                statusCode = "EX21000";
                errMsg = "没有这个测绘任务" + errMsg;
                return -1;
            }
            return 1;
        }

        /// <summary>The project's mapping and review cases with their flows' latest steps (of the flow named, none: both), each with the drawing's sender.</summary>
        public List<FixTaskQueryModel> GetMapingVsFinishCheckTask(string projectID, string flowName, out string statusCode, out string errMsg)
        {
            return ProjectTables.CaseDetails(new[] { Table + "|LAUNCHMAN|LAUNCHTIME", ReviewTable + "|LAUNCHMAN|LAUNCHTIME" }, projectID, string.IsNullOrWhiteSpace(flowName) ? "全部" : flowName,
                out statusCode, out errMsg).Select(r =>
                {
                    string err;
                    return new FixTaskQueryModel
                    {
                        ProjectID = r.ProjectID, LaunchMan = r.LaunchMan, LaunchTime = r.LaunchTime, ActiveName = r.ActiveName, DoingMan = r.DoingMan, EndFinishTime = r.EndFinishTime, CaseNO = r.CaseNO,
                        FlowName = r.QueryType, TaskState = string.IsNullOrEmpty(r.DoingMan) ? "办理完成" : "办理中",
                        DRAWINGSENDMAN = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select DRAWINGSENDMAN from " + ReviewTable + " where CASENO = @caseNo", out err, new DbParam("caseNo", r.CaseNO)))
                    };
                }).ToList();
        }

        /// <summary>
        /// The import of a mapping case's pipes into the GIS: no file of the tree says what it sends to the GIS server
        /// or where the mapped data is kept, so it answers 501.
        /// </summary>
        public List<string> mappingGis(string userID, string caseNO, out string status)
        {
            throw new System.ServiceModel.Web.WebFaultException(System.Net.HttpStatusCode.NotImplemented);
        }

        /// <summary>The projects (in use, built: 送气, 在建) of the crews of the users of the user's top unit.</summary>
        public List<ProjectCaseInfo> GetCanFinishChechMapingProjects(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            string top = new CaseManageOper().GetUserTopDeptCode(userID);
            string crew = "MAIN.ID in (select c.PROJECTID from CIV_RENTELIN_PROJECT_CREW c join FLOW_USER_ROLE r on r.用户ID = c.USERID join FLOW_GROUPS g on g.机构ID = r.机构ID where g.编码 like @top)";
            return Projects(ProjectTables.ModuleProjects(ReviewTable, crew, new[] { "在建", "送气" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg, new DbParam("top", string.IsNullOrEmpty(top) ? "" : top + "%")));
        }

        /// <summary>The projects of the user's crews that have no review yet.</summary>
        public List<ProjectCaseInfo> GetNotFinishMapingReviewProjects(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            string crew = ProjectTables.Crew("") + " and MAIN.ID not in (select PROJECTID from " + ReviewTable + " where EXIST = 1)";
            return Projects(ProjectTables.ModuleProjects(ReviewTable, crew, new[] { "在建", "送气" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        private static List<FinishCheckMapingReview> Reviews(string sql, List<DbParam> ps, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            return ProjectTables.Rows<FinishCheckMapingReview>(ProjectTables.Page("select R.*, MAIN.PROJECTNAME as ProjectName, MAIN.EASCODE as EasCode, MAIN.PROJECTSTATE as ProjectState from " + ReviewTable
                + " R left join CIV_RENTELIN_PROJECT_MAIN MAIN on MAIN.ID = R.PROJECTID where R.EXIST = 1" + sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        private static string Filters(List<DbParam> ps, string projectName, string code, string dateFrom, string dateTo, string projectID)
        {
            string sql = "";
            if (!string.IsNullOrWhiteSpace(projectName)) { sql += " and MAIN.PROJECTNAME like @projectName"; ps.Add(new DbParam("projectName", "%" + projectName + "%")); }
            if (!string.IsNullOrWhiteSpace(code)) { sql += " and R.TASKCODE = @code"; ps.Add(new DbParam("code", code)); }
            if (!string.IsNullOrWhiteSpace(dateFrom)) { sql += " and R.LAUNCHTIME >= @dateFrom"; ps.Add(new DbParam("dateFrom", dateFrom)); }
            if (!string.IsNullOrWhiteSpace(dateTo)) { sql += " and R.LAUNCHTIME <= @dateTo"; ps.Add(new DbParam("dateTo", dateTo)); }
            if (!string.IsNullOrWhiteSpace(projectID)) { sql += " and R.PROJECTID = @projectID"; ps.Add(new DbParam("projectID", projectID)); }
            return sql;
        }

        /// <summary>The user's reviews not yet sent (no case).</summary>
        public List<FinishCheckMapingReview> GetFinishMapingReviewTaskToGiven(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            List<DbParam> ps = new List<DbParam> { new DbParam("userID", userID ?? "") };
            string sql = " and R.LAUNCHMANID = @userID and (R.CASENO is null or R.CASENO = '')" + Filters(ps, projectName, "", dateFrom, dateTo, "");
            if (!string.IsNullOrWhiteSpace(easCode)) { sql += " and MAIN.EASCODE = @easCode"; ps.Add(new DbParam("easCode", easCode)); }
            return Reviews(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>The reviews the user launched (sent or not).</summary>
        public List<FinishCheckMapingReview> GetloaderLaunchFinishMapingTasks(string userID, string projectName, string taskCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, string projectID, out int totalNum, out string statusCode, out string errMsg)
        {
            List<DbParam> ps = new List<DbParam> { new DbParam("userID", userID ?? "") };
            return Reviews(" and R.LAUNCHMANID = @userID" + Filters(ps, projectName, taskCode, dateFrom, dateTo, projectID), ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>A review written as a new task (in use, 待下发, now) of its project: its ID, 0 when not; a task code held already is refused.</summary>
        public int ImportFinishMapingReviewTasksFromLibrary(FinishCheckMapingReview fcm, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            string err;
            if (fcm == null || string.IsNullOrWhiteSpace(fcm.ProjectID) || string.IsNullOrWhiteSpace(fcm.TaskCode) || string.IsNullOrWhiteSpace(fcm.LaunchManID))
            {
                statusCode = "EX21001";
                errMsg = "工程、任务号或发起人为空";
                return 0;
            }
            if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select count(*) from " + ReviewTable + " where TASKCODE = @code and EXIST = 1", out err, new DbParam("code", fcm.TaskCode))) > 0)
            {
                statusCode = "EX21003";
                errMsg = "任务号已存在";
                return 0;
            }
            fcm.EXIST = 1;
            fcm.TaskState = "待下发";
            fcm.LaunchTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return ProjectTables.InsertRecord(ReviewTable, fcm.LaunchManID, fcm, out statusCode, out errMsg);
        }

        /// <summary>A review task entered by hand: as an imported one.</summary>
        public int HumanInputFinishMapingTask(FinishCheckMapingReview fcm, out string statusCode, out string errMsg)
        {
            return ImportFinishMapingReviewTasksFromLibrary(fcm, out statusCode, out errMsg);
        }

        /// <summary>What is given of the review written (by its ID, else its case): 1, or -1 with the reason.</summary>
        public int UpdateFinishMapigReviewTaskInfo(FinishCheckMapingReview fcm, out string statusCode, out string errMsg)
        {
            return ProjectTables.UpdateRecord(ReviewTable, fcm, fcm == null ? 0 : fcm.ID, fcm == null ? "" : fcm.CaseNO, out statusCode, out errMsg);
        }

        public List<FinishCheckMapingReview> GetOneFinishCheckMapingReviewTask(string ID, string caseNO, out string statusCode, out string errMsg)
        {
            int total;
            List<DbParam> ps = new List<DbParam>();
            string sql = "";
            if (!string.IsNullOrWhiteSpace(ID)) { sql += " and R.ID = @id"; ps.Add(new DbParam("id", DBTool.ToInt(ID))); }
            if (!string.IsNullOrWhiteSpace(caseNO)) { sql += " and R.CASENO = @caseNo"; ps.Add(new DbParam("caseNo", caseNO)); }
            if (sql == "")
            {
                statusCode = "EX21001";
                errMsg = "没有指定任务";
                return new List<FinishCheckMapingReview>();
            }
            return Reviews(sql, ps, 0, 0, "", "", out total, out statusCode, out errMsg);
        }

        /// <summary>The review task sent (下发): its flow (竣工资料测绘审核) started to its receiver, now, 已下发: 1, or -1 with the reason.</summary>
        public int FinishMapingReviewSendInfo(FinishCheckMapingReview fcm, out string statusCode, out string errMsg)
        {
            if (fcm == null || fcm.ID < 1)
            {
                statusCode = "EX21001";
                errMsg = "任务未导入";
                return -1;
            }
            string caseNo = ProjectTables.StartFlow(ReviewFlow, "下发竣工资料测绘审核", fcm.LaunchManID, fcm.ReceiveManID, ReviewTable, fcm.ID, DBTool.ToInt(fcm.ProjectID), fcm.Messages, out statusCode, out errMsg);
            if (string.IsNullOrEmpty(caseNo))
                return -1;
            DatabaseHelper.Instance.ExecuteNonQuery("update " + ReviewTable + " set TASKSTATE = '已下发', DISPATCHTIME = @now where ID = @id", out errMsg, new DbParam("now", DateTime.Now), new DbParam("id", fcm.ID));
            return 1;
        }

        /// <summary>The review's entry and audit written (its audit opinion, 审核中 unless a state is given): 1, or -1 with the reason.</summary>
        public int FinishMapingTaskAudit(FinishCheckMapingReview fcm, out string statusCode, out string errMsg)
        {
            if (fcm != null && string.IsNullOrWhiteSpace(fcm.TaskState))
                fcm.TaskState = "审核中";
            return UpdateFinishMapigReviewTaskInfo(fcm, out statusCode, out errMsg);
        }

        /// <summary>The review's second check written (its review opinion, 复核中 unless a state is given): 1, or -1 with the reason.</summary>
        public int FinishMapingTaskReAudits(FinishCheckMapingReview fcm, out string statusCode, out string errMsg)
        {
            if (fcm != null && string.IsNullOrWhiteSpace(fcm.TaskState))
                fcm.TaskState = "复核中";
            return UpdateFinishMapigReviewTaskInfo(fcm, out statusCode, out errMsg);
        }
    }
}
