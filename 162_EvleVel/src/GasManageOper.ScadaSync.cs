/*
 * Synchronizes station, sensor and latest-reading records in the SCADA database from rows of
 * jituan_data, which is reached through a four-part name. It also serves the synced data back as
 * JSON strings or as per-type sensor dictionaries. SyncStationInfo merges stations and then calls
 * SyncSensorInfo, so stations exist before sensors are matched to them by StationCode.
 * SyncSensorRealTime in turn finds sensors by the names SyncSensorInfo built. Every tag name is
 * parsed the same way: split on '.', take the third part, and rebuild it as leading capitals plus
 * "_" plus its first digit run with leading zeros dropped. Failures come back in Status or Results
 * objects rather than as exceptions, and GetRealTimeScada filters rows per user through a static
 * dictionary on ScadaHelper that is guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Robot;
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.DataTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.Odbc;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using TelnoDex;
namespace EvleVel
{
    public partial class GasManageOper
    {
        /// <summary>
        /// Runs a single MERGE that upserts Station rows from jituan_data. On success it continues
        /// with SyncSensorInfo, so the Status the caller receives covers both steps.
        /// </summary>
        public Status SyncStationInfo()
        {
            Status st = new Status();
            try
            {
                string sql = "select * from StationType";
                string errMsg;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                // Maps each StationType Name to its ID so the four fixed type names below can be
                // put into the MERGE. A name missing from StationType gives null from the JObject
                // indexer, and string.Format writes null as an empty string inside the quotes.
                JObject stationTypeD = new JObject();
                foreach (DataRow row in dt.Rows)
                {
                    stationTypeD[DBTool.ToString(row["Name"])] = DBTool.ToString(row["ID"]);
                }
                // The source takes stationName as the tagdesc text before the first space, and
                // stationID as the tagName text between the first and second '.'. For example,
                // tagName "A.S01.PT001" with tagdesc "X门站 进口" gives stationID "S01" and
                // stationName "X门站". row_number keeps one row per stationID, and the match is on
                // Name, not on code. The type is chosen by the name's suffix: an unmatched suffix
                // keeps the current type on update and writes 0 on insert. Every merged station is
                // re-enabled, and new ones get Order 1.
                sql = string.Format(@"merge into Station as t
                                 using (select * from (select *,row_number() over (partition by stationID order by stationID) as r from(select *,SUBSTRING(tagdesc,1,CHARINDEX(' ',tagdesc)-1) as stationName,SUBSTRING(tagName,CHARINDEX('.',tagName)+1,CHARINDEX('.',tagName,CHARINDEX('.',tagName)+1)-CHARINDEX('.',tagName)-1) as stationID from jituanData.jituanData.dbo.jituan_data)t)t1 where r=1) as s
                                 on t.Name=s.stationName
                                 when matched 
                                 then update set
                                 t.[Name]=s.stationName,
                                 t.StationTypeID=case when s.stationName like '%门站' then '{0}' when s.stationName like '%调压站' then '{1}' when s.stationName like '%LNG' then '{2}' when s.stationName like '%阀室' then '{3}' else t.StationTypeID end,
                                 t.StationCode = s.stationID,
                                 t.是否停用 = 0
                                 when not matched
                                 then insert(Name, StationTypeID, StationCode, 是否停用,[Order]) values(
                                   s.stationName,
                                   case when s.stationName like '%门站' then '{4}' when s.stationName like '%调压站' then '{5}' when s.stationName like '%LNG' then '{6}' when s.stationName like '%阀室' then '{7}' else 0 end,
                                   s.stationID,
                                   0,
                                   1);", stationTypeD["门站"], stationTypeD["调压站"], stationTypeD["LNG"], stationTypeD["阀室"], stationTypeD["门站"], stationTypeD["调压站"], stationTypeD["LNG"], stationTypeD["阀室"]);
                // Failure is judged only from errMsg, not from the affected-row count.
                int i = DataBaseHelper.ExecuteNonQuery(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.errMsg = errMsg;
                    st.statusCode = "0001";
                    return st;
                }
                // Sensors are synced only after stations, because SyncSensorInfo keeps only tags
                // whose station code matches an enabled Station row.
                st = SyncSensorInfo();
                return st;
            }
            catch (Exception ex)
            {
                st.errMsg = ex.Message;
                st.statusCode = "0001";
                return st;
            }
        }
        /// <summary>
        /// Rebuilds the Sensor table from jituan_data tags. It loads lookups first, accumulates
        /// insert and update statements in a loop, and then applies them in one transaction that
        /// disables all sensors before re-enabling or adding the ones found. Any read error returns
        /// "0001" before anything is written.
        /// </summary>
        public Status SyncSensorInfo()
        {
            Status st = new Status();
            try
            {
                string sql = "select * from SensorType";
                string errMsg;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.errMsg = errMsg;
                    st.statusCode = "0001";
                    return st;
                }
                // Maps each SensorType Name to its ID. The type chosen for each tag is looked up
                // here by its display name.
                JObject sensorTypeD = new JObject();
                foreach (DataRow row in dt.Rows)
                {
                    sensorTypeD[DBTool.ToString(row["Name"])] = DBTool.ToString(row["ID"]);
                }

                // ID*1 forces numeric ordering even if ID is stored as text, so row 0 holds the
                // largest ID. For example, "10" sorts above "9".
                sql = "select * from Sensor order by ID*1 desc";
                DataTable dtSensorOld = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.errMsg = errMsg;
                    st.statusCode = "0001";
                    return st;
                }
                // New sensor IDs continue from the current maximum. With an empty table the first
                // inserted ID is 1.
                int i = 0;
                if (dtSensorOld.Rows.Count > 0)
                {
                    i = DBTool.ToInt(dtSensorOld.Rows[0]["ID"]);
                }
                // Only stations not flagged 是否停用=1 are candidates, and the joined type name later
                // selects the LNG variants of sensor types.
                sql = @"select t.*,t1.Name as typeName from Station t join StationType t1 on t.StationTypeID=t1.ID where 是否停用<>1";
                DataTable dtStation = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.errMsg = errMsg;
                    st.statusCode = "0001";
                    return st;
                }
                // Derives stationName and stationID exactly as the station MERGE does, so
                // StationCode values line up with stationID.
                sql = "select *,SUBSTRING(tagdesc,1,CHARINDEX(' ',tagdesc)-1) as stationName,SUBSTRING(tagName,CHARINDEX('.',tagName)+1,CHARINDEX('.',tagName,CHARINDEX('.',tagName)+1)-CHARINDEX('.',tagName)-1) as stationID from jituanData.jituanData.dbo.jituan_data";
                DataTable dtJiTuan = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.errMsg = errMsg;
                    st.statusCode = "0001";
                    return st;
                }
                string insertSql = "";
                string updateSql = "";
                // j counts every jituan row, skipped ones included, and appears only in log
                // messages.
                int j = 0;
                foreach (DataRow row in dtJiTuan.Rows)
                {
                    // Single quotes are doubled so the value stays a valid string literal in the
                    // DataTable.Select filter.
                    DataRow[] foundS = dtStation.Select("StationCode='" + DBTool.ToString(row["stationID"]).Replace("'", "''") + "'");
                    if (foundS.Length == 0) { j++; continue; }
                    // Trailing spaces are trimmed so the last segment compares exactly with "SS"
                    // or "S".
                    string[] sa = DBTool.ToString(row["tagName"]).TrimEnd(' ').Split('.');                 
                    Logger.Append(DateTime.Now, "scada对接", "指标同步", 1, "开始", "order:" + j + ",length:" + sa.Length + "tagName:"+string.Join(",", sa), DBTool.GetClientIP());
                    // Because && binds tighter than ||, a three-part tag is accepted on its own,
                    // and a four-part tag only when its last part is "SS" or "S".
                    if (sa.Length == 4 && (sa[3] == "SS" || sa[3] == "S") || sa.Length == 3)
                    {
                        string fieldName = sa[2];
                        // reg2 matches the leading run of capitals, which may be empty, and reg1
                        // matches the first digit run. For example, "PT0012" gives it "PT" and num
                        // "12". An all-zero digit run gives an empty num.
                        Regex reg1 = new Regex(@"[0-9]+");
                        Regex reg2 = new Regex(@"[A-Z]*");
                        string it = reg2.Match(fieldName).ToString();
                        string num = reg1.Match(fieldName).ToString().TrimStart('0');
                        // A four-part tag ending in "S" always becomes FIQS_num, whatever its
                        // letters. For example, "A.S01.FIQ003.S" becomes "FIQS_3", while
                        // "A.S01.FIQ003.SS" becomes "FIQ_3".
                        if (sa.Length == 4 && sa[3]== "S")
                        {
                            fieldName = "FIQS_"+num;
                        }
                        else
                        {
                            fieldName = it +"_"+num;
                        }
                        Logger.Append(DateTime.Now, "scada对接", "指标同步", 1, "开始", "order:" + j + ",tagName:"+fieldName, DBTool.GetClientIP());
                        // The lookup runs against the Sensor snapshot taken before the loop, so
                        // rows queued for insert in this pass are not visible to later tags.
                        DataRow[] foundO = dtSensorOld.Select("Name='" + fieldName + "'");
                        string sid = DBTool.ToString(foundS[0]["ID"]);
                        // The sensor type follows the letter prefix, with LNG stations getting
                        // their own flow, pressure and temperature types. For any other prefix
                        // typeName stays empty, and the sensorTypeD lookup then yields null, which
                        // is written as an empty SensorTypeID. FIQS names still use the prefix of
                        // the third part, so they fall under flow.
                        string typeName = "";
                        if (it == "FIQ")
                        {
                            typeName = "流量（Nm3/h）";
                            if (DBTool.ToString(foundS[0]["typeName"]) == "LNG")
                            {
                            typeName = "LNG流量";
                            }
                        }
                        if (it == "PT")
                        {
                            typeName = "压力（MPa）";
                            if (DBTool.ToString(foundS[0]["typeName"]) == "LNG")
                            {
                                typeName = "LNG压力";
                            }
                        }
                        if (it == "PDT")
                        {
                        typeName = "压差（KPa）";
                        }
                        if (it == "TT")
                        {
                        typeName = "温度（℃）";
                            if (DBTool.ToString(foundS[0]["typeName"]) == "LNG")
                        {
                            typeName = "LNG温度";
                            }
                        }
                        if (it == "LT")
                        {
                        typeName = "LNG液位";
                        }
                        // A new sensor takes the next ID, uses the generated name as both Name and
                        // ShortName, gets Order 0, and has limits from 0 to 999999999. An existing
                        // one is updated by its ID and re-enabled with the same limits.
                        if (foundO.Length == 0)
                        {
                            i++;
                            insertSql += string.Format("insert into Sensor(ID,Name,ShortName,StationID,SensorTypeID,是否停用,[Order],Uplimit,Lowlimit)values('{0}','{1}','{2}','{3}','{4}','0','0','999999999','0')", i, fieldName, fieldName, sid, sensorTypeD[typeName]);
                        }
                        else
                        {
                            updateSql += string.Format("update Sensor set Name='{0}',ShortName='{1}',StationID='{2}',SensorTypeID='{3}',是否停用=0,Uplimit='999999999',Lowlimit='0' where ID='{4}'", fieldName, fieldName, sid, sensorTypeD[typeName], DBTool.ToString(foundO[0]["ID"]));
                        }
                    }
                    j++;
                }
                // xact_abort makes any failing statement roll back the whole batch. Every sensor
                // is first set 是否停用=1, and the queued inserts and updates then re-enable only the
                // tags found in this pass. For example, a sensor whose tag has left jituan_data
                // ends up disabled.
                sql = "set xact_abort on;begin tran;update Sensor set 是否停用=1 " + insertSql + " " + updateSql + " ;commit tran;";
                int k = DataBaseHelper.ExecuteNonQuery(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.errMsg = errMsg;
                    st.statusCode = "0001";
                    return st;
                }
                insertSql = "";
                updateSql = "";
                if (!string.IsNullOrWhiteSpace(insertSql))
                {
                    k = DataBaseHelper.ExecuteNonQuery(insertSql, SCADA, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        st.errMsg = errMsg;
                        st.statusCode = "0001";
                        return st;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    k = DataBaseHelper.ExecuteNonQuery(updateSql, SCADA, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        st.errMsg = errMsg;
                        st.statusCode = "0001";
                        return st;
                    }
                }
                return st;
            }
            catch (Exception ex)
            {
                st.errMsg = ex.Message;
                st.statusCode = "0001";
                return st;
            }
        }
        /// <summary>
        /// Copies the latest value and time of each recognised tag into SensorRealTime. It updates
        /// a sensor's row if one exists and inserts one otherwise. Tags whose generated name has no
        /// Sensor row are skipped, so SyncSensorInfo must have run first.
        /// </summary>
        public Status SyncSensorRealTime()
        {
            Status st = new Status();
            try
            {
                string sql = "select * from SensorRealTime";
                string errMsg;
                DataTable dtSRT = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.errMsg = errMsg;
                    st.statusCode = "0001";
                    return st;
                }
                sql = "select * from Sensor order by ID desc";
                DataTable dtSensorOld = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.errMsg = errMsg;
                    st.statusCode = "0001";
                    return st;
                }
                sql = "select *,SUBSTRING(tagdesc,1,CHARINDEX(' ',tagdesc)-1) as stationName,SUBSTRING(tagName,CHARINDEX('.',tagName)+1,CHARINDEX('.',tagName,CHARINDEX('.',tagName)+1)-CHARINDEX('.',tagName)-1) as stationID from jituanData.jituanData.dbo.jituan_data";
                DataTable dtJiTuan = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.errMsg = errMsg;
                    st.statusCode = "0001";
                    return st;
                }
                string insertSql = "";
                string updateSql = "";
                foreach (DataRow row in dtJiTuan.Rows)
                {
                    // Tag parsing and naming repeat SyncSensorInfo so the generated names match
                    // Sensor.Name.
                    string[] sa = DBTool.ToString(row["tagName"]).Split('.');
                    if (sa.Length == 4 && (sa[3] == "SS"||sa[3] == "S") || sa.Length == 3)
                    {
                        string fieldName = sa[2];
                        Regex reg1 = new Regex(@"[0-9]+");
                        Regex reg2 = new Regex(@"[A-Z]*");
                        string it = reg2.Match(fieldName).ToString();
                        string num = reg1.Match(fieldName).ToString().TrimStart('0');
                        if (sa.Length == 4 && sa[3] == "S")
                        {
                            fieldName = "FIQS_" + num;
                        }
                        else
                        {
                            fieldName = it + "_" + num;
                        }
                        DataRow[] foundO = dtSensorOld.Select("Name='" + fieldName + "'");
                        if (foundO.Length == 0) continue;
                        // An existing SensorRealTime row decides between update and insert.
                        // Lookups run on snapshots read before the loop.
                        DataRow[] foundSRT = dtSRT.Select("SensorID='" + DBTool.ToString(foundO[0]["ID"]).Replace("'", "''") + "'");
                        string sensorIdText = DBTool.ToString(foundO[0]["ID"]).Replace("'", "''");
                        string lastTimeText = DBTool.ToString(row["datetime"]).Replace("'", "''");
                        if (foundSRT.Length > 0)
                        {
                            // Values are rounded to two decimals, for example 1.23456 becomes
                            // "1.23". An update changes only LastValue and LastTime, while an
                            // insert also seeds FirstValue with the same value.
                            updateSql += "update SensorRealTime set LastValue='" + DBTool.ToString(Math.Round(DBTool.ToDouble(row["value"]), 2)) + "',LastTime='" + lastTimeText + "' where SensorID='" + sensorIdText + "';";
                        }
                        else
                        {
                            insertSql += "insert into SensorRealTime(SensorID,LastValue,LastTime,FirstValue)values('" + sensorIdText + "','" + DBTool.ToString(Math.Round(DBTool.ToDouble(row["value"]), 2)) + "','" + lastTimeText + "','" + DBTool.ToString(Math.Round(DBTool.ToDouble(row["value"]), 2)) + "');";
                        }
                    }
                }
                // Inserts run before updates, each as its own batch without a shared transaction.
                // If the update batch fails, the inserts have already been applied.
                if (!string.IsNullOrWhiteSpace(insertSql))
                {
                    int k = DataBaseHelper.ExecuteNonQuery(insertSql, SCADA, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        st.errMsg = errMsg;
                        st.statusCode = "0001";
                        return st;
                    }
                }
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    int k = DataBaseHelper.ExecuteNonQuery(updateSql, SCADA, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        st.errMsg = errMsg;
                        st.statusCode = "0001";
                        return st;
                    }
                }
                return st;
            }
            catch (Exception ex)
            {
                st.errMsg = ex.Message;
                st.statusCode = "0001";
                return st;
            }
        }
        /// <summary>
        /// Returns one JSON object keyed by sensor Name, where each entry holds the value, time,
        /// type name and a state. Sensors with the same Name overwrite earlier entries.
        /// </summary>
        public Results<string> GetSensorRealTimeData()
        {
            Results<string> st = new Results<string>();
            string sql = "select t.*,t1.Uplimit,t1.Name,t1.Lowlimit,t2.Name as SensorType from SensorRealTime t join Sensor t1 on t.SensorID=t1.ID join SensorType t2 on t1.SensorTypeID=t2.ID";
            string errMsg;
            DataTable dtSRT = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                st.say.errMsg = errMsg;
                st.say.statusCode = "0001";
                return st;
            }
            JObject jd = new JObject();
            foreach (DataRow row in dtSRT.Rows)
            {
                string[] ids = DBTool.ToString(row["SensorID"]).Split('.');
                string sensorName = DBTool.ToString(row["Name"]);
                JObject jo1 = new JObject();
                jo1["sensorValue"] = DBTool.ToString(row["LastValue"]);
                jo1["time"] = DBTool.ToString(row["LastTime"]);
                jo1["type"] = DBTool.ToString(row["SensorType"]);
                // State 0 is within limits, 1 is above Uplimit and 2 is below Lowlimit. The lower
                // check runs last, so it wins if both hold. For example, with Uplimit 10, Lowlimit
                // 0 and LastValue 12, state is 1.
                jo1["state"] = 0;
                if (DBTool.ToFloat(row["Uplimit"]) < DBTool.ToFloat(row["LastValue"]))
                {
                    jo1["state"] = 1;
                }
                if (DBTool.ToFloat(row["Lowlimit"]) > DBTool.ToFloat(row["LastValue"]))
                {
                    jo1["state"] = 2;
                }
                jd[sensorName] = jo1;
            }
            st.getMe.Add(jd.ToString());
            return st;
        }
        /// <summary>
        /// For each company in 燃气站点对应表, which is read through the default connection, it finds the
        /// SCADA Station of the same Name. It then collects the SCADA sensor IDs named in that
        /// company's 传感器 column and returns one JSON entry per company with stationID and
        /// comma-joined sensorIDs, matching the parameters of GetRealTimeScadaAllForCompany.
        /// </summary>
        public Results<string> GetStationDatas()
        {
            Results<string> st = new Results<string>();
            string sql = "select * from 燃气站点对应表 order by 所属公司";
            string errMsg;
            DataTable dtSRT = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                st.say.errMsg = errMsg;
                st.say.statusCode = "0001";
                return st;
            }
            sql = "select * from Station";
            DataTable dtS = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                st.say.errMsg = errMsg;
                st.say.statusCode = "0001";
                return st;
            }
            sql = "select * from Sensor";
            DataTable dtSensor = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                st.say.errMsg = errMsg;
                st.say.statusCode = "0001";
                return st;
            }
            string curC = "";
                foreach (DataRow row in dtSRT.Rows)
            {
                // Rows are ordered by 所属公司, so skipping a company equal to the previous one
                // handles each company once. The Select below then gathers all of its rows.
                if (curC == DBTool.ToString(row["所属公司"])) continue;
                curC = DBTool.ToString(row["所属公司"]);
                DataRow[] foundC = dtS.Select("Name='"+ curC + "'");
                DataRow[] foundSs = dtSRT.Select("所属公司='"+ curC + "'");
                // Companies without a Station row of the same Name produce no entry.
                if (foundC.Length == 0) continue;
                string cid = DBTool.ToString(foundC[0]["ID"]);
                List<string> sids = new List<string>();
                foreach (DataRow sr in foundSs)
                {
                    string sensorName = DBTool.ToString(sr["传感器"]);
                    Regex reg1 = new Regex(@"[0-9]+");
                    Regex reg2 = new Regex(@"[A-Z]*");
                    string it = reg2.Match(sensorName).ToString();
                    string num = reg1.Match(sensorName).ToString().TrimStart('0');
                    // Normalizes the name the same way as tags, so "FIQ(003)" becomes "FIQ_3".
                    // Repeated sensors are not deduplicated here.
                    sensorName = it + "_" + num;
                    DataRow[] foundScada = dtSensor.Select("Name='" + sensorName + "'");
                    if (foundScada.Length == 0) continue;
                    sids.Add(DBTool.ToString(foundScada[0]["ID"]));
                }
                if (sids.Count > 0)
                {
                    JObject jd = new JObject();
                    jd["stationID"] = cid;
                    jd["sensorIDs"] = string.Join(",", sids);
                    st.getMe.Add(jd.ToString());
                }
            }
            return st;
        }
        /// <summary>
        /// Checks that stationID is given, then fetches sensor data for that station and the
        /// optional sensor list. It passes an empty userId, so the per-user filter is skipped.
        /// success is false whenever GetRealTimeScada reports an error message.
        /// </summary>
        public RealTimeScadaData GetRealTimeScadaAllForCompany(string stationID,string sensorIDs)
        {
            RealTimeScadaData st = new RealTimeScadaData();
            string errMsg = "";
            if (string.IsNullOrEmpty(stationID))
            {
                st.message = "站点ID不能为空";
                st.success = false;
                return st;
                
            }
            string stationname = "";
            st.sensorList = GasManageOper.GetRealTimeScada(stationID,sensorIDs,out errMsg,out stationname,"");
            // stationName is the value from the last row GetRealTimeScada accepted, and it stays
            // empty when no row passed.
            st.stationName = stationname;
            if (!string.IsNullOrEmpty(errMsg))
            {
                
                st.message = errMsg;
                st.success = false;
                return st;
            }
            else {
                st.message = "";
                st.success = true;
            
            }

            return st;
         }

        /// <summary>
        /// Runs the query from GetRealTimeScadaForTip on the SCADA connection and passes each
        /// accepted row to ScadaHelper.GetSensorItem, which adds it to result. Any exception only
        /// sets errMsg, so the caller may receive a partly filled dictionary.
        /// </summary>
        public static Dictionary<string, List<Sensor>> GetRealTimeScada(string stationID, string sensorIDs,out string errMsg ,out string stationName,string userId="")
        {
            errMsg = "";
            stationName = "";
            Dictionary<string, List<Sensor>> result = new Dictionary<string, List<Sensor>>();
            string sql = GetRealTimeScadaForTip(stationID,sensorIDs);
            try
            {
                using (SqlConnection conn = new SqlConnection(CityServer.Lawer.ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    using (var comm = conn.CreateCommand())
                    {
                        comm.CommandText = sql;
                        using (var r = comm.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                var sensorid = r["ID"].ToString();
                                //按当前用户所属分组的关联传感器过滤实时数据
                                if (!string.IsNullOrWhiteSpace(userId))//Web应用
                                {
                                    // userId is trimmed so the same user always maps to the same
                                    // dictionary key.
                                    userId = userId.Trim();
                                    // Locking on the ScadaHelper type serializes access to its
                                    // static dictionary across concurrent calls.
                                    lock (typeof(ScadaHelper))
                                    {
                                        // The dictionary is created on first use. When
                                        // existsGroupTable is false it stays empty, and the Count
                                        // check below then turns the filter off for every user.
                                        if (ScadaHelper.userIdSensorIdDict == null)
                                        {
                                            ScadaHelper.userIdSensorIdDict = InitLinkSensorDict(userId);
                                        }

                                        if (ScadaHelper.userIdSensorIdDict.Count > 0)
                                        {
                                            // Each user's linked sensors are read once and reused
                                            // by later calls from the same process.
                                            if (!ScadaHelper.userIdSensorIdDict.ContainsKey(userId))
                                            {
                                                ScadaHelper.userIdSensorIdDict.Add(userId, GetUserLinkedSensors(userId));
                                            }

                                            // Sensors not linked to the user are skipped, so a
                                            // user whose list is empty sees no rows.
                                            if (!ScadaHelper.userIdSensorIdDict[userId].Contains(sensorid))
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                                else if (ScadaHelper.existsGroupTable && !ScadaHelper.linkSensorIds.Contains(sensorid))
                                {
                                    // Without a userId the filter falls back to
                                    // ScadaHelper.linkSensorIds, and only when existsGroupTable is
                                    // set.
                                    continue;
                                }

                                stationName = r["stationName"].ToString();
                                ScadaHelper.GetSensorItem(r, result);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Seeds the per-user dictionary with the caller's sensor list when the group table exists.
        /// Otherwise it returns an empty dictionary, which GetRealTimeScada treats as no filtering.
        /// </summary>
        private static Dictionary<string, List<string>> InitLinkSensorDict( string userId)
        {
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
            if (ScadaHelper.existsGroupTable)
            {
                List<string> sensorIds = GetUserLinkedSensors(userId);
                dict.Add(userId, sensorIds);
            }
            return dict;
        }


        /// <summary>
        /// Returns the sensorIDs from the table named by ScadaHelper.FLOW_SENSOR_ROLE whose 机构ID
        /// belongs to a group of this user, and only while the user's 状态 is 正常. It uses the default
        /// connection. Any exception yields an empty list, which hides every sensor from that user
        /// in GetRealTimeScada.
        /// </summary>
        private static List<string> GetUserLinkedSensors(string userId)
        {
            List<string> sensorIds = new List<string>();
            try
            {
                string sql = @"select sensorID from " + ScadaHelper.FLOW_SENSOR_ROLE + @" t4
                                    where exists(
	                                    select 0 from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 
	                                    where t1.用户ID = t2.用户ID 
                                        and t1.用户ID = '" + userId.Replace("'", "''") + @"'
                                        and t1.状态 = '正常'
	                                    and t2.机构ID = t3.机构ID 
	                                    and t4.机构ID = t3.机构ID
                                    )";
                DataTable dtGroupData = DataBaseHelper.ExecuteDataTable(sql);
                if (dtGroupData != null && dtGroupData.Rows.Count > 0)
                {
                    foreach (DataRow row in dtGroupData.Rows)
                    {
                        sensorIds.Add(DBTool.ToString(row["sensorID"]));
                    }
                }
            }
            catch (Exception)
            {
            }

            return sensorIds;
        }
        /// <summary>
        /// Builds the real-time query. Each comma list becomes an IN list after quotes are doubled,
        /// so "3,5" gives ('3','5'), and an empty argument adds no condition. Only sensors with
        /// tipvisible not 0 (or null) are kept, and both the sensor and its station must be
        /// enabled. Because t5.是否停用 is tested in WHERE, sensors without a station drop out. Rows
        /// are ordered by station order, then sensor order, then type, with missing orders sorted
        /// last through 99999. digit is -1 when DecimalPoint is null, while the flag rounds with 2
        /// decimals in that case.
        /// </summary>
        public static string GetRealTimeScadaForTip(string stationIds="",string sensorIds="")
        {
            string conditionStation = "";
            if (!string.IsNullOrEmpty(stationIds))  conditionStation += " and t1.stationID in ('" + stationIds.Replace("'", "''").Replace(",", "','") + "') ";
            if (!string.IsNullOrEmpty(sensorIds))  conditionStation += " and t1.ID in ('" + sensorIds.Replace("'", "''").Replace(",", "','") + "') ";
            string sql = @"select 
                                t1.*,t2.*,t4.Format,t3.Name sensorTypeName,t3.unit,case when t3.DecimalPoint is null then -1 else t3.DecimalPoint end digit,t5.Name stationName,
                                dbo.func_checkValue(convert(float,ROUND(lastValue,isnull(DecimalPoint,2))),lastTime,lowlimit,Uplimit,delay,mutation,firstValue) as flag
                            from sensor t1                            
                            left join SensorRealTime t2 on t1.ID = t2.SensorID 
                            left join SensorType t3 on t1.sensorTypeID = t3.ID 
                            left join DataKind t4 on t3.DataKindID = t4.ID
                            left join station t5 on t1.stationID = t5.ID
                            where 1=1
                            "+ conditionStation + @"
                            and (t1.tipvisible <> 0 or t1.tipvisible is null)
                            and t1.是否停用 = 0
                            and t5.是否停用 = 0
                            order by isnull(t5.[Order],99999),isnull(t1.[order],99999),t3.ID";
            return sql;
        }
        /// <summary>
        /// Groups 燃气站点对应表 rows by company just as GetStationDatas does, but collects the SCADA
        /// Station IDs of each 站点名称 instead of sensor IDs. It removes duplicates and returns them
        /// as stationIDs.
        /// </summary>
        public Results<string> GetStationDataOfCompany()
        {
            Results<string> st = new Results<string>();
            string sql = "select * from 燃气站点对应表 order by 所属公司";
            string errMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                st.say.errMsg = errMsg;
                st.say.statusCode = "0001";
                return st;
            }
            sql = "select * from Station";
            DataTable dtS = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                st.say.errMsg = errMsg;
                st.say.statusCode = "0001";
                return st;
            }
            sql = "select * from Sensor";
            DataTable dtSensor = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                st.say.errMsg = errMsg;
                st.say.statusCode = "0001";
                return st;
            }
            string curC = "";
            foreach (DataRow row in dt.Rows)
            {
                if (curC == DBTool.ToString(row["所属公司"])) continue;
                curC = DBTool.ToString(row["所属公司"]);
                DataRow[] foundC = dtS.Select("Name='" + curC + "'");
                DataRow[] foundSs = dt.Select("所属公司='" + curC + "'");
                if (foundC.Length == 0) continue;
                string cid = DBTool.ToString(foundC[0]["ID"]);
                List<string> sids = new List<string>();
                foreach (DataRow sr in foundSs)
                {
                    string stationName = DBTool.ToString(sr["站点名称"]);
                    DataRow[] foundScada = dtS.Select("Name='"+ stationName + "'");
                    if (foundScada.Length == 0) continue;
                    // IndexOf keeps each station ID once, so two names mapping to the same Station
                    // add it only once.
                    if (sids.IndexOf(DBTool.ToString(foundScada[0]["ID"])) == -1)
                    {
                     sids.Add(DBTool.ToString(foundScada[0]["ID"]));
                    }
                }
                if (sids.Count > 0)
                {
                    JObject jd = new JObject();
                    jd["stationID"] = cid;
                    jd["stationIDs"] = string.Join(",", sids);
                    st.getMe.Add(jd.ToString());
                }
            }
            return st;
        }
        /// <param name="day">yyyy-MM-dd</param>
        public Status SyncQLDayTotalCache(string day)
        {
            // Writes each FIQS sensor's 8:00 reading from the day's HIS table into 传感器日气量累计表,
            // updating or inserting one row per sensor and day. It then runs SyncQLDayCache for
            // the previous day. statusCode starts as "0000" and is changed only on failure.
            Status st = new Status();
            st.statusCode = "0000";
            try
            {
                string sql;
                // An empty day means today. Otherwise the input is parsed and normalized to
                // yyyy-MM-dd, and an unparseable value throws into the catch below.
                if (string.IsNullOrWhiteSpace(day))
                {
                    day = DateTime.Now.ToString("yyyy-MM-dd");
                }
                else
                {
                    day = DateTime.Parse(day).ToString("yyyy-MM-dd");
                }
                sql = "select * from 燃气站点对应表";
                string errMsg;
                DataTable dtGASRE = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.statusCode = "0001";
                    st.errMsg = errMsg;
                    return st;
                }
                // Loads the rows already stored for this day by PT range, from midnight through
                // 23:59:59, to decide between update and insert.
                sql = "select * from 传感器日气量累计表 where PT between '" + day + "' and '" + day + " 23:59:59'";
                DataTable dtQLTotal = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.statusCode = "0001";
                    st.errMsg = errMsg;
                    return st;
                }
                //取当天8:00时间点的HIS表数据
                sql = "select * from(select t.*,t1.Name,ROW_NUMBER()over(partition by SensorID order by PT) as r from HIS" + DateTime.Parse(day).ToString("yyyyMMdd") + " t join Sensor t1 on t.SensorID=t1.ID where Name like 'FIQS_%' and DATENAME(HH,PT)=8 and DATENAME(MI,PT)=0)tt where r=1";
                DataTable dtSHIS = DataBaseHelper.ExecuteDataTable(sql, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    st.statusCode = "0001";
                    st.errMsg = errMsg;
                    return st;
                }
                string insertSql = "";
                string updateSql = "";
                //判断并更新写入传感器日气量累计表数据
                Regex reg1 = new Regex(@"[0-9]+");
                Regex reg2 = new Regex(@"[A-Z]*");
                foreach (DataRow row in dtSHIS.Rows)
                {
                    string scadaName = DBTool.ToString(row["Name"]);
                    string it = reg2.Match(scadaName).ToString();
                    string num = reg1.Match(scadaName).ToString().TrimStart('0');
                    // The SCADA name is mapped back to the table's naming, so "FIQS_3" gives num
                    // "3" and the key "FIQ(3)".
                    string senorName = "FIQ("+num+")";
                    DataRow[] foundConfig = dtQLTotal.Select("传感器='" + senorName + "'");
                    if (foundConfig.Length > 0)
                    {
                        // The update matches on PT equal to the bare day, which means midnight,
                        // the same PT that inserts below write.
                        updateSql += "update 传感器日气量累计表 set PV='" + DBTool.ToString(row["PV"]) + "' where 传感器='" + senorName + @"' and PT='" + day + "';";
                    }
                    if (foundConfig.Length == 0)
                    {
                        insertSql += "insert into 传感器日气量累计表(传感器,PV,PT)values('" + senorName + "','" + DBTool.ToString(row["PV"]) + "','" + day + "');";
                    }
                }

                // Updates run before inserts, and an error is recorded without returning. If both
                // fail, the insert error replaces the update error.
                if (!string.IsNullOrWhiteSpace(updateSql))
                {
                    int k = DataBaseHelper.ExecuteNonQuery(updateSql, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        st.statusCode = "0001";
                        st.errMsg = errMsg;

                    }
                }
                if (!string.IsNullOrWhiteSpace(insertSql))
                {
                    int k = DataBaseHelper.ExecuteNonQuery(insertSql, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        st.statusCode = "0001";
                        st.errMsg = errMsg;

                    }
                }

                // The previous day is synced next. Its Status is returned only when this day
                // succeeded, so an earlier error is never hidden.
                day = DateTime.Parse(day).AddDays(-1).ToString("yyyy-MM-dd");
                Status stDay = SyncQLDayCache(day);
                if (st.statusCode == "0000") st = stDay;
                return st;
            }
            catch (Exception ex)
            {
                st.errMsg = ex.Message;
                // Exceptions such as an unparseable day are reported as "0002", unlike the "0001"
                // used for database errors.
                st.statusCode = "0002";
                return st;
            }
        }

    }
}
