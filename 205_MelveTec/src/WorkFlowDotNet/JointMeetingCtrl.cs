/*
 * Runs the hand-offs of a case step to other users: each hand-off copies the current LANDFLOWGLOB
 * row into one or more new rows for the target users, numbered from the case's highest 流水号. It
 * then closes the current step by deleting its FLOWDOINGCASE entries and writing time figures and
 * an opinion back to its LANDFLOWGLOB row. Each new row's ID0 is passed to
 * MetaLogic.TranOneCaseStepToFlowDoingCase, and each target user is sent an inner message when
 * that is their send type. Every query, including those of the DAOs built in the constructor, goes
 * through the one database handler taken from the factory.
 */
namespace MelveTec.WorkFlowDotNet
{
    #region

    using System;
    using Basic;
    using Communication;
    using DataTblCtrlLayer;
    using Entity;
    using ZalraVia.Commons.Lang;
    using ZalraVia.QuickDataBase;
    using MembershipMgt;
    using Security;
    using WorkFlowModel;
    using WorkFlowModel.Entity;

    #endregion

    /// <summary>
    ///     会签控制器
    /// </summary>
    internal class JointMeetingCtrl
    {
        #region 定义变量

        private CoreDataDAO m_CoreDataDAO;
        private WorkflowFactory m_Factory;

        /// <summary>
        /// Handler taken from the factory in the constructor; MetaLogic, WFMembersAgent and
        /// CoreDataDAO are all built on it, so the SQL here and theirs goes through the same
        /// handler.
        /// </summary>
        private IDataBaseHandler m_handler;
        private WFMembersAgent m_MembersAgent;
        private MetaLogic m_MetaLogic;

        #endregion

        public JointMeetingCtrl(WorkflowFactory factory)
        {
            m_Factory = factory;
            m_handler = factory.DbHandler;
            m_MetaLogic = new MetaLogic(m_handler);
            m_MembersAgent = new WFMembersAgent(m_handler);
            m_CoreDataDAO = new CoreDataDAO(m_handler);
        }

        #region 获取案件的流转数

        /// <summary>
        /// </summary>
        /// <param name="CaseNo"> </param>
        /// <returns> </returns>
        internal int GetMaxSequenceNum(string CaseNo)
        {
            // Returns the highest 流水号 of the case; callers add to it to number the rows they
            // insert.
            var strSql = " SELECT MAX(流水号) FROM LANDFLOWGLOB WHERE 案件编号='{0}'";

            // Single quotes are stripped before the number goes into the literal, so a case number
            // such as A'1 is looked up as A1.
            strSql = string.Format(strSql, CaseNo.Replace("'", ""));

            object objRtn = m_handler.ExecuteScalar(strSql);

            // A case with no rows gives NULL from MAX, which arrives as DBNull; that, null and an
            // empty string all give -1, so a caller's two increments yield 1.
            if ((objRtn != null) && (objRtn != DBNull.Value) && !string.IsNullOrEmpty(objRtn.ToString()))
            {
                // Convert.ToInt32 throws when the value is not numeric or does not fit in an int.
                return Convert.ToInt32(objRtn);
            }

            return -1;
        }

        #endregion

        #region 获取会签人和被会签人信息

        /// <summary>
        /// Inserts a copy of step StarStepId through SaveInfo, assigned to that step's
        /// ChengBanRenID, and messages the step's MelveVelBanRen; userid is used only as the
        /// sender. Always returns null.
        /// </summary>
        public string IsBackSaveInfo(int StarStepId, int userid)
        {
            LANDFLOWGLOB landflowglob = m_CoreDataDAO.GetRecordFromTableStep(StarStepId);
            // One-element array so the row SaveInfo creates through ref can be walked by the same
            // loop shape the other hand-off methods use.
            LANDFLOWGLOB[] wEvent = new LANDFLOWGLOB[1];
            SaveInfo(ref wEvent[0], landflowglob);
            foreach (LANDFLOWGLOB l in wEvent)
            {
                m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(l.ID0));
            }
            // The message goes to MelveVelBanRen of the old step, which is the handler the new
            // step was made for.
            SendMsgType sendtype = CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(
                landflowglob.MelveVelBanRen);

            string userName = MemberQuery.GetUserNameByUserID(userid);
            string sContent = "案件已会签[" + landflowglob.AnJianMingCheng + "], 请及时予以办理。";

