/*
 * Lazily reads and caches the database settings: Oracle owner, server type, connection string, the
 * encryption flag and the seed. Each setting is read first from ConfigurationManager appSettings
 * and then straight from the config file, and a missing value becomes an empty string. Every
 * getter checks its cache, then re-checks under one shared lock before loading, so each value is
 * loaded once. Config passes CONNECTION_STRING and DATASERVER_TYPE to ConfigTableCtrl.
 */
using System;

using MelveTec.DBBase;
using MelveTec.Utility;

namespace MelveTec.BaseConfig
{
	/// <summary>
	/// DBConfigStatic 的摘要说明。
	/// </summary>
	internal abstract class DBConfig:ConfigBase
	{
		#region 成员

        private static string m_OracleDbOwner;
        private static DataServerType m_DataSvrType;
        private static string m_ConnstringString;
        /// <summary>
        /// Nullable so that null means "not read yet", kept apart from a cached false.
        /// </summary>
        private static bool? m_EncryptPassword;
        private static string m_EncryptSeed;
		private static Object lockObj=new Object();
		#endregion


		#region 核心方法
		private static string GetValue(string KeyName)
		{
			// A key absent from ConfigurationManager falls back to reading the config file itself.
			string Value = GetConfigValueFromAppSettings(KeyName);
			if (Value == null)
			{
				Value = GetConfigValueByReadFile(KeyName);
			}
			
			// An empty string rather than null, so the null checks in the getters treat a missing
			// value as loaded.
			return (Value==null? "": Value);
		}
		#endregion

		#region config属性
		/// <summary>
		/// 获取Oracle用户所属者
		/// </summary>
		internal static string ORACLE_DBOWNER
		{
            get
            {
                if (m_OracleDbOwner != null)
                    return m_OracleDbOwner;
                lock (lockObj)
                {
                    if (m_OracleDbOwner != null)
                        return m_OracleDbOwner;
                    m_OracleDbOwner = GetValue("OracleDBOwner");
                    return m_OracleDbOwner;
                }
            }
		}
		/// <summary>
		/// 获取Oracle用户所属者
		/// </summary>
		internal static string OracleDBOwner
		{
			get
            {
                return ORACLE_DBOWNER;
            }
        }
		/// <summary>
		/// 获取或设置数据源类型
		/// </summary>
		internal static DataServerType DATASERVER_TYPE
		{
			get 
			{
                // none is the "not loaded" marker. If the stored text converts to none, the value
                // is read again on every call.
                if (m_DataSvrType != DataServerType.none )
                    return m_DataSvrType;
                lock (lockObj)
                {
                    if (m_DataSvrType != DataServerType.none)
                        return m_DataSvrType;
                    string datasvrType = GetValue("DataServerType");
                    m_DataSvrType = DataServerConvert.GetDataServerType(datasvrType);
                    return m_DataSvrType;
                }
			}
		}
		/// <summary>
		/// 获取或设置数据源连接字符串
		/// </summary>
		internal static string CONNECTION_STRING
		{
			get 
            {
                if (m_ConnstringString != null)
                    return m_ConnstringString;
                lock (lockObj)
                {
                    if (m_ConnstringString != null)
                        return m_ConnstringString ;
                    string connString = GetValue("ConnectionString");
                    // The decrypted text is what gets cached, so later calls return it without
                    // decrypting again.
                    if (EncryptPassword)
                    {
                        connString = EncryptHelper.DES_Decrypt(connString, "YOUR_DES_KEY");
                    }
                    m_ConnstringString = connString;
                }
                return m_ConnstringString; 
            }
		}
		/// <summary>
		/// 是否加密
		/// </summary>
		internal static bool EncryptPassword
		{
			get 
			{ 
				if( m_EncryptPassword != null )
                    return (bool)m_EncryptPassword;
                lock (lockObj)
                {
                    if (m_EncryptPassword != null)
                        return (bool)m_EncryptPassword;
                    string EncryptPassword = GetValue("EncryptPassword");
                    bool outValue;
                    // An unparsable or empty value leaves false, and that false is cached.
                    bool.TryParse(EncryptPassword, out outValue);
                    m_EncryptPassword = outValue;
                    return (bool)m_EncryptPassword;
                }
			}
		}
		/// <summary>
		///加密种子
		/// </summary>
		internal static string EncryptSeed
		{
			get 
            {
                if (m_EncryptSeed != null)
                    return m_EncryptSeed;

                lock (lockObj)
                {
                    if (m_EncryptSeed != null)
                        return m_EncryptSeed;
                    m_EncryptSeed = GetValue("EncryptSeed");
                    // Falls back to LoginNumSeed when EncryptSeed is empty. If both are empty, the
                    // cached value is an empty string.
                    if (string.IsNullOrEmpty(m_EncryptSeed))
                        m_EncryptSeed = GetValue("LoginNumSeed");  
                }
                return m_EncryptSeed; 
            }
		}
		#endregion
		
	}
}
