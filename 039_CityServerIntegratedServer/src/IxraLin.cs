/*
 * Serves summary figures over water usage, billing, meter reads and business records, and keeps
 * the 工程项目信息表 record table up to date, all through static methods that return a ProductResults
 * object. The four reporting methods share one pattern. They fill in missing dates, then build SQL
 * against year-suffixed tables joined with union all when a range spans years. They run it through
 * DataBaseHelper.ExecuteDataTable and copy each row into a JObject. The three InvestInfo methods
 * read, delete and upsert project rows. Failures in the query and row-copy steps come back as a
 * negative statusCode with the error text, and success is always "0000".
 */
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// Holds no fields, so every call builds its own SQL and result object and the methods can run
    /// in any order, sharing nothing but the database.
    /// </summary>
    public static class IxraLin
    {
        #region 2018-02-03 供水可视化

        /// <summary>
        /// Returns one row per WaterNature with the volume for the month of date, the volume for
        /// the month before, and the total of the whole current-year table. A blank date means
        /// today, and date must start with a four-digit year because the table name is cut from its
        /// first four characters.
        /// </summary>
        public static object GetWaterSaleData(string date)
        {
            ProductResults<JObject> result = new ProductResults<JObject>();
            string tableName = "", lastTableName = "", sql = "", errMsg = "";
            if (string.IsNullOrEmpty(date))
            {
                date = DateTime.Now.ToString("yyyy-MM-dd");
            }
            tableName = "WaterUseInfo" + date.Substring(0, 4);
            // The previous month's table takes the year of date minus one month. For a January
            // date in year N, tableName is WaterUseInfoN, lastTableName is WaterUseInfo(N-1), and
            // the ReadDate filters become N01 and (N-1)12 in yyyyMM form.
            lastTableName = "WaterUseInfo" + Convert.ToDateTime(date).AddMonths(-1).Year;

            // The first subquery drives the result, so only natures with readings in the chosen
            // month appear, and the left joins leave lastVolume or currentYearVolume null where
            // the other sets lack that nature. currentYearVolume has no ReadDate filter and covers
            // every row in the current-year table.
            sql = string.Format(@"select t.WaterNature,t.currentVolume,t1.lastVolume,t2.currentYearVolume from(
	                            SELECT t1.WaterNature,sum(t.WaterVolume) 'currentVolume'
	                            FROM {0} t,WaterUserInfo t1 where t.UserID = t1.UserID 
	                            and t.ReadDate = '{1}'
	                            group by t1.WaterNature
                            )t left join(
	                            SELECT t1.WaterNature,sum(t.WaterVolume) 'lastVolume'
	                            FROM {2} t,WaterUserInfo t1 where t.UserID = t1.UserID 
	                            and t.ReadDate = '{3}'
	                            group by t1.WaterNature
                            )t1 on t.WaterNature = t1.WaterNature
                            left join(
	                            SELECT t1.WaterNature,sum(t.WaterVolume) 'currentYearVolume'
	                            FROM {4} t,WaterUserInfo t1 where t.UserID = t1.UserID 
	                            group by t1.WaterNature
                            )t2 on t.WaterNature = t2.WaterNature", tableName, Convert.ToDateTime(date).ToString("yyyyMM"), lastTableName, Convert.ToDateTime(date).AddMonths(-1).ToString("yyyyMM"), tableName);
            // ExecuteDataTable reports failure through errMsg; a non-empty message returns -1001
            // before any rows are read.
            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = errMsg;
                return result;
            }
            try
            {
                // A null joined value is DBNull, whose ToString gives an empty string, so a
                // missing previous-month total is sent as "" rather than 0. Every number is sent
                // as a string.
                foreach (DataRow dr in dt.Rows)
                {
                    JObject jo = new JObject();
                    jo["WaterNature"] = dr["WaterNature"].ToString();
                    jo["currentVolume"] = dr["currentVolume"].ToString();
                    jo["lastVolume"] = dr["lastVolume"].ToString();
                    jo["currentYearVolume"] = dr["currentYearVolume"].ToString();
                    result.data.Add(jo);
                }
                result.success = true;
                result.statusCode = "0000";
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Compares the billed amount, SUM(ShouldCharge), with the part of it where IsCharge = 1
        /// over a date range, grouped by month, WaterNature or areaName according to type. Blank
        /// dates default to one month ago through today.
        /// </summary>
        public static object GetWaterRateData(string type, string startDate, string endDate)
        {
            ProductResults<JObject> result = new ProductResults<JObject>();

            if (string.IsNullOrEmpty(startDate))
            {
                startDate = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            // Quotes are doubled because both dates are spliced into the SQL text as literals.
            // This runs after the defaults, so the default dates pass through unchanged.
            startDate = startDate.Replace("'", "''");
            endDate = endDate.Replace("'", "''");

            List<string> sqlList = new List<string>();
            // Builds one select per calendar year from the start year through the end year
            // inclusive; a range from year N to N+1 gives two selects joined by union all. If the
            // start year is after the end year, the list stays empty. Parsing happens here,
            // outside the try block, so an unparseable date raises an exception instead of
            // returning -1001.
            for (DateTime time = Convert.ToDateTime(startDate); time.Year <= Convert.ToDateTime(endDate).Year; time = time.AddYears(1))
            {
                sqlList.Add(" select * from WaterUseInfo" + time.Year);
            }

            string sql = "", errMsg = "";
            string allTableName = "";
            allTableName = string.Join(" union all ", sqlList.ToArray());
            // readDate gets '01' appended, so a yyyyMM value becomes the first day of its month. A
            // start date on the 15th therefore leaves out its own month, while an end date on the
            // 15th includes its month.
            if (type == "month")
            {
                sql = @"select t.ReadDate,t.ShouldCharge,t1.actualCharge 
                            from(
	                            SELECT ReadDate,SUM(ShouldCharge) ShouldCharge
	                            FROM (" + allTableName + @")t
                                where convert(datetime,readDate+'01') >= '" + startDate + @"' 
                                and convert(datetime,readDate+'01') <= '" + endDate + @"'
	                            group by ReadDate
                            )t
                            left join (
	                            SELECT ReadDate,SUM(ShouldCharge) actualCharge
	                            FROM (" + allTableName + @")t
	                            where IsCharge = 1
                                and convert(datetime,readDate+'01') >= '" + startDate + @"' 
                                and convert(datetime,readDate+'01') <= '" + endDate + @"'
	                            group by ReadDate
                            )t1 on t.ReadDate = t1.ReadDate
                            order by t.ReadDate";
            }
            else if (type == "waterNature")
            {
                // Same shape grouped by WaterNature. The join on UserID means usage rows without a
                // matching WaterUserInfo row are left out of both totals.
                sql = @"select t.WaterNature,t.ShouldCharge,t1.actualCharge 
                        from(
                            SELECT t1.WaterNature,SUM(ShouldCharge) ShouldCharge
	                        FROM (" + allTableName + @") t,WaterUserInfo t1
	                        where t.UserID = t1.UserID
	                        and convert(datetime,t.readDate+'01') >= '" + startDate + @"'
	                        and convert(datetime,t.readDate+'01') <= '" + endDate + @"'
	                        group by t1.WaterNature
                        )t
                        left join (
	                        SELECT WaterNature,SUM(ShouldCharge) actualCharge
	                        FROM (" + allTableName + @")t,WaterUserInfo t1
	                        where t.UserID = t1.UserID
	                        and IsCharge = 1
	                        and convert(datetime,t.readDate+'01') >= '" + startDate + @"'
	                        and convert(datetime,t.readDate+'01') <= '" + endDate + @"'
	                        group by WaterNature
                        )t1 on t.WaterNature = t1.WaterNature
                        order by t.WaterNature";
            }
            else if (type == "area")
            {
                // Same again per areaName; the right-hand subquery keeps only IsCharge = 1 rows,
                // so an area with nothing charged gets a null actualCharge.
                sql = @"select t.areaName,t.ShouldCharge,t1.actualCharge from(
                            SELECT t1.areaName,SUM(ShouldCharge) ShouldCharge
	                        FROM (" + allTableName + @")t,WaterUserInfo t1
	                        where t.UserID = t1.UserID
	                        and convert(datetime,t.readDate+'01') >= '" + startDate + @"'
	                        and convert(datetime,t.readDate+'01') <= '" + endDate + @"'
	                        group by t1.areaName
                        )t
                        left join (
	                        SELECT areaName,SUM(ShouldCharge) actualCharge
	                        FROM (" + allTableName + @")t,WaterUserInfo t1
	                        where t.UserID = t1.UserID
	                        and IsCharge = 1
	                        and convert(datetime,t.readDate+'01') >= '" + startDate + @"'
	                        and convert(datetime,t.readDate+'01') <= '" + endDate + @"'
	                        group by areaName
                        )t1 on t.areaName = t1.areaName
                        order by t.areaName";
            }
            // If type matched no branch, sql is still empty when it reaches ExecuteDataTable.
            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = errMsg;
                return result;
            }
            try
            {
                // The label key follows type because only the chosen grouping column exists in the
                // result; reading one of the others would throw and end in the catch with -1001.
                foreach (DataRow dr in dt.Rows)
                {
                    JObject jo = new JObject();
                    if (type == "month")
                    {
                        jo["readDate"] = dr["ReadDate"].ToString();
                    }
                    else if (type == "waterNature")
                    {
                        jo["waterNature"] = dr["WaterNature"].ToString();
                    }
                    else if (type == "area")
                    {
                        jo["areaName"] = dr["areaName"].ToString();
                    }
                    jo["shouldCharge"] = dr["ShouldCharge"].ToString();
                    jo["actualCharge"] = dr["actualCharge"].ToString();
                    result.data.Add(jo);
                }
                result.success = true;
                result.statusCode = "0000";
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Sums WaterVolume over the range by month, WaterNature or areaName, with the same date
        /// defaults, per-year union and month-start filter as GetWaterRateData.
        /// </summary>
        public static object GetWaterVolumeData(string type, string startDate, string endDate)
        {
            ProductResults<JObject> result = new ProductResults<JObject>();

            if (string.IsNullOrEmpty(startDate))
            {
                startDate = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            startDate = startDate.Replace("'", "''");
            endDate = endDate.Replace("'", "''");

            List<string> sqlList = new List<string>();
            for (DateTime time = Convert.ToDateTime(startDate); time.Year <= Convert.ToDateTime(endDate).Year; time = time.AddYears(1))
            {
                sqlList.Add(" select * from WaterUseInfo" + time.Year);
            }

            string sql = "", errMsg = "";
            string allTableName = "";
            allTableName = string.Join(" union all ", sqlList.ToArray());
            if (type == "month")
            {
                // The month branch has no order by, so rows come in whatever order the database
                // returns; the other two branches sort by their key.
                sql = @"SELECT t.ReadDate,SUM(WaterVolume) WaterVolume
                         FROM (" + allTableName + @") t,WaterUserInfo t1
                         where t.UserID = t1.UserID
                         and convert(datetime,t.readDate+'01') >= '" + startDate + @"' 
                         and convert(datetime,t.readDate+'01') <= '" + endDate + @"'
                         group by t.ReadDate";
            }
            else if (type == "waterNature")
            {
                sql = @"SELECT t1.WaterNature,SUM(WaterVolume) WaterVolume
                         FROM (" + allTableName + @") t,WaterUserInfo t1
                         where t.UserID = t1.UserID
                         and convert(datetime,t.readDate+'01') >= '" + startDate + @"' 
                         and convert(datetime,t.readDate+'01') <= '" + endDate + @"'
                         group by t1.WaterNature
                         order by t1.WaterNature";
            }
            else if (type == "area")
            {
                sql = @"SELECT t1.areaName,SUM(WaterVolume) WaterVolume
                         FROM (" + allTableName + @") t,WaterUserInfo t1
                         where t.UserID = t1.UserID
                         and convert(datetime,t.readDate+'01') >= '" + startDate + @"' 
                         and convert(datetime,t.readDate+'01') <= '" + endDate + @"'
                         group by t1.areaName
                         order by t1.areaName";
            }
            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = errMsg;
                return result;
            }
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    JObject jo = new JObject();
                    if (type == "month")
                    {
                        jo["readDate"] = dr["ReadDate"].ToString();
                    }
                    else if (type == "waterNature")
                    {
                        jo["waterNature"] = dr["WaterNature"].ToString();
                    }
                    else if (type == "area")
                    {
                        jo["areaName"] = dr["areaName"].ToString();
                    }
                    // WaterVolume is a SUM over grouped rows, so it is never DBNull here unless
                    // every volume in the group is null.
                    jo["waterVolume"] = dr["WaterVolume"].ToString();
                    result.data.Add(jo);
                }
                result.success = true;
                result.statusCode = "0000";
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Counts meter-read records per month or per area, split into read and unread. A record
        /// counts as read when shichaoshu &gt; 0, so each month or area yields up to two rows, told
        /// apart by the label in the type column.
        /// </summary>
        public static object GetWaterReadData(string type, string startDate, string endDate)
        {
            ProductResults<JObject> result = new ProductResults<JObject>();

            if (string.IsNullOrEmpty(startDate))
            {
                startDate = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            startDate = startDate.Replace("'", "''");
            endDate = endDate.Replace("'", "''");

            List<string> sqlList = new List<string>();
            for (DateTime time = Convert.ToDateTime(startDate); time.Year <= Convert.ToDateTime(endDate).Year; time = time.AddYears(1))
            {
                // Reads come from the per-year WaterMeterRead tables rather than WaterUseInfo,
                // using the same year range as the other methods.
                sqlList.Add(" select * from WaterMeterRead" + time.Year);
            }

            string sql = "", errMsg = "";
            string allTableName = "";
            allTableName = string.Join(" union all ", sqlList.ToArray());

            if (type == "month")
            {
                // Here readDate gets '-01' appended, so this table's readDate is taken as a
                // yyyy-MM string. count(isRead) counts every row because IsRead is always 0 or 1.
                // A month with 3 read and 2 unread records yields two rows, with readCount 3 and
                // 2.
                sql = @"select readDate,count(isRead) readCount,case when IsRead = 1 then '已抄' else '未抄' end type from(
	                        select *,case when shichaoshu > 0 then 1 else 0 end IsRead from (" + allTableName + @")t
                            where convert(datetime,readDate+'-01') >= '" + startDate + @"' 
                            and convert(datetime,readDate+'-01') <= '" + endDate + @"'
                        )t group by readDate,IsRead
                        order by readDate";
            }
            else if (type == "area")
            {
                // The area branch joins WaterUserInfo on userID, so read records without a
                // matching user are dropped from both counts.
                sql = @"select t.AreaName,count(isRead) readCount,case when IsRead = 1 then '已抄' else '未抄' end type from(
	                        select t1.AreaName,case when shichaoshu > 0 then 1 else 0 end IsRead 
	                        from (" + allTableName + @") t,WaterUserInfo t1 
                            where t.userID = t1.UserID 
                            and convert(datetime,t.readDate + '-01') >= '" + startDate + @"' 
                            and convert(datetime,t.readDate + '-01') <= '" + endDate + @"'
                        )t group by AreaName,IsRead
                        order by AreaName";
            }
            // Only month and area are handled; any other type, including waterNature, leaves sql
            // empty.
            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = errMsg;
                return result;
            }
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    JObject jo = new JObject();
                    if (type == "month")
                    {
                        jo["readDate"] = dr["ReadDate"].ToString();
                    }
                    else if (type == "area")
                    {
                        // dr["areaName"] finds the AreaName column because DataRow column lookup
                        // ignores case when no other column differs only in case.
                        jo["areaName"] = dr["areaName"].ToString();
                    }
                    jo["readCount"] = dr["readCount"].ToString();
                    jo["type"] = dr["type"].ToString();
                    result.data.Add(jo);
                }
                result.success = true;
                result.statusCode = "0000";
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Counts WaterMeterBusiness records per creation month, total against completed,
        /// optionally split by area. createTime is start-inclusive and end-exclusive, so the
        /// default end date of today, at midnight, covers records up to but not including today.
        /// </summary>
        public static object GetWaterBusinessData(string type, string startDate, string endDate)
        {
            ProductResults<JObject> result = new ProductResults<JObject>();

            if (string.IsNullOrEmpty(startDate))
            {
                startDate = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            startDate = startDate.Replace("'", "''");
            endDate = endDate.Replace("'", "''");

            string sql = "", errMsg = "";
            if (type == "month")
            {
                // CONVERT(varchar(7), x, 120) cuts a datetime to its yyyy-MM prefix, which serves
                // as the month key. Totals skip businessType 'Cancel'. Completed counts take
                // records whose endTime falls in the same month as createTime, so a record created
                // in one month and finished in the next adds to the total only.
                sql = @"select t.date,t.number totalCount,t1.number completedCount from(
	                        select CONVERT(varchar(7),createTime,120) date,COUNT(0)number
	                        from WaterMeterBusiness 
	                        where createTime >= '" + startDate + @"'  
	                        and createTime < '" + endDate + @"' 
	                        and businessType <> 'Cancel'
	                        group by CONVERT(varchar(7),createTime,120) 
                        )t left join(
	                        select CONVERT(varchar(7),createTime,120) date,COUNT(0)number
	                        from WaterMeterBusiness 
	                         where createTime >= '" + startDate + @"'  
	                        and createTime < '" + endDate + @"'  
	                        and endTime is not null
                            and CONVERT(varchar(7),createTime,120) = CONVERT(varchar(7),endTime,120)
	                        group by CONVERT(varchar(7),createTime,120)
                        )t1 on t.date = t1.date
                        order by t.date";
            }
            else if (type == "area")
            {
                // The area version keys both sides on AreaName and month, and isnull turns a
                // missing completed count into 0. In the month branch a month with no completions
                // keeps a null completedCount, which is sent as "".
                sql = @"select t.AreaName,t.date,isnull(t.number,0) totalCount,isnull(t1.number,0) completedCount from(
	                        select t1.AreaName,CONVERT(varchar(7),createTime,120) date,COUNT(0)number 
	                        from WaterMeterBusiness t,WaterUserInfo t1
	                        where createTime >= '" + startDate + @"'  
	                        and createTime < '" + endDate + @"'   
	                        and t.UserID = t1.UserID
	                        and businessType <> 'Cancel'
	                        group by t1.AreaName,CONVERT(varchar(7),createTime,120)  
                        )t left join(
	                        select t1.AreaName,CONVERT(varchar(7),createTime,120) date,COUNT(0)number 
	                        from WaterMeterBusiness t,WaterUserInfo t1
	                        where createTime >= '" + startDate + @"'  
	                        and createTime < '" + endDate + @"'   
	                        and t.UserID = t1.UserID
	                        and endTime is not null
                            and CONVERT(varchar(7),createTime,120) = CONVERT(varchar(7),endTime,120)
	                        group by t1.AreaName,CONVERT(varchar(7),createTime,120)  
                        )t1 on t.date = t1.date and t.AreaName = t1.AreaName
                        order by t1.AreaName,CONVERT(varchar(7),t.date,120) ";
            }
            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = errMsg;
                return result;
            }
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    JObject jo = new JObject();
                    // date is read for both types because both queries return it; areaName is
                    // added only for the area branch.
                    jo["date"] = dr["date"].ToString();
                    if (type == "area")
                    {
                        jo["areaName"] = dr["areaName"].ToString();
                    }
                    jo["totalCount"] = dr["totalCount"].ToString();
                    jo["completedCount"] = dr["completedCount"].ToString();
                    result.data.Add(jo);
                }
                result.success = true;
                result.statusCode = "0000";
                return result;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = ex.Message;
                return result;
            }
        }

        public class InvestInfo
        {
            public string 工程编码;
            public string 工程名称;
            public string 施工员;
            public string 项目负责部门;
            public string 工程责任人;
            public string 工程类型;
            public string 工程状态;
            public string 工程级别;
            public string 管理组织;
            public string 建设单位;
            public string 工程地址;
            public string 坐标;
            public string 开工时间;
            public string 成本;
            public string 验收时间;
            public string 竣工资料;
            public int ID = 0;
        }
        /// <summary>
        /// 工程投资信息修改
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static object UpdateInvestInfo(Stream stream)
        {
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                string errMsg = "";
                string sql = "";
                string configFilePath = "";
                // The body is read as a form-encoded string in the system default encoding, and
                // the record itself is JSON in the params field. A missing params field or
                // malformed JSON throws and is reported as -1001.
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    NameValueCollection nvc = HttpUtility.ParseQueryString(sr.ReadToEnd());
                    var tempinfo = JsonConvert.DeserializeObject<InvestInfo>(nvc["params"]);
                    // Unlike the other methods, this one opens its own connection on
                    // ConnectionStringManager.WorkflowConnectionString and passes values as
                    // parameters. The using blocks close the command and connection even when
                    // ExecuteNonQuery throws.
                    using (SqlConnection sqlconn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        sqlconn.Open();
                        using (SqlCommand cmd = sqlconn.CreateCommand())
                        {
                            // MERGE is keyed on ID: a matching ID updates all sixteen data
                            // columns, and any other ID inserts a new row with ID left out of the
                            // insert list. The default ID of 0 matches only a row whose ID is 0.
                            cmd.CommandText = @"merge into 工程项目信息表 local
                                                using (select @p0 工程编码,@p1 工程名称,@p2 施工员,@p3 项目负责部门,@p4 工程责任人,@p5 工程类型,@p6 工程状态,@p7 工程级别,@p8 管理组织,@p9 建设单位,@p10 工程地址
                                                ,@p11 坐标,@p12 开工时间,@p13 成本,@p14 验收时间,@p15 竣工资料,@p16 ID) remote
                                                on local.ID = remote.ID
                                                when matched then update set
                                                    工程编码 = remote.工程编码,
                                                    工程名称 = remote.工程名称,
                                                    施工员 = remote.施工员,
                                                    项目负责部门 = remote.项目负责部门,
                                                    工程责任人 = remote.工程责任人,
                                                    工程类型 = remote.工程类型,
                                                    工程状态 = remote.工程状态,
                                                    工程级别 = remote.工程级别,
                                                    管理组织 = remote.管理组织,
                                                    建设单位 = remote.建设单位,
                                                    工程地址 = remote.工程地址,
                                                    坐标 = remote.坐标,
                                                    开工时间 = remote.开工时间,
                                                    成本 = remote.成本,
                                                    验收时间 = remote.验收时间,
                                                    竣工资料 = remote.竣工资料
                                                when not matched then insert(工程编码,工程名称,施工员,项目负责部门,工程责任人,工程类型,工程状态,工程级别,管理组织,建设单位,工程地址,坐标,开工时间,成本,验收时间,竣工资料)
                                                values(remote.工程编码,remote.工程名称,remote.施工员,remote.项目负责部门,remote.工程责任人,remote.工程类型,remote.工程状态,remote.工程级别,remote.管理组织,remote.建设单位,remote.工程地址,remote.坐标,remote.开工时间,remote.成本,remote.验收时间,remote.竣工资料);";
                            // Index i becomes @p{i}, so this array must list the fields in the
                            // same order as the select in the MERGE source, with ID last as @p16.
                            object[] values = { tempinfo.工程编码, tempinfo.工程名称, tempinfo.施工员, tempinfo.项目负责部门, tempinfo.工程责任人, tempinfo.工程类型,
                                tempinfo.工程状态, tempinfo.工程级别, tempinfo.管理组织, tempinfo.建设单位, tempinfo.工程地址, tempinfo.坐标, tempinfo.开工时间, tempinfo.成本, tempinfo.验收时间, tempinfo.竣工资料, tempinfo.ID };
                            for (int i = 0; i < values.Length; i++)
                            {
                                // Null fields are sent as empty strings, so a field the JSON omits
                                // overwrites an existing value with "" rather than keeping it.
                                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? "");
                            }
                           var yeah= cmd.ExecuteNonQuery();

                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = ex.Message;
                return result;
            }
            // Reached only when no exception was thrown; the number of affected rows is not
            // checked.
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        /// <summary>
        /// 工程投资信息删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static object DeleteInvestInfo(int id)
        {
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                string sql = "";
                string errMsg = "";
                // id is an int, so formatting it into the SQL can only insert digits and an
                // optional minus sign.
                sql = string.Format("delete from 工程项目信息表 where ID={0}", id);
                int num = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                // Helper-reported errors use -1002 and exceptions use -1001, so the two sources
                // differ by code. Deleting an ID that does not exist still reports success.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = errMsg;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        /// <summary>
        /// 工程投资信息查询
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static object GetInvestInfo(string startTime, string endTime)
        {
            ProductResults<JObject> result = new ProductResults<JObject>();
            try
            {
                string sql = "";
                string errMsg = "";
                string queryTime = "";
                // The date filter applies only when both bounds are non-blank; with either one
                // missing, every row is returned. Both bounds are inclusive and are compared
                // against 开工时间 as written.
                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    queryTime = " and 开工时间>='" + startTime.Replace("'", "''") + "' and 开工时间<='" + endTime.Replace("'", "''") + "'";
                }
                // where 1=1 lets the optional clause start with and whether or not it is present.
                sql = "select * from 工程项目信息表 where 1=1 " + queryTime;
                var table = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                    return result;
                }
                // ID goes through DBTool.ToInt while every other column is sent as a string, with
                // DBNull becoming "".
                foreach (DataRow dr in table.Rows)
                {
                    JObject obj = new JObject();
                    obj["ID"] = CityServer.Lawer.DBTool.ToInt(dr["ID"]);
                    obj["工程编码"] = dr["工程编码"].ToString();
                    obj["工程名称"] = dr["工程名称"].ToString();
                    obj["施工员"] = dr["施工员"].ToString();
                    obj["项目负责部门"] = dr["项目负责部门"].ToString();
                    obj["工程责任人"] = dr["工程责任人"].ToString();
                    obj["工程类型"] = dr["工程类型"].ToString();
                    obj["工程状态"] = dr["工程状态"].ToString();
                    obj["工程级别"] = dr["工程级别"].ToString();
                    obj["管理组织"] = dr["管理组织"].ToString();
                    obj["建设单位"] = dr["建设单位"].ToString();
                    obj["工程地址"] = dr["工程地址"].ToString();
                    obj["坐标"] = dr["坐标"].ToString();
                    obj["开工时间"] = dr["开工时间"].ToString();
                    obj["成本"] = dr["成本"].ToString();
                    obj["验收时间"] = dr["验收时间"].ToString();
                    obj["竣工资料"] = dr["竣工资料"].ToString();
                    result.data.Add(obj);
                }
                result.success = true;
                result.statusCode = "0000";
                return result;

            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = ex.Message;
                return result;
            }
        }

        #endregion
    }
}
