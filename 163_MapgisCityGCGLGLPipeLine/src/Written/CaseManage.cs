using System;
using System.Collections.Generic;
using System.Data;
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
    /// boxes PipeLineMgr's, its case's steps the workflow's. What no part shows the table of answers 501
    /// (README.md, 163's row).
    /// </summary>
    public class CaseManage
    {
        internal static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);

        /// <summary>The same fields under another of the models' names.</summary>
        internal static T As<T>(object o) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(o));

        static readonly PipeLineMgr Mgr = new PipeLineMgr();

        public int InsertPipeProjectApprovalInfo(ProjectApproval ppa, string userID, out string statusCode, out string errMsg)
        {
            return Mgr.InsertPipeProjectApprovalInfo(As<PipeProjectApproval>(ppa), userID, out statusCode, out errMsg);
        }

        /// <summary>The project's form as filled in again (its type, number and case stay).</summary>
        public int UpdatePipeProjectApprovalInfos(ProjectApproval ppa, out string statusCode, out string errMsg)
        {
            if (ppa == null || ppa.ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:工程信息不明确";
                return -1;
            }
            string[] fields = { "PROJECTNAME", "PROJECTADDRESS", "PROJECTCLASS", "FUNDSOURCE", "PROJECTBUDGET", "FUNDDETAIL", "YEARPLAN",
                                "PROJECTMAN", "PLANSTARTTIME", "PLANENDTIME", "APPROVALTIME", "APPROVALMAN", "APPROVALMANID", "PROJECTSTATE", "PROJECTCONTENT" };
            object[] values = { ppa.ProjectName, ppa.ProjectAddr, ppa.ProjectClass, ppa.FundSource, ppa.ProjectBudget, ppa.FundDetail, ppa.YearPlan,
                                ppa.ProjectTakeMan, ppa.PlanStartTime, ppa.PlanEndTime, ppa.ApprovalTime, ppa.ApprovalMan, ppa.ApprovalManID, ppa.ProjectState, ppa.ProjectContent };
            List<System.Data.Common.DbParameter> ps = new List<System.Data.Common.DbParameter> { P("id", ppa.ProjectID) };
            for (int i = 0; i < fields.Length; i++)
                ps.Add(P(fields[i], values[i]));
            int n = Execute("update CIV_GLGD_PIPELINEPRO_MAIN set " + string.Join(",", Array.ConvertAll(fields, f => f + " = " + N(f))) + " where EXIST = 1 and PROJECTID = " + N("id"), out errMsg, ps.ToArray());
            statusCode = n == 1 ? "0000" : "1004";
            errMsg = n == 1 ? "" : "EX21004:未找到该工程";
            return n;
        }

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
            return As<List<ProjectCaseInfo>>(Mgr.GetDonigPipeLineCaseInfo(userID, projectName, projectNo, intPageSize, currentPageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg));
        }

        public List<ProjectCaseInfo> GetDonePipeLineCaseInfo(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            return As<List<ProjectCaseInfo>>(Mgr.GetDonePipeLineCaseInfo(userID, projectName, projectNo, intPageSize, currentPageIndex, sortFields, direction, out totalRcdNum, out statusCode, out errMsg));
        }

        public List<ProjectCaseInfo> GetAllPipeLineCaseInfo(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending();
        public List<ProjectCaseInfo> GetDepositOrCancelCaseInfo(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending();
        public List<ProjectCaseInfo> GetJustMainFlowProejct(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending();
        public List<ProjectCaseInfo> GetPipeLineCaseInfo(string userID, string projectAbstract, string projectStatus, string projectType, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, string startTime, string endTime, out int totalRcdNum, out string statusCode, out string errMsg) => throw Pending();

        public static TreeNodeSerializable GetHandoverTree(int stepID, int direction, string nextActiveID)
        {
            return PipeLineMgr.GetHandoverTree(stepID, direction, nextActiveID);
        }

        public static string CaseHandOver(CaseInfo caseInfo)
        {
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
            return WorkFlowSupport.WFCaseHandBack(caseInfo.stepID, caseInfo.opinion);
        }

        public static ResultDataTable FetchCaseProcedure(string caseNo)
        {
            return string.IsNullOrWhiteSpace(caseNo) ? new ResultDataTable() : WorkFlowSupport.WFFetchCaseProcedure(caseNo);
        }

        public static string FinishProjectApply(CaseInfo caseinfo) => throw Pending();
        public List<CaseInfo> GetCurrentUserActiveNames(string UserID, string whereType, out string statusCode, out string errMsg) => throw Pending();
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
