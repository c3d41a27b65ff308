/*
 * Serves, over WCF as JSON text responses, the total water supply curve and summary and the 三水厂
 * water-quality daily report. The supply methods build SQL over the SCADA history tables and run
 * it through GetDataTable. They combine per-tag counter differences into urban, rural and total
 * figures, and both clamp their start to the shared calibration time timeTableDay. The report
 * methods call CheckTable first so the report table exists, and seed one row per day of a month on
 * its first read. They also append average and threshold rows, which SetSC3DayReport recognizes by
 * label and skips when it writes edits back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;

using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using System.Data;
using System.Data.SqlClient;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer.GarteRel
{
    #region WCF契约定义
    #endregion
    #region 供外部调用的内部数据结构

    #endregion

    #region WCF服务实现



    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    public partial class REST : IREST
    {
        #region 总供水

        //创建一个DataTable  的变量用于存储sql对读取出来的数据
        /// <summary>
        ///总供水曲线图查询接口  
        /// </summary>
        /// <param name="startTime"> 起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="section">时间段</param>
        /// <param name="type">供水区域</param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message TotalSupplyCurve(string startTime, string endTime, string section, string type)
        {
            DataTable dt = new DataTable();
            // Holds one item per time bucket, added in bucket order. The value of item i is summed
            // later from column pv{i+1}, so the list order and the column numbering must stay
            // aligned.
            List<TotalSupplyCurveItem> listTotalSupplyCurveItem = new List<TotalSupplyCurveItem>();
            TotalSupplyCurveItem totalSupplyCurveItem = null;
            //存放sql 语句的变量
            string sqlStrDay1 = "";
            //取数时把标定用的水量数据也取了出来，要剔除掉
            DateTime sTime = Convert.ToDateTime(startTime); //后台定义 第一个查询时间
            DateTime eTime = Convert.ToDateTime(endTime);  //后台定义 第二个查询时间
            // A range that ends before calibration has no usable data, so an empty JSON array is
            // returned without querying.
            if (timeTableDay > eTime)
            {
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(listTotalSupplyCurveItem), "application/json; charset=utf-8");
            }
            if (sTime < timeTableDay) //如果开始时间在标定之前，就调整为标定之后
            {
                sTime = timeTableDay;
            }
            // Tag 514 is added to the rural and total tag lists below, and both of those sums
            // count it as supply.
            string invalidTagId = "514"; //其他单位投资建设的无有数据，但需要包含。
            // j counts buckets in the second loop. It names the pv{j+1} join alias and, for 年度, is
            // the month offset from yearStart.
            int j = 0;
            // numberRowDay numbers the select columns from 1 and ends one past the last bucket
            // that still starts at or before eTime.
            int numberRowDay = 1;
            string joinSql = "";
            sqlStrDay1 = "select t0.TagID ,";
            string tableName = "";
            string condition = "";
            string startTimeString = "";
            string endTimeStrign = "";
            // section picks the bucket size and the source table: 年度 gives monthly buckets from
            // the month table, 月度 gives daily buckets from the week table, and 单日 gives hourly
            // buckets from the raw history table. Any other value throws before any SQL runs.
            if (section == "年度") //判断是不是按年查询
            {
                #region 按年查询

                // Adds one isNull(pvN,0) column for each month offset from sTime that is still at
                // or before eTime, so a bucket with no readings reads 0. Offsets 0, 1 and 2 give
                // columns pv1 to pv3 and leave numberRowDay at 4.
                while (sTime.AddMonths(numberRowDay - 1) <= eTime) //判断是否少于第二个查询时间
                {
                    sqlStrDay1 = sqlStrDay1 + "isNull(pv" + numberRowDay.ToString() + ",0)" + "pv" + numberRowDay.ToString() + ","; //sqlStrDay1存放变化的sql语句
                    numberRowDay++;

                }
                tableName = " CIV_MONITOR_HISTORYDATA_Month ";
                #endregion
            }
            else if (section == "月度")
            {
                #region 按月度查询

                // Uses the same column scheme by day. An eTime at least two days but less than
                // three days after sTime gives pv1 to pv3.
                while (sTime.AddDays(numberRowDay - 1) <= eTime)
                {
                    sqlStrDay1 = sqlStrDay1 + "isNull(pv" + numberRowDay.ToString() + ",0)" + "pv" + numberRowDay.ToString() + ",";
                    numberRowDay++;

                }
                tableName = " CIV_MONITOR_HISTORYDATA_Week ";
                #endregion
            }
            else if (section == "单日")
            {
                #region 按日查询
                // Uses the same column scheme by hour. A range from 00:00 to 23:00 of one day
                // gives pv1 to pv24.
                while (sTime.AddHours(numberRowDay - 1) <= eTime)
                {
                    sqlStrDay1 = sqlStrDay1 + "isNull(pv" + numberRowDay.ToString() + ",0)" + "pv" + numberRowDay.ToString() + ",";
                    numberRowDay++;
                }
                tableName = " CIV_MONITOR_HISTORYDATA ";
                #endregion
            }
            else
            {
                throw (new Exception("不支持的type"));
            }

            //筛选水量计量点
            if (type == "城区")
            {
                // The urban loop below indexes dt.Rows by a fixed count of 3. Every urban tag must
                // have at least one row in the table, or t0 has fewer rows and dt.Rows[t] throws.
                condition = "(354,414,415)";
            }
            else if (type == "农村")
            {
                // The tag list becomes the IN clause of t0 and of every bucket subquery. The rural
                // list includes 414, 415 and 352 so that the rural sum can subtract them.
                condition = String.Format("(350,352,414,415,{0})", invalidTagId);
            }
            else if (type == "总计")
            {
                // The total list omits 414 and 415. Adding 354, 350 and 514 and subtracting 352
                // gives the same figure as the summary's city plus country.
                condition = String.Format("(354,352,350,{0})",invalidTagId);
            }
            else
            {
                throw (new Exception("不支持的type"));
            }

            // Removes the comma after the last column so the select list ends cleanly before from.
            sqlStrDay1 = sqlStrDay1.TrimEnd(',');

            sqlStrDay1 += " from ";
            // Month steps are taken from the fixed yearStart rather than the moving sTime, so the
            // day of month is kept. Starting on the 31st, repeated AddMonths(1) would clamp to the
            // 28th or 29th after February and stay there. yearStart.AddMonths(j + 1) returns to
            // the 31st in months that have one.
            DateTime yearStart = sTime;
            // Visits exactly the offsets the column loop counted, so the number of list items, pv
            // columns and joined subqueries is the same.
            while (sTime <= eTime)
            {
                DateTime nextTime;
                totalSupplyCurveItem = new TotalSupplyCurveItem();
                if (section == "年度")
                {
                    nextTime = sTime.AddMonths(1);
                    // A monthly bucket runs from 08:00 on the 1st of this month to 08:00 on the
                    // 1st of the next, whatever day sTime falls on. The query text is unpadded, so
                    // month 3 is written as -3-, while the returned time label is zero-padded and
                    // set to 00:00:00.
                    startTimeString = sTime.Year + "-" + sTime.Month + "-01 08:00:00";
                    endTimeStrign = nextTime.Year + "-" + nextTime.Month + "-01 08:00:00";
                    totalSupplyCurveItem.time = sTime.Year + "-" + sTime.Month.ToString().PadLeft(2, '0') + "-01 00:00:00";
                    listTotalSupplyCurveItem.Add(totalSupplyCurveItem);
                    sTime = yearStart.AddMonths(j + 1);
                }
                else if (section == "月度")
                {
                    nextTime = sTime.AddDays(1);
                    // Daily buckets run from 08:00 to 08:00 of the next day, so readings taken
                    // before 08:00 count toward the previous day's label.
                    startTimeString = sTime.Year + "-" + sTime.Month + "-" + sTime.Day + " 08:00:00";
                    endTimeStrign = nextTime.Year + "-" + nextTime.Month + "-" + nextTime.Day + " 08:00:00";
                    totalSupplyCurveItem.time = sTime.Year + "-" + sTime.Month.ToString().PadLeft(2, '0') + "-" + sTime.Day.ToString().PadLeft(2, '0') + " 00:00:00";
                    listTotalSupplyCurveItem.Add(totalSupplyCurveItem);
                    sTime = sTime.AddDays(1);
                }
                else if (section == "单日")
                {
                    nextTime = sTime.AddHours(1);
                    // Hourly buckets run from the top of this hour to the top of the next;
                    // nextTime carries the 23:00 bucket over into the next day.
                    startTimeString = sTime.Year + "-" + sTime.Month + "-" + sTime.Day + " " + sTime.Hour + ":00:00";
                    endTimeStrign = nextTime.Year + "-" + nextTime.Month + "-" + nextTime.Day + " " + nextTime.Hour + ":00:00";
                    totalSupplyCurveItem.time = sTime.Year + "-" + sTime.Month.ToString().PadLeft(2, '0') + "-" + sTime.Day.ToString().PadLeft(2, '0') + " " + sTime.Hour.ToString().PadLeft(2, '0') + ":00:00";
                    listTotalSupplyCurveItem.Add(totalSupplyCurveItem);
                    sTime = sTime.AddHours(1);
                }
                else
                {
                    throw (new Exception("不支持的type"));
                }

                // t0 is built once, on the first bucket, and lists each tag in condition that has
                // any row in the source table. Its rows become the rows of dt, one per tag.
                if (string.IsNullOrEmpty(joinSql))
                {
                    joinSql = String.Format("(select TagID from {0} where TagID in {1} GROUP BY TagID) t0 ", tableName,  condition);
                }

                //把不同的查询拼出来
                joinSql +=
                    String.Format(@"left join (SELECT MAX(PV)-MIN(PV) pv{0},TEMP.TagID FROM {1} a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM  {1} WHERE Time< '{2}'AND Time>='{3}' AND TagID IN {4} GROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID) t{0}  on t0.TagID=t{0}.TagID  ", ((j + 1).ToString()), tableName, endTimeStrign, startTimeString, condition);
                // Each appended subquery is aliased t{j+1} and exposes pv{j+1}. Per tag, it finds
                // the earliest and latest reading times in [start, end) and returns
                // MAX(PV)-MIN(PV) over the rows at those two times. Readings of 1200 and 1350 give
                // 150, and a single reading gives 0. The left join keeps tags with no readings in
                // the bucket, and the isNull column turns their null into 0. j is advanced after
                // appending so the next alias and, for 年度, the next month offset move on.
                j++;
            }

            // The final SQL is the select list, then t0, then one left join per bucket.
            sqlStrDay1 += joinSql;

            // Each row of dt is one tag, with a TagID column and one pv column per bucket.
            dt = GetDataTable(sqlStrDay1);  //dt中存放 逐小时用水总量数据
            if (type == "城区")
            {
                // Rows are read by position rather than by TagID, so the urban value for each
                // bucket is the sum of pv{i+1} over the first three rows, which are 354, 414 and
                // 415 when each of those tags has a row.
                for (int i = 0; i < listTotalSupplyCurveItem.Count; i++)
                {
                    for (int t = 0; t < 3; t++)
                    {
                        if (!String.IsNullOrEmpty(dt.Rows[t]["pv" + (i + 1).ToString()].ToString()))
                        {
                            listTotalSupplyCurveItem[i].value += Convert.ToDouble(dt.Rows[t]["pv" + (i + 1).ToString()]);
                        }
                        else
                        {
                            listTotalSupplyCurveItem[i].value += 0;
                        }
                    }
                }
            }
            else if (type == "农村")
            {
                // The rural value adds 350 and 514 and subtracts 414, 415 and 352 for each bucket.
                // Readings of 100, 20, 30, 10 and 5 give 100 + 20 - 30 - 10 - 5 = 75.
                for (int i = 0; i < listTotalSupplyCurveItem.Count; i++)
                {
                    for (int t = 0; t < dt.Rows.Count; t++)
                    {
                        if (dt.Rows[t]["TagID"].ToString() == "350" || dt.Rows[t]["TagID"].ToString() == "514")
                        {
                            listTotalSupplyCurveItem[i].value += Convert.ToDouble(dt.Rows[t]["pv" + (i + 1).ToString()]);
                        }
                        else if (dt.Rows[t]["TagID"].ToString() == "414" || dt.Rows[t]["TagID"].ToString() == "415" || dt.Rows[t]["TagID"].ToString() == "352")
                        {
                            listTotalSupplyCurveItem[i].value -= Convert.ToDouble(dt.Rows[t]["pv" + (i + 1).ToString()]);
                        }
                        else
                        {
                            listTotalSupplyCurveItem[i].value += 0;
                        }
                    }

                }
            }
            else if (type == "总计")
            {
                // The total value adds 354, 514 and 350 and subtracts 352. Readings of 300, 20,
                // 100 and 5 give 415 for a bucket.
                for (int i = 0; i < listTotalSupplyCurveItem.Count; i++)
                {
                    for (int t = 0; t < dt.Rows.Count; t++)
                    {
                        if (dt.Rows[t]["TagID"].ToString() == "354" || dt.Rows[t]["TagID"].ToString() == "514" || dt.Rows[t]["TagID"].ToString() == "350")
                        {
                            listTotalSupplyCurveItem[i].value += Convert.ToDouble(dt.Rows[t]["pv" + (i + 1).ToString()]);
                        }
                        else if (dt.Rows[t]["TagID"].ToString() == "352")
                        {
                            listTotalSupplyCurveItem[i].value -= Convert.ToDouble(dt.Rows[t]["pv" + (i + 1).ToString()]);
                        }
                        else
                        {
                            listTotalSupplyCurveItem[i].value += 0;
                        }
                    }
                }
            }
            else
            {
                throw (new Exception("不支持的type"));
            }
            // The result is serialized as a JSON array of items carrying time and value; values
            // are not rounded here.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(listTotalSupplyCurveItem), "application/json; charset=utf-8");
        }
        //总供水汇总表
        /// <summary>
        /// 总供水汇总接口
        /// </summary>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message TotalSupplySummaryInformation(string startTime, string endTime)
        {
            List<TotalSuppluSummaryInformationItem> listTotalSupplyCurveItem = new List<TotalSuppluSummaryInformationItem>();
            DataTable dt = new DataTable();//dt内存放查询出来的数据
            string sqlStrDay1 = "";
            // Shifting the parsed times by 8 hours makes a bare date stand for 08:00, matching the
            // 08:00 day boundaries of the curve. A range given as two dates therefore runs from
            // 08:00 on the first to 08:00 on the second.
            DateTime sTime = DateTime.Parse(startTime).AddHours(8); //后台定义 第一个查询时间
            DateTime eTime = DateTime.Parse(endTime).AddHours(8);   //后台定义 第二个查询时间
            if (timeTableDay > eTime)
            {
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(listTotalSupplyCurveItem), "application/json; charset=utf-8");
            }
            // This compares the shifted start again rather than sTime; both give the same result
            // at this point.
            if ((DateTime.Parse(startTime).AddHours(8)) < timeTableDay) //如果开始时间在标定之前，就调整为标定之后
            {
                sTime = timeTableDay;
            }
            string invalidTagId = "514"; //其他单位投资建设的无有数据，但需要包含。
            // A single item accumulates city and country over all tag rows, and both start at 0.
            TotalSuppluSummaryInformationItem totalSuppluSummaryInformationItem = new TotalSuppluSummaryInformationItem();

            // Queries one window over the raw history table, inclusive at both ends, unlike the
            // curve's half-open buckets. Per tag, it returns the difference between the readings
            // at the earliest and latest times. The DateTime values are formatted into the SQL
            // text with the current culture's default format.
            sqlStrDay1 = String.Format("SELECT MAX(PV)-MIN(PV) pvCount,TEMP.TagID FROM CIV_MONITOR_HISTORYDATA a,(SELECT MAX(Time)maxTime,MIN(Time)minTime,TagID  FROM CIV_MONITOR_HISTORYDATA\t\tWHERE Time<='{0}'AND Time>='{1}' AND TagID IN(350,{2},354,414,415,352)\t\tGROUP BY TagID) temp WHERE A.TagID=temp.TagID AND (a.Time=temp.maxTime OR a.Time=temp.minTime) GROUP BY temp.TagID",eTime,sTime,invalidTagId);

            dt = GetDataTable(sqlStrDay1); //SQL找出各机组所对应的供水量，在dt里
            // Rows for 414 and 415 count toward city and are taken back out of country, so city =
            // 354 + 414 + 415 and country = 350 + 514 - 414 - 415 - 352. With 354=300, 414=30,
            // 415=10, 350=100, 514=20 and 352=5, city is 340, country is 75 and summary is 415.
            // This is the same split as the curve's 城区, 农村 and 总计.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["TagID"].ToString() == "354")
                {
                    totalSuppluSummaryInformationItem.city += Convert.ToDouble(dt.Rows[i]["pvCount"]);
                }

                if (dt.Rows[i]["TagID"].ToString() == "414" || dt.Rows[i]["TagID"].ToString() == "415")
                {
                    totalSuppluSummaryInformationItem.city += Convert.ToDouble(dt.Rows[i]["pvCount"]);
                    totalSuppluSummaryInformationItem.country -= (double)QuickConvert.ToInt32(dt.Rows[i]["pvCount"], 0);
                }

                if (dt.Rows[i]["TagID"].ToString() == "350" || dt.Rows[i]["TagID"].ToString() == "514")
                {
                    totalSuppluSummaryInformationItem.country += (double)QuickConvert.ToInt32(dt.Rows[i]["pvCount"], 0);
                }
                if (dt.Rows[i]["TagID"].ToString() == "352")
                {
                    totalSuppluSummaryInformationItem.country -= (double)QuickConvert.ToInt32(dt.Rows[i]["pvCount"], 0);
                }
            }
            // summary is taken from the unrounded sums before city and country are rounded to two
            // decimals. It can therefore differ from the sum of the rounded parts by 0.01: city
            // 1.004 and country 1.004 give a summary of 2.01 next to parts of 1.00 each.
            totalSuppluSummaryInformationItem.summary = Math.Round(totalSuppluSummaryInformationItem.city + totalSuppluSummaryInformationItem.country, 2);
            totalSuppluSummaryInformationItem.city = Math.Round(totalSuppluSummaryInformationItem.city, 2);
            totalSuppluSummaryInformationItem.country = Math.Round(totalSuppluSummaryInformationItem.country, 2);
            listTotalSupplyCurveItem.Add(totalSuppluSummaryInformationItem);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(listTotalSupplyCurveItem), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Runs the given SQL on a new connection to the SCADA database and returns every result
        /// row. The connection and command are disposed on return, and SQL or connection errors
        /// propagate to the caller.
        /// </summary>
        public System.Data.DataTable GetDataTable(string strSql)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            using (var con = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                con.Open();
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = strSql;
                    using (var sda = new System.Data.SqlClient.SqlDataAdapter(cmd))
                    {
                        sda.Fill(dt);
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Set once when the service instance is created. Both supply methods clamp their start to
        /// it, so readings before it never enter a curve or a summary.
        /// </summary>
        private DateTime timeTableDay = Convert.ToDateTime("2015-05-28 00:10:00.987"); //供水曲线图 标定后数据生效时间

        /// <summary>
        /// 获得三水厂日报表
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message GetSC3DayReport(string day)
        {
            // Makes sure the report table exists before the count query; when the database type is
            // not SQL Server, CheckTable does nothing.
            CheckTable();
            var result = new List<IDictionary<string, string>>();
            var dtDay = DateTime.Parse(day);
            // Gives the number of rows to seed: a 30-day month inserts days 1 to 30 in one
            // multi-row insert.
            var daysInMonth = DateTime.DaysInMonth(dtDay.Year, dtDay.Month);
            //判断当前月是否有监测记录, 如果没有则在该表中添加记录
            var sql = "select count(*) from 禹城三水厂水质检测日报表 where 年份 = " + dtDay.Year + " and 月份 = " + dtDay.Month;
            var sql2 = "select * from 禹城三水厂水质检测日报表 where 年份 = " + dtDay.Year + " and 月份 = " + dtDay.Month;
            var insertSql = "insert into 禹城三水厂水质检测日报表(年份, 月份, 日) values ";            
            for (int i = 1; i <= daysInMonth; i++)
            {
                insertSql += "(" + dtDay.Year + ", " + dtDay.Month + ", " + i + "),";
            }
            insertSql = insertSql.TrimEnd(new char[] { ',' });
            var dt = new DataTable();
            using (var con = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                con.Open();
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = sql;
                    // Seeding happens only when the month has no rows at all. A month that already
                    // has some days keeps its rows unchanged, and the unique year-month-day index
                    // from CheckTable rejects duplicate days.
                    if (cmd.ExecuteScalar().ToString() == "0")
                    {
                        cmd.CommandText = insertSql;
                        cmd.ExecuteNonQuery();
                    }

                    cmd.CommandText = sql2;
                    using (var sda = new System.Data.SqlClient.SqlDataAdapter(cmd))
                    {
                        sda.Fill(dt);
                    }
                }
            }

            // Each row becomes a dictionary from column name to string, with DBNull cells as empty
            // strings. A Time key in year-month-day form without zero padding is added, so day 5
            // of month 3 ends in -3-5.
            foreach (DataRow item in dt.Rows)
            {
                IDictionary<string, string> nameValues = new Dictionary<string, string>();
                foreach (DataColumn tableHeader in dt.Columns)
                {
                    nameValues.Add(tableHeader.ColumnName, item[tableHeader.ColumnName].ToString());
                }

                nameValues.Add("Time", item["年份"].ToString() + "-" + item["月份"].ToString() + "-" + item["日"].ToString());
                result.Add(nameValues);
            }
            // After seeding the month has rows, so this block appends two extra rows with the same
            // keys as the first data row: an average row and a threshold row.
            if (result.Count > 0)
            {
                var zeroValues = result[0];
                IDictionary<string, string> avgNameValues = new Dictionary<string, string>();
                foreach (var key in zeroValues.Keys)
                {
                    // The average row is only labelled 平均值 in 日 and otherwise left blank; no
                    // averages are computed here.
                    if (key == "日")
                        avgNameValues.Add(key, "平均值");
                    else
                        avgNameValues.Add(key, "");
                }
                result.Add(avgNameValues);

                IDictionary<string, string> thresholdNameValues = new Dictionary<string, string>();
                foreach (var key in zeroValues.Keys)
                {
                    if (key == "日")
                        thresholdNameValues.Add(key, "限值");
                    else
                        thresholdNameValues.Add(key, "");
                }
                using (var con = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    con.Open();
                    using (var cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "select ParamName, ThresholdValue from CIV_REPORTFORM_INIT where StationName = '三水厂' and FormType = '水厂日检表'";
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                // Threshold values are set by ParamName through the indexer. A
                                // name matching a report column fills that cell, and any other
                                // name adds a new key instead of throwing.
                                thresholdNameValues[rd[0].ToString()] = rd[1].ToString();
                            }
                        }
                    }
                }
                result.Add(thresholdNameValues);
            }
            // The result is a JSON array of objects: the month's day rows, then the average row,
            // then the threshold row.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 更新三水厂日报表
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="requestStream">三水厂日报表</param>
        /// <returns>操作结果</returns>
        public System.ServiceModel.Channels.Message SetSC3DayReport(string year, string month, System.IO.Stream requestStream)
        {
            //读取需要修改的三水厂日报表
            string sql = "select * from 禹城三水厂水质检测日报表 where 年份 = @year and 月份 = @month";
            //当修改的三水厂日报表
            var tableHeaders = new List<string>();
            //读取前端传来的JSON对象
            using (var reader = new System.IO.StreamReader(requestStream, Encoding.UTF8))
            {
                // The body must be a JSON array of objects keyed by column name. Each object needs
                // a 日 key and a key for every editable column, or the indexer throws
                // KeyNotFoundException.
                var list = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(reader.ReadToEnd());

                using (var con = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    con.Open();
                    using (var cmd = con.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        // Parameters keep year and month out of the SQL text; a null argument is
                        // sent as DBNull and matches no rows.
                        cmd.Parameters.AddWithValue("@year", (object)year ?? DBNull.Value);
                        cmd.Parameters.AddWithValue("@month", (object)month ?? DBNull.Value);
                        using (var sda = new System.Data.SqlClient.SqlDataAdapter(cmd))
                        {
                            var dt = new DataTable();
                            sda.Fill(dt);

                            // Editable columns are all columns except id and the year, month and
                            // day keys; only the id comparison ignores case.
                            foreach (DataColumn tableHeader in dt.Columns)
                            {
                                if (tableHeader.ColumnName.ToLower() != "id" && tableHeader.ColumnName != "年份" && tableHeader.ColumnName != "月份" && tableHeader.ColumnName != "日")
                                {
                                    tableHeaders.Add(tableHeader.ColumnName);
                                }
                            }

                            //对数据库请求得到的表进行修改
                            foreach (var item in list)
                            {
                                var day = item["日"];
                                // The average and threshold rows produced by GetSC3DayReport are
                                // skipped. Any other 日 value must parse as an integer, or
                                // int.Parse throws.
                                if (!(day == "平均值" || day == "限值"))
                                {
                                    var dayNumber = int.Parse(day, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                                    // The unique index on year, month and day allows at most one
                                    // matching row. A day that is not in the stored month is
                                    // ignored.
                                    var rows = dt.Select("日=" + dayNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    if (rows.Length >= 1)
                                    {
                                        foreach (var tableHeader in tableHeaders)
                                        {
                                            // A cell is assigned only when its text differs, so
                                            // untouched rows stay Unchanged and are left out of
                                            // GetChanges. A DBNull cell compares as an empty
                                            // string.
                                            if (rows[0][tableHeader].ToString() != item[tableHeader])
                                            {
                                                rows[0][tableHeader] = item[tableHeader];
                                            }
                                        }
                                    }
                                }
                            }
                            //提交到数据库
                            var commandBuilder = new SqlCommandBuilder(sda);
                            // SqlCommandBuilder derives the UPDATE from the select and needs the
                            // id key in its result. When no cell changed, GetChanges returns null
                            // and nothing is sent to the database.
                            var changes = dt.GetChanges(DataRowState.Modified);
                            if (changes != null)
                            {
                                sda.Update(changes);
                            }
                            // Marks the local table as unchanged after the update; the table is
                            // discarded when the method returns.
                            dt.AcceptChanges();
                        }
                    }
                }
            }

            // Reports success whenever no exception escaped, including when no row changed.
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true}", "application/json; charset=utf-8");
        }

        /// <summary>
        /// 检查是否存在三水厂日报表，如果不存在, 则创建
        /// </summary>
        private void CheckTable()
        {
            // Only SQL Server is handled; for any other SCADADbType the method returns without
            // checking or creating the table.
            if (ConnectionStringManager.SCADADbType == "sqlserver")
            {
                using (var con = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    con.Open();
                    using (var cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[禹城三水厂水质检测日报表]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                        // Creates the table with an identity id primary key, which
                        // SqlCommandBuilder needs in SetSC3DayReport. It also adds a unique index
                        // on year, month and day that keeps one row per day. Both statements run
                        // in one batch.
                        if (int.Parse(cmd.ExecuteScalar().ToString()) == 0)
                        {
                            cmd.CommandText = @"CREATE TABLE [dbo].[禹城三水厂水质检测日报表](
	                                            [id] [int] IDENTITY(1,1) NOT NULL,
	                                            [年份] [int] NOT NULL,
	                                            [月份] [int] NOT NULL,
	                                            [日] [int] NOT NULL,
	                                            [水温_原水] [varchar](50) NULL,
	                                            [PH值_原水] [varchar](50) NULL,
	                                            [PH值_出厂水] [varchar](50) NULL,
	                                            [色度_原水] [varchar](50) NULL,
	                                            [色度_出厂水] [varchar](50) NULL,
	                                            [浑浊度_原水] [varchar](50) NULL,
	                                            [浑浊度_出厂水] [varchar](50) NULL,
	                                            [臭和味_原水] [varchar](50) NULL,
	                                            [臭和味_出厂水] [varchar](50) NULL,
	                                            [肉眼可见物_原水] [varchar](50) NULL,
	                                            [肉眼可见物_出厂水] [varchar](50) NULL,
	                                            [氨氮_原水] [varchar](50) NULL,
	                                            [耗氧量_原水] [nchar](10) NULL,
	                                            [耗氧量_出厂水] [varchar](50) NULL,
	                                            [二氧化氯_出厂水] [varchar](50) NULL,
	                                            [细菌总数_原水] [varchar](50) NULL,
	                                            [细菌总数_出厂水] [varchar](50) NULL,
	                                            [总大肠菌群_原水] [varchar](50) NULL,
	                                            [总大肠菌群_出厂水] [varchar](50) NULL,
	                                            [耐热菌群_原水] [varchar](50) NULL,
	                                            [耐热菌群_出厂水] [varchar](50) NULL,
	                                            [大肠埃希式菌_原水] [varchar](50) NULL,
	                                            [粪大肠菌群_原水] [varchar](50) NULL,
                                             CONSTRAINT [PK_禹城三水厂水质检测日报表] PRIMARY KEY CLUSTERED 
                                            (
	                                            [id] ASC
                                            )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                            ) ON [PRIMARY];
                                            CREATE UNIQUE NONCLUSTERED INDEX [I_Year_Month_Day] ON [dbo].[禹城三水厂水质检测日报表] 
                                            (
	                                            [年份] ASC,
	                                            [月份] ASC,
	                                            [日] ASC
                                            )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// 获取监测自动上报数据接口函数
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public List<IDictionary<string, string>> GetSC3DataTable(string day)
        {
            // Follows the same steps as GetSC3DayReport, including seeding an empty month and
            // appending the average and threshold rows. It returns the list of dictionaries
            // instead of a JSON message.
            CheckTable();
            var result = new List<IDictionary<string, string>>();
            var dtDay = DateTime.Parse(day);
            var daysInMonth = DateTime.DaysInMonth(dtDay.Year, dtDay.Month);
            //判断当前月是否有监测记录, 如果没有则在该表中添加记录
            var sql = "select count(*) from 禹城三水厂水质检测日报表 where 年份 = " + dtDay.Year + " and 月份 = " + dtDay.Month;
            var sql2 = "select * from 禹城三水厂水质检测日报表 where 年份 = " + dtDay.Year + " and 月份 = " + dtDay.Month;
            var insertSql = "insert into 禹城三水厂水质检测日报表(年份, 月份, 日) values ";
            for (int i = 1; i <= daysInMonth; i++)
            {
                insertSql += "(" + dtDay.Year + ", " + dtDay.Month + ", " + i + "),";
            }
            insertSql = insertSql.TrimEnd(new char[] { ',' });
            var dt = new DataTable();
            using (var con = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                con.Open();
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = sql;
                    if (cmd.ExecuteScalar().ToString() == "0")
                    {
                        cmd.CommandText = insertSql;
                        cmd.ExecuteNonQuery();
                    }

                    cmd.CommandText = sql2;
                    using (var sda = new System.Data.SqlClient.SqlDataAdapter(cmd))
                    {
                        sda.Fill(dt);
                    }
                }
            }

            foreach (DataRow item in dt.Rows)
            {
                IDictionary<string, string> nameValues = new Dictionary<string, string>();
                foreach (DataColumn tableHeader in dt.Columns)
                {
                    nameValues.Add(tableHeader.ColumnName, item[tableHeader.ColumnName].ToString());
                }

                nameValues.Add("Time", item["年份"].ToString() + "-" + item["月份"].ToString() + "-" + item["日"].ToString());
                result.Add(nameValues);
            }
            if (result.Count > 0)
            {
                var zeroValues = result[0];
                IDictionary<string, string> avgNameValues = new Dictionary<string, string>();
                foreach (var key in zeroValues.Keys)
                {
                    if (key == "日")
                        avgNameValues.Add(key, "平均值");
                    else
                        avgNameValues.Add(key, "");
                }
                result.Add(avgNameValues);

                IDictionary<string, string> thresholdNameValues = new Dictionary<string, string>();
                foreach (var key in zeroValues.Keys)
                {
                    if (key == "日")
                        thresholdNameValues.Add(key, "限值");
                    else
                        thresholdNameValues.Add(key, "");
                }
                using (var con = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    con.Open();
                    using (var cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "select ParamName, ThresholdValue from CIV_REPORTFORM_INIT where StationName = '三水厂' and FormType = '水厂日检表'";
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                thresholdNameValues[rd[0].ToString()] = rd[1].ToString();
                            }
                        }
                    }
                }
                result.Add(thresholdNameValues);
            }
            // Callers receive the same row shape that GetSC3DayReport serializes: day rows, then
            // the 平均值 row, then the 限值 row.
            return result;
        }// end 获取监测自动上报数据接口函数
    }

    #endregion
}
