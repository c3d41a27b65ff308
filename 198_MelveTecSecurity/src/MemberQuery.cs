/*
 * Exposes membership lookups as static methods, most of which forward to a single
 * IMembershipQuery. The IQueryObj property creates that object on first use from the configured
 * database handler, and every later call shares it. Some methods add a guard first, such as
 * rejecting an empty role code or a non-positive supervisor ID. Some wrap the returned info packs
 * in MemberUser, MemberRole or the collection types, and return null when the backend returns
 * null. A few build results locally: GetRoleCodeByCode expands a dash-separated code into its
 * ancestors before looking up names, GetOneFloorUsersByRoleID turns user packs into a DataSet, and
 * the tree methods turn flags into a RoleTreeOption used to fill a TreeNode.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using MelveTec.Membership;
using ZalraVia.DbConfiguration;
using ZalraVia.QuickDataBase;
namespace MelveTec.Security
{
    /// <summary>
    /// 成员信息查询
    /// </summary>
    public class MemberQuery
    {
        /// <summary>
        /// 通过用户编号来获取用户显示名
        /// </summary>
        /// <param name="UserID">整数类型 要查询的用户ID</param>
        /// <returns>字符串(string)类型描述用户的显示名，假如用户ID不存在则返回null</returns>
        public static string GetUserNameByUserID(int UserID)
        {
            // Goes through IQueryObj, so the first call to any method here creates the shared
            // query object.
            return IQueryObj.GetUserNameByID(UserID);
        }

        /// <summary>
        /// 通过角色代码获得角色名称
        /// </summary>
        /// <param name="RoleCode">字符串(string)类型 要查询的角色代码（详见角色代码规范）</param>
        /// <returns>字符串类型的已知角色的角色名，如果该角色代码未在角色信息表中定义则返回空</returns>
        public static string GetRoleNameByRoleCode(string RoleCode)
        {
            return IQueryObj.GetRoleNameByRoleCode(RoleCode);
        }

        /// <summary>
        /// 根据角色代码数组返回角色名称数组,如果指定的代码不存在角色名为空
        /// </summary>
        /// <param name="RoleCodes">多个角色代码（详见角色代码规范)</param>
        /// <returns>多个角色代码对应的角色名</returns>
        public static string[] GetRoleNameByRoleCode(string[] RoleCodes)
        {
            return IQueryObj.GetRoleNameByRoleCode(RoleCodes);
        }
        /// <summary>
        /// 通过角色编号获取角色代码
        /// </summary>
        /// <param name="RoleID">要查询的角色编号</param>
        /// <returns>与角色编号对应的角色代码</returns>
        public static string GetRoleCodeByRoleID(int RoleID)
        {
            return IQueryObj.GetRoleCodeByRoleID(RoleID);
        }
        
        /// <summary>
        /// 通过用户的显示名查找与其关联的登录名，按照索引降序排列
        /// </summary>
        /// <param name="userName">要查询的用户显示名</param>
        /// <returns>字符串数组，如果查询结果为空则返回空(null)，如果存在多个关联登录名则按照索引降序排列</returns>
        public static string[] GetUserLoginNamesByUserName(string userName)
        {
            return IQueryObj.GetUserLoginNamesByUserName(userName);
        }

        /// <summary>
        /// 通过用户登录名获取用户ID
        /// </summary>
        /// <param name="LoginName">一个字符串(string)类型的用户登陆名</param>
        /// <returns>用户ID</returns>
        public static int GetUserIDByLoginName(string LoginName)
        {
            return IQueryObj.GetUserIDByLoginName(LoginName);
        }

        /// <summary>
        /// 通过用户的显示名查找ID,如果该用户显示名关联多个ID则只返回第一个
        /// </summary>
        /// <param name="UserName">要查询的用户显示名</param>
        /// <returns>如果查询成功则返回查找到的ID，显示名不存在则返回0，存在多个相同显示名则返回第一个</returns>
        public static int GetUserIDByUserName(string UserName)
        {
            return IQueryObj.GetUserIDByUserName(UserName);
        }


        /// <summary>
        /// 通过用户的ID得到用户的显示名
        /// </summary>
        /// <param name="UserIDs">字符串数组类型的一组需要查询的用户ID（用户代码）</param>
        /// <returns>字符串数组类型，与输入的用户代码顺序对应的用户名，如果某个代码未能查询得结果同则为空</returns>
        public static string[] GetUserNamesByIDs(string[] UserIDs)
        {
            return IQueryObj.GetUserNamesByIDs(UserIDs);
        }
        /// <summary>
        /// 检查一个登陆名是否已经被使用(是否存在)
        /// </summary>
        /// <param name="LoginName">一个字符串(string)类型的登陆名</param>
        /// <returns>如果登陆名存在则返回真(true), 否则返回假(false)</returns>
        public static bool IsUserExist(string LoginName)
        {
            return IQueryObj.IsUserExist(LoginName);
        }
        /// <summary>
        /// 判断用户是否属于某个角色
        /// </summary>
        /// <param name="UserID">判断的的用户ID</param>
        /// <param name="RoleCode">判断的角色代码</param>
        /// <returns>true or false</returns>
        public static bool IsUserInRole(int UserID, string RoleCode)
        {
            return IQueryObj.IsUserInRole(UserID, RoleCode);
        }
        /// <summary>
        /// 判断一个用户是否超级管理员
        /// </summary>
        /// <param name="UserID">int yhid</param>
        /// <returns></returns>
        public static bool IsSuperAdmin(int UserID)
        {
            return IQueryObj.IsUserInSuperAdmin(UserID);
        }
        #region 用户信息
        /// <summary>
        /// 得到一个用户的信息对象
        /// </summary>
        /// <param name="UserId">int 要查询的用户ID</param>
        /// <returns></returns>
        public static MemberUser GetUserInfo(int UserId)
        {
            // A missing user comes back as a null pack, and the method returns null rather than an
            // empty MemberUser.
            UserInfoPack Info = IQueryObj.GetUsersInfo(UserId);
            if (Info != null)
                return new MemberUser(Info);
            else
                return null;
        }

        /// <summary>
        /// 根据用户ID数组得到组合的用户信息
        /// </summary>
        /// <param name="UserIds">一组用户ID</param>
        /// <returns>多个用户信息的组合，如果出错则返回null</returns>
        public static MemberUserCollection GetUsersInfo(int[] UserIds)
        {
            // A null array gives null, while an empty array gives an empty collection, because the
            // internal constructor accepts zero packs.
            UserInfoPack[] users = IQueryObj.GetUsersInfo(UserIds);
            if (users != null)
            {
                // The constructor adds each pack through Add, so users with repeated IDs all stay
                // in the list, while the ID lookup keeps only the last one.
                MemberUserCollection userinfos = new MemberUserCollection(users);//创建一个MemberUserCollection对象實例
                return userinfos;
            }
            else
                return null;
        }

        public static MemberUserCollection GetAllUserInfos()
        {
            // Wraps the result the same way as GetUsersInfo: null from the backend stays null, and
            // anything else becomes a writable collection.
            UserInfoPack[] users = IQueryObj.GetAllUserInfos();
            if (users != null)
            {
                MemberUserCollection userinfos = new MemberUserCollection(users);//创建一个MemberUserCollection对象實例
                return userinfos;
            }
            else
                return null;
        }
        /// <summary>
        /// 通过roleCode取得该Role下所有用户拼的UserInfo
        /// </summary>
        /// <param name="RoleCode"></param>
        /// <returns></returns>
        public static UserInfoPack[] GetUserInfos(string RoleCode)
        {
            // Returns the raw packs, not a MemberUserCollection; a null or empty code returns null
            // without a query.
            UserInfoPack[] UsersInRole = null;
            //只处理一层，不用判断向下权限，因为直属用户里只会有WholeUser级别的
            if (!string.IsNullOrEmpty(RoleCode))
            {
                UsersInRole = IQueryObj.GetOneFloorUsersInRole(RoleCode);
                return UsersInRole;
            }
            else
                return null;
        }
        #endregion
        #region 角色信息
        /// <summary>
        /// 判断一个角色是否超级管理员
        /// </summary>
        /// <param name="RoleCode"></param>
        /// <returns></returns>
        public static bool IsSuperAdmin(string RoleCode)
        {
            return IQueryObj.IsRoleInSuperAdmin(RoleCode);
        }
        /// <summary>
        /// 得到一个角色的信息对象
        /// </summary>
        /// <param name="RoleCode">角色代码</param>
        /// <returns>角色信息</returns>
        public static MemberRole GetRoleInfo(string RoleCode)
        {
            RoleInfoPack Info = IQueryObj.GetRoleInfo(RoleCode);
            if (Info != null)
                return new MemberRole(Info);
            else
                return null;
        }

        /// <summary>
        /// 根据指定的角色代码返回其所有的下层角色信息
        /// </summary>
        /// <param name="RoleCode">角色代码</param>
        /// <returns>角色信息对象组合（受限模式）</returns>
        public static MemberRoleCollection GetOneFloorRoleByRoleCode(string RoleCode)
        {
            // Unlike the user methods, this treats an empty array like null, so callers never get
            // an empty role collection.
            RoleInfoPack[] Roles = IQueryObj.GetOneFloorRoles(RoleCode);
            if (Roles==null|| Roles.Length<=0)
                return null;
            else
                return new MemberRoleCollection(Roles);
        }

        /// <summary>
        /// 根据角色ID得到角色显示名
        /// </summary>
        /// <param name="RoleID">角色ID</param>
        /// <returns>角色显示名</returns>
        public static string GetRoleNameByRoleID(int RoleID)
        {
            return IQueryObj.GetRoleNameByRoleID(RoleID);
        }
        #endregion

        public static DataSet GetAllDepartInfos()
        {
            return IQueryObj.GetAllDepartInfos();
        }
        #region 分组 group
        /// <summary>
        /// 根据类型得到一个角色树（作废）
        /// </summary>
        /// <param name="type">类型（1，2，3）</param>
        /// <returns>一个dataset</returns>
        public static DataSet GetGroupInfosByType(int type)
        {
            return IQueryObj.GetGroupInfosByType(type);
        }
        /// <summary>
        /// 根据rolecode得到该角色下一个角色树（作废）
        /// </summary>
        /// <param name="roleCode">角色代码</param>
        /// <returns>一个dataset</returns>
        public static DataSet GetGroupInfosByRoleCode(string roleCode)
        {
            return IQueryObj.GetGroupInfosByRoleCode(roleCode);
        }
        /// <summary>
        /// 根据角色代码得到角色ID
        /// </summary>
        /// <param name="GroupCode">角色代码</param>
        /// <returns>角色ID</returns>
        public static string[] GetRoleIDByRoleCode(string[] GroupCode)
        {
            return IQueryObj.GetRoleIDByRoleCode(GroupCode);
        }
        /// <summary>
        /// 根据角色代码得到角色ID
        /// </summary>
        /// <param name="RoleCode">角色代码</param>
        /// <returns>角色ID</returns>
        public static int GetRoleIDByRoleCode(string RoleCode)
        {
            // Null or empty codes return 0 straight away, without a query.
            if (string.IsNullOrEmpty(RoleCode))
                return 0;
            int ret = IQueryObj.GetRoleIDByRoleCode(RoleCode);
            return ret;
        }
        /// <summary>
        /// 过滤GroupCode，其中Deep指明过滤深度，PrecisionMatch指明是否精确匹配， 如果是精确匹配（相等Code是才返回）否则返回所有下级的角色
        /// </summary>
        /// <param name="GroupCode">角色代码</param>
        /// <param name="Deep">查询深度</param>
        /// <param name="PrecisionMatch">是否是精确查询</param>
        /// <returns>角色代码列表</returns>
        public static string[] FilterRoleCode(string[] GroupCode, int Deep, bool PrecisionMatch)
        {
            return IQueryObj.FilterRoleCode(GroupCode, Deep, PrecisionMatch);
        }

        /// <summary>
        /// 通过Code 得到组织到部门名称数组
        /// </summary>
        /// <param name="Code">组织4位 ID表示ID为1；17表示 ID =17</param>
        /// <returns></returns>
        public static string[] GetRoleCodeByCode(string Code)
        {
            // Collects a dash-separated code together with its ancestors, then looks up their
            // names. For example, "1-2-17" yields "1-2", then "1", which is skipped, so the names
            // for ["1-2", "1-2-17"] are returned in that order.
            List<string> RoleCodeList = new List<string>();
            string[] RetRoleCodeList = null;
            string ParentCode = Code;
            // Each pass cuts the code at its last dash, and the loop ends once no dash remains. A
            // code without a dash, such as "5", yields just ["5"]; a null Code throws
            // NullReferenceException here.
            while (ParentCode.IndexOf('-') >= 0)
            {
                //增加上层代码到数组
                ParentCode = ParentCode.Substring(0, ParentCode.LastIndexOf('-'));
                // Skips the root code "1" and any ancestor already listed, so the root name never
                // appears in the result.
                if (!RoleCodeList.Contains(ParentCode) && ParentCode != "1")
                    RoleCodeList.Add(ParentCode);
            }
            // The full code goes last, after the ancestors, which were added nearest first:
            // "1-2-17-30" gives ["1-2-17", "1-2", "1-2-17-30"].
            RoleCodeList.Add(Code);
            string[] tmpGroupCode = new string[RoleCodeList.Count];
            for (int i = 0; i < RoleCodeList.Count; i++)
            {
                tmpGroupCode[i] = RoleCodeList[i];
            }
            // Resolves all the codes in one call, and the returned names follow the order of
            // tmpGroupCode.
            RetRoleCodeList = GetRoleNameByRoleCode(tmpGroupCode);
            return RetRoleCodeList;
        }
        #endregion
        /// <summary>
        /// 得到所有部门树,按照DepartmentType排序
        /// </summary>
        /// <returns>Hashtable = {Root,TreeList}</returns>
        public static Hashtable GetDepartmentCollection()
        {
            return IQueryObj.GetDepartmentCollection();
        }

        /// <summary>
        /// 按照部门树深度得到部门ID， 如果DepartmentDeep=1 表示得到从根下的第一层部门
        /// </summary>
        /// <param name="DepartmentDeep">部分树深度</param>
        /// <returns>Hashtable = {Root,TreeList}</returns>
        public static Hashtable GetDepartmentCollection(int DepartmentDeep)
        {
            return IQueryObj.GetDepartmentCollection(DepartmentDeep);
        }

        /// <summary>
        /// 通过部门代码得到部门名称数组
        /// </summary>
        /// <param name="DepartCode">部门代码数组</param>
        /// <returns>部门名称数组</returns>
        public static string[] GetDepartmentName(string[] DepartCode)
        {
            return IQueryObj.GetDepartmentName(DepartCode);
        }

        /// <summary>
        ///根据UserID查询出所属Roles ID数组
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="type">分组类型</param>
        /// <returns>角色ID数组</returns>
        public static string[] GetUserRoles(int UserID, int type)
        {
            // Maps type 1 to GROUP_Divide, 2 to GROUP_Post, 3 to GROUP_Charge, and any other
            // value, such as 0 or 4, to GROUP_ALL; every branch replaces the initial assignment.
            GROUPUSER_TYPE grouptype = GROUPUSER_TYPE.GROUP_Divide;
            if (type == 1)
                grouptype = GROUPUSER_TYPE.GROUP_Divide;
            else if (type == 2)
                grouptype = GROUPUSER_TYPE.GROUP_Post;
            else if (type == 3)
                grouptype = GROUPUSER_TYPE.GROUP_Charge;
            else
                grouptype = GROUPUSER_TYPE.GROUP_ALL;
            return IQueryObj.GetUserRoles(UserID, grouptype);
        }

        /// <summary>
        ///根据UserID查询出所属Roles ID数组
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>角色ID数组</returns>
        public static string[] GetUserRoles(int UserID)
        {
            // Gives the same result as calling the overload with a type outside 1..3.
            return IQueryObj.GetUserRoles(UserID, GROUPUSER_TYPE.GROUP_ALL);   
        }

        /// <summary>
        /// 查询得到一个角色下的所有用户，包括非直属用户
        /// </summary>
        /// <param name="RoleCode">角色代码</param>
        /// <returns>返回用户列表</returns>
        public static MemberUserCollection GetAllUsersInRole(string RoleCode)
        {
            // Returns null for a blank code before any query, and also when the backend returns
            // null.
            if (string.IsNullOrEmpty(RoleCode))
                return null;
            UserInfoPack[] retUser = IQueryObj.GetAllUsersInRole(RoleCode);
            if (retUser != null)
            {
                MemberUserCollection userInfo = new MemberUserCollection(retUser);
                return userInfo;
            }
            return null;
        }

        /// <summary>
        /// 根据roleID返回用户datatable 如果用户权限是 WholeUser 则只返回自己
        /// </summary>
        /// <param name="RoleID">角色ID</param>
        /// <returns>角色下的直属用户列表</returns>
        public static DataSet GetOneFloorUsersByRoleID(int RoleID)
        {
            // Resolves the ID to a code first; an ID that gives a null or empty code returns null.
            string RoleCode = IQueryObj.GetRoleCodeByRoleID(RoleID);
            // 只处理一层，不用判断向下权限，因为直属用户里只会有WholeUser级别的            
            if (string.IsNullOrEmpty(RoleCode))
                return null;
            UserInfoPack[] UsersInRole = IQueryObj.GetOneFloorUsersInRole(RoleCode);
            // Null and empty user arrays both return null, so a non-null result always holds at
            // least one row.
            if (UsersInRole != null && UsersInRole.Length != 0)
            {
                DataSet ds = new DataSet();
                // The columns are added without a type, so they default to string, and each value
                // is converted to text when its row is added.
                DataTable dt = new DataTable();
                dt.Columns.Add("用户ID");
                dt.Columns.Add("名称");
                dt.Columns.Add("工号");
                dt.Columns.Add("备注");
                dt.Columns.Add("PASSWORD");
                dt.Columns.Add("INDEXORDER");
                for (int i = 0; i < UsersInRole.Length; i++)
                {
                    // The values are positional and must follow the column order above: ID, name,
                    // login name, remark, stored password, index order.
                    dt.Rows.Add(UsersInRole[i].UserID, UsersInRole[i].UserName, UsersInRole[i].LoginName, 
                        UsersInRole[i].Remark, UsersInRole[i].EncryptPsw, UsersInRole[i].IndexOrder);
                }
                ds.Tables.Add(dt);
                return ds;
            }
            return null;
        }

        #region login module
        /// <summary>
        /// Built on first access and kept in m_Query for every later call; the database handler is
        /// read from DbConfigInfo only at that moment.
        /// </summary>
        private static IMembershipQuery IQueryObj
        {
            get {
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
        private static IMembershipQuery m_Query;

        /// <summary>
        /// 根据用户ID获取一个用户所属的单位名称数组
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>dep名称</returns>
        public static string[] GetUserDepartmentName(int UserID)
        {
            return IQueryObj.GetUserDepartmentName(UserID);
        }

        /// <summary>
        /// 根据一个用户获得他负责的组的Code，返回的是一个角色代码列表
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>角色负责角色代码list</returns>
        public static string[] GetGroupCodesByChargeID(int UserID)
        {
            // Always asks for GROUP_Divide codes, and unlike the two-argument overload it does not
            // reject non-positive IDs.
            return IQueryObj.GetRoleCodesBySupervisorId(UserID,GROUPUSER_TYPE.GROUP_Divide);
        }
        /// <summary>
        /// 根据一个用户ID以及GroupUserType类型获得相应内容，返回的是一个角色代码列表，GroupUserType.GroupDivide 返回使用权的分组类型，GroupUserType.GroupPost 返回管理权的分组类型
        /// </summary>
        /// <param name="ChargeID">用户ID</param>
        /// <param name="GroupUserType">GroupUserType类型</param>
        /// <returns>角色代码列表</returns>
        public static string[] GetGroupCodesByChargeID(int ChargeID, GROUPUSER_TYPE GroupUserType)
        {
            // IDs of 0 or below throw ArgumentException before any query.
            if (ChargeID <= 0)
                throw new ArgumentException("Argument Error! ChargeID<1");
            return IQueryObj.GetRoleCodesBySupervisorId(ChargeID,GroupUserType);
        }

        /// <summary>
        /// 根据ChargeID得到一个GroupID的路径
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>角色Id的路径</returns>
        public static string[] GetUserRoleIDsPath(int UserID)
        {
            return IQueryObj.GetUserRoleIDsPath(UserID);
        }
        /// <summary>
        /// 得到整个树
        /// </summary>
        /// <param name="Node">树根node,所有子节点将被插入在这个子节点</param>
        /// <param name="RootCode">开始得到的树节点代码,如果现实的书以2为根，那么RootCode=2</param>
        /// <param name="LinkUrl">插入节点运行的href uri</param>
        /// <param name="target">该节点linkurl的运行target</param>
        /// <param name="checkbox">是否现实节点的复选框</param>
        /// <param name="ShowUser">是否要显示用户，如果为false,则只显示角色树结构</param>
        /// <param name="OnlySelectUser">该节点是否用户可以选择，如果为flase则用户或角色都可以，如果为true则只有user可以选中，role不可以</param>
        public static void GetAllUserTree(TreeNode Node, string RootCode, string LinkUrl, string target, bool checkbox, bool ShowUser, bool OnlySelectUser)
        {
            // A null Node or a blank RootCode throws ArgumentException before any options are
            // built.
            if (Node == null)
                throw new ArgumentException("Argument Error! Node is null!");
            if (String.IsNullOrEmpty(RootCode))
                throw new ArgumentException("Argument Error! RootCode Error!");
            // Role nodes and user nodes share LinkUrl and target; only the check-box flags differ
            // between them.
            RoleTreeOption op = new RoleTreeOption();
            op.RoleNodeUrl = LinkUrl;
            op.UserNodeUrl = LinkUrl;
            op.UserNodeTarget = target;
            op.RoleNodeTarget = target;
            op.ShowUser = ShowUser;
            op.ShowUserCheckBox = checkbox;
            // Role check boxes appear only when checkbox is true and OnlySelectUser is false. With
            // checkbox true and OnlySelectUser true, only users get check boxes; with checkbox
            // false, no node gets one.
            op.ShowRoleCheckBox = (checkbox && !OnlySelectUser);
            IQueryObj.FillOneRoleTree(Node, RootCode, op);
        }

        /// <summary>
        /// 讲一个树节点中的TreeNode.Select属性复制到另一个树的samevalue 节点中
        /// </summary>
        public static void GetSelectUserTree(TreeNode Node, string RootCode, string LinkUrl, string target, bool checkbox, bool ShowUser, bool OnlySelectUser, string[] UserID, string[] RoleID)
        {
            if (Node == null)
                throw new ArgumentException("Argument Error! Node is null!");
            if (String.IsNullOrEmpty(RootCode))
                throw new ArgumentException("Argument Error! RootCode Error!");
            RoleTreeOption op = new RoleTreeOption();
            op.RoleNodeUrl = LinkUrl;
            op.UserNodeUrl = LinkUrl;
            op.UserNodeTarget = target;
            op.RoleNodeTarget = target;
            op.ShowUser = ShowUser;
            op.ShowUserCheckBox = checkbox;
            op.ShowRoleCheckBox = (checkbox && !OnlySelectUser);
            // Uses the same options as GetAllUserTree, and also passes the user and role ID arrays
            // to FillOneRoleTree.
            IQueryObj.FillOneRoleTree(Node, RootCode, op, UserID, RoleID);
        }

        /// <summary>
        /// //根据ChargeID,GroupUserType，同时指定ref bool IsWholeUser;这样可以分得整个角色的用户编号，如果ref bool IsWholeUser; 则只是得到直属部下成员
        /// </summary>
        /// <param name="ChargeID">角色Id</param>
        /// <param name="GroupUserType">用户类型</param>
        /// <param name="IsWholeUser">是否整个角色</param>
        /// <returns>用户ID数组</returns>
        public static int[] GetUserIDsByChargeID(int ChargeID, GROUPUSER_TYPE GroupUserType, ref bool IsWholeUser)
        {
            // Rejects IDs of 0 or below. IsWholeUser is passed by reference, so whatever the
            // backend writes to it reaches the caller.
            if (ChargeID <= 0)
                throw new ArgumentException("Argument Error! ChargeID<1");
            return IQueryObj.GetUserIDBySupervisorId(ChargeID,GroupUserType,ref IsWholeUser);
        }

        /// <summary>
        /// 根据用户ID返回该用户所属的管理员的ID
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>用户ID数组</returns>
        public static int[] GetChargerByUserID(int UserID)
        {
            return IQueryObj.GetSupervisorIdByUserId(UserID);
        }

        /// <summary>
        /// 根据角色ID得到用户ID列表
        /// </summary>
        /// <param name="GroupID">角色ID</param>
        /// <returns>用户ID列表</returns>
        public static List<int> GetUserIDByGroupID(int[] GroupID)
        {
            return IQueryObj.GetUserIDByGroupID(GroupID);
        }
    }
}
