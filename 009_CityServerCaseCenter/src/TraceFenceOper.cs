/*
 * Manages trace fences in CIV_TRACE_FENCE, each tying a task code and user to an area polygon, and
 * turns patrol tracks into daily per-fence time and distance records. StopTraceFence deactivates
 * fences whose patrol or maintenance tasks are deleted, finished or overdue, while
 * StartPatrolTraceFence inserts missing fences for patrol tasks running today.
 * inFenceDailyStatistic loads active fences, parses their polygons and bounding rectangles, groups
 * them by user, loads each user's day of track points once, sums in-fence time and distance per
 * fence, and replaces that day's rows in CIV_TRACE_FENCE_DAY. The class keeps no fields; all
 * shared state lives in the database.
 */
using CityServer.CaseCenter.Model;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CityServer.CaseCenter
{
    /// <summary>
    /// 数据库操作处理类
    /// </summary>
    class TraceFenceOper
    {
        /// <summary>
        /// Runs the patrol step before the maintenance step. Both steps return an empty string, so
        /// the result is empty unless one throws; then the exception message is returned, and if
        /// the patrol step threw, the maintenance step never runs.
        /// </summary>
        internal static string StopTraceFence()
        {
            string message = "";

            try
            {
                message += StopTraceFence_Patrol();

                message += StopTraceFence_Maintance();
            }
            catch (Exception ex)
            {
                message += ex.Message;
            }
            return message;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b; null stays null, which the callers' concatenation turns into an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string StopTraceFence_Patrol()
        {
            // The current server time, in a sortable format, is both the overdue cutoff in the
            // query and the stop time written back.
            string str = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Selects active fences whose patrol task is deleted (IsExist=0), finished, or still
            // unfinished with EndTime at or before now.
            string strSql = $@"select T1.* from [CIV_TRACE_FENCE] T1 
                            inner join [CIV_PATROL_TASK] T2
                            on T1.任务编号=T2.Code 
                            where T1.是否执行=1 
                            and 
                            (T2.IsExist=0
                            or 
                            (T2.IsFinish =1 and T2.IsExist=1)
                            or
                            (T2.IsFinish =0 and T2.EndTime<='{ str}' and T2.IsExist=1)
                            )";
            DataTable DT= DataBaseHelper.ExecuteDataTable(strSql);
            if (DT == null || DT.Rows.Count == 0)
            {
                return "";
            }
            //遍历任任务编号
            var TaskList = new List<string>();
            // Each task code is escaped and quoted for the IN list; several fences of one task
            // give repeated codes, which IN accepts.
            foreach (DataRow row in DT.Rows)
            {
                TaskList.Add("'" + EscapeSql(DBTool.ToString(row["任务编号"])) + "'");
            }
            //把围栏的是否执行修改为否
            if (TaskList.Count == 0) 
            {
                return "";
            }
            string strUpdate = $@"update CIV_TRACE_FENCE set 是否执行=0 ";
            string existErrMsg = "";
            // The stop time column is written only when the table has it, so the update also runs
            // on databases without that column.
            if (DataBaseHelper.ExistColumn("CIV_TRACE_FENCE", "停止时间", out existErrMsg))
            {
                strUpdate += $@" ,停止时间='{str}' ";
            }
            // The update matches on task code alone, so every fence row carrying one of these
            // codes is set inactive.
            strUpdate += $@" where 任务编号 in ({string.Join(",", TaskList)})";
            DataBaseHelper.ExecuteNonQuery(strUpdate);
            return "";
        }
        private static string StopTraceFence_Maintance()
        {
            // Each row of the configuration table names a maintenance task table in 设备任务表; rows
            // with a blank name are skipped.
            string strSql_config = @"select * from [设备养护配置表]";
            DataTable configTable = DataBaseHelper.ExecuteDataTable(strSql_config);
            if (configTable == null || configTable.Rows.Count == 0)
            {
                return "";
            }
            //循环所有配置表
            var TaskList = new List<string>();
            foreach (DataRow row_config in configTable.Rows)
            {

                string taskTableName = DBTool.ToString(row_config["设备任务表"]);
                if (string.IsNullOrWhiteSpace(taskTableName))
                {
                    continue;
                }
                // The configured table name goes into the SQL as given, so it must work as a table
                // reference in the join. A task counts as ended when 审核状态 is '已完成', when it is
                // deleted, or when it is past 最迟完成时间 if that is set and otherwise past 结束时间;
                // GETDATE() uses the database clock, while the patrol step uses the server clock.
                string strSql = $@"select T1.* from [CIV_TRACE_FENCE] T1 inner join {taskTableName} T2
                                    on T1.任务编号=T2.任务编号 
                                    where T1.是否执行=1 
                                    and 
                                    ((T2.审核状态='已完成' and T2.是否存在=1)
                                    or T2.是否存在=0
                                    or (T2.结束时间<=GETDATE() and T2.最迟完成时间 is null and T2.是否存在=1)
                                    or (T2.最迟完成时间<=GETDATE() and T2.最迟完成时间 is not null and T2.是否存在=1))";
                DataTable DT = DataBaseHelper.ExecuteDataTable(strSql);
                if (DT == null || DT.Rows.Count == 0)
                {
                    continue;
                }
                //遍历任任务编号
              
                foreach (DataRow row in DT.Rows)
                {
                    // Codes from every configured task table go into one list, so a single update
                    // runs at the end.
                    TaskList.Add("'" + EscapeSql(DBTool.ToString(row["任务编号"])) + "'");
                }
              
            }
            if (TaskList.Count == 0)
            {
                return "";
            }
            // Unlike the patrol step, this update does not set a stop time.
            string strUpdate = $@"update CIV_TRACE_FENCE set 是否执行=0 
                                  where 任务编号 in ({string.Join(",", TaskList)})";
            DataBaseHelper.ExecuteNonQuery(strUpdate);



            return "";
        }

        /// <summary>
        /// 获取待执行的任务围栏
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TraceFence> GetUserTaskFence(int userId, out string statusCode, out string errMsg)
        {
            // Returns the user's active, undeleted fences with statusCode 0000, or an empty list
            // when there are none. On a failed query it returns null with statusCode 1004 and a
            // prefixed message. Only the raw area string is copied; areaPoints stay unset.
            statusCode = "0000";
            errMsg = "";

            string strSql = String.Format("SELECT * FROM CIV_TRACE_FENCE WHERE 用户ID = {0} AND 是否执行 = 1 AND 是否删除 = 0", userId);
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || !String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "获取用户任务围栏失败:" + errMsg;
                return null;
            }
            List<TraceFence> fenceList = new List<TraceFence>();
            foreach (DataRow row in dt.Rows)
            {
                TraceFence fence = new TraceFence();
                fence.fenceId = DBTool.ToInt(row["ID"]);
                fence.taskCode = DBTool.ToString(row["任务编号"]);
                fence.userId = DBTool.ToInt(row["用户ID"]);
                fence.area = DBTool.ToString(row["区域坐标"]);
                fence.isActive = DBTool.ToInt(row["是否执行"]);
                fence.isDelete = DBTool.ToInt(row["是否删除"]);
                fenceList.Add(fence);
            }
            return fenceList;

        }

        /// <summary>
        /// 保存人员每天围栏内轨迹统计记录
        /// </summary>
        /// <param name="record"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string SaveFenceDayTrace(FenceTraceDayRecord record, out string statusCode, out string errMsg)
        {
            // Returns null on both paths, so only statusCode and errMsg distinguish success (0000)
            // from query failure (1004).
            statusCode = "0000";
            errMsg = "";

            string strSql = String.Format("SELECT * FROM CIV_TRACE_FENCE WHERE 用户ID = {0} AND 是否执行 = 1 AND 是否删除 = 0", "");
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || !String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "获取用户任务围栏失败:" + errMsg;
                return null;
            }
            return null;
        }

        /// <summary>
        /// 统计围栏在区域内停留的时间和距离
        /// </summary>
        /// <param name="statisticDate">统计日期</param>
        /// <returns>记录数</returns>
        public static int inFenceDailyStatistic(string statisticDate)
        {
            // A blank or unparsable statisticDate falls back to today; the method returns the
            // number of rows inserted.
            DateTime dateTime = DateTime.Today;
            if (!string.IsNullOrWhiteSpace(statisticDate))
            {
                try
                {
                    dateTime = DateTime.Parse(statisticDate);
                }
                catch (Exception)
                {
                    dateTime = DateTime.Today;
                }
            }
            // Here a NULL 是否删除 also counts as not deleted.
            string strSql = "SELECT * FROM CIV_TRACE_FENCE WHERE 是否执行 = 1 AND (是否删除 = 0 OR 是否删除 IS NULL) ORDER BY 用户ID";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return 0;
            }
            //根据用户把围栏分类
            Dictionary<int,List<TraceFence>> fenceDict = new Dictionary<int,List<TraceFence>>();
            foreach (DataRow row in dt.Rows)
            {
                string areaStr = DBTool.ToString(row["区域坐标"]);
                // Fences with no area text, or whose text has no ring matching the expected
                // pattern, are dropped and get no day record.
                if (string.IsNullOrWhiteSpace(areaStr))
                {
                    continue;
                }
                TraceFence fence = new TraceFence();
                fence.area = areaStr;
                fence.areaPoints = getMultiPolygonPoints(fence.area,out fence.areaInBoundRect);
                if (fence.areaPoints == null || fence.areaPoints.Length==0)
                {
                    continue;
                }
                fence.fenceId = DBTool.ToInt(row["ID"]);
                fence.taskCode = DBTool.ToString(row["任务编号"]);
                fence.userId = DBTool.ToInt(row["用户ID"]);
                fence.isActive = DBTool.ToInt(row["是否执行"]);
                fence.isDelete = DBTool.ToInt(row["是否删除"]);
                // Grouping by user lets each user's track be loaded once and tested against all of
                // that user's fences.
                if (fenceDict.ContainsKey(fence.userId))
                {
                    fenceDict[fence.userId].Add(fence);
                }
                else
                {
                    List<TraceFence> fl = new List<TraceFence>();
                    fl.Add(fence);
                    fenceDict.Add(fence.userId, fl);
                }
            }
            List<FenceTraceDayRecord> dayRecordList = new List<FenceTraceDayRecord>();
            foreach (KeyValuePair<int, List<TraceFence>> kv in fenceDict)
            {
                List<FenceTraceDayRecord> fRecord = userInFenceDailyStatistic(kv.Key, kv.Value,dateTime);
                if (fRecord != null && fRecord.Count > 0)
                {
                    dayRecordList.AddRange(fRecord);
                }
            }
            int r = 0;
            if (dayRecordList.Count > 0)
            {
                // Deleting the date's existing rows for the fences about to be written makes a
                // rerun for the same date replace records instead of duplicating them; fences with
                // no new record keep any old row.
                string strFenceIds = string.Join(",",dayRecordList.Select(record=>record.fenceId));
                DataBaseHelper.ExecuteNonQuery(string.Format("DELETE FROM CIV_TRACE_FENCE_DAY WHERE 记录日期='{0}' AND 围栏ID IN ({1})", dateTime.ToShortDateString(), strFenceIds));

                // Rows are inserted in batches of up to 1000, the SQL Server limit for one VALUES
                // list; e.g. 2500 records give total = 3 batches covering indexes 0–999, 1000–1999
                // and 2000–2499.
                int total = dayRecordList.Count / 1000 + 1;
                for (int x = 0; x < total; x++)
                {
                    StringBuilder sb = new StringBuilder("INSERT INTO CIV_TRACE_FENCE_DAY (围栏ID,到场时间,离场时间,区域内时长,区域内里程,记录日期) VALUES");
                    for (int i = x * 1000; i < dayRecordList.Count && i < (x + 1) * 1000; i++)
                    {
                        FenceTraceDayRecord day = dayRecordList[i];
                        // The first row of each batch gets no leading comma, and each later row
                        // gets one.
                        sb.AppendFormat("{0} ({1},'{2}','{3}',{4},{5},'{6}')", (i == x * 1000) ? "" : ",",
                            day.fenceId, day.firstArriveTime, day.lastLeaveTime,
                            day.sumTimeInFence, day.sumDistanceInFence,day.recordDate);
                    }
                    // r sums the rows affected across all batches and becomes the return value.
                    r += DataBaseHelper.ExecuteNonQuery(sb.ToString());
                }

            }
            return r;
        }

        /// <summary>
        /// 统计某人在围栏中的停留时间和距离
        /// </summary>
        /// <param name="userId">人ID</param>
        /// <param name="fenceList">任务围栏</param>
        /// <param name="dateTime">统计日期</param>
        /// <returns></returns>
        private static List<FenceTraceDayRecord> userInFenceDailyStatistic(int userId, List<TraceFence> fenceList, DateTime dateTime)
        {
            List<FenceTraceDayRecord> dayRecordList = new List<FenceTraceDayRecord>();
            // The day window runs from 00:00:00 to 23:59:59 on the short-date string of dateTime.
            string theDate = dateTime.ToShortDateString();
            string startTime = theDate + " 00:00:00";
            string endTime = theDate + " 23:59:59";
            //提前获取人当天的轨迹记录
            List<ArrivedPoint> pointList = getUserTracePoints(userId, startTime, endTime);
            // A user with no points that day yields an empty list, not null.
            if (pointList == null || pointList.Count == 0)
            {
                return dayRecordList;
            }
            //逐个围栏统计该人在围栏内的时间和距离
            foreach (TraceFence fence in fenceList)
            {
                //区域内的时长和距离
                double sumTimeInFence = 0, sumDistanceInFence = 0;
                // firstArrivePoint and lastLeavePoint are the first and last points inside the
                // fence over the whole day, across any exits and re-entries; lastPoint is the
                // previous point only while the track stays inside.
                ArrivedPoint firstArrivePoint = null, lastLeavePoint = null, lastPoint = null;
                //计算区域内时长和距离
                foreach (ArrivedPoint point in pointList)
                {
                    if (!IsPointInPolygon(point.point, fence.areaPoints, fence.areaInBoundRect))
                    {
                        // Leaving the fence breaks the chain, so neither the segment that crosses
                        // out nor the one coming back in adds time or distance.
                        lastPoint = null;
                        continue;
                    }
                    if (firstArrivePoint == null)
                    {
                        firstArrivePoint = point;
                    }
                    lastLeavePoint = point;
                    if (lastPoint == null)
                    {
                        lastPoint = point;
                        continue;
                    }
                    //两次记录时间间隔大于600秒，认为可能出现漏记录，丢弃区域内时间的统计
                    double thisTime = point.time.Subtract(lastPoint.time).TotalSeconds;
                    if (thisTime > 600)   //时间间隔大于600秒  10分钟
                    {
                        // The point after a gap still becomes the new start, so counting resumes
                        // from it.
                        lastPoint = point;
                        continue;
                    }
                    sumTimeInFence += thisTime;
                    // Distance is the straight-line length in the points' own coordinate units.
                    // E.g. inside points at 10:00:00 (0,0) and 10:00:30 (3,4) add 30 seconds and 5
                    // units, while a next inside point at 10:15:00 is 870 seconds later and adds
                    // nothing.
                    double thisDistance= Math.Sqrt(Math.Pow((point.point.X - lastPoint.point.X), 2) + Math.Pow((point.point.Y - lastPoint.point.Y), 2));
                    sumDistanceInFence += thisDistance;
                    lastPoint = point;
                }
                // A fence with zero time or zero distance, such as one where only a single point
                // fell inside, gets no record; passing this check also guarantees firstArrivePoint
                // and lastLeavePoint are set below.
                if (sumTimeInFence <= 0 || sumDistanceInFence <= 0)
                {
                    continue;
                }
                FenceTraceDayRecord record = new FenceTraceDayRecord();
                record.fenceId = fence.fenceId;
                record.firstArriveTime = firstArrivePoint.time.ToString("yyyy-MM-dd HH:mm:ss");
                record.lastLeaveTime = lastLeavePoint.time.ToString("yyyy-MM-dd HH:mm:ss");
                record.sumTimeInFence = sumTimeInFence;
                record.sumDistanceInFence = sumDistanceInFence;
                record.recordDate = theDate;
                dayRecordList.Add(record);
            }
            return dayRecordList;
        }

        /// <summary>
        /// areas and rects are parallel arrays from getMultiPolygonPoints. The bounding rectangle
        /// test rejects a polygon before the exact test, and a positive exact result counts as
        /// inside. The method returns true as soon as any polygon contains the point.
        /// </summary>
        private static bool IsPointInPolygon(MapPoint point, MapPoint[][] areas, Rect[] rects)
        {
            if (point == null || areas == null || rects == null) return false;
            for (int i = 0; i < areas.Length; i++)
            {
                if (!Rect.isDotInRect(point, rects[i])) continue;
                if (CalculateTool.CalIsDotinPolygon(point, areas[i]) > 0) return true;
            }
            return false;
        }

        /// <summary>
        /// 获取人轨迹点
        /// </summary>
        private static List<ArrivedPoint> getUserTracePoints(int userId, string startTime, string endTime)
        {
            // Returns an empty list rather than null when the user has no history rows in the
            // range.
            List<ArrivedPoint> pointList = new List<ArrivedPoint>();
            // Rows come in PATROLTIME order, and each row's points are appended in their string
            // order; the per-fence loop relies on this order for its time differences.
            string strSql = $@"SELECT * FROM PATROLHISTORY WHERE PATROLERID={userId}
                    AND PATROLTIME BETWEEN '{startTime}' AND '{endTime}' ORDER BY PATROLTIME";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return pointList;
            }
            foreach (DataRow row in dt.Rows)
            {
                string tracestr = Convert.ToString(row["tracestr"]);
                // tracestr holds '|'-separated points, each with fields split on ',' or '_': field
                // 0 is the time, fields 1 and 2 are the coordinates, field 7 is the speed, and
                // field 8 is text used to filter the point.
                foreach (string tp in tracestr.Split('|'))
                {
                    if (String.IsNullOrEmpty(tp))
                    {
                        continue;
                    }
                    string[] pNodes = tp.Split(',', '_');
                    // Points with fewer than nine fields are skipped.
                    if (pNodes.Length <= 8)
                    {
                        continue;
                    }
                    if (pNodes[8].Contains("未知") || pNodes[8].Contains("NET"))
                    {
                        continue;
                    }
                    double speed = Convert.ToDouble(pNodes[7]);
                    // Only speeds strictly between 0 and 25 are kept, so stationary points are
                    // dropped. A non-numeric speed, time or coordinate makes Convert throw, and
                    // the exception propagates out of inFenceDailyStatistic.
                    if (speed <= 0 || speed >= 25)
                    {
                        continue;
                    }
                    ArrivedPoint point = new ArrivedPoint();
                    point.time = Convert.ToDateTime(pNodes[0]);
                    point.point = new MapPoint(Convert.ToDouble(pNodes[1]),
                     Convert.ToDouble(pNodes[2]));
                    pointList.Add(point);
                }
            }
            return pointList;
        }

        /// <summary>
        /// 获取区域MapPoint数组
        /// </summary>
        /// <param name="areaStrs">区域字符串</param>
        /// <param name="rects">各区域外接矩形</param>
        /// <returns></returns>
        private static MapPoint[][] getMultiPolygonPoints(string areaStrs, out Rect[] rects)
        {
            rects = null;
            if (string.IsNullOrEmpty(areaStrs))
            {
                return null;
            }
            // Matches each {"rings":[[...]]} text holding one ring of at least three [x,y] pairs,
            // each value an unsigned decimal with a fractional part and no spaces. E.g.
            // [[[1.5,2.5],[3.5,2.5],[3.5,4.5]]] matches, while integers, negative values or a
            // space after a comma do not.
            string regexDiagram = "{\"rings\":\\[\\[(\\[\\d+\\.\\d+,\\d+\\.\\d+\\],?){3,}\\]\\]}";
            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(areaStrs, regexDiagram);
            int i = matches.Count;
            if (i == 0)
            {
                // With no match, rects stays null and null is returned.
                return null;
            }
            // Creates one point array and one bounding rectangle per match, kept at the same index
            // for IsPointInPolygon.
            MapPoint[][] points = new MapPoint[i][];
            rects = new Rect[i];
            for (int x = 0; x < i; x++)
            {
                rects[x] = new Rect();
                points[x] = getPolygonPoints(matches[x].Value, out rects[x].x1, out rects[x].y1, out rects[x].x2, out rects[x].y2);
            }
            return points;
        }

        /// <summary>
        /// 获取区域MapPoint数组
        /// </summary>
        private static MapPoint[] getPolygonPoints(string areaStr, out double minX, out double minY, out double maxX, out double maxY)
        {
            // Minimums start at MaxValue and maximums at MinValue so the first point sets both;
            // with no points they stay there, and the rectangle contains nothing.
            minY = minX = double.MaxValue;
            maxY = maxX = double.MinValue;

            List<MapPoint> pointList = new List<MapPoint>();
            if (string.IsNullOrEmpty(areaStr))
            {
                return pointList.ToArray();
            }
            System.Json.JsonObject szObj = System.Json.JsonObject.Parse(areaStr);

            // Only the first ring in rings is read.
            System.Json.JsonProperty MyPolygonJSONRObj = szObj["rings"][0];

            foreach (System.Json.JsonProperty propchild in MyPolygonJSONRObj)
            {
                double x =DBTool.ToDouble(propchild[0]);
                double y = DBTool.ToDouble(propchild[1]);
                if (x < minX) minX = x; if (x > maxX) maxX = x;
                if (y < minY) minY = y; if (y > maxY) maxY = y;
                MapPoint pnt = new MapPoint(x, y);
                pointList.Add(pnt);
            }
            return pointList.ToArray();

        }

        internal static void StartPatrolTraceFence()
        {
            //把之前遗留的进行中的巡检任务开始围栏启动的任务围栏添加为待启动围栏
            //在轨迹界面时会自动启动围栏跟踪
            string strDate = DateTime.Now.ToString("yyyy-MM-dd");
            // Picks distinct tasks that are unfinished, sent and existing, with today's date
            // between StartTime and EndTime, along with the area polygon reached through the
            // task's plan.
            string strSql =@" select distinct T1.CODE,T1.[UserIDs],T3.[AreaPolygon] 
                             from [CIV_PATROL_TASK] T1 join [CIV_PATROL_PLAN] T2 on T1.[PlanID]=T2.ID
                             join [CIV_PATROL_AREA] T3 on T2.[AreaID] = T3.ID
                             where T1.IsFinish=0 and T1.IsSend=1 and T1.IsExist=1 
                             and T1.EndTime>='"+strDate+"' and T1.[StartTime]<='"+strDate+"'";
             
            DataTable dt= DataBaseHelper.ExecuteDataTable(strSql);
            if (dt == null || dt.Rows.Count == 0) return;
            ArrayList sqlList = new ArrayList();
            foreach (DataRow row in dt.Rows)
            {
                string Code = EscapeSql(DBTool.ToString(row["Code"]));
                string userIds = DBTool.ToString(row["UserIDs"]);
                string areaStr = EscapeSql(DBTool.ToString(row["AreaPolygon"]));
                // UserIDs is a comma list; outer commas are trimmed, and empty or non-integer
                // entries are skipped, e.g. ",12,,x,7," yields fences for users 12 and 7.
                string[] userIdArray = userIds.Trim(',').Split(',');
                foreach (string uid in userIdArray)
                {
                    if (string.IsNullOrWhiteSpace(uid))
                    {
                        continue;
                    }
                    int userId;
                    if (!int.TryParse(uid, out userId))
                    {
                        continue;
                    }
                    //判断是否已经完成创建
                    string isExistStrSql = @"select count(*) from CIV_TRACE_FENCE 
                                         where 任务编号='" + Code + "' and 用户ID=" + userId;
                    // Any existing row for this code and user prevents a new one, whether active
                    // or not and deleted or not, so stopped fences are not recreated.
                    bool isExist= DBTool.ToInt(DataBaseHelper.ExecuteScalar(isExistStrSql)) > 0;
                    //如果不存在就创建
                    if (isExist)
                    {
                        continue;
                    }
                    // New fences start active and not deleted; the code and area are escaped for
                    // their quoted literals.
                    sqlList.Add(@"insert into [CIV_TRACE_FENCE]
                               ([任务编号] ,[区域坐标],[用户ID],[是否执行],[是否删除])
                                values('" + Code + "','" + areaStr + "'," + userId + ",1,0);");
                }
            }
            // All inserts are queued during the existence checks and then run together through
            // ExecuteTransation.
            if (sqlList.Count == 0) return;
            //批量执行更新
            DataBaseHelper.ExecuteTransation(sqlList);
        }
    }

}
