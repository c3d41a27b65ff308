/*
 * Keeps the scada database's Station, Sensor and SensorRealTime tables in step with a SCADA table
 * read through a linked server. SyncSensor merges stations first. It then gives each enabled
 * station its expected sensors, either by creating a default set or by reconciling through
 * UpdateSensorInfo, which only returns SQL text. SyncSensorRealTime copies the current readings
 * into SensorRealTime. Both methods pair station types "1" to "4" with ddataN suffixes, and sensor
 * IDs take the form "{stationID}_{suffix}", so the three lists must agree. Statements are gathered
 * into strings and run in batches, and a database error stops the method with status "0001".
 */
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;

namespace CityServer.GeneralPorject.DAL.诸暨
{
    public class ScadaOper
    {
        /// <summary>
        /// Read once when the class is first used and shared by every query here; the linked-server
        /// table is reached through this same connection by its four-part name.
        /// </summary>
        public static string SCADA = ConnectionStringManager.GetConnString("scada");

        /// <summary>
        /// Prepares a value for a quoted SQL literal or DataTable filter literal. Null gives an
        /// empty string; otherwise each single quote is doubled, so O'Brien becomes O''Brien. A
        /// JObject lookup of a missing key yields null, so an unknown type name ends up as ''.
        /// </summary>
        private static string SqlStr(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        #region 实例化传感器

        /// <summary>
        /// Runs the station step and then the sensor step. Any step that reports an error returns
        /// at once with "0001", and nothing run before it is undone here.
        /// </summary>
        public Status SyncSensor()
        {
            Status status = new Status();
            try
            {
                var sql = "select * from StationType";
                string errMsg = null;
                var dt = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                // Maps each StationType name to its ID as text, because the merge below looks
                // types up by name; if a name repeats, the last row's ID wins.
                JObject typeObj = new JObject();
                foreach (DataRow row in dt.Rows)
                {
                    typeObj[DBTool.ToString(row["Name"])] = DBTool.ToString(row["ID"]);
                }

                #region 同步站点

                // Matches local stations to remote rows by StationNO. Matched stations get the
                // remote name and the mapped type and are re-enabled. New stations are inserted
                // enabled with Order 1. Local stations missing from the filtered remote set are
                // disabled, never deleted. The CASE turns each of the four remote type values into
                // a local StationTypeID through a lookup by name.
                var syncSql = $@"merge into Station as t
	                        using (select * from zjnew.zjnew.dbo.SCADA where type in ('d457b7b3-65e5-480e-a012-0d9113d9b2ca','ae7b0719-45e2-49c5-9cfd-78c23d37d6ba','541a543d-9a1d-46ce-8c28-5e8cf5adebac','b3427b57-a2ec-4ace-9f54-0ef735d3153e')) as s
	                        on t.stationNo=s.id
	                        when matched 
	                        then update set
	                        t.[Name]=s.[name],
	                        t.StationTypeID=case s.type when 'd457b7b3-65e5-480e-a012-0d9113d9b2ca' then '{SqlStr(typeObj["LD_HOT_02"])}' when 'ae7b0719-45e2-49c5-9cfd-78c23d37d6ba' then '{SqlStr(typeObj["压力"])}' when '541a543d-9a1d-46ce-8c28-5e8cf5adebac' then '{SqlStr(typeObj["流量"])}' when 'b3427b57-a2ec-4ace-9f54-0ef735d3153e' then '{SqlStr(typeObj["门站"])}' else NULL end,
	                        t.StationNO=s.id,
	                        t.是否停用=0
	                        when not matched
	                        then insert(Name,StationTypeID,StationNO,是否停用,[Order]) values (
	                        s.name,
	                        case s.type when 'd457b7b3-65e5-480e-a012-0d9113d9b2ca' then '{SqlStr(typeObj["LD_HOT_02"])}' when 'ae7b0719-45e2-49c5-9cfd-78c23d37d6ba' then '{SqlStr(typeObj["压力"])}' when '541a543d-9a1d-46ce-8c28-5e8cf5adebac' then '{SqlStr(typeObj["流量"])}' when 'b3427b57-a2ec-4ace-9f54-0ef735d3153e' then '{SqlStr(typeObj["门站"])}' else NULL end,
	                        s.Id,
	                        0,
	                        1)
	                        when not matched by source
	                        then update set 
	                        t.是否停用=1;";
                // Stations must be merged before the sensor pass, because that pass reads Station
                // back and relies on the 是否停用 flags set here.
                var num = DataBaseHelper.ExecuteNonQuery(syncSql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }

                #endregion

                #region 同步传感器

                // Loads every sensor, disabled ones included, so a station that already had
                // sensors is reconciled rather than given duplicates.
                var sensorSql = "select * from Sensor";
                var sensorDt = DataBaseHelper.ExecuteDataTable(sensorSql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }

                // Only enabled stations receive sensors below; sensors of disabled stations are
                // handled by the orphan update further down.
                var stationSql = "select * from Station where 是否停用<>1";
                var stationDt = DataBaseHelper.ExecuteDataTable(stationSql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }

                var sensorTypeSql = "select * from SensorType";
                var sensorTypeDt = DataBaseHelper.ExecuteDataTable(sensorTypeSql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }

                // Maps sensor type name to ID for the SensorTypeID of every insert; a missing name
                // produces ''.
                JObject sensorObj = new JObject();
                foreach (DataRow row in sensorTypeDt.Rows)
                {
                    sensorObj[DBTool.ToString(row["Name"])] = DBTool.ToString(row["ID"]);
                }

                // Statements are appended here and sent as whole batches after the loop, so each
                // fragment must end with ';'.
                string insertSqls = "",
                    updateSqls = "";
                foreach (DataRow row in stationDt.Rows)
                {
                    // Finds this station's existing sensors. The ID is quote-doubled because
                    // DataTable filter literals follow the same quoting rule.
                    DataRow[] rows = sensorDt.Select("StationID='" + SqlStr(DBTool.ToString(row["ID"])) + "'");
                    // A station with no sensor rows at all gets the full default set in one
                    // multi-row insert; otherwise UpdateSensorInfo adds only the statements for
                    // what differs.
                    if (rows.Length == 0)
                    {
                        // Each case appends comma-separated value tuples and ends the last one
                        // with ';'. For example, station 12 of type "2" gives insert into
                        // Sensor(...)values('12_ddata3','压力(Bar)','12','<ID of 压力(Bar)>',0);
                        insertSqls += "insert into Sensor(ID,Name,StationID,SensorTypeID,是否停用)values";
                        //新建传感器
                        switch (DBTool.ToString(row["StationTypeID"]))
                        {
                            // Suffixes such as _ddata1 name the SCADA columns that
                            // SyncSensorRealTime reads for each sensor. They must match
                            // UpdateSensorInfo's lists.
                            case "1"://地下环网柜
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata1','瞬时流量','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["瞬时流量"])}',0),";
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata2','累计流量','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["累计流量"])}',0),";
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata3','压力(KPa)','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["压力(KPa)"])}',0),";
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata4','温度','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["温度"])}',0);";
                                break;
                            case "2"://压力站
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata3','压力(Bar)','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["压力(Bar)"])}',0);";
                                break;
                            case "3"://流量站
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata1','标况体积流量','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["标况体积流量"])}',0),";
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata2','标况体积总量','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["标况体积总量"])}',0),";
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata3','温度','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["温度"])}',0),";
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata4','压力(Bar)','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["压力(Bar)"])}',0);";
                                break;
                            case "4"://门站
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata2','瞬时标况','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["瞬时标况"])}',0),";
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata4','温度','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["温度"])}',0),";
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata6','累计标况量','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["累计标况量"])}',0),";
                                insertSqls +=
                                    $"('{SqlStr(DBTool.ToString(row["ID"]))}_ddata11','进站压力','{SqlStr(DBTool.ToString(row["ID"]))}','{SqlStr(sensorObj["进站压力"])}',0);";
                                break;
                        }
                    }
                    else
                    {
                        updateSqls += UpdateSensorInfo(row, sensorDt, sensorObj);
                    }
                }

                //更新多余的传感器
                var updateSql =
                    @"update Sensor set 是否停用=1 where ID in (select ID from (select Sensor.*,Station.ID as SID,Station.是否停用 as isDel from Sensor left join Station on Sensor.StationID=Station.ID)t where ISNULL(t.SID,-1)=-1 or isDel='1')";
                // Disables sensors whose StationID matches no station, or whose station is
                // disabled. For an unmatched sensor the left join leaves SID null, which ISNULL
                // turns into -1. This runs before the update and insert batches, which touch only
                // enabled stations.
                var id1 = DataBaseHelper.ExecuteNonQuery(updateSql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }

                // Empty batches are skipped, so a run where no station needed changes makes no
                // database call here.
                if (!string.IsNullOrWhiteSpace(updateSqls))
                {
                    id1 = DataBaseHelper.ExecuteNonQuery(updateSqls, SCADA, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "0001";
                        return status;
                    }
                }

                if (!string.IsNullOrWhiteSpace(insertSqls))
                {
                    id1 = DataBaseHelper.ExecuteNonQuery(insertSqls, SCADA, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "0001";
                        return status;
                    }
                }

                #endregion
                // On success the Status is returned exactly as it was constructed.
                return status;
            }
            catch (Exception e)
            {
                // Exceptions, unlike reported database errors, return "0002" with the exception
                // message.
                status.errMsg = e.Message;
                status.statusCode = "0002";
                return status;
            }
        }

        /// <summary>
        /// Returns, without running it, the SQL that brings one station's sensors to the set its
        /// StationTypeID expects; an empty string means nothing differs. Sensors are matched by
        /// Name, not by ID. For a type outside "1" to "4" both lists stay empty, so every enabled
        /// sensor of the station is disabled and none is inserted.
        /// </summary>
        public string UpdateSensorInfo(DataRow dr, DataTable sensorDt, JObject jObject)
        {
            string sqls = "";
            DataRow[] rows = sensorDt.Select("StationID='" + SqlStr(DBTool.ToString(dr["ID"])) + "'");
            var arr1 = new System.Collections.Generic.List<string>();
            var arr2 = new System.Collections.Generic.List<string>();
            if (DBTool.ToString(dr["StationTypeID"]) == "1") //环网柜
            {
                // arr1 holds the expected sensor names and arr2 the ID suffixes at the same
                // positions, so both lists must keep equal length and order.
                arr1 = new System.Collections.Generic.List<string>()
                {
                    "瞬时流量",
                    "累计流量",
                    "压力(KPa)",
                    "温度"
                };
                arr2 = new System.Collections.Generic.List<string>()
                {
                    "ddata1",
                    "ddata2",
                    "ddata3",
                    "ddata4",
                };
            }

            if (DBTool.ToString(dr["StationTypeID"]) == "2") //压力表
            {
                arr1 = new System.Collections.Generic.List<string>()
                {
                    "压力(Bar)"
                };
                arr2 = new System.Collections.Generic.List<string>()
                {
                    "ddata3",
                };
            }

            if (DBTool.ToString(dr["StationTypeID"]) == "3") //流量站
            {
                arr1 = new System.Collections.Generic.List<string>()
                {
                    "标况体积流量",
                    "标况体积总量",
                    "温度",
                    "压力(Bar)"
                };
                arr2 = new System.Collections.Generic.List<string>()
                {
                    "ddata1",
                    "ddata2",
                    "ddata3",
                    "ddata4",
                };
            }

            if (DBTool.ToString(dr["StationTypeID"]) == "4") //门站
            {
                arr1 = new System.Collections.Generic.List<string>()
                {
                    "瞬时标况",
                    "温度",
                    "累计标况量",
                    "进站压力"
                };
                arr2 = new System.Collections.Generic.List<string>()
                {
                    "ddata2",
                    "ddata4",
                    "ddata6",
                    "ddata11"
                };
            }

            // Collects the names of all existing sensors, enabled or not, so a disabled expected
            // sensor is re-enabled rather than inserted again.
            System.Collections.Generic.List<string> arr3 = new System.Collections.Generic.List<string>();
            foreach (DataRow row in rows)
            {
                arr3.Add(DBTool.ToString(row["Name"]));
                // An expected sensor that is disabled is switched back on, and an unexpected one
                // that is still enabled is switched off below. Rows already in the right state
                // produce no statement.
                if (arr1.IndexOf(DBTool.ToString(row["Name"])) > -1 && DBTool.ToString(row["是否停用"]) == "1")
                {
                    sqls += "update Sensor set 是否停用=0 where ID='" + SqlStr(DBTool.ToString(row["ID"])) + "';";
                }

                if (arr1.IndexOf(DBTool.ToString(row["Name"])) == -1 && DBTool.ToString(row["是否停用"]) != "1")
                {
                    sqls += "update Sensor set 是否停用=1 where ID='" + SqlStr(DBTool.ToString(row["ID"])) + "';";
                }
            }

            // Inserts each expected name the station lacks. For example, a type "2" station 12
            // with only a 温度 sensor gets 温度 disabled above and a new sensor 12_ddata3 named
            // 压力(Bar).
            for (int i = 0; i < arr1.Count; i++)
            {
                string name = arr1[i];
                string sensorID = arr2[i];
                if (arr3.IndexOf(name) == -1)
                {
                    sqls +=
                        $"insert into Sensor(ID,Name,StationID,SensorTypeID,是否停用)values('{SqlStr(DBTool.ToString(dr["ID"]))}_{sensorID}','{name}','{SqlStr(DBTool.ToString(dr["ID"]))}','{SqlStr(jObject[name])}',0);";
                }
            }


            return sqls;
        }

        #endregion

        #region 传感器实时信息

        /// <summary>
        /// Upserts one SensorRealTime row per expected sensor of each linked station. There is no
        /// try/catch, so an exception reaches the caller instead of becoming a Status.
        /// </summary>
        public Status SyncSensorRealTime()
        {
            Status status = new Status();
            var sql = "select * from SensorRealTime";
            string errMsg = null;
            // The whole table is read once so that, for each sensor ID, the loop can choose
            // between an update and an insert.
            var rtDt = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }

            //读取SCADA信息
            var scadaSql = "select t1.*,t2.ID as StationID,t2.StationTypeID from zjnew.zjnew.dbo.SCADA t1 join Station t2 on t1.id=t2.StationNO";
            // Joins each remote row to its local station by StationNO. No 是否停用 filter is applied,
            // so disabled stations are included, and a remote row without a local station is
            // dropped.
            var scadaDt = DataBaseHelper.ExecuteDataTable(scadaSql, SCADA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }

            string insertSqls = "", updateSqls = "";
            foreach (DataRow row in scadaDt.Rows)
            {
                var names = new System.Collections.Generic.List<string>();
                // Lists the remote columns read for each station type, using the same suffixes as
                // the sensor IDs. A type not listed leaves the list empty and produces no
                // statements.
                switch (DBTool.ToString(row["StationTypeID"]))
                {
                    case "1":
                        names = new System.Collections.Generic.List<string>()
                        {
                            "ddata1",
                            "ddata2",
                            "ddata3",
                            "ddata4",
                        };
                        break;
                    case "2":
                        names = new System.Collections.Generic.List<string>()
                        {
                            "ddata3",
                        };
                        break;
                    case "3":
                        names = new System.Collections.Generic.List<string>()
                        {
                            "ddata1",
                            "ddata2",
                            "ddata3",
                            "ddata4",
                        };
                        break;
                    case "4":
                        names = new System.Collections.Generic.List<string>()
                        {
                            "ddata2",
                            "ddata4",
                            "ddata6",
                            "ddata11"
                        };
                        break;
                }

                foreach (var name in names)
                {
                    // Builds the same ID that SyncSensor gives the sensor: station 12 and column
                    // ddata3 give 12_ddata3.
                    var sensorID = DBTool.ToString(row["StationID"]) + "_" + name;
                    var rts = rtDt.Select("SensorID='" + SqlStr(sensorID) + "'");
                    // An existing row gets a new LastValue and LastTime while its FirstValue is
                    // left alone. A new row starts with FirstValue and LastValue both set to the
                    // current reading.
                    if (rts.Count() > 0)
                    {
                        // The reading and the timestamp are written as quoted text built from the
                        // row's values.
                        updateSqls += "update SensorRealTime set LastValue='" + SqlStr(DBTool.ToString(row[name])) +
                                      "',LastTime='" + SqlStr(DBTool.ToString(row["timestamp"])) + "' where SensorID='" +
                                      SqlStr(sensorID) + "';";
                    }
                    else
                    {
                        insertSqls += "insert into SensorRealTime(SensorID,LastValue,LastTime,FirstValue)values('" +
                                      SqlStr(sensorID) + "','" + SqlStr(DBTool.ToString(row[name])) + "','" +
                                      SqlStr(DBTool.ToString(row["timestamp"])) + "','" + SqlStr(DBTool.ToString(row[name])) + "');";
                    }
                }
            }

            // Updates run before inserts, so an error in the update batch returns "0001" before
            // any insert is sent.
            if (!string.IsNullOrWhiteSpace(updateSqls))
            {
                var num = DataBaseHelper.ExecuteNonQuery(updateSqls, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }
            }

            if (!string.IsNullOrWhiteSpace(insertSqls))
            {
                var num = DataBaseHelper.ExecuteNonQuery(insertSqls, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }
            }

            return status;
        }

        #endregion
    }
}
