/*
 * Implements ISecurity by building SQL text and running it through
 * DatabaseHelper.BusinessDBInstance, covering user messages, the contact list, password change,
 * login, tokens and menus. Message methods work on MESSAGETBL, where ZT '0' means unread and '1'
 * read, and UserSendMsg assigns the next ID itself. Login is a sequence: CheckUserInfo fills
 * userObject.userInfo including UserID, GetUserToken issues or reuses a token in the shared
 * TokenTool.TokenList, and GetUserMenuList reads userInfo.UserID, so it needs CheckUserInfo to
 * have run first. Most methods report failure through Rnt or UserObject fields, and the list
 * methods swallow exceptions and return what they gathered so far.
 */
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace RalveNia.DAL.DatabaseDAL
{
    public class Security : ISecurity
    {
        /// <summary>
        /// Sets ZT to '1' for msg.ID. Success needs at least one changed row, so an unknown ID
        /// gives success false with the failure text, and a database exception comes back as its
        /// message in rnt.msg.
        /// </summary>
        public Rnt SignUnReadMsg(UserMessage msg)
        {
            Rnt rnt = new Rnt();
            try
            {
                string sql = string.Format("update MESSAGETBL set ZT='1' where ID={0}", msg.ID);
                if (DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql) > 0)
                {
                    rnt.success = true;
                    rnt.msg = "标记消息为已读成功";
                }
                else
                {
                    rnt.success = false;
                    rnt.msg = "标记消息为已读失败";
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
        /// Returns the unread messages (ZT '0') addressed to userID, newest COMETIME first. Every
        /// column is copied as text except ID, which is parsed to int. Any exception, such as a
        /// non-numeric ID, is swallowed and the rows built so far are returned, so an empty list
        /// can mean either no messages or a failed query.
        /// </summary>
        public List<UserMessage> UsersUnReadMsg(int userID)
        {
            List<UserMessage> userMsg = new List<UserMessage>();
            try
            {
                string sql = string.Format("select * from MESSAGETBL where ZT='0' and RECEIVE ='{0}' order by COMETIME DESC", userID);
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        UserMessage tempMsg = new UserMessage();
                        tempMsg.ID = Convert.ToInt32(dt.Rows[i]["ID"].ToString());
                        tempMsg.SEND = dt.Rows[i]["SEND"].ToString();
                        tempMsg.RECEIVE = dt.Rows[i]["RECEIVE"].ToString();
                        tempMsg.MESSAGE = dt.Rows[i]["MESSAGE"].ToString();
                        tempMsg.COMEFROM = dt.Rows[i]["COMEFROM"].ToString();
                        tempMsg.COMETIME = dt.Rows[i]["COMETIME"].ToString();
                        tempMsg.ZT = dt.Rows[i]["ZT"].ToString();
                        tempMsg.MSGTYPE = dt.Rows[i]["MSGTYPE"].ToString();
                        tempMsg.SENDHIS = dt.Rows[i]["SENDHIS"].ToString();
                        tempMsg.RECEIVEHIS = dt.Rows[i]["RECEIVEHIS"].ToString();
                        userMsg.Add(tempMsg);
                    }

                }
            }
            catch
            {
            }
            return userMsg;
        }
        //发送消息
        public Rnt UserSendMsg(UserMessage msg)
        {
            // Stores msg as a new unread message and reports the outcome in the returned Rnt; an
            // exception at any step is returned as its message.
            Rnt rnt = new Rnt();
            try
            {
                // The new ID is max(ID)+1. An empty table gives a null MaxID whose text is empty,
                // so the first message gets ID 1; with existing IDs 3 and 7 the new ID is 8.
                int ID = 0;
                string sql = string.Format("select max(ID) as MaxID from MESSAGETBL");
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (string.IsNullOrEmpty(dt.Rows[0]["MaxID"].ToString()))
                    {
                        ID = 1;
                    }
                    else
                    {
                        ID = Convert.ToInt32(dt.Rows[0]["MaxID"]) + 1;
                    }
                }
                else
                    ID = 1;
                // These assignments overwrite the caller's object, so after the call msg carries
                // the stored ID, type and flags. ZT '0' makes the message show up in
                // UsersUnReadMsg for its receiver.
                msg.ID = ID;
                msg.MSGTYPE = MelveTec.Communication.MessageType.CitySendCitizen.ToString();
                msg.SENDHIS = "0";
                msg.RECEIVEHIS = "0";
                msg.ZT = "0";
                // COMETIME comes from the current clock as yyyy-MM-dd HH:mm:ss, not from
                // msg.COMETIME. Text fields pass through EscapeSql, which doubles single quotes.
                sql = string.Format("insert into MESSAGETBL(ID,SEND,RECEIVE,MESSAGE,COMEFROM,COMETIME,ZT,MSGTYPE,SENDHIS,RECEIVEHIS) values({0},'{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')",
                    msg.ID, EscapeSql(msg.SEND), EscapeSql(msg.RECEIVE), EscapeSql(msg.MESSAGE), EscapeSql(msg.COMEFROM), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), msg.ZT, msg.MSGTYPE, msg.SENDHIS, msg.RECEIVEHIS);
                if (DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql) > 0)
                {
                    rnt.success = true;
                    rnt.msg = "发送消息成功";
                }
                else
                {
                    rnt.success = false;
                    rnt.msg = "发送消息失败";
                }
            }
            catch (Exception ex)
            {
                rnt.msg = ex.Message;
                rnt.success = false;
            }
            return rnt;
        }

        //用户的历史消息
        public List<UserMessage> UsersHistoryMsg(int userID1, int userID2)
        {
            // Returns every message between the two users in either direction, oldest first.
            // Because SEND and RECEIVE are each matched against both IDs, messages a user
            // addressed to themselves are included too, and passing the same ID twice returns only
            // that user's self-addressed messages. Exceptions are swallowed as in UsersUnReadMsg.
            List<UserMessage> userMsg = new List<UserMessage>();
            try
            {
                string sql = string.Format("select * from MESSAGETBL where (SEND ='{0}' or SEND='{1}') and (RECEIVE ='{0}' or RECEIVE='{1}') order by COMETIME", userID1, userID2);
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        UserMessage tempMsg = new UserMessage();

                        tempMsg.ID = Convert.ToInt32(dt.Rows[i]["ID"].ToString());
                        tempMsg.SEND = dt.Rows[i]["SEND"].ToString();
                        tempMsg.RECEIVE = dt.Rows[i]["RECEIVE"].ToString();
                        tempMsg.MESSAGE = dt.Rows[i]["MESSAGE"].ToString();
                        tempMsg.COMEFROM = dt.Rows[i]["COMEFROM"].ToString();
                        tempMsg.COMETIME = dt.Rows[i]["COMETIME"].ToString();
                        tempMsg.ZT = dt.Rows[i]["ZT"].ToString();
                        tempMsg.MSGTYPE = dt.Rows[i]["MSGTYPE"].ToString();
                        tempMsg.SENDHIS = dt.Rows[i]["SENDHIS"].ToString();
                        tempMsg.RECEIVEHIS = dt.Rows[i]["RECEIVEHIS"].ToString();
                        userMsg.Add(tempMsg);
                    }

                }
            }
            catch
            {
            }
            return userMsg;
        }

        //获取所有用户
        public UserContactListResult UserContactList()
        {
            // Builds the contact tree in two queries. First, every FLOW_GROUPS row whose 编码 starts
            // with '1-' becomes a department. Then every user linked to such a group through
            // FLOW_USER_ROLE is placed under the department with the same 机构ID. With no
            // departments, the second query is not run.
            UserContactListResult listResult = new UserContactListResult();
            try
            {
                string sql = string.Format("select * from FLOW_GROUPS where 编码 like '1-%'");
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        UserDepartment tempDepart = new UserDepartment();
                        tempDepart.DepartID = Convert.ToInt32(dt.Rows[i]["机构ID"].ToString());
                        tempDepart.DepartName = dt.Rows[i]["名称"].ToString();
                        tempDepart.DepartType = dt.Rows[i]["类型"].ToString();
                        tempDepart.DepartCode = dt.Rows[i]["编码"].ToString();
                        tempDepart.DepartDescrip = dt.Rows[i]["描述"].ToString();
                        tempDepart.DepartLevel = dt.Rows[i]["级别"].ToString();
                        tempDepart.DepartManagerID = dt.Rows[i]["主管人"].ToString();
                        listResult.UserDepartmentList.Add(tempDepart);
                    }

                    //查询所有机构下的用户
                    sql = string.Format("select a.*,c.*,c.名称 as 用户名称 from FLOW_GROUPS a,FLOW_USER_ROLE b,(select e.*,"
                        + "(case when f.STATE ='1' then '1' else '0' end) as LINE from FLOW_USERS e left join PATROLMAN f on e.用户ID=f.USERID) c where a.机构ID=b.机构ID and b.用户ID=c.用户ID and a.编码 like '1-%' ");
                    // LINE is '1' only when the user has a PATROLMAN row with STATE '1'; the left
                    // join gives '0' to users with no PATROLMAN row. A user in several qualifying
                    // groups has one row per group, so they appear and are counted under each of
                    // them.
                    dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Each department is compared against every user row, and its counters
                        // grow as matches are found; its totals are then added to the overall
                        // ones. Example: two departments with 3 and 2 users, one online in each,
                        // give ContactTotalNum 5 and ContactOnlineNum 2.
                        for (int i = 0; i < listResult.UserDepartmentList.Count; i++)
                        {
                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                if (listResult.UserDepartmentList.ElementAt(i).DepartID == Convert.ToInt32(dt.Rows[j]["机构ID"].ToString()))
                                {
                                    UserContactInfo tempInfo = new UserContactInfo();
                                    tempInfo.UserID = Convert.ToInt32(dt.Rows[j]["用户ID"].ToString());
                                    tempInfo.UserName = dt.Rows[j]["用户名称"].ToString();
                                    tempInfo.LoginName = dt.Rows[j]["工号"].ToString();
                                    tempInfo.IsOnline = dt.Rows[j]["LINE"].ToString();
                                    listResult.UserDepartmentList.ElementAt(i).DepartTotalNum++;
                                    if (tempInfo.IsOnline == "1")
                                        listResult.UserDepartmentList.ElementAt(i).DepartOnlineNum++;
                                    listResult.UserDepartmentList.ElementAt(i).DepartUsers.Add(tempInfo);
                                }
                            }
                            listResult.ContactOnlineNum += listResult.UserDepartmentList.ElementAt(i).DepartOnlineNum;
                            listResult.ContactTotalNum += listResult.UserDepartmentList.ElementAt(i).DepartTotalNum;
                        }
                    }
                }
            }
            catch
            {
            }
            // After an exception this is the partly filled result, for example departments without
            // their users.
            return listResult;
        }

        //修改密码
        public Rnt UserChangePassword(string userID, string oldPassWord, string newPassWord)
        {
            // The password changes only when the old one matches. Both passwords are hashed with
            // EncryptHelper.SHA_EncryptHash and compared as hashes, and the update repeats the
            // old-hash match in its WHERE clause.
            Rnt rnt = new Rnt();
            try
            {

                // A non-numeric userID makes Convert.ToInt32 throw in the query below; it ends in
                // the catch with the exception message.
                oldPassWord = EncryptHelper.SHA_EncryptHash(oldPassWord);
                newPassWord = EncryptHelper.SHA_EncryptHash(newPassWord);

                //获取对应记录数
                string sql = string.Format("select * from FLOW_USERS where 用户ID={0} and PASSWORD='{1}'", Convert.ToInt32(userID), EscapeSql(oldPassWord));
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                // No matching row means the current password is wrong. This is reported with its
                // own message, distinct from an update that changed nothing.
                if (dt != null && dt.Rows.Count >= 1)
                {
                    //修改密码
                    sql = string.Format("update FLOW_USERS set PASSWORD='{0}' where 用户ID={1} and PASSWORD='{2}'", EscapeSql(newPassWord), Convert.ToInt32(userID), EscapeSql(oldPassWord));
                    int num = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
                    if (num > 0)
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
        /// Checks a login by matching 工号 and the SHA hash of password, but only for users whose
        /// role links them to a group of 类型 1. It fills userObject.userInfo and sets success.
        /// Single quotes are stripped from userName inside the SQL, while LoginName keeps the name
        /// as given.
        /// </summary>
        public bool CheckUserInfo(UserObject userObject, string userName, string password)
        {
            try
            {
                string pass = EncryptHelper.SHA_EncryptHash(password);
                string sql = "select t1.用户ID,t1.名称,t2.名称,t2.编码,t2.级别 from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID=t3.机构ID and t2.类型=1 and t1.password='" + pass + "' and 工号 = '" + userName.Replace("'", "") + "'";
                // sql2 has no 类型 filter, so Role lists every group the user belongs to, not only
                // those that admitted the login.
                string sql2 = "select t2.名称 from FLOW_USERS t1, FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID = t3.机构ID and 工号 = '" + userName.Replace("'", "") + "'";
                // userInfo is replaced and LoginName set before the check, so a failed login still
                // leaves a new UserInfo holding only LoginName.
                userObject.userInfo = new UserInfo();
                userObject.userInfo.LoginName = userName;
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt.Rows.Count >= 1)
                {
                    // When several rows match, each one overwrites the previous, so the values of
                    // the last row are kept.
                    foreach (DataRow dr in dt.Rows)
                    {
                        userObject.userInfo.UserID = dr[0].ToString();
                        userObject.userInfo.TrueName = dr[1].ToString();
                        userObject.userInfo.DepartName = dr[2].ToString();
                        userObject.userInfo.DepartCode = dr[3].ToString();
                        userObject.userInfo.Level = dr[4].ToString();
                    }
                }
                else
                {
                    userObject.success = false;
                    userObject.msg = "用户名或密码错误";
                    return false;
                }
                DataTable dt2 = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql2);
                // Every row found by sql also satisfies sql2, so after a successful check at least
                // one name is appended. The names are joined with commas and the trailing comma is
                // trimmed: groups A and B give "A,B".
                foreach (DataRow dr in dt2.Rows)
                {
                    userObject.userInfo.Role += dr[0].ToString() + ",";
                }
                userObject.userInfo.Role = userObject.userInfo.Role.TrimEnd(',');
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = ex.ToString();
                return false;
            }
            userObject.success = true;
            return userObject.success;
        }

        /// <summary>
        /// When BaseConfig.RequestToken is set, this reuses the token in the shared
        /// TokenTool.TokenList with the same IP and login name and refreshes its LastTime.
        /// Otherwise it creates a token from a new GUID with the dashes removed (32 hex characters)
        /// and adds it. When tokens are off, userObject.token is left unchanged and the method
        /// returns true.
        /// </summary>
        public bool GetUserToken(UserObject userObject, string userName, string ip)
        {
            try
            {
                if (BaseConfig.RequestToken)
                {
                    Token token = TokenTool.TokenList.Find(delegate(Token t)
                    {
                        return t.IP == ip && t.LoginName == userName;
                    });
                    if (token == null)
                    {
                        userObject.token = Guid.NewGuid().ToString().Replace("-", "");
                        TokenTool.TokenList.Add(new Token(DateTime.Now, userObject.token, userName, ip));
                    }
                    else
                    {
                        userObject.token = token.token;
                        token.LastTime = DateTime.Now;
                    }
                }
            }
            catch (Exception ex)
            {
                userObject.msg = ex.ToString();
                // The assignment also yields the returned value, so failure both sets success
                // false and returns false.
                return userObject.success = false;
            }
            return true;
        }
        /// <summary>
        /// Builds a two-level menu for userObject.userInfo.UserID, so userInfo must already be
        /// filled. dtAllNode holds the top-level nodes (PARENTID -1, excluding '系统管理'), and
        /// dtPartNode holds the nodes this user may see.
        /// </summary>
        public bool GetUserMenuList(UserObject userObject)
        {
            string sqlAllNode = "";
            string sqlPartNode = "";
            DataTable dtAllNode = new DataTable();
            DataTable dtPartNode = new DataTable();
            string userId = userObject.userInfo.UserID;
            try
            {
                /* 全国版   所有一级菜单                   */
                sqlAllNode = @"select NODEID,NODENAME,PARENTID,PAGEURL,DEFAULTIMGURL,ORDERID from SYSMENUTREE 
                    where PARENTID = -1 and NODENAME <> '系统管理' order by ORDERID, NODEID";
                /*和权限相关的二级菜单，以及一级菜单--除去系统管理    */
                sqlPartNode = @"select distinct t1.NODEID,t1.NODENAME,t1.PARENTID,t1.PAGEURL,t1.DEFAULTIMGURL,t1.ORDERID 
                    from SYSMENUTREE t1,SYSPURVIEW t2 
                    where t1.NODEID = t2.RESID and (( t2.ROLECODE in (

                    select t3.编码 
                    from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3
                    where t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID 
                    and t1.用户ID = " + userId + @"

                    ) and t2.ROLETYPE = 1)
                    or ( t2.ROLETYPE = 2 and t2.ROLECODE = " + userId + @") 
                    ) 
                    order by t1.ORDERID, t1.NODEID";

                //Admin  所有菜单
                if (IsAdmin(userId))
                {
                    // For an admin the top-level set is the same, but dtPartNode becomes the whole
                    // SYSMENUTREE, so every child of every listed top-level node is shown.
                    sqlAllNode = @"select distinct t1.NODEID,t1.NODENAME,t1.PARENTID,t1.PAGEURL,t1.DEFAULTIMGURL,t1.ORDERID 
                        from SYSMENUTREE t1 
                        where t1.PARENTID = -1 and t1.NODENAME <> '系统管理' 
                        order by t1.ORDERID, t1.NODEID";
                    sqlPartNode = @"select distinct t1.NODEID,t1.NODENAME,t1.PARENTID,t1.PAGEURL,t1.DEFAULTIMGURL,t1.ORDERID 
                        from SYSMENUTREE t1 
                        order by t1.ORDERID, t1.NODEID";

                }
                // For other users, dtPartNode holds the nodes that SYSPURVIEW grants either to the
                // 编码 of one of the user's groups (ROLETYPE 1) or directly to the user ID (ROLETYPE
                // 2).
                dtAllNode = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlAllNode);
                dtPartNode = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlPartNode);
            }
            catch (Exception ex)
            {
                userObject.success = false;
                userObject.msg = ex.ToString();
                return false;
            }
            // If no permitted nodes are found at all, this counts as failure, and
            // userObject.menuList is left untouched.
            if (dtPartNode.Rows.Count > 0)
            {
                userObject.menuList = new List<MenuNode>();
                DataRow[] rows = dtAllNode.Select();
                for (int i = 0; i < rows.Length; i++)
                {
                    string menuID = rows[i]["NODEID"].ToString();
                    // Picks the permitted rows that are this top-level node or its direct
                    // children, ordered by ORDERID. A top-level node with none of them is left
                    // out, and it is shown as soon as one child is permitted, even if the node
                    // itself is not.
                    DataRow[] childRows = dtPartNode.Select("PARENTID = " + menuID + " or NODEID=" + menuID, "ORDERID asc");
                    if (childRows.Length == 0) continue;
                    MenuNode menu = new MenuNode();
                    menu.menuID = rows[i]["NODEID"].ToString();
                    menu.menuName = rows[i]["NODENAME"].ToString();
                    menu.icon = rows[i]["DEFAULTIMGURL"].ToString();
                    menu.url = rows[i]["PAGEURL"].ToString();
                    menu.indexOrder = rows[i]["ORDERID"].ToString();
                    // A node whose only match is itself gets no children list. Otherwise its own
                    // row is skipped and each permitted child is added. Example: node 5 permitted
                    // with children 12 and 13 gives menu 5 with two children.
                    if (!(childRows.Length == 1 && childRows[0]["NODEID"].ToString() == menuID))
                    {
                        menu.children = new List<MenuNode>();
                        for (int j = 0; j < childRows.Length; j++)
                        {
                            if (childRows[j]["NODEID"].ToString() == menuID)
                                continue;

                            MenuNode child = new MenuNode();
                            child.menuID = childRows[j]["NODEID"].ToString();
                            child.menuName = childRows[j]["NODENAME"].ToString();
                            child.icon = childRows[j]["DEFAULTIMGURL"].ToString();
                            child.url = childRows[j]["PAGEURL"].ToString();
                            child.indexOrder = childRows[j]["ORDERID"].ToString();
                            menu.children.Add(child);
                        }
                    }
                    userObject.menuList.Add(menu);
                }

            }
            else
            {
                userObject.success = false;
                userObject.msg = "获取菜单失败";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断用户是否为Admin
        /// 操作员编码为1-1也算admin
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public bool IsAdmin(string userID)
        {
            // A user counts as admin when any group linked to them through FLOW_USER_ROLE has 编码
            // exactly '1-1'. A null or empty userID returns false before any query, and a user
            // with no groups returns false after it.
            bool isAdmin = false;
            if (userID == null || userID == "")
            {
                return false;
            }
            string sql = "select t1.编码 from FLOW_GROUPS t1,FLOW_USER_ROLE t2 where t1.机构ID=t2.机构ID and t2.用户ID = " + userID;
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["编码"].ToString() == "1-1")
                    {
                        isAdmin = true;
                        return isAdmin;
                    }
                }
            }
            return isAdmin;
        }

        /// <summary>
        /// 按List<MenuFigure>查询数量
        /// </summary>
        /// <param name="list">首页图表列表</param>
        /// <returns></returns>
        public List<MenuFigure> MenuFigureList(List<MenuFigure> list)
        {
            // Runs each item's Sentence as a query, stores the first column of the first row as
            // Count, then clears Sentence, so the returned items carry only counts. An exception
            // here, for example a query with no rows, reaches the caller, and the items before it
            // stay updated.
            foreach (MenuFigure item in list)
            {
                item.Count = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(item.Sentence).Rows[0][0].ToString();
                item.Sentence = "";
            }
            return list;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal. Null stays
        /// null, which string.Format writes as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
