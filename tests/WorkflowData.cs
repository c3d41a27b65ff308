/*
 * Gives the tests direct access to the workflow tables. Scalar and Execute each open a connection
 * for one statement, and Command binds the values by position as @p0, @p1 and so on. EnsureUsers
 * rebuilds the two test users and their groups. EnsureFlow calls it, then rebuilds a fixed
 * two-node flow with its link and role bindings, and makes sure FLOW_HOLIDAY holds a default
 * working time and weekend rows. Both methods delete their fixed ids before inserting, so they can
 * run again.
 */
using System;
using System.Data.SqlClient;

namespace CityInterface.Tests
{
    /// <summary>
    /// The workflow data the tests put into the database stand-in themselves: a two-step flow
    /// (受理 → 审核), its two users and roles, the default working time and a year of weekends.
    /// </summary>
    public static class WorkflowData
    {
        /// <summary>
        /// Group ids equal the user ids, so UserA and UserB also serve as the 机构ID of 受理岗 and 审核岗.
        /// FlowId shares the value 9501 with UserA, but the two live in different tables.
        /// </summary>
        public const int FlowId = 9501, StartActivity = 950101, CheckActivity = 950102, UserA = 9501, UserB = 9502;

        /// <summary>
        /// When the CITY_SQLSERVER environment variable is set, it replaces the built-in local
        /// connection.
        /// </summary>
        public static readonly string ConnectionString = Environment.GetEnvironmentVariable("CITY_SQLSERVER")
            ?? "Data Source=127.0.0.1,1433;Initial Catalog=CityInterface;User ID=sa;Password=city";

        public static object Scalar(string sql, params object[] values)
        {
            // A fresh connection per call means no transaction spans two calls, and each statement
            // commits on its own.
            using (var conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                // ExecuteScalar returns the first column of the first row, null when there is no
                // row, and DBNull.Value when that column is NULL.
                using (var cmd = Command(conn, sql, values))
                    return cmd.ExecuteScalar();
            }
        }

        public static void Execute(string sql, params object[] values)
        {
            using (var conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                using (var cmd = Command(conn, sql, values))
                    cmd.ExecuteNonQuery();
            }
        }

        private static SqlCommand Command(SqlConnection conn, string sql, object[] values)
        {
            var cmd = new SqlCommand(sql, conn);
            // The i-th value becomes @pi, so @p0 can appear several times in the SQL and still be
            // bound once. A null is sent as DBNull.Value because SqlClient treats a parameter
            // whose value is null as not supplied.
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return cmd;
        }

        public static void EnsureUsers()
        {
            // The link rows in FLOW_USER_ROLE go before the users and groups they point to.
            Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1)", UserA, UserB);
            Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1)", UserA, UserB);
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1)", UserA, UserB);
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, INDEXORDER) VALUES (@p0, N'测试甲', 'wftest.a', @p1, 1)",
                UserA, ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash("pass-a"));
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, INDEXORDER) VALUES (@p0, N'测试乙', 'wftest.b', @p1, 2)",
                UserB, ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash("pass-b"));
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, N'受理岗', 2, '2-9501', 1, 1, 0)", UserA);
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, N'审核岗', 2, '2-9502', 1, 2, 0)", UserB);
            // @p0 is used twice, which binds each user to the group with the same id.
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", UserA);
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p0)", UserB);
        }

        public static void EnsureFlow()
        {
            EnsureUsers();
            Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p0, @p1)", StartActivity, CheckActivity);
            Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", FlowId);
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", FlowId);
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", FlowId);
            // 流程编码 reuses @p0, so the flow's code equals its id, and 年份 is the current year.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'测试流程', @p0, 5, 1, 'WFT', N'测试', 0, 1, @p1)",
                FlowId, DateTime.Now.Year);
            // @p2 fills both 节点ID and 序号, so each node's order equals its id.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            // Type 1 marks the start node and 0 an ordinary node, the same mapping the node test
            // checks.
            Execute(node, StartActivity, FlowId, 1, "受理", 1);
            Execute(node, CheckActivity, FlowId, 2, "审核", 0);
            // The single link runs from node id 1 to node id 2, not between activity ids.
            Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", FlowId);
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", StartActivity, UserA);
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", CheckActivity, UserB);
            // The default working time is added only when no default row exists, so an existing
            // one is kept.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM FLOW_HOLIDAY WHERE ISDEFAULTTIME = 1")) == 0)
                Execute("INSERT INTO FLOW_HOLIDAY (ID0, DAYTYPE, DAYNAME, ISDEFAULTTIME, WORKTIME_MOR_FROM, WORKTIME_MOR_TO, WORKTIME_AFT_FROM, WORKTIME_AFT_TO, WORKTIME_EVE_FROM, WORKTIME_EVE_TO) " +
                        "VALUES (950100, 0, N'默认工作时间', 1, '2000-01-01 08:30:00', '2000-01-01 12:00:00', '2000-01-01 13:30:00', '2000-01-01 17:30:00', '2000-01-01 00:00:00', '2000-01-01 00:00:00')");
            // Fewer than 100 weekend rows counts as missing. The loop then adds every Saturday and
            // Sunday from a year ago up to a year ahead, roughly 208 rows with ids from 950200
            // upward, which keeps later runs above the threshold.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM FLOW_HOLIDAY WHERE DAYTYPE = 3")) < 100)
            {
                int id = 950200;
                for (DateTime d = DateTime.Today.AddYears(-1); d < DateTime.Today.AddYears(1); d = d.AddDays(1))
                    if (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday)
                        Execute("INSERT INTO FLOW_HOLIDAY (ID0, DAYTYPE, DAYNAME, DAYDATE, ISDEFAULTTIME) VALUES (@p0, 3, N'周末', @p1, 0)", id++, d);
            }
        }
    }
}
