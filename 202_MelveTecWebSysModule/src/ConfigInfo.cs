/*
 * Reads application settings on first use and caches each one in a static field. Every property
 * checks its field, then takes the shared lockObj and checks again, and only then reads
 * ConfigurationManager.AppSettings, falling back to GetConfigValueByReadFile, which parses the
 * config file directly. The connection string, server type and Oracle owner feed SettingsInDB,
 * CheckVersion, FixTableName and FixAdaptParameter, so the first database-related call triggers
 * those reads. Non-null values stay cached for the life of the AppDomain, while a key that
 * resolves to null is looked up again on every access. getDbTime keeps a clock offset so that only
 * its first call reaches the database.
 */
using System;
using System.Configuration;
using System.IO;
using MelveTec.DBBase;
using MelveTec.Utility;
using MelveTec.DbConfig;
using DbBaseType = MelveTec.DbConfig.DbBaseSimple;
using System.Web.Configuration;
using System.Text;
using System.Runtime.InteropServices;

namespace MelveTec.WebSysModule
{
    /// <summary>
    /// 本系统的配置文件操作类。
    /// </summary>
    [ComVisible(true)]
	public abstract class ConfigInfo
	{
        #region 缓存变量
        private static string m_OracleDbOwner = null;
        private static DataServerType m_DataSvrType;
        private static string m_ConnstringString = null;
        private static bool? m_EncryptPassword = null;
        private static string m_EncryptSeed = null;  //在ConfigInfo类中，是数据库密码的密钥 在其他类中可能有所不同（对于PubliCodeAuth程序是SystemKey）
        private static Encoding m_RequestEncoding;      //请求的字符集编码
        private static Encoding m_ResponseEncoding;     //响应的字符集编码
        /// <summary>
        /// One lock is shared by every property in the class, so the first read of one setting
        /// briefly blocks the first reads of all others; reads of values already cached never take
        /// it.
        /// </summary>
        private static object lockObj = new Object();

        private static string m_UrlShowTarget = null;

        private static string[] m_CheckAuthenticateFileTypes = null;

        /// <summary>
        /// 登陆命令密钥。
        /// </summary>
        private static string m_LoginNumSeed = null;

        /// <summary>
        /// Nullable so that "not yet read" is distinct from a parsed value of 0.
        /// </summary>
        private static int? m_LoginType;		//1-没有密码登陆；0-需要密码登陆。

        private static string m_DjTblHead = null;

        private static string m_OdbcDsn = null;
        private static string m_OdbcUserID = null;
        private static string m_OdbcPassword = null;

        /// <summary>
        /// Offset from local time to database time; getDbTime compares it against this same initial
        /// value to decide whether the database still has to be queried.
        /// </summary>
        private static TimeSpan m_TimeSpan = new TimeSpan(123456);

        #endregion

        #region 配置属性
        #region 服务器类型

        public static DataServerType DATASERVER_TYPE
        {
            get
            {
                // The cached value is trusted only once it differs from None; if the configured
                // text converts to None, each access repeats the config lookup.
                if (m_DataSvrType != DataServerType.None) return m_DataSvrType;

                lock (lockObj)
                {

                    if (m_DataSvrType != DataServerType.None) return m_DataSvrType;

                    string strTemp = ConfigurationManager.AppSettings["DataServerType"];
                    if (strTemp == null)
                    {
                        strTemp = GetConfigValueByReadFile("DataServerType");
                    }

                    m_DataSvrType = DataServerConvert.GetDataServerType(strTemp);
                }
                return m_DataSvrType;
            }
        }
        #endregion

        #region 数据库连接字符串
        /// <summary>
        /// 取得数据库连接字符串
        /// </summary>
        public static string CONNECTION_STRING
        {
            get
            {
                // Empty-but-present settings are cached as empty strings, since only null triggers
                // the file fallback and a later reread.
                if (m_ConnstringString != null) return m_ConnstringString;
                lock (lockObj)
                {
                    if (m_ConnstringString != null) return m_ConnstringString;

                    m_ConnstringString = ConfigurationManager.AppSettings["ConnectionString"];
                    if (m_ConnstringString == null)
                    {
                        m_ConnstringString = GetConfigValueByReadFile("ConnectionString");
                    }
                }

                // When EncryptPassword is true, the configured text is treated as DES ciphertext
                // keyed by EncryptSeed.
                if (EncryptPassword)
                {
                    m_ConnstringString = EncryptHelper.DES_Decrypt(m_ConnstringString, EncryptSeed);
                }

                return m_ConnstringString;
            }
        }
        #endregion

