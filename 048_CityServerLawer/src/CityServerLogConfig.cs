/*
 * Loads a list of contract and operation-name entries from CityServerLogConfig.json in the current
 * solution's config-center folder into a public static list on first use. A missing or empty file
 * yields an empty list. ReLoad returns a fresh list but does not assign logOperations itself, so
 * callers must store the result.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace CityServer.Lawer
{
    /// <summary>
    /// SystemLog中的配置类
    /// </summary>
    public class CityServerLogConfig
    {

        public static List<LogOperation> logOperations = ReLoad();
        public static List<LogOperation> ReLoad()
        {
            List<LogOperation> logList = new List<LogOperation>();
            string confPath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "CityServerLogConfig.json");
            if (System.IO.File.Exists(confPath))
            {
                string json = "";
                
                // 统一读文本的方式
                using (FileStream fs = File.OpenRead(confPath))
                {
                    // StreamReader detects a byte-order mark and otherwise reads the file as
                    // UTF-8.
                    using (StreamReader myStreamRead = new StreamReader(fs))
                    {
                        json = myStreamRead.ReadToEnd();
                    }
                }
                if (!string.IsNullOrEmpty(json))
                {
                    logList = JsonConvert.DeserializeObject<List<LogOperation>>(json);
                }
            }
            return logList;

        }
    }

    public class LogOperation
    {
        public string contract;
        public List<string> operations;
    }
}
