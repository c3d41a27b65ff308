/*
 * Runs SQL through BaseDataHelper inside a WebTransaction and reads workflow steps for the patrol
 * service. The two general helpers and the case-number lookup each start a transaction and commit
 * on success. On any exception they roll back, dispose the transaction and return null or -1
 * instead of throwing. The step lookup builds a QueryFilterCollection, runs QueryStepData and
 * passes the returned strings to StuffSteps, which turns them into a DataTable; its failures
 * propagate to the caller.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;

using MelveTec.EgovInterface;
using MelveTec.EgovInterface.DataProvider;
using MelveTec.WebSysModule;
using MelveTec.DBBase;

/// <summary>
/// 数据库操作类
/// </summary>
namespace Peldavia.MapGISCitySvr.PatrolService
{
    public class BaseDBOpr
    {
        #region 数据库操作
        /// <summary>
        /// 从数据库查询数据集
        /// </summary>
        /// <param name="condition">查询语句</param>
        /// <returns></returns>
        public static DataSet GetQueryResult(string condition)
        {
            // Each call creates its own transaction, so this query never joins a caller's unit of
            // work.
            WebTransaction Tra = new WebTransaction();
            try
            {
                Tra.StartTransaction();
                DataSet dataSet = new DataSet();
                // The helper assigns the DataSet through the out argument and puts the rows in a
                // table named Table_0.
                BaseDataHelper.ExecuteQuery(out dataSet, ConfigInfo.DATASERVER_TYPE, condition, null, "Table_0", Tra.Transaction);
                Tra.Commit();
                return dataSet;
            }
            catch
            {
                Tra.Rollback();
                Tra.Dispose();
                // Failure is signalled by null rather than an exception, so callers must check the
                // result before reading its tables.
                return null;
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string condition)
        {
            // Stays -1 when the helper throws, so -1 marks failure; otherwise it holds the value
            // the helper returns.
            int i = -1;
            WebTransaction Tra = new WebTransaction();
            try
            {
                Tra.StartTransaction();
                i = BaseDataHelper.ExecuteNonQuery(ConfigInfo.DATASERVER_TYPE, condition, null, Tra.Transaction);
                Tra.Commit();
            }
            catch
            {
                Tra.Rollback();
                Tra.Dispose();
            }
            return i;
        }

        #endregion

        #region 工作流处理

        /// <summary>
        /// 根据案件编号得到流程信息
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns>流程信息</returns>
        public static DataSet GetFlowInfoByCaseNo(string caseNo, WebTransaction Tra)
        {
            // A null case number becomes an empty string, and each single quote is doubled so it
            // stays inside the SQL literal: A'1 becomes 案件编号='A''1'.
            string strCondition = "select * from FLOWDOINGCASE where 案件编号='" + (caseNo ?? string.Empty).Replace("'", "''") + "'";
            // The caller passes in the transaction, but it is started and committed here and
            // disposed here on failure, so after a null result the caller should not use it again.
            Tra.StartTransaction();
            try
            {
                DataSet dataSetResult;
                BaseDataHelper.ExecuteQuery(out dataSetResult, ConfigInfo.DATASERVER_TYPE, strCondition, null, "Table_0", Tra.Transaction);
                Tra.Commit();
                return dataSetResult;
            }
            catch
            {
                Tra.Rollback();
                Tra.Dispose();
                return null;
            }
        }

        /// <summary>
        /// 根据流程步骤获取数据
        /// </summary>
        /// <param name="step">工作流步骤</param>
        /// <param name="userID">用户id</param>
        /// <returns></returns>
        public static DataTable GetDataTableByWFStep(QueryFilterEnum step, string userID)
        {
            try
            {
                //构建查询
                QueryFilterCollection filters = new QueryFilterCollection();
                filters.Add(new QueryFilter(step));
                filters.Add(new QueryFilter(QueryFilterEnum.Order));
                // The page size is passed as the string 1000, after the step and Order filters.
                filters.Add(new QueryFilter(QueryFilterEnum.PageCount, "1000"));
                // The staff filter is added only for a non-empty user ID, so a null or empty ID
                // leaves the query unfiltered by staff.
                if (!string.IsNullOrEmpty(userID))
                    filters.Add(new QueryFilter(QueryFilterEnum.FilterInnerStaffId, userID));
                QueryStepData queryStepData = new QueryStepData(filters);

                int num = queryStepData.QueryTotalNum();

                string[] str = queryStepData.Query();
                return StuffSteps(str);
            }
            catch
            {
                // Any failure while building, querying or filling reaches the caller; null means no steps.
                throw;
            }
        }

        /// <summary>
        /// The steps (their ID0s) with the fields the event lists read of each.
        /// </summary>
        public static DataTable StuffSteps(string[] str)
        {
            //构建返回行
            FieldCollection fieldstoInculde = new FieldCollection();
            // The fields the event lists read of each step (UndoingEventProcessor, DoneEventProcessor).
            fieldstoInculde.Add(FieldEnum.ID0);//案件步骤id
            fieldstoInculde.Add(FieldEnum.CaseNo);//案件编号
            fieldstoInculde.Add(FieldEnum.CaseName);//标题
            fieldstoInculde.Add(FieldEnum.FlowName);//流程名称
            fieldstoInculde.Add(FieldEnum.ActiveID);//任务ID
            fieldstoInculde.Add(FieldEnum.ActiveName);//当前步骤
            fieldstoInculde.Add(FieldEnum.ActiveLimit);//时限
            fieldstoInculde.Add(FieldEnum.ActiveLiveTime);//剩余时间
            fieldstoInculde.Add(FieldEnum.DelayTime);//延期
            fieldstoInculde.Add(FieldEnum.UnderTakenTime);//承办时间
            fieldstoInculde.Add(FieldEnum.PreStepUnderTakenManName);//上一环节人员

            //重新填充
            FieldStuffing fieldStuffing = new FieldStuffing(str, fieldstoInculde);
            // Builds the table from the query strings and the eleven fields listed above, so this
            // list decides which step values callers receive.
            return fieldStuffing.Stuff();
        }

        #endregion

    }
}
