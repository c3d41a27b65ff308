using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>
    /// 接气管理: the project's gas receiving tasks (CIV_RENTELIN_PROJECT_RECEIVE_GAS_TASK, whose flow 接气's steps read
    /// their undertakers from it, StartFlowManage.GetJQUsers), as the stop and delay modules keep theirs.
    /// </summary>
    public class ReceiveGasManageOper
    {
        internal const string Table = "CIV_RENTELIN_PROJECT_RECEIVE_GAS_TASK", Flow = "接气";

        /// <summary>The projects under construction where the user builds: their latest receiving task.</summary>
        public List<ProjectCaseInfo> GetAllSecondGasProject(string userID, string taskName, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            DataTable dt = ProjectTables.ModuleProjects(Table, ProjectTables.Crew("施工"), new[] { "在建" }, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo,
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
            return dt == null ? new List<ProjectCaseInfo>() : dt.Rows.Cast<DataRow>().Select(ProjectTables.CaseProject).ToList();
        }

        public int InsertPrjReceiveGas(string userID, ProjectReceiveGasTask pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.InsertRecord(Table, userID, pb, out statusCode, out errMsg);
        }

        /// <summary>The receiving task's flow (接气) started: its case number, "" when not.</summary>
        public string CreatePrjReceiveGasFlow(string userID, ProjectReceiveGasTask pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.StartFlow(Flow, "发起接气", userID, pb.NextUserID, Table, pb.ID, pb.ProjectID, pb.FlowMessages, out statusCode, out errMsg);
        }

        public int UpdatePrjReceiveGas(string userID, ProjectReceiveGasTask pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.UpdateRecord(Table, pb, pb.ID, pb.CaseNO, out statusCode, out errMsg);
        }

        /// <summary>The receiving tasks of a case or a project, launched in the dates, in the flow state asked.</summary>
        public List<ProjectReceiveGasTask> GetLatestPrjReceiveGasInfoWithPaging(string userID, string stage, string projectID, string caseNO, string planStartDateFrom, string planStartDateTo, string caseStatus,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            List<ProjectReceiveGasTask> list = ProjectTables.Rows<ProjectReceiveGasTask>(ProjectTables.Records(Table, "LAUNCHTIME", projectID, caseNO, planStartDateFrom, planStartDateTo, caseStatus, null, new List<DbParam>(),
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
            list.ForEach(t => t.Stage = stage);
            return list;
        }

        /// <summary>The project's second-level units (CIV_RENTELIN_PROJECT_DEPART's COMPANYTYPE) under its first-level unit named, each with its group.</summary>
        public List<Option> GetScdDeptsByProjectID(string projectID, string topRoleName)
        {
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select distinct depart.COMPANYTYPE, depart.GROUPID from CIV_RENTELIN_PROJECT_DEPART depart where depart.PROJECTID = @projectID and depart.TYPE = @type and depart.EXIST = 1",
                out err, new DbParam("projectID", projectID ?? ""), new DbParam("type", topRoleName ?? ""));
            return dt == null ? new List<Option>() : dt.Rows.Cast<DataRow>().Select(r => new Option { text = DBTool.ToString(r["COMPANYTYPE"]), value = DBTool.ToString(r["GROUPID"]) }).ToList();
        }

        /// <summary>The project's receiving and sending tasks with their flows' latest steps.</summary>
        public List<ReportQueryModel> GetProjectGasDetails(string projectID, string changeType, out string statusCode, out string errMsg)
        {
            return ProjectTables.CaseDetails(new[] { Table, SendGasManageOper.Table }, projectID, changeType, out statusCode, out errMsg);
        }
    }
}
