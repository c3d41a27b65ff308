/*
 * Offers static write operations on users, roles and the links between them, each forwarding to an
 * IMembershipStore that is created on first use from the configured database handler. The
 * SaveUserInfo overloads also use a separate IMembershipQuery to load the stored user first,
 * change only selected fields and save the whole record back. The creation methods build new info
 * packs from their arguments. The role methods convert a MemberRole with ToRoleInfoPack before
 * passing it on.
 */
using System;
using MelveTec.Membership;
using ZalraVia.DbConfiguration;
using ZalraVia.QuickDataBase;
namespace MelveTec.Security
{
    public class MemberStore
    {
        #region 初始化
        /// <summary>
        /// Built on first use and kept in m_Store for later calls.
        /// </summary>
        private static IMembershipStore IStoreObj
        {
            get 
            {
                if (m_Store == null)
                {
                    IDataBaseHandler db = DbConfigInfo.Instance.DataBaseContext.Handler;
                    MembershipContext Context = new MembershipContext();
                    m_Store = Context.CreateMembershipStore(db);
                }
                return m_Store;
            }
        }
        /// <summary>
        /// This class keeps its own query object, separate from the one MemberQuery holds; it is
        /// used only for the read step of SaveUserInfo.
        /// </summary>
        private static IMembershipQuery IQueryObj 
        {
            get
            {
                if (m_Query == null)
                {
                    IDataBaseHandler db = DbConfigInfo.Instance.DataBaseContext.Handler;
                    MembershipContext Context = new MembershipContext();
                    m_Query = Context.CreateMembershipQuery(db);
                }
                return m_Query;
            }
        }
        #endregion
        private static IMembershipStore m_Store;
        private static IMembershipQuery m_Query;
        #region 用户操作
        /// <summary>
        /// 重置用户的密码
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="LoginName">用户登录名</param>
        /// <returns>重置后的新密码</returns>
        public static string ResetUserPwd(int UserID,string LoginName)
        {
            // Returns the new password from the store unchanged.
            return IStoreObj.ResetUserPwd(UserID, LoginName);
        }
        #endregion
        #region 角色和用户关系
        /// <summary>
        /// 角色关联用户
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="RoleID">角色ID</param>
        public static void AddUserToRole(int UserID, int RoleID)
        {
            IStoreObj.AddUserRoleConnection(UserID, RoleID);
        }

        /// <summary>
        /// 将用户从指定角色中移除
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="GroupID">角色ID</param>
        public static void RemoveUserFromRole(int UserID, int GroupID)
        {
            IStoreObj.RemoveUserRoleConnection(UserID, GroupID);
        }

        /// <summary>
        /// 将用户从所有角色中移除
        /// </summary>
        /// <param name="UserID">用户ID</param>
        public static void RemoveUserFromRole(int UserID)
        {
            IStoreObj.RemoveUserRoleConnection(UserID);
        }
        #endregion
        #region 添加新用户和角色
        /// <summary>
        /// 向一个角色下添加新角色,指定管理员用户ID和角色信息
        /// </summary>
        /// <param name="ParentRoleID">父角色ID</param>        
        /// <param name="info">更新角色的信息</param>
        /// <returns>RoleID</returns>
        public static int CreateNewRoleToRole(int ParentRoleID, MemberRole info)
        {
            // A null role throws ArgumentException, not ArgumentNullException, before the store is
            // called.
            if (info == null)
                throw new ArgumentException("MemberRole Is Null");
            return IStoreObj.AddNewRoleToRole(ParentRoleID, info.ToRoleInfoPack());
        }

        /// <summary>
        /// 向一个角色下添加新用户
        /// </summary>
        /// <param name="loginname">登录账户名</param>
        /// <param name="username">用户名</param>
        /// <param name="password">加密后的密码</param>
        /// <param name="RoleID">角色ID</param>
        /// <returns>UserID</returns>
        public static int CreateNewUserToRole(string loginname, string username, string password, int RoleID)
        {
            // Only the login name, display name and password are set, and the other pack fields
            // keep their defaults; the password argument goes into EncryptPsw as given.
            UserInfoPack user = new UserInfoPack();
            user.LoginName = loginname;
            user.UserName = username;
            user.EncryptPsw = password;
            return IStoreObj.AddNewUserToRole(RoleID, user);
        }

