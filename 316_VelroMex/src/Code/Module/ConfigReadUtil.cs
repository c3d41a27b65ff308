/*
 * Reads the burst-analysis widget settings from XML files under the configuration center.
 * GetPipeBrokenConfig finds the widget in webgis\config.xml by its label, loads that widget's own
 * config file and returns its usertableoutfields text. Every path starts from GetConfigCenterPath
 * and the solution folder named in app.xml, so those files are read again on each call.
 */
using System;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Robot;
using CityServer.Lawer;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 配置文件读取
    /// </summary>
    class ConfigReadUtil
    {
        /// <summary>
        /// 爆管组件url
        /// </summary>
        static string PipeBrokenUrl = "widgets/CivAnalysis2/SquibAnalysisWidget.swf";

        /// <summary>
        /// 爆管组件label
        /// </summary>
        static string PipeBrokenLabel = "爆管分析";

        

        /// <summary>
        /// 获取微图中，爆管组件控制的服务图层
        /// </summary>
        public static ResultWithoutData GetPipeBrokenConfig()
        {
            // ResultCode 200 with no message covers two cases: a widget that is not listed in
            // config.xml, and a widget config that has no usertableoutfields element.
            ResultWithoutData res = new ResultWithoutData();
            res.ResultCode = 200;
            try
            {
                // 获取爆管组件的名字
                string configFileName = GetWebgisWidgetConfig("label", PipeBrokenLabel, "config");
                if (string.IsNullOrWhiteSpace(configFileName))
                {
                    return res;
                }
                string widgetConfigPath = GetSolutionPath() + "webgis\\widgetconfigs\\" + configFileName;
                XDocument XMLDoc = XDocument.Load(widgetConfigPath);
                var userTableOutFields = XMLDoc.Descendants("usertableoutfields");

                if (userTableOutFields != null && userTableOutFields.Count() != 0)
                {
                    res.ResultMessage = userTableOutFields.FirstOrDefault().Value;
                }

            }
            catch (Exception e)
            {
                // Any failure, such as a missing or malformed XML file, gives -100 with no
                // message.
                res.ResultCode = -100;
            }
            return res;
        }

        /// <summary>
        /// 获取webgis中组件配置，从webgis/config.xml中读取
        /// </summary>
        /// <param name="key"></param>
        /// <param name="keyVal"></param>
        /// <param name="attName"></param>
        /// <returns></returns>
        public static string GetWebgisWidgetConfig(string key,string keyVal,string attName)
        {
            string solutionPath = GetSolutionPath();
            //拼凑成一个xml文件完整路径
            string filepath = solutionPath + "webgis\\config.xml";
            //获取该xml文件根节点
            XDocument XMLDoc = XDocument.Load(filepath);

            // Every widget element must carry the key attribute, because reading Value on a
            // missing attribute throws. The attName value of the first match is returned, or null
            // when no widget matches.
            var pipeBrokenWidgetConfigFile =
                from widget in XMLDoc.Descendants("widget")
                where widget.Attribute(key).Value == keyVal
                select widget.Attribute(attName).Value;

            return pipeBrokenWidgetConfigFile.FirstOrDefault();
        }

        /// <summary>
        /// 获取方案文件夹
        /// </summary>
        /// <returns></returns>
        public static string GetSolutionPath()
        {
            // The config center path must end with a separator because app.xml is appended to it
            // directly. The text of the configuration root names the solution folder, so a center
            // path of C:\Cfg\ with text Sol1 gives C:\Cfg\Sol1\.
            XmlDocument XMLDoc = new XmlDocument();
            string path = GetConfigCenterPath() + "app.xml"; //路径
            XMLDoc.Load(path);
            XmlNode parentNode = XMLDoc.SelectSingleNode("/configuration");
            string key = parentNode.InnerText;//主键
            return GetConfigCenterPath() + key + "\\";
        }

        /// <summary>
        /// 获取webgis配置文件路径
        /// </summary>
        /// <returns></returns>
        public static string GetWebgisConfigPath()
        {
            return GetSolutionPath() + "webgis\\config.xml"; 
        }

        /// <summary>
        /// 获取主库路径
        /// </summary>
        public static string GetConfigCenterPath()
        {
            return EnvironmentTool.ConfigPath;
        }


    }
}
