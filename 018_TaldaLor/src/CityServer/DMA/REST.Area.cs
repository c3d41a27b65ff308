/*
 * Serves the district (DMA) operations of the REST service from two databases: the district tables
 * through DataBaseHelper's calls without a connection string, and the SCADA readings through
 * ConnectionStringManager.SCADAConnectionString. P, Table and ScadaTable build parameters and turn
 * the helper's error text into exceptions. Most public methods catch those exceptions and map them
 * to Status codes: -1001 for rejected input or missing rows, -1002 for database or runtime
 * failures. Districts are soft-deleted through 是否删除, which nearly every read filters on. Flow and
 * pressure curves come from the per-day HISyyyyMMdd tables, signed by each sensor's inlet or
 * outlet position, and the daily, hourly-distribution and comparison results are built on those
 * curves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using Newtonsoft.Json;
using NPOI.SS.UserModel;

namespace CityServer.DMA
{
    /// <summary>
    /// The operations of IREST and the helpers of the other REST files that the part declares and
    /// calls but does not hold, written from their callers: the district tree in CIV_DMA_AREA, the
    /// sensors bound to a district in CIV_DMA_SENSOR (readings in the SCADA database: HISyyyyMMdd,
    /// hourcachedata, daycachedata), the daily and monthly statistics, the water balance and the
    /// evaluation indexes.
    /// </summary>
    public partial class REST : IREST
    {
        private static SqlParameter P(string name, object value)
        {
            // A null value becomes DBNull.Value so the parameter is sent as SQL NULL. ADO.NET
            // treats a parameter whose Value is null as not supplied.
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        private static DataTable Table(string sql, params SqlParameter[] ps)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ps, out err);
            // A non-empty error string is raised as an exception with the same message. Methods
            // with a catch report it as -1002; the others let it reach the caller.
            if (!string.IsNullOrEmpty(err)) { throw new Exception(err); }
            return dt;
        }

        private static DataTable ScadaTable(string sql, params SqlParameter[] ps)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, ps, out err);
            if (!string.IsNullOrEmpty(err)) { throw new Exception(err); }
            return dt;
        }

        /// <summary>The districts of a level (一级 to 四级, 全部 or blank for all, anything else the leaves),
        /// with their child count, parent name and level; where is appended and names the rows cte.</summary>
        private string FormatSqlByLevel(string level, string where = "")
        {
            if (string.IsNullOrWhiteSpace(level)) { level = "全部"; }
            string filter;
            switch (level)
            {
                case "全部": filter = "1=1"; break;
                case "一级": filter = "cte.level=1"; break;
                case "二级": filter = "cte.level=2"; break;
                case "三级": filter = "cte.level=3"; break;
                case "四级": filter = "cte.level=4"; break;
                // Any label not listed above, a misspelt one included, falls here and selects the
                // districts with no live children instead of failing.
                default: filter = "(x.childNum is null or x.childNum=0)"; break;
            }
            // The recursion starts only at rows whose ParentID is -1 and joins only undeleted
            // children. A district whose parent is deleted or missing therefore gets no level and
            // is left out of every level, 全部 included.
            return @";WITH cte AS (SELECT *,1 AS level FROM CIV_DMA_AREA WHERE ParentID=-1 and 是否删除<>1 UNION ALL SELECT CIV_DMA_AREA.*,cte.level+1 FROM CIV_DMA_AREA JOIN cte ON cte.Id = CIV_DMA_AREA.ParentID where CIV_DMA_AREA.是否删除<>1)
                SELECT cte.*,x.childNum,k.区域名称 ParentName FROM cte
                left join (select ParentID,count(*) childNum from CIV_DMA_AREA where 是否删除<>1 group by ParentID) x on cte.ID=x.ParentID
                left join (select ID,区域名称 from CIV_DMA_AREA where 是否删除<>1) k on cte.ParentID=k.ID
                WHERE " + filter + " " + (where ?? "") + " order by cte.排序,cte.ID";
        }

        /// <summary>
        /// The level column exists only in FormatSqlByLevel's rows. Rows from
        /// QueryChildrenByParentID lack it and get level 0. A null 建成时间 becomes an empty string.
        /// </summary>
        private static DMABaseData ToBaseData(DataRow r)
        {
            return new DMABaseData
            {
                id = DBTool.ToString(r["ID"]),
                areaName = DBTool.ToString(r["区域名称"]),
                geometry = DBTool.ToString(r["Geometry"]),
                parentId = DBTool.ToString(r["ParentID"]),
                parentName = DBTool.ToString(r["ParentName"]),
                userNum = DBTool.ToInt(r["用户数量"]),
                buildTime = r["建成时间"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(r["建成时间"]).ToString("yyyy-MM-dd"),
                pipeLength = DBTool.ToDouble(r["管网长度"]),
                childNum = DBTool.ToInt(r["childNum"]),
                completionStatus = DBTool.ToString(r["完成状态"]),
                mainPipeLength = DBTool.ToDouble(r["干管长度"]),
                serviceBranchPipeNum = DBTool.ToInt(r["服务支管个数"]),
                level = r.Table.Columns.Contains("level") ? DBTool.ToInt(r["level"]) : 0
            };
        }

        /// <summary>
        /// Children are not filled here; GetDMAreasTree and QueryDMAInfo set them after mapping.
        /// </summary>
        private static DMAreaItem ToAreaItem(DataRow r)
        {
            return new DMAreaItem
            {
                id = DBTool.ToString(r["ID"]),
                parentId = DBTool.ToString(r["ParentID"]),
                parentName = DBTool.ToString(r["ParentName"]),
                areaName = DBTool.ToString(r["区域名称"]),
                geometry = DBTool.ToString(r["Geometry"]),
                completionStatus = DBTool.ToString(r["完成状态"]),
                userNum = DBTool.ToInt(r["用户数量"]),
                dutyPerson = DBTool.ToString(r["负责人"]),
                buildTime = r["建成时间"].Equals(DBNull.Value) ? "" : Convert.ToDateTime(r["建成时间"]).ToString("yyyy-MM-dd"),
                pipeLength = DBTool.ToDouble(r["管网长度"]),
                office = DBTool.ToString(r["营业所"]),
                standardPressure = DBTool.ToDouble(r["最小服务压力"]),
                childNum = DBTool.ToInt(r["childNum"])
            };
        }

        public List<DMABaseData> QueryBaseDMAByLevel(string level, string where)
        {
            // This helper overload returns no error text, so only a null table counts as failure
            // and raises a fixed message. An empty table gives an empty list.
            return DataBaseHelper.ExecuteDataTable(FormatSqlByLevel(level, where)) is DataTable dt
                ? dt.Rows.Cast<DataRow>().Select(ToBaseData).ToList()
                : throw new Exception("区域查询失败");
        }

        public List<DMABaseData> QueryChildrenByParentID(string parentid)
        {
            // The parent join k does not filter deleted rows, so a child still shows its parent's
            // name. Rows come out in 排序 then ID order, the order DragDmaTree writes.
            return Table(@"select a.*,x.childNum,k.区域名称 ParentName from CIV_DMA_AREA a
                left join (select ParentID,count(*) childNum from CIV_DMA_AREA where 是否删除<>1 group by ParentID) x on a.ID=x.ParentID
                left join CIV_DMA_AREA k on a.ParentID=k.ID
                where a.ParentID=@pid and a.是否删除<>1 order by a.排序,a.ID", P("@pid", DBTool.ToInt(parentid)))
                .Rows.Cast<DataRow>().Select(ToBaseData).ToList();
        }

        /// <summary>
        /// Shared by the tree, the single-district query and the difference analysis. where must
        /// start with "and", and its parameters are passed through ps.
        /// </summary>
        private DataTable AreaRows(string where, params SqlParameter[] ps)
        {
            return Table(@"select a.*,x.childNum,k.区域名称 ParentName from CIV_DMA_AREA a
                left join (select ParentID,count(*) childNum from CIV_DMA_AREA where 是否删除<>1 group by ParentID) x on a.ID=x.ParentID
                left join CIV_DMA_AREA k on a.ParentID=k.ID
                where a.是否删除<>1 " + where + " order by a.排序,a.ID", ps);
        }

        public Results<DMAreaItem> GetDMAreasTree()
        {
            Results<DMAreaItem> ret = new Results<DMAreaItem>();
            try
            {
                List<DMAreaItem> all = AreaRows("").Rows.Cast<DataRow>().Select(ToAreaItem).ToList();
                foreach (DMAreaItem item in all)
                {
                    // Children lists are set on the same objects that sit in all, so every level
                    // nests without recursion. The scan runs once per district, which is quadratic
                    // in the district count.
                    item.children = all.Where(c => c.parentId == item.id).ToList();
                }
                // A district whose parent is -1, or whose parent is deleted, is a root.
                ret.getMe = all.Where(a => !all.Any(p => p.id == a.parentId)).ToList();
                // The count is of all live districts, not only the roots returned in getMe.
                ret.totalRcdNum = all.Count;
            }
            catch (Exception ex)
            {
                ret.say.statusCode = "-1002";
                ret.say.errMsg = ex.Message;
            }
            return ret;
        }

        public DMAreaItem QueryDMAInfo(string dmaid)
        {
            // The ID is parsed with DBTool.ToInt. A missing or deleted district returns null
            // instead of a Status.
            DataTable dt = AreaRows("and a.ID=@id", P("@id", DBTool.ToInt(dmaid)));
            if (dt.Rows.Count <= 0) { return null; }
            DMAreaItem item = ToAreaItem(dt.Rows[0]);
            // Only one level of children is loaded, and their own children lists are left as the
            // mapping made them.
            item.children = AreaRows("and a.ParentID=@id", P("@id", DBTool.ToInt(dmaid))).Rows.Cast<DataRow>().Select(ToAreaItem).ToList();
            return item;
        }

        private static string ReadBody(Stream stream)
        {
            // Disposing the reader also closes the request stream, so a body can be read only
            // once.
            using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// These are the only table names that reach MetersInPolygon's query text. FzPtInDMA maps
        /// the caller's name onto one of them.
        /// </summary>
        private static readonly string[] MeterRelationTables = { "GISMeterRelation", "GISMeterRelation_X" };

        /// <summary>The meters (水表编号) of a meter relation table whose point lies in the polygon.</summary>
        private static List<string> MetersInPolygon(string relationTable, string geometry)
        {
            // Every located meter row is loaded and tested in memory with IsPtInPoly. A meter
            // number with several points is listed once, if any of its points lies inside.
            return Table("select distinct 水表编号,X,Y from " + relationTable + " where X is not null and Y is not null")
                .Rows.Cast<DataRow>()
                .Where(r => BaseQuery.IsPtInPoly(geometry, DBTool.ToDouble(r["X"]), DBTool.ToDouble(r["Y"])))
                .Select(r => DBTool.ToString(r["水表编号"])).Distinct().ToList();
        }

        /// <summary>The meters of relationTable (GISMeterRelation or GISMeterRelation_X) that lie in the
        /// district: their count in errMsg's place (info), their numbers comma-joined.</summary>
        public Status FzPtInDMA(string dmaid, string relationTable)
        {
            Status status = new Status();
            try
            {
                // The match ignores case, and the stored spelling is used: "gismeterrelation"
                // becomes "GISMeterRelation". Any other name gives -1001.
                string table = MeterRelationTables.FirstOrDefault(t => string.Equals(t, relationTable, StringComparison.OrdinalIgnoreCase));
                if (table == null) { return new Status("-1001", "不支持的关系表"); }
                DataTable dma = Table("select Geometry from CIV_DMA_AREA where ID=@id and 是否删除<>1", P("@id", DBTool.ToInt(dmaid)));
                if (dma.Rows.Count <= 0) { return new Status("-1001", "区域不存在"); }
                // Only the comma-joined meter numbers are stored, in info. An empty info means no
                // meter lies in the polygon.
                status.info = string.Join(",", MetersInPolygon(table, DBTool.ToString(dma.Rows[0]["Geometry"])));
            }
            catch (Exception ex)
            {
                status = new Status("-1002", ex.Message);
            }
            return status;
        }

        /// <summary>The number of user meters (GISMeterRelation) in the polygon the body holds, or in the
        /// district's own polygon when the body is empty.</summary>
        public double QueryUserNumPost(string dmaid, Stream stream)
        {
            // The body is read as the polygon text.
            string geometry = ReadBody(stream);
            if (string.IsNullOrWhiteSpace(geometry))
            {
                // This fallback lookup does not filter 是否删除, so a deleted district's polygon is
                // still used. An unknown ID passes an empty geometry on to MetersInPolygon.
                DataTable dma = Table("select Geometry from CIV_DMA_AREA where ID=@id", P("@id", DBTool.ToInt(dmaid)));
                geometry = dma.Rows.Count > 0 ? DBTool.ToString(dma.Rows[0]["Geometry"]) : "";
            }
            return MetersInPolygon("GISMeterRelation", geometry).Count;
        }

        /// <summary>The offices: the items under keyValue in the data dictionary.</summary>
        public List<string> QueryOfficeList(string keyValue)
        {
            return CityWorkFlow.Module.WorkFlowSupport.getDataDict(keyValue).Select(d => d.NODENAME).ToList();
        }

        public Status DeleteDMA(string dmaid)
        {
            string err;
            // Deletion only sets the flag. Repeating it matches no row and returns -1001. The
            // district's children keep their ParentID, so GetDMAreasTree shows them as roots and
            // FormatSqlByLevel no longer reaches them.
            int n = DataBaseHelper.ExecuteNonQuery("update CIV_DMA_AREA set 是否删除=1 where ID=@id and 是否删除<>1", new[] { P("@id", DBTool.ToInt(dmaid)) }, out err);
            if (!string.IsNullOrEmpty(err)) { return new Status("-1002", err); }
            return n > 0 ? new Status() : new Status("-1001", "区域不存在");
        }

        private static SqlParameter[] AreaParameters(DMAreaItem item)
        {
            return new[]
            {
                P("@ParentID", string.IsNullOrWhiteSpace(item.parentId) ? -1 : DBTool.ToInt(item.parentId)),
                P("@区域名称", item.areaName), P("@Geometry", item.geometry), P("@完成状态", item.completionStatus),
                P("@用户数量", item.userNum), P("@负责人", item.dutyPerson),
                P("@建成时间", string.IsNullOrWhiteSpace(item.buildTime) ? (object)DBNull.Value : Convert.ToDateTime(item.buildTime)),
                P("@管网长度", item.pipeLength), P("@营业所", item.office), P("@最小服务压力", item.standardPressure), P("@ID", DBTool.ToInt(item.id))
            };
        }

        /// <summary>
        /// Returns null when the item passes and a -1001 Status when it fails. A blank parent or
        /// "-1" skips the lookup, and any other parent must exist and be undeleted.
        /// </summary>
        private static Status CheckArea(DMAreaItem item)
        {
            if (item == null || string.IsNullOrWhiteSpace(item.areaName)) { return new Status("-1001", "区域名称不能为空"); }
            if (!string.IsNullOrWhiteSpace(item.parentId) && item.parentId != "-1" &&
                Table("select ID from CIV_DMA_AREA where ID=@id and 是否删除<>1", P("@id", DBTool.ToInt(item.parentId))).Rows.Count <= 0)
            {
                return new Status("-1001", "上级区域不存在");
            }
            return null;
        }

        public Status AddDMAPost(Stream stream)
        {
            try
            {
                DMAreaItem item = JsonConvert.DeserializeObject<DMAreaItem>(ReadBody(stream));
                Status check = CheckArea(item);
                if (check != null) { return check; }
                // 排序 is set to one more than the largest value of all rows, deleted ones included,
                // so a new district sorts last among its siblings. SCOPE_IDENTITY returns the new
                // ID, which info carries back as text.
                object id = DataBaseHelper.ExecuteScalar(@"insert into CIV_DMA_AREA(ParentID,区域名称,Geometry,完成状态,用户数量,负责人,建成时间,管网长度,营业所,最小服务压力,是否删除,排序)
                    values(@ParentID,@区域名称,@Geometry,@完成状态,@用户数量,@负责人,@建成时间,@管网长度,@营业所,@最小服务压力,0,(select isnull(max(排序),0)+1 from CIV_DMA_AREA));select SCOPE_IDENTITY()", AreaParameters(item));
                return new Status { info = DBTool.ToString(id) };
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }

        public Status EditDMAPost(Stream stream)
        {
            try
            {
                DMAreaItem item = JsonConvert.DeserializeObject<DMAreaItem>(ReadBody(stream));
                Status check = CheckArea(item);
                if (check != null) { return check; }
                string err;
                // Every column is overwritten from the body, so a field the body leaves out is
                // written as whatever the deserialized item holds for it. The row must exist and
                // be undeleted, otherwise -1001.
                int n = DataBaseHelper.ExecuteNonQuery(@"update CIV_DMA_AREA set ParentID=@ParentID,区域名称=@区域名称,Geometry=@Geometry,完成状态=@完成状态,用户数量=@用户数量,
                    负责人=@负责人,建成时间=@建成时间,管网长度=@管网长度,营业所=@营业所,最小服务压力=@最小服务压力 where ID=@ID and 是否删除<>1", AreaParameters(item), out err);
                if (!string.IsNullOrEmpty(err)) { return new Status("-1002", err); }
                return n > 0 ? new Status { info = item.id } : new Status("-1001", "区域不存在");
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }

        /// <summary>Moves the district under newParentID (-1: a root) and orders that parent's children
        /// as dropIds lists them.</summary>
        public Status DragDmaTree(string dmaid, string newParentID, string dropIds)
        {
            // A blank newParentID means the district becomes a root.
            int id = DBTool.ToInt(dmaid), parent = string.IsNullOrWhiteSpace(newParentID) ? -1 : DBTool.ToInt(newParentID);
            // The new parent may be neither the district itself nor one below it.
            for (int p = parent; p != -1;)
            {
                if (p == id) { return new Status("-1001", "不能移动到自身或下级区域下"); }
                DataTable up = Table("select ParentID from CIV_DMA_AREA where ID=@id and 是否删除<>1", P("@id", p));
                if (up.Rows.Count <= 0) { return new Status("-1001", "上级区域不存在"); }
                p = DBTool.ToInt(up.Rows[0]["ParentID"]);
            }
            string err;
            if (DataBaseHelper.ExecuteNonQuery("update CIV_DMA_AREA set ParentID=@pid where ID=@id and 是否删除<>1", new[] { P("@pid", parent), P("@id", id) }, out err) <= 0)
            {
                // A database error is reported under -1001 with its own text; no match gives the
                // not-found message.
                return new Status("-1001", string.IsNullOrEmpty(err) ? "区域不存在" : err);
            }
            // Positions are written 1, 2, 3 in list order, so "7,5,9" gives 7 the value 1, 5 the
            // value 2 and 9 the value 3. Ids that are not under the new parent match no row. The
            // outcome of these updates does not change the returned status.
            string[] ids = (dropIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ids.Length; i++)
            {
                DataBaseHelper.ExecuteNonQuery("update CIV_DMA_AREA set 排序=@sort where ID=@id and ParentID=@pid", new[] { P("@sort", i + 1), P("@id", DBTool.ToInt(ids[i])), P("@pid", parent) }, out err);
            }
            return new Status();
        }

        /// <summary>The sensors bound to the districts, with their station and name from the SCADA database.</summary>
        private static List<DMABindSensor> BoundSensors(string where, params SqlParameter[] ps)
        {
            List<DMABindSensor> list = new List<DMABindSensor>();
            // where is inserted raw after "where", and its parameters come through ps.
            foreach (DataRow r in Table("select * from CIV_DMA_SENSOR where " + where + " order by ID", ps).Rows)
            {
                DMABindSensor s = new DMABindSensor
                {
                    id = DBTool.ToString(r["ID"]),
                    sensorID = DBTool.ToString(r["SensorID"]),
                    areaID = DBTool.ToString(r["区域ID"]),
                    type = DBTool.ToString(r["SensorType"]),
                    meterDirect = DBTool.ToString(r["计量方位"]),
                    flowType = DBTool.ToString(r["FlowType"])
                };
                // This runs one SCADA query per bound sensor. The left join keeps sensors without
                // a station, leaving stationID empty, and QueryDMAMonitorPoint skips such sensors.
                // A sensor missing from SCADA keeps only its binding fields.
                DataTable st = ScadaTable("select a.Name sensorName,b.ID stationID,b.Name stationName,b.X,b.Y from sensor a left join station b on a.StationID=b.ID where a.ID=@id", P("@id", s.sensorID));
                if (st.Rows.Count > 0)
                {
                    s.sensorName = DBTool.ToString(st.Rows[0]["sensorName"]);
                    s.stationID = DBTool.ToString(st.Rows[0]["stationID"]);
                    s.stationName = DBTool.ToString(st.Rows[0]["stationName"]);
                    s.x = DBTool.ToDouble(st.Rows[0]["X"]);
                    s.y = DBTool.ToDouble(st.Rows[0]["Y"]);
                }
                list.Add(s);
            }
            return list;
        }

        public List<DMABindSensor> QueryDMABindSensor(string dmaId)
        {
            return BoundSensors("区域ID=@id", P("@id", DBTool.ToInt(dmaId)));
        }

        public List<DMABindSensor> QueryDMATimeFlowSensor(string dmaid)
        {
            return BoundSensors("区域ID=@id and SensorType='流量' and FlowType='瞬时'", P("@id", DBTool.ToInt(dmaid)));
        }

        /// <summary>The monitoring stations of the districts' bound sensors: each with its own sensors and
        /// their last hourly value, and the bound ones.</summary>
        public List<MonitorPoint> QueryDMAMonitorPoint(string dmaIds)
        {
            // Ids are parsed to integers before being joined into the IN list. Blank or empty
            // input returns an empty list without a query.
            List<int> ids = (dmaIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(DBTool.ToInt).ToList();
            List<MonitorPoint> ret = new List<MonitorPoint>();
            if (ids.Count <= 0) { return ret; }
            List<DMABindSensor> bound = BoundSensors("区域ID in (" + string.Join(",", ids) + ")");
            // One point per station. A station whose sensors are bound to several of the given
            // districts appears once, with all those bindings in pBindSensor.
            foreach (var group in bound.Where(b => !string.IsNullOrEmpty(b.stationID)).GroupBy(b => b.stationID))
            {
                // The station's name and coordinates are taken from its first binding.
                MonitorPoint point = new MonitorPoint { stationID = group.Key, stationName = group.First().stationName, x = group.First().x, y = group.First().y, pBindSensor = group.ToList() };
                DataTable station = ScadaTable("select b.name typeName from station a left join stationtype b on a.StationTypeID=b.ID where a.ID=@id", P("@id", group.Key));
                point.type = station.Rows.Count > 0 ? DBTool.ToString(station.Rows[0]["typeName"]) : "";
                // Every sensor of the station is listed, bound or not. Each sensor's last value
                // comes from its newest hourcachedata row. A sensor without rows keeps the default
                // value and time.
                foreach (DataRow r in ScadaTable("select * from sensor where StationID=@id order by ID", P("@id", group.Key)).Rows)
                {
                    MonitorSensor sensor = new MonitorSensor { sensorID = DBTool.ToString(r["ID"]), sensorName = DBTool.ToString(r["Name"]), unit = DBTool.ToString(r["Unit"]) };
                    DataTable last = ScadaTable("select top 1 PV,PT from hourcachedata where SensorID=@id order by PT desc", P("@id", sensor.sensorID));
                    if (last.Rows.Count > 0)
                    {
                        sensor.lastValue = DBTool.ToDouble(last.Rows[0]["PV"]);
                        sensor.lastTime = DBTool.ToDateString(last.Rows[0]["PT"]);
                    }
                    point.pSensor.Add(sensor);
                }
                ret.Add(point);
            }
            return ret;
        }

        public Status DMABindSensor(string dmaId, string sensorId, string type, string meterDirect, string flowType, string minValue)
        {
            if (string.IsNullOrWhiteSpace(sensorId)) { return new Status("-1001", "传感器ID不能为空"); }
            if (Table("select ID from CIV_DMA_AREA where ID=@id and 是否删除<>1", P("@id", DBTool.ToInt(dmaId))).Rows.Count <= 0) { return new Status("-1001", "区域不存在"); }
            // The same sensor may be bound to different districts but only once to each. A second
            // binding to the same district returns -1001.
            if (Table("select ID from CIV_DMA_SENSOR where 区域ID=@id and SensorID=@sid", P("@id", DBTool.ToInt(dmaId)), P("@sid", sensorId)).Rows.Count > 0) { return new Status("-1001", "该传感器已绑定"); }
            string err;
            DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA_SENSOR(区域ID,SensorID,SensorType,计量方位,FlowType,最小值) values(@id,@sid,@type,@direct,@flow,@min)",
                new[] { P("@id", DBTool.ToInt(dmaId)), P("@sid", sensorId), P("@type", type), P("@direct", meterDirect), P("@flow", flowType), P("@min", DBTool.ToDouble(minValue)) }, out err);
            return string.IsNullOrEmpty(err) ? new Status() : new Status("-1002", err);
        }

        public Status DMAUnBindSensor(string dmaId, string sensorId)
        {
            string err;
            int n = DataBaseHelper.ExecuteNonQuery("delete from CIV_DMA_SENSOR where 区域ID=@id and SensorID=@sid", new[] { P("@id", DBTool.ToInt(dmaId)), P("@sid", sensorId) }, out err);
            if (!string.IsNullOrEmpty(err)) { return new Status("-1002", err); }
            // Deleting a binding that does not exist returns -1001 rather than success.
            return n > 0 ? new Status() : new Status("-1001", "该传感器未绑定");
        }

        /// <summary>The district's flow (or pressure) at each reading time of the day (HISyyyyMMdd): the
        /// inlet sensors' values less the outlet ones' for flow, the sensors' mean for pressure.</summary>
        private static List<HistoryScadaItem> DMACurveByDate(string dmaid, string sensorType, string date, string from = "00:00:00", string to = "23:59:59")
        {
            List<HistoryScadaItem> curve = new List<HistoryScadaItem>();
            // Flow uses only instantaneous sensors positioned at the inlet or outlet. Pressure
            // uses every instantaneous pressure sensor of the district, whatever its position.
            DataTable sensors = Table("select * from CIV_DMA_SENSOR where SensorType=@type and FlowType='瞬时' and 区域ID=@id" + (sensorType == "流量" ? " and (计量方位='入口' or 计量方位='出口')" : ""),
                P("@type", sensorType), P("@id", DBTool.ToInt(dmaid)));
            // The date is parsed with Convert.ToDateTime, and unparseable text throws to the
            // caller. The table name carries the day, so each day reads its own HIS table.
            string day = Convert.ToDateTime(date).ToString("yyyy-MM-dd");
            string tb = "HIS" + Convert.ToDateTime(date).ToString("yyyyMMdd");
            string err;
            // No bound sensors, or no table for that day, gives an empty curve instead of an
            // error.
            if (sensors.Rows.Count <= 0 || !DataBaseHelper.ExistTable(tb, ConnectionStringManager.SCADAConnectionString, out err)) { return curve; }
            // Duplicate bindings of one sensor collapse to its first row's position. Outlets count
            // -1 and everything else +1.
            Dictionary<string, int> sign = sensors.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["SensorID"])).ToDictionary(g => g.Key, g => DBTool.ToString(g.First()["计量方位"]) == "出口" ? -1 : 1);
            List<SqlParameter> ps = sign.Keys.Select((k, i) => P("@s" + i, k)).ToList();
            ps.Add(P("@from", day + " " + from));
            ps.Add(P("@to", day + " " + to));
            // Take(sign.Count) picks the @s0…@sN parameters only, because @from and @to were
            // appended after them.
            DataTable dt = ScadaTable("select SensorID,PT,PV from [" + tb + "] where PT>=@from and PT<=@to and SensorID in (" + string.Join(",", ps.Take(sign.Count).Select(p => p.ParameterName)) + ") order by PT", ps.ToArray());
            // Readings are combined by identical reading time. For flow, inlet 120 and outlet 30
            // at one time give 90; for pressure, 0.31 and 0.29 give 0.30. A time at which only
            // some sensors reported combines only those.
            foreach (var g in dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToDateString(r["PT"])))
            {
                double v = sensorType == "流量" ? g.Sum(r => DBTool.ToDouble(r["PV"]) * sign[DBTool.ToString(r["SensorID"])]) : g.Average(r => DBTool.ToDouble(r["PV"]));
                curve.Add(new HistoryScadaItem { valueTime = g.Key, value = Math.Round(v, 2) });
            }
            return curve;
        }

        /// <summary>The day's largest, smallest night (BaseParam's night flow hours) and mean flow of the district.</summary>
        private DailyFlowData QueryDMADailyFlowByDate(string dmaid, string date)
        {
            // A day with no curve returns null, and QueryDMADailyFlow drops such days.
            List<HistoryScadaItem> curve = DMACurveByDate(dmaid, "流量", date);
            if (curve.Count <= 0) { return null; }
            // The same day table is read a second time, limited to BaseParam's night window.
            List<HistoryScadaItem> night = DMACurveByDate(dmaid, "流量", date, BaseParam.StartMNFTime, BaseParam.EndMNFTime);
            return new DailyFlowData
            {
                date = Convert.ToDateTime(date).ToString("yyyy-MM-dd"),
                maxFlow = curve.Max(c => c.value),
                mnfFlow = night.Count > 0 ? night.Min(c => c.value) : 0,
                avgFlow = Math.Round(curve.Average(c => c.value), 2)
            };
        }

        private static IEnumerable<DateTime> Days(string from, string to)
        {
            // Both ends are included and compared by date only, so a span from day D to day D+2
            // yields three days. A from later than to yields none.
            for (DateTime d = Convert.ToDateTime(from).Date; d <= Convert.ToDateTime(to).Date; d = d.AddDays(1)) { yield return d; }
        }

        public List<DailyFlowData> QueryDMADailyFlow(string dmaid, string from, string to)
        {
            return Days(from, to).Select(d => QueryDMADailyFlowByDate(dmaid, d.ToString("yyyy-MM-dd"))).Where(d => d != null).ToList();
        }

        /// <summary>The stored daily figures (CIV_DMA_OPER_DAYSTAT) of the district.</summary>
        public List<DailyFlowData> QueryMnfFlowByID(string dmaid, string from, string to)
        {
            // Stored figures are returned as they are, with no recomputation from the curves. Both
            // ends are normalized to yyyy-MM-dd and included.
            return Table("select * from CIV_DMA_OPER_DAYSTAT where AreaID=@id and 日期>=@from and 日期<=@to order by 日期",
                    P("@id", DBTool.ToInt(dmaid)), P("@from", Convert.ToDateTime(from).ToString("yyyy-MM-dd")), P("@to", Convert.ToDateTime(to).ToString("yyyy-MM-dd")))
                .Rows.Cast<DataRow>().Select(r => new DailyFlowData
                {
                    date = Convert.ToDateTime(r["日期"]).ToString("yyyy-MM-dd"),
                    maxFlow = DBTool.ToDouble(r["最大流量"]),
                    mnfFlow = DBTool.ToDouble(r["最小夜间流量"]),
                    avgFlow = DBTool.ToDouble(r["平均流量"])
                }).ToList();
        }

        /// <summary>How many days of the span had their night minimum (or their largest flow) in each hour.</summary>
        private static Dictionary<string, int> TimeDistribution(string dmaid, string from, string to, bool mnf)
        {
            Dictionary<string, int> ret = new Dictionary<string, int>();
            foreach (DateTime d in Days(from, to))
            {
                // The night case reads only BaseParam's night window; the peak case reads the
                // whole day.
                List<HistoryScadaItem> curve = mnf ? DMACurveByDate(dmaid, "流量", d.ToString("yyyy-MM-dd"), BaseParam.StartMNFTime, BaseParam.EndMNFTime) : DMACurveByDate(dmaid, "流量", d.ToString("yyyy-MM-dd"));
                if (curve.Count <= 0) { continue; }
                // OrderBy is stable and the curve is in time order, so on a tie the earliest
                // reading wins.
                HistoryScadaItem pick = mnf ? curve.OrderBy(c => c.value).First() : curve.OrderByDescending(c => c.value).First();
                // Times are bucketed by hour: a minimum at 03:15 counts under "03:00". Only hours
                // that occur become keys, and days without readings are skipped.
                string hour = Convert.ToDateTime(pick.valueTime).ToString("HH") + ":00";
                ret[hour] = (ret.ContainsKey(hour) ? ret[hour] : 0) + 1;
            }
            return ret;
        }

        public Dictionary<string, int> QueryDMAMnfTimeDis(string dmaid, string from, string to)
        {
            return TimeDistribution(dmaid, from, to, true);
        }

        public Dictionary<string, int> QueryDMAMaxFlowTimeDis(string dmaid, string from, string to)
        {
            return TimeDistribution(dmaid, from, to, false);
        }

        /// <summary>Daily use from the district's hourly flow (hourcachedata, m³/h over one hour): the day
        /// hours (BaseParam's day range) and the rest.</summary>
        public List<DailyUseData> QueryDMADailyUse(string dmaid, string from, string to)
        {
            List<DailyUseData> ret = new List<DailyUseData>();
            DataTable sensors = Table("select * from CIV_DMA_SENSOR where SensorType='流量' and FlowType='瞬时' and 区域ID=@id and (计量方位='入口' or 计量方位='出口')", P("@id", DBTool.ToInt(dmaid)));
            if (sensors.Rows.Count <= 0) { return ret; }
            // The day range is parsed from BaseParam's text. Text that is not a time of day makes
            // TimeSpan.Parse throw.
            TimeSpan dayStart = TimeSpan.Parse(BaseParam.StartTimeOfDay), dayEnd = TimeSpan.Parse(BaseParam.EndTimeOfDay);
            foreach (DateTime d in Days(from, to))
            {
                DailyUseData use = new DailyUseData { date = d.ToString("yyyy-MM-dd") };
                foreach (DataRow s in sensors.Rows)
                {
                    int sign = DBTool.ToString(s["计量方位"]) == "出口" ? -1 : 1;
                    // One query per sensor per day, over midnight to the next midnight, end
                    // excluded.
                    foreach (DataRow r in ScadaTable("select PT,PV from hourcachedata where SensorID=@id and PT>=@from and PT<@to",
                        P("@id", DBTool.ToString(s["SensorID"])), P("@from", d.ToString("yyyy-MM-dd")), P("@to", d.AddDays(1).ToString("yyyy-MM-dd"))).Rows)
                    {
                        TimeSpan t = Convert.ToDateTime(r["PT"]).TimeOfDay;
                        double v = DBTool.ToDouble(r["PV"]) * sign;
                        // Each hourly PV counts as the volume of that hour, signed by position.
                        // Inlet 100 and outlet 20 at 10:00 inside the day range add 80 to dayUse.
                        // Times outside [start, end) go to nightUse.
                        if (t >= dayStart && t < dayEnd) { use.dayUse += v; } else { use.nightUse += v; }
                    }
                }
                use.dayUse = Math.Round(use.dayUse, 2);
                use.nightUse = Math.Round(use.nightUse, 2);
                // The total is the sum of the two rounded parts. Days without readings still
                // appear, with zeros.
                use.totalUse = Math.Round(use.dayUse + use.nightUse, 2);
                ret.Add(use);
            }
            return ret;
        }

        /// <summary>Daily use from the district's cumulative meters: the day hours and the whole day.</summary>
        public List<DailyUseData> QueryDMADailyUse2(string dmaid, string from, string to)
        {
            List<DailyUseData> ret = new List<DailyUseData>();
            foreach (DateTime d in Days(from, to))
            {
                string day = d.ToString("yyyy-MM-dd");
                // The whole day runs from midnight to the next midnight. The night part is the
                // difference, so a total of 500 and day use of 320 give night use 180.
                double total = BaseQuery.QueryDMASupplyWaterByTimeSpan(dmaid, day + " 00:00:00", d.AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00");
                double dayUse = BaseQuery.QueryDMASupplyWaterByTimeSpan(dmaid, day + " " + BaseParam.StartTimeOfDay, day + " " + BaseParam.EndTimeOfDay);
                ret.Add(new DailyUseData { date = day, dayUse = Math.Round(dayUse, 2), nightUse = Math.Round(total - dayUse, 2), totalUse = Math.Round(total, 2) });
            }
            return ret;
        }

        /// <summary>Daily largest and mean temperature of the district's temperature sensors, and the day's range.</summary>
        public List<DailyTemData> QueryDMADailyTem(string dmaid, string from, string to)
        {
            List<DailyTemData> ret = new List<DailyTemData>();
            // Every temperature binding counts, whatever its FlowType. With no temperature sensor
            // the list is empty.
            List<string> ids = Table("select SensorID from CIV_DMA_SENSOR where SensorType='温度' and 区域ID=@id", P("@id", DBTool.ToInt(dmaid))).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["SensorID"])).ToList();
            if (ids.Count <= 0) { return ret; }
            foreach (DateTime d in Days(from, to))
            {
                // Parameters are rebuilt for each day because a SqlParameter cannot be added to a
                // second command's collection.
                List<SqlParameter> ps = ids.Select((k, i) => P("@s" + i, k)).ToList();
                ps.Add(P("@from", d.ToString("yyyy-MM-dd")));
                ps.Add(P("@to", d.AddDays(1).ToString("yyyy-MM-dd")));
                DataTable dt = ScadaTable("select max(PV) mx,min(PV) mn,avg(PV) av,count(*) n from hourcachedata where PT>=@from and PT<@to and SensorID in (" + string.Join(",", ps.Take(ids.Count).Select(p => p.ParameterName)) + ")", ps.ToArray());
                // An aggregate always returns one row, so an empty day is detected by count and
                // skipped.
                if (DBTool.ToInt(dt.Rows[0]["n"]) <= 0) { continue; }
                double max = DBTool.ToDouble(dt.Rows[0]["mx"]), min = DBTool.ToDouble(dt.Rows[0]["mn"]);
                // All sensors are pooled: max 28.4 and min 21.1 give diffTem 7.3, and avgTem is
                // the mean of every reading.
                ret.Add(new DailyTemData { date = d.ToString("yyyy-MM-dd"), maxTem = Math.Round(max, 2), avgTem = Math.Round(DBTool.ToDouble(dt.Rows[0]["av"]), 2), diffTem = Math.Round(max - min, 2) });
            }
            return ret;
        }

        /// <summary>options: "DMA" for the district's flow, or the ids of its flow sensors, comma-separated;
        /// each gives its flow over the day from beginTime (BaseQuery).</summary>
        public Dictionary<string, Dictionary<string, double>> QueryDMATimeFlowAnalysisData(string dmaid, string options, string date, string beginTime)
        {
            Dictionary<string, Dictionary<string, double>> ret = new Dictionary<string, Dictionary<string, double>>();
            foreach (string option in (options ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each option text stays as its key, so a repeated option is computed again and
                // overwrites the earlier result.
                ret[option] = option == "DMA" ? BaseQuery.QueryDMATimeFlow(dmaid, date, beginTime) : BaseQuery.QuerySensorTimeFlow(option, date, beginTime);
            }
            return ret;
        }

        private static Dictionary<string, List<HistoryScadaItem>> CompareByDates(string dmaid, string sensorType, string compareDateStr)
        {
            Dictionary<string, List<HistoryScadaItem>> ret = new Dictionary<string, List<HistoryScadaItem>>();
            foreach (string date in (compareDateStr ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Keys are the normalized days, so two spellings of one day keep only the last
                // curve. An unparseable date throws to the caller.
                ret[Convert.ToDateTime(date).ToString("yyyy-MM-dd")] = DMACurveByDate(dmaid, sensorType, date);
            }
            return ret;
        }

        public Dictionary<string, List<HistoryScadaItem>> QueryDMAFlowCompareData(string dmaid, string compareDateStr)
        {
            return CompareByDates(dmaid, "流量", compareDateStr);
        }

        public Dictionary<string, List<HistoryScadaItem>> QueryDMAPressCompareData(string dmaid, string compareDateStr)
        {
            return CompareByDates(dmaid, "压力", compareDateStr);
        }

        /// <summary>Each inlet pressure sensor's readings of the day, by the sensor's name.</summary>
        private Dictionary<string, List<HistoryScadaItem>> QueryDMAInPressByDate(string dmaid, string date)
        {
            Dictionary<string, List<HistoryScadaItem>> ret = new Dictionary<string, List<HistoryScadaItem>>();
            string day = Convert.ToDateTime(date).ToString("yyyy-MM-dd");
            foreach (DataRow r in Table("select SensorID from CIV_DMA_SENSOR where SensorType='压力' and FlowType='瞬时' and 区域ID=@id and 计量方位='入口'", P("@id", DBTool.ToInt(dmaid))).Rows)
            {
                HistoryScadaData his = BaseQuery.GetHistoryScada(DBTool.ToString(r["SensorID"]), day + " 00:00:00", day + " 23:59:59");
                // Series are keyed by sensor name, or by ID when SCADA returns no name. Two
                // sensors sharing a name keep only the later series.
                ret[string.IsNullOrEmpty(his.sensorName) ? DBTool.ToString(r["SensorID"]) : his.sensorName] = his.historyItemList;
            }
            return ret;
        }

        /// <summary>Each parent district's monthly supply against the sum of its children's, as a tree
        /// (CIV_DMA_WATER_BALANCE's 供水总量).</summary>
        public Results<DiffAnalysisData> QueryDiffAnalysisData(string queryMonth)
        {
            Results<DiffAnalysisData> ret = new Results<DiffAnalysisData>();
            try
            {
                DataTable areas = AreaRows("");
                // queryMonth must equal the stored 年月 text exactly. When a district has several
                // rows for the month, the first row's total is used.
                Dictionary<string, double> supply = Table("select AreaID,供水总量 from CIV_DMA_WATER_BALANCE where 年月=@m and (是否删除=0 or 是否删除 is null)", P("@m", queryMonth))
                    .Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["AreaID"])).ToDictionary(g => g.Key, g => DBTool.ToDouble(g.First()["供水总量"]));
                Func<DataRow, DiffAnalysisData> build = null;
                // The delegate is declared null first so the lambda can call itself for the
                // children.
                build = area =>
                {
                    string id = DBTool.ToString(area["ID"]);
                    DiffAnalysisData node = new DiffAnalysisData { id = id, name = DBTool.ToString(area["区域名称"]), label = "本级供水量", value = supply.ContainsKey(id) ? supply[id] : 0 };
                    List<DataRow> children = areas.Rows.Cast<DataRow>().Where(c => DBTool.ToString(c["ParentID"]) == id).ToList();
                    if (children.Count > 0)
                    {
                        node.children.AddRange(children.Select(build));
                        // The sum is taken before the difference node is added, so that node is
                        // not counted. A parent of 1000 with children of 600 and 350 gets a
                        // difference of 50. A district with no supply row counts as 0.
                        double sum = node.children.Sum(c => c.value);
                        node.children.Add(new DiffAnalysisData { id = id, name = node.name, label = "下级供水量差", value = Math.Round(node.value - sum, 2) });
                    }
                    return node;
                };
                List<string> ids = areas.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["ID"])).ToList();
                // Roots are districts whose ParentID is not a live district's ID, so -1 and
                // deleted parents both qualify.
                ret.getMe = areas.Rows.Cast<DataRow>().Where(r => !ids.Contains(DBTool.ToString(r["ParentID"]))).Select(build).ToList();
                ret.totalRcdNum = ret.getMe.Count;
            }
            catch (Exception ex)
            {
                ret.say = new Status("-1002", ex.Message);
            }
            return ret;
        }

        /// <summary>The district's daily supply in the month and the sum of its children's (BaseQuery).</summary>
        public Dictionary<string, List<HistoryScadaItem>> QueryDiffDailySupplyData(string dmaid, string queryMonth)
        {
            Dictionary<string, List<HistoryScadaItem>> ret = new Dictionary<string, List<HistoryScadaItem>> { { "本级", new List<HistoryScadaItem>() }, { "下级", new List<HistoryScadaItem>() } };
            // queryMonth is read as year-month. The span runs from the first to the last day of
            // that month, so a 30-day month gives 30 points in each series.
            DateTime first = Convert.ToDateTime(queryMonth + "-01");
            foreach (DateTime d in Days(first.ToString("yyyy-MM-dd"), first.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd")))
            {
                string day = d.ToString("yyyy-MM-dd");
                ret["本级"].Add(new HistoryScadaItem { valueTime = day, value = Math.Round(BaseQuery.GetDMASupplyByDate(dmaid, day), 2) });
                ret["下级"].Add(new HistoryScadaItem { valueTime = day, value = Math.Round(BaseQuery.GetChildDMASupplyByDate(dmaid, day), 2) });
            }
            return ret;
        }

        private static readonly string[][] BalanceColumns =
        {
            new[] { "selfSupportWater", "自供产水量" }, new[] { "otherSupportWater", "外购供水量" }, new[] { "allSupportWater", "供水总量" },
            new[] { "registerWater", "注册总量" }, new[] { "lossWater", "漏损总量" }, new[] { "billingWater", "计费用水量" },
            new[] { "unBillingWater", "免费用水量" }, new[] { "meteringBillingWater", "计费计量用水量" }, new[] { "unMeteringBillingWater", "计费未计量用水量" },
            new[] { "meteringUnBillingWater", "免费计量用水量" }, new[] { "unMeteringUnBillingWater", "免费未计量用水量" }, new[] { "realLeakage", "现状测试漏失量" },
            new[] { "targetLeakRatio", "目标漏损率" }
        };

        public Results<DMABalance> GetDMAWaterBalance(string dmaid, string queryMonth)
        {
            Results<DMABalance> ret = new Results<DMABalance>();
            try
            {
                // Every undeleted row of the month is returned, so several rows for one district
                // and month all appear.
                foreach (DataRow r in Table("select * from CIV_DMA_WATER_BALANCE where AreaID=@id and 年月=@m and (是否删除=0 or 是否删除 is null)", P("@id", DBTool.ToInt(dmaid)), P("@m", queryMonth)).Rows)
                {
                    DMABalance b = new DMABalance { dmaid = DBTool.ToString(r["AreaID"]), month = DBTool.ToString(r["年月"]), creator = DBTool.ToString(r["创建人"]), createDate = DBTool.ToDateString(r["创建日期"]), modifier = DBTool.ToString(r["修改人"]), modifyDate = DBTool.ToDateString(r["修改日期"]) };
                    // Each field is set by reflection from the column parsed as a double, so every
                    // listed field must accept a double.
                    foreach (string[] c in BalanceColumns) { typeof(DMABalance).GetField(c[0]).SetValue(b, DBTool.ToDouble(r[c[1]])); }
                    ret.getMe.Add(b);
                }
                ret.totalRcdNum = ret.getMe.Count;
            }
            catch (Exception ex)
            {
                ret.say = new Status("-1002", ex.Message);
            }
            return ret;
        }

        /// <summary>Stores the month's balance of a district as the body gives it, then corrects its figures and ILI (BaseOper).</summary>
        public Status SaveDMABalancePost(Stream stream)
        {
            try
            {
                DMABalance b = JsonConvert.DeserializeObject<DMABalance>(ReadBody(stream));
                if (b == null || DBTool.ToInt(b.dmaid) <= 0 || string.IsNullOrWhiteSpace(b.month)) { return new Status("-1001", "区域和月份不能为空"); }
                List<SqlParameter> ps = BalanceColumns.Select(c => P("@" + c[1], typeof(DMABalance).GetField(c[0]).GetValue(b))).ToList();
                ps.Add(P("@id", DBTool.ToInt(b.dmaid)));
                ps.Add(P("@m", b.month));
                // The modifier is recorded when given, otherwise the creator; the insert also uses
                // it as 创建人.
                ps.Add(P("@user", b.modifier ?? b.creator));
                string err;
                int n = DataBaseHelper.ExecuteNonQuery("update CIV_DMA_WATER_BALANCE set " + string.Join(",", BalanceColumns.Select(c => c[1] + "=@" + c[1])) +
                    ",修改人=@user,修改日期=getdate() where AreaID=@id and 年月=@m and (是否删除=0 or 是否删除 is null)", ps.ToArray(), out err);
                // The insert runs only when the update matched no row and raised no error, which
                // makes the save an upsert on district and month.
                if (n <= 0 && string.IsNullOrEmpty(err))
                {
                    DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA_WATER_BALANCE(AreaID,年月,创建人,创建日期,是否删除," + string.Join(",", BalanceColumns.Select(c => c[1])) + ") values(@id,@m,@user,getdate(),0," +
                        string.Join(",", BalanceColumns.Select(c => "@" + c[1])) + ")", ps.Select(p => P(p.ParameterName, p.Value)).ToArray(), out err);
                }
                if (!string.IsNullOrEmpty(err)) { return new Status("-1002", err); }
                // The correction runs only after a successful save; any exception it throws is
                // reported as -1002.
                BaseOper.CorrectDMABalanceAndILI(b.dmaid, b.month);
                return new Status();
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }

        /// <summary>Loads an Excel sheet of 给水号 and 核算水量 (first row: headers) into the table
        /// tableName ("yyyy年M月水量信息表", what SyncImportInfoToWaterUserInfo reads), replacing its rows.</summary>
        public Status SaveDMABalanceByExecl(Stream stream, string tableName)
        {
            try
            {
                // The name must be four digits, 年, one or two digits, 月, then 水量信息表. It is placed
                // inside brackets in the SQL text, so this pattern decides which names can reach
                // it.
                if (string.IsNullOrWhiteSpace(tableName) || !System.Text.RegularExpressions.Regex.IsMatch(tableName, @"^\d{4}年\d{1,2}月水量信息表$")) { return new Status("-1001", "表名无效"); }
                // The body is buffered and rewound so the workbook reader gets a stream positioned
                // at its start.
                MemoryStream memory = new MemoryStream();
                stream.CopyTo(memory);
                memory.Position = 0;
                ISheet sheet = WorkbookFactory.Create(memory).GetSheetAt(0);
                IRow head = sheet.GetRow(sheet.FirstRowNum);
                int idCol = -1, volCol = -1;
                // LastCellNum is one past the last cell, so the bound is exclusive. If a header
                // repeats, its last column wins.
                for (int c = head.FirstCellNum; c < head.LastCellNum; c++)
                {
                    string name = head.GetCell(c)?.ToString().Trim();
                    if (name == "给水号") { idCol = c; }
                    if (name == "核算水量") { volCol = c; }
                }
                if (idCol < 0 || volCol < 0) { return new Status("-1001", "表格缺少给水号或核算水量列"); }
                string err;
                if (!DataBaseHelper.ExistTable(tableName))
                {
                    DataBaseHelper.ExecuteNonQuery("CREATE TABLE [" + tableName + "](给水号 float NULL, 核算水量 float NULL)", out err);
                    if (!string.IsNullOrEmpty(err)) { return new Status("-1002", err); }
                }
                // The old rows are removed before any insert. An insert error returns at once,
                // keeping the rows inserted so far.
                DataBaseHelper.ExecuteNonQuery("delete from [" + tableName + "]", out err);
                int count = 0;
                for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    // Rows with an empty 给水号 are skipped and not counted. Both columns are stored
                    // as numbers, and info returns the count of inserted rows.
                    if (row == null || string.IsNullOrWhiteSpace(row.GetCell(idCol)?.ToString())) { continue; }
                    DataBaseHelper.ExecuteNonQuery("insert into [" + tableName + "](给水号,核算水量) values(@id,@v)",
                        new[] { P("@id", DBTool.ToDouble(row.GetCell(idCol).ToString())), P("@v", DBTool.ToDouble(row.GetCell(volCol)?.ToString())) }, out err);
                    if (!string.IsNullOrEmpty(err)) { return new Status("-1002", err); }
                    count++;
                }
                return new Status { info = count.ToString() };
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }

        /// <summary>The month's balance from the imported water table: its use into WaterUseInfo (SyncImportInfoToWaterUserInfo), then the month's statistics.</summary>
        public Status SaveDMABalancePost_talmerel(string year, string month)
        {
            // The month is padded to two digits, so month "3" becomes "-03". The statistics run
            // only when the sync returns "0000".
            string m = year + "-" + DBTool.ToInt(month).ToString("00");
            Status status = SyncImportInfoToWaterUserInfo(m);
            return status.statusCode != "0000" ? status : DMAMonthStatistics(m);
        }

        public EvalIndex QueryEvalIndexByName(string name)
        {
            // The lookup matches 指标 exactly and returns null when no row has that name.
            DataTable dt = Table("select * from CIV_DMA_EVAL_INDEX where 指标=@name", P("@name", name));
            return dt.Rows.Count <= 0 ? null : new EvalIndex { indexName = DBTool.ToString(dt.Rows[0]["指标"]), limitAB = DBTool.ToDouble(dt.Rows[0]["AB界限"]), limitBC = DBTool.ToDouble(dt.Rows[0]["BC界限"]) };
        }

        public Status EvalIndexSet(string name, string limitAB, string limitBC)
        {
            if (string.IsNullOrWhiteSpace(name)) { return new Status("-1001", "指标名称不能为空"); }
            double ab, bc;
            // Both limits must parse with the current culture. No order between them is enforced.
            if (!double.TryParse(limitAB, out ab) || !double.TryParse(limitBC, out bc)) { return new Status("-1001", "界限值无效"); }
            string err;
            SqlParameter[] ps = { P("@name", name), P("@ab", ab), P("@bc", bc) };
            int n = DataBaseHelper.ExecuteNonQuery("update CIV_DMA_EVAL_INDEX set AB界限=@ab,BC界限=@bc where 指标=@name", ps, out err);
            // An update that matches nothing falls back to an insert with copied parameters, so
            // setting an index creates it when missing.
            if (n <= 0 && string.IsNullOrEmpty(err))
            {
                DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA_EVAL_INDEX(指标,AB界限,BC界限) values(@name,@ab,@bc)", ps.Select(p => P(p.ParameterName, p.Value)).ToArray(), out err);
            }
            return string.IsNullOrEmpty(err) ? new Status() : new Status("-1002", err);
        }

        /// <summary>New leakage of the day: each district whose night minimum (CIV_DMA_OPER_DAYSTAT) passes its
        /// warning limit (CIV_DMA_MNF_SET) gets a CIV_DMA_MNF_ALARM row for the day; the day's rows are made anew.</summary>
        public Status DMANewLeakageCalc(string date)
        {
            try
            {
                // An empty date means yesterday.
                if (string.IsNullOrEmpty(date)) { date = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"); }
                string day = Convert.ToDateTime(date).ToString("yyyy-MM-dd");
                string err;
                // The day's alarms are deleted first, so a rerun replaces them instead of adding
                // duplicates.
                DataBaseHelper.ExecuteNonQuery("delete from CIV_DMA_MNF_ALARM where Date=@d", new[] { P("@d", day) }, out err);
                if (!string.IsNullOrEmpty(err)) { return new Status("-1002", err); }
                // Only the warning threshold is compared; the alarm threshold is stored beside the
                // value. Districts without a CIV_DMA_MNF_SET row are dropped by the inner join.
                DataTable dt = Table(@"select a.AreaID,a.最小夜间流量,b.WarnValue,b.AlarmValue from CIV_DMA_OPER_DAYSTAT a,CIV_DMA_MNF_SET b
                    where a.AreaID=b.AreaID and a.日期=@d and a.最小夜间流量>b.WarnValue", P("@d", day));
                foreach (DataRow r in dt.Rows)
                {
                    DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA_MNF_ALARM(AreaID,Date,MNF,警告阈值,报警阈值) values(@id,@d,@mnf,@warn,@alarm)",
                        new[] { P("@id", r["AreaID"]), P("@d", day), P("@mnf", r["最小夜间流量"]), P("@warn", r["WarnValue"]), P("@alarm", r["AlarmValue"]) }, out err);
                    if (!string.IsNullOrEmpty(err)) { return new Status("-1002", err); }
                }
                // info returns the number of districts that passed their warning threshold.
                return new Status { info = dt.Rows.Count.ToString() };
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }

        /// <summary>The month's figures of each district (CIV_DMA_OPER_MONTHSTAT): its inlet pressure pass
        /// rate against its least service pressure and its ILI (BaseQuery).</summary>
        private Status CalcOperMonthStat(string month)
        {
            try
            {
                string err;
                // Every live district is processed in one pass, and an insert error stops the pass
                // with the earlier districts already stored.
                foreach (DataRow r in Table("select ID,最小服务压力 from CIV_DMA_AREA where 是否删除<>1").Rows)
                {
                    string id = DBTool.ToString(r["ID"]);
                    HistoryScadaItem pass = BaseQuery.CalcDMAPressPassRate(id, month, DBTool.ToDouble(r["最小服务压力"]));
                    HistoryScadaItem ili = BaseQuery.CalcDMAILI(id, month);
                    // Missing results are stored as NULL. Date is month + "-01", so month is
                    // expected as year-month.
                    SqlParameter[] ps = { P("@id", DBTool.ToInt(id)), P("@d", month + "-01"), P("@pass", pass == null ? (object)DBNull.Value : pass.value), P("@ili", ili == null ? (object)DBNull.Value : ili.value) };
                    DataBaseHelper.ExecuteNonQuery("delete from CIV_DMA_OPER_MONTHSTAT where AreaID=@id and Date=@d", ps, out err);
                    // Delete then insert replaces the district's row for the month. The insert
                    // gets copied parameters, and only the insert's error is checked.
                    DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA_OPER_MONTHSTAT(AreaID,Date,PressurePass,ILI) values(@id,@d,@pass,@ili)", ps.Select(p => P(p.ParameterName, p.Value)).ToArray(), out err);
                    if (!string.IsNullOrEmpty(err)) { return new Status("-1002", err); }
                }
                return new Status();
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }

        /// <summary>The whole and per-district water balance of the month, as SelveLia computes them.</summary>
        private Status CalcWholeWaterBalance(string month)
        {
            // Creates a new SelveLia for each call and returns its Status unchanged.
            return new SelveLia().CalcWholeWaterBalance(month);
        }

        private Status CalcWaterBalance(string month)
        {
            return new SelveLia().CalcWaterBalance(month);
        }
    }
}
