/*
 * Builds a daily water-supply and power-consumption report for a fixed set of stations from hourly
 * SCADA readings. GetDailySupplyData queries each listed sensor for the difference between its
 * last and first nonzero cumulative reading in the requested window. It adds per-station manual
 * adjustments from a separate table and derives station, subtotal and grand-total rows as
 * formatted strings. When the window spans at most one day, it also reads tank levels from the
 * following morning and attaches them to the station rows. FillItem and GetTzs pull one sensor's
 * or one station's value out of the query results, and FillDailyItem maps a row of an already
 * aggregated table into a DailyData.
 */
using CityServer.Lawer;
using System;
using System.Data;
using System.Linq;

namespace CityServer.SCADAServer
{
    public static partial class Product
    {
        #region 日供水数据
        /// <summary>
        /// Returns a ProductResults&lt;DailyData&gt; holding, in this order, seven station rows,
        /// the tap-water subtotal, two industrial rows, the industrial subtotal and the grand
        /// total. Failures are reported through success, statusCode and errMsg rather than thrown:
        /// "-1001" for the main query or any exception, "-1002" for the adjustment or level query,
        /// and "0000" on success. Both arguments are parsed with Convert.ToDateTime before the try
        /// block, so an unparsable value throws out of the method.
        /// </summary>
        public static object GetDailySupplyData(string startTime, string endTime)
        {
            ProductResults<DailyData> rets = new ProductResults<DailyData>();
            // Shared out-parameter for every query; each call overwrites it, so it is checked
            // right after each call.
            string errMsg = "";

            //累计流量、电量指标
            string sensorIds = @"'7-ljll','7-ljll1','7-dlz','2-ljll','2-ljll2','2-dl','1-ljll','1-dl','11-ljll','11-dms','3-dl','4-dl',
                              '8-ljll','8-dl','14-ljll','14-dl','7-dl','7-zmdl','2-zmdl','1-zmdl','11-dl','3-zmdl','4-zmdl','4-zmdl1',
                              '8-zmdl','5-zmdl','5-dl','3-ljll','4-ljll1','4-ljll2','4-ljll3'";
            //液位指标
            string levelSensorIds = "'7-yw1','7-yw2','7-yw3','2-yw','2-yw1','1-yw','11-xqyw','11-ldqyw','4-sw','8-yw','14-ywd','14-ywx'";

            // Set when the window is at most one whole day; only then are level readings fetched.
            bool isShortRange = false;
            bool isSameDay = true;
            DateTime startDate = Convert.ToDateTime(startTime);
            DateTime endDate = Convert.ToDateTime(endTime);
            // TimeSpan.Days truncates, so a 36-hour window gives 1 and counts as short, while a
            // 48-hour window gives 2 and does not.
            if (!((endDate - startDate).Days > 1))
                isShortRange = true;
            // Compares full timestamps, not just dates, so two different times on the same
            // calendar day are not treated as the same day.
            if (startDate != endDate)
                isSameDay = false;

            string startValue = startDate.ToString("yyyy-MM-dd HH:mm:ss");
            // When start and end are identical, the upper bound becomes midnight at the start of
            // the day after endDate, so one date passed twice covers that whole day. Otherwise
            // endTime is used as given, as an inclusive bound.
            string endValue = isSameDay ? endDate.AddDays(1).ToString("yyyy-MM-dd") : endDate.ToString("yyyy-MM-dd HH:mm:ss");

            //获取指标数据
            string sql = @"select 
	                            t1.SensorID,isnull((t1.PV-t2.PV),0) dailyWater,t1.PT,convert(varchar(10),t1.PT,120) date  
                            from (
	                            select * from(
		                            select 
			                            row_number()over(partition by SensorID order by t1.PT desc) num,
			                            t1.PT,t1.PV	,SensorID,convert(varchar(10),t1.PT,120) date  
		                            from HourCacheData t1
		                            where PT >= '" + startValue + "' and PT <= '" + endValue + @"'
                                    and exists(
			                            select 0 from Sensor t3 where t1.SensorID = t3.ID                               
			                            and t3.ID in(" + sensorIds + @")     
		                            )
                                    and pv != 0
	                            )t where t.num = 1
                            ) t1
                            left join(
	                            select * from(
		                            select 
			                            row_number()over(partition by SensorID order by t1.PT) num,
			                            t1.PT,t1.PV	,SensorID,convert(varchar(10),t1.PT,120) date  
		                            from HourCacheData t1
		                            where PT >= '" + startValue + "' and PT <= '" + endValue + @"'
		                            and exists(
			                            select 0 from Sensor t3 where t1.SensorID = t3.ID                               
			                            and t3.ID in(" + sensorIds + @")         
		                            )
                                    and pv != 0
	                            )t where t.num = 1
                            )t2 on t1.sensorID = t2.sensorID";

