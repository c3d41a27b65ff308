/*
 * Builds per-project statistics of collected GIS features. For each project name it counts point
 * features per GIS layer and sums line lengths per GIS layer. Projects are joined with their
 * report rows and filtered by station, collector, project status and report time. The station
 * comes from the station argument, or otherwise from the user's managed stations. The layer
 * configuration table then decides which layers count as points (图层类型 '1') and which as lines.
 * Each project gets fresh dictionaries pre-filled with zero for every configured layer, so all
 * configured layers appear even when a project has none of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using System.Data;
using TelnoDex;

namespace CityServer.GISProject
{
    public class ProjectStatisOper
    {

        internal static Results<ProjecStatis> ProjecStatis(string userId, string station, string gisGatherMan, string gisProjectStatus, string dateFrom, string dateTo)
        {

            Results<ProjecStatis> result = new Results<ProjecStatis>();
            result.say.statusCode = "0000";
            result.say.errMsg = "";
            string _errMsg = "";
            // Each result row is one report joined to its project. It carries the project ID as
            // pojId and 工程名称 for grouping.
            string linkSql = " select T.ID pojId,T.工程名称,T1.* from [CIV_PATROL_ATT_PROJECT] T\r\n" +
                            "join [CIV_PATROL_ATT_REPORT] T1 on T.ID=T1.[ProjectID]\r\n" +
                            "where (T.是否删除=0 or T.是否删除 is null) ";
            if (!String.IsNullOrWhiteSpace(station))
            {
                // An explicit station replaces the user's scope and matches as a substring.
                linkSql += " and T.处理站点 like '%" + Tools.SqlText(station) + "%' ";
            }
            else
            {
                //管理范围内查询
                var accountArea = WorkFlowManageOper.GetStation(userId).getMe;
                // Each managed station becomes a substring LIKE, and these are OR'ed. A null or
                // empty list adds no condition.
                if (accountArea != null)
                {
                    List<string> exArea = new List<string>();
                    foreach (var item in accountArea)
                    {
                        exArea.Add(" T.处理站点 like '%" + Tools.SqlText(item) + "%' ");
                    }
                    if (exArea.Count > 0)
                    {
                        linkSql += " and (" + string.Join(" or ", exArea) + ")";
                    }
                }
            }
            if (!String.IsNullOrWhiteSpace(gisGatherMan))
            {
                linkSql += " and T.采集人名称 ='" + Tools.SqlText(gisGatherMan) + "' ";
            }
            if (!String.IsNullOrWhiteSpace(gisProjectStatus))
            {
                linkSql += " and T.工程状态 ='" + Tools.SqlText(gisProjectStatus) + "' ";
            }
            if (!String.IsNullOrWhiteSpace(dateFrom) && !String.IsNullOrWhiteSpace(dateTo))
            {
                // between is inclusive at both ends.
                linkSql += " and  T.上报时间 between '" + Tools.SqlText(dateFrom) + "' and '" + Tools.SqlText(dateTo) + "'";
            }

            //查询工程名称
            DataTable namesDt = DataBaseHelper.ExecuteDataTable(linkSql, out _errMsg);
            if (namesDt == null)
            {
                result.say.errMsg = _errMsg;
                result.say.statusCode = "0004";
                return result;
            }
            List<string> pojNames = new List<string>();
            // Collects the distinct project names in first-seen order.
            foreach (DataRow row in namesDt.Rows)
            {
                var pName = DBTool.ToString(row["工程名称"]);
                if (!pojNames.Contains(pName))
                {
                    pojNames.Add(pName);
                }
            }
            //查询所有设备图层(PGIS的图层名称)
            string sql = "select * from [工单设备编辑配置表]";
            DataTable allLayerDt = DataBaseHelper.ExecuteDataTable(sql);
            List<string> pointLayerNames = new List<string>();
            List<string> lineLayerNames = new List<string>();
            foreach (DataRow row in allLayerDt.Rows)
            {
                // 图层类型 '1' marks a point layer. Any other value, including empty, puts the layer
                // in the line list.
                bool isPoint = DBTool.ToString(row["图层类型"]) == "1";
                string tName = DBTool.ToString(row["GIS图层"]);
                if (isPoint)
                {
                    if (!pointLayerNames.Contains(tName))
                    {
                        pointLayerNames.Add(tName);
                    }
                }
                else
                {
                    if (!lineLayerNames.Contains(tName))
                    {
                        lineLayerNames.Add(tName);
                    }
                }
            }
            foreach (var item in pojNames)
            {
                // Selects this project's rows from the in-memory table. The name is quote-escaped
                // for the filter expression as well.
                DataRow[] rows = namesDt.Select("工程名称='" + Tools.SqlText(item) + "'");
                Dictionary<string, int> points = CreatePointDic(pointLayerNames);
                Dictionary<string, double> lines = CreateLineDic(lineLayerNames);                
                foreach (DataRow row in rows)
                {
                    int double_pojId = DBTool.ToInt(row["pojId"]);
                    string layerName = DBTool.ToString(row["LayerName"]);
                    string newGeom = DBTool.ToString(row["NewGeom"]);
                    string gps = DBTool.ToString(row["经纬度"]);
                    // A GeomType of 管点 is counted as a point; every other type is measured as a
                    // line.
                    bool isPoint = DBTool.ToString(row["GeomType"]) == "管点";
                    if (String.IsNullOrWhiteSpace(newGeom))
                    {
                        continue;
                    }
                    if (isPoint)
                    {
                        // Reports on layers missing from the configuration are skipped rather than
                        // added.
                        if (!points.Keys.Contains(layerName))
                        {
                            continue;
                        }
                        points[layerName] = points[layerName] + 1;
                    }
                    else
                    {
                        if (!lines.Keys.Contains(layerName))
                        {
                            continue;
                        }
                        // The length comes from the two GPS endpoints in 经纬度, not from NewGeom.
                        // The running total is rounded after every addition, e.g. 10.25 + 3.46
                        // gives 13.71.
                        lines[layerName] = Math.Round(lines[layerName] + Tools.CalLineDisByGps(gps), 2);
                    }
                }
                ProjecStatis p = new ProjecStatis();
                p.pojName = item;
                p.points = points;
                p.lines = lines;
                result.getMe.Add(p);
            }
            return result;                     
        }
        /// <summary>
        /// Keys must be unique or Add throws. The lists built above are already de-duplicated.
        /// </summary>
        public static Dictionary<string, int> CreatePointDic(List<string> pointNames)
        {
            Dictionary<String, int> points = new Dictionary<string, int>();
            foreach (string str in pointNames)
            {
                points.Add(str, 0);
            }
            return points;
        }
        public static Dictionary<string, double> CreateLineDic(List<string> lineNames)
        {
            Dictionary<String, double> lines = new Dictionary<string, double>();
            foreach (string str in lineNames)
            {
                lines.Add(str, 0);
            }
            return lines;
        }
    }
}
