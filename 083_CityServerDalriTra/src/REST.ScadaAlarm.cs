/*
 * Serves SCADA station readings, historical series and alarm information to the REST service, each
 * method filling a result object. Some methods build fixed, in-memory data. The others query the
 * SCADA or patrol database, through GetScadaTable or through DataBaseHelper with a connection
 * string from ConnectionStringManager. The two history methods ask GetTimeScale whether the span
 * is a day: if so they return raw rows, otherwise hourly averages, and minPeriod tells the caller
 * which. The real-time method runs two queries in a fixed order: first the stations of one type,
 * then the sensors of exactly those stations. It then groups the sensors per station and gives
 * each an alarm code. Most methods report failure through success and message instead of throwing;
 * GetWaterLevels and UpdateUserStateByKFGD let exceptions reach the caller.
 */
using CityServer.Lawer;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {

        #region 公共方法

        /// <summary>
        /// Builds a result from constants alone, with no database access: two stations, each
        /// holding the same six sensor kinds in the same order.
        /// </summary>
        private GetRealTimeScadaResult GetRealTimeScada1(string category)
        {
            GetRealTimeScadaResult result = new GetRealTimeScadaResult();
            // The loop runs for i = 1 and i = 2 only, so the station IDs are 1000 and 1001 and the
            // names are "1#" and "2#".
            for (int i = 1; i < 3; i++)
            {
                RealTimeScadaStation stationItem = new RealTimeScadaStation();
                stationItem.stationID = 999 + i;
                stationItem.stationName = i + "#";
                stationItem.stationNo = "";
                // Only these two branches can be reached under the loop bounds, so every station
                // gets coordinates.
                if (i == 1)
                {
                    stationItem.x = 148305.7124;
                    stationItem.y = 305374.2575;
                }
                else if (i == 2)
                {
                    stationItem.x = 146924.4791;
                    stationItem.y = 304298.5505;
                }
                SensorData yaliData = new SensorData();
                // Each sensor kind adds i to its own base number, which keeps IDs apart across
                // kinds. Pressure gets 1000/1001, flow 1011/1012, pH 1016/1017, turbidity
                // 1021/1022, chlorine 1026/1027 and level 1031/1032.
                yaliData.sensorID = (999 + i).ToString();
                yaliData.sensorName = i + "#" + "压力";
                yaliData.sensorEnglishName = i + "#" + "压力";
                yaliData.sensorTypeName = "压力";
                // Every sensor built here has both limits set to NaN, not 0.
                yaliData.lowerLimit = double.NaN;
                yaliData.upperLimit = double.NaN;
                yaliData.unit = "MPa";
                yaliData.lastTime = "2015-12-17 10:00:00";
                // The value depends on i: 1.21 for station 1 and 2.21 for station 2.
                yaliData.lastValue = 0.21 + i;
                yaliData.style = "标签";
                yaliData.format = "";

                SensorData shunliuData = new SensorData();
                shunliuData.sensorID = (1010 + i).ToString();
                shunliuData.sensorName = i + "#" + "瞬流";
                shunliuData.sensorEnglishName = i + "#" + "瞬流";
                shunliuData.sensorTypeName = "瞬流";
                shunliuData.lowerLimit = double.NaN;
                shunliuData.upperLimit = double.NaN;
                shunliuData.unit = "m3/h";
                shunliuData.lastTime = "2015-12-17 10:00:00";
                // The flow value rises by 10 per station: 1036.7 and 1046.7.
                shunliuData.lastValue = 1026.7 + i * 10;
                shunliuData.style = "标签";
                shunliuData.format = "";

                SensorData pHData = new SensorData();
                pHData.sensorID = (1015 + i).ToString();
                pHData.sensorName = i + "#" + "PH";
                pHData.sensorEnglishName = i + "#" + "PH";
                pHData.sensorTypeName = "PH";
                pHData.lowerLimit = double.NaN;
                pHData.upperLimit = double.NaN;
                pHData.unit = "";
                pHData.lastTime = "2015-12-17 10:00:00";
                // pH gives 7.1 and 7.2.
                pHData.lastValue = 7 + i * 0.1;
                pHData.style = "标签";
                pHData.format = "";

                SensorData zhuoduData = new SensorData();
                zhuoduData.sensorID = (1020 + i).ToString();
                zhuoduData.sensorName = i + "#" + "浊度";
                zhuoduData.sensorEnglishName = i + "#" + "浊度";
                zhuoduData.sensorTypeName = "浊度";
                zhuoduData.lowerLimit = double.NaN;
                zhuoduData.upperLimit = double.NaN;
                zhuoduData.unit = "NTU";
                zhuoduData.lastTime = "2015-12-17 10:00:00";
                zhuoduData.lastValue = 0.12 + i * 0.1;
                zhuoduData.style = "标签";
                zhuoduData.format = "";

                SensorData yuluData = new SensorData();
                yuluData.sensorID = (1025 + i).ToString();
                yuluData.sensorName = i + "#" + "余氯";
                yuluData.sensorEnglishName = i + "#" + "余氯";
                yuluData.sensorTypeName = "余氯";
                yuluData.lowerLimit = double.NaN;
                yuluData.upperLimit = double.NaN;
                yuluData.unit = "mg/L";
                yuluData.lastTime = "2015-12-17 10:00:00";
                // Chlorine gives 50.83 and 100.83, because i is multiplied by 50.
                yuluData.lastValue = 0.83 + i * 50;
                yuluData.style = "标签";
                yuluData.format = "";

                SensorData yewiData = new SensorData();
                yewiData.sensorID = (1030 + i).ToString();
                yewiData.sensorName = i + "#" + "液位";
                yewiData.sensorEnglishName = i + "#" + "液位";
                yewiData.sensorTypeName = "液位";
                yewiData.lowerLimit = double.NaN;
                yewiData.upperLimit = double.NaN;
                yewiData.unit = "m";
                yewiData.lastTime = "2015-12-17 10:00:00";
                // Level gives 4.1 and 6.1.
                yewiData.lastValue = 2.1 + i * 2;
                yewiData.style = "标签";
                yewiData.format = "";

                // The order of these Add calls is the order in which clients receive the sensors:
                // pressure, flow, pH, turbidity, chlorine, level.
                stationItem.sensorItemList.Add(yaliData);
                stationItem.sensorItemList.Add(shunliuData);
                stationItem.sensorItemList.Add(pHData);
                stationItem.sensorItemList.Add(zhuoduData);
                stationItem.sensorItemList.Add(yuluData);
                stationItem.sensorItemList.Add(yewiData);
                result.stationItemList.Add(stationItem);
            }
            // success is set only after both stations have been added to the list.
            result.success = true;
            return result;
        }

        /// <summary>
        /// Returns one sensor's history between two times. GetTimeScale decides between raw rows
        /// and hourly averages. Any exception becomes success = false with the exception text in
        /// message.
        /// </summary>
        public GetHistoryScadaResult GetHistoryScada(string sensorID, string from, string to)
        {
            GetHistoryScadaResult result = new GetHistoryScadaResult();
            try
            {
                string sql = "";

                // A "day" scale returns every stored reading, and minPeriod "mm" marks
                // minute-level points. Any other scale uses the grouped query, and minPeriod "hh"
                // marks hourly points.
                if (GetTimeScale(from, to) == "day")
                {
                    result.minPeriod = "mm";
                    sql = @"select * from HIS 
                                        where SensorID = {0}
                                        and valueTime >= '{1}' and valueTime <= '{2}' 
                                        order by ValueTime";
                }
                else
                {
                    result.minPeriod = "hh";
                    // The hour bucket is built as text "Y-M-D H:00:00" and converted with style
                    // 120. A reading at 10:37 is averaged with all others from 10:00 to 10:59 and
                    // reported at 10:00. The alias keeps the column names ValueTime and Value, the
                    // same as the raw query.
                    sql = @"select CONVERT(datetime,CAST(YEAR(ValueTime) as varchar(10))+'-'
                                        +CAST(MONTH(ValueTime) as varchar(10))+'-'+CAST(DAY(ValueTime) as 
                                        varchar(10))+' '+CAST(DATEPART(HH,ValueTime) as varchar(10))+':00:00',120) as 
                                        ValueTime,AVG(Value) as Value from HIS 
                                        where SensorID = {0} and ValueTime >= '{1}' and ValueTime <= '{2}' 
                                        GROUP BY YEAR(ValueTime),MONTH(ValueTime),DAY(ValueTime),DATEPART(HH,ValueTime) 
                                        order by ValueTime";
                }
                // If sensorID does not parse as an integer, TryParse leaves sensorNo at 0. Because
                // {0} receives a number, it needs no quotes.
                int sensorNo;
                int.TryParse(sensorID, out sensorNo);
                // A null from or to becomes an empty string, and single quotes are doubled. Both
                // templates use the same three placeholders, so this one Format call serves either
                // branch.
                sql=string.Format(sql, sensorNo, (from ?? "").Replace("'", "''"), (to ?? "").Replace("'", "''"));
                DataTable dt = GetScadaTable(sql);
                for(int i=0;i<dt.Rows.Count;i++)
                {
                    HistoryScadaItem item=new HistoryScadaItem();
                    // Both query shapes expose ValueTime and Value, so one loop reads either. ""
                    // and 0 are passed as the fallbacks for each cell.
                    item.valueTime=QuickConvert.ToStringSafe(dt.Rows[i]["ValueTime"],"");
                    item.value=QuickConvert.ToDouble(dt.Rows[i]["Value"],0);
                    result.itemList.Add(item);
                }
                result.success = true;
            }
            catch (Exception ex)
            {
                // Items added before the exception stay in itemList, but success reports false.
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Lists the latest level readings by joining station type, station, sensor type, sensor
        /// and real-time value. Rows are kept only for the station type '水体' and the sensor types
        /// '液位' or '水位'. Only three fields of each SensorData are filled.
        /// </summary>
        public List<SensorData> GetWaterLevels()
        {
            List<SensorData> list = new List<SensorData>();
            try
            {
                string sql = string.Format(@"select b.Name StationName,d.*,e.* from StationType a,Station b,SensorType c,Sensor d,SensorRealTime e where a.ID=b.StationTypeID and b.ID=d.StationID and d.SensorTypeID=c.ID and d.ID=e.SensorID and a.Name='水体' and (c.Name ='液位' or c.Name ='水位')");
                DataTable dt = GetScadaTable(sql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    SensorData data = new SensorData();
                    // sensorName receives the StationName column, not the sensor's own name.
                    data.sensorName=QuickConvert.ToStringSafe(dt.Rows[i]["StationName"],"");
                    data.lastValue=QuickConvert.ToDouble(dt.Rows[i]["LastValue"],0);
                    data.lastTime=QuickConvert.ToStringSafe(dt.Rows[i]["LastTime"],"");
                    list.Add(data);
                }
                
            }
            catch (Exception ex)
            {
                // Exceptions reach the caller here instead of being reported in a result object.
                throw ex;
            }
            return list;
        }

        /// <summary>
        /// 更新用户报装数据，把开工单结束的改为使用状态=已开通
        /// </summary>
        public void UpdateUserStateByKFGD()
        {
            // Sets the usage state of user records from finished service-workflow events. This
            // runs as one UPDATE across tables qualified with TJPATROL and stcswgw.
            try
            {
                string errMsg = "";
                // A row is updated only when its event is marked '已处理' and the event's room number
                // matches the user number. The new state depends on the workflow name: '再生水关停'
                // sets '未开通' and '再生水开通' sets '已开通'.
                if (DataBaseHelper.ExecuteNonQuery(@"update t2 
                                                    set t2.使用状态=
                                                    CASE 
                                                    when t3.流程名称='再生水关停' then '未开通' 
                                                    when t3.流程名称='再生水开通' then '已开通' end
                                                    from TJPATROL.dbo.客服事件表 t1,stcswgw.dbo.MA29 t2,
                                                    TJPATROL.dbo.工单流程状态表 t3 
                                                    where 
                                                    t1.事件编号=t3.事件编号 
                                                    and t1.房间编号=t2.用户编号 
                                                    and t1.事件状态='已处理' and t3.流程名称 in ('再生水开通','再生水关停')",
                                                    ConnectionStringManager.PatrolConnectionString,
                                                    out errMsg
                                                    ) <= 0)
                {
                    // A result of zero or fewer rows is treated as a failure. An update that
                    // matches nothing therefore throws too, with errMsg as the text, which may be
                    // empty.
                    throw new Exception(errMsg);
                }
            }
            catch (Exception ex)
            {
              // The exception is rethrown, so callers must handle both database errors and the
              // zero-row case.
              throw ex;
            }
        }

       //获取scada实时数据(新版)
        public StationExScadaData GetRealtimeScadaDataExByStationTypeName(string stationTypeName)
        {
            // Works in stages, and each one can end the call with success = false and a message:
            // check the input, load stations of the type, load their visible sensors, group the
            // sensors by station, then pair each group with its station.
            StationExScadaData ret = new StationExScadaData();
            try
            {
                // A null or empty type name stops the call before any query runs.
                if (string.IsNullOrEmpty(stationTypeName))
                {
                    ret.message = "站点类型不能为空";
                    ret.success = false;
                    return ret;
                }
                string errMsg = "";
                // Station, division and project are joined with left joins, so a station with no
                // division or project still appears. StationType is an inner join filtered by
                // name, with single quotes in the name doubled.
                DataTable stationTable = DataBaseHelper.ExecuteDataTable(string.Format(@"
                            select x1.*,x4.Name stationTypeName,x2.分区名称,x3.项目名称 from Station x1 left join 分区表 
                            x2 on x1.DivisionID =CAST(x2.OID as varchar(50)) left join 绿化项目表 x3 
                            on x1.项目编号=x3.编号,StationType x4 where x1.StationTypeID=x4.ID and x4.Name='{0}'", stationTypeName.Replace("'", "''")),
                                                            ConnectionStringManager.SCADAConnectionString, out errMsg);
                // The helper reports problems through errMsg, so errMsg is checked before the
                // returned table is used.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    ret.message = errMsg;
                    ret.success = false;
                    return ret;
                }
                // Finding no stations is a failure, not an empty success.
                if (stationTable == null || stationTable.Rows.Count <= 0)
                {
                    ret.message = "查询站点为空";
                    ret.success = false;
                    return ret;
                }
                List<StationExData> stationList = new List<StationExData>();
                List<string> stationIDList = new List<string>();
                for (int i = 0; i < stationTable.Rows.Count; i++)
                {
                    StationExData data = new StationExData();
                    data.stationID = stationTable.Rows[i]["ID"].ToString();
                    data.stationTypeID = stationTable.Rows[i]["StationTypeID"].ToString();
                    data.stationName = stationTable.Rows[i]["Name"].ToString();
                    data.stationNO = stationTable.Rows[i]["StationNO"].ToString();
                    data.areaName = stationTable.Rows[i]["areaName"].ToString();
                    data.stationTypeName = stationTable.Rows[i]["stationTypeName"].ToString();
                    data.address = stationTable.Rows[i]["Address"].ToString();
                    data.x = QuickConvert.ToDouble(stationTable.Rows[i]["X"],0);
                    data.y = QuickConvert.ToDouble(stationTable.Rows[i]["Y"], 0);
                    data.minScale = QuickConvert.ToDouble(stationTable.Rows[i]["MinScale"],0);
                    data.maxScale = QuickConvert.ToDouble(stationTable.Rows[i]["MaxScale"], 0);
                    data.gongyitu = stationTable.Rows[i]["Gongyitu"].ToString();
                    data.width = QuickConvert.ToInt32(stationTable.Rows[i]["Width"],0);
                    data.height = QuickConvert.ToInt32(stationTable.Rows[i]["Height"],0);
                    data.areaName = stationTable.Rows[i]["分区名称"].ToString();
                    data.projectName = stationTable.Rows[i]["项目名称"].ToString();
                    // The IDs are kept as strings to build the IN list of the sensor query and,
                    // later, to match the dictionary keys.
                    stationIDList.Add(stationTable.Rows[i]["ID"].ToString());
                    stationList.Add(data);
                }

                // Each ID is quoted and followed by a comma. IDs 5 and 7 give "'5','7',", and
                // TrimEnd then removes the last comma. The list is never empty, because an empty
                // station table has already returned.
                string strIDList = string.Empty;
                foreach (string id in stationIDList)
                {
                    strIDList += "'" + id + "',";
                }
                strIDList = strIDList.TrimEnd(',');

                // digit becomes -1 when the sensor type has no DecimalPoint. ifDelay becomes -1
                // when the sensor has no Delay, 1 when the minutes since LastTime reach Delay, and
                // 0 otherwise. The left join to SensorRealTime keeps sensors that have no current
                // value. Sensors are dropped only when tipvisible is 0.
                DataTable sensorTable = DataBaseHelper.ExecuteDataTable(@"select t1.*,t2.*,t3.Name sensorTypeName,t3.unit,case when t3.DecimalPoint is null then -1 else t3.DecimalPoint end digit,case when (t1.Delay is null) then -1 ELSE (case when DATEDIFF(minute,t2.LastTime,getdate()) >= t1.Delay then 1 else 0 end) END ifDelay from sensor t1 left join SensorRealTime t2 on t1.ID = t2.SensorID left join SensorType t3 on t1.sensorTypeID = t3.ID where t1.stationID in (" + strIDList + @") and (t1.tipvisible<>0 or t1.tipvisible is null)",
                                                                            ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    ret.message = errMsg;
                    ret.success = false;
                    return ret;
                }
                if (sensorTable == null || sensorTable.Rows.Count <= 0)
                {
                    ret.message = "查询指标为空";
                    ret.success = false;
                    return ret;
                }


                // Groups sensors by the StationID text, so each station's list keeps the row order
                // of the query.
                Dictionary<string, List<SensorData>> dicList = new Dictionary<string, List<SensorData>>();
                for (int i = 0; i < sensorTable.Rows.Count; i++)
                {
                    string dicStationID = sensorTable.Rows[i]["StationID"].ToString();
                    int digit = QuickConvert.ToInt32(sensorTable.Rows[i]["digit"], 0);
                    // A non-negative digit rounds the value and both limits to the same precision,
                    // so the alarm test compares like with like. With digit 2, 3.14159 becomes
                    // 3.14. A digit above 15 makes Math.Round throw, which the outer catch turns
                    // into a failed result.
                    double lastValue = digit < 0 ? QuickConvert.ToDouble(sensorTable.Rows[i]["LastValue"], 0) : Math.Round(QuickConvert.ToDouble(sensorTable.Rows[i]["LastValue"], 0), digit);
                    double upLimit = digit < 0 ? QuickConvert.ToDouble(sensorTable.Rows[i]["uplimit"], 0) : Math.Round(QuickConvert.ToDouble(sensorTable.Rows[i]["uplimit"], 0), digit);
                    double downLimit = digit < 0 ? QuickConvert.ToDouble(sensorTable.Rows[i]["lowlimit"], 0) : Math.Round(QuickConvert.ToDouble(sensorTable.Rows[i]["lowlimit"], 0), digit);
                    SensorData sensorData = new SensorData();
                    sensorData.stationID = dicStationID;
                    sensorData.sensorID = sensorTable.Rows[i]["ID"].ToString();
                    sensorData.sensorName = sensorTable.Rows[i]["Name"].ToString();
                    // An empty ShortName falls back to the full sensor name.
                    sensorData.sensorShortName = string.IsNullOrEmpty(sensorTable.Rows[i]["ShortName"].ToString()) ? sensorTable.Rows[i]["Name"].ToString() : sensorTable.Rows[i]["ShortName"].ToString();
                    sensorData.sensorTypeName = sensorTable.Rows[i]["sensorTypeName"].ToString();
                    sensorData.lastValue = lastValue;
                    sensorData.lastTime = sensorTable.Rows[i]["LastTime"].ToString();
                    sensorData.unit = sensorTable.Rows[i]["unit"].ToString();
                    //大于最大值报警 小于最小值报警  等于0不报警
                    if (QuickConvert.ToInt32(sensorTable.Rows[i]["ifDelay"], 0) == 1)
                    {
                        // Staleness is tested first, so a delayed reading reports 3 even when its
                        // value is also out of range.
                        sensorData.alarm = 3;
                    }
                    else
                    {
                        // The low limit is checked before the high limit. With limits 0.5 and 2, a
                        // value of 0.3 gives 1 and a value of 2.4 gives 2. A missing limit reads
                        // as 0 through the fallback and so never raises an alarm.
                        if (!downLimit.Equals(0) && lastValue < downLimit)
                        {
                            sensorData.alarm = 1;
                        }
                        else if (!upLimit.Equals(0) && lastValue > upLimit)
                        {
                            sensorData.alarm = 2;
                        }
                        else
                        {
                            sensorData.alarm = 0;
                        }
                    }
                    // The first sensor seen for a station creates its list; later ones append to
                    // it.
                    if (dicList.ContainsKey(dicStationID))
                    {
                        dicList[dicStationID].Add(sensorData);
                    }
                    else
                    {
                        List<SensorData> temp = new List<SensorData>();
                        temp.Add(sensorData);
                        dicList.Add(dicStationID, temp);
                    }
                }

                // Only stations that have at least one sensor group reach ret.stationList;
                // stations with no visible sensors are left out. Each pairing stops at the first
                // station with a matching ID.
                foreach (KeyValuePair<string, List<SensorData>> kvp in dicList)
                {
                    foreach (StationExData sdata in stationList)
                    {
                        // stationID is already a string, so the match is plain text equality
                        // between the Station.ID and Sensor.StationID values as the DataRows
                        // render them.
                        if (kvp.Key.Equals(sdata.stationID.ToString()))
                        {
                            ret.stationList.Add(sdata, kvp.Value);
                            break;
                        }
                    }
                }

                ret.success = true;
            }
            catch (Exception ex)
            {
                // A failure here can leave some stations already added to ret.stationList.
                ret.success = false;
                ret.message = ex.Message;
            }
            return ret;
        }

        //获得报警数据
        public AlarmInfoData GetAlarmInfo()
        {
            // Returns three alarm items. Their times are set relative to the current clock and
            // their values are drawn from a Random.
            AlarmInfoData returnData = new AlarmInfoData();

            DateTime current = DateTime.Now;
            // A new Random is created on every call, so values change between calls.
            Random random = new Random();

            // random.Next(1, 2) always returns 1 because the upper bound is exclusive, so this
            // alarm is always one hour old. Its value lies between 210 and 349.
            AlarmInfoItem item1 = new AlarmInfoItem()
            {
                id = "1",
                alarmTime = current.AddHours(-1 * random.Next(1, 2)).ToString("yyyy-MM-dd HH:mm"),
                alarmValue = Convert.ToString(random.Next(210, 350)), //压力
                duration = "30",
                alarmInfo = "超过最大阈值",
                lowLimit = "195",
                upLimit = "210",
                monitorPoint = "出厂点",
                index = "出厂压力",
                x = "146277.59098",
                y = "302481.0193"
            };

            // Next(1, 3) returns 1 or 2, so the time is 15 or 30 minutes back. The value is 0, 1
            // or 2.
            AlarmInfoItem item2 = new AlarmInfoItem()
            {
                id = "2",
                alarmTime = current.AddMinutes(-15 * random.Next(1, 3)).ToString("yyyy-MM-dd HH:mm"),
                alarmValue = Convert.ToString(random.Next(0, 3)),//液位
                duration = "15.7",
                alarmInfo = "低于最小阈值",
                lowLimit = "3",
                upLimit = "7",
                monitorPoint = "清水池",
                index = "液位",
                x = "146230.67098",
                y = "302136.9193"
            };

            // The time is 10 or 20 minutes back, and the value lies between 100 and 199.
            AlarmInfoItem item3 = new AlarmInfoItem()
            {
                id = "3",
                alarmTime = current.AddMinutes(-10 * random.Next(1, 3)).ToString("yyyy-MM-dd HH:mm"),
                alarmValue = Convert.ToString(random.Next(100, 200)), //压力
                duration = "20",
                alarmInfo = "超过最大阈值",
                lowLimit = "80",
                upLimit = "100",
                monitorPoint = "宜和澜岸总表",
                index = "压力",
                x = "146762.67098",
                y = "300291.9193"
            };

            // Items are returned in the order 1, 2, 3.
            returnData.alarmInfoList.AddRange(new AlarmInfoItem[] { item1, item2, item3 });
            returnData.message = "";
            returnData.success = true;

            return returnData;
        }

       

        /// <summary>
        /// 设定标记已处理
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool SetMarkProcessed(string id)
        {
            // Returns true for any id, without reading or writing data.
            return true;
        }

        /// <summary>
        /// Returns a fixed list of four sensors, optionally narrowed by a search key.
        /// </summary>
        public AlarmSensorData GetSensorInfo(string key)
        {
            AlarmSensorData data = new AlarmSensorData();


            List<SensorItem> list = new List<SensorItem>()
            {
                new SensorItem(){sensorId="1",sensorName="进厂水压力",stationName="水厂",unit="Mpa",upLimit="210",lowLimit="180"},
                new SensorItem(){sensorId="2",sensorName="进厂水PH",stationName="水厂",unit="-",upLimit="8",lowLimit="5"},
                new SensorItem(){sensorId="3",sensorName="总表压力",stationName="宜和澜岸总表",unit="Mpa",upLimit="190",lowLimit="130"},
                new SensorItem(){sensorId="4",sensorName="总表PH",stationName="宜和澜岸总表",unit="-",upLimit="7",lowLimit="3"}
            };

            data.sensorList = list;
            // A null or empty key returns all four sensors.
            if (!string.IsNullOrEmpty(key))
            {
                // String.Contains compares ordinally and is case-sensitive. The key "PH" matches
                // sensors 2 and 4, while "ph" matches none. The match can be on either the sensor
                // name or the station name.
                list = list.FindAll(t =>
                {
                    return t.sensorName.Contains(key) || t.stationName.Contains(key);
                });
            }
            data.sensorList = list;

            data.message = "";
            data.success = true;

            return data;
        }

        /// <summary>
        /// 设定报警的上下限值
        /// </summary>
        /// <param name="id"></param>
        /// <param name="uplimit"></param>
        /// <param name="lowlimit"></param>
        /// <returns></returns>
        public bool SetAlarmValue(string id, string uplimit, string lowlimit)
        {
            // Returns true for any arguments; no limit is stored.
            return true;
        }
      

        /// <summary>
        /// 获取报警历史记录
        /// </summary>
        /// <returns></returns>
        public AlarmInfoData GetAlarmHistoryInfo(string dateFrom, string dateTo, string station, string state, int startRcd, int endRcd)
        {
            // Starts from the full in-memory history and narrows it with each filter that is
            // given, one after another. Each FindAll returns a new list.
            AlarmInfoData returnData = GetAlarmHistoryData();

            List<AlarmInfoItem> list = returnData.alarmInfoList;

            // If dateFrom does not parse, dtf stays DateTime.MinValue and every item passes this
            // filter.
            if (!string.IsNullOrEmpty(dateFrom))
            {
                DateTime dtf = new DateTime();
                DateTime.TryParse(dateFrom, out dtf);
                // Each alarmTime string is parsed with DateTime.Parse under the current culture
                // when the filter runs.
                list = list.FindAll(t => { return DateTime.Parse(t.alarmTime) >= dtf; });
            }

            if (!string.IsNullOrEmpty(dateTo))
            {
                DateTime dtt = new DateTime();
                DateTime.TryParse(dateTo, out dtt);
                // Moving the cut-off to midnight of the following day makes a date-only dateTo
                // include that whole day. If dateTo does not parse, the cut-off becomes the second
                // day of year 1, and every item is excluded.
                dtt = dtt.AddDays(1);
                list = list.FindAll(t => { return DateTime.Parse(t.alarmTime) < dtt; });
            }

            if (!string.IsNullOrEmpty(station))
            {
                // A station filter keeps items whose monitorPoint contains the text, using
                // culture-sensitive IndexOf.
                list = list.FindAll(t => { return t.monitorPoint.IndexOf(station) >= 0; });
            }

            if (!string.IsNullOrEmpty(state))
            {
                // State must match exactly, for example '已处理' or '未处理'.
                list = list.FindAll(t => { return t.state == state; });
            }

            // The filtered list replaces the full list on the returned object.
            returnData.alarmInfoList = list;
            returnData.message = "";
            returnData.success = true;

            return returnData;
        }

        private AlarmInfoData GetAlarmHistoryData()
        {
            // Builds three history items with fixed times and states; two are '已处理' and one is
            // '未处理'.
            AlarmInfoData data = new AlarmInfoData();

            AlarmInfoItem item1 = new AlarmInfoItem()
            {
                id = "1",
                alarmTime = "2016-7-25 10:00",
                alarmValue = "250",
                duration = "30",
                alarmInfo = "超过最大阈值",
                lowLimit = "195",
                upLimit = "210",
                monitorPoint = "出厂点",
                index = "出厂压力",
                state = "已处理",
                x = "146277.59098",
                y = "302481.0193"
            };

            AlarmInfoItem item2 = new AlarmInfoItem()
            {
                id = "2",
                alarmTime = "2016-8-3 13:00",
                alarmValue = "2.5",
                duration = "15.7",
                alarmInfo = "低于最小阈值",
                lowLimit = "3",
                upLimit = "7",
                monitorPoint = "清水池",
                index = "液位",
                state = "已处理",
                x = "146230.67098",
                y = "302136.9193"
            };

            AlarmInfoItem item3 = new AlarmInfoItem()
            {
                id = "3",
                alarmTime = "2016-8-20 13:00",
                alarmValue = "175",
                duration = "20",
                alarmInfo = "超过最大阈值",
                lowLimit = "80",
                upLimit = "100",
                monitorPoint = "宜和澜岸总表",
                index = "压力",
                state = "未处理",
                x = "146762.67098",
                y = "300291.9193"
            };

            data.alarmInfoList.AddRange(new AlarmInfoItem[] { item1, item2, item3 });

            return data;
        }
        #endregion

        #region 西南城区水质监控信息
        //水质监控站点列表
        public GetStationListData GetShuiZhiMonitorStationList()
        {
            // Returns four stations with IDs 1 to 4, in that order.
            GetStationListData result = new GetStationListData();
            StationData stationItem1 = new StationData();
            stationItem1.stationID = 1;
            stationItem1.stationName = "公共服务中心";

            StationData stationItem2 = new StationData();
            stationItem2.stationID = 2;
            stationItem2.stationName = "中生大道";

            StationData stationItem3 = new StationData();
            stationItem3.stationID = 3;
            stationItem3.stationName = "中新大道";

            StationData stationItem4 = new StationData();
            stationItem4.stationID = 4;
            stationItem4.stationName = "静湖西路";

            result.list.AddRange(new StationData[] { stationItem1, stationItem2, stationItem3, stationItem4 });
            result.success = true;
            return result;
        }

        public GetHistoryScadaResult GetHistoryShuiZhiMonitor(string stationID, string zhibiao, string from, string to)
        {
            // Returns the history of one indicator type at one station. Unit and limits are read
            // from the same query as the series.
            GetHistoryScadaResult result = new GetHistoryScadaResult();
            try
            {
                // Unlike GetHistoryScada, a missing station ID is rejected before any query runs.
                if (string.IsNullOrWhiteSpace(stationID))
                {
                    result.success=false;
                    result.message = "没有传递站点ID";
                    return result;
                }
                
                // Both times are required here, which lets the Format call further down use from
                // and to without a null check.
                if(string.IsNullOrWhiteSpace(from)||string.IsNullOrWhiteSpace(to))
                {
                    result.success = false;
                    result.message = "时间参数缺失";
                    return result;
                }

                string sql = "";
                if (GetTimeScale(from, to) == "day")
                {
                    result.minPeriod = "mm";
                    // Station, sensor and sensor type are joined, so every raw row also carries
                    // the sensor's unit and limits. The indicator is matched by its SensorType
                    // name.
                    sql = @"select a.*,d.Unit,b.UpLimit,b.LowLimit from HIS a,Sensor b,
                                    Station c,SensorType d where a.SensorID=b.ID and b.SensorTypeID=d.ID and b.StationID=
                                    c.ID and c.ID={0} and d.Name='{1}' and a.valueTime >= '{2}' and a.valueTime <= '{3}' order by ValueTime";
                }
                else
                {
                    result.minPeriod = "hh";
                    // Because rows are grouped by hour, unit and limits are taken with MAX, which
                    // gives one value per bucket while values are averaged.
                    sql = @"select CONVERT(datetime,CAST(YEAR(a.ValueTime) as varchar(10))+'-'
                                    +CAST(MONTH(a.ValueTime) as varchar(10))+'-'+CAST(DAY(a.ValueTime) as varchar(10))+' '
                                    +CAST(DATEPART(HH,a.ValueTime) as varchar(10))+':00:00',120) as ValueTime, 
                                    AVG(a.Value) as Value,MAX(d.Unit) as Unit,MAX(b.UpLimit) as UpLimit,
                                    MAX(b.LowLimit) as LowLimit from HIS a,Sensor b,Station c,SensorType d where a.SensorID=
                                    b.ID and b.SensorTypeID=d.ID and b.StationID=c.ID and c.ID={0} and d.Name='{1}' and 
                                    a.valueTime >= '{2}' and a.valueTime <= '{3}' GROUP BY YEAR(a.ValueTime),MONTH(a.ValueTime),
                                    DAY(a.ValueTime),DATEPART(HH,a.ValueTime) order by ValueTime";
                }
                // The station number is parsed from stationID; a value that does not parse leaves
                // it at 0. The indicator name and the two times are escaped by doubling single
                // quotes.
                int stationNo;
                int.TryParse(stationID, out stationNo);
                // zhibiao may still be null, so it falls back to an empty string before quotes are
                // doubled.
                sql = string.Format(sql, stationNo, (zhibiao ?? "").Replace("'", "''"), from.Replace("'", "''"), to.Replace("'", "''"));
                DataTable dt = GetScadaTable(sql);
                // An empty result still ends with success = true, an empty itemList, and unit and
                // limits left unset.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Unit and limits come from the first row only, with limits rounded to two
                    // decimals.
                    result.unit = QuickConvert.ToStringSafe(dt.Rows[0]["Unit"], "");
                    result.upLimit=Math.Round(QuickConvert.ToDouble(dt.Rows[0]["UpLimit"], 0),2);
                    result.lowLimit = Math.Round(QuickConvert.ToDouble(dt.Rows[0]["LowLimit"], 0), 2);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        HistoryScadaItem item = new HistoryScadaItem();
                        item.valueTime = QuickConvert.ToStringSafe(dt.Rows[i]["ValueTime"], "");
                        // Each value is rounded to two decimals, so 7.456 becomes 7.46.
                        item.value = Math.Round(QuickConvert.ToDouble(dt.Rows[i]["Value"], 0),2);
                        result.itemList.Add(item);
                    }
                }
                 // success is set whether or not any rows were found.
                 result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }
        #endregion
        
    }
}
