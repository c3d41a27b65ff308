/*
 * Authenticates users against FLOW_USERS and keeps each user's USERLOGINFO row up to date. In that
 * row, LINE is "1" while online, ATT1 counts open sessions and LOADCOUNT counts logins. UserLogin
 * finds the user, and then CreateUserInfoObj checks the admin role, refuses frozen accounts,
 * applies the single-login rule and saves the updated row before returning the UserInfo. LogOut
 * decrements ATT1 and clears LINE only when the last session ends, while SetUserOffLine clears
 * LINE directly. IsUserOnLine reads LINE back.
 */
using System;
using System.Collections.Generic;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
using ZalraVia.Commons.Security;
using MelveTec.WebSysModule;
using ZalraVia.QuickDataBase.Feature;

namespace MelveTec.Membership
{
    //用户登录
    public class LoginModule
    {
        private IDataBaseHandler m_handler = null;
        public LoginModule(IDataBaseHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException();

            this.m_handler = handler;
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="UserCode">用户</param>
        /// <param name="purePsw">明文密码</param>
        /// <returns>验证成功返回UserInfo，失败返回null</returns>
        public UserInfo UserLogin(string UserCode, string purePsw, string loginIP, out string ErrMsg)
        {
            // Preset so that every early null return carries the mismatch message.
            // CreateUserInfoObj replaces it with null on success, or with its own message on
            // failure.
            ErrMsg = Resource.UserNameAndPassNoMatch;

            if (string.IsNullOrEmpty(UserCode))
                return null;

            FLOW_USERS user = new FLOW_USERS();
            // A null password switches to lookup by numeric user ID alone, so UserCode must parse
            // as Int32 or Convert.ToInt32 throws. An empty password still takes the hash path.
            if (purePsw == null)
            {
                user.YongHuID = Convert.ToInt32(UserCode);
            }
            else
            {
                user.GongHao = UserCode;
                // The lookup matches the stored column against this hash, so PASSWORD rows must
                // hold SHA_EncryptHash output.
                user.PASSWORD = EncryptUtils.SHA_EncryptHash(purePsw);
            }

            DAO4FLOW_USERS daouser = new DAO4FLOW_USERS(user, m_handler);
            FLOW_USERS fuser = daouser.GetOne();
            if (fuser != null)
            {
                UserInfo info = CreateUserInfoObj(fuser, loginIP, out ErrMsg);
                return info;
            }

            return null;
        }

        private UserInfo CreateUserInfoObj(FLOW_USERS fuser, string loginIP, out string ErrMsg)
        {
            ErrMsg = null;

            if (fuser == null)
                throw new ArgumentNullException("fuser");

            UserInfo info = new UserInfo();
            info.m_LoginName = fuser.GongHao;
            info.m_EncryptPsw = fuser.PASSWORD;
            info.m_LoginTime = System.DateTime.Now;

            info.UserID = fuser.YongHuID.ToString();
            info.m_GroupCode = Convert.ToInt32(fuser.YongHuID);
            info.m_TrueName = fuser.MingCheng;

            //1.判断是否是管理员
            string adminRoleCode = MelveTec.Membership.Config.AuthConfig.AdminRoleCode;
            // Computed before the frozen check because it is needed later to let admins past the
            // single-login rule.
            info.m_IsAdmin = new UserRoleRelation(m_handler).IsUserInRole(info.m_GroupCode, adminRoleCode);

            //2.判断是否被冻结
            FLOW_USER_FROZEN frozen = new FLOW_USER_FROZEN();
            frozen.USERID =Convert.ToInt32(fuser.YongHuID);
            DAO4FLOW_USER_FROZEN dao_frozen = new DAO4FLOW_USER_FROZEN(frozen,m_handler);
            // Any row for this user refuses the login before USERLOGINFO is touched, so a frozen
            // attempt changes no counters.
            List<FLOW_USER_FROZEN> frozenList = dao_frozen.GetArrayList();
            if (frozenList != null && frozenList.Count>0)
            {
                ErrMsg = "帐号已被冻结,请与管理员联系";
                return null;
            }


            USERLOGINFO userloginfo = new USERLOGINFO();
            userloginfo.USERID = fuser.YongHuID;

            DAO4USERLOGINFO daouserloginfo = new DAO4USERLOGINFO(userloginfo, m_handler);
            USERLOGINFO loginfo = daouserloginfo.GetOne();
            // With LoginType 0, a user already marked online from a different IP is refused unless
            // they are an admin. The same IP, or any other LoginType, goes on to update the row.
            if (loginfo != null)
            {
                //1.判断当前账号是否已经登录过
                if (MelveTec.Membership.Config.AuthConfig.LoginType == 0 && loginfo.LINE == "1" && loginfo.IP != loginIP)
                {
                    if (!info.m_IsAdmin)
                    {
                        ErrMsg = Resource.UserOnLine;
                        return null;
                    }
                }
            }
            else
            {
                // This is the user's first login: a new row is built here and Save writes it.
                loginfo = new USERLOGINFO();
                loginfo.USERID = Convert.ToInt32(info.UserID);
            }

            loginfo.IP = loginIP;
            // Coming from offline, ATT1 restarts at 1; if already online, it grows by one, so "2"
            // becomes "3". LOADCOUNT rises by one on both paths, so 0 gives 1 and 5 gives 6.
            if (loginfo.LINE != "1")
            {
                loginfo.LINEDATE = System.DateTime.Now;
                loginfo.LINE = "1";
                int att1 = 1;
                loginfo.ATT1 = att1.ToString();
                //重新激活的默认为0的登录人员
                int att2 = loginfo.LOADCOUNT == 0 ? 1 : (Convert.ToInt32(loginfo.LOADCOUNT) + 1);
                loginfo.LOADCOUNT = att2;
            }
            else
            {
                //记录在线人数
                loginfo.LINEDATE = System.DateTime.Now;
                loginfo.LINE = "1";
                int att1 = string.IsNullOrEmpty(loginfo.ATT1) ? 1 : (Convert.ToInt32(loginfo.ATT1) + 1);
                loginfo.ATT1 = att1.ToString();
                //登录次数，如果是空，默认为0的登录，一次
                int att2 = loginfo.LOADCOUNT == 0 ? 1 : (Convert.ToInt32(loginfo.LOADCOUNT) + 1);
                loginfo.LOADCOUNT = att2;
            }

            // SetEntity swaps the lookup instance for the filled row, so Save writes LINE, IP,
            // LINEDATE, ATT1 and LOADCOUNT for this user.
            daouserloginfo.SetEntity(loginfo);
            daouserloginfo.Save();

            info.IsOnline = true;
            info.MAC_Address = loginIP;
            info.m_LoginCount = loginfo.LOADCOUNT;

            return info ;
        }

        /// <summary>
        /// 用户的登录状态，是否在线
        /// </summary>
        public bool IsUserOnLine(int UserId, string loginIP)
        {
            USERLOGINFO items = new MelveTec.DataTblCtrlLayer.USERLOGINFO();
            items.USERID = UserId;
            // With LoginType 1 or more and a non-empty IP, the row must also match that IP, so a
            // session from another address reads as offline. Otherwise only USERID is matched.
            if (MelveTec.Membership.Config.AuthConfig.LoginType >= 1 && loginIP != null && loginIP.Length > 0)
            {
                items.IP = loginIP;
            }
            DAO4USERLOGINFO dao = new DAO4USERLOGINFO(items, m_handler);

            object ret = dao.GetOneField("LINE");
            // A missing row or a NULL column yields an empty string and therefore false.
            string linestate = ret == DBNull.Value || ret == null ? "" : ret.ToString();
            if (linestate == "1")
                return true;

            return false;
        }

        /// <summary>
        /// Ignores IP and LoginType and reads LINE from the user's row; no row means offline.
        /// </summary>
        public bool IsUserOnLine(int UserId)
        {
            USERLOGINFO users = GetUserLOGINFO(UserId);
            if (users != null)
                return users.LINE == "1";

            return false;
        }

        /// <summary>
        /// 将某用户置为离线状态
        /// </summary>
        public void SetUserOffLine(int UserId)
        {
            // Clears LINE without touching ATT1. LogOut returns early when LINE is "0", so that
            // count is not decremented afterwards until a login from offline resets it to 1.
            string sql = "Update USERLOGINFO set line='0' where USERID = " + UserId;
            m_handler.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 注销 记录注销时间 当前人数减一
        /// </summary>
        /// <param name="userId"></param>
        public void LogOut(int userId, string LineMacAddr)
        {
            USERLOGINFO items = new MelveTec.DataTblCtrlLayer.USERLOGINFO();
            items.USERID = userId;
            DAO4USERLOGINFO dao = new DAO4USERLOGINFO(items, m_handler);
            USERLOGINFO loginfo = dao.GetOne();
            if (loginfo != null)
            {
                // The user is already offline, so nothing is written and LSOFFTIME keeps the
                // earlier logout time.
                if (loginfo.LINE == "0")
                    return;
            }
            else
            {
                loginfo = new USERLOGINFO();
                loginfo.USERID = userId;
            }
            int att1 = string.IsNullOrEmpty(loginfo.ATT1) ? 0 : Convert.ToInt32(loginfo.ATT1);
            loginfo.ATT1 = att1 > 0 ? (att1 - 1).ToString() : att1.ToString();

            // Uses the count from before the decrement: "2" becomes "1" and the user stays online,
            // while "1" becomes "0" and the user goes offline. With no row, a new one is saved
            // with ATT1 "0" and LINE "0".
            loginfo.LINE = att1 > 1 ? "1" : "0";
            loginfo.LSOFFTIME = System.DateTime.Now;

            dao.SetEntity(loginfo);
            dao.Save();
        }

        /// <summary>
        /// 获取用户的登录信息对象
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public USERLOGINFO GetUserLOGINFO(int userId)
        {
            USERLOGINFO items = new MelveTec.DataTblCtrlLayer.USERLOGINFO();
            items.USERID = userId;
            DAO4USERLOGINFO dao = new DAO4USERLOGINFO(items, m_handler);
            return dao.GetOne();
        }

    }
}
