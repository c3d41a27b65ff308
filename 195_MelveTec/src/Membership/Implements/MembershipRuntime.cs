/*
 * Implements IMembershipRuntime by forwarding login, logout and online checks to one LoginModule,
 * created in the constructor over the same database handler. LoginModule throws
 * ArgumentNullException on a null handler, so constructing this class with null fails there.
 * GetOnLineInfo combines role membership from UserRoleRelation with the LINE flag that LoginModule
 * keeps in USERLOGINFO.
 */
using System.Collections.Generic;
using ZalraVia.QuickDataBase;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.ORM.Common;
using ZalraVia.UAMServices.Authorize;
using MelveTec.WebSysModule;
using MelveTec.Membership.Config;

namespace MelveTec.Membership.Implements
{
    /// <summary>
    /// 用户信息接口管理器
    /// </summary>
    public class MembershipRuntime : IMembershipRuntime
    {
        private IDataBaseHandler m_handler;
        private LoginModule m_LoginModule;


        public MembershipRuntime(IDataBaseHandler handler)
        {
            m_handler = handler;
            m_LoginModule = new LoginModule(m_handler);
        }


        public void SetAllUserOffline()
        {
            // There is no WHERE clause, so this clears the LINE flag of every USERLOGINFO row. The
            // ATT1 counters are left as they are.
            string sql = "update USERLOGINFO set line = 0 ";
            m_handler.ExecuteNonQuery(sql);
        }

        public UserInfo UserLogin(string UserCode, string purePsw, string loginIP, out string ErrMsg)
        {
            return m_LoginModule.UserLogin(UserCode, purePsw, loginIP, out ErrMsg);
        }

        public void UserLogOut(int UserID, string Mac)
        {
            m_LoginModule.LogOut(UserID, Mac);
        }

        public bool IsUserOnLine(int UserID, string loginIP)
        {
            return m_LoginModule.IsUserOnLine(UserID, loginIP);
        }

        public void SetUserOffLine(int UserID)
        {
            m_LoginModule.SetUserOffLine(UserID);
        }
        public UserInfoPack[] GetOnLineInfo(string RoleCode, bool OnlyOnLine)
        {
            if (string.IsNullOrEmpty(RoleCode))
                RoleCode = "1";//默认为系统管理员

            UserInfoPack[] allusers = new UserRoleRelation(m_handler).GetUsersInRole(RoleCode, true);
            //从组内用户里去除不在线的用户信息
            if (OnlyOnLine)
            {
                if (allusers != null && allusers.Length > 0)
                {
                    LoginModule login = new LoginModule(m_handler);
                    List<UserInfoPack> sinfo = new List<UserInfoPack>();
                    foreach (UserInfoPack pk in allusers)
                    {
                        // The one-argument IsUserOnLine checks LINE only. It does not apply the IP
                        // filter that LoginType can add in the other overload.
                        if (login.IsUserOnLine(pk.UserID))
                            sinfo.Add(pk);
                    }
                    if (sinfo.Count > 0)
                    {
                        return sinfo.ToArray();
                    }
                }

                // With OnlyOnLine set, both an empty role and a role with nobody online return
                // null, never an empty array.
                return null;
            }

            return allusers;
        }



    }
}
