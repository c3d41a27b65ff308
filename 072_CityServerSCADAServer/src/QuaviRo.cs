/*
 * Exposes two static entry points that write alarm data into the SCADA database through
 * DataBaseHelper, using SQL built by string interpolation. EditAlarm stores a reason and a solved
 * flag on one SensorAlertHistory row, and adds the reason column first when it is absent.
 * ReportAlarm validates a pushed alarm, maps its text to a numeric level and upserts that level as
 * the station's alert reading in SensorRealTime. When risk is "1" it also appends a RecordRisk
 * row. Both report failure when a helper returns a non-empty message, and every string value
 * passes through SqlEscape before entering a quoted literal.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CityServer.SCADAServer
{
    public static class QuaviRo
    {
        #region 给克拉玛依市开发的接口

        /// <summary>
        /// 修改报警信息
        /// </summary>
        /// <param name="alarmId">报警信息ID</param>
        /// <param name="alarmReason">报警原因</param>
        /// <param name="isSolve">是否处理（fasle表示未处理，true表示已处理）</param>
        /// <returns></returns>
        public static object EditAlarm(string alarmId, string alarmReason, int isSolve)
        {
            string message = "";
            ProductResults result = new ProductResults();

            // Adds the reason column the first time it is missing so the update below can
            // reference it; this check runs on every call.
            if (!DataBaseHelper.ExistColumn("SensorAlertHistory", "AlarmReason", ConnectionStringManager.SCADAConnectionString, out message))
            {
                string sqlAddCol = "alter table SensorAlertHistory add alarmReason varchar(500)";
                DataBaseHelper.ExecuteNonQuery(sqlAddCol, ConnectionStringManager.SCADAConnectionString, out message);
            }

            // isSolve is an int, so it is written unquoted and needs no escaping; the row is
            // chosen by ID compared as a quoted string.
            string sql = $@"update SensorAlertHistory set 
                        alarmReason = '{SqlEscape(alarmReason)}',
                        Status = {isSolve}
                     where ID = '{SqlEscape(alarmId)}'";
            // Because message is an out argument, this call overwrites any text left by the column
            // check, so only the update's outcome decides success.
            DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out message);

            if (!string.IsNullOrWhiteSpace(message))
            {
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = message;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 克拉玛依消息提示功能
        /// </summary>
        /// <param name="service"></param>
        /// <param name="deviceid"></param>
        /// <param name="imei"></param>
        /// <param name="userid"></param>
        /// <param name="username"></param>
        /// <param name="location"></param>
        /// <param name="areacontact"></param>
        /// <param name="phone"></param>
        /// <param name="alarminfo"></param>
        /// <param name="reportdate"></param>
        /// <param name="lng"></param>
        /// <param name="lat"></param>
        /// <param name="risk"></param>
        /// <returns></returns>
        public static object ReportAlarm(string service, string deviceid, string imei, string userid, string username, string location, string areacontact, string phone, string alarminfo, string reportdate, string lng, string lat, string risk)
        {
            // Logs every raw argument before validation, so rejected requests are recorded too.
            string str = $"service:{service}, " +
                $" deviceid:{deviceid}, " +
                $" imei:{imei}, " +
                $" userid:{userid}, " +
                $" username:{username}, " +
                $" location:{location}, " +
                $" areacontact:{areacontact}, " +
                $" phone:{phone}, " +
                $" alarminfo:{alarminfo}, " +
                $" reportdate:{reportdate}, " +
                $" lng:{lng}, " +
                $" lat:{lat}, " +
                $" risk:{risk}";
            Logger.Append("亚控报警推送", "jalsadex", 0.0, "log", str);
            string message = "";

            Newtonsoft.Json.Linq.JObject ret = new Newtonsoft.Json.Linq.JObject();
            ret["data"] = string.Empty;

            // Maps alarm text to the level written as lastValue; 5 is not used, and 0 is kept
            // below to mean no match.
            Dictionary<string, int> alarminfoDics = new Dictionary<string, int>();
            alarminfoDics.Add("预热", 1);
            alarminfoDics.Add("报警（二级）", 2);
            alarminfoDics.Add("报警（一级）", 3);
            alarminfoDics.Add("未知", 4);
            alarminfoDics.Add("传感器故障", 6);
            alarminfoDics.Add("通信故障", 7);
            alarminfoDics.Add("高限报警", 100);
            alarminfoDics.Add("低限报警", 101);
            alarminfoDics.Add("高高限报警", 102);
            alarminfoDics.Add("低报", 103);
            alarminfoDics.Add("高报", 104);
            // Only these four arguments are required; the others may be null and reach the SQL as
            // empty strings, because SqlEscape returns null and interpolation renders null as
            // nothing.
            if (string.IsNullOrEmpty(service) || string.IsNullOrEmpty(imei) || string.IsNullOrEmpty(alarminfo) || string.IsNullOrEmpty(reportdate))
            {
                ret["code"] = "1003";
                ret["message"] = "invalid request params";
                Logger.Append("亚控报警推送", "jalsadex", 0.0, "log", $"亚控报警推送报警推送失败：参数不满足要求");
                return ret;
            }
            int parseAlarminfo = 0;
            foreach (KeyValuePair<string, int> item in alarminfoDics)
            {
                // A key matches exactly or as a prefix, so trailing text is tolerated: "传感器故障-01"
                // gives 6. The first matching entry in enumeration order wins.
                if (item.Key == alarminfo || alarminfo.StartsWith(item.Key))
                {
                    parseAlarminfo = item.Value;
                    break;
                }
            }
            if (parseAlarminfo > 0)
            {
                // Upserts the alert reading keyed by the station's ID plus "_alert". If no station
                // has stationNo equal to imei, the source set is empty and no row is written.
                string sql = $@"merge into SensorRealTime l
                                using(select convert(varchar,t.ID) + '_alert' sensorID,{parseAlarminfo} lastValue,'{SqlEscape(reportdate)}' lastTime from station t where t.stationNo = '{SqlEscape(imei)}') r
                                on l.sensorID = r.sensorID
                                when matched then update set
                                    lastTime = r.lastTime,
                                    lastValue = r.lastValue
                                when not matched then insert(sensorID,lastTime,lastValue)
                                values(r.sensorID,r.lastTime,r.lastValue);";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out message);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    ret["code"] = "1004";
                    ret["message"] = "fail，reason：" + message;
                    return ret;
                }
                // Only the exact string "1" records a risk entry; it runs after the upsert, so a
                // failure here still leaves the new reading in place.
                if ("1" == risk)
                {
                    // Looks up the station ID again to rebuild the same sensorID that the merge
                    // used.
                    string stationId = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select ID from station where stationNo='{SqlEscape(imei)}'", ConnectionStringManager.SCADAConnectionString, out message));
                    string sensorID = stationId + "_alert";

                    string sqlInsert = $"insert into RecordRisk(risk,alarmTime,sensorID,lon,lat,deviceid, userid, username, location, areacontact, phone) values(1,'{SqlEscape(reportdate)}','{SqlEscape(sensorID)}','{SqlEscape(lng)}','{SqlEscape(lat)}','{SqlEscape(deviceid)}', '{SqlEscape(userid)}', '{SqlEscape(username)}', '{SqlEscape(location)}', '{SqlEscape(areacontact)}', '{SqlEscape(phone)}')";

                    DataBaseHelper.ExecuteNonQuery(sqlInsert, ConnectionStringManager.SCADAConnectionString, out message);
                    if (!string.IsNullOrWhiteSpace(message))
                    {
                        ret["code"] = "1004";
                        ret["message"] = "fail，reason：" + message;
                        return ret;
                    }
                    Logger.Append("亚控报警推送", "jalsadex", 0.0, "log", $"亚控报警推送报警等级高推送成功");
                }
            }
            else
            {
                // Unrecognised alarm text is rejected with the same code as database failures;
                // message is still empty at this point, so nothing is appended to the reason.
                ret["code"] = "1004";
                ret["message"] = "fail，reason：invalid request params value" + message;
                Logger.Append("亚控报警推送", "jalsadex", 0.0, "log", $"亚控报警推送报警推送失败：" + alarminfo + "参数不符合要求");
                return ret;
            }
            Logger.Append("亚控报警推送", "jalsadex", 0.0, "log", $"亚控报警推送报警推送成功");
            // "0" is the only success code, and data stays empty on every path.
            ret["code"] = "0";
            ret["message"] = "success";
            return ret;
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, so O'Neil
        /// becomes O''Neil; null is returned as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
