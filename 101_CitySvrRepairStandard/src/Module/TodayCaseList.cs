/*
 * Lists a user's cases for today by running the stored procedure CIV_PROC_TODAY_CASE_LIST with one
 * integer UserID parameter and returning its first result table as JSON.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer;
using MapgisCity_BRITENIX_Product;
using System.Data;
using Robot;
using CityServer.Lawer;

namespace CitySvr_Repair_Standard.Module
{
    class TodayCaseList
    {
        public static ResultDataTable FetchTodayCaseList(int userID)
        {
            ResultDataTable result = new ResultDataTable(); 
            try
            {
                
                string errStr;
                var param = DatabaseHelper.Instance.Oper.GetIntDbParameter("UserID");
                param.Value = userID;
                DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_TODAY_CASE_LIST", new System.Data.Common.DbParameter[] { param }, CommandType.StoredProcedure, out errStr);
                if (!string.IsNullOrEmpty(errStr))
                {
                    throw new Exception(errStr);
                }

                // No table or zero rows returns EmptyQuery with the no-today-cases message and
                // leaves Total unassigned; only helper errors and exceptions become AppError.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    result.ResultCode = (int)ResultCode.EmptyQuery;
                    result.ResultMessage = "没有查询到今日工单";
                    return result;
                }

                result.Total = ds.Tables[0].Rows.Count;
                // Only the first table is serialized, as one JSON string; Total matches its row
                // count, so 5 rows give Total 5.
                result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
                result.ResultCode = (int)ResultCode.Successful;
                result.ResultMessage = "获取今日工单成功";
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
