/*
 * Reads repair work orders from the database and returns them wrapped in a ResultDataTable. One
 * method selects every row of a view. The other passes four optional filters to a stored procedure
 * and treats an empty result as an error. Both methods serialize the resulting table into a single
 * JSON string in DataList and set code 200 on success. On any exception they set code -400 with
 * the message, so errors reach the caller as a returned result rather than as a thrown exception.
 */
using System;
using System.Data;
using System.Data.Common;
using Newtonsoft.Json;
using Peldavia.MapGISCitySvr.Lawer;
using Robot;
using CityServer.Lawer;
using CitySvr_Repair_Standard.Util;

namespace CitySvr_Repair_Standard.Module
{
    /// <summary>
    /// 全部工单
    /// </summary>
    internal class AllCaseList
    {
        /// <summary>
        /// 获取所有的工单
        /// </summary>
        public static ResultDataTable FetchAllCaseList()
        {
            ResultDataTable result = new ResultDataTable();
            try
            {
                string errorMsg;
                DataTable dtAllCase = DatabaseHelper.Instance.ExecuteDataTable("SELECT * FROM CIV_VIEW_ALL_CASE", out errorMsg);
                // The helper reports failure through the out string instead of throwing, so it is
                // turned into an exception here to reach the catch block and yield -400.
                if (!string.IsNullOrEmpty(errorMsg)) { throw new Exception(errorMsg); }

                // DataList gets exactly one element, the whole table as JSON, not one entry per
                // row; an empty view still succeeds with an empty JSON array.
                result.DataList.Add(JsonConvert.SerializeObject(dtAllCase));
                result.ResultCode = 200;
                result.ResultMessage = "获取所有工单成功";
                return result;

            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = string.Format("异常可能原因:\n{0}", ex.Message);
                return result;
            }
        }
        /// <summary>
        /// 根据条件获取工单
        /// </summary>
        /// <param name="source">来源类型 APPReport(APP上报工单)、ServerReport（服务端上报工单）、CaseSource（工单来源）</param>
        /// <param name="start">处理时限上限</param>
        /// <param name="end">处理时限下限</param>
        /// <param name="tag">模糊查询标签</param>
        public static ResultDataTable FetchAllCaseByCondition(string source,string start,string end,string tag)
        {
            ResultDataTable result = new ResultDataTable();
            try
            {
                string errorMsg;
                // Every parameter starts as DBNull, so an argument passed as null reaches the
                // procedure as SQL NULL. An empty string is not null and is sent as-is.
                DbParameter[] paramArray = new DbParameter[4];
                paramArray[0] = DatabaseHelper.Instance.Oper.GetStringDbParameter("source", 50);
                paramArray[1] = DatabaseHelper.Instance.Oper.GetStringDbParameter("start", 50);
                paramArray[2] = DatabaseHelper.Instance.Oper.GetStringDbParameter("end", 50);
                paramArray[3] = DatabaseHelper.Instance.Oper.GetStringDbParameter("tag", 500);
                foreach (DbParameter param in paramArray) { param.Value = DBNull.Value; }
                if (source != null) { paramArray[0].Value = source; }
                if (start != null) { paramArray[1].Value = start; }
                if (end != null) { paramArray[2].Value = end; }
                if (tag != null) { paramArray[3].Value = tag; }

                DataSet dsAllCase = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_ALL_CASE", paramArray, CommandType.StoredProcedure, out errorMsg);
                if (!string.IsNullOrEmpty(errorMsg)) { throw new Exception(errorMsg); }
                // Unlike FetchAllCaseList, zero rows is reported as failure (-400 with this
                // message) rather than as 200 with an empty table.
                if (dsAllCase == null || dsAllCase.Tables.Count == 0 || dsAllCase.Tables[0].Rows.Count == 0) { throw new Exception("没有查询到在办工单"); }

                // Only the first result table is counted and serialized; any further tables the
                // procedure returns are ignored.
                result.Total = dsAllCase.Tables[0].Rows.Count;

                result.DataList.Add(JsonConvert.SerializeObject(dsAllCase.Tables[0]));
                result.ResultCode = 200;
                result.ResultMessage = "获取所有工单成功";
                return result;
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = string.Format("异常可能原因:\n{0}", ex.Message);
                return result;
            }
        }
    }
}
