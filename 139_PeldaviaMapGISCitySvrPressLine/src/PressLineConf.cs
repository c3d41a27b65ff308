/*
 * Reads one setting from a service configuration file after checking that file against the
 * press-line data source schema. The file sits in the directory that PressLineService.GetConfigDic
 * builds from the assembly name.
 */
using System;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using static Peldavia.MapGISCitySvr.Lawer.Base.Tools;

namespace Peldavia.MapGISCitySvr.PressLine
{
    public class PressLineConf
    {
        /// <summary>
        /// 按服务配置文件获取信息
        /// </summary>
        /// <param name="configName">配置文件名称默认configtemplate.xml</param>
        /// <param name="key">元素</param>
        /// <returns></returns>
        public static string GetInfoItem(string configName, string key)
        {
            // Either argument null or empty returns an empty string before any file is read.
            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            // Created only to get the configuration directory path.
            PressLineService httpService = new PressLineService();
            if (!CurXsdHelpTool.IsXmlValidate(httpService.GetConfigDic() + configName, EnvironmentTool.GISSchemaPath + "PressLineDataSourceTemplate.xsd"))
            {
                throw new System.Exception("文件加载失败");
            }
            XDocument xd = XDocument.Load(httpService.GetConfigDic() + configName);
            string value = "";
            // Only the first DataSource element is searched, because the outer loop breaks after
            // one pass; a key missing there, or no DataSource at all, yields an empty string.
            foreach (XElement ele in xd.Root.Elements("DataSource"))
            {
                foreach (XElement element in ele.Elements())
                {
                    if (element.Name.LocalName != key)
                    {
                        continue;
                    }
                    value = element.Value;
                    break;
                }
                break;
            }
            return value;
        }
    }
}
