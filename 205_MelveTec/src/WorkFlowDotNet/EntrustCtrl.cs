/*
 * Keeps FLOW_ENTRUST records, each linking a WeiTuoRenID user to a DaiLiRenID user, and their
 * per-activity FLOW_ENTRUST_TASK rows, working through DAO objects on one shared database handler.
 * Create and update write the entrust and rebuild its task rows inside one DbTransactionScope. The
 * cancel methods set ZhuangTai to STATUS.Cancel and stamp QuXiaoRiQi with database time. Whether
 * an entrust applies to an activity depends on ShengXiaoRiQi against database time, then on either
 * the ShiFouQuanQuanWeiTuo flag or the task rows, and the recursive resolver applies that rule
 * from user to user to collect every reachable agent. The array queries wrap rows into
 * MwFlowEntrust or MwFlowEntrustTask objects and return null rather than empty arrays, and
 * GetAllTaskof builds a flow/activity tree from a user's roles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelveTec.DataTblCtrlLayer;
using MelveTec.Communication;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowDotNet.Entity;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using MelveTec.WorkFlowModel;
using ZalraVia.Commons.Lang;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// Instances hold only the handler and a members agent; each method builds its own DAOs, so no
    /// entrust data is kept between calls.
    /// </summary>
    internal class EntrustCtrl
    {
        public const string AllTaskValue = "全部";
        public enum AcceptState
        {
            Accept=1,
            Refuse=-1,
            UnConfirm=0
        }

        /// <summary>
        /// This handler is passed to every DAO, DbTransactionScope and ExecuteNonQuery call here,
        /// and m_MembersAgent is built on it as well.
        /// </summary>
        IDataBaseHandler m_handler;
        WFMembersAgent m_MembersAgent;

        public EntrustCtrl(IDataBaseHandler handler)
        {
            m_handler = handler;
            m_MembersAgent = new WFMembersAgent(m_handler);
        }

        /// <summary>
        /// 是否能被委托。
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="EnUserID"></param>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        public bool CheckCanAgenThisNode(long UserID, long EnUserID, long ActiveID)
        {
            // The filter entity carries UserID as DaiLiRenID, EnUserID as WeiTuoRenID and Effect
            // status; Convert.ToInt32 throws OverflowException for ids outside int range.
            FLOW_ENTRUST ent_Entrust = new FLOW_ENTRUST();
            ent_Entrust.DaiLiRenID = Convert.ToInt32(UserID);
            ent_Entrust.WeiTuoRenID = Convert.ToInt32(EnUserID);
            ent_Entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Effect;
            FLOW_ENTRUST effEntrust = new DAO4FLOW_ENTRUST(ent_Entrust, m_handler).GetOne();
            if (effEntrust != null)
            {
                DateTime dbTime = DbContexMgr.GetDbDateTime(m_handler);
                // An entrust whose ShengXiaoRiQi is still ahead of database time does not apply
                // yet: ShengXiaoRiQi tomorrow against a database time of today returns false even
                // for a full entrust. Equal times fall through and count as effective.
                if (Convert.ToDateTime(effEntrust.ShengXiaoRiQi) > dbTime)
                {
                    return false;
                }
                else
                {
                    // ShiFouQuanQuanWeiTuo == 1 covers every activity, so the task rows are not
                    // read at all.
                    if (effEntrust.ShiFouQuanQuanWeiTuo == 1)
                        return true;

                    // For a partial entrust the result is true only if one of its
                    // FLOW_ENTRUST_TASK rows has HuoDongID equal to ActiveID; with no task rows
                    // the result is false.
                    FLOW_ENTRUST_TASK ent_EntrustTask = new FLOW_ENTRUST_TASK();
                    ent_EntrustTask.WeiTuoID = effEntrust.WeiTuoID;
                    IList<FLOW_ENTRUST_TASK> lst = new DAO4FLOW_ENTRUST_TASK(ent_EntrustTask, m_handler).GetArrayList();
                    if (lst != null && lst.Count > 0)
                    {
                        foreach (FLOW_ENTRUST_TASK entTask in lst)
                        {
                            if (Convert.ToInt64(entTask.HuoDongID) == ActiveID)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached when no effective entrust exists for the pair or no task row names the
            // activity.
            return false;
        }


        /// <summary>
        /// 创建委托。
        /// </summary>
        /// <param name="EntrustFromCode"></param>
        /// <param name="EntrustToCode"></param>
        /// <param name="manageMan"></param>
        /// <param name="IsFullTask"></param>
        /// <param name="Task"></param>
        /// <param name="StartDate"></param>
        /// <param name="IsHandCancel"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public string CreateNewEntrust(int EntrustFromCode, int EntrustToCode, int manageMan, bool IsFullTask, int[] Task, DateTime StartDate, bool IsHandCancel, string EntrustType, string remark)
        {
            // IsNew records whether a stored record for the pair was found; it only chooses which
            // message text is sent.
            bool IsNew = false;
            FLOW_ENTRUST ent_Entrust = new FLOW_ENTRUST();
            ent_Entrust.WeiTuoRenID = EntrustFromCode;
            ent_Entrust.DaiLiRenID = EntrustToCode;
            ent_Entrust.ZhuangTai = 1;
            // The lookup filters on ZhuangTai 1 for this WeiTuoRenID/DaiLiRenID pair. A found
            // record is overwritten in place rather than a second one added, and this same dao
            // saves it later.
            DAO4FLOW_ENTRUST dao = new DAO4FLOW_ENTRUST(ent_Entrust, m_handler);
            FLOW_ENTRUST entrust = dao.GetOne();
            if (entrust == null)
            {
                entrust = new FLOW_ENTRUST();
                IsNew = true;
            }
            entrust.WeiTuoRenID = EntrustFromCode;
            entrust.WeiTuoRen = m_MembersAgent.GetUserNameByUserID(EntrustFromCode);
            entrust.DaiLiRenID = EntrustToCode;
            entrust.DaiLiRen = m_MembersAgent.GetUserNameByUserID(EntrustToCode);
            // WeiTuoRiQi takes database time, the same clock the effect checks in this class
            // compare against.
            entrust.WeiTuoRiQi = DbContexMgr.GetDbDateTime(m_handler);
            // StartDate becomes ShengXiaoRiQi, the moment from which CheckCanAgenThisNode and
            // GetThisMissionEntrustTo treat the entrust as active.
            entrust.ShengXiaoRiQi = StartDate;
            entrust.ZhuGuanRenID = manageMan;
            entrust.WeiTuoLeiXing = EntrustType;
            entrust.ShiFouShouDongZhuXiao = IsHandCancel ? 1 : 0;
            entrust.BeiZhu = remark;
            entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Effect;
            entrust.ShiFouQuanQuanWeiTuo = IsFullTask ? 1 : 0;


            // reason is the tip message text: a new entrust gets EntrustReasonMsg formatted with
            // the entrust type and the all/some task label, while a reused record gets
            // EntrustModifyMsg.
            string reason="";
            string tasklist = "";
            if (IsFullTask)
            {
                tasklist = Properties.Resources.EntrustAllTask;
            }
            else
            {
                tasklist = Properties.Resources.EntrustSomeTask;
            }
            if (IsNew)
            {
                reason = string.Format(Properties.Resources.EntrustReasonMsg, entrust.WeiTuoLeiXing, tasklist);
            }
            else
            {
                reason = Properties.Resources.EntrustModifyMsg;
            }

            // Message send, entrust save and task rebuild run inside one scope; trans.Complete()
            // is reached only if every step before it finishes without throwing.
            using (DbTransactionScope trans = new DbTransactionScope(this.m_handler))
            {
                // The message goes to EntrustToCode from EntrustFromCode, carrying the WeiTuoRen
                // name filled in above.
                CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(EntrustToCode, EntrustFromCode, entrust.WeiTuoRen, reason, MessageType.TipMsg);
                dao.SetEntity(entrust);
                dao.Save();
                // Stored task rows are deleted before re-inserting, so the task set ends up equal
                // to Task, or empty for a full entrust. The entity is saved first and
                // entrust.WeiTuoID is read only after Save.
                string strSql = "Delete from FLOW_ENTRUST_TASK where 委托ID = " + entrust.WeiTuoID;
                m_handler.ExecuteNonQuery(strSql);
                // A partial entrust with null or empty Task stores no task rows, so it matches no
                // activity in CheckCanAgenThisNode or GetThisMissionEntrustTo.
                if (!IsFullTask)
                {
                    if (Task != null && Task.Length > 0)
                    {
                        foreach (int task in Task)
                        {
                            FLOW_ENTRUST_TASK tasksub = new FLOW_ENTRUST_TASK();
                            tasksub.WeiTuoID = entrust.WeiTuoID;
                            tasksub.HuoDongID = task;
                            new DAO4FLOW_ENTRUST_TASK(tasksub, m_handler).Save();
                        }
                    }
                }
                trans.Complete();
            }

            // Always returns an empty string; UpdateEntrust follows the same convention and
            // returns a non-empty text for an unknown ID.
            return "";
        }


        /// <summary>
        /// 全部（部分）委托。
        /// </summary>
        /// <param name="EntrustFromCode"></param>
        /// <param name="EntrustToCode"></param>
        /// <param name="IsFullTask"></param>
        /// <param name="Task"></param>
        /// <param name="StartDate"></param>
        /// <param name="IsHandCancel"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public string UpdateEntrust(int EntrustID0, int EntrustFromCode, int EntrustToCode, int manageMan, bool IsFullTask, int[] Task, DateTime StartDate, bool IsHandCancel, string EntrustType, string remark)
        {
            // An ID of zero or below means no stored entrust, so the call becomes a create,
            // including its pair lookup and tip message.
            if (EntrustID0 <= 0)
            {
                return CreateNewEntrust(EntrustFromCode, EntrustToCode, manageMan, IsFullTask, Task, StartDate, IsHandCancel, EntrustType, remark);
            }
            else
            {
                // Loaded by WeiTuoID alone with no status filter, so a cancelled entrust is set
                // back to Effect by the assignments below.
                FLOW_ENTRUST ent_Entrust = new FLOW_ENTRUST();
                ent_Entrust.WeiTuoID = EntrustID0;
                DAO4FLOW_ENTRUST dao = new DAO4FLOW_ENTRUST(ent_Entrust, m_handler);
                FLOW_ENTRUST entrust = dao.GetOne();
                if (entrust == null)
                {
                    // Error text is returned instead of an exception when the ID matches no
                    // record.
                    return "未知的委托ID";
                }
                entrust.WeiTuoRenID = EntrustFromCode;
                entrust.WeiTuoRen = m_MembersAgent.GetUserNameByUserID(EntrustFromCode);
                entrust.DaiLiRenID = EntrustToCode;
                entrust.DaiLiRen = m_MembersAgent.GetUserNameByUserID(EntrustToCode);
                entrust.WeiTuoRiQi = DbContexMgr.GetDbDateTime(m_handler);
                entrust.ShengXiaoRiQi = StartDate;
                entrust.ZhuGuanRenID = manageMan;
                entrust.WeiTuoLeiXing = EntrustType;
                entrust.ShiFouShouDongZhuXiao = IsHandCancel ? 1 : 0;
                entrust.BeiZhu = remark;
                entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Effect;
                entrust.ShiFouQuanQuanWeiTuo = IsFullTask ? 1 : 0;

                // Unlike CreateNewEntrust, no message is sent here; the save, delete and re-insert
                // follow the same order inside one transaction.
                using (DbTransactionScope trans = new DbTransactionScope(this.m_handler))
                {
                    dao.SetEntity(entrust);
                    dao.Save();

                    string strSql = "Delete from FLOW_ENTRUST_TASK where 委托ID = " + entrust.WeiTuoID;
                    m_handler.ExecuteNonQuery(strSql);

                    if (!IsFullTask)
                    {
                        if (Task != null && Task.Length > 0)
                        {
                            foreach (int task in Task)
                            {
                                FLOW_ENTRUST_TASK tasksub = new FLOW_ENTRUST_TASK();
                                tasksub.WeiTuoID = entrust.WeiTuoID;
                                tasksub.HuoDongID = task;
                                new DAO4FLOW_ENTRUST_TASK(tasksub, m_handler).Save();
                            }
                        }
                    }

                    trans.Complete();
                }
            }
            return "";
        }

        /// <summary>
        /// 销毁自动取消的委托。
        /// </summary>
        /// <param name="EntrustFromCode"></param>
        public void DestroyAutoCancelEntrust(long EntrustFromCode)
        {
            // Gathers all effective entrusts where EntrustFromCode is the WeiTuoRenID; those
            // flagged for manual cancellation are skipped in the loop below.
            FLOW_ENTRUST ent_Entrust = new FLOW_ENTRUST();
            ent_Entrust.WeiTuoRenID = Convert.ToInt32(EntrustFromCode);
            ent_Entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Effect;
            DAO4FLOW_ENTRUST dao = new DAO4FLOW_ENTRUST(ent_Entrust, m_handler);
            IList<FLOW_ENTRUST> lstEntrust = dao.GetArrayList();
            if (lstEntrust != null && lstEntrust.Count > 0)
            {
                foreach (FLOW_ENTRUST entrust in lstEntrust)
                {
                    if (entrust.ShiFouShouDongZhuXiao == (int)MwFlowEntrust.HANDCANCEL.No)
                    {
                        //非手动取消的委托
                        DateTime dbTime1 = DbContexMgr.GetDbDateTime(m_handler);
                        // Cancels when ShengXiaoRiQi is strictly before the database time read for
                        // this entrust: ShengXiaoRiQi yesterday is cancelled with QuXiaoRiQi set
                        // to now, while one equal to now stays. Database time is read again for
                        // each entrust.
                        if (entrust.ShengXiaoRiQi < dbTime1)
                        {
                            entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Cancel;
                            entrust.QuXiaoRiQi = dbTime1;
                            // The single dao is pointed at each entity through SetEntity before
                            // Save.
                            dao.SetEntity(entrust);
                            dao.Save();
                        }
                    }
                }

                // Runs whenever the user had at least one effective entrust, even if none was
                // cancelled, clearing 保留字段1 on LANDFLOWGLOB rows with 承办人id = EntrustFromCode,
                // 现状标志 1 and 历史标志 2.
                string strSql = "Update LANDFLOWGLOB set 保留字段1 = null where 承办人id = " + EntrustFromCode + " and 现状标志=1 and 历史标志 = 2 ";
                m_handler.ExecuteNonQuery(strSql);
            }
        }

        /// <summary>
        /// 销毁指定委托。
        /// </summary>
        /// <param name="WeiTuoID"></param>
        public void DestroyThisEntrust(long WeiTuoID)
        {
            // Matches by WeiTuoID alone, so an already cancelled entrust is cancelled again and
            // its QuXiaoRiQi moved to the new time; every matched row shares one database time
            // read.
            FLOW_ENTRUST ent_Entrust = new FLOW_ENTRUST();
            ent_Entrust.WeiTuoID = Convert.ToInt32(WeiTuoID);
            DAO4FLOW_ENTRUST dao = new DAO4FLOW_ENTRUST(ent_Entrust, m_handler);
            IList<FLOW_ENTRUST> lstEntrust = dao.GetArrayList();
            if (lstEntrust != null && lstEntrust.Count > 0)
            {
                DateTime dbTime1 = DbContexMgr.GetDbDateTime(m_handler);
                foreach (FLOW_ENTRUST entrust in lstEntrust)
                {
                    entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Cancel;
                    entrust.QuXiaoRiQi = dbTime1;
                    dao.SetEntity(entrust);
                    dao.Save();
                }
            }
        }

        /// <summary>
        /// 检查用户是否有被某节点的委托。
        /// </summary>
        /// <param name="OriginalMan"></param>
        /// <param name="ActiveID"></param>
        /// <param name="EntrustList"></param>
        public void GetThisMissionEntrustTo(int OriginalMan, int ActiveID, ref ArrayList EntrustList)
        {
            // The path starts as a copy of the incoming list, so a list already holding
            // OriginalMan makes the private overload throw at once: EntrustList [5] with
            // OriginalMan 5 throws with chain text 5->5. For null, the path starts empty and the
            // private overload creates the list, which flows back through ref.
            GetThisMissionEntrustTo(OriginalMan, ActiveID, ref EntrustList, EntrustList == null ? new ArrayList() : new ArrayList(EntrustList));
        }

        /// <summary>
        /// EntrustList gathers every user reached, starting with OriginalMan itself, while path
        /// holds only the chain of the current recursion and is what detects cycles.
        /// </summary>
        private void GetThisMissionEntrustTo(int OriginalMan, int ActiveID, ref ArrayList EntrustList, ArrayList path)
        {
            if (EntrustList == null)
            {
                EntrustList = new ArrayList();
            }
            // A user already on the current chain means the entrusts loop back: 1 entrusting to 2
            // and 2 to 1 gives path [1,2], and revisiting 1 throws with text 1->2->1. The text is
            // built from EntrustList, so it lists every user collected so far, not only the chain.
            if (path.IndexOf(OriginalMan) != -1)
            {
                StringBuilder sb = new StringBuilder();
                foreach (int id in EntrustList)
                {
                    sb.Append(id + "->");
                }
                sb.Append(OriginalMan);
                throw new ArgumentException(string.Format(Properties.Resources.EnstrustCircleLine,sb.ToString()), "GetThisMissionEntrustTo");
            }
            // A user reached earlier through another branch is skipped without error: with 1->2,
            // 1->3, 2->4 and 3->4, user 4 is added once and the second visit returns here.
            if (EntrustList.IndexOf(OriginalMan) != -1)
            {
                return;
            }
            EntrustList.Add(OriginalMan);
            path.Add(OriginalMan);
            FLOW_ENTRUST ent_Entrust = new FLOW_ENTRUST();
            ent_Entrust.WeiTuoRenID = OriginalMan;
            ent_Entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Effect;
            IList<FLOW_ENTRUST> lst = new DAO4FLOW_ENTRUST(ent_Entrust, m_handler).GetArrayList();
            if (lst != null && lst.Count > 0)
            {
                foreach (FLOW_ENTRUST entEntrust in lst)
                {
                    string sAgentMan = entEntrust.DaiLiRenID.ToString();
                    DateTime timeStartEntrust = Convert.ToDateTime(entEntrust.ShengXiaoRiQi);
                    DateTime dbTime = DbContexMgr.GetDbDateTime(m_handler);
                    // Only entrusts whose ShengXiaoRiQi has arrived by database time are followed,
                    // the same rule CheckCanAgenThisNode applies.
                    if (dbTime >= timeStartEntrust)
                    {
                        //判断当前的状态和委托的状态
                        bool IsDone = false;
                        // The agent is followed if the entrust is full or one of its task rows
                        // names ActiveID; the break stops at the first matching row.
                        if (entEntrust.ShiFouQuanQuanWeiTuo == 1)
                        {
                            IsDone = true;
                        }
                        else
                        {
                            FLOW_ENTRUST_TASK ent_EntrustTask = new FLOW_ENTRUST_TASK();
                            ent_EntrustTask.WeiTuoID = entEntrust.WeiTuoID;
                            IList<FLOW_ENTRUST_TASK> lst1 = new DAO4FLOW_ENTRUST_TASK(ent_EntrustTask, m_handler).GetArrayList();
                            if (lst1 != null && lst1.Count > 0)
                            {
                                foreach (FLOW_ENTRUST_TASK entTask in lst1)
                                {
                                    if (entTask.HuoDongID == ActiveID)
                                    {

                                        IsDone = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (IsDone)
                        {
                            // Recursing with the same list and path collects agents of agents
                            // depth-first.
                            GetThisMissionEntrustTo(Convert.ToInt32(sAgentMan), ActiveID, ref EntrustList, path);
                        }
                    }
                }
            }
            // Backtracking: removing OriginalMan lets a later branch reach this user without it
            // being taken for a cycle.
            path.Remove(OriginalMan);
        }



        /// <summary>
        /// Returns the raw FLOW_ENTRUST for an ID whatever its status, with no wrapping;
        /// Convert.ToInt32 throws for ids beyond int range.
        /// </summary>
        internal FLOW_ENTRUST GetEntityById(long Id)
        {
            FLOW_ENTRUST ent_Entrust = new FLOW_ENTRUST();
            ent_Entrust.WeiTuoID = Convert.ToInt32(Id);
            DAO4FLOW_ENTRUST dao = new DAO4FLOW_ENTRUST(ent_Entrust, m_handler);
            return dao.GetOne();
        }

        /// <summary>
        /// 获取委托的任务信息。
        /// </summary>
        /// <param name="EntrustID"></param>
        /// <returns></returns>
        public MwFlowEntrustTask[] GetEntrustTaskInfo(int EntrustID)
        {
            // Zero passes this check; only negative IDs throw.
            if (EntrustID < 0)
            {
                throw new ArgumentException("Argument Error! EntrustID<0");
            }
            FLOW_ENTRUST_TASK ent_EntrustTask = new FLOW_ENTRUST_TASK();
            ent_EntrustTask.WeiTuoID = EntrustID;
            IList<FLOW_ENTRUST_TASK> lst = new DAO4FLOW_ENTRUST_TASK(ent_EntrustTask, m_handler).GetArrayList();
            if (lst != null && lst.Count > 0)
            {
                MwFlowEntrustTask[] res = new MwFlowEntrustTask[lst.Count];
                for (int i = 0; i < lst.Count; i++)
                {
                    res[i] = new MwFlowEntrustTask(lst[i]);
                }
                return res;
            }
            // No task rows gives null, not an empty array; this is also the result for a full
            // entrust, whose rows are deleted on every save.
            return null;
        }

        /// <summary>
        /// 获取委托表示对象。
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public MwFlowEntrust GetExistEntrust(int ID0)
        {
            // The int widens to the long overload with IsHistory false, so only Effect entrusts
            // are found.
            return GetExistEntrust(ID0, false);
        }

        /// <summary>
        /// 获取委托表示对象。
        /// </summary>
        /// <param name="EntrustFromCode"></param>
        /// <param name="EntrustToCode"></param>
        /// <returns></returns>
        public MwFlowEntrust[] GetExistEntrust(int EntrustFromCode, int EntrustToCode)
        {
            // Delegates with IsHistory false; passing -1 for either code drops that field from the
            // filter.
            return GetExistEntrust(EntrustFromCode, EntrustToCode, false);
        }


        /// <summary>
        /// 获取委托实体信息。
        /// </summary>
        /// <param name="WeiTuoID"></param>
        /// <param name="IsHistory"></param>
        /// <returns></returns>
        public MwFlowEntrust GetExistEntrust(long WeiTuoID, bool IsHistory)
        {
            FLOW_ENTRUST ent_Entrust = new FLOW_ENTRUST();
            ent_Entrust.WeiTuoID = Convert.ToInt32(WeiTuoID);
            // IsHistory selects STATUS.Cancel records instead of Effect ones, so a record with any
            // other status is found by neither choice.
            if (!IsHistory)
                ent_Entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Effect;
            else
                ent_Entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Cancel;
            FLOW_ENTRUST entRs = new DAO4FLOW_ENTRUST(ent_Entrust, m_handler).GetOne();
            if (entRs == null)
            {
                return null;
            }
            return new MwFlowEntrust(entRs);

        }

        /// <summary>
        /// 获取委托实体类型信息。
        /// </summary>
        /// <param name="EntrustFromCode"></param>
        /// <param name="EntrustToCode"></param>
        /// <param name="IsHistory"></param>
        /// <returns></returns>
        public MwFlowEntrust[] GetExistEntrust(long EntrustFromCode, long EntrustToCode, bool IsHistory)
        {
            FLOW_ENTRUST ent_Entrust = new FLOW_ENTRUST();
            // -1 leaves WeiTuoRenID unset in the filter entity: (-1, 7, false) sets only
            // DaiLiRenID 7 and the Effect status.
            if (EntrustFromCode != -1)
            {
                ent_Entrust.WeiTuoRenID = Convert.ToInt32(EntrustFromCode);
            }
            if (EntrustToCode != -1)
            {
                ent_Entrust.DaiLiRenID = Convert.ToInt32(EntrustToCode);
            }
            if (!IsHistory)
                ent_Entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Effect;
            else
                ent_Entrust.ZhuangTai = (int)MwFlowEntrust.STATUS.Cancel;
            IList<FLOW_ENTRUST> ar = new DAO4FLOW_ENTRUST(ent_Entrust, m_handler).GetArrayList();
            if (ar != null && ar.Count > 0)
            {
                MwFlowEntrust[] res = new MwFlowEntrust[ar.Count];
                int i = 0;
                foreach (FLOW_ENTRUST row in ar)
                {
                    res[i] = new MwFlowEntrust(row);
                    i++;
                }
                return res;
            }
            // Null rather than an empty array when nothing matches, so the result must be checked
            // before use.
            return null;

        }

        /// <summary>
        /// Null input gives null and an empty list gives an empty list; foreach casts each element
        /// to FLOW_ENTRUST, so any other element type throws InvalidCastException.
        /// </summary>
        internal static ArrayList EntrustConvertToEntitys(ArrayList ar)
        {
            if (ar == null)
                return null;
            ArrayList al = new ArrayList();
            foreach (FLOW_ENTRUST row in ar)
            {
                al.Add(new MwFlowEntrust(row));
            }
            return al;
        }

        /// <summary>
        /// 加载所有任务。
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="ShowCheckBox"></param>
        /// <param name="treeRootNode"></param>
        public void GetAllTaskof(int userid,bool ShowCheckBox, ref TreeNodeSerializable treeRootNode)
        {
            // The incoming serializable root is copied into a fresh TreeNode; flow and activity
            // nodes are added under it, and the result replaces treeRootNode through ref.
            TreeNode insertNode = new TreeNode();
            treeRootNode.ToTreeNode(insertNode);

            // The user's role IDs path, converted to ints, decides which flow nodes the permission
            // query returns.
            string[] mansRoleClassIDsPath = m_MembersAgent.GetUserRoleIDsPath(userid);
            DataSet ds = WorkflowModelObjects.CreateFlowActivityPermission(m_handler).GetUserCanDoFlowNode(ArrayHelper.StringArrayToIntArray(mansRoleClassIDsPath));
            if (ds != null && ds.Tables[0].Rows.Count != 0)
            {
                //流程节点 信息封装
                int previousflowID = 0;
                string flowName = null;
                TreeNode floatnode = null;
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    int currentflowID = Convert.ToInt32(row["流程ID"]);
                    if (previousflowID != currentflowID)
                    {
                            flowName = new WFModelAgent(m_handler).GetFlowNameByFlowID(currentflowID);
                            floatnode = new TreeNode();
                            floatnode.Text = flowName;
                            floatnode.Value = currentflowID.ToString();
                            insertNode.ChildNodes.Add(floatnode);
                            previousflowID = currentflowID;
                    }
                    // Each row becomes an activity leaf whose Value is its 活动ID and whose checkbox
                    // follows ShowCheckBox.
                    TreeNode tn = new TreeNode();
                    tn.Text = row["节点名称"].ToString();
                    tn.Value = row["活动ID"].ToString();
                    tn.ShowCheckBox = ShowCheckBox;
                    floatnode.ChildNodes.Add(tn);
                }
                // Replaced only when rows exist; with a null DataSet or no rows, treeRootNode is
                // left as passed in.
                treeRootNode = new TreeNodeSerializable(insertNode);
            }
        }
    }
}
