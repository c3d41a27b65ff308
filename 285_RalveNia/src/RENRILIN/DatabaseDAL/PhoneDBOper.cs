/*
 * Serves the database side of a mobile patrol client: login and logout records, position and event
 * reports with pictures, patrol and valve plans, fire hydrant feedback and pipe-break valve
 * results. Every statement runs through the static PatrolDBInstance helper. Its Oper member
 * supplies the provider's parameter placeholders and a database-clock expression, so SQL text is
 * built by joining those with integer ids, while caller strings travel as DbParameters. Many reads
 * are followed by an UPDATE that sets ISGET = 1, so each row reaches the phone only once. Two-step
 * writes mark a point as posted back first and clear that mark again when the detail insert
 * affects no rows. The byte[][] AddEventMedia overload writes images to disk, compresses them and
 * reads the archive back, then hands it to UpdateEventMedia or UpdateEventFedBackMedia.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Remoting;
using DatabaseHelper;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;
using System.Text.RegularExpressions;
namespace RENRILIN.DatabaseDAL
{
	/// <summary>
	/// PhoneDBOper 的摘要说明。
	/// </summary>
	public class PhoneDBOper
	{
		/// <summary>
		/// Accepts one identifier of word characters, optionally in square brackets, with
		/// surrounding whitespace. For example "[VALVESTATE]" and " FLOW " pass, but "A,B" and "A
		/// B" fail. Keys and field names are checked with it before they are joined into an INSERT
		/// column list.
		/// </summary>
		private static readonly Regex ColumnNamePattern = new Regex(@"^\s*\[?\w+\]?\s*$");

		/// <summary>
		/// Matches exactly one SQL literal: a quoted string with an optional N prefix and doubled
		/// '' for embedded quotes, a signed decimal with optional fraction and exponent, or NULL.
		/// Examples: N'it''s', -1.5e3, .5, NULL.
		/// </summary>
		private const string SqlLiteral = @"(?:N?'(?:[^']|'')*'|[-+]?(?:\d+(?:\.\d*)?|\.\d+)(?:[eE][-+]?\d+)?|NULL)";

		/// <summary>
		/// Anchored at both ends, so the whole text must be literals separated by commas. "'ok', 3,
		/// NULL" matches, and "'a', b" fails because b is not a literal. IgnoreCase also admits
		/// null, n'x' and 1E5.
		/// </summary>
		private static readonly Regex ValueListPattern = new Regex(@"^\s*" + SqlLiteral + @"\s*(?:,\s*" + SqlLiteral + @"\s*)*$", RegexOptions.IgnoreCase);

		/// <summary>
		/// Each login adds a new PATROLLOG row with only LOGIN_TIME filled. The time comes from the
		/// database clock expression, not the web server's clock.
		/// </summary>
		public void LogInWriteLog(string userName)
		{
			string sqlStr = "INSERT INTO PATROLLOG (PATROLNAME,LOGIN_TIME) VALUES (" + PatrolDBInstance.Oper.GetDbParameter("PATROLNAME") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + ")";
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(GetStringParameter("PATROLNAME", userName));
			PatrolDBInstance.ParameterExcuteNoQuery(sqlStr, parameters, CommandType.Text);
		}

		/// <summary>
		/// Logout is a separate row with only LOGOUT_TIME set; no earlier login row is updated.
		/// </summary>
		public void LogOutWriteLog(string userName)
		{
			string sqlStr = "INSERT INTO PATROLLOG (PATROLNAME,LOGOUT_TIME) VALUES (" + PatrolDBInstance.Oper.GetDbParameter("PATROLNAME") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + ")";
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(GetStringParameter("PATROLNAME", userName));
			PatrolDBInstance.ParameterExcuteNoQuery(sqlStr, parameters, CommandType.Text);
		}

		/// <summary>
		/// The STATE = 1 guard makes a repeated call change zero rows; the affected count is
		/// discarded.
		/// </summary>
		public void LogOut(int userid)
		{
			PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 0 WHERE USERID = "+userid+" AND STATE = 1");
		}

		/// <summary>
		/// Inverse of LogOut: changes only a row that is currently 0, so calling it twice in a row
		/// has no further effect.
		/// </summary>
		public void LogIn(int userid)
		{
			PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 1 WHERE USERID = "+userid+" AND STATE = 0");
		}

		///修改：20131017
		///修改原因：修改上报事件的字段，增加cpu，battery，memory，speed，accuracy
		///修改说明：添加5个参数，并传入到存储过程中
		///修改原因：增加历史数据的轨迹回放功能，修改原来的存储过程和本函数
		public short ReportPosition(int userID,string position,string reportTime,
			int Timetolerance,float Rtolerance, string cpu = "", string battery = "", string memory = "", string speed = "0", string accuracy = "0")
		{
			// Parameters are filled by index 0 to 8 below, so the order of these Adds must stay in
			// step with those assignments and with the stored procedures' parameter lists.
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(PatrolDBInstance.Oper.GetIntDbParameter("USERID"));
			parameters.Add(PatrolDBInstance.Oper.GetStringDbParameter("POSITION", 50));
			parameters.Add(PatrolDBInstance.Oper.GetIntDbParameter("Timetolerance"));
			parameters.Add(PatrolDBInstance.Oper.GetIntDbParameter("Rtolerance"));
			parameters.Add(PatrolDBInstance.Oper.GetStringDbParameter("CPU", 50));
			parameters.Add(PatrolDBInstance.Oper.GetStringDbParameter("BATTERY", 50));
			parameters.Add(PatrolDBInstance.Oper.GetStringDbParameter("MEMORY", 50));
			parameters.Add(PatrolDBInstance.Oper.GetStringDbParameter("SPEED", 50));
			parameters.Add(PatrolDBInstance.Oper.GetStringDbParameter("ACCURACY", 50));

			parameters[0].Value = userID;
			parameters[1].Value = position;
			parameters[2].Value = Timetolerance;
			parameters[3].Value = Rtolerance;
			// A blank or whitespace-only optional field is sent as "" rather than null. Speed and
			// accuracy default to "0", but an explicit " " still becomes "".
			parameters[4].Value = string.IsNullOrWhiteSpace(cpu) ? "" : cpu;
			parameters[5].Value = string.IsNullOrWhiteSpace(battery) ? "" : battery;
			parameters[6].Value = string.IsNullOrWhiteSpace(memory) ? "" : memory;
			parameters[7].Value = string.IsNullOrWhiteSpace(speed) ? "" : speed;
			parameters[8].Value = string.IsNullOrWhiteSpace(accuracy) ? "" : accuracy;
			// When a report time is given, a tenth REPORTTIME parameter is appended and procedure
			// ReportPosition runs. Otherwise PATROL_PHONE_REPORTPOSITION runs with the nine
			// parameters. Convert.ToDateTime throws FormatException on unparsable text, and
			// nothing here catches it. The affected-row count is narrowed to short.
			if (!string.IsNullOrEmpty(reportTime))
			{
				parameters.Add(PatrolDBInstance.Oper.GetDatetimeDbParameter("REPORTTIME"));
				parameters[parameters.Count-1].Value = Convert.ToDateTime(reportTime);
				return (short)PatrolDBInstance.ParameterExcuteNoQuery("ReportPosition", parameters, CommandType.StoredProcedure);
			}
			else
				return (short)PatrolDBInstance.ParameterExcuteNoQuery("PATROL_PHONE_REPORTPOSITION", parameters, CommandType.StoredProcedure);
		}

		public bool ReportEvent(int userID,string caseNo,string userName,string roadName,string content,string position,string pipeID0,string tableName)
		{
			// userID is concatenated as an integer into CHECKER_ID, and HAPPENTIME uses the
			// database clock. The seven text values go through parameters, and the result is true
			// when at least one row was inserted.
			string sqlStr = "INSERT INTO EVENTINFO(CASENO,REPORT_NAME,EVENT_ROAD,EVENT_DETAIL,HAPPENTIME,CHECKER_ID,EVENT_POSITION,PIPEID0,TABLENAME) VALUES (" + PatrolDBInstance.Oper.GetDbParameter("CASENO") + "," + PatrolDBInstance.Oper.GetDbParameter("REPORT_NAME") + "," + PatrolDBInstance.Oper.GetDbParameter("EVENT_ROAD") + "," + PatrolDBInstance.Oper.GetDbParameter("EVENT_DETAIL") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + "," + userID + "," + PatrolDBInstance.Oper.GetDbParameter("EVENT_POSITION") + "," + PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ")";
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(GetStringParameter("CASENO", caseNo));
			parameters.Add(GetStringParameter("REPORT_NAME", userName));
			parameters.Add(GetStringParameter("EVENT_ROAD", roadName));
			parameters.Add(GetStringParameter("EVENT_DETAIL", content));
			parameters.Add(GetStringParameter("EVENT_POSITION", position));
			parameters.Add(GetStringParameter("PIPEID0", pipeID0));
			parameters.Add(GetStringParameter("TABLENAME", tableName));
			return (PatrolDBInstance.ParameterExcuteNoQuery(sqlStr, parameters, CommandType.Text) > 0);
		}

		public void deleteNewCase(string caseNo)
		{
			// Deletes every EVENTINFO row that carries this case number, not just one.
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(GetStringParameter("CASENO", caseNo));
			PatrolDBInstance.ParameterExcuteNoQuery("DELETE FROM EVENTINFO WHERE CASENO = " + PatrolDBInstance.Oper.GetDbParameter("CASENO"), parameters, CommandType.Text);
		}

		/// <summary>
		/// 上报事件的媒体数据
		/// </summary>
		/// <param name="caseNo"></param>
		/// <param name="FirstPics"></param>
		/// <returns></returns>
		public string UpdateEventMedia(string caseNo,byte[] FirstPics)
		{
			// caseNo is expected as "pipeId_tableName". For example, "1024_MAIN" stores PIPEID0
			// "1024" and TABLENAME "MAIN". Text without '_' makes Split(...)[1] throw, which the
			// catch turns into "".
			try
			{
				// The batch inserts and then selects @@IDENTITY, so the first cell of the first
				// table holds the new row id, which is returned as a string.
				string sqlStr = "INSERT INTO PATROL_EVENTINFO(FIRSTPICS,PIPEID0,TABLENAME) VALUES(" + PatrolDBInstance.Oper.GetDbParameter("FIRSTPICS") + "," + PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ");SELECT @@IDENTITY";
				List<DbParameter> parameters = new List<DbParameter>();
				parameters.Add(PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS"));
				parameters[0].Value = FirstPics;
				parameters.Add(GetStringParameter("PIPEID0", caseNo.Split('_')[0]));
				parameters.Add(GetStringParameter("TABLENAME", caseNo.Split('_')[1]));
				DataSet idDataset = PatrolDBInstance.ParameterExcuteDataSet(sqlStr, parameters.ToArray());
				return Convert.ToString(idDataset.Tables[0].Rows[0][0]);
			}
			catch
			{
				return "";
			}
		}

		public string AddEventMedia(string pipeId,string layerId,byte[] FirstPics)
		{
			try
			{
				
				// With no picture, the FIRSTPICS column is left out of the INSERT instead of being
				// bound to null. Both branches return the new id as text, and any exception yields
				// "".
				if (FirstPics != null)
				{
					string sqlStr = "INSERT INTO PATROL_EVENTINFO(FIRSTPICS,PIPEID0,TABLENAME) VALUES(" + PatrolDBInstance.Oper.GetDbParameter("FIRSTPICS") + "," + PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ");SELECT @@IDENTITY";
					List<DbParameter> parameters = new List<DbParameter>();
					parameters.Add(PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS"));
					parameters[0].Value = FirstPics;
					parameters.Add(GetStringParameter("PIPEID0", pipeId));
					parameters.Add(GetStringParameter("TABLENAME", layerId));
					DataSet idDataset = PatrolDBInstance.ParameterExcuteDataSet(sqlStr, parameters.ToArray());
					return Convert.ToString(idDataset.Tables[0].Rows[0][0]);
				}
				else
				{
					string sqlStr = "INSERT INTO PATROL_EVENTINFO(PIPEID0,TABLENAME) VALUES(" + PatrolDBInstance.Oper.GetDbParameter("PIPEID0") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + ");SELECT @@IDENTITY";
					List<DbParameter> parameters = new List<DbParameter>();
					parameters.Add(GetStringParameter("PIPEID0", pipeId));
					parameters.Add(GetStringParameter("TABLENAME", layerId));
					DataSet idDataset = PatrolDBInstance.ParameterExcuteDataSet(sqlStr, parameters.ToArray());
					return Convert.ToString(idDataset.Tables[0].Rows[0][0]);
				}
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// 结案反馈的媒体数据
		/// </summary>
		/// <param name="caseNo"></param>
		/// <param name="fedbackPics"></param>
		/// <returns></returns>
		public bool UpdateEventFedBackMedia(string caseNo,byte[] fedbackPics)
		{
			// The feedback picture is attached to the PATROL_EVENTINFO row whose ID equals the
			// event's EVENT_SID.
			object obj = GetEventSidByCaseNo(caseNo);
			// When no event exists for the case, or its sid is empty, the method reports true
			// without writing anything.
			if (obj == null || string.IsNullOrEmpty(obj.ToString()))
				return true;
			// The sid is written into the SQL as a quoted text literal. The method returns true
			// only when at least one row was updated.
			string sqlStr = "UPDATE PATROL_EVENTINFO SET BACKPICS = " + PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + " WHERE ID= '" + obj + "'";
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
			parameters[0].Value = fedbackPics;
			return (PatrolDBInstance.ParameterExcuteNoQuery(sqlStr, parameters, CommandType.Text) > 0);
		}

		public bool FeedbackEvent(string caseNo,byte[] fedbackPics)
		{
			// Same lookup, guard and update as UpdateEventFedBackMedia, including returning true
			// when no event matches.
			object obj = GetEventSidByCaseNo(caseNo);
			if (obj == null || string.IsNullOrEmpty(obj.ToString()))
				return true;
			string sqlStr = "UPDATE PATROL_EVENTINFO SET BACKPICS = " + PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + " WHERE ID= '" + obj + "'";
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
			parameters[0].Value = fedbackPics;
			return (PatrolDBInstance.ParameterExcuteNoQuery(sqlStr,parameters,CommandType.Text) > 0);
		}

		/// <summary>
		/// Returns the first column of the first returned row, or null when the query yields no
		/// table or no rows. If several events share a case number, whichever row comes first wins.
		/// </summary>
		private object GetEventSidByCaseNo(string caseNo)
		{
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(GetStringParameter("CASENO", caseNo));
			DataSet ds = PatrolDBInstance.ParameterExcuteDataSet("SELECT EVENT_SID FROM EVENTINFO WHERE CASENO=" + PatrolDBInstance.Oper.GetDbParameter("CASENO"), parameters.ToArray());
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return ds.Tables[0].Rows[0][0];
			return null;
		}

		public short CheckPoint(int pointNo)
		{
			// Marks the point as posted back with the database time and returns the affected count
			// as short. It returns 0 when the id does not exist.
			string sqlStr = "update PATROLPOINTS set ISPOSTBACK = 1,POSTBACKTIME = "+PatrolDBInstance.Oper.GetDbSystemDate()+" where PATROLPOINTID = "+pointNo;
			return (short)GetOpeResult(sqlStr);
		}

		public DataSet GetShortMsg(int userID)
		{
			// Reads the unfetched messages first and then flags every message of this patroller as
			// fetched. A later call therefore returns only messages added after this update.
			DataSet ds = PatrolDBInstance.ExcuteDataSet("select * from PATROLSHORTMESSAGE where PATROLERID = "+userID+" and ISGET = 0");
			PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLSHORTMESSAGE SET ISGET = 1 WHERE PATROLERID = "+userID);
			return ds;
		}

		public DataSet GetCaseInfoByCaseNo(string caseNo)
		{
			// Matches the case-number column of FLOWDOINGCASE against a string parameter rather
			// than concatenated text.
			string strSql = "select * from FLOWDOINGCASE where 案件编号=" + PatrolDBInstance.Oper.GetDbParameter("CASENO");
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(GetStringParameter("CASENO", caseNo));
			return PatrolDBInstance.ParameterExcuteDataSet(strSql, parameters.ToArray());
		}

		public DataSet GetCaseInfoByID0(int ID0)
		{
			string strSql = "select * from FLOWDOINGCASE where ID0=" + ID0;
			return GetQueryResult(strSql);
		}

		public short CheckValvePatrolPoint(int pointID,Hashtable valvePatrol,byte[] backPics)
		{
			// Step one marks the point as posted back. The detail row is inserted only if this
			// marks exactly one row.
			string sqlStr1 = "update PATROLPOINTS set ISPOSTBACK = 1,POSTBACKTIME=" + PatrolDBInstance.Oper.GetDbSystemDate() + " where PATROLPOINTID = " + pointID;
			string sqlStr2 = "insert into valvePatrolInfo ( POINTID,";
			string spotStr1 = string.Empty;
			// The values list starts with the point id so that it lines up with the leading
			// POINTID column.
			string spotStr2 = pointID + ",";
			List<DbParameter> parameters = new List<DbParameter>();
			int valueIndex = 0;
			// Each entry appends its key as a column and a numbered parameter VALUE0, VALUE1, and
			// so on as the value, sent as text. Keys and values are appended in the same pass, so
			// they stay paired whatever order the Hashtable enumerates in.
			foreach (DictionaryEntry de in valvePatrol)
			{
				// A single key that fails ColumnNamePattern aborts with -1 before either statement
				// runs.
				if (!ColumnNamePattern.IsMatch(de.Key.ToString()))
					return -1;
				spotStr1 += de.Key + " , ";
				spotStr2 += PatrolDBInstance.Oper.GetDbParameter("VALUE" + valueIndex) + " , ";
				parameters.Add(GetStringParameter("VALUE" + valueIndex, de.Value.ToString()));
				valueIndex++;
			}
			// Cutting two characters removes the last ", ". Keys A and B with point 7 give "(
			// POINTID,A , B  ,Medias) values ( 7,p0 , p1 ,pB) ", where p stands for the provider
			// placeholders. An empty Hashtable leaves spotStr1 empty, so Substring(0,-2) throws
			// ArgumentOutOfRangeException.
			spotStr1 = spotStr1.Substring(0,spotStr1.Length-2);
			spotStr2 = spotStr2.Substring(0,spotStr2.Length-2);
			sqlStr2 = sqlStr2 + spotStr1 + " ,Medias) values ( " + spotStr2 +"," + PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + ") ";
			// The picture parameter goes to index 0 so that the Value assignment below can address
			// it. A null picture is stored as DBNull.
			parameters.Insert(0, PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
			if (backPics != null)
				parameters[0].Value = backPics;
			else
				parameters[0].Value = DBNull.Value;
			// Only an update of exactly one point row leads to the insert. Zero rows, or more than
			// one, returns -1 with nothing inserted.
			int count = GetOpeResult(sqlStr1);
			if(count == 1)
			{
				count = PatrolDBInstance.ParameterExcuteNoQuery(sqlStr2,parameters,CommandType.Text);
				if(count > 0)
				{
					return (short)count;
				}
				else
				{
					// When the insert affects no rows, the point's flag and time are reset so it
					// can be reported again. This reset does not run if the insert throws, because
					// the exception leaves the method.
					sqlStr1 = "update PATROLPOINTS set ISPOSTBACK = 0,POSTBACKTIME=null where PATROLPOINTID = " + pointID;
					GetOpeResult(sqlStr1);
					return -1;
				}
			}
			else
				return -1;
		}

		/// <summary>
		/// Thin wrapper that most query methods here use for raw SQL text.
		/// </summary>
		public DataSet GetQueryResult(string oprstr)
		{
			return PatrolDBInstance.ExcuteDataSet(oprstr);
		}

		/// <summary>
		/// Returns the affected row count, which callers compare with 0 or 1 to decide success.
		/// </summary>
		public int GetOpeResult(string oprstr)
		{
			return PatrolDBInstance.ExecuteNonQuery(oprstr);
		}

		/// <summary>
		/// Every text parameter gets a size of 4000, and a null value is sent as "", so these
		/// columns receive empty text instead of NULL.
		/// </summary>
		private static DbParameter GetStringParameter(string name, string value)
		{
			DbParameter parameter = PatrolDBInstance.Oper.GetStringDbParameter(name, 4000);
			parameter.Value = value ?? string.Empty;
			return parameter;
		}

		public int ReportAttUpdate(string userid,string username,string oprString,string tableName,string condition,string layerName)
		{
			
			List<DbParameter> parameters = new List<DbParameter>();
			// int.Parse runs while the SQL is built, so a non-numeric userid throws
			// FormatException to the caller before any database call.
			string sqlStr1 = "INSERT INTO PATROLATTCHANGE (USERID,USERNAME,REPORTTIME,OPRSTRING,TABLENAME,CONDITION,LAYERNAME) VALUES (" + int.Parse(userid) + "," + PatrolDBInstance.Oper.GetDbParameter("USERNAME") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + "," + PatrolDBInstance.Oper.GetDbParameter("OPRSTRING") + "," + PatrolDBInstance.Oper.GetDbParameter("TABLENAME") + "," + PatrolDBInstance.Oper.GetDbParameter("CONDITION") + "," + PatrolDBInstance.Oper.GetDbParameter("LAYERNAME") + ")";
			// OPRSTRING and CONDITION get sizes 512 and 256 and are assigned directly, so a null
			// there is passed as is rather than turned into "".
			parameters.Add(PatrolDBInstance.Oper.GetStringDbParameter("OPRSTRING",512));
			parameters.Add(PatrolDBInstance.Oper.GetStringDbParameter("CONDITION",256));
			parameters[0].Value = oprString;
			parameters[1].Value = condition;
			parameters.Add(GetStringParameter("USERNAME", username));
			parameters.Add(GetStringParameter("TABLENAME", tableName));
			parameters.Add(GetStringParameter("LAYERNAME", layerName));
			return PatrolDBInstance.ParameterExcuteNoQuery(sqlStr1,parameters,CommandType.Text);
		}

		public bool TestConnection()
		{
			try
			{
				// The using block disposes whatever connection DefaultConnection returns. Any
				// failure to open, including configuration errors, yields false.
				using (DbConnection cnn = PatrolDBInstance.DefaultConnection)
				{
					cnn.Open();
					cnn.Close();
					return true;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 用户属性综合查询
		/// 返回DataSet含char数组，字段包括 OprString 和 Condition 和 TableName
		/// </summary>
		/// <param name="userid">用户ID</param>
		/// <returns>char数组的数据集</returns>
		public DataSet GetPassedAttUpdate(string userid)
		{
			// Returns the pending attribute changes only once. With no rows it returns null
			// without touching the table.
			string sqlStr = "SELECT CHECKID,OPRSTRING,CONDITION,TABLENAME,LAYERNAME FROM PATROLATTCHANGE WHERE USERID = " + int.Parse(userid) + " AND ISGET = 0 ;";
			DataSet rltDs = GetQueryResult(sqlStr);
			if(rltDs != null && rltDs.Tables.Count > 0 && rltDs.Tables[0].Rows.Count > 0)
			{
				// Flags all of the user's rows as fetched. If that update changes nothing, the
				// rows already read are dropped and null is returned.
				sqlStr = "UPDATE PATROLATTCHANGE SET ISGET = 1 WHERE USERID = " + int.Parse(userid) ;
				int count = GetOpeResult(sqlStr);
				if(count > 0)
				{
					return rltDs;
				}
				else
					return null;
			}
			else 
				return null;
		}

		public DataSet GetPlans(string userid)
		{
			try
			{
				// Selects unposted points (ISPOSTBACK 0 or NULL) joined to their type and
				// patroller, then flags this user's PATROLPLAN rows as fetched. A bad userid or
				// any database error returns null.
				string selectSql = "SELECT PATROLPOINTID,PATROLPOSITONX,PATROLPOSITONY,PATROLTYPENAME,PLANTIMESTART,PLANTIMEEND,PATROLPOINTPOSITION,REMARK,POINTPIPETYPE,PIPEROUND,POINTDEEP,POINTNO FROM [PATROLPOINTS] A JOIN [PATROLTYPE]	B ON A.[PATROLTYPEID] = B.[PATROLTYPEID] LEFT JOIN [PATROLMEN] C ON A.[CHECKUSERID] = C.[PATROLMANID] WHERE  (ISPOSTBACK = 0 OR ISPOSTBACK IS NULL) AND PATROLMANID = " + int.Parse(userid);
				DataSet ds = GetQueryResult(selectSql);
				selectSql = "UPDATE PATROLPLAN SET ISGET = 1 WHERE CHECKUSERID = " + int.Parse(userid);
				GetOpeResult(selectSql);
				return ds;
			}
			catch
			{
				return null;
			}
		}

		public DataSet GetAllPhoneNum()
		{
			try
			{
				// Returns the names and numbers of patrollers whose phone is marked in use. Null
				// means an error occurred, not that no phones were found.
				string sqlStr = "SELECT PATROLMANNAME,PHONE_NUMBER FROM PHONE A JOIN PATROLMEN B ON A.PHONE_ID = B.PHONEID WHERE PHONE_USED = 1";
				DataSet ds = GetQueryResult(sqlStr);
				return ds;
			}
			catch
			{
				return null;
			}
		}

		public DataSet GetFedBackName()
		{
			try
			{
				// Lists the column names of VALVEPATROLINFO from the SQL Server system catalog.
				// These are the names that CheckValvePatrolPoint accepts as Hashtable keys.
				string sqlStr = "SELECT A.NAME FROM SYSCOLUMNS A JOIN SYSOBJECTS B ON A.ID = B.ID WHERE B.NAME = 'VALVEPATROLINFO'";
				DataSet ds = GetQueryResult(sqlStr);
				return ds;
			}
			catch
			{
				return null;
			}
		}

		public DataSet GetPatrolPlan(string patrolID)
		{
			// The date literal follows the current culture's short date pattern with '/' replaced
			// by '-'. For example, M/d/yyyy becomes M-d-yyyy, and a culture that already uses '.'
			// stays unchanged.
			string date = DateTime.Today.ToShortDateString().Replace("/","-");
			string sqlStr = "SELECT A.PLANID,B.PATROLPOINTID,B.PATROLPOSITONX,B.PATROLPOSITONY,A.PATROLTYPE,B.PATROLPOINTPOSITION,B.REMARK,B.POINTPIPETYPE,B.PIPEROUND,B.POINTDEEP,B.POINTNO,B.ISNORMALPOINT,A.POINTSTARTTIME,A.POINTENDTIME FROM PATROLPOINTPLAN A JOIN PATROLPOINTSLINE B ON A.POINTID = B.PATROLPOINTID WHERE A.PATROLMANID = " + int.Parse(patrolID) + " AND PATROLDATE = '" + date + "' AND ISPOSTBACK = 0";
			return GetQueryResult(sqlStr);
		}

		public bool FedBackPoint(string planID,string userID)
		{
			try
			{
				// Returns true only when a plan row matching both the plan and the patroller was
				// updated. Parse errors and database errors return false.
				string sqlStr = "UPDATE PATROLPOINTPLAN SET ISPOSTBACK = 1 , ARRIVETIME = " + PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE PLANID = " + int.Parse(planID) + " AND PATROLMANID = " + int.Parse(userID);
				return (GetOpeResult(sqlStr) > 0);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 获取巡检类型和行号的映射
		/// </summary>
		/// <returns></returns>
		public DataSet GetPatrolType()
		{
			try
			{
				// The filter PATROLTYPEID > 0 leaves out rows with an id of zero or below.
				DataSet ds = PatrolDBInstance.ExcuteDataSet("SELECT * FROM PATROLTYPELINE WHERE PATROLTYPEID > 0");
				return ds;
			}
			catch
			{
				return null;
			}
		}

		#region 巡检计划
		public DataSet GetMyPlan(int userID, DataTable dt)
		{
			string caseNoStr = "";
			string sqlStr = "";
			List<DbParameter> parameters = new List<DbParameter>();
			// Each DataTable row adds a numbered CASENO parameter taken from its CaseNo column.
			// Two rows give "p0,p1," for the IN list below.
			if (dt != null && dt.Rows.Count > 0)
			{
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					caseNoStr += PatrolDBInstance.Oper.GetDbParameter("CASENO" + i) + ",";
					parameters.Add(GetStringParameter("CASENO" + i, dt.Rows[i]["CaseNo"].ToString()));
				}
			}
			try
			{
				// The appended '' closes the IN list, so two rows give IN (p0,p1,'') and a null or
				// empty table still gives valid SQL. The query keeps plan flows of this user whose
				// window contains the current database time. It attaches the task unit active
				// right now, then left-joins path, area and equipment, and sorts the newest plans
				// first.
				sqlStr = " with temp as ( select t7.ID flowid,t1.ID id1,PLANNAME,t7.PLAN_STARTTIME,t7.PLAN_ENDTIME,t7.CASENO,t2.ID id2,t2.PID,t2.PLANTYPE, t1.ISFEEDBACK,Plan_ID,PLAN_MAKER,PLAN_CREATETIME,t6.ID,t6.PLANCYCLE,t6.TIMELEN,t6.TIMEUNIT,ISOPEN, EQUIP_ENTITYIDS,PATHID,AREAID,t8.Task_ID,t8.IsArrive as Arrive_State,t8.isfeedback as Feedback_State from PATROL_PLANTBL t1,PATROL_PLANTYPE t2,PATROL_PLANCYCLE t6 ,PATROL_PLANFLOW t7 left join patrol_taskunit t8 on t7.id=t8.planflowid and getdate() between t8.taskstart and taskend where t7.CASENO in (" + caseNoStr + "'') and t7.PLAN_STARTTIME<=" + PatrolDBInstance.Oper.GetDbSystemDate() + " and t7.PLAN_ENDTIME>=" + PatrolDBInstance.Oper.GetDbSystemDate() + " and t1.ID= t7.Plan_ID and t1.PLANTYPEID =t2.id  and t1.PLANCYCLEID =t6.id and t7.userid=" + userID + ") select t1.*,t3.ID id3,t3.AREANAME,t3.AREARANGE,t4.id,t4.PATHNAME,t4.PATHRANGE ,t5.ID,t5.EQUIP_TYPE,t5.EQUIP_ENTITIES,t5.EQUIP_POS,t5.AREARANGE as EquipAREA from temp t1  left outer join PATROL_PLANPATH t4 on  t1.PATHID =t4.id  left outer join PATROL_PLANAREA t3 on  t1.AREAID =t3.id left outer  join (select isnull(PATROL_PLANAREA.ID,-1) AS areaid,AREARANGE,Patrol_equips.* from Patrol_equips,PATROL_PLANAREA where EquipAREA =PATROL_PLANAREA.ID) t5 on  t1.EQUIP_ENTITYIDS =t5.id order by PLAN_CREATETIME desc";

				DataSet ds = PatrolDBInstance.ParameterExcuteDataSet(sqlStr, parameters.ToArray());

				return ds;
			}
			catch
			{
				return null;
			}
		}
		
		#endregion

		/// <summary>
		/// 把异常标识设为正常
		/// </summary>
		/// <param name="userID">巡检员ID</param>
		/// <returns>成功或不成</returns>
		public bool FinishError(string userID)
		{
			try
			{
				// Closes every open error period of the patroller by stamping its end time. It
				// returns true whether or not any period was open.
				if (Convert.ToInt32(PatrolDBInstance.ExecuteScalar("SELECT COUNT(*) FROM PATROLERROR WHERE PATROLERID =" + int.Parse(userID) + " AND ISEXIST = 1 AND ERRTIMESTART IS NOT NULL AND ERRTIMEEND IS NULL")) > 0)
				{
					PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLERROR SET ERRTIMEEND = " + PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE PATROLERID = " + int.Parse(userID) + " AND ISEXIST = 1 AND ERRTIMESTART IS NOT NULL AND ERRTIMEEND IS NULL");
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 开始置站异常
		/// </summary>
		/// <param name="userID">巡检员ID</param>
		public void StartError(string userID)
		{
			try
			{
				// Inserts a new period with error type 3 only when none is open, so repeated calls
				// do not stack open periods. All exceptions are swallowed.
				if (Convert.ToInt32(PatrolDBInstance.ExecuteScalar("SELECT COUNT(*) FROM PATROLERROR WHERE PATROLERID =" + int.Parse(userID) + " AND ISEXIST = 1 AND ERRTIMESTART IS NOT NULL AND ERRTIMEEND IS NULL")) == 0)
				{
					PatrolDBInstance.ExecuteNonQuery("INSERT INTO PATROLERROR(PATROLERID,PATROLERRTYPEID,ERRTIMESTART) VALUES (" + int.Parse(userID) + ",3," + PatrolDBInstance.Oper.GetDbSystemDate() + ")");
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 当登陆时修改所有状态
		/// </summary>
		/// <param name="userid">登陆人ID</param>
		public void UpdatePhoneState(string userid)
		{
			try
			{
				// The three updates are independent. If one throws, the later ones are skipped and
				// the earlier ones stay applied.
				PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLPOSITON SET PATROLTIME = " + PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE PATROLERID = " + int.Parse(userid));
				PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLSTATE SET PATROLERSTATE = 1 WHERE PATROLERID = " + int.Parse(userid));
				PatrolDBInstance.ExecuteNonQuery("UPDATE USERLOGINFO SET LINE = 1 WHERE USERID = " + int.Parse(userid));
			}
			catch
			{
			}
		}

		/// <summary>
		/// 汇报爆管
		/// </summary>
		/// <param name="userid">巡线员ID</param>
		/// <param name="breakPoint">爆管位置</param>
		/// <returns>爆管记录ID</returns>
		public int ReportBreakPoint(int userid,string userName,string breakPoint,string remark)
		{
			// The inserted record's identity is read back through SELECT @@IDENTITY and returned.
			// 0 means no row came back or an error occurred.
			string sqlStr = "INSERT INTO VALVEBREAKMNG (PATROLMANID,PATROLMANNAME,BREAKPOSITION,REMARK,REPORTTIME) VALUES(" + userid.ToString() + "," + PatrolDBInstance.Oper.GetDbParameter("PATROLMANNAME") + "," + PatrolDBInstance.Oper.GetDbParameter("BREAKPOSITION") + "," + PatrolDBInstance.Oper.GetDbParameter("REMARK") + "," + PatrolDBInstance.Oper.GetDbSystemDate() + ");SELECT @@IDENTITY";
			List<DbParameter> parameters = new List<DbParameter>();
			parameters.Add(GetStringParameter("PATROLMANNAME", userName));
			parameters.Add(GetStringParameter("BREAKPOSITION", breakPoint));
			parameters.Add(GetStringParameter("REMARK", remark));
			try
			{
				DataSet ds = new DataSet();
				ds = PatrolDBInstance.ParameterExcuteDataSet(sqlStr, parameters.ToArray());
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					return Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
				}
				return 0;
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// 得到关阀方案
		/// </summary>
		/// <param name="userid">巡线员ID</param>
		/// <param name="breakPointID">爆管点ID</param>
		/// <param name="rltDS">关阀方案DS</param>
		/// <returns>异常信息，没有异常返回String.Empty</returns>
		public string GetBreakResult(int userid,int breakPointID,out DataSet rltDS)
		{
			// The checks run in this order: missing row or error gives the "server has not yet
			// handled the burst" text, ISQUERY 0 gives the same text, ISCANSENDABLE 0 gives the
			// "server is still editing valves" text, and an empty RESULT gives the "no valves to
			// close" text. Only the remaining case parses the result and returns string.Empty.
			string sqlStr = "SELECT ISCANSENDABLE,RESULT,ISQUERY FROM VALVEBREAKMNG WHERE VALVEBREAKID = " + breakPointID.ToString();
			try
			{
				DataSet ds = new DataSet();
				ds = GetQueryResult(sqlStr);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					// Values are read through ToString. A DBNull becomes "", which makes
					// Convert.ToInt32 throw, and the catch turns that into the default message.
					int isCansendable = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
					int isQuery = Convert.ToInt32(ds.Tables[0].Rows[0][2].ToString());
					if(isQuery == 0)
					{
						rltDS = null;
						return "服务器端还未爆管";
					}
					if(isCansendable == 0)
					{
						rltDS = null;
						return "服务器端正在编辑需关阀门信息";
					}
					string dsString = ds.Tables[0].Rows[0]["RESULT"].ToString();
					if (!string.IsNullOrEmpty(dsString))
					{
						// RESULT holds a DataSet serialized as XML. With DTD processing prohibited
						// and no resolver, text that contains a DOCTYPE throws and ends in the
						// catch.
						System.IO.TextReader tr = new System.IO.StringReader(dsString);
						XmlReaderSettings settings = new XmlReaderSettings();
						settings.DtdProcessing = DtdProcessing.Prohibit;
						settings.XmlResolver = null;
						rltDS = new DataSet();
						rltDS.ReadXml(XmlReader.Create(tr, settings));
						// The fetch time and the user are recorded only after the XML has parsed.
						// GETMAN is written as the user id in quotes.
						sqlStr = "UPDATE VALVEBREAKMNG SET GETTIME = " + PatrolDBInstance.Oper.GetDbSystemDate() + ",GETMAN = '" + userid.ToString() + "' WHERE VALVEBREAKID = " + breakPointID.ToString();
						GetOpeResult(sqlStr);
						return string.Empty;
					}
					rltDS = null;
					return "该爆管点没有需关阀门";
				}
				rltDS = null;
				return "服务器端还未爆管";
			}
			catch
			{
				rltDS = null;
				return "服务器端还未爆管";
			}
		}

		/// <summary>
		/// 得到消火栓点
		/// </summary>
		/// <param name="userid">巡线员ID</param>
		/// <param name="rltDS">消火栓点DS</param>
		/// <returns>异常信息，没有异常返回String.Empty</returns>
		public string GetFirePlugPoints(int userid, out DataSet rltDS)
		{
			string sqlStr;
			// Selects hydrant points that are assigned to this user, not yet fetched, and inside
			// their plan window at the current database time.
			sqlStr = "SELECT FIREPLUGID,POINTX,POINTY,PLANTIMESTART,PLANTIMEEND,PATROLPOINTPOSITION,REMARK,MAPNO,USERNO,POINTNO,PIPEROUND,PROPERTYRIGHTDEPT,SETTINGADDR,WATERTYPE,METERNO FROM FIREPLUGPOINTS WHERE CHECKUSERID=" + userid.ToString() + " AND " + PatrolDBInstance.Oper.GetDbSystemDate() + " BETWEEN PLANTIMESTART AND PLANTIMEEND AND ISGET = 0 AND ISASSIGN = 1";
			try
			{
				rltDS = GetQueryResult(sqlStr);
				if (rltDS != null && rltDS.Tables.Count > 0 && rltDS.Tables[0].Rows.Count > 0)
				{
					// Uses the same filter to flag exactly these rows as fetched. If no row is
					// updated, rltDS still holds the rows read, but the "database update failed"
					// text is returned.
					sqlStr = "UPDATE FIREPLUGPOINTS SET ISGET = 1,GETTIME=" + PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE CHECKUSERID=" + userid.ToString() + " AND " + PatrolDBInstance.Oper.GetDbSystemDate() + " BETWEEN PLANTIMESTART AND PLANTIMEEND AND ISGET = 0 AND ISASSIGN = 1";
					int rlt = GetOpeResult(sqlStr);
					if (rlt > 0)
					{
						return string.Empty;
					}
					return "更新数据库异常";
				}
				return "该巡线员无该时间段巡检计划";
			}
			catch
			{
                // The out parameter must be assigned on every path, so the catch sets it to null.
                rltDS = null;
				return "数据库连接异常";
			}
		}

		/// <summary>
		/// 得到消火栓反馈字典DS
		/// </summary>
		/// <returns>消火栓反馈字典DS</returns>
		public DataSet GetFirePlugBackField()
		{
			try
			{
				// An empty table also returns null, so callers cannot tell "no fields" from a
				// database error.
				string sqlStr = "SELECT * FROM FIREPLUGBACKFIELD";
				DataSet ds = new DataSet();
				ds = GetQueryResult(sqlStr);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
					return ds;
				return null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 反馈消火栓巡检结果
		/// </summary>
		/// <param name="userID">用户ID</param>
		/// <param name="firePlugID">消火栓序号</param>
		/// <param name="fedBackField">反馈字段键值对</param>
		/// <param name="fedBackDetail">反馈字段键值对详细</param>
		/// <param name="media">多媒体流</param>
		/// <returns></returns>
		public int FedBackFirePlugPatrol(int userID, int firePlugID, string fedBackField, string fedBackDetail, byte[] media)
		{
			try
			{
				// Every name in fedBackField must pass ColumnNamePattern, and fedBackDetail must
				// be a list of literals. The two counts are not compared, so a mismatch only
				// surfaces as a database error, which returns -1.
				if (fedBackField == null || !Array.TrueForAll(fedBackField.Split(','), c => ColumnNamePattern.IsMatch(c))
					|| fedBackDetail == null || !ValueListPattern.IsMatch(fedBackDetail))
					return -1;
				string sqlStr = string.Empty;
				// The point must exist and its CHECKUSERID must equal userID; otherwise the method
				// returns -1 and writes nothing.
				sqlStr = "SELECT CHECKUSERID FROM FIREPLUGPOINTS WHERE FIREPLUGID = " + firePlugID.ToString();
				DataSet ds = GetQueryResult(sqlStr);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					int dsUserID = Convert.ToInt32(ds.Tables[0].Rows[0][0].ToString());
					if (dsUserID == userID)
					{
						// Marks the point as posted back first. The feedback row is inserted only
						// when exactly one point row changed.
						sqlStr = "UPDATE FIREPLUGPOINTS SET ISPOSTBACK =1,POSTBACKTIME = " + PatrolDBInstance.Oper.GetDbSystemDate() + " WHERE FIREPLUGID = " + firePlugID.ToString();
						int count = GetOpeResult(sqlStr);
						if (count == 1)
						{
							// With fields "A,B", detail "'ok',1" and point 5, this gives INSERT
							// INTO FIREPLUGBACK(FIREPLUGID,A,B,MEDIA) VALUES(5,'ok',1,pB). A null
							// media value becomes DBNull.
							sqlStr = "INSERT INTO FIREPLUGBACK(FIREPLUGID," + fedBackField + ",MEDIA) VALUES(" + firePlugID.ToString() + "," + fedBackDetail + "," + PatrolDBInstance.Oper.GetDbParameter("BACKPICS") + ")";
							List<DbParameter> parameters = new List<DbParameter>();
							parameters.Add(PatrolDBInstance.Oper.GetImageDbParameter("BACKPICS"));
							if (media != null)
								parameters[0].Value = media;
							else
								parameters[0].Value = DBNull.Value;
							count = PatrolDBInstance.ParameterExcuteNoQuery(sqlStr, parameters, CommandType.Text);
							if (count == 1)
							{
								return 1;
							}
							else
							{
								// When the insert affects other than one row, the point is
								// unmarked again so the feedback can be retried.
								sqlStr = "UPDATE FIREPLUGPOINTS SET ISPOSTBACK =0,POSTBACKTIME = null WHERE FIREPLUGID = " + firePlugID.ToString();
								GetOpeResult(sqlStr);
								return -1;
							}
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
			catch
			{
				return -1;
			}
		}

		public string AddEventMedia(byte[][] firstPics,string FilePath,string caseNo,short firstORback)
		{
			// A null array returns "" without touching the disk. An empty array skips the loop but
			// still goes on to compression.
			if (firstPics != null)
			{
				for (int i = 0; i < firstPics.Length; i++)
				{
					byte[] FirstPics = firstPics[i];
					if (!System.IO.Directory.Exists(FilePath))
					{
						System.IO.Directory.CreateDirectory(FilePath);
					}
					try
					{
						// FilePath is joined directly to the file name, so it must end with a
						// directory separator. Each image gets a new GUID name with a .jpg
						// extension.
						string fileGuid = Guid.NewGuid().ToString();
						string file=FilePath+fileGuid+".jpg";
						System.IO.MemoryStream stm = new System.IO.MemoryStream(FirstPics);
						System.IO.FileStream fs=new System.IO.FileStream(file,System.IO.FileMode.Create);
						//写入
						stm.WriteTo(fs);
						stm.Close();
						fs.Close();
						stm = null;
						fs = null;
					}
					catch
					{
						// A failed write returns "" at once, and files already written for earlier
						// images stay on disk.
						return "";
					}
				}
				string illegalPath = FilePath;
				try
				{
					// The folder is passed as both the source and the target, and the archive name
					// is caseNo plus ".GZIP".
					GZip.Compress(illegalPath, illegalPath, caseNo + ".GZIP");
				}
				catch
				{
					return "";
				}
				if(System.IO.File.Exists(FilePath + caseNo + ".gzip"))
				{
					// The whole archive is loaded into memory and sent as a single image value.
					System.IO.FileStream fs=new System.IO.FileStream(FilePath+caseNo+".gzip",System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read);
					byte[] FirstPics=new byte[fs.Length];
					int reading = fs.Read(FirstPics,0,FirstPics.Length);
					fs.Close();

					// A value of 1 stores the archive as a first report and returns the new id. A
					// value of 2 attaches it as feedback and returns "ok" or "". Any other value,
					// or a missing archive, falls through to "".
					if (firstORback == 1)
					{
						return UpdateEventMedia(caseNo, FirstPics);
					}
					else if (firstORback == 2)
					{
						if (!UpdateEventFedBackMedia(caseNo, FirstPics))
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
			return "";
		}
    }
}
