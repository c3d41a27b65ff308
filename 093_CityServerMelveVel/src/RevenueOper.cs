/*
 * Reads water-meter, monthly-use and sensor data from the SCADA database and shapes it into chart
 * and table results. Each public method seeds its output with fixed category names or date buckets
 * set to zero, then runs one SQL query per breakdown and merges each returned row into the
 * matching entry by name or date. The chart lists also get new entries for unseeded names. Each
 * step reports failure through its own negative statusCode plus errMsg and returns at once, so
 * callers receive whatever was filled before the failing step. GetTableAnalysisData also reads
 * overrides from SupplySaleWaterVolume, the table REST.UpdateSupplySaleWaterVolum writes.
 */
using CityServer.Lawer;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.MelveVel
{
    /// <summary>
    /// 售水分析数据查询类
    /// </summary>
    public class RevenueOper
    {
        /// <summary>
        /// 根据月份查询销售机构用户性质，用途分析统计数据
        /// </summary>
        /// <param name="date"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public Results<SaleChartResult> GetSaleChartAnalysisData(string date, out string statusCode, out string errMsg)
        {
            Results<SaleChartResult> results = new Results<SaleChartResult>();
            errMsg = "";
            statusCode = "0000";

            SaleChartResult item = new SaleChartResult();
            // The single chart item is added before any query runs, so even a failed call returns
            // one item holding the seeded zeros.
            results.getMe.Add(item);
            // Seeding puts these names, in this order, at the front of each list, so the chart
            // shows all three even when a category has no sales that month.
            List<string> useTypeList = new List<string>(new string[] { "后付费用户", "预付费用户", "智能卡用户" });
            List<string> userproperties = new List<string>(new string[] { "单位", "个人", "其他" });
            
            for (int i = 0; i < useTypeList.Count; i++)
            {
                item.saleInfoByUseType.Add(new CommonItem() { name = useTypeList[i], value = 0 });
            }

            for (int ind = 0; ind < userproperties.Count; ind++)
            {
                item.saleInfoByUserproperties.Add(new CommonItem() { name = userproperties[ind], value = 0 });
            }

            // Single quotes in date are doubled so the value stays inside the SQL string literal;
            // null becomes an empty string.
            date = (date ?? "").Replace("'", "''");

            // Joins meters to monthly use on GS and sums ysl per user classification. R1 is
            // shifted back one month before it is compared with date, so use recorded under R1
            // '2020-03' counts toward 2020-02-01.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select t1.用户分类,sum(t2.ysl) ysl ,count(0) num from WaterMeterData t1,[WaterMeterMonthUseData] t2 " +
                "where t1.GS = t2.GS and dateadd(month,-1,convert(date,t2.R1 + '-01')) = '" + date + "' group by t1.用户分类", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                // -1001: the classification query failed, so both lists hold only the seeded
                // zeros.
                statusCode = "-1001";
                return results;
            }

            foreach(DataRow dr in dt.Rows)
            {
                // A row whose name matches a seeded entry adds to it; any other classification is
                // appended with its own sum.
                CommonItem _item = item.saleInfoByUseType.Find(s => s.name == dr["用户分类"].ToString());
                if (_item != null)
                {
                    _item.value += Convert.ToDouble(dr["ysl"]);
                }
                else
                {
                    item.saleInfoByUseType.Add(new CommonItem() { name = dr["用户分类"].ToString(), value = Convert.ToDouble(dr["ysl"]) });
                }
            }

            // Null or empty 用户性质 is reported as '其他', but grouping is on the raw column, so empty,
            // null and a stored '其他' can come back as separate rows that are all named '其他'. The
            // += in the loop below folds them into the one seeded '其他' entry.
            dt = DataBaseHelper.ExecuteDataTable("select sum(t2.ysl) ysl,case when t1.用户性质 <> '' then t1.用户性质 else '其他' end 用户性质 from WaterMeterData t1,[WaterMeterMonthUseData] t2 " +
                "where t1.GS = t2.GS and dateadd(month,-1,convert(date,t2.R1 + '-01')) = '" + date + "' group by t1.用户性质", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                // -1002: the nature query failed after the classification list was already filled.
                statusCode = "-1002";
                return results;
            }

            foreach (DataRow dr in dt.Rows)
            {
                CommonItem _item = item.saleInfoByUserproperties.Find(s => s.name == dr["用户性质"].ToString());
                if (_item != null)
                {
                    _item.value += Convert.ToDouble(dr["ysl"]);
                }
                else
                {
                    item.saleInfoByUserproperties.Add(new CommonItem() { name = dr["用户性质"].ToString(), value = Convert.ToDouble(dr["ysl"]) });
                }
            }

            return results;
        }

        /// <summary>
        /// 查询计费表统计分析数据
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public Results<MeterChartResult> GetMeterChartAnalysisData(out string statusCode, out string errMsg)
        {
            Results<MeterChartResult> results = new Results<MeterChartResult>();
            errMsg = "";
            statusCode = "0000";

            MeterChartResult item = new MeterChartResult();
            // As in the sale chart, the item is added first, so the failure codes still come with
            // the seeded lists.
            results.getMe.Add(item);
            List<string> useTypeList = new List<string>(new string[] { "后付费用户", "预付费用户", "智能卡用户" });
            List<string> userproperties = new List<string>(new string[] { "单位", "个人", "其他" });
            // Payment method has no seeded names, so its list holds only the categories found in
            // the data, in the descending-count order the query returns.
            List<string> userState = new List<string>(new string[] { "正常", "换表", "停水" });

            for (int i = 0; i < useTypeList.Count; i++)
            {
                item.userInfoByUseType.Add(new CommonItem() { name = useTypeList[i], value = 0 });
            }

            for(int i = 0; i < userproperties.Count; i++)
            {
                item.meterInfoByUserproperties.Add(new CommonItem() { name = userproperties[i], value = 0 });
            }

            for (int i = 0; i < userState.Count; i++)
            {
                item.meterInfoByUserState.Add(new CommonItem() { name = userState[i], value = 0 });
            }

            // Counts meters (GS values) per user classification over all of WaterMeterData; there
            // is no date filter.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 用户分类,count(GS) num from WaterMeterData group by 用户分类", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1001";
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                CommonItem _item = item.userInfoByUseType.Find(s => s.name == dr["用户分类"].ToString());
                if (_item != null)
                {
                    _item.value += Convert.ToDouble(dr["num"]);
                }
                else
                {
                    item.userInfoByUseType.Add(new CommonItem() { name = dr["用户分类"].ToString(), value = Convert.ToDouble(dr["num"]) });
                }
            }

            // Empty or null 用户性质 is mapped to '其他' inside the subquery, before grouping, so each
            // name arrives once. The descending order affects only where unseeded names are
            // appended.
            dt = DataBaseHelper.ExecuteDataTable("select 用户性质, count(GS) num from (select case when 用户性质 <> '' then 用户性质 else '其他' end 用户性质,GS from WaterMeterData)t group by 用户性质 order by count(GS) desc", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1002";
                return results;
            }

            foreach (DataRow dr in dt.Rows)
            {
                CommonItem _item = item.meterInfoByUserproperties.Find(s => s.name == dr["用户性质"].ToString());
                if (_item != null)
                {
                    _item.value += Convert.ToDouble(dr["num"]);
                }
                else
                {
                    item.meterInfoByUserproperties.Add(new CommonItem() { name = dr["用户性质"].ToString(), value = Convert.ToDouble(dr["num"]) });
                }
            }

            // Same empty-to-'其他' mapping for 交款方式; with nothing seeded, every row becomes a new
            // item, in descending count order.
            dt = DataBaseHelper.ExecuteDataTable("select 交款方式, count(GS) num from (select case when 交款方式 <> '' then 交款方式 else '其他' end 交款方式,GS from WaterMeterData)t group by 交款方式 order by count(GS) desc", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1003";
                return results;
            }

            foreach (DataRow dr in dt.Rows)
            {
                CommonItem _item = item.meterInfoByPaymentMethod.Find(s => s.name == dr["交款方式"].ToString());
                if (_item != null)
                {
                    _item.value += Convert.ToDouble(dr["num"]);
                }
                else
                {
                    item.meterInfoByPaymentMethod.Add(new CommonItem() { name = dr["交款方式"].ToString(), value = Convert.ToDouble(dr["num"]) });
                }
            }

            // Empty or null 用户状态 becomes '其他'. That name is not among the seeded states, so it is
            // appended after 正常, 换表 and 停水.
            dt = DataBaseHelper.ExecuteDataTable("select 用户状态, count(GS) num from (select case when 用户状态 <> '' then 用户状态 else '其他' end 用户状态,GS from WaterMeterData)t group by 用户状态", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1004";
                // -1004 means the first three breakdowns are complete and only the state list
                // lacks data.
                return results;
            }

            foreach (DataRow dr in dt.Rows)
            {
                CommonItem _item = item.meterInfoByUserState.Find(s => s.name == dr["用户状态"].ToString());
                if (_item != null)
                {
                    _item.value += Convert.ToDouble(dr["num"]);
                }
                else
                {
                    item.meterInfoByUserState.Add(new CommonItem() { name = dr["用户状态"].ToString(), value = Convert.ToDouble(dr["num"]) });
                }
            }
            return results;
        }

        /// <summary>
        /// 水量统计表
        /// </summary>
        /// <returns></returns>
        public Results<TableResult> GetTableAnalysisData(string startDate, string endDate, string supplySensorIDs, out string statusCode, out string errMsg)
        {
            Results<TableResult> results = new Results<TableResult>();
            errMsg = "";
            statusCode = "0000";

            DataTable dt = new DataTable();
            //默认供水为1003、1005 PV
            if (string.IsNullOrEmpty(supplySensorIDs))
            {
                // With no sensor IDs, this default becomes the SQL list ('1003','1005') once the
                // query wraps it in quotes.
                supplySensorIDs = "1003','1005";
            }
            else
            {
                // Quotes are doubled before commas are expanded, so the quotes added for the list
                // are not themselves doubled: "A,B" becomes A','B, and the query reads in
                // ('A','B').
                supplySensorIDs = supplySensorIDs.Replace("'", "''");
                supplySensorIDs = supplySensorIDs.Contains(',') ? supplySensorIDs.Replace(",", "','") : supplySensorIDs;
            }

            // The raw dates are parsed for bucketing before quote-doubling; an empty endDate
            // builds buckets up to the current time.
            DateTime processingDate = Convert.ToDateTime(startDate);
            DateTime endDateTime = string.IsNullOrEmpty(endDate) ? DateTime.Now : Convert.ToDateTime(endDate);
            startDate = (startDate ?? "").Replace("'", "''");
            endDate = (endDate ?? "").Replace("'", "''");
            


            // An end before the start returns -1001 with no buckets.
            if (endDateTime < processingDate)
            {
                statusCode = "-1001";
                return results;
            }

            //日期格式化长度：4 按年，7 按月
            int format = 7;
            // format is the n in convert(varchar(n), PT, 120). Style 120 text begins yyyy-mm-dd,
            // so 7 keeps 'yyyy-mm' and 4 keeps 'yyyy', which match the bucket keys built below.
            try
            {
                //起止时间大于1年，按年统计
                if (processingDate.AddYears(1) < endDateTime)
                {
                    // Spans longer than one year use yearly buckets: 2019-06-01 to 2021-02-01
                    // gives 2019, 2020 and 2021, because the loop compares only years and so
                    // includes both partial years. A span of exactly one year, such as 2020-01-01
                    // to 2021-01-01, fails the strict < and gets 13 monthly buckets.
                    format = 4;
                    while (endDateTime.Year >= processingDate.Year)
                    {
                        // Each bucket starts with zero amounts and "0%" rates, so periods with no
                        // data still show a row.
                        TableResult item = new TableResult()
                        {
                            date = processingDate.ToString("yyyy"),
                            supply = 0,
                            sale = 0,
                            diff = 0,
                            waterRate = "0%",
                            shouldCharge = 0,
                            actualCharge = 0,
                            chargeRate = "0%"
                        };
                        results.getMe.Add(item);

                        processingDate = processingDate.AddYears(1);
                    }
                }
                //按月统计
                else
                {
                    // Counted from the first day of the start month, so 2020-01-15 to 2020-03-10
                    // gives 2020-01, 2020-02 and 2020-03.
                    processingDate = new DateTime(processingDate.Year, processingDate.Month, 1);
                    while (endDateTime >= processingDate)
                    {
                        TableResult item = new TableResult()
                        {
                            date = processingDate.ToString("yyyy-MM"),
                            supply = 0,
                            sale = 0,
                            diff = 0,
                            waterRate = "0%",
                            shouldCharge = 0,
                            actualCharge = 0,
                            chargeRate = "0%"
                        };
                        results.getMe.Add(item);

                        processingDate = processingDate.AddMonths(1);
                    }
                }
            }
            catch(Exception E)
            {
                // -1007 covers any exception while the buckets are built.
                statusCode = "-1007";
                errMsg = E.Message;
                return results;
            }

            string sql;


            try
            {
                // Supply per bucket is, for each sensor, max(PV) minus min(PV) over its
                // HourCacheData rows in the bucket, summed across sensors. For example, sensor
                // 1003 reading 100 to 250 and sensor 1005 reading 30 to 80 in 2020-01 give supply
                // 150 + 50 = 200.
                sql = string.Format(@"select 
                                ISnull(sum(t.diff),0) supply,cDate 
                            from(
		                        select 
                                    max(PV) - min(PV) diff,SensorID,convert(varchar({0}),PT,120) cDate 
                                from HourCacheData 
		                        where sensorID in ('{1}') 
		                        and pt >= '{2}' 
		                        and pt <= '{3}' 
		                        group by sensorID,convert(varchar({0}),PT,120)
	                        )t
	                        group by t.cDate", format, supplySensorIDs, startDate, endDate);
                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "-1001";
                    return results;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    TableResult item = results.getMe.Find(delegate (TableResult t) { return t.date == dr["cDate"].ToString(); });
                    item.supply = Convert.ToDouble(dr["supply"]);
                }
            }
            catch (Exception E)
            {
                statusCode = "-1008";
                errMsg = E.Message;
                return results;
            }
            try
            {
                // Sale and shouldCharge per bucket come from WaterMeterMonthUseData. They use the
                // same one-month shift of R1 as the charts and are cut to the bucket length, so R1
                // '2020-03' lands in bucket 2020-02 (monthly) or 2020 (yearly).
                sql = string.Format(@"select
                        convert(varchar({0}),dateadd(month,-1,convert(date,R1 + '-01'))) cDate, 
                        sum(YSL) sale,
                        sum(XZJE) shouldCharge
                     from WaterMeterMonthUseData 
                     where dateadd(month,-1,convert(date,R1 + '-01')) >= '{1}' 
                     and dateadd(month,-1,convert(date,R1 + '-01')) <= '{2}' 
                     group by convert(varchar({0}),dateadd(month,-1,convert(date,R1 + '-01')))", format, startDate, endDate);
                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "-1002";
                    return results;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    TableResult item = results.getMe.Find(delegate (TableResult t) { return t.date == dr["cDate"].ToString(); });
                    item.sale = Convert.ToDouble(dr["sale"]);
                    // Supply has to be filled first because diff and waterRate use it: supply 200
                    // and sale 150 give diff 50 and waterRate "25.00%". Zero supply keeps "0%"
                    // instead of dividing by zero.
                    item.diff = item.supply - item.sale;
                    item.waterRate = item.supply == 0 ? "0%" : (item.diff / (item.supply * 1.0) * 100).ToString("0.00") + "%";
                    item.shouldCharge = Math.Round(Convert.ToDouble(dr["shouldCharge"]), 2);
                }
            }
            catch(Exception E)
            {
                statusCode = "-1008";
                errMsg = E.Message;
                return results;
            }

            //判断是否“供销差原始数据”存在，不存在则创建表
            try
            { 
                // The override table is created here if it is missing, so the read below always
                // has a table to query; -1003 and -1004 report a failed check and a failed create.
                bool tableIsExist = DataBaseHelper.ExistTable("SupplySaleWaterVolume", ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "-1003";
                    return results;
                }
                if (!tableIsExist)
                {
                    DataBaseHelper.ExecuteScalar(@"CREATE TABLE [dbo].[SupplySaleWaterVolume] (
                            [Date]       VARCHAR (50)  NOT NULL,
                            [Supply]     FLOAT         NOT NULL,
                            [Sale]       FLOAT         NOT NULL,    
                        )", ConnectionStringManager.SCADAConnectionString, out errMsg);

                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        statusCode = "-1004";
                        return results;
                    }
                }

                // Saved entries are stored under month text. '-01' is appended for the range test,
                // and the Date text is cut to the bucket length, so a yearly bucket sums all saved
                // months of that year.
                sql = string.Format(@"select 
                            CONVERT(varchar({0}),date) date,sum(supply) supply,sum(sale)sale 
                         from SupplySaleWaterVolume 
                         where convert(varchar(50),date + '-01') >= '{1}' 
                         and convert(varchar(50),date + '-01') <= '{2}'
                         group by convert(varchar({0}),date)", format, startDate, endDate);

                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "-1005";
                    return results;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // This step runs after the computed values, so a saved entry replaces supply
                    // and sale for its bucket, and diff and waterRate are recomputed; shouldCharge
                    // keeps its computed value. Entries with no matching bucket are ignored.
                    TableResult item = results.getMe.Find(delegate (TableResult t) { return t.date == dr["date"].ToString(); });
                    if (item != null)
                    {
                        item.supply = Convert.ToDouble(dr["supply"]);
                        item.sale = Convert.ToDouble(dr["sale"]);
                        item.diff = item.supply - item.sale;
                        item.waterRate = item.supply == 0 ? "0%" : (item.diff / (item.supply * 1.0) * 100).ToString("0.00") + "%";
                    }
                }
            }
            catch (Exception E)
            {
                statusCode = "-1009";
                errMsg = E.Message;
                return results;
            }

            try
            {
                // XZJE and 滞纳金 are summed per bucket with the same one-month shift of R1.
                sql = string.Format(@"select
                        convert(varchar({0}),dateadd(month,-1,convert(date,R1 + '-01'))) cDate,
	                    Sum(XZJE) shouldCharge,
	                    sum(滞纳金) 滞纳金
                     from WaterMeterMonthUseData 
                     where dateadd(month,-1,convert(date,R1 + '-01')) >= '{1}' 
                     and dateadd(month,-1,convert(date,R1 + '-01')) < '{2}' 
                     group by convert(varchar({0}),dateadd(month,-1,convert(date,R1 + '-01')))", format, startDate, endDate);

                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if(!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "-1006";
                    return results;
                }

                foreach(DataRow dr in dt.Rows)
                {
                    TableResult item = results.getMe.Find(delegate (TableResult t) { return t.date == dr["cDate"].ToString(); });
                    if(item != null)
                    {
                        // actualCharge is the XZJE sum minus the 滞纳金 sum, and chargeRate divides
                        // it by the shouldCharge set in the sale step: 1000 and 50 give 950 and
                        // "95.00%". Zero shouldCharge keeps "0%".
                        item.actualCharge = Math.Round(Convert.ToDouble(dr["shouldCharge"]) - Convert.ToDouble(dr["滞纳金"]), 2);
                        item.chargeRate = item.shouldCharge == 0 ? "0%" : (item.actualCharge / (item.shouldCharge * 1.0) * 100).ToString("0.00") + "%"; 
                    }
                }
            }
            catch(Exception e)
            {
                statusCode = "-1010";
                errMsg = e.Message;
                return results;
            }

            // Reaching this point returns "0000" with every bucket filled by all four steps.
            return results;
        }
    }
}