            // Only users whose send type is inner message get the notice; for any other type
            // nothing is sent here.
            if (sendtype == SendMsgType.SendMsgToInnerMessage)
            {
                CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(landflowglob.MelveVelBanRen, userid, userName,
                                                                           sContent, MessageType.CaseOperateRequests);
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Passes the case from UserID to the next user in the joint's comma-separated sub-user
        /// list, then closes StepID through UserFinished. Always returns null.
        /// </summary>
        public string OrderUserFinished(int UserID, int StepID, string CaseOption)
        {
            LANDFLOWGLOB landflowglob = m_CoreDataDAO.GetRecordFromTableStep(StepID);
            LANDFLOWGLOB[] wEvent = new LANDFLOWGLOB[1];
            long wProNo = GetMaxSequenceNum(landflowglob.AnJianBianHao);
            wProNo = wProNo + 1;
            // The list is found by three lookups in turn: StepID to joint id, joint id to coid,
            // coid to the sub-user string.
            string[] str =
                m_Factory.WorkflowObject.Joint_GetJointMeetingSubUser(
                    Convert.ToString(
                        m_Factory.WorkflowObject.Joint_GetLandCoidID(
                            Convert.ToInt32(m_Factory.WorkflowObject.Joint_GetJointIdbyStepID(StepID))))).Split(',');
            int i = ArrayHelper.FindInArray(str, Convert.ToString(UserID));
            // The target is the entry right after the caller: with list 12,15,20 and UserID 15, i
            // is 1 and toUserId is 20. The caller must not be the last entry, or str[i + 1] is out
            // of range.
            string toUserId = str[i + 1];
            // Two increments over the maximum: a case whose highest 流水号 is 5 gets 7 for the new
            // row.
            wProNo = wProNo + 1;
            // SaveEventInfoNew1 copies JOINTID and COID from the current step, so the new row
            // stays in the current step's joint group instead of starting one.
            SaveEventInfoNew1(ref wEvent[0], landflowglob, wProNo, Convert.ToInt32(toUserId), "O");
            SendMsgType sendtypeTo = CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(
                Convert.ToInt32(toUserId.ToString()));
            string userNameFrom = MemberQuery.GetUserNameByUserID(UserID);
            string sContent = userNameFrom + "请您会签案件[" + landflowglob.AnJianMingCheng + "], 请及时予以办理。";

            if (sendtypeTo == SendMsgType.SendMsgToInnerMessage)
            {
                CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(Convert.ToInt32(toUserId.ToString()), UserID,
                                                                           userNameFrom, sContent,
                                                                           MessageType.CaseOperateRequests);
            }

            // The current step is closed after the new row exists and before the new row is passed
            // to MetaLogic; UserFinished deletes only the FLOWDOINGCASE row of StepID.
            UserFinished(UserID, StepID, CaseOption);

            foreach (LANDFLOWGLOB l in wEvent)
            {
                m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(l.ID0));
            }
            return null;
        }

        /// <summary>
        /// </summary>
        /// <param name="wEvent"> </param>
        /// <param name="CurStep"> </param>
        /// <param name="ProNo"> </param>
        /// <param name="UserID"> </param>
        /// <param name="Direct"> </param>
        internal void SaveEventInfoNew(ref LANDFLOWGLOB wEvent, LANDFLOWGLOB CurStep, long ProNo, int UserID,
                                       string Direct)
        {
            string strAJBH = CurStep.AnJianBianHao;
            var liuchengid = CurStep.LiuChengID;
            string coID = m_Factory.WorkflowObject.Joint_GetLandCoidID(CurStep.ID0);
            var myModCtrl = new WFModelAgent(m_handler);
            //得到当前活动的工作时限
            double curStepWorkDay = 0;
            curStepWorkDay = myModCtrl.GetActivityById(CurStep.HuoDongID).TimeLimit;
            wEvent = new LANDFLOWGLOB();
            var wEventObj = new DAO4LANDFLOWGLOB(wEvent, m_handler);

            wEvent.AnJianBianHao = strAJBH;
            wEvent.AnJianMingCheng = CurStep.AnJianMingCheng;
            wEvent.DuBanID = CurStep.DuBanID;
            wEvent.YiBanShiJian = CurStep.YiBanShiJian;
            wEvent.YiJiaoFangXiang = 0;
            wEvent.XianZhuangBiaoZhi = 1;
            wEvent.LiShiBiaoZhi = 0;
            wEvent.ShiXian = curStepWorkDay;
            wEvent.PRESTEP = CurStep.ID0;
            wEvent.LiuShuiHao = Convert.ToInt32(ProNo);
            wEvent.LiuChengID = liuchengid;
            wEvent.HuoDongID = CurStep.HuoDongID;
            wEvent.ChengBanShiJian = DbContexMgr.GetDbDateTime(m_handler);
            wEvent.ChengBanRenID = UserID;
            wEvent.MelveVelBanRen = UserID;
            wEvent.BeiZhu = "";
            // Fields not set here keep their values from the new LANDFLOWGLOB.
            if (CurStep.FenZuID == 0)
            {
                wEvent.FenZuID = 0;
            }

            wEvent.JOINTID = Convert.ToString(CurStep.ID0);
            wEvent.COID = coID;
            wEvent.TYPE = Direct;
            wEvent.AnJianZhuangTai = "J";
            wEventObj.Insert();
        }

