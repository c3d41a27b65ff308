/*
 * Serves the mobile patrol client's database work through the shared PatrolDBInstance helper,
 * which is imported statically from DatabaseHelper. The work covers login and logout records,
 * online state, position reports, event cases and their picture attachments, patrol plans,
 * messages, and valve, pipe-burst and fire-hydrant patrols. Most statements embed the placeholder
 * text returned by Oper.GetDbParameter(name) and bind a parameter of the same name built by an
 * Oper.Get*DbParameter factory; integer ids are concatenated straight into the SQL. Many read
 * methods follow the select with an update that sets ISGET = 1, so each row is handed to the
 * client only once. Two-step writes (mark a point as posted back, then insert its detail row) roll
 * the first step back by hand when the second step affects no rows.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using static RENRILIN.DatabaseDAL.DatabaseHelper;
using Model;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Peldavia.MapGISCitySvr.Lawer;

namespace RENRILIN.DatabaseDAL
{
  public  class PhoneDBOper
    {
      /// <summary>
      /// Accepts exactly one column identifier, made of word characters, optionally wrapped in
      /// square brackets and padded with whitespace. For example, " [METERNO] " matches, but "A,B",
      /// "A B" and "X=1" do not, and neither does an empty string, because \w+ needs at least one
      /// character.
      /// </summary>
      private static readonly Regex ColumnNamePattern = new Regex(@"^\s*\[?\w+\]?\s*$");

      /// <summary>
      /// Matches a single SQL literal: a single-quoted string with an optional N prefix and doubled
      /// quotes inside, a signed decimal or exponent number, or NULL. For example, N'it''s',
      /// -3.5e2, .5 and NULL all match.
      /// </summary>
      private const string SqlLiteral = @"(?:N?'(?:[^']|'')*'|[-+]?(?:\d+(?:\.\d*)?|\.\d+)(?:[eE][-+]?\d+)?|NULL)";

      /// <summary>
      /// Anchored at both ends, so the whole input must be a comma-separated list of SqlLiteral
      /// values. IgnoreCase lets "null" match as well. "'ok', 12, NULL" passes; "'a' + 'b'" and an
      /// empty string fail.
      /// </summary>
      private static readonly Regex ValueListPattern = new Regex(@"^\s*" + SqlLiteral + @"\s*(?:,\s*" + SqlLiteral + @"\s*)*$", RegexOptions.IgnoreCase);

      /// <summary>
      /// Builds a 4000-character string parameter and maps a null value to DBNull, so the column
      /// receives SQL NULL. Methods that use "?? \"\"" store an empty string instead.
      /// </summary>
      private static DbParameter GetStringParam(string name, object value)
      {
          DbParameter p = PatrolDBInstance.Oper.GetStringDbParameter(name, 4000);
          p.Value = value ?? (object)DBNull.Value;
          return p;
      }

      #region 插入用户登录日志
      /// <summary>
      /// 插入移动巡检登录登出日志
      /// </summary>
      /// <param name="userName">登录用户名</param>
      public void LogInWriteLog(string userName)
      {
          // GetDbSystemDate embeds the database server's current-date expression, so LOGIN_TIME
          // comes from the database clock and not from this machine.
          string sqlString = @"INSERT INTO PATROLLOG (PATROLNAME,LOGIN_TIME) VALUES (" + PatrolDBInstance.Oper.GetDbParameter("PATROLNAME") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + ")";
          List<DbParameter> param = new List<DbParameter>();
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("PATROLNAME", 4000));
          // A null user name is stored as an empty string, not as NULL.
          param[0].Value = userName ?? "";
          PatrolDBInstance.ParameterExcuteNoQuery(sqlString, param, CommandType.Text);
      }

      /// <summary>
      /// 插入移动巡检登录登出日志
      /// </summary>
      /// <param name="userName">登出用户名</param>
      public void LogOutWriteLog(string userName)
      {
          // Logout inserts a new row that fills only LOGOUT_TIME. The login row is not updated, so
          // login and logout rows are separate records.
          string sqlString = @"INSERT INTO PATROLLOG (PATROLNAME,LOGOUT_TIME) VALUES (" + PatrolDBInstance.Oper.GetDbParameter("PATROLNAME") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + ")";
          List<DbParameter> param = new List<DbParameter>();
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("PATROLNAME", 4000));
          param[0].Value = userName ?? "";
          PatrolDBInstance.ParameterExcuteNoQuery(sqlString, param, CommandType.Text);
      }
      #endregion
      #region 删除用户状态
      /// <summary>
      /// 登出方法
      /// </summary>
      /// <param name="userid">用户id</param>
      public void LogOut(int userid)
      {
          // The STATE = 1 guard means the state changes only from 1 to 0; a repeated call affects
          // zero rows and raises no error.
          PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 0 WHERE USERID = " + userid + " AND STATE = 1");
      }

      /// <summary>
      /// 登入方法
      /// </summary>
      /// <param name="userid">用户id</param>
      public void LogIn(int userid)
      {
          // The mirror of LogOut: the state changes only from 0 to 1, so calling it twice in a row
          // leaves the second call affecting nothing.
          PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 1 WHERE USERID = " + userid + " AND STATE = 0");
      }
      #endregion

      #region 移动端上传自动轨迹
      /// <summary>
      /// 上传参数新增准确度
      /// </summary>
      /// <param name="userID"></params>
      /// <param name="position"></params>
      /// <param name="reportTime"></params>
      /// <param name="Timetolerance"></params>
      /// <param name="cpu"></params>
      /// <param name="battery"></params>
      /// <param name="memory"></params>
      /// <param name="Rtolerance"></params>
      /// <param name="speed"></params>
      /// <param name="accuracy"></params>
      /// <returns></returns>
      public short ReportPosition(int userID, string position, string reportTime, int Timetolerance, float Rtolerance, string cpu="", string battery="", string memory="", string speed = "0", string accuracy = "0")
      {
          // Values are assigned below by list index, so the order of these Add calls and the index
          // assignments must stay in step. Inserting a parameter in the middle would shift every
          // later value.
          List<DbParameter> param = new List<DbParameter>();
          param.Add(PatrolDBInstance.Oper.GetIntDbParameter("USERID"));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("POSITION", 50));
          param.Add(PatrolDBInstance.Oper.GetIntDbParameter("Timetolerance"));
          param.Add(PatrolDBInstance.Oper.GetIntDbParameter("Rtolerance"));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("CPU", 50));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("BATTERY", 50));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("MEMORY", 50));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("SPEED", 50));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("ACCURACY", 50));
          param[0].Value = userID;
          param[1].Value = position;
          param[2].Value = Timetolerance;
          param[3].Value = Rtolerance;
          // Null, empty or whitespace-only strings are all normalised to an empty string before
          // they reach the procedure.
          param[4].Value = (string.IsNullOrWhiteSpace(cpu) ? "" : cpu);
          param[5].Value = (string.IsNullOrWhiteSpace(battery) ? "" : battery);
          param[6].Value = (string.IsNullOrWhiteSpace(memory) ? "" : memory);
          param[7].Value = (string.IsNullOrWhiteSpace(speed) ? "" : speed);
          param[8].Value = (string.IsNullOrWhiteSpace(accuracy) ? "" : accuracy);
          // A supplied report time appends a REPORTTIME parameter and runs the ReportPosition
          // procedure. Without one, the PATROL_PHONE_REPORTPOSITION procedure runs with the first
          // nine parameters only.
          if (!string.IsNullOrEmpty(reportTime))
          {  
              param.Add(PatrolDBInstance.Oper.GetDatetimeDbParameter("REPORTTIME"));
              // Convert.ToDateTime throws FormatException on text it cannot parse. Nothing here
              // catches it, so the exception reaches the caller.
              param[param.Count - 1].Value = Convert.ToDateTime(reportTime);
              string strsql = "ReportPosition";
              // The helper's int result is narrowed to short for the return value.
              return (short)PatrolDBInstance.ParameterExcuteNoQuery(strsql, param, CommandType.StoredProcedure);
          }
          else
          {
              string strsql = "PATROL_PHONE_REPORTPOSITION";
              return (short)PatrolDBInstance.ParameterExcuteNoQuery(strsql, param, CommandType.StoredProcedure);
          }
      }

      #endregion

      #region 发送案件描述信息
      /// <summary>
      /// 上传案件相关信息
      /// </summary>
      /// <param name="userID">用户ID</param>
      /// <param name="caseNo">案件编号</param>
      /// <param name="userName">巡检人名字</param>
      /// <param name="roadName">所在路段</param>
      /// <param name="content">事件内容</param>
      /// <param name="position">所在位置</param>
      /// <param name="pipeID0">管线id</param>
      /// <param name="tableName">表名</param>
      /// <returns>上传成功返回真,否则返回伪</returns>
      public bool ReportEvent(int userID,
                              string caseNo,
                              string userName,
                              string roadName,
                              string content,
                              string position,
                              string pipeID0,
                              string tableName)
      {
          // HAPPENTIME takes the database's current date and CHECKER_ID is the integer userID
          // concatenated into the SQL; every text field is bound as a parameter.
          string sqlString = @"INSERT INTO EVENTINFO(CASENO,REPORT_NAME,EVENT_ROAD,EVENT_DETAIL,HAPPENTIME,CHECKER_ID,EVENT_POSITION,PIPEID0,TABLENAME) VALUES (" + PatrolDBInstance.Oper.GetDbParameter("CASENO") + "," + PatrolDBInstance.Oper.GetDbParameter("REPORT_NAME") + "," + PatrolDBInstance.Oper.GetDbParameter("EVENT_ROAD") + "," + PatrolDBInstance.Oper.GetDbParameter("EVENT_DETAIL") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + "," + userID + "," + PatrolDBInstance.Oper.GetDbParameter("EVENT_POSITION") + "," + PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ")";
          List<DbParameter> param = new List<DbParameter>();
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("CASENO", 4000));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("REPORT_NAME", 4000));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("EVENT_ROAD", 4000));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("EVENT_DETAIL", 4000));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("EVENT_POSITION", 4000));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("PIPEID0", 4000));
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("TABLENAME", 4000));
          // Every null text argument is stored as an empty string.
          param[0].Value = caseNo ?? "";
          param[1].Value = userName ?? "";
          param[2].Value = roadName ?? "";
          param[3].Value = content ?? "";
          param[4].Value = position ?? "";
          param[5].Value = pipeID0 ?? "";
          param[6].Value = tableName ?? "";
          // Reports success only when the insert affected at least one row.
          return PatrolDBInstance.ParameterExcuteNoQuery(sqlString, param, CommandType.Text) > 0;
      }


      /// <summary>
      /// 删除已添加的案件
      /// </summary>
      /// <param name="caseNo">案件编号</param>
      public void deleteNewCase(string caseNo)
      {
          List<DbParameter> param = new List<DbParameter>();
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("CASENO", 4000));
          // A null case number becomes an empty string, so the delete then targets rows whose
          // CASENO is empty.
          param[0].Value = caseNo ?? "";
          // Deletes every EVENTINFO row with this case number, not just one.
          PatrolDBInstance.ParameterExcuteNoQuery(@"DELETE FROM EVENTINFO WHERE CASENO = " + PatrolDBInstance.Oper.GetDbParameter("CASENO"), param, CommandType.Text);
      }
      #endregion

      #region 附件上传和返回上传
      /// <summary>
      ///添加事件附件信息
      /// </summary>
      /// <param name="caseNo">案件编号</param>
      /// <param name="FirstPics">首传截图数据</param>
      /// <returns>返回插入到附件表中唯一标志字符串</returns>
      public string UpdateEventMedia(string caseNo, byte[] FirstPics)
      {
          // caseNo must have the form "pipeId_tableName". For example, "1024_PIPE" stores PIPEID0
          // "1024" and TABLENAME "PIPE"; anything after a second underscore is ignored.
          try
          {
              // The trailing SELECT @@IDENTITY runs in the same batch, so the first cell of the
              // first table is the identity of the row just inserted, returned as text such as
              // "57".
              string sqlString = "INSERT INTO PATROL_EVENTINFO(FIRSTPICS,PIPEID0,TABLENAME) VALUES(" + PatrolDBInstance.Oper.GetDbParameter("FIRSTPICS") + "," + PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ");SELECT @@IDENTITY";
              List<DbParameter> param = new List<DbParameter>();
              param.Add(PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS"));
              param.Add(PatrolDBInstance.Oper.GetStringDbParameter("PIPEID0", 4000));
              param.Add(PatrolDBInstance.Oper.GetStringDbParameter("TABLENAME", 4000));
              param[0].Value = FirstPics;
              // A caseNo without an underscore makes index [1] throw, and a null caseNo throws on
              // Split. Both are caught below.
              param[1].Value = caseNo.Split(new char[] { '_' })[0];
              param[2].Value = caseNo.Split(new char[] { '_' })[1];
              DataSet ds = PatrolDBInstance.ParameterExcuteDataSet(sqlString, param.ToArray());
              return Convert.ToString(ds.Tables[0].Rows[0][0]);
          }
          catch
          {
              // Any failure becomes an empty string, which callers treat as "no attachment id".
              return "";
          }
      }

      /// <summary>
      /// 添加事件附件信息
      /// </summary>
      /// <param name="pipeId">管线id</param>
      /// <param name="layerId">图层ID</param>
      /// <param name="FirstPics">首传添加的截图数据</param>
      /// <returns></returns>
      public string AddEventMedia(string pipeId, string layerId, byte[] FirstPics)
      {
          try
          {
              // With pictures, FIRSTPICS is inserted as an image parameter. Without them, the
              // column is left out of the statement entirely, so the row is created with no
              // picture.
              if (FirstPics != null)
              {
                  string sqlString = "INSERT INTO PATROL_EVENTINFO(FIRSTPICS,PIPEID0,TABLENAME) VALUES(" + PatrolDBInstance.Oper.GetDbParameter("FIRSTPICS") + "," + PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ");SELECT @@IDENTITY";
                  List<DbParameter> param = new List<DbParameter>();
                  param.Add(PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS"));
                  param.Add(PatrolDBInstance.Oper.GetStringDbParameter("PIPEID0", 4000));
                  param.Add(PatrolDBInstance.Oper.GetStringDbParameter("TABLENAME", 4000));
                  param[0].Value = FirstPics;
                  // Null ids are stored as empty strings; the new row's identity is returned the
                  // same way as in UpdateEventMedia.
                  param[1].Value = pipeId ?? "";
                  param[2].Value = layerId ?? "";
                  DataSet ds = PatrolDBInstance.ParameterExcuteDataSet(sqlString, param.ToArray());
                  return Convert.ToString(ds.Tables[0].Rows[0][0]);
              }
              else
              {
                  string sqlString = "INSERT INTO PATROL_EVENTINFO(PIPEID0,TABLENAME) VALUES(" + PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ");SELECT @@IDENTITY";
                  List<DbParameter> param = new List<DbParameter>();
                  param.Add(PatrolDBInstance.Oper.GetStringDbParameter("PIPEID0", 4000));
                  param.Add(PatrolDBInstance.Oper.GetStringDbParameter("TABLENAME", 4000));
                  param[0].Value = pipeId ?? "";
                  param[1].Value = layerId ?? "";
                  DataSet ds = PatrolDBInstance.ParameterExcuteDataSet(sqlString, param.ToArray());
                  return Convert.ToString(ds.Tables[0].Rows[0][0]);
              }
          }
          catch
          {
              // Any database or conversion failure yields an empty string.
              return "";
          }
      }

      /// <summary>
      /// 事件情况返回工单
      /// 更新附件表中对应案件编号的反馈截图
      /// </summary>
      /// <param name="caseNo">案件编号</param>
      /// <param name="fedbackPics">返回上传的截图数据</param>
      /// <returns>返回影响行数的大小</returns>
      public bool UpdateEventFedBackMedia(string caseNo, byte[] fedbackPics)
      {
          // First looks up the case's EVENT_SID; when several EVENTINFO rows share the case
          // number, the first returned row is used.
          List<DbParameter> caseParam = new List<DbParameter>();
          caseParam.Add(PatrolDBInstance.Oper.GetStringDbParameter("CASENO", 4000));
          caseParam[0].Value = caseNo ?? "";
          DataSet idSet = PatrolDBInstance.ParameterExcuteDataSet("SELECT EVENT_SID FROM EVENTINFO WHERE CASENO=" + PatrolDBInstance.Oper.GetDbParameter("CASENO"), caseParam.ToArray());
          object fedbackId = (idSet != null && idSet.Tables.Count > 0 && idSet.Tables[0].Rows.Count > 0) ? idSet.Tables[0].Rows[0][0] : null;
          // No matching case, or an empty id, returns true without writing anything, so callers
          // see success even though no picture was stored.
          if (fedbackId == null || string.IsNullOrEmpty(fedbackId.ToString()))
              return true;
          // The code treats EVENT_SID as the ID of the PATROL_EVENTINFO row and quotes it into the
          // WHERE clause as text; only the picture bytes are bound.
          string sqlString = "UPDATE PATROL_EVENTINFO SET BACKPICS = " + PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + " WHERE ID= '" + fedbackId + "'";
          List<DbParameter> param = new List<DbParameter>();
          param.Add(PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
          param[0].Value = fedbackPics;
          // True only when the update changed at least one attachment row.
          return PatrolDBInstance.ParameterExcuteNoQuery(sqlString, param, CommandType.Text) > 0;
      }

      /// <summary>
      /// 反馈巡检图片
      /// </summary>
      /// <param name="caseNo">案件编号</param>
      /// <param name="fedbackPics">反馈的图片数据</param>
      /// <returns>成功返回真</returns>
      public bool FeedbackEvent(string caseNo, byte[] fedbackPics)
      {
          // Follows the same lookup-then-update steps as UpdateEventFedBackMedia, including
          // returning true when no event matches the case number.
          List<DbParameter> caseParam = new List<DbParameter>();
          caseParam.Add(PatrolDBInstance.Oper.GetStringDbParameter("CASENO", 4000));
          caseParam[0].Value = caseNo ?? "";
          DataSet idSet = PatrolDBInstance.ParameterExcuteDataSet("SELECT EVENT_SID FROM EVENTINFO WHERE CASENO=" + PatrolDBInstance.Oper.GetDbParameter("CASENO"), caseParam.ToArray());
          object fedbackId = (idSet != null && idSet.Tables.Count > 0 && idSet.Tables[0].Rows.Count > 0) ? idSet.Tables[0].Rows[0][0] : null;
          if (fedbackId == null || string.IsNullOrEmpty(fedbackId.ToString()))
              return true;
          string sqlString = "UPDATE PATROL_EVENTINFO SET BACKPICS = " + PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + " WHERE ID= '" + fedbackId + "'";
          List<DbParameter> param = new List<DbParameter>();
          param.Add(PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
          param[0].Value = fedbackPics;
          return PatrolDBInstance.ParameterExcuteNoQuery(sqlString, param, CommandType.Text) > 0;
      }
      #endregion

      #region  完成回去
      /// <summary>
      /// 完成巡检点巡检
      /// </summary>
      /// <param name="pointNo">巡检点id</param>
      /// <returns>影响行数</returns>
      public short CheckPoint(int pointNo)
      {
          // Marks the point as posted back with the database time. The result is the affected-row
          // count narrowed to short, so an unknown point id returns 0.
          string sqlString = "update PATROLPOINTS set ISPOSTBACK = 1,POSTBACKTIME = " + PatrolDBInstance.Oper.GetDbSystemDate() + " where PATROLPOINTID = " + pointNo;
          return (short)GetOpeResult(sqlString);
      }
      #endregion 完成回去

      #region 取得反馈的短消息

      /// <summary>
      /// 取得反馈的短消息
      /// </summary>
      /// <param name="userID">用户ID</param>
      /// <returns>所有未取消息组成的DATASET</returns>
      public DataSet GetShortMsg(int userID)
      {
          // The select runs before the update so the unread messages are captured; the update then
          // marks every message for this patroller as fetched.
          DataSet ds = PatrolDBInstance.ExcuteDataSet("select * from PATROLSHORTMESSAGE where PATROLERID = " + userID + " and ISGET = 0");
          PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLSHORTMESSAGE SET ISGET = 1 WHERE PATROLERID = " + userID);
          return ds;
      }
      #endregion

      #region 根据案件编号取得案件信息
      /// <summary>
      /// 根据案件取得案件信息
      /// </summary>
      /// <param name="caseNo">案件编号</param>
      /// <returns>案件信息</returns>
      public DataSet GetCaseInfoByCaseNo(string caseNo)
      {
          // Matches on the case-number column of FLOWDOINGCASE, whose name is a non-ASCII
          // identifier; the case number is bound as a parameter.
          string sqlString = "select * from FLOWDOINGCASE where 案件编号=" + PatrolDBInstance.Oper.GetDbParameter("CASENO");
          List<DbParameter> param = new List<DbParameter>();
          param.Add(PatrolDBInstance.Oper.GetStringDbParameter("CASENO", 4000));
          param[0].Value = caseNo ?? "";
          return PatrolDBInstance.ParameterExcuteDataSet(sqlString, param.ToArray());
      }
      #endregion

      public DataSet GetCaseInfoByID0(int ID0)
      {
          // The integer id is concatenated into the SQL and the text runs through GetQueryResult.
          string sqlString = "select * from FLOWDOINGCASE where ID0=" + ID0;
          return GetQueryResult(sqlString);
      }

      #region 阀门巡检用途

      /// <summary>
      /// 阀门巡检反馈
      /// </summary>
      /// <param name="pointID">巡检点ID</param>
      /// <param name="valvePatrol">阀门巡检数据</param>
      /// <param name="backPics">反馈数据</param>
      /// <returns>成功返回影响行数，失败返回-1</returns>
      public short CheckValvePatrolPoint(int pointID, Hashtable valvePatrol, byte[] backPics)
      {
          // Builds two statements: the first marks the point as posted back, the second inserts a
          // valvePatrolInfo row whose columns come from the hashtable keys and whose values come
          // from the entries.
          string sqlString = "update PATROLPOINTS set ISPOSTBACK = 1,POSTBACKTIME=" + PatrolDBInstance.Oper.GetDbSystemDate() + " where PATROLPOINTID = " + pointID;
          string sqlString2 = "insert into valvePatrolInfo ( POINTID,";
          string temp = string.Empty;
          string temp2 = pointID + ",";
          List<DbParameter> dpList = new List<DbParameter>();
          // Slot 0 is always the picture parameter, so the value parameters built in the loop
          // start at V1.
          dpList.Add(PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
          // Column and value are taken from the same entry, so they stay aligned whatever order
          // the Hashtable enumerates. For {PRESSURE: 3, STATE: "ok"} the result is "(
          // POINTID,PRESSURE , STATE ,Medias) values ( 12,<V1> , <V2> ,<BACKPICS>)".
          foreach (DictionaryEntry de in valvePatrol)
          {
              string column = de.Key.ToString();
              // An invalid key returns -1 before any database write, so the point is left
              // untouched.
              if (!ColumnNamePattern.IsMatch(column))
                  return -1;
              // Naming each parameter from the growing list count gives unique names V1, V2, and
              // so on.
              string paramName = "V" + dpList.Count;
              temp = temp + column + " , ";
              temp2 = temp2 + PatrolDBInstance.Oper.GetDbParameter(paramName) + " , ";
              // A null hashtable value throws NullReferenceException on ToString, and this method
              // does not catch it.
              dpList.Add(GetStringParam(paramName, de.Value.ToString()));
          }
          // Each piece ends with " , ", so removing the last two characters drops the final comma.
          // With an empty hashtable temp is still empty and Substring throws
          // ArgumentOutOfRangeException.
          temp = temp.Substring(0, temp.Length - 2);
          temp2 = temp2.Substring(0, temp2.Length - 2);
          sqlString2 = sqlString2 + temp + " ,Medias) values ( " + temp2 + "," + PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + ") ";
          // A missing picture is stored as SQL NULL in the Medias column.
          if (backPics != null)
              dpList[0].Value = backPics;
          else
              dpList[0].Value = System.DBNull.Value;
          // The detail row is inserted only when exactly one point row was marked. An unknown
          // point (0 rows) or duplicate ids (more than 1 row) return -1 with no insert.
          int rslt = GetOpeResult(sqlString);
          if (rslt == 1)
          {
              rslt = PatrolDBInstance.ParameterExcuteNoQuery(sqlString2, dpList, CommandType.Text);
              if (rslt > 0)
              {
                  return (short)rslt;
              }
              else
              {
                  // When the insert affects no rows, the point is reset to not posted back with a
                  // NULL time, so it can be reported again.
                  sqlString = "update PATROLPOINTS set ISPOSTBACK = 0,POSTBACKTIME=null where PATROLPOINTID = " + pointID;
                  GetOpeResult(sqlString);
                  return -1;
              }
          }
          return -1;
      }

      #endregion

      #region 各种操作通用方法
      /// <summary>
      /// 各种查询操作通用部分
      /// </summary>
      /// <param name="oprstr">要执行的操作字符串</param>
      /// <returns>结果集合</returns>
      public DataSet GetQueryResult(string oprstr)
      {
          // Runs the SQL text exactly as given, with no parameters, so callers must have built the
          // whole statement themselves.
          return PatrolDBInstance.ExcuteDataSet(oprstr);
      }

      /// <summary>
      /// 各种操作通用
      /// </summary>
      /// <param name="oprstr">要执行的操作字符串</param>
      /// <returns>影响行数</returns>
      public int GetOpeResult(string oprstr)
      {
          // Same as GetQueryResult but for statements that return an affected-row count.
          return PatrolDBInstance.ExecuteNonQuery(oprstr);
      }
      #endregion

      #region 信息点修改操作
      /// <summary>
      /// 巡检员上传属性修改信息
      /// </summary>
      /// <param name="userid">用户的ID</param>
      /// <param name="username">用户名称</param>
      /// <param name="oprString">设置的字段，使用逗号分隔的形式</param>
      /// <param name="tableName">表名</param>
      /// <param name="condition">条件，sql形式</param>
      /// <param name="layerName">所在图层名称</param>
      /// <returns>大于0为成功</returns>
      public int ReportAttUpdate(string userid, string username, string oprString, string tableName, string condition, string layerName)
      {
          List<DbParameter> paras = new List<DbParameter>();
          // REPORTTIME uses the database date; the other six values are bound parameters.
          string sqlstring = "INSERT INTO PATROLATTCHANGE (USERID,USERNAME,REPORTTIME,OPRSTRING,TABLENAME,CONDITION,LAYERNAME) VALUES (" + PatrolDBInstance.Oper.GetDbParameter("USERID") + "," + PatrolDBInstance.Oper.GetDbParameter("USERNAME") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + "," + PatrolDBInstance.Oper.GetDbParameter("OPRSTRING") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + "," + PatrolDBInstance.Oper.GetDbParameter("CONDITION") + "," + PatrolDBInstance.Oper.GetDbParameter("LAYERNAME") + ")";
          // OPRSTRING is sized 512 and CONDITION 256, unlike the 4000 used for the other text
          // parameters.
          paras.Add(PatrolDBInstance.Oper.GetStringDbParameter("OPRSTRING", 512));
          paras.Add(PatrolDBInstance.Oper.GetStringDbParameter("CONDITION", 256));
          paras.Add(PatrolDBInstance.Oper.GetStringDbParameter("USERNAME", 4000));
          paras.Add(PatrolDBInstance.Oper.GetStringDbParameter("TABLENAME", 4000));
          paras.Add(PatrolDBInstance.Oper.GetStringDbParameter("LAYERNAME", 4000));
          // These two values are assigned as given with no null mapping, unlike username,
          // tableName and layerName below.
          paras[0].Value = oprString;
          paras[1].Value = condition;
          paras[2].Value = username ?? "";
          paras[3].Value = tableName ?? "";
          paras[4].Value = layerName ?? "";
          // USERID is bound through GetStringParam, so a null user id reaches the database as
          // NULL.
          paras.Add(GetStringParam("USERID", userid));
          // Returns the affected-row count; a value above 0 means the change request was recorded.
          return PatrolDBInstance.ParameterExcuteNoQuery(sqlstring, paras, CommandType.Text);
      }

      /// <summary>
      /// 测试通讯模块的数据库连接
      /// </summary>
      /// <returns>真为连接成功</returns>
      public bool TestConnection()
      {
          try
          {
              // The using block disposes the connection returned by DefaultConnection after it has
              // been opened and closed; any exception along the way results in false.
              using (DbConnection conn = PatrolDBInstance.DefaultConnection)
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
      /// 获取当前用户的已通过审核的属性编辑内容
      /// </summary>
      /// <param name="userid"></param>
      public DataSet GetPassedAttUpdate(string userid)
      {
          // Filters only on USERID and ISGET = 0; no other column is checked.
          string sqlstring = "SELECT CHECKID,OPRSTRING,CONDITION,TABLENAME,LAYERNAME FROM PATROLATTCHANGE WHERE USERID = " + PatrolDBInstance.Oper.GetDbParameter("USERID") + " AND ISGET = 0 ;";
          DataSet ds = PatrolDBInstance.ParameterExcuteDataSet(sqlstring, new DbParameter[] { GetStringParam("USERID", userid) });
          // Only a non-empty result leads to the update that sets ISGET = 1 on all of the user's
          // rows.
          if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
          {
              sqlstring = "UPDATE PATROLATTCHANGE SET ISGET = 1 WHERE USERID = " + PatrolDBInstance.Oper.GetDbParameter("USERID");
              int rt = PatrolDBInstance.ParameterExcuteNoQuery(sqlstring, new List<DbParameter> { GetStringParam("USERID", userid) }, CommandType.Text);
              // The rows are returned only if the mark-as-fetched update changed something;
              // otherwise null is returned even though rows were read.
              if (rt > 0)
              {
                  return ds;
              }
              else
                  return null;
          }
          else
              return null;
      }

      #endregion

      #region 投诉修改

      /// <summary>
      /// 获取对应巡检人的计划表
      /// </summary>
      /// <param name="userid"></param>
      /// <returns></returns>
      public DataSet GetPlans(string userid)
      {
          try
          {
              // Inner-joins points to their patrol type, left-joins patrolmen, and keeps points
              // not yet posted back (ISPOSTBACK 0 or NULL) for this patrolman.
              string sqlstring = "SELECT PATROLPOINTID,PATROLPOSITONX,PATROLPOSITONY,PATROLTYPENAME,PLANTIMESTART,PLANTIMEEND,PATROLPOINTPOSITION,REMARK,POINTPIPETYPE,PIPEROUND,POINTDEEP,POINTNO FROM [PATROLPOINTS] A JOIN [PATROLTYPE]\tB ON A.[PATROLTYPEID] = B.[PATROLTYPEID] LEFT JOIN [PATROLMEN] C ON A.[CHECKUSERID] = C.[PATROLMANID] WHERE  (ISPOSTBACK = 0 OR ISPOSTBACK IS NULL) AND PATROLMANID = " + PatrolDBInstance.Oper.GetDbParameter("USERID");
              DataSet ds = PatrolDBInstance.ParameterExcuteDataSet(sqlstring, new DbParameter[] { GetStringParam("USERID", userid) });
              // Marks rows in PATROLPLAN as fetched, a different table from the one the query
              // reads.
              sqlstring = "UPDATE PATROLPLAN SET ISGET = 1 WHERE CHECKUSERID = " + PatrolDBInstance.Oper.GetDbParameter("USERID");
              PatrolDBInstance.ParameterExcuteNoQuery(sqlstring, new List<DbParameter> { GetStringParam("USERID", userid) }, CommandType.Text);
              return ds;
          }
          catch
          {
              // Any exception, including one from the update after the read succeeded, discards
              // the data and returns null.
              return null;
          }
      }

      /// <summary>
      /// 获取手机的所有巡检人电话
      /// </summary>
      /// <returns></returns>
      public DataSet GetAllPhoneNum()
      {
          try
          {
              // The inner join keeps only patrolmen linked to a phone record, and only phones
              // flagged PHONE_USED = 1.
              string sqlstring = "SELECT PATROLMANNAME,PHONE_NUMBER FROM PHONE A JOIN PATROLMEN B ON A.PHONE_ID = B.PHONEID WHERE PHONE_USED = 1";
              return GetQueryResult(sqlstring);
          }
          catch
          {
              return null;
          }
      }

      #endregion

      #region 阀门巡检信息
      /// <summary>
      /// 获取要上传的属性的名称
      /// </summary>
      /// <returns></returns>
      public DataSet GetFedBackName()
      {
          try
          {
              // Reads the column names of VALVEPATROLINFO from the system catalog. These are the
              // names that CheckValvePatrolPoint accepts as hashtable keys, and the list also
              // includes POINTID and Medias.
              string sqlstring = "SELECT A.NAME FROM SYSCOLUMNS A JOIN SYSOBJECTS B ON A.ID = B.ID WHERE B.NAME = 'VALVEPATROLINFO'";
              return GetQueryResult(sqlstring);
          }
          catch
          {
              return null;
          }
      }
      #endregion

      #region  用户状态检测

      /// <summary>
      /// 获取巡检点
      /// </summary>
      /// <param name="patrolID">用户id</param>
      /// <returns>巡检点的结果集</returns>
      public DataSet GetPatrolPlan(string patrolID)
      {
          // ToShortDateString follows the current culture's date pattern, and slashes are then
          // replaced with dashes. The resulting text is compared with PATROLDATE as a quoted
          // literal, so the server culture decides which stored format matches.
          string cur = DateTime.Today.ToShortDateString().Replace("/", "-");
          string sqlstring =
              "SELECT A.PLANID,B.PATROLPOINTID,B.PATROLPOSITONX,B.PATROLPOSITONY,A.PATROLTYPE,B.PATROLPOINTPOSITION,B.REMARK,B.POINTPIPETYPE,B.PIPEROUND,B.POINTDEEP,B.POINTNO,B.ISNORMALPOINT,A.POINTSTARTTIME,A.POINTENDTIME FROM PATROLPOINTPLAN A JOIN PATROLPOINTSLINE B ON A.POINTID = B.PATROLPOINTID WHERE A.PATROLMANID = " +
              PatrolDBInstance.Oper.GetDbParameter("PATROLMANID") + " AND PATROLDATE = '" + cur + "' AND ISPOSTBACK = 0";
          // Returns today's plans for the patrolman that are not yet posted back; the patrolman id
          // is bound as a string parameter.
          return PatrolDBInstance.ParameterExcuteDataSet(sqlstring, new DbParameter[] { GetStringParam("PATROLMANID", patrolID) });
      }

      /// <summary>
      /// 反馈未去巡检点
      /// </summary>
      /// <param name="planID">计划id</param>
      /// <param name="userID">用户id</param>
      /// <returns>bool值</returns>
      public bool FedBackPoint(string planID, string userID)
      {
          try
          {
              // Marks one plan as posted back and stamps ARRIVETIME with the database date, but
              // only when the plan belongs to this patrolman.
              string sqlstring = "UPDATE PATROLPOINTPLAN SET ISPOSTBACK = 1 , ARRIVETIME = " +
                                 PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE PLANID = " + PatrolDBInstance.Oper.GetDbParameter("PLANID") +
                                 " AND PATROLMANID = " + PatrolDBInstance.Oper.GetDbParameter("PATROLMANID");
              List<DbParameter> paras = new List<DbParameter>();
              paras.Add(GetStringParam("PLANID", planID));
              paras.Add(GetStringParam("PATROLMANID", userID));
              // False when no plan matched or when the update threw an exception.
              return PatrolDBInstance.ParameterExcuteNoQuery(sqlstring, paras, CommandType.Text) > 0;
          }
          catch
          {
              return false;
          }
      }
      #endregion

      #region 计划任务相关操作

      /// <summary>
      /// 获取巡检类型配置表
      /// </summary>
      public DataSet GetPatrolType()
      {
          try
          {
              // Keeps only patrol types with a positive id.
              string sqlstring =
                  "SELECT * FROM PATROLTYPELINE WHERE PATROLTYPEID > 0";
              return PatrolDBInstance.ExcuteDataSet(sqlstring);
          }
          catch
          {
              return null;
          }
      }

      /// <summary>
      /// 获取巡检计划
      /// </summary>
      /// <param name="userID"></param>
      /// <param name="dt"></param>
      public DataSet GetMyPlan(int userID, DataTable dt)
      {
          // Builds an IN list of placeholders CASENO0..CASENOn-1, one for each row's CaseNo value
          // in dt.
          string caseNos = "";
          string sqlstring = "";
          List<DbParameter> caseParams = new List<DbParameter>();
          if (dt != null && dt.Rows.Count > 0)
          {
              for (int i = 0; i < dt.Rows.Count; i++)
              {
                  caseNos = caseNos + PatrolDBInstance.Oper.GetDbParameter("CASENO" + i) + ",";
                  // dt must have a CaseNo column. A missing column throws here, outside the try
                  // block, so the exception reaches the caller.
                  caseParams.Add(GetStringParam("CASENO" + i, dt.Rows[i]["CaseNo"].ToString()));
              }
          }
          // One extra placeholder bound to an empty string is always appended, so the IN list is
          // never empty. Two rows "A1" and "B2" give IN (<CASENO0>,<CASENO1>,<CASENO2>) with the
          // values "A1", "B2" and "". A null dt gives just (<CASENO0>) = "".
          caseNos = caseNos + PatrolDBInstance.Oper.GetDbParameter("CASENO" + caseParams.Count);
          caseParams.Add(GetStringParam("CASENO" + caseParams.Count, ""));
          try
          {
              // The temp CTE keeps plan flows for this user and these case numbers whose start and
              // end times bracket the database date. It left-joins the task unit current at
              // getdate() to supply arrive and feedback states; the outer query attaches path,
              // area and equipment, newest plan first.
              sqlstring = " with temp as ( select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE,"
                          + " t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN,"
                          + " EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State"
                          + " from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7"
                          + " left join patrol_taskunit t8 on t7.id=t8.planflowid and getdate() between t8.taskstart and taskend"
                          + " where t7.CASENO in (" + caseNos + ") and t7.PLAN_STARTTIME<=" + PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + PatrolDBInstance.Oper.GetDbSystemDate()
                          + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and t7.userid=" + userID + ")"
                          + " select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA"
                          + " from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id"
                          + " left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5"
                          + " on  t1.EQUIP_ENTITYIDS =t5.id order by PLAN_CREATETIME desc";
              // Any query failure returns null.
              return PatrolDBInstance.ParameterExcuteDataSet(sqlstring, caseParams.ToArray());
          }
          catch
          {
              return null;
          }
      }
      #endregion

      #region 判定是否已经报错
      /// <summary>
      /// 完成巡线员报错
      /// </summary>
      /// <param name="userID"></param>
      public bool FinishError(string userID)
      {
          try
          {
              // Counts open error records for the patroller, meaning ones that have a start time,
              // no end time and ISEXIST = 1.
              DataSet countSet = PatrolDBInstance.ParameterExcuteDataSet("SELECT COUNT(*) FROM PATROLERROR WHERE PATROLERID =" + PatrolDBInstance.Oper.GetDbParameter("PATROLERID")
                                                                 + " AND ISEXIST = 1 AND ERRTIMESTART IS NOT NULL AND ERRTIMEEND IS NULL", new DbParameter[] { GetStringParam("PATROLERID", userID) });
              if (
                  Convert.ToInt32(countSet.Tables[0].Rows[0][0]) > 0)
              {
                  // Closes every open record at once with the database date. When no record is
                  // open the method still returns true.
                  PatrolDBInstance.ParameterExcuteNoQuery("UPDATE PATROLERROR SET ERRTIMEEND = " +
                      PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE PATROLERID = " + PatrolDBInstance.Oper.GetDbParameter("PATROLERID") +
                                                 " AND ISEXIST = 1 AND ERRTIMESTART IS NOT NULL AND ERRTIMEEND IS NULL", new List<DbParameter> { GetStringParam("PATROLERID", userID) }, CommandType.Text);
              }
              return true;
          }
          catch
          {
              // False only when a query throws.
              return false;
          }
      }

      /// <summary>
      /// 开始巡线员报错
      /// </summary>
      public void StartError(string userID)
      {
          try
          {
              // Inserts a new record only when the same open-record count is zero, so repeated
              // calls do not stack open records; the type id is fixed at 3.
              DataSet countSet = PatrolDBInstance.ParameterExcuteDataSet("SELECT COUNT(*) FROM PATROLERROR WHERE PATROLERID =" + PatrolDBInstance.Oper.GetDbParameter("PATROLERID")
                                                     + " AND ISEXIST = 1 AND ERRTIMESTART IS NOT NULL AND ERRTIMEEND IS NULL", new DbParameter[] { GetStringParam("PATROLERID", userID) });
              if (
                  Convert.ToInt32(
                      countSet.Tables[0].Rows[0][0]) == 0)
              {
                  // ERRTIMESTART uses the database date; any exception is swallowed and the caller
                  // gets no signal.
                  PatrolDBInstance.ParameterExcuteNoQuery("INSERT INTO PATROLERROR(PATROLERID,PATROLERRTYPEID,ERRTIMESTART) VALUES (" +
                                                 PatrolDBInstance.Oper.GetDbParameter("PATROLERID") + ",3," + PatrolDBInstance.Oper.GetDbSystemDate() + ")", new List<DbParameter> { GetStringParam("PATROLERID", userID) }, CommandType.Text);
              }
          }
          catch
          {
          }
      }
      #endregion  判定是否已经报错

      #region 用户更新
      /// <summary>
      /// 更新用户状态 ，目的为检查编辑端下线情况
      /// </summary>
      /// <param name="userid">用户ID</param>
      public void UpdatePhoneState(string userid)
      {
          try
          {
              // Three independent updates: the position timestamp, the patroller state set to 1,
              // and the LINE flag set to 1. If one throws, the later ones are skipped and the
              // error is swallowed.
              PatrolDBInstance.ParameterExcuteNoQuery("UPDATE PATROLPOSITON SET PATROLTIME = " + PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE PATROLERID = " + PatrolDBInstance.Oper.GetDbParameter("USERID"), new List<DbParameter> { GetStringParam("USERID", userid) }, CommandType.Text);
              PatrolDBInstance.ParameterExcuteNoQuery("UPDATE PATROLSTATE SET PATROLERSTATE = 1 WHERE PATROLERID = " + PatrolDBInstance.Oper.GetDbParameter("USERID"), new List<DbParameter> { GetStringParam("USERID", userid) }, CommandType.Text);
              PatrolDBInstance.ParameterExcuteNoQuery("UPDATE USERLOGINFO SET LINE = 1 WHERE USERID = " + PatrolDBInstance.Oper.GetDbParameter("USERID"), new List<DbParameter> { GetStringParam("USERID", userid) }, CommandType.Text);
          }
          catch
          {
          }
      }
      #endregion

      #region 爆管信息
      /// <summary>
      /// 报告爆管点
      /// </summary>
      /// <param name="userid"></param>
      /// <param name="breakPoint"></param>
      /// <returns></returns>
      public int ReportBreakPoint(int userid, string userName, string breakPoint, string remark)
      {
          // userid is concatenated as an integer; the trailing SELECT @@IDENTITY returns the new
          // VALVEBREAKID from the same batch.
          string sqlstring = "INSERT INTO VALVEBREAKMNG (PATROLMANID,PATROLMANNAME,BREAKPOSITION,REMARK,REPORTTIME) VALUES("
              + userid.ToString() + "," + PatrolDBInstance.Oper.GetDbParameter("PATROLMANNAME") + "," + PatrolDBInstance.Oper.GetDbParameter("BREAKPOSITION") + ","
              + PatrolDBInstance.Oper.GetDbParameter("REMARK") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + ");SELECT @@IDENTITY";
          try
          {
              List<DbParameter> paras = new List<DbParameter>();
              paras.Add(PatrolDBInstance.Oper.GetStringDbParameter("PATROLMANNAME", 4000));
              paras.Add(PatrolDBInstance.Oper.GetStringDbParameter("BREAKPOSITION", 4000));
              paras.Add(PatrolDBInstance.Oper.GetStringDbParameter("REMARK", 4000));
              paras[0].Value = userName ?? "";
              paras[1].Value = breakPoint ?? "";
              paras[2].Value = remark ?? "";
              // This empty DataSet is replaced at once by the query result.
              DataSet ds = new DataSet();
              ds = PatrolDBInstance.ParameterExcuteDataSet(sqlstring, paras.ToArray());
              if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
              {
                  // Returns the new id; 0 means no row came back or an exception occurred.
                  return Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
              }
              else
                  return 0;
          }
          catch
          {
              return 0;
          }
      }

      /// <summary>
      /// 获取爆管的结果
      /// </summary>
      /// <param name="breakPointID">爆管点的编号</param>
      /// <returns>要关的阀门</returns>
      public string GetBreakResult(int userid, int breakPointID, out DataSet rltDS)
      {
          // Checks run in this order: ISQUERY = 0 returns the not-yet-burst message, ISCANSENDABLE
          // = 0 returns the still-editing message, and an empty RESULT returns the no-valves
          // message. An empty string with rltDS filled means success.
          string sqlstring = "SELECT ISCANSENDABLE,RESULT,ISQUERY FROM VALVEBREAKMNG WHERE VALVEBREAKID = " + breakPointID;
          try
          {
              DataSet ds = new DataSet();
              ds = GetQueryResult(sqlstring);
              if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
              {
                  // A NULL column turns into an empty string, and Convert.ToInt32 then throws; the
                  // catch reports the same not-yet-burst message as a missing row.
                  int cansend = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
                  int isquery = Convert.ToInt32(ds.Tables[0].Rows[0][2].ToString());
                  if (isquery == 0)
                  {
                      rltDS = null;
                      return "服务器端还未爆管";
                  }
                  if (cansend == 0)
                  {
                      rltDS = null;
                      return "服务器端正在编辑需关阀门信息";
                  }
                  string rlt = ds.Tables[0].Rows[0]["RESULT"].ToString();
                  if (!string.IsNullOrEmpty(rlt))
                  {
                      System.IO.TextReader txr = new System.IO.StringReader(rlt);
                      rltDS = new DataSet();
                      // RESULT holds XML that ReadXml loads into rltDS. Only after a successful
                      // parse is the fetch time recorded, with GETMAN set to the user id as quoted
                      // text.
                      rltDS.ReadXml(txr);
                      sqlstring = "UPDATE VALVEBREAKMNG SET GETTIME = " + PatrolDBInstance.Oper.GetDbSystemDate()
                          + ",GETMAN = '" + userid.ToString() + "' WHERE VALVEBREAKID = " + breakPointID;
                      GetOpeResult(sqlstring);
                      return string.Empty;
                  }
                  // rltDS is assigned on every return path because it is an out parameter.
                  rltDS = null;
                  return "该爆管点没有需关阀门";
              }
              else
              {
                  rltDS = null;
                  return "服务器端还未爆管";
              }
          }
          catch
          {
              rltDS = null;
              return "服务器端还未爆管";
          }
      }
      #endregion

      #region  消火栓信息
      /// <summary>
      /// 获取消防栓巡检信息
      /// </summary>
      /// <param name="userid">用户id</param>
      /// <param name="rltDS">巡检点数据集</param>
      /// <returns>出错原因</returns>
      public string GetFirePlugPoints(int userid, out DataSet rltDS)
      {
          // Selects hydrant points assigned to this user that are not yet fetched and whose
          // planned window contains the database date.
          string sqlstring = "SELECT FIREPLUGID,POINTX,POINTY,PLANTIMESTART,PLANTIMEEND,PATROLPOINTPOSITION,REMARK,MAPNO,USERNO,POINTNO,PIPEROUND,PROPERTYRIGHTDEPT,SETTINGADDR,WATERTYPE,METERNO FROM FIREPLUGPOINTS WHERE CHECKUSERID="
          + userid.ToString() + " AND " + PatrolDBInstance.Oper.GetDbSystemDate() + " BETWEEN PLANTIMESTART AND PLANTIMEEND AND ISGET = 0 AND ISASSIGN = 1";
          try
          {
              rltDS = GetQueryResult(sqlstring);
              if (rltDS != null && rltDS.Tables.Count > 0 && rltDS.Tables[0].Rows.Count > 0)
              {
                  // Uses the same filter as the select, so the rows returned are the ones that get
                  // marked ISGET = 1 with a fetch time.
                  sqlstring = "UPDATE FIREPLUGPOINTS SET ISGET = 1,GETTIME=" + PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE CHECKUSERID="
                      + userid.ToString() + " AND " + PatrolDBInstance.Oper.GetDbSystemDate() + " BETWEEN PLANTIMESTART AND PLANTIMEEND AND ISGET = 0 AND ISASSIGN = 1";
                  int rlt = GetOpeResult(sqlstring);
                  // An update that changes no rows returns the update-error message even though
                  // rltDS already holds rows.
                  if (rlt > 0)
                  {
                      return string.Empty;
                  }
                  else
                      return "更新数据库异常";
              }
              // When nothing matched, rltDS keeps the empty result set (not null) and the no-plan
              // message is returned.
              return "该巡线员无该时间段巡检计划";
          }
          catch
          {
              // Only an exception sets rltDS to null.
              rltDS = null;
              return "数据库连接异常";
          }
      }

      /// <summary>
      /// 获去消火栓反馈信息字段
      /// </summary>
      /// <returns>反馈信息字段名称和描述的集合</returns>
      public DataSet GetFirePlugBackField()
      {
          try
          {
              string sqlstring = "SELECT * FROM FIREPLUGBACKFIELD";
              DataSet rlt = new DataSet();
              rlt = GetQueryResult(sqlstring);
              // Returns null both for an empty table and for an error, so callers cannot tell the
              // two apart.
              if (rlt != null && rlt.Tables.Count > 0 && rlt.Tables[0].Rows.Count > 0)
                  return rlt;
              else
                  return null;
          }
          catch
          {
              return null;
          }
      }

      /// <summary>
      /// 消火栓巡检反馈情况
      /// </summary>
      /// <param name="userID">用户id</param>
      /// <param name="firePlugID">消火栓ID</param>
      /// <param name="fedBackField">反馈字段</param>
      /// <param name="fedBackDetail">反馈内容</param>
      /// <param name="media">反馈的截图数据</param>
      /// <returns></returns>
      public int FedBackFirePlugPatrol(int userID, int firePlugID, string fedBackField, string fedBackDetail, byte[] media)
      {
          try
          {
              // fedBackField and fedBackDetail are placed directly into the INSERT text, so every
              // comma-separated field must be a single column name and the detail must be a
              // literal list. "STATE,PRESSURE" with "'good', 0.3" passes. An empty field string
              // splits to [""], which fails the check.
              if (fedBackField == null || !fedBackField.Split(',').All(c => ColumnNamePattern.IsMatch(c))
                  || fedBackDetail == null || !ValueListPattern.IsMatch(fedBackDetail))
              {
                  return -1;
              }
              string sqlstring = string.Empty;
              sqlstring = "SELECT CHECKUSERID FROM FIREPLUGPOINTS WHERE FIREPLUGID = " + firePlugID;
              DataSet ds = GetQueryResult(sqlstring);
              // Only the user recorded as the hydrant's CHECKUSERID may post feedback; any other
              // user gets -1. A NULL CHECKUSERID makes Convert throw, which is also caught as -1.
              if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
              {
                  int id = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
                  if (id == userID)
                  {
                      sqlstring = "UPDATE FIREPLUGPOINTS SET ISPOSTBACK =1,POSTBACKTIME = " +
                                  PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE FIREPLUGID = " + firePlugID;
                      int rlt = GetOpeResult(sqlstring);
                      // The detail row is inserted only when exactly one hydrant row was marked as
                      // posted back.
                      if (rlt == 1)
                      {
                          // The hydrant id is concatenated as an integer and the picture is bound
                          // as BACKPICS; the number of fields and values is not compared here.
                          sqlstring = "INSERT INTO FIREPLUGBACK(FIREPLUGID," + fedBackField + ",MEDIA) VALUES(" + firePlugID.ToString() +
                                      "," + fedBackDetail + "," + PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + ")";
                          List<DbParameter> dpList = new List<DbParameter>();
                          dpList.Add(PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
                          if (media != null)
                              dpList[0].Value = media;
                          else
                              dpList[0].Value = System.DBNull.Value;

                          rlt = PatrolDBInstance.ParameterExcuteNoQuery(sqlstring, dpList, CommandType.Text);
                          if (rlt == 1)
                          {
                              return 1;
                          }
                          else
                          {
                              // When the insert does not affect exactly one row, the point is
                              // reset to not posted back so the feedback can be sent again.
                              sqlstring = "UPDATE FIREPLUGPOINTS SET ISPOSTBACK =0,POSTBACKTIME = null WHERE FIREPLUGID = " + firePlugID;
                              GetOpeResult(sqlstring);
                              return -1;
                          }
                      }
                      else
                      {
                          return -1;
                      }
                  }
                  else
                  {
                      return -1;
                  }
              }
              else
              {
                  return -1;
              }
          }
          catch
          {
              // Every failure, whether validation, lookup, ownership, an update or an exception,
              // returns -1; only a complete success returns 1.
              return -1;
          }
      }

      #endregion

      #region 常用通用方法
      #region 事件附加描述信息
      /// <summary>
      ///添加事件附件信息
      /// </summary>
      /// <param name="firstPics">文件数组</param>
      /// <param name="FilePath">压缩文件路径</param>
      /// <param name="caseNo">案件编号</param>
      /// <param name="firstORback">首传还是返回 1为首传 2为返回</param>
      /// <returns>返回插入到附件表中唯一标志字符串</returns>
      public string AddEventMedia(byte[][] firstPics, string FilePath, string caseNo, short firstORback )
      {
          // A null picture array skips all the work and returns an empty string.
          if (firstPics != null)
          {
              for (int i = 0; i < firstPics.Length; i++)
              {

                  byte[] data = firstPics[i];
                  // The directory is created on demand inside the loop. FilePath is joined to file
                  // names by plain concatenation, so it must end with a path separator.
                  if (!System.IO.Directory.Exists(FilePath))
                  {
                      System.IO.Directory.CreateDirectory(FilePath);//创建文件夹
                  }

                  try
                  {
                      // A new GUID gives each image a unique .jpg name, so FileMode.Create never
                      // overwrites an earlier picture from the same batch.
                      string guid = Guid.NewGuid().ToString();
                      string fileName = FilePath + guid + ".jpg";
                      System.IO.MemoryStream m = new System.IO.MemoryStream(data);
                      System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
                      m.WriteTo(fs);

                      m.Close();
                      fs.Close();
                      m = null;
                      fs = null;
                  }
                  catch
                  {
                      // A failure writing any image aborts the whole call with an empty string,
                      // leaving already-written files in place.
                      return "";
                  }

              }



              string directoryPath = FilePath;

              try
              {
                  // Compresses the whole directory into an archive named after the case number;
                  // any exception returns an empty string.
                  global::DatabaseDAL.GZip.Compress(directoryPath, directoryPath, caseNo + ".GZIP");
              }
              catch
              {
                  return "";
              }
              // Proceeds only if the archive exists under FilePath + caseNo + ".gzip"; otherwise
              // the method falls through to the empty-string return.
              if (System.IO.File.Exists(FilePath + caseNo + ".gzip"))
              {
                  System.IO.FileStream fs = new System.IO.FileStream(FilePath + caseNo + ".gzip", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                  // The whole archive is read into one buffer sized to the file's length before it
                  // is stored.
                  byte[] buffer = new byte[fs.Length];
                  int r = fs.Read(buffer, 0, buffer.Length);
                  fs.Close();
                  // A value of 1 stores the archive as a new attachment and returns its id; caseNo
                  // must then have the "pipeId_tableName" form that UpdateEventMedia splits.
                  if (firstORback == 1)
                  {
                      return UpdateEventMedia(caseNo, buffer);         
                  }
                  else if (firstORback == 2)
                  {
                      // A value of 2 stores the archive as feedback pictures and returns "ok" or
                      // an empty string; any other value falls through to an empty string.
                      if (!UpdateEventFedBackMedia(caseNo, buffer))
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
          // Reached when firstPics is null, the archive is missing, or firstORback is neither 1
          // nor 2.
          return "";
      }
      #endregion
      #endregion
    }
}
