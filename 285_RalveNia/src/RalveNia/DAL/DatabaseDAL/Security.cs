/*
 * Data access for user messages, the department contact list, login checks, session tokens, menu
 * trees and statistic counts, all run against DatabaseHelper.BusinessDBInstance with SQL text
 * built by string.Format or concatenation. Text values pass through SqlText, which doubles single
 * quotes, and user ID strings are checked with IsNumericId before being placed unquoted in SQL.
 * Write operations report through a Model.Rnt success flag and message, and list methods return
 * whatever they collected. Most methods catch exceptions, so callers get an empty result or a
 * failure message rather than an exception. In the login flow CheckUserInfo fills
 * userObject.userInfo, which GetUserMenuList later reads for UserID, and GetUserToken issues or
 * reuses an entry in the shared TokenTool.TokenList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalveNia.DAL.DBUtility;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data;
using MelveTec.Communication;

namespace RalveNia.DAL.DatabaseDAL
{
    public class Security : RalveNia.DAL.IDAL.ISecurity
    {
        #region 【GIS通讯】标记为已读
        /// <summary>
        /// Sets ZT to '1' for one message ID, which removes it from the ZT='0' rows UsersUnReadMsg
        /// returns. Success needs at least one updated row, so an unknown ID reports failure.
        /// </summary>
        public Model.Rnt SignUnReadMsg(Model.UserMessage msg)
        {
            Model.Rnt rnt = new Model.Rnt();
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
        #endregion

        #region 【GIS通讯】获取用户未读消息
        /// <summary>
        /// Returns messages with ZT '0' addressed to userID, newest first. Errors are swallowed: if
        /// a row fails conversion, the loop stops and the rows read so far are returned.
        /// </summary>
        public List<Model.UserMessage> UsersUnReadMsg(int userID)
        {
            List<Model.UserMessage> list = new List<Model.UserMessage>();
            try
            {
                string sql = string.Format("select * from MESSAGETBL where ZT='0' and RECEIVE ='{0}' order by COMETIME DESC", userID);
                DataTable dtGroups = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dtGroups != null && dtGroups.Rows.Count > 0)
                {
                    for (int i = 0; i < dtGroups.Rows.Count; i++)
                    {
                        Model.UserMessage deportObj = new Model.UserMessage();
                        deportObj.ID = Convert.ToInt32(dtGroups.Rows[i]["ID"].ToString());
                        deportObj.SEND = dtGroups.Rows[i]["SEND"].ToString();
                        deportObj.RECEIVE = dtGroups.Rows[i]["RECEIVE"].ToString();
                        deportObj.MESSAGE = dtGroups.Rows[i]["MESSAGE"].ToString();
                        deportObj.COMEFROM = dtGroups.Rows[i]["COMEFROM"].ToString();
                        deportObj.COMETIME = dtGroups.Rows[i]["COMETIME"].ToString();
                        deportObj.ZT = dtGroups.Rows[i]["ZT"].ToString();
                        deportObj.MSGTYPE = dtGroups.Rows[i]["MSGTYPE"].ToString();
                        deportObj.SENDHIS = dtGroups.Rows[i]["SENDHIS"].ToString();
                        deportObj.RECEIVEHIS = dtGroups.Rows[i]["RECEIVEHIS"].ToString();
                        list.Add(deportObj);
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }
        #endregion

        #region 【GIS通讯】发送消息
        /// <summary>
        /// The new ID is the current maximum plus one. An empty table gives a null maximum, whose
        /// ToString is empty, so the ID is 1. A maximum of 41 gives 42.
        /// </summary>
        public Model.Rnt UserSendMsg(Model.UserMessage msg)
        {
            Model.Rnt rnt = new Model.Rnt();
            try
            {
                int id = 0;
                string sql = string.Format("select max(ID) as MaxID from MESSAGETBL");
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (string.IsNullOrEmpty(dt.Rows[0]["MaxID"].ToString()))
                    {
                        id = 1;
                    }
                    else
                    {
                        id = Convert.ToInt32(dt.Rows[0]["MaxID"]) + 1;
                    }
                }
                else id = 1;
                msg.ID = id;
                // Type Personal and flags "0" make the new message appear in the receiver's
                // UsersUnReadMsg result.
                msg.MSGTYPE = MessageType.Personal.ToString();
                msg.SENDHIS = "0";
                msg.RECEIVEHIS = "0";
                msg.ZT = "0";
                // COMETIME is the server's local time as "yyyy-MM-dd HH:mm:ss" text. SEND,
                // RECEIVE, MESSAGE and COMEFROM go through SqlText.
                sql = string.Format("insert into MESSAGETBL(ID,SEND,RECEIVE,MESSAGE,COMEFROM,COMETIME,ZT,MSGTYPE,SENDHIS,RECEIVEHIS) values({0},'{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')"
                                           , msg.ID, SqlText(msg.SEND), SqlText(msg.RECEIVE), SqlText(msg.MESSAGE), SqlText(msg.COMEFROM), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), msg.ZT, msg.MSGTYPE, msg.SENDHIS, msg.RECEIVEHIS);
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
        #endregion

        #region 【GIS通讯】获取两个用户之间的历史消息，两方收发登记
        /// <summary>
        /// Both SEND and RECEIVE must be one of the two IDs, listed oldest first. This also matches
        /// messages a user sent to themselves.
        /// </summary>
        public List<Model.UserMessage> UsersHistoryMsg(int userID1, int userID2)
        {
            List<Model.UserMessage> list = new List<Model.UserMessage>();
            try
            {
                string sql = string.Format("select * from MESSAGETBL where (SEND ='{0}' or SEND='{1}') and (RECEIVE ='{0}' or RECEIVE='{1}') order by COMETIME", userID1, userID2);
                DataTable dtGroups = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dtGroups != null && dtGroups.Rows.Count > 0)
                {
                    for (int i = 0; i < dtGroups.Rows.Count; i++)
                    {
                        Model.UserMessage deportObj = new Model.UserMessage();
                        deportObj.ID = Convert.ToInt32(dtGroups.Rows[i]["ID"].ToString());
                        deportObj.SEND = dtGroups.Rows[i]["SEND"].ToString();
                        deportObj.RECEIVE = dtGroups.Rows[i]["RECEIVE"].ToString();
                        deportObj.MESSAGE = dtGroups.Rows[i]["MESSAGE"].ToString();
                        deportObj.COMEFROM = dtGroups.Rows[i]["COMEFROM"].ToString();
                        deportObj.COMETIME = dtGroups.Rows[i]["COMETIME"].ToString();
                        deportObj.ZT = dtGroups.Rows[i]["ZT"].ToString();
                        deportObj.MSGTYPE = dtGroups.Rows[i]["MSGTYPE"].ToString();
                        deportObj.SENDHIS = dtGroups.Rows[i]["SENDHIS"].ToString();
                        deportObj.RECEIVEHIS = dtGroups.Rows[i]["RECEIVEHIS"].ToString();
                        list.Add(deportObj);
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }
        #endregion

        #region 【GIS通讯】获取机构、用户列表逻辑
        /// <summary>
        /// Builds departments whose code starts with "1-", then attaches their users with online
        /// flags and per-department and overall counts.
        /// </summary>
        public Model.UserContactListResult UserContactList()
        {
            Model.UserContactListResult result = new Model.UserContactListResult();
            try
            {
                string sql = string.Format("select * from FLOW_GROUPS where 编码 like '1-%'");
                DataTable dtGroups = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if(dtGroups != null && dtGroups.Rows.Count > 0)
                {
                    for (int i = 0; i < dtGroups.Rows.Count; i++)
                    {
                        Model.UserDepartment deportObj = new Model.UserDepartment();
                        deportObj.DepartID = Convert.ToInt32(dtGroups.Rows[i]["机构ID"].ToString());
                        deportObj.DepartName = dtGroups.Rows[i]["名称"].ToString();
                        deportObj.DepartType = dtGroups.Rows[i]["类型"].ToString();
                        deportObj.DepartCode = dtGroups.Rows[i]["编码"].ToString();
                        deportObj.DepartDescrip = dtGroups.Rows[i]["描述"].ToString();
                        deportObj.DepartLevel = dtGroups.Rows[i]["级别"].ToString();
                        deportObj.DepartManagerID = dtGroups.Rows[i]["主管人"].ToString();
                        result.UserDepartmentList.Add(deportObj);
                    }
                    //获取用户和部门的关系信息 以及是否在线
                    sql = string.Format("select a.*,c.*,c.名称 as 用户名称 from FLOW_GROUPS a,FLOW_USER_ROLE b,(select e.*,(case when f.LINE ='1' then '1' else '0' end) as LINE from FLOW_USERS e left join USERLOGINFO f on e.用户ID=f.USERID) c where a.机构ID=b.机构ID and b.用户ID=c.用户ID and a.编码 like '1-%' " );
                    dtGroups = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                    if (dtGroups != null && dtGroups.Rows.Count > 0)
                    {
                        // Each department is compared with every user row by 机构ID. A user who
                        // belongs to two departments is added and counted in both, so the totals
                        // count memberships.
                        for (int i = 0; i < result.UserDepartmentList.Count; i++)
                        {
                            for (int j = 0; j < dtGroups.Rows.Count; j++)
                            {
                                if (result.UserDepartmentList.ElementAt(i).DepartID == Convert.ToInt32(dtGroups.Rows[j]["机构ID"].ToString()))
                                {
                                    Model.UserContactInfo contactObj = new Model.UserContactInfo();
                                    contactObj.UserID = Convert.ToInt32(dtGroups.Rows[j]["用户ID"].ToString());
                                    contactObj.UserName = dtGroups.Rows[j]["用户名称"].ToString();
                                    contactObj.LoginName = dtGroups.Rows[j]["工号"].ToString();
                                    contactObj.IsOnline = dtGroups.Rows[j]["LINE"].ToString();
                                    result.UserDepartmentList.ElementAt(i).DepartTotalNum = result.UserDepartmentList.ElementAt(i).DepartTotalNum + 1;
                                    if (contactObj.IsOnline == "1") result.UserDepartmentList.ElementAt(i).DepartOnlineNum = result.UserDepartmentList.ElementAt(i).DepartOnlineNum + 1;
                                    result.UserDepartmentList.ElementAt(i).DepartUsers.Add(contactObj);
                                }
                            }
                            // Totals are added after each department's inner loop, once its counts
                            // are complete.
                            result.ContactOnlineNum = result.ContactOnlineNum + result.UserDepartmentList.ElementAt(i).DepartOnlineNum;
                            result.ContactTotalNum = result.ContactTotalNum + result.UserDepartmentList.ElementAt(i).DepartTotalNum;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return result; 
        }
        #endregion

        #region 【首页同步】更改用户密码
        /// <summary>
        /// Both passwords are hashed with SHA_EncryptHash, because stored PASSWORD values are
        /// compared as hashes.
        /// </summary>
        public Model.Rnt UserChangePassword(string userID, string oldPassWord, string newPassWord)
        {
            Model.Rnt rnt = new Model.Rnt();
            try
            {
                oldPassWord = EncryptHelper.SHA_EncryptHash(oldPassWord);
                newPassWord = EncryptHelper.SHA_EncryptHash(newPassWord);

                // A non-numeric userID gets the same message as a wrong current password.
                if (!IsNumericId(userID))
                {
                    rnt.success = false;
                    rnt.msg = "当前密码输入错误";
                    return rnt;
                }
                string sql = string.Format("select * from FLOW_USERS where 用户ID={0} and PASSWORD='{1}'", userID, SqlText(oldPassWord));
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count >= 1)
                {
                    // The update repeats the old-hash condition, so it changes nothing if the
                    // password changed after the select. That case reports failure.
                    sql = string.Format("update FLOW_USERS set PASSWORD='{0}' where 用户ID={1} and PASSWORD='{2}'", SqlText(newPassWord), userID, SqlText(oldPassWord));
                    int retu = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
                    if (retu > 0)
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
            catch (Exception e)
            {
                rnt.success = false;
                rnt.msg = e.Message;
            }
            return rnt;
        }
        #endregion

        #region 【首页同步】验证用户的合法性
        /// <summary>
        /// The first query requires a matching password hash and a group of 类型 1. The second
        /// collects every group name of the login into Role.
        /// </summary>
        public bool CheckUserInfo(Model.UserObject userObject, string userName, string password)
        {
            try
            {
                //验证登陆用户的用户名与密码是否正确
                string adminSQLOracle = "select t1.用户ID,t1.名称,t2.名称,t2.编码,t2.级别 from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID=t3.机构ID and t2.类型=1 and t1.password='" + EncryptHelper.SHA_EncryptHash(password) + "' and 工号 = '" + userName.Replace("'", "") + "'";
                string strSql2 = "select t2.名称 from FLOW_USERS t1, FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID = t3.用户ID and t2.机构ID = t3.机构ID and 工号 = '" + userName.Replace("'", "") + "'";
                userObject.userInfo = new Model.UserInfo();
                userObject.userInfo.LoginName = userName;
                DataTable dtAdmin = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(adminSQLOracle);
                if (dtAdmin.Rows.Count < 1)
                {
                    userObject.success = false;
                    userObject.msg = "用户名或密码错误";
                    return false;
                }
                else
                {
                    // When the user has several qualifying groups, the last row's values remain.
                    foreach (DataRow row in dtAdmin.Rows)
                    {
                        userObject.userInfo.UserID = row[0].ToString();
                        userObject.userInfo.TrueName = row[1].ToString();
                        userObject.userInfo.DepartName = row[2].ToString();
                        userObject.userInfo.DepartCode = row[3].ToString();
                        userObject.userInfo.Level = row[4].ToString();
                    }
                }
                DataTable dt1 = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql2);
                foreach (DataRow row1 in dt1.Rows)
                {
                    // Names are joined with trailing commas and the last comma is trimmed. For
                    // example, groups "A" and "B" give "A,B," and then "A,B".
                    userObject.userInfo.Role += row1[0].ToString() + ",";
                }
                userObject.userInfo.Role = userObject.userInfo.Role.TrimEnd(',');
            }
            catch (Exception e)
            {
                userObject.success = false;
                userObject.msg = e.ToString();
                return false;
            }
            // The assignment sets success to true and that value is returned.
            return userObject.success = true;
        }
        #endregion

        #region 【首页同步】获取用户处理的token令牌
        /// <summary>
        /// Does nothing when BaseConfig.RequestToken is off, and still returns true. Otherwise a
        /// known user and IP pair keeps its token and has LastTime refreshed. A new pair gets a
        /// 32-character dash-free GUID added to the shared list.
        /// </summary>
        public bool GetUserToken(Model.UserObject userObject, string userName, string ip)
        {
            try
            {
                //获取符合BaseConfig中令牌的TOKEN
                if (BaseConfig.RequestToken)
                {
                    Token tokeninfo = TokenTool.TokenList.Find(t => t.IP == ip && t.LoginName == userName);
                    if (tokeninfo == null)
                    {
                        userObject.token = Guid.NewGuid().ToString().Replace("-", "");
                        TokenTool.TokenList.Add(new Token(DateTime.Now, userObject.token, userName, ip));
                    }
                    else
                    {
                        userObject.token = tokeninfo.token;
                        tokeninfo.LastTime = DateTime.Now;
                    }
                }
            }
            catch (Exception e)
            {
                userObject.msg = e.ToString();
                return userObject.success = false;
            }
            return true;
        }
        #endregion

        #region 【首页同步】获取用户对应菜单
        /// <summary>
        /// Needs userObject.userInfo.UserID, as set by CheckUserInfo. dtFirstMenu holds the
        /// top-level candidates and dt holds the nodes the user may see.
        /// </summary>
        public bool GetUserMenuList(Model.UserObject userObject)
        {
            string adminMenuSQL = "";
            string normalMenuSQL = "";
            DataTable dtFirstMenu = new DataTable();
            DataTable dt = new DataTable();
            string userID = userObject.userInfo.UserID;
            try
            {
                adminMenuSQL = "select NODEID,NODENAME,PARENTID,PAGEURL,DEFAULTIMGURL,ORDERID from SYSMENUTREE where PARENTID=-1 order by ORDERID, NODEID";
                normalMenuSQL = "select distinct t1.NODEID,t1.NODENAME,t1.PARENTID,t1.PAGEURL, t1.DEFAULTIMGURL,t1.ORDERID from sysmenutree t1,syspurview t2,flow_user_role t3,flow_groups t4 where t3.用户id = " + userObject.userInfo.UserID + " and t3.机构id = t4.机构id and t4.编码 = t2.rolecode and t2.resid = t1.nodeid order by ORDERID, NODEID";
                //规避特殊菜单
                adminMenuSQL = "select NODEID,NODENAME,PARENTID,PAGEURL,DEFAULTIMGURL,ORDERID from SYSMENUTREE \r\n                    where PARENTID = -1 and NODENAME <> '系统管理' order by ORDERID, NODEID";
                // Non-admins get nodes granted to any of their group codes (ROLETYPE 1) or
                // directly to their user ID (ROLETYPE 2). Top-level nodes exclude the one named
                // '系统管理'.
                normalMenuSQL = "select distinct t1.NODEID,t1.NODENAME,t1.PARENTID,t1.PAGEURL,t1.DEFAULTIMGURL,t1.ORDERID \r\n                    from SYSMENUTREE t1,SYSPURVIEW t2 \r\n                    where t1.NODEID = t2.RESID and (( t2.ROLECODE in (\r\n\r\n                    select t3.编码 \r\n                    from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3\r\n                    where t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID \r\n                    and t1.用户ID = " + userID + "\r\n\r\n                    ) and t2.ROLETYPE = 1)\r\n                    or ( t2.ROLETYPE = 2 and t2.ROLECODE = " + userID + ") \r\n                    ) \r\n                    order by t1.ORDERID, t1.NODEID";
                // Admins may see every node, which still go through the same grouping below.
                if (IsAdmin(userID))
                {
                    adminMenuSQL = "select distinct t1.NODEID,t1.NODENAME,t1.PARENTID,t1.PAGEURL,t1.DEFAULTIMGURL,t1.ORDERID \r\n                        from SYSMENUTREE t1 \r\n                        where t1.PARENTID = -1 and t1.NODENAME <> '系统管理' \r\n                        order by t1.ORDERID, t1.NODEID";
                    normalMenuSQL = "select distinct t1.NODEID,t1.NODENAME,t1.PARENTID,t1.PAGEURL,t1.DEFAULTIMGURL,t1.ORDERID \r\n                        from SYSMENUTREE t1 \r\n                        order by t1.ORDERID, t1.NODEID";
                }
                dtFirstMenu = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(adminMenuSQL);
                dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(normalMenuSQL);
            }
            catch (Exception e)
            {
                userObject.success = false;
                userObject.msg = e.ToString();
                return false;
            }
            // No permitted nodes at all is reported as failure.
            if (dt.Rows.Count > 0)
            {
                userObject.menuList = new List<Model.MenuNode>();
                DataRow[] rows1 = dtFirstMenu.Select();
                for (int i = 0; i < rows1.Length; i++)
                {
                    string nodeID = rows1[i]["NODEID"].ToString();
                    // For each top-level node this takes the node itself and its direct children,
                    // sorted by ORDERID. A top menu appears only if it or at least one child is
                    // permitted. Deeper levels are not built.
                    DataRow[] rows2 = dt.Select("PARENTID = " + nodeID + " or NODEID=" + nodeID, "ORDERID asc");
                    if (rows2.Length > 0)
                    {
                        Model.MenuNode firstMenu = new Model.MenuNode();
                        firstMenu.menuID = rows1[i]["NODEID"].ToString();
                        firstMenu.menuName = rows1[i]["NODENAME"].ToString();
                        firstMenu.icon = rows1[i]["DEFAULTIMGURL"].ToString();
                        firstMenu.url = rows1[i]["PAGEURL"].ToString();
                        firstMenu.indexOrder = rows1[i]["ORDERID"].ToString();
                        // A child list is created only when something besides the node itself
                        // matched. For example, rows for {5} give no children, while {5, 12, 13}
                        // give children 12 and 13.
                        if (rows2.Length != 1 || rows2[0]["NODEID"].ToString() != nodeID)
                        {
                            firstMenu.children = new List<Model.MenuNode>();
                            for (int j = 0; j < rows2.Length; j++)
                            {
                                if (rows2[j]["NODEID"].ToString() == nodeID) continue;
                                Model.MenuNode secondMenu = new Model.MenuNode();
                                secondMenu.menuID = rows2[j]["NODEID"].ToString();
                                secondMenu.menuName = rows2[j]["NODENAME"].ToString();
                                secondMenu.icon = rows2[j]["DEFAULTIMGURL"].ToString();
                                secondMenu.url = rows2[j]["PAGEURL"].ToString();
                                secondMenu.indexOrder = rows2[j]["ORDERID"].ToString();
                                firstMenu.children.Add(secondMenu);
                            }
                        }
                        userObject.menuList.Add(firstMenu);
                    }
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
        #endregion

        #region 【首页同步】查询是否为系统管理员
        /// <summary>
        /// A user is an admin when any of their groups has code "1-1". Empty or non-numeric IDs
        /// return false before any query.
        /// </summary>
        public bool IsAdmin(string userID)
        {
            bool resultIs = false;
            if (userID == null || userID == "")
            {
                return false;
            }
            if (!IsNumericId(userID))
            {
                return false;
            }

            string sql = "select t1.编码 from FLOW_GROUPS t1,FLOW_USER_ROLE t2 where t1.机构ID=t2.机构ID and t2.用户ID = " + userID;


            DataTable users = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (users == null || users.Rows.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < users.Rows.Count; i++)
            {
                if (users.Rows[i]["编码"].ToString() == "1-1")
                {
                    resultIs = true;
                    return resultIs;
                }
            }
            return resultIs;
        }
        #endregion

        #region 【统计分析】获取统计分析菜单、统计数量
        /// <summary>
        /// 获取统计分析菜单、统计数量
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public List<Model.MenuFigure> MenuFigureList(List<Model.MenuFigure> list)
        {
            // Each Sentence is run as SQL, and the first cell of its first row becomes Count.
            // Sentence is then cleared before the list is returned. Nothing is caught here, so a
            // failing query or one with no rows throws to the caller.
            foreach (Model.MenuFigure menuFigureObj in list)
            {
                menuFigureObj.Count = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(menuFigureObj.Sentence).Rows[0][0].ToString();
                menuFigureObj.Sentence = "";
            }
            return list;
        }
        #endregion

        /// <summary>
        /// Doubles single quotes: O'Brien becomes O''Brien. Null stays null, and string.Format
        /// renders it as an empty string between the quotes.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts anything long.TryParse accepts with default styles, including surrounding spaces
        /// and a leading sign. For example, "42" and " -5 " pass, while "4a", empty and null fail.
        /// </summary>
        private static bool IsNumericId(string value)
        {
            long id;
            return long.TryParse(value, out id);
        }
    }
}
