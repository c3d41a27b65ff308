/*
 * Handles requests for meter-box devices and for field reports on GIS features, using SQL Server
 * tables. UpdateMeterBoxInnerDeviceCount rewrites the meter and valve counts inside a report's
 * NewAtt text. GetMeterBoxInnerDevice lists a box's meters, each followed by its valves.
 * QueryGisUpdateData returns reports whose stored geometry lies near a point. GisUpdateReport
 * checks a posted report, stores it through FlowConfigOper, then writes its geometry to
 * CIV_PATROL_ATT_REPORT_GEOM. The public methods report their result through status codes set in a
 * finally block: 0000 for success, 1001 for bad parameters, 1003 or 1004 for query, lookup or
 * runtime failures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.LogManager;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Peldavia.MapGISCitySvr.Edit;
using Peldavia.MapGISCitySvr.Lawer.Map;
using TelnoDex;
using CityServer.GeneralPorject.Model;
using System.Linq;
using System.Web;

namespace CityServer.GeneralPorject
{
    public partial class REST : IREST
    {
        #region 表箱内设备
        /// <summary>
        /// 修改表箱内设备的数量
        /// </summary>
        /// <param name="meterBoxBizNo">表箱业务编码</param>
        /// <param name="meterCount">水表数量</param>
        /// <param name="valveCount">阀门数量</param>
        /// <returns>Status</returns>
        public Status UpdateMeterBoxInnerDeviceCount(string meterBoxBizNo, string meterCount, string valveCount)
        {
            // The early returns below leave say empty, but the finally block still copies the
            // current statusCode and errMsg into it before it is returned.
            Status say = new Status() { };
            string statusCode = "0000";
            string errMsg = "";
            try
            {
                if (string.IsNullOrWhiteSpace(meterBoxBizNo) || string.IsNullOrWhiteSpace(meterCount) || string.IsNullOrWhiteSpace(valveCount))
                {
                    statusCode = "1001";
                    errMsg = "参数为空";
                    return say;
                }

                int newMeterCount;
                int newValveCount;
                // Both counts must be whole numbers of zero or more; text such as "abc" or "-1"
                // ends here with 1001.
                if (!int.TryParse(meterCount, out newMeterCount) || !int.TryParse(valveCount, out newValveCount) || newMeterCount < 0 || newValveCount < 0)
                {
                    statusCode = "1001";
                    errMsg = "参数有误";
                    return say;
                }

                SqlParameter[] parameters = new SqlParameter[1] { new SqlParameter("meterBoxBizNo", meterBoxBizNo) };
                // Only rows with IsBizNoStale = 0 are searched, and only the first matching row is
                // edited if several share the business code.
                string where = "SELECT ID,NewAtt FROM CIV_PATROL_ATT_REPORT WHERE IsBizNoStale = 0 AND 业务编码 = @meterBoxBizNo";
                DataTable dt = DataBaseHelper.ExecuteDataTable(where, parameters, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1003";
                    return say;
                }

                if (IsEmpty(dt))
                {
                    statusCode = "1004";
                    errMsg = "查询表箱失败";
                    return say;
                }

                // ID is read as text and later placed straight into the UPDATE statement, so it
                // must hold the row's numeric key.
                DataRow dr = dt.Rows[0];
                string id = DBTool.ToString(dr["ID"]);
                string newAtt = DBTool.ToString(dr["NewAtt"]);

                //遍历查询出的“NewAtt”字段信息，并修改其中的“水表数量”与“阀门数量”
                string[] properties = newAtt.Split(',');
                int propIndexOfMeter = -1;
                int propIndexOfValve = -1;
                // The loop does not stop at the first match, so every "水表数量:" or "阀门数量:" entry is
                // rewritten, and the index keeps the last position found.
                for (int i = 0; i < properties.Length; i++)
                {
                    var prop = properties[i];
                    if (prop.StartsWith("水表数量:"))
                    {
                        propIndexOfMeter = i;
                        properties[i] = "水表数量:" + newMeterCount;
                    }
                    else if (prop.StartsWith("阀门数量:"))
                    {
                        propIndexOfValve = i;
                        properties[i] = "阀门数量:" + newValveCount;
                    }
                }

                // Example: NewAtt "名称:A,水表数量:2" with counts 3 and 1 becomes "名称:A,水表数量:3" here,
                // then the missing valve pair is appended below, giving "名称:A,水表数量:3,阀门数量:1".
                if (propIndexOfMeter >= 0 || propIndexOfValve >= 0)
                {
                    //只要“NewAtt”字段中有”水表数量“或”阀门数量“的信息，则优先进行替换
                    newAtt = string.Join(",", properties);
                }

                if (propIndexOfMeter < 0)
                {
                    newAtt = newAtt + ",水表数量:" + newMeterCount;
                }

                if (propIndexOfValve < 0)
                {
                    newAtt = newAtt + ",阀门数量:" + newValveCount;
                }

                where = string.Format("UPDATE CIV_PATROL_ATT_REPORT SET NewAtt = '{0}' WHERE ID = {1}", newAtt.Replace("'", "''"), id);
                // Single quotes in NewAtt are doubled so the text stays inside its SQL literal. A
                // result below 1 means no row took the change, and the method reports 1004.
                int result = DataBaseHelper.ExecuteNonQuery(where, out errMsg);
                if (result < 1)
                {
                    statusCode = "1004";
                    errMsg = "更新表箱内设备数量失败";
                    return say;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the database helper, becomes status 1003 with
                // the exception message.
                statusCode = "1003";
                errMsg = ex.Message;
            }
            finally
            {
                say.statusCode = statusCode;
                say.errMsg = errMsg;
            }

            return say;
        }

        /// <summary>
        /// 查询表箱内的水表及阀门信息
        /// </summary>
        /// <param name="meterBoxBizNo">表箱业务编码</param>
        /// <returns>表箱内设备集合</returns>
        public Results<MeterBoxInnerDevice> GetMeterBoxInnerDevice(string meterBoxBizNo)
        {
            // The result keeps its default content when the box has no meters. Otherwise it holds
            // each meter followed by its own valves.
            Results<MeterBoxInnerDevice> getMe = new Results<MeterBoxInnerDevice>();
            string statusCode = "0000";
            string errMsg = "";
            try
            {
                if (string.IsNullOrWhiteSpace(meterBoxBizNo))
                {
                    statusCode = "1001";
                    errMsg = "参数为空";
                    return getMe;
                }

                // Extra columns to select come from the data dictionary. Example: a NODEVALUE of
                // ",安装日期,状态," becomes ",安装日期,状态" and is appended to the fixed column list. An
                // absent or blank entry adds nothing.
                DataDict waterAttributesCfg = WorkFlowSupport.getNodeFromDataDic("表箱水表显示字段", "手持参数配置");
                DataDict valveAttributesCfg = WorkFlowSupport.getNodeFromDataDic("表箱阀门显示字段", "手持参数配置");
                string waterAtts = waterAttributesCfg == null ? string.Empty : waterAttributesCfg.NODEVALUE;
                waterAtts = string.IsNullOrWhiteSpace(waterAtts) ? string.Empty : "," + waterAtts.Trim(',');
                string valveAtts = valveAttributesCfg == null ? string.Empty : valveAttributesCfg.NODEVALUE;
                valveAtts = string.IsNullOrWhiteSpace(valveAtts) ? string.Empty : "," + valveAtts.Trim(',');

                //首先查询表箱内的水表信息
                SqlParameter[] parameters = new SqlParameter[1] { new SqlParameter("meterBoxBizNo", meterBoxBizNo) };
                // The parent code is aliased to 表箱业务编码, so ConvertToDevice stores it in
                // parentBizNo for meters.
                string where = string.Format("SELECT OID AS ID, 业务编码, 父级业务编码 AS 表箱业务编码, 水表口径 {0} FROM 表箱内水表属性信息 WHERE 父级业务编码 = @meterBoxBizNo", waterAtts);
                DataTable dt = DataBaseHelper.ExecuteDataTable(where, parameters, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1004";
                    return getMe;
                }

                List<MeterBoxInnerDevice> meters = ConvertToDevices(dt);
                // ConvertToDevices returns null for an empty table, and IsEmpty treats null as
                // empty.
                if (IsEmpty(meters))//若没有查询到水表，则无需再查询阀门
                {
                    return getMe;
                }

                //通过查询出来的水表业务编码查询其关联的阀门
                parameters = new SqlParameter[1] { new SqlParameter("meterBoxBizNo", meterBoxBizNo) };
                where = string.Format("select OID AS ID, 业务编码, 水表业务编码, 阀门口径 {0} FROM 表箱内阀门属性信息 where 父级业务编码 = @meterBoxBizNo", valveAtts);
                // Valves are also selected by the box code, but each one is linked to its meter
                // through 水表业务编码, which becomes parentBizNo.
                dt = DataBaseHelper.ExecuteDataTable(where, parameters, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1004";
                    return getMe;
                }

                List<MeterBoxInnerDevice> valves = ConvertToDevices(dt);
                // When the box has no valves, the list of meters is returned as it is.
                if (IsEmpty(valves))
                {
                    getMe.getMe = meters;
                    return getMe;
                }

                // Each meter is followed by the valves whose parentBizNo equals its bizNo.
                // Example: meters M1 and M2 with valves V1→M2 and V2→M1 give [M1, V2, M2, V1]. A
                // valve pointing to no listed meter is left out.
                List<MeterBoxInnerDevice> devices = new List<MeterBoxInnerDevice>(meters.Count + valves.Count);
                foreach (var meter in meters)
                {
                    devices.Add(meter);
                    foreach (var valve in valves)
                    {
                        if (valve.parentBizNo == meter.bizNo)
                        {
                            devices.Add(valve);
                        }
                    }
                }

                getMe.getMe = devices;
            }
            catch (Exception ex)
            {
                statusCode = "1003";
                errMsg = ex.Message;
            }
            finally
            {
                getMe.say.statusCode = statusCode;
                getMe.say.errMsg = errMsg;
            }

            return getMe;
        }

        /// <summary>
        /// Returns null for a null or empty table rather than an empty list. Callers test the
        /// result with IsEmpty.
        /// </summary>
        private List<MeterBoxInnerDevice> ConvertToDevices(DataTable dt)
        {
            if (IsEmpty(dt))
            {
                return null;
            }

            List<MeterBoxInnerDevice> devices = new List<MeterBoxInnerDevice>(dt.Rows.Count);
            foreach (DataRow dr in dt.Rows)
            {
                MeterBoxInnerDevice device = ConvertToDevice(dr, dt.Columns);
                if (device != null)
                {
                    devices.Add(device);
                }
            }

            return devices;
        }

        /// <summary>
        /// ID, 业务编码 and the parent-code column fill fixed fields and are skipped by continue. Every
        /// other column is added to attributes under its column name, with DateTime columns
        /// formatted by DBTool.ToDateString.
        /// </summary>
        private MeterBoxInnerDevice ConvertToDevice(DataRow dr, DataColumnCollection dataColumns)
        {
            if (dr == null || IsEmpty(dataColumns))
            {
                return null;
            }

            MeterBoxInnerDevice device = new MeterBoxInnerDevice();

            Type dateTimeType = typeof(DateTime);
            foreach (DataColumn column in dataColumns)
            {
                string columnName = column.ColumnName;
                string columnValue;
                switch (columnName)
                {
                    case "ID":
                        device.id = DBTool.ToInt(dr[columnName]);
                        continue;
                    case "业务编码":
                        device.bizNo = DBTool.ToString(dr[columnName]);
                        continue;
                    // Both parent columns map to the same field: for valves it holds the meter
                    // code, for meters the box code.
                    case "水表业务编码": //阀门关联水表
                    case "表箱业务编码": //水表关联表箱
                        device.parentBizNo = DBTool.ToString(dr[columnName]);
                        continue;
                    default:
                        if (column.DataType == dateTimeType)
                        {
                            columnValue = DBTool.ToDateString(dr[columnName]);
                        }
                        else
                        {
                            columnValue = DBTool.ToString(dr[columnName]);
                        }
                        break;
                }

                device.attributes.Add(columnName, columnValue);
            }

            return device;
        }
        #endregion

        #region 汇总工程上报
        /// <summary>
        /// Returns reports that have a non-empty 事件名称, have IsUpdate null or 0, and have a geometry
        /// inside a 0.5-unit buffer around the point (x, y).
        /// </summary>
        public Results<GisData> QueryGisUpdateData(string x, string y)
        {
            Results<GisData> getMe = new Results<GisData>();
            string statusCode = "0000";
            string errMsg = "";
            try
            {
                if (string.IsNullOrWhiteSpace(x) || string.IsNullOrWhiteSpace(y))
                {
                    statusCode = "1001";
                    errMsg = "参数为空";
                    return getMe;
                }

                // Text that is not a number makes float.Parse throw, and the catch turns that into
                // status 1004.
                float longitude = float.Parse(x);
                float latitude = float.Parse(y);
                // The point is built with SRID 0 and buffered by 0.5 in the same units as the
                // stored coordinates. The geometries in CIV_PATROL_ATT_REPORT_GEOM are compared
                // against this area.
                string sqlText = string.Format("DECLARE @queryArea geometry = geometry::STGeomFromText('POINT({0} {1})', 0).STBuffer(0.5);", longitude, latitude);
                sqlText += @"SELECT report.* FROM CIV_PATROL_ATT_REPORT report 
                                INNER JOIN CIV_PATROL_ATT_REPORT_GEOM geom 
                                    ON report.ID = geom.report_id 
                                        AND (report.事件名称 IS NOT NULL AND report.事件名称 <> '') 
                                        AND (report.IsUpdate IS NULL OR report.IsUpdate = 0)
                                WHERE geom.geom.STWithin(@queryArea) > 0";
                // Every column of the report row is returned, and ConvertToGisData then reads the
                // columns it needs by name.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sqlText, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1004";
                    return getMe;
                }

                List<GisData> newGisData = ConvertToGisData(dt);
                getMe.getMe.AddRange(newGisData);
            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
            }
            finally
            {
                getMe.say.statusCode = statusCode;
                getMe.say.errMsg = errMsg;
            }

            return getMe;
        }

        /// <summary>
        /// Always returns a list, empty for a null or empty table, so the caller's AddRange always
        /// receives a list.
        /// </summary>
        private List<TelnoDex.GisData> ConvertToGisData(DataTable dt)
        {
            if (dt == null || dt.Rows.Count == 0)
            {
                return new List<TelnoDex.GisData>();
            }

            List<GisData> gisDatas = new List<GisData>(dt.Rows.Count);
            foreach (DataRow dr in dt.Rows)
            {
                gisDatas.Add(ConvertToGisData(dr));
            }

            return gisDatas;
        }

        /// <summary>
        /// Every column read here must exist in the row, or the DataRow indexer throws.
        /// </summary>
        private TelnoDex.GisData ConvertToGisData(DataRow dr)
        {
            string bizno = DBTool.ToString(dr["业务编码"]);
            // A business code wrapped in braces, such as a GUID string, is reported as an empty
            // code.
            if (bizno.StartsWith("{") && bizno.EndsWith("}"))//去除形如'{54C7ABD8-2BC4-4C03-909D-1D9AE1C15F46}'的业务编码
            {
                bizno = string.Empty;
            }

            GisData gisData = new GisData()
            {
                ID = DBTool.ToInt(dr["ID"]),
                经纬度 = DBTool.ToString(dr["经纬度"]),
                LatLng = DBTool.ToString(dr["经纬度"]),
                事件编号 = DBTool.ToString(dr["事件编号"]),
                更新时间 = DBTool.ToDateString(dr["更新时间"]),
                上报时间 = DBTool.ToDateString(dr["上报时间"]),
                FieldValue = DBTool.ToString(dr["FieldValue"]),
                FieldName = DBTool.ToString(dr["FieldName"]),
                LayerName = DBTool.ToString(dr["LayerName"]),
                NewAtt = DBTool.ToString(dr["NewAtt"]),
                NewGeomProvider = DBTool.ToString(dr["NewGeomProvider"]),
                NewGeom = DBTool.ToString(dr["NewGeom"]),
                OldAtt = DBTool.ToString(dr["OldAtt"]),
                OldGeom = DBTool.ToString(dr["OldGeom"]),
                GeomType = DBTool.ToString(dr["GeomType"]),
                Operation = DBTool.ToString(dr["Operation"]),
                业务编码 = bizno,
            };

            return gisData;
        }

        /// <summary>
        /// Exceptions are not caught here. The finally block still writes the status before they
        /// propagate.
        /// </summary>
        public Status GisUpdateReport(EventInfoPostParam param)
        {
            Status say = new Status();
            string statusCode = "0000";
            string errMsg = "";

            try
            {
                if (!ValidateParam(param, out statusCode, out errMsg))
                {
                    return say;
                }

                FlowConfigOper op = new FlowConfigOper();
                // On success, the out statusCode is the new report's ID, which becomes the
                // report_id for the geometry row.
                int result = op.PostEventData(param, out statusCode, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return say;
                }

                //将几何转化为SqlServer支持格式
                //以下情形属于属性,不属于几何编辑
                //1、先测量后新增和删除的情况下NewGeom为空，但OldGeom不为空
                //2、有挂接的情况下NewGeom为空，但OldGeom不为空
                string id = statusCode;
                // The boolean result of SaveGeometry is not checked, so the returned status
                // reflects only validation and PostEventData.
                SaveGeometry(param.DataParam.flowNodeMeta.Values, id, true);
            }
            finally
            {
                say.statusCode = statusCode;
                say.errMsg = errMsg;
            }

            return say;
        }

        /// <summary>
        /// Uses NewGeom and falls back to OldGeom when NewGeom is missing or blank. Returns false
        /// when neither has text, when the SQL helper reports an error, or when an exception is
        /// thrown.
        /// </summary>
        private static bool SaveGeometry(List<TableValue> tableValues, string eventId, bool isInsert)
        {
            try
            {
                string geomStr = null;
                TableValue newGeom = tableValues.Find((TableValue tv) => { return tv.FieldName == "NewGeom"; });
                TableValue oldGeom = tableValues.Find((TableValue tv) => { return tv.FieldName == "OldGeom"; });
                if (newGeom != null)
                {
                    geomStr = newGeom.FieldValue;
                }

                if (string.IsNullOrWhiteSpace(geomStr) && oldGeom != null)
                {
                    geomStr = oldGeom.FieldValue;
                }

                if (string.IsNullOrWhiteSpace(geomStr))
                {
                    return false;
                }

                geomStr = geomStr.Replace("'", "''");
                string geomStrOfSqlServerSupport;
                // Coordinates arrive as "x,y" pairs, and "|" separates vertices. Example:
                // "1,2|3,4" becomes LINESTRING (1 2, 3 4), and "1,2" becomes POINT (1 2).
                if (geomStr.Contains("|"))
                {
                    geomStrOfSqlServerSupport = string.Format("geometry::STGeomFromText('LINESTRING ({0})', 0)", geomStr.Replace(",", " ").Replace("|", ", "));
                }
                else
                {
                    geomStrOfSqlServerSupport = string.Format("geometry::STGeomFromText('POINT ({0})', 0)", geomStr.Replace(",", " "));
                }

                // An insert adds a new row for the report. An update rewrites the geometry of any
                // existing row with that report_id.
                string insertSql = isInsert
                    ? string.Format("INSERT INTO CIV_PATROL_ATT_REPORT_GEOM(report_id, geom) VALUES ({0}, {1})", eventId, geomStrOfSqlServerSupport)
                    : string.Format("UPDATE CIV_PATROL_ATT_REPORT_GEOM SET geom = {0} WHERE report_id = {1}", geomStrOfSqlServerSupport, eventId);
                string errMsg;
                DataBaseHelper.ExecuteNonQuery(insertSql, out errMsg);
                // Success is judged only by an empty errMsg, not by the number of rows affected.
                return string.IsNullOrWhiteSpace(errMsg);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the posted values may be stored. On false, statusCode is 1001 and
        /// errMsg explains why.
        /// </summary>
        private bool ValidateParam(EventInfoPostParam param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            if (param == null || param.DataParam == null || param.DataParam.flowNodeMeta == null || IsEmpty(param.DataParam.flowNodeMeta.Values))
            {
                statusCode = "1001";
                errMsg = "参数为空";
                return false;
            }

            List<TableValue> tableValues = param.DataParam.flowNodeMeta.Values;
            TableValue bizNo = tableValues.Find((TableValue tv) => { return tv.FieldName == "业务编码"; });
            TableValue newGeom = tableValues.Find((TableValue tv) => { return tv.FieldName == "NewGeom"; });
            TableValue oldGeom = tableValues.Find((TableValue tv) => { return tv.FieldName == "OldGeom"; });
            TableValue operation = tableValues.Find((TableValue tv) => { return tv.FieldName == "Operation"; });
            string updateType = operation.FieldValue;
            // Both the NewGeom and OldGeom entries must be present, and at least one of them must
            // hold text.
            if (newGeom == null || oldGeom == null || (string.IsNullOrWhiteSpace(newGeom.FieldValue) && string.IsNullOrWhiteSpace(oldGeom.FieldValue)))
            {
                statusCode = "1001";
                errMsg = "参数有误";
                return false;
            }

            //若是删除操作，无需校验业务编码，因为删除的记录也可能存在于地图中，但数据库中没有对应的记录
            if (updateType == "删除")
            {
                return true;
            }

            // When the posted values contain no 业务编码 entry at all, validation passes without a
            // uniqueness check.
            if (bizNo != null)
            {
                if (string.IsNullOrWhiteSpace(bizNo.FieldValue))
                {
                    statusCode = "1001";
                    errMsg = "业务编码为空";
                    return false;
                }

                //对于编辑操作(非新增)，只有修改业务编码的才需要校验业务编码变更(仅修改字段值的不需要校验)
                string newBizno;
                string oldBizno;
                if (updateType == "编辑")
                {
                    // For an edit, uniqueness is checked only when the business code in NewAtt
                    // differs from the one in OldAtt. Edits that keep the code pass here.
                    if (!IsBizNoModified(tableValues, out newBizno, out oldBizno))
                    {
                        return true;
                    }
                }

                // For additions and edits that change the code, the new code must not already
                // exist in CIV_PATROL_ATT_REPORT. The IsBizNoStale/0 pair is passed along,
                // matching the IsBizNoStale = 0 filter used in UpdateMeterBoxInnerDeviceCount.
                bool exist = DataBaseHelper.CheckColumnValueExist(
                    "CIV_PATROL_ATT_REPORT",
                    "业务编码",
                    bizNo.FieldValue,
                     new KeyValuePair<string, string>("IsBizNoStale", "0"));
                if (exist)
                {
                    statusCode = "1001";
                    errMsg = "[unique key violation] 业务编码与现有数据重复";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the first "业务编码:" entry of the comma-separated NewAtt and OldAtt. Example:
        /// "业务编码:B2,…" against "业务编码:B1,…" returns true, while the same code on both sides returns
        /// false.
        /// </summary>
        private static bool IsBizNoModified(List<TableValue> tableValues, out string newBizNo, out string oldBizNo)
        {
            newBizNo = string.Empty;
            oldBizNo = string.Empty;

            TableValue newAtt = tableValues.Find((TableValue tv) => { return tv.FieldName == "NewAtt"; });
            TableValue oldAtt = tableValues.Find((TableValue tv) => { return tv.FieldName == "OldAtt"; });
            List<string> newBiznos = newAtt.FieldValue.Split(',').Where((string value) => value.StartsWith("业务编码:")).ToList();
            List<string> oldBiznos = oldAtt.FieldValue.Split(',').Where((string value) => value.StartsWith("业务编码:")).ToList();

            // When neither side carries a business code, the code counts as unchanged and both out
            // values stay empty.
            if (newBiznos.Count == 0 && oldBiznos.Count == 0)
            {
                return false;
            }

            // A code found on only one side is compared with an empty string, so it counts as
            // modified.
            newBizNo = newBiznos.Count > 0 ? newBiznos[0].Replace("业务编码:", "") : string.Empty;
            oldBizNo = oldBiznos.Count > 0 ? oldBiznos[0].Replace("业务编码:", "") : string.Empty;
            return newBizNo != oldBizNo;
        }
        #endregion

        #region 数据大厅
        /// <summary>
        /// Null and zero rows are treated alike, so callers need no separate null check.
        /// </summary>
        private bool IsEmpty(DataTable dt)
        {
            return dt == null || dt.Rows.Count == 0;
        }
        private bool IsEmpty(ICollection collection)
        {
            return collection == null || collection.Count == 0;
        }
        /// <summary>
        /// 数据大厅 建设项目中添加数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="mapServerName"></param>
        private static void GatherDataForJX(DataTable dt, string mapServerName)
        {
            // The layer name comes from the first row only, so every row is expected to belong to
            // one layer. The layer ID stays empty if the map service is not found.
            string layerName = dt.Rows[0]["LayerName"].ToString();
            MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            string LayerId = "";
            if (mapServiceInfo != null)
            {
                LayerDetails strings = mapServiceInfo.GetLayerDetails(layerName);
                LayerId = strings.id.ToString();
            }
            string newCollectEnter = WorkFlowSupport.getDataDictValue("是否启用新的采集入库");
            List<DataDict> items = WorkFlowSupport.getDataDict("采集工程字段同步到GIS中配置字段");
            // These values are declared outside the row loop, so a row without an entry person or
            // entry date reuses the value from an earlier row.
            string humanStr = "", timeStr = "";
            foreach (DataRow dr in dt.Rows)
            {
                string Newgeomstr = DBTool.ToString(dr["NewGeom"]);
                string Newattstr = DBTool.ToString(dr["NewAtt"]);
                // A row is skipped when any comma-separated piece lacks a colon, since each piece
                // must split into a field name and a value.
                if (Newattstr.Split(',').Any((string a) => !a.Contains(":")))
                {
                    continue;
                }

                string newfieldsStr = "";
                string newValuesStr = "";
                for (int i = 0; i < Newattstr.Split(',').Length; i++)//更新的属性信息
                {
                    string s = Newattstr.Split(',')[i];
                    newfieldsStr += s.Split(':')[0];
                    // Each piece is split on ASCII colons and only its second segment is kept.
                    // Date values written with full-width colons survive that split and are turned
                    // back into ASCII colons here.
                    if (s.Split(':')[0].Contains("日期")&& s.Split(':')[1].Contains("："))
                    {
                        string newfieldsStr2 = s.Split(':')[1].Replace("：", ":");
                        newValuesStr += newfieldsStr2;
                    }
                    else
                    {
                        newValuesStr += s.Split(':')[1];
                    }
                    if (s.Split(':')[0] == "最后录入人员")
                    {
                        humanStr = s.Split(':')[0] + ";" + s.Split(':')[1];
                    }
                    else if (s.Split(':')[0] == "最后录入日期")
                    {
                        string timeValue = s.Split(':')[1];
                        if (timeValue.Contains("："))//将日期格式切换为标准格式
                        {
                            timeValue=timeValue.Replace("：", ":");
                        }
                        // A date value with no colon gets " 00:00:00" appended so that it carries
                        // a time part.
                        if(!timeValue.Contains(":"))//将不包含时分秒的作为日期全部补充为0
                        {
                            timeValue += " 00:00:00";
                        }
                        timeStr = s.Split(':')[0] + ";" + timeValue;
                    }
                    // Commas are added between pairs but not after the last one, so the field and
                    // value lists stay aligned one to one.
                    if (i < Newattstr.Split(',').Length - 1)
                    {
                        newfieldsStr += ",";
                        newValuesStr += ",";
                    }
                }
                // Rows without a new geometry are skipped after their attribute strings are built,
                // so nothing is sent for them.
                if (string.IsNullOrWhiteSpace(Newgeomstr))
                {
                    continue;
                }
                else
                {
                    // "/" in the geometry text is replaced with ",".
                    Newgeomstr = Newgeomstr.Replace('/', ',');//将／转换为，
                    try
                    {
                        if (items != null && items.Count > 0)
                        {
                            for (int i = 0; i < items.Count; i++)
                            {
                                // Each configured NODENAME is read as a column of the report's
                                // project row, and its value is appended under the field name in
                                // NODEVALUE.
                                string sqlValue = DBTool.ToString(DataBaseHelper.ExecuteScalar("select " + items[i].NODENAME + " from CIV_PATROL_ATT_PROJECT where ID = '" + DBTool.ToString(dr["ProjectID"]).Replace("'", "''") + "'"));
                                newfieldsStr = newfieldsStr + "," + items[i].NODEVALUE;
                                newValuesStr = newValuesStr + "," + sqlValue;
                            }
                        }
                        string otherAttStr = "";
                        if (!string.IsNullOrWhiteSpace(humanStr))
                        {
                            otherAttStr = otherAttStr + humanStr;
                        }
                        if (!string.IsNullOrWhiteSpace(timeStr))
                        {
                            // Produces "最后录入人员;name|最后录入日期;time", or just whichever of the two is
                            // present.
                            otherAttStr = otherAttStr != "" ? otherAttStr + "|" + timeStr : timeStr;
                        }
                        EditREST editREST = new EditREST();
                        // The edit result is not checked, and any exception is caught for this row
                        // only, so the remaining rows are still sent.
                        SnapResult snapResult = editREST.Edit2(mapServerName, LayerId, "", true, false, "", Newgeomstr, 1, newfieldsStr, newValuesStr, "", "", 1, "", otherAttStr);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        #endregion
    }
}
