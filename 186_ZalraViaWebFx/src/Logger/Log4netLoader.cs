/*
 * Configures log4net from an XML file whose app-relative path comes from the log4netConfigLocation
 * app setting, defaulting to ~/conf/log4net.config when that setting is missing or empty. The path
 * is mapped to a physical path, and a missing file throws FileNotFoundException before
 * XmlConfigurator is called.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;
using log4net.Config;

namespace ZalraVia.WebFx.Logger
{
    public class Log4netLoader
    {
        /// <summary>
        /// 初始化Log4net
        /// </summary>
        /// <param name="context"></param>
        public static void InitLog4net(HttpContext context)
        {
            context.Trace.Write("开始初始化Log4net");
            String path = ConfigurationManager.AppSettings["log4netConfigLocation"];
            if (string.IsNullOrEmpty(path) ) {
                path = "~/conf/log4net.config";
            }
            path = context.Server.MapPath(path);
            context.Trace.Write("Initializing log4net from [" + path + "]");

            if(!File.Exists(path)){
                throw new FileNotFoundException("无法找到Log4net配置文件：" + path);
            }
            XmlConfigurator.Configure(new System.IO.FileInfo(path));
            context.Trace.Write("初始化Log4net完成！");
        }
    }
}
