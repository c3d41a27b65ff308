/*
 * Looks up a setting by key in a JSON list of key/value pairs, reading the file under
 * EnvironmentTool.ConfCenterCityInterface again on every call.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_BRITENIX_Patrol
{
    public class Utility
    {
        public static string GetConfigValue(string key)
        {
            try
            { 
                List<KeyValuePair<string,string>> configList=JsonConvert.DeserializeObject<List<KeyValuePair<string,string>>>(File.ReadAllText(EnvironmentTool.ConfCenterCityInterface 
                    + "Conf\\VelroMex\\键值对配置.txt"));
                // First throws when no pair has the key; the catch turns that, a missing file or
                // bad JSON into an empty string.
                KeyValuePair<string,string> current=configList.First(c=>c.Key==key);
                return current.Value;
            }
            catch
            {
                return "";
            }
        }
    }
}
