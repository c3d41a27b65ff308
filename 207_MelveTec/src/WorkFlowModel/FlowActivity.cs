/*
 * Reads and changes flow activities, the FLOWNODE rows of a flow diagram, through the
 * IDataBaseHandler given when the object is built. Activities are found by their global 活动ID or by
 * the pair 流程ID and 节点ID, and the diagram's lines in FLOWTEMPRLA join nodes by 节点ID, so neighbour
 * lookups first turn an activity ID into its 节点ID. Lookups and saves keep
 * Cache.CachePool.ActivityCache up to date. Deletes and saves run inside a DbTransactionScope that
 * is completed only after every step has run. GetAllPreviousActivities walks the lines backward
 * one level at a time and skips back lines.
 */
using System;
using System.Collections.Generic;
using MelveTec.DataTblCtrlLayer;
using System.Data;
using ZalraVia.QuickDataBase;
using MelveTec.WorkFlowModel.Entity;
using System.Collections;
using MelveTec.WorkFlowModel.Cache;
using ZalraVia.QuickDataBase.Common;
using System.Globalization;
namespace MelveTec.WorkFlowModel
{
    /// <summary>
    /// 流程活动的实现方式
    /// </summary>
    public class FlowActivity
    {
        /// <summary>
        /// Handler set once by the constructor and used by every query, DAO and transaction scope
        /// in this class.
        /// </summary>
        IDataBaseHandler m_handler;
        /// <summary>
        /// Internal, so code outside this assembly cannot build one directly and gets it from a
        /// factory such as WorkflowModelObjects.
        /// </summary>
        internal FlowActivity(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>
        /// 根据ID获得该活动对象
        /// </summary>
        /// <param name="ActiveId"></param>
        /// <returns></returns>
        public MwFlowNode GetActivityById(int ActiveId)
        {
            // Stays null when no FLOWNODE row has this 活动ID.
            MwFlowNode flowActivity=null;
            FLOWNODE item = new FLOWNODE();
            item.HuoDongID = ActiveId;
            var dao = new DAO4FLOWNODE(item, m_handler);
            var entity = dao.GetOne();
            if (entity != null)
            {
                flowActivity = new MwFlowNode(entity);
            }
            // The cache is written even when the lookup failed, so a missing ID is stored as null
            // rather than skipped.
            Cache.CachePool.ActivityCache[ActiveId] = flowActivity;
            return flowActivity;
        }

        /// <summary>
        /// 根据流程ID获得流程图中的起画点
        /// </summary>
        /// <param name="FlowID"></param>
        /// <returns></returns>
        public MwFlowNode GetFlowStartActivity(int FlowID)
        {
            FLOWNODE item = new FLOWNODE();
            //起点类型
            item.JieDianLeiXing = Convert.ToInt32(FlowNodeType.StartNode,CultureInfo.CurrentCulture);
            item.LiuChengID = FlowID;
            var dao = new DAO4FLOWNODE(item, m_handler);
            var entity = dao.GetOne();
            if (entity == null)
            {
                // A flow with no start node is an error here, not a null result, unlike the other
                // lookups in this class.
                throw new DataException("没有设置流程ID为["+FlowID+"]的起始点");
            }
            return new MwFlowNode(entity);         
        }

        /// <summary>
        /// 根据流程ID获得该流程图中的所有节点ID
        /// </summary>
        /// <param name="FlowID"></param>
        /// <returns></returns>
        public int[] GetActivityIDInFlow(int FlowID)
        {
            // FlowID is an int, so its text form holds only digits and an optional minus sign.
            string sql = "select 活动ID from FLOWNODE where 流程ID="+FlowID.ToString();        
            DataSet ds = m_handler.ExecuteQuery(sql);            
            // Both a null DataSet and an empty result give a zero-length array, so callers never
            // get null from this method.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return new int[0];
            int[] ret = new int[ds.Tables[0].Rows.Count];
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // Each value is turned into text and parsed again, so a non-numeric 活动ID would
                // throw FormatException.
                ret[i] = int.Parse(ds.Tables[0].Rows[i][0].ToString());
            }
            return ret;
           
        }

