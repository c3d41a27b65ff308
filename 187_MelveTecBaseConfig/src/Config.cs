/*
 * Routes configuration reads and writes by key to one of three stores: the appSettings of the
 * application's config file, the WorkFlowSection of that file, or an in-memory DataSet with one
 * table per ConfigType (Key, Value and Remark columns), loaded from an XML file or a database. A
 * lazily created singleton reads the config version when it is built. A version of at least 1.2
 * turns on new-config mode, and in that mode the ConfigInfoToDB setting picks which store fills
 * the shared static DataSet. GetConfigValue and SetConfigValue classify the key with
 * GetConfigPosition and then dispatch. DataSet writes update the shared set under a lock and then
 * persist the whole set. RefreshConfigDataSet drops the singleton and the set, so the next
 * Instance access reloads both.
 */
using System;
using System.IO;
using System.Data;

namespace MelveTec.BaseConfig
{
	/// <summary>
	/// Config 的摘要说明。
	/// </summary>
	public class Config
	{
        /// <summary>  
        /// 配置类型,注意顺序不能变化
        /// </summary>
        public enum ConfigType
        {
            /// <summary>
            /// 网站配置
            /// </summary>
            Web=0,

            /// <summary>
            /// 权限配置
            /// </summary>
            Authorization,
            /// <summary>
            /// 工作流配置
            /// </summary>
            WorkFlow
        }
        /// <summary>
        /// 配置项的位置
        /// </summary>
        private enum ConfigPosition
        {
            /// <summary>
            /// 未知
            /// </summary>
            UnKnown=-1,
            /// <summary>
            /// 在Web的appsetting中
            /// </summary>
            AppSetting=1,

            /// <summary>
            /// 在Web.Config文件的WorkFlowSection中
            /// </summary>
            WorkFlowSection=2,
            /// <summary>
            /// 在配置信息文件(数据库或XML)中
            /// </summary>
            DataSet=3
        }
        /// <summary>
        /// 保存配置信息的数据源
        /// </summary>
        protected static DataSet m_ConfigDataSet;
        /// <summary>
        /// 配置文件路径
        /// </summary>
        protected static string m_XmlPath = AppDomain.CurrentDomain.BaseDirectory + @"XMLFile\WebConfig.Config";
        /// <summary>
        /// 支持新配置项的版本
        /// </summary>
        private static double m_SupportVersion = 1.2;
   
        /// <summary>
        /// 配置版本号
        /// </summary>
        private double m_ConfigVersion;
        /// <summary>
        /// Built on first Instance access and cleared by RefreshConfigDataSet, so the next access
        /// rebuilds it and reloads the data set.
        /// </summary>
        private static Config m_Instance;
        /// <summary>
        /// Held by SetToDataSet, so the in-memory change and the save of the whole set run as one
        /// step per caller.
        /// </summary>
        private static Object m_LockObj=new Object();
        /// <summary>
        /// 是否将WebConfig信息保存在数据库中
        /// </summary>
        protected bool m_ConfigInfoToDB=false;
        /// <summary>
        /// 是否支持新配置
        /// </summary>
        protected bool m_SupportNewConfig=false;

