/*
 * Declares the read side of membership: lookups that turn user, role and department IDs, codes and
 * names into one another, plus queries for members, for whether one role or department lies within
 * another, and for supervisors and the users under them. Results come back as string or int
 * arrays, UserInfoPack and RoleInfoPack objects, DataSets or Hashtables, and the FillOneRoleTree
 * overloads build System.Web TreeNode trees shaped by a RoleTreeOption. Several methods take a
 * GROUPUSER_TYPE to choose department, duty or function groups, and the supervisor lookup reports
 * through its ref IsWholeUser flag. Paired overloads take either a single ID or code, or an array
 * of them.
 */
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Web.UI.WebControls;

namespace MelveTec.Membership
{
	/// <summary>
	/// IMembershipQuery 的摘要说明
	/// </summary>
	public interface IMembershipQuery
	{
		/// <summary>
		///由UserName反查登录名
		/// </summary>
		/// <param name="userName">UserName</param>
		/// <returns></returns>
		string[] GetUserLoginNamesByUserName(string userName);
		/// <summary>
		/// 管理员角色编码
		/// </summary>
		string AdminRoleCode { get; }

		/// <summary>
		/// 填充角色树（姓名树）
		/// </summary>
        /// <param name="RootNode">父树节点</param>
        /// <param name="RoleCode">角色编码</param>
		/// <param name="option"></param>
		void FillOneRoleTree(TreeNode RootNode, string RoleCode, RoleTreeOption option);

		/// <summary>
		/// 填充角色树（姓名树）
		/// </summary>
        /// <param name="RootNode">父树节点</param>
        /// <param name="RoleCode">角色编码</param>
		/// <param name="option"></param>
		void FillOneRoleTree(TreeNode RootNode, string RoleCode, RoleTreeOption option, string[] UserID, string[] RoleID);

		/// <summary>
		/// 通过角色编码查询角色名
		/// </summary>
        /// <param name="RoleCode">角色代码</param>
		/// <returns></returns>
		string GetRoleNameByRoleCode(string RoleCode);

		/// <summary>
		/// 通过角色编码列表查询角色名列表
		/// </summary>
        /// <param name="RoleCodes">角色代码</param>
		/// <returns></returns>
		string[] GetRoleNameByRoleCode(string[] RoleCodes);

		/// <summary>
		/// 通过角色id查询角色名
		/// </summary>
        /// <param name="RoleID">角色ID</param>
		/// <returns></returns>
		string GetRoleNameByRoleID(int RoleID);

		/// <summary>
		/// 获取角色下的成员
		/// </summary>
        /// <param name="RoleCode">角色代码</param>
		/// <returns></returns>
		UserInfoPack[] GetAllUsersInRole(string RoleCode);

		/// <summary>
		/// 获取角色下的成员
		/// </summary>
        /// <param name="RoleCode">角色代码</param>
		/// <returns></returns>
		UserInfoPack[] GetOneFloorUsersInRole(string RoleCode);

		/// <summary>
		/// 通过角色id查询角色编码
		/// </summary>
        /// <param name="RoleID">角色id</param>
		/// <returns></returns>
		string GetRoleCodeByRoleID(int RoleID);

		/// <summary>
		/// 通过角色id列表查询角色编码列表
		/// </summary>
        /// <param name="RoleID">角色id</param>
		/// <returns></returns>
		string[] GetRoleCodeByRoleID(int[] RoleID);

		/// <summary>
		/// 通过角色编码查询角色id
		/// </summary>
        /// <param name="RoleCode">角色编码</param>
		/// <returns></returns>
		int GetRoleIDByRoleCode(string RoleCode);

		/// <summary>
		/// 通过角色代码列表查询角色id
		/// </summary>
        /// <param name="GroupCodes">角色代码列表</param>
		/// <returns></returns>
		string[] GetRoleIDByRoleCode(string[] GroupCodes);

		/// <summary>
		/// 由用户ID获取用户名
		/// </summary>
        /// <param name="UserID">用户ID</param>
		/// <returns></returns>
		string GetUserNameByID(int UserID);

		/// <summary>
		/// 由用户ID获取其归属角色
		/// </summary>
        /// <param name="UserID">用户ID</param>
		/// <param name="type"></param>
		/// <returns></returns>
		string[] GetUserRoles(int UserID, GROUPUSER_TYPE type);

		/// <summary>
		/// 检测角色是否在另角色之内
		/// </summary>
        /// <param name="RoleCodeA">角色代码A</param>
        /// <param name="RoleCodeB">角色代码B</param>
		/// <returns></returns>
		bool IsRoleInRole(string RoleCodeA, string RoleCodeB);

		/// <summary>
		/// 根据ID获得用户信息包的数组
		/// </summary>
        /// <param name="UserIds">用户ID</param>
		/// <returns></returns>
		UserInfoPack[] GetUsersInfo(int[] UserIds);

		/// <summary>
		/// 获得系统所有的用户信息
		/// </summary>
		/// <returns></returns>
		UserInfoPack[] GetAllUserInfos();
	
		/// <summary>
		/// 根据ID获得一个用户信息
		/// </summary>
        /// <param name="UserId">用户id</param>
		/// <returns></returns>
		UserInfoPack GetUsersInfo(int UserId);

		/// <summary>
		/// 检测用户是否属于某角色
		/// </summary>
        /// <param name="UserID">用户id</param>
        /// <param name="RoleCode">角色代码</param>
		/// <returns></returns>
		bool IsUserInRole(int UserID, string RoleCode);

