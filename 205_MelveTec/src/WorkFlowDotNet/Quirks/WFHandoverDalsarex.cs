/*
 * Hands a case step over to the users chosen for the next activities. HandOverStepEntry validates
 * the choice through WFHandOverChecking and refuses collection lines whose chosen user did not
 * distribute the case. It then builds one new step per acceptor through WFHandOverDotNet with
 * rising sequence numbers and hands the case over. Afterwards it records each new step's
 * organisation, checks collection pairing on the new steps and sends the queued notices. Errors
 * come back as message text, and null means success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel;
using ZalraVia.Commons;
using MelveTec.Membership;
using MelveTec.Communication;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Cache;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using ZalraVia.QuickDataBase.Meta;
using IUserService = MelveTec.Membership.IMembershipQuery;

namespace MelveTec.WorkFlowDotNet.Quirks
{
    #region  class WFHandoverDalsarex 办件步骤移交
    /// <summary>
    /// 办件步骤的移交
    /// </summary>
    /// <remarks>专用于工作流的后台接口功能
    ///          足以支持移交,查询,返回
    /// </remarks>
    public class WFHandoverDalsarex
    {
        /// <summary>
        /// The single handler given to the constructor; the checking and handover objects are built
        /// on it too.
        /// </summary>
        private  IDataBaseHandler m_handler; 


        private WFHandOverChecking m_WFHandOverChecking;
        private WFHandOverDotNet m_WFHandOverDotNet;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mask">安全参数</param>
        public WFHandoverDalsarex(string mask)
            : this(mask, DbContexMgr.DbHandler)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mask">安全参数</param>
        public WFHandoverDalsarex(string mask, IDataBaseHandler handler)
        {
            // Only the two accepted mask values, compared ignoring case, get past this point;
            // anything else, including null, throws.
            if (string.Compare(mask, "monstrosity", true) != 0
                && string.Compare(mask, "国土专用", true) != 0)
                throw new Exception("mask 错误，请勿使用本类型及其方法");
            this.m_handler = handler;

             // Handover work goes to the factory's WFHandOverDotNet object, while checks use a
             // separate WFHandOverChecking built directly on the handler.
             WorkflowFactory _factory = new WorkflowFactory(m_handler);
            m_WFHandOverDotNet = _factory.WFHandOverDotNetObject;
            m_WFHandOverChecking = new WFHandOverChecking(m_handler);
        }
        #region 产生工单

        /// <summary>
        /// 合并完成后检查配对性
        /// </summary>
        /// <param name="EventList"></param>

        private void CheckCollectionPair(LANDFLOWGLOB[] EventList)
        {
            // Each new step is checked by WFCheck in turn. A failing step is reverted, and a
            // passing step moves other waiting steps of its case and activity into history.
            WFCheck wfcheck = new WFCheck(m_handler);
            string Message = "";
            foreach (LANDFLOWGLOB step in EventList)
            {
                long nID0 = Convert.ToInt64(step.ID0);
                if (!wfcheck.WFCheckCollectPair(nID0, out Message))
                {
                    // A failed pairing puts the step back to state 2, and the next lines drop it
                    // from the doing list.
                    step.XianZhuangBiaoZhi = 2;//删除失败则回复

                    DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(step,m_handler);
                    dao.Save();

                    //返回待领取

                    string strSql = "delete from FLOWDOINGCASE where Id0=" + step.ID0;
                    // Removes the step from FLOWDOINGCASE so it is no longer in anyone's doing
                    // list.
                    m_handler.ExecuteNonQuery(strSql);

                    WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(step.ID0);
                }
                else
                {
                    LANDFLOWGLOB tmpStep = new LANDFLOWGLOB();
                    tmpStep.AnJianBianHao = step.AnJianBianHao;
                    tmpStep.HuoDongID = step.HuoDongID;
                    // With state 2 set on the filter entity, only steps of this case and activity
                    // that are still in state 2 are read.
                    tmpStep.XianZhuangBiaoZhi = 2;

                    DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(tmpStep, m_handler);
                    List<LANDFLOWGLOB> list = dao.GetArrayList();
                    if (list != null && list.Count > 0)
                    {
                        foreach (LANDFLOWGLOB wait in list)
                        {
                            //设置状态为历史中
                            wait.XianZhuangBiaoZhi = 0;

                            // dao is retargeted to each waiting step, which is set to 0, saved and
                            // refreshed in the cache one at a time, outside any transaction scope.
                            dao.SetEntity(wait);
                            dao.Save();
                            WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(wait.ID0);
                        }
                    }
                }

            }

        }
        #endregion

        #region 工单移交

        /// <summary>
        /// 检查流程合并是否符合要求
        /// </summary>
        /// <param name="handinfo"></param>
        /// <param name="AcceptorPacks"></param>
        /// <returns></returns>
        /// <remarks>
        ///     若是汇总线路,则检查 确保 文件都是由 这些用户负责分发的
        /// </remarks>
        private string CheckHandover(HandOverInfoStru handinfo, ActivityAndUserPolymer[] AcceptorPacks)
        {
            // Only acceptor activities reached by a line flagged IsCollection are checked. For
            // those, a step of this case must already exist at that activity with MelveVelBanRen
            // equal to the chosen user. Otherwise the first such acceptor ends the check with a
            // message naming that user. A null line or any other flag passes.
            int nCurrUserActiveId = handinfo.ActiveID;

            FlowRoute flowroute = WorkflowModelObjects.CreateFlowRoute(m_handler);

            foreach (ActivityAndUserPolymer polymer in AcceptorPacks)
            {
                int nDestUserActiveId = polymer.ActivityID;

                LineStruct line = flowroute.GetLineBetweenNodes(nCurrUserActiveId, nDestUserActiveId);
                if (line != null && line.BackFlag == (int)LeadBackFlag.IsCollection)
                {
                    // 通过线路检查 是否是汇总线路

                    LANDFLOWGLOB XingA = new LANDFLOWGLOB();
                    XingA.AnJianBianHao = handinfo.CaseNo;
                    XingA.HuoDongID = nDestUserActiveId;
                    XingA.MelveVelBanRen = polymer.UserID;

                    DAO4LANDFLOWGLOB ldao = new DAO4LANDFLOWGLOB(XingA, m_handler);
                    List<LANDFLOWGLOB> eventlist = ldao.GetArrayList();
                    if (eventlist == null || eventlist.Count == 0)
                    {
                        //由该成办人分发的数据集合不存在,为汇总线路，且该成办人没有记录
                        MembershipContext context = new MembershipContext();
                        IUserService membership = context.CreateMembershipQuery(m_handler);
                        string UserFullName = membership.GetUserNameByID(polymer.UserID);
                        string strErr = "当前的办理步骤不是由用户{0}分发的，因此不能交给此用户进行汇总!请重新选择!";
                        return string.Format(strErr, UserFullName);

                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 进行步骤的移交
        /// </summary>
        /// <param name="handinfo">当前办理的步骤内容</param>
        /// <param name="AcceptorPacks">下一步骤办理人信息的数组</param>
        /// <returns></returns>
        public string HandOverStepEntry(HandOverInfoStru handinfo, ActivityAndUserPolymer[] AcceptorPacks)
        {
            //检查移交是否合法

            string ret = m_WFHandOverChecking.CheckHandoverData(handinfo, ref AcceptorPacks);
            // CheckHandoverData takes AcceptorPacks by ref, so everything below uses the array it
            // leaves behind.
            if (!string.IsNullOrEmpty(ret))
            {
                return ret;
            }

            //检查当前案件步骤是否完毕
            handinfo = m_WFHandOverChecking.EnsureHandoverStep(handinfo);
        
                //检查合并数据
            ret = CheckHandover(handinfo, AcceptorPacks);
            if (!string.IsNullOrEmpty(ret))
            {
                return ret;
            }

         
            
            //查案件信息

            CoreDataDAO coreDataDAO = new CoreDataDAO(m_handler);
            // The current step row is read once and passed to SaveEventInfo for every new step.
            LANDFLOWGLOB eventStep = coreDataDAO.GetRecordFromTableStep(handinfo.ID0);


            //创建步骤项

            LANDFLOWGLOB[] eventList = new LANDFLOWGLOB[AcceptorPacks.Length];
            // seqnum starts at the case maximum plus one and is raised before each use. With a
            // maximum of 5 and two acceptors, the new steps get 7 and 8.
            long seqnum = m_WFHandOverDotNet.GetMaxSequenceNum(handinfo.CaseNo) + 1;
            // SaveEventInfo fills messagelist, and it is sent only on the success branch below.
            Hashtable messagelist = new Hashtable();
            for (int i = 0; i < AcceptorPacks.Length; i++)
            {
                seqnum += 1;
                // eventList starts with null entries, and each entry is filled through ref by
                // SaveEventInfo.
                m_WFHandOverDotNet.SaveEventInfo(ref eventList[i],ref messagelist, handinfo, AcceptorPacks[i], eventStep, seqnum);
            }
                       
            //进行事件移交
            ret = m_WFHandOverDotNet.HandOverCase(handinfo.ID0, eventList, handinfo);

            // Runs before ret is examined, so department rows are inserted whatever HandOverCase
            // returned.
            SaveStepDepartmentInfo(eventList, AcceptorPacks, m_handler);
            //发送办件提醒消息
            if (!string.IsNullOrEmpty(ret))
            {
                // A non-empty ret is returned as it is; the pairing check and the notices are
                // skipped.
                return ret;
            }
            else
            {
                //检查配对性
                CheckCollectionPair(eventList);

                //通知“第二步骤参与人”待领取案件任务
                WFHandOverDotNet.SendMsgFromHashtable(messagelist, handinfo);
                // null is the success value, in line with the message-text returns above.
                return null;
            }


        }
        
        #endregion

        #region 保存案件下一步办事部门信息

        /// <summary>
        /// For each step, the first acceptor whose UserID equals the step's undertaker supplies
        /// ExtendedInfo as the organisation id. A step with no match, or with an empty value, gets
        /// no row; if two acceptors share a user, only the first one counts.
        /// </summary>
        internal static void SaveStepDepartmentInfo(LANDFLOWGLOB[] steps, ActivityAndUserPolymer[] AcceptorPacks, IDataBaseHandler handler)
        {
            string strSql = " insert into flow_pm_endtime(ID0,机构ID)values({0},'{1}')";

            if (steps != null && AcceptorPacks != null)
            {
                foreach (LANDFLOWGLOB step in steps)
                {
                    int stepID0 = Convert.ToInt32(step.ID0);
                    int chengbanrenId = Convert.ToInt32(step.ChengBanRenID);
                    string depId = "";
                    foreach (ActivityAndUserPolymer p in AcceptorPacks)
                    {
                        if (p.UserID == chengbanrenId)
                        {
                            depId = p.ExtendedInfo;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(depId))
                    {
                        // Single quotes in the id are doubled before it goes into the quoted
                        // literal, so a'b is written as a''b.
                        string sql = string.Format(strSql, stepID0, depId.Replace("'", "''"));
                        try
                        {
                            // A failing insert is logged together with its SQL text and then
                            // skipped, so the remaining steps are still tried and the caller never
                            // sees the error.
                            handler.ExecuteNonQuery(sql);
                        }
                        catch (Exception e)
                        {
                            string Errinfo = "执行SQL出错，SQL：" + sql;
                            logger.Error(Errinfo, e);
                        }
                    }
                }

            }

        }
        /// <summary>
        /// Shared static logger, used by the error path of SaveStepDepartmentInfo.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MelveTec.WorkFlowDotNet.Quirks.WFHandoverDalsarex));
        #endregion
    }
    #endregion
}
