/*
 * Builds and runs statistics queries over patrol feedback tables and drainage fault reports,
 * returning JSON, Excel exports or object lists. getSqlString reads the feedback-table
 * configuration and keeps tables that have a GIS coordinate column and either valve-number column
 * spelling. For each kept table it joins against CIV_PATROL_TASK_POINT within a feedback-time
 * window and unions the results, which the repair methods page or export. The booster methods load
 * a named patrol area's polygon, fetch non-deleted fault reports in a time range, and keep those
 * whose "x,y" coordinate lies inside it. Text inputs reach SQL through EscapeSql, and sort fields
 * are checked against a pattern before paging.
 */
using MapGIS_CitySvr_Authority;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;
using System.Json;
using Peldavia.AuditPlatform.Config;
using Peldavia.MapGISCitySvr.Common;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace CitySvr_Biz_VELRONIA
{
    public class StatisticsOper
    {
        //获取查询语句
        public string getSqlString( string dateFrom, string dateTo,out string strErrMsg, out string strStatusCode) 
        {
            strErrMsg = "";
            strStatusCode = "0000";
            string strSql = string.Empty;
            //反馈表和编号字段名
            Dictionary<string, string> dicFeedBack = new Dictionary<string, string>();
            // Each name read here is later placed into SQL as a table identifier; distinct also
            // keeps dicFeedBack.Add from meeting a duplicate key.
            strSql = string.Format("select distinct 反馈表名 from [工单设备反馈配置表]");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref strErrMsg);
            // A failed query, an empty configuration table or any error text all end here with
            // status 1001 and an empty query string.
            if (dt == null || dt.Rows.Count == 0 || strErrMsg != "")
            {
                strErrMsg = "工单设备反馈配置表配置信息有错误";
                strStatusCode = "1001";
                return "";
            }
            foreach (DataRow item in dt.Rows)
            {
                var feedBackName = item["反馈表名"].ToString();
                //有新阀门编号字段的反馈表
                if (DatabaseHelper.Instance.ExistColumn(feedBackName, "新阀门编号", ref strErrMsg) && DatabaseHelper.Instance.ExistColumn(feedBackName, "GIS坐标", ref strErrMsg))
                {
                    // The first spelling is checked first, so a table having both columns maps to
                    // 新阀门编号; a table lacking GIS坐标, or lacking both spellings, is left out of the
                    // union.
                    dicFeedBack.Add(feedBackName, "新阀门编号");
                }

                else if (DatabaseHelper.Instance.ExistColumn(feedBackName, "新编阀门编号", ref strErrMsg) && DatabaseHelper.Instance.ExistColumn(feedBackName, "GIS坐标", ref strErrMsg))
                {
                    dicFeedBack.Add(feedBackName, "新编阀门编号");
                }
            }

            //存放各反馈表查询语句的集合
            List<string> sqlList = new List<string>();
            // The window is defaulted only when both bounds are blank; if just one is blank, it
            // enters the between clause as an empty literal.
            if(string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                dateFrom = "1970-01-01 00:00:00";
                dateTo = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            //查询GIS图层，两张表关联下图层和图层下的点位编号是唯一的
            foreach (var item in dicFeedBack)
            {
                // {0} is the feedback table, {1} and {2} the escaped time bounds, {3} the chosen
                // valve column; aliasing {3} to 新编阀门编号 gives every branch the same column names so
                // the union lines up.
                var sql = string.Format(@"select {0}.GIS图层 GIS图层,{0}.GIS编号  GIS编号,{0}.{3} 新编阀门编号,{0}.GIS坐标  GIS坐标,CIV_PATROL_TASK_POINT.FeedbackTime 反馈时间,CIV_PATROL_TASK_POINT.remark 位置
                from {0},CIV_PATROL_TASK_POINT
                where  {0}.GIS图层 = CIV_PATROL_TASK_POINT.GisLayer and 
                {0}.GIS编号 = CIV_PATROL_TASK_POINT.FieldValue and 
                {0}.ID = CIV_PATROL_TASK_POINT.FeedbackID 
                and {0}.{3} <> ''
                and {0}.{3} is not null
                and  CIV_PATROL_TASK_POINT.Type = 1 
                and  CIV_PATROL_TASK_POINT.FeedbackID>0
                and  CIV_PATROL_TASK_POINT.FeedbackTime between '{1}' and '{2}'
                  ",
                  item.Key, EscapeSql(dateFrom), EscapeSql(dateTo), item.Value);

                sqlList.Add(sql);
            }

            // union also drops rows repeated across tables. With no qualifying table this returns
            // an empty string while the status code stays 0000.
            return string.Join("\n union \n", sqlList.ToArray());
        }


        #region 泵站故障事件

        /// <summary>
        /// Returns the union as JSON, paged only when a positive page size, a positive page index
        /// and sort fields are all given.
        /// </summary>
        public string GetRepairGisStatisticsInfo(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom,
            string dateTo, 
            out int nTotalNum, out string strErrMsg, out string strStatusCode)
        {
            strErrMsg = "";
                nTotalNum = 0;
                strStatusCode = "0000";
                //获取查询语句
                var sql = getSqlString(dateFrom, dateTo, out strErrMsg, out strStatusCode);
                if (string.IsNullOrWhiteSpace(sql))
                {
                    return "";
                }
                //分页
                nTotalNum = DatabaseHelper.Instance.GetRecordCount(sql, out strErrMsg);

                if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    if (!IsValidSortFields(sortFields))
                    {
                        strErrMsg = "排序字段有误";
                        strStatusCode = "1001";
                        return "";
                    }
                    // Example: pageSize 20 and pageIndex 3 give begin 41 and end 61. The direction
                    // test is case-sensitive, so only exactly "desc" sorts descending.
                    int begin = pageSize * (pageIndex - 1) + 1;
                    int end = pageSize * pageIndex + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, begin, end, direction == "desc");
                }
                
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strErrMsg);
                // No rows is reported with the same status 1002 as a query error.
                if (dt == null || dt.Rows.Count == 0 || strErrMsg != "")
                {
                    strStatusCode = "1002";
                    return "";
                }
                else
                {
                    return dt.ToJson();
                }
        }

        /// <summary>
        /// Runs the same union without paging and turns every row into an Excel export.
        /// </summary>
        public string ExportRepairGisStatisticsInfo(
           string dateFrom,
            string dateTo, 
            out string strErrMsg, out string strStatusCode)
        {
            strErrMsg = "";
            strStatusCode = "0000";
            //获取查询语句
            var sql = getSqlString(dateFrom, dateTo, out strErrMsg, out strStatusCode);
            if (string.IsNullOrWhiteSpace(sql))
            {
                return "";
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strErrMsg);
            if (dt == null || dt.Rows.Count == 0 || strErrMsg != "")
            {
                strStatusCode = "1002";
                return "";
            }
            else
            {
                return dt.Export2Excel("阀门巡检反馈记录表", ref strStatusCode, ref strErrMsg);
            }
        }


        /// <summary>
        /// Reads only the first ring of a JSON object's "rings" array, each entry holding x then y;
        /// an empty input gives an empty array.
        /// </summary>
        private MapPoint[] getPolygonPoints(string areaStr)
        {
            List<MapPoint> mapPoints = new List<MapPoint>();
            if (string.IsNullOrEmpty(areaStr)) return mapPoints.ToArray();
            JsonObject jsonPolygon = JsonObject.Parse(areaStr);
            foreach (JsonProperty jsonLocation in jsonPolygon["rings"][0])
            {
                double x = jsonLocation[0].ToDouble();
                double y = jsonLocation[1].ToDouble();
                MapPoint mapPoint = new MapPoint(x, y);
                mapPoints.Add(mapPoint);
            }
            return mapPoints.ToArray();
        }

        public List<Booster> GetBoosterTroubleInfo(
            string area, string startTime, string endTime,
            out string errMsg, out string statusCode)
        {
            List<Booster> datas = new List<Booster>();
            errMsg = "";
            statusCode = "0000";
            // The area must match a Name flagged IsExist=1; if several match, only the first row's
            // polygon is used.
            string sql = "select AreaPolygon from CIV_PATROL_AREA where Name='" + EscapeSql(area) + "' and IsExist=1";
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt1 == null || dt1.Rows.Count == 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1002";
                return datas;
            }

            string areaPolygon = dt1.Rows[0]["AreaPolygon"].ToString();
            MapPoint[] polygons = getPolygonPoints(areaPolygon);

            //构造sql
            string sqlStr = @"select t.* from 排水故障上报事件表 t where 上报时间 between '" + EscapeSql(startTime) + "' and '" + EscapeSql(endTime) + "' " +
            @"and 是否删除=0 order by ID desc";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, ref errMsg);
            if (dt == null || dt.Rows.Count == 0 || errMsg != "")
            {
                statusCode = "1002";
                return datas;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Coordinates are stored as "x,y"; a value that does not split into exactly
                    // two parts is skipped silently.
                    string points = dr["坐标位置"].ToString();
                    string[] point = points.Split(',');
                    if (point.Length==2)
                    {
                        int flag = Peldavia.MapGISCitySvr.Lawer.Base.CalculateTool.CalIsDotinPolygon(
                                            new MapPoint(point[0].ToDouble(), point[1].ToDouble()), polygons);
                        // Only a result of 1 from the point-in-polygon test keeps the report, and
                        // kept rows stay in ID-descending order.
                        if (flag == 1)
                        {
                            Booster booster = new Booster();
                            booster.ID = DBTool.ToString(dr["ID"]);
                            booster.事件编号 = DBTool.ToString(dr["事件编号"]);
                            // The area name comes from the caller's input, since the fault table
                            // row is not read for it.
                            booster.区域名称 = area;
                            booster.泵站名称 = DBTool.ToString(dr["泵站名称"]);
                            booster.上报站点 = DBTool.ToString(dr["上报站点"]);
                            booster.上报人 = DBTool.ToString(dr["上报人"]);
                            booster.上报时间 = DBTool.ToString(dr["上报时间"]);
                            booster.故障内容 = DBTool.ToString(dr["故障内容"]);
                            booster.坐标位置 = DBTool.ToString(dr["坐标位置"]);

                            datas.Add(booster);
                        }
                    }
                }
            }

            return datas;
        }
        /// <summary>
        /// The whole filtered list is returned, and totalNum is its full length.
        /// </summary>
        public List<Booster> GetBoosterTroubleInfoWithPaging(int pageSize, int pageIndex,
          string area, string startTime, string endTime,
            out int totalNum,
            out string errMsg, out string statusCode)
        {
            totalNum = 0;
            List<Booster> datas = GetBoosterTroubleInfo(area, startTime, endTime,
            out errMsg, out statusCode);
            totalNum = datas.Count;

            return datas;
        }

        public string ExportBoosterTroubleInfo(
          string area, string startTime, string endTime,
            out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // Lookup errors and status reach the caller through the out parameters; an empty list
            // becomes an empty table and gives status 1002.
            DataTable dt = GetBoosterTroubleInfo(area, startTime, endTime,
            out errMsg, out statusCode).ToDataTable();
            if (dt == null || dt.Rows.Count == 0 || errMsg != "")
            {
                statusCode = "1002";
                return "";
            }
            else
            {
                return dt.Export2Excel("泵站故障清单表", ref statusCode, ref errMsg);
            }
        }
        #endregion

        #region private method

        /// <summary>
        /// Doubling single quotes keeps the value inside its quoted SQL literal; null passes
        /// through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts an optional prefix such as t. or [t]., one word-character name, optionally
        /// bracketed, and an optional asc or desc; for example "ID desc" matches, while "ID desc;x"
        /// does not.
        /// </summary>
        private static readonly Regex SortFieldPattern = new Regex(
            @"^(\[?\w+\]?\.)?\[?\w+\]?(\s+(asc|desc))?$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Every comma-separated piece must match after trimming; an empty piece, as from a
        /// trailing comma, fails because the pattern needs at least one word character.
        /// </summary>
        private static bool IsValidSortFields(string sortFields)
        {
            foreach (string field in sortFields.Split(','))
            {
                if (!SortFieldPattern.IsMatch(field.Trim()))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion 
    }
}
