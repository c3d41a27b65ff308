/*
 * Runs the SQL for users' state kinds, leaves, task states, passwords, holidays and patrol-man
 * records through DataBaseHelper with named DbPara parameters. Each method reports through a
 * status code and a message. A touched row or a returned table gives "0000" and an empty message.
 * Otherwise the code is "1003" for a write that changed nothing, "1004" for a query that gave no
 * table, or "3001" for bad input. UpdateTaskState ties the tables together: it reads the users'
 * tasks and leaves and lets PatrolPlanDb.GetTaskState decide each task's new state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;

namespace MapgisCity.UserManager
{
    /// <summary>
    /// The patrol men's states, leaves and passwords (001's user handler), written from its calls: the kinds of state
    /// or leave (USERSTATETYPE), the leaves taken (USERLEAVELOG, which 160's task states read), the users' passwords
    /// (FLOW_USERS). Each answers a status code ("0000" when done) and a message ("" when done).
    /// </summary>
    public class UserManagerDB
    {
        /// <summary>
        /// Writes both answers together so they always agree: done gives "0000" and "", otherwise
        /// the given code and message.
        /// </summary>
        private static void Result(bool done, string failCode, string failMessage, ref string status, ref string message)
        {
            status = done ? "0000" : failCode;
            message = done ? "" : failMessage;
        }

        /// <summary>A kind of state (its order after the others unless given).</summary>
        public int AddUserState(string name, int order, ref string status, ref string message)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                Result(false, "3001", "状态名称不能为空", ref status, ref message);
                return -1;
            }
            // Reads USERSTATETYPE's own maxima: TYPEID is one above the largest (1 on an empty
            // table), and with a negative order TYPEORDER is one above the largest too, so orders
            // 1, 2, 3 and order −1 give 4; the order parameter is bound either way.
            int n = DataBaseHelper.ExecuteNonQuery("insert into USERSTATETYPE (TYPEID, TYPENAME, TYPEORDER) select isnull(max(TYPEID), 0) + 1, @name, "
                + (order >= 0 ? "@order" : "isnull(max(TYPEORDER), 0) + 1") + " from USERSTATETYPE",
                DbPara.New("name", name), DbPara.New("order", order));
            // The row count decides the code and is returned; −1 comes back only for a blank name.
            Result(n > 0, "1003", "添加用户状态失败", ref status, ref message);
            return n;
        }

        public int DeleteUserState(int typeID, ref string status, ref string message)
        {
            // An id that matches no row deletes nothing and answers "1003".
            int n = DataBaseHelper.ExecuteNonQuery("delete from USERSTATETYPE where TYPEID = @id", DbPara.New("id", typeID));
            Result(n > 0, "1003", "删除用户状态失败", ref status, ref message);
            return n;
        }

        public DataTable GetUserState(out string status, out string message)
        {
            // Rows follow TYPEORDER, the order set in AddUserState; only a null table gives
            // "1004", and an empty one still counts as done.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select TYPEID, TYPENAME, TYPEORDER from USERSTATETYPE order by TYPEORDER");
            status = dt == null ? "1004" : "0000";
            message = dt == null ? "查询用户状态失败" : "";
            return dt;
        }

        /// <summary>A leave of the user (or users, comma-separated) of a kind between the times.</summary>
        public int AddUserLeaveRecord(int userID, string start, string end, int typeID, string remark, ref string status, ref string message)
        {
            // One user becomes a comma list of one, so both forms share the insert and its
            // counting.
            return AddUserLeaveRecordMul(userID.ToString(), start, end, typeID, remark, ref status, ref message);
        }

        public int AddUserLeaveRecordMul(string userIDs, string start, string end, int typeID, string remark, ref string status, ref string message)
        {
            int n = 0;
            // Splits on commas, drops empty pieces and trims each id, so "3, 5,,7" makes three
            // rows; a null or empty list inserts nothing and answers "1003".
            foreach (string user in (userIDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                n += DataBaseHelper.ExecuteNonQuery("insert into USERLEAVELOG (USERID, DATESTART, DATEEND, LEAVETYPEID, REMARK) values (@user, @start, @end, @type, @remark)",
                    DbPara.New("user", user.Trim()), DbPara.New("start", start), DbPara.New("end", end), DbPara.New("type", typeID), DbPara.New("remark", remark ?? ""));
            // The code reads "0000" as soon as any insert added a row; n tells how many did.
            Result(n > 0, "1003", "添加请假记录失败", ref status, ref message);
            return n;
        }

        public DataTable GetUserLeaveRecByID(int id, ref string status, ref string message)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from USERLEAVELOG where ID = @id", DbPara.New("id", id));
            // No row and a failed query both answer "1004", and the table is returned only when it
            // has a row, so callers get null in either case.
            Result(dt != null && dt.Rows.Count > 0, "1004", "请假记录不存在", ref status, ref message);
            return dt != null && dt.Rows.Count > 0 ? dt : null;
        }

        public int DeleteUserLeaveRecord(int id, ref string status, ref string message)
        {
            int n = DataBaseHelper.ExecuteNonQuery("delete from USERLEAVELOG where ID = @id", DbPara.New("id", id));
            Result(n > 0, "1003", "删除请假记录失败", ref status, ref message);
            return n;
        }

        /// <summary>The leaves by user, overlapping the times, of a kind, by remark (any for empty), with the user's and kind's names.</summary>
        public DataTable GetUserLeaveRecord(string userID, string start, string end, string typeID, string remark, ref string status, ref string message)
        {
            string sql = "select l.ID, l.USERID, u.名称, l.DATESTART, l.DATEEND, l.LEAVETYPEID, t.TYPENAME, l.REMARK from USERLEAVELOG l "
                + "left join FLOW_USERS u on u.用户ID = l.USERID left join USERSTATETYPE t on t.TYPEID = l.LEAVETYPEID where 1 = 1";
            List<DbPara> paras = new List<DbPara>();
            // An empty string leaves a filter out; each filter that is added appends its own
            // parameter, so SQL and parameter list stay in step.
            if (userID != "") { sql += " and l.USERID = @user"; paras.Add(DbPara.New("user", userID)); }
            // Overlap test: a leave is kept when it ends on or after start and begins on or before
            // end, so one spanning the whole range still counts.
            if (start != "") { sql += " and l.DATEEND >= @start"; paras.Add(DbPara.New("start", start)); }
            // An end of ten or fewer characters, a date-only value like yyyy-MM-dd, gets "
            // 23:59:59" so leaves starting during that day are kept; a longer value with a time is
            // used as given.
            if (end != "") { sql += " and l.DATESTART <= @end"; paras.Add(DbPara.New("end", end + (end.Length <= 10 ? " 23:59:59" : ""))); }
            if (typeID != "") { sql += " and l.LEAVETYPEID = @type"; paras.Add(DbPara.New("type", typeID)); }
            // The remark is bound as a parameter and wrapped in % by the SQL, so it matches
            // anywhere in REMARK.
            if (remark != "") { sql += " and l.REMARK like '%' + @remark + '%'"; paras.Add(DbPara.New("remark", remark)); }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by l.DATESTART", paras.ToArray());
            Result(dt != null, "1004", "查询请假记录失败", ref status, ref message);
            return dt;
        }

        /// <summary>
        /// The states of the users' (comma-separated) tasks that overlap the times, set again from their leaves (160's
        /// PatrolPlanDb.GetTaskState: on leave for all of a task, part of it or none).
        /// </summary>
        public bool UpdateTaskState(string userIDs, string start, string end, ref string status, ref string message)
        {
            // Both queries share this array; the leave query uses neither start nor end, so it
            // reads all of the users' leaves and GetTaskState judges them against each task.
            List<DbPara> paras = new List<DbPara> { DbPara.New("start", start), DbPara.New("end", end) };
            string[] users = (userIDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (users.Length == 0)
            {
                Result(false, "3001", "请假人不能为空", ref status, ref message);
                return false;
            }
            // One placeholder per user, e.g. three ids give "@u0,@u1,@u2", so the IN list is
            // parameterised and each id is trimmed when bound.
            string list = string.Join(",", users.Select((u, i) => "@u" + i));
            paras.AddRange(users.Select((u, i) => DbPara.New("u" + i, u.Trim())));
            DataTable tasks = DataBaseHelper.ExecuteDataTable("select TASK_ID, USERID, TASKSTART, TASKEND from PATROL_TASKUNIT where USERID in (" + list + ") and TASKEND >= @start and TASKSTART <= @end", paras.ToArray());
            DataTable leaves = DataBaseHelper.ExecuteDataTable("select USERID, DATESTART, DATEEND, LEAVETYPEID from USERLEAVELOG where USERID in (" + list + ") order by DATESTART", paras.ToArray());
            // A null from either query stops before any update, so no task changes on a failed
            // read.
            if (tasks == null || leaves == null)
            {
                Result(false, "1004", "查询任务或请假记录失败", ref status, ref message);
                return false;
            }
            RalveNia.PatrolPlan.PatrolPlanDb plans = new RalveNia.PatrolPlan.PatrolPlanDb();
            foreach (DataRow task in tasks.Rows)
            {
                // DataTable.Select filters the leaves already in memory by this task's user, so
                // each task is judged only on its own user's leaves.
                int state = plans.GetTaskState(task["TASKSTART"].ToString(), task["TASKEND"].ToString(), leaves.Select("USERID = " + task["USERID"]));
                // A negative state leaves the task as it was; any other value is written back by
                // TASK_ID.
                if (state >= 0)
                    DataBaseHelper.ExecuteNonQuery("update PATROL_TASKUNIT set TASKSTATE = @state where TASK_ID = @id", DbPara.New("state", state), DbPara.New("id", task["TASK_ID"]));
            }
            // Counts as done even when no task overlapped the range, since finding nothing to
            // update is not treated as a failure.
            Result(true, "", "", ref status, ref message);
            return true;
        }

        /// <summary>The user's password changed when the old one is right (the flow users' PASSWORD, as the sign-in keeps it: its SHA hash).</summary>
        public int UpdatePassword(string userID, string userName, string oldPassword, string newPassword, ref string status, ref string message)
        {
            // Reads the stored value by user id alone; a missing user or a null PASSWORD fails the
            // same way as a wrong old password, with "3001".
            object stored = DataBaseHelper.ExecuteScalar("select PASSWORD from FLOW_USERS where 用户ID = @id", DbPara.New("id", userID));
            // The old password is hashed with SHA_EncryptHash and compared as a string to the
            // stored value, so both must share that form.
            if (stored == null || stored == DBNull.Value || stored.ToString() != ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash(oldPassword))
            {
                Result(false, "3001", "原密码不正确", ref status, ref message);
                return -1;
            }
            // The new password is stored only as its hash, so a later change must pass the plain
            // text again to match.
            int n = DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set PASSWORD = @pwd where 用户ID = @id",
                DbPara.New("pwd", ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash(newPassword)), DbPara.New("id", userID));
            Result(n > 0, "1003", "修改密码失败", ref status, ref message);
            // Unlike the other calls, a done change sends a success message instead of an empty
            // one; the code is still "0000".
            if (n > 0) message = "修改密码成功";
            return n;
        }
    }

    /// <summary>GetUserState with its answers by ref (as the user handler calls it).</summary>
    public static class UserManagerDBRef
    {
        /// <summary>
        /// Bridges the out form to the ref form: the answers land in locals first, then are copied
        /// to the ref arguments.
        /// </summary>
        public static DataTable GetUserState(this UserManagerDB db, ref string status, ref string message)
        {
            string s, m;
            DataTable dt = db.GetUserState(out s, out m);
            status = s;
            message = m;
            return dt;
        }
    }

    /// <summary>The holidays (PATROL_HOLIDAY), on which no patrol is planned.</summary>
    public class HolidayManagerDB
    {
        public int AddHoliday(string start, string end, string remark, string type, ref string status, ref string message)
        {
            int n = DataBaseHelper.ExecuteNonQuery("insert into PATROL_HOLIDAY (DATESTART, DATEEND, REMARK, HOLIDAYTYPE) values (@start, @end, @remark, @type)",
                DbPara.New("start", start), DbPara.New("end", end), DbPara.New("remark", remark ?? ""), DbPara.New("type", type ?? ""));
            // Same rule as the user calls, set inline: a touched row gives "0000" and "", else
            // "1003" with the message.
            status = n > 0 ? "0000" : "1003";
            message = n > 0 ? "" : "添加节假日失败";
            return n;
        }

        public int DeleteHoliday(int id, ref string status, ref string message)
        {
            // An id that matches no holiday deletes nothing and answers "1003".
            int n = DataBaseHelper.ExecuteNonQuery("delete from PATROL_HOLIDAY where ID = @id", DbPara.New("id", id));
            status = n > 0 ? "0000" : "1003";
            message = n > 0 ? "" : "删除节假日失败";
            return n;
        }

        public int UpdateHoliday(int id, string start, string end, string remark, string type, ref string status, ref string message)
        {
            // Every column is overwritten, so a caller changing one must send the others as they
            // are; a null remark or type is stored as "".
            int n = DataBaseHelper.ExecuteNonQuery("update PATROL_HOLIDAY set DATESTART = @start, DATEEND = @end, REMARK = @remark, HOLIDAYTYPE = @type where ID = @id",
                DbPara.New("start", start), DbPara.New("end", end), DbPara.New("remark", remark ?? ""), DbPara.New("type", type ?? ""), DbPara.New("id", id));
            status = n > 0 ? "0000" : "1003";
            message = n > 0 ? "" : "修改节假日失败";
            return n;
        }

        /// <summary>The holidays overlapping the times, of the kind and remark given (any for empty).</summary>
        public DataTable GetHoliday(string start, string end, string remark, string type, ref string status, ref string message)
        {
            // Start and end are always bound, unlike the optional remark and type; the overlap
            // test is GetUserLeaveRecord's, without its end-of-day extension.
            string sql = "select ID, DATESTART, DATEEND, REMARK, HOLIDAYTYPE from PATROL_HOLIDAY where DATEEND >= @start and DATESTART <= @end";
            List<DbPara> paras = new List<DbPara> { DbPara.New("start", start), DbPara.New("end", end) };
            if (remark != "") { sql += " and REMARK like '%' + @remark + '%'"; paras.Add(DbPara.New("remark", remark)); }
            if (type != "") { sql += " and HOLIDAYTYPE = @type"; paras.Add(DbPara.New("type", type)); }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by DATESTART", paras.ToArray());
            status = dt != null ? "0000" : "1004";
            message = dt != null ? "" : "查询节假日失败";
            return dt;
        }
    }

    /// <summary>The patrol men as the patrol man page keeps them (PATROLMAN: the user, the phone, the kind, whether frozen).</summary>
    public class PatrolUserManager
    {
        private static void Done(int n, string failMessage, out string code, out string message)
        {
            // Each PATROLMAN change answers "0000" when a row matched the user id, otherwise
            // "1003" with the given message.
            code = n > 0 ? "0000" : "1003";
            message = n > 0 ? "" : failMessage;
        }

        public void UpdatePatrolUser(int userID, int phoneID, int userType, out string code, out string message)
        {
            // Only phone and kind change; EXIST is left to the freeze and activate calls.
            Done(DataBaseHelper.ExecuteNonQuery("update PATROLMAN set PHONE_ID = @phone, TYPE = @type where USERID = @user", DbPara.New("phone", phoneID), DbPara.New("type", userType), DbPara.New("user", userID)),
                "巡检员不存在", out code, out message);
        }

        public void DeletePatrolUser(string userID, string phoneID, int userType, out string code, out string message)
        {
            // Deletes by user id alone, so every PATROLMAN row of that user is removed.
            Done(DataBaseHelper.ExecuteNonQuery("delete from PATROLMAN where USERID = @user", DbPara.New("user", userID)), "巡检员不存在", out code, out message);
        }

        public void FrozenPatrolUser(string userID, string phoneID, out string code, out string message)
        {
            // EXIST = 0 marks the man frozen and ActivePatrolUser's EXIST = 1 undoes it; the row
            // itself stays.
            Done(DataBaseHelper.ExecuteNonQuery("update PATROLMAN set EXIST = 0 where USERID = @user", DbPara.New("user", userID)), "巡检员不存在", out code, out message);
        }

        public void ActivePatrolUser(string userID, string phoneID, out string code, out string message)
        {
            Done(DataBaseHelper.ExecuteNonQuery("update PATROLMAN set EXIST = 1 where USERID = @user", DbPara.New("user", userID)), "巡检员不存在", out code, out message);
        }

        /// <summary>The users of the department who are not patrol men yet.</summary>
        public DataTable GetPersonByDepartment(string departmentID, out string error)
        {
            // Joins users to their role rows by the department id, leaves out ids already in
            // PATROLMAN, and sorts by user id.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select u.用户ID, u.名称 from FLOW_USERS u join FLOW_USER_ROLE r on r.用户ID = u.用户ID where r.机构ID = @id "
                + "and u.用户ID not in (select USERID from PATROLMAN) order by u.用户ID", DbPara.New("id", departmentID));
            // Only a null table sets the message; an empty one means no one is left to add and
            // gives an empty error.
            error = dt == null ? "查询人员失败" : "";
            return dt;
        }
    }
}
