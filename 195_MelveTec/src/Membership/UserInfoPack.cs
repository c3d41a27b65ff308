/*
 * Carries one user to callers. The internal constructors fill it either from a FLOW_USERS row or
 * from explicit values, and they are the only way to set UserID, since it has no setter. A pack
 * built with the public constructor keeps UserID at 0.
 */
using System;

namespace MelveTec.Membership
{
	/// <summary>
	/// 用户信息封装
	/// </summary>
	public class UserInfoPack
	{
		#region 属性
		private int m_UserID;
		private string m_LoginName;
		private string m_UserName;
		/// <summary>
		/// Holds the PASSWORD column exactly as stored; the FLOW_USERS constructor copies it
		/// without change.
		/// </summary>
		private string m_EncryptPsw;
		private string m_Remark;
		private int m_IndexOrder;

		/// <summary>
		/// 用户ID
		/// </summary>
		/// <value>The user ID.</value>
		public int UserID
		{
			get { return m_UserID; }
		}

		/// <summary>
		/// 登录名
		/// </summary>
		/// <value>The name of the login.</value>
		public string LoginName
		{
			get { return m_LoginName; }
			set { m_LoginName = value; }
		}

		/// <summary>
		/// 用户名（真名）
		/// </summary>
		/// <value>The name of the user.</value>
		public string UserName
		{
			get { return m_UserName; }
			set { m_UserName = value; }
		}

		/// <summary>
		/// 加密密码
		/// </summary>
		/// <value>The encrypt PSW.</value>
		public string EncryptPsw
		{
			get { return m_EncryptPsw; }
			set { m_EncryptPsw = value; }
		}

		/// <summary>
		/// 获取或者设置备注
		/// </summary>
		/// <value>The remark.</value>
		public string Remark
		{
			get { return m_Remark; }
			set { m_Remark = value; }
		}

		/// <summary>
		/// 获取或者设置索引
		/// </summary>
		/// <value>The index order.</value>
		public int IndexOrder
		{
			get { return m_IndexOrder; }
			set { m_IndexOrder = value; }
		}

		#endregion

		/// <summary>
		/// 默认构造器
		/// </summary>
		public UserInfoPack()
		{

		}

		/// <summary>
		/// 内部用构造器
		/// </summary>
		/// <param name="user"></param>
		internal UserInfoPack(DataTblCtrlLayer.FLOW_USERS user)
		{
			// A null row leaves UserID and IndexOrder at 0 and the strings at null.
			if (user != null)
			{
				this.m_UserID = Convert.ToInt32(user.YongHuID);
				this.m_UserName = user.MingCheng;
				this.m_LoginName = user.GongHao;
				this.m_EncryptPsw = user.PASSWORD;
				this.m_Remark = user.BeiZhu;
				this.m_IndexOrder = user.INDEXORDER;
			}
		}

		/// <summary>
		/// 内部用构造器
		/// </summary>
		/// <param name="userID"></param>
		/// <param name="UserName"></param>
		/// <param name="LoginName"></param>
		internal UserInfoPack(int userID, string UserName, string LoginName, string EncryptPsw)
		{
			m_UserID = userID;
			// Name, login and password go through their setters, while m_UserID is written
			// directly because UserID has no setter.
			this.UserName = UserName;
			this.LoginName = LoginName;
			this.EncryptPsw = EncryptPsw;
		}

	}
}