            //获取次日早6点至7点的液位数据
            string nextDay = endDate.AddDays(1).ToString("yyyy-MM-dd");
            // Level sensors are read at a single moment: the earliest reading per sensor between
            // 06:00 and 07:00 on the day after endDate, whatever startDate is. PV is aliased as
            // dailyWater so that FillItem can read level rows the same way it reads flow rows.
            string sql_level = @"select SensorID,PT,PV dailyWater,date from(
		                        select 
			                        row_number()over(partition by SensorID order by t1.PT) num,
			                        t1.PT,t1.PV	,SensorID,convert(varchar(10),t1.PT,120) date  
		                        from HourCacheData t1
		                        where PT >= '" + nextDay + " 06:00:00' and PT < '" + nextDay + @" 07:00:00'
		                        and exists(
			                        select 0 from Sensor t3 where t1.SensorID = t3.ID                               
			                        and t3.ID in(" + levelSensorIds + @")         
		                        )
	                         )t where t.num = 1";

            //获取产水量、耗电量调整数
            string sql_adjust = "select [站点],sum(isnull([产水量调整],0))产水量调整,sum(isnull([耗电量调整],0))耗电量调整 from 吨水耗电量记录表 where convert(datetime,日期) >= '"
                                + startDate.ToString("yyyy-MM-dd") + "' and convert(datetime,日期) < '"
                                + endDate.AddDays(1).ToString("yyyy-MM-dd") + "' group by 站点";

            // Everything from the first query to the level lookup runs inside this block, so any
            // exception, including a failed numeric conversion, ends in the "-1001" branch below.
            try
            {
                // For each sensor in sensorIds, the query takes its latest and its earliest
                // nonzero PV in the window, using row_number ordered descending and ascending, and
                // returns their difference as dailyWater, with null becoming 0. A cumulative meter
                // reading 1200.5 first and 1450.5 last gives 250. A sensor with no nonzero reading
                // in the window gets no row, which FillItem turns into an empty string.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rets.success = false;
                    rets.statusCode = "-1001";
                    rets.errMsg = errMsg;
                    return rets;

                }

                // Sums both adjustment columns per 站点 over calendar dates from startDate's day up
                // to, but not including, the day after endDate. This call uses the
                // ExecuteDataTable overload that takes no connection string.
                DataTable dt_adjust = DataBaseHelper.ExecuteDataTable(sql_adjust, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rets.success = false;
                    rets.statusCode = "-1002";
                    rets.errMsg = errMsg;
                    return rets;
                }

