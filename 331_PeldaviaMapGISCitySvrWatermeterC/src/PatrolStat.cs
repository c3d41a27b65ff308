/*
 * Computes per-inspector patrol statistics for a time window by building Oracle SQL text and
 * running it through DBOper.GetQueryResult. The constructors fix the window as strings and Userid
 * selects the inspector. Each statistic property queries again on every read, so nothing is
 * cached. SqlText escapes the window strings and UserIdSql reduces the id to digits before either
 * is concatenated into SQL.
 */
using System;
using System.Linq;
using System.Data;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    public class PatrolStat
    {
        /// <summary>
        /// 巡检员编码
        /// </summary>
        private string userid = "";
        public string Userid
        {
            get { return userid; }
            set { userid = value; }
        }

        /// <summary>
        /// 统计起始时间
        /// </summary>
        private string startTime = "";

        /// <summary>
        /// 统计结束时间
        /// </summary>
        private string endTime = "";

        /// <summary>
        /// Both times go to to_date with the mask yyyy-mm-dd hh24:mi:ss, so they must match that
        /// layout.
        /// </summary>
        public PatrolStat(string startTime, string endTime)
        {
            this.startTime = startTime;
            this.endTime = endTime;
        }

        public PatrolStat(string userid, string startTime, string endTime)
            : this(startTime, endTime) {
            this.userid=userid;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal, e.g. O'Neil
            // becomes O''Neil. Null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 巡检员编码（仅允许数字）
        /// </summary>
        private string UserIdSql
        {
            get
            {
                long id;
                // An id that long.TryParse rejects, such as \"abc\" or empty, becomes the literal
                // NULL. PATROLERID = NULL matches no rows in SQL, so each statistic falls back to
                // its empty-result value.
                return long.TryParse(userid, out id) ? id.ToString() : "NULL";
            }
        }

        /// <summary>
        /// 巡检轨迹统计
        /// </summary>
        public string TraceDistance
        {
            get
            {
                DataSet ds = DBOper.GetQueryResult("SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = " + UserIdSql + " AND PATROLTIME BETWEEN to_date('" + SqlText(startTime) + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + SqlText(endTime) + "','yyyy-mm-dd hh24:mi:ss')");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    double tracedistance = 0;
                    foreach (DataRow item in ds.Tables[0].Rows)
                    {
                        string tracestr = (item["TRACESTR"] is System.DBNull ? "" : item["TRACESTR"].ToString()) as string;
                        if (!string.IsNullOrEmpty(tracestr))
                        {
                            string[] itemArr = tracestr.Split('|');
                            // Pairs item i with i+1 only while i+1 < Length-1, so the last '|'
                            // item is never used. With a trailing '|', as in \"a|b|c|\" (Length
                            // 4), a-b and b-c are summed, while \"a|b|c\" sums only a-b.
                            for (int i = 0; i < itemArr.Length - 1; i++)
                            {
                                if (i + 1 < itemArr.Length - 1)
                                {
                                    // Each point item is comma-separated, with X at index 1 and Y
                                    // at index 2.
                                    Point point1 = new Point(Convert.ToDouble(itemArr[i].Split(',')[1]), Convert.ToDouble(itemArr[i].Split(',')[2]));
                                    Point point2 = new Point(Convert.ToDouble(itemArr[i + 1].Split(',')[1]), Convert.ToDouble(itemArr[i + 1].Split(',')[2]));
                                    tracedistance += Point.GetDistance(point1, point2);
                                }
                            }
                        }
                        else
                        {
                            tracedistance += 0;
                        }
                    }
                    // The sum of segment distances, each already rounded to 0.1 by
                    // Point.GetDistance. A null DataSet or no rows yields \"0\".
                    return tracedistance.ToString();
                }
                else
                {
                    return "0";
                }

            }
        }
      
        /// <summary>
        /// 巡检上报事件
        /// </summary>
        public string ErrDetail
        {
            get
            {
                DataSet ds = DBOper.GetQueryResult("SELECT COUNT(PATROLERRID) AS 数量 ,B.CHECKERR_DETAIL AS 类型 FROM PATROLERROR A JOIN ERRORTYPE B ON A.PATROLERRTYPEID = B.CHECKERR_TYPEID WHERE PATROLERID = " + UserIdSql + " AND ERRTIMESTART BETWEEN to_date('" + SqlText(startTime) + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + SqlText(endTime) + "','yyyy-mm-dd hh24:mi:ss') GROUP BY CHECKERR_DETAIL ");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    string statisticStr = string.Empty;
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // Column 1 is the error type and column 0 its count, giving one
                        // \"type:count次\" line per group. Trim removes the space and newline after
                        // the last entry.
                        statisticStr += ds.Tables[0].Rows[i][1].ToString() + ":" + ds.Tables[0].Rows[i][0].ToString() + "次 \n";
                    }
                    return statisticStr.Trim();
                }
                else
                {
                    return "0";
                }
            }
        }

        public string WaterMeterStatisticStr
        {
            get {
                string finishedStr = "";
                string allExecuteStr = "";
                // Counts this inspector's plans with a feedback time inside the window. The next
                // query counts all of the inspector's plans regardless of time.
                DataSet dsfinished = DBOper.GetQueryResult("select count(ID) as 反馈数 from 抄表计划 where 反馈时间 BETWEEN to_date('" + SqlText(startTime) + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + SqlText(endTime) + "','yyyy-mm-dd hh24:mi:ss') AND 巡检员编号=" + UserIdSql);
                DataSet dsallExecute = DBOper.GetQueryResult("select count(ID) as 反馈数 from 抄表计划 where  巡检员编号=" + UserIdSql);
                if (dsfinished != null && dsfinished.Tables.Count > 0 && dsfinished.Tables[0] != null && dsfinished.Tables[0].Rows.Count > 0)
                {
                    finishedStr = dsfinished.Tables[0].Rows[0][0].ToString();
                }
                if (dsallExecute != null && dsallExecute.Tables.Count > 0 && dsallExecute.Tables[0] != null && dsallExecute.Tables[0].Rows.Count > 0)
                {
                    allExecuteStr = dsallExecute.Tables[0].Rows[0][0].ToString();
                }
                // Yields finished/total, e.g. \"3/10\". A side whose query returns null or no rows
                // is left empty, as in \"/10\".
                return finishedStr + "/" + allExecuteStr;
            }
        }
    }

    public class Point
    {
        public Point()
        {
            this.X = 0;
            this.Y = 0;
        }

        public Point(double X, double Y)
        {
            this.X = X;
            this.Y = Y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public static double GetDistance(Point point1, Point point2)
        {
            // Euclidean distance rounded to one decimal, e.g. (0,0) to (3,4) gives 5 and (0,0) to
            // (1,1) gives 1.4.
            return Math.Round(Math.Sqrt(Math.Pow(point2.X - point1.X, 2) + Math.Pow(point2.Y - point1.Y, 2)), 1);
        }
    }
}
