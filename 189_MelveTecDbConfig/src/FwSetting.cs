/*
 * Keeps key/value settings in a FWSETTING table, addressed by catalog and name, and reads and
 * writes them through a DbBaseSimple. All rows are loaded into a static Hashtable shared by every
 * instance, under keys of the form "catalog.name". GetOption reads only this cache, while
 * SetOption and DelOption write both the cache and the table. A static lock guards rebuilds,
 * writes and enumeration of the cache. Until an instance has been constructed with a DbBaseSimple,
 * the cache is null and no database object is set, so lookups and database methods depend on that
 * constructor having run first.
 */
using System;
using System.Data;
using MelveTec.DBBase;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Collections;

namespace MelveTec.DbConfig
{
    /// <summary>
    /// 配置表（当框架PC运行在web模式时，会开启配置表缓存）
    /// </summary>
    public class FwSetting
    {
        /// <summary>
        /// Static, so one lock covers the cache for all instances.
        /// </summary>
        private static object LockObj = new object();
        /// <summary>
        /// 刷新配置信息（缓存）
        /// </summary>
        public void RefreshCache()
        {
            lock (LockObj)
            {
                // A new Hashtable is filled and then swapped in, so callers that read it during a
                // rebuild see the previous values, not an empty table.
                Hashtable newCache = new Hashtable();
                // Columns are read by position below: 0 is catalog, 1 is name, 2 is keyvalue.
                string str = "select catalog ,name , keyvalue  from " + m_dbOper.GetTblName("FwSetting");
                DataTable dt = null;
                // A failed read leaves the cache empty but present, so later lookups return null
                // rather than throw; the next instance created with a database loads it again.
                try
                {
                    dt = m_dbOper.GetDataTable(str);
                    m_CacheLoaded = true;
                }
                catch (Exception ex)
                {
                    m_CacheLoaded = false;
                }
                int iRow = 0;
                while (dt != null && iRow < dt.Rows.Count)
                {
                    // A row with catalog "System" and name "Version" is stored under
                    // "System.Version".
                    string strKey = dt.Rows[iRow][0].ToString() + "." + dt.Rows[iRow][1].ToString();
                    // If two rows produce the same key, the later row wins. A null keyvalue is
                    // stored as an empty string, because DBNull converts to "".
                    newCache[strKey] = dt.Rows[iRow][2].ToString();
                    ++iRow;
                }
                m_SettingCache = newCache;
            }

            // Read from the new cache after the lock is released. A missing or unparsable value
            // leaves case caching on; "False" in any letter case turns it off.
            object strEnableCase = GetOption("CacheManager", "CaseCache");
            if (strEnableCase == null)
                m_EnableCaseCache = true;
            else if (!bool.TryParse(strEnableCase.ToString(), out m_EnableCaseCache))
                m_EnableCaseCache = true;
        }

        /// <summary>
        /// Static, so the last RefreshCache decides the flag for every instance.
        /// </summary>
        private static bool m_EnableCaseCache = true;
        /// <summary>
        /// 是否启动缓存
        /// </summary>
        /// <returns></returns>
        public bool isEnableCaseCache()
        {
            return m_EnableCaseCache;
        }

        #region  构造函数
        /// <summary>
        /// 系统配置表无参构造函数
        /// </summary>
        public FwSetting()
        {

        }
        /// <summary>
        /// 系统配置表有参构造函数
        /// </summary>
        /// <param name="dbObj">数据库访问对象</param>
        public FwSetting(DbBaseSimple dbObj)
        {
            // A null database object leaves this instance without m_dbOper and does not touch the
            // shared cache.
            if (dbObj == null)
                return;
            m_dbOper = dbObj;
            // Only the first instance with a database loads the cache, or the next one after a
            // failed load; later instances reuse the shared table until RefreshCache is called.
            if (m_SettingCache == null || !m_CacheLoaded)
                RefreshCache();
        }
        #endregion 构造函数

