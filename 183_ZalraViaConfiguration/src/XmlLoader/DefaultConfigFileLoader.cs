/*
 * Resolves configuration paths against the application base directory and loads the file found
 * there as an XmlDocument, returning null when the file is absent.
 */
using System;
using System.Xml;
using System.IO;
namespace ZalraVia.Configuration.XmlLoader
{
    //默认的MapGIS有关配置文件加载工具。默认所有文件都在程序执行路径根目录下
    public class DefaultConfigFileLoader : IConfigFileLoader
    {
        /// <summary>
        /// 读取配置文件
        /// </summary>
        public  XmlDocument LoadXmlConfigFile(string relativePath)
        {
            string AbsPath = GetAbsolutePath(relativePath);
            if (File.Exists(AbsPath))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(AbsPath);
                return xDoc;
            }
            else return null;
        }      
       
        /// <summary>
        /// 获取完整路径
        /// 如果是类似/bin/etc/Raltetec.config这样以/开头的相对路径,则等同于程序执行目录
        /// 如果是类似~/bin/etc/Raltetec.config这样以~开头的相对路径,则等同于Web虚拟目录
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public  string GetAbsolutePath(string relativePath)
        {
            string AppName = AppDomain.CurrentDomain.BaseDirectory;
            // Leading spaces, slashes and ~ are trimmed because Path.Combine would return a rooted
            // second path unchanged. "/conf/a.config" and "~/conf/a.config" both become the base
            // directory plus conf/a.config.
            if (!string.IsNullOrEmpty(relativePath))
                relativePath = relativePath.TrimStart(' ', '\\', '/','~');
            string AbsPath = Path.Combine(AppName, relativePath);
            return AbsPath;        
        }
    }
}
