/*
 * Builds an hourly process-parameter report for one day from SCADA history, as a list of
 * ProcessParamReportItem2 rows followed by one summary row. ProcessParamDailyReport2Query runs two
 * queries through GetScadaTable. The first groups that day's readings of nineteen fixed sensor IDs
 * by hour. The second fetches the next day's hour-0 reading of sensors 239 and 240, which closes
 * the last hourly interval. Each row is filled by filtering the first table with DataTable.Select:
 * the two flow columns are differences between consecutive hourly readings, and the others are
 * hourly values. The summary row sums the flow columns and passes the other totals to
 * AvgOverSensorHours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.ServiceModel;

using System.Drawing.Imaging;
using System.Data;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Security;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using CityServer.Lawer;
using CityServer.Lawer.ScadaDao;
using CityServer.Lawer.ScadaBll;
using CityServer.Lawer.PipeData;
using CityServer.Lawer.Model;
using CityServer.Lawer.PSMID;
using CityServer.Lawer.WaterQuality;
using CityServer.Lawer.WHDataAccess;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;

using CityServer.DataTypes;
using CityServer.Lawer.Table;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        ////报表统计
        ////日报表统计
        ////工艺参数日报表
       public List<ProcessParamReportItem2> ProcessParamDailyReport2Query(String queryDate)
       {
           // Returned as-is, still empty, when the date is blank or the day has no rows. Callers
           // get an empty list rather than null.
           List<ProcessParamReportItem2> result = new List<ProcessParamReportItem2>();
           try
           {
               // A null, empty or whitespace date gives an empty report without touching the
               // database.
               if (String.IsNullOrWhiteSpace(queryDate))
               {  
                   return result;
               }
               // Parsing uses the current culture, and an unparsable string throws. The catch
               // below rethrows that as a plain Exception. The date is then rewritten as invariant
               // yyyy-MM-dd so it can go straight into the SQL text.
               DateTime endDateDT = Convert.ToDateTime(queryDate);
               queryDate = endDateDT.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
               // Sensors whose type name is '累计流量' get the hourly MIN, the first and lowest
               // reading of a rising counter. All other sensors get the hourly AVG. ValueTime
               // becomes the hour number plus ':00' with no leading zero, e.g. "0:00" or "13:00".
               // This string is the key later used to match rows.
               String sql = "select d.ID,c.Name,d.ShortName,case when c.Name='累计流量' then \r\n" +
                            "                            MIN(e.Value) else avg(e.Value) end as Value,CAST(DATEPART(HH,e.ValueTime) as \r\n" +
                            "                            varchar(10))+':00' as ValueTime from StationType a WITH (NOLOCK),Station b WITH (NOLOCK),\r\n" +
                            "                            SensorType c WITH (NOLOCK),Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where \r\n" +
                            "                            d.ID in ('239','240','241','242','243','244','245','246','247','248','249','251','252','253','254','255','256','257','258') \r\n" +
                            "                            and e.ValueTime>='{0}' and e.ValueTime<='{1}' and a.ID=b.StationTypeID \r\n" +
                            "                            and b.ID=d.StationID and c.ID=d.SensorTypeID and d.ID=e.SensorID group by \r\n" +
                            "                            DATEPART(HH,e.ValueTime),d.ID,c.Name,d.ShortName order by DATEPART(HH,e.ValueTime)";
               // The range runs from the start of the day to 23:59:59 of the same day. Both bounds
               // are pasted into the text rather than passed as parameters.
               sql = string.Format(sql, queryDate, queryDate + " 23:59:59");      

               // dbtable holds at most one row per sensor per hour, ordered by hour.
               DataTable dbtable = this.GetScadaTable(sql);

               // AddDays handles month and year rollover, so the year, month and day taken from it
               // below always name the following calendar day.
               endDateDT = endDateDT.AddDays(1.0);
               // Only sensors 239 and 240 are read here, at hour 0 of the next day, and labelled
               // '24:00'. This reading is the end point for the last hourly flow difference.
               sql = "select d.ID,c.Name,d.ShortName,MIN(e.Value) as Value,'24:00' as ValueTime from \r\n" +
                     "                            StationType a WITH (NOLOCK),Station b WITH (NOLOCK),SensorType c WITH (NOLOCK),\r\n" +
                     "                            Sensor d WITH (NOLOCK),HIS e WITH (NOLOCK) where (d.ID='239' or d.ID='240') \r\n" +
                     "                            and year(e.ValueTime)={0} and month(e.ValueTime)={1} and day(e.ValueTime)={2} and \r\n" +
                     "                            DATEPART(HH,e.ValueTime)=0 and a.ID=b.StationTypeID and b.ID=d.StationID and c.ID=\r\n" +
                     "                            d.SensorTypeID and d.ID=e.SensorID group by DATEPART(HH,e.ValueTime),d.ID,c.Name,d.ShortName";
               // The next day's date is passed as separate year, month and day numbers, matching
               // the year(), month() and day() tests in the query.
               sql = string.Format(sql, endDateDT.Year, endDateDT.Month, endDateDT.Day);
               DataTable dbtable2 = this.GetScadaTable(sql);

               // The check comes after both queries, so an empty day still costs the second query.
               if (dbtable == null || dbtable.Rows.Count <= 0)
               {
                   return result;
               }
               // Distinct hour labels are kept in query order, so they run by ascending hour. An
               // hour with no data for any sensor does not appear at all.
               List<String> timelist = new List<string>();
               for (int i = 0; i < dbtable.Rows.Count; i++)
               {
                   String timeStr=dbtable.Rows[i]["ValueTime"].ToString();
                   if(!timelist.Contains(timeStr))
                   {
                       timelist.Add(timeStr);
                   }
               }
               // One report row per hour label. i+1 refers to the next label present, which may be
               // more than one hour later if hours are missing.
               for (int i = 0; i < timelist.Count; i++)
               {
                   ProcessParamReportItem2 item = new ProcessParamReportItem2();
                   item.time = timelist.ElementAt(i);
                   // Only the first matching row is read. The label is quoted inside the filter
                   // string because ValueTime is text.
                   DataRow[] ay = dbtable.Select("ID=239 and ValueTime='" + timelist.ElementAt(i) + "'");
                   DataRow[] by;
                   // Every hour except the last uses the next listed hour as the end reading. The
                   // last listed hour uses the next-day midnight row from dbtable2, even when that
                   // hour is not 23.
                   if (i < timelist.Count - 1)
                   {
                       by = dbtable.Select("ID=239 and ValueTime='" + timelist.ElementAt(i + 1) + "'");
                   }
                   else
                   {
                       by = dbtable2.Select("ID=239");
                   }

                   // Flow is the end reading minus the start reading, divided by 1000 and rounded
                   // to 2 places. For example, a start of 150000 and an end of 153500 give
                   // (153500-150000)/1000 = 3.5, stored as "3.5". If either reading is missing,
                   // the flow is "0".
                   item.yhg_ll1 = (ay.Length > 0 && by.Length > 0) ? (Math.Round((QuickConvert.ToDouble(by[0]["Value"], 0d) - QuickConvert.ToDouble(ay[0]["Value"], 0d)) / 1000, 2).ToString()) : "0";
                   ay = dbtable.Select("ID=240 and ValueTime='" + timelist.ElementAt(i) + "'");
                   if (i < timelist.Count - 1)
                   {
                       by = dbtable.Select("ID=240 and ValueTime='" + timelist.ElementAt(i + 1) + "'");
                   }
                   else
                   {
                       by = dbtable2.Select("ID=240");
                   }
                   // Same difference calculation for sensor 240, with the next-day midnight row as
                   // the end point after the last listed hour.
                   item.yhg_ll2 = (ay.Length > 0 && by.Length > 0) ? (Math.Round((QuickConvert.ToDouble(by[0]["Value"], 0d) - QuickConvert.ToDouble(ay[0]["Value"], 0d)) / 1000, 2).ToString()) : "0";
               
                   // From here, each column is the hourly value of a single sensor, rounded to 2
                   // places. When that sensor has no row for the hour, "0" is stored.
                   ay = dbtable.Select("ID=241 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.yhg_ss1 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=242 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.yhg_ss2 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=243 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.yhg_ss3 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=244 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.yhg_ss4 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=245 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.yhg_yw =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=246 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.yhg_ph =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=247 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.yhg_t =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=248 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.ecc_yw =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=249 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.ecc_ll1 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=251 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.ecc_ll2 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=252 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.jmy_jm1 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=253 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.jmy_jm2 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=254 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.jmy_jm3 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=255 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.jmy_jm4 =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=256 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.ysbf_yw =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=257 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.xfbf_yw =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";
                   ay = dbtable.Select("ID=258 and ValueTime='" + timelist.ElementAt(i) + "'");
                   item.qpbf_yw =  ay.Length>0 ? (Math.Round(QuickConvert.ToDouble(ay[0]["Value"], 0d),2).ToString()) : "0";

                   // Rows are added in hour order, so the summary row added below always comes
                   // last.
                   result.Add(item);
               }
               // A summary row labelled "平均/累计" (average/cumulative) is appended after the hourly
               // rows, only when at least one hourly row exists.
               if (result.Count > 0)
               {
                   ProcessParamReportItem2 item = new ProcessParamReportItem2();
                   item.time = "平均/累计";
                   // Each total matches one report column, in the same order as the fields
                   // assigned below.
                   double sum1=0,sum2=0,sum3=0,sum4=0,sum5=0,sum6=0,sum7=0,sum8=0,sum9=0,sum10=0;
                   double sum11=0,sum12=0,sum13=0,sum14=0,sum15=0,sum16=0,sum17=0,sum18=0,sum19=0;

                   // The hourly strings are parsed back to numbers. "0" entries for missing data
                   // add nothing to the totals.
                   for (int i = 0; i<result.Count; i++)
                   {
                       sum1 += QuickConvert.ToDouble(result.ElementAt(i).yhg_ll1, 0d);
                       sum2 += QuickConvert.ToDouble(result.ElementAt(i).yhg_ll2, 0d);
                       sum3 += QuickConvert.ToDouble(result.ElementAt(i).yhg_ss1, 0d);
                       sum4 += QuickConvert.ToDouble(result.ElementAt(i).yhg_ss2, 0d);
                       sum5 += QuickConvert.ToDouble(result.ElementAt(i).yhg_ss3, 0d);
                       sum6 += QuickConvert.ToDouble(result.ElementAt(i).yhg_ss4, 0d);
                       sum7 += QuickConvert.ToDouble(result.ElementAt(i).yhg_yw, 0d);
                       sum8 += QuickConvert.ToDouble(result.ElementAt(i).yhg_ph, 0d);
                       sum9 += QuickConvert.ToDouble(result.ElementAt(i).yhg_t, 0d);
                       sum10 += QuickConvert.ToDouble(result.ElementAt(i).ecc_yw, 0d);
                       sum11 += QuickConvert.ToDouble(result.ElementAt(i).ecc_ll1, 0d);
                       sum12 += QuickConvert.ToDouble(result.ElementAt(i).ecc_ll2, 0d);
                       sum13 += QuickConvert.ToDouble(result.ElementAt(i).jmy_jm1, 0d);
                       sum14 += QuickConvert.ToDouble(result.ElementAt(i).jmy_jm2, 0d);
                       sum15 += QuickConvert.ToDouble(result.ElementAt(i).jmy_jm3, 0d);
                       sum16 += QuickConvert.ToDouble(result.ElementAt(i).jmy_jm4, 0d);
                       sum17 += QuickConvert.ToDouble(result.ElementAt(i).ysbf_yw, 0d);
                       sum18 += QuickConvert.ToDouble(result.ElementAt(i).xfbf_yw, 0d);
                       sum19 += QuickConvert.ToDouble(result.ElementAt(i).qpbf_yw, 0d);
                   }
                   // The two flow columns are reported as daily totals, not averages. Each is the
                   // sum of the hourly differences, which together cover the span from the first
                   // listed hour to next-day midnight.
                   item.yhg_ll1 = Math.Round(sum1, 2).ToString();
                   item.yhg_ll2 = Math.Round(sum2, 2).ToString();
                   // Averages divide by the number of hours that have data for that sensor, so
                   // hours stored as "0" for missing data are left out.
                   item.yhg_ss1 = Math.Round(AvgOverSensorHours(dbtable, 241, sum3), 2).ToString();
                   item.yhg_ss2 = Math.Round(AvgOverSensorHours(dbtable, 242, sum4), 2).ToString();
                   item.yhg_ss3 = Math.Round(AvgOverSensorHours(dbtable, 243, sum5), 2).ToString();
                   item.yhg_ss4 = Math.Round(AvgOverSensorHours(dbtable, 244, sum6),2).ToString();
                   item.yhg_yw  = Math.Round(AvgOverSensorHours(dbtable, 245, sum7),2).ToString();
                   item.yhg_ph  = Math.Round(AvgOverSensorHours(dbtable, 246, sum8),2).ToString();
                   item.yhg_t   = Math.Round(AvgOverSensorHours(dbtable, 247, sum9),2).ToString();
                   item.ecc_yw  = Math.Round(AvgOverSensorHours(dbtable, 248, sum10),2).ToString();
                   item.ecc_ll1 = Math.Round(AvgOverSensorHours(dbtable, 249, sum11),2).ToString();
                   item.ecc_ll2 = Math.Round(AvgOverSensorHours(dbtable, 251, sum12),2).ToString();
                   item.jmy_jm1 = Math.Round(AvgOverSensorHours(dbtable, 252, sum13),2).ToString();
                   item.jmy_jm2 = Math.Round(AvgOverSensorHours(dbtable, 253, sum14),2).ToString();
                   item.jmy_jm3 = Math.Round(AvgOverSensorHours(dbtable, 254, sum15),2).ToString();
                   item.jmy_jm4 = Math.Round(AvgOverSensorHours(dbtable, 255, sum16),2).ToString();
                   item.ysbf_yw = Math.Round(AvgOverSensorHours(dbtable, 256, sum17),2).ToString();
                   item.xfbf_yw = Math.Round(AvgOverSensorHours(dbtable, 257, sum18),2).ToString();
                   item.qpbf_yw = Math.Round(AvgOverSensorHours(dbtable, 258, sum19),2).ToString();
               
                   result.Add(item);
               }
           }
           catch (Exception ex)
           {
               // Only the message is carried over. The caller sees a plain Exception, without the
               // original exception type or stack trace.
               throw new Exception(ex.Message);
           }
           // On success the list holds one row per hour with data, plus the summary row.
           return result;
       }

    }
}
