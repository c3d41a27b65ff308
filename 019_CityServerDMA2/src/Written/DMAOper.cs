/*
 * Handles the editing requests for DMA areas and what hangs off them: each public method takes
 * query values, a JSON body or a form-encoded body, checks the target area through Area, and
 * writes to one of three databases whose connection strings are held in static fields (dma for
 * areas, balances, sensors and offsets; scada for stations; usercharge for meter links). Most
 * writers try an update first and insert only when the update raised no error and changed no row,
 * so a repeated call overwrites instead of duplicating. Every method answers a Status: success
 * from Done, -1001 for bad input or a missing row, -1002 for a database or parsing error. Meter
 * linking also recounts the area's active links and stores that count on the area row.
 */
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

namespace CityServer.DMA2.DAL
{
    /// <summary>
    /// The editing jobs of the service, which no file of the part holds, written from their contract, the
    /// part's readers of the same tables and 034's copy of GetUsersMount: the areas (CIV_DMA2_AREA), their
    /// water balance (CIV_DMA2_AREA_WATER_BALANCE), the stations and sensors mounted in them
    /// (CIV_DMA2_AREA_SENSOR), the meters linked to them (CIV_DMA2_AREA_WATERMETER on the usercharge
    /// connection), a station's GIS device (the SCADA Station's gisNum, gisLayer, OID, X, Y) and a sensor's
    /// offset over a span (CIV_DMA2_SENSOR_OFFSET_VALUE). POST bodies: JSON for the area and balance,
    /// form fields for the sensor binding and offset (as CommonOper's settings take them).
    /// </summary>
    public class DMAOper
    {
        /// <summary>
        /// Read once when the type is first used and shared by every method and instance, so all
        /// requests use the same three connection strings.
        /// </summary>
        public static string DMA = ConnectionStringManager.GetConnString("dma");
        public static string SCADA = ConnectionStringManager.GetConnString("scada");
        public static string usercharge = ConnectionStringManager.GetConnString("usercharge");

