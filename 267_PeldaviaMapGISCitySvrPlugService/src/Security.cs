/*
 * Handles logins and user-account operations for a map service against a database that is either
 * Oracle or SQL Server, chosen on each call by a dbType string compared case-insensitively. A
 * login call builds a new UserObject in the instance field userObject and then runs private steps
 * in a fixed order: credential check, token, config init, widgets, menus, data list and, for
 * UserLogin only, function and region power. Each step writes into that shared object; a failing
 * step sets success and msg and returns false, which ends the chain. Later steps depend on earlier
 * ones: menu and data queries read userInfo.UserID filled by CheckUserInfo, and GetWidget needs
 * the configInit that GetConfigInit creates. The remaining public methods are standalone queries
 * and edits of users, online state and link-man records, each opening its own connection, with
 * ParamMark and AddParameter keeping placeholder names matched to the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OracleClient;
using Peldavia.MapGISCitySvr.Security;
using System.Xml;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.IO;
using System.ServiceModel.Channels;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;
using System.Web;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// Login results build up in the instance field userObject, so two logins running at once on
    /// the same instance would overwrite each other's result. The public account methods below
    /// never touch that field and depend only on their arguments.
    /// </summary>
    public class Security : ISecurityFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// Result of the login in progress. UserLogin and UserLoginByUserId replace it at their
        /// start, the private steps fill it one part at a time, and it is returned even when a step
        /// fails, so callers must read success and msg to learn the outcome.
        /// </summary>
        private UserObject userObject;

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy: the clone holds the same userObject reference
            // until its own next login assigns a new one.
            return this.MemberwiseClone();
        }

        #region  接口

        /// <summary>
        /// 登陆接口
        /// </summary>
        /// <param name="userName">工号</param>
        /// <param name="password">密码</param>
        /// <param name="ip">登陆IP</param>
        /// <param name="subSystem">请求的业务服务页面系统 /运维系统/威视G/H4/威视H5/三维H5</param>
        /// <param name="dataType">0：带底图虚拟企业层，1：带企业层，3：只要底图数据</param>
        /// <param name="connString">数据库链接字符串</param>
        /// <param name="dbType">数据库类型 oracle / sqlserver</param>
        /// <returns></returns>
        public UserObject UserLogin(string userName, string password, string ip, string subSystem, string dataType, string connString, string dbType)
        {
            // The login name arrives URL-encoded and is decoded before any lookup; for example
            // 'a%20b' becomes 'a b', and a literal '+' also becomes a space.
            userName = HttpUtility.UrlDecode(userName);
            
            // A new result object for each call, so no user info, token or menu from an earlier
            // login on this instance can leak into this response.
            userObject = new UserObject();

            // dataType "10" is a check-only mode: CheckUserInfo fills userInfo, success and msg,
            // its bool result is ignored, and no token, widgets, menus or data are loaded.
            if (dataType == "10")
            {
                CheckUserInfo(userName, password, connString, dbType, subSystem);

                // These three are cleared explicitly so that in check-only mode the response
                // carries nulls whatever the UserObject constructor puts in them.
                userObject.configInit = null;
                userObject.dataList = null;
                userObject.menuList = null;

                return userObject;
            }

            //验证用户名以及密码并获取用户信息
            if (!CheckUserInfo(userName,password,connString,dbType,subSystem))
            {
                // Wrong credentials or a database error end the login here: success is false, msg
                // holds the reason, and no token has been issued yet.
                return userObject;
            }
            //获取登陆token
            if (!GetUserToken(userName, ip))
            {
                return userObject;
            }
            //获取配置初始化信息
            if (!GetConfigInit(connString, dbType))
            {
                return userObject;
            }
            //获取组件
            if (!GetWidget(userName,connString,dbType))
            {
                return userObject;
            }
            //获取用户菜单列表
            if (!GetUserMenuList(subSystem, connString, dbType))
            {
                return userObject;
            }
            //获取数据列表
            if (!GetUserDataList(dataType, connString, dbType))
            {
                return userObject;
            }
            //获取用户功能权限
            if (!GetUserFunctionPower(userName, connString, dbType))
            {
                return userObject;
            }
            //获取用户输出区域权限
            if (!GetUserRegionPower(userName, connString, dbType))
            {
                return userObject;
            }

            // Reaching this line means every step returned true; success was set true by
            // CheckUserInfo, and the later steps only ever set it to false.
            return userObject;
        }

        /// <summary>
        /// 登陆接口
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="ip">登陆IP</param>
        /// <param name="subSystem">请求的业务服务页面系统 /运维系统/威视G/H4/威视H5/三维H5</param>
        /// <param name="dataType">0：带底图虚拟企业层，1：带企业层，3：只要底图数据</param>
        /// <param name="ConnectionString">数据库链接字符串</param>
        /// <param name="dbType">数据库类型 oracle / sqlserver</param>
        /// <returns></returns>
        public UserObject UserLoginByUserId(string userid, string ip, string subSystem, string dataType, string ConnectionString, string dbType)
        {
            // Both start empty; if no FLOW_USERS row matches the id they stay empty, and those
            // empty values are what the credential check then receives.
            string userName = "";
            string password = "";
            // This lookup always goes through SQL Server whatever dbType says; only the later
            // steps honour dbType.
            using (SqlConnection con = new SqlConnection(ConnectionString))
            {
                con.Open();
                // Column indexes below follow this select list: reader[1] is 工号 (the login name)
                // and reader[2] is the stored PASSWORD, which is already a hash.
                SqlCommand cmd = new SqlCommand("select 名称,工号,PASSWORD from FLOW_USERS where 用户ID=@userId", con);
                AddParameter(cmd, "userId", userid);
                SqlDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    userName = reader[1].ToString();
                    password = reader[2].ToString();
                }

                cmd.Dispose();
                reader.Dispose();
            }
            
            userObject = new UserObject();

            if (dataType == "10")
            {
                // flag true tells CheckUserInfo that the password is the stored hash and must be
                // compared as it is, not hashed a second time.
                CheckUserInfo(userName, password, ConnectionString, dbType, subSystem, true);

                userObject.configInit = null;
                userObject.dataList = null;
                userObject.menuList = null;

                return userObject;
            }

            //验证用户名以及密码并获取用户信息
            if (!CheckUserInfo(userName, password, ConnectionString, dbType, subSystem,true))
            {
                return userObject;
            }
            //获取登陆token
            if (!GetUserToken(userName, ip))
            {
                return userObject;
            }
            //获取配置初始化信息
            if (!GetConfigInit(ConnectionString, dbType))
            {
                return userObject;
            }
            //获取组件
            if (!GetWidget(userName, ConnectionString, dbType))
            {
                return userObject;
            }
            //获取用户菜单列表
            if (!GetUserMenuList(subSystem, ConnectionString, dbType))
            {
                return userObject;
            }
            //获取数据列表
            if (!GetUserDataList(dataType, ConnectionString, dbType))
            {
                return userObject;
            }

            // Unlike UserLogin, this path stops after the data list, so functionPower and
            // regionPower are not filled for logins by user id.
            return userObject;
        }

        /// <summary>
        /// 以部分登录名查询与其相近的用户信息
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="ConnectionString"></param>
        /// <returns></returns>
        public List<UserInfoDf> Find(string Name, string ConnectionString)
        {
            // Returns one entry per pair of a user and a 类型 2 group, so a user whose 工号 matches
            // and who holds two such groups appears twice.
            List<UserInfoDf> userInfoDfList = new List<UserInfoDf>();

            using (SqlConnection con = new SqlConnection(ConnectionString))
            {
                con.Open();
                string command = @"select t1.用户id,t1.名称,t1.工号,t1.phone,t1.email,t3.VISIBLE from flow_users t1,flow_user_role t2,flow_groups t3 
                                                        where t1.用户id = t2.用户id and t2.机构id = t3.机构id and t3.类型 = 2 and t1.工号 like '%' + @name + '%'";
                SqlCommand cmd = new SqlCommand(command, con);
                AddParameter(cmd, "name", Name);
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    UserInfoDf userInfoDf = new UserInfoDf();

                    userInfoDf.UserId = reader["用户id"].ToString();
                    userInfoDf.UserName = reader["名称"].ToString();
                    userInfoDf.LoginName = reader["工号"].ToString();
                    // SysType takes the VISIBLE value of the joined 类型 2 group, which names the
                    // subsystem that group is visible to.
                    userInfoDf.SysType = reader["VISIBLE"].ToString();

                    userInfoDfList.Add(userInfoDf);
                }
            }

            return userInfoDfList;
        }

        /// <summary>
        /// 获取在线用户信息列表
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <returns></returns>
        public UserOnLineInfoList GetUserOnLineInfoList(string SearchKey, string ConnectionString)
        {
            // Builds the list in two passes over one open connection: first every user linked to a
            // 类型 1 group with that group's name, then per user the last login, owning subsystem,
            // inspection online state and role names.
            UserOnLineInfoList userOnLineInfoList = new UserOnLineInfoList();
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    conn.Open();

                    //获取全部的用户账户信息
                    string commandText = @"select t1.用户id,t1.名称,t1.工号,t1.phone,t1.email,t3.VISIBLE, t3.名称 机构名称 from flow_users t1,flow_user_role t2,flow_groups t3 
                                            where t1.用户id = t2.用户id and t2.机构id = t3.机构id and t3.类型 = 1 ";

                    if (!string.IsNullOrEmpty(SearchKey))
                    {
                        // Narrows the list to users whose 名称 or 工号 contains the search key; with a
                        // null or empty key every user linked to a 类型 1 group is returned.
                        commandText += " and (t1.名称 like '%' + @searchKey + '%' or t1.工号 like '%' + @searchKey + '%' or t1.名称 like '%' + @searchKey + '%')";
                    }
                    SqlCommand cmd = new SqlCommand(commandText, conn);
                    AddParameter(cmd, "searchKey", SearchKey);
                    SqlDataReader reader = cmd.ExecuteReader();
                    cmd.Dispose();

                    while (reader.Read())
                    {
                        UserOnLineInfo uoli = new UserOnLineInfo();

                        uoli.LoginName = reader["工号"].ToString();
                        uoli.Name = reader["名称"].ToString();
                        uoli.Phone = reader["Phone"].ToString();
                        uoli.Email = reader["Email"].ToString();
                        uoli.OU = reader["机构名称"].ToString();
                        uoli.UserID = reader["用户id"].ToString();
                        // Online state here means the login name has an entry in the shared
                        // in-memory TokenTool.TokenList that GetUserToken fills. Online users are
                        // inserted at the front and others appended, so rows A(online), B,
                        // C(online) come out as C, A, B.
                        if (TokenTool.TokenList.Find(t => t.LoginName == uoli.LoginName) != null)
                        {
                            uoli.State = "在线";
                            userOnLineInfoList.data.Insert(0, uoli);
                        }
                        else
                        {
                            uoli.State = "不在线";
                            userOnLineInfoList.data.Add(uoli);
                        }
                    }

                    // The reader has to be closed before the next command runs on this connection,
                    // because a SqlConnection allows only one open reader at a time unless
                    // multiple active result sets are enabled.
                    reader.Close();
                    reader.Dispose();

                    //获取最后登录信息
                    foreach (UserOnLineInfo uoli in userOnLineInfoList.data)
                    {
                        // Takes the newest svc_log row for the login name; when there is none, IP
                        // and LastLoginTime keep their defaults.
                        commandText = "select top 1[IPADDRESS], [TIME] from svc_log t where USERNAME=@loginName order by [time] desc";
                        cmd = new SqlCommand(commandText, conn);
                        AddParameter(cmd, "loginName", uoli.LoginName);
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            uoli.IP = reader["IPADDRESS"].ToString();
                            DateTime dt = Convert.ToDateTime(reader["TIME"].ToString());
                            // The TIME value is parsed from text and reformatted, so a stored
                            // value for 3 March 2021 at 09:05 becomes "2021-03-03 09:05:00".
                            uoli.LastLoginTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        reader.Dispose();
                        cmd.Dispose();

                        //获取相关角色所属系统
                        commandText = "select t2.VISIBLE from  flow_user_role t1,flow_groups t2 where t1.机构id=t2.机构id and t1.用户id=@userId and t2.类型=2";
                        cmd = new SqlCommand(commandText, conn);
                        AddParameter(cmd, "userId", uoli.UserID);
                        // ExecuteScalar returns the first column of the first row, so with several
                        // 类型 2 groups only the first VISIBLE value decides the subsystem.
                        object visibleobj = cmd.ExecuteScalar();
                        if (visibleobj != null)
                        {
                            // "业务系统" maps to "巡检系统" and any other value maps to "webgis系统"; when
                            // no row exists UnderSys stays unset, and the block below is skipped.
                            uoli.UnderSys = visibleobj.ToString() == "业务系统" ? "巡检系统" : "webgis系统";
                        }
                        cmd.Dispose();

                        //如果是巡检后台，以上线状态为准
                        if (uoli.UnderSys == "巡检系统")
                        {
                            // For 巡检系统 users the USERLOGINFO row overrides the token-based state:
                            // LINE "0" means offline, "1" online, and any other value leaves the
                            // state as it was.
                            commandText = "select line,linedate from USERLOGINFO where USERID = @userId";
                            cmd = new SqlCommand(commandText, conn);
                            AddParameter(cmd, "userId", uoli.UserID);
                            reader = cmd.ExecuteReader();
                            while (reader.Read())
                            {
                                if (reader[0].ToString() == "0")
                                {
                                    uoli.State = "不在线";
                                }
                                else if (reader[0].ToString() == "1")
                                {
                                    uoli.State = "在线";
                                }
                                // The raw LINEDATE text replaces the formatted svc_log time; if
                                // several rows exist, the last one read wins for both state and
                                // time.
                                uoli.LastLoginTime = reader[1].ToString();
                            }
                            reader.Dispose();
                            cmd.Dispose();
                        }

                        commandText = @"select t3.名称 from flow_users t1,flow_user_role t2,flow_groups t3
                                                      where t1.用户id = t2.用户id and t2.机构id = t3.机构id and t1.用户id=@userId and t3.类型=2 ";
                        cmd = new SqlCommand(commandText, conn);
                        AddParameter(cmd, "userId", uoli.UserID);
                        reader = cmd.ExecuteReader();
                        // i puts a separator only between names, so groups X and Y give Role "X,Y"
                        // with no trailing comma.
                        int i = 0;
                        while (reader.Read())
                        {
                            if (i != 0)
                            {
                                uoli.Role += ",";
                            }
                            uoli.Role += reader["名称"].ToString();
                            i++;
                        }
                        reader.Dispose();
                        cmd.Dispose();
                    }

                    conn.Close();
                    conn.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any exception in either pass discards the partial list: data becomes null and
                // only the exception message is returned.
                userOnLineInfoList.success = false;
                userOnLineInfoList.ErrMsg = ex.Message;
                userOnLineInfoList.data = null;
                return userOnLineInfoList;
            }

            userOnLineInfoList.success = true;
            return userOnLineInfoList;
        }

        /// <summary>
        /// 获取用户基本信息
        /// </summary>
        /// <param name="LoginName">用户登录名</param>
        /// <returns>用户信息</returns>
        public CurrentUserInfoResult GetCurrentUserInfo(string LoginName, string ConnectionString, string dbType)
        {
            // Keeps one provider-specific connection in an object and reuses one DbCommand for
            // every statement, swapping CommandText and clearing Parameters between them. It reads
            // the profile, image, roles, organisation path, last login and subsystem, then records
            // this call in USERLOGINFO as the user's current online session.
            CurrentUserInfoResult currentUserInfoResult = new CurrentUserInfoResult();
            try
            {
                object dbObject = null;
                // ParamMark gives ":loginName" for Oracle and "@loginName" otherwise, and
                // AddParameter names the parameter to match.
                string commandText = string.Format(@"select 用户ID, 名称, 工号, USERIMGE, PHONE, EMAIL FROM flow_users where 工号={0}", ParamMark(dbType, "loginName"));
                if (dbType.ToUpper() == "ORACLE")
                {
                    dbObject = new OracleConnection(ConnectionString);
                    (dbObject as System.Data.OracleClient.OracleConnection).Open();
                }
                else
                {
                    dbObject = new SqlConnection(ConnectionString);
                    (dbObject as System.Data.SqlClient.SqlConnection).Open();
                }

                DbCommand dbCommand;
                if (dbType.ToUpper() == "ORACLE")
                {
                    dbCommand = new OracleCommand(commandText, dbObject as System.Data.OracleClient.OracleConnection);
                }
                else
                {
                    dbCommand = new SqlCommand(commandText, dbObject as System.Data.SqlClient.SqlConnection);
                }
                AddParameter(dbCommand, "loginName", LoginName);

                DbDataReader reader = dbCommand.ExecuteReader();
                // If several rows share the 工号 the last one wins; if none matches, UserInfo keeps
                // its defaults, including UserID, which the later queries then use.
                while (reader.Read())
                {
                    currentUserInfoResult.UserInfo.Email = reader["EMAIL"].ToString();
                    currentUserInfoResult.UserInfo.Phone = reader["PHONE"].ToString();
                    currentUserInfoResult.UserInfo.LoginName = LoginName;
                    currentUserInfoResult.UserInfo.Name = reader["名称"].ToString();
                    currentUserInfoResult.UserInfo.UserID = reader["用户ID"].ToString();

                    string imge = reader["USERIMGE"].ToString();
                    string serviceip = "";
                    // configlogin.xml is read again for each row; its configuration/serviceip
                    // text, when present, turns the image path into an absolute http address.
                    string configpath = EnvironmentTool.RootPath + "/webgis/appconfigs/configlogin.xml";
                    if (File.Exists(configpath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(configpath);
                        XmlNode ip = xmlDoc.SelectSingleNode("configuration/serviceip");
                        if (ip != null)
                        {
                            serviceip = ip.InnerText;
                        }
                    }
                    if (imge == "")
                    {
                        if (!string.IsNullOrEmpty(serviceip))
                        {
                            currentUserInfoResult.UserInfo.UserImge = "Http://" + serviceip + "/BufFile/OutFiles/UpLoadFiles/UserImage/default_user.png";
                        }
                        else
                        {
                            currentUserInfoResult.UserInfo.UserImge = "/BufFile/OutFiles/UpLoadFiles/UserImage/default_user.png";
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(serviceip))
                        {
                            currentUserInfoResult.UserInfo.UserImge = "Http://" + serviceip + "/BufFile/OutFiles/UpLoadFiles/UserImage/" + imge;
                        }
                        else
                        {
                            currentUserInfoResult.UserInfo.UserImge = "/BufFile/OutFiles/UpLoadFiles/UserImage/" + imge;
                        }
                    }
                }
                dbCommand.Dispose();
                reader.Dispose();

                string UserId = currentUserInfoResult.UserInfo.UserID;

                // Clearing drops the loginName parameter from the first query so it is not sent
                // with the next statement.
                dbCommand.Parameters.Clear();
                commandText = string.Format(@"select t1.机构id, t2.名称 from flow_user_role t1, flow_groups t2 where t1.用户id={0} and t1.机构id=t2.机构id and t2.类型=2", UserId);
                dbCommand.CommandText = commandText;
                reader = dbCommand.ExecuteReader();
                int i = 0;
                while (reader.Read())
                {
                    if (i != 0)
                    {
                        currentUserInfoResult.UserInfo.Role += ",";
                    }
                    // Role names of the user's 类型 2 groups are joined with commas, for example
                    // "X,Y" for two groups.
                    currentUserInfoResult.UserInfo.Role += reader["名称"];
                    i++;
                }
                reader.Dispose();
                dbCommand.Dispose();

                commandText = string.Format(@"select t1.机构id,t1.编码,t1.名称 from flow_groups t1,flow_user_role t2 where t2.用户id={0} and t1.机构id=t2.机构id and t1.类型=1", UserId);
                dbCommand.CommandText = commandText;
                reader = dbCommand.ExecuteReader();
                string ouid = "";
                string ouname = "";
                string ouCode = "";
                // If the user belongs to several 类型 1 groups, the id, name and code of the last
                // row read are kept.
                while (reader.Read())
                {
                    ouid = reader["机构id"].ToString();
                    ouname = reader["名称"].ToString();
                    ouCode = reader["编码"].ToString();
                }
                dbCommand.Dispose();
                reader.Dispose();

                // Splits the group code on '-'. For "01-02-03" the loop looks up the 类型 1 groups
                // coded "01-02" and "01-02-03" and joins their names with '-', giving "B-C"; the
                // top part "01" is never looked up on its own. Codes with one or two parts, such
                // as "01-02", keep the group's own name.
                string[] ouCodeList = ouCode.Split(new char[] { '-' });
                if (ouCodeList.Length > 2)
                {
                    if (ouid != "" && ouname != "" && ouCode != "")
                    {
                        ouname = "";
                        string thisOUCode = ouCodeList[0];
                        for (int j = 1; j < ouCodeList.Length; j++)
                        {
                            thisOUCode += "-" + ouCodeList[j];
                            dbCommand.Parameters.Clear();
                            commandText = string.Format(@"select 名称 from flow_groups where  类型=1 and 编码={0}", ParamMark(dbType, "ouCode"));
                            dbCommand.CommandText = commandText;
                            AddParameter(dbCommand, "ouCode", thisOUCode);

                            object ouobject = dbCommand.ExecuteScalar();
                            if (ouobject != null)
                            {
                                if (j != 1)
                                {
                                    ouname += "-";
                                }
                                ouname += ouobject.ToString();
                            }
                            dbCommand.Dispose();
                        }

                        currentUserInfoResult.UserInfo.OU = ouname;
                    }
                }
                else
                {
                    currentUserInfoResult.UserInfo.OU = ouname;
                }

                dbCommand.Parameters.Clear();
                // The row-limit syntax differs per provider: SQL Server uses top 1, and the other
                // form uses rownum.
                if (dbType.ToUpper() == "SQLSERVER")
                {
                    commandText = string.Format(@"select top 1 IP,LINEDATE from USERLOGINFO t1,flow_users t2 where t1.USERID=t2.用户ID 
                                                 and t2.工号={0} order by LINEDATE desc", ParamMark(dbType, "loginName"));
                }
                else
                {
                    commandText = string.Format(@"select IP,LINEDATE from USERLOGINFO t1,flow_users t2 where t1.USERID=t2.用户ID 
                                                 and t2.工号={0} and rownum<2 order by LINEDATE desc", ParamMark(dbType, "loginName"));
                }
                dbCommand.CommandText = commandText;
                // The login name comes from UserInfo, which holds the argument only when the
                // profile query found a row.
                AddParameter(dbCommand, "loginName", currentUserInfoResult.UserInfo.LoginName);
                reader = dbCommand.ExecuteReader();
                while (reader.Read())
                {
                    currentUserInfoResult.UserInfo.IP = reader["IP"].ToString();
                    DateTime dt = Convert.ToDateTime(reader["LINEDATE"].ToString());
                    currentUserInfoResult.UserInfo.LastLoginTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
                }

                reader.Dispose();
                dbCommand.Dispose();

                dbCommand.Parameters.Clear();
                commandText = string.Format("select t2.VISIBLE from  flow_user_role t1,flow_groups t2 where t1.机构id=t2.机构id and t1.用户id='{0}' and t2.类型=2", currentUserInfoResult.UserInfo.UserID);
                dbCommand.CommandText = commandText;
                object visibleobj = dbCommand.ExecuteScalar();
                if (visibleobj != null)
                {
                    // Same mapping as the online list: "业务系统" becomes "巡检系统", any other value
                    // "webgis系统", and no row leaves UnderSys unset.
                    currentUserInfoResult.UserInfo.UnderSys = visibleobj.ToString() == "业务系统" ? "巡检系统" : "webgis系统";
                }
                dbCommand.Dispose();


                // The caller's address comes from the WCF operation context, so this method has to
                // run inside a service call; outside one OperationContext.Current is null and the
                // exception is caught below.
                string AccessIPAddress = (OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty).Address;

                commandText = string.Format("select count(*) from userloginfo where USERID='{0}' ", currentUserInfoResult.UserInfo.UserID);
                dbCommand.CommandText = commandText;

                // rows counts this user's USERLOGINFO entries, and id_rows counts all entries so
                // the next ID0 can be chosen.
                int rows = Convert.ToInt32(dbCommand.ExecuteScalar());
                dbCommand.Dispose();

                commandText = string.Format("select count(*) from userloginfo ", currentUserInfoResult.UserInfo.UserID);
                dbCommand.CommandText = commandText;

                int id_rows = Convert.ToInt32(dbCommand.ExecuteScalar());
                dbCommand.Dispose();

                // Without an entry for the user a new row is inserted with ID0 = max(ID0) + 1, or
                // 0 when the table is empty; for example a largest ID0 of 41 gives 42. An existing
                // entry is updated with the new IP, LINE = 1 and the current time, marking the
                // user online.
                if (rows == 0)
                {
                    int id = 0;
                    if (id_rows == 0)
                    {
                        id = 0;
                    }
                    else
                    {
                        commandText = "select max(ID0) from userloginfo";
                        dbCommand.CommandText = commandText;

                        id = Convert.ToInt32(dbCommand.ExecuteScalar()) + 1;
                        dbCommand.Dispose();
                    }

                    // DateTime.Now.ToString() uses the server's current culture format, so the
                    // stored LINEDATE text follows that culture.
                    commandText = string.Format("insert into USERLOGINFO(ID0,USERID,IP,LINE,LINEDATE,ATT1,LOADCOUNT) values('{3}','{0}','{1}',1,'{2}','1',1)",
                                                                                currentUserInfoResult.UserInfo.UserID, AccessIPAddress, DateTime.Now.ToString(), id);
                }
                else
                {
                    commandText = string.Format("update USERLOGINFO set ip='{0}',LINE=1,LINEDATE='{1}' where USERID='{2}'",
                                                                        AccessIPAddress, DateTime.Now.ToString(), currentUserInfoResult.UserInfo.UserID);
                }
                dbCommand.CommandText = commandText;
                dbCommand.ExecuteNonQuery();
                dbCommand.Dispose();

                if (dbType.ToUpper() == "ORACLE")
                {
                    (dbObject as OracleConnection).Close();
                }
                else
                {
                    (dbObject as SqlConnection).Close();
                }

            }
            catch (Exception ex)
            {
                // An exception at any step returns Success false with the message; whatever
                // UserInfo fields were already filled stay in the result.
                currentUserInfoResult.Success = false;
                currentUserInfoResult.Msg = ex.Message;
                return currentUserInfoResult;
            }

            currentUserInfoResult.Success = true;
            return currentUserInfoResult;
        }

        /// <summary>
        /// 修改用户账户密码
        /// </summary>
        /// <param name="LoginName"></param>
        /// <param name="OldPassword"></param>
        /// <param name="NewPassword"></param>
        /// <param name="ConnectionString"></param>
        /// <param name="dbType"></param>
        /// <returns>修改成功</returns>
        public ChangePasswordOperationResult ChangePassword(string LoginName, string OldPassword, string NewPassword, string ConnectionString, string dbType)
        {
            // Verifies the old password by matching its hash against the stored PASSWORD for the
            // 工号, then stores the hash of the new password; RowNumber reports how many rows the
            // update changed.
            ChangePasswordOperationResult cpor = new ChangePasswordOperationResult();
            cpor.success = false;
            // Stored passwords are hashes made by EncryptHelper.SHA_EncryptHash, the same function
            // CheckUserInfo uses, so the old password is hashed before comparison.
            string password = EncryptHelper.SHA_EncryptHash(OldPassword);
            if (dbType.ToUpper() == "ORACLE")
            {
                try
                {
                    OracleConnection conn = new OracleConnection(ConnectionString);
                    conn.Open();
                    // Oracle uses :name placeholders, while AddParameter binds the names without a
                    // prefix.
                    OracleCommand cmd = new OracleCommand("select * from flow_users where 工号 = :loginName and PASSWORD = :pwd", conn);
                    AddParameter(cmd, "loginName", LoginName);
                    AddParameter(cmd, "pwd", password);
                    OracleDataReader dr = cmd.ExecuteReader();
                    cmd.ExecuteNonQuery();
                    if (!dr.HasRows)
                    {
                        cpor.Errmsg = "请输入正确的当前密码";
                        cpor.RowNumber = 0;
                        cpor.success = true;
                        return cpor;
                    }
                    password = EncryptHelper.SHA_EncryptHash(NewPassword);
                    cmd = new OracleCommand("update flow_users set PASSWORD = :pwd where 工号 = :loginName", conn);
                    AddParameter(cmd, "pwd", password);
                    AddParameter(cmd, "loginName", LoginName);
                    // RowNumber is the update count, normally 1 for a unique 工号; it would be
                    // greater if several rows shared the 工号.
                    cpor.RowNumber = cmd.ExecuteNonQuery();

                    dr.Close();
                    dr.Dispose();
                    cmd.Dispose();

                    conn.Close();
                    conn.Dispose();
                }
                catch (Exception ex)
                {
                    cpor.success = false;
                    cpor.Errmsg = ex.Message;
                    return cpor;
                }

                cpor.success = true;
                return cpor;
            }
            else
            {
                try
                {
                    SqlConnection conn = new SqlConnection(ConnectionString);
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("select * from flow_users where 工号 = @loginName and PASSWORD = @pwd", conn);
                    AddParameter(cmd, "loginName", LoginName);
                    AddParameter(cmd, "pwd", password);
                    SqlDataReader dr = cmd.ExecuteReader();
                    // No matching row means the old password is wrong; the update is skipped.
                    if (!dr.HasRows)
                    {
                        cpor.Errmsg = "请输入正确的当前密码";
                        cpor.RowNumber = 0;
                        cpor.success = false;
                        return cpor;
                    }

                    // The reader is disposed before the update because this SqlConnection can have
                    // only one open reader at a time.
                    cmd.Dispose();
                    dr.Dispose();


                    // The new password is hashed the same way, so later logins that hash their
                    // input will match it.
                    password = EncryptHelper.SHA_EncryptHash(NewPassword);
                    cmd = new SqlCommand("update flow_users set PASSWORD = @pwd where 工号 = @loginName", conn);
                    AddParameter(cmd, "pwd", password);
                    AddParameter(cmd, "loginName", LoginName);
                    cpor.RowNumber = cmd.ExecuteNonQuery();
                    dr.Close();
                    dr.Dispose();
                    cmd.Dispose();

                    conn.Close();
                    conn.Dispose();
                }
                catch (Exception ex)
                {
                    cpor.success = false;
                    cpor.Errmsg = ex.Message;
                    return cpor;
                }

                cpor.success = true;
                return cpor;

            }

        }

        /// <summary>
        /// 获取在线系统资源接口
        /// </summary>
        /// <returns>获取在线系统资源</returns>
        public SystemUsersResult _GetSystemUsers(string ConnectionString, string dbType)
        {
            // Loads users that have a phone number and belong to a 类型 1 group, plus all 类型 1
            // groups, into two DataSet tables, then copies them into the result lists.
            SystemUsersResult sur = new SystemUsersResult();
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection sqlConn = new SqlConnection(ConnectionString))
                {
                    string userSql = @"select t1.用户ID,t1.名称 as 用户名称,PHONE,t1.工号,t2.机构ID 
                                             from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3
                                             where t1.用户ID=t3.用户ID and t2.机构ID=t3.机构ID and t2.类型=1 and PHONE is not null and PHONE !=''";
                    string ouSql = @"select 机构ID,名称,编码,级别 from FLOW_GROUPS where 类型=1";

                    // DataAdapter.Fill opens the closed connection itself and closes it again
                    // afterwards, so no explicit Open is needed.
                    SqlDataAdapter sda = new SqlDataAdapter(userSql, sqlConn);
                    sda.Fill(ds, "user");
                    sda.Dispose();

                    SqlDataAdapter sdaOU = new SqlDataAdapter(ouSql, sqlConn);
                    sdaOU.Fill(ds, "ou");
                }
            }
            catch (SqlException se)
            {
                // Only SqlException is caught here; any other exception thrown while filling
                // passes to the caller.
                sur.Msg = se.Message;
                return sur;
            }

            // Either table being empty ends the call with a message, and IsSuccess is left unset.
            if (ds.Tables.Count == 0 || ds.Tables["user"].Rows.Count == 0 || ds.Tables["ou"].Rows.Count == 0)
            {
                sur.Msg = "系统没有相应部门或人员";
                return sur;
            }

            //生成人员属性
            foreach (DataRow dr in ds.Tables["user"].Rows)
            {
                UserAttributes ua = new UserAttributes();
                // User ids and group ids, and the group 级别, are converted to int; the user's group
                // id is kept as a string in OUID.
                ua.UserID = Convert.ToInt32(dr["用户ID"]);
                ua.UserName = dr["用户名称"].ToString();
                ua.LoginName = dr["工号"].ToString();
                ua.Phone_Number = dr["PHONE"].ToString();
                ua.OUID = dr["机构ID"].ToString();

                sur.UserAttributes.Add(ua);
            }

            foreach (DataRow dr in ds.Tables["ou"].Rows)
            {
                OUAttributes ouA = new OUAttributes();
                ouA.OUID = Convert.ToInt32(dr["机构ID"]);
                ouA.OUName = dr["名称"].ToString();
                ouA.OUCode = dr["编码"].ToString();
                ouA.Level = Convert.ToInt32(dr["级别"]);

                sur.OUAttributes.Add(ouA);
            }

            sur.IsSuccess = true;

            return sur;
        }

        #endregion


        #region 内部操作

        /// <summary>
        /// 获取数据库参数占位符
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string ParamMark(string dbType, string name)
        {
            // Chooses the placeholder prefix: ("oracle", "pwd") gives ":pwd", while ("SQLSERVER",
            // "pwd") or a null dbType gives "@pwd".
            return (dbType != null && dbType.ToUpper() == "ORACLE" ? ":" : "@") + name;
        }

        /// <summary>
        /// 添加查询参数
        /// </summary>
        /// <param name="command"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        private static void AddParameter(DbCommand command, string name, string value)
        {
            DbParameter parameter = command.CreateParameter();
            // SqlCommand parameters are named with '@'. Other commands, here Oracle ones, take the
            // bare name, which the Oracle provider matches to a ":name" placeholder.
            parameter.ParameterName = command is SqlCommand ? "@" + name : name;
            // A null value becomes an empty string, so every placeholder gets a value; all values
            // are bound as strings, including ids that the database compares with numeric columns.
            parameter.Value = value ?? string.Empty;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// 校验用户名以及密码并获取用户信息
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="connString"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private bool CheckUserInfo(string userName, string password, string connString, string dbType, string subSystem, bool flag = false)
        {
            ///对密码进行hash加密
            string hashPassword = "";
            // flag true means the password is already the stored hash (from UserLoginByUserId) and
            // is compared unchanged; otherwise the plain password is hashed first.
            if (flag)
            {
                hashPassword = password;
            }
            else
            {
                hashPassword = EncryptHelper.SHA_EncryptHash(password);
            }
            /// sql1 获取用户信息
            /// sql2 获取用户角色
            string sql1 = @"select t1.用户ID,t1.名称,t1.Coordinate,t2.名称,t2.编码,t2.级别 from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID=t3.机构ID and t2.类型=1 and t1.password=" + ParamMark(dbType, "pwd") + " and 工号 = " + ParamMark(dbType, "loginName");
            // sql2 returns the names of the user's 类型 2 groups that are visible to 'all' or to the
            // requested subsystem.
            string sql2 = @"select t2.名称 from FLOW_USERS t1, FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID = t3.机构ID and t2.类型 = 2 and (t2.visible = 'all' or t2.visible = " + ParamMark(dbType, "subSystem") + ") and 工号 = " + ParamMark(dbType, "loginName");
            // userInfo is created before any query so LoginName is in the result even when the
            // check fails.
            userObject.userInfo = new UserInfo();
            userObject.userInfo.LoginName = userName;

            if (dbType.ToUpper() == "ORACLE")
            {
                try
                {
                    using (OracleConnection conn = new OracleConnection(connString))
                    {
                        conn.Open();
                        using (OracleCommand cmd = new OracleCommand(sql1, conn))
                        {
                            AddParameter(cmd, "pwd", hashPassword);
                            // Single quotes are stripped from the login name before binding, so
                            // "ab'c" is looked up as "abc"; the password hash is bound unchanged.
                            AddParameter(cmd, "loginName", userName.Replace("'", ""));
                            /// 获得用户信息
                            OracleDataReader reader = cmd.ExecuteReader();
                            if (reader.Read())
                            {
                                userObject.userInfo.UserID = reader[0].ToString();
                                userObject.userInfo.TrueName = reader[1].ToString();
                                userObject.userInfo.Coordinate = reader[2].ToString();
                                userObject.userInfo.DepartName = reader[3].ToString();
                                userObject.userInfo.DepartCode = reader[4].ToString();
                                userObject.userInfo.Level = reader[5].ToString();
                            }
                            else
                            {
                                // No row for this name and hash: the login fails with the fixed
                                // message, and no role query is run.
                                userObject.success = false;
                                userObject.msg = "用户名或密码错误";
                                return false;
                            }
                            reader.Close();
                            reader.Dispose();
                        }

                        using (OracleCommand cmdrole = new OracleCommand(sql2, conn))
                        {
                            AddParameter(cmdrole, "subSystem", subSystem);
                            AddParameter(cmdrole, "loginName", userName.Replace("'", ""));
                            OracleDataReader readerrole = cmdrole.ExecuteReader();
                            while (readerrole.Read())
                            {
                                // Each role name gets a trailing comma that TrimEnd removes
                                // afterwards, so roles A and B give "A,B".
                                userObject.userInfo.Role += readerrole[0].ToString() + ",";
                            }
                            userObject.userInfo.Role = userObject.userInfo.Role.TrimEnd(',');

                            readerrole.Close();
                            readerrole.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    userObject.success = false;
                    // The whole exception text, stack trace included, goes into msg here, unlike
                    // the public methods, which report only Message.
                    userObject.msg = ex.ToString();
                    return false;
                }
            }
            else if (dbType.ToUpper() == "SQLSERVER")
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(sql1, conn))
                        {
                            AddParameter(cmd, "pwd", hashPassword);
                            AddParameter(cmd, "loginName", userName.Replace("'", ""));
                            /// 获得用户信息
                            SqlDataReader reader = cmd.ExecuteReader();
                            if (reader.Read())
                            {
                                userObject.userInfo.UserID = reader[0].ToString();
                                userObject.userInfo.TrueName = reader[1].ToString();
                                userObject.userInfo.Coordinate = reader[2].ToString();
                                userObject.userInfo.DepartName = reader[3].ToString();
                                userObject.userInfo.DepartCode = reader[4].ToString();
                                userObject.userInfo.Level = reader[5].ToString();
                            }
                            else
                            {
                                userObject.success = false;
                                userObject.msg = "用户名或密码错误";
                                return false;
                            }
                            reader.Close();
                            reader.Dispose();
                        }
                        using (SqlCommand cmdrole = new SqlCommand(sql2, conn))
                        {
                            AddParameter(cmdrole, "subSystem", subSystem);
                            AddParameter(cmdrole, "loginName", userName.Replace("'", ""));
                            SqlDataReader readerrole = cmdrole.ExecuteReader();
                            while (readerrole.Read())
                            {
                                userObject.userInfo.Role += readerrole[0].ToString() + ",";
                            }
                            userObject.userInfo.Role = userObject.userInfo.Role.TrimEnd(',');

                            readerrole.Close();
                            readerrole.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    userObject.success = false;
                    userObject.msg = ex.ToString();
                    return false;
                }
            }
            else
            {
                // Any dbType other than ORACLE or SQLSERVER in any letter case fails here, before
                // a connection is opened.
                userObject.success = false;
                userObject.msg = "运维数据库类型配置错误，数据库类型只支持SQLSERVER和ORACLE";
                return false;
            }

            // The assignment sets success to true and also yields true as the return value.
            return userObject.success = true;
        }

        /// <summary>
        /// 获取配置初始化信息
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private bool GetConfigInit(string connString, string dbType)
        {
            // A new InitConfig replaces any earlier one; GetWidget adds its widget list to this
            // object later.
            userObject.configInit = new InitConfig();

            //加载服务、组件
            string sql = "select NAME,URL from TASKSERVICES t order by CTIME";
            DataTable dt = new DataTable();
            int resnum = -1;
            try
            {
                if (dbType.ToUpper() == "ORACLE")
                {
                    using (OracleConnection conn = new OracleConnection(connString))
                    {
                        conn.Open();
                        using (OracleDataAdapter adapter = new OracleDataAdapter(sql, conn))
                        {
                            // Fill returns the number of rows added, so resnum stays -1 only if no
                            // fill ran.
                            resnum = adapter.Fill(dt);
                        }
                    }
                }
                else if (dbType.ToUpper() == "SQLSERVER")
                {
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        conn.Open();
                        using (SqlDataAdapter adapter = new SqlDataAdapter(sql, conn))
                        {
                            resnum = adapter.Fill(dt);
                        }
                    }
                }
                else
                {
                    userObject.success = false;
                    userObject.msg = "运维数据库类型配置错误，数据库类型只支持SQLSERVER和ORACLE";
                    return false;
                }
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = ex.ToString();
                return false;
            }

            // Each TASKSERVICES row becomes one task service in CTIME order; no rows is not a
            // failure and leaves the list as built.
            if (resnum > 0)
            {
                DataRow[] drs = dt.Select();
                for (int i = 0; i < drs.Length; i++)
                {
                    TaskService taskService = new TaskService();
                    taskService.name = drs[i]["NAME"].ToString();
                    taskService.url = drs[i]["URL"].ToString();
                    userObject.configInit.taskServices.Add(taskService);
                }
            }

            return true;
        }


        /// <summary>
        /// 获取与用户相关的组件
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="connString"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private bool GetWidget(string userName, string connString, string dbType)
        {
            // GetConfigInit must run first; without a configInit there is nowhere to put widgets
            // and the step fails without setting msg.
            if (userObject.configInit == null)
            {
                return false;
            }

            userObject.configInit.widgets = new List<widget>();

            //加载组件
            string sql = "select style,widget from widgetfilter t1,flow_users t2 where t1.用户ID = t2.用户ID and t2.工号 = " + ParamMark(dbType, "loginName");
            DataTable dt = new DataTable();
            int resnum = -1;
            try
            {
                if (dbType.ToUpper() == "ORACLE")
                {
                    using (OracleConnection conn = new OracleConnection(connString))
                    {
                        conn.Open();
                        using (OracleDataAdapter adapter = new OracleDataAdapter(sql, conn))
                        {
                            AddParameter(adapter.SelectCommand, "loginName", userName);
                            resnum = adapter.Fill(dt);
                        }
                    }
                }
                else if (dbType.ToUpper() == "SQLSERVER")
                {
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        conn.Open();
                        using (SqlDataAdapter adapter = new SqlDataAdapter(sql, conn))
                        {
                            AddParameter(adapter.SelectCommand, "loginName", userName);
                            resnum = adapter.Fill(dt);
                        }
                    }
                }
                else
                {
                    userObject.success = false;
                    userObject.msg = "运维数据库类型配置错误，数据库类型只支持SQLSERVER和ORACLE";
                    return false;
                }
            }
            catch (Exception)
            {

            }

            List<string> styleList = new List<string>();
            List<string> widgetList = new List<string>();
            if (resnum > 0)
            {
                DataRow[] drs = dt.Select();
                for (int i = 0; i < drs.Length; i++)
                {
                    // Column 0 (style) goes into widgetList and column 1 (widget) into styleList;
                    // the comparison below reads them in the same crossed way, so each row is
                    // matched against its own style and widget values.
                    widgetList.Add(drs[i][0].ToString());
                    styleList.Add(drs[i][1].ToString());
                }
            }

            //从用户特性文件里面读取组件加载属性
            XmlDocument outDoc = new XmlDocument();
            string widpath = EnvironmentTool.RootPath + "/ConfCenter/OMS/configInit.xml";
            outDoc.Load(widpath);
            // Walks configInit.xml and takes only configuration elements whose ischoose attribute
            // is "true" in any letter case.
            foreach (XmlNode project in outDoc.SelectNodes("//configuration"))
            {
                if (project.SelectSingleNode("@ischoose").InnerText.ToString().ToLower() == "true")
                {
                    foreach (XmlNode setting in project.SelectNodes("preloadwidgets//widget"))
                    {
                        if (setting.SelectSingleNode("@url") != null && project.SelectSingleNode("@project") != null)
                        {
                            string style = project.SelectSingleNode("@project").InnerText.ToString();
                            // Only the last segment of the widget url is compared; for example
                            // "a/b/Tool.xml" gives "Tool.xml".
                            string xpath = setting.SelectSingleNode("@url").InnerText.ToString().Split(new char[] { '/' }).Last();
                            bool isadd = true;
                            for (int i = 0; i < styleList.Count; i++)
                            {
                                // A preload widget is skipped when some filter row has the project
                                // attribute as its style and this url segment as its widget; with
                                // no filter rows every preload widget of a chosen project is
                                // added.
                                if (style == widgetList[i] && xpath == styleList[i].ToString())
                                {
                                    isadd = false;
                                }
                            }

                            if (isadd)
                            {
                                widget wa = new widget();
                                // Missing position, url or config attributes become empty strings
                                // rather than null.
                                wa.left = setting.SelectSingleNode("@left") == null ? "" : setting.SelectSingleNode("@left").InnerText;
                                wa.right = setting.SelectSingleNode("@right") == null ? "" : setting.SelectSingleNode("@right").InnerText;
                                wa.top = setting.SelectSingleNode("@top") == null ? "" : setting.SelectSingleNode("@top").InnerText;
                                wa.bottom = setting.SelectSingleNode("@bottom") == null ? "" : setting.SelectSingleNode("@bottom").InnerText;
                                wa.url = setting.SelectSingleNode("@url") == null ? "" : setting.SelectSingleNode("@url").InnerText;
                                wa.config = setting.SelectSingleNode("@config") == null ? "" : setting.SelectSingleNode("@config").InnerText;
                                userObject.configInit.widgets.Add(wa);
                            }
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// 获取菜单列表
        /// </summary>
        /// <param name="subSystem"></param>
        /// <param name="connString"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private bool GetUserMenuList(string subSystem, string connString, string dbType)
        {
            // Two modes. For "运维系统" it only checks that the user holds a 类型 2 group visible to
            // 'all' or to 运维系统, and builds no menu. Otherwise it loads all top-level nodes and
            // every node the user may see, then groups the visible nodes under their top-level
            // parents.
            string sql1 = "";
            string sql2 = "";

            DataTable menuTable = new DataTable();
            DataTable subMenuTable = new DataTable();

            int res = -1;

            try
            {
                if (dbType.ToUpper() == "ORACLE")
                {
                    if (subSystem == "运维系统")
                    {
                        //判断用户角色是否有运维系统的权限
                        sql1 = string.Format(@"select users.用户ID from FLOW_USERS users, FLOW_USER_ROLE roles, FLOW_GROUPS groups
                                where users.用户ID = roles.用户ID
                                and roles.机构ID = groups.机构ID
                                and groups.类型 = 2
                                and (groups.VISIBLE = 'all' or groups.VISIBLE = '运维系统')
                                and users.用户ID = {0}", userObject.userInfo.UserID);

                        using (OracleConnection conn = new OracleConnection(connString))
                        {
                            conn.Open();
                            using (OracleDataAdapter adapter = new OracleDataAdapter(sql1, conn))
                            {
                                res = adapter.Fill(menuTable);
                            }
                        }
                        if (res > 0)
                        {
                            // Permission found: the step succeeds without setting menuList, and
                            // the login goes on to the data list.
                            userObject.success = true;
                            userObject.msg = "";
                            return true;
                        }
                        else
                        {
                            userObject.success = false;
                            userObject.msg = "无登陆权限";
                            return false;
                        }

                    }
                    else
                    {
                        //获取顶级菜单
                        sql1 = @"select NODEID,NODENAME,PARENTID,BUTTONGROUP,GROUPLABEL,PAGEURL,CONFIG,DEFAULTIMGURL,LEFT,TOP,RIGHT,BOTTOM,MENUVIEW,ORDERID from SYSMENUTREE where PARENTID=-1 order by ORDERID, NODEID";

                        //获取全部子菜单
                        sql2 = @"select * from sysmenutree where nodeid in( select distinct t1.NODEID from sysmenutree t1,syspurview t2
                                , flow_user_role t3,flow_groups t4 where (t4.visible = 'all' or t4.visible = :subSystem) and t3.用户id = " + userObject.userInfo.UserID + @" and t3.机构id = t4.机构id
                                and t4.编码 = t2.rolecode and t2.resid = t1.nodeid
                                union
                                select distinct t1.NODEID from sysmenutree t1,flow_user_role t2,relationoumenu t3 where t2.用户id = " + userObject.userInfo.UserID + @" and t2.机构ID = t3.机构ID
                                and t1.visible = :subSystem and t1.nodeid = t3.nodeid) order by ORDERID, NODEID";

                        using (OracleConnection conn = new OracleConnection(connString))
                        {
                            conn.Open();
                            using (OracleDataAdapter adapter = new OracleDataAdapter(sql1, conn))
                            {
                                adapter.Fill(menuTable);
                            }
                            using (OracleDataAdapter adapter = new OracleDataAdapter(sql2, conn))
                            {
                                AddParameter(adapter.SelectCommand, "subSystem", subSystem);
                                res = adapter.Fill(subMenuTable);
                            }
                        }
                    }
                }
                else if (dbType.ToUpper() == "SQLSERVER")
                {
                    if (subSystem == "运维系统")
                    {
                        //判断用户角色是否有运维系统的权限
                        sql1 = string.Format(@"select users.用户ID from FLOW_USERS users, FLOW_USER_ROLE roles, FLOW_GROUPS groups
                                where users.用户ID = roles.用户ID
                                and roles.机构ID = groups.机构ID
                                and groups.类型 = 2
                                and (groups.VISIBLE = 'all' or groups.VISIBLE = '运维系统')
                                and users.用户ID = {0}", userObject.userInfo.UserID);

                        using (SqlConnection conn = new SqlConnection(connString))
                        {
                            conn.Open();
                            using (SqlDataAdapter adapter = new SqlDataAdapter(sql1, conn))
                            {
                                res = adapter.Fill(menuTable);
                            }
                        }
                        if (res > 0)
                        {
                            userObject.success = true;
                            userObject.msg = "";
                            return true;
                        }
                        else
                        {
                            userObject.success = false;
                            userObject.msg = "无登陆权限";
                            return false;
                        }
                    }
                    else
                    {
                        //获取顶级菜单
                        sql1 = @"select NODEID,NODENAME,PARENTID,BUTTONGROUP,GROUPLABEL,PAGEURL,CONFIG,DEFAULTIMGURL,[LEFT],[TOP],[RIGHT],[BOTTOM],MENUVIEW,ORDERID from SYSMENUTREE where PARENTID=-1 order by ORDERID, NODEID";

                        //获取全部子菜单
                        sql2 = @"select * from sysmenutree where nodeid in( select distinct t1.NODEID from sysmenutree t1,syspurview t2
                                , flow_user_role t3,flow_groups t4 where (t4.visible = 'all' or t4.visible = @subSystem) and t3.用户id = " + userObject.userInfo.UserID + @" and t3.机构id = t4.机构id
                                and t4.编码 = t2.rolecode and t2.resid = t1.nodeid
                                union
                                select distinct t1.NODEID from sysmenutree t1,flow_user_role t2,relationoumenu t3 where t2.用户id = " + userObject.userInfo.UserID + @" and t2.机构ID = t3.机构ID
                                and t1.visible = @subSystem and t1.nodeid = t3.nodeid) order by ORDERID, NODEID";

                        using (SqlConnection conn = new SqlConnection(connString))
                        {
                            conn.Open();
                            using (SqlDataAdapter adapter = new SqlDataAdapter(sql1, conn))
                            {
                                adapter.Fill(menuTable);
                            }
                            using (SqlDataAdapter adapter = new SqlDataAdapter(sql2, conn))
                            {
                                AddParameter(adapter.SelectCommand, "subSystem", subSystem);
                                res = adapter.Fill(subMenuTable);
                            }
                        }
                    }
                }
                else
                {
                    userObject.success = false;
                    userObject.msg = "运维数据库类型配置错误，数据库类型只支持SQLSERVER和ORACLE";
                    return false;
                }
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = ex.ToString();
                return false;
            }

            //设置菜单
            if (res > 0)
            {
                userObject.menuList = new List<MenuNode>();
                //顶级菜单节点
                DataRow[] menuDrs = menuTable.Select();
                for (int i = 0; i < menuDrs.Length; i++)
                {
                    string nodeid = menuDrs[i]["NODEID"].ToString();

                    // Picks the visible rows whose parent is this top node, or that are the top
                    // node itself, sorted by ORDERID; a top node with none of them is left out of
                    // the menu.
                    DataRow[] subMenuDrs = subMenuTable.Select("PARENTID = " + nodeid + " or NODEID=" + nodeid, "ORDERID asc");
                    if (subMenuDrs.Length == 0)
                    {
                        continue;
                    }

                    MenuNode menunode = new MenuNode();
                    //父菜单节点
                    menunode.menuID = menuDrs[i]["NODEID"].ToString();
                    menunode.menuName = menuDrs[i]["NODENAME"].ToString();
                    menunode.menuView = menuDrs[i]["MENUVIEW"].ToString();
                    menunode.icon = menuDrs[i]["DEFAULTIMGURL"].ToString();
                    menunode.left = menuDrs[i]["LEFT"].ToString();
                    menunode.top = menuDrs[i]["TOP"].ToString();
                    menunode.right = menuDrs[i]["RIGHT"].ToString();
                    menunode.bottom = menuDrs[i]["BOTTOM"].ToString();
                    menunode.url = menuDrs[i]["PAGEURL"].ToString();
                    menunode.config = menuDrs[i]["CONFIG"].ToString();
                    menunode.buttonGroup = menuDrs[i]["BUTTONGROUP"].ToString();
                    menunode.groupLabel = menuDrs[i]["GROUPLABEL"].ToString();
                    menunode.indexOrder = menuDrs[i]["ORDERID"].ToString();

                    //判断菜单中当前菜单是否有子菜单
                    if (subMenuDrs.Length != 1 || subMenuDrs[0]["NODEID"].ToString() != nodeid)
                    {
                        menunode.children = new List<MenuNode>();

                        //子菜单节点
                        for (int j = 0; j < subMenuDrs.Length; j++)
                        {
                            MenuNode submenunode = new MenuNode();
                            submenunode.menuID = subMenuDrs[j]["NODEID"].ToString();
                            submenunode.menuName = subMenuDrs[j]["NODENAME"].ToString();
                            submenunode.menuView = subMenuDrs[j]["MENUVIEW"].ToString();
                            submenunode.icon = subMenuDrs[j]["DEFAULTIMGURL"].ToString();
                            submenunode.left = subMenuDrs[j]["LEFT"].ToString();
                            submenunode.top = subMenuDrs[j]["TOP"].ToString();
                            submenunode.right = subMenuDrs[j]["RIGHT"].ToString();
                            submenunode.bottom = subMenuDrs[j]["BOTTOM"].ToString();
                            submenunode.url = subMenuDrs[j]["PAGEURL"].ToString();
                            submenunode.config = subMenuDrs[j]["CONFIG"].ToString();
                            submenunode.buttonGroup = subMenuDrs[j]["BUTTONGROUP"].ToString();
                            submenunode.groupLabel = subMenuDrs[j]["GROUPLABEL"].ToString();
                            submenunode.indexOrder = subMenuDrs[j]["ORDERID"].ToString();

                            menunode.children.Add(submenunode);
                        }
                    }
                    //菜单加入菜单列表
                    userObject.menuList.Add(menunode);
                }

            }
            /// 菜单列表为空
            else
            {
                // No visible menu rows fail the login with "获取菜单失败".
                userObject.success = false;
                userObject.msg = "获取菜单失败";
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="connString"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private bool GetUserDataList(string dataType, string connString, string dbType)
        {
            
            // An empty dataType or "0" builds a single data node from MapConfig.xml. Any other
            // value, such as "1" or "3", builds a tree of the data the user is authorised for from
            // the database.
            if (string.IsNullOrWhiteSpace(dataType) || dataType == "0")
            {
                userObject.dataList = new List<DataNode>();

                DataNode dataNode = new DataNode();
                dataNode.mapInfo = new MapInfo();
                dataNode.mapInfo.basemaps = new List<layer>();
                dataNode.mapInfo.vlayers = new List<layer>();
                try
                {
                    string configpath = EnvironmentTool.RootPath + "/ConfCenter/OMS/MapConfig.xml";
                    //加载xml配置文件 
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(configpath);

                    XmlNodeList mapnodelist = xmlDoc.SelectNodes("//map");
                    // Only the first map element is read. Its attributes are required, and a
                    // missing one throws, which the catch below reports through msg.
                    dataNode.mapInfo.logo = mapnodelist[0].SelectSingleNode("@logo").InnerText.ToString();
                    dataNode.mapInfo.xy = mapnodelist[0].SelectSingleNode("@xy").InnerText.ToString();
                    dataNode.mapInfo.left = mapnodelist[0].SelectSingleNode("@left").InnerText.ToString();
                    dataNode.mapInfo.right = mapnodelist[0].SelectSingleNode("@right").InnerText.ToString();
                    dataNode.mapInfo.top = mapnodelist[0].SelectSingleNode("@top").InnerText.ToString();
                    dataNode.mapInfo.bottom = mapnodelist[0].SelectSingleNode("@bottom").InnerText.ToString();
                    dataNode.mapInfo.zoomslidervisible = mapnodelist[0].SelectSingleNode("@zoomslidervisible").InnerText.ToString();
                    dataNode.mapInfo.fullExtent = mapnodelist[0].SelectSingleNode("@fullextent").InnerText.ToString();

                    foreach (XmlNode node in xmlDoc.SelectNodes("//layer"))
                    {
                        layer baselayer = new layer();
                        // name, label, type and visible are required on every layer element; the
                        // other attributes are copied only when present.
                        baselayer.name = node.Attributes.GetNamedItem("name").Value;
                        baselayer.label = node.Attributes.GetNamedItem("label").Value;
                        baselayer.type = node.Attributes.GetNamedItem("type").Value;
                        if (node.Attributes.GetNamedItem("url") != null)
                        {
                            baselayer.url = node.Attributes.GetNamedItem("url").Value;
                        }
                        baselayer.visible = node.Attributes.GetNamedItem("visible").Value;
                        if (node.Attributes.GetNamedItem("alpha") != null)
                        {
                            baselayer.alpha = node.Attributes.GetNamedItem("alpha").Value;
                        }
                        if (node.Attributes.GetNamedItem("useProxy") != null)
                        {
                            baselayer.useProxy = node.Attributes.GetNamedItem("useProxy").Value;
                        }
                        if (node.Attributes.GetNamedItem("proxyUrl") != null)
                        {
                            baselayer.proxyUrl = node.Attributes.GetNamedItem("proxyUrl").Value;
                        }
                        if (node.Attributes.GetNamedItem("version") != null)
                        {
                            baselayer.version = node.Attributes.GetNamedItem("version").Value;
                        }
                        if (node.Attributes.GetNamedItem("imageFormat") != null)
                        {
                            baselayer.imageFormat = node.Attributes.GetNamedItem("imageFormat").Value;
                        }
                        if (node.Attributes.GetNamedItem("visibleLayers") != null)
                        {
                            baselayer.visibleLayers = node.Attributes.GetNamedItem("visibleLayers").Value;
                        }
                        if (node.Attributes.GetNamedItem("wkid") != null)
                        {
                            baselayer.wkid = node.Attributes.GetNamedItem("wkid").Value;
                        }
                        if (node.Attributes.GetNamedItem("layerId") != null)
                        {
                            baselayer.layerId = node.Attributes.GetNamedItem("layerId").Value;
                        }
                        if (node.Attributes.GetNamedItem("serviceMode") != null)
                        {
                            baselayer.serviceMode = node.Attributes.GetNamedItem("serviceMode").Value;
                        }
                        if (node.Attributes.GetNamedItem("tileMatrixSetId") != null)
                        {
                            baselayer.tileMatrixSetId = node.Attributes.GetNamedItem("tileMatrixSetId").Value;
                        }
                        if (node.Attributes.GetNamedItem("group") != null)
                        {
                            baselayer.group = node.Attributes.GetNamedItem("group").Value;
                        }
                        // A layer directly under a basemaps element is a base map; a layer under
                        // any other parent goes to vlayers.
                        if (node.ParentNode.Name == "basemaps")
                        {
                            //底图
                            dataNode.mapInfo.basemaps.Add(baselayer);
                        }
                        else
                        {
                            dataNode.mapInfo.vlayers.Add(baselayer);
                        }
                    }

                    userObject.dataList.Add(dataNode);
                }
                catch (Exception ex)
                {
                    userObject.success = false;
                    userObject.msg = ex.ToString();
                    return false;
                }
            }
            else
            {
                //获取用户授权数据
                string sql1 = @"select distinct u1.数据ID,u1.名称,u1.编码,u1.ECODE,u1.级别,u1.城市,u1.FULLEXTENT,u1.POINT,u1.INDEXORDER from mapdata u1, 
                    (select t2.数据id,t2.编码 from flow_user_mapdata t1,mapdata t2 where t1.用户ID="
                    + userObject.userInfo.UserID + @" and  t1.数据id = t2.数据id) u2
                    where u1.编码 like u2.编码||'-%' or u1.编码 = u2.编码
                    order by u1.级别,u1.indexorder,u1.数据id";

                //获取用户正常虚拟化授权的企业
                string sql2 = @"select v1.数据ID,v1.名称,v1.编码,v1.ECODE,v1.级别,v1.城市,v1.FULLEXTENT,v1.POINT,v3.虚大区id 
                    from mapdata v1,flow_user_mapdata v2,flow_virtual_mapdata v3
                    where v2.数据ID = v3.虚大区ID
                    and v3.子企业ID = v1.数据ID
                    and v2.用户ID=" + userObject.userInfo.UserID + " order by ECODE";

                //获取所有地图信息
                string sql3 = "select 机构ID,NAME,LABEL,TYPE,VISIBLE,ALPHA,URL,TYPE,BASEFLAG from GROUP_MAPS order by indexorder,ctime";
                DataTable dataTable = new DataTable();
                DataTable virtualDataTable = new DataTable();
                DataTable mapTable = new DataTable();

                int resNum = -1;
                try
                {
                    if (dbType.ToUpper() == "ORACLE")
                    {
                        using (OracleConnection conn = new OracleConnection(connString))
                        {
                            conn.Open();
                            using (OracleDataAdapter adapter = new OracleDataAdapter(sql1, conn))
                            {
                                resNum = adapter.Fill(dataTable);
                            }
                            using (OracleDataAdapter adapter = new OracleDataAdapter(sql2, conn))
                            {
                                adapter.Fill(virtualDataTable);
                            }
                            using (OracleDataAdapter adapter = new OracleDataAdapter(sql3, conn))
                            {
                                adapter.Fill(mapTable);
                            }
                        }
                    }
                    else if (dbType.ToUpper() == "SQLSERVER")
                    {
                        using (SqlConnection conn = new SqlConnection(connString))
                        {
                            conn.Open();
                            using (SqlDataAdapter adapter = new SqlDataAdapter(sql1, conn))
                            {
                                resNum = adapter.Fill(dataTable);
                            }
                            using (SqlDataAdapter adapter = new SqlDataAdapter(sql2, conn))
                            {
                                adapter.Fill(virtualDataTable);
                            }
                            using (SqlDataAdapter adapter = new SqlDataAdapter(sql3, conn))
                            {
                                adapter.Fill(mapTable);
                            }
                        }
                    }
                    else
                    {
                        userObject.success = false;
                        userObject.msg = "运维数据库类型配置错误，数据库类型只支持SQLSERVER和ORACLE";
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    userObject.success = false;
                    userObject.msg = ex.ToString();
                    return false;
                }

                // No authorised data leaves dataList untouched and still returns true.
                if (resNum > 0)
                {
                    userObject.dataList = new List<DataNode>();

                    // Roots are the rows at the smallest 级别; with rows at levels 2, 3 and 4, only
                    // the level 2 rows start trees.
                    string minLevel = dataTable.Compute("Min(级别)", "").ToString();
                    DataRow[] topDrs = dataTable.Select("级别 = " + minLevel);

                    for (int i = 0; i < topDrs.Length; i++)
                    {
                        DataNode firsetDataNode = new DataNode();
                        firsetDataNode.cityName = topDrs[i]["城市"].ToString();
                        firsetDataNode.dataID = topDrs[i]["数据ID"].ToString();
                        firsetDataNode.dataCode = topDrs[i]["编码"].ToString();
                        firsetDataNode.ecode = topDrs[i]["ECODE"].ToString();
                        firsetDataNode.dataName = topDrs[i]["名称"].ToString();
                        firsetDataNode.level = topDrs[i]["级别"].ToString();

                        firsetDataNode.mapInfo = new MapInfo();
                        firsetDataNode.mapInfo.id = topDrs[i]["ECODE"].ToString();
                        firsetDataNode.mapInfo.point = topDrs[i]["POINT"].ToString();
                        firsetDataNode.mapInfo.fullExtent = topDrs[i]["FULLEXTENT"].ToString();
                        //虚拟化授权的企业地图
                        GetUserVDataMap(mapTable, firsetDataNode.dataID, firsetDataNode.mapInfo);

                        // An ECODE of exactly six characters marks a virtual region, whose
                        // children come from the virtual table; other roots descend through the
                        // code hierarchy.
                        if (firsetDataNode.ecode.Length == 6)
                        {
                            //虚拟化授权的企业
                            GetUserVDataChildren(virtualDataTable, mapTable, firsetDataNode);
                        }
                        else
                        {
                            //正常获取数据
                            GetUserDataChildren(dataTable, mapTable, firsetDataNode);
                        }

                        userObject.dataList.Add(firsetDataNode);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 层次获取用户关联的数据
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="mapTable"></param>
        /// <param name="parentNode"></param>
        private void GetUserDataChildren(DataTable dataTable, DataTable mapTable, DataNode parentNode)
        {
            // Children are the rows exactly one level deeper whose code starts with the parent
            // code plus '-'. For parent "01-02" at level 2, "01-02-07" at level 3 qualifies, and
            // "01-02-07-01" is reached only by recursing from it. level must parse as an int, and
            // the recursion ends at the deepest level present.
            DataRow[] drs = dataTable.Select("级别 = " + string.Format("{0:G}", (int.Parse(parentNode.level) + 1)) + " AND 编码 like '" + parentNode.dataCode + "-%'");
            if (drs.Length < 1)
            {
                return;
            }

            // The children list is created only when at least one child exists, so leaf nodes keep
            // their default children value.
            parentNode.children = new List<DataNode>();
            //循环1:没有子节点的单数据集处理;2:递归方法处理多级子节点
            for (int i = 0; i < drs.Length; i++)
            {
                DataNode dataNode = new DataNode();
                dataNode.cityName = drs[i]["城市"].ToString();
                dataNode.dataID = drs[i]["数据ID"].ToString();
                dataNode.dataCode = drs[i]["编码"].ToString();
                dataNode.ecode = drs[i]["ECODE"].ToString();
                dataNode.dataName = drs[i]["名称"].ToString();
                dataNode.level = drs[i]["级别"].ToString();

                dataNode.mapInfo = new MapInfo();
                dataNode.mapInfo.id = drs[i]["ECODE"].ToString();
                dataNode.mapInfo.point = drs[i]["POINT"].ToString();
                dataNode.mapInfo.fullExtent = drs[i]["FULLEXTENT"].ToString();
                //获取数据点对应的分享组织的服务列表
                GetUserVDataMap(mapTable, dataNode.dataID, dataNode.mapInfo);

                //递归遍历
                GetUserDataChildren(dataTable, mapTable, dataNode);

                parentNode.children.Add(dataNode);
            }

        }

        /// <summary>
        /// 层次获取用户关联的数据(虚大区)
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="mapTable"></param>
        /// <param name="parentNode"></param>
        private void GetUserVDataChildren(DataTable dataTable, DataTable mapTable, DataNode parentNode)
        {
            // Only one level: rows whose 虚大区ID equals the parent's dataID become children, with no
            // recursion.
            DataRow[] drs = dataTable.Select("虚大区ID=" + parentNode.dataID);
            if (drs.Length < 1)
            {
                return;
            }

            parentNode.children = new List<DataNode>();
            //循环1:没有子节点的单数据集处理;2:递归方法处理多级子节点
            for (int i = 0; i < drs.Length; i++)
            {
                DataNode dataNode = new DataNode();
                dataNode.cityName = drs[i]["城市"].ToString();
                dataNode.dataID = drs[i]["数据ID"].ToString();
                dataNode.dataCode = drs[i]["编码"].ToString();
                dataNode.ecode = drs[i]["ECODE"].ToString();
                dataNode.dataName = drs[i]["名称"].ToString();
                dataNode.level = drs[i]["级别"].ToString();

                dataNode.mapInfo = new MapInfo();
                dataNode.mapInfo.id = drs[i]["ECODE"].ToString();
                dataNode.mapInfo.point = drs[i]["POINT"].ToString();
                dataNode.mapInfo.fullExtent = drs[i]["FULLEXTENT"].ToString();
                //获取数据点对应的分享组织的服务列表
                GetUserVDataMap(mapTable, dataNode.dataID, dataNode.mapInfo);

                parentNode.children.Add(dataNode);
            }

        }
        /// <summary>
        /// 获取数据对应的地图
        /// </summary>
        /// <param name="myTable"></param>
        /// <param name="dataID"></param>
        /// <param name="myMap"></param>
        private void GetUserVDataMap(DataTable myTable, string dataID, MapInfo myMap)
        {
            // Matches map rows by 机构ID against the data id. With no match the mapInfo lists are
            // left as they were; otherwise they are replaced.
            DataRow[] drs = myTable.Select("机构ID = " + dataID);
            if (drs.Length < 1)
            {
                return;
            }

            myMap.basemaps = new List<layer>();
            myMap.vlayers = new List<layer>();
            for (int i = 0; i < drs.Length; i++)
            {
                layer dataMap = new layer();
                dataMap.name = drs[i]["NAME"].ToString();
                dataMap.label = drs[i]["LABEL"].ToString();
                dataMap.type = drs[i]["TYPE"].ToString();
                dataMap.visible = drs[i]["VISIBLE"].ToString();
                dataMap.alpha = drs[i]["ALPHA"].ToString();
                dataMap.url = drs[i]["URL"].ToString();

                // BASEFLAG "是" marks a base map; a database null reads as an empty string and the
                // row goes to vlayers.
                if (drs[i]["BASEFLAG"] != null && drs[i]["BASEFLAG"].ToString() == "是")
                {
                    myMap.basemaps.Add(dataMap);
                }
                else
                {
                    myMap.vlayers.Add(dataMap);
                }
            }
        }

        /// <summary>
        /// 获取用户登陆token
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        private bool GetUserToken(string userName, string ip)
        {
            try
            {
                // Tokens are issued only when BaseConfig.RequestToken is set; otherwise no token
                // is set and the step still succeeds.
                if (BaseConfig.RequestToken)
                {
                    // A token is reused only for the same IP and login name; the same user from
                    // another IP gets a second entry in the shared TokenTool.TokenList.
                    Token token = TokenTool.TokenList.Find(t => t.IP == ip && t.LoginName == userName);
                    if (token == null)
                    {
                        // A GUID's default text is 36 characters with four hyphens, so removing
                        // them leaves a 32-character hex token.
                        userObject.token = Guid.NewGuid().ToString().Replace("-", "");

                        TokenTool.TokenList.Add(new Token(DateTime.Now, userObject.token, userName, ip));
                    }
                    else
                    {
                        userObject.token = token.token;
                        // Refreshing LastTime keeps the existing token as the most recent activity
                        // for this user and IP.
                        token.LastTime = DateTime.Now;
                    }
                }
            }
            catch (Exception ex)
            {
                userObject.msg = ex.ToString();
                return userObject.success = false;
            }

            return true;
        }

        /// <summary>
        /// 获取功能权限列表
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="connString"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private bool GetUserFunctionPower(string userName, string connString, string dbType)
        {
            userObject.functionPower = new List<string>();

            //若userName为空，则判定为获取全部的功能权限
            string sql = @"select functionname from functionpower";
            // With a login name, functions come from functionrelation rows whose roleid is the
            // 机构ID of one of the user's 类型 2 groups; a function granted by two roles appears
            // twice.
            if (!string.IsNullOrEmpty(userName))
            {
                sql = @"select t4.functionname from flow_users t1,flow_user_role t2,flow_groups t3,functionrelation t4 where t1.工号 = " + ParamMark(dbType, "loginName") + @" and t1.用户ID = t2.用户ID 
                    and t2.机构ID = t3.机构ID and t3.类型 = 2 and t3.机构ID = t4.roleid";
            }

            DataTable dt = new DataTable();
            int res = -1;
            try
            {
                if (dbType.ToUpper() == "ORACLE")
                {
                    using (OracleConnection conn = new OracleConnection(connString))
                    {
                        conn.Open();
                        using (OracleDataAdapter adapter = new OracleDataAdapter(sql, conn))
                        {
                            if (!string.IsNullOrEmpty(userName))
                            {
                                AddParameter(adapter.SelectCommand, "loginName", userName);
                            }
                            res = adapter.Fill(dt);
                        }
                    }
                }
                else if (dbType.ToUpper() == "SQLSERVER")
                {
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        conn.Open();
                        using (SqlDataAdapter adapter = new SqlDataAdapter(sql, conn))
                        {
                            if (!string.IsNullOrEmpty(userName))
                            {
                                AddParameter(adapter.SelectCommand, "loginName", userName);
                            }
                            res = adapter.Fill(dt);
                        }
                    }
                }
                else
                {
                    userObject.success = false;
                    userObject.msg = "运维数据库类型配置错误，数据库类型只支持SQLSERVER和ORACLE";
                    return false;
                }
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = ex.ToString();
                return false;
            }

            if (res > 0)
            {
                DataRow[] drs = dt.Select();
                for (int i = 0; i < drs.Length; i++)
                {
                    // DataTable column lookup falls back to a case-insensitive match, so
                    // "FUNCTIONNAME" finds the functionname column whatever case the provider
                    // returns.
                    userObject.functionPower.Add(drs[i]["FUNCTIONNAME"].ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// 获取用户输出区域权限列表
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="connString"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private bool GetUserRegionPower(string userName, string connString, string dbType)
        {
            // -1 stays the region power when the user has no CIV_OUTPUT_AUTHORITY row.
            userObject.regionPower = -1;

            string sql = "";
            if (!string.IsNullOrEmpty(userName))
            {
                sql = @"select Area from flow_users t1,flow_user_role t2,flow_groups t3,CIV_OUTPUT_AUTHORITY t4 where t1.工号 = " + ParamMark(dbType, "loginName") + @" and t1.用户ID = t2.用户ID 
                    and t2.机构ID = t3.机构ID and t3.类型 = 2 and t2.机构ID = t4.RoleID";
            }

            DataTable dt = new DataTable();
            int res = -1;
            try
            {
                if (dbType.ToUpper() == "ORACLE")
                {
                    using (OracleConnection conn = new OracleConnection(connString))
                    {
                        conn.Open();
                        using (OracleDataAdapter adapter = new OracleDataAdapter(sql, conn))
                        {
                            if (!string.IsNullOrEmpty(userName))
                            {
                                AddParameter(adapter.SelectCommand, "loginName", userName);
                            }
                            res = adapter.Fill(dt);
                        }
                    }
                }
                else if (dbType.ToUpper() == "SQLSERVER")
                {
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        conn.Open();
                        using (SqlDataAdapter adapter = new SqlDataAdapter(sql, conn))
                        {
                            if (!string.IsNullOrEmpty(userName))
                            {
                                AddParameter(adapter.SelectCommand, "loginName", userName);
                            }
                            res = adapter.Fill(dt);
                        }
                    }
                }
                else
                {
                    userObject.success = false;
                    userObject.msg = "运维数据库类型配置错误，数据库类型只支持SQLSERVER和ORACLE";
                    return false;
                }
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = ex.ToString();
                return false;
            }

            if (res > 0)
            {
                DataRow[] drs = dt.Select();
                if (drs.Length > 0)
                {
                    // Only the first row counts: its Area text is parsed as a double, so a user
                    // with two such roles gets the value of whichever row the database returns
                    // first.
                    userObject.regionPower = double.Parse(drs[0]["Area"].ToString());
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Oracle only. Lists every user in the group with this code or in any group below it, one
        /// entry per user and group, sorted by 机构ID.
        /// </summary>
        public UserContactInfoList GetUserContactInfoListByCode(string Code, string ConnectionString)
        {
            UserContactInfoList ualc = new UserContactInfoList();
            try
            {

                OracleConnection conn = new OracleConnection(ConnectionString);
                conn.Open();
                //查询机构下全部相关机构
                OracleCommand cmd = new OracleCommand("select t1.机构id,t1.用户ID,t2.名称,t2.工号,t2.phone,t2.email from flow_user_role t1,flow_users t2 "
                                      + " where t1.机构ID in (select 机构ID from flow_groups where 编码 like :code || '-%' or 编码 = :code) "
                                      + " and t1.用户ID = t2.用户ID "
                                      + " order by 机构ID", conn);
                AddParameter(cmd, "code", Code);
                OracleDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    UserContactInfo ual = new UserContactInfo();
                    ual.OUID = Convert.ToInt32(reader["机构ID"]);
                    ual.UserID = Convert.ToInt32(reader["用户ID"]);
                    ual.Name = reader["名称"].ToString();
                    ual.LoginName = reader["工号"].ToString();
                    ual.Phone = reader["phone"].ToString();
                    ual.Email = reader["email"].ToString();

                    ualc.data.Add(ual);
                }

                reader.Close();
                reader.Dispose();

                conn.Close();
                conn.Dispose();
            }
            catch (Exception ex)
            {
                ualc.success = false;
                ualc.ErrMsg = ex.Message;
                ualc.Code = Code;

                return ualc;
            }
            ualc.Code = Code;
            ualc.success = true;
            return ualc;
        }

        /// <summary>
        /// Oracle only. Takes the id from the LINKMAN/ID counter in syssequencetbl, inserts the
        /// link man with the next value, then advances the counter.
        /// </summary>
        public LinkManOperationResult AddLinkMan(string Name, string Phone, string Email, string OUCODE, string ConnectionString)
        {
            LinkManOperationResult result = new LinkManOperationResult();

            try
            {
                OracleConnection conn = new OracleConnection(ConnectionString);
                conn.Open();

                int id = 0;
                OracleCommand cmd = new OracleCommand("select currentvalue from syssequencetbl where tblname = 'LINKMAN' and fieldname = 'ID'", conn);
                OracleDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Stays 0 when no counter row exists, and in that case the counter row is
                    // created below.
                    id = Convert.ToInt32(reader["currentvalue"]);
                }

                // The new id is the counter plus one; for example a counter of 7 gives link man 8
                // and leaves the counter at 8.
                OracleCommand cmd_sure = new OracleCommand("insert into linkman(id,name,phone,email,oucode) values (" + (id + 1).ToString() + ",:name,:phone,:email,:oucode)", conn);
                AddParameter(cmd_sure, "name", Name);
                AddParameter(cmd_sure, "phone", Phone);
                AddParameter(cmd_sure, "email", Email);
                AddParameter(cmd_sure, "oucode", OUCODE);
                cmd_sure.ExecuteNonQuery();

                if (id == 0)
                {
                    OracleCommand cmd_new = new OracleCommand("insert into syssequencetbl(tblname,fieldname,currentvalue) values('LINKMAN','ID',1)", conn);
                    cmd_new.ExecuteNonQuery();
                }
                else
                {
                    OracleCommand cmd_update = new OracleCommand("update syssequencetbl set currentvalue = currentvalue + 1 where  tblname = 'LINKMAN' and fieldname = 'ID'", conn);
                    cmd_update.ExecuteNonQuery();
                }
                reader.Close();
                reader.Dispose();
                conn.Close();
                conn.Dispose();
                // The result echoes the stored values together with the id that was just assigned.
                result.linkman.ID = id + 1;
                result.linkman.Name = Name;
                result.linkman.Phone = Phone;
                result.linkman.Email = Email;
                result.linkman.OUCODE = OUCODE;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.Errmsg = ex.Message;
                result.linkman = null;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// Oracle only. Updates the link man by id and echoes the inputs; the affected-row count is
        /// not examined, so an id matching no row still reports success.
        /// </summary>
        public LinkManOperationResult UpdateLinkMan(string ID, string Name, string Phone, string Email, string OUCODE, string ConnectionString)
        {
            LinkManOperationResult result = new LinkManOperationResult();
            try
            {
                OracleConnection conn = new OracleConnection(ConnectionString);
                conn.Open();
                OracleCommand cmd_sure = new OracleCommand("update linkman set name =:name,phone=:phone,email=:email,oucode=:oucode where id = :id", conn);
                AddParameter(cmd_sure, "name", Name);
                AddParameter(cmd_sure, "phone", Phone);
                AddParameter(cmd_sure, "email", Email);
                AddParameter(cmd_sure, "oucode", OUCODE);
                AddParameter(cmd_sure, "id", ID);

                cmd_sure.ExecuteNonQuery();
                conn.Close();

                result.linkman.ID = Convert.ToInt32(ID);
                result.linkman.Name = Name;
                result.linkman.Phone = Phone;
                result.linkman.Email = Email;
                result.linkman.OUCODE = OUCODE;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.Errmsg = ex.Message;
                result.linkman = null;
                return result;
            }

            result.success = true;
            return result;
        }


        /// <summary>
        /// Oracle only. Takes a comma-separated list of codes and returns one group per code, in
        /// input order, each holding the link men whose OUCODE equals it.
        /// </summary>
        public LinkManInfoList GetLinkManInfoByOUCODEList(string OUCODEList, string ConnectionString)
        {
            LinkManInfoList result = new LinkManInfoList();
            try
            {
                string OUCODES = "";
                List<string> codes = new List<string>();
                foreach (string OUCODE in OUCODEList.Split(','))
                {
                    // Builds one named placeholder per code; "A,B" gives ":code0,:code1," before
                    // the trailing comma is cut off.
                    OUCODES += ":code" + codes.Count + ",";
                    codes.Add(OUCODE);
                    result.data.Add(new LinkMan_OUCODE(OUCODE));
                }

                OUCODES = OUCODES.Substring(0, OUCODES.Length - 1);

                OracleConnection conn = new OracleConnection(ConnectionString);
                conn.Open();


                OracleCommand cmd = new OracleCommand("select * from linkman where OUCODE in (" + OUCODES + ")", conn);
                for (int i = 0; i < codes.Count; i++)
                {
                    AddParameter(cmd, "code" + i, codes[i]);
                }
                OracleDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    LinkMan l = new LinkMan();
                    l.ID = Convert.ToInt32(reader["ID"]);
                    l.Name = reader["Name"].ToString();
                    l.Phone = reader["Phone"].ToString();
                    l.Email = reader["Email"].ToString();
                    // The code is not repeated on each link man because the group that holds it
                    // already carries the code.
                    l.OUCODE = null;

                    // Find returns the first group with the code, so a code listed twice in the
                    // input gets its link men only in its first group.
                    result.data.Find(t => t.OUCODE == reader["OUCODE"].ToString()).LinkManList.Add(l);
                }

                reader.Close();
                reader.Dispose();

                conn.Close();
                conn.Dispose();
            }
            catch (Exception ex)
            {
                result.success = false;
                result.ErrMsg = ex.Message;
                result.data = null;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// Oracle only. Deletes by id and echoes only the id; the affected-row count is not
        /// examined, so a missing id still reports success.
        /// </summary>
        public LinkManOperationResult DeleteLinkMan(string ID, string ConnectionString)
        {
            LinkManOperationResult result = new LinkManOperationResult();
            try
            {
                OracleConnection conn = new OracleConnection(ConnectionString);
                conn.Open();
                OracleCommand cmd_sure = new OracleCommand("delete from linkman where id = :id", conn);
                AddParameter(cmd_sure, "id", ID);

                cmd_sure.ExecuteNonQuery();
                conn.Close();

                result.linkman.ID = Convert.ToInt32(ID);
                result.linkman.Name = null;
                result.linkman.Phone = null;
                result.linkman.Email = null;
                result.linkman.OUCODE = null;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.Errmsg = ex.Message;
                result.linkman = null;
                return result;
            }

            result.success = true;
            return result;
        }


    }
}
