/*
 * Withdraws a handover: the steps passed on from a given step are removed, and that step is put
 * back into the being-handled state. One overload withdraws every successor whose previous step is
 * the given step; the other withdraws a single named successor. Both first refuse if any affected
 * successor has been started, finished or bundled, and return the reason as text; on success they
 * return null. The deletions, the reset of the current step and its return to the doing list run
 * inside one DbTransactionScope on the shared handler, and the step cache is refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel;
using ZalraVia.Commons;
using MelveTec.Membership;
using MelveTec.Communication;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Cache;
using MelveTec.WorkFlowDotNet.Entity;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using ZalraVia.QuickDataBase.Meta;
using CommunicationType = MelveTec.Communication.SendMsgType;
namespace MelveTec.WorkFlowDotNet.Quirks
{
    #region  class WFDriversSupplement 特殊需求驱动
    /// <summary>
    /// WFDrivers 的补充实现
    /// </summary>
    public class WFDriversSupplement
    {
        /// <summary>
        /// All four helpers are built in the constructor over the same handler that the transaction
        /// scopes below use.
        /// </summary>
        private CoreDataDAO m_CoreDataDAO;
        private IDataBaseHandler m_handler;
        private WFMembersAgent m_MembersAgent;
        private MetaLogic m_MetaLogic;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mask">安全参数</param>
        public WFDriversSupplement(string mask)
            : this(mask, DbContexMgr.DbHandler)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mask">安全参数</param>
        /// <param name="handler">数据库操作对象</param>
        public WFDriversSupplement(string mask, IDataBaseHandler handler)
        {
            // The mask must equal one of two fixed strings, compared ignoring case. Any other
            // value, including null, throws before any helper is built.
            if (string.Compare(mask, "monstrosity", true) != 0
                && string.Compare(mask, "国土专用", true) != 0)
                throw new Exception("mask 错误，请勿使用本类型及其方法");
            this.m_handler = handler;
            m_MembersAgent = new WFMembersAgent(m_handler);
            m_CoreDataDAO = new CoreDataDAO(m_handler);
            m_MetaLogic = new MetaLogic(m_handler);
        }

        /// <summary>
        /// 撤回办件流程
        /// </summary>
        /// <param name="StepID0">当前待办中的步骤的ID</param>
        /// <returns>成功返回null，错误返回错误提示信息</returns>
        public string DrawBackCaseStep(long StepID0)
        {
            LANDFLOWGLOB tmpStep = new LANDFLOWGLOB();
            // The entity acts as the query filter. With only PRESTEP set to StepID0, the list read
            // below holds the steps whose previous step is StepID0, that is, its successors.
            tmpStep.PRESTEP = Convert.ToInt32(StepID0);//PRESTEP：前一个Step的ID


            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(tmpStep, m_handler);

            #region 检查状态是否允许撤回
            List<LANDFLOWGLOB> listStep = dao.GetArrayList();
            if (listStep == null || listStep.Count == 0)
                return "没有找到此案件步骤的后继步骤信息。";

            // Every successor must still be untouched: current tag 1 or 2, history tag 0, no
            // finish time, and FenZuID not above zero. One failing successor stops the whole
            // withdrawal before anything is written.
            for (int i = 0; i < listStep.Count; i++)
            {
                LANDFLOWGLOB step = listStep[i];
                //XianZhuangBiaoZhi 1. 正在办理 2. 刚办理完 5. 签收
                //LiShiBiaoZhi（历史标志）：0 未办理过 1 已经办理过
                if (!((step.XianZhuangBiaoZhi == 1 || step.XianZhuangBiaoZhi == 2) &&
                     step.LiShiBiaoZhi == 0) || !string.IsNullOrEmpty(step.YiBanShiJian))
                {
                    return "此案件已经办理，不能再撤回！";
                }
                if (step.FenZuID > 0)
                {
                    return "此案件已经被组卷，不能再撤回！";
                }
            }
            #endregion

            // The same DAO gets a fresh entity whose only key is ID0, so the next read returns the
            // current step itself.
            tmpStep = new LANDFLOWGLOB();
            tmpStep.ID0 = Convert.ToInt32(StepID0);
            dao.SetEntity(tmpStep);

            List<LANDFLOWGLOB> listCurrentStep = dao.GetArrayList();
            if (listCurrentStep == null || listCurrentStep.Count == 0)
                return "没有找到此案件信息。";


            LANDFLOWGLOB currentStep = listCurrentStep[0];
            // Set to 1 (being handled) only in memory here; it is written by the Save inside the
            // transaction.
            currentStep.XianZhuangBiaoZhi = 1;//重新设置案件为正常状态

            // The current undertaker's name is looked up before the transaction and used as the
            // sender name on each notice.
            string nowUserName = m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(currentStep.ChengBanRenID));

            using (DbTransactionScope ts = new DbTransactionScope(m_handler))
            {
                // 撤回操作
                for (int i = 0; i < listStep.Count; i++)
                {
                    LANDFLOWGLOB step = listStep[i];
                    CommunicationType communicationType = CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(Convert.ToInt32(step.ChengBanRenID));
                    // SendMsgType is treated as bit flags. The notice goes out only when the
                    // InnerMessage bit is set in the successor undertaker's type, even if other
                    // channel bits are set too.
                    int x = (int)communicationType & (int)CommunicationType.InnerMessage;
                    if (x == (int)CommunicationType.InnerMessage)
                    {
                        CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(
                            Convert.ToInt32(step.ChengBanRenID),
                            Convert.ToInt32(currentStep.ChengBanRenID),
                            nowUserName,
                            "案件[" + currentStep.AnJianMingCheng + "]被我撤回了。",
                            MessageType.Info);
                    }
                    // Because dao is retargeted to each successor in turn, it must be pointed back
                    // at currentStep before the Save below.
                    dao.SetEntity(step);
                    dao.Delete();
                    m_CoreDataDAO.DeleteRecordFromTableDoing(step.ID0);
                }

                //设置案件状态为办理中
                dao.SetEntity(currentStep);
                // After saving, the current step is put back on the doing list so it shows as
                // pending again.
                dao.Save();

                //存储办件流程
                m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(currentStep.ID0));

                ts.Complete();
            }
            // Only StepID0's cache entry is refreshed here.
            WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(StepID0);
            return null;
        }

        /// <summary>
        /// 撤回办件流程
        /// </summary>
        /// <param name="StepID0">当前步骤的ID</param>
        /// <param name="TargetStepId">要撤回的后继步骤的ID</param>
        /// <returns>成功返回null，错误返回错误提示信息</returns>
        public string DrawBackCaseStep(long StepID0, long TargetStepId)
        {
            // Checks use the MwCaseStep entities; the writes below use LANDFLOWGLOB rows read
            // again by ID0.
            MwCaseStep step = m_CoreDataDAO.GetStepEntity(StepID0);
            MwCaseStep targetStep = m_CoreDataDAO.GetStepEntity(TargetStepId);
            if (step == null || targetStep == null)
            {
                return "找不到步骤[" + StepID0 + "]或[" + TargetStepId + "]";
            }
            // The target must be a direct successor: its PreStep has to equal the ID of StepID0's
            // step.
            if (targetStep.PreStep != step.ID)
            {
                return "步骤[" + StepID0 + "]不是步骤[" + TargetStepId + "]的前一步骤！";
            }

            //XianZhuangBiaoZhi 1. 正在办理 2. 刚办理完 5. 签收
            //LiShiBiaoZhi（历史标志）：0 未办理过 1 已经办理过
            if (!((targetStep.CurrentTag == 1 || targetStep.CurrentTag == 2) &&
                 targetStep.HistoryTag == 0) || !string.IsNullOrEmpty(targetStep.GongZuoSuoHuaShiJian))
            {
                return "此案件已经办理，不能再撤回！";
            }
            // Same eligibility rules as the single-argument overload, but only the target is
            // checked and removed. Other successors of StepID0 stay in place.
            if (targetStep.BinderID > 0)
            {
                return "此案件已经被组卷，不能再撤回！";
            }

            LANDFLOWGLOB tmpStep = new LANDFLOWGLOB();
            tmpStep.ID0 = Convert.ToInt32(TargetStepId);
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(tmpStep, m_handler);
            //要删除的步骤
            LANDFLOWGLOB delStep = dao.GetOne();

            // The same dao is reused with ID0 = StepID0 to fetch the current step that will be
            // modified.
            tmpStep = new LANDFLOWGLOB();
            tmpStep.ID0 = Convert.ToInt32(StepID0);
            dao.SetEntity(tmpStep);
            //当前步骤，要修改
            LANDFLOWGLOB curStep = dao.GetOne();
            string nowUserName = m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(curStep.ChengBanRenID));
            
            using (DbTransactionScope ts = new DbTransactionScope(m_handler))
            {
                //要删除的步骤
                m_CoreDataDAO.DeleteRecordFromTableStep(delStep.ID0);
                // The target is removed from the step table and the doing table through
                // CoreDataDAO, not through the DAO's Delete.
                m_CoreDataDAO.DeleteRecordFromTableDoing(delStep.ID0);

                //设置案件状态为办理中
                curStep.XianZhuangBiaoZhi = 1;
                dao.SetEntity(curStep);
                dao.Save();

                //存储办件流程
                m_MetaLogic.TranOneCaseStepToFlowDoingCase(curStep.ID0);

                ts.Complete();
            }
            
            // In this overload the notice is sent after the transaction block, and the cache
            // entries of both steps are refreshed.
            CommunicationType communicationType = CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(delStep.ChengBanRenID);
            int x = (int)communicationType & (int)CommunicationType.InnerMessage;
            if (x == (int)CommunicationType.InnerMessage)
            {
                CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(
                    delStep.ChengBanRenID,
                    curStep.ChengBanRenID,
                    nowUserName,
                    "案件[" + curStep.AnJianMingCheng + "]被我撤回了。",
                    MessageType.Info);
            }
            WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(StepID0);
            WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(TargetStepId);
            return null;
        }
    }
    #endregion
}
