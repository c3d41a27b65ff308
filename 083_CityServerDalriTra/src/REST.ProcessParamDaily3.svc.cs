/*
 * Builds an hourly process-parameter report for one day from the SCADA history tables, as a list
 * of report items plus a closing summary row. ProcessParamDailyReport3Query runs two queries
 * through GetScadaTable. The first groups the day's readings for a fixed set of sensor IDs into
 * rows per sensor and hour. The second fetches the next day's hour-0 minimum for the four sensors
 * whose columns are computed as differences. The hourly rows are pivoted into one item per hour:
 * flow columns are the difference between consecutive hourly minima divided by 1000, and the other
 * columns are hourly averages. The final row sums the flow columns and averages the rest, using
 * AvgOverSensorHours to count each sensor's hours in the same table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Formatters;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web;
using System.Data.OleDb;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Formula.Eval;
using NPOI.HPSF;
using NPOI.HSSF.Model;
using System.Net.Mail;
using System.Web.Mail;
using NPOI.HSSF.Record;
using CityServer.DalriTra.supportClasses;
using System.Web.Security;
using System.Security.Cryptography;
using CityServer.DalriTra.util;
using Newtonsoft.Json.Linq;
using System.Timers;



namespace CityServer.DalriTra {
    public partial class REST : IREST {

        /// <summary>
        /// Returns an empty list for a blank date or when the day has no history rows. Otherwise it
        /// returns one item per hour that has data, in ascending hour order, followed by one
        /// summary item. Every column is a string rounded to two decimals, and "0" marks a value
        /// that could not be formed.
        /// </summary>
        public List<ProcessParamReportItem3> ProcessParamDailyReport3Query(string queryDate){
            List<ProcessParamReportItem3> lst1 = new List<ProcessParamReportItem3>();
            try
            {
                if (String.IsNullOrWhiteSpace(queryDate))
                {
                    return lst1;
                }
                // Normalises the input to yyyy-MM-dd so it can be spliced into the SQL range and
                // parsed again below. Input that Convert.ToDateTime cannot parse throws, and the
                // catch at the end rethrows it as a plain Exception.
                queryDate = Convert.ToDateTime(queryDate).ToString("yyyy-MM-dd");
                // Sensor IDs fetched by the hourly query. Each one feeds one column of the report
                // item, and an ID left out here reads as "0" in every hour.
                string sensorIDs = "259,260,261,262,263,265,266,267,268,269,270,271," +
                    "2,12,4,8,32";
                sensorIDs = QuickConvert.ToCommaString(sensorIDs, "");
                // Groups by sensor and hour. Sensors whose type name is 累计流量 report the hour's
                // smallest reading, which the flow differences below treat as that hour's starting
                // value; all others report the hour's mean. ValueTime becomes the hour number plus
                // ':00' with no leading zero, such as '7:00' or '13:00', and the lookups below
                // match on exactly that text.
                string sql = @"select d.ID,c.Name,d.ShortName,case when c.Name='累计流量' then 
                            MIN(e.Value) else avg(e.Value) end as Value,CAST(DATEPART(HH,e.ValueTime) as 
                            varchar(10))+':00' as ValueTime from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in (" + sensorIDs + @") 
                            and e.ValueTime>='{0}' and e.ValueTime<='{1}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            DATEPART(HH,e.ValueTime),d.ID,c.Name,d.ShortName order by DATEPART(HH,e.ValueTime)";
                // {0} and {1} bound the whole query day, from midnight to 23:59:59 inclusive.
                sql = String.Format(sql, queryDate, queryDate + " 23:59:59");
                DataTable dt = GetScadaTable(sql);
                // dt1 is the day after the query day; its hour-0 readings close the last hour's
                // flow interval.
                DateTime dt1 = Convert.ToDateTime(queryDate);
                dt1 = dt1.AddDays(1);
                // Fetches only the four sensors whose columns are computed as differences (259,
                // 260, 266 and 2). It takes each one's minimum during hour 0 of the following day
                // and labels it '24:00'.
                sql = @"select d.ID,c.Name,d.ShortName,MIN(e.Value) as Value,'24:00' as ValueTime from 
                            StationType a WITH (NOLOCK),Station b WITH (NOLOCK),SensorType c WITH (NOLOCK),
                            Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where d.ID in (259,260,266,2) 
                            and year(e.ValueTime)={0} and month(e.ValueTime)={1} and day(e.ValueTime)={2} and 
                            DATEPART(HH,e.ValueTime)=0 and a.ID=b.StationTypeID and b.ID=d.StationID and c.ID=
                            d.SensorTypeID and d.ID=e.SensorID group by DATEPART(HH,e.ValueTime),d.ID,c.Name,d.ShortName";
                // Passes dt1's year, month and day separately because this query matches the day
                // by its date parts rather than by a range.
                sql = String.Format(sql, dt1.Year, dt1.Month, dt1.Day);
                DataTable dt2 = GetScadaTable(sql);
                // A day with no grouped rows yields an empty list with no summary row, even if the
                // next-day query returned rows.
                if (dt == null || dt.Rows.Count <= 0)
                {
                    return lst1;
                }
                // Collects the distinct hour labels in the order the SQL sorted them, so timeLst
                // ascends by hour. An hour in which no listed sensor had a reading is simply
                // absent.
                List<String> timeLst = new List<String>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    String t = dt.Rows[i]["ValueTime"].ToString();
                    if(!timeLst.Contains(t)){
                        timeLst.Add(t);
                    }
                }
                // Each pass fills one report item from the rows for hour timeLst[j], looking them
                // up in dt by sensor ID and hour label.
                for (int j = 0; j < timeLst.Count; j++)
                {
                    ProcessParamReportItem3 p = new ProcessParamReportItem3();
                    p.time = timeLst.ElementAt(j);
                    // row is this hour's minimum for sensor 259 and row1 is the following one; the
                    // hour's flow is their difference.
                    DataRow[] row = dt.Select("ID=259 and ValueTime='"+timeLst.ElementAt(j)+"'");
                    DataRow[] row1;
                    // The following value comes from the next label in timeLst, not necessarily
                    // the next clock hour. If 10:00 has no rows at all, the 9:00 figure therefore
                    // covers 9:00 to 11:00.
                    if (j < timeLst.Count-1)
                    {
                        row1 = dt.Select("ID=259 and ValueTime='" + timeLst.ElementAt(j+1) + "'");
                    }
                    else
                    {
                        // For the last listed hour, the closing value is the next day's hour-0
                        // minimum from dt2.
                        row1 = dt2.Select("ID=259");
                    }
                    if (row.Length > 0 && row1.Length > 0)
                    {
                        // Example: minima of 125000 at 8:00 and 128500 at 9:00 give (128500 -
                        // 125000) / 1000 = 3.5 for the 8:00 row.
                        double v = QuickConvert.ToDouble(row1[0]["Value"], 0) - QuickConvert.ToDouble(row[0]["Value"], 0);
                        p.jyj_ll1 = Math.Round(v / 1000, 2).ToString();
                    }
                    else
                    {
                        // If either end is missing, including the case with no next-day row, the
                        // hour's flow is "0" rather than a partial value.
                        p.jyj_ll1 = "0";
                    }
                    row = dt.Select("ID=260 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (j < timeLst.Count - 1)
                    {
                        row1 = dt.Select("ID=260 and ValueTime='" + timeLst.ElementAt(j + 1) + "'");
                    }
                    else
                    {
                        row1 = dt2.Select("ID=260");
                    }
                    if (row.Length > 0 && row1.Length > 0)
                    {
                        double v = QuickConvert.ToDouble(row1[0]["Value"], 0) - QuickConvert.ToDouble(row[0]["Value"], 0);
                        p.jyj_ll2 = Math.Round(v / 1000, 2).ToString();
                    }
                    else
                    {
                        p.jyj_ll2 = "0";
                    }
                    // Sensors 261, 262, 263 and 265 are plain hourly averages from the first
                    // query, so only the current hour's row is needed.
                    row = dt.Select("ID=261 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.jyj_yw1 = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.jyj_yw1 = "0";
                    }
                    row = dt.Select("ID=262 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.jyj_yw2 = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.jyj_yw2 = "0";
                    }
                    row = dt.Select("ID=263 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.jyj_yw3 = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.jyj_yw3 = "0";
                    }
                    row = dt.Select("ID=265 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.jyj_yw4 = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.jyj_yw4 = "0";
                    }
                    // Sensor 266 follows the same difference scheme as 259 and 260, with dt2
                    // closing the last hour.
                    row = dt.Select("ID=266 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (j < timeLst.Count - 1)
                    {
                        row1 = dt.Select("ID=266 and ValueTime='" + timeLst.ElementAt(j + 1) + "'");
                    }
                    else
                    {
                        row1 = dt2.Select("ID=266");
                    }
                    if (row.Length > 0 && row1.Length > 0)
                    {
                        double v = QuickConvert.ToDouble(row1[0]["Value"], 0) - QuickConvert.ToDouble(row[0]["Value"], 0);
                        p.wsyrb_wsll = Math.Round(v / 1000, 2).ToString();
                    }
                    else
                    {
                        p.wsyrb_wsll = "0";
                    }
                    row = dt.Select("ID=267 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.wsyrb_wswd = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.wsyrb_wswd = "0";
                    }
                    row = dt.Select("ID=268 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.wsyrb_xtsy = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.wsyrb_xtsy = "0";
                    }
                    row = dt.Select("ID=269 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.wsyrb_xtsw = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.wsyrb_xtsw = "0";
                    }
                    row = dt.Select("ID=270 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.wsyrb_shrsy = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.wsyrb_shrsy = "0";
                    }
                    row = dt.Select("ID=271 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.wsyrb_shrsw = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.wsyrb_shrsw = "0";
                    }
                    //出厂水泵累计流量
                    row = dt.Select("ID=2 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    // Sensor 2 is also closed by dt2, since the second query includes it.
                    if (j < timeLst.Count - 1)
                    {
                        row1 = dt.Select("ID=2 and ValueTime='" + timeLst.ElementAt(j + 1) + "'");
                    }
                    else
                    {
                        row1 = dt2.Select("ID=2");
                    }
                    if (row.Length > 0 && row1.Length > 0)
                    {
                        double v = QuickConvert.ToDouble(row1[0]["Value"], 0) - QuickConvert.ToDouble(row[0]["Value"], 0);
                        p.cc_ll = Math.Round(v / 1000, 2).ToString();
                    }
                    else
                    {
                        p.cc_ll = "0";
                    }
                    // Sensors 12, 4, 8 and 32 are hourly averages, copied and rounded like the
                    // other non-flow columns.
                    row = dt.Select("ID=12 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.cc_ph = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.cc_ph = "0";
                    }
                    row = dt.Select("ID=4 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.cc_cod = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.cc_cod = "0";
                    }
                    row = dt.Select("ID=8 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.cc_nh = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.cc_nh = "0";
                    }
                    row = dt.Select("ID=32 and ValueTime='" + timeLst.ElementAt(j) + "'");
                    if (row.Length > 0)
                    {
                        p.cc_t = Math.Round(QuickConvert.ToDouble(row[0]["Value"], 0), 2).ToString();
                    }
                    else
                    {
                        p.cc_t = "0";
                    }
                    // Items are added in timeLst order, so the list stays ascending by hour before
                    // the summary item goes on the end.
                    lst1.Add(p);
                }
                // The closing row sums the flow columns (jyj_ll1, jyj_ll2, wsyrb_wsll, cc_ll) and
                // averages every other column over the hours that have a reading for that sensor.
                // Hours with no reading were stored as "0", and they are left out of the divisor.
                // For example, three hours showing 7.2, 7.0 and a missing value average to 7.1.
                if (lst1.Count > 0)
                {
                    ProcessParamReportItem3 last = new ProcessParamReportItem3();
                    last.time = "平均/累计";
                    double sumJyj_ll1 = 0;
                    double sumJyj_ll2 = 0;
                    double sumJyj_yw1 = 0;
                    double sumJyj_yw2 = 0;
                    double sumJyj_yw3 = 0;
                    double sumJyj_yw4 = 0;
                    double sumWsyrb_wsll = 0;
                    double sumWsyrb_wswd = 0;
                    double sumWsyrb_xtsy = 0;
                    double sumWsyrb_xtsw = 0;
                    double sumWsyrb_shrsy = 0;
                    double sumWsyrb_shrsw = 0;
                    double sumCc_ll = 0;
                    double sumCc_ph = 0;
                    double sumCc_cod = 0;
                    double sumCc_nh = 0;
                    double sumCc_t = 0;
                    // Parses the already-rounded strings again, so totals and averages are built
                    // from two-decimal hourly values, and hours stored as "0" add nothing.
                    for (int i = 0; i < lst1.Count; i++)
                    {
                        sumJyj_ll1 += QuickConvert.ToDouble(lst1.ElementAt(i).jyj_ll1, 0);
                        sumJyj_ll2 += QuickConvert.ToDouble(lst1.ElementAt(i).jyj_ll2, 0);
                        sumJyj_yw1 += QuickConvert.ToDouble(lst1.ElementAt(i).jyj_yw1, 0);
                        sumJyj_yw2 += QuickConvert.ToDouble(lst1.ElementAt(i).jyj_yw2, 0);
                        sumJyj_yw3 += QuickConvert.ToDouble(lst1.ElementAt(i).jyj_yw3, 0);
                        sumJyj_yw4 += QuickConvert.ToDouble(lst1.ElementAt(i).jyj_yw4, 0);
                        sumWsyrb_wsll += QuickConvert.ToDouble(lst1.ElementAt(i).wsyrb_wsll, 0);
                        sumWsyrb_wswd += QuickConvert.ToDouble(lst1.ElementAt(i).wsyrb_wswd, 0);
                        sumWsyrb_xtsy += QuickConvert.ToDouble(lst1.ElementAt(i).wsyrb_xtsy, 0);
                        sumWsyrb_xtsw += QuickConvert.ToDouble(lst1.ElementAt(i).wsyrb_xtsw, 0);
                        sumWsyrb_shrsy += QuickConvert.ToDouble(lst1.ElementAt(i).wsyrb_shrsy, 0);
                        sumWsyrb_shrsw += QuickConvert.ToDouble(lst1.ElementAt(i).wsyrb_shrsw, 0);
                        sumCc_ll += QuickConvert.ToDouble(lst1.ElementAt(i).cc_ll, 0);
                        sumCc_ph += QuickConvert.ToDouble(lst1.ElementAt(i).cc_ph, 0);
                        sumCc_cod += QuickConvert.ToDouble(lst1.ElementAt(i).cc_cod, 0);
                        sumCc_nh += QuickConvert.ToDouble(lst1.ElementAt(i).cc_nh, 0);
                        sumCc_t += QuickConvert.ToDouble(lst1.ElementAt(i).cc_t, 0);
                    }
                    // Flow totals are plain sums of the hourly differences. When every hour is
                    // present, the sum reduces to the next-day hour-0 minimum minus the first
                    // hour's minimum, divided by 1000, apart from per-hour rounding.
                    last.jyj_ll1 = Math.Round(sumJyj_ll1, 2).ToString();
                    last.jyj_ll2 = Math.Round(sumJyj_ll2, 2).ToString();
                    // These are averages of hourly averages, so each hour carries the same weight
                    // however many raw readings it held.
                    last.jyj_yw1 = Math.Round(AvgOverSensorHours(dt, 261, sumJyj_yw1), 2).ToString();
                    last.jyj_yw2 = Math.Round(AvgOverSensorHours(dt, 262, sumJyj_yw2), 2).ToString();
                    last.jyj_yw3 = Math.Round(AvgOverSensorHours(dt, 263, sumJyj_yw3), 2).ToString();
                    last.jyj_yw4 = Math.Round(AvgOverSensorHours(dt, 265, sumJyj_yw4), 2).ToString();
                    last.wsyrb_wsll = Math.Round(sumWsyrb_wsll, 2).ToString();
                    last.wsyrb_wswd = Math.Round(AvgOverSensorHours(dt, 267, sumWsyrb_wswd), 2).ToString();
                    last.wsyrb_xtsy = Math.Round(AvgOverSensorHours(dt, 268, sumWsyrb_xtsy), 2).ToString();
                    last.wsyrb_xtsw = Math.Round(AvgOverSensorHours(dt, 269, sumWsyrb_xtsw), 2).ToString();
                    last.wsyrb_shrsy = Math.Round(AvgOverSensorHours(dt, 270, sumWsyrb_shrsy), 2).ToString();
                    last.wsyrb_shrsw = Math.Round(AvgOverSensorHours(dt, 271, sumWsyrb_shrsw), 2).ToString();
                    last.cc_ll = Math.Round(sumCc_ll, 2).ToString();
                    last.cc_ph = Math.Round(AvgOverSensorHours(dt, 12, sumCc_ph), 2).ToString();
                    last.cc_cod = Math.Round(AvgOverSensorHours(dt, 4, sumCc_cod), 2).ToString();
                    last.cc_nh = Math.Round(AvgOverSensorHours(dt, 8, sumCc_nh), 2).ToString();
                    last.cc_t = Math.Round(AvgOverSensorHours(dt, 32, sumCc_t), 2).ToString();
                    lst1.Add(last);
                }
            }
            catch (Exception ex)
            {
                // Rewrapping keeps only the message, so callers lose the original exception type
                // and stack trace.
                throw new Exception(ex.Message);
            }
            return lst1;
        }

        /// <summary>
        /// Divides a column total by the number of hours in which sensorId has a grouped row in dt.
        /// With no such hours it returns 0 rather than dividing by zero.
        /// </summary>
        private static double AvgOverSensorHours(DataTable dt, int sensorId, double sum)
        {
            // The first query groups by sensor and hour, so each matching row is one hour with
            // data. For example, 20 rows and a total of 140 give 7.
            int n = dt.Select("ID=" + sensorId).Length;
            return n > 0 ? sum / n : 0;
        }
    }
}