        /// <summary>
        /// 创建一个新的用户
        /// </summary>
        /// <param name="loginname">登录账户</param>
        /// <param name="username">用户名</param>
        /// <param name="password">加密后的密码</param>
        /// <returns>UserID</returns>
        public static int CreateNewUser(string loginname, string username, string password)
        {
            // Fills the same three fields as CreateNewUserToRole but creates no role link.
            UserInfoPack user = new UserInfoPack();
            user.LoginName = loginname;
            user.UserName = username;
            user.EncryptPsw = password ;
            return IStoreObj.AddNewUser(user);
        }
        #endregion
        #region 删除角色和用户 甚至是所有的用户
        /// <summary>
        /// 删除一个角色节点以及下层节点,同时删除用户角色关联关系表中对应的记录
        /// </summary>
        /// <param name="RoleID">角色ID</param>
        public static int DeleteOneRole(int RoleID)
        {
            return IStoreObj.DeleteOneRole(RoleID);
        }

        /// <summary>
        /// 删除一个用户,同时删除关联关系表中对应的记录,关于用户的其他数据库记录不删除
        /// </summary>
        /// <param name="UserID">用户ID</param>
        public static int DeleteOneUser(int UserID)
        {
            return IStoreObj.DeleteOneUser(UserID);
        }


        /// <summary>
        /// 保存一个用户的信息,用户登录名不能重复
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="loginname">用户登录名</param>
        /// <param name="username">用户名</param>
        /// <param name="password">加密后的用户密码</param>
        /// <returns>保存成功返回true,否则返回false</returns>
        public static bool SaveUserInfo(int UserID, string loginname, string username, string password)
        {
            // Because the stored record is loaded first, fields this overload does not set, such
            // as remark and index order, keep their saved values.
            UserInfoPack user = IQueryObj.GetUsersInfo(UserID);
            if (user != null)
            {
                user.LoginName = loginname;
                user.UserName = username;
                user.EncryptPsw = password;
                return IStoreObj.SaveUserInfo(user);
            }
            // An unknown user returns false without calling the store.
            return false;
        }

        /// <summary>
        /// 更新用户的信息
        /// </summary>
        /// <param name="userinfo">用户信息</param>
        /// <returns>返回bool</returns>
        public static bool SaveUserInfo(MemberUser userinfo)
        {
            // A null userinfo throws NullReferenceException at this line.
            UserInfoPack user = IQueryObj.GetUsersInfo(userinfo.UserID);
            if (user != null)
            {
                user.LoginName = userinfo.UserLoginName;
                user.UserName = userinfo.UserName;
                user.EncryptPsw = userinfo.UserPwd;
                // Unlike the four-argument overload, this one also writes the index order and
                // remark.
                user.IndexOrder = userinfo.UserIndexOrder;
                user.Remark = userinfo.UserRemark;
                return IStoreObj.SaveUserInfo(user);
            }
            return false;
        }


        /// <summary>
        /// 保存角色信息   
        /// </summary>
        /// <param name="RInfo">角色信息</param>
        /// <returns>bool</returns>
        public static bool SaveRoleInfo(MemberRole RInfo)
        {
            // Rejects null the same way as CreateNewRoleToRole, with ArgumentException before the
            // store is called.
            if (RInfo == null)
                throw new ArgumentException("MemberRole Is Null");
            return IStoreObj.SaveRoleInfo(RInfo.ToRoleInfoPack());
        }

        /// <summary>
        /// 更改用户密码
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="OldPassWord">原始密码</param>
        /// <param name="NewPassWord">修改密码</param>
        /// <returns>返回修改后的密码</returns>
        public static string ChangeUserPassword(int UserID, string OldPassWord, string NewPassWord)
        {
            // Returns whatever string the store gives back for the change, without checking it
            // here.
            return IStoreObj.ChangeUserPwd(UserID, OldPassWord, NewPassWord);
        }
        #endregion
    }
}
