/*
 * Serves area leakage settings, minimum night flow (MNF) leakage records, sensor alarms and
 * monthly alarm trends for this REST service. Most methods build SQL text with inputs passed
 * through EscapeSqlLiteral and run it through DataBaseHelper. They treat a non-empty err
 * out-string as failure by throwing, and map DataTable rows to SupportClasses records with DBTool
 * conversions. Leakage rows are graded by comparing MNF with the row's 警告阈值 and 报警阈值 columns.
 * Sensor alarm methods read area-to-sensor bindings from the default database, query alarm history
 * over the SCADA connection and join the two in memory, while the trend and ratio methods merge
 * per-source helper results by x-axis label. The service allows concurrent calls, and these
 * methods work only on their parameters and locals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using CityServer.Lawer;
namespace CityServer.DMA
{
    [System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    [System.ServiceModel.ServiceBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    public partial class REST : IREST
    {

        //获取实时报警
        public List<SupportClasses.AlarmData> GetAlarmTimely(string userID, int limitCount = 0)
        {
            // Builds a fixed list of four alarm records without touching any database; each
            // alarmTime is a date counted back from today, formatted yyyy-MM-dd, with a constant
            // time of day appended, and timeDiff is matching constant text.
            var list = new List<SupportClasses.AlarmData>();
            list.Add(new SupportClasses.AlarmData() { id = "1", stationName = "巾山路", sensorName = "1#瞬时流量", alarmType = "超过低限", alarmTime = DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd") + " 12:00:02", timeDiff = "3天前" });
            list.Add(new SupportClasses.AlarmData() { id = "2", stationName = "大世界", sensorName = "2#压力计", alarmType = "超过高限", alarmTime = DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd") + " 10:00:00", timeDiff = "3天前" });
            list.Add(new SupportClasses.AlarmData() { id = "3", stationName = "万福路G", sensorName = "2256压力计", alarmType = "超过低限", alarmTime = DateTime.Now.AddDays(-5).ToString("yyyy-MM-dd") + " 08:00:00", timeDiff = "5天前" });
            list.Add(new SupportClasses.AlarmData() { id = "4", stationName = "万福路G", sensorName = "2256压力计", alarmType = "超过低限", alarmTime = DateTime.Now.AddDays(-5).ToString("yyyy-MM-dd") + " 08:00:00", timeDiff = "5天前" });


            return list;
        }

        //获取分区漏损设置值
        public SupportClasses.MNFLimitValue GetMnfLimitValue(string dmaid)
        {
            // Returned as built when no settings row matches, so callers then get an object whose
            // id and values were not set here.
            SupportClasses.MNFLimitValue val = new SupportClasses.MNFLimitValue();
            try
            {
                var err = "";
                // Looks up the settings row of one area; the id goes through EscapeSqlLiteral
                // before being placed inside the quoted literal.
                var list = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_MNF_SET where AreaID='{0}'", EscapeSqlLiteral(dmaid)), out err);

                // DataBaseHelper reports failure through the err out-parameter rather than by
                // throwing, so a non-empty message is turned into an exception here.
                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                // Only the first row is read; if several rows share the AreaID, the rest are
                // ignored.
                if (list.Rows.Count > 0)
                {
                    val.id = dmaid;
                    val.warnValue = DBTool.ToDouble(list.Rows[0]["WarnValue"]);
                    val.alarmValue = DBTool.ToDouble(list.Rows[0]["AlarmValue"]);

                }
            }
            catch (Exception ex)
            {
                // Any database or conversion error reaches the caller as an exception.
                throw ex;
            }
            return val;
        }

        //分区漏损设置
        public Status DMAMnfLimitSet(string dmaid, string warnValue, string alarmValue)
        {
            // Returned on every path; only the error branches below set statusCode and errMsg, so
            // success leaves the object as constructed.
            var status = new Status();
            try
            {
                var err = "";

                int ret = DataBaseHelper.ExecuteNonQuery(string.Format(@"merge into CIV_DMA_MNF_SET a 
using (select '{0}' id,{1} warnValue,{2} alarmValue) b on a.AreaID=b.id 
when not matched then insert(AreaID,WarnValue,AlarmValue) values(b.id,b.warnValue,b.alarmValue)
when matched then update set a.WarnValue=b.warnValue,a.AlarmValue=b.alarmValue;", EscapeSqlLiteral(dmaid), DBTool.ToDouble(warnValue), DBTool.ToDouble(alarmValue)), out err);
                // An affected-row count of zero or less counts as failure: -1002 carries the
                // database error text, and -1001 means nothing was written and no message came
                // back. -1003 below covers exceptions.
                if (ret <= 0)
                {
                    if (!string.IsNullOrEmpty(err))
                    {
                        status.statusCode = "-1002";
                        status.errMsg = err;
                    }
                    else
                    {
                        status.statusCode = "-1001";
                        status.errMsg = "设置失败";
                    }
                }
            }
            catch (Exception ex)
            {
                status.statusCode = "-1003";
                status.errMsg = ex.Message;
            }
            return status;
        }

        //根据日期查询新增漏损记录
        public List<SupportClasses.NewLeakageRecord> QueryNewLeakageByDate(string date = "")
        {
            List<SupportClasses.NewLeakageRecord> recordList = new List<SupportClasses.NewLeakageRecord>();
            try
            {
                // With no date given, the previous calendar day is queried, formatted yyyy-MM-dd.
                if (string.IsNullOrEmpty(date))
                {
                    date = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                }
                var err = "";
                // Joins alarm rows to their area and skips areas whose 是否删除 flag equals 1. Date is
                // compared with the given string as is, so the caller's format must be one the
                // database accepts.
                var dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select a.区域名称,b.* from CIV_DMA_AREA a,CIV_DMA_MNF_ALARM b where a.是否删除<>1 and a.ID=b.AreaID and Date='{0}'", EscapeSqlLiteral(date)), out err);

                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                foreach (DataRow dr in dt.Rows)
                {
                    double mnf = DBTool.ToDouble(dr["MNF"]);
                    double warnValue = DBTool.ToDouble(dr["警告阈值"]);
                    double alarmValue = DBTool.ToDouble(dr["报警阈值"]);
                    // pj grades the row: 0 when MNF is at or below 警告阈值, 1 when it is above that
                    // but not above 报警阈值, and 2 when it is above 报警阈值. With thresholds 5 and 8,
                    // MNF 5 gives 0, 6 gives 1 and 9 gives 2. If a row's 警告阈值 exceeds its 报警阈值,
                    // any MNF above 报警阈值 gets 2.
                    int pj = 0;
                    if (mnf > warnValue && mnf <= alarmValue)
                    {
                        pj = 1;
                    }
                    else if (mnf > alarmValue)
                    {
                        pj = 2;
                    }
                    // The record's date is the queried string, not a value read from the row.
                    recordList.Add(new SupportClasses.NewLeakageRecord()
                    {
                        id = DBTool.ToString(dr["AreaID"]),
                        areaName = DBTool.ToString(dr["区域名称"]),
                        mnf = mnf,
                        date = date,
                        pj = pj,
                        warnValue = warnValue,
                        alarmValue = alarmValue
                    });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return recordList;
        }

        /// <summary>
        /// 查询历史新增漏损数据
        /// </summary>
        /// <param name="name">名称模糊匹配</param>
        /// <param name="from">默认昨天</param>
        /// <param name="to">默认昨天</param>
        /// <returns>历史新增漏损数据</returns>
        public List<SupportClasses.NewLeakageRecord> QueryHisNewLeakage(string name, string from, string to)
        {
            List<SupportClasses.NewLeakageRecord> recordList = new List<SupportClasses.NewLeakageRecord>();
            try
            {
                // Both bounds get defaults only when both are empty: from becomes yesterday and to
                // the last second of that day. If just one is supplied, the other stays as given,
                // and an empty to drops the upper bound.
                if (string.IsNullOrEmpty(from) && string.IsNullOrEmpty(to))
                {
                    from = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    to = from + " 23:59:59";
                }
                var err = "";
                // Starting from 1=1 lets optional filters be appended as " and ..." and keeps the
                // WHERE clause valid when none are added.
                var condition = "1=1";
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // The name filter is a substring LIKE on 区域名称, with the escaped text placed
                    // between % wildcards.
                    condition += " and 区域名称 like '%" + EscapeSqlLiteral(name) + "%'";
                }
                // Rows come newest date first, then by the area's 排序 column. The upper bound is
                // added only when to is non-empty.
                var dt = DataBaseHelper.ExecuteDataTable(@"select a.区域名称,b.* from CIV_DMA_AREA a,CIV_DMA_MNF_ALARM b where a.是否删除<>1 and a.ID=b.AreaID and Date>='" + EscapeSqlLiteral(from) + "'" + (string.IsNullOrEmpty(to) ? "" : " and Date<='" + EscapeSqlLiteral(to) + "'") + " and " + condition + " order by Date desc,a.排序", out err);

                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                foreach (DataRow dr in dt.Rows)
                {
                    double mnf = DBTool.ToDouble(dr["MNF"]);
                    double warnValue = DBTool.ToDouble(dr["警告阈值"]);
                    double alarmValue = DBTool.ToDouble(dr["报警阈值"]);
                    // Same three-level grading as in QueryNewLeakageByDate.
                    int pj = 0;
                    if (mnf > warnValue && mnf <= alarmValue)
                    {
                        pj = 1;
                    }
                    else if (mnf > alarmValue)
                    {
                        pj = 2;
                    }
                    // Here the date is read from each row's Date column and reformatted to
                    // yyyy-MM-dd, because the range can span many days.
                    recordList.Add(new SupportClasses.NewLeakageRecord()
                    {
                        id = DBTool.ToString(dr["AreaID"]),
                        areaName = DBTool.ToString(dr["区域名称"]),
                        mnf = mnf,
                        date = Convert.ToDateTime(dr["Date"]).ToString("yyyy-MM-dd"),
                        pj = pj,
                        warnValue = warnValue,
                        alarmValue = alarmValue
                    });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return recordList;
        }

        /// <summary>
        /// 查询每个分区的最后一次最小夜间流量，用于漏损列表
        /// </summary>
        /// <returns>每个分区的最后一次最小夜间流量</returns>
        public List<SupportClasses.NewLeakageRecord> QueryLastNewLeakage()
        {
            List<SupportClasses.NewLeakageRecord> recordList = new List<SupportClasses.NewLeakageRecord>();
            try
            {
                var err = "";
                // ROW_NUMBER numbers each area's alarm rows newest Date first, and r=1 keeps one
                // row per area, its latest record. When two rows of an area share the latest Date,
                // this ordering does not fix which one is kept.
                var dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select a.区域名称,b.* from CIV_DMA_AREA a,(select *,ROW_NUMBER() over(partition by AreaID order by Date desc) r from CIV_DMA_MNF_ALARM) b where a.是否删除<>1 and a.ID=b.AreaID and b.r=1 order by b.Date desc,a.排序,b.AreaID asc"), out err);

                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                foreach (DataRow dr in dt.Rows)
                {
                    double mnf = DBTool.ToDouble(dr["MNF"]);
                    double warnValue = DBTool.ToDouble(dr["警告阈值"]);
                    double alarmValue = DBTool.ToDouble(dr["报警阈值"]);
                    int pj = 0;
                    // Same grading as the other leakage queries.
                    if (mnf > warnValue && mnf <= alarmValue)
                    {
                        pj = 1;
                    }
                    else if (mnf > alarmValue)
                    {
                        pj = 2;
                    }
                    recordList.Add(new SupportClasses.NewLeakageRecord()
                    {
                        id = DBTool.ToString(dr["AreaID"]),
                        areaName = DBTool.ToString(dr["区域名称"]),
                        mnf = mnf,
                        date = Convert.ToDateTime(dr["Date"]).ToString("yyyy-MM-dd"),
                        pj = pj,
                        warnValue = warnValue,
                        alarmValue = alarmValue
                    });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return recordList;
        }

        /// <summary>
        /// 漏损统计数据，按报警级别统计数量
        /// </summary>
        public List<SupportClasses.NewLeakageStatisRecord> StatisLastNewLeakage()
        {
            List<SupportClasses.NewLeakageStatisRecord> recordList = new List<SupportClasses.NewLeakageStatisRecord>();
            try
            {
                var err = "";
                // Same latest-record-per-area query as QueryLastNewLeakage, so the counts describe
                // only each area's most recent MNF.
                var dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select a.区域名称,b.* from CIV_DMA_AREA a,(select *,ROW_NUMBER() over(partition by AreaID order by Date desc) r from CIV_DMA_MNF_ALARM) b where a.是否删除<>1 and a.ID=b.AreaID and b.r=1 order by b.Date desc,a.排序,b.AreaID asc"), out err);

                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);

                // Both buckets are created before the loop, so the result always has two entries,
                // red (pj 2) first and yellow (pj 1) second, even when a count is zero.
                SupportClasses.NewLeakageStatisRecord redItem = new SupportClasses.NewLeakageStatisRecord() { info = "红色预警", count = 0, pj = 2 };
                SupportClasses.NewLeakageStatisRecord yellowItem = new SupportClasses.NewLeakageStatisRecord() { info = "黄色预警", count = 0, pj = 1 };

                foreach (DataRow dr in dt.Rows)
                {
                    double mnf = DBTool.ToDouble(dr["MNF"]);
                    double warnValue = DBTool.ToDouble(dr["警告阈值"]);
                    double alarmValue = DBTool.ToDouble(dr["报警阈值"]);
                    // Rows that would grade 0 go into neither bucket. Example: three areas graded
                    // 0, 1 and 2 give a red count of 1 and a yellow count of 1.
                    if (mnf > warnValue && mnf <= alarmValue)
                    {
                        yellowItem.count++;
                    }
                    else if (mnf > alarmValue)
                    {
                        redItem.count++;
                    }
                }
                recordList.AddRange(new List<SupportClasses.NewLeakageStatisRecord>() { redItem, yellowItem });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return recordList;
        }

        /// <summary>
        /// 实时查询传感器报警数据
        /// </summary>
        /// <param name="name">名称模糊匹配</param>
        public List<SupportClasses.BindSensorAlarmInfo> QueryRealTimeSensorAlarm(string name)
        {
            List<SupportClasses.BindSensorAlarmInfo> recordList = new List<SupportClasses.BindSensorAlarmInfo>();
            try
            {
                var err = "";
                string sql = "";
                // First stage: read the area-to-sensor bindings from the default database,
                // optionally narrowed by a substring match on 区域名称.
                sql = string.Format(@"select a.区域名称,b.* from CIV_DMA_AREA a,CIV_DMA_SENSOR b where a.是否删除<>1 and a.ID=b.区域ID");
                if (!string.IsNullOrEmpty(name))
                {
                    sql += " and 区域名称 like '%" + EscapeSqlLiteral(name) + "%'";
                }
                // A database error in either stage is raised as an exception rather than returned
                // as an empty list.
                var dataTable = DataBaseHelper.ExecuteDataTable(sql, out err);
                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                // Returning here also keeps the IN list of the next query from being empty.
                if (dataTable.Rows.Count <= 0)
                    return recordList;

                List<string> ids = new List<string>();
                foreach (DataRow dr in dataTable.Rows)
                {
                    // Each SensorID is escaped and wrapped in quotes, so the list joins into an IN
                    // clause of quoted literals.
                    ids.Add("'" + EscapeSqlLiteral(DBTool.ToString(dr["SensorID"])) + "'");
                }
                // Second stage, on the SCADA connection: alarms still open (EndTime is null),
                // newest first, with duration as the minutes from StartTime to the database's
                // current time.
                sql = string.Format(@"select x.name stationName,a.Name sensorName,b.*,DATEDIFF(MI,StartTime,GETDATE()) duration from Station x,Sensor a,SensorAlertHistory b where x.id=a.stationid and a.id=b.SensorID and b.SensorID in ({0}) and EndTime is null order by StartTime desc", string.Join(",", ids));
                var table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out err);
                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                if (table.Rows.Count <= 0)
                    return recordList;

                // Joins in memory by SensorID: each open alarm is paired with every binding row of
                // the same sensor, so a sensor bound to two areas yields two records. The output
                // keeps the alarm query's StartTime order, and the work grows with alarms times
                // bindings.
                foreach (DataRow dr2 in table.Rows)
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        //添加进报警数据
                        if (DBTool.ToString(dr2["SensorID"]) == DBTool.ToString(dr["SensorID"]))
                        {
                            recordList.Add(new SupportClasses.BindSensorAlarmInfo()
                            {
                                dmaid = DBTool.ToString(dr["区域ID"]),
                                areaName = DBTool.ToString(dr["区域名称"]),
                                stationName = DBTool.ToString(dr2["stationName"]),
                                sensorid = DBTool.ToString(dr["SensorID"]),
                                sensorName = DBTool.ToString(dr2["sensorName"]),
                                type = DBTool.ToString(dr["SensorType"]),
                                meterDirect = DBTool.ToString(dr["计量方位"]),
                                alarmValue = DBTool.ToDouble(dr2["Value"]),
                                limitValue = DBTool.ToDouble(dr2["LimitValue"]),
                                startTime = DBTool.ToDateString(dr2["StartTime"]),
                                flag = DBTool.ToString(dr2["Flag"]),//监测值和计算值
                                duration = DBTool.ToInt(dr2["duration"]),//报警时长
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return recordList;
        }

        /// <summary>
        /// 查询历史传感器报警数据
        /// </summary>
        /// <param name="name">名称模糊匹配</param>
        /// <param name="from">开始时间</param>
        /// <param name="to">结束时间</param>
        public List<SupportClasses.BindSensorAlarmInfo> QueryHistortySensorAlarm(string name, string from, string to)
        {
            List<SupportClasses.BindSensorAlarmInfo> recordList = new List<SupportClasses.BindSensorAlarmInfo>();
            try
            {
                var err = "";
                string sql = "";
                // Same two-stage lookup as QueryRealTimeSensorAlarm, starting from the bindings of
                // non-deleted areas.
                sql = string.Format(@"select a.区域名称,b.* from CIV_DMA_AREA a,CIV_DMA_SENSOR b where a.是否删除<>1 and a.ID=b.区域ID");
                if (!string.IsNullOrEmpty(name))
                {
                    sql += " and 区域名称 like '%" + EscapeSqlLiteral(name) + "%'";
                }
                var dataTable = DataBaseHelper.ExecuteDataTable(sql, out err);
                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                if (dataTable.Rows.Count <= 0)
                    return recordList;

                List<string> ids = new List<string>();
                foreach (DataRow dr in dataTable.Rows)
                {
                    ids.Add("'" + EscapeSqlLiteral(DBTool.ToString(dr["SensorID"])) + "'");
                }
                // The optional bounds apply only to StartTime, and either can be left out on its
                // own.
                string condition = "";
                if (!string.IsNullOrEmpty(from))
                {
                    condition += " and b.StartTime>='" + EscapeSqlLiteral(from) + "'";
                }
                if (!string.IsNullOrEmpty(to))
                {
                    condition += " and b.StartTime<='" + EscapeSqlLiteral(to) + "'";
                }
                // Only closed alarms are returned, so duration below is DATEDIFF in minutes
                // between StartTime and EndTime, counting minute boundaries crossed.
                condition += " and b.EndTime is not null";
                sql = string.Format(@"select x.name stationName,a.Name sensorName,b.*,DATEDIFF(MI,StartTime,EndTime) duration from Station x,Sensor a,SensorAlertHistory b where x.id=a.stationid and a.id=b.SensorID and b.SensorID in ({0}) {1} order by StartTime desc", string.Join(",", ids), condition);
                var table = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out err);
                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                if (table.Rows.Count <= 0)
                    return recordList;

                // Here dr is the SCADA alarm row and dr2 the binding row, the reverse of the names
                // in QueryRealTimeSensorAlarm; pairing and ordering work the same way.
                foreach (DataRow dr in table.Rows)
                {
                    foreach (DataRow dr2 in dataTable.Rows)
                    {
                        //添加进报警数据
                        if (DBTool.ToString(dr["SensorID"]) == DBTool.ToString(dr2["SensorID"]))
                        {
                            recordList.Add(new SupportClasses.BindSensorAlarmInfo()
                            {
                                dmaid = DBTool.ToString(dr2["区域ID"]),
                                areaName = DBTool.ToString(dr2["区域名称"]),
                                stationName = DBTool.ToString(dr["stationName"]),
                                sensorid = DBTool.ToString(dr2["SensorID"]),
                                sensorName = DBTool.ToString(dr["sensorName"]),
                                type = DBTool.ToString(dr2["SensorType"]),
                                meterDirect = DBTool.ToString(dr2["计量方位"]),
                                alarmValue = DBTool.ToDouble(dr["Value"]),
                                limitValue = DBTool.ToDouble(dr["LimitValue"]),
                                startTime = DBTool.ToDateString(dr["StartTime"]),
                                endTime = DBTool.ToDateString(dr["EndTime"]),
                                flag = DBTool.ToString(dr["Flag"]),//监测值和计算值
                                duration = DBTool.ToInt(dr["duration"]),//报警时长
                            });
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return recordList;
        }

        /// <summary>
        /// 漏损趋势图
        /// </summary>
        public SupportClasses.AlarmTrendData QueryAlarmTrendData(string dmaid, string month = "")
        {
            // Combines the leak-alarm and sensor-alarm trends for the same area and month. num is
            // the sum of both single-month counts, and numList holds one entry per month label
            // with both series added.
            SupportClasses.AlarmTrendData trend = new SupportClasses.AlarmTrendData();
            try
            {
                SupportClasses.AlarmTrendData newLeakTrend = QueryNewLeakTrendData(dmaid, month);
                SupportClasses.AlarmTrendData sensorAlarmTrend = QuerySensorAlarmTrendData(dmaid, month);
                trend.num = newLeakTrend.num + sensorAlarmTrend.num;
                // Copies the leak series into the result, matching entries by equal xAxis strings.
                // Items are added by reference, so the later += changes those same objects inside
                // newLeakTrend.
                foreach (var item in newLeakTrend.numList)
                {
                    bool check = false;
                    foreach (var item2 in trend.numList)
                    {
                        //加上前面趋势图的数
                        if (item2.xAxis == item.xAxis)
                        {
                            item2.yAxis += item.yAxis;
                            check = true;
                            break;
                        }
                    }
                    if (!check)
                        trend.numList.Add(item);
                }
                // Sensor months that already exist get their counts added, and new labels are
                // appended. If the sensor helper returned early because no sensors were bound, its
                // list adds nothing.
                foreach (var item in sensorAlarmTrend.numList)
                {
                    bool check = false;
                    foreach (var item2 in trend.numList)
                    {
                        //加上前面趋势图的数
                        if (item2.xAxis == item.xAxis)
                        {
                            item2.yAxis += item.yAxis;
                            check = true;
                            break;
                        }
                    }
                    if (!check)
                        trend.numList.Add(item);
                }
                // avgNum is recomputed over the merged list with integer division; totals of 30
                // across 12 months give 2.
                if (trend.numList.Count > 0)
                {
                    int numTotal = 0;
                    foreach (var item in trend.numList)
                    {
                        numTotal += DBTool.ToInt(item.yAxis);
                    }
                    trend.avgNum = numTotal / trend.numList.Count;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return trend;
        }

        /// <summary>
        /// 查询传感器报警趋势数据
        /// </summary>
        SupportClasses.AlarmTrendData QuerySensorAlarmTrendData(string dmaid, string month = "")
        {
            SupportClasses.AlarmTrendData trend = new SupportClasses.AlarmTrendData();
            try
            {
                string err;
                string sql = "";
                sql = string.Format(@"select a.区域名称,b.* from CIV_DMA_AREA a,CIV_DMA_SENSOR b where a.是否删除<>1 and a.ID=b.区域ID");
                // A blank dmaid or -1 selects the sensors of all non-deleted areas; otherwise only
                // the given area's bindings are used.
                if (!string.IsNullOrWhiteSpace(dmaid) && dmaid != "-1")
                {
                    sql += " and a.id = '" + EscapeSqlLiteral(dmaid) + "'";
                }
                var dataTable = DataBaseHelper.ExecuteDataTable(sql, out err);
                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                // No bindings means an empty trend, and the SCADA batch below is skipped.
                if (dataTable.Rows.Count <= 0)
                    return trend;

                List<string> ids = new List<string>();
                foreach (DataRow dr in dataTable.Rows)
                {
                    ids.Add("'" + EscapeSqlLiteral(DBTool.ToString(dr["SensorID"])) + "'");
                }
                //判断自然月
                if (string.IsNullOrWhiteSpace(month))
                {
                    // The default month is the previous calendar month in yyyy-MM form.
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                //当月查询的开始结束日期
                string from = month + "-01";
                // from is the first day of the month and to the first day of the next. to is an
                // exclusive bound on StartTime, so the whole last day is included. month must
                // parse as a date once -01 is appended, or Convert.ToDateTime throws.
                string to = Convert.ToDateTime(from).AddMonths(1).ToString("yyyy-MM-dd");
                // First statement of the batch: the single-month count, which becomes Tables[0].
                sql = "select count(*) num from SensorAlertHistory where SensorID in (" + string.Join(",", ids) + ") and StartTime>='" + EscapeSqlLiteral(from) + "' and StartTime<'" + to + "';";
                //最近12月查询的开始统计月份
                DateTime month_start = Convert.ToDateTime(month + "-01").AddMonths(-11);
                //最近12月查询的结束统计月份
                DateTime month_end = Convert.ToDateTime(month + "-01");
                List<string> chartSqlList = new List<string>();
                // Builds one count query per month over the twelve months ending with the chosen
                // one. The start is eleven months earlier, so the loop runs twelve times, each
                // window running from the first of a month up to the first of the next.
                while (month_start <= month_end)
                {
                    chartSqlList.Add("select count(*) num,'" + month_start.ToString("yyyy-MM") + "' month from SensorAlertHistory where SensorID in (" + string.Join(",", ids) + ") and StartTime>='" + month_start.ToString("yyyy-MM-dd") + "' and StartTime<'" + month_start.AddMonths(1).ToString("yyyy-MM-dd") + "'");

                    month_start = month_start.AddMonths(1);
                }
                // Second statement: the twelve counts joined with UNION and ordered by the yyyy-MM
                // label, which sorts chronologically; this becomes Tables[1]. UNION drops
                // duplicate rows, but every row carries a distinct month label, so none are lost.
                sql += "select * from (" + string.Join(" union ", chartSqlList) + ") x order by x.month;";
                // Both statements run as one batch over the SCADA connection, so the DataSet holds
                // the two result tables in order.
                var dataSet = DataBaseHelper.ExecuteDataSet(sql, ConnectionStringManager.SCADAConnectionString, out err);
                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    trend.num = DBTool.ToInt(dataSet.Tables[0].Rows[0]["num"]);
                }
                if (dataSet.Tables[1].Rows.Count > 0)
                {
                    int numTotal = 0;
                    foreach (DataRow dr in dataSet.Tables[1].Rows)
                    {
                        int num = DBTool.ToInt(dr["num"]);
                        numTotal += num;
                        trend.numList.Add(new SupportClasses.CommonStaData() { xAxis = DBTool.ToString(dr["month"]), yAxis = num });

                    }
                    // avgNum is the integer mean of the monthly counts; a total of 25 over 12 rows
                    // gives 2.
                    trend.avgNum = numTotal / dataSet.Tables[1].Rows.Count;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return trend;
        }

        /// <summary>
        /// 查询新增漏损趋势数据
        /// </summary>
        SupportClasses.AlarmTrendData QueryNewLeakTrendData(string dmaid, string month = "")
        {
            SupportClasses.AlarmTrendData trend = new SupportClasses.AlarmTrendData();
            try
            {
                string err, sql, condition;
                sql = "";
                condition = "1=1";
                // A blank dmaid or -1 means all areas; otherwise the area filter enters the EXISTS
                // subquery through condition.
                if (!string.IsNullOrWhiteSpace(dmaid) && dmaid != "-1")
                {
                    condition += " and b.id = '" + EscapeSqlLiteral(dmaid) + "'";
                }
                //判断自然月
                if (string.IsNullOrWhiteSpace(month))
                {
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                //当月查询的开始结束日期
                string from = month + "-01";
                string to = Convert.ToDateTime(from).AddMonths(1).ToString("yyyy-MM-dd");
                // Counts the month's MNF alarm rows whose area exists and is not deleted. EXISTS
                // only tests the area, so each alarm row is counted once.
                sql = "select count(*) num from CIV_DMA_MNF_ALARM a where EXISTS (select 1 from CIV_DMA_AREA b where b.是否删除<>1 and a.AreaID=b.id and " + condition + ") and a.Date>='" + EscapeSqlLiteral(from) + "' and a.Date<'" + to + "';";
                //最近12月查询的开始统计月份
                DateTime month_start = Convert.ToDateTime(month + "-01").AddMonths(-11);
                //最近12月查询的结束统计月份
                DateTime month_end = Convert.ToDateTime(month + "-01");
                List<string> chartSqlList = new List<string>();
                // Uses the same twelve-month window and yyyy-MM labels as the sensor trend, so the
                // two series line up when QueryAlarmTrendData merges them.
                while (month_start <= month_end)
                {
                    chartSqlList.Add("select count(*) num,'" + month_start.ToString("yyyy-MM") + "' month from CIV_DMA_MNF_ALARM a where EXISTS (select 1 from CIV_DMA_AREA b where b.是否删除<>1 and a.AreaID=b.id and " + condition + ") and a.Date>='" + month_start.ToString("yyyy-MM-dd") + "' and a.Date<'" + month_start.AddMonths(1).ToString("yyyy-MM-dd") + "'");

                    month_start = month_start.AddMonths(1);
                }
                sql += "select * from (" + string.Join(" union ", chartSqlList) + ") x order by x.month;";
                // This batch runs on the default connection, where the other leakage queries here
                // read CIV_DMA_MNF_ALARM.
                var dataSet = DataBaseHelper.ExecuteDataSet(sql, out err);
                if (!string.IsNullOrEmpty(err))
                    throw new Exception(err);
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    trend.num = DBTool.ToInt(dataSet.Tables[0].Rows[0]["num"]);
                }
                if (dataSet.Tables[1].Rows.Count > 0)
                {
                    int numTotal = 0;
                    foreach (DataRow dr in dataSet.Tables[1].Rows)
                    {
                        int num = DBTool.ToInt(dr["num"]);
                        numTotal += num;
                        trend.numList.Add(new SupportClasses.CommonStaData() { xAxis = DBTool.ToString(dr["month"]), yAxis = num });

                    }
                    trend.avgNum = numTotal / dataSet.Tables[1].Rows.Count;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return trend;
        }

        /// <summary>
        /// 查询报警数量占比数据
        /// </summary>
        public List<SupportClasses.CommonStaData> QueryAlarmNumRatio(string level, string month)
        {
            List<SupportClasses.CommonStaData> catelist;
            try
            {

                // The leak list is the base and is returned after being changed in place. level
                // and month are passed unchanged to both helpers.
                catelist = QueryNewLeakNumRatio(level, month);

                var catelist2 = QuerySensorAlarmNumRatio(level, month);
                // Sensor entries whose xAxis matches a leak entry are added to it; other entries
                // are appended at the end.
                foreach (var item in catelist2)
                {
                    bool check = false;
                    foreach (var item2 in catelist)
                    {
                        //加上前面统计的数
                        if (item2.xAxis == item.xAxis)
                        {
                            item2.yAxis += item.yAxis;
                            check = true;
                            break;
                        }
                    }
                    if (!check)
                        catelist.Add(item);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return catelist;
        }
    }
}
