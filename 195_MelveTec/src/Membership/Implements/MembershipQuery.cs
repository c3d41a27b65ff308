/*
 * Answers read-only membership questions about users, roles, departments and supervisors by
 * passing each call on to helper objects that share one database handler. UserAccount and
 * RoleRelation are built once in the constructor and reused; UserRoleRelation and RoleModule are
 * created fresh on the same handler for each call that needs them. Only a few members do work of
 * their own: turning a role id string into an int, turning the department DataSet into a
 * code-to-name Hashtable, and the hyphen-prefix test that decides whether one role code lies
 * inside another. The admin role code and the department depth come from the static AuthConfig
 * settings.
 */
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using System.Collections;
using MelveTec.Membership.Config;
using ZalraVia.QuickDataBase;

namespace MelveTec.Membership.Implements
{
    /// <summary>
    /// 从权限管理其它模块获取数据
    /// </summary>
    public class MembershipQuery : IMembershipQuery
    {
        /// <summary>
        /// 采集配置与供检查的“一级管理员”编码
        /// </summary>
        public string AdminRoleCode
        {
            // Read from AuthConfig on every access and not stored here; IsUserInSuperAdmin and
            // IsRoleInSuperAdmin read the same setting directly, not through this property.
            get { return MelveTec.Membership.Config.AuthConfig.AdminRoleCode; }
        }

       
        /// <summary>
        /// The one handler behind all lookups: the two fields below and every per-call
        /// UserRoleRelation and RoleModule are built from it.
        /// </summary>
        IDataBaseHandler m_handler;
        UserAccount m_UserAccount;
        RoleRelation m_RoleRelation;
        /// <summary>
        /// The handler is stored before the helpers are built so both get the same instance; it is
        /// not checked for null here.
        /// </summary>
        public MembershipQuery(IDataBaseHandler handler)
        {
            m_handler = handler;
            m_UserAccount = new UserAccount(m_handler);
            m_RoleRelation = new RoleRelation(m_handler);
        }
        #region IMembershipQuery 成员

        /// <summary>
        /// 取本名
        /// </summary>
        public string GetUserNameByID(int UserID)
        {
            return m_UserAccount.GetNameByUserId(UserID);
        }


        /// <summary> 
        /// 获取团体意见处理人登录名称
        /// </summary>
        /// <param name="userName">用户本名</param> 
        /// <returns>用户登录名称集合</returns>
        public string[] GetUserLoginNamesByUserName(string userName)
        {
            return m_UserAccount.GetUserLoginNamesByUserName(userName);
        }


        /// <summary> 
        /// 获取用户本名数组
        /// </summary>
        /// <param name="UserIDs">用户编集合</param>
        /// <returns>用户本名集合</returns>
        public string[] GetUserNamesByIDs(string[] UserIDs)
        {
            return m_UserAccount.GetUserNamesByIDs(UserIDs);
        }

        /// <summary>
        /// 是否存在用户
        /// </summary>
        public bool IsUserExist(string LoginName)
        {
            return m_UserAccount.IsUserExist(LoginName);
        }

        /// <summary>
        /// 通过登录名获取用户ID
        /// </summary>
        /// <param name="LoginName">用户登录名</param> 
        /// <returns>用户</returns>
        public int GetUserIDByLoginName(string LoginName)
        {
            return m_UserAccount.GetUserIDByLoginName(LoginName);
        }

        /// <summary>
        /// 通过中文姓名查询用户ID
        /// </summary>
        /// <param name="UserName">中文姓名</param>
        /// <returns>用户编码</returns>
        public int GetUserIDByUserName(string UserName)
        {
            return m_UserAccount.GetUserIDByUserName(UserName);
        }

