/*
 * Looks up one configuration value by key. Each call rereads a JSON file under
 * EnvironmentTool.ConfCenterCityInterface, deserializes it as a list of Key/Value pairs and takes
 * the first pair with that key. A missing file, bad JSON or absent key all give an empty string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_WorkFlowForm.Code.Module
{
    public class Utility
    {
        /// <summary>
        /// 获取配置文件中设置的值
        /// </summary>
        /// <param name="key">键值对中的Key</param>
        /// <returns></returns>
        public static string GetConfigValue(string key)
        {
            try
            {
                KeyValuePair<string, string> configInfo =JsonConvert.DeserializeObject<List<KeyValuePair<string, string>>>(File.ReadAllText(EnvironmentTool.ConfCenterCityInterface + "Conf\\MapgisCity_WorkFlowForm\\键值对配置.txt")).First(c => { return c.Key == key; });
                return configInfo.Value;
            }
            catch
            {
                return "";                
            }
        }
    }
}
