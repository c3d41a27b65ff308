/*
 * Marks a patrol task's unvisited points as arrived by replaying each assigned user's recorded
 * position trace. The constructor reads two arrival ranges from the data dictionary, and each
 * check then uses them. CheckByTrace looks up the tasks for one day and runs CheckOneTask once for
 * each distinct task that has line-length or point data. CheckOneTask filters each user's trace
 * points by source and accuracy. It then flags every pending point within range of a trace point,
 * and finally writes the task's totals back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MapGISCitySvr_Patrol_Standard.Module;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data;
using Peldavia.MapGISCitySvr.NewPatrol;
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using CityServer.Lawer;


namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 任务到位检查
    /// </summary>
    public class TaskArriveChecker
    {
        //设置的几类巡线点的到位范围最大值
        double pr = 200;//半径 单位米
        /// <summary>
        /// Used for task points of Type 2, while pr is used for Type 1. Any other type falls back
        /// to 200 in CheckOneTask.
        /// </summary>
        double lr = 200;//宽度 单位米

        /// <summary>
        /// Overrides the two ranges from the 手持参数配置 dictionary node. If a value is missing or not
        /// numeric, it falls back to 200.
        /// </summary>
        public TaskArriveChecker()
        {
            // A failing query is swallowed, so the fields keep their 200 defaults, or whatever
            // value an earlier read already set.
            try
            {
                string sql = "";
                string errMsg = "";


                sql = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置') AND NODENAME='PointRadius'";
                string s = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
                // A failed TryParse sets pr to 0, so it is reset to 200 explicitly.
                if (!double.TryParse(s, out pr))
                    pr = 200;
                sql = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置') AND NODENAME='PolylineRadius'";
                s = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
                if (!double.TryParse(s, out lr))
                    lr = 200;
            }
            catch
            {
            }
        }
        /// <summary>
        /// 根据轨迹检查到位情况
        /// </summary>
        /// <param name="day">【0表示当日】 -1表示昨日 以此类推</param>
        /// <returns></returns>
        public ResultData<string> CheckByTrace(string day)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                result.ResultCode = 200;
                if (string.IsNullOrEmpty(day))
                    day = DateTime.Now.ToShortDateString();
                DateTime start = new DateTime();
                DateTime end = new DateTime();
                DateTime.TryParse(day, out start);
                DateTime.TryParse(day, out end);
                // The window runs from midnight of the parsed day to 23:59:59 of the same day: one
                // day is added, then one second is taken away.
                end = end.AddDays(1).AddSeconds(-1);

                ResultsEx<TaskStatisticalSum> ret = MyPlan.TaskStatisticalReport("", "", "", start.ToString(), end.ToString(), "", "", "", "", "");
                // Only the first summary's infos list is used as the task list. If there is no
                // summary or the list is empty, the method ends with a success code.
                if (ret.getMe == null || ret.getMe.Count == 0 || ret.getMe[0].infos == null || ret.getMe[0].infos.Count == 0)
                {
                    result.ResultMessage = "【" + day + "】当日没有任务";
                    return result;
                }

                result.ResultMessage = "【" + day + "】当日共" + ret.getMe[0].infos.Count + "条任务";
                List<int> finishedTask = new List<int>();
                foreach (TaskStatistical temp in ret.getMe[0].infos)
                {
                    int taskID = -1;
                    // Entries whose id is not an integer are skipped, not reported.
                    if (!int.TryParse(temp.id, out taskID))
                        continue;
                    try
                    {
                        // The report can list the same task more than once. This list makes sure
                        // each task is checked only once.
                        if (finishedTask.Contains(taskID))
                            continue;
                        // A task showing "-" for both line length and point count has nothing to
                        // measure, so it is skipped.
                        if (temp.totalLineLength == "-" && temp.totalNum == "-")
                            continue;
                        // The same day is passed as both start and end, so CheckOneTask reads the
                        // traces from that day's 00:00:00 to 23:59:59.
                        string msg = CheckOneTask(taskID, day, day).ResultMessage;
                        finishedTask.Add(taskID);
                        result.DataList.Add("【" + taskID + "】" + msg);
                    }
                    catch (Exception err)
                    {
                        // A failure in one task is recorded against that task, and the loop moves
                        // on to the rest.
                        result.DataList.Add("【" + taskID + "】" + err.Message);
                    }
                }

                // Replaces the earlier message, so the count covers only the tasks that were
                // checked, not skipped entries.
                result.ResultMessage = "【" + day + "】当日共" + finishedTask.Count + "条任务";
            }
            catch (Exception err)
            {
                result.ResultCode = -200;
                result.ResultMessage = err.Message;
            }
            return result;
        }
        /// <summary>
        /// 根据轨迹检查任务到位
        /// </summary>
        /// <param name="taskID">任务</param>
        /// <param name="start">产生坐标的开始时间，为空表示该任务的开始时间</param>
        /// <param name="end">产生坐标的结束时间，为空表示该任务的结束时间</param>
        /// <returns></returns>
        public ResultWithoutData CheckOneTask(int taskID, string start, string end)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                result.ResultCode = 200;
                string sql = "";
                string errMsg = "";
                int record = 0;
                int count = 0;
                // If no point is pending, the method returns before it reads the task or any
                // trace, and it leaves the totals unchanged.
                sql = "SELECT COUNT(*) FROM CIV_PATROL_TASK_POINT WHERE TASKID=" + taskID + " AND ISARRIVE=0";
                record = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
                if (record == 0)
                {
                    result.ResultMessage = "不存在未到位的巡线点";
                    return result;
                }
                sql = "SELECT * FROM CIV_PATROL_TASK WHERE ID=" + taskID;
                // Rows[0] throws if the task row does not exist. The outer catch turns that into a
                // -200 result.
                DataRow row = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg).Rows[0];
                DateTime taskStart = Convert.ToDateTime(row["StartTime"]);
                DateTime taskEnd = Convert.ToDateTime(row["EndTime"]);
                if (string.IsNullOrEmpty(start))
                    start = taskStart.ToShortDateString();
                // The time is added whether or not the caller gave start, so callers should pass
                // only a date.
                start += " 00:00:00";
                if (string.IsNullOrEmpty(end))
                    end = taskEnd.ToShortDateString();
                end += " 23:59:59";

                NewPatrolREST rest = new NewPatrolREST();

                // UserIDs is a comma-separated list. Commas at the ends are trimmed, and empty
                // entries are skipped below.
                string[] people = Convert.ToString(row["UserIDs"]).Trim(',').Split(',');
                foreach (string userID in people)
                {
                    if (string.IsNullOrEmpty(userID))
                        continue;
                    List<OneHisPosition> points = rest.GetPerHisPosition(userID, start, end, "", "", "", "", false, false, false).Ppoint;
                    List<string[]> validPoints = new List<string[]>();
                    foreach (OneHisPosition p in points)
                    {
                        // Each Ppoint holds several records separated by '|'. Each record is split
                        // on ',' and '_', and fields 0–2 (time, x, y), 7 (accuracy) and 8 (source)
                        // are read.
                        string[] pp = Convert.ToString(p.Ppoint).Split('|');
                        foreach (string one in pp)
                        {
                            if (string.IsNullOrEmpty(one))
                                continue;
                            string[] info = one.Split(',', '_');
                            // Records with fewer than nine fields cannot supply the source field,
                            // so they are dropped.
                            if (info.Length <= 8)
                                continue;
                            //网格+手持不计
                            if (info[8].Contains("未知") || info[8].Contains("NET"))
                                continue;
                            //定位精度不满足 大于25的精度就不要了
                            double accuracy = Convert.ToDouble(info[7]);
                            // Only accuracies strictly between 0 and 25 pass. For example, 12.5 is
                            // kept, while 25 and 0 are rejected. A non-numeric value throws and
                            // ends the whole task check.
                            if (accuracy <= 0 || accuracy >= 25)
                                continue;
                            validPoints.Add(new string[] { info[0], info[1], info[2] });
                        }
                    }
                    if (validPoints.Count == 0)
                        continue;
                    //有效点中 已到部分或者全部到位

                    //获取该任务 目前的所有巡线点
                    sql = "SELECT * FROM CIV_PATROL_TASK_POINT WHERE TASKID=" + taskID + " AND ISARRIVE=0";
                    // The pending points are queried again for each user, so points already marked
                    // by an earlier user in this run are left out.
                    DataTable points2 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                    if (points2 == null || points2.Rows.Count == 0)
                    {
                        continue;
                    }

                    foreach (string[] one in validPoints)
                    {
                        string time = one[0];
                        double x = Convert.ToDouble(one[1]);
                        double y = Convert.ToDouble(one[2]);
                        DateTime onet = DateTime.Now;
                        if (!DateTime.TryParse(time, out onet))
                            continue;
                        // Trace points must also lie inside the task's own start and end times,
                        // not only the query window.
                        if (onet < taskStart || onet > taskEnd)
                            continue;
                        foreach (DataRow pointRow in points2.Rows)
                        {
                            // Matches the flag set in memory after each update, so a point is
                            // marked at most once even when several trace points are in range.
                            if (Convert.ToString(pointRow["IsArrive"]) == "1")
                                continue;
                            string[] position = Convert.ToString(pointRow["Position"]).Split(',');//X,Y
                            double pointX = Convert.ToDouble(position[0]);
                            double pointY = Convert.ToDouble(position[1]);
                            // This is a straight-line distance on the raw coordinates. For
                            // example, a point at (100,100) and a trace at (220,260) give dx 120,
                            // dy 160 and a distance of 200. With the default range of 200, that
                            // counts as arrived, because only a greater distance is rejected.
                            double dis = Math.Sqrt(Math.Pow(pointX - x, 2) + Math.Pow(pointY - y, 2));
                            double rangeDistance = 200;
                            switch (Convert.ToString(pointRow["Type"]))
                            {
                                case "1":
                                    rangeDistance = pr;
                                    break;
                                case "2":
                                    rangeDistance = lr;
                                    break;
                            }
                            if (dis > rangeDistance)
                                continue;
                            int arriveMan;
                            // ArriveMan is numeric, so a user ID that is not an integer cannot be
                            // recorded. Its matches are skipped.
                            if (!int.TryParse(userID, out arriveMan))
                                continue;
                            //到位
                            sql = "UPDATE CIV_PATROL_TASK_POINT SET IsArrive=1,ArriveMan=" + arriveMan + ",ArriveTime='" + time.Replace("'", "''") + "' WHERE ID=" + pointRow["ID"];
                            record = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                            if (record > 0)
                            {
                                // The update changes only the database, so the in-memory row is
                                // flagged too, which keeps later trace points from matching it
                                // again.
                                pointRow["IsArrive"] = 1;//用于后续计算
                                // count adds up the successful updates across all users, and it
                                // feeds the final message.
                                count++;
                            }
                        }
                    }
                }
                //汇总
                sql = "SELECT COUNT(*) FROM CIV_PATROL_TASK_POINT WHERE TASKID=" + taskID + " AND ISARRIVE=1 AND Type=1";
                // ArriveSum is the total of arrived Type 1 points, including points arrived before
                // this run.
                string pointCount = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
                sql = "SELECT SUM(LENTH) FROM CIV_PATROL_TASK_POINT WHERE TASKID=" + taskID + " AND ISARRIVE=1 AND TYPE=2";
                string pipeLenth = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
                // If no arrived Type 2 points exist, SUM gives NULL, which converts to an empty
                // string. PipeLenth is then left out of the update, so its old value stays.
                sql = "UPDATE CIV_PATROL_TASK SET ArriveSum=" + (string.IsNullOrEmpty(pointCount) ? "0" : pointCount)
                    + (string.IsNullOrWhiteSpace(pipeLenth) ? "" : ",PipeLenth=" + pipeLenth)
                    + " WHERE ID=" + taskID;
                record = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                if (count > 0)
                    result.ResultMessage = "复查完成,更新" + count + "个到位点";
                else
                    result.ResultMessage = "复查完成,未更新到位点";
            }
            catch (Exception err)
            {
                result.ResultCode = -200;
                result.ResultMessage = err.Message;
            }
            return result;
        }
    }
}