        /// <summary>
        /// 通过权限ID获取权限代码路径
        /// </summary> 
        /// <param name="RoleID">权限</param> 
        /// <returns>权限代码路径</returns>
        public string GetRoleCodeByRoleID(int RoleID)
        {
            // Single-id overload; the array overload below passes the whole id array to the helper
            // in one call.
            return m_RoleRelation.GetRoleCodeByID(RoleID);
        }

        /// <summary>
        /// 通过权限ID获取权限代码路径
        /// </summary>
        /// <param name="RoleID">权限ID</param>
        /// <returns>权限代码路径</returns>
        public string[] GetRoleCodeByRoleID(int[] RoleID)
        {
            return m_RoleRelation.GetRoleCodeByID(RoleID);
        }

        /// <summary>
        /// 通过权限代码获取权限ID
        /// </summary> 
        /// <param name="RoleCode">权限代码</param>
        /// <returns>权限</returns>
        public int GetRoleIDByRoleCode(string RoleCode)
        {
            // The helper returns the id as text. A null or empty result becomes 0, so callers
            // should read 0 as no role found. Text that is not a whole number makes
            // Convert.ToInt32 throw a FormatException.
            string Temp = m_RoleRelation.GetRoleIdByCode(RoleCode);
            return string.IsNullOrEmpty(Temp) ? 0 : System.Convert.ToInt32(Temp);
        }

        /// <summary>
        /// 通过权限ID获取权限名称
        /// </summary>
        public string GetRoleNameByRoleID(int RoleID)
        {
            return m_RoleRelation.GetRoleNameByID(RoleID);
        }

        /// <summary>
        /// 通过权限代码获取权限ID
        /// </summary>
        public string[] GetRoleIDByRoleCode(string[] RoleCode)
        {
             // Unlike the single-code overload, the ids come back as the helper's raw strings,
             // with no conversion and no mapping of empty values to 0.
             string[] Temp = m_RoleRelation.GetRoleIdByCode(RoleCode);
             return Temp;
        }

        /// <summary>
        /// 通过权限代码获取权限名称
        /// </summary> 
        /// <param name="RoleCodes">权限代码集合</param>
        /// <returns>权限名称</returns>
        public string[] GetRoleNameByRoleCode(string[] RoleCodes)
        {
            // Plural overload taking a code array; the single-code overload below calls a separate
            // helper method.
            return m_RoleRelation.GetRoleNamesByCodes(RoleCodes);
        }

        /// <summary>
        /// 通过权限代码获取权限名称
        /// </summary>
        public string GetRoleNameByRoleCode(string RoleCode)
        {
            return m_RoleRelation.GetRoleNameByCode(RoleCode);
        }

        /// <summary>
        /// 获取全部部门代码对照 
        /// </summary> 
        /// <returns>部门集合</returns>
        public Hashtable GetDepartmentCollection()
        {
            // The parameterless form always uses the configured AuthConfig.DepartmentDeep as the
            // depth.
            return GetDepartmentCollection(MelveTec.Membership.Config.AuthConfig.DepartmentDeep);
        }

        /// <summary>
        /// 获取部门代码对照
        /// </summary>
        /// <param name="DepartmentDeep"></param>
        /// <returns></returns>
        public Hashtable GetDepartmentCollection(int DepartmentDeep)
        {
            // Tables[0] is read without checking that the DataSet has any tables. A DataSet with
            // no tables would throw here instead of returning null.
            DataSet AllDepart = m_RoleRelation.GetAllDepartCodeName(DepartmentDeep);
            if (AllDepart != null && AllDepart.Tables[0].Rows.Count > 0)
            {
                // The Hashtable is keyed by the "编码" column with the "名称" column as value.
                // Hashtable.Add throws ArgumentException if two rows share a code, so the depth
                // query must give unique codes.
                Hashtable ht = new Hashtable();
                foreach (DataRow dr in AllDepart.Tables[0].Rows)
                {
                    ht.Add(dr["编码"], dr["名称"]);
                }
                return ht;
            }
            // A null DataSet and an empty first table both give null, not an empty Hashtable, so
            // callers must check for null before enumerating.
            return null;
        }