                // Each station row follows one pattern: gsl is its flow deltas plus the water
                // adjustment, zmdhdl comes from its own sensors, hdl is its power delta minus
                // zmdhdl plus the power adjustment, and dh is hdl divided by gsl.
                DailyData lishan = new DailyData();
                lishan.stationName = "历山";
                lishan.gsl = (QuickConvert.ToDouble(FillItem(dt, "7-ljll"), 0d) + QuickConvert.ToDouble(FillItem(dt, "7-ljll1"), 0d) + GetTzs(dt_adjust, "历山水厂", "产水量调整")).ToString();
                // The raw sum is first turned into a string with default formatting, so only an
                // exact zero produces "0", which becomes an empty cell. Any other value is
                // reformatted to two decimals; for example, 3200.456 becomes "3200.46".
                lishan.gsl = lishan.gsl == "0" ? "" : QuickConvert.ToDouble(lishan.gsl, 0d).ToString("0.00");
                // This station's zmdhdl is the sum of two sensors, formatted to two decimals on
                // the next line.
                lishan.zmdhdl = (QuickConvert.ToDouble(FillItem(dt, "7-dl"), 0d) + QuickConvert.ToDouble(FillItem(dt, "7-zmdl"), 0d)).ToString();
                lishan.zmdhdl = lishan.zmdhdl == "" ? "" : QuickConvert.ToDouble(lishan.zmdhdl, 0d).ToString("0.00");
                // zmdhdl is already a formatted string at this point and is parsed back before it
                // is subtracted.
                lishan.hdl = (QuickConvert.ToDouble(FillItem(dt, "7-dlz"), 0d) - QuickConvert.ToDouble(lishan.zmdhdl, 0d) + GetTzs(dt_adjust, "历山水厂", "耗电量调整")).ToString();
                lishan.hdl = lishan.hdl == "0" ? "" : QuickConvert.ToDouble(lishan.hdl, 0d).ToString("0.00");
                // dh is computed only when both gsl and hdl are non-empty, which also keeps a zero
                // gsl out of the divisor. For example, hdl 500 over gsl 2000 gives "0.2500".
                lishan.dh = lishan.gsl != "" && lishan.hdl != "" ? (QuickConvert.ToDouble(lishan.hdl, 0d) / QuickConvert.ToDouble(lishan.gsl, 0d)).ToString("0.0000") : "";
                rets.data.Add(lishan);

                DailyData booster = new DailyData();
                booster.stationName = "加压站";
                booster.gsl = (QuickConvert.ToDouble(FillItem(dt, "2-ljll"), 0d) + QuickConvert.ToDouble(FillItem(dt, "2-ljll2"), 0d) + GetTzs(dt_adjust, "加压站", "产水量调整")).ToString();
                booster.gsl = booster.gsl == "0" ? "" : QuickConvert.ToDouble(booster.gsl, 0d).ToString("0.00");
                // Here zmdhdl is taken directly from FillItem, so it is either a two-decimal
                // string or empty.
                booster.zmdhdl = FillItem(dt, "2-zmdl");
                booster.hdl = (QuickConvert.ToDouble(FillItem(dt, "2-dl"), 0d) - QuickConvert.ToDouble(booster.zmdhdl, 0d) + GetTzs(dt_adjust, "加压站", "耗电量调整")).ToString();
                booster.hdl = booster.hdl == "0" ? "" : QuickConvert.ToDouble(booster.hdl, 0d).ToString("0.00");
                booster.dh = booster.gsl != "" && booster.hdl != "" ? (Convert.ToDouble(booster.hdl) / Convert.ToDouble(booster.gsl)).ToString("0.0000") : "";
                rets.data.Add(booster);

                DailyData station2 = new DailyData();
                station2.stationName = "二站";
                // This station's gsl comes from a single flow sensor.
                station2.gsl = (QuickConvert.ToDouble(FillItem(dt, "1-ljll"), 0d) + GetTzs(dt_adjust, "供水二站", "产水量调整")).ToString();
                station2.gsl = station2.gsl == "0" ? "" : QuickConvert.ToDouble(station2.gsl, 0d).ToString("0.00");
                station2.zmdhdl = FillItem(dt, "1-zmdl");
                station2.hdl = (QuickConvert.ToDouble(FillItem(dt, "1-dl"), 0d) - QuickConvert.ToDouble(station2.zmdhdl, 0d) + GetTzs(dt_adjust, "供水二站", "耗电量调整")).ToString("0.00");
                station2.hdl = station2.hdl == "0" ? "" : QuickConvert.ToDouble(station2.hdl, 0d).ToString("0.00");
                station2.dh = station2.gsl != "" && station2.hdl != "" ? (Convert.ToDouble(station2.hdl) / Convert.ToDouble(station2.gsl)).ToString("0.0000") : "";
                rets.data.Add(station2);