        #region 数据库拥有者
        /// <summary>
        /// 取Oracle数据库拥有者
        /// </summary>
        public static string ORACLE_DBOWNER
        {
            get
            {
                if (m_OracleDbOwner != null) return m_OracleDbOwner;

                lock (lockObj)
                {
                    if (m_OracleDbOwner != null) return m_OracleDbOwner;

                    m_OracleDbOwner = ConfigurationManager.AppSettings["OracleDBOwner"];
                    if (m_OracleDbOwner == null)
                    {
                        m_OracleDbOwner = GetConfigValueByReadFile("OracleDBOwner");
                    }
                }

                return m_OracleDbOwner;
            }
        }

        /// <summary>
        /// Alias that returns the same cached value as ORACLE_DBOWNER.
        /// </summary>
        public static string OracleDBOwner
        {
            get
            {
                return ORACLE_DBOWNER;
            }
        }
        #endregion

        #region 是否加密登录密码
        /// <summary>
        /// 是否加密登录密码，默认为false
        /// </summary>
        private static bool EncryptPassword
        {
            get
            {
                if (m_EncryptPassword.HasValue) return m_EncryptPassword.Value;

                lock (lockObj)
                {
                    if (m_EncryptPassword.HasValue) return m_EncryptPassword.Value;

                    string stringValue = ConfigurationManager.AppSettings["EncryptPassword"];
                    if (stringValue == null)
                    {
                        stringValue = GetConfigValueByReadFile("EncryptPassword");
                    }

                    bool bEncryptPassword;
                    // bool.TryParse accepts only true or false, case-insensitively. A missing or
                    // empty value, or any other text such as "1", leaves false, and that false is
                    // cached like any parsed result.
                    bool.TryParse(stringValue, out bEncryptPassword);
                    m_EncryptPassword = bEncryptPassword;
                    return m_EncryptPassword.Value;
                }
            }
        }
        #endregion

        #region 登录密文加密密钥
        /// <summary>
        /// 登录密文加密密钥
        /// </summary>
        private static string EncryptSeed
        {
            get
            {
                if (m_EncryptSeed != null) return m_EncryptSeed;
                lock (lockObj)
                {
                    if (m_EncryptSeed != null) return m_EncryptSeed;

                    m_EncryptSeed = ConfigurationManager.AppSettings["EncryptSeed"];
                    if (m_EncryptSeed == null)
                    {
                        // Only the AppSettings lookup uses the name EncryptSeed; the file fallback
                        // reads the LoginNumSeed entry.
                        m_EncryptSeed = GetConfigValueByReadFile("LoginNumSeed");
                    }
                }

                return m_EncryptSeed;
            }
        }
        #endregion

        #region 请求的字符集编码
        /// <summary>
        /// 请求的字符集编码
        /// </summary>
        public static Encoding RequestEncoding
        {
            get
            {
                if (m_RequestEncoding != null) return m_RequestEncoding;

                lock (lockObj)
                {
                    if (m_RequestEncoding != null) return m_RequestEncoding;

                    // Takes the encoding from the system.web/globalization section, and uses UTF-8
                    // when that section cannot be obtained as a GlobalizationSection.
                    GlobalizationSection card_web_globalization = ConfigurationManager.GetSection("system.web/globalization") as GlobalizationSection;
                    if (card_web_globalization != null)
                    {
                        m_RequestEncoding = card_web_globalization.RequestEncoding;
                    }
                    else
                    {
                        m_RequestEncoding = Encoding.UTF8;
                    }
                }
                return m_RequestEncoding;
            }
        }
        #endregion

        /// <summary>
        /// 响应的字符集编码
        /// </summary>
        public static Encoding ResponseEncoding
        {
            get
            {
                if (m_ResponseEncoding != null) return m_ResponseEncoding;

                lock (lockObj)
                {
                    if (m_ResponseEncoding != null) return m_ResponseEncoding;

                    // Same lookup as RequestEncoding, but takes the section's ResponseEncoding; it
                    // is cached in its own field.
                    GlobalizationSection card_web_globalization = ConfigurationManager.GetSection("system.web/globalization") as GlobalizationSection;
                    if (card_web_globalization != null)
                    {
                        m_ResponseEncoding = card_web_globalization.ResponseEncoding;
                    }
                    else
                    {
                        m_ResponseEncoding = Encoding.UTF8;
                    }
                }
                return m_ResponseEncoding;
            }
        }