        /// <summary>
        /// 通过部门代码获取部门名称
        /// </summary>
        /// <param name="DepartCode"></param>
        /// <returns></returns>
        public string[] GetDepartmentName(string[] DepartCode)
        {
            // Depth comes from configuration, the same as the parameterless
            // GetDepartmentCollection.
            return m_RoleRelation.GetDepartmentName(DepartCode, MelveTec.Membership.Config.AuthConfig.DepartmentDeep);
        }

        /// <summary>
        /// 获取该权限下一级管理员 
        /// </summary> 
        /// <param name="RoleCode">权限</param>
        /// <returns>管理员信息集合</returns>
        public RoleInfoPack[] GetOneFloorRoles(string RoleCode)
        {
            return m_RoleRelation.GetOneFloorRoles(RoleCode);
        }


        /// <summary>
        /// 获取所有部门信息 
        /// </summary> 
        /// <returns></returns>
        public DataSet GetAllDepartInfos()
        {
            return m_RoleRelation.GetAllDepartInfos();
        }

        /// <summary>
        /// 通过类型获取部门(角色、组、权限)信息 
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public DataSet GetGroupInfosByType(int type)
        {
            return m_RoleRelation.GetGroupInfosByType(type);
        }

        /// <summary>
        /// 通过代码查询部门（角色、组、权限）信息 
        /// </summary> 
        /// <param name="roleCode">部门代码</param>
        /// <returns></returns>
        public DataSet GetGroupInfosByRoleCode(string roleCode)
        {
            return m_RoleRelation.GetGroupInfosByRoleCode(roleCode);
        }

        #region UserInRole 用户在角色中

        /// <summary>
        /// 获取用户的角色代码路径数组
        /// </summary>
        /// <param name="UserID">用户</param>
        /// <param name="type">类型</param>
        /// <returns>角色代码路径</returns>
        public string[] GetUserRoles(int UserID, GROUPUSER_TYPE type)
        {
            // A new UserRoleRelation is built on the shared handler for this call only; no state
            // is kept between calls.
            return new UserRoleRelation(m_handler).GetUserRoles(UserID, type);
        }

        /// <summary>
        /// 用户角色里面是否存在
        /// </summary>
        /// <param name="UserID">用户</param>
        /// <param name="RoleCode">角色代码路径</param>
        /// <returns></returns>
        public bool IsUserInRole(int UserID, string RoleCode)
        {
            return new UserRoleRelation(m_handler).IsUserInRole(UserID, RoleCode);
        }


        /// <summary>
        /// 获取用户部门名称
        /// </summary> 
        /// <param name="UserID">用户</param>
        /// <returns>部门名称</returns>
        public string[] GetUserDepartmentName(int UserID)
        {
            // Two steps: first the user's codes of the department type, then those codes turned
            // into names at the configured depth. The result is the same as calling
            // GetDepartmentName with the user's department codes.
            string[] DepartCode = GetUserRoles(UserID, GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT);
            return m_RoleRelation.GetDepartmentName(DepartCode, MelveTec.Membership.Config.AuthConfig.DepartmentDeep);
        }

        /// <summary>
        /// 通过主管理员找到被管理的角色代码
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="gIndex"></param>
        /// <returns></returns>
        public string[] GetRoleCodesBySupervisorId(int UserID, GROUPUSER_TYPE gIndex)
        {
            // The gIndex value selects the kind of grouping (department, level or group, per the
            // parameter comment) in which the managed role codes are looked up.
            return new UserRoleRelation(m_handler).GetRoleCodesBySupervisorId(UserID, gIndex);
        }

