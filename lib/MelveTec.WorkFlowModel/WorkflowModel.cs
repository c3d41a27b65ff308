/*
 * Gives one entry point to the workflow model over one database handler. Every method asks
 * WorkflowModelObjects for a fresh model object over that handler and forwards the call, so no
 * state is kept between calls. GetTaskById is the exception: it reads the task table through its
 * DAO directly. The cache methods go to the static CachePool and don't use the handler.
 */
using System;
using System.Collections;
using System.Data;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel.Cache;
using MelveTec.WorkFlowModel.Entity;
using ZalraVia.QuickDataBase;

namespace MelveTec.WorkFlowModel
{
    /// <summary>
    /// One entry to the workflow model (flows, activities, their tasks and permissions) over one
    /// database handler; each call is handed to the model object that holds it.
    /// </summary>
    public class WorkflowModel
    {
        /// <summary>
        /// The only state; since each call builds a new model object over it, nothing is cached per
        /// instance.
        /// </summary>
        private readonly IDataBaseHandler m_handler;

        public WorkflowModel(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        public MwFlowInfo GetFlowInfo(int flowId) { return WorkflowModelObjects.CreateFlowDefinition(m_handler).GetFlowById(flowId); }
        public string[] GetAllFlowSystemType() { return WorkflowModelObjects.CreateFlowDefinition(m_handler).GetAllFlowSystemType(); }
        public DataTable GetFlowNameIDCollection() { return WorkflowModelObjects.CreateFlowDefinition(m_handler).GetAllFowIDNameCollection(); }
        /// <summary>
        /// Unlike the overload above, this one filters by the given ids and returns a DataSet
        /// instead of a DataTable.
        /// </summary>
        public DataSet GetFlowNameIDCollection(string[] flowIds) { return WorkflowModelObjects.CreateFlowDefinition(m_handler).GetFlowNameIDCollection(flowIds); }
        public DataTable GetFlowNameCodeCollection() { return WorkflowModelObjects.CreateFlowDefinition(m_handler).GetAllFowCodeNameCollection(); }
        public string[] GetFlowIDsByCode(string[] flowCodes) { return WorkflowModelObjects.CreateFlowDefinition(m_handler).GetFlowIDsByCode(flowCodes); }

        public MwFlowNode GetActivityById(int activityId) { return WorkflowModelObjects.CreateFlowActivity(m_handler).GetActivityById(activityId); }
        /// <summary>The start activity's ID of the flow, or 0 when it has none.</summary>
        public long GetFlowStartActivity(int flowId)
        {
            // The node's ID is returned widened to long; a null node is reported as 0.
            MwFlowNode node = WorkflowModelObjects.CreateFlowActivity(m_handler).GetFlowStartActivity(flowId);
            return node == null ? 0 : node.ID;
        }
        public int[] GetActivityIDInFlow(int flowId) { return WorkflowModelObjects.CreateFlowActivity(m_handler).GetActivityIDInFlow(flowId); }
        /// <summary>
        /// The long flow id is narrowed by a cast to int before the lookup.
        /// </summary>
        public Hashtable GetActivityIdNameHash(long flowId) { return WorkflowModelObjects.CreateFlowActivity(m_handler).GetActivityIdNameHash((int)flowId); }
        public MwFlowNode[] GetNextActivities(int activityId) { return WorkflowModelObjects.CreateFlowActivity(m_handler).GetNextActivities(activityId); }
        public MwFlowNode[] GetPreviousActivities(int activityId) { return WorkflowModelObjects.CreateFlowActivity(m_handler).GetPreviousActivities(activityId); }
        public MwFlowTempRNA GetFlowTempRNA(int activityId) { return WorkflowModelObjects.CreateFlowActivityEx(m_handler).GetFlowTempRNAInfo(activityId); }
        public MwFlowRolePurview[] GetActivityPermissions(int activityId) { return WorkflowModelObjects.CreateFlowActivityPermission(m_handler).GetActivityPermissions(activityId); }

        public int GetFirstTaskIdByActiveId(long activityId) { return WorkflowModelObjects.CreateFlowActivityTask(m_handler).GetFirstTaskIdByActiveId(activityId); }
        public MwFlowFunCodeLib[] GetTaskByActivityId(long activityId) { return WorkflowModelObjects.CreateFlowActivityTask(m_handler).GetTaskByActivityId(activityId); }
        public Hashtable FillTaskHash() { return WorkflowModelObjects.CreateFlowActivityTask(m_handler).FillTaskHash(); }
        public void SaveData(MwFlowFunCodeLib task) { WorkflowModelObjects.CreateFlowActivityTask(m_handler).SaveData(task); }

        /// <summary>The task with this event number in this activity, or null.</summary>
        public MwFlowFunCodeLib GetTaskById(long eventCode, long activityId)
        {
            // Only the event number and the activity id are set on the condition object; both are
            // narrowed from long to int by cast.
            FLOW_FUNCODELIB condition = new FLOW_FUNCODELIB();
            condition.ShiJianHao = (int)eventCode;
            condition.HuoDongID = (int)activityId;
            FLOW_FUNCODELIB task = new DAO4FLOW_FUNCODELIB(condition, m_handler).GetOne();
            // The DAO row is wrapped in a new MwFlowFunCodeLib, so changes to the result don't
            // write back.
            return task == null ? null : new MwFlowFunCodeLib(task);
        }

        /// <summary>
        /// CachePool is static and keyed by entity type, so these two calls affect every
        /// WorkflowModel instance, whichever handler it holds.
        /// </summary>
        public void RefreshCache(Type entityType) { CachePool.RefreshByType(entityType); }
        public string GetCacheString(Type entityType, string splitString) { return CachePool.ToString(entityType, splitString); }
    }
}
