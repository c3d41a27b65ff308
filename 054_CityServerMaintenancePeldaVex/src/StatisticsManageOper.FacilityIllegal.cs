/*
 * Builds a per-location statistics table of drainage-facility violation events. A base SQL query
 * yields one row per event with 0/1 flags for violation category and processing status. Optional
 * filters are appended to that query, and it is then wrapped in a grouping query that sums the
 * flags per 位置. The summed rows become FacilityIllegalStatistic entities, with a grand-total row
 * appended. ReportTimeUpTo supplies the upper bound for the explicit date range.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        #region 统计
        /// <summary>
        /// 设施违法问题处理情况表
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="dateFrom">上报起始日期</param>
        /// <param name="dateTo">上报结束日期</param>
        /// <param name="patrolMan">上报人</param>
        /// <param name="eventInfo">影响设施、责任单位及联系电话</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>记录集</returns>
        public List<FacilityIllegalStatistic> GetFacilityIllegalList(string year, string dateFrom, string dateTo, string patrolMan, string eventInfo, out string statusCode, out string errMsg)
        {
            // "0000" is the success code and stays unless the query fails; errMsg is later
            // overwritten by the database call's out parameter.
            statusCode = "0000";
            errMsg = "";
            string SQL = "";
            List<FacilityIllegalStatistic> lstRet = new List<FacilityIllegalStatistic>();
            // Each event row gets at most one 违法 flag because the content lists are disjoint.
            // Content matching no list gets no 违法 flag but still counts in 处理中 or 已完成. The fixed
            // filters keep only the two event types and drop status 无效, rows flagged deleted (a
            // null flag counts as not deleted) and rows with empty or null 位置.
            SQL = @"select 事件编号,事件状态,位置,
                    case when 事件内容='雨污混接' or 事件内容='雨污错接' then 1 else 0 end 违法1,
                    case when 事件内容='向雨水系统排放污水'  then 1 else 0 end 违法2,
                    case when 事件内容 in ('私自接管','擅自挖掘设施','占压设施','汇水区域设置障碍','损坏设施','覆盖设施') then 1 else 0 end 违法3,
                    case when 事件内容 in ('排放剧毒物质','排放易燃易爆物质','排放有害气体') then 1 else 0 end 违法4,
                    case when 事件内容='排放易堵塞物' then 1 else 0 end 违法5,
                    case when 事件内容='未按许可排水' or 事件内容='未经许可排水' then 1 else 0 end 违法6,
                    case when 事件内容='其他' then 1 else 0 end 违法7,
                    case when 事件状态='处理中' then 1 else 0 end 处理中,
                    case when 事件状态='已处理' then 1 else 0 end 已完成,
                    case when 事件内容 in ('雨污混接' ,'雨污错接') and 事件状态 ='处理中' then 1 else 0 end 处理中1,
                    case when 事件内容 in ('雨污混接' ,'雨污错接') and 事件状态 ='已处理' then 1 else 0 end 已完成1,
                    case when 事件内容 ='向雨水系统排放污水' and 事件状态 ='处理中' then 1 else 0 end 处理中2,
                    case when 事件内容 ='向雨水系统排放污水' and 事件状态 ='已处理' then 1 else 0 end 已完成2,
                    case when 事件内容  in ('私自接管','擅自挖掘设施','占压设施','汇水区域设置障碍','损坏设施','覆盖设施') and 事件状态 ='处理中' then 1 else 0 end 处理中3,
                    case when 事件内容  in ('私自接管','擅自挖掘设施','占压设施','汇水区域设置障碍','损坏设施','覆盖设施') and 事件状态 ='已处理' then 1 else 0 end 已完成3,
                    case when 事件内容  in ('排放剧毒物质','排放易燃易爆物质','排放有害气体') and 事件状态 ='处理中' then 1 else 0 end 处理中4,
                    case when 事件内容  in ('排放剧毒物质','排放易燃易爆物质','排放有害气体') and 事件状态 ='已处理' then 1 else 0 end 已完成4,
                    case when 事件内容 ='排放易堵塞物' and 事件状态 ='处理中' then 1 else 0 end 处理中5,
                    case when 事件内容 ='排放易堵塞物' and 事件状态 ='已处理' then 1 else 0 end 已完成5,
                    case when 事件内容 in ('未按许可排水' ,'未经许可排水') and 事件状态 ='处理中' then 1 else 0 end 处理中6,
                    case when 事件内容 in ('未按许可排水' ,'未经许可排水') and 事件状态 ='已处理' then 1 else 0 end 已完成6,
                    case when 事件内容='其他' and 事件状态 ='处理中' then 1 else 0 end 处理中7,
                    case when 事件内容='其他' and 事件状态 ='已处理' then 1 else 0 end 已完成7
                    from 违法排水问题事件表 
                    where 1=1 and (事件类型='设施违法问题' or 事件类型='其他违法行为') and 事件状态!='无效' and  (是否删除 !=1 or 是否删除 is null) and (位置 is not null and 位置!='')";
            // The year filter and the explicit date range are ANDed, so when both are given the
            // result covers only their overlap.
            if (!string.IsNullOrWhiteSpace(year))
            {
                string date1 = year + "-01-01 00:00:00";
                string date2;
                // A year that cannot form a date makes Convert.ToDateTime throw rather than
                // setting an error code. For "2023" the bounds are "2023-01-01 00:00:00" inclusive
                // and "2024-01-01 00:00:00" exclusive.
                DateTime time = Convert.ToDateTime(year + "-01-01 00:00:00");
                time = time.AddYears(1);
                date2 = time.ToString("yyyy-MM-dd HH:mm:ss");
                SQL += string.Format(" and 上报时间 >= '{0}' and  上报时间< '{1}'", date1, date2);
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The range applies only when both ends are given; a single end is ignored. The
                // upper bound is inclusive, and a bare date such as "2023-06-30" covers that whole
                // day.
                SQL += string.Format(" and 上报时间 >= '{0}' and  上报时间{1}", dateFrom.Replace("'", "''"), ReportTimeUpTo(dateTo));
            }
            // The reporter filter is an exact name match, with quotes doubled for the SQL literal.
            if (!string.IsNullOrWhiteSpace(patrolMan))
            {
                SQL += string.Format("  and 上报人名称='{0}'", patrolMan.Replace("'", "''"));
            }
            // eventInfo is trimmed and matched as a substring of either the affected facility or
            // the responsible-unit column.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                SQL += string.Format("  and (影响设施 like '%{0}%' or 责任单位及联系电话 like '%{0}%')", eventInfo.Trim().Replace("'", "''"));
            }
            // The filtered query becomes the derived table T, and summing its 0/1 flags per 位置
            // turns them into counts.
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(string.Format(@" select 位置,SUM(违法1)违法1,SUM(违法2)违法2,SUM(违法3)违法3,SUM(违法4)违法4,
                              SUM(违法5)违法5,SUM(违法6)违法6,SUM(违法7)违法7,SUM(处理中)处理中,SUM(已完成)已完成 ,
                              SUM(处理中1)处理中1,SUM(已完成1)已完成1 ,SUM(处理中2)处理中2,SUM(已完成2)已完成2 ,SUM(处理中3)处理中3,SUM(已完成3)已完成3 ,
                              SUM(处理中4)处理中4,SUM(已完成4)已完成4 ,SUM(处理中5)处理中5,SUM(已完成5)已完成5 ,SUM(处理中6)处理中6,SUM(已完成6)已完成6 ,
                              SUM(处理中7)处理中7,SUM(已完成7)已完成7 
                              from ({0})T   group by 位置", SQL), out errMsg);
            // On a null table or any reported error, the method returns the still-empty list with
            // code 1008 and a fixed message instead of the database text.
            if (dt1 == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return lstRet;
            }
            FacilityIllegalStatistic count = new FacilityIllegalStatistic();
            // With no matching rows, the list stays empty and no total row is added, while
            // statusCode remains "0000".
            if (dt1.Rows.Count > 0)
            {
                foreach (DataRow dr in dt1.Rows)
                {
                    FacilityIllegalStatistic entity = new FacilityIllegalStatistic();
                    entity.位置 = DBTool.ToString(dr["位置"]);
                    entity.违法1 = DBTool.ToInt(dr["违法1"]);
                    entity.违法2 = DBTool.ToInt(dr["违法2"]);
                    entity.违法3 = DBTool.ToInt(dr["违法3"]);
                    entity.违法4 = DBTool.ToInt(dr["违法4"]);
                    entity.违法5 = DBTool.ToInt(dr["违法5"]);
                    entity.违法6 = DBTool.ToInt(dr["违法6"]);
                    entity.违法7 = DBTool.ToInt(dr["违法7"]);
                    entity.处理中 = DBTool.ToInt(dr["处理中"]);
                    entity.已完成 = DBTool.ToInt(dr["已完成"]);
                    entity.处理中1 = DBTool.ToInt(dr["处理中1"]);
                    entity.已完成1 = DBTool.ToInt(dr["已完成1"]);
                    entity.处理中2 = DBTool.ToInt(dr["处理中2"]);
                    entity.已完成2 = DBTool.ToInt(dr["已完成2"]);
                    entity.处理中3 = DBTool.ToInt(dr["处理中3"]);
                    entity.已完成3 = DBTool.ToInt(dr["已完成3"]);
                    entity.处理中4 = DBTool.ToInt(dr["处理中4"]);
                    entity.已完成4 = DBTool.ToInt(dr["已完成4"]);
                    entity.处理中5 = DBTool.ToInt(dr["处理中5"]);
                    entity.已完成5 = DBTool.ToInt(dr["已完成5"]);
                    entity.处理中6 = DBTool.ToInt(dr["处理中6"]);
                    entity.已完成6 = DBTool.ToInt(dr["已完成6"]);
                    entity.处理中7 = DBTool.ToInt(dr["处理中7"]);
                    entity.已完成7 = DBTool.ToInt(dr["已完成7"]);
                    // 小计 adds only the seven category counts, so it can differ from 处理中 + 已完成.
                    // Example: two 雨污混接 events, one 处理中 and one 已处理, plus one 其他 event that is
                    // 已处理. That gives 违法1=2, 违法7=1, 小计=3, 处理中=1, 已完成=2.
                    entity.小计 = entity.违法1 + entity.违法2 + entity.违法3 + entity.违法4 + entity.违法5 + entity.违法6 + entity.违法7;
                    // The total entity accumulates every per-location value, including 小计, so its
                    // columns are column sums over all locations.
                    count.违法1 += entity.违法1;
                    count.违法2 += entity.违法2;
                    count.违法3 += entity.违法3;
                    count.违法4 += entity.违法4;
                    count.违法5 += entity.违法5;
                    count.违法6 += entity.违法6;
                    count.违法7 += entity.违法7;
                    count.处理中 += entity.处理中;
                    count.已完成 += entity.已完成;
                    count.处理中1 += entity.处理中1;
                    count.已完成1 += entity.已完成1;
                    count.处理中2 += entity.处理中2;
                    count.已完成2 += entity.已完成2;
                    count.处理中3 += entity.处理中3;
                    count.已完成3 += entity.已完成3;
                    count.处理中4 += entity.处理中4;
                    count.已完成4 += entity.已完成4;
                    count.处理中5 += entity.处理中5;
                    count.已完成5 += entity.已完成5;
                    count.处理中6 += entity.处理中6;
                    count.已完成6 += entity.已完成6;
                    count.处理中7 += entity.处理中7;
                    count.已完成7 += entity.已完成7;
                    count.小计 += entity.小计;
                    lstRet.Add(entity);
                }
                // The total row is labelled 合计 and added after all location rows, so it is always
                // the last element when present.
                count.位置 = "合计";
                lstRet.Add(count);
            }
            return lstRet;
        }

        /// <summary>
        /// The inclusive upper bound on 上报时间 for dateTo; a bare date such as "2023-06-30" covers that whole day.
        /// </summary>
        private static string ReportTimeUpTo(string dateTo)
        {
            DateTime endDay;
            // Only input without a colon that parses as a date gets whole-day treatment. Any time
            // part parsed from such input is discarded by .Date.
            if (!dateTo.Contains(":") && DateTime.TryParse(dateTo, out endDay))
            {
                // For "2023-06-30", this gives "< '2023-07-01 00:00:00'", which includes every
                // time on the 30th.
                return string.Format("< '{0}'", endDay.Date.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // Input containing a time, or input that does not parse, is compared literally and
            // inclusively, with quotes doubled.
            return string.Format("<= '{0}'", dateTo.Replace("'", "''"));
        }
        #endregion
    }
}
