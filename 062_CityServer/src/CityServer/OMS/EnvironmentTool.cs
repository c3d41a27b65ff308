/*
 * Resolves the folder paths the OMS code reads and writes, caches them in static fields, and
 * creates the base folders on first use. Each of the five cached getters calls Refresh when its
 * own field is null or empty, and Refresh recomputes and fills all five at once, so the first
 * access to any of them also fills the rest. The other properties only append fixed subfolder
 * names to ConfigPath or BufFilePath and never touch the disk, so they rely on those base paths
 * ending in a backslash.
 */
using System;
using System.ServiceModel;
using System.IO;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace CityServer.OMS
{
    /// <summary>
    /// 路径工具
    /// </summary>
    public sealed class EnvironmentTool
    {
        #region 字段

        /// <summary>
        /// Backing fields for the lazily resolved base paths; only Refresh writes them, and an
        /// empty value means not yet resolved.
        /// </summary>
        private static string configpath;
        private static string appdatapath;
        private static string servicespath;
        private static string buffilepath;
        private static string rootpath;

        #endregion

        #region 属性

        /// <summary>
        /// 返回配置中心路径相关属性（ConfCenter）
        /// </summary>
        public static string ConfigPath
        {
            get
            {
                // Only this field is checked, so once Refresh has run the getter returns the
                // cached string without touching the disk, even if the folder has since been
                // removed.
                if (string.IsNullOrEmpty(configpath))
                {
                    Refresh();
                }
                return configpath;
            }
        }

        /// <summary>
        /// 返回应用程序数据存储路径相关属性（App_Data）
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
        /// Services路径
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
        /// BufFile路径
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
        /// 返回站点根目录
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
        /// 返回CityInterface路径
        /// </summary>
        public static string ConfCenterCityInterface
        {
            get
            {
                // Plain concatenation on ConfigPath, which ends with a backslash: for
                // C:\Sites\ConfCenter\ this gives C:\Sites\ConfCenter\CityInterface\. This class
                // does not create this subfolder.
                return ConfigPath + "CityInterface\\";
            }
        }

        /// <summary>
        /// 返回程序集路径
        /// </summary>
        public static string AssemplyPath
        {
            get
            {
                return ConfigPath + "CityInterface\\Assembly\\Peldavia_MapGISCitySvr_CityInterfaceBase\\";
            }
        }

        /// <summary>
        /// 返回GIS模式路径
        /// </summary>
        public static string GISSchemaPath
        {
            get
            {
                return ConfigPath + "CityInterface\\GISSchema\\";
            }
        }

        /// <summary>
        /// 返回日志根目录路径
        /// </summary>
        public static string LogPath
        {
            get
            {
                return ConfigPath + "CityInterface\\Log\\";
            }
        }

        /// <summary>
        /// 返回服务配置文件路径
        /// </summary>
        public static string ServersPath
        {
            get
            {
                return ConfigPath + "CityInterface\\Servers\\";
            }
        }

        /// <summary>
        /// 返回坐标系统文件路径
        /// </summary>
        public static string SpatialRefrencePath
        {
            get
            {
                return ConfigPath + "CityInterface\\SpatialReferences\\";
            }
        }

        /// <summary>
        /// 流程引擎配置路径
        /// </summary>
        public static string FlowEngineConfBaseAppPath
        {
            get
            {
                return ConfigPath + "FlowEngine\\";
            }
        }

        /// <summary>
        /// 移动端配置路径
        /// </summary>
        public static string MobileClientConfBaseAppPath
        {
            get
            {
                return ConfigPath + "MobileClient\\";
            }
        }

        /// <summary>
        /// 导出文件供用户下载路径
        /// </summary>
        public static string OutFilesDownloadPath
        {
            get
            {
                // Built on BufFilePath rather than ConfigPath, so downloads and uploads live under
                // the BufFile folder beside ConfCenter; the OutFiles subfolders are not created
                // here.
                return BufFilePath + "OutFiles\\DownLoadFiles\\";
            }
        }

        /// <summary>
        /// 移动采集生成的文件上传路径
        /// </summary>
        public static string OutFilesUploadPath
        {
            get
            {
                return BufFilePath + "OutFiles\\UpLoadFiles\\";
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 刷新
        /// </summary>
        public static void Refresh()
        {
            ////应用程序设置
            string strappdatapath = @AppDomain.CurrentDomain.BaseDirectory + "App_Data\\";
            // Holds the ConfCenter path that is later stored in configpath. The two GetParent
            // calls climb from the base directory: for C:\Sites\City\ the first only drops the
            // trailing separator, giving C:\Sites\City, and the second gives C:\Sites, so the
            // result is C:\Sites\ConfCenter\.
            string strappDataPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\ConfCenter\\";
            //Service路径
            string strservicespath = @AppDomain.CurrentDomain.BaseDirectory + "Services\\";
            // BufFile is resolved the same way, as a sibling of ConfCenter under the same parent
            // folder.
            string strBufFilePath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\";
            //站点主目录
            rootpath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;

            // Each folder is created if it is missing before its field is set, so a field becomes
            // non-empty only after its directory exists. If a CreateDirectory call throws, the
            // fields after it stay empty and the next getter call runs Refresh again. rootpath is
            // assigned above without a trailing separator and without any existence check.
            if (!Directory.Exists(strappdatapath))
            {
                Directory.CreateDirectory(strappdatapath);
            }
            appdatapath = strappdatapath;

            if (!Directory.Exists(strappDataPath))
            {
                Directory.CreateDirectory(strappDataPath);
            }
            configpath = strappDataPath;

            if (!Directory.Exists(strservicespath))
            {
                Directory.CreateDirectory(strservicespath);
            }
            servicespath = strservicespath;

            if (!Directory.Exists(strBufFilePath))
            {
                Directory.CreateDirectory(strBufFilePath);
            }
            buffilepath = strBufFilePath;
        }

        #endregion
    }
}
