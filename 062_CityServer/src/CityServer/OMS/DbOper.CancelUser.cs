/*
 * Data access helpers for user resignation status, login log paging, sensor limits, the micro
 * server address and token lookup, each building SQL text and passing it to ExecuteScalar,
 * ExecuteNonQuery or ExecuteDataTable. The 状态 column of flow_users ties most of them together:
 * FixTables adds it with default '正常', CancelUser sets '离职' only when it exists,
 * RecoveryCancelUser sets '正常', and GetCancelUsers and GetLoginByToken filter on it.
 * TableFieldName is a plain pair of a table name and a field name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using CityServer.Lawer;
using Newtonsoft.Json;
using CityServer.OMS;

namespace CityServer.OMS
{
    public partial class DbOper
    {
        /// <summary>
        /// ThreadStatic gives every thread its own copy, so concurrent calls cannot overwrite one
        /// another's SQL text between assignment and execution.
        /// </summary>
        [ThreadStatic]
        static string sql;

        public static string GetMicroServerHost()
        {
            // The value row must be a child of the first node named 通用配置, as TOP(1) picks only one
            // parent.
            sql = @"SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = '微服务器地址' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '通用配置')";
            return ExecuteScalar(sql);
        }

        /// <summary>
        /// 修复数据表
        /// </summary>
        public static void FixTables()
        {
            // The column is added only when sys.columns reports none, so repeated calls leave the
            // table unchanged; NOT NULL with a default fills existing rows with '正常'.
            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name = '状态'";
            object o = ExecuteScalar(sql);
            if (int.Parse(o.ToString()) == 0)
            {
                sql = @"alter table [dbo].[flow_users] add 状态 varchar(50) default '正常' not null";
                ExecuteNonQuery(sql);
            }
        }

        /// <summary>
        /// 离职
        /// </summary>
        /// <returns></returns>
        public static void CancelUser(string userID)
        {
            SqlParameter[] paras = new SqlParameter[] { 
                new SqlParameter("@userID", userID)
            };
            // When the 状态 column does not exist yet the call does nothing instead of failing.
            sql = @"select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name = '状态'";
            object o = ExecuteScalar(sql);
            if (int.Parse(o.ToString()) > 0)
            {
                sql = @"update [dbo].[flow_users] set 状态 = '离职' where 用户ID = @userID";
                ExecuteNonQuery(sql, paras);
            }
        }

        /// <summary>
        /// 获取离职列表
        /// </summary>
        /// <returns></returns>
        public static DataTable GetCancelUsers()
        {
            // Only groups of 类型 = 1 are joined, and a user holding several such roles appears once
            // per role.
            sql = @"select t3.机构ID OUID,t3.名称 OUName,t1.工号 loginName,t1.名称 userName,t1.用户ID userID
                    from FLOW_USERS t1,FLOW_USER_ROLE t2, FLOW_GROUPS t3
                    where t1.用户ID = t2.用户ID 
                    and t2.机构ID = t3.机构ID 
                    and t3.类型 = 1 
                    and t1.状态 = '离职'
                    order by OUID,userID";
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取用户登录记录
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">终止时间</param>
        /// <param name="systemType">系统类型</param>
        /// <param name="terminal">终端类型</param>
        /// <param name="IP">登录IP</param>
        /// <returns></returns>
        public static DataTable GetLogTable(string startDate, string startTime, string endDate, string endTime, string loginName,
            string userName, string systemType, string terminal, string IP, string start, string limit)
        {
            GetLoginLogResult result = new GetLoginLogResult();
            // Times are completed to seconds: "08:30" becomes "08:30:00" for the start and "17:45"
            // becomes "17:45:59" for the end, which is then an exclusive bound.
            startDate = startDate + " " + startTime + ":00";
            endDate = endDate + " " + endTime + ":59";
            List<SqlParameter> ListSp = new List<SqlParameter>();
            string loginSql = "";
            // An empty value or "全部" skips a filter; every other value adds both a condition and
            // its named parameter.
            if (!string.IsNullOrEmpty(loginName) && loginName != "全部")
            {
                loginSql += " and 用户登录名 = @loginName";
                ListSp.Add(new SqlParameter("@loginName", loginName));
            }
            if (!string.IsNullOrEmpty(userName) && userName != "全部")
            {
                loginSql += " and 用户名 = @userName";
                ListSp.Add(new SqlParameter("@userName", userName));
            }
            if (!string.IsNullOrEmpty(systemType) && systemType != "全部")
            {
                loginSql += " and 系统类型 = @systemType";
                ListSp.Add(new SqlParameter("@systemType", systemType));
            }
            if (!string.IsNullOrEmpty(terminal) && terminal != "全部")
            {
                loginSql += " and 终端 = @terminal";
                ListSp.Add(new SqlParameter("@terminal", terminal));
            }
            if (!string.IsNullOrEmpty(IP) && IP != "全部")
            {
                loginSql += " and IP = @IP";
                ListSp.Add(new SqlParameter("@IP", IP));
            }
            ListSp.Add(new SqlParameter("@startDate", startDate));
            ListSp.Add(new SqlParameter("@endDate", endDate));
            ListSp.Add(new SqlParameter("@limit", limit));
            ListSp.Add(new SqlParameter("@start", start));
            SqlParameter[] paras = ListSp.ToArray();
            // The count uses the same filters and parameters as the page query below.
            string sql = string.Format(@"select count(*) from 用户登录记录表 where 登录时间 >= @startDate and 登录时间 < @endDate {0}", loginSql);
            result.totalProperty = int.Parse(ExecuteScalar(sql, paras));
            // Matching rows are numbered by 登录时间 from 1 and those above start are taken up to
            // limit, so start "20" with limit "10" returns rows 21 to 30.
            sql = string.Format(@"select top (@limit) t.* from (select *,ROW_NUMBER()over(order by 登录时间) number from 用户登录记录表 where 登录时间 >= @startDate and 登录时间 < @endDate {0}) t where t.number > @start",
                loginSql);
            DataTable dt = ExecuteDataTable(sql, paras);
            return dt;
        }

        /// <summary>
        /// 恢复离职
        /// </summary>
        /// <returns></returns>
        public static void RecoveryCancelUser(string userID)
        {
            SqlParameter[] paras = new SqlParameter[] { 
                new SqlParameter("@userID", userID)
            };
            sql = @"update [dbo].[flow_users] set 状态 = '正常' where 用户ID = @userID";
            ExecuteNonQuery(sql, paras);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ids"></param>
        /// <param name="uplimit"></param>
        /// <param name="lowlimit"></param>
        public static void UpdateSensorLimit(string type, string ids, string uplimit, string lowlimit)
        {
            SqlParameter[] paras = new SqlParameter[] { 
                new SqlParameter("@uplimit", uplimit),
                new SqlParameter("@lowlimit", lowlimit)
            };
            List<SqlParameter> listSp = new List<SqlParameter>(paras);
            List<string> idNames = new List<string>();
            // Apostrophes and commas both separate ids, so "'a','b'" yields a and b as @id0 and
            // @id1.
            foreach (string id in (ids ?? "").Split(new char[] { '\'', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string idName = "@id" + idNames.Count;
                idNames.Add(idName);
                listSp.Add(new SqlParameter(idName, id.Trim()));
            }
            // An empty id list still gets @id0 set to an empty string, so the IN list is never
            // empty SQL.
            if (idNames.Count == 0)
            {
                idNames.Add("@id0");
                listSp.Add(new SqlParameter("@id0", ""));
            }
            string idSql = string.Join(",", idNames.ToArray());
            // Type "站点" matches sensor IDs; any other type matches sensorTypeID. The update runs
            // on the SCADA connection string.
            if (type == "站点")
            {
                sql = @"update [dbo].[Sensor] set uplimit = @uplimit,lowlimit = @lowlimit where ID in(" + idSql + ")";
            }
            else
            {
                sql = @"update [dbo].[Sensor] set uplimit = @uplimit,lowlimit = @lowlimit where sensorTypeID in(" + idSql + ")";
            }
            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, listSp.ToArray());
        }

        public static string GetLoginByToken(string token)
        {
            SqlParameter[] paras = new SqlParameter[] { 
                new SqlParameter("@token", token)
            };
            // Returns 工号 and PASSWORD joined by a comma for a user with this token and 状态 '正常', or
            // "" when no row matches.
            string sql = @"select 工号 + ',' + PASSWORD from flow_users where token = @token and 状态 = '正常'";
            object o = ExecuteScalar(sql, paras);
            if(o != null)
            {
                return o.ToString();
            }
            else
            {
                return "";
            }
        }
    }

    public class TableFieldName
    {
        public string tableName;
        public string fieldName;
        /// <summary>
        /// Both fields are set only by this constructor.
        /// </summary>
        public TableFieldName(string t, string f)
        {
            tableName = t;
            fieldName = f;
        }
    }
}
