/*
 * Configures log4net from an XML file path. A missing file raises FileNotFoundException, and only
 * paths ending in .config, compared after ToLower, reach XmlConfigurator; any other extension
 * throws.
 */
using System;
using System.IO;
using log4net.Config;

namespace ZalraVia.EbpFx.Logger
{
    /// <summary>
    /// 初始化Log4net类
    /// </summary>
    public class Log4netLoader
    {   
        /// <summary>
        /// 初始化log4net
        /// </summary>
        /// <param name="path">传入的配置文件路径</param>
        public static void InitLog4net(string path) 
        {
            string log4netConfigName = path;

            if (!File.Exists(log4netConfigName))
            {
                throw new FileNotFoundException("无法找到Log4net配置文件："+path);
            }

            if (log4netConfigName.ToLower().EndsWith(".config"))
                XmlConfigurator.Configure(new FileInfo(log4netConfigName));
            else
                throw new Exception("不支持的log4net配置文件格式！");
        }
    }
}
