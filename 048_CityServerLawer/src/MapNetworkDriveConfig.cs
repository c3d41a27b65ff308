/*
 * Keeps one process-wide set of UNC share settings read from MapNetworkDriveConfig.json in the
 * current solution's folder under the config center. The type initializer loads it once through
 * Load, which yields null when the file is absent or cannot be read. Reload replaces it later and
 * reports the outcome as text. LoadConfig parses the JSON with Json.NET, drops incomplete entries
 * and converts each remaining MB threshold to bytes. Callers check ExistUncPathConfig before using
 * GetUncPaths, which hands out the shared list itself.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CityServer.Lawer
{
    public class MapNetworkDriveConfig
    {
        /// <summary>
        /// Static initializers run in text order, so this path is set before config below calls
        /// Load.
        /// </summary>
        static string filePath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\MapNetworkDriveConfig.json";
        /// <summary>
        /// One share entry. The JSON supplies name, networkName, username, password, path and
        /// minMBsFreeSpaceRequired.
        /// </summary>
        public class UncPath
        {
            /// <summary>
            /// 显示用的友好路径名
            /// 供管理员使用，
            /// 此名称只用于显示，
            /// 不会与显示任何上传相关后台逻辑。
            /// </summary>
            public string name;

            public string networkName;

            public string username;

            public string password;

            public string path;

            public int minMBsFreeSpaceRequired;

            /// <summary>
            /// Set by LoadConfig from minMBsFreeSpaceRequired for every entry that survives
            /// validation, so any value in the JSON is overwritten.
            /// </summary>
            public long minBytesFreeSpaceRequired;
        }

        public class UncPathConfig
        {
            public string name;

            public List<UncPath> uncPaths;
        }

        // NOTE: will so not allow different config for different solution
        static UncPathConfig config = Load();

        private static UncPathConfig Load()
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            try
            {
                return LoadConfig();
            }
            catch (Exception exp)
            {
                return null;
            }
        }

        public static string Reload()
        {
            if (!File.Exists(filePath))
            {
                return "No config file found.";
            }
            try
            {
                UncPathConfig newConfg = LoadConfig();
                // The stored config is replaced even when the new one is null or has no entries,
                // which also disables the shares until the next reload.
                config = newConfg;
                if(IsConfigNonEmpty(newConfg))
                {
                    return string.Format("Load success, {0} config item found.", newConfg.uncPaths.Count);
                }
                return "Load success, but no valid config item.";
            }
            catch (Exception exp)
            {
                return "Load failed: " + exp.Message;
            }
        }

        /// <summary>
        /// Throw Exception is load fail.
        /// </summary>
        /// <returns></returns>
        private static UncPathConfig LoadConfig()
        {
            UncPathConfig pathConfig = null;
            using (var fs = new FileStream(filePath, FileMode.Open))
            {
                using (var sr = new StreamReader(fs))
                {
                    string fileContent = sr.ReadToEnd();
                    pathConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<UncPathConfig>(fileContent);
                }
            }
            if(IsConfigNonEmpty(pathConfig))
            {
                // Walking backward keeps RemoveAt from shifting entries that have not been checked
                // yet.
                for (int i = pathConfig.uncPaths.Count-1; i >= 0; i--)
                {
                    UncPath uncPath = pathConfig.uncPaths[i];
                    if (IsValidPathConfig(uncPath))
                    {
                        // Casting to long before multiplying avoids int overflow: 10 MB gives 10 *
                        // 1024 * 1024 = 10485760 bytes, and values of 2048 MB or more would
                        // overflow as int.
                        uncPath.minBytesFreeSpaceRequired = (long)uncPath.minMBsFreeSpaceRequired * 1024 * 1024;
                    }
                    else
                    {
                        pathConfig.uncPaths.RemoveAt(i);
                    }
                }
            }
            return pathConfig;
        }

        /// <summary>
        /// Just do basic check.
        /// </summary>
        /// <param name="uncPath"></param>
        /// <returns></returns>
        private static bool IsValidPathConfig(UncPath uncPath)
        {
            if (uncPath == null)
            {
                return false;
            }
            // An entry is kept only when networkName, username, password and path all hold
            // non-blank text; name and the space threshold are not checked.
            if(string.IsNullOrWhiteSpace(uncPath.networkName) || 
                string.IsNullOrWhiteSpace(uncPath.username) || 
                string.IsNullOrWhiteSpace(uncPath.password) ||
                string.IsNullOrWhiteSpace(uncPath.path))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the shared list instance, or null when no config is loaded.
        /// </summary>
        public static List<UncPath> GetUncPaths()
        {
            if (config == null)
            {
                return null;
            }
            return config.uncPaths;
        }

        public static bool ExistUncPathConfig()
        {
            return IsConfigNonEmpty(config);
        }

        private static bool IsConfigNonEmpty(UncPathConfig pathConfig)
        {
            return pathConfig != null && pathConfig.uncPaths != null && pathConfig.uncPaths.Count > 0;
        }
    }
}
