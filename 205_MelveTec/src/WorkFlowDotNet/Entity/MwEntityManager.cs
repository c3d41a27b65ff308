/*
 * Serves workflow data to callers, either directly or across a remoting boundary, since the class
 * derives from MarshalByRefObject. Every method works over the one database handler given at
 * construction. Case and step reads go through a CoreDataDAO built once. Other reads create a new
 * helper on each call. Meeting and supervision lookups read WorkflowCachePool first and fill it
 * from the database on a miss. Cache refresh and reporting are passed to the pool by type.
 */
using System;
using ZalraVia.QuickDataBase;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.RunData;
using MelveTec.Membership;
using MelveTec.DataTblCtrlLayer;
using MelveTec.Supervise.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Cache;

namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 提供对工作流数据的访问
    /// </summary>
    public class MwEntityManager : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Built once in the constructor over the same handler. Case and step reads go through it.
        /// </summary>
        private CoreDataDAO m_CoreDataDAO;
        private IDataBaseHandler m_handler;

        /// <summary>
        /// 使用一个已经存在的数据库，初始化数据提供类
        /// 本方法的调用可以提升性能
        /// </summary>
        /// <param name="handler"></param>
        public MwEntityManager(IDataBaseHandler handler)
        {
            // The handler is stored as given and shared by the CoreDataDAO and every helper the
            // methods create.
            m_handler = handler;
            m_CoreDataDAO = new CoreDataDAO(m_handler);
        }
        #region IDisposable 成员

        /// <summary>
        /// Dispose releases nothing here. The handler stays with whoever passed it in.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
        public string GetCacheString(Type t, string splitStr)
        {
            // Returns an empty string when no cache is registered for t.
            return WorkflowCachePool.ToString(t, splitStr);
        }

        public int[] GetCaseAgentStepID0s()
        {
            // Each call builds a new CaseRunImpl over the shared handler. No helper is kept
            // between calls.
            return new CaseRunImpl(m_handler).GetCaseAgentStepID0s();
        }

        public int[] GetCaseDepositStepID0s(bool ContainDepositForever)
        {
            return new CaseRunImpl(m_handler).GetCaseDepositStepID0s(ContainDepositForever);
        }

        /// <summary>
        /// 获取案件某个委托信息包含的活动信息
        /// </summary>
        public MwFlowEntrustTask[] GetCaseEntrustTaskInfo(int EntrustID)
        {
            EntrustCtrl entrustCtrl = new EntrustCtrl(m_handler);
            return entrustCtrl.GetEntrustTaskInfo(EntrustID);
        }

        public MwCaseInfo GetCaseInfo(string caseNo)
        {
            return this.m_CoreDataDAO.GetCaseEntity(caseNo);
        }

        /// <summary>
        /// 根据会议标识获取会议的详细信息
        /// </summary>
        public MwCaseMeeting GetCaseMeetingInfo(long meetingId)
        {
            // The cache is read first. On a miss the meeting row is loaded, wrapped and stored. If
            // no row is found, nothing is stored and null is returned. On a miss, the caller gets
            // the same object that was just put in the cache.
            MwCaseMeeting meet = WorkflowCachePool.CaseMeetingCache[meetingId] as MwCaseMeeting;
            if (meet == null)
            {
                FLOW_CASEMEETING item = new CaseMeetingCtrl(m_handler).GetEntityById(meetingId);
                if (item != null)
                {
                    meet = new MwCaseMeeting(item);
                    WorkflowCachePool.CaseMeetingCache[meetingId] = meet;
                }
            }
            return meet;
        }

        /// <summary>
        /// 获取案件已经完成的步骤标识列表
        /// </summary>
        public int[] GetCaseStepDoneID0s(string CaseNo)
        {
            // Step ids are projected in the order DAO returns them. Null, not an empty array,
            // comes back when there are no steps.
            MwCaseStep[] steps = m_CoreDataDAO.GetStepDoneByCaseNo(CaseNo);
            if (steps != null && steps.Length > 0)
            {
                int[] step = new int[steps.Length];
                for (int i = 0; i < steps.Length; i++)
                {
                    step[i] = steps[i].ID;
                }
                return step;
            }
            return null;
        }

        /// <summary>
        /// 获取案件所有的步骤标识列表
        /// </summary>
        public int[] GetCaseStepID0s(string CaseNo)
        {
            // This follows the same projection as GetCaseStepDoneID0s, but over all steps of the
            // case. It returns null when there are none.
            MwCaseStep[] steps = m_CoreDataDAO.GetStepsByCaseNo(CaseNo);
            if (steps != null && steps.Length > 0)
            {
                int[] step = new int[steps.Length];
                for (int i = 0; i < steps.Length; i++)
                {
                    step[i] = steps[i].ID;
                }
                return step;
            }
            return null;
        }
        /// <summary>
        /// 获取步骤信息
        /// </summary>
        public MwCaseStep GetCaseStepInfo(long StepID0)
        {
            return m_CoreDataDAO.GetStepEntity(StepID0);
        }
        /// <summary>
        /// 根据一组步骤标识，获取步骤列表
        /// </summary>
        public MwCaseStep[] GetCaseStepsInfo(long[] StepID0s)
        {
            // Null is returned for null or empty input. Otherwise the result has the same length
            // and order as the input, with one GetCaseStepInfo call per id. For example, {3, 3, 7}
            // makes three calls and gives three entries.
            if (StepID0s == null || StepID0s.Length == 0)
                return null;
            MwCaseStep[] steps = new MwCaseStep[StepID0s.Length];
            int iii = 0;
            foreach (long step0 in StepID0s)
            {
                steps[iii] = GetCaseStepInfo(step0);
                iii++;
            }
            return steps;
        }

        /// <summary>
        /// 获取含督办信息的步骤标识信息
        /// </summary>
        public int[] GetCaseSuperviseStepID0s()
        {
            return new CaseRunImpl(m_handler).GetCaseSuperviseStepID0s();
        }

        /// <summary>
        /// 根据督办标识获取督办信息
        /// </summary>
        public MwCaseSupervise GetSuperviseInfo(long SuperviseID)
        {
            // Unlike the meeting lookup, the result is stored even when it is null. A stored null
            // still reads as a miss, so the next call queries the database again.
            MwCaseSupervise supervise = WorkflowCachePool.CaseSuperviseCache[SuperviseID] as MwCaseSupervise;
            if (supervise == null)
            {
                CaseSuperviseClass cc = new CaseSuperviseClass(m_handler);
                supervise = cc.GetEntityById(SuperviseID);
                WorkflowCachePool.CaseSuperviseCache[SuperviseID] = supervise;
            }
            return supervise;
        }

        public MwFlowSuperviseInfo GetSuperviseInfoByOwnerID(long ownerID)
        {
            MelveTec.WorkFlowDotNet.Implement.SuperviseSetting ss = new MelveTec.WorkFlowDotNet.Implement.SuperviseSetting(m_handler);
            return ss.GetInfoByOwnerID(ownerID);
        }

        /// <summary>
        /// 刷新系统缓存信息
        /// </summary>
        public bool RefreshCache(Type tObj)
        {
            // Returns true whether or not a cache is registered for tObj.
            WorkflowCachePool.RefreshByType(tObj);
            return true;
        }

        public bool SaveData(MwFlowSuperviseInfo info)
        {
            // Creates a new SuperviseSetting for each call, as GetSuperviseInfoByOwnerID does.
            MelveTec.WorkFlowDotNet.Implement.SuperviseSetting ss = new MelveTec.WorkFlowDotNet.Implement.SuperviseSetting(m_handler);
            return ss.SaveData(info);
        }
    }
}
