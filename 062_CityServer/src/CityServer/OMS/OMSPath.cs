/*
 * Builds install folder and file paths from the application base directory. pathRoot comes from
 * two Directory.GetParent calls, and most other paths append fixed folder names to it. The OMS
 * client folder is found by scanning pathRoot's subfolders for Config\version.txt, and its name is
 * cached in _omsName until RefreshOMSName clears it. Folder properties end with a backslash.
 * MobileConfigPath fields are computed once, when the type is initialised, while the properties
 * are recomputed on every read. SpecialRole matches role names against a shared list of prefixes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Xml.XPath;
using CityServer.Lawer;

namespace CityServer.OMS
{
    /// <summary>
    /// OMS相关的路径（文件夹）。
    /// </summary>
    public static class OMSPath
    {
        /// <summary>
        /// This holds the cached client folder name; when it is null or empty, the next read of
        /// pathOMS or OMSName scans again. It has no lock, so concurrent first reads may each scan.
        /// </summary>
        private static string _omsName;

        public static void WriteLog(string msg)
        {
            // Each entry is prefixed with a second-resolution timestamp and ends with a newline.
            msg = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + msg + Environment.NewLine;
            // This folder is tied to EnvironmentTool.RootPath, not pathRoot; it is created on
            // demand, the day's file is yyyyMMdd.log, and errors are ignored.
            string logDir = EnvironmentTool.RootPath + "\\CityInterface\\logs\\";
            try
            {
                if (!Directory.Exists(logDir))
                {
                    Directory.CreateDirectory(logDir);
                }
                File.AppendAllText(logDir + DateTime.Now.ToString("yyyyMMdd") + ".log", msg);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 自动获取OMS的已安装文件夹名称。
        /// </summary>
        private static string GetOMSName()
        {
            string omsname = "";
            string findname = "";
            // Only the top level of pathRoot is scanned; deeper folders are not checked.
            string[] allpath = Directory.GetDirectories(OMSPath.pathRoot);
            int sum = 0;
            for(int i = 0; i < allpath.Length; i++)
            {
                string verpath = allpath[i] + "\\Config\\version.txt";
                // A folder counts as a client only if it contains Config\version.txt.
                if(File.Exists(verpath))
                {
                    findname = Path.GetFileName(allpath[i]);
                    sum++;
                    omsname += findname + ";";
                }
            }
            // Exactly one match is required. With two matches, for example, "A;B;" is written to
            // the log and an exception is thrown; zero matches also throw. With one match,
            // findname holds it.
            if(sum > 1)
            {
                OMSPath.WriteLog(omsname);
                throw new Exception("检查到有多个运维客户端，请保留一个运维客户端");
            }
            else if (sum == 0)
            {
                throw new Exception("没有找到运维客户端");
            }
            return findname;
        }

        /// <summary>
        /// 重新刷新读取所在的运维客户端文件夹。
        /// </summary>
        public static void RefreshOMSName()
        {
            // Clearing the cache forces the next pathOMS or OMSName read to scan the folders
            // again.
            _omsName = null;
        }

        /// <summary>
        /// 所在分布的根目录。
        /// </summary>
        public static string pathRoot
        {
            get
            {
                // When BaseDirectory ends with a separator, the first GetParent only strips it, so
                // the result is the parent of the base folder plus a trailing backslash.
                return Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\";
            }
        }

        /// <summary>
        /// 配置中心的目录。
        /// </summary>
        public static string pathConfCenter
        {
            get
            {
                return pathRoot + @"ConfCenter\";
            }
        }

        /// <summary>
        /// OMS的已安装目录。
        /// </summary>
        public static string pathOMS
        {
            get
            {
                // The scan runs lazily, and exceptions from GetOMSName pass to whoever reads this
                // property.
                if (string.IsNullOrEmpty(_omsName))
                {
                    _omsName = GetOMSName();
                }
                // The result depends on a successful scan, as do pathOMSFix, pathOMSUpdate and
                // pathOMSResource, which are built from it.
                return pathRoot + _omsName + @"\";
            }
        }

        /// <summary>
        /// OMS客户端名称。
        /// </summary>
        public static string OMSName
        {
            get
            {
                if (string.IsNullOrEmpty(_omsName))
                {
                    _omsName = GetOMSName();
                }
                return _omsName;
            }
        }

        /// <summary>
        /// OMS配置文件的已安装目录。
        /// </summary>
        public static string pathOMSFix
        {
            get
            {
                return pathOMS + @"Config\";
            }
        }

        /// <summary>
        /// OMS项目配置的已安装目录。
        /// </summary>
        public static string pathOMSConfig
        {
            get
            {
                // This path comes from AppHome and AppConfigXml, not from pathRoot.
                return AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + @"\OMS\";
            }
        }

        /// <summary>
        /// OMS的升级补丁目录。
        /// </summary>
        public static string pathOMSUpdate
        {
            get
            {
                return pathOMS + @"Update\";
            }
        }

        /// <summary>
        /// OMS服务运行所需要的数据库脚本的文件夹。
        /// </summary>
        public static string pathOMSDbInit
        {
            get
            {
                // This path is fixed under pathRoot and does not need the client scan.
                return pathRoot + @"CityInterface\DbInit\";
            }
        }

        /// <summary>
        /// OMS的日志的目录。
        /// </summary>
        public static string pathOMSLog
        {
            get
            {
                // InitOperationDB writes its timestamped backups here, and Log_OperationLog writes
                // its daily text files here.
                return pathRoot + @"Log\OMS\";
            }
        }

        /// <summary>
        /// OMS资源的已安装目录。
        /// </summary>
        public static string pathOMSResource
        {
            get
            {
                // InitOperationDB copies its template OMSOperationLog.sqlite from this folder.
                return pathOMS + @"\Resource\";
            }
        }

        /// <summary>
        /// 临时目录下当前解决方案的目录。
        /// </summary>
        public static string pathCityTempSolution
        {
            get
            {
                // This is the per-solution temp folder; RecordPublishVectorService,
                // RecordUpdateOMS and ExcelExport are nested under it.
                return AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\";
            }
        }
        /// <summary>
        /// 记录发布矢量服务遇到重复的问题。
        /// </summary>
        public static string RecordPublishVectorService
        {
            get
            {
                return pathCityTempSolution + "RecordPublishVectorService\\";
            }
        }
        /// <summary>
        /// 记录运维客户端遇到覆盖的问题。
        /// </summary>
        public static string RecordUpdateOMS
        {
            get
            {
                return pathCityTempSolution + "RecordUpdateOMS\\";
            }
        }

        /// <summary>
        /// 导出Excel的文件。
        /// </summary>
        public static string ExcelExport
        {
            get
            {
                return pathCityTempSolution + "ExcelExport\\";
            }
        }
    }

    /// <summary>
    /// OMS相关的文件。
    /// </summary>
    public static class OMSFile
    {
        /// <summary>
        /// OMS的操作日志数据库文件（默认位于根目录下的Log中）。
        /// </summary>
        public static string fileOMSOperationLog
        {
            get
            {
                // This is pathOMSLog plus the file name; InitOperationDB backs up, deletes and
                // replaces this file.
                return OMSPath.pathRoot + @"Log\OMS\OMSOperationLog.sqlite";
            }
        }

        /// <summary>
        /// OMS的错误日志数据库文件（默认位于根目录下的Log中）。
        /// </summary>
        public static string fileOMSErrorLog
        {
            get
            {
                return OMSPath.pathRoot + @"Log\OMS\OMSErrorLog.sqlite";
            }
        }

        /// <summary>
        /// 服务运行的日志数据库文件（位于根目录下的Log中）。
        /// </summary>
        public static string fileServiceLog
        {
            get
            {
                // Unlike the two OMS databases, this file sits directly in Log, not in Log\OMS.
                return OMSPath.pathRoot + @"Log\CityServerLog.db";
            }
        }
    }

    /// <summary>
    /// OMS旧的路径。
    /// </summary>
    public static class OMSOldPath
    {
        /// <summary>
        /// 业务方案（旧OMS的路径，暂时用于后台信息的部分存储）。
        /// </summary>
        public static string pathPatrol
        {
            get
            {
                return OMSPath.pathRoot + @"CityWebFW\Product\Patrol\cityfw\";
            }
        }

        /// <summary>
        /// 配置中心下服务的目录。
        /// </summary>
        public static string ConfCenterCityInterfaceAppPath
        {
            get
            {
                // This is the same folder as pathConfCenter with CityInterface appended.
                return OMSPath.pathRoot + @"ConfCenter\CityInterface\";
            }
        }

        /// <summary>
        /// 服务开发的OMS的配置文件目录。
        /// </summary>
        public static string ConfCenterOMS
        {
            get
            {
                return OMSPath.pathRoot + @"ConfCenter\OMS\";
            }
        }

        /// <summary>
        /// 服务的根目录。
        /// </summary>
        public static string CityInterfaceAppPath
        {
            get
            {
                // MobileConfigPath reads this once, when its static fields are initialised.
                return OMSPath.pathRoot + @"CityInterface\";
            }
        }
    }

    /// <summary>
    /// 移动端的配置文件路径。
    /// </summary>
    public static class MobileConfigPath
    {
        /// <summary>
        /// 专题成果配置文件目录
        /// </summary>
        public static string layerConfigPath = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\Layers\";
        /// <summary>
        /// 元数据目录
        /// </summary>
        public static string metaDataPath = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\MetaData\";
        /// <summary>
        /// 菜单栏设置文件
        /// </summary>
        public static string menuSettingFile = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\Roles\menu_setting.json";
        /// <summary>
        /// 角色配置目录
        /// </summary>
        public static string roleDir = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\Roles\";
        /// <summary>
        /// 模块设置文件，该文件共享，不区分不角色
        /// </summary>
        public static string moduleSettingFile = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\module_setting.json";
        /// <summary>
        /// APP检查更新提示
        /// </summary>
        public static string mobileConfigFile = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\mobile_config.json";
        /// <summary>
        /// 移动端版本描述文件
        /// </summary>
        public static string mobileVersionFile = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\version.json";
        /// <summary>
        /// 项目iOS和安卓的转换类参数
        /// </summary>
        public static string mobileTransParams = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\trans_params.json";
        /// <summary>
        /// 移动端图片目录
        /// </summary>
        public static string drawableDir = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\Roles\drawable\";
    }

    public class OMSVersion
    {
        public static string GetVersion()
        {
            // This value is a fixed constant; no file or assembly is read.
            return "124";
        }
    }

    public static class SpecialRole
    {
        /// <summary>
        /// The match is by prefix, so "站点_管理员" matches "站点_"; a null role throws.
        /// </summary>
        public static bool IsSpecialRole(string role)
        {
            for (int i = 0; i < specialRole.Count; i++)
            {
                if (role.StartsWith(specialRole[i]))
                    return true;
            }
            return false;
        }

        public static string GetSpecialRoleString()
        {
            string cont = "";
            for (int i = 0; i < specialRole.Count; i++)
            {
                cont += specialRole[i] + ",";
            }
            // With the two default entries the result is "站点_,地图_"; an empty list gives "".
            return cont.TrimEnd(',');
        }

        /// <summary>
        /// The list is public and mutable, and both methods read it on each call, so changes take
        /// effect immediately.
        /// </summary>
        public static List<string> specialRole = new List<string> { "站点_", "地图_" };
    }
}
