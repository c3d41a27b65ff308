/*
 * Derives the application's folder layout from the running domain's base directory. The root is
 * the folder containing that directory, and the config-center, interface and temp folders are
 * fixed names under the root. Paths are rebuilt on every read and joined with backslashes.
 */
using System;

namespace CityServer.Lawer
{
    public class AppHome
    {
        /// <summary>
        /// 根目录
        /// </summary>
        public static string BaseDirectory
        {
            get
            {
                // With the usual trailing separator, the first GetParent only strips it: for
                // C:\app\bin\ it gives C:\app\bin, and the second gives the root C:\app.
                return System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            }
        }

        /// <summary>
        /// 配置中心
        /// </summary>
        public static string ConfigCenter
        {
            get
            {
                return BaseDirectory + "\\ConfCenter";
            }
        }

        /// <summary>
        /// 图形服务安装目录
        /// </summary>
        public static string CityInterface
        {
            get
            {
                return BaseDirectory + "\\CityInterface";
            }
        }

        /// <summary>
        /// 城市的临时目录
        /// </summary>
        public static string CityTemp
        {
            get
            {
                return BaseDirectory + "\\CityTemp";
            }
        }
    }
}
