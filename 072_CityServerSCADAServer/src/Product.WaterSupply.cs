/*
 * Builds water-supply figures for a dashboard by assembling SQL text against the SCADA database
 * and reading back per-sensor meter readings. Each public method parses its inputs, builds
 * station, station-type, sensor-type and sensor-name filters as nested EXISTS clauses, runs one
 * query through DataBaseHelper, and maps the rows into a ProductResults object. Supplied volume is
 * always computed as a later cumulative reading minus an earlier one. Results are never thrown:
 * any failure comes back with success false, a status code and the message text.
 */
using CityServer.Lawer;
using System;
using System.Data;
using System.Linq;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// 領導駕駛艙提供數據接口
    /// </summary>
    public static partial class Product
    {
        /// <summary>
        /// 供水情況查詢
        /// </summary>
        /// <param name="type">month，year，day</param>
        /// <param name="stationName">廠站</param>
        /// <param name="stationTypeName">廠站類型，,分隔</param>
        /// <param name="sensorTypeName">傳感器類型，,分隔</param>
        /// <param name="sensorName">傳感器名，,分隔</param>
        /// <param name="startTime">開始時間</param>
        /// <param name="endTime">結束時間</param>
        /// <param name="diffHour">幾點之間，如“1”，“1,23”</param>
        /// <returns></returns>
        public static object GetWaterSupplyData(string type, string stationName, string stationTypeName, string sensorTypeName, string sensorName, string startTime, string endTime, string diffHour)
        {
            ProductResults<HistoryItem> pr = new ProductResults<HistoryItem>();
            string strSQL = "";
            string s = "";

            // Only the start time is required; an empty end time is allowed and later defaults to
            // today.
            if (string.IsNullOrEmpty(startTime))
            {
                pr.success = false;
                pr.statusCode = "-1001";
                pr.errMsg = "开始时间不正确！";
                return pr;
            }

            try
            {
                // SQL Server style 120 renders a time as "yyyy-mm-dd hh:mi:ss", so keeping the
                // first 10, 7 or 4 characters yields the same day, month or year text as the
                // placeholder labels built below; that equality is what lets rows be matched to
                // labels later.
                int leftLen = 10;
                if (type == "month") leftLen = 7;
                if (type == "year") leftLen = 4;
                // bDate stays fixed as the query lower bound while bDateTmp is the cursor for the
                // label loop; an unparsable string throws here and is reported by the catch with
                // -1001.
                DateTime bDate = Convert.ToDateTime(startTime);
                DateTime bDateTmp = Convert.ToDateTime(startTime);
                DateTime eDate;
                if (!string.IsNullOrEmpty(endTime))
                {
                    // The end is moved to midnight of the following day, so eDate is an exclusive
                    // bound and the whole last day is covered.
                    endTime = Convert.ToDateTime(endTime).AddDays(1).ToString("yyyy-MM-dd");
                    eDate = Convert.ToDateTime(endTime);
                }
                else
                {
                    endTime = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    eDate = Convert.ToDateTime(endTime);
                }
                // Because eDate is already a day past the given end, a start and end on the same
                // day passes this check.
                if (eDate < bDate)
                {
                    pr.success = false;
                    pr.statusCode = "-1002";
                    pr.errMsg = "传入时间不正确！";
                    return pr;
                }
                // Pre-fills one zero-valued item per period so periods without data still appear.
                // Example: daily type, start on day D, end on D+2 gives eDate D+3, and the loop
                // adds D, D+1 and D+2. For month or year types the cursor steps from the start
                // time itself, so a start mid-month still gets that month's label.
                while (eDate.AddDays(-1) >= bDateTmp)
                {
                    if (type == "month")
                    {
                        pr.data.Add(new HistoryItem { time = bDateTmp.ToString("yyyy-MM"), value = 0 });
                        bDateTmp = bDateTmp.AddMonths(1);
                    }
                    else if (type == "year")
                    {
                        pr.data.Add(new HistoryItem { time = bDateTmp.ToString("yyyy"), value = 0 });
                        bDateTmp = bDateTmp.AddYears(1);
                    }
                    else
                    {
                        pr.data.Add(new HistoryItem { time = bDateTmp.ToString("yyyy-MM-dd"), value = 0 });
                        bDateTmp = bDateTmp.AddDays(1);
                    }

                }


                //廠站類型過濾
                string stationTypeFilter = "";
                //傳感器類型過濾
                string sensorTypeFilter = "";
                //確保廠站沒有刪除
                string stationFilter = "";

                // Comma-separated names become a quoted SQL IN list: single quotes are doubled,
                // then each comma becomes "','", so "A,B" ends up as ('A','B').
                if (!string.IsNullOrEmpty(stationTypeName))
                {
                    stationTypeFilter = @"and exists(
                                        select 0 from StationType t6 
                                        where 1=1 and t6.Name in ('" + stationTypeName.Replace("'", "''").Replace(",", "','") + @"')
                                        and t5.StationTypeID = t6.ID
			                           ) ";
                }

                if (!string.IsNullOrEmpty(sensorTypeName))
                {
                    sensorTypeFilter = @"and exists(
                                        select 0 from SensorType t4
                                        where 1 = 1 and t4.Name in ('" + sensorTypeName.Replace("'", "''").Replace(",", "','") + @"')
                                        and t4.ID = t3.SensorTypeID
                                      ) ";
                }

                // The station filter is always added: it keeps only stations whose 是否停用 is 0, and
                // t3 here refers to the Sensor row of the enclosing EXISTS, so sensors must have
                // 是否停用 0 as well.
                stationFilter = @"and exists(
                                select 0 from Station t5
                                where 1 = 1 and t5.是否停用 = 0 and t3.是否停用 = 0
                                " + (string.IsNullOrEmpty(stationName) ? "" : "and t5.Name in ('" + stationName.Replace("'", "''").Replace(",", "','") + "')") + @"
                                " + stationTypeFilter + @"                                                                         
			                    and t5.ID = t3.StationID
		                      ) ";
                // When sensor names are given they take precedence and the sensor-type filter is
                // dropped.
                if (!string.IsNullOrEmpty(sensorName))
                {
                    sensorTypeFilter = "";
                }
                // The first half takes each sensor's earliest reading in every period and sums
                // them per period as the opening totals; the second half takes each sensor's
                // latest non-zero reading over the whole range, which can reach the midnight after
                // the end, and sums it under that reading's period as a closing total. Rows come
                // back sorted by period text.
                strSQL = @"select date,sum(pv)pv from(
                            select 
		                        row_number()over(partition by SensorID,convert(varchar({0}),t1.PT,120) order by t1.PT) num,
		                        t1.PT,t1.PV	,SensorID,convert(varchar({1}),t1.PT,120) date  
	                        from HourCacheData t1
	                        where PT >= '{2}' and PT <= '{3}'
                            and exists(
		                        select 0 from Sensor t3 where t1.SensorID = t3.ID
                                {4}
		                        {5} 
                                {6}  
	                        )
                            {7}
                        )t 
                        where t.num = 1 
                        group by date
                        union all
                        select date,sum(pv)pv from(
	                        select 
		                         row_number()over(partition by SensorID order by t1.PT desc) num,
								 t1.pt,t1.pv, SensorID,convert(varchar({8}),t1.PT,120) date  
	                        from HourCacheData t1
	                        where PT >= '{9}' and PT <= '{10}'
                            and exists(
		                        select 0 from Sensor t3 where t1.SensorID = t3.ID
                                {11}
		                        {12} 
                                {13}  
	                        )
                            and pv != 0
                            {14}
                        )t  
                        where t.num = 1 
                        group by date
                        order by date";


                // Placeholders 0-7 serve the first half and 8-14 the second. The opening half
                // stops at 23:59:59 of the last day, while the closing half runs up to eDate
                // itself, so a reading stamped at the following midnight counts only as a closing
                // value.
                strSQL = string.Format(strSQL, leftLen, leftLen
                    , bDate.ToString("yyyy-MM-dd HH:mm:ss"), eDate.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59"//前
                    , string.IsNullOrEmpty(sensorName) ? "" : "and t3.Name in ('" + sensorName.Replace("'", "''").Replace(",", "','") + "')"
                    , sensorTypeFilter
                    , stationFilter
                    , string.IsNullOrEmpty(diffHour) ? "" : "and Datename(hour,PT) in ('" + diffHour.Replace("'", "''").Replace(",", "','") + "')"
                    , leftLen, bDate.ToString("yyyy-MM-dd HH:mm:ss"), eDate.ToString("yyyy-MM-dd HH:mm:ss")//后
                    , string.IsNullOrEmpty(sensorName) ? "" : "and t3.Name in ('" + sensorName.Replace("'", "''").Replace(",", "','") + "')"
                    , sensorTypeFilter
                    , stationFilter
                    , string.IsNullOrEmpty(diffHour) ? "" : "and Datename(hour,PT) in ('" + diffHour.Replace("'", "''").Replace(",", "','") + "')"
                    );

                // DataBaseHelper reports failure through the out string rather than an exception,
                // so s must be checked before dt is used.
                DataTable dt = DataBaseHelper.ExecuteDataTable(strSQL, ConnectionStringManager.SCADAConnectionString, out s);

                if (!string.IsNullOrEmpty(s))
                {
                    pr.success = false;
                    pr.statusCode = "-1005";
                    pr.errMsg = s;
                    return pr;
                }

                // Each row's value is the next row's total minus its own. Example: rows for three
                // periods with totals 100, 150 and 190 give the first period 50 and the second 40;
                // the last row only serves as the closing figure. Rows whose period has no
                // placeholder, such as a closing row dated after the range, are skipped because
                // Find returns null, and with fewer than two rows every value stays 0.
                for (int i = 0; i <= dt.Rows.Count - 2; i++)
                {
                    HistoryItem item1 = pr.data.Find(r => r.time == dt.Rows[i]["date"].ToString());
                    if (item1 != null)
                    {
                        item1.value = Math.Round(Convert.ToDouble(dt.Rows[i + 1]["PV"]) - Convert.ToDouble(dt.Rows[i]["PV"]), 2);
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse errors and conversion failures of PV values all end here with the same
                // code, -1001, used for a missing start time.
                pr.success = false;
                pr.statusCode = "-1001";
                pr.errMsg = ex.Message;
                return pr;
            }

            pr.success = true;

            return pr;
        }

        /// <summary>
        /// 今日供水情況
        /// </summary>
        /// <param name="stationNames">廠站,分隔，如:CKB,PDY</param>
        /// <param name="sensorTypeNames">傳感器類型,分隔，如:CKB类,PDY类</param>
        /// <param name="stationTypeNames">廠站類型,分隔，如:水厂,泵站</param>
        /// <returns></returns>
        public static object GetFlowToday(string stationNames, string sensorTypeNames, string stationTypeNames)
        {
            ProductResults<WaterSupplyItem> pr = new ProductResults<WaterSupplyItem>();
            string strSQL = "";
            string s = "";
            string str1 = "";
            // Midnight of today as text; the lower bound for "first reading of today".
            string nowDate = DateTime.Now.ToString("yyyy-MM-dd");

            try
            {
                // Checks whether the Station table has a 是否停用 column at all, so the disabled
                // filter is only added where the column exists.
                strSQL = "select count(*) from syscolumns where id = OBJECT_ID('Station') and name = '是否停用'";
                object count = DataBaseHelper.ExecuteScalar(strSQL, ConnectionStringManager.SCADAConnectionString, out s);
                if (!string.IsNullOrEmpty(s))
                {
                    pr.success = false;
                    pr.statusCode = "-1003";
                    pr.errMsg = s;
                    return pr;
                }
                // The filter accepts NULL as well as 0, so rows with no flag set are kept.
                if (Convert.ToInt32(count) > 0)
                    str1 += "and (t5.是否停用 = 0 or t5.是否停用 is NULL) ";
                strSQL = "select count(*) from syscolumns where id = OBJECT_ID('Sensor') and name = '是否停用'";
                count = DataBaseHelper.ExecuteScalar(strSQL, ConnectionStringManager.SCADAConnectionString, out s);

                if (!string.IsNullOrEmpty(s))
                {
                    pr.success = false;
                    pr.statusCode = "-1004";
                    pr.errMsg = s;
                    return pr;
                }

                // Same check for Sensor; the two conditions build up str1, which goes inside the
                // station EXISTS below.
                if (Convert.ToInt32(count) > 0)
                    str1 += "and (t3.是否停用 = 0 or t3.是否停用 is NULL) ";
                //廠站類型過濾
                string stationTypeFilter = "";
                //傳感器類型過濾
                string sensorTypeFilter = "";
                //確保傳感器没有刪除
                string stationFilter = "";

                if (!string.IsNullOrEmpty(stationTypeNames))
                {
                    stationTypeFilter = @"and exists(
                                        select 0 from StationType t6 
                                        where 1=1 and t6.Name in ('" + stationTypeNames.Replace("'", "''").Replace(",", "','") + @"')
                                        and t5.StationTypeID = t6.ID
			                           ) ";
                }

                if (!string.IsNullOrEmpty(sensorTypeNames))
                {
                    sensorTypeFilter = @"and exists(
                                        select 0 from SensorType t4
                                        where 1 = 1 and t4.Name in ('" + sensorTypeNames.Replace("'", "''").Replace(",", "','") + @"')
                                        and t4.ID = t3.SensorTypeID
                                      ) ";
                }

                // t5 is Station here and t3 the Sensor of the enclosing EXISTS, matching the
                // aliases used in the main query.
                stationFilter = @"and exists(
                                select 0 from Station t5
                                where 1 = 1 
                                " + (string.IsNullOrEmpty(stationNames) ? "" : "and t5.Name in ('" + stationNames.Replace("'", "''").Replace(",", "','") + "')") + @"
                                " + str1 + @" 
                                " + stationTypeFilter + @"                                                                         
			                    and t5.ID = t3.StationID
		                      ) ";

                // For every filtered sensor in SensorRealTime, the left join finds its earliest
                // HourCacheData row since midnight; today's supply is LastValue minus that opening
                // PV. Example: LastValue 1250.5 and an opening reading 1200 give 50.5. With no
                // hourly row today the difference is NULL and isnull turns it into 0.
                strSQL = @"select 
		                t1.SensorID,isnull((t1.LastValue-t2.PV),0) dailyWater,t1.LastTime,convert(varchar(10),t1.LastTime,120) date  
	                 from SensorRealTime t1
	                 left join(
		                select * from(
			                select 
				                row_number()over(partition by SensorID order by t1.PT) num,
				                t1.PT,t1.PV	,SensorID,convert(varchar(10),t1.PT,120) date  
			                from HourCacheData t1
			                where PT >= '" + nowDate + @"'
			                and exists(
				                select 0 from Sensor t3 where t1.SensorID = t3.ID                               
		                        " + sensorTypeFilter + @" 
                                " + stationFilter + @"        
			                )
		                )t where t.num = 1
	                 )t2 on t1.sensorID = t2.sensorID
	                 where exists(
		                select 0 from Sensor t3 where t1.SensorID = t3.ID                               
		                " + sensorTypeFilter + @" 
                        " + stationFilter + @" 
	                 )";

                DataTable dt = DataBaseHelper.ExecuteDataTable(strSQL, ConnectionStringManager.SCADAConnectionString, out s);

                if (!string.IsNullOrEmpty(s))
                {
                    pr.success = false;
                    pr.statusCode = "-1005";
                    pr.errMsg = s;
                    return pr;
                }

                // One item per sensor row; the date comes from the sensor's last update time, not
                // necessarily today.
                foreach (DataRow sr in dt.Rows)
                {
                    pr.data.Add(new WaterSupplyItem
                    {
                        sensorID = sr["sensorID"].ToString(),
                        time = sr["date"].ToString(),
                        value = Math.Round(Convert.ToDouble(sr["dailyWater"]), 2)
                    });
                }
            }
            catch (Exception ex)
            {
                pr.success = false;
                pr.statusCode = "-1001";
                pr.errMsg = ex.Message;
                return pr;
            }

            pr.success = true;
            return pr;
        }

        /// <summary>
        /// 今日供水情況
        /// </summary>
        /// <param name="stationNames">廠站,分隔，如:CKB,PDY</param>
        /// <param name="sensorTypeNames">傳感器類型,分隔，如:CKB类,PDY类</param>
        /// <param name="stationTypeNames">廠站類型,分隔，如:水厂,泵站</param>
        /// <param name="stime">如:2017-05-20</param>
        /// <param name="etime">如:2017-05-20</param>
        /// <returns></returns>
        public static object GetFlowTodays(string stationNames, string sensorTypeNames, string stationTypeNames, string stime, string etime)
        {
            ProductResults<WaterSupplyItem> pr = new ProductResults<WaterSupplyItem>();
            string strSQL = "";
            string s = "";
            string str1 = "";

            // Defaults both history tables to today's; they are overwritten inside the try in
            // every case.
            string nowDateTmp = DateTime.Now.ToString("yyyyMMdd");
            string sHis = "HIS" + nowDateTmp;
            string sCur = "HIS" + nowDateTmp;

            try
            {
                // Unlike GetFlowToday, this filter demands 是否停用 equal to 0 and assumes the column
                // exists on both tables; t3 is Station and t2 is Sensor in this method.
                str1 += " and t3.是否停用 = 0 and t2.是否停用 = 0 ";

                // History is kept in one table per day, named HIS plus yyyyMMdd; the start date
                // picks the table for opening readings and the end date the one for closing
                // readings. A bad date string throws and is reported with -1001.
                if (!string.IsNullOrEmpty(stime))
                {
                    DateTime dtTmp = Convert.ToDateTime(stime);
                    sHis = "HIS" + dtTmp.ToString("yyyyMMdd");
                }
                else
                {
                    sHis = "HIS" + DateTime.Now.ToString("yyyyMMdd");
                }
                if (!string.IsNullOrEmpty(etime))
                {
                    DateTime dtTmp = Convert.ToDateTime(etime);
                    sCur = "HIS" + dtTmp.ToString("yyyyMMdd");
                }
                else
                {
                    sCur = "HIS" + DateTime.Now.ToString("yyyyMMdd");
                }


                //廠站類型過濾
                string stationTypeFilter = "";
                //傳感器類型過濾
                string sensorTypeFilter = "";
                //确保傳感器没有刪除
                string stationFilter = "";

                // Aliases differ from the other methods: StationType is t5, Station t3 and Sensor
                // t2, so these fragments only fit the queries in this method.
                if (!string.IsNullOrEmpty(stationTypeNames))
                {
                    stationTypeFilter = @"and exists(
                                        select 0 from StationType t5 
                                        where 1=1 and t5.Name in ('" + stationTypeNames.Replace("'", "''").Replace(",", "','") + @"')
                                        and t3.StationTypeID = t5.ID
			                           ) ";
                }

                if (!string.IsNullOrEmpty(sensorTypeNames))
                {
                    sensorTypeFilter = @"and exists(
                                        select 0 from SensorType t4
                                        where 1 = 1 and t4.Name in ('" + sensorTypeNames.Replace("'", "''").Replace(",", "','") + @"')
                                        and t4.ID = t2.SensorTypeID
                                      ) ";
                }

                stationFilter = @"and exists(
                                select 0 from Station t3
                                where 1 = 1 
                                " + (string.IsNullOrEmpty(stationNames) ? "" : "and t3.Name in ('" + stationNames.Replace("'", "''").Replace(",", "','") + "')") + @"
                                " + str1 + @" 
                                " + stationTypeFilter + @"                                                                         
			                    and t3.ID = t2.StationID
		                      ) ";

                // t1 keeps each sensor's latest row in the end-day table and t2 its earliest row
                // in the start-day table; the difference is the supply across the range. Example:
                // closing 980 and opening 900 give 80. A sensor absent from the start-day table
                // gets 0 through isnull, while one absent from the end-day table yields no row.
                strSQL = @"select t1.SensorID,isnull((t1.pv-t2.PV),0) dailyWater,t1.pt,convert(varchar(10),t1.pt,120) date
                         from (
                            select *,row_number()over(partition by sensorID order by pt desc)num from " + sCur + @" t1
                            where 1=1
                            and exists(
				                select 0 from Sensor t2 where t1.SensorID = t2.ID                               
		                        " + sensorTypeFilter + @" 
                                " + stationFilter + @"        
			                )
                        ) t1
	                 left join(
		                select * from(
			                select 
				                row_number()over(partition by SensorID order by t1.PT) num,
				                t1.PT,t1.PV	,SensorID,convert(varchar(10),t1.PT,120) date  
			                from " + sHis + @" t1
			                where exists(
				                select 0 from Sensor t2 where t1.SensorID = t2.ID                               
		                        " + sensorTypeFilter + @" 
                                " + stationFilter + @"        
			                )
		                )t where t.num = 1
	                 )t2 on t1.sensorID = t2.sensorID
	                 where t1.num = 1";

                // When both type lists are given, the query is replaced by an equivalent form that
                // joins Sensor, Station and both type tables directly instead of nesting EXISTS
                // clauses; the earlier filter strings are then unused.
                if (!string.IsNullOrEmpty(stationTypeNames) && !string.IsNullOrEmpty(sensorTypeNames))
                {
                    strSQL = @"select t1.SensorID,isnull((t1.pv-t2.PV),0) dailyWater,t1.pt,convert(varchar(10),t1.pt,120) date
                            from (
	                            select * from(
		                            select t1.*,row_number()over(partition by sensorID order by pt desc)num 
		                            from " + sCur + @" t1,Sensor t2,Station t3,SensorType t4,StationType t5
		                            where t1.sensorID = t2.ID
		                            and t2.stationID = t3.ID
		                            and t2.SensorTypeID = t4.ID
		                            and t3.StationTypeID = t5.ID
		                            " + str1 + (string.IsNullOrEmpty(stationNames) ? "" : " and t3.Name in ('" + stationNames.Replace("'", "''").Replace(",", "','") + "')") + @"
                                    and t5.Name in ('" + stationTypeNames.Replace("'", "''").Replace(",", "','") + @"')
                                    and t4.Name in ('" + sensorTypeNames.Replace("'", "''").Replace(",", "','") + @"')
	                            )t 
                                where t.num = 1
                            )t1
                            left join(
	                            select * from(
		                            select t1.*,row_number()over(partition by sensorID order by pt)num 
		                            from " + sHis + @" t1,Sensor t2,Station t3,SensorType t4,StationType t5
		                            where t1.sensorID = t2.ID
		                            and t2.stationID = t3.ID
		                            and t2.SensorTypeID = t4.ID
		                            and t3.StationTypeID = t5.ID
		                            " + str1 + (string.IsNullOrEmpty(stationNames) ? "" : " and t3.Name in ('" + stationNames.Replace("'", "''").Replace(",", "','") + "')") + @"
                                   and t5.Name in ('" + stationTypeNames.Replace("'", "''").Replace(",", "','") + @"')
                                    and t5.Name in ('" + stationTypeNames.Replace("'", "''").Replace(",", "','") + @"')
                                    and t4.Name in ('" + sensorTypeNames.Replace("'", "''").Replace(",", "','") + @"')
	                            )t 
                                where t.num = 1
                            )t2 on t1.sensorID = t2.sensorID";
                }

                // Errors again arrive through s; -1005 is returned for a failing query in all
                // three methods.
                DataTable dt = DataBaseHelper.ExecuteDataTable(strSQL, ConnectionStringManager.SCADAConnectionString, out s);

                if (!string.IsNullOrEmpty(s))
                {
                    pr.success = false;
                    pr.statusCode = "-1005";
                    pr.errMsg = s;
                    return pr;
                }

                // One item per sensor found in the end-day table, dated by its last reading there.
                foreach (DataRow sr in dt.Rows)
                {
                    pr.data.Add(new WaterSupplyItem
                    {
                        sensorID = sr["sensorID"].ToString(),
                        time = sr["date"].ToString(),
                        value = Math.Round(Convert.ToDouble(sr["dailyWater"]), 2)
                    });
                }
            }
            catch (Exception ex)
            {
                // A missing daily table makes the query fail through s, while exceptions such as
                // date-parse failures land here.
                pr.success = false;
                pr.statusCode = "-1001";
                pr.errMsg = ex.Message;
                return pr;
            }

            pr.success = true;
            return pr;
        }
    }
}
