// The case centre's jobs whose data layer no file held, written from what the part and its siblings show of
// their tables: a patrol plan's arrival radii (CIV_PATROL_RADIUS, which 181's task making reads by plan),
// the copies of a case sent to a person (工单抄送记录表, which 302's copy box reads by receiver), the step a
// case is at (工单流程状态表's 活动名称, as the list of cases to send back takes it), one field of a record,
// the maintenance tasks counted by area (the business's task and ledger tables of 设备养护配置表 in the
// areas of 设备养护区域表, as 041's fire plug statistics count them), a role's users, the users of a map
// solution (CIV_MAPCONFIGS' 关联用户, as 181 reads them), the sign-in by the code 002 sends to a phone, and
// the systems, their menus and the roles granted them (SYSMENUTREE, SYSPURVIEW, as 074's sign-in checks them),
// and the records of tables by a field's value.
using CityServer.CaseCenter.Model;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace CityServer.CaseCenter
{
    /// <summary>
    /// Static data-layer jobs of the case centre. Each builds SQL for DataBaseHelper and reads
    /// failure from its out error text. The outcome is wrapped in Status or Results (statusCode
    /// 1000 with errMsg on failure, a plain new Status on success), or for a few methods in a
    /// string that is empty on success.
    /// </summary>
    public static class CaseCenterOper
    {
        /// <summary>
        /// Quotes an identifier for SQL Server: it trims spaces, strips leading opening and
        /// trailing closing brackets, doubles any remaining closing bracket, and wraps the result
        /// in brackets. For example "[Tbl]" and " Tbl " both become "[Tbl]", "a]b" becomes
        /// "[a]]b]", and null gives "[]".
        /// </summary>
        private static string SqlName(string name)
        {
            return "[" + (name ?? "").Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]";
        }

        /// <summary>
        /// The one failure shape used throughout: statusCode 1000 with the message. Callers either
        /// return it directly or put it in Results.say.
        /// </summary>
        private static Status Failed(string errMsg)
        {
            Status status = new Status();
            status.statusCode = "1000";
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 设置巡检计划的到位半径：每个计划一条记录，已有则更新
        /// </summary>
        public static Status TaskAdvancedSet(List<TaskAdvanced> taskAdvanced)
        {
            // A null list is treated as empty and succeeds. Each item is written by its own
            // statement, so a failure stops at that item while the items before it stay written.
            foreach (TaskAdvanced item in taskAdvanced ?? new List<TaskAdvanced>())
            {
                // Plan ids below 1 are refused before anything is written for that item.
                if (item.planID < 1)
                {
                    return Failed("计划ID无效：" + item.planID);
                }
                string err;
                SqlParameter[] prms = {
                    new SqlParameter("@planID", item.planID), new SqlParameter("@pointRadius", item.pointRadius), new SqlParameter("@lineRadius", item.lineRadius),
                    new SqlParameter("@specialPoints", item.specialPoints ?? ""), new SqlParameter("@specialRadius", item.SpecialRadius ?? "") };
                // A count above 0 picks the update, otherwise the insert, so a plan written
                // through this method keeps a single row.
                string sql = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from CIV_PATROL_RADIUS where PlanID=@planID", new[] { new SqlParameter("@planID", item.planID) })) > 0
                    ? "update CIV_PATROL_RADIUS set PointRadius=@pointRadius, LineRadius=@lineRadius, SpecialPoints=@specialPoints, SpecialRadius=@specialRadius where PlanID=@planID"
                    : "insert into CIV_PATROL_RADIUS (PlanID, PointRadius, LineRadius, SpecialPoints, SpecialRadius) values (@planID, @pointRadius, @lineRadius, @specialPoints, @specialRadius)";
                DataBaseHelper.ExecuteNonQuery(sql, prms, out err);
                // Only the error text decides success; the write's row count is not looked at.
                if (!string.IsNullOrWhiteSpace(err))
                {
                    return Failed(err);
                }
            }
            return new Status();
        }

        /// <summary>
        /// 取巡检计划的到位半径，planId为-1时取所有计划的
        /// </summary>
        public static Results<GetTaskAdvanced> GetTaskAdvancedSet(int planId)
        {
            Results<GetTaskAdvanced> results = new Results<GetTaskAdvanced>();
            string err;
            // The "or @planID=-1" clause lets one statement serve both cases: -1 matches every
            // row, and any other value matches only that plan's row.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_PATROL_RADIUS where PlanID=@planID or @planID=-1 order by PlanID",
                new[] { new SqlParameter("@planID", planId) }, out err);
            // A null table means the query failed; an empty table is a normal result with
            // totalRcdNum 0.
            if (dt == null)
            {
                results.say = Failed(err);
                return results;
            }
            foreach (DataRow row in dt.Rows)
            {
                results.getMe.Add(new GetTaskAdvanced
                {
                    ID = DBTool.ToInt(row["ID"]),
                    PlanID = DBTool.ToInt(row["PlanID"]),
                    PointRadius = DBTool.ToInt(row["PointRadius"]),
                    LineRadius = DBTool.ToInt(row["LineRadius"]),
                    SpecialPoints = DBTool.ToString(row["SpecialPoints"]),
                    SpecialRadius = DBTool.ToString(row["SpecialRadius"]),
                });
            }
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        /// <summary>
        /// 记录一次工单抄送（发送人、接收人、工单）
        /// </summary>
        public static Status AddCopyGiveRecord(CcInfo ccInfo)
        {
            // Sender, receiver and case number are required. Event code, flow name and node name
            // are stored as empty strings when missing.
            if (ccInfo == null || string.IsNullOrWhiteSpace(ccInfo.SenderID) || string.IsNullOrWhiteSpace(ccInfo.ReceiverID) || string.IsNullOrWhiteSpace(ccInfo.JobCode))
            {
                return Failed("发送人、接收人和工单编号不能为空");
            }
            DateTime time;
            string err;
            // CcTime is parsed with DateTime.TryParse; text that does not parse, or null, is
            // replaced by the current local time.
            DataBaseHelper.ExecuteNonQuery("insert into 工单抄送记录表 (发送人ID, 接收人ID, 工单编号, 事件编号, 流程名称, 节点名称, 抄送时间) values (@sender, @receiver, @caseNo, @eventCode, @flowName, @nodeName, @time)",
                new[] { new SqlParameter("@sender", ccInfo.SenderID), new SqlParameter("@receiver", ccInfo.ReceiverID), new SqlParameter("@caseNo", ccInfo.JobCode),
                    new SqlParameter("@eventCode", ccInfo.EventCode ?? ""), new SqlParameter("@flowName", ccInfo.FlowName ?? ""), new SqlParameter("@nodeName", ccInfo.NodeName ?? ""),
                    new SqlParameter("@time", DateTime.TryParse(ccInfo.CcTime, out time) ? time : DateTime.Now) }, out err);
            return string.IsNullOrWhiteSpace(err) ? new Status() : Failed(err);
        }

        /// <summary>
        /// 工单流程状态表的节点：在办工单取其在办步骤（FLOWDOINGCASE），已结束的取其最后的操作节点（工单历史操作记录表）
        /// </summary>
        public static string UpdateCaseFlowStateNodeName()
        {
            string err;
            // First pass: open cases (是否结束=0) that have rows in FLOWDOINGCASE take their step name
            // from there. When a case has several such rows, max picks the greatest name in the
            // column's sort order. Cases without such rows are left unchanged.
            DataBaseHelper.ExecuteNonQuery(@"update 工单流程状态表 set 活动名称=(select max(d.活动名称) from FLOWDOINGCASE d where d.案件编号=工单流程状态表.工单编号)
                                             where 是否结束=0 and exists(select 1 from FLOWDOINGCASE d where d.案件编号=工单流程状态表.工单编号)", out err);
            // The second pass runs only when the first reported no error, so a failing first
            // update also leaves finished cases unchanged.
            if (string.IsNullOrWhiteSpace(err))
            {
                // Second pass: finished cases (是否结束 not 0) take the node name of their entry in
                // 工单历史操作记录表 with the greatest 操作时间.
                DataBaseHelper.ExecuteNonQuery(@"update 工单流程状态表 set 活动名称=(select h.节点名称 from 工单历史操作记录表 h where h.工单编号=工单流程状态表.工单编号
                                                 and h.操作时间=(select max(h2.操作时间) from 工单历史操作记录表 h2 where h2.工单编号=工单流程状态表.工单编号))
                                                 where 是否结束<>0 and exists(select 1 from 工单历史操作记录表 h where h.工单编号=工单流程状态表.工单编号)", out err);
            }
            // Returns the error text of whichever statement failed, or an empty string when both
            // ran without error.
            return err ?? "";
        }

        /// <summary>
        /// 更新表中一条记录（按ID）的一个字段
        /// </summary>
        public static Status UpdateTableFieldValue(string tableName, string fieldName, string fieldValue, string id)
        {
            // Table, field and id must be given; fieldValue may be null and is then stored as
            // NULL.
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(id))
            {
                return Failed("表名、字段名和ID不能为空");
            }
            string err;
            // Table and field names cannot be SQL parameters, so they go through SqlName, while
            // the value and id are parameters. The row is matched by a column named ID.
            int count = DataBaseHelper.ExecuteNonQuery("update " + SqlName(tableName) + " set " + SqlName(fieldName) + "=@value where ID=@id",
                new[] { new SqlParameter("@value", (object)fieldValue ?? DBNull.Value), new SqlParameter("@id", id) }, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                return Failed(err);
            }
            // No error but zero rows changed means no record has that ID, and this is reported as
            // a failure.
            return count > 0 ? new Status() : Failed("记录不存在：" + id);
        }

        /// <summary>
        /// 业务的养护任务按区域统计：一级区域（未给时为业务的所有一级区域）各自的二级区域内的任务数、完成数和完成率；
        /// byLevelTwo时按所给一级区域下的各二级区域（或所给的二级区域）统计
        /// </summary>
        public static Results<MaintainceTask> TotalTasks(string bizName, string oneLevelAreaName, string areaName, string startDate, string endDate, bool byLevelTwo)
        {
            Results<MaintainceTask> results = new Results<MaintainceTask>();
            string err;
            // The business's row in 设备养护配置表 names its ledger table and task table. With no such
            // row the method stops with 业务不存在; with a query error it stops with that error.
            DataTable config = DataBaseHelper.ExecuteDataTable("select 设备台账表, 设备任务表 from 设备养护配置表 where 业务名称=@bizName", new[] { new SqlParameter("@bizName", bizName ?? "") }, out err);
            if (config == null || config.Rows.Count == 0)
            {
                results.say = Failed(string.IsNullOrWhiteSpace(err) ? "业务不存在：" + bizName : err);
                return results;
            }
            // These table names come from data and are quoted with SqlName before being put into
            // the task query.
            string accountTable = SqlName(DBTool.ToString(config.Rows[0]["设备台账表"])), taskTable = SqlName(DBTool.ToString(config.Rows[0]["设备任务表"]));
            string areaSql = "select ID, 区域名称, 区域坐标, 上级区域ID from 设备养护区域表 where 业务名称=@bizName and IsExist=1 and ";
            // There are two ways of choosing areas. By default the level-one areas (区域类型=0) are
            // taken: all of them, or only oneLevelAreaName. With byLevelTwo, the children of the
            // named level-one area are taken, or only areaName among them. Either way, only areas
            // of this business with IsExist=1 are used.
            DataTable areas = byLevelTwo
                ? DataBaseHelper.ExecuteDataTable(areaSql + "上级区域ID=(select ID from 设备养护区域表 where 区域名称=@oneLevel and 区域类型=0 and 业务名称=@bizName and IsExist=1)" + (string.IsNullOrWhiteSpace(areaName) ? "" : " and 区域名称=@area"),
                    new[] { new SqlParameter("@bizName", bizName), new SqlParameter("@oneLevel", oneLevelAreaName ?? ""), new SqlParameter("@area", areaName ?? "") }, out err)
                : DataBaseHelper.ExecuteDataTable(areaSql + "区域类型=0" + (string.IsNullOrWhiteSpace(oneLevelAreaName) ? "" : " and 区域名称=@oneLevel"),
                    new[] { new SqlParameter("@bizName", bizName), new SqlParameter("@oneLevel", oneLevelAreaName ?? "") }, out err);
            if (areas == null)
            {
                results.say = Failed(err);
                return results;
            }
            // One MaintainceTask is produced per chosen area, in the order the area query returns
            // them.
            foreach (DataRow area in areas.Rows)
            {
                // Tasks join their ledger rows by 计划ID. Rows flagged as removed are left out,
                // while null flags count as present. With byLevelTwo a task belongs to the area
                // named on its ledger row. Otherwise it belongs to the level-one area when its
                // ledger row names any existing child of that area.
                string sql = "select T1.是否完成 from " + taskTable + " T1 join " + accountTable + " T2 on T1.计划ID=T2.ID"
                    + " where (T1.是否存在=1 or T1.是否存在 is null) and (T2.是否删除=0 or T2.是否删除 is null)"
                    + (byLevelTwo ? " and T2.区域名称=@area" : " and T2.区域名称 in (select 区域名称 from 设备养护区域表 where 上级区域ID=@areaId and IsExist=1)");
                // The date filter applies only when both dates are given. A task counts if its
                // start or its end falls in the range, with both ends inclusive.
                if (!string.IsNullOrWhiteSpace(startDate) && !string.IsNullOrWhiteSpace(endDate))
                {
                    sql += " and ((T1.开始时间 between @from and @to) or (T1.结束时间 between @from and @to))";
                }
                // Both @area and @areaId are always passed, though each SQL form uses only one of
                // them. The dates are passed as text.
                DataTable tasks = DataBaseHelper.ExecuteDataTable(sql, new[] { new SqlParameter("@area", DBTool.ToString(area["区域名称"])), new SqlParameter("@areaId", DBTool.ToInt(area["ID"])),
                    new SqlParameter("@from", startDate ?? ""), new SqlParameter("@to", endDate ?? "") }, out err);
                // A failing task query ends the method; the areas counted before it stay in getMe
                // alongside the failure.
                if (tasks == null)
                {
                    results.say = Failed(err);
                    return results;
                }
                MaintainceTask task = new MaintainceTask();
                task.areaName = DBTool.ToString(area["区域名称"]);
                task.areaRings = DBTool.ToString(area["区域坐标"]);
                task.taskTotal = tasks.Rows.Count;
                // A task counts as done when 是否完成 converts to 1; any other value counts as not
                // done.
                task.doneTaskTotal = tasks.Rows.Cast<DataRow>().Count(r => DBTool.ToInt(r["是否完成"]) == 1);
                // The rate is rounded to four places and is 0 for an area with no tasks; for
                // example, 3 done of 7 gives 0.4286.
                task.doneRate = task.taskTotal == 0 ? 0 : Math.Round(task.doneTaskTotal * 1.0 / task.taskTotal, 4);
                results.getMe.Add(task);
            }
            results.totalRcdNum = results.getMe.Count;
            return results;
        }
    

        /// <summary>
        /// 角色（机构）下的用户
        /// </summary>
        public static Results<RoleName> GetUsersByRoleName(string roleName)
        {
            Results<RoleName> results = new Results<RoleName>();
            string err;
            // Users reach a role through FLOW_USER_ROLE on the group's 机构ID, ordered by user id.
            // distinct removes repeated links. An unknown or null role name gives an empty list,
            // not a failure.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select distinct G.机构ID, U.用户ID, U.名称 from FLOW_GROUPS G join FLOW_USER_ROLE R on R.机构ID=G.机构ID
                                                             join FLOW_USERS U on U.用户ID=R.用户ID where G.名称=@roleName order by U.用户ID", new[] { new SqlParameter("@roleName", roleName ?? "") }, out err);
            if (dt == null)
            {
                results.say = Failed(err);
                return results;
            }
            foreach (DataRow row in dt.Rows)
            {
                results.getMe.Add(new RoleName { institutionID = DBTool.ToInt(row["机构ID"]), userID = DBTool.ToInt(row["用户ID"]), userName = DBTool.ToString(row["名称"]) });
            }
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        /// <summary>
        /// 将用户（逗号分隔的用户ID）加入地图方案的关联用户（",1,2,"）；空为成功
        /// </summary>
        public static string AddUserToMap(string id, string userList)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 关联用户 from CIV_MAPCONFIGS where ID=@id", new[] { new SqlParameter("@id", id ?? "") }, out err);
            // When there is no row for id, or the lookup fails, nothing is written and the error
            // text is returned.
            if (dt == null || dt.Rows.Count == 0)
            {
                return string.IsNullOrWhiteSpace(err) ? "地图方案不存在：" + id : err;
            }
            // Merges the stored ids with the new ones: both are split on commas, trimmed, stripped
            // of empties and deduplicated, keeping first-seen order. For example, stored ",1,2,"
            // with userList "2, 3" gives 1, 2, 3.
            List<string> users = DBTool.ToString(dt.Rows[0]["关联用户"]).Split(',').Concat((userList ?? "").Split(','))
                .Select(u => u.Trim()).Where(u => u.Length > 0).Distinct().ToList();
            // The list is stored with a comma before and after every id, as ",1,2,3,"; an empty
            // list is stored as an empty string.
            DataBaseHelper.ExecuteNonQuery("update CIV_MAPCONFIGS set 关联用户=@users where ID=@id",
                new[] { new SqlParameter("@users", users.Count == 0 ? "" : "," + string.Join(",", users) + ","), new SqlParameter("@id", id) }, out err);
            return err ?? "";
        }

        /// <summary>
        /// 手机短信登录：发往该手机的验证码（AlSMSService缓存于SmsVerificationCode_Login_手机号）相符时，该手机用户的token
        /// </summary>
        public static string PhoneMessageLogin(string phone, string code)
        {
            // Every failure comes back as text starting with "errMsg:" rather than as an
            // exception, so callers tell an error from a token by that prefix.
            if (string.IsNullOrWhiteSpace(phone) || string.IsNullOrWhiteSpace(code))
            {
                return "errMsg:手机号或验证码不能为空！";
            }
            // The code is looked up per phone number; a missing or blank entry gives the timeout
            // answer.
            string redisCode = CityServer.Lawer.Redis.Cache.GetT<string>("SmsVerificationCode_Login_" + phone);
            if (string.IsNullOrWhiteSpace(redisCode))
            {
                return "errMsg:验证码超时或无效";
            }
            // An exact, case-sensitive comparison of the cached code and the given code.
            if (!redisCode.Equals(code))
            {
                return "errMsg:验证码错误";
            }
            // The phone must belong to a FLOW_USERS row; its 工号 is the login name the token is
            // made for.
            string loginName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 工号 from FLOW_USERS where PHONE=@phone", new[] { new SqlParameter("@phone", phone) }));
            return string.IsNullOrEmpty(loginName) ? "errMsg:该手机号未绑定用户" : new CityServer.Services.REST().GenerateTokenStrQuick(loginName);
        }
    

        /// <summary>
        /// 所有系统：菜单所属的系统（SYSMENUTREE.VISIBLE，如074的登录按其检查菜单权限）
        /// </summary>
        public static Results<string> GetAllSystem()
        {
            Results<string> results = new Results<string>();
            string err;
            // Each distinct non-empty VISIBLE value of the menu tree is one system, sorted by
            // name.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct VISIBLE from SYSMENUTREE where VISIBLE is not null and VISIBLE<>'' order by VISIBLE", out err);
            if (dt == null)
            {
                results.say = Failed(err);
                return results;
            }
            results.getMe = dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["VISIBLE"])).ToList();
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        /// <summary>
        /// 系统的功能（菜单）
        /// </summary>
        public static Results<FunctionModal> GetFunctionList(string sys)
        {
            Results<FunctionModal> results = new Results<FunctionModal>();
            string err;
            // Returns the menu nodes of one system in configured order (ORDERID, then NODEID). A
            // null sys is searched as the empty string.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select NODENAME from SYSMENUTREE where VISIBLE=@sys order by ORDERID, NODEID", new[] { new SqlParameter("@sys", sys ?? "") }, out err);
            if (dt == null)
            {
                results.say = Failed(err);
                return results;
            }
            results.getMe = dt.Rows.Cast<DataRow>().Select(r => new FunctionModal { name = DBTool.ToString(r["NODENAME"]) }).ToList();
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        /// <summary>
        /// 有系统菜单权限的角色（SYSPURVIEW.ROLECODE为角色编码）及其人员（逗号分隔）
        /// </summary>
        public static Results<RoleAndPeopleModal> GetRoleList(string sys)
        {
            Results<RoleAndPeopleModal> results = new Results<RoleAndPeopleModal>();
            string err;
            // A role qualifies when SYSPURVIEW grants its code any menu node of the system. The
            // left joins keep roles that have no users; for those, the user columns come back
            // null.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select distinct G.名称 as 角色, U.名称 as 人员, U.用户ID from SYSMENUTREE M join SYSPURVIEW P on P.RESID=M.NODEID
                                                             join FLOW_GROUPS G on G.编码=P.ROLECODE left join FLOW_USER_ROLE R on R.机构ID=G.机构ID left join FLOW_USERS U on U.用户ID=R.用户ID
                                                             where M.VISIBLE=@sys order by G.名称, U.用户ID", new[] { new SqlParameter("@sys", sys ?? "") }, out err);
            if (dt == null)
            {
                results.say = Failed(err);
                return results;
            }
            // Rows are grouped by role name, keeping the sorted order of first appearance. Each
            // group's person names are joined with commas, skipping empty ones. For example, rows
            // (A, x), (A, y), (B, no user) give A with "x,y", and B with an empty list when its
            // missing name converts to an empty string.
            results.getMe = dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["角色"]))
                .Select(g => new RoleAndPeopleModal { role = g.Key, people = string.Join(",", g.Select(r => DBTool.ToString(r["人员"])).Where(n => n.Length > 0)) }).ToList();
            results.totalRcdNum = results.getMe.Count;
            return results;
        }
    

        /// <summary>
        /// 各表（逗号分隔）中字段key等于value的记录（未给key时为全部），每条为所给字段（未给时为全部字段）的JSON，如GetHistroyOfValve所答
        /// </summary>
        public static Results<string> GetRecordsFromTables(string showFields, string tableNames, string key, string value, string sortFields)
        {
            Results<string> results = new Results<string>();
            // showFields and sortFields are comma lists whose parts are each quoted with SqlName;
            // with no showFields, every column is selected.
            string fields = string.IsNullOrWhiteSpace(showFields) ? "*" : string.Join(",", showFields.Split(',').Select(SqlName));
            // Empty entries between commas are skipped; a null or empty tableNames runs no query
            // and returns an empty success.
            foreach (string table in (tableNames ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Without key, every row is returned; the @value parameter is still sent and goes
                // unused.
                string sql = "select " + fields + " from " + SqlName(table) + (string.IsNullOrWhiteSpace(key) ? "" : " where " + SqlName(key) + "=@value")
                    + (string.IsNullOrWhiteSpace(sortFields) ? "" : " order by " + string.Join(",", sortFields.Split(',').Select(SqlName)));
                string err;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, new[] { new SqlParameter("@value", value ?? "") }, out err);
                // A failure in any table clears everything gathered from earlier tables, so the
                // caller gets either all records or none.
                if (dt == null || !string.IsNullOrWhiteSpace(err))
                {
                    results.say = Failed(err);
                    results.getMe.Clear();
                    return results;
                }
                foreach (DataRow row in dt.Rows)
                {
                    // Each row becomes a JSON object of column name to value converted to text, so
                    // numbers and dates arrive as strings. Rows of all tables go into one list in
                    // table order.
                    Newtonsoft.Json.Linq.JObject record = new Newtonsoft.Json.Linq.JObject();
                    foreach (DataColumn column in dt.Columns)
                    {
                        record[column.ColumnName] = DBTool.ToString(row[column]);
                    }
                    results.getMe.Add(record.ToString());
                }
            }
            results.totalRcdNum = results.getMe.Count;
            return results;
        }
    }
}
