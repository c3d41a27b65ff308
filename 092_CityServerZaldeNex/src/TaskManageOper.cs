/*
 * Builds SQL Server statistics queries by string formatting, runs each through
 * DataBaseHelper.ExecuteDataTable and maps the rows onto small DTOs. Every method sets statusCode
 * to 0000 first. If the table comes back null or errMsg is non-empty, it sets statusCode to 1001,
 * swaps in a fixed message and returns an empty list. Station groups are picked in every query
 * except the monthly one by the same filters: type 2, a name matching both LIKE patterns and not
 * the excluded name. User ids are linked to groups through FLOW_USER_ROLE. Quotes in every user
 * value are doubled before it is spliced into the SQL.
 */
using System;
using System.Data;
using CityServer.Lawer;
using System.Collections.Generic;
using System.Data.SqlClient;
namespace CityServer.ZaldeNex
{
    public class CaseManageOper
    {
        public List<OnlineManStaticInfo> GetOnlineManStaticInfo(string station,out string statusCode, out string errMsg)
        {
            statusCode = "0000";         
            errMsg = "";
            List<OnlineManStaticInfo> onlieManlist = new List<OnlineManStaticInfo>();
            // Joins each patrol user to every group it holds a role in, so a user in two matching
            // groups is counted once for each.
            string sql = @"
                        select t.USERID ,t.STATE,g.名称 from PATROLMAN t join FLOW_USER_ROLE r on t.USERID=r.用户ID
                        join FLOW_GROUPS g on g.机构ID =r.机构ID
                        where g.类型=2 and g.名称 like '站点[_]%' and g.名称 like '站点[_]%公司'and g.名称 != '站点_总部'
                       ";
            // The station filter is appended inside the inner query, before the grouping wrapper
            // is applied around it.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and g.名称='{0}'", station.Replace("'", "''"));
            }
            // Counts users per group name and STATE, ordered by name and then STATE descending,
            // giving one row per name and state pair.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select 名称,STATE,count(USERID)数量 from ({0})T group by 名称,STATE order by 名称,STATE desc", sql), out errMsg);
            // The error text from ExecuteDataTable is replaced here, so the database message never
            // reaches the caller.
            if (null == dt || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "查询在线人员统计失败!";
                return onlieManlist;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    OnlineManStaticInfo info = new OnlineManStaticInfo();
                    info.Name = DBTool.ToString(dr["名称"]);
                    info.State = DBTool.ToString(dr["STATE"]);
                    info.Num = DBTool.ToInt(dr["数量"]);
                    onlieManlist.Add(info);
                }
            }
            return onlieManlist;
        }
        /// <summary>
        /// Sums each station's mileage over an optional date range, returning one entry per station
        /// group even when it has no mileage rows.
        /// </summary>
        public List<RanageStaticInfo> GetRangeStaticInfo(string dateFrom,string dateTo,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<RanageStaticInfo> rangelist = new List<RanageStaticInfo>();
            string sql = @" select 用户编号,有效里程 FROM PATROLSTATISTICS where 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The lower bound is exclusive and the upper bound inclusive, so a row dated
                // exactly dateFrom is left out.
                sql += string.Format(" and 在线日期 >'{0}' and 在线日期<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select T.名称,T1.有效里程和 from  
                            (select 名称 from FLOW_GROUPS where 类型=2 and 名称 like '站点[_]%' and 名称 like '站点[_]%公司'and 名称 != '站点_总部')T 
                            left join
                            (select 名称,sum(cast(有效里程 as bigint))有效里程和 from ({0}) t join FLOW_USER_ROLE r on t.用户编号=r.用户ID
                            join FLOW_GROUPS g on g.机构ID =r.机构ID
                            where g.类型=2 and g.名称 like '站点[_]%' and g.名称 like '站点[_]%公司'and g.名称 != '站点_总部'
                            group by 名称
                            )T1 on T.名称 =T1.名称", sql), out errMsg);
            if (null == dt || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "查询有效里程统计失败!";
                return rangelist;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    RanageStaticInfo info = new RanageStaticInfo();
                    info.Name = DBTool.ToString(dr["名称"]);
                    // The sum is divided by 1000 twice and rounded to two places. For example,
                    // 12,345,678 becomes 12345.678, then 12.345678, and is reported as 12.35.
                    double km = DBTool.ToDouble(dr["有效里程和"]) / 1000.0;
                    info.Num = Math.Round(km / 1000.0, 2);
                    rangelist.Add(info);
                }
            }
            return rangelist;
        }
        /// <summary>
        /// Reports each station's ratio of ArriveSum to TotalSum, as a percentage, over tasks still
        /// marked IsExist=1.
        /// </summary>
        public List<RanageStaticInfo> GetArriveStaticInfo(string station,string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<RanageStaticInfo> rangelist = new List<RanageStaticInfo>();
            string sql = " select * from CIV_PATROL_TASK where IsExist=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The dates are applied crosswise, StartTime <= dateTo and EndTime >= dateFrom, so
                // any task whose span overlaps the range is included, not just tasks that lie
                // fully inside it.
                sql += string.Format(" and StartTime<='{0}' and EndTime>='{1}'", dateTo.Replace("'", "''"),dateFrom.Replace("'", "''"));
            }
            // A user matches a task when UserNames contains the user's 名称 wrapped in commas, so
            // the first and last names only match if the list itself starts and ends with a comma.
            // A task naming two users of one station adds its sums twice to that station.
            string sql2 = string.Format(@"select t1.站点,sum(t.ArriveSum)ArriveSum,sum(t.TotalSum)TotalSum from ({0})t
                            join
                             (
                             select u.名称,g.名称 站点 from FLOW_USERS u join FLOW_USER_ROLE r on u.用户ID=r.用户ID
                             join FLOW_GROUPS g on g.机构ID =r.机构ID
                             where g.类型=2 and g.名称 like '站点[_]%' and g.名称 like '站点[_]%公司' and g.名称 != '站点_总部'
                           )t1 on t.UserNames like '%,'+t1.名称+',%' group by t1.站点", sql);
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station filter wraps the already grouped query, so all stations are still
                // aggregated before one is picked out.
                sql2 = string.Format("select * from ({0})M where 1=1 and 站点='{1}'", sql2,station.Replace("'", "''"));
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql2, out errMsg);
            if (null == dt || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "查询到位率统计计失败!";
                return rangelist;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    RanageStaticInfo info = new RanageStaticInfo();
                    info.Name =DBTool.ToString( dr["站点"]);
                    // For example, ArriveSum 45 and TotalSum 60 give 45/60*100 = 75, stored as
                    // 75.00.
                    info.Num = Math.Round(Convert.ToDouble(dr["ArriveSum"]) / Convert.ToDouble( dr["TotalSum"])*100, 2);
                    rangelist.Add(info);
                }
            }
            return rangelist;
        }
        /// <summary>
        /// Returns effective mileage per calendar month for an optional year and station, with an
        /// entry for every month.
        /// </summary>
        public List<RanageStaticInfo> GetStationRangeStaticInfo(string station,string year, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<RanageStaticInfo> rangelist = new List<RanageStaticInfo>();
            // This fixed twelve-row month list is the left side of the final join, so months with
            // no mileage still appear.
            string sql = @"select '1月' as 月份 union all select '2月' as 月份 union all select '3月' as 月份 union all select '4月' as 月份
                            union all select '5月' as 月份 union all select '6月' as 月份 union all select '7月' as 月份 union all select '8月' as 月份
                            union all select '9月' as 月份 union all select '10月' as 月份 union all select '11月' as 月份 union all select '12月' as 月份";
            // A row with a null online date matches no WHEN and falls into the ELSE label, which
            // has no partner in the month list and so drops out of the final join.
            string sql3 = @"select 用户编号,在线日期,有效里程,case datepart(month,在线日期) 
                            when 1 then '1月'
                            when 2 then '2月'
                            when 3 then '3月'
                            when 4 then '4月'
                            when 5 then '5月'
                            when 6 then '6月'
                            when 7 then '7月'
                            when 8 then '8月'
                            when 9 then '9月'
                            when 10 then '10月'
                            when 11 then '11月'
                            when 12 then '12月'
                            else '其他' END 月份
                            from PATROLSTATISTICS
                            where 1=1";
            if (!string.IsNullOrWhiteSpace(year))
            {
                // Year is compared with datepart(year, ...), so it must be a value SQL Server can
                // convert to an integer.
                sql3 += string.Format(" and datepart(year, 在线日期) = '{0}'", year.ToString().Replace("'", "''"));
            }                 
            // Only type 2 is required here, without the name patterns used by the other queries,
            // so any type 2 group contributes when no station is given.
            string sql2 = string.Format(@"select 月份,sum(cast(有效里程 as bigint))有效里程和 from
                        ({0}) t1 join FLOW_USER_ROLE r on t1.用户编号=r.用户ID
                        join FLOW_GROUPS g on g.机构ID =r.机构ID
                        where g.类型=2",sql3);
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql2 += string.Format(" and g.名称 ='{0}'", station.Replace("'", "''"));
            }
            sql2 += "  group by 月份";
            // Left joining the grouped sums onto the month list yields exactly twelve rows in 1月
            // to 12月 label order as written. A month without data has a null sum.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select T.月份,T1.有效里程和 from ({0})T left join ({1})T1 on T.月份=T1.月份", sql, sql2), out errMsg);
            if (null == dt || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "查询有效里程统计失败!";
                return rangelist;
            }
            // A successful query always returns twelve rows, so this check passes whenever the
            // query succeeds.
            if (dt.Rows.Count > 1)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    RanageStaticInfo info = new RanageStaticInfo();
                    info.Name = DBTool.ToString(dr["月份"]);
                    // Uses the same two divisions by 1000 and two-place rounding as
                    // GetRangeStaticInfo.
                    double km = DBTool.ToDouble(dr["有效里程和"]) / 1000.0;
                    info.Num = Math.Round(km / 1000.0, 2);
                    rangelist.Add(info);
                }
            }
            return rangelist;
        }
    }

    /// <summary>
    /// Holds one group-name and STATE pair with the number of users counted for it.
    /// </summary>
    public class OnlineManStaticInfo
    {
        public string Name { get; set; }
        public string State { get;set;}
        public int Num { get; set; }
    }
    /// <summary>
    /// Shared by the mileage and arrival queries, where Num is either a scaled mileage or a
    /// percentage, depending on the method that fills it.
    /// </summary>
    public class RanageStaticInfo
    {
        /// <summary>
        /// Starting with an empty Name and a zero Num means a row that sets neither still
        /// serializes without nulls.
        /// </summary>
        public RanageStaticInfo()
        {
            this.Name = "";
            this.Num = 0;
        }
        public string Name { get; set; }
        public double Num { get; set; }
    }
 }
