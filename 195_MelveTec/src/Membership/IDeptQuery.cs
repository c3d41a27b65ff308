using System.Collections;
using System.Web.UI.WebControls;

namespace MelveTec.Membership
{
	/// <summary>
	/// IDeptQuery 的摘要说明
	/// </summary>
	public interface IDeptQuery
	{
		/// <summary>
		/// 增加机构
		/// </summary>
		/// <param name="PDeptID">父机构ID</param>
		/// <param name="DeptInfo">机构信息</param>
		/// <returns></returns>
		int AddNewDeptToDept(int PDeptID, RoleInfoPack DeptInfo);

		/// <summary>
		/// 添加用户与机构的关联
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="DeptId"></param>
		/// <returns></returns>
		int AddUserDeptConnection(int userid, int DeptId);

		/// <summary>
		/// 重载，直接添加用户到机构下
		/// </summary>
		/// <param name="DeptID"></param>
		/// <param name="userinfo"></param>
		/// <returns></returns>
		int AddNewUserToDept(int DeptID, UserInfoPack userinfo);

		/// <summary>
		/// 删除机构
		/// </summary>
		/// <param name="DeptID"></param>
		int DeleteOneDept(int DeptID);

		/// <summary>
		/// 移除关联
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="DeptId"></param>
		/// <returns></returns>
		int RemoveUserDeptConnection(int userid, int DeptId);

		/// <summary>
		/// 移除关联
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		int RemoveUserDeptConnection(int userid);

		/// <summary>
		/// 保存机构信息
		/// </summary>
		/// <param name="DeptInfo"></param>
		/// <returns></returns>
		bool SaveDeptInfo(RoleInfoPack DeptInfo);

		/// <summary>
		/// 获取机构信息
		/// </summary>
		/// <param name="DeptCode"></param>
		/// <returns></returns>
		RoleInfoPack GetDeptInfo(string DeptCode);

		/// <summary>
		/// 通过机构ID查询机构编码 
		/// </summary>
		/// <param name="DeptID"></param>
		/// <returns></returns>
		string GetDeptCodeByID(int DeptID);

		/// <summary>
		/// 通过机构ID列表查询机构编码列表
		/// </summary>
		/// <param name="DeptID"></param>
		/// <returns></returns>
		string[] GetDeptCodeByID(int[] DeptID);

		/// <summary>
		/// 通过机构编码查询机构ID
		/// </summary>
		/// <param name="DeptCode"></param>
		/// <returns></returns>
		int GetDeptIDByCode(string DeptCode);

		/// <summary>
		/// 通过机构编码列表查询机构ID列表
		/// </summary>
		/// <param name="DeptCodes"></param>
		/// <returns></returns>
		string[] GetDeptIDByCode(string[] DeptCodes);

		/// <summary>
		/// 通过机构ID查询机构名
		/// </summary>
		/// <param name="DeptID"></param>
		/// <returns></returns>
		string GetDeptNameByID(int DeptID);

		/// <summary>
		/// 通过机构编码查询机构名
		/// </summary>
		/// <param name="DeptCode"></param>
		/// <returns></returns>
		string GetDeptNameByCode(string DeptCode);
		
		/// <summary>
		/// 通过机构编码列表查询机构名列表
		/// </summary>
		/// <param name="DeptCodes"></param>
		/// <returns></returns>
		string[] GetDeptNameByCode(string[] DeptCodes);

		/// <summary>
		/// 获取有序集合（ID-Code）
		/// </summary>
		/// <returns></returns>
		Hashtable GetDeptCollection();

		/// <summary>
		/// 获取指定深度的机构有序集合（ID-Code）
		/// </summary>
		/// <returns></returns>
		Hashtable GetDeptCollection(int DeptDeep);

		/// <summary>
		/// 通过机构编码列表查询机构名列表
		/// </summary>
		/// <param name="DeptCode"></param>
		/// <returns></returns>
		string[] GetDeptName(string[] DeptCode);

		/// <summary>
		/// 获取机构下的组织
		/// </summary>
		/// <param name="DeptCode"></param>
		/// <returns></returns>
		RoleInfoPack[] GetOneFloorDepts(string DeptCode);

		/// <summary>
		/// 获取用户所属机构ID
		/// </summary>
		/// <param name="UserID"></param> 
		/// <returns></returns>
		string[] GetUserDepts(int UserID);

		/// <summary>
		/// 判断用户是否属于组织
		/// </summary>
		/// <param name="UserID"></param>
		/// <param name="DeptCode"></param>
		/// <returns></returns>
		bool IsUserInDept(int UserID, string DeptCode);

		/// <summary>
		/// 获取用户所属机构名
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		string[] GetUserDeptName(int UserID);

		/// <summary>
		/// 由用户ID获取其所属机构IDPath
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		string[] GetUserDeptsIDsPath(int UserID);

		/// <summary>
		/// 由主管Id返回所管辖的机构编码列表
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		string[] GetDeptCodesByDirectorId(int UserID);

		/// <summary>
		/// 由主管Id返回所管辖的用户ID列表
		/// </summary>
		/// <param name="UserID"></param>
		/// <param name="IsWholeUser"></param>
		/// <returns></returns>
		int[] GetUserIDByDirectorId(int UserID, ref bool IsWholeUser);

		/// <summary>
		/// 由用户id返回主管ID列表
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		int[] GetDirectorIdByUserId(int UserID);
	
		/// <summary>
		/// 获取机构成员
		/// </summary>
		/// <returns></returns>
		UserInfoPack[] GetOneFloorUsersInDept(string DeptCode);

		/// <summary>
		/// 获取机构成员（包括下属机构）
		/// </summary>
		/// <returns></returns>
		UserInfoPack[] GetAllUsersInDept(string DeptCode);

		/// <summary>
		/// 判断机构是否在指定机构之内
		/// </summary>
		/// <param name="DeptCodeA"></param>
		/// <param name="DeptCodeB"></param>
		/// <returns></returns>
		bool IsDeptInDept(string DeptCodeA, string DeptCodeB);

		/// <summary>
		/// 获取指定深度的机构组
		/// </summary>
		/// <param name="DeptCode"></param>
		/// <param name="Deep"></param>
		/// <param name="PrecisionMatch"></param>
		/// <returns></returns>
		string[] FilterDeptCode(string[] DeptCode, int Deep, bool PrecisionMatch);

		/// <summary>
		/// 求两个机构的交集（取出前深度最小的机构）
		/// </summary>
		/// <param name="DeptCodeA"></param>
		/// <param name="DeptCodeB"></param>
		/// <returns></returns>
		UserInfoPack[] GetUsersInDeptIntersection(string DeptCodeA, string DeptCodeB);

		/// <summary>
		/// 填充机构树
		/// </summary>
		/// <param name="RootNode"></param>
		/// <param name="DeptCode"></param>
		void FillOneDeptTree(TreeNode RootNode, string DeptCode, RoleTreeOption option);
	}
}
