using System;
using System.Data;
using CityServer.Lawer;
using MelveTec.UI.Security;

namespace MapgisCity.WorkFlow
{
    /// <summary>The steps of the patrol plan's flow, as the hand-over trees' option names them.</summary>
    public static class PlanProcess
    {
        public const string PlanDispatch = "计划分派";
    }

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

        /// <summary>A new case of the flow for the user (not handed on): its number.</summary>
        public string CreatePlanCase(string userID, string caseName, int flowID, string option)
        {
            return CityWorkFlow.Module.WorkFlowSupport.CreateNewCase(Convert.ToInt32(userID), caseName, flowID, option).CaseNo;
        }

        /// <summary>The users the step may be handed to in that direction (the workflow helper's hand-over tree).</summary>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers(long stepID, MelveTec.WorkFlowDotNet.HandoverDirection direction, bool filter, string option, int backID)
        {
            return CityServer.WorkflowBase.WorkFlowSupport.GetStepHandoverToUsers(stepID, direction, filter, option, backID);
        }

        /// <summary>A step handed on is drawn back to its undertaker (the engine's answer).</summary>
        public string HandDrowBack(long stepID)
        {
            return CityServer.WorkflowBase.WorkFlowSupport.WFCaseDrawBack(stepID);
        }

        /// <summary>The case is finished at its step and archived: "" when done, else why not.</summary>
        public string SetCaseFinish(string stepID, string caseNo)
        {
            try
            {
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(caseNo, Convert.ToInt64(stepID));
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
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
