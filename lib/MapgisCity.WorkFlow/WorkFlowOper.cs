using System;
using System.Data;
using CityServer.Lawer;
using MelveTec.UI.Security;

namespace MapgisCity.WorkFlow
{
    /// <summary>
    /// The patrol modules' case hand-over (160's PlanHandover, 001's case handler): the step at which a case of the
    /// flow stands is handed on to the next activity, to the users given (IDs, comma-separated), through the
    /// workflow helper's WFCaseHandOver. Null when handed on, else why not.
    /// </summary>
    public class WorkFlowOper
    {
        public string HandOverCase(CurrentUserInfo curUser, string caseNo, int flowID, string undertakeManIDs, string desc)
        {
            return HandOverCase(curUser.UserID, curUser.TrueName, caseNo, flowID, undertakeManIDs, desc);
        }

        public string HandOverCase(string userID, string userTrueName, string caseNo, int flowID, string undertakeManIDs, string desc)
        {
            DataTable steps = DataBaseHelper.ExecuteDataTable("select ID0 from FLOWDOINGCASE where 案件编号 = @caseNo and 流程ID = @flowID order by ID0",
                DbPara.New("caseNo", caseNo ?? ""), DbPara.New("flowID", flowID));
            if (steps == null || steps.Rows.Count == 0)
            {
                return "案件" + caseNo + "不在办理中";
            }
            if (string.IsNullOrWhiteSpace(undertakeManIDs))
            {
                return "不明确的移交目标";
            }
            string error = CityServer.WorkflowBase.WorkFlowSupport.WFCaseHandOver(Convert.ToInt64(steps.Rows[0]["ID0"]), 0, undertakeManIDs.Split(','), 1, desc ?? "");
            return string.IsNullOrEmpty(error) ? null : error;
        }

        /// <summary>The cases handed on one by one to the same users; the last case's answer.</summary>
        public string HandOverUndoCaseMul(string userID, string userTrueName, int flowID, string[] caseNos, string undertakeManIDs, string desc)
        {
            string result = null;
            foreach (string caseNo in caseNos)
            {
                result = HandOverCase(userID, userTrueName, caseNo, flowID, undertakeManIDs, desc);
            }
            return result;
        }
    }
}
