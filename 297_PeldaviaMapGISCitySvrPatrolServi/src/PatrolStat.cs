/*
 * Computes statistics for one patroller over a time window, reading SQL Server tables through
 * SqlHelper: distance travelled, error counts by type, events reported, arrival records and
 * minutes worked. The constructors store the patroller id and the start and end time strings.
 * Queries that filter by patroller bind these values through CreateParameters. Each property
 * getter runs its queries again on every read, and nothing is cached between reads. Plan tables
 * are discovered at run time by joining the system object list with PTMTTBL, and each table name
 * found is spliced into the follow-up queries.
 */
using System;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
using System.Data.SqlClient;
using System.Data;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;
using System.Data.OleDb;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    /// <summary>
    /// 巡检员统计
    /// </summary>
    public class PatrolStat
    {
        /// <summary>
        /// 巡检员ID
        /// </summary>
        public string Userid
        {
            get { return userid; }
            set { userid = value; }
        }
        /// <summary>
        ///  巡检员ID
        /// </summary>
        private string userid = "";
        /// <summary>
        ///  开始时间
        /// </summary>
        private string startTime = "";
        /// <summary>
        ///  结束时间
        /// </summary>
        private string endTime = "";
        /// <summary>
        /// 巡检员统计
        /// </summary>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        public PatrolStat(string startTime, string endTime)
        {
            // Both times are kept as raw strings; SQL Server converts them when comparing with
            // BETWEEN, and GetPatrolMenWorkTime parses them with DateTime.Parse.
            this.startTime = startTime;
            this.endTime = endTime;
        }
        /// <summary>
        /// 巡检员统计
        /// </summary>
        /// <param name="userid">ID</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        public PatrolStat(string userid,string startTime, string endTime)
            : this(startTime, endTime)
        {
            // The chained constructor has already stored the times; with the two-argument
            // constructor userid stays "" unless the Userid property is set before a getter runs.
            this.userid = userid;
        }
        /// <summary>
        /// 查询参数：巡检员ID、起始时间、结束时间
        /// </summary>
        private SqlParameter[] CreateParameters()
        {
            // A new array is built for every query, because a SqlParameter object can belong to
            // only one command's parameter collection at a time. A null field is sent as DBNull,
            // while the default "" is sent as an empty string and matches only empty ids.
            return new SqlParameter[]
            {
                new SqlParameter("@userid", (object)userid ?? DBNull.Value),
                new SqlParameter("@startTime", (object)startTime ?? DBNull.Value),
                new SqlParameter("@endTime", (object)endTime ?? DBNull.Value)
            };
        }
        /// <summary>
        /// 巡检距离
        /// </summary>
        public string TraceDistance
        {
            get
            {
                // Each matching PATROLHISTORY row holds a trace string: points separated by '|',
                // each point a comma list whose fields 1 and 2 are its coordinates.
                DataSet dsTime = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                    "SELECT TRACESTR FROM PATROLHISTORY WHERE PATROLERID = @userid"
                    + " AND PATROLTIME BETWEEN @startTime AND @endTime;", CreateParameters());
                // With no query result or no rows, the getter returns "0" rather than "0.0" or an
                // empty string.
                if (dsTime != null && dsTime.Tables.Count > 0 && dsTime.Tables[0] != null && dsTime.Tables[0].Rows.Count > 0)
                {
                    double distance = 0.0;
                    foreach (DataRow row in dsTime.Tables[0].Rows)
                    {
                        // A DBNull trace becomes "" and adds nothing to the total.
                        string traceStr = row["TRACESTR"] is DBNull ? "" : row["TRACESTR"].ToString();
                        if (!string.IsNullOrEmpty(traceStr))
                        {
                            string[] strList = traceStr.Split('|');
                            // Together with the break below, a pair (i, i+1) is summed only while
                            // i+1 is less than Length-1, so the last split element is never used
                            // as a point. For "a|b|c|" the split gives four elements, and the
                            // segments a-b and b-c are summed while the trailing empty element is
                            // skipped.
                            for (int i = 0; i < strList.Length - 1; i++)
                            {
                                if (i + 1 >= strList.Length - 1)
                                {
                                    break;
                                }
                                Model.Point fPoint = new Model.Point(Convert.ToDouble(strList[i].Split(',')[1])
                                  , Convert.ToDouble(strList[i].Split(',')[2]));
                                Model.Point nPoint = new Model.Point(Convert.ToDouble(strList[i + 1].Split(',')[1])
                                    , Convert.ToDouble(strList[i + 1].Split(',')[2]));
                                // Distances from every row are added into one running total, so
                                // the result covers all traces in the window.
                                distance += Model.Point.GetDistance(fPoint, nPoint);
                            }
                        }//if (!string.IsNullOrEmpty(traceStr))
                        else
                        {
                            distance += 0.0;
                        }
                    }// foreach

                    // The double is formatted with the default ToString, so its decimal separator
                    // follows the current culture.
                    return distance.ToString();
                }
                else
                {
                    return "0";
                }
            }
        }
        /// <summary>
        /// 巡检员缺勤明细
        /// </summary>
        public string ErrDetail
        {
            get
            {
                DataSet dsErr;
                //取得该时间段当前巡检员巡检错误的记录数(错误类型，错误时间，错误说明)
                dsErr = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                                        "SELECT COUNT(PATROLERRID) AS 数量 ,B.CHECKERR_DETAIL AS 类型 FROM PATROLERROR A"
                                        + " JOIN ERRORTYPE B ON A.PATROLERRTYPEID = B.CHECKERR_TYPEID"
                                        + " WHERE PATROLERID = @userid"
                                        + " AND ERRTIMESTART BETWEEN @startTime AND @endTime "
                                        + " GROUP BY CHECKERR_DETAIL ", CreateParameters());
                if (dsErr != null && dsErr.Tables.Count > 0 && dsErr.Tables[0] != null && dsErr.Tables[0].Rows.Count > 0)
                {
                    string errDetail = string.Empty;
                    for (int i = 0; i < dsErr.Tables[0].Rows.Count; i++)
                    {
                        // A row with count 3 and type X adds "X:3次 \n", so each error type ends up
                        // on its own line.
                        errDetail = errDetail + dsErr.Tables[0].Rows[i][1].ToString() + ":" + dsErr.Tables[0].Rows[i][0].ToString() + "次 \n";
                    }
                    // Trim removes the space and newline left after the final entry.
                    return errDetail.Trim();
                }
                else
                {
                    // "0" here means no error rows were found in the window.
                    return "0";
                }
            }
        }
        /// <summary>
        /// 巡检员上报事件情况
        /// </summary>
        public string ReportEvent
        {
            get
            {
                DataSet dsEvent = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                     "SELECT COUNT(EVENT_ID) FROM EVENTINFO WHERE CHECKER_ID = @userid"
                     + " AND HAPPENTIME BETWEEN @startTime AND @endTime;", CreateParameters());
                // COUNT always yields exactly one row, so the first cell is read directly without
                // row checks; the result is the count as text.
                return dsEvent.Tables[0].Rows[0][0].ToString();
            }
        }
        /// <summary>
        /// 各巡检线路到位和未到位统计
        /// </summary>
        public DataTable EquipmentPatrolRecordStat
        {
            get
            {
                // Selects the user tables named in PTMTTBL as plan tables whose 有无子类 is 0 and
                // whose 区域类型 is '点范围'. This query takes no parameters.
                DataSet dsPlanName = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                    "SELECT A.NAME FROM DBO.SYSOBJECTS A JOIN PTMTTBL B ON A.NAME=B.计划表名 WHERE OBJECTPROPERTY(A.ID, N'ISUSERTABLE') = 1 AND B.有无子类=0 AND B.区域类型='点范围'",null);

                // The result table has one column and gains one row per matching record, pooled
                // across all point-range plan tables, so it does not show which table a row came
                // from.
                DataTable dt = new DataTable();
                dt.Columns.Add("是否已到位");
                if (dsPlanName != null && dsPlanName.Tables[0] != null && dsPlanName.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dsPlanName.Tables[0].Rows)
                    {
                        // The table name comes from the previous query and is concatenated into
                        // the FROM clause. Only the patroller and the time window are bound as
                        // parameters.
                        DataSet dsRecord = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                            "SELECT 是否已到位 FROM " + row["NAME"].ToString() + " WHERE 巡检员编号=@userid"
                            + " AND (到位时间 BETWEEN @startTime AND @endTime)", CreateParameters());
                        if (dsRecord != null && dsRecord.Tables[0] != null)
                        {
                            foreach (DataRow record in dsRecord.Tables[0].Rows)
                            {
                                DataRow newRow = dt.NewRow();
                                // The stored value is copied as is, so a DBNull in the source
                                // stays DBNull in the result.
                                newRow["是否已到位"] = record["是否已到位"];
                                dt.Rows.Add(newRow);
                            }                            
                        }
                    }
                }
                return dt;
            }
        }
        /// <summary>
        /// 常规线的一般点巡视情况
        /// </summary>
        public DataTable NormalPointStat
        {
            get
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("到位数");
                dt.Columns.Add("总到位点数");
                dt.Columns.Add("路径数");

                // Same plan table lookup as EquipmentPatrolRecordStat, but for '线范围' plans, so
                // each row returned names a line-range plan table.
                DataSet dsPlanName = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                    "SELECT A.NAME FROM DBO.SYSOBJECTS A JOIN PTMTTBL B ON A.NAME=B.计划表名 WHERE OBJECTPROPERTY(A.ID, N'ISUSERTABLE') = 1 AND B.有无子类=0 AND B.区域类型='线范围'", null);

                if (dsPlanName != null && dsPlanName.Tables[0] != null && dsPlanName.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dsPlanName.Tables[0].Rows)
                    {
                        // The time filter sits in the JOIN condition, so only LINEPOINTS rows
                        // whose 到位时间 lies in the window are counted for the patroller's routine
                        // plans (是否常规=1).
                        DataSet dsArrived = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                                "SELECT  COUNT(B.ID) AS 到位数 FROM " + row["NAME"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID AND B.到位时间 BETWEEN "
                                + "@startTime AND @endTime AND A.巡检员编号=@userid AND A.是否常规=1"
                                , CreateParameters());
                        // Counts all line points of the patroller's routine plans, with no time
                        // filter, so it gives the total against which 到位数 is measured.
                        DataSet dsArrivedAll = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                               "SELECT COUNT(B.ID) AS 总到位点数 FROM " + row["NAME"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID WHERE "
                               + " A.巡检员编号=@userid AND A.是否常规=1"
                                , CreateParameters());
                        // Counts distinct plan rows that have at least one line point. For
                        // example, two routine plans with 5 points each, 3 of them reached in the
                        // window, give 3, 10 and 2.
                        DataSet dsLine =  SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                               "SELECT COUNT(DISTINCT(A.ID)) AS 路径数 FROM " + row["NAME"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID WHERE "
                               + " A.巡检员编号=@userid AND A.是否常规=1"
                                , CreateParameters());

                        // One row is added per plan table even when all three counts are zero, so
                        // the result has as many rows as line-range plan tables.
                        DataRow newRow = dt.NewRow();
                        // A COUNT query always returns one row, so the "0" fallback applies only
                        // when the DataSet or its first table is missing.
                        if (dsArrived != null && dsArrived.Tables[0] != null && dsArrived.Tables[0].Rows.Count > 0)
                            newRow["到位数"] = dsArrived.Tables[0].Rows[0]["到位数"];
                        else
                            newRow["到位数"] = "0";

                        if (dsArrivedAll != null && dsArrivedAll.Tables[0] != null && dsArrivedAll.Tables[0].Rows.Count > 0)
                            newRow["总到位点数"] = dsArrivedAll.Tables[0].Rows[0]["总到位点数"];
                        else
                            newRow["总到位点数"] = "0";

                        if (dsLine != null && dsLine.Tables[0] != null && dsLine.Tables[0].Rows.Count > 0)
                            newRow["路径数"] = dsLine.Tables[0].Rows[0]["路径数"];
                        else
                            newRow["路径数"] = "0";
                        dt.Rows.Add(newRow);
                    }
                }
                return dt;
            }
        }
        /// <summary>
        /// 临时一般点设备巡检记录查询
        /// </summary>
        public DataTable UnNormalPointStat
        {
            // Same three queries and row layout as NormalPointStat, but for temporary plans
            // (是否常规=0).
            get
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("到位数");
                dt.Columns.Add("总到位点数");
                dt.Columns.Add("路径数");

                DataSet dsPlanName = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                    "SELECT A.NAME FROM DBO.SYSOBJECTS A JOIN PTMTTBL B ON A.NAME=B.计划表名 WHERE OBJECTPROPERTY(A.ID, N'ISUSERTABLE') = 1 AND B.有无子类=0 AND B.区域类型='线范围'",null);

                if (dsPlanName != null && dsPlanName.Tables[0] != null && dsPlanName.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dsPlanName.Tables[0].Rows)
                    {
                        // Arrived points within the window, limited to the patroller's temporary
                        // plans.
                        DataSet dsArrived = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                                "SELECT  COUNT(B.ID) AS 到位数 FROM " + row["NAME"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID AND B.到位时间 BETWEEN "
                                + "@startTime AND @endTime AND A.巡检员编号=@userid AND A.是否常规=0"
                                , CreateParameters());
                        // All points of the temporary plans, without any time filter.
                        DataSet dsArrivedAll = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                               "SELECT COUNT(B.ID) AS 总到位点数 FROM " + row["NAME"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID WHERE "
                               + " A.巡检员编号=@userid AND A.是否常规=0"
                                , CreateParameters());
                        // Number of distinct temporary plan rows that have line points.
                        DataSet dsLine = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                              "SELECT COUNT(DISTINCT(A.ID)) AS 路径数 FROM " + row["NAME"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID WHERE "
                              + " A.巡检员编号=@userid AND A.是否常规=0"
                               , CreateParameters());

                        DataRow newRow = dt.NewRow();
                        if (dsArrived != null && dsArrived.Tables[0] != null && dsArrived.Tables[0].Rows.Count > 0)
                            newRow["到位数"] = dsArrived.Tables[0].Rows[0]["到位数"];
                        else
                            newRow["到位数"] = "0";

                        if (dsArrivedAll != null && dsArrivedAll.Tables[0] != null && dsArrivedAll.Tables[0].Rows.Count > 0)
                            newRow["总到位点数"] = dsArrivedAll.Tables[0].Rows[0]["总到位点数"];
                        else
                            newRow["总到位点数"] = "0";

                        if (dsLine != null && dsLine.Tables[0] != null && dsLine.Tables[0].Rows.Count > 0)
                            newRow["路径数"] = dsLine.Tables[0].Rows[0]["路径数"];
                        else
                            newRow["路径数"] = "0";
                        dt.Rows.Add(newRow);
                    }
                }
                return dt;
            }
        }
        /// <summary>
        /// 巡检员工作时间 = (工作时间结束-工作时间起始)*多少天-缺勤时间
        /// </summary>
        public string GetPatrolMenWorkTime
        {
            // The result is planned working minutes over the window minus the minutes covered by
            // error records, returned as whole minutes followed by "分钟".
            get
            {
                double timeTotal=0.0;
                //多少天内的工作时间
                DataSet dsWorkTime;
                dsWorkTime = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text
                                    , "SELECT TIMESTART,TIMEEND FROM dbo.WORKTIMESET", null);
                if(dsWorkTime != null && dsWorkTime.Tables[0] != null && dsWorkTime.Tables[0].Rows.Count>0)
                {
                    double timeAlone = 0.0;
                    foreach (DataRow workRow in dsWorkTime.Tables[0].Rows)
                    {
                        // Daily planned minutes are the sum over every WORKTIMESET row of end
                        // minus start. Rows 08:00–12:00 and 13:00–17:00 give 480 minutes.
                        timeAlone += (DateTime.Parse(workRow["TIMEEND"].ToString()) - DateTime.Parse(workRow["TIMESTART"].ToString())).TotalMinutes;
                    }
                    // The factor is the fractional number of days between the two parsed times, so
                    // a 7-day window with 480 minutes a day gives 3360 minutes. The window times
                    // are parsed only when WORKTIMESET has rows.
                    timeTotal = timeAlone * (DateTime.Parse(endTime) - DateTime.Parse(startTime)).TotalDays;
                }
                //缺勤时间
                dsWorkTime = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text
                                    , "SELECT ERRTIMESTART,ERRTIMEEND FROM dbo.PATROLERROR WHERE PATROLERID = @userid AND ERRTIMESTART BETWEEN @startTime AND @endTime", CreateParameters());
                if (dsWorkTime != null && dsWorkTime.Tables[0] != null && dsWorkTime.Tables[0].Rows.Count > 0)
                {
                    double timeAloneErr = 0.0;
                    // If a row fails to parse, the loop stops at that row, and only the minutes
                    // summed before it are subtracted.
                    try
                    {
                        foreach (DataRow workRow in dsWorkTime.Tables[0].Rows)
                        {
                            timeAloneErr += (DateTime.Parse(workRow["ERRTIMEEND"].ToString()) - DateTime.Parse(workRow["ERRTIMESTART"].ToString())).TotalMinutes;
                        }
                    }
                    catch { }
                    // Subtracting can make the total negative when the recorded error time exceeds
                    // the planned time.
                    timeTotal -= timeAloneErr;
                }
                // Math.Round rounds halves to the even neighbour, so 3360 - 45.5 = 3314.5 becomes
                // 3314 and the getter returns "3314分钟".
                return Convert.ToInt32(Math.Round(timeTotal)).ToString() + "分钟";//保存为分钟计算
            }
        }
    }
}
