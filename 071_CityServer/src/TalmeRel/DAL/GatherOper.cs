/*
 * Builds per-project survey statistics. One SQL query joins project rows with their report rows
 * under optional filters, and the rows are grouped by 事件编号. For each project, point features are
 * counted and line lengths are summed per layer. The layers come from the map service, limited to
 * children of the requested network class and split into point and non-point sets. Each line
 * length is the great-circle distance between the two GPS endpoints stored on a report row. All
 * state is local to each call, so an instance keeps nothing between requests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.TalmeRel.Model;
using TelnoDex;
using System.Linq;
using System.Configuration;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.TalmeRel.DAL
{
    public class GatherOper
    {
        #region 工程统计
        /// <summary>
        /// 获取工程统计
        /// </summary>
        public Results<ProjecStatisNew> ProjecStatis(string userId, string station, string gisGatherMan, string gisProjectStatus, string dateFrom, string dateTo, string netWorkClass, string mapName)
        {
            // statusCode starts as "0000" with an empty errMsg, and only a failed query below
            // changes it, to "0004".
            Results<ProjecStatisNew> results = new Results<ProjecStatisNew>();
            results.say.statusCode = "0000";
            results.say.errMsg = "";
            string error = "";

            // Soft-deleted projects are excluded, and a null 是否删除 counts as not deleted. Each
            // result row is one report row, so a project appears once per report.
            string sql = @" select T.ID pojId,T.工程名称,T.事件编号,T.采集人名称,T.工程状态,T1.* from [CIV_PATROL_ATT_PROJECT] T
                            join [CIV_PATROL_ATT_REPORT] T1 on T.ID=T1.[ProjectID]
                            where (T.是否删除=0 or T.是否删除 is null) ";

            if (string.IsNullOrWhiteSpace(mapName))
            {
                // An empty mapName falls back to the MapServerName app setting, which
                // GetLayerNameByNetWorkClass uses to find the map service.
                mapName = ConfigurationManager.AppSettings["MapServerName"];
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                // station is matched as a substring, so a partial name selects every site that
                // contains it.
                sql += " and T.处理站点 like '%" + SqlEscape(station) + "%' ";
            }
            else
            {
                //根据登录人Id，查出其所有的站点
                List<string> sites = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                // With no station given, the user's own sites are OR-ed together. A null or empty
                // site list adds no site filter at all.
                if (sites != null)
                {
                    List<string> strin = new List<string>();
                    foreach (string str in sites)
                    {
                        strin.Add(" T.处理站点 like '%" + SqlEscape(str) + "%' ");
                    }
                    if (strin.Count > 0)
                    {
                        sql += " and (" + string.Join(" or ", strin) + ")";
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(gisGatherMan))
            {
                sql += " and T.采集人名称 ='" + SqlEscape(gisGatherMan) + "' ";
            }

            if (!string.IsNullOrWhiteSpace(gisProjectStatus))
            {
                sql += " and T.工程状态 ='" + SqlEscape(gisProjectStatus) + "' ";
            }

            // The date range applies only when both ends are given. BETWEEN includes both bounds,
            // and the strings are compared the way the database interprets them.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and  T.上报时间 between '" + SqlEscape(dateFrom) + "' and '" + SqlEscape(dateTo) + "'";
            }

            if (!string.IsNullOrWhiteSpace(netWorkClass))
            {
                sql += " and T.NetworkClass = '" + SqlEscape(netWorkClass) + "'";
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out error);
            // A null table means the query failed: the error text is returned with status "0004"
            // and no models.
            if (dt == null)
            {
                results.say.errMsg = error;
                results.say.statusCode = "0004";
                return results;
            }

            List<string> pojIds = new List<string>();
            List<string> projectNumbers = new List<string>();//工程编号
            List<string> projectStatuss = new List<string>();//工程状态
            List<string> gatherMans = new List<string>();//采集人
            List<string> projectNames = new List<string>();//工程名称
            // Rows are grouped by 事件编号, and the name, status and gatherer come from the first row
            // seen for each number. The four lists stay index-aligned, so index i describes one
            // project.
            foreach (DataRow dr in dt.Rows)
            {
                if (!projectNumbers.Contains(DBTool.ToString(dr["事件编号"])))
                {
                    string projectName = DBTool.ToString(dr["工程名称"]);
                    projectNames.Add(projectName);
                    projectNumbers.Add(DBTool.ToString(dr["事件编号"]));
                    projectStatuss.Add(DBTool.ToString(dr["工程状态"]));
                    gatherMans.Add(DBTool.ToString(dr["采集人名称"]));
                }
            }

            string sql2 = @"select * from [工单设备编辑配置表]";
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql2);
            List<string> polyLayerLayerName = new List<string>();
            List<string> lineLayerLayerName = new List<string>();
            System.Collections.Generic.List<CityServer.DataTypes.LayerDetails> lrList = GetLayerNameByNetWorkClass(netWorkClass, mapName);
            for (int i = 0; i < lrList.Count; i++)
            {
                // Only "civGeometryPoint" layers count as points; every other geometry type is
                // treated as a line layer.
                bool isPoint = lrList[i].geometryType == "civGeometryPoint";
                string layerName = lrList[i].name;
                if (isPoint)
                {
                    if (!polyLayerLayerName.Contains(layerName))
                        polyLayerLayerName.Add(layerName);
                }
                else
                {
                    if (!lineLayerLayerName.Contains(layerName))
                        lineLayerLayerName.Add(layerName);
                }
            }

            for (int i = 0; i < projectNumbers.Count; i++)
            {
                string projectNumber = projectNumbers[i];
                // DataTable.Select filters quote strings like SQL does, so the same escaping keeps
                // the number inside its literal.
                DataRow[] drs = dt.Select("事件编号='" + SqlEscape(projectNumber) + "'");
                // Each project gets fresh zeroed dictionaries, so every project lists every layer
                // even when it has no features on it.
                Dictionary<string, int> points = CreatePointDic(polyLayerLayerName);//设备
                Dictionary<string, double> lines = CreateLineDic(lineLayerLayerName);//管线
                foreach (DataRow closeDr in drs)
                {
                    int sid = DBTool.ToInt(closeDr["pojId"]);
                    string layerName = DBTool.ToString(closeDr["LayerName"]);
                    string newGeom = DBTool.ToString(closeDr["NewGeom"]);
                    string gpsLatLong = DBTool.ToString(closeDr["经纬度"]);
                    bool isPoint = DBTool.ToString(closeDr["GeomType"]) == "管点";
                    // Rows without NewGeom are not counted, and rows whose LayerName is not among
                    // the network class's layers are skipped as well.
                    if (string.IsNullOrWhiteSpace(newGeom))
                        continue;
                    // A row is a point only when GeomType is exactly 管点, and each such row adds
                    // one to its layer's count.
                    if (isPoint)
                    {
                        if (!points.Keys.Contains(layerName))
                            continue;
                        points[layerName] = points[layerName] + 1;
                    }
                    else
                    {
                        if (!lines.Keys.Contains(layerName))
                            continue;
                        // Rounding after each addition keeps floating-point drift out of the
                        // total; for example, 0.1 + 0.2 is stored as 0.3.
                        lines[layerName] = Math.Round(lines[layerName] + CalLineDisByGps(gpsLatLong), 2);
                    }
                }
                ProjecStatisNew model = new ProjecStatisNew();
                model.pojName = projectNames[i];
                model.points = points;
                model.lines = lines;
                model.projectNumber = projectNumbers[i];
                model.projectStatus = projectStatuss[i];
                model.gatherMan = gatherMans[i];
                results.getMe.Add(model);
            }
            return results;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted literal, so a'b becomes
        /// a''b; null passes through unchanged.
        /// </summary>
        private static string SqlEscape(string value)
        {
            if (value == null)
                return value;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so the names passed in must already be
        /// deduplicated, as ProjecStatis does.
        /// </summary>
        public static Dictionary<string, int> CreatePointDic(List<string> pointNames)
        {
            Dictionary<string, int> values = new Dictionary<string, int>();
            foreach (string key in pointNames)
            {
                values.Add(key, 0);
            }
            return values;
        }

        /// <summary>
        /// Works like CreatePointDic but holds double totals for lengths; keys must be unique here
        /// too.
        /// </summary>
        public static Dictionary<string, double> CreateLineDic(List<string> lineNames)
        {
            Dictionary<string, double> values = new Dictionary<string, double>();
            foreach (string key in lineNames)
            {
                values.Add(key, 0);
            }
            return values;
        }

        /// <summary>
        /// Earth radius in kilometres; CalcLatLngDistance multiplies by it and then converts the
        /// result to metres.
        /// </summary>
        private const double EARTH_RADIUS = 6378.137;
        private static double Rad(double d)
        {
            return (double)d * Math.PI / 180.0;
        }

        /// <summary>
        /// Haversine great-circle distance in metres, rounded to 0.1 m by keeping four decimal
        /// places in kilometres. For example, latitude 30 to 30.001 at the same longitude gives
        /// 0.0000174533 rad × 6378.137 = 0.111319 km, which rounds to 0.1113 km and is returned as
        /// 111.3.
        /// </summary>
        public static double CalcLatLngDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double radLat1 = Rad(lat1);
            double radLat2 = Rad(lat2);
            double a = radLat1 - radLat2;
            double b = Rad(lng1) - Rad(lng2);
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
            result = result * EARTH_RADIUS;
            result = Math.Round(result * 10000) / 10000;
            result = result * 1000;
            return result;
        }

        /// <summary>
        /// Expects "lat,lng,x|lat,lng,x": two points separated by '|', each with exactly three
        /// comma fields, of which the third is ignored. Blank input, any "NaN", or a wrong number
        /// of parts yields 0. A non-numeric field makes double.Parse throw, and the exception
        /// leaves ProjecStatis.
        /// </summary>
        internal static double CalLineDisByGps(string gps)
        {
            double dis = 0;
            if (string.IsNullOrWhiteSpace(gps))
                return dis;
            if (gps.Contains("NaN"))
                return dis;
            string[] str = gps.Split('|');
            if (str.Length != 2)
                return dis;
            string str1 = str[0];
            string str2 = str[1];
            string[] str1arr = str1.Split(',');
            if (str1arr.Length != 3)
                return dis;
            string[] str2arr = str2.Split(',');
            if (str2arr.Length != 3)
                return dis;
            dis = CalcLatLngDistance(double.Parse(str1arr[0]), double.Parse(str1arr[1]), double.Parse(str2arr[0]), double.Parse(str2arr[1]));
            return Math.Round(dis, 2);
        }

        /// <summary>
        /// 获取该网络类下，所有的图层名称
        /// </summary>
        /// <param name="netWorkClass"></param>
        /// <returns></returns>
        public List<CityServer.DataTypes.LayerDetails> GetLayerNameByNetWorkClass(string netWorkClass, string mapName)
        {
            List<CityServer.DataTypes.LayerDetails> projects = new List<CityServer.DataTypes.LayerDetails>();
            var msinfo = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapName);

            var allLyrDetails = msinfo.GetAllLayerDetails();
            for (int i = 0; i < allLyrDetails.Count; i++)
            {
                // Keeps only direct children of a parent layer named exactly netWorkClass.
                // Top-level layers have no parent and are skipped. When nothing matches, the list
                // is empty and ProjecStatis counts nothing.
                if (allLyrDetails[i].parentLayer != null && allLyrDetails[i].parentLayer.name == netWorkClass)
                {
                    projects.Add(allLyrDetails[i]);
                }
            }

            return projects;
        }

        #endregion
    }
}
