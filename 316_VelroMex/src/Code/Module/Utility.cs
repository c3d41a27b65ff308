/*
 * Reads a JSON list of key/value pairs from 键值对配置.txt under the config center's VelroMex folder on
 * every call and returns the value of the first pair whose key matches.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace VelroMex.Code.Module
{
    public class Utility
    {
        /// <summary>
        /// 根据关键字从配置文件获取值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetConfigValue(string key)
        {
            // A missing file, bad JSON and an absent key all return "", which callers cannot tell
            // apart from an empty configured value.
            try
            {
                string path = EnvironmentTool.ConfCenterCityInterface + "Conf\\VelroMex\\键值对配置.txt";
                string txt = File.ReadAllText(path);
                var list = JsonConvert.DeserializeObject<List<KeyValuePair<string, string>>>(txt);
                var kv = list.First(c => c.Key == key);
                return kv.Value;
            }
            catch
            {
                return "";
            }            
        }
    }
}