        #region 构造函数
        /// <summary>
        /// Version and mode are fixed here for the life of the instance. Example: WebConfigVersion
        /// "1.2" gives 1.2 &gt;= 1.2, which turns new-config mode on. With "1.1" the mode stays off
        /// and no data set is loaded, so keys resolve only to appSettings or WorkFlowSection.
        /// </summary>
        internal Config()
        {
            this.m_ConfigVersion=ConfigBase.ConfigVersion; 
            this.m_SupportNewConfig = this.m_ConfigVersion >= m_SupportVersion;

            if (m_SupportNewConfig)
            {
                // A missing or unparsable ConfigInfoToDB value leaves the flag false, so the XML
                // file is the default store.
                bool.TryParse(ConfigBase.GetConfigValueByReadFile("ConfigInfoToDB"), out this.m_ConfigInfoToDB);
                if (m_ConfigInfoToDB)
                {
                    // Assigns the static field, so every instance shares the set loaded most
                    // recently.
                    m_ConfigDataSet = Config.GetConfigDataSetFromDB();
                }
                else
                {
                    m_ConfigDataSet = Config.GetConfigDataSetFromXml();
                }
            }
        }
        #endregion
        #region 属性
        public static Config Instance
        {
            get
            {
                // The first access runs the constructor, which reads the config file and may load
                // the XML file or query the database.
                if (Config.m_Instance == null)
                    Config.m_Instance = new Config();
                return Config.m_Instance;
            }
        }
        public static string ConfigVersion
        {
            get
            {
                // Formatted with the current culture, so 1.2 can print as "1,2" where the decimal
                // separator is a comma.
                return Config.Instance.m_ConfigVersion.ToString();
            }
        }
        /// <summary>
        /// 是否支持新配置
        /// </summary>
        public static bool IsSupportNewConfig
        {
            get
            {
                return Config.Instance.m_SupportNewConfig;
            }
        }
		/// <summary>  
		/// 配置信息是否保存在XML文件中
		/// </summary>
        public static bool IsConfigInfoInXml
        {
			get
			{
				// Both storage properties return false when the version is below 1.2, whatever
				// ConfigInfoToDB holds.
				return !Config.Instance.m_ConfigInfoToDB && Config.IsSupportNewConfig;
			}
        }
		/// <summary>
		/// 配置信息是否保存在数据库中
		/// </summary>
		public static bool IsConfigInfoInDB
		{
			get
			{
				return Config.Instance.m_ConfigInfoToDB && Config.IsSupportNewConfig;
			}
		}
		#endregion
		#region 配置设置
        /// <summary>
        /// 写配置值
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        /// <param name="Remark"></param>
        public void SetConfigValue(ConfigType Type,string Key,string Value,string Remark)
        {
            // The key alone picks the store. Type matters only when the key lands in the data set,
            // where it names the table.
            ConfigPosition Config = this.GetConfigPosition(Key);
			if(Config==ConfigPosition.AppSetting)
                this.SetToAppSetting(Key, Value);
			else if(Config== ConfigPosition.WorkFlowSection)
                this.SetToWorkFlowSetion(Key, Value);
			else if (Config == ConfigPosition.DataSet)
               this.SetToDataSet(Type, Key, Value, Remark);
			else if(Config== ConfigPosition.UnKnown)
				throw new ArgumentException("无法识别的参数Key");
            
        }
        /// <summary>
        /// 读配置值
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string GetConfigValue(ConfigType Type,string Key)
        {
            ConfigPosition Config= this.GetConfigPosition(Key);
            if(Config== ConfigPosition.AppSetting)
                return this.GetFromAppSetting(Key);
            else if(Config== ConfigPosition.DataSet)
                return this.GetFromDataSet(Type,Key);
            else if(Config== ConfigPosition.WorkFlowSection)
                return this.GetFromWorkFlowSetion(Key);
            else if(Config== ConfigPosition.UnKnown)
                throw new ArgumentException("无法识别的参数Key");
            return null;
        }
        /// <summary>
        /// 从Web.Config文件中获取
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        private string GetFromAppSetting(string Key)
        {
            return ConfigBase.GetConfigValueByReadFile(Key);
        }
        /// <summary>
        /// 写到Web.Config文件
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        private void SetToAppSetting(string Key,string Value)
        {
            ConfigBase.SetConfigValueToFile(Key, Value);
        }
        /// <summary>
        /// 从Web.Config文件的WorkFlowSection节点中获取
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        private string GetFromWorkFlowSetion(string Key)
        {
            // Reached only in old-config mode, where GetConfigPosition can return WorkFlowSection.
            return ConfigBase.GetConfigValueByReadFile(KeyCollection.Oth_WorkFlowSection, Key);
        }
        /// <summary>
        /// 写到Web.Config文件的WorkFlowSection节点中
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        private void SetToWorkFlowSetion(string Key,string Value)
        {
            ConfigBase.SetConfigValueToFile(KeyCollection.Oth_WorkFlowSection, Key, Value);
        }
        /// <summary>
        /// 从配置信息数据源中获取
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        private string GetFromDataSet(ConfigType Type,string Key)
        {
            string TableName = GetConfigTypeString(Type);
            if( m_ConfigDataSet!=null && m_ConfigDataSet.Tables.IndexOf( TableName ) > -1 )
            {
                // Single quotes are doubled for the filter expression, so a key a'b becomes
                // Key='a''b', and a null key matches an empty key. Index 1 is the Value column in
                // the layout built by SetValueToDataSet.
                DataRow[] Rows = m_ConfigDataSet.Tables[TableName].Select("Key='"+(Key ?? string.Empty).Replace("'", "''")+"'");
                if(Rows!=null && Rows.Length > 0)
                {
                    return Convert.ToString(Rows[0][1]);
                }
            }
            // Null covers three cases: no data set loaded, no table for this type, or no matching
            // row.
            return null;
        }
        /// <summary>
        /// 将配置数据写到配置信息文件中
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        /// <param name="Remark"></param>
        private void SetToDataSet(ConfigType Type,string Key,string Value,string Remark)
        {
            lock (m_LockObj)
            {
                // Passed by ref so that, when no set is loaded, the new set created by
                // SetValueToDataSet is stored into the shared field.
                Config.SetValueToDataSet(ref m_ConfigDataSet,Type, Key, Value, Remark);
                // Saves the entire set to the store chosen when the instance was built, not only
                // the changed row.
                if (m_ConfigInfoToDB)
                    Config.SetConfigDataSetToDB(m_ConfigDataSet);
                else
                    Config.SetConfigDataSetToXml(m_ConfigDataSet);   
            }
        }
        #endregion
        
