/*
 * Lists a user's in-progress cases by calling the stored procedure CIV_PROC_DOING_CASE with one
 * integer UserID parameter and returning its first table as one JSON string.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer;
using MapgisCity_BRITENIX_Product;
using System.Data;
using Robot;
using CityServer.Lawer;
using System.Data.SqlClient;
namespace CitySvr_Repair_Standard.Module
{
    class DoingCaseList
    {
        public static ResultDataTable FetchDoingCaseList(int userID)
        {
            ResultDataTable result = new ResultDataTable(); 
            try
            {
               
                string errStr;
                var param = DatabaseHelper.Instance.Oper.GetIntDbParameter("UserID");
                param.Value = userID;
                DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_DOING_CASE", new System.Data.Common.DbParameter[] { param }, CommandType.StoredProcedure, out errStr);
                if (!string.IsNullOrEmpty(errStr))
                {
                    throw new Exception(errStr);
                }

                // No rows is treated as an error: the thrown message lands in the catch, so an
                // empty list yields AppError, whereas the done and today lists return EmptyQuery.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("没有查询到在办工单");
                }

                result.Total = ds.Tables[0].Rows.Count;
                // Only the first table is kept; any further result sets from the procedure are
                // dropped.
                result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
                result.ResultCode = (int)ResultCode.Successful;
                result.ResultMessage = "获取在办工单成功";
                return result;
            }
            catch (Exception ex)
            {
                result.ResultCode = (int)ResultCode.AppError;
                result.ResultMessage = "异常可能原因:\n" + ex.Message;
                return result;
            }
        }
    }
}
