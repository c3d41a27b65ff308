/*
 * Marks patrol checkpoints as reached by comparing a patroller's recorded trace points with the
 * checkpoints of the task's path. CheckByTrace selects task units whose time span covers the first
 * second of a given day and whose ISARRIVE still holds a "0". It then runs CheckOneTask on each
 * with that whole day as the window. CheckOneTask reads the task with its path's PATHRANGE and
 * parses the patroller's PATROLHISTORY traces. It sets a checkpoint's flag to "1" when any trace
 * point lies within 100 units of it and writes the changed flag list back.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
using SyraTix;
using System.Text.RegularExpressions;
using MelveTec.WorkFlowDotNet.Utility;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 轨迹文件检查巡查员是否到位的类
    /// </summary>
    public class TaskArriveChecker
    {
        public TaskArriveChecker()
        {
            // Both radii default to 20. They are replaced from the PointRadius and PolylineRadius
            // entries under 手持参数配置 when these parse as doubles; a database error keeps the
            // defaults.
            pr = 20.0;
            lr = 20.0;
            try
            {
                string dataCount = "";
                string strsql = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置') AND NODENAME='PointRadius'";
                string strRadius1 = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(strsql, ref dataCount));
                // TryParse sets the field to 0 when it fails, so the fallback has to restore 20.
                if (!double.TryParse(strRadius1, out pr))
                    pr = 20.0;
                strsql = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置') AND NODENAME='PolylineRadius'";
                string strRadius2 = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(strsql, ref dataCount));
                if (!double.TryParse(strRadius2, out lr))
                    lr = 20.0;
            }
            catch { }
        }
        private double pr;
        private double lr;

        //V1.1
        public ResultData<string> CheckByTrace(string day)
        {
            //0-获取指定日期的总任务量，没有任何巡检任务就直接退出
            //10-依照任务时间去选取巡检历史记录
            //20-计算到位点
            //30-保存到位点
            //90-任何过程中没有结果时正常退出、存在异常依然返回最新代码

//10-获取指定日期的总任务量，没有任何巡检任务就直接退出
            ResultData<string> sReturn = new ResultData<string>();
            try
            {
                sReturn.ResultCode = 200;
                // An empty day means today in the server's short date format. An unparsable day
                // leaves dt at DateTime's default value, and that date is what gets queried.
                if (string.IsNullOrEmpty(day)) day = DateTime.Now.ToShortDateString();
                DateTime dt = new DateTime();
                DateTime.TryParse(day, out dt);
                // A task counts for the day when that day's 00:00:01 lies between TASKSTART and
                // TASKEND and ISARRIVE still contains a 0. The date text follows the server
                // culture, so the database must read that format.
                string sql = "SELECT TASK_ID FROM PATROL_TASKUNIT WHERE '" + dt.ToShortDateString() + " 00:00:01' BETWEEN TASKSTART AND TASKEND AND ISARRIVE LIKE '%0%'";
                string msg = "";
                DataTable ldt = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg);
                if (ldt == null || ldt.Rows.Count == 0)
                {
                    sReturn.ResultMessage = "【" + day + "】当日没有任务";
                    return sReturn;
                }
                sReturn.ResultMessage = "【" + day + "】当日共" + ldt.Rows.Count + "条任务";
                //20-依据日期去获取轨迹点信息
                //30-依次计算并保存到位点
                foreach (DataRow dr in ldt.Rows)
                {
                    // Each task's failure is caught on its own and recorded in DataList, so the
                    // remaining tasks still run and ResultCode stays 200.
                    try
                    {
                        // The trace window covers the whole of that day.
                        string checkMsg = CheckOneTask(Convert.ToInt32(dr["TASK_ID"]), dt.ToString("yyyy-MM-dd") + " 00:00:00", dt.ToString("yyyy-MM-dd") + " 23:59:59").ResultMessage;
                        sReturn.DataList.Add("【" + dr["TASK_ID"] + "】" + checkMsg);
                    }
                    catch (Exception ex)
                    {
                        sReturn.DataList.Add("【" + dr["TASK_ID"] + "】" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                sReturn.ResultCode = -200;
                sReturn.ResultMessage = ex.Message;
            }
            return sReturn;
        }

        /// <summary>
        /// 检查一个任务的到位点V1.1
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public ResultWithoutData CheckOneTask(int taskID, string start, string end)
        {
            ResultWithoutData sReturn = new ResultWithoutData();
            try
            {
                sReturn.ResultCode = 200;
                string strSql = "";
                string msg = "";
                int ret = 0;
                int checkCount = 0;
                strSql = "SELECT T.*,L.PATHRANGE FROM\r\n                        PATROL_TASKUNIT T, PATROL_PLANFLOW F, PATROL_PLANTBL B, PATROL_PLANTYPE P, PATROL_PLANPATH L\r\n                        WHERE T.PLANFLOWID = F.ID AND F.PLAN_ID = B.ID AND B.PLANTYPEID = P.ID AND B.PATHID = L.ID\r\n                        AND T.TASK_ID = " + taskID;
                // Rows[0] throws when the task, or any of its plan-flow, plan, plan-type or path
                // rows, is missing. This gives -200 with the exception message.
                DataRow drTask = DatabaseHelper.Instance.ExecuteDataTable(strSql, out msg).Rows[0];
                // A blank start or end falls back to the task's own TASKSTART or TASKEND.
                if(string.IsNullOrEmpty(start))start = Convert.ToDateTime(drTask["TASKSTART"]).ToString("yyyy-MM-dd HH:mm:ss");
                if(string.IsNullOrEmpty(end))end = Convert.ToDateTime(drTask["TASKEND"]).ToString("yyyy-MM-dd HH:mm:ss");
                string userid = Convert.ToString(drTask["USERID"]);
                // A task without a patroller, without history rows or without trace points returns
                // 200 with no message.
                if(string.IsNullOrEmpty(userid))return sReturn;
                int ipatrolerID = Convert.ToInt32(userid);
                strSql = "SELECT * FROM PATROLHISTORY WHERE PATROLERID=" + ipatrolerID + " AND PATROLTIME BETWEEN '" + start.Replace("'", "''") + "' AND '" + end.Replace("'", "''") + "' ORDER BY PATROLTIME";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out msg);
                if(dt == null || dt.Rows.Count == 0)return sReturn;
                List<string[]> listTrace = new List<string[]>();
                foreach (DataRow dr in dt.Rows)
                {
                    // tracestr holds entries split by '|'. Each entry splits on ',' or '_' into
                    // time, X and Y, so "T,120.5,30.2|" gives one point. An entry with fewer than
                    // three parts throws.
                    string trace = Convert.ToString(dr["tracestr"]);
                    string[] arrTrace = trace.Split('|');
                    foreach (string item in arrTrace)
                    {
                        if (string.IsNullOrEmpty(item))//末尾位置会有一个|，会产生一个空数组
                        {
                            continue;
                        }
                        string[] properties = item.Split(',', '_');
                        listTrace.Add(new string[] { properties[0], properties[1], properties[2] });
                    }
                }
                if(listTrace.Count == 0)return sReturn;
                //取任务状态变量
                string sIsArrive = Convert.ToString(drTask["ISARRIVE"]);
                string PathRange = Convert.ToString(drTask["PATHRANGE"]);
                // ISARRIVE holds one comma-separated flag per checkpoint, in the same order as the
                // [x,y] pairs of PATHRANGE.
                string[] arrIsArrive = sIsArrive.Split(',');
                List<string> listPathRangeRun = new List<string>();
                // Each bracketed pair in PATHRANGE becomes "x,y", so "[1,2][3,4]" gives "1,2" and
                // "3,4".
                MatchCollection ms = Regex.Matches(PathRange, @"\[(.*?),(.*?)\]");
                if (ms.Count > 0)
                {
                    foreach (Match m in ms)
                    {
                        listPathRangeRun.Add(m.Groups[0].Value.Replace("[", "").Replace("]", ""));
                    }
                }
                foreach (string[] trace in listTrace)
                {
                    //每一个轨迹点
                    string triceTime = trace[0];
                    double triceX = Convert.ToDouble(trace[1]);
                    double triceY = Convert.ToDouble(trace[2]);
                    for (int i = 0; i < listPathRangeRun.Count; i++)
                    {
                        //轨迹点跑每一个到位点
                        if (i >= arrIsArrive.Length || arrIsArrive[i] == "1")
                        {
                            //已到位的，不需要计算
                            continue;
                        }
                        //数据库轨迹点
                        string[] arrTriceStation = listPathRangeRun[i].Split(',');
                        double stationX = Convert.ToDouble(arrTriceStation[0]);
                        double stationY = Convert.ToDouble(arrTriceStation[1]);
                        // Plain Euclidean distance in the coordinates' own units. For example,
                        // checkpoint (0,0) and trace (60,80) are exactly 100 apart and count as
                        // reached.
                        double juli = Math.Sqrt(Math.Pow(stationX - triceX, 2) + Math.Pow(stationY - triceY, 2));
                        double radius = 100;
                        if (juli <= radius)
                        {
                            //在误差范围之内了
                            arrIsArrive[i] = "1";
                            checkCount++;
                        }
                    }

                }
                // Only a change triggers the UPDATE. The joined flags keep their original count,
                // so "0,0,1" may become "1,0,1".
                if (checkCount > 0)
                {
                    sIsArrive = string.Join(",", arrIsArrive);
                    strSql = "UPDATE PATROL_TASKUNIT SET ISARRIVE='" + sIsArrive + "' WHERE TASK_ID=" + taskID;
                    ret = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref msg);
                    sReturn.ResultMessage = "复查完成，更新" + checkCount + "个到位点";
                }
                else sReturn.ResultMessage = "复查完成，未更新到位点";
            }
            catch (Exception ex)
            {
                sReturn.ResultCode = -200;
                sReturn.ResultMessage = ex.Message;
            }
            return sReturn;
        }
    }
}
