/*
 * Checks that, within one case, the hand-over records along a flow's return lines come in matching
 * pairs for one handler. WFCheckCollectPair loads a step and takes its main handler and activity
 * as A. It then walks the lines GetLineEndWithNodes returns for A whose BackFlag is 2. For each
 * line it resolves the line's start activity as B and has WFCheckCollectPairBetweenActivities
 * compare the A-to-B count from GetStepCountFormAToB with the B-to-A count from
 * GetStepCountFormBToA. Both counters fetch LANDFLOWGLOB records for the case and look up each
 * record's PRESTEP through the shared CoreDataDAO to see where it came from. The first mismatch
 * stops the walk and fills the out error.
 */
using System.Collections.Generic;
using ZalraVia.QuickDataBase;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowDotNet.Quirks
{
    /// <summary>
    /// 流程校验工具
    /// </summary>
    internal class WFCheck
    {
        /// <summary>
        /// Built once in the constructor over the same handler, so every step lookup in this class
        /// goes through this one DAO.
        /// </summary>
        private CoreDataDAO m_CoreDataDAO;
        private IDataBaseHandler m_handler;

        public WFCheck(IDataBaseHandler handler)
        {
            m_handler = handler;
            m_CoreDataDAO = new CoreDataDAO(m_handler);
        }

        /// <summary>
        /// 取得办理者在活动A中的个数
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="underTakenManId"></param>
        /// <param name="ActivityIdA"></param>
        /// <param name="ActivityIdB"></param>
        /// <returns></returns>
        private int GetStepCountFormAToB(string CaseNo, int underTakenManId, int ActivityIdA, int ActivityIdB)
        {
            int Amounts = 0;

            //根据案件号和环节号查询LANDFLOWGLOP
            LANDFLOWGLOB target = new LANDFLOWGLOB();

            target.AnJianBianHao = CaseNo;
            target.HuoDongID = ActivityIdB;
            // Fetches this case's records at activity B. Each is counted only if its previous step
            // sat at activity A and was mainly handled by underTakenManId; for example, three such
            // records give 3.
            List<LANDFLOWGLOB> lstFlowGlobs = new DAO4LANDFLOWGLOB(target, m_handler).GetArrayList();

            if (lstFlowGlobs != null && lstFlowGlobs.Count > 0)
            {
                foreach (LANDFLOWGLOB flowGlob in lstFlowGlobs)
                {
                    // A PRESTEP that resolves to no step is skipped rather than counted.
                    MwCaseStep step = m_CoreDataDAO.GetStepEntity(flowGlob.PRESTEP);
                    if (step != null && step.ActiveID == ActivityIdA && step.MainUnderTakeManID == underTakenManId)
                    {
                        Amounts = Amounts + 1;
                    }
                }
            }
            return Amounts;
        }

        /// <summary>
        /// 取得办理者在活动B中的个数
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="underTakenManId"></param>
        /// <param name="ActivityIdB"></param>
        /// <param name="ActivityIdA"></param>
        /// <returns></returns>
        private int GetStepCountFormBToA(string CaseNo, int underTakenManId, int ActivityIdB, int ActivityIdA)
        {
            int Amounts = 0;

            //根据案件号和环节号查询LANDFLOWGLOP
            LANDFLOWGLOB target = new LANDFLOWGLOB();

            target.AnJianBianHao = CaseNo;
            target.HuoDongID = ActivityIdA;
            // Unlike the A-to-B count, the handler is set on the query target itself. The result
            // counts records received back at A by this handler whose previous step sat at B,
            // whoever handled that previous step.
            target.MelveVelBanRen = underTakenManId;

            List<LANDFLOWGLOB> lstFlowGlobs = new DAO4LANDFLOWGLOB(target, m_handler).GetArrayList();

            if (lstFlowGlobs != null && lstFlowGlobs.Count > 0)
            {
                foreach (LANDFLOWGLOB flowGlob in lstFlowGlobs)
                {
                    MwCaseStep step = m_CoreDataDAO.GetStepEntity(flowGlob.PRESTEP);
                    if (step != null && step.ActiveID == ActivityIdB)
                    {
                        Amounts = Amounts + 1;
                    }
                }
            }

            return Amounts;
        }

        /// <summary>
        /// 检查在驿站返回节点StepId0而引起的某些节点对以及之间的回退边上移交记录正确性
        /// </summary>
        /// <param name="StepId0">环节编号</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public bool WFCheckCollectPair(long StepId0, out string error)
        {
            // Cleared first, so a true result leaves error empty; only a failing pair check writes
            // a message into it.
            error = "";

            //取得此环节信息
            MwCaseStep stepInfo0 = m_CoreDataDAO.GetStepEntity(StepId0);

            // An unknown step id ends the check with false and a message before any route lookup.
            if (stepInfo0 == null)
            {
                error = "参数StepId0错误，未找到对应的记录";
                return false;
            }

            int UnderTakenManId = stepInfo0.MainUnderTakeManID;
            int ActivityIdA = stepInfo0.ActiveID;

            //取得活动A
            MelveTec.WorkFlowModel.FlowActivity obj = WorkflowModelObjects.CreateFlowActivity(m_handler);
            MwFlowNode activityA = obj.GetActivityById(ActivityIdA);

            //取得线（在含有这个点的流程里课以找到多条）
            LineStruct[] ls = WorkflowModelObjects.CreateFlowRoute(m_handler).GetLineEndWithNodes(ActivityIdA);
            if (ls != null && ls.Length > 0)
            {
                foreach (LineStruct temp in ls)
                {
                    // Only lines with BackFlag 2 are paired; other lines ending at A are ignored.
                    if (temp.BackFlag == 2) //回退边
                    {
                        // B is the activity at the line's inner start node within that line's own
                        // flow, so the same A can pair with a different B in each flow.
                        int ActivityIdB = obj.GetActivityInFlow(temp.FlowId, temp.InnerStartNodeID).ID; //驿站还回的活动

                        // Returns on the first failing pair; later lines are not checked, and
                        // error holds only that pair's message.
                        if (!WFCheckCollectPairBetweenActivities(stepInfo0.CaseNo, UnderTakenManId, ActivityIdA, ActivityIdB, out error))
                        {
                            return false;
                        }
                    }
                }
            }
            // Also reached when no lines are found for A, which counts as a pass.
            return true;
        }

        /// <summary>
        /// 检查是否缺少由活动A回退到B的移交记录
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <param name="underTakenManId">办理者编号</param>
        /// <param name="ActivityIdA">活动A编号</param>
        /// <param name="ActivityIdB">活动B编号</param>
        /// <param name="error">错误记录</param>
        /// <returns></returns>
        private bool WFCheckCollectPairBetweenActivities(string CaseNo, int underTakenManId, int ActivityIdA, int ActivityIdB, out string error)
        {
            error = "";

            //统计此办理者在活动A的步骤数
            int AmountA = GetStepCountFormAToB(CaseNo, underTakenManId, ActivityIdA, ActivityIdB);

            //统计此办理者在活动B中被从活动A返回的步骤数
            int AmountB = GetStepCountFormBToA(CaseNo, underTakenManId, ActivityIdB, ActivityIdA);

            // Example: if the handler sent the case from A to B 3 times but it came back from B to
            // A only 2 times, the counts differ and the message reports 3 and 2.
            if (AmountA != AmountB)
            {
                string error_templete = "在案卷{0}中，用户{1}由活动{2}移交到活动{3}"
                       + "共有{4}条记录，由活动{5}移交到活动{6}共有{7}条记录，";

                error = string.Format(error_templete,
                    CaseNo, underTakenManId, ActivityIdA, ActivityIdB, AmountA, ActivityIdB, ActivityIdA, AmountB);
                return false;
            }
            return true;
        }
    }
}
