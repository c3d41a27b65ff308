/*
 * Records patrol GPS reports. ReportPosition checks the report time, marks the patroller active
 * and passes the point to PatrolStatistics. It then rejects reports not later than a stored
 * PATROLHISTORY time, calls InsertPosition, and clears ERRORTYPE on the latest history row. When a
 * report time is given, InsertPosition hands off to UpdatePosition. UpdatePosition upserts the
 * live position in PATROLPOSITON, sets the PATROLMAN state, and appends the point to the day's
 * open PATROLHISTORY row while adding up the track distance. Without a report time, InsertPosition
 * calls a stored procedure instead.
 */
using System;
using DbPara = Robot.DbPara;
using CityServer.Lawer;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Robot;

namespace SyraTix.Module
{
    /// <summary>
    /// 巡检GPS上报
    /// </summary>
    class GpsPosition
    {
        /// <summary>
        /// 上报GPS并更新数据库
        /// </summary>
        public ResultWithoutData ReportPosition(int userId, double x, double y, string reportTime, string cpu, string battery, string memory, string speed, string accuracy)
        {
            var result = new ResultWithoutData();
            try
            {
                var t = DateTime.Now;
                // t starts as the current time, but TryParse overwrites it. An unparsable time
                // returns -2 before anything is written.
                if (!DateTime.TryParse(reportTime, out t))
                {
                    result.ResultCode = -2;
                    result.ResultMessage = "时间异常";
                    return result;
                }

                //所有的用户状态设置为启用
                string errMsg = "";
                // Only rows in state 0 are switched to 1; rows with other state values are left as
                // they are.
                DatabaseHelper.Instance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 1 WHERE USERID = @userId AND STATE = 0", ref errMsg,DbParam.New("userId",userId));
                //统计出门数据
                PatrolStatistics.Instance.Report(userId, x, y, t);
                var sql = "select PATROLTIME from PATROLHISTORY where PATROLERID = @patrolerId and PATROLTIME >= @patrolTime";
                // Any history row for this patroller at or after the report time makes the report
                // count as out of order. For example, a stored time of 10:05 rejects reports at
                // 10:05 or 10:00 with -2. PatrolStatistics has already received the point by then,
                // and the check is skipped when errMsg is not empty.
                var count = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg, DbParam.New("patrolerId", userId),DbParam.New("patrolTime",t));
                if (errMsg == "")
                    if (count > 0)
                    {
                        result.ResultCode = -2;
                        result.ResultMessage = "时间异常";
                        return result;
                    }
                try
                {
                    // The position is sent as 'x,y', so 120.5 and 30.25 become '120.5,30.25'. The
                    // values 300 and 50 go to Timetolerance and Rtolerance.
                    var insertPositionResult = InsertPosition(userId, "" + x + "," + y, reportTime, 300, 50, cpu, battery, memory, speed, accuracy);
                    //更新状态
                    var strSqlGetMaxTime = "select MAX(PATROLTIME) from PATROLHISTORY where PATROLERID=@patrolerId";
                    // The newest PATROLTIME for the user, normally the one just written, is read
                    // back as text. It selects the row whose ERRORTYPE is reset to 0.
                    var tempStrTime =
                        DatabaseHelper.Instance.ExecuteScalar(strSqlGetMaxTime, ref errMsg,
                                                              DbParam.New("patrolerId", userId))
                                      .ToString();
                    var strSqlUpdate = "update PATROLHISTORY set ERRORTYPE = 0 where PATROLERID=@patrolerId and PATROLTIME=@patrolTime";
                    var updateResult = DatabaseHelper.Instance.ExecuteNonQuery(strSqlUpdate, ref errMsg,DbParam.New("patrolerId",userId),DbParam.New("patrolTime",tempStrTime));
                    // Code 1 means both the position save and the ERRORTYPE update affected rows.
                    // Otherwise the code is -3; it is -4 if saving threw and -5 for an exception
                    // earlier on.
                    if (insertPositionResult > 0 && updateResult > 0)
                    {
                        result.ResultCode = 1;
                        result.ResultMessage = "";
                    }
                    else
                    {
                        result.ResultCode = -3;
                        result.ResultMessage = "保存坐标失败";
                    }
                }
                catch
                {
                    result.ResultCode = -4;
                    result.ResultMessage = "保存坐标时失败";
                }
            }
            catch
            {
                result.ResultCode = -5;
                result.ResultMessage = "上报坐标时失败";
            }
            return result;
        }
        /// <summary>
        /// 分系统上报位置信息-- 
        /// </summary>
        /// <param name="position">GPS坐标</param>
        /// <param name="userID">GPS编号</param>
        public short InsertPosition(int userID, string position, string reportTime, int Timetolerance, float Rtolerance, string cpu = "", string battery = "", string memory = "", string speed = "0", string accuracy = "0")
        {
            // The nine parameters are declared in a fixed order and then filled by index, so
            // adding or reordering one means changing both lists. Blank text values become empty
            // strings.
            System.Collections.Generic.List<DbParameter> parameter = new System.Collections.Generic.List<DbParameter>();
            parameter.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("vUSERID"));
            parameter.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("POSITION", 50));
            parameter.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("Timetolerance"));
            parameter.Add(DatabaseHelper.Instance.Oper.GetIntDbParameter("Rtolerance"));
            //强制必须提交cpu,battery,memory等内容，保证各终端上报的内容统一
            parameter.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("CPU", 50));
            parameter.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("BATTERY", 50));
            parameter.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("MEMORY", 50));
            parameter.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("SPEED", 50));
            parameter.Add(DatabaseHelper.Instance.Oper.GetStringDbParameter("ACCURACY", 50));

            parameter[0].Value = userID;
            parameter[1].Value = position;
            parameter[2].Value = Timetolerance;
            parameter[3].Value = Rtolerance;
            parameter[4].Value = string.IsNullOrWhiteSpace(cpu)?"":cpu;
            parameter[5].Value = string.IsNullOrWhiteSpace(battery) ? "" : battery;
            parameter[6].Value = string.IsNullOrWhiteSpace(memory) ? "" : memory;
            parameter[7].Value = string.IsNullOrWhiteSpace(speed) ? "" : speed;
            parameter[8].Value = string.IsNullOrWhiteSpace(accuracy) ? "" : accuracy;

            // A non-empty report time must parse with Convert.ToDateTime, or this throws; the work
            // then goes to UpdatePosition. Only an empty time runs the PATROL_PHONE_REPORTPOSITION
            // stored procedure, whose affected-row count is cast to short.
            if (!string.IsNullOrEmpty(reportTime))
            {
                parameter.Add(DatabaseHelper.Instance.Oper.GetDatetimeDbParameter("REPORTTIME"));
                parameter[parameter.Count - 1].Value = System.Convert.ToDateTime(reportTime);
                return UpdatePosition(userID, position, reportTime, Timetolerance, Rtolerance, cpu, battery, memory, speed, accuracy);
            }
            else
            {
                //调用数据库存储过程
                return (short)DatabaseHelper.Instance.ParameterExecuteNoQuery("PATROL_PHONE_REPORTPOSITION", parameter, System.Data.CommandType.StoredProcedure);
            }
        }

        public short UpdatePosition(int userID, string position, string reportTime, int Timetolerance, float Rtolerance, string cpu = "", string battery = "", string memory = "", string speed = "0", string accuracy = "0")
        {
            // Failures while saving the live position or the patroller state are swallowed, so the
            // history update always runs and alone decides the return value.
            try
            {
                UpdateRealTimePosition(userID, position, reportTime);
                UpdatePatrolmanState(userID);
            }
            catch { }
            int n = UpdatePatrolHistory(userID, position, reportTime, Timetolerance, Rtolerance, cpu, battery, memory, speed, accuracy);

            // n is 1 or 0 from the transaction path, or the Insert result when a new row was
            // started for the day.
            return System.Convert.ToInt16(n);
        }

        private int UpdatePatrolHistory(int userID, string position, string reportTime, int Timetolerance, float Rtolerance, string cpu = "", string battery = "", string memory = "", string speed = "0", string accuracy = "0")
        {
            // Each report becomes one pipe-terminated segment of the trace. Because position
            // already holds 'x,y', a segment has eight comma-separated values, for example
            // 'T,120.5,30.25,c,b,m,0,5|'.
            string ErrMsg = "";
            //reportTime,position,cpu,battery,memory,speed,accuracy|
            string positionInfo = string.Format("{0},{1},{2},{3},{4},{5},{6}|",
                reportTime, position, cpu, battery, memory, speed, accuracy);

            string[] tempPoint = new string[2];
            var x = 0.0; var y = 0.0;
            // The position must be 'x,y' with both parts numeric, or the split or conversion
            // throws. A blank position leaves x and y at 0.
            if (!string.IsNullOrWhiteSpace(position))
            {
                tempPoint = position.Split(',');
                x = System.Convert.ToDouble(tempPoint[0]);
                y = System.Convert.ToDouble(tempPoint[1]);
            }

            // Finds this patroller's open row (ISOVER 0 or null) on the same calendar day as the
            // report, so each day accumulates in its own history row.
            var sql = "SELECT [PATROLERID],[PATROLTIME],[TRACEDISTANCE],[LASTX],[LASTY] FROM [PATROLHISTORY] WHERE [PATROLERID]= @userID AND YEAR([PATROLTIME])= YEAR(@reportTime) AND MONTH([PATROLTIME]) = MONTH(@reportTime) AND DAY([PATROLTIME]) = DAY(@reportTime) AND (ISOVER = 0 or ISOVER is null)";
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref ErrMsg, DbParam.New("userID", userID),
                     DbParam.New("reportTime", reportTime));
            // When the day has no open row, a new one starts with this single segment, distance 0
            // and this point as the last position.
            if (dt == null || dt.Rows.Count == 0)
            {
                DbPara[] para = new DbPara[6]
                {
                    DbPara.NewInt("PATROLERID",userID),
                    DbPara.NewDateTime("PATROLTIME",reportTime),
                    DbPara.NewText("TRACESTR",positionInfo),
                    DbPara.NewDouble("TRACEDISTANCE",0),
                    DbPara.NewDouble("LASTX",x),
                    DbPara.NewDouble("LASTY",y)
                };
                return DatabaseHelper.Instance.Insert("PATROLHISTORY", para);
            }
            else
            {
                double traceDistance = Convert.ToDouble(dt.Rows[0]["TRACEDISTANCE"].ToString());
                double lastX = Convert.ToDouble(dt.Rows[0]["LASTX"].ToString());
                double lastY = Convert.ToDouble(dt.Rows[0]["LASTY"].ToString());

                // The distance grows by the straight-line step in coordinate units; a last point
                // of (0,0) and a new point of (3,4) add 5.
                traceDistance += Math.Sqrt(Math.Pow(x - lastX, 2) + Math.Pow(y - lastY, 2));

                List<KeyValuePair<string, List<DbParam>>> sqls =
                         new List<KeyValuePair<string, List<DbParam>>>();

                //update text
                var sqlGetTextPointer = "DECLARE @ptrval binary(16); SELECT @ptrval = TEXTPTR([TRACESTR]) FROM [PATROLHISTORY] WHERE [PATROLERID] = @userID AND YEAR([PATROLTIME]) = YEAR(@reportTime) AND MONTH([PATROLTIME]) = MONTH(@reportTime) AND DAY([PATROLTIME]) = DAY(@reportTime) AND (ISOVER = 0 or ISOVER is null); UPDATETEXT [PATROLHISTORY].[TRACESTR] @ptrval NULL 0 @positionInfo;";
                // The first statement appends the segment to the end of the TRACESTR text column
                // through TEXTPTR and UPDATETEXT with a NULL offset and delete length 0, so the
                // trace grows without rewriting what is stored.
                var ps = new List<DbParam>() {
                        DbParam.New("userID", userID),
                        DbParam.New("reportTime", reportTime),
                        DbParam.New("positionInfo", positionInfo)
                    };
                sqls.Add(new KeyValuePair<string, List<DbParam>>(sqlGetTextPointer, ps));

                // Next, the last point, time and distance move to this report. The row is still
                // matched by calendar day, so moving PATROLTIME within the same day keeps it
                // selectable.
                var sqlUpdatePatrologHistory = "UPDATE [PATROLHISTORY] SET  LASTX = @lastX, LASTY = @lastY, PATROLTIME = @patrolTime, TRACEDISTANCE = @traceDistance WHERE [PATROLERID] = @patrolerId AND YEAR([PATROLTIME])= YEAR(@patrolTime) AND MONTH([PATROLTIME]) = MONTH(@patrolTime) AND DAY([PATROLTIME]) = DAY(@patrolTime)  AND(ISOVER = 0 or ISOVER is null)";
                ps = new List<DbParam>() {
                    DbParam.New("lastX", tempPoint[0]),
                    DbParam.New("lastY", tempPoint[1]),
                    DbParam.New("patrolTime", reportTime),
                    DbParam.New("traceDistance", traceDistance),
                    DbParam.New("patrolerId", userID)
                };
                sqls.Add(new KeyValuePair<string, List<DbParam>>(sqlUpdatePatrologHistory, ps));
                // Both statements go to ExecuteTransation together, so the trace text and the
                // distance and last point are written as one unit. The result is 1 when it reports
                // success and 0 otherwise.
                return DatabaseHelper.Instance.ExecuteTransation(sqls, ref ErrMsg) ? 1 : 0;
            }
        }

        /// <summary>
        /// Sets the state, 1 by default, only for a user who already has a PATROLMAN row. An
        /// unknown user or a failed lookup leaves everything unchanged.
        /// </summary>
        private void UpdatePatrolmanState(int userID, int state = 1)
        {
            string ErrMsg = "";
            string sql = "SELECT * FROM PATROLMAN WHERE USERID = @userID";
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref ErrMsg, DbParam.New("userID", userID));
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }
            sql = "UPDATE PATROLMAN SET [STATE] = @state WHERE USERID = @userID";
            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref ErrMsg, DbParam.New("state", state),
                    DbParam.New("userID", userID));
        }

        /// <summary>
        /// 最新位置保存
        /// </summary>
        private void UpdateRealTimePosition(int userID, string position, string reportTime)
        {
            //保证坐标是最新的
            string ErrMsg = "";
            // The MERGE keeps one PATROLPOSITON row per patroller: it inserts on the first report
            // and overwrites the time and position on later ones.
            var sql = @"MERGE INTO PATROLPOSITON AS target
                        USING (SELECT @patrolerId, @patrolTime, @patrolPosition) AS source(PATROLERID, PATROLTIME, PATROLPOSITION)
                            ON (target.PATROLERID = source.PATROLERID)
                        WHEN MATCHED THEN UPDATE SET target.PATROLTIME = source.PATROLTIME, target.PATROLPOSITION = source.PATROLPOSITION
                        WHEN NOT MATCHED THEN INSERT (PATROLERID, PATROLTIME, PATROLPOSITION) VALUES (source.PATROLERID, source.PATROLTIME, source.PATROLPOSITION);";
            var ps = new List<DbParam> {
                DbParam.New("patrolerId", userID),
                DbParam.New("patrolTime", reportTime),
                DbParam.New("patrolPosition", position)
            };
            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref ErrMsg, ps);
        }


        /// <summary>
        /// Returns true when PATROLPOSITON has a row for the user; a null table or no rows give
        /// false. The NOLOCK hint means the read does not wait for other transactions' locks.
        /// </summary>
        private bool ExistPatrolor(int userID)
        {
            bool blsExist = true;
            string ErrMsg = "";
            string sql = "SELECT * FROM PATROLPOSITON WITH(NOLOCK) WHERE PATROLERID = @userID";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref ErrMsg,DbParam.New("userID",userID));
            if (dt == null || dt.Rows.Count == 0)
            {
                blsExist = false;
            }
            return blsExist;
        }

    }
}
