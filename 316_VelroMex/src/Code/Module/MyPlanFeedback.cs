/*
 * Reads the feedback item definitions for plan types and records a task's submitted feedback.
 * GetFbGroupByType builds a query on PATROL_FBBASEINFO, optionally filtered through the IN list
 * that BuildInList produces, and maps each row to a FeedBackItem. FeedBack takes the task id,
 * equipment fields, flag and feedback time from the submitted items. It batches one insert per
 * plain item into a single multi-statement call and passes media items to FeedbackMediaOper, then
 * may run the IsFeedback stored procedure. A 200 result makes the finally block call
 * MyPlanState.UpdateStateSum for the task, and both paths use EscapeSql for string literals.
 */
using System;
using System.Data;
using System.Linq;
using VelroMex.Code.Entity.FeedBack;
using System.Collections.Generic;
using VelroMex.Code.Entry.Common;
using VelroMex.Code.Helper.DataHelper;
using VelroMex.Code.Helper.CommHelper;

using Robot;
using CityServer.Lawer;
using System.Data.Common;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 计划反馈
    /// </summary>
    class MyPlanFeedback
    {
        /// <summary>
        /// Returns code -1004 with the database error text when the query fails, otherwise 200 with
        /// one FeedBackItem per row.
        /// </summary>
        public ResultData<FeedBackItem> GetFbGroupByType(string PatrolTypeList)
        {
            ResultData<FeedBackItem> result = new ResultData<FeedBackItem>();

            string strSql = "";
            string strEr = "";
            strSql += "SELECT * FROM PATROL_FBBASEINFO";
            // A null or empty list adds no filter, so every plan type is returned.
            strSql += string.IsNullOrEmpty(PatrolTypeList) ? "" : " WHERE PLANTYPEID IN (" + BuildInList(PatrolTypeList) + ")";
            // Sorts by ORDERID then ID only when that column exists. The out parameter of the
            // query below overwrites strEr, so only the query's own error decides failure.
            strSql += DatabaseHelper.Instance.ExistColumn("PATROL_FBBASEINFO", "ORDERID",ref strEr) ? " ORDER BY ORDERID,ID" : " ORDER BY ID";


            DataTable dv = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strEr);
            if (dv == null || strEr != "")
            {
                result.ResultCode = -1004;
                result.ResultMessage = "获取反馈项失败,可能原因：" + strEr;
                return result;
            }

            // The MUST column is optional, and without it every item reads as not required.
            bool isColumnMust = dv.Columns.Contains("MUST");

            foreach (DataRow dr in dv.Rows)
            {
                FeedBackItem fbi = new FeedBackItem();
                fbi.PlanTypeID = Convert.ToString(dr["PLANTYPEID"]);
                fbi.FeedbackDesc = Convert.ToString(dr["FB_DESC"]);
                fbi.FeedbackType = Convert.ToString(dr["FB_TYPE"]);
                fbi.FeedbackGroup = Convert.ToString(dr["FB_GROUP"]);
                // Flags are compared as strings, so a numeric 1 gives "1" and true, while DBNull
                // converts to "" and gives false.
                fbi.IsTrigger = Convert.ToString(dr["ISTRIGGER"]) == "1";
                fbi.TrigCondition = Convert.ToString(dr["TRIG_CONDITION"]);
                fbi.IsMust = isColumnMust ? Convert.ToString(dr["MUST"]) == "1" : false;

                result.DataList.Add(fbi);
            }
            result.ResultCode = 200;
            result.ResultMessage = "";
            return result;
        }

        /// <summary>
        /// Returns -3001 for no items, -1001 when the inserts fail or nothing was stored, -1002 on
        /// any exception, -1003 when the status procedure returns 0 or less, and 200 otherwise.
        /// </summary>
        public ResultWithoutData FeedBack(List<FeedItem> items)
        {
            ResultWithoutData result = new ResultWithoutData();

            string strTaskId = "";

            try
            {
                string strSql = "";
                string strEq = "";
                string strEt = "";
                string strFlag = "";

                if (items == null || items.Count == 0)
                {
                    result.ResultCode = -3001;
                    result.ResultMessage = "无反馈内容或反馈内容丢失";
                    return result;
                }

                string strEr = "";

                // These keys count only with Type "0". If a key repeats, the last value wins.
                foreach (FeedItem item in items)
                {
                    if (item.Name == "TASKID" && item.Type == "0")
                        strTaskId = item.Value;
                    else if (item.Name == "EQUIPTYPE" && item.Type == "0")
                        strEq = item.Value;
                    else if (item.Name == "EQUIPENTITY" && item.Type == "0")
                        strEt = item.Value;
                }


                int iResult = 0;
                string feedTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The feedbacktime item is removed so it is not also inserted as a result row.
                FeedItem fi = items.Find(i => i.Name == "feedbacktime" && i.Type == "0");
                if (fi != null)
                {
                    feedTime = fi.Value;
                    items.Remove(fi);
                }


                DateTime dtTemp = DateTime.Now;
                // An unparsable time keeps the current time from dtTemp. ConvertDate then makes
                // the date text that goes into the insert without quotes.
                try
                {
                    dtTemp = Convert.ToDateTime(feedTime);
                }
                catch
                { }
                feedTime = DatabaseHelper.Instance.Oper.ConvertDate(dtTemp);

                //放媒体文件
                List<FeedItem> picList = new List<FeedItem>();

                // TASKID must be numeric: Convert.ToInt32 on an empty or non-numeric id throws,
                // which the outer catch turns into -1002.
                foreach (FeedItem item in items)
                {
                    // Media needs Type "2" and a non-empty value. A Type "2" item with an empty
                    // value is inserted as an ordinary row.
                    if (item.Type == "2" && !string.IsNullOrEmpty(item.Value))
                    {
                        picList.Add(item);
                    }
                    else
                    {
                        // TASKID is skipped whatever its Type, and FLAG is kept for the media
                        // step, not inserted. EQUIPTYPE and EQUIPENTITY items still become rows.
                        if (item.Name == "TASKID")
                        {
                            continue;
                        }
                        if (item.Name == "FLAG")
                        {
                            strFlag = item.Value;
                            continue;
                        }
                        //插反馈表
                        strSql += "insert into PATROL_FBRESULTS(TaskID,FB_TIME,FB_DESC,FB_VALUE) values("
                           + Convert.ToInt32(strTaskId) + "," + feedTime + ",'" + EscapeSql(item.Name) + "','" + EscapeSql(item.Value) + "');";
                    }
                }

                // All inserts run in one call, and a negative count or any error text counts as
                // failure.
                iResult = DatabaseHelper.Instance.ExecuteNonQueryMul(strSql, ref strEr);
                if (iResult < 0 || strEr != "")
                {
                    result.ResultCode = -1001;
                    result.ResultMessage = "插入反馈项失败";
                    return result;
                }
                else
                {
                    //处理多媒体
                    FeedbackMediaOper fmo = new FeedbackMediaOper();
                    fmo.TaskID = strTaskId;
                    fmo.FeedBackTime = feedTime;
                    fmo.pics = picList;
                    fmo.Flag = strFlag;
                    // Media are saved before the row count is checked.
                    string folder = fmo.Save();

                    // Continues only if some row was inserted or media were present.
                    if (iResult > 0 || picList.Count > 0)
                    {
                        // The stored procedure runs only when an equipment entity was sent.
                        if (!string.IsNullOrWhiteSpace(strEt))
                        {
                            List<DbParameter> paramList = new List<DbParameter>();
                            paramList.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("itaskid"));
                            paramList.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("ietype", 50));
                            paramList.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("ientity", 50));
                            paramList[0].Value = strTaskId;
                            paramList[1].Value = strEq;
                            paramList[2].Value = strEt;

                            // The procedure's result is cast to Int16, and only a positive value
                            // counts as success.
                            Int16 ret = (Int16)DatabaseHelper.Instance.ParameterExecuteNoQuery("IsFeedback", paramList, System.Data.CommandType.StoredProcedure);
                            if (ret > 0)
                            {
                                result.ResultCode = 200;
                                result.ResultMessage = "计划反馈成功";
                                return result;
                            }
                            else
                            {
                                result.ResultCode = -1003;
                                result.ResultMessage = "修改任务反馈状态失败";
                                return result;
                            }
                        }
                        else
                        {
                            result.ResultCode = 200;
                            result.ResultMessage = "计划反馈成功";
                            return result;
                        }
                    }
                    else
                    {
                        result.ResultCode = -1001;
                        result.ResultMessage = "插入反馈项失败";
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                result.ResultCode = -1002;
                result.ResultMessage = "反馈失败，可能原因：\n" + e.Message;
                return result;
            }
            finally
            {
                //在没报错的情况下计数
                if (result.ResultCode == 200 && !string.IsNullOrEmpty(strTaskId))
                {
                    // This runs after every return and counts only a 200 result that carries a
                    // task id.
                    MyPlanState.UpdateStateSum(Convert.ToInt32(strTaskId));
                }
            }
        }

        /// <summary>
        /// Doubles single quotes for SQL string literals, so O'Neil becomes O''Neil, and null
        /// becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list into literals for an IN clause, so " 007 , 'a''b', c" gives
        /// "7,'a''b','c'".
        /// </summary>
        private static string BuildInList(string list)
        {
            List<string> parts = new List<string>();
            foreach (string raw in list.Split(','))
            {
                string p = raw.Trim();
                long n;
                // Numbers are written back from the parsed long, which drops spaces and leading
                // zeros.
                if (long.TryParse(p, out n))
                {
                    parts.Add(n.ToString());
                }
                else
                {
                    // Strips existing quotes and undoes doubled quotes so the value is not escaped
                    // twice, as 'a''b' becomes a'b and then 'a''b' again.
                    if (p.Length >= 2 && p.StartsWith("'") && p.EndsWith("'"))
                        p = p.Substring(1, p.Length - 2).Replace("''", "'");
                    parts.Add("'" + EscapeSql(p) + "'");
                }
            }
            return string.Join(",", parts);
        }
    }
}
