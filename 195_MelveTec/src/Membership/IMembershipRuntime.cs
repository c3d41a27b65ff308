/*
 * Declares session-side membership operations: logging in with a login name, plain-text password
 * and IP, which returns a UserInfo and passes failure text out through ErrMsg; logging out by user
 * and MAC; marking one or all users offline; and checking whether a user is online from an IP.
 */
using MelveTec.WebSysModule;

namespace MelveTec.Membership
{
	/// <summary>
	/// IMembershipRuntime 的摘要说明
	/// </summary>
	public interface IMembershipRuntime
	{
		/// <summary>
		/// 设置特定用户离线
		/// </summary>
		/// <param name="UserID"></param>
		void SetUserOffLine(int UserID);

		/// <summary>
		/// 设置所有用户离线
		/// </summary>
		void SetAllUserOffline();

		/// <summary>
		/// 用户登出
		/// </summary>
		/// <param name="UserID">用户id</param>
		/// <param name="Mac">MAC</param>
		void UserLogOut(int UserID, string Mac);

		/// <summary>
		/// 登录
		/// </summary>
		/// <param name="UserCode">登录名</param>
		/// <param name="purePsw">密码（明文）</param>
		/// <param name="loginIP">登录ip</param>
		/// <returns></returns>
		UserInfo UserLogin(string UserCode, string purePsw, string loginIP, out string ErrMsg);

		/// <summary>
		/// 判断用户是否在线
		/// </summary>
		/// <param name="UserID"></param>
		/// <param name="loginIP"></param>
		/// <returns></returns>
		bool IsUserOnLine(int UserID, string loginIP);

		/// <summary>
		/// Takes a role code and the OnlyOnLine flag and returns UserInfoPack entries, the same
		/// type that the member queries of IMembershipQuery return.
		/// </summary>
		UserInfoPack[] GetOnLineInfo(string RoleCode, bool OnlyOnLine);
	}
}
