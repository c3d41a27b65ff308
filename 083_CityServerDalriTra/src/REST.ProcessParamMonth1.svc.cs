/*
 * Builds a monthly report of daily sensor values for one month. It reads per-day aggregates from
 * the SCADA history tables for a fixed set of sensor IDs and turns them into one row per day that
 * has data. A final summary row holds the month's total flow and an average for every other
 * column. Days are grouped by day-of-month, and any sensor with no reading on a day shows "0" for
 * that day. A running total of daily flow is carried across the day rows in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using CityServer.Lawer;
using CityServer.DataTypes;
using CityServer.DalriTra.util;
using CityServer.DalriTra.supportClasses;

namespace CityServer.DalriTra
{
    // 注意: 如果更改此处的类名 "REST"，还必须更新 Web.config 和 WebDevelopServer.exe.config 中对 "REST" 的引用。
    public partial class REST : IREST
    {
        #region 河长查看 工艺参数月报
        /// <summary>
        /// Takes a year-month string and returns day rows followed by one summary row. An empty or
        /// blank month returns an empty list without touching the database.
        /// </summary>
        public List<ProcessParamReportItem1> ProcessParamMonthReport1Query(string queryMonth)
        {
            // Every early exit returns this list, so callers get an empty list rather than null.
            List<ProcessParamReportItem1> entities = new List<ProcessParamReportItem1>();
            if (string.IsNullOrWhiteSpace(queryMonth))
            {
                return entities;
            }
            try
            {
                // These IDs must match the per-field ID filters below: adding a column means
                // adding its ID both here and in a Select filter.
                var sensorIds = "1,34,11,5,3,7,31,227,228,229,230,231,232,233,234,236,237,238";

                sensorIds = QuickConvert.ToCommaString(sensorIds, "");
                // Groups history rows by sensor and day-of-month. Sensors whose type name is 累计流量
                // report MAX minus MIN, the rise over that day; all others report the day's
                // average. ValueTime comes back as the day number, not a date, and ORDER BY
                // returns days in ascending order.
                var queryScadaSql = @"select d.ID,c.Name,d.ShortName,case when c.Name='累计流量' then 
                            MAX(e.Value)-MIN(e.Value) else avg(e.Value) end as Value,day(e.ValueTime) as ValueTime 
                            from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),
                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where 
                            d.ID in ({0}) 
                            and e.ValueTime>='{1}' and e.ValueTime<'{2}' and a.ID=b.StationTypeID 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by 
                            day(e.ValueTime),d.ID,c.Name,d.ShortName order by day(e.ValueTime)";
                // Appending "-1" to the year-month text gives the first day of that month; text
                // that does not parse throws and is rethrown below.
                var monthStart = Convert.ToDateTime(queryMonth + "-1");
                // The upper bound is the first day of the next month and is exclusive, so the last
                // day of the month is fully included; AddMonths also carries December into January
                // of the next year.
                queryScadaSql = string.Format(queryScadaSql, sensorIds, monthStart.ToString("yyyy-MM-dd"), monthStart.AddMonths(1).ToString("yyyy-MM-dd"));

                // A null table or one with no rows ends the call with an empty list and no summary
                // row.
                var dataTable = GetScadaTable(queryScadaSql);
                if (dataTable == null || dataTable.Rows.Count <= 0)
                {
                    return entities;
                }

                // Collects each distinct day number once, in first-seen order, which is ascending
                // because of the ORDER BY. Days with no reading from any sensor never appear.
                List<string> dayList = new List<string>();
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    string day = dataTable.Rows[i]["ValueTime"].ToString();
                    if (!dayList.Contains(day))
                    {
                        dayList.Add(day);
                    }
                }

                // Running flow total that carries over from one day row to the next.
                double sumLl = 0d;
                for (int i = 0; i < dayList.Count; i++)
                {
                    // One report row per day. Each field takes the first row matching its sensor
                    // ID and day; the grouping yields at most one such row.
                    ProcessParamReportItem1 entity = new ProcessParamReportItem1();
                    entity.time = dayList.ElementAt(i);
                    //Value='流量'
                    DataRow[] dataRowsTemp = dataTable.Select("ID=1 and ValueTime='" + dayList.ElementAt(i) + "'");
                    // Flow is divided by 1000 and rounded to 2 places, e.g. 12345.678 becomes
                    // 12.35; a missing day gives "0".
                    entity.jc_ll = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0) / 1000, 2).ToString() : "0";
                    // The cumulative column adds each day's rounded flow. If day 1 shows 12.35 and
                    // day 2 shows 10.2, jc_ljll reads 12.35 and then 22.55.
                    sumLl += Math.Round(QuickConvert.ToDouble(entity.jc_ll), 2);
                    entity.jc_ljll = sumLl.ToString();

                    //Value='温度'
                    dataRowsTemp = dataTable.Select("ID=34 and ValueTime='" + dayList.ElementAt(i) + "'");
                    // All fields from here on keep the raw daily value rounded to 2 places, with
                    // "0" when the sensor has no row for the day.
                    entity.jc_t = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='pH'
                    dataRowsTemp = dataTable.Select("ID=11 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.jc_ph = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='悬浮物'
                    dataRowsTemp = dataTable.Select("ID=5 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.jc_ss = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='COD'
                    dataRowsTemp = dataTable.Select("ID=3 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.jc_cod = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='氨氮'
                    dataRowsTemp = dataTable.Select("ID=7 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.jc_nh = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='TDS'
                    dataRowsTemp = dataTable.Select("ID=31 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.jc_tds = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='N-1污水电导率'
                    dataRowsTemp = dataTable.Select("ID=227 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.cgs_yw1 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='N-2污水电导率'
                    dataRowsTemp = dataTable.Select("ID=228 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.cgs_yw2 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='N-1、N-3处理水电导率'
                    dataRowsTemp = dataTable.Select("ID=229 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.cgs_ywc1 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='N-2、N-4处理水电导率'
                    dataRowsTemp = dataTable.Select("ID=230 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.cgs_ywc2 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='N-5处理水电导率'
                    dataRowsTemp = dataTable.Select("ID=231 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.cgs_ywc3 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='S-1污水电导率'
                    dataRowsTemp = dataTable.Select("ID=232 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.xgs_yw = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='S-1、S-3处理水电导率'
                    dataRowsTemp = dataTable.Select("ID=233 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.xgs_ywc1 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='S-2、S-4处理水电导率'
                    dataRowsTemp = dataTable.Select("ID=234 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.xgs_ywc2 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='S-5处理水电导率'
                    dataRowsTemp = dataTable.Select("ID=236 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.xgs_ywc3 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='M-C1脱盐水电导率'
                    dataRowsTemp = dataTable.Select("ID=237 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.mcc_dl1 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    //Value='M-C2脱盐水电导率'
                    dataRowsTemp = dataTable.Select("ID=238 and ValueTime='" + dayList.ElementAt(i) + "'");
                    entity.mcc_dl2 = dataRowsTemp.Length != 0 ? Math.Round(QuickConvert.ToDouble(dataRowsTemp[0]["Value"], 0.0), 2).ToString() : "0";
                    // Rows are appended in day order, so the summary row below always ends up
                    // last.
                    entities.Add(entity);
                }
                // The summary row is built only when at least one day exists.
                if (entities.Count > 0)
                {
                    //平均
                    ProcessParamReportItem1 entity = new ProcessParamReportItem1();
                    // Label that marks the summary row apart from the day-number rows.
                    entity.time = "平均/累计";
                    // One accumulator per column. Days that defaulted to "0" add nothing to the
                    // sums.
                    double sum_jc_ll = 0d;
                    double sum_jc_t = 0d, sum_jc_ph = 0d, sum_jc_ss = 0d, sum_jc_cod = 0d, sum_jc_nh = 0d, sum_jc_tds = 0d;
                    double sum_cgs_yw1 = 0d, sum_cgs_yw2 = 0d, sum_cgs_ywc1 = 0d, sum_cgs_ywc2 = 0d, sum_cgs_ywc3 = 0d;
                    double sum_xgs_yw = 0d, sum_xgs_ywc1 = 0d, sum_xgs_ywc2 = 0d, sum_xgs_ywc3 = 0d;
                    double sum_mcc_dl1 = 0d, sum_mcc_dl2 = 0d;
                    // Adds up the day rows only; the summary row is not yet in the list while this
                    // runs.
                    for (int i = 0; i < entities.Count; i++)
                    {
                        // Values are read back from the rounded strings, so sums build on the
                        // 2-place figures shown in the day rows.
                        sum_jc_ll += QuickConvert.ToDouble(entities.ElementAt(i).jc_ll);
                        sum_jc_t += QuickConvert.ToDouble(entities.ElementAt(i).jc_t);
                        sum_jc_ph += QuickConvert.ToDouble(entities.ElementAt(i).jc_ph);
                        sum_jc_ss += QuickConvert.ToDouble(entities.ElementAt(i).jc_ss);
                        sum_jc_cod += QuickConvert.ToDouble(entities.ElementAt(i).jc_cod);
                        sum_jc_nh += QuickConvert.ToDouble(entities.ElementAt(i).jc_nh);
                        sum_jc_tds += QuickConvert.ToDouble(entities.ElementAt(i).jc_tds);
                        sum_cgs_yw1 += QuickConvert.ToDouble(entities.ElementAt(i).cgs_yw1);
                        sum_cgs_yw2 += QuickConvert.ToDouble(entities.ElementAt(i).cgs_yw2);
                        sum_cgs_ywc1 += QuickConvert.ToDouble(entities.ElementAt(i).cgs_ywc1);
                        sum_cgs_ywc2 += QuickConvert.ToDouble(entities.ElementAt(i).cgs_ywc2);
                        sum_cgs_ywc3 += QuickConvert.ToDouble(entities.ElementAt(i).cgs_ywc3);
                        sum_xgs_yw += QuickConvert.ToDouble(entities.ElementAt(i).xgs_yw);
                        sum_xgs_ywc1 += QuickConvert.ToDouble(entities.ElementAt(i).xgs_ywc1);
                        sum_xgs_ywc2 += QuickConvert.ToDouble(entities.ElementAt(i).xgs_ywc2);
                        sum_xgs_ywc3 += QuickConvert.ToDouble(entities.ElementAt(i).xgs_ywc3);
                        sum_mcc_dl1 += QuickConvert.ToDouble(entities.ElementAt(i).mcc_dl1);
                        sum_mcc_dl2 += QuickConvert.ToDouble(entities.ElementAt(i).mcc_dl2);
                    }
                    // Flow on the summary row is the month total of daily flows, not an average.
                    // With daily values of 12.35 and 10.2 it shows 22.55.
                    entity.jc_ll = Math.Round(sum_jc_ll, 2).ToString();
                    // Left blank on the summary row because the running total has no single value
                    // here.
                    entity.jc_ljll = "";
                    // Days whose reading defaulted to "0" are left out of the divisor, so
                    // missing readings do not lower the monthly average.
                    entity.jc_t = Math.Round(AvgOverSensorHours(dataTable, 34, sum_jc_t), 2).ToString();
                    // Each call pairs a column's sum with the sensor ID used for that column's
                    // Select filter above; the IDs must stay matched.
                    entity.jc_ph = Math.Round(AvgOverSensorHours(dataTable, 11, sum_jc_ph), 2).ToString();
                    entity.jc_ss = Math.Round(AvgOverSensorHours(dataTable, 5, sum_jc_ss), 2).ToString();
                    entity.jc_cod = Math.Round(AvgOverSensorHours(dataTable, 3, sum_jc_cod), 2).ToString();
                    entity.jc_nh = Math.Round(AvgOverSensorHours(dataTable, 7, sum_jc_nh), 2).ToString();
                    entity.jc_tds = Math.Round(AvgOverSensorHours(dataTable, 31, sum_jc_tds), 2).ToString();
                    entity.cgs_yw1 = Math.Round(AvgOverSensorHours(dataTable, 227, sum_cgs_yw1), 2).ToString();
                    entity.cgs_yw2 = Math.Round(AvgOverSensorHours(dataTable, 228, sum_cgs_yw2), 2).ToString();
                    entity.cgs_ywc1 = Math.Round(AvgOverSensorHours(dataTable, 229, sum_cgs_ywc1), 2).ToString();
                    entity.cgs_ywc2 = Math.Round(AvgOverSensorHours(dataTable, 230, sum_cgs_ywc2), 2).ToString();
                    entity.cgs_ywc3 = Math.Round(AvgOverSensorHours(dataTable, 231, sum_cgs_ywc3), 2).ToString();
                    entity.xgs_yw = Math.Round(AvgOverSensorHours(dataTable, 232, sum_xgs_yw), 2).ToString();
                    entity.xgs_ywc1 = Math.Round(AvgOverSensorHours(dataTable, 233, sum_xgs_ywc1), 2).ToString();
                    entity.xgs_ywc2 = Math.Round(AvgOverSensorHours(dataTable, 234, sum_xgs_ywc2), 2).ToString();
                    entity.xgs_ywc3 = Math.Round(AvgOverSensorHours(dataTable, 236, sum_xgs_ywc3), 2).ToString();
                    entity.mcc_dl1 = Math.Round(AvgOverSensorHours(dataTable, 237, sum_mcc_dl1), 2).ToString();
                    entity.mcc_dl2 = Math.Round(AvgOverSensorHours(dataTable, 238, sum_mcc_dl2), 2).ToString();
                    // Appended last, after all day rows.
                    entities.Add(entity);
                }
            }
            catch (Exception ex)
            {
                // Any failure in parsing, the query or the conversions reaches the caller as a new
                // Exception carrying only the original message text.
                throw new Exception(ex.Message);
            }
            // Holds the day rows plus the summary row, or is empty when nothing was found.
            return entities;
        }
        #endregion
    }
}
