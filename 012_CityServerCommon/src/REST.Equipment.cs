/*
 * Stores and reads equipment records grouped by event number, each device's lifecycle log, sensor
 * alarm history, station-to-division assignments and curve file lists. SyncEquitmentInfo is the
 * write path: it parses three JSON arrays, replaces the event's EQUIPMENT_INFO rows and appends
 * one lifecycle entry per device, which LifeCycleQuery later reads back. EquitmentInfos is the
 * single reader behind both the list and the Excel export, so the two always share one row order.
 * Alarm and division work goes through ScadaDbOper, while the equipment and lifecycle tables use
 * the shared Query/Execute helpers. Each Post variant reads a form body and forwards its fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text.RegularExpressions;
using CityServer.Common.supportClasses;
using CityServer.Common.WebReference;
using CityServer.CommonDbMethods;
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.Common
{
    /// <summary>
    /// 设备信息（EQUIPMENT_INFO，按事件编号批量入库）和设备的生命周期（EQUIPMENT_LIFECYCLE），
    /// 监测报警（监测库 SensorAlertHistory），站点的分区（监测库），曲线文件（文档服务）。
    /// </summary>
    public partial class REST
    {
        #region 管线建设生命周期

        public Results<LifeCycle> LifeCycleQuery(string guid)
        {
            var results = new Results<LifeCycle>();
            // A blank device number is rejected before any query runs, and getMe is left unset.
            if (string.IsNullOrWhiteSpace(guid))
            {
                results.say = Failed("设备编号不能为空");
                return results;
            }
            // Rows are ordered by operation time, with ID breaking ties, so each device's history
            // reads oldest first.
            results.getMe = Query("select * from EQUIPMENT_LIFECYCLE where GUID=@guid order by OPRTIME, ID", P("@guid", guid)).Rows.Cast<DataRow>().Select(r => new LifeCycle
            {
                oprType = DBTool.ToString(r["OPRTYPE"]),
                equipmentType = DBTool.ToString(r["EQUIPMENTTYPE"]),
                oprUser = DBTool.ToString(r["OPRUSER"]),
                oprTime = DBTool.ToDateString(r["OPRTIME"])
            }).ToList();
            // The count is taken from the materialised list, so it always equals the number of
            // returned entries.
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        #endregion

        #region 预警系统

        /// <summary>
        /// 报警历史：站点类型名称（逗号隔开的多个）、报警开始时间范围、传感器
        /// </summary>
        public Results<AlarmInfo> GetAlarmList(string stationTypeName, string startTime, string endTime, string sensorID)
        {
            var results = new Results<AlarmInfo>();
            // These defaults are only placeholders: a bound is added to the SQL only when its text
            // was given, so a blank start or end leaves that side open.
            DateTime start = DateTime.MinValue, end = DateTime.MaxValue;
            // Either bound that is present but unparsable rejects the whole request, even when the
            // other bound is valid.
            if ((!string.IsNullOrWhiteSpace(startTime) && !DateTime.TryParse(startTime, out start)) || (!string.IsNullOrWhiteSpace(endTime) && !DateTime.TryParse(endTime, out end)))
            {
                results.say = Failed("时间不正确");
                return results;
            }
            // Left joins keep an alarm row even when its sensor, station or type is absent, with
            // the joined columns then empty; the trailing 1=1 lets every filter below start with
            // "and".
            string sql = @"select a.SensorID, a.StartTime, a.EndTime, a.Value, a.FirstValue, a.Flag, b.Name sensorName, b.ShortName, b.Uplimit, b.Lowlimit, b.mutation,
                                  c.ID stationID, c.Name stationName, c.X, c.Y, d.Name stationTypeName, f.Name sensorTypeName
                           from SensorAlertHistory a
                           left join Sensor b on a.SensorID = b.ID
                           left join Station c on b.StationID = c.ID
                           left join StationType d on c.StationTypeID = d.ID
                           left join SensorType f on b.SensorTypeID = f.ID
                           where 1=1";
            var parameters = new List<SqlParameter>();
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                // Both bounds compare against the alarm's StartTime, so an alarm that began inside
                // the range is listed even if it ended after it.
                sql += " and a.StartTime >= @start";
                parameters.Add(P("@start", start.ToString("yyyy-MM-dd HH:mm:ss")));
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sql += " and a.StartTime <= @end";
                parameters.Add(P("@end", end.ToString("yyyy-MM-dd HH:mm:ss")));
            }
            if (!string.IsNullOrWhiteSpace(sensorID))
            {
                sql += " and a.SensorID = @sensor";
                parameters.Add(P("@sensor", sensorID));
            }
            if (!string.IsNullOrWhiteSpace(stationTypeName))
            {
                // Each comma-separated name gets its own numbered parameter, e.g. "A,B" adds
                // "d.Name in (@type0,@type1)" with @type0=A and @type1=B; names are not trimmed,
                // so a space after a comma becomes part of the name.
                string[] names = stationTypeName.Split(',');
                sql += " and d.Name in (" + string.Join(",", names.Select((n, i) => "@type" + i)) + ")";
                parameters.AddRange(names.Select((n, i) => P("@type" + i, n)));
            }
            try
            {
                // Newest alarms come first.
                results.getMe = new ScadaDbOper().Query(sql + " order by a.StartTime desc", parameters.ToArray()).Rows.Cast<DataRow>().Select(r =>
                {
                    string stationName = DBTool.ToString(r["stationName"]), sensorName = DBTool.ToString(r["sensorName"]);
                    return new AlarmInfo
                    {
                        stationTypeName = DBTool.ToString(r["stationTypeName"]),
                        stationName = stationName,
                        stationID = DBTool.ToString(r["stationID"]),
                        shortStationName = stationName.Length > 6 ? stationName.Substring(0, 6) + "..." : stationName,
                        sensorName = sensorName,
                        shortSensorName = DBTool.ToString(r["ShortName"]),
                        sensorID = DBTool.ToString(r["SensorID"]),
                        uplimit = DBTool.ToString(r["Uplimit"]),
                        lowlimit = DBTool.ToString(r["Lowlimit"]),
                        mutation = DBTool.ToString(r["mutation"]),
                        alarm = DBTool.ToInt(r["Flag"]),
                        value = DBTool.ToDouble(r["Value"]),
                        lastValue = DBTool.ToDouble(r["FirstValue"]),
                        startTime = DBTool.ToDateString(r["StartTime"]),
                        endTime = DBTool.ToDateString(r["EndTime"]),
                        x = DBTool.ToString(r["X"]),
                        y = DBTool.ToString(r["Y"]),
                        sensorTypeName = DBTool.ToString(r["sensorTypeName"])
                    };
                }).ToList();
            }
            catch (Exception ex)
            {
                results.say = Failed(ex.Message);
            }
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        #endregion

        #region 设备基础信息信息集合推送

        /// <summary>
        /// 设备信息批量入库：infos 为设备信息（EquitmentInfo）的JSON数组，pipeLine、nonPipeLine 为管线和非管线设备所在的图层与要素（EquitmentQueryItem）的JSON数组。
        /// 事件编号下原有的设备信息换成这次的，每台设备的生命周期记一次“入库”。
        /// </summary>
        public Status SyncEquitmentInfo(string eventNum, string pipeLine, string nonPipeLine, string infos)
        {
            // Every row is keyed by the event number, so it is required before any JSON is parsed.
            if (string.IsNullOrWhiteSpace(eventNum))
            {
                return Failed("事件编号不能为空");
            }
            List<EquitmentInfo> list;
            List<EquitmentQueryItem> pipes, others;
            try
            {
                // A null or empty infos string deserializes to null and becomes an empty list,
                // which the count check below then rejects.
                list = JsonConvert.DeserializeObject<List<EquitmentInfo>>(infos ?? "") ?? new List<EquitmentInfo>();
                // A blank layer array is read as "[]" so that pipes and others are never null in
                // the loop.
                pipes = JsonConvert.DeserializeObject<List<EquitmentQueryItem>>(string.IsNullOrWhiteSpace(pipeLine) ? "[]" : pipeLine);
                others = JsonConvert.DeserializeObject<List<EquitmentQueryItem>>(string.IsNullOrWhiteSpace(nonPipeLine) ? "[]" : nonPipeLine);
            }
            catch (JsonException)
            {
                return Failed("设备信息格式不正确");
            }
            // All devices must carry an id, because the id is the key for both the layer lookup
            // and the lifecycle row.
            if (list.Count == 0 || list.Any(i => string.IsNullOrWhiteSpace(i.id)))
            {
                return Failed("没有设备信息或设备没有编号");
            }
            // The event's earlier rows are removed first, so a resend replaces the whole set
            // instead of adding duplicates.
            Execute("delete from EQUIPMENT_INFO where EVENTNUM=@event", P("@event", eventNum));
            foreach (EquitmentInfo info in list)
            {
                // The pipe list is searched before the other list, so a device listed in both
                // takes its layer name from the pipe entry.
                EquitmentQueryItem located = pipes.Concat(others).FirstOrDefault(q => q.oid == info.id);
                Execute(@"insert into EQUIPMENT_INFO(EVENTNUM,ID,GUARDIANSHIPROAD,PIPERADIUS,PIPEMATERIAL,ADDRESS,LENGTH,REMARKS,CODE,NAME,CALIBER,TYPE,LAYERNAME,ISPIPE)
                          values (@event,@id,@road,@radius,@material,@address,@length,@remarks,@code,@name,@caliber,@type,@layer,@isPipe)",
                    P("@event", eventNum), P("@id", info.id), P("@road", info.guardianshipRoad), P("@radius", info.pipeRadius), P("@material", info.pipeMaterial),
                    P("@address", info.address), P("@length", info.length), P("@remarks", info.remarks), P("@code", info.code), P("@name", info.name),
                    P("@caliber", info.caliber), P("@type", info.type), P("@layer", located == null ? null : located.layerName),
                    P("@isPipe", pipes.Any(q => q.oid == info.id) ? 1 : 0));
                // A new "入库" lifecycle row is appended on every sync, with the event number stored
                // as the operator, so resending an event adds a second entry to each device's
                // history.
                Execute("insert into EQUIPMENT_LIFECYCLE(GUID,OPRTYPE,EQUIPMENTTYPE,OPRUSER,OPRTIME) values (@guid,@type,@equipmentType,@user,@time)",
                    P("@guid", info.id), P("@type", "入库"), P("@equipmentType", info.type), P("@user", eventNum), P("@time", Now()));
            }
            // On success, info carries the number of devices written, e.g. "3" for three entries.
            return new Status { info = list.Count.ToString() };
        }

        public Status SyncEquitmentInfoPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return SyncEquitmentInfo(form["eventNum"], form["pipeLine"], form["nonPipeLine"], form["infos"]);
        }

        /// <summary>
        /// A blank event number drops the filter and returns every event; pipe devices sort before
        /// others within an event, then by ID. LAYERNAME and ISPIPE are not copied into the result.
        /// </summary>
        private static List<EquitmentInfo> EquitmentInfos(string eventNum)
        {
            string sql = "select * from EQUIPMENT_INFO" + (string.IsNullOrWhiteSpace(eventNum) ? "" : " where EVENTNUM=@event") + " order by EVENTNUM, ISPIPE desc, ID";
            return Query(sql, P("@event", eventNum)).Rows.Cast<DataRow>().Select(r => new EquitmentInfo
            {
                id = DBTool.ToString(r["ID"]),
                guardianshipRoad = DBTool.ToString(r["GUARDIANSHIPROAD"]),
                pipeRadius = DBTool.ToString(r["PIPERADIUS"]),
                pipeMaterial = DBTool.ToString(r["PIPEMATERIAL"]),
                address = DBTool.ToString(r["ADDRESS"]),
                length = DBTool.ToString(r["LENGTH"]),
                remarks = DBTool.ToString(r["REMARKS"]),
                code = DBTool.ToString(r["CODE"]),
                name = DBTool.ToString(r["NAME"]),
                caliber = DBTool.ToString(r["CALIBER"]),
                type = DBTool.ToString(r["TYPE"])
            }).ToList();
        }

        public Results<EquitmentInfo> GetEquitmentInfoList(string eventNum)
        {
            var results = new Results<EquitmentInfo>();
            results.getMe = EquitmentInfos(eventNum);
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        public Stream ExportEquitmentInfo(string eventNum)
        {
            // The value order in each row must match the header array on the next line column for
            // column.
            var rows = EquitmentInfos(eventNum).Select(i => new[] { i.code, i.name, i.type, i.caliber, i.pipeRadius, i.pipeMaterial, i.length, i.address, i.guardianshipRoad, i.remarks });
            byte[] data = ExcelTools.Workbook("设备信息", new[] { "编号", "名称", "类型", "口径", "管径", "管材", "长度", "地址", "养护道路", "备注" }, rows);
            // A null event number gives the file name without a suffix.
            return Download(data, "设备信息" + (eventNum ?? "") + ".xls", "application/vnd.ms-excel");
        }

        #endregion

        #region 漏损编号查询

        /// <summary>
        /// 设置站点所属的分区（监测库 Station.DivisionID）：一个分区ID时所有站点归入它，个数相同时一一对应；
        /// 分区须在分区表中
        /// </summary>
        public Message UpdateDivisionID(string areaTableName, string areaIds, string stationIds)
        {
            // Both lists are parsed before validation; a null from ToIds is treated like an empty
            // list below.
            List<int> areas = ToIds(areaIds), stations = ToIds(stationIds);
            // The table name is placed into the SQL text, so it must start with a letter,
            // underscore or CJK character and continue only with word or CJK characters.
            if (string.IsNullOrWhiteSpace(areaTableName) || !Regex.IsMatch(areaTableName, @"^[A-Za-z_\u4e00-\u9fa5][\w\u4e00-\u9fa5]*$"))
            {
                return Fault("分区表名无效");
            }
            // Either one area for all stations or one area per station, e.g. areas [3] with
            // stations [10,11,12] puts all three in area 3, while areas [3,4] with stations
            // [10,11] pairs them; areas [3,4] with three stations is rejected.
            if (areas == null || stations == null || areas.Count == 0 || stations.Count == 0 || (areas.Count != 1 && areas.Count != stations.Count))
            {
                return Fault("分区ID与站点ID应一一对应，或只给一个分区ID");
            }
            try
            {
                var db = new ScadaDbOper();
                // All IDs of the area table are loaded once, so each requested area can be checked
                // in memory.
                HashSet<int> known = new HashSet<int>(db.Query("select ID from " + areaTableName).Rows.Cast<DataRow>().Select(r => DBTool.ToInt(r["ID"])));
                // FirstOrDefault gives 0 when nothing is missing, but the value is only used
                // inside the check below, where at least one area is missing.
                int missing = areas.FirstOrDefault(a => !known.Contains(a));
                if (areas.Any(a => !known.Contains(a)))
                {
                    return Fault("分区不存在：" + missing);
                }
                int updated = 0;
                for (int i = 0; i < stations.Count; i++)
                {
                    // With a single area every station uses areas[0]; otherwise index i pairs
                    // station i with area i. The sum counts stations that actually matched a row.
                    updated += db.Execute("update Station set DivisionID=@area where ID=@station", P("@area", areas.Count == 1 ? areas[0] : areas[i]), P("@station", stations[i]));
                }
                return Success("更新成功", updated);
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        public Message UpdateDivisionIDPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return UpdateDivisionID(form["areaTableName"], form["areaIds"], form["stationIds"]);
        }

        #endregion

        #region 曲线下载

        /// <summary>
        /// 文档服务中编号对应的曲线文件
        /// </summary>
        public Message GetFileEntityList(string number)
        {
            try
            {
                // A null number is sent as an empty string; each returned entity is cut down to
                // its object id, document number and title.
                fileEntity[] files = new DocumentService().getFileEntityList(number ?? "");
                return Json(files.Select(f => new FileEntityList { r_object_id = f.r_object_id, c_doc_numbe = f.c_doc_number, c_title = f.c_title }));
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        #endregion
    }
}
