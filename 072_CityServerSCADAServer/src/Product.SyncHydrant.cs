/*
 * Synchronises hydrant readings into the SCADA tables and builds a monthly operations summary; it
 * also serves a few read-only lookups and passes station and follow calls through to ScadaHelper.
 * Each hydrant sync runs a fixed chain of merge statements: station, then sensor types, then
 * sensors, then real-time values. Each step relies on rows written by the step before, and any
 * failed step ends the chain. ToSqlText and ToSqlNumber turn request fields into SQL literals that
 * are spliced into those statements. SyncMarketData gathers rows from four independent sections
 * into one list of select statements and writes them all in a single merge. The query methods
 * report failure through statusCode and errMsg on a ProductResults object rather than by throwing.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.LogManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace CityServer.SCADAServer
{
    public static partial class Product
    {
        /// <summary>
        /// This syncs one hydrant reading for station type 6. It creates the station, sensor types
        /// and sensors when missing, then upserts the latest value of each of the eight sensors.
        /// The result object carries the stage-specific code.
        /// </summary>
        public static object SyncHydrantData(HydrantData data)
        {
            // The same result object is returned on every path. Only code and codeInfo are set on
            // it, and codeInfo is filled only when a stage fails.
            HydrantResult res = new HydrantResult();
            // The raw payload is logged before any database work, so every request is recorded,
            // including those that fail later.
            Logger.Append("同步邹城消防栓数据", "CityServer.SCADAServer", 0, "tip", "传入数据：" + JsonConvert.SerializeObject(data), DBTool.GetClientIP());
            // errMsg is reused by every stage and overwritten by each ExecuteNonQuery call. An
            // empty value after a call is the only success test the code applies.
            string errMsg = "";
            try
            {
                // Type 6 is spliced into the merge unquoted, as a number. Together with stationNo
                // it forms the key the station merge matches on.
                string stationTypeID = "6";
                // The escaped address is used as the station number, as the station name, and as
                // the middle part of every sensor ID built below.
                string deviceAddr = ToSqlText(data.deviceAddr);
                // This merge only inserts. A station that already exists under this stationNo and
                // type 6 keeps its old name and coordinates, and X and Y are written only the
                // first time a device is seen.
                string sql = @"merge into Station local
                                 using(
                                    select 
                                        '"+ deviceAddr + "' stationNo,'" + deviceAddr + @"' Name,
                                        " + ToSqlNumber(data.lng) + @" X,
                                        " + ToSqlNumber(data.lat) + @" Y," + (stationTypeID) + @" stationTypeID
                                 ) remote
                                 on local.stationNo = remote.stationNo and local.stationTypeID = remote.stationTypeID
                                 when not matched then insert(Name,StationTypeID,stationNo,X,Y) values(remote.Name,remote.StationTypeID,remote.stationNo,remote.X,remote.Y);";
                // DataBaseHelper reports a database failure through errMsg instead of throwing,
                // which is why each stage checks errMsg rather than relying on the catch block.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                // Each stage is retried once after a blocking 3 s sleep and then abandoned. Codes
                // 3, 4, 5 and 6 show which stage failed, 7 an exception and 0 success. Stages that
                // finished before a failure are not rolled back.
                if (!string.IsNullOrEmpty(errMsg))//如果同步报错，那么等待3s再尝试同步
                {
                    // Thread.Sleep blocks the request thread for the whole wait. A request that
                    // fails all four stages can therefore hold its thread for about 14 s, plus the
                    // time the statements take.
                    System.Threading.Thread.Sleep(3000);
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        Logger.Append("同步邹城消防栓数据", "CityServer.SCADAServer", 0, "tip", "err-01;同步Station失败："+ errMsg, DBTool.GetClientIP());
                        res.code = 3;
                        res.codeInfo = errMsg;
                        return res;
                    }
                }

                // The sensor types must exist before the Sensor merge runs. That merge finds
                // SensorTypeID by a left join on the type name, so a missing type would leave the
                // sensor with a NULL type.
                sql = @"merge into SensorType local
                         using(
                             select '充电电压' Name union
                             select '电池电压' Name union
                             select '压力状态' Name union
                             select '开阀状态' Name union
                             select '防倾倒开关状态' Name union
                             select '压力模拟量' Name union
                             select '倾斜模拟量' Name union
                             select '信号量' Name
                         )remote on local.Name = remote.Name
                         when not matched then insert(Name) values(remote.Name);";
                // Type names are matched exactly, so running this merge again inserts nothing.
                // Only the first call for a new database creates the eight rows.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))//如果同步报错，那么等待3s再尝试同步
                {
                    System.Threading.Thread.Sleep(3000);
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        Logger.Append("同步邹城消防栓数据", "CityServer.SCADAServer", 0, "tip", "err-02;同步SensorType失败：" + errMsg, DBTool.GetClientIP());
                        res.code = 4;
                        res.codeInfo = errMsg;
                        return res;
                    }
                }

                // Sensor IDs take the form "xfs_<deviceAddr>_<suffix>". These same IDs are the
                // keys used in the SensorRealTime merge below, so a suffix changed here must also
                // change there. StationID comes from the Station row inserted in the first step.
                sql = @"merge into Sensor local
                         using
                         (
                            select t1.*,t2.ID sensorTypeID,t3.ID StationID
							from
                            (
                                select 'xfs_" + deviceAddr + @"_chargev' ID,'充电电压' Name,'充电电压' shortName union
                                select 'xfs_" + deviceAddr + @"_batteryv' ID,'电池电压' Name,'电池电压' shortName union
                                select 'xfs_" + deviceAddr + @"_yali' ID,'压力状态' Name,'压力状态' shortName union
                                select 'xfs_" + deviceAddr + @"_kd' ID,'开阀状态' Name,'开阀状态' shortName union
                                select 'xfs_" + deviceAddr + @"_fqdkg' ID,'防倾倒开关状态' Name,'防倾倒开关状态' shortName union
                                select 'xfs_" + deviceAddr + @"_pressure' ID,'压力模拟量' Name,'压力模拟量' shortName union
                                select 'xfs_" + deviceAddr + @"_tilt' ID,'倾斜模拟量' Name,'倾斜模拟量' shortName union
                                select 'xfs_" + deviceAddr + @"_xfSignal' ID,'信号量' Name,'信号量' shortName
                            )t1 
                            left join SensorType t2 on t1.Name = t2.Name
                            left join Station t3 on t3.StationNo = '" + deviceAddr + @"'
                         )remote on local.ID = remote.ID
                         when not matched then insert(ID,Name,ShortName,SensorTypeID,StationID) 
                         values(remote.ID,remote.Name,remote.ShortName,remote.SensorTypeID,remote.StationID);";
                // This merge only inserts. A sensor ID that already exists keeps its old name,
                // type and StationID even if the station or type rows have changed since.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))//如果同步报错，那么等待3s再尝试同步
                {
                    System.Threading.Thread.Sleep(3000);
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        Logger.Append("同步邹城消防栓数据", "CityServer.SCADAServer", 0, "tip", "err-03;同步Sensor失败："+ errMsg, DBTool.GetClientIP());
                        res.code = 5;
                        res.codeInfo = errMsg;
                        return res;
                    }
                }

                // The epoch string is in ISO form, so Convert.ToDateTime reads it the same way
                // under any current culture.
                DateTime start = Convert.ToDateTime("1970-01-01");
                string endTime = "";
                // deviceDate is read as milliseconds since 1970-01-01 with no time zone shift, so
                // 1000 gives "1970-01-01 00:00:01". The same formatted time is stamped on all
                // eight readings.
                start = start.AddMilliseconds(data.deviceDate);
                // A deviceDate far enough from the epoch makes AddMilliseconds throw
                // ArgumentOutOfRangeException. That exception reaches the catch block and returns
                // code 7 before any real-time row is written.
                endTime = start.ToString("yyyy-MM-dd HH:mm:ss");
                // The real-time merge is an upsert keyed by sensorID. A later call overwrites
                // LastTime and lastValue, even if its deviceDate is older than the stored one.
                sql = string.Format(@"merge into SensorRealTime local
                         using(
                            select 'xfs_{0}_chargev' sensorID, '{1}' lastTime,{2} lastValue union
                            select 'xfs_{3}_batteryv' sensorID, '{4}' lastTime,{5} lastValue union
                            select 'xfs_{6}_yali' sensorID, '{7}' lastTime,{8} lastValue union
                            select 'xfs_{9}_kd' sensorID, '{10}' lastTime,{11} lastValue union
                            select 'xfs_{12}_fqdkg' sensorID, '{13}' lastTime,{14} lastValue union
                            select 'xfs_{15}_pressure' sensorID, '{16}' lastTime,{17} lastValue union
                            select 'xfs_{18}_tilt' sensorID, '{19}' lastTime,{20} lastValue union
                            select 'xfs_{21}_xfSignal' sensorID, '{22}' lastTime,{23} lastValue
                         )remote on local.sensorID = remote.sensorID
                         when matched then update set 
                            LastTime = remote.lastTime,
                            lastValue = remote.lastValue
                         when not matched then insert(sensorID,LastTime,lastValue) 
                         values(remote.sensorID,remote.LastTime,remote.lastValue);", deviceAddr, endTime,
                                      ToSqlNumber(data.chargev), deviceAddr, endTime, ToSqlNumber(data.batteryv), deviceAddr, endTime, ToSqlNumber(data.yali),
                                      deviceAddr, endTime, ToSqlNumber(data.kd), deviceAddr, endTime, ToSqlNumber(data.fqdkg), deviceAddr, endTime,
                                      ToSqlNumber(data.pressure), deviceAddr, endTime, ToSqlNumber(data.tilt), deviceAddr, endTime, ToSqlNumber(data.xfSignal));

                // The Format arguments come in groups of three per sensor (address, time, value),
                // so sensor n uses placeholders 3n to 3n+2. For example, batteryv is sensor 1 and
                // uses {3}, {4} and {5}. If a value is not numeric, ToSqlNumber throws while this
                // SQL is being built, so the station, type and sensor rows are kept but no
                // real-time row is written.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                // The real-time stage waits 5 s before its single retry instead of 3 s.
                if (!string.IsNullOrEmpty(errMsg))//如果同步报错，那么等待5s再尝试同步
                {
                    System.Threading.Thread.Sleep(5000);
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        Logger.Append("同步邹城消防栓数据", "CityServer.SCADAServer", 0, "tip", "err-04;同步实时数据失败：" + errMsg, DBTool.GetClientIP());
                        res.code = 6;
                        res.codeInfo = errMsg;
                        return res;
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller receives ex.Message in codeInfo. The log line records errMsg instead,
                // which holds the text of the last database call and is empty if that call
                // succeeded.
                Logger.Append("同步邹城消防栓数据", "CityServer.SCADAServer", 0, "tip", "err-03;同步失败：" + errMsg, DBTool.GetClientIP());
                res.code = 7;
                res.codeInfo = ex.Message;
                return res;
            }
            // This line is reached only when all four stages have succeeded. Unlike
            // SyncYYHydrantData, this method writes no success log entry.
            res.code = 0;
            return res;
        }

        /// <summary>
        /// 同步消防栓数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static object SyncYYHydrantData(YYHydrantData data)
        {
            // The codes match the first method for stages 3 to 7. Code 2 is added for the
            // station-number update, which runs before them.
            HydrantResult res = new HydrantResult();
            string errMsg = "";
            string sql = "";
            try
            {
                // Type 7 is quoted in the update below but spliced unquoted in the merge. Both
                // forms are compared against the same stationTypeID column.
                string stationTypeID = "7";//消防栓类型ID
                // imei becomes the station number. id keeps an older role: it is the station
                // number the update looks for, and it is the middle part of every sensor ID.
                string imei = ToSqlText(data.imei);
                string id = ToSqlText(data.id);

                //判断站点是否已存在，存在则更新站号
                sql = @"update Station set stationNo = '" + imei + "' where stationNo = '"+ id +"' and stationTypeID = '"+ stationTypeID + "'";
                // A station stored under the device id is renamed to the imei, so the merge below
                // matches it instead of inserting a second station. For example, a type-7 row with
                // stationNo "A1" becomes stationNo "8600" when id is "A1" and imei is "8600". If
                // no row matches, nothing changes and errMsg stays empty.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                // This stage is not retried. A failure returns code 2 at once, before the station
                // merge runs.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    res.code = 2;
                    res.codeInfo = errMsg;
                    Logger.Append("同步沂源消防栓数据", "CityServer.SCADAServer", 0, "code-2：同步失败", errMsg, DBTool.GetClientIP());
                    return res;
                }

                // When the station already exists, only Address is refreshed. Name and coordinates
                // are written only on insert.
                sql = @"merge into Station local
                         using(
                            select 
                                '" + imei + "' stationNo,'" + ToSqlText(data.name) + "' Name,'" + ToSqlText(data.address) + @"' Address,
                                " + ToSqlNumber(data.longitude) + @" X,
                                " + ToSqlNumber(data.latitude) + @" Y," + (stationTypeID) + @" stationTypeID
                         ) remote
                         on local.stationNo = remote.stationNo and local.stationTypeID = remote.stationTypeID
                         when matched then update set
                            Address = remote.Address
                         when not matched then insert(Name,StationTypeID,stationNo,X,Y,Address) values(remote.Name,remote.StationTypeID,remote.stationNo,remote.X,remote.Y,remote.Address);";

                // The merge runs after the rename, so an existing station is matched by imei, and
                // only its Address is refreshed.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))//如果同步报错，那么等待3s再尝试同步
                {
                    System.Threading.Thread.Sleep(3000);
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        res.code = 3;
                        res.codeInfo = errMsg;
                        Logger.Append("同步沂源消防栓数据", "CityServer.SCADAServer", 0, "code-3：同步失败", errMsg, DBTool.GetClientIP());
                        return res;
                    }
                }

                // Each sensor type is inserted once, with Name2 equal to Name and a fixed decimal
                // point and unit. Existing types are never updated, so changing a unit here has no
                // effect on rows already stored.
                sql = @"merge into SensorType local
                         using(
                             select '消防栓栓体压力' Name,3 DecimalPoint,'Mpa' Unit union
                             select '消防栓管道压力' Name,3 DecimalPoint,'Mpa' Unit union
                             select '流量累计值' Name,3 DecimalPoint,N'm³' Unit union
                             select '流量使用值' Name,3 DecimalPoint,N'm³' Unit union
                             select '电池电压' Name,3 DecimalPoint,'V' Unit union
                             select '是否倾倒' Name,0 DecimalPoint,null Unit union
                             select '阀门开关' Name,0 DecimalPoint,null Unit
                         )remote on local.Name = remote.Name
                         when not matched then insert(Name,Name2,DecimalPoint,Unit) values(remote.Name,remote.Name,remote.DecimalPoint,remote.Unit);";
                // Because the sensor merge finds SensorTypeID by joining on the type name, these
                // seven names must equal the Name values used in the sensor rows below.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                if (!string.IsNullOrEmpty(errMsg))//如果同步报错，那么等待3s再尝试同步
                {
                    System.Threading.Thread.Sleep(3000);
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        res.code = 4;
                        res.codeInfo = errMsg;
                        Logger.Append("同步沂源消防栓数据", "CityServer.SCADAServer", 0, "code-4：同步失败", errMsg, DBTool.GetClientIP());
                        return res;
                    }
                }

                // Sensor IDs here are built from data.id, not from the imei. Only the two pressure
                // sensors get upper and lower limits from the request, and they are set only when
                // the sensor is first inserted.
                sql = string.Format(@"merge into Sensor local
                         using
                         (
                            select t1.*,t2.ID sensorTypeID,t3.ID StationID
							from
                            (
                                select 'xfs_{0}_bodypre' ID,'消防栓栓体压力' Name,'消防栓栓体压力' shortName,{1} Uplimit,{2} Lowlimit union
                                select 'xfs_{3}_pipepre' ID,'消防栓管道压力' Name,'消防栓管道压力' shortName,{4} Uplimit,{5} Lowlimit union
                                select 'xfs_{6}_currenttotal' ID,'流量累计值' Name,'流量累计值' shortName,null Uplimit,null Lowlimit union
                                select 'xfs_{7}_currentuse' ID,'流量使用值' Name,'流量使用值' shortName,null Uplimit,null Lowlimit union
                                select 'xfs_{8}_voltage' ID,'电池电压' Name,'电池电压' shortName,null Uplimit,null Lowlimit  union
                                select 'xfs_{9}_leanstatus' ID,'是否倾倒' Name,'是否倾倒' shortName,null Uplimit,null Lowlimit  union
                                select 'xfs_{10}_valvestatus' ID,'阀门开关' Name,'阀门开关' shortName,null Uplimit,null Lowlimit 
                            )t1 
                            left join SensorType t2 on t1.Name = t2.Name
                            left join Station t3 on t3.StationNo = '{11}'
                         )remote on local.ID = remote.ID
                         when not matched then insert(ID,Name,ShortName,SensorTypeID,StationID,Uplimit,Lowlimit) 
                         values(remote.ID,remote.Name,remote.ShortName,remote.SensorTypeID,remote.StationID,remote.Uplimit,remote.Lowlimit);",
                         id, ToSqlNumber(data.bodyPreMax), ToSqlNumber(data.bodyPreMin), id, ToSqlNumber(data.pipePreMax), ToSqlNumber(data.pipePreMin), id, id, id, id, id, imei);

                // The station join uses imei ({11}), which matches the row written or renamed by
                // the two station statements. The body pressure limits fill {1} and {2}, and the
                // pipe pressure limits fill {4} and {5}. The other five sensors take id only.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))//如果同步报错，那么等待3s再尝试同步
                {
                    System.Threading.Thread.Sleep(3000);
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        res.code = 5;
                        res.codeInfo = errMsg;
                        Logger.Append("同步沂源消防栓数据", "CityServer.SCADAServer", 0, "code-5：同步失败", errMsg, DBTool.GetClientIP());
                        return res;
                    }
                }
                
                // monitorTime is placed into the SQL as text after quote escaping, so its format
                // must be one the database can convert to a time.
                string endTime = ToSqlText(data.monitorTime);

                // The placeholders come in triples of id, time and value, so the fourth sensor,
                // currentuse, uses {9}, {10} and {11}. The seven suffixes must stay identical to
                // those in the sensor merge, or the real-time rows will not match any sensor.
                sql = string.Format(@"merge into SensorRealTime local
                         using(
                            select 'xfs_{0}_bodypre' sensorID, '{1}' lastTime,{2} lastValue union
                            select 'xfs_{3}_pipepre' sensorID, '{4}' lastTime,{5} lastValue union
                            select 'xfs_{6}_currenttotal' sensorID, '{7}' lastTime,{8} lastValue union
                            select 'xfs_{9}_currentuse' sensorID, '{10}' lastTime,{11} lastValue union
                            select 'xfs_{12}_voltage' sensorID, '{13}' lastTime,{14} lastValue union
                            select 'xfs_{15}_leanstatus' sensorID, '{16}' lastTime,{17} lastValue union
                            select 'xfs_{18}_valvestatus' sensorID, '{19}' lastTime,{20} lastValue
                         )remote on local.sensorID = remote.sensorID
                         when matched then update set 
                            LastTime = remote.lastTime,
                            lastValue = remote.lastValue
                         when not matched then insert(sensorID,LastTime,lastValue) 
                         values(remote.sensorID,remote.LastTime,remote.lastValue);", id, endTime,
                                      ToSqlNumber(data.bodyPre), id, endTime, ToSqlNumber(data.pipePre), id, endTime, ToSqlNumber(data.currentTotal), id, endTime,
                                      ToSqlNumber(data.currentUse), id, endTime, ToSqlNumber(data.voltage), id, endTime, ToSqlNumber(data.leanStatus), id, endTime,
                                      ToSqlNumber(data.valveStatus));

                // The time is the request's own text and is not converted, so the stored LastTime
                // is whatever monitorTime the device sent.
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))//如果同步报错，那么等待5s再尝试同步
                {
                    System.Threading.Thread.Sleep(5000);
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        res.code = 6;
                        res.codeInfo = errMsg;
                        Logger.Append("同步沂源消防栓数据", "CityServer.SCADAServer", 0, "code-6：同步失败", errMsg, DBTool.GetClientIP());
                        return res;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from ToSqlNumber or ToSqlText lands here with code 7. The log gets
                // errMsg, which may be empty, and not the exception text.
                res.code = 7;
                res.codeInfo = ex.Message;
                Logger.Append("同步沂源消防栓数据", "CityServer.SCADAServer", 0, "同步失败", "code-7：" + errMsg, DBTool.GetClientIP());
                return res;
            }
            // The payload is logged only on success. The failure paths above log errMsg but not
            // the request data.
            Logger.Append("同步沂源消防栓数据", "CityServer.SCADAServer", 0, "同步成功", "传入数据：" + JsonConvert.SerializeObject(data), DBTool.GetClientIP());
            res.code = 0;
            return res;
        }

        /// <summary>
        /// A null value becomes an empty string, and each single quote is doubled so the value can
        /// sit inside a quoted SQL literal.
        /// </summary>
        private static string ToSqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// This renders a value as an invariant-culture SQL number. Null or an empty string gives
        /// "NULL". Text that does not parse, NaN or infinity throws FormatException. The "R" format
        /// keeps full precision, for example 0.1 gives "0.1" and 1e20 gives "1E+20".
        /// </summary>
        private static string ToSqlNumber(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(text)) return "NULL";
            double number;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) || double.IsNaN(number) || double.IsInfinity(number))
                throw new FormatException("数值格式错误：" + text);
            return number.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 同步平台汇总数据
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static object SyncMarketData(string time)
        {
            // response.data holds error messages, not summary values. One message is added for
            // each section that fails.
            ProductResults<string> response = new ProductResults<string>();
            List<string> values = new List<string>();
            string errMsg = "";
            // time is expected as "yyyy-MM". For example, "2023-03" becomes 2023-03-01, and empty
            // or null means the current date and time. This parse sits outside every try, so a
            // malformed value throws to the caller.
            DateTime nowDateTime = string.IsNullOrEmpty(time) ? DateTime.Now : Convert.ToDateTime(time + "-01");
            // onceDate, such as "202303", is the Date value on every summary row, and it forms
            // part of the merge key together with Name.
            string onceDate = nowDateTime.ToString("yyyyMM");
            
            //获取大屏数据，选数据 
            //由易操作，无需其余计算，直接取值即可
            //1、供水量数据，实时流量数据，自来水合计、工业合计
            try
            {
                // The supply period runs from the 25th of the previous month to the 24th of this
                // month. For example, "2023-03" gives 2023-02-25 00:00:00 to 2023-03-24 00:00:00.
                object ggsgl = GetDailySupplyData(nowDateTime.AddMonths(-1).ToString("yyyy-MM") + "-25 00:00:00", nowDateTime.ToString("yyyy-MM") + "-24 00:00:00");
                // Serialising and deserialising again turns the untyped object from
                // GetDailySupplyData into a typed ProductResults<DailyData>. This works only while
                // the property names match.
                ProductResults<DailyData> ggsData = JsonConvert.DeserializeObject<ProductResults<DailyData>>(JsonConvert.SerializeObject(ggsgl));
                if (ggsData.success)
                {
                    // Find returns the first row whose stationName matches exactly, or null. When
                    // it returns null, no tap-water supply row is added for the month.
                    DailyData zlszh = ggsData.data.Find(d => d.stationName == "自来水合计");
                    if (zlszh != null)
                    {
                        // gsl is put into the SQL as it is. An empty value becomes 0, and a
                        // missing total row adds nothing.
                        values.Add("select '自来水供水量' Name," + (string.IsNullOrEmpty(zlszh.gsl) ? "0" : zlszh.gsl) + " LastValue,'" + onceDate + "' Date");
                    }

                    // The industrial total is looked up the same way and is added independently of
                    // the tap-water total.
                    DailyData gyshj = ggsData.data.Find(d => d.stationName == "工业水合计");
                    if (gyshj != null)
                    {
                        values.Add("select '工业供水量' Name," + (string.IsNullOrEmpty(gyshj.gsl) ? "0" : gyshj.gsl) + " LastValue,'" + onceDate + "' Date");
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows added to values before the exception stay in the list and are still merged
                // at the end.
                response.data.Add("同步供水量数据失败，"+ex.Message);
            }

            //2、大数据系统数据  应收、实收、售水量
            try
            {
                // This date string is compared for equality with READDATE, so only readings dated
                // on the first of the month are counted.
                string startDate = nowDateTime.ToString("yyyy-MM") + "-01";
                // The billing table is chosen by year (for example WaterUseInfo2023), and only
                // rows whose READDATE is the first day of the selected month are counted. Any
                // nature starting with "工业" is grouped as industrial and everything else as tap
                // water.
                string sql = string.Format(@"select 
                                    isnull(sum(SHOULDCHARGE),0) shouldCharge,isnull(sum(ACTUALCHARGE),0) actualCharge,sum(t1.waterVolume) sale,(case when t3.用水性质 like '工业%' then '工业' else '自来水' end) 用水性质 
                                FROM WaterUseInfo{0} t1,waterMeterInfo t2,waterNatureType t3 
                                where t1.userID = t2.UserID 
                                and t2.WaterNatureID = t3.ID 
                                and t1.READDATE = '{1}'
                                group by (case when t3.用水性质 like '工业%' then '工业' else '自来水' end)", nowDateTime.Year, startDate);//只取当年数据，若月数有误，需要在大数据中修改
                // This overload gets no connection string, unlike the sales query below, which
                // passes the "cdb" connection.
                DataTable gyDT = DataBaseHelper.ExecuteDataTable(sql, out errMsg); ;
                if (string.IsNullOrEmpty(errMsg) && gyDT.Rows.Count > 0)
                {
                    for (int i = 0; i < gyDT.Rows.Count; i++)
                    {
                        // The group label decides the names. For example, the industrial group
                        // yields 工业应收 and 工业实收, each rounded to two decimals, so 1234.567 becomes
                        // 1234.57.
                        string name = gyDT.Rows[i]["用水性质"].ToString();
                        values.Add(string.Format("select '{0}' Name,{1} LastValue,'{2}' Date", name.StartsWith("工业") ? "工业应收" : "自来水应收", Math.Round(Convert.ToDouble(gyDT.Rows[i]["shouldCharge"]), 2), onceDate));
                        values.Add(string.Format("select '{0}' Name,{1} LastValue,'{2}' Date", name.StartsWith("工业") ? "工业实收" : "自来水实收", Math.Round(Convert.ToDouble(gyDT.Rows[i]["actualCharge"]), 2), onceDate));
                    }
                }

                // Sales volume comes from a different connection than the billing totals above.
                string sycxConn = ConnectionStringManager.GetConnString("cdb");
                // Sales volume is read from the following month's view row, so "2023-01" queries
                // shijian = "202302". Only the first row is used.
                string sycxSql = "select * from vWaterMeterMonthUseType where shijian = '"+Convert.ToDateTime(nowDateTime.AddMonths(1)).ToString("yyyyMM")+"'";
                // Only row 0 is read. Extra rows are ignored, and an empty result adds no sales
                // rows.
                DataTable sycxDT = DataBaseHelper.ExecuteDataTable(sycxSql, sycxConn, out errMsg);
                if (string.IsNullOrEmpty(errMsg) && sycxDT.Rows.Count > 0)
                {
                    double zlssashj = Convert.ToDouble(sycxDT.Rows[0]["jm"]) + Convert.ToDouble(sycxDT.Rows[0]["fjm"]) + Convert.ToDouble(sycxDT.Rows[0]["tz"]);//23年01月用水性质统计表，自来水售水量包含：居民、非居民、特种
                    //23年01月数据抄表日为2023-02-01，故取下个月的数据统计
                    double gysshj = Convert.ToDouble(sycxDT.Rows[0]["gy"]);
                    // Both sales figures are stamped with the requested month, even though they
                    // come from the following month's view row.
                    values.Add(string.Format("select '自来水售水量' Name,{0} LastValue,'{1}' Date", zlssashj, onceDate));
                    values.Add(string.Format("select '工业售水量' Name,{0} LastValue,'{1}' Date", gysshj, onceDate));
                }
            }
            catch (Exception ex)
            {
                response.data.Add("同步销售数据失败，" + ex.Message);
            }

            //3、缴费方式统计数据，Name=缴费方式名，Value=ActualCharge
            try
            {
                // Payment figures use the following month's read date and year table. For example,
                // "2023-12" queries WaterUseInfo2024 with READDATE 2024-01-01.
                string startDate = nowDateTime.AddMonths(1).ToString("yyyy-MM") + "-01";
                // Each payment method's actual charge is summed for that read date. Methods with
                // no rows produce no summary row.
                string sql = string.Format(@"SELECT sum(ACTUALCHARGE)actualCharge,t2.缴费方式
                                FROM WaterUseInfo{0} t1,waterChargeModeType t2 
                                where t1.chargeModeID = t2.ID
                                and t1.READDATE = '{1}'
                                group by t2.缴费方式", nowDateTime.AddMonths(1).Year, startDate); ;
                // Like the billing query above, this one runs on the default connection of the
                // DataBaseHelper overload.
                DataTable jffsDT = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (string.IsNullOrEmpty(errMsg) && jffsDT.Rows.Count > 0)
                {
                    // One summary row is added per payment method, with its total rounded to two
                    // decimals.
                    for (int i = 0; i < jffsDT.Rows.Count; i++)
                    {
                        // The payment-method name is used directly as the summary Name.
                        values.Add(string.Format("select '{0}' Name,{1} LastValue,'{2}' Date", jffsDT.Rows[i]["缴费方式"], Math.Round(Convert.ToDouble(jffsDT.Rows[i]["actualCharge"]), 2), onceDate));
                    }
                }
            }
            catch (Exception ex)
            {
                response.data.Add("同步缴费方式数据失败，" + ex.Message);
            }

            //用户总数数据，Name=个人户/大用户，Value=数量
            try
            {
                string startDate = onceDate + "-01";

                //1.1、大屏首页：用户总数
                string sql = @"select count(userID) count,ishb from WaterMeterInfo group by IsHB";
                // The user count has no date filter, so the same current totals are stored under
                // whichever month is requested.
                DataTable yhzsDT = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (string.IsNullOrEmpty(errMsg) && yhzsDT.Rows.Count > 0)
                {
                    for (int i = 0; i < yhzsDT.Rows.Count; i++)
                    {
                        string yhlx = yhzsDT.Rows[i]["ishb"].ToString();
                        // ishb values starting with 个人 become 个人户, and those starting with 单位
                        // become 大用户. Any other value is skipped and produces no row.
                        if (yhlx.StartsWith("个人"))
                        {
                            values.Add(string.Format("select '个人户' Name,{0} LastValue,'{1}' Date", yhzsDT.Rows[i]["count"], onceDate));
                        }
                        else if (yhlx.StartsWith("单位"))
                        {
                            values.Add(string.Format("select '大用户' Name,{0} LastValue,'{1}' Date", yhzsDT.Rows[i]["count"], onceDate));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                response.data.Add("同步用户数据失败，" + ex.Message);
            }

            // All collected rows are merged in one statement. If any section failed, the rows from
            // the other sections are still written.
            if(values.Count > 0)
            {
                // Rows are keyed by Name and Date, so running the same month again overwrites
                // LastValue instead of adding rows.
                string sql = @"merge into 营销汇总表 local
                                using (" + string.Join(" union all ", values) + @") remote
                                on local.Name = remote.Name and local.Date = remote.Date
                                when matched then update set
                                    LastValue = remote.LastValue
                                when not matched then insert(Name,LastValue,Date)
                                values(remote.Name,remote.LastValue,remote.Date);";
                // ExecuteScalar is used to run the merge, and only errMsg is checked. Any value it
                // returns is ignored.
                DataBaseHelper.ExecuteScalar(sql, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    response.data.Add("同步执行失败，" + errMsg);
                }
            }
            // success is true even when every section failed, so callers must read response.data
            // to detect errors.
            response.success = true;
            return response;
        }
        #region 燃气数据接口

        /// <summary>
        /// 获取燃气供气量数据
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static object GetGasVolumData(string date)
        {
            // The response always carries exactly one JObject when the query succeeds.
            ProductResults<JObject> response = new ProductResults<JObject>();
            string errMsg = "";
            // The date must match the stored text exactly. The query applies no range and no date
            // conversion.
            string sql = @"select * from WaterVolumData where date = '"+(date ?? "").Replace("'", "''")+"' ";
            DataTable gasDT = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                response.success = false;
                response.statusCode = "-1002";
                response.errMsg = errMsg;
                return response;
            }

            // Rows are folded into one object keyed by WaterNature. For example, rows (居民, 12.5)
            // and (工业, 3) give {"date":…, "居民":"12.5", "工业":"3"}. A repeated WaterNature keeps the
            // last row's value, and no rows gives an object with only date.
            JObject gdata = new JObject();
            gdata["date"] = date;
            foreach (DataRow dr in gasDT.Rows)
            {
                gdata[dr["WaterNature"].ToString()] = dr["WaterVolum"].ToString();
            }
            response.data.Add(gdata);
            response.success = true;
            return response;
        }
        #endregion

        #region 智慧巡控

        /// <summary>
        /// 获取排班信息-考勤接口---大屏
        /// </summary>
        /// <param name="stationName"></param>
        /// <param name="name">根据name查询排班数据</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static object GetShiftDataNew(string stationName, string name, string startTime, string endTime)
        {
            string sql = "";
            string errMsg = "";
            ProductResults<ShiftItemNew> response = new ProductResults<ShiftItemNew>();
            try
            {
                // Both times must parse. A bad value throws here and returns -1002 with an empty
                // errMsg suffix.
                DateTime startDate = Convert.ToDateTime(startTime);
                DateTime endDate = Convert.ToDateTime(endTime);
                // Both bounds are inclusive. The parsed dates are reformatted, so the SQL always
                // receives "yyyy-MM-dd HH:mm:ss" whatever format the caller used.
                sql = @"select username,department,shift,datefrom from 钉钉考勤排班表 where datefrom >= '" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and datefrom <= '" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                // Each filter is optional. An empty department or name adds no condition, so all
                // departments or people in the range are returned.
                if (!string.IsNullOrEmpty(stationName)) sql += " and department = '" + stationName.Replace("'", "''") + "' ";
                if (!string.IsNullOrEmpty(name)) sql += " and username = '" + name.Replace("'", "''") + "' ";
                DataTable shiftDT = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                // An errMsg made only of whitespace also counts as success here. The hydrant
                // methods use IsNullOrEmpty instead.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    response.success = false;
                    response.statusCode = "-1001";
                    response.errMsg = "获取排班信息失败：" + errMsg;
                    return response;
                }

                foreach (DataRow dr in shiftDT.Rows)
                {
                    // Every field is DataRow.ToString. If datefrom is a datetime column, its text
                    // follows the server's current culture.
                    ShiftItemNew newShift = new ShiftItemNew()
                    {
                        time = dr["datefrom"].ToString(),
                        name = dr["username"].ToString(),
                        shift = dr["shift"].ToString(),
                        stationName = dr["department"].ToString()
                    };
                    response.data.Add(newShift);
                }
            }
            catch (Exception)
            {
                // Items added before the exception stay in response.data, even though success is
                // false.
                response.success = false;
                response.statusCode = "-1002";
                response.errMsg = "获取排班信息失败：" + errMsg;
                return response;
            }
            // "0000" marks success, while -1001 means a database error and -1002 means an
            // exception.
            response.success = true;
            response.statusCode = "0000";
            return response;
        }

        /// <summary>
        /// 获取汇中分区表
        /// </summary>
        /// <returns></returns>
        public static object GetDMAData()
        {
            string sql = "";
            string errMsg = "";
            ProductResults<JObject> response = new ProductResults<JObject>();
            try
            {
                // Every column is returned, so the JSON field names follow the table's column
                // names.
                sql = @"select * from 汇中分区信息表";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    response.success = false;
                    response.statusCode = "-1001";
                    response.errMsg = "获取分区信息失败：" + errMsg;
                    return response;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    JObject jdata = new JObject();
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // A database NULL already converts to an empty string. The comparison also
                        // turns a stored literal text "NULL" into "". For example, a Remark cell
                        // holding "NULL" is returned as "".
                        jdata[dc.ColumnName] = dr[dc.ColumnName].ToString() == "NULL" ? "" : dr[dc.ColumnName].ToString();
                    }
                    response.data.Add(jdata);
                }
            }
            catch (Exception)
            {
                response.success = false;
                response.statusCode = "-1002";
                response.errMsg = "获取分区信息失败：" + errMsg;
                return response;
            }
            response.success = true;
            response.statusCode = "0000";
            return response;
        }
        #endregion

        #region 中间数据接口
        /// <summary>
        /// 获取站点类型
        /// </summary>
        /// <param name="types"></param>
        /// <returns></returns>
        public static List<StationType> GetStationType(string types = "")
        {
            List<StationType> result = new List<StationType>();
            try
            {
                // Empty or null returns every type in ScadaHelper.stationTypes, in that list's
                // order.
                if (string.IsNullOrEmpty(types))
                {
                    foreach (TypeItem item in ScadaHelper.stationTypes)
                    {
                        StationType stationType = new StationType();
                        stationType.stationTypeID = item.value;
                        stationType.stationTypeName = item.text;
                        result.Add(stationType);
                    }
                }
                else
                {
                    // Types are filtered by display name, not ID, with an exact, case-sensitive
                    // match and no trimming. For example, "A, B" keeps "A" but not "B", because
                    // the second entry is " B".
                    List<string> allowTypes = types.Split(',').ToList();
                    foreach (TypeItem item in ScadaHelper.stationTypes)
                    {
                        if (allowTypes.Count > 0 && allowTypes.Contains(item.text))
                        {
                            StationType stationType = new StationType();
                            stationType.stationTypeID = item.value;
                            stationType.stationTypeName = item.text;
                            result.Add(stationType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept. The original exception type and stack trace are lost.
                throw new Exception(ex.Message);
            }
            // The result is empty when no name matches. Unknown names are ignored and raise no
            // error.
            return result;
        }

        /// <summary>
        /// 获取某类型站点
        /// </summary>
        /// <param name="stationTypeID"></param>
        /// <returns></returns>
        public static List<Station> GetStationList(string stationTypeID)
        {
            // Results and failures come straight from ScadaHelper.GetStationDatas, with no
            // handling here.
            return ScadaHelper.GetStationDatas(stationTypeID);
        }

        /// <summary>
        /// 获取某个用户关注站点
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static List<Station> GetFollowingList(string userID)
        {
            // This passes the call to ScadaHelper.GetFollowing unchanged.
            return ScadaHelper.GetFollowing(userID);
        }

        /// <summary>
        /// 关注
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="stationID"></param>
        /// <returns></returns>
        public static Status AddFollow(string userID, string stationID)
        {
            // The returned Status comes directly from ScadaHelper.Follow.
            return ScadaHelper.Follow(userID, stationID);
        }

        /// <summary>
        ///取消关注
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="stationID"></param>
        /// <returns></returns>
        public static Status UnFollow(string userID, string stationID)
        {
            // The returned Status comes directly from ScadaHelper.UnFollow.
            return ScadaHelper.UnFollow(userID, stationID);
        }
        #endregion
    }
}
