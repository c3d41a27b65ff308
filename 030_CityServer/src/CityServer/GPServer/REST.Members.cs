using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.directOperateGISDatabase;
using Newtonsoft.Json;

namespace CityServer.GPServer
{
    /// <summary>
    /// The members of the GP service class that its files use and none holds, written from their
    /// use: the tolerances of the section geometry (REST.SurveyDrawing.svc, REST.ProfileMap, REST.CrossSection, REST.MatrixVector), the drainage plan's
    /// tables (REST.MapExport, as its CreatePlanTable creates them), the leak service's data cache flag
    /// (REST.NetEndNode.svc), the patrol statistics of one period and the names of the patrol areas that the
    /// statistics are totalled by (REST.PatrolPipeLen).
    /// </summary>
    public partial class REST
    {
        /// <summary>A length or determinant within ep of zero counts as zero.</summary>
        private const double ep = 1e-6;
        /// <summary>An angle (degrees) above ep0D and below ep180D is neither parallel nor opposite.</summary>
        private const double ep0D = 1e-3;
        private const double ep180D = 180 - ep0D;
        /// <summary>The same limits in radians.</summary>
        private const double ep0R = ep0D * Math.PI / 180;
        private const double ep180R = Math.PI - ep0R;

        // 排水预案表、排水阀门表、排水管段表
        private const string strTableName = "排水预案表";
        private const string strTableName1 = "排水阀门表";
        private const string strTableName2 = "排水管段表";
        private string errMessage = "";

        /// <summary>Whether the leak service's project data has been read into its cache (read once, then kept).</summary>
        private static bool bSHDataCache;

        /// <summary>A drainage plan that holds the pipe (QueryData).</summary>
        public class ResultSet
        {
            public string strName;
            public string strSrcPump;
            public string strDesPump;
            public string strPipeOID;
            public string strOpenValveOID;
            public string strCloseValveOID;
        }

        /// <summary>
        /// The patrol statistics of one period (TotalPatrolPipeLen2): the total length (totallen)
        /// of the pipes of the layers' monthly patrol result tables and the length patrolled in the
        /// period (donelen), for the area named, or all areas when none is named; no table (null)
        /// when no month of the period has a result table.
        /// </summary>
        private DataTable GetStatisticsData(string startDate, string endDate, List<string> coveragedLines, string areaName)
        {
            DateTime start = DateTime.Parse(startDate);
            DateTime end = DateTime.Parse(endDate);
            string sql = "";
            using (GisDataHelp sH = new GisDataHelp())
            {
                foreach (var layerName in coveragedLines)
                {
                    for (DateTime month = new DateTime(start.Year, start.Month, 1); month <= end; month = month.AddMonths(1))
                    {
                        int day1 = month.Year == start.Year && month.Month == start.Month ? start.Day : 1;
                        int day2 = month.Year == end.Year && month.Month == end.Month ? end.Day : 31;
                        List<string> days = new List<string>();
                        for (int day = day1; day <= day2; day++)
                        {
                            days.Add("Day" + day);
                        }
                        string tableName = sH.GetTableName(month.Year + "年" + month.Month + "月" + layerName + "巡线结果", ClsType.管线, TableType.管长表);
                        if (string.IsNullOrEmpty(tableName))
                        {
                            continue;
                        }
                        if (sql != "")
                        {
                            sql += " union all ";
                        }
                        sql += "select GUID, 管长, 分区名称, " + string.Join("+", days) + " as dayCount from " + tableName;
                    }
                }
                if (sql == "")
                {
                    return null;
                }
                sql = "SELECT GUID, 管长, 分区名称, (CASE WHEN SUM(dayCount) > 0 THEN 1 ELSE 0 END) AS isDone FROM (" + sql + ") tb1 GROUP BY GUID, 管长, 分区名称";
                DataTable pipes = sH.Query(sql).Tables[0];
                string filter = string.IsNullOrEmpty(areaName) ? "" : "分区名称 = '" + areaName.Replace("'", "''") + "'";
                DataTable result = new DataTable();
                result.Columns.Add("totallen");
                result.Columns.Add("donelen");
                result.Rows.Add(pipes.Compute("SUM(管长)", filter).ToString(),
                    pipes.Compute("SUM(管长)", filter == "" ? "isDone = 1" : filter + " AND isDone = 1").ToString());
                return result;
            }
        }

        /// <summary>A count in Chinese numerals, as the weeks are named (1 一, 10 十, 12 十二, 21 二十一).</summary>
        private static string NumberToChinese(int number)
        {
            const string digits = "零一二三四五六七八九";
            if (number < 10)
            {
                return digits[number].ToString();
            }
            if (number < 100)
            {
                return (number / 10 == 1 ? "" : digits[number / 10].ToString()) + "十" + (number % 10 == 0 ? "" : digits[number % 10].ToString());
            }
            return number.ToString();
        }
   
        /// <summary>
        /// The names of the patrol areas that the patrol and health statistics total by (those in
        /// use, of the first kind, as the statistics read them), for the area asked of TotalPatrolPipeLen2.
        /// </summary>
        public Message GetAreaNameList()
        {
            List<string> names = new List<string>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.PatrolConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select [NAME] from [CIV_PATROL_AREA] where [ISEXIST] = 1 and AREATYPE = 0 order by [ID]";
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            names.Add(dr["NAME"].ToString());
                        }
                    }
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(names), "application/json; charset=utf-8");
        }
    }
}