        #region  配置项查询方法
        /// <summary>
        /// 获取某配置组指定key的值
        /// </summary>
        /// <param name="cataLog">配置组名</param>
        /// <param name="key">配置key</param>
        /// <returns>配置值</returns>
        public string GetOption(string cataLog, string key)
        {
            // Empty names fall back to "default", the same way SetOption does, so both build the
            // same key. Returns null when the key is absent.
            if (string.IsNullOrEmpty(cataLog))
                cataLog = "default";
            if (string.IsNullOrEmpty(key))
                key = "default";
            return (string)m_SettingCache[cataLog + "." + key];
        }
        /// <summary>
        /// 获取配置组中的键值
        /// </summary>
        /// <param name="catalog">指定的配置组</param>
        /// <returns>指定配置组中的所有key</returns>
        public string[] GetKeysIncatalog(string catalog)
        {
            ArrayList KeyNames = new ArrayList();
            lock (LockObj)
            {
                // With catalog "System", the key "System.Version" yields "Version". The result is
                // an empty array when nothing matches.
                foreach (string Key in m_SettingCache.Keys)
                {
                    if (Key.StartsWith(catalog + "."))
                    {
                        // Takes the text after the first dot of the full key.
                        int pos = Key.IndexOf('.');
                        KeyNames.Add(Key.Substring(pos + 1));
                    }
                }
            }
            // catalog.GetType() is typeof(string), so ToArray builds an array that can be cast to
            // string[].
            return (string[])KeyNames.ToArray(catalog.GetType());
        }
        /// <summary>
        /// 将config配置表中指定的config组
        /// </summary>
        /// <param name="cataLog">需要写的组名</param>
        /// <param name="key">需要写的Key</param>
        /// <param name="value">需要写的值</param>
        /// <returns>写入成功与否</returns>
        public bool SetOption(string cataLog, string key, string value)
        {
            if (string.IsNullOrEmpty(cataLog))
                cataLog = "default";
            if (string.IsNullOrEmpty(key))
                key = "default";
            lock (LockObj)
            {
                // The cache is changed before the table is read or written.
                m_SettingCache[cataLog + "." + key] = value;
            }
            string sqlCataLog = EscapeSqlText(cataLog);
            string sqlKey = EscapeSqlText(key);
            // The select only decides between update and insert, depending on whether the
            // catalog/name row already exists.
            string strSql =
                " select * from " + m_dbOper.GetTblName("FwSetting") + " where catalog='" + sqlCataLog + "' and name ='" + sqlKey + "'";
            DataTable dataTmp = m_dbOper.GetDataTable(strSql);
            if (dataTmp.Rows.Count > 0)
            {
                // The value travels as parameter ABC, so any text, including quotes, reaches the
                // column unchanged. For Oracle, ExeSQL turns "@ABC" into ":ABC".
                strSql = "update " + m_dbOper.GetTblName("FwSetting") + " set keyvalue=@ABC where catalog='" + sqlCataLog + "' and name ='" + sqlKey + "'";

            }
            else
            {
                strSql = "insert into " + m_dbOper.GetTblName("FwSetting") + "(catalog,name,keyvalue) values('" + sqlCataLog + "','" + sqlKey + "',@ABC)";
            }
            // Any database error surfaces as an exception, so the method only ever returns true.
            m_dbOper.ExeSQL(strSql, "ABC", value);
            return true;
        }
        /// <summary>
        /// 设置相应的配置项的描述文本
        /// </summary>
        /// <param name="cataLog"></param>
        /// <param name="key"></param>
        /// <param name="strDescpriton"></param>
        /// <returns></returns>
        public bool SetOptionDescripton(string cataLog, string key, string strDescpriton)
        {
            if (string.IsNullOrEmpty(cataLog))
                cataLog = "default";
            if (string.IsNullOrEmpty(key))
                key = "default";
            // This is only an update, so nothing changes when the row does not exist yet. The
            // cache is not touched because descriptions are not cached.
            String strSql = "update " + m_dbOper.GetTblName("FwSetting") + " set Description=@abc where catalog='" + EscapeSqlText(cataLog) + "' and name ='" + EscapeSqlText(key) + "'";
            m_dbOper.ExeSQL(strSql, "abc", strDescpriton);
            return true;
        }
        /// <summary>
        /// 删除指定的一个配置项
        /// </summary>
        /// <param name="CataLog">配置组名</param>
        /// <param name="Key">配置项名称</param>
        /// <returns>返回是否操作成功</returns>
        public bool DelOption(string CataLog, string Key)
        {
            // The owner-qualified table name is not used here; the cached value is removed once
            // the delete succeeds.
            string strSql;
            // Unlike SetOption, empty names are not replaced with "default" here.
            strSql =
                " DELETE FROM FWSETTING WHERE catalog='" + EscapeSqlText(CataLog) + "' AND NAME='" + EscapeSqlText(Key) + "'";
            // ExeSQL either returns true or throws, so the cache entry is removed only when the
            // delete ran.
            bool bOk = m_dbOper.ExeSQL(strSql);
            if (bOk)
            {
                lock (LockObj)
                {
                    m_SettingCache.Remove(CataLog + "." + Key);
                }
            }
            return bOk;
        }
        /// <summary>
        /// 以表格的形式返回配置信息表
        /// </summary>
        /// <param name="CataLog">指定的组名，如果指定则返回该组下的配置信息表，</param>
        /// <returns>配置组信息表</returns>
        public DataTable GetOptionTable(string CataLog)
        {
            string strSql = "";
            if (string.IsNullOrEmpty(CataLog))
            {
                strSql = " SELECT * FROM FWSETTING ";
            }
            else
            {
                // Quotes are removed rather than doubled, so "O'Neil" queries the catalog "ONeil".
                CataLog = CataLog.Replace("'", "");
                strSql = " SELECT * FROM FWSETTING WHERE catalog ='" + CataLog + "'";
            }
            // The result can be null when the statement yields no result set.
            DataTable dt = m_dbOper.GetDataTable(strSql);
            return dt;

        }
        #endregion

        #region  其他方法
        /// <summary>
        /// 获得表名
        /// </summary>
        /// <param name="strTblName"></param>
        /// <returns></returns>
        public string GetTableName(string strTblName)
        {
            return m_dbOper.GetTblName(strTblName);
        }


