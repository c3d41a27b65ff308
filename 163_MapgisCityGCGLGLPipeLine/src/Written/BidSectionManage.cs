/*
 * Reads and changes a project's bid sections and the mobile events reported against them, and
 * passes deposit, cancel and undeposit of a case step to the workflow module. The instance methods
 * each run one SQL statement through the statically imported SoldeNexDb helpers and report through
 * out values: statusCode 0000 on success, 1004 when a query gives no table or a write changes
 * other than one row, 3001 for input refused before any SQL. The static case methods share Step,
 * which checks the step before the workflow is called. The bid section IDs listed here are the
 * bidID the event and done-box queries take.
 */
using System.Collections.Generic;
using System.Data;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;
using WorkFlowSupport = CityWorkFlow.Module.WorkFlowSupport;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// The bid section manager the service calls, which no file holds: a project's bid sections
    /// (CIV_GLGD_PIPELINEPRO_BIDSECTION, added and removed) and the mobile events reported on them (_EVENT_INFO, 228's
    /// tables), a case's deposit and cancel on the workflow. What no part shows the table of answers
    /// 501 (README.md, 163's row).
    /// </summary>
    public class BidSectionManage
    {
        /// <summary>
        /// Runs act only for a non-null case with a positive stepID; otherwise it answers 数据请求错误 at
        /// once. Because the workflow call sits inside the delegate, it is never evaluated for a
        /// refused case, e.g. stepID 0 returns the error text without touching the workflow.
        /// </summary>
        static string Step(CaseInfo caseInfo, System.Func<string> act)
        {
            return caseInfo == null || caseInfo.stepID <= 0 ? "数据请求错误" : act();
        }

        public static string CaseDeposit(CaseInfo caseInfo)
        {
            int user;
            // An absent or unparsable userID leaves user at 0, and that 0 is what the workflow
            // receives; the null-conditional keeps a null caseInfo from throwing here, so Step can
            // still answer with its error text.
            int.TryParse(caseInfo?.userID, out user);
            return Step(caseInfo, () => WorkFlowSupport.WFCaseDeposit(caseInfo.stepID, user, caseInfo.opinion));
        }

        public static string CaseCancel(CaseInfo caseInfo)
        {
            return Step(caseInfo, () => WorkFlowSupport.WFCaseCancel(caseInfo.stepID));
        }

        public static string CaseUnDeposit(CaseInfo caseInfo)
        {
            return Step(caseInfo, () => WorkFlowSupport.WFCaseUnDeposit(caseInfo.stepID));
        }

        /// <summary>
        /// Lists the project's bid sections in bid section ID order, joined to the main project row
        /// for its name. UserID in each result is the caller's argument, not a database value. A
        /// project with no sections gives an empty list with 0000; only a failed query gives 1004.
        /// </summary>
        public List<BidSectionCaseInfo> GetProjectBidSectionInfos(string userID, string projectID, out string statusCode, out string errMsg)
        {
            List<BidSectionCaseInfo> list = new List<BidSectionCaseInfo>();
            DataTable dt = Query(@"select b.PROJECTID, m.PROJECTNAME, b.ID as BIDSECTIONID, b.BIDSECTIONNAME, b.BIDCASENO from CIV_GLGD_PIPELINEPRO_BIDSECTION b
                join CIV_GLGD_PIPELINEPRO_MAIN m on m.PROJECTID = b.PROJECTID where b.PROJECTID = " + N("id") + " order by b.ID", out errMsg, P("id", projectID));
            statusCode = dt == null ? "1004" : "0000";
            if (dt != null)
                foreach (DataRow r in dt.Rows)
                    list.Add(new BidSectionCaseInfo { ProjectID = Text(r, "PROJECTID"), ProjectName = Text(r, "PROJECTNAME"), BidSectionID = Text(r, "BIDSECTIONID"),
                        BidSectionName = Text(r, "BIDSECTIONNAME"), BidCaseNO = Text(r, "BIDCASENO"), UserID = userID });
            return list;
        }

        /// <summary>
        /// Only events still marked EXIST = 1 are returned, newest REPORTTIME first, so rows hidden
        /// by DeleteMobileEvents stay in the table but drop out here. Both IDs must match, so the
        /// project's events under another bid section are not included.
        /// </summary>
        public List<MobileEvents> GetMobileEventsDetail(string projectID, string bidID, out string statusCode, out string errMsg)
        {
            List<MobileEvents> list = new List<MobileEvents>();
            DataTable dt = Query(@"select ID, PROJECTID, BIDSECTIONID, TYPE, SUBTYPE, MONEY, REPORTER, REPORTTIME, POSITION, PHOTO, DETAIL, REMARK
                from CIV_GLGD_PIPELINEPRO_EVENT_INFO where EXIST = 1 and PROJECTID = " + N("p") + " and BIDSECTIONID = " + N("b") + " order by REPORTTIME desc",
                out errMsg, P("p", projectID), P("b", bidID));
            statusCode = dt == null ? "1004" : "0000";
            if (dt != null)
                foreach (DataRow r in dt.Rows)
                    list.Add(new MobileEvents { ID = Text(r, "ID"), ProjectID = Text(r, "PROJECTID"), BidSectionID = Text(r, "BIDSECTIONID"), Type = Text(r, "TYPE"),
                        SubType = Text(r, "SUBTYPE"), Money = Text(r, "MONEY"), Reporter = Text(r, "REPORTER"), ReportTime = Time(r, "REPORTTIME"),
                        Position = Text(r, "POSITION"), Photo = Text(r, "PHOTO"), Detail = Text(r, "DETAIL"), Remark = Text(r, "REMARK") });
            return list;
        }

        /// <summary>The event no longer listed (EXIST = 0, as 228's reports are kept).</summary>
        public int DeleteMobileEvents(MobileEvents mes, out string statusCode, out string errMsg)
        {
            // Marks the row instead of deleting it. The EXIST = 1 condition makes a second call on
            // the same ID change nothing, so it reports 1004 rather than succeeding twice.
            int n = Execute("update CIV_GLGD_PIPELINEPRO_EVENT_INFO set EXIST = 0 where EXIST = 1 and ID = " + N("id"), out errMsg, P("id", mes?.ID));
            // Exactly one changed row counts as success; zero means the ID was not found or was
            // already hidden.
            statusCode = n == 1 ? "0000" : "1004";
            return n;
        }

        /// <summary>The steps the user finished on the project's case, or on its bid section's (BIDCASENO) when one is given.</summary>
        public List<string> GetDoneBoxUnderTakeMans(string userID, string projectID, string bidID, out string statusCode, out string errMsg)
        {
            // With a blank bidID or -1 the subquery takes the project's main CASENO; otherwise it
            // takes the BIDCASENO of that bid section, which must also belong to the project.
            // Example: bidID "-1" with projectID "7" looks only at steps of project 7's main case.
            string caseNo = string.IsNullOrWhiteSpace(bidID) || bidID == "-1"
                ? "select CASENO from CIV_GLGD_PIPELINEPRO_MAIN where PROJECTID = " + N("p")
                : "select BIDCASENO from CIV_GLGD_PIPELINEPRO_BIDSECTION where PROJECTID = " + N("p") + " and ID = " + N("b");
            // Joins the user's step rows that have 现状标志 = 0 to the node table for their names;
            // distinct turns a node the user handled several times into a single entry.
            DataTable dt = Query("select distinct n.节点名称 from LANDFLOWGLOB l join FLOWNODE n on n.活动ID = l.活动ID where l.现状标志 = 0 and l.承办人ID = " + N("u")
                + " and l.案件编号 in (" + caseNo + ")", out errMsg, P("u", userID), P("p", projectID), P("b", bidID));
            statusCode = dt == null ? "1004" : "0000";
            List<string> list = new List<string>();
            if (dt != null)
                foreach (DataRow r in dt.Rows)
                    list.Add(Text(r, "节点名称"));
            return list;
        }
        public int InsertCustomerAttachmentsInfo(List<CustomerAttachment> infos, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public List<CustomerAttachment> GetCustomerAttachmentsInfos(string projectID, string bidID, string fileType, string activeName, string customerLabelID, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public int DeleteCustomerAttachmentInfo(string ID, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public List<CustomerAttachment> GetCustomerAttachmentsByActiveName(string projectID, string bidID, string activeName, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public int UpdateAttachmentCodes(List<CustomerAttachment> infos, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public List<ProjectCaseInfo> GetNeedBidSectionCaseInfos(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        /// <summary>A bid section of the project (its ID, the bid ID the other jobs take, is the row's).</summary>
        public int ProjectAddNewBidSection(BidSectionCaseInfo bci, out string statusCode, out string errMsg)
        {
            int project;
            // A null section, a ProjectID that does not parse as an integer, or a blank name gives
            // 3001 and -1 before any SQL. The insert then uses the parsed integer, not the
            // original string.
            if (bci == null || !int.TryParse(bci.ProjectID, out project) || string.IsNullOrWhiteSpace(bci.BidSectionName))
            {
                statusCode = "3001";
                errMsg = "EX13001:标段信息不明确";
                return -1;
            }
            // The insert-select copies PROJECTID from the main table, so a row is added only when
            // the project exists with EXIST = 1; otherwise nothing is inserted and the result is
            // 1004. Example: ProjectID "12" with live project 12 adds one section and returns 1.
            // BIDCASENO is stored as given. The new row's ID is not returned.
            int n = Execute("insert into CIV_GLGD_PIPELINEPRO_BIDSECTION (PROJECTID, BIDSECTIONNAME, BIDCASENO) select PROJECTID, " + N("name") + ", " + N("caseNo")
                + " from CIV_GLGD_PIPELINEPRO_MAIN where EXIST = 1 and PROJECTID = " + N("p"), out errMsg, P("name", bci.BidSectionName), P("caseNo", bci.BidCaseNO), P("p", project));
            statusCode = n == 1 ? "0000" : "1004";
            return n;
        }

        public int DeleteProjectBidSection(BidSectionCaseInfo bci, out string statusCode, out string errMsg)
        {
            // Removes the row outright, and only when both the section ID and its project match,
            // so a section ID sent with the wrong project deletes nothing and gives 1004. Only the
            // bid section table is touched; events stored under that BIDSECTIONID stay as they
            // were.
            int n = Execute("delete from CIV_GLGD_PIPELINEPRO_BIDSECTION where ID = " + N("id") + " and PROJECTID = " + N("p"), out errMsg, P("id", bci?.BidSectionID), P("p", bci?.ProjectID));
            statusCode = n == 1 ? "0000" : "1004";
            return n;
        }
        public List<ProjectCaseInfo> GetProjectListCanHandOver(string userID, string projectName, string projectNo, int intPageSize, int currentPageIndex, string sortFields, string direction, string activeName, out int totalRcdNum, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public int EditConstructionProgressRecords(ConstructionProgress cpr, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public int DelConstructionProgress(ConstructionProgress cpr, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public List<ConstructionProgress> GetConstructionProgressRecords(string projectID, string bidID, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public List<MaterialUsed> GetProjectUsedMaterial(string projectID, string bidID, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public List<WorkReport> GetWorkReportTheMonth(string projectName, string projectCode, string operateMan, string startTime, string endTime, string pageIndex, string pageSize, string sortFields, string direction, out string statusCode, out string errMsg, out int totalRcdNum) => throw CaseManage.Pending();
        public int UpdateWorkReportRecords(WorkReport wpt, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public List<string> GetProejctProgressAndWash(string projectID, string bidID, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public string ExportWorkReportByMonth(string projectName, string projectCode, string operateMan, string date, out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public List<string> GetWorkReportMan(out string statusCode, out string errMsg) => throw CaseManage.Pending();
        public int RemoveSomeWorkReport(string ID, out string statusCode, out string errMsg) => throw CaseManage.Pending();
    }
}
