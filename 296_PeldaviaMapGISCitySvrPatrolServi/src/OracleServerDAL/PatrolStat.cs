/*
 * Computes patrol statistics for one inspector over one time window by running Oracle queries
 * through OracleHelper with the local-transaction connection string. The constructors store the
 * inspector id and the window as strings. Two private builders bind them as :userid, :startTime
 * and :endTime, and the SQL turns the times into dates with the pattern 'yyyy-mm-dd hh24:mi:ss'.
 * Each public property runs its own queries: trace length is summed from stored coordinate
 * strings, and errors and events are counted. The point statistics first look up plan table names
 * in PTMTTBL, then query each of those tables in turn.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OracleClient;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.OracleServerDAL
{
    /// <summary>
    /// Each instance fixes one inspector and one window, and every statistic property queries the
    /// database again on each read, so results are not cached between reads.
    /// </summary>
    public class PatrolStat
    {


        /// <summary>
        /// Starts as an empty string, and the parameter builders also bind an empty string if it
        /// has been set to null.
        /// </summary>
        private string userid = "";

        public string Userid
        {
            get { return userid; }
            set { userid = value; }
        }
        private string startTime = "";

        private string endTime = "";

        /// <summary>
        /// Leaves the inspector id empty until Userid is set, so until then every query binds an
        /// empty id.
        /// </summary>
        public PatrolStat(string startTime, string endTime)
        {
            this.startTime = startTime;
            this.endTime = endTime;
        }

        public PatrolStat(string userid, string startTime, string endTime)
            : this(startTime, endTime)
        {
            this.userid = userid;
        }

        /// <summary>
        /// Binds only :userid, for the totals and route counts that ignore the time window.
        /// </summary>
        private OracleParameter[] UserParameters()
        {
            return new OracleParameter[] { new OracleParameter(":userid", (object)this.userid ?? "") };
        }

        /// <summary>
        /// Binds all three values; the time strings must be in year-month-day 24-hour:minute:second
        /// form or to_date fails in the database.
        /// </summary>
        private OracleParameter[] UserTimeParameters()
        {
            return new OracleParameter[]
            {
                new OracleParameter(":userid", (object)this.userid ?? ""),
                new OracleParameter(":startTime", (object)this.startTime ?? ""),
                new OracleParameter(":endTime", (object)this.endTime ?? "")
            };
        }

        /// <summary>
        /// 巡检长度
        /// </summary>
        public string TraceDistance
        {
            get
            {
                // Fetches each stored trace string for the inspector whose PATROLTIME lies in the
                // window, with BETWEEN including both ends.
                DataSet dsTrace = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT TRACESTR FROM PATROLHISTORY " +
                    "WHERE PATROLERID = :userid AND PATROLTIME BETWEEN to_date(:startTime,'yyyy-mm-dd hh24:mi:ss') AND to_date(:endTime,'yyyy-mm-dd hh24:mi:ss')", UserTimeParameters());
                if (dsTrace != null && dsTrace.Tables.Count > 0 && dsTrace.Tables[0] != null && dsTrace.Tables[0].Rows.Count > 0)
                {
                    double distanceSum = 0;
                    foreach (DataRow dr in dsTrace.Tables[0].Rows)
                    {
                        // A NULL trace becomes an empty string, so that row adds nothing to the
                        // sum.
                        string tracestr = dr["TRACESTR"] is DBNull ? "" : dr["TRACESTR"].ToString();

                        if (!String.IsNullOrEmpty(tracestr))
                        {
                            // Each '|'-separated entry is a point whose comma fields 1 and 2 are
                            // read as the two coordinates; field 0 is not read.
                            string[] trace = tracestr.Split('|');
                            for (int i = 0; i < trace.Length - 1; i++)
                            {
                                // With the loop bound, only pairs whose second index is at most
                                // Length-2 are measured, so the last entry is never read: "a|b|c|"
                                // splits into four entries with an empty last one and measures a-b
                                // and b-c, while "a|b|c" measures only a-b.
                                if (i + 1 < trace.Length - 1)
                                {
                                    // An entry with fewer than three comma fields throws
                                    // IndexOutOfRangeException, and a non-numeric field throws
                                    // FormatException, which ends the whole getter.
                                    Point p = new Point(Convert.ToDouble(trace[i].Split(',')[1]), Convert.ToDouble(trace[i].Split(',')[2]));
                                    Point p1 = new Point(Convert.ToDouble(trace[i + 1].Split(',')[1]), Convert.ToDouble(trace[i + 1].Split(',')[2]));
                                    distanceSum += Point.GetDistance(p, p1);
                                }
                            }


                        }
                        else
                        {
                            distanceSum = distanceSum + 0;

                        }
                    }
                    // If rows exist but every trace is empty, this still yields "0".
                    return distanceSum.ToString();
                }
                else
                {
                    return "0";
                }
            }
        }

        /// <summary>
        /// 异常情况统计结果
        /// </summary>
        public string ErrDetail
        {
            get
            {
                // Counts error records per error-type description by joining PATROLERROR to
                // ERRORTYPE, keeping only errors whose start time lies in the window.
                DataSet dsErrDetail = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT COUNT(PATROLERRID) AS 数量 ,B.CHECKERR_DETAIL AS 类型 " +
                    "FROM PATROLERROR A JOIN ERRORTYPE B ON A.PATROLERRTYPEID = B.CHECKERR_TYPEID " +
                    "WHERE PATROLERID = :userid" +
                    " AND ERRTIMESTART BETWEEN to_date(:startTime,'yyyy-mm-dd hh24:mi:ss') AND to_date(:endTime,'yyyy-mm-dd hh24:mi:ss') " +
                    " GROUP BY CHECKERR_DETAIL ", UserTimeParameters());
                if (dsErrDetail != null && dsErrDetail.Tables.Count > 0 && dsErrDetail.Tables[0] != null && dsErrDetail.Tables[0].Rows.Count > 0)
                {
                    string temp = string.Empty;
                    for (int i = 0; i < dsErrDetail.Tables[0].Rows.Count; i++)
                    {
                        // Column 1 is the type and column 0 the count, so types A with 3 and B
                        // with 1 give "A:3次 \nB:1次" once Trim strips the final space and newline.
                        temp += dsErrDetail.Tables[0].Rows[i][1].ToString() + ":" + dsErrDetail.Tables[0].Rows[i][0].ToString() + "次 \n";
                    }
                    return temp.Trim();
                }
                else
                {
                    // With no errors the result is "0", not an empty string.
                    return "0";
                }
            }
        }

        /// <summary>
        /// 上报事件次数统计
        /// </summary>
        public string ReportEvent
        {
            get
            {
                DataSet dsEvent = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT COUNT(EVENT_ID) FROM EVENTINFO WHERE CHECKER_ID = :userid" +
                    " AND HAPPENTIME BETWEEN to_date(:startTime,'yyyy-mm-dd hh24:mi:ss') AND to_date(:endTime,'yyyy-mm-dd hh24:mi:ss')", UserTimeParameters());
                // A COUNT without GROUP BY returns exactly one row, so the cell is read without
                // row checks, and zero events give "0".
                return dsEvent.Tables[0].Rows[0][0].ToString();
            }
        }

        /// <summary>
        /// 设备巡检记录统计
        /// </summary>
        public DataTable EquipmentPatrolRecordStat
        {
            get
            {
                // Finds point-range plan tables without subclasses that PTMTTBL names and that
                // exist in the current schema.
                DataSet dsPlanTable = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "select table_name  from user_tables A  JOIN PTMTTBL B ON A.table_name=B.计划表名 WHERE B.有无子类=0 AND B.区域类型='点范围'");
                DataTable dt = new DataTable();
                // The result has one column holding the arrival flag of each matching record
                // across all of these tables.
                dt.Columns.Add("是否已到位");
                if (dsPlanTable != null && dsPlanTable.Tables[0] != null && dsPlanTable.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsPlanTable.Tables[0].Rows)
                    {
                        // Table names cannot be bound as parameters, so each name from the catalog
                        // query is concatenated into the SQL; records are kept by inspector and by
                        // an arrival time inside the window.
                        DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT 是否已到位 FROM " + dr["table_name"].ToString() + " WHERE 巡检员编号=:userid AND (到位时间 BETWEEN to_date(:startTime,'yyyy-mm-dd hh24:mi:ss') AND to_date(:endTime,'yyyy-mm-dd hh24:mi:ss'))", UserTimeParameters());
                        if (ds != null && ds.Tables[0] != null)
                        {
                            foreach (DataRow dre in ds.Tables[0].Rows)
                            {
                                DataRow drd = dt.NewRow();
                                drd["是否已到位"] = dre["是否已到位"];
                                dt.Rows.Add(drd);
                            }
                        }
                    }
                }
                // Returns an empty table, not null, when no plan table or record matches.
                return dt;
            }
        }

        /// <summary>
        /// 常规到位点统计
        /// </summary>
        public DataTable NormalPointStat
        {
            get
            {
                // Builds one output row per line-range plan table, holding arrived points, total
                // points and route count for regular plans (是否常规=1).
                DataTable newDt = new DataTable();
                newDt.Columns.Add("到位数");
                newDt.Columns.Add("总到位点数");
                newDt.Columns.Add("路径数");


                DataSet dsPlanTable = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "select table_name  from user_tables A  JOIN PTMTTBL B ON A.table_name=B.计划表名 WHERE B.有无子类=0 AND B.区域类型='线范围'");
                if (dsPlanTable != null && dsPlanTable.Tables[0] != null && dsPlanTable.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsPlanTable.Tables[0].Rows)
                    {
                        // The time filter sits in the join condition, so only points reached
                        // inside the window are counted as arrived.
                        DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT  COUNT(B.ID) AS 到位数 FROM " + dr["table_name"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID AND B.到位时间 BETWEEN to_date(:startTime,'yyyy-mm-dd hh24:mi:ss') AND to_date(:endTime,'yyyy-mm-dd hh24:mi:ss') AND A.巡检员编号=:userid AND A.是否常规=1", UserTimeParameters());
                        // The total and route counts ignore the window and bind only :userid; the
                        // route count counts distinct plans that have at least one point.
                        DataSet ds2 = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT COUNT(B.ID) AS 总到位点数 FROM " + dr["table_name"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID WHERE A.巡检员编号=:userid AND A.是否常规=1", UserParameters());
                        DataSet ds3 = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT COUNT(DISTINCT(A.ID)) AS 路径数 FROM " + dr["table_name"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID WHERE A.巡检员编号=:userid AND A.是否常规=1", UserParameters());
                        DataRow newDr = newDt.NewRow();
                        // Each count falls back to "0" when its result table has no rows.
                        if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                            newDr["到位数"] = ds.Tables[0].Rows[0]["到位数"];
                        else
                            newDr["到位数"] = "0";

                        if (ds2 != null && ds2.Tables[0] != null && ds2.Tables[0].Rows.Count > 0)
                            newDr["总到位点数"] = ds2.Tables[0].Rows[0]["总到位点数"];
                        else
                            newDr["总到位点数"] = "0";

                        if (ds3 != null && ds3.Tables[0] != null && ds3.Tables[0].Rows.Count > 0)
                            newDr["路径数"] = ds3.Tables[0].Rows[0]["路径数"];
                        else
                            newDr["路径数"] = "0";

                        newDt.Rows.Add(newDr);
                    }
                }
                return newDt;
            }
        }

        /// <summary>
        /// Gives the same three counts as NormalPointStat for each line-range plan table, but only
        /// for plans with 是否常规=0.
        /// </summary>
        public DataTable UnNormalPointStat
        {
            get
            {
                DataTable newDt = new DataTable();
                newDt.Columns.Add("到位数");
                newDt.Columns.Add("总到位点数");
                newDt.Columns.Add("路径数");

                DataSet dsPlanTable1 = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "select table_name  from user_tables A  JOIN PTMTTBL B ON A.table_name=B.计划表名 WHERE B.有无子类=0 AND B.区域类型='线范围'");
                if (dsPlanTable1 != null && dsPlanTable1.Tables[0] != null && dsPlanTable1.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsPlanTable1.Tables[0].Rows)
                    {
                        // Only the arrived count is limited to the window, as in the regular case.
                        DataSet dsUnNormalPoint = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT  COUNT(B.ID) AS 到位数 FROM " + dr["table_name"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID AND B.到位时间 BETWEEN to_date(:startTime,'yyyy-mm-dd hh24:mi:ss') AND to_date(:endTime,'yyyy-mm-dd hh24:mi:ss') AND A.巡检员编号=:userid AND A.是否常规=0", UserTimeParameters());
                        DataSet dsUnNormalPoint2 = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT COUNT(B.ID) AS 总到位点数 FROM " + dr["table_name"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID WHERE A.巡检员编号=:userid AND A.是否常规=0", UserParameters());
                        DataSet dsUnNormalPoint3 = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, "SELECT COUNT(DISTINCT(A.ID)) AS 路径数 FROM " + dr["table_name"].ToString() + " A JOIN LINEPOINTS B ON A.ID=B.计划ID WHERE A.巡检员编号=:userid AND A.是否常规=0", UserParameters());
                        DataRow newDr = newDt.NewRow();
                        if (dsUnNormalPoint != null && dsUnNormalPoint.Tables[0] != null && dsUnNormalPoint.Tables[0].Rows.Count > 0)
                            newDr["到位数"] = dsUnNormalPoint.Tables[0].Rows[0]["到位数"];
                        else
                            newDr["到位数"] = "0";

                        if (dsUnNormalPoint2 != null && dsUnNormalPoint2.Tables[0] != null && dsUnNormalPoint2.Tables[0].Rows.Count > 0)
                            newDr["总到位点数"] = dsUnNormalPoint2.Tables[0].Rows[0]["总到位点数"];
                        else
                            newDr["总到位点数"] = "0";

                        if (dsUnNormalPoint3 != null && dsUnNormalPoint3.Tables[0] != null && dsUnNormalPoint3.Tables[0].Rows.Count > 0)
                            newDr["路径数"] = dsUnNormalPoint3.Tables[0].Rows[0]["路径数"];
                        else
                            newDr["路径数"] = "0";

                        newDt.Rows.Add(newDr);

                    }
                }
                // Rows follow the order in which the plan tables were returned and carry no table
                // name, so a row cannot be matched to its table from this result alone.
                return newDt;
            }
        }
    

    }
}
