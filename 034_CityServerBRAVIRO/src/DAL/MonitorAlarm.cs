/*
 * Reads three kinds of alarm lists from SQL Server databases and turns each result row into a
 * model object. GetStockleakage and GetMinFlow query only the dma database, joining index or alarm
 * history rows to CIV_DMA2_AREA to get area names. GetEquipment first maps an area to station IDs
 * in the dma database, then reads sensor alert history for those stations from the scada database,
 * and looks up each row's area again in dma. Each method builds its SQL by appending optional
 * filters, passes time bounds as parameters, reports error text and row count through out
 * parameters, and returns rows newest first.
 */
using CityServer.Lawer;
using CityServer.BRAVIRO.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using static CityServer.BRAVIRO.DAL.DMAOper;
namespace CityServer.BRAVIRO.DAL
{
    public class MonitorAlarm
    {
        //dma库地址
        public static string connect = ConnectionStringManager.GetConnString("dma");

        //scada数据库
        public static string scada = ConnectionStringManager.GetConnString("scada");

        //计费库
        public static string usercharge = ConnectionStringManager.GetConnString("usercharge");

        /// <summary>
        /// 获取漏损情况
        /// </summary>
        /// <param name="type">1:夜间最小流量/日平均流量 其他:单位管长夜间净流量</param>
        /// <param name="areaId">小区</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="err"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public List<Stockleakage> GetStockleakage(int type, string areaId, string startTime, string endTime, out string err, out int num)
        {
            err = "";
            num = 0;
            var indexName = "";
            if (type == 1)
            {
                indexName = "夜间最小流量/日平均流量";
            }
            else
            {
                indexName = "单位管长夜间净流量";
            }
            // Only rows with State 1 and score 'C' for the chosen index name are kept; indexName
            // is always one of the two fixed strings set above and never caller text.
            string sql = $"SELECT A.*,B.AreaName FROM CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS  A join CIV_DMA2_AREA B on A.AreaID = B.ID   where A.State = 1 and score  = 'C'  and A.IndexName = '{indexName}' ";
            List<SqlParameter> parameters = new List<SqlParameter>();
            if (!string.IsNullOrWhiteSpace(areaId))
            {
                // The recursive CTE starts from the given area and keeps adding rows whose
                // ParentId matches an ID already collected, so the filter covers the whole
                // subtree: for area 5 with children 7 and 8, and 12 under 7, the IN list becomes
                // 5,7,8,12.
                var data = DataBaseHelper.ExecuteDataTable(@"WITH TEMP AS
                                (
                                    SELECT * FROM CIV_DMA2_AREA WHERE ID=@areaID 
                                    UNION ALL
                                    SELECT T0.* FROM TEMP,CIV_DMA2_AREA T0 WHERE TEMP.ID=T0.ParentId
                                )
                                SELECT ID FROM TEMP;", connect, new SqlParameter[] { new SqlParameter("@areaID", areaId) }, out err);
                List<string> listStr = new List<string>();
                foreach (DataRow row in data.Rows)
                {
                    listStr.Add(DBTool.ToString(row["ID"]));
                }
                // The IDs are joined with commas and inserted unquoted into the IN clause.
                sql += " and  A.AreaId in (" + string.Join(",", listStr) + ")";
            }
            // A blank or whitespace bound is skipped, which leaves that side of the range open;
            // the strings are passed as they are, and SQL Server converts them when comparing with
            // IndexTime.
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                sql += " and A.IndexTime >= @startTime";
                parameters.Add(new SqlParameter("@startTime", startTime));
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sql += " and A.IndexTime <= @endTime";
                parameters.Add(new SqlParameter("@endTime", endTime));
            }
            sql += $" order by A.IndexTime desc";

            List<Stockleakage> list = new List<Stockleakage>();
            var dt = DataBaseHelper.ExecuteDataTable(sql, connect, parameters.ToArray(), out err);
            // num is the number of rows returned, which is also the final list length, because
            // each row becomes exactly one item.
            num = dt.Rows.Count;
            foreach (DataRow row in dt.Rows)
            {
                Stockleakage stockleakage = new Stockleakage();
                stockleakage.id = DBTool.ToInt(row["ID"]);
                stockleakage.score = DBTool.ToString(row["score"]);
                stockleakage.value = DBTool.ToFloat(row["IndexVal"]);
                stockleakage.areaName = DBTool.ToString(row["AreaName"]);
                stockleakage.indexName = DBTool.ToString(row["IndexName"]);
                stockleakage.date = DBTool.ToString(row["IndexTime"]);
                // Keeps only the text before the first space, which drops the time-of-day part of
                // the converted IndexTime; a string with no space is kept whole.
                stockleakage.date = stockleakage.date.Split(' ')[0];
                // ABLimit and BCLimit are copied from each history row, so every item carries the
                // limits stored with that index record.
                stockleakage.aBLimit = DBTool.ToFloat(row["ABLimit"]);
                stockleakage.bCLimit = DBTool.ToFloat(row["BCLimit"]);
                stockleakage.areaId = DBTool.ToInt(row["AreaID"]);
                list.Add(stockleakage);
            }
            return list;
        }

