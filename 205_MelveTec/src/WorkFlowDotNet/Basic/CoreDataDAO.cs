/*
 * Reads and writes workflow case and step records for internal workflow code, using the one
 * database handler given at construction. Step rows live in LANDFLOWGLOB and are fetched through
 * DAO4LANDFLOWGLOB. Each lookup fills a probe entity with the wanted field values, and WrapEntity
 * wraps the results as MwCaseStep objects. In-progress rows come from FLOWDOINGCASE, and case
 * headers come from FLOW_CASEINFO. GetCaseEntity and GetStepEntity look in WorkflowCachePool first
 * and fill it on a miss. UpdateCaseName writes a new title to all three tables and then refreshes
 * both caches, so cached objects do not keep the old name.
 */
using System;
using System.Collections.Generic;
using MelveTec.WorkFlowDotNet.Entity;
using ZalraVia.QuickDataBase;
using System.Data;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Cache;
using ZalraVia.ORM;

namespace MelveTec.WorkFlowDotNet.Basic
{
    /// <summary>
    /// 核心数据访问类-该类不可外部使用
    /// </summary>
    internal class CoreDataDAO
    {
        /// <summary>
        /// The one handler passed to every DAO, query, MwCaseInfo and MwCaseStep this class
        /// creates, so they all run against the same handler.
        /// </summary>
        private IDataBaseHandler m_handler;
        public CoreDataDAO(IDataBaseHandler handler)
        {
            this.m_handler = handler;
        }

        /// <summary>
        /// 删除flowdoingcase表中案件
        /// </summary>
        /// <param name="StepID0"></param>
        public void DeleteRecordFromTableDoing(long StepID0)
        {
            FLOWDOINGCASE entity = new FLOWDOINGCASE();
            // Convert.ToInt32 throws OverflowException for a StepID0 outside the int range, so
            // such an id fails before any delete is issued.
            entity.ID0 = Convert.ToInt32(StepID0);

            DAO4FLOWDOINGCASE dao = new DAO4FLOWDOINGCASE(entity, m_handler);
            dao.Delete();
        }

        /// <summary>
        /// Deletes the LANDFLOWGLOB row with this ID0 by the same pattern as
        /// DeleteRecordFromTableDoing; WorkflowCachePool is not updated here.
        /// </summary>
        public void DeleteRecordFromTableStep(long StepID0)
        {
            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            entity.ID0 = Convert.ToInt32(StepID0);

            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);
            dao.Delete();
        }

        /// <summary>
        /// 根据案件编号获取案件实体
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwCaseInfo GetCaseEntity(string CaseNo)
        {
            // A cache miss yields null, which triggers the database read. A case that is found is
            // stored back under the same CaseNo, so later calls skip the query.
            MwCaseInfo entity = WorkflowCachePool.CaseEntityCache[CaseNo];
            if (entity == null)//缓存体转换为实体
            {
                string strSQL = "select * from FLOW_CASEINFO where 案件编号= ? ";
                ParameterizedSQL p_sql = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSQL, CaseNo);
                DataSet ds = m_handler.ExecuteQuery(p_sql.SQL, p_sql.Parameters);

                // With no row, null is returned and nothing is cached, so an unknown case number
                // is queried again on every call.
                if (ds == null || ds.Tables[0].Rows.Count < 1)
                {
                    return null;
                }

                // Only the first row is used, and the handler is handed to MwCaseInfo along with
                // it.
                entity = new MwCaseInfo(ds.Tables[0].Rows[0], m_handler);
                WorkflowCachePool.CaseEntityCache[CaseNo] = entity;
            }

