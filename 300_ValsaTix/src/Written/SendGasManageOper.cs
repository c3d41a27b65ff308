/*
 * Keeps a project's gas sending tasks. A task is inserted, then its flow is started from the same
 * object, and later changes are written back by ID and case number. All of this goes through
 * ProjectTables against the one table named in Table. The list query pages the task rows, using
 * LAUNCHTIME as the date column for the plan start range, and stamps each row with the caller's
 * stage.
 */
using System.Collections.Generic;
using Robot;

namespace ValsaTix
{
    /// <summary>
    /// 送气管理: the project's gas sending tasks (CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK, whose flow 送气's steps read
    /// their undertakers from it, StartFlowManage.GetSQUsers), as the receiving tasks.
    /// </summary>
    public class SendGasManageOper
    {
        internal const string Table = "CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK", Flow = "送气";

        public int InsertPrjSendGas(string userID, ProjectTransportGasTask pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.InsertRecord(Table, userID, pb, out statusCode, out errMsg);
        }

        /// <summary>The sending task's flow (送气) started: its case number, "" when not.</summary>
        public string CreatePrjSendGasFlow(string userID, ProjectTransportGasTask pb, out string statusCode, out string errMsg)
        {
            // The flow is tied to the row whose ID is pb.ID and to pb.ProjectID, and its first
            // step goes to pb.NextUserID.
            return ProjectTables.StartFlow(Flow, "发起送气", userID, pb.NextUserID, Table, pb.ID, pb.ProjectID, pb.FlowMessages, out statusCode, out errMsg);
        }

        public int UpdatePrjSendGas(string userID, ProjectTransportGasTask pb, out string statusCode, out string errMsg)
        {
            return ProjectTables.UpdateRecord(Table, pb, pb.ID, pb.CaseNO, out statusCode, out errMsg);
        }

        public List<ProjectTransportGasTask> GetLatestPrjSendGasInfoWithPaging(string userID, string stage, string projectID, string caseNO, string planStartDateFrom, string planStartDateTo, string caseStatus,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            List<ProjectTransportGasTask> list = ProjectTables.Rows<ProjectTransportGasTask>(ProjectTables.Records(Table, "LAUNCHTIME", projectID, caseNO, planStartDateFrom, planStartDateTo, caseStatus, null, new List<DbParam>(),
                pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
            // Stage is not read from the table: every returned task gets the stage the caller
            // passed.
            list.ForEach(t => t.Stage = stage);
            return list;
        }
    }
}
