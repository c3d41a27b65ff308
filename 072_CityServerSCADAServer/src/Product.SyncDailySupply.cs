/*
 * Rebuilds one summary row per station per day in the DailyCacheData table from the hourly
 * readings in HourCacheData. The method first checks that the table exists and creates it if not.
 * It then walks each calendar day in the range. For each day, one query gives each listed sensor's
 * change over the day; per-station figures are built from those sensor values; and all station
 * rows are merged into the table, keyed on station name and date. The first error stops the walk
 * and comes back as a status code in the result object. No transaction spans the days in this
 * method, so days merged before a failure stay written.
 */
using CityServer.Lawer;
using NetServ.Net.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.AlSMSService;
using System.ServiceModel;

namespace CityServer.SCADAServer
{
    public static partial class Product
    {
        /// <summary>
        /// Returns a ProductResults&lt;string&gt; typed as object, with status codes "0000" for
        /// success, "-1001" when the table check or the merge fails, "-1002" when table creation or
        /// the daily query fails, and "-1004" for any thrown exception. A non-empty argument that
        /// Convert.ToDateTime cannot parse throws, and that lands in the catch as "-1004".
        /// </summary>
        public static object SyncDailySupplyData(string startTime,string endTime)
        {
            // If the start's date is later than the end's date, the loop body never runs and the
            // method reports success without writing anything.
            DateTime sTime = string.IsNullOrEmpty(startTime) ? DateTime.Now.AddDays(-1) : Convert.ToDateTime(startTime);
            DateTime eTime = string.IsNullOrEmpty(endTime) ? DateTime.Now.AddDays(-1) : Convert.ToDateTime(endTime);

            ProductResults<string> results = new ProductResults<string>();
            string strSql = "";
            string errMsg = "";
            // These quoted IDs are spliced directly into the SQL IN clause of both subqueries. A
            // sensor passed to FillItem below gets a query row only if its ID is also in this
            // list, so adding a sensor to a station means adding it here as well.
            string sensorIDs = @"'7-ljll','7-ljll1','7-dlz','2-ljll','2-ljll2','2-dl','1-ljll','1-dl','11-ljll','11-dms','3-dl','4-dl',                              
                              '8-ljll','8-dl','14-ljll','14-dl','7-dl','7-zmdl','2-zmdl','1-zmdl','11-dl','3-zmdl','4-zmdl','4-zmdl1',
                              '8-zmdl','5-zmdl','5-dl','5-ljll','3-ljll','4-ljll1','4-ljll2','4-ljll3'";