                DailyData springs = new DailyData();
                springs.stationName = "两泉";
                springs.gsl = (QuickConvert.ToDouble(FillItem(dt, "11-ljll"), 0d) + GetTzs(dt_adjust, "响泉龙洞泉水源地", "产水量调整")).ToString();
                springs.gsl = springs.gsl == "0" ? "" : QuickConvert.ToDouble(springs.gsl, 0d).ToString("0.00");
                springs.zmdhdl = FillItem(dt, "11-dl");
                // This station's power total comes from sensor 11-dms, while 11-dl supplies its
                // zmdhdl.
                springs.hdl = (QuickConvert.ToDouble(FillItem(dt, "11-dms"), 0d) - QuickConvert.ToDouble(springs.zmdhdl, 0d) + GetTzs(dt_adjust, "响泉龙洞泉水源地", "耗电量调整")).ToString();
                springs.hdl = springs.hdl == "0" ? "" : QuickConvert.ToDouble(springs.hdl, 0d).ToString("0.00");
                springs.dh = springs.gsl != "" && springs.hdl != "" ? (Convert.ToDouble(springs.hdl) / Convert.ToDouble(springs.gsl)).ToString("0.0000") : "";
                rets.data.Add(springs);

                DailyData yihe = new DailyData();
                yihe.stationName = "沂河";
                yihe.gsl = (QuickConvert.ToDouble(FillItem(dt, "3-ljll"), 0d) + GetTzs(dt_adjust, "沂河水源地", "产水量调整")).ToString();
                yihe.gsl = yihe.gsl == "0" ? "" : QuickConvert.ToDouble(yihe.gsl, 0d).ToString("0.00");
                yihe.zmdhdl = FillItem(dt, "3-zmdl");
                yihe.hdl = (QuickConvert.ToDouble(FillItem(dt, "3-dl"), 0d) - QuickConvert.ToDouble(yihe.zmdhdl, 0d) + GetTzs(dt_adjust, "沂河水源地", "耗电量调整")).ToString();
                yihe.hdl = yihe.hdl == "0" ? "" : QuickConvert.ToDouble(yihe.hdl, 0d).ToString("0.00");
                yihe.dh = yihe.gsl != "" && yihe.hdl != "" ? (Convert.ToDouble(yihe.hdl) / Convert.ToDouble(yihe.gsl)).ToString("0.0000") : "";
                rets.data.Add(yihe);

                DailyData zhifang = new DailyData();
                zhifang.stationName = "芝芳";
                // Three flow sensors are summed for this station.
                zhifang.gsl = (QuickConvert.ToDouble(FillItem(dt, "4-ljll1"), 0d) + QuickConvert.ToDouble(FillItem(dt, "4-ljll2"), 0d) + QuickConvert.ToDouble(FillItem(dt, "4-ljll3"), 0d) + GetTzs(dt_adjust, "芝芳水源地", "产水量调整")).ToString();
                zhifang.gsl = zhifang.gsl == "0" ? "" : QuickConvert.ToDouble(zhifang.gsl, 0d).ToString("0.00");
                // zmdhdl sums two sensors and is always formatted to two decimals, so it shows
                // "0.00" rather than a blank when both sensors are missing.
                zhifang.zmdhdl = (QuickConvert.ToDouble(FillItem(dt, "4-zmdl"), 0d) + QuickConvert.ToDouble(FillItem(dt, "4-zmdl1"), 0d)).ToString("0.00");
                zhifang.hdl = (QuickConvert.ToDouble(FillItem(dt, "4-dl"), 0d) - QuickConvert.ToDouble(zhifang.zmdhdl, 0d) + GetTzs(dt_adjust, "芝芳水源地", "耗电量调整")).ToString();
                zhifang.hdl = zhifang.hdl == "0" ? "" : QuickConvert.ToDouble(zhifang.hdl, 0d).ToString("0.00");
                zhifang.dh = zhifang.gsl != "" && zhifang.hdl != "" ? (Convert.ToDouble(zhifang.hdl) / Convert.ToDouble(zhifang.gsl)).ToString("0.0000") : "";
                rets.data.Add(zhifang);

                DailyData diaoyutai = new DailyData();
                diaoyutai.stationName = "钓鱼台";
                diaoyutai.gsl = (QuickConvert.ToDouble(FillItem(dt, ""), 0d) + GetTzs(dt_adjust, "钓鱼台水源地", "产水量调整")).ToString();
                diaoyutai.gsl = diaoyutai.gsl == "0" ? "" : QuickConvert.ToDouble(diaoyutai.gsl, 0d).ToString("0.00");
                diaoyutai.zmdhdl = FillItem(dt, "5-zmdl");
                diaoyutai.hdl = (QuickConvert.ToDouble(FillItem(dt, "5-dl"), 0d) - QuickConvert.ToDouble(diaoyutai.zmdhdl, 0d) + GetTzs(dt_adjust, "钓鱼台水源地", "耗电量调整")).ToString();
                diaoyutai.hdl = diaoyutai.hdl == "0" ? "" : QuickConvert.ToDouble(diaoyutai.hdl, 0d).ToString("0.00");
                diaoyutai.dh = diaoyutai.gsl != "" && diaoyutai.hdl != "" ? (Convert.ToDouble(diaoyutai.hdl) / Convert.ToDouble(diaoyutai.gsl)).ToString("0.0000") : "";
                rets.data.Add(diaoyutai);

