/*
 * Builds per-project statistics from inspection reports. It queries project rows joined to their
 * report rows, filtered by station (or by the user's stations), gatherer, status and report date,
 * and keeps the first gatherer and area seen for each distinct project name. It then reads the
 * layer configuration to split layer names into point and line layers. For each project it counts
 * point reports per point layer and sums line lengths in metres per line layer, using the GPS
 * endpoint pairs in CalLineDisByGps and CalcLatLngDistance. It also tracks the largest "管径" value
 * and returns everything in a Results wrapper with a status code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using TelnoDex;
using CityServer.Lawer;
using System.Data;
using CityServer.TELRALIA.Model;

namespace CityServer.TELRALIA.DAL
{
    /// <summary>
    /// 巡检工程上报统计页面后台
    /// </summary>
    public class ProjectStatisOper
    {
        /// <summary>
        /// Kilometres; CalcLatLngDistance multiplies its result by 1000, so the distances it
        /// returns are in metres.
        /// </summary>
        private const double EARTH_RADIUS = 6378.137;
        
        internal static Results<ProjecStatis> ProjecStatis(string userId,string station, string gisGatherMan, string gisProjectStatus, string dateFrom, string dateTo)
        {
            // statusCode "0000" and an empty errMsg stay in place unless the main query returns no
            // table.
            Results<ProjecStatis> statLst = new Results<ProjecStatis>();
            statLst.say.statusCode = "0000";
            statLst.say.errMsg = "";

            string errMsg = "";
            string sql = @" select T.ID pojId,T.工程名称,T.采集人名称,T.坐标位置,T1.* from [CIV_PATROL_ATT_PROJECT] T
                            join [CIV_PATROL_ATT_REPORT] T1 on T.ID=T1.[ProjectID]
                            where (T.是否删除=0 or T.是否删除 is null) ";
            // An explicit station wins. Otherwise rows must match any station returned for userId,
            // and if that call returns null or an empty list, no station filter is added at all.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and T.处理站点 like '%" + SqlText(station) + "%' ";
            }
            else
            {
                var stations = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                if (stations != null)
                {
                    var sqls = new List<string>();
                    foreach (string s in stations)
                    {
                        sqls.Add(" T.处理站点 like '%" + SqlText(s) + "%' ");
                    }
                    if (sqls.Count > 0)
                    {
                        sql += " and (" + string.Join(" or ", sqls) + ")";
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(gisGatherMan))
            {
                sql += " and T.采集人名称 ='" + SqlText(gisGatherMan) + "' ";
            }
            if (!string.IsNullOrWhiteSpace(gisProjectStatus))
            {
                sql += " and T.工程状态 ='" + SqlText(gisProjectStatus) + "' ";
            }
            // The date filter is applied only when both bounds are given; BETWEEN includes both
            // ends.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and  T.上报时间 between '" + SqlText(dateFrom) + "' and '" + SqlText(dateTo) + "'";
            }
            DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(sql,out errMsg);
            // A null table means the query failed, so the result carries code "0004", errMsg, and
            // no items.
            if (dt == null)
            {
                statLst.say.errMsg = errMsg;
                statLst.say.statusCode = "0004";
                return statLst;
            }


            // These three lists are parallel and share one index per project. The first row seen
            // for a name supplies its gatherer and area, and later rows with other values are
            // ignored.
            List<string> projectNames = new List<string>();
            List<string> peoples = new List<string>();
            List<string> projectAreas = new List<string>();
            foreach (DataRow r in dt.Rows)
            {
                string projectName = Lawer.DBTool.ToString(r["工程名称"]);
                if (!projectNames.Contains(projectName))
                {
                    projectNames.Add(projectName);
                    peoples.Add(Lawer.DBTool.ToString(r["采集人名称"]));
                    projectAreas.Add(Lawer.DBTool.ToString(r["坐标位置"]));
                }
            }
            DataTable dt1 = Lawer.DataBaseHelper.ExecuteDataTable("select * from [工单设备编辑配置表]");
            List<string> pointGISNames = new List<string>();
            List<string> lineGISNames = new List<string>();
            foreach(DataRow r in dt1.Rows)
            {
                // A layer type of "1" puts the name in the point list; any other value, including
                // empty, puts it in the line list. Duplicate names are skipped.
                bool isPoint = Lawer.DBTool.ToString(r["图层类型"]) == "1";
                string gisName = Lawer.DBTool.ToString(r["GIS图层"]);
                if (isPoint)
                {
                    if (!pointGISNames.Contains(gisName))
                    {
                        pointGISNames.Add(gisName);
                    }
                }
                else
                {
                    if (!lineGISNames.Contains(gisName))
                    {
                        lineGISNames.Add(gisName);
                    }
                }
            }

            for (int i = 0; i < projectNames.Count; i++)
            {
                string projectName = projectNames[i];

                // The name is written into a DataTable.Select expression, so doubling its quotes
                // keeps a name such as "A'B" matching its own rows.
                DataRow[] details = dt.Select("工程名称='" + SqlText(projectName) + "'");

                // Fresh dictionaries for each project mean that every configured layer appears in
                // every result, with 0 where it has no reports.
                Dictionary<string, int> pointGISDic = CreatePointDic(pointGISNames);
                Dictionary<string, double> lineGISDic = CreateLineDic(lineGISNames);
                // One maximum for the whole project, taken across all of its line layers.
                int maxDiameter = 0;
                foreach (var detail in details)
                {
                    string layerName = DBTool.ToString(detail["LayerName"]);
                    string newGeom = DBTool.ToString(detail["NewGeom"]);
                    string GPSArea = DBTool.ToString(detail["经纬度"]);
                    bool isPoi = DBTool.ToString(detail["GeomType"]) == "管点";

                    // Rows with an empty NewGeom, and rows whose layer is not configured, add
                    // nothing.
                    if (!string.IsNullOrWhiteSpace(newGeom))
                    {
                        if (isPoi)
                        {
                            if (pointGISDic.Keys.Contains(layerName))
                            {
                                pointGISDic[layerName] = pointGISDic[layerName] + 1;
                            }
                        }
                        else
                        {
                            if (lineGISDic.Keys.Contains(layerName))
                            {
                                // NewAtt is read as comma-separated key:value pairs, and only the
                                // first "管径" pair is used. For example, "管径:300,材质:PE" raises
                                // maxDiameter to 300 if it was lower.
                                string[] attStrs = DBTool.ToString(detail["NewAtt"]).Split(',');
                                foreach (string attStr in attStrs)
                                {
                                    if (attStr.Split(':')[0] == "管径")
                                    {
                                        if (attStr.Split(':')[1] != "" && DBTool.ToInt(attStr.Split(':')[1]) > maxDiameter)
                                        {
                                            maxDiameter = DBTool.ToInt(attStr.Split(':')[1]);
                                        }
                                        break;
                                    }
                                }
                                // The running total is rounded to 2 decimals after each added
                                // segment length.
                                lineGISDic[layerName] = Math.Round(lineGISDic[layerName] + CalLineDisByGps(GPSArea), 2);
                            }
                        }
                    }


                }

                ProjecStatis statPof = new ProjecStatis();
                statPof.people = peoples[i];
                statPof.pojArea = projectAreas[i];
                // "0" when no line report carried a diameter.
                statPof.gj = maxDiameter.ToString();
                statPof.pojName = projectName;
                statPof.points = pointGISDic;
                statPof.lines = lineGISDic;
                statLst.getMe.Add(statPof);
            }
            return statLst;
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL or Select
            // literal; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns one entry per name, starting at 0. Dictionary.Add throws on a duplicate name, so
        /// callers pass de-duplicated lists.
        /// </summary>
        public static Dictionary<string, double> CreateLineDic(List<string> lineNames)
        {
            Dictionary<string, double> listDict = new Dictionary<string, double>();
            foreach (string pointname in lineNames)
            {
                listDict.Add(pointname, 0);
            }
            return listDict;
        }
        public static Dictionary<string, int> CreatePointDic(List<string> pointNames)
        {
            Dictionary<string,int> listDict = new Dictionary<string, int>();
            foreach (string pointname in pointNames)
            {
                listDict.Add(pointname,0);
            }
            return listDict;
        }

        /// <summary>
        /// Expects two "|"-separated endpoints, each with exactly three comma parts, of which only
        /// the first two (latitude, longitude) are used. Empty input, "NaN", or any other shape
        /// returns 0, and double.Parse throws on non-numeric parts.
        /// </summary>
        internal static double CalLineDisByGps(string gps)
        {
            double len = 0;
            if (string.IsNullOrWhiteSpace(gps))
            {
                return len;
            }

            if (gps.Contains("NaN"))
            {
                return len;
            }
            string[] lineArray = gps.Split('|');
            if (lineArray.Length!=2)
            {
                return len;
            }

            string fromStr = lineArray[0];
            string endStr = lineArray[1];
            string[] lat = fromStr.Split(',');
            if (lat.Length!=3)
            {
                return len;
            }
            string[] lnt = endStr.Split(',');
            if (lnt.Length!=3)
            {
                return len;
            }
            
            len = CalcLatLngDistance(double.Parse(lat[0]), double.Parse(lat[1]), double.Parse(lnt[0]), double.Parse(lnt[1]));
            return Math.Round(len, 2);
        }

        public static double CalcLatLngDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double radLat1 = Rad(lat1);
            double radLat2 = Rad(lat2);
            double a = radLat1 - radLat2;
            double b = Rad(lng1) - Rad(lng2);
            // Haversine great-circle distance in kilometres, scaled by 10000 so the next step
            // rounds it to 0.0001 km (0.1 m). Example: (30,120) to (30,120.01) is about 0.9641 km,
            // so 964.1 m is returned.
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2))) * EARTH_RADIUS * 10000;
            result = Math.Round(result) / 10000;
            return result * 1000; //米
        }
        private static double Rad(double d)
        {
            return d * Math.PI / 180.0;
        }
    }
}