        /// <summary>
        /// 主管理员管理的人员用户编号
        /// </summary>
        /// <param name="UserID">管理员的UserID</param>
        /// <param name="gIndex">部门、等级、组</param> 
        /// <param name="IsWholeUser">是否管理全部用户</param>
        /// <returns>用户编号组</returns>
        public int[] GetUserIDBySupervisorId(int UserID, GROUPUSER_TYPE gIndex, ref bool IsWholeUser)
        {
            // IsWholeUser is passed by ref straight through, so its value after the call is
            // whatever UserRoleRelation leaves in it.
            return new UserRoleRelation(m_handler).GetUserIDBySupervisorId(UserID, gIndex, ref IsWholeUser);
        }
        #endregion UserInRole 用户在角色中

        /// <summary>
        /// 获取权限下一级的用户
        /// </summary>
        /// <param name="RoleCode"></param> 
        /// <returns></returns>
        public UserInfoPack[] GetOneFloorUsersInRole(string RoleCode)
        {
            // This method and GetAllUsersInRole differ only in the boolean passed to
            // GetUsersInRole: false here, true there.
            return new UserRoleRelation(m_handler).GetUsersInRole(RoleCode, false);
        }

        /// <summary>
        /// 获取权限下的所有用户
        /// </summary>
        /// <param name="RoleCode"></param> 
        /// <returns></returns>
        public UserInfoPack[] GetAllUsersInRole(string RoleCode)
        {
            return new UserRoleRelation(m_handler).GetUsersInRole(RoleCode, true);
        }

        /// <summary>
        /// 它是否属于我管
        /// </summary> 
        /// <param name="RoleCodeA">他?(用户角色代码)</param>
        /// <param name="RoleCodeB">还是他?(被判断的角色代码)</param>
        /// <returns>管理权限</returns>
        public bool IsRoleInRole(string RoleCodeA, string RoleCodeB)
        {
            // A null or empty code is never inside another role, even when RoleCodeB is also
            // empty.
            if (string.IsNullOrEmpty(RoleCodeA)) return false;
            if (RoleCodeA == RoleCodeB) return true;
            // Codes are hyphen-separated paths, and A is inside B when A equals B or begins with B
            // plus a hyphen. For example, with B "01-02", A "01-02-07" matches "01-02-"; A
            // "01-020" does not, because the hyphen keeps "02" from matching "020"; and A "01"
            // does not, because a parent is never inside its child.
            return RoleCodeA.StartsWith(RoleCodeB + "-");
        }

        /// <summary>
        /// 获取部门权限下摘要信息 
        /// </summary>
        /// <param name="GroupCode"></param> 
        /// <param name="Deep"></param>
        /// <param name="PrecisionMatch"></param>
        /// <returns></returns>
        public string[] FilterRoleCode(string[] GroupCode, int Deep, bool PrecisionMatch)
        {
            // Static method on RoleRelation, so it does not use m_RoleRelation or the database
            // handler.
            return RoleRelation.FilterRoleCode(GroupCode, Deep, PrecisionMatch);
        }

        /// <summary>
        /// 通过查找到属于两权限的用户
        /// </summary>
        /// <param name="RoleCodeA"></param>
        /// <param name="RoleCodeB"></param>
        /// <returns></returns>
        public UserInfoPack[] GetUsersInRoleIntersection(string RoleCodeA, string RoleCodeB)
        {
            // A new RoleModule is built on the shared handler for each call.
            return new RoleModule(m_handler).GetUsersInRoleIntersection(RoleCodeA, RoleCodeB);
        }

        /// <summary>
        /// 绑定权限树
        /// </summary>
        /// <param name="RootNode"></param>
        /// <param name="RoleCode"></param>
        /// <param name="option"></param>
        public void FillOneRoleTree(TreeNode RootNode, string RoleCode,RoleTreeOption option)
        {
            // The tree is filled in place under the caller's RootNode, a System.Web TreeNode;
            // nothing is returned.
            new RoleModule(m_handler).FillOneRoleTree(RootNode, RoleCode, option);
        }

