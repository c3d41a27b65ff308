/*
 * Records GPS problem reports for a patrol user in PATROLHISTORY. Both methods follow the same
 * steps: they find the user's latest PATROLTIME within today, then either insert a fresh row
 * stamped now or update that latest row. The row gets ERRORTYPE -10 for a lost signal or -20 for a
 * closed GPS, and its PATROLTIME moves to now. ResultCode 200 is set only when a row changed; any
 * exception becomes -100 with its message.
 */
using System;
using CityServer.Lawer;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using SyraTix.Code.Entity;
using Robot;

namespace SyraTix.Module
{
    internal class GPSState
    {
        /// <summary>
        /// 上报GPS信号消失状态
        /// </summary>
        public ResultWithoutData ReportGPSSignalException(int userId)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                // Today's window runs from local midnight up to, but not including, the next
                // midnight. The bounds are built as strings, parsed back with Convert.ToDateTime
                // and rendered through Oper.ConvertDate in the database's own date syntax.
                string todayBegin = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                string tomorrowBegin = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00";
                string sql = "select MAX(PATROLTIME) from PATROLHISTORY where PATROLTIME>=" + DatabaseHelper.Instance.Oper.ConvertDate(Convert.ToDateTime(todayBegin))
                                + " and PATROLTIME<" + DatabaseHelper.Instance.Oper.ConvertDate(Convert.ToDateTime(tomorrowBegin)) + " and PATROLERID=" + userId;
                // MAX over no matching rows yields DBNull, whose ToString is empty, and that
                // selects the insert branch.
                string PATROLTIME = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();
                string strSQL = "";
                int rowAffect = 0;
                if (string.IsNullOrWhiteSpace(PATROLTIME))
                {
                    // The new row has zero distance and zero coordinates; only the user, the
                    // current time and the error type carry data.
                    strSQL = "insert into PATROLHISTORY(PATROLERID,PATROLTIME,TRACEDISTANCE,LASTX,LASTY,ERRORTYPE) values({0},{1},0,0,0,-10)";
                    strSQL = string.Format(strSQL, userId, DatabaseHelper.Instance.Oper.ConvertDate(DateTime.Now));
                    rowAffect = DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
                }
                else
                {
                    // The update finds the row by the exact time text read back. The new time is
                    // written as a quoted yyyy-MM-dd HH:mm:ss literal, not through ConvertDate as
                    // in the insert.
                    strSQL = "update PATROLHISTORY set ERRORTYPE = -10, PATROLTIME='{0}' where PATROLERID=" + userId + " and PATROLTIME='" + PATROLTIME + "'";
                        strSQL = string.Format(strSQL, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    rowAffect = DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
                }
                // If no row changed, ResultCode and ResultMessage keep the values
                // ResultWithoutData was constructed with.
                if (rowAffect > 0)
                {
                    result.ResultCode = 200;
                    result.ResultMessage = "设置GPS信号异常状态成功";
                }
            }
            catch (Exception e)
            {
                result.ResultCode = -100;
                result.ResultMessage = e.Message;

            }
            return result;
        }
        /// <summary>
        /// 上报GPS关闭状态
        /// </summary>
        public ResultWithoutData ReportGPSClose(int userId)
        {
            // Same flow as ReportGPSSignalException; only the ERRORTYPE value -20 and the success
            // message differ.
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string todayBegin = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                string tomorrowBegin = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00";
                string sql = "select MAX(PATROLTIME) from PATROLHISTORY where PATROLTIME>=" + DatabaseHelper.Instance.Oper.ConvertDate(Convert.ToDateTime(todayBegin))
                                + " and PATROLTIME<" + DatabaseHelper.Instance.Oper.ConvertDate(Convert.ToDateTime(tomorrowBegin)) + " and PATROLERID=" + userId;
                string PATROLTIME = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();
                string strSQL = "";
                int rowAffect = 0;
                if (string.IsNullOrWhiteSpace(PATROLTIME))
                {
                    strSQL = "insert into PATROLHISTORY(PATROLERID,PATROLTIME,TRACEDISTANCE,LASTX,LASTY,ERRORTYPE) values({0},{1},0,0,0,-20)";
                    strSQL = string.Format(strSQL, userId, DatabaseHelper.Instance.Oper.ConvertDate(DateTime.Now));
                    rowAffect = DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
                }
                else
                {
                    // The new PATROLTIME becomes the day's latest, so a later report in the same
                    // day updates this same row again.
                    strSQL = "update PATROLHISTORY set ERRORTYPE = -20, PATROLTIME='{0}' where PATROLERID=" + userId + " and PATROLTIME='" + PATROLTIME + "'";
                    strSQL = string.Format(strSQL, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    rowAffect = DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
                }
                if (rowAffect > 0)
                {
                    result.ResultCode = 200;
                    result.ResultMessage = "设置GPS状态为关闭成功";
                }
            }
            catch (Exception e)
            {
                result.ResultCode = -100;
                result.ResultMessage = e.Message;

            }
            return result;
        }
    }
}
