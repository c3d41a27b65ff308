/*
 * Finds this assembly's configuration folder under EnvironmentTool.ConfCenterCityInterface and
 * reads single setting values from XML files there. GetInfoItem builds the path through
 * GetConfigDic and GetDllFullName and reloads the file on each call.
 */
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 服务工具类
    /// </summary>
    public static class WatermeterCopyoutTool
    {

        /// <summary>
        /// 获取当前程序集完整文件名
        /// </summary>
        /// <returns>当前程序集完整文件名</returns>
        public static string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        /// <summary>
        /// 获取配置文件路径
        /// </summary>
        /// <returns>配置文件路径</returns>
        public static string GetConfigDic()
        {
            // The folder is named after the assembly file without its extension, inside Conf.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }

        /// <summary>
        /// 获取指定配置文件中的指定属性值
        /// </summary>
        /// <param name="configName">配置文件名称</param>
        /// <param name="key">关键字</param>
        /// <returns>属性值</returns>
        public static string GetInfoItem(string configName, string key)
        {

            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
                return string.Empty;

            // DTDs are ignored and no resolver is set, so external references are not fetched. A
            // missing or malformed file throws out of this method.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            XDocument doc;
            using (XmlReader reader = XmlReader.Create(GetConfigDic() + configName, settings))
            {
                doc = XDocument.Load(reader);
            }
            string value = "";

            // Because of the outer break, only the first DataSource child of the root is searched.
            // The first child whose local name equals key wins, and no match leaves the empty
            // string.
            foreach (var element in doc.Root.Elements("DataSource"))
            {
                foreach (var item in element.Elements())
                {
                    if (item.Name.LocalName == key)
                    {
                        value = item.Value;
                        break;
                    }
                }
                break;
            }

            return value;
        }
    }
}
