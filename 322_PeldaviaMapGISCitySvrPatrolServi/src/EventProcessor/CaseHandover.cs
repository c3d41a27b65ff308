/*
 * Exposes workflow handover queries for a case step: the handover directions a step allows and the
 * users it can be handed to. Both user methods route into the five-argument
 * GetStepHandoverToUsers. It loads the step, copies its activity, case, flow and direction into a
 * HandOverInfoStru, and asks the shared workflow object to fill a handover tree. Unlike
 * HandoverProcessor, this version returns a status string rather than the tree.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Services;

using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;


using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Runtime = MelveTec.EgovInterface.Runtime;

namespace Peldavia.MapGISCitySvr.PatrolService.EventProcessor
{
    /// <summary>
    /// 案卷移交
    /// </summary>
    public class CaseHandover
    {

        /// <summary>
        /// 获取当前步骤可移交方向
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public HandoverDirection[] GetStepHandoverDirection(long StepID0)
        {
            
            return Runtime.RuntimeQuery.Instance.GetStepHandoverDirection(StepID0, 127L);
        }
        /// <summary>
        /// 得到案件可选的移交人员
        /// </summary>
        /// <param name="StepID"></param>
        /// <param name="Direction"></param>
        /// <param name="userFilter"></param>
        /// <param name="Opinion"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetStepHandoverToUsers(long StepID, int Direction, bool userFilter, string Opinion)
        {
            // The int is cast straight to HandoverDirection, with no backward target activity.
            return GetStepHandoverToUsers(StepID, (HandoverDirection)Direction, userFilter, Opinion, 0);
        }
        [WebMethod]
        public string GetStepHandoverBackUsers(long StepID, int BackToActivityID, bool userFilter, string Opinion)
        {
            // Direction is fixed to Back and the caller's activity ID is passed as the backward
            // target.
            return GetStepHandoverToUsers(StepID, HandoverDirection.Back, userFilter, Opinion, BackToActivityID);
        }

        public string GetStepHandoverToUsers(long StepID, HandoverDirection Direction, bool userFilter, string Opinion, int BackToActivityID)
        {
            TreeNode tree = new TreeNode("list");
            TreeNodeSerializable serTree = new TreeNodeSerializable(tree);

            MwCaseStep stepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(StepID);
            // Three outcomes: null for an unknown step, the prefixed error text when filling
            // fails, and an empty string on success.
            if (stepInfo == null)
                return null;//不存在的StepID

            HandOverInfoStru hoInfo = new HandOverInfoStru();
            hoInfo.ActiveID = stepInfo.ActiveID;
            hoInfo.CaseNo = stepInfo.CaseNo;
            hoInfo.CaseOption = Opinion;
            hoInfo.FlowID = stepInfo.FlowID;
            hoInfo.HandDirect = Direction;
            hoInfo.StepID = StepID;

            bool allImpersonal = false;

            // The wrapper is passed by ref, so the filled instance may differ from the one created
            // above; the allImpersonal out value is discarded.
            string retMessage = SysObjects.workflow.SmartHandOver_FillHandOverTree(hoInfo, ref serTree, userFilter, out allImpersonal, BackToActivityID);
            
            if (!string.IsNullOrEmpty(retMessage))
            {
                return "填充移交信息失败,详细信息：" + retMessage;
            }
            serTree.ToTreeNode(tree);
            return "";
        }
    }
}