        #region 其它
        /// <summary>
        /// 获取配置项的位置
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        private ConfigPosition GetConfigPosition(string Key)
		{
			if (string.IsNullOrEmpty(Key)) return ConfigPosition.UnKnown;
            // Trimming affects only this classification. Callers pass the untrimmed key on to the
            // stores.
            Key = Key.Trim();
			if (m_SupportNewConfig)
			{
				//检查是否是在appSetting节点
				foreach(string Name in KeyCollection.App_Keys)
				{
					// The comparison ignores case, so "ConfigInfoToDB" and "configinfotodb" both
					// match.
					if( string.Compare(Name,Key,true)==0 )
						return ConfigPosition.AppSetting;
				}
				// In new-config mode, any key not listed in App_Keys goes to the data set, so no
				// non-empty key is unknown.
				return ConfigPosition.DataSet;
			}
			else
			{
				//检查是否是在WorkFlowSection姐点
				foreach (string Name in KeyCollection.Oth_WorkFlowSectionKey)
				{
					if (string.Compare(Name, Key, true) == 0)
						return ConfigPosition.WorkFlowSection;
				}
				// In old-config mode, keys not listed for WorkFlowSection default to appSettings.
				return ConfigPosition.AppSetting;
			}
        }
        /// <summary>
        /// 获取ConfigType对应的数据表的名称
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        protected static string GetConfigTypeString(ConfigType Type)
        {
            string TableName=null;

            // Table names equal the enum names. An out-of-range cast such as (ConfigType)5 falls
            // to the default and maps to "Web".
            switch(Type)
            {
                case ConfigType.Authorization:
                    TableName = "Authorization";
                    break;
                case ConfigType.Web:
                    TableName = "Web";
                    break;
                case ConfigType.WorkFlow:
                    TableName = "WorkFlow";
                    break;
                default:
                    TableName="Web";
                    break;
            }
            return TableName;
        }
        #endregion
		#region 随机配置管理实现
		/// <summary>
		/// 获取配置集
		/// </summary>
		/// <returns></returns>
		public static DataSet GetConfigDataSetFromDB()
		{
			// Connection string and server type come from DBConfig's cached settings.
			ConfigTableCtrl objConfigControl = new ConfigTableCtrl(DBConfig.CONNECTION_STRING, DBConfig.DATASERVER_TYPE);
            return objConfigControl.GetConfigXmlData();
		}
        /// <summary>
        /// 从XML文件加载配置集
        /// </summary>
        /// <returns></returns>
        public static DataSet GetConfigDataSetFromXml()
        {
            DataSet ds = new DataSet("WebConfig");
            // ReadXml throws when the file is missing, so a missing file surfaces from the
            // constructor when XML storage is selected.
            ds.ReadXml(Config.m_XmlPath);
            return  ds;
        }
		/// <summary>
		/// 保存配置集
		/// </summary>
		/// <param name="ds">配置集</param>
		public static void SetConfigDataSetToDB(DataSet ds)
		{
			ConfigTableCtrl objConfigControl = new ConfigTableCtrl(DBConfig.CONNECTION_STRING, DBConfig.DATASERVER_TYPE);
			objConfigControl.SetConfigXmlData(ds);
		}
		/// <summary>
		/// 保存配置集
		/// </summary>
		/// <param name="ds"></param>
		public static void SetConfigDataSetToXml(DataSet ds)
		{
			string xmlpath=Config.m_XmlPath;
			if (File.Exists(xmlpath))
			{
				FileAttributes fa=File.GetAttributes(xmlpath);
				// The ReadOnly flag is cleared first because File.Delete fails on a read-only
				// file. Setting Normal also clears any other attributes.
				if( (fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					File.SetAttributes(xmlpath,FileAttributes.Normal);
				}
				File.Delete(xmlpath);
			}
			// The file is rewritten in full from the set, holding data without an inline schema.
			ds.WriteXml(xmlpath);
		}
		/// <summary>
		/// 将数据写到配置集中
		/// </summary>
		/// <param name="ConfigDs"></param>
		/// <param name="Type"></param>
		/// <param name="Key"></param>
		/// <param name="Value"></param>
		/// <param name="Remark"></param>
		public static void SetValueToDataSet(ref DataSet ConfigDs,ConfigType Type,string Key,string Value,string Remark)
		{
			string TableName = GetConfigTypeString(Type);
			if( ConfigDs == null)
				ConfigDs = new DataSet("WebConfig");
			// A new table gets the Key, Value and Remark columns in that order, because reads and
			// updates address Value and Remark by index 1 and 2.
			if (ConfigDs.Tables.IndexOf(TableName) < 0)	// 要创建的表是否已经存在
			{
				DataTable tb = new DataTable(TableName);
				tb.Columns.Add("Key");
				tb.Columns.Add("Value");
				tb.Columns.Add("Remark");
				ConfigDs.Tables.Add(tb);
			}
			DataRow[] Rows= ConfigDs.Tables[TableName].Select("Key='"+(Key ?? string.Empty).Replace("'", "''")+"'");
			if (Rows != null && Rows.Length > 0)
			{
				if (Rows.Length == 1)
				{
					Rows[0][1] = Value;
					// A null or empty remark keeps the existing remark; only the value is always
					// overwritten.
					if(!string.IsNullOrEmpty(Remark))
						Rows[0][2] = Remark;
				}
				else if (Rows.Length > 1)
					throw new Exception("配置信息发生错误！");

			}
			else 
			{
				// New rows store the remark as given, including null.
				ConfigDs.Tables[TableName].Rows.Add( new object[] { Key , Value , Remark });
			}
		}
        #endregion 
        /// <summary>
        /// 修改配置文件中的 web配置文件版本号
        /// </summary>
        /// <param name="version"></param>
        public static void ModifyWebConfigVersion(string version)
        {
            // ConfigBase caches the version after its first read and nothing here resets that
            // cache, so the running process keeps the earlier version.
            ConfigBase.SetConfigValueToFile("WebConfigVersion", version);                
        }
		/// <summary>
		/// 修改配置信息保存方式
		/// </summary>
		/// <param name="bInDB">是否修改到数据库中</param>
		public static void ModifyConfigStorePosition(bool bInDB)
		{
			// The flag is read only in the constructor, so it takes effect after
			// RefreshConfigDataSet and the next Instance access.
			ConfigBase.SetConfigValueToFile("ConfigInfoToDB", bInDB.ToString());
		}
		/// <summary>
		/// 从数据库中加载配置集到指定路径
		/// </summary>
		public static void DownLoadConfigInfoToLocal()
		{
			// A null result from the database leaves the local file untouched; otherwise the file
			// is replaced.
			DataSet ds= Config.GetConfigDataSetFromDB();
			if(ds!=null)
			{
				Config.SetConfigDataSetToXml(ds);
			}
		}
		/// <summary>
		/// 将本地配置集上传到数据库
		/// </summary>
		public static void UpLoadConfigInfoToDB()
		{
			// Reads the XML file directly, not the in-memory set, so unsaved in-memory state plays
			// no part.
			DataSet ds= Config.GetConfigDataSetFromXml();
			Config.SetConfigDataSetToDB(ds);
		}
		/// <summary>
		/// 刷新数据集
		/// </summary>
		public static void RefreshConfigDataSet()
		{
			// The next Instance access re-runs the constructor. In old-config mode the set stays
			// null after that.
			Config.m_Instance=null;
            Config.m_ConfigDataSet = null;
		}
    }
}