                // Subtotals are built from the station strings already formatted above, so
                // rounding to two decimals happens before the summing.
                DailyData tapWaterTotal = new DailyData();
                tapWaterTotal.stationName = "自来水合计";
                // The gsl subtotal adds four station rows (历山, 加压站, 二站, 钓鱼台), while the hdl and
                // zmdhdl subtotals below add all seven station rows.
                tapWaterTotal.gsl = (QuickConvert.ToDouble(lishan.gsl, 0d) + QuickConvert.ToDouble(booster.gsl, 0d) + QuickConvert.ToDouble(station2.gsl, 0d) + QuickConvert.ToDouble(diaoyutai.gsl, 0d)).ToString();
                tapWaterTotal.gsl = tapWaterTotal.gsl == "0" ? "" : QuickConvert.ToDouble(tapWaterTotal.gsl, 0d).ToString("0.00");
                tapWaterTotal.hdl = (QuickConvert.ToDouble(lishan.hdl, 0d) + QuickConvert.ToDouble(booster.hdl, 0d) + QuickConvert.ToDouble(station2.hdl, 0d) + QuickConvert.ToDouble(springs.hdl, 0d)
                                    + QuickConvert.ToDouble(yihe.hdl, 0d) + QuickConvert.ToDouble(zhifang.hdl, 0d) + QuickConvert.ToDouble(diaoyutai.hdl, 0d)).ToString();
                tapWaterTotal.hdl = tapWaterTotal.hdl == "0" ? "" : QuickConvert.ToDouble(tapWaterTotal.hdl, 0d).ToString("0.00");
                tapWaterTotal.zmdhdl = (QuickConvert.ToDouble(lishan.zmdhdl, 0d) + QuickConvert.ToDouble(booster.zmdhdl, 0d) + QuickConvert.ToDouble(station2.zmdhdl, 0d) + QuickConvert.ToDouble(springs.zmdhdl, 0d)
                                    + QuickConvert.ToDouble(yihe.zmdhdl, 0d) + QuickConvert.ToDouble(zhifang.zmdhdl, 0d) + QuickConvert.ToDouble(diaoyutai.zmdhdl, 0d)).ToString("0.00");
                // A total's dh is recomputed from the summed hdl and gsl, not averaged from the
                // station dh values.
                tapWaterTotal.dh = tapWaterTotal.gsl != "" && tapWaterTotal.hdl != "" ? (QuickConvert.ToDouble(tapWaterTotal.hdl, 0d) / Convert.ToDouble(tapWaterTotal.gsl)).ToString("0.0000") : "";
                rets.data.Add(tapWaterTotal);

                // The industrial rows follow the same per-station pattern, using the 8- and 14-
                // sensors.
                DailyData industrialPlant = new DailyData();
                industrialPlant.stationName = "工业水厂";
                industrialPlant.gsl = (QuickConvert.ToDouble(FillItem(dt, "8-ljll"), 0d) + GetTzs(dt_adjust, "工业供水厂", "产水量调整")).ToString();
                industrialPlant.gsl = industrialPlant.gsl == "0" ? "" : QuickConvert.ToDouble(industrialPlant.gsl, 0d).ToString("0.00");
                industrialPlant.zmdhdl = FillItem(dt, "8-zmdl");
                industrialPlant.hdl = (QuickConvert.ToDouble(FillItem(dt, "8-dl"), 0d) - QuickConvert.ToDouble(industrialPlant.zmdhdl, 0d) + GetTzs(dt_adjust, "工业供水厂", "耗电量调整")).ToString();
                industrialPlant.hdl = industrialPlant.hdl == "0" ? "" : QuickConvert.ToDouble(industrialPlant.hdl, 0d).ToString("0.00");
                industrialPlant.dh = industrialPlant.gsl != "" && industrialPlant.hdl != "" ? (Convert.ToDouble(industrialPlant.hdl) / Convert.ToDouble(industrialPlant.gsl)).ToString("0.0000") : "";
                rets.data.Add(industrialPlant);

