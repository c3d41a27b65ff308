/*
 * Builds a monthly report of daily values for nineteen fixed sensor IDs, plus one summary row at
 * the end. One SQL query reduces the raw history to one value per sensor per day of the month. The
 * resulting table is pivoted into one ProcessParamReportItem2 per day, with each sensor ID mapped
 * to its own string field. A closing row then sums the two flow columns and passes each other
 * column's daily sum to AvgOverSensorHours along with the table. Blank input or an empty query
 * result yields an empty list with no summary row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Security.Cryptography;
using CityServer.Lawer;
using CityServer.DataTypes;
using CityServer.DalriTra.util;
using Newtonsoft.Json;
using CityServer.DalriTra.supportClasses;
using System.Data;
using Newtonsoft.Json.Linq;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        /// <summary>
        ///  工艺参数月报表查询
        /// </summary>
        public List<ProcessParamReportItem2> ProcessParamMonthReport2Query(string queryMonth)
        {
            // Returned unchanged, and so empty, when the month is blank or the query finds no
            // rows.
            List<ProcessParamReportItem2> items = new List<ProcessParamReportItem2>();

            if (string.IsNullOrWhiteSpace(queryMonth))
            {
                return items;
            }

            try
            {
                // These IDs are matched one by one in the pivot below and again in the summary
                // row, so adding or removing a sensor means editing all three places.
                String ids = "239,240,241,242,243,244,245,246,247,248,249,251,252,253,254,255,256,257,258";

                ids = QuickConvert.ToCommaString(ids, "");

                // Each output row is one sensor on one day. For the sensor type named in the CASE,
                // the value is the day's increase (MAX minus MIN). For every other type it is the
                // day's average. ValueTime becomes the day number within the month, not a
                // timestamp. The {0} and {1} placeholders are filled by String.Format below.
                string sqlWhere = @"select d.ID,c.Name,d.ShortName,case when c.Name='累计流量' then 
                            MAX(e.Value)-MIN(e.Value) else avg(e.Value) end as Value,day(e.ValueTime) as ValueTime 
                            from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in (" + ids + @") 
                            and e.ValueTime>='{0}' and e.ValueTime<'{1}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            day(e.ValueTime),d.ID,c.Name,d.ShortName order by day(e.ValueTime)";

                // queryMonth is expected as a year-month string such as yyyy-MM, and appending
                // "-1" gives the first day of that month. Any other shape makes Convert.ToDateTime
                // throw, and that exception reaches the catch below.
                DateTime monthStart = Convert.ToDateTime(queryMonth + "-1");
                // The range is half-open, from the first of the month up to but not including the
                // first of the next month. AddMonths carries December into the next year.
                sqlWhere = String.Format(sqlWhere, monthStart.ToString("yyyy-MM-dd"), monthStart.AddMonths(1).ToString("yyyy-MM-dd"));

                DataTable dt = GetScadaTable(sqlWhere);

                if (dt == null || dt.Rows.Count <= 0)
                {
                    return items;
                }

                // Collects the distinct day numbers in the order they are first seen. Because the
                // query orders by day, the list ends up ascending. Only days where at least one
                // sensor has data get a row.
                List<String> times = new List<string>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    String time = dt.Rows[i]["ValueTime"].ToString();
                    if (!times.Contains(time))
                    {
                        times.Add(time);
                    }
                }

                for (int j = 0; j < times.Count; j++)
                {
                    // item.time holds the bare day number as text, for example "5".
                    ProcessParamReportItem2 item = new ProcessParamReportItem2();
                    item.time = times.ElementAt(j);

                    // The day text is quoted in the filter, and DataTable's expression engine
                    // converts it to the column's type before comparing. The GROUP BY leaves at
                    // most one row per ID and day, so rows[0] is the only match.
                    DataRow[] rows = dt.Select("ID=239 and ValueTime='" + times.ElementAt(j) + "'");
                    // The two yhg_ll flows are divided by 1000 before rounding; all other columns
                    // keep their raw scale. For example, 12345.678 becomes 12.35. A sensor with no
                    // row that day gets "0".
                    item.yhg_ll1 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0) / 1000, 2).ToString() : "0";

                    rows = dt.Select("ID=240 and ValueTime='" + times.ElementAt(j) + "'");
                    item.yhg_ll2 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0) / 1000, 2).ToString() : "0";

                    rows = dt.Select("ID=241 and ValueTime='" + times.ElementAt(j) + "'");
                    item.yhg_ss1 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=242 and ValueTime='" + times.ElementAt(j) + "'");
                    item.yhg_ss2 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=243 and ValueTime='" + times.ElementAt(j) + "'");
                    item.yhg_ss3 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";
                    
                    rows = dt.Select("ID=244 and ValueTime='" + times.ElementAt(j) + "'");
                    item.yhg_ss4 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=245 and ValueTime='" + times.ElementAt(j) + "'");
                    item.yhg_yw = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=246 and ValueTime='" + times.ElementAt(j) + "'");
                    item.yhg_ph = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=247 and ValueTime='" + times.ElementAt(j) + "'");
                    item.yhg_t = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=248 and ValueTime='" + times.ElementAt(j) + "'");
                    item.ecc_yw = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=249 and ValueTime='" + times.ElementAt(j) + "'");
                    // Column names do not follow ID order: 249 feeds ecc_ll1 and 251 feeds
                    // ecc_ll2.
                    item.ecc_ll1 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=251 and ValueTime='" + times.ElementAt(j) + "'");
                    item.ecc_ll2 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=252 and ValueTime='" + times.ElementAt(j) + "'");
                    item.jmy_jm1 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=253 and ValueTime='" + times.ElementAt(j) + "'");
                    item.jmy_jm2 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=254 and ValueTime='" + times.ElementAt(j) + "'");
                    item.jmy_jm3 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=255 and ValueTime='" + times.ElementAt(j) + "'");
                    item.jmy_jm4 = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=256 and ValueTime='" + times.ElementAt(j) + "'");
                    item.ysbf_yw = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=257 and ValueTime='" + times.ElementAt(j) + "'");
                    item.xfbf_yw = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    rows = dt.Select("ID=258 and ValueTime='" + times.ElementAt(j) + "'");
                    item.qpbf_yw = rows.Length > 0 ? Math.Round(QuickConvert.ToDouble(rows[0]["Value"], 0), 2).ToString() : "0";

                    items.Add(item);
                }

                if (items.Count > 0)
                {
                    // The last row holds totals for the two yhg_ll flows and averages for every
                    // other column; it is added only when at least one day row exists.
                    ProcessParamReportItem2 item = new ProcessParamReportItem2();
                    item.time = "平均/累计";

                    // One accumulator per column, each summed from the day rows' already rounded
                    // strings.
                    double item_yhg_ll1 = 0, item_yhg_ll2 = 0, item_yhg_ss1 = 0, item_yhg_ss2 = 0, item_yhg_ss3 = 0, item_yhg_ss4 = 0;
                    double item_yhg_yw = 0, item_yhg_ph = 0, item_yhg_t = 0, item_ecc_yw = 0, item_ecc_ll1 = 0, item_ecc_ll2 = 0;
                    double item_jmy_jm1 = 0, item_jmy_jm2 = 0, item_jmy_jm3 = 0, item_jmy_jm4 = 0, item_ysbf_yw = 0, item_xfbf_yw = 0; ;
                    double item_qpbf_yw = 0;

                    // items holds only day rows at this point, because the summary row is added
                    // after this loop. A day where a sensor was missing contributes the "0" text,
                    // so it adds nothing to the sum.
                    for (int m = 0; m < items.Count; m++)
                    {
                        item_yhg_ll1 += QuickConvert.ToDouble(items.ElementAt(m).yhg_ll1, 0);
                        item_yhg_ll2 += QuickConvert.ToDouble(items.ElementAt(m).yhg_ll2, 0);
                        item_yhg_ss1 += QuickConvert.ToDouble(items.ElementAt(m).yhg_ss1, 0);
                        item_yhg_ss2 += QuickConvert.ToDouble(items.ElementAt(m).yhg_ss2, 0);
                        item_yhg_ss3 += QuickConvert.ToDouble(items.ElementAt(m).yhg_ss3, 0);
                        item_yhg_ss4 += QuickConvert.ToDouble(items.ElementAt(m).yhg_ss4, 0);
                        item_yhg_yw += QuickConvert.ToDouble(items.ElementAt(m).yhg_yw, 0);
                        item_yhg_ph += QuickConvert.ToDouble(items.ElementAt(m).yhg_ph, 0);
                        item_yhg_t += QuickConvert.ToDouble(items.ElementAt(m).yhg_t, 0);
                        item_ecc_yw += QuickConvert.ToDouble(items.ElementAt(m).ecc_yw, 0);
                        item_ecc_ll1 += QuickConvert.ToDouble(items.ElementAt(m).ecc_ll1, 0);
                        item_ecc_ll2 += QuickConvert.ToDouble(items.ElementAt(m).ecc_ll2, 0);
                        item_jmy_jm1 += QuickConvert.ToDouble(items.ElementAt(m).jmy_jm1, 0);
                        item_jmy_jm2 += QuickConvert.ToDouble(items.ElementAt(m).jmy_jm2, 0);
                        item_jmy_jm3 += QuickConvert.ToDouble(items.ElementAt(m).jmy_jm3, 0);
                        item_jmy_jm4 += QuickConvert.ToDouble(items.ElementAt(m).jmy_jm4, 0);
                        item_ysbf_yw += QuickConvert.ToDouble(items.ElementAt(m).ysbf_yw, 0);
                        item_xfbf_yw += QuickConvert.ToDouble(items.ElementAt(m).xfbf_yw, 0);
                        item_qpbf_yw += QuickConvert.ToDouble(items.ElementAt(m).qpbf_yw, 0);
                    }

                    // Flow totals are the sum of the per-day figures already scaled by 1000 and
                    // rounded. For example, days of 1.25 and 2.5 give 3.75.
                    item.yhg_ll1 = Math.Round(item_yhg_ll1, 2).ToString();
                    item.yhg_ll2 = Math.Round(item_yhg_ll2, 2).ToString();
                    // The divisor is the number of days that have data for that sensor, not the
                    // number of days in the month, for example days of 7.0, missing and 8.0
                    // average to 7.5.
                    item.yhg_ss1 = Math.Round(AvgOverSensorHours(dt, 241, item_yhg_ss1), 2).ToString();
                    // Each call receives the whole query table, the sensor ID for that column, and
                    // the column's summed daily values. Its result is rounded to two places, the
                    // same as the day rows.
                    item.yhg_ss2 = Math.Round(AvgOverSensorHours(dt, 242, item_yhg_ss2), 2).ToString();
                    item.yhg_ss3 = Math.Round(AvgOverSensorHours(dt, 243, item_yhg_ss3), 2).ToString();
                    item.yhg_ss4 = Math.Round(AvgOverSensorHours(dt, 244, item_yhg_ss4), 2).ToString();
                    item.yhg_yw = Math.Round(AvgOverSensorHours(dt, 245, item_yhg_yw), 2).ToString();
                    item.yhg_ph = Math.Round(AvgOverSensorHours(dt, 246, item_yhg_ph), 2).ToString();
                    item.yhg_t = Math.Round(AvgOverSensorHours(dt, 247, item_yhg_t), 2).ToString();
                    item.ecc_yw = Math.Round(AvgOverSensorHours(dt, 248, item_ecc_yw), 2).ToString();
                    item.ecc_ll1 = Math.Round(AvgOverSensorHours(dt, 249, item_ecc_ll1), 2).ToString();
                    item.ecc_ll2 = Math.Round(AvgOverSensorHours(dt, 251, item_ecc_ll2), 2).ToString();
                    item.jmy_jm1 = Math.Round(AvgOverSensorHours(dt, 252, item_jmy_jm1), 2).ToString();
                    item.jmy_jm2 = Math.Round(AvgOverSensorHours(dt, 253, item_jmy_jm2), 2).ToString();
                    item.jmy_jm3 = Math.Round(AvgOverSensorHours(dt, 254, item_jmy_jm3), 2).ToString();
                    item.jmy_jm4 = Math.Round(AvgOverSensorHours(dt, 255, item_jmy_jm4), 2).ToString();
                    item.ysbf_yw = Math.Round(AvgOverSensorHours(dt, 256, item_ysbf_yw), 2).ToString();
                    item.xfbf_yw = Math.Round(AvgOverSensorHours(dt, 257, item_xfbf_yw), 2).ToString();
                    item.qpbf_yw = Math.Round(AvgOverSensorHours(dt, 258, item_qpbf_yw), 2).ToString();

                    // Appended last, so callers can treat the final element as the summary
                    // whenever the list is non-empty.
                    items.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Only the message is carried over into a new plain Exception. The original
                // exception type and inner details are not passed to the caller.
                throw new Exception(ex.Message);
            }
            // Holds the day rows in ascending day order followed by the summary row, or is empty
            // if no data was found.
            return items;
        }
    }
}
