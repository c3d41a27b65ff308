/*
 * Moves a workflow case into and out of a correction (补正) step. ModifyCtrl_Sub and
 * ModifyCtrl_Finished follow the same order. They load step rows from LANDFLOWGLOB and take the
 * next serial number for the case. SaveInfo then inserts one new current step, and a message is
 * sent when the receiving user's send type is Message. UpDateInfoBeforeHandOver closes the step
 * being left, and MetaLogic finally moves the new step into FLOWDOINGCASE. All database work goes
 * through the single handler taken from the WorkflowFactory.
 */
using System;
using MelveTec.WorkFlowModel;

using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Basic;
using ZalraVia.QuickDataBase;

using MelveTec.WorkFlowModel.Entity;
using MelveTec.Communication;
using MelveTec.Security;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// The four fields are assigned only in the constructor and are shared by every method, so an
    /// instance carries no per-call state.
    /// </summary>
    class ModifyCtrl
    {
        CoreDataDAO m_CoreDataDAO;
        WorkflowFactory m_Factory;
        IDataBaseHandler m_handler;
        MetaLogic m_MetaLogic;

        /// <summary>
        /// The DAO and MetaLogic helpers are built on the factory's DbHandler, so every query here
        /// runs through one handler; m_Factory is kept for its WorkDayObject in
        /// UpDateInfoBeforeHandOver.
        /// </summary>
        public ModifyCtrl(WorkflowFactory factory)
        {
            this.m_Factory = factory;
            m_handler = factory.DbHandler;
            m_CoreDataDAO = new CoreDataDAO (m_handler);
            m_MetaLogic = new MetaLogic(m_handler);
        }

        /// 检查是否为可补正步骤
        ///现状ID
        internal bool CheckCanModify(int stepid)
        {
            // A record with only ID0 set serves as the key, so GetOne loads the step row with that
            // id.
            LANDFLOWGLOB landStep = new LANDFLOWGLOB();

            landStep.ID0 = stepid;
            DAO4LANDFLOWGLOB daoLandStep = new DAO4LANDFLOWGLOB(landStep, m_handler);
            LANDFLOWGLOB record = daoLandStep.GetOne();
            // Only the "M" type that SaveInfo writes for index 1 counts as a correctable step; any
            // other value, null included, gives false.
            if (record.TYPE == "M")
                return true;
            else
                return false;
        }

        internal int GetMaxSequenceNum(string CaseNo)
        {
            // Single quotes are stripped from the case number before it is formatted into the SQL
            // text.
            string Sql = " SELECT MAX(流水号) FROM LANDFLOWGLOB WHERE 案件编号='{0}'";
            Sql = string.Format(Sql, CaseNo.Replace("'", ""));
            object o = m_handler.ExecuteScalar(Sql);

            // MAX over no rows returns NULL, so a case with no steps yields -1 and callers that
            // add 1 start the serial at 0.
            if (o != null && o != DBNull.Value && !string.IsNullOrEmpty(o.ToString()))
                return Convert.ToInt32(o);
            return -1;
        }

        /// 
        /// 补正完成
        /// 
        internal string ModifyCtrl_Finished(int StepID, string Casepotion)
        {

            // The step being finished is loaded first, and its PRESTEP leads to the step that
            // asked for the correction; the new step copies that earlier step's activity and
            // handler.
            LANDFLOWGLOB modifyStep = m_CoreDataDAO.GetRecordFromTableStep(StepID);
            LANDFLOWGLOB modifiedStep = m_CoreDataDAO.GetRecordFromTableStep(modifyStep.PRESTEP);
            // One-element array filled through SaveInfo's ref parameter; the loop at the end walks
            // it.
            LANDFLOWGLOB [] NewSteps = new LANDFLOWGLOB[1];

            // Next serial for the case, e.g. a current maximum of 7 gives 8.
            long ProNo = GetMaxSequenceNum(modifyStep.AnJianBianHao) + 1;
            MwFlowNode nodeNowDoing = new WFModelAgent(m_handler).GetActivityById(modifyStep.HuoDongID);
            // Reloads the same row by ID0; this copy is what UpDateInfoBeforeHandOver closes.
            LANDFLOWGLOB landNowDoing = m_CoreDataDAO.GetRecordFromTableStep(modifyStep.ID0);

            //增加退补信息
            //根据 modifyStep 产生新步骤

            //保存信息。
            SaveInfo(ref NewSteps[0], modifiedStep, ProNo, modifyStep, 2);
            // The message is sent only when the requesting handler's send type is Message;
            // otherwise only the step rows change.
            SendMsgType withdrawalMsgType = MelveTec.Communication.CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(modifiedStep.MelveVelBanRen);
            string currentUserName = MemberQuery.GetUserNameByUserID(modifyStep.MelveVelBanRen);
            string withdrawalMsgTemplet = currentUserName + "补正案件完成[" + modifyStep.AnJianMingCheng + "], 请及时予以办理。";

            //短信
            if (withdrawalMsgType == SendMsgType.Message)
            {
                MelveTec.Communication.CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(
                    modifiedStep.MelveVelBanRen,
                    modifyStep.MelveVelBanRen,
                    currentUserName,
                    withdrawalMsgTemplet,
                    MessageType.Mail);
            }

            // The correction step is closed after the new step is inserted and before that step
            // enters FLOWDOINGCASE.
            UpDateInfoBeforeHandOver(landNowDoing, nodeNowDoing, Casepotion);

            foreach (LANDFLOWGLOB substep in NewSteps)
            {
                // Puts the inserted step into the in-progress table as current work.
                m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(substep.ID0));
            }


            return null;
        }

        /// <summary>
        /// Step ids arrive as strings; Convert.ToInt32 throws on text that is not a number.
        /// </summary>
        internal string ModifyCtrl_Sub(string ModifyStepID, string SubModifyStepID, string Casepotion)
        {
            // ModifyStep supplies the activity and handler the correction step copies;
            // SubModifyStep is the current step being closed and becomes the new step's PRESTEP.
            LANDFLOWGLOB ModifyStep = m_CoreDataDAO.GetRecordFromTableStep(Convert.ToInt32(ModifyStepID));
            LANDFLOWGLOB SubModifyStep = m_CoreDataDAO.GetRecordFromTableStep(Convert.ToInt32(SubModifyStepID));
            LANDFLOWGLOB[] NewSteps = new LANDFLOWGLOB[1];

            long ProNo = GetMaxSequenceNum(ModifyStep.AnJianBianHao) + 1;
            MwFlowNode nodeNowDoing = new WFModelAgent(m_handler).GetActivityById(SubModifyStep.HuoDongID);
            LANDFLOWGLOB landNowDoing = m_CoreDataDAO.GetRecordFromTableStep(SubModifyStep.ID0);

            //当前处于补正状态的步骤即 SubModifyStepID  用来产生一个新的步骤即补正回复步骤 newsubmodifystep
            //模拟退补
            SaveInfo(ref NewSteps[0], ModifyStep, ProNo, SubModifyStep, 1);
            // Notifies ModifyStep's handler, named as the one asked to correct, when that user's
            // send type is Message.
            SendMsgType withdrawalMsgType = MelveTec.Communication.CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(ModifyStep.MelveVelBanRen);
            string currentUserName = MemberQuery.GetUserNameByUserID(SubModifyStep.MelveVelBanRen);
            string  withdrawalMsgTemplet = currentUserName + "请您补正案件[" + ModifyStep.AnJianMingCheng + "], 请及时予以办理。";
            //短信
            if (withdrawalMsgType == SendMsgType.Message)
            {
                MelveTec.Communication.CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(
                    ModifyStep.MelveVelBanRen,
                    SubModifyStep.MelveVelBanRen,
                    currentUserName,
                    withdrawalMsgTemplet,
                    MessageType.Mail);
            }

            UpDateInfoBeforeHandOver(landNowDoing, nodeNowDoing, Casepotion);

            foreach (LANDFLOWGLOB substep in NewSteps)
            {
                m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(substep.ID0));
            }


            return null;
        }

        /// <summary>
        /// Inserts one current step (XianZhuangBiaoZhi 1, LiShiBiaoZhi 0) copying case, flow,
        /// activity and handler fields from ModifyStep, linked back to SubModifyStep by PRESTEP.
        /// Index 1 keeps the case status and sets TYPE "M"; index 2 sets status 普通 and leaves TYPE
        /// unset.
        /// </summary>
        internal void SaveInfo(ref LANDFLOWGLOB wEvent, LANDFLOWGLOB ModifyStep, long ProNo, LANDFLOWGLOB SubModifyStep, int index)
        {
            WFModelAgent ModelAgent = new WFModelAgent(m_handler);
            double tempLeft = 0;

            // The time limit comes from SubModifyStep's activity, while the new step takes
            // ModifyStep's HuoDongID.
            tempLeft = ModelAgent.GetActivityById(SubModifyStep.HuoDongID).TimeLimit;

            string JobNo = ModifyStep.AnJianBianHao;
            int LiuChengBH = ModifyStep.LiuChengID;

            wEvent = new LANDFLOWGLOB();
            // The DAO is bound to wEvent before its fields are filled, and Insert at the end
            // writes what was set on that object.
            DAO4LANDFLOWGLOB wEventDAO = new DAO4LANDFLOWGLOB(wEvent, m_handler);
            wEvent.AnJianBianHao = JobNo;
            wEvent.AnJianMingCheng = ModifyStep.AnJianMingCheng;

            if (index == 1)
            {
                wEvent.AnJianZhuangTai = ModifyStep.AnJianZhuangTai;
            }
            if (index == 2)
            {
                wEvent.AnJianZhuangTai = "普通";
            }

            wEvent.DuBanID = ModifyStep.DuBanID;
            wEvent.YiJiaoFangXiang = ModifyStep.YiJiaoFangXiang;
            wEvent.XianZhuangBiaoZhi = 1;
            wEvent.LiShiBiaoZhi = 0;
            wEvent.ShiXian = tempLeft;
            wEvent.PRESTEP = SubModifyStep.ID0;

            // Convert.ToInt32 throws OverflowException if the serial exceeds the int range.
            wEvent.LiuShuiHao = Convert.ToInt32(ProNo);

            wEvent.LiuChengID = LiuChengBH;
            wEvent.HuoDongID = ModifyStep.HuoDongID;
            // Start time is read from the database server.
            wEvent.ChengBanShiJian = DbContexMgr.GetDbDateTime(m_handler);

            wEvent.ChengBanRenID = ModifyStep.ChengBanRenID;
            wEvent.MelveVelBanRen = ModifyStep.MelveVelBanRen;
            wEvent.BeiZhu = "";

            if (ModifyStep.FenZuID == 0)
            {
                wEvent.FenZuID = 0;
            }
            if (index == 1)
            {
                wEvent.TYPE = "M";
            }
            wEventDAO.Insert();
        }


        /// 
        /// 退补前 归档操作
        /// 
        /// 当前现状
        /// 当前步骤节点
        /// 
        private string UpDateInfoBeforeHandOver(LANDFLOWGLOB landNowDoing, MwFlowNode nodeNowDoing, string Casepotion)
        {
            string Sql = null;
            ParameterizedSQL pSQL = null;
            //检测当前节点是否为会签节点
            if (nodeNowDoing.CooperateFlag.ToString() == NodeCooperateFlag.MorounitType.ToString())
            {
                // For a 会签 (MorounitType) node, every in-progress row of this case and activity is
                // removed; otherwise only this step's row is removed by ID0.
                Sql = "delete from FLOWDOINGCASE where 案件编号=? and 活动ID=?";
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(Sql,
                    landNowDoing.AnJianBianHao, landNowDoing.HuoDongID);
            }
            else { Sql = "delete from FLOWDOINGCASE where ID0 =" + Convert.ToString(landNowDoing.ID0); }


            if (pSQL != null)
                m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);
            else
                m_handler.ExecuteNonQuery(Sql);

            // Hours spent, remaining work days and the work-day limit are read from the step
            // entity.
            MwCaseStep stepObj = m_CoreDataDAO.GetStepEntity(landNowDoing.ID0);
            Double doingWorkHours = stepObj.GetWorkHourspend(); //单位 小时
            Double tempLeftWorkDay = stepObj.getLeftWorkDay();
            double timeLimit = stepObj.GetWorkDaysTimeLimit();
            // E.g. limit 5, 12 hours spent, and a conversion giving 1.5 days produce
            // "5,2,12.00,1.50"; the second field is the truncated day count plus 1.
            object[] hourArray = {
                Convert.ToString(timeLimit)
                ,((int)(m_Factory.WorkDayObject.WorkHoursToWorkDays(doingWorkHours)+1))
                .ToString()
                , doingWorkHours
                ,m_Factory.WorkDayObject.WorkHoursToWorkDays(doingWorkHours)
            };
            string temp = string.Format("{0},{1},{2:F2},{3:F2}", hourArray);


            // Closes the step with flag 0, status 'F', remaining days, the spent-time string, the
            // finish time and the handler's opinion.
            Sql = "Update LANDFLOWGLOB set 现状标志=0,时限=?,工作所花时间=?,办结时间=?,案件状态='F',承办意见=? where ID0= ?";

            pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(Sql,
                string.Format("{0:F2}", tempLeftWorkDay),
                temp,
                DbContexMgr.GetDbDateTime(m_handler),
                Casepotion,
                landNowDoing.ID0);
            m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);

            // For a 会签 node, also closes every other current row of the same case and activity,
            // setting each one's finish time to its start time.
            if (nodeNowDoing.CooperateFlag == Convert.ToInt32(NodeCooperateFlag.MorounitType))
            {
                Sql = "delete FLOWDOINGCASE where 案件编号=? and 活动ID= ?";

                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(Sql,
                    landNowDoing.AnJianBianHao, landNowDoing.HuoDongID);
                m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);

                Sql = "update LANDFLOWGLOB set 现状标志='0',办结时间=承办时间  where 案件编号=? and 活动ID=? and 现状标志<>0 and ID0<> ? ";
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(Sql,
                    landNowDoing.AnJianBianHao,
                     landNowDoing.HuoDongID,
                     landNowDoing.ID0);
                m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);
            }

            return null;

        }
    }
}
