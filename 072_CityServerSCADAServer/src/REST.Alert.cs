/*
 * Stores alert plans and their condition levels, and produces alerts from them. A plan watches
 * sensors, stations or divisions; each of its conditions is a level with a reference value. Adding
 * and editing a plan both run CheckProject, then write the plan row, then replace its condition
 * rows. GetScadaAlertRealtime reloads every plan with its conditions and compares each in-use plan
 * with the latest sensor values. The history, statistics and current-alarm methods read the
 * recorded alarm tables and reshape them. Any method that fails answers status 1002 with the
 * database error, and status 1003 when the row it names is missing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// Alert plans (SCADA_ALERT_PROJECT, their conditions SCADA_ALERT_PROJECT_INFO): which sensors, stations
    /// or divisions a plan watches, of what data kind, and at which values each level is raised (a plan of
    /// type 下限 raises on values below, any other above); the alerts the plans in use raise now, and the
    /// alarms the SCADA system recorded (SensorAlertHistory).
    /// </summary>
    public partial class REST
    {
        #region 报警方案

        /// <summary>
        /// Builds the ten shared parameters for the plan insert and update. ADO.NET treats a
        /// parameter whose Value is null as not supplied, so each optional field falls back to an
        /// empty string. alertName needs no fallback, since CheckProject has already rejected a
        /// blank name. An empty useFlag becomes "1", which GetScadaAlertRealtime reads as in use.
        /// </summary>
        private static List<SqlParameter> ProjectParameters(AlertProjectInfo info)
        {
            return new List<SqlParameter>
            {
                new SqlParameter("@name", info.alertName), new SqlParameter("@type", (object)info.alertType ?? ""),
                new SqlParameter("@kindID", (object)info.dataKindID ?? ""), new SqlParameter("@kind", (object)info.dataKind ?? ""),
                new SqlParameter("@sensors", (object)info.sensors ?? ""), new SqlParameter("@stations", (object)info.stations ?? ""),
                new SqlParameter("@divisions", (object)info.divisions ?? ""), new SqlParameter("@use", string.IsNullOrEmpty(info.useFlag) ? "1" : info.useFlag),
                new SqlParameter("@person", (object)info.person ?? ""), new SqlParameter("@notify", (object)info.notify ?? "")
            };
        }

        private static string CheckProject(AlertProject alertProject)
        {
            if (alertProject == null || alertProject.ProBaseInfo == null || string.IsNullOrWhiteSpace(alertProject.ProBaseInfo.alertName))
                return "方案名称不能为空";
            if (string.IsNullOrWhiteSpace(alertProject.ProBaseInfo.sensors) && string.IsNullOrWhiteSpace(alertProject.ProBaseInfo.stations) && string.IsNullOrWhiteSpace(alertProject.ProBaseInfo.divisions))
                return "方案没有监测对象";
            if (alertProject.AlertInfoList == null || alertProject.AlertInfoList.Count == 0 || alertProject.AlertInfoList.Any(a => !double.TryParse(a.alertReferValue, out double v)))
                return "报警条件无效";
            return null;
        }

        /// <summary>
        /// Replaces the plan's conditions by deleting all of them and inserting the new list, so
        /// the stored levels are always exactly the list given. It stops at the first insert that
        /// reports an error and returns that message; rows inserted before it stay.
        /// </summary>
        private static string SaveProjectInfos(int projectID, List<ProAlertInfo> infos)
        {
            string errMsg;
            ScadaExecute("delete from SCADA_ALERT_PROJECT_INFO where ProjectID = @id", new List<SqlParameter> { new SqlParameter("@id", projectID) }, out errMsg);
            foreach (ProAlertInfo info in infos)
            {
                ScadaExecute("insert into SCADA_ALERT_PROJECT_INFO(ProjectID,AlertState,AlertReferValue) values(@id,@state,@value)", new List<SqlParameter>
                {
                    new SqlParameter("@id", projectID), new SqlParameter("@state", (object)info.alertState ?? ""), new SqlParameter("@value", DBTool.ToDouble(info.alertReferValue))
                }, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                    return errMsg;
            }
            return null;
        }

        /// <summary>
        /// Answers the new plan's ID in getMe on success, status 1001 when CheckProject rejects the
        /// plan, and status 1002 on a database error.
        /// </summary>
        public Results<int> AddAlertProject(AlertProject alertProject)
        {
            Results<int> rs = new Results<int>();
            string check = CheckProject(alertProject), errMsg;
            if (check != null)
            {
                rs.say = new Status("1001", check);
                return rs;
            }
            // The insert and SCOPE_IDENTITY run as one batch, so the scalar is the identity of the
            // row just inserted. That ID keys the condition rows.
            object id = ScadaScalar(@"insert into SCADA_ALERT_PROJECT(Name,AlertType,DataKindID,DataKind,Sensors,Stations,Divisions,UseFlag,Person,Notify)
                                        values(@name,@type,@kindID,@kind,@sensors,@stations,@divisions,@use,@person,@notify);select SCOPE_IDENTITY()", ProjectParameters(alertProject.ProBaseInfo), out errMsg);
            // Conditions are written only when the plan row was inserted without error.
            if (string.IsNullOrEmpty(errMsg))
                errMsg = SaveProjectInfos(DBTool.ToInt(id), alertProject.AlertInfoList);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe.Add(DBTool.ToInt(id));
            return rs;
        }

        /// <summary>
        /// Replaces the plan's fields and all its conditions. getMe carries the plan ID even when
        /// the status is an error.
        /// </summary>
        public Results<int> EditAlertProject(AlertProject alertProject, int prjectID)
        {
            Results<int> rs = new Results<int>();
            string check = CheckProject(alertProject), errMsg;
            if (check != null)
            {
                rs.say = new Status("1001", check);
                return rs;
            }
            var ps = ProjectParameters(alertProject.ProBaseInfo);
            ps.Add(new SqlParameter("@id", prjectID));
            int n = ScadaExecute(@"update SCADA_ALERT_PROJECT set Name = @name,AlertType = @type,DataKindID = @kindID,DataKind = @kind,Sensors = @sensors,Stations = @stations,
                                        Divisions = @divisions,UseFlag = @use,Person = @person,Notify = @notify where ID = @id", ps, out errMsg);
            // When no plan has this ID, the method returns before SaveProjectInfos runs, so no
            // conditions are written for an ID without a plan.
            if (n == 0 && string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1003", "方案不存在");
                return rs;
            }
            if (string.IsNullOrEmpty(errMsg))
                errMsg = SaveProjectInfos(prjectID, alertProject.AlertInfoList);
            rs.say = string.IsNullOrEmpty(errMsg) ? new Status() : new Status("1002", errMsg);
            rs.getMe.Add(prjectID);
            return rs;
        }

        /// <summary>
        /// Deletes one or more plans given as a list of IDs. The whole request is refused when any
        /// entry is not an integer. getMe holds the number of plan rows deleted, and status 1003
        /// means none matched.
        /// </summary>
        public Results<int> DeleteAlertProject(string projectIDs)
        {
            Results<int> rs = new Results<int>();
            List<string> ids = SplitList(projectIDs);
            if (ids.Count == 0 || ids.Any(i => !int.TryParse(i, out int n)))
            {
                rs.say = new Status("1001", "方案ID无效");
                return rs;
            }
            var ps = new List<SqlParameter>();
            // InList builds the clause that follows the column name from ids, and its parameters
            // go into ps. Both deletes reuse the same clause and parameters.
            string inList = InList("id", ids, ps);
            string errMsg;
            // Conditions are deleted before their plans, so no condition rows are left behind for
            // a deleted plan.
            ScadaExecute("delete from SCADA_ALERT_PROJECT_INFO where ProjectID" + inList, ps, out errMsg);
            int count = ScadaExecute("delete from SCADA_ALERT_PROJECT where ID" + inList, ps, out errMsg);
            rs.say = !string.IsNullOrEmpty(errMsg) ? new Status("1002", errMsg) : count == 0 ? new Status("1003", "方案不存在") : new Status();
            rs.getMe.Add(count);
            return rs;
        }

        /// <summary>
        /// Any isUse other than 0 is stored as "1", so UseFlag only ever holds "0" or "1". getMe
        /// holds the number of rows updated.
        /// </summary>
        public Results<int> ChangeUseAlertProject(string projectID, int isUse)
        {
            Results<int> rs = new Results<int>();
            int n = ScadaExecute("update SCADA_ALERT_PROJECT set UseFlag = @use where ID = @id",
                new List<SqlParameter> { new SqlParameter("@use", isUse == 0 ? "0" : "1"), new SqlParameter("@id", DBTool.ToInt(projectID)) }, out string errMsg);
            rs.say = !string.IsNullOrEmpty(errMsg) ? new Status("1002", errMsg) : n == 0 ? new Status("1003", "方案不存在") : new Status();
            rs.getMe.Add(n);
            return rs;
        }

        /// <summary>
        /// The plans (one by alertID, or those watching the sensor, station or division given), with their
        /// conditions when getValues.
        /// </summary>
        public Results<AlertProject> GetAlertProjectList(Boolean getValues, string alertID, string sensorID, string stationID, string divisionID)
        {
            Results<AlertProject> rs = new Results<AlertProject>();
            var ps = new List<SqlParameter>();
            string where = "";
            if (!string.IsNullOrWhiteSpace(alertID))
            {
                where += " and ID = @id";
                ps.Add(new SqlParameter("@id", DBTool.ToInt(alertID)));
            }
            // Only the alertID filter runs in SQL. Sensor, station and division filters are
            // applied per row in the loop below.
            DataTable dt = ScadaQuery("select * from SCADA_ALERT_PROJECT where 1=1" + where + " order by ID", ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // All conditions are read in a single query and matched to each plan by ProjectID, in
            // ID order, rather than queried once per plan. When getValues is false, AlertInfoList
            // is never assigned.
            DataTable infos = getValues ? ScadaQuery("select * from SCADA_ALERT_PROJECT_INFO order by ID", new List<SqlParameter>(), out errMsg) : null;
            foreach (DataRow row in dt.Rows)
            {
                AlertProject project = new AlertProject();
                project.ProBaseInfo = ToProjectInfo(row);
                // A plan is kept only when it lists every filter given. A blank filter matches any
                // plan.
                if (!Covers(project.ProBaseInfo.sensors, sensorID) || !Covers(project.ProBaseInfo.stations, stationID) || !Covers(project.ProBaseInfo.divisions, divisionID))
                    continue;
                if (infos != null)
                {
                    project.AlertInfoList = infos.Rows.Cast<DataRow>().Where(r => DBTool.ToInt(r["ProjectID"]) == project.ProBaseInfo.alertID).Select(r => new ProAlertInfo
                    {
                        ID = DBTool.ToInt(r["ID"]), alertState = DBTool.ToString(r["AlertState"]), alertReferValue = DBTool.ToString(r["AlertReferValue"])
                    }).ToList();
                }
                rs.getMe.Add(project);
            }
            // The total counts the plans left after filtering, not the rows the query returned.
            rs.totalRcdNum = rs.getMe.Count;
            return rs;
        }

        /// <summary>
        /// True when id is blank, or when its trimmed value is one of the entries SplitList yields
        /// from list. For example, an id of " 7 " matches an entry "7".
        /// </summary>
        private static bool Covers(string list, string id)
        {
            return string.IsNullOrWhiteSpace(id) || SplitList(list).Contains(id.Trim());
        }

        private static AlertProjectInfo ToProjectInfo(DataRow row)
        {
            return new AlertProjectInfo
            {
                alertID = DBTool.ToInt(row["ID"]), alertName = DBTool.ToString(row["Name"]), alertType = DBTool.ToString(row["AlertType"]),
                dataKindID = DBTool.ToString(row["DataKindID"]), dataKind = DBTool.ToString(row["DataKind"]), sensors = DBTool.ToString(row["Sensors"]),
                stations = DBTool.ToString(row["Stations"]), divisions = DBTool.ToString(row["Divisions"]), useFlag = DBTool.ToString(row["UseFlag"]),
                person = DBTool.ToString(row["Person"]), notify = DBTool.ToString(row["Notify"])
            };
        }

        #endregion

        #region 报警信息

        /// <summary>
        /// The alerts the plans in use raise on the real-time values of the sensors they watch (within the
        /// user's stations): each sensor past one of its plan's levels, at the farthest level it passed.
        /// </summary>
        public Results<SCADAAlertInfo> GetScadaAlertRealtime(string userID)
        {
            Results<SCADAAlertInfo> rs = new Results<SCADAAlertInfo>();
            // The plans come with their conditions (getValues true), so every plan below has an
            // AlertInfoList to test.
            Results<AlertProject> projects = GetAlertProjectList(true, null, null, null, null);
            if (!projects.say.IsSuccess())
            {
                rs.say = projects.say;
                return rs;
            }
            var ps = new List<SqlParameter>();
            // Only sensors that have a last value are compared, within the stations the
            // ScadaFilter clause allows for userID.
            DataTable dt = StationSensorRows(ScadaFilter(null, null, null, userID, null, null, null, ps) + " and r.LastValue is not null", ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Every in-use plan is tested against every sensor row. A sensor watched by two plans
            // can therefore give two alerts.
            foreach (AlertProject project in projects.getMe.Where(p => p.ProBaseInfo.useFlag == "1"))
            {
                AlertProjectInfo plan = project.ProBaseInfo;
                bool below = plan.alertType == "下限";
                foreach (DataRow row in dt.Rows)
                {
                    // A plan watches a row when the row's sensor, station or division appears in
                    // the matching list. One match is enough.
                    bool watched = SplitList(plan.sensors).Contains(DBTool.ToString(row["sensorID"])) || SplitList(plan.stations).Contains(DBTool.ToString(row["stationID"]))
                        || SplitList(plan.divisions).Contains(DBTool.ToString(row["DivisionID"]));
                    // An empty dataKindID lets the plan apply to sensors of any data kind.
                    if (!watched || (!string.IsNullOrEmpty(plan.dataKindID) && plan.dataKindID != DBTool.ToString(row["DataKindID"])))
                        continue;
                    double value = DBTool.ToDouble(row["LastValue"]);
                    // Keeps the levels the value has passed, then takes the farthest one. For an
                    // upper plan with levels 50 and 80, a value of 90 passes both; ordering by the
                    // negated reference puts 80 first. For a 下限 plan with levels 10 and 5, a value
                    // of 3 gives 5, and a value of 7 gives 10. When no level is passed, the sensor
                    // gives no alert.
                    ProAlertInfo level = project.AlertInfoList.Where(a => below ? value < DBTool.ToDouble(a.alertReferValue) : value > DBTool.ToDouble(a.alertReferValue))
                        .OrderBy(a => below ? DBTool.ToDouble(a.alertReferValue) : -DBTool.ToDouble(a.alertReferValue)).FirstOrDefault();
                    if (level == null)
                        continue;
                    SCADAAlertInfo alert = ToAlertInfo(row);
                    // These alerts are computed from live values rather than read from a record,
                    // so none has been confirmed.
                    alert.alertStatus = "未确认";
                    alert.alertProID = plan.alertID;
                    alert.alertProName = plan.alertName;
                    alert.alertDataKind = DBTool.ToString(row["dataKindName"]);
                    alert.alertType = plan.alertType;
                    alert.alertState = level.alertState;
                    alert.alertReferValue = level.alertReferValue;
                    alert.alertValue = DBTool.ToString(row["LastValue"]);
                    alert.startTime = DBTool.ToDateString(row["LastTime"]);
                    alert.alertPerson = plan.person;
                    alert.alertNotify = plan.notify;
                    rs.getMe.Add(alert);
                }
            }
            rs.totalRcdNum = rs.getMe.Count;
            return rs;
        }

        /// <summary>
        /// Copies the station, sensor and location fields shared by the live and recorded alerts.
        /// Both queries must return these column names. The position is X and Y joined by a comma.
        /// </summary>
        private static SCADAAlertInfo ToAlertInfo(DataRow row)
        {
            return new SCADAAlertInfo
            {
                divisionID = DBTool.ToString(row["DivisionID"]), divisionName = DBTool.ToString(row["divisionName"]),
                stationID = DBTool.ToString(row["stationID"]), stationName = DBTool.ToString(row["stationName"]),
                stationTypeID = DBTool.ToString(row["StationTypeID"]), stationType = DBTool.ToString(row["stationTypeName"]),
                sensorID = DBTool.ToString(row["sensorID"]), sensorName = DBTool.ToString(row["sensorName"]), unit = DBTool.ToString(row["unit"]),
                position = DBTool.ToString(row["X"]) + "," + DBTool.ToString(row["Y"])
            };
        }

        /// <summary>
        /// The alarms recorded in the period (SensorAlertHistory), by data kind, alarm kind (its flag), sensors,
        /// stations, division and station type; confirmed (Status 1) or not, reported or not (IsReport).
        /// </summary>
        public Results<SCADAAlertInfo> GetScadaAlertHistory(string userID, string timeFrom, string timeTo, string dataKind, string alertType, string sensors, string stations, string divisionID, string stationTypeID)
        {
            Results<SCADAAlertInfo> rs = new Results<SCADAAlertInfo>();
            var ps = new List<SqlParameter>();
            // Every filter is appended to the query's "where 1=1", so each one is optional and a
            // blank argument adds nothing.
            string where = ScadaFilter(divisionID, stations, null, userID, dataKind, null, stationTypeID, ps);
            // SplitList is called again for InList. The sensor filter applies only when the list
            // has at least one entry.
            if (SplitList(sensors).Count > 0)
                where += " and b.ID" + InList("sensor", SplitList(sensors), ps);
            if (!string.IsNullOrWhiteSpace(alertType))
                where += " and a.Flag" + InList("flag", SplitList(alertType), ps);
            // Both bounds are inclusive, are compared with StartTime, and are passed as the
            // strings received.
            if (!string.IsNullOrWhiteSpace(timeFrom))
            {
                where += " and a.StartTime >= @from";
                ps.Add(new SqlParameter("@from", timeFrom));
            }
            if (!string.IsNullOrWhiteSpace(timeTo))
            {
                where += " and a.StartTime <= @to";
                ps.Add(new SqlParameter("@to", timeTo));
            }
            DataTable dt = ScadaQuery(@"select s.ID stationID,s.Name stationName,s.StationTypeID,st.Name stationTypeName,s.DivisionID,d.NAME divisionName,s.X,s.Y,
                                    b.ID sensorID,b.Name sensorName,isnull(b.Unit,t.Unit) unit,k.Name dataKindName,
                                    a.ID alarmID,a.Flag,a.StartTime,a.EndTime,a.Value,a.LimitValue,a.Status,a.AlarmReason,a.IsReport
                                from SensorAlertHistory a
                                join Sensor b on a.SensorID = b.ID
                                join Station s on b.StationID = s.ID
                                left join StationType st on s.StationTypeID = st.ID
                                left join StationDivision d on d.ID = s.DivisionID
                                left join SensorType t on b.SensorTypeID = t.ID
                                left join DataKind k on t.DataKindID = k.ID
                                where 1=1 " + where + " order by a.StartTime desc", ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            foreach (DataRow row in dt.Rows)
            {
                SCADAAlertInfo alert = ToAlertInfo(row);
                // A Status of 1 means confirmed, and any other value counts as unconfirmed.
                // GetScadaAlertStastistics relies on the 未确认 label.
                alert.alertStatus = DBTool.ToString(row["Status"]) == "1" ? "已确认" : "未确认";
                alert.alertDataKind = DBTool.ToString(row["dataKindName"]);
                // alertType holds the name ScadaHelper gives the flag, while alertState keeps the
                // raw flag.
                alert.alertType = ScadaHelper.GetAlarmState(DBTool.ToString(row["Flag"]));
                alert.alertState = DBTool.ToString(row["Flag"]);
                alert.alertReferValue = DBTool.ToString(row["LimitValue"]);
                alert.alertValue = DBTool.ToString(row["Value"]);
                alert.startTime = DBTool.ToDateString(row["StartTime"]);
                alert.endTime = DBTool.ToDateString(row["EndTime"]);
                // An alarm with no end time has not recovered yet.
                alert.alertOptStatus = DBTool.ToString(row["EndTime"]) == "" ? "未恢复" : "已恢复";
                alert.alertFeedBack = DBTool.ToString(row["AlarmReason"]);
                // Any IsReport other than 1, including null, is reported as "0".
                alert.isReport = DBTool.ToString(row["IsReport"]) == "1" ? "1" : "0";
                rs.getMe.Add(alert);
            }
            rs.totalRcdNum = rs.getMe.Count;
            return rs;
        }

        /// <summary>
        /// Turns the sensor's latest alarm's report flag over (0 not reported, 1 reported) and answers the new
        /// flag; -1 when the sensor has no alarm.
        /// </summary>
        public int ChangeIsReport(string sensorID)
        {
            string errMsg;
            // Only the most recent alarm of the sensor, by StartTime, is toggled.
            object id = ScadaScalar("select top 1 ID from SensorAlertHistory where SensorID = @id order by StartTime desc", new List<SqlParameter> { new SqlParameter("@id", sensorID ?? "") }, out errMsg);
            if (id == null || id == DBNull.Value)
                return -1;
            // The case expression turns 1 into 0 and anything else, including null, into 1.
            ScadaExecute("update SensorAlertHistory set IsReport = case when IsReport = 1 then 0 else 1 end where ID = @id", new List<SqlParameter> { new SqlParameter("@id", id) }, out errMsg);
            // The flag is read back rather than computed, so the answer is the value stored after
            // the update.
            return DBTool.ToInt(ScadaScalar("select IsReport from SensorAlertHistory where ID = @id", new List<SqlParameter> { new SqlParameter("@id", id) }, out errMsg));
        }

        /// <summary>
        /// The unconfirmed alarms (within the user's stations) counted by their kind and the day they began.
        /// </summary>
        public Results<SCADAAlertStastistics> GetScadaAlertStastistics(string userID)
        {
            Results<SCADAAlertStastistics> rs = new Results<SCADAAlertStastistics>();
            // Reads the whole alarm history with no filters except the user's, then groups it in
            // memory.
            Results<SCADAAlertInfo> history = GetScadaAlertHistory(userID, null, null, null, null, null, null, null, null);
            rs.say = history.say;
            // Groups unconfirmed alarms by alert type name, then by day in ascending order.
            rs.getMe = history.getMe.Where(a => a.alertStatus == "未确认").GroupBy(a => a.alertType).Select(g => new SCADAAlertStastistics
            {
                stastisticsName = g.Key,
                values = g.GroupBy(a => a.startTime.Length >= 10 ? a.startTime.Substring(0, 10) : a.startTime).OrderBy(d => d.Key)
                    .Select(d => new SCADAAlertStastisticsItem { stime = d.Key, counts = d.Count() }).ToList()
            }).ToList();
            return rs;
        }

        /// <summary>
        /// The alarms of the period counted by station type, with the number of the type's sensors.
        /// </summary>
        public Results<AlarmCount> GetCurrentAlarmAnalysis(string startTime, string endTime)
        {
            // The counting happens in Product.GetAlarmHistoryAnalysis, grouped by station type.
            return Product.GetAlarmHistoryAnalysis(null, startTime, endTime, "stationType");
        }

        /// <summary>
        /// The current alarms of the sensors whose alarms are received (Sensor.alarmState not 0, which
        /// editSensorInfo sets).
        /// </summary>
        public Results<AlarmData> GetXyCurrentAlarmList(string stationTypeName, string stationName, string sensorID, string startTime, string endTime, int pageSize, int pageIndex)
        {
            // Fetches every matching alarm with paging off (0, 0). Muted sensors are removed
            // before paging, so totalRcdNum and the pages agree.
            Results<AlarmData> all = Product.GetCurrentAlarmList(null, stationTypeName, null, stationName, sensorID, startTime, endTime, 0, 0);
            if (!all.say.IsSuccess())
                return all;
            DataTable off = ScadaQuery("select ID from Sensor where alarmState = '0'", new List<SqlParameter>(), out string errMsg);
            // Sensors whose alarmState is '0' have alarms turned off through editSensorInfo. Their
            // IDs are compared as strings.
            HashSet<string> muted = new HashSet<string>(off.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["ID"])));
            List<AlarmData> list = all.getMe.Where(a => !muted.Contains(a.sensorID)).ToList();
            Results<AlarmData> rs = new Results<AlarmData> { totalRcdNum = list.Count };
            // Pages are numbered from 1. For example, pageSize 20 and pageIndex 3 skip 40 alarms
            // and return alarms 41 to 60. When pageSize or pageIndex is not positive, the whole
            // list is returned.
            rs.getMe = pageSize > 0 && pageIndex > 0 ? list.Skip(pageSize * (pageIndex - 1)).Take(pageSize).ToList() : list;
            rs.currentPageIndex = pageIndex;
            return rs;
        }

        /// <summary>
        /// Whether a sensor's alarms are received (isReceive 1) or not (0): Sensor.alarmState.
        /// </summary>
        public Message editSensorInfo(string sensorID, int isReceive)
        {
            // The sensor must exist; otherwise the method answers 1003 and changes nothing.
            if (SensorRow(sensorID, out string errMsg) == null)
                return JsonMessage(new Status("1003", "传感器不存在"));
            // Any isReceive other than 0 is stored as "1", matching the '0' check in
            // GetXyCurrentAlarmList.
            ScadaExecute("update Sensor set alarmState = @state where ID = @id",
                new List<SqlParameter> { new SqlParameter("@state", isReceive == 0 ? "0" : "1"), new SqlParameter("@id", sensorID) }, out errMsg);
            return JsonMessage(string.IsNullOrEmpty(errMsg) ? new Status() : new Status("1002", errMsg));
        }

        #endregion
    }
}
