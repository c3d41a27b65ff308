/*
 * Two design change flows share one table and are told apart by TASKTYPE, which holds ConsFlow or
 * CustomerFlow. A change is first written by Save, which inserts a new row or updates one by ID.
 * Saved reads the draft back until it has a case number. Start then passes the saved ID to
 * ProjectTables.StartFlow, and later flow steps write through Step by ID or case number. The list
 * methods build WHERE fragments and parameters for ProjectTables.ModuleProjects or Page, while the
 * option lookups query the flow user and group tables directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>
    /// 设计变更: a project's design changes (CIV_RENTELIN_PROJECT_CONSTRUCTION_DESIGNCHANGE, whose flow's 市场发展处确认
    /// and 设计院确认 steps go to the people it names: StartFlowManage.GetSGBGUsers), launched by its construction
    /// unit (施工设计变更) or for its customer (客户设计变更, TaskType), saved, sent on in their flow and confirmed by
    /// the supervision, the construction management, the market development office and the design institute.
    /// </summary>
    public class DesignChangeOper
    {
        /// <summary>
        /// Each flow name is both the TASKTYPE value stored on a row and the flow name given to
        /// StartFlow, so renaming one would separate existing rows from new ones.
        /// </summary>
        internal const string Table = "CIV_RENTELIN_PROJECT_CONSTRUCTION_DESIGNCHANGE", ConsFlow = "施工设计变更", CustomerFlow = "客户设计变更";

        /// <summary>
        /// A null table gives an empty list, not null, so callers can always iterate the result;
        /// each row is mapped by ProjectTables.CaseProject.
        /// </summary>
        private static List<ProjectCaseInfo> Projects(DataTable dt)
        {
            return dt == null ? new List<ProjectCaseInfo>() : dt.Rows.Cast<DataRow>().Select(ProjectTables.CaseProject).ToList();
        }

        /// <summary>The projects of the user's crews that have had design changes (JL: those whose supervisor's name is like it).</summary>
        public List<ProjectCaseInfo> GetEverDesignChangedProjects(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string jl, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Only projects with at least one design change whose CASENO is filled count, meaning
            // its flow has been started; saved drafts that were never sent do not qualify.
            string crew = ProjectTables.Crew("") + " and MAIN.ID in (select PROJECTID from " + Table + " where CASENO is not null and CASENO <> '')";
            // This subquery is appended to the first rather than replacing it, so a project must
            // pass both: it has a sent change and a 监理单位 crew member whose name matches.
            if (!string.IsNullOrWhiteSpace(jl))
                crew += " and MAIN.ID in (select c.PROJECTID from CIV_RENTELIN_PROJECT_CREW c join FLOW_USERS u on u.用户ID = c.USERID where c.UNIT = '监理单位' and u.名称 like @jl)";
            // The jl parameter is bound on every call and wrapped in %, so jl = "Li" becomes
            // "%Li%" and matches any supervisor name containing Li.
            return Projects(ProjectTables.ModuleProjects(Table, crew, null, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo, pageSize, pageIndex, sortFields, direction,
                out totalNum, out statusCode, out errMsg, new DbParam("jl", "%" + (jl ?? "") + "%")));
        }

        /// <summary>The projects under construction where the user builds, for a design change to launch.</summary>
        public List<ProjectCaseInfo> GetUserContactDesignChangeProjects(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Only crews from ProjectTables.Crew("施工") are kept, and 在建 is the only project state
            // allowed; ModuleProjects adds paging and the shared filters.
            return Projects(ProjectTables.ModuleProjects(Table, ProjectTables.Crew("施工"), new[] { "在建" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>The projects under construction of the crews of the users of the user's top unit (CaseManageOper.GetUserTopDeptCode), for the customer's design changes.</summary>
        public List<ProjectCaseInfo> GetLoginUserTopDeptContactDesignChangeProjects(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // The top unit code is used as a prefix: with code 0012 the pattern 0012% covers that
            // unit and every unit whose code starts with it.
            string top = new CaseManageOper().GetUserTopDeptCode(userID);
            // This crew test does not use ProjectTables.Crew, so a crew member of any unit type
            // within the user's branch qualifies the project.
            string crew = @"MAIN.ID in (select c.PROJECTID from CIV_RENTELIN_PROJECT_CREW c join FLOW_USER_ROLE r on r.用户ID = c.USERID join FLOW_GROUPS g on g.机构ID = r.机构ID where g.编码 like @top)";
            return Projects(ProjectTables.ModuleProjects(Table, crew, new[] { "在建" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg, new DbParam("top", string.IsNullOrEmpty(top) ? "" : top + "%")));
        }

        /// <summary>
        /// This reader is shared by the single-change lookups. The where text is spliced in
        /// unchanged, so callers pass only fixed SQL with parameter placeholders.
        /// </summary>
        private static List<ProjectDesignChange> Changes(string where, List<DbParam> ps)
        {
            string err;
            // Left joins keep drafts that have no case, and their FinishFlag and ActiveName then
            // come back null. Newest IDs come first, which is what the Take(1) in Saved relies on.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(@"select R.*, MAIN.PROJECTNAME as ProjectName, MAIN.PROJECTADDR as ProjectAddr, MAIN.EASCODE as EasCode, F.FINISHFLAG as FinishFlag,
                (select top 1 活动名称 from FLOWDOINGCASE where 案件编号 = R.CASENO) as ActiveName from " + Table + @" R left join CIV_RENTELIN_PROJECT_MAIN MAIN on MAIN.ID = R.PROJECTID
                left join CIV_RENTELIN_PROJECT_CASEFLOW F on F.CASENO = R.CASENO where " + where + " order by R.ID desc", out err, ps);
            return ProjectTables.Rows<ProjectDesignChange>(dt);
        }

        /// <summary>A design change of the kind: of the case, else the one of the project that the user saved and has not sent.</summary>
        private static List<ProjectDesignChange> Saved(string taskType, string userID, string projectID, string caseNO, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // With a case number the kind is not filtered, and every row of that case is returned.
            // Without one, only the newest unsent row in use for this launcher, project and kind
            // is returned.
            List<ProjectDesignChange> list = !string.IsNullOrWhiteSpace(caseNO)
                ? Changes("R.CASENO = @caseNo", new List<DbParam> { new DbParam("caseNo", caseNO) })
                : Changes("R.PROJECTID = @projectID and R.LAUNCHMANID = @userID and R.TASKTYPE = @type and (R.CASENO is null or R.CASENO = '') and R.EXIST = 1",
                    new List<DbParam> { new DbParam("projectID", projectID ?? ""), new DbParam("userID", userID ?? ""), new DbParam("type", taskType) }).Take(1).ToList();
            // An empty result is reported as EX21001, but the empty list is still returned, so
            // callers test Count rather than null.
            if (list.Count == 0)
            {
                statusCode = "EX21001";
                errMsg = "暂无设计变更信息";
            }
            return list;
        }

        /// <summary>A design change of the kind saved: a new one (in use, now) or the one of its ID; its ID, 0 when it is not saved.</summary>
        private static int Save(string taskType, ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // Launcher and project are required before any write. A missing one returns 0, the
            // same value as a failed update, so the status code is what tells the cause.
            if (pdc == null || string.IsNullOrWhiteSpace(pdc.LaunchManID) || string.IsNullOrWhiteSpace(pdc.ProjectID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或工程为空";
                return 0;
            }
            // The kind always comes from the public method that was called, so whatever TaskType
            // the caller sent is overwritten before the write.
            pdc.TaskType = taskType;
            // A positive ID means an existing row, which is updated in place. The same ID is
            // returned only when UpdateRecord reports more than zero rows; otherwise the result is
            // 0.
            if (pdc.ID > 0)
                return ProjectTables.UpdateRecord(Table, pdc, pdc.ID, "", out statusCode, out errMsg) > 0 ? pdc.ID : 0;
            // Exist and LaunchTime are set only on insert; an update writes whatever pdc carries
            // for them.
            pdc.Exist = 1;
            pdc.LaunchTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The value InsertRecord returns is passed straight back as the new row's ID.
            return ProjectTables.InsertRecord(Table, pdc.LaunchManID, pdc, out statusCode, out errMsg);
        }

        /// <summary>The design change's flow started, to NextUsers: 1, or -1 with the reason.</summary>
        private static int Start(string flow, ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            // Start never saves anything, so the order is Save first, then Start with the returned
            // ID set on pdc.ID.
            if (pdc == null || pdc.ID < 1)
            {
                statusCode = "EX21001";
                errMsg = "设计变更未保存";
                return -1;
            }
            // The first step is named 发起 followed by the flow name, for example 发起施工设计变更.
            // StartFlow receives the table and row ID, the project ID converted by DBTool.ToInt,
            // the launcher, NextUsers and Messages.
            string caseNo = ProjectTables.StartFlow(flow, "发起" + flow, pdc.LaunchManID, pdc.NextUsers, Table, pdc.ID, DBTool.ToInt(pdc.ProjectID), pdc.Messages, out statusCode, out errMsg);
            // Success is judged only by whether a case number came back; statusCode and errMsg are
            // whatever StartFlow set.
            return string.IsNullOrEmpty(caseNo) ? -1 : 1;
        }

        /// <summary>What a step of the flow fills in written to the design change (by its ID, else its case): 1, or -1.</summary>
        private static int Step(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            // All flow steps share this one write, so which columns a step changes depends only on
            // what the caller filled in pdc.
            return ProjectTables.UpdateRecord(Table, pdc, pdc == null ? 0 : pdc.ID, pdc == null ? "" : pdc.CaseNO, out statusCode, out errMsg);
        }

        /// <summary>
        /// The public methods below only bind a flow name to Save, Saved, Start or Step; the
        /// opinion and confirmation methods differ by name alone.
        /// </summary>
        public int UpdateConstructionDesignChangeInfo(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            return Save(ConsFlow, pdc, out statusCode, out errMsg);
        }

        public List<ProjectDesignChange> GetConsDesignChangeInfo(string userID, string projectID, string caseNO, out string statusCode, out string errMsg)
        {
            return Saved(ConsFlow, userID, projectID, caseNO, out statusCode, out errMsg);
        }

        public int StartConstructionDesignChangeFlow(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            return Start(ConsFlow, pdc, out statusCode, out errMsg);
        }

        /// <summary>
        /// The supervision, second confirmation, market development and construction department
        /// steps all reach the same Step write with no extra checks in this class.
        /// </summary>
        public int UpdateSupervisionOpinionInfo(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            return Step(pdc, out statusCode, out errMsg);
        }

        public int UpdateTwiceSureInfo(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            return Step(pdc, out statusCode, out errMsg);
        }

        public int UpdateMarketDevelopmentInfos(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            return Step(pdc, out statusCode, out errMsg);
        }

        public int UpdateConsDeptSureInfos(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            return Step(pdc, out statusCode, out errMsg);
        }

        /// <summary>
        /// The customer kind mirrors the construction one; only the stored TASKTYPE and the flow
        /// name differ.
        /// </summary>
        public List<ProjectDesignChange> GetCustomerDesignChangeInfo(string userID, string projectID, string caseNO, out string statusCode, out string errMsg)
        {
            return Saved(CustomerFlow, userID, projectID, caseNO, out statusCode, out errMsg);
        }

        public int UpdateCustomerDesignChangeInfo(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            return Save(CustomerFlow, pdc, out statusCode, out errMsg);
        }

        public int StartCustomerDesignChangeInfo(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            return Start(CustomerFlow, pdc, out statusCode, out errMsg);
        }

        public int UpdateCustomerDesignDeptInfo(ProjectDesignChange pdc, out string statusCode, out string errMsg)
        {
            return Step(pdc, out statusCode, out errMsg);
        }

        /// <summary>The design changes of the kind that the user launched (of the project, when given), by page.</summary>
        private static List<ProjectDesignChange> Tasks(string taskType, string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string dateFrom, string dateTo, string projectID, out int totalNum, out string statusCode, out string errMsg)
        {
            // userID and type are always bound. Each optional filter below adds its SQL text and
            // its parameter together, which keeps the two in step.
            List<DbParam> ps = new List<DbParam> { new DbParam("userID", userID ?? ""), new DbParam("type", taskType) };
            // This is the same select as Changes, limited to rows in use that the user launched.
            // Drafts without a case are included, showing null FinishFlag and ActiveName.
            string sql = @"select R.*, MAIN.PROJECTNAME as ProjectName, MAIN.PROJECTADDR as ProjectAddr, MAIN.EASCODE as EasCode, F.FINISHFLAG as FinishFlag,
                (select top 1 活动名称 from FLOWDOINGCASE where 案件编号 = R.CASENO) as ActiveName from " + Table + @" R left join CIV_RENTELIN_PROJECT_MAIN MAIN on MAIN.ID = R.PROJECTID
                left join CIV_RENTELIN_PROJECT_CASEFLOW F on F.CASENO = R.CASENO where R.LAUNCHMANID = @userID and R.TASKTYPE = @type and R.EXIST = 1";
            if (!string.IsNullOrWhiteSpace(projectID)) { sql += " and R.PROJECTID = @projectID"; ps.Add(new DbParam("projectID", projectID)); }
            // The project name is a substring match, while EASCODE must match exactly.
            if (!string.IsNullOrWhiteSpace(projectName)) { sql += " and MAIN.PROJECTNAME like @projectName"; ps.Add(new DbParam("projectName", "%" + projectName + "%")); }
            if (!string.IsNullOrWhiteSpace(easCode)) { sql += " and MAIN.EASCODE = @easCode"; ps.Add(new DbParam("easCode", easCode)); }
            // Both date bounds are inclusive and compare R.LAUNCHTIME with the text exactly as
            // passed.
            if (!string.IsNullOrWhiteSpace(dateFrom)) { sql += " and R.LAUNCHTIME >= @dateFrom"; ps.Add(new DbParam("dateFrom", dateFrom)); }
            if (!string.IsNullOrWhiteSpace(dateTo)) { sql += " and R.LAUNCHTIME <= @dateTo"; ps.Add(new DbParam("dateTo", dateTo)); }
            // Page applies the sort and the page window and sets totalNum; the rows are then
            // mapped by ProjectTables.Rows.
            return ProjectTables.Rows<ProjectDesignChange>(ProjectTables.Page(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>
        /// The construction list shares Tasks with the customer list. A projectID narrows it to one
        /// project; without one, all of the user's construction changes in use come back.
        /// </summary>
        public List<ProjectDesignChange> GetConsDesignChangeTaskList(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, string projectID, out int totalNum, out string statusCode, out string errMsg)
        {
            return Tasks(ConsFlow, userID, projectName, easCode, pageSize, pageIndex, sortFields, direction, dateFrom, dateTo, projectID, out totalNum, out statusCode, out errMsg);
        }

        public List<ProjectDesignChange> GetCustomerDesignChangeTasks(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, string projectID, out int totalNum, out string statusCode, out string errMsg)
        {
            return Tasks(CustomerFlow, userID, projectName, easCode, pageSize, pageIndex, sortFields, direction, dateFrom, dateTo, projectID, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>The units (FLOW_GROUPS of type 1) whose name holds deptName; with a project, those among its units (CIV_RENTELIN_PROJECT_DEPART).</summary>
        public List<Option> GetDeptsLikeSomeProperty(string projectID, string deptName)
        {
            string err;
            // The name is wrapped in %, so deptName "Water" matches any type 1 group whose name
            // contains Water.
            List<DbParam> ps = new List<DbParam> { new DbParam("name", "%" + (deptName ?? "") + "%") };
            string sql = "select 机构ID, 名称 from FLOW_GROUPS where 类型 = 1 and 名称 like @name";
            if (!string.IsNullOrWhiteSpace(projectID))
            {
                // Only units linked to the project and still in use (EXIST = 1) are kept.
                sql += " and 机构ID in (select GROUPID from CIV_RENTELIN_PROJECT_DEPART where PROJECTID = @projectID and EXIST = 1)";
                ps.Add(new DbParam("projectID", projectID));
            }
            // Rows are sorted by INDEXORDER, with 机构ID breaking ties, so units with the same order
            // still come out in a fixed sequence.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by INDEXORDER, 机构ID", out err, ps);
            // Each row becomes an Option with 名称 as text and 机构ID as value; a null table gives an
            // empty list.
            return dt == null ? new List<Option>() : dt.Rows.Cast<DataRow>().Select(r => new Option { text = DBTool.ToString(r["名称"]), value = DBTool.ToString(r["机构ID"]) }).ToList();
        }

        /// <summary>The users of the unit (FLOW_USER_ROLE) who also hold the post named role (a group of type 2; none: all of them).</summary>
        public List<Option> GetDeptsEmployeeWanted(string groupID, string role)
        {
            string err;
            // groupID goes through DBTool.ToInt, so a non-numeric ID is converted the way DBTool
            // decides rather than rejected here.
            List<DbParam> ps = new List<DbParam> { new DbParam("group", DBTool.ToInt(groupID)) };
            string sql = "select u.用户ID, u.名称 from FLOW_USERS u join FLOW_USER_ROLE r on r.用户ID = u.用户ID where r.机构ID = @group";
            if (!string.IsNullOrWhiteSpace(role))
            {
                // The post is a separate type 2 group that the user also belongs to, and its name
                // must match exactly, unlike the unit search.
                sql += " and u.用户ID in (select pr.用户ID from FLOW_USER_ROLE pr join FLOW_GROUPS pg on pg.机构ID = pr.机构ID where pg.类型 = 2 and pg.名称 = @role)";
                ps.Add(new DbParam("role", role));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by u.INDEXORDER, u.用户ID", out err, ps);
            return dt == null ? new List<Option>() : dt.Rows.Cast<DataRow>().Select(r => new Option { text = DBTool.ToString(r["名称"]), value = DBTool.ToString(r["用户ID"]) }).ToList();
        }

        /// <summary>The project's design change cases with their flows' latest steps (flow names in changeType, 全部: all).</summary>
        public List<DesignChangeFixQueryModel> GetProjectDesignChangeItems(string projectID, string changeType, out string statusCode, out string errMsg)
        {
            // Each entry joins the table, its launcher column and its launch time column with |
            // for CaseDetails. TaskType is a copy of QueryType.
            return ProjectTables.CaseDetails(new[] { Table + "|LAUNCHMAN|LAUNCHTIME" }, projectID, changeType, out statusCode, out errMsg).Select(r => new DesignChangeFixQueryModel
            {
                ProjectID = r.ProjectID, LaunchMan = r.LaunchMan, LaunchTime = r.LaunchTime, ActiveName = r.ActiveName, DoingMan = r.DoingMan, EndFinishTime = r.EndFinishTime,
                CaseNO = r.CaseNO, QueryType = r.QueryType, TaskType = r.QueryType, TaskState = string.IsNullOrEmpty(r.EndFinishTime) || !string.IsNullOrEmpty(r.DoingMan) ? "办理中" : "办理完成"
            }).ToList();
        }

        /// <summary>The user's top unit (the unit of the first part of their unit's code): its 机构ID, 名称 and 编码.</summary>
        public Dictionary<string, string> GetUserTopDeptInfos(string userID)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            // The top unit code is reused from CaseManageOper and looked up as an exact code here,
            // not as a prefix.
            string code = new CaseManageOper().GetUserTopDeptCode(userID);
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 机构ID, 名称, 编码 from FLOW_GROUPS where 编码 = @code", out err, new DbParam("code", code ?? ""));
            // With no match the dictionary stays empty. Otherwise only the first row is copied,
            // keyed by the column names 机构ID, 名称 and 编码.
            if (dt != null && dt.Rows.Count > 0)
                foreach (DataColumn c in dt.Columns)
                    info[c.ColumnName] = DBTool.ToString(dt.Rows[0][c]);
            return info;
        }
    }
}
