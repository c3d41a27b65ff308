/*
 * Keeps one parsed copy of app.xml from the config-center folder in a static field, loaded when
 * the class is first used, and serves lookups from it. ReLoad swaps in a freshly parsed copy after
 * the file changes on disk. SolutionName reads one node from that copy, and SetSolution edits the
 * same node in memory and then writes the whole document back to the same path. Load and save
 * failures are rethrown with the file path appended to the message.
 */
using System;
using System.Xml;
using CityServer.Lawer;

namespace CityServer.Lawer
{
    public class AppConfigXml
    {
        /// <summary>
        /// 主配置
        /// </summary>
        private static XmlDocument doc = Load();

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private static XmlDocument Load()
        {
            XmlDocument tmpDoc = new XmlDocument();

            try
            {
                var settings = new XmlReaderSettings();
                settings.IgnoreComments = true; // 忽略文档里面的注释
                using (XmlReader reader = XmlReader.Create(AppHome.ConfigCenter + "\\app.xml", settings))
                {
                    tmpDoc.Load(reader);
                }
            }
            catch (System.Exception ex)
            {
                // Only the caught exception's message is kept, with the path added; its type and
                // stack trace are dropped.
                throw new System.Exception(ex.Message + "，文件路径：" + AppHome.ConfigCenter + "\\app.xml");
            }

            return tmpDoc;
        }

        public static void ReLoad()
        {
            // If the file fails to load, the exception propagates and the previous copy stays in
            // use.
            doc = Load();
        }

        /// <summary>
        /// 后去特定结构中的字符串信息
        /// </summary>
        /// <param name="selectPattern"></param>
        /// <returns></returns>
        internal static string GetStringInstance(string selectPattern)
        {
            // InnerXml is returned, so any child markup comes back as raw XML text; a pattern that
            // matches no node throws rather than returning null.
            XmlNode nd = doc.SelectSingleNode(selectPattern);
            if (nd != null)
            {
                return nd.InnerXml;
            }
            throw new System.Exception("没有获取到解决方案名称");
        }

        /// <summary>
        /// Read from doc on every access, so it follows ReLoad and SetSolution.
        /// </summary>
        public static string SolutionName => GetStringInstance("/configuration/solutionname");

        /// <summary>
        /// 设置解决方案
        /// </summary>
        /// <returns></returns>
        public static bool SetSolution(string solution)
        {
            
            try
            {
                XmlNode nd = doc.SelectSingleNode("/configuration/solutionname");
                // If the node is absent, the null-reference error is caught below and reported
                // with the file path; the save writes the entire in-memory document, not just this
                // node.
                nd.InnerText = solution;
                doc.Save(AppHome.ConfigCenter + "\\app.xml");
                return true;

            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message + "，文件路径：" + AppHome.ConfigCenter + "\\app.xml");
            }
           
        }
        
    }
}
