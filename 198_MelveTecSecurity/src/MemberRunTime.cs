/*
 * Provides static calls for online status and login, forwarding them to an IMembershipRuntime that
 * is created on first use from the configured database handler. The two GetOn_OffLineList
 * overloads combine the runtime's user list for a role with per-user checks from a LoginModule.
 * One sorts users into online and offline collections, and the other builds a DataTable of login
 * details. Login, logout and forced-offline calls pass straight through to the runtime.
 */
using System;
using System.Data;
using MelveTec.Membership;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.DbConfiguration;
using ZalraVia.QuickDataBase;
using MelveTec.WebSysModule;
namespace MelveTec.Security
{
    public class MemberRuntime
    {
        /// <summary>
        /// Created on the first call, stored in m_Runtime and reused for all later calls.
        /// </summary>
        private static IMembershipRuntime IRuntimeObj 
        {
            get {
                if (m_Runtime == null)
                {
                    IDataBaseHandler db = DbConfigInfo.Instance.DataBaseContext.Handler;
                    MembershipContext Context = new MembershipContext();
                    m_Runtime = Context.CreateMembershipRuntime(db);
                }
                return m_Runtime;
            }
        }
        private static IMembershipRuntime m_Runtime;

        /// <summary>
        /// Appends to the lists the caller passes in, creating either one when it is null; a list
        /// already made read-only by SetReadOnly makes Add throw NotSupportedException.
        /// </summary>
        public static void GetOn_OffLineList(string RoleCode, ref MemberUserCollection OnlineUserList, ref MemberUserCollection OfflineUserList)
        {
            if (OnlineUserList == null)
                OnlineUserList = new MemberUserCollection();
            if (OfflineUserList == null)
                OfflineUserList = new MemberUserCollection();
            // Passing false asks for every user of the role, not only the online ones, so the loop
            // below can split them.
            UserInfoPack[] Infos = IRuntimeObj.GetOnLineInfo(RoleCode, false);
            if (Infos != null && Infos.Length > 0)
            {
                // Builds a new LoginModule on each call, using the current handler, and it decides
                // each user's status one at a time.
                IDataBaseHandler db = DbConfigInfo.Instance.DataBaseContext.Handler;
                LoginModule login = new LoginModule(db);
                foreach (UserInfoPack info in Infos)
                {
                    if (login.IsUserOnLine(info.UserID))
                        OnlineUserList.Add(new MemberUser(info));
                    else
                        OfflineUserList.Add(new MemberUser(info));
                }
            }
        }

        /// <summary>
        /// 得到子group下面的登录情况 编号，名字，描述，登录信息，登录时间，登录地址
        /// </summary>
        /// <param name="GroupCode">联系Code</param>
        /// <param name="OnlyShowOnLine">持否只显示在线用户 true 是 false 全部用户</param>
        /// <returns>具体在线信息</returns>
        public static DataTable GetOn_OffLineList(string GroupCode, bool OnlyShowOnLine)
        {
            //只处理一层，不用判断向下权限，因为直属用户里只会有WholeUser级别的
            UserInfoPack[] UsersInRole = IRuntimeObj.GetOnLineInfo(GroupCode, OnlyShowOnLine);
            DataTable dt;
            Object[] parms;
            // Returns null when the runtime finds no users; otherwise it returns a table, which
            // can still be empty if no user has login info.
            if (UsersInRole != null && UsersInRole.Length > 0)
            {
                dt = new DataTable();
                dt.Columns.Add("代码");
                dt.Columns.Add("名称");
                dt.Columns.Add("描述");
                dt.Columns.Add("line");
                dt.Columns.Add("LINEDATE");
                dt.Columns.Add("IP");
                IDataBaseHandler db = DbConfigInfo.Instance.DataBaseContext.Handler;
                LoginModule Login = new LoginModule(db);
                foreach (UserInfoPack info in UsersInRole)
                {
                    // Users without a login record are left out of the table rather than given
                    // blank columns.
                    USERLOGINFO tmpLoginInfo = Login.GetUserLOGINFO(info.UserID);
                    //如果没有登录信息，跳过
                    if (null!=tmpLoginInfo)
                    {
                        // The description column receives the login name, and the login date is
                        // stored as text.
                        parms = new Object[] { info.UserID.ToString(), info.UserName, info.LoginName, tmpLoginInfo.LINE, tmpLoginInfo.LINEDATE.ToString(), tmpLoginInfo.IP };
                        dt.Rows.Add(parms);
                    }
                }
                return dt;
            }
            return null;
        }

        /// <summary>
        /// 设定某个用户离线 ID介绍用户编号
        /// </summary>
        /// <param name="UserID">用户ID</param>
        public static void SetUserOffLine(int UserID)
        {
            IRuntimeObj.SetUserOffLine(UserID);
        }

        /// <summary>
        /// 设定所有用户离线
        /// </summary>
        public static void SetAllUserOffline()
        {
            IRuntimeObj.SetAllUserOffline();

        }
        /// <summary>
        /// 检查用户合法性，并返回用户的基本信息
        /// </summary>
        /// <param name="UserCode">要登录的用户名（用户显示名/用户登录名）</param>
        /// <param name="purePsw">要登录的用户密码</param>
        /// <param name="loginIP">登录的IP</param>
        /// <param name="ErrMsg">错误产生后出错原因说明<br/>
        /// "WrongPsw"密码错误<br />
        /// "NotOnlyOneUser"UserCode所指向的用户不是唯一的<br />
        /// "AlreadyLogin"用户已经登录<br />
        /// "USERNOTEXSIT"用户不存在<br />
        /// "USERNOTENABLE"用户被禁用<br />
        /// ""无错误</param>
        /// <returns>UserInfo对象，用户登录成功返回正确的UserInfo对象，如果用户登录失败的话返回一个空指针,并输出一句错误原因</returns>
        public static UserInfo UserLogin(string UserCode, string purePsw, string loginIP, out string ErrMsg)
        {
            return IRuntimeObj.UserLogin(UserCode, purePsw, loginIP, out ErrMsg);
        }

        /// <summary>
        /// 改变用户状态为离线
        /// </summary>
        /// <param name="UserID">用户编号</param>
        /// <param name="Mac">传用户的MacAddress</param>
        public static void UserLogOut(int UserID, string Mac)
        {
            IRuntimeObj.UserLogOut(UserID, Mac);
        }
        /// <summary>
        /// 用户状态是否在线,该用的是单点登录技术
        /// </summary>
        /// <param name="UserID">用户编号</param>
        /// <param name="Addr">在线地址</param>
        /// <returns>true在线 false不在线</returns>
        public static bool IsUserOnline(int UserID, string Addr)
        {
            return IRuntimeObj.IsUserOnLine(UserID, Addr);
        }   
    }
}
