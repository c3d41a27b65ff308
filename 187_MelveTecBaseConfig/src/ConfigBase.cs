/*
 * Static helpers that read and write add elements, matched by their key attribute, under
 * appSettings or a named section of the application's config file. Each call opens the file again
 * through ConfigFileCtrl, and every write is saved at once. The path is the AppDomain's
 * configuration file, or else web.config under the application base. When neither file exists the
 * path is null, so writes and deletes do nothing and reads return null. ConfigVersion reads
 * WebConfigVersion once and caches it. Separate wrappers read through ConfigurationManager instead
 * of the raw file.
 */
using System;
using System.IO;
using System.Globalization;
using System.Configuration;
using System.Collections.Specialized;

namespace MelveTec.BaseConfig
{
	/// <summary>
	/// ConfigStatic 的摘要说明。
	/// </summary>
	public abstract class ConfigBase
	{
		#region 配置版本
		/// <summary>
		/// 获取当前配置版本
		/// </summary>
		public static double ConfigVersion
		{
			get
			{
				// -1 marks "not read yet". Examples: "1.2" gives 1.2; a missing value becomes
				// "1.0" and gives 1.0; "abc" fails TryParse and gives 0.
				if (m_ConfigVersion < 0)
				{
					m_ConfigVersion = 0;
					string value= GetConfigValueByReadFile("WebConfigVersion");

					if (string.IsNullOrEmpty(value))
						//从配置文件中获取配置版本信息失败
					{
                        value = "1.0";
					}

                    // Invariant culture makes "1.2" parse the same way on machines whose decimal
                    // separator is a comma.
                    double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out m_ConfigVersion);
				}
                return m_ConfigVersion;
				
			}
		}
		#endregion

		#region 静态核心方法
		/// <summary>
		///  新增一个配置
		/// </summary>
		/// <param name="key">参数名</param>
		/// <param name="value">参数值</param>
		public static void SetConfigValueToFile(string key, string value)
		{
			string configFile = GetDefaultConfigFilePath();
			if (configFile!=null && configFile != "")
			{
				ConfigFileCtrl configFileCtrl = new ConfigFileCtrl(configFile);
				string[] NodeNames = new string[] { "appsettings", "add" };

					// Sets the value attribute of the add element whose key attribute equals key.
					configFileCtrl.SetAttibuteToXml(NodeNames, "key", key, "value", value);
					configFileCtrl.Save();
			}
		}
		/// <summary>
		///  新增一个配置(自定义Section)
		/// </summary>
		/// <param name="key">参数名</param>
		/// <param name="value">参数值</param>
		public static void SetConfigValueToFile(string SectionName,string key, string value)
		{
			string configFile = GetDefaultConfigFilePath();
			if (configFile!=null && configFile != "")
			{
				ConfigFileCtrl configFileCtrl = new ConfigFileCtrl(configFile);
				string[] NodeNames = new string[] { SectionName, "add" };

					configFileCtrl.SetAttibuteToXml(NodeNames, "key", key, "value", value);
					configFileCtrl.Save();
			}
		}

		/// <summary>
		/// 删除一个配置节点
		/// </summary>
		/// <param name="key">参数名</param>
		public static void DeleteNodeFromFile(string key)
		{
			string configFile = GetDefaultConfigFilePath();
			if (configFile!=null && configFile != "")
			{
				ConfigFileCtrl configFileCtrl = new ConfigFileCtrl(configFile);
				string[] NodeNames = new string[] { "appsettings", "add" };
				// Removes the add element whose key attribute equals key, then saves the file.
				configFileCtrl.DeleteNodeFormXml(NodeNames, "key", key);
				configFileCtrl.Save();
			}
		}
		/// <summary>
		///  删除一个配置(自定义Section)
		/// </summary>
		/// <param name="SectionName"></param>
		/// <param name="key"></param>
		public static void DeleteNodeFromFile(string SectionName,string key)
		{
			string configFile = GetDefaultConfigFilePath();
			if (configFile!=null && configFile != "")
			{
				ConfigFileCtrl configFileCtrl = new ConfigFileCtrl(configFile);
				string[] NodeNames = new string[] { SectionName, "add" };
				configFileCtrl.DeleteNodeFormXml(NodeNames, "key", key);
				configFileCtrl.Save();
			}
		}
		/// <summary>
		/// 读取配置信息
		/// </summary>
		/// <param name="key">参数名</param>
		public static string GetConfigValueByReadFile(string key)
        {
            string configFile = GetDefaultConfigFilePath();
            if (!string.IsNullOrEmpty(configFile) )
            {
                ConfigFileCtrl configFileCtrl = new ConfigFileCtrl(configFile);
                string[] NodeNames = new string[] { "appsettings", "add" };
                // Returns the value attribute of the add element whose key attribute equals key.
                return configFileCtrl.GetAttibuteFormXml(NodeNames, "key", key, "value");
            }
            else
                return null;
		}
		/// <summary>
		/// 自定义配置节读取
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string GetConfigValueByReadFile(string NodeName,string key)
        {
            string configFile = GetDefaultConfigFilePath();
            if (!string.IsNullOrEmpty(configFile) && configFile != "")
            {
				ConfigFileCtrl configFileCtrl = new ConfigFileCtrl(configFile);
				string[] NodeNames = new string[] { NodeName,"add" };
				return configFileCtrl.GetAttibuteFormXml(NodeNames, "key", key, "value");
            }
            else
                return null;
		}

		private static string GetConfigValueByReadFile(string[] NodeNames,string key)
		{
            string configFile = GetDefaultConfigFilePath();
            if (!string.IsNullOrEmpty(configFile) && configFile != "")
            {
				ConfigFileCtrl configFileCtrl = new ConfigFileCtrl(configFile);
				// Unlike the public overloads, the caller supplies the whole node path.
				return configFileCtrl.GetAttibuteFormXml(NodeNames, "key", key, "value");
			}
			else
                return null;
		}
        /// <summary>
        /// 获取Web.Config文件路径
        /// </summary>
        /// <returns></returns> 
        private static string GetDefaultConfigFilePath()
        {
            // Null or a non-existent path moves on to the web.config fallback.
            string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (!File.Exists(configFile))
            {
                // The result is used only if that file exists. Otherwise the method returns null.
                configFile = Path.GetFullPath(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"/web.config");
            }
            if (File.Exists(configFile))
                return configFile;
            else
                return null;
        }

		#endregion

        #region web.config核心方法
        /// <summary>
        /// 从web.config配置文件中读取
        /// </summary>
        /// <param name="KeyName"></param>
        /// <returns></returns>
        public static string GetConfigValueFromAppSettings(string KeyName)
        {
            // ConfigurationManager serves the configuration as loaded by the process, so values
            // written by SetConfigValueToFile may not show here until it reloads.
            return ConfigurationManager.AppSettings[KeyName];
        }
        /// <summary>
        /// 从web.config配置文件中读取
        /// </summary>
        /// <param name="SectionName"></param>
        /// <returns></returns>
        public static NameValueCollection GetConfigValueCollection( string SectionName )
        {
            // Returns null when the section is absent. The cast throws if the section's handler
            // yields some other type.
            return (NameValueCollection)ConfigurationManager.GetSection( SectionName );
        }
        #endregion 
		#region 变量

		private static double m_ConfigVersion=-1;

		#endregion
    }
}
