using System;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Globalization;

using static MelveTec.WebSysModule.ConfigInfo;//配置信息
using MelveTec.Distribute;//对象注册管理


namespace MelveTec.FwPlugin
{
	/// <summary>
	/// 插件管理器，负责动态加载插件的操作
	/// </summary>
	public class PluginsManager
	{
		/// <summary>
		/// 加载对象的缓冲区
		/// </summary>
		static Hashtable s_htPlugIns = new Hashtable();
		/// <summary>
		/// 加载一个插件(指定API)
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		static private PluginBase getPluginObject(PluginInfo info)
		{			

			// The bin folder is tried first, then the application root; the first existing file
			// wins.
			string strRunFLRoot = AppDomain.CurrentDomain.BaseDirectory;	
			//先在Bin目录下查找此文件
			string strFullFileName = strRunFLRoot + @"\bin\" + info.FileName;
			if(File.Exists(strFullFileName) == false)
			{
				//在跟下查找
				strFullFileName = strRunFLRoot + info.FileName;
			}
			//同时支持
			if(File.Exists(strFullFileName) == false)
				throw new System.ApplicationException( "加载插件失败,无法找到文件'" + strFullFileName +"'");

			// LoadFile loads by exact path, so the same file loaded again in this process resolves
			// to the already loaded assembly.
			Assembly ass = Assembly.LoadFile(strFullFileName);
			Type type = ass.GetType(info.ClassName);

			// The class name is matched ignoring case and needs a public parameterless
			// constructor; an unknown name yields null, which fails the PluginBase check below.
			object obj = ass.CreateInstance(info.ClassName,true,BindingFlags.CreateInstance,null,new Object[]{},CultureInfo.CurrentCulture,new object[]{});
			//检查是否是一个合法的插件
			if(obj is PluginBase == false)
			{
				throw new System.ApplicationException("插件必需从'PluginBase'派生");
			}
			return obj as PluginBase;
		}
		
		/// <summary>
		/// 根据插件名称，从数据库中加载一个插件对象
		/// </summary>
		/// <param name="strPluginName"></param>
		/// <returns></returns>
		static public PluginBase getPluginObject(string strPluginName)
		{
			//如果没有设置插件，没有关系
			if (string.IsNullOrEmpty(strPluginName))
				return null;
			//如果存在于hash表中则返回
			if(s_htPlugIns[strPluginName] != null)
				return (PluginBase)s_htPlugIns[strPluginName];
			// Only successfully loaded plugins are cached, so a failed lookup or load is retried
			// on every call.
			PluginInfo info = PluginInfo.getPluginInfoFromDb(strPluginName);
			if(info == null)
			{
				throw new System.ApplicationException("没有找到插件'" + strPluginName + "'");
			}
			PluginBase p = getPluginObject(info);
			// The cache is a shared static Hashtable whose writes are locked, and every caller receives
			// the same instance for a name.
			lock(s_htPlugIns.SyncRoot)
				s_htPlugIns[strPluginName] = p;
			return p;
		}

		/// <summary>
		/// 获取多个插件
		/// </summary>
		/// <param name="strPluginsName"></param>
		/// <returns></returns>
		static public PluginBase[] getPluginsObjects(string strPluginsName)
		{
			if(string.IsNullOrEmpty(strPluginsName))
				return new PluginBase[]{};
			// Names are separated by ';'; an empty entry such as from "a;;b" is skipped because
			// getPluginObject returns null for it.
			string[] plugins = strPluginsName.Split(';');
			ArrayList array = new ArrayList();
			PluginBase p = null;
			for(int i=0;i<plugins.Length;i++)
			{				
				p = getPluginObject(plugins[i]);
				if(p != null)
					array.Add(p);
			}
			return (PluginBase[])array.ToArray(typeof(PluginBase));
		}
		/// <summary>
		/// 清除缓存
		/// </summary>
		/// <returns></returns>
		public static bool clearCache()
		{
			// After clearing, the next request reloads the plugin info from the database; an
			// assembly already loaded stays in the process.
			lock(s_htPlugIns.SyncRoot)
				s_htPlugIns.Clear();
			return true;
		}
	}
}
