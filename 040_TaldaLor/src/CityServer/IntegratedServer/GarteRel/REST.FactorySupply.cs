/*
 * Serves monitoring data read from SQL Server history tables. FillItem fills a sensor value item
 * from a sensor table the caller has already loaded and sets its alarm flag against day or night
 * limits. GetHistoryScada returns a time-ordered series from one of three history tables, chosen
 * by delta. The other three methods compute metered totals with one SQL pattern: for each tag,
 * find the earliest and latest reading inside a window and take MAX(PV)-MIN(PV) over the rows at
 * those two times. Those three clamp their start to timeTableDay, return an empty JSON array when
 * the range ends before it, and write their list straight into a JSON text response.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Web;
using System.Data;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.ServiceModel.Channels;
using CityServer.IntegratedServer.GarteRel.supportClasses;
using CityServer.Lawer;
using System.ServiceModel.Activation;
using System.ServiceModel;
using Newtonsoft.Json.Linq;

namespace CityServer.IntegratedServer.GarteRel
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Looks up the rows of dt_Sensors whose TagID equals item.sensorID, copies display fields
        /// onto item, then derives fAlarm ("1" above the high limit, "-1" below the low limit, "0"
        /// otherwise) and reformats lastValue. The same item instance is changed in place and
        /// returned; when nothing matches it comes back untouched.
        /// </summary>
        public CommonValueItem FillItem(DataTable dt_Sensors, CommonValueItem item)
        {
            try
            {
                // sensorID is pasted unquoted into a DataTable filter expression, so it must read
                // as a value comparable with the TagID column; a filter that cannot be parsed
                // throws and lands in the catch below, which returns item unchanged.
                DataRow[] drs = dt_Sensors.Select("TagID = " + item.sensorID );
                if (drs.Length > 0)
                {
                    item.stationID = "";
                    // Name, time, value and unit come from the first matching row only; later rows
                    // affect only fAlarm and the formatting of lastValue.
                    item.sensorName = drs[0]["ParamName"].ToString();
                    item.lastTime = drs[0]["Time"].ToString();
                    item.lastValue = drs[0]["PV"].ToString();

                    // diff is parsed as an integer and a value above 1440 marks the reading
                    // invalid, e.g. 1441 gives true and 1440 gives false. An empty or non-integer
                    // diff throws, so the catch returns item with only the fields set before this
                    // line.
                    item.invalid = Convert.ToInt32(drs[0]["diff"].ToString()) > 1440 ? true : false;

                    item.unit = drs[0]["ParamUnit"].ToString();
                    // Each row in the loop below can overwrite fAlarm, so with several matching
                    // rows the last row that sets it decides the result.
                    item.fAlarm = "0";
                    for (int i = 0; i < drs.Length; i++)
                    {
                        double nLow = 0;
                        double nHigh = 0;
                        // This row's own hour and minute choose the limit pair: nLow/nHigh from
                        // 23:30 through 06:29, dLow/dHigh otherwise.
                        int hour = Convert.ToDateTime(drs[i]["Time"]).Hour;
                        int min = Convert.ToDateTime(drs[i]["Time"]).Minute;
                        // A database NULL arrives as DBNull rather than null, and DBNull's
                        // ToString is empty, so the empty-string tests catch rows whose four
                        // limits are all NULL; such a row resets fAlarm to "0".
                        if ((drs[i]["dHigh"] == null && drs[i]["dLow"] == null && drs[i]["nHigh"] == null && drs[i]["nLow"] == null) 
                            || (drs[i]["dHigh"].ToString() == "" && drs[i]["dLow"].ToString() == "" && drs[i]["nHigh"].ToString() == "" && drs[i]["nLow"].ToString() == ""))
                        {
                            item.fAlarm = "0";
                        }
                        else if ((hour == 23 && min >= 30) || (hour < 6 || (hour == 6 && min < 30)))
                        {
                            // Low limit only: with containValue "0" a value strictly below nLow
                            // alarms, with "1" a value equal to nLow alarms too; e.g. nLow 2.5 and
                            // value 2.5 give "0" under "0" and "-1" under "1". Any other
                            // containValue leaves fAlarm as it was.
                            if (drs[i]["nLow"] != null && drs[i]["nLow"].ToString() != "" && drs[i]["nHigh"].ToString() == "")
                            {
                                // Limits are rounded to three decimals before comparing, so a
                                // stored 2.5004 acts as 2.5.
                                nLow = Math.Round(Convert.ToDouble(drs[i]["nLow"].ToString()),3);
                                if (drs[i]["containValue"].ToString() == "0")
                                {
                                    // lastValue is text converted back to double; from the second
                                    // row on it holds the value already reformatted at the end of
                                    // the previous pass.
                                    if (Convert.ToDouble(item.lastValue) < nLow)
                                    {
                                        item.fAlarm = "-1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                                else if (drs[i]["containValue"].ToString() == "1")
                                {
                                    if (Convert.ToDouble(item.lastValue) <= nLow)
                                    {
                                        item.fAlarm = "-1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                            }
                            // High limit only: "0" alarms strictly above nHigh, "1" alarms at
                            // nHigh as well.
                            if (drs[i]["nHigh"] != null && drs[i]["nHigh"].ToString() != "" && drs[i]["nLow"].ToString() == "")
                            {
                                nHigh = Math.Round(Convert.ToDouble(drs[i]["nHigh"].ToString()),3);
                                if (drs[i]["containValue"].ToString() == "0")
                                {
                                    if (Convert.ToDouble(item.lastValue) > nHigh)
                                    {
                                        item.fAlarm = "1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                                else if (drs[i]["containValue"].ToString() == "1")
                                {
                                    if (Convert.ToDouble(item.lastValue) >= nHigh)
                                    {
                                        item.fAlarm = "1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                            }
                            // Both limits set: containValue "1" alarms only strictly outside
                            // [nLow, nHigh], while "0" also alarms on either boundary; e.g. limits
                            // 1 and 5 with value 5 give fAlarm "0" when containValue is "1" and
                            // "1" when it is "0". The high test runs first, so it wins if both
                            // could apply.
                            if (drs[i]["nHigh"].ToString() != "" && drs[i]["nLow"].ToString() != "")
                            {
                                nLow = Math.Round(Convert.ToDouble(drs[i]["nLow"].ToString()),3);
                                nHigh = Math.Round(Convert.ToDouble(drs[i]["nHigh"].ToString()), 3);
                                if (drs[i]["containValue"].ToString() == "1")
                                {
                                    if (Convert.ToDouble(item.lastValue) > nHigh)
                                    {
                                        item.fAlarm = "1";
                                    }
                                    else if (Convert.ToDouble(item.lastValue) < nLow)
                                    {
                                        item.fAlarm = "-1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                                else if (drs[i]["containValue"].ToString() == "0")
                                {
                                    if (Convert.ToDouble(item.lastValue) >= nHigh)
                                    {
                                        item.fAlarm = "1";
                                    }
                                    else if (Convert.ToDouble(item.lastValue) <= nLow)
                                    {
                                        item.fAlarm = "-1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                            }
                            // Night limits empty while some day limit exists: the row counts as
                            // normal during the night window.
                            if (drs[i]["nHigh"].ToString() == "" && drs[i]["nLow"].ToString() == "")
                            {
                                item.fAlarm = "0";
                            }
                        }
                        else
                        {
                            // The day branch mirrors the night branch using dLow and dHigh, with
                            // the same containValue rules for one limit and for both.
                            if (drs[i]["dLow"] != null && drs[i]["dLow"].ToString() != "" && drs[i]["dHigh"].ToString() == "")
                            {
                                nLow = Math.Round(Convert.ToDouble(drs[i]["dLow"].ToString()),3);
                                if (drs[i]["containValue"].ToString() == "0")
                                {
                                    if (Convert.ToDouble(item.lastValue) < nLow)
                                    {
                                        item.fAlarm = "-1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                                else if (drs[i]["containValue"].ToString() == "1")
                                {
                                    if (Convert.ToDouble(item.lastValue) <= nLow)
                                    {
                                        item.fAlarm = "-1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                            }
                            if (drs[i]["dHigh"] != null && drs[i]["dHigh"].ToString() != "" && drs[i]["dLow"].ToString() == "")
                            {
                                nHigh = Math.Round(Convert.ToDouble(drs[i]["dHigh"].ToString()),3);
                                if (drs[i]["containValue"].ToString() == "0")
                                {
                                    if (Convert.ToDouble(item.lastValue) > nHigh)
                                    {
                                        item.fAlarm = "1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                                else if (drs[i]["containValue"].ToString() == "1")
                                {
                                    if (Convert.ToDouble(item.lastValue) >= nHigh)
                                    {
                                        item.fAlarm = "1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                            }
                            if (drs[i]["dHigh"].ToString() != "" && drs[i]["dLow"].ToString() != "")
                            {
                                nLow = Math.Round(Convert.ToDouble(drs[i]["dLow"].ToString()),3);
                                nHigh = Math.Round(Convert.ToDouble(drs[i]["dHigh"].ToString()),3);
                                if (drs[i]["containValue"].ToString() == "0")
                                {
                                    if (Convert.ToDouble(item.lastValue) >= nHigh)
                                    {
                                        item.fAlarm = "1";
                                    }
                                    else if (Convert.ToDouble(item.lastValue) <= nLow)
                                    {
                                        item.fAlarm = "-1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                                else if (drs[i]["containValue"].ToString() == "1")
                                {
                                    if (Convert.ToDouble(item.lastValue) > nHigh)
                                    {
                                        item.fAlarm = "1";
                                    }
                                    else if (Convert.ToDouble(item.lastValue) < nLow)
                                    {
                                        item.fAlarm = "-1";
                                    }
                                    else
                                    {
                                        item.fAlarm = "0";
                                    }
                                }
                            }
                            // Day limits empty while some night limit exists: the row counts as
                            // normal outside the night window.
                            if (drs[i]["dHigh"].ToString() == "" && drs[i]["dLow"].ToString() == "")
                            {
                                item.fAlarm = "0";
                            }
                        }


                        // Formatting runs once per matching row. A unit of exactly "m³/h" keeps up
                        // to three decimals (12.3456 → "12.346", 12.3 → "12.3"), any other unit
                        // gets exactly two (12.3456 → "12.35", 7 → "7.00"); both use the current
                        // culture's decimal separator.
                        if (item.unit == "m³/h")
                        {
                            item.lastValue = Math.Round(Convert.ToDouble(item.lastValue),3).ToString();
                        }
                        else
                        {
                            item.lastValue = Convert.ToDouble(item.lastValue).ToString("0.00");
                        }
                    }
                    
                }
                return item;
            }
            catch
            {
                // Any exception, such as a non-numeric PV or limit, returns item with whatever
                // fields were assigned before the failure, so the caller gets a partially filled
                // item rather than an error.
                return item;
            }
        }
        /// <summary>
        /// Returns the PV readings of one tag between from and to, both ends inclusive and in time
        /// order, from the table picked by delta. success is true only on the normal path; an
        /// unsupported delta or any exception gives false with a message, and itemList may already
        /// hold rows added before an exception.
        /// </summary>
        public GetHistoryScadaResult GetHistoryScada(string TagID, string from, string to, string delta)
        {
            GetHistoryScadaResult res = new GetHistoryScadaResult();
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // The delta strings must match exactly: "5" reads the base history table,
                        // "60" the _Week table and "1440" the _Month table, while "05" or "5 "
                        // fall to the error branch.
                        if (delta == "5")
                        {
                            cmd.CommandText = @"select * from ycdd.dbo.CIV_MONITOR_HISTORYDATA
                                                where TagID = @TagID
                                                and Time >= @from and Time <= @to
                                                order by Time";
                        }
                        else if(delta=="60")
                        {
                            cmd.CommandText = @"select * from ycdd.dbo.CIV_MONITOR_HISTORYDATA_Week
                                                where TagID = @TagID
                                                and Time >= @from and Time <= @to
                                                order by Time";
                        }
                        else if(delta=="1440")
                        {
                            cmd.CommandText = @"select * from ycdd.dbo.CIV_MONITOR_HISTORYDATA_Month
                                                where TagID = @TagID
                                                and Time >= @from and Time <= @to
                                                order by Time";
                        }
                        else
                        {
                            // Returning inside the using blocks still disposes the command and
                            // connection; the message lists the three supported values.
                            res.success = false; res.message = "delta目前只支持5、60、1440";
                            return res;
                        }
                        // Values are bound as parameters rather than pasted into the SQL. A null
                        // argument becomes an empty string, and from/to are sent as strings that
                        // the database converts when comparing with Time.
                        cmd.Parameters.AddWithValue("@TagID", TagID ?? "");
                        cmd.Parameters.AddWithValue("@from", from ?? "");
                        cmd.Parameters.AddWithValue("@to", to ?? "");
                        DataTable dt = new DataTable();
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            da.Fill(dt);
                        }
                        // Each row becomes one point, kept in the query's Time order.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            HistoryScadaItem item = new HistoryScadaItem();
                            item.valueTime = dt.Rows[i]["Time"].ToString();
                            item.value = QuickConvert.ToDouble(dt.Rows[i]["PV"], 0);
                            res.itemList.Add(item);
                        }
                        cmd.Dispose();
                    }
                    conn.Close();
                    conn.Dispose();
                }
            }
            catch (Exception ex)
            {
                // A connection, SQL or conversion error is reported through success and message
                // instead of being thrown to the caller.
                res.success = false; res.message =  ex.Message;
                return res;
            }
            res.success = true; res.message = "";
            return res;
        }

        /// <summary>
        /// Builds a series of metered amounts for one plant and meter type, one value per step
        /// window. section sets the step and table: "年度" steps by month over _Month, "月度" by day
        /// over _Week, "单日" by hour over the base table. An unknown stationName, type or section
        /// throws instead of returning an error object.
        /// </summary>
        public Message FactorySupplyCurve(string startTime, string endTime, string section, string type, string stationName)
        {
            string tagID = "";
            DataTable dt = new DataTable();
            List<FactorySupplyCurveItem> item = new List<FactorySupplyCurveItem>();
            string sql = "";
            // Both times are parsed with DateTime.Parse under the current culture; unparsable text
            // throws before any query runs.
            DateTime startdt = DateTime.Parse(startTime);
            DateTime enddt = DateTime.Parse(endTime);

            // timeTableDay works as the earliest usable time. The start is compared unshifted
            // here, while the other two methods compare after adding 8 hours.
            if (timeTableDay > enddt)
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(item), "application/json; charset=utf-8");
            if (startdt < timeTableDay)
                startdt = timeTableDay;

            // Each plant maps type to one tag ID, and the string literals must match exactly.
            if (stationName == "第二水厂")
            {
                if (type == "源水量")
                    tagID = "360";
                else if (type == "供水量")
                    tagID = "354";
                else if (type == "引水量")
                    tagID = "352";
                else
                    throw new Exception("不支持的type");

                // One step per month from startdt while not past enddt, so the final month is
                // included only if startdt's day and time, carried forward, do not pass enddt.
                // Month M's window runs from the 1st of M at 08:00 up to, not including, the 1st
                // of the next month at 08:00; AddMonths carries month 12 into January of the next
                // year.
                if (section == "年度")
                {
                    for (DateTime time = startdt; time <= enddt; time = time.AddMonths(1))
                    {
                        FactorySupplyCurveItem temp = new FactorySupplyCurveItem();
                        // The inner query finds the first and last Time for the tag in the window,
                        // and the CTE takes MAX(PV)-MIN(PV) over the rows at exactly those times.
                        // The result is never negative and is 0 when the window holds a single
                        // reading. The tag ID and date parts are formatted straight into the SQL
                        // text.
                        sql = string.Format(@"with t as(SELECT MAX(PV)-MIN(PV) pvCount,TEMP.TagID FROM CIV_MONITOR_HISTORYDATA_Month a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM CIV_MONITOR_HISTORYDATA_Month
		WHERE Time<'{0}-{1}-01 08:00:00'AND Time>='{2}-{3}-01 08:00:00' AND TagID ='{4}'
		GROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID)SELECT PV=(SELECT T.pvCount FROM T where T.TagID='{4}')",
                        time.AddMonths(1).Year, time.AddMonths(1).Month, time.Year, time.Month, tagID);
                        // The label is the month's first day at midnight, even though the window
                        // starts at 08:00.
                        temp.time = time.Year + "-" + time.Month.ToString().PadLeft(2, '0') + "-01 00:00:00";
                        dt = this.GetDataTable(sql);
                        // The outer SELECT has no FROM, so it always returns one row and Rows[0]
                        // exists. When the window has no readings, PV is NULL, its text is empty
                        // and temp.value stays unset.
                        if (!string.IsNullOrEmpty(dt.Rows[0]["PV"].ToString()))
                        {
                            temp.value =  dt.Rows[0]["PV"].ToString();
                        }
                        item.Add(temp);
                    }
                }
                else if (section == "月度")
                {
                    // Daily steps compare dates only, so the day of enddt is included whatever its
                    // time of day. Each window runs from 08:00 on the step's day to 08:00 the next
                    // day, with the upper bound excluded for this plant.
                    for (DateTime time = startdt; time.Date <= enddt.Date; time = time.AddDays(1))
                    {
                        FactorySupplyCurveItem temp = new FactorySupplyCurveItem();
                        sql = string.Format(@"with t as(SELECT MAX(PV)-MIN(PV) pvCount,TEMP.TagID FROM CIV_MONITOR_HISTORYDATA_Week a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM CIV_MONITOR_HISTORYDATA_Week
		WHERE Time<'{0}-{1}-{2} 08:00:00'AND Time>='{3}-{4}-{5} 08:00:00' AND TagID ='{6}'
		GROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID)SELECT PV=(SELECT T.pvCount FROM T where T.TagID='{6}')",
           time.AddDays(1).Year, time.AddDays(1).Month, time.AddDays(1).Day, time.Year, time.Month, time.Day, tagID);
                        temp.time = time.Year + "-" + time.Month.ToString().PadLeft(2, '0') + "-" + time.Day.ToString().PadLeft(2, '0') + " 00:00:00";
                        dt = this.GetDataTable(sql);
                        if (!string.IsNullOrEmpty(dt.Rows[0]["PV"].ToString()))
                        {
                            temp.value = dt.Rows[0]["PV"].ToString();
                        }
                        item.Add(temp);
                    }
                }
                else if (section == "单日")
                {
                    // Hourly steps from startdt while not past enddt, each covering [hour, next
                    // hour). AddHours rolls over midnight and month ends, and any minutes in
                    // startdt are dropped from both window and label. Numbers in the SQL text are
                    // not zero-padded, e.g. hour 7 is written as 7:00:00.
                    for (DateTime time = startdt; time <= enddt; time = time.AddHours(1))
                    {
                        FactorySupplyCurveItem temp = new FactorySupplyCurveItem();
                        temp.time = time.Year + "-" + time.Month.ToString().PadLeft(2, '0') + "-" + time.Day.ToString().PadLeft(2, '0') + " " + time.Hour.ToString().PadLeft(2, '0') + ":00:00";
                        sql = string.Format(@"with t as(SELECT MAX(PV)-MIN(PV) pvCount,TEMP.TagID FROM CIV_MONITOR_HISTORYDATA a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM CIV_MONITOR_HISTORYDATA
		WHERE Time<'{0}-{1}-{2} {3}:00:00'AND Time>='{4}-{5}-{6} {7}:00:00' AND TagID ='{8}' GROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID)SELECT PV=(SELECT T.pvCount FROM T where T.TagID='{8}')",
            time.AddHours(1).Year, time.AddHours(1).Month, time.AddHours(1).Day, time.AddHours(1).Hour, time.Year, time.Month, time.Day, time.Hour, tagID);
                        dt = this.GetDataTable(sql);
                        if (!string.IsNullOrEmpty(dt.Rows[0]["PV"].ToString()))
                        {
                            temp.value = dt.Rows[0]["PV"].ToString();
                        }
                        item.Add(temp);
                    }

                }
                else
                {
                    throw new Exception("不支持的section");
                }


            }
            else if (stationName == "第三水厂")
            {
                // This plant supports two types. Its daily and hourly windows below include the
                // upper bound (<=), so a reading stamped exactly on a boundary can serve as an
                // endpoint of two adjacent steps.
                if (type == "源水量")
                    tagID = "513";
                else if (type == "供水量")
                    tagID = "514";
                else
                    throw new Exception("不支持的type");

                if (section == "年度")
                {
                    for (DateTime time = startdt; time <= enddt; time = time.AddMonths(1))
                    {
                        FactorySupplyCurveItem temp = new FactorySupplyCurveItem();
                        sql = string.Format(@"with t as(SELECT MAX(PV)-MIN(PV) pvCount,TEMP.TagID FROM CIV_MONITOR_HISTORYDATA_Month a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM CIV_MONITOR_HISTORYDATA_Month
		WHERE Time<'{0}-{1}-01 08:00:00'AND Time>='{2}-{3}-01 08:00:00' AND TagID IN({4})
		GROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID)SELECT PV=(SELECT T.pvCount FROM T where T.TagID='{4}')",
                        time.AddMonths(1).Year, time.AddMonths(1).Month, time.Year, time.Month, tagID);
                        temp.time = time.Year + "-" + time.Month.ToString().PadLeft(2, '0') + "-01 00:00:00";
                        dt = this.GetDataTable(sql);
                        if (!string.IsNullOrEmpty(dt.Rows[0]["PV"].ToString()))
                        {
                            temp.value = dt.Rows[0]["PV"].ToString();
                        }
                        item.Add(temp);
                    }
                }
                else if (section == "月度")
                {
                    for (DateTime time = startdt; time.Date <= enddt.Date; time = time.AddDays(1))
                    {
                        FactorySupplyCurveItem temp = new FactorySupplyCurveItem();
                        // TagID ={6} is unquoted here, so tagID must stay numeric text.
                        sql = string.Format(@"with t as(SELECT MAX(PV)-MIN(PV) pvCount,TEMP.TagID FROM CIV_MONITOR_HISTORYDATA_Week a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM CIV_MONITOR_HISTORYDATA_Week
		WHERE Time<='{0}-{1}-{2} 08:00:00' AND Time>='{3}-{4}-{5} 08:00:00' AND TagID ={6}
		GROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID)SELECT PV=(SELECT T.pvCount FROM T where T.TagID='{6}')",
           time.AddDays(1).Year, time.AddDays(1).Month, time.AddDays(1).Day, time.Year, time.Month, time.Day, tagID);
                        temp.time = time.Year + "-" + time.Month.ToString().PadLeft(2, '0') + "-" + time.Day.ToString().PadLeft(2, '0') + " 00:00:00";
                        dt = this.GetDataTable(sql);
                        if (!string.IsNullOrEmpty(dt.Rows[0]["PV"].ToString()))
                        {
                            temp.value = dt.Rows[0]["PV"].ToString();
                        }
                        item.Add(temp);

                    }
                }
                else if (section == "单日")
                {
                    for (DateTime time = startdt; time <= enddt; time = time.AddHours(1))
                    {
                        FactorySupplyCurveItem temp = new FactorySupplyCurveItem();
                        sql = string.Format(@"with t as(SELECT MAX(PV)-MIN(PV) pvCount,TEMP.TagID FROM CIV_MONITOR_HISTORYDATA a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM CIV_MONITOR_HISTORYDATA
		WHERE Time<='{0}-{1}-{2} {3}:00:00'AND Time>='{4}-{5}-{6} {7}:00:00' AND TagID ='{8}' GROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID)SELECT PV=(SELECT T.pvCount FROM T where T.TagID='{8}')",
            time.AddHours(1).Year, time.AddHours(1).Month, time.AddHours(1).Day, time.AddHours(1).Hour, time.Year, time.Month, time.Day, time.Hour, tagID);
                        dt = this.GetDataTable(sql);
                        temp.time = time.Year + "-" + time.Month.ToString().PadLeft(2, '0') + "-" + time.Day.ToString().PadLeft(2, '0') + " " + time.Hour.ToString().PadLeft(2, '0') + ":00:00";
                        if (!string.IsNullOrEmpty(dt.Rows[0]["PV"].ToString()))
                        {
                            temp.value = dt.Rows[0]["PV"].ToString();
                        }
                        item.Add(temp);
                    }
                }
                else
                {
                    throw new Exception("不支持的section");
                }
            }
            else
            {
                // The exceptions thrown in this method are not caught here and propagate to the
                // caller.
                throw new Exception("不支持的stationName");
            }
            // Returning a raw Message lets Newtonsoft.Json produce the body and fixes the content
            // type, in place of WCF's own serializer.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(item), "application/json; charset=utf-8");

        }

        /// <summary>
        /// Returns a one-element JSON list with the totals for one plant over a single window. Each
        /// total is again the PV spread between the first and last reading of its tag in the
        /// window, with both bounds inclusive.
        /// </summary>
        public Message FactorySummaryInformation(string startTime, string endTime, string stationName)
        {
            List<FactorySummaryInformationItem> item = new List<FactorySummaryInformationItem>();
            DataTable dt = new DataTable();
            string sql = "";
            // Both ends are shifted forward 8 hours, e.g. an input at 00:00 becomes 08:00 the same
            // day; the timeTableDay checks below compare the shifted values.
            DateTime dt1 = DateTime.Parse(startTime).AddHours(8);
            DateTime dt2 = DateTime.Parse(endTime).AddHours(8);

            if (timeTableDay > dt2)
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(item), "application/json; charset=utf-8");
            if (dt1<timeTableDay)
                dt1 = timeTableDay;
           
            if (stationName == "第二水厂")
            {
                FactorySummaryInformationItem temp = new FactorySummaryInformationItem();
                // Placeholder {0} is the end and {1} the start, both written with DateTime's
                // default ToString, so their text follows the current culture. One query covers
                // all the plant's tags, and each named column is a scalar subquery, so a tag with
                // no readings gives NULL in its column while the single row still exists.
                sql = string.Format(@"with t as(SELECT MAX(PV)-MIN(PV) pvCount,TEMP.TagID FROM CIV_MONITOR_HISTORYDATA a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM CIV_MONITOR_HISTORYDATA
		WHERE Time<='{0}'AND Time>='{1}' AND TagID IN(360,354,352)
		GROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID)SELECT supply=(SELECT T.pvCount FROM T where T.TagID='354'),source=(SELECT T.pvCount FROM T where T.TagID='360'),support=(SELECT T.pvCount FROM T where T.TagID='352')",
                              dt2, dt1);
                dt=this.GetDataTable(sql);
                // Only non-empty totals are copied, so a tag without readings leaves that property
                // unassigned.
                if (!string.IsNullOrEmpty(dt.Rows[0]["supply"].ToString()))
                {
                    temp.supply = dt.Rows[0]["supply"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["source"].ToString()))
                {
                    temp.source = dt.Rows[0]["source"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["support"].ToString()))
                {
                    temp.support = dt.Rows[0]["support"].ToString();
                }
                item.Add(temp);


            }
            else if (stationName == "第三水厂")
            {
                FactorySummaryInformationItem temp = new FactorySummaryInformationItem();
                sql = string.Format(@"with t as(SELECT MAX(PV)-MIN(PV) pvCount,TEMP.TagID FROM CIV_MONITOR_HISTORYDATA a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM CIV_MONITOR_HISTORYDATA
		WHERE Time<='{0}'AND Time>='{1}' AND TagID IN(514,513)
		GROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID)SELECT supply=(SELECT T.pvCount FROM T where T.TagID='514'),source=(SELECT T.pvCount FROM T where T.TagID='513')",
                               dt2, dt1);
                dt = this.GetDataTable(sql);
                // Here the columns are copied without the empty check, so a missing total becomes
                // an empty string.
                temp.supply = dt.Rows[0]["supply"].ToString();
                temp.source = dt.Rows[0]["source"].ToString();
                item.Add(temp);


            }
            else
            {
                throw new Exception("不支持的stationgName");

            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(item), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Adds up the growth of every tag whose ParamName equals paramName, per station area, over
        /// one window and returns each area's share of the grand total. Only stations whose
        /// StationCategory equals stationCategory and whose StationArea is not null take part.
        /// </summary>
        public Message VillageSupply(string startTime, string endTime)
        {
            List<VillageSupplyItem> item = new List<VillageSupplyItem>();

            // These literals fill {0} and {1} of the SQL and must match the stored text exactly.
            string stationCategory = "监测点";
            string paramName = "累计流量";
            DateTime dt1 = DateTime.Parse(startTime).AddHours(8);
            DateTime dt2 = DateTime.Parse(endTime).AddHours(8);

            if (timeTableDay > dt2)
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(item), "application/json; charset=utf-8");
            if (dt1 < timeTableDay)
                dt1 = timeTableDay;

            // Per tag, the CTE takes MAX(PV)-MIN(PV) over the readings at its first and last time
            // in [dt1, dt2]. The final SELECT adds these per StationArea, grouping also by
            // ParamName and ParamUnit, so an area whose tags use two units comes back as two rows
            // with the same name.
            string tagsql = string.Format(
            @"with t as(select max(pv)-min(pv) pvCount,temp.TagID  from CIV_MONITOR_HISTORYDATA a,(select min(time) minTime,max(time) maxTime,a.TagID  from CIV_MONITOR_HISTORYDATA a,CIV_MONITOR_TAG b,CIV_DIC_STATION c 
where  Time>='{2}' and Time<='{3}' and a.TagID=b.TagID and b.ParamName='{1}' and b.StationID=c.StationID and c.StationCategory='{0}' and c.StationArea is not null
group by a.TagID
) temp 
where a.TagID=temp.TagID and (a.Time=temp.minTime or a.Time=temp.maxTime) group by temp.TagID)
select StationArea, a.ParamName, SUM(pvCount) as Delta, a.ParamUnit from t,CIV_MONITOR_TAG a,CIV_DIC_STATION b where t.TagID=a.TagID and a.StationID=b.StationID group by StationArea, ParamName, ParamUnit",
            stationCategory, paramName, dt1, dt2);

            DataTable dt_last = this.GetDataTable(tagsql);
            double sum = 0;
            for (int i = 0; i < dt_last.Rows.Count; i++)
            {
                VillageSupplyItem temp = new VillageSupplyItem();
                temp.name = QuickConvert.ToStringSafe(dt_last.Rows[i]["StationArea"], "");
                // Delta is divided by 10000 and rounded to one decimal, e.g. 123456 becomes 12.3;
                // sum adds these rounded figures, not the raw deltas.
                temp.supply = Math.Round(QuickConvert.ToDouble(dt_last.Rows[i]["Delta"], 0) / 10000f, 1);
                sum += temp.supply;
                item.Add(temp);
            }
            // Each share is supply / sum * 100, rounded to one decimal; e.g. supplies 12.3 and 7.7
            // give 61.5 and 38.5, and rounding can leave the shares a little off 100 in total. A
            // zero sum, including every area rounding to 0.0, sets each share to 0 instead of
            // dividing by zero.
            for (int i = 0; i < item.Count; i++)
            {
                if (sum != 0)
                {
                    item[i].percent = Math.Round(item[i].supply / sum * 100, 1);
                }
                else if (sum == 0)
                {
                    item[i].percent = 0;
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(item), "application/json; charset=utf-8");
            
        }

    }
}
