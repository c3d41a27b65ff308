/*
 * Runs the case-meeting (会办) and joint-countersign (会签) side of the workflow on one shared
 * IDataBaseHandler. A meeting uses three kinds of rows: step rows in LANDFLOWGLOB, one header in
 * FLOW_CASEMEETING and one detail row per member in FLOW_CASEMEETINGDETAIL. The header's id0 is
 * the step's ID0, so methods pass step IDs and meeting IDs interchangeably. SubmitToMeeting opens
 * the meeting, members answer through SubmitOpinion, and FinishMeeting closes it once no detail
 * row still has opinion 0; EndOneCaseRcdMeeting then writes the result back onto the step and case
 * rows. Joint countersign instead keys ZDBWF_JOINT rows written by SubTo, and JointFinished hands
 * users on to JointMeetingCtrl.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.Membership;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using System.Collections;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Cache;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 会办控制业务
    /// </summary>
    class CaseMeetingCtrl
    {
        /// <summary>
        /// Kept only so JointFinished can build a JointMeetingCtrl on the same factory.
        /// </summary>
        private WorkflowFactory m_Factory;

        /// <summary>
        /// Every query, DAO and DbTransactionScope in this class goes through this one handler.
        /// </summary>
        private IDataBaseHandler m_handler;

        /// <summary>
        /// Resolves user names, role codes and role members for opinions and meeting membership.
        /// </summary>
        private WFMembersAgent m_MembersAgent;

        /// <summary>
        /// Used only by EndOneCaseRcdMeeting to load the step row it closes.
        /// </summary>
        private Basic.CoreDataDAO m_CoreDataDAO;

        /// <summary>
        /// 构造程序
        /// </summary>
        /// <param name="handler"></param>
        public CaseMeetingCtrl(IDataBaseHandler handler)
        {
            m_handler = handler;

            // The factory, members agent and core DAO are all built on the handler passed in, so
            // they share its connection state.
            WorkflowFactory factory = new WorkflowFactory(m_handler);

            m_MembersAgent = new WFMembersAgent(m_handler);

            m_CoreDataDAO = new Basic.CoreDataDAO(m_handler);

            this.m_Factory = factory;

        }

        /// <summary>
        /// 检查此流转活动是否已经发起过会办
        /// </summary>
        /// <param name="CaseNo">案件号</param>
        /// <param name="ActiveID">活动ID</param>
        /// <returns></returns>
        internal Hashtable CheckCaseActiveHadMeeting(string CaseNo, long ActiveID)
        {
            // A null or empty case number returns null without querying.
            if (!string.IsNullOrEmpty(CaseNo))
            {
                // Single quotes are stripped before binding, so a case number containing quotes is
                // matched without them.
                CaseNo = CaseNo.Replace("'", "");

                string SQL = " SELECT ID0,会办标志 FROM LANDFLOWGLOB WHERE 案件编号=? AND 活动ID=?";
                // The ? placeholders are bound in order, first the case number and then the
                // activity ID.
                ParameterizedSQL pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { CaseNo, ActiveID });

                DataSet ds = this.m_handler.ExecuteQuery(pSQL.SQL, pSQL.Parameters);

                // No matching step rows gives null, the same as when no row has a meeting flag.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    Hashtable tbl = new Hashtable();

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // Rows whose flag is "0" are skipped; a DBNull flag converts to "" and is
                        // kept. For example, rows (101,"0"), (102,"1") and (103,"2") yield keys
                        // "102" and "103".
                        if (Convert.ToString(dr["会办标志"]) != "0")
                        {
                            // Hashtable.Add throws if the same ID0 string were added twice.
                            tbl.Add(dr["ID0"].ToString(), dr["会办标志"]);
                        }
                    }

                    // Callers see null rather than an empty table when every row is "0", so a null
                    // test covers both cases.
                    if (tbl.Count > 0)
                    {
                        return tbl;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                    return null;
            }
            return null;
        }

        /// <summary>
        /// 检查步骤是否发过会
        /// </summary>
        /// <param name="StepID"></param>
        /// <returns>0没有发起会办，1发起会办并且没有结束，2发起会办并且已经完成</returns>
        internal int CheckeStepHadMeeting(long StepID)
        {
            LANDFLOWGLOB step = new LANDFLOWGLOB();
            // Convert.ToInt32 throws OverflowException for a step ID outside the int range.
            step.ID0 = Convert.ToInt32(StepID);
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(step, m_handler);

            // Reads only the 会办标志 column of this one step row, which EndOneCaseRcdMeeting fills
            // with the meeting result.
            object ret = dao.GetOneField("会办标志");

            // A missing row or an unset flag both count as no meeting (0).
            if (ret == null || ret == DBNull.Value)
            {
                return 0;
            }

            // Otherwise the stored flag is returned as is. For example, a meeting finished with
            // result 2 yields 2.
            return Convert.ToInt32(ret);
        }

        /// <summary>
        /// 是否开启联合会签完成后可以回退到发起人
        /// </summary>
        internal string CheckFinishedIsBack(int StepID)
        {
            // Two lookups: the argument is matched as a joint row's StepId to get that row's UID,
            // then the joint row with that UID is read. JointFinished passes the step's JOINTID
            // here.
            string landcoID = GetLandCoidID(StepID);
            ZDBWF_JOINT msgEntity = new ZDBWF_JOINT();
            // If no joint row was found, landcoID is null and Convert.ToInt32 gives 0, so the UID
            // lookup runs with 0.
            msgEntity.UID = Convert.ToInt32(landcoID);
            DAO4ZDBWF_JOINT dao = new DAO4ZDBWF_JOINT(msgEntity, m_handler);
            ZDBWF_JOINT msgEntity2 = dao.GetOne();
            if (msgEntity2 != null)
            {
                // JointFinished acts only on "Y" or "N"; any other value, including null, falls
                // through its switch.
                string IsBack = msgEntity2.IsBack;
                return IsBack;
            }
            return null;
        }

        /// <summary>
        /// 检查指定Id的会办信息是否存在
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <returns></returns>
        internal bool CheckIsMeetingExist(long MeetingID0)
        {
            // A meeting exists when its FLOW_CASEMEETING header row can be loaded by id.
            return GetEntityById(MeetingID0) != null;
        }

        /// <summary>
        /// Returns the step's TYPE. JointFinished treats "S" as unordered and "O" as ordered
        /// countersign.
        /// </summary>
        internal string CheckIsOrderORUnoder(int StepID)
        {
            LANDFLOWGLOB landmsgEntity = new LANDFLOWGLOB();
            landmsgEntity.ID0 = StepID;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(landmsgEntity, m_handler);
            LANDFLOWGLOB msgEntity = dao.GetOne();
            if (msgEntity != null)
            {
                string Type = msgEntity.TYPE;
                return Type;
            }
            return null;
        }

        internal bool CheckIsUserChargeMeeting(long MeetingID0, long UserID)
        {
            string ChargeManID = this.getMeetingCharger(MeetingID0);
            // Compared as strings. A null charger never equals any user ID, so a meeting without a
            // charger has no charging user.
            return ChargeManID == UserID.ToString();
        }

        /// <summary>
        /// 检查任务是否可以结束，判断参与会办的人是否把会办意见填写完毕
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <returns></returns>
        internal bool CheckMeetingCanFinish(long MeetingID0)
        {
            // Only an existing meeting still in state 0 (open) can be reported as finishable; any
            // other state returns false.
            FLOW_CASEMEETING msgEntity = GetEntityById(MeetingID0);
            if (msgEntity != null )
            {
               
                if (msgEntity.STATE==0)
                {
                    FLOW_CASEMEETINGDETAIL entity = new FLOW_CASEMEETINGDETAIL();
                    entity.MEETINGID0 = Convert.ToInt32(MeetingID0);
                    // Both MEETINGID0 and OPINION are set on the entity used for the count, so
                    // only members of this meeting who still have opinion 0 are counted.
                    entity.OPINION = 0;

                    DAO4FLOW_CASEMEETINGDETAIL dao = new DAO4FLOW_CASEMEETINGDETAIL(entity, m_handler);

                    // True only when nobody is left. For example, three members with one still at
                    // 0 gives a count of 1, so the result is false.
                    return Convert.ToInt32(dao.GetOneField("count(*)")) == 0;
                }
                
            }

            return false;
        }

        /// <summary>
        /// 检查此步骤是否发过会
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns>false没有发过会。true已经发过会</returns>
        internal bool checkStepHadMeeting(long NodeID)
        {
            // Loads every business attribute row of the template node.
            ZDBWF_TEMPNODEBUSSATT entity = new ZDBWF_TEMPNODEBUSSATT();
            entity.NodeId = (int)NodeID;

            DAO4ZDBWF_TEMPNODEBUSSATT dao = new DAO4ZDBWF_TEMPNODEBUSSATT(entity, m_handler);

            List<ZDBWF_TEMPNODEBUSSATT> arylist = dao.GetArrayList();

            // An empty list gives false, and so does a list with no entry of Type 4.
            if (arylist.Count != 0)
            {
                foreach (ZDBWF_TEMPNODEBUSSATT itm in arylist)
                {
                    // The first attribute with Type 4 is enough to return true.
                    if (itm.Type == 4)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 检查用户是否具有会办权限
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        internal bool CheckUserCanJoinMeeting(long MeetingID0, long UserID)
        {
            // Membership means a detail row exists for this meeting and user pair; SubmitToMeeting
            // creates one row per role member.
            FLOW_CASEMEETINGDETAIL entity = new FLOW_CASEMEETINGDETAIL();
            entity.MEETINGID0 = (int)MeetingID0;
            entity.USERID =Convert.ToInt32(UserID);

            DAO4FLOW_CASEMEETINGDETAIL dao = new DAO4FLOW_CASEMEETINGDETAIL(entity, m_handler);

            return dao.GetOne() != null;


        }

        internal bool CheckUserHadMeeting(int StepID)
        {
            LANDFLOWGLOB landmsgEntity = new LANDFLOWGLOB();
            landmsgEntity.ID0 = StepID;
            DAO4LANDFLOWGLOB landdao = new DAO4LANDFLOWGLOB(landmsgEntity, m_handler);
            // Returns true when the step row carries a COID; that value links the step rows that
            // UnOrderCheckUserIsEnd counts.
            string COID = landdao.GetOne().COID;
            return COID != null;
        }

        private void EndOneCaseRcdMeeting(long nID0, int nMeetingState)
        {
            // Called only from FinishMeeting; nID0 is the step ID, which is also the meeting ID.
            LANDFLOWGLOB entity = m_CoreDataDAO.GetRecordFromTableStep(Convert.ToInt32(nID0));

            // A missing step aborts with ApplicationException before any write is made.
            if (entity == null)
            {
                string strError = "在案件库中没有找到此条记录";
                throw new ApplicationException(strError);
            }

            // All five statements below run in one transaction and take effect only when Complete
            // is reached.
            using (DbTransactionScope sc = new DbTransactionScope(m_handler))
            {
                // History flags on every step row and on the case-info row go back to 0. This
                // undoes the 32 that SubmitToMeeting wrote when the meeting started.
                string SQL = "UPDATE LANDFLOWGLOB SET 历史标志=0 WHERE 案件编号=?";
                ParameterizedSQL pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { entity.AnJianBianHao });
                this.m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);
                SQL = "  UPDATE FLOW_CASEINFO SET 历史标志=0 WHERE 案件编号=?";
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { entity.AnJianBianHao });
                this.m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);

                #region 合并当前活动上共存的步骤，比如分发多个人办理的步骤等
                /*
                 * 如果当前活动有多个待办箱的记录，都是由于会办而引起的流转分支
                 * 在会办过程中，待办箱要暂时放到待发箱，所以待办箱上共存的步骤，要做合并处理
                 */
                SQL = "SELECT ID0 FROM LANDFLOWGLOB WHERE 现状标志=1 AND 案件编号=?";
                // Each current step (现状标志=1) of the case is handed to MetaLogic one at a time,
                // inside the same transaction.
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { entity.AnJianBianHao });
                DataSet ds = this.m_handler.ExecuteQuery(pSQL.SQL, pSQL.Parameters);
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string caseNodeID = ds.Tables[0].Rows[i][0].ToString();

                    new MetaLogic(m_handler).TranOneCaseStepToFlowDoingCase(Convert.ToInt32(caseNodeID));
                }
                #endregion

                // Stores the meeting result on the step. CheckeStepHadMeeting and
                // CheckCaseActiveHadMeeting read this flag, and any nonzero value marks the step
                // as having had a meeting.
                SQL = "UPDATE LANDFLOWGLOB SET 会办标志=? where id0=? ";
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { nMeetingState.ToString(), nID0.ToString() });
                this.m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);


                // The case's meeting counter rises by one for each finished meeting.
                SQL = "UPDATE FLOW_CASEINFO SET 会办次数=会办次数+1 where 案件编号=?";
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { entity.AnJianBianHao });
                this.m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);

                sc.Complete();
            }


            //更新内存
            WorkflowCachePool.CaseEntityCache.RefreshOneItemInfo(entity.AnJianBianHao);
            // Runs after the transaction scope is disposed, so the case and all its steps are
            // reloaded from committed data.
            WorkflowCachePool.StepEntityCache.RefreshAllStepInOneCase(entity.AnJianBianHao);



            return;
        }

        /// <summary>
        /// Returns null on success or an error message; ID0 is both the meeting ID and the step ID.
        /// </summary>
        internal string FinishMeeting(long ID0, long ChargeManID, int nResult, string ResultOpinion)
        {
            // Refuses to finish while any member row of this meeting still has opinion 0, the same
            // test CheckMeetingCanFinish makes.
            string SQL = "select count(*) from flow_casemeetingdetail t,flow_casemeeting m where t.meetingid0=m.id0 and t.opinion=0 and t.meetingid0=" + ID0;
            if (Convert.ToInt32(this.m_handler.ExecuteScalar(SQL)) != 0)
            {
                return "还有会办人没有提交会办结果,不能结束会办";
            }

            // A missing header yields a message instead of an exception.
            FLOW_CASEMEETING entity = GetEntityById(ID0);
            if (entity == null)
            {
                return "没有找到会办信息";
            }

            entity.RESULTOPINION = ResultOpinion;
            // IsMeetingFinish treats any state other than "0" as finished, so passing 0 here keeps
            // the meeting open.
            entity.STATE = nResult;
            // The end time comes from the database clock, not the local machine clock.
            entity.ENDTIME = DbContexMgr.GetDbDateTime(m_handler);

            DAO4FLOW_CASEMEETING dao = new DAO4FLOW_CASEMEETING(entity, m_handler);

            // The header is saved first. The step and case updates in EndOneCaseRcdMeeting then
            // run in their own transaction.
            dao.Save();

            EndOneCaseRcdMeeting(ID0, nResult);

            return null;
        }

        /// <summary>
        /// 获取用户的会办案件列表
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        internal string[] GetAllMeetingCaseList(long userid)
        {
            // Open meetings (state 0) in which the user has a detail row; the IDs returned are
            // also the step IDs.
            string SQL = "select meetingid0 from FLOW_CASEMEETINGDETAIL d ,FLOW_CASEMEETING info where d.meetingid0=info.id0 and info.state=0 and d.userid= " + userid.ToString();

            DataSet ds = this.m_handler.ExecuteQuery(SQL);

            // The array is sized from the row count, so no rows gives an empty array, never null.
            string[] strMeetingIDs = new string[ds.Tables[0].Rows.Count];

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                strMeetingIDs[i] = ds.Tables[0].Rows[i][0].ToString();
            }

            return strMeetingIDs;
        }

        /// <summary>
        /// 取得此步骤的会办意见
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        internal MeetingOpinion[] GetAllMeetingDetailOpinion(long StepID0)
        {
            // The step ID is used directly as the meeting ID.
            FLOW_CASEMEETINGDETAIL entity = new FLOW_CASEMEETINGDETAIL();

            entity.MEETINGID0 = Convert.ToInt32(StepID0);

            DAO4FLOW_CASEMEETINGDETAIL dao = new DAO4FLOW_CASEMEETINGDETAIL(entity, m_handler);

            List<FLOW_CASEMEETINGDETAIL> lst = dao.GetArrayList();

            // No member rows gives null rather than an empty array.
            if (lst != null && lst.Count > 0)
            {
                MeetingOpinion[] opinions = new MeetingOpinion[lst.Count];

                for (int i = 0; i < opinions.Length; i++)
                {
                    FLOW_CASEMEETINGDETAIL detail = lst[i];

                    opinions[i] = new MeetingOpinion();
                    opinions[i].Option = Convert.ToInt32(detail.OPINION);
                    opinions[i].OpinionEx =detail.OPINIONEX;
                    opinions[i].UserID = detail.USERID;
                    // One user-name lookup is made per member row.
                    opinions[i].UserName = m_MembersAgent.GetUserNameByUserID(opinions[i].UserID);
                }

                return opinions;
            }


            return null;
        }

        /// <summary>
        /// 根据ID获取会办实体
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        internal FLOW_CASEMEETING GetEntityById(long Id)
        {
            FLOW_CASEMEETING entity = new FLOW_CASEMEETING();
            // Convert.ToInt32 throws for IDs outside the int range; a missing row makes GetOne's
            // result the return value.
            entity.ID0 = Convert.ToInt32(Id);

            DAO4FLOW_CASEMEETING dao = new DAO4FLOW_CASEMEETING(entity, m_handler);
            return dao.GetOne();
        }

        internal string GetJointIdbyStepID(int stepID0)
        {
            // Returns the step's JOINTID as a string, or null when the step row is missing.
            // OrderCheckUserIsEnd and UnOrderCheckUserIsEnd feed it into GetLandCoidID.
            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            entity.ID0 = stepID0;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);
            LANDFLOWGLOB entity2 = dao.GetOne();
            if (entity2 != null)
            {
                return Convert.ToString(entity2.JOINTID);
            }
            return null;
        }

        /// <summary>
        /// The argument is a joint row's UID as a string. The result is the AllSubUser list that
        /// SubTo stored, or null.
        /// </summary>
        public string GetJointMeetingSubUser(string ID0)
        {
            DateTime now = DbContexMgr.GetDbDateTime(m_handler);
            ZDBWF_JOINT entity = new ZDBWF_JOINT();
            // A null ID0 converts to 0; a non-numeric one throws FormatException.
            entity.UID = Convert.ToInt32(ID0);
            DAO4ZDBWF_JOINT dao = new DAO4ZDBWF_JOINT(entity, m_handler);
            ZDBWF_JOINT entity2 = dao.GetOne();
            if (entity2 != null)
            {
                string AllSubUser = entity2.AllSubUser;

                return AllSubUser;
            }
            return null;
        }

        /// <summary>
        /// 根据活动StepId,查询发起会办起点大的Landcoid
        /// </summary>
        /// <param name="stepID0"></param>
        /// <returns></returns>
        internal string GetLandCoidID(int stepID0)
        {
            // Finds the joint row whose StepId matches and returns its UID as a string, or null
            // when none exists.
            ZDBWF_JOINT msgEntity = new ZDBWF_JOINT();
            msgEntity.StepId = stepID0;
            DAO4ZDBWF_JOINT dao = new DAO4ZDBWF_JOINT(msgEntity, m_handler);
            ZDBWF_JOINT msgEntity2 = dao.GetOne();


            if (msgEntity2 != null)
            {
                string landCoId = Convert.ToString(msgEntity2.UID);

                return landCoId;
            }
            return null;
        }

        /// <summary>
        /// 获取此会办的主持人
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <returns></returns>
        internal string getMeetingCharger(long MeetingID0)
        {
            // Walks step to activity, activity to the node's meeting role, and role to that
            // group's 主管人; the meeting ID is used as the step id0.
            string SQL = "select 主管人 from flow_groups where 机构id in(select 会办角色id from flownode where 活动id in (select 活动id from landflowglob where id0=" + MeetingID0 + "))";

            object userid = m_handler.ExecuteScalar(SQL);

            // ExecuteScalar yields the first value found; null or DBNull means no charger is
            // configured.
            if (userid != null && userid !=DBNull.Value)
            {
                return Convert.ToString(userid) ;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取指定步骤指定用户的会办意见
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        internal MeetingOpinion GetMeetingDetailOpinion(long StepID0, long UserID)
        {
            FLOW_CASEMEETINGDETAIL entity = new FLOW_CASEMEETINGDETAIL();

            // The cast to int truncates step IDs beyond the int range.
            entity.MEETINGID0 =(int)(StepID0);
            entity.USERID =Convert.ToInt32(UserID);

            DAO4FLOW_CASEMEETINGDETAIL dao = new DAO4FLOW_CASEMEETINGDETAIL(entity, m_handler);

            FLOW_CASEMEETINGDETAIL detail = dao.GetOne();

            if (detail == null)
            {
                return null;
            }

            // Only the opinion code and its text are passed, unlike GetAllMeetingDetailOpinion,
            // which also sets the user ID and name.
            return new MeetingOpinion(Convert.ToInt32(detail.OPINION), detail.OPINIONEX);
        }

        /// <summary>
        /// 获取一次会办参与会办的所有人
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        internal string[] GetMeetingMember(long ActiveID)
        {
            //获取会办组
            MwFlowNode activity= new WFModelAgent(m_handler).GetActivityById((int)ActiveID);
            // An unknown activity, or one with no meeting role (MeetRole not above 0), yields
            // null.
            if (activity != null && activity.MeetRole>0)
            {
                // The role ID is first turned into a role code, because members are fetched by
                // code.
                string MeetRoleCode=this.m_MembersAgent.GetRoleCodeByRoleID( activity.MeetRole);

                UserInfoPack[] tmpUserPacks = this.m_MembersAgent.GetAllUsersInRole(MeetRoleCode);
                ArrayList tmpLst = new ArrayList();

                // A role with no users also yields null; SubmitToMeeting then refuses to open the
                // meeting.
                if (tmpUserPacks != null && tmpUserPacks.Length !=0)
                {
                    foreach (UserInfoPack pack in tmpUserPacks)
                    {
                        tmpLst.Add(pack.UserID.ToString());
                    }

                    // User IDs are returned as strings in the order the role listing gave them.
                    return (string[])tmpLst.ToArray(typeof(string));
                }
            }

            return null;
        }

        /// <summary>
        /// 获取指定会办的会办结果
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        internal MeetingOpinion GetMeetingOpinion(long ID0)
        {
            FLOW_CASEMEETING msgEntity = GetEntityById(ID0);

            if (msgEntity == null)
            {
                return null;
            }

            // The header's state serves as the opinion code, and its result text as the opinion
            // text.
            MeetingOpinion opinion = new MeetingOpinion(Convert.ToInt32(msgEntity.STATE), msgEntity.RESULTOPINION);

            int ChargeUser = 0;

            // The charger is attached only when CHARGEMANID is above 0. For example, a charger ID
            // of 0 leaves the user ID and name unset.
            if (msgEntity.CHARGEMANID > 0)
            {
                ChargeUser = Convert.ToInt32(msgEntity.CHARGEMANID);
            }

            if (ChargeUser > 0)
            {
                string Username = this.m_MembersAgent.GetUserNameByUserID(ChargeUser);

                opinion.UserID = ChargeUser;
                opinion.UserName = Username;
            }

            return opinion;
        }

        /// <summary>
        /// 会办是否已经结束
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        internal bool IsMeetingFinish(long ID0)
        {
            string SQL = "select state from FLOW_CASEMEETING where id0=" + ID0;

            DataSet ds = this.m_handler.ExecuteQuery(SQL);

            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                // Any state other than "0" counts as finished. For example, state 2 gives true.
                return ds.Tables[0].Rows[0][0].ToString() != "0";
            }
            else
            {
                // A meeting with no header row is reported as finished.
                return true;
            }
        }

        /// <summary>
        /// 会签完成
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="StepID"></param>
        /// <param name="Casepotion"></param>
        internal string JointFinished(int UserID, int StepID, string Casepotion)
        {
            // Returns the "all signed, hand the case on" message only when the last user meets
            // IsBack "N"; every other path returns null.
            string nextuser;
            JointMeetingCtrl jointMeeting = new JointMeetingCtrl(m_Factory);
            // JointID is the step's JOINTID, which the checks below resolve through ZDBWF_JOINT
            // rows.
            string JointID = GetJointIdbyStepID(StepID);
            // Step types other than "S" and "O" skip both branches and do nothing.
            if (CheckIsOrderORUnoder(StepID) == "S")//无序的
            {
                // Unordered case: this user is last when only one step row under the joint COID
                // has a nonzero value in the counted column.
                if (UnOrderCheckUserIsEnd(StepID))
                {
                    // For IsBack "N", the message returns before this user's finish is recorded.
                    // For "Y", the finish is recorded and IsBackSaveInfo passes the case back.
                    // Other values do nothing.
                    switch (CheckFinishedIsBack(Convert.ToInt32(JointID)))
                    {
                        case "N":
                            return "案件已全部会签完成，请移交案件";
                        case "Y":
                            string tmpUserFinish = jointMeeting.UserFinished(UserID, StepID, Casepotion);
                            nextuser = jointMeeting.IsBackSaveInfo(Convert.ToInt32(JointID), UserID);
                            break;
                    }
                }
                else
                {
                    // When others are still pending, this user's finish is only recorded.
                    string tmpUserFinish = jointMeeting.UserFinished(UserID, StepID, Casepotion);
                }

            }
            else if (CheckIsOrderORUnoder(StepID) == "O")//有序的
            {
                // Ordered case: this user is last when they are the final entry of the joint row's
                // comma-separated user list.
                if (OrderCheckUserIsEnd(UserID, StepID))
                {

                    switch (CheckFinishedIsBack(Convert.ToInt32(JointID)))
                    {
                        case "N":
                            return "案件已全部会签完成，请移交案件";
                        case "Y":
                            string tmpUserFinish = jointMeeting.UserFinished(UserID, StepID, Casepotion);
                            nextuser = jointMeeting.IsBackSaveInfo(Convert.ToInt32(JointID), UserID);
                            break;
                    }

                }
                else
                {
                    // The ordered path records the finish through OrderUserFinished instead of
                    // UserFinished.
                    string tmpUserFinish = jointMeeting.OrderUserFinished(UserID, StepID, Casepotion);


                }
            }
            return null;
        }

        /// <summary>
        /// 检查是否最后一节点用户有序（检查下一节点用户只有自己一个）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="StepID"></param>
        /// <returns></returns>
        internal bool OrderCheckUserIsEnd(int UserID, int StepID)
        {
            // Chain: step to JOINTID, JOINTID to the joint row's UID via its StepId, then UID to
            // that joint row's AllSubUser list.
            string AllSubUser = this.GetJointMeetingSubUser(this.GetLandCoidID(Convert.ToInt32(this.GetJointIdbyStepID(StepID))));
            if (!string.IsNullOrEmpty(AllSubUser))
            {
                // The list is split on commas, and the final entry is treated as the last user.
                // For example, with "12,15,20", user 20 gives true and 15 gives false.
                string[] AllSubUsers = AllSubUser.Split(',');
                int oUserIDLng = AllSubUsers.Length;
                string endUser = AllSubUsers[oUserIDLng - 1];
                // A non-numeric last entry makes Convert.ToInt32 throw; a trailing comma leaves ""
                // there and throws FormatException.
                if (UserID == Convert.ToInt32(endUser))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 提交会办情况
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="UserID"></param>
        /// <param name="Opinion"></param>
        /// <param name="OpinionEx"></param>
        /// <returns></returns>
        internal string SubmitOpinion(long StepID0, long UserID, int Opinion, string OpinionEx)
        {
            // StepID0 is used as the meeting ID; the cast truncates values beyond the int range.
            FLOW_CASEMEETINGDETAIL entity = new FLOW_CASEMEETINGDETAIL();
            entity.MEETINGID0 = (int)StepID0;
            entity.USERID = Convert.ToInt32(UserID);

            DAO4FLOW_CASEMEETINGDETAIL dao = new DAO4FLOW_CASEMEETINGDETAIL(entity, m_handler);

            FLOW_CASEMEETINGDETAIL pkEntity = dao.GetOne();

            // Users without a detail row for this meeting get a message and nothing is written.
            if (pkEntity == null)
            {
                return "没有找到此项会办信息";
            }

            FLOW_CASEMEETINGDETAIL entity1 = new FLOW_CASEMEETINGDETAIL();
            // The row is reloaded by its primary key alone before updating, so the update targets
            // exactly that detail row.
            entity1.ID0 = pkEntity.ID0;

            FLOW_CASEMEETINGDETAIL entity0 =  new DAO4FLOW_CASEMEETINGDETAIL(entity1, this.m_handler).GetOne();                                
            if (entity0 != null)
            {
                entity0.OPINION = Opinion;
                entity0.OPINIONEX = OpinionEx;
                // The update time uses the database clock.
                entity0.UPDATETIME =DbContexMgr.GetDbDateTime(m_handler);

                new DAO4FLOW_CASEMEETINGDETAIL(entity0, this.m_handler).Update();
            }
            // Returns null on success, and also when the reload by key finds nothing.
            return null;
        }

        /// <summary>
        /// 发起会办
        /// </summary>
        /// <param name="ID0"></param>
        /// <param name="SubmitUserID"></param>
        /// <returns></returns>
        internal string SubmitToMeeting(long ID0, long SubmitUserID)
        {
            #region 如果发起了会办则他状态不应该为 0
            // Any existing header blocks a second meeting on the same step: state "0" means it is
            // still running, any other state means it has already been held.
            string SQL = "select state from flow_casemeeting where id0=" + ID0;
            object state = m_handler.ExecuteScalar(SQL);
            if (state != null && state!=DBNull.Value)
            {
                if (state.ToString()  == "0")
                    return "案件已经在会办，不能再次执行会办操作！";
                else
                    return "案件已经过会办，不能再次会办！";
            }
            #endregion

            //检查是否配置了会办角色。如果没有则返回错误信息
            SQL = "select c.案件编号,c.活动id,g.主管人 from flownode n,flow_groups g,flowdoingcase c where n.活动id=c.活动id and  g.机构id=n.会办角色id and c.id0=" + ID0;
            DataSet ds = m_handler.ExecuteQuery(SQL);
            if (ds == null || ds.Tables[0].Rows.Count <1)
            {
                return "当前岗位没有配置会办组角色，因此此结点不允许会办";
            }

            //是否设置了会办组的主管人
            string ChargeManID = Convert.ToString( ds.Tables[0].Rows[0]["主管人"]);
            //如果没有设置，则不允许会办
            if (string.IsNullOrEmpty(ChargeManID) || ChargeManID=="0")
            {
                return "当前岗位的会办组没有设置主管人,不能提交会办";
            }

            // Taken before the transaction so the header's start time comes from the database
            // clock.
            DateTime dtNow = DbContexMgr.GetDbDateTime(m_handler);

            using (DbTransactionScope sc = new DbTransactionScope(m_handler))
            {
                ///一次会办的总体信息
                DataRow dr = ds.Tables[0].Rows[0];
                // Only the first joined row is used for the case number, activity and charger.
                string CaseNo = dr["案件编号"].ToString();
                // The header id0 is the step ID0, which lets later calls look the meeting up by
                // step ID; state starts at 0 (open).
                SQL = "Insert into FLOW_CASEMEETING (id0,caseno,activeid,submituserid,starttime,state,chargemanid)values(?,?,?,?,?,?,?)";
               ParameterizedSQL pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[]{ 
                    ID0 ,
                    dr["案件编号"].ToString() ,
                    dr["活动id"].ToString() ,
                    SubmitUserID.ToString() ,
                    dtNow,
                    0,
                    dr["主管人"].ToString()
                });
               m_handler.ExecuteNonQuery(pSQL.SQL,pSQL.Parameters);

                /////会办详细信息,将所有会办组的人作为会办的详细记录存进去
                string[] MeetingUser = this.GetMeetingMember(Convert.ToInt32(dr["活动id"]));
                // A null member list returns here before Complete, so nothing from this call is
                // committed.
                if (MeetingUser == null)
                {
                    // SubmitToMeeting returns this message or null; null means the meeting was
                    // opened.
                    return "当前岗位的会办组没有会办人员,不能提交会办";
                }
                // One detail row is saved per role member, which later drives the membership and
                // pending-opinion checks.
                foreach (string userID in MeetingUser)
                {
                    FLOW_CASEMEETINGDETAIL entity =new FLOW_CASEMEETINGDETAIL();
                    entity.MEETINGID0 = (int)ID0;
                    entity.USERID = Convert.ToInt32(userID);

                    new DAO4FLOW_CASEMEETINGDETAIL(entity, m_handler).Save();
                }

                //把流转活动中的信息放到历史箱中
                SQL = "delete from FLOWDOINGCASE  where 案件编号=?";
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { CaseNo });
                m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);
                SQL = "Update LANDFLOWGLOB set 历史标志=32 where 案件编号=?";
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { CaseNo });
                m_handler.ExecuteNonQuery(pSQL.SQL,pSQL.Parameters);

                // Nothing above is committed unless this line is reached.
                sc.Complete();
            }

            //更新内存
            WorkflowCachePool.CaseEntityCache.RefreshOneItemInfo(ds.Tables[0].Rows[0]["案件编号"].ToString());
            // Caches for the case and all its steps are refreshed only after the commit.
            WorkflowCachePool.StepEntityCache.RefreshAllStepInOneCase(ds.Tables[0].Rows[0]["案件编号"].ToString());


            return null;
        }

        /// <summary>
        /// 联合会签出发人发送转办操作
        /// </summary>
        internal string SubTo(long stepID0, long SubmitUserID, string IsBack, string toNode, string toUser, string AllSubUser, string needuser)
        {
            // Records who opened a joint countersign on a step and where it goes. Only the first
            // call per step writes; later calls find the row and return null.
            DateTime dtNow = DbContexMgr.GetDbDateTime(m_handler);
            ZDBWF_JOINT msgEntity = new ZDBWF_JOINT();
            msgEntity.StepId = (int)stepID0;
            DAO4ZDBWF_JOINT dao = new DAO4ZDBWF_JOINT(msgEntity, m_handler);
            ZDBWF_JOINT msgEntity2 = dao.GetOne();
            if (msgEntity2 == null)
            {
                msgEntity.StepId = (int)stepID0;
                msgEntity.UserId = (int)SubmitUserID;
                msgEntity.IsBack = IsBack;
                // Convert.ToInt32 gives 0 for null and throws FormatException for non-numeric
                // text.
                msgEntity.ToNode = Convert.ToInt32(toNode);
                msgEntity.ToUser = Convert.ToInt32(toUser);
                msgEntity.UTime = dtNow;
                // An empty string, and by the same conversion a null, stores 0 needed users.
                if (needuser == "")
                {
                    msgEntity.NeedUsers = 0;
                }
                else
                {
                    msgEntity.NeedUsers = Convert.ToInt32(needuser);
                }
                // Stored as given; OrderCheckUserIsEnd later splits it on commas and treats the
                // last entry as the final user.
                msgEntity.AllSubUser = AllSubUser;
                dao.Insert();
            }
            return null;
        }

        /// <summary>
        /// 检查是否最后一节点用户无序（检查待办箱会签对象是否剩一条记录）
        /// </summary>
        /// <param name="StepID"></param>
        /// <returns></returns>
        internal bool UnOrderCheckUserIsEnd(int StepID)
        {
            string SQL = null;
            int count = 0;
            // Resolves the joint row's UID from the step's JOINTID; the step rows sharing it as
            // COID are then read.
            string LandCoID = this.GetLandCoidID(Convert.ToInt32(this.GetJointIdbyStepID(StepID)));
            SQL = "select * from LANDFLOWGLOB where COID='" + LandCoID + "'";
            DataSet data = this.m_handler.ExecuteQuery(SQL);
            if (data != null && data.Tables[0].Rows.Count != 0)
            {
                for (int i = 0; i < data.Tables[0].Rows.Count; i++)
                {
                    // Counts rows whose column at index 12 is 0, so the result depends on
                    // LANDFLOWGLOB's column order.
                    if (Convert.ToInt32(data.Tables[0].Rows[i][12]) == 0)
                    {
                        count++;
                    }
                }
                // True when exactly one row is not zero. For example, 4 rows with 3 zeros gives 4
                // == 3 + 1, so true; no rows gives false.
                if (data.Tables[0].Rows.Count == count + 1)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
