/*
 * Computes revenue and meter statistics for the REST endpoints by running SQL over the SCADA
 * connection and folding the rows into the result classes defined at the end of the file. Each
 * public method fills its Results step by step. When a query reports an error, the method stops,
 * sets a step-specific negative statusCode through its out parameter and returns what it has
 * filled so far. Sale and charge figures take the month of R1 in WaterMeterMonthUseData shifted
 * back by one, so a reading recorded in one month counts toward the month before. Caller strings
 * are embedded in the SQL after EscapeSql, and category codes are mapped to display labels, with
 * unmapped codes gathered into a "其他" item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using Robot;

namespace CityServer.ZalnoRix
{
    public class RevenueOper
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example
        /// a'b becomes a''b. Null stays null, which string concatenation turns into nothing.
        /// </summary>
        internal static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public Results<TableResult> GetTableAnalysisData(string startDate, string endDate, string supplySensorIDs, out string statusCode, out string errMsg)
        {
            Results<TableResult> results = new Results<TableResult>();
            errMsg = "";
            statusCode = "0000";
            // An empty list falls back to two fixed sensor IDs, written with the inner quotes
            // already in place. Otherwise quotes are doubled first and each comma becomes ',' so
            // that "12,34" ends up as IN ('12','34'). A single ID needs no change.
            if (string.IsNullOrEmpty(supplySensorIDs))
                supplySensorIDs = "1003','1005";
            else
            {
                supplySensorIDs = supplySensorIDs.Replace("'", "''");
                supplySensorIDs = supplySensorIDs.Contains(',') ? supplySensorIDs.Replace(",", "','") : supplySensorIDs;
            }
            //供销差 总用水量 （合计月份则是按0填充）
            for (var i = new DateTime(Convert.ToDateTime(startDate).Year, Convert.ToDateTime(startDate).Month, 1); i <= Convert.ToDateTime(endDate); i=i.AddMonths(1))
            {
                // One zeroed row is created per calendar month, from the month of startDate
                // through endDate inclusive, labelled yyyy-MM. The queries below only update rows
                // whose label they match, so months without data stay at 0 and "0%". A start in
                // the middle of one month and an end in the middle of the third month after it
                // give four rows.
                TableResult data = new TableResult
                {
                    date = i.ToString("yyyy-MM"),
                    supply = 0,
                    sale = 0,
                    diff = 0,
                    waterRate = "0%",
                    shouldCharge = 0,
                    actualCharge = 0,
                    chargeRate = "0%",
                };
                results.getMe.Add(data);
            }
            // These escaped dates are reused by every query below.
            string safeStartDate = EscapeSql(startDate);
            string safeEndDate = EscapeSql(endDate);
            // Computes supply per month. Within each sensor and yyyy-MM bucket (style 120 cut to
            // seven characters), the spread max(PV) - min(PV) is taken and then summed across
            // sensors. A sensor reading from 200 to 500 within a month adds 300.
            var dt = DataBaseHelper.ExecuteDataTable(@"select 
                                ISnull(sum(t.diff),0) supply,cDate 
                            from(
		                        select 
                                    max(PV) - min(PV) diff,SensorID,convert(varchar(7),PT,120) cDate 
                                from HourCacheData 
		                        where sensorID in ('" + supplySensorIDs + @"') 
		                        and pt >= '" + safeStartDate + @"' 
		                        and pt <= '" + safeEndDate + @"' 
		                        group by sensorID,convert(varchar(7),PT,120)
	                        )t
	                        group by t.cDate", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if(!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1001";
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                results.getMe.Find(item => item.date == dr["cDate"].ToString()).supply = Convert.ToDouble(dr["supply"]);
            }

            //销售为水表抄表下一个月上传的销售量，即抄表日期-1
            dt = DataBaseHelper.ExecuteDataTable(@"select
                        convert(varchar(7),dateadd(month,-1,convert(date,R1 + '-01'))) cDate, 
                        sum(YSL) sale,
                        sum(XZJE) shouldCharge
                     from WaterMeterMonthUseData 
                     where dateadd(month,-1,convert(date,R1 + '-01')) >= '" + safeStartDate + @"' 
                     and dateadd(month,-1,convert(date,R1 + '-01')) <= '" + safeEndDate + @"' 
                     group by convert(varchar(7),dateadd(month,-1,convert(date,R1 + '-01')))", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1002";
                return results;
            }
            // Each month's sale and shouldCharge replace the zeros, and diff and waterRate are
            // derived from the supply set above, so this step must follow the supply step. Supply
            // 1000 and sale 850 give diff 150 and waterRate "15.00%". A month with supply 0 keeps
            // "0%" instead of dividing by zero.
            foreach (DataRow dr in dt.Rows)
            {
                var data = results.getMe.Find(item => item.date == dr["cDate"].ToString());
                data.sale = Convert.ToDouble(dr["sale"]);
                data.diff = data.supply - data.sale;
                data.waterRate = data.supply == 0 ? "0%" : (data.diff / (data.supply * 1.0) * 100).ToString("0.00") + "%";
                data.shouldCharge = Math.Round(Convert.ToDouble(dr["shouldCharge"]), 2);
            }

            //检查售水量自定义录入
            bool userExit = DataBaseHelper.ExistTable("SupplySaleWaterVolume", ConnectionStringManager.SCADAConnectionString,out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1003";
                return results;
            }
            // The manual-entry table is also created here, so this read does not fail merely
            // because UpdateSupplySaleWaterVolum has never run.
            if (!userExit)
            {
                //创建自定义录入表
                DataBaseHelper.ExecuteScalar($@"CREATE TABLE [dbo].[SupplySaleWaterVolume] (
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
            // Manual rows are selected by appending '-01' to their date and comparing the text
            // with the escaped start and end dates. Because this runs after the computed sale
            // step, a manual entry replaces both supply and sale for the row whose yyyy-MM label
            // equals its date, and diff and waterRate are recomputed. shouldCharge and the charge
            // figures stay as computed.
            dt = DataBaseHelper.ExecuteDataTable(@"select date,supply,sale from SupplySaleWaterVolume where convert(varchar(50),date + '-01') >= '" + safeStartDate + @"' and convert(varchar(50),date + '-01') <= '" + safeEndDate + @"' ", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1005";
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                var data = results.getMe.Find(item => item.date == dr["date"].ToString());
                data.supply = Convert.ToDouble(dr["supply"]);
                data.sale = Convert.ToDouble(dr["sale"]);
                data.diff = data.supply - data.sale;
                data.waterRate = data.supply == 0 ? "0%" : (data.diff / (data.supply * 1.0) * 100).ToString("0.00") + "%";
            }

            //抄表下月上月缴费为准的实收 sum(if(他本月isCharge=“已交费”,XZJE,0))
            dt = DataBaseHelper.ExecuteDataTable(@"select 
                        convert(varchar(7),dateadd(month,-1,convert(date,R1 + '-01'))) cDate,
                        Sum(XZJE) actualCharge 
	                 from WaterMeterMonthUseData 
                     where dateadd(month,-1,convert(date,R1 + '-01')) >= '" + safeStartDate + @"' 
                     and dateadd(month,-1,convert(date,R1 + '-01')) <= '" + safeEndDate + @"'
	                 and isCharge = '已交费' 
	                 group by convert(varchar(7),dateadd(month,-1,convert(date,R1 + '-01')))", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1006";
                return results;
            }
            // Only rows marked '已交费' count toward actualCharge. chargeRate divides it by the
            // shouldCharge set in the sale step, so shouldCharge 2000 and actualCharge 1500 give
            // "75.00%". Because of that dependency, this step has to stay after the sale step.
            foreach (DataRow dr in dt.Rows)
            {
                var data = results.getMe.Find(item => item.date == dr["cDate"].ToString());
                data.actualCharge = Math.Round(Convert.ToDouble(dr["actualCharge"]), 2);
                data.chargeRate = data.shouldCharge == 0 ? "0%" : (data.actualCharge / (data.shouldCharge * 1.0) * 100).ToString("0.00") + "%";
            }
            return results;
        }

        /// <summary>
        /// Reports one month's sale volume split by B2 category and by IsHB. date is compared for
        /// equality with the first day of the shifted R1 month, so only a value equal to a month's
        /// first day can match.
        /// </summary>
        public Results<SaleChartResult> GetSaleChartAnalysisData(string date, out string statusCode, out string errMsg)
        {
            Results<SaleChartResult> results = new Results<SaleChartResult>();
            errMsg = "";
            statusCode = "0000";
            CommonItem other = new CommonItem
            {
                name = "其他",
                value = 0
            };
            var dicKeyData = new Dictionary<string, string>();
            dicKeyData.Add("A", "A工业用户");
            dicKeyData.Add("C", "C居民用水");
            dicKeyData.Add("E", "E居民转供");
            dicKeyData.Add("S", "S学校转供");
            SaleChartResult data = new SaleChartResult();
            results.getMe.Add(data);
            var useType = DataBaseHelper.ExecuteDataTable("select t1.B2,sum(t2.ysl) ysl ,count(0) num from WaterMeterData t1,[WaterMeterMonthUseData] t2 where t1.GS = t2.GS and dateadd(month,-1,convert(date,t2.R1 + '-01')) = '" + EscapeSql(date) + "' group by t1.B2", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1001";
                return results;
            }
            // Each known code becomes one item labelled with its joined-row count in parentheses,
            // such as "A工业用户(12)". Every other code, including an empty one, is added to other,
            // which is appended once at the end only if its total is above 0. Codes X at 40 and Y
            // at 60 yield a single 其他 item of 100.
            foreach (DataRow dr in useType.Rows)
            {
                var B2 = dr["B2"].ToString();
                CommonItem item = new CommonItem
                {
                    name = "其他",
                    value = Convert.ToDouble(dr["ysl"])
                };
                if (dicKeyData.ContainsKey(B2))
                {
                    item.name = dicKeyData[B2] + "(" + Convert.ToString(dr["num"]) + ")";
                }
                else
                {
                    other.value += item.value;
                    continue;
                }
                data.saleInfoByUseType.Add(item);
            }
            if (other.value > 0)
            {
                data.saleInfoByUseType.Add(other);
            }
            useType = DataBaseHelper.ExecuteDataTable("select sum(t2.ysl) ysl,t1.IsHB, count(0) num from WaterMeterData t1,[WaterMeterMonthUseData] t2 where t1.GS = t2.GS and dateadd(month,-1,convert(date,t2.R1 + '-01')) = '" + EscapeSql(date) + "' group by t1.IsHB", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1002";
                return results;
            }
            // IsHB goes through Convert.ToBoolean, so each group is labelled 户表 or 总表 with its row
            // count.
            foreach (DataRow dr in useType.Rows)
            {
                CommonItem item = new CommonItem
                {
                    name = Convert.ToBoolean(dr["IsHB"]) ? "户表(" + Convert.ToString(dr["num"]) + ")" : "总表(" + Convert.ToString(dr["num"]) + ")",
                    value = Convert.ToDouble(dr["ysl"])
                };
                data.saleInfoByMeterType.Add(item);
            }
            return results;
        }

        /// <summary>
        /// Counts meters in WaterMeterData four ways: by B2, by MI, by KJ and by IsHB. Each
        /// grouping fills its own list in the single MeterChartResult, using codes -1003 to -1006
        /// for the four queries. other is replaced with a fresh item before each grouping, so
        /// leftover counts never carry from one chart into the next.
        /// </summary>
        public Results<MeterChartResult> GetMeterChartAnalysisData(out string statusCode, out string errMsg)
        {
            Results<MeterChartResult> results = new Results<MeterChartResult>();
            errMsg = "";
            statusCode = "0000";
            CommonItem other = new CommonItem
            {
                name = "其他",
                value = 0
            };
            var dicKeyData = new Dictionary<string, string>();
            dicKeyData.Add("A", "A工业用户");
            dicKeyData.Add("C", "C居民用水");
            dicKeyData.Add("E", "E居民转供");
            dicKeyData.Add("S", "S学校转供");
            MeterChartResult data = new MeterChartResult();
            results.getMe.Add(data);
            var useType = DataBaseHelper.ExecuteDataTable("select count(0) num,B2 from WaterMeterData group by B2", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1003";
                return results;
            }
            other = new CommonItem
            {
                name = "其他",
                value = 0
            };
            // Uses the same code-to-label mapping as the sale chart but without a count in the
            // label, since the value itself is the count.
            foreach (DataRow dr in useType.Rows)
            {
                var B2 = dr["B2"].ToString();
                CommonItem item = new CommonItem
                {
                    value = Convert.ToInt32(dr["num"]),
                };
                if (dicKeyData.ContainsKey(B2))
                {
                    item.name = dicKeyData[B2];
                }
                else
                {
                    other.value += item.value;
                    continue;
                }
                data.userInfoByUseType.Add(item);
            }
            if (other.value > 0)
            {
                data.userInfoByUseType.Add(other);
            }
            useType = DataBaseHelper.ExecuteDataTable("select count(0) num,MI from WaterMeterData group by MI", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1004";
                return results;
            }
            other = new CommonItem
            {
                name = "其他",
                value = 0
            };
            // A null or empty MI goes into 其他, because DBNull converts to an empty string. Every
            // other MI value becomes an item named by that value.
            foreach (DataRow dr in useType.Rows)
            {
                var MI = dr["MI"].ToString();
                CommonItem item = new CommonItem
                {
                    name = MI,
                    value = Convert.ToInt32(dr["num"])
                };
                if (string.IsNullOrEmpty(MI))
                {
                    other.value += item.value;
                    continue;
                }
                else
                {
                    data.meterInfoByMeterManufacturer.Add(item);
                }
            }
            if (other.value > 0)
            {
                data.meterInfoByMeterManufacturer.Add(other);
            }
            // Ordering by KJ makes the items follow that column's sort order, with the 其他 total
            // last.
            useType = DataBaseHelper.ExecuteDataTable("select count(0) num,KJ from WaterMeterData group by KJ order by KJ", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1005";
                return results;
            }
            other = new CommonItem
            {
                name = "其他",
                value = 0
            };
            foreach (DataRow dr in useType.Rows)
            {
                var KJ = dr["KJ"].ToString();
                CommonItem item = new CommonItem
                {
                    name = KJ,
                    value = Convert.ToInt32(dr["num"])
                };
                if (string.IsNullOrEmpty(KJ))
                {
                    other.value += item.value;
                    continue;
                }
                else
                {
                    data.meterInfoByKouJin.Add(item);
                }
            }
            if (other.value > 0)
            {
                data.meterInfoByKouJin.Add(other);
            }
            useType = DataBaseHelper.ExecuteDataTable("select count(0) num,IsHB from WaterMeterData group by IsHB", ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1006";
                return results;
            }
            // IsHB is compared as text to "true", ignoring case, so any other value, null
            // included, is labelled 总表.
            foreach (DataRow dr in useType.Rows)
            {
                CommonItem item = new CommonItem
                {
                    name = dr["IsHB"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase) ? "户表" : "总表",
                    value = Convert.ToDouble(dr["num"])
                };
                data.meterInfoByMeterType.Add(item);
            }
            return results;
        }

        /// <summary>
        /// Lists the meters of one month within one IsHB group; the bool is formatted into the SQL
        /// as True or False. dr["YSL"] finds the ysl column because DataTable column lookup falls
        /// back to a case-insensitive match. Every value is kept as the text read.
        /// </summary>
        public Results<SaleDetail> GetSaleAnalysisDetailData(string date, bool isHB, out string statusCode, out string errMsg)
        {
            Results<SaleDetail> results = new Results<SaleDetail>();
            errMsg = "";
            statusCode = "0000";
            var datas = DataBaseHelper.ExecuteDataTable(string.Format("select t1.GS,t1.HM,t2.ysl,t2.IsCharge from WaterMeterData t1,[WaterMeterMonthUseData] t2 where t1.GS = t2.GS and dateadd(month,-1,convert(date,t2.R1 + '-01')) = '{0}' and t1.IsHB = '{1}'", EscapeSql(date), isHB), ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1002";
                return results;
            }
            foreach (DataRow dr in datas.Rows)
            {
                SaleDetail data = new SaleDetail
                {
                    GS = dr["GS"].ToString(),
                    waterVolume = dr["YSL"].ToString(),
                    name = dr["HM"].ToString(),
                    isCharge = dr["IsCharge"].ToString()
                };
                results.getMe.Add(data);
            }
            return results;
        }
    }

    /// <summary>
    /// One row per month of the table analysis. waterRate and chargeRate are preformatted
    /// percentages with two decimals, or "0%" when their divisor is 0.
    /// </summary>
    public class TableResult
    {
        public string date;//月份
        public double supply;//供水量
        public double sale;//售水量
        public double diff;//供销差
        public string waterRate;//供销差比率

        public double shouldCharge;//应收量
        public double actualCharge;//实收量
        public string chargeRate;//实收率
    }

    public class SaleChartResult
    {
        public List<CommonItem> saleInfoByUseType;//DLYT
        public List<CommonItem> saleInfoByMeterType;//IsHB
        /// <summary>
        /// Both lists are created here so the operations can add items without null checks.
        /// </summary>
        public SaleChartResult()
        {
            saleInfoByUseType = new List<CommonItem>();
            saleInfoByMeterType = new List<CommonItem>();
        }
    }

    public class MeterChartResult
    {
        public List<CommonItem> userInfoByUseType;//DLYT
        public List<CommonItem> meterInfoByMeterManufacturer;//MI
        public List<CommonItem> meterInfoByKouJin;//KJ
        public List<CommonItem> meterInfoByMeterType;//IsHB
        public MeterChartResult()
        {
            userInfoByUseType = new List<CommonItem>();
            meterInfoByMeterManufacturer = new List<CommonItem>();
            meterInfoByKouJin = new List<CommonItem>();
            meterInfoByMeterType = new List<CommonItem>();
        }
    }

    /// <summary>
    /// A name/value pair used for chart slices and statistics; value holds either a volume or a
    /// count.
    /// </summary>
    public class CommonItem
    {
        public string name;
        public double value;
    }

    public class SaleDetail
    {
        public string GS;//水表编号
        public string name;//姓名
        public string waterVolume;//用水量
        public string isCharge;//是否收费

    }
}
