/*
 * Answers report, configuration and record-keeping requests through static methods that each
 * assemble SQL text, run it via DataBaseHelper and shape the rows into a return object. Most fill
 * a ProductResults<T> whose success, statusCode and errMsg carry the outcome, with a distinct
 * negative code per failing step; the video-link methods return JSON text instead. Date-range
 * reports build empty month or day buckets, union the per-year WaterUseInfo tables the range
 * touches, then write totals into matching buckets. Many record methods create their table on
 * first use, and the asset-summary methods cache GIS statistics as JSON in 资产汇总表 for
 * GetCollectData to read back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using CityServer.DataTypes;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using System.ServiceModel;
using Newtonsoft.Json;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using CityServer.Lawer.GISServerK9.supportClasses.Analysis;
using CityServer.Lawer.HiKConfigAPI;

namespace CityServer.IntegratedServer
{
    #region 应用程序类
    /// <summary>
    /// 应用程序类
    /// </summary>
    public static class Product
    {
        #region 二次供水19号文

        #region GetWaterUserCountByNature
        /// <summary>
        /// 获取二次供水户数按用水性质
        /// </summary>
        /// <returns></returns>
        public static object GetWaterUserCountByNature()
        {
            // Collects one NatureItem per grouped row. With no matching meters the list stays
            // empty and the call still reports success.
            ProductResults<NatureItem> result = new ProductResults<NatureItem>();

            string sql = "";
            string error = "";
            // Counts meters per 用水性质 text through an inner join. A meter whose WATERNATUREID
            // matches no WaterNatureType row is not counted, and two type IDs sharing one text
            // merge into a single group.
            sql = "select count(0) count,t2.用水性质 from WaterMeterInfo t1, WaterNatureType t2 where t1.WATERNATUREID = t2.ID group by t2.用水性质";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            // A non-empty error string from the helper is the failure signal, and the method
            // returns -1001 before reading any row.
            if (!string.IsNullOrEmpty(error))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = error;
                return result;
            }
            // Row conversion runs inside the try, so a value that Convert.ToInt32 cannot handle is
            // reported as -1002 with the exception message instead of escaping to the caller.
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    result.data.Add(new NatureItem()
                    {
                        nature = dr["用水性质"].ToString(),
                        count = Convert.ToInt32(dr["count"])
                    });
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region GetWaterUserCountByUserType
        /// <summary>
        /// 获取二次供水户数按用户类型
        /// </summary>
        /// <returns></returns>
        public static object GetWaterUserCountByUserType()
        {
            // Same result shape as the nature count, but nature here holds the raw ishb value as
            // text rather than a 用水性质 name.
            ProductResults<NatureItem> result = new ProductResults<NatureItem>();

            string sql = "";
            string error = "";
            // Groups directly on ishb without joining any lookup table; rows with a NULL ishb are
            // filtered out, so they produce no item.
            sql = "select count(0) count,ishb from WaterMeterInfo where ishb is not NULL group by ishb";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = error;
                return result;
            }
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The NatureItem type is reused here, so consumers must read nature as an ishb
                    // value for this method.
                    result.data.Add(new NatureItem()
                    {
                        nature = dr["ishb"].ToString(),
                        count = Convert.ToInt32(dr["count"])
                    });
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region GetSalesVolumeHistory
        /// <summary>
        /// 获取供水销售量历史变化
        /// </summary>
        /// <returns></returns>
        public static object GetSalesVolumeHistory(string startTime, string endTime)
        {
            // Returns one SalesVolumeItem per calendar month in the range. volume holds the summed
            // volume of reads with IsCharge 1, and volume1 the sum of reads with any other flag
            // except -1.
            ProductResults<SalesVolumeItem> result = new ProductResults<SalesVolumeItem>();
            string sql = "";
            string error = "";

            // Parsing happens before any try block, so an unparsable startTime or endTime throws
            // out of the method. An empty endTime means the range runs up to the current time.
            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            // A reversed range is rejected with -1001 before any bucket or query is built. When it
            // passes, the loop below creates a zero-valued bucket per month, starting at the first
            // day of start's month and continuing while that day is not after end, so the last
            // partial month is included.
            if (end < start)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return result;
            }

            //初始化返回结果
            for (DateTime i = new DateTime(start.Year, start.Month, 1); i <= end; i = i.AddMonths(1))
            {
                //行初始化，默认计算依据数据库列的类型都初始化为默认0
                result.data.Add(new SalesVolumeItem()
                {
                    date = i.ToString("yyyy-MM"),
                    volume = 0,
                    volume1 = 0
                });
            }

            // Usage rows are split across one table per year, named WaterUseInfo followed by the
            // year, so one SELECT per year from start's year to end's year is joined with union
            // all. Example: start 2023-11-15 and end 2024-02-10 produce parts for WaterUseInfo2023
            // and WaterUseInfo2024, each still filtered by the full start–end window, and buckets
            // 2023-11, 2023-12, 2024-01 and 2024-02.
            DateTime year = start;
            for (; year.Year <= end.Year; year = year.AddYears(1))
            {
                // Only parts after the first get the union all prefix, which keeps the
                // concatenation one valid statement.
                if (!string.IsNullOrEmpty(sql))
                    sql += " union all ";
                // Style 120 yields yyyy-mm-dd hh:mi:ss, and a varchar(7) target keeps just
                // yyyy-mm, the same text as the bucket dates. Grouping by that month and IsCharge
                // gives at most one row per month and flag.
                sql += string.Format(@"select sum(WATERVOLUME) sales,convert(varchar(7),READDATE,120)date,IsCharge
                          FROM WaterUseInfo{0} 
                          where READDATE >= '{1}' 
                          and READDATE <= '{2}' 
                          and ISCHARGE != -1
                          group by convert(varchar(7),READDATE,120),IsCharge", year.Year, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // The whole union runs as one statement, so any failing part, such as a yearly table
            // that does not exist, fails the call with -1002.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error))
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = error;
                return result;
            }
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Charged rows (IsCharge text "1") fill volume and every other flag fills
                    // volume1. Each row's month lies inside start..end, so it has a bucket; should
                    // Find return null, the assignment throws and the catch reports -1003.
                    if (dr["IsCharge"].ToString() == "1")
                    {
                        result.data.Find(re => re.date == dr["date"].ToString()).volume = Convert.ToDouble(dr["sales"]);
                    }
                    else
                    {
                        result.data.Find(re => re.date == dr["date"].ToString()).volume1 = Convert.ToDouble(dr["sales"]);
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region GetWaterChargeType
        /// <summary>
        /// 获取水费缴费方式列表
        /// </summary>
        /// <returns></returns>
        public static object GetWaterChargeType()
        {
            // Returns the list on success but the error text itself on failure, so a caller tells
            // the two apart by the runtime type, not by a flag.
            List<string> result = new List<string>();
            // distinct gives each 缴费方式 value once. No ORDER BY is given, so the list order follows
            // the database.
            string sql = "select distinct 缴费方式 from [WaterChargeModeType]";
            string error = "";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }
            try
            {
                foreach (DataRow dr in dt.Rows)
                    result.Add(Convert.ToString(dr["缴费方式"]));
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return error;
            }

            return result;
        }
        #endregion

        #region GetWaterChargeHistory
        /// <summary>
        /// 获取水费收缴历史变化
        /// </summary>
        /// <returns></returns>
        public static object GetWaterChargeHistory(string type, string startTime, string endTime)
        {
            // type picks the output shape. Empty or "month" fills one item per month with date
            // set, "用水类型" adds one item per water nature with nature set, and any other value
            // returns success with an empty list.
            ProductResults<WaterChargeItem> result = new ProductResults<WaterChargeItem>();
            string sql = "";
            string error = "";
            // Both dates are parsed before any validation or try, so unparsable input throws to
            // the caller; an empty endTime stands for now.
            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            if (end < start)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return result;
            }
            // The month branch pre-fills zero buckets from start's month through end, so months
            // without any usage still appear with zero charges.
            if (string.IsNullOrEmpty(type) || type == "month")
            {
                #region 获取按月
                //初始化返回结果
                for (DateTime i = new DateTime(start.Year, start.Month, 1); i <= end; i = i.AddMonths(1))
                {
                    //行初始化，默认计算依据数据库列的类型都初始化为默认0
                    result.data.Add(new WaterChargeItem()
                    {
                        date = i.ToString("yyyy-MM"),
                        shouldCharge = 0,
                        actualCharge = 0
                    });
                }

                // One SELECT per calendar year covered, each against that year's WaterUseInfo
                // table with the full time window. This query does not filter ISCHARGE, so every
                // read in range adds to both sums.
                DateTime year = start;
                for (; year.Year <= end.Year; year = year.AddYears(1))
                {
                    if (!string.IsNullOrEmpty(sql))
                        sql += " union all ";
                    sql += string.Format(@"select sum(SHOULDCHARGE) shouldCharge,sum(ACTUALCHARGE) actualCharge,convert(varchar(7),READDATE,120)date 
                              FROM WaterUseInfo{0} 
                              where READDATE >= '{1}' 
                              and READDATE <= '{2}' 
                              group by convert(varchar(7),READDATE,120)", year.Year, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                // A failing union, for example one that names a yearly table that does not exist,
                // is reported as -1002.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Locates the bucket by its yyyy-MM text and writes both sums rounded to
                        // two decimals, so 1234.5678 becomes 1234.57. The query is limited to the
                        // range, so each row's month has a bucket.
                        WaterChargeItem item = result.data.Find(re => re.date == dr["date"].ToString());
                        item.shouldCharge = Math.Round(Convert.ToDouble(dr["shouldCharge"]), 2);
                        item.actualCharge = Math.Round(Convert.ToDouble(dr["actualCharge"]), 2);
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = ex.Message;
                    return result;
                }
                #endregion
            }
            else if (type == "用水类型")
            {
                #region 按用水类型
                // In this branch the yearly parts return raw rows, not sums, so the union can be
                // joined to meters by USERID before grouping. Rows with ISCHARGE -1 are left out
                // here.
                DateTime year = start;
                for (; year.Year <= end.Year; year = year.AddYears(1))
                {
                    if (!string.IsNullOrEmpty(sql))
                        sql += " union all ";
                    sql += string.Format("select ShouldCharge,ActualCharge,USERID from WaterUseInfo{0} where readdate >= '{1}' and readdate <= '{2}' and ISCHARGE != -1", year.Year, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                // Inner joins through WaterMeterInfo to WaterNatureType drop reads whose user has
                // no meter, or whose meter has no nature row, from every total. Natures with no
                // reads yield no item.
                DataTable dt2 = DataBaseHelper.ExecuteDataTable(@"select 
	                                                                    sum(SHOULDCHARGE) shouldCharge,sum(ACTUALCHARGE) actualCharge,t3.用水性质 
                                                                    FROM (" + sql + @") t1,WaterMeterInfo t2,WaterNatureType t3 
                                                                    where t1.userID = t2.userID
                                                                    and t2.WaterNatureID = t3.ID
                                                                    group by t3.用水性质", out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1004";
                    result.errMsg = error;
                    return result;
                }
                try
                {
                    // Items in this branch leave date unset and carry the nature text with both
                    // sums rounded to two places. Codes -1004 and -1005 mark this branch's
                    // failures.
                    foreach (DataRow dr in dt2.Rows)
                    {
                        result.data.Add(new WaterChargeItem()
                        {
                            nature = dr["用水性质"].ToString(),
                            shouldCharge = Math.Round(Convert.ToDouble(dr["shouldCharge"]), 2),
                            actualCharge = Math.Round(Convert.ToDouble(dr["actualCharge"]), 2)
                        });
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.statusCode = "-1005";
                    result.errMsg = ex.Message;
                    return result;
                }
                #endregion
            }
            // Reached by both branches and by any unrecognized type, which leaves data empty.
            result.success = true;
            return result;
        }
        #endregion

        #region GetSalesAnalysisData
        /// <summary>
        /// 获取供水销售分析统计
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static object GetSalesAnalysisData(string type, string startTime, string endTime)
        {
            // Returns sales volume per region (分中心) or per water nature (用水类型). The union of
            // yearly usage rows is built first and then wrapped by the query of the chosen branch.
            ProductResults<SalesVolumeItem> result = new ProductResults<SalesVolumeItem>();
            string sql = "";
            string error = "";

            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
            if (end < start)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return result;
            }


            // Each yearly part returns raw usage rows (date, volume, station, user) with ISCHARGE
            // -1 excluded, so the outer queries can join them to meters.
            DateTime year = start;
            for (; year.Year <= end.Year; year = year.AddYears(1))
            {
                if (!string.IsNullOrEmpty(sql))
                    sql += " union all ";
                sql += string.Format("select readdate,watervolume,stationName,USERID from WaterUseInfo{0} where readdate >= '{1}' and readdate <= '{2}' and ISCHARGE != -1", year.Year, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // The region query left-joins usage to meters and region types, then right-joins a
            // distinct list of region names so every name appears. isnull turns a region without
            // usage into 0, and rows come out ordered by regionTypeID.
            if (type == "分中心")
            {
                //根据分中心统计,WaterMeterInfo表中regionID对应WaterRegionType表中ID
                DataTable dt = DataBaseHelper.ExecuteDataTable(@"select isnull(sum(WATERVOLUME),0) sales,t5.regionName,t5.regiontypeid from
                                                            (" + sql + @")t1
                                                            left join WaterMeterInfo t2
                                                            on t1.userid = t2.userid
                                                            left join WaterRegionType t3
                                                            on t2.regionID = t3.ID
                                                            right join(select distinct regionName, regiontypeid from WaterRegionType)t5
                                                            on t3.regionName = t5.regionName
                                                            group by t5.regionName,t5.regiontypeid order by t5.regionTypeID", out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }
                try
                {
                    // stationName holds the region name and volume the summed volume rounded to
                    // two decimals; nature is left unset in this branch.
                    foreach (DataRow dr in dt.Rows)
                    {
                        result.data.Add(new SalesVolumeItem()
                        {
                            stationName = dr["regionName"].ToString(),
                            volume = Math.Round(Convert.ToDouble(dr["sales"]), 2)
                        });
                    }

                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = ex.Message;
                    return result;
                }
            }
            else if (type == "用水类型")
            {
                //根据用水性质统计, WaterMeterInfo表中WaterNatureID对应WaterNatureType表中ID
                DataTable dt = DataBaseHelper.ExecuteDataTable(@"select sum(WATERVOLUME) sales,t2.用水性质 
                                                                  from (" + sql + @") t1, WaterNatureType t2, WaterMeterInfo t3
                                                                  where t1.USERID = t3.USERID and t3.WaterNatureID = t2.ID
                                                                  group by t2.用水性质", out error);
                // The nature query uses inner joins and no isnull, so only natures with at least
                // one matching usage row appear. A query failure here is -1004 and a conversion
                // failure -1005.
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1004";
                    result.errMsg = error;
                    return result;
                }
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        result.data.Add(new SalesVolumeItem()
                        {
                            nature = dr["用水性质"].ToString(),
                            volume = Math.Round(Convert.ToDouble(dr["sales"]), 2)
                        });
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.statusCode = "-1005";
                    result.errMsg = ex.Message;
                    return result;
                }
            }
            // Any type other than the two names ends here with success and no items.
            result.success = true;
            return result;
        }
        #endregion

        #region 获取供水销售分析统计根据类型
        /// <summary>
        /// 获取供水销售分析统计根据类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public static object GetSalesAnalysisDataByType(string type, string startTime, string endTime)
        {
            // Returns monthly sales per value of a chosen column, splitting charged reads (volume)
            // from uncharged reads (volume1). type is a dotted column reference such as
            // "B.regionID", and its last segment names the column read from each row.
            ProductResults<SalesVolumeItem> result = new ProductResults<SalesVolumeItem>();
            string sql = "";
            string error = "";
            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

            if (end < start)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return result;
            }
            // An empty type is rejected before any query, since every later step builds SQL from
            // it.
            if (string.IsNullOrEmpty(type))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "类型不能为空!";
                return result;
            }
            DateTime year = start;
            for (; year.Year <= end.Year; year = year.AddYears(1))
            {
                if (!string.IsNullOrEmpty(sql))
                    sql += " union all ";

                string field = "";
                // Any type containing an uppercase B takes the meter-column path: the segment
                // after the first dot is added to derived table B, so "B.regionID" gives select
                // distinct UserID,[regionID] from WaterMeterInfo. Without B, table B carries only
                // UserID and the grouped column must come from the usage table aliased A.
                if (type.Contains("B"))
                {
                    // Split('.')[1] needs at least one dot in type. This line sits outside any
                    // try, so a B type without a dot throws to the caller.
                    field = "select distinct UserID," + SqlName(type.Split('.')[1]) + " from WaterMeterInfo";
                }
                else
                {
                    field = "select distinct UserID from WaterMeterInfo";
                }
                // SqlName brackets each dotted segment, so "B.regionID" becomes [B].[regionID],
                // which is both selected and grouped along with the month text and IsCharge. Each
                // row is then one column value, one month and one charge flag from that year's
                // table.
                sql += string.Format(@"select sum(A.watervolume) as ssl, convert(varchar(7),A.READDATE,120)date,{0},A.IsCharge
                            from WaterUseInfo{1} A join ({2}) B on A.UserID = B.UserID  
                            where A.readdate >= '{3}'
                            and A.readdate <= '{4}' 
                            and A.ISCHARGE != -1
                            group by convert(varchar(7),A.READDATE,120),{5},A.IsCharge", SqlName(type), year.Year, field, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"), SqlName(type), SqlName(type));
            }
            // Wraps the union and orders by the bracketed last segment, then by month, so all
            // months of one column value are contiguous. For "B.regionID" the tail is order by
            // [regionID],[date].
            sql = "select * from (" + sql + ") T order by " + SqlName(type.Substring(type.LastIndexOf('.') + 1)) + ",[date]";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error))
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = error;
                return result;
            }
            try
            {
                // Starts from a new list. Items are built only by walking the sorted rows, with no
                // pre-filled month buckets, so months without usage are absent.
                result.data = new List<SalesVolumeItem>();
                // The bare column name returned by the outer query, e.g. regionID, used to read
                // each row's type value by name. A type without a dot makes the index [1] throw,
                // which is reported as -1003.
                string typeItem = type.Split('.')[1];
                string date = "";
                foreach (DataRow dr in dt.Rows)
                {
                    // A row whose month differs from the previous row's opens a new item, and a
                    // repeated month fills the other field of the last item. Example: rows (1,
                    // 2024-01, IsCharge 0, 5) then (1, 2024-01, IsCharge 1, 9) produce one item
                    // with volume1 5 and volume 9.
                    if (date != dr["date"].ToString())
                    {
                        if (dr["IsCharge"].ToString() == "0")
                        {
                            result.data.Add(new SalesVolumeItem()
                            {
                                type = dr[typeItem].ToString(),
                                volume = 0,
                                volume1 = Convert.ToDouble(dr["ssl"]),
                                date = dr["date"].ToString()
                            });
                        }
                        else
                        {
                            result.data.Add(new SalesVolumeItem()
                            {
                                type = dr[typeItem].ToString(),
                                volume = Convert.ToDouble(dr["ssl"]),
                                volume1 = 0,
                                date = dr["date"].ToString()
                            });
                        }
                    }
                    else
                    {
                        // lastIndex is valid here because a repeated date can only follow a row
                        // that already added an item.
                        int lastIndex = result.data.Count - 1;
                        if (dr["IsCharge"].ToString() == "0")
                        {
                            result.data[lastIndex].volume1 = Convert.ToDouble(dr["ssl"]);
                        }
                        else
                        {
                            result.data[lastIndex].volume = Convert.ToDouble(dr["ssl"]);
                        }
                    }
                    // date starts empty, so the very first row always opens an item; afterwards it
                    // holds the previous row's month.
                    date = dr["date"].ToString();
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region 获取水费收缴按分中心统计
        /// <summary>
        /// 获取水费收缴按分中心统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public static object GetWaterChargeByStation(string startTime, string endTime)
        {
            // Returns should-charge and actual-charge totals per region name, covering every
            // region even when it had no reads.
            ProductResults<WaterChargeItem> result = new ProductResults<WaterChargeItem>();
            string sql = "";
            string error = "";
            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

            if (end < start)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return result;
            }

            DateTime year = start;
            for (; year.Year <= end.Year; year = year.AddYears(1))
            {
                if (!string.IsNullOrEmpty(sql))
                    sql += " union all ";
                // Yearly parts return raw charge rows with the user ID; ISCHARGE -1 rows are
                // excluded before the region join.
                sql += string.Format("select SHOULDCHARGE,ACTUALCHARGE,userID from WaterUseInfo{0} where readdate >= '{1}' and readdate <= '{2}' and ISCHARGE != -1", year.Year, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // Left joins attach each read to its meter and region type, then a right join to
            // distinct region names keeps every region, and isnull makes an empty region 0 for
            // both sums. Output is ordered by regionTypeID, which also sets the order of the
            // items.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select isnull(sum(SHOULDCHARGE),0) shouldCharge,isnull(sum(ACTUALCHARGE),0) actualCharge,t5.regionName,t5.regiontypeid from  
                                                            (" + sql + @")t1 
                                                            left join WaterMeterInfo t2        
                                                            on t1.userid = t2.userid           
                                                            left join WaterRegionType t3          
                                                            on t2.regionID = t3.ID     
                                                            right join (select distinct regionName,regiontypeid from WaterRegionType)t5   
                                                            on t3.regionName = t5.regionName                                      
                                                            group by t5.regionName,t5.regiontypeid order by t5.regionTypeID", out error);
            if (!string.IsNullOrEmpty(error))
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = error;
                return result;
            }

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each region's sums are rounded to two decimals; date and nature stay unset.
                    result.data.Add(new WaterChargeItem()
                    {
                        stationName = dr["regionName"].ToString(),
                        shouldCharge = Math.Round(Convert.ToDouble(dr["shouldCharge"]), 2),
                        actualCharge = Math.Round(Convert.ToDouble(dr["actualCharge"]), 2)
                    });
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region GetMeterReadAnalysisData
        /// <summary>
        /// 获取抄表统计分析数据
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="startTime">时间</param>
        /// <param name="endTime">时间</param>
        /// <returns></returns>
        public static object GetMeterReadAnalysisData(string type, string startTime, string endTime)
        {
            // Reads MeterReadHistory, whose readdate holds year-month text, either per area (分中心)
            // or per month. Any other type returns success with no items.
            ProductResults<MeterReadItem> result = new ProductResults<MeterReadItem>();
            string sql = "";
            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

            if (end < start)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return result;
            }

            if (type == "分中心")
            {
                // readdate plus '-01 00:00:00' becomes the first instant of that month before
                // comparison, so a start in mid-month excludes its own month: start 2024-03-15
                // drops readdate 2024-03 because 2024-03-01 is earlier. Rows join AreaTypes by
                // stationName and are grouped by areaName.
                sql = @"select sum(ShouldRead) shouldRead,sum(actualRead) actualRead,t2.areaName 
                                from MeterReadHistory t1,AreaTypes t2 
                                where convert(datetime,t1.readdate + '-01 00:00:00') >= '" + start.ToString("yyyy-MM-dd HH:mm:ss") + @"'
                                and convert(datetime,t1.readdate + '-01 00:00:00') <= '" + end.ToString("yyyy-MM-dd HH:mm:ss") + @"'
                                and t1.stationName = t2.stationName 
                                group by t2.areaName";

                // The query text variable also receives the error output. After the call, sql
                // holds the error message or an empty string, and the next check reads it as the
                // error.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out sql);
                if (!string.IsNullOrEmpty(sql))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = sql;
                    return result;
                }
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // stationName carries the area name from AreaTypes; shouldRead and
                        // actualRead are the summed history counts converted to int.
                        result.data.Add(new MeterReadItem()
                        {
                            stationName = dr["areaName"].ToString(),
                            shouldRead = Convert.ToInt32(dr["shouldRead"]),
                            actualRead = Convert.ToInt32(dr["actualRead"])
                        });
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = ex.Message;
                    return result;
                }
            }
            else if (type == "month")
            {
                // Month buckets run from start's month through end, each starting at zero.
                for (DateTime i = new DateTime(start.Year, start.Month, 1); i <= end; i = i.AddMonths(1))
                {
                    result.data.Add(new MeterReadItem()
                    {
                        date = i.ToString("yyyy-MM"),
                        shouldRead = 0,
                        actualRead = 0
                    });
                }
                // Groups by the readdate text itself, which already has the yyyy-MM form used by
                // the bucket dates, so rows map to buckets by plain string equality.
                sql = @"select sum(ShouldRead) shouldRead,sum(actualRead) actualRead,readdate date 
                                                                  from MeterReadHistory where convert(datetime,readdate+ '-01 00:00:00') >= '" + start.ToString("yyyy-MM-dd HH:mm:ss") + @"'
                                                                  and convert(datetime,readdate + '-01 00:00:00' ) <= '" + end.ToString("yyyy-MM-dd HH:mm:ss") + @"' 
                                                                  group by readdate";

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out sql);
                if (!string.IsNullOrEmpty(sql))
                {
                    result.success = false;
                    result.statusCode = "-1004";
                    result.errMsg = sql;
                    return result;
                }
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Rows whose month has no bucket are skipped by the null check. Within the
                        // range, the mid-month start rule above can leave the first bucket at
                        // zero.
                        MeterReadItem item = result.data.Find(re => re.date == dr["date"].ToString());
                        if (item != null)
                        {
                            item.shouldRead = Convert.ToInt32(dr["shouldRead"]);
                            item.actualRead = Convert.ToInt32(dr["actualRead"]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.statusCode = "-1005";
                    result.errMsg = ex.Message;
                    return result;
                }
            }
            result.success = true;
            return result;
        }
        #endregion

        #region 按年统计用水量抄表
        /// <summary>
        /// 按年统计用水量抄表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static object GetMeterReadAnalysisDataByYear(string type, string startTime, string endTime)
        {
            // Reports actual reads against expected reads for meters whose type is not 远传水表. With
            // no type the result is one item per month; with a type it is one item per returned
            // row, carrying the column value and no date.
            ProductResults<MeterReadItem> result = new ProductResults<MeterReadItem>();
            string sql = "";
            string error = "";
            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

            if (end < start)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return result;
            }

            // The month buckets are built on both paths; the typed path later replaces the list.
            for (DateTime i = new DateTime(start.Year, start.Month, 1); i <= end; i = i.AddMonths(1))
            {
                //行初始化，默认计算依据数据库列的类型都初始化为默认0
                result.data.Add(new MeterReadItem()
                {
                    date = i.ToString("yyyy-MM"),
                    shouldRead = 0,
                    actualRead = 0
                });
            }
            // Counts active meters (IsDelete '0') of any type except 远传水表. In the untyped path
            // this single number becomes every month's shouldRead.
            string sql2 = @"select count(ID) from WaterMeterInfo where IsDelete = '0' and WaterMeterType != '远传水表'";
            int count = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql2, out error));
            DateTime year = start;
            for (; year.Year <= end.Year; year = year.AddYears(1))
            {
                if (!string.IsNullOrEmpty(sql))
                    sql += " union all ";

                // A non-empty type adds a grouping column the same way as in
                // GetSalesAnalysisDataByType: a type containing B draws the column from the meter
                // subquery, otherwise from the usage table.
                if (!string.IsNullOrEmpty(type))
                {
                    string field = "";
                    if (type.Contains("B"))
                    {
                        field = "select distinct UserID," + SqlName(type.Split('.')[1]) + " from WaterMeterInfo where WaterMeterType != '远传水表'";
                    }
                    else
                    {
                        field = "select distinct UserID from WaterMeterInfo where WaterMeterType != '远传水表'";
                    }

                    // count(A.ID) counts usage rows per month and column value. The where
                    // conditions on A keep only reads inside the window whose ISCHARGE is not -1,
                    // for users listed in the non-remote meter subquery.
                    sql += string.Format(@"select count(A.ID) sum,convert(varchar(7),A.READDATE,120) date,{0}
                          FROM WaterUseInfo{1} A right join ({2}) B on A.UserID = B.UserID
                          where A.READDATE >= '{3}'
                          and A.READDATE <= '{4}' 
                          and A.ISCHARGE != -1
                          group by convert(varchar(7),A.READDATE,120),{5}", SqlName(type), year.Year, field, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"), SqlName(type));
                }
                else
                {
                    // The untyped part counts reads per month for users of non-remote meters only.
                    sql += string.Format(@"select count(A.ID) sum,convert(varchar(7),A.READDATE,120) date
                          FROM WaterUseInfo{0} A right join (select distinct UserID from WaterMeterInfo where WaterMeterType != '远传水表') B on A.UserID = B.UserID
                          where A.READDATE >= '{1}' 
                          and A.READDATE <= '{2}' 
                          and A.ISCHARGE != -1
                          group by convert(varchar(7),A.READDATE,120)", year.Year, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error))
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = error;
                return result;
            }
            try
            {
                if (string.IsNullOrEmpty(type))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each returned month gets its read count as actualRead and the shared
                        // meter count as shouldRead; both Finds locate the same bucket.
                        result.data.Find(re => re.date == dr["date"].ToString()).actualRead = Convert.ToInt32(dr["sum"]);
                        result.data.Find(re => re.date == dr["date"].ToString()).shouldRead = count;
                    }
                }
                else
                {
                    // The typed path discards the month buckets and emits items in query row
                    // order, one per row, without dates.
                    result.data = new List<MeterReadItem>();
                    string typeItem = type.Split('.')[1];
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Runs one scalar query per row to count active non-remote meters whose
                        // column equals this row's value, so a result of n rows costs n extra
                        // round trips. The value is quote-doubled by SqlText and the column
                        // bracketed by SqlName.
                        string sql1 = "select count(ID) from WaterMeterInfo where IsDelete = '0' and " + SqlName(typeItem) + " = '" + SqlText(dr[typeItem].ToString()) + @"' and WaterMeterType != '远传水表'";
                        int shouldRead = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql1, out error));
                        result.data.Add(new MeterReadItem()
                        {
                            type = dr[typeItem].ToString(),
                            actualRead = Convert.ToInt32(dr["sum"]),
                            shouldRead = shouldRead
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region GetUserChangeData
        /// <summary>
        /// 获取用户变更统计数据
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="startTime">变更开始时间</param>
        /// <param name="endTime">变更结束时间</param>
        /// <param name="name">分中心名称，以逗号分隔</param>
        /// <returns></returns>
        public static object GetUserChangeData(string type, string startTime, string endTime, string name)
        {
            // Counts meter business changes in WaterMeterBusiness within the range. Depending on
            // type, they are grouped by business type per month, by region per business type, by
            // water nature, or by ishb.
            ProductResults<UserChangePorductItem> result = new ProductResults<UserChangePorductItem>();
            string sql = "";
            string error = "";
            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

            if (end < start)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return result;
            }
            // An empty type defaults to the business-type view.
            if (string.IsNullOrEmpty(type) || type == "业务类型")
            {
                #region 按业务类型统计
                //首先初始化业务类型
                string typeSql = "select distinct [businessType] from WaterMeterBusiness";
                // Each distinct businessType becomes one item, whose data list will hold one entry
                // per month.
                DataTable dt = DataBaseHelper.ExecuteDataTable(typeSql, out error);
                List<string> businessTypeList = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    businessTypeList.Add(dr["businessType"].ToString());
                }
                for (int i = 0; i < businessTypeList.Count; i++)
                {
                    //初始化按月
                    List<NatureItem> list = new List<NatureItem>();
                    result.data.Add(new UserChangePorductItem()
                    {
                        name = businessTypeList[i],
                        data = list
                    });
                }
                // Adds a zero entry per month to every item, with nature holding yyyy-MM. Start
                // 2024-01-20 and end 2024-03-05 give 2024-01, 2024-02 and 2024-03 in each list.
                for (DateTime i = new DateTime(start.Year, start.Month, 1); i <= end; i = i.AddMonths(1))
                {
                    for (int j = 0; j < result.data.Count; j++)
                    {
                        NatureItem item = new NatureItem();
                        item.nature = i.ToString("yyyy-MM");
                        item.count = 0;
                        result.data[j].data.Add(item);
                    }
                }

                // Counts changes per month text and business type; the month text uses the same
                // yyyy-MM cut as the entries.
                sql += @"select count(ID) sum,convert(varchar(7),changeTime,120) date,businessType from WaterMeterBusiness 
                          where changeTime >= '" + start.ToString("yyyy-MM-dd HH:mm:ss") + @"' 
                          and changeTime <= '" + end.ToString("yyyy-MM-dd HH:mm:ss") + @"' 
                          group by convert(varchar(7),changeTime,120),businessType";
                DataTable dt3 = DataBaseHelper.ExecuteDataTable(sql, out error);
                // Each row is matched to its item by name and then to the month entry by text;
                // every month within the range has an entry.
                foreach (DataRow dr in dt3.Rows)
                {
                    for (int i = 0; i < result.data.Count; i++)
                    {
                        if (result.data[i].name == dr["businessType"].ToString())
                        {
                            result.data[i].data.Find(re => re.nature == dr["date"].ToString()).count = Convert.ToInt32(dr["sum"]);
                        }
                    }

                }
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }
                // Each item's count is the sum of its monthly entries, so entries 3, 0 and 2 give
                // 5.
                for (int i = 0; i < result.data.Count; i++)
                {
                    result.data[i].count = 0;
                    for (int j = 0; j < result.data[i].data.Count; j++)
                    {
                        result.data[i].count = result.data[i].count + result.data[i].data[j].count;
                    }
                }
                #endregion
            }
            else if (type == "分中心")
            {
                #region 根据分中心统计
                //初始化分中心,WaterMeterInfo表中regionID对应WaterRegionType表中ID
                List<string> station = new List<string>();
                // The optional name is a comma list turned into an IN list after quote doubling,
                // so "North,South" becomes in ('North','South'). distinct plus order by
                // regionTypeID fixes the item order.
                string sql2 = @"select distinct regionName, regionTypeID from 
                                       (select regionName,regionTypeID from [WaterRegionType]
                                       " + (string.IsNullOrEmpty(name) ? "" : "where regionName in ('" + SqlText(name).Replace(",", "','") + "')") + ")t1\r\n" +
                                       " order by regionTypeID";
                DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql2, out error);
                foreach (DataRow dr in dt2.Rows)
                {
                    station.Add(dr["regionName"].ToString());
                }
                //初始化分中心
                string sql3 = "select distinct [businessType] from WaterMeterBusiness";
                DataTable dt3 = DataBaseHelper.ExecuteDataTable(sql3, out error);
                // Each region item gets one zero entry per distinct business type, with nature
                // holding the business-type text.
                for (int i = 0; i < station.Count; i++)
                {
                    List<NatureItem> list = new List<NatureItem>();
                    result.data.Add(new UserChangePorductItem()
                    {
                        name = station[i],
                        data = list
                    });
                    foreach (DataRow dr in dt3.Rows)
                    {
                        NatureItem item = new NatureItem();
                        item.nature = dr["businessType"].ToString();
                        item.count = 0;
                        result.data[i].data.Add(item);
                    }
                }

                // Left joins from changes to meters and region types give each change its region.
                // A change whose meter or region is missing gets a NULL regionName and matches no
                // item.
                sql += @"select count(0) sum,businessType,regionName from WaterMeterBusiness t1
                          left join WaterMeterInfo t2
                          on t1.UserID = t2.UserID
                          left join [WaterRegionType] t3
                          on t2.regionID = t3.ID
                          where changeTime >= '" + start.ToString("yyyy-MM-dd HH:mm:ss") + @"' 
                          and changeTime <= '" + end.ToString("yyyy-MM-dd HH:mm:ss") + @"' 
                          group by t1.businessType,t3.regionName";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                foreach (DataRow dr in dt.Rows)
                {
                    for (int i = 0; i < result.data.Count; i++)
                    {
                        if (result.data[i].name == dr["regionName"].ToString())
                        {
                            // Entries were created from the distinct business types read earlier,
                            // so a type present then has an entry to receive its count.
                            result.data[i].data.Find(re => re.nature == dr["businessType"].ToString()).count = Convert.ToInt32(dr["sum"]);
                        }
                    }

                }
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }
                // Each region's total is the sum over its business-type entries.
                for (int i = 0; i < result.data.Count; i++)
                {
                    result.data[i].count = 0;
                    for (int j = 0; j < result.data[i].data.Count; j++)
                    {
                        result.data[i].count = result.data[i].count + result.data[i].data[j].count;
                    }
                }
                #endregion
            }
            else if (type == "用水类型")
            {
                #region 用水类型        
                // Left-joins all distinct natures to the counted changes so every nature appears,
                // with isnull giving 0 where no change matched.
                sql = @"select t4.用水性质, isnull(t3.sum, 0) num
                        from
                        (select distinct 用水性质 from WaterNatureType) t4
                        left join
                        (SELECT count(1) sum, 用水性质
                        FROM WaterMeterBusiness t1, waterMeterInfo t2, WaterNatureType t3
                        where t1.userID = t2.UserID
                        and t1.changeTime >= '" + start.ToString("yyyy-MM-dd HH:mm:ss") + @"'
                        and t1.changeTime <= '" + end.ToString("yyyy-MM-dd HH:mm:ss") + @"'
                        and t2.WaterNatureID = t3.ID
                        group by 用水性质
                        ) t3
                        on t4.用水性质 = t3.用水性质";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = error;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // This view fills only name and count; data stays unset.
                    result.data.Add(new UserChangePorductItem()
                    {
                        name = dr["用水性质"].ToString(),
                        count = Convert.ToInt32(dr["num"])
                    });
                }
                #endregion
            }
            else if (type == "用户类型")
            {
                #region 用户类型
                // Groups changes by the meter's raw ishb value through an inner join, so changes
                // whose user has no meter are not counted. NULL ishb values form one group whose
                // name becomes an empty string.
                sql = @"
                        SELECT count(1) sum, ishb
                        FROM WaterMeterBusiness t1, waterMeterInfo t2
                        where t1.userID = t2.UserID
                        and t1.changeTime >= '" + start.ToString("yyyy-MM-dd HH:mm:ss") + @"'
                        and t1.changeTime <= '" + end.ToString("yyyy-MM-dd HH:mm:ss") + @"'
                        group by ishb
                       ";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = error;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    result.data.Add(new UserChangePorductItem()
                    {
                        name = dr["ishb"].ToString(),
                        count = Convert.ToInt32(dr["sum"])
                    });
                }
                #endregion
            }
            result.success = true;
            return result;
        }
        #endregion

        #region GetMeterReadData
        /// <summary>
        /// 获取大屏水量统计数据
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="startTime">开始日期</param>
        /// <param name="endTime">结束日期</param>
        /// <param name="excludeRegion">不包含范围</param>
        /// <returns></returns>
        public static object GetMeterReadData(string type, string startTime, string endTime, string excludeRegion)
        {
            // Reports meter reading coverage per region (分中心) or per month (month), optionally
            // leaving out named regions in the monthly view.
            ProductResults<MeterReadItem> result = new ProductResults<MeterReadItem>();
            string sql = "";
            string error = "";

            DateTime start = Convert.ToDateTime(startTime);
            DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

            if (end < start)
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = "传入时间不正确！";
                return result;
            }

            // The yearly parts select whole usage rows with no ISCHARGE filter, so every read in
            // the window counts.
            DateTime year = start;
            for (; year.Year <= end.Year; year = year.AddYears(1))
            {
                if (!string.IsNullOrEmpty(sql))
                    sql += " union all ";
                sql += string.Format("select * from WaterUseInfo{0} where readdate >= '{1}' and readdate <= '{2}'", year.Year, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            if (type == "分中心")
            {
                #region 根据分中心统计
                // For each region, shouldRead counts meter rows and actualRead counts usage rows
                // joined to them. A meter with three reads adds three to both counts, and one with
                // none adds one to shouldRead only. The right join to region rows keeps regions
                // without meters, at zero.
                sql = @"select count(t1.UserID) shouldRead,count(t3.UserID) actualRead,t2.regionName,t2.regiontypeid
                         from WaterMeterInfo t1
                         right join 
                         (select distinct id, regionName,regiontypeId FROM  WaterRegionType) t2
                         on t1.regionID = t2.ID
                         left join
                         (" + sql + @") t3 
                         on t1.UserID = t3.UserID
                         group by t2.regionName,t2.regiontypeid order by t2.regionTypeID";

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        result.data.Add(new MeterReadItem()
                        {
                            stationName = dr["regionName"].ToString(),
                            shouldRead = Convert.ToInt32(dr["shouldRead"]),
                            actualRead = Convert.ToInt32(dr["actualRead"])
                        });
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = ex.Message;
                    return result;
                }
                #endregion
            }
            else if (type == "month")
            {
                #region 按月统计
                DateTime i = new DateTime(start.Year, start.Month, 1);
                // Month buckets run from the first day of start's month through end, each starting
                // at zero.
                for (; i <= end; i = i.AddMonths(1))
                {
                    result.data.Add(new MeterReadItem()
                    {
                        date = i.ToString("yyyy-MM"),
                        shouldRead = 0,
                        actualRead = 0
                    });
                }

                string where = "";
                // excludeRegion is a comma list of region names. After quote doubling it becomes a
                // NOT IN list, so "East,West" gives where regionname not in ('East','West').
                if (!string.IsNullOrEmpty(excludeRegion))
                {
                    excludeRegion = excludeRegion.Contains(",") ? SqlText(excludeRegion).Replace(",", "','") : SqlText(excludeRegion);
                    where = " where regionname not in ('" + excludeRegion + "')";
                }
                // Counts reads per month whose meter's region exists in the possibly filtered
                // WaterRegionType set. Reads of users with no meter have a NULL regionID and fail
                // the exists test.
                sql = @"select count(1) actualRead ,convert(varchar(7),READDATE,120)date from 
                        (select regionID,ReadDate 
                        from (" + sql + @")t1
                        left join WaterMeterInfo t2
                        on t1.UserID = t2.UserID) t4
                        where exists (select 1 from (select * from WaterRegionType " + where + @")t5 where t4.regionID = t5.ID ) 
                        group by convert(varchar(7),READDATE,120)
                        ";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1004";
                    result.errMsg = error;
                    return result;
                }
                // The expected count is the number of meters whose region passes the same filter.
                // It is computed once and used as shouldRead for every month that has reads.
                string sql2 = @"select count(1) from 
                                (select UserID,t1.regionID regionID from WaterMeterInfo t1
                                left join WaterRegionType t2
                                on t1.regionID = t2.ID ) t3
                                where exists (select 1 from (select * from WaterRegionType " + where + @")t5  where t3.regionID =t5.ID)";
                object count = DataBaseHelper.ExecuteScalar(sql2, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1005";
                    result.errMsg = error;
                    return result;
                }
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Months with no reads keep zero for both fields, since only returned
                        // months receive the meter count.
                        MeterReadItem item = result.data.Find(re => re.date == dr["date"].ToString());
                        if (item != null)
                        {
                            item.shouldRead = Convert.ToInt32(count);
                            item.actualRead = Convert.ToInt32(dr["actualRead"]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.statusCode = "-1006";
                    result.errMsg = ex.Message;
                    return result;
                }
                #endregion
            }
            result.success = true;
            return result;
        }
        #endregion

        #region 泉域数据管理系统视频地址
        /// <summary>
        /// 获取视频挂接列表
        /// </summary>
        /// <returns></returns>
        public static object GetVideoLinkList()
        {
            // Returns all video links grouped by (layerId, objectId), each group holding its file
            // rows. Errors come back as a JSON string rather than a result object.
            List<VideoLinkItem> list = new List<VideoLinkItem>();
            string sql = "";
            string error = "";

            // Table presence is checked on every call so that the first call can create the table.
            bool exist = DataBaseHelper.ExistTable("VideoLinkData", out error);
            if (!string.IsNullOrEmpty(error))
                return "{\"error\":\"" + error + "\"}";
            if (!exist)
            {
                // Creates VideoLinkData with an identity ID, an int layerId and a direction bit
                // defaulting to 1 when the table is absent, so a first call returns an empty list.
                sql = @"CREATE TABLE [dbo].[VideoLinkData](
	                        [ID] [int] IDENTITY(1,1) NOT NULL,
                            [layerId] [int] NOT NULL,
	                        [objectId] [int] NOT NULL,
	                        [videoFile] [varchar](500) NULL,
	                        [subtitleFile] [varchar](500) NULL,
                            [direction] [bit] DEFAULT 1 NOT NULL,
                            [date] [varchar](50) NULL,
                         CONSTRAINT [PK_VideoLinkData] PRIMARY KEY CLUSTERED 
                        (
	                        [ID] ASC
                        )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                        ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql);
                if (!string.IsNullOrEmpty(error))
                    return "{\"error\":\"" + error + "\"}";
            }
            // Ordering by layerId then objectId puts each pair's files together, and groups are
            // created in that order.
            sql = "select * from VideoLinkData order by layerId,objectId asc";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error))
                return "{\"error\":\"" + error + "\"}";
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // direction is a bit column and converts to 0 or 1.
                    int objectId = Convert.ToInt32(dr["objectId"]);
                    int layerId = Convert.ToInt32(dr["layerId"]);
                    LinkFiles file = new LinkFiles()
                    {
                        ID = Convert.ToInt32(dr["ID"]),
                        videoFile = dr["videoFile"].ToString(),
                        subtitleFile = dr["subtitleFile"].ToString(),
                        direction = Convert.ToInt32(dr["direction"]),
                        date = dr["date"].ToString()
                    };
                    // Finds an existing group for the same layer and object. Rows (layer 2, object
                    // 7, file a) and (2, 7, file b) become one item with two files, while (3, 7,
                    // c) starts another.
                    VideoLinkItem linkItem = list.Find(re => re.objectId == objectId && re.layerId == layerId);
                    if (linkItem == null)
                        list.Add(new VideoLinkItem()
                        {
                            objectId = objectId,
                            layerId = layerId,
                            files = new List<LinkFiles>() { file }
                        });
                    else
                        linkItem.files.Add(file);
                }
            }
            catch (Exception ex)
            {
                return "{\"error\":\"" + ex.Message + "\"}";
            }
            return list;
        }
        /// <summary>
        /// 获取视频挂接列表
        /// </summary>
        /// <returns></returns>
        public static object GetVideoLinkListOfLayerName()
        {
            // Same grouping as GetVideoLinkList but keyed by (layerName, objectId) and reading a
            // layerName column.
            List<VideoLinkItemOfLayerName> list = new List<VideoLinkItemOfLayerName>();
            string sql = "";
            string error = "";

            bool exist = DataBaseHelper.ExistTable("VideoLinkData", out error);
            if (!string.IsNullOrEmpty(error))
                return "{\"error\":\"" + error + "\"}";
            if (!exist)
            {
                // This variant's create statement defines layerName varchar(100) in place of
                // layerId.
                sql = @"CREATE TABLE [dbo].[VideoLinkData](
	                        [ID] [int] IDENTITY(1,1) NOT NULL,
                            [layerName] [varchar](100) NOT NULL,
	                        [objectId] [int] NOT NULL,
	                        [videoFile] [varchar](500) NULL,
	                        [subtitleFile] [varchar](500) NULL,
                            [direction] [bit] DEFAULT 1 NOT NULL,
                            [date] [varchar](50) NULL,
                         CONSTRAINT [PK_VideoLinkData] PRIMARY KEY CLUSTERED 
                        (
	                        [ID] ASC
                        )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                        ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql);
                if (!string.IsNullOrEmpty(error))
                    return "{\"error\":\"" + error + "\"}";
            }
            sql = "select * from VideoLinkData order by layerName,objectId asc";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error))
                return "{\"error\":\"" + error + "\"}";
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    int objectId = Convert.ToInt32(dr["objectId"]);
                    string layerName = DBTool.ToString(dr["layerName"]);
                    LinkFiles file = new LinkFiles()
                    {
                        ID = Convert.ToInt32(dr["ID"]),
                        videoFile = dr["videoFile"].ToString(),
                        subtitleFile = dr["subtitleFile"].ToString(),
                        direction = Convert.ToInt32(dr["direction"]),
                        date = dr["date"].ToString()
                    };
                    // Groups by ordinal string equality on layerName together with objectId.
                    VideoLinkItemOfLayerName linkItem = list.Find(re => re.objectId == objectId && re.layerName == layerName);
                    if (linkItem == null)
                        list.Add(new VideoLinkItemOfLayerName()
                        {
                            objectId = objectId,
                            layerName = layerName,
                            files = new List<LinkFiles>() { file }
                        });
                    else
                        linkItem.files.Add(file);
                }
            }
            catch (Exception ex)
            {
                return "{\"error\":\"" + ex.Message + "\"}";
            }
            return list;
        }
        /// <summary>
        /// 添加视频挂接
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="layerId"></param>
        /// <param name="videoFile"></param>
        /// <param name="subtitleFile"></param>
        /// <param name="direction"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static object AddVideoLink(int objectId, int layerId, string videoFile, string subtitleFile, int direction, string date)
        {
            // Inserts one link row with bound parameters and returns a JSON text success or error
            // message.
            string sql = "";
            string error = "";
            SqlParameter[] paras;
            bool exist = DataBaseHelper.ExistTable("VideoLinkData", out error);
            if (!string.IsNullOrEmpty(error))
                return "{\"error\":\"" + error + "\"}";
            if (!exist)
            {
                sql = @"CREATE TABLE [dbo].[VideoLinkData](
	                        [ID] [int] IDENTITY(1,1) NOT NULL,
                            [layerId] [int] NOT NULL,
	                        [objectId] [int] NOT NULL,
	                        [videoFile] [varchar](500) NULL,
	                        [subtitleFile] [varchar](500) NULL,
                            [direction] [bit] DEFAULT 1 NOT NULL,
                            [date] [varchar](50) NULL,
                         CONSTRAINT [PK_VideoLinkData] PRIMARY KEY CLUSTERED 
                        (
	                        [ID] ASC
                        )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                        ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql);
                if (!string.IsNullOrEmpty(error))
                    return "{\"error\":\"" + error + "\"}";
            }
            // Values go in as SqlParameter bindings, so quotes in file names need no doubling; the
            // parameters bind by name, so their order in the array does not matter.
            sql = "insert into VideoLinkData(objectId,layerId,videoFile,subtitleFile,direction,date) values(@objectId,@layerId,@videoFile,@subtitleFile,@direction,@date)";
            paras = new SqlParameter[]{
                    new SqlParameter("@objectId", objectId),
                    new SqlParameter("@videoFile", videoFile),
                    new SqlParameter("@subtitleFile", subtitleFile),
                    new SqlParameter("@layerId", layerId) ,
                    new SqlParameter("@direction", direction) ,
                    new SqlParameter("@date", date) 
                };
            // Runs against ConnectionStringManager.WorkflowConnectionString explicitly. The reply
            // depends only on the error text, not on the returned object.
            object result = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, paras, out error);
            if (!string.IsNullOrEmpty(error))
                return "{\"error\":\"" + error + "\"}";
            return "{\"success\":\"挂接成功 !\"}";
        }
        /// <summary>
        /// 添加视频挂接
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="layerName"></param>
        /// <param name="videoFile"></param>
        /// <param name="subtitleFile"></param>
        /// <param name="direction"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static object AddVideoLinkOfLayerName(int objectId, string layerName, string videoFile, string subtitleFile, int direction, string date)
        {
            // Same insert as AddVideoLink but writing layerName, matching the layerName schema.
            string sql = "";
            string error = "";
            SqlParameter[] paras;
            bool exist = DataBaseHelper.ExistTable("VideoLinkData", out error);
            if (!string.IsNullOrEmpty(error))
                return "{\"error\":\"" + error + "\"}";
            if (!exist)
            {
                sql = @"CREATE TABLE [dbo].[VideoLinkData](
	                        [ID] [int] IDENTITY(1,1) NOT NULL,
                            [layerName] [varchar](100) NOT NULL,
	                        [objectId] [int] NOT NULL,
	                        [videoFile] [varchar](500) NULL,
	                        [subtitleFile] [varchar](500) NULL,
                            [direction] [bit] DEFAULT 1 NOT NULL,
                            [date] [varchar](50) NULL,
                         CONSTRAINT [PK_VideoLinkData] PRIMARY KEY CLUSTERED 
                        (
	                        [ID] ASC
                        )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                        ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(sql);
                if (!string.IsNullOrEmpty(error))
                    return "{\"error\":\"" + error + "\"}";
            }

            sql = "insert into VideoLinkData(objectId,layerName,videoFile,subtitleFile,direction,date) values(@objectId,@layerName,@videoFile,@subtitleFile,@direction,@date)";
            paras = new SqlParameter[]{
                    new SqlParameter("@objectId", objectId),
                    new SqlParameter("@videoFile", videoFile),
                    new SqlParameter("@subtitleFile", subtitleFile),
                    new SqlParameter("@layerName", layerName) ,
                    new SqlParameter("@direction", direction) ,
                    new SqlParameter("@date", date) 
                };
            object result = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, paras, out error);
            if (!string.IsNullOrEmpty(error))
                return "{\"error\":\"" + error + "\"}";
            return "{\"success\":\"挂接成功 !\"}";
        }
        /// <summary>
        /// 删除视频挂接
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object DeleteVideoLink(int ID)
        {
            // Deletes one link by ID. A table that does not exist is reported as an error rather
            // than created.
            string sql = "";
            string error = "";
            SqlParameter[] paras;
            bool exist = DataBaseHelper.ExistTable("VideoLinkData", out error);
            if (!string.IsNullOrEmpty(error))
                return "{\"error\":\"" + error + "\"}";
            if (exist)
            {
                // ID is bound as a parameter; an ID with no row deletes nothing and still reports
                // success.
                sql = "delete from VideoLinkData where ID = @ID";
                paras = new SqlParameter[3];
                paras[0] = new SqlParameter("@ID", ID);
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, paras, out error);
                if (!string.IsNullOrEmpty(error))
                    return "{\"error\":\"" + error + "\"}";
            }
            else
                return "{\"error\":\"不存在表VideoLinkData\"}";
            return "{\"success\":\"删除成功 !\"}";
        }
        #endregion

        #region 获取热线事件统计
        /// <summary>
        /// 获取热线事件统计
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static object GetHotlineCaseCount(string type, string startTime, string endTime)
        {
            // Counts hotline cases per day or month from 热线事件上报表: receivedCount is cases reported
            // in the window, completedCount is cases reported on that date whose status is 已处理 or
            // 直接关闭. Everything runs inside one try, so date parsing failures are reported as
            // -1006.
            string tableName = "热线事件上报表";
            ProductResults<CaseCount> result = new ProductResults<CaseCount>();
            string sql = "";
            string error = "";
            // subLength is the varchar width used to cut the style-120 timestamp: 7 keeps yyyy-MM
            // and 10 keeps yyyy-MM-dd, matching the bucket date format of each mode.
            int subLength = 7;
            try
            {
                DateTime start = Convert.ToDateTime(startTime);
                DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

                if (end < start)
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = "传入时间不正确！";
                    return result;
                }

                if (type == "day")
                {
                    subLength = 10;
                    // i keeps start's time of day, so the loop compares date parts to include
                    // end's day. Start 2024-03-30 18:00 and end 2024-04-01 09:00 give 03-30, 03-31
                    // and 04-01.
                    for (DateTime i = start; i.Date <= end.Date; i = i.AddDays(1))
                    {
                        result.data.Add(new CaseCount()
                        {
                            date = i.ToString("yyyy-MM-dd"),
                            receivedCount = 0,
                            completedCount = 0
                        });
                    }
                }
                else if (type == "month")
                {
                    // Month buckets set receivedCount only; completedCount keeps its default.
                    for (DateTime i = new DateTime(start.Year, start.Month, 1); i <= end; i = i.AddMonths(1))
                    {
                        result.data.Add(new CaseCount()
                        {
                            date = i.ToString("yyyy-MM"),
                            receivedCount = 0
                        });
                    }
                }
                else
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = "type参数传入不正确！";
                    return result;
                }
                // The table is not created here. If it does not exist, the call fails with -1004
                // and the message names the table.
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = error;
                    return result;
                }
                if (!exist)
                {
                    result.success = false;
                    result.statusCode = "-1004";
                    result.errMsg = "不存在表：" + tableName + "！";
                    return result;
                }

                // The received half keeps undeleted rows (是否删除 0 or NULL) reported inside the
                // window, grouped by the cut date text.
                sql = string.Format(@"select 'received' type,count(*) count,convert(varchar({0}),上报时间,120) date 
                         from {1} 
                         where (是否删除 = 0 or 是否删除 is null) 
                         and 上报时间 >= '{2}' 
                         and 上报时间 <= '{3}' 
                         group by convert(varchar({4}),上报时间,120) ", subLength, tableName, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"), subLength);
                // The completed half has no time filter, so it returns counts for every date. Rows
                // whose date has no bucket are dropped by the null checks below.
                sql += string.Format(@"union all select 'completed' type,count(*) count,convert(varchar({0}),上报时间,120) date 
                          from {1}  
                          where 事件状态 in('已处理','直接关闭') and (是否删除 = 0 or 是否删除 is null) 
                          group by convert(varchar({2}),上报时间,120)", subLength, tableName, subLength);

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1005";
                    result.errMsg = error;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    //得到每行的count结果
                    CaseCount cc = result.data.Find(re => re.date == dr["date"].ToString());
                    string type1 = dr["type"].ToString();
                    // Each bucket can get one received row and one completed row. Assignment is
                    // enough because each half groups by date once.
                    if (cc != null && type1 == "received")
                    {
                        cc.receivedCount = Convert.ToInt32(dr["count"]);
                    }
                    if (cc != null && type1 == "completed")
                    {
                        cc.completedCount = Convert.ToInt32(dr["count"]);
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1006";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region 获取热线事件处理时限、按时完成率、结果满意率
        /// <summary>
        /// 获取热线事件处理时限、按时完成率、结果满意率
        /// </summary>
        /// <param name="station"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static object GetHotlineCaseRate(string station, string startTime, string endTime)
        {
            // Returns per-station percentages of transferred, timely and satisfied cases, computed
            // from monthly figures stored in HotlineCase.
            ProductResults<CaseRate> result = new ProductResults<CaseRate>();
            string sql = "";
            string error = "";
            string where = "";
            try
            {
                DateTime start = Convert.ToDateTime(startTime);
                DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);
                if (end < start)
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = "传入时间不正确！";
                    return result;
                }

                // The optional station is a comma list turned into an IN filter after quote
                // doubling, so "A,B" gives and station in('A','B').
                if (!string.IsNullOrEmpty(station))
                    where = "and station in('" + SqlText(station).Replace(",", "','") + "')";

                bool exist = DataBaseHelper.ExistTable("HotlineCase", out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }
                //新添加表HotlineCase，没有则新建
                if (!exist)
                {
                    // HotlineCase is created on first use with Date as varchar(10);
                    // AddHotlineCaseData fills it with one row per station and month.
                    sql = @"CREATE TABLE [dbo].[HotlineCase](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [Station] [varchar](50) NULL,
	                            [Transferred] [int] NULL,
	                            [Timely] [int] NULL,
	                            [Satisfied] [int] NULL,
	                            [Total] [int] NULL,
	                            [Date] [varchar](10) NULL,
                             CONSTRAINT [PK_HotlineCase] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                    DataBaseHelper.ExecuteScalar(sql);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1003";
                        result.errMsg = error;
                        return result;
                    }
                }
                // Date text plus '-01' is compared to the start and end dates, so Date is expected
                // as yyyy-MM. A start of 2024-03-15 leaves out the 2024-03 row because 2024-03-01
                // is earlier. NULL figures count as 0 in each sum.
                sql = @"select station,
                            sum(isnull([Transferred],0))transferred,
                            sum(isnull([Timely],0))timely,
                            sum(isnull([Satisfied],0))satisfied,
                            sum(isnull([Total],0))total
                         from [HotlineCase]
                         where convert(datetime,Date + '-01') >= '" + start.ToString("yyyy-MM-dd") + @"'
                         and convert(datetime,Date + '-01') <= '" + end.ToString("yyyy-MM-dd") + @"'
                         " + where + @"
                         group by station ";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1004";
                    result.errMsg = error;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // Each rate is count*100/total rounded to two decimals and turned into text,
                    // so transferred 3 of total 8 gives "37.5". A total of 0 yields "0" instead of
                    // dividing.
                    int total = Convert.ToInt32(dr["total"]);
                    result.data.Add(new CaseRate()
                    {
                        station = dr["station"].ToString(),
                        transferredRate = total == 0 ? "0" : Math.Round(Convert.ToInt32(dr["transferred"]) * 100.0 / total, 2).ToString(),
                        timelyRate = total == 0 ? "0" : Math.Round(Convert.ToInt32(dr["timely"]) * 100.0 / total, 2).ToString(),
                        satisfiedRate = total == 0 ? "0" : Math.Round(Convert.ToInt32(dr["satisfied"]) * 100.0 / total, 2).ToString()
                    });
                }

            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1004";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region 添加热线事件相关数据
        /// <summary>
        /// 添加热线事件相关数据
        /// </summary>
        /// <param name="station"></param>
        /// <param name="date"></param>
        /// <param name="transferred"></param>
        /// <param name="timely"></param>
        /// <param name="satisfied"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public static object AddHotlineCaseData(string station, string date, int transferred, int timely, int satisfied, int total)
        {
            // Inserts one row of monthly figures, creating HotlineCase first if it is absent.
            ProductResults<string> result = new ProductResults<string>();
            string sql = "";
            string error = "";
            try
            {
                bool exist = DataBaseHelper.ExistTable("HotlineCase", out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }

                //新添加表HotlineCase，没有则新建
                if (!exist)
                {
                    sql = @"CREATE TABLE [dbo].[HotlineCase](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [Station] [varchar](50) NULL,
	                            [Transferred] [int] NULL,
	                            [Timely] [int] NULL,
	                            [Satisfied] [int] NULL,
	                            [Total] [int] NULL,
	                            [Date] [varchar](10) NULL,
                             CONSTRAINT [PK_HotlineCase] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                    DataBaseHelper.ExecuteScalar(sql);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
                // Values are bound as parameters. date is stored as given, and the rate query
                // expects yyyy-MM text in it.
                sql = "insert into HotlineCase(Station,Transferred,Timely,Satisfied,Total,Date) values(@Station,@Transferred,@Timely,@Satisfied,@Total,@Date)";
                SqlParameter[] paras = new SqlParameter[]{
                    new SqlParameter("@Station", station),
                    new SqlParameter("@Transferred", transferred),
                    new SqlParameter("@Timely", timely),
                    new SqlParameter("@Satisfied", satisfied) ,
                    new SqlParameter("@Total", total) ,
                    new SqlParameter("@Date", date) 
                };
                object id = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, paras, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1004";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region 编辑热线事件相关数据
        /// <summary>
        /// 编辑热线事件相关数据
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="station"></param>
        /// <param name="date"></param>
        /// <param name="transferred"></param>
        /// <param name="timely"></param>
        /// <param name="satisfied"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public static object EditHotlineCaseData(int ID, string station, string date, int transferred, int timely, int satisfied, int total)
        {

            ProductResults<string> result = new ProductResults<string>();
            string sql = "";
            string error = "";
            try
            {
                bool exist = DataBaseHelper.ExistTable("HotlineCase", out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                // When the table is absent nothing is updated and the method still reports
                // success; an ID with no row likewise changes nothing.
                if (exist)
                {
                    // Overwrites every field of the row with the given ID.
                    sql = @"update HotlineCase set 
                                Station = @Station,
                                Transferred = @Transferred,
                                Timely = @Timely,
                                Satisfied = @Satisfied,
                                Total = @Total,
                                Date = @Date
                            where ID = @ID";
                    SqlParameter[] paras = new SqlParameter[]{
                        new SqlParameter("@Station", station),
                        new SqlParameter("@Transferred", transferred),
                        new SqlParameter("@Timely", timely),
                        new SqlParameter("@Satisfied", satisfied) ,
                        new SqlParameter("@Total", total) ,
                        new SqlParameter("@Date", date)  ,
                        new SqlParameter("@ID", ID) 
                    };
                    object id = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, paras, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region 删除热线事件相关数据
        /// <summary>
        /// 删除热线事件相关数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object DeleteHotlineCaseData(int ID)
        {

            ProductResults<string> result = new ProductResults<string>();
            string sql = "";
            string error = "";
            try
            {
                bool exist = DataBaseHelper.ExistTable("HotlineCase", out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                // Deletes by bound ID only when the table exists; otherwise it returns success
                // without running a query.
                if (exist)
                {
                    sql = "delete from HotlineCase where ID = @ID";
                    SqlParameter[] paras = new SqlParameter[]{
                        new SqlParameter("@ID", ID)
                    };
                    object id = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, paras, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region 获取管道运维类事件统计
        /// <summary>
        /// 获取入库出库对比
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static object GetPipeDevOpsCaseCount(string type, string startTime, string endTime)
        {
            // Sums received and completed counts per day or month across every case table listed
            // in 工单事件配置表 except three excluded ones, using the same buckets and cut widths as
            // GetHotlineCaseCount.
            ProductResults<CaseCount> result = new ProductResults<CaseCount>();
            string sql = "";
            string error = "";
            int subLength = 7;
            try
            {
                DateTime start = Convert.ToDateTime(startTime);
                DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

                if (end < start)
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = "传入时间不正确！";
                    return result;
                }

                if (type == "day")
                {
                    subLength = 10;
                    for (DateTime i = start; i.Date <= end.Date; i = i.AddDays(1))
                    {
                        result.data.Add(new CaseCount()
                        {
                            date = i.ToString("yyyy-MM-dd"),
                            receivedCount = 0,
                            completedCount = 0
                        });
                    }
                }
                else if (type == "month")
                {
                    for (DateTime i = new DateTime(start.Year, start.Month, 1); i <= end; i = i.AddMonths(1))
                    {
                        result.data.Add(new CaseCount()
                        {
                            date = i.ToString("yyyy-MM"),
                            receivedCount = 0
                        });
                    }
                }
                else
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = "type参数传入不正确！";
                    return result;
                }

                // for xml path('') concatenates each 事件主表 value followed by a comma into one
                // string, such as "T1,T2,", returned as a single scalar.
                sql = @"select 事件主表 + ',' from 工单事件配置表 where 事件主表 not in('热线事件上报表','CIV_PATROL_CHECK','设备养护审核表') for xml path('')";
                object result2 = DataBaseHelper.ExecuteScalar(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = error;
                    return result;
                }

                // Trims the trailing comma and splits, so "T1,T2," becomes T1 and T2; each name is
                // used directly as a table name below.
                string[] bridgeTableList = result2.ToString().TrimEnd(',').Split(',');
                foreach (string t in bridgeTableList)
                {
                    // Each listed table must have 上报时间, 是否删除 and 事件状态 columns. Both halves here
                    // are limited to the window.
                    sql = string.Format(@"select 'received' type,count(*) count,convert(varchar({0}),上报时间,120) date 
                             from {1} where (是否删除 = 0 or 是否删除 is null)  and 上报时间 >= '{2}' and 上报时间 <= '{3}' 
                             group by convert(varchar({4}),上报时间,120) ", subLength, t, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"), subLength);
                    sql += string.Format(@"union all select 'completed' type,count(*) count,convert(varchar({0}),上报时间,120) date 
                              from {1} where 事件状态 in('已处理','直接关闭') and 上报时间 >= '{2}' and 上报时间 <= '{3}' and (是否删除 = 0 or 是否删除 is null) 
                              group by convert(varchar({4}),上报时间,120)", subLength, t, start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"), subLength);

                    // One query per table. The first failing table stops the loop with -1004 and
                    // discards the counts gathered so far.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1004";
                        result.errMsg = error;
                        return result;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        //得到每行的count结果
                        CaseCount cc = result.data.Find(re => re.date == dr["date"].ToString());
                        string type1 = dr["type"].ToString();
                        if (cc != null && type1 == "received")
                        {
                            // Counts are added rather than assigned so the same date accumulates
                            // across tables: 4 received in T1 and 6 in T2 give 10.
                            cc.receivedCount += Convert.ToInt32(dr["count"]);
                        }
                        if (cc != null && type1 == "completed")
                        {
                            cc.completedCount += Convert.ToInt32(dr["count"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1005";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #region 获取管道运维类事件统计
        /// <summary>
        /// 获取各个站点完成情况
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static object GetPipeDevOpsCaseCountByStation(string startTime, string endTime)
        {
            // Counts cases per handling station across the same configured tables, creating one
            // item per station name in first-seen order.
            ProductResults<CaseCountByStation> result = new ProductResults<CaseCountByStation>();
            string sql = "";
            string error = "";
            try
            {
                DateTime start = Convert.ToDateTime(startTime);
                DateTime end = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

                if (end < start)
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = "传入时间不正确！";
                    return result;
                }
                sql = @"select 事件主表 + ',' from 工单事件配置表 where 事件主表 not in('热线事件上报表','CIV_PATROL_CHECK','设备养护审核表') for xml path('')";
                object result2 = DataBaseHelper.ExecuteScalar(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }

                string[] bridgeTableList = result2.ToString().TrimEnd(',').Split(',');
                foreach (string t in bridgeTableList)
                {
                    // Groups undeleted cases in the window by 处理站点, skipping empty station text.
                    sql = "select count(*) count,处理站点 from " + t + " where (是否删除 = 0 or 是否删除 is null) and 上报时间 >= '" + start.ToString("yyyy-MM-dd HH:mm:ss") + "' and 上报时间 <= '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' and 处理站点 <> '' group by 处理站点";

                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1003";
                        result.errMsg = error;
                        return result;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        // 处理站点 may hold several stations separated by commas. Outer commas are
                        // trimmed first, so ",A,B," splits into A and B.
                        string stationName = dr["处理站点"].ToString().Trim(',');
                        if (stationName.Contains(','))
                        {
                            // A case listed under several stations adds its full count to each, so
                            // totals across stations can exceed the number of cases: 5 cases under
                            // "A,B" add 5 to A and 5 to B.
                            string[] arr = stationName.Split(',');
                            for (int i = 0; i < arr.Length; i++)
                            {
                                string sta = arr[i];
                                CaseCountByStation caseCount = result.data.Find(re => re.stationName == sta);
                                if (caseCount != null)
                                {
                                    caseCount.count = caseCount.count + Convert.ToInt32(dr["count"]);
                                }
                                else
                                    result.data.Add(new CaseCountByStation()
                                    {
                                        stationName = sta,
                                        count = Convert.ToInt32(dr["count"])
                                    });
                            }
                        }
                        else
                        {
                            // A single station name merges with any existing item of the same
                            // name, across rows and tables.
                            CaseCountByStation caseCount = result.data.Find(re => re.stationName == stationName);
                            if (caseCount != null)
                            {
                                caseCount.count = caseCount.count + Convert.ToInt32(dr["count"]);
                            }
                            else
                                result.data.Add(new CaseCountByStation()
                                {
                                    stationName = stationName,
                                    count = Convert.ToInt32(dr["count"])
                                });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1004";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        #endregion

        #endregion

        #region 监控系统

        #region 海康API静态参数
        /// <summary>
        /// 获取相关接口地址与授权标识
        /// </summary>
        /// <returns></returns>
        public static object HiK_API_CONFIG()
        {
            // Returns HiK_API's configuration unchanged.
            return HiK_API.GetConfig();
        }
        #endregion

        #region 调用接口方法-POST
        /// <summary>
        /// 调用接口方法-POST
        /// </summary>
        /// <param name="uri">接口地址</param>
        /// <param name="body">内容体-JSON格式字符串</param>
        /// <returns></returns>
        public static object HiK_API_POST(string uri, string body)
        {
            // Forwards the uri and JSON body to HiK_API.Post and returns its result unchanged.
            return HiK_API.Post(uri, body);
        }
        #endregion

        #region 调用接口方法-GET
        /// <summary>
        /// 调用接口方法-GET
        /// </summary>
        /// <param name="uri">接口地址</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public static object HiK_API_GET(string uri, string parameters)
        {
            // Forwards uri and parameters to HiK_API.Get and returns its result unchanged.
            return HiK_API.Get(uri, parameters);
        }
        #endregion

        #region 重新加载海康DLL配置文件
        /// <summary>
        /// 重新加载海康DLL配置文件
        /// </summary>
        public static object Reload_HiK_API_CONFIG()
        {
            // Returns whatever HiK_API.Reload reports.
            return CityServer.Lawer.HiKConfigAPI.HiK_API.Reload();
        }
        #endregion

        #region 设置监控分区坐标
        /// <summary>
        /// 设置监控分区坐标
        /// </summary>
        /// <param name="code">云平台的唯一标识</param>
        /// <param name="geometry">地理信息字符串；类型默认为polygon面</param>
        /// <returns></returns>
        public static object SetHiKRegionLocation(string code, string geometry, string type)
        {
            // type "delete" clears the geometry of a comma list of codes. Any other type writes
            // the given geometry to each code, updating existing rows and inserting missing ones.
            // Exceptions turn into success false with the message.
            bool success = true;
            string message = string.Empty;
            try
            {
                if (type == "delete")
                {
                    // Codes "a,b" become in ('a','b') after quote doubling. The rows are kept, and
                    // only geometry is set to an empty string.
                    string sql = string.Format("update civ_hik_regions set geometry = '' where code in ('{0}')", SqlText(code).Replace(",", "','"));
                    CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql);
                }
                else
                {
                    // Every code in the list receives the same geometry.
                    string[] codeArry = code.Split(',');
                    foreach (string c in codeArry)
                    {
                        string sql = string.Format("select count(1) from civ_hik_regions where code = '{0}'", SqlText(c));
                        // The count decides between update and insert, done as two separate
                        // statements per code.
                        int Count = int.Parse(DataBaseHelper.ExecuteScalar(sql).ToString());
                        if (Count > 0)
                        {
                            sql = string.Format("update civ_hik_regions set geometry = '{0}' where code = '{1}'", SqlText(geometry), SqlText(c));
                            Count = CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql);
                        }
                        else
                        {
                            sql = string.Format("insert into civ_hik_regions(code,geometry) values('{0}','{1}')", SqlText(c), SqlText(geometry));
                            Count = CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql);
                        }
                    }
                }

                // success stays true on the non-exception path; the row counts from
                // ExecuteNonQuery are not part of the reply.
                return new { success, message };
            }
            catch (Exception ex)
            {
                success = false;
                message = ex.Message;
                return new { success, message };
            }
        }
        #endregion

        #region 获取监控分区坐标
        /// <summary>
        /// 获取监控分区坐标
        /// </summary>
        /// <returns></returns>
        public static object GetHiKRegionLocation()
        {
            // Returns all civ_hik_regions rows, first adding the stationID, name and stationName
            // columns when they are missing so the row reader below can read them.
            bool success = true;
            string message = string.Empty;
            List<object> data = new List<object>();
            try
            {
                //增加列
                string sql = "";
                bool exist = DataBaseHelper.ExistColumn("civ_hik_regions", "stationID", out message);
                if (!exist)
                {
                    sql = "alter Table civ_hik_regions add stationID int null";
                    DataBaseHelper.ExecuteScalar(sql);
                }
                exist = DataBaseHelper.ExistColumn("civ_hik_regions", "name", out message);
                if (!exist)
                {
                    sql = "alter Table civ_hik_regions add name varchar(500) null";
                    DataBaseHelper.ExecuteScalar(sql);
                }
                exist = DataBaseHelper.ExistColumn("civ_hik_regions", "stationName", out message);
                if (!exist)
                {
                    sql = "alter Table civ_hik_regions add stationName varchar(500) null";
                    DataBaseHelper.ExecuteScalar(sql);
                }

                sql = string.Format(@"select * from civ_hik_regions");
                DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out message);
                // success reflects only the select's error text.
                success = string.IsNullOrEmpty(message);
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row becomes an anonymous object. stationID is returned as text, and a
                    // NULL column yields an empty string.
                    data.Add(new
                    {
                        id = Convert.ToInt32(dr["id"]),
                        code = dr["code"].ToString(),
                        geometry = dr["geometry"].ToString(),
                        stationID = dr["stationID"].ToString(),
                        name = dr["name"].ToString(),
                        stationName = dr["stationName"].ToString()
                    });
                }

                return new { success, message, data };
            }
            catch (Exception ex)
            {
                success = false;
                message = ex.Message;
                return new { success, message, data };
            }
        }
        #endregion

        #region 发布监控系统配置
        /// <summary>
        /// 更新配置
        /// </summary>
        /// <param name="visible">菜单可见参数</param>
        /// <param name="pageUrl">调用的页面</param>
        /// <param name="stream">配置参数</param>
        /// <returns></returns>
        public static object EditConfig(string visible, string pageUrl, Stream stream)
        {
            // Reads a form-encoded body, takes its config field and writes it to the sysmenutree
            // rows matching both visible and pageUrl. A body without config leaves the table
            // untouched and still returns success.
            bool success = true;
            string message = string.Empty;
            try
            {
                // Encoding.Default is the platform default code page, so the body is decoded with
                // that encoding before form parsing.
                using (StreamReader streamReader = new StreamReader(stream, Encoding.Default))
                {
                    // ParseQueryString URL-decodes the body text into a name/value collection; a
                    // missing config key yields null.
                    NameValueCollection res = System.Web.HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                    string config = res["config"];
                    if (!string.IsNullOrEmpty(config))
                    {
                        // All three values are quote-doubled and placed inside literals. Zero
                        // matching rows is not treated as an error.
                        string sql = "";
                        //路径改变sqlStr
                        sql = "update sysmenutree set config='" + SqlText(config) + "' where visible='" + SqlText(visible) + "' and pageUrl='" + SqlText(pageUrl) + "'";
                        DataBaseHelper.ExecuteScalar(sql, out message);
                        // success depends only on the helper's error text.
                        success = string.IsNullOrEmpty(message);
                    }
                }
                return new { success, message };
            }
            catch (Exception ex)
            {
                success = false;
                message = ex.Message;
                return new { success, message };
            }
        }
        #endregion

        #region 设置监控地点挂接

        /// <summary>
        /// 设置监控地点挂接
        /// </summary>
        /// <param name="code">云平台的唯一标识</param>
        /// <param name="name">名称，以逗号分隔</param>
        /// <param name="stationID">站点ID</param>
        /// <param name="type">操作类型</param>
        /// <param name="stationName">站点名称</param>
        /// <returns></returns>
        public static object SetHiKLocationHangup(string code, string name, string stationID, string type, string stationName)
        {
            // Binds monitoring codes to a station: "delete" sets stationID to NULL for a comma
            // list of codes, and any other type updates or inserts each code with the station and
            // that code's own name.
            bool success = true;
            string message = string.Empty;
            try
            {
                if (type == "delete")
                {
                    string sql = string.Format("update civ_hik_regions set stationID = NULL where code in ('{0}')", SqlText(code).Replace(",", "','"));
                    CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql);
                }
                else
                {
                    string[] codeArry = code.Split(',');
                    // code and name are parallel comma lists matched by index, so name needs at
                    // least as many entries as code; "c1,c2" with "Gate,Pump" pairs c1 with Gate
                    // and c2 with Pump.
                    string[] nameArry = name.Split(',');
                    for (int i = 0; i < codeArry.Length; i++)
                    {
                        string sql = string.Format("select count(1) from civ_hik_regions where code = '{0}'", SqlText(codeArry[i]));
                        int Count = int.Parse(DataBaseHelper.ExecuteScalar(sql).ToString());
                        if (Count > 0)
                        {
                            // Placeholders are numbered out of order: {1} is the code in the where
                            // clause, while {2} and {3} are the name and the station name.
                            sql = string.Format("update civ_hik_regions set stationID = '{0}',name = '{2}',stationName = '{3}' where code = '{1}'", SqlText(stationID), SqlText(codeArry[i]), SqlText(nameArry[i]), SqlText(stationName));
                            Count = CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql);
                        }
                        else
                        {
                            // A new row gets an empty geometry, which GetHiKRegionLocation returns
                            // as an empty string.
                            sql = string.Format("insert into civ_hik_regions(code,stationID,name,geometry,stationName) values('{0}','{1}','{2}','','{3}')", SqlText(codeArry[i]), SqlText(stationID), SqlText(nameArry[i]), SqlText(stationName));
                            Count = CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql);
                        }
                    }
                }

                return new { success, message };
            }
            catch (Exception ex)
            {
                success = false;
                message = ex.Message;
                return new { success, message };
            }
        }
        #endregion

        #endregion

        #region 抢修指挥平台

        #region 应急点

        #region 获取应急点
        /// <summary>
        /// 获取应急点
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="oid">图上对象OID</param>
        /// <param name="guid">地图服务名称+图层ID 拼接字符串</param>
        /// <returns></returns>
        public static object GetEmergencyData(int ID, int oid, string guid, string type)
        {
            // Returns emergency records from 应急信息表. A positive ID returns that row; otherwise all
            // rows of a type are returned, optionally narrowed to one map object by oid and guid.
            // A table that does not exist gives success with no items.
            string sql = "";
            string error = "";
            string tableName = "应急信息表";
            ProductResults<EmergencyItem> result = new ProductResults<EmergencyItem>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                // An empty type defaults to 应急点, the same default AddEmergencyData stores.
                if (string.IsNullOrEmpty(type))
                    type = "应急点";
                if (exist)
                {
                    if (ID > 0)
                    {
                        // A positive ID ignores type, oid and guid.
                        sql = string.Format(@"select ID,OID,guid,position,data from {0} where 1=1 and ID = {1}", tableName, ID);
                    }
                    else
                    {
                        // oid filters only when guid is non-empty, and then both must match along
                        // with type.
                        sql = "select ID,OID,guid,position,data from " + tableName + " where 1=1 and type = '" + SqlText(type) + "' " + (string.IsNullOrEmpty(guid) ? "" : string.Format("and oid = {0} and guid = '{1}'", oid, SqlText(guid)));
                    }
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        EmergencyItem item = new EmergencyItem();
                        // OID and ID are read with Convert.ToInt32, so those columns must hold
                        // numbers; the other fields are copied as text.
                        item.ID = Convert.ToInt32(dr["ID"]);
                        item.OID = Convert.ToInt32(dr["OID"]);
                        item.guid = Convert.ToString(dr["guid"]);
                        item.position = Convert.ToString(dr["position"]);
                        item.data = Convert.ToString(dr["data"]);
                        result.data.Add(item);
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
            result.success = true;
            // Success is marked with statusCode "0000"; the exception path reuses -1001.
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 添加应急点
        /// <summary>
        /// 添加应急点
        /// </summary>
        /// <param name="oid">图上对象OID</param>
        /// <param name="guid">地图服务名称+图层ID 拼接字符串</param>
        /// <param name="position">坐标信息</param>
        /// <param name="data">信息主题内容</param>
        /// <returns></returns>
        public static object AddEmergencyData(int oid, string guid, string position, string data, string type)
        {
            // Inserts one emergency record, creating 应急信息表 first if absent; type defaults to 应急点.
            string sql = "";
            string error = "";
            string tableName = "应急信息表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (string.IsNullOrEmpty(type))
                    type = "应急点";
                if (!exist)
                {
                    // The table name is used both for the table and inside the primary key
                    // constraint name; data is varchar(max).
                    sql = @"CREATE TABLE [dbo].[" + tableName + @"](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
                                [type] [varchar](50) NULL,
	                            [OID] [int] NOT NULL,
	                            [guid] [varchar](50) NULL,
	                            [position] [varchar](50) NULL,
	                            [data] [varchar](max) NULL,
                             CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    DataBaseHelper.ExecuteScalar(sql,out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
                // Text values are quote-doubled and quoted; oid is an int and goes in unquoted.
                sql = string.Format(@"insert into {0}(type,oid,guid,position,data) values('{1}',{2},'{3}','{4}','{5}')", tableName, SqlText(type), oid, SqlText(guid), SqlText(position), SqlText(data));
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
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

        
        #endregion
        #region 批量添加应急点
        /// <summary>
        /// 批量添加应急点
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static object AddEmergencyDataList(Stream stream)
        {
            // Reads a form body whose params field is a JSON array of EmergencyData, then calls
            // AddEmergencyData for each element in order.
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                using (StreamReader streamReader = new StreamReader(stream, Encoding.Default))
                {
                    NameValueCollection param = System.Web.HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                    //将Json字符串转换对象
                    List<EmergencyData> cdlList = JsonConvert.DeserializeObject<List<EmergencyData>>(param["params"]);
                    foreach (var item in cdlList)
                    {
                        // Each element's own result object is not inspected, so this reply reports
                        // failure only for exceptions from reading or deserializing, such as a
                        // missing params field.
                        AddEmergencyData(item.oid, item.guid, item.position, item.data, item.type);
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
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 编辑应急点
        /// <summary>
        /// 编辑应急点
        /// </summary>
        /// <param name="ID">数据ID</param>
        /// <param name="oid">图上对象OID</param>
        /// <param name="guid">地图服务名称+图层ID 拼接字符串</param>
        /// <param name="position">坐标信息</param>
        /// <param name="data">信息主题内容</param>
        /// <returns></returns>
        public static object EditEmergencyData(int ID, int oid, string guid, string position, string data)
        {
            // Updates data, oid, guid and position of the row with ID, creating the table first if
            // absent; type is left as stored.
            string sql = "";
            string error = "";
            string tableName = "应急信息表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (!exist)
                {
                    sql = @"CREATE TABLE [dbo].[" + tableName + @"](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
                                [type] [varchar](50) NULL,
	                            [OID] [int] NOT NULL,
	                            [guid] [varchar](50) NULL,
	                            [position] [varchar](50) NULL,
	                            [data] [varchar](max) NULL,
                             CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    DataBaseHelper.ExecuteScalar(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
                sql = string.Format(@"update {0} set data = '{1}',oid = '{2}',guid = '{3}',position = '{4}' where ID = {5}", tableName, SqlText(data), oid, SqlText(guid), SqlText(position), ID);
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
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
        #endregion
        #region 删除应急点
        /// <summary>
        /// 删除应急点
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object DeleteEmergencyData(int ID)
        {
            string sql = "";
            string error = "";
            string tableName = "应急信息表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                //根据ID
                sql = string.Format(@"delete from {0} where ID = {1}", tableName, ID);
                // Deletes by ID without checking that the table exists; if it is absent, the
                // helper's error is returned as -1001.
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #endregion

        #region 应急物资

        #region 获取应急物资
        /// <summary>
        /// 获取应急物资
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object GetEmergencyMaterialData(int ID)
        {
            // Returns 应急物资表 rows, one by ID when ID is positive, else all; a table that does not
            // exist yields success with no items.
            string sql = "";
            string error = "";
            string tableName = "应急物资表";
            ProductResults<EmergencyMaterialItem> result = new ProductResults<EmergencyMaterialItem>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (exist)
                {
                    sql = "select * from " + tableName + " where 1=1 " + (ID > 0 ? string.Format("and ID = {0}", ID) : "");
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        EmergencyMaterialItem item = new EmergencyMaterialItem();
                        item.ID = Convert.ToInt32(dr["ID"]);
                        item.name = dr["物资名称"].ToString();
                        item.type = dr["物资类型"].ToString(); ;
                        // 库存数量 is nullable in the created schema. Convert.ToInt32 of a DBNull
                        // throws, and the catch reports -1001.
                        item.count = Convert.ToInt32(dr["库存数量"]);
                        item.address = dr["储存位置"].ToString();
                        item.person = dr["录入人"].ToString();
                        // 录入时间 is stored as varchar and returned as the stored text.
                        item.time = dr["录入时间"].ToString();
                        result.data.Add(item);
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
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 添加应急物资
        /// <summary>
        /// 添加应急物资
        /// </summary>
        /// <param name="name">物资名称</param>
        /// <param name="type">物资类型</param>
        /// <param name="count">数量</param>
        /// <param name="address">位置</param>
        /// <param name="person">录入人</param>
        /// <param name="time">录入时间</param>
        /// <returns></returns>
        public static object AddEmergencyMaterialData(string name, string type, int count, string address, string person, string time)
        {
            // Inserts one material row, creating 应急物资表 first if absent; count goes in unquoted as
            // an int.
            string sql = "";
            string error = "";
            string tableName = "应急物资表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (!exist)
                {
                    sql = @"CREATE TABLE [dbo].[" + tableName + @"](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [物资名称] [varchar](50) NULL,
	                            [物资类型] [varchar](50) NULL,
	                            [库存数量] [int] NULL,
                                [储存位置] [varchar](500) NULL,
	                            [录入人] [varchar](50) NULL,
	                            [录入时间] [varchar](50) NULL,
                             CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                    DataBaseHelper.ExecuteScalar(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
                sql = string.Format(@"insert into {0}(物资名称,物资类型,库存数量,储存位置,录入人,录入时间) values('{1}','{2}',{3},'{4}','{5}','{6}')", tableName, SqlText(name), SqlText(type), count, SqlText(address), SqlText(person), SqlText(time));
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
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
        #endregion
        #region 批量添加应急物资
        /// <summary>
        /// 批量添加应急物资
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static object AddEmergencyMaterialDataList(Stream stream)
        {
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                using (StreamReader streamReader = new StreamReader(stream, Encoding.Default))
                {
                    NameValueCollection param = System.Web.HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                    //将Json字符串转换对象
                    List<EmergencyMaterialData> cdlList = JsonConvert.DeserializeObject<List<EmergencyMaterialData>>(param["params"]);
                    foreach (var item in cdlList)
                    {
                        // Reuses AddEmergencyMaterialData for each element of the params JSON
                        // array; per-item results are not inspected.
                        AddEmergencyMaterialData(item.name, item.type, item.count, item.address, item.person, item.time);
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
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 编辑应急物资
        /// <summary>
        /// 编辑应急物资
        /// </summary>
        /// <param name="ID">数据ID</param>
        /// <param name="name">物资名称</param>
        /// <param name="type">物资类型</param>
        /// <param name="count">数量</param>
        /// <param name="address">位置</param>
        /// <param name="person">录入人</param>
        /// <param name="time">录入时间</param>
        /// <returns></returns>
        public static object EditEmergencyMaterialData(int ID, string name, string type, int count, string address, string person, string time)
        {
            // Overwrites every column of the material with ID. No existence check is made, so an
            // absent table surfaces as the helper error -1001.
            string sql = "";
            string error = "";
            string tableName = "应急物资表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                sql = string.Format(@"update {0} set 物资名称 = '{1}',物资类型 = '{2}',库存数量 = {3},储存位置 = '{4}',录入人 = '{5}',录入时间 = '{6}' where ID = {7}", tableName, SqlText(name), SqlText(type), count, SqlText(address), SqlText(person), SqlText(time), ID);
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 删除应急物资
        /// <summary>
        /// 删除应急物资
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object DeleteEmergencyMaterialData(int ID)
        {
            string sql = "";
            string error = "";
            string tableName = "应急物资表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                //剔除
                sql = string.Format(@"delete from {0} where ID = {1}", tableName, ID);
                // Deletes by ID; an ID with no row deletes nothing and still reports success.
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #endregion

        #region 应急预案

        #region 获取应急预案
        /// <summary>
        /// 获取应急预案
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object GetEmgPlans(int ID)
        {
            // Lists emergency plans, one by ID when it is positive, and flags each with
            // hasSiteData when 应急现场信息表 has rows for its ID.
            string sql = "";
            string error = "";
            string emPlanTableName = "应急预案表";
            string siteInfoTableName = "应急现场信息表";
            ProductResults<EmgPlanItem> result = new ProductResults<EmgPlanItem>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(emPlanTableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (exist)
                {
                    sql = "select * from " + emPlanTableName + " where 1=1 " + (ID > 0 ? string.Format("and ID = {0}", ID) : "");
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                    sql = "select * from " + siteInfoTableName;
                    // A placeholder table with only a 预案ID column stands in when the site table is
                    // absent, so the Select filter below works and finds nothing.
                    DataTable dt2 = new DataTable();
                    dt2.Columns.Add("预案ID", typeof(int));
                    if (DataBaseHelper.ExistTable(siteInfoTableName, out error))
                        dt2 = DataBaseHelper.ExecuteDataTable(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1003";
                        result.errMsg = error;
                        return result;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        EmgPlanItem item = new EmgPlanItem();
                        item.ID = Convert.ToInt32(dr["ID"]);
                        item.name = dr["名称"].ToString(); ;
                        item.type = dr["类型"].ToString(); ;
                        item.person = dr["制定人"].ToString(); ;
                        item.time = dr["制定时间"].ToString(); ;
                        // 是否锁定 and 是否固化 are true only when their text is exactly "1"; NULL, which
                        // a new plan's insert leaves, reads as false.
                        item.locked = dr["是否锁定"].ToString() == "1" ? true : false;
                        item.solidified = dr["是否固化"].ToString() == "1" ? true : false;
                        result.data.Add(item);
                        // DataTable.Select filters in memory with the expression "预案ID = n", and
                        // any match sets hasSiteData. The item is already in the list, so setting
                        // the flag afterwards still shows in the result.
                        if (dt2.Select("预案ID = " + item.ID.ToString()).Length > 0)
                            item.hasSiteData = true;
                        else
                            item.hasSiteData = false;
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 添加应急预案
        /// <summary>
        /// 添加应急预案
        /// </summary>
        /// <param name="name">预案名称</param>
        /// <param name="type">类型</param>
        /// <param name="person">制定人</param>
        /// <param name="time">制定时间</param>
        /// <returns></returns>
        public static object AddEmgPlan(string name, string type, string person, string time)
        {
            // Creates a plan row and returns its new ID as the only data entry, creating 应急预案表
            // first if absent.
            string sql = "";
            string error = "";
            string tableName = "应急预案表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (!exist)
                {
                    sql = @"CREATE TABLE [dbo].[" + tableName + @"](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [名称] [varchar](50) NULL,
	                            [类型] [varchar](50) NULL,
	                            [制定人] [varchar](50) NULL,
	                            [制定时间] [varchar](50) NULL,
	                            [是否锁定] [int] NULL,
	                            [是否固化] [int] NULL,
                             CONSTRAINT [PK_应急方案表] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                    DataBaseHelper.ExecuteScalar(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
                // The batch inserts and then selects SCOPE_IDENTITY(), the identity value
                // generated in the current scope, which ExecuteScalar returns as the new plan's
                // ID. 是否锁定 and 是否固化 stay NULL.
                sql = @"insert into " + tableName + "([名称],[类型],[制定人],[制定时间]) values('" + SqlText(name) + "','" + SqlText(type) + "','" + SqlText(person) + "','" + SqlText(time) + "');select SCOPE_IDENTITY()";
                int id = Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql, out error));
                result.data.Add(id.ToString());
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1004";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 编辑应急预案
        /// <summary>
        /// 编辑应急预案
        /// </summary>
        /// <param name="ID">数据ID</param>
        /// <param name="name">预案名称</param>
        /// <param name="type">类型</param>
        /// <param name="person">制定人</param>
        /// <param name="time">制定时间</param>
        /// <returns></returns>
        public static object EditEmgPlan(int ID, string name, string type, string person, string time)
        {
            // Updates name, type, author and time of one plan. The update runs whether or not the
            // table exists, so an absent table surfaces as the update's error -1002.
            string sql = "";
            string error = "";
            string tableName = "应急预案表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                sql = string.Format("update {0} set [名称] = '{1}', [类型] = '{2}', [制定人] = '{3}', [制定时间] = '{4}' where ID = {5}", tableName, SqlText(name), SqlText(type), SqlText(person), SqlText(time), ID);
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 删除应急预案
        /// <summary>
        /// 删除应急预案
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object DeleteEmgPlan(int ID)
        {
            // Deletes a plan's site rows first and then the plan itself, each only when its table
            // exists, so no site rows are left pointing at a removed plan ID.
            string sql = "";
            string error = "";
            string emSiteTableName = "应急现场信息表";
            string emPlanTableName = "应急预案表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(emSiteTableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (exist)
                {
                    sql = string.Format("delete from {0} where 预案ID = {1}", emSiteTableName, ID);
                    DataBaseHelper.ExecuteNonQuery(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
                exist = DataBaseHelper.ExistTable(emPlanTableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = error;
                    return result;
                }
                if (exist)
                {
                    sql = string.Format("delete from {0} where ID = {1}", emPlanTableName, ID);
                    DataBaseHelper.ExecuteNonQuery(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1004";
                        result.errMsg = error;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1005";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 添加现场信息 - 单条
        /// <summary>
        /// 添加现场信息
        /// </summary>
        /// <param name="planId"></param>
        /// <param name="temperature"></param>
        /// <param name="isFlame"></param>
        /// <param name="isSmoke"></param>
        /// <param name="isAlarm"></param>
        /// <param name="time"></param>
        /// <param name="level"></param>
        /// <param name="type"></param>
        /// <param name="reduced"></param>
        /// <returns></returns>
        public static object AddSiteData(int planId, string temperature, string isFlame, string isSmoke, string isAlarm, string time, string level, string type, string reduced, string stepname, string roamData)
        {
            // Inserts one site-information row tied to planId, creating 应急现场信息表 first if absent;
            // every field except planId is stored as quoted text.
            string sql = "";
            string error = "";
            string tableName = "应急现场信息表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (!exist)
                {
                    sql = @"CREATE TABLE [dbo]." + tableName + @"(
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [现场温度] [varchar](50) NULL,
	                            [明火] [varchar](50) NULL,
	                            [烟气] [varchar](50) NULL,
	                            [火灾报警信号] [varchar](50) NULL,
	                            [开始时间] [varchar](2000) NULL,
	                            [应急响应级别] [varchar](50) NULL,
	                            [预案类型] [varchar](500) NULL,
	                            [15分钟后火势是否减小] [varchar](50) NULL,
                                [当前步骤] [varchar](50) NULL,
	                            [预案ID] [int] NULL,
	                            [漫游信息] [varchar](max) NULL,
                             CONSTRAINT [PK_现场信息表] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                    DataBaseHelper.ExecuteScalar(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
                // The eleven values map by position to the column list: {1} to {9} are the text
                // fields in order, {10} is planId unquoted, and {11} is the roaming data.
                sql = string.Format(@"insert into {0}([现场温度], [明火], [烟气], [火灾报警信号], [开始时间], [应急响应级别], [预案类型], [15分钟后火势是否减小],当前步骤,预案ID,漫游信息) 
                         values('{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}',{10},'{11}')", tableName,
                                                                                                   SqlText(temperature), SqlText(isFlame), SqlText(isSmoke), SqlText(isAlarm), SqlText(time), SqlText(level), SqlText(type), SqlText(reduced), SqlText(stepname), planId, SqlText(roamData));
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1003";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1004";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 添加现场信息 - PSOT
        /// <summary>
        /// 添加现场信息 - PSOT
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static object AddSiteDataPost(Stream stream)
        {

            // Decodes a form body with the platform default encoding and passes its named fields
            // to AddSiteData. A missing planId converts to 0, and SqlText passes a missing text
            // field through as null, which string.Format renders as an empty string.
            using (StreamReader streamReader = new StreamReader(stream, Encoding.Default))
            {
                NameValueCollection param = System.Web.HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                return AddSiteData(Convert.ToInt32(param["planId"]), param["temperature"], param["isFlame"], param["isSmoke"], param["isAlarm"], param["time"]
                                                      , param["level"], param["type"], param["reduced"], param["stepname"], param["roamData"]);
            }
        }
        #endregion

        #region 获取现场信息
        /// <summary>
        /// 获取现场信息
        /// </summary>
        /// <param name="planId">预案ID</param>
        /// <returns></returns>
        public static object GetSiteData(int planId)
        {
            string sql = "";
            string error = "";
            string tableName = "应急现场信息表";
            ProductResults<SiteDataItem> result = new ProductResults<SiteDataItem>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (exist)
                {

                    // Returns every site row for the plan ID; the order is not specified.
                    sql = string.Format(@"select * from {0} where 预案ID = {1}", tableName, planId);
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        SiteDataItem item = new SiteDataItem()
                        {
                            id = Convert.ToInt32(dr["ID"]),
                            planId = Convert.ToInt32(dr["预案ID"]),
                            temperature = Convert.ToString(dr["现场温度"]),
                            isFlame = Convert.ToString(dr["明火"]),
                            isSmoke = Convert.ToString(dr["烟气"]),
                            isAlarm = Convert.ToString(dr["火灾报警信号"]),
                            time = Convert.ToString(dr["开始时间"]),
                            level = Convert.ToString(dr["应急响应级别"]),
                            type = Convert.ToString(dr["预案类型"]),
                            reduced = Convert.ToString(dr["15分钟后火势是否减小"]),
                            stepname = Convert.ToString(dr["当前步骤"]),
                            roamData = Convert.ToString(dr["漫游信息"])
                        };
                        result.data.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 锁定应急预案
        /// <summary>
        /// 锁定应急预案
        /// </summary>
        /// <param name="ID">预案ID</param>
        /// <returns></returns>
        public static object LockEmgPlan(int ID)
        {
            string sql = "";
            string error = "";
            string tableName = "应急预案表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                // Sets 是否锁定 to 1. An unknown ID changes nothing but reports success.
                sql = string.Format("update {0} set [是否锁定] = 1 where ID = {1}", tableName, ID);
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 固化应急预案
        /// <summary>
        /// 固化应急预案
        /// </summary>
        /// <param name="ID">预案ID</param>
        /// <returns></returns>
        public static object SolidifyEmgPlan(int ID)
        {
            string sql = "";
            string error = "";
            string tableName = "应急预案表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                // Sets 是否固化 to 1 for the plan; there is no method here that sets it back.
                sql = string.Format("update {0} set [是否固化] = 1 where ID = {1}", tableName, ID);
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #endregion

        /// <summary>
        /// 最优路径规划
        /// </summary>
        /// <param name="startPnt"></param>
        /// <param name="pointList"></param>
        /// <returns></returns>
        public static object RoutePlaningAnalyze(string startPnt, string pointList)
        {
            // Wraps RoutePlaningAnalyzeClient: the start point and the point list go to its
            // constructor, and its single paths result becomes the only data item.
            ProductResults<GalleryPathAnlyResult> result = new ProductResults<GalleryPathAnlyResult>();

            try
            {
                RoutePlaningAnalyzeClient client = new RoutePlaningAnalyzeClient(startPnt, pointList);
                result.data.Add(client.GetPaths());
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
        /// 表Roam中添加参数信息
        /// </summary>
        /// <param name="tableName"></param>
        public static void alterColumn(string tableName)
        {
            // Adds each of 路径显示, 俯仰角, 方位角, 距离 and 图层信息 to the given table when that column is
            // absent, so GetRoamData can read them.
            string sql = "";
            string error;
            bool exist = DataBaseHelper.ExistColumn(tableName, "路径显示", out error);
            if (!exist)
            {
                sql = "alter Table " + tableName + " add 路径显示 [smallint] NULL";
                DataBaseHelper.ExecuteScalar(sql);
            }
            exist = DataBaseHelper.ExistColumn(tableName, "俯仰角", out error);
            if (!exist)
            {
                sql = "alter Table " + tableName + " add 俯仰角 [varchar](100) null";
                DataBaseHelper.ExecuteScalar(sql);
            }
            exist = DataBaseHelper.ExistColumn(tableName, "方位角", out error);
            if (!exist)
            {
                sql = "alter Table " + tableName + " add 方位角 [varchar](100) null";
                DataBaseHelper.ExecuteScalar(sql);
            }
            exist = DataBaseHelper.ExistColumn(tableName, "距离", out error);
            if (!exist)
            {
                sql = "alter Table " + tableName + " add 距离 [varchar](100) null";
                DataBaseHelper.ExecuteScalar(sql);
            }
            exist = DataBaseHelper.ExistColumn(tableName, "图层信息", out error);
            if (!exist)
            {
                sql = "alter Table " + tableName + " add 图层信息 [varchar](5000) null";
                DataBaseHelper.ExecuteScalar(sql);
            }
        }

        #region 获取漫游方案
        /// <summary>
        /// 获取漫游方案
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object GetRoamData(int ID)
        {
            // Returns roaming plans from 应急漫游方案表, one by ID when it is positive, else all; the
            // column additions run before the read.
            string sql = "";
            string error = "";
            string tableName = "应急漫游方案表";
            ProductResults<RoamData> result = new ProductResults<RoamData>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                // Runs the column additions before checking exist, so an existing table without
                // those columns gains them before its rows are read.
                alterColumn(tableName);
                if (exist)
                {
                    sql = "select * from " + tableName + " where 1=1 " + (ID > 0 ? string.Format("and ID = {0}", ID) : "");
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        RoamData item = new RoamData();
                        item.ID = Convert.ToInt32(dr["ID"]);
                        item.planName = dr["方案名称"].ToString();
                        item.model = dr["模型"].ToString(); ;
                        item.route = dr["路径"].ToString(); ;
                        item.isVisible = dr["路径显示"].ToString();
                        item.angel = dr["视角"].ToString();
                        item.speed = dr["速度"].ToString();
                        // 循环移动 is read with Convert.ToInt32 while the other fields are copied as
                        // text; 视角 goes into the angel property.
                        item.isLoop = Convert.ToInt32(dr["循环移动"]);
                        item.pitch = dr["俯仰角"].ToString();
                        item.heading = dr["方位角"].ToString();
                        item.range = dr["距离"].ToString();
                        item.layerInfo = dr["图层信息"].ToString();
                        result.data.Add(item);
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
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 添加漫游方案
        /// <summary>
        /// 添加漫游方案
        /// </summary>
        /// <returns></returns>
        public static object AddRoamData(int ID, string type, string planName, string model, string route, string isVisible, string angle, string speed, int isLoop, string pitch, string heading, string range, string layerInfo, string encryption)
        {
            // type "add" inserts a new plan, and any other value updates the plan with ID. With
            // encryption "1", route arrives Base64-encoded and is decoded before use.
            string sql = "";
            string error = "";
            string tableName = "应急漫游方案表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                //将route从base64转为解码
                if ("1".Equals(encryption) && !string.IsNullOrEmpty(route))
                {
                    // route is decoded in three stages: Base64 to bytes, bytes to UTF-8 text, then
                    // URL decoding of that text. Invalid Base64 throws and is reported as -1001.
                    byte[] bytes = Convert.FromBase64String(route);
                    route = Encoding.UTF8.GetString(bytes);
                    route = System.Web.HttpUtility.UrlDecode(route);
                    // The two listed bytes are decoded as UTF-8, and every occurrence of the
                    // resulting text in route is replaced with an ordinary space.
                    byte[] byteses = new byte[2] { 194, 160 };
                    string newchr = System.Text.Encoding.GetEncoding("UTF-8").GetString(byteses);
                    route = route.Replace(newchr, " ");
                }

                bool exist = DataBaseHelper.ExistTable(tableName, out error);

                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (!exist)
                {
                    sql = @"CREATE TABLE [dbo].[" + tableName + @"](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
                                [方案名称] [varchar](200) NULL,
                                [模型] [varchar](200) NULL,
	                            [路径] [varchar](MAX) NULL,
                                [路径显示] [varchar](200) NULL,
	                            [视角] [varchar](200) NULL,
	                            [速度] [varchar](200) NULL,
                                [循环移动] [smallint] NULL,
                                [俯仰角] [varchar](100) NULL,
                                [方位角] [varchar](100) NULL,
                                [距离] [varchar](100) NULL,
                                [图层信息] varchar(5000) NULL,
                             CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    DataBaseHelper.ExecuteScalar(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
                // The column additions run after the create step too, so an existing table without
                // those columns gains them before the write.
                alterColumn(tableName);
                string sql2 = "";
                if (type == "add")
                {
                    // route is placed into the statement without quotes or doubling, so the
                    // caller's value, after any decoding, must already be a complete SQL
                    // expression such as a quoted string literal. Every other text value is quoted
                    // after SqlText.
                    sql2 = string.Format(@"insert into {0}(方案名称,模型,路径,路径显示,视角,速度,循环移动,俯仰角,方位角,距离,图层信息) 
                                  values('{1}','{2}',{3},'{4}','{5}','{6}',{7},'{8}','{9}','{10}','{11}')",
                              tableName, SqlText(planName), SqlText(model), route, SqlText(isVisible), SqlText(angle), SqlText(speed), isLoop, SqlText(pitch), SqlText(heading), SqlText(range), SqlText(layerInfo));
                }
                else
                {
                    // Updates all columns of the plan with ID, placing values the same way as the
                    // insert, including the unquoted route.
                    sql2 = string.Format(@"update {0} set 
                                    方案名称 = '{1}',
                                    模型 = '{2}',
                                    路径 = {3} ,
                                    路径显示 = '{4}' ,
                                    视角 = '{5}',
                                    速度 = '{6}',
                                    循环移动 = {7},
                                    俯仰角 = '{8}',
                                    方位角 = '{9}',
                                    距离 = '{10}' ,
                                    图层信息 = '{11}' 
                                  where ID = {12}", tableName, SqlText(planName), SqlText(model), route, SqlText(isVisible), SqlText(angle), SqlText(speed), isLoop, SqlText(pitch), SqlText(heading), SqlText(range), SqlText(layerInfo), ID);

                }
                DataBaseHelper.ExecuteNonQuery(sql2, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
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
        #endregion

        #region 删除漫游方案
        /// <summary>
        /// 删除漫游方案
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object DeleteRoamData(int ID)
        {
            string sql = "";
            string error = "";
            string tableName = "应急漫游方案表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                // Deletes one plan by ID without a table check; an absent table surfaces as the
                // helper error -1001.
                sql = string.Format(@"delete from {0} where ID = {1}", tableName, ID);
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 获取电子方案
        /// <summary>
        /// 获取电子方案
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object GetFenceData(int ID)
        {
            // Returns electric-fence plans from 电子围栏方案表, one by ID when it is positive, else all;
            // every field is returned as text.
            string sql = "";
            string error = "";
            string tableName = "电子围栏方案表";
            ProductResults<FenceData> result = new ProductResults<FenceData>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (exist)
                {
                    sql = "select * from " + tableName + " where 1=1 " + (ID > 0 ? string.Format("and ID = {0}", ID) : "");
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }

                    foreach (DataRow dr in dt.Rows)
                    {
                        FenceData item = new FenceData();
                        item.ID = Convert.ToInt32(dr["ID"]);
                        item.planName = dr["方案名称"].ToString();
                        item.maxHeight = dr["高度"].ToString();
                        item.wallType = dr["效果"].ToString(); ;
                        item.pointArr = dr["轨迹"].ToString();
                        item.minimumHeights = dr["最小高度"].ToString();
                        item.speed = dr["速度"].ToString(); ;
                        result.data.Add(item);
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
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #region 添加电子方案
        /// <summary>
        /// 添加电子方案
        /// </summary>
        /// <returns></returns>
        public static object AddFenceData(int ID, string type, string planName, string maxHeight, string wallType, string pointArr, string minimumHeights, string speed)
        {
            // type "add" inserts, and any other value updates the plan with ID; the table is
            // created first if absent.
            string sql = "";
            string error = "";
            string tableName = "电子围栏方案表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                bool exist = DataBaseHelper.ExistTable(tableName, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (!exist)
                {
                    sql = @"CREATE TABLE [dbo].[" + tableName + @"](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
                                [方案名称] [varchar](200) NULL,
                                [高度] [varchar](200) NULL,
	                            [效果] [varchar](200) NULL,
                                [轨迹] [varchar](MAX) NULL,
	                            [最小高度] [varchar](MAX) NULL,
	                            [速度] [varchar](200) NULL,
                             CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    DataBaseHelper.ExecuteScalar(sql, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = error;
                        return result;
                    }
                }
                string sql2 = "";
                if (type == "add")
                {
                    // pointArr and minimumHeights are inserted without quotes, so each must
                    // already be a complete SQL expression such as a quoted literal; the other
                    // values are quoted after doubling.
                    sql2 = "insert into " + tableName + @"(方案名称,高度,效果,轨迹,最小高度,速度) 
                                  values('" + SqlText(planName) + "','" + SqlText(maxHeight) + "','" + SqlText(wallType) + "'," + pointArr + "," + minimumHeights + ",'" + SqlText(speed) + "')";
                }
                else
                {
                    // The update places pointArr and minimumHeights the same unquoted way as the
                    // insert.
                    sql2 = string.Format(@"update {0} set 
                                    方案名称 = '{1}',
                                    高度 = '{2}',
                                    效果 = '{3}' ,
                                    轨迹 = {4} ,
                                    最小高度 = {5},
                                    速度 = '{6}'
                                  where ID = {7}", tableName, SqlText(planName), SqlText(maxHeight), SqlText(wallType), pointArr, minimumHeights, SqlText(speed), ID);

                }
                DataBaseHelper.ExecuteNonQuery(sql2, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1002";
                    result.errMsg = error;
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
        #endregion

        #region 删除电子方案
        /// <summary>
        /// 删除电子方案
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object DeleteFenceData(int ID)
        {
            string sql = "";
            string error = "";
            string tableName = "电子围栏方案表";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                // Deletes one fence plan by ID; an unknown ID still reports success.
                sql = string.Format(@"delete from {0} where ID = {1}", tableName, ID);
                DataBaseHelper.ExecuteNonQuery(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        #endregion

        #endregion

        #region 动态配置
        /// <summary>
        /// 发布抢修指挥平台三维动态配置
        /// </summary>
        /// <param name="client">客户端名称</param>
        /// <param name="config">configJSON包含的modules</param>
        /// <returns></returns>
        public static object EditGlobalConfig(string client, string config)
        {
            // Merges posted 3D settings into the ConfigJSON of the map configuration linked to a
            // client through CIV_WEBSITES, then writes the merged JSON back. An empty client or
            // config, or a client with no ConfigJSON, returns success without changes.
            ProductResults<string> result = new ProductResults<string>();
            string error = "";
            try
            {
                if (!string.IsNullOrEmpty(client) && !string.IsNullOrEmpty(config))
                {
                    // The subquery returns the client's MapConfigID. If more than one website row
                    // exists for the client, the scalar subquery fails with an error.
                    string sql = @"SELECT ConfigJSON FROM [CIV_MAPCONFIGS] where ID = (select MapConfigID from CIV_WEBSITES where Client = '" + SqlText(client) + "')";
                    object obj = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        result.success = false;
                        result.statusCode = "-1001";
                        result.errMsg = error;
                        return result;
                    }
                    // A null scalar means no configuration row was found, and nothing is written.
                    if (obj != null)
                    {
                        string str = obj.ToString();//数据库中configjson

                        // o is the stored document and o2 the posted one; both must parse as JSON
                        // objects.
                        Newtonsoft.Json.Linq.JObject o = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(str);//configjson
                        Newtonsoft.Json.Linq.JObject o2 = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(config);//接口中的

                        //配置节点viewpoint属性translateIndexs为空
                        try
                        {
                            // config3d.viewpoint must exist. If it has no values it is replaced by
                            // an object holding translateIndexs, and translateIndexs is then set
                            // to null either way. A missing config3d makes the indexing throw,
                            // which is reported as -1002.
                            if (!o["config3d"]["viewpoint"].HasValues)
                            {
                                o["config3d"]["viewpoint"] = new Newtonsoft.Json.Linq.JObject();
                                o["config3d"]["viewpoint"]["translateIndexs"] = new Newtonsoft.Json.Linq.JObject();
                            }
                            o["config3d"]["viewpoint"]["translateIndexs"] = null;
                        }
                        catch (Exception ex)
                        {
                            result.success = false;
                            result.statusCode = "-1002";
                            result.errMsg = ex.Message;
                            return result;
                        }
                        try
                        {
                            // globalConfig is replaced wholesale by the posted object, so keys
                            // absent from the post are removed from the stored config.
                            if (!o["config3d"]["globalConfig"].HasValues)
                            {
                                o["config3d"]["globalConfig"] = new Newtonsoft.Json.Linq.JObject();
                            }
                            o["config3d"]["globalConfig"] = o2;
                        }
                        catch (Exception ex)
                        {
                            result.success = false;
                            result.statusCode = "-1003";
                            result.errMsg = ex.Message;
                            return result;
                        }

                        //viewparam

                        try
                        {
                            // viewpoint.viewParam takes the posted viewParam; if the post lacks
                            // it, o2["viewParam"] is null and the property ends up null.
                            o["config3d"]["viewpoint"]["viewParam"] = o2["viewParam"];
                        }
                        catch (Exception ex)
                        {
                            result.success = false;
                            result.statusCode = "-1004";
                            result.errMsg = ex.Message;
                            return result;
                        }
                        //将配置文件再保存到数据库，
                        sql = "update CIV_MAPCONFIGS set ConfigJSON = '" + SqlText(JsonConvert.SerializeObject(o)) + "' where ID = (select MapConfigID from CIV_WEBSITES where Client = '" + SqlText(client) + "')";
                        // Serializes the merged object, doubles its quotes and stores it on the
                        // same configuration row that was selected by client.
                        DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.WorkflowConnectionString, out error);
                        if (!string.IsNullOrEmpty(error))
                        {
                            result.success = false;
                            result.statusCode = "-1005";
                            result.errMsg = error;
                            return result;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1006";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        /// <summary>
        /// 发布抢修指挥平台三维动态配置Post
        /// </summary>
        /// <param name="client">客户端名称</param>
        /// <param name="stream">configJSON包含的modules</param>
        /// <returns></returns>
        public static object EditGlobalConfigPost(string client, Stream stream)
        {
            // Reads the form body and passes its config field to EditGlobalConfig along with
            // client. A missing field gives null, which EditGlobalConfig treats as nothing to do.
            using (StreamReader streamReader = new StreamReader(stream, Encoding.Default))
            {
                NameValueCollection param = System.Web.HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                return EditGlobalConfig(client, param["config"]);
            }
        }
        #endregion

        #region 资产汇总
        /// <summary>
        /// Builds an asset summary for one map service layer by querying the feature-class tables
        /// of the database at con directly. Pipe classes (FType 2) give total length in km, other
        /// classes give item counts, optionally limited to a CreateTime range. Setup failures
        /// return the summary with an empty feature list rather than throwing.
        /// </summary>
        public static SummaryData EquipmentCollectSingle(string startTime, string endTime, string mapServerName, string layerId, string con, string companyName)
        {
            string error = "";
            SummaryData result = new SummaryData();
            result.mapServerName = mapServerName;
            result.companyName = companyName;
            result.layerId = layerId;
            result.materialStatisticInfo = null;
            result.diameterStatisticInfo = null;
            FeatureSet fs = new FeatureSet();
            fs.features = new List<Feature>();
            result.equipmentCollectInfo = fs;

            // The schema holding MPDB_FCLS is looked up first because the later table names are
            // qualified with it.
            string SchemaName = "";
            string sql = "select schema_name(schema_id) from sys.tables where name = 'MPDB_FCLS'";
            try
            {
                using (SqlConnection conn = new SqlConnection(con))
                {
                    conn.Open();//打开连接
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        // The lookup may take at most one second. A timeout or a missing table
                        // throws into the catch, which returns the empty summary.
                        cmd.CommandTimeout = 1;
                        SchemaName = cmd.ExecuteScalar().ToString();
                    }
                }

            }
            catch (Exception)
            {
                return result;
            }
            // Lists feature classes whose GnetID is above 0.
            sql = "select FCLSID,NAME,FType from [" + SchemaName + "].[MPDB_FCLS] where GnetID > 0";
            // When both a map service and a layer are given, the list is narrowed to the layer's
            // geomNetClsId; otherwise every class with GnetID above 0 is summarized.
            if (!(string.IsNullOrEmpty(mapServerName) || string.IsNullOrEmpty(layerId)))
            {
                fs.layerId = Convert.ToInt32(layerId);
                MapServiceInfo info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                LayerDetails layer = info.GetLayerDetails(Convert.ToInt32(layerId));
                if (layer != null && !string.IsNullOrEmpty(layer.geomNetClsId.ToString()))
                    sql += " and GnetID = " + layer.geomNetClsId.ToString();
            }
            // Ordering by fType keeps rows of the same kind together in the result.
            sql += " order by fType";
            DataTable dtFCLS = DataBaseHelper.ExecuteDataTable(sql, con, out error);
            if (!string.IsNullOrEmpty(error))
            {
                return result;
            }
            sql = "";
            foreach (DataRow dr in dtFCLS.Rows)
            {
                string name = dr["NAME"].ToString();
                // Classes whose NAME contains toponod in any letter case are skipped.
                if (name.ToLower().Contains("toponod"))
                    continue;
                // Each class's attributes sit in a table named MA plus its FCLSID, so FCLSID 12
                // gives MA12.
                string tableName = "MA" + dr["FCLSID"].ToString();
                string t = dr["FType"].ToString();
                string condition = "";
                // A class table with a CreateTime column gets the optional time filter; an error
                // from the column lookup skips the class entirely.
                bool exist = DataBaseHelper.ExistColumn(tableName, "CreateTime", con, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    continue;
                }
                if (exist)
                {
                    // An empty startTime or endTime leaves that side of the filter open; only
                    // startTime 2024-01-01 gives and CreateTime >= '2024-01-01'.
                    condition = string.IsNullOrEmpty(startTime) ? "" : " and CreateTime >= '" + SqlText(startTime) + "' ";
                    condition += string.IsNullOrEmpty(endTime) ? "" : " and CreateTime <= '" + SqlText(endTime) + "' ";
                }
                if (t == "2")
                {
                    // The length column is found by trying 管长, then 长度, then 管线长度; the first that
                    // exists is summed.
                    string field = "管长";
                    bool exist2 = DataBaseHelper.ExistColumn(tableName, field, con, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        continue;
                    }
                    if (!exist2)
                    {
                        field = "长度";
                        exist2 = DataBaseHelper.ExistColumn(tableName, field, con, out error);
                        if (!string.IsNullOrEmpty(error))
                        {
                            continue;
                        }
                    }
                    if (!exist2)
                    {
                        field = "管线长度";
                        exist2 = DataBaseHelper.ExistColumn(tableName, field, con, out error);
                        if (!string.IsNullOrEmpty(error))
                        {
                            continue;
                        }
                    }
                    if (exist2)
                    {
                        if (exist)
                        {
                            if (string.IsNullOrEmpty(condition))
                            {
                                // Sums the length column as float, divides by 1000 and keeps three
                                // decimals, labelled with the class name and (km); a column total
                                // of 12345 gives 12.345.
                                sql += string.Format("select Convert(decimal(38,3),isnull(sum(convert(float,{0})),0)/1000) 统计结果,'{1}(km)' 统计内容,{2} fType from MA{3}", field, name, t, dr["FCLSID"]);
                            }
                            else
                            {
                                sql += string.Format("select Convert(decimal(38,3),isnull(sum(convert(float,{0})),0)/1000) 统计结果,'{1}(km)' 统计内容,{2} fType from MA{3} where 1=1 {4}", field, name, t, dr["FCLSID"], condition);
                            }
                        }
                        else
                        {
                            // A pipe class whose table lacks CreateTime contributes a 0 row rather
                            // than a total.
                            sql += "select 0 统计结果,'" + name + "(km)' 统计内容," + t + " fType ";
                        }
                    }
                    else
                    {
                        // A pipe class with none of the three length columns also contributes a 0
                        // row.
                        sql += "select 0 统计结果,'" + name + "(km)' 统计内容," + t + " fType ";
                    }
                }
                else
                {
                    if (exist)
                    {
                        if (string.IsNullOrEmpty(condition))
                        {
                            // Non-pipe classes contribute a row count labelled with (个).
                            sql += string.Format("select count(1) 统计结果,'{0}(个)' 统计内容,{1} fType from MA{2}", name, t, dr["FCLSID"]);
                        }
                        else
                        {
                            sql += string.Format("select count(1) 统计结果,'{0}(个)' 统计内容,{1} fType from MA{2} where 1=1 {3}", name, t, dr["FCLSID"], condition);
                        }
                    }
                    else
                    {
                        sql += "select 0 统计结果,'" + name + "(个)' 统计内容," + t + " fType ";
                    }
                }
                // Every part ends with " union all "; the trailing one is removed after the loop.
                sql += " union all ";
            }
            // " union all " is 11 characters, so dropping the last 10 removes the keyword and
            // leaves a trailing space, which SQL ignores.
            if (!string.IsNullOrEmpty(sql))
                sql = sql.Substring(0, sql.Length - 10);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, con, out error);
            if (!string.IsNullOrEmpty(error))
            {
                return result;
            }
            // Running totals for the two summary rows appended after the class rows.
            int devCount = 0;
            double pipeLength = 0;
            //设置对象列表数据值
            foreach (DataRow dr in dt.Rows)
            {
                string t = dr["fType"].ToString();
                Feature attr = new Feature();
                attr.attributes = new Dictionary<string, object>();
                attr.attributes.Add("统计内容", dr["统计内容"]);
                attr.attributes.Add("统计结果", dr["统计结果"]);
                fs.features.Add(attr);
                // fType "1" adds to devCount, and every other fType adds to pipeLength. Rows of
                // 12.5 km and 3.2 km with fType 2 and 40 items with fType 1 give 15.7 and 40.
                if (t == "1")
                    devCount += Convert.ToInt32(dr["统计结果"]);
                else
                    pipeLength += Convert.ToDouble(dr["统计结果"]);
            }
            // The two total rows are added only when the union returned at least one row.
            if (dt.Rows.Count > 0)
            {
                Feature attr2 = new Feature();
                attr2.attributes = new Dictionary<string, object>();
                attr2.attributes.Add("统计内容", "管长总和(km)");
                attr2.attributes.Add("统计结果", pipeLength);
                fs.features.Add(attr2);

                Feature attr3 = new Feature();
                attr3.attributes = new Dictionary<string, object>();
                attr3.attributes.Add("统计内容", "设备总数(个)");
                attr3.attributes.Add("统计结果", devCount);
                fs.features.Add(attr3);
            }
            return result;
        }
        /// <summary>
        /// 资产汇总计算
        /// </summary>
        /// <returns></returns>
        public static object EquipmentCollect(string startTime, string endTime)
        {
            // Runs EquipmentCollectSingle for every 资产汇总表 row with needSync 0, using the
            // connection string registered for each map service name, giving one item per row.
            ProductResults<SummaryData> result = new ProductResults<SummaryData>();
            string error = "";
            DataTable dt = DataBaseHelper.ExecuteDataTable("select mapServerName,layerId,companyName from 资产汇总表 where needSync = 0", out error);
            if (!string.IsNullOrEmpty(error))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = error;
                return result;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string mapServerName = dt.Rows[i]["mapServerName"].ToString();
                string layerId = dt.Rows[i]["layerId"].ToString();
                string con = ConnectionStringManager.GetConnString(mapServerName);
                string companyName = dt.Rows[i]["companyName"].ToString();
                try
                {
                    SummaryData sd = EquipmentCollectSingle(startTime, endTime, mapServerName, layerId, con, companyName);
                    result.data.Add(sd);
                }
                catch (Exception)
                {
                    // A layer that throws is skipped, so result.data can hold fewer items than
                    // there were rows.
                    continue;
                }
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        /// <summary>
        /// 保存七类数据
        /// </summary>
        /// <returns></returns>
        public static object SaveCollectData(bool saveSingle)
        {
            // Recomputes material, diameter and equipment statistics per layer listed in 资产汇总表 and
            // stores them as JSON, clearing needSync. saveSingle limits the work to rows flagged
            // needSync 1; otherwise every row is refreshed.
            string sql = "";
            string error = "";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                if (saveSingle)
                    sql = "select mapServerName,layerID from 资产汇总表 where needSync = 1";
                else
                    sql = "select mapServerName,layerID from 资产汇总表";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    string mapServerName = dr["mapServerName"].ToString();
                    string layerId = dr["layerID"].ToString();
                    FeatureSet materialStatisticInfo = new FeatureSet()
                    {
                        features = new List<Feature>()
                    };
                    FeatureSet diameterStatisticInfo = new FeatureSet()
                    {
                        features = new List<Feature>()
                    };
                    FeatureSet equipmentCollectInfo = new FeatureSet()
                    {
                        features = new List<Feature>()
                    };
                    // Material and diameter statistics both sum 管长, grouped by 管材 and then by 管径,
                    // over the whole layer with no geometry or where filter.
                    string statisticField = "管长";
                    string statisticType = "sum";
                    string groupField = "管材";
                    string geometry = "";
                    string geometryType = "";
                    string where = "";
                    materialStatisticInfo = SimpleStatistics(mapServerName, layerId, statisticField, statisticType, groupField, geometry, geometryType, where);
                    groupField = "管径";
                    diameterStatisticInfo = SimpleStatistics(mapServerName, layerId, statisticField, statisticType, groupField, geometry, geometryType, where);
                    // Equipment collection goes through QueryOperClient. Any failure is swallowed
                    // and leaves the empty set, which is then not written.
                    try
                    {
                        MapServiceInfo msinfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                        QueryOperClient qoClient = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());
                        Geometry g = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
                        equipmentCollectInfo = qoClient.EquipmentCollect(msinfo.mapName, int.Parse(layerId), g, geometryType);
                    }
                    catch
                    { }
                    // The three JSON texts are bound as parameters, while mapServerName and
                    // layerId are placed into the source row as literal text and a number.
                    SqlParameter[] para = new SqlParameter[3]{
                        new SqlParameter("@materialStatisticInfo",JsonConvert.SerializeObject(materialStatisticInfo)),
                        new SqlParameter("@diameterStatisticInfo",JsonConvert.SerializeObject(diameterStatisticInfo)),
                        new SqlParameter("@equipmentCollectInfo",JsonConvert.SerializeObject(equipmentCollectInfo))
                    };
                    // The MERGE has only a when matched clause, so it updates existing rows with
                    // the same mapServerName and layerId and never inserts.
                    sql = @"merge into 资产汇总表 local
                             using(
                                select '" + mapServerName + @"' mapServerName, " + layerId + @" layerId,
                                    @materialStatisticInfo materialStatisticInfo,@diameterStatisticInfo diameterStatisticInfo,@equipmentCollectInfo equipmentCollectInfo,
                                    0 needSync 
                             ) remote
                            on remote.mapServerName = local.mapServerName and remote.layerId = local.layerId
                            when matched then update set";
                    // Only non-empty statistics are assigned, so a failed computation keeps the
                    // stored JSON. When only the diameter set is non-empty the tail reads update
                    // set diameterStatisticInfo = remote.diameterStatisticInfo, needSync =
                    // remote.needSync;
                    bool hasStatistics = false;
                    if (materialStatisticInfo.features != null && materialStatisticInfo.features.Count > 0)
                    {
                        sql += " materialStatisticInfo = remote.materialStatisticInfo,";
                        hasStatistics = true;
                    }
                    if (diameterStatisticInfo.features != null && diameterStatisticInfo.features.Count > 0)
                    {
                        sql += " diameterStatisticInfo = remote.diameterStatisticInfo,";
                        hasStatistics = true;
                    }
                    if (equipmentCollectInfo.features != null && equipmentCollectInfo.features.Count > 0)
                    {
                        sql += "equipmentCollectInfo = remote.equipmentCollectInfo,";
                        hasStatistics = true;
                    }
                    if (hasStatistics)
                    {
                        sql += " needSync = remote.needSync;";
                    }
                    else
                    {
                        // With no statistics at all, the row is left untouched and keeps its
                        // needSync flag as it was.
                        continue;
                    }
                    try
                    {
                        // Both the merge result and its exceptions are ignored per row, so one
                        // failing layer does not stop the rest.
                        DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, para, out error);
                    }
                    catch
                    { }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        /// <summary>
        /// 保存八类数据
        /// </summary>
        /// <returns></returns>
        public static object SaveCollectAllData(bool saveSingle, string materialGroupField, string diameterGroupField, string ageGroupField, string statisticField, string statisticType)
        {
            // Same refresh as SaveCollectData with an extra age statistic and configurable group
            // fields, statistic field and statistic type. Empty arguments fall back to 管材, 管径, 管龄,
            // 管长 and sum.
            string sql = "";
            string error = "";
            ProductResults<string> result = new ProductResults<string>();
            try
            {
                if (saveSingle)
                    sql = "select mapServerName,layerID from 资产汇总表 where needSync = 1";
                else
                    sql = "select mapServerName,layerID from 资产汇总表";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = error;
                    return result;
                }
                if (string.IsNullOrEmpty(materialGroupField))
                {
                    materialGroupField = "管材";
                }
                if (string.IsNullOrEmpty(diameterGroupField))
                {
                    diameterGroupField = "管径";
                }
                if (string.IsNullOrEmpty(ageGroupField))
                {
                    ageGroupField = "管龄";
                }
                if (string.IsNullOrEmpty(statisticField))
                {
                    statisticField = "管长";
                }
                if (string.IsNullOrEmpty(statisticType))
                {
                    statisticType = "sum";
                }
                foreach (DataRow dr in dt.Rows)
                {
                    string mapServerName = dr["mapServerName"].ToString();
                    string layerId = dr["layerID"].ToString();
                    FeatureSet materialStatisticInfo = new FeatureSet()
                    {
                        features = new List<Feature>()
                    };
                    FeatureSet diameterStatisticInfo = new FeatureSet()
                    {
                        features = new List<Feature>()
                    };
                    FeatureSet equipmentCollectInfo = new FeatureSet()
                    {
                        features = new List<Feature>()
                    };
                    FeatureSet ageStatisticInfo = new FeatureSet()
                    {
                        features = new List<Feature>()
                    };
                    string geometry = "";
                    string geometryType = "";
                    string where = "";
                    materialStatisticInfo = SimpleStatistics(mapServerName, layerId, statisticField, statisticType, materialGroupField, geometry, geometryType, where);
                    diameterStatisticInfo = SimpleStatistics(mapServerName, layerId, statisticField, statisticType, diameterGroupField, geometry, geometryType, where);
                    // Each of the three grouped statistics uses the same statisticField and
                    // statisticType, differing only in the group field.
                    ageStatisticInfo = SimpleStatistics(mapServerName, layerId, statisticField, statisticType, ageGroupField, geometry, geometryType, where);
                    try
                    {
                        MapServiceInfo msinfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                        QueryOperClient qoClient = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());
                        Geometry g = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
                        equipmentCollectInfo = qoClient.EquipmentCollect(msinfo.mapName, int.Parse(layerId), g, geometryType);
                    }
                    catch
                    { }
                    SqlParameter[] para = new SqlParameter[4]{
                        new SqlParameter("@materialStatisticInfo",JsonConvert.SerializeObject(materialStatisticInfo)),
                        new SqlParameter("@diameterStatisticInfo",JsonConvert.SerializeObject(diameterStatisticInfo)),
                        new SqlParameter("@equipmentCollectInfo",JsonConvert.SerializeObject(equipmentCollectInfo)),
                        new SqlParameter("@ageStatisticInfo",JsonConvert.SerializeObject(ageStatisticInfo))
                    };
                    // Binds four JSON parameters; the merge still updates matched rows only,
                    // setting only non-empty statistics plus needSync 0.
                    sql = @"merge into 资产汇总表 local
                             using(
                                select '" + mapServerName + @"' mapServerName, " + layerId + @" layerId,
                                    @materialStatisticInfo materialStatisticInfo,@diameterStatisticInfo diameterStatisticInfo,@equipmentCollectInfo equipmentCollectInfo,@ageStatisticInfo ageStatisticInfo,
                                    0 needSync 
                             ) remote
                            on remote.mapServerName = local.mapServerName and remote.layerId = local.layerId
                            when matched then update set";
                    bool hasStatistics = false;
                    if (materialStatisticInfo.features != null && materialStatisticInfo.features.Count > 0)
                    {
                        sql += " materialStatisticInfo = remote.materialStatisticInfo,";
                        hasStatistics = true;
                    }
                    if (diameterStatisticInfo.features != null && diameterStatisticInfo.features.Count > 0)
                    {
                        sql += " diameterStatisticInfo = remote.diameterStatisticInfo,";
                        hasStatistics = true;
                    }
                    if (equipmentCollectInfo.features != null && equipmentCollectInfo.features.Count > 0)
                    {
                        sql += "equipmentCollectInfo = remote.equipmentCollectInfo,";
                        hasStatistics = true;
                    }
                    // ageStatisticInfo is assigned only when non-empty, like the other sets.
                    if (ageStatisticInfo.features != null && ageStatisticInfo.features.Count > 0)
                    {
                        sql += "ageStatisticInfo = remote.ageStatisticInfo,";
                        hasStatistics = true;
                    }
                    if (hasStatistics)
                    {
                        sql += " needSync = remote.needSync;";
                    }
                    else
                    {
                        continue;
                    }
                    try
                    {
                        DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, para, out error);
                    }
                    catch
                    { }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.statusCode = "-1002";
                result.errMsg = ex.Message;
                return result;
            }
            result.success = true;
            result.statusCode = "0000";
            return result;
        }
        /// <summary>
        /// 简单统计
        /// </summary>
        /// <returns></returns>
        public static FeatureSet SimpleStatistics(string mapServerName, string layerId, string statisticField, string statisticType, string groupField, string geometry, string geometryType, string where)
        {
            // Asks the GIS statistics service for a grouped sum or count over a layer and returns
            // the FeatureSet. Any exception is swallowed, and the method returns whatever fs holds
            // at that point, the new empty set if the failure came early.
            FeatureSet fs = new FeatureSet();
            try
            {
                //1、确定地图名称与客户端IP
                MapServiceInfo msinfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                //2、查询图层类型
                LayerDetails layer = msinfo.GetLayerDetails(int.Parse(layerId));
                //3、确定统计类型编码
                if (statisticType == "sum" || statisticType == "求和")
                {
                    // Text names map to the service's numeric codes: sum or 求和 becomes "3", and
                    // count or 计数 becomes "1". Anything else throws, which the catch turns into
                    // the empty result.
                    statisticType = "3";
                }
                else if (statisticType == "count" || statisticType == "计数")
                {
                    statisticType = "1";
                }
                else
                {
                    throw (new Exception("简单统计只支持计数与求和的统计"));
                }
                //4、获取统计字段类型
                Field f = layer.fields.Find(delegate (Field f1) { return f1.name == groupField; });
                //5、创建统计服务
                StatOperClient s = new StatOperClient(msinfo.GetGISServerIP(), msinfo.GetGISServerPort(), ClientInfo.GetClientIP());//用户IP地址
                Geometry g = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
                // TotalStat runs with the layer's own geometryType. The first returned field is
                // the group field and the second the statistic.
                fs = s.TotalStat(msinfo.mapName, int.Parse(layerId), g, geometryType,
                    where, statisticField, statisticType, groupField, layer.geometryType);
                //统计服务返回的分组字段类型都为string，替换为图层中的字段定义
                fs.layerId = layer.id;
                fs.layerName = layer.name;
                // The group field comes back typed as string, so it is replaced with the layer's
                // own Field definition found by name; if no field matches, f is null.
                fs.fields[0] = f;
                double res = 0;
                List<Feature> lsFea = new List<Feature>();
                // Rows whose group value is empty text are collected, and their statistic values
                // are summed.
                foreach (Feature fea in fs.features)
                {
                    //统计表中有几行数据为空
                    if (fea.attributes[fs.fields[0].name].ToString() == "")
                    {
                        res += double.Parse(fea.attributes[fs.fields[1].name].ToString());
                        lsFea.Add(fea);
                    }
                }
                //分组值为空的多行统计结果合并成一行
                if (lsFea.Count > 1)
                {
                    // Several empty-group rows collapse into the first: values 1.5, 2.0 and 0.5
                    // leave one row holding 4.0. A single empty-group row stays as it is.
                    lsFea[0].attributes[fs.fields[1].name] = res;//将总和放到第一行
                    for (int j = 1; j < lsFea.Count; j++)
                    {
                        fs.features.Remove(lsFea[j]);//将第一行后的行数去除
                    }
                }
            }
            catch { }
            return fs;
        }
        #endregion

        #region 资产汇总2
        /// <summary>
        /// 获取统计数据
        /// </summary>
        /// <returns></returns>
        public static object GetCollectData()
        {
            // Returns cached summaries from 资产汇总表 rows with needSync 0, turning each stored JSON
            // column back into a FeatureSet; companyName is not filled.
            string sql = "";
            string error = "";
            ProductResults<SummaryData> result = new ProductResults<SummaryData>();
            try
            {
                // select * is read by column name below, so the table must have an
                // ageStatisticInfo column or the read throws and reports -1001.
                sql = "select * from 资产汇总表 where needSync = 0";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
                foreach (DataRow dr in dt.Rows)
                {
                    SummaryData dataItem = new SummaryData();
                    // Empty or NULL JSON columns leave the matching property unset rather than
                    // being deserialized.
                    string material = dr["materialStatisticInfo"].ToString();
                    string diameter = dr["diameterStatisticInfo"].ToString();
                    string equipment = dr["equipmentCollectInfo"].ToString();
                    string age = dr["ageStatisticInfo"].ToString();
                    dataItem.mapServerName = dr["mapServerName"].ToString();
                    dataItem.layerId = dr["layerId"].ToString();
                    if (!string.IsNullOrEmpty(material))
                        dataItem.materialStatisticInfo = JsonConvert.DeserializeObject<FeatureSet>(dr["materialStatisticInfo"].ToString());
                    if (!string.IsNullOrEmpty(diameter))
                        dataItem.diameterStatisticInfo = JsonConvert.DeserializeObject<FeatureSet>(dr["diameterStatisticInfo"].ToString());
                    if (!string.IsNullOrEmpty(equipment))
                        dataItem.equipmentCollectInfo = JsonConvert.DeserializeObject<FeatureSet>(dr["equipmentCollectInfo"].ToString());
                    if (!string.IsNullOrEmpty(age))
                        dataItem.ageStatisticInfo = JsonConvert.DeserializeObject<FeatureSet>(dr["ageStatisticInfo"].ToString());
                    result.data.Add(dataItem);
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
        #endregion

        #region 流量趋势-大屏
        /// <summary>
        /// 获取折线图日流量数据
        /// </summary>
        /// <param name="areaId">分区ID</param>
        /// <param name="startTime">开始时间 yyyy-MM-dd格式</param>
        /// <param name="endTime">结束时间 yyyy-MM-dd格式</param>
        /// <returns></returns>
        public static object GetDailyTrendData(string areaId, string startTime, string endTime)
        {
            // Returns one entry per day with night and day flow sums for one sensor, read from
            // HourCacheData on the fenqudata connection. Days without data keep empty strings.
            string sql = "";
            string error = "";
            Newtonsoft.Json.Linq.JObject res = new Newtonsoft.Json.Linq.JObject();
            Newtonsoft.Json.Linq.JArray data = new Newtonsoft.Json.Linq.JArray();
            res.Add("data", data);
            // The end date is inclusive, so 2024-03-01 to 2024-03-03 gives three entries; both
            // dates are parsed on every pass.
            for (DateTime i = Convert.ToDateTime(startTime); i <= Convert.ToDateTime(endTime); i = i.AddDays(1))
            {
                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                json["date"] = i.ToString("yyyy-MM-dd");
                json["nightData"] = "";
                json["dayData"] = "";
                data.Add(json);
            }
            try
            {
                // Each reading is shifted back one hour, so a reading at 01:00 counts toward the
                // previous day, and only the earliest reading of each clock hour is kept. Shifted
                // hours 1 to 3 form type 1 (nightData), all others type 2. Example: 2024-03-02
                // 03:10 shifts to 02:10 on 03-02, type 1; 2024-03-02 00:30 shifts to 03-01 23:30,
                // type 2.
                sql = @"select date,sum(pv) value,type from(
	                        SELECT 
		                        *,
		                        convert(varchar(10),dateadd(hour,-1,pt),120) date,
		                        case when 
                                    convert(int,SUBSTRING(convert(varchar(13),dateadd(hour,-1,pt),120),12,2)) <= 3 
                                    and convert(int,SUBSTRING(convert(varchar(13),dateadd(hour,-1,pt),120),12,2)) >= 1 then 1 
                                else 2 end type,
		                        ROW_NUMBER()over(partition by convert(varchar(13),pt,120) order by pt)num
	                        FROM [HourCacheData] 
	                        where sensorID = '" + SqlText(areaId) + @"' 
	                        and PT > '" + Convert.ToDateTime(startTime).ToString("yyyy-MM-dd HH:mm:ss") + @"' and PT <= '" + Convert.ToDateTime(endTime).AddDays(1).ToString("yyyy-MM-dd") + @" 01:00:00'
                        )t where t.num = 1
                        group by date,type
                        order by date,type";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("fenqudata"), out error);
                if (!string.IsNullOrEmpty(error))
                {
                    res["success"] = false;
                    res["statusCode"] = "-1001";
                    res["errMsg"] = error;
                    return res;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    string strdate = dr["date"].ToString();
                    foreach (Newtonsoft.Json.Linq.JObject json in data)
                    {
                        // Rows are matched to entries by date text. A type 1 row fills nightData
                        // and any other fills dayData, both as text.
                        if (json["date"].ToString() == strdate)
                        {
                            string strtype = dr["type"].ToString();
                            if (strtype == "1")
                            {
                                json["nightData"] = dr["value"].ToString();
                            }
                            else
                            {
                                json["dayData"] = dr["value"].ToString();
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                res["success"] = false;
                res["statusCode"] = "-1002";
                res["errMsg"] = ex.Message;
                return res;
            }
            res["success"] = true;
            res["statusCode"] = "0000";
            return res;
        }
        #endregion

        #region 最小日流量统计-大屏
        /// <summary>
        /// 最小日流量统计
        /// </summary>
        /// <param name="areaId">分区ID</param>
        /// <param name="startTime">开始时间 格式yyyy-MM-dd</param>
        /// <param name="endTime">截止时间 格式yyyy-MM-dd</param>
        /// <returns></returns>
        public static object GetNightMinFlowData(string areaId, string startTime, string endTime)
        {
            // Returns, per day, the average of hourly readings and the lowest reading among
            // shifted hours 1 to 3 with its time, for one sensor.
            string sql = "";
            string error = "";
            Newtonsoft.Json.Linq.JObject res = new Newtonsoft.Json.Linq.JObject();
            Newtonsoft.Json.Linq.JArray data = new Newtonsoft.Json.Linq.JArray();
            res.Add("data", data);
            for (DateTime i = Convert.ToDateTime(startTime); i <= Convert.ToDateTime(endTime); i = i.AddDays(1))
            {
                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                json["date"] = i.ToString("yyyy-MM-dd");
                json["avgData"] = "";
                json["minData"] = "";
                json["minTime"] = "";
                data.Add(json);
            }
            try
            {
                // t1 averages the first reading of each hour per shifted day. t2 keeps the first
                // reading per hour within shifted hours 1 to 3, takes the smallest of those per
                // calendar day of the original timestamp, and labels it with the shifted date; the
                // left join attaches it to t1's day.
                sql = @"select t1.date,t1.value avgValue,t2.pv minValue,t2.PT minTime from(
	                        select date,avg(pv) value from(
		                        SELECT 
			                        *,
			                        convert(varchar(10),dateadd(hour,-1,pt),120) date,
			                        ROW_NUMBER()over(partition by convert(varchar(13),pt,120) order by pt)num
		                        FROM [HourCacheData] 
		                        where sensorID = '" + SqlText(areaId) + @"' 
		                        and PT > '" + Convert.ToDateTime(startTime).ToString("yyyy-MM-dd HH:mm:ss") + @"' and PT <= '" + Convert.ToDateTime(endTime).AddDays(1).ToString("yyyy-MM-dd") + @" 01:00:00'
	                        )t where t.num = 1
	                        group by date
                        )t1
                        left join (
	                        select *,convert(varchar(10),dateadd(hour,-1,pt),120) date from(
		                        select PV,pt,ROW_NUMBER()over(partition by convert(varchar(10),pt,120) order by pv)num from(
			                        SELECT 
				                        *,
				                        ROW_NUMBER()over(partition by convert(varchar(13),pt,120) order by pt)num
			                        FROM [HourCacheData] 
			                        where sensorID = '" + SqlText(areaId) + @"' 
			                        and PT > '" + Convert.ToDateTime(startTime).ToString("yyyy-MM-dd HH:mm:ss") + @"' and PT <= '" + Convert.ToDateTime(endTime).AddDays(1).ToString("yyyy-MM-dd") + @" 01:00:00'
			                        and convert(int,SUBSTRING(convert(varchar(13),dateadd(hour,-1,pt),120),12,2)) <= 3 
			                        and convert(int,SUBSTRING(convert(varchar(13),dateadd(hour,-1,pt),120),12,2)) >= 1 
		                        )t 
		                        where t.num = 1
	                        )t where t.num = 1
                        )t2 on t1.date = t2.date";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("fenqudata"), out error);
                if (!string.IsNullOrEmpty(error))
                {
                    res["success"] = false;
                    res["statusCode"] = "-1001";
                    res["errMsg"] = error;
                    return res;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    string strdate = dr["date"].ToString();
                    foreach (Newtonsoft.Json.Linq.JObject json in data)
                    {
                        if (json["date"].ToString() == strdate)
                        {
                            // Averages and minima are formatted with three decimals, so 12.3456
                            // becomes "12.346"; a NULL from the left join stays an empty string.
                            json["avgData"] = dr["avgValue"].ToString() == "" ? "" : Convert.ToDouble(dr["avgValue"]).ToString("0.000");
                            json["minData"] = dr["minValue"].ToString() == "" ? "" : Convert.ToDouble(dr["minValue"]).ToString("0.000");
                            // minTime is the original, unshifted timestamp of the minimum reading.
                            json["minTime"] = dr["minTime"].ToString() == "" ? "" : Convert.ToDateTime(dr["minTime"]).ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                res["success"] = false;
                res["statusCode"] = "-1002";
                res["errMsg"] = ex.Message;
                return res;
            }
            res["success"] = true;
            res["statusCode"] = "0000";
            return res;
        }
        #endregion

        #region 流量历史曲线-大屏
        /// <summary>
        /// 获取流量历史数据
        /// </summary>
        /// <param name="areaId">分区ID</param>
        /// <param name="startTime">开始时间 yyyy-MM-dd格式</param>
        /// <param name="endTime">结束时间 yyyy-MM-dd格式</param>
        /// <returns></returns>
        public static object GetFlowHistoryData(string areaId, string startTime, string endTime)
        {
            // Returns each hour's first reading for one sensor as time and value text pairs, with
            // times shifted back one hour.
            string sql = "";
            string error = "";
            Newtonsoft.Json.Linq.JObject res = new Newtonsoft.Json.Linq.JObject();
            Newtonsoft.Json.Linq.JArray data = new Newtonsoft.Json.Linq.JArray();
            res.Add("data", data);
            try
            {
                // startTime is used as given after quote doubling while endTime is parsed, and the
                // window ends at 01:00 of the day after endTime.
                sql = @"select dateadd(hour,-1,pt) pt,pv,row_number()over(partition by date order by pt)num from(
	                        SELECT 
		                        *,
		                        convert(varchar(10),dateadd(hour,-1,pt),120) date,
		                        ROW_NUMBER()over(partition by convert(varchar(13),pt,120) order by pt)num
	                        FROM [HourCacheData] 
	                        where sensorID = '" + SqlText(areaId) + @"' 
	                        and PT > '" + SqlText(startTime) + @"' and PT <= '" + Convert.ToDateTime(endTime).AddDays(1).ToString("yyyy-MM-dd") + @" 01:00:00'
                        )t where t.num = 1";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString("fenqudata"), out error);
                if (!string.IsNullOrEmpty(error))
                {
                    res["success"] = false;
                    res["statusCode"] = "-1001";
                    res["errMsg"] = error;
                    return res;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    string strdate = dr["pt"].ToString();
                    Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                    // time is the shifted timestamp rendered by ToString, so its format follows
                    // the server culture.
                    json["time"] = dr["pt"].ToString();
                    json["pv"] = dr["pv"].ToString();
                    data.Add(json);
                }
            }
            catch (Exception ex)
            {
                res["success"] = false;
                res["statusCode"] = "-1002";
                res["errMsg"] = ex.Message;
                return res;
            }
            res["success"] = true;
            res["statusCode"] = "0000";
            return res;
        }
        #endregion

        #region 管段流量来源占比统计-大屏
        /// <summary>
        /// Sums a field or counts rows per score band for feature classes in the GDB database,
        /// returning one name/value pair per band. sorces lists band boundaries: "0,60,80,100"
        /// yields bands 0-60分, 60-80分 and 80-100分, each including its low bound and excluding its
        /// high bound.
        /// </summary>
        public static object GetPipeLineSorce(string mapServerName, string layerId, string sorces, string staType, string staField)
        {
            Newtonsoft.Json.Linq.JObject res = new Newtonsoft.Json.Linq.JObject();
            Newtonsoft.Json.Linq.JArray data = new Newtonsoft.Json.Linq.JArray();
            res.Add("data", data);
            string error = "";
            string sql = "";
            string SchemaName = "";
            // As in EquipmentCollectSingle, the schema of MPDB_FCLS is found first with a
            // one-second timeout; a failure returns success false without a message.
            sql = "select schema_name(schema_id) from sys.tables where name = 'MPDB_FCLS'";
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GDBConnectionString))
                {
                    conn.Open();//打开连接
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.CommandTimeout = 1;
                        SchemaName = cmd.ExecuteScalar().ToString();
                    }
                }

            }
            catch (Exception)
            {
                res["success"] = false;
                return res;
            }
            sql = "select FCLSID,NAME,FType from [" + SchemaName + "].[MPDB_FCLS] where GnetID > 0";
            if (!string.IsNullOrEmpty(layerId))
            {
                MapServiceInfo info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                LayerDetails layer = info.GetLayerDetails(Convert.ToInt32(layerId));
                // With a layer, the class list is narrowed to the layer's geomNetClsId and name.
                if (layer != null && !string.IsNullOrEmpty(layer.geomNetClsId.ToString()))
                    sql += string.Format(" and GnetID = {0} and NAME = '{1}'", layer.geomNetClsId, layer.name);
            }
            DataTable dtFCLS = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GDBConnectionString, out error);
            if (!string.IsNullOrEmpty(error))
            {
                res["success"] = false;
                res["errMsg"] = error;
                return res;
            }
            try
            {
                List<string> listSql = new List<string>();
                foreach (DataRow dr in dtFCLS.Rows)
                {
                    int i = 0;
                    listSql.Clear();
                    // The boundary list is split anew for each class; n boundaries give n-1 bands.
                    List<string> listLevel = sorces.Split(',').ToList();
                    foreach (string level in listLevel)
                    {
                        // The last boundary only closes the previous band, so it produces no query
                        // of its own.
                        if (i == listLevel.Count - 1)
                            continue;
                        string staField2 = "";
                        // staType "sum" sums the bracketed staField and "count" counts OID; any
                        // other value leaves the aggregate empty and the statement fails.
                        if (staType == "sum")
                        {
                            staField2 = "sum(" + SqlName(staField) + ")";
                        }
                        else if (staType == "count")
                        {
                            staField2 = "count(OID)";
                        }
                        // Bounds are parsed and formatted with the invariant culture, so "62.5"
                        // reads the same on any server locale; an unparsable boundary throws into
                        // the catch.
                        double low = double.Parse(level, System.Globalization.CultureInfo.InvariantCulture);
                        double high = double.Parse(listLevel[i + 1], System.Globalization.CultureInfo.InvariantCulture);
                        listSql.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "select {0} res,'{1}-{2}分' name from MA{3} where 1=1 and score >= {4} and score < {5}", staField2, SqlText(level), SqlText(listLevel[i + 1]), dr["FCLSID"], low, high));
                        i += 1;
                    }
                    // The bands are joined into one statement per class, and their results are
                    // appended in band order.
                    sql = string.Join(" union all ", listSql.ToArray());
                    // dtFCLS is reassigned to this class's band results, while the foreach keeps
                    // enumerating the row collection it started with.
                    dtFCLS = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GDBConnectionString, out error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        res["success"] = false;
                        res["errMsg"] = error;
                        return res;
                    }
                    foreach (DataRow dr2 in dtFCLS.Rows)
                    {
                        Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                        json["name"] = dr2["name"].ToString();
                        json["value"] = dr2["res"].ToString();
                        data.Add(json);
                    }
                }
            }
            catch (Exception ex)
            {
                res["success"] = false;
                res["errMsg"] = ex.Message;
                return res;
            }
            res["success"] = true;
            // The last executed statement is returned in the sql field alongside the data.
            res["sql"] = sql;
            return res;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">字符串值</param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted T-SQL literal:
            // O'Neil becomes O''Neil. null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将列名（可带表别名，以点分隔）转为方括号限定的标识符
        /// </summary>
        /// <param name="value">列名</param>
        /// <returns></returns>
        private static string SqlName(string value)
        {
            // Splits on dots, doubles any closing bracket and wraps each part in brackets:
            // "B.regionID" becomes [B].[regionID], and a]b becomes [a]]b].
            return string.Join(".", value.Split('.').Select(p => "[" + p.Replace("]", "]]") + "]").ToArray());
        }

    }
    #endregion
}