        /// <summary>
        /// 绑定权限树
        /// </summary>
        /// <param name="RootNode"></param>
        /// <param name="RoleCode"></param>
        /// <param name="option"></param>
        /// <param name="UserID"></param>
        /// <param name="RoleID"></param>
        public void FillOneRoleTree(TreeNode RootNode, string RoleCode, RoleTreeOption option,string[] UserID,string[] RoleID)
        {
            // Same as the overload above, but also passes the UserID and RoleID string arrays to
            // RoleModule.
            new RoleModule(m_handler).FillOneRoleTree(RootNode, RoleCode, option, UserID, RoleID);
        }

        /// <summary>
        /// 获取用户所属权限代码
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string[] GetUserRoleIDsPath(int UserID)
        {
            return new UserRoleRelation(m_handler).GetUserRoleIDsPath(UserID);
        }


        /// <summary>
        /// 获取用户信息
        /// </summary> 
        /// <param name="UserIds">用户编码</param>
        /// <returns>用户信息集合</returns>
        public UserInfoPack[] GetUsersInfo(int[] UserIds)
        {
            // Array overload; GetUsersInfo(int) below fetches one user through GetOneUserInfo
            // instead.
            return m_UserAccount.GetUsersInfo(UserIds);
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        public UserInfoPack[] GetAllUserInfos()
        {
            return m_UserAccount.GetAllUserInfos();
        }

        /// <summary>
        /// 获取该用户所属于该用户配置的领导编号
        /// </summary>
        /// <returns></returns>
        public int[] GetSupervisorIdByUserId(int UserID)
        {
            // More than one supervisor id can come back, so the result is an array.
            return new UserRoleRelation(m_handler).GetSupervisorIdByUserId(UserID);
        }

        /// <summary>
        /// 获取组下的用户编号
        /// </summary>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public List<int> GetUserIDByGroupID(int[] GroupID)
        {
            // Several group ids are passed in one call and a single List of user ids comes back.
            return new UserRoleRelation(m_handler).GetUserIDByGroupID(GroupID);
        }

        /// <summary>
        /// 获取指定用户的详细信息 
        /// </summary>
        /// <param name="UserId">用户编码</param>
        /// <returns>单个用户的信息实体</returns>
        public UserInfoPack GetUsersInfo(int UserId)
        {
            return m_UserAccount.GetOneUserInfo(UserId);
        }

        /// <summary>
        /// 根据规则判断当前用户是否拥有超级管理员权限
        /// </summary> 
        /// <returns>超级管理员权限</returns>
        public bool IsUserInSuperAdmin(int UserID)
        {
            // A user is a super admin only as far as IsUserInRole, and so UserRoleRelation, places
            // them in the configured admin role code. Unlike IsRoleInSuperAdmin, no prefix rule is
            // applied here.
            return IsUserInRole(UserID, MelveTec.Membership.Config.AuthConfig.AdminRoleCode);
        }

        /// <summary>
        /// 获取指定权限的详细信息 
        /// </summary>
        /// <param name="RoleCode">权限代码</param>
        /// <returns>权限详细感息类</returns>
        public RoleInfoPack GetRoleInfo(string RoleCode)
        {
            // Returns the helper's single RoleInfoPack for the code unchanged.
            return m_RoleRelation.GetOneRoleInfo(RoleCode);
        }

        /// <summary>
        /// 判断权限是否超级管理员
        /// </summary> 
        /// <param name="RoleCode"></param>
        /// <returns></returns>
        public bool IsRoleInSuperAdmin(string RoleCode)
        {
            // Uses the prefix rule of IsRoleInRole. With admin code "01", the roles "01" and
            // "01-05" count as super admin, but "02" and "010" do not, and neither does a null or
            // empty code.
            return IsRoleInRole(RoleCode, MelveTec.Membership.Config.AuthConfig.AdminRoleCode);
        }
        #endregion
    }
}
