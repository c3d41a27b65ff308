/*
 * Reads district-metering area data, SCADA station and sensor data, and water-meter user records
 * from several databases, and shapes them into result objects for callers. GetDMA2AreasTree loads
 * area rows with two leakage index limits joined in, then GetDMAreaNodes builds them into a
 * parent/child tree. The station methods read the SCADA Station and Sensor tables and match them
 * against the area-sensor link table of the DMA database. GetStationMount builds that matching
 * into CASE expressions run on SCADA. Static geometry helpers measure point and segment distances
 * and test a point against a polygon with a tolerance. Failures are reported through the status
 * code and message in the result's say member rather than thrown, except in GetUsersTree.
 */
using CityServer.DMA2.SupportClasses;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using TelnoDex;
using TelnoDex.LayerOperation;
using CityServer.Lawer.LayerMapOperation;
using System.Web;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.ServiceModel;

namespace CityServer.DMA2.DAL
{
    public partial class DMAQuery
    {
        #region 分区运维管理

        #region 基础维护

        /// <summary>
        /// Returns the area forest for the given roles: a comma-separated list in which each entry
        /// is matched as a substring of blSite. When noDMA is true, areas flagged ISDMAArea = 1 are
        /// left out. A query error returns status -1001 and an exception returns -1002, each with
        /// an empty getMe list.
        /// </summary>
        public Results<DMAreaItem> GetDMA2AreasTree(string roles, bool noDMA = false)
        {
            Results<DMAreaItem> res = new Results<DMAreaItem>();
            string errMsg = "";
            try
            {
                // Each left join adds one named index row per area, renaming its AB/BC limits, and
                // leaves those columns null when an area has no such row. A null IsDel counts as
                // not deleted.
                string sql = "select t.*,t1.ABMin,t1.BCMin,t2.ABUnitFlow,t2.BCUnitFlow from((select * from CIV_DMA2_AREA) t"
                    + " left join (select AreaId,ABLimit as ABMin,BCLimit as BCMin from CIV_DMA2_AREA_STOCKLEAKAGE_INDEX where IndexName='夜间最小流量/日平均流量') t1 on t.ID=t1.AreaId"
                    + " left join (select AreaId,ABLimit as ABUnitFlow,BCLimit as BCUnitFlow from CIV_DMA2_AREA_STOCKLEAKAGE_INDEX where IndexName='单位管长夜间净流量') t2 on t.ID=t2.AreaId)"
                    + " where (t.IsDel<>1 or t.IsDel is null)";

                // Each role gets its own parameter wrapped in %, so roles "3,7" add " and (
                // t.blSite like @role0 or  t.blSite like @role1)" with "%3%" and "%7%". Any blSite
                // containing the text matches, so "%3%" also matches "13".
                List<SqlParameter> roleParameters = new List<SqlParameter>();
                if (!string.IsNullOrEmpty(roles))
                {
                    string[] sidList = roles.Split(',');
                    string strWhere = " and (";
                    for (int i = 0; i < sidList.Length; i++)
                    {
                        // The last entry closes the parenthesis opened in strWhere, so a single
                        // role yields "( t.blSite like @role0)".
                        if (i == sidList.Length - 1)
                        {
                            strWhere += " t.blSite like @role" + i + ")";
                        }
                        else
                        {
                            strWhere += " t.blSite like @role" + i + " or ";
                        }
                        roleParameters.Add(new SqlParameter("@role" + i, "%" + sidList[i] + "%"));
                    }
                    sql += strWhere;
                }
                if (noDMA)
                {
                    // A null ISDMAArea is treated the same as a non-DMA area.
                    sql += " and (t.ISDMAArea is NULL or t.ISDMAArea <> 1)";
                }
                sql += " order by SORT";
                // The role parameters are sent even when the list is empty, which is the case when
                // no roles were given.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, DMA, roleParameters.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    res.say.errMsg = errMsg;
                    res.say.statusCode = "-1001";
                    return res;
                }

                // Top-level nodes are the rows whose ParentId is -1, each built with its whole
                // subtree.
                res.getMe = GetDMAreaNodes(true, dt);
                // Rows whose parent was filtered out of dt, for example by the role filter, would
                // otherwise never be reached from a -1 root. For each such row, every row under
                // that missing parent is added as an extra top-level node together with its
                // subtree.
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["ParentId"].ToString() != "-1")
                    {
                        string id = DBTool.ToString(dr["ParentId"]);
                        // The id is placed unquoted into a DataTable filter expression. A value
                        // that does not form a valid expression throws, and the catch turns that
                        // into status -1002.
                        if (dt.Select("ID = " + id).Count() == 0)
                        {
                            foreach (DMAreaItem ar in GetDMAreaNodes(true, dt, id))
                            {
                                res.getMe.Add(ar);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                res.say.errMsg = ex.Message;
                res.say.statusCode = "-1002";
                return res;
            }
            return res;
        }

        /// <summary>
        /// Recursively collects the rows of dt whose ParentId equals pid and turns each one into a
        /// DMAreaItem whose children are built the same way. The tree is built depth first over the
        /// single in-memory table, with no further database access.
        /// </summary>
        private List<DMAreaItem> GetDMAreaNodes(bool root, DataTable dt, string pid = "-1")
        {
            List<DMAreaItem> res = new List<DMAreaItem>();
            // pid is placed unquoted into the filter expression, so the comparison follows the
            // column's type. The default -1 selects the root rows.
            foreach (DataRow dataRow in dt.Select("ParentId = " + pid))
            {
                string id = DBTool.ToString(dataRow["ID"]);
                // ABMin, BCMin, ABUnitFlow and BCUnitFlow come from the joined index columns,
                // which are null when the area has no matching index row; DBTool's conversion
                // decides the value then. isDMAArea and IsDMA are both read from ISDMAArea.
                DMAreaItem item = new DMAreaItem()
                {
                    ID = DBTool.ToString(dataRow["ID"]),
                    parentId = DBTool.ToString(dataRow["ParentId"]),
                    blSite = DBTool.ToString(dataRow["blSite"]),
                    areaName = DBTool.ToString(dataRow["AreaName"]),
                    areaLevel = DBTool.ToString(dataRow["AreaLevel"]),
                    areaPos = DBTool.ToString(dataRow["AreaPos"]),
                    areaChargeMan = DBTool.ToString(dataRow["AreaChargeMan"]),
                    areaState = DBTool.ToString(dataRow["AreaState"]),
                    startTime = DBTool.ToString(dataRow["AreaBuildStartTime"]),
                    endTime = DBTool.ToString(dataRow["AreaBuildEndTime"]),
                    areaSize = DBTool.ToString(dataRow["AreaSize"]),
                    areaUserCount = DBTool.ToInt(dataRow["AreaUserCount"]),
                    areaLineLen = DBTool.ToDouble(dataRow["AreaLineLen"]),
                    areaDMACount = DBTool.ToInt(dataRow["AreaDMACount"]),
                    areaTargetLeakageRate = DBTool.ToDouble(dataRow["AreaTargetLeakageRate"]),
                    areaCurLeakageRate = DBTool.ToDouble(dataRow["AreaCurLeakageRate"]),
                    areaTargetProductionSaleDIff = DBTool.ToDouble(dataRow["AreaTargetProductionSaleDIff"]),
                    areaCurProductionSaleDIff = DBTool.ToDouble(dataRow["AreaCurProductionSaleDIff"]),
                    areaMNFMax = DBTool.ToDouble(dataRow["AreaMNFMax"]),
                    areaMNFTarget = DBTool.ToDouble(dataRow["AreaMNFTarget"]),

                    createMan = DBTool.ToString(dataRow["CreateMan"]),
                    createManId = DBTool.ToString(dataRow["CreateManId"]),
                    createTime = DBTool.ToString(dataRow["LastModifyTime"]),
                    lastModifyMan = DBTool.ToString(dataRow["LastModifyMan"]),
                    lastModifyManId = DBTool.ToString(dataRow["LastModifyManId"]),
                    lastModifyTime = DBTool.ToString(dataRow["LastModifyTime"]),
                    isDMAArea = DBTool.ToString(dataRow["ISDMAArea"]),
                    SORT = DBTool.ToString(dataRow["SORT"]),
                    ABMin = DBTool.ToDouble(dataRow["ABMin"]),
                    BCMin = DBTool.ToDouble(dataRow["BCMin"]),
                    ABUnitFlow = DBTool.ToDouble(dataRow["ABUnitFlow"]),
                    BCUnitFlow = DBTool.ToDouble(dataRow["BCUnitFlow"]),
                    IsDMA = DBTool.ToString(dataRow["ISDMAArea"]),
                    business = DBTool.ToString(dataRow["BusinessOffice"])
                };
                // Recursing with this row's ID nests every descendant under it. A row with no
                // children gets an empty list.
                item.children = GetDMAreaNodes(false, dt, id);
                res.Add(item);
            }
            return res;
        }

        /// <summary>
        /// Lists every station type name from the SCADA StationType table, or returns status -1001
        /// with the database message.
        /// </summary>
        public Results<string> GetStationType()
        {
            Results<string> res = new Results<string>();
            string errMsg;
            var dt = DataBaseHelper.ExecuteDataTable("select Name from StationType", SCADA, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "-1001";
                return res;
            }
            foreach (DataRow dataRow in dt.Rows)
            {
                res.getMe.Add(DBTool.ToString(dataRow["Name"]));
            }
            return res;
        }

        /// <summary>
        /// Returns stations from SCADA joined to their type name, optionally restricted to one type
        /// name. Status and message come back through the out parameters: "0000" on success,
        /// "-1001" with an empty list on a query error.
        /// </summary>
        public List<StationData> GetStation(string areaID, int diff, string stationType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<StationData> res = new List<StationData>();

            // The inner join drops stations whose StationTypeID has no type row. Under SQL null
            // rules, 是否停用<>1 also excludes rows where that column is null.
            string sql = "select t.*,t1.Name as StationType from Station t join StationType t1 on t.StationTypeID=t1.ID where  是否停用<>1";

            List<SqlParameter> sqlParameters = new List<SqlParameter>();
            if (!string.IsNullOrEmpty(stationType))
            {
                sql += " and t1.name=@stationType";
                sqlParameters.Add(new SqlParameter("@stationType", stationType));
            }
            var dt = DataBaseHelper.ExecuteDataTable(sql, SCADA, sqlParameters.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1001";
                return res;
            }

            // OID and gisLayer may be absent from the Station table, so the schema of the result
            // is checked once. When OID is missing, rows get OID -1 and an empty gisNum. When
            // gisLayer is missing, rows get an empty gisLayer.
            bool noOID = !dt.Columns.Contains("OID");
            bool noGisLayer = !dt.Columns.Contains("gisLayer");
            foreach (DataRow dr in dt.Rows)
            {
                StationData item = new StationData()
                {
                    ID = DBTool.ToString(dr["ID"]),
                    name = DBTool.ToString(dr["Name"]),
                    divisionID = DBTool.ToString(dr["DivisionID"]),
                    areaName = DBTool.ToString(dr["AreaName"]),
                    stationType = DBTool.ToString(dr["StationType"]),
                    stationNO = DBTool.ToString(dr["StationNO"]),
                    X = DBTool.ToString(dr["X"]),
                    Y = DBTool.ToString(dr["Y"]),
                    minScale = DBTool.ToDouble(dr["MinScale"]),
                    maxScale = DBTool.ToDouble(dr["MaxScale"]),
                    width = DBTool.ToString(dr["Width"]),
                    height = DBTool.ToString(dr["Height"]),
                    address = DBTool.ToString(dr["Address"]),
                    OID = noOID ? -1 : DBTool.ToInt(dr["OID"]),
                    gisNum = noOID ? "" : DBTool.ToString(dr["OID"]),
                    gisLayer = noGisLayer ? "" : DBTool.ToString(dr["gisLayer"])
                };
                res.Add(item);
            }

            return res;
        }

        /// <summary>
        /// Plain Euclidean distance. For example, (0,0) and (3,4) give 5.
        /// </summary>
        public static double GetPointToPointlength(SyraTix.Code.Entity.Point p1, SyraTix.Code.Entity.Point p2)
        {
            return Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
        }

        /// <summary>
        /// Distance from point to the segment p1-p2 rather than to the infinite line. When the
        /// angle at an end is right or obtuse, the nearest point is that end. Otherwise the height
        /// is taken from Heron's area formula.
        /// </summary>
        public static double GetPointToLinelength(SyraTix.Code.Entity.Point point, SyraTix.Code.Entity.Point p1, SyraTix.Code.Entity.Point p2)
        {
            double point_p1 = GetPointToPointlength(point, p1);
            double point_p2 = GetPointToPointlength(point, p2);
            double p1_p2 = GetPointToPointlength(p1, p2);
            // A point within 0.00001 coordinate units of either end counts as lying on the
            // segment.
            if (point_p1 <= 0.00001 || point_p2 <= 0.00001)
            {
                return 0;
            }
            // A segment shorter than the tolerance is treated as the single point p1.
            if (p1_p2 <= 0.00001)
            {
                return point_p1;
            }
            // Law of cosines: the angle at p2 is 90 degrees or more, so the perpendicular foot
            // lies beyond p2. For point (7,4), p1 (0,0) and p2 (4,0): 65 >= 16 + 25, so the result
            // is point_p2 = 5.
            if (point_p1 * point_p1 >= p1_p2 * p1_p2 + point_p2 * point_p2)
            {
                return point_p2;
            }
            if (point_p2 * point_p2 >= p1_p2 * p1_p2 + point_p1 * point_p1)
            {
                return point_p1;
            }
            // Heron's formula uses the semi-perimeter p. For point (0,3), p1 (-4,0) and p2 (4,0),
            // the sides are 5, 5 and 8, so p = 9, s = sqrt(9*4*4*1) = 12, and the height is 2*12/8
            // = 3.
            double p = (p1_p2 + point_p1 + point_p2) / 2;
            double s = Math.Sqrt(p * (p - point_p2) * (p - point_p1) * (p - p1_p2));
            return 2 * s / p1_p2;
        }

        /// <summary>
        /// Ray-casting test toward +X, with the last vertex wrapped to the first through the
        /// modulo. When the crossing count is odd the point is inside. Otherwise the point is still
        /// accepted when it lies closer than diff to any edge. An empty polygon runs neither loop
        /// and returns false.
        /// </summary>
        public static bool IsPolygonContainPoint(SyraTix.Code.Entity.Point point, List<SyraTix.Code.Entity.Point> polygon, int diff)
        {
            int cross = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                SyraTix.Code.Entity.Point p1 = polygon[i];
                SyraTix.Code.Entity.Point p2 = polygon[(i + 1) % polygon.Count];
                // Horizontal edges cannot cross a horizontal ray at a single point, and skipping
                // them also avoids dividing by zero below.
                if (p1.Y == p2.Y)
                {
                    continue;
                }
                if (point.Y < Math.Min(p1.Y, p2.Y))
                {
                    continue;
                }
                // The half-open range [min Y, max Y) counts a vertex shared by two edges only once
                // when the ray passes through it.
                if (point.Y >= Math.Max(p1.Y, p2.Y))
                {
                    continue;
                }
                double x = (point.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;
                // Only crossings strictly to the right count. In the square
                // (0,0),(10,0),(10,10),(0,10), the point (5,5) crosses x=10 but not x=0, so cross
                // = 1 and the point is inside. A point lying exactly on an edge depends on the
                // distance pass below.
                if (x > point.X)
                {
                    cross++;
                }
            }
            if (cross % 2 == 1)
            {
                return true;
            }
            for (int i = 0; i < polygon.Count; i++)
            {
                SyraTix.Code.Entity.Point p1 = polygon[i];
                SyraTix.Code.Entity.Point p2 = polygon[(i + 1) % polygon.Count];
                double len = GetPointToLinelength(point, p1, p2);
                // A strict comparison means diff 0 never accepts a point outside the polygon. For
                // example, (12,5) is 2 from the edge x=10 and is accepted only when diff is 3 or
                // more.
                if (len < diff)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns stations marked against this area's sensor links. When no station type is given,
        /// they are grouped under one synthetic node per station type; otherwise they are returned
        /// as a flat list.
        /// </summary>
        public Results<StationData> GetStationTree(string areaID, int diff, string stationType)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<StationData> res = new Results<StationData>();
            List<StationData> data = GetStation(areaID, diff, stationType, out errMsg, out statusCode);

            List<SqlParameter> sqlParameters = new List<SqlParameter>();
            sqlParameters.Add(new SqlParameter("@areaID", areaID));
            // The area's sensor links are loaded once and then looked up per station in memory. A
            // failure here returns status -0001.
            DataTable dtAreaSensor = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA2_AREA_SENSOR where AreaId=@areaID", DMA, sqlParameters.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-0001";
                res.say.errMsg = errMsg;
                res.say.statusCode = statusCode;
                return res;
            }

            data.ForEach(item =>
            {
                item.type = "station";
                // isChecked is 1 only when the station has a link row with a non-empty
                // DMASensorType. meterPosition is taken from the first link row of any kind, or
                // left empty when there is none. The station ID is placed in quotes in the filter
                // expression.
                DataRow[] rows = dtAreaSensor.Select("StationId='" + item.ID + "'and (DMASensorType is not null and DMASensorType <> '')");
                item.isChecked = rows.Length == 0 ? 0 : 1;
                DataRow[] rows2 = dtAreaSensor.Select("StationId='" + item.ID + "'");
                item.meterPosition = rows2.Length == 0 ? "" : DBTool.ToString(rows2[0]["meterPosition"]);
            });

            // Without a type filter, each StationType row becomes a parent node named after the
            // type, with IDs "-1", "-2", ... in the order the rows come back.
            if (string.IsNullOrEmpty(stationType))
            {
                List<StationData> response = new List<StationData>();

                DataTable dtResult = DataBaseHelper.ExecuteDataTable("select Name from StationType", SCADA, out errMsg);
                for (int i = 0; i < dtResult.Rows.
                    Count; i++)
                {
                    DataRow row = dtResult.Rows[i];
                    StationData dm = new StationData()
                    {
                        name = DBTool.ToString(row["Name"]),
                        ID = "-" + (i + 1)
                    };
                    response.Add(dm);
                }

                // Every station is compared with every group name. A station goes under each group
                // whose name equals its stationType, and a station matching no name is left out of
                // the response.
                for (int i = 0; i < response.Count; i++)
                {
                    data.ForEach(el =>
                    {
                        if (el.stationType == response[i].name)
                        {
                            response[i].children.Add(el);
                        }
                    });
                }
                response.ForEach(item =>
                {
                    res.getMe.Add(item);
                });
                return res;
            }

            // With a type filter the stations are returned ungrouped.
            data.ForEach(item =>
            {
                res.getMe.Add(item);
            });
            return res;
        }

        /// <summary>
        /// Lists the sensors linked to an area that have a DMA sensor type, optionally limited to
        /// one station type, with their SCADA details. Link rows typed "无传感器" become placeholder
        /// entries built from the Station table instead.
        /// </summary>
        public Results<SensorDataMount> GetStationMount(string areaID, string stationType)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<SensorDataMount> res = new Results<SensorDataMount>();
            SqlParameter[] sqlParameters = new SqlParameter[2];
            sqlParameters[0] = new SqlParameter("@areaID", areaID);
            sqlParameters[1] = new SqlParameter("@stationType", stationType);
            // The whole Station table is loaded so that placeholder entries can look up station
            // names in memory.
            DataTable dtStation = DataBaseHelper.ExecuteDataTable("select * from Station", SCADA, out errMsg);
            string sql1 = "select * from CIV_DMA2_AREA_SENSOR where AreaId=@areaID and (DMASensorType is not null and DMASensorType <> '')";
            if (!string.IsNullOrEmpty(stationType))
            {
                sql1 += " and StationType=@stationType";
            }
            DataTable dtAreaSensor = DataBaseHelper.ExecuteDataTable(sql1, DMA, sqlParameters, out errMsg);
            string sql2 = "case t.ID";
            string sql3 = "case t.ID";
            string sql4 = "case t.ID";
            List<string> sensorIDS = new List<string>();
            // Each link row adds one WHEN branch to each of the three CASE texts, mapping the
            // sensor ID to that row's meter position, DMA sensor type and station type. For
            // example, SensorId 12 with MeterPosition A adds " when '12' then 'A'". Values pass
            // through EscapeSqlLiteral before being quoted.
            foreach (DataRow dataRow in dtAreaSensor.Rows)
            {
                sql2 += string.Format(" when '{0}' then '{1}'", EscapeSqlLiteral(DBTool.ToString(dataRow["SensorId"])), EscapeSqlLiteral(DBTool.ToString(dataRow["MeterPosition"])));
                sql3 += string.Format(" when '{0}' then '{1}'", EscapeSqlLiteral(DBTool.ToString(dataRow["SensorId"])), EscapeSqlLiteral(DBTool.ToString(dataRow["DMASensorType"])));
                sql4 += string.Format(" when '{0}' then '{1}'", EscapeSqlLiteral(DBTool.ToString(dataRow["SensorId"])), EscapeSqlLiteral(DBTool.ToString(dataRow["StationType"])));
                sensorIDS.Add("'" + EscapeSqlLiteral(DBTool.ToString(dataRow["SensorId"])) + "'");
                // A placeholder entry takes the station name from the first Station row whose ID
                // equals the link's StationId, and fills the sensor fields with the same marker
                // text.
                if (DBTool.ToString(dataRow["DMASensorType"]) == "无传感器")
                {
                    string id = DBTool.ToString(dataRow["StationId"]);
                    DataRow[] rows = dtStation.Select("ID='" + id + "'");
                    var r = new SensorDataMount()
                    {
                        sensorID = "无传感器",
                        sensorName = "无传感器",
                        ID = id,
                        name = DBTool.ToString(rows[0]["Name"]),
                        meterPosition = DBTool.ToString(dataRow["MeterPosition"]),
                        DMASensorType = DBTool.ToString(dataRow["DMASensorType"]),
                        sensorType = "无传感器",
                        stationType = DBTool.ToString(dataRow["StationType"])
                    };
                    res.getMe.Add(r);
                }
            }

            // sensorIDS collects every link row, placeholders included, so it is empty only when
            // the area has no qualifying links. Returning here avoids running an IN () clause with
            // an empty list.
            if (sensorIDS.Count == 0)
            {
                return res;
            }

            // The placeholders are not in text order: {0} is the meter-position CASE, {1} the
            // DMA-type CASE, {2} the quoted ID list and {3} the station-type CASE; each CASE is
            // closed by the "end" in the format. Disabled sensors are excluded, and sensors
            // without a matching station or sensor type row are dropped by the inner joins. If a
            // sensor ID was linked twice, its first WHEN wins.
            sql1 = string.Format("select t.*,t1.Name as stationName,t2.Name as sensorType, MeterPosition={0} end, DMASensorType={1} end,stationType={3} end from Sensor t join Station t1 on t.StationID=t1.ID join SensorType t2 on t.SensorTypeID=t2.ID where t.是否停用!=1 and t.ID in ({2})",
                sql2, sql3, string.Join(",", sensorIDS), sql4);

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql1, SCADA, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-0001";
                res.say.errMsg = errMsg;
                res.say.statusCode = statusCode;
                return res;
            }