		/// <summary>
		/// 检测用户是否是系统管理员
		/// </summary>
        /// <param name="UserID">用户id</param>
		/// <returns></returns>
		bool IsUserInSuperAdmin(int UserID);

		/// <summary>
		/// 根据ID获取用户名
		/// </summary>
        /// <param name="UserIDs">用户ID</param>
		/// <returns></returns>
		string[] GetUserNamesByIDs(string[] UserIDs);

		/// <summary>
		/// 判断用户名是否存在
		/// </summary>
        /// <param name="LoginName">登录名</param>
		/// <returns></returns>
		bool IsUserExist(string LoginName);

		/// <summary>
		/// 获取指定深度的角色组
		/// </summary>
        /// <param name="GroupCode">角色代码</param>
        /// <param name="Deep">角色深度</param>
        /// <param name="PrecisionMatch">是否精确匹配</param>
		/// <returns></returns>
		string[] FilterRoleCode(string[] GroupCode, int Deep, bool PrecisionMatch);

		/// <summary>
		///  由用户ID获取其角色IDPath集合
		/// </summary>
        /// <param name="UserID">用户ID</param>
		/// <returns></returns>
		string[] GetUserRoleIDsPath(int UserID);

		/// <summary>
		/// 根据登陆名查询用户id
		/// </summary>
        /// <param name="LoginName">登录名</param>
		/// <returns></returns>
		int GetUserIDByLoginName(string LoginName);

		/// <summary>
		/// 根据用户名查询用户id
		/// </summary>
        /// <param name="UserName">用户名</param>
		/// <returns></returns>
		int GetUserIDByUserName(string UserName);

		/// <summary>
		/// 获取角色下的角色
		/// </summary>
        /// <param name="RoleCode">角色代码</param>
		/// <returns></returns>
		RoleInfoPack[] GetOneFloorRoles(string RoleCode);

		/// <summary>
		/// 获取机构信息
		/// </summary>
		/// <returns></returns>
		DataSet GetAllDepartInfos();

		/// <summary>
		/// 获取机构信息
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		DataSet GetGroupInfosByType(int type);

		/// <summary>
		/// 获取机构信息
		/// </summary>
        /// <param name="roleCode">角色代码</param>
		/// <returns></returns>
		DataSet GetGroupInfosByRoleCode(string roleCode);

		/// <summary>
		/// 获取角色信息
		/// </summary>
        /// <param name="RoleCode"></param>
		/// <returns></returns>
		RoleInfoPack GetRoleInfo(string RoleCode);

		/// <summary>
		/// 测试角色是否属于管理员角色
		/// </summary>
        /// <param name="RoleCode"></param>
		/// <returns></returns>
		bool IsRoleInSuperAdmin(string RoleCode);

		/// <summary>
		/// 求两个角色的交集（取出深度最小的角色）
		/// </summary>
        /// <param name="RoleCodeA">角色代码A</param>
        /// <param name="RoleCodeB">角色代码B</param>
		/// <returns></returns>
		UserInfoPack[] GetUsersInRoleIntersection(string RoleCodeA, string RoleCodeB);

		/// <summary>
		/// Returns a Hashtable of the same kind as IDeptQuery.GetDeptCollection, which its
		/// declaration documents as an ID-to-code collection; keys and values come out as object
		/// and must be cast by the caller.
		/// </summary>
		Hashtable GetDepartmentCollection();
		/// <summary>
		/// Takes a depth in the same way as IDeptQuery.GetDeptCollection(int DeptDeep), which is
		/// documented as returning the departments at that depth.
		/// </summary>
		Hashtable GetDepartmentCollection(int DepartmentDeep);
		/// <summary>
		/// Maps an array of department codes to an array of names, in the same way as
		/// IDeptQuery.GetDeptName.
		/// </summary>
		string[] GetDepartmentName(string[] DepartCode);
		/// <summary>
		/// Returns the names of the departments a user belongs to, in the same way as
		/// IDeptQuery.GetUserDeptName; UserDeptRelation.GetUserDepts, which finds the same
		/// membership as codes, returns null rather than an empty array when the user has none.
		/// </summary>
		string[] GetUserDepartmentName(int UserID);
		/// <summary>
		/// 由用户Id返回主管ID
		/// </summary>
        /// <param name="UserID">用户ID</param>
		/// <returns></returns>
		int[] GetSupervisorIdByUserId(int UserID);
		/// <summary>
		/// 返回组的所有成员用户ID集合
		/// </summary>
        /// <param name="GroupID">组id</param>
		/// <returns></returns>
		List<int> GetUserIDByGroupID(int[] GroupID);

		/// <summary>
		/// 由主管Id返回所管辖的用户ID列表
		/// </summary>
        /// <param name="UserID">用户ID</param>
		/// <param name="gIndex"></param>
		/// <param name="IsWholeUser"></param>
		/// <returns></returns>
		int[] GetUserIDBySupervisorId(int UserID, GROUPUSER_TYPE gIndex, ref bool IsWholeUser);

		/// <summary>
		/// 由主管Id返回角色编码列表
		/// </summary>
        /// <param name="UserID">用户ID</param>
		/// <param name="gIndex"></param>
		/// <returns></returns>
		string[] GetRoleCodesBySupervisorId(int UserID, GROUPUSER_TYPE gIndex);
	}
}
