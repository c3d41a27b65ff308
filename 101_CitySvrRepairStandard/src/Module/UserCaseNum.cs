/*
 * Fetches the number of in-progress cases for all roles from CIV_PROC_DOING_CASE_NUM, called
 * without parameters, and returns the first table as one JSON string.
 */
using System;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using CitySvr_Repair_Standard.Util;
using CitySvr_Repair_Standard.Common;
using MapgisCity_BRITENIX_Product;
using System.Data;

using Peldavia.MapGISCitySvr.Lawer;

namespace CitySvr_Repair_Standard.Module
{
    internal class UserCaseNum
    {
       public static ResultDataTable GetAllUserCaseNum()
       {
           ResultDataTable result = new ResultDataTable(); 
           try
           {
               string errStr;
               DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_DOING_CASE_NUM", out errStr);
               if (string.IsNullOrEmpty(errStr) == false)
               {
                   throw new Exception(errStr);
               }

               // An empty result is thrown into the catch, so it surfaces as AppError with the
               // not-found message, not EmptyQuery.
               if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
               {
                   throw new Exception("没有查询到所有角色在办工单数量");
               }

               // Total is the number of rows in that table; for example, 4 rows returned by the
               // procedure give Total 4.
               result.Total = ds.Tables[0].Rows.Count;
               result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
               result.ResultCode = (int)ResultCode.Successful;
               result.ResultMessage = "获取所有角色在办工单数量成功";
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
