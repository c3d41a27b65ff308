/*
 * Reads and updates PATROLHISTORY rows, where each row holds one patroller's trace text, distance
 * and last coordinates for a day. The GetLastReportTime overloads return the latest PATROLTIME
 * overall or within the report's calendar day, and fall back to MobileTrace.EMPTY_DATETIME_VALUE
 * when nothing is found. Both UpdatePatrolHistory overloads insert a new row when there is no
 * earlier record, and otherwise append the trace text with UPDATETEXT and move PATROLTIME and
 * LASTX/LASTY forward in one transaction, returning 1 on success and 0 on failure. The second
 * overload finds its row by the exact previous PATROLTIME, so callers pass the value
 * GetLastReportTime(userId, reportTime) returned.
 */
using System;
using System.Collections.Generic;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Data;
using System.Collections;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public class PatrolHistoryOper
    {
        /// <summary>
        /// Used by the single-argument GetLastReportTime and the TracePoint overload of
        /// UpdatePatrolHistory; the other two methods use DatabaseHelper.Instance.
        /// </summary>
        private static readonly DatabaseHelper database = DatabaseHelper.PatrolInstance;

        /// <summary>
        /// 取得人员最近上报时间
        /// </summary>
        /// <param name="userId">人员ID</param>
        /// <returns></returns>
        public static DateTime GetLastReportTime(int userId)
        {
            DateTime dtLastReportDateTime;
            string sqlCmd = string.Format("SELECT MAX(PATROLTIME) FROM PATROLHISTORY WHERE PATROLERID = {0}", userId);
            object objResult = database.ExecuteScalar(sqlCmd);
            // A null or unparsable result, as when the user has no rows and MAX yields NULL, maps
            // to the empty sentinel value.
            if (objResult == null || !DateTime.TryParse(Convert.ToString(objResult), out dtLastReportDateTime))
            {
                dtLastReportDateTime = MobileTrace.EMPTY_DATETIME_VALUE;
            }
            return dtLastReportDateTime;
        }
        /// <summary>
        /// 取得人员当天最后一次上报时间
        /// </summary>
        /// <param name="userId">人员ID</param>
        /// <param name="reportTime">当前上传时间</param>
        /// <returns></returns>
        public static DateTime GetLastReportTime(int userId, DateTime reportTime)
        {
            // An empty report time short-circuits to the sentinel without querying.
            if (MobileTrace.IsEmpty(reportTime))
            {
                return MobileTrace.EMPTY_DATETIME_VALUE;
            }
            string sqlCmd = "SELECT TOP 1 [PATROLTIME] ";
            sqlCmd += "FROM [PATROLHISTORY] WITH(NOLOCK) ";
            sqlCmd += "WHERE [PATROLERID] = @userID AND [PATROLTIME] BETWEEN @dayStart AND @dayEnd";
            List<DbParam> paramList = new List<DbParam>()
            {
                DbParam.New("userID",userId),
                DbParam.New("dayStart", reportTime.ToString("yyyy-MM-dd 00:00:00")),
                DbParam.New("dayEnd", reportTime.ToString("yyyy-MM-dd 23:59:59"))
            };
            string errMsg = "";
            DateTime dtLastReportTime;
            object objResult = DatabaseHelper.Instance.ExecuteScalar(sqlCmd, out errMsg, paramList);
            if (objResult == null || !DateTime.TryParse(Convert.ToString(objResult), out dtLastReportTime))
            {
                //当天之前没有上报过是, 返回默认时间
                return MobileTrace.EMPTY_DATETIME_VALUE;
            }
            else
            {
                return dtLastReportTime;
            }
        }

        /// <summary>
        /// 更新巡线轨迹
        /// </summary>
        /// <param name="userId">人员ID</param>
        /// <param name="traceInfo">轨迹信息</param>
        /// <param name="traceDistance">轨迹长度</param>
        /// <param name="recentPoint">轨迹最近点</param>
        /// <returns></returns>
        public static int UpdatePatrolHistory(int userId, string traceInfo, long traceDistance, TracePoint recentPoint)
        {
            try
            {
                DateTime dtRecentReportTime = recentPoint.ReportDateTime;
                double recentX = recentPoint.X;
                double recentY = recentPoint.Y;
                // The day's row is matched by comparing YEAR, MONTH and DAY of PATROLTIME with
                // those of the report time, whatever time of day it holds.
                string sqlCmd = string.Format("SELECT [PATROLERID],[PATROLTIME],[TRACEDISTANCE],[LASTX],[LASTY] FROM [PATROLHISTORY] WHERE [PATROLERID]= {0} AND YEAR([PATROLTIME])= YEAR('{1}') AND MONTH([PATROLTIME]) = MONTH('{1}') AND DAY([PATROLTIME]) = DAY('{1}')", userId, dtRecentReportTime);
                DataTable dt = database.ExecuteDataTable(sqlCmd);
                // With no row for that day, a fresh row is inserted with distance 0, and the given
                // trace text becomes its starting content.
                if (dt == null || dt.Rows.Count == 0)
                {
                    DbPara[] dbParaList = new DbPara[]{
                        DbPara.NewInt("PATROLERID",userId),
                        DbPara.NewDateTime("PATROLTIME", dtRecentReportTime),
                        DbPara.NewText("TRACESTR",traceInfo),
                        DbPara.NewDouble("TRACEDISTANCE",0.0),
                        DbPara.NewDouble("LASTX",recentX),
                        DbPara.NewDouble("LASTY",recentY)
                    };
                    return database.Insert("PATROLHISTORY", dbParaList);
                }
                ArrayList sqlCmdList = new ArrayList();
                // TEXTPTR plus UPDATETEXT with insert offset NULL and delete length 0 appends
                // traceInfo to the end of TRACESTR; a null trace appends nothing, and quotes are
                // doubled for the literal.
                sqlCmd = string.Format("DECLARE @ptrval binary(16); SELECT @ptrval = TEXTPTR([TRACESTR]) FROM [PATROLHISTORY] WHERE [PATROLERID] = {0} AND YEAR([PATROLTIME]) = YEAR('{1}') AND MONTH([PATROLTIME]) = MONTH('{1}') AND DAY([PATROLTIME]) = DAY('{1}'); UPDATETEXT [PATROLHISTORY].[TRACESTR] @ptrval NULL 0 '{2}';", userId,
                    dtRecentReportTime, (traceInfo ?? "").Replace("'", "''"));
                sqlCmdList.Add(sqlCmd);
                // TRACEDISTANCE is overwritten with the passed total rather than added to, and
                // ERRORTYPE is reset to 0; the row still matches because the new PATROLTIME is on
                // the same day.
                sqlCmd = string.Format("UPDATE [PATROLHISTORY] SET ERRORTYPE = 0, LASTX = {0}, LASTY = {1}, PATROLTIME = '{2}', TRACEDISTANCE = {3} WHERE [PATROLERID] = {4} AND YEAR([PATROLTIME])= YEAR('{2}') AND MONTH([PATROLTIME]) = MONTH('{2}') AND DAY([PATROLTIME]) = DAY('{2}')", recentX, recentY, dtRecentReportTime,
                    traceDistance, userId);
                sqlCmdList.Add(sqlCmd);
                // Both statements run in one transaction; a false result or any exception gives 0.
                return database.ExecuteTransation(sqlCmdList) ? 1 : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 更新巡线轨迹
        /// </summary>
        /// <param name="userId">人员ID</param>
        /// <param name="traceInfo">轨迹信息</param>
        /// <param name="x">X坐标</param>
        /// <param name="y">Y坐标</param>
        /// <param name="reportTime">上报时间</param>
        /// <param name="lastReportTime">上一次上报时间</param>
        /// <returns>1:成功；0:失败</returns>
        public static int UpdatePatrolHistory(int userId, string traceInfo, double x, double y, DateTime reportTime, DateTime lastReportTime)
        {
            try
            {
                // An empty previous time means there is no earlier report to extend, so a new row
                // is inserted.
                if (MobileTrace.IsEmpty(lastReportTime))
                {
                    DbPara[] dbParaList = 
					{
                        DbPara.NewInt("PATROLERID",userId),
                        DbPara.NewDateTime("PATROLTIME",reportTime),
                        DbPara.NewText("TRACESTR",traceInfo),
                        DbPara.NewDouble("TRACEDISTANCE",0.0),
                        DbPara.NewDouble("LASTX",x),
                        DbPara.NewDouble("LASTY",y)
					};
                    return DatabaseHelper.Instance.Insert("PATROLHISTORY", dbParaList);
                }
                //累计轨迹信息
                string sqlCmd = "DECLARE @ptrval binary(16); ";
                sqlCmd += "SELECT @ptrval = TEXTPTR([TRACESTR]) FROM [PATROLHISTORY] ";
                sqlCmd += "WHERE [PATROLERID] = @userID AND [PATROLTIME] = @patrolTime; ";
                sqlCmd += "UPDATETEXT [PATROLHISTORY].[TRACESTR] @ptrval NULL 0 @positionInfo;";
                List<DbParam> paramList = new List<DbParam>()
                {
                    DbParam.New("userID",userId),
                    DbParam.New("patrolTime",lastReportTime),
                    DbParam.New("positionInfo",traceInfo)
                };
                // The append must run before the UPDATE, because it locates the row by PATROLTIME
                // = lastReportTime, which the second statement then changes to reportTime.
                List<KeyValuePair<string, List<DbParam>>> sqlCmdList = new List<KeyValuePair<string, List<DbParam>>>();
                sqlCmdList.Add(new KeyValuePair<string, List<DbParam>>(sqlCmd, paramList));
                //更新最后上报信息
                sqlCmd = "UPDATE [PATROLHISTORY] SET ";
                sqlCmd += " LASTX = @lastX, LASTY = @lastY, PATROLTIME = @reportTime, ERRORTYPE = 0";
                sqlCmd += " WHERE [PATROLERID] = @userID AND [PATROLTIME] = @patrolTime";
                paramList = new List<DbParam>()
                {
                    DbParam.New("lastX",x),
                    DbParam.New("lastY",y),
                    DbParam.New("reportTime",reportTime),
                    DbParam.New("userID",userId),
                    DbParam.New("patrolTime",lastReportTime)
                };
                sqlCmdList.Add(new KeyValuePair<string, List<DbParam>>(sqlCmd, paramList));
                string errMsg;
                return DatabaseHelper.Instance.ExecuteTransation(sqlCmdList, out errMsg) ? 1 : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

    }
}
