/*
 * Serves real-time SCADA readings and alarm statistics to outside callers by querying the SCADA
 * database and shaping the rows into response objects. GetRealTimeScada is the core reader. It
 * runs SQL built by ScadaHelper and filters each sensor row by the user's linked sensors or the
 * global linked-sensor list, then by ignored tag names; surviving rows go to
 * ScadaHelper.GetSensorItem, which groups them by station ID. The ForTip, All, Company and
 * station-type wrappers check input, call it, and turn its errMsg out value into success and
 * message fields. The alarm methods build SQL text with escaped literals, count records,
 * optionally page, and map DataTable rows into lists, reporting failures through say.statusCode
 * and say.errMsg instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;

using CityWorkFlow.Works;
using CityServer.Lawer;
using CityServer.DataTypes;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// 产品化供外部调用的接口
    /// 针对附件：窨井监控Web发布（50）.mht或.rar中的相关要求设置
    /// </summary>
    public static partial class Product
    {
        /// <summary>
        /// 获取实时scada数据
        /// </summary>
        /// <param name="stationID">扩展的SrId</param>
        /// <param name="sensorIDs">SensorID，以逗号分开</param>
        /// <returns>实时数据</returns>
        public static Dictionary<string, List<Sensor>> GetRealTimeScada(string stationID, string sensorIDs, out string errMsg, out string stationName, string userId = "")
        {
            // Both out values start empty, so callers get "" when the query fails or returns
            // nothing; stationName is later set from every accepted row.
            errMsg = "";
            stationName = "";

            // Only ScadaHelper.GetSensorItem fills this dictionary. It stays empty, never null, on
            // error, so callers can always enumerate it.
            Dictionary<string, List<Sensor>> retDict = new Dictionary<string, List<Sensor>>();

            // ScadaHelper supplies the whole SQL text for the given station and sensor lists;
            // callers pass an empty stationID or empty sensorIDs when selecting by the other.
            string sql = ScadaHelper.GetRealTimeScadaForTip(stationID, sensorIDs);

            // scadaIgnoreTags is a shared comma-separated list, e.g. "A,B" gives ["A","B"]; when
            // it is null or empty, igTags is null and IgnoreTags receives it as is.
            string[] igTags = string.IsNullOrEmpty(scadaIgnoreTags) ? null : scadaIgnoreTags.Split(',');

            try
            {
                // A new connection is opened per call, and the using blocks dispose the reader,
                // command and connection even when reading throws.
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The ID column holds the sensor ID, which is compared as text
                                // against the linked-sensor lists below.
                                string sId = reader["ID"].ToString();//SensorID
                                // There are two filtering modes. With a non-blank userId the
                                // per-user cache decides; with a blank or whitespace userId, the
                                // global linkSensorIds list applies, but only when
                                // existsGroupTable is set.
                                if (!string.IsNullOrWhiteSpace(userId))
                                {
                                    // userId is trimmed in place, so the cache key and all later
                                    // rows use the trimmed form; " 42" and "42" share one entry.
                                    userId = userId.Trim();
                                    //存放与缓存到Web起内存
                                    lock (typeof(ScadaHelper))
                                    {
                                        // The shared dictionary is created lazily on the first
                                        // user request, inside the lock, so that concurrent
                                        // requests see one instance. InitLinkSensorDict returns an
                                        // empty dictionary when there is no group table.
                                        if (ScadaHelper.userIdSensorIdDict == null)
                                        {
                                            ScadaHelper.userIdSensorIdDict = InitLinkSensorDict(userId);
                                        }
                                        // An empty dictionary turns user filtering off and every
                                        // row passes. Nothing here refills it, so once it is
                                        // created empty this path never filters. A non-empty one
                                        // always holds the first user's entry.
                                        if (ScadaHelper.userIdSensorIdDict.Count > 0)
                                        {
                                            // A user seen for the first time gets their linked
                                            // sensors loaded and cached. No code here removes or
                                            // refreshes an entry, so later changes to group
                                            // membership are not picked up by this path.
                                            if (!ScadaHelper.userIdSensorIdDict.ContainsKey(userId))
                                            {
                                                ScadaHelper.userIdSensorIdDict.Add(userId, GetUserLinkedSensors(userId));
                                            }
                                            // Rows whose sensor is not linked to the user are
                                            // skipped. A user whose cached list is empty therefore
                                            // receives no rows at all.
                                            if (!ScadaHelper.userIdSensorIdDict[userId].Contains(sId))
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                                else if (ScadaHelper.existsGroupTable && !ScadaHelper.linkSensorIds.Contains(sId))
                                {
                                    // Without a user, and only when the group table exists,
                                    // sensors missing from the global linkSensorIds list are
                                    // dropped.
                                    continue;
                                }

                                // This is overwritten by every accepted row, so for a
                                // multi-station query it ends with the station name of the last
                                // accepted row.
                                stationName = reader["stationName"].ToString();
                                string tagname = reader["Name"].ToString();

                                // Tag filtering runs after the link filters, so a row with an
                                // ignored tag name is dropped even when the user may see that
                                // sensor.
                                if (IgnoreTags(tagname, igTags))
                                    continue;

                                // GetSensorItem reads the reader's current row and adds it to
                                // retDict, so it must run before the next Read advances the
                                // reader.
                                ScadaHelper.GetSensorItem(reader, retDict);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure (connection, SQL, a missing column) stops reading, and only its
                // message is reported. Rows added before the failure stay in retDict and are
                // returned along with errMsg.
                errMsg = ex.Message;
            }

            return retDict;
        }

        /// <summary>
        /// Seeds the per-user cache with the first requesting user's sensors when the group table
        /// exists. Otherwise it returns an empty dictionary, which GetRealTimeScada treats as no
        /// user filtering.
        /// </summary>
        private static Dictionary<string, List<string>> InitLinkSensorDict(string userId)
        {
            Dictionary<string, List<string>> retDict = new Dictionary<string, List<string>>();

            if (ScadaHelper.existsGroupTable)
            {
                List<string> lstSensors = GetUserLinkedSensors(userId);
                retDict.Add(userId, lstSensors);
            }

            return retDict;
        }

        /// <summary>
        /// Returns the sensor IDs bound to any organization the user belongs to, if the user's
        /// status matches the literal in the query. It never throws: a non-numeric userId, an empty
        /// result or any database error all give an empty list.
        /// </summary>
        private static List<string> GetUserLinkedSensors(string userId)
        {
            List<string> lstSensors = new List<string>();
            try
            {
                long parsedUserId;
                // Only numeric IDs go further, so the value concatenated into the SQL below is a
                // parsed number; e.g. "42" becomes 42, while "42a" returns the empty list.
                if (!long.TryParse(userId, out parsedUserId))
                {
                    return lstSensors;
                }

                // ScadaHelper.FLOW_SENSOR_ROLE supplies the table in the from clause. A t4 row is
                // returned when some group joined to the user through FLOW_USER_ROLE has the same
                // 机构ID.
                string sqlGroupSensor = "select sensorID from " + ScadaHelper.FLOW_SENSOR_ROLE + @" t4
                                    where exists(
	                                    select 0 from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 
	                                    where t1.用户ID = t2.用户ID 
                                        and t1.用户ID = " + parsedUserId + @"
                                        and t1.状态 = '正常'
	                                    and t2.机构ID = t3.机构ID 
	                                    and t4.机构ID = t3.机构ID
                                    )";

                // This uses the one-argument ExecuteDataTable overload, while the other queries in
                // this file pass ConnectionStringManager.SCADAConnectionString explicitly.
                DataTable dtSensorID = DataBaseHelper.ExecuteDataTable(sqlGroupSensor);
                if (dtSensorID != null && dtSensorID.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtSensorID.Rows)
                    {
                        // Each sensorID cell is turned into a string so it can be matched against
                        // the reader's ID text in GetRealTimeScada.
                        lstSensors.Add(DBTool.ToString(dr["sensorID"]));
                    }
                }
            }
            catch (Exception)
            {
            }
            return lstSensors;
        }

        /// <summary>
        /// 将值转义为SQL字符串常量中的内容
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            // Doubling every single quote lets the value sit inside a '...' literal; e.g. O'Brien
            // becomes O''Brien. A null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断是否为仅由字母、数字和下划线组成的列名
        /// </summary>
        private static bool IsColumnName(string name)
        {
            // Only letters, digits and underscore pass, so the value can be spliced into SQL as a
            // bare column name; e.g. "areaName" passes, while "a,b" and "" fail.
            // char.IsLetterOrDigit also accepts non-ASCII letters such as Chinese characters.
            return !string.IsNullOrEmpty(name) && name.All(ch => char.IsLetterOrDigit(ch) || ch == '_');
        }

        /// <summary>
        /// 以提示方式获取实时scada数据
        /// </summary>
        /// <param name="stationID">扩展的SrId</param>
        /// <returns>实时数据</returns>
        public static RealTimeScadaData GetRealTimeScadaForTip(string stationID, string userId = "")
        {
            RealTimeScadaData result = new RealTimeScadaData();
            string errMsg = "";

            // A null or empty station ID returns a failure at once, without opening a connection.
            if (string.IsNullOrEmpty(stationID))
            {
                result.message = "站点ID不能为空";
                result.success = false;
                return result;
            }

            string stationName = "";
            // Empty sensorIDs requests every sensor of the station or stations; stationID may be a
            // comma-joined list, as the station-type methods pass. userId is forwarded so the
            // per-user filter applies.
            result.sensorList = GetRealTimeScada(stationID, "", out errMsg, out stationName, userId);
            result.stationName = stationName;
            // Success depends only on errMsg. An empty sensorList with no error still counts as
            // success, and a partly filled list may come back with a failure.
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.message = errMsg;
                result.success = false;
                return result;
            }
            result.message = "";
            result.success = true;
            return result;
        }

        /// <summary>
        /// 以提示方式获取实时SCADA数据（POST）
        /// </summary>
        /// <returns>实时数据</returns>
        public static RealTimeScadaData GetRealTimeScadaForTipPost(System.IO.Stream requestStream)
        {
            // The body is read with Encoding.Default and parsed as form-encoded text, e.g.
            // stationID=12&userId=42. A missing key yields null, which GetRealTimeScadaForTip
            // treats as an empty station (failure) or as no user.
            using (System.IO.StreamReader streamReader = new System.IO.StreamReader(requestStream, System.Text.Encoding.Default))
            {
                var paraDict = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                // Disposing the StreamReader also closes the request stream it wraps.
                return GetRealTimeScadaForTip(paraDict["stationID"], paraDict["userId"]);
            }
        }

        /// <summary>
        /// 获取scada所有的数据
        /// </summary>
        /// <param name="stationID">站点ID</param>
        /// <returns>scada所有的数据</returns>
        public static RealTimeScadaData GetRealTimeScadaAll(string stationID)
        {
            // This behaves the same as GetRealTimeScadaForTip without a user, so only the global
            // linked-sensor filter can apply.
            return GetRealTimeScadaForTip(stationID);
        }

        /// <summary>
        /// 获取实时多个站scada数据
        /// </summary>
        /// <param name="stationIDS">站ID,以","分割</param>
        /// <returns>实时scada数据</returns>
        public static RealTimeStationScadaData GetAllRealTimeScadaByStations(string stationIDS)
        {
            RealTimeStationScadaData result = new RealTimeStationScadaData();

            string errMsg = "";  
           
            // stationIDS is a comma-separated list passed whole as the station argument. userId is
            // "" so there is no per-user filtering, and the returned station name is discarded.
            if (string.IsNullOrEmpty(stationIDS))
            {
                result.message = "站点ID不能为空";
                result.success = false;
                return result;
            }

            string stationName = "";

            result.stationList = GetRealTimeScada(stationIDS, "", out errMsg, out stationName, "");            
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.message = errMsg;
                result.success = false;
                return result;
            }
            result.message = "";
            result.success = true;
            return result;
        }



        /// <summary>
        /// 获取所有公司下的所有实时Scada数据
        /// </summary>
        /// <returns>所有实时Scada数据</returns>
        public static List<Station> GetStaionListForCompany(string stationIDs)
        {
            List<Station> result = new List<Station>();
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        // Each comma-separated ID becomes its own parameter, @id0, @id1 and so on,
                        // and the IN list holds only these names. For example, "'12', 15" gives
                        // @id0 = "12" (spaces trimmed first, then quotes) and @id1 = "15".
                        List<string> idParams = new List<string>();
                        string[] ids = stationIDs.Split(',');
                        for (int i = 0; i < ids.Length; i++)
                        {
                            string paraName = "@id" + i;
                            command.Parameters.AddWithValue(paraName, ids[i].Trim().Trim('\''));
                            idParams.Add(paraName);
                        }
                        // The 是否停用 = 0 condition keeps only rows with that flag at zero; results
                        // come back ordered by ID.
                        string sql = "select * from Station where ID in(" + string.Join(",", idParams) + ") and 是否停用 = 0";
                        command.CommandText = sql + " order by ID ";

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Station item = new Station();

                                item.stationID = reader["ID"].ToString();
                                item.stationTypeID = reader["StationTypeID"].ToString();
                                item.stationName = reader["Name"].ToString();
                                item.areaName = reader["areaName"].ToString();
                                // Every returned station gets the fixed type name 公司, whatever its
                                // StationTypeID column holds.
                                item.stationTypeName = "公司";
                                item.address = reader["Address"].ToString();
                                item.x = QuickConvert.ToDouble(reader["X"], 0);
                                item.y = QuickConvert.ToDouble(reader["Y"], 0);
                                item.minScale = QuickConvert.ToDouble(reader["MinScale"], 0);
                                item.maxScale = QuickConvert.ToDouble(reader["MaxScale"], 0);
                                item.gongyitu = reader["Gongyitu"].ToString();
                                item.width = QuickConvert.ToInt32(reader["Width"], 0);
                                item.height = QuickConvert.ToInt32(reader["Height"], 0);
                                result.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This rethrows with only the message, so callers get a plain Exception without
                // the original type or stack trace.
                throw new Exception(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// 获取某个公司下的所有实时Scada数据
        /// </summary>
        /// <returns>获取某个公司下的所有实时Scada数据</returns>
        public static RealTimeScadaData GetRealTimeScadaAllForCompany(string stationID, string sensorIDs)
        {
            RealTimeScadaData result = new RealTimeScadaData();
            
            string errMsg = "";

            // Unlike the tip version, sensorIDs here narrows the result to the listed sensors, and
            // no userId is passed, so the default "" disables per-user filtering.
            if (string.IsNullOrEmpty(stationID))
            {
                result.message = "站点ID不能为空";
                result.success = false;
                return result;
            }

            string stationName = "";

            result.sensorList = GetRealTimeScada(stationID, sensorIDs, out errMsg, out stationName);
            result.stationName = stationName;
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.message = errMsg;
                result.success = false;
                return result;
            }
            result.message = "";
            result.success = true;
            return result;
        }

        /// <summary>
        /// 获取某个公司下的所有实时Scada数据
        /// </summary>
        /// <returns>获取某个公司下的所有实时Scada数据</returns>
        public static RealTimeScadaData GetRealTimeScadaForTipForCompany(string strIDs)
        {
            RealTimeScadaData rt = new RealTimeScadaData();
            rt.message = "";
            string errMsg = "";
            // A null or empty input fails before parsing; rt.message was already set to "" so the
            // success path leaves it empty.
            if (string.IsNullOrEmpty(strIDs))
            {
                rt.message = "所查站点ID不能为空";
                rt.success = false;
                return rt;
            }
            string sensorIDs = "";
            // The input is split on '#'. Each piece contributes the text after its first ':' and
            // before any second ':'. A piece without ':' throws IndexOutOfRangeException, which
            // the catch below reports.
            string[] stations = strIDs.Split('#');
            try
            {
                foreach (string ss in stations)
                {
                    //切记：传送过来的必须是  id:161518851203703#sensorIds:'3404750,3404751,3404752'这样的格式
                    sensorIDs = sensorIDs + ss.Split(':')[1] + ",";
                }
                // The loop appends a comma after each piece, and TrimEnd removes the last one,
                // e.g. "a,b," becomes "a,b".
                sensorIDs = sensorIDs.TrimEnd(',');
                string stationName = "";
                // The station argument is empty, so selection rests only on the collected sensor
                // IDs.
                rt.sensorList = GetRealTimeScada("", sensorIDs, out errMsg, out stationName);
                rt.stationName = stationName;
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rt.message = errMsg;
                    rt.success = false;
                    return rt;
                }
                rt.success = true;
            }
            catch (Exception ex)
            {
                rt.message = ex.Message;
                rt.success = false;
            }
            return rt;
        }

        /// <summary>
        /// Resolves a station type name, loads the stations of the first matching type, fetches all
        /// their sensors in one GetRealTimeScadaForTip call, then pairs each returned group with
        /// its Station object. Stations with no sensor rows do not appear in stationList.
        /// </summary>
        public static StationScadaData GetRealtimeScadaDataByStationTypeName(string stationTypeName)
        {
            StationScadaData response = new StationScadaData();
            if (string.IsNullOrEmpty(stationTypeName))
            {
                response.message = "站点类型不能为空";
                response.success = false;
                return response;
            }
            List<StationType> stationTypeList = GetStationType(stationTypeName);
            if ((stationTypeList == null) || (stationTypeList.Count == 0))
            {
                response.message = string.Format("未找到名称为'{0}'的站点类型", stationTypeName);
                response.success = false;
                return response;
            }
            // Only stationTypeList[0] is used even when several types match the name;
            // GetRealtimeScadaDataByStationTypeNames below uses all of them.
            List<Station> stationList = GetStationList(stationTypeList[0].stationTypeID);
            if ((stationList == null) || (stationList.Count == 0))
            {
                response.message = string.Format("未找到类型为'{0}'的站点", stationTypeName);
                response.success = false;
                return response;
            }
            // For example, stations 3 and 7 give "3,7", which is passed as a single stationID
            // string.
            string stationIDs = string.Join(",", stationList.Select(a => a.stationID));
            RealTimeScadaData result = GetRealTimeScadaForTip(stationIDs);
            if (!result.success)
            {
                response.message = result.message;
                response.success = false;
                return response;
            }
            // Each result key is compared as a string with every station ID; break stops at the
            // first match, so the cost is at most keys times stations.
            foreach (KeyValuePair<string, List<Sensor>> item in result.sensorList)
            {
                foreach (var station in stationList)
                {
                    if (item.Key.Equals(station.stationID.ToString()))
                    {
                        response.stationList.Add(station, item.Value);
                        break;
                    }
                }
            }
            response.success = true;
            return response;
        }

        /// <summary>
        /// Same flow as GetRealtimeScadaDataByStationTypeName, except that stations of every
        /// matching type are loaded.
        /// </summary>
        public static StationScadaData GetRealtimeScadaDataByStationTypeNames(string stationTypeName)
        {
            StationScadaData response = new StationScadaData();
            if (string.IsNullOrEmpty(stationTypeName))
            {
                response.message = "站点类型不能为空";
                response.success = false;
                return response;
            }
            List<StationType> stationTypeList = GetStationType(stationTypeName);
            if ((stationTypeList == null) || (stationTypeList.Count == 0))
            {
                response.message = string.Format("未找到名称为'{0}'的站点类型", stationTypeName);
                response.success = false;
                return response;
            }
            // All matching type IDs are joined, e.g. "1,2,5", and given to GetStationList in one
            // call.
            List<Station> stationList = GetStationList(string.Join(",", stationTypeList.Select(stationType => stationType.stationTypeID).ToList()));
            if ((stationList == null) || (stationList.Count == 0))
            {
                response.message = string.Format("未找到类型为'{0}'的站点", stationTypeName);
                response.success = false;
                return response;
            }
            string stationIDs = string.Join(",", stationList.Select(a => a.stationID));
            RealTimeScadaData result = GetRealTimeScadaForTip(stationIDs);
            if (!result.success)
            {
                response.message = result.message;
                response.success = false;
                return response;
            }
            foreach (KeyValuePair<string, List<Sensor>> item in result.sensorList)
            {
                foreach (var station in stationList)
                {
                    if (item.Key.Equals(station.stationID.ToString()))
                    {
                        response.stationList.Add(station, item.Value);
                        break;
                    }
                }
            }
            response.success = true;
            return response;

        }

        /// <summary>
        /// 获取报警历史
        /// </summary>
        public static Results<AlarmData> GetAlarmHistoryList(string area, string stationTypeName, string stationName, string startTime, string endTime, string sensorID, int pageSize, int pageIndex, string alarmType)
        {
            // "0000" is written to the response only on the success path at the end; every failure
            // path sets its own code and returns early.
            string statusCode = "0000";
            string errMsg = "";
            Results<AlarmData> resp = new Results<AlarmData>();
            List<AlarmData> retList = new List<AlarmData>();

            try
            {
                int nAlarmType = -1;

                // TryParse leaves 0 in nAlarmType on failure, so it is reset to -1 for a missing
                // or non-numeric alarmType before being passed to GetAlarmHistorySql.
                if (!int.TryParse(alarmType, out nAlarmType))
                {
                    nAlarmType = -1;
                }

                // Ensures SensorAlertHistory has an identity ID column with a clustered primary
                // key before querying. Once the column exists, the ALTER is skipped on later
                // calls. Any errMsg from this step is overwritten by the calls that follow.
                if (!DataBaseHelper.ExistColumn("SensorAlertHistory", "ID", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteScalar("alter table [SensorAlertHistory] add ID [int] IDENTITY(1, 1) NOT NULL;ALTER TABLE [SensorAlertHistory] ADD CONSTRAINT PK_SensorAlertHistory PRIMARY KEY CLUSTERED (ID);", ConnectionStringManager.SCADAConnectionString, out errMsg);
                }

                string sql = ScadaHelper.GetAlarmHistorySql(area, stationTypeName, stationName, startTime, endTime, sensorID, nAlarmType);
                DataTable dt;

                // With neither start nor end time, only alarms with no endTime are listed, and
                // they are counted before the ORDER BY is added.
                if (string.IsNullOrEmpty(startTime) && string.IsNullOrEmpty(endTime))
                {
                    sql += " and endTime is null";
                    resp.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                    sql += " order by StartTime desc";
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        // For example, pageSize 20 and pageIndex 3 give rowIdFrom 41 and rowIdTo
                        // 61, which are handed to GetPagedQuerySql2 with lastTime as the ordering
                        // key.
                        int rowIdFrom = pageSize * (pageIndex - 1) + 1;
                        int rowIdTo = pageSize * pageIndex + 1;
                        sql = DataBaseHelper.GetPagedQuerySql2(sql, "lastTime", rowIdFrom, rowIdTo, true);
                    }                    
                }
                else if (pageSize > 0 && pageIndex > 0)
                {
                    // With a time range and paging, the count covers the filtered query, and pages
                    // are ordered by station type, station, sensor and lastTime.
                    resp.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    int rowIdFrom = pageSize * (pageIndex - 1) + 1;
                    int rowIdTo = pageSize * pageIndex + 1;
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "stationTypeName,stationName,sensorName,lastTime", rowIdFrom, rowIdTo, true);
                }
                else
                {
                    resp.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    // Without paging, the full list is sorted by the d, c and b IDs and then
                    // newest StartTime first; these aliases must exist in GetAlarmHistorySql's
                    // query.
                    sql += " order by d.ID,c.ID,b.ID,StartTime desc";
                }

                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                // At this point errMsg reflects only ExecuteDataTable; values from the count or
                // ALTER steps were overwritten.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    resp.say.errMsg = errMsg;
                    resp.say.statusCode = "-200";
                    return resp;
                }
                // true is passed for history rows; GetCurrentAlarmList passes false.
                retList = ScadaHelper.GetAlarm(dt, true);
            }
            catch (Exception ex)
            {
                resp.say.errMsg = ex.Message;
                resp.say.statusCode = "-201";
                return resp;
            }
            resp.say.statusCode = statusCode;
            resp.say.errMsg = errMsg;
            resp.getMe = retList;

            return resp;
        }

        /// <summary>
        /// analysisBy chooses the grouping: "StationName" by station, "area" by areaName,
        /// "alarmType" by a.flag, and anything else, including null, by station type d.
        /// </summary>
        public static Results<AlarmCount> GetAlarmHistoryAnalysis(string area, string startTime, string endTime, string analysisBy)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<AlarmCount> resp = new Results<AlarmCount>();

            try
            {
                string sql1 = "";
                string sqlGroup = "";
                string strWhere = "";

                if (analysisBy == "StationName")
                {
                    sql1 = "select c.Name,count(*)count ";
                    sqlGroup = " group by c.ID,c.Name";
                }
                else if (analysisBy == "area")
                {
                    sql1 = "select c.areaName Name,count(*)count ";
                    sqlGroup = " group by c.areaName";
                }
                else if (analysisBy == "alarmType")
                {
                    // The alarmType query names its columns alarmCount and sensorCount (a fixed 0)
                    // itself, so the shared row mapping below works without the sensor-count join.
                    sql1 = "select a.flag name,count(0)alarmCount,0 sensorCount ";
                    sqlGroup = " group by a.flag";
                }
                else
                {
                    sql1 = "select d.Name,count(*)count ";
                    sqlGroup = " group by d.ID,d.Name";
                }

                // Time and area values are embedded as quoted literals after EscapeSqlString
                // doubles their quotes.
                if (!string.IsNullOrEmpty(startTime)) strWhere += " and a.StartTime >= '" + EscapeSqlString(startTime) + "'";
                if (!string.IsNullOrEmpty(endTime)) strWhere += " and a.StartTime <= '" + EscapeSqlString(endTime) + "'";
                if (!string.IsNullOrEmpty(area)) strWhere += " and c.areaName = '" + EscapeSqlString(area) + "'";

                //获取未恢复报警
                if (string.IsNullOrEmpty(startTime) && string.IsNullOrEmpty(endTime))
                {
                    // With no time range, only unrecovered alarms, those whose endTime is null,
                    // are counted.
                    strWhere += " and a.endTime is null";
                }

                string sql = "";
                if (analysisBy == "alarmType")
                {
                    // When linkSensorIds is non-empty, the query is limited to those sensor IDs,
                    // each quoted as a string in an IN list.
                    sql = sql1 + @"
	                        from SensorAlertHistory a,Sensor b,Station c,StationType d
	                        where a.sensorid = b.id 
	                        and b.stationID = c.id
	                        and c.stationTypeID = d.ID
                            " + strWhere + @"
                            " + ((ScadaHelper.linkSensorIds.Count > 0) ? (" and b.ID in('" + string.Join("','", ScadaHelper.linkSensorIds) + @"')") : "") + @"
	                        " + sqlGroup;
                }
                else
                {
                    // Subquery t counts sensors per group, using area and linked sensors but no
                    // time filter; t1 counts matching alarms per group. The left join on Name
                    // keeps groups with no alarms, and isnull turns their count into 0; e.g. a
                    // station with 5 sensors and no alarms gives sensorCount 5 and alarmCount 0.
                    sql = @"
                        select t.Name,isnull(t.count,0) sensorCount,isnull(t1.count,0) alarmCount from(
	                        " + (analysisBy == "alarmType" ? " " : sql1) + @"
	                        from Sensor b,Station c,StationType d
	                        where b.stationID = c.id
	                        and c.stationTypeID = d.ID
                            " + ((!string.IsNullOrEmpty(area)) ? ("and c.areaName = '" + EscapeSqlString(area) + "'") : "") + @"
                            " + ((ScadaHelper.linkSensorIds.Count > 0) ? (" and b.ID in('" + string.Join("','", ScadaHelper.linkSensorIds) + @"')") : "") + @"
	                        " + sqlGroup + @"
                        )t left join(
	                        " + sql1 + @"
	                        from SensorAlertHistory a,Sensor b,Station c,StationType d
	                        where a.sensorid = b.id 
	                        and b.stationID = c.id
	                        and c.stationTypeID = d.ID
                            " + strWhere + @"
                            " + ((ScadaHelper.linkSensorIds.Count > 0) ? (" and b.ID in('" + string.Join("','", ScadaHelper.linkSensorIds) + @"')") : "") + @"
	                        " + sqlGroup + @"
                        )t1 on t.Name = t1.Name ";
                }

                // totalRcdNum is the number of grouped rows that the query returns.
                resp.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                if (!string.IsNullOrEmpty(errMsg))
                {
                    resp.say.errMsg = errMsg;
                    resp.say.statusCode = "-200";
                    return resp;
                }
                // The switch has only a default case, so every analysisBy maps the same way: Name
                // into both name and stationName, alarmCount into count. For alarmType the column
                // is aliased name, and dr["Name"] still finds it because DataTable column lookup
                // falls back to a case-insensitive match.
                foreach (DataRow dr in dt.Rows)
                {
                    switch (analysisBy)
                    {
                        default:
                            resp.getMe.Add(new AlarmCount()
                            {
                                name = dr["Name"].ToString(),
                                stationName = dr["Name"].ToString(),
                                count = Convert.ToInt32(dr["alarmCount"]),
                                sensorCount = Convert.ToInt32(dr["sensorCount"]),
                            });
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                resp.say.errMsg = ex.Message;
                resp.say.statusCode = "-201";
                return resp;
            }
            resp.say.statusCode = statusCode;
            resp.say.errMsg = errMsg;

            return resp;
        }

        public static Results<AlarmDailyCount> GetAlarmHistoryAnalysisByDate(string area, string startTime, string endTime, string analysisBy)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<AlarmDailyCount> resp = new Results<AlarmDailyCount>();

            try
            {
                string sql1 = "";
                string sqlGroup = "";
                string sql;

                // convert style 120 formats StartTime as yyyy-mm-dd hh:mi:ss, so varchar(4), (7)
                // and (10) keep yyyy, yyyy-mm and yyyy-mm-dd; any other analysisBy groups by day.
                if (analysisBy == "year")
                {
                    sql1 = "select convert(varchar(4),a.StartTime,120) name,count(0)count ";
                    // sqlGroup contains both GROUP BY and ORDER BY, so it is appended only at the
                    // end, after all where conditions.
                    sqlGroup = " group by convert(varchar(4),a.StartTime,120) order by convert(varchar(4),a.StartTime,120)";
                }
                else if (analysisBy == "month")
                {
                    sql1 = "select convert(varchar(7),a.StartTime,120) name,count(0)count ";
                    sqlGroup = " group by convert(varchar(7),a.StartTime,120) order by convert(varchar(7),a.StartTime,120)";
                }
                else
                {
                    sql1 = "select convert(varchar(10),a.StartTime,120) name,count(0)count ";
                    sqlGroup = " group by convert(varchar(10),a.StartTime,120) order by convert(varchar(10),a.StartTime,120)";
                }

                // As in the other analysis query, the linked-sensor and area filters are inserted
                // only when they apply.
                sql = sql1 + @" from SensorAlertHistory a,Sensor b,Station c,StationType d
                        where a.sensorid = b.id 
                        and b.stationID = c.id
                        and c.stationTypeID = d.ID
                        " + ((ScadaHelper.linkSensorIds.Count > 0) ? (" and b.ID in('" + string.Join("','", ScadaHelper.linkSensorIds) + @"')") : "") + @"
                        " + ((string.IsNullOrEmpty(area)) ? "" : (" and c.areaName='" + EscapeSqlString(area) + "'")) + @" ";

                if (!string.IsNullOrEmpty(startTime)) sql += " and a.StartTime >= '" + EscapeSqlString(startTime) + "'";
                if (!string.IsNullOrEmpty(endTime)) sql += " and a.StartTime <= '" + EscapeSqlString(endTime) + "'";

                //获取未恢复报警
                if (string.IsNullOrEmpty(startTime) && string.IsNullOrEmpty(endTime))
                {
                    // With no time range, only open alarms are counted. totalRcdNum is set only in
                    // this case, and it counts ungrouped alarm rows, not date groups.
                    sql += " and a.endTime is null";
                    resp.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                }

                // Each row is one period label with its alarm count, sorted by label, which also
                // sorts in time order for these formats.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql + sqlGroup, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    resp.say.errMsg = errMsg;
                    resp.say.statusCode = "-200";
                    return resp;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    resp.getMe.Add(new AlarmDailyCount()
                    {
                        name = dr["name"].ToString(),
                        count = Convert.ToDouble(dr["count"]),
                    });
                }
            }
            catch (Exception ex)
            {
                resp.say.errMsg = ex.Message;
                resp.say.statusCode = "-201";
                return resp;
            }
            resp.say.statusCode = statusCode;
            resp.say.errMsg = errMsg;

            return resp;
        }

        /// <summary>
        /// 获取当前报警
        /// </summary>
        public static Results<AlarmData> GetCurrentAlarmList(string area, string stationTypeName, string sensorTypeName, string stationName, string sensorID, string startTime, string endTime, int pageSize, int pageIndex)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<AlarmData> resp = new Results<AlarmData>();
            List<AlarmData> retList = new List<AlarmData>();

            try
            {
                // ScadaHelper builds the filtered SQL. The status codes show which step failed:
                // -200 the first count, -201 the count in the paged branch, -202 the count in the
                // unpaged branch or any exception, -203 the final query.
                string sql = ScadaHelper.GetCurrentAlarmSql(area, stationTypeName, sensorTypeName, stationName, startTime, endTime, sensorID);
                // The total is counted before the SQL is changed for paging or ordering; the timed
                // branches below count the same SQL again.
                resp.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    resp.say.errMsg = errMsg;
                    resp.say.statusCode = "-200";
                    return resp;
                }
                DataTable dt;
                if (string.IsNullOrEmpty(startTime) && string.IsNullOrEmpty(endTime))
                {
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        // For example, pageSize 10 and pageIndex 2 give rowIdFrom 11 and rowIdTo
                        // 21, ordered by station type, station, sensor and lastTime.
                        int rowIdFrom = pageSize * (pageIndex - 1) + 1;
                        int rowIdTo = pageSize * pageIndex + 1;
                        sql = DataBaseHelper.GetPagedQuerySql2(sql, "stationTypeName,stationName,sensorName,lastTime", rowIdFrom, rowIdTo, true);
                    }
                    else sql += " order by stationTypeName,stationName,sensorName,lastTime asc";
                }
                else if (pageSize > 0 && pageIndex > 0)
                {
                    resp.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        resp.say.errMsg = errMsg;
                        resp.say.statusCode = "-201";
                        return resp;
                    }
                    int rowIdFrom = pageSize * (pageIndex - 1) + 1;
                    int rowIdTo = pageSize * pageIndex + 1;
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "stationTypeName,stationName,sensorName,lastTime", rowIdFrom, rowIdTo, true);
                }
                else
                {
                    resp.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        resp.say.errMsg = errMsg;
                        resp.say.statusCode = "-202";
                        return resp;
                    }
                    sql += " order by stationTypeName,stationName,sensorName,lastTime asc";
                }

                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);

                if (!string.IsNullOrEmpty(errMsg))
                {
                    resp.say.errMsg = errMsg;
                    resp.say.statusCode = "-203";
                    return resp;
                }

                // false is passed here for current alarms; the history list passes true.
                retList = ScadaHelper.GetAlarm(dt, false);
            }
            catch (Exception ex)
            {
                resp.say.errMsg = ex.Message;
                resp.say.statusCode = "-202";
                return resp;
            }
            resp.say.statusCode = statusCode;
            resp.say.errMsg = errMsg;
            resp.getMe = retList;

            return resp;
        }

        /// <summary>
        /// 获取报警统计
        /// </summary>
        public static Results<AlarmCount> GetCurrentAlarmCount(string area, string stationTypeName, string sensorTypeName, string stationName, string sensorID, string startTime, string endTime, string groupField)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<AlarmCount> resp = new Results<AlarmCount>();

            try
            {
                // An empty, null or "stationTypeName" groupField keeps stationTypeName, "area"
                // maps to areaName, and any other value is used directly as the column name, then
                // checked.
                string _groupField = "stationTypeName";
                if (groupField != "stationTypeName" && !string.IsNullOrEmpty(groupField))
                {
                    _groupField = (groupField == "area") ? "areaName" : groupField;
                }
                // _groupField is spliced into the SQL as a column, so any value with characters
                // other than letters, digits and underscore returns -200 without running a query;
                // e.g. "sensorTypeName" passes.
                if (!IsColumnName(_groupField))
                {
                    resp.say.errMsg = string.Format("无效的统计字段'{0}'", groupField);
                    resp.say.statusCode = "-200";
                    return resp;
                }
                string sql = ScadaHelper.GetCurrentAlarmCountSql(area, stationTypeName, sensorTypeName, stationName, startTime, endTime, sensorID, _groupField);

                // totalRcdNum is the number of grouped rows, not the total number of alarms.
                resp.totalRcdNum = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    resp.say.errMsg = errMsg;
                    resp.say.statusCode = "-200";
                    return resp;
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    resp.say.errMsg = errMsg;
                    resp.say.statusCode = "-201";
                    return resp;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // "area" reads the areaName column; every other value, including empty, reads
                    // the column named by _groupField, e.g. stationTypeName.
                    switch (groupField)
                    {
                        case "area":
                            resp.getMe.Add(new AlarmCount()
                            {
                                name = dr["areaName"].ToString(),
                                stationName = dr["areaName"].ToString(),
                                count = Convert.ToInt32(dr["count"])
                            });
                            break;
                        default:// 按监控对象
                            resp.getMe.Add(new AlarmCount()
                            {
                                name = dr[_groupField].ToString(),
                                stationName = dr[_groupField].ToString(),
                                count = Convert.ToInt32(dr["count"])
                            });
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                resp.say.errMsg = ex.Message;
                resp.say.statusCode = "-202";
                return resp;
            }
            resp.say.statusCode = statusCode;
            resp.say.errMsg = errMsg;

            return resp;
        }
    }
}
