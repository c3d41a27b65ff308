/*
 * Registered as the global config file loader by AbstractWebApplication.InitApp. It finds a config
 * file through the current app from AppLoader, and returns either one XML document or the merge of
 * every layered copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ZalraVia.WebFx.App_Prototype;
using ZalraVia.WebFx.Application;
using ZalraVia.Configuration.XmlLoader;

namespace ZalraVia.WebFx.Resource
{
    public class XmlConfigLoader
        :IConfigFileLoader
    {
        /// <summary>
        /// 读取XML文件（从App层一去读取，如果发生了文件叠加，则依次覆盖）
        /// </summary>
        /// <param name="relativePath"></param>
        public XmlDocument LoadXmlConfigFile(string relativePath)
        {
            List<string> xmlFiles = new List<string>();

            EbpFile[] paths = AppLoader.EbpWebAppContext. AppResourceLoader.GetFiles(relativePath);
            if (paths!=null && paths.Length>0)
            {
                // Walks the found files backwards. For GetFiles returning [A, B, C], C is loaded
                // first, then B and then A are merged onto it.
                for(int i=paths.Length-1;i>=0;i--)
                {
                    xmlFiles.Add(paths[i].AbsolutePath);
                }
            }
            else
            {
                // Used only when the app resource loader finds nothing. The path is then mapped
                // through the web resource loader, and a missing file leads to the
                // ArgumentException below.
                string ps = AppLoader.EbpWebAppContext.WebResourceLoader.GetPhysicalPath(relativePath);
                if (File.Exists(ps)) xmlFiles.Add(ps);
            }

            if (xmlFiles.Count == 0) throw new ArgumentException("无法找到配置文件:" + relativePath);

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFiles[0]);//加载第一个文件
            //将得到的Xml文档定义T叠加
            if (xmlFiles.Count > 1)
            {
                for (int i = 1; i < xmlFiles.Count; i++)
                {
                    XmlDocument newXmlDoc = new XmlDocument();
                    newXmlDoc.Load(xmlFiles[i]);

                    doc = ZalraVia.Configuration.Utils.XmlMerge.MergeXmlDocument(doc, newXmlDoc);
                }
            }
           
            return doc;
        }

        /// <summary>
        /// 得到物理路径（仅仅从应用原型中查找）
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public string GetAbsolutePath(string relativePath)
        {
            // Asks only the prototype app's own loader, not the layered app resource loader.
            EbpFile ps = AppLoader.EbpWebAppContext.PrototypeApp.ResourceLoader.GetFile(relativePath);
            return ps.AbsolutePath;
        }

    }
}