        /// <summary>
        /// 获取最小流量
        /// </summary>
        /// <param name="areaId">小区</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="err"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public List<MinFlow> GetMinFlow(string areaId, string startTime, string endTime, out string err, out int num)
        {
            err = "";
            num = 0;
            // Unlike GetStockleakage, the area filter here matches one area ID exactly and does
            // not include child areas.
            string sql = "SELECT A.*,B.AreaName FROM CIV_DMA2_MNF_ALARM A  join CIV_DMA2_AREA B on A.AreaID = B.ID  where A.State = 1";
            List<SqlParameter> parameters = new List<SqlParameter>();
            if (!string.IsNullOrWhiteSpace(areaId))
            {
                sql += " and A.AreaId = @areaId";
                parameters.Add(new SqlParameter("@areaId", areaId));
            }
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                sql += " and A.Date >= @startTime";
                parameters.Add(new SqlParameter("@startTime", startTime));
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sql += " and A.Date <= @endTime";
                parameters.Add(new SqlParameter("@endTime", endTime));
            }
            sql += $" order by A.Date desc";

            List<MinFlow> list = new List<MinFlow>();
            var dt = DataBaseHelper.ExecuteDataTable(sql, connect, parameters.ToArray(), out err);
            num = dt.Rows.Count;
            foreach (DataRow row in dt.Rows)
            {
                MinFlow minFlow = new MinFlow();
                minFlow.id = DBTool.ToInt(row["ID"]);
                minFlow.areaName = DBTool.ToString(row["AreaName"]);
                minFlow.time = DBTool.ToString(row["Date"]);
                minFlow.value = DBTool.ToFloat(row["MNF"]);
                // The critical value comes from the row's AreaMNFMax column, stored next to the
                // measured MNF.
                minFlow.criticalValue = DBTool.ToFloat(row["AreaMNFMax"]);
                minFlow.areaId = DBTool.ToInt(row["AreaID"]);
                list.Add(minFlow);
            }
            return list;
        }

