/*
 * Describes one plugin by name, file and class, and stores it as an option under the PluginItem
 * catalog through SettingsInDB. The stored value is one string of four semicolon-joined fields,
 * name, file name, class name and method name, written by CreateXmlFromObj and split back by
 * CreateObjectFromXml. The description is saved separately as the option's description. Static
 * helpers read one entry, list the names, load all rows or delete an entry.
 */
using System;
using static MelveTec.WebSysModule.ConfigInfo;//配置信息
using System.Data;

namespace MelveTec.FwPlugin
{
	/// <summary>
	/// 插件的描述，已经是否可用的信息
	/// </summary>
	public class PluginInfo
	{
		/// <summary>
		/// 插件存储的类别
		/// </summary>
		const string Catalog = "PluginItem";
		private string m_name;
		private string m_FileName;
		private string m_className;
		/// <summary>
		/// No accessor exposes this; it only travels as the fourth stored field.
		/// </summary>
		private string m_MethodName;
		private string m_Description;

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		/// <summary>
		/// 插件所在的文件名(绝对路径没有历史文件名)
		/// </summary>
		public string FileName
		{
			get
			{
				return m_FileName;
			}
		}

		public string ClassName
		{
			get
			{
				return m_className;
			}
		}

		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				m_Description = value;
			}
		}
		/// <summary>
		/// 构筑一个PLUGIN对象
		/// </summary>
		/// <param name="Name">插件描述名称</param>
		/// <param name="fileName">插件所在文件</param>
		/// <param name="className">插件的类名</param>
		public PluginInfo(string Name,string fileName,string className)
		{
			m_name = Name;
			m_FileName = fileName;
			m_className = className;
			// An empty method name still gives four fields, e.g. "P;p.dll;Ns.P;".
			m_MethodName = "";
		}
		/// <summary>
		/// 用字符串初始化PLUGIN
		/// </summary>
		/// <param name="strXml"></param>
		private PluginInfo(string strXml)
		{
			// Private, so instances built from stored text come only from the loaders below.
			CreateObjectFromXml(strXml);
		}


		private string CreateXmlFromObj()
		{		
			// Nulls are replaced in the fields themselves, so the object holds empty strings
			// afterwards.
			if(m_name == null)
				m_name = "";
			if(m_FileName == null)
				m_FileName = "";
			if(m_className == null)
				m_className = "";
			if(m_MethodName == null)
				m_MethodName = "";

			return m_name + ";" + m_FileName + ";" + m_className + ";" + m_MethodName;
		}

		private void CreateObjectFromXml(string strXml)
		{
			// Null or empty input leaves every field empty instead of throwing.
			if (string.IsNullOrEmpty(strXml))
			{			
				m_name = "";
				m_FileName = "";
				m_className = "";
				m_MethodName = "";
				return;
			}

			string[] strValues = strXml.Split(";".ToCharArray());
			// Fewer than four parts throws, e.g. "a;b;c"; parts beyond the fourth are ignored.
			if(strValues.Length<4)
				throw new System.ApplicationException("数据库中存储的插件信息错误");
			m_name = strValues[0];
			m_FileName = strValues[1];
			m_className = strValues[2];
			m_MethodName = strValues[3];
		}
		/// <summary>
		/// 保存为插件信息
		/// </summary>
		/// <returns></returns>
		public bool SavePluginToDB()
		{			
			bool bRet = SettingsInDB.SetOption(Catalog,m_name,CreateXmlFromObj());

			bool bRet2 = true;  //如果没有描述，也说可以的哦
			bRet2 = SettingsInDB.SetOptionDescripton(Catalog,m_name,m_Description);
			// True only when both writes succeed; the description write runs even if the first one
			// failed.
			return bRet?bRet2:false;
		}
		/// <summary>
		/// 从数据库中读取一个插件信息
		/// </summary>
		/// <param name="Name"></param>
		/// <returns></returns>
		public static PluginInfo getPluginInfoFromDb(string Name)
		{			
			string strValue = SettingsInDB.GetOption(Catalog,Name);
			// A missing or empty option returns null rather than throwing.
			if (string.IsNullOrEmpty(strValue))
				return null;
			return new PluginInfo(strValue);
		}
		/// <summary>
		/// 获取当前系统中所有插件的名称列表
		/// </summary>
		/// <returns></returns>
		public static string[] getAllPluginsNameList()
		{			
			return SettingsInDB.GetKeysIncatalog(Catalog);
		}

		/// <summary>
		/// 列出所有的插件信息
		/// </summary>
		/// <returns></returns>
		public static PluginInfo[] GetAllPluginInfoListFromDB()
		{
			DataTable dt = SettingsInDB.GetOptionTable(Catalog);
			// No rows gives null, not an empty array.
			if (dt == null || dt.Rows.Count<=0)
				return null;
			int i = 0;
			PluginInfo[] infos = new PluginInfo[dt.Rows.Count];
			foreach(DataRow rw in dt.Rows)
			{
				// Each KEYVALUE passes through the private constructor, which throws on malformed
				// text, and DESCRIPTION then fills Description.
				infos[i] = new PluginInfo(Convert.ToString(rw["KEYVALUE"]));
				infos[i].Description = Convert.ToString(rw["DESCRIPTION"]);
				i++;
			}
			return infos;
		}

		/// <summary>
		/// 删除一个插件
		/// </summary>
		/// <param name="Name"></param>
		/// <returns></returns>
		public static bool DelPluginInfo(string Name)
		{			
			// Apostrophes are stripped before the key reaches DelOption; a null Name throws
			// NullReferenceException here.
			Name = Name.Replace("'","");
			return SettingsInDB.DelOption(Catalog,Name);
		}
	}

}
