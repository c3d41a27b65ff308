using MelveTec.WorkFlowDotNet.Utility;
using RalveNia.DAL.PRINOTO_Model.CaseInfo;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;
using WorkFlowSupport = CityWorkFlow.Module.WorkFlowSupport;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// The flow operations on a meter project's case that 158's ProjectFinancialMgr and 231's service call, each on the
    /// case's step (stepID): hand-over, hand-back, finish and the hand-over tree are the pipeline project's (PipeLineMgr);
    /// draw-back, deposit, undeposit and cancel go to the workflow. Each returns "" when done, else the error. And the
    /// finish flag of a meter project's case (CIV_GCGL_METERPRO_FLOW_CASEINFO), which ProjectFinancialMgr clears when a
    /// settlement is drawn back.
    /// </summary>
    public static class WorkFlow
    {
        public static TreeNodeSerializable GetHandoverTree(long stepID, long direction, string nextActiveID)
        {
            return PipeLineMgr.GetHandoverTree(stepID, direction, nextActiveID);
        }

        public static string CaseHandOver(CaseInfo caseInfo)
        {
            return PipeLineMgr.CaseHandOver(caseInfo);
        }

        public static string CaseHandBack(CaseInfo caseInfo)
        {
            return PipeLineMgr.CaseHandBack(caseInfo);
        }

        public static string CaseFinish(CaseInfo caseInfo)
        {
            return PipeLineMgr.CaseFinish(caseInfo);
        }

        /// <summary>Draws the step just handed on back to its sender.</summary>
        public static string CaseDrawBack(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
                return "数据请求错误";
            return WorkFlowSupport.WFCaseDrawBack(caseInfo.stepID);
        }

        /// <summary>Suspends the case at its step for the user, with the opinion.</summary>
        public static string CaseDeposit(CaseInfo caseInfo)
        {
            int userID;
            if (caseInfo == null || caseInfo.stepID <= 0 || !int.TryParse(caseInfo.userID, out userID))
                return "数据请求错误";
            return WorkFlowSupport.WFCaseDeposit(caseInfo.stepID, userID, caseInfo.opinion);
        }

        public static string CaseUnDeposit(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
                return "数据请求错误";
            return WorkFlowSupport.WFCaseUnDeposit(caseInfo.stepID);
        }

        /// <summary>Ends the case: files it at its step.</summary>
        public static string CaseCancel(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
                return "数据请求错误";
            return WorkFlowSupport.WFCaseCancel(caseInfo.stepID);
        }

        public static int UpdateFinishFlag(string caseNo, string finishFlag)
        {
            return Execute("update CIV_GCGL_METERPRO_FLOW_CASEINFO set FinishFlag = " + N("flag") + " where CaseNO = " + N("caseNo"),
                P("flag", int.Parse(finishFlag)), P("caseNo", caseNo));
        }
    }
}
