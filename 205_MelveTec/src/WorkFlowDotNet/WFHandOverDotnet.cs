/*
 * Moves a workflow case from its current step to one or more next steps. HandOverStepEntry
 * validates the request and runs a before-hook, then builds one new LANDFLOWGLOB record per
 * acceptor through SaveEventInfo, which also collects notification texts keyed by user ID.
 * HandOverCase wraps the data changes in a DbTransactionScope and sends ungrouped steps to
 * HandOverOneCase and grouped steps to HandOverCaseGroup. HandOverOneCase closes the current step,
 * saves each successor, merges it with an already open record when CheckCombin finds one, and then
 * recomputes the case's return counts and time limit. Touched step IDs gather in m_ID0ToRefresh
 * and their cache entries are refreshed only after a successful transaction, before messages go
 * out and the end-hook runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Data;
using log4net;
using ZalraVia.QuickDataBase;
using System.Globalization;

using MelveTec.Communication;
using MelveTec.DataTblCtrlLayer;
using MelveTec.EvalExpress;
using MelveTec.WorkFlowCensorate;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Cache;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.Membership.OrganUserManager.Entity;
using MelveTec.Membership;
using NodeType = MelveTec.WorkFlowModel.FlowNodeType;
using ZalraVia.QuickDataBase.Common;
using ZalraVia.Commons.Lang;
//案件移交时使用的类
namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 实现 一步的移交功能
    /// 管辖范围：所有分组相关的移交都在本类中；
    /// 责任：案件的移交。
    /// </summary>
    class WFHandOverDotNet
    {

        //构造函数
        public WFHandOverDotNet(WorkflowFactory factory)
        {
            // Every helper is built on the factory's DbHandler, so all of their statements run on
            // the same handler that HandOverCase wraps in its transaction scope.
            m_Factory = factory;
            m_handler = factory.DbHandler;
            m_MetaLogic = new MetaLogic(m_handler);
            m_MembersAgent = new WFMembersAgent(m_handler);
            m_CoreDataDAO = new CoreDataDAO(m_handler);
        }

        //判断处理情况：下一环节是否合并办理模式，如果下一环节就是合并办理模式，则判断对应案件是否已经有下一环节的记录了（环节号相同）
        private string CheckCombin(out bool isCombin, out List<LANDFLOWGLOB> arrBinAn, LANDFLOWGLOB eve)
        {
            // Both out values start empty, so any path that returns early leaves the caller with
            // no merge and no list.
            isCombin = false;
            arrBinAn = null;

            WFModelAgent agent = new WFModelAgent(m_handler);
            // The node looked up is the target activity of the new record, not the current step's
            // activity.
            MwFlowNode node = agent.GetActivityById(Convert.ToInt32(eve.HuoDongID));

            LANDFLOWGLOB paraEnti = new LANDFLOWGLOB();
            paraEnti.AnJianBianHao = eve.AnJianBianHao;
            paraEnti.HuoDongID = eve.HuoDongID;
            paraEnti.XianZhuangBiaoZhi = 1;
            paraEnti.LiShiBiaoZhi = 0;

            // Fetches the records that match the fields set on paraEnti: this case, the target
            // activity, current flag 1 and history flag 0, which are the records still open at
            // that activity.
            arrBinAn = new DAO4LANDFLOWGLOB(paraEnti, m_handler).GetArrayList();
            if (arrBinAn != null && arrBinAn.Count > 0)
            {
                // In this mode several users may hold the step. A merge is flagged only when this
                // user already has an open record there, and arrBinAn keeps the whole list so
                // HandOverOneCase can copy MelveVelBanRen from it.
                if (node.CooperateFlag == Convert.ToInt32(NodeCooperateFlag.One_Many))//如果下一活动是并行分发多人办理，则方便多个用户承办。
                {
                    foreach (LANDFLOWGLOB land in arrBinAn)
                    {
                        if (land.ChengBanRenID == eve.ChengBanRenID)//判断是否已经开启了该用户的记录了。
                        {
                            isCombin = true;
                            break;
                        }
                    }
                }
                else if (node.CooperateFlag == Convert.ToInt32(NodeCooperateFlag.One_One_No_Jump))
                {
                    LANDFLOWGLOB ret = null;
                    foreach (LANDFLOWGLOB land in arrBinAn)
                    {
                        if (land.ChengBanRenID == eve.ChengBanRenID)//判断是否已经开启了该用户的记录了。
                        {
                            isCombin = true;
                            ret = land;
                            break;
                        }
                    }
                    // The list is narrowed to the user's own record so that CombinTwoRecord merges
                    // with exactly that record; without a match it becomes null and the record is
                    // inserted as new.
                    if (isCombin)
                    {
                        arrBinAn = new List<LANDFLOWGLOB>();
                        arrBinAn.Add(ret);
                    }
                    else
                    {
                        arrBinAn = null;
                    }
                }
                else if (node.CooperateFlag == Convert.ToInt32(NodeCooperateFlag.One_One))
                {
                    //下一环节为“一个接受一人办理”模式，在案件环节中已有承办人而未将本人选进时，提示信息中列出环节中已有的承办人。
                    bool findSelf = false;
                    // Gathers the other open handlers with positive IDs, which are only needed to
                    // build the refusal message.
                    ArrayList alUser = new ArrayList();

                    foreach (LANDFLOWGLOB land in arrBinAn)
                    {
                        if (land.ChengBanRenID == eve.ChengBanRenID)
                        {
                            findSelf = true;
                            isCombin = true;
                            break;
                        }
                        else
                        {
                            if (land.ChengBanRenID > 0)
                            {
                                alUser.Add(land.ChengBanRenID);
                            }
                        }
                    }
                    // For example, if users 7 and 9 hold the step and the target is user 5, the
                    // names of 7 and 9, joined by spaces, go into the message, and the whole
                    // handover stops.
                    if (!findSelf)
                    {
                        string strUserNameS = ArrayHelper.ArrayToString(m_MembersAgent.GetUserNameByUserID(alUser.ToArray(typeof(int)) as int[]), ' ');
                        return string.Format("下一结点设置为'一个接受一人办理'模式，已有'{0}'承办此案件，您不能把案件移交到其它用户", strUserNameS);
                    }
                }

            }
            // An empty string means no conflict. This also covers the case where no open record
            // exists at the target activity, and any cooperate mode not handled above.
            return "";
        }

        //合并办理两条数据记录(arrRecord是目标记录，eve是新建的，为收发文管理器设计)
        private string CombinCase(LANDFLOWGLOB landNowDoing, string nodeNameNowDoing, LANDFLOWGLOB NextLand, MwFlowNode nodeNext)
        {
            // The current handler's name is written into FLOWDOINGCASE below, so a missing user
            // aborts before any update is made.
            string strUserName = m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(landNowDoing.ChengBanRenID));
            if (string.IsNullOrEmpty(strUserName))
            {
                return "当前承办人不存在";
            }

            string strActiveNameNow = nodeNameNowDoing;
            if (strActiveNameNow == null)
            {
                return "当前结点不存在";
            }

            // Both updates use one database timestamp, so the two tables record the same handling
            // time.
            DateTime myNow = DbContexMgr.GetDbDateTime(m_handler);

            string sql = "update LANDFLOWGLOB set PRESTEP=?,时限=?,承办时间=? where 案件编号=? and 活动id=? and 现状标志=1";
            // The open record of the next activity gets the current step's ID0 as PRESTEP, the
            // next node's own time limit and a fresh handling time. Only rows with current flag 1
            // change.
            ParameterizedSQL pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, landNowDoing.ID0.ToString(), nodeNext.TimeLimit.ToString(), myNow, landNowDoing.AnJianBianHao, NextLand.HuoDongID);
            m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);
            //for FLOWDOINGCASE table
            sql = "update FLOWDOINGCASE set 承办时间=?, 剩余时限=活动时限 ,前承办人=?,前活动=? where 案件编号=? and 活动id=? ";
            // The FLOWDOINGCASE row has its remaining limit reset to the activity limit and
            // records the previous handler and activity by name.
            pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, myNow, strUserName, strActiveNameNow, landNowDoing.AnJianBianHao, NextLand.HuoDongID);
            m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);
            // Null signals success here. Callers test results with IsNullOrEmpty, so null and an
            // empty string both mean no error.
            return null;

        }

        //合并办理下一环节
        private void CombinTwoRecord(List<LANDFLOWGLOB> arrBinAn, LANDFLOWGLOB eve)
        {
            // Looks for the open record held by the same user as the new record. If none is found,
            // nothing is merged or changed.
            LANDFLOWGLOB wLand = null;
            foreach (LANDFLOWGLOB land in arrBinAn)
            {
                if (land.ChengBanRenID == eve.ChengBanRenID)
                {
                    wLand = land;
                    break;
                }
            }
            if (wLand != null)
            {
                // The new record takes over the elapsed time fields of the record it replaces, so
                // merging does not reset the time already spent.
                eve.YiBanShiJian = wLand.YiBanShiJian;
                eve.GongZuoSuoHuaShiJian = wLand.GongZuoSuoHuaShiJian;

                eve.XianZhuangBiaoZhi = 1;						//新增加的状态是“现状”的标志=1

                // A single DAO is reused. The new record is saved as current first, then SetEntity
                // switches the DAO to the old record so it can be saved as retired.
                DAO4LANDFLOWGLOB di = new DAO4LANDFLOWGLOB(eve, m_handler);//修改环节记录（存在了就移动记录)
                di.Save();										//	给新增加进去的记录设置为可操作状态

                wLand.XianZhuangBiaoZhi = 0;					//已经把环节记录挪到环节记录表 landflowglob，则现状标志设置为0，备份到想应的临时记录表（环节工作记录）
                di.SetEntity(wLand);
                di.Save();

                //流转办结
                this.m_CoreDataDAO.DeleteRecordFromTableDoing(Convert.ToInt64(wLand.ID0));//修复合并办理时的案卷环节链接异常问题
                // The old record's pending row is deleted and a new one is built for the merged
                // record. Both cache entries are refreshed at once here instead of through
                // m_ID0ToRefresh.
                this.m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(eve.ID0));
                WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(eve.ID0);//更新缓存
                WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(wLand.ID0);

            }
        }

        //取出本流水文件行的最大流水号
        internal int GetMaxSequenceNum(string CaseNo)
        {
            // Single quotes are stripped from the case number before it is formatted into the SQL
            // text.
            string sql = " SELECT MAX(流水号) FROM LANDFLOWGLOB WHERE 案件编号='{0}'";
            sql = string.Format(sql, CaseNo.Replace("'", ""));
            object o = m_handler.ExecuteScalar(sql);
            // An empty result or NULL gives -1, so a caller that adds 1 starts numbering a case
            // with no records at 0.
            if (o != null && o != DBNull.Value && !string.IsNullOrEmpty(o.ToString()))
            {
                return Convert.ToInt32(o);
            }
            return -1;

        }

        //&&&&&移交接口;
        public string HandOverCase(int NowDoingStepID0, LANDFLOWGLOB[] eventList, HandOverInfoStru handinfo)
        {
            // A null list returns an empty string, which HandOverStepEntry treats as success.
            if (eventList == null)
                return "";

            string strErr = "";
            // The group check runs before the transaction opens, so a refusal here changes no
            // data.
            strErr = this.m_Factory.WFHandOverCheckingObject.CheckLineGroup(NowDoingStepID0, eventList);
            if (!string.IsNullOrEmpty(strErr))
            {
                return strErr;
            }

            LANDFLOWGLOB landNowDoing = m_CoreDataDAO.GetRecordFromTableStep(NowDoingStepID0);

            // 在事务中执行移交
            using (DbTransactionScope trans = new DbTransactionScope(this.m_handler))
            {
                // FenZuID 0 marks an ungrouped step. Any other value is the group ID, and the
                // whole group moves together.
                if (landNowDoing.FenZuID == 0)//非分组(单条记录), 处理直接移交单条记录.
                {
                    // A null array tells HandOverOneCase to skip group assignment for the new
                    // records.
                    int[] tmpFenZuID0 = null;;
                    strErr = HandOverOneCase(NowDoingStepID0, eventList, ref tmpFenZuID0, handinfo);
                }
                else//分组的话,获取整组记录处理移交.
                {
                    strErr = HandOverCaseGroup(NowDoingStepID0, Convert.ToInt32(landNowDoing.FenZuID), eventList, handinfo);
                }
                
                // Complete is called only when strErr is empty, so a failed handover leaves the
                // scope uncompleted.
                if (string.IsNullOrEmpty(strErr))
                {
                    trans.Complete();
                }
            }

            // Cache refresh happens after the transaction scope has closed, and only when the
            // handover succeeded. Entries are stored as strings and converted back to long here.
            if (string.IsNullOrEmpty(strErr))
            {
                //更新缓存。
                if (this.m_ID0ToRefresh != null && this.m_ID0ToRefresh.Count > 0)
                {
                    foreach (object obj in this.m_ID0ToRefresh)
                    {
                        WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(Convert.ToInt64(obj));
                    }
                    this.m_ID0ToRefresh.Clear();
                }
            }

            return strErr;
        }


        //分组的情况,根据NowDoingCaseID0获取整组的记录,并执行移交
        internal string HandOverCaseGroup(int NowDoingCaseID0, int CurrentFenZuID, LANDFLOWGLOB[] eventList, HandOverInfoStru handinfo)
        {
            //取指定组的数据
            LANDFLOWGLOB land = new LANDFLOWGLOB();
            land.FenZuID = CurrentFenZuID;
            // Loads every record that carries the current group ID, including the step being
            // handed over.
            List<LANDFLOWGLOB> losLand = new DAO4LANDFLOWGLOB(land, m_handler).GetArrayList();

            int[] NewID0s = null;

            // NewID0s has one zero slot per event. The first HandOverOneCase call fills slot i
            // with the ID0 of the i-th new record and uses it as that record's group ID. Later
            // calls find the slot set and reuse it. With 2 events and a group of 3 records, that
            // gives 6 new records in two groups of 3.
            NewID0s = new int[eventList.Length];
            string errormsg = HandOverOneCase(NowDoingCaseID0, eventList, ref NewID0s, handinfo);

            //处理覆盖此分组现有的记录，至此分组只指向新的记录值。
            for (int j = 0; string.IsNullOrEmpty(errormsg) && j < losLand.Count; j++)
            {
                LANDFLOWGLOB oldOne = losLand[j];

                for (int i = 0; i < eventList.Length; i++)
                {

                    // The caller's eventList entries are replaced with fresh copies. Routing
                    // fields come from the event, and case fields come from the old group member.
                    // Each copy gets its own sequence number from the current database maximum.
                    LANDFLOWGLOB eve = new LANDFLOWGLOB();
                    eve.LiuChengID = oldOne.LiuChengID;
                    eve.HuoDongID = eventList[i].HuoDongID;
                    eve.ChengBanRenID = eventList[i].ChengBanRenID;
                    eve.ChengBanYiJian = eventList[i].ChengBanYiJian;
                    eve.LiShiBiaoZhi = eventList[i].LiShiBiaoZhi;
                    eve.XianZhuangBiaoZhi = eventList[i].XianZhuangBiaoZhi;
                    eve.YiJiaoFangXiang = eventList[i].YiJiaoFangXiang;
                    eve.ShiXian = eventList[i].ShiXian;

                    eve.AnJianBianHao = oldOne.AnJianBianHao;
                    eve.AnJianMingCheng = oldOne.AnJianMingCheng;
                    eve.ChengBanShiJian = oldOne.ChengBanShiJian;
                    eve.YanChiShiJian = oldOne.YanChiShiJian;
                    eve.AnJianZhuangTai = oldOne.AnJianZhuangTai;

                    eve.BaoLiuZiDuan1 = oldOne.BaoLiuZiDuan1;
                    eve.MuLiuChengRuKouID0 = oldOne.MuLiuChengRuKouID0;
                    eve.LiuShuiHao = GetMaxSequenceNum(oldOne.AnJianBianHao) + 1; //换成目标环节开始流转前的最大流水号
                    eve.PRESTEP = oldOne.ID0;
                    eventList[i] = eve;
                }

                // The step that started the handover was already handled by the first call, so it
                // is skipped here.
                if (oldOne.ID0 != NowDoingCaseID0)
                {
                    errormsg = HandOverOneCase(Convert.ToInt32(oldOne.ID0), eventList, ref NewID0s, handinfo);
                }

            }

            // Each new group head's FLOWDOINGCASE row, whose ID0 equals the group ID, gets its
            // bound case count set to the number of LANDFLOWGLOB records in that group. The value
            // is an int, so only digits are concatenated into the SQL.
            foreach (int i in NewID0s)
            {
                if (i != 0)
                {
                    string subSql = $" Select count(*) From {LANDFLOWGLOB.TableName} Where 分组ID={i}";
                    string sql = " update " + FLOWDOINGCASE.TableName + " set 绑定案件个数=(" + subSql + ") where ID0=" + i.ToString();
                    m_handler.ExecuteNonQuery(sql);
                }
            }

            return errormsg;
        }

        //核心数据处理，case Note为要移交的文本数据，如果操作成功则返回该数据对应的ID号。NewID0s为合并办理时的映射ID，用于合并办理时的使用。
        internal string HandOverOneCase(int NowDoingCaseID0, LANDFLOWGLOB[] eventList, ref int[] NewID0s, HandOverInfoStru handinfo)
        {
            // The current step is queued for the deferred cache refresh in HandOverCase. It is
            // stored as a string and converted with Convert.ToInt64 there.
            m_ID0ToRefresh.Add(NowDoingCaseID0.ToString());

            //获取当前情况，往LANDFLOWGLOB插入新纪录，删除FLOWDOINGCASE对应记录
            LANDFLOWGLOB landNowDoing = m_CoreDataDAO.GetRecordFromTableStep(NowDoingCaseID0);

            WFModelAgent agent = new WFModelAgent(m_handler);
            MwFlowNode nodeNowDoing = agent.GetActivityById(landNowDoing.HuoDongID);

            // The current step is closed, and its pending row deleted, before any successor is
            // inserted.
            UpDateInfoBeforeHandOver(landNowDoing, nodeNowDoing, handinfo);

            {//循环插入新纪录

                // vI tracks the position in eventList so each event lines up with its NewID0s
                // slot.
                int vI = -1;
                foreach (LANDFLOWGLOB eve in eventList)
                {
                    vI++;

                    bool isCombin = false;
                    List<LANDFLOWGLOB> arrBinAn = null;
                    // A refusal from CheckCombin returns at once. Records saved for earlier events
                    // stay in the transaction, which HandOverCase then does not complete.
                    string strErrReturn = CheckCombin(out isCombin, out arrBinAn, eve);
                    if (!string.IsNullOrEmpty(strErrReturn))
                    {
                        return strErrReturn;
                    }

                    // In one-to-many mode the new record copies the first positive MelveVelBanRen
                    // from the open records, or gets 0 when none are open. In every other mode it
                    // equals the handler.
                    if (agent.GetActivityById(Convert.ToInt32(eve.HuoDongID)).CooperateFlag == Convert.ToInt32(NodeCooperateFlag.One_Many))
                    {
                        if (arrBinAn == null || arrBinAn.Count == 0)
                        {
                            eve.MelveVelBanRen = 0;
                        }
                        else
                        {
                            foreach (LANDFLOWGLOB land in arrBinAn)
                            {
                                if (land.MelveVelBanRen > 0)
                                {
                                    eve.MelveVelBanRen = land.MelveVelBanRen;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        eve.MelveVelBanRen = eve.ChengBanRenID;
                    }

                    // PRESTEP always points to the step being handed over here, overriding any
                    // value set earlier while the event was built.
                    eve.PRESTEP = NowDoingCaseID0;
                    eve.ChengBanShiJian = DbContexMgr.GetDbDateTime(m_handler);

                    // The ID0 read right after this save is the ID of the inserted record, which
                    // the time limit update and grouping use.
                    DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(eve, m_handler);
                    //插入
                    dao.Save();

                    //根据max规则限定时限.	
                    this.m_MetaLogic.UpdateStepTimeLimite(Convert.ToInt64(eve.ID0), Convert.ToDouble(eve.ShiXian));

                    if (NewID0s != null)
                    {
                        // The first record created for a slot becomes the head of its own group.
                        // Later records for the same slot join that group. The second save
                        // persists the FenZuID.
                        if (NewID0s[vI] == 0)
                        {
                            NewID0s[vI] = Convert.ToInt32(eve.ID0);
                            eve.FenZuID = NewID0s[vI];
                        }
                        else
                        {
                            eve.FenZuID = NewID0s[vI];
                        }

                        dao.SetEntity(eve);
                        dao.Save();
                    }

                    // A merged record gets its pending row inside CombinTwoRecord. A plain record
                    // gets it directly here.
                    if (isCombin)
                    {
                        CombinTwoRecord(arrBinAn, eve);
                    }
                    else
                    {
                        m_MetaLogic.TranOneCaseStepToFlowDoingCase(Convert.ToInt32(eve.ID0));
                    }

                }

            }

            //处理历史表中与物理状态相关的数据，做时限更新和回退次数更新。
            UpDateCaseInfoAfterHandOver(landNowDoing.AnJianBianHao);

            // Null means success to HandOverCase and HandOverCaseGroup.
            return null;
        }

        /// <summary>
        /// Holds the step IDs touched by HandOverOneCase calls on this instance. It is cleared only
        /// after a successful HandOverCase.
        /// </summary>
        private ArrayList m_ID0ToRefresh = new ArrayList();

        //移交前的数据更新。
        private string UpDateInfoBeforeHandOver(LANDFLOWGLOB landNowDoing, MwFlowNode nodeNowDoing, HandOverInfoStru handinfo)
        {
            string sql = null;

            //------------如果现状结点是合放模式且移交方向不是回到现结点: --------------
            if (nodeNowDoing.CooperateFlag.ToString() == Convert.ToString(NodeCooperateFlag.One_Many))
            {
                // Single quotes in the case number are doubled before the value is concatenated
                // into the delete statement.
                sql = "delete from FLOWDOINGCASE where 案件编号='" + (landNowDoing.AnJianBianHao ?? "").Replace("'", "''") + "' and 活动ID=" + landNowDoing.HuoDongID.ToString();
            }
            else
            {
                sql = "delete from FLOWDOINGCASE where ID0 =" + Convert.ToString(landNowDoing.ID0);
            }
            m_handler.ExecuteNonQuery(sql);


            //-------------更新旧LANDFLOWGLOB的状态：---------------------
            MwCaseStep stepEntity = m_CoreDataDAO.GetStepEntity(landNowDoing.ID0);
            // These give hours spent, work days left and the limit in work days for the step being
            // closed.
            double dbl3 = stepEntity.GetWorkHourspend();
            double dbl4 = stepEntity.getLeftWorkDay();
            double workdaylimt = stepEntity.GetWorkDaysTimeLimit();
            object[] arrObjs = new object[] { Convert.ToString(workdaylimt), ((int)(m_Factory.WorkDayObject.WorkHoursToWorkDays(dbl3) + 1)).ToString(), dbl3, m_Factory.WorkDayObject.WorkHoursToWorkDays(dbl3) };
            // The fields are, in order: the limit in work days, the work days spent truncated plus
            // one, the hours spent, and the work days spent, the last two to two decimals.
            string strTimeLimit = string.Format("{0},{1},{2:F2},{3:F2}", arrObjs);//记录时限更改的文本，如：10,0,4.12,0.1

            sql = "Update LANDFLOWGLOB set 现状标志=0,时限=?,工作所花时间=?,办结时间=?,承办意见=? where ID0= ?";
            // 时限 receives the days left, and 工作所花时间 receives the composite text. The literal text
            // \n承办意见: (a backslash and n, not a newline) is removed from CaseOption, which must be
            // non-null for Replace to run.
            ParameterizedSQL pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, String.Format("{0:F2}", dbl4), strTimeLimit, DbContexMgr.GetDbDateTime(m_handler), handinfo.CaseOption.Replace("\\n承办意见:", ""), landNowDoing.ID0);//这里面允许办结时间为空。//strTimeLimit
            m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);


            //由合放模式转向其他结点或回到本结点
            if (nodeNowDoing.CooperateFlag == Convert.ToInt32(NodeCooperateFlag.One_Many))
            {


                // For a one-to-many step, the other participants' pending rows for the same case
                // and activity are removed, except rows in the "阅办" state.
                sql = "delete FLOWDOINGCASE where 案件编号=? and 活动ID= ? and 案件状态<>?";//为了排除“阅办”
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, landNowDoing.AnJianBianHao, landNowDoing.HuoDongID, "阅办");
                m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);

                //将合放模式的所有人未处理的记录进行办结:将现状标志设置为0即可,并清空正在承办的活动和处理问题案件.

                sql = "update LANDFLOWGLOB set 现状标志='0',办结时间=承办时间  where 案件编号=? and 活动ID=? and 现状标志<>0 and ID0<> ? and  案件状态<>? ";//为了排除“阅办”
                // The other participants' open records are closed by clearing the current flag and
                // setting their finish time to their handling time. The step being handed over and
                // "阅办" records are left out.
                pSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, landNowDoing.AnJianBianHao, landNowDoing.HuoDongID, landNowDoing.ID0, "阅办");
                m_handler.ExecuteNonQuery(pSQL.SQL, pSQL.Parameters);

            }
            return null;
        }
        //处理移交接口;
        //handinfo－移交方案固定信息；AcceptorPacks－接收活动及承办人
        public string HandOverStepEntry(HandOverInfoStru handinfo, ActivityAndUserPolymer[] AcceptorPacks)
        {

            // CheckHandoverData takes AcceptorPacks by ref and may replace the array the rest of
            // the method uses.
            string strErr = this.m_Factory.WFHandOverCheckingObject.CheckHandoverData(handinfo, ref AcceptorPacks);
            if (!string.IsNullOrEmpty(strErr))
            {
                return strErr;
            }

            // The returned handinfo replaces the caller's value for the rest of the handover.
            handinfo = this.m_Factory.WFHandOverCheckingObject.EnsureHandoverStep(handinfo);

            //前置KEY
            Receipt backRep = new WFInjection().Handover_Before(handinfo, AcceptorPacks);
            // The before-hook can veto the handover. Its reply is returned, and no data has been
            // changed at this point.
            if (!backRep.Pass)
            {
                return backRep.Reply;
            }

            LANDFLOWGLOB CurStep = m_CoreDataDAO.GetRecordFromTableStep(handinfo.ID0);

            LANDFLOWGLOB[] eventList = new LANDFLOWGLOB[AcceptorPacks.Length];//存储准备移交进去的任务集合。

            // ProNo starts at max+1 and is increased before each use. With a maximum of 5, two
            // acceptors get sequence numbers 7 and 8. With no records, the first acceptor gets 1.
            long ProNo = this.GetMaxSequenceNum(handinfo.CaseNo)+1; // 流水号 

            //                             用户ID     消息               
            System.Collections.Hashtable SendMsgList = new System.Collections.Hashtable();

            //&&&&&&&循环前推:每次前推一个用户，在承办人非空的承办人数量之内循环
            for (int i = 0; i < AcceptorPacks.Length; i++)//第二部之后的承办人
            {
                ProNo++;
                // Fills eventList[i] with a new record and adds the acceptor's, or the delegation
                // chain's, messages to SendMsgList.
                SaveEventInfo(ref eventList[i], ref SendMsgList, handinfo, AcceptorPacks[i], CurStep, ProNo);
            }

            //处理自动移交下一步任务:即移交数据的构造时的不同表达方式。这里传递的是一个事件一个环节给一个承办人
            string strHandoverError = this.HandOverCase(handinfo.ID0, eventList, handinfo);

            // On a failed handover, no messages are sent and the end-hook is not run.
            if (!string.IsNullOrEmpty(strHandoverError))
            {
                return strHandoverError;
            }

            // Messages go out only after the transaction has committed.
            SendMsgFromHashtable(SendMsgList, handinfo);

            // The end-hook runs after the data is committed, so a veto here returns its reply but
            // the handover itself stays in place.
            Receipt endRep = new WFInjection().Handover_End(handinfo, AcceptorPacks);
            if (!endRep.Pass)
            {
                return endRep.Reply;
            }
            return null;
        }

        /// <summary>
        /// 判断是否向同一个活动发送到了多条责任
        /// </summary>
        /// <param name="eventList"></param>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        private static bool IsHandleOverToMutiPersonInOneActiveID(LANDFLOWGLOB[] eventList, int ActiveID)
        {
            // Returns true only when at least two entries target ActiveID. Null or fewer than two
            // entries return false at once.
            if (eventList == null || eventList.Length < 2)
            {
                return false;
            }
            else
            {
                int num = 0;
                for (int i = 0; i < eventList.Length; i++)
                {
                    if (eventList[i].HuoDongID == ActiveID)
                    {
                        num++;
                    }
                }
                return num > 1;
            }
        }


        //移交时数据存储的核心方法
        internal void SaveEventInfo(ref LANDFLOWGLOB wEvent, ref System.Collections.Hashtable SendMsgList, HandOverInfoStru handinfo, ActivityAndUserPolymer AcceptorInfoPack, LANDFLOWGLOB CurStep, long ProNo)
        {
            // An acceptor without an activity is rejected with an ArgumentNullException that
            // carries the given parameter name.
            if (AcceptorInfoPack.ActivityID == 0)
            {
                throw new ArgumentNullException("RoleName_UserGroupCode");
            }
            if (SendMsgList == null)
            {
                throw new ArgumentNullException("SendMsgList");
            }

            string CaseNo = handinfo.CaseNo;
            int FlowID = handinfo.FlowID;

            WFModelAgent agent = new WFModelAgent(this.m_handler);
            // 构造良好的数据  : 先确定剩余时限
            double wTimeLimit = 0;

            //当AcceptorInfoPack.Preset_TimeLimite有效的时候用这个时限，否则使用活动设置的时限。
            if (AcceptorInfoPack.Preset_TimeLimite > 0)
            {
                // A preset limit is given in hours and converted to days by the default work hours
                // per day. With an 8-hour day, a preset of 16 becomes 2.
                wTimeLimit = AcceptorInfoPack.Preset_TimeLimite / this.m_Factory.WorkDayObject.GetDefaultWorkHoursOneDay();
            }
            else
            {
                // Without a preset, the target activity's own time limit is used.
                wTimeLimit = agent.GetActivityById(AcceptorInfoPack.ActivityID).TimeLimit;
            }

            HandoverDirection nMoveDirect = handinfo.HandDirect;

            // A new record is assigned to the ref parameter, so the caller's array slot receives
            // it.
            wEvent = new LANDFLOWGLOB();

            wEvent.AnJianBianHao = CaseNo;
            wEvent.AnJianMingCheng = CurStep.AnJianMingCheng;
            wEvent.AnJianZhuangTai = CurStep.AnJianZhuangTai;
            wEvent.DuBanID = CurStep.DuBanID;

            //移交环节处理数据；
            //------------------计算完数据后，可以理解为立即创建了一条记录（让案件处于新状态） 
            wEvent.YiJiaoFangXiang = Convert.ToInt32(nMoveDirect, CultureInfo.CurrentCulture);
            wEvent.XianZhuangBiaoZhi = 1;		//新增加的状态是“现状”的标志=1 
            wEvent.LiShiBiaoZhi = 0;
            //二期另加start 
            wEvent.ShiXian = wTimeLimit;
            wEvent.PRESTEP = CurStep.ID0;
            //二期另加end
            wEvent.LiuShuiHao = Convert.ToInt32(ProNo); //换成目标环节开始流转前的最大流水号
            wEvent.LiuChengID = FlowID;
            wEvent.HuoDongID = AcceptorInfoPack.ActivityID;
            wEvent.ChengBanShiJian = DbContexMgr.GetDbDateTime(m_handler);
            wEvent.ChengBanRenID = AcceptorInfoPack.UserID;
            wEvent.BeiZhu = "";

            //为了解决分组绑定问题
            if (CurStep.FenZuID == 0)
            {
                // Only the ungrouped case sets FenZuID here. Grouped records get their group ID
                // later in HandOverOneCase.
                wEvent.FenZuID = 0;
            }

            // 子流程信息处理
            MwFlowNode CurrentProcessAct = agent.GetActivityById(Convert.ToInt32(CurStep.HuoDongID));
            // A step already inside a sub-flow that leaves a Pause_To_SUB_Process node in the
            // OutFromSubFlow direction returns to the parent flow, provided the parent step
            // exists. Other node types keep the parent link. A pause node moved in another
            // direction drops the link.
            if (CurStep.MuLiuChengRuKouID0 > 0) //说明目前的父任务已经处于子流程之中了。
            {
                if (CurrentProcessAct.NodeType == Convert.ToInt32(NodeType.Pause_To_SUB_Process) && nMoveDirect == HandoverDirection.OutFromSubFlow)//如果是回到挂起，就是暂停返回回去吧，跳出子流程的情况
                {
                    MwCaseStep ParentStep = m_CoreDataDAO.GetStepEntity(CurStep.MuLiuChengRuKouID0);
                    if (ParentStep != null)
                    {
                        wEvent.MuLiuChengRuKouID0 = 0;
                        wEvent.LiuChengID = ParentStep.FlowID;
                    }
                }
                else if (CurrentProcessAct.NodeType != Convert.ToInt32(NodeType.Pause_To_SUB_Process))
                {
                    wEvent.MuLiuChengRuKouID0 = CurStep.MuLiuChengRuKouID0;
                }
            }
            //如果进入子流程
            if (CurrentProcessAct.NodeType == Convert.ToInt32(NodeType.SUB_Process) && nMoveDirect == HandoverDirection.InToSubFlow)
            {
                // Entering a sub-flow links the new record to the current step and switches to the
                // flow that owns the target activity.
                MwFlowNode NextActv = agent.GetActivityById(AcceptorInfoPack.ActivityID);
                wEvent.MuLiuChengRuKouID0 = CurStep.ID0;
                wEvent.LiuChengID = NextActv.FlowID;
            }

            //构建委托数据：
            int preID = AcceptorInfoPack.UserID;
            //获取委托任务中原始人员的ID，把返回的字符串暂时放入结构型(或者返回结构型,提高效率就自己写算法,为了快速完成,先用下面的方法得到)
            ArrayList arr = new ArrayList();
            // arr receives the delegation chain starting from the acceptor. When the last entry
            // differs from the acceptor, that final delegate's ID is kept in BaoLiuZiDuan1.
            new EntrustCtrl(m_handler).GetThisMissionEntrustTo(preID, Convert.ToInt32(wEvent.HuoDongID, CultureInfo.CurrentCulture), ref arr);
            if (arr[arr.Count - 1].ToString() != preID.ToString())
            {
                wEvent.BaoLiuZiDuan1 = arr[arr.Count - 1].ToString();
            }
            //预处理完毕===============================================================
            if (!string.IsNullOrEmpty(handinfo.CaseOption))
            {
                // A non-empty case opinion gets the resource prefix before it is appended to the
                // messages below.
                handinfo.CaseOption = Properties.Resources.HandOverCaseOption + handinfo.CaseOption;
            }
            string strNowCaseName = CurStep.AnJianMingCheng;//此处的CaseNameNow是针对多分发时，因回传CaseNote，而使案件内容原值被修改问题，所进行的修改
            //生成发送给承办人和委托链上人员的消息
            if (arr.Count == 1)
            {
                // With no delegation, the acceptor is notified unless they are the current user or
                // already have a message in the list.
                if (preID != handinfo.CurrentManCode && !SendMsgList.ContainsKey(preID))
                {
                    //【移交】你有一案件需要您处理
                    SendMsgList.Add(preID, (handinfo.CurrentnManName + string.Format(Properties.Resources.HandOverCaseMessage, strNowCaseName) + handinfo.CaseOption));
                }
            }
            else
            {
                // The first person in the chain is told who it was delegated to, middle people are
                // told both neighbours, and the last is told who delegated it. A user already
                // listed keeps the first message.
                int i = 1;
                //第一个
                if (!SendMsgList.ContainsKey(arr[0]))
                SendMsgList.Add(arr[0], handinfo.CurrentnManName + string.Format(Properties.Resources.HandOverEnstruct1, new object[]{strNowCaseName,m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(arr[1]))})
                 + handinfo.CaseOption);
                // For the chain [3, 8, 12]: user 3 is told about 8, user 8 is told about 3 and 12,
                // and user 12 is told about 8. The middle loop ends with i on the last index, and
                // with a two-entry chain it never runs, so i stays 1.
                i = 1;
                //中间
                while (i < arr.Count - 1)
                {
                    if (!SendMsgList.ContainsKey(arr[i]))
                    SendMsgList.Add(arr[i], handinfo.CurrentnManName + string.Format(Properties.Resources.HandOverEnstruct2, m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(arr[i - 1])), strNowCaseName, m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(arr[i + 1])))
                     + handinfo.CaseOption);
                    i++;
                }
                //最后一个
                if (!SendMsgList.ContainsKey(arr[i]))
                SendMsgList.Add(arr[i], handinfo.CurrentnManName + string.Format(Properties.Resources.HandOverEnstruct3, strNowCaseName,m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(arr[i - 1])))
                 + handinfo.CaseOption);

            }
        }

        //发送消息队列
        public static void SendMsgFromHashtable(System.Collections.Hashtable SendMsgList, HandOverInfoStru handinfo)
        {
            if (SendMsgList != null)
            {
                // Only users whose send type is NewTask receive a message, sent as coming from the
                // current user.
                foreach (int key in SendMsgList.Keys)
                {
                    if (CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(key) == SendMsgType.NewTask)
                    {
                        CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(key, handinfo.CurrentManCode, handinfo.CurrentnManName,
                                                                                SendMsgList[key].ToString(), MessageType.Send_Message_Type_General);
                    }
                }

            }
        }

        private string UpDateCaseInfoAfterHandOver(string CaseNo)
        {
            // A missing case throws, which aborts the handover inside the open transaction.
            MwCaseInfo caseInfo = m_CoreDataDAO.GetCaseEntity(CaseNo);
            if (caseInfo == null)
            {
                throw new Exception("案件信息表中未找到此案件信息!");
            }
            // Spare days for the whole case, written below with two decimals.
            double dbl1 = caseInfo.getCaseSpareDay();

            // 通知FlowCaseInfo表更新
            //为FlowCaseInfo.环节回退最大次数和回退总次数赋值
            string safeCaseNo = (CaseNo ?? "").Replace("'", "''");

            // Counts records with hand-over direction -1 per activity and takes the largest count.
            // For example, 2 such records at one activity and 3 at another give a maximum of 3 and
            // a total of 5.
            string sql = "select max(回退次数) from (select 活动ID,Count(*) AS 回退次数 from Landflowglob  where 案件编号 ='" + safeCaseNo + "' AND 移交方向=-1 group by 活动ID) t";
            DataSet ds_count = m_handler.ExecuteQuery(sql);
            string count_back = "0";
            // Both counts default to "0" when the query returns no row or NULL.
            if (ds_count != null && ds_count.Tables[0].Rows.Count > 0 && ds_count.Tables[0].Rows[0][0] != null && ds_count.Tables[0].Rows[0][0] != DBNull.Value)
            {
                count_back = ds_count.Tables[0].Rows[0][0].ToString();
            }

            sql = "  select Count(*) AS 回退次数 from Landflowglob where 案件编号 ='" + safeCaseNo + "' AND 移交方向=-1 ";
            ds_count = m_handler.ExecuteQuery(sql);
            string count_sum = "0";
            if (ds_count != null && ds_count.Tables[0].Rows.Count > 0 && ds_count.Tables[0].Rows[0][0] != null && ds_count.Tables[0].Rows[0][0] != DBNull.Value)
            {
                count_sum = ds_count.Tables[0].Rows[0][0].ToString();
            }

            // The counts are concatenated as the text read from the queries, and the case number
            // uses the quote-doubled form.
            sql = "Update FLOW_CASEINFO set 环节回退最大次数=" + count_back + ",回退总次数=" + count_sum + ",案件时限=" + string.Format("{0:F2}", dbl1) + " where 案件编号='" + safeCaseNo + "'";
            m_handler.ExecuteNonQuery(sql);
            return null;
        }

        /// <summary>
        /// The factory supplies the checking object, the work day calculator and the database
        /// handler, and all the helpers below share that handler.
        /// </summary>
        private WorkflowFactory m_Factory = null;
        private IDataBaseHandler m_handler = null;

        private MetaLogic m_MetaLogic;

        private CoreDataDAO m_CoreDataDAO = null;

        private WFMembersAgent m_MembersAgent = null;
    }
}
