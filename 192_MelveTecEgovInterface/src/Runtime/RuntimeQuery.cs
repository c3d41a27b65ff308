/*
 * Answers runtime questions about workflow steps: whether a user may handle a step or start a
 * flow, which handover directions a step offers, and which earlier activities of the same case are
 * already finished. It holds no per-query state and is reached through the lazily created
 * Instance. Step records come from SysObjects.entityManager, plus CaseManage for the starting
 * step. Flow nodes come from FlowManage, and roles and administrators from MemberQuery.
 */
using System;
using System.Collections;
using System.Linq;
using MelveTec.Security;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;
using ZalraVia.Commons.Lang;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowModel.DAO;

namespace MelveTec.EgovInterface.Runtime
{
    /// <summary>
    /// 运行时信息查询句柄
    /// </summary>
    public class RuntimeQuery
    {
       
        static RuntimeQuery m_Instance;

        /// <summary>
        /// 运行时查询单例
        /// </summary>
        public static RuntimeQuery Instance
        {
            get
            {
                // Created on the first read and reused afterwards.
                if (m_Instance == null)
                    m_Instance = new RuntimeQuery();
                return m_Instance;
            }
        }
        /// <summary>
        /// 校验给定用户是否有权办理给定步骤,流程ID,和StepID0为辅助校验字段
        /// 特殊情况[StepID0&lt;1  则 校验用户是否有新建权限]
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="FlowID"></param>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool CheckCanDoThisStep(int UserID, int FlowID, int StepID0)
        {
            //是系统级超级管理员
            if (MemberQuery.IsSuperAdmin(UserID))
            {
                return true;
            }
            // A StepID0 below 1 means the user wants to start a case in FlowID. The user qualifies
            // if they are in any role granted permission on that flow's first activity; no roles
            // or no match gives false. FlowID is read only on this path.
            if (StepID0 < 1)
            {
                long FirstActiveID = FlowManage.GetFirstActiveIDByFlowID(FlowID);
                MwFlowRolePurview[] arrRolePurview = SysObjects.ModelEntityObject.GetActivityPermissions((int)FirstActiveID);
                if (arrRolePurview != null && arrRolePurview.Length>0)
                {                    
                    foreach (MwFlowRolePurview rolepurview in arrRolePurview)
                    {
                        string GroupCode = MemberQuery.GetRoleCodeByRoleID(rolepurview.GroupID);
                        if (MemberQuery.IsUserInRole(Convert.ToInt32(UserID), GroupCode))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            MwCaseStep MwStep = SysObjects.entityManager.GetCaseStepInfo(StepID0);
            // The step must exist, have HistoryTag 0 and be current. Any other state refuses the
            // user before ownership is checked.
            if (MwStep == null
                || MwStep.HistoryTag != 0
                || !MwStep.isCurrent()
                )
            {
                return false;
            }
            //是否被审核过
            if (SysObjects.workflow.IsReadOnly(MwStep.ActiveID))
            {
                return false;
            }

           

            //不需要保证是当前步骤
            if (
                MwStep.UnderTakeManID == UserID
                && MwStep.UnderTakeManID == MwStep.MainUnderTakeManID
                )
            {
                return true;
            }

            //被委托
            if (
                MwStep.EntrustID == UserID
                )
                return true;
            // This is reached only after the direct cases fail: the user being both undertaker and
            // main undertaker, or being the step's EntrustID. The last chance is an agency grant
            // from the undertaker for this activity, checked by the workflow object.
            return SysObjects.workflow.Entrust_CheckCanAgenThisNode(UserID, MwStep.UnderTakeManID, MwStep.ActiveID);
        }
        /// <summary>
        /// 得到办理流转信息 方向FullBits{ "1":退回 "2":通行 "4":办结 "8":转办 "16":子流程 "32":回收 } 
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="Mask"></param>
        /// <returns></returns>
        public HandoverDirection[] GetStepHandoverDirection(long StepID0, long Mask)
        {
            // Returns null when the step is missing. Otherwise it returns an array, possibly
            // empty, whose entries follow mask-bit order. Example: Mask 3 on a step with
            // SequenceNo 2 gives -1 then 0.
            MwCaseStep MwStep = SysObjects.entityManager.GetCaseStepInfo(StepID0);
            MwFlowNode node = MwStep == null ? null : FlowManage.GetFlowNodeInfo(MwStep.ActiveID);
            if (MwStep == null) return null;
            ArrayList Collections = new ArrayList();
            #region 退回
            if ((Mask & 1) == 1)
            {
                if (MwStep.SequenceNo >= 1)
                    Collections.Add((HandoverDirection)(-1));
            }
            #endregion

            #region 通行
            if ((Mask & 2) == 2)
            {
                Collections.Add((HandoverDirection)(0));
            }
            #endregion

            #region 办结
            if ((Mask & 4) == 4)
            {
                // Bit 4 adds direction 1 only when the step's activity is not an end node.
                if (node.NodeType != (int)FlowNodeType.EndNode)
                    Collections.Add((HandoverDirection)(1));

            }
            #endregion

            #region 转办 第一个节点不行

            if ((Mask & 8) == 8)
            {
                // Bit 8 adds -4 for a step past sequence 0 that is not on the flow's first
                // activity. It also adds 4 when the step's HandOverTo already equals -4, so both
                // can appear together.
                bool isFirst = FlowManage.CheckIsFirstActivity(MwStep.ActiveID);
                if (MwStep.SequenceNo > 0 && !isFirst)
                {
                    Collections.Add((HandoverDirection)(-4));
                }
                if (MwStep.HandOverTo == Convert.ToInt32((HandoverDirection)(-4)))
                {
                    Collections.Add((HandoverDirection)(4));
                }

            }
            #endregion

            #region 子流程处理
            if ((Mask & 16) == 16)
            {
                // Bit 16 adds 5 on a sub-flow node. It adds -5 when the step belongs to a child
                // flow, with ParentFlowID above 0, and its activity has no next nodes.
                if (node.NodeType == Convert.ToInt32(FlowNodeType.SubFlowNode))
                {
                    Collections.Add((HandoverDirection)(5));
                }

                if (MwStep.ParentFlowID > 0)
                {
                    MwFlowNode[] NextNodes = FlowManage.GetNextActives(MwStep.ActiveID);
                    if (NextNodes == null || NextNodes.Length == 0)
                    {
                        Collections.Add((HandoverDirection)(-5));
                    }
                }
            }

            #endregion

            #region 回收

            if ((Mask & 32) == 32)
            {
                // Bit 32 adds 2 when the undertaker is in the section-chief role group, and adds
                // -2 when HandOverTo already equals 2.
                if (MemberQuery.IsUserInRole(MwStep.UnderTakeManID, WorkFlowConst.SextionchiefGroupCode))
                {
                    Collections.Add((HandoverDirection)(2));
                }
                if (MwStep.HandOverTo == Convert.ToInt32((HandoverDirection)(2)))
                {
                    Collections.Add((HandoverDirection)(-2));
                }

            }
            #endregion

            // ArrayList.ToArray with the enum type builds a typed HandoverDirection array, which
            // the as cast then returns.
            return Collections.ToArray(typeof(HandoverDirection)) as HandoverDirection[];
        }
        /// <summary>
        /// 得到之前步骤对应的过去的活动ID 返回Hashtable Activities[ActiveName]=ActiveID
        /// 如果后续有分支 可能出现前溯有多个之前办结的步骤
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public Hashtable GetStepFrontActivities(long StepID0)
        {
            // Zero or negative IDs, a missing step, or a null done-ID array all give null. A case
            // whose done list is empty gives an empty table.
            if (StepID0 <= 0) return null;
            MwCaseStep MwStep = CaseManage.GetCaseStepInfo(StepID0);
            if (MwStep == null) return null;
            int[] DoneIDs = SysObjects.entityManager.GetCaseStepDoneID0s(MwStep.CaseNo);
            if (DoneIDs != null)
            {
                //前趋的活动ID
                //信息获取是否为前趋有有效性全部开放由校验控制
                Hashtable Activities = new Hashtable();
                foreach (int doneID in DoneIDs)
                {
                    MwCaseStep temp = SysObjects.entityManager.GetCaseStepInfo(doneID);
                    if (temp != null)
                    {
                        // Only finished steps with a lower SequenceNo than the given step count,
                        // so branches can contribute several earlier activities. Two nodes with
                        // the same name keep the ID written last. Example: done steps at sequences
                        // 1 and 2 on nodes A (10) and B (11), queried from sequence 3, give {A:10,
                        // B:11}.
                        if (temp.SequenceNo < MwStep.SequenceNo)
                        {
                            MwFlowNode node = FlowManage.GetFlowNodeInfo(temp.ActiveID);
                            if (node != null)
                            {
                                Activities[node.Name] = node.ID;
                            }
                        }
                    }
                }
                return Activities;
            }
            return null;
        }
    }
   

}
