/*
 * Turns an XML configuration into a started EbpApplication, whether it comes from a file path, an
 * already loaded document or a bare empty root. Every overload ends in the XmlDocument one, which
 * parses an EbpAppConfig, builds the application and calls Start before returning it; log4net
 * setup is a separate call that hands a path to Log4netLoader.
 */
using System;
using System.Xml;
using System.IO;


using ZalraVia.EbpFx.Config;
using ZalraVia.EbpFx.Utility;
using ZalraVia.EbpFx.Exceptions;
using ZalraVia.EbpFx.Logger;
using ZalraVia.EbpFx.TaskScheduler;

namespace ZalraVia.EbpFx.Application
{
    /// <summary>
    /// EbpApplicationLoader类
    /// 加载Ebp应用程序
    /// </summary>
    public class EbpApplicationLoader
    {
        public EbpApplicationLoader()
        {

        }

        /// <summary>
        /// InitLog4net方法名
        /// 初始化Log4net
        /// </summary>
        /// <param name="log4netConfigName">标准的log4net的配置文件的路径</param>
        public virtual void InitLog4net(string log4netConfigName)
        {
            Log4netLoader.InitLog4net(log4netConfigName);
        }


        /// <summary>
        /// Any failure while parsing, constructing or starting is rethrown as
        /// ConfigurationException, with the full text of the original exception, stack trace
        /// included, as its message.
        /// </summary>
        public virtual EbpApplication LoadEbpApplication(XmlDocument xDoc)
        {
            try
            {
                EbpAppConfig appCfg = new EbpAppConfig(xDoc);
                EbpApplication app = new EbpApplication(appCfg);
                app.Start();
                return app;
            }
            catch (Exception e)
            {
                throw new ConfigurationException(e.ToString());
            }

        }
        
       /// <summary>
       /// 通过配置Loader方法最终返回Ebp应用程序
       /// </summary>
       /// <param name="filePath">应用程序的配置文件</param>
       /// <returns></returns>
        public virtual EbpApplication LoadEbpApplication(string filePath)
        {
            // Checked first so that a missing file is reported with its path in a
            // ConfigurationException instead of as an XML load error.
            if (!File.Exists(filePath))
            {
                throw new ConfigurationException("无法加载文件：" + filePath + "！请检查配置信息！", null);
            }

            XmlDocument xDoc = XmlUtils.LoadXml(filePath); 
            return LoadEbpApplication(xDoc);
        }

       /// <summary>
       /// 无参数的函数实现上面的函数，此时默认使用空的配置文件
       /// </summary>
       /// <returns></returns>
        public virtual EbpApplication LoadEbpApplication()
        {
            // A lone configuration root gives EbpAppConfig a non-null DocumentElement, so the
            // result has an empty display name, no context params and no events.
            XmlDocument xDoc = new XmlDocument();
            XmlElement root = xDoc.CreateElement("configuration");
            xDoc.AppendChild(root);

            return LoadEbpApplication(xDoc);
        }

    }
}