                DailyData devZone = new DailyData();
                devZone.stationName = "开发区";
                devZone.gsl = (QuickConvert.ToDouble(FillItem(dt, "14-ljll"), 0d) + GetTzs(dt_adjust, "开发区水厂", "产水量调整")).ToString();
                devZone.gsl = devZone.gsl == "0" ? "" : QuickConvert.ToDouble(devZone.gsl, 0d).ToString("0.00");
                devZone.zmdhdl = FillItem(dt, "");
                devZone.hdl = (QuickConvert.ToDouble(FillItem(dt, "14-dl"), 0d) - QuickConvert.ToDouble(devZone.zmdhdl, 0d) + GetTzs(dt_adjust, "开发区水厂", "耗电量调整")).ToString();
                devZone.hdl = devZone.hdl == "0" ? "" : QuickConvert.ToDouble(devZone.hdl, 0d).ToString("0.00");
                devZone.dh = devZone.gsl != "" && devZone.hdl != "" ? (Convert.ToDouble(devZone.hdl) / Convert.ToDouble(devZone.gsl)).ToString("0.0000") : "";
                rets.data.Add(devZone);

                // Combines only the two industrial rows above.
                DailyData industrialTotal = new DailyData();
                industrialTotal.stationName = "工业水合计";
                industrialTotal.gsl = (QuickConvert.ToDouble(industrialPlant.gsl, 0d) + QuickConvert.ToDouble(devZone.gsl, 0d)).ToString();
                industrialTotal.gsl = industrialTotal.gsl == "0" ? "" : QuickConvert.ToDouble(industrialTotal.gsl, 0d).ToString("0.00");
                industrialTotal.hdl = (QuickConvert.ToDouble(industrialPlant.hdl, 0d) + QuickConvert.ToDouble(devZone.hdl, 0d)).ToString();
                industrialTotal.hdl = industrialTotal.hdl == "0" ? "" : QuickConvert.ToDouble(industrialTotal.hdl, 0d).ToString("0.00");
                industrialTotal.zmdhdl = (QuickConvert.ToDouble(industrialPlant.zmdhdl, 0d) + QuickConvert.ToDouble(devZone.zmdhdl, 0d)).ToString("0.00");
                industrialTotal.dh = industrialTotal.gsl != "" && industrialTotal.hdl != "" ? (Convert.ToDouble(industrialTotal.hdl) / Convert.ToDouble(industrialTotal.gsl)).ToString("0.0000") : "";
                rets.data.Add(industrialTotal);

                // The grand total adds the two subtotal rows, so it includes exactly the stations
                // each subtotal includes.
                DailyData grandTotal = new DailyData();
                grandTotal.stationName = "总合计";
                grandTotal.gsl = (QuickConvert.ToDouble(tapWaterTotal.gsl, 0d) + QuickConvert.ToDouble(industrialTotal.gsl, 0d)).ToString();
                grandTotal.gsl = grandTotal.gsl == "0" ? "" : QuickConvert.ToDouble(grandTotal.gsl, 0d).ToString("0.00");
                grandTotal.hdl = (QuickConvert.ToDouble(tapWaterTotal.hdl, 0d) + QuickConvert.ToDouble(industrialTotal.hdl, 0d)).ToString();
                grandTotal.hdl = grandTotal.hdl == "0" ? "" : QuickConvert.ToDouble(grandTotal.hdl, 0d).ToString("0.00");
                grandTotal.zmdhdl = (QuickConvert.ToDouble(tapWaterTotal.zmdhdl, 0d) + QuickConvert.ToDouble(industrialTotal.zmdhdl, 0d)).ToString("0.00");
                grandTotal.dh = grandTotal.gsl != "" && grandTotal.hdl != "" ? (Convert.ToDouble(grandTotal.hdl) / Convert.ToDouble(grandTotal.gsl)).ToString("0.0000") : "";
                rets.data.Add(grandTotal);

