/*
 * Resolves and caches the server's working directories. Refresh derives every base path from the
 * application's base directory, creates any that are missing and stores them in static fields.
 * Each base-path property calls Refresh while its field is empty, so the first access to any of
 * them fills all of them. The remaining properties only append fixed subfolders to ConfigPath or
 * BufFilePath, and those subfolders are not created here.
 */
using System;
using System.IO;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 服务端环境路径
    /// </summary>
    public sealed class EnvironmentTool
    {
        /// <summary>
        /// Exceptions from Directory.GetParent or Directory.CreateDirectory, such as missing
        /// permissions, propagate to whichever property triggered the refresh.
        /// </summary>
        public static void Refresh()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string appPath = baseDir + "App_Data\\";
            // The two GetParent calls climb from the app folder to its parent. For a base
            // directory of D:\Web\Site\ the first call only drops the trailing separator and
            // returns D:\Web\Site, and the second returns D:\Web, giving D:\Web\ConfCenter\.
            string confPath = Directory.GetParent(Directory.GetParent(baseDir).FullName).FullName + "\\ConfCenter\\";
            string serverPath = baseDir + "Services\\";
            string bufPath = Directory.GetParent(Directory.GetParent(baseDir).FullName).FullName + "\\BufFile\\";

            // rootpath is that same parent folder and has no trailing separator, unlike the other
            // four paths, which end with one.
            rootpath = Directory.GetParent(Directory.GetParent(baseDir).FullName).FullName;

            //app数据目录
            if (!Directory.Exists(appPath))
            {
                // Created only when absent; CreateDirectory also builds any missing intermediate
                // folders.
                Directory.CreateDirectory(appPath);
            }
            appdatapath = appPath;
            //配置目录
            if (!Directory.Exists(confPath))
            {
                Directory.CreateDirectory(confPath);
            }
            configpath = confPath;
            //服务目录
            if (!Directory.Exists(serverPath))
            {
                Directory.CreateDirectory(serverPath);
            }
            servicespath = serverPath;

            //缓存目录：临时文件目录
            if (!Directory.Exists(bufPath))
            {
                Directory.CreateDirectory(bufPath);
            }
            buffilepath = bufPath;
        }

        /// <summary>
        /// 配置根目录
        /// </summary>
        public static string ConfigPath
        {
            get
            {
                // An empty field means Refresh has not run yet; Refresh fills all five fields, so
                // later reads of any property skip it.
                if (string.IsNullOrEmpty(configpath))
                {
                    Refresh();
                }

                return configpath;
            }
        }
        /// <summary>
        /// 应用数据目录
        /// </summary>
        public static string AppDataPath
        {
            get
            {
                if (string.IsNullOrEmpty(appdatapath))
                {
                    Refresh();
                }

                return appdatapath;
            }
        }
        /// <summary>
        /// 适配器目录
        /// </summary>
        public static string ServicesPath
        {
            get
            {
                if (string.IsNullOrEmpty(servicespath))
                {
                    Refresh();
                }

                return servicespath;
            }
        }
        /// <summary>
        /// 带缓存目录
        /// </summary>
        public static string BufFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(buffilepath))
                {
                    Refresh();
                }
                return buffilepath;
            }
        }
        /// <summary>
        /// 根目录
        /// </summary>
        public static string RootPath
        {
            get
            {
                if (string.IsNullOrEmpty(rootpath))
                {
                    Refresh();
                }
                return rootpath;
            }
        }

        /// <summary>
        /// 接口服务端详细配置目录
        /// </summary>
        public static string ConfCenterCityInterface
        {
            get
            {
                // Built from ConfigPath on every read; since ConfigPath ends with a separator,
                // only the subfolder name is appended, and the folder itself is not created here.
                return ConfigPath + @"CityInterface\";
            }
        }
        /// <summary>
        /// 加载GIS目录
        /// </summary>
        public static string AssemplyPath
        {
            get
            {
                return ConfigPath + @"CityInterface\Assembly\Peldavia_MapGISCitySvr_CityInterfaceBase\";
            }
        }

        /// <summary>
        /// GIS实体模型目录
        /// </summary>
        public static string GISSchemaPath
        {
            get
            {
                return ConfigPath + @"CityInterface\GISSchema\";
            }
        }

        /// <summary>
        /// 日志目录
        /// </summary>
        public static string LogPath
        {
            get
            {
                return ConfigPath + @"CityInterface\Log\";
            }

        }
        /// <summary>
        /// 行政区划目录
        /// </summary>
        public static string ServersPath
        {
            get
            {
                return ConfigPath + @"CityInterface\Servers\";
            }
        }

        /// <summary>
        /// 空间参考目录
        /// </summary>
        public static string SpatialRefrencePath
        {
            get
            {
                return ConfigPath + @"CityInterface\SpatialReferences\";
            }
        }

        /// <summary>
        /// 工作流服务端详细配置的基础目录
        /// </summary>
        public static string FlowEngineConfBaseAppPath
        {
            get
            {
                return ConfigPath + @"FlowEngine\";
            }
        }
        /// <summary>
        /// 移动端详细配置的基础目录
        /// </summary>
        public static string MobileClientConfBaseAppPath
        {
            get
            {
                return ConfigPath + @"MobileClient\";
            }
        }

        /// <summary>
        /// 导出Excel的文件下载的保存路径
        /// </summary>
        public static string OutFilesDownloadPath
        {
            get
            {
                // Relies on BufFilePath ending with a separator; the OutFiles subfolders are not
                // created by Refresh.
                return BufFilePath + @"OutFiles\DownLoadFiles\";
            }
        }
        /// <summary>
        /// 导出excel的文件上传的保存路径
        /// </summary>
        public static string OutFilesUploadPath
        {
            get
            {
                return BufFilePath + @"OutFiles\UpLoadFiles\";
            }
        }
        /// <summary>
        /// Null until Refresh runs; the fields are static, so every caller in the application
        /// domain shares the same values.
        /// </summary>
        private static string configpath = null;
        private static string appdatapath = null;
        private static string servicespath = null;
        private static string buffilepath = null;
        private static string rootpath = null;
    }
}
