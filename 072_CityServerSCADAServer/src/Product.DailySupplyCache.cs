/*
 * Builds SCADA production reports by running hand-built SQL and reshaping the rows into
 * ProductResults objects, whose success, statusCode and errMsg fields carry the outcome. The daily
 * supply method sums cached daily rows per station and adds manual adjustments from a second
 * table. It can also attach sensor readings and today's live figures, then derives subtotals and a
 * ratio. UpdateHourCacheData upserts one hourly value into HourCacheData, the table that reading
 * query uses. GetShiftData joins per-month query fragments into one union query and folds its rows
 * into ShiftItem records, and GetWorkLogData runs one call per station in parallel against a
 * single shared result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Robot.Json.Tools;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using CityServer.DataTypes;
using Newtonsoft.Json;
using CityServer.Lawer;
using CityWorkFlow;
using System.Linq.Expressions;
using CityServer.FileDownload;
using CityServer.AlSMSService;

namespace CityServer.SCADAServer
{
	public static partial class Product
	{
        /// <summary>
        /// Returns twelve rows in a fixed order: seven station rows, the 自来水合计 subtotal, 工业水厂, 开发区,
        /// the 工业水合计 subtotal and 总合计. Both arguments must parse with Convert.ToDateTime, and that
        /// parse runs before the try block, so a bad date throws to the caller instead of becoming
        /// an error result.
        /// </summary>
        public static object GetDailySupplyDataFromCache(string startTime,string endTime)
        {
            var result = new ProductResults<DailyData>();
            string strError = "", sql = "";
            bool queryYesterday = false;
            bool queryToday = false;
            DateTime rawSt = Convert.ToDateTime(startTime);
            DateTime rawEt = Convert.ToDateTime(endTime);
            // TimeSpan.Days truncates, so any span shorter than two whole days turns on the sensor
            // lookup, including a negative span. Example: start and end on the same day give 0.
            TimeSpan ts = rawEt - rawSt;
            if (ts.Days <= 1)
                queryYesterday = true;
            // Only an endTime written exactly as today's yyyy-MM-dd string matches. The cache
            // queries then stop at yesterday, and today's part is added from the live query later.
            // rawEt keeps the original end, so the reading window below is still based on it.
            if (endTime==DateTime.Now.ToString("yyyy-MM-dd"))
            {
                queryToday = true;
                endTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            }
            //产水量调整，耗电量调整从吨水费用表中取
            string sqlTzs = "select [站点],sum(isnull([产水量调整],0))产水量调整,sum(isnull([耗电量调整],0))耗电量调整 from 吨水耗电量记录表 where convert(datetime,日期) >= '" + Convert.ToDateTime(startTime).ToString("yyyy-MM-dd") + "' and convert(datetime,日期) < '" + Convert.ToDateTime(endTime).AddDays(1).ToString("yyyy-MM-dd") + "' group by 站点";
            #region
            try
            {
			// Sums the cached rows per station over start..end inclusive. endTime here is the
			// possibly shifted value, while startTime goes in exactly as the caller passed it.
			sql = @"
                   SELECT stationName,sum(gsl) gsl,sum(hdl)hdl,sum(zmdhdl) zmdhdl
                            FROM [DailyCacheData]
                            where convert(datetime,date) >= '" + startTime + "' and convert(datetime,date) <='" + endTime + @"'
                            group by stationName
                ";
                //日供水量统计
                DataTable dtDaily = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out strError);
                // -1001 marks a failed cache query; the adjustment and reading queries both report
                // -1002.
                if (!string.IsNullOrEmpty(strError))
                {
                    result.success = false; result.statusCode = "-1001"; result.errMsg = strError;
                    return result;
                }
                // The adjustments are read through the helper overload that takes no connection
                // string, unlike the SCADA queries. Their date filter runs from startTime up to,
                // but excluding, the day after the possibly shifted endTime, so both end days
                // count whole.
                DataTable dtTzs = DataBaseHelper.ExecuteDataTable(sqlTzs, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    result.success = false; result.statusCode = "-1002"; result.errMsg = strError;
                    return result;
                }
                // Each station row adds the FillDailyItem cache total to the GetTzs adjustment.
                // GetTzs is keyed by the adjustment table's own station name, which differs from
                // the cache name (历山 versus 历山水厂). zmdhdl gets no adjustment and is only
                // reformatted. Example: a cached gsl of 1000 with an adjustment of -50 gives
                // "950".
                DailyData lsData = new DailyData();
                DailyData lsData_TmpZb = FillDailyItem(dtDaily, "历山");
                lsData.stationName = "历山";
                lsData.gsl = (QuickConvert.ToDouble(lsData_TmpZb.gsl, 0d) + GetTzs(dtTzs,"历山水厂", "产水量调整")).ToString();
                lsData.zmdhdl = QuickConvert.ToDouble(lsData_TmpZb.zmdhdl, 0d).ToString("0.00");
                lsData.hdl = (QuickConvert.ToDouble(lsData_TmpZb.hdl, 0d) + GetTzs(dtTzs,"历山水厂", "耗电量调整")).ToString();

                DailyData jyzData = new DailyData();
                DailyData jyzData_TmpZb = FillDailyItem(dtDaily, "加压站");
                jyzData.stationName = "加压站";
                jyzData.gsl = (QuickConvert.ToDouble(jyzData_TmpZb.gsl, 0d) + GetTzs(dtTzs,"加压站", "产水量调整")).ToString();
                jyzData.zmdhdl = QuickConvert.ToDouble(jyzData_TmpZb.zmdhdl, 0d).ToString("0.00");
                jyzData.hdl = (QuickConvert.ToDouble(jyzData_TmpZb.hdl, 0d) + GetTzs(dtTzs,"加压站", "耗电量调整")).ToString();

                DailyData EzData = new DailyData();
                DailyData EzData_TmpZb = FillDailyItem(dtDaily, "二站");
                EzData.stationName = "二站";
                EzData.gsl = (QuickConvert.ToDouble(EzData_TmpZb.gsl, 0d) + GetTzs(dtTzs,"供水二站", "产水量调整")).ToString();
                EzData.zmdhdl = QuickConvert.ToDouble(EzData_TmpZb.zmdhdl, 0d).ToString("0.00");
                EzData.hdl = (QuickConvert.ToDouble(EzData_TmpZb.hdl, 0d) + GetTzs(dtTzs,"供水二站", "耗电量调整")).ToString();

                DailyData lqsyData = new DailyData();
                DailyData lqsyData_TmpZb = FillDailyItem(dtDaily, "两泉");
                lqsyData.stationName = "两泉";
                // The 两泉 row takes its adjustments from the 响泉龙洞泉水源地 entry.
                lqsyData.gsl = (QuickConvert.ToDouble(lqsyData_TmpZb.gsl, 0d) + GetTzs(dtTzs,"响泉龙洞泉水源地", "产水量调整")).ToString();
                lqsyData.zmdhdl = QuickConvert.ToDouble(lqsyData_TmpZb.zmdhdl, 0d).ToString("0.00");
                lqsyData.hdl = (QuickConvert.ToDouble(lqsyData_TmpZb.hdl, 0d) + GetTzs(dtTzs,"响泉龙洞泉水源地", "耗电量调整")).ToString();

                DailyData yhsyData = new DailyData();
                DailyData yhsyData_TmpZb = FillDailyItem(dtDaily, "沂河");
                yhsyData.stationName = "沂河";
                yhsyData.gsl = (QuickConvert.ToDouble(yhsyData_TmpZb.gsl, 0d) + GetTzs(dtTzs,"沂河水源地", "产水量调整")).ToString();
                yhsyData.zmdhdl = QuickConvert.ToDouble(yhsyData_TmpZb.zmdhdl, 0d).ToString("0.00");
                yhsyData.hdl = (QuickConvert.ToDouble(yhsyData_TmpZb.hdl, 0d) + GetTzs(dtTzs,"沂河水源地", "耗电量调整")).ToString();

                DailyData zfData = new DailyData();
                DailyData zfData_TmpZb = FillDailyItem(dtDaily, "芝芳");
                zfData.stationName = "芝芳";
                zfData.gsl = (QuickConvert.ToDouble(zfData_TmpZb.gsl, 0d) + GetTzs(dtTzs,"芝芳水源地", "产水量调整")).ToString();
                zfData.zmdhdl = QuickConvert.ToDouble(zfData_TmpZb.zmdhdl, 0d).ToString("0.00");
                zfData.hdl = (QuickConvert.ToDouble(zfData_TmpZb.hdl, 0d) + GetTzs(dtTzs,"芝芳水源地", "耗电量调整")).ToString();

                DailyData dyyData = new DailyData();
                DailyData dyyData_TmpZb = FillDailyItem(dtDaily, "钓鱼台");
                dyyData.stationName = "钓鱼台";
                dyyData.gsl = (QuickConvert.ToDouble(dyyData_TmpZb.gsl, 0d) + GetTzs(dtTzs,"钓鱼台水源地", "产水量调整")).ToString();
                dyyData.zmdhdl = QuickConvert.ToDouble(dyyData_TmpZb.zmdhdl, 0d).ToString("0.00");
                dyyData.hdl = (QuickConvert.ToDouble(dyyData_TmpZb.hdl, 0d) + GetTzs(dtTzs,"钓鱼台水源地", "耗电量调整")).ToString();

                // Subtotal rows start empty and are filled only after the optional today merge, so
                // they include it.
                DailyData zlshjData = new DailyData();
                zlshjData.stationName = "自来水合计";

                DailyData gysData = new DailyData();
                DailyData gysData_TmpZb = FillDailyItem(dtDaily, "工业水厂");
                gysData.stationName = "工业水厂";
                gysData.gsl = (QuickConvert.ToDouble(gysData_TmpZb.gsl, 0d) + GetTzs(dtTzs,"工业供水厂", "产水量调整")).ToString();
                gysData.zmdhdl = QuickConvert.ToDouble(gysData_TmpZb.zmdhdl, 0d).ToString("0.00");
                gysData.hdl = (QuickConvert.ToDouble(gysData_TmpZb.hdl, 0d) + GetTzs(dtTzs,"工业供水厂", "耗电量调整")).ToString();

                DailyData kfqData = new DailyData();
                DailyData kfqData_TmpZb = FillDailyItem(dtDaily, "开发区");
                kfqData.stationName = "开发区";
                kfqData.gsl = (QuickConvert.ToDouble(kfqData_TmpZb.gsl, 0d) + GetTzs(dtTzs,"开发区水厂", "产水量调整")).ToString();
                kfqData.zmdhdl = QuickConvert.ToDouble(kfqData_TmpZb.zmdhdl, 0d).ToString("0.00");
                kfqData.hdl = (QuickConvert.ToDouble(kfqData_TmpZb.hdl, 0d) + GetTzs(dtTzs,"开发区水厂", "耗电量调整")).ToString();

                DailyData gysHjData = new DailyData();
                gysHjData.stationName = "工业水合计";

                DailyData zHjData = new DailyData();
                zHjData.stationName = "总合计";
                // yewei text is attached only for short ranges; 沂河 and 钓鱼台 never get one.
                if (queryYesterday)
                {
                    // Every ID read by FillItem below must be in this list, or its reading is not
                    // fetched.
                    string strSensorIDs = "'7-yw1','7-yw2','7-yw3','2-yw','2-yw1','1-yw','11-xqyw','11-ldqyw','4-sw','8-yw','14-ywd','14-ywx'";
                   
                   // For each listed sensor, picks the earliest HourCacheData row between 06:00
                   // and 07:00 on the day after the original end date. row_number restarts per
                   // SensorID, ordered by PT, and only num = 1 is kept. The EXISTS clause also
                   // requires the ID to exist in the Sensor table.
                   string strSql = @"select SensorID,PT,PV dailyWater,date from(
		                        select 
			                        row_number()over(partition by SensorID order by t1.PT) num,
			                        t1.PT,t1.PV	,SensorID,convert(varchar(10),t1.PT,120) date  
		                        from HourCacheData t1
		                        where PT >= '" + rawEt.AddDays(1).ToString("yyyy-MM-dd") + @" 06:00:00' and PT < '" + rawEt.AddDays(1).ToString("yyyy-MM-dd") + @" 07:00:00'
		                        and exists(
			                        select 0 from Sensor t3 where t1.SensorID = t3.ID                               
			                        and t3.ID in(" + strSensorIDs + @")         
		                        )
	                         )t where t.num = 1";

                    DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, ConnectionStringManager.SCADAConnectionString, out strError);
                    
                    if (!string.IsNullOrEmpty(strError)) {
                        result.success = false; result.statusCode = "-1002"; result.errMsg = strError;
                        return result;
                    }
                    // Multi-sensor stations join labelled readings into one string, such as
                    // "东：a,圆：b,西：c", using whatever FillItem returns for each ID.
                    lsData.yewei = "东：" + FillItem(dt, "7-yw3") + ",圆：" + FillItem(dt, "7-yw2") + ",西：" + FillItem(dt, "7-yw1");
                    jyzData.yewei = "东：" + FillItem(dt, "2-yw") + ",西：" + FillItem(dt, "2-yw1");
                    EzData.yewei = FillItem(dt, "1-yw");
                    lqsyData.yewei = "响泉：" + FillItem(dt, "11-xqyw") + ",龙洞泉：" + FillItem(dt, "11-ldqyw");
                    zfData.yewei =   FillItem(dt, "4-sw");
                    gysData.yewei = FillItem(dt, "8-yw");
                    kfqData.yewei = "东：" + FillItem(dt, "14-ywd") + ",西：" + FillItem(dt, "14-ywx");
                }
                //今天的数据进行ssql查询
                if (queryToday)
                {
                    // Converts whatever GetDailySupplyData returns into a typed
                    // ProductResults<DailyData> by serializing it and deserializing it again with
                    // Json.NET.
                    object objData = Product.GetDailySupplyData(DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"));
                    ProductResults<DailyData> todayDailyData =
                        JsonConvert.DeserializeObject<ProductResults<DailyData>>(JsonConvert.SerializeObject(objData));
                    // Today's rows are matched by position: index i is added to the row at
                    // position i of this method's output order, and index 7, a subtotal slot
                    // there, is skipped. Fewer than ten rows would throw and end in the -1004
                    // catch. When the live call did not succeed, the figures hold cached data
                    // only.
                    if (todayDailyData.success) {
                        List<DailyData> data = todayDailyData.data;
                        lsData.gsl = (QuickConvert.ToDouble(lsData.gsl, 0d) + QuickConvert.ToDouble(data[0].gsl, 0d)).ToString();
                        lsData.zmdhdl = (QuickConvert.ToDouble(lsData.zmdhdl, 0d) + QuickConvert.ToDouble(data[0].zmdhdl, 0d)).ToString();
                        lsData.hdl = (QuickConvert.ToDouble(lsData.hdl, 0d) + QuickConvert.ToDouble(data[0].hdl, 0d)).ToString();
                        jyzData.gsl = (QuickConvert.ToDouble(jyzData.gsl, 0d) + QuickConvert.ToDouble(data[1].gsl, 0d)).ToString();
                        jyzData.zmdhdl = (QuickConvert.ToDouble(jyzData.zmdhdl, 0d) + QuickConvert.ToDouble(data[1].zmdhdl, 0d)).ToString();
                        jyzData.hdl = (QuickConvert.ToDouble(jyzData.hdl, 0d) + QuickConvert.ToDouble(data[1].hdl, 0d)).ToString();
                        EzData.gsl = (QuickConvert.ToDouble(EzData.gsl, 0d) + QuickConvert.ToDouble(data[2].gsl, 0d)).ToString();
                        EzData.zmdhdl = (QuickConvert.ToDouble(EzData.zmdhdl, 0d) + QuickConvert.ToDouble(data[2].zmdhdl, 0d)).ToString();
                        EzData.hdl = (QuickConvert.ToDouble(EzData.hdl, 0d) + QuickConvert.ToDouble(data[2].hdl, 0d)).ToString();
                        lqsyData.gsl = (QuickConvert.ToDouble(lqsyData.gsl, 0d) + QuickConvert.ToDouble(data[3].gsl, 0d)).ToString();
                        lqsyData.zmdhdl = (QuickConvert.ToDouble(lqsyData.zmdhdl, 0d) + QuickConvert.ToDouble(data[3].zmdhdl, 0d)).ToString();
                        lqsyData.hdl = (QuickConvert.ToDouble(lqsyData.hdl, 0d) + QuickConvert.ToDouble(data[3].hdl, 0d)).ToString();
                        yhsyData.gsl = (QuickConvert.ToDouble(yhsyData.gsl, 0d) + QuickConvert.ToDouble(data[4].gsl, 0d)).ToString();
                        yhsyData.zmdhdl = (QuickConvert.ToDouble(yhsyData.zmdhdl, 0d) + QuickConvert.ToDouble(data[4].zmdhdl, 0d)).ToString();
                        yhsyData.hdl = (QuickConvert.ToDouble(yhsyData.hdl, 0d) + QuickConvert.ToDouble(data[4].hdl, 0d)).ToString();
                        zfData.gsl = (QuickConvert.ToDouble(zfData.gsl, 0d) + QuickConvert.ToDouble(data[5].gsl, 0d)).ToString();
                        zfData.zmdhdl = (QuickConvert.ToDouble(zfData.zmdhdl, 0d) + QuickConvert.ToDouble(data[5].zmdhdl, 0d)).ToString();
                        zfData.hdl = (QuickConvert.ToDouble(zfData.hdl, 0d) + QuickConvert.ToDouble(data[5].hdl, 0d)).ToString();
                        dyyData.gsl = (QuickConvert.ToDouble(dyyData.gsl, 0d) + QuickConvert.ToDouble(data[6].gsl, 0d)).ToString();
                        dyyData.zmdhdl = (QuickConvert.ToDouble(dyyData.zmdhdl, 0d) + QuickConvert.ToDouble(data[6].zmdhdl, 0d)).ToString();
                        dyyData.hdl = (QuickConvert.ToDouble(dyyData.hdl, 0d) + QuickConvert.ToDouble(data[6].hdl, 0d)).ToString();
                        gysData.gsl = (QuickConvert.ToDouble(gysData.gsl, 0d) + QuickConvert.ToDouble(data[8].gsl, 0d)).ToString();
                        gysData.zmdhdl = (QuickConvert.ToDouble(gysData.zmdhdl, 0d) + QuickConvert.ToDouble(data[8].zmdhdl, 0d)).ToString();
                        gysData.hdl = (QuickConvert.ToDouble(gysData.hdl, 0d) + QuickConvert.ToDouble(data[8].hdl, 0d)).ToString();
                        kfqData.gsl = (QuickConvert.ToDouble(kfqData.gsl, 0d) + QuickConvert.ToDouble(data[9].gsl, 0d)).ToString();
                        kfqData.zmdhdl = (QuickConvert.ToDouble(kfqData.zmdhdl, 0d) + QuickConvert.ToDouble(data[9].zmdhdl, 0d)).ToString();
                        kfqData.hdl = (QuickConvert.ToDouble(kfqData.hdl, 0d) + QuickConvert.ToDouble(data[9].hdl, 0d)).ToString();
                    }
                }


                // The 自来水合计 gsl adds only 历山, 加压站, 二站 and 钓鱼台, while its hdl and zmdhdl add all
                // seven station rows above it.
                zlshjData.gsl = (QuickConvert.ToDouble(lsData.gsl, 0d) + QuickConvert.ToDouble(jyzData.gsl, 0d) + QuickConvert.ToDouble(EzData.gsl, 0d) 
                    + QuickConvert.ToDouble(dyyData.gsl, 0d)).ToString();
                zlshjData.hdl = (QuickConvert.ToDouble(lsData.hdl, 0d) + QuickConvert.ToDouble(jyzData.hdl, 0d) + QuickConvert.ToDouble(EzData.hdl, 0d)
					+ QuickConvert.ToDouble(lqsyData.hdl, 0d) + QuickConvert.ToDouble(yhsyData.hdl, 0d) + QuickConvert.ToDouble(zfData.hdl, 0d) + QuickConvert.ToDouble(dyyData.hdl, 0d)).ToString();
                zlshjData.zmdhdl = (QuickConvert.ToDouble(lsData.zmdhdl, 0d) + QuickConvert.ToDouble(jyzData.zmdhdl, 0d) + QuickConvert.ToDouble(EzData.zmdhdl, 0d)+ QuickConvert.ToDouble(lqsyData.zmdhdl, 0d) + QuickConvert.ToDouble(yhsyData.zmdhdl, 0d) + QuickConvert.ToDouble(zfData.zmdhdl, 0d) + QuickConvert.ToDouble(dyyData.zmdhdl, 0d)).ToString("0.00");
                // 工业水合计 adds only 工业水厂 and 开发区.
                gysHjData.gsl = (QuickConvert.ToDouble(gysData.gsl, 0d) + QuickConvert.ToDouble(kfqData.gsl, 0d)).ToString();
                gysHjData.hdl = (QuickConvert.ToDouble(gysData.hdl, 0d) + QuickConvert.ToDouble(kfqData.hdl, 0d)).ToString();
                gysHjData.zmdhdl = (QuickConvert.ToDouble(gysData.zmdhdl, 0d) + QuickConvert.ToDouble(kfqData.zmdhdl, 0d)).ToString("0.00");

                // 总合计 adds the two subtotals, so it includes exactly what each subtotal includes.
                zHjData.gsl = (QuickConvert.ToDouble(zlshjData.gsl, 0d)+QuickConvert.ToDouble(gysHjData.gsl, 0d)).ToString();
                zHjData.hdl = (QuickConvert.ToDouble(zlshjData.hdl, 0d) + QuickConvert.ToDouble(gysHjData.hdl, 0d)).ToString();
                zHjData.zmdhdl = (QuickConvert.ToDouble(zlshjData.zmdhdl, 0d) + QuickConvert.ToDouble(gysHjData.zmdhdl, 0d)).ToString("0.00");

                result.data.Add(lsData);
                result.data.Add(jyzData);
                result.data.Add(EzData);
                result.data.Add(lqsyData);
                result.data.Add(yhsyData);
                result.data.Add(zfData);
                result.data.Add(dyyData);
                result.data.Add(zlshjData);
                result.data.Add(gysData);
                result.data.Add(kfqData);
                result.data.Add(gysHjData);
                result.data.Add(zHjData);

                // Example: hdl 1500 and gsl 30000 become "1500.00" and "30000.00", and dh becomes
                // 1500 / 30000 = "0.0500". A blank in either value leaves dh blank.
                foreach (var item in result.data)
                {
                    // The zero test compares text, so only values that printed exactly as "0" or
                    // "0.00" are blanked; everything else is reformatted to two decimals.
                    item.gsl = item.gsl == "0" || item.gsl == "0.00" ? "" : QuickConvert.ToDouble(item.gsl, 0d).ToString("0.00");
                    item.hdl = item.hdl == "0" || item.hdl == "0.00" ? "" : QuickConvert.ToDouble(item.hdl, 0d).ToString("0.00");
                    item.zmdhdl = item.zmdhdl == "0" || item.zmdhdl == "0.00" ? "" : QuickConvert.ToDouble(item.zmdhdl, 0d).ToString("0.00");
                    //计算电耗
                    item.dh = item.gsl == "" || item.hdl == ""
                        ? "" : (Convert.ToDouble(item.hdl) / Convert.ToDouble(item.gsl)).ToString("0.0000");
                }
                
            }
            catch (Exception ex)
            {
                // Any exception inside the try, including index or parse failures, returns -1004
                // with the exception message.
                result.success = false; result.statusCode = "-1004"; result.errMsg = ex.Message;
                return result;
            }
            result.statusCode = "0000"; result.success = true;
            #endregion
            return result;
        }

        /// <summary>
        /// Writes one HourCacheData value keyed by sensorID and pt; GetDailySupplyDataFromCache
        /// reads its sensor values from this table.
        /// </summary>
        public static object UpdateHourCacheData(string sensorID, double pv, string pt)
        {
            var result = new ProductResults<string>();
            string strError = "", sql = "";
			try {
				// MERGE makes a repeat call for the same sensor and time overwrite PV instead of
				// adding a second row. Single quotes in pt and sensorID are doubled so each value
				// stays inside its string literal, and null becomes an empty string. pv is written
				// by string.Format with the current culture.
				sql = string.Format(@"merge into HourCacheData local
                         using(select {0} pv,'{1}' pt,'{2}' sensorID) remote
                         on local.sensorID = remote.sensorID and local.pt = remote.pt
                         when matched then update set PV = remote.pv
                         when not matched then insert(sensorID,pv,pt)values(remote.sensorID,remote.pv,remote.pt);",
                         pv, (pt ?? "").Replace("'", "''"), (sensorID ?? "").Replace("'", "''"));
				DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out strError);
				// -1001 is a database error reported by the helper; -1002 is an exception.
				if (!string.IsNullOrEmpty(strError)){
					result.success = false; result.statusCode = "-1001"; result.errMsg = strError;
					return result;
				}
            } catch (Exception ex)
            {
                result.success = false; result.statusCode = "-1002"; result.errMsg = ex.Message;
                return result;
            }
            result.statusCode = "0000"; result.success = true;
            return result;
        }

        /// <summary>
        /// Splits the range into calendar-month windows and hands each one to GetShiftDataByMonth.
        /// </summary>
        public static object GetShiftData(string stationName,string startTime, string endTime)
        {
            string strError = "", strError2 = "";
            var result = new ProductResults<ShiftItem>();
            List<string> logDbNameList = new List<string>();
            try
            {
                List<string> gzzList = new List<string>();
                List<string> wxList = new List<string>();
                DateTime start = Convert.ToDateTime(startTime);
                DateTime end = Convert.ToDateTime(endTime);
                // Comparing first-of-month dates runs the loop once per calendar month the range
                // touches. The first month is clipped to startTime and the last to endTime.
                // Example: a start in one month and an end in the next give two passes: start to
                // 23:59:59 on the first month's last day, then 00:00:00 on the next month's 1st to
                // endTime.
                while (Convert.ToDateTime(start.ToString("yyyy-MM") + "-01") <= Convert.ToDateTime(end.ToString("yyyy-MM-01")))
                {
                    //本月的最后一天
                    DateTime lastDayofMonth = Convert.ToDateTime(start.ToString("yyyy-MM") + "-01").AddMonths(1).AddDays(-1);
                    string monthEndTime = lastDayofMonth.ToString("yyyy-MM-dd") + " 23:59:59";
                    string monthStartTime = start.ToString("yyyy-MM") + "-01 00:00:00";
                    if (start.ToString("yyyy-MM") == Convert.ToDateTime(startTime).ToString("yyyy-MM"))
                    {
                        monthStartTime = startTime;
                    }
                    if (start.ToString("yyyy-MM") == Convert.ToDateTime(endTime).ToString("yyyy-MM"))
                    {
                        monthEndTime = endTime;
                    }
                    // The out value is not treated as an error here. Each non-empty value is kept
                    // as a SQL fragment for the union below, and a month that yields nothing is
                    // skipped.
                    GetShiftDataByMonth(stationName, monthStartTime, monthEndTime, out strError);
                    if (!string.IsNullOrEmpty(strError))
                        logDbNameList.Add(strError);
                    start =start.AddMonths(1);
                }
                // All fragments are joined with union and sorted by dateFrom. With no fragments,
                // only the order by clause remains, and that is not a valid query.
                DataTable schData = DataBaseHelper.ExecuteDataTable(String.Join(" union ", logDbNameList.ToArray()) + " order by dateFrom", out strError2);

                if (!string.IsNullOrWhiteSpace(strError2))
                {
                    result.success = false; result.statusCode = "-1001"; result.errMsg ="获取排班信息失败：" + strError2;
                    return result;
                }

                // before holds the previous row's ShiftNew value, so consecutive rows of the same
                // shift merge into one ShiftItem.
                string before = "";
                foreach (var item in schData.Rows)
                {
                    DataRow dr = (DataRow)item;
                    string Shift = dr["ShiftNew"].ToString();
                    if (string.IsNullOrEmpty(before))
                    {
                        // time is dateTo's date plus 17:30:00 for 白班 and 7:30:00 for any other
                        // value. Names carry a trailing comma that is trimmed later.
                        ShiftItem si = new ShiftItem() { jiaobanren = dr["userName"].ToString() + ",", time = Convert.ToDateTime(dr["dateTo"]).ToString("yyyy-MM-dd") + (Shift == "白班" ? " 17:30:00" : " 7:30:00") };
                        result.data.Add(si);
                        before = Shift;
                    }
                    else
                    {
                        if (Shift == before)
                        {
                            ShiftItem si = result.data[result.data.Count - 1];
                            si.jiaobanren += dr["userName"].ToString() + ",";
                        }
                        else
                        {
                            ShiftItem si = new ShiftItem() { jiaobanren = dr["userName"].ToString() + ",", time = Convert.ToDateTime(dr["dateTo"]).ToString("yyyy-MM-dd") + (Shift == "白班" ? " 17:30:00" : " 7:30:00") };
                            result.data.Add(si);
                            before = Shift;
                        }
                    }
                }
                // Walks backward so each next item is trimmed before it is copied: item i takes
                // item i+1's names as jiebanren. Example: A, B, C end as A (jiebanren B), B
                // (jiebanren C), C.
                for (int i = result.data.Count - 2; i >= 0; i--)
                {
                    result.data[i + 1].jiaobanren = result.data[i + 1].jiaobanren.TrimEnd(',');
                    result.data[i].jiaobanren = result.data[i].jiaobanren.TrimEnd(',');
                    result.data[i].jiebanren = result.data[i + 1].jiaobanren;
                }
                // The last item has no successor for jiebanren, so it is dropped whenever there
                // are at least two items.
                if (result.data.Count > 1)
                    result.data.RemoveAt(result.data.Count - 1);
            }
            catch (Exception)
            {
                // The error text uses strError2, not the exception message.
                result.success = false; result.statusCode = "-1002"; result.errMsg = "获取排班信息失败：" + strError2;
                return result;
            }
            result.success = true; result.statusCode = "0000";
            return result;

        }

        /// <summary>
        /// Every parallel call receives the same result instance, so any writes they make to it
        /// come from concurrent threads.
        /// </summary>
        public static object GetWorkLogData(string stationNames,string startTime, string endTime)
            {
                ProductResults<WorkLogResult> result = new ProductResults<WorkLogResult>();
                try
                {
                    // A null stationNames throws here and ends in the -1002 catch. A trailing
                    // comma passes an empty station name on.
                    string[] stationNameList = stationNames.Split(',');

                    // Parallel.For returns only after all iterations finish. A failure in any
                    // iteration surfaces as an AggregateException and is caught below as -1002.
                    Parallel.For(0, stationNameList.Length, i => { GetSynWorkLogData(stationNameList[i], startTime, endTime, result); });
                    // Any status other than "0000" left on the shared result is returned
                    // unchanged; otherwise success and "0000" are set below.
                    if (result.statusCode != "0000")
                    {
                        return result;
                    }
                }
            catch (Exception ex)
            {
                result.success = false; 
					result.statusCode = "-1002"; result.errMsg = "获取工作日志信息失败：" + ex.Message;
                return result;
            }
            result.success = true; result.statusCode = "0000";
            return result;
        }
	}	
}
