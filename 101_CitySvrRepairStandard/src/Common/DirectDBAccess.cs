/*
 * Runs a caller-supplied SQL string through the shared DatabaseHelper singleton and wraps the
 * outcome in a ResultDataTable whose DataList holds each returned table as a JSON string. The two
 * methods differ only in which helper call they make. Both turn a helper error text or an empty
 * first table into an AppError result instead of letting an exception escape.
 */
using System;
using System.Data;
using System.ServiceModel.Web;
using CitySvr_Repair_Standard.Util;
using MapgisCity_BRITENIX_Product;
using Robot;
using CityServer.Lawer;

namespace CitySvr_Repair_Standard.Common
{
    class DirectDBAccess
    {
        /// <summary>
        /// Uses the helper's ParameterExecuteDataSet with no parameter list. An empty first table
        /// counts as a failure, so callers get AppError with the no-records message rather than a
        /// separate empty-query code.
        /// </summary>
        public static ResultDataTable ParameterExecuteDataSet(string sql)
        {
            ResultDataTable result = new ResultDataTable();
            try
            {
                string errStr;
                DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet(sql, out errStr);
                if (string.IsNullOrEmpty(errStr) == false)
                {
                    throw new Exception(errStr);
                }

                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("没有查询到记录");
                }

                // Total counts the rows of the first table only, while every table is serialized:
                // two tables with 3 and 5 rows give Total 3 and two DataList strings.
                result.Total = ds.Tables[0].Rows.Count;
                foreach (DataTable dt in ds.Tables)
                {
                    result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
                }
                
                result.ResultCode = (int)ResultCode.Successful;
                result.ResultMessage = "获取记录成功";
            }
            catch (Exception ex)
            {
                result.ResultCode = (int)ResultCode.AppError;
                result.ResultMessage = "异常可能原因:\n" + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Same flow as ParameterExecuteDataSet above, but through the helper's ExecuteDataSet.
        /// </summary>
        public static ResultDataTable ExecuteDataSet(string sql)
        {
            ResultDataTable result = new ResultDataTable();
            try
            {
                string errStr;
                DataSet ds = DatabaseHelper.Instance.ExecuteDataSet(sql, out errStr);
                if (string.IsNullOrEmpty(errStr) == false)
                {
                    throw new Exception(errStr);
                }

                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("没有查询到记录");
                }

                result.Total = ds.Tables[0].Rows.Count;
                foreach (DataTable dt in ds.Tables)
                {
                    result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
                }

                result.ResultCode = (int)ResultCode.Successful;
                result.ResultMessage = "获取记录成功";
            }
            catch (Exception ex)
            {
                result.ResultCode = (int)ResultCode.AppError;
                result.ResultMessage = "异常可能原因:\n" + ex.Message;
            }
            return result;
        }
    }
}
