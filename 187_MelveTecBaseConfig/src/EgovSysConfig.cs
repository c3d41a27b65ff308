/*
 * Lazily loads web settings from Config.Instance under ConfigType.Web and caches each one in a
 * static field. Every getter uses the same steps: a lock-free check, a locked recheck and a single
 * fetch. The getters are instance properties, but all backing fields, including the lock, are
 * static, so every instance sees the same cached values; callers reach them through Instance.
 * GetValue turns a missing value into "", which ends loading for that key after its first read.
 * Only CheckAuthenticateFileTypes reshapes its text, into an upper-case array with a built-in
 * default.
 */
using System;
using MelveTec.Utility;

namespace MelveTec.BaseConfig
{
	public class EgovSysConfig:Config
	{
		#region 变量定义
		/// <summary>
		/// Created on first access without a lock, so two threads could each create one. No state
		/// lives in an instance, so either object returns the same values, and later callers get
		/// whichever was stored last.
		/// </summary>
		private static EgovSysConfig m_Instance;
		public static EgovSysConfig Instance
		{
			get
			{
				if(m_Instance == null)
					m_Instance = new EgovSysConfig();
				return m_Instance;
			}
		}

		/// <summary>
		/// Each field stays null until its getter first runs and is never reset afterwards, so a
		/// setting changed later is not picked up by this class.
		/// </summary>
		private static string m_MessageRefleshTime = null;
		private static string m_MapPoolRefreshTime = null;
		private static string m_SysTempDirPath = null;
		private static string m_configFile = null;
		private static string m_MessageOverday = null;
		private static string m_UpLoadFlieModal = null;
		private static string m_CaseMaterialStorageDir = null;
		private static string m_ftpFileType = null;
		private static string m_WordTemplatePath = null;
		private static string m_SysVersion= null;
		private static string m_UrlShowTarget = null;
		private static string[] m_CheckAuthenticateFileTypes = null;//2005-3-21修改
		private static string m_UnCheckAuthenticateFiles = null;
		private static string m_SuperviseNodeID =null;
		private static string m_SysManageNodeID = null;

		/// <summary>
		/// Guards only first loads; once a field is set, its getter returns without taking the
		/// lock.
		/// </summary>
		private static object lockObj = new object(); 

		#endregion

		#region 公共属性

		/// <summary>
		/// Returned as raw text, with "" when nothing is configured; any conversion to seconds or a
		/// number is left to the caller.
		/// </summary>
		public string MessageRefleshTime
		{
			get
			{
				if(m_MessageRefleshTime != null)
					return m_MessageRefleshTime;
				lock(lockObj)
				{
					if(m_MessageRefleshTime != null)
						return m_MessageRefleshTime;
				
					m_MessageRefleshTime = GetValue(KeyCollection.Web_MessageRefleshTime);
				}
				return m_MessageRefleshTime;
			}
		}

		public string MapPoolRefreshTime
		{
			get
			{
				if(m_MapPoolRefreshTime != null)
					return m_MapPoolRefreshTime;

				lock(lockObj)
				{
					if(m_MapPoolRefreshTime != null)
						return m_MapPoolRefreshTime;

					m_MapPoolRefreshTime = GetValue(KeyCollection.Web_MapPoolRefreshTime);
				}
				return m_MapPoolRefreshTime;
			}
		}

		public string SysTempDirPath
		{
			get
			{
				if(m_SysTempDirPath != null)
					return m_SysTempDirPath;

				lock(lockObj)
				{
					if(m_SysTempDirPath != null)
						return m_SysTempDirPath;

					m_SysTempDirPath = GetValue(KeyCollection.Web_SysTempDirPath);
				}
				return m_SysTempDirPath;
			}
		}

		public string configFile
		{
			get
			{
				if(m_configFile != null)
					return m_configFile;

				lock(lockObj)
				{
					if(m_configFile != null)
						return m_configFile;

					m_configFile = GetValue(KeyCollection.Web_configFile);
				}
				return m_configFile;
			}
		}

		public string MessageOverday
		{
			get
			{
				if(m_MessageOverday != null)
					return m_MessageOverday;

				lock(lockObj)
				{
					if(m_MessageOverday != null)
						return m_MessageOverday;

					m_MessageOverday = GetValue(KeyCollection.Web_MessageOverday);
				}
				return m_MessageOverday;
			}
		}

		public string UpLoadFlieModal
		{
			get
			{
				if(m_UpLoadFlieModal != null)
					return m_UpLoadFlieModal;

				lock(lockObj)
				{
					if(m_UpLoadFlieModal != null)
						return m_UpLoadFlieModal;

					m_UpLoadFlieModal = GetValue(KeyCollection.Web_UpLoadFlieModal);
				}
				return m_UpLoadFlieModal;
			}
		}

