/*
 * Reads the MapUpdate.xml settings and returns a dictionary holding the download URL plus, for
 * each map file listed there and present on disk, its last-write time as "yyyy-MM-dd HH:mm:ss".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO;
using System.Xml;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    public class MapFileUpdate
    {
        /// <summary>
        /// 获取MapUpdate文件信息
        /// </summary>
        public static Dictionary<string, string> GetMapFileModifyTime()
        {
            Dictionary<string, string> reDict = new Dictionary<string, string>();
            try
            {
                // The config base path is joined by plain concatenation, so it must already end
                // with a path separator.
                string path = EnvironmentTool.ConfCenterCityInterface + @"Conf\BelteRen\MapUpdate.xml";
                XmlDocument doc = new XmlDocument();
                doc.Load(path);

                XmlNode xnDownLoadUrl = doc.DocumentElement.SelectSingleNode("DownLoadUrl");
                // If the DownLoadUrl node is absent, this throws and the caught exception yields
                // an empty dictionary.
                reDict.Add("DownLoadUrl", xnDownLoadUrl.InnerText);

                string mapPath = doc.DocumentElement.SelectSingleNode("MapPath").InnerText;
                XmlNode xnMapFiles = doc.DocumentElement.SelectSingleNode("MapFiles");
                List<string> mapFileList = new List<string>();
                foreach (XmlNode xn in xnMapFiles.ChildNodes)
                {
                    mapFileList.Add(xn.InnerText);
                }
                if (mapFileList.Count > 0)
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(EnvironmentTool.ServicesPath + mapPath);
                    if (dirInfo.Exists)
                    {
                        foreach (FileInfo fileInfo in dirInfo.GetFiles())
                        {
                            // Matching uses exact, case-sensitive file names, so a listed file
                            // missing from the directory simply gets no entry.
                            if (mapFileList.Contains(fileInfo.Name))
                            {
                                reDict.Add(fileInfo.Name, fileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                    }
                }
            }
            catch 
            {
                
            }
            // Because all exceptions are swallowed, callers may receive a partial dictionary, such
            // as the URL without any file times.
            return reDict;
        }
    }
}
