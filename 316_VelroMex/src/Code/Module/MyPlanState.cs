/*
 * Works with patrol task units in PATROL_TASKUNIT. It counts a user's open tasks whose time window
 * contains the current database time, marks a task read, and records arrival at one point of a
 * task. Each public method reports failures through a result object with a code and message rather
 * than throwing. ISARRIVE holds a comma-separated list of single-character flags, one per point.
 * ReportArrived sets one flag, then calls UpdateStateSum to recompute the ARRIVE, ARRIVESUM,
 * FEEDBACK and FEEDBACKSUM summary columns from the ISARRIVE and ISFEEDBACK lists.
 */
using System;
using System.Linq;
using System.Web;
using Robot;
using CityServer.Lawer;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 我的任务
    /// </summary>
    class MyPlanState
    {
        /// <summary>
        /// 获取任务数量
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>任务数量</returns>
        public ResultData<int> GetTaskNum(string UserID)
        {
            // Every path adds exactly one value to DataList, and that value is 0 on failure, so
            // callers can always read DataList[0].
            ResultData<int> res = new ResultData<int>();
            string errMsg = "";
            // An empty or whitespace ID is reported as not logged in, which is separate from the
            // non-numeric case below.
            if (string.IsNullOrWhiteSpace(UserID))
            {
                res.ResultCode = (int)CustomErrorCode.UserNotLogin;
                res.ResultMessage = CustomErrorCode.UserNotLogin.ToEnumDescription();
                res.DataList.Add(0);
                return res;
            }
            long userIdValue;
            // This parse only checks that UserID is numeric. The UserID string itself is what gets
            // concatenated into the SQL.
            if (!long.TryParse(UserID, out userIdValue))
            {
                res.ResultCode = (int)CustomErrorCode.Error;
                res.ResultMessage = "获取任务数量失败";
                res.DataList.Add(0);
                return res;
            }
            string sql = "";
            // Counts tasks whose state is 0 or NULL, whose start is at or before now, and whose
            // end is strictly after now. GetDbSystemDate is inserted as SQL text, so the database
            // clock decides what "now" is.
            sql = "select count(TASK_ID) from PATROL_TASKUNIT where (TASKSTATE = 0 or TASKSTATE is null) " +
                "and TASKSTART <= " + DatabaseHelper.Instance.Oper.GetDbSystemDate() + " and TASKEND > " + DatabaseHelper.Instance.Oper.GetDbSystemDate() + " and USERID = " + UserID;
            try
            {
                int num = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
                // Success needs both a non-negative count and an empty error message. A null
                // scalar converts to 0.
                if (num >= 0 && errMsg == "")
                {
                    res.ResultCode = 0;
                    res.ResultMessage = "";
                    res.DataList.Add(num);
                }
                else
                {
                    res.ResultCode = (int)CustomErrorCode.UpdateFail;
                    res.ResultMessage = "获取任务数量失败";
                    res.DataList.Add(0);
                }
                return res;
            }
            catch (Exception)
            {
                // Conversion or database exceptions are reported as a generic error with a count
                // of 0.
                res.ResultCode = (int)CustomErrorCode.Error;
                res.ResultMessage = "获取任务数量失败";
                res.DataList.Add(0);
                return res;
            }
        }

        /// <summary>
        /// 标记已读
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <returns>执行结果</returns>
        public ResultWithoutData SetTaskRead(string TaskID)
        {
            ResultWithoutData res = new ResultWithoutData();
            string errMsg = "";
            // The SQL is built before validation, but it only runs once TaskID has passed the
            // numeric check below.
            string sql = "update PATROL_TASKUNIT set IsRead = 1 where Task_ID = " + TaskID;
            long taskIdValue;
            if (string.IsNullOrWhiteSpace(TaskID) || !long.TryParse(TaskID, out taskIdValue))
            {
                res.ResultCode = (int)CustomErrorCode.ParameterNotRight;
                res.ResultMessage = "请先选择任务";
                return res;
            }
            // Success needs at least one updated row, so an unknown task ID gives UpdateFail.
            int row = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (row > 0 && errMsg == "")
            {
                res.ResultCode = 0;
                res.ResultMessage = "";
            }
            else
            {
                res.ResultCode = (int)CustomErrorCode.UpdateFail;
                res.ResultMessage = "标记任务已读";
            }
            return res;
        }

        /// <summary>
        /// 巡视管理-上报点位到位
        /// </summary>
        /// <param name="TaskID">任务ID</param>
        /// <param name="Index">设备索引</param>
        /// <returns></returns>
        public ResultWithoutData ReportArrived(int TaskID,int Index)
        {
            ResultWithoutData rs = new ResultWithoutData();
            try
            {
                // Only negative IDs are rejected here; 0 passes.
                if (TaskID < 0)
                {
                    rs.ResultCode = (int)CustomErrorCode.ParameterNotRight;
                    rs.ResultMessage = "无效任务ID";
                    return rs;
                }
                // Index is the zero-based position in the ISARRIVE list, and only positions 0 to 9
                // can be marked.
                if (Index < 0|| Index> 9)
                {
                    rs.ResultCode = (int)CustomErrorCode.ParameterNotRight;
                    rs.ResultMessage = "无效设备索引";
                    return rs;
                }
                string errMsg = "";
                string sql = "";
                int result = -1;
                //先取得状态集
                sql = "select ISARRIVE from PATROL_TASKUNIT where Task_ID=" + TaskID;
                // Example: "0,0,1" splits into three entries. A NULL column becomes one empty
                // entry, so only Index 0 works. An index past the stored length throws, and the
                // catch reports the exception message.
                string[] infoarry = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql)).Split(',');
                // Example: "0,0,1" with Index 1 becomes "0,1,1". Setting a flag that is already
                // set still writes the row and counts as success.
                infoarry[Index] = "1";                
                result = DatabaseHelper.Instance.ExecuteNonQuery("UPDATE PATROL_TASKUNIT SET ISARRIVE='" + string.Join(",", infoarry) + "' where Task_ID=" + TaskID, out errMsg);                
                if (result > 0 && errMsg == "")
                {
                    rs.ResultCode = (int)CustomErrorCode.ExecSucess;
                    rs.ResultMessage = "到位成功";
                    return rs;
                }
                else
                {
                    rs.ResultCode = (int)CustomErrorCode.UpdateFail;
                    rs.ResultMessage = "到位失败";
                    return rs;
                }                
            }
            catch (Exception ex)
            {
                rs.ResultCode = (int)CustomErrorCode.Error;
                rs.ResultMessage = ex.Message;
                return rs;
            }
            finally
            {
                // The summary is refreshed only after success, so early returns and failures leave
                // it as it was. If UpdateStateSum throws here, that exception leaves the method
                // and the result is lost.
                if (rs.ResultCode == (int)CustomErrorCode.ExecSucess)
                {
                    UpdateStateSum(TaskID);
                }
            }
        }

        /// <summary>
        /// 更新状态统计
        /// </summary>
        /// <param name="taskID">任务ID</param>
        public static void UpdateStateSum(int taskID)
        {
            // ARRIVESUM and FEEDBACKSUM count the characters left after removing commas, which is
            // the number of flags. ARRIVE and FEEDBACK count the '1' flags, because each '1'
            // replaced by '1_' adds one character. Example: "1,0,1" gives ARRIVESUM 3 and ARRIVE
            // 2. SUM adds across rows that share the TASK_ID. UPDATE ... FROM and LEN are SQL
            // Server syntax.
            string sql = "UPDATE PATROL_TASKUNIT SET ARRIVE = T2.ARRIVE, ARRIVESUM = T2.ARRIVESUM, FEEDBACK = T2.FEEDBACK, FEEDBACKSUM = T2.FEEDBACKSUM " +
                "FROM PATROL_TASKUNIT T1," +
                    "(SELECT TASK_ID,SUM(LEN(REPLACE(ISARRIVE, ',', ''))) AS ARRIVESUM,SUM(LEN(REPLACE(ISFEEDBACK, ',', ''))) AS FEEDBACKSUM,SUM(LEN(REPLACE(ISARRIVE, '1', '1_')) - LEN(ISARRIVE)) AS ARRIVE,SUM(LEN(REPLACE(ISFEEDBACK, '1', '1_')) - LEN(ISFEEDBACK)) AS FEEDBACK " +
                        "FROM PATROL_TASKUNIT " +
                        "WHERE TASK_ID = " + taskID + " " +
                        "GROUP BY TASK_ID) T2 " +
                 "WHERE T1.TASK_ID = T2.TASK_ID";
            // The number of affected rows is not checked.
            DatabaseHelper.Instance.ExecuteNonQuery(sql);
        }
    }
}
