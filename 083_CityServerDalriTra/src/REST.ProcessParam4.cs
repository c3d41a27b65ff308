/*
 * Builds two plant process-parameter reports for fourteen fixed sensor IDs, 272 through 285, from
 * historical readings. The daily query averages readings per hour of one date, and the monthly
 * query averages them per day of one month. Each query returns a long table with one row per
 * sensor per period. The code pivots that table into one ProcessParamReportItem4 per period, with
 * one string field per sensor, and appends a summary row labelled "平均/累计". Blank input or an empty
 * result gives an empty list. Any exception is rethrown as a plain Exception that carries only the
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using CityServer.Lawer;
using Newtonsoft.Json;
using CityServer.DalriTra.DTO;
using CityServer.DalriTra.supportClasses;
using System.ServiceModel;
using CityServer.DalriTra.util;
using CityServer.DalriTra.httpWebRequest;
using System.Data;
using System.Web;
using System.Security.Cryptography;


namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 水厂运行日报--按日查询
        /// </summary>
        /// <param name="queryDate"></param>
        /// <returns></returns>
        public List<ProcessParamReportItem4> ProcessParamDailyReport4Query(string queryDate)
        {
            // The list is never returned as null. When the input is blank or unparseable, or the
            // query finds no rows, the caller gets an empty list.
            List<ProcessParamReportItem4> resultList = new List<ProcessParamReportItem4>();

            try
            {
                // Blank input ends the query here, without touching the database.
                if (string.IsNullOrWhiteSpace(queryDate))
                {
                    return resultList;
                }
                DateTime parsedDate;
                // TryParse uses the current culture. Input that fails to parse returns an empty
                // list rather than raising an error, which differs from the monthly query below.
                if (!DateTime.TryParse(queryDate, out parsedDate))
                {
                    return resultList;
                }
                // The parsed value is written back as yyyy-MM-dd, so any time part of the input is
                // dropped. Only this fixed-shape text reaches the SQL.
                string safeDate = parsedDate.ToString("yyyy-MM-dd");
                // The order of these IDs does not decide the column order. Each ID is mapped to
                // its field by the individual Select calls below.
                string sensorIDStr = @"272,273,274,275,276,277,278,279,280,281,282,283,284,285";
                sensorIDStr = QuickConvert.ToCommaString(sensorIDStr, "");
                // The WHERE clause inner-joins station type, station, sensor type, sensor and
                // history, so a sensor without matching station or type rows yields nothing.
                // Grouping by hour and sensor gives one averaged row per sensor per hour that has
                // readings. ValueTime is the hour cast to text plus ":00", without zero padding,
                // so hour 9 becomes "9:00". Ordering by the numeric hour keeps rows chronological.
                string sqlPattern = @"select d.ID,c.Name,d.ShortName,avg(e.Value) as Value,CAST(DATEPART(HH,e.ValueTime) as 
                            varchar(10))+':00' as ValueTime from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in ({0}) 
                            and e.ValueTime>='{1}' and e.ValueTime<='{2}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            DATEPART(HH,e.ValueTime),d.ID,c.Name,d.ShortName order by DATEPART(HH,e.ValueTime)";
                // Both bounds are inclusive, running from midnight of the date to 23:59:59 on the
                // same date.
                string sql = string.Format(sqlPattern, sensorIDStr, safeDate, safeDate + " 23:59:59");
                DataTable dt = GetScadaTable(@sql);
                if (dt == null || dt.Rows.Count <= 0)
                {
                    return resultList;
                }

                // The distinct ValueTime strings are collected in first-seen order. Because the
                // SQL orders by hour, this list is chronological. Hours in which no sensor
                // reported get no entry, so the report can skip from "3:00" to "5:00".
                List<string> allValueTimes = new List<string>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string valueTime = dt.Rows[i]["ValueTime"].ToString();
                    if (!allValueTimes.Contains(valueTime))
                    {
                        allValueTimes.Add(valueTime);
                    }
                }

                for (int i = 0; i < allValueTimes.Count; i++)
                {
                    // One item is built per distinct period. Each sensor field is looked up by ID
                    // and by that period's ValueTime text.
                    ProcessParamReportItem4 item = new ProcessParamReportItem4();
                    item.time = allValueTimes.ElementAt(i);
                    // The filter expression matches the exact ValueTime text gathered above, so
                    // the two must stay in the same format.
                    DataRow[] rows = dt.Select("ID=272" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    // Only the first matching row is used, since the grouping yields at most one
                    // row per sensor and hour. Math.Round uses banker's rounding to two places, so
                    // an average of 0.125 becomes "0.12". ToString adds no padding, so 2.5 shows
                    // as "2.5". A sensor with no row for that hour shows "0", which looks the same
                    // as a real zero reading.
                    item.swc_ado = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=273" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_aorp = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=274" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_bdo = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=275" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_borp = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=276" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_cdo = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=277" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_corp = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=278" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_ddo = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=279" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_dorp = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=280" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_awnll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=281" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_ajyll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=282" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_bwnll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=283" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_bjyll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=284" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_cwnll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=285" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_cjyll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";
                    // Items are added in period order, and the summary row is appended after all
                    // of them.
                    resultList.Add(item);
                }
                // The final row holds a plain mean for every column, despite its label. The
                // divisor is the number of time rows with a reading for that sensor, leaving out
                // the "0" filled in for a missing one. For example, 2.00, missing and 4.00 give
                // (2 + 4) / 2 = 3.00.
                if (resultList.Count > 0)
                {
                    // The summary row is built only when at least one period row exists.
                    ProcessParamReportItem4 item = new ProcessParamReportItem4();
                    item.time = "平均/累计";
                    double op1 = 0;
                    double op2 = 0;
                    double op3 = 0;
                    double op4 = 0;
                    double op5 = 0;
                    double op6 = 0;
                    double op7 = 0;
                    double op8 = 0;
                    double op9 = 0;
                    double op10 = 0;
                    double op11 = 0;
                    double op12 = 0;
                    double op13 = 0;
                    double op14 = 0;
                    for (int i = 0; i < resultList.Count; i++)
                    {
                        // The sums read back the rounded strings stored above. The summary
                        // therefore averages the two-decimal values, not the raw averages. A "0"
                        // filled in for a missing reading adds nothing to the sum.
                        op1 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_ado, 0);
                        op2 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_aorp, 0);
                        op3 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_bdo, 0);
                        op4 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_borp, 0);
                        op5 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_cdo, 0);
                        op6 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_corp, 0);
                        op7 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_ddo, 0);
                        op8 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_dorp, 0);
                        op9 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_awnll, 0);
                        op10 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_ajyll, 0);
                        op11 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_bwnll, 0);
                        op12 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_bjyll, 0);
                        op13 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_cwnll, 0);
                        op14 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_cjyll, 0);
                    }
                    // The table dt is passed along with the sum so the divisor can be taken from
                    // the rows actually returned for each sensor. The result is rounded to two
                    // places, like the period rows.
                    item.swc_ado = Math.Round(AvgOverSensorHours(dt, 272, op1), 2).ToString();
                    item.swc_aorp = Math.Round(AvgOverSensorHours(dt, 273, op2), 2).ToString();
                    item.swc_bdo = Math.Round(AvgOverSensorHours(dt, 274, op3), 2).ToString();
                    item.swc_borp = Math.Round(AvgOverSensorHours(dt, 275, op4), 2).ToString();
                    item.swc_cdo = Math.Round(AvgOverSensorHours(dt, 276, op5), 2).ToString();
                    item.swc_corp = Math.Round(AvgOverSensorHours(dt, 277, op6), 2).ToString();
                    item.swc_ddo = Math.Round(AvgOverSensorHours(dt, 278, op7), 2).ToString();
                    item.swc_dorp = Math.Round(AvgOverSensorHours(dt, 279, op8), 2).ToString();
                    item.nsts_awnll = Math.Round(AvgOverSensorHours(dt, 280, op9), 2).ToString();
                    item.nsts_ajyll = Math.Round(AvgOverSensorHours(dt, 281, op10), 2).ToString();
                    item.nsts_bwnll = Math.Round(AvgOverSensorHours(dt, 282, op11), 2).ToString();
                    item.nsts_bjyll = Math.Round(AvgOverSensorHours(dt, 283, op12), 2).ToString();
                    item.nsts_cwnll = Math.Round(AvgOverSensorHours(dt, 284, op13), 2).ToString();
                    item.nsts_cjyll = Math.Round(AvgOverSensorHours(dt, 285, op14), 2).ToString();
                    resultList.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception holding only the original message. The
                // original exception type, inner exception and stack trace are not attached.
                throw new Exception(ex.Message);
            }
            // On success the list holds the period rows in order, followed by the summary row.
            return resultList;
        }
        /// <summary>
        /// 水厂运行日报--按月查询
        /// </summary>
        /// <param name="queryMonth"></param>
        /// <returns></returns>
        public List<ProcessParamReportItem4> ProcessParamMonthReport4Query(string queryMonth)
        {
            // As in the daily query, an empty list rather than null is returned when there is
            // nothing to report.
            List<ProcessParamReportItem4> resultList = new List<ProcessParamReportItem4>();

            try
            {
                // Blank input returns early. Any other text goes on to the date conversion below,
                // which can throw.
                if (string.IsNullOrWhiteSpace(queryMonth))
                {
                    return resultList;
                }
                string sensorIDStr = @"272,273,274,275,276,277,278,279,280,281,282,283,284,285";
                sensorIDStr = QuickConvert.ToCommaString(sensorIDStr, "");
                // day() returns the day of the month as a number, so ValueTime holds values 1 to
                // 31 rather than hour text. Grouping by day and sensor gives one averaged row per
                // sensor per day that has readings.
                string sqlPattern = @"select d.ID,c.Name,d.ShortName,avg(e.Value) as Value,day(e.ValueTime) as 
                            ValueTime from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in ({0}) 
                            and e.ValueTime>='{1}' and e.ValueTime<'{2}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            day(e.ValueTime),d.ID,c.Name,d.ShortName order by day(e.ValueTime)";

                // The month text is expected as year and month, and "-1" is appended to name the
                // first day. Input that does not convert throws here and is rethrown at the catch
                // below. The daily query, by contrast, returns an empty list for such input.
                DateTime monthStart = Convert.ToDateTime(queryMonth + "-1");
                // The window is half-open, running from the first of the month up to but not
                // including the first of the next month. AddMonths rolls a December month over to
                // January of the following year.
                string sql = string.Format(sqlPattern, sensorIDStr, monthStart.ToString("yyyy-MM-dd"), monthStart.AddMonths(1).ToString("yyyy-MM-dd"));
                DataTable dt = GetScadaTable(@sql);
                if (dt == null || dt.Rows.Count <= 0)
                {
                    return resultList;
                }

                // The day numbers are gathered as text, such as "1" or "15", in ascending day
                // order. Days with no readings from any sensor are absent, so the rows can jump,
                // for example from day 3 to day 5.
                List<string> allValueTimes = new List<string>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string valueTime = dt.Rows[i]["ValueTime"].ToString();
                    if (!allValueTimes.Contains(valueTime))
                    {
                        allValueTimes.Add(valueTime);
                    }
                }

                // This pivot is the same as in the daily query, with day numbers in place of hour
                // labels.
                for (int i = 0; i < allValueTimes.Count; i++)
                {
                    ProcessParamReportItem4 item = new ProcessParamReportItem4();
                    item.time = allValueTimes.ElementAt(i);
                    // The filter compares ValueTime against the day text taken from the same
                    // table, so each day matches the rows it was gathered from.
                    DataRow[] rows = dt.Select("ID=272" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    // Rounding and the "0" filled in for a missing reading work as in the daily
                    // report.
                    item.swc_ado = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=273" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_aorp = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=274" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_bdo = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=275" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_borp = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=276" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_cdo = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=277" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_corp = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=278" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_ddo = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=279" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.swc_dorp = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=280" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_awnll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=281" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_ajyll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=282" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_bwnll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=283" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_bjyll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=284" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_cwnll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=285" + " and ValueTime='" + allValueTimes.ElementAt(i) + "'");
                    item.nsts_cjyll = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";
                    resultList.Add(item);
                }
                // This row is computed the same way as in the daily report. The divisor is the
                // number of day rows with a reading for that sensor.
                if (resultList.Count > 0)
                {
                    // The summary row uses the same label as in the daily report.
                    ProcessParamReportItem4 item = new ProcessParamReportItem4();
                    item.time = "平均/累计";
                    double op1 = 0;
                    double op2 = 0;
                    double op3 = 0;
                    double op4 = 0;
                    double op5 = 0;
                    double op6 = 0;
                    double op7 = 0;
                    double op8 = 0;
                    double op9 = 0;
                    double op10 = 0;
                    double op11 = 0;
                    double op12 = 0;
                    double op13 = 0;
                    double op14 = 0;
                    for (int i = 0; i < resultList.Count; i++)
                    {
                        // Like the daily totals, these sums add up the rounded two-decimal
                        // strings, one per day row.
                        op1 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_ado, 0);
                        op2 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_aorp, 0);
                        op3 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_bdo, 0);
                        op4 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_borp, 0);
                        op5 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_cdo, 0);
                        op6 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_corp, 0);
                        op7 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_ddo, 0);
                        op8 += QuickConvert.ToDouble(resultList.ElementAt(i).swc_dorp, 0);
                        op9 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_awnll, 0);
                        op10 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_ajyll, 0);
                        op11 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_bwnll, 0);
                        op12 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_bjyll, 0);
                        op13 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_cwnll, 0);
                        op14 += QuickConvert.ToDouble(resultList.ElementAt(i).nsts_cjyll, 0);
                    }
                    // Each column's result is rounded to two places and stored as text, matching
                    // the period rows.
                    item.swc_ado = Math.Round(AvgOverSensorHours(dt, 272, op1), 2).ToString();
                    item.swc_aorp = Math.Round(AvgOverSensorHours(dt, 273, op2), 2).ToString();
                    item.swc_bdo = Math.Round(AvgOverSensorHours(dt, 274, op3), 2).ToString();
                    item.swc_borp = Math.Round(AvgOverSensorHours(dt, 275, op4), 2).ToString();
                    item.swc_cdo = Math.Round(AvgOverSensorHours(dt, 276, op5), 2).ToString();
                    item.swc_corp = Math.Round(AvgOverSensorHours(dt, 277, op6), 2).ToString();
                    item.swc_ddo = Math.Round(AvgOverSensorHours(dt, 278, op7), 2).ToString();
                    item.swc_dorp = Math.Round(AvgOverSensorHours(dt, 279, op8), 2).ToString();
                    item.nsts_awnll = Math.Round(AvgOverSensorHours(dt, 280, op9), 2).ToString();
                    item.nsts_ajyll = Math.Round(AvgOverSensorHours(dt, 281, op10), 2).ToString();
                    item.nsts_bwnll = Math.Round(AvgOverSensorHours(dt, 282, op11), 2).ToString();
                    item.nsts_bjyll = Math.Round(AvgOverSensorHours(dt, 283, op12), 2).ToString();
                    item.nsts_cwnll = Math.Round(AvgOverSensorHours(dt, 284, op13), 2).ToString();
                    item.nsts_cjyll = Math.Round(AvgOverSensorHours(dt, 285, op14), 2).ToString();
                    resultList.Add(item);
                }
            }
            catch (Exception ex)
            {
                // A conversion failure at the month parse, a query error or a filter error all
                // reach the caller as a plain Exception that carries only the message.
                throw new Exception(ex.Message);
            }
            // The list holds the day rows in ascending order, followed by the summary row, or is
            // empty.
            return resultList;
        }
    }
}