            foreach (DataRow dataRow in dt.Rows)
            {
                var r = new SensorDataMount()
                {
                    sensorID = DBTool.ToString(dataRow["ID"]),
                    sensorName = string.IsNullOrWhiteSpace(DBTool.ToString(dataRow["ShortName"])) ? DBTool.ToString(dataRow["Name"]) : DBTool.ToString(dataRow["ShortName"]),
                    ID = DBTool.ToString(dataRow["StationID"]),
                    name = DBTool.ToString(dataRow["stationName"]),
                    meterPosition = DBTool.ToString(dataRow["MeterPosition"]),
                    DMASensorType = DBTool.ToString(dataRow["DMASensorType"]),
                    sensorType = DBTool.ToString(dataRow["sensorType"]),
                    stationType = DBTool.ToString(dataRow["stationType"])
                };
                res.getMe.Add(r);
            }

            return res;
        }

        /// <summary>
        /// Returns one string: the LastValue of the sensor's SensorRealTime row, or "无数据" when
        /// there is none. A null sensorID is sent as an empty string.
        /// </summary>
        public Results<string> GetSensorRealTimeValue(string sensorID)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> res = new Results<string>();
            string value = "无数据";
            SqlParameter[] sqlParameters = new SqlParameter[] { new SqlParameter("@sensorID", sensorID ?? "") };
            DataTable dt = DataBaseHelper.ExecuteDataTable("select LastValue from SensorRealTime where SensorID=@sensorID", SCADA, sqlParameters, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = statusCode;
                return res;
            }
            // If several rows match, the last one read wins.
            foreach (var dataRow in dt.Rows)
            {
                value = ((DataRow)dataRow)["LastValue"].ToString();
            }
            res.getMe.Add(value);
            return res;
        }

        /// <summary>
        /// Returns water-meter users from the usercharge database that are not linked (LinkState 1)
        /// to any level-1 area, optionally searched by user number, name or address and optionally
        /// paged. The total count is set before the page is read.
        /// </summary>
        public Results<UserData> GetUsersTree(string areaID, string pageIndex, string pageSize, string info)
        {
            string errMsg = "";
            Results<UserData> res = new Results<UserData>();
            try
            {
                List<SqlParameter> sqlParameters = new List<SqlParameter>();
                // Level-1 area IDs come from the DMA database. They are written into the query
                // text as a quoted list because the EXCEPT query runs on a different database.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA2_AREA where AreaLevel=1 and (isDel <>1 or isDel is null)", DMA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    res.say.errMsg = errMsg;
                    res.say.statusCode = "-0001";
                    return res;
                }
                List<string> ids = new List<string>();
                foreach (DataRow dataRow in dt.Rows)
                {
                    ids.Add(EscapeSqlLiteral(DBTool.ToString(dataRow["ID"])));
                }

                sqlParameters.Add(new SqlParameter("@areaID", areaID));
                string sql = "select distinct * from WaterMeterInfo";
                if (!string.IsNullOrWhiteSpace(info))
                {
                    // One @info parameter serves all three LIKE tests, and the % wrapping matches
                    // the text anywhere.
                    sql += " where (用户号 like @info or 用户名 like @info or 用户地址 like @info)";
                    sqlParameters.Add(new SqlParameter("@info", "%" + info + "%"));
                }
                // EXCEPT removes every user row identical to a row linked to those areas and also
                // removes duplicates. The search filter applies only to the first half.
                sql += " except\r\n                select distinct t1.* from WaterMeterInfo t1\r\n                join [CIV_DMA2_AREA_WATERMETER] t2 on t1.OID =t2.LinkId\r\n                where t2.[AreaId] in ('" + string.Join("','", ids) + "') and t2.LinkState = 1";
                int rcdNum = DataBaseHelper.GetRecordCount(sql, usercharge, sqlParameters.ToArray(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    res.say.errMsg = errMsg;
                    res.say.statusCode = "-0001";
                    return res;
                }
                // When nothing matches, an empty list is returned and totalRcdNum is left unset.
                if (rcdNum < 1)
                {
                    return res;
                }
                res.totalRcdNum = rcdNum;
                if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
                {
                    // Page numbering starts at 1. With pageSize 20 and pageIndex 3, starsLine is
                    // 41 and endLine is 61; both are passed to GetPagedQuerySql2 together with the
                    // OID column.
                    int starsLine = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex) - 1) + 1;
                    int endLine = DBTool.ToInt(pageSize) * DBTool.ToInt(pageIndex) + 1;
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "OID", starsLine, endLine, true);
                }
                // The same parameters serve both the count query and the data query, since the
                // paged SQL is built from the same text. When either paging value is blank, the
                // whole set is read.
                DataTable dtList = DataBaseHelper.ExecuteDataTable(sql, usercharge, sqlParameters.ToArray(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    res.say.errMsg = errMsg;
                    res.say.statusCode = "-0002";
                    return res;
                }
                foreach (DataRow dataRow in dtList.Rows)
                {
                    UserData userData = new UserData()
                    {
                        index = DBTool.ToString(dataRow["r"]),
                        OID = DBTool.ToString(dataRow["OID"]),
                        UserNo = DBTool.ToString(dataRow["用户号"]),
                        GISLinkKey = DBTool.ToString(dataRow["sys_GISLinkKey"]),
                        UserName = DBTool.ToString(dataRow["用户名"]),
                        TelMan = DBTool.ToString(dataRow["联系人"]),
                        TelPhone = DBTool.ToString(dataRow["主要联系电话"]),
                        TelPhone2 = DBTool.ToString(dataRow["备用联系电话"]),
                        UserWMState = DBTool.ToString(dataRow["用户状态"]),
                        UserNature = DBTool.ToString(dataRow["用户类型"]),
                        UserNatureID = DBTool.ToString(dataRow["用户类型ID"]),
                        WMFactor = DBTool.ToString(dataRow["水表厂家"]),
                        WMType = DBTool.ToString(dataRow["水表类型"]),
                        WMCaliber = DBTool.ToString(dataRow["水表口径"]),
                        WMAddr = DBTool.ToString(dataRow["用户地址"]),
                        WMBookNo = DBTool.ToString(dataRow["水表号"]),
                        WMBarCode = DBTool.ToString(dataRow["水表条形码"]),
                        WMSteelSealNumber = DBTool.ToString(dataRow["水表钢印号"]),
                        MeterReadingType = DBTool.ToString(dataRow["抄表方式"]),
                        X = DBTool.ToDouble(dataRow["X"]),
                        Y = DBTool.ToDouble(dataRow["Y"]),
                        MeterReadingTypeID = DBTool.ToString(dataRow["抄表方式ID"]),
                        MeterReadingCycle = DBTool.ToString(dataRow["抄表周期"]),
                        InstallDateTime = DBTool.ToString(dataRow["装表日期"]),
                        OpenDateTime = DBTool.ToString(dataRow["通水日期"]),
                        CancleDateTime = DBTool.ToString(dataRow["停用日期"]),
                        BusinessOffice = DBTool.ToString(dataRow["所属营业所"]),
                        Lon = DBTool.ToDouble(dataRow["Lon"]),
                        Lat = DBTool.ToDouble(dataRow["Lat"])
                    };
                    res.getMe.Add(userData);
                }

                return res;
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the original message; the
                // original exception type and stack trace are not kept.
                throw new Exception(ex.Message);
            }
        }

        #endregion
        #endregion
    }
}
