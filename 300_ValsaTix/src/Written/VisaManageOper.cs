/*
 * Manages the visa stage of a project through three record kinds: contact requests, quantity
 * confirmations and visas. Each kind has insert, update and paged reads through ProjectTables, and
 * the first two also have flows started. Project lists for the stage come from
 * ProjectTables.ModuleProjects, filtered by crew and project state, and are turned into
 * ProjectCaseInfo rows. A confirmation points at its contact request through CONTACT_CaseNO, which
 * the filtered confirmation read and the V1 report use to pair the two cases.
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
    /// 签证管理: the project's contact requests (工程联系单, CIV_RENTELIN_PROJECT_CONTACT_LIST), quantity confirmations
    /// (工程量现场确认单, CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM, each of a contact request: CONTACT_CaseNO) and visas
    /// (CIV_RENTELIN_PROJECT_VISA), each with its flow, as the stop, delay and restart modules keep theirs.
    /// </summary>
    public class VisaManageOper
    {
        /// <summary>
        /// These names are spliced into SQL text below, so they must stay plain identifiers.
        /// </summary>
        internal const string ContactTable = "CIV_RENTELIN_PROJECT_CONTACT_LIST", ConfirmTable = "CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM", VisaTable = "CIV_RENTELIN_PROJECT_VISA";
        internal const string ContactFlow = "工程联系单", ConfirmFlow = "工程量现场确认单";

        private static List<ProjectCaseInfo> Projects(DataTable dt)
        {
            // A null table gives an empty list rather than null.
            return dt == null ? new List<ProjectCaseInfo>() : dt.Rows.Cast<DataRow>().Select(ProjectTables.CaseProject).ToList();
        }

        /// <summary>The projects under construction (and, from the start task, those to start) where the user builds: their latest contact request.</summary>
        public List<ProjectCaseInfo> GetAllSecondVisaProject(string userID, string projectName, string easCode, string isFromStartTask, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Only the exact string "1" adds 待开工 to the states; any other value, null included,
            // keeps 在建 alone.
            string[] states = isFromStartTask == "1" ? new[] { "在建", "待开工" } : new[] { "在建" };
            return Projects(ProjectTables.ModuleProjects(ContactTable, ProjectTables.Crew("施工"), states, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>The projects of the user's crew that have contact requests.</summary>
        public List<ProjectCaseInfo> GetContactProjectList(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Crew("") is given here instead of the 施工 crew, and the condition is narrowed to
            // projects that have at least one contact request with a non-empty case number. No
            // state list is passed.
            string crew = ProjectTables.Crew("") + " and MAIN.ID in (select PROJECTID from " + ContactTable + " where CASENO is not null and CASENO <> '')";
            return Projects(ProjectTables.ModuleProjects(ContactTable, crew, null, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>The projects under construction where the user builds: their latest quantity confirmation.</summary>
        public List<ProjectCaseInfo> GetAllSecondConfirmProject(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            return Projects(ProjectTables.ModuleProjects(ConfirmTable, ProjectTables.Crew("施工"), new[] { "在建" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        public List<ProjectContactList> GetLatestPrjContactInfo(string userID, string stage, string projectID, string caseNO, string planStartDateFrom, string planStartDateTo, string caseStatus,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // PLANSTARTTIME is the date column for the plan start range, and every row is stamped
            // with the caller's stage.
            List<ProjectContactList> list = ProjectTables.Rows<ProjectContactList>(ProjectTables.Records(ContactTable, "PLANSTARTTIME", projectID, caseNO, planStartDateFrom, planStartDateTo, caseStatus, null, new List<DbParam>(),
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
            list.ForEach(c => c.Stage = stage);
            return list;
        }

        public List<ProjectQuantityConfirm> GetLatestPrjConfirmInfo(string userID, string stage, string projectID, string caseNO, string contactCaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            List<DbParam> ps = new List<DbParam>();
            string extra = null;
            // The contact case filter is added only when given. It is extra SQL on the alias R,
            // which must match the alias Records gives the confirmation rows, and its value goes
            // in as a parameter.
            if (!string.IsNullOrWhiteSpace(contactCaseNO))
            {
                extra = " and R.CONTACT_CaseNO = @contactCaseNo";
                ps.Add(new DbParam("contactCaseNo", contactCaseNO));
            }
            List<ProjectQuantityConfirm> list = ProjectTables.Rows<ProjectQuantityConfirm>(ProjectTables.Records(ConfirmTable, "PLANSTARTTIME", projectID, caseNO, planStartDateFrom, planStartDateTo, caseStatus, extra, ps,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
            list.ForEach(c => c.Stage = stage);
            return list;
        }

        /// <summary>The project's open quantity confirmation (its latest, whose flow is not finished).</summary>
        public List<ProjectQuantityConfirm> GetProjectLatestPrjConfirmInfo(string userID, string stage, string projectID, out string statusCode, out string errMsg)
        {
            int total;
            // Reuses the paged read with no case, date or status filter and zero page size and
            // index. It then keeps the rows not 办理完成 and takes the highest ID among them, so the
            // status is checked in memory here.
            List<ProjectQuantityConfirm> list = GetLatestPrjConfirmInfo(userID, stage, projectID, "", "", "", "", "", 0, 0, "", "", out total, out statusCode, out errMsg)
                .Where(c => c.CaseStatus != "办理完成").OrderByDescending(c => c.ID).Take(1).ToList();
            // EX21001 is set only when nothing is left and the read set no code, so a query error
            // keeps its own code.
            if (list.Count == 0 && statusCode == "")
            {
                statusCode = "EX21001";
                errMsg = "暂无工程量确认信息";
            }
            return list;
        }

        public List<ProjectVisaInfo> GetLatestPrjVisaInfo(string projectID, string caseNO, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Visas get no date or status filter here; LAUNCHTIME is the date column passed to
            // Records.
            return ProjectTables.Rows<ProjectVisaInfo>(ProjectTables.Records(VisaTable, "LAUNCHTIME", projectID, caseNO, "", "", "", null, new List<DbParam>(), pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        public int InsertPrjContact(string userID, ProjectContactList pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.InsertRecord(ContactTable, userID, pb, out statusCode, out errMsg);
        }

        public int UpdatePrjContact(string userID, ProjectContactList pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.UpdateRecord(ContactTable, pb, pb.ID, pb.CaseNO, out statusCode, out errMsg);
        }

        public int InsertPrjConfirm(string userID, ProjectQuantityConfirm pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.InsertRecord(ConfirmTable, userID, pb, out statusCode, out errMsg);
        }

        public int UpdatePrjConfirm(string userID, ProjectQuantityConfirm pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.UpdateRecord(ConfirmTable, pb, pb.ID, pb.CaseNO, out statusCode, out errMsg);
        }

        public int InsertPrjVisa(string userID, ProjectVisaInfo pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.InsertRecord(VisaTable, userID, pb, out statusCode, out errMsg);
        }

        public int UpdatePrjVisa(string userID, ProjectVisaInfo pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.UpdateRecord(VisaTable, pb, pb.ID, pb.CaseNO, out statusCode, out errMsg);
        }

        /// <summary>The contact request's flow (工程联系单) started: its case number, "" when not.</summary>
        public string CreatePrjContactFlow(string userID, ProjectContactList pb, out string statusCode, out string errMsg)
        {
            // The flow is tied to the row pb.ID and to pb.ProjectID, and its first step goes to
            // pb.NextUserID.
            return ProjectTables.StartFlow(ContactFlow, "发起工程联系单", userID, pb.NextUserID, ContactTable, pb.ID, pb.ProjectID, pb.FlowMessages, out statusCode, out errMsg);
        }

        /// <summary>The quantity confirmation's flow (工程量现场确认单) started: its case number, "" when not.</summary>
        public string CreatePrjConfirmFlow(string userID, ProjectQuantityConfirm pb, out string statusCode, out string errMsg)
        {
            // Same as the contact flow, on the confirmation table.
            return ProjectTables.StartFlow(ConfirmFlow, "发起工程量现场确认单", userID, pb.NextUserID, ConfirmTable, pb.ID, pb.ProjectID, pb.FlowMessages, out statusCode, out errMsg);
        }

        /// <summary>The project's contact requests and quantity confirmations with their flows' latest steps.</summary>
        public List<ReportQueryModel> GetProjectVisaDetails(string projectID, string changeType, out string statusCode, out string errMsg)
        {
            // Only bare table names are passed, with no person or time column spec as the start
            // report gives.
            return ProjectTables.CaseDetails(new[] { ContactTable, ConfirmTable }, projectID, changeType, out statusCode, out errMsg);
        }

        /// <summary>
        /// As GetProjectVisaDetails, each contact request with its kind and position (VISA_TYPE, POSITION_DESC) and
        /// the confirmation made of it (its case number, kind, position, whether it went to a visa), a confirmation
        /// with its own.
        /// </summary>
        public List<ReportQueryModel> GetProjectVisaDetailsV1(string projectID, string changeType, out string statusCode, out string errMsg)
        {
            List<ReportQueryModel> list = GetProjectVisaDetails(projectID, changeType, out statusCode, out errMsg);
            foreach (ReportQueryModel item in list)
            {
                string err;
                // Two queries run per report item. This one finds the contact row with the item's
                // case number, if the item is a contact request.
                DataTable contact = DatabaseHelper.Instance.ExecuteDataTable("select VISA_TYPE, POSITION_DESC from " + ContactTable + " where CASENO = @caseNo", out err, new DbParam("caseNo", item.CaseNO));
                // Finds the newest confirmation that either is this case or was made from it
                // through CONTACT_CaseNO.
                DataTable confirm = DatabaseHelper.Instance.ExecuteDataTable("select top 1 CASENO, VISA_TYPE, POSITION_DESC, IS_VISA from " + ConfirmTable + " where CASENO = @caseNo or CONTACT_CaseNO = @caseNo order by ID desc", out err, new DbParam("caseNo", item.CaseNO));
                // A matching contact row means the item is a contact request, so its step name is
                // copied into ContactActiveName.
                if (contact != null && contact.Rows.Count > 0)
                {
                    item.ContactActiveName = item.ActiveName;
                    item.VISA_TYPE = DBTool.ToString(contact.Rows[0]["VISA_TYPE"]);
                    item.POSITION_DESC = DBTool.ToString(contact.Rows[0]["POSITION_DESC"]);
                }
                if (confirm != null && confirm.Rows.Count > 0)
                {
                    item.ConfirmCaseNO = DBTool.ToString(confirm.Rows[0]["CASENO"]);
                    item.Confirm_VISA_TYPE = DBTool.ToString(confirm.Rows[0]["VISA_TYPE"]);
                    item.Confirm_POSITION_DESC = DBTool.ToString(confirm.Rows[0]["POSITION_DESC"]);
                    item.IS_VISA = DBTool.ToInt(confirm.Rows[0]["IS_VISA"]);
                    // ConfirmActiveName is set only when the found confirmation is the item
                    // itself. For a contact item, the confirmation fields describe its newest
                    // confirmation: contact C1 with confirmation Q1 gets ConfirmCaseNO Q1 but no
                    // ConfirmActiveName.
                    if (item.ConfirmCaseNO == item.CaseNO)
                        item.ConfirmActiveName = item.ActiveName;
                }
            }
            return list;
        }
    }
}