        /// <summary>
        /// Finds the config file through the AppDomain's ConfigurationFile, falling back to
        /// web.config under ApplicationBase. It returns null when neither file exists, and the
        /// callers treat null as a missing setting.
        /// </summary>
        private static string GetConfigValueByReadFile(string keyName)
        {
            string webConfigPath = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (!File.Exists(webConfigPath))
            {
                webConfigPath = Path.GetFullPath(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "/web.config");
            }
            if (File.Exists(webConfigPath))
            {
                BaseConfigFileCtrl fm = new BaseConfigFileCtrl(webConfigPath);
                // Passes the element path appsettings/add, the attribute names key and value, and
                // keyName to BaseConfigFileCtrl, and returns its result unchanged.
                return fm.GetAttibuteFormXml(new string[] { "appsettings", "add" }, "key", "value", keyName);
            }
            else
                return null;
        }

        /// <summary>
        /// The first call fetches the time from SettingsInDB and stores its difference from
        /// DateTime.Now; later calls add that stored difference to local time without a query.
        /// Example: database 10:00:05 with local 10:00:00 gives an offset of +5 s, so a later local
        /// 10:30:00 returns 10:30:05.
        /// </summary>
        public static DateTime getDbTime()
        {
            DateTime nOW;
            if (m_TimeSpan == new TimeSpan(123456)) //  若TimeSpan还没有初始化
            {
                nOW = SettingsInDB.getDbTime();
                m_TimeSpan = nOW - DateTime.Now;
            }
            else
            {
                nOW = DateTime.Now + m_TimeSpan;
            }
            return nOW;
        }


        /// <summary>
        /// Builds a new DbBaseSimple and FwSetting on every access, reading CONNECTION_STRING,
        /// DATASERVER_TYPE and ORACLE_DBOWNER each time.
        /// </summary>
        public static FwSetting SettingsInDB
        {
            get
            {
                DbBaseType db = new DbBaseSimple(CONNECTION_STRING, DATASERVER_TYPE, ORACLE_DBOWNER);
                FwSetting fs = new FwSetting(db);
                return fs;
            }
        }

        #region 转化数据表名称为合适的名称
        /// <summary>
        /// Delegates to BaseTblStruHelper, so the resulting name depends on both the configured
        /// server type and the Oracle owner.
        /// </summary>
        public static string FixTableName(string TblName)
        {
            return BaseTblStruHelper.GetTableName(DATASERVER_TYPE, TblName, ORACLE_DBOWNER);
        }

        #endregion

        #region 自适应参数变量
        /// <summary>
        /// Hands the parameter name and the configured server type to
        /// WebDataParameter.GetAdaptParameter, which produces the name in the form that server type
        /// needs.
        /// </summary>
        public static string FixAdaptParameter(string strParaName)
        {
            return DBBase.WebDataParameter.GetAdaptParameter(strParaName, DATASERVER_TYPE);
        }
        #endregion

        #region 检查DB版本号
        /// <summary>
        /// Creates a database object from the configured settings. With bForceUpGradeDB true it
        /// calls DbUpgrade.Run, otherwise only CheckVerson, and returns that call's
        /// DbUpgradeResult.
        /// </summary>
        public static DbUpgradeResult CheckVersion(bool bForceUpGradeDB)
        {
            DbBaseType db = new DbBaseSimple(CONNECTION_STRING, DATASERVER_TYPE, ORACLE_DBOWNER);
            DbUpgrade du = new DbUpgrade(db);

            if (bForceUpGradeDB)
                return du.Run();
            else
                return du.CheckVerson();
        }
        #endregion



        #region 已废除的配置属性

        [Obsolete("本属性已经废除，请使用MelveTec.BaseConfig.EgovSysConfig.UrlShowTarget属性")]
        public static string UrlShowTarget
        {
            get
            {
                if (m_UrlShowTarget != null) return m_UrlShowTarget;
                lock (lockObj)
                {
                    if (m_UrlShowTarget != null) return m_UrlShowTarget;

                    m_UrlShowTarget = ConfigurationManager.AppSettings["UrlShowTarget"];
                    if (m_UrlShowTarget == null)
                    {
                        m_UrlShowTarget = GetConfigValueByReadFile("UrlShowTarget");
                    }
                }

                return m_UrlShowTarget;
            }
        }

        [Obsolete("本属性已经废除，请使用MelveTec.BaseConfig.EgovSysConfig.CheckAuthenticateFileTypes属性")]
        public static string[] CheckAuthenticateFileTypes
        {
            get
            {
                if (m_CheckAuthenticateFileTypes != null) return m_CheckAuthenticateFileTypes;

                lock (lockObj)
                {
                    string szTemp = ConfigurationManager.AppSettings["CheckAuthenticateFileTypes"];
                    if (szTemp == null)
                    {
                        szTemp = GetConfigValueByReadFile("CheckAuthenticateFileTypes");
                    }

                    if (szTemp == null)
                    {
                        // A missing setting yields the default list of three uppercase extensions.
                        m_CheckAuthenticateFileTypes = new string[] { ".ASPX", ".VFD", ".ASCX" };
                    }
                    else
                    {
                        // Uppercases and then splits on semicolons: "aspx;.vfd" gives ["ASPX",
                        // ".VFD"]. An empty setting gives a single empty entry, not the defaults.
                        m_CheckAuthenticateFileTypes = szTemp.ToUpper().Split(new char[] { ';' });
                    }
                }

                return m_CheckAuthenticateFileTypes;
            }
        }

