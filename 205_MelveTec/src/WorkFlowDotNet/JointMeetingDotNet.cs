/*
 * Hands a workflow case over from its current step record to one or more next step records,
 * including joint-review steps where several people work the same activity. SubmitToMeeting builds
 * the next-step records from the acceptors, with SaveEventInfo also collecting notification texts,
 * then calls HandOverCase. HandOverCase runs HandOverOneCase, or HandOverCaseGroup for grouped
 * steps, inside one database transaction scope. HandOverOneCase closes the current step through
 * UpDateInfoBeforeHandOver, inserts each new step, and merges it with an open record of the same
 * handler when CheckCombin finds one. It then refreshes the case's back-transfer totals. IDs of
 * the handed-over steps are gathered in m_ID0ToRefresh, and their cache entries are refreshed only
 * when the handover returns no error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using MelveTec.Communication;
using MelveTec.DataTblCtrlLayer;
using MelveTec.Managment;
using MelveTec.Membership;
using MelveTec.WorkFlowCensorate;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Cache;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Caller;
using MelveTec.WorkFlowModel.Entity;
using ZalraVia.Commons.Lang;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Basic;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 如果有会审发生的话，调用这些方法，注意：此类是个工具类，使用前先从WorkflowFactory中得到该类实例
    /// </summary>
    internal class JointMeetingDotNet
    {
        /// <summary>
        /// Node types compared with MwFlowNode.NodeType in SaveEventInfo to detect leaving a
        /// subflow (exit) and entering one (entry).
        /// </summary>
        private const int SubFlowExitNodeType = 2;
        private const int SubFlowEntryNodeType = 3;

        /// <summary>
        /// IDs of the current steps passed to HandOverOneCase, shared state on this instance:
        /// HandOverCase refreshes their cache entries and clears the list after a handover that
        /// returned no error.
        /// </summary>
        private System.Collections.ArrayList m_ID0ToRefresh = new System.Collections.ArrayList();
        private CoreDataDAO m_CoreDataDAO;
        private WorkflowFactory m_Factory;
        private IDataBaseHandler m_handler;
        private WFMembersAgent m_MembersAgent;
        private MetaLogic m_MetaLogic;

        /// <summary>
        /// All helpers are built on the factory's database handler, the same handler HandOverCase
        /// opens its transaction scope on.
        /// </summary>
        public JointMeetingDotNet(WorkflowFactory factory)
        {
            m_Factory = factory;
            m_handler = factory.DbHandler;
            m_MetaLogic = new MetaLogic(m_handler);
            m_MembersAgent = new WFMembersAgent(m_handler);
            m_CoreDataDAO = new CoreDataDAO(m_handler);
        }


        /// <summary>
        /// Decides whether the new step eve should merge with a record already open at its
        /// activity, going by the target node's cooperation mode. isCombin is set when an open
        /// record at that case and activity has eve's handler. arrBinAn returns those open records,
        /// cut down to the one match in Every mode or null if Every finds none. An error text comes
        /// back only in Combin mode, when open records exist and none belongs to eve's handler;
        /// otherwise the result is an empty string.
        /// </summary>
        private string CheckCombin(out bool isCombin, out List<LANDFLOWGLOB> arrBinAn, LANDFLOWGLOB eve)
        {
            isCombin = false;
            arrBinAn = null;
            MwFlowNode nodeAccepter = new WFModelAgent(m_handler).GetActivityById(Convert.ToInt32(eve.HuoDongID));
            // The entity filled here is the query template for DAO4LANDFLOWGLOB: case number,
            // target activity, current flag 1 and history flag 0.
            LANDFLOWGLOB temp = new LANDFLOWGLOB();
            temp.AnJianBianHao = eve.AnJianBianHao;
            temp.HuoDongID = eve.HuoDongID;
            temp.XianZhuangBiaoZhi = 1;
            temp.LiShiBiaoZhi = 0;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(temp, m_handler);
            arrBinAn = dao.GetArrayList();

            if (arrBinAn != null && arrBinAn.Count > 0)
            {
                // Many mode: all open records stay in arrBinAn, and isCombin only marks that eve's
                // handler already holds one of them.
                if (nodeAccepter.CooperateFlag == Convert.ToInt32(NodeCooperateFlag.Many))
                {
                    foreach (LANDFLOWGLOB stru in arrBinAn)
                    {
                        if (stru.ChengBanRenID == eve.ChengBanRenID)
                        {
                            isCombin = true;
                            break;
                        }
                    }
                }
                else if (nodeAccepter.CooperateFlag == Convert.ToInt32(NodeCooperateFlag.Every))
                {
                    // Every mode: arrBinAn is narrowed to the single record of eve's handler so
                    // CombinTwoRecord merges with that one, or set to null when the handler has
                    // none.
                    LANDFLOWGLOB matched = null;
                    foreach (LANDFLOWGLOB stru in arrBinAn)
                    {
                        if (stru.ChengBanRenID == eve.ChengBanRenID)
                        {
                            isCombin = true;
                            matched = stru;
                            break;
                        }
                    }
                    if (isCombin)
                    {
                        arrBinAn = new List<LANDFLOWGLOB>();
                        arrBinAn.Add(matched);
                    }
                    else
                    {
                        arrBinAn = null;
                    }
                }
                else if (nodeAccepter.CooperateFlag == Convert.ToInt32(NodeCooperateFlag.Combin))
                {
                    // Combin mode: positive handler IDs are collected so the error text can name
                    // who already holds the case. For example, open records for users 7 and 9 and
                    // an eve for user 4 yield an error naming users 7 and 9.
                    bool exist = false;
                    System.Collections.ArrayList arr = new System.Collections.ArrayList();
                    foreach (LANDFLOWGLOB stru in arrBinAn)
                    {
                        if (stru.ChengBanRenID == eve.ChengBanRenID)
                        {
                            exist = true;
                            isCombin = true;
                            break;
                        }
                        if (stru.ChengBanRenID > 0)
                        {
                            arr.Add(stru.ChengBanRenID);
                        }
                    }
                    if (!exist)
                    {
                        string combinMemName = ArrayHelper.ArrayToString(m_MembersAgent.GetUserNameByUserID(arr.ToArray(typeof(int)) as int[]), ' ');
                        return "下一结点设置为'一个接受一人办理'模式，已有'" + combinMemName + "'承办此案件，您不能把案件移交到其它用户";
                    }
                }
            }
            // An empty string means no error; HandOverOneCase tests the result with
            // String.IsNullOrEmpty.
            return "";
        }

        /// <summary>
        /// Points the open record at the next activity back to the current step and resets its
        /// limit and start time, then stamps the matching FLOWDOINGCASE row with the previous
        /// handler's name and node name. Returns an error text if the handler's name or the node
        /// name is missing, otherwise null.
        /// </summary>
        private string CombinCase(LANDFLOWGLOB landNowDoing, string nodeNameNowDoing, LANDFLOWGLOB NextLand, MwFlowNode nodeNext)
        {
            //更新上一条环节记录状态
            string name = m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(landNowDoing.ChengBanRenID));
            if (String.IsNullOrEmpty(name))
            {
                return "当前承办人不存在";
            }
            string nodenameTemp = nodeNameNowDoing;
            if (nodenameTemp == null)
            {
                return "当前结点不存在";
            }
            DateTime timeNow = DbContexMgr.GetDbDateTime(m_handler);

            // Parameters bind in order: PRESTEP gets the current step ID0, 时限 the next node's time
            // limit, 承办时间 the database time; then the case number and the next step's activity
            // select the open rows.
            string sql1 = "update LANDFLOWGLOB set PRESTEP=?,时限=?,承办时间=? where 案件编号=? and 活动id=? and 现状标志=1";
            ParameterizedSQL parsql1 = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                sql1,
                new object[]{
					landNowDoing.ID0.ToString(),
					nodeNext.TimeLimit.ToString(),timeNow,landNowDoing.AnJianBianHao,
					NextLand.HuoDongID});
            m_handler.ExecuteNonQuery(parsql1.SQL, parsql1.Parameters);

            //更新FLOWDOINGCASE表
            sql1 = "update FLOWDOINGCASE set 承办时间=?, 剩余时限=活动时限 ,前承办人=?,前活动=? where 案件编号=? and 活动id=? ";
            // 剩余时限 is reset from the row's own 活动时限 column, so the remaining time restarts at the
            // full activity limit.
            parsql1 = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                sql1,
                new object[]{timeNow,name,nodenameTemp,landNowDoing.AnJianBianHao,NextLand.HuoDongID});
            m_handler.ExecuteNonQuery(parsql1.SQL, parsql1.Parameters);
            return null;
        }

        /// <summary>
        /// Merges the new step eve into the open record held by the same handler. eve takes over
        /// that record's elapsed times and stays current, the old record is closed and removed from
        /// the doing table, and eve is moved into FLOWDOINGCASE. Nothing happens if no record in
        /// arrBinAn has eve's handler.
        /// </summary>
        private void CombinTwoRecord(List<LANDFLOWGLOB> arrBinAn, LANDFLOWGLOB eve)
        {
            LANDFLOWGLOB temp = null;
            foreach (LANDFLOWGLOB stru in arrBinAn)
            {
                if (stru.ChengBanRenID == eve.ChengBanRenID)
                {
                    temp = stru;
                    break;
                }
            }
            if (temp != null)
            {
                eve.YiBanShiJian = temp.YiBanShiJian;
                eve.GongZuoSuoHuaShiJian = temp.GongZuoSuoHuaShiJian;
                eve.XianZhuangBiaoZhi = 1;
                DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(eve, m_handler);
                dao.Save();
                // dao is pointed at the old record's entity, so this second Save writes the closed
                // flag to that record.
                temp.XianZhuangBiaoZhi = 0;
                dao.SetEntity(temp);
                dao.Save();
                m_CoreDataDAO.DeleteRecordFromTableDoing(Convert.ToInt64(temp.ID0));
                m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(eve.ID0));
                // Both records changed state here, so the cache entries of both are refreshed
                // directly instead of through m_ID0ToRefresh.
                WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(eve.ID0);
                WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(temp.ID0);
            }
        }

        /// <summary>
        /// Returns the highest LiuShuiHao among the case's step records, or -1 when none are found,
        /// so callers adding 1 get 0 for a case without steps. Steps numbered 3, 7 and 5 give 7.
        /// </summary>
        internal int GetMaxSequenceNum(string CaseNo)
        {
            LANDFLOWGLOB temp = new LANDFLOWGLOB();
            temp.AnJianBianHao = CaseNo;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(temp, m_handler);
            List<LANDFLOWGLOB> steps = dao.GetArrayList();
            int max = -1;
            if (steps != null)
            {
                foreach (LANDFLOWGLOB step in steps)
                {
                    if (step.LiuShuiHao > max)
                    {
                        max = Convert.ToInt32(step.LiuShuiHao);
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// 主方法 
        /// </summary>
        /// <param name="NowDoingStepID0">当前流程步骤</param>
        /// <param name="eventList">流程移交后的下一流程步骤</param>
        /// <returns>移交是否成功，如有错误会返回错误信息</returns>
        public string HandOverCase(int NowDoingStepID0, LANDFLOWGLOB[] eventList)
        {
            // A null list means there is nothing to hand over, and it is reported as success with
            // an empty string.
            if (eventList == null)
            {
                return "";
            }
            string message = "";
            // 检查移交合法性

            message = m_Factory.WFHandOverCheckingObject.CheckLineGroup(NowDoingStepID0, eventList);

            if (string.IsNullOrEmpty(message))
            {
                LANDFLOWGLOB tempStep = m_CoreDataDAO.GetRecordFromTableStep(NowDoingStepID0);

                // 在事务中管理
                using (DbTransactionScope scope = new DbTransactionScope(m_handler))
                {
                    // A step with FenZuID 0 is not grouped and is handed over alone with no group
                    // ID array; otherwise every step in its group is handed over together.
                    if (tempStep.FenZuID == 0)
                    {
                        int[] arraNull = null;
                        message = HandOverOneCase(NowDoingStepID0, eventList, ref arraNull);
                    }
                    else
                    {
                        message = HandOverCaseGroup(NowDoingStepID0, Convert.ToInt32(tempStep.FenZuID), eventList);
                    }
                    // Complete is called only when no error text came back, so an error message or
                    // an exception leaves the scope uncompleted.
                    if (string.IsNullOrEmpty(message))
                    {
                        scope.Complete();
                    }
                }
                // The cache refresh runs after the scope is closed, and only on success, using the
                // IDs HandOverOneCase collected. The list is then cleared so the next call starts
                // empty.
                if (string.IsNullOrEmpty(message))
                {
                    if (m_ID0ToRefresh != null && m_ID0ToRefresh.Count > 0)
                    {
                        foreach (object temp in m_ID0ToRefresh)
                        {
                            WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(Convert.ToInt64(temp));
                        }
                        m_ID0ToRefresh.Clear();
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// 移交分组案件时，调用此内部方法
        /// </summary>
        /// <param name="NowDoingCaseID0">当前流程步骤</param>
        /// <param name="CurrentFenZuID">移交人在审批页面时看到的流程步骤的分组号</param>
        internal string HandOverCaseGroup(int NowDoingCaseID0, int CurrentFenZuID, LANDFLOWGLOB[] eventList)
        {

            // Loads the step records sharing this group ID; the current step is among them and is
            // skipped in the loop below.
            LANDFLOWGLOB temp = new LANDFLOWGLOB();
            temp.FenZuID = CurrentFenZuID;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(temp, m_handler);
            List<LANDFLOWGLOB> arrList = dao.GetArrayList();

            #region 移交至多分支案件

            // arrFZ has one zero slot per event. The first HandOverOneCase call fills slot j with
            // the ID0 of the new step it creates for event j, and later calls use that ID as the
            // FenZuID of branch j. With two events and three grouped steps, each branch ends up as
            // one group of three new steps keyed by the first new step's ID0.
            int[] arrFZ = null;
            arrFZ = new int[eventList.Length];
            string message = HandOverOneCase(NowDoingCaseID0, eventList, ref arrFZ);

            #endregion 移交至多分支案件

            // The loop stops as soon as a call returns an error text; HandOverOneCase returns null
            // on success, which IsNullOrEmpty accepts.
            for (int i = 0; string.IsNullOrEmpty(message) && i < arrList.Count; i++)
            {
                LANDFLOWGLOB landTemp = arrList[i];

                for (int j = 0; j < eventList.Length; j++)
                {
                    // HandOverOneCase saves and changes the events it receives, so each grouped
                    // step gets new entities. Activity, handler, opinion, limit, flags and
                    // direction come from event j; case data come from the grouped step.
                    LANDFLOWGLOB eventUse = new LANDFLOWGLOB();
                    eventUse.LiuChengID = landTemp.LiuChengID;
                    eventUse.HuoDongID = eventList[j].HuoDongID;
                    eventUse.ChengBanRenID = eventList[j].ChengBanRenID;
                    eventUse.ChengBanYiJian = eventList[j].ChengBanYiJian;
                    eventUse.ShiXian = eventList[j].ShiXian;
                    eventUse.LiShiBiaoZhi = eventList[j].LiShiBiaoZhi;
                    eventUse.XianZhuangBiaoZhi = eventList[j].XianZhuangBiaoZhi;
                    eventUse.YiJiaoFangXiang = eventList[j].YiJiaoFangXiang;
                    eventUse.AnJianBianHao = landTemp.AnJianBianHao;
                    eventUse.AnJianMingCheng = landTemp.AnJianMingCheng;
                    eventUse.ChengBanShiJian = landTemp.ChengBanShiJian;
                    eventUse.YanChiShiJian = landTemp.YanChiShiJian;
                    eventUse.AnJianZhuangTai = landTemp.AnJianZhuangTai;
                    eventUse.BaoLiuZiDuan1 = landTemp.BaoLiuZiDuan1;
                    eventUse.MuLiuChengRuKouID0 = landTemp.MuLiuChengRuKouID0;
                    // Every event built for one grouped step gets the same number, max+1, because
                    // nothing is saved between the reads in this inner loop. PRESTEP is set again
                    // by HandOverOneCase to the same grouped step ID.
                    eventUse.LiuShuiHao = GetMaxSequenceNum(landTemp.AnJianBianHao) + 1;
                    eventUse.PRESTEP = landTemp.ID0;
                    eventList[j] = eventUse;
                }
                // 不用重复处理
                if (landTemp.ID0 != NowDoingCaseID0)
                {
                    message = HandOverOneCase(Convert.ToInt32(landTemp.ID0), eventList, ref arrFZ);
                }
            }

            #region 更新当前被移交分组流程中的所有分组紧固案件数

            // Slots still at 0 are skipped. For each group ID, the doing row with that ID0 has
            // 绑定案件个数 set to the count of step records carrying that group ID.
            foreach (int fzid in arrFZ)
            {
                if (fzid != 0)
                {
                    string sqlTemp = " Select count(*) From " + LANDFLOWGLOB.TableName + " Where 分组ID=" + fzid;
                    string strSQl2 = " update " + FLOWDOINGCASE.TableName + " set 绑定案件个数=(" + sqlTemp + ") where ID0=" + fzid;
                    m_handler.ExecuteNonQuery(strSQl2);
                }
            }

            #endregion 更新当前被移交分组流程中的所有分组紧固案件数

            // A null success result from HandOverOneCase is turned into an empty string here.
            return message ?? "";
        }

        /// <summary>
        /// 该方法含有事务。移交案件时，调用该方法，如果是一对多次移交，只用于分组中的第一次移交。
        /// 此函数供内部调用和外部接口类调用
        /// 
        /// </summary>
        /// <param name="NowDoingCaseID0">当前进行中的流程步骤</param>
        /// <param name="eventList">移交后生成的新流程步骤</param>
        /// <param name="NewID0s">移交后生成的新流程步骤的ID0列表，便于分组时使用。</param>
        internal string HandOverOneCase(int NowDoingCaseID0, LANDFLOWGLOB[] eventList, ref int[] NewID0s)
        {
            System.Diagnostics.Debug.Assert(NowDoingCaseID0 > 0);
            // The current step ID is queued before any change, so HandOverCase can refresh it once
            // the whole handover has succeeded.
            m_ID0ToRefresh.Add(NowDoingCaseID0.ToString());
            // 获得要移交的当前案卷

            LANDFLOWGLOB landNowDoing = m_CoreDataDAO.GetRecordFromTableStep(NowDoingCaseID0);
            // The current step is closed before any new step is inserted; on a Many node this also
            // closes all other open records at its activity.
            WFModelAgent agent = new WFModelAgent(m_handler);
            // 移交模型中当前节点
            MwFlowNode nodeNowDoing = agent.GetActivityById(landNowDoing.HuoDongID);

            // 提交移交后更新一些关键信息
            UpDateInfoBeforeHandOver(landNowDoing, nodeNowDoing);

            // j is the event's index, so NewID0s[j] pairs each event with the same branch slot
            // across the calls made for a group.
            int j = -1;
            foreach (LANDFLOWGLOB eve in eventList) //对每个ｅｖｅｎｔ结构进行数据插入等动作
            {
                j++;
                bool isCombin = false;
                List<LANDFLOWGLOB> arrBinAn = null;

                // An error from CheckCombin returns at once. By then the current step is closed
                // and earlier events are saved; HandOverCase then leaves its scope uncompleted.
                string message = CheckCombin(out isCombin, out arrBinAn, eve);
                if (!String.IsNullOrEmpty(message))
                {
                    return message;
                }

                // On a Many node, the new step takes the first positive MelveVelBanRen among the
                // open records there, or 0 when there are none; on any other node it takes the
                // step's own handler. Open records with values 0 and 12 give 12.
                if (agent.GetActivityById(Convert.ToInt32(eve.HuoDongID)).CooperateFlag == Convert.ToInt32(NodeCooperateFlag.Many))
                {
                    if (arrBinAn == null || arrBinAn.Count == 0)
                    {
                        eve.MelveVelBanRen = 0;
                    }
                    else
                    {
                        foreach (LANDFLOWGLOB temp in arrBinAn)
                        {
                            if (temp.MelveVelBanRen > 0)
                            {
                                eve.MelveVelBanRen = temp.MelveVelBanRen;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    eve.MelveVelBanRen = eve.ChengBanRenID;
                }
                // PRESTEP links the new step back to the step it came from, and its start time
                // comes from the database clock.
                eve.PRESTEP = NowDoingCaseID0;

                eve.ChengBanShiJian = DbContexMgr.GetDbDateTime(m_handler);
                DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(eve, m_handler);

                // 插入LandFlowDoing一行数据
                dao.Save();

                // 更新时限
                m_MetaLogic.UpdateStepTimeLimite(Convert.ToInt64(eve.ID0), Convert.ToDouble(eve.ShiXian));

                // Group IDs apply only when the caller passed an array. The first call for a group
                // stores each new step's own ID0 in NewID0s[j] and in its FenZuID; later calls
                // copy that value. The record is then saved a second time with it.
                if (NewID0s != null)
                {
                    #region 设置FenZuID

                    if (NewID0s[j] == 0)
                    {
                        NewID0s[j] = Convert.ToInt32(eve.ID0);
                        eve.FenZuID = NewID0s[j];
                    }
                    else
                    {
                        eve.FenZuID = NewID0s[j];
                    }

                    dao.SetEntity(eve);
                    dao.Save();

                    #endregion 设置FenZuID
                }

                // 合并一家
                if (isCombin)
                {
                    // A merged step reaches FLOWDOINGCASE through CombinTwoRecord; other steps are
                    // moved there directly.
                    CombinTwoRecord(arrBinAn, eve);
                }
                else
                {
                    // 更新流程实例
                    m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(eve.ID0));
                }
            }

            # region 提交移交后统一更新一些关键信息
            // Runs once after all events, so the case's back-transfer counts include every record
            // written above.
            UpDateCaseInfoAfterHandOver(landNowDoing.AnJianBianHao);
            # endregion                
            return null;
        }

        /// <summary>
        /// True only when at least two events target ActiveID; a null list, or one with fewer than
        /// two entries, gives false. Events for activities 5, 5 and 8 give true for ActiveID 5 and
        /// false for ActiveID 8.
        /// </summary>
        private static bool IsHandleOverToMutiPersonInOneActiveID(LANDFLOWGLOB[] eventList, int ActiveID)
        {
            if (eventList == null || eventList.Length < 2)
            {
                return false;
            }
            else
            {
                int n = 0;
                for (int i = 0; i < eventList.Length; i++)
                {
                    if (eventList[i].HuoDongID == ActiveID)
                    {
                        n++;
                    }
                }
                return n > 1;
            }
        }

        //保存流程步骤信息
        #region SaveEventInfo

        //@param[out]   WLandStruFlowStepRecord结构
        //			   WLandInfoOfActivity结构
        //			   ProNo
        internal void SaveEventInfo(ref LANDFLOWGLOB wEvent, ref Hashtable SendMsgList,
            HandOverInfoStru handinfo, ActivityAndUserPolymer AcceptorInfoPack, LANDFLOWGLOB CurStep, long ProNo)
        {
            // ActivityID 0 is rejected with ArgumentNullException, as is a null message table.
            if (AcceptorInfoPack.ActivityID == 0)
            {
                throw new ArgumentNullException("RoleName_UserGroupCode");
            }
            if (SendMsgList == null)
            {
                throw new ArgumentNullException("SendMsgList");
            }

            String CaseNo = handinfo.CaseNo;
            int FlowID = handinfo.FlowID;
            WFModelAgent agent = new WFModelAgent(m_handler);
            // Limits are stored in work days. A preset limit is in hours and is divided by the
            // default hours per work day, so 16 hours at 8 hours a day becomes 2.0. Without a
            // preset, the acceptor node's TimeLimit is used as is.
            double timlim = 0.0;
            // 如果有预设置时限
            if (AcceptorInfoPack.Preset_TimeLimite > 0)
            {
                // 此处换算成工作日单位
                timlim = AcceptorInfoPack.Preset_TimeLimite / m_Factory.WorkDayObject.GetDefaultWorkHoursOneDay();
            }
            else
            {
                timlim = agent.GetActivityById(AcceptorInfoPack.ActivityID).TimeLimit;
            }
            HandoverDirection dire = handinfo.HandDirect;
            // wEvent is replaced with a new entity, which the caller's array slot receives through
            // ref. The new step is open (XianZhuangBiaoZhi 1, LiShiBiaoZhi 0) and links back to
            // the current step.
            wEvent = new LANDFLOWGLOB();
            wEvent.AnJianBianHao = CaseNo;
            wEvent.AnJianMingCheng = CurStep.AnJianMingCheng;
            wEvent.AnJianZhuangTai = CurStep.AnJianZhuangTai;
            wEvent.DuBanID = CurStep.DuBanID;
            wEvent.YiJiaoFangXiang = Convert.ToInt32(dire, CultureInfo.CurrentCulture);
            wEvent.XianZhuangBiaoZhi = 1;
            wEvent.LiShiBiaoZhi = 0;
            wEvent.ShiXian = timlim;
            wEvent.PRESTEP = CurStep.ID0;
            wEvent.LiuShuiHao = Convert.ToInt32(ProNo);
            wEvent.LiuChengID = FlowID;
            wEvent.HuoDongID = AcceptorInfoPack.ActivityID;
            wEvent.ChengBanShiJian = DbContexMgr.GetDbDateTime(m_handler);
            wEvent.ChengBanYiJian = handinfo.CaseOption;
            wEvent.ChengBanRenID = AcceptorInfoPack.UserID;
            wEvent.BeiZhu = "";

            // FenZuID is cleared only for an ungrouped current step; for a grouped one it stays at
            // the default and HandOverOneCase sets it later.
            if (CurStep.FenZuID == 0)
            {
                wEvent.FenZuID = 0;
            }

            MwFlowNode curNode = agent.GetActivityById(Convert.ToInt32(CurStep.HuoDongID));
            // A step inside a subflow carries its parent entry step in MuLiuChengRuKouID0, which
            // decides the new step's flow and link below.
            if (CurStep.MuLiuChengRuKouID0 > 0)
            {
                //子结点的此结点结束,此时path为退出子流程
                if (curNode.NodeType == SubFlowExitNodeType && dire == HandoverDirection.OutFromSubFlow)
                {
                    // When leaving the subflow, the new step returns to the entry step's flow and
                    // drops the link. If the entry step is not found, the flow ID from handinfo
                    // stays.
                    MwCaseStep stepEntity = m_CoreDataDAO.GetStepEntity(CurStep.MuLiuChengRuKouID0);
                    if (stepEntity != null)
                    {
                        wEvent.MuLiuChengRuKouID0 = 0;
                        wEvent.LiuChengID = stepEntity.FlowID;
                    }
                }
                else if (curNode.NodeType != SubFlowExitNodeType)
                {
                    // Other nodes inside the subflow pass the link on; an exit node handed over in
                    // another direction passes nothing.
                    wEvent.MuLiuChengRuKouID0 = CurStep.MuLiuChengRuKouID0;
                }
            }
            // When entering a subflow, the current step becomes the new step's entry link and the
            // flow ID switches to the acceptor node's flow.
            if (curNode.NodeType == SubFlowEntryNodeType && dire == HandoverDirection.InToSubFlow)
            {
                //进入子流程,改变此步骤所选择的path,此step不为进入子流程,改为一个子流程接受结点
                MwFlowNode curNode4SubFlow = agent.GetActivityById(AcceptorInfoPack.ActivityID);
                wEvent.MuLiuChengRuKouID0 = CurStep.ID0;
                wEvent.LiuChengID = curNode4SubFlow.FlowID;
            }

            //代理工作
            int SenderUserID = AcceptorInfoPack.UserID;
            ArrayList arrList = new ArrayList();
            // arrList receives the delegation chain for this user and activity, and its last entry
            // is the final delegate. That delegate is recorded in BaoLiuZiDuan1 when it differs
            // from the acceptor, while ChengBanRenID keeps the acceptor.
            new EntrustCtrl(m_handler).GetThisMissionEntrustTo(SenderUserID, Convert.ToInt32(wEvent.HuoDongID, CultureInfo.CurrentCulture), ref arrList);
            if (arrList[arrList.Count - 1].ToString() != SenderUserID.ToString())
            {
                wEvent.BaoLiuZiDuan1 = arrList[arrList.Count - 1].ToString();
            }
            // A non-empty opinion gets the resource prefix before it is appended to each message
            // text.
            if (!String.IsNullOrEmpty(handinfo.CaseOption))
            {
                handinfo.CaseOption = MelveTec.WorkFlowDotNet.Properties.Resources.HandOverCaseOption + handinfo.CaseOption;
            }
            string CaseName = CurStep.AnJianMingCheng;
            // Without delegation only the acceptor is told, and not when the acceptor is the
            // current user; a user already in the table keeps the first message.
            if (arrList.Count == 1)
            {
                if (SenderUserID != handinfo.CurrentManCode) //不是自己给自己发短信
                {
                    if (!SendMsgList.ContainsKey(SenderUserID))
                        SendMsgList.Add(SenderUserID, 
                            handinfo.CurrentnManName +
                            string.Format(MelveTec.WorkFlowDotNet.Properties.Resources.HandOverCaseMessage, CaseName) + handinfo.CaseOption);
                }
            }
            else
            {
                // With a delegation chain, each person is told who passed the case to them and who
                // it went on to. For a chain A,B,C: A gets the first message naming B, B gets the
                // middle message naming A and C, and C gets the last message naming B. With two
                // entries the loop does not run and i stays 1. A person already in the table
                // keeps the first message.
                int i = 1;
                if (!SendMsgList.ContainsKey(arrList[0]))
                    SendMsgList.Add(arrList[0],
                    handinfo.CurrentnManName + 
                    string.Format(MelveTec.WorkFlowDotNet.Properties.Resources.HandOverEnstruct1,CaseName, m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(arrList[1]))) + handinfo.CaseOption);
                for (i = 1; i < arrList.Count - 1; i++)//不处理最后两个人
                {
                    if (!SendMsgList.ContainsKey(arrList[i]))
                    SendMsgList.Add(arrList[i],
                        handinfo.CurrentnManName +
                        string.Format(MelveTec.WorkFlowDotNet.Properties.Resources.HandOverEnstruct2,
                        m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(arrList[i - 1])), CaseName, m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(arrList[i + 1])))
                        + handinfo.CaseOption);
                }
                if (!SendMsgList.ContainsKey(arrList[i]))
                SendMsgList.Add(arrList[i], 
                    handinfo.CurrentnManName +
                    string.Format(MelveTec.WorkFlowDotNet.Properties.Resources.HandOverEnstruct3,
                    CaseName, m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(arrList[i - 1])))
                    + handinfo.CaseOption);
            }
        }

        /// <summary>
        /// Sends each collected text as an inner message from the current user, but only to users
        /// whose send-type flags include ByInnerMsg. A null table sends nothing.
        /// </summary>
        public static void SendMsgFromHashtable(Hashtable SendMsgList, HandOverInfoStru handinfo)
        {
            if (SendMsgList != null)
            {
                foreach (int strTemp in SendMsgList.Keys)
                {
                    SendMsgType smt = CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(strTemp);
                    if ((smt & SendMsgType.ByInnerMsg) == SendMsgType.ByInnerMsg)
                    {
                        CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(strTemp, handinfo.CurrentManCode, handinfo.CurrentnManName,
                            SendMsgList[strTemp].ToString(), MessageType.byUser_InnerMessage);
                    }
                }
            }
        }

        #endregion SaveEventInfo
        /// <summary>
        /// 提交会审信息
        /// </summary>
        /// <param name="handinfo"></param>
        public string SubmitToMeeting(HandOverInfoStru handinfo, ActivityAndUserPolymer[] AcceptorPacks)
        {
            // Checks run in order, and any failure returns its text before anything is written:
            // first the data check, which can adjust AcceptorPacks, then the step rebuild, then
            // the pre-handover hook.
            string message = m_Factory.WFHandOverCheckingObject.CheckHandoverData(handinfo, ref AcceptorPacks);
            if (!string.IsNullOrEmpty(message))
            {
                return message;
            }
            // ５：如果存在一个人能办理多个环节，重建移交需要的环节信息
            handinfo = m_Factory.WFHandOverCheckingObject.EnsureHandoverStep(handinfo);
            // Step 6: 移交前置检查：
            Receipt sendFlag = new WFInjection().Handover_Before(handinfo, AcceptorPacks);
            if (!sendFlag.Pass)
            {
                return sendFlag.Reply;
            }


            // Step 7: 取数据库中CaseActiveDoing的HandOver需要的数据
            LANDFLOWGLOB CurStep = m_CoreDataDAO.GetRecordFromTableStep(handinfo.ID0);

            // 移交的下一步骤数组结构
            LANDFLOWGLOB[] eventList = new LANDFLOWGLOB[AcceptorPacks.Length];

            // proNo starts at max+1 and is incremented before each save, so the first new step
            // gets max+2. With a highest number of 5 and two acceptors, the new steps get 7 and 8.
            long proNo = GetMaxSequenceNum(handinfo.CaseNo) + 1;

            // 会审需要广播的短信
            Hashtable SendMsgList = new Hashtable();

            // Step 8: 一个活动一个活动的移交
            for (int i = 0; i < AcceptorPacks.Length; i++)
            {
                proNo++;
                // 保存即将移交的流程步骤
                SaveEventInfo(ref eventList[i], ref SendMsgList, handinfo, AcceptorPacks[i], CurStep, proNo);
            }

            // Step 11: 开始移交
            message = HandOverCase(handinfo.ID0, eventList);

            // 移交失败
            if (!String.IsNullOrEmpty(message))
            {
                // On a handover failure no messages are sent and the post hook is not called.
                return message;
            }

            // Step 12: 广播短信
            SendMsgFromHashtable(SendMsgList, handinfo);

            // 移交结束后，回调接口
            Receipt sendFlagPost = new WFInjection().Handover_End(handinfo, AcceptorPacks);
            // The post hook runs after the transaction and the messages, so a failing reply is
            // returned while the handover stays done.
            if (!sendFlagPost.Pass)
            {
                return sendFlagPost.Reply;
            }

            return null;
        }

        /// <summary>
        /// 在移交操作返回之前更新如下信息（与此类中的UpDateInfoBeforeHandOver函数的功能类似。区别：
        /// 返回后调用的函数没有事务控制，而此函数可以在事务中调用。）
        /// 　＊案件的时限＊，
        /// 　＊回退次数＊
        /// </summary>
        /// <param name="CaseNo"></param>
        private string UpDateCaseInfoAfterHandOver(string CaseNo)
        {            
           
            //2、统计所属案件回退信息,更新环节回退次数和回退总次数
            MwCaseInfo caseEntity = m_CoreDataDAO.GetCaseEntity(CaseNo);
            // A missing case throws, which leaves the transaction in HandOverCase uncompleted.
            if (caseEntity == null)
            {
                throw new Exception("案件信息表中未找到此案件信息!");                
            }
            // The spare day count is written into the SQL text with two decimals, so 3.456 becomes
            // 3.46.
            double TimeLimit=caseEntity.getCaseSpareDay();

            // 环节回退最大次数 is the largest count of back-transfers (移交方向 -1) at any one activity, and
            // 回退总次数 is their total. Two back-transfers at one activity and one at another give 2
            // and 3; COALESCE gives 0 when there are none.
            string strSQL = "Update FLOW_CASEINFO set 环节回退最大次数=COALESCE((select max(回退次数) from (select 活动ID,Count(*) AS 回退次数 from Landflowglob "
                + " where 案件编号 =? AND 移交方向=-1 group by 活动ID) t),0)"
                + ",回退总次数=(select Count(*) from Landflowglob where 案件编号 =? AND 移交方向=-1)"
                + ",案件时限=" + string.Format("{0:F2}", TimeLimit) + " where 案件编号=?";
            ParameterizedSQL parsql = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                strSQL,
                new object[]{ CaseNo, CaseNo, CaseNo });
            m_handler.ExecuteNonQuery(parsql.SQL, parsql.Parameters);

            return null;
        }

        /// <summary>
        /// 一个步骤移交返回之前更新一些关键信息：
        /// 　流程实际用时，
        /// 　耗时小时数，
        /// 　时限小时数
        /// </summary>
        private string UpDateInfoBeforeHandOver(LANDFLOWGLOB landNowDoing, MwFlowNode nodeNowDoing)
        {

            // Closes the current step: removes it from FLOWDOINGCASE and marks its record done
            // with the limit and time spent. On a Many node it also closes every other open record
            // at the same activity.
            string strSQL = null;

            #region 删除当前正在进行的活动

            // 如果是会审　这里需要判断　
            if (nodeNowDoing.CooperateFlag.ToString() == ((int)NodeCooperateFlag.Many).ToString())
            {
                // On a Many node, every doing row of this case and activity is removed, not just
                // this step's row.
                strSQL = "delete from FLOWDOINGCASE where 案件编号=? and 活动ID=?";
                ParameterizedSQL deleteSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                    strSQL,
                    new object[]{ landNowDoing.AnJianBianHao, landNowDoing.HuoDongID });
                m_handler.ExecuteNonQuery(deleteSql.SQL, deleteSql.Parameters);
            }
            else
            {
                strSQL = "delete from FLOWDOINGCASE where ID0 =" + Convert.ToString(landNowDoing.ID0);
                m_handler.ExecuteNonQuery(strSQL);
            }

            #endregion 删除当前正在进行的活动

            #region 更新Landflowglob 现状标志 = 0

            // 在环节记录中处理信息
            MwCaseStep stepEntity = m_CoreDataDAO.GetStepEntity(landNowDoing.ID0);
            // Times are read from the step entity before the record is closed: hours spent, work
            // days left and the limit in work days.
            double timeSpend = stepEntity.GetWorkHourspend();
            double timeLeft = stepEntity.getLeftWorkDay();
            double timeLimit = stepEntity.GetWorkDaysTimeLimit();
            // 工作所花时间 holds the limit days, a whole-day count, the hours and the days. The
            // whole-day part is the day count truncated plus one: at 8 hours a day, 12 hours (1.5
            // days) gives 2 and exactly 16 hours (2 days) gives 3.
            String strhaoshi = String.Format(
                "{0},{1},{2:F2},{3:F2}", 
                Convert.ToString(timeLimit), 
                ((Int32)(m_Factory.WorkDayObject.WorkHoursToWorkDays(timeSpend) + 1)).ToString(), 
                timeSpend, m_Factory.WorkDayObject.WorkHoursToWorkDays(timeSpend));

            // 将整个环节设置为不是正在承办:更新案卷流程实例步骤记录为已经办理
            strSQL = "Update LANDFLOWGLOB set 现状标志=0,时限=?,工作所花时间=?,办结时间=? where ID0= ?";

            // 时限 receives the remaining work days with two decimals, and the row is selected by
            // this step's ID0.
            ParameterizedSQL ParmeterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                strSQL,
                new object[]{
					string.Format("{0:F2}",timeLeft),
					strhaoshi,DbContexMgr.GetDbDateTime(m_handler),
					landNowDoing.ID0
				});
            m_handler.ExecuteNonQuery(ParmeterizedSql.SQL, ParmeterizedSql.Parameters);

            #endregion 更新Landflowglob 现状标志 = 0

            #region 会审活动

            if (nodeNowDoing.CooperateFlag == Convert.ToInt32(NodeCooperateFlag.Many))
            {
                strSQL = "delete FLOWDOINGCASE where 案件编号=? and 活动ID= ?";
                ParmeterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                    strSQL,
                    new object[]{
						landNowDoing.AnJianBianHao,landNowDoing.HuoDongID
					});
                m_handler.ExecuteNonQuery(ParmeterizedSql.SQL, ParmeterizedSql.Parameters);

                // Other open records at this activity are closed with their finish time set to
                // their start time; the ID0 filter keeps the record updated above from being
                // overwritten.
                strSQL = "update LANDFLOWGLOB set 现状标志='0',办结时间=承办时间  where 案件编号=? and 活动ID=? and 现状标志<>0 and ID0<> ? ";
                ParmeterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                    strSQL,
                    new object[]{
						landNowDoing.AnJianBianHao,landNowDoing.HuoDongID,landNowDoing.ID0
					});
                m_handler.ExecuteNonQuery(ParmeterizedSql.SQL, ParmeterizedSql.Parameters);
            }

            #endregion 会审活动
            return null;
        }
    }
}
