/*
 * Copies AI patrol tasks from the cameraViewDB linked views into local camera tables, then serves
 * them back as task, trace, event and distance lists. SyncCameraViewData clears every local task
 * whose status is not '5' and then re-imports each view task not yet stored locally. For each task
 * it copies trace rows, then event rows (each with its pipe-distance rows), and writes the task
 * row last. The static ip and cameraDB values are shared by every method: ip prefixes each frame
 * image URL, and cameraDB selects the connection for most queries. Calls that pass no connection
 * string go to DataBaseHelper's default database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Robot;
using Newtonsoft.Json;
using CityServer.Lawer;
using CityServer.SOLDAFEN.Model;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;

namespace CityServer.SOLDAFEN.DAL
{
    /// <summary>
    /// AI地图演示
    /// </summary>
    public class CameraViewOper
    {
        /// <summary>
        /// IP
        /// </summary>
        public static string ip;
        /// <summary>
        /// Runs once before first use. It sets the built-in address, loads the cameraDB connection
        /// string, and lets a non-blank data-dictionary entry under 通用配置 override ip.
        /// </summary>
        static CameraViewOper()
        {
            ip = @"http://192.168.8.127:7798";
            cameraDB = ConnectionStringManager.GetConnString("cameraDB");
            DataDict re = WorkFlowSupport.getNodeFromDataDic("双目摄像头代理地址IP", "通用配置");
            if (re != null && !string.IsNullOrWhiteSpace(re.NODEVALUE))
            {
                ip = re.NODEVALUE;
            }
        }
        /// <summary>
        /// 双目摄像头数据库
        /// </summary>
        public static string cameraDB;

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so a value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 同步双目摄象头数据
        /// </summary>
        /// <returns></returns>
        public string SyncCameraViewData()
        {
            // Each database call below overwrites errMsg, so the returned text reflects only the
            // last call's message or the caught exception.
            string errMsg = "";
            try
            {   
                // Child rows are deleted before their parents. Each delete finds its rows through
                // a subquery on the task table, so removing task rows first would leave distance,
                // event and trace rows behind.
                string sql = "delete from 双目摄像头管段距离表 where EVENTID in (select EVENTID from [renverex].[dbo].[双目摄像头事件表] where TASKID in (select TASKID from 双目摄像头任务表 where TASKSTATUS <> '5'))";
                DataBaseHelper.ExecuteNonQuery(sql, cameraDB, out errMsg);
                sql = "delete from 双目摄像头事件表 where TASKID in (select TASKID from [cameraDB].[dbo].[双目摄像头任务表] where TASKSTATUS <> '5')";
                // This delete passes no connection string, so it runs on DataBaseHelper's default
                // database, like InsertEventData.
                DataBaseHelper.ExecuteNonQuery(sql);
                sql = "delete from 双目摄像头轨迹表 where TASKID in (select TASKID from 双目摄像头任务表 where TASKSTATUS <> '5')";
                DataBaseHelper.ExecuteNonQuery(sql, cameraDB, out errMsg);
                // Ended tasks (status '5') are kept. Every other task is removed here so the
                // import below loads it again with current data.
                sql = "delete from 双目摄像头任务表 where TASKSTATUS <> '5'";
                DataBaseHelper.ExecuteNonQuery(sql, cameraDB, out errMsg);
                // Only view tasks with no local row are selected. After the deletes above, that
                // means new tasks plus every unfinished task; ended tasks already stored are
                // skipped.
                string sql2 = @"select * from [cameraViewDB].[PATROL_AI].[dbo].[VIEW_TASK] A
                                        where not exists (select * from 双目摄像头任务表  where TASKID = A.TASKID) ";

                DataTable table = DataBaseHelper.ExecuteDataTable(sql2, cameraDB, out errMsg);
                // A null or empty result imports nothing, and errMsg from the query is returned as
                // is.
                if (table != null && table.Rows.Count > 0)
                {
                    foreach (DataRow dr in table.Rows)
                    {
                        string taskId = DBTool.ToString(dr["TASKID"]);
                        string taskName = DBTool.ToString(dr["TASKNAME"]);
                        string startTime = DBTool.ToString(dr["STARTTIME"]);
                        string endTime = DBTool.ToString(dr["ENDTIME"]);
                        string car = DBTool.ToString(dr["CAR"]);
                        string taskStatus = DBTool.ToString(dr["TASKSTATUS"]);
                        string createTime = DBTool.ToString(dr["CREATETIME"]);
                        string updateTime = DBTool.ToString(dr["UPDATETIME"]);
                        //插入轨迹数据
                        this.InsertTraceData(taskId);
                        //插入事件数据
                        this.InsertEventData(taskId);
                        //插入任务数据
                        string sqlInsertTask = @"insert into 双目摄像头任务表 values('"+ SqlText(taskId) + @"','"+SqlText(taskName)+@"','"+SqlText(startTime)+@"',
                                                '"+SqlText(endTime)+@"','"+SqlText(car)+@"','"+SqlText(taskStatus)+@"','"+SqlText(createTime)+@"','"+SqlText(updateTime)+@"')";
                        // The task row is written after its traces and events. A failure partway
                        // leaves no task row, so the task is selected again on the next sync.
                        DataBaseHelper.ExecuteNonQuery(sqlInsertTask, cameraDB, out errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = "程序异常：" + ex.Message;
            }
            return errMsg;
        }
        /// <summary>
        /// 插入任务事件数据
        /// </summary>
        /// <param name="taskId"></param>
        public void InsertEventData(string taskId)
        {
            // Reads the task's events through the default connection, and writes them there as
            // well.
            string sql = @"select * from [cameraViewDB].[PATROL_AI].[dbo].[VIEW_EVENT] where TASKID = @TASKID";
            var eventTable = DataBaseHelper.ExecuteDataTable(sql, new SqlParameter[] { new SqlParameter("@TASKID", taskId ?? "") });
            if(eventTable != null && eventTable.Rows.Count > 0)
            {
                foreach(DataRow dr in eventTable.Rows)
                {
                    double lat = DBTool.ToDouble(dr["LAT"]);
                    double lon = DBTool.ToDouble(dr["LON"]);
                    //通过经纬度计算x.y
                    double x, y;
                    // The projection writes y before x. The order of the out arguments matches
                    // that, so x and y are not swapped.
                    CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(lat, lon, out y, out x);
                    string startFrame = DBTool.ToString(dr["STARTFRAME"]);
                    string endFrame = DBTool.ToString(dr["ENDFRAME"]);
                    string gpsTime = DBTool.ToString(dr["GPSTIME"]);
                    string type = DBTool.ToString(dr["TYPE"]);
                    string sortNo = DBTool.ToString(dr["SORTNO"]);
                    string car = DBTool.ToString(dr["CAR"]);
                    string isWarn = DBTool.ToString(dr["ISWARN"]);
                    string distance = DBTool.ToString(dr["DISTANCE"]);
                    string warnDistance = DBTool.ToString(dr["WARNDISTANCE"]);
                    string eventId = DBTool.ToString(dr["EVENTID"]);
                    int IsRead = 0;
                    // Imported events start unread (IsRead 0), stamped with the local import time;
                    // ReadCameraEvent later flips them to 1.
                    string createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // The insert has no column list, so its 17 values must follow the event
                    // table's column order exactly. lat, lon, x and y are formatted as plain
                    // doubles.
                    string sqlInsert = string.Format(@"insert into 双目摄像头事件表 values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',
                                        '{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}')",
                                        SqlText(eventId), SqlText(taskId), SqlText(startFrame), SqlText(endFrame), lat, lon, x, y, SqlText(gpsTime), SqlText(type),
                                        SqlText(sortNo), SqlText(car), SqlText(isWarn), SqlText(distance), SqlText(warnDistance), IsRead, createTime);
                    //插入管线距离数据
                    this.InsertLineDistance(eventId);
                    // The distance rows for this event are inserted just before the event row
                    // itself.
                    DataBaseHelper.ExecuteNonQuery(sqlInsert);
                }
            }
        }
        /// <summary>
        /// 插入任务轨迹表
        /// </summary>
        /// <param name="taskId"></param>
        public void InsertTraceData(string taskId)
        {
            string errMsg = "";
            // Trace rows are read on the default connection but written to cameraDB.
            string sql = @"select * from [cameraViewDB].[PATROL_AI].[dbo].[VIEW_TRACE] where TASKID = @TASKID";
            var traceTable = DataBaseHelper.ExecuteDataTable(sql, new SqlParameter[] { new SqlParameter("@TASKID", taskId ?? "") });
            if (traceTable != null && traceTable.Rows.Count > 0)
            {
                foreach (DataRow dr in traceTable.Rows)
                {
                    double lat = DBTool.ToDouble(dr["LAT"]);
                    double lon = DBTool.ToDouble(dr["LON"]);
                    //通过经纬度计算x,y
                    double x,y;
                    CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(lat, lon,out y, out x);

                    string frame = DBTool.ToString(dr["FRAME"]);
                    string address = DBTool.ToString(dr["ADDRESS"]);
                    string gpsTime = DBTool.ToString(dr["GPSTIME"]);
                    // Like the event insert, this relies on positional column order: task, frame,
                    // address, lat, lon, x, y, GPS time.
                    string sqlInsert = string.Format(@"insert into 双目摄像头轨迹表 values('{0}','{1}','{2}','{3}','{4}','{5}','{6}',
                                        '{7}')",
                                        SqlText(taskId), SqlText(frame), SqlText(address), lat, lon, x, y, SqlText(gpsTime));

                    DataBaseHelper.ExecuteNonQuery(sqlInsert,cameraDB,out errMsg);
                }
            }
        }

        /// <summary>
        /// 插入管线距离表
        /// </summary>
        /// <param name="eventId"></param>
        public void InsertLineDistance(string eventId)
        {
            // Copies every warning row for one event. Each row keeps the EVENTID returned by the
            // view rather than the argument.
            string sql = @"select * from [cameraViewDB].[PATROL_AI].[dbo].[VIEW_WARN] where EVENTID = @EVENTID";

            string errMsg = "";
            var warnTable = DataBaseHelper.ExecuteDataTable(sql, new SqlParameter[] { new SqlParameter("@EVENTID", eventId ?? "") });
            if (warnTable != null && warnTable.Rows.Count > 0)
            {
                foreach(DataRow dr in warnTable.Rows)
                {
                    string layerId = DBTool.ToString(dr["LAYERID"]);
                    string layerName = DBTool.ToString(dr["LAYERNAME"]);
                    string warnKey = DBTool.ToString(dr["WARNKEY"]);
                    string warnDistance = DBTool.ToString(dr["WARNDISTANCE"]);
                    string eventIdNew = DBTool.ToString(dr["EVENTID"]);
                    string sqlInsert = @"insert into 双目摄像头管段距离表 values('"+SqlText(eventIdNew)+ @"','"+ SqlText(layerId) + @"','" +
                                       SqlText(layerName) + @"','" + SqlText(warnKey) + @"','" + SqlText(warnDistance) + @"')";
                    DataBaseHelper.ExecuteNonQuery(sqlInsert, cameraDB, out errMsg);
                }
            }
        }

        /// <summary>
        /// 获取双目摄像头任务列表
        /// </summary>
        /// <param name="taskStatus">任务状态 0：全部</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="searchInfo">查询信息</param>
        /// <param name="sTimeF">开始时间起</param>
        /// <param name="sTimeT">开始时间止</param>
        /// <param name="eTimeF">结束时长起</param>
        /// <param name="eTimeT">结束时长止</param>
        /// <param name="cTimeF">创建时间起</param>
        /// <param name="cTimeT">创建时间止</param>
        /// <param name="uTimeF">更新时间起</param>
        /// <param name="uTimeT">更新时间止</param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CameraTask> GetCameraTaskList(string taskStatus, int pageIndex, int pageSize, string searchInfo,
            string sTimeF, string sTimeT, string eTimeF, string eTimeT, string cTimeF, string cTimeT, string uTimeF, string uTimeT,
            out int totalNum, out string statusCode, out string errMsg)
        {
            errMsg = "";
            totalNum = 0;
            statusCode = "0000";
            List<CameraTask> taskList = new List<CameraTask>();
            // "where 1=1" lets each optional filter below be appended as "and ...". Every filter
            // value is bound as a parameter.
            string sql = @"select * from 双目摄像头任务表 where 1=1";
            List<SqlParameter> listParam = new List<SqlParameter>();
            if (!string.IsNullOrWhiteSpace(searchInfo))
            {
                sql += " and (TASKNAME like @SearchInfo or CAR like @SearchInfo)";
                listParam.Add(new SqlParameter("@SearchInfo", "%" + searchInfo + "%"));
            }
            // A blank status or "0" means all statuses, so no status filter is added.
            if (!string.IsNullOrWhiteSpace(taskStatus) && taskStatus.Trim() != "0")
            {
                sql += " and TASKSTATUS = @TASKSTATUS";
                listParam.Add(new SqlParameter("@TASKSTATUS",taskStatus));
            }
            // Each time range applies only when both ends are given. The comparisons are strict,
            // so rows exactly at either bound are excluded; the same holds for the three ranges
            // below.
            if (!string.IsNullOrWhiteSpace(sTimeF) && !string.IsNullOrWhiteSpace(sTimeT))
            {
                sql += " and STARTTIME > @STIMEF and STARTTIME < @STIMET";
                listParam.Add(new SqlParameter("@STIMEF", sTimeF));
                listParam.Add(new SqlParameter("@STIMET", sTimeT));
            }
            if (!string.IsNullOrWhiteSpace(eTimeF) && !string.IsNullOrWhiteSpace(eTimeT))
            {
                sql += " and ENDTIME > @ETIMEF and ENDTIME < @ETIMET";
                listParam.Add(new SqlParameter("@ETIMEF", eTimeF));
                listParam.Add(new SqlParameter("@ETIMET", eTimeT));
            }
            if (!string.IsNullOrWhiteSpace(cTimeF) && !string.IsNullOrWhiteSpace(cTimeT))
            {
                sql += " and CREATETIME > @CTIMEF and CREATETIME < @CTIMET";
                listParam.Add(new SqlParameter("@CTIMEF", cTimeF));
                listParam.Add(new SqlParameter("@CTIMET", cTimeT));
            }
            if (!string.IsNullOrWhiteSpace(uTimeF) && !string.IsNullOrWhiteSpace(uTimeT))
            {
                sql += " and UPDATETIME > @UTIMEF and UPDATETIME < @UTIMET";
                listParam.Add(new SqlParameter("@UTIMEF", uTimeF));
                listParam.Add(new SqlParameter("@UTIMET", uTimeT));
            }
            // The count runs on the unpaged query, so totalNum is the total number of matches, not
            // the page size.
            totalNum = DataBaseHelper.GetRecordCount(sql, cameraDB, listParam.ToArray(), out errMsg);
            DataTable table;
            // Paging is skipped when either value is zero or negative, and the full result is
            // returned. For page 2 of size 10, recordStart is 11 and recordEnd is 21.
            if (pageIndex > 0 && pageSize > 0)
            {
                int recordStart = pageSize * (pageIndex- 1) + 1;
                int recordEnd = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, "TASKNAME", recordStart, recordEnd, true);
            }
            // The same parameter list is reused for the paged query, which keeps the same
            // placeholders.
            table = DataBaseHelper.ExecuteDataTable(sql, cameraDB, listParam.ToArray(), out errMsg);
            foreach (DataRow dr in table.Rows)
            {
                CameraTask task = new CameraTask();
                task.taskId = DBTool.ToString(dr["TASKID"]);
                task.taskName = DBTool.ToString(dr["TASKNAME"]);
                task.startTime = DBTool.ToString(dr["STARTTIME"]);
                task.endTime = DBTool.ToString(dr["ENDTIME"]);
                string status = DBTool.ToString(dr["TASKSTATUS"]);
                task.createTime = DBTool.ToString(dr["CREATETIME"]);
                task.updateTime = DBTool.ToString(dr["UPDATETIME"]);
                task.car = DBTool.ToString(dr["CAR"]);
                // Only codes 1, 3 and 5 map to display text. Any other code leaves taskStatus as
                // CameraTask initialises it.
                if (status == "1")
                {
                    task.taskStatus = "执行中";
                }
                else if (status == "3")
                {
                    task.taskStatus = "暂停";
                }
                else if (status == "5")
                {
                    task.taskStatus = "结束";
                }
                // One query per task. Warning events (ISWARN '1') give both the warning count and
                // the image list, in GPS-time order. This query uses the default connection.
                string sqlEvent = @"select ENDFRAME from 双目摄像头事件表 where TASKID = @TASKID and ISWARN = '1' order by GPSTIME";
                var eventTable = DataBaseHelper.ExecuteDataTable(sqlEvent, new SqlParameter[] { new SqlParameter("@TASKID", task.taskId ?? "") });
                task.warningCount = eventTable.Rows.Count;
                List<string> listImg = new List<string>();
                foreach(DataRow dr1 in eventTable.Rows)
                {
                    // Images sit at ip/ai/taskId/frame.jpg. For task T1 with end frames f1 and f2,
                    // warningImg becomes "{ip}/ai/T1/f1.jpg,{ip}/ai/T1/f2.jpg".
                    string imgUrl = ip + @"/ai/" + task.taskId + @"/" + DBTool.ToString(dr1["ENDFRAME"]) + ".jpg";
                    listImg.Add(imgUrl);
                }
                task.warningImg = "";
                if (listImg.Count > 0)
                    task.warningImg = String.Join(",", listImg.ToArray());
                taskList.Add(task);
            }
            return taskList;
        }

        /// <summary>
        /// 获取指定任务轨迹记录
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <returns></returns>
        public List<CameraTrace> GetCameraTraceList(string taskId)
        {
            List<CameraTrace> listTrace = new List<CameraTrace>();
            string errMsg = "";
            // Points with an empty LAT or LON are excluded, and the rest are returned in GPS-time
            // order for drawing the route.
            string sql = @"select * from 双目摄像头轨迹表 where TASKID = @TASKID  and LAT <> '' and LON <> '' order by GPSTIME";
            List<SqlParameter> listParam = new List<SqlParameter>();
            listParam.Add(new SqlParameter("@TASKID", taskId));
            var table = DataBaseHelper.ExecuteDataTable(sql, cameraDB, listParam.ToArray(), out errMsg);
            // With no rows, the empty list is returned rather than null.
            if (table == null || table.Rows.Count < 1)
            {
                return listTrace;
            }
            foreach (DataRow dr in table.Rows)
            {
                CameraTrace trace = new CameraTrace();
                trace.address = DBTool.ToString(dr["ADDRESS"]);
                trace.frame = DBTool.ToString(dr["FRAME"]);
                trace.lat = DBTool.ToDouble(dr["LAT"]);
                trace.lon = DBTool.ToDouble(dr["LON"]);
                // Returns the x and y stored at import, so no projection is repeated here.
                trace.x = DBTool.ToDouble(dr["X"]);
                trace.y = DBTool.ToDouble(dr["Y"]);
                trace.gpsTime = DBTool.ToString(dr["GPSTIME"]);
                listTrace.Add(trace);
            }
            return listTrace;
        }

        /// <summary>
        /// 获取指定任务事件
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <returns></returns>
        public List<CameraEvent> GetCameraEventList(string taskId)
        {
            List<CameraEvent> listTask = new List<CameraEvent>();
            string sql = @"select * from 双目摄像头事件表 where  TASKID = @TASKID";
            List<SqlParameter> listParam = new List<SqlParameter>();
            listParam.Add(new SqlParameter("@TASKID", taskId));
            // This query passes no connection string, so it reads the event table on the default
            // database where InsertEventData wrote it.
            var table = DataBaseHelper.ExecuteDataTable(sql, listParam.ToArray());
            if (table != null && table.Rows.Count > 0)
            {
                foreach (DataRow dr in table.Rows)
                {
                    CameraEvent ev = new CameraEvent();
                    ev.lat = DBTool.ToDouble(dr["LAT"]);
                    ev.lon = DBTool.ToDouble(dr["LON"]);
                    ev.x = DBTool.ToDouble(dr["X"]);
                    ev.y = DBTool.ToDouble(dr["Y"]);
                    ev.gpsTime = DBTool.ToString(dr["GPSTIME"]);
                    ev.car = DBTool.ToString(dr["CAR"]);
                    ev.type = DBTool.ToString(dr["TYPE"]);
                    ev.sortNo = DBTool.ToString(dr["SORTNO"]);
                    ev.isWarn = DBTool.ToString(dr["ISWARN"]);
                    ev.distance = DBTool.ToString(dr["DISTANCE"]);
                    ev.warnDistance = DBTool.ToString(dr["WARNDISTANCE"]);
                    // An image URL is set only for a non-blank frame, so sImg or eImg may stay
                    // unset for an event.
                    if(!string.IsNullOrWhiteSpace(DBTool.ToString(dr["STARTFRAME"])))
                        ev.sImg = ip + @"/ai/" + taskId + @"/" + DBTool.ToString(dr["STARTFRAME"]) + ".jpg";
                    if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["ENDFRAME"])))
                        ev.eImg = ip + @"/ai/" + taskId + @"/" + DBTool.ToString(dr["ENDFRAME"]) + ".jpg";
                    string eventId = DBTool.ToString(dr["EVENTID"]);
                    // Each event triggers its own distance query, so a task with N events runs N +
                    // 1 queries.
                    ev.list = GetLineDistance(eventId);
                    listTask.Add(ev);
                } 
            }
            return listTask;
        }

        /// <summary>
        /// 获取指定事件的数据成
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public List<KeyValueModal> GetLineDistance(string eventId)
        {
            List<KeyValueModal> listEvent = new List<KeyValueModal>();
            string errMsg = "";
            // Results are ordered by LAYERID. Only the layer name and the warning distance reach
            // the caller.
            string sql1 = @"select * from 双目摄像头管段距离表 where EVENTID = @EVENTID order by LAYERID";
            var table1 = DataBaseHelper.ExecuteDataTable(sql1, cameraDB, new SqlParameter[] { new SqlParameter("@EVENTID", eventId ?? "") }, out errMsg);
            if(table1 != null && table1.Rows.Count > 0)
            {
                foreach (DataRow dr in table1.Rows)
                {
                    KeyValueModal ev = new KeyValueModal();
                    ev.layerName = DBTool.ToString(dr["LAYERNAME"]);
                    ev.distance = DBTool.ToString(dr["WARNDISTANCE"]);
                    listEvent.Add(ev);
                }
            }
            return listEvent;
        }

        /// <summary>
        /// 将未读的双目摄像头事件设为已读
        /// </summary>
        /// <returns></returns>
        public string ReadCameraEvent()
        {
            // Marks every unread event as read, across all tasks. The result of the update is not
            // checked, and an empty string is always returned.
            string sql = "update 双目摄像头事件表 set IsRead = 1 where IsRead = 0";
            DataBaseHelper.ExecuteNonQuery(sql);
            return "";
        }
    }
}