        /// <summary>
        /// 根据流程ID获得该流程图中的节点名称，返回hashtable活动ID为键，节点名为值
        /// </summary>
        /// <param name="FlowID"></param>
        /// <returns></returns>
        public Hashtable GetActivityIdNameHash(int FlowID)
        {
            string sql = "select 活动ID,节点名称 from FLOWNODE where 流程ID=" + FlowID.ToString();
            DataSet ds = m_handler.ExecuteQuery(sql);
            // Returns null only when the query gives no DataSet; a flow with no nodes gives an
            // empty Hashtable.
            if (ds == null)
                return null;
            Hashtable hash = new Hashtable();

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                int key = int.Parse(ds.Tables[0].Rows[i][0].ToString());
                // Indexer assignment overwrites, so if an ID came back twice the last name read
                // would win.
                hash[key] = Convert.ToString(ds.Tables[0].Rows[i][1]);
            }
            return hash;
        }


        /// <summary>
        /// 得到当前节点的后续活动数据
        /// 如果没有返回null，不会返回空的集合
        /// </summary>
        /// <param name="ActivityID">活动ID</param>
        /// <returns></returns>
        public MwFlowNode[] GetNextActivities(int ActivityID)
        {
            // Returns null both when the activity does not exist and when it has no outgoing
            // lines.
            return GetNeighborActivities(ActivityID, true);
            
        }

        /// <summary>
        /// 获得当前节点的前一个活动
        /// 如果没有返回null，不会返回空的集合
        /// </summary>
        /// <param name="ActivityID"></param>
        /// <returns></returns>
        public MwFlowNode[] GetPreviousActivities(int ActivityID)
        {
            return GetNeighborActivities(ActivityID, false);
        }