        /// <summary>
        /// </summary>
        /// <param name="wEvent"> </param>
        /// <param name="CurStep"> </param>
        /// <param name="ProNo"> </param>
        /// <param name="UserID"> </param>
        /// <param name="Direct"> </param>
        internal void SaveEventInfoNew1(ref LANDFLOWGLOB wEvent, LANDFLOWGLOB CurStep, long ProNo, int UserID,
                                        string Direct)
        {
            string strAJBH = CurStep.AnJianBianHao;
            var liuchengid = CurStep.LiuChengID;
            var myModCtrl = new WFModelAgent(m_handler);
            //得到当前活动的工作时限
            double curStepWorkDay = 0;
            curStepWorkDay = myModCtrl.GetActivityById(CurStep.HuoDongID).TimeLimit;
            wEvent = new LANDFLOWGLOB();
            var wEventObj = new DAO4LANDFLOWGLOB(wEvent, m_handler);

            wEvent.AnJianBianHao = strAJBH;
            wEvent.AnJianMingCheng = CurStep.AnJianMingCheng;
            wEvent.AnJianZhuangTai = CurStep.AnJianZhuangTai;

            wEvent.DuBanID = CurStep.DuBanID;
            wEvent.YiBanShiJian = CurStep.YiBanShiJian;
            wEvent.YiJiaoFangXiang = 0;
            wEvent.XianZhuangBiaoZhi = 1;
            wEvent.LiShiBiaoZhi = 0;
            wEvent.ShiXian = curStepWorkDay;
            wEvent.PRESTEP = CurStep.ID0;
            wEvent.LiuShuiHao = Convert.ToInt32(ProNo);
            wEvent.LiuChengID = liuchengid;
            wEvent.HuoDongID = CurStep.HuoDongID;
            wEvent.ChengBanShiJian = DbContexMgr.GetDbDateTime(m_handler);
            wEvent.ChengBanRenID = UserID;
            wEvent.MelveVelBanRen = UserID;
            wEvent.BeiZhu = "";
            if (CurStep.FenZuID == 0)
            {
                wEvent.FenZuID = 0;
            }

            wEvent.JOINTID = Convert.ToString(CurStep.JOINTID);
            wEvent.COID = CurStep.COID;
            wEvent.TYPE = Direct;
            // The status that is written is J, whatever CurStep's status was.
            wEvent.AnJianZhuangTai = "J";
            wEventObj.Insert();
        }

        /// <summary>
        /// </summary>
        /// <param name="wEvent"> </param>
        /// <param name="CurStep"> </param>
        internal void SaveInfo(ref LANDFLOWGLOB wEvent, LANDFLOWGLOB CurStep)
        {
            string strAJBH = CurStep.AnJianBianHao;
            var liuchengid = CurStep.LiuChengID;
            var myModCtrl = new WFModelAgent(m_handler);
            //得到当前活动的工作时限
            double curStepWorkDay = 0;
            curStepWorkDay = myModCtrl.GetActivityById(CurStep.HuoDongID).TimeLimit;
            wEvent = new LANDFLOWGLOB();

            var wEventObj = new DAO4LANDFLOWGLOB(wEvent, m_handler);

            wEvent.AnJianBianHao = strAJBH;
            wEvent.AnJianMingCheng = CurStep.AnJianMingCheng;
            wEvent.AnJianZhuangTai = CurStep.AnJianZhuangTai;

            wEvent.DuBanID = CurStep.DuBanID;
            wEvent.YiBanShiJian = CurStep.YiBanShiJian;
            wEvent.YiJiaoFangXiang = 0;
            wEvent.XianZhuangBiaoZhi = 1;
            wEvent.LiShiBiaoZhi = 0;
            wEvent.ShiXian = curStepWorkDay;
            wEvent.PRESTEP = CurStep.ID0;
            wEvent.LiuShuiHao = 0;
            wEvent.LiuChengID = liuchengid;
            wEvent.HuoDongID = CurStep.HuoDongID;
            wEvent.ChengBanShiJian = DbContexMgr.GetDbDateTime(m_handler);
            wEvent.ChengBanRenID = CurStep.ChengBanRenID;
            wEvent.MelveVelBanRen = CurStep.ChengBanRenID;
            wEvent.BeiZhu = "";
            if (CurStep.FenZuID == 0)
            {
                wEvent.FenZuID = 0;
            }

            wEventObj.Insert();
        }

