/*
 * Builds a monthly process-parameter report from SCADA history, with one row per day for a fixed
 * set of sensor IDs and a final summary row. One query aggregates each sensor's history by day of
 * the month. For sensors whose type is named cumulative flow ('累计流量') it takes the day's max minus
 * min, and for all other sensors it takes the daily mean. The table is then pivoted in memory into
 * report items, using one Select lookup per sensor per day, and each field is stored as a rounded
 * string. The summary row is computed from those strings, so its totals and averages use daily
 * values that were already rounded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.IO.Pipes;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Web;
using System.Data;
using System.Net.Mail;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CityServer.Web.Service.Common;
using CityServer.Lawer;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        //增加进水事业第三个报表的内容
        public List<CityServer.DalriTra.supportClasses.ProcessParamReportItem3> ProcessParamMonthReport3Query(string queryMonth)
        {
            // Callers get this list even when there is nothing to report, so a blank month or an
            // empty result gives an empty list rather than null.
            List<supportClasses.ProcessParamReportItem3> returnList = new List<supportClasses.ProcessParamReportItem3>();
            try
            {
                // A null, empty or whitespace-only month returns at once, before any query is
                // built or run.
                if (queryMonth == null || queryMonth.Trim() == "")
                {
                    return returnList;
                }
                // Each ID here has a matching lookup in the per-day loop below. A sensor added
                // here but not mapped to a field there is queried but never shown.
                string sensors = "259,260,261,262,263,265,266,267,268,269,270,271,2,12,4,8,32";
                sensors = util.QuickConvert.ToCommaString(sensors, "");
                // The grouping uses day(ValueTime) alone, so the query can return at most 31
                // groups per sensor. This only works because the WHERE clause limits the rows to
                // one calendar month. For a cumulative-flow counter, a day whose readings run from
                // 1000 to 1250 yields 250, the day's consumption.
                string sql = "select d.ID,c.Name,d.ShortName,case when c.Name='累计流量' then \r\n" +
                            "MAX(e.Value)-MIN(e.Value) else avg(e.Value) end as Value,day(e.ValueTime) as \r\n" +
                            "ValueTime from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),\r\n" +
                            "SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where \r\n" +
                            "d.ID in (" + sensors + ") \r\n" +
                            "and e.ValueTime>='{0}' and e.ValueTime<'{1}' and a.ID=b.StationTypeID \r\n" +
                            "and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by \r\n" +
                            "day(e.ValueTime),d.ID,c.Name,d.ShortName order by day(e.ValueTime)";

                // queryMonth is expected as a year-month string, and appending "-1" makes it the
                // first day of that month. Input that does not parse throws here and is rethrown
                // by the catch block below.
                DateTime monthStart = Convert.ToDateTime(queryMonth + "-1");
                // The range is half-open: from the first of the month inclusive to the first of
                // the next month exclusive. AddMonths also handles the move from December into the
                // next year.
                sql = String.Format(sql, monthStart.ToString("yyyy-MM-dd"), monthStart.AddMonths(1).ToString("yyyy-MM-dd"));

                System.Data.DataTable m_DataTable = this.GetScadaTable(sql);
                // No data for the month gives an empty list, and in that case no summary row is
                // added either.
                if (m_DataTable == null || m_DataTable.Rows.Count <= 0)
                {
                    return returnList;
                }

                // ValueTime here is the day-of-month number taken as text, for example "1" to
                // "31". The rows arrive ordered by day, so the first-seen order of distinct values
                // is already ascending by day.
                List<string> timeList = new List<string>();
                for (int i = 0; i < m_DataTable.Rows.Count; i++)
                {
                    string valueTime = m_DataTable.Rows[i]["ValueTime"].ToString();
                    if (!timeList.Contains(valueTime))
                    {
                        timeList.Add(valueTime);
                    }
                }



                // One report item is built per day that has data for at least one sensor. Days on
                // which no sensor reported are left out of the report entirely.
                for (int i = 0; i < timeList.Count; i++)
                {
                    supportClasses.ProcessParamReportItem3 item = new supportClasses.ProcessParamReportItem3();
                    item.time = timeList.ElementAt(i);

                    // The filter matches exactly one sensor and one day. Since the query groups by
                    // sensor ID, type name, short name and day, only the first match is used.
                    DataRow[] select = m_DataTable.Select("ID=" + "259" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    // When a sensor has no row for the day the field becomes "0". This keeps every
                    // column filled, but it means the sums in the summary row count that day as
                    // zero.
                    item.jyj_ll1 = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "260" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.jyj_ll2 = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "261" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.jyj_yw1 = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";


                    select = m_DataTable.Select("ID=" + "262" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.jyj_yw2 = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "263" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.jyj_yw3 = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "265" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.jyj_yw4 = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "266" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.wsyrb_wsll = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "267" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.wsyrb_wswd = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "268" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.wsyrb_xtsy = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "269" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.wsyrb_xtsw = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "270" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.wsyrb_shrsy = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "271" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.wsyrb_shrsw = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    // Sensor 2 is the only value divided by 1000 before rounding, so 123456
                    // becomes 123.46. The summary total for cc_ll is built from these
                    // already-scaled values.
                    select = m_DataTable.Select("ID=" + "2" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.cc_ll = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d) / 1000, 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "12" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.cc_ph = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "4" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.cc_cod = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "8" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.cc_nh = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    select = m_DataTable.Select("ID=" + "32" + " and ValueTime='" + timeList.ElementAt(i) + "'");
                    item.cc_t = select.Length > 0 ? Math.Round(util.QuickConvert.ToDouble(select[0]["Value"], 0d), 2).ToString() : "0";

                    // Items are appended in day order. Any code that reads this list can rely on
                    // the daily rows coming first and the summary row coming last.
                    returnList.Add(item);
                }

                // This builds the summary row. The flow columns (jyj_ll1, jyj_ll2, wsyrb_wsll,
                // cc_ll) are summed into monthly totals. Every other column is averaged over the
                // days that have a reading for that sensor.
                if (returnList.Count > 0)
                {
                    // The summary row is built only when at least one daily row exists. Its time
                    // field holds a fixed average/total caption instead of a day number.
                    supportClasses.ProcessParamReportItem3 item = new supportClasses.ProcessParamReportItem3();
                    item.time = "平均/累计";

                    // These accumulators hold column sums over all daily rows. For the flow
                    // columns the sum is the final value, and for the other columns it is passed
                    // on to AvgOverSensorHours.
                    double yjy_ll1 = 0;
                    double yjy_ll2 = 0;
                    double yjy_yw1 = 0;
                    double yjy_yw2 = 0;
                    double yjy_yw3 = 0;
                    double yjy_yw4 = 0;
                    double wsyrb_wsll = 0;
                    double wsyrb_wswd = 0;
                    double wsyrb_xtsy = 0;
                    double wsyrb_xtsw = 0;
                    double wsyrb_shrsy = 0;
                    double wsyrb_shrsw = 0;
                    double cc_ll = 0;
                    double cc_ph = 0;
                    double cc_cod = 0;
                    double cc_nh = 0;
                    double cc_t  = 0;

                    // The daily fields are parsed back from their rounded strings, so each sum
                    // adds two-decimal values. Any field that fails to parse falls back to 0
                    // through the default argument.
                    for (int i = 0; i < returnList.Count; i++)
                    {
                        yjy_ll1 += util.QuickConvert.ToDouble(returnList.ElementAt(i).jyj_ll1, 0d);
                        yjy_ll2 += util.QuickConvert.ToDouble(returnList.ElementAt(i).jyj_ll2, 0d);
                        yjy_yw1 += util.QuickConvert.ToDouble(returnList.ElementAt(i).jyj_yw1, 0d);
                        yjy_yw2 += util.QuickConvert.ToDouble(returnList.ElementAt(i).jyj_yw2, 0d);
                        yjy_yw3 += util.QuickConvert.ToDouble(returnList.ElementAt(i).jyj_yw3, 0d);
                        yjy_yw4 += util.QuickConvert.ToDouble(returnList.ElementAt(i).jyj_yw4, 0d);
                        wsyrb_wsll += util.QuickConvert.ToDouble(returnList.ElementAt(i).wsyrb_wsll, 0d);
                        wsyrb_wswd += util.QuickConvert.ToDouble(returnList.ElementAt(i).wsyrb_wswd, 0d);
                        wsyrb_xtsy += util.QuickConvert.ToDouble(returnList.ElementAt(i).wsyrb_xtsy, 0d);
                        wsyrb_xtsw += util.QuickConvert.ToDouble(returnList.ElementAt(i).wsyrb_xtsw, 0d);
                        wsyrb_shrsy += util.QuickConvert.ToDouble(returnList.ElementAt(i).wsyrb_shrsy, 0d);
                        wsyrb_shrsw += util.QuickConvert.ToDouble(returnList.ElementAt(i).wsyrb_shrsw, 0d);
                        cc_ll += util.QuickConvert.ToDouble(returnList.ElementAt(i).cc_ll, 0d);
                        cc_ph += util.QuickConvert.ToDouble(returnList.ElementAt(i).cc_ph, 0d);
                        cc_cod += util.QuickConvert.ToDouble(returnList.ElementAt(i).cc_cod, 0d);
                        cc_nh += util.QuickConvert.ToDouble(returnList.ElementAt(i).cc_nh, 0d);
                        cc_t += util.QuickConvert.ToDouble(returnList.ElementAt(i).cc_t, 0d);
                    }

                    // Flow totals are the sums themselves, rounded again because adding many
                    // two-decimal doubles can leave small floating-point residue.
                    item.jyj_ll1 = Math.Round(yjy_ll1, 2).ToString();
                    item.jyj_ll2 = Math.Round(yjy_ll2, 2).ToString();
                    // The divisor counts only the days with a reading for this sensor, not days
                    // filled with "0". For example, daily values 1.2, 1.5 and a missing day
                    // average to 1.35.
                    item.jyj_yw1 = Math.Round(AvgOverSensorHours(m_DataTable, 261, yjy_yw1), 2).ToString();
                    // Each averaged column passes its own sensor ID together with the pivoted
                    // table and its sum. A wrong ID here would average the column against another
                    // sensor's data.
                    item.jyj_yw2 = Math.Round(AvgOverSensorHours(m_DataTable, 262, yjy_yw2), 2).ToString();
                    item.jyj_yw3 = Math.Round(AvgOverSensorHours(m_DataTable, 263, yjy_yw3), 2).ToString();
                    item.jyj_yw4 = Math.Round(AvgOverSensorHours(m_DataTable, 265, yjy_yw4), 2).ToString();
                    // wsyrb_wsll (sensor 266) is treated as a flow column and totalled, just like
                    // the two jyj_ll columns and cc_ll.
                    item.wsyrb_wsll = Math.Round(wsyrb_wsll, 2).ToString();
                    item.wsyrb_wswd = Math.Round(AvgOverSensorHours(m_DataTable, 267, wsyrb_wswd), 2).ToString();
                    item.wsyrb_xtsy = Math.Round(AvgOverSensorHours(m_DataTable, 268, wsyrb_xtsy), 2).ToString();
                    item.wsyrb_xtsw = Math.Round(AvgOverSensorHours(m_DataTable, 269, wsyrb_xtsw), 2).ToString();
                    item.wsyrb_shrsy = Math.Round(AvgOverSensorHours(m_DataTable, 270, wsyrb_shrsy), 2).ToString();
                    item.wsyrb_shrsw = Math.Round(AvgOverSensorHours(m_DataTable, 271, wsyrb_shrsw), 2).ToString();
                    item.cc_ll = Math.Round(cc_ll, 2).ToString();
                    // The cc_* averages use the sensor IDs 12, 4, 8 and 32, which match the
                    // per-day lookups for cc_ph, cc_cod, cc_nh and cc_t.
                    item.cc_ph = Math.Round(AvgOverSensorHours(m_DataTable, 12, cc_ph), 2).ToString();
                    item.cc_cod = Math.Round(AvgOverSensorHours(m_DataTable, 4, cc_cod), 2).ToString();
                    item.cc_nh = Math.Round(AvgOverSensorHours(m_DataTable, 8, cc_nh), 2).ToString();
                    item.cc_t = Math.Round(AvgOverSensorHours(m_DataTable, 32, cc_t), 2).ToString();

                    // The summary row is always the last element, after every daily row.
                    returnList.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message, not
                // its type or inner exception.
                throw new Exception(ex.Message);
            }
            // The list contains the daily rows in day order followed by one summary row, or it is
            // empty when the input is blank or the query returns no data.
            return returnList;
        }
    }
}
