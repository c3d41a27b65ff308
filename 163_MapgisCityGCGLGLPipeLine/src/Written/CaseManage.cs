/*
 * Manages pipeline projects and their workflow cases: creating and numbering projects through a
 * shared PipeLineMgr, updating and reading a project's CIV_GLGD_PIPELINEPRO_MAIN row directly, and
 * listing boxes of cases. The box lists all go through Box, which appends each caller's conditions
 * to the Cases query and pages the rows with AcceptTime named as the default sort field; the
 * conditions decide which cases a box holds. Hand over, finish and hand back go straight to the
 * workflow module after a check of the step, and PipeLineMgr's results are carried into this
 * service's models by As.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Newtonsoft.Json;
using RalveNia.DAL.PRINOTO_Model.PipeLine;
using RalveNia.DAL.SoldeNex;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;
using WorkFlowSupport = CityWorkFlow.Module.WorkFlowSupport;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// The project and case manager the service calls, which no file holds: a project approved is 157's
    /// (224's PipeLineMgr: CIV_GLGD_PIPELINEPRO_MAIN with its case of the flow named after its type), its
    /// boxes PipeLineMgr's (the user's) and the projects' cases by their state, its case's steps the workflow's. What no part shows the table of answers 501
    /// (README.md, 163's row).
    /// </summary>
    public class CaseManage
    {
        internal static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);

        /// <summary>The same fields under another of the models' names.</summary>
        internal static T As<T>(object o) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(o));

        /// <summary>
        /// One PipeLineMgr, created once for the type and shared by every CaseManage instance and
        /// by the static members.
        /// </summary>
        static readonly PipeLineMgr Mgr = new PipeLineMgr();

        public int InsertPipeProjectApprovalInfo(ProjectApproval ppa, string userID, out string statusCode, out string errMsg)
        {
            // The service model is turned into PipeLineMgr's PipeProjectApproval by property name,
            // so a field named differently in the two models arrives at its default.
            return Mgr.InsertPipeProjectApprovalInfo(As<PipeProjectApproval>(ppa), userID, out statusCode, out errMsg);
        }

        /// <summary>The project's form as filled in again (its type, number and case stay).</summary>
        public int UpdatePipeProjectApprovalInfos(ProjectApproval ppa, out string statusCode, out string errMsg)
        {
            // A missing project or a ProjectID of 0 or less is refused with 3001 and -1 before any
            // SQL.
            if (ppa == null || ppa.ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:工程信息不明确";
                return -1;
            }
            // fields and values are parallel arrays: values[i] is written to fields[i], so a
            // column added to one must go at the same position in the other. PROJECTTYPE,
            // PROJECTNO and CASENO are not listed, so this update never changes them.
            string[] fields = { "PROJECTNAME", "PROJECTADDRESS", "PROJECTCLASS", "FUNDSOURCE", "PROJECTBUDGET", "FUNDDETAIL", "YEARPLAN",
                                "PROJECTMAN", "PLANSTARTTIME", "PLANENDTIME", "APPROVALTIME", "APPROVALMAN", "APPROVALMANID", "PROJECTSTATE", "PROJECTCONTENT" };
            object[] values = { ppa.ProjectName, ppa.ProjectAddr, ppa.ProjectClass, ppa.FundSource, ppa.ProjectBudget, ppa.FundDetail, ppa.YearPlan,
                                ppa.ProjectTakeMan, ppa.PlanStartTime, ppa.PlanEndTime, ppa.ApprovalTime, ppa.ApprovalMan, ppa.ApprovalManID, ppa.ProjectState, ppa.ProjectContent };
            List<DbParameter> ps = new List<DbParameter> { P("id", ppa.ProjectID) };
            // Each value is keyed by its column name, the same name the SET clause builds with
            // N(f), which keeps the pairing right as long as the two arrays stay aligned.
            for (int i = 0; i < fields.Length; i++)
                ps.Add(P(fields[i], values[i]));
            // One SET list is built from the column names, e.g. "PROJECTNAME = …,PROJECTADDRESS =
            // …", and only a live row (EXIST = 1) of the given project is updated.
            int n = Execute("update CIV_GLGD_PIPELINEPRO_MAIN set " + string.Join(",", Array.ConvertAll(fields, f => f + " = " + N(f))) + " where EXIST = 1 and PROJECTID = " + N("id"), out errMsg, ps.ToArray());
            statusCode = n == 1 ? "0000" : "1004";
            // Execute's message is replaced: empty on success, and the fixed not-found text for
            // any other count, a failed statement included.
            errMsg = n == 1 ? "" : "EX21004:未找到该工程";
            return n;
        }

        /// <summary>
        /// Reads the live row of one project. An unknown or removed ID gives an empty list with
        /// 0000; only a failed query gives 1004.
        /// </summary>
        public List<ProjectApproval> GetPipeLineApprovalInfo(string projectID, out string statusCode, out string errMsg)
        {
            List<ProjectApproval> list = new List<ProjectApproval>();
            DataTable dt = Query(@"select PROJECTID, CASENO, PROJECTNAME, PROJECTADDRESS, PROJECTTYPE, PROJECTCLASS, FUNDSOURCE, PROJECTBUDGET, FUNDDETAIL, PROJECTNO, YEARPLAN,
                PROJECTMAN, PLANSTARTTIME, PLANENDTIME, APPROVALTIME, APPROVALMAN, APPROVALMANID, PROJECTSTATE, PROJECTCONTENT, EXIST
                from CIV_GLGD_PIPELINEPRO_MAIN where EXIST = 1 and PROJECTID = " + N("id"), out errMsg, P("id", projectID));
            if (dt == null)
            {
                statusCode = "1004";
                return list;
            }
            foreach (DataRow r in dt.Rows)
                list.Add(new ProjectApproval
                {
                    ProjectID = Int(r, "PROJECTID"), CaseNO = Text(r, "CASENO"), ProjectName = Text(r, "PROJECTNAME"), ProjectAddr = Text(r, "PROJECTADDRESS"),
                    ProjectType = Text(r, "PROJECTTYPE"), ProjectClass = Text(r, "PROJECTCLASS"), FundSource = Text(r, "FUNDSOURCE"), ProjectBudget = Text(r, "PROJECTBUDGET"),
                    FundDetail = Text(r, "FUNDDETAIL"), ProjectNO = Text(r, "PROJECTNO"), YearPlan = Text(r, "YEARPLAN"), ProjectTakeMan = Text(r, "PROJECTMAN"),
                    PlanStartTime = Text(r, "PLANSTARTTIME"), PlanEndTime = Text(r, "PLANENDTIME"), ApprovalTime = Text(r, "APPROVALTIME"), ApprovalMan = Text(r, "APPROVALMAN"),
                    ApprovalManID = Text(r, "APPROVALMANID"), ProjectState = Text(r, "PROJECTSTATE"), ProjectContent = Text(r, "PROJECTCONTENT"), Exist = Int(r, "EXIST")
                });
            statusCode = "0000";
            return list;
        }

        public string CreatePipeLineProjectNumber(string projectType, out string statusCode, out string errMsg)
        {
            return Mgr.CreatePipeLineProjectNumber(projectType, out statusCode, out errMsg);
        }

        public List<ProjectCaseInfo> GetDoingPipeLineCaseInfo(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // PipeLineMgr selects and pages the user's cases itself; As carries its list over into
            // ProjectCaseInfo items by property name.
            return As<List<ProjectCaseInfo>>(Mgr.GetDonigPipeLineCaseInfo(userID, projectName, projectNo, intPageSize, currentPageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg));
        }

        public List<ProjectCaseInfo> GetDonePipeLineCaseInfo(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            return As<List<ProjectCaseInfo>>(Mgr.GetDonePipeLineCaseInfo(userID, projectName, projectNo, intPageSize, currentPageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg));
        }

        /// <summary>
        /// The projects with their case at its last step and its state as 163's statistics name it (注销 and 挂起 by the case's
        /// 历史标志, 已完成 once it is finished), with the suspension's man, opinion and time.
        /// </summary>
        private const string Cases = @"select * from (select m.PROJECTID as ProjectID, m.CASENO as CaseNO, m.PROJECTNAME as ProjectName, m.PROJECTADDRESS as ProjectAddr,
            m.PROJECTNO as ProjectNO, m.PROJECTTYPE as ProjectType, m.PROJECTSTATE as ProjectState, l.ID0 as StepID, l.案件名称 as CaseName, f.流程名称 as FlowName,
            l.流程ID as FlowID, n.节点名称 as ActiveName, l.活动ID as ActiveID, l.承办时间 as AcceptTime, i.办结时间 as FinishTime, l.承办人ID as UserID, i.开始时间 as StartTime,
            case when i.办结时间 is not null then '已完成' when i.历史标志 = 1 then '注销' when i.历史标志 = 16 then '挂起' else '进行中' end as CaseState,
            us.名称 as DepoistMen, d.沉淀意见 as DepoistOpinion, d.沉淀时间 as DepoistTime,
            (select count(*) from CIV_GLGD_PIPELINEPRO_BIDSECTION b where b.PROJECTID = m.PROJECTID) as BidCount
            from CIV_GLGD_PIPELINEPRO_MAIN m join FLOW_CASEINFO i on i.案件编号 = m.CASENO
            left join LANDFLOWGLOB l on l.案件编号 = m.CASENO and l.ID0 = (select max(ID0) from LANDFLOWGLOB x where x.案件编号 = m.CASENO)
            left join FLOW_DEPOIST d on d.案件记录 = l.ID0 and d.沉淀状态 = 1 left join FLOW_USERS us on us.用户ID = d.沉淀人
            left join FLOWCTRLTBL f on f.流程ID = l.流程ID left join FLOWNODE n on n.活动ID = l.活动ID where m.EXIST = 1) c where 1 = 1";

        /// <summary>
        /// Every box reads Cases, which keeps one row per live project that has a case: the inner
        /// join to FLOW_CASEINFO drops projects without one, and the left join to LANDFLOWGLOB
        /// takes only the step with the highest ID0, so a project with no step still appears with
        /// empty step fields. The outer select exposes the alias names and ends in where 1 = 1,
        /// which is why each condition here and in the callers begins with and and uses aliases
        /// such as ProjectName, CaseState and BidCount.
        /// </summary>
        private static List<ProjectCaseInfo> Box(string where, List<DbParameter> ps, string projectName, string projectNo, string activeName, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // The caller's where comes first and these filters follow. ps is the caller's list and
            // gets these values appended, so the names name, no and active must not already be
            // used by the caller.
            string sql = Cases + where;
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += " and ProjectName like " + N("name");
                ps.Add(P("name", Like(projectName)));
            }
            if (!string.IsNullOrWhiteSpace(projectNo))
            {
                sql += " and ProjectNO like " + N("no");
                ps.Add(P("no", Like(projectNo)));
            }
            if (!string.IsNullOrWhiteSpace(activeName))
            {
                sql += " and ActiveName = " + N("active");
                ps.Add(P("active", activeName));
            }
            DataTable dt = Page(sql, sortFields, direction, "AcceptTime", pageSize, pageIndex, out totalNum, out errMsg, ps.ToArray());
            // A null table is taken as a failed query: 1004 and an empty list.
            statusCode = dt == null ? "1004" : "0000";
            List<ProjectCaseInfo> list = new List<ProjectCaseInfo>();
            if (dt != null)
                foreach (DataRow r in dt.Rows)
                    list.Add(new ProjectCaseInfo
                    {
                        ProjectID = Text(r, "ProjectID"), CaseNO = Text(r, "CaseNO"), ProjectName = Text(r, "ProjectName"), ProjectAddr = Text(r, "ProjectAddr"),
                        ProjectNO = Text(r, "ProjectNO"), ProjectType = Text(r, "ProjectType"), ProjectState = Text(r, "ProjectState"), StepID = Text(r, "StepID"),
                        CaseName = Text(r, "CaseName"), FlowName = Text(r, "FlowName"), FlowID = Text(r, "FlowID"), ActiveName = Text(r, "ActiveName"), ActiveID = Text(r, "ActiveID"),
                        AcceptTime = Time(r, "AcceptTime"), FinishTime = Time(r, "FinishTime"), UserID = Text(r, "UserID"), CaseState = Text(r, "CaseState"),
                        DepoistMen = Text(r, "DepoistMen"), DepoistOpinion = Text(r, "DepoistOpinion"), DepoistTime = Time(r, "DepoistTime"), BidCount = Text(r, "BidCount")
                    });
            return list;
        }

        /// <summary>Every project's case.</summary>
        public List<ProjectCaseInfo> GetAllPipeLineCaseInfo(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // An empty where keeps every live project that has a case, whatever its state.
            return Box("", new List<DbParameter>(), projectName, projectNo, activeName, intPageSize, currentPageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
        }

        /// <summary>The cases suspended (挂起, WorkFlow/CaseDeposit) or ended (注销).</summary>
        public List<ProjectCaseInfo> GetDepositOrCancelCaseInfo(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // CaseState tests the finish time first, so a finished case reads 已完成 and never
            // appears here even when its 历史标志 would have made it 挂起 or 注销.
            return Box(" and CaseState in ('挂起', '注销')", new List<DbParameter>(), projectName, projectNo, activeName, intPageSize, currentPageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
        }

        /// <summary>The cases in progress of the projects not yet divided into bid sections.</summary>
        public List<ProjectCaseInfo> GetJustMainFlowProejct(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // BidCount counts the project's bid section rows, so adding a section with
            // ProjectAddNewBidSection moves the project out of this box.
            return Box(" and CaseState = '进行中' and BidCount = 0", new List<DbParameter>(), projectName, projectNo, activeName, intPageSize, currentPageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
        }

        /// <summary>The cases neither suspended nor ended, by a part of the project's name or number, its state and type, and the case's start.</summary>
        public List<ProjectCaseInfo> GetPipeLineCaseInfo(string userID, string projectAbstract, string projectStatus, string projectType, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, string startTime, string endTime, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // Only 挂起 and 注销 are excluded, so both running and finished cases stay in this box.
            string where = " and CaseState not in ('挂起', '注销')";
            List<DbParameter> ps = new List<DbParameter>();
            // names, conditions and values are parallel arrays. A condition is added only when its
            // value has text, and every @ in it becomes that name, so the abstract condition uses
            // one value for both the name and the number test. Example: only projectType given
            // adds " and ProjectType = " with the type name, plus one value.
            string[] names = { "abstract", "state", "type", "from", "to" };
            string[] conditions = { " and (ProjectName like @ or ProjectNO like @)", " and ProjectState = @", " and ProjectType = @", " and StartTime >= @", " and StartTime <= @" };
            // The abstract goes through Like only when it has text; a blank one becomes null and
            // is skipped by the loop.
            string[] values = { string.IsNullOrWhiteSpace(projectAbstract) ? null : Like(projectAbstract), projectStatus, projectType, startTime, endTime };
            for (int i = 0; i < names.Length; i++)
                if (!string.IsNullOrWhiteSpace(values[i]))
                {
                    where += conditions[i].Replace("@", N(names[i]));
                    ps.Add(P(names[i], values[i]));
                }
            // Null name and number keep Box from adding its own name and no filters, since the
            // abstract condition already covers both; activeName still applies.
            return Box(where, ps, null, null, activeName, intPageSize, currentPageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
        }

        public static TreeNodeSerializable GetHandoverTree(int stepID, int direction, string nextActiveID)
        {
            return PipeLineMgr.GetHandoverTree(stepID, direction, nextActiveID);
        }

        public static string CaseHandOver(CaseInfo caseInfo)
        {
            // Same check as BidSectionManage.Step, written inline: a null case or a stepID of 0 or
            // less returns 数据请求错误 and the workflow is not called.
            if (caseInfo == null || caseInfo.stepID <= 0)
                return "数据请求错误";
            return WorkFlowSupport.WFCaseHandOver(caseInfo.stepID, caseInfo.undertakeman, caseInfo.direction, caseInfo.opinion);
        }

        public static string CaseFinish(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
                return "数据请求错误";
            return WorkFlowSupport.WFCaseFinish(caseInfo.stepID);
        }

        public static string CaseHandBack(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
                return "数据请求错误";
            // The opinion goes with the step to the workflow, which returns the step to its
            // earlier handler.
            return WorkFlowSupport.WFCaseHandBack(caseInfo.stepID, caseInfo.opinion);
        }

        public static ResultDataTable FetchCaseProcedure(string caseNo)
        {
            // A blank case number answers with an empty ResultDataTable and never reaches the
            // workflow.
            return string.IsNullOrWhiteSpace(caseNo) ? new ResultDataTable() : WorkFlowSupport.WFFetchCaseProcedure(caseNo);
        }

        public static string FinishProjectApply(CaseInfo caseinfo) => throw Pending();
        /// <summary>The steps the cases stand at: of those neither suspended nor ended (whereType 0) or of those that are (1).</summary>
        public List<CaseInfo> GetCurrentUserActiveNames(string UserID, string whereType, out string statusCode, out string errMsg)
        {
            List<CaseInfo> list = new List<CaseInfo>();
            // whereType "1" lists the steps of suspended or ended cases; any other value, null
            // included, lists the rest. Rows with no step name are left out, and distinct on name
            // and ID gives each step once however many cases stand at it, ordered by ActiveID.
            DataTable dt = Query("select distinct ActiveName, ActiveID from (" + Cases + ") a where ActiveName is not null and CaseState "
                + (whereType == "1" ? "" : "not ") + "in ('挂起', '注销') order by ActiveID", out errMsg);
            statusCode = dt == null ? "1004" : "0000";
            if (dt != null)
                foreach (DataRow r in dt.Rows)
                    list.Add(new CaseInfo { activeName = Text(r, "ActiveName"), activeID = Int(r, "ActiveID") });
            return list;
        }
        public int UpdateAttachmentsInfo(List<AttachmentInfo> infos, out string statusCode, out string errMsg) => throw Pending();
        public List<AttachmentInfo> GetAttachmentsList(string projectID, string bidID, string fileType, out string statusCode, out string errMsg) => throw Pending();
        public int DeleteAttachmentInfo(string ID, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateDesignBiddingInfo(DesignBidding dbg, out string statusCode, out string errMsg) => throw Pending();
        public List<DesignBidding> GetDesignBiddingInfos(string projectID, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateConstructionBiddingInfo(ConstructionBidding con, out string statusCode, out string errMsg) => throw Pending();
        public List<ConstructionBidding> GetConstructionBiddingInfos(string projectID, string bidID, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateMaterialBiddingInfo(MaterialBidding mbg, out string statusCode, out string errMsg) => throw Pending();
        public List<MaterialBidding> GetMaterialBiddingInfos(string projectID, string bidID, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateSupervisionBiddingInfo(SupervisionBidding sbg, out string statusCode, out string errMsg) => throw Pending();
        public List<SupervisionBidding> GetSupervisionBiddingInfos(string projectID, string bidID, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateConstructionChartAuditInfo(ConstructionChartAudit cat, out string statusCode, out string errMsg) => throw Pending();
        public List<ConstructionChartAudit> GetConstructionChartAuditInfos(string projectID, string bidID, out string statusCode, out string errMsg) => throw Pending();
        public int updateConstructionsPrepareInfos(FinishCheck fck, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateJGDataCheckInfo(JGDataCheck jdc, out string statusCode, out string errMsg) => throw Pending();
        public List<JGDataCheck> GetJGDataCheckInfo(string projectID, out string statusCode, out string errMsg) => throw Pending();
        public List<ConstructionReport> GetConstructionReportInfos(string projectID, string bidID, out string statusCode, out string errMsg) => throw Pending();
        public int DelConstructionReportInfos(ConstructionReport cpt, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateFinishCheckInfo(FinishCheck fck, out string statusCode, out string errMsg) => throw Pending();
        public List<FinishCheck> GetFinishCheckInfos(string projectID, string bidID, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateFinishPLineInfo(PipeLineSettleInfo psi, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeLineSettleInfo> GetFinishPLineInfos(string projectID, string bidID, out string statusCode, out string errMsg) => throw Pending();
        public int DeletePLineInfo(PipeLineSettleInfo psi, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateConstructionSettleMent(ConstructionBidding cob, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateMaterialSettleMent(MaterialBidding mbd, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateSupervisionSettleMent(SupervisionBidding sbd, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateProjectBudgetInfos(ProjectBudget pbd, out string statusCode, out string errMsg) => throw Pending();
        public List<ProjectBudget> GetProjectBudgetInfos(string projectID, out string statusCode, out string errMsg) => throw Pending();
        public int UpdateProjectHandOverInfo(FinishCheck pho, out string statusCode, out string errMsg) => throw Pending();
    }
}
