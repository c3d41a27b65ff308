/*
 * Checks a login for the UAM service by looking up a FLOW_USERS row that matches both the 工号
 * (GongHao) and the hashed password. Lookup by ID or by name is not supported and throws
 * NotSupportedException.
 */
using System;
using ZalraVia.UAMServices;
using ZalraVia.UAMServices.Data;
using ZalraVia.DbConfiguration;
using ZalraVia.QuickDataBase.Common;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.Commons.Security;

namespace MelveTec.Membership.UAMSVC
{
	/// <summary>
	/// 获取用户实现
	/// </summary>
	public class UserProviderImpl:IUserProvider
	{
		#region IUserProvider 成员

		public ZalraVia.UAMServices.Data.ValidateUserResult ValidateUser(string name, string password)
		{
			DataTblCtrlLayer.FLOW_USERS user = new MelveTec.DataTblCtrlLayer.FLOW_USERS();
			user.GongHao = name;
			// The password is hashed with SHA_EncryptHash before the lookup, so the PASSWORD
			// column has to hold the same hash for a match.
			user.PASSWORD = EncryptUtils.SHA_EncryptHash(password);

			DataTblCtrlLayer.DAO4FLOW_USERS dao = new MelveTec.DataTblCtrlLayer.DAO4FLOW_USERS(user, ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler);
			user=dao.GetOne();
			// GetOne yields null when no row matches, and that is reported as InvalidOrNoPassword,
			// so an unknown name and a wrong password give the same result.
			if (user != null)
			{
				//验证合法帐户
				return ZalraVia.UAMServices.Data.ValidateUserResult.Valid;
			}				

			else
				//密码错误
				return ZalraVia.UAMServices.Data.ValidateUserResult.InvalidOrNoPassword;
		}

		public ZalraVia.UAMServices.Data.User GetUserByID(string userId)
		{
			throw new NotSupportedException();
		}

		public ZalraVia.UAMServices.Data.User GetUserByName(string userName)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
