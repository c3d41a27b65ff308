/*
 * Records and removes a leader's focus on a project, sets a project's focus flag, and looks up a
 * user's unit, roles and permission level from the FLOW_USERS, FLOW_USER_ROLE and FLOW_GROUPS
 * tables. Every statement is built with string formatting. Text values pass through EscapeSql and
 * numeric ones through SqlNumber before they are placed in the SQL. GetPermissionConfig reads
 * lists of group names from an XML file. JudgePermissionLevel checks the user's type-2 groups
 * against those lists in the order Global, Unit, Personal. ProjectIDPermissionControl turns the
 * resulting level into a SELECT that yields the project IDs the user may see, and roleFilter calls
 * the same level check with a string user ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Xml;
using System.Globalization;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>
    /// 2018.5.2 领导关注者操作
    /// </summary>
    public class LeaderFocusOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(object value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal, so
            // O'Neil becomes O''Neil. A null argument comes back as null, and string.Format prints
            // that as nothing.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 将数值参数规范化为SQL数值文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlNumber(object value)
        {
            // Passes the value through decimal with the invariant culture, so the SQL always
            // receives plain number text. For example, "12" stays "12" and "1e3" becomes "1000".
            // Text that does not parse throws FormatException, and so does null, which
            // Convert.ToString turns into an empty string. Every caller in this document makes the
            // call inside a try block.
            return decimal.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 领导关注
        /// </summary>
        /// <param name="listInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int LeaderFocusProjectInfo(ProjectCaseInfo listInfo, out string statusCode, out string errMsg)
        {
            // Null input returns -1 with EX21001. When ISFOCUS is "1", the method deletes that
            // focus row and returns the deleted count, or -1 if nothing matched. Otherwise it
            // inserts a new row and returns 1. Any exception returns -1 with EX21002.
            statusCode = "";
            errMsg = "";
            if (listInfo == null)
            {
                statusCode = "EX21001";
                errMsg = "导入的信息为空";
                return -1;
            }

            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction transaction = conn.BeginTransaction();
            cmd.Transaction = transaction;
            int resultTemp = 0;
            try
            {
                ProjectCaseInfo caseInfo = listInfo;
                int ids;

                //获取最大ID号
                string sqlCount = "SELECT max(ID) as maxid from [CIV_RENTELIN_PROJECT_LEADERFOCUS]";
                cmd.CommandText = sqlCount;
                // New IDs are the current maximum plus one, not an identity column. On an empty
                // table MAX gives NULL, which ExecuteScalar returns as DBNull. DBNull prints as
                // empty text, so ids starts at 0 and the first row gets ID 1.
                object total = cmd.ExecuteScalar();
                if (total == null || total.ToString() == "")
                {
                    ids = 0;
                }
                else
                {
                    ids = Convert.ToInt32(total);
                }

                // ISFOCUS "1" means the project is already focused, so this call removes the row
                // matching focusID and leaderID. Both IDs go through SqlNumber, so a non-numeric
                // ID throws and is reported as EX21002.
                if (caseInfo.ISFOCUS == "1")
                {
                    string delsql = string.Format("delete from [CIV_RENTELIN_PROJECT_LEADERFOCUS] where ISFOCUS = 1 and ID={0} and leaderid={1}", SqlNumber(caseInfo.focusID), SqlNumber(caseInfo.leaderID));
                    int result = DatabaseHelper.Instance.ExecuteNonQuery(delsql);
                    // Zero deleted rows means no focus row had this ID for this leader, and the
                    // method reports that as -1.
                    if (result == 0)
                    {
                        resultTemp = -1;
                    }
                    else
                    {
                        resultTemp = result;
                    }
                    return resultTemp;

                }

                // For example, with a current maximum of 41 the new focus row gets ID 42.
                ids = ids + 1;
                // The batch carries its own T-SQL transaction and savepoint. ISFOCUS is written as
                // the literal 1 in the text, and the trailing format argument 1 fills no
                // placeholder.
                string sqlInsert = string.Format("begin transaction\r\n" +
                                "insert into [CIV_RENTELIN_PROJECT_LEADERFOCUS](ID,LEADERID,PROJECTID,ISFOCUS)\r\n" +
                                 " values('{0}','{1}','{2}',1);\r\n" +
                                "save transaction leaderRecord;\r\n" +
                                "if @@error <> 0 rollback transaction leaderRecord;\r\n" +
                                "commit transaction", ids, EscapeSql(caseInfo.leaderID), EscapeSql(caseInfo.ProjectID), 1);
                DatabaseHelper.Instance.ExecuteNonQuery(sqlInsert);
                // Commits the transaction begun on conn, under which only the max-ID query ran.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back and closes the connection, then reports EX21002 with the exception
                // message appended.
                transaction.Rollback();
                conn.Close();
                statusCode = "EX21002";
                errMsg = "操作数据库错误" + ex.Message;
                resultTemp = -1;
                return resultTemp;
            }

            conn.Close();
            return 1;
        }

        /// <summary>
        /// 修改关注状态
        /// </summary>
        /// <returns></returns>
        public int changeFocusState(ProjectCaseInfo leaderFocus)
        {
            // Writes ISFOCUS for one live project (EXIST=1) in CIV_RENTELIN_PROJECT_MAIN. Both
            // values are escaped and quoted, and the method returns whatever count
            // DatabaseHelper.Instance.ExecuteNonQuery gives for the batch.
            string upsql = string.Format("BEGIN TRANSACTION \r\n" +
                                            "UPDATE CIV_RENTELIN_PROJECT_MAIN \r\n" +
                                            "SET ISFOCUS='{0}'  WHERE ID = '{1}' AND EXIST=1;\r\n" +
                                            "SAVE TRANSACTION UPDATE1;\r\n" +
                                            "IF @@ERROR <> 0 ROLLBACK TRANSACTION;\r\n" +
                                            "COMMIT TRANSACTION UPDATE1;", EscapeSql(leaderFocus.ISFOCUS), EscapeSql(leaderFocus.ProjectID));
            return DatabaseHelper.Instance.ExecuteNonQuery(upsql);
        }

        /// <summary>
        /// 获取部门人员
        /// </summary>
        /// <param name="deptID"></param>
        /// <returns></returns>
        public List<LeaderFocus> GetAllPartmentUsers(string deptID, int pageSize, int pageNum, string sortField, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Selects distinct name and user-ID pairs for users whose role rows point at deptID.
            // The page number, page size, sort field and direction go to DBTool.GetPagedDatatable,
            // which sets totalNum and errMsg through its out parameters.
            DataTable result = DBTool.GetPagedDatatable(@"select distinct FLOW_USERS.名称 ,FLOW_USERS.用户ID
                            from FLOW_USERS left join FLOW_USER_ROLE on  FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                            left join FLOW_GROUPS on FLOW_USERS.用户ID = FLOW_GROUPS.机构ID
                            where FLOW_USER_ROLE.机构ID= '" + EscapeSql(deptID) + "'", pageNum, pageSize, sortField, direction,out totalNum, out errMsg);
            // A null table returns null with status 1004, and errMsg is replaced by this method's
            // own message.
            if(result == null || errMsg == " ")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<LeaderFocus> list = new List<LeaderFocus>();
            // Each row becomes a LeaderFocus that carries only userName and userID.
            for(int i = 0; i < result.Rows.Count;i++)
            {
                LeaderFocus todo = new LeaderFocus();
                todo.userName = result.Rows[i]["名称"].ToString();
                todo.userID = result.Rows[i]["用户ID"].ToString();
                list.Add(todo);
            }
            // "0000" marks success. A page with no rows still returns an empty list, not null.
            statusCode = "0000";
            errMsg = "";
            return list;
        }
        #region note
        /// <summary>
        /// 人员筛选
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int roleFilter(string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // A blank ID and a non-numeric ID both return EX21001 and -1, but each gets its own
            // message.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "导入的信息为空";
                return -1;
            }
            // The user's permission level (1 all projects, 2 the top unit's, 3 the user's own), which the leader's
            // list is filtered by; the statement run here was the user's ID itself, which no database runs.
            int id;
            // The level check needs an int, so IDs such as "12a", or values beyond the Int32
            // range, stop here with -1.
            if (!int.TryParse(userID, out id))
            {
                statusCode = "EX21001";
                errMsg = "用户ID有误";
                return -1;
            }
            // Returns 1, 2 or 3 from JudgePermissionLevel. Only the two checks above produce -1.
            return JudgePermissionLevel(id);
        }

        /// <summary>
        /// 通过用户ID获取最底层机构(同CaseInfoOper类的函数)
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetUserFullInfoByUserID(string userID)
        {
            // Always returns a dictionary, never null. It is empty for a blank ID, a query error
            // or a user without a type-1 group. It lacks the top unit's name when the second
            // lookup finds nothing.
            Dictionary<string, string> result = new Dictionary<string, string>();
            string err = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                return result;
            }

            //获取当前用户属性
            string sql = "SELECT groups.[名称], groups.[机构ID], groups.[编码] FROM FLOW_USERS users LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 1 AND users.[用户ID] = '{0}'";
            sql = string.Format(sql, EscapeSql(userID));
            // If the user belongs to several type-1 groups, only the first row returned is used.
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
            if (table == null || err != "" || table.Rows.Count == 0)
            {
                return result;
            }
            DataRow row = table.Rows[0];
            string unitName = DBTool.ToString(row["名称"]);
            string unitId = DBTool.ToString(row["机构ID"]);
            string unitCode = DBTool.ToString(row["编码"]);
            result.Add("机构名称", unitName);
            result.Add("机构ID", unitId);
            result.Add("机构编码", unitCode);

            //获取编码
            string code = "";
            // The top unit code is the first two dash-separated segments of the unit code, so
            // "A-B-C" gives "A-B". A code with no dash leaves it empty.
            string[] arr = unitCode.Split('-');
            if (arr.Length >= 2)
            {
                code = arr[0] + "-" + arr[1];
            }
            result.Add("顶级单位编码", code);

            //获取顶级单位名称
            string topSql = string.Format("SELECT * FROM FLOW_GROUPS  WHERE [类型]=1 AND [编码] ='{0}'", EscapeSql(code));
            DataTable topTable = DatabaseHelper.Instance.ExecuteDataTable(topSql, ref err);
            if (topTable == null || err != "" || topTable.Rows.Count == 0)
            {
                return result;
            }
            string  topName =  DBTool.ToString(topTable.Rows[0]["名称"]);
            result.Add("顶级单位名称", topName);
           
            return result;
        }

        /// <summary>
        /// 获取用户角色，系统管理员|项目经理|员工
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string[] GetUserRolesByUserID(string userID)
        {
            // Roles are the names of the user's type-2 groups. A blank ID, a query error or no
            // rows each yield an empty array.
            List<string> roles = new List<string>();
            string err = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                return roles.ToArray();
            }

            //获取当前用户属性
            string sql = @"SELECT groups.[名称], groups.[机构ID], groups.[编码] FROM FLOW_USERS users 
                          LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] 
                          LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 2 AND users.[用户ID] = '{0}'";
            sql = string.Format(sql, EscapeSql(userID));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
            if (table == null || err != "" || table.Rows.Count == 0)
            {
                return roles.ToArray();
            }
            for (int i = 0; i < table.Rows.Count; i++)
            {
                string roleName = DBTool.ToString(table.Rows[i]["名称"]);
                // Keeps only the first occurrence, so a name reached through several role rows is
                // listed once, in query order.
                if (!roles.Contains(roleName))
                {
                    roles.Add(roleName);
                }
            }

            return roles.ToArray();
        }

        /// <summary>
        ///  2018.8.9获取权限配置文件
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, string> GetPermissionConfig()
        {
            // Maps each child element name under Permission to its inner text, for example Global,
            // Unit and Personal as read by JudgePermissionLevel.
            Dictionary<string, string> result = new Dictionary<string, string>();
            try
            {
                //读取配置文件
                string xmlFile = EnvironmentTool.ConfCenterCityInterface + "Conf\\ValsaTix\\config.xml";
                XmlDocument doc = new XmlDocument();
                XmlReaderSettings setting = new XmlReaderSettings();
                // Without this setting, a comment inside Permission would become a "#comment"
                // child. A second comment would then make Dictionary.Add throw on the duplicate
                // key.
                setting.IgnoreComments = true; //忽略文档里面的注释
                XmlReader reader = XmlReader.Create(xmlFile, setting);
                doc.Load(reader);

                XmlNodeList nodeList = doc.DocumentElement.SelectSingleNode("Permission").ChildNodes;
                foreach (XmlNode node in nodeList)
                {
                    // A repeated element name throws here, and the caller keeps only the entries
                    // added before it.
                    result.Add(node.Name, node.InnerText);
                }
            }
            catch
            {
            }
            // A missing file, a missing Permission element or a duplicate name all yield an empty
            // or partial map instead of an exception.
            return result;
        }

        /// <summary>
        /// 2018.8.9 判断用户权限等级
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static int JudgePermissionLevel(int userID)
        {
            // Starts at 3, the personal level. It stays 3 when a config key is missing (the
            // KeyNotFoundException is caught), when the queries fail, or when no list matches.
            int result = 3;
            try
            {
                string selectID = "";
                string sql = "";
                Dictionary<string, string> config = GetPermissionConfig();

                // Levels are tried from broadest to narrowest, and the first list containing one
                // of the user's type-2 group names wins. A user in both a Global group and a Unit
                // group therefore gets 1.
                if (!string.IsNullOrWhiteSpace(config["Global"]))
                {
                    selectID = "";
                    // Builds a quoted IN list, so "A,B" becomes 'A','B'. Spaces around commas stay
                    // part of the names, so " B" would not match a group named B.
                    string[] globalArr = config["Global"].Split(',');
                    for (int i = 0; i < globalArr.Length; i++)
                    {
                        if (i == 0)
                        {
                            selectID += "'" + globalArr[i] + "'";
                        }
                        else
                        {
                            selectID += ",'" + globalArr[i] + "'";
                        }
                    }
                    sql = @"select * from FLOW_USERS x1,FLOW_USER_ROLE x2,
                        FLOW_GROUPS x3 where x1.用户ID=x2.用户ID and x2.机构ID=x3.机构ID 
                        and x3.类型=2 and x1.用户ID={0} and x3.名称 in ({1})";
                    // userID is an int, so it is placed in the SQL without quotes.
                    sql = string.Format(sql, userID, selectID);

                    DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (table != null && table.Rows.Count > 0)
                    {
                        result = 1;
                        return result;
                    }
                }
                // Reached only when the Global list is empty or the user is in none of its groups.
                if (!string.IsNullOrWhiteSpace(config["Unit"]))
                {
                    selectID = "";
                    string[] unitArr = config["Unit"].Split(',');
                    for (int i = 0; i < unitArr.Length; i++)
                    {
                        if (i == 0)
                        {
                            selectID += "'" + unitArr[i] + "'";
                        }
                        else
                        {
                            selectID += ",'" + unitArr[i] + "'";
                        }
                    }
                    sql = @"select * from FLOW_USERS x1,FLOW_USER_ROLE x2,
                        FLOW_GROUPS x3 where x1.用户ID=x2.用户ID and x2.机构ID=x3.机构ID 
                        and x3.类型=2 and x1.用户ID={0} and x3.名称 in ({1})";
                    sql = string.Format(sql, userID, selectID);

                    DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (table != null && table.Rows.Count > 0)
                    {
                        result = 2;
                        return result;
                    }
                }
                // A match here returns 3, the same value as the default.
                if (!string.IsNullOrWhiteSpace(config["Personal"]))
                {
                    selectID = "";
                    string[] personalArr = config["Personal"].Split(',');
                    for (int i = 0; i < personalArr.Length; i++)
                    {
                        if (i == 0)
                        {
                            selectID += "'" + personalArr[i] + "'";
                        }
                        else
                        {
                            selectID += ",'" + personalArr[i] + "'";
                        }
                    }
                    sql = @"select * from FLOW_USERS x1,FLOW_USER_ROLE x2,
                        FLOW_GROUPS x3 where x1.用户ID=x2.用户ID and x2.机构ID=x3.机构ID 
                        and x3.类型=2 and x1.用户ID={0} and x3.名称 in ({1})";
                    sql = string.Format(sql, userID, selectID);

                    DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (table != null && table.Rows.Count > 0)
                    {
                        result = 3;
                        return result;
                    }
                }
            }
            catch
            {

            }
            // Reached when no list matched or an exception was caught; both give 3.
            return result;
        }

        /// <summary>
        /// 权限筛选，返回项目ID
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static string ProjectIDPermissionControl(int userID)
        {
            // Returns SQL text that selects a single column of project IDs, not the IDs
            // themselves. The caller must run it or embed it as a subquery.
            string sql = "";

            try
            {
                int permissionLevel = JudgePermissionLevel(userID);
                if(permissionLevel == 1)
                {
                    //全局权限 所有工程ID
                    sql = "select ID from CIV_RENTELIN_PROJECT_MAIN where EXIST=1";
                }
                else if(permissionLevel == 2)
                {
                    //顶级单位权限 顶级单位下所有工程ID
                    sql = @"select  distinct PROJECTID from CIV_RENTELIN_PROJECT_CREW where 
                            EXIST=1 and USERID in (select FLOW_USERS.用户ID from FLOW_USERS,
                            FLOW_USER_ROLE,FLOW_GROUPS where charindex((select top(1) FLOW_GROUPS.编码 from FLOW_USERS,
                            FLOW_USER_ROLE,FLOW_GROUPS where FLOW_USERS.用户ID=FLOW_USER_ROLE.用户ID and FLOW_USER_ROLE.机构ID=
                            FLOW_GROUPS.机构ID and FLOW_GROUPS.类型=1 and FLOW_USERS.用户ID={0}),编码)>0 and FLOW_USERS.用户ID=
                            FLOW_USER_ROLE.用户ID and FLOW_USER_ROLE.机构ID=FLOW_GROUPS.机构ID)";
                    sql = string.Format(sql, userID);
                }
                else if(permissionLevel == 3)
                {
                    //个人权限
                    sql = string.Format("select distinct PROJECTID from CIV_RENTELIN_PROJECT_CREW where USERID={0} and EXIST=1",userID);
                }
            }
            catch
            {
                
            }

            return sql;
        }
        #endregion
    }
}
