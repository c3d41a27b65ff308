/*
 * Keeps the roster of patrolmen in the PATROLMAN table: adding, soft-deleting, editing and looking
 * up patrol staff, checked against the FLOW_USERS, FLOW_USER_ROLE and FLOW_GROUPS user tables.
 * Every method builds literal SQL text and passes each string value through SqlText so that
 * embedded apostrophes are doubled. InsertPatrolMan runs its SQL on an Enterprise Library
 * Database; the static methods use DatabaseHelper.PatrolDBInstance, which reports failure through
 * an error string. The static methods return string codes: 0000 success, 1001 empty key, 2001/2002
 * missing or duplicate patrolman, 3001 database error with the failing SQL echoed, and 4001
 * unexpected exception, which is also written to the patrol log. Rows are never physically
 * removed: EXIST=1 marks the live record and deletion sets it to 0, so every lookup filters on
 * EXIST.
 */
using System;
using System.Linq;

using RalveNia.DatabaseDAL;
using System.Data;
using System.Collections;
using System.Data.OleDb;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MapgisCity.LogManager;
using RalveNia.Utility;
using MapgisCity.Data;

namespace RalveNia.PatrolPlan
{
    /// <summary>
    /// 巡检员管理类
    /// </summary>
    public class PatrolManBLL
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling each apostrophe, so a'b
        /// becomes a''b. A null argument comes back as null, and string concatenation writes null
        /// as nothing, so a null field always ends up as an empty literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        #region 添加
        /// <summary>
        /// 添加巡检员，返回的是受影响的行数，-1插入失败
        /// </summary>
        public int InsertPatrolMan(string UserID, string DeptID, int IsForEver, string BeginTime, string EndTime)
        {
            // Stays -1 unless ExecuteNonQuery completes, and the catch below also returns -1, so
            // callers see -1 for any failed insert and the affected-row count otherwise.
            int rtn = -1;
            // Uses the default Enterprise Library database rather than
            // DatabaseHelper.PatrolDBInstance. Both lookups and the insert go through this one
            // instance. The lookups run outside the try, so a database exception there reaches the
            // caller instead of becoming -1.
            Database db2 = DatabaseFactory.CreateDatabase();
            #region 获取巡检员的名称
            // Reads the display name for the user ID. If the user is missing, PatrolMan stays
            // empty and the insert still goes ahead with NAME=''.
            string sqlRetPatrolMan = "select 名称 from FLOW_USERS where 用户ID ='" + SqlText(UserID) + "'";
            DataSet dsPatrolMan = new DataSet();
            using (DbCommand cmdRetPatrolMan = db2.GetSqlStringCommand(sqlRetPatrolMan))
            {
                db2.LoadDataSet(cmdRetPatrolMan, dsPatrolMan, "PatrolMan");
            }
            string PatrolMan = "";
            if (dsPatrolMan != null)
            {
                // For a select, LoadDataSet fills the first table, so Tables[0] is the result.
                // Only the first row is read if several match.
                if (dsPatrolMan.Tables[0].Rows.Count > 0)
                {
                    PatrolMan = dsPatrolMan.Tables[0].Rows[0]["名称"].ToString();
                }
            }
            #endregion

             #region 获取巡检所在机构

            // Finds the name of the user's organisation, limited to FLOW_GROUPS rows with 类型 = 1.
            // When the user belongs to several such groups, only the first returned row is kept.
            // With none, AGENCY is written as ''.
            string sqlRetDept = "select t2.名称 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID = t2.机构ID and t2.类型 = 1 and 用户ID ='" + SqlText(UserID) + "'";
            DataSet dsDept = new DataSet();
            using (DbCommand cmdRetDept = db2.GetSqlStringCommand(sqlRetDept))
            {
                db2.LoadDataSet(cmdRetDept, dsDept, "PatrolMan");
            }
            string PatrolDept = "";
            if (dsDept != null)
            {
                if (dsDept.Tables[0].Rows.Count > 0)
                {
                    PatrolDept = dsDept.Tables[0].Rows[0]["名称"].ToString();
                }
            }
            #endregion

            string sql;

            // A null or empty BeginTime selects the short insert without DATE_START/DATE_END. The
            // (object) cast makes the null test a reference comparison. In this branch EVENT_TIME
            // is written as '' or as the empty string itself, because SqlText(null) concatenates
            // as nothing.
            if ((object)BeginTime == null || BeginTime == "")
            {
                sql = "insert into PATROLMAN(USERID, NAME,AGENCY,EXIST,ISFOREVER,EVENT_TIME) " +
                    "values ('" + SqlText(UserID) + "','" + SqlText(PatrolMan) + "','" + SqlText(PatrolDept) + "',1," + IsForEver + ",'" + SqlText(BeginTime) + "')";

            }
            else
            {
                // With a start time, BeginTime is stored twice, as EVENT_TIME and DATE_START, and
                // EndTime is stored as DATE_END. EXIST is always 1, and IsForEver is written as a
                // bare integer such as 0 or 1, so no quoting applies to it.
                sql = "insert into PATROLMAN(USERID, NAME,AGENCY,EXIST,ISFOREVER,EVENT_TIME,DATE_START,DATE_END) " +
                    "values ('" + SqlText(UserID) + "','" + SqlText(PatrolMan) + "','" + SqlText(PatrolDept) + "',1," + IsForEver + ",'" + SqlText(BeginTime) + "'," +
                    "'" + SqlText(BeginTime) + "','" + SqlText(EndTime) + "')";

            }
            // The command is disposed in finally, so it is released whether the insert succeeds or
            // throws.
            DbCommand cmd = db2.GetSqlStringCommand(sql);
            try
            {
                // ExecuteNonQuery returns the affected row count, which is 1 for this single-row
                // insert.
                rtn = db2.ExecuteNonQuery(cmd);
            }
            catch
            {
                return -1;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }
            return rtn;
        }
        #endregion
        #region Add
        /// <summary>
        /// 添加巡检员
        /// </summary>
        /// <param name="agency">机构名字</param>
        /// <param name="equipCode">巡检器编号</param>
        /// <param name="equipMac">巡检器MAC ADDRESS</param>
        /// <param name="userid">用户ID 一定要保证该用户存在</param>
        /// <param name="username">用户名称 </param>
        /// <param name="strRetcode">返回码 		 
        /// 0000 成功
        /// 1001 用户ID为空
        /// 2001 巡检员已存在
        /// 3001 数据库故障			 
        /// </param>
        /// <param name="strErrMsg">返回码对应的消息 </param>
        public static void AddPatrolMan(string agency, string equipCode, string equipMac, string userid, string username, out string strRetcode, out string strErrMsg)
        {
            // A null, empty or whitespace-only ID is rejected with 1001 before any database
            // access.
            if (string.IsNullOrWhiteSpace(userid))
            {
                strRetcode = "1001";
                strErrMsg = "巡检员ID为空,请确保该巡检员在用户管理中已存在";
                return;
            }
            // Only live rows (EXIST=1) count as duplicates. A user whose earlier record was
            // soft-deleted can be added again: a new row is inserted and the old EXIST=0 row stays
            // in place.
            string sql = "select count(*) from PATROLMAN where EXIST=1 and USERID='" + SqlText(userid) + "'";
            string strError = "";
            int rtn = DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out strError);
            // GetRecordCount signals failure either by a negative count or by non-empty error
            // text. Both map to 3001, and the checking SQL is echoed in the message for diagnosis.
            if (rtn < 0 || strError != "")
            {
                strRetcode = "3001";
                strErrMsg = "数据库故障,查询验证的语句为:" + sql;
                return;
            }
            else if (rtn > 0)
            {
                strRetcode = "2001";
                strErrMsg = "巡检员已存在,不能进行重复添加";
                return;
            }
            sql = null;
            strError = null;
            rtn = -1;

