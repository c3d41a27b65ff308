/*
 * Gives the mobile patrol client its reads and writes on the patrol database. Most methods build
 * SQL text or name a stored procedure, bind the caller's values as DbParameter objects made
 * through DatabaseHelper.PatrolDBInstance.Oper, and run them through PatrolDBInstance. Three fetch
 * methods read rows filtered by ISGET = 0 and then set ISGET = 1, so those rows are not returned
 * again. CheckValvePatrolPoint and FedBackFirePlugPatrol first mark a point as reported and undo
 * that mark when the detail insert reports no rows. AddEventMedia and GetMyPlan read the
 * DataServerType app setting and pick SQL Server or Oracle text from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Xml;

namespace DatabaseDAL
{
    /// <summary>
    /// 与手机端数据库操作层
    /// </summary>
    public class PhoneDBOper
    {
        /// <summary>
        /// 移动端登陆写Patrol日志库方法
        /// </summary>
        /// <param name="userName">登陆用户名</param>
        public void LogInWriteLog(string userName)
        {
            // Each login inserts a new PATROLLOG row with only LOGIN_TIME filled. The user name is
            // bound as a parameter. The time is whatever SQL text GetDbSystemDate returns, placed
            // directly into the VALUES list rather than bound.
            string optSql = "INSERT INTO PATROLLOG (PATROLNAME,LOGIN_TIME) VALUES (" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLNAME") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ")";
            // A null user name is stored as an empty string rather than NULL. The parameter is
            // declared with size 50, and the affected-row count from the helper is discarded.
            DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optSql, new List<DbParameter> { StringParameter("PATROLNAME", 50, userName ?? "") }, CommandType.Text);
        }
        /// <summary>
        /// 移动端退出登陆写Patrol日志库方法
        /// </summary>
        /// <param name="userName">登陆用户名</param>
        public void LogOutWriteLog(string userName)
        {
            // Logout writes a separate row with only LOGOUT_TIME set, so a login and its logout
            // are never paired in one PATROLLOG row. Matching them up is left to whoever reads the
            // log.
            string optSql = "INSERT INTO PATROLLOG (PATROLNAME,LOGOUT_TIME) VALUES (" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLNAME") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ")";
            DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optSql, new List<DbParameter> { StringParameter("PATROLNAME", 50, userName ?? "") }, CommandType.Text);
        }
        /// <summary>
        /// 巡线员登出
        /// </summary>
        /// <param name="userid">用户ID</param>
        public void LogOut(int userid)
        {
            // The STATE = 1 guard means only a patroller currently marked as logged in is changed,
            // so a repeated logout updates zero rows. userid is an int, so concatenating it puts a
            // plain number into the text.
            DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 0 WHERE USERID = " + userid + " AND STATE = 1");
        }
        /// <summary>
        /// 巡线员登录
        /// </summary>
        /// <param name="userid">用户ID</param>
        public void LogIn(int userid)
        {
            // Mirrors LogOut: only a row with STATE = 0 flips to 1, so logging in twice leaves the
            // second call with zero affected rows. The count is not returned.
            DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 1 WHERE USERID = " + userid + " AND STATE = 0");
        }
        /// <summary>
        /// 巡线员上报坐标
        /// </summary>
        /// <param name="userID">巡线员ID</param>
        /// <param name="position">巡线员坐标字符串</param>
        /// <returns>是否成功</returns>
        public short ReportPosition(int userID, string position, string reportTime,int Timetolerance,float Rtolerance, string cpu = "", string battery = "", string memory = "", string speed = "0", string accuracy = "0")
        {
            // The parameters are created in a fixed order, and the Value assignments below address
            // them by index 0 to 8. Adding, removing or reordering an entry here means shifting
            // those indices as well.
            List<DbParameter> paramList = new List<DbParameter>();
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetIntDbParameter("USERID"));
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("POSITION", 50));
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetIntDbParameter("Timetolerance"));
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetIntDbParameter("Rtolerance"));
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("CPU", 50));
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("BATTERY", 50));
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("MEMORY", 50));
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("SPEED", 50));
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("ACCURACY", 50));
            paramList[0].Value = userID;
            paramList[1].Value = position;
            paramList[2].Value = Timetolerance;
            paramList[3].Value = Rtolerance;
            // Blank or whitespace-only telemetry values are stored as empty strings. speed and
            // accuracy default to "0" only when the caller omits them. An explicit blank or null
            // still becomes "".
            paramList[4].Value = string.IsNullOrWhiteSpace(cpu)?"":cpu;
            paramList[5].Value = string.IsNullOrWhiteSpace(battery) ? "" : battery;
            paramList[6].Value = string.IsNullOrWhiteSpace(memory) ? "" : memory;
            paramList[7].Value = string.IsNullOrWhiteSpace(speed) ? "" : speed;
            paramList[8].Value = string.IsNullOrWhiteSpace(accuracy) ? "" : accuracy;

            // The stored procedure depends on whether the client sent its own timestamp. With
            // reportTime, a tenth parameter REPORTTIME is appended and ReportPosition is called.
            // Without it, PATROL_PHONE_REPORTPOSITION receives just the nine parameters above.
            if (!string.IsNullOrEmpty(reportTime))
            {
                paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetDatetimeDbParameter("REPORTTIME"));
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // text it cannot read. Nothing here catches that, so the exception reaches the
                // caller and no procedure runs.
                paramList[paramList.Count-1].Value = Convert.ToDateTime(reportTime);
                // The helper's integer result is cast to short and returned unchanged. This method
                // adds no success test of its own, so the meaning of the number depends on what
                // the procedure reports.
                return (short)DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("ReportPosition", paramList, CommandType.StoredProcedure);
            }
            else return (short)DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("PATROL_PHONE_REPORTPOSITION", paramList, CommandType.StoredProcedure);
        }

        /// <summary>
        /// 新建事件上报
        /// </summary>
        /// <param name="content">事件内容</param>
        /// <param name="position">事件坐标</param>
        /// <param name="pipeID0">仿真管线ID</param>
        /// <param name="tableName">仿真表名</param>
        /// <returns>是否成功</returns>
        public bool ReportEvent(int userID, string caseNo, string userName, string roadName, string content, string position, string pipeID0, string tableName)
        {
            // Seven values are bound as parameters. HAPPENTIME comes from GetDbSystemDate, and
            // CHECKER_ID is the integer userID concatenated as a number. The column list and the
            // VALUES list must stay aligned position by position when either is edited.
            string optSql = "INSERT INTO EVENTINFO(CASENO,REPORT_NAME,EVENT_ROAD,EVENT_DETAIL,HAPPENTIME,CHECKER_ID,EVENT_POSITION," +
                "PIPEID0,TABLENAME) VALUES (" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("CASENO") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("REPORT_NAME") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("EVENT_ROAD") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("EVENT_DETAIL") +
                "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + "," + userID + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("EVENT_POSITION") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ")";
            // Every string argument is coalesced to "" before binding, so a missing value is
            // stored as an empty string, never as NULL. The sizes 50, 255 and 4000 are the
            // declared parameter lengths.
            List<DbParameter> prms = new List<DbParameter>();
            prms.Add(StringParameter("CASENO", 50, caseNo ?? ""));
            prms.Add(StringParameter("REPORT_NAME", 255, userName ?? ""));
            prms.Add(StringParameter("EVENT_ROAD", 255, roadName ?? ""));
            prms.Add(StringParameter("EVENT_DETAIL", 4000, content ?? ""));
            prms.Add(StringParameter("EVENT_POSITION", 255, position ?? ""));
            prms.Add(StringParameter("PIPEID0", 50, pipeID0 ?? ""));
            prms.Add(StringParameter("TABLENAME", 255, tableName ?? ""));

            // Success means the insert reported at least one affected row. Exceptions from the
            // helper are not caught here.
            return DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optSql, prms, CommandType.Text) > 0;
        }


        /// <summary>
        /// 删除新建/修改的事件
        /// </summary>
        /// <param name="caseNo">事件编号</param>
        public void deleteNewCase(string caseNo)
        {
            // Deletes every EVENTINFO row with this case number, and the affected count is
            // discarded. A null caseNo is bound as "", so it deletes only rows whose CASENO is the
            // empty string.
            DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("DELETE FROM EVENTINFO WHERE CASENO = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("CASENO"), new List<DbParameter> { StringParameter("CASENO", 50, caseNo ?? "") }, CommandType.Text);
        }


        /// <summary>
        /// 更新事件的多媒体
        /// </summary>
        /// <param name="caseNo">事件编号</param>
        public string UpdateEventMedia(string caseNo, byte[] FirstPics)
        {
            // Any failure inside the block is turned into an empty-string result instead of an
            // exception. This includes a null caseNo, a caseNo without an underscore, or a
            // database error.
            try
            {
                // The appended SELECT @@IDENTITY is T-SQL that returns the identity value produced
                // by the insert as a one-row result set. That is why the batch runs through
                // ParameterExcuteDataSet and not a non-query call.
                string optSql = "INSERT INTO PATROL_EVENTINFO(FIRSTPICS,PIPEID0,TABLENAME) VALUES(" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("FIRSTPICS") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ");SELECT @@IDENTITY";
                List<DbParameter> paramList = new List<DbParameter>();
                paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS"));
                paramList[0].Value = FirstPics;
                // caseNo is split on '_': the first piece becomes PIPEID0 and the second
                // TABLENAME, and any later pieces are ignored. Example: "12_PIPE_A" gives "12" and
                // "PIPE". With no underscore, index 1 throws IndexOutOfRangeException, caught
                // below.
                paramList.Add(StringParameter("PIPEID0", 50, caseNo.Split('_')[0]));
                paramList.Add(StringParameter("TABLENAME", 255, caseNo.Split('_')[1]));
                DataSet ds = DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(optSql, paramList.ToArray());
                // Returns the new ID as text. Convert.ToString on DBNull yields "", so a null
                // identity also comes back as an empty string.
                return Convert.ToString(ds.Tables[0].Rows[0][0]);
            }
            catch { return ""; }
        }

        /// <summary>
        /// 更新事件的多媒体
        /// </summary>
        public string AddEventMedia(string pipeId,string layerId, byte[] FirstPics)
        {
            // The setting is compared case-sensitively. "SQLSERVER" reads the new ID in the same
            // batch, and "ORACLE" inserts first and then queries MAX(ID). Any other value,
            // including a missing setting (null), returns "" without touching the database.
            string dataServerType = ConfigurationManager.AppSettings["DataServerType"];
            if (dataServerType == "SQLSERVER")
            {
                try
                {
                    // When FirstPics is null, the FIRSTPICS column is left out of the INSERT
                    // instead of being bound as NULL. This gives two statement shapes per dialect.
                    if (FirstPics != null)
                    {
                        string optSql = "INSERT INTO PATROL_EVENTINFO(FIRSTPICS,PIPEID0,TABLENAME) VALUES(" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("FIRSTPICS") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ");SELECT @@IDENTITY";
                        List<DbParameter> paramList = new List<DbParameter>();
                        paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS"));
                        paramList[0].Value = FirstPics;
                        paramList.Add(StringParameter("PIPEID0", 50, pipeId ?? ""));
                        paramList.Add(StringParameter("TABLENAME", 255, layerId ?? ""));
                        DataSet ds = DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(optSql, paramList.ToArray());
                        return Convert.ToString(ds.Tables[0].Rows[0][0]);
                    }
                    else
                    {
                        string optSql = "INSERT INTO PATROL_EVENTINFO(PIPEID0,TABLENAME) VALUES(" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ");SELECT @@IDENTITY";
                        // ParameterExecuteScalar returns null when there is no result row.
                        // Convert.ToString of a null object gives "", so the caller receives an
                        // empty ID rather than an exception.
                        return Convert.ToString(ParameterExecuteScalar(optSql, StringParameter("PIPEID0", 50, pipeId ?? ""), StringParameter("TABLENAME", 255, layerId ?? "")));
                    }
                }
                catch { return ""; }
            }
            else if (dataServerType == "ORACLE")
            {
                try
                {
                    if (FirstPics != null)
                    {
                        // Without an identity batch, the Oracle path runs the insert on its own.
                        // It then reads MAX(ID) from PATROL_EVENTINFO in a second statement, so
                        // the returned ID is the largest ID in the table at the moment of that
                        // query.
                        string optSql = "INSERT INTO PATROL_EVENTINFO(FIRSTPICS,PIPEID0,TABLENAME) VALUES(" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("FIRSTPICS") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ")";
                        List<DbParameter> paramList = new List<DbParameter>();
                        paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS"));
                        paramList[0].Value = FirstPics;
                        paramList.Add(StringParameter("PIPEID0", 50, pipeId ?? ""));
                        paramList.Add(StringParameter("TABLENAME", 255, layerId ?? ""));
                        int ret = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optSql, paramList, CommandType.Text);
                        // A zero insert count returns "" without running the MAX query.
                        if (ret > 0)
                        {
                            optSql = "select max(ID) from PATROL_EVENTINFO";
                            // This inner catch covers only the MAX(ID) query. Insert failures are
                            // handled by the outer catch, which also returns "".
                            try
                            {
                                string sid = Convert.ToString(DatabaseHelper.PatrolDBInstance.ExecuteScalar(optSql));
                                return sid;
                            }
                            catch
                            {
                                return "";
                            }
                        }
                        else
                        {
                            return "";
                        }
                    }
                    else
                    {
                        // Same insert-then-MAX sequence as above, without the picture column. The
                        // two parameters are passed as a list built inline.
                        string optSql = "INSERT INTO PATROL_EVENTINFO(PIPEID0,TABLENAME) VALUES(" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ")";
                        int ret = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optSql, new List<DbParameter> { StringParameter("PIPEID0", 50, pipeId ?? ""), StringParameter("TABLENAME", 255, layerId ?? "") }, CommandType.Text);
                        if (ret > 0)
                        {
                            optSql = "select max(ID) from PATROL_EVENTINFO";
                            try
                            {
                                string sid = Convert.ToString(DatabaseHelper.PatrolDBInstance.ExecuteScalar(optSql));
                                return sid;
                            }
                            catch
                            {
                                return "";
                            }
                        }
                        else
                        {
                            return "";
                        }
                    }
                }
                catch { return ""; }
            }
            else
            {
                // Reached when DataServerType is neither "SQLSERVER" nor "ORACLE".
                return "";
            }
        }

        /// <summary>
        /// 反馈事件的多媒体
        /// </summary>
        /// <param name="caseNo">事件编号</param>
        /// <returns>是否成功</returns>
        public bool UpdateEventFedBackMedia(string caseNo, byte[] fedbackPics)
        {
            // Resolves the event's EVENT_SID by case number. A missing row gives null, and a NULL
            // column gives DBNull, whose ToString is "". Both return true without updating
            // anything, so an unknown case counts as success.
            object sid = ParameterExecuteScalar("SELECT EVENT_SID FROM EVENTINFO WHERE CASENO=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("CASENO"), StringParameter("CASENO", 50, caseNo ?? ""));
            if (sid == null || string.IsNullOrEmpty(sid.ToString()))
                return true;

            // The SID is written into the WHERE clause as a quoted literal taken from its
            // ToString. Only the picture bytes are bound, through the image parameter.
            string optSql = "UPDATE PATROL_EVENTINFO SET BACKPICS = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + " WHERE ID= '" + sid + "'";
            List<DbParameter> paramList = new List<DbParameter>();
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
            paramList[0].Value = fedbackPics;

            // True only when at least one PATROL_EVENTINFO row had its BACKPICS overwritten.
            return DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optSql, paramList, CommandType.Text) > 0;
        }

        /// <summary>
        /// 反馈事件
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <param name="fedbackPics">反馈照片</param>
        /// <returns>是否成功反馈</returns>
        public bool FeedbackEvent(string caseNo, byte[] fedbackPics)
        {
            // Same sequence as UpdateEventFedBackMedia: look up EVENT_SID from the case number,
            // treat a missing SID as success, then overwrite BACKPICS on the PATROL_EVENTINFO row
            // with that ID.
            object sid = ParameterExecuteScalar("SELECT EVENT_SID FROM EVENTINFO WHERE CASENO=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("CASENO"), StringParameter("CASENO", 50, caseNo ?? ""));
            if (sid == null || string.IsNullOrEmpty(sid.ToString()))
                return true;

            string optSql = "UPDATE PATROL_EVENTINFO SET BACKPICS = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + " WHERE ID= '" + sid + "'";
            List<DbParameter> paramList = new List<DbParameter>();
            paramList.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
            paramList[0].Value = fedbackPics;

            return DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optSql, paramList, CommandType.Text) > 0;
        }


        /// <summary>
        /// 反馈巡检点
        /// </summary>
        /// <param name="pointNo">点ID</param>
        /// <returns>是否成功反馈</returns>
        public short CheckPoint(int pointNo)
        {
            // Marks one patrol point as reported and stamps POSTBACKTIME with the GetDbSystemDate
            // expression. pointNo is an int, so its ToString text is a plain number.
            string optSql = "update PATROLPOINTS set ISPOSTBACK = 1,POSTBACKTIME = "+DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate()+" where PATROLPOINTID = " + pointNo.ToString();
            // The affected-row count is narrowed to short. 0 means no point with that
            // PATROLPOINTID exists, and a repeated call on an existing point updates it again.
            return (short)GetOpeResult(optSql);
        }

        /// <summary>
        /// 获取短信
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>短信表达集</returns>
        public DataSet GetShortMsg(int userID)
        {
            // Unread messages are read first, before anything is flagged. The returned DataSet is
            // the snapshot taken here.
            DataSet ds = DatabaseHelper.PatrolDBInstance.ExcuteDataSet("select * from PATROLSHORTMESSAGE where PATROLERID = " + userID + " and ISGET = 0");
            // The update sets ISGET = 1 on all of this user's messages, not only the rows just
            // selected. It runs whether or not the select returned anything, and its count is
            // ignored.
            DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLSHORTMESSAGE SET ISGET = 1 WHERE PATROLERID = " + userID);

            return ds;
        }

        /// <summary>
        /// 依编号查询案件
        /// </summary>
        /// <returns></returns>
        public DataSet GetCaseInfoByCaseNo(string caseNo)
        {
            // The WHERE column is a non-ASCII identifier used as it stands. caseNo is bound as a
            // 50-character string, with null becoming "".
            string opstr = "select * from FLOWDOINGCASE where 案件编号=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("CASENO");
            return DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(opstr, new DbParameter[] { StringParameter("CASENO", 50, caseNo ?? "") });
        }

        /// <summary>
        /// Reads FLOWDOINGCASE rows by the integer ID0. Because the value is an int it is
        /// concatenated as a number, and the query runs through GetQueryResult without parameters.
        /// </summary>
        public DataSet GetCaseInfoByID0(int ID0)
        {
            string opstr = "select * from FLOWDOINGCASE where ID0=" + ID0.ToString();
            return GetQueryResult(opstr);
        }
        /// <summary>
        /// 反馈阀门巡检点
        /// </summary>
        /// <param name="pointID"></param>
        /// <param name="valvePatrol"></param>
        /// <returns></returns>
        public short CheckValvePatrolPoint(int pointID, Hashtable valvePatrol, byte[] backPics)
        {

            // Two statements are prepared before anything runs. strSql marks the point as
            // reported. strOpt inserts the valve detail row, whose column names come from the
            // hashtable keys and whose values are bound parameters.
            string strSql = "update PATROLPOINTS set ISPOSTBACK = 1,POSTBACKTIME=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " where PATROLPOINTID = " + pointID.ToString();
            string strOpt = "insert into valvePatrolInfo ( POINTID,";
            // strValues starts with the point ID so that POINTID lines up with the first value.
            // Each entry then adds its key to strKeys and a VALUEn placeholder to strValues in the
            // same enumeration order, which keeps each column paired with its value.
            string strKeys = string.Empty, strValues = pointID.ToString() + ",";
            List<DbParameter> valueParams = new List<DbParameter>();
            int valueIndex = 0;

            foreach (DictionaryEntry de in valvePatrol)
            {
                // Keys become column names in the SQL text, so each must be letters, digits or
                // underscores only. The first key that fails makes the method return -1 before any
                // statement runs.
                if (!IsSafeIdentifier(de.Key.ToString())) return -1;
                strKeys += de.Key.ToString() + " , ";
                strValues += DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("VALUE" + valueIndex) + " , ";
                // Each value is turned into text with ToString and bound as a 4000-size string
                // parameter. A null value throws NullReferenceException here, and this method does
                // not catch it.
                valueParams.Add(StringParameter("VALUE" + valueIndex, 4000, de.Value.ToString()));
                valueIndex++;
            }
            // Removes the last two characters of the trailing " , " separator. Example: "A , B , "
            // becomes "A , B ", and the leftover space is harmless in SQL. An empty hashtable
            // leaves both strings too short for Substring(0, -2), which throws
            // ArgumentOutOfRangeException.
            strKeys = strKeys.Substring(0, strKeys.Length - 2);
            strValues = strValues.Substring(0, strValues.Length - 2);
            // For keys A and B and point 7 the text becomes insert into valvePatrolInfo (
            // POINTID,A , B  ,Medias) values ( 7,v0 , v1 ,pics), where v0, v1 and pics are the
            // placeholders GetDbParameter returns.
            strOpt += strKeys + " ,Medias) values ( " + strValues + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("BACKPICS")+") ";
            List<DbParameter> prms = new List<DbParameter>();
            prms.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
            // A null backPics is stored as DBNull in Medias instead of failing.
            if (backPics != null) prms[0].Value = backPics; else prms[0].Value = DBNull.Value;
            prms.AddRange(valueParams);
            // The point is marked first. The detail row is inserted only when exactly one
            // PATROLPOINTS row changed, so a missing point, or duplicate rows with that ID, yields
            // -1 with nothing inserted.
            int iRet = GetOpeResult(strSql);
            if (iRet == 1)
            {
                // On success the insert's affected count is returned as short, which is normally
                // 1.
                iRet = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(strOpt, prms, CommandType.Text);
                if (iRet > 0)
                {
                    return (short)iRet;
                }
                else
                {
                    // A zero insert count reverts the mark: ISPOSTBACK goes back to 0 and
                    // POSTBACKTIME to NULL, so the point shows as unreported again. An exception
                    // thrown by the insert skips this revert and propagates.
                    strSql = "update PATROLPOINTS set ISPOSTBACK = 0,POSTBACKTIME=null where PATROLPOINTID = " + pointID.ToString();
                    GetOpeResult(strSql);
                    return -1;
                }
            }
            else return -1;
        }

        /// <summary>
        /// 向dataserver发送查询语句，并获得查询结果
        /// </summary>
        /// <param name="oprstr">查询语句</param>
        /// <returns>结果集</returns>
        public DataSet GetQueryResult(string oprstr)
        {
            // Passes the SQL text through unchanged. The callers in this class send it only fixed
            // text or text with int values concatenated in.
            return DatabaseHelper.PatrolDBInstance.ExcuteDataSet(oprstr);
        }

        /// <summary>
        /// 向dataserver发送命令，并获得命令的结果
        /// </summary>
        /// <param name="oprstr">命令语句</param>
        /// <returns>影响行数</returns>
        public int GetOpeResult(string oprstr)
        {
            // Returns the helper's affected-row count. CheckPoint, CheckValvePatrolPoint and
            // FedBackFirePlugPatrol compare it with 1 to decide whether their single target row
            // changed.
            return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(oprstr);
        }

        /// <summary>
        /// 生成字符串参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="size">长度</param>
        /// <param name="value">参数值</param>
        /// <returns>参数</returns>
        private DbParameter StringParameter(string name, int size, object value)
        {
            // The helper supplies a provider-specific string parameter with the given name and
            // declared size. Only the value is set here.
            DbParameter prm = DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter(name, size);
            // A null value is bound as DBNull. Most callers pass value ?? "" first and so store an
            // empty string, while the user ID arguments are passed as given and become NULL when
            // null.
            prm.Value = value ?? DBNull.Value;
            return prm;
        }

        /// <summary>
        /// 执行带参数的查询，返回首行首列
        /// </summary>
        /// <param name="oprstr">查询语句</param>
        /// <param name="prms">参数</param>
        /// <returns>首行首列的值</returns>
        private object ParameterExecuteScalar(string oprstr, params DbParameter[] prms)
        {
            // Returns the first cell of the first table, or null when the DataSet, table, row or
            // column is missing. A database NULL in that cell comes back as DBNull.Value, not
            // null, so callers must handle both.
            DataSet ds = DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(oprstr, prms);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Columns.Count > 0)
                return ds.Tables[0].Rows[0][0];
            return null;
        }

        /// <summary>
        /// 判断是否为合法的列名
        /// </summary>
        private static bool IsSafeIdentifier(string name)
        {
            // Null, empty or whitespace names fail. The test runs over the trimmed text, so
            // surrounding spaces pass. char.IsLetterOrDigit accepts Unicode letters, so "PIPE_1"
            // and non-Latin names pass, while "A-B" or "A B" fail.
            if (string.IsNullOrWhiteSpace(name)) return false;
            foreach (char c in name.Trim())
                if (!char.IsLetterOrDigit(c) && c != '_') return false;
            return true;
        }

        /// <summary>
        /// 判断是否为由字符串、数字或NULL常量组成的逗号分隔列表
        /// </summary>
        internal static bool IsSafeValueList(string list)
        {
            // Scans the list with a single index i. Each item is either a quoted literal, with an
            // optional N prefix and doubled quotes as escapes, or a bare token that must be NULL
            // or an invariant-culture decimal, and items are separated by single commas. Example:
            // "N'a''b', 12.5, null" passes, "1,,2" fails.
            if (string.IsNullOrWhiteSpace(list)) return false;
            int i = 0;
            while (true)
            {
                while (i < list.Length && char.IsWhiteSpace(list[i])) i++;
                // An N or n directly before a quote is skipped, so national literals parse like
                // plain ones. An N with no quote after it falls to the bare-token branch and fails
                // unless the token spells NULL.
                if (i + 1 < list.Length && (list[i] == 'N' || list[i] == 'n') && list[i + 1] == '\'') i++;
                if (i < list.Length && list[i] == '\'')
                {
                    i++;
                    while (true)
                    {
                        // Running off the end before a closing quote means an unterminated
                        // literal, so the whole list is rejected.
                        if (i >= list.Length) return false;
                        if (list[i] == '\'')
                        {
                            // Two quotes in a row are an escaped quote inside the literal, so
                            // scanning skips both and continues. A single quote closes the
                            // literal.
                            if (i + 1 < list.Length && list[i + 1] == '\'') { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                }
                else
                {
                    // A bare token runs up to the next comma and is trimmed before the check.
                    // NumberStyles.Float accepts a sign, a decimal point and an exponent such as
                    // "1e3", but an inner space as in "1 2" makes the parse fail.
                    int start = i;
                    while (i < list.Length && list[i] != ',') i++;
                    string token = list.Substring(start, i - start).Trim();
                    decimal d;
                    // An empty token, produced by ",," or a trailing comma, is neither NULL nor a
                    // number and so fails here.
                    if (!token.Equals("NULL", StringComparison.OrdinalIgnoreCase) && !decimal.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return false;
                }
                while (i < list.Length && char.IsWhiteSpace(list[i])) i++;
                // End of input right after an item means the list is complete. Any character other
                // than a comma at this point, such as a second literal after a space, rejects the
                // list.
                if (i >= list.Length) return true;
                if (list[i] != ',') return false;
                i++;
            }
        }

        /// <summary>
        /// 添加属性变化申报
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="username"></param>
        /// <param name="oprString"></param>
        /// <param name="tableName"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int ReportAttUpdate(string userid, string username, string oprString, string tableName, string condition, string layerName)
        {
            // REPORTTIME comes from GetDbSystemDate, and the other six columns are bound.
            List<DbParameter> prms = new List<DbParameter>();
            string strOpt = "INSERT INTO PATROLATTCHANGE (USERID,USERNAME,REPORTTIME,OPRSTRING,TABLENAME,CONDITION,LAYERNAME) VALUES (" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("USERID") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("USERNAME") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("OPRSTRING") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("CONDITION") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("LAYERNAME") + ")";
            // OPRSTRING and CONDITION are created first and set through index 0 and 1, so they
            // must stay at the head of the list. Their values are assigned directly, without the
            // ?? "" step the other strings get.
            prms.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("OPRSTRING", 512));
            prms.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("CONDITION", 256));
            prms[0].Value = oprString;
            prms[1].Value = condition;
            // userid goes through StringParameter without coalescing, so a null user ID is stored
            // as NULL rather than "".
            prms.Add(StringParameter("USERID", 50, userid));
            prms.Add(StringParameter("USERNAME", 255, username ?? ""));
            prms.Add(StringParameter("TABLENAME", 255, tableName ?? ""));
            prms.Add(StringParameter("LAYERNAME", 255, layerName ?? ""));
            int iRet = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(strOpt, prms, CommandType.Text);
            // Returns the helper's affected-row count, normally 1 for the single inserted row.
            // Exceptions are not caught here.
            return iRet;
        }

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <returns></returns>
        public bool TestConnection()
        {
            try
            {

                // The using block disposes whatever connection DefaultConnection returns once the
                // open/close probe ends. Any exception while opening, such as a bad connection
                // string or an unreachable server, is reported as false.
                using (DbConnection conn = DatabaseHelper.PatrolDBInstance.DefaultConnection)
                {
                    conn.Open();
                    conn.Close();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取属性审核通过反馈信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public DataSet GetPassedAttUpdate(string userid)
        {
            // Reads this user's change rows that have not been handed out (ISGET = 0). The user ID
            // is bound as a 50-character string.
            string optStr = "SELECT CHECKID,OPRSTRING,CONDITION,TABLENAME,LAYERNAME FROM PATROLATTCHANGE WHERE USERID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("USERID") + " AND ISGET = 0 ;";
            DataSet ds = DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(optStr, new DbParameter[] { StringParameter("USERID", 50, userid) });
            // Rows are returned only after ISGET has been set to 1 on all of this user's change
            // rows. null covers both an empty result and an acknowledging update that changed
            // nothing.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                optStr = "UPDATE PATROLATTCHANGE SET ISGET = 1 WHERE USERID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("USERID");
                int iRet = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optStr, new List<DbParameter> { StringParameter("USERID", 50, userid) }, CommandType.Text);
                if (iRet > 0)
                {
                    return ds;
                }
                else return null;
            }
            else return null;
        }

        /// <summary>
        /// 获取计划巡检点
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public DataSet GetPlans(string userid)
        {
            try
            {
                // Uses bracketed identifiers, which is SQL Server syntax. Selects points not yet
                // reported (ISPOSTBACK 0 or NULL) for the patroller whose PATROLMANID equals
                // userid, with type names joined in.
                string optStr = "SELECT PATROLPOINTID,PATROLPOSITONX,PATROLPOSITONY,PATROLTYPENAME,PLANTIMESTART,PLANTIMEEND,PATROLPOINTPOSITION,REMARK,POINTPIPETYPE,PIPEROUND,POINTDEEP,POINTNO " +
                                "FROM [PATROLPOINTS] A " +
                                "LEFT JOIN [PATROLTYPE]	B ON A.[PATROLTYPEID] = B.[PATROLTYPEID] " +
                                "LEFT JOIN [PATROLMEN] C ON A.[CHECKUSERID] = C.[PATROLMANID] " +
                                "WHERE  (ISPOSTBACK = 0 OR ISPOSTBACK IS NULL) AND PATROLMANID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLMANID");
                DataSet ds = DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(optStr, new DbParameter[] { StringParameter("PATROLMANID", 50, userid) });
                // After the read, all PATROLPLAN rows with this CHECKUSERID get ISGET = 1. This is
                // a different table from the one queried, and the update runs whether or not the
                // select found rows.
                optStr = "UPDATE PATROLPLAN SET ISGET = 1 WHERE CHECKUSERID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("CHECKUSERID");
                DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optStr, new List<DbParameter> { StringParameter("CHECKUSERID", 50, userid) }, CommandType.Text);
                return ds;
            }
            catch { return null; }
        }

        /// <summary>
        /// 获取所有同事的电话号码
        /// </summary>
        /// <returns></returns>
        public DataSet GetAllPhoneNum()
        {
            try
            {
                // Lists the names and numbers of phones with PHONE_USED = 1. The left join keeps
                // phones with no matching patroller, and for those the name column is NULL.
                string optStr = "SELECT PATROLMANNAME,PHONE_NUMBER FROM PHONE A LEFT JOIN PATROLMEN B ON A.PHONE_ID = B.PHONEID WHERE PHONE_USED = 1";
                return GetQueryResult(optStr);
            }
            catch { return null; }
        }

        /// <summary>
        /// 获取反馈值返回
        /// </summary>
        /// <returns></returns>
        public DataSet GetFedBackName()
        {
            try
            {
                // Reads the column names of VALVEPATROLINFO from the SQL Server catalogs
                // SYSCOLUMNS and SYSOBJECTS. That is the table CheckValvePatrolPoint inserts into
                // with hashtable keys as column names.
                string optStr = "SELECT A.NAME FROM SYSCOLUMNS A LEFT JOIN SYSOBJECTS B ON A.ID = B.ID WHERE B.NAME = 'VALVEPATROLINFO'";
                return GetQueryResult(optStr);
            }
            catch { return null; }
        }

        /// <summary>
        /// 获取某用户编号的计划（移动端登陆时用）
        /// </summary>
        /// <param name="patrolID"></param>
        /// <returns></returns>
        public DataSet GetPatrolPlan(string patrolID)
        {
            // Today's date is formatted with the current culture's short pattern, with slashes
            // replaced by dashes, and compared as a string literal with PATROLDATE. The text
            // therefore depends on the culture, and a culture using dots keeps its dots.
            string curDateStr = DateTime.Today.ToShortDateString().Replace("/", "-");
            string optStr = "SELECT A.PLANID,B.PATROLPOINTID,B.PATROLPOSITONX,B.PATROLPOSITONY,A.PATROLTYPE,B.PATROLPOINTPOSITION,B.REMARK," +
                            "B.POINTPIPETYPE,B.PIPEROUND,B.POINTDEEP,B.POINTNO,B.ISNORMALPOINT,A.POINTSTARTTIME,A.POINTENDTIME " +
                            "FROM PATROLPOINTPLAN A JOIN PATROLPOINTSLINE B " +
                            "ON A.POINTID = B.PATROLPOINTID " +
                            "WHERE A.PATROLMANID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLMANID") + " AND PATROLDATE = '" + curDateStr + "' AND ISPOSTBACK = 0";
            // Returns this patroller's unreported points planned for today. The patroller ID is
            // bound as a 50-character string.
            return DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(optStr, new DbParameter[] { StringParameter("PATROLMANID", 50, patrolID) });
        }

        /// <summary>
        /// Marks one planned point as arrived and stamps ARRIVETIME with the GetDbSystemDate
        /// expression. Both IDs are bound as strings, and false means no row matched the plan and
        /// patroller, or an exception occurred.
        /// </summary>
        public bool FedBackPoint(string planID, string userID)
        {
            try
            {
                string optStr = "UPDATE PATROLPOINTPLAN SET ISPOSTBACK = 1 , ARRIVETIME = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE PLANID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PLANID") + " AND PATROLMANID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLMANID");
                return DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optStr, new List<DbParameter> { StringParameter("PLANID", 50, planID), StringParameter("PATROLMANID", 50, userID) }, CommandType.Text) > 0;
            }
            catch { return false; }
        }

        /// <summary>
        /// Returns every PATROLTYPELINE row with a positive PATROLTYPEID, or null on any exception.
        /// </summary>
        public DataSet GetPatrolType()
        {
            try
            {
                return DatabaseHelper.PatrolDBInstance.ExcuteDataSet("SELECT * FROM PATROLTYPELINE WHERE PATROLTYPEID > 0");
            }
            catch { return null; }
        }

        /// <summary>
        /// 获取我的计划
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="dt">当前已有计划表</param>
        /// <returns>返回的计划表数据集</returns>
        public DataSet GetMyPlan(int userID, DataTable dt)
        {
            // planCaseNos collects one placeholder followed by a comma for each row of dt. The
            // query then closes the IN list with an empty literal, so rows A and B give (c0,c1,'')
            // and no rows give (''), which matches only an empty CASENO.
            string planCaseNos = "";
            string optStr = "";
            string columnName = "";
            List<DbParameter> caseNoParams = new List<DbParameter>();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    planCaseNos += DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("CASENO" + i) + ",";
                    // Each row of dt must have a CaseNo column. A missing column throws
                    // ArgumentException before the try below, so it reaches the caller, while a
                    // DBNull value becomes "".
                    caseNoParams.Add(StringParameter("CASENO" + i, 50, dt.Rows[i]["CaseNo"].ToString()));
                }
            }

            try
            {
                // DataServerType picks one of two dialect copies of the same query. SQL Server
                // uses getdate and isnull, and Oracle uses sysdate, nvl and double-quoted aliases
                // that keep the result column names in their mixed case. Any other setting returns
                // null.
                string dataServerType = ConfigurationManager.AppSettings["DataServerType"];
                if (dataServerType == "SQLSERVER")
                {
                    // The CTE joins plan, type, cycle, flow and task-unit rows. It keeps this
                    // user's flows inside their plan window whose task unit covers the current
                    // time, limited to the bound case numbers. The outer select left-joins path,
                    // area and equipment so plans without them still appear, newest first.
                    optStr = @" with temp as (
select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE,
 t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State from
 PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where 
  t7.CASENO in (" + planCaseNos + @"'')
 and  t7.id=t8.planflowid and getdate() between t8.taskstart and taskend and t7.PLAN_STARTTIME<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and t7.userid=" + userID + ")" + @"select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA
from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
 left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from
 Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
 order by PLAN_CREATETIME desc";
                    // Replaces the query with a stricter copy that also requires TASKSTATE to be 0
                    // or NULL. This happens only when ExistColumn returns true and leaves
                    // columnName empty, and apart from that condition the two texts are identical.
                    if (DatabaseHelper.PatrolDBInstance.ExistColumn("PATROL_TASKUNIT", "TASKSTATE", out columnName) && columnName == "")
                    {
                        optStr = @" with temp as (
select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE,
 t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State from
 PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where 
  t7.CASENO in (" + planCaseNos + @"'')
 and  t7.id=t8.planflowid and getdate() between t8.taskstart and taskend and t7.PLAN_STARTTIME<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and (t8.TASKSTATE = 0 or t8.TASKSTATE is null) and t7.userid=" + userID + ")" + @"select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA
from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
 left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from
 Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
 order by PLAN_CREATETIME desc";
                    }
                }
                else if (dataServerType == "ORACLE")
                {
                    // Matches the SQL Server text except for sysdate, nvl and the aliases. Doubled
                    // quotes inside the verbatim string put single double quotes into the SQL.
                    optStr = @" with temp as (
select t7.ID ""flowid"",t1.ID ""id1"",PLANNAME ""PLANNAME"",t7.PLAN_STARTTIME ""PLAN_STARTTIME"",t7.PLAN_ENDTIME ""PLAN_ENDTIME"",t7.CASENO ""CASENO"",t2.ID ""id2"",t2.PID ""PID"",t2.PLANTYPE ""PLANTYPE"",
 t1.ISFEEDBACK ""ISFEEDBACK"",Plan_ID ""Plan_ID"",PLAN_MAKER ""PLAN_MAKER"",PLAN_CREATETIME ""PLAN_CREATETIME"",t6.ID ""ID"",t6.PLANCYCLE ""PLANCYCLE"",t6.TIMELEN ""TIMELEN"",t6.TIMEUNIT ""TIMEUNIT"",ISOPEN ""ISOPEN"",
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID ""Task_ID"",t8.IsArrive as ""Arrive_State"",t8.isfeedback as ""Feedback_State"" from
 PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where 
  t7.CASENO in (" + planCaseNos + @"'')
 and  t7.id=t8.planflowid and sysdate between t8.taskstart and taskend and t7.PLAN_STARTTIME<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and t7.userid=" + userID + ")" + @"select t1.*,t3.ID ""id3"",t3.AREANAME,t3.AREARANGE,t4.id ""id"",t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as ""EquipAREA""
from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
 left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from
 Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
 order by PLAN_CREATETIME desc";
                    // Same TASKSTATE switch as in the SQL Server branch, giving the Oracle copy
                    // with the extra condition.
                    if (DatabaseHelper.PatrolDBInstance.ExistColumn("PATROL_TASKUNIT", "TASKSTATE", out columnName) && columnName == "")
                    {
                        optStr = @" with temp as (
select t7.ID ""flowid"",t1.ID ""id1"",PLANNAME ""PLANNAME"",t7.PLAN_STARTTIME ""PLAN_STARTTIME"",t7.PLAN_ENDTIME ""PLAN_ENDTIME"",t7.CASENO ""CASENO"",t2.ID ""id2"",t2.PID ""PID"",t2.PLANTYPE ""PLANTYPE"",
 t1.ISFEEDBACK ""ISFEEDBACK"",Plan_ID ""Plan_ID"",PLAN_MAKER ""PLAN_MAKER"",PLAN_CREATETIME ""PLAN_CREATETIME"",t6.ID ""ID"",t6.PLANCYCLE ""PLANCYCLE"",t6.TIMELEN ""TIMELEN"",t6.TIMEUNIT ""TIMEUNIT"",ISOPEN ""ISOPEN"",
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID ""Task_ID"",t8.IsArrive as ""Arrive_State"",t8.isfeedback as ""Feedback_State"" from
 PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where 
  t7.CASENO in (" + planCaseNos + @"'')
 and  t7.id=t8.planflowid and sysdate between t8.taskstart and taskend and t7.PLAN_STARTTIME<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and (t8.TASKSTATE = 0 or t8.TASKSTATE is null) and t7.userid=" + userID + ")" + @"select t1.*,t3.ID ""id3"",t3.AREANAME,t3.AREARANGE,t4.id ""id"",t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as ""EquipAREA""
from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
 left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from
 Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
 order by PLAN_CREATETIME desc";
                    }
                }
                else
                {
                    return null;
                }

                // Binds the CASENOn parameters collected above, while userID is concatenated into
                // the text as an int.
                return DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(optStr, caseNoParams.ToArray());
            }
            catch { return null; }
        }

        /// <summary>
        /// 获取我的计划
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>返回的计划表数据集</returns>
        public DataSet GetMyPlan(int userID)
        {
            // Same query as the overload above but without the CASENO filter, so all current plans
            // of the user are returned. With no bound values the query runs through ExcuteDataSet.
            string optStr = "";
            string columnName = "";
            try
            {
                string dataServerType = ConfigurationManager.AppSettings["DataServerType"];
                if (dataServerType == "SQLSERVER")
                {
                    optStr = @" with temp as (
select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE,
 t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State from
 PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where 
 t7.id=t8.planflowid and getdate() between t8.taskstart and taskend and t7.PLAN_STARTTIME<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and t7.userid=" + userID + ")" + @"select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA
from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
 left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from
 Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
 order by PLAN_CREATETIME desc";
                    // The TASKSTATE condition is added under the same ExistColumn test as in the
                    // other overload.
                    if (DatabaseHelper.PatrolDBInstance.ExistColumn("PATROL_TASKUNIT", "TASKSTATE", out columnName) && columnName == "")
                    {
                        optStr = @" with temp as (
select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE,
 t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State from
 PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where 
 t7.id=t8.planflowid and getdate() between t8.taskstart and taskend and t7.PLAN_STARTTIME<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and (t8.TASKSTATE = 0 or t8.TASKSTATE is null) and t7.userid=" + userID + ")" + @"select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA
from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
 left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from
 Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
 order by PLAN_CREATETIME desc";

                    }
                }
                else if (dataServerType == "ORACLE")
                {
                    optStr = @" with temp as (
select t7.ID ""flowid"",t1.ID ""id1"",PLANNAME ""PLANNAME"",t7.PLAN_STARTTIME ""PLAN_STARTTIME"",t7.PLAN_ENDTIME ""PLAN_ENDTIME"",t7.CASENO ""CASENO"",t2.ID ""id2"",t2.PID ""PID"",t2.PLANTYPE ""PLANTYPE"",
 t1.ISFEEDBACK ""ISFEEDBACK"",Plan_ID ""Plan_ID"",PLAN_MAKER ""PLAN_MAKER"",PLAN_CREATETIME ""PLAN_CREATETIME"",t6.ID ""ID"",t6.PLANCYCLE ""PLANCYCLE"",t6.TIMELEN ""TIMELEN"",t6.TIMEUNIT ""TIMEUNIT"",ISOPEN ""ISOPEN"",
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID ""Task_ID"",t8.IsArrive as ""Arrive_State"",t8.isfeedback as ""Feedback_State"" from
 PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where 
 t7.id=t8.planflowid and sysdate between t8.taskstart and taskend and t7.PLAN_STARTTIME<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and t7.userid=" + userID + ")" + @"select t1.*,t3.ID ""id3"",t3.AREANAME,t3.AREARANGE,t4.id ""id"",t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as ""EquipAREA""
from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
 left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from
 Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
 order by PLAN_CREATETIME desc";
                    // Oracle counterpart of the switch above, again adding only the TASKSTATE
                    // condition.
                    if (DatabaseHelper.PatrolDBInstance.ExistColumn("PATROL_TASKUNIT", "TASKSTATE", out columnName) && columnName == "")
                    {
                        optStr = @" with temp as (
select t7.ID ""flowid"",t1.ID ""id1"",PLANNAME ""PLANNAME"",t7.PLAN_STARTTIME ""PLAN_STARTTIME"",t7.PLAN_ENDTIME ""PLAN_ENDTIME"",t7.CASENO ""CASENO"",t2.ID ""id2"",t2.PID ""PID"",t2.PLANTYPE ""PLANTYPE"",
 t1.ISFEEDBACK ""ISFEEDBACK"",Plan_ID ""Plan_ID"",PLAN_MAKER ""PLAN_MAKER"",PLAN_CREATETIME ""PLAN_CREATETIME"",t6.ID ""ID"",t6.PLANCYCLE ""PLANCYCLE"",t6.TIMELEN ""TIMELEN"",t6.TIMEUNIT ""TIMEUNIT"",ISOPEN ""ISOPEN"",
 EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID ""Task_ID"",t8.IsArrive as ""Arrive_State"",t8.isfeedback as ""Feedback_State"" from
 PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 ,patrol_taskunit t8 
 where 
 t7.id=t8.planflowid and sysdate between t8.taskstart and taskend and t7.PLAN_STARTTIME<=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and (t8.TASKSTATE = 0 or t8.TASKSTATE is null) and t7.userid=" + userID + ")" + @"select t1.*,t3.ID ""id3"",t3.AREANAME,t3.AREARANGE,t4.id ""id"",t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as ""EquipAREA""
from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id
 left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id
 left outer  join (select nvl(PATROL_PLANAREA.ID,-1) AS ""areaid"",AREARANGE,Patrol_equips.* from
 Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id 
 order by PLAN_CREATETIME desc";
                    }
                }
                else
                {
                    return null;
                }

                return DatabaseHelper.PatrolDBInstance.ExcuteDataSet(optStr);
            }
            catch { return null; }
        }
        /// <summary>
        /// 结束错误检测
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>是否成功</returns>
        public bool FinishError(string userID)
        {
            try
            {
                // An open error record has ISEXIST = 1, a start time and no end time. If any
                // exist, all of them for this patroller get ERRTIMEEND, and with none the method
                // still returns true. Convert.ToInt32 of a null scalar gives 0.
                if (Convert.ToInt32(ParameterExecuteScalar("SELECT COUNT(*) FROM PATROLERROR WHERE PATROLERID =" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLERID") + " AND ISEXIST = 1 AND ERRTIMESTART IS NOT NULL AND ERRTIMEEND IS NULL", StringParameter("PATROLERID", 50, userID))) > 0)
                {
                    DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("UPDATE PATROLERROR SET ERRTIMEEND = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE PATROLERID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLERID") + " AND ISEXIST = 1 AND ERRTIMESTART IS NOT NULL AND ERRTIMEEND IS NULL", new List<DbParameter> { StringParameter("PATROLERID", 50, userID) }, CommandType.Text);
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 开始错误检测
        /// </summary>
        /// <param name="userID">用户ID</param>
        public void StartError(string userID)
        {
            try
            {
                // A new record with PATROLERRTYPEID 3 is inserted only when no open record exists,
                // so repeated calls do not stack open rows. Every exception is swallowed by the
                // empty catch.
                if (Convert.ToInt32(ParameterExecuteScalar("SELECT COUNT(*) FROM PATROLERROR WHERE PATROLERID =" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLERID") + " AND ISEXIST = 1 AND ERRTIMESTART IS NOT NULL AND ERRTIMEEND IS NULL", StringParameter("PATROLERID", 50, userID))) == 0)
                {
                    DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("INSERT INTO PATROLERROR(PATROLERID,PATROLERRTYPEID,ERRTIMESTART) VALUES (" + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLERID") + ",3," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ")", new List<DbParameter> { StringParameter("PATROLERID", 50, userID) }, CommandType.Text);
                }
            }
            catch { }
        }
        /// <summary>
        /// 更新手机端状态信息
        /// </summary>
        /// <param name="userid">用户ID</param>
        public void UpdatePhoneState(string userid)
        {
            try
            {
                // Three separate updates refresh the position time, set PATROLERSTATE to 1 and set
                // LINE to 1. An exception in one skips the ones after it and is swallowed.
                DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("UPDATE PATROLPOSITON SET PATROLTIME = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE PATROLERID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLERID"), new List<DbParameter> { StringParameter("PATROLERID", 50, userid) }, CommandType.Text);
                DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("UPDATE PATROLSTATE SET PATROLERSTATE = 1 WHERE PATROLERID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLERID"), new List<DbParameter> { StringParameter("PATROLERID", 50, userid) }, CommandType.Text);
                DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("UPDATE USERLOGINFO SET LINE = 1 WHERE USERID = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("USERID"), new List<DbParameter> { StringParameter("USERID", 50, userid) }, CommandType.Text);
            }
            catch { }
        }

        /// <summary>
        /// 上报爆管点
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="userName">用户姓名</param>
        /// <param name="breakPoint">爆管点号</param>
        /// <param name="remark">备注</param>
        /// <returns>爆管点号</returns>
        public int ReportBreakPoint(int userid, string userName, string breakPoint, string remark)
        {
            // Inserts the report, and the SELECT @@IDENTITY in the same batch returns the new
            // row's identity as the break-point ID. userid is concatenated as an int, and the
            // three strings are bound.
            string optStr = "INSERT INTO VALVEBREAKMNG (PATROLMANID,PATROLMANNAME,BREAKPOSITION,REMARK,REPORTTIME) VALUES(" + userid.ToString() + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("PATROLMANNAME") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("BREAKPOSITION") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("REMARK") + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ");SELECT @@IDENTITY";
            try{
                // The new DataSet is replaced at once by the helper's result.
                DataSet ds = new DataSet();
                ds = DatabaseHelper.PatrolDBInstance.ParameterExcuteDataSet(optStr, new DbParameter[] { StringParameter("PATROLMANNAME", 255, userName ?? ""), StringParameter("BREAKPOSITION", 255, breakPoint ?? ""), StringParameter("REMARK", 4000, remark ?? "") });
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The identity is parsed from its text. An empty result or any exception, such
                    // as a NULL identity making ToInt32("") throw, returns 0.
                    return Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
                }
                else
                    return 0;
            }
            catch { return 0; }
        }

        /// <summary>
        /// 获取爆管结果
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="breakPointID">用户汇报的爆管点号</param>
        /// <param name="rltDS">返回结果DataSet</param>
        /// <returns>是否成功</returns>
        public string GetBreakResult(int userid,int breakPointID, out DataSet rltDS)
        {
            // breakPointID is an int and is concatenated as a number. The three columns are read
            // by position below, so the select order matters.
            string optStr = "SELECT ISCANSENDABLE,RESULT,ISQUERY FROM VALVEBREAKMNG WHERE VALVEBREAKID = " + breakPointID.ToString();
            try
            {
                DataSet ds = new DataSet();
                ds = GetQueryResult(optStr);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Column 0 is ISCANSENDABLE and column 2 is ISQUERY, following the select
                    // list. A NULL in either makes Convert.ToInt32("") throw FormatException,
                    // which lands in the catch and returns a status text.
                    int flag = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
                    int isquery = Convert.ToInt32(ds.Tables[0].Rows[0][2].ToString());
                    // ISQUERY is tested before ISCANSENDABLE, so a row with both at 0 returns the
                    // first status text. Every early return assigns rltDS because it is an out
                    // parameter.
                    if (isquery == 0)
                    {
                        rltDS = null;
                        return "服务器端还未爆管";
                    }
                    if (flag == 0)
                    {
                        rltDS = null;
                        return "服务器端正在编辑需关阀门信息";
                    }
                    // RESULT holds XML that is loaded into a new DataSet. DTD processing is
                    // ignored and the resolver is null, so external references are not resolved
                    // during parsing.
                    string result = ds.Tables[0].Rows[0]["RESULT"].ToString();
                    if (!string.IsNullOrEmpty(result))
                    {
                        TextReader tr = new StringReader(result);
                        rltDS = new DataSet();
                        XmlReaderSettings settings = new XmlReaderSettings();
                        settings.DtdProcessing = DtdProcessing.Ignore;
                        settings.XmlResolver = null;
                        rltDS.ReadXml(XmlReader.Create(tr, settings));
                        // After a successful load the row records the fetch time and GETMAN,
                        // written as a quoted literal of the int user ID. The update count is not
                        // checked, and an empty string signals success.
                        optStr = "UPDATE VALVEBREAKMNG SET GETTIME = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",GETMAN = '" + userid.ToString() + "' WHERE VALVEBREAKID = " + breakPointID.ToString();
                        GetOpeResult(optStr);
                        return string.Empty;
                    }
                    else
                    {
                        rltDS = null;
                        return "该爆管点没有需关阀门";
                    }
                }
                else
                {
                    rltDS = null;
                    return "服务器端还未爆管";
                }
            }
            catch { rltDS = null; return "服务器端还未爆管"; }
        }

        /// <summary>
        /// 获取消防栓巡检信息
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="rltDS">获得计划</param>
        /// <returns>是否成功</returns>
        public string GetFirePlugPoints(int userid, out DataSet rltDS)
        {
            // Selects hydrant points assigned to this user that are not yet fetched and not
            // unassigned, and whose plan window contains the GetDbSystemDate time.
            string optStr = "SELECT FIREPLUGID,POINTX,POINTY,PLANTIMESTART,PLANTIMEEND,PATROLPOINTPOSITION,REMARK,MAPNO,USERNO,POINTNO,PIPEROUND,PROPERTYRIGHTDEPT,SETTINGADDR,WATERTYPE,METERNO " +
                "FROM FIREPLUGPOINTS WHERE CHECKUSERID=" + userid.ToString() + " AND " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " BETWEEN PLANTIMESTART AND PLANTIMEEND AND ISGET = 0 AND ISASSIGN = 1";
            try
            {
                rltDS = GetQueryResult(optStr);
                if (rltDS != null && rltDS.Tables.Count > 0 && rltDS.Tables[0].Rows.Count > 0)
                {
                    // The update repeats the same filter so that the rows just returned get ISGET
                    // = 1 and a fetch time. A zero count returns an error text even though rltDS
                    // already holds the rows.
                    optStr = "UPDATE FIREPLUGPOINTS SET ISGET = 1,GETTIME=" + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE CHECKUSERID=" + userid.ToString() + " AND " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " BETWEEN PLANTIMESTART AND PLANTIMEEND AND ISGET = 0 AND ISASSIGN = 1";
                    int iRet = GetOpeResult(optStr);
                    if (iRet > 0)
                    {
                        return string.Empty;
                    }
                    else
                        return "更新数据库异常";
                }
                else
                    return "该巡线员无该时间段巡检计划";
            }
            catch { rltDS = null; return "数据库连接异常"; }
        }

        /// <summary>
        /// 获取获取消防栓巡检返回字段
        /// </summary>
        /// <returns>返回字段</returns>
        public DataSet GetFirePlugBackField()
        {
            try
            {
                // Returns null when the table is empty as well as on an exception.
                string optStr = "SELECT * FROM FIREPLUGBACKFIELD";
                DataSet ds = new DataSet();
                ds = GetQueryResult(optStr);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    return ds;
                else
                    return null;
            }
            catch { return null; }
        }

        /// <summary>
        /// 反馈消防栓巡检点
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="firePlugID">消防栓ID</param>
        /// <param name="fedBackField">反馈字段</param>
        /// <param name="fedBackDetail">反馈字段值</param>
        /// <returns>是否成功（1成功 -1失败）</returns>
        public int FedBackFirePlugPatrol(int userID, int firePlugID, string fedBackField, string fedBackDetail, byte[] media)
        {
            try
            {
                string optStr = string.Empty;
                // Each comma-separated field name must pass IsSafeIdentifier and fedBackDetail
                // must pass IsSafeValueList, because both are written into the INSERT text as
                // given. A null fedBackField becomes "", which fails the identifier test.
                foreach (string field in (fedBackField ?? "").Split(','))
                    if (!IsSafeIdentifier(field)) return -1;
                if (!IsSafeValueList(fedBackDetail)) return -1;
                optStr = "SELECT CHECKUSERID FROM FIREPLUGPOINTS WHERE FIREPLUGID = " + firePlugID.ToString();
                DataSet ds = GetQueryResult(optStr);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The stored CHECKUSERID must equal userID. A mismatch or a missing point
                    // returns -1 before any write.
                    int checkUserID = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
                    if (checkUserID == userID)
                    {
                        optStr = "UPDATE FIREPLUGPOINTS SET ISPOSTBACK =1,POSTBACKTIME = " + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE FIREPLUGID = " + firePlugID.ToString();
                        // Exactly one row must change when the hydrant is marked reported,
                        // otherwise -1 and no insert.
                        int iRet = GetOpeResult(optStr);
                        if (iRet == 1)
                        {
                            // Example: fields "A,B", details "1,'x'" and firePlugID 5 build INSERT
                            // INTO FIREPLUGBACK(FIREPLUGID,A,B,MEDIA) VALUES(5,1,'x',m), where m
                            // is the image placeholder. The counts of fields and values are not
                            // compared here.
                            optStr = "INSERT INTO FIREPLUGBACK(FIREPLUGID," + fedBackField + ",MEDIA) VALUES(" + firePlugID.ToString() + "," + fedBackDetail + "," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + ")";
                            List<DbParameter> prms = new List<DbParameter>();
                            prms.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
                            // A null media array is stored as DBNull in MEDIA.
                            if (media != null) prms[0].Value = media; else prms[0].Value = DBNull.Value;
                            iRet = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(optStr, prms, CommandType.Text);
                            if (iRet == 1)
                            {
                                return 1;
                            }
                            else
                            {
                                // A zero insert count reverts the reported mark. An exception from
                                // the insert skips the revert and ends in the catch with -1.
                                optStr = "UPDATE FIREPLUGPOINTS SET ISPOSTBACK =0,POSTBACKTIME = null WHERE FIREPLUGID = " + firePlugID.ToString();
                                GetOpeResult(optStr);
                            }
                            return -1;
                        }
                        else
                            return -1;
                    }
                    else
                        return -1;
                }
                else
                    return -1;
            }
            catch { return -1; }
        }

        /// <summary>
        /// 上传多媒体到服务器
        /// </summary>
        /// <param name="firstPics">巡检图片</param>
        /// <param name="FilePath">文件存储路径</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="firstORback">一次巡检多媒体值1，二次巡检值2</param>
        /// <returns></returns>
        public string AddEventMedia(byte[][] firstPics, string FilePath, string caseNo,short firstORback)
        {
            // A null array skips all file and database work and returns "".
            if (firstPics != null)
            {
                for (int i = 0; i < firstPics.Length; i++)
                {
                    // Each picture is written to its own file named by a new GUID with a .jpg
                    // extension. FilePath is joined to the name by plain concatenation, so it
                    // needs a trailing separator for the files to land inside the folder.
                    byte[] buff = firstPics[i];
                    //文件夹是否存在,不存在则创建文件夹
                    if (!Directory.Exists(FilePath))
                    {
                        // The folder is checked and created inside the loop, so it exists before
                        // the first file is written.
                        Directory.CreateDirectory(FilePath);
                    }
                    try
                    {
                        //将字节流保存成图片
                        string picName = Guid.NewGuid().ToString();
                        string path = FilePath + picName + ".jpg";
                        // Any write failure returns "" at once. Pictures already written stay on
                        // disk, and no database work happens.
                        MemoryStream MEM = new MemoryStream(buff);
                        FileStream FSTR = new FileStream(path, FileMode.Create);
                        MEM.WriteTo(FSTR);
                        MEM.Close();
                        FSTR.Close();
                        MEM = null;
                        FSTR = null;
                    }
                    catch { return ""; }
                }

                // The folder is passed as both arguments to GZip.Compress together with a file
                // name built from caseNo. An exception returns "".
                string temFilePath = FilePath;
                try
                {
                    //保存未gzip文件到图片保存路径
                    GZip.Compress(temFilePath, temFilePath, caseNo + ".GZIP");

                }
                catch { return ""; }
                // The compressed file is read back from FilePath + caseNo + ".gzip". If it is not
                // found, the method falls through to the final empty-string return.
                if (File.Exists(FilePath + caseNo + ".gzip"))
                {
                    //建立和gzip文件关联的存储字节流
                    FileStream fstr = new FileStream(FilePath + caseNo + ".gzip", FileMode.Open, FileAccess.Read, FileShare.Read);
                    // The buffer is sized to the whole file and filled by a single Read call
                    // before the stream is closed.
                    byte[] file = new byte[fstr.Length];
                    int n = fstr.Read(file, 0, file.Length);
                    //关闭字节流
                    fstr.Close();

                    // firstORback picks the target. 1 sends the compressed bytes as FIRSTPICS to
                    // PATROL_UPDATEEVENTMEDIA, 2 stores them as BACKPICS through
                    // UpdateEventFedBackMedia, and any other value returns "".
                    if (firstORback == 1)
                    {
                        //提交数据库更新第一次巡检炸
                        try
                        {
                            // DefaultConnection is cast to SqlConnection and SqlClient types are
                            // used directly, so this branch requires a SQL Server connection. Any
                            // other connection type throws InvalidCastException, which the catch
                            // turns into "".
                            using (SqlConnection conn = (SqlConnection)DatabaseHelper.PatrolDBInstance.DefaultConnection)
                            {
                                conn.Open();
                                SqlCommand cmd = new SqlCommand("PATROL_UPDATEEVENTMEDIA", conn);
                                cmd.CommandType = CommandType.StoredProcedure;
                                SqlParameter prm1 = new SqlParameter("@CASENO", SqlDbType.VarChar, 50);
                                prm1.Value = caseNo;
                                SqlParameter prm4 = new SqlParameter("@FIRSTPICS", SqlDbType.Image);
                                prm4.Value = file;
                                cmd.Parameters.Add(prm1);
                                cmd.Parameters.Add(prm4);
                                // Returns the success text when the procedure reports a positive
                                // affected-row count, otherwise "".
                                return cmd.ExecuteNonQuery() > 0 ? "成功" : "";
                            }
                        }
                        catch {return ""; }
                    }
                    else if (firstORback == 2)
                    {
                        //提交数据库更新二次巡检炸
                        if (!UpdateEventFedBackMedia(caseNo, file))
                        {
                            return "";
                        }
                        else
                        {
                            return "ok";
                        }
                    }
                }
            }
            // Reached for a null array, a missing compressed file, or a firstORback value other
            // than 1 or 2.
            return "";
        }
    }
}
