/*
 * Static helpers shared by the statistics code: fixed station name lists, the "casedb" connection
 * string, a station list read from SG_BUSINESS_DICT, and the date clause builder used by the
 * pipeline queries. Static fields run in order on first use of the class, so _bizStations queries
 * the database once at that point.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;

namespace CityServer.SelveLia
{
    // 场站数据管理
    public class ProjectOpr
    {

        public static string[] getBizStationS() {
            return new string[] {
                "桂林自来水公司","城中分中心","城东分中心","城南分中心","城西分中心", "城北分中心"
            };
        }
        public static string[] getMeterStations() {
            return new string[] {               
                "城中分中心","城东分中心","城南分中心","城西分中心", "城北分中心"
            };
        }

        static public string[] bizStations = getBizStationS();
        static public string[] meterStations = getMeterStations();
        /// <summary>
        /// Loaded once at type initialization; if the query fails the list stays empty for the life
        /// of the process.
        /// </summary>
        public static List<StationItem>  _bizStations = getMarketStation("区域");
        static public string connString
        {
            get
            {
                return ConnectionStringManager.GetConnString("casedb");
            }
        }
        // 获取营业场站列表
        public static List<StationItem> getMarketStation(string field= "区域")
        {
            List<StationItem> result = new List<StationItem>();
            string error = "";
            // A null field is treated as empty, and quotes are doubled.
            var dt = DataBaseHelper.ExecuteDataTable("select Type,SubType from [SG_BUSINESS_DICT]  where Field='" + (field ?? "").Replace("'", "''") + "'", out error);
            if (!string.IsNullOrEmpty(error))
            {
                return result;
            }
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                result.Add(new StationItem()
                {
                    station = dr["SubType"].ToString(),
                    aliasName = dr["Type"].ToString()
                });
            }
            return result;
        }
        /// <summary>
        /// Returns clauses that begin with " and", so they can be appended to an existing WHERE. An
        /// empty field returns "" even when times are given. With field "F", startTime "S" and an
        /// empty endTime, the result is " and F&gt;='S'".
        /// </summary>
        public static string getTimeSql(string field, string startTime, string endTime)
        {
            if (string.IsNullOrEmpty(field))
                return "";
            string sql = "";
            if (!string.IsNullOrEmpty(startTime))
            {
                sql += " and " + field + ">='" + startTime.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(endTime))
            {
                sql += " and " + field + "<='" + endTime.Replace("'", "''") + "'";
            }
            return sql;
        }
    }
}