                //查询区间不超过一天时读取液位
                if (isShortRange)
                {
                    // The station objects were already added to rets.data, so setting yewei on
                    // them below changes the rows that are returned.
                    DataTable dt_level = DataBaseHelper.ExecuteDataTable(sql_level, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        rets.success = false;
                        rets.statusCode = "-1002";
                        rets.errMsg = errMsg;
                        return rets;
                    }

                    // Stations with several tanks get a labelled list of readings, and a missing
                    // sensor leaves an empty slot after its label. Stations and totals not
                    // assigned here keep yewei unset.
                    lishan.yewei = "东：" + FillItem(dt_level, "7-yw3") + ",圆：" + FillItem(dt_level, "7-yw2") + ",西：" + FillItem(dt_level, "7-yw1");
                    booster.yewei = "东：" + FillItem(dt_level, "2-yw") + ",西：" + FillItem(dt_level, "2-yw1");
                    station2.yewei = FillItem(dt_level, "1-yw");
                    springs.yewei = "响泉：" + FillItem(dt_level, "11-xqyw") + ",龙洞泉：" + FillItem(dt_level, "11-ldqyw");
                    zhifang.yewei = FillItem(dt_level, "4-sw");
                    industrialPlant.yewei = FillItem(dt_level, "8-yw");
                    devZone.yewei = "东：" + FillItem(dt_level, "14-ywd") + ",西：" + FillItem(dt_level, "14-ywx");
                }

            }
            catch (Exception ex)
            {
                // Returns with rets.data still holding any rows that were added before the
                // failure.
                rets.success = false;
                rets.statusCode = "-1001";
                rets.errMsg = ex.Message;
                return rets;
            }



            // Reached only when every query succeeded.
            rets.statusCode = "0000";
            rets.success = true;

            return rets;


        }

        /// <summary>
        /// Looks up one sensor's dailyWater in a table with SensorID and dailyWater columns, as
        /// both the flow and level queries return. It gives the first match formatted to two
        /// decimals (250 becomes "250.00"). It returns "" when there is no row or the cell is
        /// empty; DBNull.ToString() is empty, so a null cell also gives "".
        /// </summary>
        public static string FillItem(DataTable dt, string sensorID)
        {
            string gsl = "";

            // DataTable.Select takes a filter expression, and the ID is placed inside single
            // quotes as a string literal.
            DataRow[] rows = dt.Select("SensorID = '" + sensorID + "'");

            if (rows.Length != 0 && !string.IsNullOrEmpty(rows[0]["dailyWater"].ToString()))
                gsl = Convert.ToDouble(rows[0]["dailyWater"]).ToString("0.00");

            return gsl;
        }

        /// <summary>
        /// Returns the numeric value in fieldName for the first row whose 站点 equals stationName, or
        /// 0 when the station has no row or the cell is empty. The adjustment query groups by 站点,
        /// so there is at most one row per station.
        /// </summary>
        public static double GetTzs(DataTable dt, string stationName, string fieldName)
        {
            double tzs = 0d;

            DataRow[] rows = dt.Select("站点 = '" + stationName + "'");

            if (rows.Length != 0 && !string.IsNullOrEmpty(rows[0][fieldName].ToString()))
                tzs = Convert.ToDouble(rows[0][fieldName]);

            return tzs;
        }


        /// <summary>
        /// Maps the first row of dt whose stationName matches into a DailyData, formatting gsl,
        /// zmdhdl and hdl to two decimals. gsl, zmdhdl, hdl and yewei start as empty strings, so an
        /// unmatched station yields blanks in those cells. yewei is never filled from dt, and dh is
        /// not set.
        /// </summary>
        public static DailyData FillDailyItem(DataTable dt, string stationName)
        {
            DailyData DT = new DailyData() { gsl = "", zmdhdl = "", hdl = "", yewei = "" };

            DataRow[] rows = dt.Select("stationName = '" + stationName + "'");

            if (rows.Length != 0)
            {
                DT.gsl = Convert.ToDouble(rows[0]["gsl"]).ToString("0.00");
                DT.zmdhdl = Convert.ToDouble(rows[0]["zmdhdl"]).ToString("0.00");
                DT.hdl = Convert.ToDouble(rows[0]["hdl"]).ToString("0.00");
                
            }

            return DT;
        }

        #endregion
    }
}