        [Obsolete("本属性已经废除")]
        private static string LoginNumSeed
        {
            get
            {
                if (m_LoginNumSeed != null) return m_LoginNumSeed;

                lock (lockObj)
                {
                    if (m_LoginNumSeed != null) return m_LoginNumSeed;

                    m_LoginNumSeed = ConfigurationManager.AppSettings["LoginNumSeed"];
                    if (m_LoginNumSeed == null)
                    {
                        m_LoginNumSeed = GetConfigValueByReadFile("LoginNumSeed");
                    }
                }

                return m_LoginNumSeed;
            }
        }

        [Obsolete("本属性已经废除")]
        public static int LoginType
        {
            get
            {
                if (m_LoginType != null) return (int)m_LoginType;

                lock (lockObj)
                {
                    if (m_LoginType != null) return (int)m_LoginType;

                    string szLoginType;

                    szLoginType = ConfigurationManager.AppSettings["LoginType"];
                    if (szLoginType == null)
                    {
                        szLoginType = GetConfigValueByReadFile("LoginType");
                    }

                    // Missing, empty or non-integer text maps to 0; "1" gives 1 and "abc" gives 0.
                    // Either result is cached.
                    if ((szLoginType == null) || (szLoginType.Length == 0))
                        m_LoginType = 0;
                    else
                    {
                        int result;
                        if (int.TryParse(szLoginType, out result))
                            m_LoginType = result;
                        else
                            m_LoginType = 0;
                    }

                }

                return (int)m_LoginType;
            }
        }

        [Obsolete("本属性已经废除")]
        public static string DJTBL_HEAD
        {
            get
            {
                if (m_DjTblHead != null) return m_DjTblHead;

                lock (lockObj)
                {
                    if (m_DjTblHead != null) return m_DjTblHead;

                    m_DjTblHead = ConfigurationManager.AppSettings["DjTableHead"];
                    if (m_DjTblHead == null)
                    {
                        m_DjTblHead = GetConfigValueByReadFile("DjTableHead");
                    }
                }

                return m_DjTblHead;
            }
        }

        [Obsolete("本属性已经废除")]
        public static string OdbcDsn
        {
            get
            {
                if (m_OdbcDsn != null) return m_OdbcDsn;

                lock (lockObj)
                {
                    if (m_OdbcDsn != null) return m_OdbcDsn;

                    m_OdbcDsn = ConfigurationManager.AppSettings["ODBCDSN"];
                    if (m_OdbcDsn == null)
                    {
                        m_OdbcDsn = GetConfigValueByReadFile("ODBCDSN");
                    }
                }
                return m_OdbcDsn;
            }
        }

        [Obsolete("本属性已经废除")]
        public static string OdbcUserID
        {
            get
            {
                if (m_OdbcUserID != null) return m_OdbcUserID;

                lock (lockObj)
                {
                    if (m_OdbcUserID != null) return m_OdbcUserID;

                    m_OdbcUserID = ConfigurationManager.AppSettings["ODBCUSerID"];
                    if (m_OdbcUserID == null)
                    {
                        m_OdbcUserID = GetConfigValueByReadFile("ODBCUSerID");
                    }
                }
                return m_OdbcUserID;
            }
        }

        [Obsolete("本属性已经废除")]
        public static string OdbcPassword
        {
            get
            {
                if (m_OdbcPassword != null) return m_OdbcPassword;

                lock (lockObj)
                {
                    if (m_OdbcPassword != null) return m_OdbcPassword;

                    m_OdbcPassword = ConfigurationManager.AppSettings["ODBCPassword"];
                    if (m_OdbcPassword == null)
                    {
                        m_OdbcPassword = GetConfigValueByReadFile("ODBCPassword");
                    }
                }

                // With EncryptPassword true, the stored password is DES-decrypted using
                // LoginNumSeed rather than EncryptSeed.
                if (EncryptPassword)
                {
                    m_OdbcPassword = EncryptHelper.DES_Decrypt(m_OdbcPassword, LoginNumSeed);
                }
                return m_OdbcPassword;
            }
        }

        #endregion

        #endregion
	}
    
}
