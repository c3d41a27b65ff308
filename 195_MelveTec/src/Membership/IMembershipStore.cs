namespace MelveTec.Membership
{
	/// <summary>
	/// IMembershipStore 的摘要说明
	/// </summary>
	public interface IMembershipStore
	{
		/// <summary>
		/// 添加用户与机构关联
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="GroupId"></param>
		/// <returns></returns>
		int AddUserRoleConnection(int userid, int GroupId);

		/// <summary>
		/// 删除角色
		/// </summary>
		/// <param name="GroupID"></param>
		int DeleteOneRole(int GroupID);

		/// <summary>
		/// 删除用户
		/// </summary>
		/// <param name="UserID"></param>
		int DeleteOneUser(int UserID);

		/// <summary>
		/// 移除用户与角色关联
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="GroupId"></param>
		/// <returns></returns>
		int RemoveUserRoleConnection(int userid, int GroupId);

		/// <summary>
		/// 移除用户工作GROUP，只能保留一个
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		int RemoveUserRoleConnection(int userid);

		/// <summary>
		/// 重置用户密码
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		string ResetUserPwd(int UserID, string LoginName);
		
		/// <summary>
		/// 增加角色到某角色
		/// </summary>
		/// <returns></returns>
		int AddNewRoleToRole(int PRoleID, RoleInfoPack RoleInfo);

		/// <summary>
		/// 保存角色信息
		/// </summary>
		/// <param name="RoleInfo"></param>
		/// <returns></returns>
		bool SaveRoleInfo(RoleInfoPack RoleInfo);
	
		/// <summary>
		/// 增加用户到某机构
		/// </summary>
		/// <param name="RoleID"></param>
		/// <param name="userinfo"></param>
		/// <returns></returns>
		int AddNewUserToRole(int RoleID, UserInfoPack userinfo);

		/// <summary>
		/// 增加一个用户
		/// </summary>
		/// <param name="userinfo"></param>
		/// <returns></returns>
		int AddNewUser(UserInfoPack userinfo);

		/// <summary>
		/// 保存用户信息
		/// </summary>
		/// <param name="userinfo"></param>
		/// <returns></returns>
		bool SaveUserInfo(UserInfoPack userinfo);
		
		/// <summary>
		/// 更改用户密码
		/// </summary>
		/// <param name="OldPsw"></param>
		/// <param name="NewPsw"></param>
		string ChangeUserPwd(int UserID, string OldPsw, string NewPsw);
	}
}
