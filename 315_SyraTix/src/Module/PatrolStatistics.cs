/*
 * Accumulates per-user, per-day patrol statistics in the PATROLSTATISTICS table from successive
 * position reports. Instance checks once, according to the DataServerType app setting, whether
 * that table exists, and Report does nothing while it does not. Each Report call makes sure a row
 * exists for the user and date. It then compares the new time and point with the previous ones
 * stored in that row, adding online time and distance, plus working totals when both instants fall
 * in a WORKTIMESET window. TimeSpanTick and DistanceSpan filter out implausible increments; the
 * polygon helpers test a point against configured patrol areas.
 */
using System;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
using System.Data;
using SyraTix.Code.Entity;

namespace SyraTix.Module
{
    public class PatrolStatistics
    {
        /// <summary>
        /// isExist caches the table check: -1 means unchecked or an unsupported database type, 0
        /// means absent, and a positive value means present.
        /// </summary>
        private static int isExist = -1;
        private static PatrolStatistics instance = null;
        public static PatrolStatistics Instance
        {
            get
            {
                // The table check runs only while the instance is first built, so this instance
                // never sees a table created afterwards.
                if (instance == null)
                {
                    if (isExist == -1)
                    {
                        string DataServerType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
                        if (DataServerType == "SQLSERVER")
                        {
                            // SQL Server is checked through sysobjects and Oracle through
                            // user_tables; any other DataServerType leaves isExist at -1, which
                            // Report treats as absent.
                            isExist = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("select count(*) from sysobjects where name='PATROLSTATISTICS'"));
                        }
                        else if (DataServerType == "ORACLE")
                        {
                            isExist = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("select count(*) from user_tables where table_name='PATROLSTATISTICS'"));
                        }
                        else
                        {
                            isExist = -1;
                        }
                    }
                    instance = new PatrolStatistics();
                }
                return instance;
            }
        }
        /// <summary>
        /// Adds an interval in milliseconds to a stored total given as text. Negative values clamp
        /// to zero, and an unparsable total counts as zero. An empty total returns the interval
        /// alone, even if it exceeds 12 hours. If the sum exceeds 43,200,000 ms, the interval is
        /// dropped: a total of 43,000,000 plus 300,000 returns 43,000,000.
        /// </summary>
        public long TimeSpanTick(string timeTotalSpanStr, long span)
        {
            if (span < 0)
            {
                span = 0;
            }
            if (string.IsNullOrWhiteSpace(timeTotalSpanStr))
            {
                return span;
            }
            long timeSpan = 0;
            long.TryParse(timeTotalSpanStr, out timeSpan);
            if (timeSpan < 0)
            {
                timeSpan = 0;
            }
            long time = timeSpan + span;
            if (time > 12 * 60 * 60 * 1000)
            {//登录账号时, 存在超过12小时上报的Bug
                return timeSpan;
            }
            return time;
        }
        /// <summary>
        /// Adds a distance step to a stored total given as text. A negative step clamps to zero,
        /// and an empty total returns the step with no filtering. A step of 100,000,000 or more
        /// leaves the total unchanged.
        /// </summary>
        public long DistanceSpan(string distanceTotalSpanStr, long span, long timeSpan)
        {

            if (span < 0)
            {
                span = 0;
            }
            if (string.IsNullOrWhiteSpace(distanceTotalSpanStr))
            {
                return span;
            }
            long spanTotal = 0;
            long.TryParse(distanceTotalSpanStr, out spanTotal);
            if (spanTotal < 0)
            {
                spanTotal = 0;
            }
            if (span >= 100000000)
            {
                return spanTotal;
            }
            // Report passes -1 here when there was no usable previous time, so no distance is
            // added for that report.
            if (timeSpan <= 0)
            {
                return spanTotal;
            }
            // A step is dropped only when span*3.6/timeSpan reaches 120 and the step is at most
            // 1000. For example, 900 over 20 gives 162 and is dropped, while 500 over 10,000 gives
            // 0.18 and is added.
            double speed = span * 3.6 / timeSpan;
            if (speed >= 120 && span <= 1000)
            {
                return spanTotal;
            }
            return spanTotal + span;
        }

        /// <summary>
        /// Returns a status string instead of throwing. It gives a notice when the table is
        /// missing, 成功 or 失败 according to the update's row count, or an exception message.
        /// </summary>
        public string Report(int userId, double x, double y, DateTime nowDate)
        {
            string strError = "";
            try
            {
                if (isExist <= 0)
                {
                    return "不存在统计表，不需要统计";
                }
                string nowDateYMD = nowDate.ToString("yyyy-MM-dd");
                int count = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("SELECT COUNT(*) FROM PATROLSTATISTICS WHERE 用户编号=@userId AND 在线日期=@nowDateYMD",
                    ref strError, new DbParam[] { DbParam.New("userId", userId), DbParam.New("nowDateYMD", nowDateYMD) }));
                // A first report of the day creates the row with only the user and the date. Its
                // previous-time and previous-point columns start empty, so that call only records
                // the current values.
                if (count == 0)
                {
                    DatabaseHelper.Instance.ExecuteNonQuery("INSERT INTO PATROLSTATISTICS(用户编号,在线日期) VALUES(@userId, @nowDateYMD)",
                       ref strError, new DbParam[] { DbParam.New("userId", userId), DbParam.New("nowDateYMD", nowDateYMD) });
                }

                string strSql = "UPDATE PATROLSTATISTICS SET";
                DataRow dr = DatabaseHelper.Instance.ExecuteDataTable("SELECT * FROM PATROLSTATISTICS WHERE 用户编号=@userId AND 在线日期=@nowDateYMD",
                        ref strError, new DbParam[] { DbParam.New("userId", userId), DbParam.New("nowDateYMD", nowDateYMD) }).Rows[0];

                long span = -1;
                bool isAdd = false;
                if (!string.IsNullOrEmpty(Convert.ToString(dr["前一时间"])))
                {
                    DateTime preTime = Convert.ToDateTime(dr["前一时间"]);
                    // A previous time not later than the fixed cutoff counts as unset, and span
                    // stays -1.
                    if (preTime > new DateTime(2000, 1, 1))
                    {
                        // span is the gap in milliseconds since the previous report; a nowDate
                        // earlier than the previous time gives a negative span, which TimeSpanTick
                        // clamps to zero.
                        span = (long)((nowDate - preTime).TotalMilliseconds);
                        long timeSpan = TimeSpanTick(DBTool.ToString(dr["在线时长"]), span);
                        strSql += " 在线时长=" + timeSpan + ",";
                        // The interval counts as working time only if both the previous and the
                        // current instant pass isWorkTime. The working total is capped at the new
                        // online total.
                        if (isWorkTime(dr["前一时间"]) && isWorkTime(nowDate))
                        {
                            isAdd = true;
                            long countTime = TimeSpanTick(DBTool.ToString(dr["有效时长"]), span);
                            if (countTime > timeSpan)
                            {
                                countTime = timeSpan;
                            }
                            strSql += " 有效时长=" + countTime + ",";
                        }
                    }
                }

                string preXY = Convert.ToString(dr["前一坐标"]);
                if (!string.IsNullOrWhiteSpace(preXY) && !double.IsNaN(x) && !double.IsNaN(y))
                {
                    string[] preXYs = preXY.Split(',');
                    // The distance is the straight-line gap between the stored "x,y" and the new
                    // point, multiplied by 1000 and rounded; from 0,0 to 3,4 it is 5000.
                    long spanXY = Convert.ToInt64(Math.Sqrt(Math.Pow(x - Convert.ToDouble(preXYs[0]), 2) + Math.Pow(y - Convert.ToDouble(preXYs[1]), 2)) * 1000);
                    long XYSpanTotal = DistanceSpan(DBTool.ToString(dr["在线里程"]), spanXY, span);
                    strSql += " 在线里程=" + XYSpanTotal + ",";
                    // Working distance grows only when this interval counted as working time, and
                    // it is capped at the online distance.
                    if (isAdd)
                    {
                        long countRange = DistanceSpan(DBTool.ToString(dr["有效里程"]), spanXY, span);
                        if (countRange > XYSpanTotal)
                        {
                            countRange = XYSpanTotal;
                        }
                        strSql += " 有效里程=" + countRange + ",";
                    }
                }

                // The previous time and point are always overwritten, so the next report measures
                // from this one; NaN coordinates leave the stored point as it was.
                strSql += " 前一时间='" + nowDate + "'";
                if (!double.IsNaN(x) && !double.IsNaN(y))
                    strSql += ",前一坐标='" + x + "," + y + "'";
                // The update finds the row by user and date text; nowDate is written in its
                // default string format.
                strSql += " WHERE 用户编号=" + userId + " AND 在线日期='" + nowDateYMD + "'";


                int result = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
                return result > 0 ? "成功" : "失败";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Builds a polygon from the user's 原始区域 text, read as "x,y" pairs separated by "|" and
        /// skipping pieces without a comma, then tests the integer point with
        /// IsPolygonContainPoint.
        /// </summary>
        private bool isInRange(int userId, int x, int y)
        {
            string sql = "SELECT 原始区域 FROM 区域巡检 WHERE 巡检员编号=" + userId;
            string xyRange = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            List<Point> rangeList = new List<Point>();
            string[] ranges = xyRange.Split('|');
            foreach (string xy in ranges)
            {
                if (!xy.Contains(","))
                {
                    continue;
                }
                rangeList.Add(new Point(Convert.ToDouble(xy.Split(',')[0]), Convert.ToDouble(xy.Split(',')[1])));
            }
            return IsPolygonContainPoint(new Point(x, y), rangeList);
        }

        /// <summary>
        /// Gathers AREARANGE values for the user's task units that are active at the database's
        /// current time. Each value loses its first 12 characters and is cut at the first "]]]";
        /// "],[" then becomes "|", so pairs split as in isInRange. Returns true if any polygon
        /// contains the point, when no rows match, or on any error. Returns false only when rows
        /// exist and none contains the point.
        /// </summary>
        private bool isInRange_V2(int userId, double x, double y)
        {
            string strQuyerSql = @"select t2.AREARANGE 
                from PATROL_PLANTBL t1 
                left join PATROL_PLANAREA t2 on t1.AREAID = t2.ID
                ,PATROL_PLANFLOW t3,PATROL_TASKUNIT t4 
                where t1.ID = t3.PLAN_ID and t3.ID = t4.PLANFLOWID  and t4.TASKSTART <= "+DatabaseHelper.Instance.Oper.GetDbSystemDate()+" and t4.TASKEND > "+DatabaseHelper.Instance.Oper.GetDbSystemDate()+" and t4.USERID = " + userId;
            try {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strQuyerSql);
                if (dt != null && dt.Rows.Count > 0) {
                    
                         for (int j = 0; j < dt.Rows.Count;j++ )
                         {
                             List<Point> rangeList = new List<Point>();
                             string rangeStr = dt.Rows[j][0].ToString();
                             if (String.IsNullOrEmpty(rangeStr))
                             {
                                 continue;
                             }
                             rangeStr = rangeStr.Substring(12);
                             rangeStr = rangeStr.Substring(0, rangeStr.IndexOf("]]]"));
                             rangeStr = rangeStr.Replace("],[", "|");
                             string[] ranges = rangeStr.Split('|');
                             foreach (string xy in ranges)
                             {
                                 if (!xy.Contains(","))
                                 {
                                     continue;
                                 }
                                 rangeList.Add(new Point(Convert.ToDouble(xy.Split(',')[0]), Convert.ToDouble(xy.Split(',')[1])));
                             }
                             if (IsPolygonContainPoint(new Point(x, y), rangeList))
                             {
                                 return true;
                             }
                         }
                         return false;
                }
            }
            catch
            {
                return true;
            }
            return true;
        }
        /// <summary>
        /// Ray casting: counts polygon edges crossed by a horizontal ray running right from the
        /// point, and an odd count means inside. Horizontal edges are skipped, and each edge
        /// includes its lower end but not its upper, so a vertex on the ray counts once. For the
        /// square (0,0),(2,0),(2,2),(0,2) and the point (1,1), only the right edge crosses, at x=2
        /// &gt; 1, so the result is true. An empty list gives false.
        /// </summary>
        public bool IsPolygonContainPoint(Point point, List<Point> polygon)
        {
            int nCross = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                Point p1 = polygon[i];
                Point p2 = polygon[(i + 1) % polygon.Count];

                if (p1.Y == p2.Y)
                {
                    continue;
                }
                if (point.Y < Math.Min(p1.Y, p2.Y))
                {
                    continue;
                }
                if (point.Y >= Math.Max(p1.Y, p2.Y))
                {
                    continue;
                }

                double x = (point.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;
                if (x > point.X)
                {
                    nCross++;
                }
            }
            return (nCross % 2 == 1);
        }
        /// <summary>
        /// Asks whether the given instant, inserted as quoted text, lies between TIMESTART and
        /// TIMEEND of any WORKTIMESET row, with both bounds set on the database's current date. The
        /// SQL Server query is the default. Oracle gets its own query that appends :00 and :59
        /// seconds to the bounds. Other database types, and any error, return false.
        /// </summary>
        private bool isWorkTime(object datetime)
        {
            try {
                string strSql = "SELECT COUNT(*) FROM WORKTIMESET WHERE '" + datetime + "' BETWEEN CAST(CONVERT(VARCHAR(11),GETDATE())+' '+TIMESTART AS DATETIME) AND CAST(CONVERT(VARCHAR(11),GETDATE())+' '+TIMEEND AS DATETIME)";
               
                string DataServerType = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
                if (DataServerType == "SQLSERVER")
                {
                    
                }
                else if (DataServerType == "ORACLE")
                {
                    strSql = "SELECT COUNT(*) FROM WORKTIMESET WHERE '" + datetime + "'  BETWEEN to_date(to_char(sysdate,'yyyy-mm-dd')||' '||TIMESTART||':00','yyyy-mm-dd hh24:mi:ss')  AND to_date(to_char(sysdate,'yyyy-mm-dd')||' '||TIMEEND||':59','yyyy-mm-dd hh24:mi:ss')";
                }
                else
                {
                    return false;
                }
                return Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql)) > 0;
            }
            catch {
                return false;
            }
        }
    }
}
