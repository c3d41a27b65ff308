/*
 * Runs one-off batch jobs over patrol-task and GPS-trace data and returns a short Chinese status
 * text instead of throwing. Each method builds SQL by string concatenation and runs it through the
 * shared DatabaseHelper.Instance (or a per-patroller SQLite file), collecting the error text in a
 * local msg that is mostly not checked. CalcArriveRate marks task points as reached from a
 * patroller's trace history and then totals the reached pipe length. The other methods recompute
 * task lengths, export GPS accuracy statistics to Excel files, or shift or re-project stored trace
 * coordinates; the methods share no state and need no call order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;
using SQLiteHelper = CityServer.OMS.SQLiteHelper;

namespace Peldavia.MapGISCitySvr.TestWCF
{
    /// <summary>
    /// Static holder for the batch jobs; it has no fields, so every method depends only on its
    /// arguments, its hard-coded settings and the database.
    /// </summary>
    public class MobileTrace
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Hara
        /// becomes O''Hara; a null input is returned as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 计算任务到位率
        /// </summary>
        public static string CalcArriveRate(int taskID)
        {
            string sql = "";
            string msg = "";
            sql = "SELECT * FROM CIV_PATROL_TASK WHERE ID=" + taskID;
            DataTable dtTask = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
            // Takes the first returned row, so a task ID with no row throws here instead of
            // returning a status.
            DataRow row = dtTask.Rows[0];

            // Only the first patroller in the comma list counts, e.g. ",12,15," is trimmed to
            // "12,15" and gives 12.
            int patrolID = Convert.ToInt32(Convert.ToString(row["UserIDs"]).Trim(',').Split(',')[0]);
            string startTime, endTime;
            // Widens the task to whole days: a task running from the 3rd at 14:00 to the 5th at
            // 09:00 searches history from the 3rd at 00:00:00 to the 5th at 23:59:59.
            startTime = Convert.ToDateTime(row["StartTime"]).ToShortDateString() + " 00:00:00";
            endTime = Convert.ToDateTime(row["EndTime"]).ToShortDateString() + " 23:59:59";
            // Ordering by PATROLTIME puts the earliest trace points first in listPoints, so a task
            // point is credited to the first qualifying fix.
            sql = "SELECT * FROM PATROLHISTORY WHERE PATROLERID=" + patrolID + " AND PATROLTIME BETWEEN '" + startTime + "' AND '" + endTime + "' ORDER BY PATROLTIME";
            DataTable dtHistory = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);

            // Each entry holds three strings: the fix time, x and y, taken from fields 0, 1 and 2
            // of a trace point.
            List<string[]> listPoints = new List<string[]>();
            foreach (DataRow row1 in dtHistory.Rows)
            {
                string strTrace = Convert.ToString(row1["tracestr"]);
                // A trace string holds points separated by '|', and empty segments (such as the
                // one after a trailing '|') are skipped.
                string[] points = strTrace.Split('|');
                foreach (string strPoint in points)
                {
                    if (string.IsNullOrEmpty(strPoint)) continue;
                    // Fields are split on both ',' and '_', so the field indexes used below count
                    // across both separators.
                    string[] split = strPoint.Split(',', '_');
                    // A point needs at least nine fields, and field 8 must contain neither "未知"
                    // nor "NET"; shorter or excluded points are dropped.
                    if (split.Length > 8 && !split[8].Contains("未知") && !split[8].Contains("NET"))
                    {
                        double po = Convert.ToDouble(split[7]);
                        // Keeps only points whose field 7 is strictly between 0 and 25, so 0, 25
                        // and negative values are discarded.
                        if (po <= 0 || po >= 25) continue;
                        listPoints.Add(new string[] { split[0], split[1], split[2] });
                    }
                }
            }

            // Reuses dtHistory for the task's points; these rows act as an in-memory arrival state
            // for the loop below.
            sql = "SELECT * FROM CIV_PATROL_TASK_POINT WHERE TASKID=" + taskID;
            dtHistory = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
            foreach (string[] point in listPoints)
            {
                string time = point[0];
                double x = Convert.ToDouble(point[1]);
                double y = Convert.ToDouble(point[2]);
                foreach (DataRow row1 in dtHistory.Rows)
                {
                    string b1 = Convert.ToString(row1["IsArrive"]);
                    // Points already arrived, whether stored as 1 in the database or set during
                    // this run, are skipped, so each task point is updated at most once.
                    if (b1 == "1") continue;

                    string[] strPos = Convert.ToString(row1["Position"]).Split(',');
                    double x1 = Convert.ToDouble(strPos[0]);
                    double y1 = Convert.ToDouble(strPos[1]);
                    // Plain Euclidean distance in the stored coordinate units; for a trace fix at
                    // (100,100) and a task point at (220,260), dx=120 and dy=160 give exactly 200,
                    // which still counts as arrived.
                    double distance = Math.Sqrt(Math.Pow(x1 - x, 2) + Math.Pow(y1 - y, 2));
                    if (distance <= 200)
                    {
                        sql = "UPDATE CIV_PATROL_TASK_POINT SET IsArrive=1,ArriveMan=" + patrolID + ",ArriveTime='" + SqlText(time) + "' WHERE ID=" + row1["ID"];
                        if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) > 0)
                        {
                            // The in-memory flag is set only when the UPDATE touched a row, so a
                            // failed write leaves the point open for a later fix in the same run.
                            row1["IsArrive"] = 1;
                        }
                    }
                }
            }

            // Sums LENTH only over reached points of TYPE 2, so the result reflects reached points
            // rather than the whole task.
            sql = "SELECT SUM(LENTH) FROM CIV_PATROL_TASK_POINT WHERE TASKID=" + taskID + " AND ISARRIVE=1 AND TYPE=2";
            // Convert.ToString turns a null or DBNull scalar, such as SUM over no rows, into an
            // empty string.
            string p = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref msg));
            string sumOnline = "";
            // PipeLenth is written only when the sum is not blank; otherwise only ArriveSum is
            // set.
            sql = "UPDATE CIV_PATROL_TASK SET ArriveSum=" + (string.IsNullOrEmpty(sumOnline) ? "0" : sumOnline) + (string.IsNullOrWhiteSpace(p) ? "" : ",PipeLenth=" + p) + " WHERE ID=" + taskID;
            // The result reports whether the task row was updated, followed by the raw summed
            // length text.
            return (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) > 0 ? "成功" : "失败") + "==>管长：" + p;
        }

        /// <summary>
        /// 按任务点长度重新统计任务总长度
        /// </summary>
        /// <returns></returns>
        public static string ExportTraceAccuracy(string start, string end, string names, int span)
        {
            string sql = "";
            string msg = "";
            // Selects tasks from a fixed start date with a positive total length; the method
            // arguments are not used in the query.
            sql = "select ID from civ_patrol_task where starttime>='2016-08-11' and totallenth>0 order by starttime";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
            // With no matching tasks the DatabaseHelper message is returned, which may be empty.
            if (dt == null || dt.Rows.Count == 0) return msg;
            int re = 0;
            foreach (DataRow row in dt.Rows)
            {
                int tid = Convert.ToInt32(row["ID"]);
                sql = "select sum(lenth) from civ_patrol_task_point where taskid=" + tid;
                double trueLenth = Convert.ToDouble(DatabaseHelper.Instance.ExecuteScalar(sql, ref msg));
                // The ".000" format keeps three decimals with no forced leading zero, e.g. 12.3456
                // becomes "12.346" and 0.5 becomes ".500".
                sql = "update civ_patrol_task set totallenth=" + trueLenth.ToString(".000") + " where id=" + tid;
                // re adds up the rows affected by each update, so it counts tasks actually
                // rewritten.
                re += DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg);
            }
            return "更新行数：" + re;
        }

        /// <summary>
        /// 导出精度统计
        /// </summary>
        /// <returns></returns>
        public static string ExportTraceAccuracy2()
        {
            try
            {
                // Each patroller ID names its own SQLite file, and the ID also becomes the name of
                // that patroller's sampled table.
                int[] patrolerIds = new int[] { 216, 219 };
                DataSet dsTrace = new DataSet();
                //需要统计的每隔几秒
                int span = 1;

                //时间段
                string[] times = new string[] { "2016-04-01 08:00:00", "2016-04-01 11:30:00", "2016-04-01 14:00:00", "2016-04-01 16:30:00" };

                foreach (int pid in patrolerIds)
                {
                    SQLiteHelper sq = new SQLiteHelper(@"d:\DB\" + pid + ".db");
                    string sql = "select reportTime,accuracy,provider from gpstraceinfo where ( (reportTime >= '" + times[0] + "' and reportTime <= '" + times[1] + "') or (reportTime >= '" + times[2] + "' and reportTime <= '" + times[3] + "') ) and  userId=" + pid;
                    DataTable dtCur = sq.ExecuteDataTable(sql);

                    // Clone copies only the schema (reportTime, accuracy, provider), and rows are
                    // later added by position in that column order.
                    DataTable newDt = dtCur.Clone();
                    newDt.TableName = pid.ToString();

                    //打点统计
                    for (int j = 0; j < times.Length; j++)
                    {
                        DateTime dt1 = Convert.ToDateTime(times[j]);
                        // times is read in pairs through the inner ++j, so each iteration covers
                        // one start and end window; with four entries there are two windows, and
                        // an odd count would run past the array.
                        DateTime dt2 = Convert.ToDateTime(times[++j]);
                        while (dt1 < dt2)
                        {
                            string s = dt1.ToString("yyyy-MM-dd HH:mm:ss");
                            // Matches report times by exact text, so stored times must use the
                            // same yyyy-MM-dd HH:mm:ss format and whole seconds; only the first
                            // match per second is kept.
                            DataRow[] rows = dtCur.Select("reportTime='" + s + "'");
                            if (rows != null && rows.Length > 0)
                            {
                                newDt.Rows.Add(new object[] { rows[0][0], rows[0][1], rows[0][2] });
                            }
                            else
                            {
                                // A second with no fix gets a placeholder row with accuracy -1 and
                                // provider "未取到", which the statistics below count as missing.
                                newDt.Rows.Add(new object[] { s, -1, "未取到" });
                            }
                            // With span 1, a 08:00:00 to 11:30:00 window yields 12600 samples, one
                            // per second, with the end time excluded.
                            dt1 = dt1.AddSeconds(span);
                        }
                    }
                    dsTrace.Tables.Add(newDt);
                }

                //----------------精度段占比
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("来源");
                dtResult.Columns.Add("采集点数");
                dtResult.Columns.Add("5米以下(%)");
                dtResult.Columns.Add("5到10米(%)");
                dtResult.Columns.Add("10到15米(%)");
                dtResult.Columns.Add("15到20米(%)");
                dtResult.Columns.Add("20米以上(%)");
                dtResult.Columns.Add("未取到(%)");
                List<string> files = new List<string>();

                foreach (DataTable dt in dsTrace.Tables)
                {
                    string name = dt.TableName;
                    int count = dt.Rows.Count;
                    if (count > 0)
                    {
                        DataRow row = dtResult.NewRow();
                        row["来源"] = name;
                        row["采集点数"] = count;
                        // Buckets are upper-inclusive (0,5], (5,10], (10,15], (15,20]; an accuracy
                        // of exactly 0 falls into the over-20 bucket below.
                        row[2] = dt.Select("accuracy>0 AND accuracy<=5").Length;
                        row[3] = dt.Select("accuracy>5 AND accuracy<=10").Length;
                        row[4] = dt.Select("accuracy>10 AND accuracy<=15").Length;
                        row[5] = dt.Select("accuracy>15 AND accuracy<=20").Length;
                        row[6] = dt.Select("accuracy>20 or accuracy=0").Length;
                        // Negative accuracy marks the placeholder rows added during sampling.
                        row[7] = dt.Select("accuracy<0").Length;
                        for (int i = 2; i <= 7; i++)
                        {
                            // Turns each count into a percentage of all samples with two decimals,
                            // e.g. 37 of 120 gives "30.83".
                            row[i] = ((Convert.ToInt32(row[i])) * 100.0 / count).ToString("0.00");
                        }
                        dtResult.Rows.Add(row);
                    }
                    else
                    {
                        // Kept for a table with no rows so every patroller still appears in the
                        // report.
                        dtResult.Rows.Add(new object[] { name, 0, 0, 0, 0, 0, 0, 0 });
                    }
                }
                string path1, path2;
                // The returned file name is relative to EnvironmentTool.RootPath and is collected
                // to be copied at the end.
                string file = Robot.ExportOper.Export2Excel(dtResult, "精度占比统计", out path1, out path2, null);
                files.Add(file);

                //----------------定位方式占比
                DataTable dtResult2 = new DataTable();
                dtResult2.Columns.Add("帐号");
                dtResult2.Columns.Add("总数");
                dtResult2.Columns.Add("差分(%)");
                dtResult2.Columns.Add("单点(%)");
                dtResult2.Columns.Add("未知(%)");
                dtResult2.Columns.Add("BDGPS(%)");
                dtResult2.Columns.Add("BDNET(%)");
                dtResult2.Columns.Add("未取到(%)");

                foreach (DataTable dt in dsTrace.Tables)
                {
                    string name = dt.TableName;
                    int count = dt.Rows.Count;
                    if (count > 0)
                    {
                        DataRow row = dtResult2.NewRow();
                        row["帐号"] = name;
                        row["总数"] = count;
                        // Providers are grouped by exact name; HC and NC variants share a group,
                        // and any provider matching none of these names is left out of all six
                        // shares.
                        row[2] = dt.Select("provider='HC-差分' or provider='NC-差分'").Length;
                        row[3] = dt.Select("provider='HC-单点' or provider='NC-单点'").Length;
                        row[4] = dt.Select("provider='HC-未知' or provider='NC-未知'").Length;
                        row[5] = dt.Select("provider='BD-GPS' or provider='gps'").Length;
                        row[6] = dt.Select("provider='BD-NET'").Length;
                        row[7] = dt.Select("provider='未取到'").Length;
                        for (int i = 2; i <= 7; i++)
                        {
                            row[i] = ((Convert.ToInt32(row[i])) * 100.0 / count).ToString("0.00");
                        }
                        dtResult2.Rows.Add(row);
                    }
                    else
                    {
                        dtResult2.Rows.Add(new object[] { name, 0, 0, 0, 0, 0, 0, 0 });
                    }
                }
                file = Robot.ExportOper.Export2Excel(dtResult2, "分布占比统计", out path1, out path2, null);
                files.Add(file);

                //----------------精度段占比_differ
                DataTable dtResult3 = new DataTable();
                dtResult3.Columns.Add("来源");
                dtResult3.Columns.Add("采集点数");
                dtResult3.Columns.Add("5米以下(%)");
                dtResult3.Columns.Add("5到10米(%)");
                dtResult3.Columns.Add("10到15米(%)");
                dtResult3.Columns.Add("15到20米(%)");
                dtResult3.Columns.Add("20米以上(%)");
                dtResult3.Columns.Add("未取到(%)");

                foreach (DataTable dt in dsTrace.Tables)
                {
                    string name = dt.TableName;
                    // The denominator here is only the differential fixes, so the percentages
                    // describe accuracy within that provider group.
                    int count = dt.Select("provider='HC-差分' or provider='NC-差分'").Length;
                    if (count > 0)
                    {
                        DataRow row = dtResult3.NewRow();
                        row["来源"] = name;
                        row["采集点数"] = count;
                        row[2] = dt.Select("(provider='HC-差分' or provider='NC-差分') and (accuracy>0 AND accuracy<=5)").Length;
                        row[3] = dt.Select("(provider='HC-差分' or provider='NC-差分') and (accuracy>5 AND accuracy<=10)").Length;
                        row[4] = dt.Select("(provider='HC-差分' or provider='NC-差分') and (accuracy>10 AND accuracy<=15)").Length;
                        row[5] = dt.Select("(provider='HC-差分' or provider='NC-差分') and (accuracy>15 AND accuracy<=20)").Length;
                        row[6] = dt.Select("(provider='HC-差分' or provider='NC-差分') and (accuracy>20 or accuracy=0)").Length;
                        row[7] = dt.Select("(provider='HC-差分' or provider='NC-差分') and accuracy<0").Length;
                        for (int i = 2; i <= 7; i++)
                        {
                            row[i] = ((Convert.ToInt32(row[i])) * 100.0 / count).ToString("0.00");
                        }
                        dtResult3.Rows.Add(row);
                    }
                    else
                    {
                        // A patroller with no differential fixes gets an all-zero row rather than
                        // a division by zero.
                        dtResult3.Rows.Add(new object[] { name, 0, 0, 0, 0, 0, 0, 0 });
                    }
                }
                file = Robot.ExportOper.Export2Excel(dtResult3, "差分精度占比统计", out path1, out path2, null);
                files.Add(file);

                //----------------有效点精度
                DataTable dtResult4 = new DataTable();
                dtResult4.Columns.Add("来源");
                dtResult4.Columns.Add("已取到点");
                dtResult4.Columns.Add("5米以下(%)");
                dtResult4.Columns.Add("5到10米(%)");
                dtResult4.Columns.Add("10到15米(%)");
                dtResult4.Columns.Add("15到20米(%)");
                dtResult4.Columns.Add("20米以上(%)");

                foreach (DataTable dt in dsTrace.Tables)
                {
                    string name = dt.TableName;
                    // Counts every row with accuracy of 0 or more, which excludes the -1
                    // placeholders; accuracy 0 is counted here and in the over-20 bucket.
                    int count = dt.Select("accuracy>=0").Length;

                    if (count > 0)
                    {
                        DataRow row = dtResult4.NewRow();
                        row[0] = name;
                        row[1] = count;
                        row[2] = dt.Select("accuracy>0 AND accuracy<=5").Length;
                        row[3] = dt.Select("accuracy>5 AND accuracy<=10").Length;
                        row[4] = dt.Select("accuracy>10 AND accuracy<=15").Length;
                        row[5] = dt.Select("accuracy>15 AND accuracy<=20").Length;
                        row[6] = dt.Select("accuracy>20 or accuracy=0").Length;
                        // Only five percentage columns exist in this table, so the loop stops at
                        // index 6.
                        for (int i = 2; i <= 6; i++)
                        {
                            row[i] = ((Convert.ToInt32(row[i])) * 100.0 / count).ToString("0.00");
                        }
                        dtResult4.Rows.Add(row);
                    }
                    else
                    {
                        dtResult4.Rows.Add(new object[] { name, 0, 0, 0, 0, 0, 0 });
                    }
                }
                file = Robot.ExportOper.Export2Excel(dtResult4, "已取点比例统计", out path1, out path2, null);
                files.Add(file);

                // A timestamped folder name keeps each run's output separate, and File.Copy with
                // overwrite set replaces same-named files.
                string dir = "精度分析-" + DateTime.Now.ToString("yyMMdd-HHmmss");
                string destDir = @"D:\" + dir + @"\";
                if (!Directory.Exists(destDir)) Directory.CreateDirectory(destDir);
                foreach (string path in files)
                {
                    string srcfile = EnvironmentTool.RootPath + "\\" + path;
                    File.Copy(srcfile, destDir + Path.GetFileName(srcfile), true);
                }

                return "生成成功，请查看D盘下的[" + dir + "]文件夹";
            }
            catch (Exception ex)
            {
                // Any failure, including a missing SQLite file or export error, is returned as
                // text rather than thrown.
                return ex.Message;
            }
        }

        /// <summary>
        /// 纠正航迹数据
        /// </summary>
        public static string CorrectTraceErr()
        {
            string sql = "";
            string msg = "";
            try
            {
                int err_x = 500000;
                // The expression evaluates to 3600000; err_x and err_y are subtracted only from
                // points where both coordinates exceed them.
                int err_y = (int)(60 * 60 * 1e3);
                string starttime = "2017-01-09";
                // The same shift is done set-wise in CIV_TRACE_HISTORY, e.g. X=512345 and
                // Y=3600100 become 12345 and 100.
                sql = @"UPDATE CIV_TRACE_HISTORY SET X=X-{0},Y=Y-{1} WHERE Y>{1} AND X>{0} AND REPORTTIME>'" + starttime + "'";
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, err_x, err_y), ref msg);

                sql = @"SELECT * FROM PATROLPOSITON WHERE PATROLTIME>'" + starttime + "'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                foreach (DataRow row in dt.Rows)
                {
                    string strPos = Convert.ToString(row["PATROLPOSITION"]);
                    double x = Convert.ToDouble(strPos.Split(',')[0]);
                    double y = Convert.ToDouble(strPos.Split(',')[1]);
                    if (x > err_x && y > err_y)
                    {
                        strPos = (x - err_x) + "," + (y - err_y);
                        // Rows are matched by the old position text, so every row sharing that
                        // exact text is updated at once.
                        sql = @"UPDATE PATROLPOSITON SET PATROLPOSITION='" + SqlText(strPos) + "' WHERE PATROLPOSITION='" + SqlText(Convert.ToString(row["PATROLPOSITION"])) + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg);
                    }
                }

                sql = @"SELECT * FROM PATROLHISTORY WHERE PATROLTIME>'" + starttime + "' ORDER BY PATROLTIME ASC";
                DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                foreach (DataRow row in dt2.Rows)
                {
                    string tracestr = Convert.ToString(row["TRACESTR"]);
                    if (string.IsNullOrEmpty(tracestr)) continue;

                    string[] strArray = tracestr.Split('|');
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    bool err = false;
                    foreach (string strPoint in strArray)
                    {
                        if (string.IsNullOrEmpty(strPoint)) continue;
                        // Here points are split on ',' only, with x and y in fields 1 and 2; other
                        // fields are copied back unchanged.
                        string[] split = strPoint.Split(',');
                        double x = Convert.ToDouble(split[1]);
                        double y = Convert.ToDouble(split[2]);
                        if (x > err_x && y > err_y)
                        {
                            err = true;
                            split[1] = Convert.ToString(x - err_x);
                            split[2] = Convert.ToString(y - err_y);
                        }
                        // Rebuilding drops empty segments and ends every point with '|', so a
                        // changed row is stored with a trailing separator.
                        sb.Append(string.Join(",", split) + "|");
                    }
                    // A row is rewritten only when at least one of its points was shifted.
                    if (err)
                    {
                        tracestr = sb.ToString();
                        double lastX = Convert.ToDouble(row["LASTX"]);
                        double lastY = Convert.ToDouble(row["LASTY"]);
                        // LASTX and LASTY follow the same both-above-threshold rule as the trace
                        // points.
                        if (lastX > err_x && lastY > err_y)
                        {
                            lastX -= err_x;
                            lastY -= err_y;
                        }
                        // The row is identified by patroller ID and patrol time taken from the row
                        // read above.
                        sql = @"UPDATE PATROLHISTORY SET TRACESTR='" + SqlText(tracestr) + "',LASTX=" + lastX + ",LASTY=" + lastY + " WHERE PATROLERID=" + row["PATROLERID"] + " AND PATROLTIME='" + row["PATROLTIME"] + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg);
                    }
                }

                return "纠正成功[x-:" + err_x + ",y-:" + err_y + "," + starttime + "]";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// 纠正航迹数据
        /// </summary>
        public static string CorrectTraceErrByCalc()
        {
            string sql = "";
            string msg = "";
            try
            {
                // Evaluates to 600000; only points whose x is above it are re-projected.
                int err_x = (int)(10 * 60 * 1e3);
                int err_y = int.MinValue;
                int patrol = 9;
                string start1 = "2017-05-30";
                string transParamFilePath = EnvironmentTool.ConfCenterCityInterface + @"\Conf\Peldavia.MapGISCitySvr.CoorTrans\TransParams.xml";
                // Builds a coordinate transformer from the transform-parameter XML under the
                // configuration root, using key "0".
                CoorTransBase coorTransBase = CivCoorTrans.CreateCoorTransInstance("0", transParamFilePath);
                double x1 = 0, y1 = 0;

                // Limits the run to one patroller and one calendar day, matched on the date part
                // of PATROLTIME.
                sql = @"SELECT * FROM PATROLHISTORY WHERE CONVERT(DATE,PATROLTIME)='" + start1 + "' AND PATROLERID=" + patrol + " ORDER BY PATROLTIME ASC";
                DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                foreach (DataRow row in dt2.Rows)
                {
                    string tracestr = Convert.ToString(row["TRACESTR"]);
                    if (string.IsNullOrEmpty(tracestr)) continue;

                    string[] strArray = tracestr.Split('|');
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    bool err = false;
                    foreach (string strPoint in strArray)
                    {
                        if (string.IsNullOrEmpty(strPoint)) continue;
                        string[] split = strPoint.Split(',');
                        double x = Convert.ToDouble(split[1]);
                        double ss= Convert.ToDouble(split[2]);
                        // Field 7 must exist, since it carries the source coordinates used for the
                        // new position.
                        if (x > err_x && split.Length > 7)
                        {
                            // Field 7 is split again on '_', and its parts 2 and 3 become x2 and
                            // y2.
                            double x2 = Convert.ToDouble(split[7].Split('_')[2]);
                            double y2 = Convert.ToDouble(split[7].Split('_')[3]);
                            // The arguments are passed in y-then-x order, and the outputs come
                            // back the same way into y1 and x1.
                            coorTransBase.CoorTrans(y2, x2, out y1, out x1);
                            
                            // A point is replaced only when the transformed x falls below the
                            // threshold; otherwise the old fields stay as they were.
                            if (x1 < err_x)
                            {
                                err = true;
                                split[1] = Convert.ToString(x1);
                                split[2] = Convert.ToString(y1);
                            }
                        }
                        sb.Append(string.Join(",", split) + "|");
                    }
                    if (err)
                    {
                        tracestr = sb.ToString();
                        double lastX = Convert.ToDouble(row["LASTX"]);
                        double lastY = Convert.ToDouble(row["LASTY"]);
                        // LASTX and LASTY are written back with the values read from the row; only
                        // TRACESTR gets re-projected coordinates.
                        sql = @"UPDATE PATROLHISTORY SET TRACESTR='" + SqlText(tracestr) + "',LASTX=" + lastX + ",LASTY=" + lastY + " WHERE PATROLERID=" + row["PATROLERID"] + " AND PATROLTIME='" + row["PATROLTIME"] + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg);
                    }
                }
                // The message echoes the run settings: the x threshold, the y value, the day and
                // the patroller ID.
                return "纠正成功[x-:" + err_x + ",y-:" + err_y + "," + start1 + "," + patrol + "]";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
