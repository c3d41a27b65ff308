/*
 * Carries out the write operations of IMembershipStore on one IDataBaseHandler by passing each
 * call to a helper. RoleRelation creates and updates roles, UserRoleRelation handles user-role
 * links and deletions, and UserAccount handles user records and passwords. Return values come
 * straight from these helpers, and only role deletion runs inside a DbTransactionScope.
 */
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using ZalraVia.ORM;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.Commons.Security;
namespace MelveTec.Membership.Implements
{
	public class MembershipStore : IMembershipStore
	{
		/// <summary>
		/// This handler is passed to every helper the class creates, so all calls use the same
		/// database handler.
		/// </summary>
		IDataBaseHandler m_handler;
		/// <summary>
		/// Built once in the constructor and reused, while new UserRoleRelation and UserAccount
		/// objects are created on each call.
		/// </summary>
		RoleRelation m_RoleRelation;

		public MembershipStore(IDataBaseHandler handler)
		{
			this.m_handler = handler;
			this.m_RoleRelation = new RoleRelation(m_handler);
		}

		/// <summary>
		/// 增加机构到某机构
		/// </summary>
		/// <param name="PRoleID"></param>
		/// <param name="RoleInfo"></param>
		/// <returns></returns>		
		public int AddNewRoleToRole(int PRoleID, RoleInfoPack RoleInfo)
		{
			return m_RoleRelation.CreateNewRole(PRoleID, RoleInfo);
		}

		/// <summary>
		/// 保存机构信息
		/// </summary>
		/// <param name="RoleInfo"></param>
		/// <returns></returns>		
		public bool SaveRoleInfo(RoleInfoPack RoleInfo)
		{
			return m_RoleRelation.UpdateRoleInfo(RoleInfo);
		}

		/// <summary>
		/// 删除机构
		/// </summary>
		/// <param name="RoleID"></param>
		public int DeleteOneRole(int RoleID)
		{
			// The delete runs inside a transaction scope on the same handler. Complete is reached
			// only when UserRoleRelation.DeleteOneRole returns without throwing, and the scope is
			// disposed after that when the using block exits.
			using (DbTransactionScope ts = new DbTransactionScope(m_handler))
			{
				int rt = new UserRoleRelation(m_handler).DeleteOneRole(RoleID);
				ts.Complete();
				return rt;
			}
		}
		/// <summary>
		/// 增加用户到某机构
		/// </summary>
		/// <param name="RoleID"></param>
		/// <param name="userinfo"></param>
		/// <returns></returns>
		public int AddNewUserToRole(int RoleID, UserInfoPack userinfo)
		{
			// The argument order flips here: the helper takes the user first and the role ID
			// second.
			return new UserRoleRelation(m_handler).CreateNewUser(userinfo, RoleID);
		}

		/// <summary>
		/// 增加用户
		/// </summary>
		/// <param name="userinfo"></param>
		/// <returns></returns>
		public int AddNewUser(UserInfoPack userinfo)
		{
			return new UserAccount(m_handler).CreateNewUser(userinfo);
		}

		/// <summary>
		/// 保存用户信息
		/// </summary>
		/// <param name="userinfo"></param>
		/// <returns></returns>
		public bool SaveUserInfo(UserInfoPack userinfo)
		{
			return new UserAccount(m_handler).UpdateUserInfo(userinfo);
		}

		/// <summary>
		/// 删除用户
		/// </summary>
		/// <param name="UserID"></param>
		public int DeleteOneUser(int UserID)
		{
			return new UserRoleRelation(m_handler).DeleteOneUser(UserID);
		}

		/// <summary>
		/// 添加用户与机构的关联
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="GroupId"></param>
		/// <returns></returns>
		public int AddUserRoleConnection(int userid, int GroupId)
		{
			return new UserRoleRelation(m_handler).AddUserRoleConnection(userid, GroupId);
		}

		/// <summary>
		/// 移除用户与机构的关联
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="GroupId"></param>
		/// <returns></returns>
		public int RemoveUserRoleConnection(int userid, int GroupId)
		{
			return new UserRoleRelation(m_handler).RemoveUserRoleConnection(userid, GroupId);
		}


		/// <summary>
		/// 移除关联
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public int RemoveUserRoleConnection(int userid)
		{
			return new UserRoleRelation(m_handler).RemoveUserRoleConnection(userid);
		}

		/// <summary>
		/// 重置用户密码
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		public string ResetUserPwd(int UserID, string LoginName)
		{
			return new UserAccount(m_handler).ResetUserPwd(UserID, LoginName);
		}

		/// <summary>
		/// 修改密码
		/// </summary>
		/// <param name="OldPsw"></param>
		/// <param name="NewPsw"></param>
		public string ChangeUserPwd(int UserID, string OldPsw, string NewPsw)
		{
			return new UserAccount(m_handler).ChangePwd(UserID, OldPsw, NewPsw);
		}

	}
}
