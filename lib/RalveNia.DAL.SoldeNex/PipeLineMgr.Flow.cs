using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Utility;
using RalveNia.DAL.PRINOTO_Model.CaseInfo;
using WorkFlowSupport = CityWorkFlow.Module.WorkFlowSupport;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// The flow operations of a pipeline project's case that 143's service calls: the hand-over tree of its step and the
    /// step's hand-over, hand-back and finish, on the workflow. Each returns "" when done, else the error.
    /// </summary>
    public partial class PipeLineMgr
    {
        /// <summary>
        /// The users (under their activities) the step may be handed to: forward (direction 1), back (-1) or across (0); with a
        /// next activity given, only its branch. Null when the step is not found.
        /// </summary>
        public static TreeNodeSerializable GetHandoverTree(long stepID, long direction, string nextActiveID)
        {
            HandoverDirection hand = direction == 0 ? HandoverDirection.HORIZONTAL : direction < 0 ? HandoverDirection.PRE : HandoverDirection.NEXT;
            TreeNodeSerializable tree = WorkFlowSupport.GetStepHandoverToUsers(stepID, hand, false, "", -1);
            if (tree == null || string.IsNullOrEmpty(nextActiveID) || tree.ChildNodes == null)
                return tree;
            foreach (TreeNodeSerializable child in tree.ChildNodes)
            {
                if (child.Value == nextActiveID)
                {
                    tree.ChildNodes = new[] { child };
                    break;
                }
            }
            return tree;
        }

        /// <summary>
        /// Hands the step on to the undertakers given (user IDs separated by commas) in the case's direction.
        /// </summary>
        public static string CaseHandOver(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
                return "数据请求错误";
            return WorkFlowSupport.WFCaseHandOver(caseInfo.stepID, caseInfo.undertakeman, caseInfo.direction, caseInfo.opinion);
        }

        /// <summary>
        /// Hands the step back to the step before it.
        /// </summary>
        public static string CaseHandBack(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
                return "数据请求错误";
            return WorkFlowSupport.WFCaseHandBack(caseInfo.stepID, caseInfo.opinion);
        }

        /// <summary>
        /// Finishes the case at its step and files it.
        /// </summary>
        public static string CaseFinish(CaseInfo caseInfo)
        {
            if (caseInfo == null || caseInfo.stepID <= 0)
                return "数据请求错误";
            return WorkFlowSupport.WFCaseFinish(caseInfo.stepID);
        }
    }
}
