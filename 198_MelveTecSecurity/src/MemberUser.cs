/*
 * Holds a member user's fields and converts between them and a UserInfoPack, looking up the user's
 * roles through the configured database handler. The internal constructor copies a pack's values
 * into private fields and keeps the pack itself. ToInfoPack writes any edited fields back into
 * that same pack. Role lookups work only when the object was built from a non-null pack.
 */
using MelveTec.Membership;
using ZalraVia.QuickDataBase;
using ZalraVia.DbConfiguration;

namespace MelveTec.Security
{
    /// <summary>
    /// 成员用户
    /// </summary>
    public class MemberUser
    {
        /// <summary>
        /// Leaves m_UserInfo null, so both role properties return null, UserID stays 0, and
        /// ToInfoPack builds a fresh pack.
        /// </summary>
        public MemberUser()
        {
        }
        /// <summary>
        /// 用户编号
        /// </summary>
        private int m_UserID;
        /// <summary>
        /// 用户名
        /// </summary>
        private string m_UserName;
        /// <summary>
        /// 登录名
        /// </summary>
        private string m_LoginName;
        /// <summary>
        /// 备注
        /// </summary>
        private string m_Remark;
        /// <summary>
        /// 用户密码
        /// </summary>
        private string m_UserPwd;
        /// <summary>
        /// 排列序号
        /// </summary>
        private int m_IndexOrder;

        /// <summary>
        /// 获取用户编号
        /// </summary>
        public int UserID
        {
            // There is no setter, so the ID comes only from the pack passed to the internal
            // constructor.
            get
            {
                return m_UserID;
            }
        }
        /// <summary>
        /// 获取或设置用户名
        /// </summary>
        public string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                m_UserName = value;
            }
        }
        /// <summary>
        /// 获取或设置登录名
        /// </summary>
        public string UserLoginName
        {
            get
            {
                return m_LoginName;
            }
            set
            {
                m_LoginName = value;
            }
        }
        /// <summary>
        /// 获取或设置备注
        /// </summary>
        public string UserRemark
        {
            get
            {
                return m_Remark;
            }
            set
            {
                m_Remark = value;
            }
        }
        /// <summary>
        /// 获取或设置密码
        /// </summary>
        public string UserPwd
        {
            get
            {
                // Holds the pack's EncryptPsw value as it was read, and the setter's value goes
                // back to EncryptPsw unchanged.
                return m_UserPwd;
            }
            set
            {
                m_UserPwd = value;
            }
        }
        /// <summary>
        /// 获取或设置排列序号
        /// </summary>
        public int UserIndexOrder
        {
            get
            {
                return m_IndexOrder;
            }
            set
            {
                m_IndexOrder = value;
            }
        }

        /// <summary>
        /// 用户角色编码集合
        /// </summary>
        public string[] RoleCodeArray
        {
            get
            {
                // Roles exist only for a user loaded from a pack. Each read runs a new query by
                // UserID with GROUPUSER_TYPE.DEFAULT, and nothing is cached.
                if (m_UserInfo != null)
                {
                    IDataBaseHandler db = DbConfigInfo.Instance.DataBaseContext.Handler;
                    string[] roles = new UserRoleRelation(db).GetUserRoles(this.UserID, GROUPUSER_TYPE.DEFAULT);
                    return roles;
                }
                else return null;
            }
        }

        /// <summary>
        /// 用户角色名称集合
        /// </summary>
        public string[] RoleNameArray
        {
            get
            {
                // Reading RoleCodeArray here queries the codes again, so each read of this
                // property costs two database calls.
                if (m_UserInfo != null)
                {
                    IDataBaseHandler db = DbConfigInfo.Instance.DataBaseContext.Handler;
                    return new RoleRelation(db).GetRoleNamesByCodes(this.RoleCodeArray);
                }
                else return null;
            }
        }

        /// <summary>
        /// Stores the pack this user was loaded from, which ToInfoPack reuses.
        /// </summary>
        private UserInfoPack m_UserInfo;

        internal MemberUser(UserInfoPack info)
        {
            // A null info leaves every field at its default, the same as the public constructor.
            if (info != null)
            {
                this.m_UserID = info.UserID;
                this.m_UserName = info.UserName;
                this.m_LoginName = info.LoginName;
                this.m_Remark = info.Remark;
                this.m_UserPwd = info.EncryptPsw;
                this.m_IndexOrder = info.IndexOrder;
                // Keeping the reference lets ToInfoPack update this same object instead of a new
                // one.
                this.m_UserInfo = info;
            }
        }

        internal UserInfoPack ToInfoPack()
        {
            // Returns the stored pack itself after changing it, so the caller shares it. UserID is
            // never written back, so a newly created pack keeps its default ID.
            UserInfoPack info = m_UserInfo;
            if (info == null) info = new UserInfoPack();

            info.UserName = this.m_UserName;
            info.LoginName = this.m_LoginName;
            info.Remark = this.m_Remark;
            info.EncryptPsw = this.m_UserPwd;
            info.IndexOrder = this.m_IndexOrder;
            return info;
        }
    }
}