        /// <summary>
        ///     会签转发
        /// </summary>
        /// <param name="UserID"> </param>
        /// <param name="StepID"> </param>
        /// <param name="Direct"> </param>
        /// <param name="CaseOption"> </param>
        /// <param name="UserIDs"> </param>
        /// <returns>
        ///     <para>null         无异常；</para>
        /// </returns>
        /// <remarks>
        ///     <para>globTran, flowNDC, flowDoingCase</para>
        ///     <para>globTran, flowNDC</para>
        /// </remarks>
        internal string SubMeeting(int UserID, int StepID, string Direct, string CaseOption, int[] UserIDs)
        {
            if (Direct == "O")
            {
                string strUsers = ArrayHelper.ArrayToString(UserIDs, ',');
                var myModCtrl = new WFModelAgent(m_handler);
                var lastStep = m_CoreDataDAO.GetRecordFromTableStep(StepID);
                var wEvent = new LANDFLOWGLOB[1];
                long wProNo = GetMaxSequenceNum(lastStep.AnJianBianHao);
                wProNo = wProNo + 1;
                // The O row is numbered two above the case's maximum, the same as in
                // OrderUserFinished.
                wProNo = wProNo + 1;
                SaveEventInfoNew(ref wEvent[0], lastStep, wProNo, UserIDs[0], Direct);

                //触发会话连接
                SendMsgType sendtypeTo = CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(
                    UserIDs[0]);
                string userNameFrom = MemberQuery.GetUserNameByUserID(UserID);
                string sContent = userNameFrom + "请您会签案件[" + lastStep.AnJianMingCheng + "], 请及时予以办理。";

                if (sendtypeTo == SendMsgType.SendMsgToInnerMessage)
                {
                    CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(UserIDs[0], UserID, userNameFrom,
                                                                               sContent,
                                                                               MessageType.CaseOperateRequests);
                }

                //更改会签信息.
                var nowNodeModel = myModCtrl.GetActivityById(lastStep.HuoDongID);
                // The step is read again by ID0 so the closing update works from the stored
                // record.
                LANDFLOWGLOB landflowgloblast = m_CoreDataDAO.GetRecordFromTableStep(lastStep.ID0);
                // Closing comes after the new rows are inserted, and the new rows are passed to
                // MetaLogic only after that.
                UpDateInfoBeforeHandOver(landflowgloblast, nowNodeModel, CaseOption);

                foreach (LANDFLOWGLOB l in wEvent)
                {
                    m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(l.ID0));
                }
            }
            else if (Direct == "S")
            {
                var myModCtrl = new WFModelAgent(m_handler);
                var lastStep = m_CoreDataDAO.GetRecordFromTableStep(StepID);
                var wEvent = new LANDFLOWGLOB[UserIDs.Length];
                long wProNo = GetMaxSequenceNum(lastStep.AnJianBianHao);
                // The first row gets maximum + 2 and each later one the next number: with maximum
                // 4 and three users, the rows get 6, 7 and 8.
                wProNo = wProNo + 1;

                for (int i = 0; i < UserIDs.Length; i++)
                {
                    wProNo = wProNo + 1;
                    SaveEventInfoNew(ref wEvent[i], lastStep, wProNo, UserIDs[i], Direct);

                    //触发会话连接
                    SendMsgType sendtypeTo = CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(
                        UserIDs[i]);
                    string userNameFrom = MemberQuery.GetUserNameByUserID(UserID);
                    string sContent = userNameFrom + "请您会签案件[" + lastStep.AnJianMingCheng + "], 请及时予以办理。";

                    if (sendtypeTo == SendMsgType.SendMsgToInnerMessage)
                    {
                        CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(UserIDs[i], UserID, userNameFrom,
                                                                                   sContent,
                                                                                   MessageType.CaseOperateRequests);
                    }
                }
                //更改会签信息.
                var nowNodeModel = myModCtrl.GetActivityById(lastStep.HuoDongID);
                LANDFLOWGLOB landflowgloblast = m_CoreDataDAO.GetRecordFromTableStep(lastStep.ID0);
                UpDateInfoBeforeHandOver(landflowgloblast, nowNodeModel, CaseOption);
                foreach (LANDFLOWGLOB l in wEvent)
                {
                    m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(l.ID0));
                }
            }