        /// <summary>
        /// 查看设备
        /// </summary>
        /// <param name="areaId">小区</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="err"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public List<EquipmentInfo> GetEquipment(string areaId, string startTime, string endTime, out string err, out int num)
        {
            err = "";
            num = 0;
            List<EquipmentInfo> list = new List<EquipmentInfo>();
            // The 1=1 clause lets the optional area filter be appended with "and"; with no area
            // given, every station mapped to any area is included.
            string sql = "SELECT StationId FROM CIV_DMA2_AREA_SENSOR where 1=1";
            List<SqlParameter> parameters = new List<SqlParameter>();
            if (!string.IsNullOrWhiteSpace(areaId))
            {
                sql += " and AreaId = @areaId";
                parameters.Add(new SqlParameter("@areaId", areaId));
            }
            var first = DataBaseHelper.ExecuteDataTable(sql, connect, parameters.ToArray(), out err);
            // If no stations are mapped, the method returns an empty list before it touches the
            // scada database, and num stays 0.
            if (first.Rows.Count <= 0)
            {
                return list;
            }

            List<string> liststationId = new List<string>();
            foreach (DataRow row in first.Rows)
            {
                // Each station ID is wrapped in single quotes, so the IN list compares them as
                // string literals.
                liststationId.Add("'" + DBTool.ToString(row["StationId"]) + "'");
            }

            // The scada query joins each alert to its sensor, the sensor type name and the
            // station's name and X,Y, and keeps alerts whose Status is 1 or null. It computes
            // duration as whole minutes from StartTime to the current server time; an alert that
            // started 90 minutes ago gets 90.
            sql = $"SELECT A.*,B.*,DATEDIFF(MI,StartTime,GETDATE()) duration FROM SensorAlertHistory A join (\r\n                        select T.ID,T.Type,B.X,B.Y,B.Name,B.ID as stationId from (select A.ID,A.stationID,B.Name as Type from sensor A join sensorType B on A.SensorTypeID = B.ID )T join Station B \r\n                        on T.stationID = B.ID where B.ID in ({string.Join(",", liststationId.ToArray())})) B on A.SensorID = B.ID and (Status =1 or Status is null) ";
            // Starts a fresh parameter list for the scada query, which takes only the time bounds.
            parameters = new List<SqlParameter>();
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                sql += " and StartTime >= @startTime";
                parameters.Add(new SqlParameter("@startTime", startTime));
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sql += " and StartTime <= @endTime";
                parameters.Add(new SqlParameter("@endTime", endTime));
            }
            sql += $" order by StartTime desc";


            first = DataBaseHelper.ExecuteDataTable(sql, scada, parameters.ToArray(), out err);
            num = first.Rows.Count;
            foreach (DataRow row in first.Rows)
            {
                EquipmentInfo equipmentInfo = new EquipmentInfo();
                equipmentInfo.sensorId = DBTool.ToString(row["SensorID"]);
                equipmentInfo.value = DBTool.ToFloat(row["Value"]);
                // stationName and name are both filled from the station's Name column.
                equipmentInfo.stationName = DBTool.ToString(row["Name"]);
                equipmentInfo.flag = DBTool.ToString(row["Flag"]);
                equipmentInfo.name = DBTool.ToString(row["Name"]);
                var stationId = DBTool.ToString(row["stationId"]);
                // Area name and ID are looked up for each alert row by station ID, so each row
                // issues two more queries.
                var sqlArea = $"select AreaName from CIV_DMA2_AREA A join CIV_DMA2_AREA_SENSOR B on A.ID = B.AreaId where B.stationId = '{stationId}'";
                equipmentInfo.areaName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlArea, connect, out err));
                // This lookup uses the ExecuteScalar overload that takes no connection string and
                // no error output.
                equipmentInfo.areaId = DBTool.ToInt(DataBaseHelper.ExecuteScalar($"select ID from CIV_DMA2_AREA A join CIV_DMA2_AREA_SENSOR B on A.ID = B.AreaId where B.stationId = '{stationId}'"));
                equipmentInfo.startTime = DBTool.ToString(row["StartTime"]);
                equipmentInfo.endTime = DBTool.ToString(row["EndTime"]);
                equipmentInfo.type = DBTool.ToString(row["Type"]);
                equipmentInfo.duration = DBTool.ToString(row["duration"]);
                // The coordinate is set as "X,Y" only when both parts are non-blank; otherwise it
                // keeps its default.
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["X"])) && !string.IsNullOrWhiteSpace(DBTool.ToString(row["Y"])))
                {
                    equipmentInfo.coordinate = DBTool.ToString(row["X"]) + "," + DBTool.ToString(row["Y"]);
                }
                list.Add(equipmentInfo);
            }
            return list;
        }
    }
}
