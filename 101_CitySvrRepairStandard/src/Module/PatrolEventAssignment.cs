/*
 * Serves patrol event assignment. GetPatrolEvents counts the unhandled rows of CIV_GD_PATROLEVENT,
 * checks the sort arguments and then fetches one page of them. ChangePatrolEventStateById rewrites
 * one row's EventState. Both build SQL text directly, doubling single quotes in string inputs, and
 * report through result objects rather than exceptions.
 */
#region 命名空间

using System;
using System.Data;
using System.Reflection;
using System.ServiceModel.Web;
using CitySvr_Repair_Standard.Common;
using CitySvr_Repair_Standard.Entity;
using CitySvr_Repair_Standard.Util;
using MapgisCity_BRITENIX_Product;

#endregion

using Peldavia.MapGISCitySvr.Lawer;
using Robot;
using CityServer.Lawer;


namespace CitySvr_Repair_Standard.Module
{
    class PatrolEventAssignment
    {
        /// <summary>
        /// The count runs before any sort check, so a query with no matches returns EmptyQuery even
        /// when the sort arguments are invalid. Otherwise a bad field or direction becomes AppError
        /// via the catch.
        /// </summary>
        public static ResultDataTable GetPatrolEvents(string start, string end, int pageSize,
            int pageIndex, string sortFields, string direction)
        {
            ResultDataTable result = new ResultDataTable();
            try
            {

                // Shared FROM/WHERE tail reused for the count and the page query, so both apply
                // the same filter: EventState of 未处理 or NULL, plus a REPORTTIME range only when
                // both start and end are non-empty.
                string FindPatrolEvents = " FROM CIV_GD_PATROLEVENT where (EventState = '未处理' or EventState is null)";
                if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end))
                {
                    FindPatrolEvents += " AND REPORTTIME BETWEEN '" + start.Replace("'", "''") + "' AND '" + end.Replace("'", "''") + "'";
                }
                result.Total = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("SELECT COUNT(*)" + FindPatrolEvents));
                if (result.Total == 0)
                {
                    result.ResultCode = (int)ResultCode.EmptyQuery;
                    result.ResultMessage = "没有查询到巡线上报事件";
                    return result;
                }
                result.CurrentPage = pageIndex;
                if (!string.IsNullOrEmpty(sortFields))
                {
                    // The 1=0 condition returns no rows but carries the table's columns. That
                    // gives a schema to check each trimmed, comma-separated sort field against;
                    // for example, "REPORTTIME, ID" needs both columns to exist.
                    DataTable columns = DatabaseHelper.Instance.ExecuteDataTable("SELECT * FROM CIV_GD_PATROLEVENT where 1=0");
                    foreach (string field in sortFields.Split(','))
                    {
                        if (columns == null || !columns.Columns.Contains(field.Trim()))
                        {
                            throw new Exception("排序字段无效");
                        }
                    }
                }
                // An empty direction is allowed; otherwise only ASC or DESC is accepted, in any
                // letter case, with surrounding spaces ignored.
                if (!string.IsNullOrEmpty(direction)
                    && !string.Equals(direction.Trim(), "ASC", StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(direction.Trim(), "DESC", StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("排序方向无效");
                }
                FindPatrolEvents = "SELECT *" + FindPatrolEvents;
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(PageHelper.Paging(
                    FindPatrolEvents, pageIndex, pageSize, sortFields, direction));
                result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
                result.ResultCode = (int)ResultCode.Successful;
                result.ResultMessage = "获取巡线事件成功";

                return result;
            }
            catch (Exception ex)
            {
                result.ResultCode = (int)ResultCode.AppError;
                result.ResultMessage = "异常可能原因:\n" + ex.Message;
                return result;
            }
        }

        public static ResultWithoutData ChangePatrolEventStateById(string id, string state)
        {
            ResultWithoutData result = new ResultWithoutData();
            long eventId;
            if (!long.TryParse(id, out eventId))
            {
                result.ResultCode = -200;
                result.ResultMessage = "修改失败，可能原因:\n事件ID无效";
                return result;
            }
            // The id was parsed as a long, so only its digits enter the SQL; a null state is
            // stored as an empty string.
            string ChangePatrolEventStateById = "update CIV_GD_PATROLEVENT set EventState ='"
                                                      +(state ?? "").Replace("'", "''")+ "' where ID =" + eventId;
            string errMsg="";
            // Success needs at least one affected row, so an ID that matches nothing also gives
            // -200. This method has no try/catch, so a helper exception reaches the caller.
            if (DatabaseHelper.Instance.ExecuteNonQuery(ChangePatrolEventStateById, ref errMsg) > 0)
            {
                result.ResultCode = (int) ResultCode.Successful;
                result.ResultMessage = "修改成功";
            }
            else
            {
                result.ResultCode = -200;
                result.ResultMessage = "修改失败，可能原因:\n" + errMsg;
            }
            return result;
        }
    }
}