        /// <summary>
        /// Null becomes DBNull.Value so that an absent JSON or form field is written as SQL NULL; a
        /// SqlParameter whose Value is plain null is treated by ADO.NET as not supplied, and the
        /// command fails.
        /// </summary>
        private static SqlParameter P(string name, object value)
        {
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// Reads the whole body as UTF-8 text; disposing the StreamReader also closes the request
        /// stream, so the body can be read only once per request.
        /// </summary>
        private static string ReadBody(Stream stream)
        {
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Decodes a form-encoded body: '+' and %-escapes become text, and a field absent from the
        /// body reads as null from the collection.
        /// </summary>
        private static NameValueCollection ReadForm(Stream stream)
        {
            return HttpUtility.ParseQueryString(ReadBody(stream));
        }

        /// <summary>
        /// Existence check used before most writes: the row is found only when its ID matches and
        /// IsDel is anything but 1, including NULL, so a soft-deleted area counts as missing;
        /// errMsg carries any query error.
        /// </summary>
        private static DataRow Area(int id, out string errMsg)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA2_AREA where ID=@id and (IsDel<>1 or IsDel is null)", DMA, new[] { P("@id", id) }, out errMsg);
            // A null table and an empty result are both answered as a missing area.
            return dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>
        /// An empty errMsg means the last database call succeeded, and the default Status is the
        /// success answer that AddDMA2Post checks with IsSuccess.
        /// </summary>
        private static Status Done(string errMsg)
        {
            return string.IsNullOrEmpty(errMsg) ? new Status() : new Status("-1002", errMsg);
        }

        #region 水平衡
        /// <summary>The balance of the month (yyyy-MM) of an area, saved over the one it has: the JSON of DMABalance.</summary>
        public Status SaveDMA2BalancePost(Stream stream)
        {
            // Bad JSON, a non-numeric value field or a month that does not convert all throw and
            // end in the catch as -1002 with the exception's message.
            try
            {
                JObject b = JObject.Parse(ReadBody(stream));
                int areaId;
                string month = (string)b["month"];
                // dmaid is read as text and must parse as an integer; -1 skips the existence
                // check, so a balance can be saved under area -1 without an area row.
                if (!int.TryParse((string)b["dmaid"], out areaId) || string.IsNullOrWhiteSpace(month))
                {
                    return new Status("-1001", "区域和月份不能为空");
                }
                string errMsg;
                if (areaId != -1 && Area(areaId, out errMsg) == null)
                {
                    return new Status("-1001", "区域不存在");
                }
                // v gives 0 for an absent field or JSON null; a string holding a number also
                // converts to double, while text that is not a number throws into the catch.
                Func<string, double> v = name => b[name] == null || b[name].Type == JTokenType.Null ? 0 : (double)b[name];
                double register = v("registerWater");
                // A zero or absent registered total is derived from the four consumption parts:
                // metered-billed 100, unmetered-billed 20, metered-free 5 and unmetered-free 0
                // give a register of 125.
                if (register == 0)
                {
                    register = v("meteringBillingWater") + v("unMeteringBillingWater") + v("meteringUnBillingWater") + v("unMeteringUnBillingWater");
                }
                // A non-zero allSupportWater wins; otherwise supply is own production plus
                // purchased water, e.g. 800 + 200 gives 1000.
                double supply = v("allSupportWater") != 0 ? v("allSupportWater") : v("selfSupportWater") + v("otherSupportWater");
                // A yyyy-MM month gets "-01" appended so it converts, and any full date is cut to
                // the first of its month, so every day of a month targets the same balance row.
                // The modifier falls back to the creator, and @now is local server time as text.
                List<SqlParameter> ps = new List<SqlParameter>
                {
                    P("@id", areaId), P("@month", Convert.ToDateTime(month.Length == 7 ? month + "-01" : month).ToString("yyyy-MM-01")),
                    P("@describe", (string)b["describe"]), P("@self", v("selfSupportWater")), P("@other", v("otherSupportWater")), P("@supply", supply),
                    P("@register", register), P("@target", v("targetLeakRatio")), P("@mb", v("meteringBillingWater")), P("@umb", v("unMeteringBillingWater")),
                    P("@mub", v("meteringUnBillingWater")), P("@umub", v("unMeteringUnBillingWater")), P("@exposed", v("exposedLossWater")),
                    P("@unexposed", v("unExposedLossWater")), P("@background", v("backgroundLossWater")), P("@container", v("containerLossWater")),
                    P("@resident", v("residentWatchError")), P("@unresident", v("unResidentWatchError")), P("@xfactor", v("xFactorLossWater")),
                    P("@diffAlarm", v("diffSupplyAlarm")), P("@leakAlarm", v("leakdownAlarm")), P("@creator", (string)b["creator"]), P("@modifier", (string)b["modifier"] ?? (string)b["creator"]),
                    P("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                };
                // SET list shared by the update; the insert repeats these columns and parameters
                // in its own lists, so a new balance field must be added to ps, to this list and
                // to both lists of the insert.
                const string values = "描述=@describe,自供产水量=@self,外购供水量=@other,供水总量=@supply,注册总量=@register,目标漏损率=@target,计费计量用水量=@mb,计费未计量用水量=@umb,免费计量用水量=@mub,免费未计量用水量=@umub,"
                    + "明漏水量=@exposed,暗漏水量=@unexposed,背景漏失=@background,水箱水池渗漏水量=@container,居民用户总分表差损失水量=@resident,非居民用户表具误差损失水量=@unresident,未知因素损失水量=@xfactor,产销差警戒值=@diffAlarm,可降漏空间警戒值=@leakAlarm";
                // Only month-table rows are overwritten (dataType '月表', empty or NULL); when only
                // rows of other data types exist for that month, nothing matches and a new '月表'
                // row is inserted beside them.
                int n = DataBaseHelper.ExecuteNonQuery("update CIV_DMA2_AREA_WATER_BALANCE set " + values + ",最近修改人=@modifier,最近修改日期=@now where AreaID=@id and 年月=@month and (dataType='月表' or dataType='' or dataType is null)",
                    DMA, ps.ToArray(), out errMsg);
                // The insert runs only when the update succeeded but matched no row; an update
                // error is returned without trying the insert.
                if (string.IsNullOrEmpty(errMsg) && n <= 0)
                {
                    // The parameters are rebuilt from ps because a SqlParameter already held by
                    // the update command's collection cannot be added to another command.
                    DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA2_AREA_WATER_BALANCE(AreaID,年月,dataType,描述,自供产水量,外购供水量,供水总量,注册总量,目标漏损率,计费计量用水量,计费未计量用水量,免费计量用水量,免费未计量用水量,明漏水量,暗漏水量,背景漏失,水箱水池渗漏水量,居民用户总分表差损失水量,非居民用户表具误差损失水量,未知因素损失水量,产销差警戒值,可降漏空间警戒值,创建人,创建日期) "
                        + "values(@id,@month,'月表',@describe,@self,@other,@supply,@register,@target,@mb,@umb,@mub,@umub,@exposed,@unexposed,@background,@container,@resident,@unresident,@xfactor,@diffAlarm,@leakAlarm,@creator,@now)",
                        DMA, ps.Select(p => P(p.ParameterName, p.Value)).ToArray(), out errMsg);
                }
                return Done(errMsg);
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }
        #endregion

        #region 分区维护
        /// <summary>The columns of CIV_DMA2_AREA that a DMAreaItem's JSON sets (its field name, the column).</summary>
        private static readonly string[][] AreaFields =
        {
            new[] { "areaName", "AreaName" }, new[] { "parentId", "ParentId" }, new[] { "areaLevel", "AreaLevel" }, new[] { "blSite", "blSite" },
            new[] { "areaPos", "AreaPos" }, new[] { "areaChargeMan", "AreaChargeMan" }, new[] { "areaState", "AreaState" }, new[] { "startTime", "AreaBuildStartTime" },
            new[] { "endTime", "AreaBuildEndTime" }, new[] { "areaSize", "AreaSize" }, new[] { "areaUserCount", "AreaUserCount" }, new[] { "areaLineLen", "AreaLineLen" },
            new[] { "areaDMACount", "AreaDMACount" }, new[] { "areaTargetLeakageRate", "AreaTargetLeakageRate" }, new[] { "areaTargetProductionSaleDIff", "AreaTargetProductionSaleDIff" },
            new[] { "areaMNFMax", "AreaMNFMax" }, new[] { "areaMNFTarget", "AreaMNFTarget" }, new[] { "isDMAArea", "ISDMAArea" }, new[] { "SORT", "SORT" },
            new[] { "business", "BusinessOffice" }
        };

        /// <summary>
        /// Only fields present in the JSON become columns, so on edit an absent field keeps its
        /// stored value. JSON null or an empty string writes NULL; every other value, numbers and
        /// booleans included, is sent as its text form for SQL Server to convert to the column
        /// type.
        /// </summary>
        private static List<KeyValuePair<string, object>> AreaValues(JObject area)
        {
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            foreach (string[] f in AreaFields)
            {
                JToken t = area[f[0]];
                if (t == null) continue;
                object value = t.Type == JTokenType.Null || (t.Type == JTokenType.String && (string)t == "") ? null : (object)t.ToString();
                values.Add(new KeyValuePair<string, object>(f[1], value));
            }
            return values;
        }

        /// <summary>A new area from the JSON of DMAreaItem (areaName, parentId -1 for a first level one, ...); its ID is answered in info.</summary>
        public Status AddDMA2Post(Stream stream)
        {
            try
            {
                JObject area = JObject.Parse(ReadBody(stream));
                // A missing, null or blank areaName is refused before anything is written.
                if (string.IsNullOrWhiteSpace((string)area["areaName"]))
                {
                    return new Status("-1001", "区域名称不能为空");
                }
                string errMsg;
                // A missing or blank parentId means a first-level area (-1); otherwise the parent
                // must exist and not be deleted, and the new area sits one level below it, e.g.
                // level 3 under a level 2 parent.
                int parentId = string.IsNullOrWhiteSpace((string)area["parentId"]) ? -1 : DBTool.ToInt(area["parentId"]);
                int level = 1;
                if (parentId != -1)
                {
                    DataRow parent = Area(parentId, out errMsg);
                    if (parent == null) return new Status("-1001", "上级区域不存在");
                    level = DBTool.ToInt(parent["AreaLevel"]) + 1;
                }
                // The normalised parent id is written back so AreaValues stores -1 for a
                // first-level area; a blank parentId would otherwise become NULL.
                area["parentId"] = parentId.ToString();
                // An areaLevel given in the JSON overrides the derived one.
                if (string.IsNullOrWhiteSpace((string)area["areaLevel"])) area["areaLevel"] = level.ToString();
                List<KeyValuePair<string, object>> values = AreaValues(area);
                values.Add(new KeyValuePair<string, object>("CreateMan", (string)area["createMan"]));
                values.Add(new KeyValuePair<string, object>("CreateManId", (string)area["createManId"]));
                values.Add(new KeyValuePair<string, object>("LastModifyTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                // IsDel 0 keeps the new row visible to Area. ISDMAArea defaults to 0 only when the
                // JSON lacks the field, because AreaValues has already added the column whenever
                // the field is present.
                values.Add(new KeyValuePair<string, object>("IsDel", 0));
                if (area["isDMAArea"] == null) values.Add(new KeyValuePair<string, object>("ISDMAArea", 0));
                // Column names come only from AreaFields and fixed names, while values travel as
                // @v0, @v1, ... in the same order; SCOPE_IDENTITY in the same batch returns the
                // new row's ID, which becomes info on success.
                object id = DataBaseHelper.ExecuteScalar("insert into CIV_DMA2_AREA(" + string.Join(",", values.Select(x => x.Key)) + ") values(" + string.Join(",", values.Select((x, i) => "@v" + i)) + ");select SCOPE_IDENTITY()",
                    DMA, values.Select((x, i) => P("@v" + i, x.Value)).ToArray(), out errMsg);
                Status status = Done(errMsg);
                if (status.IsSuccess()) status.info = DBTool.ToString(id);
                return status;
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }

        /// <summary>The fields of the JSON of DMAreaItem that it holds, set on the area of its ID.</summary>
        public Status EditDMA2Post(Stream stream)
        {
            try
            {
                JObject area = JObject.Parse(ReadBody(stream));
                // The area ID is taken from either "ID" or "id", and the area must exist and not
                // be deleted.
                int id = DBTool.ToInt(area["ID"] ?? area["id"]);
                string errMsg;
                if (Area(id, out errMsg) == null) return new Status("-1001", "区域不存在");
                // parentId is dropped so an edit never moves the area; moving goes through
                // DragDmaTree, which also carries the levels of the areas below.
                area.Remove("parentId");
                List<KeyValuePair<string, object>> values = AreaValues(area);
                values.Add(new KeyValuePair<string, object>("LastModifyMan", (string)area["lastModifyMan"]));
                values.Add(new KeyValuePair<string, object>("LastModifyManId", (string)area["lastModifyManId"]));
                values.Add(new KeyValuePair<string, object>("LastModifyTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                // @id follows the @v parameters; the SET list always holds at least the three
                // LastModify columns, so the statement is never empty.
                List<SqlParameter> ps = values.Select((x, i) => P("@v" + i, x.Value)).ToList();
                ps.Add(P("@id", id));
                DataBaseHelper.ExecuteNonQuery("update CIV_DMA2_AREA set " + string.Join(",", values.Select((x, i) => x.Key + "=@v" + i)) + " where ID=@id", DMA, ps.ToArray(), out errMsg);
                return Done(errMsg);
            }
            catch (Exception ex)
            {
                return new Status("-1002", ex.Message);
            }
        }

        /// <summary>The area and the areas below it are marked deleted.</summary>
        public Status DeleteDMA(string dmaid)
        {
            // Soft delete: rows stay, but IsDel=1 hides them from Area and so from every writer
            // here. Linked sensor and meter rows are not touched.
            string errMsg;
            int id = DBTool.ToInt(dmaid);
            if (Area(id, out errMsg) == null) return new Status("-1001", "区域不存在");
            // GetChildAreaID's comma-separated descendants plus the area itself form the list, and
            // each id is passed through DBTool.ToInt before it is placed in the IN list.
            List<string> ids = CommonOper.GetChildAreaID(id.ToString()).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            ids.Add(id.ToString());
            DataBaseHelper.ExecuteNonQuery("update CIV_DMA2_AREA set IsDel=1 where ID in (" + string.Join(",", ids.Select(DBTool.ToInt)) + ")", DMA, out errMsg);
            return Done(errMsg);
        }

        /// <summary>
        /// The area moved under newParentID (-1: the first level), at newLevel (else the parent's level
        /// plus one), the areas below it following; dropIds, the new parent's children in their new
        /// order, numbers their SORT.
        /// </summary>
        public Status DragDmaTree(string dmaid, string newParentID, string dropIds, string newLevel)
        {
            string errMsg;
            int id = DBTool.ToInt(dmaid);
            DataRow area = Area(id, out errMsg);
            if (area == null) return new Status("-1001", "区域不存在");
            // A blank newParentID means the first level (-1).
            int parentId = string.IsNullOrWhiteSpace(newParentID) ? -1 : DBTool.ToInt(newParentID);
            List<string> below = CommonOper.GetChildAreaID(id.ToString()).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            int level = 1;
            if (parentId != -1)
            {
                // A move under the area itself or under one of its descendants is refused, since
                // the branch would then hang below itself.
                if (parentId == id || below.Contains(parentId.ToString())) return new Status("-1001", "不能移动到自身或下级区域下");
                DataRow parent = Area(parentId, out errMsg);
                if (parent == null) return new Status("-1001", "上级区域不存在");
                level = DBTool.ToInt(parent["AreaLevel"]) + 1;
            }
            // An explicit newLevel replaces the derived level.
            if (!string.IsNullOrWhiteSpace(newLevel)) level = DBTool.ToInt(newLevel);
            // shift carries the descendants along: moving a level 2 area under a level 3 parent
            // gives it level 4 and a shift of 2, so its level 3 child becomes level 5.
            int shift = level - DBTool.ToInt(area["AreaLevel"]);
            List<string> sqls = new List<string> { "update CIV_DMA2_AREA set ParentId=@parent,AreaLevel=@level where ID=@id" };
            if (below.Count > 0) sqls.Add("update CIV_DMA2_AREA set AreaLevel=AreaLevel+@shift where ID in (" + string.Join(",", below.Select(DBTool.ToInt)) + ")");
            List<string> order = (dropIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // SORT starts at 1 in dropIds order; ParentId=@parent makes listed ids that are not
            // children of the new parent change nothing. These updates follow the parent change in
            // the batch, so the moved area, if listed, is already under @parent.
            for (int i = 0; i < order.Count; i++) sqls.Add("update CIV_DMA2_AREA set SORT=" + (i + 1) + " where ID=" + DBTool.ToInt(order[i]) + " and ParentId=@parent");
            // One call runs every statement joined by ';', all sharing the four parameters.
            DataBaseHelper.ExecuteNonQuery(string.Join(";", sqls), DMA, new[] { P("@parent", parentId), P("@level", level), P("@id", id), P("@shift", shift) }, out errMsg);
            return Done(errMsg);
        }

        /// <summary>The area's night flow target and its most (最小流量规则法), set by hand.</summary>
        public Status SiteMNF(string areaID, string target, string max)
        {
            double t, m;
            // Both values must parse as numbers under the server's current culture before the area
            // is looked up.
            if (!double.TryParse(target, out t) || !double.TryParse(max, out m)) return new Status("-1001", "最小流量值无效");
            string errMsg;
            if (Area(DBTool.ToInt(areaID), out errMsg) == null) return new Status("-1001", "区域不存在");
            DataBaseHelper.ExecuteNonQuery("update CIV_DMA2_AREA set AreaMNFTarget=@t,AreaMNFMax=@m where ID=@id", DMA, new[] { P("@t", t), P("@m", m), P("@id", DBTool.ToInt(areaID)) }, out errMsg);
            return Done(errMsg);
        }
        #endregion

        #region 传感设备挂接
        /// <summary>A station's sensor mounted in the area (again: its place and types updated); without a sensor, the station alone (无传感器).</summary>
        public Status BindSensorData(string areaID, string stationID, string man, string manID, string stationType, string meterPosition, string sensorID, string sensorType, string DMASensorType)
        {
            // A station is required; the sensor is optional.
            if (string.IsNullOrWhiteSpace(stationID)) return new Status("-1001", "站点不能为空");
            string errMsg;
            int areaId = DBTool.ToInt(areaID);
            if (Area(areaId, out errMsg) == null) return new Status("-1001", "区域不存在");
            // Without a sensor, the marker 无传感器 is stored as both sensor id and DMA type, so a
            // station mounted alone is one row keyed by that marker.
            if (string.IsNullOrWhiteSpace(sensorID))
            {
                sensorID = "无传感器";
                DMASensorType = "无传感器";
            }
            SqlParameter[] ps = { P("@area", areaId), P("@station", stationID), P("@sensor", sensorID), P("@stationType", stationType), P("@position", meterPosition),
                P("@sensorType", sensorType), P("@dmaType", DMASensorType), P("@man", man), P("@manId", manID), P("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) };
            // Area, station and sensor form the key: binding again rewrites the place, the types
            // and the creator fields, and moves CreateTime to now, instead of adding a second row.
            int n = DataBaseHelper.ExecuteNonQuery("update CIV_DMA2_AREA_SENSOR set StationType=@stationType,MeterPosition=@position,SensorType=@sensorType,DMASensorType=@dmaType,CreateMan=@man,CreateManId=@manId,CreateTime=@now where AreaId=@area and StationId=@station and sensorId=@sensor",
                DMA, ps, out errMsg);
            // The insert runs only when the update succeeded and matched no row, and it uses fresh
            // copies of the parameters.
            if (string.IsNullOrEmpty(errMsg) && n <= 0)
            {
                DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA2_AREA_SENSOR(AreaId,StationId,sensorId,StationType,MeterPosition,SensorType,DMASensorType,CreateMan,CreateManId,CreateTime) values(@area,@station,@sensor,@stationType,@position,@sensorType,@dmaType,@man,@manId,@now)",
                    DMA, ps.Select(p => P(p.ParameterName, p.Value)).ToArray(), out errMsg);
            }
            return Done(errMsg);
        }

        /// <summary>As BindSensorData, the sensor's type being its DMA type.</summary>
        public Status MountSensor(string areaID, string stationID, string man, string manID, string stationType, string meterPosition, string sensorID, string sensorType)
        {
            return BindSensorData(areaID, stationID, man, manID, stationType, meterPosition, sensorID, sensorType, sensorType);
        }

        /// <summary>BindSensorData's values as form fields of the body.</summary>
        public Status BindSensorDataPost(Stream stream)
        {
            // A field absent from the form arrives as null: BindSensorData then refuses a null
            // station and treats a null sensor as 无传感器.
            NameValueCollection f = ReadForm(stream);
            return BindSensorData(f["areaID"], f["stationID"], f["man"], f["manID"], f["stationType"], f["meterPosition"], f["sensorID"], f["sensorType"], f["DMASensorType"]);
        }

        public Status UnMountSensor(string areaID, string stationID)
        {
            string errMsg;
            // Deletes every row of the station in the area, whatever its sensor, so all of the
            // station's sensors are unmounted at once; a null station is matched as an empty
            // string.
            int n = DataBaseHelper.ExecuteNonQuery("delete from CIV_DMA2_AREA_SENSOR where AreaId=@area and StationId=@station", DMA, new[] { P("@area", DBTool.ToInt(areaID)), P("@station", stationID ?? "") }, out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) return new Status("-1002", errMsg);
            // Zero deleted rows means the station was not mounted in this area and is answered
            // -1001.
            return n > 0 ? new Status() : new Status("-1001", "该站点未挂接");
        }

        /// <summary>The GIS device (layer, OID, number, place) the station stands for.</summary>
        public Status BindDeviceToStation(string stationID, string gisNum, string layerName, string OID, string X, string Y)
        {
            string errMsg;
            // X and Y are sent as numbers and the station ID as an integer; zero updated rows
            // means there is no station with that ID.
            int n = DataBaseHelper.ExecuteNonQuery("update Station set gisNum=@num,gisLayer=@layer,OID=@oid,X=@x,Y=@y where ID=@id", SCADA,
                new[] { P("@num", gisNum), P("@layer", layerName), P("@oid", OID), P("@x", DBTool.ToDouble(X)), P("@y", DBTool.ToDouble(Y)), P("@id", DBTool.ToInt(stationID)) }, out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) return new Status("-1002", errMsg);
            return n > 0 ? new Status() : new Status("-1001", "站点不存在");
        }

        public Status UnbindDeviceToStation(string stationID)
        {
            string errMsg;
            // Clears the GIS number, layer and OID, but leaves X and Y as they were.
            int n = DataBaseHelper.ExecuteNonQuery("update Station set gisNum=null,gisLayer=null,OID=null where ID=@id", SCADA, new[] { P("@id", DBTool.ToInt(stationID)) }, out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) return new Status("-1002", errMsg);
            return n > 0 ? new Status() : new Status("-1001", "站点不存在");
        }

        /// <summary>A sensor's offset over a span (form fields sensor_id, start_time, end_time, offset_value; id to change one), added to its total by GetSensorValueCurveOfTrend.</summary>
        public Status SaveDMA2SensorOffsetValuePost(Stream stream)
        {
            NameValueCollection f = ReadForm(stream);
            double offset;
            // sensor_id is required, and offset_value must parse as a number.
            if (string.IsNullOrWhiteSpace(f["sensor_id"])) return new Status("-1001", "传感器ID不能为空");
            if (!double.TryParse(f["offset_value"], out offset)) return new Status("-1001", "偏差值无效");
            string errMsg;
            SqlParameter[] ps = { P("@sensor", f["sensor_id"]), P("@start", f["start_time"]), P("@end", f["end_time"]), P("@offset", offset), P("@id", DBTool.ToInt(f["id"])) };
            // The row with the given id, or any row of the same sensor with exactly this start and
            // end, gets the new offset; saving the same sensor and span again therefore replaces
            // the offset. Start and end are passed as the form's text.
            int n = DataBaseHelper.ExecuteNonQuery("update CIV_DMA2_SENSOR_OFFSET_VALUE set offset_value=@offset where id=@id or (sensor_id=@sensor and start_time=@start and end_time=@end)", DMA, ps, out errMsg);
            if (string.IsNullOrEmpty(errMsg) && n <= 0)
            {
                // A new row is inserted only when the update succeeded but matched nothing.
                DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA2_SENSOR_OFFSET_VALUE(sensor_id,start_time,end_time,offset_value) values(@sensor,@start,@end,@offset)", DMA, ps.Select(p => P(p.ParameterName, p.Value)).ToArray(), out errMsg);
            }
            return Done(errMsg);
        }
        #endregion

        #region 用户挂接
        /// <summary>The meters (WaterMeterInfo OID and 用户号) to link or unlink: LinkId's, or with isAll every one matching info (number, name or address).</summary>
        private static List<KeyValuePair<string, string>> Meters(string LinkId, string info, bool isAll, out string errMsg)
        {
            // Without isAll, LinkId is a comma-separated OID list bound as @l0, @l1, ...; an empty
            // list becomes IN (null), which matches no meter. With isAll and a blank info every
            // meter in WaterMeterInfo is chosen; otherwise info is matched as a substring of the
            // number, the name or the address.
            List<SqlParameter> ps = new List<SqlParameter>();
            string sql = "select OID,用户号 from WaterMeterInfo";
            if (isAll)
            {
                if (!string.IsNullOrWhiteSpace(info))
                {
                    sql += " where (用户号 like @info or 用户名 like @info or 用户地址 like @info)";
                    ps.Add(P("@info", "%" + info + "%"));
                }
            }
            else
            {
                List<string> ids = (LinkId ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                sql += " where OID in (" + (ids.Count == 0 ? "null" : string.Join(",", ids.Select((x, i) => "@l" + i))) + ")";
                ps.AddRange(ids.Select((x, i) => P("@l" + i, x)));
            }
            return DataBaseHelper.ExecuteDataTable(sql, usercharge, ps.ToArray(), out errMsg).Rows.Cast<DataRow>()
                .Select(r => new KeyValuePair<string, string>(DBTool.ToString(r["OID"]), DBTool.ToString(r["用户号"]))).ToList();
        }

        /// <summary>The area's user count, its linked meters.</summary>
        private static void CountUsers(int areaId, out string errMsg)
        {
            // Counts only active links (LinkState 1) in usercharge and stores the count on the
            // area row in the dma database; it is recalculated after every mount and unmount.
            object n = DataBaseHelper.ExecuteScalar("select count(*) from CIV_DMA2_AREA_WATERMETER where AreaId=@id and LinkState=1", usercharge, new[] { P("@id", areaId) }, out errMsg);
            DataBaseHelper.ExecuteNonQuery("update CIV_DMA2_AREA set AreaUserCount=@n where ID=@id", DMA, new[] { P("@n", DBTool.ToInt(n)), P("@id", areaId) }, out errMsg);
        }

        public Status MountUser(string areaID, string userNo, string man, string manID, string LinkId, string info, bool isAll)
        {
            string errMsg;
            int areaId = DBTool.ToInt(areaID);
            if (Area(areaId, out errMsg) == null) return new Status("-1001", "区域不存在");
            // Without isAll, an explicit LinkId list is required.
            if (!isAll && string.IsNullOrWhiteSpace(LinkId)) return new Status("-1001", "用户不能为空");
            List<KeyValuePair<string, string>> meters = Meters(LinkId, info, isAll, out errMsg);
            // Meters already actively linked to this area are dropped, so repeating a mount adds
            // nothing, and -1001 is answered when every chosen meter is already linked. An earlier
            // unlinked row (LinkState 0) is not reused; a new row is inserted.
            HashSet<string> linked = new HashSet<string>(DataBaseHelper.ExecuteDataTable("select LinkId from CIV_DMA2_AREA_WATERMETER where AreaId=@id and LinkState=1", usercharge, new[] { P("@id", areaId) }, out errMsg)
                .Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["LinkId"])));
            meters = meters.Where(m => !linked.Contains(m.Key)).ToList();
            if (meters.Count == 0) return new Status("-1001", "该用户已挂接");
            foreach (var m in meters)
            {
                DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA2_AREA_WATERMETER(AreaId,LinkId,WmUserNo,LinkState,CreateMan,CreateManId,CreateTime) values(@id,@link,@no,1,@man,@manId,@now)", usercharge,
                    new[] { P("@id", areaId), P("@link", m.Key), P("@no", m.Value), P("@man", man), P("@manId", manID), P("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) }, out errMsg);
                // Inserts stop at the first error: rows already inserted stay, and the user count
                // is not refreshed.
                if (!string.IsNullOrEmpty(errMsg)) return new Status("-1002", errMsg);
            }
            CountUsers(areaId, out errMsg);
            return Done(errMsg);
        }

        public Status UnMountUser(string areaID, string userNo, string LinkId, string info, bool isAll)
        {
            string errMsg;
            int areaId = DBTool.ToInt(areaID);
            // When only a user number is given, its active LinkId in this area is looked up and
            // then used as a one-item LinkId list.
            if (!isAll && string.IsNullOrWhiteSpace(LinkId) && !string.IsNullOrWhiteSpace(userNo))
            {
                LinkId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select LinkId from CIV_DMA2_AREA_WATERMETER where AreaId=@id and WmUserNo=@no and LinkState=1", usercharge, new[] { P("@id", areaId), P("@no", userNo) }, out errMsg));
            }
            int n = 0;
            foreach (var m in Meters(LinkId, info, isAll, out errMsg))
            {
                // Unlinking sets LinkState to 0 rather than deleting, and it changes only active
                // links of this area; n sums the changed rows, so -1001 means that none of the
                // chosen meters was linked here.
                n += DataBaseHelper.ExecuteNonQuery("update CIV_DMA2_AREA_WATERMETER set LinkState=0 where AreaId=@id and LinkId=@link and LinkState=1", usercharge, new[] { P("@id", areaId), P("@link", m.Key) }, out errMsg);
            }
            if (n <= 0) return new Status("-1001", "该用户未挂接");
            CountUsers(areaId, out errMsg);
            return Done(errMsg);
        }
        #endregion

        #region 系统管理
        /// <summary>The pipes' length (管长) of the map's layers (comma-separated; 无 skipped) in the GIS database's class tables, as 059's StatisticsMngArea reads them.</summary>
        public double GetPipLength(string mapName, string layerNames, out string errMsg)
        {
            errMsg = "";
            // Blank entries and the 无 marker are dropped; if no layer is left, the call answers 0
            // with a message.
            List<string> layers = (layerNames ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Where(l => l != "无").ToList();
            if (layers.Count == 0)
            {
                errMsg = "图层不能为空";
                return 0;
            }
            string gdb = ConnectionStringManager.GDBConnectionString;
            // Layer names are bound as parameters and matched to feature classes in MPDB_FCLS;
            // each class found names its table as MA followed by its FCLSID.
            DataTable classes = DataBaseHelper.ExecuteDataTable("select FCLSID,NAME from MPDB_FCLS where Name in (" + string.Join(",", layers.Select((l, i) => "@l" + i)) + ")", gdb,
                layers.Select((l, i) => P("@l" + i, l)).ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) return 0;
            if (classes.Rows.Count == 0)
            {
                errMsg = "图层不存在";
                return 0;
            }
            double length = 0;
            foreach (DataRow dr in classes.Rows)
            {
                // Each class table's 管长 sum is added to the total; the first error stops the loop
                // and answers 0. For example, sums of 1234.567 and 10.004 give 1244.571, which is
                // returned as 1244.57.
                length += DBTool.ToDouble(DataBaseHelper.ExecuteScalar("select sum(管长) from MA" + DBTool.ToInt(dr["FCLSID"]), gdb, out errMsg));
                if (!string.IsNullOrEmpty(errMsg)) return 0;
            }
            return Math.Round(length, 2);
        }
        #endregion
    }
}