            return null;
        }

        #region 辅助方法

        /// <summary>
        ///     转发前的传阅数据变更辅助方法
        /// </summary>
        /// <param name="landNowDoing"> </param>
        /// <param name="nodeNowDoing"> </param>
        /// <param name="CaseOption"> </param>
        private string UpDateInfoBeforeHandOver(LANDFLOWGLOB landNowDoing, MwFlowNode nodeNowDoing, string CaseOption)
        {
            string sql = null;
            ParameterizedSQL psql = null;
            // Compares by enum name through ToString. With no cooperation, every FLOWDOINGCASE row
            // of this case and activity is deleted; with cooperation, only the row of this step.
            if (nodeNowDoing.CooperateFlag
                .ToString() == NodeCooperateFlag.NoneCooperation.ToString())
            {
                sql = "delete from FLOWDOINGCASE where 案件编号=? and 活动ID=?";
                psql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, landNowDoing.AnJianBianHao, landNowDoing.HuoDongID);
                m_handler.ExecuteNonQuery(psql.SQL, psql.Parameters);
            }
            else
            {
                sql = "delete from FLOWDOINGCASE where ID0 =" + Convert.ToString(landNowDoing.ID0);
                m_handler.ExecuteNonQuery(sql);
            }


            MwCaseStep Step = m_CoreDataDAO.GetStepEntity(landNowDoing.ID0);

            double iHourSpend = Step.GetWorkHourspend();

            double lefttimelimit = Step.getLeftWorkDay();


            // strWorkDay is limit,days,hours,days. If the limit is 3, hours spent are 10 and
            // WorkHoursToWorkDays gives 1.25, it reads 3,2,10.00,1.25. The second field truncates
            // and adds one, so an exact 2.00 days gives 3.
            double wWorkDayTimeLimit = Step.GetWorkDaysTimeLimit();
            string strWorkDay = string.Format("{0},{1},{2:F2},{3:F2}", Convert.ToString(wWorkDayTimeLimit),
                                              ((int) (m_Factory.WorkDayObject.WorkHoursToWorkDays(iHourSpend) + 1)).ToString(),
                                              iHourSpend, m_Factory.WorkDayObject.WorkHoursToWorkDays(iHourSpend));

            // 现状标志=0 takes the row out of the current state. The anonymous parameters are
            // positional, so the values passed below must keep the order of the placeholders.
            sql = "Update LANDFLOWGLOB set 现状标志=0,时限=?,工作所花时间=?,办结时间=?,承办意见=? where ID0= ?";

            // 时限 receives the remaining work days, not the original limit, formatted with two
            // decimals.
            psql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, string.Format("{0:F2}", lefttimelimit), strWorkDay, DbContexMgr.GetDbDateTime(m_handler), CaseOption, landNowDoing.ID0);
            m_handler.ExecuteNonQuery(psql.SQL, psql.Parameters);

            return null;
        }

        /// <summary>
        ///     处理用户请求办结之后的数据变更.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         <b>update</b>
        ///     </para>
        ///     <para>flowGlobTran</para>
        /// </remarks>
        public string UserFinished(int UserID, int StepID, string CaseOption)
        {
            string sql = null;
            sql = "delete from FLOWDOINGCASE where ID0 =" + StepID;
            m_handler.ExecuteNonQuery(sql);

            MwCaseStep Step = m_CoreDataDAO.GetStepEntity(StepID);

            double iHourSpend = Step.GetWorkHourspend();

            double lefttimelimit = Step.getLeftWorkDay();

            double wWorkDayTimeLimit = Step.GetWorkDaysTimeLimit();
            string strWorkDay = string.Format("{0},{1},{2:F2},{3:F2}", Convert.ToString(wWorkDayTimeLimit),
                                              ((int) (m_Factory.WorkDayObject.WorkHoursToWorkDays(iHourSpend) + 1)).ToString(),
                                              iHourSpend, m_Factory.WorkDayObject.WorkHoursToWorkDays(iHourSpend));

            // Here 承办意见 comes before 办结时间, so the arguments below are ordered differently from
            // those in UpDateInfoBeforeHandOver.
            sql =
                "Update LANDFLOWGLOB set 现状标志=0,时限=?,工作所花时间=?,承办意见=?,办结时间=?,案件状态='F'" +
                " where ID0= ?";

            ParameterizedSQL psql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, string.Format("{0:F2}", lefttimelimit), strWorkDay, CaseOption, DbContexMgr.GetDbDateTime(m_handler), StepID);
            m_handler.ExecuteNonQuery(psql.SQL, psql.Parameters);
            return null;
        }

        #endregion
    }
}
