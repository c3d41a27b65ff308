/*
 * Adds each position report to per-user, per-day totals of online time and distance in the
 * PATROLSTATISTICS table, and logs operations to PATROLMANLOG. The Instance property checks once
 * whether the statistics table exists, by the DataServerType setting, and Report does nothing
 * without it. Report makes sure the day's row exists, reads the stored previous time and
 * coordinate, and builds a single UPDATE. That UPDATE adds the elapsed time and distance, adds
 * "effective" totals when isWorkTime accepts both ends of the interval, and stores the new time
 * and coordinate for the next call. Area checks parse stored polygon text and test the point with
 * a ray-casting routine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using MelveTec.Utility;
using DatabaseDAL;

using Point = SyraTix.Code.Entity.Point;
namespace Plug.Mobile
{
    /// <summary>
    /// 统计类，用于统计巡检人员在线时长、里程等
    /// </summary>
    class PatrolStatistics
    {
        /// <summary>
        /// -1 means the check has not run or the server type is unknown; otherwise it holds the
        /// matching table count, so any value above 0 means the table exists.
        /// </summary>
        private static int isExist = -1;
        private static PatrolStatistics instance = null;
        public static PatrolStatistics Instance
        {
            get
            {
                // The table check runs only while no instance exists, so an unknown server type
                // leaves isExist at -1 for the rest of the process.
                if (instance == null)
                {
                    if (isExist == -1)
                    {
                        string DATAType = ConfigurationManager.AppSettings["DataServerType"];
                        if (DATAType == "SQLSERVER") //SQLSERVER
                        {
                            // SQL Server looks in sysobjects, while Oracle looks in USER_TABLES,
                            // which lists only the current schema's tables under their upper-case
                            // names.
                            isExist = Convert.ToInt32(DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar("select count(*) from sysobjects where name='PATROLSTATISTICS'"));
                        }
                        else if (DATAType == "ORACLE") //ORACLE
                        {
                            isExist = Convert.ToInt32(DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT COUNT(*) FROM USER_TABLES WHERE TABLE_NAME='PATROLSTATISTICS'"));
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
        /// 上报位置，更新在线时长与里程统计
        /// </summary>
        /// <param name="userId"></param>
        public string Report(int userId,double x,double y,DateTime nowDate)
        {
            try
            {
                //不存在时不统计
                if (isExist <= 0)
                {
                    return "不存在统计表，不需要统计";
                }

                //年月2010-08-10
                string sDate = DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(Convert.ToDateTime(nowDate.ToString("yyyy-MM-dd")));
                //如果不存在则插入
                if (Convert.ToInt32(DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT COUNT(*) FROM PATROLSTATISTICS WHERE 用户编号=" + userId + " AND 在线日期=" + sDate)) == 0)
                {
                    DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("INSERT INTO PATROLSTATISTICS(用户编号,在线日期) VALUES(" + userId + "," + sDate + ")");
                }


                //更新计数
                string strUpdate = "UPDATE PATROLSTATISTICS SET";

                System.Data.DataRow dr = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable("SELECT * FROM PATROLSTATISTICS WHERE 用户编号=" + userId + " AND 在线日期=" + sDate).Rows[0];

                //判断时间
                int IntervalTimeMs = -1;
                bool isEffective = false;
                // Previous times on or before 2000-01-01 count as unset.
                if (!string.IsNullOrEmpty(Convert.ToString(dr["前一时间"])))
                {
                    DateTime FIRSTTIME = Convert.ToDateTime(dr["前一时间"]);
                    if (FIRSTTIME > new DateTime(2000, 1, 1))
                    {
                        IntervalTimeMs = (int)(nowDate - FIRSTTIME).TotalMilliseconds;
                        // A report older than the stored time is clamped to 0, which skips both
                        // the time and the distance increments.
                        if (IntervalTimeMs < 0)
                        {
                            IntervalTimeMs = 0;
                        }
                        // Every increment ends with a comma because the 前一时间 assignment is always
                        // appended last, so the SET list stays valid however many parts are added.
                        if (IntervalTimeMs > 0)
                        {
                            //在线时长
                            strUpdate += " 在线时长=在线时长+" + IntervalTimeMs + ",";

                            //有效时长
                            if (isWorkTime(Convert.ToDateTime(dr["前一时间"])) && isWorkTime(nowDate))
                            {
                                isEffective = true;
                                strUpdate += " 有效时长=有效时长+" + IntervalTimeMs + ",";
                            }
                        }
                    }
                }
                #region 判断坐标
                string beforePoint = Convert.ToString(dr["前一坐标"]);//数据库里保存的前一坐标
                if (!string.IsNullOrWhiteSpace(beforePoint) && !double.IsNaN(x) && !double.IsNaN(y))
                {
                    // The previous coordinate is stored as "x,y" by the assignment further down.
                    string[] strPoints = beforePoint.Split(',');
                    // This takes the straight-line distance, multiplies it by 1000 and rounds it
                    // to an int. For example, deltas of 0.003 and 0.004 give 0.005 × 1000 = 5.
                    int IntervalPath = Convert.ToInt32(Math.Sqrt(Math.Pow(x - Convert.ToDouble(strPoints[0]), 2) + Math.Pow(y - Convert.ToDouble(strPoints[1]), 2)) * 1000);
                    // A positive interval is required, which also keeps the speed division below
                    // away from zero.
                    if (IntervalTimeMs > 0 && IntervalPath > 0)
                    {
                        //每小时千米数=（里程[米]/1000）/(时长[毫秒]/1000/3600)=（里程/时长）*3.6[米/毫秒]
                        double v = IntervalPath * 3.6 / IntervalTimeMs;
                        //间隔时长不小于1000毫秒时，速度须小于120公里/小时
                        if (((IntervalTimeMs < 1000) || (v < 120)) && IntervalPath < 100000000)
                        {
                            //符合正常判断标准，则更新在线里程
                            //在线里程
                            strUpdate += " 在线里程=在线里程+" + IntervalPath + ",";
                            //有效里程
                            if (isEffective)
                            {
                                strUpdate += " 有效里程=有效里程+" + IntervalPath + ",";
                            }
                        }
                    }
                }

                #endregion 



                //更新前一时间，前一坐标
                strUpdate += " 前一时间='" + nowDate + "'";
                // The previous time is always rewritten, but the coordinate only when both values
                // are numbers. A NaN report therefore keeps the last real position for the next
                // distance.
                if (!double.IsNaN(x) && !double.IsNaN(y))
                {
                    strUpdate += ",前一坐标='" + x + "," + y + "'";
                }
                strUpdate += " WHERE 用户编号=" + userId + " AND 在线日期=" + sDate;

                // The result is "成功" when at least one row changed and "失败" otherwise. Exceptions
                // come back as their message text instead of being thrown.
                return (DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strUpdate) > 0 ? "成功" : "失败");

            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 记录登入,登出
        /// </summary>
        public void RecordPatrolManLog(int userId, string oper)
        {
            // The time comes from the database's own current-date expression. A null operation
            // becomes empty text, and single quotes are doubled for the SQL literal.
            string StrSql = "INSERT INTO PATROLMANLOG(用户编号,操作时间,操作类型) VALUES(" + userId + "," + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'" + (oper ?? string.Empty).Replace("'", "''") + "')";
            DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(StrSql);
        }
        /// <summary>
        /// 判断某个巡查人员是在区域巡查任务的范围内
        /// </summary>
        /// <param name="userId">人员编号</param>
        /// <param name="x">x点</param>
        /// <param name="y">y点</param>
        /// <returns>True-范围内，false=范围外</returns>
        private bool isInRange(int userId, int x, int y)
        {
            // The stored area is split on '|' into "x,y" pieces, and pieces without a comma are
            // dropped. No row or a null value yields an empty list, so the point counts as
            // outside.
            string strRange = Convert.ToString(DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT 原始区域 FROM 区域巡检 WHERE 巡检员编号=" + userId));
            List<Point> plist = new List<Point>();
            string[] rangepoints = strRange.Split('|');
            foreach (string rangepoint in rangepoints)
            {
                if (rangepoint.Contains(","))
                {
                    plist.Add(new Point(Convert.ToDouble(rangepoint.Split(',')[0]), Convert.ToDouble(rangepoint.Split(',')[1])));
                }
            }
            
            return IsPolygonContainPoint(new Point(x, y), plist);
        }

        private bool isInRange_V2(int userId, double x, double y)
        {
            // This finds the area ranges of the user's task units that are active at the database
            // server's current time.
            string strSql = @"select t2.AREARANGE 
                from PATROL_PLANTBL t1 
                left join PATROL_PLANAREA t2 on t1.AREAID = t2.ID
                ,PATROL_PLANFLOW t3,PATROL_TASKUNIT t4 
                where t1.ID = t3.PLAN_ID and t3.ID = t4.PLANFLOWID " +
                " and t4.TASKSTART <= " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() +
                " and t4.TASKEND > " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() +
                " and t4.USERID = " + userId;
            try
            {
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The list is created once, so each row's points are appended to those of
                    // earlier rows before the test.
                    List<Point> plist = new List<Point>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        
                        // The code drops the first 12 characters, keeps the text up to the first
                        // "]]]" and turns each "],[" into '|', so every piece becomes "x,y". Text
                        // without "]]]" makes Substring throw.
                        string str = dt.Rows[i][0].ToString();
                        if (!string.IsNullOrEmpty(str))
                        {
                            str = str.Substring(12);
                            str = str.Substring(0, str.IndexOf("]]]"));
                            str = str.Replace("],[", "|");
                            string[] rangepoints = str.Split('|');
                            foreach (string rangepoint in rangepoints)
                            {
                                if (rangepoint.Contains(","))
                                {
                                    plist.Add(new Point(Convert.ToDouble(rangepoint.Split(',')[0]), Convert.ToDouble(rangepoint.Split(',')[1])));
                                }
                            }
                            if (IsPolygonContainPoint(new Point(x, y), plist))
                            {
                                return true;
                            }
                        }
                        
                    }
                }
                else
                {
                    // No active task, no match and any exception all return true, so this method
                    // never answers false.
                    return true;
                }

                return true;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// 判断点是否在面内
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="polygon">多边形</param>
        /// <returns>True=点在面内</returns>
        public Boolean IsPolygonContainPoint(Point point, List<Point> polygon)
        {
            // The routine casts a horizontal ray to the right of the point and counts the edges it
            // crosses. An empty polygon gives 0 crossings and so false.
            int nCross = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                Point begin = polygon[i];
                // The modulo wraps the last vertex back to the first, which closes the ring.
                Point end = polygon[(i + 1) % polygon.Count];
                // 求解 y=p.y 与 p1p2 的交点
                if (begin.Y == end.Y)
                    continue;
                // Horizontal edges are skipped, and each edge covers a half-open Y range, so a
                // vertex shared by two edges is counted once. For the square
                // (0,0),(2,0),(2,2),(0,2) and the point (1,1), only the edge at x=2 lies to the
                // right, giving 1 crossing and so "inside".
                if (point.Y < Math.Min(begin.Y, end.Y))
                    continue;
                if (point.Y >= Math.Max(begin.Y, end.Y))
                    continue;

                // 求交点的 X 坐标
                double x = (point.Y - begin.Y) * (end.X - begin.X) / (end.Y - begin.Y) + begin.X;
                // 只统计单边交点
                if (x > point.X)
                    nCross++;
            }
            // An odd number of crossings means inside.
            return (nCross % 2 == 1);
        }


        /// <summary>
        /// 是否为工作时间
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        private bool isWorkTime(DateTime datetime)
        {
            try
            {
                // The SQL Server form puts the server's current date in front of TIMESTART and
                // TIMEEND. The window therefore lies on today's date, not on the date of the value
                // being tested, and a match on any row counts.
                string sql = "SELECT COUNT(*) FROM WORKTIMESET WHERE '" + datetime + "' BETWEEN CAST(CONVERT(VARCHAR(11),GETDATE())+TIMESTART AS DATETIME) AND CAST(CONVERT(VARCHAR(11),GETDATE())+TIMEEND AS DATETIME)";

                string DATAType = ConfigurationManager.AppSettings["DataServerType"];
                if (DATAType == "SQLSERVER") //SQLSERVER
                {
                }
                else if (DATAType == "ORACLE") //ORACLE
                {
                    // Oracle adds ':00' to the start and ':59' to the end, so the whole end minute
                    // is included. TIMESTART and TIMEEND are read with the 'hh24:mi' format.
                    sql = "SELECT COUNT(*) FROM WORKTIMESET WHERE " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(datetime) + " BETWEEN to_date(to_char(sysdate,'yyyy-mm-dd')||' '||TIMESTART||':00','yyyy-mm-dd hh24:mi:ss')  AND to_date(to_char(sysdate,'yyyy-mm-dd')||' '||TIMEEND||':59','yyyy-mm-dd hh24:mi:ss')";
                }
                else
                {
                    // For other server types and on any error, the result is false, so no
                    // effective time or mileage is added.
                    return false;
                }

                return Convert.ToInt32(DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql)) > 0;
            }
            catch
            {
                return false;
            }
        }



    }
}
