/*
 * Reads the workflow history of one case number as a single JSON table, listing each step's node
 * name, handler name, accept and finish times, opinion and hand-over direction in ID0 order.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer;
using MapgisCity_BRITENIX_Product;
using Robot;
using CityServer.Lawer;
namespace CitySvr_Repair_Standard.Module
{
    class CaseProcedure
    {
        public static ResultDataTable FetchCaseProcedure(string caseNo)
        {
            ResultDataTable result = new ResultDataTable();
            try
            {
                // Single quotes in the case number are doubled so the value stays inside the
                // literal, and null becomes an empty string; the inner joins drop any log row
                // whose node or user has no match.
                string sql = "SELECT N.节点名称 AS 步骤名称,U.名称 AS 承办人,L.承办时间,L.办结时间 AS 办完时间,L.承办意见,L.移交方向 " +
                             "FROM (SELECT ID0,流程ID,活动ID,承办人ID,承办时间,办结时间,承办意见,移交方向 FROM LANDFLOWGLOB WHERE 案件编号='"+(caseNo ?? "").Replace("'", "''")+"') L" +
                             ",FLOWNODE N,FLOW_USERS U " +
                             "WHERE L.流程ID=N.流程ID AND L.活动ID=N.活动ID AND L.承办人ID=u.用户ID ORDER BY L.ID0";
                string errStr;
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errStr);
                if (!string.IsNullOrEmpty(errStr))
                {
                    throw new Exception(errStr);
                }
                result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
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
