/*
 * Authenticates a user against an LDAP directory, picks the enterprise configuration row that
 * gives the client its service address, and seeds the user into the local workflow tables when
 * needed. Authenticate stores the HTTPS flag, the company name and the main database on the
 * instance. It then searches the directory, tries a bind with the user's own password, and passes
 * the directory result to getURL. getURL resolves the configuration row, checks that the user
 * exists in that row's database and fills the shared data result. The Step methods create the
 * user, the groups and the role links in a fixed order that both AutoAddUserFunction and getURL
 * follow. The static methods are separate maintenance jobs over every configured database or the
 * default one.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Web;
using MapgisCity_PatrolRepair_Lordazo.Code.Entity;
using Robot;
using CityServer.Lawer;
using CityWorkFlow;
using System.Configuration;
using TelnoDex;
using System.Data;

namespace MapgisCity_PatrolRepair_Lordazo.Code.Module
{
    /// <summary>
    /// LDAP方式登陆
    /// </summary>
    public class LDAPHelper
    {
        /// <summary>
        /// Set by Authenticate: true only after a bind with the user's own password succeeded.
        /// getURL reads it to choose the "209"/"202" message and the login password. When
        /// Authenticate returns early it keeps its previous value on this instance, which is false
        /// on a new instance.
        /// </summary>
        private bool isIComePwdPass;
        /// <summary>
        /// Company name passed to Authenticate. When it is not empty it takes priority over the
        /// directory attributes for picking the configuration row, and it marks the result as a top
        /// company.
        /// </summary>
        private string corp;
        /// <summary>
        /// Main configuration database, created by Init or Authenticate. getURL, searchUser and
        /// AutoAddUserFunction need it set first.
        /// </summary>
        private DatabaseHelper mainDB;
        /// <summary>
        /// Whether the client asked for HTTPS. When it is set, getURL prefers the HTTPS地址 column if
        /// that column has a value.
        /// </summary>
        private bool isHttps;

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. Null stays null, which concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 转义LDAP过滤条件中的特殊字符
        /// </summary>
        internal static string EscapeLdapFilter(string value)
        {
            if (value == null)
            {
                return null;
            }
            // Backslash must be replaced first; otherwise the backslashes added for the other
            // characters would be escaped again. Example: a*(b) becomes a\2a\28b\29, so those
            // characters match literally instead of acting as a wildcard or grouping in the
            // filter.
            return value.Replace("\\", "\\5c")
                        .Replace("*", "\\2a")
                        .Replace("(", "\\28")
                        .Replace(")", "\\29")
                        .Replace("\0", "\\00");
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public bool Init()
        {
            // When Init returns it always returns true; a missing connection string throws
            // instead.
            string connstr = ConfigurationManager.AppSettings["CalnobexMainConnectionString"];
            if (string.IsNullOrEmpty(connstr))
            {
                throw new Exception("没有配置主数据库连接EnnMainConnectionString");
            }
            mainDB = new DatabaseHelper(connstr);

            return true;
        }

        /// <summary>
        /// 用户验证
        /// </summary>
        /// <param name="userName">用户名(工号)</param>
        /// <param name="pwd">密码</param>
        /// <param name="corp">区公司名称</param>
        /// <returns></returns>
        public ResultData<ServerConfigInfo> Authenticate(string userName, string pwd, string corp, string isHttps)
        {
            try
            {
                // Only the exact string "1" turns HTTPS on; null, empty or any other value turns
                // it off.
                if (!string.IsNullOrEmpty(isHttps) && isHttps == "1")
                {
                    this.isHttps = true;
                }
                else
                {
                    this.isHttps = false;
                }
                string connstr = ConfigurationManager.AppSettings["CalnobexMainConnectionString"];
                if (string.IsNullOrEmpty(connstr))
                {
                    throw new Exception("没有配置主数据库连接EnnMainConnectionString");
                }
                // Recreated on every call, so Init need not be called before Authenticate.
                mainDB = new DatabaseHelper(connstr);
                this.corp = corp;

                SearchResult r = null;

                // Any failure inside this block clears isIComePwdPass, whether it comes from the
                // directory connection, the search or the user's own bind. Control still reaches
                // getURL below with whatever search result was found.
                try
                {
                    string OU = "";
                    string ipAddress = "ldap.example";
                    string port = "389";
                    string account = "uid=ldapbind,cn=users,dc=example,dc=com";
                    string accountPwd = "<LDAP_BIND_PASSWORD>";

                    OU += "dc=example,dc=com";

                    string ldapPath = string.Format("LDAP://{0}:{1}/{2}", ipAddress, port, OU);

                    // The service account bind is used only for searching; the user's password is
                    // checked by a second bind further down.
                    DirectoryEntry dirEntry = new DirectoryEntry(ldapPath, account, accountPwd, AuthenticationTypes.None);
                    DirectorySearcher searchADsi = new DirectorySearcher(dirEntry);

                    // Reading NativeObject forces the bind to happen now, so a bad service account
                    // fails here instead of at the search.
                    object obj = dirEntry.NativeObject;

                    SearchResult DirectoryObject = null;


                    // Matches person entries whose uid or employee number equals the escaped
                    // input, so either the login name or the employee number can be typed.
                    searchADsi.Filter = string.Format("(&(objectclass=inetOrgPerson)(|(uid={0})(employeenumber={0})))", EscapeLdapFilter(userName)); //this is AD user name
                    searchADsi.PropertiesToLoad.Add("uid");
                    searchADsi.PropertiesToLoad.Add("employeenumber");
                    searchADsi.PropertiesToLoad.Add("description");
                    searchADsi.PropertiesToLoad.Add("o");

                    DirectoryObject = searchADsi.FindOne();
                    // Assigned before the password bind, so getURL still gets the directory
                    // attributes when that bind fails.
                    r = DirectoryObject;

                    // With no password or no directory entry there is nothing to bind with, so
                    // getURL runs directly. An exception thrown by this getURL call is caught by
                    // the catch below, which then calls getURL a second time.
                    if (string.IsNullOrEmpty(pwd) || (r == null))
                    {
                        return getURL(userName, pwd, r);
                    }


                    string tp = DirectoryObject.Path;

                    int auci = tp.LastIndexOf("/");
                    if (auci <= 0)
                    {
                        throw new Exception("用户验证出问题");
                    }

                    tp = tp.Substring(auci + 1);

                    // Binds as the user's own DN with the entered password. Reading NativeObject
                    // throws on a wrong password, which skips setting the flag.
                    DirectoryEntry vid = new DirectoryEntry(DirectoryObject.Path, tp, pwd, AuthenticationTypes.None);

                    object nativeObject_For_AD = vid.NativeObject;
                    isIComePwdPass = true;
                }
                catch
                {
                    isIComePwdPass = false;
                }

                // Reached both after a good bind and after a caught failure; exceptions from here
                // go to the outer catch.
                return getURL(userName, pwd, r);
            }
            catch (Exception ex)
            {
                // Any failure, including "user not found" from getURL, is returned as ResultCode
                // -404 with the exception text instead of being thrown.
                data.ResultCode = -404;
                data.ResultMessage = ex.Message;
                return data;
            }

        }

        /// <summary>
        /// Turns the directory result into a configuration row and a ServerConfigInfo. It reads
        /// description and o, looks up the enterprise row, and seeds the user into the default
        /// database if only the main database knows them. It then confirms the user exists in the
        /// chosen row's database, or searches all rows, and builds the address, the password and
        /// the company list. It throws with a message when no row is found.
        /// </summary>
        private ResultData<ServerConfigInfo> getURL(string userName, string pwd, SearchResult result)
        {
            string err = "";
            string description = "";
            string corpID = "";
            if (result != null)
            {
                if (result.Properties["description"].Count > 0)
                {
                    description = Convert.ToString(result.Properties["description"][0]);
                }
                if (result.Properties["o"].Count > 0)
                {
                    corpID = Convert.ToString(result.Properties["o"][0]);
                }
            }

            DataRow dr = null; /*其它用户到ADProxy表里去查，能源控股是企业代码*/
            // Lookup precedence is the corp argument, then the description attribute, then the o
            // attribute. If all three are empty no query runs and dr stays null.
            if (!string.IsNullOrEmpty(description) || !string.IsNullOrEmpty(corpID) || !string.IsNullOrEmpty(corp))
            {
                string sql = @"SELECT * FROM CIV_SAP_企业数据库配置表";
                if (!string.IsNullOrEmpty(corp))
                {
                    sql += " WHERE 企业名称='" + EscapeSql(corp) + "'";
                }
                else if (!string.IsNullOrEmpty(description))
                {
                    sql += " WHERE 企业代码='" + EscapeSql(description) + "'";
                }
                else
                {
                    // Expects 下属公司 to hold codes wrapped in commas, e.g. ,A01,A02, matches o = A02
                    // but not A0.
                    sql += " WHERE 下属公司 LIKE '%," + EscapeSql(corpID) + ",%'";
                }
                sql += " ORDER BY 企业代码";
                DataTable dt = mainDB.ExecuteDataTable(sql, ref err);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row by 企业代码 is used when several match.
                    dr = dt.Rows[0];
                }

                err = "没有配置服务地址";
            }

            bool isOfficia = false;


            // The user counts as official when the employee number is found in FLOW_USERS of the
            // default database.
            string sqlOff = "SELECT * FROM FLOW_USERS WHERE 工号='" + EscapeSql(userName) + "'";
            if (DatabaseHelper.Instance.GetRecordCount(sqlOff, ref err) > 0)
            {
                isOfficia = true;
            }
            else
            {
                // Otherwise the same query runs on the main database. A hit there seeds the user
                // into the default database through the Step sequence and marks them official.
                DataTable dt = mainDB.ExecuteDataTable(sqlOff, ref err);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    string unitName = DBTool.ToString(dt.Rows[0]["名称"]);
                    // Order matters: Step1 creates the user and Step2/Step3 create the groups
                    // before Step4 looks up their IDs, and Step5 links every 站点_ group.
                    Step1(userName, unitName);
                    Step2("能源控股");
                    Step3("PC查看", "业务系统");
                    Step3("手持查看", "手持系统");
                    Step4(userName, "能源控股");
                    Step4(userName, "PC查看");
                    Step4(userName, "手持查看");
                    Step5(userName);
                    isOfficia = true;
                }

            }

            // With no row from the directory attributes, the fallback is searchUser, which checks
            // CIV_SAP_USER and then each configured database.
            if (dr == null) /* 如果其它系统的用户没有查到，那么去IQMAP的用户库的映射表里查*/
            {
                dr = searchUser(userName, pwd, out err);
                err = string.IsNullOrEmpty(err) ? "用户不存在" : err;
            }
            else
            {
                //验证用户是否存在
                if (!findUserInRow(dr, userName))
                {
                    // The row was picked from directory data, but the user must also exist in that
                    // enterprise's own FLOW_USERS. findUserInRow throws if that database reports
                    // an error.
                    dr = null; err = "用户不存在";
                }
            }

            if (dr == null)
            {
                throw new Exception(err);
            }

            data.ResultCode = 200;
            data.ResultMessage = "认证成功";

            // For official users the message carries a code instead of text: "209" when the LDAP
            // password bind succeeded, "202" otherwise. ResultCode stays 200.
            if (isOfficia)
            {
                if (isIComePwdPass)
                {
                    data.ResultMessage = "209";
                }
                else
                {
                    data.ResultMessage = "202";
                }
            }

            string[] arr = null;
            // Address columns hold host,port[,virtual path]. With HTTPS requested and a non-empty
            // HTTPS地址 column, that column wins over 服务地址.
            if (isHttps && dr.Table.Columns.Contains("HTTPS地址") && !string.IsNullOrEmpty(Convert.ToString(dr["HTTPS地址"])))
            {
                arr = Convert.ToString(dr["HTTPS地址"]).Split(',');
            }
            else
            {
                arr = Convert.ToString(dr["服务地址"]).Split(',');
            }
            ServerConfigInfo info = new ServerConfigInfo();
            info.IpAddress = arr[0];
            info.Port = arr[1];
            // Example: host,8080 gives port 8080 and the default virtual path cityinterface. A
            // value with fewer than two parts throws at arr[1].
            info.VirtualPath = arr.Length > 2 ? arr[2] : "cityinterface";
            info.LoginName = userName;
            // A fixed constant is sent as the password when the LDAP bind passed or no password
            // was given; otherwise the entered password is passed on.
            if (isIComePwdPass)
            {
                info.LoginPassword = "3.1415926";
            }
            else
            {
                info.LoginPassword = string.IsNullOrEmpty(pwd) ? "3.1415926" : pwd;
            }
            info.WebHost = Convert.ToString(dr["PC服务地址"]);
            info.CorpName = Convert.ToString(dr["企业名称"]);
            // Top company when a corp was requested explicitly or the resolved name equals 示例集团.
            // Only then is the full list of company names loaded into Corps.
            info.IsTopCorp = !string.IsNullOrEmpty(corp) || info.CorpName == "示例集团" ? true : false;
            if (info.IsTopCorp)
            {
                string sql = "SELECT 企业名称 FROM CIV_SAP_企业数据库配置表 ORDER BY 企业代码";
                DataTable dtCorps = mainDB.ExecuteDataTable(sql, ref err);
                if (dtCorps != null && dtCorps.Rows.Count > 0)
                {
                    info.Corps = new List<string>();
                    foreach (DataRow dR in dtCorps.Rows)
                    {
                        info.Corps.Add(Convert.ToString(dR["企业名称"]));
                    }
                }
            }
            // Appends to the shared data field. Because that field is created once per instance,
            // each successful call on the same instance adds another entry.
            data.DataList.Add(info);

            return data;
        }

        /// <summary>
        /// Result object shared by Authenticate and getURL for the lifetime of this instance. Code
        /// and message are overwritten per call, but DataList is not cleared.
        /// </summary>
        ResultData<ServerConfigInfo> data = new ResultData<ServerConfigInfo>();

        /// <summary>
        /// 检车是否自动初始化过用户状态
        /// </summary>
        /// <param name="userName"></param>
        public void AutoAddUserFunction(string userName)
        {
            // Init sets mainDB, which the fallback query below needs.
            Init();
            string err = "";
            string sqlOff = "SELECT * FROM FLOW_USERS WHERE 工号='" + EscapeSql(userName) + "'";
            // Nothing to do when the default database already has this employee number.
            if (DatabaseHelper.Instance.GetRecordCount(sqlOff, ref err) > 0)
            {
                return;
            }
            DataTable dt = mainDB.ExecuteDataTable(sqlOff, ref err);
            // Same seeding sequence as getURL, using the 名称 from the main database row as the
            // user's name.
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                string unitName = DBTool.ToString(dt.Rows[0]["名称"]);
                Step1(userName, unitName);
                Step2("能源控股");
                Step3("PC查看", "业务系统");
                Step3("手持查看", "手持系统");
                Step4(userName, "能源控股");
                Step4(userName, "PC查看");
                Step4(userName, "手持查看");
                Step5(userName);
            }
        }

        /// <summary>
        /// 与名称为groupName的工单中心的一个站点绑定
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="groupName"></param>
        private void Step1(string userName, string groupName)
        {
            // Takes the user's name as groupName and inserts a flow_users row only when the
            // employee number is new; an existing user is left unchanged.
            object existUser = DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select count(*) from flow_users where 工号 = '{0}'", EscapeSql(userName)));
            if (existUser == null || existUser == DBNull.Value)
            {
                throw new Exception("variable existUser is null");
            }
            if (int.Parse(existUser.ToString()) == 0)//插入用户
            {
                object userMaxID = DatabaseHelper.Instance.ExecuteScalar("select max(用户ID) from flow_users");
                if (userMaxID == null || userMaxID == DBNull.Value)
                {
                    userMaxID = 1;
                }
                object seqControl_userMaxID = DatabaseHelper.Instance.ExecuteScalar("select max(currentvalue) from SYSSEQUENCETBL where tblname = 'FLOW_USERS' and fieldname = '用户ID'");
                if (seqControl_userMaxID == null || seqControl_userMaxID == DBNull.Value)
                {
                    seqControl_userMaxID = 1;
                }
                // New ID is one above the larger of the table maximum and the sequence table
                // value, e.g. table max 40 and sequence 42 give 43. With both empty, each defaults
                // to 1, giving 2.
                int currentvalue = Math.Max(int.Parse(userMaxID.ToString()) + 1, int.Parse(seqControl_userMaxID.ToString()) + 1);
                // The stored password is a SHA1 hash of a random 16-character string with at least
                // 2 non-alphanumeric characters.
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format(@"insert into flow_users(用户ID,名称,工号,password,indexorder,userimge,coordinate,phone,email)
                                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')",
                                    currentvalue, EscapeSql(groupName), EscapeSql(userName), System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(System.Web.Security.Membership.GeneratePassword(16, 2), "sha1"), 0, "", "", "", ""));
                // Clears any role rows left under the new ID before Step4 adds the intended ones.
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format(@"delete flow_user_role where 用户ID = " + currentvalue));
                // Records the ID in SYSSEQUENCETBL so the next allocation starts above it.
                CompatibleSYSSEQUENCETBL("FLOW_USERS", "用户ID", currentvalue);
            }
        }

        /// <summary>
        /// 添加名称为unitName的工单中心的单位或站点
        /// </summary>
        /// <param name="unitName"></param>
        private void Step2(string unitName)
        {
            //添加部门
            object existUnit = DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select count(*) from flow_groups where 名称 = '{0}'", EscapeSql(unitName)));
            // A null or DBNull count is treated as a failed query and throws.
            if (existUnit == null || existUnit == DBNull.Value)
            {
                throw new Exception("variable existUnit is null");
            }
            // Groups are matched by 名称 alone, so a group of any type with this name counts as
            // existing.
            if (existUnit.ToString() == "0")//插入机构
            {
                object groupMaxID = DatabaseHelper.Instance.ExecuteScalar("select max(机构ID) from flow_groups");
                if (groupMaxID == null || groupMaxID == DBNull.Value)
                {
                    groupMaxID = 1;
                }
                object seqControl_groupMaxID = DatabaseHelper.Instance.ExecuteScalar("select max(currentvalue) from SYSSEQUENCETBL where tblname = 'FLOW_GROUPS' and fieldname = '机构ID'");
                if (seqControl_groupMaxID == null || seqControl_groupMaxID == DBNull.Value)
                {
                    seqControl_groupMaxID = 1;
                }
                int currentvalue = Math.Max(int.Parse(groupMaxID.ToString()) + 1, int.Parse(seqControl_groupMaxID.ToString()) + 1);
                // Type 1 groups get code 1-<ID> and visibility all; Step3 writes type 2 with its
                // own visibility.
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format(@"insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible)
                                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')",
                                    currentvalue, EscapeSql(unitName), "1", "1-" + currentvalue, "", "1", "", "9999", "all"));
                CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", currentvalue);
            }
        }

        /// <summary>
        /// 添加名称为roleName的工单中心的部门或角色
        /// </summary>
        /// <param name="roleName"></param>
        /// <param name="visible"></param>
        private void Step3(string roleName, string visible)
        {
            object existUnit = DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select count(*) from flow_groups where 名称 = '{0}'", EscapeSql(roleName)));
            if (existUnit == null || existUnit == DBNull.Value)
            {
                throw new Exception("variable existUnit is null");
            }
            // Same ID allocation as Step2. The visible argument (业务系统 or 手持系统 in the callers) is
            // stored in the visible column.
            if (existUnit.ToString() == "0")//插入机构
            {
                object groupMaxID = DatabaseHelper.Instance.ExecuteScalar("select max(机构ID) from flow_groups");
                if (groupMaxID == null || groupMaxID == DBNull.Value)
                {
                    groupMaxID = 1;
                }
                object seqControl_groupMaxID = DatabaseHelper.Instance.ExecuteScalar("select max(currentvalue) from SYSSEQUENCETBL where tblname = 'FLOW_GROUPS' and fieldname = '机构ID'");
                if (seqControl_groupMaxID == null || seqControl_groupMaxID == DBNull.Value)
                {
                    seqControl_groupMaxID = 1;
                }
                int currentvalue = Math.Max(int.Parse(groupMaxID.ToString()) + 1, int.Parse(seqControl_groupMaxID.ToString()) + 1);
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format(@"insert into flow_groups(机构ID,名称,类型,编码,描述,级别,备注,indexorder,visible)
                                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')",
                                    currentvalue, EscapeSql(roleName), "2", "2-" + currentvalue, "", "1", "", "9999", EscapeSql(visible)));
                CompatibleSYSSEQUENCETBL("FLOW_GROUPS", "机构ID", currentvalue);
            }
        }

        /// <summary>
        /// 设置指定用户的工号为userName，绑定指定工单中心的单位或站点
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="unitName"></param>
        private void Step4(string userName, string unitName)
        {
            // Both lookups expect the rows created by Step1 to Step3 to exist, and their results
            // are parsed as integers.
            int userID = int.Parse(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 用户ID from flow_users where 工号 = '{0}'", EscapeSql(userName))).ToString());
            int unitID = int.Parse(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 机构ID from flow_groups where 名称 = '{0}'", EscapeSql(unitName))).ToString());
            // Deleting before inserting keeps a single link per user and group, so repeated calls
            // do not add duplicates.
            DatabaseHelper.Instance.ExecuteNonQuery(string.Format(@"delete from flow_user_role where 用户ID = {0} and 机构ID = {1}", userID, unitID));
            DatabaseHelper.Instance.ExecuteNonQuery(string.Format(@"insert into flow_user_role(用户ID,机构ID) values({0},{1})", userID, unitID));
        }

        /// <summary>
        /// 给用户绑定所有站点
        /// </summary>
        /// <param name="userName"></param>
        private void Step5(string userName)
        {
            // In SQL Server LIKE, [_] matches a literal underscore, so only names beginning with
            // 站点_ are selected.
            DataTable data = DatabaseHelper.Instance.ExecuteDataTable("select 名称 from flow_groups where 名称 like '站点[_]%'");
            // Each such group is linked through Step4; with none, the loop does nothing.
            for (int i = 0; i < data.Rows.Count; i++)
            {
                Step4(userName, data.Rows[i]["名称"].ToString());
            }
        }

        /// <summary>
        /// Inserts or updates the sequence value for one table/column pair. Any error is swallowed,
        /// so a failed update does not stop user or group creation.
        /// </summary>
        private void CompatibleSYSSEQUENCETBL(string tblname, string fieldname, int currentvalue)
        {
            try
            {
                // tblname and fieldname go into the SQL unescaped; the callers pass only fixed
                // literals.
                object obj_currValue = DatabaseHelper.Instance.ExecuteScalar(string.Format("select currentvalue from SYSSEQUENCETBL where TBLNAME = '{0}' and FIELDNAME =  '{1}'", tblname, fieldname));
                if (obj_currValue == null || obj_currValue == DBNull.Value)
                {
                    DatabaseHelper.Instance.ExecuteNonQuery(string.Format("insert into syssequencetbl(tblname,fieldname,currentvalue) values('{0}','{1}','{2}')", tblname, fieldname, currentvalue));
                }
                else
                {
                    DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update syssequencetbl set currentvalue = '{0}' where tblname = '{1}' and fieldname = '{2}'", currentvalue, tblname, fieldname));
                }
            }
            catch { }
        }

        /// <summary>
        /// 验证用户名是否存在
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        private bool findUserInRow(DataRow dr, string userName)
        {
            // Connection to the enterprise's own database, built from the row's 数据库IP, 数据库名称, 用户名
            // and 密码 columns.
            string connStr = string.Format("server={0};database={1};uid={2};pwd={3}",
               dr["数据库IP"], dr["数据库名称"], dr["用户名"], dr["密码"]);
            string sqlCheck = "SELECT COUNT(*) FROM FLOW_USERS WHERE 工号='" + EscapeSql(userName) + "'";

            string err = "";
            // Convert.ToInt32 turns a null scalar into 0, so an empty result reads as not found
            // unless err was set.
            int isExist = Convert.ToInt32(new DatabaseHelper(connStr).ExecuteScalar(sqlCheck, ref err));
            // A reported database error throws instead of counting as not found; searchUser's
            // catch turns it into its err message.
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return isExist > 0 ? true : false;
        }

        public DataRow searchUser(string userName, string pwd, out string err)
        {
            try
            {
                // err is an out parameter, so it is assigned first and again in the catch to cover
                // every path.
                err = "";
                string groupCode = "";
                /*查找这个用户属于哪个组*/

                if (mainDB.ExistTable("CIV_SAP_USER", ref err))
                {
                    // Group code 0000 wins when the user has such a row; otherwise the GROUPCODE
                    // of the first other row is taken.
                    string sql = string.Format(@"SELECT * from CIV_SAP_USER where GROUPCODE = '0000' and 工号 = '{0}'", EscapeSql(userName));

                    if (mainDB.GetRecordCount(sql, ref err) > 0)
                    {
                        groupCode = "0000";
                    }
                    else
                    {
                        sql = string.Format(@"SELECT * from CIV_SAP_USER where GROUPCODE != '0000' and 工号 = '{0}'", EscapeSql(userName));
                        DataTable dt = mainDB.ExecuteDataTable(sql, ref err);
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            groupCode = DBTool.ToString(dt.Rows[0]["GROUPCODE"]);
                        }
                    }

                }




                /*查找这个用户所在的数据库*/
                string sqlGroup = "SELECT * FROM CIV_SAP_企业数据库配置表 ";

                // Without a group code every configuration row is loaded and scanned below.
                if (!string.IsNullOrWhiteSpace(groupCode))
                {
                    sqlGroup += " where 企业代码 = '" + EscapeSql(groupCode) + "'";
                }

                sqlGroup += " ORDER BY 企业代码";
                DataTable dtGorup = mainDB.ExecuteDataTable(sqlGroup, ref err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    throw new Exception(err);
                }
                if (dtGorup == null || dtGorup.Rows.Count < 1)
                {
                    throw new Exception("企业数据库配置表没有数据");
                }

                // A known group code returns its first matching row without checking that the user
                // exists in that database.
                if (!string.IsNullOrWhiteSpace(groupCode))
                {
                    return dtGorup.Rows[0];
                }
                else
                {
                    // Without a group code, the first row whose database contains the employee
                    // number is returned. An error from any database stops the scan through the
                    // catch.
                    foreach (DataRow dr in dtGorup.Rows)
                    {
                        if (findUserInRow(dr, userName))
                        {
                            return dr;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            // Null means not found or failed. err then holds the reason, or stays empty when the
            // scan simply found nothing.
            return null;
        }

        /// <summary>
        /// 变更主键
        /// </summary>
        public static bool AlterPrimaryKeys(out string statusCode, out string errMsg)
        {
            // statusCode and errMsg end up holding only the last database's values.
            statusCode = ""; errMsg = "";
            string connstr = ConfigurationManager.AppSettings["CalnobexMainConnectionString"];
            if (string.IsNullOrEmpty(connstr))
            {
                throw new Exception("没有配置主数据库连接EnnMainConnectionString");
            }
            DatabaseHelper mainDB = new DatabaseHelper(connstr);

            string sql = @"SELECT * FROM CIV_SAP_企业数据库配置表 ORDER BY 企业代码";
            DataTable dt = mainDB.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return false;
            }
            // Returns true even when individual databases fail, because the per-row result is not
            // checked.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                AlterPrimaryKey(dt.Rows[i], out statusCode, out errMsg);
            }
            return true;
        }

        private static bool AlterPrimaryKey(DataRow dr, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "";
            string connStr = string.Format("server={0};database={1};uid={2};pwd={3}",
               dr["数据库IP"], dr["数据库名称"], dr["用户名"], dr["密码"]);
            DatabaseHelper db = new DatabaseHelper(connStr);

            if (db == null)
            {
                return false;
            }
            // Lists every user table of that database.
            string sql = "select * from [sysobjects] where [type] = 'u' order by [name]";


            DataTable dt = db.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return false;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string tblName = dt.Rows[i]["name"].ToString();
                try
                {
                    string tipErr = "";
                    // Tries to make an ID column the primary key of every table. Either a reported
                    // error or an exception is ignored, so the loop continues with the next table.
                    string sqlIdentity = string.Format("ALTER TABLE {0} ADD PRIMARY KEY (ID)", tblName);
                    db.ExecuteNonQuery(sqlIdentity, ref tipErr);
                }
                catch (Exception)
                {
                }
            }
            return true;
        }

        /// <summary>
        /// 将接单后的属性接收状态更新到GIS中
        /// </summary>
        public static bool HandOverAttUpdateFlow(out string statusCode, out string errMsg)
        {
            statusCode = ""; errMsg = "";
            // Selects attribute reports flagged isupdate = 1 whose case is still in FLOWDOINGCASE
            // for handler 321.
            string sql = string.Format(@"select t1.事件编号, t2.* from CIV_PATROL_ATT_REPORT t1 join
              FLOWDOINGCASE t2 on t1.工单编号 = t2.案件编号 where isupdate = 1 and 承办人ID = 321");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return false;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string workFlowName = "GIS属性更新流程";
                string nodeName = "GIS属性更新";
                // caseInfo = { ... } without new sets properties on the caseInfo object that the
                // FlowInfoPostParam constructor already created.
                var finishParam = new FlowInfoPostParam()
                {
                    caseInfo =
                    {
                        FlowName = workFlowName,
                        NodeName = nodeName,
                        UserID = DBTool.ToInt(dt.Rows[i]["承办人ID"]),
                        StepID = DBTool.ToInt(dt.Rows[i]["ID0"]), /*新增这个字段*/
                        EventMainTable = "CIV_PATROL_ATT_REPORT",
                        CloseEvent = 1,
                        CaseNo = dt.Rows[i]["案件编号"].ToString(),
                        EventCode = dt.Rows[i]["事件编号"].ToString(),
                    }
                };
                // Finishes the GIS属性更新 node for each case and closes the event. statusCode and
                // errMsg keep only the last call's values, and the method returns true regardless.
                TelnoDex.FlowMethod.WorkFlowFinish(finishParam, out statusCode, out errMsg, "", null);
            }
            return true;
        }

        /// <summary>
        /// 刷新工单是否反馈字段
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool RefreshCaseFeedBackState(out string statusCode, out string errMsg)
        {
            statusCode = ""; errMsg = "";
            // Resets 工单是否反馈 to 0 for every unfinished case. A database error is reported only
            // through errMsg, and the result is still true.
            string sql = string.Format(@"update 工单流程状态表 set 工单是否反馈=0 where 是否结束 = 0");
            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            return true;
        }
    }
}
