/*
 * Supplements an already finished step: extra users receive new steps at multi-person activities
 * after the normal handover has happened. HandOverStepEntry runs CheckData, which refuses
 * archived, still-current or batched cases and any user who already holds or held the activity. It
 * then builds the new steps through WFHandOverDotNet and saves them in HandOverCase inside one
 * DbTransactionScope. Each new step points back to the supplemented step, gets a time limit and
 * joins the doing list, and department rows and notices follow. Failures return message text, and
 * success returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel;
using ZalraVia.Commons;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Entity;
using ZalraVia.QuickDataBase.Meta;

namespace MelveTec.WorkFlowDotNet.Quirks
{
    #region  class WFSupplement 案件事件的补充移交
    /// <summary>
    /// 案件事件的补充移交
    /// </summary>
    /// <remarks>
    /// 功能：补充移交之存在与补充接收之存在
    /// ---------------------------------
    /// 1. 案件步骤 S 到 N1 N2 N3 .............. Nn
    /// 说明：1） 原来事件S出现1次，是指执行过程中不能忘了该事件
    ///      2)   补充之后的时间必须比事件N执行时间要早，且事件N达到汇分条件
    /// 案例：假设允许审批和收费同时进行
    ///       A(接收咨询 可以有) --> B(领证  没有) --> C（缴费  没有)  结果只可能是领证[补充接收]之后再进行缴费
    ///       假如我们其实可以不收费就领证   我们允许[领证补充移交]到[领证待办箱中去]（实质就是将该文件作为一个堤坝永远不让领证走完）
    /// 注意：但是如果先领证，则不允许[收费补充移交]，因为触发条件不符合流程模型
    /// 
    /// 满足两种情况
    /// Second:
    ///     1. 将此案件以step复制一份
    ///     2. 将其状态设置为待办中
    ///     3. 将当前步骤删除
    ///     
    ///     
    /// 2. N1 N3 Nn 到 S
    /// 说明：1） 汇总门限期待执行中的N1，但是其门限随着S事件的产生而减小
    ///       2)    到达条件后N转向S
    /// 案例： N是收费S是更正申请书，本来缴费与领证是分开的，但是现在我们提前到领证之前先进行缴费，而汇集后还是进行领证
    ///        实际上类似用户线下先交费（如果交费之后算作是一个事件，那么这里其实就等于用户补了一个交费事件）
    /// 给出条件：只要当前案件没有事件分支汇集过来，允许进行补充
    /// </remarks>
    public class WFSupplement
    {
        private CoreDataDAO m_CoreDataDAO;
        private WorkflowFactory m_factory;
        private IDataBaseHandler m_handler;
        private WFMembersAgent m_MembersAgent;
        private WFDrivers m_WFDrivers;
        private WFHandOverChecking m_WFHandOverChecking;
        private WFHandOverDotNet m_WFHandOverDotNet;

        #region VA ( 构造 )
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mask">安全参数</param>
        public WFSupplement(string mask)
            : this(mask, DbContexMgr.DbHandler)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mask">安全参数</param>
        public WFSupplement(string mask, IDataBaseHandler handler)
        {
            // The constructor throws unless the mask matches one of the two accepted strings,
            // ignoring case; a null mask throws as well.
            if (string.Compare(mask, "monstrosity", true) != 0
                && string.Compare(mask, "国土专用", true) != 0)
                throw new Exception("mask 错误，请勿使用本类型及其方法");
            this.m_handler = handler;

            // The checking, handover and driver objects all come from one WorkflowFactory built on
            // the given handler.
            m_factory = new WorkflowFactory(m_handler);
            m_WFHandOverChecking = m_factory.WFHandOverCheckingObject;
            m_WFHandOverDotNet = m_factory.WFHandOverDotNetObject;
            m_WFDrivers = m_factory.WFDriversObject;
            m_MembersAgent = new WFMembersAgent(m_handler);
            m_CoreDataDAO = new CoreDataDAO(m_handler);
        }

        #endregion

        #region GF ( 补充移交 )

        #region LF ( 检查补充移交数据 )

        /// <summary>
        ///  检查补充移交数据
        /// </summary>
        /// <param name="handinfo"></param>
        /// <param name="AcceptManCode"></param>
        /// <returns></returns>
        private string CheckData(HandOverInfoStru handinfo,
                                     ref ActivityAndUserPolymer[] AcceptManCode)
        {
            // Rejects a negative ID0. Zero passes here and relies on the step lookup below.
            if (handinfo.ID0 < 0)
            {
                return "Argument [handinfo] is Invalid";
            }

            if (AcceptManCode == null || AcceptManCode.Length == 0)
            {
                return "未选择任何数据";
            }
            MwCaseStep step = m_CoreDataDAO.GetStepEntity(handinfo.ID0);
            if (step == null)
            {
                return "Argument [handinfo] is Invalid";
            }

            //历史标志 0--未归档 1--已归档
            if (step.HistoryTag == 1)
            {
                // History tag 1 means the case is archived or about to be, so supplementing is
                // refused.
                return "当前案卷即将归档或已经归档，不能进行增补移交操作!";
            }

            //工作锁化时间 
            if (step.isCurrent())
            {
                // A step that is still current cannot be supplemented; only a finished step can.
                return "当前步骤正在办理状态，不能进行增补移交操作!";
            }
            // Any batch id above zero means the case belongs to a combined file, which this path
            // refuses.
            if (new CaseBatchDeal(m_handler).GetCaseBatchID(step.ID) > 0)
            {
                return "组合案卷不支持增补方式移交！";
            }
            WFHandOverChecking wfhook = new WFHandOverChecking(m_handler);
            // The array is passed by ref down from HandOverStepEntry, so repeats removed here are
            // also gone from the array the caller loops over.
            wfhook.FilterRepeatSelectedItem(ref AcceptManCode);

            //若是补充移交   进一步检查以下内容
            string ret = CheckSelectedItem(handinfo, AcceptManCode);
            if (!string.IsNullOrEmpty(ret))
            {
                return ret;
            }

            return null;

        }

        /// <summary>
        ///  检查补充移交数据
        /// </summary>
        /// <param name="handinfo"></param>
        /// <param name="Items"></param>
        /// <returns></returns>
        private string CheckSelectedItem(
           HandOverInfoStru handinfo,
           ActivityAndUserPolymer[] Items)
        {

            long TheCurrnetStepEID = Convert.ToInt64(handinfo.ID0);
            int NowHuoDongID = handinfo.ActiveID;
            if (Items == null || Items.Length == 0)
            {
                return "未选择任何数据";
            }

            //补充移交的最终目的是为了可以方便用户的"工作量(工时)统计分析"
            //因此他并不会增加输入的时间

            #region  补充形成事件  若该条造型 已经形成 则补充事件合法否则不合法

            Hashtable ht = new Hashtable();

            // Groups the chosen user ids by activity id. For example, picks (7,u1), (7,u2), (9,u3)
            // give 7→[u1,u2] and 9→[u3], so each activity node is fetched once.
            foreach (ActivityAndUserPolymer acceptpolymer in Items)
            {
                ArrayList persons = ht[acceptpolymer.ActivityID] as ArrayList;
                if (persons == null)
                {
                    persons = new ArrayList();
                    persons.Add(acceptpolymer.UserID);
                    ht[acceptpolymer.ActivityID] = persons;
                }
                else
                {
                    persons.Add(acceptpolymer.UserID);
                }



            }

            #region  一步步检查

            // The current step supplies the case number for the duplicate lookups below.
            MwCaseStep currentStep = m_CoreDataDAO.GetStepEntity(TheCurrnetStepEID);
            WFModelAgent wfagent = new WFModelAgent(m_handler);

            foreach (int theActivityID in ht.Keys)
            {
                MwFlowNode node = wfagent.GetActivityById(theActivityID);
                // Every target activity must be of the Personfile cooperation kind; the first one
                // that is not ends the check with its name.
                if (node.CooperateFlag != Convert.ToInt32(NodeCooperateFlag.Personfile))
                {
                    return "活动[" + node.Name + "]不是多人接收多人办理方式，不支持增补方式移交";
                }

                ArrayList persons = ht[theActivityID] as ArrayList;
                foreach (int apersonid in persons)
                {
                    // Filter by case, activity and undertaker. Any row found means the user holds
                    // or held this activity in this case, so the whole supplement is refused.
                    LANDFLOWGLOB gjAnyItem = new LANDFLOWGLOB();
                    gjAnyItem.AnJianBianHao = currentStep.CaseNo;
                    gjAnyItem.HuoDongID = theActivityID;
                    gjAnyItem.ChengBanRenID = apersonid;

                    DAO4LANDFLOWGLOB lcldao = new DAO4LANDFLOWGLOB(gjAnyItem, m_handler);

                    List<LANDFLOWGLOB> tempvector = lcldao.GetArrayList();
                    if (tempvector != null && tempvector.Count > 0)
                    {
                        string personname = m_MembersAgent.GetUserNameByUserID(apersonid);
                        return "用户[" + personname + "]正在办理或曾经办理过此活动,不能再次以增补方式移交!";
                    }
                }


            }
            #endregion
            #endregion

            return null;
        }


        #endregion

        #region HandOver ( 案件事件移交 )
        /// <summary>
        /// 案件事件移交 
        /// </summary>
        /// <param name="NowDoingStepID0">当前待办中的步骤的ID</param>
        /// <param name="eventList">事件</param>
        /// <returns>案件事件移交</returns>
        private string HandOverCase(int NowDoingStepID0, LANDFLOWGLOB[] eventList)
        {
            // A null list is skipped. The method returns an empty string on every path that ends
            // normally.
            if (eventList != null)
            {
                //查询案件信息
                LANDFLOWGLOB XingA = m_CoreDataDAO.GetRecordFromTableStep(NowDoingStepID0);

                using (DbTransactionScope ts = new DbTransactionScope(m_handler))
                {
                    #region Transaction
                    MetaLogic lcl = new MetaLogic(m_handler);

                    foreach (LANDFLOWGLOB gjAnyItem in eventList)
                    {
                        //重设文件收取责任人
                        gjAnyItem.MelveVelBanRen = gjAnyItem.ChengBanRenID;
                        // Each new step is given its undertaker as MelveVelBanRen and linked back
                        // through PRESTEP, the field the first withdrawal overload in
                        // WFDriversSupplement filters on.
                        gjAnyItem.PRESTEP = NowDoingStepID0;//设置前一步骤的ID
                        // Uses the database clock, read once per step.
                        gjAnyItem.ChengBanShiJian = DbContexMgr.GetDbDateTime(m_handler);//默认成办时间为移交时间
                        DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(gjAnyItem, m_handler);
                        dao.Save();

                        // The time limit is taken from the step's ShiXian, and the step is then
                        // put on the doing list, inside the same scope as the save.
                        lcl.UpdateStepTimeLimite(Convert.ToInt64(gjAnyItem.ID0), Convert.ToDouble(gjAnyItem.ShiXian));
                        lcl.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(gjAnyItem.ID0));
                    }
                    ts.Complete();
                    #endregion
                }
            }

            return "";


        }
        /// <summary>
        /// 办件步骤的移交  之  开始方法
        /// </summary>
        /// <param name="handinfo">案件事件移交信息</param>
        /// <param name="AcceptorPacks">ActivityAndUserPolymer</param>
        /// <returns>string</returns>
        public string HandOverStepEntry(HandOverInfoStru handinfo,
            ActivityAndUserPolymer[] AcceptorPacks)
        {

            //检查移交是否合法
            string ret = CheckData(handinfo, ref AcceptorPacks);
            if (!string.IsNullOrEmpty(ret))
            {
                return ret;
            }

            //检查当前案件步骤是否完毕
            handinfo = m_WFHandOverChecking.EnsureHandoverStep(handinfo);

            //查案件信息
            LANDFLOWGLOB eventStep = m_CoreDataDAO.GetRecordFromTableStep(handinfo.ID0);

            //创建步骤项
            LANDFLOWGLOB[] eventList = new LANDFLOWGLOB[AcceptorPacks.Length];
            // Same numbering as the normal handover: with a case maximum of 3 and one acceptor,
            // the new step gets 5.
            long seqnum = m_WFHandOverDotNet.GetMaxSequenceNum(handinfo.CaseNo) + 1;
            Hashtable messagelist = new Hashtable();
            for (int i = 0; i < AcceptorPacks.Length; i++)
            {
                seqnum += 1;
                // Fills eventList[i] through ref and adds the acceptor's notice to messagelist.
                m_WFHandOverDotNet.SaveEventInfo(ref eventList[i],ref messagelist, handinfo, AcceptorPacks[i], eventStep, seqnum);
            }

            //进行事件移交
            ret = HandOverCase(handinfo.ID0, eventList);

            // Reuses WFHandoverDalsarex's helper for department rows. This path runs no
            // CheckHandover or collection-pairing step.
            WFHandoverDalsarex.SaveStepDepartmentInfo(eventList, AcceptorPacks,m_handler);
            //发送办件提醒消息
            if (!string.IsNullOrEmpty(ret))
            {
                return ret;
            }
            else
            {
                // Notices are sent after HandOverCase's transaction block has finished.
                WFHandOverDotNet.SendMsgFromHashtable(messagelist, handinfo);

                return null;
            }
        }

        #endregion

        #endregion

    }
    #endregion
}
