/*
 * Lazily loads authorization settings from Config.Instance under ConfigType.Authorization and
 * caches each one in a static field for the life of the process. Every property uses the same
 * double-checked pattern: a lock-free null test, then a second test inside the shared lockObj,
 * then one fetch through GetValue or GetDeepValue. GetValue turns a missing value into "", so a
 * string field is non-null after its first successful read and later reads never go back to
 * Config. The two int properties parse their text differently: LoginType is lenient and
 * DepartmentDeep is strict.
 */
using System;
using MelveTec.Utility;

namespace MelveTec.BaseConfig
{
	public abstract class AuthorizationConfig:Config
	{
		#region 变量定义
		private static System.Nullable<int> m_LoginType = null;		
		private static string m_AdminUserRoleCode = null;		
		private static string m_SysManageTopTreeCode = null;
        private static string m_LoginNumSeed = null;
		private static string m_LoginNumLength = null;
		private static string m_UserPasswordMinLength = null;
		private static string m_AdminRoles = null;
		private static System.Nullable<int> m_DepartmentDeep = null;
		private static string m_HiddenDepartmentGroupCode = null;
		private static string m_AllDepartmentGroupCode = null;

		/// <summary>
		/// A single lock is shared by all properties here, so the first load of one setting briefly
		/// blocks first loads of the others; values already cached skip the lock entirely.
		/// </summary>
		private static object lockObj = new object(); 
		#endregion

		#region 公共属性
		/// <summary>
		/// 管理员代码
		/// </summary>
		public static string AdminUserRoleCode
		{
			get
			{
				if(m_AdminUserRoleCode != null)
					return m_AdminUserRoleCode;
				lock(lockObj)
				{
					// The second check inside the lock stops two threads that both saw null from
					// fetching twice; the first thread to enter stores the value and the other
					// returns it.
					if(m_AdminUserRoleCode != null)
						return m_AdminUserRoleCode;

					// Reads the Auth_AdminRoles key, the same key AdminRoles uses, so both
					// properties return the same text while each caches it in its own field.
					m_AdminUserRoleCode = GetValue(KeyCollection.Auth_AdminRoles);
				}
				return m_AdminUserRoleCode;
			}
		}

		public static string SysManageTopTreeCode
		{
			get
			{
				if(m_SysManageTopTreeCode != null)
					return m_SysManageTopTreeCode;
				lock(lockObj)
				{
					if(m_SysManageTopTreeCode != null)
						return m_SysManageTopTreeCode;

					m_SysManageTopTreeCode = GetValue(KeyCollection.Auth_SysManageTopTreeCode);
				}
				return m_SysManageTopTreeCode;
			}
		}

		/// <summary>
		/// 登陆随机数的种子
		/// </summary>
		public static string LoginNumSeed
		{
			get
			{
                if (m_LoginNumSeed != null)
                    return m_LoginNumSeed;
				lock(lockObj)
				{
					if(m_LoginNumSeed != null)
						return m_LoginNumSeed;
					
					m_LoginNumSeed = GetValue(KeyCollection.Auth_LoginNumSeed);
				}
				return m_LoginNumSeed;
			}
		}

		public static string LoginNumLength//登陆随机数位数
		{
			get
			{
				if(m_LoginNumLength != null)
					return m_LoginNumLength;

				lock(lockObj)
				{
					if(m_LoginNumLength != null)
						return m_LoginNumLength;
					
					m_LoginNumLength = GetValue(KeyCollection.Auth_LoginNumLength);
				}
				return m_LoginNumLength;
			}

		}
		public static string UserPasswordMinLength
		{
			get
			{
				if(m_UserPasswordMinLength != null)
					return m_UserPasswordMinLength;
				lock(lockObj)
				{
					if(m_UserPasswordMinLength != null)
						return m_UserPasswordMinLength;

					m_UserPasswordMinLength = GetValue(KeyCollection.Auth_UserPasswordMinLength);
				}
				return m_UserPasswordMinLength;
			}
		}

		public static int LoginType
		{
			get
			{
				if (m_LoginType != null)
					return (int)m_LoginType;

				lock(lockObj)
				{
					if (m_LoginType != null)
						return (int)m_LoginType;
					
					string content = GetValue(KeyCollection.Auth_LoginType);

					// Empty or unparsable text falls back to 0, for example "" gives 0, "abc"
					// gives 0 and "-1" gives -1. The result is cached, so a bad value is not read
					// again.
					if(string.IsNullOrEmpty(content))
						m_LoginType = 0;
					else
					{
						int v;
						if(int.TryParse(content, out v))
							m_LoginType = v;
						else
							m_LoginType = 0;
					}
				}
				return (int)m_LoginType;
			}
		}

		public static string AdminRoles
		{
			get
			{
				if(m_AdminRoles != null)
					return m_AdminRoles;

				lock(lockObj)
				{
					if(m_AdminRoles != null)
						return m_AdminRoles;
					
					m_AdminRoles = GetValue(KeyCollection.Auth_AdminRoles);
				}
				return m_AdminRoles;
			}
		}

		public static int DepartmentDeep
		{
			get
			{
				if (m_DepartmentDeep != null)
					return (int)m_DepartmentDeep;

				lock(lockObj)
				{
					if (m_DepartmentDeep != null)
						return (int)m_DepartmentDeep;
					
					// Unlike LoginType, text that is not an integer, including "", makes
					// Convert.ToInt32 throw FormatException. The field then stays null and the
					// next read tries again.
					m_DepartmentDeep = GetDeepValue(KeyCollection.Auth_DepartmentDeep);
				}
				return (int)m_DepartmentDeep;
			
			}
		}

		public static string HiddenDepartmentGroupCode
		{
			get
			{
				if(m_HiddenDepartmentGroupCode != null)
					return m_HiddenDepartmentGroupCode;

				lock(lockObj)
				{
					if(m_HiddenDepartmentGroupCode != null)
						return m_HiddenDepartmentGroupCode;
					
					m_HiddenDepartmentGroupCode = GetValue(KeyCollection.Auth_HiddenDepartmentGroupCode);
				}
				return m_HiddenDepartmentGroupCode;
			}
		}
		public static string AllDepartmentGroupCode
		{
			get
			{
				if(m_AllDepartmentGroupCode != null)
					return m_AllDepartmentGroupCode;

				lock(lockObj)
				{
					if(m_AllDepartmentGroupCode != null)
						return m_AllDepartmentGroupCode;
					
					m_AllDepartmentGroupCode = GetValue(KeyCollection.Auth_AllDepartmentGroupCode);
				}
				return m_AllDepartmentGroupCode;
			}
		}
		#endregion

		#region 私有方法
		private static string GetValue(string KeyName)
		{
			string content = Config.Instance.GetConfigValue(ConfigType.Authorization, KeyName);
			// Maps null to "" so the cache field becomes non-null and the getters stop fetching
			// this key.
			return content ==null?"" :content;
		}
		private static int GetDeepValue(string KeyName)
		{
			string content = Config.Instance.GetConfigValue(ConfigType.Authorization, KeyName);
			return content ==null ? 0 : Convert.ToInt32(content);
		}
		#endregion

	}
}
