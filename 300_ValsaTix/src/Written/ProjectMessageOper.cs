using System;
using System.Collections.Generic;
using System.Data;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>
    /// 工程消息（短信+短消息）: the messages that a project's flows send (ProjectMessageInfo), kept in
    /// CIV_RENTELIN_PROJECT_MESSAGE, each to its receiver as a short message of the platform (PATROLSHORTMESSAGE,
    /// the Lawer's DBTool.sendNewCaseMessage); the phone number is kept with the message.
    /// </summary>
    public class ProjectMessageOper
    {
        internal const string Table = "CIV_RENTELIN_PROJECT_MESSAGE";

        /// <summary>
        /// Each message kept (its send time now) and sent to its receiver when it names one (ISSENDED 1). The IDs of
        /// the messages kept, comma separated; the status EX21000 with the reason when one is not kept.
        /// </summary>
        public string SendMultiMessage(List<ProjectMessageInfo> messages, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> ids = new List<string>();
            foreach (ProjectMessageInfo message in messages ?? new List<ProjectMessageInfo>())
            {
                message.SENDERTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                int receiver;
                message.ISSENDED = int.TryParse(message.RECEIVEMANID, out receiver) && DBTool.sendNewCaseMessage(message.SENDERID, message.RECEIVEMANID, message.CONTENT) > 0 ? "1" : "0";
                string err;
                int id = ProjectTables.Insert(Table, message, out err);
                if (id < 1)
                {
                    statusCode = "EX21000";
                    errMsg = "消息写入失败," + err;
                    continue;
                }
                message.ID = id;
                ids.Add(id.ToString());
            }
            return string.Join(",", ids);
        }

        /// <summary>The messages the user sent, the latest first.</summary>
        public List<ProjectMessageInfo> GetSentMessage(string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from " + Table + " where SENDERID = @userID order by ID desc", out errMsg, new DbParam("userID", userID ?? ""));
            if (dt == null || !string.IsNullOrEmpty(errMsg))
                statusCode = "EX21002";
            return ProjectTables.Rows<ProjectMessageInfo>(dt);
        }

        /// <summary>The messages of a project or a case that the user sent or received.</summary>
        public List<ProjectMessageInfo> GetProjectMessageListWithPaging(string userID, string projectID, string caseNO, int pageIndex, int pageSize, string sortFields, string direction,
            out int totalNum, out string statusCode, out string errMsg)
        {
            List<DbParam> ps = new List<DbParam> { new DbParam("userID", userID ?? "") };
            string sql = "select * from " + Table + " where (SENDERID = @userID or RECEIVEMANID = @userID)";
            if (!string.IsNullOrWhiteSpace(projectID)) { sql += " and PROJECTID = @projectID"; ps.Add(new DbParam("projectID", projectID)); }
            if (!string.IsNullOrWhiteSpace(caseNO)) { sql += " and CASENO = @caseNo"; ps.Add(new DbParam("caseNo", caseNO)); }
            return ProjectTables.Rows<ProjectMessageInfo>(ProjectTables.Page(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }
    }
}
