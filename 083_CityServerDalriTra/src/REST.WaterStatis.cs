/*
 * Builds SQL Server aggregate queries over cumulative-flow sensor readings for a time range, runs
 * them against the SCADA connection, and turns the rows into supportClasses result objects. Most
 * methods return those objects as JSON text through WebOperationContext. Usage for a sensor is
 * either MAX(PV)-MIN(PV) inside one group, or the MIN(PV) level of each time bucket, which C#
 * later turns into bucket-to-bucket differences. When GetTimeScale returns "day", several methods
 * union the per-day HIS tables that exist and bucket by hour; otherwise they read HourCacheData
 * and bucket by day. Input values pass through QuoteSqlValue before string.Format splices them
 * into quoted literals. Errors end as success=false with the message in some methods and are
 * rethrown in others.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        #region 用水量统计

        /// <summary>
        /// type：用户类型、区域类型
        /// from:2017-10-01 00:00:00
        /// to:2017-10-02 00:00:00
        /// </summary>
        public supportClasses.UseWaterStatisListResult GetUserWaterStatis(string type, string from, string to)
        {
            supportClasses.UseWaterStatisListResult result = new supportClasses.UseWaterStatisListResult();
            try
            {
                // Doubling single quotes keeps each value inside its '{0}' or '{1}' literal once
                // string.Format splices it in; for example a'b becomes a''b.
                from = QuoteSqlValue(from);
                to = QuoteSqlValue(to);
                // Both queries below bucket with CONVERT(varchar(13), PT, 111), and style 111
                // carries no time part, so each bucket is one day such as "2017/10/01", matching
                // "DD" whatever the range length.
                result.minPeriod = "DD";
                string sql = "";
                // Only the exact string "用户类型" selects grouping by station SubType; every other
                // value, null included, falls through to grouping by 分区名称.
                if (type == "用户类型")
                {
                    // The inner query takes each '累计流量' sensor's rise over one day as
                    // MAX(PV)-MIN(PV), for example readings from 100 to 130 give 30; the outer
                    // query sums those rises per SubType and day. Rows with a null SubType or with
                    // '分区流量计' are left out.
                    sql = @"select x.SubType Name,x.valueTime ValueTime,SUM(x.YSL) Value from 
                        (select a.SubType,b.ID,MAX(c.PV)-MIN(c.PV) YSL,CONVERT(varchar(13),c.PT,111) valueTime 
                        from station a,Sensor b,HourCacheData c where a.ID=b.StationID and b.Name='累计流量' and c.PT>='{0}' 
                        and c.PT<='{1}' and b.ID=c.SensorID and a.SubType is not null and a.SubType<>'分区流量计' group by a.SubType,b.ID,
                        CONVERT(varchar(13),c.PT,111)) x group by x.SubType,x.valueTime order by x.valueTime";
                }
                else
                {
                    // Same per-sensor daily rise, but stations are reached through 分区表 by
                    // DivisionID and the sums are per 分区名称. Under SQL null logic,
                    // b.SubType<>'分区流量计' is not true for a null SubType, so those stations drop
                    // out here as well.
                    sql = @"select x.分区名称 Name,x.valueTime ValueTime,SUM(x.YSL) Value from (select a.分区名称,c.ID,
                        MAX(d.PV)-MIN(d.PV) YSL,CONVERT(varchar(13),d.PT,111) valueTime from 分区表 a,station b,Sensor c,
                        HourCacheData d where a.OID=b.DivisionID and b.ID=c.StationID and c.Name='累计流量' and c.ID=d.SensorID and d.PT>='{0}' and d.PT<='{1}' 
                        and b.SubType<>'分区流量计' group by a.分区名称,c.ID,CONVERT(varchar(13),d.PT,111)) x group by x.分区名称,x.valueTime order by x.valueTime";
                }
                // {0} and {1} are the only placeholders and the SQL holds no other braces, so
                // Format only inserts the two quoted bounds.
                sql = string.Format(sql, from, to);
                DataTable dt = GetScadaTable(sql);
                // A null or empty table leaves result.list without items while success is still
                // set to true below.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        supportClasses.UseWaterStatisItem item = new supportClasses.UseWaterStatisItem();
                        item.valueTime = util.QuickConvert.ToStringSafe(dt.Rows[i]["ValueTime"], "");
                        // A missing or unconvertible Value becomes 0 before it is rounded to two
                        // decimals.
                        item.value = Math.Round(util.QuickConvert.ToDouble(dt.Rows[i]["Value"], 0), 2);
                        item.statisName = util.QuickConvert.ToStringSafe(dt.Rows[i]["Name"], "");
                        result.list.Add(item);
                    }
                }
                // success is set only after every row is mapped, so any exception above reaches
                // the catch with success still unset.
                result.success = true;
            }
            catch (Exception ex)
            {
                // Only the exception message goes back to the caller; the list keeps any items
                // added before the failure.
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }
        #endregion

        #region 大表日用水量统计
        /// <summary>
        /// from:2017-10-01 00:00:00
        /// to:2017-10-02 00:00:00
        /// </summary>
        public Message GetBigMeterProperStatis(string from, string to)
        {
            // The list is serialized as a bare JSON array, so this method has no success or
            // message fields to carry an error.
            List<supportClasses.CommonStatisItem> list = new List<supportClasses.CommonStatisItem>();
            try
            {
                from = QuoteSqlValue(from);
                to = QuoteSqlValue(to);
                string tableName = "";
                // Per sensor of a '大表' station with a '累计流量' sensor type, the rise over the whole
                // range is MAX(PV)-MIN(PV) over readings with PV>0; the outer query sums those per
                // SubType with no time bucketing. For example, sensors of one SubType rising 12.3
                // and 7.456 give 19.756.
                string sql = string.Format(@"select SubType,SUM(YSL) YSL from (select b.SubType,MAX(e.PV)-MIN(e.PV) as YSL from StationType a,
                            Station b,Sensor c,SensorType d,HourCacheData e where a.ID=b.StationTypeID and b.ID=c.StationID  and b.SubType is not null 
                            and c.SensorTypeID=d.ID and c.ID=e.SensorID and a.Name='{0}' and d.Name='{1}' and e.PT>='{2}' and e.PT<='{3}' and e.PV>0 group by b.SubType,c.ID) t group by SubType", "大表", "累计流量", from, to);
                // The tableName out value is not read after this call.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out tableName);
                // Zero rows still produce "[]" in the response; continuing the example above,
                // 19.756 is stored as 19.76.
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        supportClasses.CommonStatisItem item = new supportClasses.CommonStatisItem()
                        {
                            statisName = DBTool.ToString(dt.Rows[i]["SubType"]),
                            value = Math.Round(DBTool.ToDouble(dt.Rows[i]["YSL"]), 2)
                        };
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception leaves the method here, so no JSON body is built at the return
                // below.
                throw ex;
            }
            // WebOperationContext.Current is only set while a WCF web operation is running, so
            // this return works only when called through the service.
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(list), "application/json; charset=utf-8");
        }
        #endregion
        #region 大表历史用水量统计
        /// <summary>
        /// from:2017-10-01 00:00:00
        /// to:2017-10-02 00:00:00
        /// </summary>
        public Message GetBigMeterHourStatis(string from, string to)
        {
            // pData receives one group per SubType, each holding a time-ordered list of points.
            supportClasses.CommonStatisHistoryResult result = new supportClasses.CommonStatisHistoryResult();
            try
            {
                string tableName = "";
                string onlySql = "";
                // The scale is taken from the raw strings, before from is quoted and before to is
                // shifted.
                string timeScale = GetTimeScale(from, to); //hour 或 day
                from = QuoteSqlValue(from);
                // A string Convert.ToDateTime cannot parse throws here and ends in the catch with
                // success=false.
                DateTime toTime = Convert.ToDateTime(to);
                string sql = "";
                DataTable dt;
                // The one-second shift moves the upper bound, for example "2017-10-02 00:00:00"
                // becomes "2017-10-02 00:00:01", so a reading stamped exactly at the requested end
                // is still inside e.PT<='{4}'.
                toTime = toTime.AddSeconds(1);
                to = toTime.ToString("yyyy-MM-dd HH:mm:ss");
                // The "day" scale yields hourly buckets, so minPeriod is "hh" in this branch and
                // "DD" in the other.
                if (timeScale == "day") //按小时汇总
                {
                    result.minPeriod = "hh";
                    DateTime fromTime = DateTime.Parse(from);
                    List<string> kjl = new List<string>();
                    // The loop compares dates only, so every day from from's date through toTime's
                    // date is checked; for example from 2017-10-01 10:00 with to 2017-10-02
                    // 23:59:59 shifts to 10-03 00:00:00 and checks HIS20171001, HIS20171002 and
                    // HIS20171003.
                    for (DateTime start = fromTime; start.Date <= toTime.Date; start = start.AddDays(1))
                    {
                        string hisTableName = "HIS" + start.ToString("yyyyMMdd");
                        // Days whose HIS table does not exist are skipped silently, so their
                        // readings are absent from the union.
                        if (DataBaseHelper.ExistTable(hisTableName, ConnectionStringManager.SCADAConnectionString, out tableName))
                        {
                            kjl.Add(string.Format(@"select PV,PT,SensorID from {0} WITH (NOLOCK)", hisTableName));
                        }
                    }
                    // UNION, not UNION ALL, drops rows that are identical in all of PV, PT and
                    // SensorID across the day tables.
                    onlySql = string.Join(" union ", kjl);
                    // Here the inner query keeps each sensor's lowest cumulative reading per hour,
                    // a level rather than usage. Ptime is rebuilt as 'Y-M-D H:00:00' and parsed
                    // with style 120, and the outer sum per SubType and hour is turned into usage
                    // by the differencing step further down.
                    sql = @"select SubType,Ptime,SUM(YSL) YSL from (select b.SubType,c.ID,CONVERT(datetime,CAST(YEAR(e.PT) as varchar(10))+'-'+CAST(MONTH(e.PT) as varchar(10))
                        +'-'+CAST(DAY(e.PT) as varchar(10))+' '+CAST(DATEPART(HH,e.PT) as varchar(10))+':00:00',120) as Ptime,
                        MIN(PV) AS YSL  from StationType a,Station b,Sensor c,SensorType d,({0}) e where a.ID=b.StationTypeID 
                        and b.ID=c.StationID and c.SensorTypeID=d.ID and a.Name='{1}' and d.Name='{2}' and c.ID=e.SensorID and 
                        e.PT>='{3}' and e.PT<='{4}' and e.PV>0 and b.SubType is not null group by b.SubType,c.ID,YEAR(e.PT),MONTH(e.PT),DAY(e.PT),DATEPART(HH,e.PT)) t group by SubType,ptime order by ptime";
                    // Argument order matches the template: the unioned tables, station type,
                    // sensor type, then the two bounds.
                    sql = string.Format(sql, onlySql, "大表", "累计流量", from, to);
                }
                else //按天汇总
                {
                    // Daily buckets already hold MAX(PV)-MIN(PV) usage from HourCacheData, so this
                    // branch is not differenced later.
                    result.minPeriod = "DD";
                    sql = @"select SubType,Ptime,SUM(YSL) YSL from (select b.SubType,c.ID,CONVERT(datetime,CAST(YEAR(e.PT) as varchar(10))+'-'+CAST(MONTH(e.PT) as varchar(10))
                        +'-'+CAST(DAY(e.PT) as varchar(10))+' 00:00:00',120) as Ptime,
                        MAX(PV)-MIN(PV) AS YSL  from StationType a,Station b,Sensor c,SensorType d,HourCacheData e where a.ID=b.StationTypeID 
                        and b.ID=c.StationID and c.SensorTypeID=d.ID and a.Name='{0}' and d.Name='{1}' and c.ID=e.SensorID and 
                        e.PT>='{2}' and e.PT<='{3}' and e.PV>0 and b.SubType is not null group by b.SubType,c.ID,YEAR(e.PT),MONTH(e.PT),DAY(e.PT)) t group by SubType,ptime order by ptime";
                    sql = string.Format(sql, "大表", "累计流量", from, to);
                }
                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out tableName);
                // Rows arrive ordered by ptime, and the linear search below appends each row to
                // its SubType's list, so every list stays in time order, which the differencing
                // relies on.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool isWaterSub = false;
                    foreach (supportClasses.CommonStatisHistoryData s in result.pData)
                    {
                        if (s.statisName == DBTool.ToString(dt.Rows[i]["SubType"]))
                        {
                            isWaterSub = true;
                            supportClasses.CommonStatisHistoryItem item = new supportClasses.CommonStatisHistoryItem()
                            {
                                valueTime = DBTool.ToString(dt.Rows[i]["Ptime"]),
                                value = Math.Round(DBTool.ToDouble(dt.Rows[i]["YSL"]), 2)
                            };
                            s.list.Add(item);//当前datarow表示一个用水类型对应某时间点的用水量
                            break;
                        }
                    }
                    if (isWaterSub == false)
                    {
                        // A SubType seen for the first time starts a new group holding this row as
                        // its first point.
                        supportClasses.CommonStatisHistoryData yslType = new supportClasses.CommonStatisHistoryData()//循环到row当前是什么类型就创建什么类型
                        {
                            statisName = DBTool.ToString(dt.Rows[i]["SubType"])
                        };
                        supportClasses.CommonStatisHistoryItem item = new supportClasses.CommonStatisHistoryItem()
                        {
                            valueTime = DBTool.ToString(dt.Rows[i]["Ptime"]),
                            value = Math.Round(DBTool.ToDouble(dt.Rows[i]["YSL"]), 2)
                        };
                        yslType.list.Add(item);
                        result.pData.Add(yslType);
                    }
                }
                // Each hourly point becomes the next point minus itself, labelled with its own
                // hour; for example levels 100, 130, 175 give 30 and 45. A group of n points
                // therefore ends with n-1 values, and a gap between hours is folded into one
                // difference.
                if (timeScale == "day")//小时用水量同天是向上累积的，需修改为每小时实际的用水量
                {
                    for (int i = 0; i < result.pData.Count; i++)
                    {
                        List<supportClasses.CommonStatisHistoryItem> xwl = result.pData[i].list;
                        // The guard keeps RemoveAt from running on an empty list; a group with a
                        // single point ends up empty.
                        if (xwl.Count > 0)
                        {
                            for (int k = 0; k < xwl.Count - 1; k++)
                            {
                                supportClasses.CommonStatisHistoryItem first = result.pData[i].list[k];
                                supportClasses.CommonStatisHistoryItem second = result.pData[i].list[k + 1];
                                //同一类型下 下一行-上一行 第一行的值就为该类型最小值
                                result.pData[i].list[k] = new supportClasses.CommonStatisHistoryItem()
                                {
                                    valueTime = first.valueTime,
                                    value = Math.Round((second.value - first.value), 2)
                                };
                            }
                            xwl.RemoveAt(xwl.Count - 1);//将最后一个无用的元素移除 因为倒数第二个已经计算过了
                        }
                    }
                }

                result.success = true;
            }
            catch (Exception ex)
            {
                // pData keeps whatever groups were built before the failure.
                result.success = false;
                result.message = ex.Message;
            }

            // The result is serialized even after a failure, so the client reads success=false and
            // message from the same JSON shape.
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        #endregion

        #region 年用水量统计
        /// <summary>
        /// from:2017-10-01 00:00:00
        /// to:2017-10-02 00:00:00
        /// </summary>
        public Message GetAreaUseWaterStatis(string from, string to)
        {
            // Like the daily big-meter method, the JSON is a bare array and errors are rethrown
            // rather than reported in the body.
            List<supportClasses.CommonStatisItem> list = new List<supportClasses.CommonStatisItem>();
            try
            {
                string tableName = "";
                string onlySql = "";
                string sql = "";
                // {0} is the reading source; per 编号 and sensorid the range rise is
                // MAX(PV)-MIN(PV), which is then summed per 分区名称 through 绿化项目表 by 分区编码 and 编号.
                string useWaterArea = "select a.分区名称,SUM(e.ysl) 用水量 from 分区表 a,绿化项目表 b,(select c.编号,c.sensorid,MAX(d.PV)-MIN(d.PV) ysl \r\n                    from 绿化项目与大表关系表 c,{0} d where c.sensorid=d.SensorID and d.PT>='{1}' and d.PT<='{2}' group by c.编号,c.sensorid) e \r\n                    where a.分区编码=b.分区编码 and b.编号=e.编号 group by a.分区名称";
                string timeScale = GetTimeScale(from, to); //hour 或 day
                from = QuoteSqlValue(from);
                // to is quoted here and then parsed at the next step when the scale is "day".
                to = QuoteSqlValue(to);
                if (timeScale == "day")
                {
                    DateTime toTime = System.Convert.ToDateTime(to);
                    // Adding one hour moves, for example, "2017-10-01 23:00:00" to "2017-10-02
                    // 00:00:00", so the day loop also picks up the next day's HIS table.
                    toTime = toTime.AddHours(1);
                    to = toTime.ToString("yyyy-MM-dd HH:mm:ss");
                    DateTime fromTime = System.Convert.ToDateTime(from);
                    List<string> kjl = new List<string>();
                    // The same inclusive day loop as in GetBigMeterHourStatis; missing day tables
                    // are skipped.
                    for (DateTime start = fromTime; start.Date <= toTime.Date; start = start.AddDays(1))
                    {
                        string hisTableName = "HIS" + start.ToString("yyyyMMdd");
                        if (DataBaseHelper.ExistTable(hisTableName, ConnectionStringManager.SCADAConnectionString, out tableName))
                        {
                            kjl.Add(string.Format(@"select PV,PT,SensorID from {0} WITH (NOLOCK)", hisTableName));
                        }
                    }
                    onlySql = string.Join(" union ", kjl);
                    // The union is wrapped in parentheses so it can stand as derived table d
                    // inside the template.
                    sql = string.Format(useWaterArea, "(" + onlySql + ")", from, to);
                }
                else
                {
                    // For the other scale the bounds are used as given and HourCacheData is read
                    // directly.
                    sql = string.Format(useWaterArea, "HourCacheData", from, to);
                }

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out tableName);

                // A null table gives an empty array; rows map 分区名称 to statisName and 用水量 to a
                // value rounded to two decimals.
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        supportClasses.CommonStatisItem item = new supportClasses.CommonStatisItem()
                        {
                            statisName = DBTool.ToString(dt.Rows[i]["分区名称"]),
                            value = Math.Round(DBTool.ToDouble(dt.Rows[i]["用水量"]), 2)
                        };

                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(list), "application/json; charset=utf-8");
        }
        #endregion

        #region 分区列表
        /// <summary>
        /// Lists every row of 分区表 as code and name pairs, with no filter or order in the query.
        /// </summary>
        public Message GetAreaList()
        {
            List<supportClasses.TJArea> list = new List<supportClasses.TJArea>();
            try
            {
                string sql = "select * from 分区表";
                string tableName = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out tableName);
                // Each row's 分区编码 and 分区名称 are read through DBTool.ToString.
                foreach (DataRow row in dt.Rows)
                {
                    supportClasses.TJArea area = new supportClasses.TJArea()
                    {
                        areaCode = DBTool.ToString(row["分区编码"]),
                        areaName = DBTool.ToString(row["分区名称"])
                    };
                    list.Add(area);
                }
            }
            catch (Exception ex)
            {
                // As in the other array-returning methods, the exception leaves without a JSON
                // body.
                throw ex;
            }
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(list), "application/json; charset=utf-8");
        }
        #endregion

        #region 绿化项目用水量统计（分区2号，3号，4号）
        /// <summary>
        /// from:2017-10-01 00:00:00
        /// to:2017-10-02 00:00:00
        /// </summary>
        public Message GetGreenProjectWaterStatis(string areaCode, string from, string to)
        {
            // pData receives one group per 项目名称 within the requested 分区编码.
            supportClasses.CommonStatisHistoryResult result = new supportClasses.CommonStatisHistoryResult();
            try
            {
                string tableName = "";
                string onlySql = "";
                string timeScale = GetTimeScale(from, to); //hour 或 day
                from = QuoteSqlValue(from);
                // areaCode is quoted because it lands in '{2}', while to is rebuilt from a parsed
                // DateTime in both branches.
                areaCode = QuoteSqlValue(areaCode);
                // Placeholders: {0} bucket label, {1} reading source, {2} area code, {3} and {4}
                // the bounds, {5} the grouping key. The inner query keeps each project sensor's
                // lowest PV>0 reading per bucket, and the outer query sums those levels per
                // project and bucket.
                string sql = @"select T.项目名称,T.Ptime,SUM(T.YSL) as YSL
                            from (SELECT
	                            b.项目名称,
                                g.sensorid,
	                            {0} AS Ptime,
	                            MIN (PV) AS YSL
                            FROM
	                            分区表 a,
	                            绿化项目表 b,
	                            绿化项目与大表关系表 c,
	                            {1} g
                            WHERE
	                            a.分区编码 = b.分区编码
                            AND c.编号 = b.编号
                            AND c.sensorid = g.sensorid 
                            AND g.PV > 0 
                            AND a.分区编码 = '{2}' 
                            AND g.PT >= '{3}'
                            AND g.PT <= '{4}' 
                            GROUP BY
	                            b.项目名称,
                                g.sensorid,
	                            {5}) T
                            GROUP BY
	                            T.项目名称,
                                T.Ptime
                            order by T.Ptime";

                // Again "day" means hourly buckets from the HIS day tables.
                if (timeScale == "day")
                {
                    DateTime toTime = Convert.ToDateTime(to);
                    toTime = toTime.AddHours(1);
                    // With one extra hour the bucket after the last requested hour is fetched, so
                    // the differencing below has a following value for that hour.
                    to = toTime.ToString("yyyy-MM-dd HH:mm:ss");
                    result.minPeriod = "hh";
                    //单个分区下面包含若干绿化项目
                    DateTime fromTime = DateTime.Parse(from);
                    List<string> kjl = new List<string>();
                    for (DateTime start = fromTime; start.Date <= toTime.Date; start = start.AddDays(1))
                    {
                        string hisTableName = "HIS" + start.ToString("yyyyMMdd");
                        if (DataBaseHelper.ExistTable(hisTableName, ConnectionStringManager.SCADAConnectionString, out tableName))
                        {
                            kjl.Add(string.Format(@"select PV,PT,SensorID from {0} WITH (NOLOCK)", hisTableName));
                        }
                    }
                    onlySql = string.Join(" union ", kjl);
                    // CONVERT(VARCHAR(13), PT, 120) keeps "yyyy-mm-dd hh", so 2017-10-01 08:37:12
                    // groups under "2017-10-01 08" and is labelled "2017-10-01 08:00:00".
                    sql = string.Format(sql, "CONVERT (VARCHAR(13), g.PT, 120) + ':00:00'", "(" + onlySql + ")", areaCode, from, to, "CONVERT (VARCHAR(13), g.PT, 120)");
                }
                else
                {
                    DateTime toTime = Convert.ToDateTime(to);
                    toTime = toTime.AddDays(1);
                    // One extra day plays the same role for daily buckets, giving the last
                    // requested day a following value.
                    to = toTime.ToString("yyyy-MM-dd HH:mm:ss");
                    result.minPeriod = "DD";
                    // VARCHAR(10) with style 120 keeps "yyyy-mm-dd", so daily buckets are labelled
                    // "yyyy-mm-dd 00:00:00".
                    sql = string.Format(sql, "CONVERT (VARCHAR(10), g.PT, 120) + ' 00:00:00'", "HourCacheData", areaCode, from, to, "CONVERT (VARCHAR(10), g.PT, 120)");
                }

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out tableName);

                // Rows are grouped by 项目名称 with the same linear search as the big-meter method,
                // keeping each list in ptime order.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool isWaterSub = false;
                    foreach (supportClasses.CommonStatisHistoryData s in result.pData)
                    {
                        if (s.statisName == DBTool.ToString(dt.Rows[i]["项目名称"]))
                        {
                            isWaterSub = true;
                            supportClasses.CommonStatisHistoryItem item = new supportClasses.CommonStatisHistoryItem()
                            {
                                valueTime = DBTool.ToString(dt.Rows[i]["Ptime"]),
                                value = Math.Round(DBTool.ToDouble(dt.Rows[i]["YSL"]), 2)
                            };
                            s.list.Add(item);
                            break;
                        }
                    }
                    if (isWaterSub == false)
                    {
                        supportClasses.CommonStatisHistoryData yslType = new supportClasses.CommonStatisHistoryData()
                        {
                            statisName = DBTool.ToString(dt.Rows[i]["项目名称"])
                        };
                        supportClasses.CommonStatisHistoryItem item = new supportClasses.CommonStatisHistoryItem()
                        {
                            valueTime = DBTool.ToString(dt.Rows[i]["Ptime"]),
                            value = Math.Round(DBTool.ToDouble(dt.Rows[i]["YSL"]), 2)
                        };
                        yslType.list.Add(item);//每一个绿化项目表示一个对象，每次循环会创建一个对象，且仅会创建一次
                        result.pData.Add(yslType);
                    }
                }
                //直接用来算绿化的话  所有数据是向上累积的 应该减去倒数第二个
                for (int i = 0; i < result.pData.Count; i++)
                {
                    // Unlike GetBigMeterHourStatis, differencing runs for both scales here,
                    // because both queries return MIN(PV) levels; levels 200, 260, 300 become 60
                    // and 40, and the last point is removed.
                    List<supportClasses.CommonStatisHistoryItem> xwl = result.pData[i].list;
                    if (xwl.Count > 0)
                    {
                        for (int k = 0; k < xwl.Count - 1; k++)
                        {
                            supportClasses.CommonStatisHistoryItem first = result.pData[i].list[k];
                            supportClasses.CommonStatisHistoryItem second = result.pData[i].list[k + 1];
                            //同一类型下 下一行-上一行 第一行的值就为该类型最小值
                            result.pData[i].list[k] = new supportClasses.CommonStatisHistoryItem()
                            {
                                valueTime = first.valueTime,
                                value = Math.Round((second.value - first.value), 2)
                            };
                        }
                        xwl.RemoveAt(xwl.Count - 1);//将最后一个无用的元素移除 因为倒数第二个已经计算过了
                    }
                }
                // success is set only after the differencing completes without an exception.
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }

            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        #endregion

        #region 分区水量统计（进水量/用水量）
        /// <summary>
        /// from:2017-10-01 00:00:00
        /// to:2017-10-02 00:00:00
        /// </summary>
        public Message GetAreaWaterStatis(string areaCode, string from, string to)
        {
            // pData gets exactly two series on success: net inflow first, then project usage.
            supportClasses.CommonStatisHistoryResult result = new supportClasses.CommonStatisHistoryResult();
            try
            {
                string tableName = "";
                string onlySql = "";
                string sql1;
                string sql2;
                string timeScale = GetTimeScale(from, to); //hour 或 day
                from = QuoteSqlValue(from);
                areaCode = QuoteSqlValue(areaCode);
                // Sensors come from 分区传感器对应表 with FlowType '累计' and sensorType '流量计' or '出厂水',
                // reading PV<>0. The lowest level per sensor and bucket is summed per 计量方位,
                // negated for '出口', then summed per bucket. For example, inlet 500 and outlet 120
                // give 380; the next hour at 560 and 150 gives 410, so differencing yields 30.
                sql1 = @"SELECT
	                        S.Ptime,
	                        SUM (S.YSL) AS YSL
                        FROM
	                        (
		                        SELECT
			                        T.计量方位,
			                        T.Ptime,
			                        CASE
		                        WHEN T.[计量方位] = '出口' THEN
			                        - SUM (T.YSL)
		                        ELSE
			                        SUM (T.YSL)
		                        END AS YSL
		                        FROM
			                        (
				                        SELECT
                                            b.sensorID,
					                        b.计量方位,
					                        {0} AS Ptime,
					                        MIN (PV) AS YSL
				                        FROM
					                        分区表 a,
					                        分区传感器对应表 b,
					                        {1} g
				                        WHERE
					                        a.分区编码 = b.分区编码
				                        AND b.FlowType = '累计'
				                        AND (b.sensorType = '流量计' or b.sensorType = '出厂水') 
				                        AND b.sensorID = g.SensorID
				                        AND a.分区编码 = '{2}'
				                        AND g.PV <> 0 
				                        AND g.PT >= '{3}'
				                        AND g.PT <= '{4}'
				                        GROUP BY
                                            b.sensorID,
					                        b.计量方位,
					                        {5}
			                        ) T
		                        GROUP BY
			                        T.计量方位,
			                        T.Ptime
	                        ) S
                        GROUP BY
	                        S.Ptime
                        ORDER BY
	                        ptime";

                // This is the project query from GetGreenProjectWaterStatis with one more level
                // that sums all projects of the area per bucket, giving one level series.
                sql2 = @"SELECT R.Ptime,SUM(R.YSL) as YSL FROM
                            (
                                select T.项目名称,T.Ptime,SUM(T.YSL) as YSL
                                from (SELECT
	                                b.项目名称,
                                    g.sensorid,
	                                {0} AS Ptime,
	                                MIN (PV) AS YSL
                                FROM
	                                分区表 a,
	                                绿化项目表 b,
	                                绿化项目与大表关系表 c,
	                                {1} g
                                WHERE
	                                a.分区编码 = b.分区编码
                                AND c.编号 = b.编号 
                                AND c.sensorid = g.sensorid
                                AND a.分区编码 = '{2}'
                                AND g.PV > 0
                                AND g.PT >= '{3}'
                                AND g.PT <= '{4}'
                                GROUP BY
	                                b.项目名称,
                                    g.sensorid,
	                                {5}) T
                                GROUP BY
	                                T.项目名称,
                                    T.Ptime
                            ) R
                            GROUP BY R.Ptime
                            ORDER BY R.Ptime";
                if (timeScale == "day")
                {
                    DateTime toTime = Convert.ToDateTime(to);
                    toTime = toTime.AddHours(1);
                    // The one-hour extension gives the last requested hour a following bucket for
                    // the differencing, as in GetGreenProjectWaterStatis.
                    to = toTime.ToString("yyyy-MM-dd HH:mm:ss");
                    result.minPeriod = "hh";
                    //单个分区下面包含若干绿化项目
                    DateTime fromTime = DateTime.Parse(from);
                    List<string> kjl = new List<string>();
                    for (DateTime start = fromTime; start.Date <= toTime.Date; start = start.AddDays(1))
                    {
                        string hisTableName = "HIS" + start.ToString("yyyyMMdd");
                        if (DataBaseHelper.ExistTable(hisTableName, ConnectionStringManager.SCADAConnectionString, out tableName))
                        {
                            kjl.Add(string.Format(@"select PV,PT,SensorID from {0} WITH (NOLOCK)", hisTableName));
                        }
                    }
                    onlySql = string.Join(" union ", kjl);
                    // Both templates receive identical arguments, so both series share bucket
                    // labels, source tables and bounds.
                    sql1 = string.Format(sql1, "CONVERT (VARCHAR(13), g.PT, 120) + ':00:00'", "(" + onlySql + ")", areaCode, from, to, "CONVERT (VARCHAR(13), g.PT, 120)");
                    sql2 = string.Format(sql2, "CONVERT (VARCHAR(13), g.PT, 120) + ':00:00'", "(" + onlySql + ")", areaCode, from, to, "CONVERT (VARCHAR(13), g.PT, 120)");
                }
                else
                {
                    DateTime toTime = Convert.ToDateTime(to);
                    toTime = toTime.AddDays(1);
                    // The one-day extension gives the last requested day a following bucket.
                    to = toTime.ToString("yyyy-MM-dd HH:mm:ss");
                    result.minPeriod = "DD";
                    sql1 = string.Format(sql1, "CONVERT (VARCHAR(10), g.PT, 120) + ' 00:00:00'", "HourCacheData", areaCode, from, to, "CONVERT (VARCHAR(10), g.PT, 120)");
                    sql2 = string.Format(sql2, "CONVERT (VARCHAR(10), g.PT, 120) + ' 00:00:00'", "HourCacheData", areaCode, from, to, "CONVERT (VARCHAR(10), g.PT, 120)");
                }

                // Both queries run one after the other; an exception in either one skips all
                // series building.
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, ConnectionStringManager.SCADAConnectionString, out tableName);//没有记录 为空
                DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql2, ConnectionStringManager.SCADAConnectionString, out tableName);
                //用datetime当作类型 不是很好 有可能多个sensoreid在同一个日期中出现过 这时候会出现错误结果
                supportClasses.CommonStatisHistoryData jsl = new supportClasses.CommonStatisHistoryData() { statisName = "进水量" };
                // Rows become points in ptime order, which the differencing needs.
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    supportClasses.CommonStatisHistoryItem item = new supportClasses.CommonStatisHistoryItem()
                    {
                        valueTime = DBTool.ToString(dt1.Rows[i]["Ptime"]),
                        value = Math.Round(DBTool.ToDouble(dt1.Rows[i]["YSL"]), 2)
                    };

                    jsl.list.Add(item);
                }
                // The 进水量 group is added even when it has no points, so pData holds two groups
                // after both loops.
                result.pData.Add(jsl);
                // The 用水量 group is built from the second query the same way and added second.
                supportClasses.CommonStatisHistoryData yyl = new supportClasses.CommonStatisHistoryData() { statisName = "用水量" };
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    supportClasses.CommonStatisHistoryItem item = new supportClasses.CommonStatisHistoryItem()
                    {
                        valueTime = DBTool.ToString(dt2.Rows[i]["Ptime"]),
                        value = Math.Round(DBTool.ToDouble(dt2.Rows[i]["YSL"]), 2)
                    };

                    yyl.list.Add(item);
                }
                result.pData.Add(yyl);
                //直接用来算绿化的话  所有数据是向上累积的 应该减去倒数第二个
                for (int i = 0; i < result.pData.Count; i++)
                {
                    // Both series are turned from levels into per-bucket differences, each losing
                    // its last point.
                    List<supportClasses.CommonStatisHistoryItem> xwl = result.pData[i].list;
                    if (xwl.Count > 0)
                    {
                        for (int k = 0; k < xwl.Count - 1; k++)
                        {
                            supportClasses.CommonStatisHistoryItem first = result.pData[i].list[k];
                            supportClasses.CommonStatisHistoryItem second = result.pData[i].list[k + 1];
                            //同一类型下 下一行-上一行 第一行的值就为该类型最小值
                            result.pData[i].list[k] = new supportClasses.CommonStatisHistoryItem()
                            {
                                valueTime = first.valueTime,
                                value = Math.Round((second.value - first.value), 2)
                            };
                        }
                        xwl.RemoveAt(xwl.Count - 1);//将最后一个无用的元素移除 因为倒数第二个已经计算过了
                    }
                }
                // On success pData still holds both groups, though either list may be empty.
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        #endregion

        /// <summary>
        /// Returns null for null, otherwise doubles every single quote, so a'b becomes a''b; the
        /// callers then splice the result into a '...' literal with string.Format.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