            return entity;
        }

        /// <summary>
        /// 根据案件编号获取第一个环节, 新增接口
        /// </summary> 
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwCaseStep GetFirstStepByCaseNo(string CaseNo)
        {
            // The probe entity carries the case number and LiuShuiHao 0. A null result from GetOne
            // gives null here too.
            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            entity.AnJianBianHao = CaseNo;
            entity.LiuShuiHao = 0;
            
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);
            LANDFLOWGLOB firstEntity = dao.GetOne();
            if (firstEntity != null)
            {
                return new MwCaseStep(firstEntity, m_handler);
            }

            return null;
        }

        /// <summary>
        /// 获取当前环节之后的所有环节，新增
        /// </summary>
        /// <param name="stepEntity"></param>
        /// <returns></returns>
        public MwCaseStep[] GetNextSteps(long StepID0)
        {
            // Steps whose PRESTEP equals this id are the direct successors, and several can exist.
            // WrapEntity turns an empty result into null rather than an empty array.
            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            entity.PRESTEP = Convert.ToInt32(StepID0);

            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);
            List<LANDFLOWGLOB> firstEntity = dao.GetArrayList();

            return WrapEntity(firstEntity);
        }

        /// <summary>
        /// 根据案件StepID获取前一步骤的实体, 新增接口方法
        /// </summary>
        /// <param name="StepID"></param>
        /// <returns></returns>
        public MwCaseStep GetPreviousStep(long StepID0)
        {
            // Takes two lookups: first the current row, to read its PRESTEP, then the row with
            // that id. If either is missing, the result is null.
            LANDFLOWGLOB currentEntity = GetRecordFromTableStep(StepID0);
            if (currentEntity != null)
            {
                LANDFLOWGLOB prevEntity = GetRecordFromTableStep(currentEntity.PRESTEP);
                return prevEntity == null ? null : new MwCaseStep(prevEntity, m_handler);
            }

            return null;
        }

        public FLOWDOINGCASE GetRecordFromTableDoing(long StepID0)
        {
            FLOWDOINGCASE entity = new FLOWDOINGCASE();
            // Returns the raw FLOWDOINGCASE row, not a wrapped MwCaseStep, and nothing is cached.
            entity.ID0 = Convert.ToInt32(StepID0);
            DAO4FLOWDOINGCASE dao = new DAO4FLOWDOINGCASE(entity, m_handler);

            return dao.GetOne();
        }

        /// <summary>
        /// 根据ID0获取表记录LANDFLOWGLOB
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public LANDFLOWGLOB GetRecordFromTableStep(long StepID0)
        {
            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            // Uncached raw read used by GetPreviousStep and GetStepEntity; callers must handle a
            // null result.
            entity.ID0 = Convert.ToInt32(StepID0);
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);

            return dao.GetOne();
        }

        /// <summary>
        /// 获取正在办理中的步骤，新增接口优化接口
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwCaseStep[] GetStepDoingByCaseNo(string CaseNo)
        {
            // A null or empty case number returns null without a query.
            if (string.IsNullOrEmpty(CaseNo))
            {
                return null;
            }

            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            // Rows for this case with XianZhuangBiaoZhi 1 and LiShiBiaoZhi 0 are the steps still
            // being handled; several can be active at once, so an array is returned.
            entity.AnJianBianHao = CaseNo;
            entity.XianZhuangBiaoZhi = 1;
            entity.LiShiBiaoZhi = 0;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);
            List<LANDFLOWGLOB> res = dao.GetArrayList();
            return WrapEntity(res);
        }

        /// <summary>
        /// 获取已办理完毕的步骤, 新增接口优化接口
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwCaseStep[] GetStepDoneByCaseNo(string CaseNo)
        {
            if (string.IsNullOrEmpty(CaseNo))
            {
                return null;
            }

            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            entity.AnJianBianHao = CaseNo;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);
            // The condition string selects rows with 历史标志=1 or 现状标志=0 and orders them by ascending
            // ID0.
            List<LANDFLOWGLOB> res = dao.GetArrayList("(历史标志=1 OR 现状标志=0) order by ID0 ");
            return WrapEntity(res);
        }

        /// <summary>
        /// 根据StepID获取案件步骤的实体, 新增接口
        /// </summary>
        /// <param name="StepID"></param>
        /// <returns></returns>
        public MwCaseStep GetStepEntity(long StepID)
        {
            // The as cast yields null both on a cache miss and for a cached item that is not an
            // MwCaseStep. In either case the row is read and, if it exists, cached under StepID.
            MwCaseStep entity = WorkflowCachePool.StepEntityCache[StepID] as MwCaseStep;
            if (entity == null)
            {
                LANDFLOWGLOB dbEntity = GetRecordFromTableStep(StepID);
                if (dbEntity != null)
                {
                    entity = new MwCaseStep(dbEntity, m_handler);
                    WorkflowCachePool.StepEntityCache[StepID] = entity;
                }
            }
            return entity;
        }

        /// <summary>
        /// 根据案件编号获取所有环节的实体集合，新增接口，优化操作
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwCaseStep[] GetStepsByCaseNo(string CaseNo)
        {
            LANDFLOWGLOB entity = new LANDFLOWGLOB();
            entity.AnJianBianHao = CaseNo;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);
            // "1=1" always holds, so the string contributes only the ordering by ascending ID0.
            List<LANDFLOWGLOB> res = dao.GetArrayList("1=1 order by ID0 asc");

            return WrapEntity(res);
        }
        /// <summary>
        /// 更新案件标题
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="CaseName"></param>
        /// <returns></returns>
        internal bool UpdateCaseName(int StepID0, string CaseName)
        {
            // The step is resolved only to learn its case number; a missing step returns false and
            // changes nothing.
            MwCaseStep stepEntity = GetStepEntity(StepID0);
            if (stepEntity == null)
            {
                return false;
            }

            string caseNo = stepEntity.CaseNo;

            // The title is stored on every row of the case in LANDFLOWGLOB, FLOWDOINGCASE and
            // FLOW_CASEINFO, so each update matches by case number rather than by step id.
            string SQL = "update LANDFLOWGLOB set 案件名称 = ? where 案件编号 = ? ";
            ParameterizedSQL p_sql = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, CaseName, caseNo);
            m_handler.ExecuteNonQuery(p_sql.SQL, p_sql.Parameters);

            SQL = "update FLOWDOINGCASE set 案件名称 = ? where 案件编号 = ? ";
            p_sql = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, CaseName, caseNo);
            m_handler.ExecuteNonQuery(p_sql.SQL, p_sql.Parameters);

            SQL = "update FLOW_CASEINFO set 案件名称 = ? where 案件编号 = ? ";
            p_sql = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, CaseName, caseNo);
            m_handler.ExecuteNonQuery(p_sql.SQL, p_sql.Parameters);

            // Both caches are refreshed after the three writes, so cached MwCaseInfo and
            // MwCaseStep objects for this case pick up the new name.
            WorkflowCachePool.CaseEntityCache.RefreshOneItemInfo(caseNo);
            WorkflowCachePool.StepEntityCache.RefreshAllStepInOneCase(caseNo);

            return true;
        }

        // 扩展方法 - 创建案件步骤实体
        private MwCaseStep[] WrapEntity(List<LANDFLOWGLOB> list)
        {
            // Returns null, not an empty array, for a null or empty list; GetNextSteps,
            // GetStepsByCaseNo and the other callers pass that null on.
            if (list != null && list.Count > 0)
            {
                MwCaseStep[] listStep = new MwCaseStep[list.Count];
                for (int nIndex = 0; nIndex < list.Count; nIndex++)
                {
                    listStep[nIndex] = new MwCaseStep(list[nIndex], m_handler);
                }

                return listStep;
            }

            return null;
        }
    }
}
