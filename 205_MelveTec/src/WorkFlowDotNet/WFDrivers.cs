/*
 * Runs the main workflow operations on cases and their steps: creating a case with its first step,
 * accepting a step, changing case state, withdrawing steps that were handed on, archiving and
 * un-archiving, recording finished events and refreshing the remaining time limits. Each case step
 * is a row in LANDFLOWGLOB, and a step still being worked on also has a row with the same ID0 in
 * FLOWDOINGCASE; FLOW_CASEINFO holds one summary row per case. The helpers built in the
 * constructor all share the factory's database handler, and several operations group their writes
 * in a DbTransactionScope opened on that handler. After a change is committed, the affected
 * entries in WorkflowCachePool are refreshed so the step and case caches match the database.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Globalization;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.Communication;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Client;
using MelveTec.WorkFlowDotNet.Cache;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using ZalraVia.Commons.Lang;
using ZalraVia.Commons.Security;
using System.Security.Cryptography;
using ZalraVia.ORM.Common;

namespace MelveTec.WorkFlowDotNet
{
    //brief: 工作流中间平台实现类。
    internal class WFDrivers
    {
        /// <summary>
        /// 委派事件的结束符号
        /// </summary>
        public const char DoneEventSplitChar = ',';

        /// <summary>
        /// Reads step and case entities by ID or case number and deletes step and doing records.
        /// The archiving and withdrawal code re-reads steps through it after writing.
        /// </summary>
        private CoreDataDAO m_CoreDataDAO = null;

        #region object factory
        /// <summary>
        /// Kept for its WorkDayObject, which turns a time span into working hours and working hours
        /// into working days when elapsed time and spare time are worked out.
        /// </summary>
        private WorkflowFactory m_factory;
        /// <summary>
        /// The one database handler that every DAO, SQL statement and helper in this class uses,
        /// and the one each DbTransactionScope here is opened on.
        /// </summary>
        private IDataBaseHandler m_handler;
        private WFMembersAgent m_MembersAgent;
        private MetaLogic m_MetaLogic;
        private WFModelAgent m_ModelAgent;
        #endregion
        /// <summary>
        /// Takes the database handler from the factory and builds all helpers on it, so the factory
        /// must already have its DbHandler set when this runs.
        /// </summary>
        public WFDrivers(WorkflowFactory factory)
        {
            this.m_factory = factory;
            this.m_handler = factory.DbHandler;
            this.m_MetaLogic = new MetaLogic(m_handler);
            this.m_MembersAgent = new WFMembersAgent(m_handler);
            this.m_ModelAgent = new WFModelAgent(m_handler);
            this.m_CoreDataDAO = new CoreDataDAO(this.m_handler);
        }

        #region 主要流程实现
        //Brief: 接受指定的操作Step。
        //Param: ActiveID: 活动ID。例:当前活动的ID;
        //Param: CaseNo: 案件编号。例:"800032-2006-011111111111"
        //Param: ManCode: 办理人ID。例:被谁办理的
        //Return: 操作失败将返回null,否则返回当前设置的后继办理人。
        internal string AcceptCaseStep(long ActiveID, string CaseNo, long ManCode)
        {
            // A case number is required because it is the main filter on the step rows below.
            if (string.IsNullOrEmpty(CaseNo))
            {
                throw new ArgumentNullException(nameof(CaseNo));
            }

            // The DAO queries by example: only the fields set here filter the query, which finds
            // the live rows of this case at this activity (current flag 1, history flag 0).
            var entityWhere = new LANDFLOWGLOB();
            entityWhere.AnJianBianHao = CaseNo;
            // Convert.ToInt32 throws OverflowException if ActiveID is outside the int range.
            entityWhere.HuoDongID = Convert.ToInt32(ActiveID);
            entityWhere.XianZhuangBiaoZhi = 1; // 1= 现状，非历史
            entityWhere.LiShiBiaoZhi = 0;
            var dao = new DAO4LANDFLOWGLOB(entityWhere, this.m_handler);

            using (var scope = new DbTransactionScope(this.m_handler))
            {
                // Reading inside the scope means the check for another handler and the writes
                // below are made on the same handler.
                var stepList = dao.GetArrayList();
                if (stepList != null && stepList.Count > 0)
                {
                    // Holds the ID of the first other user found as main handler. It stays null
                    // when the main-handler field (MelveVelBanRen) is 0 or already equals ManCode
                    // on every row.
                    string strMainMan = null;

                    // 判断是否已经被别人抢先办理了。
                    foreach (LANDFLOWGLOB tmp in stepList)
                    {
                        // 已有主承办人，则说明已经被抢先办理了。
                        if (tmp.MelveVelBanRen > 0 && tmp.MelveVelBanRen != ManCode)
                        {
                            // The first row claimed by someone else is enough, so the search stops
                            // there.
                            strMainMan = tmp.MelveVelBanRen.ToString();
                            break;
                        }
                    }
                    // 是否已经被别人抢先办理了。
                    if (!string.IsNullOrEmpty(strMainMan))
                    {
                        // This text is returned instead of null, so callers can tell that the step
                        // was taken. The scope is still completed, although nothing has been
                        // written.
                        string strReturn = "已经被[" +
                            m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(strMainMan, CultureInfo.CurrentCulture)) + "]抢先接受。";
                        scope.Complete();
                        return strReturn;
                    }

                    // Collects the ID0 of each updated step so that the matching FLOWDOINGCASE
                    // rows, which share those IDs, can be updated in one statement.
                    var hrPk = new ArrayList();
                    // 进行接收操作
                    foreach (LANDFLOWGLOB tmp in stepList)
                    {
                        // Every matching row is given ManCode, including rows that already held
                        // it.
                        tmp.MelveVelBanRen = Convert.ToInt32(ManCode);
                        dao.SetEntity(tmp);
                        dao.Save();
                        hrPk.Add(tmp.ID0);
                    }

                    // Builds an SQL IN list from the collected IDs joined by commas, for example
                    // IDs 12 and 15 give "(12,15)".
                    var pks = "(" + ArrayHelper.ArrayToString(hrPk.ToArray(), ',') + ")";
                    // Copies the new main handler into the doing rows so that both tables agree on
                    // who holds the step.
                    var sql = "update FLOWDOINGCASE set 主承办人ID = " + ManCode + " where ID0 in " + pks;
                    this.m_handler.ExecuteNonQuery(sql);
                    
                    // Completes the scope only after both the step rows and the doing rows are
                    // written.
                    scope.Complete();
                }
            }

            // 造成缓存不一致的操作，先刷新缓存，再同步到数据库。
            WorkflowCachePool.StepEntityCache.RefreshAllStepInOneCase(CaseNo);
            // Runs after the scope closes, and also when no rows matched, in which case nothing
            // was changed.
            return null;
        }


        //Brief: 改变案件步骤的案件状态。
        //Param: StepID。步骤ID
        //Param: CaseState。案件状态 
        //Return: 操作失败将返回操作影响的记录数。 
        internal int ChangeCaseStepState(long StepID0, string CaseState)
        {
            // A null state is stored as an empty string.
            if (CaseState == null)
            {
                CaseState = "";
            }

            // The subquery finds the case number of the given step, so the new state is written to
            // every step row of that case, not only to StepID0.
            var bzlSql = "update LANDFLOWGLOB set 案件状态 = ? where 案件编号 = (select 案件编号 from LANDFLOWGLOB where ID0 = ?)";
            var pmmrSql = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(bzlSql, CaseState, StepID0);
            var result = this.m_handler.ExecuteNonQuery(pmmrSql.SQL, pmmrSql.Parameters);
            // The FLOWDOINGCASE subquery looks up StepID0 in FLOWDOINGCASE itself. If the step has
            // no doing row, the subquery gives no case number and no doing rows change.
            bzlSql = "update FLOWDOINGCASE set 案件状态 = ? where 案件编号 = (select 案件编号 from FLOWDOINGCASE where ID0 = ?)";
            pmmrSql = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(bzlSql, CaseState, StepID0);
            // The returned count is the sum of rows changed in both tables.
            result += this.m_handler.ExecuteNonQuery(pmmrSql.SQL, pmmrSql.Parameters);

            // 同步Cache
            var changeStepEntity = this.m_CoreDataDAO.GetStepEntity(StepID0);
            // The whole case is refreshed in the cache because the state changed on every one of
            // its steps.
            WorkflowCachePool.StepEntityCache.RefreshAllStepInOneCase(changeStepEntity.CaseNo);

            return result;
        }

        //Brief: 检查前面操作步骤是否都已经完成,且没有被回退中的, 在归档的时候调用。
        //Param: StepID0。步骤ID 
        //Return: false:有前面操作步骤未完成。 
        private bool CheckFrontNodeDone(long StepID0)
        {
            // Returns false only when the step and its activity are both found, the activity has
            // CheckFrontNodeDone set, and checkMulHandOver returns non-empty text. A missing step
            // or activity counts as done.
            MwCaseStep currentCS = m_CoreDataDAO.GetStepEntity(StepID0);
            if (currentCS != null)
            {
                MwFlowNode currentFlowNodeEntity = m_ModelAgent.GetActivityById(currentCS.ActiveID);
                if (currentFlowNodeEntity != null)
                {
                    if (currentFlowNodeEntity.CheckFrontNodeDone)
                    {
                        if (!string.IsNullOrEmpty(new WFHandOverChecking(m_handler).checkMulHandOver(currentCS.CaseNo, currentCS.ActiveID)))
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Brief: 创建新的案件的一step
        ///</summary>
        ///<param name="FlowID">流程ID。</param>
        ///<param name="CaseNo">案件编号。</param>
        ///<param name="CaseName">案件名称。</param>
        ///<param name="UndertakemanID">承办人ID。</param>
        ///<param name="CaseStatus">案件状态。</param>
        ///<param name="CaseOption">承办意见。</param>
        ///<param name="UsingIP">使用者IP。</param>
        ///<returns>MwCaseStep 创建成功时返回 MwCaseStep实体，创建失败时返回null</returns>
        internal MwCaseStep CreateNewCaseInstance(
           int FlowID, string CaseNo, string CaseName
           , int UndertakemanID, string CaseStatus, string CaseOption, string UsingIP)
        {
            //创建案件执行前的注入
            if (!new WFInjection().CreateCase_Before(FlowID, CaseNo, CaseName, UndertakemanID, CaseStatus, CaseOption, UsingIP).Pass)
            {
                // A veto from the before-create injection returns null before anything is looked
                // up or written.
                return null;
            }

            LANDFLOWGLOB newCase = null;

            //检查是否存在指定的案件编号，为空时，产生新的案件编号。
            if (string.IsNullOrEmpty(CaseNo))
            {
                // With no number given, a new unused number is generated from the flow's prefix
                // and sequence.
                CaseNo = GetNewCaseNo(FlowID);
            }
            else
            {
                //检查是否存在指定的案件编号
                var cTo = new LANDFLOWGLOB();
                cTo.AnJianBianHao = CaseNo;
                var dao = new DAO4LANDFLOWGLOB(cTo, this.m_handler);
                // Counts existing step rows with this number. Any match is rejected, so a given
                // number can only start one case.
                if (Convert.ToInt32(dao.GetOneField("Count(*)")) > 0)
                {
                    // A duplicate number raises an exception rather than returning null.
                    throw new ArgumentException("案件编号[" + CaseNo + "]已存在,请从新指定案件编号");
                }
            }

            FlowActivity activeObj = WorkflowModelObjects.CreateFlowActivity(m_handler);
            // The first step of every new case is placed on the start activity of the flow.
            MwFlowNode startFlowNodeEntity = activeObj.GetFlowStartActivity(FlowID);

            newCase = new LANDFLOWGLOB();
            newCase.LiuChengID = FlowID;
            newCase.AnJianMingCheng = CaseName;
            newCase.AnJianZhuangTai = CaseStatus;
            newCase.ChengBanRenID = UndertakemanID;
            newCase.MelveVelBanRen = UndertakemanID; // 主承办人
            // The new step is current. Its serial number and group are 0; a group above 0 later
            // blocks withdrawal as a bound step.
            newCase.XianZhuangBiaoZhi = 1;//1:现状
            newCase.LiuShuiHao = 0;
            newCase.FenZuID = 0;
            // The timestamp comes from the database server clock, not from the local machine.
            newCase.ChengBanShiJian = DbContexMgr.GetDbDateTime(this.m_handler);
            newCase.ChengBanYiJian = CaseOption;
            // The caller's IP is stored in the remark field of the step.
            newCase.BeiZhu = UsingIP;

            newCase.HuoDongID = startFlowNodeEntity.ID;
            // The hand-over field gets a random six-digit number from CreateQueryThisCasePsq.
            newCase.YiJiaoFangXiang = this.CreateQueryThisCasePsq();

            // The doing row copies the step's fields and adds display data: the handler name,
            // activity name, flow name and time limits.
            var fdc = new FLOWDOINGCASE();
            fdc.AnJianMingCheng = newCase.AnJianMingCheng;
            fdc.AnJianZhuangTai = newCase.AnJianZhuangTai;
            fdc.BeiZhu = newCase.BeiZhu;
            fdc.ChengBanRen = this.m_MembersAgent.GetUserNameByUserID(UndertakemanID);
            fdc.ChengBanRenID = UndertakemanID;
            fdc.ChengBanShiJian = Convert.ToDateTime(newCase.ChengBanShiJian);
            fdc.ChengBanYiJian = newCase.ChengBanYiJian;
            fdc.HuoDongID = Convert.ToInt32(newCase.HuoDongID);
            // Looks up the start activity again by its ID to get its name and time limit.
            var nextStepActivy = activeObj.GetActivityById(Convert.ToInt32(newCase.HuoDongID));
            fdc.HuoDongMingCheng = nextStepActivy.Name;
            fdc.HuoDongShiXian = Convert.ToInt32(nextStepActivy.TimeLimit);
            fdc.LiuChengID = Convert.ToInt32(newCase.LiuChengID);
            fdc.LiuChengMingCheng = new WFModelAgent(m_handler).GetFlowNameByFlowID(FlowID);
            // The remaining time starts equal to the full activity limit;
            // UpdateDoingCaseStepSpareWorkDay lowers it later.
            fdc.ShengYuShiXian = Convert.ToInt32(nextStepActivy.TimeLimit);
            fdc.YiJiaoFangXiang = Convert.ToInt32(newCase.YiJiaoFangXiang);
            fdc.MelveVelBanRenID = Convert.ToInt32(newCase.MelveVelBanRen);

            // The case number is set only now, after any generation or duplicate check above has
            // settled it.
            newCase.AnJianBianHao = CaseNo;
            newCase.ShiXian = nextStepActivy.TimeLimit;

            fdc.AnJianBianHao = CaseNo;
            // From here on, the name with single quotes removed is used only by the FLOW_CASEINFO
            // insert and the end injection. The step and doing entities were already filled with
            // the name as passed.
            if (CaseName == null)
            {
                CaseName = "";
            }
            CaseName = CaseName.Replace("'", ""); // 防止数据库操作sql损坏

            // 将数据保存到数据库中
            var dao4Log = new DAO4LANDFLOWGLOB(newCase, this.m_handler);
            // The step row is saved first, because the doing row below needs the ID0 that this
            // save assigns.
            dao4Log.Save();
            // The doing row reuses the step's ID0. This shared key is how the rest of this class
            // joins the two tables.
            fdc.ID0 = Convert.ToInt32(newCase.ID0);
            var daoThis = new DAO4FLOWDOINGCASE(fdc, this.m_handler);
            daoThis.Save();

            //  创建当前步骤的时限。
            this.m_MetaLogic.UpdateStepTimeLimite(Convert.ToInt64(newCase.ID0), Convert.ToDouble(newCase.ShiXian));
            //创建案件信息
            var flowEntity = this.m_ModelAgent.GetFlowEntityByID(Convert.ToInt32(fdc.LiuChengID));
            // The case summary row starts not archived, with every counter at zero.
            var strCaseInfo = " insert into FLOW_CASEINFO(案件编号,案件名称,流程id,开始时间,案件时限,历史标志,状态标志,回退总次数,环节回退最大次数,挂起次数,会办次数)" +
                            "values(?,?,?,?,?,0,0,0,0,0,0)";
            // The case start time is read from the database clock again, and the case time limit
            // comes from the flow definition rather than from the activity.
            var mwSql = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strCaseInfo, CaseNo, CaseName, fdc.LiuChengID, DbContexMgr.GetDbDateTime(this.m_handler), flowEntity.TimeLimit);

            this.m_handler.ExecuteNonQuery(mwSql.SQL, mwSql.Parameters);
            //  创建案件执行后的注入
            if (!new WFInjection().CreateCase_End(FlowID, CaseNo, CaseName, UndertakemanID, CaseStatus, CaseOption, UsingIP).Pass)
            {
                // By this point the step, doing and case rows are already saved, so a null here
                // does not mean that nothing was written.
                return null;
            }
            return new MwCaseStep(newCase, this.m_handler);
        }
        /// <summary>
        /// Builds a six-digit number from random bytes. Eight cryptographic random bytes are read
        /// as a ulong, and its decimal text is hashed. The code parses six characters of the hash
        /// text, starting at position 13, as hexadecimal. The result is multiplied by 7 until it
        /// exceeds 100000, and the first six decimal digits are kept. For example, hex "00ABCD" is
        /// 43981; times 7 gives 307867, which is above 100000, so the result is 307867.
        /// </summary>
        private int CreateQueryThisCasePsq()
        {
            var seed = new byte[8];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(seed);
            }
            var psq = Convert.ToInt64(EncryptUtils.SHA_EncryptHash(BitConverter.ToUInt64(seed, 0).ToString(CultureInfo.CurrentCulture)).Substring(13, 6), 16);
            // The threshold is 10^5 = 100000; going above it guarantees at least six decimal
            // digits for the Substring below.
            var mod = Convert.ToInt32(System.Math.Pow(10, 5));
            while (psq <= mod)
            {
                psq *= 7;
            }
            // A large value is cut to its leading digits: for example, 16777215 (hex FFFFFF) gives
            // 167772.
            return Convert.ToInt32(psq.ToString(CultureInfo.CurrentCulture).Substring(0, 6));
        }

        ///<summary>
        /// 删除不完全创建的新案件的信息。
        ///</summary>
        /// <param name="CaseNo">案件编号</param>
        public void DeleteNewCase(string CaseNo)
        {
            // A null or empty number does nothing.
            if (!string.IsNullOrEmpty(CaseNo))
            {
                // Single quotes are removed from the number before it is used in the query.
                CaseNo = CaseNo.Replace("'", "");
                var countEntity = new LANDFLOWGLOB();
                countEntity.AnJianBianHao = CaseNo;
                var oCount = new DAO4LANDFLOWGLOB(countEntity, this.m_handler).GetOneField("Count(*)");
                // The case is removed only when it has exactly one step row, that is, it never
                // moved past its first step. A case with more rows, or none, is left alone.
                if ((oCount != null) && (Convert.ToInt32(oCount) == 1))
                {
                    new MetaLogic(this.m_handler).RemoveOneCaseFromDB(CaseNo);
                }
            }
        }

        //Brief: 回退案件操作步骤。StepID0 当前案件步骤
        //Param: StepID0 须要撤回的案件办理步骤的ID 
        //Return: 回退动作成功或失败。
        internal string DrawBackCaseStep(long StepID0)
        {
            // Finds the successor steps, meaning the rows whose PRESTEP points at the step being
            // withdrawn.
            var entity4LJDHD = new LANDFLOWGLOB();
            entity4LJDHD.PRESTEP = Convert.ToInt32(StepID0);
            var dao4LJDHD = new DAO4LANDFLOWGLOB(entity4LJDHD, this.m_handler);

            var arraylist = dao4LJDHD.GetArrayList();
            // Without successors there is nothing to pull back, so a message is returned.
            if (arraylist == null || arraylist.Count == 0)
            {
                return "没有找到此案件步骤的后继步骤信息。";
            }
            // Every successor is checked before anything changes. The first one that is finished,
            // archived, no longer current or bound returns a message, and nothing is written.
            for (int i = 0; i < arraylist.Count; i++)
            {
                var mwLjdhdEntity = arraylist[i];
                //判断流转信息表中是否已经处理,处理的话则直接返回
                if (!string.IsNullOrEmpty(mwLjdhdEntity.YiBanShiJian) ||
                    (mwLjdhdEntity.LiShiBiaoZhi == (int)CaseHistoryFlag.Archive) ||
                    mwLjdhdEntity.XianZhuangBiaoZhi != (int)CaseCurentFlag.Doing)
                {
                    return "此案件已经办理，不能再撤回！";
                }
                //当前环节已经被组卷
                if (mwLjdhdEntity.FenZuID > 0)
                {
                    return "此案件已经被组卷，不能再撤回！";
                }
            }
            //更新当前操作步骤状态
            entity4LJDHD = new LANDFLOWGLOB();
            entity4LJDHD.ID0 = Convert.ToInt32(StepID0);
            dao4LJDHD.SetEntity(entity4LJDHD);
            var stepEntity = dao4LJDHD.GetOne();
            if (stepEntity == null)
            {
                return "没有找到此案件信息。";
            }

            //记录流转信息

            stepEntity.XianZhuangBiaoZhi = (int)CaseCurentFlag.Doing;
            // The sender name is the handler of the withdrawn step; it is used in the notices sent
            // to the successors' handlers.
            string sender = this.m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(stepEntity.ChengBanRenID));

            // Deleting the successors and reopening the step happen in one scope.
            using (var scope = new DbTransactionScope(this.m_handler))
            {
                for (int i = 0; i < arraylist.Count; i++)
                {
                    var mwLjdhdEntity = arraylist[i];

                    //处于正撤回的审批人，发消息给个人信箱的审批人        
                    #region
                    if ((CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(Convert.ToInt32(mwLjdhdEntity.ChengBanRenID)) & SendMsgType.InnerMessage) == SendMsgType.InnerMessage)
                        CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(
                            Convert.ToInt32(mwLjdhdEntity.ChengBanRenID),
                            Convert.ToInt32(stepEntity.ChengBanRenID),
                            sender,
                            "案件[" + stepEntity.AnJianMingCheng + "]被我撤回了。",
                            MessageType.InnerMessage);
                    #endregion

                    //从流转信息表中删除，增加到撤回记录表中
                    this.m_CoreDataDAO.DeleteRecordFromTableStep(mwLjdhdEntity.ID0);

                    //从办理步骤表中删除。
                    var fdcTemp = new FLOWDOINGCASE();
                    // Removes the successor's doing row by its shared ID0, so it leaves the other
                    // handler's list of open work.
                    fdcTemp.ID0 = Convert.ToInt32(mwLjdhdEntity.ID0);
                    var fdcDao = new DAO4FLOWDOINGCASE(fdcTemp, this.m_handler);
                    fdcDao.Delete();
                }

                // The withdrawn step is saved back as Doing, so it becomes current again.
                dao4LJDHD.SetEntity(stepEntity);
                dao4LJDHD.Save();
                // Hands the reopened step to MetaLogic.TranOneCaseStepToFlowDoingCase, the same
                // call that un-archiving uses for each reopened step.
                this.m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(stepEntity.ID0));

                scope.Complete();
            }

            // Only the withdrawn step's cache entry is refreshed.
            WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(StepID0);

            return null;
        }

        /// <summary>
        /// 回退案件操作步骤。当前案件步骤
        /// 现状流转信息回退到具体步骤上面去
        /// </summary>
        /// <param name="StepID0">须要撤回的案件办理步骤的ID</param>
        /// <param name="TargetStepId">要撤回的后继步骤的ID</param> 
        /// <returns>回退动作成功或失败。</returns>
        internal string DrawBackCaseStep(long StepID0, long TargetStepId)
        {
            // Both steps are loaded first so that their link and state can be checked before any
            // write.
            var stepCase = this.m_CoreDataDAO.GetStepEntity(StepID0);
            var befStepCase = this.m_CoreDataDAO.GetStepEntity(TargetStepId);
            if (stepCase == null || befStepCase == null)
            {
                return "找不到步骤[" + StepID0 + "]或[" + TargetStepId + "]";
            }

            // Only a direct successor of StepID0 may be pulled back.
            if (befStepCase.PreStep != stepCase.ID)
            {
                return "步骤[" + StepID0 + "]不是步骤[" + TargetStepId + "]的前一步骤！";
            }

            // The target must still be current and have no recorded working time; otherwise it
            // counts as already handled.
            if (!befStepCase.isCurrent() ||
                !string.IsNullOrEmpty(befStepCase.GongZuoSuoHuaShiJian))
            {
                return "此案件已经办理，不能再撤回！";
            }
            //当前环节已经被组卷
            if (befStepCase.BinderID > 0)
            {
                // A successor in a group (BinderID above 0) cannot be withdrawn.
                return "此案件已经被组卷，不能再撤回！";
            }

            //更新当前操作步骤状态
            LANDFLOWGLOB stepEntity2 = new LANDFLOWGLOB();
            // The target's raw row is read first, then the same DAO is switched to StepID0 to load
            // the step being reopened.
            stepEntity2.ID0 = Convert.ToInt32(TargetStepId);
            DAO4LANDFLOWGLOB dao4LJDHD = new DAO4LANDFLOWGLOB(stepEntity2, this.m_handler);
            var intsert = dao4LJDHD.GetOne();
            stepEntity2 = new LANDFLOWGLOB();
            stepEntity2.ID0 = Convert.ToInt32(StepID0);
            dao4LJDHD.SetEntity(stepEntity2);
            var stepEntity = dao4LJDHD.GetOne();
            //记录流转信息
            string sender = this.m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(stepEntity.ChengBanRenID));

            using (var scope = new DbTransactionScope(this.m_handler))
            {
                // Only this single target is removed, unlike the one-argument overload, which
                // removes every successor.
                var stepByDId = intsert;
                //从流转信息表中删除，增加到撤回记录表中
                m_CoreDataDAO.DeleteRecordFromTableStep(stepByDId.ID0);
                //删除办理步骤表中删除
                m_CoreDataDAO.DeleteRecordFromTableDoing(stepByDId.ID0);
                //更新办理流程stepFlow
                stepEntity.XianZhuangBiaoZhi = (int)CaseCurentFlag.Doing;
                // The reopened step is marked Doing and saved before it is passed to MetaLogic, as
                // in the other overload.
                dao4LJDHD.SetEntity(stepEntity);
                dao4LJDHD.Save();
                m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(stepEntity.ID0));

                //消息发送
                #region
                if ((CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(Convert.ToInt32(stepByDId.ChengBanRenID)) & SendMsgType.InnerMessage) == SendMsgType.InnerMessage)
                CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(
                    Convert.ToInt32(stepByDId.ChengBanRenID),
                    Convert.ToInt32(stepEntity.ChengBanRenID),
                    sender,
                    "案件[" + stepEntity.AnJianMingCheng + "]被我撤回了。",
                    MessageType.InnerMessage);
                #endregion
                // The notice is sent inside the scope, before the scope completes.
                scope.Complete();
            }

            // Both steps are refreshed in the cache because both changed.
            WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(StepID0);
            WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(TargetStepId);

            return null;
        }

        // 获取指定案件下的最大的流水号即操作步骤步骤，此为旧方法。
        private int GetMaxProcNo(string CaseNo)
        {
            // Returns the highest serial number among the case's step rows, or 0 when the case has
            // none or the maximum is null.
            if (string.IsNullOrEmpty(CaseNo))
            {
                throw new ArgumentNullException(nameof(CaseNo));
            }

            var entityTemp = new LANDFLOWGLOB();
            entityTemp.AnJianBianHao = CaseNo;
            var dao = new DAO4LANDFLOWGLOB(entityTemp, this.m_handler);
            object ret = dao.GetOneField("Max(流水号)");
            int result = 0;
            if (ret != null && ret != System.DBNull.Value)
            {
                result = Convert.ToInt32(ret, CultureInfo.CurrentCulture);
            }
            return result;
        }

        //获取新的案件号。 
        private string GetNewCaseNo(int FlowID)
        {
           // Drawing a sequence number and checking that the resulting number is unused happen in
           // one scope.
           using (var scope = new DbTransactionScope(this.m_handler))
            {
                var caseNoTailMinLength = WorkFlowConst.CaseNoTailMinLength;
                var flowdefine = WorkflowModelObjects.CreateFlowDefinition(m_handler);
                var flowEntity = m_ModelAgent.GetFlowEntityByID(FlowID);
                // The flow's case-number prefix, with single quotes removed, starts every
                // generated number.
                var fronfCaseNo = flowEntity.PreFixCaseNo;
                if (!string.IsNullOrEmpty(fronfCaseNo))
                {
                    fronfCaseNo = fronfCaseNo.Replace("'", "");
                }
                string result = null;
                // Each pass draws a new sequence value, so a number that is already taken is
                // skipped and the next one is tried.
                while (string.IsNullOrEmpty(result))
                {
                    var curTime = DbContexMgr.GetDbDateTime(this.m_handler);
                    var seqNo = flowdefine.GetNextCaseSequenceNo(FlowID);
                    var strbdr = new System.Text.StringBuilder();
                    strbdr.Append(seqNo.ToString());
                    // Pads with leading zeros up to CaseNoTailMinLength. If the minimum were 4,
                    // sequence 37 would give "0037", and the number would be prefix-year-0037.
                    while (strbdr.Length < caseNoTailMinLength)
                    {
                        strbdr.Insert(0, '0');
                    }

                    string tail = strbdr.ToString();
                    // The year comes from the database clock, not the local one.
                    string caseNo = fronfCaseNo + "-" + curTime.Year.ToString() + "-" + tail;

                    var entity = new LANDFLOWGLOB();
                    entity.AnJianBianHao = caseNo;
                    var dao = new DAO4LANDFLOWGLOB(entity, this.m_handler);
                    // A number is taken only when no step row already uses it.
                    if (Convert.ToInt32(dao.GetOneField(" Count(*)")) == 0)
                    {
                        result = caseNo;
                        break;
                    }
                }
                scope.Complete();

                return result;
            }
        }

        /// <summary>
        /// 将现状流转信息改为隐藏流转数据
        /// </summary>
        /// <param name="StepID0">步骤ID</param>
        /// <returns>影响的记录数</returns> 
        internal int HiddenDoingCaseStep(long StepID0)
        {
            // Removes only the doing row; the step row in LANDFLOWGLOB stays.
            var sqlStr = "delete from FLOWDOINGCASE where Id0=" + StepID0;
            return this.m_handler.ExecuteNonQuery(sqlStr);
        }


        /// <summary>
        /// 判断主案件是否是关键点。
        /// </summary>
        /// <param name="ActiveID">活动ID</param>
        internal bool IsKeyNode(int ActiveID)
        {
            FLOWNODE pdActive = new FLOWNODE();
            pdActive.HuoDongID = ActiveID;
            DAO4FLOWNODE dao4pdActive = new DAO4FLOWNODE(pdActive, this.m_handler);
            FLOWNODE flowNode = dao4pdActive.GetOne();
            // Only an exact "Y" counts; a missing activity row gives false.
            return flowNode != null && flowNode.KEYNODE == "Y";
        }

        /// <summary>
        /// 判断主案件是否是只读。 
        /// </summary> 
        /// <param name="ActiveID">活动ID</param>
        internal bool IsReadOnly(int ActiveID)
        {
            FLOWNODE pdActive = new FLOWNODE();
            pdActive.HuoDongID = ActiveID;
            DAO4FLOWNODE dao4pdActive = new DAO4FLOWNODE(pdActive, this.m_handler);
            FLOWNODE flowNode = dao4pdActive.GetOne();
            // Same lookup as IsKeyNode, but it reads the READONLY flag, and only an exact "Y"
            // counts.
            return flowNode != null && flowNode.READONLY == "Y";
        }

        //说明： 将当前案件归档 
        //参数： CaseNo；案件编号 
        internal void SetThisCaseArchives(string CaseNo)
        {
            if (string.IsNullOrEmpty(CaseNo))
            {
                throw new ArgumentNullException(nameof(CaseNo));
            }

            // Archives every step row of the case and clears all its doing rows, whatever the
            // sub-case or current flag. Unlike the overload below, it runs no checks and refreshes
            // no cache.
            string strUpdateSQL = "update LANDFLOWGLOB Set 历史标志 = ?  where 案件编号 = ? ";
            string strDeleteSQL = "delete from FLOWDOINGCASE where 案件编号 = ? ";

            // The archive flag is passed as a short.
            var pmmrUpdateSQL = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strUpdateSQL, Convert.ToInt16(CaseHistoryFlag.Archive), CaseNo);
            var pmmrDeleteSQL = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strDeleteSQL, CaseNo);

            this.m_handler.ExecuteNonQuery(pmmrUpdateSQL.SQL, pmmrUpdateSQL.Parameters);
            this.m_handler.ExecuteNonQuery(pmmrDeleteSQL.SQL, pmmrDeleteSQL.Parameters);
        }

        //归档案件或是子案件
        internal void SetThisCaseArchives(long StepID0, string CaseNo)
        {
            //执行归档前的注入
            if (!new WFInjection().Archive_Before(StepID0, CaseNo).Pass)
            {
                // A veto from the before-archive injection ends the call silently, before the case
                // number is even checked.
                return;
            }

            if (string.IsNullOrEmpty(CaseNo))
            {
                throw new ArgumentNullException(nameof(CaseNo));
            }

            MwCaseStep step;
            using (var scope = new DbTransactionScope(this.m_handler))
            {
                //检查前面是否所有节点都已经完成,且没有被回退中的
                if (!this.CheckFrontNodeDone(StepID0))
                {
                    // Throws while still before any write, when an earlier step is still open.
                    throw new Exception("前面有节点在办，现在不可归档！");
                }
                var LJDHDEntity = new LANDFLOWGLOB();
                LJDHDEntity.ID0 = Convert.ToInt32(StepID0);
                var dao =
                    new DAO4LANDFLOWGLOB(LJDHDEntity, this.m_handler);
                // Reads the sub-flow entry ID0 of the step. It limits archiving to the branch that
                // the step belongs to.
                object temp = dao.GetOneField("母流程入口ID0");
                int mquicode = 0;
                if (temp != null && temp != System.DBNull.Value)
                {
                    mquicode = Convert.ToInt32(temp);
                }

                String
                    addWhere = " where 案件编号 = ? and 母流程入口ID0 = ? ";
                // For the main flow (0), rows where the column is null also count as main-flow
                // rows.
                if (mquicode == 0)
                {
                    addWhere =
                        " where 案件编号 = ? and (母流程入口ID0 = ? or 母流程入口ID0 is null)  ";
                }
                // Doing rows are deleted by selecting the ID0s of the matching step rows, so only
                // this branch's open work is removed.
                string strDeleteSQL = "delete from FLOWDOINGCASE where id0 in " +
                    "(select Id0 from LANDFLOWGLOB" + addWhere + ")";

                // The archive flag is written into the SQL as a number, while the case number and
                // entry ID stay parameters.
                string strUpdateSQL = "update LANDFLOWGLOB Set 历史标志 = " +
                    Convert.ToInt16(CaseHistoryFlag.Archive) + addWhere;

                var pmmrDeleteSQL = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strDeleteSQL, CaseNo, mquicode);
                var pmmrUpdateSQL = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strUpdateSQL, CaseNo, mquicode);

                this.m_handler.ExecuteNonQuery(pmmrDeleteSQL.SQL, pmmrDeleteSQL.Parameters);
                this.m_handler.ExecuteNonQuery(pmmrUpdateSQL.SQL, pmmrUpdateSQL.Parameters);

                //更新办理时间，计算实际办理的工作日天数
                step = this.m_CoreDataDAO.GetStepEntity(StepID0);
                // Elapsed time runs from when the step was accepted to the current database time.
                var btime = step.AcceptTime;
                var etime = DbContexMgr.GetDbDateTime(this.m_handler);
                //计算办理步骤归档时实际办理的工作日小时数和工作日天数
                double hourSpend = this.m_factory.WorkDayObject.GetWorkHours(btime, etime);
                // The four fields are: the limit in working days, the elapsed working days
                // truncated and increased by 1, the working hours, and the working days. If the
                // conversion gave 2.5 days for 20 hours, the fields would be limit, 3, 20.00 and
                // 2.50; an exact 2.0 days still gives 3.
                object[] varParams =
                {
                        step.GetWorkDaysTimeLimit().ToString(), 
                        ((int) (this.m_factory.WorkDayObject.WorkHoursToWorkDays(hourSpend) + 1)).ToString(), 
                        hourSpend, 
                        this.m_factory.WorkDayObject.WorkHoursToWorkDays(hourSpend)
                    };
                string info = string.Format("{0},{1},{2:F2},{3:F2}", varParams);
                // The step gets the formatted time summary and its finish time.
                string strTime = " update LANDFLOWGLOB set 工作所花时间=?,办结时间=? where ID0=? ";
                var pmmrTime = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strTime, info, etime, StepID0);
                this.m_handler.ExecuteNonQuery(pmmrTime.SQL, pmmrTime.Parameters);
                //案件完成
                var cinfo = this.m_CoreDataDAO.GetCaseEntity(CaseNo);
                // Marks the case summary as finished and overwrites its time limit with the spare
                // days left, formatted to two decimals.
                var strCase = " update FLOW_CASEINFO set 历史标志=1,案件时限=?,办结时间=? where 案件编号=? ";
                var pmmrCase = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strCase, string.Format("{0:F2}", cinfo.getCaseSpareDay()), etime, CaseNo);
                this.m_handler.ExecuteNonQuery(pmmrCase.SQL, pmmrCase.Parameters);

                // The scope completes only after the flags, time summary and case summary are all
                // written.
                scope.Complete();
            }
            //数据库修改案件状态成功后刷新缓存，以保持数据同步。
            step = this.m_CoreDataDAO.GetStepEntity(StepID0);
            // Both the case entry and every step of the case are refreshed, because the archive
            // changed rows across the case.
            WorkflowCachePool.CaseEntityCache.RefreshOneItemInfo(step.CaseNo);
            WorkflowCachePool.StepEntityCache.RefreshAllStepInOneCase(step.CaseNo);

            //执行归档后的注入
            if (!new WFInjection().Archive_End(StepID0, CaseNo).Pass)
            {

            }
        }
        //撤回案件的归档操作
        internal void SetThisCaseArchivesUnDo(string CaseNo)
        {

            if (string.IsNullOrEmpty(CaseNo))
            {
                throw new ArgumentNullException(nameof(CaseNo));
            }

            // Only rows still flagged Doing are returned to Current; finished rows stay archived.
            string strUpdateSQL = "update LANDFLOWGLOB Set 历史标志 = ? where 案件编号 = ? and 现状标志 = ? ";
            string strSelectSQL = "select id0 from LANDFLOWGLOB where 案件编号 = ? and 现状标志 = ? ";
            // The flag values are passed as strings.
            var pmmrUpdateSQL = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strUpdateSQL, Convert.ToInt16(CaseHistoryFlag.Current).ToString(), CaseNo, Convert.ToInt16(CaseCurentFlag.Doing).ToString());
            var pmmrSelectSQL = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strSelectSQL, CaseNo, Convert.ToInt16(CaseCurentFlag.Doing).ToString());

            this.m_handler.ExecuteNonQuery(pmmrUpdateSQL.SQL, pmmrUpdateSQL.Parameters);

            var dsStep = this.m_handler.ExecuteQuery(pmmrSelectSQL.SQL, pmmrSelectSQL.Parameters);
            // Each reopened step is handed to MetaLogic.TranOneCaseStepToFlowDoingCase, which
            // archiving had cleared from FLOWDOINGCASE.
            if (dsStep != null && dsStep.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in dsStep.Tables[0].Rows)
                {
                    int stepId0 = Convert.ToInt32(dr["id0"]);
                    this.m_MetaLogic.TranOneCaseStepToFlowDoingCase(stepId0);
                }
            }

        }

        //记录已经办理完成的事件       
        internal void SetThisStepFinish(long ID0, long EventCode)
        {
            //查找出已经办理的事件
            string strSQL = "select 已办事件 from LANDFLOWGLOB where ID0 = " + ID0;
            // The done events are kept in one text column as codes that each end with a comma, for
            // example "105,207,".
            object tmpEvent = this.m_handler.ExecuteScalar(strSQL);
            string strDoneEvent = "";
            if (tmpEvent == null || tmpEvent == System.DBNull.Value)
            {
                // The first event starts the list; for example, code 105 gives "105,".
                strDoneEvent = EventCode.ToString() + DoneEventSplitChar;
            }
            else
            {
                string strOldDoneEvent = tmpEvent.ToString();
                //判断传入的事件是否已经记录
                if (ArrayHelper.FindInArray(strOldDoneEvent.Split(DoneEventSplitChar), EventCode.ToString()) == -1)
                {
                    // For example, adding 310 to "105,207," gives "105,207,310,".
                    strDoneEvent = strOldDoneEvent + EventCode + DoneEventSplitChar;
                }
            }
            //有新的已办事件时更新记录
            if (!string.IsNullOrEmpty(strDoneEvent))
            {
                // The column is written only when something was added; a code that is already
                // listed leaves the row untouched.
                strSQL = "update LANDFLOWGLOB set 已办事件 = ? where  ID0 = ? ";
                var pmmrSQL = this.m_handler.DbAdapter.AdaptSQLAnonymousParams(strSQL, strDoneEvent, ID0);
                this.m_handler.ExecuteNonQuery(pmmrSQL.SQL, pmmrSQL.Parameters);
            }
        }

        //记录已经办理完成的事件       
        internal void SetViewCaseDoingFinish(long ID0, long EventCode)
        {
            // Viewing a case records its event exactly as finishing a step does.
            this.SetThisStepFinish(ID0, EventCode);
        }

        /// <summary>
        /// 每天刷新时，更新现状流转信息表中，【剩余时限】字段
        /// 算法：【时限】－已经办理的工作日天数
        /// </summary>
        internal void UpdateDoingCaseStepSpareWorkDay()
        {
            // Walks every doing row and recalculates its remaining time one step at a time.
            string strSQL = "select ID0 from FLOWDOINGCASE";
            DataSet ds = this.m_handler.ExecuteQuery(strSQL);
            DataTable dt;
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                dt = ds.Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int ID0 = Convert.ToInt32(dt.Rows[i][0].ToString());
                    var stepCase = this.m_CoreDataDAO.GetStepEntity(ID0);
                    // IDs with no loaded step are skipped.
                    if (stepCase != null)
                    {
                        // Remaining time is the limit in working days minus the working days
                        // already spent. For example, a 5-day limit with 1.5 days spent gives
                        // 3.50; an overdue step gets a negative value.
                        double sparetime = stepCase.GetWorkDaysTimeLimit() -
                            this.m_factory.WorkDayObject.WorkHoursToWorkDays(stepCase.GetWorkHourspend());
                        // The value is formatted to two decimals and placed into the SQL text
                        // directly.
                        strSQL = "update FLOWDOINGCASE set 剩余时限=" +
                            string.Format("{0:F2}", sparetime) + " where id0=" + ID0;
                        this.m_handler.ExecuteNonQuery(strSQL);
                    }
                }
            }
        }
        #endregion
    }
}
