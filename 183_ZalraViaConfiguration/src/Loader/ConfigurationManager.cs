/*
 * Holds one shared ConfigSectionLoader built from the MixedDocument of an IChainedXmlFile. Init
 * must run before GetSection, because m_SectionLoader is null until then. Each Init replaces the
 * loader, and with it every cached section.
 */
using ZalraVia.Configuration.SectionLoader;

namespace ZalraVia.Configuration.Loader
{
    public class ConfigurationManager
	{
		private static ConfigSectionLoader m_SectionLoader = null;
		#region ConfigurationManager()

		private static object m_LockObject = new object();

		#endregion ConfigurationManager

		#region Init()
		public static void Init(IChainedXmlFile files)
		{   
			System.Xml.XmlDocument doc = files.MixedDocument;

		    m_SectionLoader = new ConfigSectionLoader(doc);
		}
		#endregion Init

		#region Get***()

		/// <summary>
		/// 通过段名获得配置段对象
		/// </summary>
		/// <param name="sectionName"></param>
		/// <returns></returns>
		public static IConfigSection GetSection(string sectionName)
		{   
			return m_SectionLoader.GetSection(sectionName);			
		}

		#endregion Get***()
	}
}