        /// <summary>
        /// 返回系统配置表所使用的数据库访问对象
        /// </summary>
        /// <returns>数据库访问对象</returns>
        public DbBaseSimple GetDbOper()
        {
            return m_dbOper;
        }
        /// <summary>
        /// 返回数据库类型
        /// </summary>
        /// <returns>数据库类型</returns>
        public DataServerType GetDbType()
        {
            return m_dbOper.GetDbType();
        }
        /// <summary>
        /// 创建系统配置表
        /// </summary>
        /// <returns>数据库表创建结果</returns>
        public DbUpgradeResult CreateConfigTable()
        {
            //如果系统配置表不存在
            //则创建系统配置表
            if (TestOneTableExist("FWSETTING"))
                return DbUpgradeResult.UpgradeSuccess;
            try
            {
                string strSql = "";
                // Three DDL variants: Oracle uses the owner-qualified name with a clob value, SQL
                // Server uses text, and any other type gets fixed-width char columns.
                if (GetDbType() == DataServerType.DataServerOracle)
                    strSql = "CREATE TABLE " + m_dbOper.GetTblName("FWSETTING") + " (catalog nvarchar2(50) not null,\tname nvarchar2(50) not null,keyvalue clob,description varchar(256))";
                else if (GetDbType() == DataServerType.DataServerSQLServer)
                    strSql = "CREATE TABLE FWSETTING(catalog nvarchar(50) not null,\tname nvarchar(50) not null, keyvalue text,description varchar(256))";
                else
                    strSql = "CREATE TABLE FWSETTING(catalog char(50) not null,\tname char(50) not null ,keyvalue char(50),description char(256))";
                m_dbOper.ExeSQL(strSql);
                // Seeds System.Version with "0". This also adds the value to the shared cache
                // through SetOption.
                SetOption("System", "Version", "0");
            }
            catch (Exception e)
            {
                // A failure in either the create statement or the seeding is reported as
                // UpgradeFailure.
                return DbUpgradeResult.UpgradeFailure;
            }
            return DbUpgradeResult.UpgradeSuccess;
        }
        /// <summary>
        /// 测试指定的表是否存在
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public bool TestOneTableExist(string TableName)
        {
            // Lists every table visible to the configured owner and connection string, then
            // compares names without regard to case. For example, "fwsetting " matches
            // "FWSETTING".
            DataTable dtTables = MelveTec.DBBase.BaseDBSchemaClass.GetAllTables(m_dbOper.GetDbType(), m_dbOper.GetDbOwner(), m_dbOper.GetDbConnectionString());
            if (dtTables == null || dtTables.Rows.Count == 0)
                return false;
            for (int i = 0; i < dtTables.Rows.Count; i++)
            {
                if (dtTables.Rows[i]["TABLE_NAME"].ToString().ToUpper() == TableName.Trim().ToUpper())
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 获取数据库时间
        /// </summary>
        /// <returns>数据库时间</returns>
        public DateTime getDbTime()
        {
            string strSql = "";
            if (m_dbOper.GetDbType() == DataServerType.DataServerOracle)
            {
                // Oracle reads the server time from dual.
                strSql = " select sysdate from dual";
            }
            else if (m_dbOper.GetDbType() == DataServerType.DataServerSQLServer)
            {
                strSql = "select getdate() as d ";
            }
            else
            {
                // Any other database type falls back to the local machine clock.
                return DateTime.Now;
            }
            // Takes the first column of the first row and casts it to DateTime.
            object objdate = m_dbOper.GetDataTable(strSql).Rows[0][0];
            return (DateTime)objdate;
        }
        /// <summary>
        /// 克隆配置缓冲信息
        /// </summary>
        /// <returns></returns>
        public static Hashtable CloneConfigCache()
        {
            // Copies the cache under the lock, so the caller gets a separate table. The result is
            // null, not an empty table, when the cache is missing or empty.
            lock (LockObj)
            {
                if (m_SettingCache != null && m_SettingCache.Count > 0)
                {
                    Hashtable mSetCache = new Hashtable();
                    foreach (string strKey in m_SettingCache.Keys)
                    {
                        // Convert.ToString turns a null value into an empty string.
                        mSetCache.Add(strKey, Convert.ToString(m_SettingCache[strKey]));
                    }
                    return mSetCache;
                }
            }
            return null;
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="strText">原始文本</param>
        /// <returns>转义后的文本</returns>
        private static string EscapeSqlText(string strText)
        {
            // Doubles each single quote so a quote stays inside the SQL literal: "O'Neil" becomes
            // "O''Neil". Null stays null.
            return strText == null ? null : strText.Replace("'", "''");
        }
        #endregion

        #region  私有变量和属性
        /// <summary>
        /// Per instance, and null after the parameterless constructor.
        /// </summary>
        private DbBaseSimple m_dbOper;
        /// <summary>
        /// 配置项缓存
        /// </summary>
        private static Hashtable m_SettingCache;
        /// <summary>
        /// Whether the last cache load read the table successfully.
        /// </summary>
        private static bool m_CacheLoaded = false;
        #endregion

    }
}
