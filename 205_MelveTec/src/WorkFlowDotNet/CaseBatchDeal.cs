/*
 * Groups case step rows of LANDFLOWGLOB into batches by writing the batch's main record ID0 into
 * their 分组ID column, and takes them out again. Binding deletes the members' FLOWDOINGCASE rows
 * except the main one and recounts 绑定案件个数 on the main row. Unbinding and removal lower that count
 * and pass each freed record to MetaLogic.TranOneCaseStepToFlowDoingCase. GetCaseBatchID reads a
 * record's current 分组ID and serves as the guard before BindCase and RemoveRecFromBatch act.
 * Touched records are refreshed in WorkflowCachePool.StepEntityCache after the database writes.
 */
using System;
using System.Collections;
using System.Data;
using ZalraVia.Commons;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Basic;
using ZalraVia.Commons.Lang;
using MelveTec.WorkFlowDotNet.Cache;
//案件批量处理类,里面有绑定，解绑等操作
namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 案件批量处理类
    /// </summary>
    internal class CaseBatchDeal
    {
        /// <summary>
        /// Shared by every query here, by the DAOs built per call, by MetaLogic and by the
        /// transaction scope in BindCase.
        /// </summary>
        private IDataBaseHandler m_handler = null;
        WorkFlowDotNet.Basic.MetaLogic m_MetaLogic; //工作流基本操作类


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="handler"></param>
        public CaseBatchDeal(IDataBaseHandler handler)
        {
            this.m_handler = handler;
            m_MetaLogic = new MetaLogic(m_handler);
        }

        /// <summary>
        /// 将某个案件记录绑定到指定的批量纪录下
        /// </summary>
        /// <param name="MainId0"> 要绑定到的批量纪录ID0</param>
        /// <param name="CaseRecId0">专定的案件纪录ID</param>
        /// <remarks>将批量ID填充到分组ID字段
        /// </remarks>
        public int BindCase(int MainId0, int[] CaseRecId0)
        {
            // Null or empty input returns 0 before any database access.
            if (CaseRecId0 == null || CaseRecId0.Length == 0)
            {
                return 0;
            }
            ArrayList idList = new ArrayList();

            foreach (int id in CaseRecId0)
            {
                //读取当前案件的bindId值
                int fileBindId = GetCaseBatchID(id);

                LANDFLOWGLOB entiy = new LANDFLOWGLOB();
                entiy.ID0 = id;
                DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entiy, this.m_handler);
                //检查案件是否属于某个人,如果是匿名案件则不允许绑定到批次上
                object fvist = dao.GetOneField("主承办人", "主承办人 = 承办人ID");
                // A missing, DBNull or non-positive value rejects the whole call. All checks
                // finish before any write, so when one id fails, no id in the list is bound.
                if (fvist == null || fvist == DBNull.Value || Convert.ToInt32(fvist) <= 0)
                {
                    throw new DataException(Properties.Resources.CannotBindByNoMainTakeMan + "(id0=[" + id + "])");
                }
                // Unbound ids (分组ID 0 or null) are collected, ids already in this batch are
                // skipped, and ids in another batch throw. For MainId0 10 and ids [10, 11, 12],
                // where 11 already has 分组ID 10 and both 10 and 12 have 0, idList becomes [10, 12].
                if (fileBindId <= 0)
                {
                    idList.Add(id);
                }
                else if (fileBindId != MainId0)
                {
                    throw new ArgumentException(Properties.Resources.CaseBindingedToGroup + id + "=" + fileBindId);
                }
            }

            // Every id was already in this batch, so nothing is written.
            if (idList.Count == 0)
            {
                return 0;
            }

            string tmplisstr = ArrayHelper.ArrayToString(idList.ToArray(), ',');
            tmplisstr = "(" + tmplisstr + ")";
            // Groups the still-unbound candidates by flow, activity and handler. More than one
            // group means they are not all at the same step with the same handler, and the check
            // inside the transaction rejects them.
            string sql1 = "select 流程ID , 活动ID , 承办人ID from LANDFLOWGLOB where ID0 in " + tmplisstr + " and (分组ID = 0 OR 分组ID is null) group by 流程ID , 活动ID , 承办人ID";
            //最后条件为：分组ID= 0； 防止由于并发对某个案件记录重复绑定到某个批量记录上
            string sql2 = "update LANDFLOWGLOB set 分组ID = " + MainId0 + " where  ID0 in " + tmplisstr + " and (分组ID = 0 OR 分组ID is null)";
            // ArrayList.Remove drops the boxed MainId0, so the main record keeps its FLOWDOINGCASE
            // row while the other members' rows are deleted. In the example, [10, 12] becomes [12]
            // and only row 12 is deleted.
            idList.Remove(MainId0);
            string sql3 = null;
            if (idList.Count>0)
            {
                string temp = "(" + ArrayHelper.ArrayToString(idList.ToArray(), ',') + ")";
                sql3 = "delete from FLOWDOINGCASE where ID0 in " + temp;
            }
            // The count is recomputed from LANDFLOWGLOB rather than incremented, so members bound
            // in earlier calls and the main record itself are included. Both placeholders take
            // MainId0.
            string sql4 = "update FLOWDOINGCASE set 绑定案件个数 = (select count(*) from LANDFLOWGLOB where 分组ID = ?) where ID0 = ? ";
            ParameterizedSQL struSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql4, MainId0, MainId0);
            // The check, update, delete and recount run inside one DbTransactionScope on the
            // shared handler, and Complete is called only after all four have run.
            using (DbTransactionScope tran = new DbTransactionScope(m_handler))
            {
                DataSet ds = m_handler.ExecuteQuery(sql1);
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count > 1)
                {
                    throw new DataException(Properties.Resources.RequestRebinding);
                }
                // res counts only rows whose 分组ID was still 0 or null when the update ran, and it
                // is the value returned.
                int res = m_handler.ExecuteNonQuery(sql2);
                //3, 删除在FLOWDOINGCASE中的多余记录.
                if (sql3 != null)
                {
                    m_handler.ExecuteNonQuery(sql3);
                }
                m_handler.ExecuteNonQuery(struSQL.SQL, struSQL.Parameters);

                tran.Complete();
                // Cache entries are refreshed for every input id, including those skipped as
                // already bound.
                foreach (int id in CaseRecId0)
                {
                    WorkFlowDotNet.Cache.WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(id);
                }

                return res;
            }
        }
        /// <summary>
        /// 将详细案件记录从该批量中删除.
        /// </summary>
        /// <param name="MainId0">批量记录条目ID0</param>
        /// <returns></returns>
        internal int DisBatch(int MainId0)
        {
            // Members other than the main record are read first, because the update below sets
            // their 分组ID to 0 and they could no longer be found by it.
            string sql = "select id0 from LANDFLOWGLOB where 分组ID = ? and id0 != ?";
            ParameterizedSQL struSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, MainId0, MainId0);
            DataSet ds = m_handler.ExecuteQuery(struSql.SQL, struSql.Parameters);
            sql = "update FLOWDOINGCASE set 绑定案件个数 =  0 where ID0  = " + MainId0;
            m_handler.ExecuteNonQuery(sql);
            // Clears the whole group, including the main record when its own 分组ID equals MainId0.
            // res is the number of rows cleared.
            sql = "update LANDFLOWGLOB set 分组ID = 0 where 分组ID  =  " + MainId0;
            int res = m_handler.ExecuteNonQuery(sql);

            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    int id0 = Convert.ToInt32(row["id0"]);
                    // Each former member goes to MetaLogic.TranOneCaseStepToFlowDoingCase and has
                    // its cache entry refreshed. The query leaves out the main record, which is
                    // only refreshed afterwards.
                    m_MetaLogic.TranOneCaseStepToFlowDoingCase(id0);
                    WorkFlowDotNet.Cache.WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(id0);
                }
            }

            WorkFlowDotNet.Cache.WorkflowCachePool.StepEntityCache.RefreshOneItemInfo(MainId0);

            return res;
        }

        /// <summary>
        /// 获取案件数组并判断是否满足合并条件
        /// </summary>
        /// <param name="CaseArray"></param>
        /// <param name="MainRecID"></param>
        /// <param name="ID0s"></param>
        /// <returns></returns>
        public string GetCaseArrayForBind(out DataTable CaseArray, out int MainRecID, string[] ID0s)
        {
            // Null or empty input throws. Empty strings inside the array are skipped, and a
            // non-numeric entry makes Convert.ToInt32 throw.
            if (ID0s == null || ID0s.Length == 0)
            {
                throw new ArgumentException("Argument 'ID0s' is null !");
            }
            MainRecID = 0;
            CaseArray = null;

            // Each entry is tried first as a batch ID (rows whose 分组ID equals it) and, failing
            // that, as a single record ID0. For ["10","15"], where batch 10 holds records 10 and
            // 11 and record 15 is unbound, CaseArray ends with rows 10, 11 and 15, MainRecID is
            // 10, and null is returned.
            foreach (string item in ID0s)
            {
                if (item == null || item.Length == 0)
                {
                    continue;
                }
                {
                    //查询分组ID为该值的记录
                    LANDFLOWGLOB entity = new LANDFLOWGLOB();
                    entity.FenZuID = Convert.ToInt32(item);
                    DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, this.m_handler);
                    DataSet ds = dao.GetDataSet();
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // Only one existing batch may take part. A second one returns this
                        // message, leaving CaseArray and MainRecID as filled so far.
                        if (MainRecID != 0)
                        {
                            return string.Format("组[{0}]和组[{1}]不能合并！", item, MainRecID);
                        }
                        MainRecID = Convert.ToInt32(item);
                        if (CaseArray == null)
                        {
                            // The first DataSet's table becomes the result, and later rows are
                            // copied into it by column index. This relies on each DAO query
                            // returning the same column order.
                            CaseArray = ds.Tables[0];
                        }
                        else
                        {
                            foreach (DataRow r in ds.Tables[0].Rows)
                            {
                                //检查该条记录是否已经在案件列表里
                                bool isExist = false;
                                // Rows are compared by their ID0 text, so a record met twice, once
                                // as a batch member and once by its own ID0, is added only once.
                                foreach (DataRow r1 in CaseArray.Rows)
                                {
                                    if (r1["ID0"].ToString() == r["ID0"].ToString())
                                    {
                                        isExist = true;
                                        break;
                                    }
                                }
                                if (!isExist)
                                {
                                    //new一条新记录
                                    DataRow newRow = CaseArray.NewRow();
                                    for (int i = 0; i < r.ItemArray.Length; i++)
                                    {
                                        newRow[i] = r.ItemArray[i];
                                    }
                                    CaseArray.Rows.Add(newRow);
                                }
                            }
                        }
                    }
                    else
                    {
                        //如果是主纪录
                        LANDFLOWGLOB enty = new LANDFLOWGLOB();
                        enty.ID0 = Convert.ToInt32(item);
                        dao.SetEntity(enty);
                        DataSet ds1 = dao.GetDataSet();
                        if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                        {
                            if (CaseArray == null)
                            {
                                CaseArray = ds1.Tables[0];
                            }
                            else
                            {
                                //检查该条记录是否已经在案件列表里
                                bool isExist = false;
                                foreach (DataRow r1 in CaseArray.Rows)
                                {
                                    if (r1["ID0"].ToString() == item)
                                    {
                                        isExist = true;
                                        break;
                                    }
                                }
                                if (!isExist)
                                {
                                    DataRow newRow = CaseArray.NewRow();
                                    for (int i = 0; i < ds1.Tables[0].Rows[0].ItemArray.Length; i++)
                                    {
                                        newRow[i] = ds1.Tables[0].Rows[0].ItemArray[i];
                                    }
                                    CaseArray.Rows.Add(newRow);
                                }
                            }
                        }
                    }
                }
            }
            // null means the ids may be merged; a returned message means they may not.
            return null;
        }

        /// <summary>
        /// 获取当前记录的案件绑定ID,如果当前记录不再绑定队列中,则返回0
        /// </summary>
        /// <param name="StepID0">步骤ID0</param>
        /// <returns></returns>
        public int GetCaseBatchID(long StepID0)
        {
            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            entity.ID0 = Convert.ToInt32(StepID0);
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, this.m_handler);
            object val = dao.GetOneField("分组ID");
            // Null or DBNull means no batch and returns 0. A main record returns its own ID0,
            // since its 分组ID holds that value.
            if (val == null || val == DBNull.Value)
            {
                return 0;
            }
            return Convert.ToInt32(val);
        }

        /// <summary>
        /// 根据主纪录的ID返回子纪录ID的清单.
        /// </summary>
        /// <param name="MainID0">主纪录ID</param>
        /// <returns></returns>
        public string[] GetCaseBatchIDsByMainID(long MainID0)
        {
            if (MainID0 >= 1)
            {
                //总记录统计的SQL
                string sqlRange = " SELECT Count(*) FROM " + LANDFLOWGLOB.TableName + " WHERE ID0=" + MainID0 + " AND 分组ID=" + MainID0;
                // A count above 0 means the record is its own group (ID0 and 分组ID both equal
                // MainID0), that is, the main record of a batch. Otherwise null is returned, as it
                // is for IDs below 1.
                int count = Convert.ToInt32(this.m_handler.ExecuteScalar(sqlRange));
                if (count > 0)
                {
                    string sqlMainRe = "select ID0 from " + LANDFLOWGLOB.TableName + " where 分组ID =" + MainID0;
                    DataSet ds = this.m_handler.ExecuteQuery(sqlMainRe);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        // The array holds every member ID0 as text, including the main record, in
                        // the order the database returns them.
                        string[] res = new string[ds.Tables[0].Rows.Count];
                        int i = 0;
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            res[i] = Convert.ToString(row["ID0"]);
                            i++;
                        }
                        return res;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 将案件记录从某个案件批量中剔除掉..
        /// </summary>
        /// <param name="MainID0"></param>
        /// <param name="CaseRecId0"></param>
        /// <returns></returns>
        public int RemoveRecFromBatch(int MainID0, int[] CaseRecId0)
        {
            if (CaseRecId0 == null || CaseRecId0.Length == 0)
            {
                return 0;
            }
            foreach (int id in CaseRecId0)
            {
                // Naming the main record anywhere in the list throws before anything is changed.
                if (id == MainID0)
                {
                    throw new ArgumentException(Properties.Resources.CannotRemoveMainRecord + "[" + MainID0 + "]");
                }
            }
            ArrayList idList = new ArrayList();
            foreach (int id in CaseRecId0)
            {
                // Duplicates and ids not currently in batch MainID0 are dropped silently. For
                // MainID0 10 and [11, 11, 13], where 13 belongs to batch 20, idList is [11].
                if (!idList.Contains(id) && GetCaseBatchID(id) == MainID0)
                {
                    idList.Add(id);
                }
            }
            if (idList.Count == 0)
            {
                return 0;
            }
            string temp = ArrayHelper.ArrayToString(idList.ToArray(), ',');
            temp = "(" + temp + ")";

            // The 分组ID condition repeats the membership check, so res counts only rows still in
            // this batch when the update runs.
            string sql = "update LANDFLOWGLOB set 分组ID = 0 where ID0 in " + temp + " and 分组ID = " + MainID0;
            int res = m_handler.ExecuteNonQuery(sql);

            // Decrements by the rows actually unbound from this batch.
            sql = "update FLOWDOINGCASE set 绑定案件个数 = 绑定案件个数 - " + res + " where ID0  =  " + MainID0;
            m_handler.ExecuteNonQuery(sql);

            for (int i = 0; i < idList.Count; i++)
            {
                // Each removed record is passed to MetaLogic.TranOneCaseStepToFlowDoingCase and
                // has its cache entry refreshed, as DisBatch does for a whole batch.
                m_MetaLogic.TranOneCaseStepToFlowDoingCase((int)idList[i]);
                WorkFlowDotNet.Cache.WorkflowCachePool.StepEntityCache.RefreshOneItemInfo((int)idList[i]);
            }
            return res;
        }
    }
}
