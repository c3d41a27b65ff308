/*
 * Provides login checks, session tokens, permission-based menu trees, password changes, short
 * messages between users and the grouped contact list, all by building SQL text and running it
 * against DatabaseHelper.BusinessDBInstance. The login checks fill a caller-supplied UserObject
 * with a new UserInfo and a comma-joined Role string, and GetUserMenuList later reads
 * userInfo.UserID from that same object, so it must run after one of them has succeeded.
 * GetUserToken keeps tokens in the static TokenTool.TokenList, which every caller shares. Most
 * methods turn exceptions into a failure flag and message instead of throwing. IsAdmin,
 * MenuFigureList and HFGetUserInfo let exceptions reach their callers.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RalveNia.DAL.Common_IDAL;
using RalveNia.DAL.Common_Model.Common;
using RalveNia.DAL.Common_Model.Security;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityServer.Lawer;

using DatabaseDAL;


namespace RalveNia.DAL.Common_DatabaseDAL
{
    /// <summary>
    /// Has no fields of its own, so each call depends only on its arguments, the configuration and
    /// the databases it queries.
    /// </summary>
    public class Security : ISecurity
    {
        /// <summary>
        /// Marks one message as read by setting ISGET to 1, which is the value that UsersUnReadMsg
        /// filters out. The result succeeds only when at least one row changed, so an unknown ID
        /// gives the failure message rather than an exception.
        /// </summary>
        public Rnt SignUnReadMsg(UserMessage msg)
        {
            Rnt rnt = new Rnt();
            try
            {
                string sql = string.Format("update PATROLSHORTMESSAGE set ISGET=1 where MSG_ID={0}",msg.ID);
                if (DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql) > 0)
                {
                    rnt.success = true;
                    rnt.msg = "标记消息为已读成功";
                }
                else { rnt.success = false; rnt.msg = "标记消息为已读失败"; }
            }
            catch (Exception ex)
            {
                // Any exception, such as a database error, is reported through msg with success
                // false, so callers never see it thrown.
                rnt.success = false;
                rnt.msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// Returns the messages whose ISGET is 0 for one recipient, newest first. Each message
        /// carries the sender's 名称 from FLOW_USERS.
        /// </summary>
        public List<UserMessage> UsersUnReadMsg(int userID)
        {
            List<UserMessage> list = new List<UserMessage>();
            try
            {
                // The left join keeps messages whose sender has no FLOW_USERS row, and their 名称 is
                // DBNull. DBNull.ToString() gives an empty string, so COMEFROM comes back as ""
                // for those rows.
                string sql = string.Format("select a.*,b.名称 from PATROLSHORTMESSAGE a left join FLOW_USERS b on a.SENDERID=b.用户ID where ISGET=0 and PATROLERID ={0} order by MSG_TIME DESC", userID);
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        UserMessage mm = new UserMessage();
                        // Convert.ToInt32 throws on a null or non-numeric MSG_ID. The empty catch
                        // below then ends the loop, and the rows already added are still returned.
                        mm.ID = Convert.ToInt32(dt.Rows[i]["MSG_ID"].ToString());
                        mm.SEND = dt.Rows[i]["SENDERID"].ToString();
                        mm.RECEIVE = dt.Rows[i]["PATROLERID"].ToString();
                        mm.MESSAGE = dt.Rows[i]["MSG_DETAIL"].ToString();
                        mm.COMEFROM = dt.Rows[i]["名称"].ToString();
                        mm.COMETIME = dt.Rows[i]["MSG_TIME"].ToString();
                        // Holds the text of ISGET, which the where clause limits to the zero value
                        // here.
                        mm.ZT = dt.Rows[i]["ISGET"].ToString();
                        // This query has no source for these three fields, so they are always set
                        // to empty strings.
                        mm.MSGTYPE = "";
                        mm.SENDHIS = "";
                        mm.RECEIVEHIS = "";
                        list.Add(mm);
                    }
                }
            }
            catch (Exception) { }
            // An empty list means either no unread messages or a failed query, because the catch
            // drops the error.
            return list;
        }

        /// <summary>
        /// Stores a new message with the current time so that it shows up in the receiver's
        /// UsersUnReadMsg result.
        /// </summary>
        public Rnt UserSendMsg(UserMessage msg)
        {
            Rnt rnt = new Rnt();
            try
            {
                // This changes the caller's object, so msg.ZT is "0" after the call even when the
                // insert fails.
                msg.ZT = "0";//设置信息发送成功标识为未读取
                // The time is formatted by PatrolDBInstance's converter, but the statement runs on
                // BusinessDBInstance. RECEIVE and SEND must be integer text, or Convert.ToInt32
                // throws before any SQL runs. The text goes through EscapeSql, so it's becomes
                // it''s, and a null MESSAGE formats as an empty string.
                string sql = string.Format("insert into PATROLSHORTMESSAGE(MSG_TIME,PATROLERID,MSG_DETAIL,ISGET,SENDERID) values({0},{1},'{2}',{3},{4})",
                    DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(DateTime.Now), Convert.ToInt32(msg.RECEIVE), EscapeSql(msg.MESSAGE), msg.ZT, Convert.ToInt32(msg.SEND));
                // Success means at least one row was inserted.
                if (DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql) > 0)
                {
                    rnt.success = true;
                    rnt.msg = "发送消息成功";
                }
                else { rnt.success = false; rnt.msg = "发送消息失败"; }
            }
            catch (Exception ex)
            {
                rnt.msg = ex.Message;
                rnt.success = false;
            }
            return rnt;
        }

        /// <summary>
        /// Returns the messages exchanged between two users in either direction, oldest first. For
        /// example, with 5 and 9 both 5→9 and 9→5 rows match. ISGET is left unchanged, so reading
        /// the history does not mark anything as read.
        /// </summary>
        public List<UserMessage> UsersHistoryMsg(int userID1, int userID2)
        {
            List<UserMessage> list = new List<UserMessage>();
            try
            {
                string sql = string.Format("select a.*,b.名称 from PATROLSHORTMESSAGE a left join FLOW_USERS b on a.SENDERID=b.用户ID  where (SENDERID ={0} or SENDERID={1}) and (PATROLERID ={0} or PATROLERID={1}) order by MSG_TIME", userID1, userID2);
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        UserMessage mm = new UserMessage();
                        mm.ID = Convert.ToInt32(dt.Rows[i]["MSG_ID"].ToString());
                        mm.SEND = dt.Rows[i]["SENDERID"].ToString();
                        mm.RECEIVE = dt.Rows[i]["PATROLERID"].ToString();
                        mm.MESSAGE = dt.Rows[i]["MSG_DETAIL"].ToString();
                        mm.COMEFROM = dt.Rows[i]["名称"].ToString();
                        mm.COMETIME = dt.Rows[i]["MSG_TIME"].ToString();
                        mm.ZT = dt.Rows[i]["ISGET"].ToString();
                        mm.MSGTYPE = "";
                        mm.SENDHIS = "";
                        mm.RECEIVEHIS = "";
                        list.Add(mm);
                    }
                }
            }
            catch { }
            // The bare catch above means a failure mid-loop still returns the rows converted
            // before it.
            return list;
        }

        
        /// <summary>
        /// Chooses between two ways of building the contact list, based on the CurrentProject app
        /// setting.
        /// </summary>
        public UserContactListResult UserContactList()
        {
            //获得Web.config中的配置，如果配置了CurrentProject 的节点时，调用「HFUserContactList」方法，其它正常调用原本方法
            var CurrentProject = ConfigurationManager.AppSettings["CurrentProject"];
            if (!string.IsNullOrEmpty(CurrentProject))
            {
                // The comparison is exact and case-sensitive. A missing key or any other value
                // runs the default query below.
                if (CurrentProject == "HFGASPROJECT")
                {
                    return HFUserContactList();
                }
            }

            UserContactListResult result = new UserContactListResult();
            //获取手机App通讯录
            try
            {
                // There are no placeholders, so string.Format returns the text unchanged. LIKE
                // '1-%' selects only groups whose 编码 begins with "1-".
                string sql = string.Format("select * from FLOW_GROUPS where 编码 like '1-%'", new object[0]);
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                // With no matching departments, the user query is skipped and the result keeps its
                // empty list and its initial counts.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Builds one department per group row. A non-numeric 机构ID throws, and the
                        // outer catch then returns only the departments added before it, with no
                        // users.
                        UserDepartment ssDept = new UserDepartment();
                        ssDept.DepartID = Convert.ToInt32(dt.Rows[i]["机构ID"].ToString());
                        ssDept.DepartName = dt.Rows[i]["名称"].ToString();
                        ssDept.DepartType = dt.Rows[i]["类型"].ToString();
                        ssDept.DepartCode = dt.Rows[i]["编码"].ToString();
                        ssDept.DepartDescrip = dt.Rows[i]["描述"].ToString();
                        ssDept.DepartLevel = dt.Rows[i]["级别"].ToString();
                        ssDept.DepartManagerID = dt.Rows[i]["主管人"].ToString();
                        //添加部门至返回结果
                        result.UserDepartmentList.Add(ssDept);
                    }
                    // LINE is '1' only when the user's PATROLMAN row has STATE '1'. Users with no
                    // PATROLMAN row get '0' through the left join. Sorting by LINE DESC puts
                    // online users first inside each department, because the inner loop keeps row
                    // order.
                    sql = string.Format("select a.*,c.*,c.名称 as 用户名称 from FLOW_GROUPS a,FLOW_USER_ROLE b,(select e.*,(case when f.STATE ='1' then '1' else '0' end) as LINE from FLOW_USERS e left join PATROLMAN f on e.用户ID=f.USERID) c where a.机构ID=b.机构ID and b.用户ID=c.用户ID and a.编码 like '1-%' order by LINE DESC", new object[0]);
                    dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // For each department, every user row is scanned, which costs departments
                        // × rows comparisons. A user with roles in two matching groups is added to
                        // both departments and counted twice in the totals.
                        for (int i = 0; i < result.UserDepartmentList.Count; i++)
                        {
                            for (int r = 0; r < dt.Rows.Count; r++)
                            {
                                //用户部门和当前部门匹配
                                if (result.UserDepartmentList.ElementAt(i).DepartID == Convert.ToInt32(dt.Rows[r]["机构ID"].ToString()))
                                {
                                        UserContactInfo ssUser = new UserContactInfo();
                                        ssUser.UserID = Convert.ToInt32(dt.Rows[r]["用户ID"].ToString());
                                        ssUser.UserName = dt.Rows[r]["用户名称"].ToString();
                                        ssUser.LoginName = dt.Rows[r]["工号"].ToString();
                                        ssUser.IsOnline = dt.Rows[r]["LINE"].ToString();
                                        // For example, if department 12 has three matching rows
                                        // and two of them have LINE '1', it ends with
                                        // DepartTotalNum 3 and DepartOnlineNum 2.
                                        result.UserDepartmentList.ElementAt(i).DepartTotalNum += 1;
                                        if (ssUser.IsOnline == "1") result.UserDepartmentList.ElementAt(i).DepartOnlineNum += 1;
                                        result.UserDepartmentList.ElementAt(i).DepartUsers.Add(ssUser);
                                }
                            }
                            // The overall counters are sums over departments and are added after
                            // each department's scan finishes.
                            result.ContactOnlineNum += result.UserDepartmentList.ElementAt(i).DepartOnlineNum;
                            result.ContactTotalNum += result.UserDepartmentList.ElementAt(i).DepartTotalNum;
                        }
                    }
                }
            }
            catch (Exception ex) { }
            // Because the catch is empty, a failed query and an empty directory look the same to
            // the caller.
            return result;
        }

        /// <summary>
        /// Changes a password in four steps: an optional complexity check, hashing both passwords,
        /// confirming the old hash against FLOW_USERS, then the update.
        /// </summary>
        public Rnt UserChangePassword(string userID, string oldPassWord, string newPassWord)
        {
            Rnt rnt = new Rnt();
            try
            {
                string errInfo = "";
                // The complexity rule checks the plain new password before hashing, and any
                // rejection text from TokenManager is returned directly as msg.
                if (TokenManager.NeedComplexPassword())//如果需要复杂密码
                {
                    if (!TokenManager.IsComplexPassword(newPassWord, out errInfo))
                    {
                        rnt.success = false;
                        rnt.msg = errInfo;
                        return rnt;
                    }
                }

                // Stored passwords are compared as SHA_EncryptHash output, so the PASSWORD column
                // must hold that same form.
                oldPassWord = CityServer.Lawer.EncryptHelper.SHA_EncryptHash(oldPassWord);
                newPassWord = CityServer.Lawer.EncryptHelper.SHA_EncryptHash(newPassWord);
                // Parsing and re-formatting the ID means only an integer's text reaches the SQL.
                // Non-numeric input throws FormatException, which is reported through msg.
                userID = Convert.ToInt32(userID).ToString();

                //检验原密码是否正确
                string sql = string.Format("select * from FLOW_USERS where 用户ID={0} and PASSWORD='{1}'", userID, oldPassWord);
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                // A wrong old password and an unknown user ID both land in the same else branch
                // and give the same message.
                if ((dt != null) && (dt.Rows.Count >= 1))
                {
                    //修改原密码
                    sql = string.Format("update FLOW_USERS set PASSWORD='{0}' where 用户ID={1} and PASSWORD='{2}'", newPassWord, userID, oldPassWord);
                    // The update repeats the old-hash condition. If the password changed between
                    // the select and the update, zero rows change and the failure message is
                    // returned.
                    int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
                    if (result > 0)
                    {
                        rnt.success = true;
                        rnt.msg = "修改密码成功";
                    }
                    else
                    {
                        rnt.success = false;
                        rnt.msg = "修改密码失败";
                    }
                }
                else
                {
                    rnt.success = false;
                    rnt.msg = "当前密码输入错误";
                }
            }
            catch (Exception ex)
            {
                rnt.success = false;
                rnt.msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// Password login: finds the user by 工号 among active accounts (状态 '正常') in groups of 类型 1
        /// and checks the password. It then fills userInfo and collects role names from groups of
        /// 类型 2. Every failure is thrown inside the try and becomes success false with the
        /// exception text as msg.
        /// </summary>
        public bool CheckUserInfo(UserObject userObject, string userName, string password, string systemType)
        {
            try
            {
                //查询用户信息
                string sql = "select t1.用户ID,t1.名称,t2.名称,t2.编码,t2.级别,t1.Phone,t2.机构ID,t1.password from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID=t3.机构ID and t2.类型=1 and t1.状态='正常' and 工号 = '" + userName.Replace("'", "") + "'";
                //查询角色信息
                string sql2 = "select distinct t2.名称 from FLOW_USERS t1, FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.类型 = 2 and t2.机构ID = t3.机构ID and 工号 = '" + userName.Replace("'", "") + "'";
                // systemType filters only the roles, by Visible. The user lookup itself is never
                // filtered by it.
                if (!string.IsNullOrWhiteSpace(systemType))
                {
                    sql2 += " and t2.Visible = '" + EscapeSql(systemType) + "' ";
                }

                // A fresh UserInfo is set before any query runs, so after a failure the caller
                // still sees an object with only LoginName filled in.
                userObject.userInfo = new UserInfo();
                userObject.userInfo.LoginName = userName;

                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                // A null table is treated as an unreachable database, and its message is passed on
                // to the caller through msg.
                if (dt == null)
                {
                    throw new Exception("登录失败，原因可能是IP配置错误，或者服务器数据库服务未启动");
                }

                // The query has no ORDER BY, so when the user belongs to several 类型 1 groups,
                // which row supplies the department fields depends on the database's row order.
                if (dt.Rows.Count >= 1)
                {
                    //可能有多条用户，则无能为力
                    DataRow dr = dt.Rows[0];
                    // Matching is done by TemporaryPasswordManager, which receives the login name,
                    // the typed password and the stored column value.
                    string word = CityServer.Lawer.DBTool.ToString(dr["password"]);
                    if (!TemporaryPasswordManager.IsPasswordMatched(userName, password, word))
                    {
                        throw new Exception("密码输入错误！");
                    }
                    // These positional indexes follow the select list order: 0 is 用户ID, 1 the
                    // user's 名称, 2 the group's 名称, then 编码, 级别, Phone and 机构ID. Reordering the
                    // select list means changing these indexes too.
                    userObject.userInfo.UserID = dr[0].ToString();
                    userObject.userInfo.TrueName = dr[1].ToString();
                    userObject.userInfo.DepartName = dr[2].ToString();
                    userObject.userInfo.DepartCode = dr[3].ToString();
                    userObject.userInfo.Level = dr[4].ToString();
                    userObject.userInfo.Phone = dr[5].ToString();
                    userObject.userInfo.DepartID = dr[6].ToString();
                }
                else
                {
                    // This message differs from the wrong-password one, so callers can tell an
                    // unknown name from a bad password.
                    throw new Exception("用户名不存在！");
                }

                DataTable dt2 = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql2);
                foreach (DataRow row in dt2.Rows)
                {
                    userObject.userInfo.Role += (row[0].ToString() + ",");
                }
                // Each role adds a name and a comma, and the trailing comma is trimmed at the end.
                // For example, roles A and B give "A,B," and then "A,B".
                userObject.userInfo.Role = userObject.userInfo.Role.TrimEnd(new char[] { ',' });
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = ex.Message.ToString();
                return false;
            }
            // The assignment both sets success to true and returns true.
            return userObject.success = true;
        }

        /// <summary>
        /// Accepts the user without checking any password and without the 状态 filter, and it leaves
        /// Phone unset. With several matching rows, the last one wins because the loop overwrites
        /// the fields on each pass.
        /// </summary>
        public bool CheckUserInfoWithoutPassword(UserObject userObject, string userName, string password)
        {
            try
            {
                //查询用户信息
                string sql = "select t1.用户ID,t1.名称,t2.名称,t2.编码,t2.级别,t2.机构ID from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID=t3.机构ID and t2.类型=1 and 工号 = '" + userName.Replace("'", "") + "'";

                userObject.userInfo = new UserInfo();
                userObject.userInfo.LoginName = userName;

                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt == null)
                {
                    throw new Exception("登录失败，原因可能是IP配置错误，或者服务器数据库服务未启动");
                }

                if (dt.Rows.Count >= 1)
                {
                    // Each row replaces the fields set by the previous one, so only the last row's
                    // values remain.
                    foreach (DataRow dr in dt.Rows)
                    {

                        userObject.userInfo.UserID = dr[0].ToString();
                        userObject.userInfo.TrueName = dr[1].ToString();
                        userObject.userInfo.DepartName = dr[2].ToString();
                        userObject.userInfo.DepartCode = dr[3].ToString();
                        userObject.userInfo.Level = dr[4].ToString();
                        userObject.userInfo.DepartID = dr[5].ToString();

                    }

                }
                else
                {
                    // When the first lookup finds nothing, this second lookup decides which
                    // message is thrown: matching rows give the wrong-password text, and none
                    // gives the unknown-user text.
                    sql = "select t1.用户ID,t1.名称,t2.名称,t2.编码,t2.级别,t1.Phone,t2.机构ID from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID=t3.机构ID and t2.类型=1 and 工号 = '" + userName.Replace("'", "") + "'";
                    var result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

                    if (result.Rows.Count > 0)
                    {
                        throw new Exception("密码输入错误！");
                    }

                    throw new Exception("用户名不存在！");

                }

                // Roles here come from every 类型 2 group the user belongs to, with no Visible
                // filter.
                string sql2 = "select distinct t2.名称 from FLOW_USERS t1, FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID = t3.机构ID and 工号 = '" + userName.Replace("'", "") + "' and 类型=2";
                DataTable dt2 = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql2);
                foreach (DataRow row in dt2.Rows)
                {
                    userObject.userInfo.Role += (row[0].ToString() + ",");
                }
                userObject.userInfo.Role = userObject.userInfo.Role.TrimEnd(new char[] { ',' });
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = ex.Message.ToString();
                return false;
            }
            return userObject.success = true;
        }

        /// <summary>
        /// Hands out a session token only when BaseConfig.RequestToken is on. Otherwise it returns
        /// true and leaves userObject.token untouched. success is only ever set to false here,
        /// never to true.
        /// </summary>
        public bool GetUserToken(UserObject userObject, string userName, string ip)
        {
            try
            {

                if (BaseConfig.RequestToken)                  //假若需要服务器生成凭证1
                {
                    // Tokens are keyed by IP and login name together, so the same user from
                    // another IP gets a separate token.
                    Token findToken = TokenTool.TokenList.Find(t => (t.IP == ip && t.LoginName == userName));
                    if (findToken == null)                                   //找不到符合当前ip 用户名的用户
                    {
                        // A GUID with its hyphens removed is 32 hexadecimal characters.
                        userObject.token = Guid.NewGuid().ToString().Replace("-", "");
                        // This list is static and shared by every caller, so tokens stay until
                        // other code removes them.
                        TokenTool.TokenList.Add(new Token(DateTime.Now, userObject.token, userName, ip));
                    }
                    else
                    {
                        userObject.token = findToken.token;
                        // Reusing a token refreshes its LastTime instead of issuing a new one.
                        findToken.LastTime = DateTime.Now;                    //刷新凭证最后访问时间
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
        /// Maps one SYSMENUTREE row to a MenuNode. Name, icon and URL are trimmed, but the ID
        /// fields are not, so they must match each other exactly when the tree is linked.
        /// </summary>
        private MenuNode createMenuNode(DataRow dataRow)
        {
            MenuNode node = new MenuNode();
            node.menuID = DBTool.ToString(dataRow["NODEID"]);
            node.menuName = DBTool.ToString(dataRow["NODENAME"]).Trim();
            node.icon = DBTool.ToString(dataRow["DEFAULTIMGURL"]).Trim();
            node.url = DBTool.ToString(dataRow["PAGEURL"]).Trim();
            node.indexOrder = DBTool.ToString(dataRow["ORDERID"]);
            node.visible = DBTool.ToString(dataRow["VISIBLE"]);
            node.parentMenuID = DBTool.ToString(dataRow["PARENTID"]);
            return node;
        }

        /// <summary>
        /// 更加传入的UserId和SystemType， 更新 UserInfo bool type的menuList
        /// </summary>
        /// <param name="userObject"></param>
        /// <param name="systemType"></param>
        /// <returns>是否成功</returns>
        public bool GetUserMenuList(UserObject userObject, string systemType)
        {
            //获取公共菜单，如宽平台的报表展示菜单
            string sql = @"select distinct NODEID,NODENAME,PARENTID,PAGEURL,DEFAULTIMGURL,VISIBLE,ORDERID 
                FROM SYSMENUTREE WHERE 1 = 1";
            // systemType narrows the shared menu to rows whose VISIBLE equals it, and the user
            // menu below gets the same filter.
            if (!string.IsNullOrEmpty(systemType))
            {
                sql += " AND VISIBLE = '" + EscapeSql(systemType) + "'";
            }
            // Only nodes with a null or empty PAGEURL are taken into this shared set, which every
            // user receives whatever their permissions.
            sql +=" and (PAGEURL is null or PAGEURL = '')";
            sql +=" order by ORDERID, NODEID";

            DataRow[] publicMenu;
            try
            {
                DataTable dataTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                publicMenu = dataTable.Select();
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = "获取菜单失败：" + ex.Message;
                return false;
            }
            //获取用户菜单
            var userid = userObject.userInfo.UserID;
            // A node is granted in one of two ways. Either SYSPURVIEW links it with ROLETYPE 1 to
            // the 编码 of one of the user's 类型 2 groups, or with ROLETYPE 2 to the user ID itself.
            // userid is inserted unquoted, so userObject.userInfo must already hold a numeric
            // UserID, as set by a login check.
            sql = @"select distinct t1.NODEID,t1.NODENAME,t1.PARENTID,t1.PAGEURL,t1.DEFAULTIMGURL,t1.VISIBLE,t1.ORDERID 
                    from SYSMENUTREE t1,SYSPURVIEW t2 
                    where t1.NODEID = t2.RESID and (( t2.ROLECODE in (
                    select t3.编码 
                    from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3
                    where t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID 
                    and t1.用户ID = " + userid + @" and t3.类型=2
                    ) and t2.ROLETYPE = 1)
                    or ( t2.ROLETYPE = 2 and t2.ROLECODE = " + userid + @") 
                    )";
            if (!string.IsNullOrEmpty(systemType))
            {
                sql += " and VISIBLE = '" + EscapeSql(systemType) + "'";
            }
            sql +=" order by t1.ORDERID, t1.NODEID";

            DataTable tables;
            try
            {
                 tables = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = "获取菜单失败：" + ex.Message;
                return false;

            }
            // Having no granted nodes counts as failure, even when the shared query returned rows.
            if (tables.Rows.Count == 0)
            {
                userObject.success = false;
                userObject.msg = "获取菜单失败";
                return false;
            }

            //设置用户可见菜单
            List<DataRow> dataRows = tables.Select().ToList();
            //合并两菜单
            dataRows.InsertRange(0, publicMenu.ToList());
            
            // Maps menuID to its node. The map also holds empty placeholder parents that are
            // created before their own row has been read.
            Dictionary<string, MenuNode> menus = new Dictionary<string, MenuNode>();
            List<MenuNode> rootMenus = new List<MenuNode>();
            // The shared rows were put in front of the granted ones, so a node that appears in
            // both is built from its shared row, and the later copy is skipped here.
            HashSet<string> placedMenuIDs = new HashSet<string>();
            foreach (DataRow dataRow in dataRows)
            {
                MenuNode menuNode = createMenuNode(dataRow);
                if (!placedMenuIDs.Add(menuNode.menuID))
                {
                    continue;
                }
                MenuNode buffer;
                // An entry can already exist only as a placeholder that an earlier child created.
                // Its fields are copied in place so children already attached stay linked. For
                // example, if child 20 arrives before its parent 10, a placeholder for 10 holds
                // child 20 until row 10 fills it in.
                if (menus.TryGetValue(menuNode.menuID, out buffer))
                {
                    buffer.menuID = menuNode.menuID;
                    buffer.menuName = menuNode.menuName;
                    buffer.icon = menuNode.icon;
                    buffer.url = menuNode.url;
                    buffer.indexOrder = menuNode.indexOrder;
                    buffer.visible = menuNode.visible;
                    buffer.parentMenuID = menuNode.parentMenuID;
                    menuNode = buffer;
                }
                else
                {
                    menus.Add(menuNode.menuID, menuNode);
                }

                // Roots are nodes whose parent ID is "-1". They get no parent link and go straight
                // into the result.
                if (IsRootMenuNode(menuNode))
                {
                    rootMenus.Add(menuNode);
                    continue;
                }
                MenuNode parent;
                if (!menus.TryGetValue(menuNode.parentMenuID, out parent))
                {
                    // If a parent's row never arrives, the child stays under a placeholder that no
                    // root reaches, so it is left out of menuList.
                    parent = new MenuNode();
                    menus.Add(menuNode.parentMenuID, parent);
                }
                // Children are added in row order, which means sorted by ORDERID and NODEID within
                // each query, with the shared rows ahead of the granted ones.
                parent.children.Add(menuNode);
                menuNode.parentMenu = parent;
            }

            // At least one root is needed. Without one, nothing in the tree can be reached.
            if (rootMenus.Count == 0)
            {
                userObject.success = false;
                userObject.msg = "获取菜单失败";
                return false;
            }
            userObject.menuList = new List<MenuNode>(rootMenus);
            return true;
        }

        private bool IsRootMenuNode(MenuNode menuNode)
        {
            // The comparison with "-1" is an exact string match on the untrimmed parent ID.
            return menuNode != null && menuNode.parentMenuID.Equals("-1");
        }

        /// <summary>
        /// Returns true when any group the user belongs to through FLOW_USER_ROLE has 编码 exactly
        /// "1-1". Null, empty or non-integer IDs return false before any query runs. There is no
        /// try/catch, so database exceptions reach the caller.
        /// </summary>
        public bool IsAdmin(string userID)
        {
            bool isAdmin = false;
            if(userID == null || userID == "")
            {
                return false;
            }
            int id;
            if (!int.TryParse(userID, out id))
            {
                return false;
            }
            string sql = "select t1.编码 from FLOW_GROUPS t1,FLOW_USER_ROLE t2 where t1.机构ID=t2.机构ID and t2.用户ID = " + userID;
            var dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if(dt == null || dt.Rows.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // This is an exact comparison, so a code such as "1-10" does not count.
                if (dt.Rows[i]["编码"].ToString() == "1-1")
                {
                    isAdmin = true;
                    return isAdmin;
                }
        }
            return isAdmin;
        }

        /// <summary>
        /// Runs each item's Sentence as SQL and stores the first cell of the first row as Count
        /// text. It then clears Sentence, so the items returned carry only the count. A statement
        /// that returns no rows throws at Rows[0], which stops the loop, and there is no catch
        /// here.
        /// </summary>
        public List<MenuFigure> MenuFigureList(List<MenuFigure> list)
        {
            foreach (MenuFigure mm in list)
            {
                mm.Count = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(mm.Sentence).Rows[0][0].ToString();
                mm.Sentence = "";
            }
            return list;
        }

        /// <summary>
        /// 自定义登陆的验证
        /// </summary>
        ///  <param name="userObject"></param>
        /// <param name="UserName">输入用户</param>
        /// <param name="Pwd">输入密码</param>
        /// <returns>是否验证通过 
        /// -3 代表当前账户已经被列入黑名单,
        /// -2 登陆信息密码不正确;
        /// -1 没有用户信息;
        /// 0 不符合登陆规则;
        /// 1 登陆成功。</returns>
        public int VeldaNiaPrjCustomLoginCheck(UserObject userObject, string UserName, string Pwd)
        {
            //从配置文件读取项目的登陆信息
            string svrType = ConfigurationManager.AppSettings["customLoginSvrType"];
            // These three settings are all required, and if any one is blank the result is 0
            // without touching a database.
            var connStr = ConfigurationManager.AppSettings["customLoginConnStr"];
            var userTbl = ConfigurationManager.AppSettings["customLoginTbl"];

            if (string.IsNullOrWhiteSpace(svrType) ||
                string.IsNullOrWhiteSpace(connStr) ||
                string.IsNullOrWhiteSpace(userTbl))
            {
                return 0;
            }

            //定制登陆验证
            try
            {
                // customLoginTbl is read as "table,userColumn,passwordColumn", for example
                // "USERS,LOGIN,PWD". With fewer than three parts the indexing throws, and the
                // catch returns -1.
                string[] arrTbl = userTbl.Split(',');
                var tbl = arrTbl[0];
                var colunmName = arrTbl[1];
                var Pwdcol = arrTbl[2];

                // The table and column names from configuration are inserted as written, and only
                // the user name and password values go through EscapeSql. The password is compared
                // as the plain stored text.
                var sqlIsExitUser = "select count(*) from " + tbl + " where " + colunmName + " = '" + EscapeSql(UserName) + @"'";
                var sqlIsPwdCorrect = "select count(*) from " + tbl + " where " + colunmName + " = '" + EscapeSql(UserName) + "' and " + Pwdcol + " = '" + EscapeSql(Pwd) + @"'";
                // The blacklist is checked on the default Robot.DatabaseHelper.Instance, not the
                // custom connection. It counts rows with exist = 1 for the FLOW_USERS 用户ID that
                // has this 工号.
                var sqlIsInBlackList = string.Format("select count(*) from CIV_RENTELIN_PROJECT_BLACKLIST where exist = 1 and userid = (select top 1 用户ID from FLOW_USERS where 工号 = '{0}')", EscapeSql(UserName));
                string errmsg = "";
                // A new helper is built for the configured server type and connection string on
                // every call.
                Robot.DatabaseHelper hfDbHelper = new Robot.DatabaseHelper(svrType, connStr);

                //检查是否登陆正确
                var corretPwd = Convert.ToInt32(hfDbHelper.ExecuteScalar(sqlIsPwdCorrect, out errmsg));

                //检测是否有账户信息
                var exitUser = Convert.ToInt32(hfDbHelper.ExecuteScalar(sqlIsExitUser, out errmsg));

                //检查是否被列入黑名单
                var isInBlackList = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(sqlIsInBlackList, out errmsg));

                //检查登陆条件
                //定制项目登陆若处于被列入黑名单中，则直接返回 - 3
                if (isInBlackList > 0)
                {
                    // The blacklist is checked first, so a blacklisted account gets -3 even when
                    // its password is wrong.
                    return -3;
                }
                //有账户信息
                if (exitUser > 0)
                {
                    //账户密码正确
                    if (corretPwd > 0 && errmsg == "")
                    {
                        //则返回登陆成功
                        HFGetUserInfo(userObject, UserName);
                        // Reaching 1 needs the account to exist, a matching password count, and an
                        // empty errmsg. errmsg holds the out value of the last ExecuteScalar call,
                        // the blacklist query. HFGetUserInfo can throw, and the catch then turns
                        // that into -1.
                        return 1;
                    }
                    return -2;
                }
                return -1;
            }
            catch (Exception ex)
            {
                // Any exception, including a failing custom connection, gives -1, the same code as
                // an unknown account.
                return -1;
            }
        }

        /// <summary>
        /// Fills userObject.userInfo for a name whose login has already been checked elsewhere,
        /// adding USERIMGE as userIcoUrl. It throws on failure instead of setting success, so
        /// callers must catch.
        /// </summary>
        public void HFGetUserInfo(UserObject userObject, string userName)
        {
            //查询用户信息
            string sql = "select t1.用户ID,t1.名称,t2.名称,t2.编码,t2.级别,t1.Phone,t2.机构ID,t1.USERIMGE from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID=t3.机构ID and t2.类型=1 and 工号 = '" + userName.Replace("'", "") + "'";
            //查询角色信息
            string sql2 = "select t2.名称 from FLOW_USERS t1, FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID = t3.机构ID and 工号 = '" + userName.Replace("'", "") + "'";

            userObject.userInfo = new UserInfo();
            userObject.userInfo.LoginName = userName;

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (dt == null)
            {
                throw new Exception("登录失败，原因可能是IP配置错误，或者服务器数据库服务未启动");
            }

            if (dt.Rows.Count >= 1)
            {
                // With several matching rows, each pass overwrites the fields, so the last row's
                // values remain.
                foreach (DataRow dr in dt.Rows)
                {
                    userObject.userInfo.UserID = dr[0].ToString();
                    userObject.userInfo.TrueName = dr[1].ToString();
                    userObject.userInfo.DepartName = dr[2].ToString();
                    userObject.userInfo.DepartCode = dr[3].ToString();
                    userObject.userInfo.Level = dr[4].ToString();
                    userObject.userInfo.Phone = dr[5].ToString();
                    userObject.userInfo.DepartID = dr[6].ToString();
                    userObject.userInfo.userIcoUrl = dr[7].ToString();
                }
            }
            else
            {
                throw new Exception("登录失败，原因可能用户名或密码错误");
            }

            DataTable dt2 = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql2);
            foreach (DataRow row in dt2.Rows)
            {
                userObject.userInfo.Role += (row[0].ToString() + ",");
            }
            userObject.userInfo.Role = userObject.userInfo.Role.TrimEnd(new char[] { ',' });
        }

        /// <summary>
        /// Builds the same department tree as UserContactList, with two differences. The online
        /// flag comes from login records, and each display name has the phone number appended.
        /// </summary>
        public UserContactListResult HFUserContactList()
        {
            UserContactListResult result = new UserContactListResult();
            //获取手机App通讯录
            try
            {
                string sql = string.Format("select * from FLOW_GROUPS where 编码 like '1-%'", new object[0]);
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        UserDepartment ssDept = new UserDepartment();
                        ssDept.DepartID = Convert.ToInt32(dt.Rows[i]["机构ID"].ToString());
                        ssDept.DepartName = dt.Rows[i]["名称"].ToString();
                        ssDept.DepartType = dt.Rows[i]["类型"].ToString();
                        ssDept.DepartCode = dt.Rows[i]["编码"].ToString();
                        ssDept.DepartDescrip = dt.Rows[i]["描述"].ToString();
                        ssDept.DepartLevel = dt.Rows[i]["级别"].ToString();
                        ssDept.DepartManagerID = dt.Rows[i]["主管人"].ToString();
                        //添加部门至返回结果
                        result.UserDepartmentList.Add(ssDept);
                    }
                    // For each USERID, only the USERLOGINFO row with the highest id0 is kept. LINE
                    // is '1' only when that row's LINE is '1', and users with no record get '0'.
                    sql = string.Format("select a.*,c.*,c.名称 as 用户名称 from FLOW_GROUPS a,FLOW_USER_ROLE b,(select e.*,(case when f.LINE ='1' then '1' else '0' end) as LINE from FLOW_USERS e left join ( select * from USERLOGINFO where ID0 in ( select max(id0) from USERLOGINFO group by USERID ) ) f on e.用户ID=f.USERID) c where a.机构ID=b.机构ID and b.用户ID=c.用户ID and a.编码 like '1-%'  order by LINE DESC", new object[0]);
                    dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < result.UserDepartmentList.Count; i++)
                        {
                            for (int r = 0; r < dt.Rows.Count; r++)
                            {
                                //用户部门和当前部门匹配
                                if (result.UserDepartmentList.ElementAt(i).DepartID == Convert.ToInt32(dt.Rows[r]["机构ID"].ToString()))
                                {
                                    UserContactInfo ssUser = new UserContactInfo();
                                    ssUser.UserID = Convert.ToInt32(dt.Rows[r]["用户ID"].ToString());
                                    // PHONE comes from the FLOW_USERS columns selected through
                                    // c.*. A null phone becomes an empty string and is then
                                    // replaced by a placeholder.
                                    string userPhone = dt.Rows[r]["PHONE"].ToString();
                                    if (string.IsNullOrEmpty(userPhone))
                                    {
                                        userPhone = "无手机号";
                                    }

                                    string userName = dt.Rows[r]["用户名称"].ToString();
                                    // For example, 名称 "A" with an empty PHONE is shown as
                                    // "A(无手机号)".
                                    ssUser.UserName = string.Format("{0}({1})", userName, userPhone);

                                    ssUser.LoginName = dt.Rows[r]["工号"].ToString();
                                    ssUser.IsOnline = dt.Rows[r]["LINE"].ToString();
                                    result.UserDepartmentList.ElementAt(i).DepartTotalNum += 1;
                                    if (ssUser.IsOnline == "1") result.UserDepartmentList.ElementAt(i).DepartOnlineNum += 1;
                                    result.UserDepartmentList.ElementAt(i).DepartUsers.Add(ssUser);

                                }
                            }
                            result.ContactOnlineNum += result.UserDepartmentList.ElementAt(i).DepartOnlineNum;
                            result.ContactTotalNum += result.UserDepartmentList.ElementAt(i).DepartTotalNum;
                        }
                    }
                }
            }
            catch (Exception ex) { }
            return result;
        }

        private static string EscapeSql(string value)
        {
            // Doubles every single quote, so a'b becomes a''b, for values placed inside quoted SQL
            // literals. A null value is returned as null.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
