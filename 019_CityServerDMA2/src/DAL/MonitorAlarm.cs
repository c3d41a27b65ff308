/*
 * Reads and closes alarm records for metered areas across two databases, returning model lists
 * plus a row count and an error string through out parameters. Each query method builds SQL text,
 * can narrow it to an area and all of its descendants through GetChildrenAreaId, runs it with
 * DataBaseHelper and maps the rows with DBTool. Equipment alarms take two hops: station IDs come
 * from the dma connection, then alert rows come from the scada connection. CloseAlarm sets a
 * record's state flag to 0, which takes it out of the query methods' results, because they only
 * select active rows.
 */
using CityServer.DMA2.IDAL;
using CityServer.DMA2.Model;
using CityServer.Lawer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace CityServer.DMA2.DAL
{
    public class MonitorAlarm
    {
        /// <summary>
        /// The connection strings are looked up once, when the class is first used, and are shared
        /// by every instance. Here the dma connection serves the CIV_DMA2 tables and the scada
        /// connection serves the sensor, station and alert tables.
        /// </summary>
        public static string connect = Lawer.ConnectionStringManager.GetConnString("dma");
        public static string scada = Lawer.ConnectionStringManager.GetConnString("scada");
        public static string usercharge = Lawer.ConnectionStringManager.GetConnString("usercharge");
     

        //获取管道绩效异常
        public List<Stockleakage> GetStockleakage(int type, string areaId, string startTime, string endTime,out string err,out int num)
        {
            err = "";
            num = 0;
            string IndexName;
            // A type of 1 picks the first index name; any other value, not just 2, picks the
            // second.
            if (type == 1)
            {
                IndexName = "夜间最小流量/日平均流量";
            }
            else
            {
              
                IndexName = "单位管长夜间净流量";
            }
            // Only active (State = 1) records graded 'C' for the chosen index, in areas not
            // flagged as deleted, are selected.
            string cmdText = "SELECT A.*,B.AreaName FROM CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS A join CIV_DMA2_AREA B on A.AreaID = B.ID where A.State = 1 and score  = 'C'  and A.IndexName = '" + IndexName + "' \r\n                            and (B.IsDel is NULL or B.IsDel <> '1')";
            List<Stockleakage> list;
            if (!string.IsNullOrWhiteSpace(areaId))
            {
                // The filter covers the area itself and every descendant area, as a quoted list
                // such as '5','7','12'.
                string temp = GetChildrenAreaId(areaId);
                cmdText += " and B.ID in (" + temp + ")";
            }
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                // Both bounds are inclusive, and a blank bound is simply left out.
                cmdText += " and A.IndexTime >= '" + EscapeSql(startTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                cmdText += " and A.IndexTime <= '" + EscapeSql(endTime) + "'";
            }
            cmdText +=" order by A.IndexTime desc";
            list = new List<Stockleakage>();
            // err is replaced by the helper's message, and num is the number of rows returned, so
            // it always equals list.Count.
            DataTable dt = DataBaseHelper.ExecuteDataTable(cmdText, connect, out err);
            num = dt.Rows.Count;
            foreach (DataRow row in dt.Rows)
            {
                Stockleakage temp = new Stockleakage();
                temp.ID = DBTool.ToInt(row["ID"]);
                temp.score = DBTool.ToString(row["score"]);
                temp.IndexVal = DBTool.ToString(row["IndexVal"]);
                temp.AreaName = DBTool.ToString(row["AreaName"]);
                temp.IndexName = DBTool.ToString(row["IndexName"]);
                temp.IndexTime = DBTool.ToString(row["IndexTime"]);
                list.Add(temp);
            }
            return list;
        }

        //获取最小流量异常
        public List<MinFlow> GetMinFlow(string areaId, string startTime, string endTime,out string err,out int num)
        {
            err = "";
            num = 0;
            // This has the same shape as GetStockleakage but no index or score filter, so it
            // returns every active MNF alarm row in non-deleted areas.
            string cmdText = "SELECT A.*,B.AreaName FROM CIV_DMA2_MNF_ALARM A join CIV_DMA2_AREA B on A.AreaID = B.ID  where A.State = 1 \r\n                           and (B.IsDel is NULL or B.IsDel <> '1')";
            List<MinFlow> list;
            if (!string.IsNullOrWhiteSpace(areaId))
            {
                string temp = GetChildrenAreaId(areaId);
                cmdText += " and B.ID in (" + temp + ")";
            }
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                cmdText += " and A.Date >= '" + EscapeSql(startTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                cmdText += " and A.Date <= '" + EscapeSql(endTime) + "'";
            }
            cmdText +=" order by A.Date desc";
            list = new List<MinFlow>();
            DataTable dt = DataBaseHelper.ExecuteDataTable(cmdText, connect, out err);
            num = dt.Rows.Count;
            foreach (DataRow row in dt.Rows)
            {
                MinFlow temp = new MinFlow();
                temp.ID = DBTool.ToInt(row["ID"]);
                temp.AreaID = DBTool.ToInt(row["AreaID"]);
                temp.AreaName = DBTool.ToString(row["AreaName"]);
                // The Date column is exposed as IndexTime.
                temp.IndexTime = DBTool.ToString(row["Date"]);
                temp.MNF = DBTool.ToString(row["MNF"]);
                list.Add(temp);
            }
            return list;
        }

        //设备异常信息
        public List<EquipmentInfo> GetEquipment(string areaId, string startTime, string endTime, out string err, out int num)
        {
            err = "";
            num = 0;
            List<EquipmentInfo> list = new List<EquipmentInfo>();
            // First hop: collect the station IDs linked to the chosen, non-deleted areas from the
            // dma database.
            string sql = "SELECT StationId FROM CIV_DMA2_AREA_SENSOR A join CIV_DMA2_AREA B on A.AreaId = B.ID where 1=1 and (B.IsDel is NULL or B.IsDel <> '1')";
            if (!string.IsNullOrWhiteSpace(areaId))
            {
                string temp = GetChildrenAreaId(areaId);
                sql += " and B.ID in (" + temp + ")";
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connect, out err);
            // No linked stations means there are no alerts to look for; returning here also keeps
            // the IN list in the second query from being empty.
            if (dt.Rows.Count <= 0)
            {
                return list;
            }
            List<string> stationIds = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                // Each ID is escaped and quoted so the list can be pasted into the scada query.
                stationIds.Add("'"+EscapeSql(DBTool.ToString(row["StationId"]))+"'");
            }

            // Second hop: join the alert history to sensor type and station, keep alerts whose
            // Status is 1 or null (CloseAlarm sets it to 0), and compute duration as the minutes
            // from StartTime to now.
            sql = "SELECT A.*,B.*,DATEDIFF(MI,StartTime,GETDATE()) duration FROM SensorAlertHistory A join (\r\n                        select T.ID,T.Type,B.X,B.Y,B.Name,B.ID as stationId from (select A.ID,A.stationID,B.Name as Type from sensor A join sensorType B on A.SensorTypeID = B.ID )T join Station B \r\n                        on T.stationID = B.ID where B.ID in (" + string.Join(",", stationIds.ToArray()) + ")) B on A.SensorID = B.ID and (Status =1 or Status is null) ";
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                // An alert with a null or empty EndTime passes both time filters whatever its
                // StartTime, so open alerts are always listed; with both bounds set, a closed
                // alert must have started inside the range.
                sql += " and (StartTime >= '" + EscapeSql(startTime) + "'or EndTime is null or EndTime='')" ;
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sql += " and (StartTime <= '" + EscapeSql(endTime) + "' or EndTime is null or EndTime='')";
            }
            sql +=" order by StartTime desc";
            dt = DataBaseHelper.ExecuteDataTable(sql,scada, out err);
            num = dt.Rows.Count;
            foreach (DataRow row in dt.Rows)
            {
                EquipmentInfo info = new EquipmentInfo();
                info.SensorID = DBTool.ToString(row["SensorID"]);
                info.Value = DBTool.ToString(row["Value"]);
                // StationName and Name are both filled from the station's Name column.
                info.StationName = DBTool.ToString(row["Name"]);
                info.Flag = DBTool.ToString(row["Flag"]);
                info.Name = DBTool.ToString(row["Name"]);
                string stationId = DBTool.ToString(row["stationId"]);
                // The area name costs one extra dma query per alert row, and err ends up holding
                // the result of the last query run.
                string cmdText = "select AreaName from CIV_DMA2_AREA A join CIV_DMA2_AREA_SENSOR B on A.ID = B.AreaId where B.stationId = '"+EscapeSql(stationId)+"'";
                info.AreaName = DBTool.ToString(DataBaseHelper.ExecuteScalar(cmdText,connect, out err));
                info.startTime = DBTool.ToString(row["StartTime"]);
                info.endTime = DBTool.ToString(row["EndTime"]);
                info.Type = DBTool.ToString(row["Type"]);
                info.duration = DBTool.ToString(row["duration"]);
                // coordinate is set as "X,Y" only when both X and Y are non-blank; otherwise it
                // keeps its default.
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["X"])) && !string.IsNullOrWhiteSpace(DBTool.ToString(row["Y"])))
                {
                    info.coordinate = DBTool.ToString(row["X"]) + "," + DBTool.ToString(row["Y"]);
                }
                list.Add(info);
            }
            return list;
        }
        /// <summary>
        /// This variant of GetEquipment lists alerts still in progress: it takes no time bounds and
        /// keeps only rows whose EndTime is NULL. Unlike GetEquipment, its station lookup does not
        /// exclude deleted areas.
        /// </summary>
        public List<EquipmentInfo> GetRealTimeEquipment(string areaId, out string err, out int num)
        {
            err = "";
            num = 0;
            List<EquipmentInfo> list = new List<EquipmentInfo>();
            string sql = "SELECT StationId FROM CIV_DMA2_AREA_SENSOR A join CIV_DMA2_AREA B on A.AreaId = B.ID where 1=1";
            if (!string.IsNullOrWhiteSpace(areaId))
            {
                string temp = GetChildrenAreaId(areaId);
                sql += " and B.ID in (" + temp + ")";
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connect, out err);
            if (dt.Rows.Count <= 0)
            {
                return list;
            }
            List<string> stationIds = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                stationIds.Add("'"+EscapeSql(DBTool.ToString(row["StationId"]))+"'");
            }

            // Only a NULL EndTime matches here, so an empty-string EndTime, which GetEquipment
            // treats as open, is not listed.
            sql = "SELECT A.*,B.*,DATEDIFF(MI,StartTime,GETDATE()) duration FROM SensorAlertHistory A join (\r\n                        select T.ID,T.Type,B.X,B.Y,B.Name,B.ID as stationId from (select A.ID,A.stationID,B.Name as Type from sensor A join sensorType B on A.SensorTypeID = B.ID)T join Station B \r\n                        on T.stationID = B.ID where B.ID in (" + string.Join(",", stationIds.ToArray()) + ")) B on A.SensorID = B.ID and (Status =1 or Status is null) and EndTime is NULL ";
            sql +=" order by StartTime desc";
            dt = DataBaseHelper.ExecuteDataTable(sql, scada, out err);
            num = dt.Rows.Count;
            foreach (DataRow row in dt.Rows)
            {
                EquipmentInfo info = new EquipmentInfo();
                info.SensorID = DBTool.ToString(row["SensorID"]);
                info.Value = DBTool.ToString(row["Value"]);
                info.StationName = DBTool.ToString(row["Name"]);
                info.Flag = DBTool.ToString(row["Flag"]);
                info.Name = DBTool.ToString(row["Name"]);
                string stationId = DBTool.ToString(row["stationId"]);
                string cmdText = "select AreaName from CIV_DMA2_AREA A join CIV_DMA2_AREA_SENSOR B on A.ID = B.AreaId where B.stationId = '"+EscapeSql(stationId)+"'";
                info.AreaName = DBTool.ToString(DataBaseHelper.ExecuteScalar(cmdText,connect, out err));
                info.startTime = DBTool.ToString(row["StartTime"]);
                info.endTime = DBTool.ToString(row["EndTime"]);
                info.Type = DBTool.ToString(row["Type"]);
                info.duration = DBTool.ToString(row["duration"]);
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["X"])) && !string.IsNullOrWhiteSpace(DBTool.ToString(row["Y"])))
                {
                    info.coordinate = DBTool.ToString(row["X"]) + "," + DBTool.ToString(row["Y"]);
                }
                list.Add(info);
            }
            return list;
        }

        //关闭异常状态
        public CityServer.Lawer.Status CloseAlarm(int type, string ID, string startTime)
        {
            string err = "";
            // A status left as constructed means success; every failure sets code -1001.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();

            // Types 1 and 2 close a dma index or MNF record by ID; type 3 closes a scada alert
            // identified by SensorID plus StartTime, and it is the only case that uses startTime.
            if (type == 1)
            {
                int count = DataBaseHelper.ExecuteNonQuery("update CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS  set State =0 where ID = '" + EscapeSql(ID) + "'", connect, out err);
                // Zero rows updated, including an ID that matches nothing, is reported as a
                // failure carrying the helper's error text.
                if (count <= 0)
                {
                    status.statusCode = "-1001";
                    status.errMsg = err;
                }
            }
            else if (type == 2)
            {
                int count = DataBaseHelper.ExecuteNonQuery("update  CIV_DMA2_MNF_ALARM set State =0 where ID = '" + EscapeSql(ID) + "'", connect, out err);
                if (count <= 0)
                {
                    status.statusCode = "-1001";
                    status.errMsg = err;
                }
            }
            else if (type == 3)
            {
                int count = DataBaseHelper.ExecuteNonQuery("update  SensorAlertHistory set Status = 0 where SensorID = '" + EscapeSql(ID) + "' and StartTime = '" + EscapeSql(startTime) + "'", scada, out err);
                if (count <= 0)
                {
                    status.statusCode = "-1001";
                    status.errMsg = err;
                }
            }
            else
            {
                // Any other type is rejected without touching either database.
                status.statusCode = "-1001";
                status.errMsg = "参数错误";
            }
            return status;
        }

        /// <summary>
        /// Loads every non-deleted area in one query and walks the parent links in memory, so the
        /// recursion issues no further queries. Example: with 7 and 9 under 5 and 12 under 7, an
        /// areaId of 5 yields '5','7','12','9', with descendants in depth-first order as Select
        /// returns them.
        /// </summary>
        public string GetChildrenAreaId(string areaId)
        {
             string sql = "select * from CIV_DMA2_AREA where (IsDel is NULL or IsDel <> '1')";
             string err;
             DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connect, out err);
            List<string> list = new List<string>();
            List<string> AreaIds = GetChildrenID(list, dt, areaId);
            // The requested ID comes first even if it has no children or does not exist, so the
            // resulting IN list is never empty.
            string AreaId = "'" + EscapeSql(areaId) + "'";
            if (AreaIds.Count > 0)
            {
                AreaId += "," + "'" + string.Join("','", AreaIds.ConvertAll(EscapeSql).ToArray()) + "'";
            }
            return AreaId;
        }
        /// <summary>
        /// Collects descendant IDs depth-first into IDs. listID ends up as the caller's list, not a
        /// copy, so every recursive call appends to that one list and it is what is returned. The
        /// ParentId links must not loop back, since nothing prevents a revisit.
        /// </summary>
        public List<string> GetChildrenID(List<string> IDs, DataTable dt, string ID)
        {
            List<string> listID = new List<string>();
            listID = IDs;
            foreach (DataRow row in dt.Select("ParentId='" + EscapeSql(ID) + "'"))
            {
                string Id = DBTool.ToString(row["ID"]);
                listID.Add(Id);
                listID = GetChildrenID(listID, dt, Id);
            }
            return listID;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted literal; for example, a'b
        /// becomes a''b, and null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