            try
            {
                // errMsg is checked before flag because the existence result cannot be relied on
                // when the check itself reported an error.
                bool flag = DataBaseHelper.ExistTable("DailyCacheData", ConnectionStringManager.SCADAConnectionString, out errMsg);

                if(!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.statusCode = "-1001";
                    results.errMsg = errMsg;
                    return results;
                }

                if(!flag)
                {
                    // The date column is varchar, holding the yyyy-MM-dd text written below, and
                    // the merge matches rows on that exact text.
                    strSql = @"CREATE TABLE [dbo].[DailyCacheData](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [stationName] [varchar](50) NULL,
	                            [gsl] [float] NULL, 
	                            [hdl] [float] NULL,
	                            [zmdhdl] [float] NULL,
                                [dh] [float] NULL,
                                [yewei] [varchar](200) NULL,
	                            [date] [varchar](50) NULL,
                             CONSTRAINT [PK_DailyCacheData] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";

                    // ExecuteScalar runs the DDL here; its return value is discarded and only
                    // errMsg decides success.
                    DataBaseHelper.ExecuteScalar(strSql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                    if(!string.IsNullOrEmpty(errMsg))
                    {
                        results.success = false;
                        results.statusCode = "-1002";
                        results.errMsg = errMsg;
                        return results;
                    }
                }
       
                // Replaced with a fresh list for each day, so no station rows carry over from one
                // day to the next.
                List<DailyData> dailyData = null;
                
                // The loop compares only the dates, so eTime's day is processed whatever the
                // times of day. Both defaults are DateTime.Now minus one day,
                // so with no arguments only yesterday is processed.
                for (DateTime time = sTime; time.Date <= eTime.Date; time = time.AddDays(1))
                {
                    // This text is used both for the query's time window and as the date key
                    // stored in the merged rows.
                    string date = time.ToString("yyyy-MM-dd");

                    // Subquery t1 numbers each sensor's readings newest-first and keeps row 1, the
                    // latest non-zero reading in the window. Subquery t2 numbers them oldest-first
                    // and keeps the earliest. The left join pairs the two by sensor, and
                    // dailyWater is latest minus earliest, with a null difference mapped to 0.
                    // Example: readings of 1200 at 00:00 and 1450 at 23:00 give 250. Both PT
                    // bounds are inclusive, so a reading stamped exactly at the next midnight can
                    // count in this day and also open the next one. A sensor with only zero
                    // readings in the window gets no row.
                    strSql = @"select 
	                            t1.SensorID,isnull((t1.PV-t2.PV),0) dailyWater,t1.PT,convert(varchar(10),t1.PT,120) date  
                            from (
	                            select * from(
		                            select 
			                            row_number()over(partition by SensorID order by t1.PT desc) num,
			                            t1.PT,t1.PV	,SensorID,convert(varchar(10),t1.PT,120) date  
		                            from HourCacheData t1
		                            where PT >= '" + date + @"' and PT <= '" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + @"'
		                            and exists(
			                            select 0 from Sensor t3 where t1.SensorID = t3.ID                               
			                            and t3.ID in("+ sensorIDs + @")     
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
		                            where PT >= '"+date+@"' and PT <= '" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + @"'
		                            and exists(
			                            select 0 from Sensor t3 where t1.SensorID = t3.ID                               
			                            and t3.ID in("+sensorIDs+@")         
		                            )
                                    and pv != 0
	                            )t where t.num = 1
                            )t2 on t1.sensorID = t2.sensorID";

                    // The returned table has SensorID, dailyWater, PT and date columns, one row
                    // per sensor that had non-zero readings that day.
                    DataTable dataTable = DataBaseHelper.ExecuteDataTable(strSql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        results.success = false;
                        results.statusCode = "-1002";
                        results.errMsg = errMsg;
                        return results;
                    }

                    // Nine stations are built in a fixed order, and each becomes one row of the
                    // merge below.
                    dailyData = new List<DailyData>();

                    DailyData dataHLS = new CityServer.SCADAServer.DailyData();
                    dataHLS.stationName = "历山";
                    // The station's supply is the sum of two flow sensors. A sum that prints as
                    // "0" is blanked on the next line; any other value is reformatted to two
                    // decimals.
                    dataHLS.gsl = (QuickConvert.ToDouble(FillItem(dataTable,"7-ljll"),0) + QuickConvert.ToDouble(FillItem(dataTable, "7-ljll1"))).ToString();
                    dataHLS.gsl = dataHLS.gsl == "0" ? "" : QuickConvert.ToDouble(dataHLS.gsl).ToString("0.00");
                    
                    // This station's zmdhdl is the sum of two sensor values. A double's ToString
                    // never gives "", so the next line always formats it, producing "0.00" when
                    // both are zero.
                    dataHLS.zmdhdl = (QuickConvert.ToDouble(FillItem(dataTable, "7-dl")) + QuickConvert.ToDouble(FillItem(dataTable, "7-zmdl"))).ToString();
                    dataHLS.zmdhdl = dataHLS.zmdhdl == "" ? "" : QuickConvert.ToDouble(dataHLS.zmdhdl,0).ToString("0.00");

                    dataHLS.hdl = (QuickConvert.ToDouble(FillItem(dataTable, "7-dlz"))- QuickConvert.ToDouble(dataHLS.zmdhdl,0)).ToString();
                    dataHLS.hdl = dataHLS.hdl == "0" ? "" : QuickConvert.ToDouble(dataHLS.hdl, 0).ToString("0.00");

                    // The ratio is left blank whenever supply or hdl was blanked, so a blank never
                    // reaches the division.
                    dataHLS.dh = dataHLS.gsl == "" || dataHLS.hdl == "" ? "" : (QuickConvert.ToDouble(dataHLS.hdl, 0) / QuickConvert.ToDouble(dataHLS.gsl, 0)).ToString("0.0000");

                    dailyData.Add(dataHLS);

                    DailyData dataJYZ = new CityServer.SCADAServer.DailyData();
                    dataJYZ.stationName = "加压站";
                    dataJYZ.gsl = (QuickConvert.ToDouble(FillItem(dataTable, "2-ljll"), 0) + QuickConvert.ToDouble(FillItem(dataTable, "2-ljll2"))).ToString();
                    dataJYZ.gsl = dataJYZ.gsl == "0" ? "" : QuickConvert.ToDouble(dataJYZ.gsl, 0).ToString("0.00");

                    // From this station on, zmdhdl is stored as the raw FillItem text, without
                    // two-decimal formatting.
                    dataJYZ.zmdhdl = FillItem(dataTable, "2-zmdl");
                    dataJYZ.hdl = (QuickConvert.ToDouble(FillItem(dataTable, "2-dl")) - QuickConvert.ToDouble(dataJYZ.zmdhdl,0)).ToString();
                    dataJYZ.hdl = dataJYZ.hdl == "0" ? "" : QuickConvert.ToDouble(dataJYZ.hdl, 0).ToString("0.00");

                    dataJYZ.dh = dataJYZ.gsl == "" || dataJYZ.hdl == "" ? "" : (Convert.ToDouble(dataJYZ.hdl) / Convert.ToDouble(dataJYZ.gsl)).ToString("0.0000");

                    dailyData.Add(dataJYZ);

                    DailyData dataEZ = new CityServer.SCADAServer.DailyData();
                    dataEZ.stationName = "二站";
                    dataEZ.gsl = QuickConvert.ToDouble(FillItem(dataTable, "1-ljll"), 0).ToString();
                    dataEZ.gsl = dataEZ.gsl == "0" ? "" : QuickConvert.ToDouble(dataEZ.gsl, 0).ToString("0.00");

                    dataEZ.zmdhdl = FillItem(dataTable, "1-zmdl");
                    // Here the difference is already formatted with "0.00" before the "0" test. A
                    // zero difference therefore stays as "0.00" instead of becoming blank, unlike
                    // the other stations.
                    dataEZ.hdl = (QuickConvert.ToDouble(FillItem(dataTable, "1-dl")) - QuickConvert.ToDouble(dataEZ.zmdhdl, 0)).ToString("0.00");
                    dataEZ.hdl = dataEZ.hdl == "0" ? "" : QuickConvert.ToDouble(dataEZ.hdl, 0).ToString("0.00");

                    dataEZ.dh = dataEZ.gsl == "" || dataEZ.hdl == "" ? "" : (Convert.ToDouble(dataEZ.hdl) / Convert.ToDouble(dataEZ.gsl)).ToString("0.0000");
                    
                    dailyData.Add(dataEZ);

                    DailyData dataLQ = new DailyData();
                    dataLQ.stationName = "两泉";
                    dataLQ.gsl = QuickConvert.ToDouble(FillItem(dataTable, "11-ljll"), 0).ToString();
                    dataLQ.gsl = dataLQ.gsl == "0" ? "" : QuickConvert.ToDouble(dataLQ.gsl, 0).ToString("0.00");

                    dataLQ.zmdhdl = FillItem(dataTable, "11-dl");
                    // For this station, hdl is the 11-dms value minus the 11-dl value, which is
                    // stored as zmdhdl.
                    dataLQ.hdl = (QuickConvert.ToDouble(FillItem(dataTable, "11-dms"), 0) - QuickConvert.ToDouble(dataLQ.zmdhdl, 0)).ToString();
                    dataLQ.hdl = dataLQ.hdl == "0" ? "" : QuickConvert.ToDouble(dataLQ.hdl, 0).ToString("0.00");

                    dataLQ.dh = dataLQ.gsl == "" || dataLQ.hdl == "" ? "" : (Convert.ToDouble(dataLQ.hdl) / Convert.ToDouble(dataLQ.gsl)).ToString("0.0000");

                    dailyData.Add(dataLQ);

                    DailyData dataYH = new DailyData();
                    dataYH.stationName = "沂河";
                    dataYH.gsl = QuickConvert.ToDouble(FillItem(dataTable, "3-ljll"), 0).ToString();
                    dataYH.gsl = dataYH.gsl == "0" ? "" : QuickConvert.ToDouble(dataYH.gsl, 0).ToString("0.00");

                    dataYH.zmdhdl = FillItem(dataTable, "3-zmdl");
                    dataYH.hdl = (QuickConvert.ToDouble(FillItem(dataTable, "3-dl")) - QuickConvert.ToDouble(dataYH.zmdhdl, 0)).ToString();
                    dataYH.hdl = dataYH.hdl == "0" ? "" : QuickConvert.ToDouble(dataYH.hdl, 0).ToString("0.00");

                    dataYH.dh = dataYH.gsl == "" || dataYH.hdl == "" ? "" : (Convert.ToDouble(dataYH.hdl) / Convert.ToDouble(dataYH.gsl)).ToString("0.0000");

                    dailyData.Add(dataYH);

                    DailyData dataZF = new CityServer.SCADAServer.DailyData();
                    dataZF.stationName = "芝芳";
                    // Supply here is the sum of three flow sensors.
                    dataZF.gsl = (QuickConvert.ToDouble(FillItem(dataTable, "4-ljll1"),0) + QuickConvert.ToDouble(FillItem(dataTable, "4-ljll2")) + QuickConvert.ToDouble(FillItem(dataTable, "4-ljll3"))).ToString();
                    dataZF.gsl = dataZF.gsl == "0" ? "" : QuickConvert.ToDouble(dataZF.gsl, 0).ToString("0.00");

                    // zmdhdl is the sum of two sensors, formatted to two decimals, so it is never
                    // blank.
                    dataZF.zmdhdl = (QuickConvert.ToDouble(FillItem(dataTable, "4-zmdl"), 0) + QuickConvert.ToDouble(FillItem(dataTable, "4-zmdl1"), 0)).ToString("0.00");
                    dataZF.hdl = (QuickConvert.ToDouble(FillItem(dataTable, "4-dl")) - QuickConvert.ToDouble(dataZF.zmdhdl, 0)).ToString();
                    dataZF.hdl = dataZF.hdl == "0" ? "" : QuickConvert.ToDouble(dataZF.hdl, 0).ToString("0.00");

                    dataZF.dh = dataZF.gsl == "" || dataZF.hdl == "" ? "" : (Convert.ToDouble(dataZF.hdl) / Convert.ToDouble(dataZF.gsl)).ToString("0.0000");

                    dailyData.Add(dataZF);

                    DailyData dataDYT = new CityServer.SCADAServer.DailyData();
                    dataDYT.stationName = "钓鱼台";
                    dataDYT.gsl = QuickConvert.ToDouble(FillItem(dataTable, "5-ljll"), 0).ToString();
                    dataDYT.gsl = dataDYT.gsl == "0" ? "" : QuickConvert.ToDouble(dataDYT.gsl, 0).ToString("0.00");

                    dataDYT.zmdhdl = FillItem(dataTable, "5-zmdl");
                    dataDYT.hdl = (QuickConvert.ToDouble(FillItem(dataTable, "5-dl")) - QuickConvert.ToDouble(dataDYT.zmdhdl, 0)).ToString();
                    dataDYT.hdl = dataDYT.hdl == "0" ? "" : QuickConvert.ToDouble(dataDYT.hdl, 0).ToString("0.00");

                    dataDYT.dh = dataDYT.gsl == "" || dataDYT.hdl == "" ? "" : (Convert.ToDouble(dataDYT.hdl) / Convert.ToDouble(dataDYT.gsl)).ToString("0.0000");

                    dailyData.Add(dataDYT);

                    DailyData dataGYSC = new CityServer.SCADAServer.DailyData();
                    dataGYSC.stationName = "工业水厂";
                    dataGYSC.gsl = QuickConvert.ToDouble(FillItem(dataTable, "8-ljll"), 0).ToString();
                    dataGYSC.gsl = dataGYSC.gsl == "0" ? "" : QuickConvert.ToDouble(dataGYSC.gsl, 0).ToString("0.00");

                    dataGYSC.zmdhdl = FillItem(dataTable, "8-zmdl");
                    dataGYSC.hdl = (QuickConvert.ToDouble(FillItem(dataTable, "8-dl")) - QuickConvert.ToDouble(dataGYSC.zmdhdl, 0)).ToString();
                    dataGYSC.hdl = dataGYSC.hdl == "0" ? "" : QuickConvert.ToDouble(dataGYSC.hdl, 0).ToString("0.00");

                    dataGYSC.dh = dataGYSC.gsl == "" || dataGYSC.hdl == "" ? "" : (Convert.ToDouble(dataGYSC.hdl) / Convert.ToDouble(dataGYSC.gsl)).ToString("0.0000");

                    dailyData.Add(dataGYSC);

                    DailyData dataKFQ = new CityServer.SCADAServer.DailyData();
                    dataKFQ.stationName = "开发区";
                    dataKFQ.gsl = QuickConvert.ToDouble(FillItem(dataTable, "14-ljll"), 0).ToString();
                    dataKFQ.gsl = dataKFQ.gsl == "0" ? "" : QuickConvert.ToDouble(dataKFQ.gsl, 0).ToString("0.00");

                    dataKFQ.zmdhdl = FillItem(dataTable, "");
                    dataKFQ.hdl = (QuickConvert.ToDouble(FillItem(dataTable, "14-dl")) - QuickConvert.ToDouble(dataKFQ.zmdhdl, 0)).ToString();
                    dataKFQ.hdl = dataKFQ.hdl == "0" ? "" : QuickConvert.ToDouble(dataKFQ.hdl, 0).ToString("0.00");

                    dataKFQ.dh = dataKFQ.gsl == "" || dataKFQ.hdl == "" ? "" : (Convert.ToDouble(dataKFQ.hdl) / Convert.ToDouble(dataKFQ.gsl)).ToString("0.0000");

                    dailyData.Add(dataKFQ);

                    List<string> tableData = new List<string>();

                    // Each station becomes a one-row SELECT of string literals. The stored date
                    // comes from the loop's date, not from the query result, so every row of a day
                    // shares one key.
                    foreach (DailyData model in dailyData)
                    {
                        tableData.Add("select '" + model.stationName + "' stationName,'" + model.gsl + "' gsl,'" + model.hdl + "' hdl,'" + model.zmdhdl + "' zmdhdl,'" + model.dh + "' dh,'" + model.yewei + "' yewei,'" + date + "' date");
                    }

                    // The rows, joined with UNION ALL, form the merge source. A match on station
                    // name plus date updates the four measures, so running the same day again
                    // overwrites that day's rows instead of adding duplicates. Only unmatched rows
                    // are inserted. yewei is selected in the source but neither written nor
                    // updated.
                    strSql = @"merge into DailyCacheData local
                         using (" + string.Join(" union all ", tableData.ToArray()) + @") remote
                         on local.stationName = remote.stationName and local.date = remote.date
                         when matched then update set gsl = remote.gsl, hdl = remote.hdl, zmdhdl = remote.zmdhdl, dh = remote.dh
                         when not matched then insert(stationName,gsl,hdl,zmdhdl,dh,date)values(remote.stationName,remote.gsl,remote.hdl,remote.zmdhdl,remote.dh,remote.date);";

                    // The merge runs once per day, so a failure on a later day leaves earlier
                    // days' rows in place.
                    DataBaseHelper.ExecuteNonQuery(strSql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        results.success = false;
                        results.statusCode = "-1001";
                        results.errMsg = errMsg;
                        return results;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a date parse failure, ends the whole range and returns
                // its message with code "-1004".
                results.success = false;
                results.statusCode = "-1004";
                results.errMsg = ex.Message;
                return results;
            }

            // This point is reached only when every day in the range was queried and merged
            // without errMsg being set.
            results.success = true;
            results.statusCode = "0000";
            return results;
        }
    }
}
