/*
 * Builds an hourly report for one day from sensor history. One SQL query groups readings of a
 * fixed set of sensor IDs by hour of the day. A second query fetches sensor 1's hour-0 reading of
 * the next day, so the day's last hour has an end point. The distinct hour labels drive a loop
 * that builds one ProcessParamReportItem1 per labelled hour, filling each field from the row with
 * the matching ID and label. Sensor 1 becomes per-hour differences plus a running total, while the
 * other sensors are copied rounded to two decimals. A final row then carries the summed difference
 * and per-sensor averages.
 */
using CityServer.DalriTra.supportClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ServiceModel.Activation;
using CityServer.DalriTra;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {

        /// <summary>
        /// Returns an empty list for a null, empty or whitespace date and when the day has no
        /// history rows; otherwise it returns the hourly rows in ascending hour order, then one
        /// summary row. Any exception, including a date string that Convert.ToDateTime cannot
        /// parse, reaches the caller as a plain Exception carrying the original message.
        /// </summary>
        public List<ProcessParamReportItem1> ProcessParamDailyReport1Query(string queryDate)
        {
            List<ProcessParamReportItem1> result = new List<ProcessParamReportItem1>();
            try
            {
                if (string.IsNullOrWhiteSpace(queryDate))
                    return result;
                // Each ID here needs a matching dt.Select lookup below to reach the report, and
                // each ID looked up below must appear here or its lookup never matches, so adding
                // a sensor means changing both places.
                string ids = "1,34,11,5,3,7,31,227,228,229,230,231,232,233,234,236,237,238";

                ids = util.QuickConvert.ToCommaString(ids, "");
                // The CASE takes MIN when the sensor type name equals the literal and AVG
                // otherwise, so a sensor of that type reports its lowest reading within the hour.
                // The hour label is unpadded, such as '9:00' or '13:00', and later Select filters
                // compare against this exact text, so the format must stay the same in both
                // places.
                string ssql = @"select d.ID,c.Name,d.ShortName,case when c.Name='累计流量' then 
                            MIN(e.Value) else avg(e.Value) end as Value,CAST(DATEPART(HH,e.ValueTime) as 
                            varchar(10))+':00' as ValueTime from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in ({0}) 
                            and e.ValueTime>='{1}' and e.ValueTime<='{2}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            DATEPART(HH,e.ValueTime),d.ID,c.Name,d.ShortName order by DATEPART(HH,e.ValueTime)";
                // Reformatting the parsed date as yyyy-MM-dd drops any time part of queryDate, so
                // the range always runs from midnight through 23:59:59 of that day, whatever time
                // the caller passes.
                string safeDate = Convert.ToDateTime(queryDate).ToString("yyyy-MM-dd");
                ssql = string.Format(ssql, ids, safeDate, safeDate + " 23:59:59");
                DataTable dt = GetScadaTable(ssql);
                // The date is parsed a second time and moved forward one day; AddDays rolls over
                // month and year ends, and the result is split into year, month and day for the
                // second query.
                DateTime qDate = Convert.ToDateTime(queryDate);
                qDate = qDate.AddDays(1);
                // Fetches only sensor 1 at hour 0 of the next day, labelled '24:00', as the end
                // reading for the day's last hour. It goes into a separate table, so it never adds
                // a label to the hour list built from dt.
                ssql = @"select d.ID,c.Name,d.ShortName,MIN(e.Value) as Value,'24:00' as ValueTime from 
                            StationType a WITH (NOLOCK),Station b WITH (NOLOCK),SensorType c WITH (NOLOCK),
                            Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where d.ID=1 
                            and year(e.ValueTime)={0} and month(e.ValueTime)={1} and day(e.ValueTime)={2} and 
                            DATEPART(HH,e.ValueTime)=0 and a.ID=b.StationTypeID and b.ID=d.StationID and c.ID=
                            d.SensorTypeID and d.ID=e.SensorID group by DATEPART(HH,e.ValueTime),d.ID,c.Name,d.ShortName";
                ssql = string.Format(ssql, qDate.Year, qDate.Month, qDate.Day);
                DataTable dt1 = GetScadaTable(ssql);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // Collects distinct labels in first-seen order. Because the query orders by
                    // hour, this is ascending hour order, and an hour with no reading from any
                    // sensor gets no report row at all.
                    List<string> timelst = new List<string>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string timestr = dt.Rows[i]["ValueTime"].ToString();
                        if (!timelst.Contains(timestr))
                        {
                            timelst.Add(timestr);
                        }
                    }

                    // Running total of sensor 1's hourly differences, carried across loop
                    // iterations and written into each row's jc_ljll.
                    double jc_jl = 0;
                    for (int i = 0; i < timelst.Count; i++)
                    {
                        ProcessParamReportItem1 ppr = new ProcessParamReportItem1();
                        ppr.time = timelst.ElementAt(i);
                        DataRow[] drs = dt.Select("ID=1 and ValueTime='" + timelst.ElementAt(i) + "'");
                        DataRow[] drs1;
                        // Sensor 1's hourly figure is the next listed hour's value minus this
                        // hour's value. When hours are absent, the next listed hour may be more
                        // than one hour later. The last listed hour uses the next-day '24:00' row
                        // from dt1 instead.
                        if (i < timelst.Count - 1)
                        {
                            drs1 = dt.Select("ID=1 and ValueTime='" + timelst.ElementAt(i + 1) + "'");
                        }
                        else
                        {
                            drs1 = dt1.Select("ID=1");
                        }
                        if (drs.Length > 0 && drs1.Length > 0)
                        {
                            // Example: this hour's value 120500 and the next value 123750 give
                            // (123750 - 120500) / 1000 = 3.25, stored as text.
                            ppr.jc_ll = Math.Round((util.QuickConvert.ToDouble(drs1[0]["Value"], 0) - util.QuickConvert.ToDouble(drs[0]["Value"], 0)) / 1000, 2).ToString();
                        }
                        else
                        {
                            // Without both end points the difference is "0", which is still added
                            // to the running total and counted in the summary sum.
                            ppr.jc_ll = "0";
                        }
                        // Adds the rounded value parsed back from the stored text, so the running
                        // total follows the shown hourly figures: 3.25 then 2.1 give jc_ljll
                        // "3.25" then "5.35".
                        jc_jl += Math.Round(util.QuickConvert.ToDouble(ppr.jc_ll, 0), 2);
                        ppr.jc_ljll = jc_jl.ToString();
                        // Every other sensor follows the same pattern: take the first row for that
                        // ID and hour label, round it to two decimals, or use "0" when the hour
                        // has no reading for that sensor. Grouping by hour and ID leaves at most
                        // one such row.
                        drs = dt.Select("ID=34 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.jc_t = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.jc_t = "0";
                        }
                        drs = dt.Select("ID=11 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.jc_ph = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.jc_ph = "0";
                        }
                        drs = dt.Select("ID=5 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.jc_ss = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.jc_ss = "0";
                        }
                        drs = dt.Select("ID=3 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.jc_cod = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.jc_cod = "0";
                        }
                        drs = dt.Select("ID=7 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.jc_nh = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.jc_nh = "0";
                        }
                        drs = dt.Select("ID=31 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.jc_tds = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.jc_tds = "0";
                        }
                        drs = dt.Select("ID=227 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.cgs_yw1 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.cgs_yw1 = "0";
                        }
                        drs = dt.Select("ID=228 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.cgs_yw2 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.cgs_yw2 = "0";
                        }
                        drs = dt.Select("ID=229 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.cgs_ywc1 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.cgs_ywc1 = "0";
                        }
                        drs = dt.Select("ID=230 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.cgs_ywc2 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.cgs_ywc2 = "0";
                        }
                        drs = dt.Select("ID=231 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.cgs_ywc3 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.cgs_ywc3 = "0";
                        }
                        drs = dt.Select("ID=232 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.xgs_yw = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.xgs_yw = "0";
                        }
                        drs = dt.Select("ID=233 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.xgs_ywc1 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.xgs_ywc1 = "0";
                        }
                        drs = dt.Select("ID=234 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.xgs_ywc2 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.xgs_ywc2 = "0";
                        }
                        drs = dt.Select("ID=236 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.xgs_ywc3 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.xgs_ywc3 = "0";
                        }
                        drs = dt.Select("ID=237 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.mcc_dl1 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.mcc_dl1 = "0";
                        }
                        drs = dt.Select("ID=238 and ValueTime='" + timelst.ElementAt(i) + "'");
                        if (drs.Length > 0)
                        {
                            ppr.mcc_dl2 = Math.Round(util.QuickConvert.ToDouble(drs[0]["Value"], 0), 2).ToString();
                        }
                        else
                        {
                            ppr.mcc_dl2 = "0";
                        }

                        // At this point result holds only hourly rows, which the summary loop
                        // below depends on.
                        result.Add(ppr);
                    }

                }

                // The summary row is added only when there is at least one hourly row.
                if (result.Count > 0)
                {
                    ProcessParamReportItem1 ppr = new ProcessParamReportItem1();
                    ppr.time = "平均/累计";
                    double jc_ll1 = 0;
                    double jc_t1 = 0;
                    double jc_ph1 = 0;
                    double jc_ss1 = 0;
                    double jc_cod1 = 0;
                    double jc_nh1 = 0;
                    double jc_tds1 = 0;
                    double cgs_yw1 = 0;
                    double cgs_yw21 = 0;
                    double cgs_ywc1 = 0;
                    double cgs_ywc21 = 0;
                    double cgs_ywc31 = 0;
                    double xgs_yw = 0;
                    double xgs_ywc1 = 0;
                    double xgs_ywc2 = 0;
                    double xgs_ywc3 = 0;
                    double mcc_dl1 = 0;
                    double mcc_dl2 = 0;
                    // Sums each field over the hourly rows by parsing the stored text back to
                    // numbers. The summary row is not yet in result, so it is not counted in its
                    // own totals.
                    for (int i = 0; i < result.Count; i++)
                    {
                        jc_ll1 += util.QuickConvert.ToDouble(result.ElementAt(i).jc_ll, 0);
                        jc_t1 += util.QuickConvert.ToDouble(result.ElementAt(i).jc_t, 0);
                        jc_ph1 += util.QuickConvert.ToDouble(result.ElementAt(i).jc_ph, 0);
                        jc_ss1 += util.QuickConvert.ToDouble(result.ElementAt(i).jc_ss, 0);
                        jc_cod1 += util.QuickConvert.ToDouble(result.ElementAt(i).jc_cod, 0);
                        jc_nh1 += util.QuickConvert.ToDouble(result.ElementAt(i).jc_nh, 0);
                        jc_tds1 += util.QuickConvert.ToDouble(result.ElementAt(i).jc_tds, 0);
                        cgs_yw1 += util.QuickConvert.ToDouble(result.ElementAt(i).cgs_yw1, 0);
                        cgs_yw21 += util.QuickConvert.ToDouble(result.ElementAt(i).cgs_yw2, 0);
                        cgs_ywc1 += util.QuickConvert.ToDouble(result.ElementAt(i).cgs_ywc1, 0);
                        cgs_ywc21 += util.QuickConvert.ToDouble(result.ElementAt(i).cgs_ywc2, 0);
                        cgs_ywc31 += util.QuickConvert.ToDouble(result.ElementAt(i).cgs_ywc3, 0);
                        xgs_yw += util.QuickConvert.ToDouble(result.ElementAt(i).xgs_yw, 0);
                        xgs_ywc1 += util.QuickConvert.ToDouble(result.ElementAt(i).xgs_ywc1, 0);
                        xgs_ywc2 += util.QuickConvert.ToDouble(result.ElementAt(i).xgs_ywc2, 0);
                        xgs_ywc3 += util.QuickConvert.ToDouble(result.ElementAt(i).xgs_ywc3, 0);
                        mcc_dl1 += util.QuickConvert.ToDouble(result.ElementAt(i).mcc_dl1, 0);
                        mcc_dl2 += util.QuickConvert.ToDouble(result.ElementAt(i).mcc_dl2, 0);
                    }

                    // Sensor 1's column is a plain sum of the hourly differences, giving the day's
                    // total rather than an average. The summary row shows no running total.
                    ppr.jc_ll = Math.Round(jc_ll1, 2).ToString();
                    ppr.jc_ljll = "";
                    // Each average divides by the number of hours that have a reading for that
                    // sensor, so hours shown as "0" for a missing reading are left out.
                    ppr.jc_t = Math.Round(AvgOverSensorHours(dt, 34, jc_t1), 2).ToString();
                    ppr.jc_ph = Math.Round(AvgOverSensorHours(dt, 11, jc_ph1), 2).ToString();
                    ppr.jc_ss = Math.Round(AvgOverSensorHours(dt, 5, jc_ss1), 2).ToString();
                    ppr.jc_cod = Math.Round(AvgOverSensorHours(dt, 3, jc_cod1), 2).ToString();
                    ppr.jc_nh = Math.Round(AvgOverSensorHours(dt, 7, jc_nh1), 2).ToString();
                    ppr.jc_tds = Math.Round(AvgOverSensorHours(dt, 31, jc_tds1), 2).ToString();
                    ppr.cgs_yw1 = Math.Round(AvgOverSensorHours(dt, 227, cgs_yw1), 2).ToString();
                    ppr.cgs_yw2 = Math.Round(AvgOverSensorHours(dt, 228, cgs_yw21), 2).ToString();
                    ppr.cgs_ywc1 = Math.Round(AvgOverSensorHours(dt, 229, cgs_ywc1), 2).ToString();
                    ppr.cgs_ywc2 = Math.Round(AvgOverSensorHours(dt, 230, cgs_ywc21), 2).ToString();
                    ppr.cgs_ywc3 = Math.Round(AvgOverSensorHours(dt, 231, cgs_ywc31), 2).ToString();
                    ppr.xgs_yw = Math.Round(AvgOverSensorHours(dt, 232, xgs_yw), 2).ToString();
                    ppr.xgs_ywc1 = Math.Round(AvgOverSensorHours(dt, 233, xgs_ywc1), 2).ToString();
                    ppr.xgs_ywc2 = Math.Round(AvgOverSensorHours(dt, 234, xgs_ywc2), 2).ToString();
                    ppr.xgs_ywc3 = Math.Round(AvgOverSensorHours(dt, 236, xgs_ywc3), 2).ToString();
                    ppr.mcc_dl1 = Math.Round(AvgOverSensorHours(dt, 237, mcc_dl1), 2).ToString();
                    ppr.mcc_dl2 = Math.Round(AvgOverSensorHours(dt, 238, mcc_dl2), 2).ToString();

                    // Appended last, so it always follows the hourly rows.
                    result.Add(ppr);
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception holding only the original message, whatever
                // the original exception type was.
                throw new Exception(ex.Message);
            }
            // Reached with an empty list when the day had no rows, and with hourly rows plus the
            // summary row otherwise.
            return result;
        }
    }
}
