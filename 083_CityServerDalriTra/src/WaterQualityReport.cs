/*
 * Produces one day's hourly comparison of the 集水井 and 出水池 stations. A single SCADA query collapses
 * the history rows to one value per hour, station and sensor. The loop then reshapes those rows
 * into one item per hour, with a column for each station and indicator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 实时数据对比分析报表：查询日期内逐小时的集水井(js_)与出水池(cs_)水质，
        /// 指标按测点简称(TOC、COD、NH3、TP、SS、PH、TDS、FLOW)对应；标准值(bz_)取出水池该测点的上限。
        /// 累计流量测点取该小时的增量，其它测点取小时均值。
        /// </summary>
        /// <param name="queryDate">查询日期</param>
        public List<WaterQualityReportItem> WaterQualityReportQuery(string queryDate)
        {
            List<WaterQualityReportItem> result = new List<WaterQualityReportItem>();
            // A blank date returns an empty list before any database call; text that is not a date
            // throws from Convert.ToDateTime instead.
            if (string.IsNullOrWhiteSpace(queryDate))
            {
                return result;
            }
            // Date drops any time of day, so the window always starts at that day's midnight.
            DateTime day = Convert.ToDateTime(queryDate).Date;
            // The @begin to @end range is half-open and spans one day, so DATEPART yields hours 0
            // to 23. For 累计流量, readings 1200, 1215 and 1230 within one hour give 1230 − 1200 = 30.
            string sql = @"select b.Name StationName,d.ShortName,d.UpLimit,case when c.Name='累计流量' then 
                            MAX(e.Value)-MIN(e.Value) else avg(e.Value) end as Value,DATEPART(HH,e.ValueTime) as ValueHour 
                            from Station b,SensorType c,Sensor d,HIS e where b.Name in ('集水井','出水池') 
                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID 
                            and e.ValueTime>=@begin and e.ValueTime<@end 
                            group by DATEPART(HH,e.ValueTime),b.Name,d.ShortName,d.UpLimit,c.Name order by DATEPART(HH,e.ValueTime)";
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString,
                new SqlParameter[] { new SqlParameter("@begin", day), new SqlParameter("@end", day.AddDays(1)) }, out err);
            // Error text from the helper is rethrown as a plain Exception, so a failed query never
            // yields a partial report.
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            // Hours come only from returned rows, so an hour with no data gets no item. Distinct
            // keeps first-seen order, which the SQL order by makes ascending.
            foreach (int hour in dt.Rows.Cast<DataRow>().Select(r => QuickConvert.ToInt32(r["ValueHour"], 0)).Distinct())
            {
                DataRow[] rows = dt.Rows.Cast<DataRow>().Where(r => QuickConvert.ToInt32(r["ValueHour"], 0) == hour).ToArray();
                Func<string, string, string> value = (station, shortName) =>
                {
                    DataRow row = rows.FirstOrDefault(r => r["StationName"].ToString() == station && string.Equals(r["ShortName"].ToString(), shortName, StringComparison.OrdinalIgnoreCase));
                    // The station must match exactly, but the short name matches ignoring case. A
                    // missing reading shows as "0", and values round to two places, e.g. 7.456
                    // gives "7.46".
                    return row == null ? "0" : Math.Round(QuickConvert.ToDouble(row["Value"], 0), 2).ToString();
                };
                Func<string, string> standard = shortName =>
                {
                    DataRow row = rows.FirstOrDefault(r => r["StationName"].ToString() == "出水池" && string.Equals(r["ShortName"].ToString(), shortName, StringComparison.OrdinalIgnoreCase));
                    // Limits come only from 出水池 rows; when this hour has no such row, the standard
                    // is an empty string rather than "0".
                    return row == null ? "" : QuickConvert.ToStringSafe(row["UpLimit"], "");
                };
                // The time label is the bare hour with no zero padding, e.g. 7 gives "7:00".
                result.Add(new WaterQualityReportItem
                {
                    time = hour + ":00",
                    bz_toc = standard("TOC"), bz_cod = standard("COD"), bz_nh3 = standard("NH3"), bz_tp = standard("TP"),
                    bz_ss = standard("SS"), bz_ph = standard("PH"), bz_tds = standard("TDS"), bz_flow = standard("FLOW"),
                    js_toc = value("集水井", "TOC"), js_cod = value("集水井", "COD"), js_nh3 = value("集水井", "NH3"), js_tp = value("集水井", "TP"),
                    js_ss = value("集水井", "SS"), js_ph = value("集水井", "PH"), js_tds = value("集水井", "TDS"), js_flow = value("集水井", "FLOW"),
                    cs_toc = value("出水池", "TOC"), cs_cod = value("出水池", "COD"), cs_nh3 = value("出水池", "NH3"), cs_tp = value("出水池", "TP"),
                    cs_ss = value("出水池", "SS"), cs_ph = value("出水池", "PH"), cs_tds = value("出水池", "TDS"), cs_flow = value("出水池", "FLOW"),
                });
            }
            return result;
        }
    }
}