            // Writes device code, MAC, user ID, name and agency as given; a null argument becomes
            // '' through SqlText. The new row is created live with EXIST=1.
            sql = "insert into PATROLMAN(CODE,MAC,USERID, NAME,AGENCY,EXIST) " +
                "values ('" + SqlText(equipCode) + "','" + SqlText(equipMac) + "','" + SqlText(userid) + "','" + SqlText(username) + "','" + SqlText(agency) + "',1)";

            // The insert is judged by the same two failure signals as the count: a negative result
            // or any error text gives 3001 with the insert statement in the message.
            rtn = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out strError);
            if (rtn < 0 || strError != "")
            {
                strRetcode = "3001";
                strErrMsg = "数据库故障,操作的语句为:" + sql;
                return;
            }
            // Success sets the message to an empty string rather than null, so callers can test
            // strErrMsg against "" on every path.
            strRetcode = "0000";
            strErrMsg = "";
        }
        #endregion
        #region Delete
        /// <summary>
        /// 根据巡检员ID删除该巡检员
        /// </summary>
        /// <param name="id">用户ID </param>
        /// <param name="strRetcode">/// 0000 成功
        /// 1001 ID为空
        /// 2001 巡检员不存在
        /// 3001 数据库故障		 
        /// 4001 系统错误		 
        /// </param>
        /// <param name="strErrMsg">消息</param>
        public static void DeletePatrolman(string id, out string strRetcode, out string strErrMsg)
        {
            // A blank ID returns 1001 without touching the database.
            if (string.IsNullOrWhiteSpace(id))
            {
                strRetcode = "1001";
                strErrMsg = "巡检员ID为空,请输入需要删除的巡检员";
                return;
            }
            try
            {
                // Requires a live record first, so deleting an unknown or already deleted user
                // reports 2001 instead of succeeding with zero rows changed.
                string sql = "select count(*) from PATROLMAN where EXIST=1 and USERID='" + SqlText(id) + "'";
                string strError = "";
                int rtn = DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out strError);
                if (rtn < 0 || strError != "")
                {
                    strRetcode = "3001";
                    strErrMsg = "数据库故障,查询验证的语句为:" + sql;
                    return;
                }
                else if (rtn == 0)
                {
                    strRetcode = "2001";
                    strErrMsg = "巡检员不存在";
                    return;
                }
                // Soft delete: the row is kept with EXIST set to 0. This hides it from every
                // EXIST=1 query in this class and lets AddPatrolMan add the same user again later.
                sql = "update PATROLMAN set EXIST=0 where EXIST=1 and USERID='" + SqlText(id) + "'";

                rtn = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out strError);
                if (rtn < 0 || strError != "")
                {
                    strRetcode = "3001";
                    strErrMsg = "数据库故障,操作的语句为:" + sql;
                    return;
                }
                strRetcode = "0000";
                strErrMsg = "";
                return;
            }
            catch (Exception ex)
            {
                // Any exception from the helper calls lands here. The caller gets 4001 with the
                // exception text appended, and the error is also recorded below.
                strRetcode = "4001";
                strErrMsg = "系统错误,请联系管理员" + ex.Message;
                 
                #region 加入故障数据库
                 string strDBErrMsg = ex.Message;
                 // The Hashtable carries context for the log entry: module name, class name,
                 // function name and the ID being deleted.
                 System.Collections.Hashtable ht = new System.Collections.Hashtable();
                 ht.Add("模块名称", "移动巡检模块");
                 ht.Add("Class", "MapgisCity.PatrolPlan.PatroManBLL");
                 ht.Add("Function", "DeletePatrolMan");
                 ht.Add("id", id);

                 // Passes the raw exception message, the user-facing message and the context table
                 // to Data.DataHelper.InsertPatrolLog at error level.
                 Data.DataHelper.InsertPatrolLog(EnumLogLevel.错误, strDBErrMsg, strErrMsg, ht);
                 #endregion
                return;
            }
        }

        /// <summary>
        /// 根据机构名称删除巡检员，机构名称必须是群组机构 
        /// </summary>
        /// <param name="agency">机构名字 </param>
        /// <param name="strRetcode">
        /// 0000 成功
        /// 1001 机构名字
        /// 2001 巡检员不存在
        /// 3001 数据库故障
        /// 4001 系统故障		 
        /// </param>
        /// <param name="strErrMsg"> 消息 </param>
        public static void DeletePatrolManByOrg(string agency, out string strRetcode, out string strErrMsg)
        {
            // A blank agency name is rejected with 1001.
            if (string.IsNullOrWhiteSpace(agency))
            {
                strRetcode = "1001";
                strErrMsg = "机构名字为空,请输入需要删除的机构名称";
                return;
            }
            try
            {
                // Counts live patrolmen whose AGENCY matches exactly. Zero gives 2001, so an
                // unknown organisation is not reported as a success.
                string sql = "select count(*) from PATROLMAN where EXIST=1 and AGENCY='" + SqlText(agency) + "'";
                string strError = "";
                int rtn = DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out strError);
                if (rtn < 0 || strError != "")
                {
                    strRetcode = "3001";
                    strErrMsg = "数据库故障,查询验证的语句为:" + sql;
                    return;
                }
                else if (rtn == 0)
                {
                    strRetcode = "2001";
                    strErrMsg = "巡检员不存在";
                    return;
                }
                // Soft-deletes every live patrolman of the agency in one statement. Only a
                // negative count or error text is treated as failure; any non-negative row count
                // is success.
                sql = "update PATROLMAN set exist=0 where EXIST= 1 and AGENCY='" + SqlText(agency) + "'";
                rtn = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out strError);
                if (rtn < 0 || strError != "")
                {
                    strRetcode = "3001";
                    strErrMsg = "数据库故障,操作的语句为:" + sql;
                    return;
                }
                strRetcode = "0000";
                strErrMsg = "";
                return;
            }
            catch (Exception ex)
            {
                // Exceptions become 4001 and are logged with the agency as context.
                strRetcode = "4001";
                strErrMsg = "系统错误,请联系管理员" + ex.Message;
                #region 加入故障数据库
                string strDBErrMsg = ex.Message;
                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                ht.Add("模块名称", "移动巡检模块");
                ht.Add("Class", "MapgisCity.PatrolPlan.PatroManBLL");
                ht.Add("Function", "DeletePatrolManByOrg");
                ht.Add("agency", agency);

                Data.DataHelper.InsertPatrolLog(EnumLogLevel.错误, strDBErrMsg, strErrMsg, ht);
                #endregion
                return;
            }
        }
        #endregion

        #region Edit
        /// <summary>
        /// 修改巡检员信息
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="equipCode">巡检器编号</param>
        /// <param name="equipMac">巡检器MAC ADDRESS</param>
        /// <param name="agency">机构名字</param>
        /// <param name="strRetcode">
        /// 0000 成功
        /// 1001 用户ID为空
        /// 2001 巡检员不存在
        /// 3001 数据库故障			 
        /// </param>
        /// <param name="strErrMsg"> 消息 </param>
        public static void UpdatePatrolMan(string userid, string equipCode, string equipMac, string agency, out string strRetcode, out string strErrMsg)
        {
            // A blank user ID is rejected with 1001.
            if (string.IsNullOrWhiteSpace(userid))
            {
                strRetcode = "1001";
                strErrMsg = "巡检员ID为空,请确保该巡检员在用户管理中已存在";
                return;
            }
            // Only the row count of this result is checked. A null table or error text gives 3001,
            // and no live record gives 2001.
            string sql = "select AGENCY,CODE,MAC from PATROLMAN where EXIST=1 and USERID='" + SqlText(userid) + "'";
            string strError = "";
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out strError);
            if (dt == null || strError != "")
            {
                strRetcode = "3001";
                strErrMsg = "数据库故障,查询验证的语句为:" + sql;
                return;
            }
            else if (dt.Rows.Count <= 0)
            {
                strRetcode = "2001";
                strErrMsg = "巡检员不存在,不能进行修改";
                return;
            }
            sql = null;
            strError = null;
            int rtn = -1;
            // Overwrites AGENCY, CODE and MAC together, so callers must supply all three: a null
            // argument clears that column to ''. NAME and USERID are left unchanged, and the
            // EXIST=1 filter keeps soft-deleted rows untouched.
            sql = "update PATROLMAN set AGENCY = '" + SqlText(agency) + "',CODE ='" + SqlText(equipCode) + "',MAC ='" + SqlText(equipMac) + "' where EXIST=1 and USERID ='" + SqlText(userid) + "'";

            rtn = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out strError);
            if (rtn < 0 || strError != "")
            {
                strRetcode = "3001";
                strErrMsg = "数据库故障,操作的语句为:" + sql;
                return;
            }
            strRetcode = "0000";
            strErrMsg = "";
        }
        #endregion

        #region Retrieve
        /// <summary>
        /// Resolves a patrol device code to the user ID of the person holding it. Unlike the other
        /// methods, a blank code returns 2001, and a missing patrolman returns 2002.
        /// </summary>
        public static void GetPatrolManByCode(string Code, out string userid, out string strRetcode, out string strErrMsg)
        {
            // userid is cleared first, so every failure path leaves it null.
            userid = null;
            if (string.IsNullOrWhiteSpace(Code))
            {
                strRetcode = "2001";
                strErrMsg = "巡检员编码为空,请输入有效的巡检编码";
                return;
            }
            try
            {
                // This first count does not filter on EXIST. A code held only by a soft-deleted
                // row therefore passes here and is rejected by the join below, which also returns
                // 2002.
                string sql = "select count(*) from PATROLMAN where CODE='" + SqlText(Code) + "'";
                string strError = "";
                //验证巡检员存在
                int rtn = DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out strError);
                if (rtn < 0 || strError != "")
                {
                    strRetcode = "3001";
                    strErrMsg = "数据库故障,查询验证的语句为:" + sql;
                    return;
                }
                else if (rtn == 0)
                {
                    strRetcode = "2002";
                    strErrMsg = "巡检员不存在";
                    return;
                }
                //获取巡检员ID
                sql = "select t1.USERID from FLOW_USERS t1,PATROLMAN t2 where  t1.用户ID=t2.USERID AND t2.EXIST=1 AND t1.状态=1 AND t2.CODE= '" + SqlText(Code) + "'";
                // The join returns a user ID only when the PATROLMAN row is live and the
                // FLOW_USERS account has 状态=1. If several rows match, only the first row's USERID
                // is returned.
                DataTable dtTemp = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out strError);
                if (dtTemp == null || strError != "")
                {
                    strRetcode = "3001";
                    strErrMsg = "数据库故障,操作的语句为:" + sql;
                    return;
                }
                else if (dtTemp.Rows.Count == 0)
                {
                    strRetcode = "2002";
                    strErrMsg = "巡检员不存在";
                    return;
                }
                else
                {
                    userid = dtTemp.Rows[0]["USERID"].ToString();
                    strRetcode = "0000";
                    strErrMsg = "";
                }

            }
            catch (Exception ex)
            {
                // Exceptions give 4001 and are logged with the code as context.
                strRetcode = "4001";
                strErrMsg = "系统错误,请联系管理员" + ex.Message;
                #region 加入故障数据库
                string strDBErrMsg = ex.Message;
                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                ht.Add("模块名称", "移动巡检模块");
                ht.Add("Class", "MapgisCity.PatrolPlan.PatroManBLL");
                ht.Add("Function", "GetPatrolManByCode");
                ht.Add("code", Code);

                Data.DataHelper.InsertPatrolLog(EnumLogLevel.错误, strDBErrMsg, strErrMsg, ht);
                #endregion
                return;
            }
        }

        /// <summary>
        /// 根据巡检员用户ID获取巡检员的名称和Mac
        /// </summary>
        /// <param name="ID">用户ID</param>
        /// <param name="strRetcode">
        /// 0000 成功
        /// 1001 ID为空
        /// 2001 巡检员不存在
        /// 3001  数据库故障	 
        /// 4001  系统错误	 
        /// </param>
        /// <param name="strErrMsg"> 消息 </param>
        /// <returns></returns>
        public static DataTable GetPatrolManByUserID(string id, out string strRetcode, out string strErrMsg)
        {
            // A blank ID gives 1001 and a null table.
            if (string.IsNullOrWhiteSpace(id))
            {
                strRetcode = "1001";
                strErrMsg = "巡检员ID为空,请输入需要查询的巡检员";
                return null;
            }
            try
            {
                // Returns every column of the user's live PATROLMAN rows. An empty result is
                // reported as 2001 with null, never as an empty table.
                string sql = "select * from PATROLMAN where EXIST= 1 and USERID='" + SqlText(id) + "'";
                string strError = "";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out strError);
                if (dt == null || strError != "")
                {
                    strRetcode = "3001";
                    strErrMsg = "数据库故障,查询验证的语句为:" + sql;
                    return null;
                }
                else if (dt.Rows.Count <= 0)
                {
                    strRetcode = "2001";
                    strErrMsg = "巡检员不存在";
                    return null;
                }
                strRetcode = "0000";
                strErrMsg = "";
                return dt;
            }
            catch (Exception ex)
            {
                // Exceptions give 4001 and a null table, and are logged with the ID as context.
                strRetcode = "4001";
                strErrMsg = "系统错误,请联系管理员" + ex.Message;
                #region 加入故障数据库
                 string strDBErrMsg = ex.Message;
                 System.Collections.Hashtable ht = new System.Collections.Hashtable();
                 ht.Add("模块名称", "移动巡检模块");
                 ht.Add("Class", "MapgisCity.PatrolPlan.PatroManBLL");
                 ht.Add("Function", "GetPatrolManByUserID");
                 ht.Add("id", id);
                
                 Data.DataHelper.InsertPatrolLog(EnumLogLevel.错误, strDBErrMsg, strErrMsg, ht);
                #endregion
                return null;
            }
        }

        /// <summary>
        /// 获取全部巡检员
        /// </summary>
        /// <param name="strRetcode">
        /// 0000 成功
        /// 2001 巡检员不存在
        /// 3001  数据库故障	 
        /// 4001  系统错误	 
        /// </param>
        /// <param name="strErrMsg"> 消息 </param>
        public static DataTable GetPatrolMan(out string strRetcode, out string strErrMsg)
        {
           
            // Lists every live patrolman. An empty roster is treated as an error (2001, null)
            // rather than an empty table, so callers must check strRetcode before using the
            // result.
            try
            {
                string sql = "select * from PATROLMAN where EXIST=1";
                string strError = "";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out strError);
                if (dt == null || strError != "")
                {
                    strRetcode = "3001";
                    strErrMsg = "数据库故障,查询验证的语句为:" + sql;
                    return null;
                }
                else if (dt.Rows.Count <= 0)
                {
                    strRetcode = "2001";
                    strErrMsg = "巡检员不存在";
                    return null;
                }
                strRetcode = "0000";
                strErrMsg = "";
                return dt;
            }
            catch (Exception ex)
            {
                // Exceptions give 4001 and null. Only the function name is logged, because there
                // is no argument.
                strRetcode = "4001";
                strErrMsg = "系统错误,请联系管理员" + ex.Message;
                #region 加入故障数据库
                 string strDBErrMsg = ex.Message;
                 System.Collections.Hashtable ht = new System.Collections.Hashtable();
                 ht.Add("模块名称", "移动巡检模块");
                 ht.Add("Class", "MapgisCity.PatrolPlan.PatroManBLL");
                 ht.Add("Function", "GetPatrolMan");

                 Data.DataHelper.InsertPatrolLog(EnumLogLevel.错误, strDBErrMsg, strErrMsg, ht);
                #endregion
                return null;
            }
        }

        /// <summary>
        /// 根据机构获取巡检员 
        /// </summary>
        /// <param name="strRetcode">		 
        /// 0000 成功
        /// 1001 机构群组名字为空
        /// 2001 巡检员不存在
        /// 3001 数据库故障	 
        /// 4001  系统错误	 
        /// </param>
        /// <param name="strErrMsg">消息 </param>
        public static DataTable GetPatrolMan(string agency, out string strRetcode, out string strErrMsg)
        {
            // Agency overload of GetPatrolMan: same codes and null-on-empty rule, but a blank
            // agency gives 1001.
            if (string.IsNullOrWhiteSpace(agency))
            {
                strRetcode = "1001";
                strErrMsg = "机构名字为空,请输入需要查询的机构名字";
                return null;
            }
            try
            {
                // Matches AGENCY exactly and returns only live rows.
                string sql = "select * from PATROLMAN where EXIST=1 and AGENCY='" + SqlText(agency) + "'";
                string strError = "";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out strError);
                if (dt == null || strError != "")
                {
                    strRetcode = "3001";
                    strErrMsg = "数据库故障,查询验证的语句为:" + sql;
                    return null;
                }
                else if (dt.Rows.Count <= 0)
                {
                    strRetcode = "2001";
                    strErrMsg = "巡检员不存在";
                    return null;
                }
                strRetcode = "0000";
                strErrMsg = "";
                return dt;
            }
            catch (Exception ex)
            {
                strRetcode = "4001";
                strErrMsg = "系统错误,请联系管理员" + ex.Message;

                #region 加入故障数据库
                 string strDBErrMsg = ex.Message;
                 System.Collections.Hashtable ht = new System.Collections.Hashtable();
                 ht.Add("模块名称", "移动巡检模块");
                 ht.Add("Class", "MapgisCity.PatrolPlan.PatroManBLL");
                 ht.Add("Function", "GetPatrolMan");
                 ht.Add("agency", agency);

                 Data.DataHelper.InsertPatrolLog(EnumLogLevel.错误, strDBErrMsg, strErrMsg, ht);
                #endregion
                return null;

            }
        }

        /// <summary>
        /// 检查执法证编号是否已被其他用户使用
        /// </summary>
        /// <param name="EquipCode">执法证编号</param>
        /// <param name="userID">uerID</param>
        /// <param name="StatusCode"></param>
        /// <param name="ErrMsg"></param>
        /// <returns></returns>
        public static bool CheckPatrolmanLawCode(string EquipCode, string userID, out string StatusCode, out string ErrMsg)
        {
            // Both arguments are required; either one blank gives 3001 and false.
            if (string.IsNullOrWhiteSpace(EquipCode))
            {
                StatusCode = "3001";
                ErrMsg = "参数错误，执法证编号为空";
                return false;
            }
            if (string.IsNullOrWhiteSpace(userID))
            {
                StatusCode = "3001";
                ErrMsg = "参数错误，用户名为空";
                return false;
            }
            // Counts FLOW_USERS rows with the same LAWCODE that belong to any other user, so the
            // user's own current code never counts as a clash.
            string SqlStr = "select count(*) from FLOW_USERS where LAWCODE='" + SqlText(EquipCode) + "' and 用户ID!='" + SqlText(userID) + "'";
            int i = DatabaseHelper.PatrolDBInstance.GetRecordCount(SqlStr, out ErrMsg);
            // Any clash, or any error text from GetRecordCount, returns 2001 and false; a failed
            // query therefore reads as "already in use". Zero matches with no error returns true
            // with 0000.
            if (i != 0 || ErrMsg != "")
            {
                StatusCode = "2001";
                ErrMsg = "该执法证编号已存在，不能重复添加";
                return false;
            }
            else
            {
                StatusCode = "0000";
                ErrMsg = "";
                return true;
            }
        }


        /// <summary>
        /// Returns the user ID for a display name, or an empty string when the name is blank, the
        /// query fails, no row matches or anything throws. Callers cannot tell these cases apart.
        /// </summary>
        public static string GetPatrolManByName(string Name)
        {
            string userid = null;
            if (string.IsNullOrWhiteSpace(Name))
            {
                userid="";
                return userid;
            }
            try
            {
                //获取巡检员ID
                string sql = "select t1.USERID from FLOW_USERS t1,PATROLMAN t2 where t1.用户ID=t2.USERID AND t1.状态=1 AND t1.名称= '" + SqlText(Name) + "'";
                string strError = "";
                // Requires an active FLOW_USERS account (状态=1) that has any PATROLMAN row, live or
                // soft-deleted, since EXIST is not filtered. When several users share the name,
                // the first row wins.
                DataTable dtTemp = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out strError);
                if (dtTemp == null || strError != "")
                {
                    userid="";
                    return userid;
                }
                else
                {
                    // An empty result makes Rows[0] throw, and the catch below turns that into an
                    // empty string as well.
                    userid = dtTemp.Rows[0]["USERID"].ToString();
                }
            }
            catch (Exception)
            {
                userid = "";
                return userid;
            }
            return userid;
        }

        #endregion
    }
}
