/*
 * Lists a user's finished cases through the stored procedure CIV_PROC_DONE_CASE, passing the
 * integer UserID and returning the first result table as one JSON string inside a ResultDataTable.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer;
using MapgisCity_BRITENIX_Product;
using System.Data;
using Robot;
using CityServer.Lawer;
namespace CitySvr_Repair_Standard.Module
{
    class DoneCaseList
    {
        public static ResultDataTable FetchDoneCaseList(int userID)
        {
            ResultDataTable result = new ResultDataTable();
            try
            {
                
                string errStr;
                var param = DatabaseHelper.Instance.Oper.GetIntDbParameter("UserID");
                param.Value = userID;
                DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_DONE_CASE", new System.Data.Common.DbParameter[] { param }, CommandType.StoredProcedure, out errStr);
                if (!string.IsNullOrEmpty(errStr))
                {
                    throw new Exception(errStr);
                }

                // A missing or empty first table returns early with EmptyQuery and the
                // no-done-cases message, so callers can tell an empty list from a database
                // failure, which becomes AppError.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    result.ResultCode = (int)ResultCode.EmptyQuery;
                    result.ResultMessage = "没有查询到已办工单";
                    return result;
                }

                // Total is the row count of the same table that is serialized; for example, 12
                // rows give Total 12 and one DataList entry.
                result.Total = ds.Tables[0].Rows.Count;
                result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
                result.ResultCode = (int)ResultCode.Successful;
                result.ResultMessage = "获取已办工单成功";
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