        /// <summary>
        /// 获得与当前活动相邻接的活动
        /// </summary>
        /// <param name="ActivityID">当前活动ID活动ID</param>
        /// <param name="bIsNext">是否是后续活动</param>
        /// <returns></returns>
        public MwFlowNode[] GetNeighborActivities(int ActivityID, bool bIsNext)
        {
            FLOWNODE entity = new FLOWNODE();
            entity.HuoDongID = ActivityID;
            DAO4FLOWNODE dao = new DAO4FLOWNODE(entity, m_handler);
            // Loads the activity only to learn its 流程ID; the lines are matched on the node ID, not
            // on the activity ID.
            FLOWNODE activity = dao.GetOne();        
            if (activity == null)
                return null;
            int FlowID = Convert.ToInt32(activity.LiuChengID);
            // Runs a second query on the same activity; it gives -1 when there is no 节点ID, and
            // then no line will match.
            int curNodeID = GetNodeIDByActivityID(ActivityID);        
            string sql = "";
            if (bIsNext)
            {
                // Follows lines forward: rows whose STNOD is the current node give their ENDNOD as
                // the neighbour.
                sql = "SELECT ENDNOD as SQL_NODE FROM FLOWTEMPRLA WHERE 流程ID = ? AND STNOD = ?";
            }
            else
            {
                sql = "SELECT STNOD as SQL_NODE  FROM FLOWTEMPRLA WHERE 流程ID = ? AND ENDNOD = ?";
            }
            // The two arguments fill the ? marks in order, first 流程ID and then STNOD or ENDNOD.
            ParameterizedSQL psql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, FlowID, curNodeID);
            DataSet ds = m_handler.ExecuteQuery(psql.SQL, psql.Parameters);        
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                // Sized by line count, so a line whose end node has no FLOWNODE row leaves a null
                // slot because i still advances.
                FLOWNODE[] arry = new FLOWNODE[ds.Tables[0].Rows.Count];
                int i = 0;
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    var fNode = new FLOWNODE();
                    fNode.LiuChengID = FlowID;
                    fNode.JieDianID = Convert.ToInt32(row["SQL_NODE"]);
                    // Reuses one DAO, swapping in a new key entity before each GetOne.
                    dao.SetEntity(fNode);
                    var tmp = dao.GetOne();
                    if(tmp!=null)
                    {
                        arry[i] = tmp;
                    }
                    i++;
                }
                return MwFlowNode.ConvertNodes(arry);                
            }            
            return null;
        }

        /// <summary>
        /// 通过活动ID，获得该活动在该流程图中的节点ID
        /// </summary>
        /// <param name="ActivityID"></param>
        /// <returns></returns>
        public int GetNodeIDByActivityID(int ActivityID)
        {
            // Looks up by 活动ID and reads the single column 节点ID rather than loading the whole
            // entity.
            FLOWNODE item = new FLOWNODE(); 
            item.HuoDongID = ActivityID;
            var dao = new DAO4FLOWNODE(item, m_handler);
            object val = dao.GetOneField("节点ID");
            if (val == null || val == DBNull.Value)
            {
                // Uses -1 for a missing row or a database null; real node IDs are read from the
                // column.
                return -1;
            }
            else
                return Convert.ToInt32(Convert.ToString(val), CultureInfo.CurrentCulture);
        }
    
        /// <summary>
        /// 获得分量图里的活动
        /// </summary>
        /// <param name="FlowId">流程ID</param>
        /// <param name="IdInFlow">活动节点ID</param>
        /// <returns></returns>
        public MwFlowNode GetActivityInFlow(int FlowId, int IdInFlow)
        {           
            FLOWNODE item = new FLOWNODE();
            item.LiuChengID = FlowId;
            item.JieDianID = IdInFlow;
            DAO4FLOWNODE dao = new DAO4FLOWNODE(item, m_handler);
            FLOWNODE fAct = dao.GetOne();
            // Returns null rather than throwing when the pair 流程ID and 节点ID matches nothing.
            return fAct == null ? null : new MwFlowNode(fAct);  
            
        }

        /// <summary>
        /// 删除活动对象
        /// </summary>
        /// <param name="activityId"></param>
        public void DeleteActivity(int activityId)
        {
            // IDs of zero or less are ignored without any database work.
            if (activityId <= 0)
                return;
            // Also writes the result into ActivityCache as a side effect of the lookup.
            MwFlowNode activity = GetActivityById(activityId);
            //如果能够获得流程活动对象，则执行下面操作
            if (activity != null)
            {
                // All the deletes share one scope, and Complete is reached only if none of the
                // calls before it throws.
                using (DbTransactionScope scope = new DbTransactionScope(m_handler))
                {
                    string delActivitySql = "delete from FLOWNODE where 活动ID=" + activityId;

                    //删除分量图中的记录
                    string delFlowNodeSql = "delete from FLOWTEMPRNA where 流程ID="
                        + activity.FlowID + " and 节点ID=" + activity.IdInFlow;
                    // The FLOWTEMPRNA delete is keyed by FlowID and IdInFlow, which were read from
                    // the activity before its FLOWNODE row was removed.
                    m_handler.ExecuteNonQuery(delActivitySql);
                    m_handler.ExecuteNonQuery(delFlowNodeSql);


                    FlowActivityTask activityTask = WorkflowModelObjects.CreateFlowActivityTask(m_handler);
                    FlowActivityPermission permission = WorkflowModelObjects.CreateFlowActivityPermission(m_handler);

                    //删除与活动相关的办件任务和活动实施权限
                    activityTask.DeleteTask(activityId);
                    permission.DeletePermissionByActivityId(activityId);
                    // Refreshes the cache entry for the deleted ID, which GetActivityById filled
                    // just before.
                    Cache.CachePool.ActivityCache.RefreshOneItemInfo(activityId);
                    scope.Complete();
                }
            }
        }
      

        /// <summary>
        /// 获得当前活动的所有前续活动,如果最终也没有找到，返回null
        /// </summary>
        /// <param name="ActivityID"></param>
        /// <returns></returns>
        public MwFlowNode[] GetAllPreviousActivities(int ActivityID)
        {
            // Example: for lines A to B and B to C, starting at C gives [C], then adds B and then
            // A, and after C is removed the result is [B, A].
            MwFlowNode activity = GetActivityById(ActivityID);
            if (activity != null)
            {

                List<MwFlowNode> preActivities = new List<MwFlowNode>();

                //加起始节点加入到队列
                preActivities.Add(activity);

                //循环获得队列中的所有活动
                GetPreviousActivities(ActivityID, ref preActivities);

                // Drops the starting activity that was added only as a seed, so the result holds
                // only its predecessors.
                preActivities.Remove(activity);
                return preActivities.ToArray();
            }
            return null;
        }


        /// <summary>
        /// 获得该活动的所有前续活动存放到ref队列中,去掉回退线
        /// </summary>
        /// <param name="ActivityID">起始活动</param>
        /// <param name="Result">最终结果</param>
        private void GetPreviousActivities(int ActivityID, ref List<MwFlowNode> Result)
        {
            //先获得同当前节点相连接的活动，如果没有了则返回
            MwFlowNode[] neighborActs = GetNeighborActivities(ActivityID, false);
            // GetNeighborActivities gives null when there are none, and the recursion stops there.
            if (neighborActs != null && neighborActs.Length>0)
            {
                FlowRoute routeDesigner = WorkflowModelObjects.CreateFlowRoute(m_handler);
                // Entries may be null when a line's start node had no FLOWNODE row.
                foreach (var node in neighborActs)
                {
                    //判断队列里是否已经加入了该节点
                    if (!IsExsit(node, Result))
                    {
                            // Asks for the line from the predecessor to the current activity,
                            // matching the direction in which it was found.
                            LineStruct lsTemp = routeDesigner.GetLineBetweenNodes(Convert.ToInt32(node.ID), ActivityID);
                            if (lsTemp.BackFlag == 1)
                            {
                                // A back line is skipped, but the same node can still be added
                                // later if another forward path reaches it.
                                continue;
                            }
                            // Added before recursing, so IsExsit sees it and a cycle in the
                            // diagram cannot recurse forever.
                            Result.Add(node);
                            //循环查找所有前续节点
                            GetPreviousActivities(node.ID, ref Result);
                     }
                }
            }            
        }

        /// <summary>
        /// Compares by ID, not by reference, with a linear scan, so each check costs time in
        /// proportion to the list length.
        /// </summary>
        private static bool IsExsit(MwFlowNode node,List<MwFlowNode> list)
        {
            if (node != null && list!=null && list.Count>0)
            {
                foreach (var flowNode in list)
                {
                    if (flowNode.ID == node.ID)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 保存活动
        /// </summary>
        /// <param name="Activity"></param>
        public void SaveActivity(MwFlowNode Activity)
        {
            // A null activity is ignored without opening a transaction.
            if (Activity == null)
                return;
            using (DbTransactionScope scope = new DbTransactionScope(m_handler))
            {
                var entity = Activity.ToEntity();    
                var dao = new DAO4FLOWNODE(entity, m_handler);
                // A positive HuoDongID means the row exists and is updated; zero or less inserts a
                // new row.
                if (entity.HuoDongID > 0)
                    dao.Update();
                else
                    dao.Insert();
                //修改分量图里的节点名称
                string executeSql = @" UPDATE FLOWTEMPRNA set 节点名称 = ? WHERE " +
                    " 流程ID = ? AND 节点ID= ?";
                // The arguments fill the ? marks in order: name, 流程ID, 节点ID. Name must be
                // non-null, and its single quotes are removed before the update.
                ParameterizedSQL psql = m_handler.DbAdapter.AdaptSQLAnonymousParams(executeSql,
                    Activity.Name.Replace("'", ""), Activity.FlowID, Activity.IdInFlow);
                m_handler.ExecuteNonQuery(psql.SQL, psql.Parameters);
                // Called before Complete, so the cache entry is refreshed even while the
                // transaction is still open.
                Cache.CachePool.ActivityCache.RefreshOneItemInfo(entity.HuoDongID);
                scope.Complete();                
            }
        }
     
    }
}
