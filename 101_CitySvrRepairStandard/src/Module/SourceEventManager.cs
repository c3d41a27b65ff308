/*
 * Reads and updates source events through stored procedures reached via the DatabaseHelper
 * singleton. The two list methods call a procedure without parameters, the condition search passes
 * four nullable strings, and ChangeEventState passes a source, an id and a target state. Every
 * method catches exceptions and reports AppError in the returned object. The list methods also
 * throw on an empty first table, so no rows reads as an error, not as EmptyQuery.
 */
using System;
using System.Linq;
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
    internal class SourceEventManager
    {
       /// <summary>
       /// Calls CIV_PROC_INVALID_EVENT through the helper overload that takes only a name and an
       /// error out-string, and returns the first table as JSON with its row count as Total.
       /// </summary>
       public static ResultDataTable FetchInvalidEventList()
       {
           ResultDataTable result = new ResultDataTable(); 
           try
           {
               string errStr;
               DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_INVALID_EVENT", out errStr);
               if (string.IsNullOrEmpty(errStr) == false)
               {
                   throw new Exception(errStr);
               }

               if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
               {
                   throw new Exception("没有查询到无效工单");
               }

               result.Total = ds.Tables[0].Rows.Count;
               result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
               result.ResultCode = (int)ResultCode.Successful;
               result.ResultMessage = "获取无效工单成功";
               return result;
           }
           catch (Exception ex)
           {
               result.ResultCode = (int)ResultCode.AppError;
               result.ResultMessage = "异常可能原因:\n" + ex.Message;
               return result;
           }
       }

       /// <summary>
       /// Same flow as FetchInvalidEventList, but with CIV_PROC_VALID_EVENT and its own messages.
       /// </summary>
       public static ResultDataTable FetchValidEventList()
       {
           ResultDataTable result = new ResultDataTable();
           try
           {
               string errStr;
               DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_VALID_EVENT", out errStr);
               if (string.IsNullOrEmpty(errStr) == false)
               {
                   throw new Exception(errStr);
               }

               if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
               {
                   throw new Exception("没有查询到未派工单");
               }

               result.Total = ds.Tables[0].Rows.Count;
               result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
               result.ResultCode = (int)ResultCode.Successful;
               result.ResultMessage = "获取未派工单成功";
               return result;
           }
           catch (Exception ex)
           {
               result.ResultCode = (int)ResultCode.AppError;
               result.ResultMessage = "异常可能原因:\n" + ex.Message;
               return result;
           }
       }

       //修改事件状态，三个参数：事件来源，事件id，将要改成的状态
       public static ResultWithoutData ChangeEventState(string source, int id, string state)
       {
           ResultWithoutData result = new ResultWithoutData();
           
           try
           {
               // Parameters are filled by position below: index 0 is Source (string, size 50), 1
               // is SID (int) and 2 is State (string, size 50).
               var parameters = new[]
               {
                   DatabaseHelper.Instance.Oper.GetStringDbParameter("Source",50),
                   DatabaseHelper.Instance.Oper.GetIntDbParameter("SID"),
                   DatabaseHelper.Instance.Oper.GetStringDbParameter("State", 50)
               };
               parameters[0].Value = source;
               // Unlike in FetchSourceEventByCondition, a null source or state is not swapped for
               // DBNull here.
               parameters[1].Value = id;
               parameters[2].Value = state;
               string errStr = "";
               // Any value the helper returns is not read; success depends only on errStr staying
               // empty.
               DatabaseHelper.Instance.ParameterExecuteNoQuery("CIV_PROC_CHANGE_EVENT", parameters.ToList(), CommandType.StoredProcedure, ref errStr);
               if (!string.IsNullOrEmpty(errStr))
               {
                   throw new Exception(errStr);
               }
               result.ResultCode = (int)ResultCode.Successful;
               result.ResultMessage = "修改事件状态成功";
           }
           catch (Exception ex)
           {
               result.ResultCode = (int)ResultCode.AppError;
               // Unlike the other methods, the failure message is the bare exception text, without
               // the 异常可能原因 prefix.
               result.ResultMessage = ex.Message;
           }
           return result;
       }

       public static ResultDataTable FetchSourceEventByCondition(string source, string start, string end, string tag)
       {
           ResultDataTable result = new ResultDataTable();
           try
           {
               string errStr;

               // source, start and end are sized 50 and tag 500. Each starts as DBNull, so a null
               // argument reaches the procedure as SQL NULL, while an empty string is still passed
               // as an empty string.
               var parameters = new[]
               {
                   DatabaseHelper.Instance.Oper.GetStringDbParameter("source",50),
                   DatabaseHelper.Instance.Oper.GetStringDbParameter("start",50),
                   DatabaseHelper.Instance.Oper.GetStringDbParameter("end",50),
                   DatabaseHelper.Instance.Oper.GetStringDbParameter("tag", 500)
               };
               foreach (var parameter in parameters)
               {
                   parameter.Value = DBNull.Value;
               }
               
               if (source != null) parameters[0].Value = source;
               if (start != null) parameters[1].Value = start;
               if (end != null) parameters[2].Value = end;
               if (tag != null) parameters[3].Value = tag;

               DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_SOURCE_EVENT", parameters, CommandType.StoredProcedure, out errStr);
               if (string.IsNullOrEmpty(errStr) == false)
               {
                   throw new Exception(errStr);
               }

               // Empty results are thrown and caught below, giving AppError with the
               // no-reported-events message.
               if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
               {
                   throw new Exception("没有查询到上报事件");
               }

               result.Total = ds.Tables[0].Rows.Count;
               result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
               result.ResultCode = (int)ResultCode.Successful;
               result.ResultMessage = "获取上报事件成功";
               return result;
           }
           catch (Exception ex)
           {
               result.ResultCode = (int)ResultCode.AppError;
               result.ResultMessage = "异常可能原因:\n" + ex.Message;
           }
           // Reached only after the catch, since the success path returns inside the try.
           return result;
       }
    }
}
