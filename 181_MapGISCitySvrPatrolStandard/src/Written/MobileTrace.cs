/*
 * Takes in patrollers' reported GPS points and answers queries over them. Incoming points go
 * through Parse, which drops any point without a readable time and sorts the rest.
 * BatchReportTrace splits them by day, and BatchReportTrace4 writes each point to
 * CIV_TRACE_HISTORY; KeepDay then rewrites the day's PATROLHISTORY row, moves PATROLPOSITON
 * forward and marks the patroller online. CacheLocus parks points in a cache table instead, and
 * WriteLocusCache2DB later feeds them through BatchReportTrace4 per patroller and day, then
 * deletes what was kept. The queries read CIV_TRACE_HISTORY back through ReadPoints and ToPoint,
 * may thin it with Optimize, and measure it with Length or group it into stay points.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using MapGISCitySvr_Patrol_Standard.Entity;
using Newtonsoft.Json;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// The patrollers' traces (written from the service's calls and the tables the trace readers of the tree read):
    /// each reported point is a row of CIV_TRACE_HISTORY (319's trace history reads it); a patroller's day is a row of
    /// PATROLHISTORY (PatrolHistoryOper: the day's trace text, points "time,x,y,cpu,battery,memory,speed,accuracy,
    /// provider,longitude,latitude|" as 260 reads them, its length and last point); his last position is
    /// PATROLPOSITON's row ("x,y", what the position lists read) and PATROLMAN.STATE his being online.
    /// </summary>
    public class MobileTrace
    {
        /// <summary>
        /// The DateTime.MinValue sentinel that IsEmpty compares against; nothing in this class
        /// assigns it to a point.
        /// </summary>
        public static readonly DateTime EMPTY_DATETIME_VALUE = DateTime.MinValue;

        /// <summary>Whether a report time is the "none" value.</summary>
        public static bool IsEmpty(DateTime time)
        {
            return time == EMPTY_DATETIME_VALUE;
        }

        /// <summary>Stay points: where a patroller kept within this many metres ...</summary>
        const double ClusterRadius = 50;
        /// <summary>... for at least this many minutes.</summary>
        const double ClusterMinutes = 5;

        #region 上报
        /// <summary>Points reported one by one (the points of the report, of any days).</summary>
        public static ResultWithoutData ReportTrace(int userID, List<TracePoint> points)
        {
            // Only the code and message are passed on; the count that BatchReportTrace puts in
            // DataList is dropped.
            ResultData<int> result = BatchReportTrace(userID, points);
            return new ResultWithoutData { ResultCode = result.ResultCode, ResultMessage = result.ResultMessage };
        }

        /// <summary>Points of any days: each day's are kept as BatchReportTrace4 keeps them; answers their count.</summary>
        public static ResultData<int> BatchReportTrace(int userID, List<TracePoint> points)
        {
            ResultData<int> result = new ResultData<int>();
            // Parse runs here only to split the points into days; BatchReportTrace4 parses each
            // day's points again, which works because Parse leaves the ReportTime text intact.
            List<TracePoint> valid = Parse(points);
            if (valid.Count == 0)
            {
                result.ResultMessage = "没有有效的轨迹点";
                return result;
            }
            int count = 0;
            // Grouping by calendar date gives each BatchReportTrace4 call a single day, since that
            // method takes the day from its first point. Points at 23:59 and 00:01 therefore go to
            // two calls and two PATROLHISTORY rows.
            foreach (var day in valid.GroupBy(p => p.ReportDateTime.Date))
            {
                ResultData<int> one = BatchReportTrace4(userID, day.ToList());
                // The first day that fails ends the call with its message. Days handled before it
                // stay written, and their counts are not answered.
                if (one.ResultCode != 200)
                    return one;
                // A successful day answers a single count in DataList, so Sum just takes that
                // number.
                count += one.DataList.Sum();
            }
            result.DataList.Add(count);
            result.Success();
            return result;
        }

        /// <summary>One day's points kept in the day's trace (PATROLHISTORY) and the last position only (the former form).</summary>
        public static ResultData<int> BatchReportTrace2(int userID, List<TracePoint> points)
        {
            ResultData<int> result = new ResultData<int>();
            List<TracePoint> valid = Parse(points);
            // A user ID of zero or less is reported before an empty point list is.
            if (userID <= 0 || valid.Count == 0)
            {
                result.ResultMessage = userID <= 0 ? "用户ID有误" : "没有有效的轨迹点";
                return result;
            }
            // These points are not inserted into CIV_TRACE_HISTORY here, so they are passed as the
            // extra list, and the length covers the stored points of that day plus these. The day
            // is that of the earliest point, so a list spanning days is kept as one day.
            if (!KeepDay(userID, valid, DayLength(userID, valid[0].ReportDateTime.Date, valid)))
            {
                result.ResultMessage = "保存轨迹失败";
                return result;
            }
            result.DataList.Add(valid.Count);
            result.Success();
            return result;
        }

        /// <summary>
        /// One day's points: each a row of CIV_TRACE_HISTORY, then the day's trace and length (PATROLHISTORY), the last
        /// position (PATROLPOSITON) and the patroller online; answers the count kept.
        /// </summary>
        public static ResultData<int> BatchReportTrace4(int userID, List<TracePoint> points)
        {
            ResultData<int> result = new ResultData<int>();
            List<TracePoint> valid = Parse(points);
            if (userID <= 0 || valid.Count == 0)
            {
                result.ResultMessage = userID <= 0 ? "用户ID有误" : "没有有效的轨迹点";
                return result;
            }
            string err;
            // Each point is a separate insert with no transaction. An error stops the loop at that
            // point, and the points before it stay stored.
            foreach (TracePoint p in valid)
            {
                // Null text fields are stored as empty strings; numeric fields go in as they are.
                DatabaseHelper.Instance.ExecuteNonQuery(@"insert into CIV_TRACE_HISTORY (UserID, ReportTime, X, Y, Longitude, Latitude, Provider, Accuracy, Speed, CPU, Memory, Battery)
                    values (@user, @time, @x, @y, @lng, @lat, @provider, @accuracy, @speed, @cpu, @memory, @battery)", out err,
                    DbParam.New("user", userID), DbParam.New("time", p.ReportDateTime), DbParam.New("x", p.X), DbParam.New("y", p.Y),
                    DbParam.New("lng", p.Longitude), DbParam.New("lat", p.Latitude), DbParam.New("provider", p.Provider ?? ""), DbParam.New("accuracy", p.Accuracy),
                    DbParam.New("speed", p.Speed), DbParam.New("cpu", p.CPU ?? ""), DbParam.New("memory", p.Memory ?? ""), DbParam.New("battery", p.Battery ?? ""));
                if (!string.IsNullOrEmpty(err))
                {
                    result.ResultMessage = "保存轨迹失败:" + err;
                    return result;
                }
            }
            // The points were inserted just above, so ReadPoints already returns them and the
            // extra list is empty. Passing them again would count their segments twice.
            KeepDay(userID, valid, DayLength(userID, valid[0].ReportDateTime.Date, new List<TracePoint>()));
            result.DataList.Add(valid.Count);
            result.Success();
            return result;
        }

        /// <summary>The points with a report time, in time order, their times parsed.</summary>
        static List<TracePoint> Parse(List<TracePoint> points)
        {
            // Answers only the points with a readable time, ordered by that time.
            List<TracePoint> valid = new List<TracePoint>();
            // A null list is treated as empty.
            foreach (TracePoint p in points ?? new List<TracePoint>())
            {
                DateTime time;
                // Null entries and entries whose ReportTime text does not parse are dropped
                // without any error.
                if (p == null || !DateTime.TryParse(p.ReportTime, out time))
                    continue;
                // The parsed time is written back onto the caller's object, so later steps use
                // ReportDateTime without parsing again.
                p.ReportDateTime = time;
                valid.Add(p);
            }
            // Sorting lets Length and KeepDay see the points in report order, whatever order the
            // handset sent them in.
            return valid.OrderBy(p => p.ReportDateTime).ToList();
        }

        /// <summary>The length in metres of the patroller's trace of that day (CIV_TRACE_HISTORY), with the points given.</summary>
        static double DayLength(int userID, DateTime day, List<TracePoint> extra)
        {
            // The window runs from 00:00:00 to 23:59:59 of the day, and ReadPoints includes both
            // ends. Stored and extra points are merged and re-sorted so that a segment joins each
            // pair of neighbours in time. Example: stored points (0,0) and (30,40) plus an extra
            // (30,100) give 50 + 60 = 110.
            return Length(ReadPoints(userID, day, day.AddDays(1).AddSeconds(-1)).Concat(extra).OrderBy(p => p.ReportDateTime).ToList());
        }

        /// <summary>
        /// Sums the straight-line distances between neighbours in list order; fewer than two points
        /// give 0.
        /// </summary>
        static double Length(List<TracePoint> points)
        {
            double length = 0;
            for (int i = 1; i < points.Count; i++)
                length += Distance(points[i - 1], points[i]);
            return length;
        }

        /// <summary>
        /// Planar Euclidean distance on X and Y, so the result is in the units of the stored X/Y
        /// coordinates; longitude and latitude are not used. Example: (0,0) to (3,4) is 5.
        /// </summary>
        static double Distance(TracePoint a, TracePoint b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        /// <summary>The day's trace text and length, the last position and the patroller online.</summary>
        static bool KeepDay(int userID, List<TracePoint> points, double distance)
        {
            // Builds one comma-separated record per point, in list order, and closes each with
            // '|'. A null text field leaves an empty slot between commas.
            StringBuilder trace = new StringBuilder();
            foreach (TracePoint p in points)
            {
                trace.Append(string.Join(",", p.ReportDateTime.ToString("yyyy-MM-dd HH:mm:ss"), p.X, p.Y, p.CPU, p.Battery, p.Memory, p.Speed, p.Accuracy, p.Provider, p.Longitude, p.Latitude)).Append("|");
            }
            // The list is sorted, so its last point is the newest; it becomes the latest position
            // in both PATROLHISTORY and PATROLPOSITON. Every caller checks for an empty list
            // before reaching here.
            TracePoint last = points[points.Count - 1];
            // The length is rounded to a whole number, e.g. 1234.6 becomes 1235; only a return of
            // 1 from UpdatePatrolHistory counts as kept.
            bool kept = PatrolHistoryOper.UpdatePatrolHistory(userID, trace.ToString(), (long)Math.Round(distance), last) == 1;
            string err;
            // The stored position time decides whether this batch may move the position.
            object keptTime = DatabaseHelper.Instance.ExecuteScalar("select PATROLTIME from PATROLPOSITON where PATROLERID = @user", out err, DbParam.New("user", userID));
            if (keptTime == null || keptTime == DBNull.Value)
            {
                // When no time comes back, a new position row is inserted from the newest point.
                DatabaseHelper.Instance.ExecuteNonQuery("insert into PATROLPOSITON (PATROLERID, PATROLTIME, PATROLPOSITION) values (@user, @time, @pos)", out err,
                    DbParam.New("user", userID), DbParam.New("time", last.ReportDateTime), DbParam.New("pos", last.X + "," + last.Y));
            }
            else if (Convert.ToDateTime(keptTime) <= last.ReportDateTime)
            {
                // The position only moves forward. A batch whose newest point is older than the
                // stored time, such as cached points moved late, leaves PATROLPOSITON as it is.
                DatabaseHelper.Instance.ExecuteNonQuery("update PATROLPOSITON set PATROLTIME = @time, PATROLPOSITION = @pos where PATROLERID = @user", out err,
                    DbParam.New("user", userID), DbParam.New("time", last.ReportDateTime), DbParam.New("pos", last.X + "," + last.Y));
            }
            // Any batch that reaches this step marks the patroller online, whatever the position
            // writes did.
            DatabaseHelper.Instance.ExecuteNonQuery("update PATROLMAN set STATE = 1 where USERID = @user", out err, DbParam.New("user", userID));
            // The answer reflects only the PATROLHISTORY update; the err values of the position
            // and state writes are not looked at.
            return kept;
        }
        #endregion

        #region 轨迹缓存
        /// <summary>Points kept first in the trace cache (the table of the locusCache connection), for WriteLocusCache2DB to move.</summary>
        public static ResultData<int> CacheLocus(int userID, List<TracePoint> points, string table)
        {
            ResultData<int> result = new ResultData<int>();
            List<TracePoint> valid = Parse(points);
            // The table name must pass IsName because it is concatenated into the SQL. A bad name,
            // a bad user and an empty list all get the same message.
            if (userID <= 0 || valid.Count == 0 || !IsName(table))
            {
                result.ResultMessage = "没有有效的轨迹点";
                return result;
            }
            // A helper is built for the locusCache connection string on every call; the bracketed
            // table name is SQL Server syntax.
            DatabaseHelper cache = new DatabaseHelper("SQLSERVER", ConnectionStringManager.GetConnString("locusCache"));
            string err;
            foreach (TracePoint p in valid)
            {
                // The columns match CIV_TRACE_HISTORY, so WriteLocusCache2DB can read cached rows
                // back with ToPoint.
                cache.ExecuteNonQuery("insert into [" + table + @"] (UserID, ReportTime, X, Y, Longitude, Latitude, Provider, Accuracy, Speed, CPU, Memory, Battery)
                    values (@user, @time, @x, @y, @lng, @lat, @provider, @accuracy, @speed, @cpu, @memory, @battery)", out err,
                    DbParam.New("user", userID), DbParam.New("time", p.ReportDateTime), DbParam.New("x", p.X), DbParam.New("y", p.Y),
                    DbParam.New("lng", p.Longitude), DbParam.New("lat", p.Latitude), DbParam.New("provider", p.Provider ?? ""), DbParam.New("accuracy", p.Accuracy),
                    DbParam.New("speed", p.Speed), DbParam.New("cpu", p.CPU ?? ""), DbParam.New("memory", p.Memory ?? ""), DbParam.New("battery", p.Battery ?? ""));
                // The loop stops at the first failed insert, and the points cached before it stay
                // for WriteLocusCache2DB to move.
                if (!string.IsNullOrEmpty(err))
                {
                    result.ResultMessage = "缓存轨迹失败:" + err;
                    return result;
                }
            }
            result.DataList.Add(valid.Count);
            result.Success();
            return result;
        }

        /// <summary>Moves the cached points into the traces (each patroller's day as BatchReportTrace4 keeps it); answers their count.</summary>
        public static ResultData<int> WriteLocusCache2DB(string table)
        {
            ResultData<int> result = new ResultData<int>();
            string connString = ConnectionStringManager.GetConnString("locusCache");
            // A blank connection string means no cache is configured.
            if (!IsName(table) || string.IsNullOrWhiteSpace(connString))
            {
                result.ResultMessage = "未配置轨迹缓存";
                return result;
            }
            DatabaseHelper cache = new DatabaseHelper("SQLSERVER", connString);
            string err;
            // Rows are read in time order, so every group below is already sorted; a null table
            // means the query failed, and err is answered.
            DataTable dt = cache.ExecuteDataTable("select * from [" + table + "] order by ReportTime", out err);
            if (dt == null)
            {
                result.ResultMessage = err;
                return result;
            }
            int moved = 0;
            // Rows are grouped by patroller and calendar date, so each group is one single-day
            // BatchReportTrace4 call. For example, user 7's rows on two days make two calls.
            foreach (var group in dt.Rows.Cast<DataRow>().Select(r => new { User = DBTool.ToInt(r["UserID"]), Point = ToPoint(r) }).GroupBy(x => new { x.User, x.Point.ReportDateTime.Date }))
            {
                // ToPoint filled in ReportTime, so the Parse inside BatchReportTrace4 accepts
                // these points again.
                ResultData<int> one = BatchReportTrace4(group.Key.User, group.Select(x => x.Point).ToList());
                // A failed group is skipped and its rows stay in the cache, where the next run
                // picks them up again.
                if (one.ResultCode != 200)
                    continue;
                moved += one.DataList.Sum();
                DateTime last = group.Max(x => x.Point.ReportDateTime);
                // Deletes from midnight of the group's day through its newest ReportTime, which is
                // the span just moved, and does so only after a successful move.
                cache.ExecuteNonQuery("delete from [" + table + "] where UserID = @user and ReportTime >= @day and ReportTime <= @last", out err,
                    DbParam.New("user", group.Key.User), DbParam.New("day", group.Key.Date), DbParam.New("last", last));
            }
            // Answers the count of points moved; skipped groups do not make the call fail.
            result.DataList.Add(moved);
            result.Success();
            return result;
        }

        static bool IsName(string table)
        {
            // Only letters, digits and underscores pass, so a concatenated name cannot carry
            // brackets, spaces or quotes. char.IsLetterOrDigit also accepts non-Latin letters, so
            // Chinese table names pass.
            return !string.IsNullOrWhiteSpace(table) && table.All(c => char.IsLetterOrDigit(c) || c == '_');
        }
        #endregion

        #region 查询
        /// <summary>
        /// Reads a patroller's points with both bounds inclusive, sorted by time. A failed query
        /// gives an empty list instead of an error, so callers simply see an empty trace.
        /// </summary>
        static List<TracePoint> ReadPoints(int userID, DateTime start, DateTime end)
        {
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_TRACE_HISTORY where UserID = @user and ReportTime >= @start and ReportTime <= @end order by ReportTime", out err,
                DbParam.New("user", userID), DbParam.New("start", start), DbParam.New("end", end));
            return dt == null ? new List<TracePoint>() : dt.Rows.Cast<DataRow>().Select(ToPoint).ToList();
        }

        /// <summary>
        /// Maps a row of CIV_TRACE_HISTORY or of the cache table to a TracePoint. ReportTime is
        /// re-rendered to whole seconds so that it survives another pass through Parse.
        /// </summary>
        static TracePoint ToPoint(DataRow row)
        {
            TracePoint p = new TracePoint();
            p.UserID = DBTool.ToInt(row["UserID"]);
            p.ReportDateTime = Convert.ToDateTime(row["ReportTime"]);
            p.ReportTime = p.ReportDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            p.X = DBTool.ToDouble(row["X"]);
            p.Y = DBTool.ToDouble(row["Y"]);
            p.Longitude = DBTool.ToDouble(row["Longitude"]);
            p.Latitude = DBTool.ToDouble(row["Latitude"]);
            p.Provider = DBTool.ToString(row["Provider"]);
            p.Accuracy = DBTool.ToDouble(row["Accuracy"]);
            p.Speed = DBTool.ToDouble(row["Speed"]);
            p.CPU = DBTool.ToString(row["CPU"]);
            p.Memory = DBTool.ToString(row["Memory"]);
            p.Battery = DBTool.ToString(row["Battery"]);
            return p;
        }

        /// <summary>The accuracy limit of the handsets' points (手持参数配置/gpsMaxAccuracy, as 319's traces read it; 50 m when none).</summary>
        static double MaxAccuracy()
        {
            // The value is read from the data dictionary on every call; a missing node or a
            // non-numeric value falls back to 50.
            var node = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("gpsMaxAccuracy", "手持参数配置");
            double max;
            return node != null && double.TryParse(node.NODEVALUE, out max) ? max : 50;
        }

        /// <summary>Points taken by position (not by network) within the accuracy limit, not at 0,0.</summary>
        static List<TracePoint> Optimize(List<TracePoint> points, double maxAccuracy)
        {
            // Drops points at exactly 0,0, points whose provider contains "NET" in any case (e.g.
            // "network"), and points whose Accuracy is above the limit. A null provider counts as
            // not network.
            return points.Where(p => !(p.X == 0 && p.Y == 0) && (p.Provider ?? "").ToUpper().IndexOf("NET") < 0 && p.Accuracy <= maxAccuracy).ToList();
        }

        /// <summary>The patroller's days in the span: each day's last point (time and position) and the day's trace length.</summary>
        public static ResultData<TracePoint> FetchTraceStatistics(int userID, string start, string end)
        {
            ResultData<TracePoint> result = new ResultData<TracePoint>();
            DateTime from, to;
            if (!DateTime.TryParse(start, out from) || !DateTime.TryParse(end, out to))
            {
                result.ResultMessage = "时间格式有误";
                return result;
            }
            string err;
            // The window covers whole days, from midnight of start's date to just before the
            // midnight after end's date, so times of day are ignored. Any two times on the same
            // day return that day's row.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from PATROLHISTORY where PATROLERID = @user and PATROLTIME >= @start and PATROLTIME < @end order by PATROLTIME", out err,
                DbParam.New("user", userID), DbParam.New("start", from.Date), DbParam.New("end", to.Date.AddDays(1)));
            if (dt == null)
            {
                result.ResultMessage = err;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                // Each PATROLHISTORY row becomes one point holding the row's time, its last X/Y
                // and, in Distance, its trace length.
                DateTime time = Convert.ToDateTime(row["PATROLTIME"]);
                result.DataList.Add(new TracePoint
                {
                    UserID = userID,
                    ReportDateTime = time,
                    ReportTime = time.ToString("yyyy-MM-dd HH:mm:ss"),
                    X = DBTool.ToDouble(row["LASTX"]),
                    Y = DBTool.ToDouble(row["LASTY"]),
                    Distance = DBTool.ToDouble(row["TRACEDISTANCE"])
                });
            }
            result.Success();
            return result;
        }

        /// <summary>Each patroller's last position (PATROLPOSITON), of those online only when isOnlyOnline is 1.</summary>
        public static ResultData<TracePoint> FetchRealtimePosition(int isOnlyOnline)
        {
            ResultData<TracePoint> result = new ResultData<TracePoint>();
            // The inner join with FLOW_USERS supplies the name, so positions whose ID has no user
            // row are left out.
            string sql = @"select p.PATROLERID, p.PATROLTIME, p.PATROLPOSITION, u.名称 from PATROLPOSITON p join FLOW_USERS u on p.PATROLERID = u.用户ID";
            // Any value other than 1 returns every patroller.
            if (isOnlyOnline == 1)
                sql += " where exists (select 1 from PATROLMAN m where m.USERID = p.PATROLERID and m.STATE = 1)";
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by p.PATROLERID", out err);
            if (dt == null)
            {
                result.ResultMessage = err;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                // PATROLPOSITION holds "x,y" as KeepDay writes it; a value with fewer than two
                // parts gives 0,0.
                string[] xy = DBTool.ToString(row["PATROLPOSITION"]).Split(',');
                DateTime time = Convert.ToDateTime(row["PATROLTIME"]);
                result.DataList.Add(new TracePoint
                {
                    UserID = DBTool.ToInt(row["PATROLERID"]),
                    UserName = DBTool.ToString(row["名称"]),
                    ReportDateTime = time,
                    ReportTime = time.ToString("yyyy-MM-dd HH:mm:ss"),
                    X = xy.Length > 1 ? DBTool.ToDouble(xy[0]) : 0,
                    Y = xy.Length > 1 ? DBTool.ToDouble(xy[1]) : 0
                });
            }
            result.Success();
            return result;
        }

        /// <summary>A patroller's (by login name, FLOW_USERS.工号) points in the span; isOptimize 1 keeps the good ones only.</summary>
        public static ResultData<TracePoint> FetchHistoryTrace(string loginName, string startTime, string endTime, int isOptimize)
        {
            ResultData<TracePoint> result = new ResultData<TracePoint>();
            DateTime from, to;
            if (!DateTime.TryParse(startTime, out from) || !DateTime.TryParse(endTime, out to))
            {
                result.ResultMessage = "时间格式有误";
                return result;
            }
            string err;
            // The login name is matched against 工号, and null is searched as empty. If several rows
            // match, the first one is used.
            DataTable user = DatabaseHelper.Instance.ExecuteDataTable("select 用户ID, 名称 from FLOW_USERS where 工号 = @login", out err, DbParam.New("login", loginName ?? ""));
            if (user == null || user.Rows.Count == 0)
            {
                result.ResultMessage = "用户不存在";
                return result;
            }
            int userID = DBTool.ToInt(user.Rows[0]["用户ID"]);
            // Here start and end keep their times of day, unlike in FetchTraceStatistics.
            List<TracePoint> points = ReadPoints(userID, from, to);
            // Only a value of 1 applies Optimize, with the configured accuracy limit.
            if (isOptimize == 1)
                points = Optimize(points, MaxAccuracy());
            foreach (TracePoint p in points)
                p.UserName = DBTool.ToString(user.Rows[0]["名称"]);
            result.DataList = points;
            result.Success();
            return result;
        }

        /// <summary>A page (from 1) of a patroller's points of the day, of accuracy within the given (none: all).</summary>
        public static ResultsEx<TracePoint> FetchOneDayTrace(string station, string userID, string day, int pageIndex, int pageSize, string accuracy)
        {
            ResultsEx<TracePoint> result = new ResultsEx<TracePoint>();
            List<TracePoint> points;
            string error = OneDay(userID, day, accuracy, out points);
            if (error != null)
            {
                result.say.statusCode = "0001";
                result.say.errMsg = error;
                return result;
            }
            result.totalRcdNum = points.Count;
            result.currentPageIndex = pageIndex;
            // Pages start at 1: pageIndex 3 with pageSize 20 skips 40 points and returns points
            // 41–60. A zero or negative index or size returns every point, and totalRcdNum is
            // always the full count.
            result.getMe = pageIndex > 0 && pageSize > 0 ? points.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList() : points;
            return result;
        }

        /// <summary>
        /// Shared by FetchOneDayTrace and its export. It answers an error text, or null with points
        /// set to the whole day.
        /// </summary>
        static string OneDay(string userID, string day, string accuracy, out List<TracePoint> points)
        {
            points = null;
            DateTime date;
            int user = DBTool.ToInt(userID);
            // The userID text goes through DBTool.ToInt, and a result of 0 or less is rejected
            // before the date is checked.
            if (user <= 0 || !DateTime.TryParse(day, out date))
                return user <= 0 ? "用户ID有误" : "日期格式有误";
            points = ReadPoints(user, date.Date, date.Date.AddDays(1).AddSeconds(-1));
            double max;
            // An accuracy text that does not parse, blank included, applies no filter; "20" keeps
            // the points with Accuracy up to 20.
            if (double.TryParse(accuracy, out max))
                points = points.Where(p => p.Accuracy <= max).ToList();
            return null;
        }

        /// <summary>
        /// The patrollers (of the station, FLOW_GROUPS.名称; none: all) who reported that day: one JSON text each, with
        /// their count of points, first and last time and trace length in metres.
        /// </summary>
        public static ResultsEx<string> TrackManOneDayInfo(string day, string station)
        {
            ResultsEx<string> result = new ResultsEx<string>();
            DateTime date;
            if (!DateTime.TryParse(day, out date))
            {
                result.say.statusCode = "0001";
                result.say.errMsg = "日期格式有误";
                return result;
            }
            // distinct lists each patroller once; the day here runs from midnight up to, but not
            // including, the next midnight.
            string sql = @"select distinct t.UserID, u.名称 from CIV_TRACE_HISTORY t join FLOW_USERS u on t.UserID = u.用户ID
                           where t.ReportTime >= @day and t.ReportTime < @next";
            List<DbParam> pars = new List<DbParam> { DbParam.New("day", date.Date), DbParam.New("next", date.Date.AddDays(1)) };
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station filter goes through role membership: it keeps users holding a role
                // in a group with exactly that name.
                sql += " and t.UserID in (select r.用户ID from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID where g.名称 = @station)";
                pars.Add(DbParam.New("station", station));
            }
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by t.UserID", out err, pars);
            if (dt == null)
            {
                result.say.statusCode = "0001";
                result.say.errMsg = err;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                int user = DBTool.ToInt(row["UserID"]);
                // Each listed patroller's day is read in full. The list is in time order, so First
                // and Last give the day's start and end, and Length gives the distance.
                List<TracePoint> points = ReadPoints(user, date.Date, date.Date.AddDays(1).AddSeconds(-1));
                // Each entry is a serialized JSON string, not a typed item, so clients must parse
                // it.
                result.getMe.Add(JsonConvert.SerializeObject(new
                {
                    UserID = user,
                    UserName = DBTool.ToString(row["名称"]),
                    Count = points.Count,
                    StartTime = points.First().ReportTime,
                    EndTime = points.Last().ReportTime,
                    Distance = Math.Round(Length(points), 2)
                }));
            }
            result.totalRcdNum = result.getMe.Count;
            return result;
        }

        /// <summary>A patroller's points of the day in a workbook; answers its address.</summary>
        public static ResultsEx<string> ExportFetchOneDayTrace(string station, string userID, string day, string accuracy)
        {
            ResultsEx<string> result = new ResultsEx<string>();
            List<TracePoint> points;
            string error = OneDay(userID, day, accuracy, out points);
            if (error != null)
            {
                result.say.statusCode = "0001";
                result.say.errMsg = error;
                return result;
            }
            DataTable table = new DataTable();
            // The column headings and the row values below are in the same order.
            foreach (string column in new[] { "上报时间", "X", "Y", "经度", "纬度", "定位方式", "精度", "速度" })
                table.Columns.Add(column);
            foreach (TracePoint p in points)
                table.Rows.Add(p.ReportTime, p.X, p.Y, p.Longitude, p.Latitude, p.Provider, p.Accuracy, p.Speed);
            string statusCode, errMsg;
            // The status and message come straight from Export2Excel; getMe gets the address only
            // when one comes back.
            string url = ExportOper.Export2Excel(table, "轨迹详情", out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            if (!string.IsNullOrEmpty(url))
                result.getMe.Add(url);
            return result;
        }
        #endregion

        #region 聚集点
        /// <summary>A patroller's stay points in the span: where his points kept within ClusterRadius metres for ClusterMinutes or more.</summary>
        public static ResultData<ClusterPoint> Cluster(int userID, string startTime, string endTime)
        {
            ResultData<ClusterPoint> result = new ResultData<ClusterPoint>();
            DateTime from, to;
            if (userID <= 0 || !DateTime.TryParse(startTime, out from) || !DateTime.TryParse(endTime, out to))
            {
                result.ResultMessage = userID <= 0 ? "用户ID有误" : "时间格式有误";
                return result;
            }
            // Optimize thins the points with the configured limit before they are clustered.
            result.DataList = StayPoints(Optimize(ReadPoints(userID, from, to), MaxAccuracy()));
            result.Success();
            return result;
        }

        /// <summary>The stay points of several patrollers (userInfo: their IDs, comma-separated).</summary>
        public static ResultData<ClusterPointUserList> ClusterList(string userInfo, string startTime, string endTime)
        {
            ResultData<ClusterPointUserList> result = new ResultData<ClusterPointUserList>();
            // IDs that don't come out positive are dropped, and duplicates are removed, so
            // "3,3,0,5" gives 3 and 5.
            List<int> users = (userInfo ?? "").Split(',').Select(s => DBTool.ToInt(s)).Where(id => id > 0).Distinct().ToList();
            if (users.Count == 0)
            {
                result.ResultMessage = "用户ID有误";
                return result;
            }
            foreach (int user in users)
            {
                ResultData<ClusterPoint> one = Cluster(user, startTime, endTime);
                // The first patroller whose clustering fails ends the whole call with that code
                // and message, and the results already gathered are dropped.
                if (one.ResultCode != 200)
                    return new ResultData<ClusterPointUserList> { ResultCode = one.ResultCode, ResultMessage = one.ResultMessage };
                string err;
                result.DataList.Add(new ClusterPointUserList
                {
                    UserID = user,
                    UserName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 名称 from FLOW_USERS where 用户ID = @id", out err, DbParam.New("id", user))),
                    ClusterPoints = one.DataList
                });
            }
            result.Success();
            return result;
        }

        /// <summary>
        /// A greedy scan in time order. From point i, j advances while each later point lies within
        /// ClusterRadius of point i, the anchor, not of the previous point. If at least two points
        /// qualify and they span ClusterMinutes or more, they form one stay and the scan jumps past
        /// them; otherwise it moves on by one point.
        /// </summary>
        static List<ClusterPoint> StayPoints(List<TracePoint> points)
        {
            List<ClusterPoint> stays = new List<ClusterPoint>();
            int i = 0;
            while (i < points.Count)
            {
                int j = i + 1;
                while (j < points.Count && Distance(points[i], points[j]) <= ClusterRadius)
                    j++;
                // The span is measured from the anchor to the last qualifying point; when j is i+1
                // it is 0.
                double minutes = (points[j - 1].ReportDateTime - points[i].ReportDateTime).TotalMinutes;
                // Example: (0,0) at 0 min, (10,0) at 3, (20,0) at 6 and (100,0) at 7. From the
                // first point, j stops at (100,0); the three points span 6 minutes, which is at
                // least 5, so they make one stay, and the scan resumes at (100,0).
                if (j - i > 1 && minutes >= ClusterMinutes)
                {
                    List<TracePoint> group = points.GetRange(i, j - i);
                    ClusterPoint c = new ClusterPoint();
                    // Center is the middle of the bounding box and Centroid is the mean. Radius is
                    // the farthest point's distance from the centroid, rounded to 2 places. In the
                    // example both are (10,0) and Radius is 10.
                    c.CenterX = (group.Min(p => p.X) + group.Max(p => p.X)) / 2;
                    c.CenterY = (group.Min(p => p.Y) + group.Max(p => p.Y)) / 2;
                    c.CentroidX = group.Average(p => p.X);
                    c.CentroidY = group.Average(p => p.Y);
                    c.Radius = Math.Round(group.Max(p => Math.Sqrt((p.X - c.CentroidX) * (p.X - c.CentroidX) + (p.Y - c.CentroidY) * (p.Y - c.CentroidY))), 2);
                    c.Count = group.Count;
                    c.StartTime = group[0].ReportTime;
                    c.EndTime = group[group.Count - 1].ReportTime;
                    // Duration is the anchor-to-last span, rounded to one decimal place.
                    c.Duration = Math.Round(minutes, 1);
                    stays.Add(c);
                    i = j;
                }
                else
                {
                    i++;
                }
            }
            return stays;
        }
        #endregion
    }
}
