using System;
using System.Collections.Generic;
using RalveNia.DAL.Model;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowModel.Entity;

namespace RalveNia.BLL.CityWorkFlowDLL
{
    /// <summary>
    /// The workflow helper that 288's FlowCaseBaseOpera and the RalveNia BLLs call by this name. No
    /// part holds it; it is CityWorkFlow's WorkFlowSupport (case creation, flow lookups, hand-over,
    /// finish) with the three members these callers add: a new case handed over at once, the
    /// finish of a case at its last step, and a flow's code by its name.
    /// </summary>
    public class WorkFlowSupport : CityWorkFlow.Module.WorkFlowSupport
    {
        /// <summary>
        /// Creates a case of the flow for the user and hands it over to the next step, to the
        /// undertakers given (user ids separated by commas) or, where none is given, to those of
        /// that step; the case number, or "" when it fails.
        /// </summary>
        public static string CreateNewCaseAndHandOver(string userId, string userName, string caseName, int flowId, string undertakeman, string option)
        {
            try
            {
                MwCaseStep step = CreateNewCase(Convert.ToInt32(userId), caseName, flowId, option);
                if (step == null || string.IsNullOrEmpty(step.CaseNo))
                    return "";
                MwFlowNode[] next = FlowManage.GetNextActives(step.ActiveID);
                if (next == null || next.Length < 1)
                    return "";
                string[] men = string.IsNullOrEmpty(undertakeman) ? null : undertakeman.Split(',');
                return string.IsNullOrEmpty(WFCaseHandOver(step.ID, next[0].ID, men, 1, option)) ? step.CaseNo : "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Finishes the case at its step (ID0) and files it; "" when done, else the error.
        /// </summary>
        public static string CaseFinish(long ID0, long activeID, string caseNo)
        {
            return WFCaseFinish(ID0);
        }

        /// <summary>
        /// The code of the (valid) flow of the name, or null.
        /// </summary>
        public static string GetFlowCodeByName(string flowName)
        {
            int flowId = GetFlowIDByName(flowName);
            return flowId < 0 ? null : FlowManage.GetFlowCodeByFlowID(flowId);
        }

        // 106's workflow service: the business database's data dictionary (SYSDATADICTIONARY) and a case's undertaker, through the
        // DatabaseDAL's WorkFlow.
        private static readonly RalveNia.DAL.IDAL.IWorkFlow dalWorkFlow = RalveNia.DAL.DALFactory.DataAccess.CreateWorkFlow();

        /// <summary>
        /// The entries under the dictionary node of the name (all entries when the name is empty).
        /// </summary>
        public static List<DataDict> GetDataDictByName(string nodeName)
        {
            return dalWorkFlow.getDataDict(nodeName ?? "");
        }

        /// <summary>
        /// The value of the entry whose ID is nodeId under the dictionary node of the name, "" when there is none.
        /// </summary>
        public static string getDictionaryNodeNameByNodeId(string dictionaryName, string nodeId)
        {
            foreach (DataDict dict in GetDataDictByName(dictionaryName))
            {
                if (dict.NODEID.ToString() == nodeId)
                    return dict.NODEVALUE;
            }
            return "";
        }

        /// <summary>
        /// Every entry of the dictionary.
        /// </summary>
        public static List<DataDict> getDictionaryValues()
        {
            return GetDataDictByName("");
        }

        /// <summary>
        /// Makes the user the undertaker of the case at its current step, with the opinion; the user's name, "" when it fails.
        /// </summary>
        public static string EditUndertakeMan(string userID, string caseNum, string opinion)
        {
            return dalWorkFlow.EditUndertakeMan(userID, caseNum, opinion);
        }
    }
}
