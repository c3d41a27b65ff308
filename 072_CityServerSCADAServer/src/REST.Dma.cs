/*
 * Keeps the district metered areas and what is bound to them: areas in CIV_DMA_AREA with parent
 * links and soft deletion, sensor bindings in CIV_DMA_SENSOR, meter users through
 * WaterMeterInfo.AreaID, and a bind history. It reads these back joined to the SCADA sensors,
 * stations and real-time values. SQL here goes through DmaQuery, DmaExecute and DmaScalar, apart
 * from a few ScadaQuery calls. Most reads start from DmaAreas or BoundSensors and are shaped by
 * ToAreaDetail, ToSensorInf or ToSensorDMA. Flow analysis nets an area's flow meters at each
 * reading time, and leakage reads the month's balance row. Status codes: 1001 bad input, 1002
 * database error, 1003 not found, 1004 duplicate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// District metered areas (计量区, DMA) as the other DMA operations of this service keep them: the areas in
    /// CIV_DMA_AREA (with the columns of 018, which shares them), the sensors bound to them in CIV_DMA_SENSOR
    /// (SensorType 流量计 or 压力计, 计量方位 入口, 出口 or 最不利点), the meters bound to them (WaterMeterInfo.AreaID),
    /// their crossing points, leakage, water balance, night flows, comments and likes.
    /// </summary>
    public partial class REST
    {
        #region 公用

        /// <summary>
        /// These three wrappers pass the parameter list through Fresh before calling the helper.
        /// Some callers hand the same list to more than one wrapper; InsertInitStaticData, for
        /// example, passes one list to DmaScalar and then to DmaExecute.
        /// </summary>
        private static DataTable DmaQuery(string sql, List<SqlParameter> ps, out string errMsg)
        {
            return DataBaseHelper.ExecuteDataTable(sql, Fresh(ps), out errMsg);
        }

        private static int DmaExecute(string sql, List<SqlParameter> ps, out string errMsg)
        {
            return DataBaseHelper.ExecuteNonQuery(sql, Fresh(ps), out errMsg);
        }

        private static object DmaScalar(string sql, List<SqlParameter> ps, out string errMsg)
        {
            return DataBaseHelper.ExecuteScalar(sql, Fresh(ps), out errMsg);
        }

        /// <summary>
        /// Returns the area row by ID only when it is not marked deleted. A failed query or a
        /// missing area gives null, which callers report as 区域不存在. areaId may be an int or a
        /// string, since it goes through DBTool.ToInt.
        /// </summary>
        private static DataRow DmaArea(object areaId)
        {
            DataTable dt = DmaQuery("select * from CIV_DMA_AREA where ID = @id and isnull(是否删除,0) = 0", new List<SqlParameter> { new SqlParameter("@id", DBTool.ToInt(areaId)) }, out string errMsg);
            return dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>
        /// The areas in use, of a level (区域等级) when one is given, and of a completion status.
        /// </summary>
        private static DataTable DmaAreas(string level, string completionStatus, out string errMsg)
        {
            // Each filter is added only when it is non-blank, so passing null for both returns
            // every area in use.
            var ps = new List<SqlParameter>();
            string where = "";
            if (!string.IsNullOrWhiteSpace(level))
            {
                where += " and a.区域等级 = @level";
                ps.Add(new SqlParameter("@level", level));
            }
            if (!string.IsNullOrWhiteSpace(completionStatus))
            {
                where += " and a.完成状态 = @status";
                ps.Add(new SqlParameter("@status", completionStatus));
            }
            // Each area is left-joined to its parent to give parentName, which is null for a top
            // area or a missing parent. Rows are ordered by ID.
            return DmaQuery("select a.*,p.区域名称 parentName from CIV_DMA_AREA a left join CIV_DMA_AREA p on p.ID = a.ParentID where isnull(a.是否删除,0) = 0" + where + " order by a.ID", ps, out errMsg);
        }

        /// <summary>
        /// parentName is read only when the row came from the DmaAreas join; rows from DmaArea give
        /// an empty parentName. id and areaIDForSensor both take ID, and innerEncode takes it as
        /// text.
        /// </summary>
        private static DMAAreaDetail ToAreaDetail(DataRow r)
        {
            return new DMAAreaDetail
            {
                id = DBTool.ToInt(r["ID"]), areaIDForSensor = DBTool.ToInt(r["ID"]), parentID = DBTool.ToInt(r["ParentID"]),
                parentName = r.Table.Columns.Contains("parentName") ? DBTool.ToString(r["parentName"]) : "",
                geometry = DBTool.ToString(r["Geometry"]), innerEncode = DBTool.ToString(r["ID"]), areaLevels = DBTool.ToString(r["区域等级"]),
                areaEncode = DBTool.ToString(r["Code"]), areaName = DBTool.ToString(r["区域名称"]), office = DBTool.ToString(r["营业所"]),
                waterMeterBrand = DBTool.ToString(r["水表品牌"]), materials = DBTool.ToString(r["管道材料"]), userCount = DBTool.ToInt(r["用户数量"]),
                gwLength = DBTool.ToDouble(r["管网长度"]), transmissionMode = DBTool.ToString(r["传输方式"]), dutyPerson = DBTool.ToString(r["负责人"]),
                completionStatus = DBTool.ToString(r["完成状态"]), startTimne = DBTool.ToDateString(r["开始时间"]), buildTime = DBTool.ToDateString(r["建成时间"]),
                targetLeakageRate = DBTool.ToDouble(r["目标漏损率"]), controlLoss = DBTool.ToDouble(r["控制损失"]), backgroundLoss = DBTool.ToDouble(r["背景损失"]),
                creater = DBTool.ToString(r["创建人"]), createTime = DBTool.ToDateString(r["创建时间"]), deleteStatus = DBTool.ToInt(r["是否删除"])
            };
        }

        /// <summary>
        /// The sensors bound to areas, with their station, type and real-time value.
        /// </summary>
        private static DataTable BoundSensors(string where, List<SqlParameter> ps, out string errMsg)
        {
            // Starts from the bindings. The inner join to CIV_DMA_AREA drops bindings of deleted
            // areas, while a missing sensor, station or real-time row only leaves nulls. The
            // caller's where is appended after 1=1, so it must begin with and, and its
            // placeholders must be in ps. unit falls back to the sensor type's unit when the
            // sensor has none.
            return DmaQuery(@"select d.ID bindID,d.区域ID areaID,a.区域名称 areaName,d.SensorID,d.SensorType,d.FlowType,d.计量方位 direction,d.最小值 minValue,
                                b.Name sensorName,b.ShortName,b.Uplimit,b.Lowlimit,isnull(b.Unit,t.Unit) unit,t.Name sensorTypeName,
                                s.ID stationID,s.Name stationName,st.Name stationTypeName,r.LastValue,r.LastTime
                            from CIV_DMA_SENSOR d
                            join CIV_DMA_AREA a on a.ID = d.区域ID and isnull(a.是否删除,0) = 0
                            left join Sensor b on b.ID = d.SensorID
                            left join SensorType t on t.ID = b.SensorTypeID
                            left join Station s on s.ID = b.StationID
                            left join StationType st on st.ID = s.StationTypeID
                            left join SensorRealTime r on r.SensorID = d.SensorID
                            where 1=1 " + where + " order by d.区域ID,d.ID", ps, out errMsg);
        }

        private static DMASensorInf ToSensorInf(DataRow r)
        {
            // LimitState's result chooses the limit shown: 2 gives Uplimit, 1 gives Lowlimit, and
            // anything else gives an empty text. GetAlarmList treats every flag other than 0 as an
            // alarm.
            int flag = LimitState(r["LastValue"], r["Uplimit"], r["Lowlimit"]);
            return new DMASensorInf
            {
                id = DBTool.ToString(r["SensorID"]), SensorType = DBTool.ToString(r["SensorType"]), direction = DBTool.ToString(r["direction"]),
                MinValue = DBTool.ToDouble(r["minValue"]), Name = DBTool.ToString(r["sensorName"]), innercode = DBTool.ToInt(r["bindID"]),
                stationName = DBTool.ToString(r["stationName"]), stationType = DBTool.ToString(r["stationTypeName"]), areaName = DBTool.ToString(r["areaName"]),
                currentValue = DBTool.ToString(r["LastValue"]), currentLimitValue = flag == 2 ? DBTool.ToString(r["Uplimit"]) : flag == 1 ? DBTool.ToString(r["Lowlimit"]) : "",
                flag = flag.ToString(), startTime = DBTool.ToDateString(r["LastTime"]),
                lowLimit = DBTool.ToDouble(r["Lowlimit"]), upLimit = DBTool.ToDouble(r["Uplimit"])
            };
        }

        /// <summary>
        /// Failures are answered as a JSON Status with the code and the message.
        /// </summary>
        private static Message DmaStatus(string statusCode, string errMsg)
        {
            return JsonMessage(new Status(statusCode, errMsg));
        }

        #endregion

        #region 计量区

        /// <summary>
        /// Parameters shared by add and modify. Null texts go in as empty strings, and userCount
        /// and targetLeakage are converted through DBTool. The name is checked by both callers
        /// before this runs.
        /// </summary>
        private static List<SqlParameter> MeteringParameters(string areaCode, string areaName, string geometry, string userCount, string meterBrand, string transType, string departName, string targetLeakage)
        {
            return new List<SqlParameter>
            {
                new SqlParameter("@code", (object)areaCode ?? ""), new SqlParameter("@name", areaName), new SqlParameter("@geometry", (object)geometry ?? ""),
                new SqlParameter("@users", DBTool.ToInt(userCount)), new SqlParameter("@brand", (object)meterBrand ?? ""), new SqlParameter("@trans", (object)transType ?? ""),
                new SqlParameter("@depart", (object)departName ?? ""), new SqlParameter("@target", DBTool.ToDouble(targetLeakage))
            };
        }

        public Message AddMeteringArea(string creator, string areaCode, string areaName, string parentId, string geometry, string userCount, string meterBrand, string transType, string departName, string targetLeakage, string level)
        {
            if (string.IsNullOrWhiteSpace(areaName))
                return DmaStatus("1001", "区域名称不能为空");
            // A blank parentId becomes -1, which is a top area. A positive parent must name an
            // area in use, otherwise the result is 1003.
            int parent = string.IsNullOrWhiteSpace(parentId) ? -1 : DBTool.ToInt(parentId);
            if (parent > 0 && DmaArea(parent) == null)
                return DmaStatus("1003", "上级区域不存在");
            string errMsg;
            // A given code must not be used by any area in use, otherwise the result is 1004. A
            // blank code skips the check, so several areas may have an empty code.
            if (!string.IsNullOrWhiteSpace(areaCode) && DBTool.ToInt(DmaScalar("select count(1) from CIV_DMA_AREA where Code = @code and isnull(是否删除,0) = 0", new List<SqlParameter> { new SqlParameter("@code", areaCode) }, out errMsg)) > 0)
                return DmaStatus("1004", "区域编码已存在");
            var ps = MeteringParameters(areaCode, areaName, geometry, userCount, meterBrand, transType, departName, targetLeakage);
            ps.Add(new SqlParameter("@parent", parent));
            ps.Add(new SqlParameter("@level", (object)level ?? ""));
            ps.Add(new SqlParameter("@creator", (object)creator ?? ""));
            ps.Add(new SqlParameter("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            // The insert and SCOPE_IDENTITY run as one batch, so the new ID is read in the
            // insert's scope and returned as Status.info.
            object id = DmaScalar(@"insert into CIV_DMA_AREA(ParentID,Code,区域名称,Geometry,用户数量,水表品牌,传输方式,营业所,目标漏损率,区域等级,创建人,创建时间,是否删除)
                                    values(@parent,@code,@name,@geometry,@users,@brand,@trans,@depart,@target,@level,@creator,@now,0);select SCOPE_IDENTITY()", ps, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            return JsonMessage(new Status { info = DBTool.ToString(id) });
        }

        /// <summary>
        /// A shorter projection of an area row for the metering-area lists, without the sensor,
        /// leakage or status fields that ToAreaDetail carries.
        /// </summary>
        private static MeteringAreaInfo ToMeteringArea(DataRow r)
        {
            return new MeteringAreaInfo
            {
                id = DBTool.ToInt(r["ID"]), parentId = DBTool.ToInt(r["ParentID"]), areaCode = DBTool.ToString(r["Code"]), areaName = DBTool.ToString(r["区域名称"]),
                geometry = DBTool.ToString(r["Geometry"]), userCount = DBTool.ToInt(r["用户数量"]), meterBrand = DBTool.ToString(r["水表品牌"]),
                transType = DBTool.ToString(r["传输方式"]), departName = DBTool.ToString(r["营业所"]), targetLeakage = DBTool.ToDouble(r["目标漏损率"]),
                creator = DBTool.ToString(r["创建人"]), createTime = DBTool.ToDateString(r["创建时间"]), level = DBTool.ToInt(r["区域等级"])
            };
        }

        public Message GetMeteringArea()
        {
            DataTable dt = DmaAreas(null, null, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            // Every area in use, in ID order, with no filter.
            return JsonMessage(dt.Rows.Cast<DataRow>().Select(ToMeteringArea).ToList());
        }

        /// <summary>
        /// An area and the areas under it are marked deleted, their sensors unbound.
        /// </summary>
        public Message DeleteMeteringArea(string id)
        {
            if (DmaArea(id) == null)
                return DmaStatus("1003", "区域不存在");
            // DeleteDMATree marks the area and the areas under it as deleted. After that, every
            // binding of any area marked deleted is removed, not only the bindings in this tree.
            Status status = DeleteDMATree("CIV_DMA_AREA", DBTool.ToInt(id));
            if (status.IsSuccess())
                DmaExecute("delete from CIV_DMA_SENSOR where 区域ID in (select ID from CIV_DMA_AREA where 是否删除 = 1)", new List<SqlParameter>(), out string errMsg);
            return JsonMessage(status);
        }

        /// <summary>
        /// The same delete, taking the ID as a number.
        /// </summary>
        public Message DeleteMeteringAreaDMA(int meteringAreaId)
        {
            return DeleteMeteringArea(meteringAreaId.ToString());
        }

        public Message ModifyMeteringArea(string id, string areaCode, string areaName, string geometry, string userCount, string meterBrand, string transType, string departName, string targetLeakage)
        {
            // The area must be in use and the new name non-blank. ParentID, level, creator and
            // status keep their stored values.
            if (DmaArea(id) == null)
                return DmaStatus("1003", "区域不存在");
            if (string.IsNullOrWhiteSpace(areaName))
                return DmaStatus("1001", "区域名称不能为空");
            var ps = MeteringParameters(areaCode, areaName, geometry, userCount, meterBrand, transType, departName, targetLeakage);
            ps.Add(new SqlParameter("@id", DBTool.ToInt(id)));
            DmaExecute(@"update CIV_DMA_AREA set Code = @code,区域名称 = @name,Geometry = @geometry,用户数量 = @users,水表品牌 = @brand,传输方式 = @trans,
                            营业所 = @depart,目标漏损率 = @target where ID = @id", ps, out string errMsg);
            // Success is an empty Status; a database error gives 1002.
            return string.IsNullOrEmpty(errMsg) ? JsonMessage(new Status()) : DmaStatus("1002", errMsg);
        }

        public Message GetDMAByKeyWord(string level, string keyWord)
        {
            DataTable dt = DmaAreas(level, null, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            // keyWord matches part of 区域名称 or Code. String.Contains is ordinal, so the match is
            // case-sensitive. A blank keyWord returns every area of the level.
            return JsonMessage(dt.Rows.Cast<DataRow>().Where(r => string.IsNullOrWhiteSpace(keyWord) || DBTool.ToString(r["区域名称"]).Contains(keyWord) || DBTool.ToString(r["Code"]).Contains(keyWord))
                .Select(ToMeteringArea).ToList());
        }

        public Message GetDMALevels()
        {
            DataTable dt = DmaAreas(null, null, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            // The levels are the distinct non-empty 区域等级 values of the areas in use, sorted as
            // strings, so 10 sorts before 2.
            return JsonMessage(dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["区域等级"])).Where(l => l != "").Distinct().OrderBy(l => l).ToList());
        }

        public Message GetMeteringAreaDMA(string level, string stationName, string completionStatus)
        {
            DataTable dt = DmaAreas(level, completionStatus, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            // Full area details, filtered by level and completion status in the SQL.
            return JsonMessage(dt.Rows.Cast<DataRow>().Select(ToAreaDetail).ToList());
        }

        public Results<string> GetAreaName(string level)
        {
            Results<string> rs = new Results<string>();
            DataTable dt = DmaAreas(level, null, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe = dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["区域名称"])).ToList();
            return rs;
        }

        /// <summary>
        /// The areas of a level by completion status and the year they were built: how many of each.
        /// </summary>
        public Results<DMAAreaOverview> GetDMAAreaOverview(string level, string stationName, string completionStatus)
        {
            Results<DMAAreaOverview> rs = new Results<DMAAreaOverview>();
            DataTable dt = DmaAreas(level, completionStatus, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Areas are grouped by completion status and build year; an area with no 建成时间 falls
            // under an empty year. Three finished areas built in the same year give one item with
            // counts 3, given as text.
            rs.getMe = dt.Rows.Cast<DataRow>().GroupBy(r => new { status = DBTool.ToString(r["完成状态"]), year = r["建成时间"] == DBNull.Value ? "" : Convert.ToDateTime(r["建成时间"]).Year.ToString() })
                .OrderBy(g => g.Key.status).ThenBy(g => g.Key.year)
                .Select(g => new DMAAreaOverview { completionStatus = g.Key.status, year = g.Key.year, counts = g.Count().ToString() }).ToList();
            return rs;
        }

        /// <summary>
        /// The night flow limit (控制损失) and the background leakage (背景损失) of an area.
        /// </summary>
        public Message AddLeakageToArea(int areaId, double NFMControl, double NFMBackground)
        {
            if (DmaArea(areaId) == null)
                return DmaStatus("1003", "区域不存在");
            // Both figures are overwritten with the values given. ToAreaDetail reads them back as
            // controlLoss and backgroundLoss, and Leakages shows them as alarmValue and
            // backgroundLeakage.
            DmaExecute("update CIV_DMA_AREA set 控制损失 = @control,背景损失 = @background where ID = @id", new List<SqlParameter>
            {
                new SqlParameter("@control", NFMControl), new SqlParameter("@background", NFMBackground), new SqlParameter("@id", areaId)
            }, out string errMsg);
            return string.IsNullOrEmpty(errMsg) ? JsonMessage(new Status()) : DmaStatus("1002", errMsg);
        }

        #endregion

        #region 分区传感器

        /// <summary>
        /// Shared by the single-binding calls. The area must be in use and the sensor must exist
        /// (1003), and the pair must not be bound yet (1004). The new binding's ID is returned as
        /// Status.info.
        /// </summary>
        private static Message AddSensorBinding(object areaId, string sensorId, string sensorType, string direction, string flowType, object minValue)
        {
            if (DmaArea(areaId) == null)
                return DmaStatus("1003", "区域不存在");
            if (SensorRow(sensorId, out string errMsg) == null)
                return DmaStatus("1003", "传感器不存在");
            // The duplicate check is by area and sensor only, so one sensor can be bound to
            // several areas.
            if (DBTool.ToInt(DmaScalar("select count(1) from CIV_DMA_SENSOR where 区域ID = @area and SensorID = @sensor",
                new List<SqlParameter> { new SqlParameter("@area", DBTool.ToInt(areaId)), new SqlParameter("@sensor", sensorId) }, out errMsg)) > 0)
                return DmaStatus("1004", "传感器已挂接到该区域");
            object id = DmaScalar("insert into CIV_DMA_SENSOR(区域ID,SensorID,SensorType,FlowType,计量方位,最小值) values(@area,@sensor,@type,@flow,@direction,@min);select SCOPE_IDENTITY()", new List<SqlParameter>
            {
                new SqlParameter("@area", DBTool.ToInt(areaId)), new SqlParameter("@sensor", sensorId), new SqlParameter("@type", (object)sensorType ?? ""),
                new SqlParameter("@flow", (object)flowType ?? ""), new SqlParameter("@direction", (object)direction ?? ""), new SqlParameter("@min", DBTool.ToDouble(minValue))
            }, out errMsg);
            return string.IsNullOrEmpty(errMsg) ? JsonMessage(new Status { info = DBTool.ToString(id) }) : DmaStatus("1002", errMsg);
        }

        /// <summary>
        /// Binds a sensor to an area as its flow meter (流量计), with its direction and least value.
        /// </summary>
        public Message AddDMASensorRelation(string areaId, string sensorId, string direction, string minValue)
        {
            // This path always binds as 流量计 with FlowType 瞬时, with the caller's direction and
            // least value.
            return AddSensorBinding(areaId, sensorId, "流量计", direction, "瞬时", minValue);
        }

        public Message AddDMASensorHRelation(int areaId, string sensorId, string SensorType, string direction)
        {
            // Here the caller chooses SensorType, while FlowType stays 瞬时 and the least value is
            // 0.
            return AddSensorBinding(areaId, sensorId, SensorType, direction, "瞬时", 0);
        }

        public Message DelDMASensorRelation(string id)
        {
            // Deletes by binding ID. Zero rows affected means there was no such binding (1003).
            int n = DmaExecute("delete from CIV_DMA_SENSOR where ID = @id", new List<SqlParameter> { new SqlParameter("@id", DBTool.ToInt(id)) }, out string errMsg);
            return !string.IsNullOrEmpty(errMsg) ? DmaStatus("1002", errMsg) : n == 0 ? DmaStatus("1003", "挂接不存在") : JsonMessage(new Status());
        }

        public Message DeleteDMASensorHRelation(string SensorID, string areaID)
        {
            Status status = unBindSensorToArea(DBTool.ToInt(areaID), SensorID);
            return JsonMessage(status);
        }

        public Status unBindSensorToArea(int areaID, string sensorID)
        {
            // Removes every binding of the sensor in that area. A null sensor ID is matched as the
            // empty string, and zero rows removed gives 1003.
            int n = DmaExecute("delete from CIV_DMA_SENSOR where 区域ID = @area and SensorID = @sensor",
                new List<SqlParameter> { new SqlParameter("@area", areaID), new SqlParameter("@sensor", sensorID ?? "") }, out string errMsg);
            return !string.IsNullOrEmpty(errMsg) ? new Status("1002", errMsg) : n == 0 ? new Status("1003", "挂接不存在") : new Status();
        }

        /// <summary>
        /// Binds each sensor given to its area (areaId, sensorID, SensorType, type: the direction, FlowType,
        /// minValue); all or none: one that cannot be bound refuses the list.
        /// </summary>
        public Status BindSensorToArea(List<BindSensor> bindsensor)
        {
            if (bindsensor == null || bindsensor.Count == 0)
                return new Status("1001", "挂接列表不能为空");
            // All areas and sensors are checked before anything is written, so one bad entry
            // refuses the whole list with 1003 and names the entry.
            foreach (BindSensor item in bindsensor)
            {
                if (DmaArea(item.areaId) == null)
                    return new Status("1003", "区域不存在：" + item.areaId);
                if (SensorRow(item.sensorID, out string errMsg) == null)
                    return new Status("1003", "传感器不存在：" + item.sensorID);
            }
            int count = 0;
            foreach (BindSensor item in bindsensor)
            {
                // The pair's existing binding is removed first, so posting the same pair again
                // replaces its fields instead of adding a second row. The unbind's 1003 for a new
                // pair is ignored.
                unBindSensorToArea(item.areaId, item.sensorID);
                // count adds up the rows each insert reports. The entry's type field becomes the
                // direction 计量方位.
                count += DmaExecute("insert into CIV_DMA_SENSOR(区域ID,SensorID,SensorType,FlowType,计量方位,最小值) values(@area,@sensor,@type,@flow,@direction,@min)", new List<SqlParameter>
                {
                    new SqlParameter("@area", item.areaId), new SqlParameter("@sensor", item.sensorID), new SqlParameter("@type", (object)item.SensorType ?? ""),
                    new SqlParameter("@flow", (object)item.FlowType ?? ""), new SqlParameter("@direction", (object)item.type ?? ""), new SqlParameter("@min", item.minValue)
                }, out string errMsg);
            }
            // info gives that count as text.
            return new Status { info = count.ToString() };
        }

        public Message GetDMARelatedSensor(string areaId)
        {
            DataTable dt = BoundSensors(" and d.区域ID = @area", new List<SqlParameter> { new SqlParameter("@area", DBTool.ToInt(areaId)) }, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            return JsonMessage(dt.Rows.Cast<DataRow>().Select(ToSensorInf).ToList());
        }

        /// <summary>
        /// The sensors in use that are not bound to the area.
        /// </summary>
        private static DataTable UnboundSensors(object areaId, out string errMsg)
        {
            // Runs on ScadaQuery. It lists sensors not disabled (是否停用) that have no binding to
            // this area, so a sensor bound to another area still appears. Station and type are
            // left joins, so their columns may be null.
            return ScadaQuery(@"select b.ID,b.Name,b.ShortName,b.StationID,s.Name stationName,b.SensorTypeID,t.Name sensorTypeName,s.X,s.Y,s.MinScale,s.MaxScale
                                from Sensor b left join Station s on s.ID = b.StationID left join SensorType t on t.ID = b.SensorTypeID
                                where isnull(b.是否停用,0) = 0 and b.ID not in (select SensorID from CIV_DMA_SENSOR where 区域ID = @area) order by b.ID",
                new List<SqlParameter> { new SqlParameter("@area", DBTool.ToInt(areaId)) }, out errMsg);
        }

        public Message GetDMANonRelatedSensor(string areaId)
        {
            DataTable dt = UnboundSensors(areaId, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            return JsonMessage(dt.Rows.Cast<DataRow>().Select(r => new { id = DBTool.ToString(r["ID"]), name = DBTool.ToString(r["Name"]), stationName = DBTool.ToString(r["stationName"]), sensorTypeName = DBTool.ToString(r["sensorTypeName"]) }).ToList());
        }

        /// <summary>
        /// The stations that have sensors bound to areas.
        /// </summary>
        public Message GetDMAStationList()
        {
            // Only bindings whose sensor has a station are read. They are grouped by station ID,
            // and the first row of each group gives the name and type.
            DataTable dt = BoundSensors(" and s.ID is not null", new List<SqlParameter>(), out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            return JsonMessage(dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["stationID"]))
                .Select(g => new { stationID = g.Key, stationName = DBTool.ToString(g.First()["stationName"]), stationType = DBTool.ToString(g.First()["stationTypeName"]) }).ToList());
        }

        /// <summary>
        /// The bound sensors of the stations given, with their area, direction and value now.
        /// </summary>
        public Message GetDMASensorValues(string stationIds)
        {
            var ps = new List<SqlParameter>();
            List<string> ids = SplitList(stationIds);
            // A blank list gives no station filter, so every bound sensor is returned. Otherwise
            // the in clause comes from InList over the IDs, with its parameters added to ps.
            DataTable dt = BoundSensors(ids.Count > 0 ? " and s.ID" + InList("st", ids, ps) : "", ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return DmaStatus("1002", errMsg);
            return JsonMessage(dt.Rows.Cast<DataRow>().Select(ToSensorDMA).ToList());
        }

        private static SensorDMA ToSensorDMA(DataRow r)
        {
            // alarm is LimitState's value: 0 within the limits, with 1 and 2 picking the low and
            // high limit in ToSensorInf.
            return new SensorDMA
            {
                alarm = LimitState(r["LastValue"], r["Uplimit"], r["Lowlimit"]), sensorID = DBTool.ToString(r["SensorID"]), sensorName = DBTool.ToString(r["sensorName"]),
                shortName = DBTool.ToString(r["ShortName"]), stationID = DBTool.ToInt(r["stationID"]), stationName = DBTool.ToString(r["stationName"]),
                areaName = DBTool.ToString(r["areaName"]), sensorTypeName = DBTool.ToString(r["sensorTypeName"]), unit = DBTool.ToString(r["unit"]),
                lastValue = DBTool.ToDouble(r["LastValue"]), lastTime = DBTool.ToDateString(r["LastTime"]), direction = DBTool.ToString(r["direction"]),
                stationType = DBTool.ToString(r["stationTypeName"])
            };
        }

        /// <summary>
        /// Each area of the level with each sensor bound to it (one row a sensor).
        /// </summary>
        public Results<DMAAreaDetail> GetDMASensor(string level, string stationName, int areaID)
        {
            // Gives one item per area and sensor pair. An area with no bound sensors adds nothing,
            // and an area with three adds three details.
            Results<DMAAreaDetail> rs = new Results<DMAAreaDetail>();
            DataTable areas = DmaAreas(level, null, out string errMsg);
            DataTable sensors = BoundSensors("", new List<SqlParameter>(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // An areaID of 0 or less keeps every area of the level.
            foreach (DataRow area in areas.Rows.Cast<DataRow>().Where(a => areaID <= 0 || DBTool.ToInt(a["ID"]) == areaID))
            {
                foreach (DataRow sensor in sensors.Rows.Cast<DataRow>().Where(s => DBTool.ToInt(s["areaID"]) == DBTool.ToInt(area["ID"])))
                {
                    DMAAreaDetail detail = ToAreaDetail(area);
                    detail.dmaSensorInf = ToSensorInf(sensor);
                    rs.getMe.Add(detail);
                }
            }
            return rs;
        }

        /// <summary>
        /// The sensors that the area has not bound, each as the area's row with that sensor.
        /// </summary>
        public Results<DMAAreaDetail> GetDMANonHSensor(int areaID)
        {
            Results<DMAAreaDetail> rs = new Results<DMAAreaDetail>();
            DataRow area = DmaArea(areaID);
            if (area == null)
            {
                rs.say = new Status("1003", "区域不存在");
                return rs;
            }
            DataTable dt = UnboundSensors(areaID, out string errMsg);
            foreach (DataRow r in dt.Rows)
            {
                DMAAreaDetail detail = ToAreaDetail(area);
                // Each unbound sensor gives a new detail of the area, holding that sensor's id,
                // name, station and type name. The type name goes into SensorType.
                detail.dmaSensorInf = new DMASensorInf { id = DBTool.ToString(r["ID"]), Name = DBTool.ToString(r["Name"]), stationName = DBTool.ToString(r["stationName"]), SensorType = DBTool.ToString(r["sensorTypeName"]) };
                rs.getMe.Add(detail);
            }
            return rs;
        }

        /// <summary>
        /// The area's bound sensors by their kind (SensorType).
        /// </summary>
        public Results<SensorType> GetAreaSensorTypeByID(int areaIDForSensor)
        {
            Results<SensorType> rs = new Results<SensorType>();
            DataTable dt = BoundSensors(" and d.区域ID = @area", new List<SqlParameter> { new SqlParameter("@area", areaIDForSensor) }, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Groups the bindings by their SensorType, such as 流量计 or 压力计. Each group lists
            // binding ID, sensor, direction and least value.
            rs.getMe = dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["SensorType"])).Select(g => new SensorType
            {
                senrsorTypeName = g.Key,
                senrsorTypeDetailList = g.Select(r => new SenrsorTypeDetail
                {
                    id = DBTool.ToInt(r["bindID"]), areaId = areaIDForSensor, SensorID = DBTool.ToString(r["SensorID"]), MeteringPosition = DBTool.ToString(r["direction"]),
                    minValue = DBTool.ToDouble(r["minValue"]), sensorType = DBTool.ToString(r["SensorType"])
                }).ToList()
            }).ToList();
            return rs;
        }

        /// <summary>
        /// The stations of the area's bound sensors, each with those sensors.
        /// </summary>
        public Results<StationDMA> GetStationListForTipDMA(int areaIDForSensor)
        {
            Results<StationDMA> rs = new Results<StationDMA>();
            // Sensors without a station are left out, since StationsOf groups by station.
            DataTable dt = BoundSensors(" and d.区域ID = @area and s.ID is not null", new List<SqlParameter> { new SqlParameter("@area", areaIDForSensor) }, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe = StationsOf(dt);
            return rs;
        }

        /// <summary>
        /// Groups the bound rows by station, reads each station row once through ScadaQuery for its
        /// position and scale, and gives the station its sensors through ToSensorDMA.
        /// </summary>
        private static List<StationDMA> StationsOf(DataTable bound)
        {
            return bound.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToInt(r["stationID"])).Select(g =>
            {
                // The station has to exist in SCADA, since Rows[0] is read.
                DataRow station = ScadaQuery("select * from Station where ID = @id", new List<SqlParameter> { new SqlParameter("@id", g.Key) }, out string errMsg).Rows[0];
                return new StationDMA
                {
                    stationID = g.Key, stationName = DBTool.ToString(station["Name"]), stationTypeID = DBTool.ToString(station["StationTypeID"]), address = DBTool.ToString(station["Address"]),
                    minScale = DBTool.ToDouble(station["MinScale"]), maxScale = DBTool.ToDouble(station["MaxScale"]), width = DBTool.ToInt(station["Width"]), height = DBTool.ToInt(station["Height"]),
                    x = DBTool.ToDouble(station["X"]), y = DBTool.ToDouble(station["Y"]), sensorDMA = g.Select(ToSensorDMA).ToList()
                };
            }).ToList();
        }

        public Results<AreaAttachSensor> GetAreaListAttachSensor(string level)
        {
            Results<AreaAttachSensor> rs = new Results<AreaAttachSensor>();
            DataTable areas = DmaAreas(level, null, out string errMsg);
            DataTable sensors = BoundSensors(" and s.ID is not null", new List<SqlParameter>(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            foreach (DataRow area in areas.Rows)
            {
                // The area detail is copied into AreaAttachSensor through a JSON round trip, so
                // fields with the same names carry over.
                AreaAttachSensor item = JsonConvert.DeserializeObject<AreaAttachSensor>(JsonConvert.SerializeObject(ToAreaDetail(area)));
                // Clone keeps the columns but no rows. ImportRow then copies in only this area's
                // rows, so StationsOf sees just this area's stations.
                DataTable mine = sensors.Clone();
                foreach (DataRow r in sensors.Rows.Cast<DataRow>().Where(s => DBTool.ToInt(s["areaID"]) == item.id))
                    mine.ImportRow(r);
                item.stationDMA = StationsOf(mine);
                rs.getMe.Add(item);
            }
            return rs;
        }

        /// <summary>
        /// The bound sensors past their limits now, a page of them.
        /// </summary>
        public Results<DMASensorInf> GetAlarmList(int pageSize, int pageIndex)
        {
            Results<DMASensorInf> rs = new Results<DMASensorInf>();
            DataTable dt = BoundSensors("", new List<SqlParameter>(), out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Every bound sensor is mapped, and those whose flag is not 0 are kept.
            List<DMASensorInf> alarms = dt.Rows.Cast<DataRow>().Select(ToSensorInf).Where(s => s.flag != "0").ToList();
            rs.totalRcdNum = alarms.Count;
            rs.currentPageIndex = pageIndex;
            // Paging follows the same rule as BalancePage: both values above zero, or else the
            // whole list.
            rs.getMe = pageSize > 0 && pageIndex > 0 ? alarms.Skip(pageSize * (pageIndex - 1)).Take(pageSize).ToList() : alarms;
            return rs;
        }

        #endregion

        #region 流量与夜间最小流量

        /// <summary>
        /// The area's net flow at each reading time of its flow meters (入口 in, 出口 out) in the period,
        /// from the day tables.
        /// </summary>
        private static List<HisSensorItem> NetFlow(object areaId, DateTime from, DateTime to)
        {
            // Only the area's 流量计 bindings count toward the net flow.
            DataTable dt = BoundSensors(" and d.区域ID = @area and d.SensorType = '流量计'", new List<SqlParameter> { new SqlParameter("@area", DBTool.ToInt(areaId)) }, out string errMsg);
            var net = new SortedDictionary<string, double>();
            foreach (DataRow r in dt.Rows)
            {
                // 出口 readings are subtracted and all others are added. An inlet at 120 and an
                // outlet at 30 at the same time give a net of 90.
                double sign = DBTool.ToString(r["direction"]) == "出口" ? -1 : 1;
                foreach (HisSensorItem v in DayReadings(DBTool.ToString(r["SensorID"]), from, to))
                    net[v.PT] = (net.ContainsKey(v.PT) ? net[v.PT] : 0) + sign * v.PV;
            }
            // SortedDictionary orders the sums by PT as text, and each sum is rounded to four
            // decimals.
            return net.Select(p => new HisSensorItem { PT = p.Key, PV = Math.Round(p.Value, 4) }).ToList();
        }

        /// <summary>
        /// For each day of the period, the area's least net flow within the night window (stTime-eTime).
        /// </summary>
        public Message NightMinFlowAnaly(string areaId, string stDate, string eDate, string stTime, string eTime)
        {
            if (DmaArea(areaId) == null)
                return DmaStatus("1003", "区域不存在");
            // The dates and both window times must parse, otherwise the result is 1001.
            if (!DateTime.TryParse(stDate, out DateTime from) || !DateTime.TryParse(eDate, out DateTime to) || !TimeSpan.TryParse(stTime, out TimeSpan st) || !TimeSpan.TryParse(eTime, out TimeSpan et))
                return DmaStatus("1001", "日期或时段无效");
            var days = new List<object>();
            // Covers each day from the start date's day to the end date's day, both included.
            for (DateTime day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                // NetFlow runs once per day over day+stTime to day+eTime, and the smallest net
                // value and its time are kept. A day with no readings adds nothing.
                HisSensorItem least = NetFlow(areaId, day + st, day + et).OrderBy(v => v.PV).FirstOrDefault();
                if (least != null)
                    days.Add(new { date = day.ToString("yyyy-MM-dd"), minFlow = least.PV, time = least.PT });
            }
            return JsonMessage(days);
        }

        /// <summary>
        /// A day's least reading of each of the area's flow meters within the night window.
        /// </summary>
        public Results<DMASensorInf> NightMinFlowAnal(string areaId, string SDt, string STm, string ETm)
        {
            Results<DMASensorInf> rs = new Results<DMASensorInf>();
            if (!DateTime.TryParse(SDt, out DateTime day) || !TimeSpan.TryParse(STm, out TimeSpan st) || !TimeSpan.TryParse(ETm, out TimeSpan et))
            {
                rs.say = new Status("1001", "日期或时段无效");
                return rs;
            }
            DataTable dt = BoundSensors(" and d.区域ID = @area and d.SensorType = '流量计'", new List<SqlParameter> { new SqlParameter("@area", DBTool.ToInt(areaId)) }, out string errMsg);
            foreach (DataRow r in dt.Rows)
            {
                // This is each flow meter's own least reading, not the net flow. A meter with no
                // readings keeps an empty value and time. The area itself is not checked here.
                HisSensorItem least = DayReadings(DBTool.ToString(r["SensorID"]), day.Date + st, day.Date + et).OrderBy(v => v.PV).FirstOrDefault();
                DMASensorInf inf = ToSensorInf(r);
                inf.currentValue = least == null ? "" : least.PV.ToString();
                inf.startTime = least == null ? "" : least.PT;
                rs.getMe.Add(inf);
            }
            return rs;
        }

        /// <summary>
        /// For each day of the period, the area's least net flow and when it was.
        /// </summary>
        public Results<DMASensorInf> AreaMinFlowAnal(string areaId, string startDate, string endDate)
        {
            Results<DMASensorInf> rs = new Results<DMASensorInf>();
            DataRow area = DmaArea(areaId);
            if (area == null || !DateTime.TryParse(startDate, out DateTime from) || !DateTime.TryParse(endDate, out DateTime to))
            {
                rs.say = new Status("1001", "区域或日期无效");
                return rs;
            }
            for (DateTime day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                // The window is the whole day, from midnight to 23:59:59.
                HisSensorItem least = NetFlow(areaId, day, day.AddDays(1).AddSeconds(-1)).OrderBy(v => v.PV).FirstOrDefault();
                if (least != null)
                    rs.getMe.Add(new DMASensorInf { id = DBTool.ToString(areaId), areaName = DBTool.ToString(area["区域名称"]), SensorType = "流量计", currentValue = least.PV.ToString(), startTime = least.PT, MinValue = least.PV });
            }
            return rs;
        }

        /// <summary>
        /// A flow meter's readings within the day window (STm-ETm) of each day of the period.
        /// </summary>
        public Results<DMASensorInf> RealTimeFlow(string sensorID, string startDate, string endDate, string STm, string ETm, string areaID)
        {
            Results<DMASensorInf> rs = new Results<DMASensorInf>();
            if (!DateTime.TryParse(startDate, out DateTime from) || !DateTime.TryParse(endDate, out DateTime to))
            {
                rs.say = new Status("1001", "日期无效");
                return rs;
            }
            // A missing or unparsable window time defaults to the whole day, 00:00 to 23:59:59.
            TimeSpan st = TimeSpan.TryParse(STm, out st) ? st : TimeSpan.Zero, et = TimeSpan.TryParse(ETm, out et) ? et : new TimeSpan(23, 59, 59);
            // @area is always added, but the clause uses it only when areaID is given. With no
            // areaID, any binding of the sensor is taken, and the first row supplies the area
            // fields.
            DataTable dt = BoundSensors(" and d.SensorID = @sensor" + (string.IsNullOrWhiteSpace(areaID) ? "" : " and d.区域ID = @area"),
                new List<SqlParameter> { new SqlParameter("@sensor", sensorID ?? ""), new SqlParameter("@area", DBTool.ToInt(areaID)) }, out string errMsg);
            // A sensor with no binding, or one bound only to deleted areas, gives 1003.
            if (dt == null || dt.Rows.Count == 0)
            {
                rs.say = new Status("1003", "传感器未挂接到区域");
                return rs;
            }
            for (DateTime day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                foreach (HisSensorItem v in DayReadings(sensorID, day + st, day + et))
                {
                    // Each reading gets its own DMASensorInf built from the binding row, with the
                    // reading's value and time.
                    DMASensorInf inf = ToSensorInf(dt.Rows[0]);
                    inf.currentValue = v.PV.ToString();
                    inf.startTime = v.PT;
                    rs.getMe.Add(inf);
                }
            }
            return rs;
        }

        /// <summary>
        /// Passes straight through to Product.GetHistoryScada with the sensor and the two times.
        /// </summary>
        public HistoryScadaData GetHistoryDMA(string sensorID, string startTime, string endTime)
        {
            return Product.GetHistoryScada(sensorID, startTime, endTime, 0);
        }

        /// <summary>
        /// A meter's use by spans of interval days (1 when unset): the last cumulative reading of each span
        /// less the one before it.
        /// </summary>
        public Message GetSensorAccountList(string sensorID, string startTime, string endTime, string interval)
        {
            // Both times must parse and from must not be later than to, otherwise the result is
            // 1001. The sensor must exist (1003).
            if (!DateTime.TryParse(startTime, out DateTime from) || !DateTime.TryParse(endTime, out DateTime to) || from > to)
                return DmaStatus("1001", "时间范围无效");
            if (SensorRow(sensorID, out string errMsg) == null)
                return DmaStatus("1003", "传感器不存在");
            // Max keeps the span at least one day, so 0 or a negative interval means daily spans.
            int days = Math.Max(1, DBTool.ToInt(interval));
            var uses = new List<object>();
            // The last reading of the day before the start is the baseline for the first span.
            // Without one, the first span reports 0.
            HisSensorItem before = DayReadings(sensorID, from.Date.AddDays(-1), from.Date.AddSeconds(-1)).LastOrDefault();
            for (DateTime day = from.Date; day <= to.Date; day = day.AddDays(days))
            {
                // A span runs from day to the second before day plus the interval. Its use is its
                // last reading minus the previous kept reading: with interval 7 and last readings
                // of 1500 and then 1620, the span's value is 120.
                HisSensorItem last = DayReadings(sensorID, day, day.AddDays(days).AddSeconds(-1)).LastOrDefault();
                // A span with no readings is skipped, so the next span is measured from the last
                // reading found, and its value covers the skipped days as well.
                if (last == null)
                    continue;
                uses.Add(new { time = day.ToString("yyyy-MM-dd"), value = before == null ? 0 : Math.Round(last.PV - before.PV, 4) });
                before = last;
            }
            return JsonMessage(uses);
        }

        #endregion

        #region 漏损与交叉点

        /// <summary>
        /// The areas of a level with their water balance of the month (time, yyyy-MM): supply, registered use,
        /// background and target leakage and the actual leakage (supply less registered use).
        /// </summary>
        private static List<DMAAreaDetail> Leakages(IEnumerable<DataRow> areas, string time, out string errMsg)
        {
            errMsg = "";
            // An unparsable time means the current month; either way the date is moved to the
            // first day of its month.
            DateTime month = DateTime.TryParse(time, out month) ? new DateTime(month.Year, month.Month, 1) : new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            DataTable balance = DmaQuery("select * from CIV_DMA_WATER_BALANCE where isnull(是否删除,0) = 0 and 年月 = @month",
                new List<SqlParameter> { new SqlParameter("@month", month.ToString("yyyy-MM")) }, out errMsg);
            var list = new List<DMAAreaDetail>();
            foreach (DataRow area in areas)
            {
                DMAAreaDetail detail = ToAreaDetail(area);
                // Each area is matched to the month's balance row by AreaID. Without a row,
                // supply, registered use and actualLeakage are not set here.
                DataRow b = balance == null ? null : balance.Rows.Cast<DataRow>().FirstOrDefault(r => DBTool.ToInt(r["AreaID"]) == detail.id);
                detail.monthDate = month.ToString("yyyy-MM");
                if (b != null)
                {
                    detail.supplyWaterTotal = DBTool.ToDouble(b["供水总量"]);
                    detail.registeredTotal = DBTool.ToDouble(b["注册总量"]);
                    // actualLeakage is supply minus registered use, rounded to three places: 1000
                    // supplied and 850 registered give 150.
                    detail.actualLeakage = Math.Round(detail.supplyWaterTotal - detail.registeredTotal, 3);
                }
                detail.backgroundLeakage = detail.backgroundLoss;
                // The target rate is a percentage turned into a volume: 1000 supplied at a rate of
                // 12 gives 120.
                detail.targetLeakage = Math.Round(detail.supplyWaterTotal * detail.targetLeakageRate / 100, 3);
                // alarmValue shows 控制损失, the figure that AddLeakageToArea stores.
                detail.alarmValue = detail.controlLoss;
                list.Add(detail);
            }
            return list;
        }

        public Results<DMAAreaDetail> GetLeakageCalculationData(string level, string time)
        {
            Results<DMAAreaDetail> rs = new Results<DMAAreaDetail>();
            DataTable areas = DmaAreas(level, null, out string errMsg);
            // Leakages runs only when the areas loaded, and its own errMsg replaces the earlier
            // one.
            if (string.IsNullOrEmpty(errMsg))
                rs.getMe = Leakages(areas.Rows.Cast<DataRow>(), time, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                rs.say = new Status("1002", errMsg);
            return rs;
        }

        public Results<DMAAreaDetail> GetAreaLeakageCalculationData(string areaIdList, string time)
        {
            Results<DMAAreaDetail> rs = new Results<DMAAreaDetail>();
            List<string> ids = SplitList(areaIdList);
            if (ids.Count == 0)
            {
                rs.say = new Status("1001", "区域不能为空");
                return rs;
            }
            DataTable areas = DmaAreas(null, null, out string errMsg);
            if (string.IsNullOrEmpty(errMsg))
                rs.getMe = Leakages(areas.Rows.Cast<DataRow>().Where(a => ids.Contains(DBTool.ToString(a["ID"]))), time, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                rs.say = new Status("1002", errMsg);
            return rs;
        }

        /// <summary>
        /// The areas of a level with their crossing points (CIV_DMA_CROSSPOINT: where pipes cross the area's
        /// boundary), one row a point.
        /// </summary>
        public Results<DMAAreaDetail> GetDMACross(string level, string stationName)
        {
            Results<DMAAreaDetail> rs = new Results<DMAAreaDetail>();
            DataTable areas = DmaAreas(level, null, out string errMsg);
            // All crossing points are read once and matched to the areas in memory.
            DataTable points = DmaQuery("select * from CIV_DMA_CROSSPOINT order by ID", new List<SqlParameter>(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            foreach (DataRow area in areas.Rows)
            {
                // Gives one detail per crossing point; areas without points add nothing.
                foreach (DataRow p in points.Rows.Cast<DataRow>().Where(p => DBTool.ToInt(p["AreaID"]) == DBTool.ToInt(area["ID"])))
                {
                    DMAAreaDetail detail = ToAreaDetail(area);
                    detail.dmaCrossPointDetail = new DMACrossPointDetail
                    {
                        id = DBTool.ToInt(p["ID"]), areaId = DBTool.ToInt(p["AreaID"]), coordinate = DBTool.ToString(p["Coordinate"]),
                        caliber = DBTool.ToString(p["Caliber"]), direction = DBTool.ToString(p["Direction"])
                    };
                    rs.getMe.Add(detail);
                }
            }
            return rs;
        }

        #endregion

        #region 水表挂接

        /// <summary>
        /// Binds (operType add, or empty) or unbinds (delete) each meter's user to its area: WaterMeterInfo.AreaID.
        /// </summary>
        public Status BindUserToArea(List<BindUserToAreaValue> BindUserToArea)
        {
            if (BindUserToArea == null || BindUserToArea.Count == 0)
                return new Status("1001", "挂接列表不能为空");
            int count = 0;
            foreach (BindUserToAreaValue item in BindUserToArea)
            {
                // Only operType delete unbinds; any other value, empty included, binds.
                bool unbind = item.operType == "delete";
                // Only a bind needs the area to be in use.
                if (!unbind && DmaArea(item.areaId) == null)
                    return new Status("1003", "区域不存在：" + item.areaId);
                // Every meter row of the user is updated, so n may be more than one. AreaID is
                // written as text, or as null when unbinding.
                int n = DmaExecute("update WaterMeterInfo set AreaID = @area where UserID = @user", new List<SqlParameter>
                {
                    new SqlParameter("@area", unbind ? (object)DBNull.Value : item.areaId.ToString()), new SqlParameter("@user", item.userid ?? "")
                }, out string errMsg);
                // The first error or unknown user stops the loop, and earlier entries stay
                // changed. count is the total number of rows changed.
                if (!string.IsNullOrEmpty(errMsg))
                    return new Status("1002", errMsg);
                if (n == 0)
                    return new Status("1003", "水表用户不存在：" + item.userid);
                count += n;
            }
            return new Status { info = count.ToString() };
        }

        /// <summary>
        /// The meters (WaterMeterInfo): queryState 已挂接 those bound (to AreaID when given), 未挂接 those not;
        /// queryInfo a text in the user number, address or meter name; isPage true pages them.
        /// </summary>
        public Results<BindUserToArea> queryBindUser(int pageNumber, int pageSize, string queryState, int id, int userID, int AreaID, string queryInfo, string area, string areaInfo, string isPage)
        {
            Results<BindUserToArea> rs = new Results<BindUserToArea>();
            var ps = new List<SqlParameter>();
            // MeterFilter adds the state and text filters, and id and userID narrow the list
            // further.
            string where = MeterFilter(queryState, AreaID, queryInfo, ps);
            if (id > 0)
            {
                where += " and ID = @id";
                ps.Add(new SqlParameter("@id", id));
            }
            if (userID > 0)
            {
                where += " and UserID = @userID";
                ps.Add(new SqlParameter("@userID", userID.ToString()));
            }
            DataTable dt = DmaQuery("select * from WaterMeterInfo where 1=1" + where + " order by ID", ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // An AreaID that is null or empty text becomes -1.
            List<BindUserToArea> list = dt.Rows.Cast<DataRow>().Select(r => new BindUserToArea
            {
                id = DBTool.ToInt(r["ID"]), userID = DBTool.ToString(r["UserID"]), OpenAccountDate = DBTool.ToString(r["OpenAccountDate"]), PhoneNumber = DBTool.ToString(r["PhoneNumber"]),
                Address = DBTool.ToString(r["Address"]), MeterName = DBTool.ToString(r["MeterName"]), WaterNature = DBTool.ToString(r["WaterNature"]), Type = DBTool.ToString(r["Type"]),
                AreaID = r["AreaID"] == DBNull.Value || DBTool.ToString(r["AreaID"]) == "" ? -1 : DBTool.ToInt(r["AreaID"]), X = DBTool.ToDouble(r["X"]), Y = DBTool.ToDouble(r["Y"]),
                queryState = queryState, pageNumber = pageNumber, pageSize = pageSize
            }).ToList();
            rs.totalRcdNum = list.Count;
            rs.currentPageIndex = pageNumber;
            // Paging here also needs isPage to be exactly the text true; otherwise every row is
            // returned.
            rs.getMe = isPage == "true" && pageSize > 0 && pageNumber > 0 ? list.Skip(pageSize * (pageNumber - 1)).Take(pageSize).ToList() : list;
            return rs;
        }

        private static string MeterFilter(string queryState, int areaID, string queryInfo, List<SqlParameter> ps)
        {
            string where = "";
            // Unknown or blank states add no binding filter.
            if (queryState == "已挂接")
            {
                where += " and AreaID is not null and AreaID <> ''" + (areaID > 0 ? " and AreaID = @area" : "");
                // @area is added whenever the state is 已挂接, even when areaID is 0 and the clause
                // does not use it.
                ps.Add(new SqlParameter("@area", areaID.ToString()));
            }
            else if (queryState == "未挂接")
                where += " and (AreaID is null or AreaID = '')";
            if (!string.IsNullOrWhiteSpace(queryInfo))
            {
                where += " and (convert(varchar(50),UserID) like @info or Address like @info or MeterName like @info)";
                // queryInfo is wrapped in % for a contains match on the user number, the address
                // or the meter name.
                ps.Add(new SqlParameter("@info", "%" + queryInfo + "%"));
            }
            return where;
        }

        public Results<BindUserToAreaID> queryBindUserID(int pageNumber, int pageSize, string queryState, int SensorID, string queryContent, string Type, int AreaID)
        {
            Results<BindUserToAreaID> rs = new Results<BindUserToAreaID>();
            var ps = new List<SqlParameter>();
            // A blank queryState defaults to 未挂接, so only unbound users are listed.
            DataTable dt = DmaQuery("select UserID from WaterMeterInfo where 1=1" + MeterFilter(string.IsNullOrEmpty(queryState) ? "未挂接" : queryState, AreaID, queryContent, ps) + " order by ID", ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            List<BindUserToAreaID> list = dt.Rows.Cast<DataRow>().Select(r => new BindUserToAreaID { userID = DBTool.ToString(r["UserID"]) }).ToList();
            rs.totalRcdNum = list.Count;
            rs.getMe = pageSize > 0 && pageNumber > 0 ? list.Skip(pageSize * (pageNumber - 1)).Take(pageSize).ToList() : list;
            return rs;
        }

        /// <summary>
        /// The sensors with their binding: queryState 已挂接 those bound (to AreaID when given), 未挂接 those
        /// not; Type a sensor type's name; queryContent a text in the sensor's or station's name.
        /// </summary>
        public Results<BindSensorToArea> queryBindSensor(int pageNumber, int pageSize, string queryState, int SensorID, string queryContent, string Type, int AreaID)
        {
            Results<BindSensorToArea> rs = new Results<BindSensorToArea>();
            var ps = new List<SqlParameter>();
            string where = "";
            // 已挂接 means a binding row joined, and 未挂接 means none did.
            if (queryState == "已挂接")
                where += " and d.ID is not null" + (AreaID > 0 ? " and d.区域ID = @area" : "");
            else if (queryState == "未挂接")
                where += " and d.ID is null";
            // @area is always added, but only the 已挂接 clause with AreaID above zero uses it.
            ps.Add(new SqlParameter("@area", AreaID));
            if (SensorID > 0)
            {
                where += " and b.ID = @sensor";
                ps.Add(new SqlParameter("@sensor", SensorID.ToString()));
            }
            if (!string.IsNullOrWhiteSpace(Type))
            {
                where += " and t.Name = @type";
                ps.Add(new SqlParameter("@type", Type));
            }
            if (!string.IsNullOrWhiteSpace(queryContent))
            {
                where += " and (b.Name like @content or s.Name like @content)";
                ps.Add(new SqlParameter("@content", "%" + queryContent + "%"));
            }
            // Starts from the sensors not disabled and left-joins their bindings. A sensor bound
            // to several areas appears once per binding, and an unbound sensor appears once with
            // null binding columns.
            DataTable dt = ScadaQuery(@"select b.ID,b.Name,b.ShortName,b.StationID,b.SensorTypeID,s.Name stationName,t.Name sensorTypeName,s.X,s.Y,s.MinScale,s.MaxScale,
                                        d.ID bindID,d.区域ID,d.FlowType,d.计量方位,d.最小值,d.SensorType
                                    from Sensor b
                                    left join Station s on s.ID = b.StationID
                                    left join SensorType t on t.ID = b.SensorTypeID
                                    left join CIV_DMA_SENSOR d on d.SensorID = b.ID
                                    where isnull(b.是否停用,0) = 0" + where + " order by b.ID", ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Each row's queryState comes from whether a binding joined, and PointTabID is the
            // binding's ID. 计量方位 goes into type.
            List<BindSensorToArea> list = dt.Rows.Cast<DataRow>().Select(r => new BindSensorToArea
            {
                SensorID = DBTool.ToString(r["ID"]), StationID = DBTool.ToInt(r["StationID"]), SensorTypeID = DBTool.ToInt(r["SensorTypeID"]),
                AreaID = r["区域ID"] == DBNull.Value ? -1 : DBTool.ToInt(r["区域ID"]), X = DBTool.ToFloat(r["X"]), Y = DBTool.ToFloat(r["Y"]),
                MinScale = DBTool.ToFloat(r["MinScale"]), MaxScale = DBTool.ToFloat(r["MaxScale"]), minValue = DBTool.ToInt(r["最小值"]),
                StationName = DBTool.ToString(r["stationName"]), SensorTypeName = DBTool.ToString(r["sensorTypeName"]), FlowType = DBTool.ToString(r["FlowType"]),
                type = DBTool.ToString(r["计量方位"]), queryState = r["bindID"] == DBNull.Value ? "未挂接" : "已挂接", PointTabID = DBTool.ToInt(r["bindID"]),
                sensorName = DBTool.ToString(r["Name"]), shortName = DBTool.ToString(r["ShortName"]), sensorType = DBTool.ToString(r["SensorType"]),
                pageNumber = pageNumber, pageSize = pageSize
            }).ToList();
            rs.totalRcdNum = list.Count;
            // totalRcdNum counts every row, and the page follows the both-above-zero rule.
            rs.getMe = pageSize > 0 && pageNumber > 0 ? list.Skip(pageSize * (pageNumber - 1)).Take(pageSize).ToList() : list;
            return rs;
        }

        /// <summary>
        /// Keeps the bindings made on the map or by area (CIV_DMA_BIND_HISTORY), each with its time; answers
        /// the number kept, or the error.
        /// </summary>
        public string BindUserHistory(List<BindUser> binduser)
        {
            if (binduser == null || binduser.Count == 0)
                return "挂接记录不能为空";
            // All entries in one call share a single timestamp.
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (BindUser item in binduser)
            {
                DmaExecute(@"insert into CIV_DMA_BIND_HISTORY(UserID,UserName,BindType,BindLayer,BindUserNum,BindEquipNum,BindDatetime)
                                values(@user,@name,@type,@layer,@users,@equips,@now)", new List<SqlParameter>
                {
                    new SqlParameter("@user", (object)item.userId ?? ""), new SqlParameter("@name", (object)item.userName ?? ""), new SqlParameter("@type", (object)item.bindType ?? ""),
                    new SqlParameter("@layer", (object)item.bindLayer ?? ""), new SqlParameter("@users", (object)item.bindUserNum ?? ""), new SqlParameter("@equips", (object)item.bindEquipNum ?? ""),
                    new SqlParameter("@now", now)
                }, out string errMsg);
                // The first failing insert stops the loop and returns its message; earlier entries
                // stay written.
                if (!string.IsNullOrEmpty(errMsg))
                    return errMsg;
            }
            // Success returns the number of entries as text.
            return binduser.Count.ToString();
        }

        public Results<BindUser.bindHistory> GetBindUserHistory(string startTime, string endTime)
        {
            Results<BindUser.bindHistory> rs = new Results<BindUser.bindHistory>();
            var ps = new List<SqlParameter>();
            string where = "";
            // The times are passed as the text given and compared with BindDatetime. Either bound
            // may be left blank.
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                where += " and BindDatetime >= @from";
                ps.Add(new SqlParameter("@from", startTime));
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                where += " and BindDatetime <= @to";
                ps.Add(new SqlParameter("@to", endTime));
            }
            // Newest first, with ties broken by the higher ID.
            DataTable dt = DmaQuery("select * from CIV_DMA_BIND_HISTORY where 1=1" + where + " order by BindDatetime desc,ID desc", ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe = dt.Rows.Cast<DataRow>().Select(r => new BindUser.bindHistory
            {
                id = DBTool.ToInt(r["ID"]), userId = DBTool.ToString(r["UserID"]), userName = DBTool.ToString(r["UserName"]), bindType = DBTool.ToString(r["BindType"]),
                bindLayer = DBTool.ToString(r["BindLayer"]), bindUserNum = DBTool.ToString(r["BindUserNum"]), bindEquipNum = DBTool.ToString(r["BindEquipNum"]),
                bindDatatime = DBTool.ToDateString(r["BindDatetime"])
            }).ToList();
            return rs;
        }

        #endregion
    }
}
