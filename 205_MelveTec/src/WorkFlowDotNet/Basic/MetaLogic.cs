/*
 * Implements workflow checks and maintenance on top of CoreDataDAO and the LANDFLOWGLOB step
 * table, using one database handler for every query. The two CanDrawBackCaseStep overloads decide
 * whether a case may be handed back, either for all successors of a step or for one named
 * successor. TranOneCaseStepToFlowDoingCase rebuilds the FLOWDOINGCASE row for a step from its
 * LANDFLOWGLOB row. It looks up user, activity and flow names and computes the remaining days by
 * working-time rules, preferring the per-step PRESET_HOUR that UpdateStepTimeLimite writes and
 * GetPreset_Hour reads. RemoveOneCaseFromDB deletes a case's records across seven tables inside
 * one transaction scope.
 */
using System;
using System.Collections.Generic;
using MelveTec.WorkFlowDotNet.Cache;
using MelveTec.WorkFlowDotNet.Entity;
using ZalraVia.QuickDataBase;
using System.Data;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowCensorate;
using ZalraVia.QuickDataBase.Common;
using MelveTec.WorkFlowModel;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowDotNet.Basic
{
    internal class MetaLogic
    {
        /// <summary>
        /// Built on the same handler in the constructor, so cached step lookups and the direct
        /// queries here share it.
        /// </summary>
        private CoreDataDAO m_CoreDataDAO;
        private IDataBaseHandler m_handler;
        internal MetaLogic(IDataBaseHandler handler)
        {
            this.m_handler = handler;
            m_CoreDataDAO = new CoreDataDAO(m_handler);
        }

        /// <summary>
        /// 检查当前环节是否可以执行退回操作
        /// </summary>   
        /// <param name="StepID0"></param>
        /// <returns></returns>
        internal bool CanDrawBackCaseStep(long StepID0)
        {
            /// <summary>
            /// 进行当前环节退回操作须同时满足如下条件：
            /// 1、已经有一个后续环节；
            /// 2、后续环节处于待办理状态，即：本身承办时间为空，并且不能处于办结状态；或承办时间不为空，且现状且没有完成分配；
            ///     或承办时间不为空，历史但是办理结果为改变环节；
            /// 3、无后续绑定环节，即不存在后续环节存在关联(BinderID)；
            /// </summary>
            LANDFLOWGLOB Entity = new LANDFLOWGLOB();
            // The filter selects every step whose PRESTEP is this one. With no successor there is
            // nothing to take back, so the result is false.
            Entity.PRESTEP = Convert.ToInt32(StepID0);
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(Entity, m_handler);
            List<LANDFLOWGLOB> steps = dao.GetArrayList();

            if (steps == null || steps.Count == 0)
            {
                return false;
            }

            for (int index = 0; index < steps.Count; index++)
            {
                LANDFLOWGLOB sEntity = steps[index];
                // Each successor must be untouched: YiBanShiJian empty, LiShiBiaoZhi not 1 and
                // XianZhuangBiaoZhi 1. One successor that fails this, for example with
                // XianZhuangBiaoZhi 0, makes the whole check false.
                if (!(string.IsNullOrEmpty(sEntity.YiBanShiJian) && (sEntity.LiShiBiaoZhi != 1)) ||
                    !(sEntity.XianZhuangBiaoZhi == 1))
                {
                    return false;
                }

                // A successor with FenZuID above 0 also blocks the hand-back; for example, three
                // ready successors where one has FenZuID 7 still give false.
                if (sEntity.FenZuID > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 检查能否进行到指定步骤退回
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="TargetStepId"></param>
        /// <returns></returns>
        internal bool CanDrawBackCaseStep(long StepID0, long TargetStepId)
        {
            // Both steps come through the step cache, so the flags checked below are those of
            // cached MwCaseStep objects.
            MwCaseStep curStepEntity = m_CoreDataDAO.GetStepEntity(StepID0);
            MwCaseStep nextStepEntity = m_CoreDataDAO.GetStepEntity(TargetStepId);
            if (curStepEntity == null || nextStepEntity == null)
            {
                return false;
            }

            // The target must be a direct successor of the current step; a step two levels further
            // down fails here.
            if (nextStepEntity.PreStep != curStepEntity.ID)
            {
                return false;
            }

            // The target must still be current and have no GongZuoSuoHuaShiJian value.
            if (!nextStepEntity.isCurrent() || !string.IsNullOrEmpty(nextStepEntity.GongZuoSuoHuaShiJian))
            {
                return false;
            }

            // A target with BinderID above 0 makes the result false.
            if (nextStepEntity.BinderID > 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 获取步骤预期办结小时
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        private double GetPreset_Hour(long ID0)
        {
            double dHour = 0;
            string strSql = "SELECT PRESET_HOUR FROM LANDFLOWGLOB WHERE ID0=" + ID0;
            try
            {
                object value = m_handler.ExecuteScalar(strSql);
                dHour = Convert.ToDouble(string.Format("{0:F2}", value));
            }
            catch (Exception)
            {
            }
            return dHour;
        }
        /// <summary>
        /// 检查指定案件的指定环节是否有人接手
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="ActivityID"></param>
        /// <returns></returns>
        internal int IsSomeOneAcceptedStep(string CaseNo, long ActivityID)
        {
            // A null or empty CaseNo throws ArgumentNullException, unlike most methods here, which
            // return null or false.
            if (string.IsNullOrEmpty(CaseNo))
            {
                throw new System.ArgumentNullException("CaseNo");
            }

            LANDFLOWGLOB Entity = new LANDFLOWGLOB();
            Entity.AnJianBianHao = CaseNo;
            Entity.HuoDongID = Convert.ToInt32(ActivityID);
            // Only the live row of the activity is consulted: XianZhuangBiaoZhi 1 and LiShiBiaoZhi
            // 0.
            Entity.XianZhuangBiaoZhi = 1;
            Entity.LiShiBiaoZhi = 0;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(Entity, m_handler);
            // Returns the 主承办人 user id when it is set; null or DBNull gives -1, which callers must
            // read as nobody having accepted the step.
            object theValue = dao.GetOneField("主承办人");
            if ((theValue != null) && (theValue != DBNull.Value))
            {
                return Convert.ToInt32(theValue);
            }

            return -1;
        }

        /// <summary>
        /// 秘密的从数据库中删除一个案件（危险操作）
        /// </summary>
        /// <param name="CaseNo"></param>
        internal bool RemoveOneCaseFromDB(string CaseNo)
        {
            if (string.IsNullOrEmpty(CaseNo))
            {
                return false;
            }

            // Single quotes are removed before the value is bound, so a case number containing a
            // quote is matched without it.
            CaseNo = CaseNo.Replace("'", "");
            using (DbTransactionScope scope = new DbTransactionScope(m_handler))
            {
                // Dependent tables are deleted first because their subqueries read LandFlowGlob.
                // Deleting LandFlowGlob earlier would leave those subqueries with no rows to
                // match.
                string strSQL = "delete from FLOW_CASEMEETINGDETAIL where MEETINGID0 in(select ID0 from LandFlowGlob where 案件编号=?)";
                string strSQL1 = "delete from FLOW_CASEMEETING where ID0 in (select ID0 from LandFlowGlob where 案件编号=?)";
                string strSQL2 = "delete from FLOW_DEPOIST where 案件记录 in(select ID0 from LandFlowGlob where 案件编号=?)";
                string strSQL11 = "delete from FLOW_SUPERVISION where 督办ID in(select 督办ID from LandFlowGlob where 案件编号=?)";
                string strSQL3 = "delete from FlowDoingCase where 案件编号=?";
                string strSQL4 = "delete from LandflowGlob where 案件编号=?";
                string strSQL5 = "delete from Flow_CaseInfo where 案件编号=?";

                ExecuteNonQueryByCaseNo(strSQL, CaseNo);
                ExecuteNonQueryByCaseNo(strSQL1, CaseNo);
                ExecuteNonQueryByCaseNo(strSQL2, CaseNo);
                ExecuteNonQueryByCaseNo(strSQL11, CaseNo);
                ExecuteNonQueryByCaseNo(strSQL3, CaseNo);
                ExecuteNonQueryByCaseNo(strSQL4, CaseNo);
                ExecuteNonQueryByCaseNo(strSQL5, CaseNo);

                // Complete is reached only when all seven statements ran without an exception. An
                // exception leaves the scope without it and propagates to the caller.
                scope.Complete();
            }

            // True only means the case number was non-empty and no statement threw; a case with no
            // rows still returns true.
            return true;
        }

        private void ExecuteNonQueryByCaseNo(string strSQL, string CaseNo)
        {
            // Binds CaseNo to the single ? placeholder that each statement passed in by
            // RemoveOneCaseFromDB has.
            ParameterizedSQL p_sql = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSQL, CaseNo);
            m_handler.ExecuteNonQuery(p_sql.SQL, p_sql.Parameters);
        }

        /// <summary>
        /// 根据案件记录将数据库表FLOWDOINGCASE更新
        /// </summary>
        /// <param name="caseRec"></param>
        /// <returns></returns>
        internal bool TranOneCaseStepToFlowDoingCase(int caseRec)
        {
            // Helper agents for user names, activity and flow names, and working-day arithmetic,
            // all built on the same handler.
            WFMembersAgent memberBusiness = new WFMembersAgent(m_handler);
            WFModelAgent modelBusiness = new WFModelAgent(m_handler);
            MelveTec.WorkFlowModel.WorkDay workDayModel = new MelveTec.WorkFlowModel.WorkDay(m_handler);

            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            entity.ID0 = caseRec;//流程详细表的唯一自动编号 
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);//处理表LANDFLOWGLOB主表

            LANDFLOWGLOB caseEntity = dao.GetOne();
            if (caseEntity == null)
            {
                // A missing step row is an error here rather than a false result.
                throw new DataException("案件记录[" + caseRec + "]不存在");
            }
            if ((caseEntity.FenZuID > 0) && (caseEntity.FenZuID != caseRec))
            {
                // 分组之后，一个案件可以有多个进行中的环节，非子环节将不再维护FlowDoingCase表，只维护主环节
                // ，这么做的主要目的是为了照顾老代码，老代码是通过查询FlowDoingCase来判断当前办理状态
                return false;
            }

            FLOWDOINGCASE entity1 = new FLOWDOINGCASE();
            entity1.ID0 = caseRec;
            DAO4FLOWDOINGCASE dao1 = new DAO4FLOWDOINGCASE(entity1, m_handler);//在办案件表FLOWDOINGCASE
            // An existing FLOWDOINGCASE row for this id is reused and overwritten field by field;
            // otherwise a fresh entity is filled in, and Save below writes it in either case.
            FLOWDOINGCASE theOld = dao1.GetOne();
            if (theOld == null)
            {
                theOld = new FLOWDOINGCASE();
            }

            theOld.ID0 = Convert.ToInt32(caseEntity.ID0);
            theOld.AnJianBianHao = caseEntity.AnJianBianHao;
            theOld.AnJianMingCheng = caseEntity.AnJianMingCheng;
            theOld.AnJianZhuangTai = caseEntity.AnJianZhuangTai;
            theOld.BeiZhu = caseEntity.BeiZhu;

            theOld.ChengBanRen = memberBusiness.GetUserNameByUserID(Convert.ToInt32(caseEntity.ChengBanRenID));
            theOld.ChengBanRenID = Convert.ToInt32(caseEntity.ChengBanRenID);
            theOld.ChengBanShiJian = Convert.ToDateTime(caseEntity.ChengBanShiJian);
            theOld.ChengBanYiJian = caseEntity.ChengBanYiJian;
            theOld.HuoDongID = Convert.ToInt32(caseEntity.HuoDongID);
            theOld.HuoDongShiXian = Convert.ToInt32(caseEntity.ShiXian);
            theOld.HuoDongMingCheng = modelBusiness.GetActivityNameByID(caseEntity.HuoDongID);
            theOld.LiuChengID = Convert.ToInt32(caseEntity.LiuChengID);
            theOld.LiuChengMingCheng = modelBusiness.GetFlowNameByFlowID(Convert.ToInt32(caseEntity.LiuChengID));

            // 获取前一步骤
            LANDFLOWGLOB preStepSqlModel = new LANDFLOWGLOB();
            preStepSqlModel.ID0 = caseEntity.PRESTEP;
            // The LANDFLOWGLOB DAO is reused with a new probe keyed by PRESTEP. Without a previous
            // row, QianChengBanRen and QianHuoDong keep whatever the reused FLOWDOINGCASE row
            // already held.
            dao.SetEntity(preStepSqlModel);
            LANDFLOWGLOB prevEntity = dao.GetOne();
            if (prevEntity != null)
            {
                theOld.QianChengBanRen = memberBusiness.GetUserNameByUserID(Convert.ToInt32(prevEntity.ChengBanRenID));
                theOld.QianHuoDong = modelBusiness.GetActivityNameByID(prevEntity.HuoDongID);
            }

            DateTime acceptTime = Convert.ToDateTime(caseEntity.ChengBanShiJian);
            // Elapsed time is measured against the database clock, not the local one.
            DateTime dt = DbContexMgr.GetDbDateTime(m_handler);
            double dSpendDay = 0;
            // Less than one hour since acceptance counts as zero days spent. Beyond that, the
            // working hours between acceptance and now are converted to working days.
            if (dt - acceptTime > new TimeSpan(1, 0, 0))
            {
                double dSpendHour = workDayModel.GetWorkHours(Convert.ToDateTime(caseEntity.ChengBanShiJian), dt);
                dSpendDay = workDayModel.WorkHoursToWorkDays(dSpendHour);
            }

            double dLeave = 0;
            // A positive PRESET_HOUR wins and is turned into days; for example, 20 hours at 8
            // working hours a day gives 2.5. Otherwise the activity TimeLimit and YanChiShiJian
            // are added, each only when above 0. YanChiShiJian is not added on the PRESET_HOUR
            // path.
            double fPreset_Hour = GetPreset_Hour(Convert.ToInt64(caseEntity.ID0));
            ///预期办理时间小于等于0，则按照原来默认逻辑
            if (fPreset_Hour > 0)
            {
                dLeave = fPreset_Hour / workDayModel.GetDefaultWorkHoursOneDay();
            }
            else
            {
                // GetActivityById's result is used without a null check, so the activity must
                // exist whenever PRESET_HOUR is not positive.
                MwFlowNode currentActivity = modelBusiness.GetActivityById(caseEntity.HuoDongID);
                if (currentActivity.TimeLimit > 0)
                {
                    dLeave += currentActivity.TimeLimit;
                }

                if (caseEntity.YanChiShiJian > 0)
                {
                    dLeave += Convert.ToDouble(caseEntity.YanChiShiJian);
                }
            }

            // Convert.ToInt32 rounds halves to even. For example, 2.5 days left minus 1 spent is
            // 1.5, which is stored as 2, and a difference of 2.5 is also stored as 2.
            theOld.ShengYuShiXian = Convert.ToInt32(dLeave - dSpendDay);
            theOld.YanChiShiJian = Convert.ToInt32(caseEntity.YanChiShiJian);
            theOld.YiJiaoFangXiang = Convert.ToInt32(caseEntity.YiJiaoFangXiang);

            // Non-positive MelveVelBanRen values are stored as 0.
            if (caseEntity.MelveVelBanRen > 0)
            {
                theOld.MelveVelBanRenID = caseEntity.MelveVelBanRen;
            }
            else
            {
                theOld.MelveVelBanRenID = 0;
            }

            // The filled entity is set back on the FLOWDOINGCASE DAO and saved.
            dao1.SetEntity(theOld);
            dao1.Save();

            return true;
        }

        /// <summary>
        /// 更新一个环节的办理时限
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="Days"></param>
        internal void UpdateStepTimeLimite(long StepID0, double Days)
        {
            MelveTec.WorkFlowModel.WorkDay workDayModel = new MelveTec.WorkFlowModel.WorkDay(m_handler);
            // Days become hours using the default working day; for example, 1.5 days at 8 hours
            // gives 12, written as 12.00.
            double Preset_Hour = Days * workDayModel.GetDefaultWorkHoursOneDay();
            string strPreset_Hour = string.Format("{0:F2}", Preset_Hour);
            string strHHH = " UPDATE LANDFLOWGLOB SET PRESET_HOUR={0} WHERE ID0={1}";
            strHHH = string.Format(strHHH, strPreset_Hour, StepID0);
            // Failures are swallowed, so the caller gets no signal when PRESET_HOUR was not
            // written.
            try
            {
                m_handler.ExecuteNonQuery(strHHH);
            }
            catch (Exception)
            {
            }
        }
    }
}