		public string CaseMaterialStorageDir
		{
			get
			{
				if(m_CaseMaterialStorageDir != null)
					return m_CaseMaterialStorageDir;

				lock(lockObj)
				{
					if(m_CaseMaterialStorageDir != null)
						return m_CaseMaterialStorageDir;

					m_CaseMaterialStorageDir = GetValue(KeyCollection.Web_CaseMaterialStorageDir);
				}
				return m_CaseMaterialStorageDir;
			}
		}

		public string ftpFileType
		{
			get
			{
				if(m_ftpFileType != null)
					return m_ftpFileType;

				lock(lockObj)
				{
					if(m_ftpFileType != null)
						return m_ftpFileType;

					m_ftpFileType = GetValue(KeyCollection.Web_ftpFileType);
				}
				return m_ftpFileType;
			}
		}

		public string WordTemplatePath
		{
			get
			{
				if(m_WordTemplatePath != null)
					return m_WordTemplatePath;

				lock(lockObj)
				{
					if(m_WordTemplatePath != null)
						return m_WordTemplatePath;

					m_WordTemplatePath = GetValue(KeyCollection.Web_WordTemplatePath);
				}
				return m_WordTemplatePath;
			}
		}

		public string SysVersion
		{
			get
			{
				if(m_SysVersion != null)
					return m_SysVersion;
				
				lock(lockObj)
				{
					if(m_SysVersion != null)
						return m_SysVersion;
					m_SysVersion = GetValue(KeyCollection.Web_SysVersion);
				}
				return m_SysVersion;
			}
		}

		public string UrlShowTarget
		{
			get
			{
				if(m_UrlShowTarget != null)
					return m_UrlShowTarget;

				lock(lockObj)
				{
					if(m_UrlShowTarget != null)
						return m_UrlShowTarget;

					m_UrlShowTarget = GetValue(KeyCollection.Web_UrlShowTarget);
				}
				return m_UrlShowTarget;
			}
		}

		/// <summary>
		/// Returns the cached array itself, so a caller that changes an element changes it for
		/// every later caller.
		/// </summary>
		public string[] CheckAuthenticateFileTypes
		{
			get
			{
				if(m_CheckAuthenticateFileTypes != null)
					return m_CheckAuthenticateFileTypes;
				
				lock(lockObj)
				{
					if(m_CheckAuthenticateFileTypes != null)
						return m_CheckAuthenticateFileTypes;

					// The value is upper-cased before it is split on ';', so "aspx;.Vfd" becomes
					// {"ASPX", ".VFD"}. A trailing ';' adds an empty entry, and no trimming is
					// done, so " .ascx" keeps its leading space.
					string types=GetValue(KeyCollection.Web_CheckAuthenticateFileTypes);
					// GetValue maps a missing key to "", never null, so an empty value is treated
					// as an absent setting and gives the default list.
					if(types==null || types.Length==0)
					{
						//缺省类型
						m_CheckAuthenticateFileTypes=new string[]{".ASPX",".VFD",".ASCX"};
					}
					else
						//需要检查的文件类型
						m_CheckAuthenticateFileTypes=types.ToUpper().Split(';');
				}
				return m_CheckAuthenticateFileTypes;
			}
		}

		public string UnCheckAuthenticateFiles
		{
			get
			{
				if(m_UnCheckAuthenticateFiles != null)
					return m_UnCheckAuthenticateFiles;
				lock(lockObj)
				{
					if(m_UnCheckAuthenticateFiles != null)
						return m_UnCheckAuthenticateFiles;
					m_UnCheckAuthenticateFiles = GetValue(KeyCollection.Web_UnCheckAuthenticateFiles);
				}
				return m_UnCheckAuthenticateFiles;
			}
		}

		public string SuperviseNodeID
		{
			get
			{
				if(m_SuperviseNodeID != null)
					return m_SuperviseNodeID;
				lock(lockObj)
				{
					if(m_SuperviseNodeID != null)
						return m_SuperviseNodeID;
					m_SuperviseNodeID = GetValue(KeyCollection.Web_SuperviseNodeID);
				}
				return m_SuperviseNodeID;
			}
		}
		public string SysManageNodeID
		{
			get
			{
				if(m_SysManageNodeID != null)
					return m_SysManageNodeID;
				lock(lockObj)
				{
					if(m_SysManageNodeID != null)
						return m_SysManageNodeID;
					m_SysManageNodeID = GetValue(KeyCollection.Web_SysManageNodeID);
				}
				return m_SysManageNodeID;
			}
		}

		#endregion

		#region 私有方法
		/// <summary>
		/// Same null-to-"" mapping as in AuthorizationConfig, but it reads ConfigType.Web. The
		/// string is cached as is, so settings such as MessageRefleshTime or MessageOverday are not
		/// parsed here.
		/// </summary>
		private static string GetValue(string KeyName)
		{
			string content = Config.Instance.GetConfigValue(ConfigType.Web,KeyName);
			return content ==null?"" :content;
		}
		#endregion
	}
}
